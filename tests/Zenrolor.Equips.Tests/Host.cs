using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Gui.Workbench;

namespace Zenrolor.Equips.Tests
{
    /// <summary>
    /// Does the workbench's part for the tests: strings, main window, a project folder.
    /// </summary>
    public static class Host
    {
        public static MainWindow Window;

        /// <summary>Called by each test class before it uses the factory.</summary>
        public static void Start()
        {
            if (Window != null)
                return;
            ResourceService.RegisterNeutralStrings(new ResourceManager("Zenrolor.Equips.Resources.StringResources", typeof(Factory).Assembly));
            WorkbenchSingleton.Workbench = Window = new MainWindow();
        }

        /// <summary>A device of the simulated plug-in, with the given groups.</summary>
        public static string Device(string name, string groups, string attributes = "")
        {
            return "<Equip name=\"" + name + "\" project=\"Line\"" + attributes + "><Main><Brand value=\"Sim\"/><Model value=\"M1\"/>"
                + "<ReadHz value=\"50\"/><UnitLen value=\"2\"/><Connection mode=\"Default\"><IP value=\"127.0.0.1\"/></Connection></Main>"
                + "<Group>" + groups + "</Group></Equip>";
        }

        public const string Block = "<Group name=\"B1\" start=\"0\" block=\"1\" len=\"4\"><Data>"
            + "<Data name=\"D1\" start=\"0\" len=\"1\" runname=\"speed\"/><Data name=\"D2\" start=\"1\" len=\"2\"/></Data></Group>";

        /// <summary>A device template of the simulated plug-in for project "Line", where FrmNewDevice looks.</summary>
        public static void Template()
        {
            string folder = Path.Combine(Path.GetDirectoryName(typeof(Factory).Assembly.Location),
                "Data", "DeviceConfig", "Zenrolor.Equips", "Zenrolor.Equip.Sim", "EquipConfig.M1", "Line", "Press");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Equip.config"), "<EquipFactory>" + Device("Tpl", Block) + "</EquipFactory>");
        }

        /// <summary>Writes Config.xml into a new project folder and loads it through the factory.</summary>
        public static string Load(params string[] devices)
        {
            string folder = Path.Combine(Path.GetTempPath(), "equips-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Config.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><EquipFactory>" + string.Concat(devices) + "</EquipFactory>");
            Factory.Instance.ProjectWizardName = "Line";
            Factory.Instance.ConfigFile = file;
            return file;
        }

        public static T Get<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        public static void Select(ComboBox combo, string text)
        {
            combo.SelectedIndex = combo.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(text);
        }

        /// <summary>
        /// Once a form that matches opens (a message box or a nested dialog), runs act on it,
        /// from the message loop of the modal dialog that is showing. Dispose to disarm.
        /// </summary>
        public static IDisposable WhenOpen(Func<Form, bool> match, Action<Form> act)
        {
            Timer timer = new Timer();
            timer.Interval = 20;
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form != null)
                {
                    timer.Stop();
                    act(form);
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>Closes the next message box, counting it in closed[0].</summary>
        public static IDisposable CloseMessageBox(int[] closed)
        {
            return WhenOpen(f => f.GetType().Name == "MessageBoxForm", f => { closed[0]++; f.Close(); });
        }

        /// <summary>
        /// Shows the dialog modally; once it is shown, fill runs on it, then its OK button is
        /// clicked and it is closed. Gives back how many message boxes it showed.
        /// </summary>
        public static int Submit(Form dialog, string ok, Action<Form> fill)
        {
            int[] messages = { 0 };
            using (CloseMessageBox(messages))
            {
                dialog.Shown += (s, e) =>
                {
                    fill(dialog);
                    Get<Button>(dialog, ok).PerformClick();
                    dialog.Close();
                };
                dialog.ShowDialog();
            }
            return messages[0];
        }
    }
}
