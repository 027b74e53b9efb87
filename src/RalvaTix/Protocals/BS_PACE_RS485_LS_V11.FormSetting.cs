/*
 * Sets up the BS_PACE_RS485_LS_V11 protocol for the UI. It builds the temperature-threshold form
 * entries, expands a byte array into per-bit flags, and sets which monitoring values, pages and
 * pack-state indicators BMSInstance exposes. GenFormSetting2 builds a new collection on each call,
 * while InitMonitoringData writes directly into the BMSInstance object.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V11 : RS485Protocal
    {
        /// <summary>
        /// Returns seven entries in a fixed order: charge high, charge low, discharge high,
        /// discharge low, MOS high, ambient high, ambient low. Within each entry, the warning,
        /// protect and recovery ranges use the same bounds, for example -35 to 30 for the
        /// low-temperature entries.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> result = new ObservableCollection<BMSFormConfig2>();
            // The CheckLink values 2, 3, 0 and 1 on the first four entries are the positions of
            // their charge or discharge counterparts in this collection. For example, charge high
            // sits at position 0 and gets 2, and discharge high sits at position 2 and gets 0.
            // Inserting or reordering entries above them breaks that match.
            result.Add(
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    CheckLink=2,

                    MaxProtect = 100,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100,
                });
            // CheckMethod is set to true only on the three low-temperature entries; the
            // high-temperature entries leave it at its default.
            result.Add(
                 new BMSFormConfig2
                 {
                     Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                     MinWarnning = -35,
                     MaxWarnning = 30,
                     MinProtect = -35,
                     CheckLink = 3,
                     MaxProtect = 30,
                     CheckMethod = true,
                     MinProtectRecovery = -35,
                     MaxProtectRecovery = 30,
                 });
            result.Add(
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    CheckLink = 0,
                    MaxProtect = 100,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100,
                });
            result.Add(
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    MinProtect = -35,
                    CheckMethod = true,
                    MaxProtect = 30,
                    CheckLink = 1,
                    MinProtectRecovery = -35,
                    MaxProtectRecovery = 30,
                });
            // The MOS and ambient entries set no CheckLink, so it keeps its default value.
            result.Add(
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                    MinWarnning = 30,
                    MaxWarnning = 120,
                    MinProtect = 30,
                    MaxProtect = 120,
                    MinProtectRecovery = 30,
                    MaxProtectRecovery = 120,
                });
            result.Add(
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    MaxProtect = 100,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100,
                });
            result.Add(
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    CheckMethod = true,
                    MinProtect = -35,
                    MaxProtect = 30,
                    MinProtectRecovery = -35,
                    MaxProtectRecovery = 30,
                });
                    
            return result;
        }
        /// <summary>
        /// Expands bytes into flags in BitArray order, where bit i is bit i % 8 of byte i / 8,
        /// least significant bit first. For the input {0x01, 0x80}, result[0] and result[15] are
        /// true and all other positions are false.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The array has room for every input bit, but the loop fills only the first 16, so
            // positions 16 and above stay false. An input shorter than two bytes makes the loop
            // read past the end of the BitArray and throw.
            bool[] result = new bool[bytes.Length * 8];
            System.Collections.BitArray ba = new System.Collections.BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                result[i] = (ba[i]);
            }
            return result;
        }

        /// <summary>
        /// Writes this protocol's fixed capability set into BMSInstance. Pack-level values such as
        /// SOC, SOH, cycles and capacities are enabled, while the independent values, the aggregate
        /// capacities and the energy totals are turned off.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            // Adr is fixed at 1 here and is not taken from any input.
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

            // Each page flag in this group is on except ShowInternalVersion.
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;
            // These PackStates flags decide which state indicators appear. ShowSoldershts,
            // ShowStaticBalance, ShowCommLock, ShowCommCHG, ShowVolDiffCHG, ShowFireEx and
            // ShowheaterSwitch are hidden, and the rest are shown.
            BMSInstance.PackStates.ShowACin = true;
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
            // ProtocolSetting.Mode is still written even though the protocol-setting view stays
            // hidden.
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = false;
            BMSInstance.ProtocolSetting.Mode = -1;
        }

    }
}
