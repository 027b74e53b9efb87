/*
 * Decodes one reply frame from the battery management unit, chosen by its command byte, and writes
 * the decoded values into the shared BMSInstance state, into the TaskManager registered in
 * SimpleIoc and, for some replies, into a database table or UI lists. Multi-byte fields are read
 * big-endian from _rpack.Bytes with a running index, then scaled: thousandths for voltages,
 * hundredths for current, and tenths with an offset for temperatures. Most handled replies set
 * TaskManager.communication to 0 and Analysed to true, while rejected live-data frames instead
 * raise errIndex and set IsRun to Fail. Changes to UI-bound collections go through
 * DispatcherHelper, and short status flags such as ShowSuccess and ShowErr are pulsed on
 * thread-pool tasks. The paired settings replies also step the ReadStatu progress label from 1/15
 * to 14/15 and clear it on the last pair.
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

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_OLT_V1 : RS232Protocal
    {
        /// <summary>
        /// BMS解析数据
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Each branch keys on the command byte of the reply. Nearly every branch ignores a
            // pack whose Bytes is null; 0xA1 is the exception, where null ends record reading. The
            // two TaskManager writes that recur below, communication back to 0 and Analysed set,
            // are how a branch reports a consumed reply. Paths that reject a frame or return early
            // leave both untouched.
            switch (_rpack.cmd)
            {
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        // The first payload byte is the only one read from this reply, so Bytes
                        // needs at least one element; its value is passed straight to InitPACKS as
                        // the pack number argument.
                        byte packnum = _rpack.Bytes[0];
                        BMSInstance.InitPACKS(packnum);
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;

                case 0x42:  //模组模块模拟量数据
                    if (_rpack.Bytes != null)
                    {
                        // PACKAnalog decodes the analog frame using the reply's address and
                        // InfoLen. Everything below reads only packs[0]. If that entry is null,
                        // the frame goes to the else branch at the end of this block, which logs
                        // it as a bad data length.
                        var packanalog = new RalvaTix.Interface.PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                        if (packanalog != null && packanalog.packs[0] != null)
                        {
                            //检测电压数据是否正确
                            double sum = 0;

                            // CurrentAdr is updated before the plausibility check, so a frame that
                            // is discarded a few lines later still moves it to this reply's
                            // address.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            // Sums the raw cell voltages. They are in the same units as
                            // PackAllVoltage, since both are divided by 1000 when stored, so the
                            // two can be compared directly.
                            foreach (var value in packanalog.packs[0].SingleBatteryVoltages)
                            {
                                sum += value;
                            }
                            // The frame is accepted only if the cell sum lies within 20 percent of
                            // the reported pack voltage. For a PackAllVoltage of 52000, the
                            // accepted sum runs from 41600 to 62400, so a sum of 40000 fails. A
                            // rejection logs, counts an error and returns before any
                            // MonitoringData field is touched, so the previous values for the pack
                            // stay in place.
                            if (sum < packanalog.packs[0].PackAllVoltage * 0.8 || sum > packanalog.packs[0].PackAllVoltage * 1.2)
                            {
                                // Logging is gated by the SysConfig.Log switch. The failure
                                // bookkeeping below runs whether or not logging is on.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                // errIndex and IsRun = Fail record the rejection. The return then
                                // skips the communication/Analysed acknowledgement that a good
                                // frame sets at the end of this case.
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                return;

                            }

                            // MonitoringData is indexed with SelectPack - 1, so SelectPack is
                            // 1-based and must name an existing pack. Voltage is divided by 1000
                            // and current by 100, so raw 52340 becomes 52.34 and raw -1250 becomes
                            // -12.5. The sign of SelectCurrent is later read by the 0x44 branch to
                            // derive the charge and discharge flags.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].AllVoltage = packanalog.packs[0].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packanalog.packs[0].PackCurrent / 100.0;
                            // SOH, SOC, the cycle count and both capacities are stored exactly as
                            // received, with no scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packanalog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packanalog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packanalog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packanalog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packanalog.packs[0].PackFullyCapacity;
                            // The independent voltage and current use the same scales as the pack
                            // values above: thousandths for voltage and hundredths for current.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = packanalog.packs[0].IndependentVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = packanalog.packs[0].IndependentCurrent / 100.0;

                            //单串电压/温度更新
                            if (packanalog.packs[0].BatteryNum > 0)
                            {
                                // SingleBatteries is rebuilt through CheckBeginInvokeOnUI, which
                                // runs the lambda at once on the UI thread or queues it there from
                                // any other thread. When it is queued, the max/min statistics
                                // after this block are computed first. The lambda reads
                                // BMSInstance.SelectPack when it runs, not when the frame arrived.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // A non-empty list carries per-cell alarm and balance flags
                                    // that the 0x44 branch wrote into it. These are copied by
                                    // position before the list is cleared, so a fresh voltage
                                    // frame keeps the last known alarm and balance state of each
                                    // cell.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        var balanceds = new ObservableCollection<bool>();
                                        foreach (var singobj in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            alarms.Add(singobj.Alarm);
                                            balanceds.Add(singobj.IsBalanced);
                                        }
                                        // Clearing and re-adding replaces the cells in order.
                                        // Positions beyond the old count get default(AlarmEnum)
                                        // and false. For example, with 15 saved cells and a
                                        // BatteryNum of 16, cell 16 starts with the default alarm
                                        // and not balancing. SingleBatteryVoltages must hold at
                                        // least BatteryNum entries.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // Cell numbers are 1-based (i + 1), matching the
                                        // MaxSingleIndex and MinSingleIndex values computed below.
                                        for (int i = 0; i < packanalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1,
                                            packanalog.packs[0].SingleBatteryVoltages[i], (i < alarms.Count() ? alarms[i] : default(PACKData.AlarmEnum)), (i < balanceds.Count() ? balanceds[i] : false)));
                                        }
                                    }
                                    else
                                    {
                                        // On the first fill of an empty list, cells are created
                                        // from number and voltage alone with the two-argument
                                        // SingleBatteryVoltage constructor. Alarm and balance are
                                        // filled in by later 0x44 replies.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packanalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1,
                                            packanalog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }

                                });

                                // The extremes come straight from the decoded array on the calling
                                // thread, not from the rebuilt collection, so they are set even
                                // while the UI rebuild is still queued.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack- 1].MaxSingleBatteryVoltage = packanalog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packanalog.packs[0].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first match, so a tie resolves to the
                                // lowest cell, and + 1 converts to the 1-based cell numbering. For
                                // voltages {3300, 3350, 3350}, the maximum 3350 is found at index
                                // 1, giving MaxSingleIndex 2, and MinSingleIndex is 1.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packanalog.packs[0].SingleBatteryVoltages,
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packanalog.packs[0].SingleBatteryVoltages,
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                // VoltageDifference is the spread between the two extremes, still
                                // in raw cell units. In the example above it is 3350 - 3300 = 50.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage
                                    - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            //温度组
                            if (packanalog.packs[0].TemperatureNum > 0)
                            {
                                // Temperatures follow the same rebuild pattern as the cells. The
                                // work runs on the UI thread, and previous alarms are kept by
                                // position when the list is non-empty.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack- 1].Temperatures.Count > 0)
                                    {
                                        var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var singobj in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            alarms.Add(singobj.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packanalog.packs[0].TemperatureNum; i++)
                                        {
                                            // The last two probes get fixed labels: index
                                            // TemperatureNum - 2 takes MOSTemperatureHeader and
                                            // TemperatureNum - 1 takes ENVTemperatureHeader. The
                                            // rest get TemperatureHeader plus a 1-based number.
                                            // With 6 probes, entries 0 to 3 are numbered 1 to 4, 4
                                            // is MOS and 5 is ENV. A single probe is labelled ENV
                                            // only, and two probes are MOS then ENV.
                                            if (i < packanalog.packs[0].TemperatureNum - 2)
                                            {
                                                // Each raw value has 2730 subtracted, is scaled by
                                                // 0.1 and is rounded to one decimal. Raw 2981 gives
                                                // 25.1, and raw 2700 gives -3.0. The same conversion
                                                // is repeated for each label and in the no-alarm
                                                // branch below.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)
                                                , (i < alarms.Count() ? alarms[i] : default(PACKData.AlarmEnum))));
                                            }
                                            else if (i == packanalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)
                                                , (i < alarms.Count() ? alarms[i] : default(PACKData.AlarmEnum))));
                                            }
                                            else if (i == packanalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)
                                                  , (i < alarms.Count() ? alarms[i] : default(PACKData.AlarmEnum))));
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // An empty list has no alarms to carry over, so each entry
                                        // is created from its label and converted value only.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packanalog.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < packanalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packanalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packanalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }

                                        }
                                    }

                                });
                            }

                            //更新界面数据
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                            // The reply is acknowledged only after all scalar fields and
                            // CurrentMonitoringData are updated. The UI-thread rebuilds of cells
                            // and temperatures may still be pending at this point.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                        }
                        else
                        {
                            // Reached when PACKAnalog yields no first pack. The frame is logged as
                            // a length error, counted in errIndex and marks IsRun as Fail. No
                            // acknowledgement is set.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                case 0x44:  //模组模块信息
                    // The whole 0x44 decode runs inside try/catch. Any exception, whether from
                    // PACKAlarms, from indexing with SelectPack - 1 or from the database insert,
                    // is logged with its text, counted in errIndex and sets IsRun to Fail.
                    // Assignments made before the exception stay in place.
                    try
                    {
                        if (_rpack.Bytes != null)
                        {
                            // PACKAlarms decodes the status frame. A null first pack gets the same
                            // bookkeeping as the catch block and returns before acknowledging.
                            var packanalog = new RalvaTix.Interface.PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            if (packanalog == null || packanalog.packs[0] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }
                            // VAlarm takes the pack-level voltage value straight from the status
                            // frame, unscaled.
                            BMSInstance.VAlarm = packanalog.packs[0].PACKAllVoltage;
                            // The two equalisation bytes are turned into one flag per position.
                            // The loop below indexes this array by cell, so it needs at least
                            // SingleBatteryAlarms.Length entries. A shorter array raises an
                            // IndexOutOfRangeException, which the catch of this case logs as a
                            // failed 0x44.
                            bool[] balanceds = BalancedStatus2Array(new byte[] { packanalog.packs[0].EqualisationStates1, packanalog.packs[0].EqualisationStates2 });
                            //单串报警
                            if (packanalog.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packanalog.packs[0].SingleBatteryAlarms.Length)
                            {
                                // Per-cell alarms and balance flags are written only when the
                                // frame's alarm count equals the number of cells built by the 0x42
                                // branch. Until a 0x42 reply has filled the list, its count is 0,
                                // so alarms in status frames are not applied.
                                for (int i = 0; i < packanalog.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packanalog.packs[0].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balanceds[i];
                                }

                            }
                            // Temperature alarms follow the same count-match rule against the
                            // Temperatures list. A mismatch leaves the existing alarms as they
                            // were.
                            if (packanalog.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packanalog.packs[0].TemperatureAlarms.Length)
                            {
                                for (int i = 0; i < packanalog.packs[0].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = packanalog.packs[0].TemperatureAlarms[i];
                                }
                            }
                            //充满状态
                            BMSInstance.PackStates.FullyCharge = (packanalog.packs[0].ProtectStates2 & 0x80) == 0x80;
                            //充电MOS管状态
                            BMSInstance.PackStates.UpdateChargeMOSState((packanalog.packs[0].InstructionsStates & 0x02) == 0x02);
                            //放电MOS管状态
                            BMSInstance.PackStates.UpdateDisChargeMOSState((packanalog.packs[0].InstructionsStates & 0x04) == 0x04);
                            //加热器状态
                            BMSInstance.PackStates.Heater = (packanalog.packs[0].InstructionsStates & 0x80) == 0x80;



                            //AC进线
                            BMSInstance.PackStates.ACin = (packanalog.packs[0].InstructionsStates & 0x20) == 0x20;
                            //功率受限
                            BMSInstance.PackStates.Limit = (packanalog.packs[0].InstructionsStates & 0x01) == 0x01;
                            //总体焊点2
                            BMSInstance.PackStates.Soldershts2 = !((packanalog.packs[0].ProtectStates3 & 0x02) == 0x02);

                            //总体焊点1
                            BMSInstance.PackStates.Soldershts1 = !((packanalog.packs[0].ProtectStates3 & 0x01) == 0x01);
                            //总体焊点2开关
                            BMSInstance.PackStates.UpdateSoldershts2Enable(!((packanalog.packs[0].ProtectStates3 & 0x08) == 0x08));
                            //总体焊点1开关
                            BMSInstance.PackStates.UpdateSoldershts1Enable(!((packanalog.packs[0].ProtectStates3 & 0x04) == 0x04));

                            //正常充电
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            //正常放电
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;

                            //LED报警启用
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packanalog.packs[0].ControlStates & 0x20) == 0x20));
                            //限功率启用
                            BMSInstance.PackStates.UpdateLimitEnable(!((packanalog.packs[0].ControlStates & 0x10) == 0x10));
                            //蜂鸣器启用
                            BMSInstance.PackStates.UpdateBeepAlarmEnable((packanalog.packs[0].ControlStates & 0x01) == 0x01);


                            // The fault, protection and warning texts are stored per pack and then
                            // mirrored into the Current* properties below. The charge and
                            // discharge flags set above come from the SelectCurrent stored by the
                            // latest 0x42 reply, not from this frame. Positive current means
                            // charging, negative means discharging, and zero sets neither.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packanalog.packs[0].ErrStates, packanalog.packs[0].ErrStates2);
                            // The protection text combines two protection bytes with
                            // InstructionsStates. The MOS, heater, AC and limit flags above were
                            // read from that same byte.
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packanalog.packs[0].ProtectStates1, packanalog.packs[0].ProtectStates2,
                                packanalog.packs[0].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packanalog.packs[0].AlarmStates1,
                                packanalog.packs[0].AlarmStates2);

                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                            // With parallel monitoring on, a status reply that passes the two
                            // tests below also appends a history row. The row is built from this
                            // pack's latest analog and status values.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // Decides whether to record a row. Without polling, every reply
                                // passes this test. While several packs are polled, a reply passes
                                // only when SelectPack differs from pack, the last pack recorded,
                                // so repeat replies for one pack add no duplicate rows. With a
                                // single pack, every reply passes. For example, with three packs
                                // polled and pack = 2, a reply for SelectPack 2 is skipped and one
                                // for SelectPack 3 is recorded.
                                if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                {
                                    // The row is recorded only if the first byte of the request
                                    // command equals SelectPack. Otherwise pack is not updated and
                                    // nothing is added.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        // pack is updated before the row is built, so the next
                                        // reply for the same pack fails the polling test above.
                                        pack = BMSInstance.SelectPack;
                                        var taskobj = SimpleIoc.Default.GetInstance<TaskManager>();
                                        // GenColumn is sent at most once per TaskManager, because
                                        // the GenedColumn flag stops later rows from resending it.
                                        if (!taskobj.GenedColumn)
                                        {
                                            Messenger.Default.Send<object>(new object(), "GenColumn");
                                            taskobj.GenedColumn = true;
                                        }

                                        //更新数据
                                        SinglePackData singlePackData = new SinglePackData();
                                        // Every row field is copied from MonitoringData and the
                                        // status arrays just written. A row therefore pairs this
                                        // status frame with the most recent analog values for the
                                        // same pack.
                                        singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                        // Index is one more than the number of rows in
                                        // SinglePackDatas when the row is built. The Add itself
                                        // happens later on the UI thread.
                                        singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                        singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                        singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                        // DataTime is the receive time, formatted with the current
                                        // culture's default pattern.
                                        singlePackData.DataTime = DateTime.Now.ToString();
                                        singlePackData.PackNo = BMSInstance.SelectPack;

                                        singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                        // The three texts stored for this pack a few lines up go
                                        // into the row, so its messages match this status frame.
                                        singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                        singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                        singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                        singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                        singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;


                                        //更新单体电压
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            // Cell voltages and temperatures are read from the
                                            // UI-bound collections. They reflect whichever rebuild
                                            // from the 0x42 branch has already run.
                                            singlePackData.SingleBMSVoltages.Add(item.Voltage);
                                        }


                                        //更新温度数据
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            singlePackData.Temperatures.Add(item.Temperature);
                                        }
                                        // Database writes are optional. With Write2DBEnable off,
                                        // the row only goes to SinglePackDatas.
                                        if (BMSInstance.Write2DBEnable)
                                        {

                                            // The table is created once, named from the local time
                                            // to the second (yyyyMMddHHmmss). Its column counts
                                            // are taken from this first row's cell and temperature
                                            // counts. CreatedTable then stays true, so later rows
                                            // go into the same table.
                                            if (!taskobj.CreatedTable)
                                            {
                                                taskobj.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                taskobj.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                                taskobj.CreatedTable = true;
                                            }
                                            // Each recorded row is inserted on the calling thread,
                                            // before the UI-thread add below is queued.
                                            taskobj.InsertData(singlePackData);
                                        }
                                        // The row is added on the UI thread, and ScrollLast is
                                        // sent afterwards from the same lambda. Any listener
                                        // therefore sees the new row already in the collection.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                          {
                                              BMSInstance.SinglePackDatas.Add(singlePackData);
                                              Messenger.Default.Send<object>(new object(), "ScrollLast");
                                          });
                                    }
                                }
                            }


                            // The reply is acknowledged only when the decode reaches this point
                            // without rejecting or throwing.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text is appended to the log line, and the bookkeeping
                        // matches the explicit rejection above.
                        if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                        {
                            LogHelper.WriteLog("解析44命令失败,丢弃" + ex.ToString());

                        }
                        BMSInstance.IsRun = RunStatusEnum.Fail;
                        SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                    }
                    break;
                case 0xC1:
                    if (_rpack.Bytes != null)
                    {
                        // 0xC1 must carry exactly 20 bytes. Any other length returns without
                        // acknowledging, so the reply is not marked as handled.
                        if (_rpack.Bytes.Length != 20)
                        {
                            return;
                        }
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // All 20 bytes are decoded as ASCII, and every NUL and space is removed,
                        // not just trailing ones. A payload reading "AB 12" followed by NULs
                        // becomes "AB12".
                        var v = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = v;
                    }
                    break;

                case 0xC6:
                    if (_rpack.Bytes != null)
                    {
                        // Unlike 0xC1, there is no length check here. The split below depends only
                        // on Bytes.Length, which needs at least 10 entries.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The last 10 bytes form the hardware string and everything before them
                        // the software string. A 30-byte payload splits into 20 and 10. Both
                        // strings lose every NUL and space.
                        var softLen = _rpack.Bytes.Length - 10;
                        var v1 = Encoding.ASCII.GetString(_rpack.Bytes, 0, softLen).Replace("\0", "").Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = v1;
                        var v2 = Encoding.ASCII.GetString(_rpack.Bytes, softLen, 10).Replace("\0", "").Replace(" ", "");
                        BMSInstance.HardwareVersion = v2;

                    }
                    break;
                case 0xC2:
                    if (_rpack.Bytes != null)
                    {
                        // 0xC2 must carry exactly 40 bytes, or it returns unacknowledged. The loop
                        // bound below is derived from InfoLen rather than from Bytes.Length.
                        if (_rpack.Bytes.Length != 40)
                        {
                            return;
                        }
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        //BMS信息字符串长度
                        var len = _rpack.InfoLen / 2;
                        // len is InfoLen / 2 characters, and bms_length is the count past the
                        // first 20. For an InfoLen of 80, len is 40 and bms_length is 20.
                        var bms_length = len - 20;
                        var bms = string.Empty;
                        var bms_info = string.Empty;
                        var pace_info = string.Empty;
                        // Positions 0 to 19 build pace_info. Positions from 20 up to len - 1 build
                        // bms and mark bms_info as present.
                        for (int i = 0; i < len; i++)
                        {
                            if (i <= 19)
                            {
                                // Each step re-decodes the whole buffer as ASCII and takes the
                                // single character at position i.
                                var toAscii = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                pace_info += toAscii;
                            }
                            else
                            {
                                bms_info = "yes";
                                if (i - 20 < bms_length)
                                {
                                    var toAscii = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    bms += toAscii;
                                }
                            }
                        }
                        // NULs and spaces are stripped from both strings wherever they occur.
                        pace_info = pace_info.Replace("\0", "").Replace(" ", "");
                        // PACKInfo changes only when len exceeds 20. BMSInfo is written whenever
                        // the length check passes and receives the first 20 characters.
                        if (bms_info == "yes")
                        {
                            bms = bms.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = bms;
                        }
                        BMSInstance.BMSInfo = pace_info;
                    }
                    break;
                //历史记录查询
                case 0xA1:
                    // 0xA1 returns one stored history record per reply. A null payload, an empty
                    // payload or a parse failure all end reading the same way: IsReadBoardRecords
                    // goes false and ContinuePolling(true) is called.
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty payload marks the end of the records. It is acknowledged before
                        // polling resumes.
                        if (_rpack.Bytes.Length == 0)
                        {
                            var taskobj = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskobj.ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            // Record layout: six date/time bytes, a cell count n1, n1 two-byte
                            // voltages, a temperature count n2 and n2 two-byte temperatures. These
                            // are followed by current, total voltage, remaining capacity and full
                            // capacity at two bytes each, then six status bytes. The length is 22
                            // + 2*n1 + 2*n2, so 16 cells and 4 probes need 62 bytes. Multi-byte
                            // values are big-endian because C# evaluates the two index++ reads
                            // left to right.
                            var buff = _rpack.Bytes;
                            var data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            int index = 0;
                            string year = string.Empty;
                            // The first byte is a year offset from 2000. The other five fields are
                            // written without zero-padding, so a minute byte of 7 appears as "7",
                            // whereas the 0xB1 branch pads with D2.
                            year += ((int)(buff[index++] + 2000)).ToString();
                            year += "-";
                            year += buff[index++].ToString();
                            year += "-";
                            year += buff[index++].ToString();
                            year += " ";
                            year += buff[index++].ToString();
                            year += ":";
                            year += buff[index++].ToString();
                            year += ":";
                            year += buff[index++].ToString();
                            data.DataTime = year;
                            // Index is one more than BoardData's count at the moment the record is
                            // parsed.
                            data.Index = BMSInstance.BoardData.Count() + 1;
                            // The cell count is a single byte, so a record holds at most 255 cell
                            // voltages.
                            var num1 = buff[index++];
                            for (int i = 0; i < num1; i++)
                            {
                                // Voltages are kept raw. For example, bytes 0x0C 0xE4 give 12*256
                                // + 228 = 3300.
                                data.SingleBMSVoltages.Add(((buff[index++] << 8) + buff[index++]));
                            }

                            // The temperature count byte directly follows the last cell voltage.
                            var num2 = buff[index++];
                            for (int i = 0; i < num2; i++)
                            {
                                // Temperatures have 2730 subtracted and are divided by 10, so 2980
                                // gives 25.0.
                                var v = (((buff[index++] << 8) + buff[index++]) - 2730) / 10.00;
                                data.Temperatures.Add(v);
                            }
                            // The cast to short makes current signed before scaling. Bytes 0xFF
                            // 0x38 give 65336, which as a short is -200, so the stored current is
                            // -2.0.
                            data.Current = (short)((buff[index++] << 8) + buff[index++]) / 100.00;
                            // Total voltage is stored in thousandths, so raw 52340 becomes 52.34.
                            data.TotalVoltage = ((buff[index++] << 8) + buff[index++]) / 1000.00;
                            // Both capacities are multiplied by 10 before storing.
                            data.RemainingCapacity = ((buff[index++] << 8) + buff[index++]) * 10;
                            data.FullCapacity = ((buff[index++] << 8) + buff[index++]) * 10;
                            // SOC is RemainingCapacity / FullCapacity * 100, rounded to a whole
                            // number and then clamped to the range 0 to 100. The record layout has
                            // no SOC field of its own.
                            var soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100d, 0);
                            if (soc > 100)
                            {
                                soc = 100;
                            }
                            if (soc < 0)
                            {
                                soc = 0;
                            }
                            data.SOC = soc;
                            // Six status bytes follow. state3 feeds the fault text, state1 and
                            // state2 together with aByte feed the protection text, and state4 and
                            // state5 feed the warning text.
                            var state1 = buff[index++];
                            var state2 = buff[index++];
                            var state3 = buff[index++];
                            var state4 = buff[index++];
                            var state5 = buff[index++];
                            var aByte = buff[index++];

                            // Max and Min throw on an empty list. A record with a cell count of 0
                            // therefore drops into the catch, which ends record reading.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;


                            // GetFaultStr receives 0 for its second byte, because this record
                            // layout has a single fault byte.
                            data.ErrMsg = GetFaultStr(state3, 0);
                            data.ProtectMsg = GetProtectStr(state1, state2, aByte);
                            data.WarnningMsg = GetAlarmStr(state4, state5);


                            // GenBoardColumn carries this record's cell and temperature counts.
                            // isGenedSaveRecordsCloumn is only read here, never set.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                            // BoardData is updated on the UI thread, and ScrollLast1 follows from
                            // the same lambda.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send<object>(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // Any parse failure, such as a payload shorter than its counts imply,
                            // stops record reading and resumes polling. errIndex and IsRun are not
                            // changed here.
                            var taskobj = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskobj.ContinuePolling(true);


                        }
                    }
                    else
                    {
                        var taskobj = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        taskobj.ContinuePolling(true);
                    }

                    break;
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // 0xB1 reads the device clock from six bytes: a year offset from 2000,
                        // then five fields zero-padded with D2, so a minute byte 7 becomes "07".
                        // Bytes needs at least six entries.
                        var buff = _rpack.Bytes;
                        string year = string.Empty;
                        year += ((int)(buff[0] + 2000)).ToString();
                        year += "-";
                        year += buff[1].ToString("D2");
                        year += "-";
                        year += buff[2].ToString("D2");
                        year += " ";
                        year += buff[3].ToString("D2");
                        year += ":";
                        year += buff[4].ToString("D2");
                        year += ":";
                        year += buff[5].ToString("D2");
                        BMSInstance.BMSTime = year;
                        //开启新线程
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            //显示成功状态 持续1s
                            BMSInstance.ShowSuccess = true;
                            // The success indicator is pulsed on a thread-pool task, true for one
                            // second and then false, without blocking this method.
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // The replies 0xD0 to 0xE7, together with A0, A8, AE, AF, B5 and B6, form
                // write/read pairs of a fifteen-step settings exchange. Each sets ReadStatu to a
                // Writing or Reading label with its step. The step numbers do not follow the
                // command codes: D4/D5 is step 4, D6/D7 is step 3, E2/E3 is 7, AE/AF is 8, B5/B6
                // is 12 and A8/A0 is 13. E6/E7 empty the label.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A non-zero num is treated as a device-side error, so ShowExecuting is
                        // dropped and ShowErr is pulsed for two seconds on a background task. The
                        // reply is still acknowledged, and the progress label is still advanced.
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;

                // 0xD1 reads FormCfg1[0] from 8 bytes. These are an enable byte (any non-zero
                // value is true), three big-endian words in thousandths for warning, protection
                // and recovery, and a delay byte in steps of 100. For example, bytes 0x0E 0x74
                // give 3700 and the text "3.7", and a delay byte of 5 gives "500".
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[0].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        // Each value is rounded to two decimals and handed to its setter as text,
                        // formatted with the current culture.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(warnV / 1000.0,2).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(protectV / 1000.0,2).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(recoveryV / 1000.0,2).ToString());
                        var protectTime = buff[index++];
                        // The delay byte times 100 covers 0 to 25500 in steps of 100.
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((protectTime * 100).ToString());
                    }
                    break;

                // 0xD2 only acknowledges step 2 of the writes. num selects the error pulse as it
                // does for 0xD0.
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                // 0xD3 is labelled step 2 and fills FormCfg1[1] with the same 8-byte layout and
                // scaling as 0xD1.
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[1].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(warnV / 1000.0,2).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(protectV / 1000.0,2).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(recoveryV / 1000.0, 2).ToString());
                        var protectTime = buff[index++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((protectTime * 100).ToString());
                    }
                    break;
                // 0xD4 acknowledges the write labelled step 4.
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                // 0xD5 is labelled step 4 and fills FormCfg1[2], again with the 0xD1 layout.
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[2].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(warnV / 1000.0,2).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(protectV / 1000.0,2).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(recoveryV / 1000.0,2).ToString());
                        var protectTime = buff[index++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((protectTime * 100).ToString());
                    }
                    break;

                // 0xD6 acknowledges the write labelled step 3.
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;
                // 0xD7 is labelled step 3 and fills FormCfg1[3]. Its step number is lower than
                // 0xD5's although it targets the later index.
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[3].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(warnV / 1000.0, 2).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(protectV / 1000.0, 2).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(recoveryV / 1000.0, 2).ToString());
                        var protectTime = buff[index++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((protectTime * 100).ToString());
                    }
                    break;
                // 0xD8 acknowledges the write labelled step 5.
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xD9 fills BmsCfgs[0] from 6 bytes: an enable flag, two big-endian words
                        // passed to SetValue unscaled, and a delay byte times 100. Unlike the
                        // FormCfg branches, the values are passed as numbers rather than rounded
                        // text.
                        BMSInstance.BmsCfgs[0].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(warnV);
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(protectV);
                        var protectTime = buff[index++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(protectTime * 100);


                    }
                    break;
                // 0xDA acknowledges the write labelled step 6.
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xDB fills BmsCfgs[2] with an enable flag, two signed words and a delay
                        // byte times 100. The short cast makes each word signed, and Math.Abs
                        // stores its magnitude, so bytes 0xFF 0x9C (-100) and 0x00 0x64 (100) both
                        // store 100.
                        BMSInstance.BmsCfgs[2].IsEnable = buff[index++] != 0;
                        var warnChargeI = (short)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(warnChargeI));
                        var warnDisChargeI = (short)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(warnDisChargeI));
                        var protectTime = buff[index++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(protectTime * 100);
                    }
                    break;
                // 0xDC acknowledges the write labelled step 9.
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xDD carries 13 bytes: one enable byte and two groups of three words.
                        // The first group is for FormCfg2[0] and the second for FormCfg2[2]. Each
                        // word is divided by 10, rounded to two decimals, then reduced by 273, so
                        // raw 2980 gives 298 - 273 = 25.
                        BMSInstance.FormCfg2[0].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(warnV / 10.0,2) - 273).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(protectV / 10.0,2) - 273).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(recoveryV / 10.0,2) - 273).ToString());

                        // FormCfg2[2] has no enable byte of its own, so it copies the flag just
                        // read for FormCfg2[0].
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        int warnV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(warnV2 / 10.0,2) - 273).ToString());
                        int protectV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(protectV2 / 10.0,2) - 273).ToString());
                        int recoveryV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(recoveryV2 / 10.0,2) - 273).ToString());
                    }
                    break;
                // 0xDE acknowledges the write labelled step 10.
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xDF uses the 0xDD layout for FormCfg2[1] and FormCfg2[3]. The second
                        // entry again shares the first's enable flag.
                        BMSInstance.FormCfg2[1].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(warnV / 10.0, 2) - 273).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(protectV / 10.0, 2) - 273).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(recoveryV / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        int warnV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(warnV2 / 10.0, 2) - 273).ToString());
                        int protectV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(protectV2 / 10.0, 2) - 273).ToString());
                        int recoveryV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(recoveryV2 / 10.0, 2) - 273).ToString());
                    }
                    break;

                // 0xE2 acknowledges the write labelled step 7.
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";

                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xE3 has no enable byte. It reads a signed word, stored as its
                        // magnitude, into BmsCfgs[2].Configs[3], then one byte times 25 into
                        // Configs[4], so a byte of 4 gives 100.
                        var arg1 = (short)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(arg1));
                        var arg2 = buff[index++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(arg2 * 25);


                    }
                    break;
                // 0xE4 acknowledges the write labelled step 11.
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xE5 reads a single byte without advancing index and stores it times 25
                        // in BmsCfgs[2].Configs[5]. Bytes must hold at least one entry.
                        var arg3 = buff[index];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(arg3 * 25);

                    }
                    break;

                // 0xA8 acknowledges the write labelled step 13.
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";

                        // 0xA0 reads two unsigned big-endian words. The first is divided by 1000
                        // into BmsCfgs[3].Configs[2], and the second goes raw into Configs[3]. For
                        // example, 0x9C 0x40 gives 40000, stored as 40.0.
                        var buff = _rpack.Bytes;
                        int index = 0;
                        //soc低point
                        var socL = (ushort)((buff[index++] << 8) + buff[index++]) ;
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue((socL) / 1000.0);
                        //soh低point
                        var sohL = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(sohL);

                    }
                    break;
                // 0xB5 acknowledges the write labelled step 12.
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    break;
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";

                        // 0xB6 is labelled step 12 and mirrors 0xA0's layout. It fills
                        // BmsCfgs[3].Configs[0] with the first word divided by 1000 and Configs[1]
                        // with the second word raw.
                        var buff = _rpack.Bytes;
                        int index = 0;
                        //soc高point
                        var socH = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(socH / 1000.00);
                        //soh高point
                        var sohH = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(sohH);

                    }
                    break;
                // 0xAE acknowledges the write labelled step 8.
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";

                        // 0xAF fills BmsCfgs[1] from 5 bytes, in order: a word divided by 1000, a
                        // raw word and a raw byte.
                        var buff = _rpack.Bytes;
                        int index = 0;
                        //deltar全1低point
                        var mapRl = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(mapRl / 1000.0);
                        //deltar全1高point
                        var mapRh = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(mapRh);
                        //recovery脉冲次数
                        var mapt = buff[index++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(mapt);

                    }
                    break;
                // 0xE0 acknowledges the write labelled step 14.
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";

                        // 0xE1 has one enable byte and a single group of three temperature words
                        // for FormCfg2[4], 7 bytes in all. It uses the same divide-by-10 and
                        // minus-273 conversion as 0xDD.
                        var buff = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[4].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(warnV / 10.0,2) - 273).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(protectV / 10.0,2) - 273).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(recoveryV / 10.0,2) - 273).ToString());

                    }
                    break;

                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // 0xE6 ends the write sequence. ShowExecuting is cleared at once whether
                        // or not num reports an error, and ReadStatu is emptied.
                        BMSInstance.ShowExecuting = false;

                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                    }
                    break;
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // 0xE7 ends the read sequence. ShowExecuting is already cleared here, so
                        // its error pulse only toggles ShowErr.
                        BMSInstance.ShowExecuting = false;

                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;

                        var buff = _rpack.Bytes;
                        int index = 0;
                        // The group order is reversed compared with 0xDD. The first three words
                        // fill FormCfg2[6], and the second three fill FormCfg2[5], which shares
                        // FormCfg2[6]'s enable flag.
                        BMSInstance.FormCfg2[6].IsEnable = buff[index++] != 0;
                        int warnV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(warnV / 10.0,2) - 273).ToString());
                        int protectV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(protectV / 10.0,2) - 273).ToString());
                        int recoveryV = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(recoveryV / 10.0,2) - 273).ToString());

                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        int warnV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(warnV2 / 10.0, 2) - 273).ToString());
                        int protectV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(protectV2 / 10.0, 2) - 273).ToString());
                        int recoveryV2 = (buff[index++] << 8) + buff[index++];
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(recoveryV2 / 10.0, 2) - 273).ToString());

                    }
                    break;
                case 0xA6://读地址OK BCU参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xA6 reads three unsigned words into SystemCfgs[5], each multiplied by
                        // 10, so raw 25 stores 250. Here SetValue is assigned as a property rather
                        // than called. This reply pulses ShowSuccess instead of advancing
                        // ReadStatu.
                        var adjustTemperatureV = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = (adjustTemperatureV * 10);
                        var adjustTemperatureI = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = (adjustTemperatureI * 10);
                        var adjustFanCurrent = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = (adjustFanCurrent * 10);
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            //显示成功状态 持续1s
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xED://读保护延时OK
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xED reads one unsigned word into SystemCfgs[3].Configs[0] without
                        // scaling, then pulses ShowSuccess for one second.
                        var hardProtectDelay = (ushort)((buff[index++] << 8) + buff[index++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = (hardProtectDelay);

                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            //显示成功状态 持续1s
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xEB://读协议OK
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0xEB expects exactly three bytes, holding the CAN protocol, the RS485
                        // protocol and the mode, which are stored as received. Any other length
                        // sets all three to -1.
                        if (buff.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = buff[index++];
                            BMSInstance.ProtocolSetting.RS485Protocol = buff[index++];
                            BMSInstance.ProtocolSetting.Mode = buff[index++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;

                case 0x60://读协议列表
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0x60 lists the available protocol serials: a CAN count, that many serial
                        // bytes, an RS485 count, then that many serial bytes. The payload [2, 5,
                        // 7, 1, 3] yields CAN serials 5 and 7 and RS485 serial 3. Entries are
                        // appended to the existing lists.
                        var canNum = buff[index++];
                        BMSInstance.CANProtocolNumber = canNum;
                        for (int i = 0; i < canNum; i++)
                        {
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(buff[index++]));
                        }
                        var r485Num = buff[index++];
                        BMSInstance.RS485ProtocolNumber = r485Num;
                        for (int i = 0; i < r485Num; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(buff[index++]));
                        }


                    }
                    break;
                case 0x61://协议名称查询
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var buff = _rpack.Bytes;
                        int index = 0;
                        var name = string.Empty;
                        // 0x61 returns protocol names. The first payload byte is the name count.
                        // For each name, the payload then holds the serial byte, the name bytes
                        // and a 0 terminator; at the end of the buffer the terminator may be
                        // absent.
                        byte len = buff[index++];
                        // PACKCOMMAND holds the request. Byte 1 selects CAN (0) or RS485 (1), byte
                        // 2 gives the requested count, and bytes from 3 on are the requested
                        // serials in order. Names are applied only when the reply's count equals
                        // byte 2.
                        var serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        //CAN
                        if (_rpack.PACKCOMMAND[1] == 0 && len == _rpack.PACKCOMMAND[2])
                        {
                            // For each requested serial, the search continues from where the
                            // previous name ended. Take the buffer [2, 5, 0x41, 0x42, 0, 7, 0x43,
                            // 0]. Serial 5 is found at 1, and its name runs to the 0 at 4, giving
                            // 0x41 0x42. The search for 7 then starts at 4, finds it at 5, and
                            // reads 0x43 up to the 0 at 7.
                            for (int i = 0; i < len; i++)
                            {
                                // First needs the serial to be present in CANProtocolList as
                                // filled by the 0x60 reply. The position of the match is where the
                                // name is stored.
                                var item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                var sel = BMSInstance.CANProtocolList.IndexOf(item);
                                var start = Array.IndexOf(buff, serials[i], index);
                                // A serial not found in the rest of the payload sets that entry's
                                // name to null. index stays where it was for the next serial.
                                if (start == -1)
                                {
                                    BMSInstance.CANProtocolList[sel].ProtocolName = null;
                                    continue;
                                }
                                index = start;
                                // The name runs to the next 0 after the serial byte, or to the end
                                // of the buffer if there is none. index then moves to that
                                // terminator.
                                int end = Array.IndexOf(buff, (byte)0, index + 1);
                                if (end == -1)
                                {
                                    end = buff.Length;
                                }
                                index = end;
                                var info = buff.Skip(start + 1).Take(end - start - 1).ToArray();
                                //测试编码
                                var temp = BitConverter.ToString(info).Replace("-", "");
                                // The encoding is chosen from the first name byte. If its hex form
                                // starts with E (0xE0 to 0xEF), the bytes are read as UTF-8;
                                // otherwise they are read as GB2312. An empty name yields an empty
                                // string either way.
                                if (temp.StartsWith("E"))
                                {
                                    name = Encoding.UTF8.GetString(info);
                                }
                                else
                                {
                                    name = Encoding.GetEncoding("GB2312").GetString(info);
                                }


                                BMSInstance.CANProtocolList[sel].ProtocolName = name;
                            }

                        }

                        //RS485
                        else if (_rpack.PACKCOMMAND[1] == 1 && len == _rpack.PACKCOMMAND[2])
                        {
                            // Same matching, search positions and decoding as the CAN branch, but
                            // against RS485ProtocolList and its serials.
                            for (int i = 0; i < len; i++)
                            {
                                var item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                var sel = BMSInstance.RS485ProtocolList.IndexOf(item);
                                var start = Array.IndexOf(buff, serials[i], index);
                                if (start == -1)
                                {
                                    BMSInstance.RS485ProtocolList[sel].ProtocolName = null;
                                    continue;
                                }
                                index = start;
                                int end = Array.IndexOf(buff, (byte)0, index + 1);
                                if (end == -1)
                                {
                                    end = buff.Length;
                                }
                                index = end;
                                var info = buff.Skip(start + 1).Take(end - start - 1).ToArray();
                                //测试编码
                                var temp = BitConverter.ToString(info).Replace("-", "");
                                if (temp.StartsWith("E"))
                                {
                                    name = Encoding.UTF8.GetString(info);
                                }
                                else
                                {
                                    name = Encoding.GetEncoding("GB2312").GetString(info);
                                }
                                BMSInstance.RS485ProtocolList[sel].ProtocolName = name;
                            }

                        }

                    }
                    break;

                case 0x62://当前协议
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var buff = _rpack.Bytes;
                        int index = 0;
                        // 0x62 reports the active protocols as two serial bytes, CAN then RS485,
                        // translated into positions in the lists built by 0x60. A serial that is
                        // not in its list leaves the stored position unchanged. A payload of any
                        // other length sets both positions to -1. Mode is set to -2 on both paths.
                        if (buff.Length == 2)
                        {
                            var can_serial = buff[index++];
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == can_serial)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }
                            var rs485_serial = buff[index++];
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == rs485_serial)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }
                            BMSInstance.ProtocolSetting.Mode = -2;

                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                    }
                    break;


                default:
                    if (_rpack.Bytes != null)
                    {
                        // A command without its own branch is treated as a plain write reply. A
                        // non-zero num pulses ShowErr for two seconds and returns without
                        // acknowledging. Otherwise the reply is acknowledged and ShowSuccess
                        // pulses for one second.
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            //显示成功状态 持续1s
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
            }
        }
    }
}
