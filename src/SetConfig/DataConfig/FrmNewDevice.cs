/*
 * Lets the user add a device to the factory or edit the factory's current device. It collects a
 * name, an optional group range, a brand, a model, a connection type, a read interval and an
 * optional template folder. On Load it scans device assemblies under
 * Data\DeviceConfig\Zenrolor.Equips next to this assembly and fills the brand list. Each pick then
 * cascades: a brand fills the models, a model fills the connections, and a connection resolves
 * ConnType and lists the template folders. When editing, Shown selects the saved brand, model and
 * connection in that order, so each step rebuilds the next list. OK checks the inputs, builds the
 * device from the chosen template or from scratch, makes it CurrentEquip and stores it in
 * AllEquips under its name.
 */
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Equips.Connection;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Zenrolor.Equips.SetConfig.DataConfig
{
    public partial class FrmNewDevice : Form
    {
        /// <summary>
        /// Placeholder text that is both the key and the caption of the first entry in every combo
        /// box and of the first template row. Handlers remove it with Replace, so a placeholder
        /// choice turns into an empty string and reads as "nothing chosen".
        /// </summary>
        private readonly string _selectDefault = Zenrolor.Basic.LanguageHelper.PleaseSelect;
        /// <summary>
        /// True in add mode and false in edit mode. It picks the window title, whether Shown loads
        /// CurrentEquip into the controls, and how SameEquipName and btnOk treat the current
        /// device.
        /// </summary>
        private bool isNew;
        private ConfigEquipFactory configEquipFactory;
        /// <summary>
        /// Connection settings shared by the handlers. getConnType sets it, the model and type
        /// handlers clear it, and btnOk refuses to save while it is null.
        /// </summary>
        private ConnType ConnType;
        /// <summary>
        /// Filled once on Load by IniCanUseEquipByReflection and only read afterwards. It may hold
        /// repeated brand/model/connection triples, so each combo drops duplicates by key.
        /// </summary>
        private List<CanUseEquip> CanUseEquipList = new List<CanUseEquip>();

        /// <summary>
        /// One brand/model/connection triple found in a device assembly. Each caption is set to the
        /// same text as its name.
        /// </summary>
        private class CanUseEquip
        {
            public string BrandName { get; set; }
            public string BrandCaption { get; set; }
            public string ModelName { get; set; }
            public string ModelCaption { get; set; }
            public string ConnName { get; set; }
            public string ConnCaption { get; set; }
            public string Remark { get; set; }

            /// <summary>
            /// 所在Assembly的完全路径文件名
            /// </summary>
            public string AssemblyFile { get; set; }
        }

        /// <summary>
        /// InitializeComponent must run before InitUIMethod, because InitUIMethod writes localized
        /// text into the controls it creates.
        /// </summary>
        public FrmNewDevice(ConfigEquipFactory configEquipFactory, bool isNew)
        {
            this.isNew = isNew;
            this.configEquipFactory = configEquipFactory;
            InitializeComponent();
            InitUIMethod();
        }

        /// <summary>
        /// 语言资源化
        /// </summary>
        protected void InitUIMethod()
        {
            // The title comes from a different resource key in add mode and in edit mode.
            if (isNew)
            {
                this.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_Text_Add"));
            }
            else
            {
                this.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_Text_Edit"));
            }
            lblName.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblName_Text"));
            lblGroup.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblGroup_Text"));
            lblRange.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblRange_Text"));
            lblBrand.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblBrand_Text"));
            lblModel.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblModel_Text"));
            lblType.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblType_Text"));
            lblInterval.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblInterval_Text"));
            lblMs.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lblMs_Text"));
            cbGroup.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_cbGroup_Text"));
            // Only columns 1 and 2 get localized headers. Column 0 has width 0 and holds each
            // template's full folder path, so its header is never shown.
            lvDevice.Columns[1].Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lvDevice_columnHeader1"));
            lvDevice.Columns[2].Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_lvDevice_columnHeader2"));

            btnDetail.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnDetail"));
            btnOk.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnOK"));
            btnCancel.Text = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_btnCancel"));
        }

        /// <summary>
        /// Load runs before Shown, so the brand list already exists when IniDefault tries to select
        /// the saved brand.
        /// </summary>
        private void FrmNewDevice_Load(object sender, EventArgs e)
        {
            IniFormComboBox();
        }

        private void FrmNewDevice_Shown(object sender, EventArgs e)
        {
            IniDefault();
        }

        /// <summary>
        /// Reads an attribute from the first node that the XPath in path matches. The attribute
        /// name is lower-cased first, so "Name" looks up "name". A missing node or attribute raises
        /// an exception. With throwException false, the method returns false and leaves value
        /// empty.
        /// </summary>
        private bool GetFirstNodeValue(XmlNode node, string path, string attribute, bool throwException, out string value)
        {
            value = string.Empty;
            try
            {
                value = node.SelectNodes(path)[0].Attributes[attribute.ToLower()].Value.ToString();
            }
            catch (Exception ex)
            {
                if (throwException)
                {
                    throw ex;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Same as GetFirstNodeValue, but reads the attribute directly from node. The name is
        /// lower-cased, and a missing attribute either rethrows or returns false with an empty
        /// value.
        /// </summary>
        private bool GetNodeAttributeValue(XmlNode node, string attribute, bool throwException, out string value)
        {
            value = string.Empty;
            try
            {
                value = node.Attributes[attribute.ToLower()].Value.ToString();
            }
            catch (Exception ex)
            {
                if (throwException)
                {
                    throw ex;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when another device already uses name. In add mode, or with no current
        /// device, any match counts. In edit mode the device's own name does not count. Example:
        /// while editing "A1", typing "A1" gives false, and typing "A2" when A2 exists gives true.
        /// </summary>
        private bool SameEquipName(string name)
        {
            foreach (var item in configEquipFactory.AllEquips.Values)
            {
                if (item.Name.Equals(name))
                {
                    if (isNew || configEquipFactory.CurrentEquip == null)
                    {
                        return true;
                    }
                    else
                    {
                        // item.Name equals name at this point, so this asks whether the name
                        // differs from the current device's name.
                        if (item.Name != configEquipFactory.CurrentEquip.Name)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Loads every .dll in each direct subfolder of the equipment folder. Each type named
        /// exactly "Equip" that BaseEquip can be assigned from becomes a CanUseEquip entry, built
        /// from the parts of its namespace. If the folder is missing, the list stays empty, and the
        /// brand combo then holds only the placeholder.
        /// </summary>
        private void IniCanUseEquipByReflection()
        {
            // Location is the file path of the assembly that holds this form, so the scan starts
            // beside that file.
            string location = this.GetType().Assembly.Location;

            DirectoryInfo dirInfo = new DirectoryInfo(Path.GetDirectoryName(location) + @"\Data\DeviceConfig\Zenrolor.Equips");
            if (!dirInfo.Exists)
            {
                return;
            }

            foreach (var childdir in dirInfo.GetDirectories())
            {
                foreach (var file in childdir.GetFiles())
                {
                    try
                    {
                        if (file.Extension.ToLower() != ".dll")
                        {
                            continue;
                        }
                        // Assembly.LoadFile loads the file under its full path. An exception from
                        // loading or from GetTypes goes to the catch below and skips the rest of
                        // that file.
                        Assembly assembly = Assembly.LoadFile(file.FullName);
                        if (assembly == null)
                        {
                            continue;
                        }
                        foreach (var type in assembly.GetTypes())
                        {
                            if (!typeof(BaseEquip).IsAssignableFrom(type))
                            {
                                continue;
                            } 
                            // Both tests must pass: the type must fit BaseEquip and be named
                            // exactly "Equip". Other BaseEquip types in the same assembly are
                            // ignored.
                            if (type.Name != "Equip")
                            {
                                continue;
                            }
                            string name = type.Namespace ; 

                            // The namespace must be "Zenrolor.Equip.<brand>.<model>.<connection>".
                            // For example, "Zenrolor.Equip.Abc.M1.Tcp" gives brand "Abc", model
                            // "M1" and connection "Tcp".
                            string checkStr = "Zenrolor.Equip." ;

                            if (!name.StartsWith(checkStr))
                            {
                                continue; 
                            } 
                            name = name.Substring(checkStr.Length); 
                            int index = 0 ;
                            CanUseEquip item = new CanUseEquip();
                            item.AssemblyFile = file.FullName;
                            // Needs at least two more dots after the prefix. "Zenrolor.Equip.Abc"
                            // or "Zenrolor.Equip.Abc.M1" has no connection part, so the type is
                            // skipped.
                            index = name.IndexOf(@".");
                            if (index < 0)
                            {
                                continue;
                            }
                            checkStr = name.Substring(0, index);
                            name = name.Substring(index + 1);
                            item.BrandName = checkStr;
                            item.BrandCaption = checkStr;

                            index = name.IndexOf(@".");
                            if (index < 0)
                            {
                                continue;
                            }
                            checkStr = name.Substring(0, index);
                            name = name.Substring(index + 1);
                            item.ModelName = checkStr;
                            item.ModelCaption = checkStr;

                            // Everything left after the model becomes the connection name.
                            // "Zenrolor.Equip.Abc.M1.Tcp.Ex" gives connection "Tcp.Ex".
                            checkStr = name;
                            item.ConnName = checkStr;
                            item.ConnCaption = checkStr;

                            CanUseEquipList.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing file is only written to the console. The scan goes on with the
                        // next file, and the user sees nothing.
                        Console.WriteLine(ex.Message);
                        Console.WriteLine(ex.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// First fills txtName with the lowest free default name, then scans the assemblies and
        /// fills the brand combo. Example: with A1 and A2 already in AllEquips, the loop tries A1
        /// and A2 and stops at A3. In edit mode, IniDefault later overwrites this name.
        /// </summary>
        private void IniFormComboBox()
        {
            int index = 0 ;
            do 
            {
                index++;

                txtName.Text =  "A" + index.ToString();
            } while (SameEquipName(txtName.Text));

            // 1.加载所有设备
            IniCanUseEquipByReflection();

            cmbBrand.Items.Clear();
            // The placeholder goes in first, so index 0 always means "no brand" and the list is
            // never empty.
            cmbBrand.Items.Add(new Item(_selectDefault, _selectDefault));
            foreach (var each in CanUseEquipList)
            {
                bool find = false;
                foreach (var backItem in cmbBrand.Items)
                {
                    if ((backItem as Item).Key == each.BrandName)
                    {
                        find = true;
                        break;
                    }
                }
                if (!find)
                {
                    cmbBrand.Items.Add(new Item(each.BrandName, each.BrandCaption));
                }
            }
            if (cmbBrand.Items.Count > 0)
            {
                // Setting SelectedIndex raises cmbBrand_SelectedIndexChanged. That handler clears
                // the model and type lists for the placeholder.
                cmbBrand.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Selects the first item whose Key equals key. With no match, the selection stays as it
        /// was. Each change raises that combo's SelectedIndexChanged, which cascades into the
        /// dependent lists.
        /// </summary>
        private void SetComboBox(ComboBox cb, string key)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                if ((cb.Items[i] as Item).Key == key)
                {
                    cb.SelectedIndex = i ; 
                    break;
                }
            }
        }

        /// <summary>
        /// Edit mode only. It copies CurrentEquip into the controls. ConnType is set before the
        /// combo boxes because getConnType reuses the saved connection when its name matches the
        /// picked connection.
        /// </summary>
        private void IniDefault()
        {
            if (!isNew)
            {
                if (configEquipFactory.CurrentEquip != null)
                {
                    ConnType = configEquipFactory.CurrentEquip.Main.ConnType;
                    txtName.Text = configEquipFactory.CurrentEquip.Name;
                    cbGroup.Checked = configEquipFactory.CurrentEquip.IsEnableGroup;
                    txtRange.Text = configEquipFactory.CurrentEquip.GroupRange;
                    txtInterval.Text = configEquipFactory.CurrentEquip.Main.ReadHz.ToString();

                    // The order matters: selecting the brand rebuilds the models, and selecting
                    // the model rebuilds the connections. The saved model and connection can only
                    // be found after the step before them has run.
                    SetComboBox(cmbBrand, configEquipFactory.CurrentEquip.Main.Brand); 
                    SetComboBox(cmbModel, configEquipFactory.CurrentEquip.Main.Model);
                    // This fires cmbType_SelectedIndexChanged. Because the connection name
                    // matches, getConnType keeps the saved ConnType instead of asking
                    // Factory.Instance for a new one.
                    SetComboBox(cmbType, configEquipFactory.CurrentEquip.Main.ConnType.Name);
                }
            }
        }

        /// <summary>
        /// Rebuilds the model list from CanUseEquipList for the chosen brand and empties the
        /// connection list. For the placeholder brand, both lists stay empty.
        /// </summary>
        private void cmbBrand_SelectedIndexChanged(object sender, EventArgs e)
        {
            string brandInfo = (cmbBrand.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty);

            cmbModel.Items.Clear();
            cmbType.Items.Clear();
            if (string.IsNullOrWhiteSpace(brandInfo))
            {
                return;
            }
            cmbModel.Items.Add(new Item(_selectDefault, _selectDefault));
            foreach (var each in CanUseEquipList)
            {
                bool find = false;
                if (each.BrandName == brandInfo)
                {
                    foreach (var backItem in cmbModel.Items)
                    {
                        if ((backItem as Item).Key == each.ModelName)
                        {
                            find = true;
                            break;
                        }
                    }
                    if (!find)
                    {
                        cmbModel.Items.Add(new Item(each.ModelName, each.ModelCaption));
                    }
                }
            }
            if (cmbModel.Items.Count > 0)
            {
                // Index 0 is the model placeholder, so the connection list stays empty until a
                // real model is picked.
                cmbModel.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the connection list from entries that match both the brand and the model. Each
        /// connection item carries its CanUseEquip in Equip.
        /// </summary>
        private void cmbModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            string brandInfo = (cmbBrand.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty);
            string modelInfo = (cmbModel.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty);
            cmbType.Items.Clear();
            if (string.IsNullOrWhiteSpace(brandInfo))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(modelInfo))
            {
                return;
            }
            cmbType.Items.Add(new Item(_selectDefault, _selectDefault));
            foreach (var each in CanUseEquipList)
            {
                bool find = false;
                if (each.BrandName == brandInfo && each.ModelName == modelInfo)
                {
                    foreach (var backItem in cmbType.Items)
                    {
                        if ((backItem as Item).Key == each.ConnName)
                        {
                            find = true;
                            break;
                        }
                    }
                    if (!find)
                    {
                        cmbType.Items.Add(new Item(each.ConnName, each.ConnCaption, each));
                    }
                }
            }
            if (cmbType.Items.Count > 0)
            {
                // Selecting the placeholder fires cmbType_SelectedIndexChanged, which finds no
                // connection and clears ConnType and the template list.
                cmbType.SelectedIndex = 0;
            }
            // A model change always drops any connection settings resolved before it.
            ConnType = null ;
        }

        /// <summary>
        /// Resolves ConnType for the picked connection and then lists templates. Row 0 is a
        /// placeholder numbered "0". Each later row holds a subfolder's full path in the hidden
        /// column, a running number from 1 and the folder name. With no ConnType, no project wizard
        /// name or no folder, the list keeps at most the placeholder row.
        /// </summary>
        private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ConnType = null;
            lvDevice.Items.Clear();
            getConnType(false);
            if (ConnType == null)
            {
                return;
            }
            string brandInfo = (cmbBrand.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty);
            string modelInfo = (cmbModel.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty);
            Item cmbSelectedItem = cmbType.SelectedItem as Item;

            ListViewItem placeholder = lvDevice.Items.Add(_selectDefault);
            placeholder.SubItems.Add("0");
            placeholder.SubItems.Add(_selectDefault);

            // Only connection items built from CanUseEquipList carry an Equip. The placeholder
            // item does not.
            if (cmbSelectedItem.Equip == null)
            {
                return;
            }
 
            // The template path includes ProjectWizardName. Without it there is nothing to look
            // up.
            if (string.IsNullOrWhiteSpace(configEquipFactory.ProjectWizardName))
            {
                return;
            }
 
            string location = this.GetType().Assembly.Location;

            // Templates are the subfolders of <exe
            // dir>\Data\DeviceConfig\Zenrolor.Equips\Zenrolor.Equip.<brand>\EquipConfig.<model>\<ProjectWizardName>.
            // For example, brand "Abc", model "M1" and project "P" gives
            // ...\Zenrolor.Equip.Abc\EquipConfig.M1\P. The full path is kept in the zero-width
            // first column, and the folder name is shown as the remark.
            string path = Path.Combine(Path.GetDirectoryName(location), "Data\\DeviceConfig\\Zenrolor.Equips", "Zenrolor.Equip." + brandInfo, "EquipConfig." + modelInfo, configEquipFactory.ProjectWizardName);
            var dirInfo = new DirectoryInfo(path);
            if (!dirInfo.Exists)
            {
                return;
            }
            var dirArr = dirInfo.GetDirectories();
            int n = 0 ;
            foreach (var childdir in dirArr)
            {
                n++;
                ListViewItem item = lvDevice.Items.Add(childdir.FullName);
                item.SubItems.Add(n.ToString());
                item.SubItems.Add(childdir.Name);
            }
        }

        /// <summary>
        /// Sets ConnType for the picked connection. The placeholder or an empty selection gives
        /// null. If the connection name equals the current device's connection, that object is
        /// reused. The try/catch lets a missing CurrentEquip or Main fall through, leaving ConnType
        /// unchanged.
        /// </summary>
        private void getConnType(bool get)
        {
            string connInfo = string.Empty;
            if (cmbType.SelectedItem != null)
            {
                connInfo = (cmbType.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty);
            }
            if (string.IsNullOrWhiteSpace(connInfo))
            {
                ConnType = null ;
                return;
            }

            try
            {
                if (connInfo == configEquipFactory.CurrentEquip.Main.ConnType.Name)
                {
                    ConnType = configEquipFactory.CurrentEquip.Main.ConnType;
                }
            }
            catch
            {
            }
            
            // With get true, as from btnDetail, Factory.Instance.SetConfig is always called and
            // gets the existing ConnType. Otherwise it runs only when nothing was reused. Its
            // return value replaces ConnType.
            if (ConnType == null || get)
            {
                // The brand is passed by its Value, the caption. Captions equal brand names for
                // entries built by the scan.
                ConnType = Factory.Instance.SetConfig((cmbBrand.SelectedItem as Item).Value, connInfo, ConnType);
            }
        }


        private void cbGroup_CheckedChanged(object sender, EventArgs e)
        {
            // The range box and its label are shown only while grouping is on. btnOk checks the
            // range only in that case.
            lblRange.Visible = cbGroup.Checked;
            txtRange.Visible = cbGroup.Checked;
        }

        private void txtInterval_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the digits 0 to 9, backspace and '.' get through. A '.' still makes
            // int.TryParse fail in btnOk, so the interval has to be a whole number of
            // milliseconds. MaxLength 10 can allow values above int.MaxValue, and TryParse rejects
            // those as well.
            if (e.KeyChar >= '0' && e.KeyChar <= '9')
            {
                return;
            }
            if (e.KeyChar == '\b' || e.KeyChar == '.')
            {
                return;
            }
            // Setting Handled stops any other key from reaching the text box. Text pasted in does
            // not raise KeyPress, so btnOk still checks the value with int.TryParse.
            e.Handled = true;
        }

        /// <summary>
        /// Calls getConnType(true), so Factory.Instance.SetConfig is called again with the current
        /// settings even when they were reused.
        /// </summary>
        private void btnDetail_Click(object sender, EventArgs e)
        {
            getConnType(true);
        }

        /// <summary>
        /// Checks in this order: a unique name, a non-empty name, a group range accepted by
        /// CheckRuleColon or CheckRuleJoin, a real brand, a real model, a resolved ConnType and a
        /// whole-number interval. The first failure shows a message and keeps the dialog open.
        /// After that it builds the device, adds it to AllEquips and closes with OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            string directory = string.Empty;
            try
            {
                // The hidden first column holds the template path. No selection throws and is
                // caught. The placeholder row is stripped to empty. Either way, directory stays
                // empty and no template is used.
                directory = lvDevice.SelectedItems[0].Text.Trim().Replace(_selectDefault, string.Empty);
            }
            catch
            {
            }
            
            if (isNew && string.IsNullOrWhiteSpace(directory))
            {
                StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg1"));
            }
            string msg;
            if (SameEquipName(txtName.Text.Trim()))
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg2"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (string.IsNullOrWhiteSpace(txtName.Text.Trim()))
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg3"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Checked only while grouping is on. The range passes if either CheckRuleColon or
            // CheckRuleJoin accepts it.
            if (cbGroup.Checked && !EquipTools.CheckRuleColon(txtRange.Text) && !EquipTools.CheckRuleJoin(txtRange.Text))
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg4"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (cmbBrand.SelectedItem == null ||
                string.IsNullOrWhiteSpace((cmbBrand.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty)))
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg5"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (cmbModel.SelectedItem == null ||
                string.IsNullOrWhiteSpace((cmbModel.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty)))
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg6"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (ConnType == null)
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg7"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            int interval = 1000;
            if (!int.TryParse(txtInterval.Text, out interval))
            {
                msg = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_FrmNewDevice_msg8"));
                MessageBox.Show(msg, LanguageHelper.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // When editing, the old entry is removed under its old name before the new one is
            // added, so renaming works and keeping the same name does not clash in Add.
            if (!isNew)
            {
                if (configEquipFactory.CurrentEquip != null)
                {
                    configEquipFactory.AllEquips.Remove(configEquipFactory.CurrentEquip.Name);
                }
            }
            Dictionary<string, ConfigEquip> equipDic = new Dictionary<string, ConfigEquip>();
            if (!string.IsNullOrWhiteSpace(directory))
            {
                try
                {
                    string equipconfig = Path.Combine(directory, @"Equip.config");
                    // A separate factory reads Equip.config from the template folder. Any failure
                    // is swallowed and leaves equipDic empty, and the code then builds the device
                    // from scratch.
                    ConfigEquipFactory temp = new ConfigEquipFactory(equipconfig, "模板");
                    temp.ReadConfig();
                    equipDic = temp.AllEquips;
                }
                catch
                {
                }
            }
            if (equipDic.Count > 0)
            {
                // Only the first device from the template is used. It becomes CurrentEquip, and
                // the form's values then overwrite its fields.
                foreach (var each in equipDic.Values)
                {
                    configEquipFactory.CurrentEquip = each;
                    break;
                }
                configEquipFactory.CurrentEquip.Project = this.configEquipFactory.ProjectWizardName;
                configEquipFactory.CurrentEquip.Name = txtName.Text.Trim();
                configEquipFactory.CurrentEquip.IsEnableGroup = cbGroup.Checked;
                if (cbGroup.Checked)
                {
                    configEquipFactory.CurrentEquip.GroupRange = txtRange.Text.Trim();
                }
                else
                {
                    configEquipFactory.CurrentEquip.GroupRange = string.Empty;
                }
                configEquipFactory.CurrentEquip.Main.Brand = (cmbBrand.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty).Trim();
                configEquipFactory.CurrentEquip.Main.Model = (cmbModel.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty).Trim();
                // TryParse already accepted the untrimmed text above, so the trimmed text converts
                // too.
                configEquipFactory.CurrentEquip.Main.ReadHz = Convert.ToInt32(txtInterval.Text.Trim());
                configEquipFactory.CurrentEquip.Main.ConnType = ConnType;
            }
            else
            {
                // When editing without a template, the existing CurrentEquip object is changed in
                // place rather than replaced; with none, one is made.
                if (isNew || configEquipFactory.CurrentEquip == null)
                {
                    configEquipFactory.CurrentEquip = new ConfigEquip();
                }
                configEquipFactory.CurrentEquip.Project = this.configEquipFactory.ProjectWizardName;
                configEquipFactory.CurrentEquip.Name = txtName.Text.Trim();
                configEquipFactory.CurrentEquip.IsEnableGroup = cbGroup.Checked;
                if (cbGroup.Checked)
                {
                    configEquipFactory.CurrentEquip.GroupRange = txtRange.Text.Trim();
                }
                else
                {
                    configEquipFactory.CurrentEquip.GroupRange = string.Empty;
                }

                configEquipFactory.CurrentEquip.Main.Brand = (cmbBrand.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty).Trim();
                configEquipFactory.CurrentEquip.Main.Model = (cmbModel.SelectedItem as Item).Key.Replace(_selectDefault, string.Empty).Trim();
                configEquipFactory.CurrentEquip.Main.ReadHz = Convert.ToInt32(txtInterval.Text.Trim());
                configEquipFactory.CurrentEquip.Main.ConnType = ConnType;
            }

            // The key is the trimmed name. SameEquipName has already rejected names used by other
            // devices.
            configEquipFactory.AllEquips.Add(configEquipFactory.CurrentEquip.Name, configEquipFactory.CurrentEquip);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also gives this button DialogResult.Cancel and sets it as CancelButton.
            // Esc or a click closes the modal dialog with Cancel.
            DialogResult = DialogResult.Cancel;
        }


        /// <summary>
        /// Combo box entry. Key is what the handlers compare and strip. Value is the caption shown,
        /// because ToString returns it. Equip is set only for connection entries.
        /// </summary>
        private class Item
        {
            public string Key { get; set; }
            public string Value { get; set; }
            public CanUseEquip Equip { get; set; }

            public Item(string key, string value, CanUseEquip equip)
            {
                this.Key = key ; 
            	this.Value = value ; 
            	this.Equip = equip ;
            }
            public Item(string key, string value)
            {
                this.Key = key ; 
            	this.Value = value ; 
            	this.Equip = null;
            }

            public override string ToString()
            { 
            	return this.Value;
            }
        }
    }
}
