/*
 * Describes one block read from a device in a single call. Block, Start and Len go to the driver's
 * Read; IsAutoRead and Access decide whether timed reads include it; and Data holds the variables
 * sliced from its buffer.
 */
using System.Collections.Generic;
using System.IO;

namespace Zenrolor.Equips.BaseInfo
{
    /// <summary>
    /// 数据块：设备上一段连续读取的字
    /// </summary>
    public class Group
    {
        public string Name { get; set; } = string.Empty;
        public string Remark { get; set; } = string.Empty;
        public int Start { get; set; }
        public string Block { get; set; } = string.Empty;
        public int Len { get; set; }
        public bool IsAutoRead { get; set; } = true;
        public FileAccess Access { get; set; } = FileAccess.ReadWrite;
        public BaseEquip Equip { get; set; }
        public Dictionary<string, Data> Data { get; set; } = new Dictionary<string, Data>();
    }
}
