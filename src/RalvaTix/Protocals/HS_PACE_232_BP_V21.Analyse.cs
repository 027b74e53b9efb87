/*
 * Decodes one reply packet from the battery device by its command byte and writes the results into
 * the shared BMSInstance model and the TaskManager singleton fetched from SimpleIoc. Successful
 * branches mostly reset TaskManager.communication to 0 and set Analysed to true. Rejected frames
 * instead log, set BMSInstance.IsRun to Fail and increment errIndex. The live reading reply (0x42)
 * rebuilds the per-cell and temperature collections, and the diagnostic reply (0x44) then writes
 * alarm flags into them, so 0x42 must run first for those alarms to land. Parameter replies share
 * a big-endian layout read through a moving cursor, and UI-bound collections are changed through
 * DispatcherHelper.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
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
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V21 : RS232Protocal
    {

        /// <summary>
        /// Handles one already framed reply. The command byte picks the branch, Bytes holds the
        /// payload, and adr, InfoLen, num and PACKCOMMAND are read by some branches. Nothing is
        /// returned; every result is a side effect on BMSInstance, on TaskManager, or on UI
        /// messages sent through Messenger. Most branches do nothing when Bytes is null, so a null
        /// payload is silently ignored unless the branch handles it explicitly, as 0xA1 does.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Each case matches one command byte. Any byte without its own case falls to default,
            // which only reports generic success or error based on num.
            switch (_rpack.cmd)
            {
                #region BP
                //0x90 状态参数指令
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        // Only the first payload byte is read. InitPACKS receives it as is, and
                        // nothing else from this reply is stored.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        // Writing communication = 0 and Analysed = true on the shared TaskManager
                        // is the acknowledgement step repeated by most branches once a reply has
                        // been consumed. Failure paths skip it and increment errIndex instead, so
                        // a new branch should follow the same pattern.
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                    }
                    break;

                //0x42 主机模拟量
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // PACKAnalog parses the raw bytes using the device address and the info
                        // length. The branch then uses only packs[0], which is the single pack
                        // this reply describes.
                        PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                        // A missing packs[0] is handled by the else branch below. That branch
                        // reports a length error and counts it as a failed frame.
                        if (analog != null && analog.packs[0] != null)
                        {
                            double sumV = 0;
                            // CurrentAdr is updated before the plausibility check. A frame
                            // rejected by the voltage test below still changes it.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            // Adds up every entry in the cell voltage array, in the same raw units
                            // as PackAllVoltage, so that the two can be compared.
                            foreach (var _item in analog.packs[0].SingleBatteryVoltages)
                            {
                                sumV += _item;
                            }
                            // Plausibility check: the cell sum must lie within 80% to 120% of the
                            // reported pack total. For example, a PackAllVoltage of 52000 accepts
                            // sums from 41600 to 62400. A sum of 40000 is rejected.
                            if (sumV < analog.packs[0].PackAllVoltage * 0.8 || sumV > analog.packs[0].PackAllVoltage * 1.2)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                                _taskManager.errIndex++;
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                // This break leaves the whole switch. On a rejected frame no
                                // MonitoringData field is touched, and Analysed is not set.
                                break;
                            }

                            // SelectPack is 1-based, so SelectPack - 1 indexes MonitoringData. Raw
                            // values are scaled here: voltage is divided by 1000 (52000 becomes
                            // 52.0) and current by 100 (-1234 becomes -12.34). SOH, SOC, cycles
                            // and capacities are stored unscaled.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[0].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[0].PackCurrent / 100.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;
                            // The independent voltage and current use the same scale factors as
                            // the pack values above, 1/1000 and 1/100.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = analog.packs[0].IndependentVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = analog.packs[0].IndependentCurrent / 100.0;

                            // The cell collection is rebuilt only when the reply reports at least
                            // one cell. With BatteryNum of 0, the previous cells and their max and
                            // min statistics are left unchanged.
                            if (analog.packs[0].BatteryNum > 0)
                            {
                                // CheckBeginInvokeOnUI runs the lambda right away when called on
                                // the UI thread and queues it otherwise. On a background thread,
                                // the statistics lines after this block can therefore run before
                                // the collection is rebuilt.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        // Alarm and balance flags come from the 0x44 reply and
                                        // live on the cell items. They are copied out before Clear
                                        // so each rebuilt cell can keep the flags of the cell at
                                        // the same position.
                                        var _oldAlarmList = new ObservableCollection<Interface.PACKData.AlarmEnum>();
                                        var _oldBalanceList = new ObservableCollection<bool>();
                                        foreach (var _item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            _oldAlarmList.Add(_item.Alarm);
                                            _oldBalanceList.Add(_item.IsBalanced);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // Cells are rebuilt positionally. If the count grows, for
                                        // example from 15 to 16 cells, cell 16 has no old entry
                                        // and starts with Normal alarm and not balanced. If it
                                        // shrinks, the surplus old flags are dropped.
                                        for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i], i < _oldAlarmList.Count ? _oldAlarmList[i] : Interface.PACKData.AlarmEnum.Normal, i < _oldBalanceList.Count && _oldBalanceList[i]));
                                        }
                                    }
                                    else
                                    {
                                        // First fill, when no cells exist yet. The cells are
                                        // created with the constructor's default alarm and balance
                                        // state.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });

                                // Max and Min are taken over the whole SingleBatteryVoltages array
                                // rather than the first BatteryNum entries.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first matching position, and adding 1
                                // makes it a cell number. For voltages {3300, 3350, 3350}, the
                                // maximum 3350 is first found at index 1, so MaxSingleIndex
                                // becomes 2. Ties always report the lowest cell.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                // The difference is kept in raw units. With a maximum of 3350 and
                                // a minimum of 3300, VoltageDifference is 50.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }

                            // The last two temperature entries are treated as the MOS sensor and
                            // the ambient sensor, and the earlier ones are numbered cell sensors.
                            // With TemperatureNum 6 the labels are header+1 to header+4, then MOS,
                            // then ENV. With TemperatureNum 1, the only entry is labelled ENV.
                            if (analog.packs[0].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        // Temperature alarms come from the 0x44 reply. They are
                                        // saved by position and restored onto the rebuilt entries,
                                        // the same way as the cell alarms above.
                                        var _oldAlarmList = new ObservableCollection<Interface.PACKData.AlarmEnum>();
                                        foreach (var _item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            _oldAlarmList.Add(_item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                        {
                                            // The label branch depends only on i relative to
                                            // TemperatureNum. The value conversion is the same in
                                            // all three branches: (raw - 2730) * 0.1, rounded to
                                            // one decimal place, so a raw 2980 becomes 25.0 and a
                                            // raw 2700 becomes -3.0.
                                            if (i < analog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < (int)_oldAlarmList.Count() ? _oldAlarmList[i] : Interface.PACKData.AlarmEnum.Normal));
                                            }
                                            else if (i == analog.packs[0].TemperatureNum - 2)
                                            {
                                                // Second-to-last entry: labelled from the
                                                // MOSTemperatureHeader resource, without a running
                                                // number.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < (int)_oldAlarmList.Count() ? _oldAlarmList[i] : Interface.PACKData.AlarmEnum.Normal));
                                            }
                                            else if (i == analog.packs[0].TemperatureNum - 1)
                                            {
                                                // Last entry: labelled from the ENVTemperatureHeader
                                                // resource.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < (int)_oldAlarmList.Count() ? _oldAlarmList[i] : Interface.PACKData.AlarmEnum.Normal));
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // First fill, when no temperature entries exist yet. The
                                        // labels and the conversion match the branch above, and no
                                        // alarm state is passed in.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < analog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == analog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == analog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }

                                        }
                                    }
                                });
                            }

                            // CurrentMonitoringData is pointed at the selected pack's entry only
                            // after a frame has passed the voltage check, and only then is the
                            // reply acknowledged to TaskManager.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                            _packIndex.communication = 0;
                            _packIndex.Analysed = true;

                        }
                        else
                        {
                            // Reached when packs[0] could not be built. The log text calls it a
                            // data length error, and the frame is counted as failed.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                            _packIndex.errIndex++;
                        }
                    }
                    break;
                //0x44 主机诊断数据
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        // The whole 0x44 decode sits inside try. Any exception during parsing or
                        // while applying values ends in the catch below, which logs it, sets Fail
                        // and increments errIndex instead of acknowledging.
                        try
                        {
                            // PACKAlarms parses the diagnostic payload with the same address and
                            // length inputs used for PACKAnalog in 0x42.
                            PACKAlarms alarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);

                            if (alarms == null || alarms.packs[0] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                var _taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                                _taskManager.errIndex++;
                                break;
                            }
                            #region 总电压告警
                            // The pack-level voltage alarm is copied as is into
                            // BMSInstance.VAlarm.
                            BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;
                            #endregion

                            #region 单体均衡和告警状态
                            // The two equalisation bytes are expanded into one bool per position
                            // by BalancedStatus2Array, and that array is indexed by cell number
                            // below.
                            bool[] balance = BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                            // Alarms are applied only when the cell list built by 0x42 has exactly
                            // as many entries as this reply has alarms. If 0x42 has not run yet,
                            // or the counts differ, the cell alarm and balance flags from this
                            // frame are dropped.
                            if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balance[i];
                                }
                            }
                            #endregion

                            #region 温度告警状态
                            // Same count guard for temperatures. The entries were built by 0x42
                            // including the MOS and ENV positions, so TemperatureAlarms must cover
                            // those too for the counts to match.
                            if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                }
                            }
                            #endregion


                            #region 按钮开关状态
                            // Bit tests on the state bytes: bit 7 (0x80) of ProtectStates2 is full
                            // charge. In InstructionsStates, bit 1 (0x02) is the charge MOS, bit 2
                            // (0x04) the discharge MOS, bit 7 (0x80) the heater, bit 5 (0x20) AC
                            // in and bit 0 (0x01) the limit flag.
                            BMSInstance.PackStates.FullyCharge = (alarms.packs[0].ProtectStates2 & 0x80) == 0x80 ? true : false;
                            BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 0x02) == 0x02 ? true : false);
                            BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 0x04) == 0x04 ? true : false);
                            BMSInstance.PackStates.Heater = (alarms.packs[0].InstructionsStates & 0x80) == 0x80 ? true : false;
                            BMSInstance.PackStates.ACin = (alarms.packs[0].InstructionsStates & 0x20) == 0x20 ? true : false;
                            BMSInstance.PackStates.Limit = (alarms.packs[0].InstructionsStates & 0x01) == 0x01 ? true : false;
                            // Charge and discharge current flags come from the sign of the current
                            // stored by the last 0x42 reply, not from this frame. A current of
                            // exactly 0 sets both to false.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0 ? true : false;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0 ? true : false;

                            // The LED alarm and limit enables are inverted: a set bit 5 (0x20) or
                            // bit 4 (0x10) in ControlStates means disabled. The beep enable on bit
                            // 0 (0x01) is not inverted, so a set bit means enabled.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[0].ControlStates & 0x20) == 0x20 ? true : false));
                            BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[0].ControlStates & 0x10) == 0x10 ? true : false));
                            BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0x01) == 0x01 ? true : false);



                            #endregion

                            #region 故障保护警告状态
                            // GetFaultStr, GetProtectStr and GetAlarmStr turn the state bytes into
                            // display strings. These are stored per pack, then the selected pack's
                            // strings are copied into the Current fields for display.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates, alarms.packs[0].ErrStates2);
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);

                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                            #endregion

                            #region 并机诊断实时记录
                            // Live recording into the SinglePackDatas history runs only while
                            // parallel monitoring is enabled.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // A row is recorded when not polling, when polling a single pack,
                                // or when polling has moved to a different pack than the last one
                                // recorded. For example, while polling packs 1, 2 and 3, each
                                // switch of pack adds one row, and repeated 0x44 replies from the
                                // same pack add nothing.
                                if ((BMSInstance.IsPolling && BMSInstance.SelectPack != pack) || !BMSInstance.IsPolling || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                {
                                    // The pack field remembers which pack was recorded last. The
                                    // condition above compares against it on the next reply.
                                    pack = BMSInstance.SelectPack;
                                    var _taskManger = SimpleIoc.Default.GetInstance<TaskManager>();
                                    //动态生成GridView的列
                                    if (_taskManger.GenedColumn == false)
                                    {
                                        // The GenColumn message is sent once, guarded by
                                        // TaskManager.GenedColumn, so the receiver can build the
                                        // grid columns before rows arrive.
                                        Messenger.Default.Send<object>(new object(), "GenColumn");
                                        _taskManger.GenedColumn = true;
                                    }

                                    //生成新的记录数据
                                    var _newData = new Model.SinglePackData();
                                    // Each row is a snapshot of values set by the most recent 0x42
                                    // reply together with the fault, protection and warning
                                    // strings produced just above. Current and TotalVoltage are
                                    // already scaled to amps and volts.
                                    _newData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                    // Index is 1-based, from the current history count. The new
                                    // row is added to that list later, on the UI thread.
                                    _newData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                    _newData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                    _newData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                    // DataTime uses the default DateTime.ToString format of the
                                    // current culture, unlike the board records in 0xA1, which
                                    // build their own time text.
                                    _newData.DataTime = DateTime.Now.ToString();
                                    _newData.PackNo = BMSInstance.SelectPack;
                                    _newData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                    _newData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                    _newData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                    _newData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    _newData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    _newData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                    _newData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                    // Voltages and temperatures are copied from the collections
                                    // 0x42 built, so their counts match that reply's BatteryNum
                                    // and TemperatureNum.
                                    foreach (var _item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                    {
                                        _newData.SingleBMSVoltages.Add(_item.Voltage);
                                    }
                                    foreach (var _item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                    {
                                        _newData.Temperatures.Add(_item.Temperature);
                                    }

                                    //入库到数据库
                                    if (BMSInstance.Write2DBEnable)
                                    {
                                        //创建数据表
                                        if (_taskManger.CreatedTable == false)
                                        {
                                            //创建一张记录表用来保存当前BMS单体电压和温度的最大数量
                                            _taskManger.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                            // The table is created once, named from the
                                            // yyyyMMddHHmmss timestamp set just above, with as
                                            // many voltage and temperature columns as the first
                                            // recorded row has. CreatedTable stops it from being
                                            // created again.
                                            _taskManger.CreateTable(_newData.SingleBMSVoltages.Count(), _newData.Temperatures.Count());
                                            _taskManger.CreatedTable = true;

                                        }
                                        // With database writing enabled, each recorded row is
                                        // inserted through TaskManager.InsertData. This happens
                                        // before the row is shown in the UI list.
                                        _taskManger.InsertData(_newData);

                                    }


                                    //添加到记录表
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // The row is added on the UI thread, and the ScrollLast
                                        // message then lets the view move to the newest entry.
                                        BMSInstance.SinglePackDatas.Add(_newData);
                                        Messenger.Default.Send<object>(new object(), "ScrollLast");
                                    });

                                }

                            }
                            #endregion
                            // The reply is acknowledged only after decoding and recording both
                            // finish. An exception anywhere above skips this step.
                            var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                            _packIndex.communication = 0;
                            _packIndex.Analysed = true;

                        }
                        catch (Exception ex)
                        {
                            // Logging happens only when SysConfig.Log is on. The failure is
                            // counted whether or not anything is logged.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                            {
                                LogHelper.WriteLog("解析44命令失败,丢弃" + ex.ToString());
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                            _packIndex.errIndex++;

                        }
                    }
                    break;
                //0xC1 软件版本
                case 0xC1:
                    // The software version reply must be exactly 20 bytes. Any other length is
                    // ignored and not acknowledged. The bytes are read as ASCII with NULs and
                    // spaces removed, so "V1.2" padded with spaces and NULs becomes "V1.2".
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        // Removing spaces also removes those inside the text, not just the
                        // padding, so "V 1.2" is stored as "V1.2".
                        string _strTemp = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0","").Replace(" ","");
                        BMSInstance.SoftWareVersion = _strTemp;

                    }
                    break;
                //0xC6 后台监控软件版本和硬件版本
                case 0xC6:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        // The final 10 bytes hold the hardware version and everything before them
                        // the monitoring software version. A 30-byte payload gives 20 bytes of
                        // software version and 10 of hardware version. Both parts are cleaned of
                        // NULs and spaces.
                        int _sfindex = _rpack.Bytes.Length - 10;
                        string _strTemp = Encoding.ASCII.GetString(_rpack.Bytes, 0, _sfindex).Replace("\0", "").Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = _strTemp;
                        string _hdstrTemp = Encoding.ASCII.GetString(_rpack.Bytes, _sfindex, 10).Replace("\0", "").Replace(" ", "");
                        BMSInstance.HardwareVersion = _hdstrTemp;

                    }
                    break;

                //0xC2 系统信息
                case 0xC2:
                    // The system information reply must be exactly 40 bytes. numtemp is InfoLen /
                    // 2: characters 0 to 19 go to infostr, and characters 20 to numtemp - 1 go to
                    // bmsinfostr. With InfoLen 80, both parts are 20 characters.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        int numtemp = _rpack.InfoLen / 2;
                        // This flag becomes true only once the loop reaches index 20. When numtemp
                        // is 20 or less, PACKInfo is left unchanged and only BMSInfo is written.
                        bool _ispackinfoempty = false;
                        int numtemp1 = numtemp-20;

                        string bmsinfostr = string.Empty;
                        string infostr = string.Empty;

                        for (int i = 0; i < numtemp; i++)
                        {
                            if (i<=19)
                            {
                                // The whole payload is decoded to ASCII on each iteration and one
                                // character is taken at position i. The result equals decoding
                                // once and taking characters 0 to numtemp - 1.
                                string Bytestemp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                infostr += Bytestemp;
                            }
                            else
                            {
                                _ispackinfoempty = true;
                                if (i-20<numtemp1)
                                {
                                    string Bytestemp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    bmsinfostr += Bytestemp;
                                }
                                
                            }
                        }

                        // Trimming is the same as for the version strings: every NUL and space is
                        // removed.
                        infostr = infostr.Replace("\0", "").Replace(" ", "");
                        if (_ispackinfoempty)
                        {
                           bmsinfostr= bmsinfostr.Replace("\0", "").Replace(" ", "");
                           BMSInstance.PACKInfo = bmsinfostr;
                        }
                           
                        BMSInstance.BMSInfo = infostr;

                    }
                    break;
                //0xA1 板载记录数据
                case 0xA1:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        // An empty payload ends the board record read: the read flag is cleared
                        // and polling resumes. A null payload, handled in the else branch below,
                        // and any exception while decoding a record end the read the same way.
                        if (_rpack.Bytes.Length == 0)//记录数据查询完成
                        {
                            TaskManager _taskTemp = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            _taskTemp.ContinuePolling(true);
                            break;
                        }
                        try
                        {
                            byte[] Bytes = _rpack.Bytes;
                            Model.SinglePackData _newData = new Model.SinglePackData();
                            _newData.PackNo = BMSInstance.SelectPack;

                            // The record layout is read in order through cursor p: six time bytes,
                            // a cell count followed by two bytes per cell, a temperature count
                            // followed by two bytes per sensor, then signed current, total
                            // voltage, remaining capacity, full capacity, and six state bytes.
                            int p = 0;

                            string times = string.Empty;
                            // The first time byte is years past 2000. The other fields are added
                            // without zero padding, so a minute byte of 7 appears as 7 here, while
                            // 0xB1 renders it as 07.
                            times += (Bytes[p++] + 2000);
                            times += "-";
                            times += Bytes[p++];
                            times += "-";
                            times += Bytes[p++];
                            times += " ";
                            times += Bytes[p++];
                            times += ":";
                            times += Bytes[p++];
                            times += ":";
                            times += Bytes[p++];

                            _newData.DataTime = times;
                            // Index is 1-based, from the count of BoardData. The list itself is
                            // appended later on the UI thread.
                            _newData.Index = BMSInstance.BoardData.Count() + 1;

                            #region 解析电芯个数和单体电芯电压

                            int SingleBatteryNum = Bytes[p++];
                            for (int i = 0; i < SingleBatteryNum; i++)
                            {
                                // Values are big-endian: high byte first. C# evaluates operands
                                // left to right, so the first Bytes[p++] is the high byte. The
                                // bytes 0x0C, 0xE4 give 3300.
                                _newData.SingleBMSVoltages.Add((ushort)((Bytes[p++] << 8) + Bytes[p++]));

                            }
                            #endregion

                            #region  解析电芯温度

                            int TemperatureNum = Bytes[p++];
                            for (int i = 0; i < TemperatureNum; i++)
                            {

                                // Board temperatures use (raw - 2730) / 10 with no rounding. A raw
                                // 2985 gives 25.5.
                                double temp_sample = ((ushort)((Bytes[p++] << 8) + Bytes[p++]) - 2730) / 10d;
                                _newData.Temperatures.Add(temp_sample);
                            }
                            #endregion
                            // The short cast makes current signed: 0xFF, 0x38 gives -200, stored
                            // as -2.00. Total voltage is unsigned and divided by 1000, so 0xCB,
                            // 0x20 gives 52.0.
                            _newData.Current = ((short)((Bytes[p++] << 8) + Bytes[p++])) / 100d;
                            _newData.TotalVoltage = ((ushort)((Bytes[p++] << 8) + Bytes[p++])) / 1000d;
                            // Both capacities are raw 16-bit values multiplied by 10.
                            _newData.RemainingCapacity = ((ushort)((Bytes[p++] << 8) + Bytes[p++])) * 10;
                            _newData.FullCapacity = ((ushort)((Bytes[p++] << 8) + Bytes[p++])) * 10;

                            // SOC is computed from the two capacities rather than read from the
                            // record. It is rounded to a whole number and then clamped to the
                            // range 0 to 100.
                            double _temp = Math.Round(_newData.RemainingCapacity / _newData.FullCapacity * 100, 0);
                            if (_temp > 100)
                            {
                                _temp = 100;
                            }
                            if (_temp < 0)
                            {
                                _temp = 0;
                            }
                            _newData.SOC = _temp;

                            // The six state bytes follow the capacities in this fixed order. Board
                            // records carry only one fault byte, so GetFaultStr below gets 0 for
                            // the second one.
                            byte ProtectState1 = Bytes[p++];
                            byte ProtectState2 = Bytes[p++];
                            byte ErrStates = Bytes[p++];
                            byte alarmState1 = Bytes[p++];
                            byte alarmState2 = Bytes[p++];
                            byte InstructionsState = Bytes[p++];


                            // Max and Min need at least one cell. A record with a cell count of 0
                            // throws here, and the catch below then ends the board read.
                            _newData.SingleMaxVoltage = _newData.SingleBMSVoltages.Max();
                            _newData.SingleMinVoltage = _newData.SingleBMSVoltages.Min();
                            _newData.SingleVoltageDiff = _newData.SingleMaxVoltage - _newData.SingleMinVoltage;

                            _newData.ErrMsg = GetFaultStr(ErrStates, 0);

                            _newData.ProtectMsg = GetProtectStr(ProtectState1, ProtectState2, InstructionsState);
                            _newData.WarnningMsg = GetAlarmStr(alarmState1, alarmState2);
                            #region 增加一行数据采集

                            // GenBoardColumn sends the cell and temperature counts of this record
                            // so the receiver can build matching columns. This method never
                            // changes isGenedSaveRecordsCloumn itself.
                            if (BMSInstance.isGenedSaveRecordsCloumn == false)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(_newData.SingleBMSVoltages.Count(), _newData.Temperatures.Count()), "GenBoardColumn");
                            }

                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                // The row is added on the UI thread, then ScrollLast1 is sent,
                                // which is a separate message key from the live history's
                                // ScrollLast.
                                BMSInstance.BoardData.Add(_newData);
                                Messenger.Default.Send<object>(new object(), "ScrollLast1");
                            });

                            #endregion
                        }
                        catch (Exception)
                        {
                            // Any decoding error, such as a record shorter than its own counts
                            // claim, ends the board read and resumes polling. The broken record is
                            // not added.
                            TaskManager _taskTemp = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            _taskTemp.ContinuePolling(true);

                        }

                    }
                    else
                    {
                        // A null payload also ends the board read. The return here has the same
                        // effect as break, because nothing follows the switch.
                        TaskManager _taskTemp = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        _taskTemp.ContinuePolling(true);
                        return;

                    }
                    break;
                //0xB1 校对时间
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        byte[] _tempbyte = _rpack.Bytes;
                        // The device clock is shown as a 2000-based year followed by zero-padded
                        // month, day, hour, minute and second, so a month byte of 5 renders as 05.
                        BMSInstance.BMSTime = (_tempbyte[0] + 2000).ToString() + "-" + _tempbyte[1].ToString("D2") + "-" + _tempbyte[2].ToString("D2") + " " + _tempbyte[3].ToString("D2") + ":" + _tempbyte[4].ToString("D2") + ":" + _tempbyte[5].ToString("D2");

                        // ShowSuccess is raised for one second on a background task so the view
                        // can flash a confirmation. The sleep blocks only that task's thread.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;

                        });
                    }

                    break;


                //0xD0 设备序列号
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        // A nonzero num marks the device's reply as an error. ShowErr is raised
                        // for two seconds and ShowExecuting is cleared. The status text below is
                        // set either way.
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


                        // Each parameter command writes a fixed step label from the Writing or
                        // Reading resource with a position out of 15. The steps do not follow
                        // command byte order: 0xD4 shows 4/15 while 0xD6 shows 3/15.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;

                #region BMS
                //0xD1 读单体过压告警参数
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        //依次解析单体电芯过压告警值、使能、告警恢复值
                        int p = 0;

                        // Threshold replies share one layout: an enable byte (any nonzero value
                        // means enabled), three big-endian values for warning, protection and
                        // recovery, then one delay byte. For 0xD1 the results go into FormCfg1[0].
                        BMSInstance.FormCfg1[0].IsEnable = Bytes[p++] == 0 ? false : true;

                        ushort WarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);

                        // Values are thousandths shown with up to two decimals: 3700 gives "3.7"
                        // and 3654 gives "3.65". ToString uses the current culture's decimal
                        // separator.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(WarningValue / 1000.0, 2).ToString());

                        ushort ProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(ProtectValue / 1000.0, 2).ToString());

                        ushort ProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(ProtectionRecoveryValue / 1000.0, 2).ToString());

                        //延时参数*100后返回到界面上
                        byte ProtectionDelayValue = Bytes[p++];
                        // The delay byte is multiplied by 100 and passed as text, so 20 becomes
                        // "2000".
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue(ProtectionDelayValue * 100 + "");

                    }
                    break;

                //0xD2 写单体过压告警参数
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Write acknowledgements carry no values. Apart from the error check, they
                        // only advance the status label.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }

                    ;
                    break;

                //0xD3 读单体过压告警恢复参数
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        //依次解析单体电芯过压告警恢复值、使能、告警恢复值
                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;

                        // Same layout as 0xD1, stored into FormCfg1[1]: enable byte, three values
                        // in thousandths shown to two decimals, and the delay byte multiplied by
                        // 100.
                        BMSInstance.FormCfg1[1].IsEnable = Bytes[p++] == 0 ? false : true;

                        ushort WarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);

                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(WarningValue / 1000.0, 2).ToString());

                        ushort ProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(ProtectValue / 1000.0, 2).ToString());

                        ushort ProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(ProtectionRecoveryValue / 1000.0, 2).ToString());

                        //延时参数*100后返回到界面上
                        byte ProtectionDelayValue = Bytes[p++];
                        // Same delay scaling: a byte of 10 is shown as "1000".
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue(ProtectionDelayValue * 100 + "");
                    }
                    break;

                //0xD4 写单体过压告警恢复参数
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        // Acknowledgement for 0xD4: the status label moves to Writing (4/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;

                //0xD5 读单体欠压告警恢复参数
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        //依次解析单体电芯欠压告警恢复值、使能、告警恢复值
                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;

                        // Same threshold layout as 0xD1, stored into FormCfg1[2].
                        BMSInstance.FormCfg1[2].IsEnable = Bytes[p++] == 0 ? false : true;

                        ushort WarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);

                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(WarningValue / 1000.0, 2).ToString());

                        ushort ProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(ProtectValue / 1000.0, 2).ToString());

                        ushort ProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(ProtectionRecoveryValue / 1000.0, 2).ToString());

                        //延时参数*100后返回到界面上
                        byte ProtectionDelayValue = Bytes[p++];
                        // Delay byte multiplied by 100, as in the other FormCfg1 replies.
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue(ProtectionDelayValue * 100 + "");
                    }
                    break;

                //0xD6 写单体欠压告警恢复参数
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xD6: the status label moves to Writing (3/15),
                        // which comes before 0xD4's 4/15.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }

                    ;
                    break;

                //0xD7 读单体欠压告警恢复参数
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        //依次解析单体电芯欠压告警恢复值、使能、告警恢复值
                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;

                        // Same threshold layout as 0xD1, stored into FormCfg1[3]. 0xD1, 0xD3, 0xD5
                        // and 0xD7 fill FormCfg1 indices 0 to 3 in command order.
                        BMSInstance.FormCfg1[3].IsEnable = Bytes[p++] == 0 ? false : true;

                        ushort WarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);

                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(WarningValue / 1000.0, 2).ToString());

                        ushort ProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(ProtectValue / 1000.0, 2).ToString());

                        ushort ProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(ProtectionRecoveryValue / 1000.0, 2).ToString());

                        //延时参数*100后返回到界面上
                        byte ProtectionDelayValue = Bytes[p++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue(ProtectionDelayValue * 100 + "");
                    }
                    break;

                //0xD8 写单体欠压告警恢复参数
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xD8: the status label moves to Writing (5/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }

                    ;
                    break;


                //0xD9 读均衡压差值与均衡启动、停止电压
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        //依次解析均衡使能、压差值、均衡起始电压、均衡停止电压
                        int p = 0;

                        // Balancing reply: an enable byte, then the difference and start values as
                        // raw unsigned 16-bit numbers with no scaling, then one byte for the stop
                        // value multiplied by 100. For example, 0x00, 0x1E stores 30, and a stop
                        // byte of 34 stores 3400.
                        BMSInstance.BmsCfgs[0].IsEnable =Bytes[p++] == 0 ? false:true;
                        ushort DifferenceValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(DifferenceValue);

                        ushort OpenValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(OpenValue);

                        byte CloseValue = Bytes[p++];

                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(CloseValue * 100);

                    }
                    break;

                //0xDA 写均衡压差值与均衡启动、停止电压
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xDA: the status label moves to Writing (6/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }

                    ;
                    break;

                //0xDB 读电流检测与充放电告警与保护参数
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        //依次解析电流检测功能使能、放电OC告知值、放电OC保护值、放电OC保护延迟
                        int p = 0;

                        // Current reply: an enable byte, then two signed 16-bit values stored as
                        // magnitudes through Math.Abs, so 0xFF, 0x9C (-100) is shown as 100. The
                        // delay byte is multiplied by 100. The results go into BmsCfgs[2].Configs
                        // 0 to 2.
                        BMSInstance.BmsCfgs[2].IsEnable = Bytes[p++] == 0 ? false : true;
                        short DisChargeWarnningValue = (short)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(DisChargeWarnningValue));

                        short DisChargeProtectValue = (short)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(DisChargeProtectValue));

                        byte DisChargeProtectionDelayValue = Bytes[p++];

                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(DisChargeProtectionDelayValue * 100);

                    }
                    break;

                //0xDC 写电流检测与充放电告警与保护参数
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xDC: the status label moves to Writing (9/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }

                    ;
                    break;

                //0xDD 读温度传感器告警与保护参数
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        //依次解析温度传感器告警与保护参数。分为充电温度告警值、充电温度保护值，温度恢复回差值，然后解析放电温度告警值、充电温度保护值，温度恢复回差值

                        int p = 0;

                        #region 充电温度告警值
                        //充电告警使能
                        BMSInstance.FormCfg2[0].IsEnable = Bytes[p++] == 0 ? false : true;
                        //告警温度2BYTE 单位0.1K
                        ushort WarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // Temperatures are divided by 10, rounded to two decimals, and reduced by
                        // 273. A raw 3231 gives about 50.1. The double subtraction can leave
                        // trailing binary digits in the string.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((WarningValue) / 10.0, 2) - 273).ToString());

                        //保护值2BYTE 单位0.1K
                        ushort ProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // The protection value uses the same conversion: a raw 3331 gives about
                        // 60.1.
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((ProtectValue) / 10.0, 2) - 273).ToString());
                        //告警恢复值
                        ushort ProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // The recovery value uses the same conversion. Charge values fill
                        // FormCfg2[0].
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((ProtectionRecoveryValue) / 10.0, 2) - 273).ToString());

                        #endregion

                        #region 放电温度告警值
                        //放电告警使能 充电温度告警值放电告警使能为一个
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        //告警温度2BYTE 单位0.1K
                        ushort DisWarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // The reply has one enable byte for both groups, so FormCfg2[2] copies the
                        // enable just read for FormCfg2[0]. The next three values are the
                        // discharge group and use the same conversion.
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((DisWarningValue) / 10.0, 2) - 273).ToString());

                        //保护值2BYTE 单位0.1K
                        ushort DisProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((DisProtectValue) / 10.0, 2) - 273).ToString());
                        //告警恢复值
                        ushort DisProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((DisProtectionRecoveryValue) / 10.0, 2) - 273).ToString());
                        #endregion

                    }
                    break;

                //0xDE 写温度传感器告警与保护参数
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xDE: the status label moves to Writing (10/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }

                    ;
                    break;

                //0xDF 读温度传感器告警与保护恢复参数
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {

                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        //依次解析温度传感器告警与保护恢复参数。分为充电温度告警值、充电温度保护值，温度恢复回差值，然后解析放电温度告警值、充电温度保护值，温度恢复回差值

                        int p = 0;

                        #region  充电温度告警恢复值
                        //充电告警使能
                        BMSInstance.FormCfg2[1].IsEnable = Bytes[p++] == 0 ? false : true;
                        //告警温度2BYTE 单位0.1K
                        ushort WarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // Same layout and conversion as 0xDD. The charge recovery group goes into
                        // FormCfg2[1], and later the discharge recovery group goes into
                        // FormCfg2[3], which copies the same enable.
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((WarningValue) / 10.0, 2) - 273).ToString());

                        //保护值2BYTE 单位0.1K
                        ushort ProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((ProtectValue) / 10.0, 2) - 273).ToString());
                        //告警恢复值
                        ushort ProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((ProtectionRecoveryValue) / 10.0, 2) - 273).ToString());
                        #endregion
                        #region 放电温度告警恢复值
                        //放电告警使能 充电温度告警值放电告警使能为一个
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        //告警温度2BYTE 单位0.1K
                        ushort DisWarningValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // The discharge recovery values start right after the three charge
                        // recovery values. No second enable byte is read.
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((DisWarningValue) / 10.0, 2) - 273).ToString());

                        //保护值2BYTE 单位0.1K
                        ushort DisProtectValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((DisProtectValue) / 10.0, 2) - 273).ToString());
                        //告警恢复值
                        ushort DisProtectionRecoveryValue = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((DisProtectionRecoveryValue) / 10.0, 2) - 273).ToString());
                        #endregion

                    }
                    break;

                //0xE2 写温度传感器告警与保护恢复参数
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xE2: the status label moves to Writing (7/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }

                    ;
                    break;

                //0xE3 读电流检测与充放电告警与保护恢复参数
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        //依次解析放电OC保护恢复值、放电OC保护恢复延迟
                        int p = 0;

                        // No enable byte in this reply. The signed recovery value is stored as its
                        // magnitude in BmsCfgs[2].Configs[3], and the delay byte is multiplied by
                        // 25, not 100, so 8 becomes 200.
                        short DisChargeProtectRecoveryValue = (short)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(DisChargeProtectRecoveryValue));

                        byte DisChargeProtectionRecoveryDelayValue = Bytes[p++];

                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(DisChargeProtectionRecoveryDelayValue * 25);

                    }
                    break;

                //0xE4 写电流检测与充放电告警与保护恢复参数
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xE4: the status label moves to Writing (11/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }




                    break;

                //0xE5 读电流检测与充放电告警与保护恢复参数
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;

                        // A single byte, multiplied by 25 and stored in BmsCfgs[2].Configs[5]. A
                        // byte of 4 stores 100.
                        byte DisChargeClearTimeValue = Bytes[p++];

                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(DisChargeClearTimeValue * 25);

                    }
                    break;




                //0xA8 写高温告警参数
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xA8: the status label moves to Writing (13/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }




                    break;

                //0xA0 读高温告警参数
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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
                        byte[] Bytes = _rpack.Bytes;
                        //依次解析高温告警K;均衡保护温度k
                        int p = 0;

                        //高温告警K
                        ushort Tempwarnprotect = (ushort)((Bytes[p++] << 8) + Bytes[p++]); 
                        // The first value is divided by 1000 before storing, so 3000 becomes 3.0.
                        // The second value is stored raw. Both go into BmsCfgs[3], at Configs[2]
                        // and Configs[3].
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(Tempwarnprotect/1000.0);

                        ushort BlanclanceWarn = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(BlanclanceWarn);


                    }
                    break;
                //0xB5 写均衡保护温度与充电器过温拉载阻值
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xB5: the status label moves to Writing (12/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }

                    ;
                    break;

                //0xB6 读均衡保护温度与充电器过温拉载阻值
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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

                        byte[] Bytes = _rpack.Bytes;
                        //依次解析均衡温度下电阻值与充电器过温检测拉载阻值
                        int p = 0;

                        //均衡保护温度
                        ushort Tempwarnprotect = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // Same two-value layout as 0xA0 but into BmsCfgs[3].Configs[0] and [1].
                        // The first value is divided by 1000 and the second is stored raw.
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(Tempwarnprotect / 1000.0));

                        //充电器过温拉载阻值
                        ushort OverChargeTemp = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(OverChargeTemp);

                    }
                    break;

                //0xAE 设置精准电阻、系统工作曾经电流检测电阻值与限流输出功率
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xAE: the status label moves to Writing (8/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }

                    ;
                    break;

                //0xAF 读取精准电阻、系统工作曾经电流检测电阻值与限流输出功率
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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

                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;

                        //精准电阻值
                        ushort PrecisResistance = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // Three values go into BmsCfgs[1]: a 16-bit value divided by 1000 (1500
                        // becomes 1.5), a raw 16-bit value, and a single raw byte.
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(PrecisResistance / 1000.0));

                        ushort PowerResistance = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(PowerResistance);

                        byte OutPower = Bytes[p++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(OutPower);

                    }
                    break;

                //0xE0 写采集板继电器过温告警/保护参数
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        //写入成功
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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


                        // Acknowledgement for 0xE0: the status label moves to Writing (14/15).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;

                //0xE1 读取采集板继电器过流等告警/保护参数
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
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

                        byte[] Bytes = _rpack.Bytes;

                        int p = 0;

                        // Same enable plus three temperature layout as 0xDD, using the (raw / 10)
                        // - 273 conversion, stored into FormCfg2[4].
                        BMSInstance.FormCfg2[4].IsEnable = Bytes[p++] == 0 ? false : true;
                        ushort WarnningTemper = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((WarnningTemper) / 10.0, 2) - 273).ToString());

                        ushort ProtectionTemper = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((ProtectionTemper) / 10.0, 2) - 273).ToString());

                        ushort ProtectionRecoveryTemper = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((ProtectionRecoveryTemper) / 10.0, 2) - 273).ToString());


                    }
                    break;

                //0xE6 写采集板继电器过流等告警/保护参数
                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        // Unlike the other write acknowledgements, ShowExecuting is cleared right
                        // away and the status text is emptied rather than advanced.
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        { Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;

                            });

                        }
                        // Clearing ReadStatu removes the step label instead of setting a new one.
                        BMSInstance.ReadStatu = string.Empty;


                    }

                    ;
                    break;

                //0xE7 读取采集板继电器过流等告警/保护参数
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        // Like 0xE6, this read clears ShowExecuting and the status text. On error,
                        // the background task here only toggles ShowErr.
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

                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;


                        // Two temperature groups share one enable byte. The first group after the
                        // enable fills FormCfg2[6] and the second fills FormCfg2[5], both with the
                        // (raw / 10) - 273 conversion.
                        BMSInstance.FormCfg2[6].IsEnable = Bytes[p++] == 0 ? false : true;


                        ushort WarnningTemper = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((WarnningTemper) / 10.0, 2) - 273).ToString());

                        ushort ProtectionTemper = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((ProtectionTemper) / 10.0, 2) - 273).ToString());

                        ushort ProtectionRecoveryTemper = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((ProtectionRecoveryTemper) / 10.0, 2) - 273).ToString());

                        //与前一组共用使能
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;

                        // These three values follow the first group directly, with no enable byte
                        // of their own, because FormCfg2[5] copies FormCfg2[6]'s enable.
                        ushort WarnningTemper1 = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((WarnningTemper1) / 10.0, 2) - 273).ToString());

                        ushort ProtectionTemper1 = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((ProtectionTemper1) / 10.0, 2) - 273).ToString());

                        ushort ProtectionRecoveryTemper1 = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((ProtectionRecoveryTemper1) / 10.0, 2) - 273).ToString());


                    }
                    break;

                //A6 读时钟校正参数
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;


                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;

                        ushort LeftCorrectionVoltage = (ushort)((Bytes[p++] << 8) + Bytes[p++]);

                        // SetValue is assigned as a property here, unlike the SetValue calls on
                        // BmsCfgs. Each raw value is multiplied by 10, so 330 becomes 3300.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = LeftCorrectionVoltage * 10;

                        ushort MiddleCorrectionVoltage = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = MiddleCorrectionVoltage*10;

                        ushort RightCorrectionVoltage = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = RightCorrectionVoltage*10;

                        // This branch does not check num. Success is shown for one second whenever
                        // a payload is present.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;

                        });
                    }
                    break;

                //ED 读取电芯校正电压
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;

                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;

                        ushort CorrectionVoltage = (ushort)((Bytes[p++] << 8) + Bytes[p++]);
                        // A single raw 16-bit value, stored unscaled into
                        // SystemCfgs[3].Configs[0]. Success is then shown without checking num.
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = CorrectionVoltage;

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;

                        });
                    }

                    break;

                //EB 读通信协议回传
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;

                        byte[] Bytes = _rpack.Bytes;
                        int p = 0;


                        // A valid reply is exactly three bytes: CAN protocol, RS485 protocol and
                        // mode. Any other length sets all three to -1.
                        if (Bytes.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = Bytes[p++];
                            BMSInstance.ProtocolSetting.RS485Protocol = Bytes[p++];
                            BMSInstance.ProtocolSetting.Mode = Bytes[p++];
                            
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode =- 1;
                        }

                    }

                    break;

                //60 读取协议列表
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;

                        byte[] Bytes = _rpack.Bytes;
                        //依次解析CAN协议条目数、协议序号，RS485协议条目数、协议序号
                        int p = 0;

                        // The payload is a CAN count followed by that many serial bytes, then an
                        // RS485 count followed by its serial bytes. With {2, 5, 7, 1, 9}, CAN gets
                        // serials 5 and 7 and RS485 gets 9.
                        Byte cannum = Bytes[p++];
                        BMSInstance.CANProtocolNumber = cannum;
                        for (int i = 0; i < cannum; i++)
                        {
                            // Items are appended to the existing lists. This branch does not clear
                            // them before adding.
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(Bytes[p++]));//协议列表初始化
                        }

                        byte rs485number = Bytes[p++];
                        BMSInstance.RS485ProtocolNumber = rs485number;
                        for (int i = 0; i < rs485number; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(Bytes[p++]));//协议列表初始化
                        }

                    }
                    break;

                //61 读取当前协议名字
                case 0x61:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;

                        byte[] Bytes = _rpack.Bytes;
                        //依次解析当前列表条目数、协议序号、协议名字
                        int p = 0;

                        string protocol_str = string.Empty;
                        // The reply starts with a count. PACKCOMMAND is read as the request: byte
                        // 1 picks the list (0 for CAN, 1 for RS485), byte 2 is the requested
                        // count, and the bytes from index 3 are the requested serials.
                        byte num = Bytes[p++];
                        byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        // Names are applied only when the reply count matches the requested count.
                        // Otherwise the reply is acknowledged but no name changes.
                        if (_rpack.PACKCOMMAND[1] == 0 && num == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < num; i++)
                            {
                                // First needs each requested serial to exist in the list filled by
                                // 0x60. If a serial is missing, First throws, and this branch has
                                // no catch.
                                ProtocolItem item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                int index = BMSInstance.CANProtocolList.IndexOf(item);
                                // Each name is a serial byte followed by its text up to a 0 byte,
                                // and the search resumes from the previous terminator. With Bytes
                                // {2, 5, 'A', 'B', 0, 7, 'C', 0} and serials {5, 7}, the name for
                                // 5 is "AB", then p moves to 4, and the name for 7 is "C".
                                int next_index = Array.IndexOf(Bytes, serials[i], p);
                                if (next_index == -1)
                                {
                                    //没找到协议名
                                    BMSInstance.CANProtocolList[index].ProtocolName = null;
                                }
                                else
                                {
                                    // p moves to the serial's position and then to the end of its
                                    // name. The next serial is searched only after this name, so a
                                    // serial byte value that appears inside an earlier name is
                                    // skipped.
                                    p = next_index;
                                    int end_index = Array.IndexOf(Bytes, (Byte)0, p + 1);
                                    //当00字符没有发现的话，就取全部的，其实这不符合标准协议格式
                                    if (end_index == -1)
                                    {
                                        // With no 0 terminator after the serial, the name runs to
                                        // the end of the payload.
                                        end_index = Bytes.Length;
                                    }
                                    p = end_index;

                                    Byte[] byte_protocol = Bytes.Skip(next_index + 1).Take(end_index - next_index - 1).ToArray();

                                    // The hex string starts with "E" exactly when the first name
                                    // byte is between 0xE0 and 0xEF, which is the lead byte range
                                    // of three-byte UTF-8 sequences. Such names are decoded as
                                    // UTF-8 and all others as GB2312. An empty name yields an
                                    // empty string either way.
                                    if (BitConverter.ToString(byte_protocol).Replace("-", "").StartsWith("E"))
                                    {
                                        //utf8
                                        protocol_str = Encoding.UTF8.GetString(byte_protocol);
                                    }
                                    else
                                    {
                                        //GB2312
                                        protocol_str = Encoding.GetEncoding("GB2312").GetString(byte_protocol);
                                    }

                                    // The name is written to the list item found by serial, not by
                                    // reply position, so reply order does not matter as long as
                                    // each serial is present.
                                    BMSInstance.CANProtocolList[index].ProtocolName = protocol_str;
                                }


                            }
                        }
                        else if (_rpack.PACKCOMMAND[1] == 1 && num == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < num; i++)
                            {
                                ProtocolItem item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                int index = BMSInstance.RS485ProtocolList.IndexOf(item);//根据serial，在list中查找
                                
                                // The RS485 branch repeats the CAN logic with the RS485 list. The
                                // search for each serial starts at p, which is 1 after the count
                                // byte for the first serial.
                                int next_index = Array.IndexOf(Bytes, serials[i],p); //Bytes初始为0，这里找到serial在Bytes中的位置
                                if (next_index == -1)
                                {
                                    //没找到协议名
                                    BMSInstance.RS485ProtocolList[index].ProtocolName = null;
                                }
                                else
                                {
                                    // Cursor handling is the same as in the CAN branch: jump to
                                    // the serial, then past its terminator.
                                    p = next_index;
                                    int end_index = Array.IndexOf(Bytes, (Byte)0, p + 1);
                                    //当00字符没有发现的话，就取全部的，其实这不符合标准协议格式
                                    if (end_index == -1)
                                    {
                                        end_index = Bytes.Length;
                                    }
                                    p = end_index;

                                    // The name bytes are the ones strictly between the serial and
                                    // its terminator.
                                    Byte[] byte_protocol = Bytes.Skip(next_index + 1).Take(end_index - next_index - 1).ToArray();

                                    // Same UTF-8 or GB2312 choice based on the first name byte as
                                    // in the CAN branch.
                                    if (BitConverter.ToString(byte_protocol).Replace("-", "").StartsWith("E"))
                                    {
                                        //utf8
                                        protocol_str = Encoding.UTF8.GetString(byte_protocol);
                                    }
                                    else
                                    {
                                        //GB2312
                                        protocol_str = Encoding.GetEncoding("GB2312").GetString(byte_protocol);
                                    }

                                    // Stored on the RS485 item whose serial matched.
                                    BMSInstance.RS485ProtocolList[index].ProtocolName = protocol_str;
                                }
                            }
                        }

                    }
                    break;



                //62 读取通讯协议
                case 0x62:
                    if (_rpack.Bytes != null)
                    {
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;

                        byte[] Bytes = _rpack.Bytes;
                        //依次解析CAN协议序号、RS485协议序号
                        int p = 0;
                        // A valid reply is exactly two bytes: the active CAN serial and the active
                        // RS485 serial. Each is turned into an index into the lists filled by
                        // 0x60.
                        if (Bytes.Length == 2)
                        {
                            byte canTempSerial =Bytes[p++];
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial==canTempSerial)
                                {
                                    // The stored value is the list position, not the serial. If no
                                    // item matches, CanProtocol keeps its previous value.
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }

                            byte rs485TempSerial = Bytes[p++];
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == rs485TempSerial)
                                {
                                    // Same lookup for RS485: the first matching index wins, and
                                    // with no match RS485Protocol is left unchanged.
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }

                            // Mode is set to -2 by this reply whatever its length, while 0xEB
                            // stores a real mode byte or -1.
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            // A reply of the wrong length resets both protocol indices to -1 and
                            // Mode to -2.
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }

                    }

                    break;

                #endregion
                default:
                    if (_rpack.Bytes != null)
                    {

                        // Command bytes without their own case are handled generically. A nonzero
                        // num shows the error flag for two seconds and leaves the switch without
                        // acknowledging the reply to TaskManager.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {

                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;

                            });
                            // This break leaves the switch, so the acknowledgement and success
                            // flash below run only when num is 0.
                            break;
                        }
                        var _packIndex = SimpleIoc.Default.GetInstance<TaskManager>();
                        _packIndex.communication = 0;
                        _packIndex.Analysed = true;
                        // On success the reply is acknowledged and ShowSuccess is raised for one
                        // second on a background task.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;

                        });
                    }
                    break;
                    #endregion
            }
        }
    }
}
