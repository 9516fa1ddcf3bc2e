/*
 * Builds a modal dialog that edits a connection object through a PropertyGrid, with OK and Cancel
 * buttons whose DialogResult closes it. The grid writes changes straight into the selected object,
 * so whoever shows the dialog decides what Cancel undoes.
 */
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace Zenrolor.Equips.Connection
{
    /// <summary>
    /// 连接方式设置对话框
    /// </summary>
    public class ConnTypeForm : Form
    {
        public ConnTypeForm(string title, ConnType connType)
        {
            // The caller's title follows the localized caption after a space.
            Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_ConnTypeForm_Text")) + " " + title;
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.ToolbarVisible = false;
            grid.SelectedObject = connType;
            Button btnOk = new Button();
            btnOk.Name = "btnOk";
            btnOk.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnOK"));
            btnOk.DialogResult = DialogResult.OK;
            Button btnCancel = new Button();
            btnCancel.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnCancel"));
            btnCancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 32;
            // With right-to-left flow, Cancel, added first, sits at the right edge and OK sits to
            // its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            // The grid is added before the bottom panel because WinForms docks later-added
            // controls first: the panel takes its 32 pixels and the grid fills the rest.
            Controls.Add(grid);
            Controls.Add(buttons);
            // Enter clicks OK and Esc clicks Cancel.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(320, 240);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
