namespace Zenrolor.Equips.Connection
{
    /// <summary>
    /// 连接方式，Name 写作 Config.xml 中 Connection 的 mode；其余公有属性写作子节点
    /// </summary>
    public class ConnType
    {
        public string Name { get; set; } = string.Empty;
    }
}
