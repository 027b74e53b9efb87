/*
 * Supplies the fixed setup for this RS485 device type. It builds a list of seven
 * temperature-threshold form entries, and has a helper that unpacks a byte buffer into per-bit
 * flags. It also has a routine that turns monitoring fields, pages and pack-state indicators on or
 * off on the shared BMSInstance. None of these members calls another. The form list is rebuilt and
 * the flags are rewritten on each call.
 */
using System.Collections;
using System.Collections.ObjectModel;

using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V1051 : RS485Protocal
    {
        /// <summary>
        /// Returns a new collection on each call, in this order: charge high, charge low, discharge
        /// high, discharge low, MOS high, ambient high, ambient low. Titles are looked up by
        /// resource key at call time, so they reflect whatever ResourceManager.Current holds when
        /// called.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            var result = new ObservableCollection<BMSFormConfig2>()
{
                new BMSFormConfig2()
                {
                    // Within each entry the warning, protection and protection-recovery ranges
                    // share the same bounds: 20 to 100 for high-temperature entries, -35 to 30 for
                    // low ones, and 30 to 120 for MOS. Only the four charge and discharge entries
                    // set CheckLink (2, 3, 0, 1), and only the three low-temperature entries set
                    // CheckMethod to true. The rest keep the BMSFormConfig2 defaults.
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    MaxProtect = 100,
                    CheckLink = 2,
                    MinProtectRecovery  = 20,
                    MaxProtectRecovery = 100,
                },
                new BMSFormConfig2()
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    MinProtect = -35,
                    MaxProtect = 30,
                    CheckLink =  3,
                    CheckMethod = true,
                    MinProtectRecovery  = -35,
                    MaxProtectRecovery = 30,
                },

                
                new BMSFormConfig2()
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh") ,
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    CheckLink = 0,
                    MaxProtect = 100,
                    MinProtectRecovery  = 20,
                    MaxProtectRecovery = 100,
                },
                    new BMSFormConfig2()
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    MinProtect = -35,
                    CheckMethod = true,
                    MaxProtect = 30,
                    CheckLink = 1,
                    MinProtectRecovery  = -35,
                    MaxProtectRecovery = 30,
                },
                
                
                new BMSFormConfig2()
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh") ,
                    MinWarnning = 30,
                    MaxWarnning = 120,
                    MinProtect = 30,
                    MaxProtect = 120,
                    MinProtectRecovery  = 30,
                    MaxProtectRecovery = 120,
                },
                new BMSFormConfig2()
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    MaxProtect = 100,
                    MinProtectRecovery  = 20,
                    MaxProtectRecovery = 100,
                },
                new BMSFormConfig2()
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    CheckMethod = true,
                    MinProtect = -35,
                    MaxProtect = 30,
                    MinProtectRecovery  = -35,
                    MaxProtectRecovery = 30,
                },
                
            };
            return result;

        }



        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // Sized for every bit of the input, but only the first 16 positions are filled. Any
            // later positions stay false.
            var result = new bool[bytes.Length * 8];
            // BitArray numbers bits from the least significant bit of bytes[0] upward, so {0x05,
            // 0x80} yields true at indexes 0, 2 and 15.
            var bits = new BitArray(bytes);//由bytes[] 转换为bits[]
            // The fixed bound of 16 means the input needs at least two bytes. A shorter array
            // makes the BitArray indexer throw ArgumentOutOfRangeException.
            for (int i = 0; i < 16; i++)
            {
                result[i] = bits[i];//bits的数据放入bit[]中
            }
            return result;
        }
        /// <summary>
        /// 初始化监控数据
        /// </summary>
        public override void InitMonitoringData()
        {
            // Each call overwrites these flags on the shared BMSInstance with this protocol's
            // fixed choices. The link is not the 232 kind. Total voltage, current, SOC, SOH, cycle
            // and capacity readouts are enabled, while load current, independent readings and
            // aggregated totals are disabled.
            BMSInstance.Is232Link = false;
            BMSInstance.IsTN = true;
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

            // Page visibility: the export, history, time, parallel, parameter and system setting
            // pages are shown, and the internal version is hidden.
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;
            // Pack-state indicators for this device. The reversed-connection, static balance,
            // communication and fire-extinguisher indicators stay hidden.
            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.PackStates.ShowChargeMOSState = true;//充电
            BMSInstance.PackStates.ShowSoldershts = false;//电池是否反接
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;//限流点信号
            BMSInstance.PackStates.ShowStaticBalance = false;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;

            // Switch controls in the pack-state view: the heater switch is hidden, while the LED,
            // beep, limit and forced-sleep switches are shown.
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;

            BMSInstance.ShowSignalTest = true;
            BMSInstance.ShowAlarmRec = false;

            BMSInstance.ProtocolSetting.Mode = -1;
            BMSInstance.ShowProtocolSetting = false;

        }
    }
}
