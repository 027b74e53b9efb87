/*
 * Builds the groups of settings the configuration screen shows for this RS232 protocol. It covers
 * voltage and current calibration, battery count, start-up current limit, intermittent charge
 * limit, capacity, cycle count and product information. Each group is a SystemSettingPack holding
 * SystemConfig items, and each item or group gets RelayCommands for Calibration, Reset, Write or
 * Read. Every command resolves BMS, ConfigManager, TaskManager and the CommunicationLink of the
 * selected protocol only when it runs. If the BMS is connected, it then stops polling on a
 * background task, enqueues one SendPack and resumes polling. The order of the Add calls fixes
 * pack and item positions, and several commands read values back from bms.SystemCfgs by exactly
 * those positions.
 */
using System.Threading.Tasks;
using RalvaTix.Abstract;
using RalvaTix.Model;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using RalvaTix.Interface;
using GalaSoft.MvvmLight.Messaging;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_KX_V1FFFF : RS232Protocal
    {
        #region 配置协议
        //配置界面
        public override System.Collections.ObjectModel.ObservableCollection<Model.Setting.SystemSettingPack> GenSystemSettingPack()
        {
            // The returned collection's order follows the Add calls below: pack1 through pack8
            // land at indices 0 to 7, and the index lookups in later commands line up with these
            // positions.
            System.Collections.ObjectModel.ObservableCollection<Model.Setting.SystemSettingPack> systemSettingPacks = new System.Collections.ObjectModel.ObservableCollection<Model.Setting.SystemSettingPack>();

            // Voltage group at index 0. Each pack and item is built with BMSInstance, while the
            // commands resolve their BMS from SimpleIoc at run time.
            Model.Setting.SystemSettingPack pack1 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");

            // First voltage item, at position 0 of pack1. It only offers calibration, with no
            // read, write or reset.
            Model.Setting.SystemConfig item1 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);//PACE基准电压
            item1.IsTextBox = true;
            item1.CanCalibration = true;
            // Building the command does no lookup. The services are resolved inside the lambda on
            // each click, so the link used is whichever protocol ConfigManager has selected at
            // that moment.
            item1.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The CommunicationLink is fetched from ServiceLocator by key, using the selected
                // protocol name. The frame is therefore built by the link registered under that
                // name, not necessarily by this class.
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                // When the BMS is not connected the click does nothing: no task starts and no
                // message is sent.
                if (bms.IsConnect)
                {
                    // The work runs on a task-pool thread. Polling is stopped before the frame is
                    // built and queued, and resumed right after it is enqueued, without waiting
                    // for any reply.
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The link builds the calibration frame from the BMS object, which holds
                        // the values bound to these settings.
                        SendPack pack = protocalLink.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        // If building or enqueueing the pack throws, this line is never reached.
                        // The exception stays inside the unobserved task, and polling is left
                        // stopped.
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack1.Configs.Add(item1);

            // Total voltage item at position 1 of pack1. It follows the same calibration pattern
            // as item1 but builds its frame with CalibrationTotalVoltage.
            Model.Setting.SystemConfig item2 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);//总电压
            item2.IsTextBox = true;
            item2.CanCalibration = true;
            item2.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = protocalLink.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack1.Configs.Add(item2);
            // pack1 is added only after both of its items, so it holds exactly two configs.
            systemSettingPacks.Add(pack1);

            // Current group at index 1. Its item positions are item3 at 0, item5 at 1 and item4 at
            // 2, so the variable numbers do not match the positions that the reset commands rely
            // on.
            Model.Setting.SystemSettingPack pack2 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            // Charge current item at position 0 of pack2. It is the only item with both
            // calibration and reset apart from item4.
            Model.Setting.SystemConfig item3 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);//充电电流
            item3.CanCalibration = true;
            item3.IsTextBox = true;
            // Sends the charge-current calibration frame built from the current BMS values.
            item3.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = protocalLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Reset reuses the charge calibration frame. It first forces the value at
            // SystemCfgs[1].Configs[0], which is item3's position, to zero, so a reset is a
            // calibration with value 0.
            item3.CanReset = true;
            item3.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The zero is written on the background thread after polling stops and
                        // before the frame is built, so CalibrationChargingCurrent sees 0 and not
                        // the user's entry. Moving pack2 or item3 would make this write into
                        // another setting.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack pack = protocalLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack2.Configs.Add(item3);
            // Zero-drift item at position 1 of pack2. It has calibration only and sends
            // CurrentZeroCalibration.
            Model.Setting.SystemConfig item5 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);//充电电流零漂修正命令
            item5.IsTextBox = true;
            item5.CanCalibration = true;
            item5.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The frame comes from a dedicated link method rather than from the charge
                        // or discharge calibration, so its content depends only on what that
                        // method reads from bms.
                        SendPack pack = protocalLink.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack2.Configs.Add(item5);
            // Discharge current item. Although it is declared after item5, it is added third and
            // sits at position 2 of pack2.
            Model.Setting.SystemConfig item4 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);//#放电电流修正命令
            item4.CanCalibration = true;
            item4.IsTextBox = true;
            item4.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Discharge calibration builds its frame from the BMS values, just as the
                        // charge command does with its own method.
                        SendPack pack = protocalLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Discharge reset mirrors the charge reset: zero the stored value, then send the
            // discharge calibration frame.
            item4.CanReset = true;
            item4.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Index 2 is item4's position in pack2, so this zeroes the discharge value
                        // before CalibrationDisChargingCurrent reads it. Adding an item before
                        // item4 would shift the index.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack pack = protocalLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack2.Configs.Add(item4);
            systemSettingPacks.Add(pack2);

            // Battery count group at index 2, with one write-only item.
            Model.Setting.SystemSettingPack pack3 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            Model.Setting.SystemConfig item6 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);//电池数量
            item6.IsTextBox = true;
            item6.CanWrite = true;
            item6.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetNumberOfBattery receives the whole BMS. The count sent is whatever
                        // value the link reads there, and no range check is made before sending.
                        SendPack pack = protocalLink.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack3.Configs.Add(item6);
            systemSettingPacks.Add(pack3);

            // Start-up current group at index 3. item7 sits at position 0 and item8 at position 1.
            Model.Setting.SystemSettingPack pack4 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            // item7 is a text box with both write and read. It is given SetItemSource(1, 1, 230).
            Model.Setting.SystemConfig item7 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);//限电流启动设置,50ms起
            item7.SetItemSource(1, 1, 230);
            item7.CanWrite = true;
            item7.IsTextBox = true;
            item7.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Write sends the current-limit parameters through
                        // SetCurrentLimitParameters, built from the whole BMS.
                        SendPack pack = protocalLink.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            item7.CanRead = true;
            // The read commands pass bms.SelectPack, not the BMS, so the request targets the
            // currently selected pack. Any answer arrives later through polling or receive
            // handling, not through this command.
            item7.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = protocalLink.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack4.Configs.Add(item7);
            // Limit switch item at position 1 of pack4. It is shown as a check box, so its state
            // lives in BValue rather than in a text value.
            Model.Setting.SystemConfig item8 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);//限流开关
            item8.SetItemSource(5, 1, 100);
            item8.IsCheckBox = true;
            item8.CanWrite = true;
            item8.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reads SystemCfgs[3].Configs[1].BValue, which is item8's own position.
                        // When it is true, 第八档限流打开 is sent; when it is false, 第九档限流关闭 is sent. In
                        // both cases the frame targets bms.SelectPack.
                        SendPack pack = protocalLink.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.第八档限流打开 : ControlCategory.第九档限流关闭, bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack4.Configs.Add(item8);
            systemSettingPacks.Add(pack4);

            // Intermittent charge group at index 4. item9 gets SetItemSource(75, 1, 96) and write
            // only, and no text box flag is set.
            Model.Setting.SystemSettingPack pack5 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            Model.Setting.SystemConfig item9 = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);//设置间充限值
            item9.SetItemSource(75, 1, 96);
            item9.CanWrite = true;
            item9.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetCapacityReleasePercentage builds the frame from the BMS, with no
                        // value check done here.
                        SendPack pack = protocalLink.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack5.Configs.Add(item9);
            systemSettingPacks.Add(pack5);
            // Capacity group at index 5. Its three items have no commands of their own, and
            // reading or writing happens for the whole group through the pack's Read and Write.
            Model.Setting.SystemSettingPack pack6 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            // Positions in pack6: remaining capacity 0, full charge capacity 1, design capacity 2.
            Model.Setting.SystemConfig remain = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            remain.IsTextBox = true;
            pack6.Configs.Add(remain);

            Model.Setting.SystemConfig fully = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);//满充容量
            fully.IsTextBox = true;
            pack6.Configs.Add(fully);

            Model.Setting.SystemConfig design = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);//设计容量
            design.IsTextBox = true;
            pack6.Configs.Add(design);

            // Setting HasRead and HasWrite turns on the group-level commands assigned just below.
            // The flags and the commands are set separately, so both are needed.
            pack6.HasRead = true;
            pack6.HasWrite = true;
            pack6.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // One write frame carries the capacity information for the whole group,
                        // built by SetPACKCapacityInfo from the BMS.
                        SendPack pack = protocalLink.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack6.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The group read asks for the capacity information of the selected pack
                        // only.
                        SendPack pack = protocalLink.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPacks.Add(pack6);
            // Cycle count group at index 6, holding one item at position 0.
            Model.Setting.SystemSettingPack pack7 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            // Given SetItemSource(0, 1, 65535). It is the only command here that checks the value
            // before sending.
            Model.Setting.SystemConfig circle = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            circle.SetItemSource(0, 1, 65535);
            circle.IsTextBox = true;
            circle.CanWrite = true;
            circle.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                // The check runs on the clicking thread before the connection check. Only 0 to
                // 65534 pass: for example, 65534 is sent, while 65535 or -1 is silently dropped.
                // The index pair [6][0] is circle's own position.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // The cycle count frame is built from the BMS after the value has
                            // passed the range check above.
                            SendPack pack = protocalLink.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            pack7.Configs.Add(circle);
            systemSettingPacks.Add(pack7);

            // Product information group at index 7, with two write-only text items.
            Model.Setting.SystemSettingPack pack8 = new Model.Setting.SystemSettingPack(BMSInstance);
            pack8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");

            Model.Setting.SystemConfig bmsProInfo = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);//BMS生产信息
            // IsText is set together with IsTextBox, only on the two product information items.
            bmsProInfo.IsText = true;
            bmsProInfo.IsTextBox = true;
            bmsProInfo.CanWrite = true;
            bmsProInfo.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // BMS production information is written through SetBMSProductInformation,
                        // the first of the two product writes.
                        SendPack pack = protocalLink.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack8.Configs.Add(bmsProInfo);

            // Second product item at position 1 of pack8. Its write uses
            // SetPACKProductInformation, not the BMS variant.
            Model.Setting.SystemConfig pacProInfo = new Model.Setting.SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            pacProInfo.IsText = true;
            pacProInfo.IsTextBox = true;
            pacProInfo.CanWrite = true;
            pacProInfo.CanWrite = true;
            pacProInfo.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink protocalLink = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = protocalLink.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack8.Configs.Add(pacProInfo);
            systemSettingPacks.Add(pack8);
            // Each call builds a new collection with fresh items and commands, so previously
            // returned packs share no state with it except BMSInstance and the services the
            // commands resolve.
            return systemSettingPacks;
        }
        #endregion
    }
}
