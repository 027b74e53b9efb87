/*
 * Holds module status texts and a test outcome for data binding. Every property stores its value
 * and then raises PropertyChanged with its own name, so bound views refresh on every assignment,
 * even when the value is unchanged. All strings start empty and the pass threshold starts at 25.
 */
using System;
using GalaSoft.MvvmLight;

namespace RalvaTix.Model.DMParameter
{
    /// <summary>
    /// Each notification passes the property name as a literal string. Renaming a property without
    /// changing its string leaves its bindings without updates.
    /// </summary>
    public class DMParameters : ObservableObject
    {
        /// <summary>
        /// The strings start empty rather than null, so a binding shows blank text before the first
        /// update.
        /// </summary>
        private string gpsSignal = string.Empty;
        public string GPSSignal
        {
            get { return gpsSignal; }
            set { gpsSignal = value; RaisePropertyChanged("GPSSignal"); }
        }

        private string signal = string.Empty;
        public string Signal
        {
            get { return signal; }
            set { signal = value; RaisePropertyChanged("Signal"); }
        }
        private string simCard = string.Empty;
        public string SIMCard
        {
            get { return simCard; }
            set { simCard = value; RaisePropertyChanged("SIMCard"); }
        }

        private string networkReg = string.Empty;
        public string NetworkReg
        {
            get { return networkReg; }
            set { networkReg = value; RaisePropertyChanged("NetworkReg"); }
        }

        private string tcp = string.Empty;
        public string TCP
        {
            get { return tcp; }
            set { tcp = value; RaisePropertyChanged("TCP"); }
        }

        private string serverTimeOut = string.Empty;
        public string ServerTimeOut
        {
            get { return serverTimeOut; }
            set { serverTimeOut = value; RaisePropertyChanged("ServerTimeOut"); }
        }

        private string netWork = string.Empty;
        public string NetWork
        {
            get { return netWork; }
            set { netWork = value; RaisePropertyChanged("NetWork"); }
        }

        private string moduleStatus = string.Empty;
        public string ModuleStatus
        {
            get { return moduleStatus; }
            set { moduleStatus = value; RaisePropertyChanged("ModuleStatus"); }
        }
        private string gpsStatus = string.Empty;
        public string GPSStatus
        {
            get { return gpsStatus; }
            set { gpsStatus = value; RaisePropertyChanged("GPSStatus"); }
        }
        private string simStatus = string.Empty;
        public string SIMStatus
        {
            get { return simStatus; }
            set { simStatus = value; RaisePropertyChanged("SIMStatus"); }
        }
        private string moduleSwitch = string.Empty;
        public string ModuleSwitch
        {
            get { return moduleSwitch; }
            set { moduleSwitch = value; RaisePropertyChanged("ModuleSwitch"); }
        }

        private string typeStr = string.Empty;
        public string TypeStr
        {
            get { return typeStr; }
            set { typeStr = value; RaisePropertyChanged("TypeStr"); }
        }

        private string moduleUpgrade = string.Empty;
        public string ModuleUpgrade
        {
            get { return moduleUpgrade; }
            set { moduleUpgrade = value; RaisePropertyChanged("ModuleUpgrade"); }
        }

        /// <summary>
        /// This is the only integer and the only value with a nonzero default; nothing in this
        /// class compares Result against it.
        /// </summary>
        private Int32 _PASSCondition = 25;
        public Int32 PASSCondition
        {
            get { return _PASSCondition; }
            set { _PASSCondition = value; RaisePropertyChanged("PASSCondition"); }
        }

        private string result = string.Empty;
        /// <summary>
        /// Set by callers; this class does not compute it from the other values.
        /// </summary>
        public string Result
        {
            get { return result; }
            set { result = value; RaisePropertyChanged("Result"); }
        }
    }
}
