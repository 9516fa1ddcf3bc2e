/*
 * Holds one variable's configuration and its latest reading. Start and Len pick words out of the
 * owning Group's read buffer, and Method names a formula applied to them. BaseEquip sets Value,
 * ReadTime and LastBeforeMathValue on each read.
 */
using System;

namespace Zenrolor.Equips.BaseInfo
{
    /// <summary>
    /// 变量：数据块中从 Start 起 Len 个字
    /// </summary>
    public class Data
    {
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// 设备名.块名.变量名
        /// </summary>
        public string KeyName { get; set; } = string.Empty;
        public string Remark { get; set; } = string.Empty;
        /// <summary>
        /// 别名
        /// </summary>
        public string RunName { get; set; } = string.Empty;
        public string Max { get; set; } = string.Empty;
        public string Subtractor { get; set; } = string.Empty;
        public int Start { get; set; }
        /// <summary>
        /// Defaults to one word, which makes the read value a single word rather than an array.
        /// </summary>
        public int Len { get; set; } = 1;
        /// <summary>
        /// 计算方法，如 "Times(2)"
        /// </summary>
        public string Method { get; set; } = string.Empty;
        public bool IsSave { get; set; }
        public Group Group { get; set; }
        public object Value { get; set; }
        public DateTime ReadTime { get; set; }
        public object[] LastBeforeMathValue { get; set; }
    }
}
