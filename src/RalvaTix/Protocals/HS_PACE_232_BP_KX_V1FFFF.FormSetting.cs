/*
 * Sets up this RS232 protocol class for the monitoring screens. GenFormSetting2 builds the
 * parameter form's seven temperature rows with fixed limits. BalancedStatus2Array unpacks
 * balance-status bytes into one flag per bit. InitMonitoringData writes BMSInstance's address,
 * link type and visibility flags. Neither GenFormSetting2 nor InitMonitoringData reads any input,
 * so repeated calls build the same rows and rewrite the same flags.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_KX_V1FFFF:RS232Protocal
    {
        /// <summary>
        /// Builds a new collection on every call, and each title is looked up from
        /// ResourceManager.Current at that moment. Within each row, the warning, protection and
        /// recovery values share one lower and upper bound, so the form offers the same range for
        /// all three.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> setting = new ObservableCollection<BMSFormConfig2>();
            // The high-temperature rows for charge, discharge and ambient use 20 to 100. The
            // CheckLink values point between rows both ways: row 0 holds 2 and row 2 holds 0,
            // while row 1 holds 3 and row 3 holds 1.
            BMSFormConfig2 item0 = new BMSFormConfig2();//充电高温
            item0.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            item0.MinWarnning = 20;
            item0.MaxWarnning = 100;
            item0.MinProtect = 20;
            item0.CheckLink = 2;
            item0.MaxProtect = 100;
            item0.MinProtectRecovery = 20;
            item0.MaxProtectRecovery = 100;
            setting.Add(item0);

            BMSFormConfig2 item1 = new BMSFormConfig2();//充电低温
            item1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            item1.MinWarnning = -35;
            item1.MaxWarnning = 30;
            item1.MinProtect = -35;
            item1.CheckLink = 3;
            item1.MaxProtect = 30;
            // CheckMethod is set true only on the three low-temperature rows (1, 3 and 6). The
            // high rows leave it at its default.
            item1.CheckMethod = true;
            item1.MinProtectRecovery = -35;
            item1.MaxProtectRecovery = 30;
            setting.Add(item1);

            BMSFormConfig2 item2 = new BMSFormConfig2();//放电高温
            item2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            item2.MinWarnning = 20;
            item2.MaxWarnning = 100;
            item2.MinProtect = 20;
            item2.CheckLink = 0;
            item2.MaxProtect = 100;
            item2.MinProtectRecovery = 20;
            item2.MaxProtectRecovery = 100;
            setting.Add(item2);

            BMSFormConfig2 item3 = new BMSFormConfig2();//放电低温
            item3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            item3.MinWarnning = -35;
            item3.MaxWarnning = 30;
            item3.MinProtect = -35;
            item3.CheckMethod = true;
            item3.MaxProtect = 30;
            item3.CheckLink = 1;
            item3.MinProtectRecovery = -35;
            item3.MaxProtectRecovery = 30;
            setting.Add(item3);

            // The MOS row has the widest range, 30 to 120. Like the two ambient rows after it, it
            // sets no CheckLink.
            BMSFormConfig2 item4 = new BMSFormConfig2();//Mos高温
            item4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            item4.MinWarnning = 30;
            item4.MaxWarnning = 120;
            item4.MinProtect = 30;
            item4.MaxProtect = 120;
            item4.MinProtectRecovery = 30;
            item4.MaxProtectRecovery = 120;
            setting.Add(item4);

            BMSFormConfig2 item5 = new BMSFormConfig2();//环境高温
            item5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            item5.MinWarnning = 20;
            item5.MaxWarnning = 100;
            item5.MinProtect = 20;
            item5.MaxProtect = 100;
            item5.MinProtectRecovery = 20;
            item5.MaxProtectRecovery = 100;
            setting.Add(item5);

            // The ambient low row uses the same -35 to 30 range as the charge and discharge low
            // rows. It is added last, so it sits at index 6 of the returned collection.
            BMSFormConfig2 item6 = new BMSFormConfig2();//环境低温
            item6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            item6.MinWarnning= -35;
            item6.MaxWarnning = 30;
            item6.CheckMethod = true;
            item6.MinProtect = -35;
            item6.MaxProtect = 30;
            item6.MinProtectRecovery = -35;
            item6.MaxProtectRecovery = 30;
            setting.Add(item6);
            return setting;
        }
        /// <summary>
        /// Sizes the result at eight flags per input byte, but only the first 16 are filled from
        /// the bits. BitArray numbers bits from the least significant bit of bytes[0] upward. For
        /// example, {0x01, 0x80} gives states[0] = true and states[15] = true.
        /// </summary>
        bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] states = new bool[bytes.Length * 8];
            System.Collections.BitArray bits = new System.Collections.BitArray(bytes);
            // The loop is fixed at 16 bits, so the input needs at least two bytes, or bits[fi]
            // throws. Any flags past index 15 stay false.
            for (int fi = 0; fi < 16; fi++)
            {
                states[fi] = bits[fi];
            }
            return states;
        }
        /// <summary>
        /// Points the instance at address 0x1 over the 232 link and turns each value, page and
        /// pack-state display on or off for this protocol. Every flag is assigned explicitly, so
        /// values left by an earlier protocol setup are overwritten rather than kept.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 0x1;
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
            BMSInstance.SystemLock_Enable = true;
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
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowCommLock = false;

            // The switch rows follow the same pattern: only the LED alarm, beep alarm, limit and
            // forced-sleep switches are shown, and the heater switch is hidden.
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = true;

            // Both protocol lists are emptied, so no CAN or RS485 choices remain from earlier
            // setup. Mode is then set to -2.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
            BMSInstance.ProtocolSetting.Mode = -2;
        }
    }
}
