/*
 * Decodes each reply frame from a battery management unit on the RS232 link and writes the results
 * into the shared BMSInstance model, the TaskManager and the UI. AnalyseData switches on the
 * frame's command byte: 0x42 and 0x44 carry live analog and alarm data, 0xA1 carries stored board
 * records, 0xC1, 0xC2 and 0xB1 carry version, vendor and clock text, and the 0xD0–0xE9 group plus
 * a few 0xA/0xB codes acknowledge or return protection settings. Branches that accept a reply
 * clear TaskManager.communication and set Analysed. Changes to observable collections are
 * marshalled to the UI thread through DispatcherHelper, while scalar properties are set on the
 * calling thread. Some branches rely on earlier ones: 0x44 only applies per-cell alarms once 0x42
 * has built a cell list of the same length.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using log4net;

using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_232_BK_V1 : RS232Protocal
    {
        /// <summary>
        /// Entry point for every parsed frame. It reads `_rpack.cmd`, `Bytes`, `adr`, `InfoLen`,
        /// `num` and `PACKCOMMAND`, and reports results only through side effects on BMSInstance,
        /// TaskManager and messenger tokens. A frame whose Bytes is null does nothing in any branch
        /// except 0xA1, where it also ends board-record reading. Monitoring data is always written
        /// at index `SelectPack - 1`, so SelectPack is treated as a 1-based pack number that must
        /// already lie inside MonitoringData, MalfunctionState, ProtectionState and WarnningState.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Each case returns through `break`. An exception thrown outside the 0x44 and 0xA1 try
            // blocks goes back to the caller, for example from indexing past the end of a short
            // payload in the fixed-layout setting replies.
            switch (_rpack.cmd)
            {
                // The first payload byte is passed to InitPACKS, which sizes the pack list. Only a
                // non-null payload is handled, and an empty array would throw on `Bytes[0]`.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Setting communication to 0 and Analysed to true is the pair of
                        // TaskManager writes that each accepting branch performs. The 0x42 and
                        // 0x44 failure paths skip it and increment errIndex instead.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                // Live analog data for one pack. After the decoded frame passes a voltage
                // plausibility check, it fills MonitoringData for the selected pack, rebuilds the
                // cell and temperature lists on the UI thread and publishes the entry as
                // CurrentMonitoringData.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // The second constructor argument is true when the first PACKCOMMAND byte
                        // is 0xFF. Only `packs[0]` is read afterwards, so any further packs the
                        // constructor decodes are ignored here.
                        PACKAnalog _analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                        if (_analog != null && _analog.packs[0] != null)
                        {
                            // The cell voltages are summed so the result can be checked against
                            // the pack total. Both values are in the same raw unit, since they are
                            // compared before any scaling.
                            var _sVTotal = 0.0;
                            // CurrentAdr is only updated after the constructor and the null check
                            // on packs[0] succeed, so a frame that fails to decode leaves the
                            // previous address in place.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            foreach (var sv in _analog.packs[0].SingleBatteryVoltages)
                            {
                                _sVTotal += sv;
                            }
                            // The frame is accepted only if the cell sum lies within ±20% of the
                            // reported pack total. With PackAllVoltage 52000 the window is 41600
                            // to 62400, so sixteen cells of 3300 (sum 52800) pass and a sum of
                            // 40000 is dropped. An empty cell list sums to 0 and fails whenever
                            // the total is positive.
                            if (_sVTotal < _analog.packs[0].PackAllVoltage * 0.8 || _sVTotal > _analog.packs[0].PackAllVoltage * 1.2)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                // A rejected frame marks the run as failed and increments
                                // errIndex. It leaves communication and Analysed untouched, and
                                // the `break` exits the switch before any monitoring field is
                                // overwritten.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                break;
                            }
                            // Raw values are scaled into display units: the total is divided by
                            // 1000 (52000 → 52.0) and the current by 100 (signed, so -1500 →
                            // -15.0). SOH, SOC, cycles and both capacities are copied without
                            // scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = _analog.packs[0].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = _analog.packs[0].PackCurrent / 100.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = _analog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = _analog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = _analog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = _analog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = _analog.packs[0].PackFullyCapacity;
                            // The cell list, extremes and voltage spread are refreshed only when
                            // the frame reports at least one cell. With BatteryNum 0 the previous
                            // cell data stays as it was.
                            if (_analog.packs[0].BatteryNum > 0)
                            {
                                // The collection rebuild runs on the UI thread because
                                // SingleBatteries is an observable collection bound to the view.
                                // The lambda reads `BMSInstance.SelectPack` when it runs, not when
                                // it is queued.
                                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                    // When cells already exist, their alarm and balancing flags
                                    // are copied out first. Those flags come from 0x44 replies,
                                    // and clearing the list would otherwise reset them to defaults
                                    // until the next 0x44 arrives.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> AlarmBackup = new ObservableCollection<PACKData.AlarmEnum>();
                                        ObservableCollection<bool> IsBalancedBackup = new ObservableCollection<bool>();
                                        foreach(var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            AlarmBackup.Add(item.Alarm);
                                            IsBalancedBackup.Add(item.IsBalanced);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < _analog.packs[0].BatteryNum; i++)
                                        {
                                            // Each rebuilt cell is numbered from 1 and takes the
                                            // saved flags by position. If the pack grew from 15 to
                                            // 16 cells, cells 1–15 keep their old alarm and
                                            // balance state, and cell 16 gets the enum default and
                                            // false.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, _analog.packs[0].SingleBatteryVoltages[i], i < AlarmBackup.Count ? AlarmBackup[i] : default(PACKData.AlarmEnum), i < IsBalancedBackup.Count && IsBalancedBackup[i]));
                                        }
                                    }
                                    else
                                    {
                                        // On the first frame there is nothing to preserve, so
                                        // cells are created with the constructor's default alarm
                                        // and balance state.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < _analog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, _analog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });
                                // The extremes are computed immediately from the raw array rather
                                // than from the collection, because the collection is only rebuilt
                                // later on the UI thread. The spread therefore reflects this frame
                                // even before the list refresh runs.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = _analog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = _analog.packs[0].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first matching position, so with
                                // duplicate extremes the lowest cell wins. The +1 turns the index
                                // into a 1-based cell number: a maximum at index 3 is reported as
                                // cell 4.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(_analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(_analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            // Temperatures follow the same preserve-and-rebuild pattern as the
                            // cells and are skipped when the frame reports no sensors.
                            if (_analog.packs[0].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> AlarmBackup = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            AlarmBackup.Add(item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < _analog.packs[0].TemperatureNum; i++)
                                        {
                                            // The last two readings are labelled as the MOS and
                                            // environment sensors, and all earlier ones get
                                            // numbered cell labels. With TemperatureNum 6 the
                                            // labels are Header1–Header4, MOS, ENV. With
                                            // TemperatureNum 1 the only sensor falls on the `Num -
                                            // 1` branch and is labelled ENV.
                                            if (i < _analog.packs[0].TemperatureNum - 2)
                                            {
                                                // A raw reading has 2730 subtracted and is then
                                                // divided by 10, rounded to one decimal: raw 2980
                                                // gives 25.0, and raw 2700 gives -3.0. The saved
                                                // alarm is reapplied by position, defaulting to
                                                // value 0 when the list grew.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((_analog.packs[0].Temperatures[i] - 2730) / 10.0, 1), (PACKData.AlarmEnum)(i < AlarmBackup.Count() ? (int)AlarmBackup[i] : 0)));
                                            }
                                            else if (i == _analog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((_analog.packs[0].Temperatures[i] - 2730) / 10.0, 1), (PACKData.AlarmEnum)(i < AlarmBackup.Count() ? (int)AlarmBackup[i] : 0)));
                                            }
                                            else if (i == _analog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((_analog.packs[0].Temperatures[i] - 2730) / 10.0, 1), (PACKData.AlarmEnum)(i < AlarmBackup.Count() ? (int)AlarmBackup[i] : 0)));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < _analog.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < _analog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((_analog.packs[0].Temperatures[i] - 2730) / 10.0, 1)));
                                            }
                                            else if (i == _analog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((_analog.packs[0].Temperatures[i] - 2730) / 10.0, 1)));
                                            }
                                            else if (i == _analog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((_analog.packs[0].Temperatures[i] - 2730) / 10.0, 1)));
                                            }
                                        }
                                    }
                                });
                            }
                            // CurrentMonitoringData is pointed at the selected pack's entry, so
                            // views bound to it switch when SelectPack changes. This happens only
                            // after the voltage check has passed.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // This branch is reached when the analog constructor gives no first
                            // pack. It logs (if enabled), marks the run as failed and counts an
                            // error, without acknowledging the frame.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                // Alarm and status frame. It overlays per-cell and per-sensor alarms onto the
                // lists built by 0x42, decodes state bits into PackStates and three message
                // strings, and, when parallel monitoring is on, may append a history row and write
                // it to the database.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        // Any exception while decoding or applying the alarm frame is caught below
                        // and handled like a rejected frame, so a bad 0x44 reply cannot escape to
                        // the caller.
                        try
                        {
                            PACKAlarms _alarms = new PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                            if (_alarms != null && _alarms.packs[0] != null)
                            {
                                // VAlarm holds the pack total-voltage alarm state taken straight
                                // from the decoded frame.
                                BMSInstance.VAlarm = _alarms.packs[0].PACKAllVoltage;
                                // Two equalisation bytes are expanded by BalancedStatus2Array into
                                // a per-cell flag array. The array is indexed with the same `i` as
                                // the cell alarms in the loop below.
                                bool[] balancedTmp = BalancedStatus2Array(new byte[] { _alarms.packs[0].EqualisationStates1, _alarms.packs[0].EqualisationStates2 });
                                // Per-cell alarms are applied only when the current cell list has
                                // exactly as many entries as the frame has alarms. Before the
                                // first 0x42 reply, or after a cell count change, they are skipped
                                // rather than mismatched.
                                if (_alarms.packs[0].SingleBatteryAlarms != null&& BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == _alarms.packs[0].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < _alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = _alarms.packs[0].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balancedTmp[i];
                                    }
                                }
                                // The same length guard applies to sensors, so temperature alarms
                                // land on the sensor with the same position in the list built by
                                // 0x42, including the MOS and ENV entries.
                                if (_alarms.packs[0].TemperatureAlarms != null&& BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == _alarms.packs[0].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < _alarms.packs[0].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = _alarms.packs[0].TemperatureAlarms[i];
                                    }
                                }
                                // Each flag is one bit test: FullyCharge is bit 0x80 of
                                // ProtectStates2, and InstructionsStates bits 0x01, 0x02, 0x04,
                                // 0x20 and 0x80 drive Limit, the charge MOS, the discharge MOS,
                                // ACin and Heater. For example, InstructionsStates 0x06 sets both
                                // MOS states on and the rest off.
                                BMSInstance.PackStates.FullyCharge = (_alarms.packs[0].ProtectStates2 & 0x80) == 0x80;
                                BMSInstance.PackStates.UpdateChargeMOSState((_alarms.packs[0].InstructionsStates & 0x02) == 0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((_alarms.packs[0].InstructionsStates & 0x04) == 0x04);
                                BMSInstance.PackStates.Heater = (_alarms.packs[0].InstructionsStates & 0x80) == 0x80;
                                BMSInstance.PackStates.ACin = (_alarms.packs[0].InstructionsStates & 0x20) == 0x20;
                                BMSInstance.PackStates.Limit = (_alarms.packs[0].InstructionsStates & 0x01) == 0x01;
                                // The charge and discharge flags come from the sign of the current
                                // stored by the last 0x42 frame, not from this frame. A current of
                                // exactly 0 leaves both false.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                                // LED alarm and limit enable are set bits that read inverted, so
                                // ControlStates 0x20 disables the LED alarm. The beep alarm reads
                                // directly, with bit 0x01 enabling it.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((_alarms.packs[0].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(!((_alarms.packs[0].ControlStates & 0x10) == 0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable((_alarms.packs[0].ControlStates & 0x01) == 0x01);
                                // Fault, protection and warning texts are stored per pack at
                                // `SelectPack - 1`. They are then copied into the Current*
                                // properties so the view shows the selected pack.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(_alarms.packs[0].ErrStates);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(_alarms.packs[0].ProtectStates1, _alarms.packs[0].ProtectStates2, _alarms.packs[0].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(_alarms.packs[0].AlarmStates1, _alarms.packs[0].AlarmStates2);
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                // History recording runs only when parallel monitoring is enabled.
                                // The condition below then limits how often a row is appended.
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    // The condition reduces to: not polling, or polling with a
                                    // selected pack different from the last recorded `pack`, or
                                    // polling with only one pack. Repeated frames for the same
                                    // pack during multi-pack polling therefore add no row until
                                    // the selection moves on.
                                    if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                    {
                                        // A row is added only when the frame's first PACKCOMMAND
                                        // byte equals SelectPack. Because of this, a reply tagged
                                        // for another pack does not record the selected pack's
                                        // data.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            // Storing SelectPack in `pack` is what the polling
                                            // test above compares against on the next frame.
                                            pack = BMSInstance.SelectPack;
                                            var tm=SimpleIoc.Default.GetInstance<TaskManager>();
                                            // The GenColumn message is sent once per TaskManager
                                            // lifetime, guarded by GenedColumn, before the first
                                            // row is created.
                                            if (!tm.GenedColumn)
                                            {
                                                Messenger.Default.Send<object>(new object { }, "GenColumn");
                                                tm.GenedColumn = true;
                                            }
                                            // The snapshot copies the monitoring values and
                                            // message strings already updated above. Here, the
                                            // ordering matters: the alarm texts must be set before
                                            // this block for the row to carry them.
                                            SinglePackData singlePackData = new SinglePackData();
                                            singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            // The row number is the current row count plus one,
                                            // read on this thread. Because the add happens later
                                            // on the UI thread, two frames queued before either
                                            // add runs could read the same count.
                                            singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // The timestamp uses the current culture's default
                                            // DateTime format, so the stored text varies with
                                            // machine settings.
                                            singlePackData.DataTime = DateTime.Now.ToString();
                                            singlePackData.PackNo = BMSInstance.SelectPack;
                                            singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                            singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                            // Cell voltages and temperatures are read from the
                                            // observable collections. A 0x42 rebuild still queued
                                            // on the UI thread may not be reflected yet.
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                singlePackData.SingleBMSVoltages.Add(item.Voltage);
                                            }
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                singlePackData.Temperatures.Add(item.Temperature);
                                            }
                                            // When database writing is on, the first written row
                                            // creates a table named from the local time in
                                            // yyyyMMddHHmmss form (14 digits). Column counts are
                                            // taken from this row's cell and sensor counts.
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (!tm.CreatedTable)
                                                {
                                                    tm.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    // Table columns are fixed at creation, so rows
                                                    // written afterwards are expected to have the same
                                                    // cell and temperature counts as this first row.
                                                    tm.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                                    tm.CreatedTable = true;
                                                }
                                                tm.InsertData(singlePackData);
                                            }
                                            // The row is appended on the UI thread, and ScrollLast
                                            // is sent afterwards so the history list scrolls to
                                            // the new entry.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(singlePackData);
                                                Messenger.Default.Send<object>(new object { }, "ScrollLast");
                                            });
                                        }
                                    }
                                }
                                // The frame is acknowledged only after all state updates, so
                                // TaskManager sees Analysed only when the alarm frame was fully
                                // applied.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                // This branch is reached when the alarm constructor gives no first
                                // pack; it is treated the same as the voltage-check failure in
                                // 0x42.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                        catch (Exception exc)
                        {
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + exc.ToString());
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                // The version reply must be exactly 20 bytes. Other lengths are ignored entirely,
                // so neither the version nor the acknowledgement is updated.
                case 0xC1:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // All 20 bytes are read as ASCII, and NUL padding and every space are
                        // removed, including spaces inside the text. For example, "V1 .2\0\0"
                        // becomes "V1.2".
                        string _SoftWareVersion = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ","");
                        BMSInstance.SoftWareVersion = _SoftWareVersion;
                    }
                    break;
                // The vendor reply must be exactly 40 bytes. The text is split into a 20-character
                // vendor part and an info part whose length comes from InfoLen.
                case 0xC2:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The character count is half of InfoLen. With InfoLen 80 the count is 40:
                        // characters 0–19 go to the vendor text and 20–39 to the info text.
                        int iAllLenth = _rpack.InfoLen / 2;
                        byte[] bytVender = new byte[20];
                        bool bPack = false;
                        // InfoLen must be at least 40 here, because a smaller value makes
                        // iInfoLenth negative and the array allocation throws. `bytInfo` and
                        // `bytVender` are otherwise never filled.
                        int iInfoLenth = iAllLenth - 20;
                        byte[] bytInfo = new byte[iInfoLenth];
                        string szVender = string.Empty;
                        string szInfo = string.Empty;
                        // Each character is taken by decoding the whole 40-byte buffer and picking
                        // one character. So `i` must stay below 40, which holds only while InfoLen
                        // is at most 80.
                        for (int i = 0; i < iAllLenth; i++)
                        {
                            if (i <= 19)
                            {
                                string tmp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                szVender += tmp;
                            }
                            else
                            {
                                bPack = true;
                                if ((i - 20) < iInfoLenth)
                                {
                                    string tmp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    szInfo += tmp;
                                }
                            }
                        }
                        szVender = szVender.Replace("\0", "").Replace(" ", "");
                        // Info text is published only when the count exceeded 20. With InfoLen 40,
                        // only the vendor string is updated and PACKInfo keeps its old value.
                        if (bPack)
                        {
                            szInfo = szInfo.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = szInfo;
                        }
                        BMSInstance.BMSInfo = szVender;
                    }
                    break;
                // One stored board record per frame. The first three branches end record reading
                // and resume polling: an empty payload (end of records), a null payload, and any
                // decoding exception.
                case 0xA1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty payload is how the end of the record stream is signalled.
                        // Reading is stopped and ContinuePolling(true) restarts live polling
                        // before the switch exits.
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager tm_ = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tm_.ContinuePolling(true);
                            break;
                        }
                        try
                        {
                            // Layout: six date-time bytes, a cell count and that many 2-byte cell
                            // voltages, a sensor count and that many 2-byte temperatures, current,
                            // total voltage, remaining and full capacity (2 bytes each), then six
                            // status bytes. All multi-byte values are big-endian.
                            byte[] bytesall = _rpack.Bytes;
                            SinglePackData data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            int index = 0;
                            string temps = string.Empty;
                            // The year byte is added to 2000 and the fields are joined without
                            // zero padding, unlike the 0xB1 clock text. A month byte of 3
                            // therefore appears as "3", not "03".
                            temps += (bytesall[index++] + 2000)+"-";
                            temps += bytesall[index++]+"-";
                            temps += bytesall[index++]+" ";
                            temps += bytesall[index++]+":";
                            temps += bytesall[index++]+":";
                            temps += bytesall[index++];
                            data.DataTime = temps;
                            // The record index is the current board record count plus one, read
                            // before the UI-thread add.
                            data.Index = BMSInstance.BoardData.Count() + 1;
                            var _numCell = bytesall[index++];
                            for (int i = 0; i < _numCell; i++)
                            {
                                // Each cell voltage is the high byte shifted left 8 plus the low
                                // byte; bytes 0x0C, 0xE4 give 3300. The value is stored unscaled.
                                data.SingleBMSVoltages.Add((ushort)((bytesall[index++] << 8) + bytesall[index++]));
                            }
                            var _numTemp = bytesall[index++];
                            for (int i = 0; i < _numTemp; i++)
                            {
                                // The same 2730 offset and divide-by-10 as the live data is used,
                                // without rounding; bytes 0x0B, 0xA4 (2980) give 25.0.
                                var _temp = ((ushort)((bytesall[index++] << 8) + bytesall[index++]) - 2730) / 10.0;
                                data.Temperatures.Add(_temp);
                            }
                            // Current is read as a signed 16-bit value before scaling, so bytes
                            // 0xFF, 0x9C give -100, which becomes -1.0. Voltage is divided by
                            // 1000, and both capacities are multiplied by 10.
                            data.Current = (short)((bytesall[index++] << 8) + bytesall[index++]) / 100.0;
                            data.TotalVoltage = (ushort)((bytesall[index++] << 8) + bytesall[index++]) / 1000.0;
                            data.RemainingCapacity = (ushort)((bytesall[index++] << 8) + bytesall[index++])*10;
                            data.FullCapacity = (ushort)((bytesall[index++] << 8) + bytesall[index++])*10;
                            // SOC is remaining over full capacity as a whole percent, clamped to
                            // 0–100. For example, 5000 of 10000 gives 50.
                            var _soc= Math.Round(data.RemainingCapacity / data.FullCapacity * 100.0, 0);
                            if (_soc > 100)
                                _soc = 100;
                            if (_soc < 0)
                                _soc = 0;
                            data.SOC = _soc;
                            // The six trailing status bytes are consumed in a fixed order.
                            // Charge-close, discharge-close and protect bytes feed GetProtectStr,
                            // the error byte feeds GetFaultStr, and the two alarm bytes feed
                            // GetAlarmStr.
                            var _bChgClose = bytesall[index++];
                            var _bDChgClose = bytesall[index++];
                            var _bErrStat = bytesall[index++];
                            var _bAlarmStat0 = bytesall[index++];
                            var _bAlarmStat1 = bytesall[index++];
                            var _bProtectStat = bytesall[index++];
                            // A record with zero cells makes Max throw. The catch below then ends
                            // record reading just as it does for a truncated payload.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                            data.ErrMsg = GetFaultStr(_bErrStat);
                            data.ProtectMsg = GetProtectStr(_bChgClose, _bDChgClose, _bProtectStat);
                            data.WarnningMsg = GetAlarmStr(_bAlarmStat0, _bAlarmStat1);
                            // GenBoardColumn carries the cell and sensor counts so the record grid
                            // can build its columns. This method only reads the flag and never
                            // sets it.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                            // The record is added on the UI thread and ScrollLast1 is sent to
                            // scroll the record list.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send<object>(new object { }, "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            TaskManager tm_ = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords =false;
                            tm_.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        TaskManager tm_ = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        tm_.ContinuePolling(true);
                    }
                    break;
                // Device clock reply. The first six bytes are formatted as year-month-day
                // hour:minute:second, with the year added to 2000.
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _data = _rpack.Bytes;
                        string _timeStr = string.Empty;
                        // The year is written without padding. Each later field uses "D2" so
                        // single digits gain a leading zero, so 7 is written as "07".
                        _timeStr += _data[0] + 2000;
                        _timeStr += "-";
                        _timeStr += _data[1].ToString("D2");
                        _timeStr += "-";
                        _timeStr += _data[2].ToString("D2");
                        _timeStr += " ";
                        _timeStr += _data[3].ToString("D2");
                        _timeStr += ":";
                        _timeStr += _data[4].ToString("D2");
                        _timeStr += ":";
                        _timeStr += _data[5].ToString("D2");
                        BMSInstance.BMSTime = _timeStr;
                        // The success flag is raised on a background task for one second and then
                        // cleared. The method returns without waiting for it.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                #region 读取设定的值
                // The (n/16) suffixes report progress through a 16-step settings sequence. Write
                // acknowledgements set "Writing" and read replies set "Reading". The step numbers
                // do not follow the opcode order: 0xD4 is step 4 and 0xD6 is step 3.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A non-zero `num` in the reply shows the error banner for two seconds and
                        // clears ShowExecuting. The progress text below is still updated either
                        // way.
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/16)";
                    }
                    break;
                // First voltage setting group into FormCfg1[0]. Layout: one enable byte (non-zero
                // means enabled), three big-endian words for warning, protection and recovery, and
                // one delay byte.
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[0].IsEnable = _data[index++] == 0 ? false : true;
                        // The word is divided by 1000 and rounded to two decimals before being
                        // passed as text; bytes 0x0E, 0x10 (3600) give "3.6".
                        UInt16 _volWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(_volWar1 / 1000.0, 2)).ToString());
                        UInt16 _volP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(_volP1 / 1000.0, 2)).ToString());
                        UInt16 _volPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(_volPR1 / 1000.0, 2)).ToString());
                        // The delay byte is multiplied by 100, so a byte of 5 becomes "500".
                        var _volPD1 = _data[index++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((_volPD1 * 100).ToString());
                    }
                    break;
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/16)";
                    }
                    break;
                // Same layout as 0xD1, written into FormCfg1[1].
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[1].IsEnable = _data[index++] == 0 ? false : true;
                        UInt16 _volWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(_volWar1 / 1000.0, 2)).ToString());
                        UInt16 _volP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(_volP1 / 1000.0, 2)).ToString());
                        UInt16 _volPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(_volPR1 / 1000.0, 2)).ToString());
                        var _volPD1 = _data[index++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((_volPD1 * 100).ToString());
                    }
                    break;
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/16)";
                    }
                    break;
                // Same layout as 0xD1, written into FormCfg1[2].
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[2].IsEnable = _data[index++] == 0 ? false : true;
                        UInt16 _volWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(_volWar1 / 1000.0, 2)).ToString());
                        UInt16 _volP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(_volP1 / 1000.0, 2)).ToString());
                        UInt16 _volPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(_volPR1 / 1000.0, 2)).ToString());
                        var _volPD1 = _data[index++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((_volPD1 * 100).ToString());
                    }
                    break;
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/16)";
                    }
                    break;
                // Same layout as 0xD1, written into FormCfg1[3].
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[3].IsEnable = _data[index++] == 0 ? false : true;
                        UInt16 _volWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(_volWar1 / 1000.0, 2)).ToString());
                        UInt16 _volP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(_volP1 / 1000.0, 2)).ToString());
                        UInt16 _volPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(_volPR1 / 1000.0, 2)).ToString());
                        var _volPD1 = _data[index++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((_volPD1 * 100).ToString());
                    }
                    break;
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/16)";
                    }
                    break;
                // This group goes into BmsCfgs[0] as raw numbers: protection and recovery words
                // without scaling, and the delay byte times 100.
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = _data[index++] == 0 ? false : true;
                        UInt16 _volP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(_volP1);
                        UInt16 _volPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(_volPR1);
                        var _volPD1 = _data[index++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(_volPD1 * 100);
                    }
                    break;
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/16)";
                    }
                    break;
                // The two words are read as signed 16-bit values and stored as absolute values in
                // BmsCfgs[2]. For example, bytes 0xFF, 0x38 (-200) are stored as 200.
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = _data[index++] == 0 ? false : true;
                        Int16 _volP1 = (Int16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(_volP1));
                        Int16 _volPR1 = (Int16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(_volPR1));
                        var _volPD1 = _data[index++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(_volPD1 * 100);
                    }
                    break;
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/16)";
                    }
                    break;
                // Two temperature groups share one enable byte: the first three words go to
                // FormCfg2[0], and the next three to FormCfg2[2] with the same enable state.
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[0].IsEnable = _data[index++] == 0 ? false : true;
                        UInt16 _tmpWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        // Temperatures are divided by 10, rounded, and then have 273 subtracted.
                        // Bytes 0x0C, 0x9E (3230) give "50", and 2600 gives "-13".
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(_tmpWar1 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(_tmpP1 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(_tmpPR1 / 10.0, 2) - 273).ToString());
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        UInt16 _tmpWar2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(_tmpWar2 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpP2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(_tmpP2 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpPR2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(_tmpPR2 / 10.0, 2) - 273).ToString());
                    }
                    break;
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/16)";
                    }
                    break;
                // Same two-group layout as 0xDD, written into FormCfg2[1] and FormCfg2[3] with a
                // shared enable byte.
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[1].IsEnable = _data[index++] == 0 ? false : true;
                        UInt16 _tmpWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(_tmpWar1 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(_tmpP1 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(_tmpPR1 / 10.0, 2) - 273).ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        UInt16 _tmpWar2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(_tmpWar2 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpP2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(_tmpP2 / 10.0, 2) - 273).ToString());
                        UInt16 _tmpPR2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(_tmpPR2 / 10.0, 2) - 273).ToString());
                    }
                    break;
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/16)";
                    }
                    break;
                // Here, a signed power word is stored as its absolute value in
                // BmsCfgs[2].Configs[3]. The following byte is multiplied by 25, so 4 becomes 100.
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        Int16 _Power = (Int16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(_Power));
                        var _Cap = _data[index++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(_Cap * 25);
                    }
                    break;
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/16)";
                    }
                    break;
                // Only the first byte is read. It is multiplied by 25 into BmsCfgs[2].Configs[5],
                // so a byte of 2 gives 50.
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        var _Time = _data[index];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(_Time * 25);
                    }
                    break;
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/16)";
                    }
                    break;
                // Here, a voltage word divided by 1000 and a raw SOC word are stored in
                // BmsCfgs[3].Configs[2] and [3]; 48000 gives 48.0.
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        UInt16 _volReal = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(_volReal / 1000.0);
                        UInt16 _Soc = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(_Soc);
                    }
                    break;
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/16)";
                    }
                    break;
                // Same layout as 0xA0, written into BmsCfgs[3].Configs[0] and [1].
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        UInt16 _volReal = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(_volReal / 1000.0);
                        UInt16 _Soc = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(_Soc);
                    }
                    break;
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/16)";
                    }
                    break;
                // BmsCfgs[1] receives a voltage word divided by 1000, a raw second word and a raw
                // single byte, in that order.
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        UInt16 _volW = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(_volW / 1000.0);
                        UInt16 _toutW = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(_toutW);
                        var _actW = _data[index++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(_actW);
                    }
                    break;
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/16)";
                    }
                    break;
                // One temperature group with its own enable byte goes into FormCfg2[4]. The inner
                // `break` leaves the switch just as the outer one would.
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[4].IsEnable = _data[index++] == 0 ? false : true;
                        var _tmpWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(_tmpWar1 / 10.0, 2) - 273).ToString());
                        var _tmpP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(_tmpP1 / 10.0, 2) - 273).ToString());
                        var _tmpPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(_tmpPR1 / 10.0, 2) - 273).ToString());
                        break;
                    }
                    break;
                // ShowExecuting is cleared before `num` is checked, so from here through 0xE9 it
                // is cleared even on success.
                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(15/16)";
                    }
                    break;
                // The first group goes to FormCfg2[6] and the second to FormCfg2[5]. The second
                // group copies the enable state of the first.
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(15/16)";
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[6].IsEnable = _data[index++] == 0 ? false : true;
                        var _tmpWar1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(_tmpWar1 / 10.0, 2) - 273).ToString());
                        var _tmpP1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(_tmpP1 / 10.0, 2) - 273).ToString());
                        var _tmpPR1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(_tmpPR1 / 10.0, 2) - 273).ToString());
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        var _tmpWar2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(_tmpWar2 / 10.0, 2) - 273).ToString());
                        var _tmpP2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(_tmpP2 / 10.0, 2) - 273).ToString());
                        var _tmpPR2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(_tmpPR2 / 10.0, 2) - 273).ToString());
                        break;
                    }
                    break;
                    // The final write acknowledgement clears the progress text instead of showing
                    // a step number.
                    case 0xE8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = string.Empty;
                        break;
                    }
                    break;
                // The final read carries 13 big-endian words of warning-recovery and miscellaneous
                // values, 26 bytes in all. The targets do not follow index order, for example
                // FormCfg1[0], [2], [1], [3], so each word's slot is fixed by its position in the
                // payload.
                case 0xE9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        BMSInstance.ReadStatu = string.Empty;
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        UInt16 _WarVol = (UInt16)((_data[index++] << 8) + _data[index++]);
                        // Voltage recovery words use the same divide-by-1000, two-decimal scaling
                        // as the 0xD1 group.
                        BMSInstance.FormCfg1[0].SetWarnningRecoveryValue((Math.Round(_WarVol / 1000.0, 2)).ToString());
                        UInt16 _W1Vol0 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[2].SetWarnningRecoveryValue((Math.Round(_W1Vol0 / 1000.0, 2)).ToString());
                        UInt16 _W2Vol0 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[1].SetWarnningRecoveryValue((Math.Round(_W2Vol0 / 1000.0, 2)).ToString());
                        UInt16 _W1Vol1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg1[3].SetWarnningRecoveryValue((Math.Round(_W1Vol1 / 1000.0, 2)).ToString());
                        UInt16 _CapDt = (UInt16)((_data[index++] << 8) + _data[index++]);
                        // The fifth and sixth words are stored raw into BmsCfgs[0].Configs[3] and
                        // BmsCfgs[2].Configs[6].
                        BMSInstance.BmsCfgs[0].Configs[3].SetValue(_CapDt);
                        UInt16 _SocVol = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.BmsCfgs[2].Configs[6].SetValue(_SocVol);
                        UInt16 _W1Tmp0 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        // The remaining seven words use the temperature scaling of 0xDD, divide by
                        // 10 then subtract 273, across FormCfg2 entries 4, 0, 2, 1, 3, 5 and 6.
                        BMSInstance.FormCfg2[4].SetWarnningRecoveryValue((Math.Round(_W1Tmp0 / 10.0, 2) - 273).ToString());
                        UInt16 _W1Tmp1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[0].SetWarnningRecoveryValue((Math.Round(_W1Tmp1 / 10.0, 2) - 273).ToString());
                        UInt16 _W2Tmp0 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[2].SetWarnningRecoveryValue((Math.Round(_W2Tmp0 / 10.0, 2) - 273).ToString());
                        UInt16 _W1Tmp1_1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[1].SetWarnningRecoveryValue((Math.Round(_W1Tmp1_1 / 10.0, 2) - 273).ToString());
                        UInt16 _W2Tmp1 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[3].SetWarnningRecoveryValue((Math.Round(_W2Tmp1 / 10.0, 2) - 273).ToString());
                        UInt16 _W1Tmp2 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[5].SetWarnningRecoveryValue((Math.Round(_W1Tmp2 / 10.0, 2) - 273).ToString());
                        UInt16 _W1Tmp3 = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.FormCfg2[6].SetWarnningRecoveryValue((Math.Round(_W1Tmp3 / 10.0, 2) - 273).ToString());
                    }
                    break;
                // Three sample words are multiplied by 10 and assigned to the SetValue property of
                // SystemCfgs[5], which here is a property rather than the SetValue method used on
                // BmsCfgs.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        var _volsmp = (UInt16)((_data[index++] << 8) + _data[index++]);
                        // A word of 0x00, 0x64 (100) is stored as 1000.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = _volsmp * 10;
                        var _tempsmp = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = _tempsmp * 10;
                        var _cursmp = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = _cursmp * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // A single raw word is stored into SystemCfgs[3].Configs[0], and the success
                // banner is shown for one second.
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        var _temp = (UInt16)((_data[index++] << 8) + _data[index++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = _temp;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // The protocol setting is accepted only as exactly three bytes: a CAN code, an
                // RS485 code and a mode byte. Any other length sets all three settings to -1.
                case 0xEB:
                    if(_rpack.Bytes!=null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] _data = _rpack.Bytes;
                        int index = 0;
                        if (_data.Length == 3)
                        {
                            var _canP = _data[index++];
                            var _rs485P = _data[index++];
                            BMSInstance.ProtocolSetting.Mode = _data[index++];
                            // Each code is mapped to its position in the code table, and the last
                            // matching entry wins. If no entry matches, the previous index is kept
                            // unchanged.
                            for (int i = 0; i < CANProtocolCodes.Count(); i++)
                            {
                                if (CANProtocolCodes[i].Code == _canP)
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                            }
                            for (int i = 0; i < RS485ProtocolCodes.Count(); i++)
                            {
                                if (RS485ProtocolCodes[i].Code == _rs485P)
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                            }
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol =-1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;
                #endregion
                // Any other command is treated as a plain acknowledgement. A non-zero `num` shows
                // the two-second error banner and does not acknowledge the frame to TaskManager.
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
                            // Only a zero `num` sets Analysed and resets communication, and it
                            // then shows the one-second success banner.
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
