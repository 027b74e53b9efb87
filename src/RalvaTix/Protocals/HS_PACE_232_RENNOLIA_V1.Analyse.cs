/*
 * Turns reply packets from a battery pack controller into the shared BMSInstance state that the
 * views display. AnalyseData switches on the reply's command byte. Each branch checks the payload,
 * reads big-endian fields by moving an index forward, scales them, and writes them into monitoring
 * data, alarm and state flags, configuration forms or protocol lists. Accepted replies tell the
 * shared TaskManager the exchange is finished by setting communication to 0 and Analysed to true.
 * Rejected 0x42 and 0x44 replies instead set IsRun to Fail and increment errIndex. Collections
 * bound to the UI are changed through DispatcherHelper on the UI thread, and short success or
 * error flags are raised and lowered on background tasks.
 */
namespace RalvaTix.Protocals
{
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
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class HS_PACE_232_RENNOLIA_V1 : RS232Protocal
    {
        /// <summary>
        /// Handles one received packet: _rpack.cmd picks the decoder and _rpack.Bytes holds the
        /// payload. In every case except 0xA1, a null payload only reaches break, so no state
        /// changes and TaskManager is not signalled. Most branches read Bytes at fixed offsets
        /// without checking its length. A short payload therefore throws out of this method, except
        /// in 0x44 and in the record-parsing part of 0xA1, which catch exceptions. Several cases
        /// are written in decimal: 210 is 0xD2, 220 is 0xDC and 230 is 0xE6.
        /// </summary>
        public override void AnalyseData(RalvaTix.Interface.RecivePack _rpack)
        {
            switch (_rpack.cmd)
            {
                // Pack-count reply: only the first payload byte is used, and it goes to InitPACKS.
                // After that the exchange is marked finished and the method returns. An empty but
                // non-null payload throws on Bytes[0].
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // TaskManager is looked up from the SimpleIoc container on each use, so
                        // every branch here writes to the same registered instance.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        return;
                    }
                    break;

                // Analog reply for the selected pack. PACKAnalog parses the payload using the
                // frame's address and InfoLen. Only packs[0] is read afterwards. The reply is
                // checked for plausibility before any monitoring value is overwritten, so a
                // rejected packet leaves the previous readings on screen.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                        // A null packs[0] means the parser could not fit the payload to the
                        // expected layout. The packet is dropped, logged only when SysConfig.Log
                        // is on, and counted in errIndex. communication and Analysed are left
                        // untouched.
                        if ((analog == null) || (analog.packs[0] == null))
                        {
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                        else
                        {
                            // num collects the sum of the cell voltages. The check below compares
                            // that sum with the pack total reported in the same packet.
                            double num = 0.0;
                            // CurrentAdr is updated as soon as the length check passes, even if
                            // the voltage check below then rejects the packet.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            foreach (double num2 in analog.packs[0].SingleBatteryVoltages)
                            {
                                num += num2;
                            }
                            // Accepts the packet only if the summed cells lie within 80% to 120%
                            // of PackAllVoltage, both in the same raw units. Example: a
                            // PackAllVoltage of 52000 accepts sums from 41600 to 62400. A sum of
                            // 40000 is rejected, logged, and counted in errIndex, just like a
                            // length failure.
                            if ((num < (analog.packs[0].PackAllVoltage * 0.8)) || (num > (analog.packs[0].PackAllVoltage * 1.2)))
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                            else
                            {
                                // MonitoringData is indexed by SelectPack - 1, so SelectPack is
                                // 1-based. Raw totals are scaled for display: voltage is divided
                                // by 1000 and current by 100. For example, 52345 becomes 52.345
                                // and 1250 becomes 12.5. SelectCurrent keeps its sign, and the
                                // 0x44 branch later uses that sign to set the charge and discharge
                                // flags.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = ((double)analog.packs[0].PackAllVoltage) / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = ((double)analog.packs[0].PackCurrent) / 100.0;
                                // SOH, SOC, cycle count and both capacities are copied without
                                // scaling.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;
                                // The independent voltage and current use the same divide-by-1000
                                // and divide-by-100 scaling as the pack totals above.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = ((double)analog.packs[0].IndependentVoltage) / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = ((double)analog.packs[0].IndependentCurrent) / 100.0;
                                // The cell list and cell statistics are refreshed only when the
                                // reply reports at least one cell. With zero cells, the previous
                                // list, maximum, minimum and difference stay as they were.
                                if (analog.packs[0].BatteryNum > 0)
                                {
                                    // SingleBatteries is bound to the view, so it is rebuilt on
                                    // the UI thread. The delegate runs later and reads analog
                                    // through the closure, so it still uses this packet's values
                                    // even if another reply is decoded first.
                                    DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                                        // If cells already exist, their Alarm and IsBalanced
                                        // values (written by the 0x44 branch) are copied out by
                                        // position before Clear. They are then given back to the
                                        // new cells with the same index. Example: with 16 old
                                        // cells and 15 new ones, cells 1 to 15 keep their flags.
                                        // With 15 old and 16 new, cell 16 starts with alarm 0 and
                                        // not balanced.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            var alarms = new System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum>();
                                            var equalizations = new System.Collections.ObjectModel.ObservableCollection<bool>();
                                            foreach (SingleBatteryVoltage voltage2 in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                alarms.Add(voltage2.Alarm);
                                                equalizations.Add(voltage2.IsBalanced);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int j = 0; j < analog.packs[0].BatteryNum; j++)
                                            {
                                                // j + 1 is the 1-based cell number. The voltage is
                                                // passed in the raw units of the parsed array,
                                                // unlike the pack totals, which are scaled.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(j + 1, analog.packs[0].SingleBatteryVoltages[j], (j < alarms.Count) ? alarms[j] : (PACKData.AlarmEnum) 0, (j < equalizations.Count) && equalizations[j]));
                                            }
                                        }
                                        else
                                        {
                                            // On the first fill, cells are created without alarm
                                            // or balance data. The 0x44 branch fills those in once
                                            // its alarm count matches the number of cells.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int j = 0; j < analog.packs[0].BatteryNum; j++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(j + 1, analog.packs[0].SingleBatteryVoltages[j]));
                                            }
                                        }
                                    });
                                    // The statistics are computed on this thread from the parsed
                                    // array, not from the collection being rebuilt on the UI
                                    // thread, so they are up to date before that rebuild runs.
                                    // Example: voltages {3300, 3350, 3280} give max 3350 and min
                                    // 3280, with a difference of 70 in the same raw units.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Min();
                                    // Array.IndexOf returns the first match, so when cells tie,
                                    // the lowest cell number is reported. Adding 1 converts the
                                    // index to 1-based numbering, so in the example above the
                                    // maximum is cell 2 and the minimum is cell 3.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf<double>(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf<double>(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }
                                // Temperatures follow the same pattern as the cells: they are
                                // rebuilt on the UI thread only when at least one sensor is
                                // reported, and alarms already shown are kept by position.
                                if (analog.packs[0].TemperatureNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            var alarms = new System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (TemperatureInfo info in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(info.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            // The last two sensor slots have fixed labels. Index
                                            // TemperatureNum-2 gets the MOSTemperatureHeader
                                            // resource and index TemperatureNum-1 gets
                                            // ENVTemperatureHeader. Every earlier slot gets
                                            // TemperatureHeader followed by its 1-based number.
                                            // Example: with TemperatureNum 6, the entries are
                                            // TemperatureHeader1 to 4, then MOS, then ENV. With
                                            // TemperatureNum 1, only the ENV label appears.
                                            for (int j = 0; j < analog.packs[0].TemperatureNum; j++)
                                            {
                                                if (j < (analog.packs[0].TemperatureNum - 2))
                                                {
                                                    // Converts the raw reading by subtracting 2730,
                                                    // multiplying by 0.1 and rounding to one decimal.
                                                    // For example, 2981 gives 25.1 and 2630 gives -10.0.
                                                    // The kept alarm is reapplied when this index
                                                    // existed before; otherwise the alarm is 0.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (j + 1), Math.Round((double) ((((double) analog.packs[0].Temperatures[j]) - 2730.0) * 0.1), 1), (PACKData.AlarmEnum) (j < alarms.Count<PACKData.AlarmEnum>() ? ((int) alarms[j]) : 0)));
                                                }
                                                else if (j == (analog.packs[0].TemperatureNum - 2))
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((double) ((((double) analog.packs[0].Temperatures[j]) - 2730.0) * 0.1), 1), (PACKData.AlarmEnum) (j < alarms.Count<PACKData.AlarmEnum>() ? ((int) alarms[j]) : 0)));
                                                }
                                                else if (j == (analog.packs[0].TemperatureNum - 1))
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((double) ((((double) analog.packs[0].Temperatures[j]) - 2730.0) * 0.1), 1), (PACKData.AlarmEnum) (j < alarms.Count<PACKData.AlarmEnum>() ? ((int) alarms[j]) : 0)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // On the first fill, temperature entries are created
                                            // without an alarm argument. The labels and conversion
                                            // are the same as in the branch above.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int j = 0; j < analog.packs[0].TemperatureNum; j++)
                                            {
                                                if (j < (analog.packs[0].TemperatureNum - 2))
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (j + 1), Math.Round((double) ((((double) analog.packs[0].Temperatures[j]) - 2730.0) * 0.1), 1)));
                                                }
                                                else if (j == (analog.packs[0].TemperatureNum - 2))
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((double) ((((double) analog.packs[0].Temperatures[j]) - 2730.0) * 0.1), 1)));
                                                }
                                                else if (j == (analog.packs[0].TemperatureNum - 1))
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((double) ((((double) analog.packs[0].Temperatures[j]) - 2730.0) * 0.1), 1)));
                                                }
                                            }
                                        }
                                    });
                                }
                                // CurrentMonitoringData is pointed at the selected pack's entry so
                                // views bound to the current pack update. The UI delegates queued
                                // above may not have run yet at this point.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                // Reached only when both checks pass, so communication and
                                // Analysed are set only for an accepted analog packet.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                        }
                        return;
                    }
                    break;

                // Alarm and state reply for the selected pack. The whole decode is inside
                // try/catch, so any exception, such as an index outside a collection, is logged
                // when logging is on and handled like a parse failure: IsRun becomes Fail and
                // errIndex increases.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // PACKAlarms parses the payload with the same address and InfoLen as
                            // the analog reply. Only packs[0] is used.
                            PACKAlarms alarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            if ((alarms == null) || (alarms.packs[0] == null))
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                            else
                            {
                                BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;
                                // BalancedStatus2Array expands the two equalisation status bytes,
                                // EqualisationStates1 first, into per-cell flags. Element i is
                                // later paired with cell i.
                                bool[] source = this.BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                                // Per-cell alarms and balance flags are applied only when their
                                // count equals the number of cells built from an earlier 0x42
                                // reply. That rebuild runs later on the UI thread, so a mismatch
                                // skips this update and a later reply applies it.
                                if ((alarms.packs[0].SingleBatteryAlarms != null) && (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length))
                                {
                                    for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = source[i];
                                    }
                                }
                                // Temperature alarms follow the same rule: they are written only
                                // when the alarm count equals the current number of temperature
                                // entries.
                                if ((alarms.packs[0].TemperatureAlarms != null) && (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length))
                                {
                                    for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                    }
                                }
                                // Each state flag is a single bit. FullyCharge is bit 7 of
                                // ProtectStates2. In InstructionsStates, bit 1 is the charge MOS,
                                // bit 2 the discharge MOS, bit 7 the heater, bit 5 ACin and bit 0
                                // Limit. Example: InstructionsStates 0x86 sets charge MOS,
                                // discharge MOS and heater, and clears ACin and Limit.
                                BMSInstance.PackStates.FullyCharge = (alarms.packs[0].ProtectStates2 & 0x80) == 0x80;
                                BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 2) == 2);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 4) == 4);
                                BMSInstance.PackStates.Heater = (alarms.packs[0].InstructionsStates & 0x80) == 0x80;
                                BMSInstance.PackStates.ACin = (alarms.packs[0].InstructionsStates & 0x20) == 0x20;
                                BMSInstance.PackStates.Limit = (alarms.packs[0].InstructionsStates & 1) == 1;
                                // System lock comes from bit 6 of ErrStates2, not from
                                // InstructionsStates.
                                BMSInstance.PackStates.UpdateSystemLockEnable((alarms.packs[0].ErrStates2 & 0x40) == 0x40);
                                // Charge and discharge direction come from the sign of the current
                                // stored by the last accepted 0x42 reply, not from this packet. A
                                // current of exactly 0 sets both to false.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0.0;
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0.0;
                                // The LED alarm and limit enables are inverted: a set bit 5 (0x20)
                                // or bit 4 (0x10) of ControlStates means disabled. The buzzer
                                // enable is not inverted: bit 0 set means enabled. Example:
                                // ControlStates 0x21 gives LED alarm off, limit on and beep on.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[0].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[0].ControlStates & 0x10) == 0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 1) == 1);
                                // Fault, protection and warning texts are built from the status
                                // bytes and stored in per-pack slots indexed by SelectPack - 1.
                                // They are then copied into the Current* properties the view
                                // shows, so the per-pack slots and the Current* values match after
                                // every accepted alarm reply.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = this.GetFaultStr(alarms.packs[0].ErrStates, alarms.packs[0].ErrStates2);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = this.GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = this.GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                // Decides whether to add a history row. ParallerMonitoringEnable
                                // must be on. When not polling, every accepted reply qualifies.
                                // While polling, a reply qualifies only if SelectPack differs from
                                // pack, the last pack logged, or if exactly one pack exists. So
                                // consecutive replies for the same pack in a multi-pack poll add
                                // just one row.
                                if (BMSInstance.ParallerMonitoringEnable && (!BMSInstance.IsPolling || ((BMSInstance.SelectPack != pack) && BMSInstance.IsPolling) || ((BMSInstance.PACKS.Count == 1) && BMSInstance.IsPolling)))
                                {
                                    // The row is added only when the first PACKCOMMAND byte equals
                                    // SelectPack, which ties the reply to the selected pack. pack
                                    // is then updated so the polling rule above treats this pack
                                    // as the last one logged.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        pack = BMSInstance.SelectPack;
                                        TaskManager instance = SimpleIoc.Default.GetInstance<TaskManager>();
                                        // GenColumn is sent only while GenedColumn is false, and
                                        // the flag is set straight after. The history grid
                                        // therefore receives this message before the first row of
                                        // its session.
                                        if (!instance.GenedColumn)
                                        {
                                            Messenger.Default.Send<object>(new object(), "GenColumn");
                                            instance.GenedColumn = true;
                                        }
                                        // The row is a snapshot of the values stored by the latest
                                        // accepted 0x42 reply and the texts just built from this
                                        // packet. Index is one past the current row count, giving
                                        // 1-based row numbers, and DataTime is the local time at
                                        // which this reply is decoded.
                                        SinglePackData item = new SinglePackData {
                                            Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent,
                                            Index = BMSInstance.SinglePackDatas.Count<SinglePackData>() + 1,
                                            TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage,
                                            SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC,
                                            DataTime = DateTime.Now.ToString(),
                                            PackNo = BMSInstance.SelectPack,
                                            FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity,
                                            RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity,
                                            WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1],
                                            ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1],
                                            ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1],
                                            SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage,
                                            SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage
                                        };
                                        // Cell voltages and temperatures are copied in their
                                        // collections' current order. Their counts become the
                                        // number of per-cell and per-sensor columns for this row.
                                        foreach (SingleBatteryVoltage voltage2 in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            item.SingleBMSVoltages.Add(voltage2.Voltage);
                                        }
                                        foreach (TemperatureInfo info in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            item.Temperatures.Add(info.Temperature);
                                        }
                                        // Database writing: the first row creates a table named
                                        // after the current local time in yyyyMMddHHmmss form. The
                                        // table is sized from that first row's cell and
                                        // temperature counts. Later rows go into the same table as
                                        // long as CreatedTable stays true, even if their counts
                                        // differ.
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            if (!instance.CreatedTable)
                                            {
                                                instance.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                instance.CreateTable(item.SingleBMSVoltages.Count<double>(), item.Temperatures.Count<double>());
                                                instance.CreatedTable = true;
                                            }
                                            instance.InsertData(item);
                                        }
                                        // The row is appended on the UI thread because
                                        // SinglePackDatas is bound there. ScrollLast is sent in
                                        // the same delegate, after the add, so the grid can scroll
                                        // to the new row.
                                        DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                                            BMSInstance.SinglePackDatas.Add(item);
                                            Messenger.Default.Send<object>(new object(), "ScrollLast");
                                        });
                                    }
                                }
                                // Runs whenever packs[0] parsed, whether or not a history row was
                                // added.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                        }
                        catch (Exception exception)
                        {
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + exception.ToString());
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                        return;
                    }
                    break;

                // Software version reply: the payload must be exactly 20 bytes. Any other length
                // falls through to break, and nothing changes or is signalled. The bytes are read
                // as ASCII, and every NUL and space is removed, including ones inside the text.
                // For example, "AB 12" followed by NULs becomes "AB12".
                case 0xC1:
                    if ((_rpack.Bytes != null) && (_rpack.Bytes.Length == 20))
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        string s = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20);
                        string str2 = (s ?? "").Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = str2;
                        return;
                    }
                    break;

                // BMS and pack information reply: the payload must be exactly 40 bytes. num3 =
                // InfoLen / 2 limits the loop. Positions 0 to 19 (0x13) build BMSInfo and
                // positions from 20 up to num3 - 1 build PACKInfo. Example: InfoLen 80 gives num3
                // 40, which splits the payload into two 20-character strings.
                case 0xC2:
                    if ((_rpack.Bytes != null) && (_rpack.Bytes.Length == 40))
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        int num3 = _rpack.InfoLen / 2;
                        bool flag = false;
                        int num4 = num3 - 20;
                        byte[] buffer2 = new byte[num4];
                        string str3 = string.Empty;
                        string str4 = string.Empty;
                        for (int i = 0; i < num3; i++)
                        {
                            if (i <= 0x13)
                            {
                                // Each pass decodes the whole payload as ASCII and takes the
                                // single character at position i. Position i must therefore be
                                // inside the 40-byte payload, or Substring throws.
                                string str5 = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                str3 = str3 + str5;
                            }
                            else
                            {
                                flag = true;
                                if ((i - 20) < num4)
                                {
                                    string str5 = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    str4 = str4 + str5;
                                }
                            }
                        }
                        str3 = str3.Replace("\0", "").Replace(" ", "");
                        // PACKInfo is replaced only when num3 is above 20, because flag is set
                        // only in the second half of the loop. BMSInfo is replaced on every
                        // accepted packet. Both have every NUL and space removed.
                        if (flag)
                        {
                            str4 = str4.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = str4;
                        }
                        BMSInstance.BMSInfo = str3;
                        return;
                    }
                    break;

                // Stored-record reply, one record per packet while records are being read. An
                // empty payload marks the end: IsReadBoardRecords is cleared and
                // ContinuePolling(true) resumes normal polling. A null payload or an exception
                // while parsing ends reading in the same way.
                case 0xA1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager taskManager = (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);
                        }
                        else
                        {
                            try
                            {
                                byte[] bytes = _rpack.Bytes;
                                SinglePackData data = new SinglePackData {
                                    PackNo = BMSInstance.SelectPack
                                };
                                int num5 = 0;
                                string str6 = string.Empty;
                                // Record layout, all big-endian from offset 0. First come six time
                                // bytes. The first is added to 2000 (0x7d0), and all six are
                                // joined with '-', '-', ' ', ':' and ':'. Unlike the 0xB1 branch,
                                // the parts are not zero-padded.
                                str6 = str6 + (bytes[num5++] + 0x7d0).ToString();
                                str6 = str6 + "-";
                                str6 = str6 + bytes[num5++];
                                str6 = str6 + "-";
                                str6 = str6 + bytes[num5++];
                                str6 = str6 + " ";
                                str6 = str6 + bytes[num5++];
                                str6 = str6 + ":";
                                str6 = str6 + bytes[num5++];
                                str6 = str6 + ":";
                                str6 = str6 + bytes[num5++];
                                data.DataTime = str6;
                                // Index is one past the number of records already shown, so record
                                // numbers start at 1 and keep counting across packets.
                                data.Index = BMSInstance.BoardData.Count<SinglePackData>() + 1;
                                // Next is a cell-count byte followed by that many 16-bit cell
                                // values, kept in raw units. Then comes a temperature-count byte
                                // with that many 16-bit temperatures. The counts come from the
                                // payload, so the same parser handles records with any number of
                                // cells.
                                int num6 = bytes[num5++];
                                for (int i = 0; i < num6; i++)
                                {
                                    data.SingleBMSVoltages.Add((double) ((ushort) ((bytes[num5++] << 8) + bytes[num5++])));
                                }
                                int num7 = bytes[num5++];
                                for (int i = 0; i < num7; i++)
                                {
                                    // Each temperature is converted as (raw - 0xaaa) / 10, where
                                    // 0xaaa is 2730, the same offset the 0x42 branch uses.
                                    // Example: 0x0BB8 (3000) gives 27.0.
                                    double item = (((ushort) ((bytes[num5++] << 8) + bytes[num5++])) - 0xaaa) / 10.0;
                                    data.Temperatures.Add(item);
                                }
                                // Current is read as a signed 16-bit value divided by 100, so
                                // 0xFF38 gives -2.0. Total voltage is unsigned divided by 1000.
                                // Both capacities are multiplied by 10.
                                data.Current = ((short) ((bytes[num5++] << 8) + bytes[num5++])) / 100.0;
                                data.TotalVoltage = ((ushort) ((bytes[num5++] << 8) + bytes[num5++])) / 1000.0;
                                data.RemainingCapacity = ((ushort) ((bytes[num5++] << 8) + bytes[num5++])) * 10;
                                data.FullCapacity = ((ushort) ((bytes[num5++] << 8) + bytes[num5++])) * 10;
                                // SOC is not read from the record. It is derived as remaining /
                                // full * 100, rounded to a whole number and clamped to the range 0
                                // to 100.
                                double num8 = Math.Round(data.RemainingCapacity / data.FullCapacity * 100.0, 0);
                                if (num8 > 100.0)
                                {
                                    num8 = 100.0;
                                }
                                if (num8 < 0.0)
                                {
                                    num8 = 0.0;
                                }
                                data.SOC = num8;
                                // Six status bytes follow, in this order: first protection byte,
                                // second protection byte, fault byte, two alarm bytes, then the
                                // byte passed to GetProtectStr as its third argument.
                                byte number = bytes[num5++];
                                byte num10 = bytes[num5++];
                                byte number2 = bytes[num5++];
                                byte num12 = bytes[num5++];
                                byte num13 = bytes[num5++];
                                byte num14 = bytes[num5++];
                                // Max and Min throw on an empty cell list. A record with zero
                                // cells therefore reaches the catch below and ends record reading.
                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                                // GetFaultStr receives only the record's single fault byte, with 0
                                // as the second byte.
                                data.ErrMsg = this.GetFaultStr(number2, 0);
                                data.ProtectMsg = this.GetProtectStr(number, num10, new byte?(num14));
                                data.WarnningMsg = this.GetAlarmStr(num12, num13);
                                // GenBoardColumn is sent while isGenedSaveRecordsCloumn is false.
                                // It carries this record's cell and temperature counts so the
                                // record grid can build matching columns.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count<double>(), data.Temperatures.Count<double>()), "GenBoardColumn");
                                }
                                // The record is appended to BoardData on the UI thread, and
                                // ScrollLast1 is sent after the add so the record grid can move to
                                // it.
                                DispatcherHelper.CheckBeginInvokeOnUI(delegate {
                                    BMSInstance.BoardData.Add(data);
                                    Messenger.Default.Send<object>(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                TaskManager taskManager = (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager.ContinuePolling(true);
                            }
                        }
                        return;
                    }
                    else
                    {
                        // A null payload also ends record reading. Unlike the empty-payload case,
                        // communication and Analysed are not set here.
                        TaskManager taskManager = (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        taskManager.ContinuePolling(true);
                    }
                    break;

                // Device clock reply: same six-byte time layout as the stored records, but month
                // through second are zero-padded with D2. Example: bytes 0x18, 3, 7, 9, 5, 0 give
                // the year part 2024 followed by 03, 07, 09, 05 and 00.
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer3 = _rpack.Bytes;
                        string str8 = string.Empty;
                        str8 = str8 + (buffer3[0] + 0x7d0).ToString();
                        str8 = str8 + "-";
                        str8 = str8 + buffer3[1].ToString("D2");
                        str8 = str8 + "-";
                        str8 = str8 + buffer3[2].ToString("D2");
                        str8 = str8 + " ";
                        str8 = str8 + buffer3[3].ToString("D2");
                        str8 = str8 + ":";
                        str8 = str8 + buffer3[4].ToString("D2");
                        str8 = str8 + ":";
                        str8 = str8 + buffer3[5].ToString("D2");
                        BMSInstance.BMSTime = str8;
                        // ShowSuccess is raised for 1000 ms (0x3e8) on a pool thread and then
                        // lowered. The method returns without waiting for it.
                        Task.Factory.StartNew(delegate {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(0x3e8);
                            BMSInstance.ShowSuccess = false;
                        });
                        return;
                    }
                    break;

                // Write acknowledgement. The write and read cases below share one shape: mark the
                // exchange finished, flash an error when num is nonzero, then set ReadStatu to the
                // Writing or Reading resource text with a position out of 15. Code pairs and
                // positions: D0/D1 1, D2/D3 2, D6/D7 3, D4/D5 4, D8/D9 5, DA/DB 6, E2/E3 7, AE/AF
                // 8, DC/DD 9, DE/DF 10, E4/E5 11, B5/B6 12, A8/A0 13, E0/E1 14. E6 and E7 clear
                // the text.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A nonzero num is shown as an error: a background task clears
                        // ShowExecuting and holds ShowErr for 2000 ms (0x7d0). The exchange still
                        // counts as finished, the status text is still set, and read cases still
                        // decode the payload.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                        return;
                    }
                    break;

                // Read reply for FormCfg1[0]: an enable byte (nonzero means on), then three
                // big-endian unsigned 16-bit thresholds for warning, protection and recovery, each
                // divided by 1000 and rounded to two places, then a delay byte multiplied by 100.
                // Example: 0x0E74 (3700) gives 3.7 and a delay byte of 20 gives 2000.
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        byte[] buffer4 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[0].IsEnable = buffer4[index++] != 0;
                        // Both bytes are read before the shift is applied because the two index++
                        // operands run left to right. The ushort cast keeps the value between 0
                        // and 65535.
                        int num18 = (ushort) ((buffer4[index++] << 8) + buffer4[index++]);
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round((double) (((double) num18) / 1000.0), 2).ToString());
                        int num19 = (ushort) ((buffer4[index++] << 8) + buffer4[index++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round((double) (((double) num19) / 1000.0), 2).ToString());
                        int num20 = (ushort) ((buffer4[index++] << 8) + buffer4[index++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round((double) (((double) num20) / 1000.0), 2).ToString());
                        byte num21 = buffer4[index++];
                        // The delay is passed as text, like the thresholds, so the form receives
                        // strings for all four values.
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((num21 * 100).ToString());
                        return;
                    }
                    break;

                // Acknowledgement at position 2. The decimal label 210 is the same code as 0xD2.
                case 210:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                        return;
                    }
                    break;

                // Read reply for FormCfg1[1], with the same nine-byte layout and scaling as 0xD1.
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        byte[] buffer5 = _rpack.Bytes;
                        int num22 = 0;
                        BMSInstance.FormCfg1[1].IsEnable = buffer5[num22++] != 0;
                        int num23 = (ushort) ((buffer5[num22++] << 8) + buffer5[num22++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round((double) (((double) num23) / 1000.0), 2).ToString());
                        int num24 = (ushort) ((buffer5[num22++] << 8) + buffer5[num22++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round((double) (((double) num24) / 1000.0), 2).ToString());
                        int num25 = (ushort) ((buffer5[num22++] << 8) + buffer5[num22++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round((double) (((double) num25) / 1000.0), 2).ToString());
                        byte num26 = buffer5[num22++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((num26 * 100).ToString());
                        return;
                    }
                    break;

                // Acknowledgement at position 4. This position is paired with the 0xD5 read, not
                // the next code in sequence.
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                        return;
                    }
                    break;

                // Read reply for FormCfg1[2] at position 4, with the same layout and scaling as
                // 0xD1.
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        byte[] buffer6 = _rpack.Bytes;
                        int num27 = 0;
                        BMSInstance.FormCfg1[2].IsEnable = buffer6[num27++] != 0;
                        int num28 = (ushort) ((buffer6[num27++] << 8) + buffer6[num27++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round((double) (((double) num28) / 1000.0), 2).ToString());
                        int num29 = (ushort) ((buffer6[num27++] << 8) + buffer6[num27++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round((double) (((double) num29) / 1000.0), 2).ToString());
                        int num30 = (ushort) ((buffer6[num27++] << 8) + buffer6[num27++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round((double) (((double) num30) / 1000.0), 2).ToString());
                        byte num31 = buffer6[num27++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((num31 * 100).ToString());
                        return;
                    }
                    break;

                // Acknowledgement at position 3, paired with the 0xD7 read below.
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                        return;
                    }
                    break;

                // Read reply for FormCfg1[3] at position 3, with the same layout and scaling as
                // 0xD1. The positions shown for 0xD5 and 0xD7 are swapped relative to their code
                // order.
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        byte[] buffer7 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[3].IsEnable = buffer7[index++] != 0;
                        int num33 = (ushort) ((buffer7[index++] << 8) + buffer7[index++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round((double) (((double) num33) / 1000.0), 2).ToString());
                        int num34 = (ushort) ((buffer7[index++] << 8) + buffer7[index++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round((double) (((double) num34) / 1000.0), 2).ToString());
                        int num35 = (ushort) ((buffer7[index++] << 8) + buffer7[index++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round((double) (((double) num35) / 1000.0), 2).ToString());
                        byte num36 = buffer7[index++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((num36 * 100).ToString());
                        return;
                    }
                    break;

                // Acknowledgement at position 5, paired with the 0xD9 read.
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                        return;
                    }
                    break;

                // Read reply for BmsCfgs[0]: an enable byte, then two unsigned 16-bit values
                // passed to SetValue without scaling, then a byte multiplied by 100. Unlike the
                // FormCfg1 reads, these are numbers, not strings.
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                        byte[] buffer8 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = buffer8[index++] != 0;
                        int num38 = (ushort) ((buffer8[index++] << 8) + buffer8[index++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(num38);
                        int num39 = (ushort) ((buffer8[index++] << 8) + buffer8[index++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(num39);
                        byte num40 = buffer8[index++];
                        // Example: a byte of 30 becomes 3000.
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(num40 * 100);
                        return;
                    }
                    break;

                // Acknowledgement at position 6, paired with the 0xDB read.
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                        return;
                    }
                    break;

                // Read reply for BmsCfgs[2]: the enable byte is followed by two 16-bit values read
                // as signed and stored as their magnitude. Example: 0xFC18 (-1000) is stored as
                // 1000. The last byte is multiplied by 100, as in 0xD9.
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        byte[] buffer9 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = buffer9[index++] != 0;
                        int num42 = (short) ((buffer9[index++] << 8) + buffer9[index++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(num42));
                        int num43 = (short) ((buffer9[index++] << 8) + buffer9[index++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(num43));
                        byte num44 = buffer9[index++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(num44 * 100);
                        return;
                    }
                    break;

                // Acknowledgement at position 9. The decimal label 220 is the same code as 0xDC.
                case 220:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                        return;
                    }
                    break;

                // Read reply for two temperature forms: the enable byte applies to both
                // FormCfg2[0] and FormCfg2[2], followed by six unsigned 16-bit values. Each value
                // is divided by 10, rounded, reduced by 273 and passed as text. Example: 0x0BA4
                // (2980) gives 25.
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                        byte[] buffer10 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[0].IsEnable = buffer10[index++] != 0;
                        int num46 = (ushort) ((buffer10[index++] << 8) + buffer10[index++]);
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((double) (((double) num46) / 10.0), 2) - 273.0).ToString());
                        int num47 = (ushort) ((buffer10[index++] << 8) + buffer10[index++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((double) (((double) num47) / 10.0), 2) - 273.0).ToString());
                        int num48 = (ushort) ((buffer10[index++] << 8) + buffer10[index++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((double) (((double) num48) / 10.0), 2) - 273.0).ToString());
                        // FormCfg2[2] has no enable byte of its own and copies the enable state of
                        // FormCfg2[0]. The next three values belong to it.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        int num49 = (ushort) ((buffer10[index++] << 8) + buffer10[index++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((double) (((double) num49) / 10.0), 2) - 273.0).ToString());
                        int num50 = (ushort) ((buffer10[index++] << 8) + buffer10[index++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((double) (((double) num50) / 10.0), 2) - 273.0).ToString());
                        int num51 = (ushort) ((buffer10[index++] << 8) + buffer10[index++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((double) (((double) num51) / 10.0), 2) - 273.0).ToString());
                        return;
                    }
                    break;

                // Acknowledgement at position 10, paired with the 0xDF read.
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                        return;
                    }
                    break;

                // Read reply with the same layout as 0xDD, this time for FormCfg2[1] and
                // FormCfg2[3].
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        byte[] buffer11 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[1].IsEnable = buffer11[index++] != 0;
                        int num53 = (ushort) ((buffer11[index++] << 8) + buffer11[index++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((double) (((double) num53) / 10.0), 2) - 273.0).ToString());
                        int num54 = (ushort) ((buffer11[index++] << 8) + buffer11[index++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((double) (((double) num54) / 10.0), 2) - 273.0).ToString());
                        int num55 = (ushort) ((buffer11[index++] << 8) + buffer11[index++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((double) (((double) num55) / 10.0), 2) - 273.0).ToString());
                        // FormCfg2[3] shares the enable byte read for FormCfg2[1].
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        int num56 = (ushort) ((buffer11[index++] << 8) + buffer11[index++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((double) (((double) num56) / 10.0), 2) - 273.0).ToString());
                        int num57 = (ushort) ((buffer11[index++] << 8) + buffer11[index++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((double) (((double) num57) / 10.0), 2) - 273.0).ToString());
                        int num58 = (ushort) ((buffer11[index++] << 8) + buffer11[index++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((double) (((double) num58) / 10.0), 2) - 273.0).ToString());
                        return;
                    }
                    break;

                // Acknowledgement at position 7, paired with the 0xE3 read.
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                        return;
                    }
                    break;

                // Read reply for two more BmsCfgs[2] entries. It has no enable byte: a signed
                // 16-bit value is stored as its magnitude in Configs[3], then one byte multiplied
                // by 25 (0x19) goes into Configs[4].
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        byte[] buffer12 = _rpack.Bytes;
                        int index = 0;
                        int num60 = (short) ((buffer12[index++] << 8) + buffer12[index++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(num60));
                        byte num61 = buffer12[index++];
                        // Example: a byte of 4 becomes 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(num61 * 0x19);
                        return;
                    }
                    break;

                // Acknowledgement at position 11, paired with the 0xE5 read.
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                        return;
                    }
                    break;

                // Read reply holding a single byte: the first payload byte multiplied by 25 goes
                // into BmsCfgs[2].Configs[5]. num62 is never advanced, so any further bytes are
                // ignored.
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        byte[] buffer13 = _rpack.Bytes;
                        int num62 = 0;
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(buffer13[num62] * 0x19);
                        return;
                    }
                    break;

                // Acknowledgement at position 13. It is paired with the 0xA0 read, whose code is
                // lower.
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                        return;
                    }
                    break;

                // Read reply for BmsCfgs[3] entries 2 and 3: the first unsigned 16-bit value is
                // divided by 1000 as a double, and the second is stored raw. There is no enable
                // byte.
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        byte[] buffer14 = _rpack.Bytes;
                        int num63 = 0;
                        int num64 = (ushort) ((buffer14[num63++] << 8) + buffer14[num63++]);
                        // Example: 0x0C80 (3200) becomes 3.2.
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(((double) num64) / 1000.0);
                        int num65 = (ushort) ((buffer14[num63++] << 8) + buffer14[num63++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(num65);
                        return;
                    }
                    break;

                // Acknowledgement at position 12, paired with the 0xB6 read.
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                        return;
                    }
                    break;

                // Read reply for BmsCfgs[3] entries 0 and 1, decoded like 0xA0: the first value is
                // divided by 1000 and the second is stored raw.
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        byte[] buffer15 = _rpack.Bytes;
                        int num66 = 0;
                        int num67 = (ushort) ((buffer15[num66++] << 8) + buffer15[num66++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double) (((double) num67) / 1000.0));
                        int num68 = (ushort) ((buffer15[num66++] << 8) + buffer15[num66++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(num68);
                        return;
                    }
                    break;

                // Acknowledgement at position 8, paired with the 0xAF read.
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                        return;
                    }
                    break;

                // Read reply for BmsCfgs[1]: a 16-bit value divided by 1000, a raw 16-bit value,
                // then a single byte stored without scaling, unlike the bytes multiplied by 100 or
                // 25 in the other reads.
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                        byte[] buffer16 = _rpack.Bytes;
                        int num69 = 0;
                        int num70 = (ushort) ((buffer16[num69++] << 8) + buffer16[num69++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double) (((double) num70) / 1000.0));
                        int num71 = (ushort) ((buffer16[num69++] << 8) + buffer16[num69++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(num71);
                        int num72 = buffer16[num69++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(num72);
                        return;
                    }
                    break;

                // Acknowledgement at position 14, paired with the 0xE1 read.
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                        return;
                    }
                    break;

                // Read reply for FormCfg2[4] alone: an enable byte and three temperatures
                // converted as in 0xDD, with no second form sharing the enable.
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        byte[] buffer17 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[4].IsEnable = buffer17[index++] != 0;
                        int num74 = (ushort) ((buffer17[index++] << 8) + buffer17[index++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((double) (((double) num74) / 10.0), 2) - 273.0).ToString());
                        int num75 = (ushort) ((buffer17[index++] << 8) + buffer17[index++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((double) (((double) num75) / 10.0), 2) - 273.0).ToString());
                        int num76 = (ushort) ((buffer17[index++] << 8) + buffer17[index++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((double) (((double) num76) / 10.0), 2) - 273.0).ToString());
                        return;
                    }
                    break;

                // Final acknowledgement; the decimal label 230 is 0xE6. ShowExecuting is cleared
                // at once, and ReadStatu is emptied instead of showing a position, which ends the
                // progress text.
                case 230:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Clearing ShowExecuting here, outside the error task, ends the busy
                        // indication whether or not the write succeeded.
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                        return;
                    }
                    break;

                // Final read reply: as in 0xE6, the busy flag and progress text are cleared. The
                // payload is then decoded for FormCfg2[6] followed by FormCfg2[5].
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            // ShowExecuting was already cleared above, so this error task only
                            // flashes ShowErr for 2000 ms.
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                        byte[] buffer18 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[6].IsEnable = buffer18[index++] != 0;
                        int num78 = (ushort) ((buffer18[index++] << 8) + buffer18[index++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((double) (((double) num78) / 10.0), 2) - 273.0).ToString());
                        int num79 = (ushort) ((buffer18[index++] << 8) + buffer18[index++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((double) (((double) num79) / 10.0), 2) - 273.0).ToString());
                        int num80 = (ushort) ((buffer18[index++] << 8) + buffer18[index++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((double) (((double) num80) / 10.0), 2) - 273.0).ToString());
                        // FormCfg2[5] takes the enable state of FormCfg2[6], which is the form
                        // decoded first, the reverse of the order in 0xDD and 0xDF.
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        int num81 = (ushort) ((buffer18[index++] << 8) + buffer18[index++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((double) (((double) num81) / 10.0), 2) - 273.0).ToString());
                        int num82 = (ushort) ((buffer18[index++] << 8) + buffer18[index++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((double) (((double) num82) / 10.0), 2) - 273.0).ToString());
                        int num83 = (ushort) ((buffer18[index++] << 8) + buffer18[index++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((double) (((double) num83) / 10.0), 2) - 273.0).ToString());
                        return;
                    }
                    break;

                // Reply for SystemCfgs[5]: three unsigned 16-bit values, each multiplied by 10,
                // are assigned to SetValue. It does not check num, and ShowSuccess is always
                // flashed for 1000 ms.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer19 = _rpack.Bytes;
                        int index = 0;
                        int num84 = (ushort) ((buffer19[index++] << 8) + buffer19[index++]);
                        // Example: 0x01F4 (500) is stored as 5000.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = num84 * 10;
                        int num85 = (ushort) ((buffer19[index++] << 8) + buffer19[index++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = num85 * 10;
                        int num86 = (ushort) ((buffer19[index++] << 8) + buffer19[index++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = num86 * 10;
                        Task.Factory.StartNew(delegate {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(0x3e8);
                            BMSInstance.ShowSuccess = false;
                        });
                        return;
                    }
                    break;

                // Reply holding one unsigned 16-bit value for SystemCfgs[3].Configs[0], stored
                // unscaled, followed by the 1000 ms success flash.
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer20 = _rpack.Bytes;
                        int index = 0;
                        int num87 = (ushort) ((buffer20[index++] << 8) + buffer20[index++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = num87;
                        Task.Factory.StartNew(delegate {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(0x3e8);
                            BMSInstance.ShowSuccess = false;
                        });
                        return;
                    }
                    break;

                // Protocol setting reply. It is accepted only when the payload is exactly 3 bytes,
                // which are stored in order as CanProtocol, RS485Protocol and Mode.
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer21 = _rpack.Bytes;
                        int index = 0;
                        if (buffer21.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = buffer21[index++];
                            BMSInstance.ProtocolSetting.RS485Protocol = buffer21[index++];
                            BMSInstance.ProtocolSetting.Mode = buffer21[index++];
                        }
                        else
                        {
                            // Any other payload length sets all three to -1. The exchange is still
                            // marked finished.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                        return;
                    }
                    break;

                // Protocol list reply: a count byte followed by that many CAN protocol serials,
                // then a second count byte and that many RS485 serials. Each serial becomes a
                // ProtocolItem.
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer22 = _rpack.Bytes;
                        int index = 0;
                        byte num89 = buffer22[index++];
                        BMSInstance.CANProtocolNumber = num89;
                        // Items are appended to the existing lists, which are not cleared in this
                        // branch, so a repeated reply adds a second copy of each serial.
                        for (int i = 0; i < num89; i++)
                        {
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(buffer22[index++]));
                        }
                        byte num90 = buffer22[index++];
                        BMSInstance.RS485ProtocolNumber = num90;
                        for (int i = 0; i < num90; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(buffer22[index++]));
                        }
                        return;
                    }
                    break;

                // Protocol name reply. PACKCOMMAND[1] selects the list (0 for CAN, 1 for RS485),
                // PACKCOMMAND[2] is the number of names requested, and the requested serials
                // follow from PACKCOMMAND[3]. Names are filled only when the payload's count byte
                // equals the requested count. Otherwise nothing changes, although the exchange is
                // still marked finished.
                case 0x61:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer23 = _rpack.Bytes;
                        int num91 = 0;
                        string str10 = string.Empty;
                        // num91 is a cursor that starts after the count byte. Each name search
                        // begins where the previous name ended, so names are expected in the same
                        // order as the requested serials.
                        byte num92 = buffer23[num91++];
                        byte[] serials = _rpack.PACKCOMMAND.Skip<byte>(3).ToArray<byte>();
                        if ((_rpack.PACKCOMMAND[1] == 0) && (num92 == _rpack.PACKCOMMAND[2]))
                        {
                            for (int k = 0; k < num92; k++)
                            {
                                // First throws if a requested serial is not in the list built by
                                // the 0x60 reply. This branch has no try/catch, so the exception
                                // leaves AnalyseData.
                                ProtocolItem item = BMSInstance.CANProtocolList.First<ProtocolItem>(n => n.ProtocolSerial == serials[k]);
                                int index2 = BMSInstance.CANProtocolList.IndexOf(item);
                                // Finds the serial byte from the cursor onward. The name runs from
                                // the byte after it to the next 0 byte, or to the end of the
                                // payload. Example: payload 02 05 41 42 00 07 43 with serials 5
                                // and 7 gives "AB" (bytes 2 to 3), moves the cursor to 4, and then
                                // gives "C".
                                int start = Array.IndexOf<byte>(buffer23, serials[k], num91);
                                // If the serial is not found, the name is set to null and the
                                // cursor stays where it is, so the next serial is searched from
                                // the same place.
                                if (start == -1)
                                {
                                    BMSInstance.CANProtocolList[index2].ProtocolName = null;
                                    continue;
                                }
                                num91 = start;
                                int length = Array.IndexOf<byte>(buffer23, 0, num91 + 1);
                                if (length == -1)
                                {
                                    length = buffer23.Length;
                                }
                                num91 = length;
                                byte[] protocolName = buffer23.Skip<byte>(start + 1).Take<byte>(length - start - 1).ToArray<byte>();
                                // Picks the text encoding from the first byte: a hex string
                                // starting with "E" means a byte from 0xE0 to 0xEF, which is
                                // decoded as UTF-8. Anything else, including an empty name, is
                                // decoded as GB2312.
                                if (BitConverter.ToString(protocolName).Replace("-", "").StartsWith("E"))
                                {
                                    str10 = Encoding.UTF8.GetString(protocolName);
                                }
                                else
                                {
                                    str10 = Encoding.GetEncoding("GB2312").GetString(protocolName);
                                }
                                BMSInstance.CANProtocolList[index2].ProtocolName = str10;
                            }
                        }
                        else if ((_rpack.PACKCOMMAND[1] == 1) && (num92 == _rpack.PACKCOMMAND[2]))
                        {
                            // The RS485 path is identical to the CAN path above, except that it
                            // looks up and updates RS485ProtocolList.
                            for (int k = 0; k < num92; k++)
                            {
                                ProtocolItem item = BMSInstance.RS485ProtocolList.First<ProtocolItem>(n => n.ProtocolSerial == serials[k]);
                                int index2 = BMSInstance.RS485ProtocolList.IndexOf(item);
                                int start = Array.IndexOf<byte>(buffer23, serials[k], num91);
                                if (start == -1)
                                {
                                    BMSInstance.RS485ProtocolList[index2].ProtocolName = null;
                                    continue;
                                }
                                num91 = start;
                                int length = Array.IndexOf<byte>(buffer23, 0, num91 + 1);
                                if (length == -1)
                                {
                                    length = buffer23.Length;
                                }
                                num91 = length;
                                byte[] protocolName = buffer23.Skip<byte>(start + 1).Take<byte>(length - start - 1).ToArray<byte>();
                                if (BitConverter.ToString(protocolName).Replace("-", "").StartsWith("E"))
                                {
                                    str10 = Encoding.UTF8.GetString(protocolName);
                                }
                                else
                                {
                                    str10 = Encoding.GetEncoding("GB2312").GetString(protocolName);
                                }
                                BMSInstance.RS485ProtocolList[index2].ProtocolName = str10;
                            }
                        }
                        return;
                    }
                    break;

                // Current protocol reply. With exactly 2 bytes, each serial is converted to its
                // position in the matching list, and that position is stored as the selection. A
                // serial missing from a list leaves that selection at its previous value.
                case 0x62:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer24 = _rpack.Bytes;
                        int index = 0;
                        if (buffer24.Length == 2)
                        {
                            byte num96 = buffer24[index++];
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count<ProtocolItem>(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == num96)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }
                            byte num97 = buffer24[index++];
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count<ProtocolItem>(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == num97)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }
                            // Mode is set to -2 in both outcomes, whereas the 0xEB reply stores a
                            // real mode byte or -1.
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                        else
                        {
                            // A payload that is not 2 bytes clears both selections to -1.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                        return;
                    }
                    break;

                // Reply for SystemCfgs[8]: the first byte is read only to move past it. Five
                // unsigned 16-bit values then go into Configs[0] to [4] without scaling.
                case 0x7B:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] buffer25 = _rpack.Bytes;
                        int index = 0;
                        byte num98 = buffer25[index++];
                        int num99 = (ushort) ((buffer25[index++] << 8) + buffer25[index++]);
                        BMSInstance.SystemCfgs[8].Configs[0].SetValue = num99;
                        int num100 = (ushort) ((buffer25[index++] << 8) + buffer25[index++]);
                        BMSInstance.SystemCfgs[8].Configs[1].SetValue = num100;
                        int num101 = (ushort) ((buffer25[index++] << 8) + buffer25[index++]);
                        BMSInstance.SystemCfgs[8].Configs[2].SetValue = num101;
                        int num102 = (ushort) ((buffer25[index++] << 8) + buffer25[index++]);
                        BMSInstance.SystemCfgs[8].Configs[3].SetValue = num102;
                        int num103 = (ushort) ((buffer25[index++] << 8) + buffer25[index++]);
                        BMSInstance.SystemCfgs[8].Configs[4].SetValue = num103;
                        return;
                    }
                    break;

                // Any other command code with a payload is treated as a plain acknowledgement.
                default:
                    if (_rpack.Bytes != null)
                    {
                        // A nonzero num flashes ShowErr for 2000 ms and breaks before the exchange
                        // is marked finished. Only a zero num signals TaskManager and flashes
                        // ShowSuccess for 1000 ms.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(delegate {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(0x7d0);
                                BMSInstance.ShowErr = false;
                            });
                            break;
                        }
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        Task.Factory.StartNew(delegate {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(0x3e8);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
            }
        }
    }
}
