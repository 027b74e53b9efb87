/*
 * Supplies the settings for a string-type battery cabinet reached over RS-232. GenFormSetting2
 * builds the high and low threshold rows for charge, discharge, MOS and ambient, with titles taken
 * from resource keys. InitMonitoringData writes flags into BMSInstance that choose which readings,
 * pages and pack-state items are shown. The two methods share no state: GenFormSetting2 only
 * builds and returns a new collection, while InitMonitoringData writes straight into BMSInstance.
 * BalancedStatus2Array turns raw bytes into one boolean per bit.
 */
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 组串式电池柜协议
    /// </summary>
    public partial class HS_PACE_232_BP_PND_V1FFFF : Abstract.RS232Protocal
    {
        /// <summary>
        /// Builds a fresh collection on every call, with seven rows in a fixed order: charge high,
        /// charge low, discharge high, discharge low, MOS high, ambient high, ambient low. Within
        /// each row the warning, protection and protection-recovery limits share one range, so when
        /// changing a row's bounds, edit all three pairs together to keep them alike.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> res = new ObservableCollection<BMSFormConfig2>();

            BMSFormConfig2 config;

            config = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                CheckLink = 2,
                
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };

            // The CheckLink values on the first four rows (2, 3, 0, 1) equal the positions in res
            // of the matching charge or discharge row. Charge high at 0 carries 2 and discharge
            // high at 2 carries 0, and likewise 1 and 3 for the low rows. Inserting or reordering
            // Add calls ahead of them shifts those positions.
            res.Add(config);

            // CheckMethod is set only on the three low-limit rows (charge low, discharge low,
            // ambient low), whose ranges of -35 to 30 reach below zero. The high rows leave it at
            // its default.
            config = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                MaxProtect = 30,
                CheckLink = 3,
                CheckMethod = true,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };

            res.Add(config);

            config = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                CheckLink = 0,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };

            res.Add(config);

            config = new BMSFormConfig2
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

            res.Add(config);

            // The MOS and ambient rows set no CheckLink, so they keep the default value of that
            // property.
            config = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120
            };

            res.Add(config);

            config = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };

            res.Add(config);

            config = new BMSFormConfig2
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

            res.Add(config);            

            return res;
        }
                        
        /// <summary>
        /// Sizes the result at bytes.Length * 8 but copies only the first 16 bits, so any further
        /// slots stay false. The input must hold at least two bytes, since the loop always reads
        /// indices 0 to 15 of the BitArray.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] boolArray = new bool[bytes.Length * 8];    //存放布尔型的数组转换为布尔量          
            // BitArray takes byte 0 first and, within each byte, the least significant bit first.
            // For bytes {0x05, 0x80}, indices 0, 2 and 15 come out true and the rest false.
            BitArray myBA1 = new BitArray(bytes);
            for (int j = 0; j < 16; j++)
            {
                boolArray[j] = myBA1[j];
            }
            return boolArray;
        }

        /// <summary>
        /// Configures BMSInstance for this device: an RS-232 link at address 1, with whole-pack
        /// figures such as voltage, current, SOC, SOH, cycles and capacities turned on. The
        /// independent and total-energy figures are turned off, and the chosen pages and pack-state
        /// indicators are shown or hidden. Every flag is assigned outright, not combined with its
        /// earlier value.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = false;

            BMSInstance.AllVoltage_Enable = true;
            BMSInstance.SelectCurrent_Enable = true;
            BMSInstance.SelectSOH_Enable = true;
            BMSInstance.SelectSOC_Enable = true;
            BMSInstance.Cycles_Enable = true;
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;

            BMSInstance.IndependentVoltage_Enable = false;
            BMSInstance.IndependentCurrent_Enable = false;
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;

            BMSInstance.SwitchPage = true;

            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;

            BMSInstance.ShowInternalVersion = false;

            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = true;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;

            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = true;

            // Both protocol lists on BMSInstance are emptied before Mode is set, so entries placed
            // there earlier do not remain alongside this protocol's settings.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
            BMSInstance.ProtocolSetting.Mode = -2;
        }
    }
}
