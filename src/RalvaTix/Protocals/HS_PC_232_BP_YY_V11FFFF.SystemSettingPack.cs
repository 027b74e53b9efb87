/*
 * Builds the ordered list of setting groups, each a SystemSettingPack holding SystemConfig items,
 * that this protocol offers: voltage and current calibration, cell count, start-up current,
 * intermittent charge, capacity, cycle count, product information, the Soldershts state and
 * calibration values. Single items or whole groups receive RelayCommands. When invoked, a command
 * looks up the BMS, ConfigManager and TaskManager from SimpleIoc, and the CommunicationLink
 * registered under the selected protocol name. Only if the BMS reports IsConnect does it pause
 * polling on a background task, build one request packet, enqueue it and resume polling. Some
 * commands reach back into CurrentBMS.SystemCfgs by fixed positions, so they rely on groups and
 * items keeping the order in which they are added here.
 */
using Panuon.UI.Silver;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Threading.Tasks;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Abstract;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Aspose.Cells;
using CommonServiceLocator;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PC通讯协议BMS
    /// </summary>
    public partial class HS_PC_232_BP_YY_V11FFFF : RS232Protocal
    {
        /// <summary>
        /// 生成系统设置包含的项
        /// </summary>
        /// <returns>系统设置数据列表</returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            //系统配置对象
            var SystemSetting = new ObservableCollection<SystemSettingPack>();
            #region 电压
            // Group 0 of the returned list. Its two items are text boxes, and each has only a
            // Calibration command assigned, with no Read, Write or Reset.
            var Voltage = new SystemSettingPack(BMSInstance);
            Voltage.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            //校准电池基准电压
            var BaseVoltage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            BaseVoltage.IsTextBox = true;
            BaseVoltage.CanCalibration = true;
            // The command resolves its services when it runs, not when this list is built, so it
            // acts on whatever BMS and link are registered at click time. The BMSInstance passed
            // to the constructors is not used inside the command.
            BaseVoltage.Calibration = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is a named instance. ConfigMgr.SelectedProtocalName decides which
                // CommunicationLink registration builds the packet, so changing the selected
                // protocol changes which link every command in this list calls.
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                // When not connected, the command returns without sending anything and without any
                // message. This check runs on the calling thread, before the background task
                // starts.
                if (CurrentBMS.IsConnect)
                {
                    // StartNew moves the pause, build, enqueue and resume off the caller so the
                    // command returns at once. The returned Task is not stored or awaited, so
                    // nothing here observes its completion or any exception raised inside it.
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // The packet is built inside the task, from CurrentBMS as it stands at
                        // that moment, and only after StopPolling has been called.
                        var packet = CurrentLink.CalibrationReferenceVoltage(CurrentBMS);
                        // Polling resumes as soon as Transfer_Enqueue returns. Nothing here waits
                        // for a reply from the device before ContinuePolling is called.
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            Voltage.Configs.Add(BaseVoltage);

            //校准电池总电压
            var TotalVoltage = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            TotalVoltage.IsTextBox = true;
            TotalVoltage.CanCalibration = true;
            // Same pause, build, enqueue and resume sequence as BaseVoltage. Only the link method
            // that builds the packet differs.
            TotalVoltage.Calibration = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);

                        var packet = CurrentLink.CalibrationTotalVoltage(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            Voltage.Configs.Add(TotalVoltage);
            // Voltage is added first, so it takes position 0 of the returned list.
            SystemSetting.Add(Voltage);
            #endregion

            #region 电流
            // Group 1, at position 1 of the returned list. Its item order is ChargeCurrent at 0,
            // ZeroCurrent at 1 and DischargingCurrent at 2. The Reset commands below index into
            // exactly these positions, so inserting or reordering items here shifts what they
            // write to.
            var Current = new SystemSettingPack(BMSInstance);
            Current.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            var ChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            ChargeCurrent.CanCalibration = true;
            ChargeCurrent.IsTextBox = true;
            // Calibration builds the charge-current packet from the whole BMS, with no range check
            // on the entered value.
            ChargeCurrent.Calibration = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        var packet = CurrentLink.CalibrationChargingCurrent(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            // ChargeCurrent also gets a Reset command. It sends the same charge-current
            // calibration request as Calibration, but first overwrites the entered value with 0.
            ChargeCurrent.CanReset = true;
            ChargeCurrent.Reset = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);                 
                        // SystemCfgs[1].Configs[0] is group 1, item 0, which in the list built
                        // here is this ChargeCurrent item. The write happens inside the task after
                        // polling is paused. Example: with 12 entered, Reset sets SetValue to 0
                        // and then builds the same calibration packet that Calibration would have
                        // built with 12.
                        CurrentBMS.SystemCfgs[1].Configs[0].SetValue = 0;
                        var packet = CurrentLink.CalibrationChargingCurrent(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            Current.Configs.Add(ChargeCurrent);

            // ZeroCurrent takes index 1 of this group. It has a Calibration command but no Reset.
            var ZeroCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            ZeroCurrent.IsTextBox = true;
            ZeroCurrent.CanCalibration = true;
            ZeroCurrent.Calibration = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // Zero-current calibration uses its own link method, and nothing here
                        // zeroes a stored value before building it.
                        var packet = CurrentLink.CurrentZeroCalibration(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            Current.Configs.Add(ZeroCurrent);
            // DischargingCurrent takes index 2 of this group, the position its Reset command
            // writes to.
            var DischargingCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            DischargingCurrent.CanCalibration = true;
            DischargingCurrent.IsTextBox = true;
            DischargingCurrent.Calibration = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        var packet = CurrentLink.CalibrationDisChargingCurrent(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            DischargingCurrent.CanReset = true;
            // Mirrors the ChargeCurrent Reset. It zeroes the discharge value, then sends the
            // discharge calibration packet.
            DischargingCurrent.Reset = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // Group 1, item 2 is DischargingCurrent, the item this command belongs to.
                        // ZeroCurrent sits between the two current items at index 1, which is why
                        // this index is 2 and not 1.
                        CurrentBMS.SystemCfgs[1].Configs[2].SetValue = 0;
                        var packet = CurrentLink.CalibrationDisChargingCurrent(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            Current.Configs.Add(DischargingCurrent);

            // Current is added second, matching the SystemCfgs[1] indexing used by both Reset
            // commands.
            SystemSetting.Add(Current);
            #endregion

            #region 电池个数
            // Group 2 holds the cell-count item. It has only a Write command, and
            // SetNumberOfBattery is handed the whole BMS rather than this single item.
            var BMSNumberSetting = new SystemSettingPack(BMSInstance);
            BMSNumberSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            var BatteryNumber = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            BatteryNumber.IsTextBox = true;
            BatteryNumber.CanWrite = true;
            //设置
            BatteryNumber.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);

                        var packet = CurrentLink.SetNumberOfBattery(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            BMSNumberSetting.Configs.Add(BatteryNumber);
            // Added at position 2 of the returned list.
            SystemSetting.Add(BMSNumberSetting);

            #endregion

            #region 启动电流限制配置
            // Group 3, at position 3. Item order matters here: StartCurrent sits at 0 and
            // LimitGear at 1, because the LimitGear Write command reads SystemCfgs[3].Configs[1].
            var LimitGearSetting = new SystemSettingPack(BMSInstance);
            LimitGearSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            //限制电流配置
            var StartCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // SetItemSource is called with (1, 1, 230) for this text-box item. Neither the Read
            // nor the Write command below compares the entered value with these numbers before
            // sending.
            StartCurrent.SetItemSource(1, 1, 230);
            StartCurrent.CanWrite = true;
            StartCurrent.IsTextBox = true;
            StartCurrent.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);

                        var packet = CurrentLink.SetCurrentLimitParameters(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            // Read and Write differ in what they give the link. Write passes the whole BMS, while
            // Read passes only CurrentBMS.SelectPack. The same split holds for every Read command
            // in this list.
            StartCurrent.CanRead = true;
            StartCurrent.Read = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);

                        var packet = CurrentLink.ReadCurrentLimitParameters(CurrentBMS.SelectPack);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            LimitGearSetting.Configs.Add(StartCurrent);
            // LimitGear is a check box at index 1 of group 3. It gets the same SetItemSource
            // arguments as the Soldershts item further down.
            var LimitGear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            LimitGear.SetItemSource(5, 1, 100);
            LimitGear.IsCheckBox = true;
            LimitGear.CanWrite = true;
            LimitGear.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        
                        // The check box state picks the command. If BValue of
                        // SystemCfgs[3].Configs[1] (LimitGear itself in this list) is true,
                        // ControlCategory.启机 is sent; if false, ControlCategory.关机 is sent. Unlike
                        // most writes, the packet gets only SelectPack, not the whole BMS.
                        var packet = CurrentLink.ControlCommand(CurrentBMS.SystemCfgs[3].Configs[1].BValue ? ControlCategory.启机 : ControlCategory.关机, CurrentBMS.SelectPack);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            LimitGearSetting.Configs.Add(LimitGear);
            // Added at position 3 of the returned list, the index the LimitGear command above
            // depends on.
            SystemSetting.Add(LimitGearSetting);
            #endregion

            #region 间歇充电配置
            // Group 4, at position 4. It holds a single item with a Write command only.
            var IntermitentChargeSetting = new SystemSettingPack(BMSInstance);
            IntermitentChargeSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            var IntermitentChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0,BMSInstance);
            // SetItemSource(75, 1, 96) configures this item. Unlike most items it is not marked
            // IsTextBox, and no Read command is assigned.
            IntermitentChargeLimit.SetItemSource(75, 1, 96);
            IntermitentChargeLimit.CanWrite = true;
            IntermitentChargeLimit.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // SetCapacityReleasePercentage is built from the whole BMS. The value is
                        // not range-checked here before sending.
                        var packet = CurrentLink.SetCapacityReleasePercentage(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            IntermitentChargeSetting.Configs.Add(IntermitentChargeLimit);
            SystemSetting.Add(IntermitentChargeSetting);
            #endregion

            //电量信息
            #region 电量信息
            var PackCapacitySettingPack = new SystemSettingPack(BMSInstance);
            // Group 5, at position 5. Its three capacity items carry no commands of their own; the
            // group-level Write and Read below each move all three through a single packet.
            PackCapacitySettingPack.Title =ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            var non_CapacitySetting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            non_CapacitySetting.IsTextBox = true;
            PackCapacitySettingPack.Configs.Add(non_CapacitySetting);

            var on_current_CapacitySetting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            on_current_CapacitySetting.IsTextBox = true;
            PackCapacitySettingPack.Configs.Add(on_current_CapacitySetting);

            var designCapacitySetting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            designCapacitySetting.IsTextBox = true;
            PackCapacitySettingPack.Configs.Add(designCapacitySetting);
            // Group-level HasRead and HasWrite pair with the pack-level Read and Write commands
            // assigned below. This differs from the per-item CanRead and CanWrite used by most
            // other groups.
            PackCapacitySettingPack.HasRead = true;
            PackCapacitySettingPack.HasWrite = true;
            PackCapacitySettingPack.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                       
                        // One write packet built from the whole BMS covers the remaining, full and
                        // design capacity values together.
                        var packet = CurrentLink.SetPACKCapacityInfo(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });

            PackCapacitySettingPack.Read = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        
                        // Reading capacity passes only SelectPack, like the other Read commands in
                        // this list.
                        var packet = CurrentLink.GetPACKCapacityInfo(CurrentBMS.SelectPack);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            // Added at position 5 of the returned list.
            SystemSetting.Add(PackCapacitySettingPack);
            #endregion

            // Group 6, at position 6. Its only item, CircleCount at index 0, is the one the Write
            // command reads back through SystemCfgs[6].Configs[0].
            var CircleSettingPack = new SystemSettingPack(BMSInstance);
            CircleSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            var CircleCount = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // SetItemSource(0, 1, 65535) is set here, and the Write command below performs its own
            // range check on the stored value.
            CircleCount.SetItemSource(0, 1, 65535);
            CircleCount.IsTextBox = true;
            CircleCount.CanWrite = true;
            CircleCount.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                // Write sends only when the entered value is from 0 to 65534, because 65535 itself
                // fails the strict less-than test. Example: 300 passes and is sent through
                // SetNumberOfCharges, while 65535 or -1 returns silently. This range check runs
                // before the IsConnect check and before any service other than the BMS is
                // resolved.
                if ((CurrentBMS.SystemCfgs[6].Configs[0].SetValue < 65535) && CurrentBMS.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                    var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                    if (CurrentBMS.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            // 拉取暂停
                            TaskMgr.StopPolling(true);

                            // SetNumberOfCharges receives the whole BMS, not just the checked
                            // value.
                            var packet = CurrentLink.SetNumberOfCharges(CurrentBMS);
                            TaskMgr.Transfer_Enqueue(packet);
                            // 拉取继续
                            TaskMgr.ContinuePolling(true);
                        });
                    }
                }
            });
            CircleSettingPack.Configs.Add(CircleCount);
            // Added at position 6 of the returned list, matching the fixed index used in the range
            // check above.
            SystemSetting.Add(CircleSettingPack);
            //产品编号信息
            #region 产品编号信息
            var ProductInfoSettingPack = new SystemSettingPack(BMSInstance);
            // Group 7, at position 7, holds two product-information items, each with its own Write
            // command.
            ProductInfoSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            var BMSProductInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            // IsText is set together with IsTextBox on the two product-information items here, and
            // on no other item in this list.
            BMSProductInfo.IsText = true;
            BMSProductInfo.IsTextBox = true;
            BMSProductInfo.CanWrite = true;
            BMSProductInfo.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // The BMS product information goes through SetBMSProductInformation, built
                        // from the whole BMS.
                        var packet = CurrentLink.SetBMSProductInformation(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            ProductInfoSettingPack.Configs.Add(BMSProductInfo);
            var PackProductInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            PackProductInfo.IsText = true;
            PackProductInfo.IsTextBox = true;
            PackProductInfo.CanWrite = true;
            PackProductInfo.CanWrite = true;
            PackProductInfo.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // The pack product information uses a separate link method,
                        // SetPACKProductInformation, again built from the whole BMS.
                        var packet = CurrentLink.SetPACKProductInformation(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            ProductInfoSettingPack.Configs.Add(PackProductInfo);
            // Added at position 7 of the returned list.
            SystemSetting.Add(ProductInfoSettingPack);
            #endregion

            #region 焊接态切换
            // Group 8, at position 8. The group title and its single item share the same resource
            // key, so they show the same text.
            var SoldershtsSettingPack = new SystemSettingPack(BMSInstance);
            SoldershtsSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Soldershts");
            var Soldershts = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Soldershts"), 0, BMSInstance);
            // Configured like LimitGear, as a check box with SetItemSource(5, 1, 100). Here,
            // though, both Read and Write are per-item commands.
            Soldershts.SetItemSource(5, 1, 100);
            Soldershts.IsCheckBox = true;
            Soldershts.CanWrite = true;
            Soldershts.CanRead = true;
            Soldershts.Read = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);

                        // Reading the state passes only SelectPack to GetSoldershtsStatus.
                        var packet = CurrentLink.GetSoldershtsStatus(CurrentBMS.SelectPack);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            Soldershts.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);

                        // Writing the state builds the packet from the whole BMS through
                        // SetSoldershtsStatus.
                        var packet = CurrentLink.SetSoldershtsStatus(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            SoldershtsSettingPack.Configs.Add(Soldershts);
            // Added at position 8 of the returned list.
            SystemSetting.Add(SoldershtsSettingPack);
            #endregion

            //电池以及电流校准参数
            #region 电池电量信息
            var CalibrationSet = new SystemSettingPack(BMSInstance);
            // Group 9, the last, holds five calibration text boxes. Like the capacity group, it
            // uses group-level Read and Write commands instead of per-item ones.
            CalibrationSet.Title = ResourceManager.Current.GetStringResourceByKey("CalibrationValue");
            var CalibrationValueVoltageDown = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueVoltageDown"), 0, BMSInstance);
            CalibrationValueVoltageDown.IsTextBox = true;
            CalibrationSet.Configs.Add(CalibrationValueVoltageDown);
            var CalibrationValueSOCDown = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueSOCDown"), 0, BMSInstance);
            CalibrationValueSOCDown.IsTextBox = true;
            CalibrationSet.Configs.Add(CalibrationValueSOCDown);
            var CalibrationSettingValueSOCDown = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationSettingValueSOCDown"), 0, BMSInstance);
            CalibrationSettingValueSOCDown.IsTextBox = true;
            CalibrationSet.Configs.Add(CalibrationSettingValueSOCDown);
            var CalibrationValueVoltageUp = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueVoltageUp"), 0, BMSInstance);
            CalibrationValueVoltageUp.IsTextBox = true;
            CalibrationSet.Configs.Add(CalibrationValueVoltageUp);
            var CalibrationValueSOCUp = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("CalibrationValueSOCUp"), 0, BMSInstance);
            CalibrationValueSOCUp.IsTextBox = true;
            CalibrationSet.Configs.Add(CalibrationValueSOCUp);
            // These flags enable the pack-level commands that follow. None of the five items has a
            // command of its own.
            CalibrationSet.HasRead = true;
            CalibrationSet.HasWrite = true;
            CalibrationSet.Write = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // SetCalibrationParameters builds one packet from the whole BMS, covering
                        // all five values of this group.
                        var packet = CurrentLink.SetCalibrationParameters(CurrentBMS);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            CalibrationSet.Read = new RelayCommand(() =>
            {
                var CurrentBMS = SimpleIoc.Default.GetInstance<BMS>();
                var ConfigMgr = SimpleIoc.Default.GetInstance<ConfigManager>();
                var TaskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                var CurrentLink = ServiceLocator.Current.GetInstance<CommunicationLink>(ConfigMgr.SelectedProtocalName);
                if (CurrentBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // 拉取暂停
                        TaskMgr.StopPolling(true);
                        // GetCalibrationParameters takes only SelectPack, following the same Read
                        // pattern as the other groups.
                        var packet = CurrentLink.GetCalibrationParameters(CurrentBMS.SelectPack);
                        TaskMgr.Transfer_Enqueue(packet);
                        // 拉取继续
                        TaskMgr.ContinuePolling(true);
                    });
                }
            });
            SystemSetting.Add(CalibrationSet);
            #endregion
            // The returned order is Voltage, Current, cell count, start-up current, intermittent
            // charge, capacity, cycle, product info, Soldershts and calibration values, at
            // positions 0 to 9. The fixed indices 1, 3 and 6 used inside the commands above refer
            // to this order.
            return SystemSetting;
        }
    }
}
