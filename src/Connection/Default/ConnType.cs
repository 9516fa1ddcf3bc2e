/*
 * A connection named "Default" that adds only an IP setting.
 */
namespace Zenrolor.Equips.Connection.Default
{
    /// <summary>
    /// 默认连接：按 IP 地址连接设备
    /// </summary>
    public class ConnType : Connection.ConnType
    {
        public ConnType()
        {
            Name = "Default";
        }

        public string IP { get; set; } = string.Empty;
    }
}
