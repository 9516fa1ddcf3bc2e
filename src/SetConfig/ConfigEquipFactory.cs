/*
 * Loads and saves the equipment configuration XML file, and tracks which equipment, group and data
 * item is currently selected. SaveConfig writes AllEquips under an EquipFactory root, with one
 * Equip element per device holding Main settings, connection properties and nested Group and Data
 * elements whose attributes are taken from the objects' public properties by reflection.
 * ReadBaseEquip reads that same layout back through ParseEquip. With isConfigEquip true, used by
 * ReadConfig and GetAllConfigEquip, it returns plain ConfigEquip objects for editing; with false,
 * used by GetBaseEquip, it swaps each device for a plugin class loaded from a brand-specific DLL
 * and expands grouped devices into numbered copies. The three Current* properties cascade:
 * choosing equipment clears the group and data, choosing a group clears the data, and each change
 * raises its event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using System.Reflection;
using Zenrolor.Equips.BaseInfo;
using Zenrolor.Equips.Connection;
using Zenrolor.Equips.Connection.Default;
using Zenrolor.PlugIn;

namespace Zenrolor.Equips.SetConfig
{
    /// <summary>
    /// 配置设备的工厂类
    /// </summary>
    public class ConfigEquipFactory
    {
        /// <summary>
        /// Full path of the XML file. An empty or whitespace path makes SaveConfig do nothing, and
        /// a missing file makes the read methods return empty results or leave the current state
        /// alone.
        /// </summary>
        private string _configFile = string.Empty; //设置设备配置中的配置文件全路径
        /// <summary>
        /// Stored only to be handed back through ProjectWizardName; nothing else in this class
        /// reads it.
        /// </summary>
        private string _projectWizardName = string.Empty;   //功能类型,如产量、温度、压力等

        /// <summary>
        /// Selection state. Change it through the properties rather than the fields, so that the
        /// clearing cascade and the change events run.
        /// </summary>
        private ConfigEquip _currentEquip = null;	//当前选择的设备
        private Group _currentGroup = null; 		//当前选择的组
        private Data _currentData = null;			//当前选择的数据

        /// <summary>
        /// 设备的工厂类
        /// </summary>
        /// <param name="_configFile"></param>
        public ConfigEquipFactory(string _configFile, string _projectWizardName)
        {
            // Neither argument is checked, and the file is not read here, so AllEquips stays empty
            // until ReadConfig or GetAllConfigEquip is called.
            this._configFile = _configFile;
            this._projectWizardName = _projectWizardName;
            AllEquips = new Dictionary<string, ConfigEquip>();	//设备集合，用设备名管理设备集合
            AllEquips.Clear();
        }

        public string ProjectWizardName
        {
            get { return _projectWizardName; }
        }

        /// <summary>
        /// 设备集合，用设备名管理设备集合
        /// </summary>
        public Dictionary<string, ConfigEquip> AllEquips
        {
            get { return _allEquips; }
            set { _allEquips = value; }
        }



        /// <summary>
        /// Keyed by equipment name. ReadConfig fills it with Dictionary.Add, so two devices with
        /// the same name make the reload throw.
        /// </summary>
        private Dictionary<string, ConfigEquip> _allEquips = new Dictionary<string, ConfigEquip>();
        /// <summary>
        /// Relative to the folder that holds this assembly, not to the working directory; ToEquip
        /// appends it to that folder to find the plugin DLLs.
        /// </summary>
        private readonly string _deviceBasePath = "\\Data\\DeviceConfig";

        #region 触发事件
        /// <summary>
        /// Each of these events is raised with the newly selected object, possibly null, as the
        /// sender, not with the factory.
        /// </summary>
        public event EventHandler OnCurrentEquipChange;	//当前选择的设备变更时触发

        public event EventHandler OnCurrentGroupChange;		//当前选择的组变更时触发

        public event EventHandler OnCurrentDataChange;		//当前选择的数据变更时触发


        #endregion

        #region 当前设备// 当前选择的设备
        /// <summary>
        /// 当前选择的设备
        /// </summary>
        public ConfigEquip CurrentEquip
        {
            get { return _currentEquip; }
            set
            {
                // Assigning the same equipment again does nothing. On a real change the group is
                // cleared first, then the data, and only then is OnCurrentEquipChange raised, so a
                // handler sees an empty selection below the new equipment.
                if (_currentEquip != value)
                {
                    _currentEquip = value;
                    CurrentGroup = null;
                    // CurrentData's setter raises its event on every assignment, so this line
                    // fires OnCurrentDataChange even when no data item was selected.
                    CurrentData = null;
                    if (OnCurrentEquipChange != null)
                    {
                        OnCurrentEquipChange(value, EventArgs.Empty);
                    }
                }
            }
        }
        #endregion

        #region 当前组// 当前选择的组
        /// <summary>
        /// 当前选择的组
        /// </summary>
        public Group CurrentGroup
        {
            get { return _currentGroup; }
            set
            {
                // Same pattern one level down: a real change clears the data item, which raises
                // OnCurrentDataChange, before OnCurrentGroupChange is raised.
                if (_currentGroup != value)
                {
                    _currentGroup = value;
                    CurrentData = null;
                    if (OnCurrentGroupChange != null)
                    {
                        OnCurrentGroupChange(value, EventArgs.Empty);
                    }
                }
            }
        }
        #endregion

        #region 当前采样数据项// 当前选择的数据
        /// <summary>
        /// 当前选择的数据
        /// </summary>
        public Data CurrentData
        {
            get { return _currentData; }
            set
            {
                if (_currentData != value)
                {
                    _currentData = value;

                }
                // Unlike the other two setters, this event sits outside the equality check, so
                // assigning the current item again still notifies listeners.
                if (OnCurrentDataChange != null)
                {
                    OnCurrentDataChange(value, EventArgs.Empty);
                }
            }
        }
        #endregion




        /// <summary>
        /// 保存当前配置文件
        /// </summary>
        public void SaveConfig()
        {
            // Without a path there is nowhere to write, so the call returns without touching any
            // file.
            if (string.IsNullOrWhiteSpace(_configFile))
            {
                return;
            }
            // Creates the target folder when needed, so that doc.Save at the end does not fail on
            // a missing directory.
            if (!Directory.Exists(Path.GetDirectoryName(_configFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_configFile));
            }
            XmlDocument doc = new XmlDocument();
            // The empty root element is built in memory; the file is written only once the whole
            // document is complete, so a failure below leaves the previous configuration intact.
            MemoryStream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.WriteStartDocument();
            writer.WriteStartElement("EquipFactory");
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            stream.Position = 0;
            // Loading the serialized text back gives an XmlDocument that already has the XML
            // declaration and an empty EquipFactory root to append devices to.
            doc.Load(stream);
            writer.Close();
            XmlNode equipFactory = doc.DocumentElement;
            foreach (ConfigEquip equip in AllEquips.Values)
            {
                //<Equip>
                XmlElement xmlEquip = doc.CreateElement("Equip");
                // The name is trimmed on save but read back as stored; ParseEquip uses it both as
                // the dictionary key and as the prefix of every data KeyName.
                xmlEquip.SetAttribute("name", equip.Name.Trim());
                if (null == equip.Project)
                {
                    xmlEquip.SetAttribute("project", string.Empty);
                }
                else
                {
                    xmlEquip.SetAttribute("project", equip.Project.Trim());
                }
                // isEnableGroup and groupRange are written only for grouped devices, and an empty
                // range is saved as "1". ParseEquip treats a missing isEnableGroup as false and
                // clears GroupRange.
                if (equip.IsEnableGroup)
                {
                    xmlEquip.SetAttribute("isEnableGroup", "True");
                    if (string.IsNullOrEmpty(equip.GroupRange))
                    {
                        xmlEquip.SetAttribute("groupRange", "1");
                    }
                    else
                    {
                        xmlEquip.SetAttribute("groupRange", equip.GroupRange.Trim());
                    }
                }
                equipFactory.AppendChild(xmlEquip);
                //<main  >
                XmlElement xmlMain;
                xmlMain = doc.CreateElement("Main");
                xmlEquip.AppendChild(xmlMain);

                //<Brand value="China" />
                XmlElement xmlAttributeElement;
                // Brand and Model later form ToEquip's plugin DLL path and class name, so the
                // values saved here decide which plugin is loaded.
                xmlAttributeElement = doc.CreateElement("Brand");
                xmlAttributeElement.SetAttribute("value", equip.Main.Brand);
                xmlMain.AppendChild(xmlAttributeElement);
                //<Model value="China" />
                xmlAttributeElement = doc.CreateElement("Model");
                xmlAttributeElement.SetAttribute("value", equip.Main.Model);
                xmlMain.AppendChild(xmlAttributeElement);
                //<ReadHz value="China" />
                xmlAttributeElement = doc.CreateElement("ReadHz");
                // ReadHz and UnitLen are written as plain integers so that ParseEquip's
                // int.TryParse can read them back.
                xmlAttributeElement.SetAttribute("value", equip.Main.ReadHz.ToString());
                xmlMain.AppendChild(xmlAttributeElement);
                //<UnitLen value="China" />
                xmlAttributeElement = doc.CreateElement("UnitLen");
                xmlAttributeElement.SetAttribute("value", equip.Main.UnitLen.ToString());
                xmlMain.AppendChild(xmlAttributeElement);
                //<Connection mode="China">
                xmlAttributeElement = doc.CreateElement("Connection");
                // The mode attribute holds the connection type's Name. ParseEquip passes the whole
                // Connection element to Factory.Instance.GetConfig to rebuild the connection
                // object.
                xmlAttributeElement.SetAttribute("mode", equip.Main.ConnType.Name.ToString());
                xmlMain.AppendChild(xmlAttributeElement);

                // Every public property of the connection object's runtime type becomes a child
                // element with a value attribute, except Name and Connection. A property added to
                // a connection class is therefore saved without any change here, and a null
                // property is written as an empty string.
                PropertyInfo[] connInfo = equip.Main.ConnType.GetType().GetProperties();
                foreach (PropertyInfo prop in connInfo)
                {
                    if (prop.Name.Equals("Name", StringComparison.CurrentCultureIgnoreCase))
                        continue;
                    if (prop.Name.Equals("Connection", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }
                    //<IP value="10.100.10.85" />
                    XmlElement xmlElementConn = doc.CreateElement(prop.Name);
                    string val = string.Empty;
                    if (prop.GetValue(equip.Main.ConnType, null) != null)
                    {
                        val = prop.GetValue(equip.Main.ConnType, null).ToString();
                    }
                    xmlElementConn.SetAttribute("value", val.Trim());
                    xmlAttributeElement.AppendChild(xmlElementConn);
                }
                //</connection>

                //</main>
                //<group >
                XmlElement xmlGroup;
                // The layout is a container Group element holding one Group element per group,
                // each with a Data container of Data elements. ParseEquip relies on the container
                // being the first Group descendant of the Equip element.
                xmlGroup = doc.CreateElement("Group");
                xmlEquip.AppendChild(xmlGroup);

                foreach (Group group in equip.Group.Values)
                {
                    //<Group name="pro_test" remark="产量test" start="0" block="Float" len="1" access="ReadWrite" >
                    XmlElement xmlElementGroup = doc.CreateElement("Group");
                    xmlGroup.AppendChild(xmlElementGroup);
                    // Group attributes are the lowercased names of all public properties except
                    // Value, Data and Equip. ParseEquip reads them back under the same lowercase
                    // names: name, remark, start, block, len, isautoread and access.
                    PropertyInfo[] groupInfo = group.GetType().GetProperties();
                    foreach (PropertyInfo prop in groupInfo)
                    {
                        if (prop.Name.Equals("value", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        if (prop.Name.Equals("Data", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        if (prop.Name.Equals("equip", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        // Access and IsAutoRead are written with ToString, so FileAccess.Read
                        // becomes "Read" and true becomes "True". These are the forms ParseEquip
                        // compares against when reading.
                        xmlElementGroup.SetAttribute(prop.Name.ToLower(), prop.GetValue(group, null).ToString().Trim());
                    }
                    //<Data>
                    XmlElement xmlDataElement = doc.CreateElement("Data");
                    xmlElementGroup.AppendChild(xmlDataElement);

                    foreach (Data dataItem in group.Data.Values)
                    {

                        //<Data name="Name" remark="名称" max="Long" start="0" len="32"  method="字符相接"  runname="" />
                        XmlElement xmlElementData = doc.CreateElement("Data");
                        xmlDataElement.AppendChild(xmlElementData);
                        // Data attributes skip Value, Group, ReadTime, LastBeforeMathValue and
                        // KeyName. KeyName need not be stored, because ParseEquip rebuilds it as
                        // equipment.group.data.
                        PropertyInfo[] dataInfo = dataItem.GetType().GetProperties();
                        foreach (PropertyInfo prop in dataInfo)
                        {
                            if (prop.Name.Equals("value", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            if (prop.Name.Equals("group", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            if (prop.Name.Equals("ReadTime", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            if (prop.Name.Equals("LastBeforeMathValue", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            if (prop.Name.Equals("keyname", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            // Null properties become empty attributes rather than being left out,
                            // so every saved Data element carries the same set of attributes.
                            string val = string.Empty;
                            if (prop.GetValue(dataItem, null) != null)
                            {
                                val = prop.GetValue(dataItem, null).ToString();
                            }
                            xmlElementData.SetAttribute(prop.Name.ToLower(), val.Trim());
                        }

                    }

                }//End group

            }//End EquipFactory

            // Save replaces the whole file, so a device removed from AllEquips disappears from the
            // configuration.
            doc.Save(_configFile);

        }//End 保存当前配置文件


        #region 读取xml内的属性
        /// <summary>
        /// 读取xml内的属性
        /// 返回值：没有异常返回true,有异常返回false
        /// 方法参数含义与GetFirstNodeValue相同
        /// </summary>
        /// <param name="node">传入 System.Xml.XmlNode </param>
        /// <param name="attribute">传入节点属性名称</param>
        /// <param name="throwException">如果有异常是否抛出，如果为True将引发异常，否则方法返回false</param>
        /// <param name="value">读取的值</param>
        private bool GetNodeAttributeValue(XmlNode node, string attribute, bool throwException, out string value)
        {
            // The attribute name is lowercased before the lookup, so callers may pass any case,
            // but the XML must use lowercase names, as SaveConfig writes them. A missing attribute
            // is not an error: value stays empty and the method returns true. It returns false
            // only when the lookup itself throws, for example on a node without an attribute
            // collection, and throwException is false.
            value = string.Empty;
            try
            {
                XmlAttribute xmlAttribute = node.Attributes[attribute.ToLower()];
                if ((null != xmlAttribute) && (null != xmlAttribute.Value))
                {
                    value = xmlAttribute.Value.Trim();
                }
            }
            catch (System.Exception ex)
            {
                if (throwException)
                {
                    throw ex;
                }
                return false;
            }
            return true;
        }
        #endregion

        #region 根据xpath表达式匹配到到第一个XML节点，并读取节点的属性
        /// <summary>
        /// 根据xpath表达式匹配到到第一个XML节点，并读取节点的属性
        /// </summary>
        /// <param name="path">传入节点xpath表达式 </param>
        /// <param name="attribute">传入节点属性名</param>
        /// <param name="throwException">如果有异常是否抛出，如果为True将引发异常，否则方法返回false</param>
        /// <param name="value">读取的值</param>
        private bool GetFirstNodeValue(XmlNode node, string path, string attribute, bool throwException, out string value)
        {
            // When the XPath matches nothing, value stays empty and the result is still true. The
            // inner call's return value is ignored, so with throwException false even a failed
            // attribute read yields true with an empty value.
            value = string.Empty;
            try
            {
                XmlNode xmlNode = node.SelectSingleNode(path);
                if (null != xmlNode)
                {
                    GetNodeAttributeValue(xmlNode, attribute, throwException, out value);
                }
            }
            catch (System.Exception ex)
            {
                if (throwException)
                {
                    throw ex;
                }
                return false;
            }
            return true;

        }

        #endregion

        #region 转换并返回转换后BaseEquip
        /// <summary>
        /// 转换并返回转换后BaseEquip
        /// </summary>
        /// <param name="baseEquip"></param>
        /// <returns></returns>
        private BaseEquip ToEquip(BaseEquip baseEquip)
        {
            //如果转换后的设备类和测试设备类在同一程序集中是无法转换与Cast的
            string plugInPath = this.GetType().Assembly.Location;
            //设备的程序集位置
            string equipDefineDllPath = new FileInfo(plugInPath).Directory + _deviceBasePath + "\\Zenrolor.Equips\\";
            // The plugin DLL path and type name are built from Brand, Model and ConnType.Name;
            // e.g. brand "X", model "M", connection "ModbusTCP" resolves to type
            // "Zenrolor.Equip.X.M.ModbusTCP.Equip" in
            // "...\Data\DeviceConfig\Zenrolor.Equips\Zenrolor.Equip.X\Zenrolor.Equip.X.dll".
            string equipDefineDllName = "Zenrolor.Equip." + baseEquip.Main.Brand.Trim();
            string equipDefineDllFullName = equipDefineDllPath + equipDefineDllName + "\\" + equipDefineDllName + ".dll";
            string equipClassName = "Zenrolor.Equip." + baseEquip.Main.Brand.Trim() + "." + baseEquip.Main.Model.Trim() + "." + baseEquip.Main.ConnType.Name.Trim() + ".Equip";
            // Each lookup step falls back to returning the passed object unchanged, so a missing
            // DLL or class leaves the caller with the plain ConfigEquip instead of an error.
            if (!File.Exists(equipDefineDllFullName))
            {
                return baseEquip;
            }
            Assembly asm = Assembly.LoadFile(equipDefineDllFullName);
            if (null == asm)
            {
                return baseEquip;
            }
            Type equipClassType = asm.GetType(equipClassName);
            if (null == equipClassType)
            {
                return baseEquip;
            }
            // The plugin class must derive from BaseEquip and have a public parameterless
            // constructor; otherwise creation or the cast throws instead of falling back.
            BaseEquip equip = (BaseEquip)Activator.CreateInstance(equipClassType);
            if (null == equip)
            {
                return baseEquip;
            }
            // The new object takes over the same Main and Group objects rather than copies of
            // them. Each group's Equip back-reference is then moved to the new object, so the
            // groups point at the plugin instance.
            equip.Name = baseEquip.Name;
            equip.Project = baseEquip.Project;
            equip.Main = baseEquip.Main;
            equip.Group = baseEquip.Group;
            foreach (Group group in equip.Group.Values)
            {
                group.Equip = equip;
            }
            return equip;
        }
        #endregion

        #region 读取filePath路径的xml文件
        /// <summary>
        /// 读取filePath路径的xml文件
        /// 如果当前配置文件不存在返回空集合
        /// </summary>
        /// <param name="isConfigEquip">if set to <c>true</c> [is configuration equip].</param>
        /// <returns></returns>
        private Dictionary<string, BaseEquip> ReadBaseEquip(bool isConfigEquip)
        {
            // Builds a new dictionary on each call and never touches AllEquips or the selection.
            Dictionary<string, BaseEquip> allEquip = new Dictionary<string, BaseEquip>();
            if (!File.Exists(_configFile))
            {
                return allEquip;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(_configFile);
            // Iterating the document visits only its top-level nodes, so only a root element named
            // EquipFactory is processed. Every child of that root is treated as an Equip element
            // and must carry a name attribute, or the read throws.
            foreach (XmlNode node in doc)
            {
                if (node.Name == "EquipFactory")
                {
                    foreach (XmlNode nodeEquip in node.ChildNodes)
                    {
                        string equipName = nodeEquip.Attributes["name"].Value;
                        ParseEquip(equipName, isConfigEquip, allEquip, nodeEquip);
                    }//End Equip
                }
            }
            return allEquip;
        }

        /// <summary>
        /// Builds one ConfigEquip from an Equip element and adds it to result under its name: as is
        /// when isConfigEquip is true, otherwise as its plugin form or as numbered copies. A name
        /// already present in result makes Dictionary.Add throw.
        /// </summary>
        private void ParseEquip(string equipName, bool isConfigEquip, Dictionary<string, BaseEquip> result, XmlNode equipNode)
        {
            ConfigEquip equip = new ConfigEquip();	//设备集合，用设备名管理设备集合
            equip.Name = equipName;
            // project is read without a null check, so an Equip element that lacks the attribute
            // throws. SaveConfig always writes it, empty when Project is null.
            equip.Project = equipNode.Attributes["project"].Value;
            if ((equipNode.Attributes["isEnableGroup"] == null) || string.IsNullOrEmpty(equipNode.Attributes["isEnableGroup"].Value))
            {
                equip.IsEnableGroup = false;
                equip.GroupRange = string.Empty;
            } 
            else
            {
                string strEnableGroup = equipNode.Attributes["isEnableGroup"].Value.Trim();
                bool enableGroup = false;
                // TryParse accepts "true" in any letter case. Any other text leaves enableGroup
                // false, while the range below is still read.
                bool.TryParse(strEnableGroup, out enableGroup);
                equip.IsEnableGroup = enableGroup;
                if(null == equipNode.Attributes["groupRange"])
                {
                    equip.GroupRange = string.Empty;
                }
                else
                {
                    string groupRange = equipNode.Attributes["groupRange"].Value.Trim();
                    // An empty groupRange attribute leaves GroupRange at whatever the new
                    // ConfigEquip already holds.
                    if (!string.IsNullOrEmpty(groupRange))
                    {
                        equip.GroupRange = groupRange;
                    }
                }
            } 

            //main
            string tmpValue = string.Empty;
            equip.Main.Equip = equip;
            // These reads pass throwException true, yet a missing Main element or value attribute
            // raises nothing; tmpValue simply stays empty, so Brand and Model become empty
            // strings.
            GetFirstNodeValue(equipNode, ".//Main//Brand[@value]", "value", true, out tmpValue);
            equip.Main.Brand = tmpValue;
            GetFirstNodeValue(equipNode, ".//Main//Model[@value]", "value", true, out tmpValue);
            equip.Main.Model = tmpValue;
            GetFirstNodeValue(equipNode, ".//Main//ReadHz[@value]", "value", true, out tmpValue);
            int intTmpValue = 0;
            // ReadHz and UnitLen keep their defaults when the text is empty or not an integer.
            if (int.TryParse(tmpValue, out intTmpValue))
            {
                equip.Main.ReadHz = intTmpValue;
            }
            GetFirstNodeValue(equipNode, ".//Main//UnitLen[@value]", "value", true, out tmpValue);
            intTmpValue = 0;
            if (int.TryParse(tmpValue, out intTmpValue))
            {
                equip.Main.UnitLen = intTmpValue;
            }
            GetFirstNodeValue(equipNode, ".//Main//Connection[@mode]", "mode", true, out tmpValue);
            // The first Connection element that has a mode attribute is handed whole to the
            // connection factory, which builds the connection object from it.
            XmlNode xmlNodeConn = equipNode.SelectNodes(".//Main//Connection[@mode]")[0];
            equip.Main.ConnType = Factory.Instance.GetConfig(xmlNodeConn);
            try
            {
                //<Connection  Message="False" mode="ModbusTCP" watchdog="False">//<IP value="10.100.10.85" />  </Connection>
                Zenrolor.Equips.Connection.Default.ConnType connType = equip.Main.ConnType as Zenrolor.Equips.Connection.Default.ConnType;
                if (null != connType)
                {
                    GetFirstNodeValue(equipNode, ".//Main//Connection//IP[@value]", "value", true, out tmpValue);
                    equip.Main.ConnType = connType;
                }
            }
            catch (Exception)
            {

            }

            //group
            XmlNodeList xmlGroup = equipNode.SelectNodes(".//Group")[0].ChildNodes;
            // Each child of the group container, the first Group descendant written by SaveConfig,
            // is read as one group; a child without attributes, such as a comment, makes the
            // required name read throw.
            foreach (XmlNode xmlElement in xmlGroup)
            {
                Group group = new Group();
                group.Equip = equip;
                // start and len go through Convert.ToInt32, so an empty or non-numeric value
                // throws FormatException and aborts the whole read.
                GetNodeAttributeValue(xmlElement, "name", true, out tmpValue);
                group.Name = tmpValue;
                GetNodeAttributeValue(xmlElement, "remark", false, out tmpValue);
                group.Remark = tmpValue;
                GetNodeAttributeValue(xmlElement, "start", true, out tmpValue);
                group.Start = Convert.ToInt32(tmpValue);
                GetNodeAttributeValue(xmlElement, "block", true, out tmpValue);
                group.Block = tmpValue;
                GetNodeAttributeValue(xmlElement, "len", true, out tmpValue);
                group.Len = Convert.ToInt32(tmpValue);
                GetNodeAttributeValue(xmlElement, "isautoread", false, out tmpValue);
                // IsAutoRead defaults to true. Only "false" in any case, or "0", turns it off, so
                // a missing attribute means the group is read automatically.
                group.IsAutoRead = true;
                if (tmpValue.ToLower() == "false" || tmpValue == "0")
                {
                    group.IsAutoRead = false;
                }
                GetNodeAttributeValue(xmlElement, "access", false, out tmpValue);
                // Access defaults to ReadWrite. Only "Read" or "Write", in any case, narrow it;
                // any other text also ends up as ReadWrite.
                group.Access = FileAccess.ReadWrite;
                if (string.IsNullOrEmpty(tmpValue))
                {
                    tmpValue = "ReadWrite";
                }
                if (tmpValue.Equals("Read", StringComparison.CurrentCultureIgnoreCase))
                {
                    group.Access = FileAccess.Read;
                }
                if (tmpValue.Equals("Write", StringComparison.CurrentCultureIgnoreCase))
                {
                    group.Access = FileAccess.Write;
                }
                // Groups are keyed by name, so two groups with the same name in one device make
                // Add throw.
                equip.Group.Add(group.Name, group);
                // Same container pattern as for groups: the first Data descendant of the group
                // element holds one Data element per item.
                XmlNodeList xmlDatas = xmlElement.SelectNodes(".//Data")[0].ChildNodes;
                foreach (XmlNode xmlData in xmlDatas)
                {
                    Data data = new Data();
                    data.Group = group;
                    GetNodeAttributeValue(xmlData, "name", true, out tmpValue);
                    data.Name = tmpValue;
                    // KeyName is derived rather than read, e.g. device "Line", group "G1" and data
                    // "Total" give "Line.G1.Total". The grouped copies below rely on it starting
                    // with the equipment name.
                    data.KeyName = equip.Name + "." + group.Name + "." + data.Name;
                    GetNodeAttributeValue(xmlData, "remark", false, out tmpValue);
                    data.Remark = tmpValue;
                    GetNodeAttributeValue(xmlData, "runname", false, out tmpValue);
                    data.RunName = tmpValue;
                        // Max and Subtractor are kept only when they parse as doubles, and they
                        // are stored reformatted, so "100.50" becomes "100.5". An empty or invalid
                        // value leaves the property unchanged.
                        if (GetNodeAttributeValue(xmlData, "max", false, out tmpValue))
                        {
                            double dblMaxValue = 0;
                            if (double.TryParse(tmpValue, out dblMaxValue))
                            {
                                data.Max = dblMaxValue.ToString();
                            }
                        }
                        if (GetNodeAttributeValue(xmlData, "subtractor", false, out tmpValue))
                        {
                            double dblSubtractor = 0;
                            if (double.TryParse(tmpValue, out dblSubtractor))
                            {
                                data.Subtractor = dblSubtractor.ToString();
                            }
                        }
                    GetNodeAttributeValue(xmlData, "start", true, out tmpValue);
                    data.Start = Convert.ToInt32(tmpValue);
                    GetNodeAttributeValue(xmlData, "len", true, out tmpValue);
                    data.Len = Convert.ToInt32(tmpValue);
                    GetNodeAttributeValue(xmlData, "method", false, out tmpValue);
                    data.Method = tmpValue;
                    // IsSave is set only when the attribute has text. Any value other than "true"
                    // in any case sets it to false, and a missing attribute leaves the default.
                    GetNodeAttributeValue(xmlData, "issave", false, out tmpValue);
                    if (!string.IsNullOrWhiteSpace(tmpValue))
                    {
                        data.IsSave = tmpValue.ToLower().Trim() == "true";
                    }

                    // Data items are keyed by name within their group, so a duplicate name throws.
                    group.Data.Add(data.Name, data);
                }
            }

            //支持按组范围生成多台设备，一份配置复制到多台设备
            if (!isConfigEquip)
            {
                // Only the non-grouped path converts the definition itself; when grouping is on,
                // every numbered copy gets its own plugin instance instead.
                if (equip.IsEnableGroup)
                {
                    //生成设备名集合如：["1", "2", "5-7"] 
                    string[] indexs = EquipTools.GetNameIndexFromRange(equip.GroupRange);
                    if (null != indexs && indexs.Length > 0)
                    {
                        foreach (string index in indexs)
                        {
                            // Each index from the range is appended to the template name, e.g.
                            // name "Line" with index "3" gives "Line3". The copy takes the
                            // template's Main values, and its connection object is assigned rather
                            // than rebuilt.
                            string newEquipName = equip.Name + index;
                            ConfigEquip newEquip = new ConfigEquip();
                            newEquip.Name = newEquipName;
                            newEquip.Project = equip.Project;
                            newEquip.Main.Brand = equip.Main.Brand;
                            newEquip.Main.ConnType = equip.Main.ConnType;
                            newEquip.Main.Model = equip.Main.Model;
                            newEquip.Main.ReadHz = equip.Main.ReadHz;
                            newEquip.Main.UnitLen = equip.Main.UnitLen;
                            newEquip.Main.Equip = newEquip;

                            // The copy is converted before any groups are attached. The groups are
                            // therefore built afterwards, added to the converted object, and their
                            // Equip points at it rather than at the template.
                            BaseEquip newBaseEquip = ToEquip(newEquip);

                            #region 处理组信息
                            foreach (string strGroupKey in equip.Group.Keys)
                            {
                                //复制 组
                                Group newGroup = new Group();
                                newGroup.Access = equip.Group[strGroupKey].Access;
                                newGroup.Block = equip.Group[strGroupKey].Block;
                                newGroup.Equip = newBaseEquip;
                                newGroup.IsAutoRead = equip.Group[strGroupKey].IsAutoRead;
                                newGroup.Len = equip.Group[strGroupKey].Len;
                                newGroup.Name = equip.Group[strGroupKey].Name;
                                newGroup.Remark = equip.Group[strGroupKey].Remark;
                                newGroup.Start = equip.Group[strGroupKey].Start;
                                #region 处理数据项
                                // Every data field is copied one by one from the freshly parsed
                                // template, including ReadTime and LastBeforeMathValue, which
                                // SaveConfig does not store.
                                foreach (string strDataKey in equip.Group[strGroupKey].Data.Keys)
                                {
                                    //复制 数据项
                                    Data newData = new Data();
                                    newData.Group = newGroup;
                                    newData.IsSave = equip.Group[strGroupKey].Data[strDataKey].IsSave;
                                    //keyname的值,也要修改为新的设备名
                                    //<Data name="BatchTotal" start="210" keyname="" len="2" max="" method="Int" remark="批次累计" runname="" subtractor="">
                                    string tmpKeyName = equip.Group[strGroupKey].Data[strDataKey].KeyName;
                                    // The new key keeps everything after the base equipment name and
                                    // replaces only the equipment part, e.g. "Line.G1.Total"
                                    // becomes "Line3.G1.Total".
                                    newData.KeyName = newBaseEquip.Name + tmpKeyName.Substring(equip.Name.Length);
                                    newData.LastBeforeMathValue = equip.Group[strGroupKey].Data[strDataKey].LastBeforeMathValue;
                                    newData.Len = equip.Group[strGroupKey].Data[strDataKey].Len;
                                    newData.Max = equip.Group[strGroupKey].Data[strDataKey].Max;
                                    newData.Method = equip.Group[strGroupKey].Data[strDataKey].Method;
                                    newData.Name = equip.Group[strGroupKey].Data[strDataKey].Name;
                                    newData.ReadTime = equip.Group[strGroupKey].Data[strDataKey].ReadTime;
                                    newData.Remark = equip.Group[strGroupKey].Data[strDataKey].Remark;
                                    newData.RunName = equip.Group[strGroupKey].Data[strDataKey].RunName;
                                    newData.Start = equip.Group[strGroupKey].Data[strDataKey].Start;
                                    newData.Subtractor = equip.Group[strGroupKey].Data[strDataKey].Subtractor;
                                    // Entries keep the template's dictionary keys, which are the
                                    // data names.
                                    newGroup.Data.Add(strDataKey, newData);
                                }
                                #endregion
                                //把组加入到设备中
                                newBaseEquip.Group.Add(strGroupKey, newGroup);
                            }
                            #endregion
                            //加入字典项
                            result.Add(newEquipName, newBaseEquip);
                        }   //end foreach
                    }
                    else
                    {
                        // When the range yields no index, the template itself is added under its
                        // own name, without plugin conversion.
                        result.Add(equip.Name, equip);
                    }
                }
                else
                {
                    // Without grouping, the device is converted once and stored under the returned
                    // object's name, which ToEquip copies from the original.
                    BaseEquip plugInEquip = ToEquip(equip);
                    //加入字典项
                    result.Add(plugInEquip.Name, plugInEquip);
                }
            }
            else
            {
                //加入字典项
                result.Add(equip.Name, equip);
            }
        }
        #endregion

        /// <summary>
        /// 从配置文件中读取设备
        /// </summary>
        public void ReadConfig()
        {
            // A missing file returns before anything is cleared, so the current equipment list and
            // selection survive.
            if (!File.Exists(_configFile))
            {
                return;
            }
            AllEquips.Clear();
            // Clearing the selection through the properties raises the change events where a
            // selection existed, and the data event in every case, so listeners can drop stale
            // references before the list is refilled.
            CurrentEquip = null;
            CurrentGroup = null;
            CurrentData = null;
            // Passing true keeps the parsed ConfigEquip objects, so the cast below never yields
            // null and no plugin DLL is loaded.
            Dictionary<string, BaseEquip> equips = ReadBaseEquip(true);
            foreach (BaseEquip equip in equips.Values)
            {
                AllEquips.Add(equip.Name, equip as ConfigEquip);
            }
        }

        /// <summary>
        /// 从配置文件中读取设备
        /// </summary>
        public Dictionary<string, BaseEquip> GetBaseEquip()
        {
            // Returns runtime equipment: plugin objects where a DLL and class are found, and
            // numbered copies for grouped devices. It leaves AllEquips and the selection untouched
            // and returns an empty dictionary when the file is missing.
            Dictionary<string, BaseEquip> equips = new Dictionary<string, BaseEquip>();
            if (!File.Exists(_configFile))
            {
                return equips;
            }
            equips = ReadBaseEquip(false);
            return equips;
        }

        public Dictionary<string, ConfigEquip> GetAllConfigEquip()
        {
            // Performs the same reload as ReadConfig and also returns AllEquips. When the file is
            // missing, the existing dictionary is returned as it stands.
            if (File.Exists(_configFile))
            {
                AllEquips.Clear();
                CurrentEquip = null;
                CurrentGroup = null;
                CurrentData = null;
                Dictionary<string, BaseEquip> equips = ReadBaseEquip(true);
                foreach (BaseEquip equip in equips.Values)
                {
                    AllEquips.Add(equip.Name, equip as ConfigEquip);
                }

            }
            return AllEquips;
        }
    }
}
