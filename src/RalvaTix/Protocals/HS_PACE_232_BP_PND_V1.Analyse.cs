/*
 * Decodes one serial reply per call, chosen by its command byte, and stores what it carries in
 * BMSInstance, in the TaskManager and ConfigManager resolved through SimpleIoc, and in Messenger
 * messages. Live-data replies 0x42 and 0x44 fill the monitoring entry of the selected pack. 0x42
 * builds the cell and temperature lists, and 0x44 applies alarms only when those list counts
 * match, so a 0x42 must be handled first. Parameter replies advance a progress text out of 15
 * steps and fill configuration groups, and 0xA1 appends stored records until an empty reply
 * resumes polling. Collection edits go through the UI dispatcher, and short status flags are
 * toggled on background tasks.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Abstract;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// HS_PACE_232_BP_PND_V1协议
    /// </summary>
    public partial class HS_PACE_232_BP_PND_V1 : RS232Protocal
    {
        #region 公共方法
        /// <summary>
        /// Takes one reply already split into cmd, adr, payload Bytes and metadata, and produces
        /// only side effects. Nothing is returned, so callers learn the outcome from
        /// TaskManager.Analysed, communication and errIndex. Payloads are read as big-endian 16-bit
        /// values through (data[i++] &lt;&lt; 8) + data[i++]. C# evaluates operands left to right,
        /// so the first byte is always the high byte: 0x0C, 0xE4 gives 3300.
        /// </summary>
        public override void AnalyseData(Interface.RecivePack _rpack)
        {
            // Each case first requires a non-null Bytes. With null, most cases do nothing at all,
            // while 0xA1 ends a record readout. Command bytes without a case fall to default,
            // which treats the reply as a plain acknowledgement.
            switch (_rpack.cmd)
            {
                // 0x90 reply: only the first payload byte is used, and no length is checked beyond
                // the null test.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        // InitPACKS receives that single byte. The success flags are set only
                        // after it returns.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Resetting communication to 0 together with setting Analysed tells
                        // TaskManager that a reply was consumed. Every accepting path sets this
                        // same pair. Paths that skip it leave both untouched: the 0x42 and 0x44
                        // rejections, a wrong-length 0xC1 or 0xC2 payload, and a nonzero num in
                        // default.
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                    }
                    break;
                // 0x42 analog reply: parsed into PACKAnalog, checked for plausibility, then copied
                // into the monitoring entry of the selected pack. A later 0x44 reply relies on the
                // cell and temperature lists rebuilt here, because it applies alarms only when the
                // list counts match.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // The second argument is true only when the first PACKCOMMAND byte is
                        // 0xFF. adr and InfoLen are passed through unchanged.
                        Interface.PACKAnalog Analog = new Interface.PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                        // Only the first pack in the parsed reply, position 0, is ever read by
                        // this case.
                        int index = 0;
                        //不知道为什么会返回空需要添加空判断
                        if (Analog != null && Analog.packs != null && Analog.packs.Length > index && Analog.packs[index] != null)
                        {
                            // The address is recorded as soon as the parse has produced a pack. It
                            // is set even if the voltage check below then rejects the reply.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            //计算单体电压总加校验
                            double temp = 0;
                            // The sum of the cell voltages is compared directly with
                            // PackAllVoltage below, with no scaling on either side.
                            foreach (double vatemp in Analog.packs[index].SingleBatteryVoltages)
                            {
                                temp += vatemp;
                            }
                            //=============================================20210824===
                            //单体总电压占整组电压的的0.8-1.2否则丢弃
                            if (temp < Analog.packs[index].PackAllVoltage * 0.8 || temp > Analog.packs[index].PackAllVoltage * 1.2)
                            {
                                // The reply is discarded when the sum is below 80% or above 120%
                                // of PackAllVoltage. For example, a PackAllVoltage of 52000
                                // accepts sums from 41600 to 62400, so 16 cells of 3300 each
                                // (52800) pass. The message is logged only when SysConfig.Log is
                                // on.
                                if (SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                                {
                                    Common.LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                // On rejection the run state becomes Fail and errIndex grows.
                                // Analysed is not set, and all monitoring values keep what the
                                // previous good reply wrote.
                                BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                                // This break leaves the whole switch, so none of the assignments
                                // below run for this reply.
                                break;
                            }
                            //=======================================================20210824===
                            //总电压
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = Analog.packs[index].PackAllVoltage / 1000.0;
                            //电流
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = Analog.packs[index].PackCurrent / 100.0;
                            //SOH
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = Analog.packs[index].SOH;
                            //SOC
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = Analog.packs[index].SOC;
                            //循环次数
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = Analog.packs[index].Cycles;
                            //剩余容量
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = Analog.packs[index].PackRemainingCapacity;
                            //满载容量
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = Analog.packs[index].PackFullyCapacity;
                            // The cell list and the extreme-value fields are refreshed only when
                            // BatteryNum is positive. With zero cells, the earlier list, maximum,
                            // minimum and difference all stay as they were.
                            if (Analog.packs[index].BatteryNum > 0)
                            {
                                #region 单体电压
                                // The list change is posted to the UI dispatcher, and
                                // CheckBeginInvokeOnUI may run it later. For that reason the
                                // maximum and minimum below read the Analog array directly rather
                                // than the list, which may not be rebuilt yet.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // When the list already has entries, their alarm and balance
                                    // states, written by earlier 0x44 replies, are copied out
                                    // first. This way clearing the list does not reset them to
                                    // defaults before the next 0x44 arrives.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        // The two snapshots hold one entry per existing cell in
                                        // list order, so position i of each belongs to cell i + 1.
                                        ObservableCollection<Interface.PACKData.AlarmEnum> aaa = new ObservableCollection<Interface.PACKData.AlarmEnum>();
                                        ObservableCollection<bool> bbb = new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            aaa.Add(item.Alarm);
                                            bbb.Add(item.IsBalanced);
                                        }
                                        // The list is emptied and refilled rather than updated in
                                        // place, so its count afterwards equals BatteryNum.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < Analog.packs[index].BatteryNum; i++)
                                        {
                                            // Cell i gets number i + 1, the voltage at the same
                                            // array position, and the saved alarm and balance
                                            // state at that position if one existed. Positions
                                            // beyond the old count get Normal and false: growing
                                            // from 15 to 16 cells leaves cell 16 Normal and not
                                            // balanced. BatteryNum must not exceed the
                                            // SingleBatteryVoltages length.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, Analog.packs[index].SingleBatteryVoltages[i], i < aaa.Count ? aaa[i] : Interface.PACKData.AlarmEnum.Normal, i < bbb.Count && bbb[i]));
                                        }
                                    }
                                    else
                                    {
                                        // On a first fill there are no earlier states to keep, so
                                        // the constructor taking only number and voltage is used.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < Analog.packs[index].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, Analog.packs[index].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });
                                // Maximum and minimum are taken over the whole
                                // SingleBatteryVoltages array, not only its first BatteryNum
                                // entries.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = Analog.packs[index].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = Analog.packs[index].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first matching position, so on a tie
                                // the lowest cell wins, and adding 1 turns it into a cell number.
                                // For example, voltages 3301, 3305, 3305 give maximum 3305 at cell
                                // 2 and minimum 3301 at cell 1.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(Analog.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(Analog.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                // The difference stays in the raw units of the array. With the
                                // voltages above it is 4.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                #endregion
                            }
                            // Temperatures are rebuilt only when TemperatureNum is positive. The
                            // rebuild also runs on the UI dispatcher and keeps earlier alarm
                            // states by position, as the cell list does.
                            if (Analog.packs[index].TemperatureNum > 0)
                            {
                                #region 温度
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        // Only alarm states are kept for sensors; they carry no
                                        // balance state.
                                        ObservableCollection<Interface.PACKData.AlarmEnum> alarms = new ObservableCollection<Interface.PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            alarms.Add(item.Alarm);
                                        }
                                        // As with cells, the list is emptied and refilled, so its
                                        // count afterwards equals TemperatureNum, one entry per
                                        // reading.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < Analog.packs[index].TemperatureNum; i++)
                                        {
                                            // The three branches cover every position, so the last
                                            // two readings get their own labels. All but the last
                                            // two get the TemperatureHeader text plus a 1-based
                                            // number, the next-to-last gets MOSTemperatureHeader
                                            // and the last gets ENVTemperatureHeader. With 6
                                            // readings, positions 0 to 3 become numbers 1 to 4,
                                            // position 4 is MOS and position 5 is ENV. With a
                                            // single reading it is labelled ENV only.
                                            if (i < Analog.packs[index].TemperatureNum - 2)
                                            {
                                                // Each raw reading is converted as (raw - 2730) *
                                                // 0.1 and rounded to one decimal: 2981 gives 25.1
                                                // and 2630 gives -10.0. The earlier alarm at the
                                                // same position is kept, or Normal for a new
                                                // position.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((Analog.packs[index].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : Interface.PACKData.AlarmEnum.Normal));
                                            }
                                            else if (i == Analog.packs[index].TemperatureNum - 2)
                                            {
                                                // Same conversion and alarm carry-over as the
                                                // numbered sensors, under the MOS label and with no
                                                // number appended.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((Analog.packs[index].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : Interface.PACKData.AlarmEnum.Normal));
                                            }
                                            else if (i == Analog.packs[index].TemperatureNum - 1)
                                            {
                                                // Same conversion and alarm carry-over again, under
                                                // the ENV label for the final reading.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((Analog.packs[index].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : Interface.PACKData.AlarmEnum.Normal));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without earlier entries the same three label rules
                                        // apply, but the constructor without an alarm argument is
                                        // used.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < Analog.packs[index].TemperatureNum; i++)
                                        {
                                            if (i < Analog.packs[index].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((Analog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == Analog.packs[index].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((Analog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == Analog.packs[index].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((Analog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                        }
                                    }
                                });
                                #endregion
                            }
                            // CurrentMonitoringData points at the same entry object, so later
                            // edits to that entry, including list rebuilds still queued on the
                            // dispatcher, show through it.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            // Success is signalled only after every field of the reply has been
                            // stored, apart from the queued list rebuilds.
                            SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // Reached when the parse produced no usable pack at position 0. The
                            // reply is logged if logging is on and counted like the voltage
                            // rejection.
                            if (SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                            {
                                Common.LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                        }
                    }
                    break;
                // 0x44 alarm and state reply: applies per-cell and per-sensor alarms, balance
                // flags and state bits to the selected pack, builds the fault, protection and
                // warning texts, and may append a trend row.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        // The whole body sits in a try, so any exception during parsing or
                        // indexing is logged and counted as a failure instead of leaving the
                        // method.
                        try
                        {
                            // Unlike 0x42, the second argument here is always false, whatever
                            // PACKCOMMAND holds.
                            Interface.PACKAlarms pACKAlarms = new Interface.PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);
                            int index = 0;
                            //不知道为什么会返回空需要添加空判断
                            if (pACKAlarms == null || pACKAlarms.packs[index] == null)
                            {
                                // A null result or an empty first pack is logged and counted like
                                // a 0x42 rejection. If packs itself were null, indexing it would
                                // throw and the catch below would count the reply the same way.
                                if (SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                                {
                                    Common.LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                                // Even inside the try, this break leaves the switch and skips the
                                // success flags.
                                break;
                            }
                            BMSInstance.CurrentAdr = _rpack.adr;
                            //整组报警
                            BMSInstance.VAlarm = pACKAlarms.packs[index].PACKAllVoltage;
                            //设置均衡状态
                            bool[] a = BalancedStatus2Array(new byte[] { pACKAlarms.packs[index].EqualisationStates1, pACKAlarms.packs[index].EqualisationStates2 });
                            //单体报警+均衡状态
                            if (pACKAlarms.packs[index].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == pACKAlarms.packs[index].SingleBatteryAlarms.Length)
                            {
                                // Alarms and balance flags are applied only when the cell list
                                // built by 0x42 has exactly as many entries as
                                // SingleBatteryAlarms. If no 0x42 has been handled yet, or the
                                // counts differ, the cells keep their old states. The balance
                                // array comes from the two equalisation bytes via
                                // BalancedStatus2Array and is read at each cell position.
                                for (int i = 0; i < pACKAlarms.packs[index].SingleBatteryAlarms.Length; i++)
                                {
                                    // The existing cell objects are changed in place on the
                                    // calling thread, not replaced, so the positions saved by the
                                    // next 0x42 rebuild pick these states up.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = pACKAlarms.packs[index].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = a[i];
                                }
                            }
                            //温度报警
                            if (pACKAlarms.packs[index].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == pACKAlarms.packs[index].TemperatureAlarms.Length)
                            {
                                // The same exact-count rule guards the temperature alarms, so they
                                // are applied only after a 0x42 has built a list of that length.
                                for (int i = 0; i < pACKAlarms.packs[index].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = pACKAlarms.packs[index].TemperatureAlarms[i];
                                }
                            }
                            //瞬时状态
                            //充满标志
                            BMSInstance.PackStates.FullyCharge = (pACKAlarms.packs[index].ProtectStates2 & 0x80) == 0x80;
                            //充放电MOS
                            BMSInstance.PackStates.UpdateChargeMOSState((pACKAlarms.packs[index].InstructionsStates & 0x02) == 0x02);
                            // Each state flag tests one bit with (value & mask) == mask.
                            // InstructionsStates 0x06 sets both the charge and discharge MOS
                            // states, and 0x81 sets the heater and limit flags.
                            BMSInstance.PackStates.UpdateDisChargeMOSState((pACKAlarms.packs[index].InstructionsStates & 0x04) == 0x04);
                            //加热
                            BMSInstance.PackStates.Heater = (pACKAlarms.packs[index].InstructionsStates & 0x80) == 0x80;
                            //交流输入状态
                            BMSInstance.PackStates.ACin = (pACKAlarms.packs[index].InstructionsStates & 0x20) == 0x20;
                            //限流
                            BMSInstance.PackStates.Limit = (pACKAlarms.packs[index].InstructionsStates & 0x01) == 0x01;
                            //均衡
                            BMSInstance.PackStates.StaticBalance = (pACKAlarms.packs[index].ControlStates & 0x40) == 0x40;
                            //充电、放电
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            // The charge and discharge flags come from the sign of the current
                            // stored by the latest 0x42, not from this reply. A current of exactly
                            // 0 clears both.
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                            //LED报警
                            BMSInstance.PackStates.UpdateLEDAlarmEnable((pACKAlarms.packs[index].ControlStates & 0x20) != 0x20);
                            //限流开关
                            BMSInstance.PackStates.UpdateLimitEnable((pACKAlarms.packs[index].ControlStates & 0x10) != 0x10);
                            //蜂鸣报警开关
                            BMSInstance.PackStates.UpdateBeepAlarmEnable((pACKAlarms.packs[index].ControlStates & 0x01) == 0x01);
                            //保存状态
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(pACKAlarms.packs[index].ErrStates);
                            // The three state texts are stored per pack at SelectPack - 1. The
                            // protection text also takes InstructionsStates as its third input,
                            // the position balancset fills in the record readout.
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(pACKAlarms.packs[index].ProtectStates1, pACKAlarms.packs[index].ProtectStates2, pACKAlarms.packs[index].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(pACKAlarms.packs[index].AlarmStates1, pACKAlarms.packs[index].AlarmStates2);
                            // The Current copies are set after the per-pack arrays, so both hold
                            // the same strings for the selected pack.
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                            #region 趋势
                            // A trend row is built only when ParallerMonitoringEnable is on.
                            // Otherwise the reply is still fully applied and flagged as analysed.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // A row is allowed when not polling, when polling has moved to a
                                // pack other than the last row's, or when polling covers a single
                                // pack. Polling packs 1 and 2 gives rows for 1, 2, 1, 2. A second
                                // reply for pack 2 before the selection moves adds nothing.
                                if ((!BMSInstance.IsPolling) || (BMSInstance.IsPolling && BMSInstance.SelectPack != pack) || (BMSInstance.IsPolling && BMSInstance.PACKS.Count == 1))
                                {
                                    // The reply's first PACKCOMMAND byte must equal SelectPack, so
                                    // a reply for another pack never produces a row for the
                                    // selected one.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        // The pack number stored here is what the polling test
                                        // above compares against on the next reply.
                                        pack = BMSInstance.SelectPack;
                                        //生成模块之前检查是否已经生成了列
                                        var taskManager = SimpleIoc.Default.GetInstance<Model.TaskManager>();
                                        // GenColumn is sent only while TaskManager.GenedColumn is
                                        // false, and the flag is set right after, so listeners are
                                        // asked to build columns once per TaskManager.
                                        if (!taskManager.GenedColumn)
                                        {
                                            Messenger.Default.Send(new object(), "GenColumn");
                                            taskManager.GenedColumn = true;
                                        }
                                        // The row is a snapshot of the selected pack at this
                                        // moment. It includes the values of the most recent 0x42
                                        // and the state texts of this reply.
                                        Model.SinglePackData data = new Model.SinglePackData();

                                        #region 获取单识数据保存到结构体准备做图
                                        data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                        // Index is one more than the rows already in
                                        // SinglePackDatas, so the first row gets 1.
                                        data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                        data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                        data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                        // The timestamp comes from DateTime.ToString with no
                                        // format, so it follows the current culture.
                                        data.DataTime = DateTime.Now.ToString();
                                        data.PackNo = BMSInstance.SelectPack;
                                        data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                        data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                        data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                        data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                        data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                        data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                        // Voltages and temperatures are copied from the display
                                        // lists themselves, so their counts match those lists as
                                        // they stand when this line runs.
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            data.SingleBMSVoltages.Add(item.Voltage);
                                        }
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            data.Temperatures.Add(item.Temperature);
                                        }
                                        // With Write2DBEnable on, the row is also inserted through
                                        // TaskManager before it is added to the view.
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            // The table is created once per TaskManager and named
                                            // by the current time as a 14-digit yyyyMMddHHmmss
                                            // string. Its column counts come from this first row's
                                            // voltage and temperature counts, and later rows go to
                                            // the same table.
                                            if (!taskManager.CreatedTable)
                                            {
                                                taskManager.tableName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                                                taskManager.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                taskManager.CreatedTable = true;
                                            }
                                            taskManager.InsertData(data);
                                        }
                                        #endregion

                                        // The row is added on the UI thread, and ScrollLast is
                                        // sent only after the add, so the receiver sees the new
                                        // row as the last one.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            BMSInstance.SinglePackDatas.Add(data);
                                            Messenger.Default.Send(new object(), "ScrollLast");
                                        });
                                    }
                                }
                            }
                            #endregion

                            // Success is signalled whether or not a trend row was produced.
                            SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        }
                        catch (Exception ex)
                        {
                            // Any exception in this case lands here. It is logged with its full
                            // text when logging is on, then counted as a failure without setting
                            // Analysed.
                            if (SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                            {
                                Common.LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                            }
                            BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                        }
                    }
                    break;
                // 0xC1 version reply: accepted only with exactly 20 payload bytes. Other lengths
                // are ignored without touching the success flags.
                case 0xC1:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        // The 20 bytes are read as ASCII and every NUL and space is removed,
                        // including spaces inside the text. A payload holding "V1.2 A" followed by
                        // NULs becomes "V1.2A".
                        string temp = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = temp;
                        BMSInstance.CurrentAdr = _rpack.adr;
                    }
                    break;

                // 0xC2 info reply: requires exactly 40 payload bytes, but how many characters are
                // read comes from InfoLen / 2. The first 20 characters form the BMS text and the
                // rest, if any, the CAN text.
                case 0xC2:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        BMSInstance.CurrentAdr = _rpack.adr;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;

                        // InfoLen 80 gives len 40: characters 0 to 19 go to BMS and 20 to 39 go to
                        // CAN. With len at most 20, bPccBoard stays false and PACKInfo keeps its
                        // old value.
                        var len = _rpack.InfoLen / 2;
                        bool bPccBoard = false;
                        // c is how many characters follow the first 20.
                        var c = len - 20;

                        string BMS = string.Empty;
                        string CAN = string.Empty;

                        for (int i = 0; i < len; i++)
                        {
                            if (i <= 19)
                            {
                                // The payload is decoded as ASCII and the single character at
                                // position i is taken, so len must not exceed the 40 decoded
                                // characters.
                                string abcd = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                BMS = BMS + abcd;
                            }
                            else
                            {
                                bPccBoard = true;
                                if (i - 20 < c)
                                {
                                    string abcd = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    CAN = CAN + abcd;
                                }
                            }
                        }
                        // NULs and spaces are stripped from both texts, as in 0xC1.
                        BMS = BMS.Replace("\0", "").Replace(" ", "");
                        if (bPccBoard)
                        {
                            CAN = CAN.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = CAN;
                        }

                        // BMSInfo is replaced whenever the length check passes, even by an empty
                        // string.
                        BMSInstance.BMSInfo = BMS;
                    }
                    break;
                // 0xA1 stored-record reply: each non-empty payload is one history record appended
                // to BoardData. An empty payload, a null payload or a parse failure all end the
                // readout by clearing IsReadBoardRecords and resuming polling.
                case 0xA1:
                    if (_rpack.Bytes != null)
                    {

                        // The success flags are set before parsing, so even a record that then
                        // fails to parse counts as an analysed reply.
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;

                        //----接收数据为空代表校验成功
                        if (_rpack.Bytes.Length == 0)
                        {
                            // IsReadBoardRecords is cleared before ContinuePolling(true) is
                            // called.
                            var taskManager = (Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);
                        }
                        else
                        {

                            try
                            {
                                // The record is read with i moving forward: 6 time bytes, a cell
                                // count n, n big-endian 16-bit voltages, a sensor count m, m
                                // 16-bit temperatures, then 2 bytes each for current, total
                                // voltage, remaining capacity and full capacity, then 6 status
                                // bytes. With n = 16 and m = 4 this needs 6 + 1 + 32 + 1 + 8 + 8 +
                                // 6 = 62 bytes, and a shorter payload throws into the catch.
                                byte[] data = _rpack.Bytes;
                                Model.SinglePackData d = new Model.SinglePackData();
                                d.PackNo = BMSInstance.SelectPack;
                                int i = 0;
                                string strTime = string.Empty;
                                // The first byte is offset by 2000 and the fields are joined
                                // without zero padding, unlike 0xB1. A month of 3 and a minute of
                                // 7 are written as "3" and "7".
                                strTime += (data[i++] + 2000);
                                strTime += "-";
                                strTime += data[i++];
                                strTime += "-";
                                strTime += data[i++];
                                strTime += " ";
                                strTime += data[i++];
                                strTime += ":";
                                strTime += data[i++];
                                strTime += ":";
                                strTime += data[i++];
                                d.DataTime = strTime;
                                // The record's Index is one more than the records already in
                                // BoardData.
                                d.Index = BMSInstance.BoardData.Count() + 1;
                                #region 单体电压共?组   0=>1节电池
                                // Cell voltages are kept in raw units with no scaling, so 0x0C,
                                // 0xE4 is stored as 3300.
                                int num = data[i++];
                                for (int j = 0; j < num; j++)
                                {
                                    d.SingleBMSVoltages.Add((ushort)((data[i++] << 8) + data[i++]));
                                }
                                #endregion
                                #region 温度共 ?组   0=>1个温度
                                int num1 = data[i++];
                                for (int j = 0; j < num1; j++)
                                {
                                    // Temperatures are converted as (raw - 2730) / 10.0, where
                                    // 0x0B, 0xA6 is 2982 and gives 25.2. The ushort cast keeps the
                                    // raw value non-negative before the offset is subtracted.
                                    double temp = ((ushort)((data[i++] << 8) + data[i++]) - 2730) / 10.0;
                                    d.Temperatures.Add(temp);
                                }
                                #endregion
                                //电流
                                d.Current = (short)((data[i++] << 8) + data[i++]) / 100.0;
                                //总电压
                                d.TotalVoltage = (ushort)((data[i++] << 8) + data[i++]) / 1000.0;
                                //剩余容量
                                d.RemainingCapacity = (ushort)((data[i++] << 8) + data[i++]) * 10;
                                //满载容量
                                d.FullCapacity = (ushort)((data[i++] << 8) + data[i++]) * 10;
                                //SOC
                                double soc = Math.Round(d.RemainingCapacity / d.FullCapacity * 100.0, 0);
                                // SOC is remaining over full capacity times 100, rounded to a
                                // whole number and clamped to 0..100. Before that, current is read
                                // as a signed 16-bit value divided by 100, total voltage as
                                // unsigned divided by 1000, and both capacities are multiplied by
                                // 10.
                                if (soc > 100) soc = 100;
                                if (soc < 0) soc = 0;
                                d.SOC = soc;
                                //读取报警工作故障
                                byte protect1 = data[i++];
                                // The six status bytes come in a fixed order: protect1, protect2,
                                // fault, alarm1, alarm2 and balancset. Reordering these reads
                                // would shift every message text.
                                byte protect2 = data[i++];
                                byte fault = data[i++];
                                byte alarm1 = data[i++];
                                byte alarm2 = data[i++];
                                byte balancset = data[i++];

                                #region 单体状态
                                // Maximum, minimum and their difference come only from this
                                // record's voltages, not from earlier records in BoardData.
                                d.SingleMaxVoltage = d.SingleBMSVoltages.Max();
                                d.SingleMinVoltage = d.SingleBMSVoltages.Min();
                                d.SingleVoltageDiff = d.SingleMaxVoltage - d.SingleMinVoltage;//"计算单体压差"
                                d.ErrMsg = GetFaultStr(fault);
                                // balancset is passed to GetProtectStr in the position
                                // InstructionsStates takes in the 0x44 case.
                                d.ProtectMsg = GetProtectStr(protect1, protect2, balancset);
                                d.WarnningMsg = GetAlarmStr(alarm1, alarm2);
                                #endregion

                                //生成模块之前检查是否已经生成了列
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    // GenBoardColumn carries this record's cell and temperature
                                    // counts so listeners can size their columns. This method only
                                    // reads isGenedSaveRecordsCloumn and does not set it.
                                    Messenger.Default.Send(new Model.DynamicBMSTEM(d.SingleBMSVoltages.Count(), d.Temperatures.Count()), "GenBoardColumn");
                                }
                                // The record is appended on the UI thread, and ScrollLast1 is sent
                                // after it so the view moves to the newest record.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(d);
                                    Messenger.Default.Send(new object(), "ScrollLast1");
                                });

                            }
                            catch (Exception)
                            {
                                // A parse failure, such as a payload shorter than its counts
                                // require, ends the readout the same way as an empty reply,
                                // without any log entry.
                                var taskManager = (Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager.ContinuePolling(true);
                            }
                        }
                    }
                    else
                    {
                        // A null payload also ends the readout, and on this path the success flags
                        // are not set.
                        var taskManager = (Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        taskManager.ContinuePolling(true);
                    }
                    break;
                // 0xB1 clock reply: six bytes become a time text with the year offset by 2000 and
                // every other field padded to two digits, so a month of 3 becomes "03". Only the
                // first six bytes are read, and nothing beyond null is checked.
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        byte[] data = _rpack.Bytes;
                        string strTime = string.Empty;
                        strTime += (data[0] + 2000);
                        strTime += "-";
                        strTime += data[1].ToString("D2");
                        strTime += "-";
                        strTime += data[2].ToString("D2");
                        strTime += " ";
                        strTime += data[3].ToString("D2");
                        strTime += ":";
                        strTime += data[4].ToString("D2");
                        strTime += ":";
                        strTime += data[5].ToString("D2");
                        BMSInstance.BMSTime = strTime;
                        // ShowSuccess is raised for about one second from a thread-pool task, so
                        // this handler returns without waiting.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // 0xD0 is the first write acknowledgement of a 15-step parameter exchange.
                // Acknowledgements and read replies come in pairs sharing a step: D0/D1 1, D2/D3
                // 2, D6/D7 3, D4/D5 4, D8/D9 5, DA/DB 6, E2/E3 7, AE/AF 8, DC/DD 9, DE/DF 10,
                // E4/E5 11, B5/B6 12, A8/A0 13 and E0/E1 14. E6/E7 end the exchange by clearing
                // ReadStatu.
                case (byte)0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        // A nonzero num counts as a failed step: ShowExecuting is cleared and
                        // ShowErr is raised for about two seconds on a thread-pool task. The
                        // success flags and the progress text are still updated, and nothing in
                        // this handler halts the exchange.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // The progress text joins the localized Writing text with the step, giving
                        // the localized word followed by "(1/15)".
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;
                // 0xD1 read reply for step 1 fills FormCfg1[0]. The layout is one enable byte,
                // three big-endian 16-bit values for warning, protection and recovery, then one
                // delay byte.
                case (byte)0xD1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        // Any nonzero first byte enables the group.
                        BMSInstance.FormCfg1[0].IsEnable = data[i++] != 0;
                        ushort tempwv = (ushort)((data[i++] << 8) + data[i++]);
                        // Each 16-bit value is divided by 1000 and rounded to two decimals before
                        // becoming a string: 3650 gives "3.65" and 3600 gives "3.6". ToString
                        // follows the current culture's decimal separator.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(tempwv / 1000.0, 2).ToString());
                        ushort tempppv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(tempppv / 1000.0, 2).ToString());
                        ushort tempppvre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(tempppvre / 1000.0, 2).ToString());
                        byte temppt = data[i++];
                        // The delay byte is multiplied by 100, so 20 becomes "2000". The payload
                        // needs at least 8 bytes.
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((temppt * 100).ToString());
                    }
                    break;
                // 0xD2 acknowledges the write of step 2 and is handled like 0xD0 apart from its
                // step text.
                case (byte)0xD2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                // 0xD3 reads step 2 into FormCfg1[1], with the same 8-byte layout and scaling as
                // 0xD1.
                case (byte)0xD3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg1[1].IsEnable = data[i++] != 0;
                        ushort tempwv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(tempwv / 1000.0, 2).ToString());
                        ushort tempppv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(tempppv / 1000.0, 2).ToString());
                        ushort tempppvre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(tempppvre / 1000.0, 2).ToString());
                        byte temppt = data[i++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((temppt * 100).ToString());
                    }
                    break;
                // 0xD4 acknowledges step 4. In the read replies, the FormCfg1 index does not
                // follow the step number.
                case (byte)0xD4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                // 0xD5 reads step 4 into FormCfg1[2], with the same layout as 0xD1.
                case (byte)0xD5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg1[2].IsEnable = data[i++] != 0;
                        ushort tempwv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(tempwv / 1000.0, 2).ToString());
                        ushort tempppv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(tempppv / 1000.0, 2).ToString());
                        ushort tempppvre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(tempppvre / 1000.0, 2).ToString());
                        byte temppt = data[i++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((temppt * 100).ToString());
                    }
                    break;
                // 0xD6 acknowledges step 3, even though its code sits after the step 4 pair.
                case (byte)0xD6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;
                // 0xD7 reads step 3 into FormCfg1[3], so FormCfg1 positions 0 to 3 hold steps 1,
                // 2, 4 and 3.
                case (byte)0xD7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg1[3].IsEnable = data[i++] != 0;
                        ushort tempwv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(tempwv / 1000.0, 2).ToString());
                        ushort tempppv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(tempppv / 1000.0, 2).ToString());
                        ushort tempppvre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(tempppvre / 1000.0, 2).ToString());
                        byte temppt = data[i++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((temppt * 100).ToString());
                    }
                    break;
                // 0xD8 acknowledges step 5.
                case (byte)0xD8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;
                // 0xD9 reads step 5 into BmsCfgs[0]: an enable byte, two unsigned 16-bit values
                // passed through unscaled, and a delay byte times 100, 6 bytes in all.
                case (byte)0xD9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") +  "(5/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = data[i++] != 0;
                        ushort tempwv = (ushort)((data[i++] << 8) + data[i++]);
                        // Unlike the FormCfg1 replies, values go through SetValue as numbers
                        // rather than strings, so 0x0D, 0xAC sets 3500.
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(tempwv);
                        ushort tempppv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(tempppv);

                        byte temppt = data[i++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(temppt * 100);
                    }
                    break;
                // 0xDA acknowledges step 6.
                case (byte)0xDA:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                // 0xDB reads step 6 into the first three configs of BmsCfgs[2]. 0xE3 and 0xE5 fill
                // the rest of that group.
                case (byte)0xDB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = data[i++] != 0;
                        // These two values are signed 16-bit and stored as absolute values: 0xFF,
                        // 0x38 is -200 and is stored as 200.
                        short tempdc = (short)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(tempdc));
                        short tempdcre = (short)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(tempdcre));

                        byte temppt = data[i++];
                        // The delay byte is multiplied by 100, as in 0xD9.
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(temppt * 100);
                    }
                    break;
                // 0xDC acknowledges step 9.
                case (byte)0xDC:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;
                // 0xDD reads step 9 into two groups, FormCfg2[0] and FormCfg2[2], that share one
                // enable byte. The layout is one enable byte then six big-endian 16-bit values, 13
                // bytes in all, with no delay byte.
                case (byte)0xDD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") +  "(9/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg2[0].IsEnable = data[i++] != 0;

                        ushort wv = (ushort)((data[i++] << 8) + data[i++]);
                        // Each value is divided by 10, rounded to two decimals and reduced by 273,
                        // in line with the 2730 offset used for live temperatures. 3230 gives "50"
                        // and 2630 gives "-10".
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(wv / 10.0, 2) - 273).ToString());
                        ushort pv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(pv / 10.0, 2) - 273).ToString());
                        ushort pre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(pre / 10.0, 2) - 273).ToString());

                        // The second group has no enable byte of its own, so it copies the first
                        // group's state.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;

                        ushort temp2wv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(temp2wv / 10.0, 2) - 273).ToString());
                        ushort temp2pv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(temp2pv / 10.0, 2) - 273).ToString());
                        ushort temp2pre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(temp2pre / 10.0, 2) - 273).ToString());
                    }
                    break;
                // 0xDE acknowledges step 10.
                case (byte)0xDE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                // 0xDF reads step 10 into FormCfg2[1] and FormCfg2[3], with the same 13-byte
                // layout, shared enable and conversion as 0xDD.
                case (byte)0xDF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg2[1].IsEnable = data[i++] != 0;

                        ushort wv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(wv / 10.0, 2) - 273).ToString());
                        ushort pv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(pv / 10.0, 2) - 273).ToString());
                        ushort pre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(pre / 10.0, 2) - 273).ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;

                        ushort temp2wv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(temp2wv / 10.0, 2) - 273).ToString());
                        ushort temp2pv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(temp2pv / 10.0, 2) - 273).ToString());
                        ushort temp2pre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(temp2pre / 10.0, 2) - 273).ToString());
                    }
                    break;
                // 0xE2 acknowledges step 7.
                case (byte)0xE2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
                // 0xE3 reads step 7. A signed 16-bit value goes into BmsCfgs[2].Configs[3] as its
                // absolute value. A byte goes into Configs[4] multiplied by 25 rather than 100, so
                // 4 becomes 100.
                case (byte)0xE3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") +"(7/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        short tempshortcc = (short)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(tempshortcc));
                        byte temppt = data[i++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(temppt * 25);
                    }
                    break;
                // 0xE4 acknowledges step 11.
                case (byte)0xE4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
                // 0xE5 reads step 11: only the first byte is used, multiplied by 25, into
                // BmsCfgs[2].Configs[5].
                case (byte)0xE5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") +  "(11/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        byte temppt = data[i];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(temppt * 25);
                    }
                    break;
                // 0xA8 acknowledges step 13, whose read reply is 0xA0.
                case (byte)0xA8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") +  "(13/15)";
                    }
                    break;
                // 0xA0 reads step 13 into BmsCfgs[3].Configs[2] and [3]. The first value is
                // divided by 1000 without rounding, so 3550 gives 3.55, and the second is passed
                // raw.
                case (byte)0xA0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        ushort tempcc = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue((tempcc / 1000.0));
                        ushort tempdt = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(tempdt);
                    }
                    break;
                // 0xB5 acknowledges step 12.
                case (byte)0xB5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") +  "(12/15)";
                    }
                    break;
                // 0xB6 reads step 12 into BmsCfgs[3].Configs[0] and [1], scaled like 0xA0.
                // BmsCfgs[3] is therefore split between steps 12 and 13.
                case (byte)0xB6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") +  "(12/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        ushort tempcck = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(tempcck / 1000.0);
                        ushort tempcc = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(tempcc);
                    }
                    break;
                // 0xAE acknowledges step 8.
                case (byte)0xAE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                // 0xAF reads step 8 into BmsCfgs[1]: a 16-bit value divided by 1000, a raw 16-bit
                // value and a raw byte, 5 bytes in all.
                case (byte)0xAF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") +  "(8/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        ushort tempcc = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(tempcc / 1000.0);
                        ushort tempdt = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(tempdt);
                        byte tempcr = data[i++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(tempcr);
                    }
                    break;
                // 0xE0 acknowledges step 14.
                case (byte)0xE0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                // 0xE1 reads step 14 into FormCfg2[4] only: an enable byte and three 16-bit values
                // converted like 0xDD, 7 bytes in all.
                case (byte)0xE1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg2[4].IsEnable = data[i++] != 0;

                        ushort wv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(wv / 10.0, 2) - 273).ToString());
                        ushort pv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(pv / 10.0, 2) - 273).ToString());
                        ushort pre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(pre / 10.0, 2) - 273).ToString());
                    }
                    break;
                // 0xE6 is the write acknowledgement that ends the exchange. ShowExecuting is
                // cleared at once on the calling thread whatever num is, and ReadStatu is emptied
                // so no step text remains.
                case (byte)0xE6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = "";
                    }

                    break;
                // 0xE7 ends a read exchange the same way and fills two groups in reverse index
                // order. The first three values go to FormCfg2[6] and the next three to
                // FormCfg2[5], which copies the enable state of [6].
                case (byte)0xE7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = "";
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg2[6].IsEnable = data[i++] != 0;

                        ushort wv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(wv / 10.0, 2) - 273).ToString());
                        ushort pv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(pv / 10.0, 2) - 273).ToString());
                        ushort pre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(pre / 10.0, 2) - 273).ToString());
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;

                        ushort temp2wv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(temp2wv / 10.0, 2) - 273).ToString());
                        ushort temp2pv = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(temp2pv / 10.0, 2) - 273).ToString());
                        ushort temp2pre = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(temp2pre / 10.0, 2) - 273).ToString());
                    }

                    break;
                // 0xA6 reply: three big-endian 16-bit values, each multiplied by 10 and assigned
                // to SystemCfgs[5].Configs[0] to [2], so 500 becomes 5000. It needs 6 bytes, and
                // the success indicator is then shown for about one second.
                case (byte)0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        ushort tempwv = (ushort)((data[i++] << 8) + data[i++]);
                        // Here SetValue is a property assigned directly, whereas the BmsCfgs
                        // configs above take SetValue as a method call.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = tempwv * 10;
                        ushort tempdt = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = tempdt * 10;
                        ushort tempcc = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = tempcc * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // 0x92 reply: only the first byte is read and stored unscaled in
                // SystemCfgs[8].Configs[0].
                case (byte)0x92:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        //2020 - 01 - 13 将节数通过串口返回来
                        byte templength = data[i];
                        BMSInstance.SystemCfgs[8].Configs[0].SetValue = templength;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // 0x94 mirrors 0x92 but stores its byte in SystemCfgs[8].Configs[1].
                case (byte)0x94:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        byte templength = data[i];
                        BMSInstance.SystemCfgs[8].Configs[1].SetValue = templength;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // 0xED reply: one big-endian 16-bit value, stored unscaled in
                // SystemCfgs[3].Configs[0].
                case (byte)0xED://=======20191119增加
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        ushort packlength = (ushort)((data[i++] << 8) + data[i++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = packlength;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // 0xEB reply: the payload must be exactly 3 bytes, holding a CAN code, an RS485
                // code and a mode byte. The two codes are mapped to list positions rather than
                // stored directly.
                case (byte)0xEB://=======20210603增加
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        byte[] data = _rpack.Bytes;
                        int i = 0;
                        //CAN、485协议选择及先锋模式还是常规模式
                        if (data.Length == 3)
                        {
                            var  can = data[i++];
                            var rs485 = data[i++];
                            // The mode is the third byte, stored as received.
                            BMSInstance.ProtocolSetting.Mode = data[i++];
                            // CanProtocol becomes the position in CANProtocolCodes whose Code
                            // equals the received byte. If several match the last one wins, and if
                            // none matches CanProtocol keeps its previous value. Codes 0x01, 0x05,
                            // 0x07 with a byte of 0x05 give 1.
                            for (int a = 0; a < CANProtocolCodes.Count(); a++)
                            {
                                if (CANProtocolCodes[a].Code == can)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = a;
                                }
                            }
                            // RS485Protocol is found the same way in RS485ProtocolCodes, with the
                            // same last-match and no-match behaviour.
                            for (int b = 0; b < RS485ProtocolCodes.Count(); b++)
                            {
                                if (RS485ProtocolCodes[b].Code == rs485)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = b;
                                }
                            }
                        }
                        else
                        {
                            // Any other payload length sets all three settings to -1 instead of
                            // leaving their old values.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;
                // Commands without a case of their own are treated as a bare acknowledgement
                // decided by num.
                default:
                    if (_rpack.Bytes != null)
                    {
                        // A nonzero num shows the error indicator for about two seconds. Unlike
                        // the parameter steps, ShowExecuting is not touched here.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            // This return skips the success flags below, so TaskManager does not
                            // see the reply as analysed.
                            return;
                        }
                        // With num equal to 0 the reply counts as accepted, and ShowSuccess is
                        // raised for about one second.
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
            }
        }
        #endregion
    }
}
