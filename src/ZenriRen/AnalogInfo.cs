/*
 * Holds one pack's analog readings: indexed cell voltages and temperatures, plus current, total
 * voltage, capacities, cycle count, SOC and SOH. The measured quantities from ElectricCurrent
 * through Soh are nullable, so null means "never filled" and is distinct from a real zero.
 * Vbat_volt and SecondaryCurr are plain doubles that read 0 until set. Every property just stores
 * and returns its value, with no scaling or range checks.
 */
using System;
using System.Collections.Generic;
namespace ZenriRen
{
   public class AnalogInfo
    {
        /// <summary>
        /// 返回帧格式的索引值
        /// </summary>
        public ushort PackIndex { get; set; }
        public byte Command { get; set; }
        public bool HasGetAnalogPack { get; set; }
        /// <summary>
        /// 电芯数目
        /// </summary>
        public int CellCount { get; set; }
        /// <summary>
        /// Keyed by cell index like TempDic, and neither dictionary is kept equal in size to
        /// CellCount or TempCount.
        /// </summary>
        public Dictionary<int, double> VoltDic { get; set; }
        /// <summary>
        /// 温度数目
        /// </summary>
        public int TempCount { get; set; }
        /// <summary>
        /// 温度 摄氏度
        /// </summary>
        public Dictionary<int, double> TempDic { get; set; }
        /// <summary>
        ///工作电流 A
        /// </summary>
        public short? ElectricCurrent { get; set; }

        /// <summary>
        /// 组端荷电状态 V
        /// </summary>
        public double? TotalVolt { get; set; }

        /// <summary>
        /// 剩余容量 AH
        /// </summary>
        public Int32? RemainingCapacity { get; set; }

        /// <summary>
        /// 满充容量 AH
        /// </summary>
        public Int32? FullyCapacity { get; set; }
        /// <summary>
        /// 返回帧状态标志
        /// </summary>
        public byte Rtn { get; set; }
        public string RtnMsg { get; set; }

        /// <summary>
        /// Only the two dictionaries are created, so every nullable reading starts as null.
        /// </summary>
        public AnalogInfo()
        {
            VoltDic = new Dictionary<int, double>();
            TempDic = new Dictionary<int, double>();
        }

        /// <summary>
        /// 充放电循环次数。次
        /// </summary>
        public int? Cycle
        {
            get
            {
 	             return cycle;
            }
            set
            {
                cycle = value;
            }
        }
        /// <summary>
        /// Backing fields sit after their properties, and each getter and setter passes the value
        /// straight through.
        /// </summary>
        int? cycle;
        /// <summary>
        /// 额定容量。Ah
        /// </summary>
        public double? DesignCapacity
        {
            get
            {
                return designCapacity;
}
            set
            {
                designCapacity = value;
            }
        }
        /// <summary>
        /// RemainingCapacity and FullyCapacity are whole Int32 values, so dividing one by the other
        /// stays integer: 50 / 100 gives 0 unless one side is converted to double first.
        /// </summary>
        double? designCapacity;
        /// <summary>
        /// 剩余电量/SOC
        /// </summary>
        public UInt16? Soc
        {
            get
            {
                return soc;
            }
            set
            {
                soc = value;
            }
        }
        /// <summary>
        /// UInt16? covers 0 to 65535, and nothing here limits Soc or Soh to a percentage range.
        /// </summary>
        UInt16? soc;
        /// <summary>
        /// 健康状态
        /// </summary>
        public UInt16? Soh
        {
            get
            {
                return soh;
            }
            set
            {
                soh = value;
            }
        }
        UInt16? soh;

        /// <summary>
        /// 充电电压。V
        /// </summary>
        public double Vbat_volt
        {
            get
            {
                return vbat_volt;
            }
            set
            {
                vbat_volt = value;
            }
        }
        /// <summary>
        /// Not nullable, so an unset charge voltage reads 0.0, the same as a measured 0.
        /// </summary>
        double vbat_volt;
        public double SecondaryCurr
        {
            get
            {
                return secondaryCurr;
            }
            set
            {
                secondaryCurr = value;
            }
        }
        /// <summary>
        /// Like Vbat_volt, this defaults to 0 with no marker for an unset value.
        /// </summary>
        double secondaryCurr;
    }
}
