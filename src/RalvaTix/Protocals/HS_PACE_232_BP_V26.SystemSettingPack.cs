/*
 * Builds the groups of settings shown on the settings screen for this protocol, each a
 * SystemSettingPack titled from a resource key and holding SystemConfig rows whose flags pick the
 * control kind and which buttons appear. Buttons are bound to RelayCommands that resolve the BMS,
 * ConfigManager, TaskManager and the CommunicationLink registered under the selected protocol name
 * at click time, and do nothing unless the BMS reports a connection. When connected, a background
 * task pauses polling, asks the link for a SendPack, enqueues it and resumes polling. Some
 * commands read rows back by position, so those positions depend on the order of the Add calls
 * here.
 */
using Newtonsoft.Json;

using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using RalvaTix.ViewModel;
using System.Windows.Threading;
using RalvaTix.Abstract;

using log4net;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V26 : RS232Protocal
    {
        /// <summary>
        /// 用户设置界面，重载方法，负责生成不同协议下的界面
        /// </summary>
        /// <returns>配置包列表</returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // The groups are added in a fixed order: 0 voltage, 1 current, 2 battery number, 3
            // start-up current, 4 intermittent charge, 5 electricity, 6 cycle count, 7 product
            // info, 8 module info; the indexed reads of Bms.SystemCfgs below line up with this
            // order.
            ObservableCollection<SystemSettingPack> configViewModel = new ObservableCollection<SystemSettingPack>();
            // Every row in this method gets the same BMSInstance at build time, but each command
            // resolves its own BMS from SimpleIoc when it runs.
            SystemSettingPack EnvirSetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage") };
            // The base voltage row is a calibration-only row: a text box plus a calibrate button,
            // with no read or write button.
            EnvirSetting.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is looked up by the protocol name selected at click time, not the one
                // selected when this list was built, so switching protocols changes which link
                // serves an already built screen.
                var Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                // If the BMS is not connected the click is silently ignored: no task starts and
                // polling is left untouched.
                if (Bms.IsConnect)
                {
                    // The work runs on a thread-pool task, so the UI thread does not wait while
                    // polling is stopped and the packet is queued.
                    Task.Factory.StartNew(() => {
                        // Polling is paused first so the calibration packet is not queued in the
                        // middle of the regular polling traffic; every command in this method
                        // passes true here and to ContinuePolling.
                        taskManager.StopPolling(true);
                        // The link builds the packet from the BMS model, so the value the user
                        // typed into the row is read at this moment on the background thread.
                        SendPack sendPack = Link.CalibrationReferenceVoltage(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        // Polling resumes right after enqueueing; the command does not wait for a
                        // reply from the device.
                        taskManager.ContinuePolling(true);
                    });
                }
            })}
            );
            // The total voltage row follows the same calibrate pattern as the base voltage row and
            // differs only in which link method builds the packet.
            EnvirSetting.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack sendPack = Link.CalibrationTotalVoltage(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })});
            // The voltage group becomes index 0 of the returned collection.
            configViewModel.Add(EnvirSetting);
            // The current group becomes index 1, and its rows are charge current at 0, zero
            // current at 1 and discharge current at 2, which the reset commands below rely on.
            SystemSettingPack CurrentSet = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current") };
            // Charge current has both a calibrate and a reset button; both send the same charge
            // current calibration packet.
            CurrentSet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance) {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new RelayCommand(() => {
                    BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    // CommunicationLink is declared by type here where the voltage rows used var;
                    // the resolved object is the same kind either way.
                    CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                    if (Bms.IsConnect)
                    {
                        Task.Factory.StartNew(() => {
                           taskManager.StopPolling(true);
                           SendPack sendPack = Link.CalibrationChargingCurrent(Bms);
                           taskManager.Transfer_Enqueue(sendPack);
                           taskManager.ContinuePolling(true);
                        });
                    }
                }),
                CanReset = true,Reset = new RelayCommand(() => {
                // The reset command repeats the resolve-and-check steps of the calibrate command
                // rather than calling it, because it has to change the model value before the
                // packet is built.
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Index [1] is the current group and [0] its charge current row; the row's
                        // SetValue is forced to 0 before the calibration packet is built, so a
                        // reset sends the same packet as calibration with 0 in place of the typed
                        // value, and the text box is overwritten with 0 as well.
                        Bms.SystemCfgs[1].Configs[0].SetValue = 0; //内部数据初始化
                        SendPack sendPack = Link.CalibrationChargingCurrent(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })});
            // Zero current is calibrate-only and sits at position 1 of the current group, between
            // the two rows that have reset buttons.
            CurrentSet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // A different link method is used here than for the charge and discharge
                        // rows, and no value is cleared first.
                        SendPack sendPack = Link.CurrentZeroCalibration(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })});
            // Discharge current mirrors the charge current row: calibrate sends the typed value,
            // reset sends 0.
            CurrentSet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance) {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new RelayCommand(() => {
                    BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                    if (Bms.IsConnect)
                    {
                        Task.Factory.StartNew(() => {
                            taskManager.StopPolling(true);
                            SendPack sendPack = Link.CalibrationDisChargingCurrent(Bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }),
                CanReset = true,
                Reset = new RelayCommand(() => {
                    BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                    ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                    if (Bms.IsConnect)
                    {
                        Task.Factory.StartNew(() => {
                            taskManager.StopPolling(true);
                            // Index [1] is the current group and [2] its discharge current row;
                            // adding or moving a row before it in the current group would make
                            // this line clear the wrong entry.
                            Bms.SystemCfgs[1].Configs[2].SetValue = 0; //内部数据初始化
                            SendPack sendPack = Link.CalibrationDisChargingCurrent(Bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                })
            });
            // Once the current group is added, the battery number group that follows becomes index
            // 2.
            configViewModel.Add(CurrentSet);
            SystemSettingPack BMSNumberSet = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting") };
            // The battery number row is write-only: the typed value is sent through
            // SetNumberOfBattery and there is no read button to fetch it back.
            BMSNumberSet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance) { IsTextBox = true, CanWrite = true, Write = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack sendPack = Link.SetNumberOfBattery(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })});
            configViewModel.Add(BMSNumberSet);
            // This group, index 3, holds the start-up current row at position 0 and the limit
            // switch row at position 1.
            SystemSettingPack CurrentLimitSetFuncSet = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting") };
            SystemConfig StartUpCurrentConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // The start-up current row is given an item source with the arguments 1, 1 and 230; no
            // range check is done in its write command itself.
            StartUpCurrentConfig.SetItemSource(1, 1, 230);
            StartUpCurrentConfig.CanWrite = true;
            StartUpCurrentConfig.IsTextBox = true;
            StartUpCurrentConfig.Write = new RelayCommand(() =>
            {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Write commands pass the whole BMS so the link can take the entered
                        // values from the model.
                        SendPack sendPack = Link.SetCurrentLimitParameters(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Unlike most rows here, start-up current has a read button as well as a write button.
            StartUpCurrentConfig.CanRead = true;
            StartUpCurrentConfig.Read = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Read commands pass only Bms.SelectPack instead of the whole BMS, because
                        // the request needs no typed values; any reply is handled outside this
                        // method.
                        SendPack sendPack = Link.ReadCurrentLimitParameters(Bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Added first, so the start-up current row is position 0 of group 3.
            CurrentLimitSetFuncSet.Configs.Add(StartUpCurrentConfig);
            // Added second, so this row is position 1 of group 3, the position its write command
            // reads.
            SystemConfig LimitGearConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            LimitGearConfig.SetItemSource(5, 1, 100);
            // Shown as a check box; the write command turns its BValue into an enable or disable
            // control command.
            LimitGearConfig.IsCheckBox = true;
            LimitGearConfig.CanWrite = true;
            // This write does not send a numeric parameter; it only chooses between two control
            // categories.
            LimitGearConfig.Write = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // SystemCfgs[3].Configs[1] is this same limit row, so a ticked box sends
                        // Limit_Enable and a cleared box sends Limit_Disable, both addressed to
                        // the selected pack.
                        SendPack sendPack = Link.ControlCommand(Bms.SystemCfgs[3].Configs[1].BValue?ControlCategory.Limit_Enable:ControlCategory.Limit_Disable, Bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            CurrentLimitSetFuncSet.Configs.Add(LimitGearConfig);
            configViewModel.Add(CurrentLimitSetFuncSet);
            // The intermittent charge group is index 4 and holds a single row.
            SystemSettingPack ReleaseCurrentSet = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting") };
            SystemConfig IntermitentChargeLimitConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            // The item source is given 75, 1 and 96; the row has no IsTextBox flag, unlike the
            // start-up current row that also gets an item source.
            IntermitentChargeLimitConfig.SetItemSource(75, 1, 96);
            IntermitentChargeLimitConfig.CanWrite = true;
            IntermitentChargeLimitConfig.Write = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // The packet is built from the model through SetCapacityReleasePercentage,
                        // with no range check in this command.
                        SendPack sendPack = Link.SetCapacityReleasePercentage(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ReleaseCurrentSet.Configs.Add(IntermitentChargeLimitConfig);
            configViewModel.Add(ReleaseCurrentSet);
            // The electricity group, index 5, puts its read and write buttons on the group instead
            // of on each row, so one click covers the remaining, full and design capacity rows
            // together.
            SystemSettingPack ElectrictySet = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity") };
            // The three capacity rows carry no commands of their own; the group-level Read and
            // Write below act on all of them.
            ElectrictySet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance) { IsTextBox = true });
            ElectrictySet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance) { IsTextBox = true });
            ElectrictySet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance) { IsTextBox = true });
            // HasRead and HasWrite are the group-level counterparts of the row-level CanRead and
            // CanWrite flags used elsewhere.
            ElectrictySet.HasRead = true;
            ElectrictySet.HasWrite = true;
            ElectrictySet.Write = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // SetPACKCapacityInfo takes the whole BMS so it can gather all three
                        // capacity values in one packet.
                        SendPack sendPack = Link.SetPACKCapacityInfo(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ElectrictySet.Read = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // One GetPACKCapacityInfo request for the selected pack fetches the
                        // capacity information for the whole group.
                        SendPack sendPack = Link.GetPACKCapacityInfo(Bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            configViewModel.Add(ElectrictySet);
            // The cycle group is index 6, and its only row is position 0, which the write check
            // below reads back.
            SystemSettingPack CircleSet = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle") };
            SystemConfig CircleTimesConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // The item source is given 0, 1 and 65535; the write command checks the value again
            // before sending.
            CircleTimesConfig.SetItemSource(0, 1, 65535);
            CircleTimesConfig.IsTextBox = true;
            CircleTimesConfig.CanWrite = true;
            // This is the only command here that validates the value before going further; the
            // check runs before any services are resolved or polling is touched.
            CircleTimesConfig.Write = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                // SystemCfgs[6].Configs[0] is this cycle count row; values 0 through 65534 pass,
                // while for example 65535 or -1 fail and the click does nothing, with no message
                // shown.
                if (Bms.SystemCfgs[6].Configs[0].SetValue<65535 && Bms.SystemCfgs[6].Configs[0].SetValue>=0)
                {
                    ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                    if (Bms.IsConnect)
                    {
                        Task.Factory.StartNew(() => {
                            taskManager.StopPolling(true);
                            // The count is taken from the model by SetNumberOfCharges, after the
                            // range check above has passed.
                            SendPack sendPack = Link.SetNumberOfCharges(Bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            CircleSet.Configs.Add(CircleTimesConfig);
            configViewModel.Add(CircleSet);
            // The product info group, index 7, has two text rows, each with its own write button
            // and no read button.
            SystemSettingPack ProductInfoSet = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo") };
            // IsText marks the row as holding text rather than a number; the BMS product
            // information is sent through SetBMSProductInformation.
            ProductInfoSet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true, Write = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack sendPack = Link.SetBMSProductInformation(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }) });
            ProductInfoSet.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true, Write = new RelayCommand(() => {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Same pattern as the row above, but the pack product information is
                        // written through SetPACKProductInformation.
                        SendPack sendPack = Link.SetPACKProductInformation(Bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }) });
            configViewModel.Add(ProductInfoSet);
            // The module info group, index 8, is read-only: it sets HasRead but no HasWrite and no
            // row has a write button.
            var B35ModuleInfo =new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleInfo") };
            // The status, MAC address and firmware version labels come from resource keys.
            B35ModuleInfo.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ModuleCurrentStatus"), 0, BMSInstance) { IsText=true, IsTextBox = true });
            B35ModuleInfo.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("MACAddress"), 0, BMSInstance) { IsText = true, IsTextBox = true });
            B35ModuleInfo.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("FirmwareVersion"), 0, BMSInstance) { IsText = true, IsTextBox = true });
            // The license, rssi, ssid and password rows use literal labels instead of resource
            // keys, so they appear the same in every language.
            B35ModuleInfo.Configs.Add(new SystemConfig("license", 0, BMSInstance) { IsText = true, IsTextBox = true });
            B35ModuleInfo.Configs.Add(new SystemConfig("rssi", 0, BMSInstance) { IsText = true, IsTextBox = true });
            B35ModuleInfo.Configs.Add(new SystemConfig("ssid", 0, BMSInstance) { IsText = true, IsTextBox = true });
            B35ModuleInfo.Configs.Add(new SystemConfig("password", 0, BMSInstance) { IsText = true, IsTextBox = true });
            // One group-level read fills all seven rows at once.
            B35ModuleInfo.HasRead = true;
            B35ModuleInfo.Read = new RelayCommand(() =>
            {
                BMS Bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager _configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink Link = ServiceLocator.Current.GetInstance<CommunicationLink>(_configManager.SelectedProtocalName);
                if (Bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // A single GetSpecialPara request for the selected pack is sent for the
                        // whole group.
                        SendPack sendPack = Link.GetSpecialPara(Bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            configViewModel.Add(B35ModuleInfo);
            // The caller gets a new collection each time this method runs, so the commands inside
            // it are created again as well.
            return configViewModel;
        }
    }
}
