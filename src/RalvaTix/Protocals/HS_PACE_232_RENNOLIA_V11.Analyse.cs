/*
 * Decodes reply frames from an RS232 battery-management link and writes the results into the
 * shared BMSInstance state. AnalyseData switches on the command byte. Live readings (0x42) and
 * alarm/status bits (0x44) refresh the selected pack's monitoring slot, and 0xA1 appends stored
 * board records one reply at a time. Pairs such as 0xD0/0xD1 through 0xE6/0xE7 acknowledge
 * parameter writes or fill configuration forms during a fifteen-step progress display. Most
 * accepted replies reset TaskManager.communication to 0 and set Analysed, while rejected 0x42/0x44
 * frames raise errIndex and set IsRun to Fail instead. Observable collections are changed through
 * the UI dispatcher, scalar properties on the calling thread, and 0x42 must have built the cell
 * and temperature lists before 0x44 can attach alarms to them.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ioc = GalaSoft.MvvmLight.Ioc;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V11 : Abstract.RS232Protocal
    {
        /// <summary>
        /// Called once per received frame. cmd picks the branch and Bytes is the payload. A nonzero
        /// num makes the write/read branches flash ShowErr, and PACKCOMMAND supplies the extra
        /// bytes that 0x44 and 0x61 compare against. When Bytes is null, every branch except 0xA1
        /// does nothing, so TaskManager is not told that the frame was analysed.
        /// </summary>
        public override void AnalyseData(Interface.RecivePack _rpack)
        {
            // Exceptions not caught inside a branch reach the catch at the end and are rethrown.
            // Assignments made before the throw stay in place, so a short payload can leave a form
            // or list partly updated.
            try
            {
                // Every case label is a distinct command byte. Commands with no case fall to
                // default, which only reports success or failure from num.
                switch (_rpack.cmd)
                {
                    case 0x90://获取pack数量
                        if (_rpack.Bytes != null)
                        {
                            // Only byte 0 is read and passed to InitPACKS; further payload bytes
                            // are ignored. An empty but non-null payload throws here and the outer
                            // catch rethrows it.
                            BMSInstance.InitPACKS(_rpack.Bytes[0]);
                            // This pair recurs in almost every branch. communication goes back to
                            // 0 and Analysed becomes true once a reply has been accepted.
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        }
                        break;
                    // Live reading of the selected pack. The frame is checked first, then scalar
                    // values are written at once, and the cell and temperature collections are
                    // rebuilt through the dispatcher.
                    case 0x42:
                        if (_rpack.Bytes != null)
                        {
                            // PACKAnalog is built from the payload, the frame address and InfoLen.
                            // Only packs[0] is used below, so a frame holding several packs
                            // contributes only its first.
                            Interface.PACKAnalog pack = new Interface.PACKAnalog(_rpack.Bytes, _rpack.adr,_rpack.InfoLen);
                            // When packs[0] is missing, the else branch at the bottom logs a
                            // length error, sets IsRun to Fail and increments errIndex without
                            // touching MonitoringData.
                            if (pack != null && pack.packs[0] != null)
                            {
                                double _checkVolatge = 0;
                                // CurrentAdr is written before the voltage check, so it takes this
                                // frame's address even when the frame is then rejected.
                                BMSInstance.CurrentAdr = _rpack.adr;
                                foreach (double item in pack.packs[0].SingleBatteryVoltages)
                                {
                                    // The cell voltages are summed in the same raw units as
                                    // PackAllVoltage, so the comparison below needs no scaling.
                                    _checkVolatge += item;
                                }
                                // The sum of cell voltages must lie within 80% to 120% of the
                                // reported pack voltage. For PackAllVoltage 52000 the accepted
                                // sums run from 41600 to 62400, so 51900 passes and 30000 is
                                // rejected. With no cell readings the sum is 0, which passes only
                                // when PackAllVoltage is also 0.
                                if (_checkVolatge < pack.packs[0].PackAllVoltage * 0.8 || _checkVolatge > pack.packs[0].PackAllVoltage * 1.2)
                                {
                                    // The log line is written only when SysConfig.Log is on. The
                                    // failure is counted either way.
                                    if (Ioc.SimpleIoc.Default.GetInstance<Model. ConfigManager>().SysConfig.Log)
                                    {
                                        Common.LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    }
                                    // On rejection nothing in MonitoringData changes, and
                                    // communication and Analysed keep their old values. The return
                                    // skips the rest of the method, including the final break.
                                    BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                    Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                                    return;
                                }

                                // Writes go to the slot of the selected pack, not to the frame's
                                // address. SelectPack is 1-based, hence the -1. Voltage is divided
                                // by 1000 and current by 100, so raw 52000 gives 52.0 and raw
                                // -1234 gives -12.34.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = pack.packs[0].PackAllVoltage / 1000d;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = pack.packs[0].PackCurrent / 100d;
                                // SOH, SOC, cycle count and both capacities are copied as parsed,
                                // without scaling.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = pack.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = pack.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = pack.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = pack.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = pack.packs[0].PackFullyCapacity;
                                // The independent voltage and current use the same /1000 and /100
                                // scaling as the pack totals. The double cast forces floating
                                // division.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = (double)pack.packs[0].IndependentVoltage / 1000;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = (double)pack.packs[0].IndependentCurrent / 100;
                                // The cells are updated only when the frame reports at least one.
                                // With BatteryNum 0 the old cell list, extremes and voltage
                                // difference stay as they were.
                                if (pack.packs[0].BatteryNum > 0)
                                {
                                    // SingleBatteries is changed inside a UI-thread lambda. Called
                                    // off the UI thread, the lambda is queued and can run after
                                    // this method returns, and it reads SelectPack when it runs.
                                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // When cells already exist, their Alarm and IsBalanced
                                        // values, which 0x44 writes, are saved by position before
                                        // Clear. The rebuilt list then keeps the flags from the
                                        // last 0x44 instead of resetting them.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            // These collections are only local snapshots indexed
                                            // by cell position. They are never bound to anything.
                                            System.Collections.ObjectModel.ObservableCollection<Interface.PACKData.AlarmEnum> _alarm = new System.Collections.ObjectModel.ObservableCollection<Interface.PACKData.AlarmEnum>();
                                            System.Collections.ObjectModel.ObservableCollection<bool> _balance = new System.Collections.ObjectModel.ObservableCollection<bool>();
                                            foreach (Model.Monitoring.SingleBatteryVoltage item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                _alarm.Add(item.Alarm);
                                                _balance.Add(item.IsBalanced);
                                            }
                                            // Clear then Add replaces the items in the same
                                            // collection object, so anything holding a reference
                                            // to SingleBatteries sees the new cells.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            // Cells are numbered from 1. A position missing from
                                            // the old list starts with alarm value 0 and not
                                            // balanced. For example, growing from 15 to 16 cells
                                            // keeps the flags of cells 1–15, and cell 16 starts
                                            // clear.
                                            for (int i = 0; i < pack.packs[0].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, pack.packs[0].SingleBatteryVoltages[i], (Interface.PACKData.AlarmEnum)(i < _alarm.Count ? (int)_alarm[i] : 0), i < _balance.Count && _balance[i]));
                                            }
                                        }
                                        else
                                        {
                                            // On the first fill there are no flags to carry over,
                                            // so the constructor's defaults apply.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < pack.packs[0].BatteryNum; i++)
                                            {
                                                // The voltage is passed exactly as it appears in the
                                                // frame's array.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, pack.packs[0].SingleBatteryVoltages[i]));
                                            }
                                        }

                                    });
                                    // The extremes are computed from the frame's array on the
                                    // calling thread, not from the rebuilt collection. That way
                                    // they are set without waiting for the dispatcher.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = pack.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = pack.packs[0].SingleBatteryVoltages.Min();
                                    // Array.IndexOf returns the first match, so on a tie the
                                    // lowest cell number wins, and +1 makes the index 1-based.
                                    // Voltages {3301, 3310, 3310} give max 3310 at index 2, min
                                    // 3301 at index 1 and a difference of 9.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(pack.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(pack.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;

                                }
                                // Temperatures follow the cell pattern: alarms are saved by
                                // position, then the list is cleared and refilled on the UI
                                // thread. A TemperatureNum of 0 leaves the old list alone.
                                if (pack.packs[0].TemperatureNum > 0)
                                {
                                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // Existing entries carry the alarms from the last 0x44,
                                        // which are reapplied by position below.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            System.Collections.ObjectModel.ObservableCollection<Interface.PACKData.AlarmEnum> _alarm = new System.Collections.ObjectModel.ObservableCollection<Interface.PACKData.AlarmEnum>();
                                            foreach (Model.Monitoring.TemperatureInfo item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                _alarm.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            // The last two positions get fixed MOS and environment
                                            // labels, and every earlier one gets the
                                            // TemperatureHeader text plus its 1-based number. With
                                            // TemperatureNum 6, indices 0–3 become header 1 to
                                            // header 4, index 4 is MOS and index 5 is environment.
                                            // With TemperatureNum 1, the only entry is labelled
                                            // environment.
                                            for (int i = 0; i < pack.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < pack.packs[0].TemperatureNum - 2)
                                                {
                                                    // Each raw value has 2730 subtracted, is scaled by
                                                    // 0.1 and is rounded to one decimal. Raw 2980 gives
                                                    // 25.0 and raw 2700 gives -3.0.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey( "TemperatureHeader") + (i + 1).ToString(), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < _alarm.Count() ? (int)_alarm[i] : 0)));
                                                }
                                                else if (i == pack.packs[0].TemperatureNum - 2)
                                                {
                                                    // The MOS entry uses the same conversion and keeps
                                                    // the saved alarm at its position.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < _alarm.Count() ? (int)_alarm[i] : 0)));
                                                }
                                                else if (i == pack.packs[0].TemperatureNum - 1)
                                                {
                                                    // The environment entry is always the last one, so
                                                    // its alarm comes from the last saved position.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < _alarm.Count() ? (int)_alarm[i] : 0)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With no previous entries there are no alarms to
                                            // carry over, so entries use the constructor's default
                                            // alarm.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();

                                            for (int i = 0; i < pack.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < pack.packs[0].TemperatureNum - 2)
                                                {
                                                    // The numbering and conversion are the same as in
                                                    // the branch above, without an alarm argument.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") +( i + 1).ToString(), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == pack.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == pack.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                            }
                                        }

                                    });

                                }
                                
                                // The selected slot becomes CurrentMonitoringData only after the
                                // check passed and the scalar fields were written.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                // A frame reaches here only after passing the voltage check.
                                Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                                Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            }
                            else
                            {
                                if (Ioc.SimpleIoc.Default.GetInstance< Model.ConfigManager >().SysConfig.Log)
                                {
                                    Common.LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                }
                                // A missing packs[0] is treated like a failed check: IsRun becomes
                                // Fail, errIndex rises, and communication and Analysed are left
                                // unchanged.
                                BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                            }

                        }
                        break;
                    // This is the alarm and status reply. It relies on 0x42 for the lists it
                    // annotates and for the current whose sign it reads.
                    case 0x44:
                        if (_rpack.Bytes != null)
                        {
                            try
                            {
                                // PACKAlarms parses the payload, and only packs[0] is used. Any
                                // exception in this branch goes to the local catch, which counts
                                // an error instead of rethrowing.
                                Interface.PACKAlarms alarms = new Interface.PACKAlarms(_rpack.Bytes, _rpack.adr,_rpack.InfoLen);
                                if (alarms != null && alarms.packs[0] != null)
                                {
                                    // VAlarm takes the pack-voltage alarm as parsed, before any
                                    // per-cell work.
                                    BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;
                                    // BalancedStatus2Array expands the two equalisation bytes,
                                    // EqualisationStates1 first, into flags indexed by cell
                                    // position.
                                    bool[] _balanced = BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                                    // Per-cell alarms and balance flags are written only when the
                                    // alarm count equals the number of cells 0x42 built. If 0x42
                                    // has not run or the counts differ, this step is skipped
                                    // silently. The equality also keeps i inside SingleBatteries.
                                    if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
                                    {
                                        for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = (_balanced[i]);
                                        }
                                    }
                                    // The temperature alarms need the same length match. The alarm
                                    // order follows the list built by 0x42, so the MOS and
                                    // environment entries take the last two alarms.
                                    if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
                                    {
                                        for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                        }
                                    }
                                    // In ProtectStates2, bit 7 (0x80) sets the fully-charged flag.
                                    BMSInstance.PackStates.FullyCharge = ((alarms.packs[0].ProtectStates2 & 0b1000_0000) == 0b1000_0000);
                                    // In InstructionsStates, bit 1 is the charge MOS, bit 2 the
                                    // discharge MOS, bit 7 the heater, bit 5 AC-in and bit 0 the
                                    // limit flag.
                                    BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 0b0000_0010) == 0b0000_0010);
                                    BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 0b0000_0100) == 0b0000_0100);
                                    BMSInstance.PackStates.Heater = ((alarms.packs[0].InstructionsStates & 0b1000_0000) == 0b1000_0000);
                                    BMSInstance.PackStates.ACin = ((alarms.packs[0].InstructionsStates & 0b0010_0000) == 0b0010_0000);
                                    BMSInstance.PackStates.Limit = ((alarms.packs[0].InstructionsStates & 0b0000_0001) == 0b0000_0001);
                                    // In ErrStates2, bit 6 sets the system-lock flag.
                                    BMSInstance.PackStates.UpdateSystemLockEnable(((alarms.packs[0].ErrStates2 & 0b0100_0000) == 0b0100_0000));
                                    // These two flags come from the sign of SelectCurrent stored
                                    // by the last 0x42, not from this frame. Positive sets
                                    // charging, negative sets discharging, and exactly 0 clears
                                    // both.
                                    BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0 ? true : false;
                                    BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0 ? true : false;
                                    // Bits 5 and 4 of ControlStates are inverted, so a set bit
                                    // turns the LED alarm or limit enable off. Bit 0 is taken
                                    // directly for the beep alarm.
                                    BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[0].ControlStates & 0b0010_0000) == 0b0010_0000));
                                    BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[0].ControlStates & 0b0001_0000) == 0b0001_0000));
                                    BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0b0000_0001) == 0b0000_0001);
                                    // The GetFaultStr, GetProtectStr and GetAlarmStr texts are
                                    // stored per pack at SelectPack - 1. The Current* properties
                                    // below mirror them for the selected pack.
                                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates, alarms.packs[0].ErrStates2);
                                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates);
                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);
                                    BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                    // Parallel monitoring appends one row per accepted 0x44 to
                                    // SinglePackDatas, and to the database if enabled. The row
                                    // uses values stored by the last 0x42.
                                    if (BMSInstance.ParallerMonitoringEnable)
                                    {
                                        // This `pack` is not the 0x42 local, which is out of scope
                                        // here; it is a member that records the last pack logged.
                                        // A row is allowed when not polling, when polling has
                                        // moved to another pack, or when only one pack exists. So
                                        // while several packs are polled, the same pack is not
                                        // logged twice in a row.
                                        if ((!BMSInstance.IsPolling) || (BMSInstance.SelectPack!=pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                        {

                                            // PACKCOMMAND[0] must equal SelectPack, so a reply
                                            // tied to another pack is never logged under the
                                            // selected pack's number.
                                            if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                            {
                                                // Recording the pack here, inside the accepted path,
                                                // is what the check above compares against on the
                                                // next 0x44.
                                                pack = BMSInstance.SelectPack;
                                                Model.TaskManager taskManager = Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>();
                                                if (!taskManager.GenedColumn)
                                                {
                                                    // GenColumn is sent at most once per TaskManager,
                                                    // guarded by GenedColumn, before the first row is
                                                    // built.
                                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(new object(), "GenColumn");
                                                    taskManager.GenedColumn = true;
                                                }
                                            
                                                // The row is a snapshot of values stored earlier by
                                                // 0x42 and by this branch.
                                                Model.SinglePackData data = new Model.SinglePackData();
                                                data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                                // Index is computed from the count before the queued
                                                // Add below has run.
                                                data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                                data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                                data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                                // DataTime is the local clock at decode time in the
                                                // current culture's default format, not a device
                                                // timestamp.
                                                data.DataTime = DateTime.Now.ToString();
                                                data.PackNo = BMSInstance.SelectPack;
                                                data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                                data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                                // The three message texts are the ones just computed
                                                // for this pack in this frame.
                                                data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                                data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                                data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                                // The cell extremes are the ones 0x42 last computed
                                                // from its frame's array.
                                                data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                                data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                                // Cell voltages and temperatures are copied in list
                                                // order, so the k-th value in the row belongs to the
                                                // k-th cell or sensor.
                                                foreach (Model.Monitoring.SingleBatteryVoltage item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                                {
                                                    data.SingleBMSVoltages.Add(item.Voltage);
                                                }
                                                foreach (Model.Monitoring.TemperatureInfo item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                                {
                                                    data.Temperatures.Add(item.Temperature);
                                                }
                                                if (BMSInstance.Write2DBEnable)
                                                {
                                                    // The table is created once, named after the local
                                                    // time as yyyyMMddHHmmss, and sized by this first
                                                    // row. For example, 16 cells and 6 temperatures give
                                                    // CreateTable(16, 6), and later rows go into that
                                                    // same table.
                                                    if (!taskManager.CreatedTable)
                                                    {
                                                        taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                        taskManager.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                        taskManager.CreatedTable = true;
                                                    }
                                                
                                                    // InsertData runs on the calling thread, before the
                                                    // UI list receives the row.
                                                    taskManager.InsertData(data);
                                                }
                                                // The row is added on the UI thread, and ScrollLast
                                                // is sent after the Add so the listener can scroll
                                                // to the new row.
                                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                {
                                                    BMSInstance.SinglePackDatas.Add(data);
                                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(new object(), "ScrollLast");
                                                });
                                            }
                                        }

                                    }

                                    // This is reached whether or not a parallel row was written.
                                    Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                                    Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                                }
                                else
                                {
                                    // A missing packs[0] is logged without details and counted as
                                    // a failed frame.
                                    if (Ioc.SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                                    {
                                        Common.LogHelper.WriteLog("解析44命令失败,丢弃");
                                    }
                                    BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                    Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception while parsing or applying 0x44 lands here. It is
                                // logged with its details when logging is on and counted like a
                                // rejected frame, so the outer catch never sees it.
                                if (Ioc.SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                                {
                                    Common.LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                }
                                BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex++;
                            }
                        }
                        break;
                    case 0xC1://获取软件号
                        // The software number is accepted only when the payload is exactly 20
                        // bytes. Other lengths leave SoftWareVersion unchanged and do not set
                        // Analysed.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                        {

                            // Analysed is set before decoding, which cannot fail for a 20-byte
                            // payload.
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            // Every NUL and space is removed, including ones between characters,
                            // so both padding and internal gaps disappear.
                            string format = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)?.Replace("\0", "").Replace(" ", "");
                            BMSInstance.SoftWareVersion = format;
                        }
                        break;
                    case 0xC2://获取硬件号
                        // The hardware reply is accepted only at exactly 40 bytes. The first 20
                        // characters hold the BMS string and the rest the pack string.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            // The loop length comes from InfoLen / 2, not from Bytes.Length. With
                            // InfoLen 80 this gives 40, so characters 0–19 (up to 0x13) form the
                            // BMS string, 20–39 the pack string, and arrPackLen is 20.
                            var arrBmslen = _rpack.InfoLen / 2;
                            byte[] arrBMSInfo = new byte[20];
                            // This flag turns true once any position past 19 is read. Only then is
                            // PACKInfo replaced, so a reply covering just 20 characters leaves
                            // PACKInfo unchanged.
                            bool isHaveBPM = false;
                            var arrPackLen = arrBmslen - 20;
                            byte[] arrPackInfo = new byte[arrPackLen];
                            string _bmsHwinfo = string.Empty;
                            string _packHwinfo = string.Empty;
                            for (int i = 0; i < arrBmslen; i++)
                            {
                                if (i <= 0x13)
                                {
                                    // The whole payload is decoded to ASCII and the character at
                                    // position i is taken. ASCII decoding yields one char per
                                    // byte, so position i in the string is byte i.
                                    string item = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    _bmsHwinfo += item;
                                }
                                else
                                {
                                    isHaveBPM = true;
                                    // This check keeps the pack string within arrPackLen
                                    // characters.
                                    if (i - 20 < arrPackLen)
                                    {
                                        string _HwinfopackItem = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        _packHwinfo += _HwinfopackItem;
                                    }
                                }
                            }
                            // The BMS string loses all NULs and spaces, the same as the software
                            // number.
                            _bmsHwinfo = _bmsHwinfo.Replace("\0", "").Replace(" ", "");
                            if (isHaveBPM)
                            {
                                _packHwinfo = _packHwinfo.Replace("\0", "").Replace(" ", "");
                                BMSInstance.PACKInfo = _packHwinfo;
                            }

                            // BMSInfo is written on every accepted reply, after PACKInfo if that
                            // was present.
                            BMSInstance.BMSInfo = _bmsHwinfo;
                        }
                        break;
                    // Each reply carries one stored record, which is appended to BoardData. An
                    // empty payload, a null payload or a record that fails to parse ends the
                    // reading and resumes polling.
                    case 0xA1://读历史数据
                        if (_rpack.Bytes != null)
                        {

                            // communication and Analysed are set before the payload is examined,
                            // so even the end-of-records reply counts as analysed.
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            // An empty payload marks the end of the stored records. Reading stops,
                            // polling resumes, and break leaves the switch.
                            if (_rpack.Bytes.Length == 0)
                            {
                                Model.TaskManager taskManager = (Model.TaskManager)Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager.ContinuePolling(true);
                                break;
                            }
                            try
                            {
                                // Record layout, with 16-bit values big-endian: six time bytes,
                                // cell count N, N voltages, temperature count M, M temperatures,
                                // then signed current, total voltage, remaining capacity and full
                                // capacity. Six status bytes follow. With N 16 and M 6 the record
                                // is 66 bytes: voltages at 7–38, count at 39, temperatures at
                                // 40–51, current at 52–53 and status at 60–65.
                                byte[] _recive = _rpack.Bytes;
                                Model.SinglePackData data = new Model.SinglePackData();
                                data.PackNo = BMSInstance.SelectPack;
                                int index = 0;
                                string _dataTime = string.Empty;
                                // The first byte is offset by 2000 and the other five fields are
                                // written unpadded, unlike the 177 reply, which pads them to two
                                // digits.
                                _dataTime += (_recive[index++] + 2000).ToString();
                                _dataTime += "-";
                                _dataTime += (_recive[index++]).ToString();
                                _dataTime += "-";
                                _dataTime += (_recive[index++]).ToString();
                                _dataTime += " ";
                                _dataTime += (_recive[index++]).ToString();
                                _dataTime += ":";
                                _dataTime += (_recive[index++]).ToString();
                                _dataTime += ":";
                                _dataTime += (_recive[index++]).ToString();
                                data.DataTime = _dataTime;
                                // Index counts BoardData as it stands now; earlier rows may still
                                // be queued on the dispatcher.
                                data.Index = BMSInstance.BoardData.Count()+1;
                                // Both counts are single bytes, so at most 255 cells and 255
                                // temperatures fit in a record.
                                var singleBatteryNum = _recive[index++];
                                for (int i = 0; i < singleBatteryNum; i++)
                                {
                                    // C# evaluates the two index++ operands left to right, so the
                                    // first byte is the high one. 0x0C, 0xE4 gives 3300, which is
                                    // kept raw without scaling.
                                    data.SingleBMSVoltages.Add((ushort)((_recive[index++] << 8) + _recive[index++]));
                                }
                                var temperatureNum = _recive[index++];
                                for (int i = 0; i < temperatureNum; i++)
                                {
                                    // This uses the same offset and scale as the live
                                    // temperatures, so raw 2980 gives 25.0. The subtraction is
                                    // done in int, so raw values below 2730 give negative
                                    // temperatures.
                                    double currentTemp = (double)((ushort)((_recive[index++] << 8) + _recive[index++]) - 2730) / 10;
                                    data.Temperatures.Add(currentTemp);
                                }

                                // The cast to short makes 0x8000 and above negative. 0xFB, 0x2E is
                                // -1234, which becomes -12.34.
                                data.Current = (double)(short)((_recive[index++] << 8) + _recive[index++]) / 100;
                                // The total voltage is unsigned and divided by 1000, so 0xCB, 0x20
                                // (52000) gives 52.0.
                                data.TotalVoltage = (double)(ushort)((_recive[index++] << 8) + _recive[index++]) / 1000;
                                // Both capacities are multiplied by 10 after the unsigned read, so
                                // raw 1500 is stored as 15000.
                                data.RemainingCapacity = (ushort)((_recive[index++] << 8) + _recive[index++])*10;
                                data.FullCapacity = (ushort)((_recive[index++] << 8) + _recive[index++])*10;
                                // SOC is derived rather than read: remaining / full × 100, rounded
                                // to a whole percent with Math.Round's default to-even rule, so
                                // 62.5 becomes 62. 15000 and 20000 give 75. A full capacity of 0
                                // with nonzero remaining gives infinity, which the clamp below
                                // turns into 100.
                                double soc = Math.Round((double)data.RemainingCapacity / (double)data.FullCapacity * 100, 0);
                                if (soc > 100)
                                {
                                    soc = 100;
                                }
                                if (soc < 0)
                                {
                                    soc = 0;
                                }
                                data.SOC = soc;
                                // The six status bytes are read in this fixed order and passed to
                                // the message builders below.
                                var ProtectStates1 = _recive[index++];
                                var ProtectStates2 = _recive[index++];
                                var ErrStates = _recive[index++];
                                var AlarmStates1 = _recive[index++];
                                var AlarmStates2 = _recive[index++];
                                var InstructionsStates = _recive[index++];
                                // Max and Min need at least one voltage. A record with zero cells
                                // throws here, and the catch below ends board reading as an empty
                                // payload would.
                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                // The difference is in the same raw units as the voltages, so 3310
                                // and 3301 give 9.
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                                // A stored record has only one error byte, so 0 is passed in place
                                // of the second.
                                data.ErrMsg = GetFaultStr(ErrStates, 0);
                                data.ProtectMsg = GetProtectStr(ProtectStates1, ProtectStates2, InstructionsStates);
                                data.WarnningMsg = GetAlarmStr(AlarmStates1, AlarmStates2);
                                // The column message carries this record's cell and temperature
                                // counts, so the generated grid matches the record's shape.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<Model.DynamicBMSTEM>(new Model.DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                                }
                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // BoardData is changed only on the UI thread. ScrollLast1 is a
                                    // separate message from the ScrollLast used by parallel
                                    // logging.
                                    BMSInstance.BoardData.Add(data);
                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<object>(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                // A parse failure is treated as the end of the records: the flag
                                // is cleared and polling resumes. The exception is discarded.
                                Model.TaskManager taskManager = (Model.TaskManager)Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager.ContinuePolling(true);
                            }
                        }else{
                            // For 0xA1 a null payload also ends the reading, unlike other
                            // commands, where null is simply ignored.
                            Model.TaskManager taskManager1 = (Model.TaskManager)Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                            taskManager1.ContinuePolling(true);
                            break;
                        }



                        break;
                    #region
                    // 177 is 0xB1 written in decimal. The reply's six bytes are formatted into
                    // BMSTime.
                    case 177://设置东八区时间
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] _recive = _rpack.Bytes;
                            string _time = string.Empty;
                            // Every field after the year is padded to two digits, so a month byte
                            // of 3 becomes 03. The year is the first byte plus 2000.
                            _time += (_recive[0] + 2000).ToString();
                            _time += "-";
                            _time += (_recive[1]).ToString("D2");
                            _time += "-";
                            _time += (_recive[2]).ToString("D2");
                            _time += " ";
                            _time += (_recive[3]).ToString("D2");
                            _time += ":";
                            _time += (_recive[4]).ToString("D2");
                            _time += ":";
                            _time += (_recive[5]).ToString("D2");
                            // BMSTime is written as a formatted string; it is not parsed into a
                            // DateTime.
                            BMSInstance.BMSTime = _time;
                            // ShowSuccess is held for one second on a pool thread, so the Sleep
                            // does not block frame decoding.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    // Write acknowledgements carry no parameters to decode. They set communication
                    // and Analysed, flash an error when num is nonzero, and post the text Writing
                    // (k/15) for their step.
                    case 0xD0://一级保护写
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            // On a nonzero num, ShowExecuting is cleared and ShowErr held for two
                            // seconds on a pool thread. The step text below is still posted, so
                            // the progress display advances after a failed step too.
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
                            // The step text is a localized prefix plus a fixed fraction. A write
                            // ack and the read reply of the same group share a step, so 0xD0 and
                            // 0xD1 are both step 1.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                        }
                        break;
                    case 0xD1:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // The read reply for FormCfg1[0] holds an enable byte, three
                            // big-endian thresholds in thousandths and a delay byte in hundreds.
                            // That is 8 bytes read from the front of the payload.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";

                            byte[] _recive = _rpack.Bytes;
                            int index = 0;
                            // Any nonzero enable byte counts as on.
                            BMSInstance.FormCfg1[0].IsEnable = _recive[index++] != 0x00 ? true : false;
                            ushort CrrCV1 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            // Each value is divided by 1000, rounded to two decimals and passed as
                            // a string in the current culture. Raw 3650 becomes 3.65, and raw 3600
                            // becomes 3.6 because ToString drops the trailing zero.
                            BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(CrrCV1 / 1000d,2).ToString());
                            ushort StopCV1 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(StopCV1 / 1000d,2).ToString());
                            ushort CurCV1 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(CurCV1 / 1000d,2).ToString());
                            byte TimeCV1 = _recive[index++];
                            // The delay byte is multiplied by 100, so byte 10 is passed as "1000".
                            BMSInstance.FormCfg1[0].SetProtectionDelayValue((TimeCV1 * 100).ToString());
                        }
                        break;
                    case 0xD2:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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


                            // 0xD2/0xD3 make up step 2.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                        }
                        break;
                    case 0xD3:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            byte[] _recive = _rpack.Bytes;
                            int index = 0;
                            // This reply has the same 8-byte layout and scaling as 0xD1, stored
                            // into FormCfg1[1].
                            BMSInstance.FormCfg1[1].IsEnable = _recive[index++] != 0x00 ? true : false;
                            ushort CrrCV2 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(CrrCV2 / 1000d,2).ToString());
                            ushort StopCV2 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(StopCV2 / 1000d,2).ToString());
                            ushort CurCV2 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(CurCV2 / 1000d,2).ToString());
                            byte TimeCV2 = _recive[index++];
                            BMSInstance.FormCfg1[1].SetProtectionDelayValue((TimeCV2 * 100).ToString());
                        }
                        break;
                    case 0xD4:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xD4/0xD5 are step 4 while 0xD6/0xD7 are step 3, so step numbers do
                            // not follow command order.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                        }
                        break;
                    case 0xD5:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // This reply has the same layout as 0xD1, stored into FormCfg1[2].
                            BMSInstance.FormCfg1[2].IsEnable = rxBuffer[index++] != 0x00 ? true : false;
                            ushort CrrCV2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(CrrCV2 / 1000d,2).ToString());
                            ushort StopCV2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(StopCV2 / 1000d,2).ToString());
                            ushort CurCV2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(CurCV2 / 1000d,2).ToString());
                            byte TimeCV2 = rxBuffer[index++];
                            BMSInstance.FormCfg1[2].SetProtectionDelayValue((TimeCV2 * 100).ToString());

                        }
                        break;
                    case 0xD6:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xD6 acknowledges step 3, before step 4 in the progress text.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                        }
                        break;
                    case 0xD7:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // This reply has the same layout as 0xD1, stored into FormCfg1[3], the
                            // last FormCfg1 entry filled here.
                            BMSInstance.FormCfg1[3].IsEnable = rxBuffer[index++] != 0x00 ? true : false;
                            ushort CrrCV2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(CrrCV2 / 1000d,2).ToString());
                            ushort StopCV2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(StopCV2 / 1000d,2).ToString());
                            ushort CurCV2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(CurCV2 / 1000d,2).ToString());
                            byte TimeCV2 = rxBuffer[index++];
                            BMSInstance.FormCfg1[3].SetProtectionDelayValue((TimeCV2 * 100).ToString());
                        }
                        break;
                    case 0xD8:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xD8/0xD9 make up step 5.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                        }
                        break;
                    case 0xD9:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                            byte[] _recive = _rpack.Bytes;
                            int index = 0;
                            // BmsCfgs[0] takes numbers through SetValue rather than strings: two
                            // unscaled 16-bit values, then the delay byte times 100. That is 6
                            // bytes in all.
                            BMSInstance.BmsCfgs[0].IsEnable = _recive[index++] != 0x00 ? true : false;
                            ushort CrrCV2 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            // No division is applied here, unlike the FormCfg1 replies, so raw
                            // 3650 is passed as 3650.
                            BMSInstance.BmsCfgs[0].Configs[0].SetValue(CrrCV2);
                            ushort StopCV2 = (ushort)((_recive[index++] << 8) + _recive[index++]);
                            BMSInstance.BmsCfgs[0].Configs[1].SetValue(StopCV2);
                            byte TimeCV2 = _recive[index++];
                            // The delay is multiplied by 100 as in the FormCfg1 replies, so byte 5
                            // gives 500.
                            BMSInstance.BmsCfgs[0].Configs[2].SetValue(TimeCV2 * 100);
                        }
                        break;
                    case 0xDA:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xDA/0xDB make up step 6.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                        }
                        break;
                    case 0xDB:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // This reply fills BmsCfgs[2]; 0xD9 fills BmsCfgs[0], 0xAF fills
                            // BmsCfgs[1], and 0xB6/0xA0 fill BmsCfgs[3].
                            BMSInstance.BmsCfgs[2].IsEnable = rxBuffer[index++] != 0x00 ? true : false;
                            // Both 16-bit values are read as signed and stored as magnitudes.
                            // 0xFF, 0x38 is -200 and is stored as 200, the same as +200 would be.
                            short CrrCV2 = (short)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(CrrCV2));
                            short StopCV2 = (short)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(StopCV2));
                            byte TimeCV2 = rxBuffer[index++];
                            // As in 0xD9, the delay byte is scaled by 100.
                            BMSInstance.BmsCfgs[2].Configs[2].SetValue(TimeCV2 * 100);
                        }
                        break;
                    case 0xDC:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xDC/0xDD make up step 9, after the 7 and 8 steps of 0xE2/0xE3 and
                            // 0xAE/0xAF.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                        }
                        break;
                    case 0xDD:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // Two threshold groups share one enable byte. FormCfg2[0] takes the
                            // first three values, and FormCfg2[2] copies its enable flag and takes
                            // the next three, making 13 bytes in all.
                            BMSInstance.FormCfg2[0].IsEnable = rxBuffer[index++] != 0x00 ? true : false;
                            ushort CrrCV3 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            // Each value is divided by 10, rounded to two decimals, and then 273
                            // is subtracted. Raw 3230 gives 50, raw 2680 gives -5 and raw 3235
                            // gives 50.5.
                            BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(CrrCV3 / 10d, 2) - 273 ).ToString());
                            ushort StopCV3 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(StopCV3 / 10d, 2) - 273).ToString());
                            ushort CurCV3 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(CurCV3 / 10d, 2) - 273).ToString());
                            // FormCfg2[2] has no enable byte of its own and always follows
                            // FormCfg2[0].
                            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                            ushort CrrCV4 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(CrrCV4 / 10d, 2) - 273).ToString());
                            ushort StopCV4 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(StopCV4 / 10d, 2) - 273).ToString());
                            ushort CurCV4 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(CurCV4 / 10d, 2) - 273).ToString());
                        }
                        break;
                    case 0xDE:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xDE/0xDF make up step 10.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                        }
                        break;
                    case 0xDF:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // This reply has the same 13-byte, two-group layout as 0xDD, filling
                            // FormCfg2[1] and then FormCfg2[3].
                            BMSInstance.FormCfg2[1].IsEnable = rxBuffer[index++] != 0x00 ? true : false;
                            ushort CrrCV8 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(CrrCV8 / 10d, 2) - 273).ToString());
                            ushort StopCV8 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(StopCV8 / 10d, 2) - 273).ToString());
                            ushort CurCV8 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(CurCV8 / 10d, 2) - 273).ToString());
                            // FormCfg2[3] follows FormCfg2[1]'s enable flag, as FormCfg2[2]
                            // follows FormCfg2[0].
                            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                            ushort CrrCV84 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(CrrCV84 / 10d, 2) - 273).ToString());
                            ushort StopCV84 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(StopCV84 / 10d, 2) - 273).ToString());
                            ushort CurCV84 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(CurCV84 / 10d, 2) - 273).ToString());
                        }
                        break;
                    case 0xE2:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xE2/0xE3 make up step 7.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                        }
                        break;
                    case 0xE3:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // There is no enable byte. A signed 16-bit value goes to
                            // BmsCfgs[2].Configs[3] as a magnitude, then a byte times 25 goes to
                            // Configs[4], so byte 4 gives 100.
                            short CrrCV7 = (short)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(CrrCV7));
                            byte StopCV7 = rxBuffer[index++];
                            BMSInstance.BmsCfgs[2].Configs[4].SetValue(StopCV7 * 25);
                        }
                        break;
                    case 0xE4:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xE4/0xE5 make up step 11.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                        }
                        break;
                    case 0xE5:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // This is a single-byte reply: byte 0 times 25 goes to
                            // BmsCfgs[2].Configs[5], and index is not advanced because nothing
                            // follows.
                            byte CrrCV7 = rxBuffer[index];
                            BMSInstance.BmsCfgs[2].Configs[5].SetValue(CrrCV7 * 25);
                        }
                        break;
                    case 0xA8:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xA8/0xA0 make up step 13.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                        }
                        break;
                    case 0xA0:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // The first value is divided by 1000 into BmsCfgs[3].Configs[2], so
                            // raw 2500 gives 2.5. The second is stored raw in Configs[3].
                            ushort cFuSOG1 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)(cFuSOG1 / 1000d));
                            ushort cFuSOG2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[3].Configs[3].SetValue(cFuSOG2);
                        }
                        break;
                    case 0xB5:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xB5/0xB6 make up step 12.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                        }
                        break;
                    case 0xB6:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // This is the same two-value format as 0xA0, but into Configs[0] and
                            // [1] of BmsCfgs[3]. The two replies together fill Configs[0] to [3].
                            ushort FuSOG1 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(FuSOG1 / 1000d));
                            ushort FuSOG2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[3].Configs[1].SetValue(FuSOG2);
                        }
                        break;
                    case 0xAE:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xAE/0xAF make up step 8.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                        }
                        break;
                    case 0xAF:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // The value goes to BmsCfgs[1].Configs[0] divided by 1000, the next
                            // 16-bit value goes raw to Configs[1], and a third byte goes raw to
                            // Configs[2], making 5 bytes.
                            ushort FuSOG1 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(FuSOG1 / 1000d));
                            ushort FuSOG2 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.BmsCfgs[1].Configs[1].SetValue(FuSOG2);
                            byte FuSOG3 = rxBuffer[index++];
                            BMSInstance.BmsCfgs[1].Configs[2].SetValue(FuSOG3);
                        }
                        break;
                    case 0xE0:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                            // 0xE0/0xE1 make up step 14, the last numbered step.
                            BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                        }
                        break;
                    case 0xE1:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;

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
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // This is a single threshold group for FormCfg2[4], 7 bytes, with the
                            // same /10 then -273 conversion as 0xDD.
                            BMSInstance.FormCfg2[4].IsEnable = rxBuffer[index++] != 0x00 ? true : false;
                            ushort CrrCV5 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(CrrCV5 / 10d, 2) - 273).ToString());
                            ushort StopCV5 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(StopCV5 / 10d, 2) - 273).ToString());
                            ushort CurCV5 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(CurCV5 / 10d, 2) - 273).ToString());
                        }
                        break;
                    case 0xE6:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            // On this final write ack, ShowExecuting is cleared at once even on
                            // success, and ReadStatu is emptied to end the progress display.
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
                    case 0xE7:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            // On the final read reply, ShowExecuting is cleared here on the
                            // calling thread, so the error task only toggles ShowErr.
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
                            // The progress text is cleared before the payload is parsed, so it
                            // ends even if parsing then throws.
                            BMSInstance.ReadStatu = string.Empty;
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // FormCfg2[6] is filled first and FormCfg2[5] second, sharing one
                            // enable byte. This is the reverse of the index order used by 0xDD and
                            // 0xDF.
                            BMSInstance.FormCfg2[6].IsEnable = rxBuffer[index++] != 0x00 ? true : false;
                            ushort CrrCV6 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(CrrCV6 / 10d, 2) - 273).ToString());
                            ushort StopCV6 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(StopCV6 / 10d, 2) - 273).ToString());
                            ushort CurCV6 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(CurCV6 / 10d, 2) - 273).ToString());
                            // FormCfg2[5] copies FormCfg2[6]'s enable flag and takes the last
                            // three values, in the same /10 then -273 conversion.
                            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                            ushort CurCV64 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(CurCV64 / 10d, 2) - 273).ToString());
                            ushort CurCV66 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(CurCV66 / 10d, 2) - 273).ToString());
                            ushort CurCV641 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(CurCV641 / 10d, 2) - 273).ToString());
                        }
                        break;
                    case 0xA6:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            ushort CrrCV3 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            // SystemCfgs entries expose SetValue as a settable property, not a
                            // method. Each of the three big-endian values is multiplied by 10, so
                            // raw 500 becomes 5000.
                            BMSInstance.SystemCfgs[5].Configs[0].SetValue = CrrCV3 * 10;
                            ushort StopCV3 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.SystemCfgs[5].Configs[1].SetValue = StopCV3 * 10;
                            ushort CurCV3 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            BMSInstance.SystemCfgs[5].Configs[2].SetValue = CurCV3 * 10;
                            // This branch does not check num: with a payload present it always
                            // flashes ShowSuccess for one second.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    case 0xED:
                        if (_rpack.Bytes != null)
                        {
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] rxBuffer = _rpack.Bytes;
                            int index = 0;
                            ushort CrrCV3 = (ushort)((rxBuffer[index++] << 8) + rxBuffer[index++]);
                            // A single raw 16-bit value goes to SystemCfgs[3].Configs[0], followed
                            // by the same unconditional success flash.
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = CrrCV3;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    case 0xEB:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] CrrCV3 = _rpack.Bytes;
                            int index = 0;
                            // Exactly three bytes are expected, and they are stored as raw numbers
                            // for CAN, RS485 and Mode. Any other length sets all three to -1.
                            // Compare 0x62, which stores list positions and uses -2 for Mode.
                            if (CrrCV3.Length == 3)
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = CrrCV3[index++];
                                BMSInstance.ProtocolSetting.RS485Protocol = CrrCV3[index++];
                                BMSInstance.ProtocolSetting.Mode = CrrCV3[index++];
                            }
                            else
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -1;
                            }

                        }
                        break;
                    case 0x60:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] _rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // The layout is a CAN count, that many serial bytes, an RS485 count,
                            // then that many serial bytes. 2, 0x01, 0x05, 1, 0x03 gives CAN
                            // serials 1 and 5 and RS485 serial 3.
                            byte CANProtocolNumber = _rxBuffer[index++];
                            BMSInstance.CANProtocolNumber = CANProtocolNumber;
                            for (int i = 0; i < CANProtocolNumber; i++)
                            {
                                // Items are appended to whatever the list already holds, so a
                                // repeated 0x60 adds the same serials again.
                                BMSInstance.CANProtocolList.Add(new Model.Setting.ProtocolItem(_rxBuffer[index++]));
                            }
                            byte RS485ProtocolNumber = _rxBuffer[index++];
                            BMSInstance.RS485ProtocolNumber = RS485ProtocolNumber;
                            for (int i = 0; i < RS485ProtocolNumber; i++)
                            {
                                BMSInstance.RS485ProtocolList.Add(new Model.Setting.ProtocolItem(_rxBuffer[index++]));
                            }
                        }
                        break;
                    case 0x61:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] pBuf = _rpack.Bytes;
                            int index = 0;
                            string Name = string.Empty;
                            // SN is the number of names in this reply. PACKCOMMAND[1] picks the
                            // list (0 CAN, 1 RS485), PACKCOMMAND[2] must equal SN, and the serials
                            // from PACKCOMMAND[3] on say which items to name, in order. When SN
                            // does not match, neither list changes.
                            byte SN = pBuf[index++];
                            byte RealSN = _rpack.PACKCOMMAND[0];
                            byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                            if (_rpack.PACKCOMMAND[1] == 0x00 && SN == _rpack.PACKCOMMAND[2])
                            {
                                for (int i = 0; i < SN; i++)
                                {
                                    // First throws when a requested serial is not in the list. The
                                    // exception reaches the outer catch and is rethrown, leaving
                                    // names set so far in place.
                                    Model.Setting.ProtocolItem item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                    int index1 = BMSInstance.CANProtocolList.IndexOf(item);
                                    int nameIndex;
                                    //首先查找特定协议
                                    nameIndex = Array.IndexOf(pBuf, serials[i], index);
                                    // When a serial byte is not found from index on, that item's
                                    // name is cleared to null and index stays where it was for the
                                    // next serial.
                                    if (nameIndex == -1)
                                    {
                                        BMSInstance.CANProtocolList[index1].ProtocolName = null;
                                        continue;
                                    }
                                    index = nameIndex;

                                    // A name runs from just after the serial byte to the next zero
                                    // byte, or to the end of the payload if none follows. 0x05 'C'
                                    // 'A' 'N' 0x00 gives a three-byte name.
                                    int NameEndIndex = Array.IndexOf(pBuf, (byte)0, index + 1);
                                    if (NameEndIndex == -1)
                                    {
                                        NameEndIndex = pBuf.Length;
                                    }
                                    index = NameEndIndex;
                                    // Skip/Take copy exactly the bytes between the serial and the
                                    // terminator, excluding both.
                                    byte[] NameByte = pBuf.Skip(nameIndex + 1).Take(NameEndIndex - nameIndex - 1).ToArray();
                                    // The encoding is chosen from the first name byte alone. A
                                    // high nibble of E, the lead byte of a three-byte UTF-8
                                    // sequence, selects UTF-8; anything else selects GB2312. An
                                    // empty name takes the GB2312 path and decodes to an empty
                                    // string.
                                    if (BitConverter.ToString(NameByte).Replace("-", "").StartsWith("E"))
                                    {
                                        Name = Encoding.UTF8.GetString(NameByte);
                                    }
                                    else
                                    {
                                        Name = Encoding.GetEncoding("GB2312").GetString(NameByte);
                                    }
                                    // The name is written by list position, so the item's place in
                                    // CANProtocolList does not change.
                                    BMSInstance.CANProtocolList[index1].ProtocolName = Name;
                                }
                            }
                            else if (_rpack.PACKCOMMAND[1] == 0x01 && SN == _rpack.PACKCOMMAND[2])
                            {
                                for (int i = 0; i < SN; i++)
                                {
                                    // The RS485 path mirrors the CAN path above step for step,
                                    // working on RS485ProtocolList and sharing the same index
                                    // cursor and encoding choice.
                                    Model.Setting.ProtocolItem item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                    int index1 = BMSInstance.RS485ProtocolList.IndexOf(item);
                                    int nameIndex;
                                    //首先查找特定协议
                                    nameIndex = Array.IndexOf(pBuf, serials[i], index);
                                    if (nameIndex == -1)
                                    {
                                        BMSInstance.RS485ProtocolList[index1].ProtocolName = null;
                                        continue;
                                    }
                                    index = nameIndex;

                                    int NameEndIndex = Array.IndexOf(pBuf, (byte)0, index + 1);
                                    if (NameEndIndex == -1)
                                    {
                                        NameEndIndex = pBuf.Length;
                                    }
                                    index = NameEndIndex;
                                    byte[] NameByte = pBuf.Skip(nameIndex + 1).Take(NameEndIndex - nameIndex - 1).ToArray();
                                    if (BitConverter.ToString(NameByte).Replace("-", "").StartsWith("E"))
                                    {
                                        Name = Encoding.UTF8.GetString(NameByte);
                                    }
                                    else
                                    {
                                        Name = Encoding.GetEncoding("GB2312").GetString(NameByte);
                                    }
                                    // The same position-based write as the CAN path, here on
                                    // RS485ProtocolList.
                                    BMSInstance.RS485ProtocolList[index1].ProtocolName = Name;
                                }
                            }
                        }
                        break;
                    case 0x62:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] _rxBuffer = _rpack.Bytes;
                            int index = 0;
                            // The payload is two bytes: the current CAN serial, then the RS485
                            // serial. Each is turned into its position in the lists filled by
                            // 0x60, so serial 5 at position 1 sets CanProtocol to 1. A serial
                            // missing from the list leaves that setting unchanged.
                            if (_rxBuffer.Length == 2)
                            {
                                byte _cAN;
                                byte _rs485;
                                _cAN = _rxBuffer[index++];
                                for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                                {
                                    if (BMSInstance.CANProtocolList[i].ProtocolSerial == _cAN)
                                    {
                                        BMSInstance.ProtocolSetting.CanProtocol = (i);
                                        break;
                                    }
                                }

                                _rs485 = _rxBuffer[index++];
                                for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                                {
                                    if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == _rs485)
                                    {
                                        BMSInstance.ProtocolSetting.RS485Protocol = (i);
                                        break;
                                    }
                                }

                                // Mode is set to -2 on both paths here, which keeps it distinct
                                // from the raw values and the -1 that 0xEB writes.
                                BMSInstance.ProtocolSetting.Mode = -2;

                            }
                            else
                            {
                                // Any length other than 2 marks both protocols as -1.
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -2;
                            }
                        }
                        break;
                    case 0x7B:
                        if (_rpack.Bytes != null)
                        {

                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                            byte[] _rxBuffer = _rpack.Bytes;
                            int index = 0;
                            var nums = _rxBuffer[index++];
                            // After a leading byte come five big-endian 16-bit values, stored
                            // unscaled in SystemCfgs[8].Configs[0] to [4]. The payload needs 11
                            // bytes.
                            ushort value_01 = (ushort)((_rxBuffer[index++] << 8) + _rxBuffer[index++]);
                            BMSInstance.SystemCfgs[8].Configs[0].SetValue = value_01;
                            ushort value_02 = (ushort)((_rxBuffer[index++] << 8) + _rxBuffer[index++]);
                            BMSInstance.SystemCfgs[8].Configs[1].SetValue = value_02;
                            ushort value_03 = (ushort)((_rxBuffer[index++] << 8) + _rxBuffer[index++]);
                            BMSInstance.SystemCfgs[8].Configs[2].SetValue = value_03;
                            ushort value_04 = (ushort)((_rxBuffer[index++] << 8) + _rxBuffer[index++]);
                            BMSInstance.SystemCfgs[8].Configs[3].SetValue = value_04;
                            ushort value_05 = (ushort)((_rxBuffer[index++] << 8) + _rxBuffer[index++]);
                            BMSInstance.SystemCfgs[8].Configs[4].SetValue = value_05;
                        }
                        break;
                    #endregion
                    // Commands with no case of their own, such as 0xA8-style acks not listed, are
                    // not handled here; only the num result counts. A nonzero num flashes ShowErr
                    // and break leaves without setting communication or Analysed. Otherwise both
                    // are set and ShowSuccess flashes for one second. ShowExecuting is not touched
                    // on either path.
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

                                // This break skips the communication/Analysed assignments below,
                                // so TaskManager is not told that a failed reply of this kind was
                                // analysed.
                                break;
                            }
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
            catch (Exception)
            {

                // throw; rethrows the same exception with its original stack trace. This catch
                // adds no handling of its own.
                throw;
            }

        }
    }
}
