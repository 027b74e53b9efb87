/*
 * Supplies this RS232 protocol's parameter-form layout and its initial monitoring setup.
 * GenFormSetting2 builds a new collection of seven threshold entries, each with a localized title
 * and matching minimum and maximum bounds for warning, protection and protection-recovery values.
 * InitMonitoringData writes connection settings, feature enable flags and page and pack-state
 * visibility flags onto the shared BMSInstance, then empties its CAN and RS485 protocol lists.
 * BalancedStatus2Array is a private helper that unpacks raw bytes into one bool per bit.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V22 : RS232Protocal
    {
        #region override public function
        /// <summary>
        /// Each call creates new objects, so a caller may edit the returned collection without
        /// affecting later calls. Within every entry the warning, protect and recovery ranges share
        /// the same bounds, for example -35 to 30 for the low-temperature entries and 30 to 120 for
        /// the MOS entry.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // Only the four charge and discharge entries set CheckLink, to 2, 3, 0 and 1 in that
            // order; the MOS and ambient entries keep the property's default. CheckMethod is set
            // to true only on the three low-temperature entries.
            return new ObservableCollection<BMSFormConfig2>
            {
                new BMSFormConfig2 {
                    // Titles are looked up through ResourceManager.Current when the method runs,
                    // so they follow whichever resources are current at that moment.
                    Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh"),
                    MinWarnning = 20,
                    MaxWarnning = 100 ,
                    MinProtect = 20,
                    MaxProtect = 100,
                    CheckLink = 2,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100
                },
                new BMSFormConfig2
                {
                    Title =ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    MinProtect = -35,
                    CheckLink = 3,
                    MaxProtect = 30,
                    CheckMethod = true,
                    MinProtectRecovery = -35,
                    MaxProtectRecovery = 30
                },
                new BMSFormConfig2
                {
                    Title =ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh"),
                    MinWarnning = 20,
                    MaxWarnning = 100 ,
                    MinProtect = 20,
                    CheckLink = 0,
                    MaxProtect = 100,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100
                },
                 new BMSFormConfig2
                {
                    Title =ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow"),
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
                    Title =ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh"),
                    MinWarnning = 30,
                    MaxWarnning = 120 ,
                    MinProtect = 30,
                    MaxProtect = 120,
                    MinProtectRecovery = 30,
                    MaxProtectRecovery = 120
                },
                  new BMSFormConfig2
                {
                    Title =ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature"),
                    MinWarnning = 20,
                    MaxWarnning = 100 ,
                    MinProtect = 20,
                    MaxProtect = 100,
                    MinProtectRecovery = 20,
                    MaxProtectRecovery = 100
                },
                  new BMSFormConfig2
                {
                    Title =ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature"),
                    MinWarnning = -35,
                    MaxWarnning = 30,
                    CheckMethod = true ,
                    MinProtect = -35,
                    MaxProtect = 30,
                    MinProtectRecovery = -35,
                    MaxProtectRecovery = 30
                }
            };
        }
        #endregion


        /// <summary>
        /// Turns packed status bytes into one bool per bit, using BitArray's order where bit i
        /// comes from bit i % 8 of bytes[i / 8], least significant bit first. For example, bytes
        /// {0x01, 0x80} give ret[0] and ret[15] true and the other entries false.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result is sized for every input bit, so three bytes give 24 entries even though
            // only the first 16 are filled.
            bool[] ret = new bool[bytes.Length * 8];
            BitArray allbits = new BitArray(bytes);

            // The loop reads a fixed 16 bits, so the input needs at least two bytes; any entries
            // past index 15 stay false.
            for (int i = 0; i < 16; i++)
            {
                ret[i] = allbits[i];
            }
            return ret;
        }


        /// <summary>
        /// Only assigns values and reads nothing, so calling it again puts the same fixed settings
        /// back onto BMSInstance, including address 1 and the RS232 link flag.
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
            BMSInstance.ProtocolSetting.Mode = -2;


           
            //按参数设置页面控制TAB的显示与隐藏    
            //PackStates
            BMSInstance.SwitchPage = true;
            // These flags decide which pages and settings sections the shared instance exposes for
            // this protocol; all of the listed pages are turned on here.
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = true;
            // Chooses which pack status items are shown: MOS states, limit, heater, charge and
            // discharge current and the LED, beep and limit switches are on, while static balance,
            // fire extinguisher and the communication and voltage-difference items are off.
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

         
            // Clearing both collections leaves no CAN or RS485 protocol entries on the instance
            // once this RS232 protocol has set it up.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
        }
    }
}
