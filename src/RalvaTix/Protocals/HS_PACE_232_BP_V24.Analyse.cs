/*
 * Each received frame is dispatched on its command byte, and its payload becomes updates to the
 * shared BMSInstance model, the TaskManager singleton and UI-bound collections. Most branches that
 * accept a non-null payload set TaskManager.communication to 0 and Analysed to true, marking the
 * outstanding request as answered. The 42H and 44H rejection paths instead set IsRun to Fail and
 * increment errIndex. Analog (42H) frames rebuild the selected pack's cell and temperature lists,
 * and alarm (44H) frames overlay flags onto those lists only when the counts match, so 42H data
 * must be present first. Configuration replies decode big-endian fields into config objects,
 * advance an "(n/15)" progress label and pulse status flags from background tasks.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PACE协议
    /// </summary>
    public partial class HS_PACE_232_BP_V24 : RS232Protocal
    {
        /// <summary>
        ///                 重写当前协议的数据解析方法
        /// </summary>
        /// <param name="_rpack">接收的数据包</param>
        public override void AnalyseData(RecivePack _rpack)
        {
            //解析指令回传的报文，更新数值
            /* 协议说明：
             *  1、命令标识为0x42,是模拟量数据回传指令界面(F5)下发的数据包，解析数据包进行界面和属性的更新
             *  1、命令标识为0x44,是报警标志回传指令界面(F6)下发的数据包，解析数据包进行界面和属性的更新
             *  3、命令标识为0x90，是BMS上传的组数包，初始化包数
             */
            switch (_rpack.cmd)
            {
                //bms上传组数
                case (byte)BMSCommandEnum.HostUploadNumberPackCommand:		//解析90H
                    {
                        // The 90H reply carries the pack count in its first payload byte. A null
                        // payload falls straight through to break with no state change, the same
                        // convention the other cases follow.
                        if (_rpack.Bytes != null)
                        {
                            // Only Bytes[0] is read, and any further payload bytes are ignored.
                            BMSInstance.InitPACKS(_rpack.Bytes[0]);
                            // TaskManager is resolved from the SimpleIoc default container on each
                            // use. Setting communication to 0 and Analysed to true is how every
                            // accepting branch in this method reports that the pending request was
                            // answered. Rejecting branches leave both untouched and raise errIndex
                            // instead.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.AnalogQuantityCommand:				//解析42H
                    {
                        if (_rpack.Bytes != null)
                        {
                            // PACKAnalog parses the payload using the responding address and
                            // InfoLen. Only packs[0] of the result is used below, so one frame is
                            // applied as data for a single pack, the one at SelectPack.
                            PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            if (analog != null && analog.packs[0] != null)
                            {
                                //总压求和
                                double sum = 0;
                                // CurrentAdr is updated before the plausibility check, so even a
                                // frame that is then discarded moves it to the sender's address.
                                BMSInstance.CurrentAdr = _rpack.adr;

                                //数据丢弃
                                foreach (double item in analog.packs[0].SingleBatteryVoltages)
                                {
                                    // Summing the individual cell voltages gives an independent
                                    // figure to compare against the total voltage reported in the
                                    // same frame.
                                    sum += item;
                                }
                                // The frame is rejected when the cell sum falls outside 80% to
                                // 120% of the reported total. Example: 16 cells at 3300 sum to
                                // 52800. With PackAllVoltage 53000 the window is 42400 to 63600,
                                // so the frame passes. With PackAllVoltage 70000 the window starts
                                // at 56000, so it is dropped.
                                if (sum < analog.packs[0].PackAllVoltage * 0.8 || sum > analog.packs[0].PackAllVoltage * 1.2)
                                {
                                    // Only the log line depends on the SysConfig.Log switch; the
                                    // failure bookkeeping below runs either way.
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    }
                                    // A discarded frame sets the run status to Fail and adds one
                                    // to errIndex. communication and Analysed stay as they were,
                                    // so the request remains marked as unanswered.
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                }
                                else
                                {
                                    // MonitoringData is indexed with SelectPack - 1, so SelectPack
                                    // is 1-based and pack 1 lives in slot 0. The total voltage is
                                    // divided by 1000 and the current on the next line by 100.
                                    // Example: 52800 becomes 52.8, and a current of -250 becomes
                                    // -2.5.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[0].PackAllVoltage / 1000.0;
                                    //更新选中的pack的电流等数据
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[0].PackCurrent / 100.0;
                                    // SOH, SOC and cycle count are copied without scaling.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
                                    // Remaining capacity is stored as received, unlike the A1H
                                    // history path, which multiplies capacities by 10.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;

                                    // The independent voltage and current use the same scaling as
                                    // the pack totals (divide by 1000 and by 100), while the full
                                    // capacity is copied as received.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = analog.packs[0].IndependentVoltage / 1000.0;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = analog.packs[0].IndependentCurrent / 100.0;

                                    // The two aggregate capacity fields are written into the
                                    // selected pack's entry exactly as the frame delivers them.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllFullCapacity = analog.packs[0].AllFullyCapacity;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllRemainCapacity = analog.packs[0].AllRemainingCapacity;

                                    //电芯电压更新，大于0 采集到数据时才更新界面
                                    if (analog.packs[0].BatteryNum > 0)
                                    {
                                        // CheckBeginInvokeOnUI runs the lambda at once when
                                        // already on the UI thread and otherwise queues it to the
                                        // dispatcher. The max/min values computed after this block
                                        // run on the calling thread. They may therefore be
                                        // assigned before a queued rebuild of the list has
                                        // happened.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            // When the list already has entries, the alarm and
                                            // balance flags written by the 44H handler are saved
                                            // by position and reapplied after the rebuild, so a
                                            // voltage refresh does not wipe them. Example: 16 old
                                            // entries and BatteryNum 15 keep the flags for cells 1
                                            // to 15. With BatteryNum 17, cell 17 starts with alarm
                                            // 0 and not balanced.
                                            if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                            {
                                                //记录之前的信息
                                                ObservableCollection<PACKData.AlarmEnum> oldSingleAlarms = new ObservableCollection<PACKData.AlarmEnum>();
                                                // The balance flags are snapshotted alongside the
                                                // alarms so both survive the Clear below.
                                                ObservableCollection<bool> oldSingleBalanced = new ObservableCollection<bool>();
                                                foreach (SingleBatteryVoltage item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                                {
                                                    oldSingleAlarms.Add(item.Alarm);
                                                    oldSingleBalanced.Add(item.IsBalanced);
                                                }
                                                // Clearing and re-adding, rather than updating in
                                                // place, lets the number of cells change from one
                                                // frame to the next.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                                for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                                {
                                                    // Each entry gets the 1-based cell number i + 1 and
                                                    // the voltage at index i. A saved flag is reused
                                                    // only when position i existed in the old list.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(
                                                        new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i], i < oldSingleAlarms.Count ? oldSingleAlarms[i] : 0, i < oldSingleBalanced.Count && oldSingleBalanced[i]));
                                                }
                                            }
                                            else
                                            {
                                                // On the first fill there are no earlier flags, so
                                                // the constructor without alarm and balance values
                                                // is used.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                                for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(
                                                        new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i]));
                                                }
                                            }
                                        });
                                        // Max and Min scan the whole SingleBatteryVoltages array
                                        // as parsed, not just the first BatteryNum entries used
                                        // for the list.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Max();
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Min();
                                        // Array.IndexOf returns the first match, so when two cells
                                        // share the extreme voltage the lower cell number is
                                        // reported. Adding 1 converts to the list's 1-based
                                        // numbering. Example: voltages {3300, 3350, 3350} give
                                        // MaxSingleIndex 2.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                        // The spread is in the same raw units as the cell values.
                                        // Example: 3350 - 3280 = 70.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;

                                    }

                                    //温度更新
                                    if (analog.packs[0].TemperatureNum > 0)
                                    {
                                        // Temperatures are rebuilt through the dispatcher the same
                                        // way as the cell voltages, keeping earlier alarm values
                                        // by position.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            // A non-empty list means a 44H frame may already have
                                            // written temperature alarms, which are carried over
                                            // below.
                                            if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                            {
                                                //记录之前的报警数据
                                                ObservableCollection<PACKData.AlarmEnum> oldTemperatureAlarms = new ObservableCollection<PACKData.AlarmEnum>();
                                                foreach (TemperatureInfo item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                                {
                                                    oldTemperatureAlarms.Add(item.Alarm);
                                                }
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                                for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                                {
                                                    // The label depends on position. All readings except
                                                    // the last two are numbered sensors, the
                                                    // second-to-last gets the MOS header, and the last
                                                    // gets the environment header. Example:
                                                    // TemperatureNum 6 gives sensors 1 to 4, MOS at
                                                    // index 4 and environment at index 5. With
                                                    // TemperatureNum 1 the single reading gets the
                                                    // environment header.
                                                    if (i < analog.packs[0].TemperatureNum - 2)
                                                    {
                                                        // Each raw value is offset by 2730, scaled by 0.1
                                                        // and rounded to one decimal. Example: raw 2980
                                                        // gives (2980 - 2730) * 0.1 = 25.0, and raw 2700
                                                        // gives -3.0. Header texts are looked up by key from
                                                        // ResourceManager.Current.
                                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                                 new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < oldTemperatureAlarms.Count() ? oldTemperatureAlarms[i] : 0));
                                                    }
                                                    else if (i == analog.packs[0].TemperatureNum - 2)
                                                    {
                                                        // This reading reuses the saved alarm at the same
                                                        // position, so after a rebuild the MOS slot keeps
                                                        // the alarm it had when it was also second-to-last.
                                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                                  new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < oldTemperatureAlarms.Count() ? oldTemperatureAlarms[i] : 0));
                                                    }
                                                    else if (i == analog.packs[0].TemperatureNum - 1)
                                                    {
                                                        // The environment reading occupies the final slot,
                                                        // and its alarm is carried over in the same way.
                                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                                             new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < oldTemperatureAlarms.Count() ? oldTemperatureAlarms[i] : 0));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With no previous entries, the lists are filled
                                                // without alarm values, using the same naming and
                                                // conversion rules as above.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();

                                                for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                                {
                                                    if (i < analog.packs[0].TemperatureNum - 2)
                                                    {
                                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                            new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                    }
                                                    else if (i == analog.packs[0].TemperatureNum - 2)
                                                    {
                                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                                new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                    }
                                                    else if (i == analog.packs[0].TemperatureNum - 1)
                                                    {
                                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                             new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                    }
                                                }
                                            }
                                        });
                                    }
                                    // CurrentMonitoringData is pointed at the selected pack's
                                    // entry after the scalar fields are set. A UI rebuild queued
                                    // above may still complete afterwards on the dispatcher.
                                    BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                    //停止重发
                                    SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                    // A 42H request counts as answered only on this accepted path.
                                    SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                }
                            }
                            else
                            {
                                // This branch is reached when PACKAnalog produces no first pack.
                                // It gets the same Fail and errIndex bookkeeping as the voltage
                                // check.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.AlarmSignCommand:					//解析44H
                    {
                        //记录当前pack的总压
                        if (_rpack.Bytes != null)
                        {
                            // The whole 44H decode and apply runs inside try. Any exception while
                            // parsing or indexing is caught below and treated like a rejected
                            // frame.
                            try
                            {
                                // PACKAlarms parses the payload with the address and InfoLen, and
                                // again only packs[0] is applied to the selected pack.
                                PACKAlarms alarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                                if (alarms != null && alarms.packs[0] != null)
                                {
                                    //电芯平衡标志
                                    BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;

                                    // The two equalisation bytes are combined into a flag array
                                    // that the loop below reads per cell index.
                                    bool[] array = BalancedStatus2Array(new byte[2] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                                    //电芯报警更新
                                    if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
                                    {
                                        for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                        {
                                            // Alarm and balance flag for cell i are set together,
                                            // so the 42H rebuild later preserves both by position.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = array[i];
                                        }
                                    }

                                    //温度报警
                                    if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
                                    {
                                        // Temperature alarms follow the same count-match rule and
                                        // are written by position. The last two alarm values
                                        // therefore land on the MOS and environment slots.
                                        for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                        }
                                    }



                                    //充电满  保护状态2 key7
                                    BMSInstance.PackStates.FullyCharge = (alarms.packs[0].ProtectStates2 & 0x80) == 0x80;
                                    //充电MOS  名令状态key1
                                    BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 0x02) == 0x02);
                                    //放电MOS  名令状态key2
                                    BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 0x04) == 0x04);
                                    //加热  名令状态key7
                                    BMSInstance.PackStates.Heater = (alarms.packs[0].InstructionsStates & 0x80) == 0x80;
                                    //交流  名令状态key5
                                    BMSInstance.PackStates.ACin = (alarms.packs[0].InstructionsStates & 0x20) == 0x20;
                                    //限流控制 名令状态key0
                                    BMSInstance.PackStates.Limit = (alarms.packs[0].InstructionsStates & 0x01) == 0x01;
                                    //系统锁定‘使能  错误状态2 key6
                                    BMSInstance.PackStates.UpdateSystemLockEnable((alarms.packs[0].ErrStates2 & 0x40) == 0x40);

                                    //正常充电
                                    BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                    //正常放电
                                    BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                                    //报警灯使能：0 使能，1 禁止  指令控制状态5
                                    BMSInstance.PackStates.UpdateLEDAlarmEnable((alarms.packs[0].ControlStates & 0x20) != 0x20);
                                    //限流控制 指令控制状态4, 0 使能 1 禁止
                                    BMSInstance.PackStates.UpdateLimitEnable((alarms.packs[0].ControlStates & 0x10) != 0x10);
                                    //蜂鸣器警报器  指令控制状态0
                                    BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0x01) == 0x01);


                                    // The three status texts are built from the raw status bytes
                                    // and stored per pack at SelectPack - 1, so each pack keeps
                                    // its last decoded texts. The Current* properties below expose
                                    // only the selected pack's copy. The A1H history decoder uses
                                    // the same three helpers.
                                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates, alarms.packs[0].ErrStates2);
                                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates);
                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);

                                    // The Current* copies are refreshed after the per-pack arrays,
                                    // so the displayed texts always match what was just stored.
                                    BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];


                                    /*  轮询队列中写入数据的处理*/
                                    if (BMSInstance.ParallerMonitoringEnable)
                                    {
                                        //如果这是当前邦的数据    //防止快速采集导致的数据解析混乱 20210126
                                        //如果不是轮询 就不判断
                                        if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                        {
                                            // PACKCOMMAND[0] must equal SelectPack, so a reply
                                            // whose first command byte names another pack is not
                                            // recorded.
                                            if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                            {
                                                // Remembering the recorded pack here is what lets
                                                // the check above skip repeated frames for the same
                                                // pack during polling.
                                                pack = BMSInstance.SelectPack;
                                                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();

                                                // GenColumn is sent only while GenedColumn is false.
                                                // It asks listeners to build the record columns
                                                // before the first row is added.
                                                if (!taskManager.GenedColumn)
                                                {
                                                    Messenger.Default.Send(new object(), "GenColumn");
                                                    taskManager.GenedColumn = true;
                                                }

                                                // The record snapshots the selected pack's values as
                                                // left by the latest 42H frame, together with the
                                                // status texts just decoded. Its content therefore
                                                // depends on 42H having been handled for this pack.
                                                SinglePackData spd = new SinglePackData();
                                                spd.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                                // Index is 1-based and is taken from the collection
                                                // count before the row is added. The add itself
                                                // happens later on the UI thread.
                                                spd.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                                spd.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                                spd.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                                // DateTime.Now is formatted with the current
                                                // culture's default pattern.
                                                spd.DataTime = DateTime.Now.ToString();
                                                spd.PackNo = BMSInstance.SelectPack;
                                                spd.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                                spd.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                                spd.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                                spd.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                                spd.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                                spd.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                                spd.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                                // Cell voltages and temperatures are copied in list
                                                // order as plain values. The first row's counts of
                                                // these later define the database columns.
                                                foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                                {
                                                    spd.SingleBMSVoltages.Add(item.Voltage);
                                                }
                                                foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                                {
                                                    spd.Temperatures.Add(item.Temperature);
                                                }

                                                // Database writing is optional. When enabled, the
                                                // first recorded row also creates the table.
                                                if (BMSInstance.Write2DBEnable)
                                                {
                                                    if (!taskManager.CreatedTable)
                                                    {
                                                        // The table name is the current local time in
                                                        // yyyyMMddHHmmss form. CreateTable receives the cell
                                                        // and temperature counts of this first row.
                                                        taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                        taskManager.CreateTable(spd.SingleBMSVoltages.Count(), spd.Temperatures.Count());
                                                        taskManager.CreatedTable = true;
                                                    }
                                                    // InsertData runs on the calling thread before the
                                                    // row is added to the UI collection.
                                                    taskManager.InsertData(spd);
                                                }

                                                // Appending the row and sending ScrollLast go
                                                // through the dispatcher, so SinglePackDatas is
                                                // changed on the UI thread.
                                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                {
                                                    BMSInstance.SinglePackDatas.Add(spd);
                                                    Messenger.Default.Send(new object(), "ScrollLast");
                                                });
                                            }
                                        }
                                    }

                                    //停止重发
                                    SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                    // A decoded 44H frame marks the request answered whether or
                                    // not a record was appended.
                                    SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                }
                                else
                                {
                                    // This branch is reached when PACKAlarms yields no first pack.
                                    // The frame is handled as rejected, with Fail status and one
                                    // more errIndex.
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                }
                            }
                            catch (Exception ex)
                            {
                                // The logged text includes ex.ToString(), so the exception type
                                // and stack trace are recorded when logging is enabled.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.BmsSoftwareVersionCommand:			//解析C1H
                    {
                        if (_rpack.Bytes != null)
                        {
                            // The BMS software version is accepted only as exactly 20 bytes. Any
                            // other length leaves the version unchanged and the request
                            // unanswered. NUL padding and every space are removed, including
                            // spaces inside the text.
                            if (_rpack.Bytes.Length == 20)
                            {
                                //停止重发
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                string str = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)?.Replace("\0", "")?.Replace(" ", "");
                                BMSInstance.SoftWareVersion = str;
                            }
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.TBSoftwareVersionCommand:			//解析C6H
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // The C6H payload is marked answered first and then split: the last 10
                            // bytes are the hardware version and everything before them is the
                            // software version. Example: 30 bytes give 20 bytes of software text
                            // and 10 of hardware text. Exactly 10 bytes give an empty software
                            // string. Shorter payloads change neither value.
                            if (_rpack.Bytes.Length >= 10)
                            {
                                int len = _rpack.Bytes.Length - 10;
                                string HS = Encoding.ASCII.GetString(_rpack.Bytes, 0, len)?.Replace("\0", "")?.Replace(" ", "");
                                //固件版本分为两段
                                BMSInstance.PACESoftWareVersion = HS;
                                string hw = Encoding.ASCII.GetString(_rpack.Bytes, len, 10)?.Replace("\0", "")?.Replace(" ", "");
                                BMSInstance.HardwareVersion = hw;
                            }
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.BIOSVersionCommand:					//解析C2H
                    {
                        if (_rpack.Bytes != null)
                        {
                            // The C2H reply is handled only when the payload is exactly 40 bytes.
                            if (_rpack.Bytes.Length == 40)
                            {
                                //停止重发
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                //协议的一个字符在数组中占两个字节
                                int infoLen = Math.Min(_rpack.InfoLen / 2, _rpack.Bytes.Length);
                                bool isHaveInfoMsg = false;
                                int infoMsgLen = Math.Max(infoLen - 20, 0);
                                byte[] infoBytes = new byte[infoMsgLen];


                                string biosStr = string.Empty;
                                string bmsStr = string.Empty;

                                // Each pass decodes the whole payload as ASCII and takes character
                                // i. ASCII maps one byte to one character, so position i of the
                                // string is byte i of the payload.
                                for (int i = 0; i < infoLen; i++)
                                {
                                    if (i <= 19)
                                    {
                                        string str = Encoding.ASCII.GetString(_rpack.Bytes)?.Substring(i, 1);
                                        biosStr += str;
                                    }
                                    else
                                    {
                                        isHaveInfoMsg = true;
                                        if (i - 20 < infoMsgLen)
                                        {
                                            string str = Encoding.ASCII.GetString(_rpack.Bytes)?.Substring(i, 1);
                                            bmsStr += str;
                                        }
                                    }
                                }
                                biosStr = biosStr?.Replace("\0", "")?.Replace(" ", "");
                                // PACKInfo is replaced only when characters beyond the first 20
                                // were present, otherwise it keeps its previous value. BMSInfo is
                                // replaced on every accepted frame.
                                if (isHaveInfoMsg)
                                {
                                    bmsStr = bmsStr?.Replace("\0", "")?.Replace(" ", "");
                                    BMSInstance.PACKInfo = bmsStr;
                                }
                                BMSInstance.BMSInfo = biosStr;
                            }
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.BoardHistoryDataCommand:		//解析A1H
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // An empty A1H payload ends a history read. The reading flag is
                            // cleared, polling resumes through ContinuePolling(true), and the
                            // method returns at once.
                            if (_rpack.Bytes.Length == 0)
                            {
                                TaskManager taskManager1 = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager1.ContinuePolling(true);
                                return;
                            }

                            try
                            {
                                //解析A1H数据
                                byte[] bytes = _rpack.Bytes;
                                // Each A1H frame becomes one history row for the selected pack.
                                // Fields are read strictly in order through index. First come six
                                // time bytes, then a cell count and that many 16-bit cell
                                // voltages. Next are a temperature count and that many 16-bit
                                // temperatures, then current, total voltage, remaining capacity
                                // and full capacity as 16-bit values, and finally six status
                                // bytes.
                                SinglePackData data = new SinglePackData();
                                data.PackNo = BMSInstance.SelectPack;
                                int index = 0;
                                string DateTime = string.Empty;
                                // The year byte is an offset from 2000. The other parts are
                                // appended as plain numbers without zero padding, unlike the B1H
                                // time below, so single-digit months, days or minutes stay one
                                // digit wide.
                                DateTime += bytes[index++] + 2000;
                                DateTime += "-";
                                DateTime += bytes[index++];
                                DateTime += "-";
                                DateTime += bytes[index++];
                                DateTime += " ";
                                DateTime += bytes[index++];
                                DateTime += ":";
                                DateTime += bytes[index++];
                                DateTime += ":";
                                DateTime += bytes[index++];
                                data.DataTime = DateTime;
                                // The row number is 1-based and comes from the number of rows
                                // already in BoardData.
                                data.Index = BMSInstance.BoardData.Count() + 1;//索引从1开始，界面会显示改索引
                                int voltageNum = bytes[index++];
                                for (int i = 0; i < voltageNum; i++)
                                {
                                    // Every 16-bit field is big-endian. C# evaluates the operands
                                    // left to right, so the first index++ reads the high byte.
                                    // Example: 0x0C, 0xE4 gives 3300.
                                    data.SingleBMSVoltages.Add(((bytes[index++] << 8) + bytes[index++]));//单位mv
                                }
                                int temNum = bytes[index++];
                                for (int i = 0; i < temNum; i++)
                                {
                                    // Example: 0x0B, 0xA4 is 2980, giving (2980 - 2730) / 10.0 =
                                    // 25.0.
                                    double temp = ((bytes[index++] << 8) + bytes[index++] - 2730) / 10.0;
                                    data.Temperatures.Add(temp); //计算值 应是摄氏度，单位0.1℃
                                }
                                // The short cast makes the current signed. Example: 0xFF, 0x38 is
                                // 65336 unsigned but -200 as short, giving -2.0.
                                data.Current = (short)((bytes[index++] << 8) + bytes[index++]) / 100.0;
                                // The total voltage is divided by 1000. Example: 0xCB, 0x20
                                // (52000) gives 52.0.
                                data.TotalVoltage = ((bytes[index++] << 8) + bytes[index++]) / 1000.0;
                                // Both capacity fields are multiplied by 10. Example: a raw 500 is
                                // stored as 5000.
                                data.RemainingCapacity = ((bytes[index++] << 8) + bytes[index++]) * 10;
                                data.FullCapacity = ((bytes[index++] << 8) + bytes[index++]) * 10;

                                // SOC is the remaining-to-full ratio as a percentage, rounded to a
                                // whole number and then clamped to the range 0 to 100.
                                double soc = Math.Round((data.RemainingCapacity / data.FullCapacity) * 100, 0);
                                if (soc > 100) { soc = 100; }
                                if (soc < 0) { soc = 0; }
                                data.SOC = soc;

                                // The six status bytes follow the capacities in fixed order. A
                                // payload that ends early makes an index throw, which the catch
                                // below handles.
                                byte protectStates1 = bytes[index++];
                                byte protectStates2 = bytes[index++];
                                byte errStates = bytes[index++];
                                byte alarmStates1 = bytes[index++];
                                byte alarmStates2 = bytes[index++];
                                byte alarmStates3 = bytes[index++];

                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;

                                //记录报警信息
                                data.ErrMsg = GetFaultStr(errStates, 0);
                                // Here the protection text gets alarmStates3 as its third
                                // argument, where the 44H path passes the instruction-state byte.
                                // The fault text gets 0 for its second byte.
                                data.ProtectMsg = GetProtectStr(protectStates1, protectStates2, alarmStates3);
                                data.WarnningMsg = GetAlarmStr(alarmStates1, alarmStates2);


                                //加入表头 界面显示
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                                }
                                // Appending to BoardData and sending ScrollLast1 run through the
                                // dispatcher on the UI thread.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(data);
                                    Messenger.Default.Send(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                // Any exception while decoding, such as reading past the end of a
                                // short payload, ends the history read the same way an empty
                                // payload does.
                                TaskManager taskManager1 = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager1.ContinuePolling(true);
                            }

                        }
                        else
                        {
                            // A null payload also ends the history read, but this branch does not
                            // reset communication or Analysed.
                            TaskManager taskManager1 = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager1.ContinuePolling(true);
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.BoardRealTimeCommand:					//解析B1H 这条命令返回的数据固定地址是0
                    {
                        //停止重发
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            string DateTime = string.Empty;
                            // Six bytes form the device time. The year is an offset from 2000, and
                            // the other parts are zero-padded to two digits with D2, so a month
                            // byte 3 shows as 03.
                            DateTime += bytes[0] + 2000;
                            DateTime += "-";
                            DateTime += bytes[1].ToString("D2");
                            DateTime += "-";
                            DateTime += bytes[2].ToString("D2");
                            DateTime += " ";
                            DateTime += bytes[3].ToString("D2");
                            DateTime += ":";
                            DateTime += bytes[4].ToString("D2");
                            DateTime += ":";
                            DateTime += bytes[5].ToString("D2");
                            BMSInstance.BMSTime = DateTime;
                            // ShowSuccess is raised for one second on a thread-pool task. The
                            // Sleep blocks only that task, not the caller.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.BoardGroupAllParamCommand:	//解析D0H    //当前组的全部参数    
                    {
                        //停止重发
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // A nonzero num is treated as a failed command. A background task
                            // clears ShowExecuting and shows ShowErr for two seconds, while the
                            // progress text below is still updated.
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Threshold entries share one layout: an enable byte (any nonzero
                            // value means enabled) and three big-endian unsigned 16-bit thresholds
                            // for warning, protection and recovery. Each threshold is divided by
                            // 1000 and rounded to two decimals, and a delay byte multiplied by 100
                            // comes last, eight bytes in all. Example: 0x0E, 0x10 (3600) gives
                            // "3.6", and a delay byte of 30 gives "3000".
                            BMSInstance.FormCfg1[0].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            // Concatenating with "" converts the rounded double using the current
                            // culture's number format, so the decimal separator can differ between
                            // systems.
                            BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(temp21 / 1000.0, 2) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(temp22 / 1000.0, 2) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(temp23 / 1000.0, 2) + "");
                            byte temp24 = bytes[index++];
                            BMSInstance.FormCfg1[0].SetProtectionDelayValue(temp24 * 100 + "");
                        }
                        break;
                    }
                // Write acknowledgements carry no data to decode. They stop the resend, report a
                // nonzero num as an error and advance the label, here to writing step 2.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                        }
                        break;
                    }
                // ID 0x2 fills FormCfg1[1] with the same eight-byte layout as ID 0x1 and is
                // reading step 2.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x2:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // The enable byte comes first; the indices then advance through the
                            // three thresholds and the delay byte.
                            BMSInstance.FormCfg1[1].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(temp21 / 1000.0, 2) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(temp22 / 1000.0, 2) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(temp23 / 1000.0, 2) + "");
                            byte temp24 = bytes[index++];
                            BMSInstance.FormCfg1[1].SetProtectionDelayValue(temp24 * 100 + "");
                        }
                        break;
                    }
                // The ID 0x2 write reply is labelled as writing step 4, after the ID 0x4 write at
                // step 3.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x2:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                        }
                        break;
                    }
                // ID 0x4 fills FormCfg1[2] and is reading step 4. The FormCfg1 slot order is
                // therefore ID 0x1, 0x2, 0x4, 0x3.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x4:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            BMSInstance.FormCfg1[2].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(temp21 / 1000.0, 2) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(temp22 / 1000.0, 2) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(temp23 / 1000.0, 2) + "");
                            byte temp24 = bytes[index++];
                            BMSInstance.FormCfg1[2].SetProtectionDelayValue(temp24 * 100 + "");
                        }
                        break;
                    }
                // The ID 0x4 write reply is shown as writing step 3.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x4:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                        }
                        break;
                    }
                // ID 0x3 fills FormCfg1[3] and is reading step 3, using the same layout and
                // scaling.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x3:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            BMSInstance.FormCfg1[3].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(temp21 / 1000.0, 2) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(temp22 / 1000.0, 2) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(temp23 / 1000.0, 2) + "");
                            byte temp24 = bytes[index++];
                            BMSInstance.FormCfg1[3].SetProtectionDelayValue(temp24 * 100 + "");
                        }
                        break;
                    }
                // The ID 0x3 write reply is shown as writing step 5.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x3:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                        }
                        break;
                    }
                // ID 0x5 fills BmsCfgs[0] and is reading step 5.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x5:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // In this layout the two 16-bit values are stored unscaled and only
                            // the delay byte is multiplied by 100. Example: 0x01, 0xF4 stays 500,
                            // and a delay byte of 5 becomes 500.
                            BMSInstance.BmsCfgs[0].IsEnable = bytes[index++] != 0;
                            UInt16 temp1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[0].Configs[0].SetValue(temp1);
                            UInt16 temp2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[0].Configs[1].SetValue(temp2);
                            byte temp3 = bytes[index++];
                            BMSInstance.BmsCfgs[0].Configs[2].SetValue(temp3 * 100);
                        }
                        break;
                    }
                // The ID 0x5 write reply is shown as writing step 6.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x5:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                        }
                        break;
                    }
                // ID 0x7 fills the first three entries of BmsCfgs[2] and is reading step 6.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x7:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            BMSInstance.BmsCfgs[2].IsEnable = bytes[index++] != 0;
                            // These two values are read as signed 16-bit and stored as magnitudes.
                            // Example: 0xFF, 0x38 is -200 as short, and Math.Abs stores 200.
                            short temp1 = (short)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(temp1));
                            short temp2 = (short)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(temp2));
                            byte temp3 = bytes[index++];
                            BMSInstance.BmsCfgs[2].Configs[2].SetValue(temp3 * 100);
                        }
                        break;
                    }
                // The ID 0x7 write reply is shown as writing step 9.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x7:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                        }
                        break;
                    }
                // ID 0x9 fills two entries from one frame and is reading step 9. The frame holds
                // one enable byte followed by six 16-bit values, 13 bytes in all.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x9:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            BMSInstance.FormCfg2[0].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            // Temperatures are divided by 10, rounded, and then have 273
                            // subtracted. Example: 0x0B, 0xB8 (3000) gives 300.0 - 273 = 27.
                            BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(temp21 / 10.0, 2) - 273) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(temp22 / 10.0, 2) - 273) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(temp23 / 10.0, 2) - 273) + "");

                            // FormCfg2[2] has no enable byte of its own and copies FormCfg2[0]'s.
                            // The next three 16-bit values are its thresholds.
                            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                            UInt16 temp4 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(temp4 / 10.0, 2) - 273) + "");
                            UInt16 temp5 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(temp5 / 10.0, 2) - 273) + "");
                            UInt16 temp6 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(temp6 / 10.0, 2) - 273) + "");
                        }

                        break;
                    }
                // The ID 0x9 write reply is shown as writing step 10.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x9:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                        }
                        break;
                    }
                // ID 0xA fills FormCfg2[1] and FormCfg2[3] with the same 13-byte layout and
                // temperature conversion as ID 0x9, and is reading step 10.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0xA:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            BMSInstance.FormCfg2[1].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(temp21 / 10.0, 2) - 273) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(temp22 / 10.0, 2) - 273) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(temp23 / 10.0, 2) - 273) + "");

                            // FormCfg2[3] inherits the enable state read for FormCfg2[1].
                            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                            UInt16 temp4 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(temp4 / 10.0, 2) - 273) + "");
                            UInt16 temp5 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(temp5 / 10.0, 2) - 273) + "");
                            UInt16 temp6 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(temp6 / 10.0, 2) - 273) + "");
                        }
                        break;
                    }
                // The ID 0xA write reply is shown as writing step 7.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0xA:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                        }
                        break;
                    }
                // ID 0x10 has no enable byte and is reading step 7. A signed 16-bit value is
                // stored as a magnitude in Configs[3], and one byte multiplied by 25 goes to
                // Configs[4]. Example: a byte of 4 becomes 100.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x10:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            short temp1 = (short)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(temp1));
                            byte temp2 = bytes[index++];
                            BMSInstance.BmsCfgs[2].Configs[4].SetValue(temp2 * 25);

                        }
                        break;
                    }
                // The ID 0x10 write reply is shown as writing step 11.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x10:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                        }
                        break;
                    }
                // ID 0x14 carries a single byte, multiplied by 25 into BmsCfgs[2].Configs[5]. The
                // index is not advanced because nothing follows. This is reading step 11.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x14:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            byte temp = bytes[index];
                            BMSInstance.BmsCfgs[2].Configs[5].SetValue(temp * 25);
                        }
                        break;
                    }
                // This read reply decodes no data and only advances the label to writing step 13.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x8:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                        }
                        break;
                    }
                // ID 0x20 is reading step 13. The first 16-bit value is divided by 1000 into
                // BmsCfgs[3].Configs[2], and the second is stored raw in Configs[3]. Example:
                // 0x0C, 0xE4 gives 3.3.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x20:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            UInt16 temp1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[2].SetValue(temp1 / 1000.0);
                            UInt16 temp2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[3].SetValue(temp2);
                        }
                        break;
                    }
                // The ID 0x21 write reply is shown as writing step 12.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x21:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                        }
                        break;
                    }
                // ID 0x21 is reading step 12. Its first value is divided by 1000 into
                // BmsCfgs[3].Configs[0], and the second is stored raw in Configs[1].
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x21:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            UInt16 temp1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(temp1 / 1000.0));
                            UInt16 temp2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[1].SetValue(temp2);
                        }
                        break;
                    }
                // This reply is labelled as writing step 8 and decodes nothing.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x6:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                        }
                        break;
                    }
                // ID 0x6E is reading step 8 and fills BmsCfgs[1]. The first 16-bit value is
                // divided by 1000, the second is stored raw, and the trailing byte is stored as
                // is, without the ×100 used for delay bytes elsewhere.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x6E:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            UInt16 temp1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(temp1 / 1000.0));
                            UInt16 temp2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[1].Configs[1].SetValue(temp2);
                            byte temp3 = bytes[index++];
                            BMSInstance.BmsCfgs[1].Configs[2].SetValue(temp3);
                        }
                        break;
                    }
                // This reply only advances the label to writing step 14.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x8E:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                        }
                        break;
                    }
                // ID 0x22 fills the single entry FormCfg2[4] from seven bytes and is reading step
                // 14. It has one enable byte and three temperature thresholds converted as above.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x22:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            BMSInstance.FormCfg2[4].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(temp21 / 10.0, 2) - 273) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(temp22 / 10.0, 2) - 273) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(temp23 / 10.0, 2) - 273) + "");
                        }
                        break;
                    }
                // The last write step clears ShowExecuting immediately, whatever num is, and
                // empties ReadStatu, ending the progress display.
                case (byte)BMSCommandEnum.SoftwareWriteConfigID0x22:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            //状态显示
                            BMSInstance.ShowExecuting = false;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = String.Empty;
                        }
                        break;
                    }
                // The last read step clears ShowExecuting and the progress text up front. For that
                // reason its error task only pulses ShowErr.
                case (byte)BMSCommandEnum.SoftwareReadConfigID0x30:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            //状态显示
                            BMSInstance.ShowExecuting = false;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            //状态显示
                            BMSInstance.ReadStatu = String.Empty;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // FormCfg2[6] is read first with its enable byte. FormCfg2[5] follows
                            // with the copied enable state, in 13 bytes in all.
                            BMSInstance.FormCfg2[6].IsEnable = bytes[index++] != 0;
                            UInt16 temp21 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(temp21 / 10.0, 2) - 273) + "");
                            UInt16 temp22 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(temp22 / 10.0, 2) - 273) + "");
                            UInt16 temp23 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(temp23 / 10.0, 2) - 273) + "");

                            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                            UInt16 temp24 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(temp24 / 10.0, 2) - 273) + "");
                            UInt16 temp25 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(temp25 / 10.0, 2) - 273) + "");
                            UInt16 temp26 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(temp26 / 10.0, 2) - 273) + "");
                        }
                        break;
                    }
                // This reply has no num check. Three unsigned 16-bit values are multiplied by 10
                // into SystemCfgs[5], then a one-second success pulse follows. Example: 500
                // becomes 5000.
                case (byte)BMSCommandEnum.SystemReadConfigID0x8:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;

                            UInt16 temp3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            // Here SetValue is assigned as a property rather than called, unlike
                            // the software configs above.
                            BMSInstance.SystemCfgs[5].Configs[0].SetValue = temp3 * 10;
                            UInt16 temp4 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.SystemCfgs[5].Configs[1].SetValue = temp4 * 10;
                            UInt16 temp5 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.SystemCfgs[5].Configs[2].SetValue = temp5 * 10;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                // The write reply echoes one 16-bit value, which is stored unscaled in
                // SystemCfgs[3].Configs[0] before the success pulse.
                case (byte)BMSCommandEnum.SystemWriteConfigID0x8:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            UInt16 temp1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = temp1;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                // The reply is valid only at exactly three bytes: CAN protocol, RS-485 protocol
                // and mode, in that order. Any other length sets all three to -1.
                case (byte)BMSCommandEnum.SystemBoardProtocolID0xB:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;

                            //只有读取的长度为3个时才视为有效
                            if (bytes.Length == 3)
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = bytes[index++];
                                BMSInstance.ProtocolSetting.RS485Protocol = bytes[index++];
                                BMSInstance.ProtocolSetting.Mode = bytes[index++];
                            }
                            else
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -1;
                            }
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.SoftwareReadProtocolListID0x60:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            //Can个数
                            byte canNum = index < bytes.Length ? bytes[index++] : (byte)0;
                            BMSInstance.CANProtocolNumber = canNum;
                            //读取Can数据
                            for (int i = 0; i < canNum && index < bytes.Length; i++)
                            {
                                // Entries are appended to whatever CANProtocolList already holds.
                                BMSInstance.CANProtocolList.Add(new ProtocolItem(bytes[index++]));
                            }
                            //485个数
                            byte rs485Num = index < bytes.Length ? bytes[index++] : (byte)0;
                            BMSInstance.RS485ProtocolNumber = rs485Num;
                            //读取485数据
                            for (int i = 0; i < rs485Num && index < bytes.Length; i++)
                            {
                                // RS-485 entries are appended in the same way after the CAN block.
                                BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytes[index++]));
                            }
                        }
                        break;
                    }
                case (byte)BMSCommandEnum.HostReadProtocolNameID0x61:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            string name = String.Empty;

                            // The reply's first byte is the number of names. The request's command
                            // bytes give the protocol type at PACKCOMMAND[1], the requested count
                            // at [2] and the requested serials from [3] on. Names are applied only
                            // when the reply count matches the requested count for a CAN or RS-485
                            // request.
                            byte count = bytes.Length > 0 ? bytes[index++] : (byte)0;
                            byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                            if ((_rpack.PACKCOMMAND[1] == (byte)ProtocolTypeEnum.CAN) && (count == _rpack.PACKCOMMAND[2]))
                            {

                                for (int i = 0; i < count; i++)
                                {
                                    // Each requested serial is matched to its list entry by
                                    // ProtocolSerial, and its position is used for the update.
                                    ProtocolItem item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                    int pos = BMSInstance.CANProtocolList.IndexOf(item);

                                    // The payload is scanned forward from index. A serial byte
                                    // marks the start of a name, which runs to the next 0x00 or to
                                    // the end. Example: {2, 5, 'A', 'B', 0, 7, 'C', 0} with
                                    // serials 5 and 7 gives "AB" (start 1, end 4) and then "C"
                                    // (start 5, end 7).
                                    int start = Array.IndexOf(bytes, serials[i], index);
                                    if (start == -1)
                                    {
                                        // If the serial is not found from index onwards, the name
                                        // is set to null. The index is not moved, so the next
                                        // serial is searched from the same place.
                                        BMSInstance.CANProtocolList[pos].ProtocolName = null;
                                        continue;
                                    }
                                    else
                                    {
                                        index = start;
                                        int end = Array.IndexOf(bytes, (byte)0x00, index + 1);
                                        if (end == -1)
                                        {
                                            end = bytes.Length;
                                        }
                                        index = end;
                                        byte[] buf = bytes.Skip(start + 1).Take(end - start - 1).ToArray();
                                        // BitConverter.ToString writes uppercase hex, so the test
                                        // holds when the first name byte is 0xE0 to 0xEF, the lead
                                        // byte of a three-byte UTF-8 sequence. Such names are
                                        // decoded as UTF-8 and all others as GB2312. An empty name
                                        // produces an empty hex string and takes the GB2312 path.
                                        if (BitConverter.ToString(buf).Replace("-", "").StartsWith("E"))
                                        {
                                            name = Encoding.UTF8.GetString(buf);
                                        }
                                        else
                                        {
                                            name = Encoding.GetEncoding("GB2312").GetString(buf);
                                        }
                                        BMSInstance.CANProtocolList[pos].ProtocolName = name;
                                    }
                                }
                            }
                            else if ((_rpack.PACKCOMMAND[1] == (byte)ProtocolTypeEnum._485) && (count == _rpack.PACKCOMMAND[2]))
                            {

                                for (int i = 0; i < count; i++)
                                {
                                    // RS-485 names use the same serial matching, scanning and
                                    // encoding choice as the CAN branch.
                                    ProtocolItem item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                    int pos = BMSInstance.RS485ProtocolList.IndexOf(item);
                                    int start = Array.IndexOf(bytes, serials[i], index);
                                    if (start == -1)
                                    {
                                        BMSInstance.RS485ProtocolList[pos].ProtocolName = null;
                                        continue;
                                    }
                                    else
                                    {
                                        index = start;
                                        int end = Array.IndexOf(bytes, (byte)0x00, index + 1);
                                        if (end == -1)
                                        {
                                            end = bytes.Length;
                                        }
                                        index = end;
                                        byte[] buf = bytes.Skip(start + 1).Take(end - start - 1).ToArray();

                                        // The same first-byte check picks UTF-8 or GB2312 for
                                        // RS-485 names.
                                        if (BitConverter.ToString(buf).Replace("-", "").StartsWith("E"))
                                        {
                                            name = Encoding.UTF8.GetString(buf);
                                        }
                                        else
                                        {
                                            name = Encoding.GetEncoding("GB2312").GetString(buf);
                                        }
                                        BMSInstance.RS485ProtocolList[pos].ProtocolName = name;
                                    }
                                }
                            }

                        }
                        break;
                    }
                case (byte)BMSCommandEnum.SoftWareCurrentProtocolMachineNumberID0x62:
                    {
                        if (_rpack.Bytes != null)
                        {
                            //停止重发
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;

                            //只有读取的长度为2个时才视为有效
                            if (bytes.Length == 2)
                            {
                                // A two-byte reply holds the CAN serial and then the RS-485
                                // serial. Each is converted to its position in the protocol list
                                // read earlier, so ProtocolSetting stores list positions, not
                                // serials. Example: CAN serials {5, 7} and byte 7 give CanProtocol
                                // 1. A serial that is not in its list leaves the previous setting.
                                byte can = bytes[index++];
                                for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                                {
                                    if (BMSInstance.CANProtocolList[i].ProtocolSerial == can)
                                    {
                                        BMSInstance.ProtocolSetting.CanProtocol = i;
                                        break;
                                    }
                                }
                                byte rs485 = bytes[index++];
                                for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                                {
                                    if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == rs485)
                                    {
                                        BMSInstance.ProtocolSetting.RS485Protocol = i;
                                        break;
                                    }
                                }
                                // Mode is set to -2 in both branches, distinct from the -1 that
                                // the 0xB reply uses for an invalid length.
                                BMSInstance.ProtocolSetting.Mode = -2;
                            }
                            else
                            {
                                // Any length other than two clears both protocol positions to -1.
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -2;
                            }
                        }
                        break;
                    }
                default:
                    {
                        // Any other command with a payload is handled by num alone. A nonzero num
                        // shows ShowErr for two seconds without resetting communication or
                        // Analysed. A zero num marks the request answered and pulses ShowSuccess
                        // for one second.
                        if (_rpack.Bytes != null)
                        {
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            else
                            {
                                //停止重发
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                Task.Factory.StartNew((() =>
                                {
                                    BMSInstance.ShowSuccess = true;
                                    System.Threading.Thread.Sleep(1000);
                                    BMSInstance.ShowSuccess = false;
                                }));
                            }
                            
                        }
                        break;
                    }
            }
        }
    }
}
