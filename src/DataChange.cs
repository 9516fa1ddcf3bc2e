/*
 * Hooks pluggable data checks onto each equip's read event. The constructor reads DataChanging.xml
 * from the folder of Factory.Instance.ConfigFile. Each Changing entry becomes a DataChanging built
 * with the DataChanged object of the Changed entry that shares its key. Each result's DoRead is
 * then subscribed to EquipReadData of every equip in Factory.Instance.AllEquips at that moment.
 * ReadDataChangingXml must run first, because it sets folder and config, which FullPath and the
 * key lookup read. An empty ConfigFile, a missing DataChanging.xml, or an entry whose file, class
 * or Changed partner can't be found just gives no check for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Zenrolor.Equips
{
    public class DataChange
    {
        // DataChanging.xml beside Config.xml: <Changing key file class/> entries, and a
        // <Changed key file class/> entry of the same key for each.
        private XmlDocument config;
        private string folder;

        /// <summary>
        /// Only equips present in AllEquips when this runs get the handlers; equips put there
        /// later, for example by a following Factory.ReadConfig, are not subscribed.
        /// </summary>
        public DataChange()
        {
            Dictionary<string, DataChanging> dicDataChanging = ReadDataChangingXml();
            equipOnRead(dicDataChanging); 
        }

        /// <summary>
        /// 设备 触发校验方法
        /// </summary>
        /// <param name="changing">数据校验类型</param>
        private void equipOnRead(DataChanging changing)
        {
            foreach (BaseEquip item in Factory.Instance.AllEquips.Values)
            {
                // Every check is attached to every equip, so 2 checks and 3 equips make 6
                // subscriptions, and each read event runs both checks.
                item.EquipReadData += changing.DoRead;
            }
        }

        /// <summary>
        /// 设备 触发校验方法
        /// </summary>
        /// <param name="dicDataChanging">需要校验道德类型集合</param>
        private void equipOnRead(Dictionary<string, DataChanging> dicDataChanging)
        {
            foreach (DataChanging changing in dicDataChanging.Values)
            {
                equipOnRead(changing);
            }
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        private Dictionary<string, DataChanging> ReadDataChangingXml()
        {
            Dictionary<string, DataChanging> dicDataChanging = new Dictionary<string, DataChanging>();
            if (string.IsNullOrEmpty(Factory.Instance.ConfigFile))
                return dicDataChanging;
            // Assembly paths in the XML are resolved against this folder, so a relative ConfigFile
            // still gives an absolute base.
            folder = Path.GetDirectoryName(Path.GetFullPath(Factory.Instance.ConfigFile));
            string file = Path.Combine(folder, "DataChanging.xml");
            if (!File.Exists(file))
                return dicDataChanging;
            config = new XmlDocument();
            config.Load(file);
            foreach (XmlElement node in config.DocumentElement.SelectNodes("Changing"))
            {
                string key = node.GetAttribute("key");
                DataChanging changing = getDataChanging(FullPath(node), node.GetAttribute("class"), key);
                // A later Changing entry with the same key replaces the earlier one in the
                // dictionary, so only the last one is subscribed.
                if (changing != null)
                    dicDataChanging[key] = changing;
            }
            return dicDataChanging;
        }

        /// <summary>
        /// 根据配置数据 初始化校验类
        /// </summary>
        /// <param name="fileName">校验类所在程序集</param>
        /// <param name="className">校验类名</param>
        /// <param name="key">变更数据Key</param>
        /// <returns>校验方法类</returns>
        private DataChanging getDataChanging(string fileName, string className,string key)
        {
            // The Changed partner is resolved before the Changing assembly is loaded, and without
            // it nothing of this entry is loaded. The key is not handed to the new instance.
            DataChanged dataChanged = getDataChanged(key);
            if (dataChanged == null)
                return null;

            if (!File.Exists(fileName))
                return null;
            Assembly assembly = Assembly.LoadFile(fileName);
            if (assembly == null)
                return null;

            Type type = assembly.GetType(className);
            if (type == null)
                return null;

            // The class needs a public constructor that takes one DataChanged, matching the
            // DataChanging base constructor.
            DataChanging dataChanging = (DataChanging)Activator.CreateInstance(type, dataChanged);
            return dataChanging;            
        }

        /// <summary>
        /// 初始化数据校验委托
        /// </summary>
        /// <param name="fileName">检查方法程序集</param>
        /// <param name="className">检查方法类</param>
        /// <returns>初始化数据校验委托类</returns>
        private DataChanged getDataChanged(string fileName, string className)
        {
            if (!File.Exists(fileName))
                return null;
            Assembly assembly = Assembly.LoadFile(fileName);
            if (assembly == null)
                return null;

            Type type = assembly.GetType(className);
            if (type == null)
                return null;

            // The class needs a public parameterless constructor.
            DataChanged dataChanged = (DataChanged)Activator.CreateInstance(type);
            return dataChanged;            
        }

        /// <summary>
        /// 获取数据校验方法类
        /// </summary>
        /// <param name="key">数据Key值校验读取方法</param>
        /// <returns></returns>
        private DataChanged getDataChanged(string key)
        {
            foreach (XmlElement node in config.DocumentElement.SelectNodes("Changed"))
            {
                // The first Changed element with this key wins; later duplicates are never read.
                if (node.GetAttribute("key") == key)
                    return getDataChanged(FullPath(node), node.GetAttribute("class"));
            }
            return null;
        }

        /// <summary>
        /// 程序集文件的绝对路径（相对于配置文件夹）
        /// </summary>
        private string FullPath(XmlElement node)
        {
            // Assembly.LoadFile needs an absolute path, so the file attribute is combined with the
            // config folder and normalised; for example, "..\lib\Checks.dll" lands in the lib
            // folder next to the config folder.
            return Path.GetFullPath(Path.Combine(folder, node.GetAttribute("file")));
        }
    }    
}
