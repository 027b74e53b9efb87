/*
 * Holds one battery pack's readings for display: identifiers, timestamp, current, voltages,
 * capacities, SOC, status messages, and per-cell voltage and temperature lists. Every property
 * setter stores the value as given and raises a change notification named after the property, even
 * when the value is unchanged. No range checks, unit conversions or derived values are computed
 * here.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;

namespace RalvaTix.Model
{
    public class SinglePackData : ViewModelBase
    {
        /// <summary>
        /// 索引
        /// </summary>
        private int index;
        /// <summary>
        /// 组号
        /// </summary>
        private int packNo;
        /// <summary>
        /// 数据时间
        /// </summary>
        public string dataTime = string.Empty;
        /// <summary>
        /// 组电流
        /// </summary>
        private double current;
        /// <summary>
        /// 总电压
        /// </summary>
        private double totalVoltage;
        /// <summary>
        /// 剩余容量
        /// </summary>
        private double remainingCapacity;
        /// <summary>
        /// 满充容量
        /// </summary>
        private double fullCapacity;
        /// <summary>
        /// SOC
        /// </summary>
        private double soc;
        /// <summary>
        /// 单体最高电压
        /// </summary>
        private double singleMaxVoltage;
        /// <summary>
        /// 单体最低电压
        /// </summary>
        private double singleMinVoltage;
        /// <summary>
        /// 单体压差
        /// </summary>
        private double singleVoltageDiff;
        /// <summary>
        /// 报警
        /// </summary>
        private string warnningMsg = string.Empty;
        /// <summary>
        /// 故障
        /// </summary>
        private string errMsg = string.Empty;
        /// <summary>
        /// 保护
        /// </summary>
        private string protectMsg = string.Empty;
        /// <summary>
        /// 单体电压
        /// </summary>
        private ObservableCollection<double> singleBMSVoltages = new ObservableCollection<double>();
        /// <summary>
        /// 温度
        /// </summary>
        private ObservableCollection<double> temperatures = new ObservableCollection<double>();
        public int Index
        {
            // Index and PackNo are independent; nothing here derives one from the other or keeps
            // either unique across packs.
            get => index;
            set
            {
                index = value;
                RaisePropertyChanged("Index");
            }
        }
        public int PackNo
        {
            get => packNo;
            set
            {
                packNo = value;
                RaisePropertyChanged("PackNo");
            }
        }
        public string DataTime
        {
            // The backing dataTime field is public, so writing it directly bypasses the DataTime
            // notification that this setter raises.
            get => dataTime;
            set
            {
                dataTime = value;
                RaisePropertyChanged("DataTime");
            }
        }
        /// <summary>
        /// 电流
        /// </summary>
        public double Current
        {
            // Stored with whatever sign and units the caller supplies; the class does not
            // interpret charge or discharge direction.
            get => current;
            set
            {
                current = value;
                RaisePropertyChanged("Current");
            }
        }
        /// <summary>
        /// 总电压
        /// </summary>
        public double TotalVoltage
        {
            // Not computed from SingleBMSVoltages; the two are set separately and may disagree.
            get => totalVoltage;
            set
            {
                totalVoltage = value;
                RaisePropertyChanged("TotalVoltage");
            }
        }
        /// <summary>
        /// 剩余容量
        /// </summary>
        public double RemainingCapacity
        {
            // No check keeps this at or below FullCapacity.
            get => remainingCapacity;
            set
            {
                remainingCapacity = value;
                RaisePropertyChanged("RemainingCapacity");
            }
        }
        /// <summary>
        /// 满充容量
        /// </summary>
        public double FullCapacity
        {
            get => fullCapacity;
            set
            {
                fullCapacity = value;
                RaisePropertyChanged("FullCapacity");
            }
        }
        /// <summary>
        /// SOC
        /// </summary>
        public double SOC
        {
            // Neither derived from RemainingCapacity and FullCapacity nor clamped to any range.
            // For example, assigning 50 and 100 to those two leaves SOC unchanged until a caller
            // sets it.
            get => soc;
            set
            {
                soc = value;
                RaisePropertyChanged("SOC");
            }
        }
        /// <summary>
        /// 单体最高电压
        /// </summary>
        public double SingleMaxVoltage
        {
            // Not derived from SingleBMSVoltages; the maximum, minimum and difference are each
            // stored as assigned.
            get => singleMaxVoltage;
            set
            {
                singleMaxVoltage = value;
                RaisePropertyChanged("SingleMaxVoltage");
            }
        }
        /// <summary>
        /// 单体最低电压
        /// </summary>
        public double SingleMinVoltage
        {
            get => singleMinVoltage;
            set
            {
                singleMinVoltage = value;
                RaisePropertyChanged("SingleMinVoltage");
            }
        }
        /// <summary>
        /// 单体压差
        /// </summary>
        public double SingleVoltageDiff
        {
            // Not computed from SingleMaxVoltage and SingleMinVoltage; for 3.45 and 3.40 a caller
            // must set 0.05 itself.
            get => singleVoltageDiff;
            set
            {
                singleVoltageDiff = value;
                RaisePropertyChanged("SingleVoltageDiff");
            }
        }
        /// <summary>
        /// 报警
        /// </summary>
        public string WarnningMsg
        {
            // The three message strings start empty rather than null.
            get => warnningMsg;
            set
            {
                warnningMsg = value;
                RaisePropertyChanged("WarnningMsg");
            }
        }
        /// <summary>
        /// 故障
        /// </summary>
        public string ErrMsg
        {
            get => errMsg;
            set
            {
                errMsg = value;
                RaisePropertyChanged("ErrMsg");
            }
        }
        /// <summary>
        /// 保护
        /// </summary>
        public string ProtectMsg
        {
            get => protectMsg;
            set
            {
                protectMsg = value;
                RaisePropertyChanged("ProtectMsg");
            }
        }
        /// <summary>
        /// 单体电压
        /// </summary>
        public ObservableCollection<double> SingleBMSVoltages
        {
            // Replacing the collection raises this property's notification. Adding to or changing
            // items in the existing collection relies on the collection's own change events
            // instead. The list starts empty and is only null if a caller assigns null.
            get => singleBMSVoltages;
            set
            {
                singleBMSVoltages = value;
                RaisePropertyChanged("SingleBMSVoltages");
            }
        }
        /// <summary>
        /// 温度
        /// </summary>
        public ObservableCollection<double> Temperatures
        {
            // The same replacement rule applies as for SingleBMSVoltages, and nothing keeps the
            // number of temperatures in line with the number of cell voltages.
            get => temperatures;
            set
            {
                temperatures = value;
                RaisePropertyChanged("Temperatures");
            }
        }
    }
}
