// Starts Zenrolor.Equips as the workbench would: registers its strings, opens the project's
// Config.xml, prints what the devices read, hooks the data checks and shows the configuration view.
using System;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Equips;
using Zenrolor.Equips.BaseInfo;
using Zenrolor.Gui.Workbench;

namespace Zenrolor.Equips.Example
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Registered before any form is built, because the configuration view and the
            // connection dialog take their captions from these strings.
            ResourceService.RegisterNeutralStrings(new ResourceManager("Zenrolor.Equips.Resources.StringResources", typeof(Factory).Assembly));
            MainWindow window = new MainWindow();
            WorkbenchSingleton.Workbench = window;
            // Without an argument, the project folder is taken three levels above the executable's
            // folder.
            string project = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "Project"));

            Factory factory = Factory.Instance;
            factory.ProjectWizardName = "Line";
            factory.ConfigFile = Path.Combine(project, "Config.xml");
            // Start runs on every configuration change as well as once at launch.
            factory.OnConfigChanged += (s, e) => Start(factory);
            Start(factory);
            factory.ManageEquip(window);
            Application.Run(window);
        }

        static void Start(Factory factory)
        {
            factory.SetAllReadDataEvent(PrintReading);
            factory.SetAllExceptEvent((sender, ex) => Console.WriteLine(((BaseEquip)sender).Name + ": " + ex.Message));
            // Constructing it hooks the checks listed in the project's DataChanging.xml. The
            // instance itself is not kept.
            new DataChange();
            factory.AllOpen();
            factory.AllReadStart();
        }

        static void PrintReading(object sender, ReadEventArgs e)
        {
            // Only the sender's own variables are printed, but e.Data holds the readings of every
            // device.
            foreach (Group group in ((BaseEquip)sender).Group.Values)
            {
                foreach (Data data in group.Data.Values)
                {
                    object value = e.Data[data.KeyName];
                    // A variable of several words with no function holds a word array, which
                    // prints as comma-joined words.
                    object[] words = value as object[];
                    Console.WriteLine(data.KeyName + " = " + (words == null ? value : string.Join(",", words)));
                }
            }
        }
    }
}
