/*
 * Builds the model behind this protocol's system-settings screen. It produces an ordered list of
 * titled groups (SystemSettingPack), each holding SystemConfig entries with localized labels. Many
 * entries and groups get RelayCommands for calibrate, reset, read or write. When the BMS is
 * connected, each command pauses the TaskManager's polling, queues one SendPack and resumes
 * polling. Most commands ask the CommunicationLink registered under the selected protocol name to
 * build that SendPack; the Bluetooth-name and SSID reads build their frame in this file. Several
 * handlers read entered values back through bms.SystemCfgs[i].Configs[j], so those indices depend
 * on the order in which groups and entries are added here.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V29 : RS232Protocal
    {
        /// <summary>
        /// Returns a new collection on every call, holding twelve groups in a fixed order. Voltage
        /// is 0, current 1, battery count 2, start-up current 3, intermittent charge 4, capacity 5,
        /// cycle count 6, product info 7, and four hidden groups 8 to 11. Handlers that index
        /// bms.SystemCfgs assume that order. Building the list only wires commands; no command runs
        /// until the user triggers it.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            ObservableCollection<SystemSettingPack> collection = new ObservableCollection<SystemSettingPack>();
            // Group 0. It holds two entries that only calibrate: base voltage at index 0 and total
            // voltage at index 1. Neither entry has a read or write command.
            SystemSettingPack pack_V = new SystemSettingPack(BMSInstance);
            pack_V.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig vbase = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            vbase.IsTextBox = true;
            vbase.CanCalibration = true;
            // Every command below follows this same shape. It resolves services at click time,
            // does nothing when disconnected, and runs the exchange on a worker task.
            vbase.Calibration = new RelayCommand(() =>
            {
                // Services come from the SimpleIoc container when the command runs, not from
                // BMSInstance captured at build time. Whatever BMS and TaskManager are registered
                // at click time are the ones used.
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                // The link is looked up by the currently selected protocol name. The frame is
                // therefore built by whichever link is registered under that name at click time.
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                // When no device is connected the click is silently ignored: no notice is shown
                // and nothing is queued.
                if (bms.IsConnect)
                {
                    // The exchange runs on a thread-pool task so the UI thread returns at once.
                    // Any exception thrown inside stays on the unobserved task.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is halted first so the one-off calibration frame is queued while
                        // the periodic polling is stopped.
                        tm.StopPolling(true);
                        // The link builds the frame from the state of the bms object, including
                        // the values entered in these settings.
                        SendPack sp = link.CalibrationReferenceVoltage(bms);
                        tm.Transfer_Enqueue(sp);
                        // If building or queuing the frame throws, this line is not reached and
                        // polling remains stopped.
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_V.Configs.Add(vbase);

            // Second entry of group 0. It follows the same pattern but asks the link for the
            // total-voltage calibration frame.
            SystemConfig vtotal = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            vtotal.IsTextBox = true;
            vtotal.CanCalibration = true;
            vtotal.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        SendPack sp = link.CalibrationTotalVoltage(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_V.Configs.Add(vtotal);
            collection.Add(pack_V);

            // Group 1. Entry order matters: charge current is 0, zero current is 1 and discharge
            // current is 2. The reset handlers below write to Configs[0] and Configs[2] by those
            // positions.
            SystemSettingPack pack_A = new SystemSettingPack(BMSInstance);
            pack_A.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig chargeA = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            chargeA.CanCalibration = true;
            chargeA.IsTextBox = true;
            // Calibrates the charge current using whatever value is currently held in this entry.
            chargeA.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        SendPack sp = link.CalibrationChargingCurrent(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            chargeA.CanReset = true;
            // Reset reuses the charge-current calibration frame but first forces the entered value
            // to zero. A reset is therefore a calibration sent with 0.
            chargeA.Reset = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // SystemCfgs[1].Configs[0] is the chargeA entry built above, in group 1 at
                        // position 0. Moving either the group or the entry changes which value
                        // gets cleared.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack sp = link.CalibrationChargingCurrent(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_A.Configs.Add(chargeA);

            // Middle entry of group 1, index 1. It calibrates only and has no reset command.
            SystemConfig zeroA = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            zeroA.IsTextBox = true;
            zeroA.CanCalibration = true;
            zeroA.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        SendPack sp = link.CurrentZeroCalibration(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_A.Configs.Add(zeroA);

            // Third entry of group 1, index 2. Its reset clears this position before sending.
            SystemConfig disChargeA = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            disChargeA.CanCalibration = true;
            disChargeA.IsTextBox = true;
            disChargeA.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        SendPack sp = link.CalibrationDisChargingCurrent(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            disChargeA.CanReset = true;
            disChargeA.Reset = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // SystemCfgs[1].Configs[2] is disChargeA. If an entry is inserted before
                        // it in group 1, a different value is zeroed.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack sp = link.CalibrationDisChargingCurrent(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_A.Configs.Add(disChargeA);
            collection.Add(pack_A);
            // Group 2 holds one writable text entry for the battery count, with no read command.
            SystemSettingPack pack_bmsSet = new SystemSettingPack(BMSInstance);//BMS相关设置
            pack_bmsSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");


            SystemConfig Num_Pack = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            Num_Pack.IsTextBox = true;
            Num_Pack.CanWrite = true;
            // Write commands use the same pause, queue and resume sequence as calibration; only
            // the link method differs.
            Num_Pack.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // The link takes the whole bms object and reads the entered count from it.
                        SendPack sp = link.SetNumberOfBattery(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }

            });


            pack_bmsSet.Configs.Add(Num_Pack);

            collection.Add(pack_bmsSet);

            // Group 3. Start-up current is at index 0 and the limit switch at index 1; the write
            // handler for the switch reads Configs[1].
            SystemSettingPack pack_StartUpCurrentSet = new SystemSettingPack(BMSInstance);//限流相关设置
            pack_StartUpCurrentSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");

            SystemConfig StartUpCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // The three numbers given to SetItemSource differ per entry: 1, 1, 230 here; 5, 1, 100
            // for the limit switch; 75, 1, 96 for intermittent charge; and 0, 1, 65535 for the
            // cycle count.
            StartUpCurrent.SetItemSource(1, 1, 230);
            StartUpCurrent.CanWrite = true;
            StartUpCurrent.IsTextBox = true;
            StartUpCurrent.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // The write frame is built from the whole bms, while the read below passes
                        // only bms.SelectPack.
                        SendPack sp = link.SetCurrentLimitParameters(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            StartUpCurrent.CanRead = true;
            StartUpCurrent.Read = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // Reading targets the selected pack only. The reply is handled outside
                        // this method, after the SendPack is queued.
                        SendPack sp = link.ReadCurrentLimitParameters(bms.SelectPack);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_StartUpCurrentSet.Configs.Add(StartUpCurrent);

            // Shown as a check box, so its write handler uses the entry's boolean BValue rather
            // than a numeric value.
            SystemConfig LimitGear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            LimitGear.SetItemSource(5, 1, 100);
            LimitGear.IsCheckBox = true;
            LimitGear.CanWrite = true;
            LimitGear.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // The checked state chooses the command. For example, BValue true sends
                        // EnableCurrentLimit and false sends DisableCurrentLimit.
                        // SystemCfgs[3].Configs[1] is this LimitGear entry.
                        ControlCategory cate = bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.EnableCurrentLimit : ControlCategory.DisableCurrentLimit;
                        // The control command is addressed to the selected pack and not built from
                        // the whole bms.
                        SendPack sp = link.ControlCommand(cate, bms.SelectPack);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_StartUpCurrentSet.Configs.Add(LimitGear);
            collection.Add(pack_StartUpCurrentSet);

            // Group 4 has a single entry. It sets neither IsTextBox nor IsCheckBox, so its input
            // style is whatever SystemConfig uses by default.
            SystemSettingPack pack_chargeSet = new SystemSettingPack(BMSInstance);//充电设置
            pack_chargeSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");

            SystemConfig Recharge = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            Recharge.SetItemSource(75, 1, 96);
            Recharge.CanWrite = true;
            Recharge.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // The link reads the percentage to send from the bms object.
                        SendPack sp = link.SetCapacityReleasePercentage(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            pack_chargeSet.Configs.Add(Recharge);
            collection.Add(pack_chargeSet);

            // Group 5 has no per-entry commands. One group-level Read and one group-level Write
            // cover all three capacity values together.
            SystemSettingPack POWER_Set = new SystemSettingPack(BMSInstance);//电量相关设置
            POWER_Set.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");

            // Remaining, full and design capacity sit at indices 0, 1 and 2. All three are shown
            // as text boxes without their own buttons.
            SystemConfig RemainingCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            RemainingCapacity.IsTextBox = true;
            POWER_Set.Configs.Add(RemainingCapacity);
            SystemConfig FullyCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            FullyCapacity.IsTextBox = true;
            POWER_Set.Configs.Add(FullyCapacity);
            SystemConfig DesignCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            DesignCapacity.IsTextBox = true;
            POWER_Set.Configs.Add(DesignCapacity);

            // HasRead and HasWrite switch on the group-level buttons that trigger the Read and
            // Write commands assigned below.
            POWER_Set.HasRead = true;
            POWER_Set.HasWrite = true;
            POWER_Set.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // A single frame carries the capacity information taken from the bms
                        // object.
                        SendPack sp = link.SetPACKCapacityInfo(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }

            });
            POWER_Set.Read = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // The read asks only the selected pack. The values placed into the three
                        // entries come from the reply handling, not from this command.
                        SendPack sp = link.GetPACKCapacityInfo(bms.SelectPack);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            collection.Add(POWER_Set);

            // Group 6 has one entry, the cycle count, and its write command is range-checked.
            SystemSettingPack circle_Set = new SystemSettingPack(BMSInstance);//循环设置
            circle_Set.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");

            SystemConfig num_circle = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);

            num_circle.SetItemSource(0, 1, 65535);

            num_circle.IsTextBox = true;
            num_circle.CanWrite = true;
            num_circle.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // The entered value must lie in 0 <= value < 0xFFFF. For example, 500 passes,
                // while -1 or 70000 fail. A failed check sends nothing and shows no notice.
                // SystemCfgs[6].Configs[0] is num_circle.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 0xFFFF && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);

                    // The range check runs on the UI thread before the connection check, and only
                    // a passing value reaches the worker task.
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack sp = link.SetNumberOfCharges(bms);
                            tm.Transfer_Enqueue(sp);
                            tm.ContinuePolling(true);
                        });
                    }
                }
                
            });
            circle_Set.Configs.Add(num_circle);
            collection.Add(circle_Set);

            //产品信息
            SystemSettingPack Production_Info = new SystemSettingPack(BMSInstance);
            // Group 7 holds two writable string entries. IsText makes the handlers use the string
            // value rather than a number.
            Production_Info.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");

            SystemConfig bms_produce_Info = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            bms_produce_Info.IsText = true;
            bms_produce_Info.IsTextBox = true;
            bms_produce_Info.CanWrite = true;
            bms_produce_Info.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        // The BMS product information frame is built from the string entered in
                        // this entry.
                        SendPack sp = link.SetBMSProductInformation(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            Production_Info.Configs.Add(bms_produce_Info);

            // Second entry of group 7. It writes the pack product information through its own link
            // method.
            SystemConfig pack_produce_Info = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            pack_produce_Info.IsText = true;
            pack_produce_Info.IsTextBox = true;
            pack_produce_Info.CanWrite = true;
            pack_produce_Info.CanWrite = true;
            pack_produce_Info.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        tm.StopPolling(true);
                        SendPack sp = link.SetPACKProductInformation(bms);
                        tm.Transfer_Enqueue(sp);
                        tm.ContinuePolling(true);
                    });
                }
            });
            Production_Info.Configs.Add(pack_produce_Info);
            collection.Add(Production_Info);

            //B3.5新增功能
            ConfigManager cnfm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                // Groups 8 to 11 are created with IsHide set, so they are always added to the
                // collection but start out hidden.
                SystemSettingPack Production_2_Info = new SystemSettingPack(BMSInstance);
                Production_2_Info.IsHide = true;
                Production_2_Info.Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleInfo");

                // Group 8 has seven read-only text entries, in order: status, MAC, firmware,
                // license, rssi, ssid and password. A single group-level Read fills them.
                SystemConfig bms_produce_status =
                    new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ModuleCurrentStatus"), 0,
                        BMSInstance);
                bms_produce_status.IsText = true;
                bms_produce_status.IsTextBox = true;
                Production_2_Info.Configs.Add(bms_produce_status);

                SystemConfig bms_mac = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("MACAddress"), 0,
                    BMSInstance);
                bms_mac.IsText = true;
                bms_mac.IsTextBox = true;
                Production_2_Info.Configs.Add(bms_mac);

                SystemConfig bms_Ver = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("FirmwareVersion"), 0,
                    BMSInstance);
                bms_Ver.IsText = true;
                bms_Ver.IsTextBox = true;
                Production_2_Info.Configs.Add(bms_Ver);

                // These four labels are literal strings rather than resource keys, so they stay
                // the same in every language.
                SystemConfig BMS_License = new SystemConfig("license", 0, BMSInstance);
                BMS_License.IsText = true;
                BMS_License.IsTextBox = true;
                Production_2_Info.Configs.Add(BMS_License);


                SystemConfig BMS_rssi = new SystemConfig("rssi", 0, BMSInstance);
                BMS_rssi.IsText = true;
                BMS_rssi.IsTextBox = true;
                Production_2_Info.Configs.Add(BMS_rssi);

                SystemConfig BMS_ssid = new SystemConfig("ssid", 0, BMSInstance);
                BMS_ssid.IsText = true;
                BMS_ssid.IsTextBox = true;
                Production_2_Info.Configs.Add(BMS_ssid);

                SystemConfig BMS_pwd = new SystemConfig("password", 0, BMSInstance);
                BMS_pwd.IsText = true;
                BMS_pwd.IsTextBox = true;
                Production_2_Info.Configs.Add(BMS_pwd);

                Production_2_Info.HasRead = true;
                // One GetSpecialPara request to the selected pack serves the whole group. The
                // false argument is MvvmLight's keepTargetAlive flag, which is also its default.
                Production_2_Info.Read = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            SendPack sp = link.GetSpecialPara(bms.SelectPack);
                            tm.Transfer_Enqueue(sp);
                            tm.ContinuePolling(true);
                        });
                    }

                }, false);
                collection.Add(Production_2_Info);

                // Group 9 uses the key B35ModuleSN for both its title and its only entry. It has
                // both a group-level Read and a group-level Write.
                SystemSettingPack Production_3_Info = new SystemSettingPack(BMSInstance);
                Production_3_Info.IsHide = true;
                Production_3_Info.Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleSN");

                SystemConfig bms_cloud_key =
                        new SystemConfig(ResourceManager.Current.GetStringResourceByKey("B35ModuleSN"),
                            0, BMSInstance);
                bms_cloud_key.IsText = true;
                bms_cloud_key.IsTextBox = true;
                Production_3_Info.Configs.Add(bms_cloud_key);

                Production_3_Info.HasRead = true;
                Production_3_Info.Read = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            tm.StopPolling(true);
                            // Reads the value for the single entry of group 9 from the selected
                            // pack.
                            SendPack sp = link.GetCloudKey(bms.SelectPack);
                            tm.Transfer_Enqueue(sp);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                Production_3_Info.HasWrite = true;
                // The length check runs inside the worker task, so any notice has to be sent back
                // to the UI thread.
                Production_3_Info.Write = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {

                            // SystemCfgs[9].Configs[0] is bms_cloud_key. Up to 13 characters are
                            // accepted. For example, a 13-character value is sent, while a
                            // 14-character value is rejected with a LengthErr notice.
                            if (bms.SystemCfgs[9].Configs[0].SetStrValue.Length > 13    )
                            {
                                // Notice.Show touches UI elements, so it is posted to the
                                // dispatcher from this pool thread.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("LengthErr"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Error);
                                });
                                // Returning here happens before StopPolling, so a rejected value
                                // leaves polling running and sends nothing.
                                return;
                            }
                            tm.StopPolling(true);
                            SendPack sp = link.SetCloudKey(bms);
                            tm.Transfer_Enqueue(sp);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                collection.Add(Production_3_Info);

                // Group 10 holds the Bluetooth name at index 0 and rssi at index 1. Only a
                // group-level Read is wired.
                SystemSettingPack Production_4_Info = new SystemSettingPack(BMSInstance);
                Production_4_Info.IsHide = true;
                Production_4_Info.Title = ResourceManager.Current.GetStringResourceByKey("ForBlueToothName");
                SystemConfig bms_BT_Name =
                    new SystemConfig(ResourceManager.Current.GetStringResourceByKey("BlueToothName"),
                        0, BMSInstance);
                bms_BT_Name.IsText = true;
                bms_BT_Name.IsTextBox = true;
                Production_4_Info.Configs.Add(bms_BT_Name);

                SystemConfig bms_rssi =
                new SystemConfig("rssi",
                    0, BMSInstance);
                bms_rssi.IsText = true;
                bms_rssi.IsTextBox = true;
                Production_4_Info.Configs.Add(bms_rssi);
                Production_4_Info.HasRead = true;
                // Unlike the other handlers, this Read never asks the link for a frame. It builds
                // the frame here with GenB35CMD and GenCommand from the name typed into entry 0.
                Production_4_Info.Read = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            // When the typed name is empty, a "please input" notice is shown and
                            // nothing is queued. Polling is not touched because StopPolling comes
                            // after this check.
                            if (bms.SystemCfgs[10].Configs[0].SetStrValue == string.Empty)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("PleaseInput") + ResourceManager.Current.GetStringResourceByKey("BlueToothName") ,
                                        ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Error);
                                });
                                return;
                            }
                            tm.StopPolling(true);
                            SendPack sp = new SendPack();
                            // The same cmdNum goes into the framed bytes through GenCommand and
                            // into sp.cmd.
                            byte cmdNum = 0x67;
                            string blueTooth = bms.SystemCfgs[10].Configs[0].SetStrValue;
                            // The payload is one length byte followed by the characters. For
                            // example, "ABC" becomes [3, 65, 66, 67]. The cast keeps only the low
                            // 8 bits, so a 256-character name would give a length byte of 0.
                            byte[] valueBuf = new byte[blueTooth.Length + 1];
                            valueBuf[0] = (byte)(blueTooth.Length);
                            // Encoding.ASCII turns each character outside ASCII into '?', one byte
                            // per character, so the copied bytes still fill the buffer after the
                            // length byte.
                            byte[] blueToothBuf = System.Text.Encoding.ASCII.GetBytes(blueTooth);
                            Array.Copy(blueToothBuf, 0, valueBuf, 1, blueToothBuf.Length);
                            // The length-prefixed payload is wrapped together with the sub-code
                            // 0xF04. The SSID handler passes 0xF05 instead.
                            byte[] cmd = GenB35CMD(valueBuf, 0xF04);
                            // The frame is addressed to bms.Adr, whereas several link-based reads
                            // pass bms.SelectPack.
                            byte[] wSend = GenCommand(cmd, bms.Adr, cmdNum);
                            sp.command = wSend;
                            sp.cmd = cmdNum;
                            tm.Transfer_Enqueue(sp);
                            // The worker thread waits three seconds after queuing before polling
                            // resumes. This keeps polling off longer than in any other handler
                            // here, and the UI is not blocked.
                            System.Threading.Thread.Sleep(3000);
                            tm.ContinuePolling(true);
                        });
                    }
                }, false);
                collection.Add(Production_4_Info);
                //B35新增SSID

                SystemSettingPack Production_5_Info = new SystemSettingPack(BMSInstance);
                // Group 11 mirrors group 10 with the SSID in place of the Bluetooth name. Its
                // handler reads SystemCfgs[11].Configs[0].
                Production_5_Info.IsHide = true;
                Production_5_Info.Title = ResourceManager.Current.GetStringResourceByKey("ForSSID");
                SystemConfig bms_SSID =
                    new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SSID"),
                        0, BMSInstance);
                bms_SSID.IsText = true;
                bms_SSID.IsTextBox = true;
                Production_5_Info.Configs.Add(bms_SSID);

                SystemConfig bms_rssi_SSID =
                new SystemConfig("rssi",
                    0, BMSInstance);
                bms_rssi_SSID.IsText = true;
                bms_rssi_SSID.IsTextBox = true;
                Production_5_Info.Configs.Add(bms_rssi_SSID);
                Production_5_Info.HasRead = true;
                Production_5_Info.Read = new RelayCommand(() =>
                {
                    var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    var cm = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cm.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            // An empty SSID produces a notice and an early return before polling
                            // is paused.
                            if (bms.SystemCfgs[11].Configs[0].SetStrValue == string.Empty)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("PleaseInput") + ResourceManager.Current.GetStringResourceByKey("SSID") ,
                                        ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Error);
                                });
                                return;
                            }
                            tm.StopPolling(true);
                            SendPack sp = new SendPack();
                            byte cmdNum = 0x67;
                            string SSID = bms.SystemCfgs[11].Configs[0].SetStrValue;
                            // Same layout as the Bluetooth name. For example, "wifi" becomes a
                            // length byte of 4 followed by its four ASCII bytes.
                            byte[] valueBuf = new byte[SSID.Length + 1];
                            valueBuf[0] = (byte)(SSID.Length);
                            byte[] SSIDBuf = System.Text.Encoding.ASCII.GetBytes(SSID);
                            Array.Copy(SSIDBuf, 0, valueBuf, 1, SSIDBuf.Length);
                            // Only this sub-code differs from the Bluetooth-name frame; the
                            // command number, addressing and wait are the same.
                            byte[] cmd = GenB35CMD(valueBuf, 0xF05);
                            byte[] wSend = GenCommand(cmd, bms.Adr, cmdNum);
                            sp.command = wSend;
                            sp.cmd = cmdNum;
                            tm.Transfer_Enqueue(sp);
                            // Polling resumes three seconds after the frame is queued, as in the
                            // Bluetooth-name read.
                            System.Threading.Thread.Sleep(3000);
                            tm.ContinuePolling(true);
                        });
                    }
               }, false);
                collection.Add(Production_5_Info);

            // The caller receives the groups in the order added, and the SystemCfgs indices used
            // by the handlers above refer to that order.
            return collection;
        }
    }
}
