/*
 * Base for checks hooked onto equip reads: DataChange attaches each subclass's DoRead to every
 * equip's EquipReadData and passes its DataChanged through the constructor.
 */
namespace Zenrolor.Equips
{
    public abstract class DataChanging
    {
        private DataChanged dataChanged;
        /// <summary>
        /// 数据校验委托类型
        /// </summary>
        protected DataChanged DataChanged
        {
            get { return dataChanged; }
            set { dataChanged = value; }
        }

        private string dataChangingKey;

        /// <summary>
        /// DataChange does not set this; it stays null unless a subclass assigns it.
        /// </summary>
        protected string DataChangingKey
        {
            get { return dataChangingKey; }
            set { dataChangingKey = value; }
        }

        /// <summary>
        /// 数据校验方法
        /// </summary>
        public abstract void DoRead(object sender, ReadEventArgs e);
        
        public DataChanging(DataChanged _changed)
        {
            this.DataChanged = _changed;
        }
    }
}
