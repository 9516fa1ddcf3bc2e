// Stand-in for the workbench host program that loads Zenrolor.Equips, which cannot be had:
// a plain main window that shows views and raises ShutDown when it closes.
using System;
using System.Windows.Forms;

namespace Zenrolor.PlugIn.Workbench
{
    public interface IWorkbench
    {
        event EventHandler ShutDown;

        void ShowView(Form view);
    }
}

namespace Zenrolor.Gui.Workbench
{
    using Zenrolor.PlugIn.Workbench;

    public static class WorkbenchSingleton
    {
        public static IWorkbench Workbench { get; set; }
    }

    public class MainWindow : Form, IWorkbench
    {
        public event EventHandler ShutDown;

        public MainWindow()
        {
            Text = "Workbench";
            Width = 900;
            Height = 600;
        }

        /// <summary>Shows the view docked inside the window, in place of the one before.</summary>
        public void ShowView(Form view)
        {
            view.TopLevel = false;
            view.FormBorderStyle = FormBorderStyle.None;
            view.Dock = DockStyle.Fill;
            Controls.Clear();
            Controls.Add(view);
            view.Show();
            Show();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            ShutDown?.Invoke(this, EventArgs.Empty);
        }
    }
}
