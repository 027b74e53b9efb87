/*
 * Builds the settings page model for this protocol as an ordered list of titled groups, each
 * holding items whose display flags and commands are set here. Every command follows one pattern.
 * When it runs, it resolves the shared BMS, ConfigManager and TaskManager from the IoC container
 * and looks up the communication link registered under the currently selected protocol name. Then,
 * only while the BMS reports a connection, it starts a background task that stops polling, builds
 * one SendPack, enqueues it and resumes polling. A few handlers read or write BMS.SystemCfgs by
 * fixed group and item indices, and those indices line up with the order in which groups and items
 * are added below.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V25 : RS232Protocal
    {

        /// <summary>
        /// Each call builds a new collection with new SystemConfig objects and new commands;
        /// nothing is cached between calls. Groups are appended in this order: voltage (0), current
        /// (1), battery count (2), current limit (3), intermittent charge (4), capacity (5), cycle
        /// count (6), product info (7) and module info (8). Moving or inserting a group changes the
        /// SystemCfgs indices that the handlers below depend on.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {

            ObservableCollection<SystemSettingPack> systempack = new ObservableCollection<SystemSettingPack>();
            #region 电压设置
            // Groups and items are constructed with BMSInstance, but none of the commands use it;
            // each command resolves BMS from SimpleIoc when it executes.
            SystemSettingPack v = new SystemSettingPack(BMSInstance);
            v.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            // Labels come from ResourceManager by key, so the shown text follows the current
            // language resources. The second constructor argument is 0 for every item built in
            // this method.
            SystemConfig v1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            v1.IsTextBox = true;
            v1.CanCalibration = true;
            // The lambda takes nothing from this method or from this instance. Every dependency is
            // fetched when the command executes, so the pack is built by whichever protocol is
            // selected at that moment, not necessarily by this class.
            v1.Calibration = new RelayCommand(() =>
            {
                // GetInstance without a key returns the container's default instance, so every
                // command in this method works on the same BMS, ConfigManager and TaskManager
                // objects.
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is found by name through ServiceLocator using SelectedProtocalName; if
                // the selection changes, later clicks go through the newly selected link.
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                // When the BMS is not connected, the command returns without queuing anything and
                // without any message to the user.
                if (_bms.IsConnect)
                {
                    // The work runs on a thread-pool task, so the command returns to the UI at
                    // once while the stop, build, enqueue and resume steps run in the background.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused before the pack is built and queued, and
                        // ContinuePolling restarts it afterwards. Every handler in this method
                        // uses the same stop, build, enqueue, continue order, so a new handler
                        // should keep that sequence.
                        _taskManager.StopPolling();
                        // CalibrationReferenceVoltage receives only the BMS, so any value it sends
                        // must come from that model or from the link itself, not from this lambda.
                        SendPack pack = _protocal.CalibrationReferenceVoltage(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        // Nothing here waits for a device reply between Transfer_Enqueue and
                        // ContinuePolling; polling resumes as soon as the enqueue call returns.
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            v.Configs.Add(v1);
            // The total-voltage item follows the same pattern as the base-voltage item, but its
            // pack is built by CalibrationTotalVoltage.
            SystemConfig v2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            v2.IsTextBox = true;
            v2.CanCalibration = true;
            v2.Calibration = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();
                        SendPack pack = _protocal.CalibrationTotalVoltage(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();

                    });
                }
            }
            );
            v.Configs.Add(v2);

            // The voltage group becomes index 0 of the result.
            systempack.Add(v);
            #endregion
            #region 电流设置
            // The current group becomes index 1. Its items are charge (item 0), zero (item 1) and
            // discharge (item 2), and the Reset handlers below address charge and discharge by
            // those positions.
            SystemSettingPack i = new SystemSettingPack(BMSInstance);
            i.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");


            SystemConfig i1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            i1.CanCalibration = true;
            i1.IsTextBox = true;
            i1.Calibration = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        SendPack pack = _protocal.CalibrationChargingCurrent(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );

            // The charge-current item also offers Reset. Reset reuses the charge calibration
            // request after setting the entered value to zero.
            i1.CanReset = true;
            i1.Reset = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();
                        
                        // SystemCfgs[1].Configs[0] is i1 in the order built here, so this zeroes
                        // the charge-current set value before CalibrationChargingCurrent builds
                        // the pack from the BMS. If a group were inserted before the current
                        // group, or an item before i1, this line would zero a different setting.
                        _bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack pack = _protocal.CalibrationChargingCurrent(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );

            i.Configs.Add(i1);
            // The zero-current item has calibration only, through CurrentZeroCalibration, and no
            // Reset command.
            SystemConfig i2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            i2.IsTextBox = true;
            i2.CanCalibration = true;
            i2.Calibration = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        SendPack pack = _protocal.CurrentZeroCalibration(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();

                    });
                }
            }
            );
            i.Configs.Add(i2);
            // The discharge-current item is item 2 of the current group, which is the position its
            // Reset handler relies on.
            SystemConfig i3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            i3.CanCalibration = true;
            i3.IsTextBox = true;
            i3.Calibration = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        SendPack pack = _protocal.CalibrationDisChargingCurrent(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );


            i3.CanReset = true;
            i3.Reset = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // Configs[2] is i3, so this zeroes the discharge-current set value before
                        // CalibrationDisChargingCurrent builds the pack. It has the same index
                        // dependency as the charge Reset above.
                        _bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack pack = _protocal.CalibrationDisChargingCurrent(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );


            i.Configs.Add(i3);
            // The current group becomes index 1 of the result.
            systempack.Add(i);
            #endregion

            #region 电池数量设置
            // The battery-count group becomes index 2. Its single item is a text box with a write
            // command and no read command.
            SystemSettingPack x2 = new SystemSettingPack(BMSInstance);
            x2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig x22 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            x22.IsTextBox = true;
            x22.CanWrite = true;
            x22.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        SendPack pack = _protocal.SetNumberOfBattery(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            x2.Configs.Add(x22);
            systempack.Add(x2);
            #endregion

            #region  电流限制设置
            // The current-limit group becomes index 3. Item 0 is the limit value with both read
            // and write commands; item 1 is a checkbox that turns limiting on or off.
            SystemSettingPack x32 = new SystemSettingPack(BMSInstance);
            x32.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig x132 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            x132.SetItemSource(1, 1, 230);
            x132.CanWrite = true;
            x132.IsTextBox = true;
            x132.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        SendPack pack = _protocal.SetCurrentLimitParameters(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            x132.CanRead = true;
            // Read requests pass SelectPack instead of the whole BMS, so they are built for the
            // currently selected pack.
            x132.Read = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        SendPack pack = _protocal.ReadCurrentLimitParameters(_bms.SelectPack);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            x32.Configs.Add(x132);
            // This is item 1 of group 3. Its Write handler reads the checkbox state back through
            // SystemCfgs[3].Configs[1].
            SystemConfig x232 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            x232.SetItemSource(5, 1, 100);
            x232.IsCheckBox = true;
            x232.CanWrite = true;
            x232.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // SystemCfgs[3].Configs[1] is x232 in the built order. A checked box sends
                        // ENABLE_CURRENT_LIMIT and an unchecked box sends DISABLE_CURRENT_LIMIT,
                        // both addressed to SelectPack through the generic ControlCommand rather
                        // than a setting-specific builder.
                        SendPack pack = _protocal.ControlCommand(_bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.ENABLE_CURRENT_LIMIT : ControlCategory.DISABLE_CURRENT_LIMIT, _bms.SelectPack);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
             );
            x32.Configs.Add(x232);

            // The current-limit group becomes index 3 of the result.
            systempack.Add(x32);
            #endregion

            #region 间歇充电设置
            // The intermittent-charge group becomes index 4. Its one item is the only writable
            // item here that sets neither IsTextBox nor IsCheckBox.
            SystemSettingPack x28 = new SystemSettingPack(BMSInstance);
            x28.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig x128 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            x128.SetItemSource(75, 1, 96);
            x128.CanWrite = true;
            x128.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // SetCapacityReleasePercentage receives the BMS, so the percentage it
                        // sends comes from the model rather than from this lambda.
                        SendPack pack = _protocal.SetCapacityReleasePercentage(_bms);
                        _taskManager.Transfer_Enqueue(pack);

                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            x28.Configs.Add(x128);

            systempack.Add(x28);
            #endregion 间歇充电设置
            #region 电量
            // The capacity group becomes index 5, holding remaining, full and design capacity.
            SystemSettingPack x54 = new SystemSettingPack(BMSInstance);
            x54.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");

            SystemConfig x12 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            x12.IsTextBox = true;
            // The capacity items have no commands of their own; they are read and written together
            // through the group-level commands set below.
            x54.Configs.Add(x12);
            SystemConfig x22_ = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            x22_.IsTextBox = true;
            x54.Configs.Add(x22_);

            SystemConfig x32_ = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            x32_.IsTextBox = true;
            x54.Configs.Add(x32_);
            // HasRead and HasWrite turn on the group-level Read and Write commands, unlike the
            // per-item CanRead and CanWrite flags used elsewhere.
            x54.HasRead = true;
            x54.HasWrite = true;
            x54.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // One SetPACKCapacityInfo pack carries the group's write, so all capacity
                        // values go out in a single request.
                        SendPack pack = _protocal.SetPACKCapacityInfo(_bms);
                        _taskManager.Transfer_Enqueue(pack);

                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            x54.Read = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // One GetPACKCapacityInfo request for the selected pack serves the whole
                        // capacity group.
                        SendPack pack = _protocal.GetPACKCapacityInfo(_bms.SelectPack);
                        _taskManager.Transfer_Enqueue(pack);

                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            systempack.Add(x54);
            #endregion

            #region 循环设置
            // The cycle-count group becomes index 6, with one writable text item.
            SystemSettingPack x36 = new SystemSettingPack(BMSInstance);
            x36.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig x230 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            x230.SetItemSource(0, 1, UInt16.MaxValue);
            x230.IsTextBox = true;
            x230.CanWrite = true;
            x230.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                // SystemCfgs[6].Configs[0] is x230. The range check runs before the connection
                // check and before any other service is resolved. Values from 0 through 65534
                // pass, while 65535 (UInt16.MaxValue itself), anything larger and negatives are
                // dropped silently. For example, SetValue 300 is sent, but SetValue 65535 sends
                // nothing even though 65535 was passed to SetItemSource.
                if (_bms.SystemCfgs[6].Configs[0].SetValue < UInt16.MaxValue && _bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                    if (_bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            _taskManager.StopPolling();

                            SendPack pack = _protocal.SetNumberOfCharges(_bms);
                            _taskManager.Transfer_Enqueue(pack);
                            _taskManager.ContinuePolling();
                        });
                    }
                }
            }
            );
            x36.Configs.Add(x230);

            systempack.Add(x36);
            #endregion

            #region BMS信息
            // The product-info group becomes index 7. It holds two free-text items, one for BMS
            // information and one for PACE information, and each has its own write.
            SystemSettingPack x44 = new SystemSettingPack(BMSInstance);
            x44.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig x144 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            x144.IsText = true;
            x144.IsTextBox = true;
            x144.CanWrite = true;
            x144.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // SetBMSProductInformation builds the pack for the BMS text item from the
                        // model.
                        SendPack pack = _protocal.SetBMSProductInformation(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            x44.Configs.Add(x144);

            SystemConfig z144 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            z144.IsText = true;
            z144.IsTextBox = true;
            z144.CanWrite = true;
            z144.CanWrite = true;
            z144.Write = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);
                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // SetPACKProductInformation builds the pack for the PACE text item,
                        // separately from the BMS item's write.
                        SendPack pack = _protocal.SetPACKProductInformation(_bms);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            x44.Configs.Add(z144);
            systempack.Add(x44);
            #endregion
            #region 模组信息
            // The module-info group becomes index 8. All seven of its items are text items,
            // neither the group nor its items has a write command, and the group's single Read is
            // the only command.
            SystemSettingPack rs_module_01 = new SystemSettingPack(BMSInstance);
            rs_module_01.Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleInfo");
            SystemConfig si_rs_module_net_type = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ModuleCurrentStatus"), 0, BMSInstance);
            si_rs_module_net_type.IsText = true;
            si_rs_module_net_type.IsTextBox = true;
            rs_module_01.Configs.Add(si_rs_module_net_type);
            SystemConfig si_rs_module_mac = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("MACAddress"), 0, BMSInstance);
            si_rs_module_mac.IsText = true;
            si_rs_module_mac.IsTextBox = true;
            rs_module_01.Configs.Add(si_rs_module_mac);
            SystemConfig si_rs_module_version = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("FirmwareVersion"), 0, BMSInstance);
            si_rs_module_version.IsText = true;
            si_rs_module_version.IsTextBox = true;
            rs_module_01.Configs.Add(si_rs_module_version);
            // This label and the next three are literal strings rather than resource keys, so they
            // are not looked up through ResourceManager.
            SystemConfig si_rs_module_license = new SystemConfig("license", 0, BMSInstance);
            si_rs_module_license.IsText = true;
            si_rs_module_license.IsTextBox = true;
            rs_module_01.Configs.Add(si_rs_module_license);
            SystemConfig si_rs_module_rssi = new SystemConfig("rssi", 0, BMSInstance);
            si_rs_module_rssi.IsText = true;
            si_rs_module_rssi.IsTextBox = true;
            rs_module_01.Configs.Add(si_rs_module_rssi);
            SystemConfig si_rs_module_ssid = new SystemConfig("ssid", 0, BMSInstance);
            si_rs_module_ssid.IsText = true;
            si_rs_module_ssid.IsTextBox = true;
            rs_module_01.Configs.Add(si_rs_module_ssid);
            SystemConfig si_rs_module_password = new SystemConfig("password", 0, BMSInstance);
            si_rs_module_password.IsText = true;
            si_rs_module_password.IsTextBox = true;
            rs_module_01.Configs.Add(si_rs_module_password);
            rs_module_01.HasRead = true;
            // This is the only command in the module group. It is a group-level read, enabled by
            // HasRead above.
            rs_module_01.Read = new RelayCommand(() =>
            {
                var _bms = SimpleIoc.Default.GetInstance<BMS>();
                var _configmanager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink _protocal = ServiceLocator.Current.GetInstance<CommunicationLink>(_configmanager.SelectedProtocalName);

                if (_bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _taskManager.StopPolling();

                        // GetSpecialPara is sent for the selected pack, and it is the only request
                        // this group issues.
                        SendPack pack = _protocal.GetSpecialPara(_bms.SelectPack);
                        _taskManager.Transfer_Enqueue(pack);
                        _taskManager.ContinuePolling();
                    });
                }
            }
            );
            systempack.Add(rs_module_01);
            #endregion
            // The returned order is the one that the SystemCfgs indices used in the handlers
            // match.
            return systempack;
        }
    }
}
