/*
 * Describes, for this RS232 protocol, a temperature parameter form and which readings, pages and
 * pack-state indicators BMSInstance exposes. GenFormSetting2 returns seven threshold entries with
 * localized titles and fixed bounds for warning, protection and protection recovery.
 * InitMonitoringData only assigns BMSInstance properties and clears its CAN and RS485 protocol
 * lists. BalancedStatus2Array unpacks a byte buffer into per-bit flags, keeping the first sixteen.
 */
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_OLT_V1 : RS232Protocal
    {
        /// <summary>
        /// Builds a new collection on every call. Within every entry the warning, protection and
        /// protection-recovery ranges share the same bounds.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> Collection = new ObservableCollection<BMSFormConfig2>();

            // The first four entries' CheckLink values match list positions: charge-high (position
            // 0) and discharge-high (2) point at each other, as do charge-low (1) and
            // discharge-low (3). The last three entries set no CheckLink.
            BMSFormConfig2 si1 = new BMSFormConfig2 
            { 
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"), 
                MinWarnning = +20, MaxWarnning = +100, MinProtect = +20, MaxProtect = +100, 
                CheckLink = 2, MinProtectRecovery = 20, MaxProtectRecovery = 100
            };
            Collection.Add(si1);

            // Only the three low-temperature entries set CheckMethod to true, and their bounds run
            // from -35 to +30 instead of the +20 to +100 used by the charge, discharge and ambient
            // high entries.
            BMSFormConfig2 si2 = new BMSFormConfig2 
            { 
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"), 
                MinWarnning = -35, MaxWarnning = +30, MinProtect = -35, MaxProtect = +30, 
                CheckMethod = true, CheckLink = 3, MinProtectRecovery = -35, MaxProtectRecovery = +30
            };
            Collection.Add(si2);

            BMSFormConfig2 si3 = new BMSFormConfig2 
            { 
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"), 
                MinWarnning = +20, MaxWarnning = +100, MinProtect = +20, MaxProtect = +100, 
                CheckLink = 0, MinProtectRecovery = 20, MaxProtectRecovery = 100
            };
            Collection.Add(si3);

            BMSFormConfig2 si4 = new BMSFormConfig2 
            { 
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"), 
                MinWarnning = -35, MaxWarnning = +30, MinProtect = -35, MaxProtect = +30,
                CheckMethod = true, CheckLink = 1, MinProtectRecovery = -35, MaxProtectRecovery = +30
            };
            Collection.Add(si4);

            // The MOS entry alone uses the higher band of +30 to +120.
            BMSFormConfig2 si5 = new BMSFormConfig2 
            { 
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"), 
                MinWarnning = +30, MaxWarnning = +120, MinProtect = +30, MaxProtect = +120,
                MinProtectRecovery = 30, MaxProtectRecovery = 120
            };
            Collection.Add(si5);

            BMSFormConfig2 si6 = new BMSFormConfig2 
            { 
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"), 
                MinWarnning = +20, MaxWarnning = +100, MinProtect = +20, MaxProtect = +100,
                MinProtectRecovery = 20, MaxProtectRecovery = 100
            };
            Collection.Add(si6);

            BMSFormConfig2 si7 = new BMSFormConfig2 
            { 
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"), 
                MinWarnning = -35, MaxWarnning = +30, CheckMethod = true, MinProtect = -35, MaxProtect = +30,
                MinProtectRecovery = -35, MaxProtectRecovery = +30
            };
            Collection.Add(si7);

            return Collection;
        }

        /// <summary>
        /// Follows BitArray ordering, where index 0 is the lowest bit of bytes[0] and index 8 the
        /// lowest bit of bytes[1]. For bytes {0x05, 0x80}, entries 0, 2 and 15 become true. The
        /// result has bytes.Length * 8 slots, but only the first 16 are copied and the rest stay
        /// false. A buffer shorter than two bytes makes the loop index past the BitArray and throw.
        /// </summary>
        bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] Array = new bool[bytes.Length * 8];
            System.Collections.BitArray ba = new System.Collections.BitArray(bytes);
            // 前16位 16串电芯
            for (int i = 0; i < 16; i++)
            {
                Array[i] = ba[i];
            }
            return Array;
        }

        /// <summary>
        /// Sets up BMSInstance for this protocol on an RS232 link at address 1. Pack current, SOC,
        /// SOH, cycles and capacity readings are on. Load current, aggregate capacities, system
        /// lock and the energy totals are off.
        /// </summary>
        public override void InitMonitoringData()
        {
            this.BMSInstance.Is232Link = true;
            this.BMSInstance.Adr = 1;
            this.BMSInstance.IsTN = false;
            this.BMSInstance.LoadCurrent_Enable = false;
            this.BMSInstance.AllVoltage_Enable = true;
            this.BMSInstance.SelectCurrent_Enable = true;
            this.BMSInstance.SelectSOH_Enable = true;
            this.BMSInstance.SelectSOC_Enable = true;
            this.BMSInstance.Cycles_Enable = true;
            this.BMSInstance.RemainingCapacity_Enable = true;
            this.BMSInstance.FullCapacity_Enable = true;
            this.BMSInstance.IndependentVoltage_Enable = true;
            this.BMSInstance.IndependentCurrent_Enable = true;
            this.BMSInstance.AllRemainCapacity_Enable = false;
            this.BMSInstance.AllFullCapacity_Enable = false;
            this.BMSInstance.SystemLock_Enable = false;

            this.BMSInstance.TotalKWH_Enable = false;
            this.BMSInstance.TotalAH_Enable = false;


            // Mode is set to -2, and every listed page, including protocol, parameter and system
            // settings, is shown.
            this.BMSInstance.ProtocolSetting.Mode = -2;
            this.BMSInstance.SwitchPage = true;
            this.BMSInstance.ShowExportPage = true;
            this.BMSInstance.ShowHistoryPage = true;
            this.BMSInstance.ShowTimeSetting = true;
            this.BMSInstance.ShowParallerPage = true;
            this.BMSInstance.ShowParaSettingPage = true;
            this.BMSInstance.ShowSysSettingPage = true;
            this.BMSInstance.ShowInternalVersion = true;

            // The Static balance, CommLock, CommCHG, VolDiffCHG, FireEx and heaterSwitch
            // indicators are hidden. The other indicators are shown, including the LED, beep and
            // limit switches and forced sleep.
            this.BMSInstance.PackStates.ShowACin = true;
            this.BMSInstance.PackStates.ShowChargeMOSState = true;
            this.BMSInstance.PackStates.ShowSoldershts = true;
            this.BMSInstance.PackStates.ShowDisChargeMOSState = true;
            this.BMSInstance.PackStates.ShowfullyCharge = true;
            this.BMSInstance.PackStates.Showheater = true;
            this.BMSInstance.PackStates.ShowLimit = true;
            this.BMSInstance.PackStates.ShowStaticBalance = false;
            this.BMSInstance.PackStates.ShownomalChargeCurrent = true;
            this.BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            this.BMSInstance.PackStates.ShowCommLock = false;
            this.BMSInstance.PackStates.ShowCommCHG = false;
            this.BMSInstance.PackStates.ShowVolDiffCHG = false;
            this.BMSInstance.PackStates.ShowFireEx = false;
            this.BMSInstance.PackStates.ShowheaterSwitch = false;
            this.BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            this.BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            this.BMSInstance.PackStates.ShowLimitSwitch = true;
            this.BMSInstance.PackStates.ShowForcedSleep = true;

            this.BMSInstance.ShowSignalTest = false;
            this.BMSInstance.ShowAlarmRec = false;
            this.BMSInstance.ShowProtocolSetting = true;
            // Emptying both lists leaves BMSInstance with no CAN or RS485 protocol choices after
            // this call.
            this.BMSInstance.CanProtocols.Clear();
            this.BMSInstance.RS485Protocols.Clear();
        }
    }
}
