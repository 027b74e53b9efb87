/*
 * Schedules request frames to a battery management device over the selected communication link and
 * hands received frames back to that link for parsing. Polling methods build request packs through
 * the link and queue them with Transfer_Enqueue. IntervalDequeue, started by StartSendTask, runs
 * one queued send at a time, and each send waits up to about 3 s for the Analysed flag. Replies
 * arrive through the messenger, are tagged with the last sent command in RegisterCMD and are taken
 * by the AnalyseData loop; CAN and Modbus polling send directly instead. PollingControl, Analysed,
 * IsRun and the communication counter are shared across background tasks. The class also creates
 * and fills an SQLite table of per-pack records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Globalization;
using static GalaSoft.MvvmLight.Threading.DispatcherHelper;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.ViewModel.Monitoring;
using CommonServiceLocator;
using RalvaTix.Abstract;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

namespace RalvaTix.Model
{
    public class TaskManager : ViewModelBase
    {
        /// <summary>
        /// One queued unit of work: a closure per request pack, built in Transfer_Enqueue and run
        /// by IntervalDequeue.
        /// </summary>
        public delegate void TransmitFunc();

        private ConfigManager configManager;
        private BMS BMSInstance;

        /// <summary>
        /// Pending sends. The queue object itself is the lock for Enqueue, Dequeue and Clear,
        /// because these run on different threads.
        /// </summary>
        private Queue<TransmitFunc> TransmitFuncQueue = new Queue<TransmitFunc>();
        /// <summary>
        /// Keeps the pack-cycling task started by PollingCtrl alive; it is cleared when a false
        /// message arrives.
        /// </summary>
        private bool pollingCtrl;
        private int pack1 = 0;

        /// <summary>
        /// Command and pack of the most recent send. RegisterCMD copies them onto the next received
        /// pack so the parser knows which request that pack answers.
        /// </summary>
        private RecivePack Sended = new RecivePack();

        /// <summary>
        /// Serialises the bodies of queued sends, so only one wait-and-send runs at a time.
        /// </summary>
        object _lock = new object();

        public TaskManager(ConfigManager config, BMS bms)
        {
            configManager = config;
            BMSInstance = bms;

            // Both registrations use tokens, so only messages sent with "RegisterCMD" or
            // "PollingCtrl" reach these handlers.
            Messenger.Default.Register<RecivePack>(this, "RegisterCMD", RegisterCMD);
            Messenger.Default.Register<bool>(this, "PollingCtrl", PollingCtrl);
        }

        /// <summary>
        /// When the flag is true, starts a background task that cycles the selected pack through
        /// BMSInstance.PACKS. When it is false, stops the cycling and returns the selection to pack
        /// 0. Only RS232 and RS485 links react; other link types ignore the message.
        /// </summary>
        private  void PollingCtrl(bool obj)
        {
            switch (ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).LinkType)
            {
                case CommunicationLinkType.RS232:
                    {
                        if (obj)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                pollingCtrl = true;
                                while (pollingCtrl)
                                {
                                    foreach (string keys in BMSInstance.PACKS)
                                    {
                                        // The "0xFF" entry is skipped because int.Parse below
                                        // would not accept it. Once pollingCtrl is cleared,
                                        // continue runs through the rest of the list without
                                        // waiting, so the while loop ends quickly.
                                        if (keys == "0xFF" || !pollingCtrl) continue;

                                        // Polling pauses for 1.2 s, and the queue and pending
                                        // reply are cleared before the switch, so no request or
                                        // answer for the previous pack carries over. Each pack
                                        // then gets about 1.8 s of polling, about 3 s per pack in
                                        // total.
                                        PollingControl = false;
                                        System.Threading.Thread.Sleep(1200);
                                        InitTask();
                                        // Pack keys are 1-based numbers and the selection is
                                        // 0-based: key "3" selects index 2.
                                        SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectPack = int.Parse(keys) - 1;

                                        PollingControl = true;
                                        System.Threading.Thread.Sleep(1800);
                                    }
                                }
                            });
                        }
                        else
                        {
                            // The cycling task sees this flag at its next check and exits; the
                            // selection reset is posted to the UI dispatcher.
                            pollingCtrl = false;

                            CheckBeginInvokeOnUI(() =>
                            {
                                SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectPack = 0;
                            });
                        }
                        break;
                    }
                case CommunicationLinkType.RS485:
                    {
                        if (obj)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                pollingCtrl = true;
                                while (pollingCtrl)
                                {
                                    foreach (string keys in BMSInstance.PACKS)
                                    {
                                        if (!pollingCtrl) continue;

                                        PollingControl = false;
                                        System.Threading.Thread.Sleep(1200);
                                        // Resets the watchdog counter so that the pause for the
                                        // switch is not counted as lost communication.
                                        communication = 0;
                                        InitTask();
                                        SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectPack = int.Parse(keys) - 1;
                                        // The device address follows the pack. For example, key
                                        // "2" with StartAdr 1 gives SelectPack 1 and SelectAdr
                                        // "2".
                                        SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectAdr = ((int.Parse(keys) - 1) + BMSInstance.StartAdr).ToString();

                                        PollingControl = true;
                                        System.Threading.Thread.Sleep(1800);
                                    }
                                }
                            });
                        }
                        else
                        {
                            pollingCtrl = false;

                            CheckBeginInvokeOnUI(() =>
                            {
                                SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectPack = 0;
                                SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectAdr = BMSInstance.StartAdr.ToString();
                            });
                        }
                        break;
                    }
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Creates the table "data" + tableName if it does not exist. It has 12 fixed columns,
        /// followed by BMSNum bms_N columns and TemNum Tem_N REAL columns. For BMSNum 2 and TemNum
        /// 1, the list ends with bms_1, bms_2, Tem_1, giving 15 columns. tableName must be set
        /// before the call and kept the same for InsertData.
        /// </summary>
        public void CreateTable(int BMSNum,int TemNum)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("CREATE TABLE IF NOT EXISTS 'data"+tableName+"' (");
            sql.AppendLine("`date_time` VARCHAR(80) NOT NULL,");
            sql.AppendLine("`current` REAL NOT NULL,");
            sql.AppendLine("`total_voltage` REAL NOT NULL,");
            sql.AppendLine("`soc` REAL NOT NULL,");
            sql.AppendLine("`pack_No` REAL NOT NULL,");
            sql.AppendLine("`full_capacity` REAL NOT NULL,");
            sql.AppendLine("`remaining_capacity` REAL NOT NULL,");
            sql.AppendLine("`warning_msg` VARCHAR(100) NOT NULL,");
            sql.AppendLine("`protect_msg` VARCHAR(100) NOT NULL,");
            sql.AppendLine("`err_msg` VARCHAR(100) NOT NULL,");
            sql.AppendLine("`max_single` REAL NOT NULL,");
            sql.AppendLine("`min_single` REAL NOT NULL,");
            for (int i = 0; i < BMSNum; i++)
            {
                sql.AppendLine("`bms_"+(i+1).ToString()+"` REAL NOT NULL,");
            }

            for (int i = 0; i < TemNum; i++)
            {
                // Only the last Tem line omits the trailing comma, so the column list closes
                // correctly before ");".
                if(i == TemNum - 1)
                {
                    sql.AppendLine("`Tem_" + (i + 1).ToString() + "` REAL NOT NULL");
                }
                else
                {
                    sql.AppendLine("`Tem_" + (i + 1).ToString() + "` REAL NOT NULL,");
                }
            }
            sql.AppendLine(");");
            int result = SQLiteHelper.ExecuteNonQuery(sql.ToString());
            Console.WriteLine("影响行数：" + result);
        }

        /// <summary>
        /// Column values are written by position with no column names. The SingleBMSVoltages and
        /// Temperatures counts must match the BMSNum and TemNum the table was created with, or the
        /// insert fails. Numbers are written with the invariant culture, so a dot always separates
        /// the decimals.
        /// </summary>
        public void InsertData(SinglePackData data)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("insert into data"+tableName+" values(");
            // Text values are wrapped in single quotes after SqlText has escaped them; numbers go
            // through SqlNum unquoted.
            sql.AppendLine("'" + SqlText(data.DataTime)+"',");
            sql.AppendLine(SqlNum(data.Current)+",");
            sql.AppendLine(SqlNum(data.TotalVoltage) + ",");
            sql.AppendLine(SqlNum(data.SOC) + ",");
            sql.AppendLine(SqlNum(data.PackNo) + ",");
            sql.AppendLine(SqlNum(data.FullCapacity) + ",");
            sql.AppendLine(SqlNum(data.RemainingCapacity) + ",");
            sql.AppendLine("'" + SqlText(data.WarnningMsg) + "'"+",");
            sql.AppendLine("'" + SqlText(data.ProtectMsg) + "'" + ",");
            sql.AppendLine("'" + SqlText(data.ErrMsg) + "'" + ",");
            sql.AppendLine(SqlNum(data.SingleMaxVoltage) + ",");
            sql.AppendLine(SqlNum(data.SingleMinVoltage) + ",");
            // Each cell voltage is followed by a comma because the temperature values come after
            // it.
            foreach (var item in data.SingleBMSVoltages)
            {
                sql.AppendLine(SqlNum(item) + ",");
            }
            // The last temperature has no trailing comma, so the value list closes before ");".
            for (int i = 0; i < data.Temperatures.Count(); i++)
            {
                if (i == data.Temperatures.Count() - 1)
                {
                    sql.AppendLine(SqlNum(data.Temperatures[i]));
                }
                else
                {
                    sql.AppendLine(SqlNum(data.Temperatures[i]) + ",");
                }
            }
            sql.AppendLine(");");
            int result = SQLiteHelper.ExecuteNonQuery(sql.ToString());
            Console.WriteLine("影响行数：" + result);
        }

        /// <summary>
        /// Turns a value into the content of an SQL string literal. Null becomes an empty string,
        /// and each single quote is doubled, so "it's" becomes "it''s" and cannot end the literal
        /// early.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Formats a number with the invariant culture so the decimal separator is always a dot.
        /// </summary>
        private static string SqlNum(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void ParallerMonitoringTask()
        {

        }

        /// <summary>
        /// Messenger handler for received frames. It tags the pack with the command, pack selection
        /// and polling flag of the last send, then stores it where the AnalyseData loop picks it
        /// up. A newer frame arriving before the loop runs replaces the stored one.
        /// </summary>
        public void RegisterCMD(RecivePack pack)
        {
            // Sended is read once into a local so all three copied fields come from the same send,
            // even if a queued send replaces Sended meanwhile.
            var sent = Sended;
            pack.cmd = sent.cmd;
            Console.WriteLine((int)pack.cmd);
            pack.PACKCOMMAND = sent.PACKCOMMAND;
            pack.IsPolling = sent.IsPolling;
            RecivePacks = pack;
        }

        bool isRun = false;
        /// <summary>
        /// Starts the dequeue loop and returns 0. Returns -1 when IsRun is already true, so a
        /// second call does not start a second loop. Setting IsRun here also lets the polling and
        /// analysis loops run.
        /// </summary>
        public int StartSendTask()
        {
            var result = -1;
            if (!IsRun)
            {
                IsRun = true;
                Task.Factory.StartNew(() => { IntervalDequeue(); });
                result = 0;
            }
            return result;
        }
        int i = 0;
        public int communication = 0;
        public int errIndex = 0;
        /// <summary>
        /// Watchdog that runs while BMSInstance.IsConnect is true. Every 150 × interval ms it
        /// counts one tick if IsRun is true. StartPolling, the RS485 pack switch and the recovery
        /// branch below reset the count. After disconnection it zeroes the counter and sets the
        /// status to INIT.
        /// </summary>
        public void StartCheckCommunicationStatu()
        {
            CommIndex = false;
            Task.Factory.StartNew(() =>
            {
                while (BMSInstance.IsConnect)
                {
                    System.Threading.Thread.Sleep(150 * interval);
                    if(IsRun)
                    {
                        communication++;
                    }
                    // An errIndex of 1 triggers a recovery: polling is paused, the queue is
                    // cleared and polling resumes. The executing indicator is not touched, and the
                    // tick count restarts.
                    if(errIndex == 1)
                    {
                        errIndex = 0;
                        StopPolling(false);
                        if(configManager.SysConfig.Log) LogHelper.WriteLog("数据解析异常尝试恢复");
                        ContinuePolling(false);
                        communication = 0;
                    }
                    // With interval 1 a tick is 150 ms, so 20 ticks without a reset make 3 s,
                    // matching the log text. The counter is left unchanged here, so while it stays
                    // at 20 or more, each pass repeats this branch and its 3 s wait.
                    if (communication >= 20)
                    {
                        BMSInstance.IsRun = RunStatusEnum.BREAK;
                        if(configManager.SysConfig.Log) LogHelper.WriteLog("3s未接收到通讯帧");
                        BMSInstance.ShowExecuting = false;
                        BMSInstance.ShowErr = false;
                        CommLogHelper.TimeOutTimes++;
                        StopPolling(false);
                        ContinuePolling(false);
                        System.Threading.Thread.Sleep(3000);
                        
                    }
                    else if (CommIndex && IsRun)
                    {
                        // Reached only when fewer than 20 ticks have passed and AnalyseData has
                        // set CommIndex after parsing a frame.
                        BMSInstance.IsRun = RunStatusEnum.RUNNING;
                    }
                }
                communication = 0;
                BMSInstance.IsRun = RunStatusEnum.INIT;
            });
        }

        public bool IsRun
        {
            get
            {
                return isRun;
            }
            set
            {
                isRun = value;
                RaisePropertyChanged("IsRun");
            }
        }
        
        /// <summary>
        /// Runs at most one queued send per pass while IsRun is true, then sleeps 200 × interval ms
        /// even if the queue was empty. With interval 1 that is at most five sends a second.
        /// </summary>
        public void IntervalDequeue()
        {
            while (IsRun == true)
            {
                TransmitFunc func = null;
                lock (TransmitFuncQueue)
                {
                    if(TransmitFuncQueue.Count >0)
                    {
                        func = TransmitFuncQueue.Dequeue();
                    }
                }
                // The send runs outside the queue lock, so Transfer_Enqueue and InitTask are not
                // blocked while a send waits for Analysed.
                func?.Invoke();
                System.Threading.Thread.Sleep(interval * 200);
            }
        }

        public void Transfer_Enqueue(SendPack pack)
        {
            // Queues a closure rather than sending at once; the pack is captured and sent later on
            // the dequeue thread.
            lock (TransmitFuncQueue) TransmitFuncQueue.Enqueue(new TransmitFunc(() =>
            {
                lock (_lock)
                {
                    int j = 0;
                    // Outside test mode, the send waits in 10 ms steps for Analysed. After 300
                    // steps, about 3 s, it returns and the pack is dropped without being sent.
                    if (!configManager.SysConfig.IsTestMode)
                    {
                        while (!Analysed)
                        {
                            System.Threading.Thread.Sleep(10);
                            j++;
                            if (Analysed) break;
                            if (j >= 300) return;
                        }
                    }

                    // Polling requests that come up while polling is paused are discarded;
                    // non-polling requests still go out.
                    if (pack.IsPolling && !PollingControl)
                    {
                        return;
                    }


                    var instance = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    // Sended is replaced before sending so RegisterCMD can tag the reply. Analysed
                    // is then cleared, so the next queued send waits.
                    Sended = new RecivePack(pack.cmd, pack.PACKCOMMAND);
                    if(pack.cmd == 0xaf)
                    {
                        Console.WriteLine(Convert.ToString(pack.cmd,16));
                    }
                    Console.WriteLine(Convert.ToString(pack.cmd, 16));
                    Analysed = false;
                    CommLogHelper.Sendnum++;
                    if (configManager.SysConfig.Log) LogHelper.WriteLog("发送帧"+Convert.ToString(pack.cmd,16)+ ",data:" + BitConverter.ToString(pack.command));
                    instance.SendMessage(pack.command);
                }
            }));
        }

        public void InitTask()
        {
            // Drops every queued send and replaces any unread reply with a fresh RecivePack.
            RecivePacks = new RecivePack();
            lock (TransmitFuncQueue) TransmitFuncQueue.Clear();
        }
        
        public void ModbusStartPolling()
        {
            // Modbus polling bypasses the queue. About every 1.22 s it calls
            // BMSInstance.InitPACKS(0), then calls ModbusPolling on the link if PollingControl is
            // set. It runs only while IsRun is true.
            PollingControl = true;
            Task.Factory.StartNew(() =>
            {
                while (IsRun)
                {
                    BMSInstance.InitPACKS(0);
                    System.Threading.Thread.Sleep(610);
                    if (PollingControl)
                    {
                        ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ModbusPolling();
                    }
                    System.Threading.Thread.Sleep(610);

                }
            });
        }

        /// <summary>
        /// Gate read by every polling loop and by queued polling sends; false pauses polling
        /// without stopping the loops.
        /// </summary>
        public bool PollingControl = false;
        /// <summary>
        /// Set by AnalyseData when a frame is parsed, and read by the watchdog to report RUNNING.
        /// </summary>
        public bool CommIndex = false;

        public void StartPolling()
        {
            // Sets Analysed so the first queued send does not wait. Each second while IsRun is
            // true it queues the four requests from StartGetData1 to StartGetData4. They are sent
            // only once StartSendTask has the dequeue loop running.
            PollingControl = true;
            communication = 0;
            Analysed = true;
            Task.Factory.StartNew(() =>
            {
                // On RS232, the pack count is requested once before the loop starts.
                if(ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).LinkType == CommunicationLinkType.RS232)
                {
                    CheckPACKNUM();
                }
                // The extra version request is queued once, and only when the device shows an
                // internal version and logging is on.
                if(BMSInstance.ShowInternalVersion&&configManager.SysConfig.Log)
                    StartGetData5();
                while (IsRun)
                {
                    
                    if (PollingControl)
                    {
                        StartGetData1();
                        StartGetData2();
                        StartGetData3();
                        StartGetData4();
                    }
                    
                    System.Threading.Thread.Sleep(1000);
                }
            });
        }

        public void StartCANPolling()
        {
            // CAN polling bypasses the queue: each pass sends six requests straight through the
            // link, 50 ms apart, about 300 ms per round.
            PollingControl = true;
            Task.Factory.StartNew(() =>
            {
                CommunicationLink instance = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                while (IsRun)
                {
                    if (PollingControl)
                    {
                        List<byte> CANPollingList= new List<byte>();
                        CANPollingList.Add(0x44);
                        CANPollingList.Add(0x43);
                        CANPollingList.Add(0x42);
                        CANPollingList.Add(0x45);
                        CANPollingList.Add(0x46);
                        CANPollingList.Add(0x47);
                        foreach (var item in CANPollingList)
                        {
                            uint ID = 0;
                            // The target byte is 0x10 + Adr + 1, so Adr 0 gives 0x11. GetId
                            // returns the extended identifier used for the request.
                            uint extendId = CANProtocol.GetId((uint)0x04, (uint)0x0, item,(byte)((Int32)0x10 + BMSInstance.Adr + 1), (uint)0x1, ref ID);
                            instance.CANPolling(extendId);
                            System.Threading.Thread.Sleep(50);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 测试轮询
        /// </summary>
        public void StartTest()
        {
            // Queues only the analog request, roughly once per second while IsRun is true.
            PollingControl = true;
            Task.Factory.StartNew(() =>
            {
                while (IsRun)
                {
                    System.Threading.Thread.Sleep(500);
                    if (PollingControl)
                    {
                        StartGetData1();
                    }
                    System.Threading.Thread.Sleep(500);
                }
            });
        }
        /// <summary>
        /// 继续轮询
        /// </summary>
        public void ContinuePolling(bool ShowEx = true)
        {
            // ShowEx false leaves the executing indicator alone, as the watchdog does. The 300 ms
            // wait comes before Analysed and PollingControl are set again.
            if (ShowEx)
                BMSInstance.ShowExecuting = false;
            System.Threading.Thread.Sleep(300);
            Analysed = true;
            PollingControl = true;
        }
        /// <summary>
        /// 暂停轮询
        /// </summary>
        public void StopPolling(bool ShowEx = true)
        {
            // Polling is disabled first. After 300 ms the queue is cleared and Analysed is set, so
            // a send queued after resuming does not wait for a reply to a dropped request.
            PollingControl = false;
            System.Threading.Thread.Sleep(300);
            if(ShowEx)
            BMSInstance.ShowExecuting = true;
            InitTask();
            Analysed = true;
        }
        /// <summary>
        /// Cleared by each queued send, which makes the next queued send wait. StartPolling,
        /// StopPolling and ContinuePolling set it back to true.
        /// </summary>
        public bool Analysed = true;
        /// <summary>
        /// Timing multiplier: the dequeue loop waits 200 × interval ms and each watchdog tick lasts
        /// 150 × interval ms.
        /// </summary>
        public int interval = 1;
        public void StartAnalyseData()
        {
            Task.Factory.StartNew(() =>
            {
                AnalyseData();
            });
        }

        public void CheckPACKNUM()
        {
            if (BMSInstance.IsConnect && PollingControl)
            {
                var sendpack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetPACKNum(BMSInstance.Adr);
                Transfer_Enqueue(sendpack);
            }
        }

        public void StartGetData1()
        {
            if (BMSInstance.IsConnect && PollingControl)
            {
                
                // With IsFFCommand the request targets 0xFF instead of the selected pack;
                // otherwise SelectPack is narrowed to a byte.
                int Select;
                if(!BMSInstance.IsFFCommand)
                {
                    Select = BMSInstance.SelectPack;
                }
                else
                {
                    Select = 0xFF;
                }
                var sendpack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetPACKAnalog(BMSInstance.Adr, (byte)Select);
                Transfer_Enqueue(sendpack);
            }
        }

        public void StartGetData2()
        {
            if (BMSInstance.IsConnect && PollingControl)
            {
                
                int Select;
                if (!BMSInstance.IsFFCommand)
                {
                    Select = BMSInstance.SelectPack;
                }
                else
                {
                    Select = 0xFF;
                }
                var sendpack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetPACKAlarms(BMSInstance.Adr, (byte)Select);
                Transfer_Enqueue(sendpack);
            }
        }
         
        public void StartGetData3()
        {
            if (BMSInstance.IsConnect && PollingControl)
            {
                var sendpack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetSoftwareVersionInformation(BMSInstance.Adr);
                Transfer_Enqueue(sendpack);
            }
        }

        public void StartGetData4()
        {
            if (BMSInstance.IsConnect && PollingControl)
            {
                var sendpack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetProductInformation(BMSInstance.Adr);
                Transfer_Enqueue(sendpack);
            }
        }

        public void StartGetData5()
        {
            if (BMSInstance.IsConnect && PollingControl)
            {
                var sendpack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetPaceSoftwareVersionInformation(BMSInstance.Adr);
                // The link may return null for this request; in that case nothing is queued.
                if(sendpack!=null)
                Transfer_Enqueue(sendpack);
            }
        }

        public bool GenedColumn = false;
        public bool CreatedTable = false;

        public string tableName = string.Empty;

        public bool LOCKProtocal = false;


        private RecivePack RecivePacks = new RecivePack();
        /// <summary>
        /// 读取帧设置
        /// </summary>
        public void ReadParameter()
        {
            // Parameter reads and writes go straight to the link, bypassing the queue and
            // PollingControl.
            if (BMSInstance.IsConnect)
            {
                ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetParamSetting();
            }
        }
        /// <summary>
        /// 写帧设置
        /// </summary>
        public void WriteParameter()
        {
            if (BMSInstance.IsConnect)
            {
                ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).SetParamSetting();
            }
        }

        int j = 0;

        public void AnalyseData()
        {
            var instance = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
            // CAN links start their own receiving and a monitoring timer, then return at once.
            // Other links check the reply slot every 10 ms while IsRun is true.
            if (instance.LinkType == CommunicationLinkType.CAN)
            {
                var CANinstance =(CANProtocol)instance;
                CANinstance.AutoRecCanMsgStart();
                CANinstance.MonitorAnalysisTimerStart();
                return;
            }
            while (IsRun)
            {
                if (RecivePacks != null)
                {
                    if (RecivePacks.Bytes != null)
                    {
                        var data = RecivePacks;
                        // The slot is emptied before parsing so the same frame is not analysed
                        // twice; RegisterCMD fills it with the next frame.
                        RecivePacks = null;
                        // A reply to a polling request is dropped while polling is paused; replies
                        // to other requests are still parsed.
                        if (PollingControl || !data.IsPolling)
                        {
                            CommLogHelper.ReciveNum++;
                            if(configManager.SysConfig.Log) LogHelper.WriteLog("解析到通讯帧" + Convert.ToString(data.cmd, 16) + ",data:" + BitConverter.ToString(data.Bytes));
                            CommIndex = true;
                            instance.AnalyseData(data);
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
