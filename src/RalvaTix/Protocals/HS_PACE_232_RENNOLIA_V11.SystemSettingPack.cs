/*
 * Builds this protocol's list of system-setting groups. Each group is a SystemSettingPack holding
 * SystemConfig entries with localized labels, plus RelayCommands for calibrate, reset, read and
 * write. When one of these commands runs, it resolves BMS, ConfigManager and TaskManager from
 * SimpleIoc, and a CommunicationLink from ServiceLocator keyed by the selected protocol name. It
 * does nothing unless the BMS reports a connection. Otherwise, on a background task, it pauses
 * polling, has the link build a SendPack, enqueues it and resumes polling. Several commands reach
 * into bms.SystemCfgs by fixed group and entry indices that match the order this method adds them,
 * so that order and those indices must change together.
 */
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Model;
using RalvaTix.Interface;
using RalvaTix.Model.Setting;
using CommonServiceLocator;
using RalvaTix.Abstract;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V11 : RS232Protocal
    {
        /// <summary>
        /// Nothing is sent to the device while the list is built; frames go out only when a command
        /// runs. Groups are added in this order: 0 voltage, 1 current, 2 battery count, 3 start-up
        /// current, 4 intermittent charge, 5 capacity, 6 cycle count, 7 product info, 8
        /// temperature-banded cycle counts. The indices used inside later lambdas follow this
        /// order.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // A new collection is made on every call, so each caller gets its own packs, entries
            // and commands.
            ObservableCollection<SystemSettingPack> systemSettingPacks = new ObservableCollection<SystemSettingPack>();

            // Group 0 holds two voltage entries. Each is a text box that can only be calibrated;
            // neither has read or write commands.
            SystemSettingPack systemSettingPackV = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage")
            };

            // Every entry built here passes 0 as the second constructor argument and shares
            // BMSInstance.
            SystemConfig config_v_base = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true
            };
            // The lambda resolves its services when it runs, not when the pack is built, so the
            // link follows whatever protocol name ConfigManager holds at that moment. The bms it
            // acts on comes from SimpleIoc and is looked up separately from the BMSInstance given
            // to the constructors.
            config_v_base.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                // When the BMS is not connected, the command returns silently and nothing is
                // queued.
                if (bms.IsConnect)
                {
                    // StartNew moves the pause, build, enqueue and resume steps onto a thread-pool
                    // thread, so the thread that executed the command does not wait for them.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is stopped before the frame is built and resumed after it is
                        // enqueued. These three steps run in this order within one task, so the
                        // calibration frame is queued while the poll cycle is paused.
                        taskManager.StopPolling(true);
                        // The reference-voltage frame is built from the whole bms object; the
                        // lambda passes no value of its own.
                        SendPack cmd = link.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackV.Configs.Add(config_v_base);

            // The total-voltage entry follows the same calibrate-only pattern as the base-voltage
            // entry, with a different link call.
            SystemConfig config_v_total = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true
            };
            config_v_total.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Only the link method differs from the base-voltage lambda above; the
                        // pause and resume bracket is the same.
                        SendPack cmd = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackV.Configs.Add(config_v_total);


            // The voltage group becomes index 0 of the returned list.
            systemSettingPacks.Add(systemSettingPackV);




            // Group 1 is current. Its entries land at positions 0 charge, 1 zero and 2 discharge,
            // and the Reset commands below address them by those positions.
            SystemSettingPack systemSettingPackI = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current")
            };

            // The charge-current entry can be both calibrated and reset.
            SystemConfig config_I_charge_max = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true
            };
            config_I_charge_max.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Calibration sends CalibrationChargingCurrent built from the current bms
                        // state.
                        SendPack cmd = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Reset reuses the calibration frame but zeroes the entry's value first.
            config_I_charge_max.CanReset = true;
            config_I_charge_max.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs[1].Configs[0] lines up with this charge-current entry (group
                        // 1, entry 0) when SystemCfgs holds this list. Its SetValue is overwritten
                        // with 0 on the background task before the frame is built, so the frame
                        // carries zero instead of the typed value.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack cmd = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackI.Configs.Add(config_I_charge_max);

            // Zero-current calibration has no reset and sends CurrentZeroCalibration.
            SystemConfig config_I_zero = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true
            };
            config_I_zero.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack cmd = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackI.Configs.Add(config_I_zero);

            // The discharge entry sits at index 2 of group 1, after charge and zero; its Reset
            // depends on that position.
            SystemConfig config_I_discharge_max = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true
            };
            config_I_discharge_max.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack cmd = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            config_I_discharge_max.CanReset = true;
            config_I_discharge_max.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs[1].Configs[2] is the discharge entry added above, and it is
                        // zeroed before the frame is built. If zero-current were removed, this
                        // index would point past the group's end.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack cmd = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackI.Configs.Add(config_I_discharge_max);

            // The current group becomes index 1 of the returned list.
            systemSettingPacks.Add(systemSettingPackI);



            // Group 2 holds a single writable text box for the battery count, with no read or
            // calibrate command.
            SystemSettingPack systemSettingPackBMS_NUM = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting")
            };
            SystemConfig bms_NUM_setting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanWrite = true
            };
            bms_NUM_setting.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetNumberOfBattery is built from the whole bms.
                        SendPack cmd = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackBMS_NUM.Configs.Add(bms_NUM_setting);
            systemSettingPacks.Add(systemSettingPackBMS_NUM);

            // Group 3 combines a start-up current text box (entry 0) with a checkbox (entry 1).
            // The checkbox's write command reads its own state back by index.
            SystemSettingPack systemSettingPackCurrentParameter = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting")
            };

            // Here the entry is configured through property setters after construction instead of
            // an initializer; the outcome is the same.
            SystemConfig config_I_limit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // The arguments 1, 1 and 230 go to SetItemSource, which SystemConfig handles.
            config_I_limit.SetItemSource(1, 1, 230);
            config_I_limit.CanWrite = true;
            config_I_limit.IsTextBox = true;
            config_I_limit.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Write hands the whole bms to SetCurrentLimitParameters, while Read below
                        // hands over only bms.SelectPack.
                        SendPack cmd = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            config_I_limit.CanRead = true;
            config_I_limit.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // This only queues the read request. The lambda itself does not update the
                        // entry's value.
                        SendPack cmd = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackCurrentParameter.Configs.Add(config_I_limit);



            SystemConfig config_I_limit_gear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            // SetItemSource gets 5, 1 and 100, but this entry is shown as a checkbox rather than a
            // text box.
            config_I_limit_gear.SetItemSource(5, 1, 100);
            config_I_limit_gear.IsCheckBox = true;
            config_I_limit_gear.CanWrite = true;
            config_I_limit_gear.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // BValue is read from SystemCfgs[3].Configs[1], which is this checkbox
                        // (group 3, entry 1). It is read on the background task, so the state at
                        // that moment decides the frame: checked sends FUNC1ON, unchecked sends
                        // FUNC1OFF, each for bms.SelectPack.
                        SendPack cmd = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.FUNC1ON : ControlCategory.FUNC1OFF, bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackCurrentParameter.Configs.Add(config_I_limit_gear);


            systemSettingPacks.Add(systemSettingPackCurrentParameter);


            // Group 4 holds a single write-only entry for the intermittent charge limit.
            SystemSettingPack systemSettingPackIntermitentChargeLimit = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting"),
            };

            // Unlike most entries, this one sets neither IsTextBox nor IsCheckBox.
            SystemConfig config_IntermitentChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            // SetItemSource gets 75, 1 and 96.
            config_IntermitentChargeLimit.SetItemSource(75, 1, 96);
            config_IntermitentChargeLimit.CanWrite = true;
            config_IntermitentChargeLimit.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The frame comes from SetCapacityReleasePercentage built from the whole
                        // bms.
                        SendPack cmd = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackIntermitentChargeLimit.Configs.Add(config_IntermitentChargeLimit);



            systemSettingPacks.Add(systemSettingPackIntermitentChargeLimit);


            // Group 5 puts read and write on the pack itself (HasWrite and HasRead) rather than on
            // its entries. One command pair therefore serves remaining, full and design capacity
            // together.
            SystemSettingPack systemSettingPackElec = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity"),
                HasWrite = true,
                HasRead = true
            };
            // The three capacity entries carry only IsTextBox, with no per-entry commands.
            SystemConfig config_remaining_capacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance)
            {
                IsTextBox = true
            };
            systemSettingPackElec.Configs.Add(config_remaining_capacity);
            SystemConfig config_full_capacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance)
            {
                IsTextBox = true
            };
            systemSettingPackElec.Configs.Add(config_full_capacity);
            SystemConfig config_design_capacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance)
            {
                IsTextBox = true
            };
            systemSettingPackElec.Configs.Add(config_design_capacity);
            systemSettingPackElec.Write = new RelayCommand(
            () =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The write frame is built from the whole bms by SetPACKCapacityInfo.
                        SendPack cmd = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackElec.Read = new RelayCommand(
            () =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read request targets only bms.SelectPack.
                        SendPack cmd = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            }
            );

            systemSettingPacks.Add(systemSettingPackElec);

            // Group 6 holds the cycle count: one writable text box whose write checks the range
            // before anything is resolved or sent.
            SystemSettingPack config_BMS_circles = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle"),

            };

            SystemConfig bms_circle_times = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);

            // SetItemSource gets 0, 1 and 65535.
            bms_circle_times.SetItemSource(0, 1, 65535);
            bms_circle_times.IsTextBox = true;
            bms_circle_times.CanWrite = true;

            bms_circle_times.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                // SystemCfgs[6].Configs[0] is this cycle-count entry (group 6, entry 0). Values
                // from 0 to 65534 pass: 1200 is sent, while 65535 or -1 leaves the command doing
                // nothing. The check runs on the calling thread, before the connection check.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // SetNumberOfCharges builds the frame from the whole bms.
                            SendPack cmd = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(cmd);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }

            });
            config_BMS_circles.Configs.Add(bms_circle_times);

            systemSettingPacks.Add(config_BMS_circles);

            // Group 7 holds two write-only text entries, one for BMS and one for pack product
            // information.
            SystemSettingPack systemSettingPackProductInfo = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo")
            };




            // IsText together with IsTextBox marks this entry as holding text.
            SystemConfig config_BMS_product_info = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true
            };
            config_BMS_product_info.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The BMS information and the pack information each go out as their own
                        // frame, so writing one does not send the other.
                        SendPack cmd = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackProductInfo.Configs.Add(config_BMS_product_info);


            SystemConfig config_PACE_product_info = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true
            };
            config_PACE_product_info.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The pack product information is sent through SetPACKProductInformation.
                        SendPack cmd = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPackProductInfo.Configs.Add(config_PACE_product_info);
            systemSettingPacks.Add(systemSettingPackProductInfo);


            // Group 8 reuses the SysConfig_Circle title key, so it shows the same title text as
            // group 6. It has a read command set in the initializer and no write command.
            SystemSettingPack config_special_circle_times = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle"),
                Read = new RelayCommand(() =>
                      {
                          BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                          ConfigManager cfglInstance = SimpleIoc.Default.GetInstance<ConfigManager>();
                          TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                          CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfglInstance.SelectedProtocalName);
                          if (bms.IsConnect)
                          {
                              Task.Factory.StartNew(() =>
                              {
                                  taskManager.StopPolling(true);
                                  // GetSpecialPara is requested for bms.SelectPack only.
                                  SendPack cmd = link.GetSpecialPara(bms.SelectPack);
                                  taskManager.Transfer_Enqueue(cmd);
                                  taskManager.ContinuePolling(true);
                              });
                          }
                      })
                ,
                HasRead = true
            };


            // Each label is a literal temperature range joined to the localized cycle-times text,
            // for example "0℃-15℃" followed by that text. Only the text after the range is
            // localized.
            SystemConfig low_circle_times_neg20 = new SystemConfig("-20℃-0℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance)
            {
                IsTextBox = true
            };
            SystemConfig low_circle_times_0 = new SystemConfig("0℃-15℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance)
            {
                IsTextBox = true
            };


            SystemConfig low_circle_times_15 = new SystemConfig("15℃-35℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance)
            {
                IsTextBox = true
            };

            SystemConfig low_circle_times_35 = new SystemConfig("35℃-50℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance)
            {
                IsTextBox = true
            };
            SystemConfig low_circle_times_50 = new SystemConfig("50℃-60℃" + ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance)
            {
                IsTextBox = true
            };

            // The five bands are added in ascending temperature order, from -20℃ up to 60℃, and
            // none of them has its own command.
            config_special_circle_times.Configs.Add(low_circle_times_neg20);
            config_special_circle_times.Configs.Add(low_circle_times_0);
            config_special_circle_times.Configs.Add(low_circle_times_15);
            config_special_circle_times.Configs.Add(low_circle_times_35);
            config_special_circle_times.Configs.Add(low_circle_times_50);
            // This group becomes index 8, the last one in the returned list.
            systemSettingPacks.Add(config_special_circle_times);



            // The finished list is returned with all nine groups in the order described above.
            return systemSettingPacks;


        }

    }
}
