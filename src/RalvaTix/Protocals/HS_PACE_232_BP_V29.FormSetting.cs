/*
 * Supplies this RS232 protocol's parameter-form limits and its monitoring setup on the shared
 * BMSInstance state. GenFormSetting2 builds an ordered list of localized temperature parameter
 * rows, each holding minimum and maximum bounds for warning, protection and protection-recovery
 * values. InitMonitoringData writes feature, page and pack-state switches onto BMSInstance and
 * empties its CAN and RS485 protocol lists. A private helper unpacks status bytes into per-bit
 * flags. The two public methods share no state with each other and can be called in either order.
 */
using RalvaTix.Model.Setting;
using RalvaTix.Model;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO.Ports;
using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V29 : RS232Protocal
    {
        /// <summary>
        /// Builds a new collection on every call, so a caller can edit it without affecting later
        /// calls. Row order is fixed: charge high, charge low, discharge high, discharge low, MOS
        /// high, ambient high, ambient low.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> result = new ObservableCollection<BMSFormConfig2>();

            // Within each row the warning, protection and recovery ranges are identical, here 20
            // to 100. The CheckLink values in the first four rows equal the list position of the
            // opposite row: 0 and 2 point at each other, as do 1 and 3. Reordering these Add calls
            // changes which row each value matches.
            BMSFormConfig2 ChargeHigh = new BMSFormConfig2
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
            result.Add(ChargeHigh);

            // Low rows allow bounds down to -35 and set CheckMethod to true, which the high rows
            // leave at its default.
            BMSFormConfig2 ChargeLow = new BMSFormConfig2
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
            result.Add(ChargeLow);
            BMSFormConfig2 DisChargeHigh = new BMSFormConfig2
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
            result.Add(DisChargeHigh);
            BMSFormConfig2 DisChargeLow = new BMSFormConfig2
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
            result.Add(DisChargeLow);

            // The MOS and ambient rows set no CheckLink, so they keep the property's default
            // value.
            BMSFormConfig2 MosHigh = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                MinWarnning = 30,
                MaxWarnning = 120,
                MinProtect = 30,
                MaxProtect = 120,
                MinProtectRecovery = 30,
                MaxProtectRecovery = 120,
            };
            result.Add(MosHigh);

            BMSFormConfig2 AmbientHigh = new BMSFormConfig2
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                MinWarnning = 20,
                MaxWarnning = 100,
                MinProtect = 20,
                MaxProtect = 100,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 100,
            };
            result.Add(AmbientHigh);


            // Like the other low rows, ambient low sets CheckMethod but, unlike the charge and
            // discharge rows, it has no CheckLink.
            BMSFormConfig2 AmbientLow = new BMSFormConfig2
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
            result.Add(AmbientLow);
            return result;
        }

        /// <summary>
        /// Unpacks bytes into bools with one entry per bit. The result is sized at eight entries
        /// per input byte.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] array = new bool[bytes.Length * 8];
            BitArray ba = new BitArray(bytes);
            // Only the first 16 bits are copied, and any entries past index 15 stay false.
            // BitArray numbers bits least significant first within each byte, so the bytes {0x01,
            // 0x80} set array[0] and array[15] to true.
            for (int i = 0; i < 16; i++)
            {
                array[i] = ba[i];
            }
            return array;
        }

        /// <summary>
        /// Marks the link as RS232 at address 1 and sets IsTN to false. It turns on most readings
        /// but leaves load current and the total kWh and Ah counters off. It also chooses which
        /// pages and pack-state indicators the monitor shows.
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
            BMSInstance.SystemLock_Enable = true;
            BMSInstance.AllRemainCapacity_Enable = true;
            BMSInstance.AllFullCapacity_Enable = true;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            #region "协议设置参数"
            // Mode is written with this exact value, and page switching is turned on in the same
            // block.
            BMSInstance.ProtocolSetting.Mode = -2;
            BMSInstance.SwitchPage = true;
            #endregion
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;

            BMSInstance.PackStates.ShowACin = true;

            BMSInstance.ShowProtocolSetting = true;
            BMSInstance.ShowInternalVersion = true;

            // Pack-state indicators: the MOS, full-charge, heater, limit and normal-current states
            // are shown, while the solder and static-balance states are hidden.
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = false;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;

            // Module-state indicators (communication lock, communication charge,
            // voltage-difference charge and fire extinguisher) are all hidden for this protocol.
            BMSInstance.PackStates.ShowCommLock = false;       //模块状态
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;

            // Among the output switch signals, the heater switch is hidden and the LED alarm, beep
            // alarm, limit and forced-sleep switches are shown.
            BMSInstance.PackStates.ShowheaterSwitch = false;        //结果开关信号
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;

            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;

            #region CAN协议参数
            // This removes any entries already in the list. Nothing is added back, so this
            // protocol ends with no CAN protocol choices.
            BMSInstance.CanProtocols.Clear();


            #endregion

            #region RS485协议参数
            // This empties the RS485 list the same way, leaving no RS485 protocol choices.
            BMSInstance.RS485Protocols.Clear();

            #endregion
        }
    }
}
