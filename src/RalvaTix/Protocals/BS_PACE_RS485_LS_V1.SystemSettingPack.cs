/*
 * Builds the system-settings page for this RS485 protocol as an ordered collection of
 * SystemSettingPack groups: voltage and current calibration, cell count, start-up current limit,
 * intermittent charge limit, pack capacity, cycle count, product info, and Ethernet server and
 * client settings. Each group holds SystemConfig rows, and its buttons are RelayCommands. At click
 * time a command fetches the BMS, ConfigManager, TaskManager and the CommunicationLink for the
 * selected protocol name from the containers. Only if the BMS is connected does it, on a
 * background task, pause polling, enqueue one command and resume polling. The Ethernet writes
 * build their payload bytes here from the text fields and validate them first. Commands read
 * values back through bms.SystemCfgs by position, so the order in which groups and rows are added
 * matters.
 */
using Panuon.UI.Silver;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Interface;
using CommonServiceLocator;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Command;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V1 : RS485Protocal
    {
        /// <summary>
        /// Creates a new set of groups and commands on every call; nothing is cached between calls.
        /// Each command resolves its services when clicked, not when this method runs, so a
        /// protocol switch made after the page is built still reaches the link then selected.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Groups are appended in a fixed order (voltage 0, current 1, cell count 2, current
            // limit 3, intermittent charge 4, capacity 5, cycles 6, product info 7, Ethernet
            // server 8, Ethernet client 9). The SystemCfgs[1], [3], [6], [8] and [9] lookups below
            // match these positions.
            ObservableCollection<SystemSettingPack> systemSettingPacks = new();
            // Group 0 has one row, total-voltage calibration, which has a text box and a calibrate
            // button but no write or read.
            SystemSettingPack voltage = new(BMSInstance);
            voltage.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            #region 校准系列
            // Every row here is built the same way: a localized title looked up by resource key,
            // the number 0 and the BMS instance passed to this protocol.
            SystemConfig config1 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            config1.IsTextBox = true;
            config1.CanCalibration = true;
            // The calibration handler takes no value itself; the link builds the frame from the
            // state of the BMS it is given.
            config1.Calibration = new RelayCommand(() => {
                 
                   // The BMS comes from SimpleIoc on every click instead of the BMSInstance
                   // captured above.
                   var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is looked up in the service locator by
                // ConfigManager.SelectedProtocalName, so the frame is built by whichever protocol
                // is selected when the button is pressed.
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                // When the BMS is not connected the click does nothing and shows no notice. This
                // same guard wraps every command in this method.
                if (bms.IsConnect)
                {
                    // The command is built and queued on a thread-pool task, so the UI thread does
                    // not wait on the link or the task manager.
                    Task.Factory.StartNew(() => 
                    {
                        // Polling is stopped before the one-off command is queued and resumed
                        // right after. Every command in this method uses this stop, enqueue,
                        // continue order.
                        taskManager.StopPolling();
                        // CalibrationTotalVoltage returns the command object that Transfer_Enqueue
                        // takes, built from the current bms state.
                        var cmd =link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });

            voltage.Configs.Add(config1);

            // Voltage goes in first, at position 0.
            systemSettingPacks.Add(voltage);
            #endregion

            #region 电流
            // Group 1, current calibration. Its rows are charge current at index 0, zero current
            // at index 1 and discharge current at index 2, and the reset handlers find them
            // through SystemCfgs[1].
            SystemSettingPack current = new(BMSInstance);
            current.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            // The charge-current row offers both calibrate and reset.
            SystemConfig config2 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            config2.CanCalibration = true;
            config2.IsTextBox = true;
            config2.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        var cmd = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            config2.CanReset = true;
            // Reset reuses the charge-current calibration command after forcing the entered value
            // to 0. The device therefore receives a calibration with the value 0, not a separate
            // reset frame.
            config2.Reset = new RelayCommand(() => 
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // The value is set to zero on the background task before
                        // CalibrationChargingCurrent runs, so the frame is built from 0 whatever
                        // the user typed.
                        bms.SystemCfgs[1].Configs[(int)SysConfig_Current_Index.ChargeCurrent].SetValue = 0;
                        var cmd =link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            current.Configs.Add(config2);

            // The zero-current row only calibrates. It has no reset, because the calibration
            // itself targets zero.
            SystemConfig config3 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            config3.IsTextBox = true;
            config3.CanCalibration = true;
            config3.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // CurrentZeroCalibration is the only current calibration here that has no
                        // reset counterpart.
                        var cmd = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            current.Configs.Add(config3);

            // The discharge-current row mirrors the charge-current row, with calibrate plus a
            // reset that calibrates with 0.
            SystemConfig config4 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            config4.CanCalibration = true;
            config4.IsTextBox = true;
            config4.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        var cmd =link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            config4.CanReset = true;
            config4.Reset = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // This is the same zero-then-calibrate step as the charge reset, aimed at
                        // the discharge row through the DisChargeCurrent index into group 1.
                        bms.SystemCfgs[1].Configs[(int)SysConfig_Current_Index.DisChargeCurrent].SetValue = 0;
                        var cmd =link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            current.Configs.Add(config4);

            // Current becomes position 1, the index that both reset handlers rely on.
            systemSettingPacks.Add(current);
            #endregion

            #region BMS电池串数量设置
            // Group 2 holds the battery string count, a single text-box row with a write button.
            SystemSettingPack battery = new(BMSInstance);
            battery.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");

            SystemConfig config5 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);

            config5.IsTextBox = true;
            config5.CanWrite = true;
            // The write sends whatever count is in the row. No range check is made here, unlike
            // the cycle-count write below.
            config5.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling();
                        // SetNumberOfBattery reads the count from bms when it builds its frame.
                        var cmd = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });

            battery.Configs.Add(config5);

            systemSettingPacks.Add(battery);
            #endregion

            #region 限流设置
            // Group 3 holds the start-up current limit value (row 0) and the limit on/off switch
            // (row 1).
            SystemSettingPack startUpCurrentSetting = new(BMSInstance);
            startUpCurrentSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");

            SystemConfig config6 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // An item source and a text box are both set on this row.
            config6.SetItemSource(1, 1, 230);
            config6.CanWrite = true;
            config6.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling();
                        // Writing sends the current-limit parameters taken from bms.
                        var cmd = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            config6.IsTextBox = true;
            config6.CanRead = true;
            // Reading is also offered. Reads pass bms.SelectPack, while writes pass the whole bms.
            config6.Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // The reply is handled outside this method; this handler only queues the
                        // request for the selected pack.
                        var cmd = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            startUpCurrentSetting.Configs.Add(config6);

            // Row 1 of group 3 is a check box that switches current limiting on or off.
            SystemConfig config7 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            config7.SetItemSource(5, 1, 100);
            config7.IsCheckBox = true;
            config7.CanWrite = true;
            config7.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling();
                        // The check box state picks the control code: checked (BValue true) sends
                        // OpenCurrentLimit and unchecked sends CloseCurrentLimit, both addressed
                        // to the selected pack. The lookup SystemCfgs[3] is the position of this
                        // group.
                        var cmd = link.ControlCommand(bms.SystemCfgs[3].Configs[(int)SysConfig_ControlCommand_Index.LimitGear].BValue ? ControlCategory.OpenCurrentLimit : ControlCategory.CloseCurrentLimit, bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });

            startUpCurrentSetting.Configs.Add(config7);

            systemSettingPacks.Add(startUpCurrentSetting);
            #endregion

            #region 所有间断充电电量设置
            // Group 4 holds the intermittent charge limit, one row with a write button.
            SystemSettingPack intermitentChargeSetting = new(BMSInstance);
            intermitentChargeSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");

            SystemConfig config8 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            config8.SetItemSource(75, 1, 96);
            config8.CanWrite = true;
            config8.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling();
                        // SetCapacityReleasePercentage builds its frame from bms; the entered
                        // value is not checked here.
                        var cmd = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });

            intermitentChargeSetting.Configs.Add(config8);

            systemSettingPacks.Add(intermitentChargeSetting);
            #endregion

            #region 电池pack剩余容量
            // Group 5 holds pack capacity: remaining, full and design capacity as three text rows.
            // None of the rows has its own command; read and write act on the whole group.
            SystemSettingPack electricity = new(BMSInstance);
            electricity.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            SystemConfig config9 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            config9.IsTextBox = true;
            electricity.Configs.Add(config9);
            SystemConfig config10 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            config10.IsTextBox = true;
            electricity.Configs.Add(config10);
            SystemConfig config11 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            config11.IsTextBox = true;
            electricity.Configs.Add(config11);

            // HasRead and HasWrite show group-level buttons, which bind to the Read and Write
            // commands below.
            electricity.HasRead = true;
            electricity.HasWrite = true;
            electricity.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // One write sends all three capacity values together through
                        // SetPACKCapacityInfo.
                        var cmd =link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            electricity.Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // One read requests all capacity values for the selected pack.
                        var cmd = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            systemSettingPacks.Add(electricity);
            #endregion

            #region 充放电循环次数
            // Group 6 holds the charge and discharge cycle count.
            SystemSettingPack circle = new(BMSInstance);
            circle.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");

            SystemConfig config12 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            config12.SetItemSource(0, 1, 65535);
            config12.IsTextBox = true;
            config12.CanWrite = true;

            // Unlike the other commands, this write checks the entered value before it resolves
            // any other service or tests the connection.
            config12.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                // Only values from 0 to 65534 pass; for example, 65534 is sent while 65535 or -1
                // does nothing and shows no notice. SystemCfgs[6] is this group's position.
                if (bms.SystemCfgs[6].Configs[(int)SysConfig_Circle_Index.CircleTimes].SetValue < 65535 && bms.SystemCfgs[6].Configs[(int)SysConfig_Circle_Index.CircleTimes].SetValue >= 0)
                {
                    var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() => {
                            taskManager.StopPolling();
                            // SetNumberOfCharges reads the checked value from bms.
                            var cmd = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(cmd);
                            taskManager.ContinuePolling();
                        });
                    }
                }
            });

            circle.Configs.Add(config12);

            systemSettingPacks.Add(circle);
            #endregion

            #region 产品信息写入产品信息写入
            // Group 7 holds product information. Both rows are free text (IsText) and each has its
            // own write.
            SystemSettingPack productInfo = new(BMSInstance);
            productInfo.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig config13 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            config13.IsText = true;
            config13.IsTextBox = true;
            config13.CanWrite = true;
            config13.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // The BMS product information is written from row 0 of this group.
                        var cmd = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });

            productInfo.Configs.Add(config13);
            SystemConfig config14 = new(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            config14.IsText = true;
            config14.IsTextBox = true;
            config14.CanWrite = true;
            config14.CanWrite = true;
            config14.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // The pack product information is written from row 1 through a separate
                        // link call.
                        var cmd =link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            productInfo.Configs.Add(config14);
            systemSettingPacks.Add(productInfo);
            #endregion

            #region 以太网配置
            // Group 8 holds the Ethernet server settings: five text rows in the order local IP,
            // MAC, mask, gateway and DNS. The write below reads them as SystemCfgs[8].Configs[0]
            // to [4], so that order must hold.
            SystemSettingPack l_ethernet = new(BMSInstance);
            l_ethernet.Title = ResourceManager.Current.GetStringResourceByKey("EthernetServer");

            SystemConfig configl_1 = new(ResourceManager.Current.GetStringResourceByKey("LocalIP"), 0, BMSInstance);
            configl_1.IsText = true;
            configl_1.IsTextBox = true;
            l_ethernet.Configs.Add(configl_1);


            SystemConfig configl_2 = new(ResourceManager.Current.GetStringResourceByKey("MAC"), 0, BMSInstance);
            configl_2.IsText = true;
            configl_2.IsTextBox = true;
            l_ethernet.Configs.Add(configl_2);


            SystemConfig configl_3 = new(ResourceManager.Current.GetStringResourceByKey("Mask"), 0, BMSInstance);
            configl_3.IsText = true;
            configl_3.IsTextBox = true;
            l_ethernet.Configs.Add(configl_3);


            SystemConfig configl_4 = new(ResourceManager.Current.GetStringResourceByKey("Gateway"), 0, BMSInstance);
            configl_4.IsText = true;
            configl_4.IsTextBox = true;
            l_ethernet.Configs.Add(configl_4);

            SystemConfig configl_5 = new(ResourceManager.Current.GetStringResourceByKey("DNS"), 0, BMSInstance);
            configl_5.IsText = true;
            configl_5.IsTextBox = true;
            l_ethernet.Configs.Add(configl_5);
            l_ethernet.HasRead = true;
            // The read requests the special parameters for the selected pack. The Ethernet client
            // group issues the same request.
            l_ethernet.Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        var cmd = link.GetSpecialPara(bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            l_ethernet.HasWrite = true;
            // Unlike the other writes, this one assembles the payload here, not in the link, and
            // checks every field before it sends anything.
            l_ethernet.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling();
                        // Payload layout: 1 selector byte, 4 IP bytes, 6 MAC bytes, then 4 bytes
                        // each for mask, gateway and DNS, 23 bytes in all.
                        List<byte> content = new();
                        // The leading 0 marks the server settings. The client write uses the same
                        // command code with a leading 1.
                        content.Add(0);

                        // When IsIPAddress returns a result that is not null, it is used as four
                        // bytes taken in order.
                        var data = IsIPAddress(bms.SystemCfgs[8].Configs[0].SetStrValue);
                        // On a null result the user gets a warning, polling is resumed and the
                        // task returns. Nothing is queued, so a bad field sends no partial frame.
                        if (IsIPAddress(bms.SystemCfgs[8].Configs[0].SetStrValue) == null)
                        {
                            // The warning is marshalled to the UI thread because this code runs on
                            // a thread-pool task.
                            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            // ContinuePolling must run on every early return, because StopPolling
                            // was already called above.
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            content.Add(data[0]);
                            content.Add(data[1]);
                            content.Add(data[2]);
                            content.Add(data[3]);
                        }

                        // The MAC text is converted by StringToByteArray. A null result is
                        // rejected, and otherwise six bytes are copied.
                        var data2 = StringToByteArray(bms.SystemCfgs[8].Configs[1].SetStrValue);
                        if (data2 == null)
                        {
                            // The MAC failure uses its own notice key; the IP-style fields share
                            // IPNotice.
                            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("MACNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            content.Add(data2[0]);
                            content.Add(data2[1]);
                            content.Add(data2[2]);
                            content.Add(data2[3]);
                            content.Add(data2[4]);
                            content.Add(data2[5]);
                        }

                        // Row 2, the mask, is validated and packed with the same IP conversion as
                        // the local IP.
                        var data3 = IsIPAddress(bms.SystemCfgs[8].Configs[2].SetStrValue);
                        if (IsIPAddress(bms.SystemCfgs[8].Configs[2].SetStrValue) == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            content.Add(data3[0]);
                            content.Add(data3[1]);
                            content.Add(data3[2]);
                            content.Add(data3[3]);
                        }

                        // Row 3, the gateway, takes 4 bytes and follows the mask in the payload.
                        var data4 = IsIPAddress(bms.SystemCfgs[8].Configs[3].SetStrValue);
                        if (IsIPAddress(bms.SystemCfgs[8].Configs[3].SetStrValue) == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            content.Add(data4[0]);
                            content.Add(data4[1]);
                            content.Add(data4[2]);
                            content.Add(data4[3]);
                        }

                        // Row 4, DNS, supplies the last 4 bytes, bringing the payload to 23 bytes.
                        var data5 = IsIPAddress(bms.SystemCfgs[8].Configs[4].SetStrValue);
                        if (IsIPAddress(bms.SystemCfgs[8].Configs[4].SetStrValue) == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                           content.Add(data5[0]);
                           content.Add(data5[1]);
                           content.Add(data5[2]);
                           content.Add(data5[3]);
                        }
                        // Frames from this code go out as SendCommand.EthernetConfig. The first
                        // payload byte tells server from client.
                        byte cmd = (byte)SendCommand.EthernetConfig;
                        // GenCommand wraps the payload with the BMS address and the command code
                        // into the bytes to send.
                        var command = GenCommand(content.ToArray(), bms.Adr, cmd);
                        // The SendPack carries both the framed bytes and the command code, filled
                        // in by hand because no link method builds this frame.
                        SendPack sendPack = new SendPack();
                        sendPack.command = command;
                        sendPack.cmd = cmd;
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling();
                    });
                }
            });
            systemSettingPacks.Add(l_ethernet);
            #endregion

            #region 以太网客户端配置
            // Group 9 holds the Ethernet client settings: remote IP (row 0) and remote port (row
            // 1), read by the write as SystemCfgs[9].
            SystemSettingPack c_l_ethernet = new(BMSInstance);
            c_l_ethernet.Title = ResourceManager.Current.GetStringResourceByKey("EthernetClient");

            SystemConfig c_configl_1 = new(ResourceManager.Current.GetStringResourceByKey("RemoteIP"), 0, BMSInstance);
            c_configl_1.IsText = true;
            c_configl_1.IsTextBox = true;
            c_l_ethernet.Configs.Add(c_configl_1);


            SystemConfig c_configl_2 = new(ResourceManager.Current.GetStringResourceByKey("RemotePort"), 0, BMSInstance);
            c_configl_2.IsText = true;
            c_configl_2.IsTextBox = true;
            c_l_ethernet.Configs.Add(c_configl_2);

            c_l_ethernet.HasRead = true;
            // This is the same GetSpecialPara request as the server group's read; both groups come
            // from one request.
            c_l_ethernet.Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        var cmd = link.GetSpecialPara(bms.SelectPack);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling();
                    });
                }
            });
            c_l_ethernet.HasWrite = true;
            // This write follows the same validate-then-send pattern as the server write, with a
            // shorter payload of 1 selector byte, 4 IP bytes and 2 port bytes, 7 bytes in all.
            c_l_ethernet.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling();
                        List<byte> content = new();
                        // The leading 1 marks the client settings under the shared EthernetConfig
                        // code.
                        content.Add(1);

                        var data = IsIPAddress(bms.SystemCfgs[9].Configs[0].SetStrValue);
                        if (IsIPAddress(bms.SystemCfgs[9].Configs[0].SetStrValue) == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            content.Add(data[0]);
                            content.Add(data[1]);
                            content.Add(data[2]);
                            content.Add(data[3]);
                        }

                        // The port must parse as an int. On failure the notice joins the
                        // RemotePort title with the HasErr text, polling is resumed and nothing is
                        // sent.
                        if (!int.TryParse(bms.SystemCfgs[9].Configs[1].SetStrValue, out int port))
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("RemotePort") + ResourceManager.Current.GetStringResourceByKey("HasErr"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            taskManager.ContinuePolling();
                            return;
                        }
                        // The port is sent high byte first; for example, 502 (0x01F6) becomes 0x01
                        // then 0xF6. Only the low 16 bits are kept, so 70000 (0x11170) is sent as
                        // 0x11, 0x70.
                        content.Add((byte)(port >> 8));
                        content.Add((byte)port);

                        // The client frame goes out through the same GenCommand and SendPack path
                        // as the server frame.
                        byte cmd = (byte)SendCommand.EthernetConfig;
                        var command = GenCommand(content.ToArray(), bms.Adr, cmd);
                        SendPack sendPack = new SendPack();
                        sendPack.command = command;
                        sendPack.cmd = cmd;
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling();
                    });
                }
            });
            systemSettingPacks.Add(c_l_ethernet);
            #endregion

            // The groups are returned in the order they were added, and the positional SystemCfgs
            // lookups above depend on that order.
            return systemSettingPacks;
        }

    }
}
