/*
 * Declares the contract for handlers that save data when a read event arrives.
 */
namespace Zenrolor.Equips
{
    public interface DataChanged
    {
        void DoSave(object sender, ReadEventArgs e);
    }
}
