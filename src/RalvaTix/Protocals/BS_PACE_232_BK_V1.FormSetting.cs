/*
 * Supplies settings for this RS-232 protocol. One method builds the temperature threshold rows
 * shown on the parameter form, each with bounds for its warning, protection and recovery values.
 * Another sets flags on the shared BMSInstance that decide which readings, pages and pack-state
 * indicators the monitoring view shows. A private helper unpacks a balance-status byte array into
 * booleans. Within this file, InitMonitoringData is the only method that touches BMSInstance; the
 * other two work only on their own local objects.
 */
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_232_BK_V1 : Abstract.RS232Protocal
    {
        /// <summary>
        /// Builds a new collection on each call, so a caller can edit the rows without changing
        /// what later calls return. Each row uses the same low and high bound for its warning,
        /// protect and recovery fields; the charge-high row, for example, allows 20 to 100 for all
        /// three.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> ProtectSettings = new ObservableCollection<BMSFormConfig2>();
            // Only the four charge and discharge rows set CheckLink, to 2, 3, 0 and 1 in the order
            // they are added; the MOS and ambient rows leave it unassigned.
            ProtectSettings.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                CheckLink = 2,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            });

            // CheckMethod is set to true only on the three low-temperature rows, whose ranges run
            // from -35 to 30 and so go below zero.
            ProtectSettings.Add(new BMSFormConfig2()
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

            ProtectSettings.Add(new BMSFormConfig2()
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

            ProtectSettings.Add(new BMSFormConfig2()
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

            // The MOS row has the widest range, 30 to 120, and sets neither CheckLink nor
            // CheckMethod.
            ProtectSettings.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120,
            });

            ProtectSettings.Add(new BMSFormConfig2()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            });

            ProtectSettings.Add(new BMSFormConfig2()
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

            return ProtectSettings;
        }
        /// <summary>
        /// Converts bytes into one bool per bit using BitArray, which numbers bits from the least
        /// significant bit of the first byte upward; for bytes {0x01, 0x80}, entries 0 and 15
        /// become true.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The array has room for every bit, but the loop below copies only the first 16, so
            // any entries past index 15 stay false.
            bool[] Status = new bool[bytes.Length * 8];

            System.Collections.BitArray ba = new System.Collections.BitArray(bytes);

            // The loop always reads 16 bits, so the input must hold at least two bytes, or the
            // BitArray indexer throws ArgumentOutOfRangeException.
            for (int i = 0; i < 16; i++)
            {
                Status[i] = ba[i];
            }
            return Status;
        }
        /// <summary>
        /// Makes only property assignments on BMSInstance and its PackStates and ProtocolSetting
        /// members; together they fix which fields and pages the monitoring view enables for this
        /// protocol.
        /// </summary>
        public override void InitMonitoringData()
        {
            this.BMSInstance.Is232Link = true;

            // The address is fixed at 1 here rather than taken from any input.
            this.BMSInstance.Adr = 1;
            this.BMSInstance.IsTN = false;

            //selectV
            this.BMSInstance.LoadCurrent_Enable = false;
            // The readings enabled in this block are pack values such as total voltage, current,
            // SOH, SOC, cycles and capacities. The block after it turns off the Independent,
            // All-capacity, system lock and total kWh and Ah fields.
            this.BMSInstance.AllVoltage_Enable = true;
            this.BMSInstance.SelectCurrent_Enable = true;
            this.BMSInstance.SelectSOH_Enable = true;
            this.BMSInstance.SelectSOC_Enable = true;
            this.BMSInstance.Cycles_Enable = true;
            this.BMSInstance.RemainingCapacity_Enable = true;
            this.BMSInstance.FullCapacity_Enable = true;

            this.BMSInstance.IndependentVoltage_Enable = false;
            this.BMSInstance.IndependentCurrent_Enable = false;
            this.BMSInstance.AllRemainCapacity_Enable = false;
            this.BMSInstance.AllFullCapacity_Enable = false;
            this.BMSInstance.SystemLock_Enable = false;
            this.BMSInstance.TotalKWH_Enable = false;
            this.BMSInstance.TotalAH_Enable = false;

            this.BMSInstance.SwitchPage = true;
            this.BMSInstance.ShowExportPage = true;
            this.BMSInstance.ShowHistoryPage = true;
            this.BMSInstance.ShowTimeSetting = true;
            this.BMSInstance.ShowParallerPage = true;
            this.BMSInstance.ShowParaSettingPage = true;
            this.BMSInstance.ShowSysSettingPage = true;

            this.BMSInstance.ShowInternalVersion = false;

            // Each pack-state indicator is set on its own line; those set to false here, such as
            // static balance and heater switch, are hidden for this protocol.
            this.BMSInstance.PackStates.ShowACin = true;
            this.BMSInstance.PackStates.ShowChargeMOSState = true;
            this.BMSInstance.PackStates.ShowSoldershts = false;
            this.BMSInstance.PackStates.ShowDisChargeMOSState = true;
            this.BMSInstance.PackStates.ShowfullyCharge = true;
            this.BMSInstance.PackStates.Showheater = true;
            this.BMSInstance.PackStates.ShowLimit = true;
            this.BMSInstance.PackStates.ShowStaticBalance = false;
            this.BMSInstance.PackStates.ShownomalChargeCurrent = true;
            this.BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            this.BMSInstance.PackStates.ShowCommCHG = false;
            this.BMSInstance.PackStates.ShowVolDiffCHG = false;
            this.BMSInstance.PackStates.ShowFireEx = false;
            this.BMSInstance.PackStates.ShowheaterSwitch = false;
            this.BMSInstance.PackStates.ShowCommLock = false;
            this.BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            this.BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            this.BMSInstance.PackStates.ShowLimitSwitch = true;
            this.BMSInstance.PackStates.ShowForcedSleep = true;

            this.BMSInstance.ShowSignalTest = false;
            this.BMSInstance.ShowProtocolSetting = false;
            // Mode is set to -1 in the same step that hides the protocol setting page.
            this.BMSInstance.ProtocolSetting.Mode = -1;
            this.BMSInstance.ShowAlarmRec = true;
        }
    }
}
