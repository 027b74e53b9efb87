/*
 * Supplies the per-protocol setup for an RS232 protocol class: the limits of its parameter-setting
 * form, and the flags that decide which monitoring fields, pages and pack states are shown.
 * GenFormSetting2 returns a new list of seven temperature-threshold entries, each with one shared
 * numeric range for its warning, protect and protect-recovery values and a localized title.
 * InitMonitoringData writes directly to the shared BMSInstance, so whatever it sets replaces any
 * values left there by earlier setup. BalancedStatus2Array unpacks status bytes into per-bit
 * booleans.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.View.Setting;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V11: RS232Protocal
    {
        /// <summary>
        /// Every call builds a new collection, so callers can change the returned entries without
        /// touching other callers' copies. Titles are looked up through ResourceManager.Current at
        /// call time, so they follow the current language resources.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> formConfig2s = new ObservableCollection<BMSFormConfig2>();

            // All three min/max pairs share one range here (20 to 100), so warning, protect and
            // recovery inputs accept the same bounds.
            BMSFormConfig2 chargeHigh = new BMSFormConfig2()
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
            formConfig2s.Add(chargeHigh);

            // This low-side entry uses -35 to 30 and sets CheckMethod true. The discharge-low and
            // ambient-low entries below repeat that pattern, while the high-side entries leave
            // CheckMethod at its default.
            BMSFormConfig2 chargeLow = new BMSFormConfig2()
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
            };
            formConfig2s.Add(chargeLow);

            // Across the four charge and discharge entries, CheckLink takes the values 2, 3, 0 and
            // 1 in turn. The MOS and ambient entries never set it, so they keep the type's
            // default.
            BMSFormConfig2 dischargeHigh = new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),

                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink = 0,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            };
            formConfig2s.Add(dischargeHigh);

            BMSFormConfig2 dischargeLow = new BMSFormConfig2()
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
            };
            formConfig2s.Add(dischargeLow);

            // The MOS entry is the only one with the wider 30 to 120 range for all three min/max
            // pairs.
            BMSFormConfig2 mosHigh = new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),

                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120,
            };
            formConfig2s.Add(mosHigh);

            BMSFormConfig2 oilHigh = new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            };
            formConfig2s.Add(oilHigh);

            BMSFormConfig2 oilLow = new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                MinWarnning = -35,
                MaxWarnning = 30,
                CheckMethod = true,
                MinProtect = -35,
                MaxProtect = 30,
                MinProtectRecovery = -35,
                MaxProtectRecovery = 30,
            };
            formConfig2s.Add(oilLow);
            // Entries come back in the order they were added: charge high, charge low, discharge
            // high, discharge low, MOS, ambient high, ambient low.
            return formConfig2s;
        }
        //将状态码装换为一个布尔数组
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result is sized at eight flags per input byte, but only the first 16 are filled
            // below; any later entries stay false.
            bool[] BalanceList = new bool[bytes.Length * 8];

            BitArray BA = new BitArray(bytes);
            // The loop reads 16 bits, so the input needs at least two bytes. BitArray numbers bits
            // least-significant first within each byte, so {0x01, 0x80} yields true at index 0
            // (bit 0 of byte 0) and at index 15 (bit 7 of byte 1).
            for (int i = 0; i < 16; i++)
            {
                BalanceList[i] = BA[i];
            }
            return BalanceList;
        }

        /// <summary>
        /// Sets flags on the shared BMSInstance: an RS232 link at address 1, which data fields are
        /// enabled, which pages and pack-state indicators are shown, and the protocol-setting mode.
        /// It overwrites these fields outright and reads none of them first.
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
            BMSInstance.IndependentVoltage_Enable = true;
            BMSInstance.IndependentCurrent_Enable = true;

            BMSInstance.AllRemainCapacity_Enable = false;

            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = true;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            // The protocol-setting mode gets the fixed value -2, which is assigned here without
            // any calculation.
            BMSInstance.ProtocolSetting.Mode = -2;
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;

            // These PackStates flags switch individual status indicators on or off; each
            // assignment is separate, and their order does not matter.
            BMSInstance.PackStates.ShowACin = true;

            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;

            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;

            BMSInstance.ShowProtocolSetting = true;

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
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;

            // Both protocol lists are emptied at the end, so after this call the instance holds no
            // CAN or RS485 protocol entries.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
        }
    }
}
