/*
 * Drives the configuration dialogs and the configuration view against a ConfigEquipFactory loaded
 * from a Config.xml with device A1 and block B1, which holds D1 and D2. Each dialog is filled in a
 * callback passed to Host.Submit, which clicks the named button and returns a number the tests
 * compare: 0 for each accepted device, block and variable, and 1 for a duplicate device name, a
 * zero-length block and a variable of length 2. Nested ConnTypeForm dialogs are answered by
 * Host.WhenOpen handlers set up before the controls that open them are touched.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using Zenrolor.Equips.Connection;
using Zenrolor.Equips.SetConfig;
using Zenrolor.Equips.SetConfig.DataConfig;

namespace Zenrolor.Equips.Tests
{
    public class DialogTests
    {
        readonly ConfigEquipFactory factory;

        public DialogTests()
        {
            Host.Start();
            // "Line" is the project wizard name, which added devices take as their Project.
            factory = new ConfigEquipFactory(Host.Load(Host.Device("A1", Host.Block)), "Line");
            factory.ReadConfig();
        }

        /// <summary>
        /// Picks brand Sim, model M1 and connection Default (setting its IP in the connection
        /// dialog) and the template, names the device and clicks OK.
        /// </summary>
        int AddDevice(Form dialog, string name, string[] controls)
        {
            // controls[5] is the OK button, clicked after FillDevice has set the fields.
            return Host.Submit(dialog, controls[5], f => FillDevice(f, name, controls));
        }

        void FillDevice(Form f, string name, string[] controls)
        {
            Host.Template();
            using (Host.WhenOpen(c => c is ConnTypeForm, c =>
            {
                ((Connection.Default.ConnType)c.Controls.OfType<PropertyGrid>().First().SelectedObject).IP = "127.0.0.2";
                c.AcceptButton.PerformClick();
            }))
            {
                // With A1 present the dialog proposes A2, and it still does after Press has been
                // added.
                Assert.Equal("A2", Host.Get<TextBox>(f, controls[0]).Text);
                Host.Get<TextBox>(f, controls[0]).Text = name;
                Host.Select(Host.Get<ComboBox>(f, controls[1]), "Sim");
                Host.Select(Host.Get<ComboBox>(f, controls[2]), "M1");
                Host.Select(Host.Get<ComboBox>(f, controls[3]), "Default");
                ListView templates = Host.Get<ListView>(f, controls[4]);
                // The third column of item 1 names the template's device; selecting it gives the
                // new device B1 with D1 and D2.
                Assert.Equal("Press", templates.Items[1].SubItems[2].Text);
                templates.Items[1].Selected = true;
            }
        }

        void AssertAddedFromTemplate(string name)
        {
            ConfigEquip added = factory.AllEquips[name];
            // Project comes from the factory's wizard name, and Brand and Model from the two combo
            // boxes.
            Assert.Equal(new[] { "Line", "Sim", "M1" }, new[] { added.Project, added.Main.Brand, added.Main.Model });
            Assert.Equal("127.0.0.2", ((Connection.Default.ConnType)added.Main.ConnType).IP);
            Assert.Equal(new[] { "D1", "D2" }, added.Group["B1"].Data.Keys);
        }

        /// <summary>
        /// Edits with no current device: the details button before any choice, then a device
        /// without a template.
        /// </summary>
        void EditWithNoCurrentDevice(Form dialog, string[] controls)
        {
            // With no current device, editing still adds a device.
            factory.CurrentEquip = null;
            Assert.Equal(0, Host.Submit(dialog, controls[5], f =>
            {
                // The details button is clicked before any brand or model is chosen; the dialog
                // must still accept afterwards.
                Host.Get<Button>(f, controls[6]).PerformClick();
                FillDevice(f, "Oven", controls);
                // Clearing the template choice leaves Oven with the connection but no blocks.
                Host.Get<ListView>(f, controls[4]).SelectedItems.Clear();
            }));
            Assert.Equal("127.0.0.2", ((Connection.Default.ConnType)factory.AllEquips["Oven"].Main.ConnType).IP);
            Assert.Empty(factory.AllEquips["Oven"].Group);
        }

        /// <summary>
        /// The index order is fixed: name, brand, model, connection, template list, OK, details.
        /// </summary>
        static readonly string[] FrmNewDeviceControls = { "txtName", "cmbBrand", "cmbModel", "cmbType", "lvDevice", "btnOk", "btnDetail" };

        [Fact]
        public void FrmNewDeviceAddsADeviceOfThePlugInFromItsTemplate()
        {
            Assert.Equal(0, AddDevice(new FrmNewDevice(factory, true), "Press", FrmNewDeviceControls));
            AssertAddedFromTemplate("Press");
            // A second A1 is refused, so the factory still holds only A1 and Press.
            Assert.Equal(1, AddDevice(new FrmNewDevice(factory, true), "A1", FrmNewDeviceControls));
            Assert.Equal(2, factory.AllEquips.Count);
            EditWithNoCurrentDevice(new FrmNewDevice(factory, false), FrmNewDeviceControls);
        }

        [Fact]
        public void NewEquipFormAddsADeviceOfThePlugInFromItsTemplate()
        {
            // NewEquipForm repeats the same steps under its own control names.
            string[] controls = { "textBox1", "comboBox1", "comboBox2", "comboBox3", "listViewEquip", "button1", "button2" };
            Assert.Equal(0, AddDevice(new NewEquipForm(factory, true), "Press", controls));
            AssertAddedFromTemplate("Press");
            Assert.Equal(1, AddDevice(new NewEquipForm(factory, true), "A1", controls));
            Assert.Equal(2, factory.AllEquips.Count);
            EditWithNoCurrentDevice(new NewEquipForm(factory, false), controls);
        }

        int AddBlock(string name, string length, bool isNew = true)
        {
            // Fills block DB3 with the given length and Read permission, after checking the
            // proposed name.
            return Host.Submit(new FrmNewBlock(factory, isNew), "btnOk", f =>
            {
                Assert.Equal(name, Host.Get<TextBox>(f, "txtName").Text);
                Host.Get<TextBox>(f, "txtBlockNum").Text = "DB3";
                Host.Get<TextBox>(f, "txtLength").Text = length;
                Host.Select(Host.Get<ComboBox>(f, "cmbPermission"), "Read");
            });
        }

        [Fact]
        public void FrmNewBlockAddsABlockToTheDevice()
        {
            factory.CurrentEquip = factory.AllEquips["A1"];
            // Length 0 is refused, and A1 keeps only B1.
            Assert.Equal(1, AddBlock("B2", "0"));
            Assert.Single(factory.CurrentEquip.Group);
            Assert.Equal(0, AddBlock("B2", "8"));
            BaseInfo.Group group = factory.CurrentEquip.Group["B2"];
            // The accepted block starts at 0 with length 8, read-only and read automatically.
            Assert.Equal(new object[] { "DB3", 0, 8, FileAccess.Read, true }, new object[] { group.Block, group.Start, group.Len, group.Access, group.IsAutoRead });
            // Editing with no current block adds B3 rather than changing B2.
            factory.CurrentGroup = null;
            Assert.Equal(0, AddBlock("B3", "8", false));
            // Blocks keep the order in which they were added.
            Assert.Equal(new[] { "B1", "B2", "B3" }, factory.CurrentEquip.Group.Keys);
        }

        int AddVariable(string name, string length, bool isNew = true)
        {
            return Host.Submit(new FrmNewVariable(factory, isNew), "btnOk", f =>
            {
                Assert.Equal(name, Host.Get<TextBox>(f, "txtName").Text);
                Host.Get<TextBox>(f, "txtStart").Text = "3";
                Host.Get<TextBox>(f, "txtLength").Text = length;
                // Choosing Times shows a description that includes its full type name.
                Host.Select(Host.Get<ComboBox>(f, "cmbFunction"), "Times");
                Assert.Contains("Zenrolor.Maths.Times", Host.Get<TextBox>(f, "txtFunction").Text);
                Host.Get<TextBox>(f, "txtParam").Text = "2";
                Host.Get<TextBox>(f, "txtAnotherName").Text = "out";
            });
        }

        [Fact]
        public void FrmNewVariableAddsAVariableWithAFunction()
        {
            factory.CurrentEquip = factory.AllEquips["A1"];
            factory.CurrentGroup = factory.CurrentEquip.Group["B1"];
            // Start 3 with length 2 is refused, and B1 keeps its two variables.
            Assert.Equal(1, AddVariable("D3", "2"));
            Assert.Equal(2, factory.CurrentGroup.Data.Count);
            Assert.Equal(0, AddVariable("D3", "1"));
            BaseInfo.Data data = factory.CurrentGroup.Data["D3"];
            // Method is built as name(parameter), "Times(2)", and RunName comes from the alias
            // box.
            Assert.Equal(new object[] { 3, 1, "Times(2)", "out" }, new object[] { data.Start, data.Len, data.Method, data.RunName });
            // Editing with no current variable adds D4.
            factory.CurrentData = null;
            Assert.Equal(0, AddVariable("D4", "1", false));
            Assert.Equal(new[] { "D1", "D2", "D3", "D4" }, factory.CurrentGroup.Data.Keys);
        }

        int MapField(string field)
        {
            // The mapper is opened for the alias "out".
            return Host.Submit(new FrmDataFieldMapper("out"), "btnOk", f =>
            {
                Host.Get<TextBox>(f, "txtDataField").Text = field;
            });
        }

        [Fact]
        public void FrmDataFieldMapperWritesTheFieldIntoPlcSchema()
        {
            string schema = Path.Combine(Path.GetDirectoryName(Factory.Instance.ConfigFile), "PlcSchema.xml");
            // Writes a PlcSchema.xml next to Factory.Instance.ConfigFile with an empty PmtRecipe
            // section.
            File.WriteAllText(schema, "<configuration><PlcRecipeWrite><PmtRecipe/></PlcRecipeWrite></configuration>");
            // A blank field writes nothing, and "Speed" writes one add element equip="out"
            // field="Speed"; Single at the end checks that the blank attempt left no element.
            Assert.Equal(1, MapField(" "));
            Assert.Equal(1, MapField("Speed"));
            XmlDocument doc = new XmlDocument();
            doc.Load(schema);
            XmlElement add = (XmlElement)doc.SelectSingleNode("//PmtRecipe/add");
            Assert.Equal("out=Speed", add.GetAttribute("equip") + "=" + add.GetAttribute("field"));
            Assert.Single(doc.SelectNodes("//add"));
        }

        [Fact]
        public void ManageEquipShowsTheConfigurationTreeThatAddsAndSaves()
        {
            // ManageEquip docks a DataConfigForm inside the host window.
            Factory.Instance.ManageEquip(Host.Window);
            DataConfigForm view = Host.Window.Controls.OfType<DataConfigForm>().Single();
            TreeView tree = Host.Get<TreeView>(view, "tvConfig");
            Button addBlock = Host.Get<Button>(view, "btnAddBlock"), addVariable = Host.Get<Button>(view, "btnAddVariable");
            // Expects the tree to show device, block and variables in order.
            Assert.Equal("A1 B1 D1 D2", string.Join(" ", new[] { tree.Nodes[0], tree.Nodes[0].Nodes[0] }
                .Select(n => n.Text).Concat(tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text))));
            // A variable node enables add variable; a device node clears the current block,
            // enabling add block but not add variable.
            tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[1];
            Assert.True(addVariable.Enabled);
            tree.SelectedNode = tree.Nodes[0];
            Assert.True(addBlock.Enabled);
            Assert.False(addVariable.Enabled);
            // Answers only the block dialog whose name is already proposed, clicking OK.
            using (Host.WhenOpen(f => f is FrmNewBlock && Host.Get<TextBox>(f, "txtName").Text != "", f => Host.Get<Button>(f, "btnOk").PerformClick()))
            {
                addBlock.PerformClick();
            }
            // FillTree selects the new block B2, which becomes the current block.
            Assert.Equal("B2", tree.SelectedNode.Text);
            Assert.True(addVariable.Enabled);

            int changed = 0;
            System.EventHandler onChanged = (s, e) => changed++;
            Factory.Instance.OnConfigChanged += onChanged;
            // Save raises OnConfigChanged exactly once, and Factory.Instance then sees B2 on A1.
            Host.Get<Button>(view, "btnSave").PerformClick();
            Factory.Instance.OnConfigChanged -= onChanged;
            Assert.Equal(1, changed);
            Assert.Equal(new[] { "B1", "B2" }, Factory.Instance.Get("A1").Group.Keys);
        }

        [Fact]
        public void EditInTheConfigurationViewOpensTheDialogOfTheSelectedItem()
        {
            Factory.Instance.ManageEquip(Host.Window);
            DataConfigForm view = Host.Window.Controls.OfType<DataConfigForm>().Single();
            TreeView tree = Host.Get<TreeView>(view, "tvConfig");
            // Edit on D1 opens the variable dialog, which renames it to D9.
            tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
            using (Host.WhenOpen(f => f is FrmNewVariable && Host.Get<TextBox>(f, "txtName").Text == "D1", f =>
            {
                Host.Get<TextBox>(f, "txtName").Text = "D9";
                Host.Get<Button>(f, "btnOk").PerformClick();
            }))
            {
                Host.Get<Button>(view, "btnEdit").PerformClick();
            }
            // The renamed variable stays selected, and D1 is gone from the tree.
            Assert.Equal("D9", tree.SelectedNode.Text);
            Assert.Equal(new[] { "D2", "D9" }, tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
        }

        [Fact]
        public void AddingADeviceInTheConfigurationViewLeavesTheSelectedDeviceItsConnection()
        {
            // Loads two devices, the second one without blocks.
            Host.Load(Host.Device("A1", Host.Block), Host.Device("Oven", ""));
            Factory.Instance.ManageEquip(Host.Window);
            DataConfigForm view = Host.Window.Controls.OfType<DataConfigForm>().Single();
            TreeView tree = Host.Get<TreeView>(view, "tvConfig");
            Button addDevice = Host.Get<Button>(view, "btnAddDevice");
            tree.SelectedNode = tree.Nodes[0];
            // Closing the device dialog without OK leaves no node selected and edit disabled.
            using (Host.WhenOpen(f => f is FrmNewDevice, f => f.Close()))
            {
                addDevice.PerformClick();
            }
            Assert.Null(tree.SelectedNode);
            Assert.False(Host.Get<Button>(view, "btnEdit").Enabled);

            // A1 is selected again before Press is added, so A1's connection could be affected.
            tree.SelectedNode = tree.Nodes[0];
            using (Host.WhenOpen(f => f is FrmNewDevice && Host.Get<TextBox>(f, "txtName").Text != "", f =>
            {
                FillDevice(f, "Press", FrmNewDeviceControls);
                Host.Get<Button>(f, "btnOk").PerformClick();
            }))
            {
                addDevice.PerformClick();
            }
            Assert.Equal("Press", tree.SelectedNode.Text);
            Host.Get<Button>(view, "btnSave").PerformClick();
            XmlDocument doc = new XmlDocument();
            doc.Load(Factory.Instance.ConfigFile);
            Assert.Equal(new[] { "A1 127.0.0.1", "Oven 127.0.0.1", "Press 127.0.0.2" }, doc.SelectNodes("//Equip").Cast<XmlElement>()
                .Select(e => e.GetAttribute("name") + " " + ((XmlElement)e.SelectSingleNode("Main/Connection/IP")).GetAttribute("value")).OrderBy(t => t));
        }
    }
}
