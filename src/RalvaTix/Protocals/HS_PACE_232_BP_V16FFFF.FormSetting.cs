/*
 * Supplies this RS232 protocol's threshold setting forms, a byte-to-bit-flag helper and the
 * starting display flags for the monitoring screens. GenFormSetting2 returns seven BMSFormConfig2
 * entries, each titled from the resource manager and bounded by minimum and maximum limits for the
 * warning, protection and recovery values. InitMonitoringData writes directly to the shared
 * BMSInstance, switching data fields, pages and pack-state indicators on or off and emptying its
 * CAN and RS485 protocol lists. Neither public method reads existing state, so repeated calls give
 * the same result.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V16FFFF : RS232Protocal
    {
        /// <summary>
        /// Builds a fresh collection on each call, so callers never share entries between calls.
        /// The first four forms carry CheckLink values 2, 3, 0 and 1, and the last three leave
        /// CheckLink at the BMSFormConfig2 default.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> ConfigForms = new ObservableCollection<BMSFormConfig2>();
            // Charge high temperature: warning, protection and recovery are all bounded to 20
            // through 100.
            BMSFormConfig2 ConfigForm1 = new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink = 2,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            };
            ConfigForms.Add(ConfigForm1);
            // Charge low temperature: every pair is bounded to -35 through 30. CheckMethod is true
            // here, as it is on the other two low-temperature forms, discharge low and ambient
            // low.
            BMSFormConfig2 ConfigForm2 = new BMSFormConfig2()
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
            ConfigForms.Add(ConfigForm2);
            // Discharge high has the same 20 to 100 bounds as charge high, differing only in title
            // and CheckLink.
            BMSFormConfig2 ConfigForm3 = new BMSFormConfig2()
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
            ConfigForms.Add(ConfigForm3);
            BMSFormConfig2 ConfigForm4 = new BMSFormConfig2()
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
            ConfigForms.Add(ConfigForm4);
            // MOS high uses a wider 30 to 120 range and sets neither CheckLink nor CheckMethod.
            BMSFormConfig2 ConfigForm5 = new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120,
            };
            ConfigForms.Add(ConfigForm5);
            // Ambient high reuses the 20 to 100 bounds without any CheckLink.
            BMSFormConfig2 ConfigForm6 = new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            };
            ConfigForms.Add(ConfigForm6);
            BMSFormConfig2 ConfigForm7 = new BMSFormConfig2()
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
            ConfigForms.Add(ConfigForm7);
            // Entries keep their Add order: charge high, charge low, discharge high, discharge
            // low, MOS high, ambient high, ambient low.
            return ConfigForms;
        }
        /// <summary>
        /// Returns an array of bytes.Length * 8 flags but fills only the first 16. Any flags after
        /// those stay false. The input must be non-null and hold at least two bytes, or reading
        /// BitArray indexes 0 to 15 throws.
        /// </summary>
        bool[] BalancedStatus2Array(Byte[] bytes)
        {
            bool[] bits = new bool[bytes.Length * 8];

            BitArray Array = new BitArray(bytes);
            // BitArray numbers bits from the least significant bit of each byte in turn. For
            // example, bytes {0x05, 0x80} set bits[0], bits[2] and bits[15], and every other flag
            // is false.
            for (int i = 0; i < 16; i++)
            {
                bits[i] = Array[i];
            }
            return bits;
        }
        /// <summary>
        /// Configures the shared BMSInstance for an RS232 link at address 1, turning on total
        /// voltage, current, SOH, SOC, cycles and capacity readings. Per-pack independent values,
        /// totals and system lock stay off.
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
            // Page switching and the export, history, time, parallel, parameter and system setting
            // pages are shown, while the internal version stays hidden.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;
            // These PackStates flags pick which pack status indicators and switches the monitoring
            // view displays.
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
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = true;
            // Both protocol lists are emptied so no CAN or RS485 choices stay offered with this
            // RS232 protocol.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
            BMSInstance.ProtocolSetting.Mode = -2;
        }
    }
}
