/*
 * Builds the system-settings screen for this protocol as an ordered list of titled groups: voltage
 * calibration, current calibration, battery count, start-up current and limit, intermittent
 * charge, capacity, cycle count and product info. Each entry has display flags and RelayCommands
 * that share one pattern. When a command runs, it resolves BMS, ConfigManager and TaskManager from
 * SimpleIoc, and resolves a CommunicationLink keyed by the selected protocol name. If the BMS is
 * connected, a background task pauses polling, has the link build a SendPack from the current BMS
 * state, enqueues it, and resumes polling. Several commands read values back by fixed list
 * positions, so the order in which groups and entries are added has to be kept.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V22 : RS232Protocal
    {
        /// <summary>
        /// Returns a newly built collection on every call, and every command is created here. The
        /// groups are appended in this order: voltage, current, battery count, start-up current,
        /// intermittent charge, capacity, cycle count, product info. So the cycle-count group sits
        /// at position 6. That is the index its write command checks.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            #region 默认配置
            // The order of rlt.Add calls fixes each group's position. Entries inside a group are
            // positional in the same way, and later commands index into them.
            ObservableCollection<SystemSettingPack> rlt = new ObservableCollection<SystemSettingPack>();
            #region 电压
            // Group holding two calibration entries and no read or write commands. Each entry
            // shows a text box and exposes only a Calibration command.
            SystemSettingPack voltagePack = new SystemSettingPack(BMSInstance);
            voltagePack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            // Every entry starts with an initial value of 0 and is bound to BMSInstance. The
            // commands below do not use BMSInstance; they fetch the BMS from the container when
            // they run.
            SystemConfig calibrationBaseVoltage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            calibrationBaseVoltage.IsTextBox = true;
            calibrationBaseVoltage.CanCalibration = true;
            // Services are resolved when the command runs, not when the list is built. So the link
            // follows whichever protocol name ConfigManager holds at click time, and switching
            // protocols later changes which link builds the frame.
            calibrationBaseVoltage.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                // The CommunicationLink is looked up by key, and the key is the selected protocol
                // name. The generic ServiceLocator is used here rather than SimpleIoc.Default.
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                // When the BMS is not connected, the command returns without queuing anything and
                // gives no feedback. The same guard appears in every command in this method.
                if (bms.IsConnect)
                {
                    //封装成任务
                    Task.Factory.StartNew(delegate ()
                    {
                        // Polling is paused before the frame is built and queued, so this frame is
                        // not enqueued while the polling cycle is running. Every command here
                        // brackets its work with the same StopPolling(true) /
                        // ContinuePolling(true) pair.
                        taskManager.StopPolling(true);
                        // The link reads the values it needs from the BMS object to build the
                        // reference-voltage calibration frame. So the value typed into the entry
                        // must already be in the BMS model when this runs.
                        SendPack sendPack = link.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        // Polling resumes as soon as Transfer_Enqueue returns. The code does not
                        // wait here for a reply to the calibration frame.
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Same calibration pattern as the base-voltage entry. Only the link method differs:
            // this one builds a total-voltage calibration frame.
            SystemConfig calibrationTotalVoltage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            calibrationTotalVoltage.IsTextBox = true;
            calibrationTotalVoltage.CanCalibration = true;
            calibrationTotalVoltage.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            voltagePack.Configs.Add(calibrationBaseVoltage);
            voltagePack.Configs.Add(calibrationTotalVoltage);
            rlt.Add(voltagePack);
            #endregion
            #region 电流配置
            // Current group. Its entries are added in the order charge, zero, discharge (positions
            // 0, 1, 2), and the two reset commands below rely on those positions.
            SystemSettingPack currentPack = new SystemSettingPack(BMSInstance);
            currentPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            #region 充电电流
            // Charge-current entry. It has both a calibration command and a reset command, and
            // both send the same charge-current calibration frame.
            SystemConfig calibrationChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            calibrationChargeCurrent.CanCalibration = true;
            calibrationChargeCurrent.IsTextBox = true;
            calibrationChargeCurrent.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            calibrationChargeCurrent.CanReset = true;
            // Reset reuses the charge-current calibration frame, but first sets the entry's value
            // to zero. For example, if the user had typed 12, the value becomes 0 and a
            // calibration with 0 is sent. The typed value is overwritten in the model.
            calibrationChargeCurrent.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // Configs[0] is the charge-current entry, matching the first
                        // currentPack.Configs.Add below. The value is zeroed inside the task after
                        // polling stops and before the link reads it, so the frame carries 0.
                        bms.SystemCfgs[(int)SystemSettingCategory.CalibrationCurrent].Configs[0].SetValue = 0;
                        SendPack sendPack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            #endregion
            #region 零点电流
            // Zero-point current entry at position 1. It offers calibration only, with no reset,
            // and sends the link's zero-calibration frame.
            SystemConfig calibrationZeroCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            calibrationZeroCurrent.IsTextBox = true;
            calibrationZeroCurrent.CanCalibration = true;
            calibrationZeroCurrent.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            #endregion
            #region 放电电流
            // Discharge-current entry at position 2. Like the charge entry, it pairs a calibration
            // command with a reset command that sends the same frame.
            SystemConfig calibrationDischargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            calibrationDischargeCurrent.CanCalibration = true;
            calibrationDischargeCurrent.IsTextBox = true;
            calibrationDischargeCurrent.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            calibrationDischargeCurrent.CanReset = true;
            // Discharge reset follows the charge reset: it zeroes the value, then sends the
            // discharge calibration frame built from that zero.
            calibrationDischargeCurrent.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // Configs[2] refers to the discharge entry because it is the third item
                        // added to currentPack. Inserting an entry before it would make this reset
                        // zero the wrong value.
                        bms.SystemCfgs[(int)SystemSettingCategory.CalibrationCurrent].Configs[2].SetValue = 0;
                        SendPack sendPack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            #endregion
            // This add order defines the positions 0, 1 and 2 that the reset commands index into.
            currentPack.Configs.Add(calibrationChargeCurrent);
            currentPack.Configs.Add(calibrationZeroCurrent);
            currentPack.Configs.Add(calibrationDischargeCurrent);
            rlt.Add(currentPack);
            #endregion
            #region BMS配置
            #region 电池链数设置
            // Battery-count group. Its single entry uses CanWrite/Write rather than calibration,
            // so the view offers a write action for the typed number.
            SystemSettingPack BMSNumSetPack = new SystemSettingPack(BMSInstance);
            BMSNumSetPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig batteryNUMSetting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            batteryNUMSetting.IsTextBox = true;
            batteryNUMSetting.CanWrite = true;
            batteryNUMSetting.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // The link builds the battery-count frame from the BMS model, so the
                        // entered count must already be stored there.
                        SendPack sendPack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            BMSNumSetPack.Configs.Add(batteryNUMSetting);
            rlt.Add(BMSNumSetPack);
            #endregion
            #region 充电启动设置
            // Start-up current group. It holds a text entry at position 0 and a checkbox at
            // position 1, and the limit command reads the checkbox back by that position.
            SystemSettingPack chargeStartSetPack = new SystemSettingPack(BMSInstance);
            chargeStartSetPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            // Start-up current entry. It is the only entry in this method that has both a Write
            // and a Read command.
            SystemConfig chargingStartUpCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            chargingStartUpCurrent.SetItemSource(1, 1, 230);
            chargingStartUpCurrent.CanWrite = true;
            chargingStartUpCurrent.IsTextBox = true;
            chargingStartUpCurrent.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // The write sends the current-limit parameter frame, built from the whole
                        // BMS model.
                        SendPack sendPack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            chargingStartUpCurrent.CanRead = true;
            chargingStartUpCurrent.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // The read passes only bms.SelectPack, not the whole BMS. The request
                        // therefore targets the pack currently selected in the model, and any
                        // reply arrives through the normal queue.
                        SendPack sendPack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            chargeStartSetPack.Configs.Add(chargingStartUpCurrent);
            // Limit-gear entry, shown as a checkbox. It is the second entry added to this group,
            // which makes it Configs[1] for the write command below.
            SystemConfig chargingStartLimitState = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            chargingStartLimitState.SetItemSource(5, 1, 100);
            chargingStartLimitState.IsCheckBox = true;
            chargingStartLimitState.CanWrite = true;
            chargingStartLimitState.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        //限流值
                        SendPack sendPack = link.ControlCommand(bms.SystemCfgs[(int)SystemSettingCategory.CurrentLimit].Configs[1].BValue ? ControlCategory.ChargeLimitEnable : ControlCategory.ChargeLimitDisable, bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            chargeStartSetPack.Configs.Add(chargingStartLimitState);
            rlt.Add(chargeStartSetPack);
            #endregion
            #region 间歇充电
            // Intermittent-charge group. Its single entry sets neither IsTextBox nor IsCheckBox,
            // unlike the other entries.
            SystemSettingPack intermitentChargeSetPack = new SystemSettingPack(BMSInstance);
            intermitentChargeSetPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig intermitentChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            intermitentChargeLimit.SetItemSource(75, 1, 96);
            intermitentChargeLimit.CanWrite = true;
            intermitentChargeLimit.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // The write builds the capacity-release-percentage frame from the BMS
                        // model.
                        SendPack sendPack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            intermitentChargeSetPack.Configs.Add(intermitentChargeLimit);
            rlt.Add(intermitentChargeSetPack);
            #endregion
            #region 电量
            // Capacity group with three text entries: remaining, full and design capacity. None of
            // the entries has its own command; reading and writing are done once for the whole
            // group.
            SystemSettingPack electricitySetting = new SystemSettingPack(BMSInstance);
            electricitySetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            SystemConfig currentCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            currentCapacity.IsTextBox = true;
            electricitySetting.Configs.Add(currentCapacity);
            SystemConfig fullCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            fullCapacity.IsTextBox = true;
            electricitySetting.Configs.Add(fullCapacity);
            SystemConfig designCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            designCapacity.IsTextBox = true;
            electricitySetting.Configs.Add(designCapacity);
            // HasRead and HasWrite are set on the group, not on single entries. So the view works
            // with the three capacities together through the group's Read and Write commands.
            electricitySetting.HasRead = true;
            electricitySetting.HasWrite = true;
            electricitySetting.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // One frame carries the pack's capacity information, built from the BMS
                        // model. The three values are written together rather than one by one.
                        SendPack sendPack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            electricitySetting.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // Reads the capacity information of the selected pack only, like the
                        // start-up current read.
                        SendPack sendPack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            rlt.Add(electricitySetting);
            #endregion
            #region 循环次数
            // Cycle-count group. It is the seventh group added to rlt, which puts it at position
            // 6, the index the write command checks.
            SystemSettingPack circleSetPack = new SystemSettingPack(BMSInstance);
            circleSetPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig circleSetting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // These arguments are passed to SystemConfig and their meaning is defined there. The
            // write command below applies its own numeric check.
            circleSetting.SetItemSource(0, 1, 65535);
            circleSetting.IsTextBox = true;
            circleSetting.CanWrite = true;
            circleSetting.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                // The range check runs on the calling thread, before services are resolved and
                // before the connection check. Values 0 through 65534 pass. For example, 65535 or
                // -1 fails, and the command ends without sending anything.
                // SystemCfgs[6].Configs[0] matches the only entry of the cycle-count group.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                    TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(delegate ()
                        {
                            taskManager.StopPolling(true);
                            // Only reached after the range check and the connection check. The
                            // link builds the charge-count frame from the model value that was
                            // just checked.
                            SendPack sendPack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            circleSetPack.Configs.Add(circleSetting);
            rlt.Add(circleSetPack);
            #endregion
            #region 产品信息
            // Product-info group with two text entries, for the BMS and for the pack. Both set
            // IsText as well as IsTextBox, and each has only a Write command.
            SystemSettingPack productInfoPack = new SystemSettingPack(BMSInstance);
            productInfoPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig productInfoBMS = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            productInfoBMS.IsText = true;
            productInfoBMS.IsTextBox = true;
            productInfoBMS.CanWrite = true;
            productInfoBMS.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // Builds the BMS product-information frame from whatever text the BMS
                        // model holds for it.
                        SendPack sendPack = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            productInfoPack.Configs.Add(productInfoBMS);
            // Pack product-info entry. It follows the same write pattern as the BMS entry but
            // calls a different link method.
            SystemConfig productInfoPACK = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            productInfoPACK.IsText = true;
            productInfoPACK.IsTextBox = true;
            productInfoPACK.CanWrite = true;
            productInfoPACK.CanWrite = true;
            productInfoPACK.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS;
                ConfigManager configManager = SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager;
                TaskManager taskManager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(delegate ()
                    {
                        taskManager.StopPolling(true);
                        // Builds the pack product-information frame from the BMS model.
                        SendPack sendPack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            productInfoPack.Configs.Add(productInfoPACK);
            rlt.Add(productInfoPack);
            #endregion
            #endregion
            // The returned list's group order, and the entry order inside each group, must stay as
            // built here, because the reset, limit and cycle-count commands reach their values by
            // position.
            return rlt;
            #endregion
        }
    }
}
