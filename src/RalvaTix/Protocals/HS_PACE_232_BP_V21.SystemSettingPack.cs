/*
 * Builds the protocol's system-settings model as a list of titled setting groups. Each group holds
 * SystemConfig rows with calibrate, reset, read or write buttons, all backed by RelayCommands.
 * Every command resolves the BMS, ConfigManager and TaskManager from the IoC container when it is
 * clicked, then looks up the communication link registered under the selected protocol name. Only
 * while the BMS is connected does it start a background task that pauses polling, asks the link
 * for a request package, enqueues it and resumes polling. Several commands read rows back through
 * bmsInstance.SystemCfgs by position, so they depend on the group and row order built here.
 */
using System.Threading.Tasks;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V21:RalvaTix.Abstract.RS232Protocal
    {
        /// <summary>
        /// Returns eight groups in a fixed order at indices 0 to 7: voltage, current, battery
        /// count, start-up current, intermittent charge, capacity, cycle count and product info.
        /// Each row is created with a localized label, an initial argument of 0 and the BMSInstance
        /// field. The method only wires labels, input kinds and commands. Nothing is sent to the
        /// device until one of the commands runs.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            var list = new ObservableCollection<SystemSettingPack>();
            // Group 0 holds the reference-voltage and total-voltage calibration rows.
            var cfg1 = new SystemSettingPack(BMSInstance);
            cfg1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            // Text-box row with only a calibration command. The command passes the whole BMS
            // instance to the link, not the entered value.
            var c = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Services are resolved at click time, so the command uses whichever BMS and
                    // protocol selection are current then, not the ones present when the page was
                    // built.
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    // The link is a named registration keyed by cfg.SelectedProtocalName, so
                    // changing the selected protocol changes which CommunicationLink builds the
                    // request.
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    // When the BMS is not connected the click does nothing: there is no else
                    // branch and no message.
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            // Polling is stopped before the package is built and queued, and
                            // resumed afterwards, so the request is queued while routine polling
                            // is paused. Every command in this method repeats the same four steps
                            // in this order; keep that order when adding a command.
                            taskManager.StopPolling();
                            var package = link.CalibrationReferenceVoltage(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                })
            };
            // Rows appear in the order they are added, and that position also matters for the
            // index-based lookups used by later commands.
            cfg1.Configs.Add(c);
            // The total-voltage row has the same shape as the base-voltage row; only the link call
            // differs.
            var c1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            var package = link.CalibrationTotalVoltage(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                })
            };
            cfg1.Configs.Add(c1);
            // The voltage group becomes index 0 of the list.
            list.Add(cfg1);

            // Group 1 holds the current rows, at position 0 charge, 1 zero and 2 discharge. The
            // reset commands below rely on this order.
            var cfg2 = new SystemSettingPack(BMSInstance);
            cfg2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            var c2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() => 
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Builds the charging-current calibration package from the BMS
                            // instance.
                            var package = link.CalibrationChargingCurrent(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                }),
                CanReset = true,
                Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // SystemCfgs[1].Configs[0] is c2, the charge-current row, as long as
                            // groups and rows keep their order. Zeroing its SetValue and then
                            // sending the normal charge calibration makes reset a calibration with
                            // value 0. Moving rows or groups would make this write land on a
                            // different row.
                            bmsInstance.SystemCfgs[1].Configs[0].SetValue = 0;
                            var package = link.CalibrationChargingCurrent(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                }),
            };
            cfg2.Configs.Add(c2);
            // The zero-current row has no reset; its calibration calls CurrentZeroCalibration.
            var c3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            var package = link.CurrentZeroCalibration(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                })
            };
            cfg2.Configs.Add(c3);
            var c4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            var package = link.CalibrationDisChargingCurrent(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                }),
                CanReset = true,
                Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Configs[2] is c4, the discharge-current row, because c3 sits at
                            // index 1 of group 1. Reset zeros c4 and then re-sends the discharge
                            // calibration.
                            bmsInstance.SystemCfgs[1].Configs[2].SetValue = 0;
                            var package = link.CalibrationDisChargingCurrent(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                })
            };
            cfg2.Configs.Add(c4);
            // The current group is index 1, the index both reset commands use.
            list.Add(cfg2);

            // Group 2 has a single writable text-box row for the battery count.
            var cfg3 = new SystemSettingPack(BMSInstance);
            cfg3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            var c5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance)
            {
                IsTextBox = true,
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // SetNumberOfBattery is handed the whole BMS instance rather than the
                            // row value.
                            var package = link.SetNumberOfBattery(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                }),
            };
            cfg3.Configs.Add(c5);
            list.Add(cfg3);

            // Group 3 holds the start-up current and the limit gear. Properties are set after
            // construction here instead of in initializers, which gives the same result.
            var cfg4 = new SystemSettingPack(BMSInstance);
            cfg4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            // This row has both a write and a read command.
            var c6 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            c6.SetItemSource(1, 1, 230);
            c6.CanWrite = true;
            c6.IsTextBox =true;
            c6.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                if (bmsInstance.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // Write and read use a matching pair of link calls. Write passes the whole
                        // BMS; read passes only bmsInstance.SelectPack.
                        var package = link.SetCurrentLimitParameters(bmsInstance);
                        taskManager.Transfer_Enqueue(package);
                        taskManager.ContinuePolling();
                    });
            });
            c6.CanRead = true;
            c6.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                if (bmsInstance.IsConnect)
                    Task.Factory.StartNew(()=>
                    {
                        taskManager.StopPolling();
                        // The read command only queues a request; it does not update the row
                        // itself.
                        var package = link.ReadCurrentLimitParameters(bmsInstance.SelectPack);
                        taskManager.Transfer_Enqueue(package);
                        taskManager.ContinuePolling();
                    });
            });
            cfg4.Configs.Add(c6);
            // The limit gear is a check box at Configs[1] of group 3. Its write sends a control
            // command instead of a numeric value.
            var c7 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            c7.SetItemSource(5, 1, 100);
            c7.IsCheckBox = true;
            c7.CanWrite = true;
            c7.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                if (bmsInstance.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // BValue picks the command: checked sends KEY_LIMIT_D_O_O and unchecked
                        // sends KEY_LIMIT_D_C, both addressed to the selected pack.
                        // SystemCfgs[3].Configs[1] is c7 only while group 3 stays fourth and c7
                        // second.
                        var package = link.ControlCommand(bmsInstance.SystemCfgs[3].Configs[1].BValue? ControlCategory.KEY_LIMIT_D_O_O : ControlCategory.KEY_LIMIT_D_C,bmsInstance.SelectPack);
                        taskManager.Transfer_Enqueue(package);
                        taskManager.ContinuePolling();
                    });
            });
            cfg4.Configs.Add(c7);
            // The start-up group is index 3, matching SystemCfgs[3] in the limit-gear write.
            list.Add(cfg4);

            // Group 4 has one write-only row. Unlike most rows it sets neither IsTextBox nor
            // IsCheckBox.
            var cfg5 = new SystemSettingPack(BMSInstance);
            cfg5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            var c8 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            c8.SetItemSource(75, 1, 96);
            c8.CanWrite = true;
            c8.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                if (bmsInstance.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // SetCapacityReleasePercentage receives the BMS instance; the row value is
                        // not passed to it directly.
                        var package = link.SetCapacityReleasePercentage(bmsInstance);
                        taskManager.Transfer_Enqueue(package);
                        taskManager.ContinuePolling();
                    });
            });
            cfg5.Configs.Add(c8);
            list.Add(cfg5);

            // Group 5 holds remaining, full and design capacity. The three rows have no commands
            // of their own; reading and writing work on the whole group through the pack-level
            // Read and Write set below.
            var cfg6 = new SystemSettingPack(BMSInstance);
            cfg6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            var c9 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"),0,BMSInstance)
            {
                IsTextBox = true,
            };
            cfg6.Configs.Add(c9);
            var c10 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance)
            {
                IsTextBox = true
            };
            cfg6.Configs.Add(c10);
            var c11 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance)
            {
                IsTextBox = true
            };
            cfg6.Configs.Add(c11);
            // These group-level flags pair with the group's Read and Write commands assigned next,
            // unlike the row-level CanRead and CanWrite used elsewhere.
            cfg6.HasRead = true;
            cfg6.HasWrite = true;
            cfg6.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                if (bmsInstance.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // One write sends the capacity information for the pack through a single
                        // SetPACKCapacityInfo package.
                        var package = link.SetPACKCapacityInfo(bmsInstance);
                        taskManager.Transfer_Enqueue(package);
                        taskManager.ContinuePolling();
                    });
            });
            cfg6.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                if (bmsInstance.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling();
                        // The read addresses only the selected pack, as the start-up current read
                        // does.
                        var package = link.GetPACKCapacityInfo(bmsInstance.SelectPack);
                        taskManager.Transfer_Enqueue(package);
                        taskManager.ContinuePolling();
                    });
            });
            // The capacity group is index 5 of the list.
            list.Add(cfg6);

            // Group 6 holds the cycle count.
            var cfg7 = new SystemSettingPack(BMSInstance);
            cfg7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            var c12 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            c12.SetItemSource(0, 1, 65535);
            c12.IsTextBox = true;
            c12.CanWrite = true;
            c12.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                // Range check on the row at SystemCfgs[6].Configs[0], which is c12. Values 0 to
                // 65534 pass, while 65535 or anything negative is dropped before any other service
                // is resolved. For example, 1200 is queued, but 65535 fails the < test and nothing
                // is sent.
                if (bmsInstance.SystemCfgs[6].Configs[0].SetValue < 65535 && bmsInstance.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Runs only after the range check has passed and the BMS is connected.
                            var package = link.SetNumberOfCharges(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                }
            });
            cfg7.Configs.Add(c12);
            // The cycle group is index 6, matching SystemCfgs[6] in the range check above.
            list.Add(cfg7);

            // Group 7 holds the BMS and pack product information. IsText is set on these two rows
            // only.
            var cfg8 = new SystemSettingPack(BMSInstance);
            cfg8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            var c13 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write= new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // BMS product information is written with SetBMSProductInformation,
                            // using the whole BMS instance.
                            var package = link.SetBMSProductInformation(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                })
            };
            cfg8.Configs.Add(c13);
            var c14 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    var bmsInstance = SimpleIoc.Default.GetInstance<BMS>();
                    var cfg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<RalvaTix.Abstract.CommunicationLink>(cfg.SelectedProtocalName);
                    if (bmsInstance.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling();
                            // Pack product information uses SetPACKProductInformation, the pack
                            // counterpart of the BMS row above.
                            var package = link.SetPACKProductInformation(bmsInstance);
                            taskManager.Transfer_Enqueue(package);
                            taskManager.ContinuePolling();
                        });
                })
            };
            cfg8.Configs.Add(c14);
            list.Add(cfg8);

            // The caller receives the populated collection. The commands inside it stay idle until
            // the user triggers them.
            return list;
        }
    }
}
