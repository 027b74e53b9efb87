/*
 * Supplies the settings this RS232 protocol gives to the overridden base members: seven threshold
 * forms for the parameter page, a helper that unpacks a two-byte status word into flags, and the
 * start values for the monitoring screen. GenFormSetting2 builds new objects on every call, so
 * changes made to one returned list never reach the next one. InitMonitoringData only writes to
 * the BMSInstance object: it turns display items and pages on or off and empties its CAN and RS485
 * protocol lists. Nothing is read back, so each value stays until other code changes it.
 */
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// HS_PACE_232_BP_V25 协议
    /// </summary>
    public partial class HS_PACE_232_BP_V25 : Abstract.RS232Protocal
    {
        /// <summary>
        /// 第一级参数配置界面
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // Entries are added in a fixed order (charge high, charge low, discharge high,
            // discharge low, MOS high, ambient high, ambient low), and that order is the order of
            // the returned collection.
            ObservableCollection<BMSFormConfig2> forms = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 mPackVoltageStatus = new BMSFormConfig2();
            mPackVoltageStatus.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            // Each range is set the same for warning, protection and protection recovery. The high
            // entries use 20 to 100, the low entries -35 to 30, and the MOS entry 30 to 120.
            mPackVoltageStatus.MinWarnning = 20;
            mPackVoltageStatus.MaxWarnning = 100;
            mPackVoltageStatus.MinProtect = 20;
            mPackVoltageStatus.MaxProtect = 100;
            // The CheckLink value matches list positions: 2 is the index where the discharge-high
            // entry is added, and that entry gets 0, the index of this one. The low pair does the
            // same with 3 and 1, so reordering the Add calls breaks this match.
            mPackVoltageStatus.CheckLink = 2;
            mPackVoltageStatus.MinProtectRecovery = 20;
            mPackVoltageStatus.MaxProtectRecovery = 100;
            forms.Add(mPackVoltageStatus);

            BMSFormConfig2 mPackVoltageStatus1 = new BMSFormConfig2();
            mPackVoltageStatus1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            mPackVoltageStatus1.MinWarnning = -35;
            mPackVoltageStatus1.MaxWarnning = 30;
            mPackVoltageStatus1.MinProtect = -35;
            mPackVoltageStatus1.CheckLink = 3;
            mPackVoltageStatus1.MaxProtect = 30;
            // Only the three low-threshold entries (charge low, discharge low and ambient low) set
            // CheckMethod to true. Every other entry keeps the property's default.
            mPackVoltageStatus1.CheckMethod = true;
            mPackVoltageStatus1.MinProtectRecovery = -35;
            mPackVoltageStatus1.MaxProtectRecovery = 30;
            forms.Add(mPackVoltageStatus1);

            BMSFormConfig2 mDCVoltageStatus = new BMSFormConfig2();
            mDCVoltageStatus.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            mDCVoltageStatus.MinWarnning = 20;
            mDCVoltageStatus.MaxWarnning = 100;
            mDCVoltageStatus.MinProtect = 20;
            mDCVoltageStatus.CheckLink = 0;
            mDCVoltageStatus.CheckLink = 0;
            mDCVoltageStatus.MaxProtect = 100;
            mDCVoltageStatus.MinProtectRecovery = 20;
            mDCVoltageStatus.MaxProtectRecovery = 100;
            forms.Add(mDCVoltageStatus);

            BMSFormConfig2 mDCVoltageStatus1 = new BMSFormConfig2();
            mDCVoltageStatus1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            mDCVoltageStatus1.MinWarnning = -35;
            mDCVoltageStatus1.MaxWarnning = 30;
            mDCVoltageStatus1.MinProtect = -35;
            mDCVoltageStatus1.CheckMethod = true;
            mDCVoltageStatus1.MaxProtect = 30;
            mDCVoltageStatus1.CheckLink = 1;
            mDCVoltageStatus1.MinProtectRecovery = -35;
            mDCVoltageStatus1.MaxProtectRecovery = 30;
            forms.Add(mDCVoltageStatus1);

            BMSFormConfig2 mCurrentStatus = new BMSFormConfig2();
            mCurrentStatus.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            // The MOS and both ambient entries never set CheckLink, so they keep its default value
            // and take no part in the position pairing of the first four entries.
            mCurrentStatus.MinWarnning = 30;
            mCurrentStatus.MaxWarnning = 120;
            mCurrentStatus.MinProtect = 30;
            mCurrentStatus.MaxProtect = 120;
            mCurrentStatus.MinProtectRecovery = 30;
            mCurrentStatus.MaxProtectRecovery = 120;
            forms.Add(mCurrentStatus);

            BMSFormConfig2 mSOCStatus = new BMSFormConfig2();
            mSOCStatus.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            mSOCStatus.MinWarnning = 20;
            mSOCStatus.MaxWarnning = 100;
            mSOCStatus.MinProtect = 20;
            mSOCStatus.MaxProtect = 100;
            mSOCStatus.MinProtectRecovery = 20;
            mSOCStatus.MaxProtectRecovery = 100;
            forms.Add(mSOCStatus);

            BMSFormConfig2 mSOCStatus1 = new BMSFormConfig2();
            mSOCStatus1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            mSOCStatus1.MinWarnning = -35;
            mSOCStatus1.MaxWarnning = 30;
            mSOCStatus1.CheckMethod = true;
            mSOCStatus1.MinProtect = -35;
            mSOCStatus1.MaxProtect = 30;
            mSOCStatus1.MinProtectRecovery = -35;
            mSOCStatus1.MaxProtectRecovery = 30;
            forms.Add(mSOCStatus1);
            // The caller gets a fresh collection with exactly seven items in the order they were
            // added.
            return forms;
        }


        /// <summary>
        /// 字节 数组状态 bool类型转换
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The result has one flag for each input bit, but only the first 16 are filled. With
            // more than two input bytes, every flag from index 16 on stays false.
            bool[] result = new bool[bytes.Length * 8];

            // 协议为两个字节，byte[] bytes解析成BitArray
            BitArray array = new BitArray(bytes);
            // BitArray counts bits from the least significant bit of bytes[0], then goes on
            // through bytes[1]. For example, {0x01, 0x80} sets result[0] and result[15] and leaves
            // the rest false. If the input has fewer than two bytes, the indexing goes out of
            // range and throws.
            for (int i = 0; i < 16; i++)
            {
                result[i] = array[i];
            }

            return result;
        }


        /// <summary>
        /// 主页面显示
        /// </summary>
        public override void InitMonitoringData()
        {
            // These three link settings come first, before the display switches. They are fixed
            // values and do not depend on any device data.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
            BMSInstance.IsTN = false;
            /**********************电池数据展示设置区域*********************/

            BMSInstance.LoadCurrent_Enable = false;//电池组负载电流[Enable=false:默认隐藏]
            // The block between Start and Stop chooses which battery values the monitoring page
            // shows. Total kWh and total Ah are switched off, and so is the load current set just
            // above.
            BMSInstance.AllVoltage_Enable = true; //电池堆电压
            /***************************Start***************************/
            BMSInstance.SelectCurrent_Enable = true;
            BMSInstance.SelectSOH_Enable = true;
            BMSInstance.SelectSOC_Enable = true;
            BMSInstance.Cycles_Enable = true;
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;
            BMSInstance.IndependentVoltage_Enable = true;
            BMSInstance.IndependentCurrent_Enable = true;
            BMSInstance.SystemLock_Enable = true; //系统锁定
            BMSInstance.AllRemainCapacity_Enable = true;//电池总余量
            BMSInstance.AllFullCapacity_Enable = true; //电池总容量
            BMSInstance.TotalKWH_Enable = false; //总Kwh数
            BMSInstance.TotalAH_Enable = false;//总安时数
            /***************************Stop***************************/
            BMSInstance.ProtocolSetting.Mode = -2;

            /**********************页面按钮选择设置区域*********************/
            BMSInstance.SwitchPage = true; //实时数据界面开启
            // Page and button switches: every page listed here is turned on for this protocol.
            BMSInstance.ShowExportPage = true; //Excel导出开启
            BMSInstance.ShowHistoryPage = true; // 历史记录数据界面开启
            BMSInstance.ShowTimeSetting = true; // 时间设定开启
            BMSInstance.ShowParallerPage = true; //并机数据开启
            BMSInstance.ShowParaSettingPage = true; //参数设置开启
            BMSInstance.ShowSysSettingPage = true; //系统设置开启
            BMSInstance.PackStates.ShowACin = true; //显示交流接入状态
            BMSInstance.ShowProtocolSetting = true; //显示协议

            /**********************BMS状态数据*********************/
            BMSInstance.ShowInternalVersion = true; //内部版本
            // PackStates flags choose which state indicators appear. Solder check, static balance,
            // comm lock, 485 active charge, voltage-difference balance and fire switch are hidden,
            // and the rest are shown.
            BMSInstance.PackStates.ShowChargeMOSState = true;//充电
            BMSInstance.PackStates.ShowSoldershts = false; //焊接检测
            BMSInstance.PackStates.ShowDisChargeMOSState = true;//放电
            BMSInstance.PackStates.ShowfullyCharge = true; //满电状态
            BMSInstance.PackStates.Showheater = true; //电池加热状态
            BMSInstance.PackStates.ShowLimit = true; //限流状态
            BMSInstance.PackStates.ShowStaticBalance = false; //静态均衡
            BMSInstance.PackStates.ShownomalChargeCurrent = true; //允许充电
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true; //允许放电
            BMSInstance.PackStates.ShowCommLock = false; //通讯锁定
            BMSInstance.PackStates.ShowCommCHG = false; //485主动放电
            BMSInstance.PackStates.ShowVolDiffCHG = false; //压差均衡状态
            BMSInstance.PackStates.ShowFireEx = false; //消防开关
            //加热开关、警报开关、限流开关、强制休眠
            BMSInstance.PackStates.ShowheaterSwitch = false;
            // Of the four switch controls named in the comment above, only the heater switch is
            // hidden. The LED alarm, beep alarm, limit switch and forced sleep controls are shown.
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;

            /***********************************************************/
            BMSInstance.ShowSignalTest = false; //BMS信号测试
            BMSInstance.ShowAlarmRec = false;
            // Both protocol lists are emptied, so this protocol offers no CAN or RS485 protocol
            // choices, whatever an earlier protocol had put there.
            BMSInstance.CanProtocols.Clear(); //CAN协议
            BMSInstance.RS485Protocols.Clear(); //RS485协议
        }
    }
}
