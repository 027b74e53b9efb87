/*
 * Builds the list of settings groups for this RS-232 protocol: each group is a SystemSettingPack
 * with a localized title, holding SystemConfig rows, and each button on a row (calibrate, reset,
 * read or write) is wired to a RelayCommand. Every command takes the same path when clicked. It
 * resolves the BMS, ConfigManager and TaskManager from SimpleIoc, and the CommunicationLink
 * registered under the selected protocol name. If the BMS is not connected it does nothing.
 * Otherwise, on a thread-pool task, it pauses polling, asks the link for a packet, enqueues that
 * packet and resumes polling. Several commands read or write bms.SystemCfgs by group and row
 * index, and those indices match the order in which groups and rows are added here.
 */
using GalaSoft.MvvmLight.Command;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using RalvaTix.Interface;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_232_BK_V1 : RS232Protocal
    {
        /// <summary>
        /// Returns a new collection on each call, holding eight groups in this order: voltage,
        /// current, battery count, start-up current limit, intermittent charge, capacity, cycle
        /// count and product information. The constructors receive BMSInstance, but the commands
        /// look the BMS up from SimpleIoc when clicked.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // The list order is the group index that later commands use through bms.SystemCfgs, so
            // inserting or moving a group here shifts indices 1, 3 and 6 below.
            ObservableCollection<SystemSettingPack> systemSettingPacks = new ObservableCollection<SystemSettingPack>();
            //【电压校准】
            SystemSettingPack volVerify1 = new SystemSettingPack(BMSInstance);
            // Group 0 has a single row, so it holds only the total-voltage calibration.
            volVerify1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            // The row is a text box with a Calibrate button only. It has no reset, read or write
            // command.
            SystemConfig sys0IC100 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() =>
            {
                // The services are resolved inside the command rather than once outside it, so
                // each click uses the instances registered at that moment.
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                // The connection check runs on the clicking thread before any work is scheduled.
                // When it is false the click is silently ignored and polling is never touched.
                if (bms.IsConnect)
                {
                    // StartNew runs the send sequence on the thread pool, so the caller returns at
                    // once. Nothing waits on or observes the task.
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused first, so the calibration packet is built and queued
                        // while no polling cycle is active.
                        taskManager.StopPolling(true);                        
                        // The link builds the packet from the whole bms object, reading whatever
                        // state the builder needs from it.
                        var sendpack = link.CalibrationTotalVoltage(bms);
                        // Queuing only hands the packet to the TaskManager. Whether it is sent
                        // before ContinuePolling takes effect depends on TaskManager.
                        taskManager.Transfer_Enqueue(sendpack);
                        // Resumes polling with the same true flag that was passed to StopPolling.
                        // Every command in this method keeps this stop, build, enqueue, continue
                        // order.
                        taskManager.ContinuePolling(true);
                    });
                }
            })};

            // Add the row before adding the pack, so the pack is complete when it joins the list.
            volVerify1.Configs.Add(sys0IC100);
            systemSettingPacks.Add(volVerify1);
            //【装置电流配置】 0x8f20	0x0002         
            SystemSettingPack volVerify2 = new SystemSettingPack(BMSInstance);
            // Group 1 holds three rows in a fixed order: charge current at 0, zero current at 1
            // and discharge current at 2. The reset commands rely on that order.
            volVerify2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            // Charge current has both a Calibrate command and a Reset command. Both of them send
            // the packet built by CalibrationChargingCurrent.
            SystemConfig sys0IC200 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true, Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var sendpack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }), CanReset = true, Reset = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The reset writes 0 into group 1, row 0 (this charge-current row, in the
                        // order built here) on the background thread. It then reuses the
                        // calibration builder, so a reset is a calibration sent after the value
                        // has been zeroed.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;//置零
                        var sendpack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
        };
            // The zero-current row has CanCalibration but no reset. Its command sends
            // CurrentZeroCalibration instead of a value-based calibration.
            SystemConfig sys0IC300 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Only the packet builder differs from the charge-current calibration. The
                        // connection check and the polling pause are the same.
                        var sendpack = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
        };
            // Discharge current mirrors charge current. Its Calibrate and Reset commands both go
            // through CalibrationDisChargingCurrent.
            SystemConfig sys0IC400 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true, Calibration = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);

                        var sendpack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }), CanReset = true, Reset = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Writes 0 into group 1, row 2, which is this discharge-current row given
                        // the three Add calls below. Adding another row before it would make the
                        // reset zero a different row.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;//置零
                        var sendpack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
        };

            // The add order sets the row indices used by the two reset commands above: 200 at 0,
            // 300 at 1 and 400 at 2.
            volVerify2.Configs.Add(sys0IC200);
            volVerify2.Configs.Add(sys0IC300);
            volVerify2.Configs.Add(sys0IC400);
            systemSettingPacks.Add(volVerify2);
            //【电池组数配置】 0x8f70	0x0016     
            SystemSettingPack packNum3 = new SystemSettingPack(BMSInstance);
            // Group 2 has a single write-only row for the battery count.
            packNum3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig sys0IC500 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance) { IsTextBox = true, CanWrite = true
            , Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // SetNumberOfBattery receives the whole bms object. The typed value
                        // reaches the device only through state the builder reads from it.
                        var sendpack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
        };
            packNum3.Configs.Add(sys0IC500);
            systemSettingPacks.Add(packNum3);
            //【充电限流参数配置】 0x8fc4	0x0009
            SystemSettingPack limitConfig4 = new SystemSettingPack(BMSInstance);
            limitConfig4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            // The start-up current row can both write and read. Write passes the whole bms object,
            // while Read passes only bms.SelectPack.
            SystemConfig sys0IC600 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance) { CanWrite = true, IsTextBox = true
            ,Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var sendpack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }), CanRead = true, Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The read request carries only the selected pack. The reply is handled
                        // outside this command, through the queued transfer.
                        var sendpack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })};
            // The range arguments are passed to SetItemSource and read nowhere in this method.
            sys0IC600.SetItemSource(1, 1, 230);
            // The limit-gear row is a check box at group 3, row 1. Its write command reads the
            // box's own state back through bms.SystemCfgs[3].Configs[1].
            SystemConfig sys0IC700 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance) {CanWrite = true,IsCheckBox = true
            , Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The check box state picks the control category. Checked (BValue true)
                        // sends OpenCurrentLimit, unchecked sends CloseCurrentLimit, and both are
                        // addressed to bms.SelectPack.
                        var sendpack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.OpenCurrentLimit: ControlCategory.CloseCurrentLimit,bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
        };
            // Adding this row after sys0IC600 puts it at index 1, which is the index the write
            // command above relies on.
            sys0IC700.SetItemSource(5, 1, 100);
            limitConfig4.Configs.Add(sys0IC600);
            limitConfig4.Configs.Add(sys0IC700);
            systemSettingPacks.Add(limitConfig4);
            //【充电间歇配置】 2017-11-25新
            SystemSettingPack limitConfig5 = new SystemSettingPack(BMSInstance);
            limitConfig5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            // This row sets neither IsTextBox nor IsCheckBox, unlike the other writable rows. It
            // has only a Write command, backed by SetCapacityReleasePercentage.
            SystemConfig sys0IC800 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance) { CanWrite = true
            ,Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                    //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var sendpack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
        };
            // The only place these three values appear in this method is the call to
            // SetItemSource.
            sys0IC800.SetItemSource(75, 1, 96);
            limitConfig5.Configs.Add(sys0IC800);
            systemSettingPacks.Add(limitConfig5);

            //根据容量信息     0xa0e4	0x000c
            SystemSettingPack volashortVal = new SystemSettingPack(BMSInstance);
            volashortVal.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            // The three capacity rows are plain text boxes with no commands of their own. Reading
            // and writing happen at pack level through HasRead, HasWrite, Read and Write.
            SystemConfig sys0IC1100 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance) { IsTextBox = true };
            SystemConfig sys0IC1300 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance) { IsTextBox = true };
            SystemConfig sys0IC1400 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance) { IsTextBox = true };
            volashortVal.Configs.Add(sys0IC1100);
            volashortVal.Configs.Add(sys0IC1300);
            volashortVal.Configs.Add(sys0IC1400);

            // Setting both flags makes this group the only one here with pack-level Read and Write
            // commands.
            volashortVal.HasRead = true;
            volashortVal.HasWrite = true;
            // A single pack-level write sends all capacity values together, through one
            // SetPACKCapacityInfo packet built from bms.
            volashortVal.Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                     //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Unlike the row commands, this write is not tied to any one row, so the
                        // link builds a packet covering the whole capacity group.
                        var sendpack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // The pack-level read asks for the capacity information of bms.SelectPack only,
            // matching the pattern of the other read commands.
            volashortVal.Read = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                                                                                                                     //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The packet is only queued here, and no row value is changed by this
                        // command itself.
                        var sendpack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            // This group sits at index 5, and no command in this method refers to it by index.
            systemSettingPacks.Add(volashortVal);
            //【循环容量信息】     
            SystemSettingPack settingPack67 = new SystemSettingPack(BMSInstance);
            // Group 6 holds the cycle-count row, which its own write command reads back as
            // bms.SystemCfgs[6].Configs[0].
            settingPack67.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            // This is the only command whose range check runs before the services are resolved and
            // before the connection is tested.
            SystemConfig sys0IC1510 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance) { IsTextBox = true, CanWrite = true,
            Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                // The value must satisfy 0 ≤ SetValue < 65535. For example, 100 passes on to the
                // connection check, while 65535 or -1 ends the command silently without sending
                // anything.
                if(bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                    var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    //创建协议对象,内存级单例模式
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                    //判断是否处于连接状态
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            // SetNumberOfCharges receives the whole bms object after the range
                            // check on the value held in group 6, row 0.
                            var sendpack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(sendpack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            })
        };
            // The range arguments go to SetItemSource. The write command does its own separate
            // check on SetValue.
            sys0IC1510.SetItemSource(0, 1, 65535);
            settingPack67.Configs.Add(sys0IC1510);
            systemSettingPacks.Add(settingPack67);

            //【产品信息配置】 0x8fa4	0x3004    
            SystemSettingPack limitConfig8 = new SystemSettingPack(BMSInstance);
            limitConfig8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            // Both product-information rows set IsText as well as IsTextBox, and both have only a
            // Write command.
            SystemConfig sys0IC1610 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true, CanWrite = true
            , Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var sendpack = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
            };
            // The second product row mirrors the first but writes through
            // SetPACKProductInformation instead of SetBMSProductInformation.
            SystemConfig sys0IC1630 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance) {IsText = true, IsTextBox = true, CanWrite = true
            , Write = new RelayCommand(() =>
            {
                var bms = SimpleIoc.Default.GetInstance<BMS>();
                var configManager = SimpleIoc.Default.GetInstance<ConfigManager>();
                var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                //创建协议对象,内存级单例模式
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);//之后规定为通过Ioc获取对象
                //判断是否处于连接状态
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Each product row sends its own packet, so the two texts are written by
                        // separate clicks and separate transfers.
                        var sendpack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(sendpack);
                        taskManager.ContinuePolling(true);
                    });
                }
            })
            };
            // The rows are added in the order of the two Write commands. No command in this method
            // refers to these rows by index.
            limitConfig8.Configs.Add(sys0IC1610);
            limitConfig8.Configs.Add(sys0IC1630);
            // This is the eighth group added, at index 7, completing the order that the
            // index-based commands above depend on.
            systemSettingPacks.Add(limitConfig8);
            // The caller receives a fresh collection. Its commands resolve their services only
            // when invoked, so building the list sends nothing to the device.
            return systemSettingPacks;
        }
    }
}
