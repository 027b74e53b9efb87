/*
 * Turns each decoded reply into updates of shared BMSInstance state, choosing a branch by the
 * reply's command byte. Live readings from 0x42 and 0x44 fill the selected pack's MonitoringData
 * entry, and 0x44 may also append a history row and write it to the database. 0x44 applies
 * per-cell and per-sensor alarms only when the lists built by 0x42 have matching lengths.
 * Parameter replies fill configuration entries and advance a progress text counted out of 15.
 * Accepted replies reset TaskManager.communication to 0 and set Analysed, while failed ones log,
 * set IsRun to Fail and increment errIndex.
 */
using RalvaTix.Abstract;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Common;
using GalaSoft.MvvmLight.Messaging;
using System.Threading;
using GalaSoft.MvvmLight.Threading;
using System.Windows;
using RalvaTix.Model.Monitoring;
using RalvaTix.Interface;
using RalvaTix.Model.Setting;
using RalvaTix.Model;
using Panuon.UI.Silver;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_DC_V1FFFF : RS232Protocal
    {
        /// <summary>
        /// Every case reads Bytes only after a null check. A null payload leaves state untouched
        /// and, except for 0xA1, does nothing at all. Observable collections bound to the view are
        /// changed inside DispatcherHelper.CheckBeginInvokeOnUI, which runs the action directly on
        /// the UI thread or queues it there otherwise, so those changes may land after this method
        /// has returned. Scalar properties are set on the calling thread right away.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // The command byte selects the handler. A value with no case falls to default, which
            // only reports success or failure through num.
            switch (_rpack.cmd)
            {
                case 0x90:
                    #region 总数量
                    if (_rpack.Bytes != null)
                    {
                        // Bytes[0] is the pack count handed to InitPACKS. Only null is checked, so
                        // the payload must hold at least one byte.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Accepted replies write this same pair throughout the method. The 0x42
                        // and 0x44 failure paths skip it and increment errIndex instead.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    #endregion
                    break;
                // 0x42 carries the live analog values of one pack, and they are stored in the
                // selected pack's MonitoringData entry.
                case 0x42:
                    #region 模拟量
                    if (_rpack.Bytes != null)
                    {
                        // Parses the payload into per-pack analog values. The second argument is
                        // true when the first byte of PACKCOMMAND is 0xFF, and the reply's address
                        // and InfoLen are passed along.
                        PACKAnalog analogData = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xff, _rpack.adr, _rpack.InfoLen);
                        // Only the first parsed pack is used, and every access below goes through
                        // this fixed index 0.
                        int index = 0;
                        // If parsing yielded no first pack, the else branch logs a length error
                        // and counts a failure instead of touching MonitoringData.
                        if (analogData != null && analogData.packs != null && analogData.packs.Length > index && analogData.packs[index] != null)
                        {
                            // CurrentAdr is set before the voltage plausibility check, so a reply
                            // rejected below still records its address.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            #region 电压、电流、SOC
                            // Plausibility check: the sum of cell voltages must lie within 80% to
                            // 120% of the reported pack voltage. For a pack voltage of 52000 the
                            // window is 41600 to 62400, so cells summing to 51900 pass and a sum
                            // of 30000 is rejected.
                            double sum = 0;
                            foreach (var v in analogData.packs[index].SingleBatteryVoltages)
                            {
                                sum += v;
                            }
                            if (sum < analogData.packs[index].PackAllVoltage * 0.8 || sum > analogData.packs[index].PackAllVoltage * 1.2)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                // On rejection nothing from this reply is stored, so the selected
                                // pack keeps its previous readings. The return also skips the
                                // handshake pair.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }
                            // SelectPack is 1-based, hence the -1 in every MonitoringData index.
                            // Voltage is divided by 1000 and current by 100: a raw voltage of
                            // 52340 becomes 52.34 and a raw current of -1250 becomes -12.5. The
                            // 0x44 branch later uses the sign of SelectCurrent to set the charge
                            // and discharge flags.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analogData.packs[index].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analogData.packs[index].PackCurrent / 100.0;
                            // SOH, SOC, cycle count and both capacities are copied without
                            // scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analogData.packs[index].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analogData.packs[index].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analogData.packs[index].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analogData.packs[index].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analogData.packs[index].PackFullyCapacity;
                            #endregion
                            #region 单体
                            // With no cells the list is left as it is. The guard also keeps the
                            // Max and Min calls below away from a possibly empty voltage array.
                            if (analogData.packs[index].BatteryNum > 0)
                            {
                                // The cell list is an ObservableCollection shown by the view, so
                                // it is rebuilt on the UI thread. The lambda reads analogData when
                                // it runs, not at this point.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // When a list already exists, each cell's Alarm and IsBalanced
                                    // (set by the 0x44 branch) are saved by position before the
                                    // list is cleared. This keeps the last alarm state from being
                                    // wiped by each analog reply's rebuild.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        ObservableCollection<Boolean> isbalances = new ObservableCollection<Boolean>();
                                        foreach (var b in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            alarms.Add(b.Alarm);
                                            isbalances.Add(b.IsBalanced);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // Reads SingleBatteryVoltages[i] for every i below
                                        // BatteryNum, so the parsed array must hold at least
                                        // BatteryNum values.
                                        for (var i = 0; i < analogData.packs[index].BatteryNum; i++)
                                        {
                                            // Cells are numbered from 1, and saved states are
                                            // matched by position. If the old list had 16 cells
                                            // and the new reply has 17, cells 1 to 16 keep their
                                            // alarm and balance state and cell 17 starts at Nomal
                                            // and false. With 15 cells, the 16th saved state is
                                            // dropped.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analogData.packs[index].SingleBatteryVoltages[i], i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.Nomal, i < isbalances.Count() ? isbalances[i] : false));
                                        }
                                    }
                                    else
                                    {
                                        // This is the first fill, so there is no earlier alarm or
                                        // balance state to carry over.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (var i = 0; i < analogData.packs[index].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analogData.packs[index].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });
                                // These statistics come straight from the parsed array on the
                                // calling thread, so they are current even before the queued list
                                // rebuild has run.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analogData.packs[index].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analogData.packs[index].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first match, so ties report the lowest
                                // cell, and +1 makes the index 1-based. For voltages 3300, 3350
                                // and 3290, the maximum 3350 is cell 2, the minimum 3290 is cell 3
                                // and the difference is 60.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analogData.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analogData.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            #endregion
                            #region 温度
                            // The last two readings are the MOS and ambient sensors, and all
                            // earlier ones are numbered cell sensors. With TemperatureNum 6,
                            // entries 0 to 3 become TemperatureHeader plus 1 to 4, entry 4 the MOS
                            // entry and entry 5 the ENV entry. With 1 reading only the ENV entry
                            // is made; with 2, the MOS and ENV entries.
                            if (analogData.packs[index].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // As with the cells, alarms from the last 0x44 reply are saved
                                    // by position and reapplied after the rebuild. Sensors beyond
                                    // the saved count get Nomal.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var t in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            alarms.Add(t.Alarm);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();

                                        for (var i = 0; i < analogData.packs[index].TemperatureNum; i++)
                                        {
                                            if (i < analogData.packs[index].TemperatureNum - 2)
                                            {
                                                // Raw values are offset by 2730, scaled by 0.1 and
                                                // rounded to one decimal: 2980 gives 25.0 and 2630
                                                // gives -10.0. Each rebuild reads the label text
                                                // from ResourceManager, so labels follow the current
                                                // resources.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((analogData.packs[index].Temperatures[i] - 2730) * 0.10, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.Nomal));
                                            }
                                            else if (i == analogData.packs[index].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analogData.packs[index].Temperatures[i] - 2730) * 0.10, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.Nomal));
                                            }
                                            else if (i == analogData.packs[index].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analogData.packs[index].Temperatures[i] - 2730) * 0.10, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.Nomal));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // First fill of the temperature list, with no saved alarms
                                        // to carry over. Naming and conversion match the branch
                                        // above.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (var i = 0; i < analogData.packs[index].TemperatureNum; i++)
                                        {
                                            if (i < analogData.packs[index].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((analogData.packs[index].Temperatures[i] - 2730) * 0.10, 1)));
                                            }
                                            else if (i == analogData.packs[index].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analogData.packs[index].Temperatures[i] - 2730) * 0.10, 1)));
                                            }
                                            else if (i == analogData.packs[index].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analogData.packs[index].Temperatures[i] - 2730) * 0.10, 1)));
                                            }
                                        }
                                    }
                                });
                            }
                            #endregion
                            // Publishes the selected pack's entry as the current data only after
                            // every field above has been set. The queued list rebuilds may still
                            // be pending at this point.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // Reached when the parsed result has no first pack. Like the voltage
                            // check, it stores nothing and skips the handshake pair.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    #endregion
                    break;
                // 0x44 carries alarm, balance and status bits for the selected pack.
                case 0x44:
                    #region 报警信息
                    if (_rpack.Bytes != null)
                    {
                        // Any exception while applying the alarm reply, such as an index past the
                        // end of a parsed array, lands in the catch below, which logs it and
                        // counts a failure.
                        try
                        {
                            // Unlike the 0x42 parse, the second constructor argument is false
                            // here.
                            PACKAlarms packAlarm = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);
                            var index = 0;
                            // packs must be non-null and non-empty for this check itself to run.
                            // Otherwise the indexing throws and the catch handles it.
                            if (packAlarm == null || packAlarm.packs[index] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析44命令失败,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }
                            BMSInstance.CurrentAdr = _rpack.adr;
                            #region 总电压报警
                            BMSInstance.VAlarm = packAlarm.packs[index].PACKAllVoltage;
                            #endregion
                            #region 均衡
                            // BalancedStatus2Array turns the two equalisation bytes into one flag
                            // per cell. The loop below indexes it by cell, so it must be at least
                            // as long as SingleBatteryAlarms, or the catch takes over.
                            bool[] arrayIsbalanced = BalancedStatus2Array(new byte[] { packAlarm.packs[index].EqualisationStates1, packAlarm.packs[index].EqualisationStates2 });
                            // Alarms and balance flags are applied only when the cell list built
                            // by 0x42 has exactly as many entries as this reply reports. On a
                            // mismatch, or before any 0x42 reply has filled the list, they are
                            // skipped for this round. The count read here reflects the list as the
                            // UI thread has updated it so far.
                            if (packAlarm.packs[index].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packAlarm.packs[index].SingleBatteryAlarms.Length)
                            {
                                for (var i = 0; i < packAlarm.packs[index].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packAlarm.packs[index].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = arrayIsbalanced[i];
                                }
                            }
                            #endregion
                            #region 温度报警
                            // The same length rule applies to temperature sensors, counting the
                            // MOS and ambient entries that 0x42 appends.
                            if (packAlarm.packs[index].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packAlarm.packs[index].TemperatureAlarms.Length)
                            {
                                for (var i = 0; i < packAlarm.packs[index].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = packAlarm.packs[index].TemperatureAlarms[i];
                                }
                            }
                            #endregion
                            #region 状态
                            // Each flag is one bit of a status byte. Bit 0x80 of ProtectStates2
                            // sets FullyCharge. In InstructionsStates, 0x02 drives the charge MOS
                            // state, 0x04 the discharge MOS state, 0x80 Heater, 0x20 ACin and 0x01
                            // Limit.
                            BMSInstance.PackStates.FullyCharge = (packAlarm.packs[index].ProtectStates2 & 0x80) == 0x80;
                            BMSInstance.PackStates.UpdateChargeMOSState((packAlarm.packs[index].InstructionsStates & 0x02) == 0x02);
                            BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarm.packs[index].InstructionsStates & 0x04) == 0x04);
                            BMSInstance.PackStates.Heater = (packAlarm.packs[index].InstructionsStates & 0x80) == 0x80;
                            BMSInstance.PackStates.ACin = (packAlarm.packs[index].InstructionsStates & 0x20) == 0x20;
                            BMSInstance.PackStates.Limit = (packAlarm.packs[index].InstructionsStates & 0x01) == 0x01;
                            // These two flags come from the current stored by the last accepted
                            // 0x42 reply, not from this payload. A current of exactly 0 clears
                            // both.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                            // The LED-alarm and limit enables are inverted, so a set bit means
                            // disabled, while the beep enable follows its bit directly.
                            // ControlStates 0x21 therefore gives LED alarm off, limit on and beep
                            // on.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable((packAlarm.packs[index].ControlStates & 0x20) != 0x20);
                            BMSInstance.PackStates.UpdateLimitEnable((packAlarm.packs[index].ControlStates & 0x10) != 0x10);
                            BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarm.packs[index].ControlStates & 0x01) == 0x01);
                            #endregion
                            #region 设备保护报警
                            // Fault, protection and warning texts are stored per pack and copied
                            // to the Current properties for the selected pack. GetProtectStr takes
                            // the instruction byte as its third argument, the same order the 0xA1
                            // branch uses.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarm.packs[index].ErrStates);
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarm.packs[index].ProtectStates1, packAlarm.packs[index].ProtectStates2, packAlarm.packs[index].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarm.packs[index].AlarmStates1, packAlarm.packs[index].AlarmStates2);
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                            #endregion
                            #region 写入数据库
                            // A history row is made only when parallel monitoring is enabled.
                            // While polling several packs, a row is added only when SelectPack
                            // differs from the pack field (the last pack recorded), so repeated
                            // replies from one pack add a single row until the selection moves.
                            // With one pack, or without polling, every reply that passes the next
                            // check adds a row.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                {
                                    // The reply must come from the selected pack, judged by the
                                    // first PACKCOMMAND byte.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        // Remembering the pack here is what blocks a second row
                                        // for it during multi-pack polling.
                                        pack = BMSInstance.SelectPack;
                                        TaskManager t = SimpleIoc.Default.GetInstance<TaskManager>();
                                        // The GenColumn message is sent once per TaskManager,
                                        // guarded by GenedColumn, before the first row is built.
                                        if (!t.GenedColumn)
                                        {
                                            Messenger.Default.Send<object>(new object(), "GenColumn");
                                            t.GenedColumn = true;
                                        }
                                        SinglePackData singlePackData = new SinglePackData();
                                        singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                        // Row numbers continue from the count of SinglePackDatas,
                                        // so the first row is 1.
                                        singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                        singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                        singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                        // The timestamp is local time in the current culture's
                                        // default format, unlike the fixed yyyyMMddHHmmss pattern
                                        // used for the table name.
                                        singlePackData.DataTime = DateTime.Now.ToString();
                                        singlePackData.PackNo = BMSInstance.SelectPack;
                                        singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                        singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                        singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                        singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                        singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                        singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                        // Cell voltages and temperatures are copied from the
                                        // observable lists as they stand now. Their counts
                                        // therefore follow the lists built by 0x42 rather than
                                        // this reply.
                                        foreach (var sb in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            singlePackData.SingleBMSVoltages.Add(sb.Voltage);
                                        }
                                        foreach (var t1 in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            singlePackData.Temperatures.Add(t1.Temperature);
                                        }
                                        // Database writes are separate from the in-memory history:
                                        // the row is still added to SinglePackDatas below when
                                        // Write2DBEnable is off.
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            // The table is created once, named after the current
                                            // local time as yyyyMMddHHmmss. Its columns are sized
                                            // from this first row's voltage and temperature
                                            // counts, and later rows go into the same table while
                                            // CreatedTable stays true.
                                            if (!t.CreatedTable)
                                            {
                                                t.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                t.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                                t.CreatedTable = true;
                                            }
                                            t.InsertData(singlePackData);
                                        }
                                        // The row joins the bound collection on the UI thread,
                                        // followed by a ScrollLast message.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            BMSInstance.SinglePackDatas.Add(singlePackData);
                                            Messenger.Default.Send<object>(new object(), "ScrollLast");
                                        });
                                    }
                                }
                            }
                            #endregion
                            // Reached only when every step above ran without throwing.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        catch (Exception ex)
                        {
                            // ex.ToString() puts the stack trace in the log. As with the other
                            // failures, the handshake pair is not set.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    #endregion
                    break;
                // 0xC1 returns the software version as text.
                case 0xC1:
                    #region 软件版本
                    // The version reply must be exactly 20 bytes. Any other length is ignored,
                    // including the handshake pair.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Decodes all 20 bytes as ASCII and removes NUL padding and every space,
                        // including spaces inside the text.
                        string sswver = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)??"").Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = sswver;
                        BMSInstance.CurrentAdr = _rpack.adr;
                    }
                    #endregion
                    break;
                // 0xC2 returns production text that is split between BMSInfo and PACKInfo.
                case 0xC2:
                    #region 生产信息
                    // Production info needs exactly 40 bytes. The split below uses half of InfoLen
                    // as the character count.
                    if ( _rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        BMSInstance.CurrentAdr = _rpack.adr;
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The first 20 characters go to BMSInfo and the rest to PACKInfo; InfoLen
                        // 80 gives len 40, so 20 BMS characters and 20 pack characters. len must
                        // lie between 20 and 40. Below 20, packinfolength is negative and sizing
                        // the array throws; above 40, Substring runs past the 40 decoded
                        // characters.
                        int len = _rpack.InfoLen / 2;
                        byte[] bmsinfos = new byte[20];
                        bool ispackinfo = false;
                        int packinfolength = len - 20;
                        byte[] packinfos = new byte[packinfolength];
                        string infos = string.Empty;
                        string packinfoss = string.Empty;
                        for (int i = 0; i < len; i++)
                        {
                            if (i <= 19)
                            {
                                // The whole payload is decoded again for every character, and only
                                // the character at position i is kept.
                                var bb = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                infos += bb;
                            }
                            else
                            {
                                ispackinfo = true;
                                if ((i - 20) < packinfolength)
                                {
                                    var bb = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packinfoss += bb;
                                }
                            }
                        }
                        infos = (infos ?? "").Replace("\0", "").Replace(" ", "");
                        // PACKInfo changes only when len exceeds 20; otherwise it keeps its
                        // earlier value. BMSInfo is replaced every time this branch runs.
                        if (ispackinfo)
                        {
                            packinfoss = (packinfoss ?? "").Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = packinfoss;
                        }
                        BMSInstance.BMSInfo = infos;
                    }
                    #endregion
                    break;
                // 0xC6 returns software and hardware version text in one payload.
                case 0xC6:
                    #region 软件版本编号和硬件版本编号
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The last 10 bytes are the hardware version and everything before them
                        // the software version, so a 30-byte payload splits into 20 and 10. With
                        // fewer than 10 bytes, len is negative and GetString throws.
                        int len = _rpack.Bytes.Length - 10;
                        var sswver = (Encoding.ASCII.GetString(_rpack.Bytes, 0, len) ?? "").Replace("\0", "").Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = sswver;
                        var shver = (Encoding.ASCII.GetString(_rpack.Bytes, len, 10) ?? "").Replace("\0", "").Replace(" ", "");
                        BMSInstance.HardwareVersion = shver;
                    }
                    #endregion
                    break;
                // 0xA1 returns one stored board record per reply, which this branch appends to
                // BoardData.
                case 0xA1:
                    #region 板数据
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty payload marks the end of the board records: reading stops and
                        // polling resumes through ContinuePolling(true). The handshake pair is set
                        // just above, so it is also set for this end reply.
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager task = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            task.ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            // 将数据存储到全局的板数据记录变量
                            var bytes = _rpack.Bytes;
                            // Record layout, with every multi-byte value big-endian: 6 time bytes,
                            // cell count N, N two-byte voltages, sensor count M, M two-byte
                            // temperatures, then current, total voltage, remaining and full
                            // capacity (two bytes each), then six status bytes. That is 22 + 2N +
                            // 2M bytes, so 16 cells and 6 sensors need 66. A shorter payload
                            // throws, and the catch ends the read.
                            SinglePackData data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            var j = 0;
                            //时间
                            string time = string.Empty;
                            // The year byte is offset by 2000, and the other parts are written
                            // without zero padding. A minute byte of 7 therefore shows as 7 rather
                            // than 07, unlike the padded 0xB1 time.
                            time += (bytes[j++] + 2000);
                            time += "-";
                            time += bytes[j++];
                            time += "-";
                            time += bytes[j++];
                            time += " ";
                            time += bytes[j++];
                            time += ":";
                            time += bytes[j++];
                            time += ":";
                            time += bytes[j++];
                            data.DataTime = time;
                            // Board rows are numbered on from the BoardData count, starting at 1.
                            data.Index = BMSInstance.BoardData.Count() + 1;
                            //单体个数
                            var num = bytes[j++];
                            for (int i = 0; i < num; i++)
                            {
                                // C# evaluates operands left to right, so the first byte read is
                                // the high byte: 0x0C then 0xE4 gives 3300.
                                double singlevol = (UInt16)((bytes[j++] << 8) + bytes[j++]);
                                data.SingleBMSVoltages.Add(singlevol);
                            }
                            //温度个数
                            var temnum = bytes[j++];
                            for (int i = 0; i < temnum; i++)
                            {
                                // Uses the same 2730 offset and tenth scaling as the live
                                // readings: raw 2980 gives 25.0.
                                double tem = ((UInt16)((bytes[j++] << 8) + bytes[j++]) - 2730) / 10.0;
                                data.Temperatures.Add(tem);
                            }
                            //电流
                            data.Current = ((Int16)((bytes[j++] << 8) + bytes[j++])) / 100.0;
                            //总电压
                            data.TotalVoltage = ((UInt16)((bytes[j++] << 8) + bytes[j++])) / 1000.0;
                            //剩余容量
                            data.RemainingCapacity = ((UInt16)((bytes[j++] << 8) + bytes[j++])) * 10;
                            //满充容量
                            data.FullCapacity = ((UInt16)((bytes[j++] << 8) + bytes[j++])) * 10;
                            //SOC
                            double soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100, 0);
                            // SOC is computed from the two capacities instead of being read from
                            // the record, then clamped to 0 through 100. The current read just
                            // above is cast to Int16, so bytes 0xFF 0x38 give -200 and then -2.0.
                            if (soc > 100)
                            {
                                soc = 100;
                            }
                            if (soc < 0)
                            {
                                soc = 0;
                            }
                            data.SOC = soc;
                            //保护信息1
                            byte status2 = bytes[j++];
                            //保护信息2
                            byte status3 = bytes[j++];
                            //故障信息
                            byte status4 = bytes[j++];
                            //报警信息1
                            byte status5 = bytes[j++];
                            //报警信息2
                            byte status6 = bytes[j++];
                            //指令状态
                            byte status1 = bytes[j++];

                            //单体最大电压
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            //单体最小电压
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            //单体压差 mV
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                            //故障信息
                            data.ErrMsg = GetFaultStr(status4);
                            //保护信息
                            //报警信息
                            data.ProtectMsg = GetProtectStr(status2, status3, status1);
                            // The status bytes are read in the order status2, status3, status4,
                            // status5, status6 and then status1. status1, the last byte, is passed
                            // third to GetProtectStr, the slot the 0x44 branch fills with
                            // InstructionsStates. A record with no cells makes the Max call above
                            // throw, which also ends the read through the catch.
                            data.WarnningMsg = GetAlarmStr(status5, status6);

                            // Column generation is requested with this record's cell and sensor
                            // counts while isGenedSaveRecordsCloumn is false; this method does not
                            // set that flag.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                            // The record is added on the UI thread, followed by a ScrollLast1
                            // message.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send<object>(new object(), "ScrollLast1");

                            });
                        }
                        catch (Exception)
                        {
                            // Any parse error ends the record read exactly as an empty payload
                            // does.
                            TaskManager task = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            task.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends the read, whereas other commands ignore null.
                        TaskManager task = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        task.ContinuePolling(true);
                    }
                    #endregion

                    break;
                // 0xB1 returns the BMS clock, stored as text in BMSTime.
                case 0xB1:
                    #region 返回时间
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        string time = string.Empty;
                        // Six bytes: the year offset by 2000, then five parts each padded to two
                        // digits with D2.
                        time += (bytes[0] + 2000);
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
                        // ShowSuccess is raised for about one second on a pool thread, so the
                        // sleep does not block the caller.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    #endregion
                    break;

                #region 写操作成功
                // From 0xD0 on, replies acknowledge parameter writes or return parameter reads. In
                // each, a nonzero num clears ShowExecuting and raises ShowErr for about two
                // seconds, yet processing continues, so a read reply is still parsed.
                case 0xd0:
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Write acknowledgements only advance the progress text. Step numbers do
                        // not follow command order: 0xD4 is step 4 and 0xD6 is step 3.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;
                // 0xD1 is the read that pairs with write step 1.
                case 0xd1:
                    #region 读取电池包常温充电电流保护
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        // Layout shared by 0xD1, 0xD3, 0xD5 and 0xD7: an enable byte, then
                        // warning, protection and recovery values as big-endian two-byte numbers,
                        // then a delay byte, 8 bytes in all. Values are divided by 1000 and
                        // rounded to two places, so 0x2710 gives 10. The delay is multiplied by
                        // 100, so 5 gives 500.
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // Any nonzero byte counts as enabled.
                        BMSInstance.FormCfg1[0].IsEnable = bytes[index++] == 0 ? false : true;
                        var warnValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(warnValue / 1000.0, 2)).ToString());
                        var protectValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(protectValue / 1000.0, 2)).ToString());
                        var protectionRecoveryValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(protectionRecoveryValue / 1000.0, 2)).ToString());
                        var protectionDelayValue = bytes[index++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((protectionDelayValue * 100).ToString());
                    }
                    #endregion
                    break;
                case 0xd2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 2 of the write sequence; 0xD3 is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                case 0xd3:
                    #region 读取充电电流保护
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // Same layout as 0xD1, filling FormCfg1[1].
                        BMSInstance.FormCfg1[1].IsEnable = bytes[index++] == 0 ? false : true;
                        var warnValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(warnValue / 1000.0, 2)).ToString());
                        var protectValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(protectValue / 1000.0, 2)).ToString());
                        var protectionRecoveryValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(protectionRecoveryValue / 1000.0, 2)).ToString());
                        var protectionDelayValue = bytes[index++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((protectionDelayValue * 100).ToString());
                    }
                    #endregion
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 4 of the write sequence; 0xD5 reports the matching read as step 4.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                case 0xD5:
                    #region 读取电池包低温充电电流保护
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // Same layout as 0xD1, filling FormCfg1[2].
                        BMSInstance.FormCfg1[2].IsEnable = bytes[index++] == 0 ? false : true;
                        var warnValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(warnValue / 1000.0, 2)).ToString());
                        var protectValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(protectValue / 1000.0, 2)).ToString());
                        var protectionRecoveryValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(protectionRecoveryValue / 1000.0, 2)).ToString());
                        var protectionDelayValue = bytes[index++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((protectionDelayValue * 100).ToString());
                    }
                    #endregion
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 3 of the write sequence; 0xD7 reports the matching read as step 3.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;
                case 0xD7:
                    #region 读取电池包低温充电电流保护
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // Same layout as 0xD1, filling FormCfg1[3].
                        BMSInstance.FormCfg1[3].IsEnable = bytes[index++] == 0 ? false : true;
                        var warnValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(warnValue / 1000.0, 2)).ToString());
                        var protectValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(protectValue / 1000.0, 2)).ToString());
                        var protectionRecoveryValue = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(protectionRecoveryValue / 1000.0, 2)).ToString());
                        var protectionDelayValue = bytes[index++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((protectionDelayValue * 100).ToString());
                    }
                    #endregion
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 5 of the write sequence; 0xD9 is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";

                    }
                    break;
                case 0xD9:
                    #region 读取电池包单体过压保护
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // 0xD9 fills BmsCfgs[0] with an enable byte, two unscaled big-endian
                        // values and a delay byte times 100, 6 bytes in all.
                        BMSInstance.BmsCfgs[0].IsEnable = bytes[index++] == 0 ? false : true;
                        var value = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(value);
                        var value1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(value1);
                        var value2 = bytes[index++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(value2 * 100);
                    }
                    #endregion
                    break;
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 6 of the write sequence; 0xDB is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                case 0xDB:
                    #region 读取电池包总压过压保护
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // This fills BmsCfgs[2]. Both two-byte values are read as signed Int16 and
                        // stored as absolute values, so bytes 0xFF 0x38 read as -200 and are
                        // stored as 200. The delay byte is scaled by 100 as in 0xD9.
                        BMSInstance.BmsCfgs[2].IsEnable = bytes[index++] == 0 ? false : true;
                        var v1 = (Int16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(v1));
                        var v2 = (Int16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(v2));
                        var v3 = bytes[index++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(v3 * 100);
                    }
                    #endregion
                    break;
                case 0xDC:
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 9 of the write sequence; 0xDD is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";

                    }
                    break;
                case 0xDD:
                    #region 读取环境温度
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";

                        var bytes = _rpack.Bytes;
                        int index = 0;

                        // Temperature thresholds: an enable byte, then six big-endian values, 13
                        // bytes. The first three go to FormCfg2[0] and the last three to
                        // FormCfg2[2], which copies the same enable flag. Each raw value is
                        // divided by 10, rounded to two places and reduced by 273, so 3230 gives
                        // 50 and 2530 gives -20.
                        BMSInstance.FormCfg2[0].IsEnable = bytes[index++] == 0 ? false : true;
                        var tempHightWarnning = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(tempHightWarnning / 10.0, 2) - 273.0).ToString());
                        var tempHightProtect = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(tempHightProtect / 10.0, 2) - 273.0).ToString());
                        var tempHightProtectRecovery = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(tempHightProtectRecovery / 10.0, 2) - 273.0).ToString());
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        var tempLowWarnning = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(tempLowWarnning / 10.0, 2) - 273.0).ToString());
                        var tempLowProtect = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(tempLowProtect / 10.0, 2) - 273.0).ToString());
                        var tempLowProtectRecovery = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(tempLowProtectRecovery / 10.0, 2) - 273.0).ToString());
                    }
                    #endregion
                    break;
                case 0xDE:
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 10 of the write sequence; 0xDF is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                case 0xDF:
                    #region 读取电芯温度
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;

                        // 0xDF repeats the 0xDD layout, filling FormCfg2[1] and FormCfg2[3].
                        BMSInstance.FormCfg2[1].IsEnable = bytes[index++] == 0 ? false : true;
                        var tempHightWarnning = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(tempHightWarnning / 10.0, 2) - 273.0).ToString());
                        var tempHightProtect = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(tempHightProtect / 10.0, 2) - 273.0).ToString());
                        var tempHightProtectRecovery = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(tempHightProtectRecovery / 10.0, 2) - 273.0).ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        var tempLowWarnning = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(tempLowWarnning / 10.0, 2) - 273.0).ToString());
                        var tempLowProtect = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(tempLowProtect / 10.0, 2) - 273.0).ToString());
                        var tempLowProtectRecovery = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(tempLowProtectRecovery / 10.0, 2) - 273.0).ToString());
                    }
                    #endregion
                    break;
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 7 of the write sequence; 0xE3 is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";

                    }
                    break;
                case 0xE3:
                    #region 电池包充电电流保护恢复时间与单体压差告警恢复值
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // 0xE3 carries a signed two-byte value, stored as its absolute value in
                        // BmsCfgs[2].Configs[3], then a byte times 25 for Configs[4], so 4 gives
                        // 100.
                        var v1 = (Int16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(v1));
                        var v2 = bytes[index++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(v2 * 25);
                    }
                    #endregion
                    break;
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 11 of the write sequence; 0xE5 is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
                case 0xE5:
                    #region 读取电芯温差告警恢复值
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // A single byte times 25 fills BmsCfgs[2].Configs[5], so 2 gives 50. index
                        // is not advanced because nothing follows.
                        var v1 = bytes[index];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(v1 * 25);
                    }
                    #endregion
                    break;
                case 0xA8:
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 13 of the write sequence; 0xA0 reports the matching read as step
                        // 13.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;
                case 0xA0:
                    #region 读取SOC修正阈值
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // 0xA0 fills Configs[2] and Configs[3] of BmsCfgs[3], while 0xB6 fills
                        // Configs[0] and Configs[1] of the same group. The first value is divided
                        // by 1000 (1500 gives 1.5) and the second is stored raw.
                        var v1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(v1 / 1000.0);
                        var v2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(v2);
                    }
                    #endregion
                    break;
                case 0xB5:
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 12 of the write sequence; 0xB6 is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";

                    }
                    break;
                case 0xB6:
                    #region 读取能量管理参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // Same two-value layout as 0xA0, filling the first two entries of
                        // BmsCfgs[3].
                        var v1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(v1 / 1000.0);
                        var v2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(v2);
                    }
                    #endregion
                    break;
                case 0xAE:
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 8 of the write sequence; 0xAF is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                case 0xAF:
                    #region 电池复位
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // 0xAF fills BmsCfgs[1] with a value divided by 1000, a raw two-byte value
                        // and a raw byte. Unlike the delay bytes in other replies, that last byte
                        // is not scaled.
                        var v1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(v1 / 1000.0);
                        var v2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(v2);
                        var v3 = bytes[index++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(v3);
                    }
                    #endregion
                    break;
                case 0xE0:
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 14 of the write sequence; 0xE1 is the matching read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                case 0xE1:
                    #region 读取MOS管温度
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // 0xE1 holds only the enable byte and the three high-side values, 7 bytes,
                        // for FormCfg2[4], with the same temperature conversion as 0xDD.
                        BMSInstance.FormCfg2[4].IsEnable = bytes[index++] == 0 ? false : true;
                        var tempHightWarnning = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(tempHightWarnning / 10.0, 2) - 273.0).ToString());
                        var tempHightProtect = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(tempHightProtect / 10.0, 2) - 273.0).ToString());
                        var tempHightProtectRecovery = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(tempHightProtectRecovery / 10.0, 2) - 273.0).ToString());
                    }
                    #endregion
                    break;
                case 0xe6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // 0xE6 and 0xE7 end the sequence. ShowExecuting is cleared on the calling
                        // thread whatever num is, and the error task only toggles ShowErr.
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Emptying ReadStatu ends the progress display; this method never shows a
                        // step 15 text.
                        BMSInstance.ReadStatu = string.Empty;
                    }
                    break;
                case 0xE7:
                    #region 增强型高压温度告警值恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // 0xE7 uses the 13-byte layout of 0xDD, but the high-side values go to
                        // FormCfg2[6] and the low-side ones to FormCfg2[5], which copies the
                        // enable flag from FormCfg2[6].
                        BMSInstance.FormCfg2[6].IsEnable = bytes[index++] == 0 ? false : true;
                        var tempHightWarnning = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(tempHightWarnning / 10.0, 2) - 273.0).ToString());
                        var tempHightProtect = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(tempHightProtect / 10.0, 2) - 273.0).ToString());
                        var tempHightProtectRecovery = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(tempHightProtectRecovery / 10.0, 2) - 273.0).ToString());
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        var tempLowWarnning = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(tempLowWarnning / 10.0, 2) - 273.0).ToString());
                        var tempLowProtect = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(tempLowProtect / 10.0, 2) - 273.0).ToString());
                        var tempLowProtectRecovery = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(tempLowProtectRecovery / 10.0, 2) - 273.0).ToString());
                    }
                    #endregion
                    break;
                case 0xA6:
                    #region 电池包充电电流保护恢复值
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // Three big-endian values, each multiplied by 10, are assigned to the
                        // SetValue members of SystemCfgs[5], so 120 becomes 1200. This reply does
                        // not touch the progress text and reports success with a one-second
                        // ShowSuccess pulse.
                        var temp1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = temp1 * 10;
                        var temp2 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = temp2 * 10;
                        var temp3 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = temp3 * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    #endregion
                    break;
                case 0xED:
                    #region 读取光照补偿
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // One raw two-byte value goes to SystemCfgs[3].Configs[0], followed by the
                        // same one-second success pulse.
                        var temp1 = (UInt16)((bytes[index++] << 8) + bytes[index++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = temp1;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    #endregion
                    break;
                case 0xEB:
                    #region 读取通讯协议配置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        var bytes = _rpack.Bytes;
                        int index = 0;

                        // A 3-byte reply holds a CAN code, an RS485 code and the mode. Any other
                        // length sets all three to -1.
                        if (bytes.Length == 3)
                        {
                            var canProtocolSerial = bytes[index++];
                            var RS485ProtocolSerial = bytes[index++];
                            BMSInstance.ProtocolSetting.Mode = bytes[index++];
                            // The codes become list positions by searching CANProtocolCodes and
                            // RS485ProtocolCodes. These loops do not stop at a match, so the last
                            // matching position wins; with no match, the setting keeps its
                            // previous value.
                            for (var i = 0; i < CANProtocolCodes.Count(); i++)
                            {
                                if (CANProtocolCodes[i].Code == canProtocolSerial)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                }
                            }
                            for (var j = 0; j < RS485ProtocolCodes.Count(); j++)
                            {
                                if (RS485ProtocolCodes[j].Code == RS485ProtocolSerial)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = j;
                                }
                            }
                        }
                        else
                        {
                            // Here -1 marks an unusable reply, distinct from the -2 mode that the
                            // 0x62 branch writes.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    #endregion
                    break;
                case 0x60:
                    #region 协议个数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        // Layout: CAN count, that many serial bytes, RS485 count, that many serial
                        // bytes. The payload 2, 5, 7, 1, 3 gives CAN serials 5 and 7 and RS485
                        // serial 3. Items are appended to the existing lists, and nothing in this
                        // branch clears them first.
                        var CANnum = bytes[index++];
                        BMSInstance.CANProtocolNumber = CANnum;
                        for (var i = 0; i < CANnum; i++)
                        {
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(bytes[index++]));
                        }
                        var RS485num = bytes[index++];
                        BMSInstance.RS485ProtocolNumber = RS485num;
                        for (var i = 0; i < RS485num; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytes[index++]));
                        }
                    }
                    #endregion
                    break;
                case 0x61:
                    #region 获取所有协议名称
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        int index = 0;
                        string str = string.Empty;
                        // PACKCOMMAND carries the request: byte 1 picks the list (0 for CAN, 1 for
                        // RS485), byte 2 is how many names were asked for, and bytes from 3 on are
                        // the requested serials. The reply's first byte must equal that count;
                        // otherwise no name changes.
                        var number = bytes[index++];
                        var serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        if (_rpack.PACKCOMMAND[1] == 0 && number == _rpack.PACKCOMMAND[2])
                        {
                            for (var i = 0; i < number; i++)
                            {
                                // First throws if a requested serial is not in the list, and this
                                // branch has no catch. The 0x60 lists must therefore be loaded
                                // before names are requested.
                                var item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                var idx = BMSInstance.CANProtocolList.IndexOf(item);
                                // Each name follows its serial byte and runs to the next 0x00 or
                                // the end of the payload, and the search resumes from the end of
                                // the previous name. For payload 2, 5, 'A', 'B', 0, 7, 'C': serial
                                // 5 is found at 1, the name is bytes 2 to 3 and index moves to 4;
                                // serial 7 is then found at 5, with the name running from byte 6
                                // to the end.
                                var k = Array.IndexOf(bytes, serials[i], index);
                                if (k == -1)
                                {
                                    // A serial missing from the reply sets that entry's name to
                                    // null and leaves the search position where it was.
                                    BMSInstance.CANProtocolList[idx].ProtocolName = null;
                                    continue;
                                }
                                else
                                {
                                    index = k;
                                    var knext = Array.IndexOf(bytes, (byte)0x00, index + 1);
                                    if (knext == -1)
                                    {
                                        knext = bytes.Length;
                                    }
                                    index = knext;
                                    var array = bytes.Skip(k + 1).Take(knext - k - 1).ToArray();
                                    // The encoding is chosen by the first byte. When its hex form
                                    // starts with E, meaning a value from 0xE0 to 0xEF, the bytes
                                    // are read as UTF-8; otherwise they are read as GB2312. An
                                    // empty name gives an empty hex string and takes the GB2312
                                    // path.
                                    if (BitConverter.ToString(array).Replace("-","").StartsWith("E"))
                                    {
                                        str = Encoding.UTF8.GetString(array);
                                    }
                                    else
                                    {
                                        str = Encoding.GetEncoding("GB2312").GetString(array);
                                    }
                                    BMSInstance.CANProtocolList[idx].ProtocolName = str;
                                }
                            }
                        }
                        else if (_rpack.PACKCOMMAND[1] == 1 && number == _rpack.PACKCOMMAND[2])
                        {
                            // Same name parsing, applied to the RS485 list.
                            for (var i = 0; i < number; i++)
                            {
                                var item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                var idx = BMSInstance.RS485ProtocolList.IndexOf(item);
                                var k = Array.IndexOf(bytes, serials[i], index);
                                if (k == -1)
                                {
                                    BMSInstance.RS485ProtocolList[idx].ProtocolName = null;
                                    continue;
                                }
                                else
                                {
                                    index = k;
                                    var knext = Array.IndexOf(bytes, (byte)0x00, index + 1);
                                    if (knext == -1)
                                    {
                                        knext = bytes.Length;
                                    }
                                    index = knext;
                                    var array = bytes.Skip(k + 1).Take(knext - k - 1).ToArray();
                                    if (BitConverter.ToString(array).Replace("-", "").StartsWith("E"))
                                    {
                                        str = Encoding.UTF8.GetString(array);
                                    }
                                    else
                                    {
                                        str = Encoding.GetEncoding("GB2312").GetString(array);
                                    }
                                    BMSInstance.RS485ProtocolList[idx].ProtocolName = str;
                                }
                            }
                        }
                    }
                    #endregion
                    break;
                case 0x62:
                    #region 获取当前通讯协议配置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        var bytes = _rpack.Bytes;
                        int index = 0;

                        // A 2-byte reply holds the serials of the active CAN and RS485 protocols.
                        // These loops stop at the first matching serial, and the mode is set to -2
                        // whether or not the length matched.
                        if (bytes.Length == 2)
                        {
                            var canProtocolSerial = bytes[index++];
                            for (var i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == canProtocolSerial)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }
                            var RS485ProtocolSerial = bytes[index++];
                            for (var j = 0; j < BMSInstance.RS485ProtocolList.Count(); j++)
                            {
                                if (BMSInstance.RS485ProtocolList[j].ProtocolSerial == RS485ProtocolSerial)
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
                    #endregion
                    break;
                default:
                    #region 读执行状态
                    // Any other command lands here. A nonzero num raises ShowErr for about two
                    // seconds and returns before the handshake pair is set; num 0 sets the pair
                    // and shows a one-second success pulse. A null payload does nothing.
                    if (_rpack.Bytes != null)
                    {
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    #endregion
                    break;
            }
                #endregion
        }
    }
}
