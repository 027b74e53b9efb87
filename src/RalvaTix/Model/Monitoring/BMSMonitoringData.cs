/*
 * Holds one snapshot of battery pack readings for display: pack voltage and current, SOC and SOH,
 * capacities, calibration figures, cycle count, per-cell voltages with their extremes, and
 * temperatures. Each value sits in a backing field behind a property whose setter stores it and
 * raises PropertyChanged with the property name. Bound views therefore refresh on every
 * assignment, even when the value is unchanged. No value is computed, checked or linked to another
 * here, and every scalar starts at 0. Derived figures such as the cell-voltage spread stay
 * consistent only if the caller sets them together.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace RalvaTix.Model.Monitoring
{
    /// <summary>
    /// BMS监测数据类
    /// </summary>
    public class BMSMonitoringData : ObservableObject
    {
        /// <summary>
        /// 电压
        /// </summary>
        private double all_Voltage = 0;

        /// <summary>
        /// 电流
        /// </summary>
        private double select_Current = 0;

        /// <summary>
        /// SOC
        /// </summary>
        private double select_SOC = 0;

        /// <summary>
        /// SOH
        /// </summary>
        private double select_SOH = 0;

        /// <summary>
        /// 剩余的容量
        /// </summary>
        private double remainingCapacity = 0;

        /// <summary>
        /// 满充的容量
        /// </summary>
        private double fullCapacity = 0;

        /// <summary>
        /// 负载的电流
        /// </summary>
        private double loadCurrent = 0;

        /// <summary>
        /// 理论SOC,标定用
        /// </summary>
        private double tnSOC = 0;

        /// <summary>
        /// 实际的SOC，标定用
        /// </summary>
        private double realSOC = 0;

        /// <summary>
        /// 累计放电容量，标定用
        /// </summary>
        private double totalDischargeCapacity = 0;

        /// <summary>
        /// 实际剩余的容量，标定用
        /// </summary>
        private double realRemainCapacity = 0;

        /// <summary>
        /// 实际满充的容量，标定用
        /// </summary>
        private double realFullyCapacity = 0;

        /// <summary>
        /// 标定后的SOC
        /// </summary>
        private double caliSOC = 0;

        /// <summary>
        /// 标定后的剩余容量
        /// </summary>
        private double caliRemainCapacity = 0;

        /// <summary>
        /// 标定后的满充容量
        /// </summary>
        private double caliFullyCapacity = 0;

        /// <summary>
        /// 循环次数
        /// </summary>
        private int cycles = 0;

        /// <summary>
        /// 独立电压
        /// </summary>
        private double independentVoltage = 0;

        /// <summary>
        /// Kept apart from AllVoltage and SelectCurrent. Nothing here copies values between the
        /// independent pair and the main readings, or compares them.
        /// </summary>
        private double independentCurrent = 0;

        /// <summary>
        /// Pack-wide totals, exposed through AllFullCapacity, AllRemainCapacity, TotalAH and
        /// TotalKWH. They are stored separately from FullCapacity and RemainingCapacity, and
        /// nothing here sums or converts between them.
        /// </summary>
        private double allFullCapacity = 0;
        private double allRemainCapacity = 0;
        private double totalAH = 0;
        private double totalKWH = 0;

        /// <summary>
        /// 最大单体电压
        /// </summary>
        private double maxSingleBatteryVoltage = 0;
        /// <summary>
        /// Starts with sixteen SingleBatteryVoltage entries, built with first arguments 1 to 16 and
        /// a second argument of 0. A view bound to SingleBatteries therefore shows sixteen rows
        /// before any reading arrives. Code that updates entries in place keeps this same instance.
        /// </summary>
        private ObservableCollection<SingleBatteryVoltage> singleBatteries = new ObservableCollection<SingleBatteryVoltage>() { new SingleBatteryVoltage(1, 0),new SingleBatteryVoltage(2, 0), new SingleBatteryVoltage(3, 0), new SingleBatteryVoltage(4, 0), new SingleBatteryVoltage(5, 0),
        new SingleBatteryVoltage(6, 0),new SingleBatteryVoltage(7, 0), new SingleBatteryVoltage(8, 0), new SingleBatteryVoltage(9, 0), new SingleBatteryVoltage(10, 0),
        new SingleBatteryVoltage(11, 0),new SingleBatteryVoltage(12, 0), new SingleBatteryVoltage(13, 0), new SingleBatteryVoltage(14, 0), new SingleBatteryVoltage(15, 0),
        new SingleBatteryVoltage(16, 0)};

        /// <summary>
        /// 最大单体电压索引
        /// </summary>
        private int maxSingleIndex = 0;
        /// <summary>
        /// 最小单体电压索引
        /// </summary>
        private int minSingleIndex = 0;
        /// <summary>
        /// 最小单体电压
        /// </summary>
        private double minSingleBatteryVoltage = 0;
        /// <summary>
        /// 电压压差
        /// </summary>
        private double voltageDifference = 0;
        /// <summary>
        /// 温度
        /// </summary>
        private ObservableCollection<TemperatureInfo> temperatures = new ObservableCollection<TemperatureInfo>();

        /// <summary>
        /// 总电压值
        /// </summary>
        public double AllVoltage
        {
            get
            {
                return all_Voltage;
            }

            // As in every setter below, the string passed to RaisePropertyChanged must match the
            // property name exactly. A rename that misses the string leaves bindings showing the
            // old value.
            set
            {
                all_Voltage = value;
                RaisePropertyChanged("AllVoltage");
            }
        }

        /// <summary>
        /// 当前电流值
        /// </summary>
        public double SelectCurrent
        {
            get
            {
                return select_Current;
            }

            set
            {
                // No range, sign or unit check is applied to this or any other reading. Negative
                // and out-of-range values are kept and shown exactly as assigned.
                select_Current = value;
                RaisePropertyChanged("SelectCurrent");
            }
        }

        /// <summary>
        /// 当前SOC
        /// </summary>
        public double SelectSOC
        {
            get
            {
                return select_SOC;
            }

            set
            {
                select_SOC = value;
                RaisePropertyChanged("SelectSOC");
            }
        }

        /// <summary>
        /// 当前SOH
        /// </summary>
        public double SelectSOH
        {
            get
            {
                return select_SOH;
            }

            set
            {
                select_SOH = value;
                RaisePropertyChanged("SelectSOH");
            }
        }


        /// <summary>
        /// 剩余容量
        /// </summary>
        public double RemainingCapacity
        {
            get
            {
                return remainingCapacity;
            }

            set
            {
                remainingCapacity = value;
                RaisePropertyChanged("RemainingCapacity");
            }
        }

        /// <summary>
        /// 全充容量
        /// </summary>
        public double FullCapacity
        {
            get
            {
                return fullCapacity;
            }

            set
            {
                fullCapacity = value;
                RaisePropertyChanged("FullCapacity");
            }
        }

        /// <summary>
        /// 额定电流，这个是读取的，仅仅显示
        /// </summary>
        public double LoadCurrent
        {
            get
            {
                return loadCurrent;
            }

            set
            {
                loadCurrent = value;
                RaisePropertyChanged("LoadCurrent");
            }
        }

        /// <summary>
        /// 理论SOC，标定用
        /// </summary>
        public double TNSOC
        {
            get
            {
                return tnSOC;
            }

            // The calibration values, TNSOC through CaliFullyCapacity, are stored as given.
            // Nothing here derives RealSOC or the Cali values from the others, so the code that
            // runs calibration must write each one itself.
            set
            {
                tnSOC = value;
                RaisePropertyChanged("TNSOC");
            }
        }

        /// <summary>
        /// 反算出来的实际SOC，标定用
        /// </summary>
        public double RealSOC
        {
            get
            {
                return realSOC;
            }

            set
            {
                realSOC = value;
                RaisePropertyChanged("RealSOC");
            }
        }

        /// <summary>
        ///  累计放电容量，标定用
        /// </summary>
        public double TotalDischargeCapacity
        {
            get
            {
                return totalDischargeCapacity;
            }

            set
            {
                totalDischargeCapacity = value;
                RaisePropertyChanged("TotalDischargeCapacity");
            }
        }

        /// <summary>
        /// 实际剩余容量，标定用
        /// </summary>
        public double RealRemainCapacity
        {
            get
            {
                return realRemainCapacity;
            }

            set
            {
                realRemainCapacity = value;
                RaisePropertyChanged("RealRemainCapacity");
            }
        }

        /// <summary>
        /// 实际的全充容量，标定用
        /// </summary>
        public double RealFullyCapacity
        {
            get
            {
                return realFullyCapacity;
            }

            set
            {
                realFullyCapacity = value;
                RaisePropertyChanged("RealFullyCapacity");
            }
        }

        /// <summary>
        /// 实际的SOC，标定后
        /// </summary>
        public double CaliSOC
        {
            get
            {
                return caliSOC;
            }

            set
            {
                caliSOC = value;
                RaisePropertyChanged("CaliSOC");
            }
        }

        /// <summary>
        /// 标定后的剩余容量
        /// </summary>
        public double CaliRemainCapacity
        {
            get
            {
                return caliRemainCapacity;
            }

            set
            {
                caliRemainCapacity = value;
                RaisePropertyChanged("CaliRemainCapacity");
            }
        }

        /// <summary>
        /// 标定后的满充容量
        /// </summary>
        public double CaliFullyCapacity
        {
            get
            {
                return caliFullyCapacity;
            }

            set
            {
                caliFullyCapacity = value;
                RaisePropertyChanged("CaliFullyCapacity");
            }
        }

        /// <summary>
        /// 循环次数
        /// </summary>
        public int Cycles
        {
            get
            {
                return cycles;
            }

            // An int, unlike the other readings, so a fractional count from any source must be
            // converted before it is assigned.
            set
            {
                cycles = value;
                RaisePropertyChanged("Cycles");
            }
        }

        /// <summary>
        /// 独立电压
        /// </summary>
        public double IndependentVoltage
        {
            get
            {
                return independentVoltage;
            }

            set
            {
                // Stored as given, with no link to AllVoltage. A view can show both, and they may
                // differ.
                independentVoltage = value;
                RaisePropertyChanged("IndependentVoltage");
            }
        }

        public double IndependentCurrent
        {
            get
            {
                return independentCurrent;
            }

            set
            {
                independentCurrent = value;
                RaisePropertyChanged("IndependentCurrent");
            }
        }

        public double AllFullCapacity
        {
            get
            {
                return allFullCapacity;
            }

            set
            {
                allFullCapacity = value;
                RaisePropertyChanged("AllFullCapacity");
            }
        }
        public double AllRemainCapacity
        {
            get
            {
                return allRemainCapacity;
            }

            set
            {
                allRemainCapacity = value;
                RaisePropertyChanged("AllRemainCapacity");
            }
        }
        public double TotalAH
        {
            get
            {
                return totalAH;
            }

            set
            {
                totalAH = value;
                RaisePropertyChanged("TotalAH");
            }
        }
        public double TotalKWH
        {
            get
            {
                return totalKWH;
            }

            set
            {
                totalKWH = value;
                RaisePropertyChanged("TotalKWH");
            }
        }

        /// <summary>
        /// 单体电压
        /// </summary>
        public ObservableCollection<SingleBatteryVoltage> SingleBatteries
        {
            get
            {
                return singleBatteries;
            }

            // Replaces the reference and raises SingleBatteries, so views bound through this
            // property switch to the new list. Any code still holding the old collection keeps
            // updating the old one.
            set
            {
                singleBatteries = value;
                RaisePropertyChanged("SingleBatteries");
            }
        }

        /// <summary>
        /// 最大电压索引
        /// </summary>
        public int MaxSingleIndex
        {
            get
            {
                return maxSingleIndex;
            }

            // Not checked against SingleBatteries.Count, so an index outside the list is stored as
            // given. Nothing here keeps it pointing at the entry with the highest voltage.
            set
            {
                maxSingleIndex = value;
                RaisePropertyChanged("MaxSingleIndex");
            }
        }

        /// <summary>
        /// 最小电压索引
        /// </summary>
        public int MinSingleIndex
        {
            get
            {
                return minSingleIndex;
            }

            // Set independently of MaxSingleIndex. The two may be equal, and neither is recomputed
            // when cell entries change.
            set
            {
                minSingleIndex = value;
                RaisePropertyChanged("MinSingleIndex");
            }
        }

        /// <summary>
        /// 最大单体电压
        /// </summary>
        public double MaxSingleBatteryVoltage
        {
            get
            {
                return maxSingleBatteryVoltage;
            }

            set
            {
                // Not derived from SingleBatteries. If cell entries change without this being set,
                // the shown maximum and the list disagree.
                maxSingleBatteryVoltage = value;
                RaisePropertyChanged("MaxSingleBatteryVoltage");
            }
        }

        /// <summary>
        /// 最小单体电压
        /// </summary>
        public double MinSingleBatteryVoltage
        {
            get
            {
                return minSingleBatteryVoltage;
            }

            set
            {
                minSingleBatteryVoltage = value;
                RaisePropertyChanged("MinSingleBatteryVoltage");
            }
        }

        /// <summary>
        /// 电压压差
        /// </summary>
        public double VoltageDifference
        {
            get
            {
                return voltageDifference;
            }

            // Not recomputed when MaxSingleBatteryVoltage or MinSingleBatteryVoltage change. A
            // caller setting 3.45 and 3.30 must also set 0.15 here for the three to agree.
            set
            {
                voltageDifference = value;
                RaisePropertyChanged("VoltageDifference");
            }
        }

        /// <summary>
        /// 温度
        /// </summary>
        public ObservableCollection<TemperatureInfo> Temperatures
        {
            get
            {
                return temperatures;
            }

            // Unlike SingleBatteries, the temperature list starts empty. Views show no rows until
            // entries are added or a filled collection is assigned here.
            set
            {
                temperatures = value;
                RaisePropertyChanged("Temperatures");
            }
        }
    }
}
