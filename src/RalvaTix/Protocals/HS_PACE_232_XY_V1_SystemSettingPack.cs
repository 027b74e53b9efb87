/*
 * Builds this protocol's system-settings page as an ordered collection of titled groups. Each
 * group holds SystemConfig entries whose commands send frames to the battery management system.
 * Every command looks up the BMS, ConfigManager and TaskManager from SimpleIoc when it runs, along
 * with the CommunicationLink registered under the selected protocol name. A click therefore uses
 * the protocol selected at that moment, not the one selected when this page was built. When the
 * BMS reports a connection, a background task pauses polling, queues the frame the link builds,
 * and resumes polling; otherwise the command does nothing. Several commands reach entries through
 * fixed bms.SystemCfgs indices, so the group order and entry order built here must stay in step
 * with them.
 */
using System.Threading.Tasks;
using RalvaTix.Abstract;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Interface;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using RalvaTix.Common;
namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_XY_V1 : RS232Protocal
    {
        /// <summary>
        /// 生成系统设置参数模型
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack ()
        {
            // Groups are added in a fixed order: voltage 0, current 1, battery count 2, start-up
            // current 3, intermittent charge 4, capacity 5, cycle count 6, product info 7.
            // Commands below index bms.SystemCfgs by these positions, so inserting or reordering a
            // group shifts the entries those indices reach.
            ObservableCollection<SystemSettingPack> systemCfgs = new ObservableCollection<SystemSettingPack>();
            {
                // Each group and each entry sits in its own brace block so the same local name can
                // be reused; the blocks add no behavior of their own.
                SystemSettingPack systemSettingPack_Voltage = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage")
                };
                {
                    // Every SystemConfig starts with the value 0 and is tied to BMSInstance.
                    // Calibration entries expose only a Calibration command, and the link method
                    // receives the whole BMS object rather than the entry's value.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance)
                    {
                        IsTextBox = true,
                        CanCalibration = true,
                        Calibration = new RelayCommand(() =>
                        {
                            // Services are resolved inside the command, not captured at build
                            // time, so the BMS and the link are whichever ones are registered when
                            // the button is pressed.
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            // The link is fetched by key from the protocol name selected in
                            // ConfigManager, so it is the link registered under that name, which
                            // need not be this class.
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            // Without a connection the command returns quietly: no frame is queued
                            // and polling is left as it was.
                            if (bms.IsConnect)
                            {
                                // StartNew hands the work to a background task, so the command
                                // returns at once and the thread that ran it is not held while
                                // polling is paused and the frame is queued.
                                Task.Factory.StartNew(() =>
                                {
                                    // The order matters: polling is stopped first, the single
                                    // command frame is queued while it is paused, and polling is
                                    // resumed only after the enqueue call returns.
                                    taskManager.StopPolling(true);
                                    // The frame is built by the link when the task runs, with the
                                    // BMS object as its input.
                                    taskManager.Transfer_Enqueue(link.CalibrationReferenceVoltage(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_Voltage.Configs.Add(systemConfig);
                }

                {
                    // Total-voltage calibration follows the same pause, queue, resume pattern as
                    // the base-voltage entry. It differs only in the link method that builds the
                    // frame.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance)
                    {
                        IsTextBox = true,
                        CanCalibration = true,
                        Calibration = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    taskManager.Transfer_Enqueue(link.CalibrationTotalVoltage(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_Voltage.Configs.Add(systemConfig);
                }
                // The voltage group becomes index 0 of the collection.
                systemCfgs.Add(systemSettingPack_Voltage);
            }
            {
                SystemSettingPack systemSettingPack_Current = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current")
                };
                {
                    // Charge current offers both calibration and reset. It is entry 0 of the
                    // current group, which is the position the reset command below writes through.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance)
                    {
                        CanCalibration = true,
                        IsTextBox = true,
                        Calibration = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    // Calibrating charge current sends CalibrationChargingCurrent;
                                    // the reset below sends this same frame.
                                    taskManager.Transfer_Enqueue(link.CalibrationChargingCurrent(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        }),
                        CanReset = true,
                        Reset = new RelayCommand(() =>
                        {
                            // Reset reuses the charge-current calibration frame after forcing the
                            // entry's SetValue to zero, so a reset amounts to a calibration with
                            // the value 0.
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    // Indices [1][0] reach this charge-current entry only because
                                    // the current group is the second group and this is its first
                                    // entry. The zero is set inside the task, after polling stops
                                    // and before the frame is built.
                                    bms.SystemCfgs[1].Configs[0].SetValue = 0;
                                    taskManager.Transfer_Enqueue(link.CalibrationChargingCurrent(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_Current.Configs.Add(systemConfig);
                }

                {
                    // Zero-current calibration has no reset and goes through
                    // CurrentZeroCalibration rather than the charge or discharge calibration
                    // methods.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance)
                    {
                        IsTextBox = true,
                        CanCalibration = true,
                        Calibration = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    taskManager.Transfer_Enqueue(link.CurrentZeroCalibration(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_Current.Configs.Add(systemConfig);
                }

                {
                    // Discharge current ends up at index 2 of the current group because the
                    // zero-current entry was added between it and charge current.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance)
                    {
                        CanCalibration = true,
                        IsTextBox = true,
                        Calibration = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    taskManager.Transfer_Enqueue(link.CalibrationDisChargingCurrent(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        }),
                        CanReset = true,
                        Reset = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    // Like the charge reset, this zeroes [1][2], the discharge
                                    // entry, and then sends the ordinary discharge calibration
                                    // frame. Adding an entry earlier in the current group would
                                    // make this reset zero a different entry.
                                    bms.SystemCfgs[1].Configs[2].SetValue = 0;
                                    taskManager.Transfer_Enqueue(link.CalibrationDisChargingCurrent(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_Current.Configs.Add(systemConfig);
                }

                // The current group becomes index 1.
                systemCfgs.Add(systemSettingPack_Current);
            }

            {
                SystemSettingPack systemSettingPack_BMS_NUM_Setting = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting")
                };

                {
                    // The battery count has only a write command, with no read or calibration.
                    // SetNumberOfBattery receives the whole BMS object.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance)
                    {
                        IsTextBox = true,
                        CanWrite = true,
                        Write = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    taskManager.Transfer_Enqueue(link.SetNumberOfBattery(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_BMS_NUM_Setting.Configs.Add(systemConfig);
                }
                // The battery-count group becomes index 2.
                systemCfgs.Add(systemSettingPack_BMS_NUM_Setting);
            }

            {
                SystemSettingPack systemSettingPack_StartCurrentUp_Setting = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting")
                };
                { // 限流点
                    // This start-up current entry is index 0 of group 3 and is the only entry with
                    // its own read command alongside a write command.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
                    // Compare the 75–96 entry below, whose comment names its minimum and maximum:
                    // by that pattern the first and last arguments bound the values, here 1 and
                    // 230, and the middle one is the step.
                    systemConfig.SetItemSource(1, 1, 230);
                    systemConfig.CanWrite = true;
                    systemConfig.IsTextBox = true;
                    systemConfig.Write = new RelayCommand(() =>
                    {
                        BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                        ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                        TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                taskManager.StopPolling(true);
                                taskManager.Transfer_Enqueue(link.SetCurrentLimitParameters(bms));
                                taskManager.ContinuePolling(true);
                            });
                        }
                    });
                    systemConfig.CanRead = true;
                    // The read passes only bms.SelectPack, the selected pack, while the write
                    // above passes the whole BMS object.
                    systemConfig.Read = new RelayCommand(() =>
                    {
                        BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                        ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                        TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                taskManager.StopPolling(true);
                                taskManager.Transfer_Enqueue(link.ReadCurrentLimitParameters(bms.SelectPack));
                                taskManager.ContinuePolling(true);
                            });
                        }
                    });
                    systemSettingPack_StartCurrentUp_Setting.Configs.Add(systemConfig);
                }

                {
                    // The limit gear entry is a checkbox at index 1 of group 3. It also gets an
                    // item source of (5, 1, 100), but the write command below looks only at the
                    // checkbox state.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
                    systemConfig.SetItemSource(5, 1, 100);
                    systemConfig.IsCheckBox = true;
                    systemConfig.CanWrite = true;
                    systemConfig.Write = new RelayCommand(() =>
                    {
                        BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                        ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                        TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                taskManager.StopPolling(true);
                                // The BValue of [3][1], which is this checkbox, picks the control
                                // code: checked sends StartupLimitingCurrent and unchecked sends
                                // StopLimitingCurrent, both aimed at the selected pack. Moving
                                // this entry or its group would make the command read another
                                // entry's BValue.
                                taskManager.Transfer_Enqueue(link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.StartupLimitingCurrent : ControlCategory.StopLimitingCurrent, bms.SelectPack));
                                taskManager.ContinuePolling(true);
                            });
                        }
                    });
                    systemSettingPack_StartCurrentUp_Setting.Configs.Add(systemConfig);
                }
                // The start-up current group becomes index 3.
                systemCfgs.Add(systemSettingPack_StartCurrentUp_Setting);
            }

            {
                SystemSettingPack systemSettingPack_IntermitentChargeSetting = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting")
                };
                {
                    //最小75%，最大96%
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
                    // This entry sets neither IsTextBox nor IsCheckBox. With a step of 1 from 75
                    // to 96, the source spans 22 values if both ends are included.
                    systemConfig.SetItemSource(75, 1, 96);
                    systemConfig.CanWrite = true;
                    systemConfig.Write = new RelayCommand(() =>
                    {
                        BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                        ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                        TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                        if (bms.IsConnect)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                taskManager.StopPolling(true);
                                // The percentage is sent by SetCapacityReleasePercentage, which
                                // again receives the whole BMS object rather than the chosen
                                // value.
                                taskManager.Transfer_Enqueue(link.SetCapacityReleasePercentage(bms));
                                taskManager.ContinuePolling(true);
                            });
                        }
                    });
                    systemSettingPack_IntermitentChargeSetting.Configs.Add(systemConfig);
                }
                // The intermittent charge group becomes index 4.
                systemCfgs.Add(systemSettingPack_IntermitentChargeSetting);
            }

            {
                SystemSettingPack systemSettingPack_Electricity = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity")
                };
                {
                    // The three capacity entries (remaining, full and design) have no commands of
                    // their own. They are handled together by the group-level commands below.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance)
                    {
                        IsTextBox = true
                    };
                    systemSettingPack_Electricity.Configs.Add(systemConfig);
                }

                {
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance)
                    {
                        IsTextBox = true
                    };
                    systemSettingPack_Electricity.Configs.Add(systemConfig);
                }

                {
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance)
                    {
                        IsTextBox = true
                    };
                    systemSettingPack_Electricity.Configs.Add(systemConfig);
                }
                // This is the only group with group-level read and write. HasRead and HasWrite
                // flag the group, and its Write and Read properties hold the commands.
                systemSettingPack_Electricity.HasRead = true;
                systemSettingPack_Electricity.HasWrite = true;
                systemSettingPack_Electricity.Write = new RelayCommand(() =>
                {
                    BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // One write command serves all three capacity entries. It queues a
                            // single SetPACKCapacityInfo frame built from the whole BMS object.
                            taskManager.Transfer_Enqueue(link.SetPACKCapacityInfo(bms));
                            taskManager.ContinuePolling(true);
                        });
                    }
                });
                systemSettingPack_Electricity.Read = new RelayCommand(() =>
                {
                    BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // Reading queries the selected pack only, in the same way as the
                            // start-up current read.
                            taskManager.Transfer_Enqueue(link.GetPACKCapacityInfo(bms.SelectPack));
                            taskManager.ContinuePolling(true);
                        });
                    }
                });
                // The capacity group becomes index 5.
                systemCfgs.Add(systemSettingPack_Electricity);
            }

            {
                SystemSettingPack systemSettingPack_Circle = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle")
                };
                {
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
                    // The item source spans 0 to 65535 in steps of 1.
                    systemConfig.SetItemSource(0, 1, 65535);
                    systemConfig.IsTextBox = true;
                    systemConfig.CanWrite = true;
                    systemConfig.Write = new RelayCommand(() =>
                    {
                        BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                        // The guard accepts only 0 through 65534. A SetValue of 65535 fails the
                        // strict less-than and a negative value fails the lower bound; in both
                        // cases the command does nothing, and the connection is never checked. The
                        // guard reads [6][0], which is this entry, so the group must stay at index
                        // 6.
                        if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                        {
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    // SetNumberOfCharges receives the whole BMS object; the value
                                    // checked above is not passed on its own.
                                    taskManager.Transfer_Enqueue(link.SetNumberOfCharges(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        }
                    });
                    systemSettingPack_Circle.Configs.Add(systemConfig);
                }
                // The cycle-count group becomes index 6.
                systemCfgs.Add(systemSettingPack_Circle);
            }

            {
                SystemSettingPack systemSettingPack_ProductInfo = new SystemSettingPack(BMSInstance)
                {
                    Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo")
                };
                {
                    // Product information entries set IsText as well as IsTextBox and have only a
                    // write command. BMS and pack information go through separate link methods.
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance)
                    {
                        IsText = true,
                        IsTextBox = true,
                        CanWrite = true,
                        Write = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    taskManager.Transfer_Enqueue(link.SetBMSProductInformation(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_ProductInfo.Configs.Add(systemConfig);
                }
                {
                    SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance)
                    {
                        IsText = true,
                        IsTextBox = true,
                        CanWrite = true,
                        Write = new RelayCommand(() =>
                        {
                            BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                            ConfigManager cfgMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(cfgMgr.SelectedProtocalName);
                            if (bms.IsConnect)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    taskManager.StopPolling(true);
                                    // The pack entry sends SetPACKProductInformation, while the
                                    // BMS entry above sends SetBMSProductInformation; both receive
                                    // the whole BMS object.
                                    taskManager.Transfer_Enqueue(link.SetPACKProductInformation(bms));
                                    taskManager.ContinuePolling(true);
                                });
                            }
                        })
                    };
                    systemSettingPack_ProductInfo.Configs.Add(systemConfig);
                }
                // The product info group becomes index 7, the last one.
                systemCfgs.Add(systemSettingPack_ProductInfo);
            }
            // Each call returns a new collection. No command captures the local collection or
            // entry variables; each finds entries again through the BMS resolved from SimpleIoc
            // when it runs.
            return systemCfgs;
        }
    }
}
