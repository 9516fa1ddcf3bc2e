/*
 * Device-level settings. The default ReadHz of 1000 makes BaseEquip.Start read once a second, and
 * ConnType is the connection chosen for the device.
 */
using Zenrolor.Equips.Connection;

namespace Zenrolor.Equips.BaseInfo
{
    /// <summary>
    /// 设备主信息：品牌、型号、读取频率与连接方式
    /// </summary>
    public class Main
    {
        public string Brand { get; set; } = string.Empty;
        public string Model { get; set; } = string.Empty;
        /// <summary>
        /// 读取间隔（毫秒）
        /// </summary>
        public int ReadHz { get; set; } = 1000;
        public int UnitLen { get; set; }
        public ConnType ConnType { get; set; }
        public BaseEquip Equip { get; set; }
    }
}
