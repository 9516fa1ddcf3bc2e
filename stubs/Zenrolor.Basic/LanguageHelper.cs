// Stand-in for the maker's Zenrolor.Basic library, which cannot be had: the two shared texts
// that the dialogs use, as NewEquipForm writes them.
namespace Zenrolor.Basic
{
    public static class LanguageHelper
    {
        public static string PleaseSelect
        {
            get { return "------请选择------"; }
        }

        public static string Caption
        {
            get { return "提示"; }
        }
    }
}
