/*
 * Holds switch and indicator states for a battery pack view. Most switches come in pairs.
 * Assigning the public property stores the value and sends it through the MvvmLight Messenger with
 * a token such as "SetChargeMOSState", without raising PropertyChanged. The matching Update method
 * stores a value and raises PropertyChanged without sending anything. A view setting a switch
 * therefore emits a request, while code reporting a new state uses the Update method so the view
 * refreshes without a further message. Show flags and plain indicators only raise PropertyChanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace RalvaTix.Model.Monitoring
{
    /// <summary>
    /// Message receivers must register for bool with exactly the token string used here; a message
    /// sent with one token does not reach recipients registered under another.
    /// </summary>
    public class PACKStates : ObservableObject
    {
        private bool chargeMOSState;
        /// <summary>
        /// Show flags start true or false per feature; those starting false stay hidden until a
        /// caller sets them.
        /// </summary>
        private bool showChargeMOSState = true;

        public bool ChargeMOSState
        {
            get { return chargeMOSState; }
            // Sends the value but raises no PropertyChanged, so a binding on ChargeMOSState
            // refreshes only through UpdateChargeMOSState.
            set { chargeMOSState = value; Messenger.Default.Send(value, "SetChargeMOSState"); }
        }
        public bool ShowChargeMOSState
        {
            get { return showChargeMOSState; }
            set { showChargeMOSState = value; RaisePropertyChanged("ShowChargeMOSState"); }
        }
        public bool ShowDisChargeMOSState
        {
            get { return showDisChargeMOSState; }
            set { showDisChargeMOSState = value; RaisePropertyChanged("ShowDisChargeMOSState"); }
        }
        /// <summary>
        /// Writes the field directly, bypassing the setter, so no SetChargeMOSState message goes
        /// out.
        /// </summary>
        public void UpdateChargeMOSState(bool value)
        {
            chargeMOSState = value;
            RaisePropertyChanged("ChargeMOSState");
        }
        /// <summary>
        /// Same pairing for discharge: this notifies DisChargeMOSState, while the property setter
        /// sends SetDisChargeMOSState.
        /// </summary>
        public void UpdateDisChargeMOSState(bool value)
        {
            dischargeMOSState = value;
            RaisePropertyChanged("DisChargeMOSState");
        }
        private bool dischargeMOSState;
        private bool showDisChargeMOSState = true;

        public bool DisChargeMOSState
        {
            get { return dischargeMOSState; }
            set { dischargeMOSState = value; Messenger.Default.Send(value, "SetDisChargeMOSState"); }
        }

        private bool ledAlarmEnable;
        private bool beepAlarmEnable;

        private bool showledAlarm = true;
        #region LED报警
        public bool ShowledAlarm
        {
            get { return showledAlarm; }
            set { showledAlarm = value; RaisePropertyChanged("ShowledAlarm"); }
        }
        private bool showbeepAlarm = true;

        public bool ShowbeepAlarm
        {
            get { return showbeepAlarm; }
            set { showbeepAlarm = value; RaisePropertyChanged("ShowbeepAlarm"); }
        }

        /// <summary>
        /// The LED and beep flags follow the same pairing: the setters send SetLEDAlarmEnable or
        /// SetBeepAlarmEnable, and the Update methods only notify.
        /// </summary>
        public bool LEDAlarmEnable
        {
            get { return ledAlarmEnable; }
            set { ledAlarmEnable = value; Messenger.Default.Send(value, "SetLEDAlarmEnable"); }
        }
        public bool BeepAlarmEnable
        {
            get { return beepAlarmEnable; }
            set { beepAlarmEnable = value; Messenger.Default.Send(value, "SetBeepAlarmEnable"); }
        }
        public void UpdateLEDAlarmEnable(bool value)
        {
            ledAlarmEnable = value;
            RaisePropertyChanged("LEDAlarmEnable");
        }
        public void UpdateBeepAlarmEnable(bool value)
        {
            beepAlarmEnable = value;
            RaisePropertyChanged("BeepAlarmEnable");
        }
        #endregion

        #region 充电电流
        private bool shownomalChargeCurrent = true;

        public bool ShownomalChargeCurrent
        {
            get { return shownomalChargeCurrent; }
            set { shownomalChargeCurrent = value; RaisePropertyChanged("ShownomalChargeCurrent"); }
        }

        private bool nomalChargeCurrent;
        /// <summary>
        /// This is a plain notifying flag; no message is sent when it changes.
        /// </summary>
        public bool NomalChargeCurrent
        {
            get { return nomalChargeCurrent; }
            set { nomalChargeCurrent = value; RaisePropertyChanged("NomalChargeCurrent"); }
        }
        #endregion
        #region 充电保护开关
        private bool commCHGEnable;

        /// <summary>
        /// Starts false, unlike the current flags around it, so this switch stays hidden until
        /// shown.
        /// </summary>
        private bool showCommCHG;

        public bool CommCHGEnable
        {
            get { return commCHGEnable; }
            // Sends SetCommCHGEnable; UpdateCommCHGEnable is the only path that refreshes the
            // bound view.
            set { commCHGEnable = value; Messenger.Default.Send(value, "SetCommCHGEnable"); }
        }
        public void UpdateCommCHGEnable(bool value)
        {
            commCHGEnable = value;
            RaisePropertyChanged("CommCHGEnable");
        }
        public bool ShowCommCHG
        {
            get { return showCommCHG; }
            set { showCommCHG = value; RaisePropertyChanged("ShowCommCHG"); }
        }
        #endregion
        #region 放电电流
        private bool shownomalDisChargeCurrent = true;

        public bool ShownomalDisChargeCurrent
        {
            get { return shownomalDisChargeCurrent; }
            set { shownomalDisChargeCurrent = value; RaisePropertyChanged("ShownomalDisChargeCurrent"); }
        }

        private bool nomalDisChargeCurrent;
        public bool NomalDisChargeCurrent
        {
            get { return nomalDisChargeCurrent; }
            set { nomalDisChargeCurrent = value; RaisePropertyChanged("NomalDisChargeCurrent"); }
        }
        #endregion
        #region 压差保护开关
        private bool volDiffCHGEnable;

        private bool showVolDiffCHG;

        public bool VolDiffCHGEnable
        {
            get { return volDiffCHGEnable; }
            // Sends SetVolDiffCHGEnable without notifying; refreshing goes through
            // UpdateVolDiffCHGEnable.
            set { volDiffCHGEnable = value; Messenger.Default.Send(value, "SetVolDiffCHGEnable"); }
        }
        public void UpdateVolDiffCHGEnable(bool value)
        {
            volDiffCHGEnable = value;
            RaisePropertyChanged("VolDiffCHGEnable");
        }
        public bool ShowVolDiffCHG
        {
            get { return showVolDiffCHG; }
            set { showVolDiffCHG = value; RaisePropertyChanged("ShowVolDiffCHG"); }
        }
        #endregion
        #region 消防信号开关
        private bool fireExEnable;

        private bool showFireEx;

        public bool FireExEnable
        {
            get { return fireExEnable; }
            // Sends SetFireExEnable without notifying; refreshing goes through UpdateFireExEnable.
            set { fireExEnable = value; Messenger.Default.Send(value, "SetFireExEnable"); }
        }
        public void UpdateFireExEnable(bool value)
        {
            fireExEnable = value;
            RaisePropertyChanged("FireExEnable");
        }
        public bool ShowFireEx
        {
            get { return showFireEx; }
            set { showFireEx = value; RaisePropertyChanged("ShowFireEx"); }
        }
        #endregion

        private bool acin;

        private bool showACin = true;

        public bool ShowACin
        {
            get { return showACin; }
            set { showACin = value; RaisePropertyChanged("ShowACin"); }
        }
        /// <summary>
        /// ACin, StaticBalance and FullyCharge only notify, and no message is tied to them.
        /// </summary>
        public bool ACin
        {
            get { return acin; }
            set { acin = value; RaisePropertyChanged("ACin"); }
        }


        private bool showStaticBalance;

        public bool ShowStaticBalance
        {
            get { return showStaticBalance; }
            set { showStaticBalance = value; RaisePropertyChanged("ShowStaticBalance"); }
        }

        private bool staticBalance;
        public bool StaticBalance
        {
            get { return staticBalance; }
            set { staticBalance = value; RaisePropertyChanged("StaticBalance"); }
        }
        #region 满充
        private bool fullyCharge;

        private bool showfullyCharge = true;

        public bool ShowfullyCharge
        {
            get { return showfullyCharge; }
            set { showfullyCharge = value; RaisePropertyChanged("ShowfullyCharge"); }
        }

        public bool FullyCharge
        {
            get { return fullyCharge; }
            set { fullyCharge = value; RaisePropertyChanged("FullyCharge"); }
        }
        #endregion
        #region 加热
        private bool showheaterSwitch;

        /// <summary>
        /// Reads showheater, declared below with a default of true; ShowheaterSwitch uses a
        /// separate field that starts false.
        /// </summary>
        public bool Showheater
        {
            get { return showheater; }
            set { showheater = value; RaisePropertyChanged("Showheater"); }
        }
        private bool showheater = true;

        public bool ShowheaterSwitch
        {
            get { return showheaterSwitch; }
            set { showheaterSwitch = value; RaisePropertyChanged("ShowheaterSwitch"); }
        }

        #endregion
        #region 报警开关
        private bool showLEDAlarmSwitch;

        public bool ShowLEDAlarmSwitch
        {
            get { return showLEDAlarmSwitch; }
            set { showLEDAlarmSwitch = value; RaisePropertyChanged("ShowLEDAlarmSwitch"); }
        }

        private bool showBeepAlarmSwitch;

        public bool ShowBeepAlarmSwitch
        {
            get { return showBeepAlarmSwitch; }
            set { showBeepAlarmSwitch = value; RaisePropertyChanged("ShowBeepAlarmSwitch"); }
        }
        #endregion
        #region 电池电阻加热
        private bool showLimitSwitch;

        public bool ShowLimitSwitch
        {
            get { return showLimitSwitch; }
            set { showLimitSwitch = value; RaisePropertyChanged("ShowLimitSwitch"); }
        }
        /// <summary>
        /// Notifies without sending SetHeaterEnable, for refreshing the view from a reported state.
        /// </summary>
        public void UpdateHeaterEnable(bool value)
        {
            heater = value;
            RaisePropertyChanged("Heater");
        }
        private bool heater;
        public bool Heater
        {
            get { return heater; }
            // Heater is the only switch here whose setter both raises PropertyChanged and sends
            // its message, so a bound view refreshes on its own assignment as well.
            set { heater = value; RaisePropertyChanged("Heater"); Messenger.Default.Send(value, "SetHeaterEnable"); }
        }
        #endregion

        #region 手动搜活
        private bool showSoldershts;

        public bool ShowSoldershts
        {
            get { return showSoldershts; }
            set { showSoldershts = value; RaisePropertyChanged("ShowSoldershts"); }
        }

        private bool soldershts1;

        /// <summary>
        /// Soldershts1 and Soldershts2 only notify; they are separate from the Enable pair below,
        /// which sends messages.
        /// </summary>
        public bool Soldershts1
        {
            get { return soldershts1; }
            set { soldershts1 = value; RaisePropertyChanged("Soldershts1"); }
        }
        private bool soldershts2;

        public bool Soldershts2
        {
            get { return soldershts2; }
            set { soldershts2 = value; RaisePropertyChanged("Soldershts2"); }
        }
        private bool soldershts1Enable;
        private bool soldershts2Enable;
        /// <summary>
        /// The tokens are SetSoldershts1Enable and SetSoldershts2Enable; the bound view refreshes
        /// through the matching Update methods.
        /// </summary>
        public bool Soldershts1Enable
        {
            get { return soldershts1Enable; }
            set { soldershts1Enable = value; Messenger.Default.Send(value, "SetSoldershts1Enable"); }
        }
        public bool Soldershts2Enable
        {
            get { return soldershts2Enable; }
            set { soldershts2Enable = value; Messenger.Default.Send(value, "SetSoldershts2Enable"); }
        }
        public void UpdateSoldershts1Enable(bool value)
        {
            soldershts1Enable = value;
            RaisePropertyChanged("Soldershts1Enable");
        }
        public void UpdateSoldershts2Enable(bool value)
        {
            soldershts2Enable = value;
            RaisePropertyChanged("Soldershts2Enable");
        }
        #endregion


        #region 限流
        private bool showLimit = true;

        public bool ShowLimit
        {
            get { return showLimit; }
            set { showLimit = value; RaisePropertyChanged("ShowLimit"); }
        }
        #endregion
        #region 强制休眠
        private bool showForcedSleep = true;

        public bool ShowForcedSleep
        {
            get { return showForcedSleep; }
            set { showForcedSleep = value; RaisePropertyChanged("ShowForcedSleep"); }
        }
        #endregion
        /// <summary>
        /// Limit and SystemLock only notify. Limit_Enable and SystemLock_Enable send SetLimitEnable
        /// and SetSystemLockEnable and are refreshed through their Update methods.
        /// </summary>
        private bool limit;
        private bool systemLock;
        private bool systemLock_Enable;
        private bool limit_Enable;

        public bool Limit
        {
            get { return limit; }
            set { limit = value; RaisePropertyChanged("Limit"); }
        }
        public bool SystemLock
        {
            get { return systemLock; }
            set { systemLock = value; RaisePropertyChanged("SystemLock"); }
        }


        public bool SystemLock_Enable
        {
            get { return systemLock_Enable; }
            set { systemLock_Enable = value; Messenger.Default.Send(value, "SetSystemLockEnable"); }
        }

        public void UpdateSystemLockEnable(bool value)
        {
            systemLock_Enable = value;
            RaisePropertyChanged("SystemLock_Enable");
        }
        public bool Limit_Enable
        {
            get { return limit_Enable; }
            set { limit_Enable = value; Messenger.Default.Send(value, "SetLimitEnable"); }
        }
        private bool wifiStatus;

        /// <summary>
        /// WIFIStatus and BTStatus only notify, with no message attached.
        /// </summary>
        public bool WIFIStatus
        {
            get { return wifiStatus; }
            set { wifiStatus = value; RaisePropertyChanged("WIFIStatus"); }
        }
        private bool btStatus;

        public bool BTStatus
        {
            get { return btStatus; }
            set { btStatus = value; RaisePropertyChanged("BTStatus"); }
        }

        public void UpdateLimitEnable(bool value)
        {
            limit_Enable = value;
            RaisePropertyChanged("Limit_Enable");
        }
        #region 通讯锁
        private bool showCommLock;

        public bool ShowCommLock
        {
            get { return showCommLock; }
            set { showCommLock = value; RaisePropertyChanged("ShowCommLock"); }
        }

        private bool commLockEnable;
        private bool commLock;

        public bool CommLockEnable
        {
            get { return commLockEnable; }
            // The token is "SetCommLock", not "SetCommLockEnable", so receivers must register
            // under that exact string.
            set { commLockEnable = value; Messenger.Default.Send(value, "SetCommLock"); }
        }
        public bool CommLock
        {
            get { return commLock; }
            set { commLock = value; RaisePropertyChanged("CommLock"); }
        }
        public void UpdateCommLockEnable(bool value)
        {
            commLockEnable = value;
            RaisePropertyChanged("CommLockEnable");
        }
        #endregion
    }
}
