/*
 * Builds this protocol's settings screen as an ordered list of titled groups, each holding
 * SystemConfig entries bound to BMSInstance and labelled from string resources. Entries or whole
 * groups get RelayCommands for calibrate, reset, read or write. Each command resolves the BMS,
 * ConfigManager and TaskManager from the container when it runs, looks up the CommunicationLink
 * registered under the selected protocol name, and does nothing unless the BMS is connected. The
 * send runs on a background task that pauses polling, enqueues one frame built by the link, then
 * resumes polling. The fixed indices some commands use into bms.SystemCfgs line up with the order
 * in which groups and entries are added here.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V1 : RS232Protocal
    {
        /// <summary>
        /// Builds a new collection on every call, so each call also creates fresh SystemConfig
        /// objects and commands. The groups are added in this order, indices 0 to 8: voltage,
        /// current, battery count, startup charge current limit, intermittent charge, capacity,
        /// cycle count, product info, and cycle counts per temperature band.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Insertion order into this collection is the index order that the Reset and Write
            // lambdas below rely on, so groups should be added or moved with that in mind.
            ObservableCollection<SystemSettingPack> packs = new ObservableCollection<SystemSettingPack>();

            {
                //电压
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 0 has two calibration entries and neither of them has a Reset command.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");

                {
                    //基准电压设置
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0.0, BMSInstance);
                    // Every entry starts at 0.0 through the constructor; IsTextBox and
                    // CanCalibration only set how the entry is shown and which command it offers.
                    cfg.IsTextBox = true;
                    cfg.CanCalibration = true;
                    // Services are resolved inside the lambda rather than while the list is built,
                    // so the command uses whatever BMS, ConfigManager and protocol selection are
                    // current when the user presses the button.
                    cfg.Calibration = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        // The link is fetched by key, so changing cm.SelectedProtocalName changes
                        // which CommunicationLink builds the frame without rebuilding this list.
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                        // When the BMS is not connected the command returns without sending
                        // anything and without any message.
                        if (bms.IsConnect)
                        {
                            // Task.Factory.StartNew moves the stop, build, enqueue and resume
                            // steps off the thread that invoked the command; the task is started
                            // and not waited on.
                            Task.Factory.StartNew(() =>
                            {
                                // Polling is stopped before the frame is built and queued and
                                // restarted afterwards; if building the frame throws,
                                // ContinuePolling is never reached and polling stays stopped.
                                tm.StopPolling(true);
                                // The frame is built from the BMS state at the moment the task
                                // runs, so it picks up the value the user entered in this entry.
                                SendPack pack = link.CalibrationReferenceVoltage(bms);
                                tm.Transfer_Enqueue(pack);
                                tm.ContinuePolling(true);
                            });
                        }
                    }, false);
                    // This entry sits at index 0 of the voltage group.
                    pack.Configs.Add(cfg);
                }
                {
                    //总压校准
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    cfg.CanCalibration = true;
                    // Same steps as the reference voltage command; only the link method that
                    // builds the frame differs.
                    cfg.Calibration = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                tm.StopPolling(true);
                                SendPack pack = link.CalibrationTotalVoltage(bms);
                                tm.Transfer_Enqueue(pack);
                                tm.ContinuePolling(true);
                            });
                        }
                    }, false);
                    pack.Configs.Add(cfg);

                }
                // The voltage group becomes index 0 of the result.
                packs.Add(pack);
            }
            {
                //电流设置
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 1 holds charge current (entry 0), zero point (entry 1) and discharge
                // current (entry 2); the Reset commands below reach these entries by those
                // positions.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
                {
                    //充电电流校准
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0.0, BMSInstance);
                    cfg.CanCalibration = true;
                    cfg.IsTextBox = true;
                    // Calibration sends the frame built from the value currently in this entry.
                    cfg.Calibration = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                tm.StopPolling(true);
                                SendPack pack = link.CalibrationChargingCurrent(bms);
                                tm.Transfer_Enqueue(pack);
                                tm.ContinuePolling(true);
                            });
                        }
                    }, false);


                    // Reset is offered only on the charge and discharge entries, not on zero-point
                    // calibration.
                    cfg.CanReset = true;
                    cfg.Reset = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                tm.StopPolling(true);
                                // SystemCfgs[1].Configs[0] is the charge-current entry by build
                                // order. Zeroing SetValue first means the same calibration builder
                                // then runs against a BMS whose value is already 0: a typed 12.5,
                                // for example, is overwritten with 0 and that is what gets sent.
                                // The zeroing happens on the background task after polling has
                                // stopped.
                                bms.SystemCfgs[1].Configs[0].SetValue = 0;
                                // Reuses the calibration builder, so the reset frame differs from
                                // a calibration only through the value just zeroed.
                                SendPack pack = link.CalibrationChargingCurrent(bms);
                                tm.Transfer_Enqueue(pack);
                                tm.ContinuePolling(true);
                            });
                        }
                    }, false);

                    // Added at index 0 of the current group, which matches the Configs[0] used by
                    // the Reset above.
                    pack.Configs.Add(cfg);
                }
                {
                    //零点校准
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    cfg.CanCalibration = true;
                    // The zero-point entry has no Reset; its calibration uses its own link
                    // builder.
                    cfg.Calibration = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                tm.StopPolling(true);
                                SendPack pack = link.CurrentZeroCalibration(bms);
                                tm.Transfer_Enqueue(pack);
                                tm.ContinuePolling(true);
                            });
                        }
                    }, false);


                    // Index 1 of the current group; the discharge Reset below skips over it to
                    // Configs[2].
                    pack.Configs.Add(cfg);
                }
                {
                    //放电校准
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0.0, BMSInstance);
                    cfg.CanCalibration = true;
                    cfg.IsTextBox = true;
                    // Discharge calibration follows the same steps as charge calibration, with its
                    // own builder.
                    cfg.Calibration = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                tm.StopPolling(true);
                                SendPack pack = link.CalibrationDisChargingCurrent(bms);
                                tm.Transfer_Enqueue(pack);
                                tm.ContinuePolling(true);
                            });
                        }
                    }, false);


                    cfg.CanReset = true;
                    cfg.Reset = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                tm.StopPolling(true);
                                // SystemCfgs[1].Configs[2] is the discharge entry, the third added
                                // to the current group. As with the charge reset, the value is set
                                // to 0 before the discharge calibration frame is built.
                                bms.SystemCfgs[1].Configs[2].SetValue = 0;
                                SendPack pack = link.CalibrationDisChargingCurrent(bms);
                                tm.Transfer_Enqueue(pack);
                                tm.ContinuePolling(true);
                            });
                        }
                    }, false);

                    // Must stay third in this group for the Configs[2] index above to reach it.
                    pack.Configs.Add(cfg);
                }

                // The current group becomes index 1 of the result, matching SystemCfgs[1] in the
                // two Reset commands.
                packs.Add(pack);
            }
            {
                //BMS_NUM_Setting=BMS设置
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 2 has a single battery-count entry that can only be written.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");

                //Battery_NUM_Setting=电池个数
                SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0.0, BMSInstance);
                cfg.IsTextBox = true;
                cfg.CanWrite = true;
                // The write passes the whole BMS to the builder and does not check the entered
                // count before sending.
                cfg.Write = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack pack = link.SetNumberOfBattery(bms);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                pack.Configs.Add(cfg);
                // Index 2 of the result.
                packs.Add(pack);
            }
            {
                //启动充电电流限制
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 3 pairs a startup charge-current entry with a limit-gear checkbox, in that
                // order.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");


                //启动充电电流
                SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0.0, BMSInstance);
                cfg.SetItemSource(1, 1, 230);
                cfg.CanWrite = true;
                cfg.IsTextBox = true;
                // Writing sends the current-limit parameters built from the whole BMS.
                cfg.Write = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack pack = link.SetCurrentLimitParameters(bms);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                cfg.CanRead = true;
                // Read passes bms.SelectPack instead of the whole BMS; the command only queues the
                // request frame and returns nothing itself.
                cfg.Read = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);

                // The startup current entry is index 0 of group 3, so the checkbox added next is
                // index 1.
                pack.Configs.Add(cfg);




                //充电电流限制档位
                cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0.0, BMSInstance);
                // The same cfg variable is reused for the second entry; the first is already in
                // the group, so reassigning the variable leaves it in place.
                cfg.SetItemSource(5, 1, 100);
                // This is the only entry in the method shown as a checkbox, and its write reads
                // the boolean BValue rather than SetValue.
                cfg.IsCheckBox = true;
                cfg.CanWrite = true;
                cfg.Write = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            // SystemCfgs[3].Configs[1] is this checkbox by build order. Checked
                            // sends OpenFunction and unchecked sends CloseFunction, both addressed
                            // to bms.SelectPack. BValue is read when the task runs, not when the
                            // command was invoked.
                            SendPack pack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.OpenFunction : ControlCategory.CloseFunction, bms.SelectPack);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                pack.Configs.Add(cfg);


                // Index 3 of the result, matching the SystemCfgs[3] read above.
                packs.Add(pack);
            }
            {
                //间歇充电设置
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 4 has one intermittent-charge threshold entry that can be written.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
                //间歇充电阈值
                SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0.0, BMSInstance);
                // Unlike most entries here, this one does not set IsTextBox; only SetItemSource
                // and the write command are configured.
                cfg.SetItemSource(75, 1, 96);
                cfg.CanWrite = true;
                cfg.Write = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            // The frame comes from SetCapacityReleasePercentage and is built from
                            // the whole BMS.
                            SendPack pack = link.SetCapacityReleasePercentage(bms);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                pack.Configs.Add(cfg);
                // Index 4 of the result.
                packs.Add(pack);
            }
            {
                //电量信息
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 5 shows three capacity values whose entries have no commands of their own;
                // reading and writing happen for the whole group at once.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");

                //剩余容量
                {
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    // Remaining capacity is entry 0 of this group, followed by full capacity and
                    // design capacity.
                    pack.Configs.Add(cfg);
                }
                {
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    pack.Configs.Add(cfg);
                }
                {
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    pack.Configs.Add(cfg);
                }

                // HasRead and HasWrite turn on the group-level commands assigned below instead of
                // per-entry ones.
                pack.HasRead = true;
                pack.HasWrite = true;

                // One write frame covers all three capacity values and is built from the whole
                // BMS.
                pack.Write = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack pack = link.SetPACKCapacityInfo(bms);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                // One read request for all three values, addressed through bms.SelectPack.
                pack.Read = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack pack = link.GetPACKCapacityInfo(bms.SelectPack);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                // Index 5 of the result.
                packs.Add(pack);
            }
            {
                //循环信息
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 6 holds the cycle count, the only write command in this method that checks
                // the value before sending.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
                {
                    //已循环次数
                    SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
                    // The same cycle-count label is reused in group 8, but there it is prefixed
                    // with a temperature band.
                    cfg.SetItemSource(0, 1, UInt16.MaxValue);
                    cfg.IsTextBox = true;
                    cfg.CanWrite = true;
                    cfg.Write = new RelayCommand(() =>
                    {
                        BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                        // SystemCfgs[6].Configs[0] is this entry by build order. The check accepts
                        // 0 to 65534: 65535 fails the strict less-than test, and 70000 or -1 also
                        // fail, so nothing is sent and no message is shown. The check runs before
                        // the connection test and before the other services are resolved.
                        if (bms.SystemCfgs[6].Configs[0].SetValue < UInt16.MaxValue && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                        {
                            ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                            TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    tm.StopPolling(true);
                                    // Reached only for an in-range value on a connected BMS.
                                    SendPack pack = link.SetNumberOfCharges(bms);
                                    tm.Transfer_Enqueue(pack);
                                    tm.ContinuePolling(true);
                                });
                            }
                        }
                    }, false);
                    pack.Configs.Add(cfg);
                }

                // Index 6 of the result, matching the SystemCfgs[6] used in the range check.
                packs.Add(pack);
            }
            {
                //PACK生产厂家
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // Group 7 holds two write-only entries for producer information, each with its own
                // link builder.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");

                //BMS生产厂家
                SystemConfig cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0.0, BMSInstance);
                // IsText is set only on the two entries in this group, alongside IsTextBox.
                cfg.IsText = true;
                cfg.IsTextBox = true;
                cfg.CanWrite = true;
                // The BMS producer write sends SetBMSProductInformation built from the whole BMS.
                cfg.Write = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack pack = link.SetBMSProductInformation(bms);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                pack.Configs.Add(cfg);

                //PACE生产厂家
                cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0.0, BMSInstance);
                // The second entry reuses cfg after the first has been added, so both remain in
                // the group.
                cfg.IsText = true;

                cfg.IsTextBox = true;
                cfg.CanWrite = true;
                // Same steps as the BMS producer write, but it uses the PACK builder.
                cfg.Write = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack pack = link.SetPACKProductInformation(bms);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                pack.Configs.Add(cfg);
                // Index 7 of the result.
                packs.Add(pack);

            }

            {
                //温度区内充电循环次数
                SystemSettingPack pack = new SystemSettingPack(BMSInstance);
                // This title uses the same resource key as group 6, so two groups show the same
                // heading.
                pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
                {
                    // Each label joins a fixed temperature range with the localized cycle-count
                    // text; the five ranges run from -20℃ to 60℃, and each one starts where the
                    // previous one ends.
                    SystemConfig cfg = new SystemConfig("-20℃-0℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
                    // These five entries are display-only, with no per-entry command and no write
                    // at group level.
                    cfg.IsTextBox = true;
                    pack.Configs.Add(cfg);
                }
                {
                    SystemConfig cfg = new SystemConfig("0℃-15℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    pack.Configs.Add(cfg);
                }
                {
                    SystemConfig cfg = new SystemConfig("15℃-35℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    pack.Configs.Add(cfg);
                }
                {
                    SystemConfig cfg = new SystemConfig("35℃-50℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    pack.Configs.Add(cfg);
                }
                {
                    SystemConfig cfg = new SystemConfig("50℃-60℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
                    cfg.IsTextBox = true;
                    pack.Configs.Add(cfg);
                }
                // Only HasRead is set, so this group offers reading and no writing.
                pack.HasRead = true;
                pack.Read = new RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            // A single GetSpecialPara request for the selected pack fetches the
                            // group's values; filling the five entries is left to whatever handles
                            // the reply.
                            SendPack pack = link.GetSpecialPara(bms.SelectPack);
                            tm.Transfer_Enqueue(pack);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                // Index 8, the last group in the result.
                packs.Add(pack);
            }

            // The caller receives the groups in insertion order, which is the order that the fixed
            // SystemCfgs indices above match.
            return packs;
        }
    }
}
