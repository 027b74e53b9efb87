/*
 * Builds the model for the protocol's system-settings screen: a list of titled setting groups,
 * each holding SystemConfig entries whose Calibration, Reset, Read or Write commands send a frame
 * to the connected battery management system. Each command runs the same way. When clicked, it
 * resolves the BMS, ConfigManager and TaskManager from SimpleIoc, and the CommunicationLink
 * registered under the currently selected protocol name. It does nothing unless the BMS reports a
 * connection; otherwise, on a separate task, it pauses polling, builds a SendPack, enqueues it and
 * resumes polling. The Reset commands and the address write read entries back from BMS.SystemCfgs
 * by group index and by position, so those positions follow the order of the Add calls here.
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
    public partial class HS_PACE_232_DC_V1FFFF : RS232Protocal
    {
        #region 系统设置
        /// <summary>
        /// Creates a new collection and new command objects on every call, with nothing cached.
        /// Groups are added in this order: voltage, current, battery count, current limit,
        /// intermittent charge, capacity, cycle count, product info and address. Each entry is
        /// constructed with 0 and BMSInstance, but the commands read the BMS registered in
        /// SimpleIoc when they run, not the captured BMSInstance.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            ObservableCollection<SystemSettingPack> ret = new ObservableCollection<SystemSettingPack>();

            //电压校准
            SystemSettingPack voltageSet = new SystemSettingPack(BMSInstance);
            // Titles and labels are looked up by resource key, so they follow the current
            // language; a missing key affects only the text shown, not which command is wired.
            voltageSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig voltageBase = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            voltageBase.IsTextBox = true;
            voltageBase.CanCalibration = true;
            // Services are resolved when the command executes, not when this method runs. If the
            // selected protocol changes in ConfigManager after the screen is built, the click goes
            // through the newly selected link.
            voltageBase.Calibration = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // The link is looked up by the selected protocol name, so the frame is built by
                // whichever protocol is selected at click time, which need not be this class.
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                // When the BMS is not connected, the click is ignored without feedback: no frame
                // is built and polling is left running.
                if (runTBMS.IsConnect)
                {
                    // The work is moved onto a task so the command handler returns at once; the
                    // locals resolved above are captured by the lambda.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is stopped before the frame is built and only resumed after
                        // Transfer_Enqueue, so the calibration frame is queued while polling is
                        // paused. New commands should keep this same bracket and order.
                        taskManager.StopPolling(true);
                        // The builder is given the whole BMS, not a single value, so whatever it
                        // sends comes from the BMS state at this moment, after the user's edit.
                        SendPack sp = runT.CalibrationReferenceVoltage(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            voltageSet.Configs.Add(voltageBase);
            // Total-voltage calibration follows the same path as the reference voltage, with only
            // the link method changed.
            SystemConfig totalBase = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            totalBase.IsTextBox = true;
            totalBase.CanCalibration = true;
            totalBase.Calibration = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // CalibrationTotalVoltage is also given the whole BMS.
                        SendPack sp = runT.CalibrationTotalVoltage(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            voltageSet.Configs.Add(totalBase);
            // The voltage group goes first in the returned list and holds the reference entry and
            // then the total entry.
            ret.Add(voltageSet);

            //电流校准
            SystemSettingPack currentSet = new SystemSettingPack(BMSInstance);
            currentSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            // Entries in the current group are added in the order charge, zero, discharge, so they
            // sit at positions 0, 1 and 2. The Reset commands below rely on those positions.
            SystemConfig currentBase = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            currentBase.CanCalibration = true;
            currentBase.IsTextBox = true;
            currentBase.Calibration = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sp = runT.CalibrationChargingCurrent(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // Reset reuses the charge-current calibration frame after forcing the entry's value to
            // zero, so it needs no separate link method.
            currentBase.CanReset = true;
            currentBase.Reset = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Overwrites position 0 of the CURRENT_SET group, the charge-current
                        // entry, before building the frame. For example, a typed value of 12.5
                        // becomes 0, the device receives a calibration with 0, and the typed value
                        // is lost from the entry.
                        runTBMS.SystemCfgs[(int)SystemConfigSelectIndex.CURRENT_SET].Configs[0].SetValue = 0f;
                        SendPack sp = runT.CalibrationChargingCurrent(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            currentSet.Configs.Add(currentBase);
            // Zero-current calibration has only a Calibration command and no Reset; it sends
            // CurrentZeroCalibration built from the BMS.
            SystemConfig currentZero = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            currentZero.IsTextBox = true;
            currentZero.CanCalibration = true;
            currentZero.Calibration = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                     {
                         taskManager.StopPolling(true);
                         // The zero calibration frame is built from the BMS like the others and
                         // queued while polling is paused.
                         SendPack sp = runT.CurrentZeroCalibration(runTBMS);
                         taskManager.Transfer_Enqueue(sp);
                         taskManager.ContinuePolling(true);
                     });
                }
            });
            currentSet.Configs.Add(currentZero);
            SystemConfig disCurrentBase = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            disCurrentBase.CanCalibration = true;
            disCurrentBase.IsTextBox = true;
            // Discharge calibration mirrors the charge entry but calls
            // CalibrationDisChargingCurrent.
            disCurrentBase.Calibration = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sp = runT.CalibrationDisChargingCurrent(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            disCurrentBase.CanReset = true;
            disCurrentBase.Reset = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Position 2 is the discharge entry, the third one added to the current
                        // group. Reordering the Add calls would make this Reset clear a different
                        // entry.
                        runTBMS.SystemCfgs[(int)SystemConfigSelectIndex.CURRENT_SET].Configs[2].SetValue = 0f;
                        SendPack sp = runT.CalibrationDisChargingCurrent(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            currentSet.Configs.Add(disCurrentBase);
            // The current group is added second, after the voltage group.
            ret.Add(currentSet);

            //电池数量
            SystemSettingPack bmsSet = new SystemSettingPack(BMSInstance);
            bmsSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            // The battery-count entry has a Write command only; there is no Read, so the shown
            // value comes from elsewhere.
            SystemConfig bmsNum = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            bmsNum.IsTextBox = true;
            bmsNum.CanWrite = true;
            bmsNum.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetNumberOfBattery is given the whole BMS, so the count sent is whatever
                        // the BMS holds once the user has edited the text box.
                        SendPack sp = runT.SetNumberOfBattery(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            bmsSet.Configs.Add(bmsNum);
            ret.Add(bmsSet);

            //限流档位
            SystemSettingPack limitSet = new SystemSettingPack(BMSInstance);
            limitSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig limitCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // The limit entry gets an item source with the arguments 1, 1 and 230 and is also
            // marked as a text box.
            limitCurrent.SetItemSource(1, 1, 230);
            limitCurrent.CanWrite = true;
            limitCurrent.IsTextBox = true;
            limitCurrent.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sp = runT.SetCurrentLimitParameters(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The limit entry is the only single entry here with both Read and Write commands.
            limitCurrent.CanRead = true;
            limitCurrent.Read = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Unlike the write, the read builder is given only runTBMS.SelectPack
                        // rather than the whole BMS, so it targets the selected pack. The reply is
                        // not handled in this method.
                        SendPack sp = runT.ReadCurrentLimitParameters(runTBMS.SelectPack);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            limitSet.Configs.Add(limitCurrent);
            // The gear switch is added second to the limit group, which puts it at position 1,
            // where the Write below reads its checkbox state.
            SystemConfig limitGear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            limitGear.SetItemSource(5, 1, 100);
            limitGear.IsCheckBox = true;
            limitGear.CanWrite = true;
            limitGear.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The checkbox state at position 1 of the LIMIT_SET group chooses the
                        // control code: checked sends LIMIT_ON and unchecked sends LIMIT_OFF, both
                        // for SelectPack. If the Add order changes, this reads a different entry.
                        SendPack sp = runT.ControlCommand(runTBMS.SystemCfgs[(int)SystemConfigSelectIndex.LIMIT_SET].Configs[1].BValue ?
                            ControlCategory.LIMIT_ON : ControlCategory.LIMIT_OFF, runTBMS.SelectPack);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            limitSet.Configs.Add(limitGear);
            ret.Add(limitSet);

            //间断充配置
            SystemSettingPack intermitSet = new SystemSettingPack(BMSInstance);
            intermitSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig intermit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            // The intermittent-charge entry gets an item source with 75, 1 and 96 and, unlike most
            // entries, is not marked as a text box.
            intermit.SetItemSource(75, 1, 96);
            intermit.CanWrite = true;
            intermit.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetCapacityReleasePercentage is given the whole BMS, like the other
                        // write builders.
                        SendPack sp = runT.SetCapacityReleasePercentage(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            intermitSet.Configs.Add(intermit);
            ret.Add(intermitSet);

            //电量
            SystemSettingPack electric = new SystemSettingPack(BMSInstance);
            electric.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            // The three capacity entries have no commands of their own; they are only displayed
            // and edited.
            SystemConfig remainCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            remainCapacity.IsTextBox = true;
            electric.Configs.Add(remainCapacity);
            SystemConfig fullCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            fullCapacity.IsTextBox = true;
            electric.Configs.Add(fullCapacity);
            SystemConfig standardCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            standardCapacity.IsTextBox = true;
            electric.Configs.Add(standardCapacity);
            // The capacity group is read and written as a whole. HasRead and HasWrite are set on
            // the group, and its Read and Write commands cover all three entries, unlike the other
            // groups whose commands sit on single entries.
            electric.HasRead = true;
            electric.HasWrite = true;
            electric.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // One SendPack built by SetPACKCapacityInfo from the whole BMS carries the
                        // capacity write for the group.
                        SendPack sp = runT.SetPACKCapacityInfo(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            electric.Read = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The capacity read, like the limit read, is built for runTBMS.SelectPack
                        // only.
                        SendPack sp = runT.GetPACKCapacityInfo(runTBMS.SelectPack);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ret.Add(electric);

            //循环次数
            SystemSettingPack circle = new SystemSettingPack(BMSInstance);
            circle.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig circleFinish = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // The cycle-count entry gets an item source ending at 65535, while the Write below
            // applies its own separate check before sending.
            circleFinish.SetItemSource(0, 1, 65535);
            circleFinish.IsTextBox = true;
            circleFinish.CanWrite = true;
            circleFinish.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                // The range check runs before any services are resolved and before the connection
                // check. For example, 100 passes, while 65535 and -1 fail, and a failing value
                // sends nothing and shows nothing.
                if (runTBMS.SystemCfgs[(int)SystemConfigSelectIndex.SYS_CIRCLE].Configs[0].SetValue < 65535 &&
                    runTBMS.SystemCfgs[(int)SystemConfigSelectIndex.SYS_CIRCLE].Configs[0].SetValue >= 0)
                {
                    ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                    if (runTBMS.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // SetNumberOfCharges reads the checked cycle count from the BMS that
                            // the guard just inspected.
                            SendPack sp = runT.SetNumberOfCharges(runTBMS);
                            taskManager.Transfer_Enqueue(sp);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            circle.Configs.Add(circleFinish);
            ret.Add(circle);

            //产品信息
            SystemSettingPack prodSet = new SystemSettingPack(BMSInstance);
            prodSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            // Both product-info entries are marked IsText as well as IsTextBox, unlike the numeric
            // entries above.
            SystemConfig bms = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            bms.IsText = true;
            bms.IsTextBox = true;
            bms.CanWrite = true;
            bms.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The BMS product information is written from the BMS state; this group
                        // has no Read command.
                        SendPack sp = runT.SetBMSProductInformation(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            prodSet.Configs.Add(bms);
            // The pack product-info entry uses the same flags as the BMS entry, and its Write
            // calls SetPACKProductInformation instead.
            SystemConfig pack = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            pack.IsText = true;
            pack.IsTextBox = true;
            pack.CanWrite = true;
            pack.CanWrite = true;
            pack.Write = new RelayCommand(() =>
            {
                BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                if (runTBMS.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sp = runT.SetPACKProductInformation(runTBMS);
                        taskManager.Transfer_Enqueue(sp);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            prodSet.Configs.Add(pack);
            ret.Add(prodSet);

            // The address group is written as a whole through one group-level Write, and its two
            // entries have no commands of their own. Position 0 holds the address and position 1
            // the auto checkbox, and the Write reads them back by those positions.
            SystemSettingPack adrSet = new SystemSettingPack(BMSInstance);
            adrSet.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ADRSetting");
            SystemConfig adr = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ADRSetting"), 0, BMSInstance);
            adr.SetItemSource(0, 1, 0x3f);
            adrSet.Configs.Add(adr);
            SystemConfig adrAuto = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ADRAutoSetting"), 0, BMSInstance);
            adrAuto.SetItemSource(5, 1, 100);
            // The auto entry is a checkbox; its state is what switches the sent byte between a
            // fixed value and the typed address.
            adrAuto.IsCheckBox = true;
            adrSet.Configs.Add(adrAuto);
            adrSet.HasWrite = true;
            adrSet.Write = new RelayCommand(() =>
              {
                  BMS runTBMS = SimpleIoc.Default.GetInstance<BMS>();
                  ConfigManager cfgManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                  TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                  CommunicationLink runT = ServiceLocator.Current.GetInstance<CommunicationLink>(cfgManager.SelectedProtocalName);
                  if (runTBMS.IsConnect)
                  {
                      // Unlike every other command here, this frame is built with this class's
                      // GenCommand and command code 0x91, not by a CommunicationLink method.
                      Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            byte[] param = new byte[1];
                            SendPack sp = new SendPack();
                            // A checked auto box sends the single byte 0xFF in place of an
                            // address; otherwise the typed address from position 0 is sent.
                            if (runTBMS.SystemCfgs[(int)SystemConfigSelectIndex.ADR_SET].Configs[1].BValue)
                            {
                                param = new byte[] { 0xFF };
                            }
                            else
                            {
                                // The int cast truncates the float toward zero, and the byte cast
                                // then keeps only the low 8 bits in the default unchecked context.
                                // For example, 12.7 becomes 12 (0x0C) and 300 becomes 44.
                                param = new byte[] { (byte)(int)runTBMS.SystemCfgs[(int)SystemConfigSelectIndex.ADR_SET].Configs[0].SetValue };
                            }
                            byte cmd = 0x91;
                            // The frame is addressed with runTBMS.Adr as it stands before this
                            // write, while the chosen address or 0xFF travels as the one-byte
                            // parameter.
                            byte[] cmdary = GenCommand(param, runTBMS.Adr, cmd);
                            // The SendPack carries both the full frame and the bare command code,
                            // which are set separately, so both must change together if the code
                            // changes.
                            sp.command = cmdary;
                            sp.cmd = cmd;
                            taskManager.Transfer_Enqueue(sp);
                            taskManager.ContinuePolling(true);
                        });
                  }
              });
            // The address group is added last, after the product-info group.
            ret.Add(adrSet);

            // The caller receives nine groups in the order they were added above.
            return ret;
        }
        #endregion
    }
}
