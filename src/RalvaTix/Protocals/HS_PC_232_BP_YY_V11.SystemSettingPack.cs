/*
 * Builds the system-settings page for this RS232 protocol as an ordered list of setting groups,
 * each holding value entries with optional Calibrate, Reset, Read and Write commands. Every
 * command follows the same path. When it runs, it looks up the BMS, ConfigManager and TaskManager
 * from the IoC container and the CommunicationLink registered under the selected protocol name. If
 * the BMS is connected, it starts a background task that pauses polling, asks the link for a
 * packet, enqueues that packet and resumes polling. Some commands find their entry by position in
 * bms.SystemCfgs, so the order in which groups and entries are added here is part of the contract.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.ViewModel;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11 : RS232Protocal
    {
        /// <summary>
        /// Builds a new collection on every call. Each group and entry is bound to BMSInstance when
        /// it is created, but the command bodies resolve the BMS and the link only when they run,
        /// so they use whatever is registered at click time.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Add order sets the group indexes that later commands rely on: 0 voltage, 1 current,
            // 2 battery number, 3 start-up current and limit gear, 4 intermittent charge, 5
            // capacity, 6 cycle count, 7 product info, 8 Soldershts, 9 calibration factors.
            ObservableCollection<SystemSettingPack> _SystemCfgs = new ObservableCollection<SystemSettingPack>();
#region 电压
            // Group 0 holds two voltage entries. Both are text-box entries that can be calibrated,
            // and neither has Read or Write.
            SystemSettingPack _SystemSetting1_1 = new SystemSettingPack(BMSInstance);
            _SystemSetting1_1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");


            // Every entry in this method starts with the value 0.0. That value changes only once
            // the user edits it or a read reply updates it.
            SystemConfig _VoltageConfig1_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0.0, BMSInstance);
            _VoltageConfig1_1.IsTextBox = true;
            _VoltageConfig1_1.CanCalibration = true;
            // Calibration command for the base voltage. This block is the pattern that every later
            // command in the method copies, with a different link method each time.
            _VoltageConfig1_1.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // The services are looked up inside the lambda, not captured at build time, so a
                // BMS or ConfigManager that is registered again later is still picked up.
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link comes from the common service locator, keyed by the protocol name that
                // is selected at the moment the command runs. If the selected protocol changes,
                // the same button talks through a different link.
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);

                // When the BMS is not connected the command does nothing at all. Nothing is queued
                // and no message is shown.
                if (bms.IsConnect)
                {
                    // The work runs on a thread-pool task so that building and enqueuing the
                    // packet do not block the UI thread that runs the RelayCommand. The command
                    // returns before the packet is queued.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // Polling is paused before the packet is built and resumed after it is
                        // queued. If the link call throws, the exception stays inside the
                        // unobserved task and the ContinuePolling call after it does not run.
                        taskManager.StopPolling(true);
                        var m_pack = link.CalibrationReferenceVoltage(bms); ;
                        // The packet goes into the TaskManager transfer queue instead of straight
                        // to the port, so it is sent in order with other queued traffic.
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });

            // This becomes entry 0 of group 0, and total voltage below becomes entry 1.
            _SystemSetting1_1.Configs.Add(_VoltageConfig1_1);


            #region
            // Total-voltage calibration differs from the block above only in the link method it
            // calls, CalibrationTotalVoltage.
            SystemConfig _VoltageConfig1_2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0.0, BMSInstance);
            _VoltageConfig1_2.IsTextBox = true;
            _VoltageConfig1_2.CanCalibration = true;
            _VoltageConfig1_2.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.CalibrationTotalVoltage(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });

            _SystemSetting1_1.Configs.Add(_VoltageConfig1_2);

            // The voltage group is the first one added, so it is index 0 in the returned
            // collection.
            _SystemCfgs.Add(_SystemSetting1_1);
            #endregion
#endregion
            #region
            // Group index 1. The Reset commands below address its entries as
            // bms.SystemCfgs[1].Configs[n], so do not reorder or insert entries here.
            SystemSettingPack _SystemSetting2 = new SystemSettingPack(BMSInstance);
            _SystemSetting2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");

            // Charge current is entry 0 of group 1. It has both Calibrate and Reset, and both use
            // CalibrationChargingCurrent.
            SystemConfig _CurrentConfig2_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0.0, BMSInstance);
            _CurrentConfig2_1.CanCalibration = true;
            _CurrentConfig2_1.IsTextBox = true;
            _CurrentConfig2_1.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.CalibrationChargingCurrent(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Reset sends the same charge-current calibration packet, but only after the entry's
            // SetValue has been cleared to 0.
            _CurrentConfig2_1.CanReset = true;
            _CurrentConfig2_1.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Index path [1].Configs[0] is this charge-current entry, as long as
                        // bms.SystemCfgs has the layout built here. It is read on the background
                        // task, at click time.
                        var model = bms.SystemCfgs[1].Configs[0];

                        // The zero is written before CalibrationChargingCurrent is called, so the
                        // packet is built after the value has been cleared. Swapping these two
                        // steps would send the previous value instead.
                        model.SetValue = 0;
                        var m_pack = link.CalibrationChargingCurrent(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting2.Configs.Add(_CurrentConfig2_1);



            #region Current
            // Zero-current entry, index 1 in group 1. It has Calibrate only and no Reset, and it
            // calls CurrentZeroCalibration.
            SystemConfig _CurrentConfig2_2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0.0, BMSInstance);
            _CurrentConfig2_2.IsTextBox = true;
            _CurrentConfig2_2.CanCalibration = true;
            _CurrentConfig2_2.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.CurrentZeroCalibration(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting2.Configs.Add(_CurrentConfig2_2);


            // Discharge current is entry 2 of group 1. Its Calibrate and Reset both use
            // CalibrationDisChargingCurrent.
            SystemConfig _CurrentConfig2_3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0.0, BMSInstance);
            _CurrentConfig2_3.CanCalibration = true;
            _CurrentConfig2_3.IsTextBox = true;
            _CurrentConfig2_3.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.CalibrationDisChargingCurrent(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Same reset pattern as charge current: clear the value, then send the discharge
            // calibration packet.
            _CurrentConfig2_3.CanReset = true;
            _CurrentConfig2_3.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Index path [1].Configs[2] resolves to this discharge entry because zero
                        // current sits at index 1 between charge and discharge.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        var m_pack = link.CalibrationDisChargingCurrent(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting2.Configs.Add(_CurrentConfig2_3);



            // The current group goes in second, at index 1, which matches the indexes used by the
            // two Reset commands.
            _SystemCfgs.Add(_SystemSetting2);
            #endregion
#endregion

            #region SN
            // Group index 2 holds one text-box entry with Write only. It has no Read, so the value
            // shown is whatever the user typed or polling filled in.
            SystemSettingPack _SystemSetting3 = new SystemSettingPack(BMSInstance);
            _SystemSetting3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");

            SystemConfig _SNConfig3_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0.0, BMSInstance);
            _SNConfig3_1.IsTextBox = true;
            _SNConfig3_1.CanWrite = true;
            // Write sends SetNumberOfBattery(bms). It passes the whole BMS object, not just the
            // selected pack, so the link can take the value from there.
            _SNConfig3_1.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.SetNumberOfBattery(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting3.Configs.Add(_SNConfig3_1);

            _SystemCfgs.Add(_SystemSetting3);
#endregion

#region 限流系数设置
            // Group index 3 has two entries: a start-up current text box with Read and Write, and
            // a limit-gear check box with Write only.
            SystemSettingPack _SystemSetting4 = new SystemSettingPack(BMSInstance);
            _SystemSetting4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");

            SystemConfig _ChargeCurrentFactorConfig4_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0.0, BMSInstance);
            // SetItemSource is given 1.0, 1.0 and 230.0 for this entry. The other entries in the
            // method use the same three-number form.
            _ChargeCurrentFactorConfig4_1.SetItemSource(1.0, 1.0, 230.0);
            _ChargeCurrentFactorConfig4_1.CanWrite = true;
            _ChargeCurrentFactorConfig4_1.IsTextBox = true;
            _ChargeCurrentFactorConfig4_1.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Write builds its packet from the whole BMS object through
                        // SetCurrentLimitParameters.
                        var m_pack = link.SetCurrentLimitParameters(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });

            // Read, unlike Write, passes only bms.SelectPack to the link, so it addresses the
            // currently selected pack.
            _ChargeCurrentFactorConfig4_1.CanRead = true;
            _ChargeCurrentFactorConfig4_1.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.ReadCurrentLimitParameters(bms.SelectPack); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });

            _SystemSetting4.Configs.Add(_ChargeCurrentFactorConfig4_1);


            #region
            // The limit-gear entry is a check box. Its Write does not send a number; it sends one
            // of two control commands, chosen by the box's state.
            SystemConfig _ChargeCurrentFactorConfig4_2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0.0, BMSInstance);
            _ChargeCurrentFactorConfig4_2.SetItemSource(5.0, 1.0, 100.0);
            _ChargeCurrentFactorConfig4_2.IsCheckBox = true;
            _ChargeCurrentFactorConfig4_2.CanWrite = true;
            _ChargeCurrentFactorConfig4_2.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Index path [3].Configs[1] is this check box. When BValue is true it
                        // sends ControlCategory.ControlBack, and when false it sends
                        // ControlCategory.ControlCharge. The state is read when the task runs, not
                        // when the button is clicked.
                        var cmd = bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.ControlBack : ControlCategory.ControlCharge;
                        // Control commands go through ControlCommand and target only the selected
                        // pack.
                        var m_pack = link.ControlCommand(cmd, bms.SelectPack); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting4.Configs.Add(_ChargeCurrentFactorConfig4_2);


            _SystemCfgs.Add(_SystemSetting4);
            #endregion
#endregion

#region 间歇充电设置
            // Group index 4 has one entry. It is not marked IsTextBox, unlike most entries here,
            // so it keeps whatever editor SystemConfig uses by default.
            SystemSettingPack _SystemSetting5 = new SystemSettingPack(BMSInstance);
            _SystemSetting5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");

            SystemConfig ChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0.0, BMSInstance);
            // Item source for this entry: 75.0, 1.0 and 96.0.
            ChargeLimit.SetItemSource(75.0, 1.0, 96.0);
            ChargeLimit.CanWrite = true;
            ChargeLimit.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Write sends the entry through SetCapacityReleasePercentage, building the
                        // packet from the whole BMS object.
                        var m_pack = link.SetCapacityReleasePercentage(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting5.Configs.Add(ChargeLimit);


            _SystemCfgs.Add(_SystemSetting5);
            #endregion
#region 电池容量设置
            // Group index 5 holds three capacity text boxes: remaining, full and design. None of
            // them has a command of its own.
            SystemSettingPack _SystemSetting6 = new SystemSettingPack(BMSInstance);
            _SystemSetting6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");

            SystemConfig _CapacityConfig3_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0.0, BMSInstance);
            _CapacityConfig3_1.IsTextBox = true;
            _SystemSetting6.Configs.Add(_CapacityConfig3_1);

            SystemConfig _CapacityConfig3_2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0.0, BMSInstance);
            _CapacityConfig3_2.IsTextBox = true;
            _SystemSetting6.Configs.Add(_CapacityConfig3_2);

            SystemConfig _CapacityConfig3_3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0.0, BMSInstance);
            _CapacityConfig3_3.IsTextBox = true;
            _SystemSetting6.Configs.Add(_CapacityConfig3_3);

            // Read and Write belong to the group rather than to its entries, so one button covers
            // all three capacity values in a single packet request.
            _SystemSetting6.HasRead = true;
            _SystemSetting6.HasWrite = true;
            _SystemSetting6.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetPACKCapacityInfo gets the whole BMS object, while GetPACKCapacityInfo
                        // below gets only the selected pack.
                        var m_pack = link.SetPACKCapacityInfo(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The group's Read asks the selected pack for its capacity info. Whatever updates the
            // entries from the reply happens after the packet is queued, not inside this command.
            _SystemSetting6.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.GetPACKCapacityInfo(bms.SelectPack); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemCfgs.Add(_SystemSetting6);
#endregion
#region 循环次数设置
            // Group index 6 has one cycle-count entry. The Write command checks its range before
            // any service other than the BMS is looked up.
            SystemSettingPack _SystemSetting7 = new SystemSettingPack(BMSInstance);
            _SystemSetting7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");


            SystemConfig _ChargeTimeConfig7_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
            // Item source 0.0, 1.0 and 65535.0, the same outer bounds as the range check in Write
            // below.
            _ChargeTimeConfig7_1.SetItemSource(0.0, 1.0, 65535.0);
            _ChargeTimeConfig7_1.IsTextBox = true;
            _ChargeTimeConfig7_1.CanWrite = true;
            _ChargeTimeConfig7_1.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                // Only values from 0 up to and including 65534 get past this check. For example,
                // 120 is sent, while -1 or 65535 make the command return without doing anything.
                // The check reads index path [6].Configs[0], which is this entry.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // The packet is built by SetNumberOfCharges from the whole BMS object.
                            var m_pack = link.SetNumberOfCharges(bms); ;
                            taskManager.Transfer_Enqueue(m_pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });

            _SystemSetting7.Configs.Add(_ChargeTimeConfig7_1);

            _SystemCfgs.Add(_SystemSetting7);
            #endregion

#region 产品信息
            // Group index 7 holds two product-information entries. Both set IsText as well as
            // IsTextBox, which sets them apart from the numeric entries, and both have Write only.
            SystemSettingPack _SystemSetting8 = new SystemSettingPack(BMSInstance);
            _SystemSetting8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");

            SystemConfig _ProductConfig8_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0.0, BMSInstance);
            _ProductConfig8_1.IsText = true;
            _ProductConfig8_1.IsTextBox = true;
            _ProductConfig8_1.CanWrite = true;
            _ProductConfig8_1.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes the BMS product information through SetBMSProductInformation.
                        var m_pack = link.SetBMSProductInformation(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting8.Configs.Add(_ProductConfig8_1);
            // The second entry follows the same pattern, for the product-information key of the
            // pack.
            SystemConfig _ProductConfig8_2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0.0, BMSInstance);
            _ProductConfig8_2.IsText = true;
            _ProductConfig8_2.IsTextBox = true;
            _ProductConfig8_2.CanWrite = true;
            _ProductConfig8_2.CanWrite = true;
            _ProductConfig8_2.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Sends the pack product information through SetPACKProductInformation,
                        // again built from the whole BMS object.
                        var m_pack = link.SetPACKProductInformation(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting8.Configs.Add(_ProductConfig8_2);
            _SystemCfgs.Add(_SystemSetting8);
            #endregion

            #region  串数
            // Group index 8 uses the same resource key, SysConfig_Soldershts, for both the group
            // title and its single check-box entry.
            SystemSettingPack _SystemSetting9 = new SystemSettingPack(BMSInstance);
            _SystemSetting9.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Soldershts");
            SystemConfig _SoldershtsConfig9_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Soldershts"), 0.0, BMSInstance);
            // Item source 5.0, 1.0 and 100.0, the same values used for the limit-gear check box.
            _SoldershtsConfig9_1.SetItemSource(5.0, 1.0, 100.0);
            _SoldershtsConfig9_1.IsCheckBox = true;
            _SoldershtsConfig9_1.CanWrite = true;
            _SoldershtsConfig9_1.CanRead = true;
            // Read asks only the selected pack for its status through GetSoldershtsStatus.
            _SoldershtsConfig9_1.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.GetSoldershtsStatus(bms.SelectPack); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Write sends the entry through SetSoldershtsStatus with the whole BMS object.
            _SoldershtsConfig9_1.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var m_pack = link.SetSoldershtsStatus(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting9.Configs.Add(_SoldershtsConfig9_1);
            _SystemCfgs.Add(_SystemSetting9);
            #endregion

            #region 校准系数设置

            // Group index 9 is the last group. It holds five calibration-factor text boxes, for
            // the down and up voltage values and three SOC values, with no per-entry commands.
            SystemSettingPack _SystemSetting10 = new SystemSettingPack(BMSInstance);
            _SystemSetting10.Title = ResourceManager.Current.GetStringResourceByKey("CalibrationValue");
            SystemConfig _CalibrationFactorConfig10_1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueVoltageDown"), 0.0, BMSInstance);
            _CalibrationFactorConfig10_1.IsTextBox = true;
            _SystemSetting10.Configs.Add(_CalibrationFactorConfig10_1);

            SystemConfig _CalibrationFactorConfig10_2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueSOCDown"), 0.0, BMSInstance);
            _CalibrationFactorConfig10_2.IsTextBox = true;
            _SystemSetting10.Configs.Add(_CalibrationFactorConfig10_2);

            SystemConfig _CalibrationFactorConfig10_3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationSettingValueSOCDown"), 0.0, BMSInstance);
            _CalibrationFactorConfig10_3.IsTextBox = true;
            _SystemSetting10.Configs.Add(_CalibrationFactorConfig10_3);

            SystemConfig _CalibrationFactorConfig10_4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueVoltageUp"), 0.0, BMSInstance);
            _CalibrationFactorConfig10_4.IsTextBox = true;
            _SystemSetting10.Configs.Add(_CalibrationFactorConfig10_4);

            SystemConfig _CalibrationFactorConfig10_5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueSOCUp"), 0.0, BMSInstance);
            _CalibrationFactorConfig10_5.IsTextBox = true;
            _SystemSetting10.Configs.Add(_CalibrationFactorConfig10_5);
            // As with capacity, Read and Write sit on the group, so one request covers all five
            // entries together.
            _SystemSetting10.HasRead = true;
            _SystemSetting10.HasWrite = true;
            _SystemSetting10.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);


                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetCalibrationParameters builds one packet from the whole BMS object for
                        // the group.
                        var m_pack = link.SetCalibrationParameters(bms); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemSetting10.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManage = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManage.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read request targets only the selected pack, matching the other Read
                        // commands in this method.
                        var m_pack = link.GetCalibrationParameters(bms.SelectPack); ;
                        taskManager.Transfer_Enqueue(m_pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            _SystemCfgs.Add(_SystemSetting10);
            #endregion

            // Returns the ten groups in index order 0 to 9. The commands that find entries by
            // index depend on this order.
            return _SystemCfgs;
        }
    }
}
