/*
 * Builds the settings screen model for this protocol: an ordered list of titled setting groups,
 * each holding entries with input flags and commands. Every read, write, calibration or reset
 * command follows the same steps when executed. It resolves the shared BMS, ConfigManager and
 * TaskManager from the container, plus the CommunicationLink registered under the selected
 * protocol name. If the BMS is connected, it starts a background task that stops polling, builds
 * one pack through the link, enqueues it and resumes polling. Several commands find their own
 * entry by position in bms.SystemCfgs, so the order of groups and entries here is part of the
 * contract.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V1051 : RS485Protocal
    {
        /// <summary>
        /// Returns a new collection on every call, with fourteen groups added in a fixed order:
        /// voltage, current, battery count, current limit, intermittent charge, capacity, cycle
        /// count, product info, IP, send interval, satellites, mileage, cloud key and small current
        /// calibration. Titles and most entry labels come from ResourceManager.Current lookups made
        /// at build time. Commands created here do nothing until they are executed. The lambdas
        /// capture none of the local groups; the only local state they touch is what they resolve
        /// from the container when they run.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Insertion order into ret is what later index lookups such as SystemCfgs[1], [3] and
            // [6] depend on. Inserting or removing a group ahead of those positions shifts them.
            ObservableCollection<SystemSettingPack> ret = new ObservableCollection<SystemSettingPack>();

            var settingBase = new SystemSettingPack(BMSInstance);
            // The voltage group is added at position 0 and holds two calibration-only entries. It
            // has no read or write command at either group or entry level.
            settingBase.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            //电压
            var cfgs1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            // Flags and commands are set in pairs: IsTextBox marks a text input entry, and
            // CanCalibration goes with the Calibration command assigned next. Each entry is
            // created with 0 as its second constructor argument.
            cfgs1.IsTextBox = true;
            cfgs1.CanCalibration = true;
            // This command shows the pattern every command below repeats. Nothing is resolved when
            // the command is created; all lookups happen each time it executes.
            cfgs1.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // The BMS used here comes from the SimpleIoc default container, not from the
                // BMSInstance field passed to the constructors above. The link methods and the
                // connection check therefore act on whatever instance the container holds when the
                // command runs.
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is looked up by ConfigManager.SelectedProtocalName at execution time.
                // If the selected protocol changes after this list is built, a later click uses
                // the link registered under the new name.
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                // When the BMS is not connected the command returns without queuing anything and
                // without any feedback. This check happens on the calling thread, before the task
                // starts.
                if (bms.IsConnect)
                {
                    // The rest runs on a thread-pool task that is neither awaited nor stored, so
                    // the command returns at once. Nothing waits for the pack to be queued.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        // The steps run in a fixed order: stop polling, build the pack, enqueue
                        // it, resume polling. The pack is both built and queued while polling is
                        // stopped.
                        taskManager.StopPolling(true);
                        // The whole BMS object is passed here, as with the other write and
                        // calibration commands. The read commands below pass only bms.SelectPack.
                        var pack = link.CalibrationReferenceVoltage(bms);
                        // The pack is only queued on the TaskManager here; it is not sent directly
                        // from this task.
                        taskManager.Transfer_Enqueue(pack);
                        // Polling resumes right after the enqueue, with the same true argument
                        // that was given to StopPolling.
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The order in which entries are added to a group fixes their position in Configs.
            // Reset and write commands index into that position.
            settingBase.Configs.Add(cfgs1);
            // The second voltage entry sits at Configs[1] of group 0. It follows the same
            // calibration pattern and differs only in the link method it calls.
            var cfgs2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            cfgs2.IsTextBox = true;
            cfgs2.CanCalibration = true;
            cfgs2.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Builds the total voltage calibration pack instead of the reference
                        // voltage one used by the first entry.
                        var pack = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingBase.Configs.Add(cfgs2);
            // The voltage group becomes ret[0].
            ret.Add(settingBase);

            //电流
            var settingCurrent = new SystemSettingPack(BMSInstance);
            // The current group is added at position 1. Its entries are charge current at
            // Configs[0], zero current at Configs[1] and discharge current at Configs[2]. The
            // reset commands below depend on that layout.
            settingCurrent.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            var currentCfgs1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            currentCfgs1.CanCalibration = true;
            currentCfgs1.IsTextBox = true;
            // Charge current calibration follows the shared pattern and calls
            // CalibrationChargingCurrent with the whole BMS.
            currentCfgs1.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // CanReset is paired with the Reset command assigned next. Only the charge and
            // discharge entries have a reset; the zero current entry does not.
            currentCfgs1.CanReset = true;
            // Reset reuses the calibration request. It first zeroes this entry's SetValue on the
            // container BMS and then builds the same charging current calibration pack.
            currentCfgs1.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs[1].Configs[0] is the charge current entry only as long as the
                        // container BMS's SystemCfgs follows this list's order. Example: if the
                        // entry's SetValue is 12, reset sets it to 0 and then builds the same pack
                        // Calibration would build. The assignment runs on the background task
                        // after polling has stopped.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        // The link method is the same one the Calibration command calls. The only
                        // difference from a calibration is the SetValue written just above.
                        var pack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingCurrent.Configs.Add(currentCfgs1);

            // The zero current entry sits at Configs[1] of the current group. It has calibration
            // only and no reset.
            var currentCfgs2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            currentCfgs2.IsTextBox = true;
            currentCfgs2.CanCalibration = true;
            currentCfgs2.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Calls CurrentZeroCalibration. No value on the BMS is changed beforehand.
                        var pack = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingCurrent.Configs.Add(currentCfgs2);

            // The discharge current entry is added third, so it sits at Configs[2] of the current
            // group.
            var currentCfgs3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            currentCfgs3.CanCalibration = true;
            currentCfgs3.IsTextBox = true;
            currentCfgs3.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Builds the discharging current calibration pack from the whole BMS.
                        var pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Discharge current also gets a reset, built the same way as the charge current reset.
            currentCfgs3.CanReset = true;
            currentCfgs3.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Configs[2] must stay the discharge entry. If an entry were inserted
                        // before it in the current group, this reset would zero a different
                        // entry's SetValue but still send a discharging current calibration.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        // The same method as the Calibration command above, now sent after
                        // SetValue was set to 0.
                        var pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingCurrent.Configs.Add(currentCfgs3);
            // The current group becomes ret[1].
            ret.Add(settingCurrent);

            //电池
            var settingBattery = new SystemSettingPack(BMSInstance);
            // The battery count group is added at position 2. It has one entry with a write
            // command and no read command.
            settingBattery.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            var batteryCfgs1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            batteryCfgs1.IsTextBox = true;
            // CanWrite goes with the Write command assigned next. This entry has no CanRead.
            batteryCfgs1.CanWrite = true;
            batteryCfgs1.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetNumberOfBattery takes the whole BMS, like the other write commands.
                        var pack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingBattery.Configs.Add(batteryCfgs1);
            // The battery count group becomes ret[2].
            ret.Add(settingBattery);

            //限流参数
            var settingLimitCur = new SystemSettingPack(BMSInstance);
            // The current limit group is added at position 3. It holds a text entry with read and
            // write at Configs[0] and a checkbox entry at Configs[1].
            settingLimitCur.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            var limitCurcfgs = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            limitCurcfgs.SetItemSource(1, 1, 230);
            limitCurcfgs.CanWrite = true;
            limitCurcfgs.IsTextBox = true;
            // Writes through SetCurrentLimitParameters using the whole BMS.
            limitCurcfgs.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // CanRead goes with the Read command assigned next. This entry has both CanWrite and
            // CanRead.
            limitCurcfgs.CanRead = true;
            limitCurcfgs.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read request is built for bms.SelectPack only, read when the task
                        // runs, not for the BMS as a whole.
                        var pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingLimitCur.Configs.Add(limitCurcfgs);

            // The limit gear entry becomes Configs[1] of group 3, which is the position the write
            // command below reads from.
            var limitCurcfgs3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            limitCurcfgs3.SetItemSource(5, 1, 100);
            // As a checkbox entry, its state is what the write command reads through BValue.
            limitCurcfgs3.IsCheckBox = true;
            limitCurcfgs3.CanWrite = true;
            limitCurcfgs3.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SystemCfgs[3].Configs[1] resolves to this checkbox entry given the list
                        // order. When BValue is true the control command is Command_8; when it is
                        // false it is Command_9. Either way the command targets bms.SelectPack.
                        // Example: if the box is checked, the pack is ControlCommand(Command_8,
                        // SelectPack).
                        var pack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.Command_8 : ControlCategory.Command_9, bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingLimitCur.Configs.Add(limitCurcfgs3);
            // The current limit group becomes ret[3].
            ret.Add(settingLimitCur);

            //间断充电
            var settingIntermittentCharge = new SystemSettingPack(BMSInstance);
            // The intermittent charge group is added at position 4. Its single entry has a write
            // command but, unlike most writable entries here, no IsTextBox flag.
            settingIntermittentCharge.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            var intermittentChargeLimitcfgs = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            intermittentChargeLimitcfgs.SetItemSource(75, 1, 96);
            intermittentChargeLimitcfgs.CanWrite = true;
            intermittentChargeLimitcfgs.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes through SetCapacityReleasePercentage using the whole BMS.
                        var pack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingIntermittentCharge.Configs.Add(intermittentChargeLimitcfgs);
            // The intermittent charge group becomes ret[4].
            ret.Add(settingIntermittentCharge);

            //电量
            var settingCapacity = new SystemSettingPack(BMSInstance);
            // The capacity group is added at position 5. Its three text entries (remaining, full,
            // design) have no commands of their own; reading and writing are done for the whole
            // group.
            settingCapacity.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            var capacitycfgs = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            capacitycfgs.IsTextBox = true;
            settingCapacity.Configs.Add(capacitycfgs);

            var capacitycfgs2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            capacitycfgs2.IsTextBox = true;
            settingCapacity.Configs.Add(capacitycfgs2);

            var capacitycfgs3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            capacitycfgs3.IsTextBox = true;
            settingCapacity.Configs.Add(capacitycfgs3);
            // HasRead and HasWrite enable the group-level Read and Write commands set below. One
            // command covers all three entries at once.
            settingCapacity.HasRead = true;
            settingCapacity.HasWrite = true;
            settingCapacity.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // One write sends the capacity information for the whole group through
                        // SetPACKCapacityInfo.
                        var pack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingCapacity.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // One read requests the capacity information for bms.SelectPack.
                        var pack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The capacity group becomes ret[5].
            ret.Add(settingCapacity);

            //循环次数
            var settingLoopTimes = new SystemSettingPack(BMSInstance);
            // The cycle count group is added at position 6. Its write command checks the value
            // range before doing anything else.
            settingLoopTimes.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            var loopTimescfgs = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            loopTimescfgs.SetItemSource(0, 1, 65535);
            loopTimescfgs.IsTextBox = true;
            loopTimescfgs.CanWrite = true;
            loopTimescfgs.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                // SystemCfgs[6].Configs[0] is this cycle count entry given the list order. Only
                // values from 0 to 65534 pass this check. Example: 65534 is sent, while 65535 or
                // -1 leave the command doing nothing. The container is queried only after the
                // check passes.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                    // Both conditions must hold before anything is queued: the value must be in
                    // range and the BMS must be connected.
                    if (bms.IsConnect)
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // Writes through SetNumberOfCharges using the whole BMS.
                            var pack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }

                }
            });
            settingLoopTimes.Configs.Add(loopTimescfgs);
            // The cycle count group becomes ret[6].
            ret.Add(settingLoopTimes);

            //生产信息
            var settingProInfo = new SystemSettingPack(BMSInstance);
            // The product info group is added at position 7. It has one writable text entry and no
            // read command.
            settingProInfo.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            var proInfoCfgs = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            // IsText is set together with IsTextBox on the text-valued entries: product info, IP
            // address, port, cloud key and cloud password.
            proInfoCfgs.IsText = true;
            proInfoCfgs.IsTextBox = true;
            proInfoCfgs.CanWrite = true;
            proInfoCfgs.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes through SetPACKProductInformation using the whole BMS.
                        var pack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingProInfo.Configs.Add(proInfoCfgs);
            // The product info group becomes ret[7].
            ret.Add(settingProInfo);
            //IP参数

            var settingIP = new SystemSettingPack(BMSInstance);
            // The IP group is added at position 8. It has three entries (a mode checkbox, the
            // address and the port) and is read and written as a group.
            settingIP.Title = ResourceManager.Current.GetStringResourceByKey("IPPara");
            var comOrUpdateCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CommOrUpdate"), 0, BMSInstance);
            // This entry is set up the same way as the limit gear checkbox, with SetItemSource(5,
            // 1, 100) followed by IsCheckBox.
            comOrUpdateCfg.SetItemSource(5, 1, 100);
            comOrUpdateCfg.IsCheckBox = true;
            var ipCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("IPAddr"), 0, BMSInstance);
            ipCfg.IsTextBox = true;
            ipCfg.IsText = true;
            var portCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Port"), 0, BMSInstance);
            portCfg.IsTextBox = true;
            portCfg.IsText = true;
            // The entries are added in the order checkbox, address, port, which fixes their
            // Configs positions 0, 1 and 2.
            settingIP.Configs.Add(comOrUpdateCfg);
            settingIP.Configs.Add(ipCfg);
            settingIP.Configs.Add(portCfg);
            settingIP.HasRead = true;
            settingIP.HasWrite = true;
            settingIP.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes the IP parameters through SetIPParameter using the whole BMS.
                        var pack = link.SetIPParameter(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            settingIP.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reads the IP parameters for bms.SelectPack.
                        var pack = link.GetIPParameter(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The IP group becomes ret[8].
            ret.Add(settingIP);

            //采样频率
            var hzSetting = new SystemSettingPack(BMSInstance);
            // The send interval group is added at position 9. It has three text entries and is
            // read and written as a group.
            hzSetting.Title = ResourceManager.Current.GetStringResourceByKey("SendIntervalOfBoard");
            // These three entry labels are passed as literal strings; unlike the other entries
            // they are not looked up through ResourceManager.
            var cfg1 = new SystemConfig("Sport_HZ", 0, BMSInstance);
            cfg1.IsTextBox = true;
            var cfg2 = new SystemConfig("Static_HZ", 0, BMSInstance);
            cfg2.IsTextBox = true;
            var cfg3 = new SystemConfig("Idle_HZ", 0, BMSInstance);
            cfg3.IsTextBox = true;
            hzSetting.Configs.Add(cfg1);
            hzSetting.Configs.Add(cfg2);
            hzSetting.Configs.Add(cfg3);
            hzSetting.HasRead = true;
            hzSetting.HasWrite = true;
            hzSetting.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // One write sends all three interval values through
                        // SetSendIntervalOfBoard.
                        var pack = link.SetSendIntervalOfBoard(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            hzSetting.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // One read requests the intervals for bms.SelectPack.
                        var pack = link.GetSendIntervalOfBoard(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The send interval group becomes ret[9].
            ret.Add(hzSetting);

            //卫星数量
            var bdSetting = new SystemSettingPack(BMSInstance);
            // The satellite group is added at position 10. Its title and its single entry use the
            // same resource key, and the entry can only be read.
            bdSetting.Title = ResourceManager.Current.GetStringResourceByKey("SatelliteNumOfBoard");
            var bdCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SatelliteNumOfBoard"), 0, BMSInstance);
            bdCfg.IsTextBox = true;
            bdCfg.CanRead = true;
            bdCfg.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reads the satellite count for bms.SelectPack. This entry has no write
                        // command.
                        var pack = link.GetSatelliteNumOfBoard(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            bdSetting.Configs.Add(bdCfg);
            // The satellite group becomes ret[10].
            ret.Add(bdSetting);

            //里程
            var milSetting = new SystemSettingPack(BMSInstance);
            // The mileage group is added at position 11. Its single entry has both read and write
            // commands at entry level, with the same resource key used for title and label.
            milSetting.Title = ResourceManager.Current.GetStringResourceByKey("Mileage");
            var milCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Mileage"), 0, BMSInstance);
            milCfg.IsTextBox = true;
            milCfg.CanRead = true;
            milCfg.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read targets bms.SelectPack.
                        var pack = link.GetMileage(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            milCfg.CanWrite = true;
            milCfg.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The write passes the whole BMS, matching the other writes.
                        var pack = link.SetMileage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            milSetting.Configs.Add(milCfg);
            // The mileage group becomes ret[11].
            ret.Add(milSetting);

            //云KEY密码设置
            var ckSetting = new SystemSettingPack(BMSInstance);
            // The cloud key group is added at position 12. Its two text entries, key and password,
            // are read and written as a group.
            ckSetting.Title = ResourceManager.Current.GetStringResourceByKey("CloudKeyPassword");
            var ckCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CloudKey"), 0, BMSInstance);
            ckCfg.IsTextBox = true;
            ckCfg.IsText = true;
            var cfCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CloudPassword"), 0, BMSInstance);
            cfCfg.IsTextBox = true;
            cfCfg.IsText = true;
            ckSetting.Configs.Add(ckCfg);
            ckSetting.Configs.Add(cfCfg);
            ckSetting.HasRead = true;
            ckSetting.HasWrite = true;
            ckSetting.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes through SetCloudKey using the whole BMS.
                        var pack = link.SetCloudKey(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ckSetting.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A single read pack is built here and then queued twice below.
                        var pack = link.GetCloudKey(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        // The same pack object is queued again after a 1500 ms pause. Polling
                        // stays stopped for the whole pause, so it resumes about 1.5 s after the
                        // first enqueue.
                        System.Threading.Thread.Sleep(1500);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The cloud key group becomes ret[12].
            ret.Add(ckSetting);

            //小电流校准
            var cccSetting = new SystemSettingPack(BMSInstance);
            // The small current calibration group is added at position 13. It has two text
            // entries, charge current and discharge current, and is read-only at group level.
            cccSetting.Title = ResourceManager.Current.GetStringResourceByKey("CalibrateSmallCurrent");
            var cc1Cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ChargeCurrent"), 0, BMSInstance);
            cc1Cfg.IsTextBox = true;
            var cc2Cfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("DisChargeCurrent"), 0, BMSInstance);
            cc2Cfg.IsTextBox = true;
            cccSetting.Configs.Add(cc1Cfg);
            cccSetting.Configs.Add(cc2Cfg);
            // HasRead is set without HasWrite, and no Write command is assigned, so this group
            // only offers a read.
            cccSetting.HasRead = true;
            cccSetting.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                var bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>();
                var pm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(pm.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reads the small current calibration values for bms.SelectPack.
                        var pack = link.GetCalibrateSmallCurrent(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ret.Add(cccSetting);

            // Returns the fourteen groups in insertion order. The positions used by the index
            // lookups above hold only if the container BMS's SystemCfgs keeps this same order.
            return ret;
        }
    }
}
