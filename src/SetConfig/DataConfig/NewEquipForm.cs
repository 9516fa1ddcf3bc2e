/*
 * Lets the user create or edit one equipment entry in a ConfigEquipFactory and pick its brand,
 * model, connection settings and an optional template. On load it proposes a free name and scans
 * plugin DLLs under the program's Data\DeviceConfig\Zenrolor.Equips folder to build a list of
 * brand, model and connection triples. Three cascading combo boxes filter that list, and each
 * selection clears and refills the next box. Choosing a connection resolves the shared ConnType
 * field and lists the template folders for the current project. On confirm the input is checked,
 * the entry is filled from a template or from the form, and it is put back into AllEquips under
 * its name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.IO;
using Zenrolor.Equips.Connection;

namespace Zenrolor.Equips.SetConfig.DataConfig
{
    /// <summary>
    /// Dialog whose result is read from configEquipFactory.CurrentEquip and AllEquips after it
    /// closes with DialogResult.OK.
    /// </summary>
    public class NewEquipForm : Form
    {
        /// <summary>
        /// Connection settings for the chosen connection. Model and connection changes clear it,
        /// getConnType fills it, and confirm refuses to save while it is null.
        /// </summary>
        private ConnType ConnType;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ListView listViewEquip;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnRemark;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ColumnHeader columnNo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox cbGroup;
        private System.Windows.Forms.Label lblRange;
        private System.Windows.Forms.TextBox txtRange;
        /// <summary>
        /// True means create a new entry. False with a CurrentEquip present means edit that entry
        /// in place of its old key.
        /// </summary>
        private bool isNew = false;
        private ConfigEquipFactory configEquipFactory = null;
        /// <summary>
        /// Every brand, model and connection triple found by the plugin scan, with duplicates kept.
        /// All three combo boxes are filled from this list and remove duplicates as they add items.
        /// </summary>
        private List<CanUseEquip> CanUseEquipList = new List<CanUseEquip>();
        /// <summary>
        /// Key and caption of the first item in every combo box. Code strips it with Replace, so
        /// selecting it yields an empty key that counts as "nothing chosen".
        /// </summary>
        readonly string _selectDefault = "------请选择------";
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewEquipForm"/> class.
        /// </summary>
        /// <param name="configEquipFactory">The equipment configuration factory.</param>
        /// <param name="isNew">if set to <c>true</c> a new equipment is created.</param>
        public NewEquipForm(ConfigEquipFactory configEquipFactory, bool isNew)
        {
            this.isNew = isNew;
            this.configEquipFactory = configEquipFactory;
            // The fields are set before InitializeComponent, which wires the Load and Shown
            // handlers that read them.
            this.InitializeComponent(); 
        }

        /// <summary>
        /// Handles the Load event of the NewEquip control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void NewEquip_Load(object sender, EventArgs e)
        {
            
            // Load fires before Shown, so the brand list exists before IniDefault tries to select
            // saved values in it.
            this.IniFormComboBox();
        }

        private void NewEquip_Shown(object sender, EventArgs e)
        {
            // Selecting the saved brand, model and connection here triggers the cascading
            // SelectedIndexChanged handlers, which fill the lower boxes in turn.
            this.IniDefault();
        }


        /// <summary>
        /// Gets the first node value.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="path">The path.</param>
        /// <param name="attribute">The attribute.</param>
        /// <param name="throwException">if set to <c>true</c> [throw exception].</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///     <c>true</c> if the value was read, <c>false</c> otherwise.
        /// </returns>
        private bool GetFirstNodeValue(XmlNode node, string path, string attribute, bool throwException, out string value)
        {
            // Set first, so callers see an empty string whenever the read fails. The attribute
            // name is lowercased before lookup, and a missing node or attribute surfaces as an
            // exception inside the try.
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
        /// Gets the node attribute value.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="attribute">The attribute.</param>
        /// <param name="throwException">if set to <c>true</c> [throw exception].</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///     <c>true</c> if the value was read, <c>false</c> otherwise.
        /// </returns>
        private bool GetNodeAttributeValue(XmlNode node, string attribute, bool throwException, out string value)
        {
            // Same contract as GetFirstNodeValue, but it reads the attribute straight from the
            // given node instead of the first match of a path.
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
        /// Sames the equip name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private bool SameEquipName(string name)
        {
            // Returns true when the name belongs to an equipment other than the one being edited.
            // For example, editing "A1" and keeping "A1" returns false, while renaming it to an
            // existing "A2" returns true. In new mode, or with no CurrentEquip, any match counts.
            foreach (BaseEquip item in this.configEquipFactory.AllEquips.Values)
            {
                if (item.Name.Equals(name))
                {
                    if (isNew || this.configEquipFactory.CurrentEquip == null)
                    {
                        return true;
                    }
                    else if (item.Name != this.configEquipFactory.CurrentEquip.Name)
                    {
                        return true;
                    }
                } 
            }

            return false;
        }

        /// <summary>
        /// Inis the can use equip by reflection.
        /// </summary>
        private void IniCanUseEquipByReflection()
        {
            // The plugin folder is resolved against the folder of the assembly that contains this
            // form, not the working directory.
            string filePath = this.GetType().Assembly.Location;

            DirectoryInfo pinfo = new DirectoryInfo(Path.GetDirectoryName(filePath) + "\\Data\\DeviceConfig\\Zenrolor.Equips");
            // With no plugin folder, CanUseEquipList stays empty and the brand box holds only the
            // placeholder.
            if (!pinfo.Exists)
            {
                return;
            }
            // Only one level is searched: each subfolder's own files, with no deeper recursion.
            DirectoryInfo[] brandDirs = pinfo.GetDirectories();
            foreach (var item in brandDirs)
            {
                FileInfo[] files = item.GetFiles();
                foreach (var file in files)
                {
                    // The try wraps each file, so a DLL that fails to load or whose types can't be
                    // listed is logged to the console and the scan moves on to the next file.
                    try
                    {
                       
                        if (file.Extension.ToLower() != ".dll")
                        {
                            continue;
                        }
                         // Each DLL is loaded into the running process and stays loaded for the
                         // life of its AppDomain.
                         Assembly assembly = Assembly.LoadFile(file.FullName);
                    if (assembly == null)
                    {
                        continue;
                    }
                    foreach (Type t in assembly.GetTypes())
                    {
                        // Only a type named exactly "Equip" that derives from BaseEquip counts as
                        // a plugin. Its namespace carries brand, model and connection. For
                        // example, "Zenrolor.Equip.B.M.C" gives brand "B", model "M" and
                        // connection "C". A namespace with fewer than two segments after the
                        // prefix is skipped.
                        if (typeof(BaseEquip).IsAssignableFrom(t)&&t.Name=="Equip" )
                        {

                            string name = t.Namespace;
                            string preName = "Zenrolor.Equip.";
                            if (!name.StartsWith(preName))
                            {
                                continue;
                            }
                            name = name.Substring(preName.Length);
                            int index = 0;
                           
                            CanUseEquip canUseEquip = new CanUseEquip();
                            canUseEquip.AssemblyFile = file.FullName;
                            index = name.IndexOf(".");
                            // A namespace with no dot after the prefix yields no brand and model
                            // split, so the type is skipped.
                            if (index < 0) continue;
                            string subName = name.Substring(0, index);
                            name = name.Substring(index + 1);
                            canUseEquip.BrandName = subName;
                            canUseEquip.BrandCaption = subName;

                            index = name.IndexOf(".");
                            if (index < 0) continue;
                            subName = name.Substring(0, index);
                            name=name.Substring(index + 1); 
                      
                            canUseEquip.ModelName = subName;
                            canUseEquip.ModelCaption = subName;

                            // Everything after the model becomes the connection. For example,
                            // "Zenrolor.Equip.B.M.C.D" gives connection "C.D".
                            subName = name;
                            canUseEquip.ConnName = subName;
                            canUseEquip.ConnCaption = subName;
                            CanUseEquipList.Add(canUseEquip);
                    }
                }
                    }
                    catch (Exception ex)
                    {

                        Console.WriteLine(ex.Message);
                        Console.WriteLine(ex.StackTrace);
                    }
                }
            }
        }
        

        /// <summary>
        /// Inis the form combo box.
        /// </summary>
        private void IniFormComboBox()
        { 
            // Proposes the first free name of the form A<n>. For example, with A1 and A2 taken,
            // the loop tries A1, then A2, and stops at A3. It ends because only a finite set of
            // names can be taken.
            for (int i = 0; ; i++)
            {
                textBox1.Text = "A" + (i + 1).ToString();

                if (!SameEquipName(textBox1.Text))
                {
                    break;
                }
            }

            // The scan must come before the brand box is filled, because the box is built only
            // from CanUseEquipList.
            this.IniCanUseEquipByReflection();
            this.comboBox1.Items.Clear();
            // The placeholder goes first. Each brand is then added once, in the order it was first
            // found.
            comboBox1.Items.Add(new Item(_selectDefault, _selectDefault));

            foreach (CanUseEquip item in this.CanUseEquipList)
            { 
                bool find = false;
                foreach (var backItem in comboBox1.Items)
                {
                    if (((Item)backItem).Key == item.BrandName)
                    {
                        find=true;
                        break;
                    }
                }
                if (!find)
                {
                    comboBox1.Items.Add(new Item(item.BrandName, item.BrandCaption));
                }

            }

            if (comboBox1.Items.Count > 0)
            {
                // Selecting index 0, the placeholder, fires comboBox1_SelectedIndexChanged, which
                // clears the model and connection boxes.
                comboBox1.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Selects the first item whose Key equals key, which fires that box's SelectedIndexChanged
        /// handler. With no match the selection is left as it was.
        /// </summary>
        private void SetComboBox(ComboBox cb,string key)
        {
            for (int i = 0; i < cb.Items.Count; i++)
            {
                if (((Item)cb.Items[i]).Key == key)
                {
                    cb.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Inis the default.
        /// </summary>
        private void IniDefault()
        {
            // Runs only in edit mode with a CurrentEquip. Brand, model and connection must be set
            // in that order, because each selection refills the box below it.
            if (!(isNew || this.configEquipFactory.CurrentEquip == null))
            {
                // This early value does not last: the model handler clears ConnType, and the
                // connection handler resolves it again through getConnType(false), which reuses
                // this same object when the connection name matches. If the saved connection is no
                // longer listed, ConnType ends null.
                ConnType = configEquipFactory.CurrentEquip.Main.ConnType;
                this.textBox1.Text = this.configEquipFactory.CurrentEquip.Name;
                this.cbGroup.Checked = this.configEquipFactory.CurrentEquip.IsEnableGroup;
                this.txtRange.Text = this.configEquipFactory.CurrentEquip.GroupRange;
                this.textBox2.Text = this.configEquipFactory.CurrentEquip.Main.ReadHz.ToString();

                SetComboBox(comboBox1,this.configEquipFactory.CurrentEquip.Main.Brand);
                SetComboBox(comboBox2, this.configEquipFactory.CurrentEquip.Main.Model);
                SetComboBox(comboBox3, this.configEquipFactory.CurrentEquip.Main.ConnType.Name);
            }

        }
         


        private void button1_Click(object sender, EventArgs e)
        {
      
            string srcFolder = string.Empty;

            try
            {
                // The first column holds the full template folder path. Selecting the placeholder
                // row turns it into an empty string, and having no selection throws and is
                // swallowed, so both mean "no template".
                srcFolder = this.listViewEquip.SelectedItems[0].Text.Trim().Replace(this._selectDefault, string.Empty);
            }
            catch
            {
            }

            // Checks run in this order, and the first failure shows a message and leaves the form
            // open with nothing changed.
            if (SameEquipName(textBox1.Text.Trim()))
            {
                MessageBox.Show("设备名称重复！"); 
            }
            else if (string.IsNullOrWhiteSpace(textBox1.Text.Trim()))
            {
                MessageBox.Show("请输入名称！");
            }
            else if (cbGroup.Checked && !(EquipTools.CheckRuleColon(txtRange.Text)||EquipTools.CheckRuleJoin(txtRange.Text))){ 
                MessageBox.Show("设备群组范围格式设置不正确!\r\n请参照以下格式:\r\n1、1:2:3:4:5\r\n或者\r\n1..5", "提示");
                return;
            }
            else if (this.comboBox1.SelectedItem == null ||
            string.IsNullOrWhiteSpace((((Item)this.comboBox1.SelectedItem).Key).Replace(this._selectDefault, string.Empty)))
            {
                MessageBox.Show("请选择品牌！");
            }
            else if (this.comboBox2.SelectedItem == null ||
            string.IsNullOrWhiteSpace((((Item)this.comboBox2.SelectedItem).Key).Replace(this._selectDefault, string.Empty)))
            {
                MessageBox.Show("请选择类型！");
            }
            else if (ConnType==null)
            {
                MessageBox.Show("请选择连接方式！");
            }
            else
            {
                int readHz = 1000;
                // Non-integer frequency text stops the save here, before AllEquips is touched.
                if (!int.TryParse(this.textBox2.Text, out readHz))
                {
                    MessageBox.Show("请填写正确的读取频率！");
                }
                else
                {

                    // In edit mode the old entry is removed under its current name first. A
                    // renamed entry then leaves no stale key, and an unchanged name doesn't
                    // collide with the Add below.
                    if (!(isNew||this.configEquipFactory.CurrentEquip == null))
                    { 
                        this.configEquipFactory.AllEquips.Remove(this.configEquipFactory.CurrentEquip.Name);
                    }
                    

                    Dictionary<string, ConfigEquip> newEquips = new Dictionary<string, ConfigEquip>();
                    // The template's Equip.config is read through a temporary factory. Any failure
                    // is swallowed and leaves newEquips empty, so the form values are used alone.
                    if (!string.IsNullOrWhiteSpace(srcFolder))
                    {
                        try
                        {
                            string file = System.IO.Path.Combine(srcFolder, "Equip.config");
                            var tempFactory = new ConfigEquipFactory(file, "模板");
                            tempFactory.ReadConfig();
                            newEquips = tempFactory.AllEquips;
                        }
                        catch
                        {
                        }
                    }
                    if (newEquips.Count > 0)
                    {
                        // Only the first equipment of the template is used. It replaces
                        // CurrentEquip, so in edit mode the old object is not reused.
                        foreach (var item in newEquips.Values)
                        {
                            this.configEquipFactory.CurrentEquip = item;
                            break;
                        }
                        // The template's project, name, group, brand, model, frequency and
                        // connection are all overwritten with the form's values. The rest of its
                        // settings come from the template.
                        this.configEquipFactory.CurrentEquip.Project = this.configEquipFactory.ProjectWizardName;
                        this.configEquipFactory.CurrentEquip.Name = this.textBox1.Text.Trim();
                        this.configEquipFactory.CurrentEquip.IsEnableGroup = this.cbGroup.Checked;
                        if (this.cbGroup.Checked)
                        {
                            this.configEquipFactory.CurrentEquip.GroupRange = this.txtRange.Text.Trim();
                        }
                        else
                        {
                            this.configEquipFactory.CurrentEquip.GroupRange = String.Empty;
                        }
                        
                        // Brand and model keys are stored with the placeholder stripped and
                        // trimmed. Validation above has already shown they are not empty.
                        this.configEquipFactory.CurrentEquip.Main.Brand = (((Item)this.comboBox1.SelectedItem).Key).Replace(this._selectDefault, string.Empty).Trim();
                
                        this.configEquipFactory.CurrentEquip.Main.Model = (((Item)this.comboBox2.SelectedItem).Key).Replace(this._selectDefault, string.Empty).Trim();

                        this.configEquipFactory.CurrentEquip.Main.ReadHz = Convert.ToInt32(this.textBox2.Text.Trim());
                        this.configEquipFactory.CurrentEquip.Main.ConnType = ConnType;

                    }
                    else
                    {
                        // In edit mode without a template, the existing CurrentEquip object is
                        // changed in place instead of being replaced; with none, one is made.
                        if (isNew || this.configEquipFactory.CurrentEquip == null)
                        {
                            this.configEquipFactory.CurrentEquip = new ConfigEquip();
                        }
                        this.configEquipFactory.CurrentEquip.Project = this.configEquipFactory.ProjectWizardName;
                        this.configEquipFactory.CurrentEquip.Name = this.textBox1.Text.Trim();
                        this.configEquipFactory.CurrentEquip.IsEnableGroup = this.cbGroup.Checked;
                        if (this.cbGroup.Checked)
                        {
                            this.configEquipFactory.CurrentEquip.GroupRange = this.txtRange.Text.Trim();
                        }
                        else
                        {
                            this.configEquipFactory.CurrentEquip.GroupRange = String.Empty;
                        }

                        this.configEquipFactory.CurrentEquip.Main.Brand = (((Item)this.comboBox1.SelectedItem).Key).Replace(this._selectDefault, string.Empty).Trim();
                        this.configEquipFactory.CurrentEquip.Main.Model = (((Item)this.comboBox2.SelectedItem).Key).Replace(this._selectDefault, string.Empty).Trim();
                       
                        this.configEquipFactory.CurrentEquip.Main.ReadHz = Convert.ToInt32(this.textBox2.Text.Trim());
                        this.configEquipFactory.CurrentEquip.Main.ConnType = ConnType;
                    }

                    // Dictionary.Add throws on a key that already exists. This step relies on the
                    // name check and the removal above to keep the new name free.
                    this.configEquipFactory.AllEquips.Add(this.configEquipFactory.CurrentEquip.Name, this.configEquipFactory.CurrentEquip);                    

                    // OK tells the caller the factory now holds the saved CurrentEquip.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }

        }
      



        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting the placeholder gives an empty brand, which leaves both lower boxes empty.
            string brandName = ((Item)this.comboBox1.SelectedItem).Key.Replace(this._selectDefault, string.Empty);

            this.comboBox2.Items.Clear();
            this.comboBox3.Items.Clear();

            if (string.IsNullOrWhiteSpace(brandName))
            {
                return;
            }
            comboBox2.Items.Add(new Item(_selectDefault, _selectDefault));
            // Models of the chosen brand are added once each, matched by ModelName. Selecting
            // index 0 afterwards fires the model handler with the placeholder.
            foreach (CanUseEquip item in this.CanUseEquipList)
            {

                bool find = false;
                if (item.BrandName == brandName )
                {
                    foreach (var backItem in comboBox2.Items)
                    {
                        if (((Item)backItem).Key == item.ModelName)
                        {
                            find = true;
                            break;
                        }
                    }
                    if (!find)
                    {
                        this.comboBox2.Items.Add(new Item(item.ModelName, item.ModelCaption));
                    }
                }

            }

            if (comboBox2.Items.Count > 0)
            {
                comboBox2.SelectedIndex = 0;
            }

        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
                // The brand is read again here, because this handler also runs when the brand
                // handler selects the placeholder model.
                string brandName = ((Item)this.comboBox1.SelectedItem).Key.Replace(this._selectDefault, string.Empty);

                string modelName = ((Item)this.comboBox2.SelectedItem).Key.Replace(this._selectDefault, string.Empty);

                this.comboBox3.Items.Clear();

                if (string.IsNullOrWhiteSpace(brandName))
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(brandName))
                {
                    return;
                }
                // Connection entries are built with the third Item argument, so each one carries
                // its CanUseEquip, which the connection handler checks.
                comboBox3.Items.Add(new Item(_selectDefault, _selectDefault));
                foreach (CanUseEquip item in this.CanUseEquipList)
                {
                    bool find = false;
                   
                    if (item.BrandName == brandName && item.ModelName == modelName)
                    {
                        foreach (var backItem in comboBox3.Items)
                        {
                            if (((Item)backItem).Key == item.ConnName)
                            {
                                find = true;
                                break;
                            }
                        }
                        if (!find)
                        {
                            comboBox3.Items.Add(new Item(item.ConnName, item.ConnCaption,item));
                        }
                    }
                }

                if (comboBox3.Items.Count > 0)
                {
                    comboBox3.SelectedIndex = 0;
                }
                // Cleared after the connection box is refilled. Any model change therefore leaves
                // ConnType null until a connection is chosen again.
                ConnType = null;
        }


        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBox3 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared before resolving, so getConnType(false) either reuses CurrentEquip's
            // connection or asks Factory.Instance for one.
            ConnType = null;

            this.listViewEquip.Items.Clear();
            this.getConnType(false);
            if (ConnType != null)
            {

                // Only reached with a resolved ConnType, so brand and model are both selected
                // here.
                string brandName = ((Item)this.comboBox1.SelectedItem).Key.Replace(this._selectDefault, string.Empty);

                string modelName = ((Item)this.comboBox2.SelectedItem).Key.Replace(this._selectDefault, string.Empty);

                var connItem = (Item)this.comboBox3.SelectedItem;

                // A placeholder row with number "0" always comes first. Choosing it means "no
                // template", because button1_Click strips its text to empty.
                ListViewItem placeholder = this.listViewEquip.Items.Add(this._selectDefault);
                placeholder.SubItems.Add("0");
                placeholder.SubItems.Add(this._selectDefault);
                // Items with no CanUseEquip stop after the placeholder row, and so does a missing
                // project name below.
                if (connItem.Equip == null)
                {
                    return;
                }
                if (String.IsNullOrWhiteSpace(configEquipFactory.ProjectWizardName))
                {
                     
                    return;
                }

                string filePath = this.GetType().Assembly.Location;

                // Templates live under Zenrolor.Equip.<brand>\EquipConfig.<model>\<project>. Each
                // subfolder is one template, numbered from 1 in listing order.
                string path = System.IO.Path.Combine(Path.GetDirectoryName(filePath), "Data\\DeviceConfig\\Zenrolor.Equips",
                    "Zenrolor.Equip."+ brandName,"EquipConfig." + modelName,configEquipFactory.ProjectWizardName
                    );
                DirectoryInfo pinfo = new DirectoryInfo(path);
                if (!pinfo.Exists)
                {
                    return;
                }
                // Each immediate subfolder becomes one row: its full path in the zero-width first
                // column, then its number and then its folder name. For example, folders "X" and
                // "Y" become rows 1 and 2.
                DirectoryInfo[] dires= pinfo.GetDirectories();
                
                int srcID = 0;

                foreach (DirectoryInfo f in dires)
                {
                    ListViewItem item = this.listViewEquip.Items.Add(f.FullName);
                    item.SubItems.Add(++srcID + "");
                    item.SubItems.Add(f.Name);
                }
            }
        }

        /// <summary>
        /// With get false, an existing ConnType is kept. With get true, as from the detail button,
        /// Factory.Instance.SetConfig is always called and its result replaces ConnType. An empty
        /// or placeholder connection name sets ConnType to null.
        /// </summary>
        void getConnType(bool get)
        {
            string conTypeName = string.Empty;

            if (this.comboBox3.SelectedItem != null)
            {
                conTypeName = ((Item)this.comboBox3.SelectedItem).Key;
                conTypeName = conTypeName.Replace(this._selectDefault, string.Empty);
            }
            if (String.IsNullOrWhiteSpace(conTypeName))
            {
                ConnType = null;
            }
            else
            {
                try
                {
                    // Reuses the edited equipment's own connection object when the names match.
                    // For example, editing an entry on connection "C" and picking "C" keeps its
                    // settings. The catch covers a missing CurrentEquip, Main or ConnType.
                    if (conTypeName == this.configEquipFactory.CurrentEquip.Main.ConnType.Name)
                    {
                        ConnType = this.configEquipFactory.CurrentEquip.Main.ConnType;
                    }
                }
                catch
                {
                    

                }
                if (ConnType == null|| get)
                ConnType = Factory.Instance.SetConfig(conTypeName, ConnType);
            }
        }
        private void button2_Click(object sender, EventArgs e)
        {
            getConnType(true); 
        }

        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits, backspace and '.' are accepted as typed keys. Pasted text does not pass
            // through here, so confirm still parses the text as an integer.
            if ((e.KeyChar < '0' || '9' < e.KeyChar) && e.KeyChar != '\b' && e.KeyChar != '.')
            {
                e.Handled=true;
            }
        }

        private void cbGroup_CheckedChanged(object sender, EventArgs e)
        {
            // The range field shows only while grouping is on. Confirm then checks its format, and
            // it saves an empty range when grouping is off.
            lblRange.Visible = cbGroup.Checked;
            txtRange.Visible = cbGroup.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The frequency box defaults to "1000" and holds at most
        /// 10 characters, and the name box holds at most 20. The zero-width first list column hides
        /// the template paths. The Load, Shown, combo-box, button, key and checkbox handlers are
        /// all wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.listViewEquip = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnNo = new System.Windows.Forms.ColumnHeader();
            this.columnRemark = new System.Windows.Forms.ColumnHeader();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.comboBox3 = new System.Windows.Forms.ComboBox();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.cbGroup = new System.Windows.Forms.CheckBox();
            this.lblRange = new System.Windows.Forms.Label();
            this.txtRange = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(83, 171);
            this.textBox2.MaxLength = 10;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(115, 21);
            this.textBox2.TabIndex = 8;
            this.textBox2.Text = "1000";
            this.textBox2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox2_KeyPress);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 174);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 34;
            this.label5.Text = "读取频率：";
            // 
            // listViewEquip
            // 
            this.listViewEquip.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnNo,
            this.columnRemark});
            this.listViewEquip.FullRowSelect = true;
            this.listViewEquip.GridLines = true;
            this.listViewEquip.Location = new System.Drawing.Point(286, 18);
            this.listViewEquip.MultiSelect = false;
            this.listViewEquip.Name = "listViewEquip";
            this.listViewEquip.Size = new System.Drawing.Size(282, 132);
            this.listViewEquip.TabIndex = 9;
            this.listViewEquip.UseCompatibleStateImageBehavior = false;
            this.listViewEquip.View = System.Windows.Forms.View.Details;
            // 
            // columnName
            // 
            this.columnName.Text = "名称";
            this.columnName.Width = 0;
            // 
            // columnNo
            // 
            this.columnNo.Text = "序号";
            this.columnNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // columnRemark
            // 
            this.columnRemark.Text = "模版描述信息";
            this.columnRemark.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnRemark.Width = 200;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(204, 145);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(46, 20);
            this.button2.TabIndex = 7;
            this.button2.Text = "详细";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(344, 169);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(195, 23);
            this.button1.TabIndex = 10;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // comboBox3
            // 
            this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Location = new System.Drawing.Point(83, 145);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new System.Drawing.Size(115, 20);
            this.comboBox3.TabIndex = 6;
            this.comboBox3.SelectedIndexChanged += new System.EventHandler(this.comboBox3_SelectedIndexChanged);
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new System.Drawing.Point(83, 115);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(167, 20);
            this.comboBox2.TabIndex = 5;
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(36, 150);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 28;
            this.label4.Text = "通讯：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(36, 119);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 27;
            this.label3.Text = "类型：";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(83, 18);
            this.textBox1.MaxLength = 20;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(167, 21);
            this.textBox1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(36, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 25;
            this.label2.Text = "品牌：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 24;
            this.label1.Text = "名称：";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(83, 85);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(167, 20);
            this.comboBox1.TabIndex = 4;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(204, 174);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 89;
            this.label6.Text = "毫秒";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(38, 56);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 90;
            this.label7.Text = "群组";
            // 
            // cbGroup
            // 
            this.cbGroup.AutoSize = true;
            this.cbGroup.Location = new System.Drawing.Point(83, 55);
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.Size = new System.Drawing.Size(48, 16);
            this.cbGroup.TabIndex = 2;
            this.cbGroup.Text = "启用";
            this.cbGroup.UseVisualStyleBackColor = true;
            this.cbGroup.CheckedChanged += new System.EventHandler(this.cbGroup_CheckedChanged);
            // 
            // lblRange
            // 
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(140, 56);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(29, 12);
            this.lblRange.TabIndex = 92;
            this.lblRange.Text = "范围";
            this.lblRange.Visible = false;
            // 
            // txtRange
            // 
            this.txtRange.Location = new System.Drawing.Point(172, 52);
            this.txtRange.Name = "txtRange";
            this.txtRange.Size = new System.Drawing.Size(78, 21);
            this.txtRange.TabIndex = 3;
            this.txtRange.Visible = false;
            // 
            // NewEquipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(580, 213);
            this.Controls.Add(this.txtRange);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.cbGroup);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.listViewEquip);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.comboBox3);
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "NewEquipForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "系统设备信息管理";
            this.Load += new System.EventHandler(this.NewEquip_Load);
            this.Shown += new System.EventHandler(this.NewEquip_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// One brand, model and connection triple taken from a plugin type's namespace. The scan
        /// sets each caption equal to its name and records the DLL path in AssemblyFile.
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
            public string AssemblyFile { get; set; }
        }

        /// <summary>
        /// Combo-box entry: Key is used for matching and placeholder stripping, while ToString
        /// returns Value, so the box displays the caption.
        /// </summary>
        private class Item
        {
            public string Key { get; set; }
            public string Value { get; set; }
            /// <summary>
            /// Set only on connection-box entries, and null on brand, model and placeholder
            /// entries.
            /// </summary>
            public CanUseEquip Equip { get; set; }

            public Item(string key, string value, CanUseEquip equip)
            {
                Key = key;
                Value = value;
                Equip = equip;
            }

            public Item(string key, string value)
            {
                Key = key;
                Value = value;
                Equip = null;
            }

            public override string ToString()
            {
                return Value;
            }
        }
    }
}
