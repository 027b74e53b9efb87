/*
 * Builds the on-screen setup for this RS-232 battery protocol. GenFormSetting2 returns the range
 * limits for the parameter form, and InitMonitoringData writes enable and show flags onto the
 * shared BMSInstance. A private helper unpacks a balance-status byte buffer into one boolean per
 * bit. The class keeps no state of its own, and every setting lands either in the returned
 * collection or on BMSInstance.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V28 : RS232Protocal
    {
        /// <summary>
        /// Creates a new collection on each call with seven entries. Each entry gives minimum and
        /// maximum bounds for its warning, protect and protect-recovery values, and its title is
        /// looked up from the resource manager at call time.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> ReturnData = new ObservableCollection<BMSFormConfig2>();

            // In the four charge and discharge entries, the warning, protect and recovery bounds
            // all share one range: 20 to 100 for the high entries and -35 to 30 for the low ones.
            BMSFormConfig2 chargevc_warningConfig = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                CheckLink = 2,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            };

            // Every low-side entry sets CheckMethod to true, including the ambient low-temperature
            // entry further down. Entries that leave it or CheckLink unset keep the type's
            // defaults.
            BMSFormConfig2 dischargevc_warningConfig = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                CheckLink = 3,
                MaxProtect = 30,
                CheckMethod = true,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };

            BMSFormConfig2 chargevc_protectConfig = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink = 0,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };

            BMSFormConfig2 dischargevc_protectConfig = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                CheckMethod = true,
                MaxProtect = 30,
                CheckLink = 1,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };

            // This is the widest range in the list, 30 to 120, and it sets no CheckLink.
            BMSFormConfig2 temp_warningConfig = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120
            };

            BMSFormConfig2 temp_protectConfig = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };

            BMSFormConfig2 envHighTemp_warning = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                MinWarnning = -35,
                MaxWarnning = 30,
                CheckMethod = true,
                MinProtect = -35,
                MaxProtect = 30,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };

            // The order of these Adds fixes each entry's list position. Among the first four, each
            // CheckLink value equals the position of the entry on the same high or low side with
            // the other charge direction. The ChargeHigh entry at position 0 holds 2, and the
            // DisChargeHigh entry at position 2 holds 0. Reordering these lines would break that
            // match.
            ReturnData.Add(chargevc_warningConfig);
            ReturnData.Add(dischargevc_warningConfig);
            ReturnData.Add(chargevc_protectConfig);
            ReturnData.Add(dischargevc_protectConfig);
            ReturnData.Add(temp_warningConfig);
            ReturnData.Add(temp_protectConfig);
            ReturnData.Add(envHighTemp_warning);
            return ReturnData;
        }

        /// <summary>
        /// The result has eight slots per input byte, but only the first 16 bits are copied.
        /// BitArray reads each byte least-significant bit first, so {0x01, 0x80} sets positions 0
        /// and 15. The input must hold at least two bytes, or the BitArray indexer throws. Any
        /// slots past 15 stay false.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] balancedstatus = new bool[bytes.Length * 8];
            BitArray bit = new BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                balancedstatus[i] = bit[i];
            }
            return balancedstatus;
        }

        /// <summary>
        /// 初始化界面配置数据
        /// </summary>
        public override void InitMonitoringData()
        {
            // These overwrite the values on the shared instance each time they run, so the last
            // protocol to call this method sets the screen.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            // Load current and the total kWh and Ah fields are the only data fields switched off
            // here; every other field in this block is enabled.
            BMSInstance.LoadCurrent_Enable = false;
            BMSInstance.AllVoltage_Enable = true;
            BMSInstance.SelectCurrent_Enable = true;
            BMSInstance.SelectSOH_Enable = true;
            BMSInstance.SelectSOC_Enable = true;
            BMSInstance.Cycles_Enable = true;
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;
            BMSInstance.IndependentVoltage_Enable = true;
            BMSInstance.IndependentCurrent_Enable = true;
            BMSInstance.SystemLock_Enable = true;
            BMSInstance.AllRemainCapacity_Enable = true;
            BMSInstance.AllFullCapacity_Enable = true;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            #region 协议配置            
            // Sets the protocol mode to -2; this is the only protocol setting this method touches.
            BMSInstance.ProtocolSetting.Mode = -2;
            #endregion
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.ShowProtocolSetting = true;
            BMSInstance.ShowInternalVersion = true;
            // Pack-state indicators are set one by one. The soldering, static balance,
            // communication, voltage-difference, fire and heater-switch flags are hidden, and the
            // rest are shown.
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = false;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            // Signal test and alarm record pages are turned off, while the other pages in this
            // method are shown.
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;

            // Empties both protocol lists held on the shared instance, dropping any entries added
            // earlier.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
        }
    }
}
