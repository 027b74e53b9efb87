/*
 * Builds the groups of system settings that the settings view shows for this protocol, and links
 * each entry to the command that reads, writes, calibrates or resets it on the device.
 * GenSystemSettingPack fills SystemSettingPack groups with SystemConfig entries and attaches
 * RelayCommands, either to single entries or to a whole group. When run, each command looks up the
 * BMS, ConfigManager, TaskManager and the CommunicationLink of the selected protocol. It does
 * nothing unless the BMS is connected. Otherwise a background task pauses polling, builds a
 * SendPack, queues it and resumes polling. The Ethernet server and client writes build their own
 * payloads with GenCommand.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Interface;
using CommonServiceLocator;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// RS485通信协议
    /// TELREZO RS485协议 v1.1
    /// 链式
    /// </summary>
    public partial class BS_PACE_RS485_LS_V11 : RS485Protocal
    {
        /// <summary>
        /// 生成系统配置
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // The commands never read the local pack or config variables. Each one finds its
            // values in bms.SystemCfgs when it runs, through SystemConfigIndex and an index enum
            // for its group.
            ObservableCollection<SystemSettingPack> packs = new ObservableCollection<SystemSettingPack>();

            //校准
            //电压//电流
            SystemSettingPack pack = new SystemSettingPack(BMSInstance);
            // Each title and entry label is looked up by resource key once, here, while the list
            // is built.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");

            // The total-voltage entry has a calibration command only, with no read or write.
            // CalibrationTotalVoltage takes the value from the BMS model that is passed in, not
            // from this local config.
            SystemConfig config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            config.IsTextBox = true;
            //总压校准
            config.CanCalibration = true;
            // Every command below follows the same steps: look up the services when clicked, check
            // IsConnect, then do the device work on a background task.
            config.Calibration = new RelayCommand(() =>
            {
                // The services come from SimpleIoc inside the command, not when the list is built.
                // A click therefore uses whichever BMS and TaskManager are registered at that
                // moment.
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();

                // The link is taken by key from ServiceLocator using
                // ConfigManager.SelectedProtocalName as it reads at click time. The frame is built
                // by the link for the protocol selected then.
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    // If the BMS is not connected, the command ends here with no notice. Otherwise
                    // the work moves to a thread-pool task so the UI thread returns at once. On
                    // that task StopPolling, the enqueue and ContinuePolling run in that order, so
                    // the command is queued while polling is paused.
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();

                        // The link returns the SendPack ready to queue. This task only queues it
                        // and does not wait for or inspect any reply.
                        SendPack data = imp.CalibrationTotalVoltage(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);
            // The order of Add calls fixes the order of entries in a group. The voltage group
            // holds only this total-voltage entry.
            pack.Configs.Add(config);
            // First group in the returned list.
            packs.Add(pack);


            // The pack and config variables are pointed at new objects for each group. Groups
            // already added keep their own instances.
            pack = new SystemSettingPack(BMSInstance);
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");

            // The charge-current entry has two commands. Calibration sends
            // CalibrationChargingCurrent with the value the model holds. Reset writes a zero into
            // the model first and then sends that same calibration frame.
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            config.CanCalibration = true;
            config.IsTextBox = true;
            config.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // The value the model holds for charging-current calibration is sent
                        // unchecked; no range is enforced here.
                        SendPack data = imp.CalibrationChargingCurrent(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);
            //零点校准
            config.CanReset = true;
            // Reset reuses the charge calibration frame instead of a separate zero command. Only
            // the value it places in the model first is different.
            config.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    // On the background task, before the frame is built, SetValue at SYS_PARA3_CFG
                    // / INDEX_ZERO_CURRENT is overwritten with 0. That means
                    // CalibrationChargingCurrent runs after the slot holds zero. Whatever the user
                    // had typed into that slot is replaced and is not put back afterwards.
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        //预先设置零点的值
                        bms.SystemCfgs[(int)SystemConfigIndex.SYS_PARA3_CFG].Configs[(int)CURRENT_CFG_IDX.INDEX_ZERO_CURRENT].SetValue = 0;
                        //发送
                        SendPack data = imp.CalibrationChargingCurrent(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            // The charge-current entry is added first, ahead of the zero-current and
            // discharge-current entries.
            pack.Configs.Add(config);

            //电流校准
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            // The zero-current entry has only Calibration. It sends CurrentZeroCalibration, a
            // different frame from the ones sent by the Reset commands of the entries on either
            // side.
            config.IsTextBox = true;
            //电流校准
            config.CanCalibration = true;
            config.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // CurrentZeroCalibration builds the zero-point frame from the BMS model
                        // passed in.
                        SendPack data = imp.CurrentZeroCalibration(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);
            pack.Configs.Add(config);

            //电流校准
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            // The discharge-current entry follows the charge entry: Calibration sends
            // CalibrationDisChargingCurrent. Reset sets a model slot to zero and then sends that
            // same frame.
            config.CanCalibration = true;
            config.IsTextBox = true;
            config.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();

                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();

                        // The discharge calibration value is read from the model by the link, with
                        // no range check here.
                        SendPack data = imp.CalibrationDisChargingCurrent(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            //零点校准
            config.CanReset = true;
            // This Reset sets SYS_PARA3_CFG / INDEX_DISCHARGE_CURRENT to zero, not the
            // INDEX_ZERO_CURRENT slot used by the charge entry's Reset. It then sends
            // CalibrationDisChargingCurrent.
            config.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        //预先设置零点的值
                        bms.SystemCfgs[(int)SystemConfigIndex.SYS_PARA3_CFG].Configs[(int)CURRENT_CFG_IDX.INDEX_DISCHARGE_CURRENT].SetValue = 0;
                        SendPack data = imp.CalibrationDisChargingCurrent(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.Configs.Add(config);

            // The current group ends with three entries in this order: charge current, zero
            // current, discharge current.
            packs.Add(pack);


            //BMS电池总数设置
            pack = new SystemSettingPack(BMSInstance);
            // The battery-count group has one writable entry and no read command.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            //电池总数
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            config.IsTextBox = true;
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();

                        // SetNumberOfBattery is given the whole BMS and reads the count from that
                        // model when the task runs.
                        SendPack data = imp.SetNumberOfBattery(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.Configs.Add(config);

            packs.Add(pack);

            //充放电控制
            //起始电流参数设定
            pack = new SystemSettingPack(BMSInstance);
            // Start-up current and current-limit gear share this group. Each entry has its own
            // write, and each write sends its own frame.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            //单位
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // SetItemSource is given 1, 1 and 230 here. The write command does not check the value
            // against these, so whatever the model holds is sent.
            config.SetItemSource(1, 1, 230);
            config.CanWrite = true;

            config.IsTextBox = true;
            config.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // Writes pass the whole BMS to the link.
                        SendPack data = imp.SetCurrentLimitParameters(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            //读取指令
            config.CanRead = true;
            // The read passes only bms.SelectPack to ReadCurrentLimitParameters, so the request
            // goes to the pack selected at click time.
            config.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        SendPack data = imp.ReadCurrentLimitParameters(bms.SelectPack);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.Configs.Add(config);

            //限流档位
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            // The gear entry is a check box. Its write switches current limiting on or off and
            // sends no numeric value.
            config.SetItemSource(5, 1, 100);

            config.IsCheckBox = true;
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // The check box state chooses the frame. If BValue at CONTROL_CFG /
                        // INDEX_CURRENT_LIMIT is true, OPEN_CURRENT_LIMITING is sent; if false,
                        // CLOSE_CURRENT_LIMITING. Both go to bms.SelectPack. The flag is read on
                        // the background task, not at the moment of the click.
                        SendPack data = imp.ControlCommand(bms.SystemCfgs[(int)SystemConfigIndex.CONTROL_CFG].Configs[(int)CONTROL_CFG_IDX.INDEX_CURRENT_LIMIT].BValue ? ControlCategory.OPEN_CURRENT_LIMITING : ControlCategory.CLOSE_CURRENT_LIMITING, bms.SelectPack);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.Configs.Add(config);

            packs.Add(pack);

            //间歇充放电参数设定
            pack = new SystemSettingPack(BMSInstance);
            // The intermittent-charge group holds one writable entry.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            //间歇充放电上限

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            // This entry is neither a text box nor a check box and is given 75, 1 and 96 through
            // SetItemSource. SetCapacityReleasePercentage sends the model value without a range
            // check here.
            config.SetItemSource(75, 1, 96);
            config.CanWrite = true;
            config.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        SendPack data = imp.SetCapacityReleasePercentage(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.Configs.Add(config);
            packs.Add(pack);

            ///////////////////////////////////////////////////////////
            //电池剩余信息
            pack = new SystemSettingPack(BMSInstance);
            // Capacity group. Its three entries have no commands of their own. Read and write are
            // done for the whole group, each with one SendPack that covers all three values.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            //剩余容量

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);

            //满充容量
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);

            config.IsTextBox = true;
            pack.Configs.Add(config);

            //设计容量
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            config.IsTextBox = true;
            pack.Configs.Add(config);

            // In this method, HasRead and HasWrite are set to true only where the matching group
            // command is also assigned. Groups without them rely on per-entry commands.
            pack.HasRead = true;
            pack.HasWrite = true;
            //写参数
            pack.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // SetPACKCapacityInfo takes all three capacity values from the BMS model
                        // in one frame.
                        SendPack data = imp.SetPACKCapacityInfo(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            //读指令
            pack.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // The group read asks for the capacity data of the selected pack only.
                        SendPack data = imp.GetPACKCapacityInfo(bms.SelectPack);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);
            packs.Add(pack);

            //控制次数
            pack = new SystemSettingPack(BMSInstance);
            // The cycle-count group has one writable entry.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");

            //循环次数

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            // SetItemSource is given 0, 1 and 65535 for the cycle count.
            config.SetItemSource(0, 1, 65535);

            config.IsTextBox = true;
            config.CanWrite = true;
            // Unlike the other writes, this one checks the value before it looks up any services
            // or touches polling.
            config.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                // SetValue must be at least 0 and strictly below 65535. For example, 65534 passes
                // and is sent, while 65535 or -1 fails. A failing value ends the command silently:
                // no notice, and polling is left alone because StopPolling has not yet run.
                if (bms.SystemCfgs[(int)SystemConfigIndex.CONTOL_TIMES].Configs[(int)CONTOL_TIMES_IDX.INDEX_CONTROL_TIMES].SetValue < 65535 && bms.SystemCfgs[(int)SystemConfigIndex.CONTOL_TIMES].Configs[(int)CONTOL_TIMES_IDX.INDEX_CONTROL_TIMES].SetValue >= 0)
                {
                    ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                    //模拟发送数据
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            //停止轮询
                            taskManager.StopPolling();
                            // SetNumberOfCharges builds its frame from the same model slot that
                            // was range-checked above.
                            SendPack data = imp.SetNumberOfCharges(bms);
                            //指令放入发送队列
                            taskManager.Transfer_Enqueue(data);
                            //恢复轮询
                            taskManager.ContinuePolling();
                        });
                    }
                }
            }, false);

            pack.Configs.Add(config);
            packs.Add(pack);

            //产品信息
            pack = new SystemSettingPack(BMSInstance);
            // Product-information group. It has two string entries, each with its own write, and
            // no read command.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");

            //BMS产品信息

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            // IsText marks this as a string entry shown in a text box.
            config.IsText = true;
            config.IsTextBox = true;
            config.CanWrite = true;

            //写参数
            config.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // SetBMSProductInformation takes the BMS product text from the model.
                        SendPack data = imp.SetBMSProductInformation(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.Configs.Add(config);

            //PACE产品信息

            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            config.IsText = true;
            config.IsTextBox = true;
            config.CanWrite = true;
            config.CanWrite = true;

            //写参数
            config.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);

                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // SetPACKProductInformation takes the pack product text from the model.
                        SendPack data = imp.SetPACKProductInformation(bms);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.Configs.Add(config);
            packs.Add(pack);

            //网口通讯
            //网口通讯服务器
            pack = new SystemSettingPack(BMSInstance);

            // Ethernet server group. Its six string entries have no commands of their own and are
            // read and written together through the group commands. The write command finds them
            // by EthernetServerConfigIndex, not by their position here.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("EthernetServer");
            //Eternet配置

            //1、设置本机IP地址
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("LocalIP"), 0, BMSInstance);
            // The write reads this value as INDEX_LOCAL_IP through SetStrValue and packs it into
            // payload bytes 1 to 4.
            config.IsText = true;
            config.IsTextBox = true;
            pack.Configs.Add(config);

            //2、设置MAC地址
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("MAC"), 0, BMSInstance);
            // Read as INDEX_MAC and converted with StringToByteArray into payload bytes 5 to 10.
            config.IsText = true;
            config.IsTextBox = true;
            pack.Configs.Add(config);

            //3、设置子网掩码
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Mask"), 0, BMSInstance);
            // Read as INDEX_SUBNET_MASK and packed into payload bytes 11 to 14.
            config.IsText = true;
            config.IsTextBox = true;

            pack.Configs.Add(config);
            //4、设置网关
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("Gateway"), 0, BMSInstance);
            // Read as INDEX_DEFAULT_GATEWAY and packed into payload bytes 15 to 18.
            config.IsText = true;
            config.IsTextBox = true;

            pack.Configs.Add(config);
            //5、设置DNS服务器
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("DNS"), 0, BMSInstance);
            // Read as INDEX_DNS and packed into payload bytes 19 to 22.
            config.IsText = true;
            config.IsTextBox = true;

            pack.Configs.Add(config);
            //6、设置本地端口
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("LocalPort"), 0, BMSInstance);
            // Read as LOCAL_PORT, parsed as an int and stored big-endian in payload bytes 23 and
            // 24.
            config.IsText = true;
            config.IsTextBox = true;
            //读取
            pack.Configs.Add(config);
            // The group read fetches the Ethernet settings in one request.
            pack.HasRead = true;
            pack.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // GetSpecialPara is sent to the selected pack. The client group's Read
                        // sends this same request.
                        SendPack data = imp.GetSpecialPara(bms.SelectPack);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.HasWrite = true;
            pack.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //特殊参数

                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // The server payload is built by hand here instead of by the link. The
                        // SendPack is filled only after every field has passed its check.
                        SendPack data = new SendPack();

                        // 25 bytes (7 + 18): byte 0 is the role flag, 1-4 local IP, 5-10 MAC,
                        // 11-14 mask, 15-18 gateway, 19-22 DNS, 23-24 port.
                        byte[] temp = new byte[7 + 18];

                        // The role byte is 0x00 here and 0x01 in the client write. Both payloads
                        // use command byte 0xF2, so they differ only in this byte and in their
                        // length.
                        temp[0] = 0x00;//服务器

                        //1、本机IP
                        byte[] ipBytes = IsIPAddress(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_SERVER].Configs[(int)EthernetServerConfigIndex.INDEX_LOCAL_IP].SetStrValue);
                        // A null from IsIPAddress counts as an invalid address. Fields are checked
                        // in payload order, and the first bad one stops the write. So only one
                        // notice appears per click, even when several fields are wrong.
                        if (ipBytes == null)
                        {
                            // Notice.Show works on the UI, so from this background task it is sent
                            // to the dispatcher.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            // ContinuePolling is called before each early return because
                            // StopPolling already ran at the top of the task. Without it, the
                            // pause would not be ended on this path.
                            return;
                        }
                        else
                        {
                            // The first four bytes of the returned array are copied into bytes 1
                            // to 4, in the order IsIPAddress returns them.
                            temp[1] = ipBytes[0];
                            temp[2] = ipBytes[1];
                            temp[3] = ipBytes[2];
                            temp[4] = ipBytes[3];
                        }
                        //2、MAC
                        byte[] macBytes = StringToByteArray(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_SERVER].Configs[(int)EthernetServerConfigIndex.INDEX_MAC].SetStrValue);
                        // If StringToByteArray returns null for the MAC text, the write fails and
                        // the MACNotice message is shown.
                        if (macBytes == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("MACNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            // Six MAC bytes fill positions 5 to 10 in the order they were
                            // converted.
                            temp[5] = macBytes[0];
                            temp[6] = macBytes[1];
                            temp[7] = macBytes[2];
                            temp[8] = macBytes[3];
                            temp[9] = macBytes[4];
                            temp[10] = macBytes[5];
                        }

                        ///3、设置子网掩码
                        byte[] maskBytes = IsIPAddress(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_SERVER].Configs[(int)EthernetServerConfigIndex.INDEX_SUBNET_MASK].SetStrValue);
                        // Mask, gateway and DNS all reuse the IPNotice message, so the notice does
                        // not say which of these fields was wrong.
                        if (maskBytes == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            // The mask fills bytes 11 to 14.
                            temp[11] = maskBytes[0];
                            temp[12] = maskBytes[1];
                            temp[13] = maskBytes[2];
                            temp[14] = maskBytes[3];
                        }

                        ////4、设置网关
                        byte[] gatewayBytes = IsIPAddress(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_SERVER].Configs[(int)EthernetServerConfigIndex.INDEX_DEFAULT_GATEWAY].SetStrValue);
                        if (gatewayBytes == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            // The gateway fills bytes 15 to 18.
                            temp[15] = gatewayBytes[0];
                            temp[16] = gatewayBytes[1];
                            temp[17] = gatewayBytes[2];
                            temp[18] = gatewayBytes[3];
                        }

                        //5、设置DNS服务器
                        byte[] dnsBytes = IsIPAddress(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_SERVER].Configs[(int)EthernetServerConfigIndex.INDEX_DNS].SetStrValue);
                        if (dnsBytes == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            // DNS fills bytes 19 to 22, the last address block before the port.
                            temp[19] = dnsBytes[0];
                            temp[20] = dnsBytes[1];
                            temp[21] = dnsBytes[2];
                            temp[22] = dnsBytes[3];
                        }

                        //6、设置本地端口
                        int localPort;
                        // The port text must parse as an int. If not, the notice joins the
                        // LocalPort label and the HasErr text. There is no range check, so only
                        // the low 16 bits of larger values reach the payload.
                        if (!int.TryParse(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_SERVER].Configs[(int)EthernetServerConfigIndex.LOCAL_PORT].SetStrValue, out localPort))
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("LocalPort") + ResourceManager.Current.GetStringResourceByKey("HasErr"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            return;
                        }
                        // The port is stored big-endian. Example: 502 is 0x01F6, giving 0x01 then
                        // 0xF6. 70000 is 0x11170, giving 0x11 then 0x70, which the device receives
                        // as port 4464.
                        temp[23] = (byte)(localPort >> 8);//高位在前， 低位在后
                        temp[24] = (byte)localPort;

                        byte cmd = 0xF2;
                        // GenCommand is given the payload, the BMS address bms.Adr and the command
                        // byte. Its result becomes the frame that is queued, and data.cmd keeps
                        // the command byte with it.
                        var res = GenCommand(temp, bms.Adr, cmd);
                        //指令
                        data.command = res;
                        data.cmd = cmd;
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);
            // Ninth group: Ethernet server settings.
            packs.Add(pack);

            //网口通讯客户端
            pack = new SystemSettingPack(BMSInstance);
            // Ethernet client group. It has two string entries, remote IP and remote port, read
            // and written through group commands.
            pack.Title = ResourceManager.Current.GetStringResourceByKey("EthernetClient");
            //远程IP
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("RemoteIP"), 0, BMSInstance);
            config.IsText = true;
            config.IsTextBox = true;
            pack.Configs.Add(config);

            //端口号
            config = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("RemotePort"), 0, BMSInstance);
            config.IsText = true;
            config.IsTextBox = true;

            pack.Configs.Add(config);
            // Read uses the same GetSpecialPara request as the server group.
            pack.HasRead = true;

            //读
            pack.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // The same request as the server Read, sent to the selected pack.
                        SendPack data = imp.GetSpecialPara(bms.SelectPack);
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);

            pack.HasWrite = true;
            pack.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink imp = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                //模拟发送数据
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        //停止轮询
                        taskManager.StopPolling();
                        // The client payload is 7 bytes: role flag 0x01 at byte 0, remote IP in
                        // bytes 1 to 4, remote port big-endian in bytes 5 and 6.
                        SendPack data = new SendPack();
                        //特殊参数
                        byte[] temp = new byte[7];
                        temp[0] = 0x01;//客户端

                        //1、远程IP
                        byte[] ipBytes = IsIPAddress(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_CLIENT].Configs[(int)EthernetClientConfigIndex.INDEX_REMOTE_IP].SetStrValue);
                        // Same null check and IPNotice as the server IP. Polling resumes before
                        // the early return.
                        if (ipBytes == null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("IPNotice"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            return;
                        }
                        else
                        {
                            temp[1] = ipBytes[0];
                            temp[2] = ipBytes[1];
                            temp[3] = ipBytes[2];
                            temp[4] = ipBytes[3];
                        }

                        int remotePort;
                        // Same parsing rule as the local port, with no range check. Example: 8080
                        // is 0x1F90, giving 0x1F in byte 5 and 0x90 in byte 6.
                        if (!int.TryParse(bms.SystemCfgs[(int)SystemConfigIndex.SETTING_ETHERNET_CLIENT].Configs[(int)EthernetClientConfigIndex.INDEX_REMOTE_PORT].SetStrValue, out remotePort))
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                Notice.Show(ResourceManager.Current.GetStringResourceByKey("RemotePort") + ResourceManager.Current.GetStringResourceByKey("HasErr"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning);
                            });
                            //恢复轮询
                            taskManager.ContinuePolling();
                            return;
                        }
                        temp[5] = (byte)(remotePort >> 8);//高位在前， 低位在后
                        temp[6] = (byte)remotePort;

                        // Same command byte as the server write. The device tells the two apart by
                        // the role byte and the payload length.
                        byte cmd = 0xF2;
                        var res = GenCommand(temp, bms.Adr, cmd);
                        //指令
                        data.command = res;
                        data.cmd = cmd;
                        //指令放入发送队列
                        taskManager.Transfer_Enqueue(data);
                        //恢复轮询
                        taskManager.ContinuePolling();
                    });
                }
            }, false);
            packs.Add(pack);
            // Returns ten groups in the order they were built: voltage, current, battery count,
            // start-up current, intermittent charge, capacity, cycle count, product info, Ethernet
            // server, Ethernet client.
            return packs;
        }
    }
}
