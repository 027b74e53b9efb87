/*
 * Builds the system-settings screen for this protocol: GenSystemSettingPack returns an ordered
 * collection of titled SystemSettingPack groups, each holding SystemConfig entries whose labels
 * come from ResourceManager string keys. Every Calibration, Reset, Read and Write command attached
 * here follows one pattern, with a range check added only for the cycle count. When run, it looks
 * up the BMS, ConfigManager and TaskManager, takes the CommunicationLink registered under the
 * currently selected protocol name and, only if the BMS is connected, uses a worker task to stop
 * polling, build one request pack, enqueue it and resume polling. Several commands read values
 * back through fixed indexes into bms.SystemCfgs, so the order in which groups and entries are
 * added matters.
 */
using Aspose.Cells;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using log4net;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_OLT_V1 : RS232Protocal
    {
        #region 系统参数配置装配

        /// <summary>
        /// 组装可用命令集
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Packs are added in a fixed order, so a pack's position here matches the index the
            // commands below use in bms.SystemCfgs: 0 voltage, 1 current, 2 battery count, 3
            // trickle current, 4 intermittent charge, 5 capacity, 6 cycle count, 7 product info.
            ObservableCollection<SystemSettingPack> settingPacks = new ObservableCollection<SystemSettingPack>();
            #region 系统标称电压设置
            // Group 0 holds the base voltage entry at index 0 and the total voltage entry at index
            // 1.
            var singlevoltagesettings = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage") };
            // CanCalibration gives this entry a Calibration command instead of a Write command,
            // and IsTextBox makes its value editable as text.
            var voltageInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, };
            voltageInfo.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // Services are resolved each time the command runs, not when the pack is built, so
                // the CommunicationLink used depends on the protocol selected at the moment the
                // button is pressed.
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                // When the BMS is not connected the command returns without sending anything and
                // without any message.
                if (bms.IsConnect)
                {
                    // The exchange runs off the UI thread, because StopPolling and ContinuePolling
                    // sleep 300 ms each and would otherwise block the interface.
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // The request pack is built only after polling has stopped and is queued
                        // before polling resumes, so the calibration request stays inside the
                        // window where polling is halted.
                        var pack = communicationLink.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });

                }
            });
            singlevoltagesettings.Configs.Add(voltageInfo);
            #region 总压校准
            // This entry follows the same pattern as the base voltage entry but builds its pack
            // with CalibrationTotalVoltage. It sits at index 1 of group 0.
            var CalTotalVoltageInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, };
            CalTotalVoltageInfo.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        var pack = communicationLink.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });

                }
            });
            singlevoltagesettings.Configs.Add(CalTotalVoltageInfo);
            #endregion
            // Group 0 is added only after both voltage entries are in place, which keeps it first
            // in the returned collection.
            settingPacks.Add(singlevoltagesettings);
            #endregion
            #region 系统电流校准
            // Group 1 holds its entries in this order: charge current at index 0, zero-point
            // current at index 1 and discharge current at index 2. The Reset commands below index
            // the entries by these positions.
            var MaxCurrentSettings = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current") };
            var ChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true };
            ChargeCurrent.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        var pack = communicationLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            #region 充电电流刷0
            // CanReset adds a second command, Reset, next to Calibration on the same entry.
            ChargeCurrent.CanReset = true;
            ChargeCurrent.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // SystemCfgs[1].Configs[0] refers to ChargeCurrent only while group 1
                        // stays second and ChargeCurrent stays its first entry. Reset sets
                        // SetValue to 0 and then builds the same CalibrationChargingCurrent pack
                        // as the Calibration command, so the two commands differ only in that
                        // value. The assignment runs on the worker thread after polling has
                        // stopped.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        var pack = communicationLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            #endregion
            MaxCurrentSettings.Configs.Add(ChargeCurrent);
            #region 零点电流
            // The zero-current entry is added between charge and discharge. Moving or removing it
            // would shift the discharge entry away from index 2, which the discharge Reset depends
            // on.
            var CalCurrentZeroInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, };
            CalCurrentZeroInfo.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // Zero calibration has no Reset of its own. It sends
                        // CurrentZeroCalibration through the same stop, enqueue and resume
                        // sequence.
                        var pack = communicationLink.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            MaxCurrentSettings.Configs.Add(CalCurrentZeroInfo);
            #endregion
            // The discharge current entry ends up at index 2 of group 1 because charge current and
            // zero current are added before it.
            var DisChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true };
            DisChargeCurrent.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        var pack = communicationLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            #region 放电电流刷0
            DisChargeCurrent.CanReset = true;
            DisChargeCurrent.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // For example, with group 1 holding charge (0), zero (1) and discharge
                        // (2), this line zeroes the discharge entry before
                        // CalibrationDisChargingCurrent builds its pack.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        var pack = communicationLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            #endregion
            MaxCurrentSettings.Configs.Add(DisChargeCurrent);
            settingPacks.Add(MaxCurrentSettings);
            #endregion


            #region 电池块数存储
            // Group 2 holds a single entry. CanWrite gives it a Write command, which sends
            // SetNumberOfBattery for the whole BMS.
            var numofblocksetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting") };
            var numofblock = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance) { IsTextBox = true, CanWrite = true };
            numofblock.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {

                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        var pack = communicationLink.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            numofblocksetting.Configs.Add(numofblock);

            settingPacks.Add(numofblocksetting);
            #endregion
            #region 涓流电流设置
            // Group 3 holds the start-up current entry at index 0 and the limit-gear checkbox at
            // index 1. The Write command for the checkbox reads its own value through
            // SystemCfgs[3].Configs[1].
            var startupcurrentsetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting") };
            var startupcurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            startupcurrent.SetItemSource(1, 1, 230);
            startupcurrent.CanWrite = true;
            startupcurrent.IsTextBox = true;
            // Write passes the whole bms to SetCurrentLimitParameters. The Read command below
            // passes only bms.SelectPack.
            startupcurrent.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        var pack = communicationLink.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            startupcurrent.CanRead = true;
            // Reading targets only the currently selected pack (bms.SelectPack), so the result
            // applies to that pack alone.
            startupcurrent.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        var pack = communicationLink.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            startupcurrentsetting.Configs.Add(startupcurrent);
            // IsCheckBox makes this entry a boolean toggle. Its Write command uses BValue rather
            // than SetValue.
            var islimitgear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            islimitgear.SetItemSource(0x05, 1, 100);
            islimitgear.IsCheckBox = true;
            islimitgear.CanWrite = true;
            islimitgear.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // A checked box (BValue true) sends an Unlock control command and an
                        // unchecked box sends Lock, both addressed to bms.SelectPack. The index
                        // [3][1] refers to this checkbox only while group and entry order stay as
                        // built here.
                        var pack = communicationLink.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.Unlock : ControlCategory.Lock, bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            startupcurrentsetting.Configs.Add(islimitgear);
            settingPacks.Add(startupcurrentsetting);

            #endregion


            #region 间歇充电
            // Group 4 holds one entry. Unlike most entries in this method it sets neither
            // IsTextBox nor IsCheckBox.
            var IntermitentChargeSetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting") };
            var IntermitentChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            IntermitentChargeLimit.SetItemSource(75, 1, 96);
            IntermitentChargeLimit.CanWrite = true;
            IntermitentChargeLimit.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // Writing sends SetCapacityReleasePercentage for the whole BMS.
                        var pack = communicationLink.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            IntermitentChargeSetting.Configs.Add(IntermitentChargeLimit);
            settingPacks.Add(IntermitentChargeSetting);

            #endregion

            #region 电量设置
            // Group 5 holds three capacity entries (remaining, full charge, design) that have no
            // commands of their own. The group-level Read and Write commands act on all three at
            // once.
            var capacitySetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity") };

            #region 剩余电量
            var remainingCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            remainingCapacity.IsTextBox = true;
            capacitySetting.Configs.Add(remainingCapacity);
            #endregion
            #region 满充电量
            var fullCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            fullCapacity.IsTextBox = true;
            capacitySetting.Configs.Add(fullCapacity);
            #endregion
            #region 设计容量
            var DesignCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            DesignCapacity.IsTextBox = true;
            capacitySetting.Configs.Add(DesignCapacity);
            #endregion

            // HasRead and HasWrite are set on the group rather than on the entries, so this group
            // shows one shared Read and one shared Write command.
            capacitySetting.HasRead = true;
            capacitySetting.HasWrite = true;
            capacitySetting.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // SetPACKCapacityInfo receives the whole bms, so all three capacity values
                        // go out in one request.
                        var pack = communicationLink.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            capacitySetting.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // The read asks only the selected pack for its capacity information.
                        var pack = communicationLink.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });

            settingPacks.Add(capacitySetting);
            #endregion


            #region 循环次数
            // Group 6 holds the cycle count entry at index 0. Its Write command reads that entry
            // back through SystemCfgs[6].Configs[0].
            var ciclysetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle") };

            #region 循环次数
            var circletimes = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            circletimes.SetItemSource(0, 1, 0xFFFF);
            circletimes.IsTextBox = true;
            circletimes.CanWrite = true;
            circletimes.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                // The write goes ahead only when SetValue is from 0 through 65534. For example,
                // 65534 passes, while 65535 or -1 fails the check and nothing is sent. The check
                // runs on the calling thread before the services are resolved and before the
                // connection check.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 0xffff && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                            var pack = communicationLink.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(ShowEx: true);
                        });
                    }
                }
            });
            ciclysetting.Configs.Add(circletimes);
            #endregion
            settingPacks.Add(ciclysetting);
            #endregion

            #region 产品信息
            // Group 7 holds the product information entries. IsText marks both as text values
            // rather than numbers.
            var productInfo = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo") };
            var bmsProduct = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true };
            bmsProduct.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        // The BMS product information and the pack product information are written
                        // by separate commands, SetBMSProductInformation and
                        // SetPACKProductInformation.
                        var pack = communicationLink.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            productInfo.Configs.Add(bmsProduct);
            var packProduct = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true };
            packProduct.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configMgr.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(ShowEx: true);//停止轮询,等待结束
                        var pack = communicationLink.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(ShowEx: true);
                    });
                }
            });
            productInfo.Configs.Add(packProduct);

            settingPacks.Add(productInfo);
            #endregion




            // The collection returned holds eight groups in the order they were added. Callers
            // that index bms.SystemCfgs rely on that order.
            return settingPacks;
        }
        #endregion



    }
}
