/*
 * Decodes one reply frame from a battery pack and copies the decoded values into the shared
 * BMSInstance model, choosing the branch by the frame's command byte. Nearly every handled reply
 * resets communication to 0 and sets Analysed on the TaskManager singleton from SimpleIoc.
 * Rejected monitoring frames instead set IsRun to Fail and add one to errIndex. Bound collections
 * are rebuilt on the UI thread through DispatcherHelper, scalar properties are written on the
 * calling thread, and brief success, error or unsupported flags are raised and dropped on
 * background tasks. The alarm branch reuses lists and values stored by the analog branch, so a
 * pack's analog reply must be handled first.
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
    public partial class HS_PACE_232_BP_V26 : RS232Protocal
    {
        /// <summary>
        /// Receives every parsed reply. It reads _rpack.cmd to pick a case and _rpack.Bytes as the
        /// payload; some cases also read adr, InfoLen, num, or PACKCOMMAND, whose bytes the alarm
        /// and protocol-name branches compare with current state. A null payload makes most cases
        /// do nothing, so Analysed keeps its old value; only the board-record case treats null as a
        /// signal to stop. Two-byte numbers are read big-endian as (high &lt;&lt; 8) + low, relying
        /// on C# evaluating operands left to right so each index++ advances in order.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Cases compare against Cmd_232 values cast to byte, plus the literal 194. Anything
            // not listed falls to default, which treats the reply as a plain acknowledgement.
            switch (_rpack.cmd)
            {
                case (byte)Cmd_232.GetPackNumber://获取pack数量
                    {
                        // A reply without payload is ignored entirely, leaving the pack list and
                        // the Analysed flag untouched.
                        if (_rpack.Bytes != null)
                        {
                            // The first payload byte is the pack count handed to InitPACKS; any
                            // further bytes are not read.
                            BMSInstance.InitPACKS(_rpack.Bytes[0]);
                            // Resetting communication and setting Analysed together is the
                            // acknowledgement step repeated by most cases below; here it comes
                            // only after the pack list is initialised.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        break;
                    }
                case (byte)Cmd_232.ReadPackAnalog://读取模拟数据
                    {
                        if (_rpack.Bytes != null)
                        {
                            // PACKAnalog decodes the payload using the frame address and InfoLen.
                            // Only packs[0] is read from here on, so it alone goes into the
                            // selected pack's slot.
                            PACKAnalog analogs = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            // A null packs[0] is how the decoder rejects the frame, and it leads
                            // to the else branch that logs a length error and counts a failure.
                            if (analogs != null && analogs.packs[0] != null)
                            {
                                //判断总电压是否有误
                                double totalVoltSum = 0;
                                // CurrentAdr is updated before the voltage check, so it reflects
                                // this frame's address even when the frame is discarded below.
                                BMSInstance.CurrentAdr = _rpack.adr;
                                // Sums the raw cell voltages, which share the raw units of
                                // PackAllVoltage, so the two compare directly without scaling.
                                foreach (var item in analogs.packs[0].SingleBatteryVoltages)
                                {
                                    totalVoltSum += item;
                                }
                                // Rejects the frame when the cell sum falls outside 80% to 120% of
                                // the reported pack voltage. With PackAllVoltage 52000 the
                                // accepted range is 41600 to 62400; sixteen cells of 3300 sum to
                                // 52800 and pass, while half the cells reading 0 gives 26400 and
                                // the frame is dropped. An empty cell array sums to 0 and fails
                                // unless the pack voltage is also 0.
                                if (totalVoltSum < analogs.packs[0].PackAllVoltage * 0.8 || totalVoltSum > analogs.packs[0].PackAllVoltage * 1.2)
                                {
                                    // The log line is written only when SysConfig.Log is on; the
                                    // failure accounting below happens either way.
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                    // Leaving the switch here stores nothing from this frame and
                                    // skips setting Analysed, so the previous monitoring values
                                    // stay in place.
                                    break;
                                }
                                // SelectPack is 1-based, so slot SelectPack - 1 of MonitoringData
                                // receives the values and SelectPack must be at least 1. Voltage
                                // arrives in thousandths: a raw 52000 becomes 52.0.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analogs.packs[0].PackAllVoltage / 1000.0;
                                // Current arrives in hundredths and keeps its sign, so raw -1250
                                // becomes -12.5. That sign later decides the charge and discharge
                                // flags in the alarm case.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analogs.packs[0].PackCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analogs.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analogs.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analogs.packs[0].Cycles;
                                // Capacities, SOC, SOH and the cycle count are copied without
                                // scaling.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analogs.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analogs.packs[0].PackFullyCapacity;
                                // The independent voltage and current use the same divisors as the
                                // pack values, 1000 and 100.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = analogs.packs[0].IndependentVoltage / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = analogs.packs[0].IndependentCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllFullCapacity = analogs.packs[0].AllFullyCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllRemainCapacity = analogs.packs[0].AllRemainingCapacity;
                                // With BatteryNum 0 the cell list and the max, min and difference
                                // values keep whatever an earlier frame left.
                                if (analogs.packs[0].BatteryNum > 0)
                                {
                                    // The cell list is bound to the UI, so it is rebuilt on the
                                    // dispatcher. When called off the UI thread the lambda runs
                                    // later, so the max and min set below can change before the
                                    // list does. The lambda captures the analogs variable and
                                    // reads its arrays when it runs.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        //单体数据//单体告警
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            // Snapshots each existing cell's alarm and balance
                                            // flags by position before Clear discards them,
                                            // because the analog reply carries no flags. Only the
                                            // alarm reply sets them, and this keeps them across
                                            // rebuilds in between.
                                            ObservableCollection<PACKData.AlarmEnum> tem = new ObservableCollection<PACKData.AlarmEnum>();
                                            ObservableCollection<bool> ba = new ObservableCollection<bool>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                tem.Add(item.Alarm);
                                                ba.Add(item.IsBalanced);
                                            }
                                            // After Clear the list holds exactly BatteryNum
                                            // entries numbered from 1. Each entry reads
                                            // SingleBatteryVoltages[i], so the decoder must supply
                                            // at least BatteryNum voltages.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < analogs.packs[0].BatteryNum; i++)
                                            {
                                                // Cells beyond the old list's length get default
                                                // flags until the next alarm reply arrives.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analogs.packs[0].SingleBatteryVoltages[i], i < tem.Count ? tem[i] : default(PACKData.AlarmEnum), i < ba.Count ? ba[i] : false));
                                            }
                                        }
                                        else
                                        {
                                            // With no existing entries there are no flags to keep,
                                            // so cells are built from number and voltage only.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < analogs.packs[0].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analogs.packs[0].SingleBatteryVoltages[i]));
                                            }
                                        }
                                    });
                                    // Max and min come from the raw array, not the rebuilt list,
                                    // so they are in the same raw units as the cell voltages.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analogs.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analogs.packs[0].SingleBatteryVoltages.Min();
                                    // Array.IndexOf returns the first match, so on a tie the
                                    // lowest cell wins, and +1 gives the 1-based cell number. For
                                    // voltages {3300, 3310, 3310, 3290}, MaxSingleIndex is 2 and
                                    // MinSingleIndex is 4.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analogs.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analogs.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    // The spread between the extremes in raw units; the voltages
                                    // above give 3310 - 3290 = 20.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }
                                // Temperatures follow the same rule as cells: a count of 0 leaves
                                // the previous list in place.
                                if (analogs.packs[0].TemperatureNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        //温度数据//温度告警
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            // Keeps each existing probe's alarm by position so the
                                            // rebuild does not wipe what the last alarm reply set.
                                            ObservableCollection<PACKData.AlarmEnum> te = new ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                te.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            // The last two readings get the MOS and environment
                                            // labels and the rest numbered probe labels. With
                                            // TemperatureNum 6, entries 0 to 3 get the
                                            // TemperatureHeader text plus 1 to 4, entry 4 the MOS
                                            // label and entry 5 the environment label. With a
                                            // count of 1 the single reading is labelled
                                            // environment.
                                            for (int i = 0; i < analogs.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    // Raw readings are offset by 2730 and counted in
                                                    // tenths: raw 2980 gives (2980 - 2730) * 0.1 = 25.0,
                                                    // and raw 2630 gives -10.0, rounded to one decimal.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < te.Count ? te[i] : default(PACKData.AlarmEnum)));
                                                }
                                                else if (i == analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    // Index TemperatureNum - 2 is the MOS reading; its
                                                    // alarm is carried over by position like the others.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < te.Count ? te[i] : default(PACKData.AlarmEnum)));
                                                }
                                                else if (i == analogs.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < te.Count ? te[i] : default(PACKData.AlarmEnum)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no existing list, probes are created without an
                                            // alarm value, using the same labels and conversion as
                                            // above.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < analogs.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == analogs.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                            }
                                        }
                                    });
                                }

                                // CurrentMonitoringData is pointed at the selected slot object
                                // itself, so later writes to that slot, including the dispatched
                                // list rebuilds, show through it.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                // The frame is acknowledged only after every value is stored; the
                                // early break above skips this.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                // Reached when the decoder produced no first pack; it is logged as
                                // a length error and counted the same way as a voltage mismatch.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                    }
                    break;
                case (byte)Cmd_232.ReadPackAlarm://读取告警信息
                    {
                        // A null payload is ignored. Everything after this runs inside a try, so
                        // any decoding or indexing exception ends as a logged failure and does not
                        // leave the method.
                        if (_rpack.Bytes != null)
                        {
                            try
                            {
                                // PACKAlarms decodes the payload with the frame address and
                                // InfoLen, and only packs[0] is used.
                                PACKAlarms packs = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                                if (packs == null || packs.packs[0] == null)
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                    // A break inside the try leaves the switch directly, applying
                                    // nothing from this frame and not setting Analysed.
                                    break;
                                }
                                BMSInstance.VAlarm = packs.packs[0].PACKAllVoltage;
                                // The two equalisation bytes go to BalancedStatus2Array in order,
                                // and the result is indexed by cell below. An index past its end
                                // throws and lands in the catch.
                                bool[] Balanceds = BalancedStatus2Array(new byte[2] { packs.packs[0].EqualisationStates1, packs.packs[0].EqualisationStates2 });
                                // Alarms apply only when the cell list built by the analog reply
                                // has exactly as many entries as the alarm array. On a mismatch,
                                // for example before any analog reply, cell alarms and balance
                                // flags are skipped for this frame and the rest of the reply is
                                // still processed.
                                if (packs.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packs.packs[0].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < packs.packs[0].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packs.packs[0].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = Balanceds[i];
                                    }
                                }
                                // Temperature alarms use the same count rule and are matched by
                                // position, so their order must follow the analog reply's probe
                                // order, with MOS and environment last.
                                if (packs.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packs.packs[0].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < packs.packs[0].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = packs.packs[0].TemperatureAlarms[i];
                                    }
                                }
                                // Status bits are tested one mask at a time. ProtectStates2 bit
                                // 0x80 marks a full charge. In InstructionsStates, 0x01 is Limit,
                                // 0x02 the charge MOS, 0x04 the discharge MOS, 0x20 ACin and 0x80
                                // Heater; a value of 0x86 turns on both MOS states and Heater and
                                // leaves Limit and ACin off.
                                BMSInstance.PackStates.FullyCharge = (packs.packs[0].ProtectStates2 & 0x80) == 0x80;
                                BMSInstance.PackStates.UpdateChargeMOSState((packs.packs[0].InstructionsStates & 0x02) == 0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((packs.packs[0].InstructionsStates & 0x04) == 0x04);
                                BMSInstance.PackStates.Heater = (packs.packs[0].InstructionsStates & 0x80) == 0x80;
                                BMSInstance.PackStates.ACin = (packs.packs[0].InstructionsStates & 0x20) == 0x20;
                                BMSInstance.PackStates.Limit = (packs.packs[0].InstructionsStates & 0x01) == 0x01;
                                //整机充放电状态
                                BMSInstance.PackStates.UpdateSystemLockEnable((packs.packs[0].ControlStates & 0x40) == 0x40);
                                // Charge and discharge flags come from the sign of the current
                                // stored by the analog reply, not from this frame; a current of
                                // exactly 0 clears both.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0 ? true : false;
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0 ? true : false;
                                // In ControlStates, bits 0x20 and 0x10 are inverted: a set bit
                                // disables the LED alarm or the limit. Bits 0x40 and 0x01 enable
                                // the system lock and the beeper directly. For 0x21 the LED alarm
                                // is off, the limit on, the lock off and the beeper on.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packs.packs[0].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(!((packs.packs[0].ControlStates & 0x10) == 0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable((packs.packs[0].ControlStates & 0x01) == 0x01);



                                // GetFaultStr, GetProtectStr and GetAlarmStr build the fault,
                                // protection and warning texts from the raw state bytes, stored
                                // per pack at SelectPack - 1. The protection text also takes
                                // InstructionsStates.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packs.packs[0].ErrStates, packs.packs[0].ErrStates2);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packs.packs[0].ProtectStates1, packs.packs[0].ProtectStates2, packs.packs[0].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packs.packs[0].AlarmStates1, packs.packs[0].AlarmStates2);

                                // The Current properties mirror the selected pack's texts.
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                // History rows are recorded only with parallel monitoring on;
                                // otherwise the frame is still acknowledged at the end of the try.
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    //再次判断如果是轮询如果与当前数据不一致就不更新
                                    if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                    {
                                        // A row is logged when the condition above holds and the
                                        // first PACKCOMMAND byte equals SelectPack. The condition
                                        // passes when polling is off, when the selected pack
                                        // differs from the last logged one kept in pack, or when
                                        // there is only one pack. While polling several packs,
                                        // another reply with SelectPack still 2 after pack 2 was
                                        // logged is not logged until a different pack has been.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            // Recording the logged pack lets the check above drop
                                            // repeats while polling.
                                            pack = BMSInstance.SelectPack;
                                            var mg = SimpleIoc.Default.GetInstance<TaskManager>();
                                            // GenColumn is sent only once per TaskManager, guarded
                                            // by GenedColumn, before the first row is added.
                                            if (!mg.GenedColumn)
                                            {
                                                Messenger.Default.Send<object>(new object(), "GenColumn");
                                                mg.GenedColumn = true;
                                            }

                                            // The row snapshots the values the analog and alarm
                                            // replies stored for this pack; voltages and
                                            // temperatures are added item by item from the current
                                            // lists.
                                            SinglePackData data = new SinglePackData();
                                            data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            // Index is the 1-based position taken from the current
                                            // count of SinglePackDatas.
                                            data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // The timestamp is DateTime.Now in the current
                                            // culture's default format.
                                            data.DataTime = System.DateTime.Now.ToString();
                                            data.PackNo = BMSInstance.SelectPack;
                                            data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                            data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                data.SingleBMSVoltages.Add(item.Voltage);
                                            }
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                data.Temperatures.Add(item.Temperature);
                                            }

                                            // The database table is created on first use. The
                                            // first logged row sets the table name to the local
                                            // time as a 14-digit yyyyMMddHHmmss string and sizes
                                            // the columns from that row's cell and temperature
                                            // counts. Later rows are inserted into that same
                                            // table.
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (!mg.CreatedTable)
                                                {
                                                    mg.tableName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    mg.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                    mg.CreatedTable = true;
                                                }
                                                mg.InsertData(data);
                                            }
                                            // The row is appended on the UI thread, and ScrollLast
                                            // is sent after the add so a listener sees the new
                                            // row.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(data);
                                                Messenger.Default.Send<object>(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                }
                                // The frame is acknowledged whether or not a history row was
                                // logged.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            catch (Exception ex)
                            {
                                // Any exception from decoding, indexing or logging is written with
                                // its full text when logging is on, then counted as a failure;
                                // Analysed stays unset for this frame.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                    }
                    break;
                case (byte)Cmd_232.SoftWareVersionNumber://软件版本号
                    {
                        // Only a payload of exactly 20 bytes is accepted; any other length is
                        // ignored without acknowledgement.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                        {
                            // The reply is acknowledged before the text is decoded.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            string temp = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "";
                            // All NUL padding and every space, inner ones included, are removed,
                            // so a field reading "AB 12" followed by NULs becomes "AB12".
                            temp = temp.Replace("\0", "").Replace(" ", "");
                            BMSInstance.SoftWareVersion = temp;
                        }
                        break;
                    }
                case (byte)Cmd_232.PACESoftWareVersionNumber://PACE软件版本号
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            // The last 10 bytes hold the hardware text and everything before them
                            // the software text, so a 30-byte payload splits into 20 and 10. The
                            // payload needs at least 10 bytes, since a negative length makes
                            // GetString throw.
                            int len = _rpack.Bytes.Length - 10;
                            string temp = Encoding.ASCII.GetString(_rpack.Bytes, 0, len) ?? "";
                            temp = temp.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACESoftWareVersion = temp;
                            temp = (Encoding.ASCII.GetString(_rpack.Bytes, len, 10) ?? "");
                            temp = temp.Replace("\0", "").Replace(" ", "");
                            BMSInstance.HardwareVersion = temp;
                        }
                        break;
                    }
                case 194://bms和pack信息
                    {
                        // Command 194 is accepted only with a 40-byte payload.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // count is half of InfoLen. The first 20 characters form the BMS text,
                            // and characters past index 19, up to count, form the pack text. With
                            // InfoLen 80, count is 40 and each text gets 20 characters.
                            int count = _rpack.InfoLen / 2;
                            byte[] byteInfoOne = new byte[20];
                            bool IsHavePack = false;
                            int LenTwo = count - 20;
                            byte[] byteInfoTow = new byte[LenTwo];
                            string InfoOneStr = string.Empty;
                            string InfoTowStr = string.Empty;
                            for (int i = 0; i < count; i++)
                            {
                                if (i <= 19)
                                {
                                    // Each step decodes the whole payload as ASCII and takes the
                                    // character at i, so count must not exceed the payload length.
                                    string temp = ASCIIEncoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    InfoOneStr += temp;
                                }
                                else
                                {
                                    // Any index past 19 marks that a pack text is present, so
                                    // PACKInfo is overwritten only when the reply carries one.
                                    IsHavePack = true;
                                    if ((i - 20) < LenTwo)
                                    {
                                        string temp = ASCIIEncoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        InfoTowStr += temp;
                                    }
                                }
                            }
                            // NULs and spaces are stripped the same way as in the version replies.
                            InfoOneStr = InfoOneStr.Replace("\0", "").Replace(" ", "");
                            if (IsHavePack)
                            {
                                InfoTowStr = InfoTowStr.Replace("\0", "").Replace(" ", "");
                                BMSInstance.PACKInfo = InfoTowStr;
                            }
                            BMSInstance.BMSInfo = InfoOneStr;
                        }
                        break;
                    }
                case (byte)Cmd_232.GetBoardRecords:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // An empty payload marks the end of the board records: reading stops
                            // and polling resumes through ContinuePolling(true).
                            if (_rpack.Bytes.Length == 0)
                            {
                                var endInstance = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                endInstance.ContinuePolling(true);
                                break;
                            }
                            try
                            {
                                byte[] bytes = _rpack.Bytes;
                                // Six time bytes are used, the first offset by 2000. The fields
                                // are appended without zero padding, so a field of 5 prints as 5,
                                // unlike the BMSTime case, which pads to two digits.
                                string time = $"{bytes[0] + 2000}";
                                time += "-";
                                time += bytes[1];
                                time += "-";
                                time += bytes[2];
                                time += " ";
                                time += bytes[3];
                                time += ":";
                                time += bytes[4];
                                time += ":";
                                time += bytes[5];

                                SinglePackData data = new SinglePackData();
                                data.PackNo = BMSInstance.SelectPack;
                                data.DataTime = time;
                                data.Index = BMSInstance.BoardData.Count() + 1;
                                // After the six time bytes the record holds a cell count N, N
                                // two-byte cell voltages, a probe count M and M two-byte
                                // temperatures. Then come signed current, total voltage, remaining
                                // capacity and full capacity, two bytes each, and six status
                                // bytes. N = 16 and M = 4 need 6 + 1 + 32 + 1 + 8 + 8 + 6 = 62
                                // bytes; a shorter payload throws into the catch.
                                int index = 6;
                                int SingleNum = bytes[index++];
                                for (int i = 0; i < SingleNum; i++)
                                {
                                    // Cell voltages are kept raw; bytes 0x0C, 0xE4 give 3072 + 228
                                    // = 3300.
                                    data.SingleBMSVoltages.Add((UInt16)(bytes[index++] << 8) + bytes[index++]);
                                }
                                int AnotherNum = bytes[index++];
                                for (int i = 0; i < AnotherNum; i++)
                                {
                                    // Temperatures use the same 2730 offset in tenths as the live
                                    // analog reply: bytes 0x0B, 0xA4 give 2980, which becomes
                                    // 25.0.
                                    double te = ((UInt16)(bytes[index++] << 8) + bytes[index++] - 2730) / 10d;
                                    data.Temperatures.Add(te);
                                }
                                // Current is signed: the shifted high byte is cast to Int16, which
                                // carries the sign, and the low byte is then added. Bytes 0xFF,
                                // 0x06 give -256 + 6 = -250, stored as -2.5.
                                data.Current = ((Int16)(bytes[index++] << 8) + bytes[index++]) / 100.0;
                                // Total voltage is in thousandths, as in the analog reply.
                                data.TotalVoltage = ((UInt16)(bytes[index++] << 8) + bytes[index++]) / 1000.0;
                                // Capacities are stored at ten times the raw value, so bytes 0x01,
                                // 0xF4 (500) become 5000.
                                data.RemainingCapacity = ((UInt16)(bytes[index++] << 8) + bytes[index++]) * 10;
                                data.FullCapacity = ((UInt16)(bytes[index++] << 8) + bytes[index++]) * 10;
                                //算个SOC
                                double soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100, 0);
                                // SOC is the remaining-to-full capacity percentage computed above,
                                // rounded to a whole number and clamped to 0 to 100, so a computed
                                // 104 is stored as 100.
                                if (soc > 100) { soc = 100; }
                                if (soc < 0) { soc = 0; }
                                data.SOC = soc;
                                // The six trailing bytes are read in fixed order: two protection
                                // bytes, one fault byte, two alarm bytes, one instruction status
                                // byte.
                                byte pro1 = bytes[index++];
                                byte pro2 = bytes[index++];
                                byte err = bytes[index++];
                                byte alm1 = bytes[index++];
                                byte alm2 = bytes[index++];
                                byte infosts = bytes[index++];
                                // Max and min need at least one cell; with N of 0, Max throws and
                                // the catch ends the record read.
                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                                // A record carries one fault byte, so 0 is passed as the second.
                                // The protection text also takes the instruction status byte, as
                                // in the live alarm case.
                                data.ErrMsg = GetFaultStr(err, 0);
                                data.ProtectMsg = GetProtectStr(pro1, pro2, infosts);
                                data.WarnningMsg = GetAlarmStr(alm1, alm2);
                                // While isGenedSaveRecordsCloumn is false, each record sends
                                // GenBoardColumn with its cell and probe counts; nothing in this
                                // method sets that flag.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                                }
                                // Each record is appended on the UI thread and ScrollLast1 is sent
                                // after each add.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(data);
                                    Messenger.Default.Send<object>(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                // Any decoding failure is treated as the end of the records:
                                // reading stops and polling resumes. Analysed was already set
                                // above, so the frame still counts as handled.
                                var instance = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                instance.ContinuePolling(true);
                            }

                        }
                        else
                        {
                            // A null payload also ends record reading, without setting Analysed.
                            var instance = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            instance.ContinuePolling(true);
                        }
                        break;
                    }
                case (byte)Cmd_232.BMSTime:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytes = _rpack.Bytes;
                            // Six bytes give the year offset by 2000, then month, day, hour,
                            // minute and second, each padded to two digits, so 5 prints as 05. At
                            // least six bytes are needed, and this case has no catch.
                            string time = $"{bytes[0] + 2000}";
                            time += "-";
                            time += bytes[1].ToString("D2");
                            time += "-";
                            time += bytes[2].ToString("D2");
                            time += " ";
                            time += bytes[3].ToString("D2");
                            time += ":";
                            time += bytes[4].ToString("D2");
                            time += ":";
                            time += bytes[5].ToString("D2");
                            BMSInstance.BMSTime = time;
                            //收到回复命令显示成功
                            Task.Factory.StartNew(() =>
                            {
                                // ShowSuccess is raised for one second on a task started with
                                // Task.Factory.StartNew, so this method does not wait for the
                                // sleep.
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                // Opens the 15-step configuration sequence. Replies in this group alternate
                // between a step that only advances ReadStatu with the Writing resource text and a
                // step that also decodes values under the Reading text.
                case (byte)Cmd_232.EnterReadSetFsm://进入密码a程序8 1 1 主机=a  从机=8
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // A non-zero num clears ShowExecuting and shows the error flag for two
                            // seconds; the status text still advances afterwards.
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

                            // Step 1 of 15; its read counterpart fills FormCfg1[0].
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                        }
                        break;
                    }
                case (byte)Cmd_232.ReadBatteryVoltageConfiguration://读取电池电压配置
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // A non-zero num raises the error flag as before, but the payload
                            // below is still decoded.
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
                            // The payload holds an enable byte (any non-zero value enables) and
                            // three two-byte thresholds in thousandths for warning, protection and
                            // recovery. A delay byte in units of 100 follows. Bytes 0x0E, 0x10
                            // give 3600, rounded to 3.6 before conversion to text, and a delay
                            // byte of 10 becomes 1000. At least eight bytes are required.
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            BMSInstance.FormCfg1[0].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round((double)num1 / 1000, 2)).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[0].SetProtectValue((Math.Round((double)num2 / 1000, 2)).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round((double)num3 / 1000, 2)).ToString());
                            byte num4 = bytes[index++];
                            BMSInstance.FormCfg1[0].SetProtectionDelayValue((num4 * 100).ToString());
                        }
                        break;
                    }
                // Step 2 of 15, before FormCfg1[1] is read.
                case (byte)Cmd_232.EnterReadBatteryVoltageConfigurationNext://进入读取电池电压配置2
                    {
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
                    }
                case (byte)Cmd_232.ReadBatteryVoltageConfigurationNext://读取电池电压配置2
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Same eight-byte layout as step 1, filling FormCfg1[1].
                            BMSInstance.FormCfg1[1].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round((double)num1 / 1000, 2)).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[1].SetProtectValue((Math.Round((double)num2 / 1000, 2)).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round((double)num3 / 1000, 2)).ToString());
                            byte num4 = bytes[index++];
                            BMSInstance.FormCfg1[1].SetProtectionDelayValue((num4 * 100).ToString());
                        }
                        break;
                    }
                // This acknowledgement reports step 4 of 15, and its read counterpart fills
                // FormCfg1[2].
                case (byte)Cmd_232.ReadBatteryVoltageConfigurationNextNext://读取电压配置3
                    {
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
                    }
                case (byte)Cmd_232.ReadBatteryVoltageConfigurationNextNextNext://读取电压配置4
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Same layout, filling FormCfg1[2] as step 4.
                            BMSInstance.FormCfg1[2].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round((double)num1 / 1000, 2)).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[2].SetProtectValue((Math.Round((double)num2 / 1000, 2)).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round((double)num3 / 1000, 2)).ToString());
                            byte num4 = bytes[index++];
                            BMSInstance.FormCfg1[2].SetProtectionDelayValue((num4 * 100).ToString());
                        }
                        break;
                    }
                // This acknowledgement reports step 3 of 15, so by step number FormCfg1[3] is read
                // before FormCfg1[2].
                case (byte)Cmd_232.ReadBatteryVoltageConfigurationNowNext://读取电压配置5
                    {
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
                    }
                case (byte)Cmd_232.ReadBatteryVoltageConfigurationNowNextNext://读取电压配置6
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Same layout, filling FormCfg1[3] as step 3.
                            BMSInstance.FormCfg1[3].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round((double)num1 / 1000, 2)).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[3].SetProtectValue((Math.Round((double)num2 / 1000, 2)).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round((double)num3 / 1000, 2)).ToString());
                            byte num4 = bytes[index++];
                            BMSInstance.FormCfg1[3].SetProtectionDelayValue((num4 * 100).ToString());
                        }
                        break;
                    }
                // Step 5 of 15, the first of the BmsCfgs reads.
                case (byte)Cmd_232.EnterReadBoardFsm://读取板级配置进入程序7
                    {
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
                    }
                case (byte)Cmd_232.ReadBMUVconfiguration://读电压配置
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Enable byte, then two raw two-byte values passed to SetValue
                            // unscaled, then a delay byte multiplied by 100; fills BmsCfgs[0].
                            BMSInstance.BmsCfgs[0].IsEnable = bytes[index++] == 0 ? false : true;

                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[0].Configs[0].SetValue(num1);
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[0].Configs[1].SetValue(num2);
                            byte num3 = bytes[index++];
                            BMSInstance.BmsCfgs[0].Configs[2].SetValue(num3 * 100);
                        }
                        break;
                    }
                // Step 6 of 15.
                case (byte)Cmd_232.ReadBMUIconfigurationNext://读电流配置
                    {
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
                    }
                case (byte)Cmd_232.ReadBMUIconfiguration://读电流配置
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Fills BmsCfgs[2] entries 0 to 2; entries 3 to 5 come from the step 7
                            // and step 11 reads.
                            BMSInstance.BmsCfgs[2].IsEnable = bytes[index++] == 0 ? false : true;

                            // Values are read as signed 16-bit and stored as magnitudes: 0xFF,
                            // 0x38 is 65336, which the Int16 cast turns into -200, stored as 200.
                            Int16 num1 = (Int16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[2].Configs[0].SetValue((Math.Abs(num1)));
                            Int16 num2 = (Int16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(num2));
                            byte num3 = bytes[index++];
                            BMSInstance.BmsCfgs[2].Configs[2].SetValue(num3 * 100);
                        }
                        break;
                    }
                // Step 9 of 15.
                case (byte)Cmd_232.ReadBMUTconfigurationNext://读温度配置
                    {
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
                    }
                case (byte)Cmd_232.ReadBMUTconfiguration://读温度配置
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // One enable byte covers two forms, FormCfg2[0] and FormCfg2[2]. Six
                            // two-byte values follow, three per form, each divided by 10 and
                            // reduced by 273: 0x0D, 0x7A is 3450, giving 345.0 - 273 = 72. At
                            // least 13 bytes are needed.
                            BMSInstance.FormCfg2[0].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((double)num1 / 10, 2) - 273).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((double)num2 / 10, 2) - 273).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((double)num3 / 10, 2) - 273).ToString());

                            // FormCfg2[2] copies the enable state instead of reading its own byte,
                            // so its values start right after the first form's three thresholds.
                            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                            UInt16 num4 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((double)num4 / 10, 2) - 273).ToString());
                            UInt16 num5 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((double)num5 / 10, 2) - 273).ToString());
                            UInt16 num6 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((double)num6 / 10, 2) - 273).ToString());
                        }
                        break;
                    }
                // Step 10 of 15.
                case (byte)Cmd_232.ReadBMUTconfigurationNextNext://读温度配置2
                    {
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
                    }
                case (byte)Cmd_232.ReadBMUTconfigurationNextNextNext://读温度配置3
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Same 13-byte layout as step 9, filling FormCfg2[1] and FormCfg2[3],
                            // which shares its enable byte.
                            BMSInstance.FormCfg2[1].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((double)num1 / 10, 2) - 273).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((double)num2 / 10, 2) - 273).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((double)num3 / 10, 2) - 273).ToString());

                            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                            UInt16 num4 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((double)num4 / 10, 2) - 273).ToString());
                            UInt16 num5 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((double)num5 / 10, 2) - 273).ToString());
                            UInt16 num6 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((double)num6 / 10, 2) - 273).ToString());
                        }
                        break;
                    }
                // Step 7 of 15.
                case (byte)Cmd_232.ReadBMUMOSTconfigurationNext://读MOS温度配置
                    {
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
                    }
                case (byte)Cmd_232.ReadBMUMOSTconfiguration://读MOS温度配置
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // There is no enable byte here: a signed value stored as its magnitude
                            // fills BmsCfgs[2].Configs[3], and a byte scaled by 25 fills
                            // Configs[4], so 4 becomes 100.
                            Int16 num1 = (Int16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(num1));
                            byte num2 = bytes[index++];
                            BMSInstance.BmsCfgs[2].Configs[4].SetValue(num2 * 25);
                        }
                        break;
                    }
                // Step 13 of 15.
                case (byte)Cmd_232.ReadBMUBTOconfigurationNext://BTO配置
                    {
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
                    }
                // Step 12 of 15.
                case (byte)Cmd_232.ReadBMUinsulationconfigurationNext://读绝缘电压电阻配置
                    {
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
                    }
                case (byte)Cmd_232.ReadBMUinsulationconfigurationNextNext://读绝缘电压电阻配置2
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Fills BmsCfgs[3] entries 0 and 1: the first value in thousandths, so
                            // 0x13, 0x88 (5000) becomes 5.0, the second raw.
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[0].SetValue(num1 / 1000.0);
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[1].SetValue(num2);
                        }
                        break;
                    }
                // This read reports step 13 and fills BmsCfgs[3] entries 2 and 3 with the same
                // scaling.
                case (byte)Cmd_232.ReadBMUinsulationconfigurationNextNextNext://读绝缘电压电阻配置3
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[2].SetValue(num1 / 1000.0);
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[3].Configs[3].SetValue(num2);
                        }
                        break;
                    }
                // Step 8 of 15.
                case (byte)Cmd_232.ReadSoc://读取soc配置
                    {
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
                    }
                case (byte)Cmd_232.ReadsocNext://读取soc配置
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Fills BmsCfgs[1] from five bytes: a two-byte value in thousandths, a
                            // raw two-byte value and a raw byte.
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[1].Configs[0].SetValue(num1 / 1000.0);
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.BmsCfgs[1].Configs[1].SetValue(num2);
                            byte num3 = bytes[index++];
                            BMSInstance.BmsCfgs[1].Configs[2].SetValue(num3);
                        }
                        break;
                    }
                // Step 11 of 15.
                case (byte)Cmd_232.GetBTOTimerRead://获取BTO定时器
                    {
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
                    }
                case (byte)Cmd_232.GetBTOTimerReadNext://获取BTO定时器
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // A single byte scaled by 25 fills BmsCfgs[2].Configs[5]; index is not
                            // advanced since nothing follows.
                            byte btoTimer = bytes[index];
                            BMSInstance.BmsCfgs[2].Configs[5].SetValue(btoTimer * 25);
                        }
                        break;
                    }
                // Step 14 of 15.
                case (byte)Cmd_232.ReadNormalChargeWindow://读取窗口
                    {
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
                    }
                case (byte)Cmd_232.ReadNormalChargeWindowNext://读取窗口2
                    {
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
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Fills FormCfg2[4] from seven bytes: one enable byte and three
                            // temperature thresholds using the divide-by-10, minus-273 conversion.
                            BMSInstance.FormCfg2[4].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((double)num1 / 10, 2) - 273).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((double)num2 / 10, 2) - 273).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((double)num3 / 10, 2) - 273).ToString());
                        }
                        break;
                    }
                // Final acknowledgement of the sequence: ShowExecuting is cleared at once and
                // ReadStatu is emptied instead of showing a step.
                case (byte)Cmd_232.ReadBTOTconfigurationNext://读MOS/BMU放电配置
                    {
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
                    }
                // Final read: ShowExecuting is cleared on this thread, and ReadStatu is emptied
                // once the values are decoded.
                case (byte)Cmd_232.ReadBTOTconfigurationNextNext://读MOS/BMU放电配置1
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                            BMSInstance.ReadStatu = string.Empty;
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Fills FormCfg2[6] first and then FormCfg2[5], which shares its
                            // enable byte, using the 13-byte layout of step 9.
                            BMSInstance.FormCfg2[6].IsEnable = bytes[index++] == 0 ? false : true;
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((double)num1 / 10, 2) - 273).ToString());
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((double)num2 / 10, 2) - 273).ToString());
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((double)num3 / 10, 2) - 273).ToString());

                            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                            UInt16 num4 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((double)num4 / 10, 2) - 273).ToString());
                            UInt16 num5 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((double)num5 / 10, 2) - 273).ToString());
                            UInt16 num6 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((double)num6 / 10, 2) - 273).ToString());
                        }
                        break;
                    }
                case (byte)Cmd_232.ReadSoc___://读取SOC3配置
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            // Three two-byte values are each stored at ten times the raw value
                            // into SystemCfgs[5] through the SetValue property, so raw 8 becomes
                            // 80. A one-second success pulse follows.
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            //充放电SOC
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.SystemCfgs[5].Configs[0].SetValue = num1 * 10;
                            //充电SOH
                            UInt16 num2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.SystemCfgs[5].Configs[1].SetValue = num2 * 10;
                            //放电SOH
                            UInt16 num3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            BMSInstance.SystemCfgs[5].Configs[2].SetValue = num3 * 10;
                            //收到回复命令显示成功
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                case (byte)Cmd_232.ReadRemainCapacityMinLevel://读剩余容量最小级别
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            //剩余容量最小级别
                            UInt16 num1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                            // A single raw two-byte value fills SystemCfgs[3].Configs[0], followed
                            // by a one-second success pulse.
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = num1;
                            //收到回复命令显示成功
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                case (byte)Cmd_232.ReadProtcolNumber://读取协议,返回0xA0表示CAN资源不匹配，则返回0x01表示不支持返回的CAN的值即为0xFF，返回0x00表示操作成功
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Only a 3-byte reply is decoded, into the CAN protocol, the RS485
                            // protocol and the mode in that order. Any other length sets all three
                            // to -1.
                            if (bytes.Length == 3)
                            {
                                //CAN协议SN
                                BMSInstance.ProtocolSetting.CanProtocol = bytes[index++];
                                //485协议SN
                                BMSInstance.ProtocolSetting.RS485Protocol = bytes[index++];
                                //获取当前模式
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
                case (byte)Cmd_232.ProtcolList://读取协议列表
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // The payload holds a CAN count and that many one-byte serials, then
                            // an RS485 count and its serials. {2, 0x01, 0x05, 1, 0x03} adds two
                            // CAN items and one RS485 item. Items are appended to whatever the
                            // lists already hold.
                            byte CANnum = bytes[index++];
                            BMSInstance.CANProtocolNumber = CANnum;
                            for (int i = 0; i < CANnum; i++)
                            {
                                BMSInstance.CANProtocolList.Add(new ProtocolItem(bytes[index++]));
                            }
                            byte RS485num = bytes[index++];
                            BMSInstance.RS485ProtocolNumber = RS485num;
                            for (int i = 0; i < RS485num; i++)
                            {
                                BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytes[index++]));
                            }
                        }
                        break;
                    }
                case (byte)Cmd_232.ReadProtcolNames://读取协议名称列表
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            string result = string.Empty;
                            //返回的协议数
                            byte count = bytes[index++];
                            //接收到的要操作协议列表
                            byte transMode = _rpack.PACKCOMMAND[0];
                            // PACKCOMMAND byte 1 picks the list (0 for CAN, 1 for RS485), byte 2
                            // gives the expected name count, and the bytes from 3 on give the
                            // serials in order. Names are applied only when the reply's count
                            // equals byte 2.
                            byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                            if (_rpack.PACKCOMMAND[1] == 0 && count == _rpack.PACKCOMMAND[2])
                            {
                                // Each requested serial must already be in CANProtocolList from a
                                // protocol list reply; otherwise First throws, and this case has
                                // no catch.
                                for (int i = 0; i < count; i++)
                                {
                                    //要操作的协议对象
                                    var setting = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                    //要操作的协议对象的列表索引
                                    int currsetting = BMSInstance.CANProtocolList.IndexOf(setting);
                                    //查找协议名称起始位置
                                    int spos = Array.IndexOf(bytes, serials[i], index);
                                    // Each name is found by searching forward from index for its
                                    // serial byte, then reading up to the next 0x00 or the end of
                                    // the payload. For {2, 0x05, 'A', 'B', 0x00, 0x07, 'C', 'D'}
                                    // with serials 5 and 7, the first search finds 1 and the zero
                                    // at 4, giving "AB". The second starts at 4, finds 7 at 5 and
                                    // no zero, so it reads to the end, giving "CD".
                                    if (spos == -1)
                                    {
                                        // A serial missing from the rest of the payload leaves a
                                        // null name, and index stays where it was for the next
                                        // search.
                                        BMSInstance.CANProtocolList[currsetting].ProtocolName = null;
                                    }
                                    else
                                    {
                                        //跳转当前索引位置
                                        index = spos;
                                        //获取协议名称结束位置
                                        int epos = Array.IndexOf(bytes, (byte)0x0, index + 1);
                                        if (epos == -1)
                                        {
                                            // A name with no terminator runs to the end of the
                                            // payload.
                                            epos = bytes.Length;
                                        }
                                        // Moving index to the terminator makes the next search
                                        // start after the name just read.
                                        index = epos;
                                        //协议名称起始位置和结束的范围数组
                                        byte[] temps = bytes.Skip(spos + 1).Take(epos - spos - 1).ToArray();
                                        //判断是否是UTF8编码
                                        if (BitConverter.ToString(temps).Replace("-", "").StartsWith("E"))
                                        {
                                            // The hex text starts with E exactly when the first
                                            // name byte is 0xE0 to 0xEF, a UTF-8 lead byte for
                                            // three-byte characters, so such names are decoded as
                                            // UTF-8 and all others as GB2312. An empty name gives
                                            // an empty string either way.
                                            result = Encoding.UTF8.GetString(temps);
                                        }
                                        else
                                        {
                                            result = Encoding.GetEncoding("GB2312").GetString(temps);
                                        }
                                        BMSInstance.CANProtocolList[currsetting].ProtocolName = result;
                                    }
                                }
                            }
                            else if (_rpack.PACKCOMMAND[1] == 1 && count == _rpack.PACKCOMMAND[2])
                            {
                                // The RS485 list follows the same procedure when PACKCOMMAND byte
                                // 1 is 1; any other value, or a count mismatch, leaves every name
                                // unchanged.
                                for (int i = 0; i < count; i++)
                                {
                                    //要操作的协议对象
                                    var setting = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                    //要操作的协议对象的列表索引
                                    int currsetting = BMSInstance.RS485ProtocolList.IndexOf(setting);
                                    //查找协议名称起始位置
                                    int spos = Array.IndexOf(bytes, serials[i], index);
                                    if (spos == -1)
                                    {
                                        BMSInstance.RS485ProtocolList[currsetting].ProtocolName = null;
                                    }
                                    else
                                    {
                                        //跳转当前索引位置
                                        index = spos;
                                        //获取协议名称结束位置
                                        int epos = Array.IndexOf(bytes, (byte)0x0, index + 1);
                                        if (epos == -1)
                                        {
                                            epos = bytes.Length;
                                        }
                                        index = epos;
                                        //协议名称起始位置和结束的范围数组
                                        byte[] temps = bytes.Skip(spos + 1).Take(epos - spos - 1).ToArray();
                                        //判断是否是UTF8编码
                                        if (BitConverter.ToString(temps).Replace("-", "").StartsWith("E"))
                                        {
                                            result = Encoding.UTF8.GetString(temps);
                                        }
                                        else
                                        {
                                            result = Encoding.GetEncoding("GB2312").GetString(temps);
                                        }
                                        BMSInstance.RS485ProtocolList[currsetting].ProtocolName = result;
                                    }
                                }
                            }
                        }
                        break;
                    }
                case (byte)Cmd_232.GetCurrentProtocol://获取当前运行协议
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // Only a 2-byte reply is decoded: the running CAN serial, then the
                            // RS485 serial. Each serial becomes its position in the matching list,
                            // so these settings hold list indexes, while the 3-byte protocol reply
                            // stores the raw bytes.
                            if (bytes.Length == 2)
                            {
                                byte can = bytes[index++];
                                for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                                {
                                    // The first matching position wins; a serial absent from the
                                    // list leaves the previous setting unchanged.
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
                                // Mode is -2 after this reply whatever its length, unlike the -1
                                // set by the protocol-number reply.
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
                    }
                case (byte)Cmd_232.ReadEC20Command:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // A non-zero num shows the error flag for two seconds and returns from
                            // the method; Analysed was already set.
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                });
                                return;
                            }
                            byte[] bytes = _rpack.Bytes;
                            int index = 0;
                            // The first byte is a support flag: 1 means details follow, 0 shows
                            // the unsupported notice for two seconds, and any other value shows
                            // the error notice.
                            if (bytes[index++] == 1)
                            {
                                byte offline = bytes[index++];
                                // The status byte selects a localised text for values 0 to 4; any
                                // other value is stored as the literal Unknown.
                                switch (offline)
                                {
                                    case 0:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Offline");
                                        break;
                                    case 1:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("DistributionNetwork");
                                        break;
                                    case 2:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Connecting");
                                        break;
                                    case 3:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Online");
                                        break;
                                    case 4:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Unbound");
                                        break;
                                    default:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = "Unknown";
                                        break;
                                }

                                byte[] TEMP = new byte[6];
                                // The next six bytes are shown as twelve upper-case hex digits, so
                                // 0x01, 0x02, 0x03, 0x04, 0x05, 0x06 becomes 010203040506.
                                Array.Copy(_rpack.Bytes, index, TEMP, 0, 6);
                                string IMEI = BitConverter.ToString(TEMP).Replace("-", "");
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = IMEI;
                                index += 6;
                                // Four text fields follow, each a length byte then that many ASCII
                                // bytes, with NULs and spaces stripped. A signal byte, stored as
                                // its decimal value, sits between the second and third fields.
                                byte cell = bytes[index++];
                                string temp = Encoding.ASCII.GetString(_rpack.Bytes, index, cell);
                                temp = String.IsNullOrEmpty(temp) ? string.Empty : temp;
                                temp = temp.Replace("\0", "").Replace(" ", "");
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = temp;
                                // index advances past each text by its length so the next length
                                // byte is read in place. With the flag at 0, the status at 1 and
                                // the six bytes at 2 to 7, the first length is at 8; for a length
                                // of 3 the text spans 9 to 11 and the next length is at 12.
                                index += cell;
                                byte iccid = bytes[index++];
                                string temp1 = Encoding.ASCII.GetString(_rpack.Bytes, index, iccid);
                                temp1 = String.IsNullOrEmpty(temp1) ? string.Empty : temp1;
                                temp1 = temp1.Replace("\0", "").Replace(" ", "");
                                BMSInstance.SystemCfgs[8].Configs[3].SetStrValue = temp1;
                                index += iccid;
                                byte signal = bytes[index++];
                                BMSInstance.SystemCfgs[8].Configs[4].SetStrValue = signal.ToString();
                                byte area = bytes[index++];
                                string temp2 = Encoding.ASCII.GetString(_rpack.Bytes, index, area);
                                temp2 = String.IsNullOrEmpty(temp2) ? string.Empty : temp2;
                                temp2 = temp2.Replace("\0", "").Replace(" ", "");
                                BMSInstance.SystemCfgs[8].Configs[5].SetStrValue = temp2;
                                index += area;
                                byte news = bytes[index++];
                                string temp3 = Encoding.ASCII.GetString(_rpack.Bytes, index, news);
                                temp3 = String.IsNullOrEmpty(temp3) ? string.Empty : temp3;
                                temp3 = temp3.Replace("\0", "").Replace(" ", "");
                                BMSInstance.SystemCfgs[8].Configs[6].SetStrValue = temp3;
                                //收到回复命令显示成功
                                Task.Factory.StartNew(() =>
                                {
                                    // Success is shown for one second only on the fully decoded
                                    // path.
                                    BMSInstance.ShowSuccess = true;
                                    System.Threading.Thread.Sleep(1000);
                                    BMSInstance.ShowSuccess = false;
                                });
                            }
                            else if (bytes[0] == 0)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowUnSup = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowUnSup = false;
                                });
                            }
                            else
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                });
                            }
                        }
                        break;
                    }
                default:
                    // Any other command is handled as a plain acknowledgement.
                    if (_rpack.Bytes != null)
                    {
                        // Unlike most cases, a non-zero num returns here before communication and
                        // Analysed are touched, so the reply is not acknowledged; the error notice
                        // shows for two seconds.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }
                        // A zero num acknowledges the reply and shows success for one second.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        //收到回复命令显示成功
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
    }
}
