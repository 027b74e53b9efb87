/*
 * Bindable row for one battery cell holding its serial, voltage, alarm level and balancing flag,
 * each raising PropertyChanged when assigned.
 */
using GalaSoft.MvvmLight;
using RalvaTix.Interface;

namespace RalvaTix.Model.Monitoring
{
    public class SingleBatteryVoltage : ObservableObject
    {
        private int _serial;
        private double _voltage;
        private PACKData.AlarmEnum alarm;
        private bool isBalanced;

        public int Serial
        {
            get { return _serial; }
            set { _serial = value; RaisePropertyChanged("Serial"); }
        }
        /// <summary>
        /// The constructors assign through the properties, so each one raises PropertyChanged,
        /// normally before any view is listening.
        /// </summary>
        public SingleBatteryVoltage(int serial, double voltage, PACKData.AlarmEnum alarm, bool balanced)
        {
            Serial = serial;
            Voltage = voltage;
            Alarm = alarm;
            IsBalanced = balanced;
        }
        /// <summary>
        /// Leaves Alarm at the enum's default value and IsBalanced false.
        /// </summary>
        public SingleBatteryVoltage(int serial, double voltage)
        {
            Serial = serial;
            Voltage = voltage;
        }
        public double Voltage
        {
            get { return _voltage; }
            set { _voltage = value; RaisePropertyChanged("Voltage"); }
        }

        public PACKData.AlarmEnum Alarm
        {
            get { return alarm; }
            set { alarm = value; RaisePropertyChanged("Alarm"); }
        }
        public bool IsBalanced
        {
            get { return isBalanced; }
            set { isBalanced = value; RaisePropertyChanged("IsBalanced"); }
        }
    }
}
