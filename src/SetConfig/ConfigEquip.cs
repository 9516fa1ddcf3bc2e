/*
 * Equip type for configuration data: it adds the IsEnableGroup flag and the GroupRange text, and
 * its device methods do nothing, with Open, Read and Write returning false.
 */
using Zenrolor.Equips.BaseInfo;

namespace Zenrolor.Equips.SetConfig
{
    public class ConfigEquip : BaseEquip
    {
        private bool _isEnableGroup = false;
        /// <summary>
        /// 是否启用配置Config-GroupRange
        /// </summary>
        public bool IsEnableGroup
        {
            get { return _isEnableGroup; }
            set { _isEnableGroup = value; }
        }

        private string _groupRange = string.Empty;
        /// <summary>
        /// 范围值
        /// </summary>
        public string GroupRange
        {
            get { return _groupRange; }
            set { _groupRange = value; }
        }

        public override bool Open()
        {
            return false;
        }

        public override bool Read(string block, int start, int len, out object[] buff)
        {
            // buff is null on return, so callers must check the false result before using it.
            buff = null;
            return false;
        }
        public override bool Write(int block, int start, object[] buff)
        {
            return false;
        }
        public override void Close()
        {
        }
    }
}
