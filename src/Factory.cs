/*
 * Process-wide singleton that owns the equips built from Config.xml and passes operations on to
 * each of them. Setting ConfigFile to a new value closes the configuration form and calls
 * ReadConfig. ReadConfig stops and closes the old equips, loads the new ConfigEquip and BaseEquip
 * sets, resets readEventArgs.Data to one null slot per data KeyName, and raises OnConfigChanged.
 * Read-data and exception handlers go only to the equips in AllEquips at the time of the call.
 * getDataAfterMethod puts live values into a data's Method text and hands it to the Maths factory;
 * the connection section creates and edits ConnType settings through reflection and a dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Zenrolor.Equips.BaseInfo;
using Zenrolor.Equips.Connection;
using Zenrolor.Equips.SetConfig;
using Zenrolor.PlugIn;
using Zenrolor.Gui.Workbench;
using Zenrolor.PlugIn.Workbench;

namespace Zenrolor.Equips
{
	/// <summary>
	/// 配置与实时数据获取工厂
	/// </summary>
	public class Factory
	{
		private static Factory _this;
		/// <summary>
		/// The instance is created on first access, and the constructor hooks the workbench
		/// ShutDown event, so WorkbenchSingleton.Workbench has to exist by then.
		/// </summary>
		public static Factory Instance
		{
			get
			{
				return _this == null ? _this = new Factory() : _this;
			}
		}

		// 试温机数值读取完成事件
        public ReadEventArgs readEventArgs = new ReadEventArgs();

		private DataConfigForm dataform = null;

		/// <summary>
		/// Holds the Data that FindDataByKey matched last.
		/// </summary>
		public Data dd = new Data();

		private Factory()
		{
			// 主窗口关闭时
			WorkbenchSingleton.Workbench.ShutDown += Workbench_ShutDown;
			AllEquips = new Dictionary<string, BaseEquip>();
		}

		private void Workbench_ShutDown(object sender, EventArgs e)
		{
			AllClose();
		}

		#region -  相关属性  –

		private string _configFile = string.Empty;
		private string _projectWizardName;
		private Dictionary<string, BaseEquip> _allEquips;
		private Dictionary<string, ConfigEquip> _allConfigEquip;
		public string ProjectWizardName
		{
			get { return _projectWizardName; }
			set { _projectWizardName = value; }
		}
		public Dictionary<string, BaseEquip> AllEquips
		{
			get { return _allEquips; }
			set { _allEquips = value; }
		}
		public Dictionary<string, ConfigEquip> AllConfigEquip
		{
			get { return _allConfigEquip; }
			set { _allConfigEquip = value; }
		}
		#endregion

		/// <summary>
		/// 项目根节点 配置好的Config.xml 文件
		/// 当该值变更时 窗口都会销毁 所有设备都会关闭
		/// </summary>
		public string ConfigFile 
		{
			get 
			{
				return _configFile;
			}
			set 
			{
				// Assigning the same path again does nothing: the form stays open and no reload
				// happens.
				if (_configFile != value)
				{
					if (dataform != null && !dataform.IsDisposed)
					{
						dataform.Close();
						dataform.Dispose();
					}

					_configFile = value;

					ReadConfig();
				}
			}
		}

		/// <summary>
		/// 根据Key值读取设备实体对象
		/// </summary>
		/// <param name="key">设备Key</param>
		/// <returns>设备实体对象</returns>
		public BaseEquip Get(string key)
		{
			BaseEquip equip = null;
			AllEquips.TryGetValue(key, out equip);

			return equip;
		}

		/// <summary>
		/// 打开所有设备连接
		/// </summary>
		public void AllOpen()
		{
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.Open();
			}
		}

		public void AllReadStart()
		{
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.Start();
			}
        }

		/// <summary>
		/// 停止所有数据读取 并断开连接
		/// </summary>
		public void AllReadStop()
		{
			// Each equip is stopped before its connection is closed; ReadConfig relies on this
			// before it discards the equips.
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.Stop();
				item.Close();
			}
		}


		public void AllClose()
		{
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.Close();
			}
		}

		/// <summary>
		/// 设置所有设备 读取数据事件
		/// </summary>
		/// <param name="readEvent">数据读取事件</param>
		public void SetAllReadDataEvent(BaseEquip.ReadDataHandler readEvent)
		{
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.EquipReadData += readEvent;
			}
		}

        /// <summary>
        /// Attaches the handler to a single equip, the one with the smallest Main.ReadHz. On ties
        /// the first in dictionary order is kept, so rates 5, 2, 2 select the second equip. With no
        /// equips nothing is attached.
        /// </summary>
        public void SetMinHZReadDataEvent(BaseEquip.ReadDataHandler readEvent)
        {
            BaseEquip minHZEquip = null;
            foreach (BaseEquip item in Factory.Instance.AllEquips.Values)
            {
                if (minHZEquip == null)
                {
                    minHZEquip = item;
                }
                else
                {
                    if (item.Main.ReadHz < minHZEquip.Main.ReadHz)
                    {
                        minHZEquip = item;
                    }
                }
            }
            if (minHZEquip != null)
            {
                minHZEquip.EquipReadData += readEvent;
            }
        }
		/// <summary>
		/// 设置所有设备 异常事件
		/// </summary>
		/// <param name="exceptEvent">数据读取事件</param>
		public void SetAllExceptEvent(BaseEquip.ExceptHandler exceptEvent)
		{
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.OnExcept += exceptEvent;
			}
		}

		/// <summary>
		/// 试温机配置工具
		/// </summary>
		/// <param name="workbench">工作台</param>
		public void ManageEquip(IWorkbench workbench)
		{
			// An existing form that is not disposed is reused, so the project name passed when it
			// was first created stays in effect.
			if (dataform == null || dataform.IsDisposed)
			{
				dataform = new DataConfigForm(_configFile, ProjectWizardName);
			}
			dataform.InitializeConfigInfo();


            workbench.ShowView(dataform);
        }



        /// <summary>
        /// 试温机配置工具
        /// </summary>
        /// <param name="projectName">项目名称</param>
        public void EditEquipData(string projectName)
        {
            if (dataform == null || dataform.IsDisposed)
            {
                dataform = new DataConfigForm(_configFile, projectName);
            }
            dataform.InitializeConfigInfo();
            // The form is shown modally here, while ManageEquip hands it to workbench.ShowView.
            dataform.ShowDialog();
        }

		#region 配置修改相关

		private EventHandler onConfigChanged;
		public event EventHandler OnConfigChanged
		{
			add { onConfigChanged += value; }
			remove { onConfigChanged -= value; }
		}

		/// <summary>
		/// 重新读取配置
		/// </summary>
		public void ReadConfig()
		{
			if (AllEquips == null)
			{
				AllEquips = new Dictionary<string, BaseEquip>();
			}

			// Old equips are stopped and closed before the dictionary is cleared, since afterwards
			// they can no longer be reached through AllEquips.
			AllReadStop();
			AllEquips.Clear();
			ConfigEquipFactory configFactory = new ConfigEquipFactory(_configFile, ProjectWizardName);

            this.AllConfigEquip = configFactory.GetAllConfigEquip();

			AllEquips = configFactory.GetBaseEquip();

            // readEventArgs.Data becomes the table of live values: every KeyName gets a null slot,
            // and a KeyName shared by several data items is added once.
            readEventArgs.Data.Clear();
            foreach (BaseEquip equip in AllEquips.Values)
            {
                foreach (Group item in equip.Group.Values)
                {
                    foreach (Data di in item.Data.Values)
                    {
                        if (!readEventArgs.Data.ContainsKey(di.KeyName))
                        {
                            readEventArgs.Data.Add(di.KeyName, null);
                        }
                    }
                }
            }
			if (onConfigChanged != null)
				onConfigChanged.Invoke(this, EventArgs.Empty);
		}


		/// <summary>
		/// 保存配置(修改)
		/// </summary>
		public void SaveConfig()
		{
			// Without a configuration form there is nothing to save, so no reload happens either.
			if (dataform == null) return;
			dataform.SaveConfig();
			ReadConfig();
		}

		#endregion

		#region - 开始读取实时数据相关

		/// <summary>
		/// 开始读取
		/// </summary>
		public void Read()
		{
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.Read();
			}
		}

		/// <summary>
		/// 所有设备读取方法调用 （读取所有数据）
		/// </summary>
		public void ReadAll()
		{
			foreach (BaseEquip item in AllEquips.Values)
			{
				item.ReadAll();
			}
		}

		#endregion

		#region - 数据计算相关

		/// <summary>
		/// 根据数据Key 执行该数据配置的计算方法
		/// </summary>
		/// <param name="dataBefore">计算前数据</param>
		/// <param name="dataKey">数据Key</param>
		/// <returns>计算结果</returns>
		public object getDataAfterMethod(object[] dataBefore, string dataKey)
		{
			// Data is matched on RunName; its Method text, with parameters swapped for live values
			// by FormatMethod, is executed with dataBefore.
			Data data = FindDataByKey(dataKey);
			if (data == null)
				return null;
			return Zenrolor.Maths.Factory.Instance.Execute(FormatMethod(data), dataBefore);
		}

		/// <summary>
		/// 将计算方法中的参数替换为实时数据
		/// </summary>
		/// <param name="fdata">数据</param>
		/// <returns>替换后的计算方法</returns>
		private string FormatMethod(Data fdata)
		{
			string method = fdata.Method;
			string[] parameters = Zenrolor.Maths.Factory.Instance.GetParameters(Zenrolor.Maths.Factory.Instance.GetMethodParameter(fdata.Method));
			foreach (string param in parameters)
			{
				double number = 0d;
				// Numeric literals such as "2.5" are left in the text unchanged.
				if (double.TryParse(param, out number))
					continue;

				bool found = false;
				object value = null;
				Data data = null;
				// A name is looked up in this order, taking param "t" of data in group G1 of equip
				// E1 as the example. First "t", then "E1.t", then "E1.G1.t" are tried in
				// readEventArgs.Data. Last comes a data item keyed "t" in any group of any equip,
				// whose current Value is used.
				if (Instance.readEventArgs.Data.TryGetValue(param, out value))
					found = true;
				if (!found)
				{
					string key = fdata.Group.Equip.Name + "." + param;
					if (Instance.readEventArgs.Data.TryGetValue(key, out value))
						found = true;
				}
				if (!found)
				{
					string key = fdata.Group.Equip.Name + "." + fdata.Group.Name + "." + param;
					if (Instance.readEventArgs.Data.TryGetValue(key, out value))
						found = true;
				}
				if (!found)
				{
					foreach (BaseEquip equip in Instance.AllEquips.Values)
					{
						foreach (Group group in equip.Group.Values)
						{
							found = group.Data.TryGetValue(param, out data);
							if (found)
								break;
						}
						if (found)
							break;
					}
				}
				if (found && data != null)
					value = data.Value;
				// A name whose value is still null stays in the text. Only whole parameters between
				// the brackets and commas are swapped, so for param "a" in "F(a,ab)" "ab" stays.
				if (found && value != null)
					method = System.Text.RegularExpressions.Regex.Replace(method,
						@"(?<=[(,]\s*)" + System.Text.RegularExpressions.Regex.Escape(param) + @"(?=\s*[,)])", m => value.ToString());
			}
			return method;
		}

		/// <summary>
		/// 根据运行名称查找数据
		/// </summary>
		/// <param name="key">运行名称</param>
		/// <returns>数据</returns>
		private Data FindDataByKey(string key)
		{
			Data result = new Data();
			bool found = false;
			foreach (BaseEquip equip in AllEquips.Values)
			{
				foreach (Group group in equip.Group.Values)
				{
					foreach (Data data in group.Data.Values)
					{
						if (data.RunName == key)
						{
							found = true;
							result = data;
							// dd keeps the match for other callers; the loops stop at the first
							// equip, group and data with this RunName.
							dd = data;
							break;
						}
					}
					if (found)
						break;
				}
				if (found)
					break;
			}
			return result;
		}

		#endregion

		#region 连接方式相关

		/// <summary>
		/// 读取 Config.xml 中的 Connection 节点：mode 为连接方式名，子节点的 value 为其属性值
		/// </summary>
		public ConnType GetConfig(XmlNode node)
		{
			// For example, with <Connection mode="Tcp"> the Tcp ConnType is created if that class
			// exists. A child <Port value="502"/> then sets its Port property through the type's
			// converter with invariant culture. Children with no matching property or no value
			// attribute are skipped.
			ConnType connType = NewConnType(node.Attributes["mode"].Value);
			foreach (XmlNode child in node.ChildNodes)
			{
				PropertyInfo prop = connType.GetType().GetProperty(child.Name);
				if (prop != null && child.Attributes?["value"] != null)
					prop.SetValue(connType, TypeDescriptor.GetConverter(prop.PropertyType).ConvertFromInvariantString(child.Attributes["value"].Value), null);
			}
			return connType;
		}

		/// <summary>
		/// 设置连接方式 connName（旧的调用形式）
		/// </summary>
		public ConnType SetConfig(string connName, ConnType connType)
		{
			return SetConfig(string.Empty, connName, connType);
		}

		/// <summary>
		/// 设置品牌 brand 设备的连接方式 connName：connType 属于 connName 时编辑它本身，否则新建并带上 connType 的设置。取消时返回 connType
		/// </summary>
		public ConnType SetConfig(string brand, string connName, ConnType connType)
		{
			// The dialog edits a fresh object of connName's type, preloaded with the matching
			// settings of connType, so cancelling leaves connType untouched.
			ConnType edit = NewConnType(connName);
			CopySettings(connType, edit);
			using (ConnTypeForm form = new ConnTypeForm((brand + " " + connName).Trim(), edit))
			{
				if (form.ShowDialog() != DialogResult.OK)
					return connType;
			}
			// When the connection type changed, or there was none, the new object is returned; for
			// example, an old "A" setting edited as "B" gives a new B carrying A's shared
			// properties.
			if (connType == null || connType.Name != connName)
				return edit;
			// When the type is the same, the edits are copied back so the caller keeps the same
			// ConnType instance.
			CopySettings(edit, connType);
			return connType;
		}

		private ConnType NewConnType(string name)
		{
			// Looks for a class named ConnType in the sub-namespace named after the connection, so
			// name "Serial" looks up the ConnType namespace plus ".Serial.ConnType". It falls back
			// to the base ConnType when there is none.
			Type type = typeof(ConnType).Assembly.GetType(typeof(ConnType).Namespace + "." + name + ".ConnType") ?? typeof(ConnType);
			ConnType connType = (ConnType)Activator.CreateInstance(type);
			connType.Name = name;
			return connType;
		}

		private static void CopySettings(ConnType from, ConnType to)
		{
			if (from == null)
				return;
			foreach (PropertyInfo prop in to.GetType().GetProperties())
			{
				PropertyInfo source = from.GetType().GetProperty(prop.Name);
				// Only properties with the same name and type on both objects are copied, and Name
				// is skipped so the target keeps its own connection name.
				if (prop.Name != "Name" && prop.CanWrite && source != null && source.PropertyType == prop.PropertyType)
					prop.SetValue(to, source.GetValue(from, null), null);
			}
		}

		#endregion
	}
}
