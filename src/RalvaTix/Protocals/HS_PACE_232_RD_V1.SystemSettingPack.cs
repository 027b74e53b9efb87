using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using log4net;
using Newtonsoft.Json;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RD_V1 : RS232Protocal
    {
        /// <summary>
        /// Builds the setting groups for this protocol and returns them in a fixed order: voltage,
        /// current, battery count, start-up current limit, intermittent charge, capacity, cycle
        /// count, product info. Nothing is sent to the device here. Every exchange happens later,
        /// inside the RelayCommand lambdas, when the user triggers them. Several lambdas read
        /// bms.SystemCfgs by position, so the order of groups and configs built here is part of the
        /// contract.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // A new collection is created on each call, so each call yields fresh groups with
            // their own command instances.
            var list = new ObservableCollection<SystemSettingPack>();

            #region 电压设置
            // Groups and configs receive BMSInstance when they are constructed. The command
            // lambdas instead resolve the BMS from SimpleIoc when they run, so the two are
            // separate lookups.
            var voltage = new SystemSettingPack(BMSInstance);
            // Titles and labels are fetched from resource keys once, here, and assigned as plain
            // strings. The displayed text is whatever ResourceManager.Current returns at the
            // moment this method runs.
            voltage.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            // The value starts at 0d. Because it has CanCalibration and a Calibration command but
            // no Write or Read, this is a calibrate-only entry.
            var basevoltage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0d, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new RelayCommand(() =>
                {
                    // Every command in this method follows the same sequence. It resolves BMS,
                    // ConfigManager and TaskManager from SimpleIoc, then fetches the
                    // CommunicationLink registered under the currently selected protocol name.
                    // Because this happens inside the lambda, the link matches the protocol
                    // selected when the command is clicked, not when the groups were built.
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    // When the BMS is not connected, the command returns without queuing anything
                    // and without any message. The same guard appears in every command below.
                    if (bms.IsConnect)
                    {
                        // The exchange runs on a thread-pool task, so the thread that invoked the
                        // command is not blocked. The task is started and not awaited.
                        Task.Factory.StartNew(() =>
                        {
                            // Polling is stopped before the pack is built and queued, and resumed
                            // right after. Every command in this method brackets its pack between
                            // StopPolling(true) and ContinuePolling(true) in this way.
                            taskManager.StopPolling(true);
                            // The pack is built from the whole bms object. Which of its values go
                            // into the frame is decided inside the link.
                            var pack = link.CalibrationReferenceVoltage(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }),//单体测管电压
            };
            voltage.Configs.Add(basevoltage);
            // Has the same calibrate-only shape as the reference voltage entry, but sends
            // CalibrationTotalVoltage.
            var totalvotage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0d, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.CalibrationTotalVoltage(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }),//总压测管总压
            };
            voltage.Configs.Add(totalvotage);
            // The voltage group becomes index 0 of the returned list.
            list.Add(voltage);
            #endregion

            #region 电流

            // Configs in this group are ordered charge (0), zero (1), discharge (2). The Reset
            // commands below write to SystemCfgs[1].Configs[0] and Configs[2] by these positions.
            var current = new SystemSettingPack(BMSInstance);
            current.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            // The charge current entry offers both Calibration and Reset, and both end up sending
            // CalibrationChargingCurrent.
            var chargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0d, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.CalibrationChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }),
                CanReset = true,
                Reset = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // Reset is calibration with a zero target. SetValue of the charge
                            // entry is forced to 0 before the same calibration pack is built, so
                            // the device receives 0 instead of whatever the user typed. The entry
                            // is current group 1, config 0, provided SystemCfgs holds the list
                            // this method returns. This assignment runs on the background task.
                            bms.SystemCfgs[1].Configs[0].SetValue = 0;
                            var pack = link.CalibrationChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                })
            };
            current.Configs.Add(chargeCurrent);
            // Zero-current calibration sends CurrentZeroCalibration and has no Reset counterpart.
            var zerodisChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0d, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.CurrentZeroCalibration(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                })
            };
            // Zero current is added second, which is why discharge ends up at position 2.
            current.Configs.Add(zerodisChargeCurrent);
            var disChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0d, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.CalibrationDisChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }),
                CanReset = true,
                Reset = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // Uses the same reset scheme as the charge entry, but targets
                            // Configs[2], the discharge entry. Moving zerodisChargeCurrent or
                            // disChargeCurrent within this group would make this line zero a
                            // different entry.
                            bms.SystemCfgs[1].Configs[2].SetValue = 0;
                            var pack = link.CalibrationDisChargingCurrent(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                })
            };
            current.Configs.Add(disChargeCurrent);
            // The current group becomes index 1, the index the Reset commands above rely on.
            list.Add(current);
            #endregion

            #region BMS外设管理
            // The battery-count group is index 2 and holds a single write-only text entry.
            var numberOfBattery = new SystemSettingPack(BMSInstance);
            numberOfBattery.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            var bqcount = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0d, BMSInstance)
            {
                IsTextBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.SetNumberOfBattery(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                })
            };
            numberOfBattery.Configs.Add(bqcount);
            list.Add(numberOfBattery);
            // The start-up current-limit group is index 3. It holds a numeric value at Configs[0]
            // and an on/off switch at Configs[1].
            var currentLimitSetting = new SystemSettingPack(BMSInstance);
            currentLimitSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            var currentValue = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0d, BMSInstance);
            // SetItemSource receives 1, 1 and 230 for this value. The limit gear below receives 5,
            // 1 and 100 and is shown as a checkbox instead.
            currentValue.SetItemSource(1d, 1d, 230d);
            currentValue.CanWrite = true;
            currentValue.IsTextBox = true;
            // Write and Read are assigned after construction here rather than in an object
            // initializer, which has the same effect.
            currentValue.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The write passes the whole bms. The Read below passes only
                        // bms.SelectPack, so reading targets the currently selected pack.
                        var pack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            currentValue.CanRead = true;
            currentValue.Read = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // This lambda only queues the read request and does not handle any reply.
                        var pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            currentLimitSetting.Configs.Add(currentValue);
            var currentGear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0d, BMSInstance);
            currentGear.SetItemSource(5d, 1d, 100d);
            // Shown as a checkbox; its BValue decides which control command the Write sends.
            currentGear.IsCheckBox = true;
            currentGear.CanWrite = true;
            currentGear.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs[3].Configs[1] is this checkbox's position in the list built
                        // here: group 3, second config. Checked sends OpenLimitingCommand and
                        // unchecked sends CloseLimitingCommand, both addressed to bms.SelectPack.
                        // Inserting a group before index 3, or a config before currentGear, would
                        // make this read another entry's BValue.
                        var pack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? Interface.ControlCategory.OpenLimitingCommand : Interface.ControlCategory.CloseLimitingCommand, bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            currentLimitSetting.Configs.Add(currentGear);
            list.Add(currentLimitSetting);
            var intermitentChargeSetting = new SystemSettingPack(BMSInstance);
            intermitentChargeSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            // The intermittent charge group is index 4. Unlike most entries this one is not
            // flagged IsTextBox, and SetItemSource receives 75, 1 and 96. Its Write sends
            // SetCapacityReleasePercentage.
            var intermitentChargeValue = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0d, BMSInstance);
            intermitentChargeValue.SetItemSource(75d, 1d, 96d);
            intermitentChargeValue.CanWrite = true;
            intermitentChargeValue.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            intermitentChargeSetting.Configs.Add(intermitentChargeValue);
            list.Add(intermitentChargeSetting);
            #endregion

            #region 电量设置

            // The capacity group is index 5. Its three entries (remaining, full and design
            // capacity) have no commands of their own.
            var energy = new SystemSettingPack(BMSInstance);
            energy.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            var residue = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0d, BMSInstance)
            {
                IsTextBox = true,
            };
            energy.Configs.Add(residue);
            var fullCap = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0d, BMSInstance)
            {
                IsTextBox = true,
            };
            energy.Configs.Add(fullCap);
            var designCap = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0d, BMSInstance)
            {
                IsTextBox = true,
            };
            energy.Configs.Add(designCap);
            // HasRead and HasWrite are set on the group, not on the configs. The group-level Write
            // and Read assigned below each move all capacity values with a single pack.
            energy.HasRead = true;
            energy.HasWrite = true;
            energy.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetPACKCapacityInfo takes the whole bms, so all three capacity entries
                        // are sent together.
                        var pack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            energy.Read = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Like the other reads, the capacity request is addressed to
                        // bms.SelectPack rather than the whole bms.
                        var pack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            list.Add(energy);

            #endregion

            #region 设置循环

            // The cycle group is index 6. Its Write validates its own value through
            // SystemCfgs[6].Configs[0].
            var cycle = new SystemSettingPack(BMSInstance);
            cycle.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            var cycleValue = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0d, BMSInstance);
            cycleValue.SetItemSource(0d, 1d, 65535d);
            cycleValue.IsTextBox = true;
            cycleValue.CanWrite = true;
            cycleValue.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // The range check runs on the invoking thread before anything else is resolved,
                // and only SetValue in [0, 65535) is sent. For example, 1200 passes, while 65535
                // or -1 makes the command do nothing, with no message. Index 6 is this group's
                // position in the list built here, which runs from voltage at 0 to product info at
                // 7.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            cycle.Configs.Add(cycleValue);
            list.Add(cycle);

            #endregion

            #region 产品信息设置

            // The product info group is index 7, the last one built. Both of its entries are text
            // fields (IsText and IsTextBox) with write-only commands.
            var productinfo = new SystemSettingPack(BMSInstance);
            productinfo.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            var bmsInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0d, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // The BMS entry sends SetBMSProductInformation and the pack entry
                            // below sends SetPACKProductInformation. Both take the whole bms.
                            var pack = link.SetBMSProductInformation(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                })
            };
            productinfo.Configs.Add(bmsInfo);
            var pbInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0d, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cmd = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cmd.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.SetPACKProductInformation(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                })
            };
            productinfo.Configs.Add(pbInfo);
            list.Add(productinfo);
            #endregion

            // None of the command lambdas capture this method's locals. They look up BMS, managers
            // and link when invoked, so the returned groups stay usable after this method has
            // returned.
            return list;
        }

    }
}
