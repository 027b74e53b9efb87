/*
 * Builds the protocol's system-settings model: an ordered ObservableCollection of twelve
 * SystemSettingPack groups, each holding SystemConfig entries with display flags and RelayCommands
 * for calibrate, reset, read or write. Titles and most labels are looked up in ResourceManager by
 * resource key. Every command resolves the BMS, ConfigManager, TaskManager and the
 * CommunicationLink named by ConfigManager.SelectedProtocalName when it runs. It does nothing
 * unless the BMS reports IsConnect; otherwise a pool task calls StopPolling(true), builds a
 * SendPack, enqueues it with Transfer_Enqueue and calls ContinuePolling(true). Several commands
 * read entries by group and entry position, so the order of the Add calls is part of their
 * behaviour.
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
    /// <summary>
    /// 485接口
    /// </summary>
    public partial class HS_PACE_RS485_BP_DORDAREL_V01:RS485Protocal
    {
        /// <summary>
        /// 创建一个自动化测试的集合
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Groups are appended in a fixed order: voltage 0, current 1, cell count 2, start-up
            // current 3, intermittent charge 4, capacity 5, cycle 6, product info 7, IP 8, board
            // interval 9, satellites 10, mileage 11. Commands further down index into SystemCfgs
            // by these positions, so inserting, removing or reordering a group shifts every later
            // index they rely on.
            ObservableCollection<SystemSettingPack> SystemCfgs = new ObservableCollection<SystemSettingPack>();
            //电压
            SystemSettingPack TempSystemSettingPack1 = new SystemSettingPack(BMSInstance);
            // The key passed to GetStringResourceByKey is produced with nameof, so it is the
            // ResourceStringKeys member name as a string. Renaming that member renames the key the
            // lookup uses.
            TempSystemSettingPack1.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_Voltage));
            SystemConfig TempSystemConfig1;
            // The voltage and current entries start with the double literal 0.0, while the entries
            // from the cell-count group onward pass the integer 0. Each group and entry receives
            // BMSInstance at construction.
            TempSystemConfig1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_BaseVoltage)), 0.0, BMSInstance);
            TempSystemConfig1.IsTextBox = true;
            TempSystemConfig1.CanCalibration = true;
            // The same command shape is repeated for every action in this method. Only the builder
            // called on the CommunicationLink differs between them. The trailing false is
            // MvvmLight's keepTargetAlive argument, so the command keeps its action through a weak
            // reference rather than a strong one.
            TempSystemConfig1.Calibration = new RelayCommand(() =>
            {
                // Services are resolved each time the command executes, not when the collection is
                // built. The BMS used here therefore comes from the SimpleIoc container at click
                // time, not from the BMSInstance passed to the constructors above.
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                // The CommunicationLink is fetched by the key held in
                // ConfigManager.SelectedProtocalName at execution time. If the selected protocol
                // changes after this collection was built, the command uses the link registered
                // under the new name.
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>( ConfigManager.SelectedProtocalName );

                // When the BMS is not connected, the command returns without creating a task,
                // sending anything or reporting anything to the user.
                if (TempBMS.IsConnect == true)
                {
                    // The work runs on a thread-pool task so the command returns at once. The
                    // returned Task is discarded, so the command never awaits it or observes any
                    // exception it throws.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is stopped before the frame is built and enqueued, and resumed
                        // afterwards. If the builder or Transfer_Enqueue throws, the lines after
                        // it do not run, including ContinuePolling.
                        TaskManager.StopPolling(true);
                        // Write and calibration builders receive the whole BMS object. The read
                        // builders further down receive only its SelectPack.
                        SendPack ReferenceVoltageCalibrationPack = TempCommunication.CalibrationReferenceVoltage(TempBMS);
                        TaskManager.Transfer_Enqueue(ReferenceVoltageCalibrationPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack1.Configs.Add(TempSystemConfig1);

            // Total-voltage calibration uses the same flow as base voltage. The only difference is
            // that it calls CalibrationTotalVoltage instead of CalibrationReferenceVoltage.
            SystemConfig TempSystemConfig2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_TotalVoltage)), 0.0, BMSInstance);
            TempSystemConfig2.IsTextBox = true;
            TempSystemConfig2.CanCalibration = true;
            TempSystemConfig2.Calibration = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack ReferenceVoltageCalibrationPack = TempCommunication.CalibrationTotalVoltage(TempBMS);
                        TaskManager.Transfer_Enqueue(ReferenceVoltageCalibrationPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack1.Configs.Add(TempSystemConfig2);
            // The voltage group is added at index 0 of SystemCfgs and holds base voltage at entry
            // 0 and total voltage at entry 1.
            SystemCfgs.Add(TempSystemSettingPack1);
            //电流
            SystemSettingPack TempSystemSettingPack2 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack2.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_Current));
            // Charge current is entry 0 of the current group at index 1. Its Reset command writes
            // to SystemCfgs[1].Configs[0], which relies on this position.
            SystemConfig TempSystemConfig3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_ChargeCurrent)), 0.0, BMSInstance);
            TempSystemConfig3.CanCalibration = true;
            TempSystemConfig3.IsTextBox = true;
            TempSystemConfig3.Calibration = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack ChargingCurrentCalibrationPack = TempCommunication.CalibrationChargingCurrent(TempBMS);
                        TaskManager.Transfer_Enqueue(ChargingCurrentCalibrationPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemConfig3.CanReset = true;
            // Reset sends no separate frame type. It overwrites the set value with zero and then
            // sends the same CalibrationChargingCurrent frame that Calibration sends. For example,
            // if the user had entered 12.5, pressing Reset replaces it with 0 and calibrates with
            // 0.
            TempSystemConfig3.Reset = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        // The value is changed through the BMS's SystemCfgs by index, not through
                        // TempSystemConfig3 directly. Index [1].Configs[0] matches this entry's
                        // position in the collection built here, second group and first entry. The
                        // zeroing has to happen before the builder call below so that the builder
                        // reads 0.
                        TempBMS.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack ChargingCurrentCalibrationPack = TempCommunication.CalibrationChargingCurrent(TempBMS);
                        TaskManager.Transfer_Enqueue(ChargingCurrentCalibrationPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack2.Configs.Add(TempSystemConfig3);

            // Zero-current calibration is entry 1 of the current group. It offers Calibration only
            // and has no Reset command.
            SystemConfig TempSystemConfig4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_ZeroCurrent)), 0.0, BMSInstance);
            TempSystemConfig4.IsTextBox = true;
            TempSystemConfig4.CanCalibration = true;
            TempSystemConfig4.Calibration = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack ZeroCalibrationPack = TempCommunication.CurrentZeroCalibration(TempBMS);
                        TaskManager.Transfer_Enqueue(ZeroCalibrationPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack2.Configs.Add(TempSystemConfig4);


            // Discharge current is entry 2 of the current group because the zero-current entry was
            // added before it. Adding another entry ahead of it would change the index its Reset
            // command uses.
            SystemConfig TempSystemConfig5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_DisChargeCurrent)), 0.0, BMSInstance);
            TempSystemConfig5.CanCalibration = true;
            TempSystemConfig5.IsTextBox = true;
            TempSystemConfig5.Calibration = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>( ConfigManager.SelectedProtocalName );

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack DisChargeCalibrationPack = TempCommunication.CalibrationDisChargingCurrent(TempBMS);
                        TaskManager.Transfer_Enqueue(DisChargeCalibrationPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemConfig5.CanReset = true;
            TempSystemConfig5.Reset = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>( ConfigManager.SelectedProtocalName );

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        // Index [1].Configs[2] matches the discharge-current entry: group 1, after
                        // charge current (0) and zero current (1). The value is set to 0 before
                        // CalibrationDisChargingCurrent builds the frame, mirroring the
                        // charge-current reset.
                        TempBMS.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack ChargingCurrentCalibrationPack = TempCommunication.CalibrationDisChargingCurrent(TempBMS);
                        TaskManager.Transfer_Enqueue(ChargingCurrentCalibrationPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack2.Configs.Add(TempSystemConfig5);
            SystemCfgs.Add(TempSystemSettingPack2);
            //BMS串数设置
            SystemSettingPack TempSystemSettingPack3 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack3.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_BMS_NUM_Setting));
            // The cell-count entry is write-only. It has no Read command, so its value is only
            // sent to the device, never requested from it.
            SystemConfig TempSystemConfig6 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_Battery_NUM_Setting)), 0, BMSInstance);
            TempSystemConfig6.IsTextBox = true;
            TempSystemConfig6.CanWrite = true;
            TempSystemConfig6.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetNumberOfBatteryPack = TempCommunication.SetNumberOfBattery(TempBMS);
                        TaskManager.Transfer_Enqueue(SetNumberOfBatteryPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack3.Configs.Add(TempSystemConfig6);
            SystemCfgs.Add(TempSystemSettingPack3);

            //启动电流限流设置
            SystemSettingPack TempSystemSettingPack4 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack4.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_StartUpCurrentSetting));
            // Start-up current is entry 0 of group 3 and carries both Write and Read commands.
            SystemConfig TempSystemConfig7 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_StartUpCurrent)), 0, BMSInstance);
            TempSystemConfig7.SetItemSource(1, 1, 230);
            TempSystemConfig7.CanWrite = true;
            TempSystemConfig7.IsTextBox = true;
            TempSystemConfig7.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetCurrentLimitParametersPack = TempCommunication.SetCurrentLimitParameters(TempBMS);
                        TaskManager.Transfer_Enqueue(SetCurrentLimitParametersPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            // This entry also carries a Read command. Unlike the writes, the read builder is
            // passed only TempBMS.SelectPack rather than the whole BMS.
            TempSystemConfig7.CanRead = true;
            TempSystemConfig7.Read = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetCurrentLimitParametersPack = TempCommunication.ReadCurrentLimitParameters(TempBMS.SelectPack);
                        TaskManager.Transfer_Enqueue(SetCurrentLimitParametersPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack4.Configs.Add(TempSystemConfig7);

            // Limit gear is shown as a checkbox and is entry 1 of group 3. Its Write command reads
            // BValue from SystemCfgs[3].Configs[1], which is this entry's position.
            SystemConfig TempSystemConfig8 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_LimitGear)), 0, BMSInstance);
            TempSystemConfig8.SetItemSource(5, 1, 100);
            TempSystemConfig8.IsCheckBox = true;
            TempSystemConfig8.CanWrite = true;
            TempSystemConfig8.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        // The checkbox state selects the control category. When BValue is true the
                        // frame is built for ControlCategory.StartLamp, and when it is false or
                        // any other value it is built for ControlCategory.EndLamp. The frame
                        // targets TempBMS.SelectPack.
                        SendPack CtrlPack = TempCommunication.ControlCommand((TempBMS.SystemCfgs[3].Configs[1].BValue== true ? ControlCategory.StartLamp : ControlCategory.EndLamp), TempBMS.SelectPack);
                        TaskManager.Transfer_Enqueue(CtrlPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack4.Configs.Add(TempSystemConfig8);
            SystemCfgs.Add(TempSystemSettingPack4);
            //间歇均衡设置
            SystemSettingPack TempSystemSettingPack5 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack5.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_IntermitentChargeSetting));
            // The intermittent-charge entry sets an item source and a Write command, but sets
            // neither IsTextBox nor IsCheckBox, unlike the other entries in this method.
            SystemConfig TempSystemConfig9 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_IntermitentChargeLimit)), 0, BMSInstance);
            TempSystemConfig9.SetItemSource(75, 1, 96);
            TempSystemConfig9.CanWrite = true;
            TempSystemConfig9.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetCapacityReleasePacentagePack = TempCommunication.SetCapacityReleasePercentage(TempBMS);
                        TaskManager.Transfer_Enqueue(SetCapacityReleasePacentagePack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);

            TempSystemSettingPack5.Configs.Add(TempSystemConfig9);
            SystemCfgs.Add(TempSystemSettingPack5);
            //Pack电量
            SystemSettingPack TempSystemSettingPack6 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack6.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_Electricity));
            // Remaining, full and design capacity entries carry no commands of their own. They are
            // read and written together through the group-level Read and Write set on
            // TempSystemSettingPack6 below.
            SystemConfig TempSystemConfig10 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_RemainingCapacity)), 0, BMSInstance);
            TempSystemConfig10.IsTextBox = true;
            TempSystemSettingPack6.Configs.Add(TempSystemConfig10);

            SystemConfig TempSystemConfig11 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_FullyCapacity)), 0, BMSInstance);
            TempSystemConfig11.IsTextBox = true;
            TempSystemSettingPack6.Configs.Add(TempSystemConfig11);

            SystemConfig TempSystemConfig12 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_DesignCapacity)), 0, BMSInstance);
            TempSystemConfig12.IsTextBox = true;
            TempSystemSettingPack6.Configs.Add(TempSystemConfig12);

            // HasRead and HasWrite are set together with group-level Read and Write commands. This
            // group, the IP group and the board-interval group are the only ones that use
            // group-level commands.
            TempSystemSettingPack6.HasRead = true;
            TempSystemSettingPack6.HasWrite = true;
            TempSystemSettingPack6.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        // The group write hands the whole BMS to SetPACKCapacityInfo. The group
                        // read below passes only TempBMS.SelectPack to GetPACKCapacityInfo.
                        SendPack SetPACKCapacityInfoPack = TempCommunication.SetPACKCapacityInfo(TempBMS);
                        TaskManager.Transfer_Enqueue(SetPACKCapacityInfoPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack6.Read = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack GetPACKCapacityInfoPack = TempCommunication.GetPACKCapacityInfo(TempBMS.SelectPack);
                        TaskManager.Transfer_Enqueue(GetPACKCapacityInfoPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);

            SystemCfgs.Add(TempSystemSettingPack6);
            //循环
            SystemSettingPack TempSystemSettingPack7 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack7.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_Circle));
            SystemConfig TempSystemConfig13 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_CircleTimes)), 0, BMSInstance);
            // Cycle count is entry 0 of group 6. Its Write command checks the entered value by
            // that position before sending.
            TempSystemConfig13.SetItemSource(0, 1, 65535);
            TempSystemConfig13.IsTextBox = true;
            TempSystemConfig13.CanWrite = true;
            TempSystemConfig13.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));

                // The range check runs before any other service is resolved or the connection is
                // checked. Values from 0 to 65534 pass: for example, 300 is sent, while 65535 or
                // -1 fall through silently with nothing sent and polling untouched.
                if (TempBMS.SystemCfgs[6].Configs[0].SetValue < 65535 && TempBMS.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                    if (TempBMS.IsConnect == true)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            TaskManager.StopPolling(true);
                            // Only the frame builder sits inside the range check. The value the
                            // builder uses is taken from the BMS passed to it.
                            SendPack SetBMSCyclePack = TempCommunication.SetNumberOfCharges(TempBMS);
                            TaskManager.Transfer_Enqueue(SetBMSCyclePack);
                            TaskManager.ContinuePolling(true);
                        });
                    }
                }

            }, false);

            TempSystemSettingPack7.Configs.Add(TempSystemConfig13);
            SystemCfgs.Add(TempSystemSettingPack7);
            //产品信息
            SystemSettingPack TempSystemSettingPack8 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack8.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_ProductInfo));
            SystemConfig TempSystemConfig14 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_BMS_ProductInfo)), 0, BMSInstance);
            // Both product-information entries set IsText along with IsTextBox, as do the IP
            // address and port entries. Each one has its own Write command.
            TempSystemConfig14.IsText = true;
            TempSystemConfig14.IsTextBox = true;
            TempSystemConfig14.CanWrite = true;
            TempSystemConfig14.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetBMSPack = TempCommunication.SetBMSProductInformation(TempBMS);
                        TaskManager.Transfer_Enqueue(SetBMSPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack8.Configs.Add(TempSystemConfig14);

            // The second product-information entry writes through SetPACKProductInformation, while
            // the first one uses SetBMSProductInformation.
            SystemConfig TempSystemConfig15 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SysConfig_PACE_ProductInfo)), 0, BMSInstance);
            TempSystemConfig15.IsText = true;
            TempSystemConfig15.IsTextBox = true;
            TempSystemConfig15.CanWrite = true;
            TempSystemConfig15.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetPackPack = TempCommunication.SetPACKProductInformation(TempBMS);
                        TaskManager.Transfer_Enqueue(SetPackPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack8.Configs.Add(TempSystemConfig15);

            SystemCfgs.Add(TempSystemSettingPack8);
            //IP参数
            SystemSettingPack TempSystemSettingPack12 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack12.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.IPPara));
            // The IP group's checkbox, address and port entries have no commands of their own. All
            // three are covered by the group-level Write and Read set on TempSystemSettingPack12.
            SystemConfig TempSystemConfig33 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.CommOrUpdate)), 0, BMSInstance);
            TempSystemConfig33.SetItemSource(5, 1, 100);
            TempSystemConfig33.IsCheckBox = true;

            SystemConfig TempSystemConfig34 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.IPAddr)), 0, BMSInstance);
            TempSystemConfig34.IsTextBox = true;
            TempSystemConfig34.IsText = true;

            SystemConfig TempSystemConfig35 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.Port)), 0, BMSInstance);
            TempSystemConfig35.IsTextBox = true;
            TempSystemConfig35.IsText = true;

            TempSystemSettingPack12.Configs.Add(TempSystemConfig33);
            TempSystemSettingPack12.Configs.Add(TempSystemConfig34);
            TempSystemSettingPack12.Configs.Add(TempSystemConfig35);
            TempSystemSettingPack12.HasRead = true;
            TempSystemSettingPack12.HasWrite = true;
            // The group write sends SetIPParameter built from the whole BMS. The read below asks
            // for GetIPParameter with only the selected pack.
            TempSystemSettingPack12.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetIPParameterPack = TempCommunication.SetIPParameter(TempBMS);
                        TaskManager.Transfer_Enqueue(SetIPParameterPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack12.Read = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack GetIPParameterPack = TempCommunication.GetIPParameter(TempBMS.SelectPack);
                        TaskManager.Transfer_Enqueue(GetIPParameterPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            SystemCfgs.Add(TempSystemSettingPack12);
            //板子采样间隔
            SystemSettingPack TempSystemSettingPack13 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack13.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SendIntervalOfBoard));
            // These three labels are literal strings passed straight to the constructor rather
            // than looked up in ResourceManager, so they show the same text in every language.
            SystemConfig TempSystemConfig36 = new SystemConfig("Sport_HZ", 0, BMSInstance);
            TempSystemConfig36.IsTextBox = true;

            SystemConfig TempSystemConfig37 = new SystemConfig("Static_HZ", 0, BMSInstance);
            TempSystemConfig37.IsTextBox = true;

            SystemConfig TempSystemConfig38 = new SystemConfig("Idle_HZ", 0, BMSInstance);
            TempSystemConfig38.IsTextBox = true;

            TempSystemSettingPack13.Configs.Add(TempSystemConfig36);
            TempSystemSettingPack13.Configs.Add(TempSystemConfig37);
            TempSystemSettingPack13.Configs.Add(TempSystemConfig38);
            TempSystemSettingPack13.HasRead = true;
            TempSystemSettingPack13.HasWrite = true;
            // The board-interval group uses group-level commands like the capacity and IP groups.
            // SetSendIntervalOfBoard gets the BMS, while GetSendIntervalOfBoard gets SelectPack.
            TempSystemSettingPack13.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack SetIpParamPack = TempCommunication.SetSendIntervalOfBoard(TempBMS);
                        TaskManager.Transfer_Enqueue(SetIpParamPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemSettingPack13.Read = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack GetIpParamPack = TempCommunication.GetSendIntervalOfBoard(TempBMS.SelectPack);
                        TaskManager.Transfer_Enqueue(GetIpParamPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            SystemCfgs.Add(TempSystemSettingPack13);
            //板子卫星数量
            SystemSettingPack TempSystemSettingPack141 = new SystemSettingPack(BMSInstance);
            // The group title and its single entry share the SatelliteNumOfBoard key. The entry is
            // read-only: CanRead and Read are set, with no Write.
            TempSystemSettingPack141.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SatelliteNumOfBoard));

            SystemConfig TempSystemConfig361 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.SatelliteNumOfBoard)), 0, BMSInstance);
            TempSystemConfig361.IsTextBox = true;
            TempSystemConfig361.CanRead = true;
            TempSystemConfig361.Read = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack GetIpParamPack = TempCommunication.GetSatelliteNumOfBoard(TempBMS.SelectPack);
                        TaskManager.Transfer_Enqueue(GetIpParamPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);


            TempSystemSettingPack141.Configs.Add(TempSystemConfig361);

            SystemCfgs.Add(TempSystemSettingPack141);

            //里程
            SystemSettingPack TempSystemSettingPack00 = new SystemSettingPack(BMSInstance);
            TempSystemSettingPack00.Title = ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.Mileage));

            // The mileage entry has both Read, built from SelectPack via GetMileage, and Write,
            // built from the whole BMS via SetMileage.
            SystemConfig TempSystemConfig3600 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey(nameof(ResourceStringKeys.Mileage)), 0, BMSInstance);
            TempSystemConfig3600.IsTextBox = true;
            TempSystemConfig3600.CanRead = true;
            TempSystemConfig3600.Read = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack GetIpParamPack = TempCommunication.GetMileage(TempBMS.SelectPack);
                        TaskManager.Transfer_Enqueue(GetIpParamPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);
            TempSystemConfig3600.CanWrite = true;
            TempSystemConfig3600.Write = new RelayCommand(() =>
            {
                BMS TempBMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager ConfigManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink TempCommunication = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigManager.SelectedProtocalName);

                if (TempBMS.IsConnect == true)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling(true);
                        SendPack GetIpParamPack = TempCommunication.SetMileage(TempBMS);
                        TaskManager.Transfer_Enqueue(GetIpParamPack);
                        TaskManager.ContinuePolling(true);
                    });
                }
            }, false);

            TempSystemSettingPack00.Configs.Add(TempSystemConfig3600);

            SystemCfgs.Add(TempSystemSettingPack00);
            // The collection holds twelve groups, in the order of the SystemCfgs.Add calls above.
            // A new collection with new commands is built on every call to this method.
            return SystemCfgs;
        }
    }
}
