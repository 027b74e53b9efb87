/*
 * Decodes one received reply packet per call, choosing the branch by its command byte, and writes
 * the decoded values into the shared BMSInstance state and into the TaskManager fetched from
 * SimpleIoc. Accepted replies set TaskManager.communication to 0 and Analysed to true. Rejected
 * 0x42 and 0x44 replies instead raise errIndex and set IsRun to Fail. Observable collections are
 * rebuilt or appended through DispatcherHelper on the UI thread, while scalar fields are written
 * on the calling thread, so the two can briefly disagree. Order matters: 0x44 applies alarm flags
 * only to the lists a prior 0x42 built, and 0x61 looks up serials that a prior 0x60 added, while a
 * board-record read (0xa1) continues until an empty, null or unparsable payload resumes polling.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Common;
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
    public partial class HS_PACE_232_ZT_V1 : RalvaTix.Abstract.RS232Protocal
    {
        /// <summary>
        /// Called with one reply whose cmd selects the branch. Nearly every branch does nothing
        /// when Bytes is null. In the settings branches a nonzero num is shown as an error flash,
        /// while the payload is still parsed. Only the 0x42 branch returns early; every other path
        /// leaves through a break.
        /// </summary>
        public override void AnalyseData(RalvaTix.Interface.RecivePack _rpack)
        {
            switch (_rpack.cmd)
            {
                // 0x90 reply: only the first payload byte is used, passed to InitPACKS, and any
                // further bytes are ignored. The handshake fields are set only after InitPACKS
                // returns, so an exception there leaves Analysed untouched.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // These two writes recur in every accepted branch and mark the reply as
                        // handled on TaskManager. The failure paths of 0x42 and 0x44 skip them and
                        // raise errIndex instead.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                // 0x42 reply: analog values for the selected pack, decoded by PACKAnalog from the
                // payload with the reply's adr and InfoLen. Every write below goes to
                // MonitoringData slot SelectPack - 1, so SelectPack is treated as 1-based.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        RalvaTix.Interface.PACKAnalog _packAnalog = new Interface.PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                        // Only the first decoded pack is used; a null entry there sends the reply
                        // to the failure branch at the end of this case.
                        if (_packAnalog != null && _packAnalog.packs[0] != null)
                        {
                            double totalvoltage = 0;
                            // CurrentAdr is stored before the voltage check, so it changes even
                            // when the reply is then rejected.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            // Sums the per-cell voltages so they can be compared with the pack
                            // voltage reported in the same reply.
                            foreach (var item in _packAnalog.packs[0].SingleBatteryVoltages)
                            {
                                totalvoltage += item;
                            }
                            // Plausibility check: the cell sum must lie within 80% to 120% of
                            // PackAllVoltage, compared in the same raw units. Example:
                            // PackAllVoltage 52000 gives the window 41600 to 62400. Sixteen cells
                            // of 3300 sum to 52800 and pass, while a sum of 30000 is rejected.
                            if (totalvoltage < _packAnalog.packs[0].PackAllVoltage * 0.8 || totalvoltage > _packAnalog.packs[0].PackAllVoltage * 1.2)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                // On rejection the error counter rises and IsRun becomes Fail. The
                                // return leaves the method entirely, so nothing below runs and
                                // Analysed stays unset for this reply.
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                return;
                            }
                            // Raw integers are scaled here: voltage divided by 1000 and current by
                            // 100. For example, PackAllVoltage 52800 becomes 52.8 and PackCurrent
                            // 1250 becomes 12.5. SOH, SOC, cycles and capacities are copied
                            // unscaled.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = _packAnalog.packs[0].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = _packAnalog.packs[0].PackCurrent / 100.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = _packAnalog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = _packAnalog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = _packAnalog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = _packAnalog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = _packAnalog.packs[0].PackFullyCapacity;

                            // The independent readings use the same scaling as the pack values:
                            // divide by 1000 for voltage and by 100 for current.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = _packAnalog.packs[0].IndependentVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = _packAnalog.packs[0].IndependentCurrent / 100.0;

                            // Both totals are divided by 10, so a raw 4815 becomes 481.5.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].TotalKWH = _packAnalog.packs[0].AllRemainingCapacity / 10.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].TotalAH = _packAnalog.packs[0].AllFullyCapacity / 10.0;
                            // The cell list and the max/min statistics are refreshed only when the
                            // reply reports at least one cell. A count of zero leaves the previous
                            // values in place.
                            if (_packAnalog.packs[0].BatteryNum > 0)
                            {
                                // The list rebuild is posted to the UI thread.
                                // CheckBeginInvokeOnUI runs it at once when already on that thread
                                // and otherwise queues it, so the statistics computed below may be
                                // written before the list changes.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // When a previous cell list exists, its Alarm and IsBalanced
                                    // flags are copied out before the list is rebuilt. This
                                    // carries over the values set by the last 44 reply, matched by
                                    // position. Cells past the end of the old list are added with
                                    // default flags.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        ObservableCollection<RalvaTix.Interface.PACKData.AlarmEnum> _batteryalarm = new ObservableCollection<Interface.PACKData.AlarmEnum>();
                                        ObservableCollection<bool> _batteryIsBalanced = new ObservableCollection<bool>();
                                        foreach (SingleBatteryVoltage item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            _batteryalarm.Add(item.Alarm);
                                            _batteryIsBalanced.Add(item.IsBalanced);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // The loop reads SingleBatteryVoltages[i] for every i
                                        // below BatteryNum, so that array is expected to hold at
                                        // least BatteryNum entries. Example: an old list of 15
                                        // with BatteryNum 16 keeps flags for cells 1 to 15 and
                                        // gives cell 16 default flags. An old list of 16 with
                                        // BatteryNum 15 drops the flags of cell 16.
                                        for (int i = 0; i < _packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(i < _batteryalarm.Count ? new SingleBatteryVoltage(i + 1, _packAnalog.packs[0].SingleBatteryVoltages[i], _batteryalarm[i], _batteryIsBalanced[i]) : new SingleBatteryVoltage(i + 1, _packAnalog.packs[0].SingleBatteryVoltages[i]));
                                        }

                                    }
                                    else
                                    {
                                        // With no earlier list, cells are numbered from 1 and
                                        // created with default alarm and balance flags, which the
                                        // next 0x44 reply fills in.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < _packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, _packAnalog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }

                                });
                                // Statistics come from the raw packet array, not the rebuilt list,
                                // so they do not depend on when the UI-thread rebuild runs.
                                // Array.IndexOf finds the first match and adds 1 for a 1-based
                                // cell number. Example: voltages 3301, 3320, 3298 give max 3320 at
                                // cell 2, min 3298 at cell 3 and a difference of 22. Ties report
                                // the lowest cell number.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = _packAnalog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = _packAnalog.packs[0].SingleBatteryVoltages.Min();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(_packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(_packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;


                            }
                            // The last two probes are labelled MOS and environment, and the rest
                            // are numbered TemperatureHeader plus 1, 2 and so on. Each raw value
                            // converts as (raw - 2730) * 0.1 rounded to one decimal, so 2981 gives
                            // 25.1 and 2630 gives -10.0. Example: TemperatureNum 6 yields four
                            // numbered probes, then MOS, then environment.
                            if (_packAnalog.packs[0].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {

                                        // Earlier temperature alarm flags are saved by position.
                                        // In the loop below, a position beyond the old count gets
                                        // enum value 0.
                                        ObservableCollection<RalvaTix.Interface.PACKData.AlarmEnum> _batteryalarm = new ObservableCollection<Interface.PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            _batteryalarm.Add(item.Alarm);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < _packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            // Label choice by position: with TemperatureNum 1 the
                                            // single probe gets the environment label, and with 2
                                            // the probes are MOS then environment. Numbered labels
                                            // appear only from 3 upward.
                                            if (i < _packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((_packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < _batteryalarm.Count ? _batteryalarm[i] : 0)));

                                            }
                                            else if (i == _packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((_packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < _batteryalarm.Count ? _batteryalarm[i] : 0)));
                                            }
                                            else if (i == _packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((_packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < _batteryalarm.Count ? _batteryalarm[i] : 0)));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no earlier list, the same labels and conversion are
                                        // used, with default alarm values.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < _packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < _packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((_packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == _packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((_packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == _packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((_packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                        }
                                    }
                                });
                            }
                            // CurrentMonitoringData is pointed at the selected slot after all
                            // scalar writes, though the queued collection rebuilds may still be
                            // pending.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                            // Reached only when the voltage plausibility check passed.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // Reached when PACKAnalog leaves packs[0] null. Logging depends on
                            // SysConfig.Log, but IsRun and errIndex record the failure either way,
                            // and Analysed is not set.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                // 0x44 reply: alarm, balance and state bits for the selected pack. Everything is
                // inside a try, so any exception while decoding or applying is logged and counted
                // exactly like a failed parse.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            RalvaTix.Interface.PACKAlarms _packAlarms = new Interface.PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            // A null packs[0] counts as a failed parse; the break leaves the
                            // switch without setting the handshake fields.
                            if (_packAlarms == null || _packAlarms.packs[0] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                break;
                            }
                            BMSInstance.VAlarm = _packAlarms.packs[0].PACKAllVoltage;
                            // BalancedStatus2Array expands the two equalisation bytes into a flag
                            // array indexed by cell below. If that array is shorter than the cell
                            // list, the index throws and the catch handles it.
                            bool[] _BalancedStatus = BalancedStatus2Array(new byte[] { _packAlarms.packs[0].EqualisationStates1, _packAlarms.packs[0].EqualisationStates2 });
                            // Per-cell alarms are applied only when their count equals the current
                            // SingleBatteries count built by a previous 0x42 reply. On any
                            // mismatch, including an empty list, the flags from this reply are
                            // dropped silently. Example: 16 alarm entries against 15 listed cells
                            // leave all cells unchanged.
                            if (_packAlarms.packs[0].SingleBatteryAlarms != null && _packAlarms.packs[0].SingleBatteryAlarms.Length == BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count)
                            {
                                for (int i = 0; i < _packAlarms.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = _packAlarms.packs[0].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = _BalancedStatus[i];
                                }
                            }
                            // Temperature alarms follow the same rule, matched against the current
                            // Temperatures count.
                            if (_packAlarms.packs[0].TemperatureAlarms != null && _packAlarms.packs[0].TemperatureAlarms.Length == BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count)
                            {
                                for (int i = 0; i < _packAlarms.packs[0].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = _packAlarms.packs[0].TemperatureAlarms[i];
                                }
                            }
                            // State flags are single bit tests. Example: InstructionsStates 0x86
                            // turns on charge MOS, discharge MOS and the heater, and leaves ACin
                            // and Limit off. ProtectStates2 with bit 0x80 set marks FullyCharge.
                            BMSInstance.PackStates.FullyCharge = ((_packAlarms.packs[0].ProtectStates2 & 0x80) == 0x80);
                            BMSInstance.PackStates.UpdateChargeMOSState((_packAlarms.packs[0].InstructionsStates & 0x02) == 0x02);
                            BMSInstance.PackStates.UpdateDisChargeMOSState((_packAlarms.packs[0].InstructionsStates & 0x04) == 0x04);
                            BMSInstance.PackStates.Heater = ((_packAlarms.packs[0].InstructionsStates & 0x80) == 0x80);
                            BMSInstance.PackStates.ACin = (_packAlarms.packs[0].InstructionsStates & 0x20) == 0x20;
                            BMSInstance.PackStates.Limit = ((_packAlarms.packs[0].InstructionsStates & 0x01) == 0x01);
                            // The charge and discharge flags come from the sign of SelectCurrent
                            // stored by the latest 0x42 reply. A current of exactly 0 clears both.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0 ? true : false;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0 ? true : false;
                            // Bits 0x20 and 0x10 are inverted, so a set bit disables, while 0x01
                            // is taken as is. Example: ControlStates 0x21 disables LED alarms,
                            // enables limiting and enables the beep.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((_packAlarms.packs[0].ControlStates & 0x20) == 0x20));
                            BMSInstance.PackStates.UpdateLimitEnable(!((_packAlarms.packs[0].ControlStates & 0x10) == 0x10));
                            BMSInstance.PackStates.UpdateBeepAlarmEnable(((_packAlarms.packs[0].ControlStates & 0x01) == 0x01));
                            // The texts are stored per pack slot first and then copied into the
                            // Current* properties. The slot arrays keep the last state of every
                            // pack, while the Current* values follow the selected one.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(_packAlarms.packs[0].ErrStates, _packAlarms.packs[0].ErrStates2);
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(_packAlarms.packs[0].ProtectStates1, _packAlarms.packs[0].ProtectStates2, _packAlarms.packs[0].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(_packAlarms.packs[0].AlarmStates1, _packAlarms.packs[0].AlarmStates2);


                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                            // History logging runs only with ParallerMonitoringEnable. A row is
                            // logged when not polling, when polling with a single pack, or when
                            // polling and SelectPack differs from the pack field set by the last
                            // logged row. Example with three packs polled 1, 2, 3: each change of
                            // SelectPack logs one row, while a repeated reply for the same pack is
                            // skipped.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) ||
                               (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                {
                                    // The reply must belong to the selected pack: the first byte
                                    // of PACKCOMMAND is compared with SelectPack, and replies for
                                    // other packs are not logged.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        // Remembering the logged pack is what lets the condition
                                        // above skip repeated replies for it while polling.
                                        pack = BMSInstance.SelectPack;
                                        TaskManager tasker = SimpleIoc.Default.GetInstance<TaskManager>();
                                        // GenColumn is sent once, guarded by GenedColumn on the
                                        // shared TaskManager, so later rows reuse the columns made
                                        // for the first.
                                        if (!tasker.GenedColumn)
                                        {
                                            Messenger.Default.Send<object>(new object(), "GenColumn");
                                            tasker.GenedColumn = true;
                                        }
                                        // The row is a snapshot of the selected slot at this
                                        // moment. Index is one past the current row count, and the
                                        // timestamp is local time in the current culture's format.
                                        SinglePackData packMsg = new SinglePackData();
                                        packMsg.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                        packMsg.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                        packMsg.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                        packMsg.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                        packMsg.DataTime = System.DateTime.Now.ToString();
                                        packMsg.PackNo = BMSInstance.SelectPack;
                                        packMsg.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        packMsg.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                        packMsg.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                        packMsg.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                        packMsg.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                        packMsg.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                        packMsg.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                        // Cell voltages and temperatures are read from the
                                        // collections, so they reflect whichever 0x42 rebuild has
                                        // already run on the UI thread.
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            packMsg.SingleBMSVoltages.Add(item.Voltage);
                                        }
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            packMsg.Temperatures.Add(item.Temperature);
                                        }
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            // The table is created lazily on the first stored row
                                            // and named from local time as yyyyMMddHHmmss. Its
                                            // column counts come from that row's cell and
                                            // temperature counts, and later rows go into the same
                                            // table.
                                            if (!tasker.CreatedTable)
                                            {
                                                tasker.tableName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                                                tasker.CreateTable(packMsg.SingleBMSVoltages.Count(), packMsg.Temperatures.Count());
                                                tasker.CreatedTable = true;
                                            }
                                            tasker.InsertData(packMsg);
                                        }

                                        // The row is added to SinglePackDatas on the UI thread,
                                        // then ScrollLast is sent so listeners can move to the new
                                        // row.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {

                                            BMSInstance.SinglePackDatas.Add(packMsg);
                                            Messenger.Default.Send<Object>(new Object(), "ScrollLast");
                                        });


                                    }
                                }
                            }
                            // The handshake fields are set for any 0x44 reply applied without an
                            // exception, whether or not a history row was written.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        catch (Exception x)
                        {
                            // Any exception in this branch ends here: it is logged if enabled,
                            // IsRun is set to Fail and errIndex is raised. An example is an index
                            // out of range while applying flags.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析44命令失败,丢弃" + x.ToString());
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                // 0xc1 reply: accepted only with exactly 20 bytes, decoded as ASCII. Every NUL and
                // every space is removed, including spaces inside the text, so a padded value
                // shrinks to its visible characters. The result goes to SoftWareVersion. Other
                // lengths are ignored without touching the handshake fields.
                case 0xc1:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        string hardwareversionstr = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = hardwareversionstr;
                    }

                    break;
                // 0xc6 reply: the last 10 bytes are the hardware text and everything before them
                // is the software text. Example: a 30-byte payload splits into bytes 0-19 and
                // 20-29. The payload needs at least 10 bytes, since a negative count makes
                // GetString throw.
                case 0xc6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        int _index = _rpack.Bytes.Length - 10;

                        string _softwareversionstr = Encoding.ASCII.GetString(_rpack.Bytes, 0, _index).Replace("\0", "").Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = _softwareversionstr;
                        string _hardwareversionstr = Encoding.ASCII.GetString(_rpack.Bytes, _index, 10).Replace("\0", "").Replace(" ", "");
                        BMSInstance.HardwareVersion = _hardwareversionstr;
                    }

                    break;
                // 0xc2 reply: requires exactly 40 payload bytes. _count is InfoLen / 2. The first
                // 20 characters go to BMSInfo, and characters 20 up to _count - 1 go to PACKInfo.
                // Example: InfoLen 80 gives _count 40, so characters 0-19 and 20-39. With InfoLen
                // 40 or 41, _count is 20 and PACKInfo is left unchanged.
                case 0xc2:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        int _count = _rpack.InfoLen / 2;
                        byte[] _bytes0 = new byte[20];
                        bool _utf8 = false;
                        // _packinfolen is negative when InfoLen is below 40, which makes the next
                        // allocation throw. Substring also needs _count to be at most 40. InfoLen
                        // is therefore expected to lie between 40 and 81.
                        int _packinfolen = _count - 20;
                        byte[] _bytes1 = new byte[_packinfolen];
                        string _packsoftwareversionstr = string.Empty;
                        string _bmsinfo = string.Empty;
                        for (int i = 0; i < _count; i++)
                        {
                            if (i <= 19)
                            {
                                // Each pass decodes the whole payload again and takes the single
                                // character at position i.
                                string _tempstr = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                _packsoftwareversionstr += _tempstr;
                            }
                            else
                            {
                                // _utf8 only records that a character past position 19 was seen;
                                // it decides whether PACKInfo is written.
                                _utf8 = true;
                                if ((i - 20) < _packinfolen)
                                {
                                    string _tempstr = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    _bmsinfo += _tempstr;
                                }

                            }

                        }
                        // Both texts drop every NUL and space, as in the 0xc1 branch.
                        _packsoftwareversionstr = _packsoftwareversionstr.Replace("\0", "").Replace(" ", "");
                        if (_utf8)
                        {
                            _bmsinfo = _bmsinfo.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = _bmsinfo;
                        }
                        BMSInstance.BMSInfo = _packsoftwareversionstr;
                    }

                    break;
                // 0xa1 reply: one stored board record per reply. An empty payload ends the read:
                // IsReadBoardRecords is cleared and polling resumes through ContinuePolling(true).
                case 0xa1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager tasks = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));

                            BMSInstance.IsReadBoardRecords = false;
                            tasks.ContinuePolling(true);
                            break;
                        }
                        // The record is read in order through ii: 6 date-time bytes, a cell count
                        // N, then N big-endian cell voltages. Next come a temperature count M and
                        // M big-endian temperatures. Four 16-bit values follow (current, total
                        // voltage, remaining and full capacity), then six status bytes. That is 22
                        // + 2N + 2M bytes, so N 16 and M 4 need 62.
                        try
                        {
                            byte[] _package = _rpack.Bytes;
                            SinglePackData data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            int ii = 0;
                            // The year byte is added to 2000. The other fields are not
                            // zero-padded, so a month byte of 3 prints as 3, unlike the padded
                            // 0xb1 branch.
                            data.DataTime = (_package[ii++] + 2000).ToString() + "-" + _package[ii++].ToString() + "-" + _package[ii++].ToString() + " " + _package[ii++].ToString() + ":" + _package[ii++].ToString() + ":" + _package[ii++].ToString();
                            // Index is one past the rows already in BoardData, whose Add is queued
                            // on the UI thread.
                            data.Index = BMSInstance.BoardData.Count() + 1;
                            int _batterynum = 0, _temperaturenum = 0;
                            _batterynum = _package[ii++];
                            for (int j = 0; j < _batterynum; j++)
                            {
                                // C# evaluates operands left to right, so the first byte read is
                                // the high byte. Example: 0x0C then 0xE4 gives 3300.
                                data.SingleBMSVoltages.Add((((ushort)(_package[ii++] << 8)) + _package[ii++]));
                            }

                            _temperaturenum = _package[ii++];
                            for (int j = 0; j < _temperaturenum; j++)
                            {
                                // Temperatures convert as (raw - 2730) / 10.0 without rounding, so
                                // 2985 gives 25.5.
                                double _tempTemperature = (((ushort)(_package[ii++] << 8)) + _package[ii++] - 2730) / 10.0;
                                data.Temperatures.Add(_tempTemperature);
                            }

                            // Current is signed: the 16-bit value is cast to Int16 before dividing
                            // by 100, so 0xFF then 0x38 gives -200, which becomes -2.0.
                            data.Current = (Int16)((_package[ii++] << 8) + _package[ii++]) / 100.0;
                            data.TotalVoltage = (((ushort)(_package[ii++] << 8)) + _package[ii++]) / 1000.0;
                            // Capacities are multiplied by 10 while total voltage is divided by
                            // 1000. For example, 0x13 then 0x88 (5000) gives 50000 as a capacity
                            // or 5.0 as a voltage.
                            data.RemainingCapacity = (((ushort)(_package[ii++] << 8)) + _package[ii++]) * 10;
                            data.FullCapacity = (((ushort)(_package[ii++] << 8)) + _package[ii++]) * 10;
                            // SOC is remaining over full capacity as a rounded percentage, clamped
                            // to 0..100, so 5000 of 10000 gives 50. With full capacity 0 the
                            // double division yields Infinity, which is clamped to 100. If
                            // remaining is also 0 it yields NaN, which neither check changes.
                            double _soc = Math.Round((double)data.RemainingCapacity / (double)data.FullCapacity * 100.0, 0);

                            if (_soc > 100)
                            {
                                _soc = 100;
                            }

                            if (_soc < 0)
                            {
                                _soc = 0;
                            }
                            data.SOC = _soc;
                            // The six trailing status bytes are read into locals in order and
                            // passed on by position. The 1st, 2nd and 6th go to GetProtectStr, the
                            // 3rd goes to GetFaultStr with 0 as its second argument, and the 4th
                            // and 5th go to GetAlarmStr.
                            byte balanceState1 = _package[ii++];
                            byte balanceState2 = _package[ii++];
                            byte _protectState0 = _package[ii++];
                            byte _protectState1 = _package[ii++];
                            byte _warnningState0 = _package[ii++];
                            byte _warnningState1 = _package[ii++];
                            // Max and Min throw on an empty sequence, so a record with zero cells
                            // lands in the catch below and ends the read.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                            data.ErrMsg = GetFaultStr(_protectState0, 0);
                            data.ProtectMsg = GetProtectStr(balanceState1, balanceState2, _warnningState1);
                            data.WarnningMsg = GetAlarmStr(_protectState1, _warnningState0);
                            // Board columns are requested with this record's cell and temperature
                            // counts whenever isGenedSaveRecordsCloumn is false; this method
                            // itself never sets that flag.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                            // The record is appended on the UI thread and ScrollLast1 is sent
                            // after it.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send<Object>(new Object(), "ScrollLast1");


                            });
                        }
                        catch (Exception)
                        {
                            // A record that cannot be parsed ends the read the same way as an
                            // empty payload. An example is a payload shorter than its counts
                            // require.
                            TaskManager tasks = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tasks.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends the read, but unlike the empty case the
                        // handshake fields are not set.
                        TaskManager tasks = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));

                        BMSInstance.IsReadBoardRecords = false;
                        tasks.ContinuePolling(true);
                        break;
                    }
                    break;
                // 0xb1 reply: device time from six bytes. The first byte plus 2000 is computed as
                // an integer before string concatenation, since addition runs left to right. The
                // remaining five fields are zero-padded to two digits with D2, so 7 becomes 07.
                case 0xb1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _package = _rpack.Bytes;
                        string _time = string.Empty;
                        int ii = 0;
                        _time = _package[ii++] + 2000 + "-";
                        _time += _package[ii++].ToString("D2") + "-";
                        _time += _package[ii++].ToString("D2") + " ";
                        _time += _package[ii++].ToString("D2") + ":";
                        _time += _package[ii++].ToString("D2") + ":";
                        _time += _package[ii++].ToString("D2");
                        BMSInstance.BMSTime = _time;
                        // ShowSuccess is raised for one second on a pool thread so this method
                        // returns at once; the property is therefore written off the UI thread.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
                // These replies walk a fifteen-step settings transfer: write replies set the
                // Writing text and read replies the Reading text, each with its step number. The
                // pairs are d0/d1 step 1, d2/d3 2, d6/d7 3, d4/d5 4, d8/d9 5, da/db 6, e2/e3 7,
                // ae/af 8, dc/dd 9, de/df 10, e4/e5 11, b5/b6 12, a8/a0 13 and e0/e1 14. The e6/e7
                // pair clears the text at the end.
                case 0xd0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A nonzero num is treated as an error. ShowExecuting is cleared and
                        // ShowErr is shown for two seconds on a pool thread, while the progress
                        // text below still advances.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;
                // 0xd1 reply fills FormCfg1[0]: an enable byte, then three big-endian 16-bit
                // values divided by 1000 and rounded to two decimals, then a delay byte multiplied
                // by 100. Example: 0x0E then 0x10 (3600) gives 3.6, and a delay byte of 10 gives
                // 1000. The values are parsed even when num is nonzero.
                case 0xd1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        // Any nonzero enable byte counts as enabled.
                        BMSInstance.FormCfg1[0].IsEnable = _src[i++] != 0;
                        var _totalvoltageHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        // ToString uses the current culture, so the decimal separator in these
                        // texts follows the system settings.
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(_totalvoltageHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageDepressHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(_totalvoltageDepressHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageHighProtectRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(_totalvoltageHighProtectRecovery / 1000.0, 2).ToString()));

                        var _delay = _src[i++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((_delay * 100).ToString());
                    }
                    break;
                // 0xd2 write reply: no payload fields are read; only the status flags and progress
                // text change.
                case 0xd2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                // 0xd3 reply: same layout and scaling as 0xd1, into FormCfg1[1].
                case 0xd3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        BMSInstance.FormCfg1[1].IsEnable = _src[i++] != 0;
                        var _totalvoltageHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(_totalvoltageHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageDepressHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(_totalvoltageDepressHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageHighProtectRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(_totalvoltageHighProtectRecovery / 1000.0, 2).ToString()));

                        var _delay = _src[i++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((_delay * 100).ToString());
                    }
                    break;
                case 0xd4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                // 0xd5 reply: same layout as 0xd1, into FormCfg1[2], although its progress step is
                // 4.
                case 0xd5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        BMSInstance.FormCfg1[2].IsEnable = _src[i++] != 0;
                        var _totalvoltageHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(_totalvoltageHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageDepressHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(_totalvoltageDepressHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageHighProtectRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(_totalvoltageHighProtectRecovery / 1000.0, 2).ToString()));

                        var _delay = _src[i++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((_delay * 100).ToString());
                    }
                    break;
                case 0xd6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;
                // 0xd7 reply: same layout as 0xd1, into FormCfg1[3], at progress step 3.
                case 0xd7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        BMSInstance.FormCfg1[3].IsEnable = _src[i++] != 0;
                        var _totalvoltageHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(_totalvoltageHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageDepressHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(_totalvoltageDepressHighProtect / 1000.0, 2).ToString()));

                        var _totalvoltageHighProtectRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(_totalvoltageHighProtectRecovery / 1000.0, 2).ToString()));

                        var _delay = _src[i++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((_delay * 100).ToString());
                    }
                    break;
                case 0xd8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;
                // 0xd9 reply fills BmsCfgs[0]: an enable byte, two big-endian 16-bit values stored
                // unscaled, and a byte multiplied by 100. Example: 0x01 then 0xF4 stores 500, and
                // a byte of 3 stores 300.
                case 0xd9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        BMSInstance.BmsCfgs[0].IsEnable = _src[i++] != 0;
                        var _SuspensionVoltage = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(_SuspensionVoltage);

                        var _DC = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(_DC);
                        var _precision = _src[i++];

                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(_precision * 100);
                    }
                    break;
                // 0xda write reply: status and progress only.
                case 0xda:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                // 0xdb reply fills BmsCfgs[2]: an enable byte, two signed 16-bit values stored as
                // absolute values, and a delay byte times 100. Example: 0xFF then 0x9C is -100 and
                // stores 100. Math.Abs throws OverflowException for a raw 0x8000.
                case 0xdb:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = _src[i++] != 0;

                        var _currentHighProtect = (Int16)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(System.Math.Abs(_currentHighProtect));

                        var _currentLowProtect = (Int16)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(System.Math.Abs(_currentLowProtect));

                        var _delay = _src[i++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(_delay * 100);
                    }
                    break;
                // 0xdc write reply: status and progress only.
                case 0xdc:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;
                // 0xdd reply: thirteen bytes, starting with an enable byte shared by FormCfg2[0]
                // and FormCfg2[2]. Six big-endian 16-bit values follow: the first three fill
                // FormCfg2[0], the last three FormCfg2[2]. Each converts as raw / 10 rounded to
                // two decimals, minus 273, so 3230 gives 50 and 2430 gives -30.
                case 0xdd:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg2[0].IsEnable = _src[i++] != 0;

                        var _EnvTempHigh = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(_EnvTempHigh / 10.0, 2) - 273).ToString());
                        var _EnvTempHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(_EnvTempHighProtect / 10.0, 2) - 273).ToString());
                        var _EnvTempHighRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(_EnvTempHighRecovery / 10.0, 2) - 273).ToString());


                        // FormCfg2[2] has no enable byte of its own and copies the flag of
                        // FormCfg2[0].
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        var _EnvTempLow = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(_EnvTempLow / 10.0, 2) - 273).ToString());
                        var _EnvTempLowProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(_EnvTempLowProtect / 10.0, 2) - 273).ToString());
                        var _EnvTempLowRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(_EnvTempLowRecovery / 10.0, 2) - 273).ToString());
                    }
                    break;
                // 0xde write reply: status and progress only.
                case 0xde:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                // 0xdf reply: same layout and conversion as 0xdd, filling FormCfg2[1] and then
                // FormCfg2[3], which shares the first enable byte.
                case 0xdf:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg2[1].IsEnable = _src[i++] != 0;

                        var _EnvTempHigh = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(_EnvTempHigh / 10.0, 2) - 273).ToString());
                        var _EnvTempHighProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(_EnvTempHighProtect / 10.0, 2) - 273).ToString());
                        var _EnvTempHighRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(_EnvTempHighRecovery / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        var _EnvTempLow = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(_EnvTempLow / 10.0, 2) - 273).ToString());
                        var _EnvTempLowProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(_EnvTempLowProtect / 10.0, 2) - 273).ToString());
                        var _EnvTempLowRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(_EnvTempLowRecovery / 10.0, 2) - 273).ToString());
                    }
                    break;
                // 0xe2 write reply: status and progress only.
                case 0xe2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
                // 0xe3 reply has no enable byte. A signed 16-bit value is stored as its absolute
                // value in BmsCfgs[2].Configs[3], then a byte multiplied by 25 in Configs[4].
                // Example: a byte of 8 stores 200.
                case 0xe3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        var _currentHighProtect = (Int16)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(System.Math.Abs(_currentHighProtect));

                        var _delay = _src[i++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(_delay * 25);
                    }
                    break;
                // 0xe4 write reply: status and progress only.
                case 0xe4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
                // 0xe5 reply: only the first payload byte is read, multiplied by 25 into
                // BmsCfgs[2].Configs[5], so 4 stores 100.
                case 0xe5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        var _currentLowProtect = _src[i];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(_currentLowProtect * 25);
                    }
                    break;
                // 0xa8 write reply at step 13: status and progress only.
                case 0xa8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;
                // 0xa0 reply: the first 16-bit value is divided by 1000 as a double for
                // BmsCfgs[3].Configs[2], so 3400 gives 3.4. The second value is stored unscaled in
                // Configs[3].
                case 0xa0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        var _VoltageBalance = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)_VoltageBalance / 1000);

                        var _EnvTemp = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(_EnvTemp);
                    }
                    break;
                // 0xb5 write reply at step 12: status and progress only.
                case 0xb5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    break;
                // 0xb6 reply: same shape as 0xa0, but into BmsCfgs[3].Configs[0] (divided by 1000)
                // and Configs[1] (unscaled).
                case 0xb6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        var _PrebalancingVoltages = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)_PrebalancingVoltages / 1000);

                        var _PrebalanceVoltageDifference = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(_PrebalanceVoltageDifference);
                    }
                    break;
                // 0xae write reply at step 8: status and progress only.
                case 0xae:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                // 0xaf reply: BmsCfgs[1] takes, in order, a 16-bit value divided by 1000, a 16-bit
                // value unscaled and a single byte unscaled.
                case 0xaf:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        var _VoltageAdjust = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)_VoltageAdjust / 1000);

                        var _VoltageDissparaty = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(_VoltageDissparaty);

                        var _Time = _src[i++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(_Time);
                    }
                    break;
                // 0xe0 write reply at step 14: status and progress only.
                case 0xe0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                // 0xe1 reply: an enable byte and three 16-bit values for FormCfg2[4], converted
                // with the same divide-by-10, minus-273 rule as 0xdd.
                case 0xe1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        byte[] _src = _rpack.Bytes;
                        int i = 0;

                        BMSInstance.FormCfg2[4].IsEnable = _src[i++] != 0;

                        var _TempDifference = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(_TempDifference / 10.0, 2) - 273).ToString());
                        var _TempDifferenceProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(_TempDifferenceProtect / 10.0, 2) - 273).ToString());
                        var _TempDifferenceProtectRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(_TempDifferenceProtectRecovery / 10.0, 2) - 273).ToString());
                    }
                    break;
                // 0xe6 reply ends the write sequence: ShowExecuting is cleared at once whatever
                // num is, and the progress text is emptied.
                case 0xe6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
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
                        BMSInstance.ReadStatu = string.Empty;
                    }
                    break;
                // 0xe7 reply ends the read sequence. FormCfg2[6] gets the enable byte and the
                // first three converted values. FormCfg2[5] copies that enable flag and takes the
                // next three, again as raw / 10 rounded, minus 273.
                case 0xe7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            // ShowExecuting is already cleared above, so this error task only
                            // flashes ShowErr.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        BMSInstance.FormCfg2[6].IsEnable = _src[i++] != 0;

                        var _TempDifference = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(_TempDifference / 10.0, 2) - 273).ToString());
                        var _TempDifferenceProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(_TempDifferenceProtect / 10.0, 2) - 273).ToString());
                        var _TempDifferenceProtectRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(_TempDifferenceProtectRecovery / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        var _MosdTmpHigh = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(_MosdTmpHigh / 10.0, 2) - 273).ToString());
                        var _MosdTmpProtect = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(_MosdTmpProtect / 10.0, 2) - 273).ToString());
                        var _MosdTmpProtectRecovery = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(_MosdTmpProtectRecovery / 10.0, 2) - 273).ToString());
                    }
                    break;
                // 0xa6 reply: three big-endian 16-bit values, each multiplied by 10, are assigned
                // to the SetValue members of SystemCfgs[5].Configs[0..2]. For example, 0x00 then
                // 0x64 (100) becomes 1000. A one-second success flash follows.
                case 0xa6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        ushort _timeslongao = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = _timeslongao * 10;

                        ushort _timesshortao = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = _timesshortao * 10;
                        ushort _shortaofirsttime = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = _shortaofirsttime * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // 0xed reply: one 16-bit value stored unscaled in SystemCfgs[3].Configs[0],
                // followed by a one-second success flash.
                case 0xed:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        ushort _shortaofirsttime = (ushort)((_src[i++] << 8) + _src[i++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = _shortaofirsttime;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // 0xeb reply: exactly three bytes fill CanProtocol, RS485Protocol and Mode in that
                // order; any other length sets all three to -1.
                case 0xeb:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        if (_src.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = _src[i++];
                            BMSInstance.ProtocolSetting.RS485Protocol = _src[i++];
                            BMSInstance.ProtocolSetting.Mode = _src[i++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }

                    }
                    break;
                // 0x60 reply: two count-prefixed lists of protocol serial bytes, CAN first, then
                // RS485. Example: 2, 5, 7, 1, 3 adds CAN serials 5 and 7 and RS485 serial 3.
                // Entries are appended to the existing lists, which nothing here clears. 0x61
                // later looks names up by these serials.
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        byte _cannum = _src[i++];
                        BMSInstance.CANProtocolNumber = _cannum;
                        for (int j = 0; j < _cannum; j++)
                        {
                            BMSInstance.CANProtocolList.Add(new Model.Setting.ProtocolItem(_src[i++]));
                        }
                        byte _485num = _src[i++];
                        BMSInstance.RS485ProtocolNumber = _485num;
                        for (int j = 0; j < _485num; j++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new Model.Setting.ProtocolItem(_src[i++]));
                        }
                    }
                    break;
                // 0x61 reply: protocol names. PACKCOMMAND carries the request: byte 1 selects the
                // list (0x00 CAN, 0x01 RS485), byte 2 holds the count, and bytes from 3 hold the
                // requested serials. Names are applied only when the payload's first byte equals
                // that count; otherwise the reply is ignored after the handshake.
                case 0x61:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        string _protocolname = string.Empty;
                        byte _num = _src[i++];
                        var _protocolType = _rpack.PACKCOMMAND[0];
                        var serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        if (_rpack.PACKCOMMAND[1] == 0x00 && _num == _rpack.PACKCOMMAND[2])
                        {
                            for (int j = 0; j < _num; j++)
                            {

                                // First throws when a requested serial is not in the list, so a
                                // 0x60 reply must have added it before.
                                var _protocol = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[j]);
                                var _protocolindex = BMSInstance.CANProtocolList.IndexOf(_protocol);
                                // Each name is found by searching the payload for its serial byte,
                                // starting at i. It runs from the next byte up to the following
                                // 0x00 or the end, and i then moves to that terminator, so names
                                // are expected in request order. Example: payload 2, 5, a, b, 0,
                                // 7, c, 0 gives serial 5 the bytes a, b and serial 7 the byte c.
                                var _nameindex = Array.IndexOf(_src, serials[j], i);
                                if (_nameindex == -1)
                                {
                                    // A serial not found after position i sets the name to null.
                                    BMSInstance.CANProtocolList[_protocolindex].ProtocolName = null;

                                }
                                else
                                {
                                    i = _nameindex;
                                    var _nameindex1 = Array.IndexOf(_src, (byte)0x00, i + 1);
                                    if (_nameindex1 == -1)
                                    {
                                        _nameindex1 = _src.Length;
                                    }
                                    i = _nameindex1;
                                    byte[] _utf8byte = _src.Skip(_nameindex + 1).Take(_nameindex1 - _nameindex - 1).ToArray();
                                    // The hex text starts with E exactly when the first byte is
                                    // 0xE0 to 0xEF, a UTF-8 lead byte for a three-byte character.
                                    // Such names are decoded as UTF-8; all others, including an
                                    // empty name, as GB2312.
                                    if (BitConverter.ToString(_utf8byte).Replace("-", "").StartsWith("E"))
                                    {
                                        _protocolname = Encoding.UTF8.GetString(_utf8byte);
                                    }
                                    else
                                    {
                                        _protocolname = Encoding.GetEncoding("GB2312").GetString(_utf8byte);
                                    }
                                    BMSInstance.CANProtocolList[_protocolindex].ProtocolName = _protocolname;
                                }

                            }
                        }
                        else if (_rpack.PACKCOMMAND[1] == 0x01 && _num == _rpack.PACKCOMMAND[2])
                        {
                            // Same search and decoding as the CAN branch, applied to
                            // RS485ProtocolList.
                            for (int j = 0; j < _num; j++)
                            {
                                var _protocol = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[j]);
                                var _protocolindex = BMSInstance.RS485ProtocolList.IndexOf(_protocol);
                                var _nameindex = Array.IndexOf(_src, serials[j], i);
                                if (_nameindex == -1)
                                {
                                    BMSInstance.RS485ProtocolList[_protocolindex].ProtocolName = null;

                                }
                                else
                                {
                                    i = _nameindex;
                                    var _nameindex1 = Array.IndexOf(_src, (byte)0x00, i + 1);
                                    if (_nameindex1 == -1)
                                    {
                                        _nameindex1 = _src.Length;
                                    }
                                    i = _nameindex1;
                                    byte[] _utf8byte = _src.Skip(_nameindex + 1).Take(_nameindex1 - _nameindex - 1).ToArray();
                                    if (BitConverter.ToString(_utf8byte).Replace("-", "").StartsWith("E"))
                                    {
                                        _protocolname = Encoding.UTF8.GetString(_utf8byte);
                                    }
                                    else
                                    {
                                        _protocolname = Encoding.GetEncoding("GB2312").GetString(_utf8byte);
                                    }
                                    BMSInstance.RS485ProtocolList[_protocolindex].ProtocolName = _protocolname;
                                }
                            }
                        }
                    }
                    break;
                // 0x62 reply: two bytes, the active CAN and RS485 serials, converted to their
                // positions in the lists from 0x60. Example: CAN serials 5, 7 and a byte of 7 set
                // CanProtocol to 1. A serial missing from its list leaves the previous value. Mode
                // becomes -2 in both cases, and any other length sets both protocols to -1.
                case 0x62:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _src = _rpack.Bytes;
                        int i = 0;
                        if (_src.Length == 2)
                        {
                            var protocolCanserial = _src[i++];
                            for (int j = 0; j < BMSInstance.CANProtocolList.Count(); j++)
                            {
                                if (BMSInstance.CANProtocolList[j].ProtocolSerial == protocolCanserial)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = j;
                                    break;
                                }
                            }
                            var protocol485serial = _src[i++];
                            for (int j = 0; j < BMSInstance.RS485ProtocolList.Count(); j++)
                            {
                                if (BMSInstance.RS485ProtocolList[j].ProtocolSerial == protocol485serial)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = j;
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

                // Any other command: a nonzero num flashes ShowErr for two seconds and leaves the
                // handshake fields unset. With num 0 the fields are set and ShowSuccess flashes
                // for one second. A null payload does nothing.
                default:
                    if (_rpack.Bytes != null)
                    {
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        else
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                    }
                    break;
            }

        }
    }
}
