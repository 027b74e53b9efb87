/*
 * Decodes reply frames from a battery management unit on an RS485 link and copies the decoded
 * values into the shared BMSInstance state and the TaskManager singleton. AnalyseData switches on
 * the reply's command byte. 0x42 and 0x44 refresh live telemetry and status flags for the selected
 * pack, 0xa1 appends stored history records, and the 0xd0–0xe7, 0xa0, 0xa8, 0xae, 0xaf, 0xb5 and
 * 0xb6 replies fill parameter forms while stepping a progress text. Most accepted replies clear
 * TaskManager.communication and set Analysed. Failed telemetry or alarm decoding instead sets
 * IsRun to Fail and raises errIndex. Bound collections are changed through DispatcherHelper,
 * scalar properties are written on the calling thread, and brief success or error flags are
 * toggled on background tasks.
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
    public partial class BS_PACE_RS485_LS_V11 : RS485Protocal
    {
        /// <summary>
        /// Precondition for the telemetry, alarm and history cases: BMSInstance.SelectPack is a
        /// 1-based pack number, because every per-pack array and list is indexed with SelectPack -
        /// 1, so a value of 0 indexes -1 and throws. Payload bytes are read from index 0 onward.
        /// Most fixed-layout cases index them without checking the length, so a payload shorter
        /// than its layout throws out of this method. Only 0x44 and the non-empty 0xa1 path have
        /// their own try block.
        /// </summary>
        public override void AnalyseData(Interface.RecivePack _rpack)
        {
            // Each case first tests Bytes for null. A null payload skips the acknowledgement in
            // every case, and only 0xa1 reacts to it, by ending the history read. In the parameter
            // cases _rpack.num is treated as a result code: any non-zero value shows the error
            // flag, zero shows nothing, and the payload is decoded either way.
            switch (_rpack.cmd)
            {
                //系统信息
                case 0x90:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length > 0)
                    {
                        // Only the first payload byte is passed on, as the argument for rebuilding
                        // the pack list, and any further bytes are ignored. An empty or null
                        // payload neither rebuilds the list nor touches communication and
                        // Analysed.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Setting communication to 0 and Analysed to true on the shared
                        // TaskManager is how a consumed reply is reported. Nearly every case below
                        // repeats this pair once its payload is accepted, while the failure paths
                        // leave both alone.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                //遥测信息
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // The decoder receives the raw payload, a flag that is true when the first
                        // PACKCOMMAND byte is 0xFF, the reply address and InfoLen. Only packs[0]
                        // of the result is used, so the reply updates just the selected pack's
                        // slot.
                        var data = new RalvaTix.Interface.PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                        // A result without a first pack goes to the else branch below, which
                        // treats it as a length error. It logs when logging is on, sets IsRun to
                        // Fail and adds one to errIndex, without acknowledging the frame.
                        if (data != null && data.packs[0] != null)
                        {
                            //计算单体电压和
                            double sumV = 0.0;
                            // The reply address is stored before the voltage check, so a frame
                            // rejected by that check still updates CurrentAdr.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            // Cell readings are summed in the same raw units as PackAllVoltage, so
                            // the check below compares them without scaling.
                            foreach (var v in data.packs[0].SingleBatteryVoltages)
                                sumV += v;
                            // Plausibility check: the cell sum must lie within 80 % to 120 % of
                            // the reported pack voltage, and a sum exactly at either bound passes.
                            // Example: PackAllVoltage 52000 gives the window 41600 to 62400.
                            // Sixteen cells of 3300 sum to 52800 and pass. A frame in which eight
                            // of those cells read 0 sums to 26400 and is discarded.
                            if (sumV < data.packs[0].PackAllVoltage * 0.8 || sumV > data.packs[0].PackAllVoltage * 1.2)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                // A rejected frame leaves MonitoringData unchanged and skips the
                                // acknowledgement. Besides the Fail status, its only traces are
                                // the incremented errIndex and the optional log line.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex = SimpleIoc.Default.GetInstance<TaskManager>().errIndex + 1;
                            }
                            else
                            {
                                // Scalar fields of the selected pack's entry are written directly
                                // on the calling thread, possibly before the queued list rebuild
                                // below runs. Voltage is divided by 1000, so raw 52000 becomes
                                // 52.0.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = data.packs[0].PackAllVoltage / 1000.0;
                                // Current is divided by 100 and keeps its sign, so raw 1250
                                // becomes 12.5. The 0x44 handler later reads this stored value to
                                // set its charge and discharge indicators, so those indicators
                                // reflect the most recent 0x42 reply.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = data.packs[0].PackCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = data.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = data.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = data.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = data.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = data.packs[0].PackFullyCapacity;
                                // With a cell count of 0, the cell list, the extremes and the
                                // voltage difference keep their previous values, and only the
                                // scalar fields above change.
                                if (data.packs[0].BatteryNum > 0)
                                {
                                    // CheckBeginInvokeOnUI runs the lambda at once when already on
                                    // the UI thread and otherwise queues it, so adding and
                                    // removing items happens there. When queued, the rebuild can
                                    // finish after the extremes below are set and after Analysed
                                    // is reported. It reads data from the captured closure at that
                                    // later time.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // When a previous list exists, each cell's Alarm and
                                        // IsBalanced flags, set by the 0x44 reply, are kept by
                                        // position so they survive the voltage refresh. A cell
                                        // beyond the old count gets alarm value 0 and is not
                                        // marked as balanced.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            // The previous per-cell flags are copied into
                                            // temporary lists before Clear, since clearing
                                            // discards the items that hold them.
                                            ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            ObservableCollection<bool> balanceds = new ObservableCollection<bool>();

                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                alarms.Add(item.Alarm);
                                                balanceds.Add(item.IsBalanced);
                                            }
                                            // The list is cleared and refilled rather than updated
                                            // in place, so a change in cell count between frames
                                            // takes the same path. Bound views see a reset
                                            // followed by one add per cell.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            // The loop runs BatteryNum times and reads
                                            // SingleBatteryVoltages[i] each time, so the voltage
                                            // array must hold at least BatteryNum entries.
                                            // Example: with an old list of 16 cells and a new
                                            // frame of 15, cells 1 to 15 keep their flags. Growing
                                            // to 17 gives cell 17 alarm value 0 and no balance
                                            // mark.
                                            for (int i = 0; i < data.packs[0].BatteryNum; i++)
                                            {
                                                // Cells are numbered from 1 through i + 1. The alarm
                                                // is rebuilt through an int cast so that the
                                                // fallback value 0 can stand in when position i had
                                                // no saved flag.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(
                                                    new Model.Monitoring.SingleBatteryVoltage(i + 1, data.packs[0].SingleBatteryVoltages[i], (PACKData.AlarmEnum)(i < alarms.Count ? (int)alarms[i] : 0), i < balanceds.Count && balanceds[i]));
                                            }
                                        }
                                        else
                                        {
                                            // First fill after the list was empty: cells are
                                            // created with only number and voltage. Their alarm
                                            // and balance state stay at the constructor's defaults
                                            // until a 0x44 reply writes them.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < data.packs[0].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(
                                                    new Model.Monitoring.SingleBatteryVoltage(i + 1, data.packs[0].SingleBatteryVoltages[i]));
                                            }
                                        }
                                    });
                                    // The extremes are taken over the whole decoded voltage array
                                    // on the calling thread, not from the rebuilt list, so they
                                    // are current even before the queued UI update runs.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = data.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = data.packs[0].SingleBatteryVoltages.Min();

                                    // Array.IndexOf returns the first matching position, which
                                    // becomes a 1-based cell number. Example: voltages {3301,
                                    // 3350, 3290, 3350} give maximum 3350 at cell 2 (the first of
                                    // the two), minimum 3290 at cell 3, and a difference of 60.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex =
                                        Array.IndexOf(data.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex =
                                        Array.IndexOf(data.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference =
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }

                                //温度值
                                if (data.packs[0].TemperatureNum > 0)
                                {
                                    // Temperature entries are rebuilt on the UI thread like the
                                    // cell list. The last two sensors get fixed labels and the
                                    // rest get numbered ones. With TemperatureNum 6, indexes 0 to
                                    // 3 become TemperatureHeader1 to TemperatureHeader4, index 4
                                    // gets MOSTemperatureHeader and index 5 gets
                                    // ENVTemperatureHeader. With TemperatureNum 2 only the two
                                    // fixed labels appear, and with 1 the single sensor is
                                    // labelled ENVTemperatureHeader.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            // For temperatures, only alarm states are carried over
                                            // by position. A sensor beyond the old count starts
                                            // with alarm value 0.
                                            ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(item.Alarm);

                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < data.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < data.packs[0].TemperatureNum - 2)
                                                {
                                                    // Each raw value is converted as (raw - 2730) * 0.1
                                                    // and rounded to one decimal, so raw 2980 gives 25.0
                                                    // and raw 2630 gives -10.0. The label text is looked
                                                    // up by resource key each time the list is rebuilt.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((data.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < alarms.Count ? (int)alarms[i] : 0)));
                                                }
                                                else if (i == data.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((data.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < alarms.Count ? (int)alarms[i] : 0)));
                                                }
                                                else if (i == data.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((data.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < alarms.Count ? (int)alarms[i] : 0)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < data.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < data.packs[0].TemperatureNum - 2)
                                                {
                                                    // Uses the same labelling and conversion as the
                                                    // branch above, without alarm values, for the first
                                                    // fill of an empty temperature list.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1), Math.Round((data.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == data.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((data.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == data.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((data.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                            }
                                        }
                                    });
                                }
                                // CurrentMonitoringData is pointed at the selected pack's entry
                                // after its scalars are written, so views bound to it see the full
                                // new set of values. The queued list rebuilds may still finish
                                // after this assignment.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                                // The frame is acknowledged only after it passes the voltage
                                // check, and the discard path above never reaches here.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                        }
                        else
                        {
                            // Reached when the decoder yields no first pack. The handling mirrors
                            // the voltage-check failure: optional log, Fail status and one more
                            // errIndex count, with no acknowledgement.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex = SimpleIoc.Default.GetInstance<TaskManager>().errIndex + 1;
                        }
                    }
                    break;
                //告警信息
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        // Alarm decoding runs inside try so that an exception while parsing or
                        // applying the frame, such as an index past the payload or past a per-pack
                        // array, is logged and counted instead of escaping AnalyseData.
                        try
                        {
                            // Takes the same decoder arguments as the 0x42 case, and again only
                            // packs[0] is used.
                            PACKAlarms data = new PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);

                            // This break leaves the whole switch from inside the try, so nothing
                            // below runs and no acknowledgement is given.
                            if (data == null || data.packs[0] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                break;
                            }
                            // VAlarm takes the alarm record's PACKAllVoltage field as decoded,
                            // without scaling.
                            BMSInstance.VAlarm = data.packs[0].PACKAllVoltage;

                            // BalancedStatus2Array expands the two equalisation bytes into flags.
                            // The loop below reads balanced[i] for every alarm index, so that
                            // array must be at least as long as SingleBatteryAlarms, otherwise the
                            // catch below is reached.
                            bool[] balanced = BalancedStatus2Array(new byte[] { data.packs[0].EqualisationStates1, data.packs[0].EqualisationStates2 });

                            // Alarm and balance flags are written into the existing cell items in
                            // place, on the calling thread. Since 0x42 rebuilds the cell list
                            // through a possibly queued UI call, an alarm frame handled before
                            // that rebuild sees the old count. On a mismatch the per-cell flags
                            // are skipped for this frame.
                            if (data.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == data.packs[0].SingleBatteryAlarms.Length)//箱子类型匹配时才赋值
                            {
                                for (int i = 0; i < data.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = data.packs[0].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balanced[i];
                                }
                            }

                            // Temperature alarms follow the same rule. They are applied by
                            // position only when the sensor count equals the current temperature
                            // list length, and are otherwise left as they were.
                            if (data.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == data.packs[0].TemperatureAlarms.Length)
                            {
                                for (int i = 0; i < data.packs[0].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = data.packs[0].TemperatureAlarms[i];
                                }
                            }

                            //充满
                            BMSInstance.PackStates.FullyCharge = ((data.packs[0].ProtectStates2 & 0x80) == 0x80);
                            //充电mos
                            BMSInstance.PackStates.UpdateChargeMOSState((data.packs[0].InstructionsStates & 0x02) == 0x02);
                            //放电MOS
                            BMSInstance.PackStates.UpdateDisChargeMOSState((data.packs[0].InstructionsStates & 0x04) == 0x04);
                            //加热MOS
                            BMSInstance.PackStates.Heater = (data.packs[0].InstructionsStates & 0x80) == 0x80;
                            //交流输入
                            BMSInstance.PackStates.ACin = ((data.packs[0].InstructionsStates & 0x20) == 0x20);
                            //限流
                            BMSInstance.PackStates.Limit = (data.packs[0].InstructionsStates & 0x01) == 0x01;

                            // The charge and discharge indicators come from the current stored by
                            // the last 0x42 reply, not from this frame. A stored 12.5 sets only
                            // the charge flag, -12.5 only the discharge flag, and 0 clears both.
                            // The bit tests above read single flags: InstructionsStates 0x86 turns
                            // on the charge-MOS, discharge-MOS and heater states and leaves limit
                            // and AC input off. For ControlStates bits 0x20 and 0x10 a set bit
                            // yields false, while a set bit 0x01 yields true.
                            BMSInstance.PackStates.NomalChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent) > 0;
                            BMSInstance.PackStates.NomalDisChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent) < 0;
                            //LED报警禁止
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(((data.packs[0].ControlStates & 0x20) != 0x20));
                            //开关机允许
                            BMSInstance.PackStates.UpdateLimitEnable(((data.packs[0].ControlStates & 0x10) != 0x10));
                            //声音报警允许    
                            BMSInstance.PackStates.UpdateBeepAlarmEnable(((data.packs[0].ControlStates & 0x01) == 0x01));


                            // Fault, protection and warning texts are built from the status bytes
                            // and kept per pack, indexed by SelectPack - 1. The protection text
                            // combines both protection bytes with InstructionsStates. The same
                            // three helpers turn the status bytes of 0xa1 history records into
                            // text.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(data.packs[0].ErrStates);
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(data.packs[0].ProtectStates1, data.packs[0].ProtectStates2, data.packs[0].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(data.packs[0].AlarmStates1, data.packs[0].AlarmStates2);

                            // The Current* properties mirror the selected pack's texts, so views
                            // can show them without indexing by pack.
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                            // With parallel monitoring enabled, a snapshot of the selected pack is
                            // appended to SinglePackDatas, and also to the database when that is
                            // enabled. While polling, the conditions below limit this to one row
                            // per visit to a pack.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // pack is a field that remembers which pack was last recorded. A
                                // row is taken when not polling, when polling has moved to a pack
                                // other than pack, or when polling with a single pack. Example:
                                // while polling packs 1 and 2 with pack = 1, further frames for
                                // pack 1 are skipped. The first frame after SelectPack becomes 2
                                // is recorded and sets pack to 2.
                                if (BMSInstance.IsPolling == false || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling == true) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))//并机轮询，且切换地址第一帧
                                {
                                    // The reply's first PACKCOMMAND byte must equal SelectPack, so
                                    // a reply carrying another address does not create a row for
                                    // the selected pack.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        // Updating pack before the row is built is what makes
                                        // later frames for the same pack fail the polling
                                        // condition above.
                                        pack = BMSInstance.SelectPack;
                                        var taskMgr = SimpleIoc.Default.GetInstance<TaskManager>();
                                        // The GenColumn message is sent before the first row is
                                        // added, and the GenedColumn flag on TaskManager limits it
                                        // to one message while the flag stays set.
                                        if (!taskMgr.GenedColumn)
                                        {
                                            Messenger.Default.Send(new object(), "GenColumn");
                                            taskMgr.GenedColumn = true;
                                        }
                                        // The row combines values from the latest 0x42 reply
                                        // (current, voltage, SOC, capacities, extremes) with the
                                        // texts built from this 0x44 frame. Index is the current
                                        // row count plus one. DataTime is the local time in the
                                        // current culture's default format.
                                        var packData = new Model.SinglePackData
                                        {
                                            Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent,
                                            Index = BMSInstance.SinglePackDatas.Count() + 1,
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
                                            SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage,
                                        };

                                        // Cell voltages and temperatures are copied from the
                                        // UI-bound lists in display order, so their counts are
                                        // whatever the last completed rebuild left.
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            packData.SingleBMSVoltages.Add(item.Voltage);
                                        }
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            packData.Temperatures.Add(item.Temperature);
                                        }

                                        // When database writing is on, the table is created once,
                                        // for the first row. Its name is the local time formatted
                                        // as fourteen digits from year to second, and its cell and
                                        // temperature column counts come from that first row.
                                        // Later rows go into the same table while CreatedTable
                                        // stays true.
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            if (!taskMgr.CreatedTable)
                                            {
                                                taskMgr.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                taskMgr.CreateTable(packData.SingleBMSVoltages.Count(), packData.Temperatures.Count());
                                                taskMgr.CreatedTable = true;
                                            }
                                            // Each accepted row is inserted on the calling thread
                                            // before it is handed to the UI list.
                                            taskMgr.InsertData(packData);
                                        }

                                        // The add to SinglePackDatas runs on the UI thread, and
                                        // the ScrollLast message follows the add inside the same
                                        // lambda, so the new row already exists when the message
                                        // is handled.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            BMSInstance.SinglePackDatas.Add(packData);
                                            Messenger.Default.Send(new object(), "ScrollLast");

                                        });
                                    }


                                }

                            }

                            // The frame is acknowledged only when the whole alarm frame is applied
                            // without exception; the early break and the catch both skip this.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        catch (Exception Err)
                        {
                            // The full exception text is appended to the log line when logging is
                            // on. Either way the frame counts as a failure.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + Err.ToString());
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                //版本
                case 0xc1:
                    if (_rpack.Bytes != null)
                    {
                        // The acknowledgement comes before decoding here, so it stands even if the
                        // string conversion below throws.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The version text is the first 20 payload bytes read as ASCII, with every
                        // NUL and space removed, so padded text collapses. A payload shorter than
                        // 20 bytes makes GetString throw.
                        var tempInfo = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)
                                            .Replace("\0", "").Replace(" ","");
                        BMSInstance.SoftWareVersion = tempInfo;
                    }
                    break;
                //产品信息
                case 0xc2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Half of InfoLen is used as the count of payload bytes to read. Bytes 0
                        // to 19 form the BMS text, and any bytes after that form the pack text.
                        // Example: InfoLen 80 gives 40 bytes, 20 for each string, while InfoLen 40
                        // gives 20 bytes and no pack text.
                        int infoLen = _rpack.InfoLen / 2;
                        bool hasSecond = false;
                        // packlen is the byte count after the first 20. It sizes a new array, so
                        // it must not be negative.
                        int packlen = infoLen - 20;
                        byte[] packInfo = new byte[packlen];
                        string bmsstr = string.Empty;
                        string packstr = string.Empty;
                        // Characters are collected one at a time. Each step decodes the whole
                        // payload as ASCII and takes the character at position i, so i must stay
                        // below the payload length.
                        for (int i = 0; i < infoLen; i++)
                        {
                            if (i <= 19)
                            {
                                string tmStr = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                bmsstr += tmStr;
                            }
                            else
                            {
                                // hasSecond records that at least one byte past the first 20 was
                                // read.
                                hasSecond = true;
                                if (i - 20 < packlen)
                                {
                                    string tmStr = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packstr += tmStr;
                                }
                            }
                        }

                        bmsstr = bmsstr.Replace("\0", "").Replace(" ", "");
                        // PACKInfo is replaced only when the reply carried more than 20 bytes, so
                        // a shorter reply keeps the earlier pack text. BMSInfo is overwritten on
                        // every pass through this case.
                        if (hasSecond)
                        {
                            packstr = packstr.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = packstr;

                        }

                        BMSInstance.BMSInfo = bmsstr;
                    }
                    break;
                //历史记录
                case 0xa1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty payload marks the end of the stored records: reading stops and
                        // normal polling resumes with ContinuePolling(true). The acknowledgement
                        // just above has already been given in both outcomes.
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager taskMgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskMgr.ContinuePolling(true);
                        }
                        else
                        {
                            try
                            {
                                // Record layout: six time bytes, a cell count N, N big-endian
                                // 16-bit voltages, a sensor count M, M 16-bit temperatures, then
                                // 16-bit current, total voltage, remaining capacity and full
                                // capacity, and six status bytes. With N = 16 and M = 6 that is 6
                                // + 1 + 32 + 1 + 12 + 8 + 6 = 66 bytes. A shorter record throws
                                // and ends reading through the catch.
                                byte[] tempbytes = _rpack.Bytes;
                                var pd = new Model.SinglePackData();
                                pd.PackNo = BMSInstance.SelectPack;
                                int cmd = 0;
                                string dataTime = string.Empty;
                                // The first byte is added to 2000 as an int to form the year. The
                                // remaining fields are appended without zero padding, so a month
                                // byte of 3 prints as 3, unlike the padded 0xb1 time reply.
                                dataTime += tempbytes[cmd++] + 2000;
                                dataTime += "-";
                                dataTime += tempbytes[cmd++];
                                dataTime += "-";
                                dataTime += tempbytes[cmd++];
                                dataTime += " ";
                                dataTime += tempbytes[cmd++];
                                dataTime += ":";
                                dataTime += tempbytes[cmd++];
                                dataTime += ":";
                                dataTime += tempbytes[cmd++];
                                pd.DataTime = dataTime;
                                // Index is one more than the number of records already in
                                // BoardData, so records are numbered from 1.
                                pd.Index = BMSInstance.BoardData.Count() + 1;
                                var voltagesNum = tempbytes[cmd++];
                                for (int i = 0; i < voltagesNum; i++)
                                {
                                    // Operands are evaluated left to right, so the first byte read
                                    // is the high byte: 0x0C then 0xE4 gives 3072 + 228 = 3300.
                                    // Voltages are stored in this raw form, without scaling.
                                    pd.SingleBMSVoltages.Add((((tempbytes[cmd++] & 0xFF) << 8) + (tempbytes[cmd++] & 0xFF)));
                                }
                                var tempNum = tempbytes[cmd++];
                                for (int i = 0; i < tempNum; i++)
                                {
                                    // Temperatures use the same offset as live telemetry. Bytes
                                    // 0x0B, 0xA4 give 2980, and (2980 - 2730) / 10.0 = 25.0.
                                    double tempData = ((((tempbytes[cmd++] & 0xFF) << 8) + (tempbytes[cmd++] & 0xFF)) - 2730) / 10.0;
                                    pd.Temperatures.Add(tempData);
                                }
                                // Only the current is cast to short, so only it is read as signed.
                                // Bytes 0xFB, 0x1E give 64286, which is -1250 as a short, and
                                // -1250 / 100.0 = -12.5.
                                pd.Current = ((short)(((tempbytes[cmd++] & 0xFF) << 8) + (tempbytes[cmd++] & 0xFF))) / 100.0;
                                // Total voltage is read unsigned and divided by 1000, so 52000
                                // becomes 52.0.
                                pd.TotalVoltage = ((((tempbytes[cmd++] & 0xFF) << 8) + (tempbytes[cmd++] & 0xFF))) / 1000.0;
                                // Both capacities are multiplied by 10: bytes 0x01, 0xF4 give 500,
                                // which is stored as 5000.
                                pd.RemainingCapacity = (((tempbytes[cmd++] & 0xFF) << 8) + (tempbytes[cmd++] & 0xFF)) * 10;
                                pd.FullCapacity = (((tempbytes[cmd++] & 0xFF) << 8) + (tempbytes[cmd++] & 0xFF)) * 10;
                                // SOC is remaining over full capacity as a percentage, rounded to
                                // a whole number and clamped to 0..100. A remaining value above
                                // full therefore still shows 100.
                                double cap = Math.Round(pd.RemainingCapacity / pd.FullCapacity * 100, 0);
                                if (cap > 100)
                                    cap = 100;
                                if (cap < 0)
                                    cap = 0;
                                pd.SOC = cap;

                                // Six status bytes close the record. The sixth is passed to
                                // GetProtectStr in the position where the 0x44 handler passes
                                // InstructionsStates.
                                byte protectStates1 = tempbytes[cmd++];
                                byte protectStates2 = tempbytes[cmd++];
                                byte errStates = tempbytes[cmd++];
                                byte alarmstate1 = tempbytes[cmd++];
                                byte alarmState2 = tempbytes[cmd++];
                                byte record = tempbytes[cmd++];
                                // The extremes come from the decoded voltages. With N = 0 the list
                                // is empty, so Max throws and the catch ends the read.
                                pd.SingleMaxVoltage = pd.SingleBMSVoltages.Max();
                                pd.SingleMinVoltage = pd.SingleBMSVoltages.Min();
                                pd.SingleVoltageDiff = pd.SingleMaxVoltage - pd.SingleMinVoltage;
                                pd.ErrMsg = GetFaultStr(errStates);
                                pd.ProtectMsg = GetProtectStr(protectStates1, protectStates2, record);
                                pd.WarnningMsg = GetAlarmStr(alarmstate1, alarmState2);
                                // The column-generation message carries the cell and sensor
                                // counts. This method does not set isGenedSaveRecordsCloumn
                                // itself, so the message is sent with every record while that flag
                                // stays false.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send(new DynamicBMSTEM(pd.SingleBMSVoltages.Count(), pd.Temperatures.Count()), "GenBoardColumn");

                                }
                                // The record is appended on the UI thread, and ScrollLast1 is sent
                                // after it inside the same lambda.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(pd);
                                    Messenger.Default.Send(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                // Any decoding failure ends the history read exactly like an empty
                                // payload: IsReadBoardRecords is cleared and polling resumes.
                                // There is no log entry and no errIndex change.
                                TaskManager taskMgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskMgr.ContinuePolling(true);
                            }
                        }
                    }
                    else
                    {
                        // A null payload also ends the history read, but this path gives no
                        // acknowledgement.
                        TaskManager taskMgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        taskMgr.ContinuePolling(true);
                    }
                    break;

                //时间设置
                case 0xb1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] tempbytes = _rpack.Bytes;
                        string timeData = string.Empty;
                        int cmdbegin = 0;
                        // The 0xb1 reply holds six bytes: the year as an offset from 2000, then
                        // month, day, hour, minute and second. Each field after the year is
                        // printed with two digits, so hour 9, minute 5 and second 0 become
                        // 09:05:00.
                        timeData += tempbytes[cmdbegin] + 2000;
                        timeData += "-";
                        timeData += tempbytes[cmdbegin + 1].ToString("D2");
                        timeData += "-";
                        timeData += tempbytes[cmdbegin + 2].ToString("D2");
                        timeData += " ";
                        timeData += tempbytes[cmdbegin + 3].ToString("D2");
                        timeData += ":";
                        timeData += tempbytes[cmdbegin + 4].ToString("D2");
                        timeData += ":";
                        timeData += tempbytes[cmdbegin + 5].ToString("D2");
                        BMSInstance.BMSTime = timeData;

                        // The success flag is raised, held for one second by sleeping a
                        // thread-pool thread, then lowered. AnalyseData itself returns without
                        // waiting.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                //对时
                case 0xd0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // 0xd0 is step 1 of the progress shown as n/15. Whatever num holds,
                        // ReadStatu shows Writing (1/15). A non-zero num additionally hides the
                        // executing indicator and shows the error flag.
                        if (_rpack.num != 0)
                        {
                            // The error flag is held for two seconds on a thread-pool thread while
                            // this method continues. The same pattern repeats in each write and
                            // read case that checks num.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // The step number comes from the string in each case, not from the command
                        // value. The write replies 0xd0, 0xd2, 0xd6, 0xd4, 0xd8, 0xda, 0xe2, 0xae,
                        // 0xdc, 0xde, 0xe4, 0xb5, 0xa8 and 0xe0 show Writing steps 1 to 14 in that
                        // order. The read replies 0xd1, 0xd3, 0xd7, 0xd5, 0xd9, 0xdb, 0xe3, 0xaf,
                        // 0xdd, 0xdf, 0xe5, 0xb6, 0xa0 and 0xe1 show Reading steps 1 to 14. 0xe6
                        // and 0xe7 clear the text.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;
                //读保护Level3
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
                        // Threshold block for FormCfg1[0], ten bytes in all. It starts with one
                        // enable byte, where non-zero means enabled. Next come three big-endian
                        // 16-bit values for warning, protection and recovery, each divided by 1000
                        // and rounded to two decimals. Last is one delay byte multiplied by 100.
                        // Example: 0x0E, 0x74 gives 3700 and the text 3.7, and a delay byte of 20
                        // gives 2000. ToString follows the current culture, so the decimal
                        // separator can differ.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        BMSInstance.FormCfg1[0].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(protectRecovery / 1000.0, 2).ToString());
                        var delayTime = temptxt[logindex++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((delayTime * 100).ToString());
                    }
                    break;
                //读保护Level3保护延时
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
                        // Write replies like this one carry no fields that are decoded; they only
                        // report num and advance the progress text.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                //读保护Level2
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
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // Same ten-byte layout and scaling as 0xd1, stored in FormCfg1[1].
                        BMSInstance.FormCfg1[1].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(protectRecovery / 1000.0, 2).ToString());
                        var delayTime = temptxt[logindex++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((delayTime * 100).ToString());
                    }
                    break;
                //读保护Level2保护延时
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
                //读保护Level1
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
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // Same ten-byte layout and scaling as 0xd1, stored in FormCfg1[2].
                        BMSInstance.FormCfg1[2].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(protectRecovery / 1000.0, 2).ToString());
                        var delayTime = temptxt[logindex++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((delayTime * 100).ToString());
                    }
                    break;
                //读保护Level1保护延时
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
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // Same ten-byte layout and scaling as 0xd1, stored in FormCfg1[3].
                        BMSInstance.FormCfg1[3].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(warn / 1000.0, 2).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(protect / 1000.0, 2).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(protectRecovery / 1000.0, 2).ToString());
                        var delayTime = temptxt[logindex++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((delayTime * 100).ToString());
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
                        byte[] tempbytes = _rpack.Bytes;
                        int tempIndex = 0;
                        // BmsCfgs[0] block, eight bytes in all: an enable byte, two unsigned
                        // big-endian 16-bit values stored raw, and a delay byte multiplied by 100.
                        // Example: bytes 0x00, 0x64 store 100, and a delay byte of 5 stores 500.
                        BMSInstance.BmsCfgs[0].IsEnable = tempbytes[tempIndex++] != 0;
                        ushort slimit = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(slimit);
                        ushort stime = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(stime);
                        byte stimedelay = tempbytes[tempIndex++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(stimedelay * 100);
                    }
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
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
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
                        byte[] tempbytes = _rpack.Bytes;
                        int tempIndex = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = tempbytes[tempIndex++] != 0;
                        // For BmsCfgs[2] the two 16-bit values are read as signed and stored as
                        // magnitudes. Bytes 0xFC, 0x18 give 64536, which is -1000 as a short and
                        // 1000 after Math.Abs.
                        short slimit = (short)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(slimit));
                        short stime = (short)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(stime));
                        byte stimedelay = tempbytes[tempIndex++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(stimedelay * 100);
                    }
                    break;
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
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        BMSInstance.FormCfg2[0].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        // Temperature thresholds are divided by 10, rounded to two decimals, then
                        // reduced by 273. Bytes 0x0C, 0x6C give 3180, then 318.0, then the text
                        // 45. This reply carries one enable byte and six 16-bit values, thirteen
                        // bytes in all.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(protectRecovery / 10.0, 2) - 273).ToString());

                        // The second triple goes to FormCfg2[2], which has no enable byte of its
                        // own and copies the flag of FormCfg2[0].
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        var warn2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(warn2 / 10.0, 2) - 273).ToString());
                        var protect2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(protect2 / 10.0, 2) - 273).ToString());
                        var protectRecovery2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(protectRecovery2 / 10.0, 2) - 273).ToString());

                    }
                    break;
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
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // Same thirteen-byte layout as 0xdd, filling FormCfg2[1] and then
                        // FormCfg2[3], which shares the enable flag of FormCfg2[1].
                        BMSInstance.FormCfg2[1].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(protectRecovery / 10.0, 2) - 273).ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        var warn2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(warn2 / 10.0, 2) - 273).ToString());
                        var protect2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(protect2 / 10.0, 2) - 273).ToString());
                        var protectRecovery2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(protectRecovery2 / 10.0, 2) - 273).ToString());

                    }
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
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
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
                        byte[] tempbytes = _rpack.Bytes;
                        int tempIndex = 0;
                        // This reply has no enable byte. A signed 16-bit limit is stored as its
                        // magnitude in BmsCfgs[2].Configs[3]. One time byte is multiplied by 25
                        // into Configs[4], so a byte of 4 stores 100.
                        short limit = (short)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(limit));
                        var time = tempbytes[tempIndex++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(time * 25);
                    }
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
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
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
                        byte[] tempbytes = _rpack.Bytes;
                        int tempIndex = 0;
                        // A single byte, multiplied by 25, goes to BmsCfgs[2].Configs[5], and any
                        // further bytes are ignored.
                        var time = tempbytes[tempIndex];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(time * 25);
                    }
                    break;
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
                        byte[] tempbytes = _rpack.Bytes;
                        int tempIndex = 0;
                        // Two unsigned 16-bit values for BmsCfgs[3]. The first is divided by 1000
                        // into Configs[2], so 3650 gives 3.65. The second is stored raw in
                        // Configs[3].
                        ushort svoltage = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(svoltage / 1000.0);
                        ushort stime = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(stime);
                    }
                    break;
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
                        byte[] tempbytes = _rpack.Bytes;
                        int tempIndex = 0;
                        // Same layout as 0xa0, writing Configs[0] and Configs[1] of BmsCfgs[3].
                        // The double cast only makes explicit a result that is already fractional.
                        ushort svoltage = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(svoltage / 1000.0));
                        ushort stime = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(stime);
                    }
                    break;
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
                        byte[] tempbytes = _rpack.Bytes;
                        int tempIndex = 0;
                        // BmsCfgs[1] block without an enable byte. The limit is divided by 1000,
                        // the time is stored raw, and the delay byte is stored as it is, without
                        // the factor of 100 used by 0xd9.
                        ushort slimit = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(slimit / 1000.0));
                        ushort stime = (ushort)((tempbytes[tempIndex++] << 8) + tempbytes[tempIndex++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(stime);
                        byte stimedelay = tempbytes[tempIndex++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(stimedelay);
                    }
                    break;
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
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // Seven bytes for FormCfg2[4]: an enable byte and one triple with the same
                        // temperature scaling as 0xdd.
                        BMSInstance.FormCfg2[4].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(protectRecovery / 10.0, 2) - 273).ToString());
                    }
                    break;
                case 0xe6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Last write step. The executing indicator is hidden whatever num holds,
                        // unlike the earlier steps, which hide it only on error, and the progress
                        // text is emptied below.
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
                    }
                    break;
                case 0xe7:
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
                        // Last read step. It clears the progress text, then fills FormCfg2[6] and
                        // then FormCfg2[5] from thirteen bytes. FormCfg2[5] copies the enable flag
                        // of FormCfg2[6].
                        BMSInstance.ReadStatu = string.Empty;
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        BMSInstance.FormCfg2[6].IsEnable = temptxt[logindex++] != 0;
                        var warn = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(warn / 10.0, 2) - 273).ToString());
                        var protect = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(protect / 10.0, 2) - 273).ToString());
                        var protectRecovery = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(protectRecovery / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        var warn2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(warn2 / 10.0, 2) - 273).ToString());
                        var protect2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(protect2 / 10.0, 2) - 273).ToString());
                        var protectRecovery2 = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(protectRecovery2 / 10.0, 2) - 273).ToString());
                    }
                    break;
                case 0xa6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // Three unsigned 16-bit values for SystemCfgs[5], each multiplied by 10:
                        // bytes 0x00, 0x64 give 100 and store 1000. num is not checked, so a
                        // present payload that decodes without throwing ends in the success flag.
                        var cnt = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = cnt * 10;
                        var voc = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = voc * 10;
                        var maxcnt = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = maxcnt * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xed:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // One unsigned 16-bit value is stored raw in SystemCfgs[3].Configs[0],
                        // followed by the one-second success flag.
                        var broadbmssleep = ((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = broadbmssleep;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                case 0xf3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] temptxt = _rpack.Bytes;
                        int logindex = 0;
                        // Network settings occupy 30 bytes in a fixed order. First come four
                        // address bytes printed as dotted decimal and six hardware-address bytes.
                        // Next are four bytes each for subnet mask, gateway and DNS, then a 16-bit
                        // local port. Last are four bytes of remote address and a 16-bit remote
                        // port.
                        string ip = temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString() + "."
                                    + temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString();
                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ip;
                        // Hardware-address bytes use X2, two upper-case hex digits each, so a byte
                        // of 10 prints as 0A. The six parts are joined with colons.
                        string mac = temptxt[logindex++].ToString("X2") + ":" + temptxt[logindex++].ToString("X2") + ":"
                                            + temptxt[logindex++].ToString("X2") + ":" + temptxt[logindex++].ToString("X2") + ":"
                                            + temptxt[logindex++].ToString("X2") + ":" + temptxt[logindex++].ToString("X2");
                        BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = mac;
                        string subnetMask = temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString() + "."
                            + temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString();
                        BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = subnetMask;
                        string gateway = temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString() + "."
                      + temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString();
                        BMSInstance.SystemCfgs[8].Configs[3].SetStrValue = gateway;
                        string dns = temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString() + "."
                                + temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString();
                        BMSInstance.SystemCfgs[8].Configs[4].SetStrValue = dns;
                        // Ports are read big-endian and unsigned: bytes 0x01, 0xF6 give 502.
                        ushort localPort = (ushort)((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.SystemCfgs[8].Configs[5].SetStrValue = localPort.ToString();
                        string remoteIP = temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString() + "."
                                + temptxt[logindex++].ToString() + "." + temptxt[logindex++].ToString();
                        BMSInstance.SystemCfgs[9].Configs[0].SetStrValue = remoteIP;
                        ushort remotePort = (ushort)((temptxt[logindex++] << 8) + temptxt[logindex++]);
                        BMSInstance.SystemCfgs[9].Configs[1].SetStrValue = remotePort.ToString();
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });

                    }
                    break;
                default:
                    // Any other command is handled as a bare acknowledgement. With num non-zero,
                    // the error flag shows for two seconds and the reply is not marked as
                    // consumed. With num zero, the reply is acknowledged and the success flag
                    // shows for one second.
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
