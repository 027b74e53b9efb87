/*
 * Builds the groups of system settings offered for this protocol, in a fixed order, and wires each
 * setting to the device commands it may send. Each group is a SystemSettingPack with a localized
 * title and one or more SystemConfig items. Each item, or in one case the whole group, can carry
 * RelayCommands for calibrate, reset, read or write. Every such command works the same way when it
 * runs: it looks up the shared BMS, ConfigManager and TaskManager from SimpleIoc, and the
 * CommunicationLink registered under the currently selected protocol name. If the BMS is
 * connected, it starts a background task that pauses polling, asks the link for a SendPack, queues
 * it and resumes polling. Some commands read user input back through bms.SystemCfgs by position,
 * so the order in which groups and items are added here is part of how those commands find their
 * values.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using Panuon.UI.Silver.Core;
using System.Threading.Tasks;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_XY_V11 : RS232Protocal
    {
        /// <summary>
        /// Returns a new collection on every call, holding eight groups in this order: 0 voltage, 1
        /// current, 2 battery count, 3 start-up current, 4 intermittent charge, 5 capacity, 6 cycle
        /// count, 7 product info. BMSInstance is handed to each pack and config constructor. The
        /// command bodies do not use it; they resolve their BMS from the container each time they
        /// run.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<Model.Setting.SystemSettingPack> GenSystemSettingPack()
        {
            // The position of each pack in this collection is the index that later commands use in
            // bms.SystemCfgs[...]. Reordering the Add calls below would shift those indices.
            System.Collections.ObjectModel.ObservableCollection<Model.Setting.SystemSettingPack> temp_system_config_collection = new System.Collections.ObjectModel.ObservableCollection<Model.Setting.SystemSettingPack>();

            #region Eletric Config

            // Voltage group, added at index 0; it has two calibration items and no read or write
            // command.
            Model.Setting.SystemSettingPack eletric_config_pack = new Model.Setting.SystemSettingPack(BMSInstance);
            // Titles and labels all come from ResourceManager.Current by key, so the displayed
            // text follows the loaded string resources.
            eletric_config_pack.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");

            // Each SystemConfig is constructed with a label, 0.0 and BMSInstance; every item in
            // this method uses the same 0.0 argument.
            Model.Setting.SystemConfig base_voltage_config = new Model.Setting.SystemConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0.0, BMSInstance);
            // IsTextBox together with CanCalibration lets the user enter a reference value and
            // then trigger the calibration command below.
            base_voltage_config.IsTextBox = true;
            base_voltage_config.CanCalibration = true;
            // The lambda captures no local state from this method. Everything it needs is resolved
            // when the command executes, so a protocol change made after this list was built is
            // still picked up.
            base_voltage_config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    // These three container lookups repeat in every command in this method; each
                    // command gets the current shared instances at execution time, not the ones
                    // present when the list was built.
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    // The link is fetched by the key configManager.SelectedProtocalName. The
                    // SendPack is therefore built by whichever CommunicationLink is registered for
                    // the selected protocol, which need not be this object.
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    // When the BMS is not connected the command does nothing and reports nothing;
                    // the same guard appears in every command here.
                    if (bms.IsConnect)
                    {
                        // StartNew is fire-and-forget: the command returns at once and the
                        // background task does the link work, so the UI thread never waits on the
                        // transfer.
                        Task.Factory.StartNew(
                            () =>
                            {
                                //链路管理
                                taskManager.StopPolling(true);
                                // The pack is built and queued only between StopPolling(true) and
                                // ContinuePolling(true). That keeps the steps in one order inside
                                // each task: pause, build, enqueue, resume.
                                SendPack pack = link.CalibrationReferenceVoltage(bms);
                                // Transfer_Enqueue only queues the pack; sending happens in
                                // TaskManager, so the command does not wait for or inspect a
                                // reply.
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                });

            // Base voltage becomes Configs[0] of the voltage group.
            eletric_config_pack.Configs.Add(base_voltage_config);

            // Total voltage follows the same text-box-plus-calibration pattern as base voltage and
            // becomes Configs[1] of group 0.
            Model.Setting.SystemConfig total_voltage_config = new Model.Setting.SystemConfig(
                    Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0.0, BMSInstance);
            total_voltage_config.IsTextBox = true;
            total_voltage_config.CanCalibration = true;

            // The body matches the base voltage command except for the link method it calls.
            total_voltage_config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                //链路管理
                                taskManager.StopPolling(true);
                                // CalibrationTotalVoltage receives the whole BMS, so the link
                                // reads whatever it needs, including the entered value, from that
                                // object.
                                SendPack pack = link.CalibrationTotalVoltage(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                });

            // No other command reads this item back by index.
            eletric_config_pack.Configs.Add(total_voltage_config);



            // Voltage group stored at index 0.
            temp_system_config_collection.Add(eletric_config_pack);

            #endregion

            #region Current Config

            // Current group, index 1. The reset commands below write straight into
            // bms.SystemCfgs[1], so this group must stay second.
            Model.Setting.SystemSettingPack current_config_pack = new Model.Setting.SystemSettingPack(BMSInstance);
            current_config_pack.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");

            // Charge current is the first item added to group 1, which makes it
            // bms.SystemCfgs[1].Configs[0] for the reset command.
            Model.Setting.SystemConfig charge_current_config = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0.0, BMSInstance);
            charge_current_config.CanCalibration = true;
            charge_current_config.IsTextBox = true;

            // Calibration sends the charge current value as entered by the user.
            charge_current_config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                //链路管理
                                taskManager.StopPolling(true);
                                // CalibrationChargingCurrent is also used by the reset command;
                                // only the value stored beforehand differs.
                                SendPack pack = link.CalibrationChargingCurrent(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                });
            // Only the charge and discharge items get a reset; zero current has calibration only.
            charge_current_config.CanReset = true;
            // Reset is calibration with a forced value of zero. It overwrites the stored set value
            // with 0.0 and then sends the same calibration pack.
            charge_current_config.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    // Same lookups as the calibration command; the BMS resolved here is the object
                    // whose SystemCfgs entry gets cleared.
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                //链路管理
                                taskManager.StopPolling(true);
                                // Runs inside the background task after polling is paused and
                                // before the pack is built, so the pack carries 0.0. Example: the
                                // user typed 12.5 into charge current and pressed reset; SetValue
                                // becomes 0.0 and the calibration is sent with 0.0, not 12.5. The
                                // entered 12.5 is lost.
                                bms.SystemCfgs[1].Configs[0].SetValue = 0.0;
                                // Built after the overwrite above, so the pack reflects the zeroed
                                // value.
                                SendPack pack = link.CalibrationChargingCurrent(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }

                });
            // Added first, so it sits at Configs[0], the index the reset relies on.
            current_config_pack.Configs.Add(charge_current_config);

            // Zero current is the second item, Configs[1] of group 1. Adding it before charge
            // current would shift the reset target.
            Model.Setting.SystemConfig zero_current_config = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0.0, BMSInstance);
            zero_current_config.IsTextBox = true;
            zero_current_config.CanCalibration = true;

            // This calibration calls CurrentZeroCalibration and has no matching reset.
            zero_current_config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                //链路管理
                                taskManager.StopPolling(true);
                                // Like the other calibrations, the link builds the pack from the
                                // full BMS object.
                                SendPack pack = link.CurrentZeroCalibration(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                });
            // Zero current stored at Configs[1].
            current_config_pack.Configs.Add(zero_current_config);



            // Discharge current is the third item of group 1, Configs[2], which the discharge
            // reset writes to.
            Model.Setting.SystemConfig discharge_current_config = new Model.Setting.SystemConfig(
                    Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0.0, BMSInstance);
            discharge_current_config.CanCalibration = true;
            discharge_current_config.IsTextBox = true;

            // Discharge calibration mirrors charge calibration but calls
            // CalibrationDisChargingCurrent.
            discharge_current_config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                //链路管理
                                taskManager.StopPolling(true);
                                // The link reads the entered discharge value from the BMS while
                                // the pack is built.
                                SendPack pack = link.CalibrationDisChargingCurrent(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                });
            // Discharge reset follows the charge reset pattern: store zero, then recalibrate.
            discharge_current_config.CanReset = true;
            // This command must target Configs[2]; if items in group 1 are reordered, this index
            // and the one in the charge reset must change with them.
            discharge_current_config.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                //链路管理
                                taskManager.StopPolling(true);
                                // Example: discharge entry of 8.0 becomes 0.0 here, and
                                // CalibrationDisChargingCurrent then sends 0.0.
                                bms.SystemCfgs[1].Configs[2].SetValue = 0.0;
                                // Same link method as the discharge calibration; only the stored
                                // value differs.
                                SendPack pack = link.CalibrationDisChargingCurrent(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }

                });
            // Discharge current stored at Configs[2].
            current_config_pack.Configs.Add(discharge_current_config);

            // Current group stored at index 1, matching the SystemCfgs[1] used by both resets.
            temp_system_config_collection.Add(current_config_pack);

            #endregion

            #region  Number Of Battery

            // Battery count group, index 2, with a single write-only item and no read command.
            Model.Setting.SystemSettingPack numberOfBatterys = new Model.Setting.SystemSettingPack(BMSInstance);
            numberOfBatterys.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");

            // A text box item whose value the link takes from the BMS when SetNumberOfBattery
            // builds its pack.
            Model.Setting.SystemConfig numberOfBatterysItem = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0.0, BMSInstance);
            numberOfBatterysItem.IsTextBox = true;
            numberOfBatterysItem.CanWrite = true;
            // Write follows the common pattern: connected check, then pause, build, enqueue and
            // resume in a background task.
            numberOfBatterysItem.Write = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // SetNumberOfBattery receives the whole BMS, not just the selected
                                // pack.
                                SendPack pack = link.SetNumberOfBattery(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                }
                );
            // Only item of group 2.
            numberOfBatterys.Configs.Add(numberOfBatterysItem);
            // Battery count group stored at index 2.
            temp_system_config_collection.Add(numberOfBatterys);
            #endregion

            #region Start Up Current

            // Start-up current group, index 3. The limit gear write reads
            // bms.SystemCfgs[3].Configs[1], so this position and the item order inside it matter.
            Model.Setting.SystemSettingPack startUpCurrent = new Model.Setting.SystemSettingPack(BMSInstance);
            startUpCurrent.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");

            // First item of group 3, Configs[0]. It has both a write and a read command.
            Model.Setting.SystemConfig startUpCurrentItem = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0.0, BMSInstance);
            // Same SetItemSource call pattern as limitGear, intermitentCurrentItem and circleInfo,
            // each with its own three arguments.
            startUpCurrentItem.SetItemSource(1, 1, 230);
            startUpCurrentItem.CanWrite = true;
            startUpCurrentItem.IsTextBox = true;
            // Write sends the current limit parameters through SetCurrentLimitParameters(bms).
            startUpCurrentItem.Write = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // The link builds the pack from the full BMS, so the value typed
                                // into this item must already be stored there.
                                SendPack pack = link.SetCurrentLimitParameters(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                }
                );
            // This is the only item in the method with its own read command; the other readable
            // setting, capacity, reads at group level.
            startUpCurrentItem.CanRead = true;
            // Read requests the current limit parameters from the device; the reply is handled
            // elsewhere, since the command only queues the request.
            startUpCurrentItem.Read = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // Unlike the write, the read passes only bms.SelectPack, so the
                                // request depends on the selected pack and nothing else.
                                SendPack pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                }
                );
            // Start-up current stored at Configs[0] of group 3.
            startUpCurrent.Configs.Add(startUpCurrentItem);

            // Limit gear is Configs[1] of group 3 and is shown as a check box. Its write turns the
            // checked state into one of two control commands.
            Model.Setting.SystemConfig limitGear = new Model.Setting.SystemConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0.0, BMSInstance);
            limitGear.SetItemSource(5, 1, 100);
            limitGear.IsCheckBox = true;
            limitGear.CanWrite = true;
            // The write reads the check box back from bms.SystemCfgs by index, not through the
            // limitGear variable, so it relies on group 3 and item 1 staying where they are.
            limitGear.Write = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // BValue picks the command: checked sends
                                // ControlCategory.LimitChargingCurrent, unchecked sends
                                // ControlCategory.LimitCancel. Either one is addressed to
                                // bms.SelectPack. The value is read inside the background task,
                                // after polling is paused.
                                SendPack pack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.LimitChargingCurrent : ControlCategory.LimitCancel, bms.SelectPack);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                }
                );

            // Added second, giving it the Configs[1] index used above.
            startUpCurrent.Configs.Add(limitGear);

            // Start-up current group stored at index 3.
            temp_system_config_collection.Add(startUpCurrent);

            #endregion

            #region Intermitent Current

            // Intermittent charge group, index 4, with one write-only item.
            Model.Setting.SystemSettingPack intermitentCurrent = new Model.Setting.SystemSettingPack(BMSInstance);
            intermitentCurrent.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");

            // Unlike most items here, IsTextBox is not set; only SetItemSource and CanWrite are.
            Model.Setting.SystemConfig intermitentCurrentItem = new Model.Setting.SystemConfig(
                    Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0.0, BMSInstance);
            intermitentCurrentItem.SetItemSource(75, 1, 96);
            intermitentCurrentItem.CanWrite = true;
            // Write sends SetCapacityReleasePercentage(bms); there is no read for this setting.
            intermitentCurrentItem.Write = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // Like the other writes, the link reads the chosen value from the
                                // BMS object.
                                SendPack pack = link.SetCapacityReleasePercentage(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                }
                );
            // Only item of group 4.
            intermitentCurrent.Configs.Add(intermitentCurrentItem);
            // Intermittent charge group stored at index 4.
            temp_system_config_collection.Add(intermitentCurrent);

            #endregion

            #region Electric Info
            // Capacity group, index 5. Its read and write act on the whole group instead of on
            // single items, so one write sends all three capacity values in a single pack.
            Model.Setting.SystemSettingPack electricInfo = new Model.Setting.SystemSettingPack(BMSInstance);
            electricInfo.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            // 电池剩余容量
            Model.Setting.SystemConfig remainingCapacity = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0.0, BMSInstance);
            // The three capacity items have no commands of their own; they only hold values for
            // the group-level read and write.
            remainingCapacity.IsTextBox = true;
            electricInfo.Configs.Add(remainingCapacity);

            // 电池满充容量
            Model.Setting.SystemConfig fullyCapacity = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0.0, BMSInstance);
            fullyCapacity.IsTextBox = true;
            electricInfo.Configs.Add(fullyCapacity);

            // Design capacity is the third of the three capacity items.
            Model.Setting.SystemConfig designCapacity = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0.0, BMSInstance);
            designCapacity.IsTextBox = true;
            electricInfo.Configs.Add(designCapacity);

            // HasRead and HasWrite are set on the pack, the group-level counterpart of the
            // per-item CanRead and CanWrite flags.
            electricInfo.HasRead = true;
            electricInfo.HasWrite = true;
            // 电量信息设置
            electricInfo.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // Same lookups and connected check as the item commands.
                Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(
                    () =>
                    {
                        taskManager.StopPolling(true);
                        // SetPACKCapacityInfo gets the whole BMS and builds one pack for the
                        // capacity group.
                        SendPack pack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    }
                    );
                }
            });

            // Group read requests capacity info for the selected pack only.
            electricInfo.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(
                    () =>
                    {
                        taskManager.StopPolling(true);
                        // Only bms.SelectPack is passed, matching the other read command in this
                        // method.
                        SendPack pack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    }
                    );
                }
            });

            // Capacity group stored at index 5.
            temp_system_config_collection.Add(electricInfo);
            #endregion

            #region Circle
            // Cycle count group, index 6. Its write reads bms.SystemCfgs[6].Configs[0], so this
            // group must stay seventh.
            Model.Setting.SystemSettingPack circlePack = new Model.Setting.SystemSettingPack(BMSInstance);
            circlePack.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            Model.Setting.SystemConfig circleInfo = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
            // Its SetItemSource arguments are 0, 1 and 65535.
            circleInfo.SetItemSource(0, 1, 65535);
            circleInfo.IsTextBox = true;
            circleInfo.CanWrite = true;
            // This is the only command in the method that checks the entered value before doing
            // anything else. The check happens on the calling thread, before the connected check
            // and before any background task starts.
            circleInfo.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                // Accepts 0 through 65534: 65534 passes and is sent, while 65535 or a negative
                // value makes the command return silently, without pausing polling or queuing
                // anything.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    // ConfigManager, TaskManager and the link are resolved only after the range
                    // check passes.
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));

                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // SetNumberOfCharges builds its pack from the BMS, which holds the
                                // value just checked.
                                SendPack pack = link.SetNumberOfCharges(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );

                    }
                }
            }
            );


            // Cycle count is Configs[0] of group 6, the index checked above.
            circlePack.Configs.Add(circleInfo);
            // Cycle count group stored at index 6.
            temp_system_config_collection.Add(circlePack);

            #endregion

            #region Product Info
            // Product info group, index 7, holding two text items that each have their own write.
            Model.Setting.SystemSettingPack productInfo = new Model.Setting.SystemSettingPack(BMSInstance);
            productInfo.Title = Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");

            // IsText together with IsTextBox marks both product info items differently from the
            // numeric text boxes above.
            Model.Setting.SystemConfig productInfoInstance = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0.0, BMSInstance);
            productInfoInstance.IsText = true;
            productInfoInstance.IsTextBox = true;
            productInfoInstance.CanWrite = true;
            // Write sends the BMS product information through SetBMSProductInformation(bms).
            productInfoInstance.Write = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // The link takes the text to send from the BMS object.
                                SendPack pack = link.SetBMSProductInformation(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                }
            );

            // BMS product info is Configs[0] of group 7.
            productInfo.Configs.Add(productInfoInstance);

            // Pack product info is the second item and writes through a different link method.
            Model.Setting.SystemConfig packProductInfo = new Model.Setting.SystemConfig(
                        Model.ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0.0, BMSInstance);
            packProductInfo.IsText = true;
            packProductInfo.IsTextBox = true;
            packProductInfo.CanWrite = true;
            packProductInfo.CanWrite = true;
            // Write sends SetPACKProductInformation(bms). Neither product info item has a read
            // command.
            packProductInfo.Write = new GalaSoft.MvvmLight.Command.RelayCommand(
                () =>
                {
                    Model.BMS bms = (Model.BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                    Model.ConfigManager configManager = (Model.ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.ConfigManager));
                    Model.TaskManager taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(
                            () =>
                            {
                                taskManager.StopPolling(true);
                                // Like the BMS product info write, the pack is built from the
                                // whole BMS object.
                                SendPack pack = link.SetPACKProductInformation(bms);
                                taskManager.Transfer_Enqueue(pack);
                                taskManager.ContinuePolling(true);
                            }
                            );
                    }
                }
                );
            // Pack product info is Configs[1] of group 7.
            productInfo.Configs.Add(packProductInfo);

            // Product info group stored at index 7, the last group.
            temp_system_config_collection.Add(productInfo);
            #endregion
            // The caller gets a new collection with all eight groups. The commands stay idle until
            // the UI runs them; building the collection sends nothing to the device.
            return temp_system_config_collection;
        }
    }
}
