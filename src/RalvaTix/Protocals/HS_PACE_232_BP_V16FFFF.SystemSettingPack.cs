/*
 * Builds this protocol's settings page as a list of titled groups. Each group holds entries bound
 * to BMSInstance, and those entries carry Calibration, Reset, Read or Write commands. Every
 * command works the same way: when it runs, it resolves the BMS model, config manager, task
 * manager and the CommunicationLink registered under the selected protocol name. It does nothing
 * unless the model reports a connection. Otherwise, on a background task, it pauses polling,
 * queues one frame built by the link and resumes polling. Some commands look values up in
 * DataModel.SystemCfgs by group and entry index, and those indices match where the entries are
 * added here.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V16FFFF : RS232Protocal
    {
        /// <summary>
        /// Each call returns a new collection of eight groups in a fixed order, at indices 0 to 7:
        /// voltage, current, battery count, start-up current limit, intermittent charge, capacity,
        /// cycle count and product info. The pack and config locals are reused, but each object is
        /// added to its parent before the local is reassigned, so later assignments leave earlier
        /// entries untouched. This method sends nothing itself; device traffic happens only when
        /// one of the commands runs.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Filled in group order below, and that order fixes the SystemCfgs indices the
            // commands use.
            ObservableCollection<SystemSettingPack> SettingPacks = new ObservableCollection<SystemSettingPack>();
            SystemSettingPack pack;
            SystemConfig config;

            #region 电压配置
            // Group 0 holds reference voltage and total voltage calibration, each a text box with
            // a Calibration command and no Read or Write.
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");

            //基准电压
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            config.IsTextBox = true;
            config.CanCalibration = true;
            // Everything is resolved from the containers when the command executes, not when this
            // list is built. So a protocol selected later still decides which CommunicationLink
            // receives the frame.
            config.Calibration = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is looked up before the connection check, so this lookup happens even
                // when nothing will be sent.
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                // When there is no connection, the command returns without sending or reporting
                // anything.
                if (DataModel.IsConnect)
                {
                    // The work runs on a thread-pool task and the command returns at once. Nothing
                    // awaits the task, so the caller gets no completion or error signal from it.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is stopped before the frame is built and queued, and resumed
                        // afterwards. No try/finally surrounds these calls, so an exception from
                        // the link or the queue leaves polling stopped.
                        taskManager.StopPolling(true);
                        // The frame is built from the whole model as it stands when the task runs,
                        // not as it stood when the command was invoked.
                        SendPack sendPack = link.CalibrationReferenceVoltage(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            //总电压校准
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            config.IsTextBox = true;
            config.CanCalibration = true;
            // Same sequence as the reference voltage entry, but the link builds a total-voltage
            // calibration frame.
            config.Calibration = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CalibrationTotalVoltage(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);
            // Both voltage entries are added before the group, making it group 0.
            SettingPacks.Add(pack);
            #endregion

            #region 电流配置
            // Group 1 holds charging current, zero current and discharging current, in that order.
            // The Reset commands below depend on the charging entry being at index 0 and the
            // discharging entry at index 2.
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");

            //充电电流校准
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            config.CanCalibration = true;
            config.IsTextBox = true;
            // Calibration sends a charging-current calibration frame built from the current state
            // of the model.
            config.Calibration = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CalibrationChargingCurrent(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            // CanReset goes with the Reset command assigned next; only the charging and
            // discharging entries have one.
            config.CanReset = true;
            // Reset reuses the charging-current calibration. It first sets SetValue of this
            // entry's slot to 0, then builds the same frame, so a reset is a calibration with
            // zero. For example, an entered 12 is replaced by 0 on the background task, and the
            // frame is then built from the model.
            config.Reset = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // This write happens on the background task, not on the caller's thread.
                        // The index pair must stay in step with this entry's position: inserting a
                        // group or entry ahead of it would zero a different setting.
                        DataModel.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack sendPack = link.CalibrationChargingCurrent(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            //零点电流校准
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            config.IsTextBox = true;
            config.CanCalibration = true;
            // Zero-current calibration has only a Calibration command, with no Reset, unlike the
            // entries on either side of it.
            config.Calibration = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CurrentZeroCalibration(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            //放电电流校准
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            config.CanCalibration = true;
            config.IsTextBox = true;
            config.Calibration = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Sends the discharging-current calibration built from the model.
                        SendPack sendPack = link.CalibrationDisChargingCurrent(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            config.CanReset = true;
            // Mirrors the charging Reset. Index 2 is the discharge entry because zero current sits
            // at index 1. That slot is zeroed before the discharging-current calibration is built.
            config.Reset = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        DataModel.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack sendPack = link.CalibrationDisChargingCurrent(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            // The group is added only after all three entries, so their positions are fixed before
            // it becomes group 1.
            SettingPacks.Add(pack);
            #endregion

            #region 设置
            // Group 2 holds one writable text entry whose Write sends a battery-count frame built
            // from the model; it has no Read.
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            config.IsTextBox = true;
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.SetNumberOfBattery(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            SettingPacks.Add(pack);
            #endregion

            #region 平台限流
            // Group 3 holds the start-up current value, with Write and Read, followed by the
            // limiting switch at index 1. The switch's own Write reads that index back.
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            config.SetItemSource(1, 1, 230);
            config.CanWrite = true;
            config.IsTextBox = true;
            config.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writing sends the current-limit parameters, built from the whole model.
                        SendPack sendPack = link.SetCurrentLimitParameters(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            config.CanRead = true;
            // Read passes only DataModel.SelectPack to the link, not the whole model. The command
            // itself updates no entry.
            config.Read = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.ReadCurrentLimitParameters(DataModel.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            config.SetItemSource(5, 1, 100);
            // Shown as a check box. Its BValue, not SetValue, chooses the command sent on Write.
            config.IsCheckBox = true;
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A checked box sends LIMITING_CURRENT_ON and an unchecked one sends
                        // LIMITING_CURRENT_OFF, both for the selected pack.
                        // SystemCfgs[3].Configs[1] points at this entry only while group 3 stays
                        // fourth and the start-up current entry stays ahead of it.
                        SendPack sendPack = link.ControlCommand(DataModel.SystemCfgs[3].Configs[1].BValue ? ControlCategory.LIMITING_CURRENT_ON : ControlCategory.LIMITING_CURRENT_OFF, DataModel.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            SettingPacks.Add(pack);
            #endregion

            #region 间歇充电
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");

            // Group 4 has a single entry with Write only. Unlike most numeric entries here,
            // IsTextBox is not set on it.
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            config.SetItemSource(75, 1, 96);
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The link builds the capacity release percentage frame from the model.
                        SendPack sendPack = link.SetCapacityReleasePercentage(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);

            SettingPacks.Add(pack);
            #endregion

            #region 电池包电量
            // Group 5 carries its commands on the group rather than on its entries. Remaining,
            // full and design capacity have no commands of their own, and one group Read and one
            // group Write cover all three.
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            // Separate local for the capacity entries; each one is added before the next
            // assignment.
            SystemConfig packConfig;

            //定义和设置BMS系统剩余电量
            packConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            packConfig.IsTextBox = true;
            pack.Configs.Add(packConfig);
            //定义和设置BMS系统满电电量 
            packConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            packConfig.IsTextBox = true;
            pack.Configs.Add(packConfig);
            //定义和设置BMS系统设计总电量
            packConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            packConfig.IsTextBox = true;
            pack.Configs.Add(packConfig);

            // These flags pair with the group-level Write and Read assigned below; the entries
            // stay plain text boxes.
            pack.HasRead = true;
            pack.HasWrite = true;
            pack.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A single frame carries the capacity information, built from the model.
                        SendPack sendPack = link.SetPACKCapacityInfo(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Read = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reading requests capacity information for the selected pack only.
                        SendPack sendPack = link.GetPACKCapacityInfo(DataModel.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            SettingPacks.Add(pack);
            #endregion

            #region 电池循环次数
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");

            // Group 6 holds the cycle count as a writable text entry.
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            config.SetItemSource(0, 1, 65535);
            config.IsTextBox = true;
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                // Unlike the other commands, this Write checks the value first, accepting 0
                // through 65534. A value of 65535, or a negative one, makes the command return
                // without resolving the link or sending anything. The check runs synchronously
                // before any task starts. It reads SystemCfgs[6].Configs[0], which is this entry
                // only while it stays first in the seventh group.
                if (DataModel.SystemCfgs[6].Configs[0].SetValue < 65535 && DataModel.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (DataModel.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // The charge-count frame is built from the model after the range check
                            // has passed.
                            SendPack sendPack = link.SetNumberOfCharges(DataModel);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            }, false);
            pack.Configs.Add(config);

            SettingPacks.Add(pack);
            #endregion

            #region 产品信息

            // Group 7 holds BMS and pack product information: two text entries, each with its own
            // Write and no Read.
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            // IsText is set alongside IsTextBox only on the two product-information entries.
            config.IsText = true;
            config.IsTextBox = true;
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The BMS product-information frame is built from the model.
                        SendPack sendPack = link.SetBMSProductInformation(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            config.IsText = true;
            config.IsTextBox = true;
            config.CanWrite = true;
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                var DataModel = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (DataModel.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The pack product-information frame is built from the model, separately
                        // from the BMS one above.
                        SendPack sendPack = link.SetPACKProductInformation(DataModel);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Configs.Add(config);
            SettingPacks.Add(pack);

            #endregion

            // The caller receives the eight groups in the order they were added. The indices used
            // inside the commands above depend on that order.
            return SettingPacks;
        }
    }
}
