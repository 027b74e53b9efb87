/*
 * Supplies the setup for an RS232 battery-management protocol. Two factories build the allowed
 * value ranges for each parameter-configuration entry, and an initializer sets which monitoring
 * fields, pages and pack-state indicators the shared BMSInstance exposes. Each factory call builds
 * a new ObservableCollection with new entries, so editing one result never changes another. Titles
 * are looked up through the current ResourceManager at build time, so they follow the language
 * active when the call is made. A private helper unpacks a byte buffer into per-bit flags.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RD_V1 : RS232Protocal
    {
        /// <summary>
        /// Builds the four over-charge and over-discharge threshold entries, per cell and for the
        /// total. Each entry gives its warning, protection and recovery values one shared range,
        /// plus a delay range of 1000 to 5000. Entries are added in this order: single over-charge,
        /// single over-discharge, total over-charge, total over-discharge.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> BMSFormConfig1Data = new ObservableCollection<BMSFormConfig1>();

            // Warning, protection and recovery all use 2.5 to 4.5, so any value accepted for one
            // of these thresholds is also accepted for the other two.
            BMSFormConfig1 singleOverCharge = new BMSFormConfig1
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge"),
                MinWarnning = 2.5,
                MaxWarnning = 4.5,
                MinProtect = 2.5,
                MaxProtect = 4.5,
                MinProtectRecovery = 2.5,
                MaxProtectRecovery = 4.5,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            };
            BMSFormConfig1Data.Add(singleOverCharge);

            // Both discharge entries in this list set CheckMethod to true, while both charge
            // entries leave it at its default.
            BMSFormConfig1 singleOverDisCharge = new BMSFormConfig1
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge"),
                MinWarnning = 2,
                MaxWarnning = 3.5,
                MinProtect = 2,
                MaxProtect = 3.5,
                CheckMethod = true,
                MinProtectRecovery = 2,
                MaxProtectRecovery = 3.5,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            };
            BMSFormConfig1Data.Add(singleOverDisCharge);

            // The total entries use much wider bounds (20 to 65 here, 15 to 50 for discharge) than
            // the per-cell entries, while the delay range stays 1000 to 5000.
            BMSFormConfig1 totalOverCharge = new BMSFormConfig1
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge"),
                MinWarnning = 20,
                MaxWarnning = 65,
                MinProtect = 20,
                MaxProtect = 65,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 65,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000
            };
            BMSFormConfig1Data.Add(totalOverCharge);

            BMSFormConfig1 totalOverDisCharge = new BMSFormConfig1
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge"),
                MinWarnning = 15,
                MaxWarnning = 50,
                MinProtect = 15,
                CheckMethod = true,
                MaxProtect = 50,
                MinProtectRecovery = 15,
                MaxProtectRecovery = 50,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            };
            BMSFormConfig1Data.Add(totalOverDisCharge);

            return BMSFormConfig1Data;
        }

        /// <summary>
        /// Builds seven entries: charge high and low, discharge high and low, MOS high, and ambient
        /// high and low. None of them set delay bounds. Only the first four set CheckLink, using 2,
        /// 3, 0 and 1 in that order. CheckMethod is set on the three low-side entries.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> BMSFormConfig2Data = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 chargeHigh = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                CheckLink = 2,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };
            BMSFormConfig2Data.Add(chargeHigh);

            // Low-side entries allow negative values, so their lower bound of -35 sits below zero
            // while the upper bound is 30.
            BMSFormConfig2 chargeLow = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                CheckLink = 3,
                MaxProtect = 30,
                CheckMethod = true,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };
            BMSFormConfig2Data.Add(chargeLow);


            BMSFormConfig2 disChargeHigh = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink = 0,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };
            BMSFormConfig2Data.Add(disChargeHigh);

            BMSFormConfig2 disChargeLow = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
                MinWarnning = -35,
                MaxWarnning = 30,
                MinProtect = -35,
                CheckMethod = true,
                MaxProtect = 30,
                CheckLink = 1,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30
            };
            BMSFormConfig2Data.Add(disChargeLow);

            // The MOS entry's bounds (30 to 120) sit above those of the other high-side entries
            // (20 to 100).
            BMSFormConfig2 mosHigh = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120
            };
            BMSFormConfig2Data.Add(mosHigh);

            BMSFormConfig2 AmbientHighTemperature = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100
            };
            BMSFormConfig2Data.Add(AmbientHighTemperature);

            BMSFormConfig2 AmbientLowTemperature = new BMSFormConfig2
            {
                Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                MinWarnning = -35,
                MaxWarnning = 30,
                CheckMethod = true,
                MinProtect = -35,
                MaxProtect = 30,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30,
            };
            BMSFormConfig2Data.Add(AmbientLowTemperature);

            return BMSFormConfig2Data;
        }

        /// <summary>
        /// Turns a byte buffer into one flag per bit, least significant bit of the first byte
        /// first. For example, {0x05, 0x80} gives true at indices 0, 2 and 15, and false at every
        /// other index. The input needs at least two bytes, because the loop always reads 16 bits.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result is sized to hold every bit of the input, but only the first 16 entries
            // are filled below. Entries from index 16 onward stay false.
            var result = new bool[bytes.Length * 8];
            // BitArray numbers bits from bit 0 of byte 0 upward, which gives the low-bit-first
            // order that the loop copies out unchanged.
            BitArray bits = new BitArray(bytes);
            //低位在前，高位在后
            for (int i = 0; i < 16; i++)
                result[i] = bits[i];
            return result;
        }

        /// <summary>
        /// Sets up the shared BMSInstance for this protocol. It marks the link as RS232 at address
        /// 1, chooses which readings are enabled, and chooses which pages and pack-state indicators
        /// are shown. Every flag is assigned explicitly, so values left by an earlier setup are
        /// overwritten rather than inherited.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            // Load current and the aggregate capacity and energy totals are switched off. Per-pack
            // voltage, current, SOC, SOH, cycles and capacities are switched on.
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
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            // ProtocolSetting.Mode is assigned directly, while ShowProtocolSetting further down
            // makes the protocol-setting page visible.
            BMSInstance.ProtocolSetting.Mode = -2;
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;

            // PackStates flags decide which state indicators and switches appear. Charge/discharge
            // MOS state, heater, limit and the alarm switches are shown. Static balance,
            // communication lock, fire-extinguisher and heater-switch indicators are hidden.
            BMSInstance.PackStates.ShowACin = true;

            BMSInstance.ShowProtocolSetting = true;

            BMSInstance.ShowInternalVersion = true;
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
            // Signal-test and alarm-record views are hidden for this protocol, even though the
            // history and export pages above are shown.
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            // Both protocol lists are emptied, so no CAN or RS485 protocol entries remain from
            // earlier setup while this RS232 protocol is active.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
        }
    }
}
