/*
 * Builds the system-settings page for this protocol as eight titled groups of SystemConfig rows,
 * all tied to the shared BMSInstance, and returns them as one collection. Each row or group
 * carries RelayCommands (Calibration, Reset, Write, Read). When run, each command looks up the
 * BMS, ConfigManager, TaskManager and the currently selected CommunicationLink, and does nothing
 * unless the BMS is connected. If it is connected, a background task pauses polling, asks the
 * protocol for a packet, enqueues it and resumes polling. Some handlers read bms.SystemCfgs at
 * fixed positions that match the order in which groups and rows are added here, so reordering them
 * shifts those lookups.
 */
using GalaSoft.MvvmLight.Ioc;
using log4net;
using RalvaTix.Interface;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using RalvaTix.Abstract;
using RalvaTix.Model;
using System.Windows;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PACE RS232通信协议
    /// </summary>
    public partial class HS_PACE_232_BP_V24 : RS232Protocal
    {
        /// <summary>
        /// Builds a fresh collection on every call, in a fixed order: voltage, current, battery
        /// count, startup current, intermittent charge, capacity, cycle count, product info. At
        /// index 1 the current group holds charge, zero and discharge current as rows 0, 1 and 2.
        /// At index 3 the startup-current group holds the limit-gear checkbox as row 1. At index 6
        /// the cycle-count group holds its single row as row 0. The Reset, Write and guard handlers
        /// below reach into bms.SystemCfgs at exactly these positions.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // The local variable shares the type's name; later `new SystemSettingPack(...)`
            // expressions still resolve to the type, and this variable is the collection that is
            // returned.
            var SystemSettingPack = new ObservableCollection<SystemSettingPack>();

            // Group 0, the voltage group: two calibration-only rows, with no reset, read or write.
            var settingItem = new SystemSettingPack(BMSInstance);
            settingItem.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            var sysSettingItem = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"),0,BMSInstance);
            sysSettingItem.IsTextBox = true;
            sysSettingItem.CanCalibration = true;
            // Services are resolved inside the command rather than captured here, so the click
            // uses whichever protocol name ConfigManager holds at that moment.
            sysSettingItem.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The CommunicationLink is fetched by key from the common service locator, using
                // the selected protocol name, not the SimpleIoc lookups above.
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);
                // When disconnected, the command returns without feedback and no packet is built.
                if (bms.IsConnect)
                {
                    // The send runs on a thread-pool task so the UI thread is not held while
                    // polling is paused and the packet is queued.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused before the packet is built and enqueued, and resumed
                        // right after. The same stop, build, enqueue, continue sequence appears in
                        // every handler in this method.
                        protocalTaskManager.StopPolling(true);
                        // The packet is built from the bms object as it stands when the task runs,
                        // so the values it holds at that moment are the ones sent.
                        var sendPacket = Protocal.CalibrationReferenceVoltage(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        // Polling resumes as soon as the packet is queued; nothing here waits for
                        // the device's reply.
                        protocalTaskManager.ContinuePolling(true);

                    });
                }
            }, false);
            // Added first, this row becomes Configs[0] of group 0.
            settingItem.Configs.Add(sysSettingItem);
            var sysSettingItem2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            sysSettingItem2.IsTextBox = true;
            sysSettingItem2.CanCalibration = true;
            // Same flow as the base-voltage command, but it asks the protocol for a total-voltage
            // calibration packet.
            sysSettingItem2.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        var sendPacket = protocal.CalibrationTotalVoltage(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            settingItem.Configs.Add(sysSettingItem2);
            SystemSettingPack.Add(settingItem);

            // Group 1, the current group. Its row order (charge 0, zero 1, discharge 2) is relied
            // on by the Reset handlers below.
            var settingItem2 = new SystemSettingPack(BMSInstance);
            settingItem2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            var sysSettingItem3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            sysSettingItem3.CanCalibration = true;
            sysSettingItem3.IsTextBox = true;
            // Sends a charge-current calibration packet built from the current bms state.
            sysSettingItem3.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        var sendPacket = Protocal.CalibrationChargingCurrent(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysSettingItem3.CanReset = true;
            // Reset reuses the charge-current calibration packet after forcing the entered value
            // to zero, so a reset is a calibration sent with 0.
            sysSettingItem3.Reset = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // Index [1].Configs[0] is the charge-current row added to group 1 just
                        // below. The value is zeroed inside the task and before the packet is
                        // built, so the packet carries 0.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        var sendPacket = Protocal.CalibrationChargingCurrent(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);

            // Row 0 of group 1: charge current.
            settingItem2.Configs.Add(sysSettingItem3);
            var sysSettingItem4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            sysSettingItem4.IsTextBox = true;
            sysSettingItem4.CanCalibration = true;
            // Zero-current calibration has no Reset command, unlike the charge and discharge rows.
            sysSettingItem4.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        var sendPacket = Protocal.CurrentZeroCalibration(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);

            // Row 1 of group 1: zero current.
            settingItem2.Configs.Add(sysSettingItem4);
            var sysSettingItem5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            sysSettingItem5.CanCalibration = true;
            sysSettingItem5.IsTextBox = true;
            // Sends a discharge-current calibration packet built from the bms state.
            sysSettingItem5.Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        var sendPacket = Protocal.CalibrationDisChargingCurrent(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysSettingItem5.CanReset = true;
            // Mirrors the charge-current reset: it zeroes the discharge row and then sends the
            // normal discharge calibration packet.
            sysSettingItem5.Reset = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // Index [1].Configs[2] is the discharge-current row, the third row added
                        // to group 1. If the zero-current row is removed or moved, this index
                        // points at the wrong row.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        var sendPacket = Protocal.CalibrationDisChargingCurrent(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            // Row 2 of group 1: discharge current.
            settingItem2.Configs.Add(sysSettingItem5);
            SystemSettingPack.Add(settingItem2);

            // Group 2 holds a single writable text row for the battery count.
            var settingItem3 = new SystemSettingPack(BMSInstance);
            settingItem3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            var sysSettingItem6 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            sysSettingItem6.IsTextBox = true;
            sysSettingItem6.CanWrite = true;
            sysSettingItem6.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // The battery-count packet is built from the whole bms object rather than
                        // from the selected pack alone.
                        var sendPacket = Protocal.SetNumberOfBattery(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            settingItem3.Configs.Add(sysSettingItem6);
            SystemSettingPack.Add(settingItem3);

            // Group 3, startup current: a writable and readable text row (row 0) and a limit-gear
            // checkbox (row 1).
            var settingItem4 = new SystemSettingPack(BMSInstance);
            settingItem4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            var sysSettingItem7 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"),0,BMSInstance);
            // Gives the row a numeric item source through three integer arguments. The same call
            // shape is used for the limit-gear, intermittent-charge and cycle-count rows.
            sysSettingItem7.SetItemSource(1, 1, 230);
            sysSettingItem7.CanWrite = true;
            sysSettingItem7.IsTextBox = true;
            sysSettingItem7.Write = new RelayCommand(() => 
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        var sendPacket = Protocal.SetCurrentLimitParameters(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysSettingItem7.CanRead = true;
            // Read sends a request for the limit parameters. It only queues the request; this
            // method never reads a reply back into the row.
            sysSettingItem7.Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // Read passes only bms.SelectPack, while Write passes the whole bms, so
                        // the read request is tied to the selected pack.
                        var sendPacket = Protocal.ReadCurrentLimitParameters(bms.SelectPack);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            settingItem4.Configs.Add(sysSettingItem7);
            // Row 1 of group 3, rendered as a checkbox, whose BValue picks the control command
            // sent on Write.
            var sysSettingItem8 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"),0,BMSInstance);
            sysSettingItem8.SetItemSource(5, 1, 100);
            sysSettingItem8.IsCheckBox = true;
            sysSettingItem8.CanWrite = true;
            sysSettingItem8.Write = new RelayCommand(() => 
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // Index [3].Configs[1] is this limit-gear row. BValue is read when the
                        // task runs: true sends ChargLimitRelease and false sends ChargLimit, both
                        // for the selected pack.
                        var sendPacket = Protocal.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.ChargLimitRelease : ControlCategory.ChargLimit, bms.SelectPack);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            settingItem4.Configs.Add(sysSettingItem8);
            SystemSettingPack.Add(settingItem4);


            // Group 4 holds one writable intermittent-charge limit row. It sets no IsTextBox flag,
            // unlike most rows here.
            var settingItem5 = new SystemSettingPack(BMSInstance);
            settingItem5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            var sysSettingItem9 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            // Item source for this row, set through the same three-argument call.
            sysSettingItem9.SetItemSource(75, 1, 96);
            sysSettingItem9.CanWrite = true;
            sysSettingItem9.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // The capacity-release percentage packet is built from the bms object at
                        // send time.
                        var sendPacket = Protocal.SetCapacityReleasePercentage(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            settingItem5.Configs.Add(sysSettingItem9);
            SystemSettingPack.Add(settingItem5);

            // Group 5, capacity: three text rows with no row-level commands. Reading and writing
            // happen once for the whole group through the group's own Read and Write.
            var settingItem6 = new SystemSettingPack(BMSInstance);
            settingItem6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            var sysSettingItem10 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            sysSettingItem10.IsTextBox = true;
            // Row 0 of group 5: remaining capacity.
            settingItem6.Configs.Add(sysSettingItem10);

            var sysSettingItem11 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0,BMSInstance);
            sysSettingItem11.IsTextBox = true;
            // Row 1 of group 5: full capacity.
            settingItem6.Configs.Add(sysSettingItem11);

            var sysSettingItem12 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            sysSettingItem12.IsTextBox = true;
            // Row 2 of group 5: design capacity.
            settingItem6.Configs.Add(sysSettingItem12);

            // HasRead and HasWrite are set on the group, so its Read and Write below apply to all
            // three capacity rows together.
            settingItem6.HasRead = true;

            settingItem6.HasWrite = true;
            // Group-level write: one SetPACKCapacityInfo packet built from the bms covers the
            // capacity rows in a single send.
            settingItem6.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        var sendPacket = Protocal.SetPACKCapacityInfo(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            // Group-level read: requests the capacity info for the selected pack only.
            settingItem6.Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        var sendPacket = Protocal.GetPACKCapacityInfo(bms.SelectPack);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            SystemSettingPack.Add(settingItem6);

            // Group 6 holds one writable cycle-count row. It is the only handler here that checks
            // the entered value before sending.
            var settingItem7 = new SystemSettingPack(BMSInstance);
            settingItem7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            var sysSettingItem13 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"),0,BMSInstance);
            // Item source for the cycle count, set through the same three-argument call.
            sysSettingItem13.SetItemSource(0, 1, 65535);
            sysSettingItem13.IsTextBox = true;
            sysSettingItem13.CanWrite = true;
            sysSettingItem13.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                // Index [6].Configs[0] is the cycle-count row. The check accepts 0 through 65534,
                // so 65535 or a negative value is dropped silently, before services are resolved
                // and without touching polling. It runs on the caller's thread, not in the task.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            protocalTaskManager.StopPolling(true);
                            // The charge-count packet is built from the bms object, so it carries
                            // the value that passed the check above.
                            var sendPacket = Protocal.SetNumberOfCharges(bms);
                            protocalTaskManager.Transfer_Enqueue(sendPacket);
                            protocalTaskManager.ContinuePolling(true);
                        });
                    }
                }
            }, false);
            settingItem7.Configs.Add(sysSettingItem13);
            SystemSettingPack.Add(settingItem7);

            // Group 7, product info: two text rows, each with its own Write that sends a different
            // product-information packet.
            var settingItem8 = new SystemSettingPack(BMSInstance);
            settingItem8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            var sysSettingItem14 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0,BMSInstance);
            // IsText is set together with IsTextBox, which separates these free-text rows from the
            // numeric text boxes above.
            sysSettingItem14.IsText = true;
            sysSettingItem14.IsTextBox = true;
            sysSettingItem14.CanWrite = true;
            sysSettingItem14.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // Sends the BMS product-information packet built from the bms object.
                        var sendPacket = Protocal.SetBMSProductInformation(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            settingItem8.Configs.Add(sysSettingItem14);
            // Second product-info row, which has a separate command for the pack-level
            // information.
            var sysSettingItem15 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            sysSettingItem15.IsText = true;
            sysSettingItem15.IsTextBox = true;
            sysSettingItem15.CanWrite = true;
            sysSettingItem15.CanWrite = true;
            sysSettingItem15.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var protocalTaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var Protocal = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        protocalTaskManager.StopPolling(true);
                        // Sends the pack product-information packet, unlike the BMS-level packet
                        // in the row above.
                        var sendPacket = Protocal.SetPACKProductInformation(bms);
                        protocalTaskManager.Transfer_Enqueue(sendPacket);
                        protocalTaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            settingItem8.Configs.Add(sysSettingItem15);
            SystemSettingPack.Add(settingItem8);
            
            // Returns the newly built collection; nothing is cached between calls.
            return SystemSettingPack;
        }
    }
}
