/*
 * Supplies the HS_PACE_232_ZT_V1 protocol's settings-form layout and its startup display state.
 * GenFormSetting2 builds seven threshold rows, each using one shared range for its warning,
 * protection and recovery limits. InitMonitoringData writes a fixed set of link, enable and
 * visibility flags onto the shared BMSInstance and empties its CAN and RS485 protocol lists.
 * BalancedStatus2Array unpacks raw bytes into a flag array, starting from the lowest bit of the
 * first byte.
 */
using Aspose.Cells;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// ZT-VER1.0 通讯协议解析
    /// </summary>
    public partial class HS_PACE_232_ZT_V1 : RS232Protocal
    {
        /// <summary>
        /// Builds a new collection on every call, so a caller that edits the rows does not change
        /// later results. Titles are fetched through ResourceManager.Current at build time, so they
        /// follow whatever resource set is active then.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            var data = new ObservableCollection<BMSFormConfig2>();
            // Each row uses the same bounds for all three limit pairs; here that is 20 to 100. The
            // four charge and discharge rows carry distinct CheckLink values (2, 3, 0, 1), while
            // the MOS and ambient rows leave it at its default.
            data.Add(new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                CheckLink = 2,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            });
            // The low-limit rows, including the discharge-low and ambient-low ones below, set
            // CheckMethod to true and share the range -35 to 30.
            data.Add(new BMSFormConfig2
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

            data.Add(new BMSFormConfig2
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

            data.Add(new BMSFormConfig2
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

            // The MOS row is the only one with the range 30 to 120.
            data.Add(new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120,
            });
            data.Add(new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            });
            data.Add(new BMSFormConfig2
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
            return data;
        }

        /// <summary>
        /// The result holds eight entries per input byte, but only the first 16 are filled from
        /// bits, so any entries past index 15 stay false.
        /// </summary>
        bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] array = new bool[bytes.Length * 8];
            BitArray bit = new BitArray(bytes);
            // The input needs at least two bytes, because with fewer the BitArray holds under 16
            // bits and its indexer throws ArgumentOutOfRangeException. BitArray numbers bits from
            // the low bit of bytes[0] upward, so the input {0x01, 0x80} sets array[0] and
            // array[15] to true.
            for (int i = 0; i < 16; i++)
            {
                array[i] = (bool)bit[i];
            }
            return array;
        }

        /// <summary>
        /// Each flag is assigned outright, replacing whatever value the shared BMSInstance held
        /// before this call.
        /// </summary>
        public override void InitMonitoringData()
        {
            // Selects the RS232 link at address 1.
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
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = true;
            BMSInstance.TotalAH_Enable = true;
            BMSInstance.ProtocolSetting.Mode = -2;
            // These switches control page and settings visibility; the signal-test and
            // alarm-record views further down are turned off.
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = true;
            // The PackStates flags decide which status indicators and switches are shown for this
            // protocol.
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
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = true;
            // Emptying both lists leaves no CAN or RS485 protocol entries available after this
            // call.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
        }
    }
}
