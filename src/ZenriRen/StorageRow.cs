using System.Collections.Generic;

namespace ZenriRen
{
    /// <summary>
    /// 一行数据
    /// </summary>
    public class StorageRow
    {
        /// <summary>
        /// 是否发生通讯异常
        /// </summary>
        public bool IsError { get; set; }
        /// <summary>
        /// One stored row; cells and temps are not created here and start out null.
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// 电芯
        /// </summary>
        public List<ushort> cells { get; set; }
        /// <summary>
        /// Maximum and minimum of cells as set by the filler; not computed here.
        /// </summary>
        public ushort maxCell { get; set; }
        public ushort minCell { get; set; }
        /// <summary>
        /// 电池组温度
        /// </summary>
        public List<ushort> temps { get; set; }
        //工作电流
        public int current { get; set; }
        //总电压
        public double packVoltage { get; set; }
        //剩余容量
        public uint spareCapacity { get; set; }
        //满充容量
        public uint fullCapacity { get; set; }
        //均衡状态
        public string aegis { get; set; }
        //故障状态
        public string fault { get; set; }
        //告警状态
        public string alarm { get; set; }

    }
}
