/*
 * Builds the system-settings page for this protocol as an ordered list of fourteen setting packs.
 * Each pack holds labelled SystemConfig entries and RelayCommand handlers for calibrate, reset,
 * read or write. When a handler runs, it resolves the BMS, ConfigManager and TaskManager from
 * SimpleIoc and fetches the CommunicationLink registered under the selected protocol name. It does
 * nothing unless the BMS reports a connection; otherwise it starts a task that stops polling, has
 * the link build a SendPack, enqueues that pack and resumes polling. Write and calibrate handlers
 * pass the whole BMS to the link builder, while read handlers pass only its SelectPack. Several
 * handlers reach into bms.SystemCfgs by fixed positions that match the add order in this method,
 * so that order is part of how the page works.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class CALNOTOR_RS485_V15 : RS485Protocal
    {
        #region 系统设置报文
        /// <summary>
        /// Returns a new collection on every call; nothing is cached, so each call yields fresh
        /// packs and fresh command instances. Packs are appended in a fixed order, index 0 being
        /// the SysConfig_Voltage pack and index 13 the CalibrateSmallCurrent pack, and entries
        /// inside a pack keep their add order.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Filled strictly in add order. The positional lookups in the two Reset handlers, the
            // limit-gear Write and the cycle-count Write depend on the resulting indexes, so
            // inserting or reordering packs shifts what they point at.
            ObservableCollection<SystemSettingPack>  SystemCfgs = new ObservableCollection<SystemSettingPack>();

            // Pack 0 has two text-box entries, each with only a Calibration command; the pack
            // itself sets neither HasRead nor HasWrite.
            SystemSettingPack ss1 = new SystemSettingPack(this.BMSInstance);

            ss1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            // Every SystemConfig in this method is built with 0 as its second argument and
            // this.BMSInstance, while the command handlers resolve their BMS from SimpleIoc at run
            // time instead.
            SystemConfig syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            // CanCalibration only flags the entry; the behaviour comes from the Calibration
            // command assigned on the next line.
            syc.CanCalibration = true;
            // Services are resolved inside the lambda rather than when the page is built. The
            // handler therefore uses whatever BMS, ConfigManager and TaskManager the container
            // holds at the moment the command executes.
            syc.Calibration = new RelayCommand(() =>
            {
                // The object returned by GetInstance(typeof(...)) is cast to the concrete type,
                // and the cast throws if the registered object is not of that type.
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                // The link is looked up by key, using the protocol name currently selected in
                // ConfigManager, so changing the selected protocol changes which link builds the
                // pack.
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                // When the BMS is not connected the command returns with no effect and no message;
                // no task is started and polling is left as it was.
                if (bms.IsConnect)
                {
                    // The send runs as a separate task so the command returns at once; inside it,
                    // the stop, build, enqueue and resume steps run in sequence on that task.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is stopped before the pack is built and enqueued, and resumed
                        // only afterwards, so the enqueue sits between the stop and resume calls.
                        // Moving ContinuePolling above Transfer_Enqueue would remove that bracket.
                        taskManager.StopPolling(true);
                        // Calibration builders receive the whole BMS, not just SelectPack, unlike
                        // the read handlers further down.
                        SendPack sendpack = link.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The base-voltage entry takes position 0 of pack 0.
            ss1.Configs.Add(syc);

            // Second entry of pack 0, following the same pattern as the first; only the link
            // builder differs, CalibrationTotalVoltage instead of CalibrationReferenceVoltage.
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            syc.CanCalibration = true;
            syc.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendpack = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss1.Configs.Add(syc);

            // Index 0 of the result.
            SystemCfgs.Add(ss1);

            // Pack 1 holds three entries in a fixed order: charge current at position 0, zero
            // current at 1 and discharge current at 2. The Reset handlers below reach back to
            // positions 0 and 2, so adding an entry ahead of them would change their targets.
            SystemSettingPack ss2 = new SystemSettingPack(this.BMSInstance);
            ss2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, this.BMSInstance);
            syc.CanCalibration = true;
            syc.IsTextBox = true;
            syc.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendpack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Reset is offered only on the charge and discharge entries; the zero-current entry
            // gets Calibration alone.
            syc.CanReset = true;
            // Like Calibration, Reset resolves its services anew on every execution and does
            // nothing without a connection.
            syc.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs index 1 is this pack and Configs[0] the charge-current entry.
                        // The reset zeroes that entry's SetValue and then builds the same
                        // CalibrationChargingCurrent pack the Calibration command sends, so the
                        // two handlers differ only in this stored value. The assignment runs on
                        // the task after polling has stopped.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        // Built after the assignment, so the BMS passed in already carries the
                        // zeroed value.
                        SendPack sendpack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss2.Configs.Add(syc);

            // The zero-current entry, at position 1 of pack 1, has a calibrate command and no
            // Reset.
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            syc.CanCalibration = true;
            syc.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Uses CurrentZeroCalibration, a builder separate from the charge and
                        // discharge calibration builders.
                        SendPack sendpack = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss2.Configs.Add(syc);

            // Third entry of pack 1, at position 2, which the discharge Reset below addresses by
            // index.
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, this.BMSInstance);
            syc.CanCalibration = true;
            syc.IsTextBox = true;
            syc.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendpack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            syc.CanReset = true;
            syc.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Configs[2] of pack 1 is this discharge entry, following the order charge
                        // 0, zero 1, discharge 2. As with the charge reset, it zeroes SetValue
                        // first and then reuses the discharge calibration builder with the same
                        // BMS.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack sendpack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss2.Configs.Add(syc);

            // Index 1 of the result.
            SystemCfgs.Add(ss2);

            // Pack 2 has a single entry with a Write command only; no read path is attached.
            SystemSettingPack ss3 = new SystemSettingPack(this.BMSInstance);
            ss3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            // CanWrite marks the entry as writable; the send itself is done by the Write command
            // assigned next.
            syc.CanWrite = true;
            syc.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Builds from the whole BMS; the value to write is not passed separately
                        // here.
                        SendPack sendpack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss3.Configs.Add(syc);

            // Index 2 of the result.
            SystemCfgs.Add(ss3);

            // Pack 3 holds the start-up current entry (text box, Write and Read) followed by the
            // limit-gear checkbox at position 1, which the checkbox's own Write handler reads back
            // by index.
            SystemSettingPack ss4 = new SystemSettingPack(this.BMSInstance);
            ss4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, this.BMSInstance);
            syc.SetItemSource(1, 1, 230);
            syc.CanWrite = true;
            syc.IsTextBox = true;
            syc.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The write builder takes the whole BMS, while the Read handler below
                        // passes only SelectPack.
                        SendPack sendpack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Read enqueues a request pack for SelectPack; this handler itself stores nothing into
            // the entry.
            syc.CanRead = true;
            syc.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendpack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The start-up current entry takes position 0 of pack 3, ahead of the limit-gear
            // entry.
            ss4.Configs.Add(syc);
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, this.BMSInstance);
            syc.SetItemSource(5, 1, 100);
            // Checkbox entry; its state is read through BValue in the Write handler, not through
            // SetValue.
            syc.IsCheckBox = true;
            syc.CanWrite = true;
            syc.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs index 3 is this pack and Configs[1] the limit-gear entry. A
                        // checked box (BValue true) sends ControlCategory.LimitGearOn and an
                        // unchecked one sends LimitGearOff, both addressed to SelectPack. The
                        // state is read inside the task, so it is the checkbox value when the task
                        // runs.
                        SendPack sendpack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.LimitGearOn : ControlCategory.LimitGearOff, bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss4.Configs.Add(syc);

            // Index 3 of the result.
            SystemCfgs.Add(ss4);

            // Pack 4 has one entry with Write only; unlike most entries it sets neither IsTextBox
            // nor IsCheckBox.
            SystemSettingPack ss5 = new SystemSettingPack(this.BMSInstance);
            ss5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, this.BMSInstance);
            syc.SetItemSource(75, 1, 96);
            syc.CanWrite = true;
            syc.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Builds from the whole BMS through SetCapacityReleasePercentage.
                        SendPack sendpack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss5.Configs.Add(syc);

            // Index 4 of the result.
            SystemCfgs.Add(ss5);

            // Pack 5 holds three text-box entries with no per-entry commands. They are read and
            // written together through the pack-level Read and Write commands, which HasRead and
            // HasWrite switch on.
            SystemSettingPack ss6 = new SystemSettingPack(this.BMSInstance);
            ss6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            ss6.Configs.Add(syc);
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            ss6.Configs.Add(syc);
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            ss6.Configs.Add(syc);
            ss6.HasRead = true;
            ss6.HasWrite = true;
            // Pack-level Write: a single command covers all three capacity entries instead of one
            // command per entry.
            ss6.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // One SetPACKCapacityInfo pack is built from the whole BMS for the three
                        // entries at once.
                        SendPack sendpack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Pack-level Read for the same three entries.
            ss6.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Requests capacity information for SelectPack only.
                        SendPack sendpack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Index 5 of the result.
            SystemCfgs.Add(ss6);

            // Pack 6 holds the cycle-count entry with Write only; its handler is the one handler
            // here that checks input before sending.
            SystemSettingPack ss7 = new SystemSettingPack(this.BMSInstance);
            ss7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, this.BMSInstance);
            syc.SetItemSource(0, 1, 65535);
            syc.IsTextBox = true;
            syc.CanWrite = true;
            syc.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // SystemCfgs index 6 is this pack and Configs[0] this entry. The check runs before
                // any other service lookup and before the connection test. SetValue 100 passes,
                // while 65535 or -1 fails and the handler returns without stopping polling or
                // sending anything. The accepted range is 0 to 65534 inclusive.
                if (!(bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)) return;
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reached only for a value that passed the range check and with a
                        // connected BMS.
                        SendPack sendpack = link.SetNumberOfCharges(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss7.Configs.Add(syc);
            // Index 6 of the result.
            SystemCfgs.Add(ss7);

            // Pack 7 has one free-text entry (IsText together with IsTextBox) with Write only.
            SystemSettingPack ss8 = new SystemSettingPack(this.BMSInstance);
            ss8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, this.BMSInstance);
            syc.IsText = true;
            syc.IsTextBox = true;
            syc.CanWrite = true;
            syc.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Builds from the whole BMS through SetPACKProductInformation; no read
                        // path exists for this entry.
                        SendPack sendpack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss8.Configs.Add(syc);
            // Index 7 of the result.
            SystemCfgs.Add(ss8);

            // Pack 8 holds a checkbox followed by two text entries, all read and written together
            // through pack-level commands.
            SystemSettingPack ss9 = new SystemSettingPack(this.BMSInstance);
            ss9.Title = ResourceManager.Current.GetStringResourceByKey("IPPara");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CommOrUpdate"), 0, this.BMSInstance);
            syc.SetItemSource(5, 1, 100);
            syc.IsCheckBox = true;
            // The ip and port entries set IsText, like the product-info entry, while the checkbox
            // before them does not.
            SystemConfig ip = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("IPAddr"), 0, this.BMSInstance);
            ip.IsTextBox = true;
            ip.IsText = true;
            SystemConfig port = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Port"), 0, this.BMSInstance);
            port.IsTextBox = true;
            port.IsText = true;
            // The add order fixes position 0 for the checkbox, 1 for ip and 2 for port within the
            // pack.
            ss9.Configs.Add(syc);
            ss9.Configs.Add(ip);
            ss9.Configs.Add(port);
            ss9.HasRead = true;
            ss9.HasWrite = true;
            // Pack-level Write covering all three entries.
            ss9.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A single SetIPParameter pack is built from the whole BMS for the three
                        // entries.
                        SendPack sendpack = link.SetIPParameter(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Pack-level Read for the same three entries.
            ss9.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Requests the IP parameters for SelectPack only.
                        SendPack sendpack = link.GetIPParameter(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Index 8 of the result.
            SystemCfgs.Add(ss9);

            // Pack 9 holds three text-box entries that are written and read together at pack
            // level.
            SystemSettingPack ss10 = new SystemSettingPack(this.BMSInstance);
            ss10.Title = ResourceManager.Current.GetStringResourceByKey("SendIntervalOfBoard");
            // These three labels are literal strings, unlike every other label in this method,
            // which goes through ResourceManager.Current.GetStringResourceByKey.
            SystemConfig syc1 = new SystemConfig("Sport_HZ", 0, this.BMSInstance);
            syc1.IsTextBox = true;
            SystemConfig syc2 = new SystemConfig("Static_HZ", 0, this.BMSInstance);
            syc2.IsTextBox = true;
            SystemConfig syc3 = new SystemConfig("Idle_HZ", 0, this.BMSInstance);
            syc3.IsTextBox = true;
            // The add order fixes positions 0, 1 and 2 for the three entries.
            ss10.Configs.Add(syc1);
            ss10.Configs.Add(syc2);
            ss10.Configs.Add(syc3);
            ss10.HasRead = true;
            ss10.HasWrite = true;
            ss10.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetSendIntervalOfBoard builds one pack from the whole BMS for all three
                        // entries.
                        SendPack sendpack = link.SetSendIntervalOfBoard(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss10.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Requests the send intervals for SelectPack only.
                        SendPack sendpack = link.GetSendIntervalOfBoard(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Index 9 of the result.
            SystemCfgs.Add(ss10);

            // Pack 10 holds a read-only entry; the same resource key is used for both the pack
            // title and the entry label.
            SystemSettingPack ss11 = new SystemSettingPack(this.BMSInstance);
            ss11.Title = ResourceManager.Current.GetStringResourceByKey("SatelliteNumOfBoard");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SatelliteNumOfBoard"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            syc.CanRead = true;
            syc.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Read only; no Write command is attached to this value.
                        SendPack sendpack = link.GetSatelliteNumOfBoard(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss11.Configs.Add(syc);
            // Index 10 of the result.
            SystemCfgs.Add(ss11);

            // Pack 11 holds a single entry with both Read and Write at entry level, again using
            // one key for title and label.
            SystemSettingPack ss12 = new SystemSettingPack(this.BMSInstance);
            ss12.Title = ResourceManager.Current.GetStringResourceByKey("Mileage");
            syc = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Mileage"), 0, this.BMSInstance);
            syc.IsTextBox = true;
            syc.CanRead = true;
            syc.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read uses SelectPack, while the Write below builds from the whole
                        // BMS.
                        SendPack sendpack = link.GetMileage(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            syc.CanWrite = true;
            syc.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Builds the write pack from the whole BMS through SetMileage.
                        SendPack sendpack = link.SetMileage(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ss12.Configs.Add(syc);
            // Index 11 of the result.
            SystemCfgs.Add(ss12);
            //云密钥
            SystemSettingPack ss13 = new SystemSettingPack(this.BMSInstance);
            // Pack 12 holds two text entries that are read and written together at pack level.
            ss13.Title = ResourceManager.Current.GetStringResourceByKey("CloudKeyPassword");
            SystemConfig syc4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CloudKey"), 0, this.BMSInstance);
            syc4.IsTextBox = true;
            syc4.IsText = true;
            SystemConfig syc5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CloudPassword"), 0, this.BMSInstance);
            syc5.IsTextBox = true;
            syc5.IsText = true;
            ss13.Configs.Add(syc4);
            ss13.Configs.Add(syc5);
            ss13.HasRead = true;
            ss13.HasWrite = true;
            // Pack-level Write covering both entries.
            ss13.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetCloudKey takes the whole BMS and covers both entries in one pack.
                        SendPack sendpack = link.SetCloudKey(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Pack-level Read for both entries; unlike the other reads, it sends its request
            // twice.
            ss13.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The pack is built once, and this same SendPack instance is enqueued
                        // twice.
                        SendPack sendpack = link.GetCloudKey(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        //程序要求返回两次 因此手动发送两次
                        Thread.Sleep(1500);
                        // The second enqueue comes 1.5 seconds after the first. The sleep blocks
                        // the started task's thread, not the caller of the command. Polling stays
                        // stopped across both sends and the pause, and resumes only after the
                        // second enqueue.
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Index 12 of the result.
            SystemCfgs.Add(ss13);

            //小电流校准
            SystemSettingPack ss14 = new SystemSettingPack(this.BMSInstance);
            // Pack 13 holds two text entries with a pack-level Read only; HasWrite is never set
            // and no Write command is assigned.
            ss14.Title = ResourceManager.Current.GetStringResourceByKey("CalibrateSmallCurrent");
            SystemConfig syc6 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ChargeCurrent"), 0, this.BMSInstance);
            syc6.IsTextBox = true;
            SystemConfig syc7 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("DisChargeCurrent"), 0, this.BMSInstance);
            syc7.IsTextBox = true;
            ss14.Configs.Add(syc6);
            ss14.Configs.Add(syc7);
            ss14.HasRead = true;
            // Reads both entries in one request rather than one command per entry.
            ss14.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Requests the small-current calibration values for SelectPack only.
                        SendPack sendpack = link.GetCalibrateSmallCurrent(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Index 13, the last pack added.
            SystemCfgs.Add(ss14);



            // Hands back the fourteen packs in the order they were added; any code that indexes
            // them by position depends on that order.
            return SystemCfgs;
        }
        #endregion


    }
}
