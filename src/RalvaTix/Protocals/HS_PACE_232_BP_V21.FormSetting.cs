/*
 * Supplies the RS232 protocol's setup for the user interface. GenFormSetting2 returns a fixed list
 * of seven temperature-threshold rows for the parameter form. BalancedStatus2Array unpacks a byte
 * array into per-bit flags. InitMonitoringData writes display and feature flags onto the shared
 * BMSInstance. The two overrides read no input, so each call produces or writes the same values,
 * and InitMonitoringData ends by emptying the CAN and RS485 protocol lists on BMSInstance.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using log4net;
using RalvaTix.Model.Setting;
using System.Windows;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// ¶À¸Ð¼Ò232ÐÐÒµÐ­Òé
    /// </summary>
    public partial class HS_PACE_232_BP_V21 : RS232Protocal
    {
        /// <summary>
        /// ²¹³äÿĞĞ²ÎÊıÉèÖÃ2
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // Rows are added in this order: charge high, charge low, discharge high, discharge
            // low, MOS high, ambient high, ambient low. The numeric suffixes on the locals don't
            // follow that order, so go by the Add calls when reordering.
            ObservableCollection<BMSFormConfig2> rst = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 bmsFormConfig2_5 = new BMSFormConfig2();
            bmsFormConfig2_5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            // Within each row, the warning, protection and recovery bounds share one range.
            // High-temperature rows use 20 to 100 and low-temperature rows use -35 to 30.
            bmsFormConfig2_5.MinWarnning = 20;
            bmsFormConfig2_5.MaxWarnning = 100;
            bmsFormConfig2_5.MinProtect = 20;
            bmsFormConfig2_5.MaxProtect = 100;
            // Only the four charge and discharge rows set CheckLink, each to a distinct value from
            // 0x00 to 0x03. The MOS and ambient rows keep the BMSFormConfig2 default.
            bmsFormConfig2_5.CheckLink = 0x02;
            bmsFormConfig2_5.MinProtectRecovery = 20;
            bmsFormConfig2_5.MaxProtectRecovery = 100;
            rst.Add(bmsFormConfig2_5);

            BMSFormConfig2 bmsFormConfig2_6 = new BMSFormConfig2();
            bmsFormConfig2_6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            bmsFormConfig2_6.MinWarnning = -35;
            bmsFormConfig2_6.MaxWarnning = 30;
            bmsFormConfig2_6.MinProtect = -35;
            bmsFormConfig2_6.CheckLink = 0x03;
            bmsFormConfig2_6.MaxProtect = 30;
            // CheckMethod is set true only on the three low-temperature rows (charge low,
            // discharge low, ambient low). The other rows leave it at its default.
            bmsFormConfig2_6.CheckMethod = true;
            bmsFormConfig2_6.MinProtectRecovery = -35;
            bmsFormConfig2_6.MaxProtectRecovery = 30;
            rst.Add(bmsFormConfig2_6);

            BMSFormConfig2 bmsFormConfig2_7 = new BMSFormConfig2();
            bmsFormConfig2_7.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            bmsFormConfig2_7.MinWarnning = 20;
            bmsFormConfig2_7.MaxWarnning = 100;
            bmsFormConfig2_7.MinProtect = 20;
            bmsFormConfig2_7.CheckLink = 0x00;
            bmsFormConfig2_7.MaxProtect = 100;
            bmsFormConfig2_7.MinProtectRecovery = 20;
            bmsFormConfig2_7.MaxProtectRecovery = 100;
            rst.Add(bmsFormConfig2_7);

            BMSFormConfig2 bmsFormConfig2_8 = new BMSFormConfig2();
            bmsFormConfig2_8.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            bmsFormConfig2_8.MinWarnning = -35;
            bmsFormConfig2_8.MaxWarnning = 30;
            bmsFormConfig2_8.MinProtect = -35;
            bmsFormConfig2_8.CheckMethod = true;
            bmsFormConfig2_8.MaxProtect = 30;
            bmsFormConfig2_8.CheckLink = 0x01;
            bmsFormConfig2_8.MinProtectRecovery = -35;
            bmsFormConfig2_8.MaxProtectRecovery = 30;
            rst.Add(bmsFormConfig2_8);


            BMSFormConfig2 bmsFormConfig2_12 = new BMSFormConfig2();
            bmsFormConfig2_12.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            // The MOS row uses a wider 30 to 120 range and sets no CheckLink.
            bmsFormConfig2_12.MinWarnning = 30;
            bmsFormConfig2_12.MaxWarnning = 120;
            bmsFormConfig2_12.MinProtect = 30;
            bmsFormConfig2_12.MaxProtect = 120;
           
            bmsFormConfig2_12.MinProtectRecovery = 30;
            bmsFormConfig2_12.MaxProtectRecovery = 120;
            rst.Add(bmsFormConfig2_12);



            BMSFormConfig2 bmsFormConfig2_9 = new BMSFormConfig2();
            bmsFormConfig2_9.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            bmsFormConfig2_9.MinWarnning = 20;
            bmsFormConfig2_9.MaxWarnning = 100;
            bmsFormConfig2_9.MinProtect = 20;
            bmsFormConfig2_9.MaxProtect = 100;
            bmsFormConfig2_9.MinProtectRecovery = 20;
            bmsFormConfig2_9.MaxProtectRecovery = 100;
            rst.Add(bmsFormConfig2_9);

            BMSFormConfig2 bmsFormConfig2_10 = new BMSFormConfig2();
            bmsFormConfig2_10.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            bmsFormConfig2_10.MinWarnning = -35;
            bmsFormConfig2_10.MaxWarnning = 30;
            bmsFormConfig2_10.CheckMethod = true;
            bmsFormConfig2_10.MinProtect = -35;
            bmsFormConfig2_10.MaxProtect = 30;
            bmsFormConfig2_10.MinProtectRecovery = -35;
            bmsFormConfig2_10.MaxProtectRecovery = 30;
            rst.Add(bmsFormConfig2_10);

            return rst;
        }
        /// <summary>
        /// ¾ùºâ״̬×ª»¯
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result is sized to eight flags per input byte, but the loop copies only the
            // first 16, so any flags past index 15 stay false. The input must hold at least two
            // bytes, since reading bits[i] past the BitArray's length throws
            // ArgumentOutOfRangeException. A null array throws at bytes.Length.
            bool[] rst = new bool[bytes.Length * 8];
            // BitArray numbers bits least significant first within each byte, so index i is bit
            // i%8 of byte i/8. Example: {0x05, 0x80} gives true at 0 and 2 (from 0x05) and at 15
            // (bit 7 of 0x80), and false everywhere else.
            System.Collections.BitArray bits = new System.Collections.BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                rst[i] = bits[i];
            }
            return rst;
        }
        public override void InitMonitoringData()
        {
            // Marks the link as RS232 with device address 0x01 and sets IsTN to false.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 0x01;
            BMSInstance.IsTN = false;

            // These flags choose which monitoring values are enabled. Pack voltage, current, SOC,
            // SOH, cycles, capacities and per-pack voltage and current are on. Load current,
            // aggregate capacities, system lock and the energy and charge totals are off.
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
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;

            // Mode is written as -2 exactly as given; what that value selects is decided wherever
            // ProtocolSetting.Mode is read.
            BMSInstance.ProtocolSetting.Mode = -2;
            BMSInstance.SwitchPage = true;

            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = true;
            // Each PackStates flag is assigned explicitly, true or false, so none keeps a value
            // from an earlier assignment on the shared instance.
            BMSInstance.PackStates.ShowACin= true;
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

            // The LED alarm, beep alarm, limit and forced-sleep switches are shown, while the
            // heater switch above is hidden.
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;

            BMSInstance.PackStates.ShowLimitSwitch = true;


            BMSInstance.PackStates.ShowForcedSleep = true;

            BMSInstance.ShowSignalTest = false;

            BMSInstance.ShowAlarmRec = false;

            BMSInstance.ShowProtocolSetting = true;

            // Runs after all flags are set and removes any CAN or RS485 protocol entries held on
            // the shared instance.
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();

        }
    }
}
