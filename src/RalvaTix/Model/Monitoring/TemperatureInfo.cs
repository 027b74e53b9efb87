/*
 * Bindable entry for one temperature reading with a title and an alarm level; every property
 * raises PropertyChanged when assigned.
 */
using GalaSoft.MvvmLight;
using RalvaTix.Common;
using RalvaTix.Interface;
using System.Data.SqlTypes;

namespace RalvaTix.Model.Monitoring
{
    public class TemperatureInfo : ObservableObject
    {
        private double _temperature;
        /// <summary>
        /// Both constructors overwrite this default, so callers always see the title they passed.
        /// </summary>
        private string _title = "温度1";

        private PACKData.AlarmEnum alarm;

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged("Title"); }
        }

        /// <summary>
        /// Leaves Alarm at the enum's default value.
        /// </summary>
        public TemperatureInfo(string title, double temperature)
        {
            Title = title;
            Temperature = temperature;
        }
        public TemperatureInfo(string title, double temperature, PACKData.AlarmEnum alarm)
        {
            Title = title;
            Temperature = temperature;
            Alarm = alarm;
        }

        public double Temperature
        {
            get { return _temperature; }
            set { _temperature = value; RaisePropertyChanged("Temperature"); }
        }
        public PACKData.AlarmEnum Alarm
        {
            get { return alarm; }
            set { alarm = value; RaisePropertyChanged("Alarm"); }
        }
    }
}
