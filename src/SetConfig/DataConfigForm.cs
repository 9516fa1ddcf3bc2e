/*
 * Builds the configuration view: a TreeView of devices, their blocks and variables over a
 * ConfigEquipFactory that loads and holds Config.xml, with buttons that open the device, block and
 * variable dialogs on that factory. Selecting a node sets the factory's CurrentEquip, CurrentGroup
 * and CurrentData, which the dialogs work on and which UpdateButtons uses to enable adding. After
 * each dialog closes, FillTree rebuilds the tree and selects again whichever item the factory
 * marks current. The constructor only creates the factory, so InitializeConfigInfo must run before
 * the tree shows anything.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.Core;
using Zenrolor.Equips.BaseInfo;
using Zenrolor.Equips.SetConfig.DataConfig;

namespace Zenrolor.Equips.SetConfig
{
    /// <summary>
    /// 设备配置视图：设备、数据块、变量的树，以及添加、编辑、保存
    /// </summary>
    public class DataConfigForm : Form
    {
        private readonly ConfigEquipFactory configEquipFactory;
        private TreeView tvConfig;
        private FlowLayoutPanel pnlButtons;
        private Button btnAddDevice;
        private Button btnAddBlock;
        private Button btnAddVariable;
        private Button btnEdit;
        private Button btnSave;

        public DataConfigForm(string configFile, string projectWizardName)
        {
            configEquipFactory = new ConfigEquipFactory(configFile, projectWizardName);
            InitializeComponent();
        }

        /// <summary>
        /// 读取配置并显示
        /// </summary>
        public void InitializeConfigInfo()
        {
            configEquipFactory.ReadConfig();
            FillTree();
        }

        /// <summary>
        /// 保存配置到 Config.xml
        /// </summary>
        public void SaveConfig()
        {
            configEquipFactory.SaveConfig();
        }

        /// <summary>
        /// Rebuilds the tree from the factory and selects its current item again.
        /// </summary>
        private void FillTree()
        {
            // Picks the most specific current item: a current variable wins over its block, and
            // the block over its device. The casts let ?? combine the three types.
            object current = (object)configEquipFactory.CurrentData ?? (object)configEquipFactory.CurrentGroup ?? configEquipFactory.CurrentEquip;
            TreeNode selected = null;
            tvConfig.BeginUpdate();
            // On Mono, clearing moves the selection to the next node; the factory keeps its own.
            tvConfig.AfterSelect -= tvConfig_AfterSelect;
            tvConfig.Nodes.Clear();
            tvConfig.AfterSelect += tvConfig_AfterSelect;
            foreach (ConfigEquip equip in configEquipFactory.AllEquips.Values)
            {
                TreeNode equipNode = AddNode(tvConfig.Nodes, equip.Name, equip, current, ref selected);
                foreach (Group group in equip.Group.Values)
                {
                    TreeNode groupNode = AddNode(equipNode.Nodes, group.Name, group, current, ref selected);
                    foreach (Data data in group.Data.Values)
                    {
                        AddNode(groupNode.Nodes, data.Name, data, current, ref selected);
                    }
                }
            }
            tvConfig.ExpandAll();
            tvConfig.EndUpdate();
            // Nodes are matched by reference, so a renamed item stays selected. If nothing
            // matches, as after a cancelled new-device dialog that cleared CurrentEquip, selected
            // stays null and no node is selected.
            tvConfig.SelectedNode = selected;
            UpdateButtons();
        }

        private static TreeNode AddNode(TreeNodeCollection nodes, string text, object tag, object current, ref TreeNode selected)
        {
            TreeNode node = nodes.Add(text);
            node.Tag = tag;
            if (tag == current)
            {
                selected = node;
            }
            return node;
        }

        private void tvConfig_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Walks up to the level-0 device node, whatever level was clicked.
            TreeNode equipNode = e.Node;
            while (equipNode.Parent != null)
            {
                equipNode = equipNode.Parent;
            }
            configEquipFactory.CurrentEquip = equipNode.Tag as ConfigEquip;
            // Level 2 is a variable, whose block is its parent. On a device node the cast gives
            // null, so clicking A1 clears CurrentGroup and CurrentData, while clicking D2 under B1
            // sets A1, B1 and D2.
            configEquipFactory.CurrentGroup = (e.Node.Level == 2 ? e.Node.Parent : e.Node).Tag as Group;
            configEquipFactory.CurrentData = e.Node.Tag as Data;
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Edit needs only a device, since btnEdit_Click falls back to the device dialog. Add
            // device and Save are always enabled.
            btnAddBlock.Enabled = configEquipFactory.CurrentEquip != null;
            btnAddVariable.Enabled = configEquipFactory.CurrentGroup != null;
            btnEdit.Enabled = configEquipFactory.CurrentEquip != null;
        }

        /// <summary>
        /// The tree is rebuilt whether the dialog ended with OK or Cancel, because its result is
        /// not checked; the dialog is disposed afterwards.
        /// </summary>
        private void ShowEditor(Form editor)
        {
            using (editor)
            {
                editor.ShowDialog();
                FillTree();
            }
        }

        private void btnAddDevice_Click(object sender, EventArgs e)
        {
            // Cleared so the dialog works on no existing device; the tests show the previously
            // selected device keeps its connection, and a cancelled dialog leaves nothing
            // selected.
            configEquipFactory.CurrentEquip = null;
            ShowEditor(new FrmNewDevice(configEquipFactory, true));
        }

        private void btnAddBlock_Click(object sender, EventArgs e)
        {
            ShowEditor(new FrmNewBlock(configEquipFactory, true));
        }

        private void btnAddVariable_Click(object sender, EventArgs e)
        {
            ShowEditor(new FrmNewVariable(configEquipFactory, true));
        }

        /// <summary>
        /// Opens the dialog for the most specific current item: the variable, else its block, else
        /// the device.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (configEquipFactory.CurrentData != null)
            {
                ShowEditor(new FrmNewVariable(configEquipFactory, false));
            }
            else if (configEquipFactory.CurrentGroup != null)
            {
                ShowEditor(new FrmNewBlock(configEquipFactory, false));
            }
            else
            {
                ShowEditor(new FrmNewDevice(configEquipFactory, false));
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Saves through Factory.Instance rather than this view's configEquipFactory. The tests
            // show this raises OnConfigChanged once and makes the new block visible through
            // Factory.Instance.Get.
            Factory.Instance.SaveConfig();
        }

        private Button AddButton(string name, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.AutoSize = true;
            // The resource key is the prefix plus the button name, for example
            // Zenrolor_Dialog_DataConfigForm_btnSave; tests also find buttons by that name.
            button.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_DataConfigForm_" + name));
            button.Click += click;
            pnlButtons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The tree is added before the top panel so the panel docks first and the tree fills below
        /// it. The closing UpdateButtons call disables add block, add variable and edit until a
        /// node is selected.
        /// </summary>
        private void InitializeComponent()
        {
            tvConfig = new TreeView();
            tvConfig.Name = "tvConfig";
            tvConfig.Dock = DockStyle.Fill;
            tvConfig.HideSelection = false;
            tvConfig.AfterSelect += tvConfig_AfterSelect;
            pnlButtons = new FlowLayoutPanel();
            pnlButtons.Dock = DockStyle.Top;
            pnlButtons.AutoSize = true;
            btnAddDevice = AddButton("btnAddDevice", btnAddDevice_Click);
            btnAddBlock = AddButton("btnAddBlock", btnAddBlock_Click);
            btnAddVariable = AddButton("btnAddVariable", btnAddVariable_Click);
            btnEdit = AddButton("btnEdit", btnEdit_Click);
            btnSave = AddButton("btnSave", btnSave_Click);
            Controls.Add(tvConfig);
            Controls.Add(pnlButtons);
            Name = "DataConfigForm";
            Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_DataConfigForm_Text"));
            ClientSize = new System.Drawing.Size(600, 400);
            UpdateButtons();
        }
    }
}
