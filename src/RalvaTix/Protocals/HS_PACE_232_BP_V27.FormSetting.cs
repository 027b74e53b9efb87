/*
 * Builds the settings form and the monitoring defaults for a PACE battery-management protocol
 * spoken over RS232. GenFormSetting2 returns a fresh collection of seven temperature-threshold
 * rows, each carrying a localized title and lower and upper bounds for its warning, protection and
 * protection-recovery values. InitMonitoringData writes flags onto the shared BMSInstance that
 * choose which readings, pages and pack-state indicators are shown, then empties its CAN and RS485
 * protocol lists. BalancedStatus2Array unpacks balancing-status bytes into one bool per bit.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using System.Collections.ObjectModel;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PACE RS232 BP协议
    /// </summary>
    public partial class HS_PACE_232_BP_V27 : RS232Protocal
    {
        /// <summary>
        /// 获取串口用到的界面配置内容
        /// </summary>
        //Only show some bat parameter, keep the others default.
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            //泛化的协议设置内容
            ObservableCollection<BMSFormConfig2> observableCollection = new ObservableCollection<BMSFormConfig2>();
            //充电高温
            BMSFormConfig2 bMSFormConfig2 = new BMSFormConfig2();
            //充电高温
            bMSFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            //充电高温最小告警值
            bMSFormConfig2.MinWarnning = 20;
            // The first row uses 20 to 100 for all three value kinds (warning, protection and
            // protection recovery), so each kind shares the same allowed range.
            bMSFormConfig2.MaxWarnning = 100;
            bMSFormConfig2.MinProtect = 20;
            bMSFormConfig2.MaxProtect = 100;
            // Of the seven rows, only the four charge and discharge rows get a CheckLink value,
            // here 2, then 3, 0 and 1. The last three rows leave CheckLink at whatever
            // BMSFormConfig2 sets by default.
            bMSFormConfig2.CheckLink = 2;
            bMSFormConfig2.MinProtectRecovery = 20;
            bMSFormConfig2.MaxProtectRecovery = 100;
            observableCollection.Add(bMSFormConfig2);

            //充电低温
            BMSFormConfig2 bMSFormConfig3 = new BMSFormConfig2();
            //充电低温
            bMSFormConfig3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            //充电低温最小告警值
            bMSFormConfig3.MinWarnning = -35;
            // Low-temperature rows use -35 to 30, which overlaps the 20 to 100 range of the
            // high-temperature rows between 20 and 30.
            bMSFormConfig3.MaxWarnning = 30;
            bMSFormConfig3.MinProtect = -35;
            bMSFormConfig3.CheckLink = 3;
            bMSFormConfig3.MaxProtect = 30;
            // CheckMethod is set to true only on the three low-temperature rows (charge low,
            // discharge low and ambient low). The high-temperature rows keep the class default.
            bMSFormConfig3.CheckMethod = true;
            bMSFormConfig3.MinProtectRecovery = -35;
            bMSFormConfig3.MaxProtectRecovery = 30;
            observableCollection.Add(bMSFormConfig3);

            //最大放电高温
            BMSFormConfig2 bMSFormConfig4 = new BMSFormConfig2();
            //最大放电高温
            bMSFormConfig4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            //最大放电高温最小告警值
            bMSFormConfig4.MinWarnning = 20;
            // This row repeats the charge-high bounds of 20 to 100 and differs only in its title
            // and CheckLink value.
            bMSFormConfig4.MaxWarnning = 100;
            bMSFormConfig4.MinProtect = 20;
            bMSFormConfig4.CheckLink = 0;
            bMSFormConfig4.CheckLink = 0;
            bMSFormConfig4.MaxProtect = 100;
            bMSFormConfig4.MinProtectRecovery = 20;
            bMSFormConfig4.MaxProtectRecovery = 100;
            observableCollection.Add(bMSFormConfig4);

            //放电低温
            BMSFormConfig2 bMSFormConfig5 = new BMSFormConfig2();
            //放电低温
            bMSFormConfig5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            //放电低温最小告警值
            bMSFormConfig5.MinWarnning = -35;
            // The discharge-low row mirrors the charge-low row, with the same -35 to 30 bounds and
            // CheckMethod set.
            bMSFormConfig5.MaxWarnning = 30;
            bMSFormConfig5.MinProtect = -35;
            bMSFormConfig5.CheckMethod = true;
            bMSFormConfig5.MaxProtect = 30;
            bMSFormConfig5.CheckLink = 1;
            bMSFormConfig5.MinProtectRecovery = -35;
            bMSFormConfig5.MaxProtectRecovery = 30;
            observableCollection.Add(bMSFormConfig5);

            //功率模块过温告警
            BMSFormConfig2 bMSFormConfig7 = new BMSFormConfig2();
            bMSFormConfig7.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");

            // The power-module row is the only one whose upper bound reaches 120. Its range is 30
            // to 120, and it sets neither CheckLink nor CheckMethod.
            bMSFormConfig7.MinWarnning = 30;
            bMSFormConfig7.MaxWarnning = 120;
            bMSFormConfig7.MinProtect = 30;
            bMSFormConfig7.MaxProtect = 120;
            bMSFormConfig7.MinProtectRecovery = 30;
            bMSFormConfig7.MaxProtectRecovery = 120;

            observableCollection.Add(bMSFormConfig7);

            //环境温度高温告警
            BMSFormConfig2 bMSFormConfig8 = new BMSFormConfig2();
            bMSFormConfig8.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");

            // Ambient-high uses the same 20 to 100 bounds as the charge and discharge high rows.
            bMSFormConfig8.MinWarnning = 20;
            bMSFormConfig8.MaxWarnning = 100;
            bMSFormConfig8.MinProtect = 20;
            bMSFormConfig8.MaxProtect = 100;
            bMSFormConfig8.MinProtectRecovery = 20;
            bMSFormConfig8.MaxProtectRecovery = 100;

            observableCollection.Add(bMSFormConfig8);

            //环境温度低温告警
            BMSFormConfig2 bMSFormConfig9 = new BMSFormConfig2();
            bMSFormConfig9.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            // Ambient-low uses -35 to 30 with CheckMethod set, like the other low-temperature
            // rows.
            bMSFormConfig9.MinWarnning = -35;
            bMSFormConfig9.MaxWarnning = 30;
            bMSFormConfig9.CheckMethod = true;
            bMSFormConfig9.MinProtect = -35;
            bMSFormConfig9.MaxProtect = 30;
            bMSFormConfig9.MinProtectRecovery = -35;
            bMSFormConfig9.MaxProtectRecovery = 30;
            observableCollection.Add(bMSFormConfig9);


            // Add order fixes the row order: charge high, charge low, discharge high, discharge
            // low, power module, ambient high, ambient low. Each call builds a new collection, so
            // changes made by a caller do not carry into the next call.
            return observableCollection;
        }

        /// <summary>
        /// 将均衡状态字节转换为bool数组（前16位）
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // 创建bool数组
            bool[] boolArray = new bool[bytes.Length * 8];

            // 创建BitArray对象
            System.Collections.BitArray bits = new System.Collections.BitArray(bytes);

            // 将BitArray对象转换为bool数组
            for (int i = 0; i < 16; i++)
            {
                // BitArray numbers bits from the least significant bit of bytes[0] upward, so
                // bytes {0x01, 0x80} set indexes 0 and 15. Only indexes 0 to 15 are copied, and
                // any later entries stay false. Input shorter than two bytes makes bits[i] throw
                // ArgumentOutOfRangeException.
                boolArray[i] = bits[i];
            }

            return boolArray;
        }

        public override void InitMonitoringData()
        {
            // The link is marked as RS232 with device address 1, before any display flags are set.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            // Load current, total kWh and total Ah stay hidden, while voltage, current, SOH, SOC,
            // cycles and the capacity readings are shown.
            BMSInstance.LoadCurrent_Enable = false;
            BMSInstance.AllVoltage_Enable = true;    //总电压
            BMSInstance.SelectCurrent_Enable = true; //总电流
            BMSInstance.SelectSOH_Enable = true;     //健康度SOH
            BMSInstance.SelectSOC_Enable = true;     //SOC
            BMSInstance.Cycles_Enable = true;        //循环
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;
            BMSInstance.IndependentVoltage_Enable = true;
            BMSInstance.IndependentCurrent_Enable = true;
            BMSInstance.SystemLock_Enable = true;
            BMSInstance.AllRemainCapacity_Enable = true;
            BMSInstance.AllFullCapacity_Enable = true;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;

            //默认协议
            BMSInstance.ProtocolSetting.Mode = -2;
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            //PACK显示有无AC
            BMSInstance.PackStates.ShowACin = true;
            // All of the settings, history, export, parallel and time pages are enabled together
            // with the protocol-setting page.
            BMSInstance.ShowProtocolSetting = true;

            //内部软件版本与外部区分
            BMSInstance.ShowInternalVersion = true;

            // The MOS, full-charge, heater, limit and normal-current indicators are shown, while
            // solder, static-balance and comm-lock are hidden.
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

            //mos状态指示显示
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;

            //消防状态
            BMSInstance.PackStates.ShowFireEx = false;

            //加热
            BMSInstance.PackStates.ShowheaterSwitch = false;
            // The LED and beep alarm switches are shown even though the heater switch is hidden.
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;

            //限流开关
            BMSInstance.PackStates.ShowLimitSwitch = true;

            //强制休眠
            BMSInstance.PackStates.ShowForcedSleep = true;

            //信号量检测界面
            BMSInstance.ShowSignalTest = false;
            // The signal-test and alarm-record pages are turned off. Clearing both protocol lists
            // afterwards leaves only this RS232 protocol available to choose.
            BMSInstance.ShowAlarmRec = false;

            //无can协议
            BMSInstance.CanProtocols.Clear();

            //无485协议
            BMSInstance.RS485Protocols.Clear();
        }

    }
}
