/*
 * Builds the grouped system-setting entries for this protocol and gives each one the commands it
 * supports: calibrate, reset, read or write. The method returns ten SystemSettingPack groups, each
 * holding SystemConfig entries labelled from ResourceManager string resources. Every command works
 * the same way when it runs. It resolves the BMS, ConfigManager and TaskManager from SimpleIoc and
 * looks up the CommunicationLink registered under the selected protocol name. If the BMS is
 * connected, it starts a background task that pauses polling, asks the link for a frame, enqueues
 * that frame and resumes polling. Several commands read values from instance.SystemCfgs by fixed
 * positions, and those positions line up with the order in which this method adds packs and
 * configs.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json.Linq;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using Panuon.UI.Silver;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V28:RS232Protocal
    {
        /// <summary>
        /// Returns a new collection on every call. Packs are added in this order: voltage 0,
        /// current 1, battery count 2, current limit 3, intermittent charge 4, capacity 5, cycle
        /// count 6, product info 7, module info 8, cloud key 9. The indices used inside the
        /// commands below (SystemCfgs[1], [3], [6], [9]) match these positions and the config order
        /// within each pack. Inserting or reordering a pack or config here therefore changes which
        /// entry those indices reach whenever SystemCfgs holds this list.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Collects the packs in display order; the method returns it unchanged at the end.
            var results = new ObservableCollection<SystemSettingPack>();

            #region 电压校准

            // Each pack and config is constructed with the protocol's BMSInstance, while the
            // commands resolve a BMS from SimpleIoc at the moment they run.
            var voltagePack = new SystemSettingPack(BMSInstance) { Title= ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage") };

            // The second constructor argument is 0 for every entry in this method. CanCalibration
            // goes with the Calibration command assigned on the next statement, and IsTextBox
            // marks the entry for free text input.
            var SingleVoltageBaseline = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration= true };
            // Runs only when the command is executed, not while the list is being built. Any later
            // change to the registered services or to the selected protocol is therefore picked up
            // on the next click.
            SingleVoltageBaseline.Calibration = new RelayCommand(() => 
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is looked up by the ConfigManager's SelectedProtocalName key, so the
                // frame is built by whichever protocol is selected when the command runs.
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                // When the BMS is not connected, the command returns without sending anything and
                // without telling the user.
                if (instance.IsConnect)
                {
                    // Building and queuing the frame run on a thread-pool task, so the command
                    // returns to the UI at once.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is halted first and resumed with ContinuePolling only after the
                        // frame is in the transfer queue, so no polling happens between building
                        // and queuing it.
                        taskManager.StopPolling(true);
                        // The builder receives the whole BMS, so it can read the value typed into
                        // this entry from the shared model.
                        var pack =link .CalibrationReferenceVoltage(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            voltagePack.Configs.Add(SingleVoltageBaseline);

            var TotalVoltageBaseline = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true };
            // Follows the same resolve, connection-check and pause-send-resume sequence as the
            // reference voltage command, but builds its frame with CalibrationTotalVoltage.
            TotalVoltageBaseline.Calibration = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.CalibrationTotalVoltage(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            voltagePack.Configs.Add(TotalVoltageBaseline);
            // The voltage pack becomes index 0 of the result, holding reference voltage at
            // Configs[0] and total voltage at Configs[1].
            results.Add(voltagePack);

            #endregion

            #region 电流校准

            var currentPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current") };
            // Charge current is added first to the current pack, so it is
            // SystemCfgs[1].Configs[0]; the reset command below relies on that position.
            var ChargeCurrentBaseline = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true };
            // Sends the charge-current calibration frame built from the value currently entered
            // for this item.
            ChargeCurrentBaseline.Calibration = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.CalibrationChargingCurrent(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            // Enabling CanReset goes together with the Reset command assigned next.
            ChargeCurrentBaseline.CanReset = true;
            // A reset reuses the calibration frame after forcing the entered value to zero. For
            // example, if 12 was typed in, the reset overwrites it with 0 and sends
            // CalibrationChargingCurrent with 0.
            ChargeCurrentBaseline.Reset = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes 0 into the shared model on the background task before the frame
                        // is built. This is what turns the calibration frame into a reset, and it
                        // also replaces whatever the user had typed.
                        instance.SystemCfgs[1].Configs[0].SetValue = 0;
                        var pack = link.CalibrationChargingCurrent(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            currentPack.Configs.Add(ChargeCurrentBaseline);

            // Zero-current entry, Configs[1] of the current pack. It offers calibration only, with
            // no reset.
            var ZeroCurrentBaseline = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true };
            ZeroCurrentBaseline.Calibration = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Built with CurrentZeroCalibration instead of a charge or discharge
                        // calibration.
                        var pack = link.CurrentZeroCalibration(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            currentPack.Configs.Add(ZeroCurrentBaseline);

            // Added third, so it is SystemCfgs[1].Configs[2]; the discharge reset below depends on
            // that index.
            var disChargeCurrentBaseline = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true };
            disChargeCurrentBaseline.Calibration = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.CalibrationDisChargingCurrent(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            disChargeCurrentBaseline.CanReset = true;
            // Works like the charge reset: it zeroes this entry's SetValue and then sends the
            // discharge calibration frame.
            disChargeCurrentBaseline.Reset = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Index 2 is this discharge entry only while it remains the third config
                        // added to the current pack.
                        instance.SystemCfgs[1].Configs[2].SetValue = 0;
                        var pack = link.CalibrationDisChargingCurrent(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            currentPack.Configs.Add(disChargeCurrentBaseline);
            // The current pack becomes index 1 of the result.
            results.Add(currentPack);

            #endregion

            #region 电池数设置

            var batterySize = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting") };
            // Uses CanWrite with a Write command instead of calibration. The entered number is
            // sent through SetNumberOfBattery.
            var batteryLength = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance) { CanWrite = true, IsTextBox = true };

            batteryLength.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetNumberOfBattery(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            batterySize.Configs.Add(batteryLength);
            // The battery-count pack becomes index 2.
            results.Add(batterySize);

            #endregion

            #region 电流限流设置

            var furtherPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting") };
            // Configured with separate statements after construction rather than an object
            // initializer. SetItemSource receives 1, 1 and 230.
            var StartUpCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            StartUpCurrent.SetItemSource(1, 1, 230);
            StartUpCurrent.CanWrite = true;
            StartUpCurrent.IsTextBox = true;
            // Sends the current-limit parameters built from the whole BMS model.
            StartUpCurrent.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetCurrentLimitParameters(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            // Also readable; this is the only entry in the pack with a Read command.
            StartUpCurrent.CanRead = true;
            StartUpCurrent.Read = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Read requests take only the selected pack, unlike write requests, which
                        // take the whole BMS.
                        var pack = link.ReadCurrentLimitParameters(instance.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            furtherPack.Configs.Add(StartUpCurrent);

            // Second config of pack 3, so the write command below finds it at
            // SystemCfgs[3].Configs[1].
            var StartUpMultiple = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);

            StartUpMultiple.SetItemSource(5, 1, 100);
            // Shown as a check box, and its Boolean state is read from BValue when writing.
            StartUpMultiple.IsCheckBox = true;
            StartUpMultiple.CanWrite = true;

            StartUpMultiple.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A checked box sends the QPCTL control command and an unchecked one sends
                        // QPCTR, both addressed to the selected pack.
                        var pack = link.ControlCommand((instance.SystemCfgs[3].Configs[1].BValue) ? ControlCategory.QPCTL : ControlCategory.QPCTR, instance.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            furtherPack.Configs.Add(StartUpMultiple);
            // The current-limit pack becomes index 3.
            results.Add(furtherPack);
            #endregion

            #region  间歇充电设置

            var IntermitentChargeSetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting") };
            var IntermitentChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            // SetItemSource receives 75, 1 and 96. Unlike most entries, this one sets neither
            // IsTextBox nor IsCheckBox.
            IntermitentChargeLimit.SetItemSource(75, 1, 96);
            IntermitentChargeLimit.CanWrite = true;
            IntermitentChargeLimit.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The frame comes from SetCapacityReleasePercentage, using this entry's
                        // value in the BMS model.
                        var pack = link.SetCapacityReleasePercentage(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            IntermitentChargeSetting.Configs.Add(IntermitentChargeLimit);
            // The intermittent-charge pack becomes index 4.
            results.Add(IntermitentChargeSetting);

            #endregion

            #region  容量设置设置

            var capacitySetting = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity") };
            // The three capacity entries have no commands of their own; one pack-level Read and
            // Write covers them together.
            var remainCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance) { IsTextBox = true };
            var fullyCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance) { IsTextBox = true };
            var designCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance) { IsTextBox = true };

            capacitySetting.Configs.Add(remainCapacity);
            capacitySetting.Configs.Add(fullyCapacity);
            capacitySetting.Configs.Add(designCapacity);

            // HasRead and HasWrite on the pack go together with the pack-level Read and Write
            // commands assigned below.
            capacitySetting.HasRead = true;
            capacitySetting.HasWrite = true;

            capacitySetting.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A single frame built by SetPACKCapacityInfo carries the capacity
                        // information from the whole BMS model.
                        var pack = link.SetPACKCapacityInfo(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            capacitySetting.Read = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // A single request for the selected pack fetches the capacity information.
                        var pack = link.GetPACKCapacityInfo(instance.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            // The capacity pack becomes index 5.
            results.Add(capacitySetting);

            #endregion

            #region  保护设置

            var circlesettingPack = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle") };
            var CircleTimes = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // ushort.MaxValue is passed as the last argument, which is the same bound the Write
            // command checks.
            CircleTimes.SetItemSource(0, 1, ushort.MaxValue);
            CircleTimes.IsTextBox = true;
            CircleTimes.CanWrite = true;
            // The only command that validates the entered value before sending; it reads it from
            // SystemCfgs[6].Configs[0], which is this entry while the cycle pack stays at index 6.
            CircleTimes.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                // Accepts values from 0 up to 65534. The upper test is strict, so 65535 itself is
                // rejected, and so is a negative value such as -1. A rejected value sends nothing
                // and shows no message.
                if (instance.SystemCfgs[6].Configs[0].SetValue < ushort.MaxValue && instance.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                    if (instance.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // SetNumberOfCharges builds the frame from the model value just
                            // range-checked.
                            var pack = link.SetNumberOfCharges(instance);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            }, false);
            circlesettingPack.Configs.Add(CircleTimes);
            // The cycle-count pack becomes index 6.
            results.Add(circlesettingPack);
            #endregion

            #region  次级协议产品信息

            var ProductInfo = new SystemSettingPack(BMSInstance) { Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo") };
            // IsText together with IsTextBox marks an entry that holds text rather than a number,
            // written through SetBMSProductInformation.
            var BMSProductInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true };
            BMSProductInfo.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetBMSProductInformation(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            ProductInfo.Configs.Add(BMSProductInfo);

            // Same text entry pattern for the pack product information; it is written through
            // SetPACKProductInformation.
            var PACKProductInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true };
            PACKProductInfo.CanWrite = true;
            PACKProductInfo.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetPACKProductInformation(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            ProductInfo.Configs.Add(PACKProductInfo);
            // The product-info pack becomes index 7.
            results.Add(ProductInfo);

            #endregion

            var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();

            #region 新增模块设置

            // IsHide is set on this pack and on the cloud-key pack, and on no other pack in this
            // method.
            var moduleInfo = new SystemSettingPack(BMSInstance) { IsHide = true, Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleInfo") };

            // All entries in this pack are text entries filled by the pack's single Read command;
            // none has its own command.
            var moduleStatus = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ModuleCurrentStatus"), 0, BMSInstance) { IsText = true, IsTextBox = true };
            moduleInfo.Configs.Add(moduleStatus);
            var MACAddress = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("MACAddress"), 0, BMSInstance) { IsText = true, IsTextBox = true };
            moduleInfo.Configs.Add(MACAddress);
            var FirmwareVersion = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("FirmwareVersion"), 0, BMSInstance) { IsText = true, IsTextBox = true };
            moduleInfo.Configs.Add(FirmwareVersion);
            // Unlike the other labels, these four are literal strings rather than resource keys,
            // so they appear the same whatever resource strings are active.
            var License = new SystemConfig("license", 0, BMSInstance) { IsText = true, IsTextBox = true };
            moduleInfo.Configs.Add(License);
            var Onens = new SystemConfig("rssi", 0, BMSInstance) { IsText = true, IsTextBox = true };
            moduleInfo.Configs.Add(Onens);
            var ssid = new SystemConfig("ssid", 0, BMSInstance) { IsText = true, IsTextBox = true };
            moduleInfo.Configs.Add(ssid);
            var password = new SystemConfig("password", 0, BMSInstance) { IsText = true, IsTextBox = true };
            moduleInfo.Configs.Add(password);

            moduleInfo.HasRead = true;
            // One request fills all seven module entries; the pack has HasRead but no Write.
            moduleInfo.Read = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // GetSpecialPara is addressed to the selected pack only.
                        var pack = link.GetSpecialPara(instance.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            // The module-info pack becomes index 8.
            results.Add(moduleInfo);
            #endregion

            #region 云密钥

            var B35ModuleSN = new SystemSettingPack(BMSInstance) { IsHide = true, Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleSN") };

            // Uses the same resource key as its pack's title. As the only config in pack 9, it is
            // SystemCfgs[9].Configs[0], the entry the write check reads.
            var CloudKey = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("B35ModuleSN"), 0, BMSInstance) { IsText = true, IsTextBox = true };
            B35ModuleSN.Configs.Add(CloudKey);
            B35ModuleSN.HasRead = true;
            B35ModuleSN.Read = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The cloud key read is addressed to the selected pack.
                        var pack = link.GetCloudKey(instance.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            B35ModuleSN.HasWrite = true;
            // Checks the entered text length before sending the frame built by SetCloudKey.
            B35ModuleSN.Write = new RelayCommand(() =>
            {
                BMS instance = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager config = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // Up to 13 characters are accepted. For example, 13 characters are sent
                        // and 14 show the warning instead. The check runs inside the background
                        // task, after the connection test.
                        if (instance.SystemCfgs[9].Configs[0].SetStrValue.Length > 13)
                        {
                            // The notice is raised through DispatcherHelper because this code is
                            // running on a thread-pool task, not the UI thread.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("LengthErr"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            // Returns before StopPolling, so a rejected value leaves polling
                            // untouched and sends nothing.
                            return;
                        }
                        taskManager.StopPolling(true);
                        var pack = link.SetCloudKey(instance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);

            results.Add(B35ModuleSN);
            #endregion

            // Returns the ten packs in the order listed above.
            return results;
        }
    }
}
