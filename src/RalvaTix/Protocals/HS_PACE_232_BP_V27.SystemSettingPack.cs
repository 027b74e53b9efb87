/*
 * Builds the grouped settings page for this protocol: a list of titled SystemSettingPack groups,
 * each holding SystemConfig entries whose labels mostly come from localized string resources.
 * Entries and groups that can act get RelayCommands. Each command resolves BMS, ConfigManager and
 * TaskManager from SimpleIoc, plus the CommunicationLink registered under the selected protocol
 * name. Only when the BMS reports a connection does it start a background task that pauses
 * polling, asks the link for a SendPack, queues it on the TaskManager and resumes polling. Some
 * commands read values back from bms.SystemCfgs by fixed group and entry indices, so the order in
 * which groups and entries are added matters. Reads hand the link only bms.SelectPack, while
 * writes and calibrations hand it the whole BMS.
 */
using CommonServiceLocator;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V27:RS232Protocal
    {
        /// <summary>
        /// Returns a new collection on each call. Groups are appended in a fixed order: voltage 0,
        /// current 1, pack number 2, current limit 3, intermittent charge 4, capacity 5, cycle
        /// count 6, product info 7, module 8, key 9. The index lookups inside the Reset, limit
        /// gear, cycle count and key commands match these positions, so inserting, removing or
        /// reordering a group or entry changes which field those commands touch.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // Every group and entry below is built against BMSInstance, but the commands resolve
            // their BMS from SimpleIoc again at click time rather than capturing BMSInstance.
            ObservableCollection<SystemSettingPack> result =
                new ObservableCollection<SystemSettingPack>();


            #region 电压

            // The voltage group holds two entries that offer only calibration; neither sets
            // CanRead or CanWrite.
            SystemSettingPack pack_Voltage = new SystemSettingPack(BMSInstance);
            pack_Voltage.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");

            // Each SystemConfig starts at 0.0 and takes its label from a resource key, so a
            // missing key affects only the shown text, not the command wiring.
            SystemConfig basevol = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0.0, BMSInstance);
            basevol.IsTextBox = true;
            basevol.CanCalibration = true;
            // The base voltage calibration command looks up its services when clicked, not when
            // the page is built. The link used is therefore whichever one is registered under
            // ConfigManager.SelectedProtocalName at the moment of the click.
            basevol.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                // If the BMS is not connected, the command returns without sending anything and
                // without telling the user. This applies to every command in this method.
                if (bms.IsConnect)
                {
                    // The work runs on a thread-pool task, so the command returns to the UI at
                    // once. Inside the task the order is fixed: polling stops, the frame is built
                    // and queued, then polling resumes. Dropping the ContinuePolling call would
                    // leave polling paused after the click.
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // The frame is only queued on the TaskManager here, not written to the
                        // port directly. The link receives the whole BMS rather than a typed
                        // value.
                        SendPack packBackup = comLink.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Group 0, entry 0. No command reads this entry back by index.
            pack_Voltage.Configs.Add(basevol);

            // Total voltage follows the same pattern as base voltage; the only difference is that
            // it calls CalibrationTotalVoltage.
            SystemConfig TotalV = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0.0, BMSInstance);
            TotalV.IsTextBox = true;
            TotalV.CanCalibration = true;
            TotalV.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack_Voltage.Configs.Add(TotalV);

            // The voltage group becomes index 0 of the result.
            result.Add(pack_Voltage);
            #endregion

            #region 电流

            // Entry order in the current group is charge (0), zero (1), discharge (2). The two
            // Reset commands rely on positions 0 and 2.
            SystemSettingPack pack_Current = new SystemSettingPack(BMSInstance);
            pack_Current.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");

            SystemConfig charV = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0.0, BMSInstance);
            charV.CanCalibration = true;
            charV.IsTextBox = true;
            // Calibrating the charge current sends CalibrationChargingCurrent using whatever value
            // the BMS currently holds for this entry.
            charV.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {

                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }

            });
            // Reset does not use a separate protocol call. It zeroes the stored value and then
            // sends the same charging calibration frame.
            charV.CanReset = true;
            charV.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {

                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // SystemCfgs[1].Configs[0] is the charge current entry in the list built
                        // here (group 1, entry 0). Setting it to 0 before calling
                        // CalibrationChargingCurrent makes the reset an ordinary calibration frame
                        // built after that field is cleared. The write happens on the background
                        // task, after polling has stopped.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;

                        SendPack packBackup = comLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }

            });
            pack_Current.Configs.Add(charV);

            // The zero current entry has Calibration only, with no Reset, and calls
            // CurrentZeroCalibration.
            SystemConfig zeroC = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0.0, BMSInstance);
            zeroC.IsTextBox = true;
            zeroC.CanCalibration = true;
            zeroC.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack_Current.Configs.Add(zeroC);

            // Discharge mirrors charge: calibration sends CalibrationDisChargingCurrent, and Reset
            // zeroes the value first.
            SystemConfig discharV = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0.0, BMSInstance);
            discharV.CanCalibration = true;
            discharV.IsTextBox = true;
            discharV.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {

                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }

            });
            discharV.CanReset = true;
            discharV.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Index 2 in group 1 is the discharge current entry (charge 0, zero 1,
                        // discharge 2). Adding an entry before it would make this reset clear a
                        // different field.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;

                        SendPack packBackup = comLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }

            });
            pack_Current.Configs.Add(discharV);


            // The current group becomes index 1 of the result.
            result.Add(pack_Current);
            #endregion

            #region BMSPACK编号

            // Group 2 holds one write-only text entry for the battery number.
            SystemSettingPack BMS_PACE_ID = new SystemSettingPack(BMSInstance);

            BMS_PACE_ID.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");

            SystemConfig bnum = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0.0, BMSInstance);
            bnum.IsTextBox = true;
            bnum.CanWrite = true;
            // Write calls SetNumberOfBattery with the whole BMS. The typed value is not passed as
            // an argument.
            bnum.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Group 2 has a single entry at position 0.
            BMS_PACE_ID.Configs.Add(bnum);

            result.Add(BMS_PACE_ID);
            #endregion

            #region 充电电流上限设置 +续放电
            // Group 3 holds the startup current entry (0) and the limit gear checkbox (1). The
            // gear write reads position 1 back.
            SystemSettingPack linitini = new SystemSettingPack(BMSInstance);

            linitini.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig limitcurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0.0, BMSInstance);
            limitcurrent.SetItemSource(1, 1, 230);
            limitcurrent.CanWrite = true;
            limitcurrent.IsTextBox = true;
            // Writing the startup current calls SetCurrentLimitParameters with the whole BMS.
            limitcurrent.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Read passes only bms.SelectPack to ReadCurrentLimitParameters, so the request
            // targets the currently selected pack. The command only queues the request; it neither
            // waits for a reply nor applies one itself.
            limitcurrent.CanRead = true;
            limitcurrent.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            linitini.Configs.Add(limitcurrent);

            SystemConfig limitgear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0.0, BMSInstance);
            limitgear.SetItemSource(5.0, 1.0, 100);
            // The limit gear entry is a checkbox, and its write is driven by BValue rather than
            // SetValue.
            limitgear.IsCheckBox = true;
            limitgear.CanWrite = true;
            limitgear.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // SystemCfgs[3].Configs[1] is this checkbox in the list built here. When
                        // BValue is true, the command sends
                        // ControlTheSuspensionOfChargingAndDischarging; otherwise it sends
                        // RemoveTheSuspensionOfChargingAndDischarging. Both are addressed to
                        // bms.SelectPack. BValue is read inside the task, so it reflects the
                        // checkbox state when the task runs.
                        SendPack packBackup = comLink.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue == true ? ControlCategory.ControlTheSuspensionOfChargingAndDischarging : ControlCategory.RemoveTheSuspensionOfChargingAndDischarging, bms.SelectPack);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });

            linitini.Configs.Add(limitgear);

            // The current limit group becomes index 3.
            result.Add(linitini);
            #endregion

            #region 电容放完续放
            // Group 4 holds one writable entry. It is the only writable entry in this method that
            // sets neither IsTextBox nor IsCheckBox.
            SystemSettingPack Electricity_lim = new SystemSettingPack(BMSInstance);

            Electricity_lim.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig EL_lim = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0.0, BMSInstance);
            EL_lim.SetItemSource(75.0, 1.0, 96.0);
            EL_lim.CanWrite = true;
            EL_lim.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Write calls SetCapacityReleasePercentage with the whole BMS.
                        SendPack packBackup = comLink.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            Electricity_lim.Configs.Add(EL_lim);

            result.Add(Electricity_lim);
            #endregion
            #region 电量信息

            // Group 5 holds three text entries with no commands of their own. Reading and writing
            // happen at group level through HasRead/HasWrite, so one click covers all three.
            SystemSettingPack PACKCELL_Data = new SystemSettingPack(BMSInstance);

            PACKCELL_Data.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");

            SystemConfig pcellr = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0.0, BMSInstance);
            pcellr.IsTextBox = true;
            PACKCELL_Data.Configs.Add(pcellr);


            SystemConfig fullCell = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0.0, BMSInstance);
            fullCell.IsTextBox = true;
            PACKCELL_Data.Configs.Add(fullCell);


            SystemConfig designCell = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0.0, BMSInstance);
            designCell.IsTextBox = true;
            PACKCELL_Data.Configs.Add(designCell);


            // Unlike the groups above, this group sets HasRead and HasWrite and attaches Read and
            // Write to the group, not to an entry.
            PACKCELL_Data.HasRead = true;
            PACKCELL_Data.HasWrite = true;
            PACKCELL_Data.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Write calls SetPACKCapacityInfo with the whole BMS.
                        SendPack packBackup = comLink.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            PACKCELL_Data.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Read calls GetPACKCapacityInfo for the selected pack only.
                        SendPack packBackup = comLink.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            result.Add(PACKCELL_Data);
            #endregion

            #region 循环次数设置
            // Group 6 holds the cycle count entry at position 0, which the write check below reads
            // by index.
            SystemSettingPack pack_cycle = new SystemSettingPack(BMSInstance);

            pack_cycle.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig circs = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
            // The last argument, 65535, matches the upper bound of the check in the write command.
            circs.SetItemSource(0, 1, 65535);
            circs.IsTextBox = true;
            circs.CanWrite = true;
            circs.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // This is the only command that resolves the BMS and validates before looking up
                // the other services or checking the connection. The check runs on the invoking
                // thread, not on the background task.
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                // SystemCfgs[6].Configs[0] is the cycle count entry. Values from 0 through 65534
                // pass. A value of 65535 or a negative value fails, and the click does nothing and
                // shows no message. For example, 1200 passes and continues to SetNumberOfCharges,
                // while 65535 fails the strict less-than test.
                if ((bms.SystemCfgs[6].Configs[0].SetValue < 65535) && (bms.SystemCfgs[6].Configs[0].SetValue >= 0))
                {

                    ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                    TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                    // 获取协议实例
                    CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);

                            SendPack packBackup = comLink.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(packBackup);

                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            pack_cycle.Configs.Add(circs);

            result.Add(pack_cycle);
            #endregion

            #region 产品信息
            // Group 7 holds two writable product info entries. Both set IsText as well as
            // IsTextBox, as the module and key entries also do.
            SystemSettingPack product = new SystemSettingPack(BMSInstance);

            product.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig P_info = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0.0, BMSInstance);
            P_info.IsText = true;
            P_info.IsTextBox = true;
            P_info.CanWrite = true;
            P_info.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Write calls SetBMSProductInformation with the whole BMS.
                        SendPack packBackup = comLink.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            product.Configs.Add(P_info);
            SystemConfig pack_info = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0.0, BMSInstance);
            pack_info.IsText = true;
            pack_info.IsTextBox = true;
            pack_info.CanWrite = true;
            pack_info.CanWrite = true;
            pack_info.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Write calls SetPACKProductInformation with the whole BMS.
                        SendPack packBackup = comLink.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });

            product.Configs.Add(pack_info);

            result.Add(product);
            #endregion

            #region B35模组设置
            // Group 8 is marked IsHide. Its seven entries have no commands; only a group-level
            // Read is attached and no HasWrite is set.
            SystemSettingPack MODULE = new SystemSettingPack(BMSInstance);
            MODULE.IsHide = true;
            MODULE.Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleInfo");

            SystemConfig module_current = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("ModuleCurrentStatus"), 0.0, BMSInstance);
            module_current.IsText = true;
            module_current.IsTextBox = true;
            MODULE.Configs.Add(module_current);

            SystemConfig module_mac = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("MACAddress"), 0.0, BMSInstance);
            module_mac.IsText = true;
            module_mac.IsTextBox = true;
            MODULE.Configs.Add(module_mac);

            SystemConfig mudule_firm = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("FirmwareVersion"), 0.0, BMSInstance);
            mudule_firm.IsText = true;
            mudule_firm.IsTextBox = true;
            MODULE.Configs.Add(mudule_firm);

            // The last four labels are literal strings passed straight to the constructor rather
            // than resource keys, so they do not change with the resource language.
            SystemConfig mudule_license = new SystemConfig("license", 0.0, BMSInstance);
            mudule_license.IsText = true;
            mudule_license.IsTextBox = true;
            MODULE.Configs.Add(mudule_license);

            SystemConfig rssi = new SystemConfig("rssi", 0.0, BMSInstance);
            rssi.IsText = true;
            rssi.IsTextBox = true;
            MODULE.Configs.Add(rssi);

            SystemConfig ssid = new SystemConfig("ssid", 0.0, BMSInstance);
            ssid.IsText = true;
            ssid.IsTextBox = true;
            MODULE.Configs.Add(ssid);

            SystemConfig password = new SystemConfig("password", 0.0, BMSInstance);
            password.IsText = true;
            password.IsTextBox = true;
            MODULE.Configs.Add(password);


            MODULE.HasRead = true;
            MODULE.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Read calls GetSpecialPara for the selected pack.
                        SendPack packBackup = comLink.GetSpecialPara(bms.SelectPack);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });
            result.Add(MODULE);
            #endregion
            #region 钥匙
            // Group 9 is hidden as well. The same resource key supplies both the group title and
            // its single entry label.
            SystemSettingPack KEY = new SystemSettingPack(BMSInstance);
            KEY.IsHide = true;
            KEY.Title = ResourceManager.Current.GetStringResourceByKey("B35ModuleSN");

            SystemConfig keylable = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("B35ModuleSN"), 0.0, BMSInstance);
            keylable.IsText = true;
            keylable.IsTextBox = true;
            KEY.Configs.Add(keylable);

            KEY.HasRead = true;
            KEY.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        // Read calls GetCloudKey for the selected pack.
                        SendPack packBackup = comLink.GetCloudKey(bms.SelectPack);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            });

            KEY.HasWrite = true;
            // Unlike the other commands, this write validates inside the task before stopping
            // polling.
            KEY.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                // 从 SimpleIoc 获取一个 BMS 实例
                BMS bms = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BMS>() as BMS;

                ConfigManager configManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>() as ConfigManager;

                TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>() as TaskManager;

                // 获取协议实例
                CommunicationLink comLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {

                        // SystemCfgs[9].Configs[0] is the key entry (group 9, entry 0). A string
                        // of 14 or more characters is rejected, and 13 or fewer continues to
                        // SetCloudKey. Because the check comes before StopPolling, a rejected
                        // write leaves polling running.
                        if (bms.SystemCfgs[9].Configs[0].SetStrValue.Length > 13)
                        {
                            // The task runs off the UI thread, so the warning is posted through
                            // DispatcherHelper. Notice.Show takes the message key, the title key,
                            // the number 3 and a warning icon.
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Panuon.UI.Silver.Notice.Show(
                                    ResourceManager.Current.GetStringResourceByKey("LengthErr"),
                                    ResourceManager.Current.GetStringResourceByKey("WriteParameter"),
                                    3,
                                    Panuon.UI.Silver.MessageBoxIcon.Warning);
                                // This return only leaves the UI callback.
                                return;
                            });

                            // This return ends the task and keeps the over-long key from being
                            // queued.
                            return;
                        }
                        taskManager.StopPolling(true);

                        SendPack packBackup = comLink.SetCloudKey(bms);
                        taskManager.Transfer_Enqueue(packBackup);

                        taskManager.ContinuePolling(true);
                    });
                }
            }); ;

            // The key group is added last, as index 9 of the result.
            result.Add(KEY);
            #endregion

            // The caller receives all ten groups, including the two hidden ones, in the order they
            // were added.
            return result;
        }
    }
}
