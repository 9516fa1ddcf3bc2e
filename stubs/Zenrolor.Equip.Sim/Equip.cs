// Stand-in for a device plug-in (a PLC driver), since no device can be had: a simulated
// device that keeps words per block. A word never written counts up by one on each read.
using System.Collections.Generic;
using Zenrolor.Equips;

namespace Zenrolor.Equip.Sim.M1.Default
{
    public class Equip : BaseEquip
    {
        private readonly Dictionary<string, Dictionary<int, object>> written = new Dictionary<string, Dictionary<int, object>>();
        private readonly Dictionary<string, Dictionary<int, int>> counters = new Dictionary<string, Dictionary<int, int>>();
        private bool open;

        public override bool Open()
        {
            open = true;
            return true;
        }

        public override bool Read(string block, int start, int len, out object[] buff)
        {
            buff = null;
            if (!open)
                return false;
            buff = new object[len];
            for (int i = 0; i < len; i++)
            {
                object word;
                if (!Words(written, block).TryGetValue(start + i, out word))
                {
                    Dictionary<int, int> count = Words(counters, block);
                    int n;
                    count.TryGetValue(start + i, out n);
                    word = count[start + i] = n + 1;
                }
                buff[i] = word;
            }
            return true;
        }

        public override bool Write(int block, int start, object[] buff)
        {
            if (!open)
                return false;
            for (int i = 0; i < buff.Length; i++)
                Words(written, block.ToString())[start + i] = buff[i];
            return true;
        }

        public override void Close()
        {
            open = false;
        }

        private static Dictionary<int, T> Words<T>(Dictionary<string, Dictionary<int, T>> blocks, string block)
        {
            Dictionary<int, T> words;
            if (!blocks.TryGetValue(block, out words))
                blocks[block] = words = new Dictionary<int, T>();
            return words;
        }
    }
}
