/*
 * Keeps one shared PlcSchema object whose ProjectPath picks the folder holding PlcSchema.xml, and
 * rewrites that file's equip-to-field mappings under PmtRecipe. UpdateNodeValueToPlcSchema loads
 * the file, changes or adds one add element, and saves the whole document back. ProjectPath must
 * be set before the update, since FilePath builds the file location from it on each call.
 */
using System;
using System.IO;
using System.Xml;
using ICSharpCode.Core;

namespace Zenrolor.Equips.SetConfig.DataConfig
{
    public class PlcSchema
    {
        private string _projectPath = string.Empty;
        public string ProjectPath
        {
            get
            {
                return _projectPath;
            }

            set
            {
                _projectPath = value;
            }
        }

        private string _plcSchemaFileName = "PlcSchema.xml";

        /// <summary>
        /// Created lazily on the first read of Instance and then returned unchanged, so every
        /// caller shares the same ProjectPath.
        /// </summary>
        private static PlcSchema _this;
        /// <summary>
        /// 单体实例
        /// </summary>
        public static PlcSchema Instance
        {
            get
            {
                if (null == _this)                                     //判断还有木有创建实例_this
                    _this = new PlcSchema();                   //创建实例
                return _this;                                                 //返回此属性
            }
        }

        /// <summary>
        /// 得到当前项目的PLC文件的位置
        /// </summary>
        /// <returns></returns>
        public string FilePath()
        {
            // With ProjectPath left empty this yields just PlcSchema.xml, resolved against the
            // process's current directory.
            return Path.Combine(_projectPath, _plcSchemaFileName);
        }

        public void UpdateNodeValueToPlcSchema(string equip,string field)
        {
            try
            {
                string settingFilePath = FilePath();
                if (System.IO.File.Exists(settingFilePath))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // Clearing the resolver stops the loader from fetching external DTDs or
                    // entities referenced by the file.
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(settingFilePath);

                    XmlNode node = xmldoc.SelectSingleNode(@"//configuration//PlcRecipeWrite//PmtRecipe");
                    if (node == null)
                    {
                        return;
                    }
                    // Matches add elements carrying an equip attribute at any depth under
                    // PmtRecipe, not only its direct children.
                    XmlNodeList xmlNodeList = node.SelectNodes(".//add[@equip]");
                    bool isUpdate = false;
                    foreach (XmlNode xmlNode in xmlNodeList)
                    {
                        // Only the first matching element is changed; later duplicates with the
                        // same equip keep their old field.
                        if (xmlNode.Attributes["equip"].Value == equip)
                        {
                            // An add element lacking a field attribute throws here, and the catch
                            // below logs and rethrows it.
                            xmlNode.Attributes["field"].Value = field;
                            isUpdate = true;
                            break;
                        }
                    }
                    // No match found, so for equip E1 and field F2 a new add element with equip E1
                    // and field F2 is appended directly under PmtRecipe.
                    if (!isUpdate)
                    {
                        XmlElement addElement = xmldoc.CreateElement("add");
                        XmlAttribute equipAttribute = xmldoc.CreateAttribute("equip");
                        equipAttribute.Value = equip;
                        XmlAttribute fieldAttribute = xmldoc.CreateAttribute("field");
                        fieldAttribute.Value = field;
                        addElement.Attributes.Append(equipAttribute);
                        addElement.Attributes.Append(fieldAttribute);
                        node.AppendChild(addElement);
                    }
                    // Overwrites the original file with the full edited document.
                    xmldoc.Save(settingFilePath);
                }
                else
                {
                    // A missing file is only logged, so the caller sees no exception.
                    ICSharpCode.Core.LoggingService.Error("应用程序配置文件不存在!");
                }
            }
            catch (Exception ex)
            {
                ICSharpCode.Core.LoggingService.Error(ex.Message);
                throw ex;
            }
        }
    }
}
