/*
 * Supplies the protocol-specific setup for this RS232 pack type. It builds the temperature
 * parameter rows for the settings form, each with fixed bounds, and converts a balance-status byte
 * array into per-bit flags. It also writes the flags into the shared BMSInstance that choose which
 * measurements, pages, pack-state indicators and protocol options are enabled for this protocol.
 * GenFormSetting2 returns a new collection on every call. InitMonitoringData mutates BMSInstance
 * in place, so anything set there before is overwritten for every flag it touches.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;

using Aspose.Cells;
using Panuon.UI.Silver;

using RalvaTix.Abstract;
using RalvaTix.Model.Setting;


namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11FFFF : RS232Protocal
    {
        /// <summary>
        /// Returns seven rows in fixed order: charge high, charge low, discharge high, discharge
        /// low, MOS high, ambient high and ambient low. Each row gives identical minimum and
        /// maximum bounds for its warning, protection and protection-recovery values, so all three
        /// fields of a row share one range, such as 20 to 100 or -35 to 30.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            var hao = new ObservableCollection<BMSFormConfig2>();

            // Titles come from the resource manager at call time, so they follow the language that
            // is current when the form is generated.
            var charger1 = new BMSFormConfig2();
            charger1.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            charger1.MinWarnning = 20;
            charger1.MaxWarnning = 100;
            charger1.MinProtect = 20;
            // CheckLink is assigned only on the four charge and discharge rows, with the values 2,
            // 3, 0 and 1. The three rows after them leave it unset.
            charger1.CheckLink = 2;
            charger1.MaxProtect = 100;
            charger1.MinProtectRecovery = 20;
            charger1.MaxProtectRecovery = 100;
            hao.Add(charger1);

            var charger2 = new BMSFormConfig2();
            charger2.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            charger2.MinWarnning = -35;
            charger2.MaxWarnning = 30;
            charger2.MinProtect = -35;
            charger2.CheckLink = 3;
            charger2.MaxProtect = 30;
            // CheckMethod is set to true only on the three rows whose range runs from -35 to 30:
            // charge low, discharge low and ambient low.
            charger2.CheckMethod = true;
            charger2.MinProtectRecovery = -35;
            charger2.MaxProtectRecovery = 30;
            hao.Add(charger2);

            var discharger1 = new BMSFormConfig2();
            discharger1.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            discharger1.MinWarnning = 20;
            discharger1.MaxWarnning = 100;
            discharger1.MinProtect = 20;
            discharger1.CheckLink =0;
            discharger1.MaxProtect =100;
            discharger1.MinProtectRecovery = 20;
            discharger1.MaxProtectRecovery = 100;
            hao.Add(discharger1);

            var discharger2 = new BMSFormConfig2();
            discharger2.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            discharger2.MinWarnning = -35;
            discharger2.MaxWarnning = 30;
            discharger2.MinProtect = -35;
            discharger2.CheckMethod = true;
            discharger2.MaxProtect = 30;
            discharger2.CheckLink = 1;
            discharger2.MinProtectRecovery = -35;
            discharger2.MaxProtectRecovery = 30;
            hao.Add(discharger2);

            // The variable names do not match the titles. DIGIHigh holds the MOS-high row, DIGILow
            // holds ambient high, and PowerHigh holds ambient low, so identify a row by its
            // resource key.
            var DIGIHigh = new BMSFormConfig2();
            DIGIHigh.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            DIGIHigh.MinWarnning = 30;
            DIGIHigh.MaxWarnning = 120;
            DIGIHigh.MinProtect = 30;
            DIGIHigh.MaxProtect = 120;
            DIGIHigh.MinProtectRecovery = 30;
            DIGIHigh.MaxProtectRecovery = 120;
            hao.Add(DIGIHigh);

            var DIGILow = new BMSFormConfig2();
            DIGILow.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            DIGILow.MinWarnning = 20;
            DIGILow.MaxWarnning = 100;
            DIGILow.MinProtect = 20;
            DIGILow.MaxProtect = 100;
            DIGILow.MinProtectRecovery =20;
            DIGILow.MaxProtectRecovery = 100;
            hao.Add(DIGILow);

            var PowerHigh = new BMSFormConfig2();
            PowerHigh.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            PowerHigh.MinWarnning = -35;
            PowerHigh.MaxWarnning = 30;
            PowerHigh.CheckMethod = true;
            PowerHigh.MinProtect = -35;
            PowerHigh.MaxProtect = 30;
            PowerHigh.MinProtectRecovery = -35;
            PowerHigh.MaxProtectRecovery = 30;
            hao.Add(PowerHigh);


            return hao;
        }
       /// <summary>
       /// The result is sized at 8 flags per input byte, but only the first 16 bits are copied, and
       /// any later entries stay false. BitArray takes bits least-significant first within each
       /// byte. For bytes {0x05, 0x80}, indices 0, 2 and 15 come out true. With fewer than two
       /// bytes, reading index 15 of the BitArray throws.
       /// </summary>
       private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] array = new bool[bytes.Length * 8];
            BitArray bitarray = new BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                array[i] = bitarray[i];
            }
            return array;
        }
        /// <summary>
        /// Configures the shared BMSInstance for this protocol: the RS232 link, address 1, and IsTN
        /// off.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = false;
            // Pack-level totals, SOC, SOH, cycles and capacities are enabled. The independent,
            // aggregate, lock and energy-total fields are disabled.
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

            // UI控件隐藏显示，页面处理
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;

            // 状态显示处理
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

            // 信号测量不显示
            BMSInstance.ShowSignalTest = false;
            // The alarm record page is hidden along with signal test.
            BMSInstance.ShowAlarmRec = false;

            // 协议另行设置不显示
            BMSInstance.ShowProtocolSetting = true;
            BMSInstance.CanProtocols.Clear();
            BMSInstance.RS485Protocols.Clear();
            BMSInstance.ProtocolSetting.Mode = -2;
        }
    }
}
