/*
 * Supplies this RS485 protocol's device-specific settings: a fixed list of temperature warning and
 * protection rows for the parameter form, a helper that turns a balance-status payload into
 * per-bit flags, and a routine that sets the BMSInstance capability and display flags to what this
 * protocol supports. GenFormSetting2 builds a new collection with new entries on every call, so
 * changing a returned list does not affect later calls. InitMonitoringData only writes constants
 * and reads nothing, so calling it again gives the same state.
 */
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Abstract;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO.Ports;
using GalaSoft.MvvmLight.Messaging;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_RS485_BP_DORDAREL_V01 : RS485Protocal
    {
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // Each row uses one range for warning, protection and recovery alike: 20..100 for the
            // charge, discharge and ambient high rows, -35..30 for the low rows, and 30..120 for
            // the MOS row. Only the four charge and discharge rows set CheckLink, and their values
            // 2, 3, 0, 1 each equal the list position of the row with the same high or low kind in
            // the other direction, so reordering the rows changes which rows those numbers line up
            // with.
            ObservableCollection<BMSFormConfig2> Form_Warnning_Protection = new ObservableCollection<BMSFormConfig2>()
            {
                new BMSFormConfig2
                {
                    // Titles are looked up from the string resources when the list is built, so
                    // each call reflects the resources current at that moment.
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    MaxProtect = 100,
                    CheckLink = 2,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100
                },
                new BMSFormConfig2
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
                },
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    CheckLink = 0,
                    MaxProtect = 100,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100
                },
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
                    MaxProtectRecovery = 30
                },
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                    MinWarnning = 30,
                    MaxWarnning = 120,
                    MinProtect = 30,
                    MaxProtect = 120,
                    MinProtectRecovery = 30,
                    MaxProtectRecovery = 120
                },
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                    MinWarnning = 20,
                    MaxWarnning = 100,
                    MinProtect = 20,
                    MaxProtect = 100,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100
                },
                new BMSFormConfig2
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    CheckMethod = true,
                    MinProtect = -35,
                    MaxProtect = 30,
                    MinProtectRecovery = -35,
                    MaxProtectRecovery = 30
                },
            };
            return Form_Warnning_Protection;
        }

        /// <summary>
        /// 平衡状态指令转BOOL数组
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The array gets eight entries per input byte, but only the first 16 are filled, so
            // for input longer than two bytes the remaining entries stay false.
            bool[] bs1 = new bool[bytes.Length * 8];
            BitArray temp = new BitArray(bytes);
            // BitArray reads each byte from its lowest bit upward, so for bytes {0x05, 0x80} the
            // result is true at positions 0, 2 and 15 and false at the other 13 of the first 16.
            // With fewer than two bytes the BitArray holds fewer than 16 bits and its indexer
            // throws ArgumentOutOfRangeException.
            for (int i = 0; i < 16; i++)
            {
                bs1[i] = temp[i];
            }
            return bs1;
        }

        public override void InitMonitoringData()
        {
            // Every flag in this method is overwritten with a constant, so values left by an
            // earlier initialisation do not carry over for any of these members.
            BMSInstance.Is232Link = false;
            BMSInstance.IsTN = false;

            #region 参数可用性
            // Cell-level readings such as total voltage, current, SOC, SOH, cycles and capacities
            // are enabled, while load current, independent values, aggregate capacities, system
            // lock and energy totals are disabled.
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
            #endregion

            #region 控制开关
            // In the pack states, the charge and discharge MOS, heater, limit, full-charge and
            // AC-in indicators are shown together with the LED, beep, limit and forced-sleep
            // switches; the solder, static balance, communication, voltage-difference,
            // fire-extinguisher and heater-switch items are hidden.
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
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            #endregion

            #region 调试设置
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            #endregion

            #region
            // The protocol setting page is hidden in the same step that writes -1 to Mode.
            BMSInstance.ProtocolSetting.Mode = -1;
            BMSInstance.ShowProtocolSetting = false;
            #endregion
        }
    }
}
