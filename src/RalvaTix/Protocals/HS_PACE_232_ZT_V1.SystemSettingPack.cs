/*
 * Builds the settings screens for this battery-management protocol as an ordered collection of
 * titled groups. Each group holds rows whose buttons (calibrate, reset, read, write) are commands,
 * and a few groups carry read and write buttons of their own. Every command follows one path. It
 * resolves the BMS, ConfigManager and TaskManager from the container. It looks up the
 * CommunicationLink registered under the currently selected protocol name. If the BMS is
 * connected, a background task pauses polling, has the link build a SendPack from the BMS state,
 * queues it and resumes polling. Several handlers reach values by fixed position, so the order of
 * the Add calls must stay in step with those indexes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Model.Setting;
using RalvaTix.Model;
using RalvaTix.Interface;
using System.Windows;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PACE协议-BMS
    /// </summary>
    public partial class HS_PACE_232_ZT_V1 : Abstract.RS232Protocal
    {
        #region 方法定义

        /// <summary>
        /// Returns a new collection on every call, so each caller gets its own groups, rows and
        /// commands. BMSInstance is only handed to the group and row constructors. The command
        /// bodies do not use it and fetch the BMS from SimpleIoc each time they run.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Groups are added in this order: voltage 0, current 1, battery count 2, start-up
            // current limit 3, intermittent charge 4, battery parameters 5, cycle count 6, product
            // info 7. The cycle-count write handler depends on that position through its literal
            // index 6.
            ObservableCollection<SystemSettingPack> res = new ObservableCollection<SystemSettingPack>();

            #region 电压配置

            // Voltage group, position 0 in the result. Both of its rows offer only calibration,
            // with no read or write.
            SystemSettingPack voltageConfigPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage"),
            };
            // Starts at 0.000 and is shown as a text box. The user enters the reference value
            // here, and CalibrationReferenceVoltage builds the frame from the BMS, not from a
            // parameter.
            SystemConfig voltageConfig_BaseVoltage = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0.000, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Services are resolved when the button is pressed, not when the pack is
                    // built. The command therefore uses whatever instances are registered at click
                    // time.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    // The keyed lookup uses ConfigManager.SelectedProtocalName. Changing the
                    // selected protocol changes which link builds the frame, even though the
                    // command was created by this protocol class.
                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                    // When the BMS is not connected, the command returns without sending, queuing
                    // or reporting anything.
                    if (bms.IsConnect)
                    {
                        // The send runs on a thread-pool task and the command returns at once.
                        // Nothing waits on or observes the task, so an exception inside it does
                        // not reach the caller.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            // Polling is stopped before the frame is built and queued, and
                            // restarted afterwards. Keep the three calls in this order: pause,
                            // then build and enqueue, then resume. There is no try/finally, so an
                            // exception in between skips ContinuePolling.
                            taskManager.StopPolling();
                            // The link reads what it needs from the BMS object, such as the value
                            // the user typed into this row, and packages it as a SendPack.
                            SendPack sendPack = commWays.CalibrationReferenceVoltage(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };

            // Total-voltage calibration row: same flow as the base voltage, but the frame comes
            // from CalibrationTotalVoltage.
            SystemConfig voltageConfig_TotalVoltage = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0.000, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Same service resolution at click time as the base-voltage handler.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // The only difference from the base-voltage handler is the link method
                            // used to build the frame.
                            SendPack sendPack = commWays.CalibrationTotalVoltage(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };

            // Row order in the voltage group is base voltage 0, then total voltage 1.
            voltageConfigPack.Configs.Add(voltageConfig_BaseVoltage);
            voltageConfigPack.Configs.Add(voltageConfig_TotalVoltage);

            res.Add(voltageConfigPack);

            #endregion 电压配置

            #region 电流配置

            // Current group, position 1. Its rows are added as charge 0, zero 1, discharge 2, and
            // the Reset handlers below write into rows 0 and 2 by index.
            SystemSettingPack currentConfigPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current"),
            };

            //充电电流相关
            SystemConfig currentConfig_ChargeCurrent = new SystemConfig(
                    ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0.000, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Charge-current calibration: sends CalibrationChargingCurrent built from the
                    // current BMS state.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            // Polling is paused around the queueing, as in the other handlers.
                            taskManager.StopPolling();
                            SendPack sendPack = commWays.CalibrationChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                }),
                CanReset = true,
                Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Reset resolves the same services as Calibration but changes the stored value
                    // before sending.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // The zeroing below happens only when connected, so a disconnected reset
                    // leaves the row's SetValue untouched.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Sets SetValue of row 0 in the CurrentSetting group to 0, then sends
                            // the same charging-current calibration frame. Reset is therefore a
                            // calibration with a target of zero. Row 0 is the charge-current row
                            // given the Add order below. The write happens on the background task,
                            // after polling is paused.
                            bms.SystemCfgs[(int)BMSSettingType.CurrentSetting].Configs[0].SetValue = 0;
                            SendPack sendPack = commWays.CalibrationChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };
            //零位校准
            SystemConfig currentConfig_ZeroCurrent = new SystemConfig(
                    ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0.000, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Zero-point calibration row. It has no Reset, because it already represents
                    // the zero case.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // CurrentZeroCalibration builds the frame from the BMS object in the
                            // same way as the other calibrations.
                            SendPack sendPack = commWays.CurrentZeroCalibration(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };
            //放电电流校准
            SystemConfig currentConfig_DisChargeCurrent = new SystemConfig(
                    ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0.000, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Discharge-current calibration: sends CalibrationDisChargingCurrent.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            SendPack sendPack = commWays.CalibrationDisChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                }),
                CanReset = true,
                Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Discharge Reset mirrors the charge Reset, but targets the discharge row.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Index 2 is the discharge row because the rows are added as charge 0,
                            // zero 1, discharge 2. If that order changes, this reset zeroes the
                            // wrong row before sending.
                            bms.SystemCfgs[(int)BMSSettingType.CurrentSetting].Configs[2].SetValue = 0;
                            SendPack sendPack = commWays.CalibrationDisChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };

            // Keep this order. The Reset handlers above address rows 0 and 2 by position.
            currentConfigPack.Configs.Add(currentConfig_ChargeCurrent);
            currentConfigPack.Configs.Add(currentConfig_ZeroCurrent);
            currentConfigPack.Configs.Add(currentConfig_DisChargeCurrent);

            res.Add(currentConfigPack);

            #endregion 电流配置

            #region 电池数量设置

            // Battery-count group, position 2, with a single writable row.
            SystemSettingPack numSettingPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting")
            };

            // Integer initial value 0. The number typed here is what SetNumberOfBattery reads from
            // the BMS when building the write frame.
            SystemConfig numSetting_number = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // The frame takes the whole BMS object. The count is taken from its
                            // stored settings, not passed directly.
                            SendPack sendPack = commWays.SetNumberOfBattery(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };

            numSettingPack.Configs.Add(numSetting_number);

            res.Add(numSettingPack);

            #endregion 电池数量设置

            #region 启动电流限值

            // Start-up current-limit group, position 3. Row 0 is the limit value and row 1 is the
            // on/off checkbox read by the checkbox's write handler.
            SystemSettingPack limitSettingPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting"),
            };

            // Limit-value row with both Write and Read. Write sends the parameters taken from the
            // BMS. Read requests them for the selected pack only.
            SystemConfig limitSetting_PercentageLimit = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance)
            {
                CanWrite = true,
                IsTextBox = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // SetCurrentLimitParameters builds the write frame from the BMS state,
                            // which holds this row's entered value.
                            SendPack sendPack = commWays.SetCurrentLimitParameters(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                }),
                CanRead = true,
                Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Read builds its request from the selected pack number alone, cast to
                            // byte, and not from the row's value. Filling the row from the reply
                            // is not done in this method.
                            SendPack sendPack = commWays.ReadCurrentLimitParameters((byte)bms.SelectPack);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };
            // SetItemSource is called after construction, so the values passed here override
            // whatever the constructor set up for the row.
            limitSetting_PercentageLimit.SetItemSource(1, 1, 230);

            // Checkbox row. Its write sends an enable or disable command instead of a value frame.
            SystemConfig limitSetting_LimitGear = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance)
            {
                IsCheckBox = true,
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Chooses the command from BValue of row 1 in the CurrentLimit group:
                            // checked sends EnableCurrentLimiting, unchecked sends
                            // DisableCurrentLimiting. The selected pack number goes along as a
                            // byte. Row 1 is this checkbox given the Add order below.
                            SendPack sendPack = commWays.ControlCommand(bms.SystemCfgs[(int)BMSSettingType.CurrentLimit].Configs[1].BValue ?
                            ControlCategory.EnableCurrentLimiting : ControlCategory.DisableCurrentLimiting, (byte)bms.SelectPack);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };
            limitSetting_LimitGear.SetItemSource(5, 1, 100);

            // Order in this group: limit value 0, checkbox 1. The ternary above relies on the
            // checkbox being second.
            limitSettingPack.Configs.Add(limitSetting_PercentageLimit);
            limitSettingPack.Configs.Add(limitSetting_LimitGear);

            res.Add(limitSettingPack);

            #endregion 启动电流限值

            #region 间歇充电设置

            //间歇充电设置
            SystemSettingPack intermitentChargeSettingPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting"),
            };

            // Intermittent-charge group, position 4. Unlike most rows it is not flagged IsTextBox,
            // so its input relies on the item source set below.
            SystemConfig intermitentChargeSettingLimit = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance)
            {
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // SetCapacityReleasePercentage builds its frame from the BMS state.
                            SendPack sendPack = commWays.SetCapacityReleasePercentage(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };
            // Item source for the intermittent-charge row, set after the command is attached.
            intermitentChargeSettingLimit.SetItemSource(75, 1, 96);

            intermitentChargeSettingPack.Configs.Add(intermitentChargeSettingLimit);

            res.Add(intermitentChargeSettingPack);

            #endregion 间歇充电设置

            #region 电池参数设置

            // Battery-parameter group, position 5. Read and Write live on the group rather than on
            // its rows. One Write sends all three capacities through SetPACKCapacityInfo, and one
            // Read requests them for the selected pack.
            SystemSettingPack batteryParamSettingPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity"),
                HasRead = true,
                HasWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // The frame is built from the whole BMS object, so all three capacity
                            // rows go out together.
                            SendPack sendPack = commWays.SetPACKCapacityInfo(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                }),
                Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // The request carries only the selected pack number, cast to byte.
                            SendPack sendPack = commWays.GetPACKCapacityInfo((byte)bms.SelectPack);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };

            // The three capacity rows have no commands of their own. They are edited here and sent
            // by the group's Write.
            SystemConfig batteryParamSetting_RC = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance)
            {
                IsTextBox = true,
            };

            SystemConfig batteryParamSetting_FC = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance)
            {
                IsTextBox = true,
            };

            SystemConfig batteryParamSetting_DC = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance)
            {
                IsTextBox = true,
            };

            // Rows are ordered remaining, full, then design capacity.
            batteryParamSettingPack.Configs.Add(batteryParamSetting_RC);
            batteryParamSettingPack.Configs.Add(batteryParamSetting_FC);
            batteryParamSettingPack.Configs.Add(batteryParamSetting_DC);

            res.Add(batteryParamSettingPack);

            #endregion 电池参数设置

            #region 循环次数

            // Cycle-count group, position 6 in the result, which is the literal index its write
            // handler uses.
            SystemSettingPack loopTimeSettingPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle"),
            };

            // Writable text-box row with integer initial value 0.
            SystemConfig loopTimes = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Only the BMS is resolved before the range check. The other services are
                    // fetched only when the value passes.
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    // Accepts SetValue from 0 to 65534. For example, 65535 or -1 fails the check
                    // and the command silently does nothing. The check runs on the calling thread,
                    // before any background task starts. The index 6 matches this group's position
                    // in the result.
                    if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                    {
                        ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                        TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                        Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                        // The connection check comes after the range check, so both must pass
                        // before anything is sent.
                        if (bms.IsConnect)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                taskManager.StopPolling();
                                // SetNumberOfCharges builds the frame from the BMS state that was
                                // just range-checked.
                                SendPack sendPack = commWays.SetNumberOfCharges(bms);
                                taskManager.Transfer_Enqueue(sendPack);
                                taskManager.ContinuePolling();
                            });
                        }
                    }

                })
            };
            // The handler's own bound check above is applied regardless of what this item source
            // allows.
            loopTimes.SetItemSource(0, 1, 65535);

            loopTimeSettingPack.Configs.Add(loopTimes);

            res.Add(loopTimeSettingPack);

            #endregion 循环次数

            #region 电池产品信息

            // Product-information group, position 7, the last one added. It holds two free-text
            // rows that are write-only.
            SystemSettingPack settingPack = new SystemSettingPack(BMSInstance)
            {
                Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo")
            };

            // IsText together with IsTextBox marks a text entry rather than a numeric one. The
            // write sends SetBMSProductInformation built from the BMS state.
            SystemConfig batteryInfo = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            SendPack sendPack = commWays.SetBMSProductInformation(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };
            settingPack.Configs.Add(batteryInfo);

            // Second text row, written through SetPACKProductInformation. Like the first, it has
            // no Read.
            SystemConfig energyStorageBatteryInfo = new SystemConfig(
                            ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();

                    Abstract.CommunicationLink commWays = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);
                    // Not connected means no action.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            SendPack sendPack = commWays.SetPACKProductInformation(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling();
                        });
                    }
                })
            };
            settingPack.Configs.Add(energyStorageBatteryInfo);

            res.Add(settingPack);

            #endregion 电池产品信息

            // The caller receives the groups in the order listed at the top. Commands inside them
            // stay live and resolve their services each time they run.
            return res;
        }

        #endregion 方法定义
    }
}
