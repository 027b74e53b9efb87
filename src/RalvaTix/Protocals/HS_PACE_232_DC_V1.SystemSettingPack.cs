/*
 * Builds the protocol's system-settings screen model: GenSystemSettingPack returns nine titled
 * groups of SystemConfig items, each labelled through ResourceManager and bound to BMSInstance,
 * with RelayCommands attached for calibrate, reset, read or write. Every command resolves the BMS,
 * ConfigManager and TaskManager from SimpleIoc when it runs, fetches the CommunicationLink
 * registered under the selected protocol name, and does nothing unless the BMS reports a
 * connection. When connected it starts a background task that stops polling, queues one SendPack
 * on the TaskManager and resumes polling. Several commands read values back through fixed indexes
 * into bms.SystemCfgs that line up with the order in which groups and items are added here.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using log4net;
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using Aspose.Cells;
using System.Data.SQLite;


namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_DC_V1:RS232Protocal
    {
        /// <summary>
        /// Produces a fresh collection on each call, so no state is shared between calls. The order
        /// of settings.Add calls fixes each group's index: 0 voltage, 1 current, 2 battery count, 3
        /// start-up current, 4 intermittent charge, 5 capacity, 6 cycle count, 7 product info, 8
        /// ADR.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // An ObservableCollection lets a bound view see groups as they are added; here every
            // group is added before the method returns.
            ObservableCollection<SystemSettingPack> settings = new ObservableCollection<SystemSettingPack>();
            // Each group and each item receives the same BMSInstance, so every setting in this
            // screen is tied to one BMS object.
            SystemSettingPack voltage = new SystemSettingPack(BMSInstance);
            voltage.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            // Titles and item labels are resource keys resolved through ResourceManager.Current,
            // so the displayed text follows the active language rather than the key string.
            SystemConfig BaseVoltage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            BaseVoltage.IsTextBox = true;
            BaseVoltage.CanCalibration = true;
            // The command body runs only when the user triggers it, not here, so the services it
            // resolves reflect the state at click time, including the protocol selected by then.
            BaseVoltage.Calibration = new RelayCommand(() => {
                // The as-casts give null if a service is not registered, and the following member
                // accesses would then throw inside the command.
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                // The link is looked up by chk.SelectedProtocalName, so the calibration frame is
                // built by whichever protocol is selected when the command runs, not necessarily
                // by this class.
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                // When the BMS is not connected the command returns silently; no pack is built and
                // polling is left untouched.
                if(bms.IsConnect)
                {
                    // StartNew moves the send off the calling thread, so the command returns at
                    // once; an exception inside the task stays in the task and is not seen by the
                    // caller.
                    Task.Factory.StartNew(() => {
                        // Polling is paused before the one-off pack is queued and resumed after
                        // it; if building the pack throws, ContinuePolling is never reached and
                        // polling stays stopped.
                        taskManager.StopPolling(true);
                        // The link builds the frame from the whole BMS object, so it reads
                        // whatever value the user has typed into this item.
                        SendPack pack = link.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
                
            },false);
            voltage.Configs.Add(BaseVoltage);
            // Same command pattern as the base-voltage item; only the link method that builds the
            // frame differs.
            SystemConfig batteryVoltage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            batteryVoltage.IsTextBox = true;
            batteryVoltage.CanCalibration = true;
            // Total-voltage calibration: same resolve, connection check and pause-queue-resume
            // sequence as the previous command.
            batteryVoltage.Calibration = new RelayCommand(() => {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            voltage.Configs.Add(batteryVoltage);
           
            // Voltage group becomes index 0 of the returned collection.
            settings.Add(voltage);
            // Current group, index 1; its items sit at Configs[0] charging current, Configs[1]
            // zero current and Configs[2] discharge current, and the reset commands below depend
            // on those positions.
            SystemSettingPack current = new SystemSettingPack(BMSInstance);
            current.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            // Charging current offers both calibrate and reset; the reset reuses the calibration
            // frame.
            SystemConfig chargingCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            chargingCurrent.CanCalibration = true;
            chargingCurrent.IsTextBox = true;
            // Sends the charging-current calibration built from the value currently held in the
            // item.
            chargingCurrent.Calibration = new RelayCommand(() => {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }

            },false);
            // Enabling reset only shows the option; the Reset command below does the work.
            chargingCurrent.CanReset = true;
            // Reset is a calibration with the value forced to zero, for example an entered 12.5 is
            // replaced by 0 before the frame is built.
            chargingCurrent.Reset = new RelayCommand(() => {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // SystemCfgs[1].Configs[0] is the charging-current item by the add order
                        // in this method; inserting a group before the current group or an item
                        // before chargingCurrent would make this write land on another setting.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack pack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }

            },false);
            // Charging current becomes Configs[0] of the current group.
            current.Configs.Add(chargingCurrent);


            // Zero-current item has calibrate only, no reset; it must stay second so discharge
            // current remains at Configs[2].
            SystemConfig zeroCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            zeroCurrent.IsTextBox = true;
            zeroCurrent.CanCalibration = true;
            zeroCurrent.Calibration = new RelayCommand(() => {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);

                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Uses a dedicated zero-current frame from the link rather than the
                        // charging or discharging calibration.
                        SendPack pack = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }


            },false);
            current.Configs.Add(zeroCurrent);


            


            // Discharge current mirrors charging current: calibrate plus a reset that zeroes the
            // value first.
            SystemConfig disChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            disChargeCurrent.CanCalibration = true;
            disChargeCurrent.IsTextBox = true;
            disChargeCurrent.Calibration = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }


            },false);
            // Reset follows the same zero-then-calibrate pattern as charging current.
            disChargeCurrent.CanReset = true;
            disChargeCurrent.Reset = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Configs[2] is disChargeCurrent only because zeroCurrent was added
                        // between it and chargingCurrent; reordering those three items shifts this
                        // index.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }


            },false);
            // Discharge current is added last, completing the three-item order that the reset
            // indexes expect.
            current.Configs.Add(disChargeCurrent);
            settings.Add(current);


            // Battery-count group, index 2, with a single write-only item.
            SystemSettingPack BMS_NUM_Setting = new SystemSettingPack(BMSInstance);
            BMS_NUM_Setting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig batteryNum = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            batteryNum.IsTextBox = true;
            batteryNum.CanWrite = true;
            // Write command: the link builds the set-count frame from the whole BMS, so the typed
            // value is read when the task runs, not when the button was pressed.
            batteryNum.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if(bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }

            },false);
            BMS_NUM_Setting.Configs.Add(batteryNum);
            // No read command is attached, so the field is only sent, never refreshed from the
            // device here.
            settings.Add(BMS_NUM_Setting);//BMS数量设置

            // Start-up current group, index 3: Configs[0] is the current value and Configs[1] the
            // gear check box read by limitGear's write command.
            SystemSettingPack startorCurrentsetting = new SystemSettingPack(BMSInstance);
            startorCurrentsetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig startCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // SetItemSource receives three numbers whose meaning is defined by SystemConfig; other
            // items below use the same call with different numbers.
            startCurrent.SetItemSource(1, 1, 230);
            startCurrent.CanWrite = true;
            startCurrent.IsTextBox = true;
            startCurrent.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            },false);
            // This item has both read and write, unlike most others, which only write or
            // calibrate.
            startCurrent.CanRead = true;
            startCurrent.Read = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Reads pass only bms.SelectPack instead of the whole BMS, so the request
                        // concerns the selected pack; the reply is not handled in this method.
                        SendPack pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            },false);

            startorCurrentsetting.Configs.Add(startCurrent);//启动电流设置

            // Limit gear is a check box whose state selects between two control commands rather
            // than sending a number.
            SystemConfig limitGear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            limitGear.SetItemSource(5, 1, 100);
            // BValue of this check box is what the write command below tests.
            limitGear.IsCheckBox = true;
            limitGear.CanWrite = true;
            limitGear.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // SystemCfgs[3].Configs[1] is this limitGear item by add order; checked
                        // sends ControlCategory 8, unchecked sends 9, both addressed to the
                        // selected pack.
                        SendPack pack = link.ControlCommand((ControlCategory)(bms.SystemCfgs[3].Configs[1].BValue ? 8 : 9), bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            },false);

            startorCurrentsetting.Configs.Add(limitGear);//启动档位返回
            settings.Add(startorCurrentsetting);

            // Intermittent-charge group, index 4, one write-only item.
            SystemSettingPack IntermitentChargeSetting = new SystemSettingPack(BMSInstance);//间接充电设置
            IntermitentChargeSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig IntermitentChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"),0, BMSInstance);
            // Configured like other list-style items but not marked as a text box or check box, so
            // it uses the item's default presentation.
            IntermitentChargeLimit.SetItemSource(75, 1, 96);
            IntermitentChargeLimit.CanWrite = true;
            IntermitentChargeLimit.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // The percentage frame is built from the whole BMS object, picking up the
                        // value currently set in this item.
                        SendPack pack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            },false);
            IntermitentChargeSetting.Configs.Add(IntermitentChargeLimit);
            settings.Add(IntermitentChargeSetting);

            // Capacity group, index 5; read and write are attached to the group, not to its items,
            // so one button handles all three values together.
            SystemSettingPack Electricity = new SystemSettingPack(BMSInstance);
            Electricity.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            // The three capacity items carry no commands of their own; they are sent or refreshed
            // only through the group's Read and Write.
            SystemConfig RemainingCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            RemainingCapacity.IsTextBox = true;
            Electricity.Configs.Add(RemainingCapacity);
            SystemConfig Capacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            Capacity.IsTextBox = true;
            Electricity.Configs.Add(Capacity);
            SystemConfig DesignCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            DesignCapacity.IsTextBox = true;
            Electricity.Configs.Add(DesignCapacity);
            // HasRead and HasWrite enable the group-level buttons; without them the Read and Write
            // commands below would have no trigger.
            Electricity.HasRead = true;
            Electricity.HasWrite = true;
            // One frame carries the whole capacity set, built by the link from the BMS.
            Electricity.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }

            },false);
            // Group read requests capacity info for the selected pack only.
            Electricity.Read = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Like the other reads, it queues only the request; filling the three
                        // items happens elsewhere from the reply.
                        SendPack pack = link.GetPACKCapacityInfo (bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            },false);
            settings.Add(Electricity);

            // Cycle-count group, index 6, one write-only numeric item.
            SystemSettingPack LoopingLongTime = new SystemSettingPack(BMSInstance);
            LoopingLongTime.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig LoopingtimesSetting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // The same bounds appear in the write guard below, which is stricter at the top end.
            LoopingtimesSetting.SetItemSource(0, 1, 65535);
            LoopingtimesSetting.IsTextBox = true;
            LoopingtimesSetting.CanWrite = true;
            LoopingtimesSetting.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                // Guard runs before the connection check and rejects silently: 0 through 65534
                // pass, while 65535, 70000 or -1 send nothing. SystemCfgs[6].Configs[0] is this
                // item by add order.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                    TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() => {
                            taskManager.StopPolling(true);
                            SendPack pack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }


                }
            },false);
            LoopingLongTime.Configs.Add(LoopingtimesSetting);//循环次数设置
            settings.Add(LoopingLongTime);

            // Product-info group, index 7, two free-text items each with its own write.
            SystemSettingPack ProductInfo = new SystemSettingPack(BMSInstance);
            ProductInfo.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig BMSProductInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            // IsText marks the value as text rather than a number, so the BMS product string is
            // entered directly.
            BMSProductInfo.IsText = true;
            BMSProductInfo.IsTextBox = true;
            BMSProductInfo.CanWrite = true;
            BMSProductInfo.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack =link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }


            },false);

            ProductInfo.Configs.Add(BMSProductInfo);//BMS产品信息
            // Pack product info repeats the BMS product-info setup with its own link method.
            SystemConfig PackProductInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            PackProductInfo.IsText = true;
            PackProductInfo.IsTextBox = true;
            PackProductInfo.CanWrite = true;
            PackProductInfo.CanWrite = true;
            PackProductInfo.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            },false);
            ProductInfo.Configs.Add(PackProductInfo);//PACE产品信息
            settings.Add(ProductInfo);

            // ADR group, index 8: Configs[0] is the address value, Configs[1] the auto check box;
            // the group write reads both by these positions.
            SystemSettingPack ADR = new SystemSettingPack(BMSInstance);
            ADR.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ADRSetting");
            // The ADR value item has no command of its own; it is sent only through the group
            // write.
            SystemConfig ADRSetting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ADRSetting"), 0, BMSInstance);
            ADRSetting.SetItemSource(0, 1, 63);

            ADR.Configs.Add(ADRSetting);//ADR设置
            // Auto ADR is a check box; when checked it overrides the typed address.
            SystemConfig ADRAuto = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ADRAutoSetting"), 0, BMSInstance);
            ADRAuto.SetItemSource(5, 1, 100);
            ADRAuto.IsCheckBox = true;
            ADR.Configs.Add(ADRAuto);//ADR自动
            // Only a group write is enabled; there is no read for ADR in this method.
            ADR.HasWrite = true;
            // Unlike every other command here, this one builds its frame in this class with
            // GenCommand instead of asking the CommunicationLink.
            ADR.Write = new RelayCommand(()=> {
                BMS bms = (SimpleIoc.Default.GetInstance(typeof(BMS)) as BMS);
                ConfigManager chk = (SimpleIoc.Default.GetInstance(typeof(ConfigManager)) as ConfigManager);
                TaskManager taskManager = (SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager);
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(chk.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => {
                        taskManager.StopPolling(true);
                        // Only command and cmd are filled on this pack; no other SendPack fields
                        // are set here.
                        SendPack pack= new SendPack();
                        // The payload is always exactly one byte; this initial value is replaced
                        // by either branch below.
                        byte[] content = new byte[] { 0 };
                        // Auto checked sends 255 whatever address is typed, for example typed 12
                        // with auto on still sends 255.
                        if(bms.SystemCfgs[8].Configs[1].BValue)
                        {
                            content = new byte[] {255 };
                        }
                        else
                        {
                            // Casting to int then byte keeps the low eight bits in the default
                            // unchecked context, so 12 sends 12 but 300 would send 44; no range
                            // check is applied here.
                            content = new byte[] { (byte)(int)bms.SystemCfgs[8].Configs[0].SetValue };
                        }
                        // Command code 145 is stored both inside the built frame and in pack.cmd.
                        byte cmd = 145;
                        // The frame is addressed with bms.Adr, the address currently held by the
                        // BMS, not the new value being sent.
                        byte[] command=GenCommand(content,bms.Adr, cmd);
                        pack.command = command;
                        pack.cmd = cmd;
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
                    


            },false);

            // ADR group added last, fixing it at index 8 for the SystemCfgs[8] lookups above.
            settings.Add(ADR);//ADR设置


            // Returns all nine groups; the caller owns the collection and decides how it is shown.
            return settings;
        }
    }
}
