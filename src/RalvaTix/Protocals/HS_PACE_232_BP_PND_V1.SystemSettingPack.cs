/*
 * Builds the system-settings screen for this RS-232 protocol as an ordered list of groups:
 * calibration of voltage and current, battery count, start-up current limiting, intermittent
 * charging, capacity, cycle count, product information and SOC thresholds. Each group is a
 * SystemSettingPack with a localized title and SystemConfig entries, and its buttons are
 * RelayCommands bound to a calibration, reset, read or write action. Every command follows one
 * path when clicked: it resolves the BMS, ConfigManager, TaskManager and the CommunicationLink of
 * the selected protocol, checks that the BMS is connected, and then on a worker task pauses
 * polling, builds one SendPack, enqueues it and resumes polling. Some commands locate their entry
 * in bms.SystemCfgs by position, so the order in which groups and entries are added here is part
 * of the contract.
 */
using RalvaTix;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Interface;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_PND_V1 : RS232Protocal
    {

        /// <summary>
        /// Returns a new collection on each call and sends nothing itself; frames go out only when
        /// a user runs one of the attached commands. Group order is: 0 voltage, 1 current, 2 BMS, 3
        /// start-up, 4 intermittent charging, 5 capacity, 6 cycle count, 7 product information, 8
        /// SOC. The hard-coded indices below (SystemCfgs[1], [3], [6]) follow this order, so
        /// inserting, removing or reordering a group or entry must be matched there.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Groups are added in display order, and that order also fixes the index each group
            // gets in bms.SystemCfgs.
            ObservableCollection<SystemSettingPack> pcks = new ObservableCollection<SystemSettingPack>();

            #region 采集设置
            #region 电压设置
            // Group 0: voltage calibration. Both of its entries have a Calibration command only,
            // with no Read, Write or Reset.
            SystemSettingPack displayPack = new SystemSettingPack(BMSInstance);
            displayPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");  //电压
            // Each SystemConfig gets its label from a resource key, an initial value of 0 and the
            // BMSInstance it is bound to; the resource key decides the displayed text, not the
            // variable name.
            SystemConfig config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);  //基准电压校准
            config.IsTextBox = true;
            config.CanCalibration = true;
            // Calibration is a button action: the value typed into the text box is not passed as
            // an argument, and the link method receives the whole BMS object instead.
            config.Calibration = new RelayCommand(() =>
            {
                // Services are looked up each time the command runs rather than when the pack is
                // built, so a command created early still uses whatever instances are registered
                // when it is clicked.
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                // The link is fetched by key, using the protocol name that is selected at click
                // time, so switching protocols changes which link builds the pack without
                // rebuilding these groups.
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                // When the BMS is not connected the command returns quietly: nothing is queued and
                // the user gets no message.
                if (bms.IsConnect)
                {
                    // The task is started and not awaited, so the command returns at once and the
                    // UI thread is not blocked while polling is paused and the frame is queued.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused before the frame is built and queued so this one-off
                        // request is not mixed in with the regular poll traffic; ContinuePolling
                        // must follow on every path or polling stays stopped.
                        taskManager.StopPolling(true);
                        SendPack pk = link.CalibrationReferenceVoltage(bms);
                        // The frame is only queued here; ContinuePolling runs right after
                        // enqueueing and does not wait for a reply.
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);

                    });
                }

            });
            displayPack.Configs.Add(config);
            // Same pattern as the base-voltage entry, but the frame comes from
            // CalibrationTotalVoltage.
            SystemConfig config1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);  //总压校准
            config1.IsTextBox = true;
            config1.CanCalibration = true;
            config1.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);

                    });
                }

            });
            displayPack.Configs.Add(config1);

            // Becomes group index 0.
            pcks.Add(displayPack);
            #endregion

            #region 电流设置
            // Group 1: current calibration. The reset commands below reach into SystemCfgs[1] by
            // position, so this group must stay second.
            SystemSettingPack displayPack1 = new SystemSettingPack(BMSInstance);
            displayPack1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");  //电流
            // Added first, so it is SystemCfgs[1].Configs[0]; the charge-current reset depends on
            // that position.
            SystemConfig config2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);  //充电电流校准
            config2.CanCalibration = true;
            config2.IsTextBox = true;
            config2.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            // Only the charge and discharge entries get a Reset action; zero-current calibration
            // has none.
            config2.CanReset = true;
            // Reset reuses the charge-current calibration frame with the target zeroed instead of
            // having its own protocol call.
            config2.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Zeroes SystemCfgs[1].Configs[0], the charge-current entry, on the worker
                        // thread after polling is paused and before the same bms object is handed
                        // to CalibrationChargingCurrent. A value typed there, say 50, is
                        // overwritten and is not restored afterwards.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack pk = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            // Position 0 inside group 1.
            displayPack1.Configs.Add(config2);
            // Position 1 in group 1. It has Calibration only and is not referenced by index
            // elsewhere in this method.
            SystemConfig config3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);  //零位电流校准
            config3.IsTextBox = true;
            config3.CanCalibration = true;
            config3.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Zero calibration uses a separate link method, CurrentZeroCalibration,
                        // rather than one of the charge or discharge builders.
                        SendPack pk = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            displayPack1.Configs.Add(config3);
            // Position 2 in group 1, which the discharge reset addresses as
            // SystemCfgs[1].Configs[2].
            SystemConfig config4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);  //放电电流校准
            config4.CanCalibration = true;
            config4.IsTextBox = true;
            config4.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            config4.CanReset = true;
            // Mirrors the charge-current reset: the target is zeroed first and then the discharge
            // calibration frame is sent.
            config4.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs[1].Configs[2] is the discharge-current entry built just
                        // above, because config2 and config3 were added before it. Moving config3
                        // would make this line clear a different entry.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack pk = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            displayPack1.Configs.Add(config4);

            // Becomes group index 1.
            pcks.Add(displayPack1);
            #endregion
            #endregion

            #region 系统设置

            #region BMS设置
            // Group 2: battery count. It has a single write-only entry.
            SystemSettingPack displayPackBMS = new SystemSettingPack(BMSInstance);
            displayPackBMS.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");  //BMS设置
            SystemConfig configBMS_0 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);  //电池数量设置
            configBMS_0.IsTextBox = true;
            configBMS_0.CanWrite = true;
            // Write passes the whole bms to SetNumberOfBattery; the value is not handed over by
            // this command.
            configBMS_0.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            displayPackBMS.Configs.Add(configBMS_0);

            // Becomes group index 2.
            pcks.Add(displayPackBMS);
            #endregion
            #region 启动设置
            // Group 3: start-up current. It holds a numeric entry and a check-box entry, and the
            // check box is read back as SystemCfgs[3].Configs[1].
            SystemSettingPack displayPack4 = new SystemSettingPack(BMSInstance);
            displayPack4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");  //启动设置
            SystemConfig config9 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);  //启动电流
            config9.SetItemSource(1, 1, 230);
            config9.CanWrite = true;
            config9.IsTextBox = true;
            // Write sends SetCurrentLimitParameters(bms) using the BMS state at the moment the
            // worker task runs.
            config9.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            config9.CanRead = true;
            // Read commands pass bms.SelectPack rather than the whole bms, while write commands in
            // this method pass bms.
            config9.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            // Position 0 in group 3.
            displayPack4.Configs.Add(config9);
            // Added second, so it is SystemCfgs[3].Configs[1], the index its own Write command
            // reads.
            SystemConfig config10 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);  //限流档位
            config10.SetItemSource(5, 1, 100);
            // This entry is shown as a check box, and its boolean BValue decides which control
            // command is sent.
            config10.IsCheckBox = true;
            config10.CanWrite = true;
            config10.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The control category is chosen from the check box: BValue true sends
                        // EnableLimitCurrent, false sends DisableLimitCurrent, both aimed at
                        // SelectPack. The state is read inside the task, so the value at execution
                        // time is used, not the value at click time.
                        SendPack pk = link.ControlCommand(
                            bms.SystemCfgs[3].Configs[1].BValue
                            ? ControlCategory.EnableLimitCurrent
                            : ControlCategory.DisableLimitCurrent,
                            bms.SelectPack);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            // Position 1 in group 3.
            displayPack4.Configs.Add(config10);
            pcks.Add(displayPack4);
            #endregion

            #region 间断充电设置
            // Group 4: intermittent charging threshold.
            SystemSettingPack displayPack7 = new SystemSettingPack(BMSInstance);
            displayPack7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");  //间断充电设置
            SystemConfig config16 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);  //间断充电门限
            // Unlike most entries here, this one does not set IsTextBox, so it uses whichever
            // input SystemConfig selects by default for an item source.
            config16.SetItemSource(75, 1, 96);
            config16.CanWrite = true;
            config16.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The threshold is sent through SetCapacityReleasePercentage, which takes
                        // the whole bms.
                        SendPack pk = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            displayPack7.Configs.Add(config16);
            // Becomes group index 4.
            pcks.Add(displayPack7);
            #endregion

            #region 电量校正
            // Group 5: capacity. Its three entries carry no commands of their own; reading and
            // writing happen once for the whole group through the pack-level Read and Write
            // commands.
            SystemSettingPack dispPk = new SystemSettingPack(BMSInstance);
            dispPk.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");  //电量
            SystemConfig bcfg1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);  //剩余容量
            bcfg1.IsTextBox = true;
            // Remaining capacity. It is a text box only, with no per-entry action.
            dispPk.Configs.Add(bcfg1);

            SystemConfig bcfg2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);  //满充容量
            bcfg2.IsTextBox = true;
            dispPk.Configs.Add(bcfg2);

            SystemConfig bcfg3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);  //设计容量
            bcfg3.IsTextBox = true;
            dispPk.Configs.Add(bcfg3);

            // HasRead and HasWrite switch on the group-level buttons, and they only work together
            // with the Read and Write commands assigned below.
            dispPk.HasRead = true;
            dispPk.HasWrite = true;
            // A single SetPACKCapacityInfo frame covers the whole group, so remaining, full and
            // design capacity are written together and cannot be written one at a time.
            dispPk.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            // Reads all capacity values for the selected pack with a single GetPACKCapacityInfo
            // request.
            dispPk.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            // Becomes group index 5.
            pcks.Add(dispPk);
            #endregion


            #region 循环次数
            // Group 6: cycle count. Its Write command reads its own value back as
            // SystemCfgs[6].Configs[0], so this group must stay seventh.
            SystemSettingPack displayPack8 = new SystemSettingPack(BMSInstance);
            displayPack8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");  //循环次数设置
            SystemConfig config15 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);  //循环次数
            // The range arguments are passed as given; the Write command below applies its own
            // separate bounds check.
            config15.SetItemSource(0, 1, 65535);
            config15.IsTextBox = true;
            config15.CanWrite = true;
            config15.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // The range is checked before any service beyond the BMS is resolved. For example,
                // 300 passes, while -1 or 65535 fail and the command does nothing, even when
                // connected, with no message to the user.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // SetNumberOfCharges takes the whole bms, so the value checked above
                            // must still be in SystemCfgs[6].Configs[0] when the task runs.
                            SendPack pk = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pk);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }

            });
            displayPack8.Configs.Add(config15);
            // Becomes group index 6.
            pcks.Add(displayPack8);
            #endregion

            #region 产品信息设置
            // Group 7: product information, with two write-only text entries.
            SystemSettingPack displayPack5 = new SystemSettingPack(BMSInstance);
            displayPack5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");  //产品信息
            SystemConfig config11 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);  //BMS产品信息
            // IsText together with IsTextBox marks the entry as free text rather than a number;
            // both entries in this group set the pair.
            config11.IsText = true;
            config11.IsTextBox = true;
            config11.CanWrite = true;
            config11.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // BMS product information is written through its own link method, separate
                        // from the PACK information written by the next entry.
                        SendPack pk = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            displayPack5.Configs.Add(config11);

            SystemConfig config12 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);  //PACE产品信息
            config12.IsText = true;
            config12.IsTextBox = true;
            config12.CanWrite = true;
            config12.CanWrite = true;
            config12.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes the PACK product information through SetPACKProductInformation,
                        // passing the whole bms.
                        SendPack pk = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }

            });
            displayPack5.Configs.Add(config12);
            // Becomes group index 7.
            pcks.Add(displayPack5);

            #endregion

            #region SOC

            // Group 8: SOC stop thresholds. Each entry has its own Read and Write, unlike the
            // capacity group, which shares one pair for the whole group.
            SystemSettingPack displayPack6 = new SystemSettingPack(BMSInstance);
            displayPack6.Title = ResourceManager.Current.GetStringResourceByKey("SOCThreshold");  //SOC门限
            SystemConfig config13 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("LowSOCStopThreshold"), 0, BMSInstance);  //低SOC门限
            config13.IsTextBox = true;
            config13.CanWrite = true;
            config13.CanRead = true;
            // Reads the low-SOC cut-off for SelectPack; the Write below sends
            // SetLowBatteryCutOffParameters with the whole bms.
            config13.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.GetLowBatteryCutOffParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            config13.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.SetLowBatteryCutOffParameters(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            displayPack6.Configs.Add(config13);
            SystemConfig config14 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("HighSOCStopThreshold"), 0, BMSInstance);  //高SOC门限
            config14.IsTextBox = true;
            config14.CanWrite = true;
            config14.CanRead = true;
            // Same read/write pairing as the low threshold, using the high cut-off link methods.
            config14.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.GetHighBatteryCutOffParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            config14.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager chk = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pk = link.SetHighBatteryCutOffParameters(bms);
                        taskManager.Transfer_Enqueue(pk);
                        taskManager.ContinuePolling(true);
                    });
                }


            });
            displayPack6.Configs.Add(config14);
            // Becomes group index 8, the last group.
            pcks.Add(displayPack6);


            #endregion


            #endregion
            // The caller receives the groups in the order they were added, and the index-based
            // commands above rely on that order when they look entries up in bms.SystemCfgs.
            return pcks;
        }
    }
}
