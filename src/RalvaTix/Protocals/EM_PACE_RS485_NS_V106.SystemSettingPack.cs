/*
 * Builds the settings screen model for this battery-management protocol: a list of titled groups,
 * each holding labelled fields and the commands bound to them. Each command resolves the current
 * BMS, the config manager, the task manager and the selected communication link when it is
 * invoked, not when the list is built. If the BMS is connected, it runs on a background task that
 * stops polling, asks the link to build one request frame, queues that frame and resumes polling.
 * Some reset and write handlers read or change field values by numeric position, so those
 * positions depend on the order in which groups and fields are added here.
 */
using System.Collections.ObjectModel;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Interface;
using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V106
    {
        /// <summary>
        /// Returns a new collection on every call, with groups in a fixed order: voltage, current,
        /// battery count, start-up current, intermittent charge, capacity, cycle count, product
        /// info, IP, board send interval, satellite count, mileage, cloud key and small-current
        /// calibration. Handlers elsewhere in this method index into current_bms.SystemCfgs by
        /// group and field position. For example, [1].Configs[2] is the discharge-current field and
        /// [6].Configs[0] is the cycle-count field. Inserting, removing or reordering groups or
        /// fields here shifts those positions, so the indexes in the handlers must be updated with
        /// them.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Groups are appended to this collection in display order, and that order is the index
            // the handlers rely on.
            ObservableCollection<SystemSettingPack> res = new ObservableCollection<SystemSettingPack>();
            // Each group and field receives this protocol's BMSInstance when it is constructed.
            // The handlers, however, act on whatever BMS the IoC container returns when they run.
            SystemSettingPack pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");

            // Every field starts with the value 0 and takes its label from a localized resource
            // key. The key is looked up once, while the list is built.
            SystemConfig config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.CanCalibration = true;
            // Calibration handler for the reference-voltage field. Every other handler in this
            // method uses the same flow; only the link method that builds the frame changes.
            config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // The services are resolved on each invocation. A change of device or protocol
                // after the list was built is therefore picked up without rebuilding it.
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is looked up by the protocol name currently selected in the config
                // manager, not by this class. The frame is therefore encoded by whichever protocol
                // is active at click time.
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                // When the BMS is not connected, the command returns without doing anything and
                // gives no feedback. When it is connected, the work moves off the calling thread
                // so the UI is not blocked while polling is paused.
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // Polling is paused before the request is built and queued, so the one-off
                        // frame is not interleaved with the regular polling traffic. It is resumed
                        // right after the frame is queued, not after a reply arrives.
                        taskManager.StopPolling(true);
                        var pack=link.CalibrationReferenceVoltage(current_bms);
                        // Only the frame is queued here; no reply is awaited. Any result is
                        // handled by the task manager's transfer processing.
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // The first group has two calibration-only fields, base voltage and total voltage, and
            // neither has a read or write command.
            pack.Configs.Add(config);

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.CanCalibration = true;
            config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.CalibrationTotalVoltage(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);
            // The voltage group becomes index 0 in the result.
            res.Add(pack);


            // Becomes index 1. Its fields are charge current at position 0, zero current at
            // position 1 and discharge current at position 2, and the reset handlers below rely on
            // those positions.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, this.BMSInstance);
            config.CanCalibration = true;
            config.IsTextBox = true;
            config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.CalibrationChargingCurrent(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // Reset applies only to the charge and discharge current fields. The zero-current
            // field has calibration only.
            config.CanReset = true;
            config.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The charge-current value in the current group (group 1, field 0) is
                        // forced to 0, and the same calibration frame builder is called. The
                        // device therefore receives a calibration request built from a zero value.
                        // The value stays at 0 in the model after the reset.
                        current_bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        var pack=link.CalibrationChargingCurrent(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);

            // Zero-current calibration uses a dedicated link method, not the charge or discharge
            // builder.
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.CanCalibration = true;
            config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.CurrentZeroCalibration(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, this.BMSInstance);
            config.CanCalibration = true;
            config.IsTextBox = true;
            config.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.CalibrationDisChargingCurrent(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            config.CanReset = true;
            // Discharge reset mirrors the charge reset but targets field position 2 of the current
            // group.
            config.Reset= new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Position 2 is the discharge-current field because the zero-current field
                        // was added between it and the charge-current field.
                        current_bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        var pack=link.CalibrationDisChargingCurrent(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);
            res.Add(pack);


            // Becomes index 2: a single write-only field for the battery count.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.CanWrite = true;
            config.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The setter receives the whole BMS object, not only the selected pack.
                        // That is how write builders in this method obtain the values to send.
                        var pack=link.SetNumberOfBattery(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);

            res.Add(pack);

            #region 限流
            // Becomes index 3. Field 0 is the start-up current and field 1 is the limit switch
            // read by the write handler below.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, this.BMSInstance);
            // The three numbers are passed to SetItemSource as given. Other fields here use
            // different triples, such as (5, 1, 100) for the checkbox fields and (0, 1, 65535) for
            // the cycle count.
            config.SetItemSource(1, 1, 230);
            config.CanWrite = true;
            config.IsTextBox = true;
            config.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.SetCurrentLimitParameters(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // Unlike the write handlers, read handlers pass only the selected pack to the link, so
            // the request targets that pack.
            config.CanRead = true;
            config.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.ReadCurrentLimitParameters(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);

            // This field is a checkbox, and its write command turns the current state into an
            // enable or disable control command rather than sending a number.
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, this.BMSInstance);
            config.SetItemSource(5, 1, 100);
            config.IsCheckBox = true;
            config.CanWrite = true;
            config.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The control code comes from group 3, field 1, which is this same
                        // checkbox: a checked value (true) sends DISABLE_LIMIT_CURRENT and an
                        // unchecked value (false) sends ENABLE_LIMIT_CURRENT. Moving this field or
                        // group changes which flag is read.
                        var pack=link.ControlCommand(current_bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.DISABLE_LIMIT_CURRENT : ControlCategory.ENABLE_LIMIT_CURRENT, current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);

            res.Add(pack);
            #endregion

            #region 间充
            // Becomes index 4: a write-only field that is neither a text box nor a checkbox. It is
            // configured only through SetItemSource(75, 1, 96).
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, this.BMSInstance);
            config.SetItemSource(75, 1, 96);
            config.CanWrite = true;
            config.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The setter reads the percentage to send from the BMS passed in.
                        var pack=link.SetCapacityReleasePercentage(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);
            res.Add(pack);
            #endregion

            #region 容量信息
            // Becomes index 5. The three capacity fields have no commands of their own; the whole
            // group is read and written at once through the group-level commands below.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);
            // HasRead and HasWrite turn on the group-level commands; the field-level CanRead and
            // CanWrite flags are left unset for these fields.
            pack.HasRead = true;
            pack.HasWrite = true;
            pack.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A single frame carries the capacity information for the group, built
                        // from the BMS state.
                        var pack=link.SetPACKCapacityInfo(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // The group read requests the capacity information for the selected pack only.
            pack.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.GetPACKCapacityInfo(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            res.Add(pack);
            #endregion

            // Becomes index 6; the write handler's range check reads group 6, field 0.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, this.BMSInstance);
            config.SetItemSource(0, 1, 65535);
            config.IsTextBox = true;
            config.CanWrite = true;
            config.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                // The write is dropped, with no message, unless the value is at least 0 and below
                // 65535. For example, 100 is sent, while 65535 or -1 returns before any service
                // other than the BMS is resolved. The link and task manager are fetched only after
                // the check passes.
                if (current_bms.SystemCfgs[6].Configs[0].SetValue < 65535 && current_bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (current_bms.IsConnect)
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack=link.SetNumberOfCharges(current_bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                }
            });
            pack.Configs.Add(config);
            res.Add(pack);

            // Becomes index 7: a free-text product-information field that can only be written.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, this.BMSInstance);
            // IsText marks the field as holding text rather than a number, alongside the text-box
            // display.
            config.IsText = true;
            config.IsTextBox = true;
            config.CanWrite = true;
            config.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.SetPACKProductInformation(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);
            res.Add(pack);


            #region 定制化
            // Becomes index 8. It holds a checkbox followed by two text fields, and all three are
            // sent or fetched together through the group commands.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("IPPara");
            // This checkbox has no write handler of its own. Its state reaches the device only
            // through the group write below.
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CommOrUpdate"), 0, this.BMSInstance);
            config.SetItemSource(5, 1, 100);
            config.IsCheckBox = true;
            pack.Configs.Add(config);
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("IPAddr"), 0, this.BMSInstance);
            config.IsTextBox=true;
            config.IsText=true;
            pack.Configs.Add(config);
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Port"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.IsText = true;
            pack.Configs.Add(config);
            pack.HasRead = true;
            pack.HasWrite = true;
            // One frame carries all three fields of this group.
            pack.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.SetIPParameter(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // The read handler asks for the IP parameters of the selected pack.
            pack.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.GetIPParameter(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            res.Add(pack);

            // Becomes index 9: three numeric interval fields that are read and written together.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SendIntervalOfBoard");
            // These three labels are literal strings passed as is, not resource keys, so they are
            // not localized.
            config = new SystemConfig("Sport_HZ", 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);
            config = new SystemConfig("Static_HZ", 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);
            config = new SystemConfig("Idle_HZ", 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);
            pack.HasRead = true;
            pack.HasWrite = true;
            // The setter takes all three interval values from the BMS in a single frame.
            pack.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.SetSendIntervalOfBoard(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // The matching read handler uses the selected pack.
            pack.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.GetSendIntervalOfBoard(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            res.Add(pack);

            // Becomes index 10: a read-only field whose title and label share one resource key.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SatelliteNumOfBoard");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SatelliteNumOfBoard"), 0, this.BMSInstance);
            config.IsTextBox = true;
            // Read is enabled but write is not, so the value can only come from the device.
            config.CanRead = true;
            config.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.GetSatelliteNumOfBoard(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);
            res.Add(pack);

           
            

            // Becomes index 11: the only field in the later groups that has both its own read and
            // its own write command.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("Mileage");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Mileage"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.CanRead = true;
            config.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.GetMileage(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // Writing passes the whole BMS, while reading above passes only the selected pack,
            // which matches the split used by the other handlers.
            config.CanWrite = true;
            config.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.SetMileage(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            pack.Configs.Add(config);
            res.Add(pack);



            // Becomes index 12: two text fields that are read and written together through the
            // group commands.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("CloudKeyPassword");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CloudKey"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.IsText = true;
            pack.Configs.Add(config);

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CloudPassword"), 0, this.BMSInstance);
            config.IsTextBox = true;
            config.IsText = true;
            pack.Configs.Add(config);
            pack.HasRead = true;
            pack.HasWrite = true;
            // The key and password are sent together in one frame built from the BMS.
            pack.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.SetCloudKey(current_bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            // The read handler differs from the others: it queues the same request frame twice.
            pack.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.GetCloudKey(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        // The worker thread blocks for 1.5 seconds between the two enqueues.
                        // Polling stays paused for the whole interval, so nothing else is polled
                        // during that time.
                        System.Threading.Thread.Sleep(1500);
                        // The same frame object is queued a second time rather than being rebuilt.
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            res.Add(pack);

            // Becomes index 13: two current fields that can only be fetched, and only through the
            // group read command.
            pack = new SystemSettingPack(this.BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("CalibrateSmallCurrent");
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ChargeCurrent"), 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("DisChargeCurrent"), 0, this.BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);
            // HasRead is set but HasWrite is not, so this group has no write command.
            pack.HasRead = true;
            pack.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS current_bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (current_bms.IsConnect)
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack=link.GetCalibrateSmallCurrent(current_bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
            });
            res.Add(pack);
            #endregion

            // The caller receives 14 groups, in the order that the positional indexes in the
            // handlers assume.
            return res;
        }
    }


}
