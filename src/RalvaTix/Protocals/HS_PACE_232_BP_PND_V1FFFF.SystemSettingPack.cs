/*
 * Builds the collection of system-setting groups for this protocol, where each SystemSettingPack
 * holds SystemConfig entries that carry Calibration, Reset, Read or Write RelayCommands. Nothing
 * is sent while the collection is built: each command only stores a lambda. When a command fires,
 * it resolves the current BMS, ConfigManager and TaskManager from SimpleIoc and fetches the
 * CommunicationLink registered under the selected protocol name. Only if the BMS reports a
 * connection does it start a background task that pauses polling, asks the link for a SendPack,
 * enqueues it and resumes polling. Several handlers reach back into currentBms.SystemCfgs by fixed
 * index, and those indices match the positions this method assigns.
 */
using System;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using RalvaTix.ViewModel;
using System.Collections.Concurrent;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_PND_V1FFFF:RS232Protocal
    {
        #region Configs Attribute
        /// <summary>
        /// Returns a new collection on every call with nine groups in a fixed order: voltage (0),
        /// current (1), battery number (2), current limit (3), intermittent charge (4), electricity
        /// (5), cycle (6), product info (7) and SOC thresholds (8). Every config is constructed
        /// with the same 0 argument and BMSInstance. The command bodies, however, act on the BMS
        /// resolved from SimpleIoc when they run, not on BMSInstance.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Groups are appended in order. The index-based lookups in the Reset, Write and
            // range-check handlers below rely on this order, so inserting or reordering groups
            // shifts the SystemCfgs positions those handlers read and write.
            var systemConfigs = new ObservableCollection<SystemSettingPack>();

            // Voltage
            var voltagePack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage") };
            // Base voltage is a calibration-only entry. CanCalibration exposes the Calibration
            // command, and no Read or Write command is attached to it.
            var baseVoltageConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true };
            // The lambda is stored, not run. Everything inside it executes again each time the
            // command is triggered.
            baseVoltageConfig.Calibration = new RelayCommand(() =>
            {
                // Services are looked up at execution time rather than captured while building.
                // The handler therefore uses whichever BMS, ConfigManager and TaskManager
                // instances are registered at the moment of the click.
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is resolved by the protocol name currently selected in ConfigManager.
                // Switching protocols changes which CommunicationLink builds the frame, without
                // rebuilding these packs.
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                // When the BMS is not connected, the command does nothing and reports nothing. The
                // RelayCommand is created without a CanExecute predicate, so this check is the
                // only gate.
                if (currentBms.IsConnect)
                {
                    // The send runs on a background task that is not awaited, so the command
                    // returns to the UI thread at once. This command does not process any reply;
                    // it only enqueues the request.
                    Task.Factory.StartNew(() =>
                    {
                        // Every handler in this method brackets its single request between
                        // StopPolling(true) and ContinuePolling(true), so the pack is built and
                        // enqueued while polling is paused.
                        taskManager.StopPolling(true);
                        // The calibration call receives the whole BMS, not just the selected pack.
                        // The Read handlers further down are different: they pass only
                        // currentBms.SelectPack.
                        SendPack sendPack = link.CalibrationReferenceVoltage(currentBms);
                        // The pack is handed to the TaskManager queue before polling resumes, so
                        // it is already queued when the periodic traffic starts again.
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            // baseVoltageConfig becomes config 0 of group 0.
            voltagePack.Configs.Add(baseVoltageConfig);
            // Total voltage follows the same pattern as base voltage: calibration only, a text
            // box, and a different link method (CalibrationTotalVoltage).
            var totalVoltageConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true };
            totalVoltageConfig.Calibration = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Builds the total-voltage calibration frame from the whole BMS, the same
                        // way the base-voltage handler does.
                        SendPack sendPack = link.CalibrationTotalVoltage(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            voltagePack.Configs.Add(totalVoltageConfig);
            // voltagePack is added first and so takes position 0 in the returned collection.
            systemConfigs.Add(voltagePack);

            // Current
            var currentPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current") };
            // Charge current is config 0 of group 1. The Reset handler below addresses it directly
            // as SystemCfgs[1].Configs[0].
            var chargeCurrentConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true };
            chargeCurrentConfig.Calibration = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The charge-current calibration pack is built from the BMS state.
                        SendPack sendPack = link.CalibrationChargingCurrent(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            // CanReset exposes a Reset command next to Calibration. Only the charge and discharge
            // current entries have one.
            chargeCurrentConfig.CanReset = true;
            chargeCurrentConfig.Reset = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reset means calibration with a zero target. SetValue is forced to 0 on
                        // the background thread, and then the same CalibrationChargingCurrent pack
                        // is built. For example, if 12 was typed for this entry, SetValue becomes
                        // 0 before the pack is built, so the link builds its frame after the 12 is
                        // overwritten.
                        currentBms.SystemCfgs[1].Configs[0].SetValue = 0;
                        // This is the same link call the Calibration command uses, so Reset and
                        // Calibration differ only in the SetValue overwrite just before it.
                        SendPack sendPack = link.CalibrationChargingCurrent(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            currentPack.Configs.Add(chargeCurrentConfig);
            // Zero current has calibration only. It sits at index 1 of group 1, between the two
            // entries that have a Reset.
            var currentZeroConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true };
            currentZeroConfig.Calibration = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // CurrentZeroCalibration is the only current calibration here with no
                        // matching Reset command.
                        SendPack sendPack = link.CurrentZeroCalibration(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            currentPack.Configs.Add(currentZeroConfig);
            // Discharge current is config 2 of group 1, which is why its Reset writes to
            // SystemCfgs[1].Configs[2]. Adding another config earlier in currentPack would make
            // that Reset zero the wrong entry.
            var disChargeCurrenConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true };
            disChargeCurrenConfig.Calibration = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.CalibrationDisChargingCurrent(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            // Exposes Reset for discharge current, mirroring charge current.
            disChargeCurrenConfig.CanReset = true;
            disChargeCurrenConfig.Reset = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Uses the same zero-then-calibrate sequence as the charge-current reset,
                        // this time sending CalibrationDisChargingCurrent.
                        currentBms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack sendPack = link.CalibrationDisChargingCurrent(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            currentPack.Configs.Add(disChargeCurrenConfig);
            // currentPack takes position 1, the group index both Reset handlers hard-code.
            systemConfigs.Add(currentPack);

            // BMS-NUM
            var bmsNumPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting") };
            // Battery count is a write-only text box. This handler does no range check of its own
            // before calling the link.
            var numberOfBatteryConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance) { IsTextBox = true, CanWrite = true };
            numberOfBatteryConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetNumberOfBattery builds its frame from the whole BMS.
                        SendPack sendPack = link.SetNumberOfBattery(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            bmsNumPack.Configs.Add(numberOfBatteryConfig);
            systemConfigs.Add(bmsNumPack);

            // Current Limit
            var currentLimitPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting") };
            // Startup current is config 0 of group 3 and is the only entry in that group with both
            // Write and Read.
            var startupCurrentConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // SetItemSource is given 1, 1, 230. The cycle-count entry later passes 0, 1, 65535,
            // and that upper value lines up with the range its Write handler checks.
            startupCurrentConfig.SetItemSource(1, 1, 230);
            startupCurrentConfig.CanWrite = true;
            startupCurrentConfig.IsTextBox = true;
            startupCurrentConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The write sends the current-limit parameters built from the whole BMS.
                        SendPack sendPack = link.SetCurrentLimitParameters(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            startupCurrentConfig.CanRead = true;
            // CanRead together with Read lets the current limit be fetched from the device as well
            // as written.
            startupCurrentConfig.Read = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read request targets only currentBms.SelectPack, while the matching
                        // write uses the whole BMS.
                        SendPack sendPack = link.ReadCurrentLimitParameters(currentBms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            currentLimitPack.Configs.Add(startupCurrentConfig);
            // Limit gear is config 1 of group 3. It is shown as a check box, and its Write handler
            // reads that box back through BValue.
            var limitGearConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            // SetItemSource is given 5, 1, 100 even though the entry is presented as a check box.
            limitGearConfig.SetItemSource(5, 1, 100);
            limitGearConfig.IsCheckBox = true;
            limitGearConfig.CanWrite = true;
            limitGearConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The check box state chooses the ControlCategory: BValue true sends
                        // 开启动态保护 and false sends 关闭动态保护, both addressed to the selected pack. The
                        // path SystemCfgs[3].Configs[1] assumes currentLimitPack stays at position
                        // 3 and limitGearConfig stays second within it.
                        SendPack sendPack = link.ControlCommand(currentBms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.开启动态保护 : ControlCategory.关闭动态保护, currentBms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            currentLimitPack.Configs.Add(limitGearConfig);
            // currentLimitPack takes position 3, matching the index used in the limit-gear
            // handler.
            systemConfigs.Add(currentLimitPack);

            // 间歇充電
            var intermittentChargePack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting") };
            // The intermittent-charge limit gets SetItemSource(75, 1, 96) and CanWrite, but,
            // unlike most entries here, neither IsTextBox nor IsCheckBox is set.
            var chargeLimitConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            chargeLimitConfig.SetItemSource(75, 1, 96);
            chargeLimitConfig.CanWrite = true;
            chargeLimitConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetCapacityReleasePercentage is built from the whole BMS.
                        SendPack sendPack = link.SetCapacityReleasePercentage(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            intermittentChargePack.Configs.Add(chargeLimitConfig);
            // intermittentChargePack takes position 4.
            systemConfigs.Add(intermittentChargePack);

            // 电量
            var electricityPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity") };
            // The electricity group has no per-config commands. Its three text boxes are read and
            // written together through the group-level Read and Write commands below.
            var remainingCapacityConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance) { IsTextBox = true };
            electricityPack.Configs.Add(remainingCapacityConfig);
            // The variable names SOCConfig and SOHConfig do not match their resource keys
            // (FullyCapacity and DesignCapacity). The displayed titles come from the keys.
            var SOCConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance) { IsTextBox = true };
            electricityPack.Configs.Add(SOCConfig);
            var SOHConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance) { IsTextBox = true };
            electricityPack.Configs.Add(SOHConfig);
            // HasRead and HasWrite switch on commands for the pack itself rather than for a single
            // config.
            electricityPack.HasRead = true;
            electricityPack.HasWrite = true;
            electricityPack.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A single SetPACKCapacityInfo pack carries the whole group and is built
                        // from the BMS.
                        SendPack sendPack = link.SetPACKCapacityInfo(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            electricityPack.Read = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // GetPACKCapacityInfo asks only for the selected pack's capacity
                        // information.
                        SendPack sendPack = link.GetPACKCapacityInfo(currentBms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            // electricityPack takes position 5.
            systemConfigs.Add(electricityPack);

            // 循环
            var circlePack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle") };
            // Cycle count is config 0 of group 6. The range check in its Write handler reads
            // exactly that position.
            var circleTimesConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // Passes 0, 1, 65535, the same bounds the range check below uses, except that the
            // check excludes 65535 itself.
            circleTimesConfig.SetItemSource(0, 1, 65535);
            circleTimesConfig.IsTextBox = true;
            circleTimesConfig.CanWrite = true;
            circleTimesConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                // The range check runs on the calling thread before the other services are
                // resolved. Values 0 to 65534 pass, so 65534 is sent, while 65535 or a negative
                // value is dropped with no message. The connection check comes after this test, so
                // an out-of-range value is rejected even when the BMS is connected.
                if (currentBms.SystemCfgs[6].Configs[0].SetValue < 65535 && currentBms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                    if (currentBms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // SetNumberOfCharges builds its frame from the whole BMS once the
                            // value has passed the range check.
                            SendPack sendPack = link.SetNumberOfCharges(currentBms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling(true);
                        });

                    }
                }
            });
            circlePack.Configs.Add(circleTimesConfig);
            // circlePack takes position 6, the group index the range check hard-codes.
            systemConfigs.Add(circlePack);

            // ProductInfo
            var productInfoPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo") };
            // Both product-information entries set IsText as well as IsTextBox, and both are
            // write-only.
            var BMSProductInfoConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true };
            BMSProductInfoConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetBMSProductInformation is built from the whole BMS.
                        SendPack sendPack = link.SetBMSProductInformation(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            productInfoPack.Configs.Add(BMSProductInfoConfig);
            // The second product-information entry sends SetPACKProductInformation from the same
            // BMS state.
            var PACIProductInfoConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true };
            PACIProductInfoConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = link.SetPACKProductInformation(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            productInfoPack.Configs.Add(PACIProductInfoConfig);
            // productInfoPack takes position 7.
            systemConfigs.Add(productInfoPack);

            //阈值设置
            var socPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SOCThreshold") };
            // For the low SOC stop threshold, Read and Write both start out enabled through the
            // initializer flags.
            var stopInCommunicationConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("LowSOCStopThreshold"), 0, BMSInstance) { IsTextBox = true, CanWrite = true, CanRead = true };
            stopInCommunicationConfig.Read = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read request for the low cut-off parameters targets only the
                        // selected pack.
                        SendPack sendPack = link.GetLowBatteryCutOffParameters(currentBms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            stopInCommunicationConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The write sends the low cut-off parameters built from the whole BMS.
                        SendPack sendPack = link.SetLowBatteryCutOffParameters(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            socPack.Configs.Add(stopInCommunicationConfig);
            // The high SOC stop threshold repeats the low-threshold pattern, using the High
            // variants of the link methods.
            var highSOCThresholdConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("HighSOCStopThreshold"), 0, BMSInstance) { IsTextBox = true, CanWrite = true, CanRead = true };
            highSOCThresholdConfig.Read = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read request for the high cut-off parameters targets only the
                        // selected pack.
                        SendPack sendPack = link.GetHighBatteryCutOffParameters(currentBms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            highSOCThresholdConfig.Write = new RelayCommand(() =>
            {
                BMS currentBms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (currentBms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The write sends the high cut-off parameters built from the whole BMS.
                        SendPack sendPack = link.SetHighBatteryCutOffParameters(currentBms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });
            socPack.Configs.Add(highSOCThresholdConfig);
            systemConfigs.Add(socPack);
            // The caller receives the complete collection. No command has run at this point; each
            // one sends only when triggered and only while the BMS is connected.
            return systemConfigs;
        }
        #endregion
    }
}
