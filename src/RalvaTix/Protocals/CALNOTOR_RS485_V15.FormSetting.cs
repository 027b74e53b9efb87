/*
 * Supplies the screen-side setup for this RS485 protocol. GenFormSetting2 builds the temperature
 * parameter rows for the settings form. BalancedStatus2Array unpacks a status byte array into one
 * flag per bit. InitMonitoringData switches the monitoring, menu and pack-state display options on
 * the shared BMSInstance. The methods keep no state of their own: GenFormSetting2 returns a new
 * collection on each call, and InitMonitoringData writes only constants, so calling it again
 * restores the same settings.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections;

namespace RalvaTix.Protocals
{
    public partial class CALNOTOR_RS485_V15: RS485Protocal
    {
        /// <summary>
        /// Builds seven rows in a fixed order: charge high, charge low, discharge high, discharge
        /// low, MOS high, ambient high, ambient low. Titles come from ResourceManager by key. Each
        /// row gives its warning, protect and protect-recovery fields the same bounds. These are 20
        /// to 100 for the charge, discharge and ambient highs, -35 to 30 for every low, and 30 to
        /// 120 for MOS.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> formConfigs = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 chargeHigh = new BMSFormConfig2();
            chargeHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");// "充电高温";
            chargeHigh.MinWarnning = 20;
            chargeHigh.MaxWarnning = 100;
            chargeHigh.MinProtect = 20;
            chargeHigh.MaxProtect = 100;
            // CheckLink is set only on the four charge and discharge rows, to 2, 3, 0 and 1 in
            // that order; the MOS and ambient rows keep the type's default.
            chargeHigh.CheckLink = 2;
            chargeHigh.MinProtectRecovery = 20;
            chargeHigh.MaxProtectRecovery = 100;
            formConfigs.Add(chargeHigh);
            BMSFormConfig2 chargeLow = new BMSFormConfig2();
            chargeLow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");// "充电低温";
            chargeLow.MinWarnning = -35;
            chargeLow.MaxWarnning = 30;
            chargeLow.MinProtect = -35;
            chargeLow.MaxProtect = 30;
            chargeLow.CheckLink = 3;
            // CheckMethod is set true only on the three low-temperature rows; the high rows keep
            // the default.
            chargeLow.CheckMethod = true;
            chargeLow.MinProtectRecovery = -35;
            chargeLow.MaxProtectRecovery = 30;
            formConfigs.Add(chargeLow);
            BMSFormConfig2 disChargeHigh = new BMSFormConfig2();
            disChargeHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");// "放电高温";
            disChargeHigh.MinWarnning = 20;
            disChargeHigh.MaxWarnning = 100;
            disChargeHigh.MinProtect = 20;
            disChargeHigh.CheckLink = 0;
            disChargeHigh.MaxProtect = 100;
            disChargeHigh.MinProtectRecovery = 20;
            disChargeHigh.MaxProtectRecovery = 100;
            formConfigs.Add(disChargeHigh);
            BMSFormConfig2 disChargeLow = new BMSFormConfig2();
            disChargeLow.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");// "放电低温";
            disChargeLow.MinWarnning = -35;
            disChargeLow.MaxWarnning = 30;
            disChargeLow.MinProtect = -35;
            disChargeLow.CheckMethod = true;
            disChargeLow.MaxProtect = 30;
            disChargeLow.CheckLink = 1;
            disChargeLow.MinProtectRecovery = -35;
            disChargeLow.MaxProtectRecovery = 30;
            formConfigs.Add(disChargeLow);
            BMSFormConfig2 mosHigh = new BMSFormConfig2();
            mosHigh.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");// "MOS高温";
            mosHigh.MinWarnning = 30;
            mosHigh.MaxWarnning = 120;
            mosHigh.MinProtect = 30;
            mosHigh.MaxProtect = 120;
            mosHigh.MinProtectRecovery = 30;
            mosHigh.MaxProtectRecovery = 120;
            formConfigs.Add(mosHigh);
            // Despite its name, result holds only the ambient-high row; the method returns
            // formConfigs.
            BMSFormConfig2 result = new BMSFormConfig2();
            result.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");// "环境高温";
            result.MinWarnning = 20;
            result.MaxWarnning = 100;
            result.MinProtect = 20;
            result.MaxProtect = 100;
            result.MinProtectRecovery = 20;
            result.MaxProtectRecovery = 100;
            formConfigs.Add(result);
            BMSFormConfig2 b1 = new BMSFormConfig2();
            b1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");// "环境低温";
            b1.MinWarnning = -35;
            b1.MaxWarnning = 30;
            b1.CheckMethod = true;
            b1.MinProtect = -35;
            b1.MaxProtect = 30;
            b1.MinProtectRecovery = -35;
            b1.MaxProtectRecovery = 30;
            formConfigs.Add(b1);
            return formConfigs;
        }
    
     /// <summary>
     /// Unpacks bytes into flags through BitArray, where index 0 is the least significant bit of
     /// bytes[0] and index 8 that of bytes[1]. Only the first 16 bits are copied, and any further
     /// entries stay false. For bytes {0x01, 0x80}, array[0] and array[15] are true and all others
     /// are false.
     /// </summary>
     private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] array = new bool[bytes.Length * 8];
            BitArray ba = new BitArray(bytes);
            // The fixed bound of 16 means the input needs at least two bytes; with fewer, reading
            // ba or writing array past its length throws.
            for (int i = 0; i < 16; i++)
            {
                array[i] = ba[i];
            }
            return array;
        }


        /// <summary>
        /// Writes fixed display and menu flags into the shared BMSInstance. Per-pack readings such
        /// as total voltage, current, SOC, SOH, cycles and capacities are shown. The aggregate
        /// totals and the separate left-side voltage and current readouts are hidden.
        /// </summary>
        public override void InitMonitoringData()
        {
            //BMS003002_03(MonitoringData)
            BMSInstance.Is232Link = false;/*是否232连接*/
            BMSInstance.IsTN = false;/*是否特有项目*/
            BMSInstance.LoadCurrent_Enable = false;/*显示负载电流*/
            BMSInstance.AllVoltage_Enable = true;/*显示总电压*/
            BMSInstance.SelectCurrent_Enable = true;/*显示当前电流*/
            BMSInstance.SelectSOH_Enable = true;/*显示当前健康度*/
            BMSInstance.SelectSOC_Enable = true;/*显示当前电量值*/
            BMSInstance.Cycles_Enable = true;/*显示循环次数*/
            BMSInstance.RemainingCapacity_Enable = true;/*显示剩余容量*/
            BMSInstance.FullCapacity_Enable = true;/*显示满充容量*/
            BMSInstance.IndependentVoltage_Enable = false;/*电池电压(左侧区域，独立电压显示)*/
            BMSInstance.IndependentCurrent_Enable = false;/*电池电流(左侧区域，独立电流显示)*/
            BMSInstance.AllRemainCapacity_Enable = false;/*显示总剩余容量*/
            BMSInstance.AllFullCapacity_Enable = false;/*显示总满充容量*/
            BMSInstance.SystemLock_Enable=false;/*显示系统锁定*/
            // Total kWh and total Ah readouts stay hidden along with the other aggregate totals
            // above.
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            /*BMS003002_02(TopMenu)*/
            //BMS003002_02(TopMenu)
            BMSInstance.SwitchPage = true;/*该协议是否提供“翻页”功能*/
            BMSInstance.ShowExportPage = true;/*是否显示“导出表格页面”*/
            BMSInstance.ShowHistoryPage = true;/*HistoryPage显示条件*/
            BMSInstance.ShowTimeSetting = true;/*时间校准页面显示条件*/
            BMSInstance.ShowParallerPage = true;/*并机页面显示条件*/
            BMSInstance.ShowParaSettingPage = true;/*参数设置页面显示条件*/
            BMSInstance.ShowSysSettingPage = true;/*系统设置页面显示条件*/
            /*BMS003002_02_03(TopMenu_PackStates)*/
            //BMS003002_02_03(TopMenu_PackStates)
            BMSInstance.ShowInternalVersion = false;/*是否显示内部版本(true显示/false隐藏，内部版本指的是版本号第2段为数值0-9的情况)*/
            // The AC-in indicator is turned on for the pack-states panel.
            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.PackStates.ShowChargeMOSState=true;/*充电MOS状态*/
            BMSInstance.PackStates.ShowSoldershts = false;/*18短路、19锁存、20开路、21NTC断线*/
            BMSInstance.PackStates.ShowDisChargeMOSState=true;/*放电MOS状态*/
            BMSInstance.PackStates.ShowfullyCharge=true;/*充满状态*/
            BMSInstance.PackStates.Showheater = true;/*加热状态或冷却状态*/
            BMSInstance.PackStates.ShowLimit = true;/*限流状态*/
            BMSInstance.PackStates.ShowStaticBalance=false;/*正在均衡状态*/
            BMSInstance.PackStates.ShownomalChargeCurrent = true;/*充电状态对应的ToolTip，正常充电电流uiChargeCurrentSta==0时显示（1正在快充2饱和3涓流4待机）*/
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;/*放电状态对应的ToolTip，正常放电电流uiDischargeCurrentSta==0时显示*/
            BMSInstance.PackStates.ShowCommLock = false;/*充电状态对应的ToolTip，充电器限制uiCommLock!=1时显示*/
            BMSInstance.PackStates.ShowCommCHG = false;/*充电状态对应的ToolTip，充电器启动uiCommCHG!=1时显示*/
            BMSInstance.PackStates.ShowVolDiffCHG = false;/*充电状态对应的ToolTip，电压匹配uiVolDiffCHG!=1时显示*/
            BMSInstance.PackStates.ShowFireEx = false;/*充电状态对应的ToolTip，预警触发uiFireEx!=1时显示*/
            BMSInstance.PackStates.ShowheaterSwitch = false;/*电池加热开关*/
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;/*声光开关*/
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;/*声光开关*/
            BMSInstance.PackStates.ShowLimitSwitch = true;/*限流开关*/
            BMSInstance.PackStates.ShowForcedSleep = true;/*强制休眠*/
            /*BMS003002_02_04_04_01(TopMenu-PackStates-Send)*/
            BMSInstance.ShowSignalTest = true;/*信号测试*/
            /*BMS003002_02_02(TopMenu-AlarmRecord)*/
            BMSInstance.ShowAlarmRec = false;/*是否显示故障记录下载按钮*/
            /*协议设置赋值*/
            BMSInstance.ProtocolSetting.Mode = -1;
            BMSInstance.ShowProtocolSetting = false;//不显示协议设置菜单
        }

    }
}
