/*
 * Decodes reply frames from a battery management unit, chosen by their command byte, and copies
 * the decoded values into the shared BMSInstance state, TaskManager fields and collections the UI
 * binds to. AnalyseData is the single entry point: one switch on _rpack.cmd picks a branch, and
 * most branches walk _rpack.Bytes with a running index, reading big-endian 16-bit words and single
 * bytes. Most branches that handle a payload set TaskManager.communication to 0 and Analysed to
 * true, while a rejected analog or alarm frame raises errIndex and sets IsRun to Fail instead.
 * Cell, temperature and record collections are rebuilt or extended through DispatcherHelper on the
 * UI thread, and short thread-pool tasks raise success or error flags for one or two seconds. The
 * analog reply (66) and the alarm reply (68) depend on each other: 66 rebuilds the cell and
 * temperature lists, and 68 fills their alarm and balance fields only when its counts match those
 * lists.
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
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
  public partial class HS_PACE_232_BP_V22 : RS232Protocal
  {
    /// <summary>
    /// Handles one received frame: _rpack.cmd selects the branch, _rpack.Bytes carries the payload,
    /// and _rpack.num, _rpack.adr, _rpack.InfoLen and _rpack.PACKCOMMAND (the bytes of the request
    /// this frame answers) are read by some branches. When Bytes is null every branch leaves state
    /// unchanged, except 161, which then ends record reading and resumes polling. A nonzero num
    /// flashes ShowErr, yet most of those branches still parse the payload afterwards.
    /// </summary>
    public override void AnalyseData(RecivePack _rpack)
    {
      byte cmd = _rpack.cmd;
      // The setting read and write replies report progress through ReadStatu as a step label such
      // as "(5/15)". The step number comes from this switch alone: for example 208 and 209 are
      // step 1, 214 and 215 are step 3, 213 is step 4, and 230 and 231 end a sequence by clearing
      // ReadStatu.
      switch (cmd)
      {
        // Analog reply (66 is 0x42). It fills the selected pack's MonitoringData entry, rebuilds
        // its cell and temperature lists, and rejects the frame when the cell voltages do not add
        // up to about the reported pack voltage.
        case 66:
          if (_rpack.Bytes != null)
          {
            // PACKAnalog does the byte-level parsing, and only packs[0] is used below. The null
            // test on packAnalog itself can never fail after a constructor call, so packs[0] is
            // the value that decides between the success path and the length-error path at the end
            // of this case.
            PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
            if (packAnalog != null && packAnalog.packs[0] != null)
            {
              double cellVoltageSum = 0.0;
              // CurrentAdr is updated before the voltage check, so it keeps the new address even
              // when the frame is then rejected.
              BMSInstance.CurrentAdr = _rpack.adr;
              foreach (double voltage in packAnalog.packs[0].SingleBatteryVoltages)
                cellVoltageSum += voltage;
              // The cell sum must lie within 80% to 120% of PackAllVoltage, compared in the raw
              // units of both values. Example: PackAllVoltage 53000 gives bounds 42400 and 63600,
              // and 16 cells at 3300 sum to 52800, which passes. A sum of 40000 would be rejected
              // before anything in MonitoringData is written.
              if (cellVoltageSum < packAnalog.packs[0].PackAllVoltage * 0.8 || cellVoltageSum > packAnalog.packs[0].PackAllVoltage * 1.2)
              {
                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                  LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                // The rejection path logs only when SysConfig.Log is on, but it always counts the
                // error in errIndex and marks the run as failed; communication and Analysed are
                // not touched here.
                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                BMSInstance.IsRun = RunStatusEnum.Fail;
                break;
              }
              // SelectPack is a 1-based pack number, so SelectPack - 1 indexes MonitoringData.
              // Voltage is divided by 1000 and current by 100: a raw pack voltage of 53000 becomes
              // 53.0 and a raw current of -1500 becomes -15.0; the sign of that current later
              // decides the charge and discharge flags in case 68.
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = (double) packAnalog.packs[0].PackAllVoltage / 1000.0;
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = (double) packAnalog.packs[0].PackCurrent / 100.0;
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = (double) packAnalog.packs[0].SOH;
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = (double) packAnalog.packs[0].SOC;
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[0].Cycles;
              // Capacities, SOH, SOC and cycles are copied unscaled, while the independent voltage
              // and current below use the same /1000 and /100 scaling as the pack values.
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = (double) packAnalog.packs[0].PackRemainingCapacity;
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = (double) packAnalog.packs[0].PackFullyCapacity;
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = (double) packAnalog.packs[0].IndependentVoltage / 1000.0;
              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = (double) packAnalog.packs[0].IndependentCurrent / 100.0;
              // With a BatteryNum of 0 the cell list, its extremes and the voltage difference all
              // keep their previous values.
              if (packAnalog.packs[0].BatteryNum > 0)
              {
                // The list rebuild is only posted to the UI thread, so it can run after this
                // method has returned and after the extremes below are already set. The lambda
                // indexes SingleBatteryVoltages up to BatteryNum, so that array must hold at least
                // BatteryNum values.
                DispatcherHelper.CheckBeginInvokeOnUI((Action) (() =>
                {
                  // When cells already exist, each cell's Alarm and IsBalanced are carried over by
                  // position. Those two fields come from the 0x44-style reply (case 68), not from
                  // this frame. Cells beyond the old cell count start as Normal and not
                  // balanced.
                  if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                  {
                    // Alarm and balance states are copied out before Clear, because Clear drops
                    // the old SingleBatteryVoltage objects that hold them.
                    ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                    ObservableCollection<bool> balancedStates = new ObservableCollection<bool>();
                    foreach (SingleBatteryVoltage singleBattery in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                    {
                      alarms.Add(singleBattery.Alarm);
                      balancedStates.Add(singleBattery.IsBalanced);
                    }
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                    // Cells are numbered from 1; index 0 becomes cell 1. If the new frame has more
                    // cells than before, the extra cells take Normal and false from the fallbacks.
                    for (int index = 0; index < (int) packAnalog.packs[0].BatteryNum; ++index)
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(index + 1, packAnalog.packs[0].SingleBatteryVoltages[index], index < alarms.Count ? alarms[index] : PACKData.AlarmEnum.Normal, index < balancedStates.Count && balancedStates[index]));
                  }
                  else
                  {
                    // On an empty list the cells are built with only number and voltage, leaving
                    // Alarm and IsBalanced to the constructor's defaults until a 68 reply matches
                    // the count.
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                    for (int index = 0; index < (int) packAnalog.packs[0].BatteryNum; ++index)
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(index + 1, packAnalog.packs[0].SingleBatteryVoltages[index]));
                  }
                }));
                // Extremes are taken from the raw array on the calling thread, not from the
                // rebuilt list, so they are in the same raw units as the cells and are available
                // even before the UI rebuild runs.
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = ((IEnumerable<double>) packAnalog.packs[0].SingleBatteryVoltages).Max();
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = ((IEnumerable<double>) packAnalog.packs[0].SingleBatteryVoltages).Min();
                // Array.IndexOf returns the first match, so among equal readings the lowest cell
                // wins; the +1 makes it a cell number. Example: voltages 3300, 3350, 3350 give
                // MaxSingleBatteryVoltage 3350 and MaxSingleIndex 2.
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf<double>(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf<double>(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                // Example: a max of 3350 and a min of 3300 give a VoltageDifference of 50 in raw
                // cell units.
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
              }
              // With a TemperatureNum of 0 the temperature list is left as it was.
              if (packAnalog.packs[0].TemperatureNum > 0)
              {
                DispatcherHelper.CheckBeginInvokeOnUI((Action) (() =>
                {
                  // Existing temperature alarms are carried over by position, as for cells,
                  // because they are set by case 68 and not by this frame.
                  if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                  {
                    ObservableCollection<PACKData.AlarmEnum> temperatureAlarms = new ObservableCollection<PACKData.AlarmEnum>();
                    foreach (TemperatureInfo temperature in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                      temperatureAlarms.Add(temperature.Alarm);
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                    for (int index = 0; index < (int) packAnalog.packs[0].TemperatureNum; ++index)
                    {
                      // The last two readings are named as the MOS and environment entries and the
                      // rest are numbered from 1. With TemperatureNum 6 the names are
                      // TemperatureHeader plus 1 to 4, then MOS, then ENV; with 1 the only reading
                      // becomes ENV. Each value is (raw - 2730) * 0.1 rounded to one decimal, so
                      // raw 2980 gives 25.0 and raw 2630 gives -10.0.
                      if (index < (int) packAnalog.packs[0].TemperatureNum - 2)
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (index + 1).ToString(), Math.Round(((double) packAnalog.packs[0].Temperatures[index] - 2730.0) * 0.1, 1), index < ((IEnumerable<PACKData.AlarmEnum>) temperatureAlarms).Count<PACKData.AlarmEnum>() ? temperatureAlarms[index] : PACKData.AlarmEnum.Normal));
                      else if (index == (int) packAnalog.packs[0].TemperatureNum - 2)
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double) packAnalog.packs[0].Temperatures[index] - 2730.0) * 0.1, 1), index < ((IEnumerable<PACKData.AlarmEnum>) temperatureAlarms).Count<PACKData.AlarmEnum>() ? temperatureAlarms[index] : PACKData.AlarmEnum.Normal));
                      else if (index == (int) packAnalog.packs[0].TemperatureNum - 1)
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double) packAnalog.packs[0].Temperatures[index] - 2730.0) * 0.1, 1), index < ((IEnumerable<PACKData.AlarmEnum>) temperatureAlarms).Count<PACKData.AlarmEnum>() ? temperatureAlarms[index] : PACKData.AlarmEnum.Normal));
                    }
                  }
                  else
                  {
                    // First build of the temperature list uses the same naming and conversion as
                    // above but no carried-over alarms.
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                    for (int index = 0; index < (int) packAnalog.packs[0].TemperatureNum; ++index)
                    {
                      if (index < (int) packAnalog.packs[0].TemperatureNum - 2)
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (index + 1).ToString(), Math.Round(((double) packAnalog.packs[0].Temperatures[index] - 2730.0) * 0.1, 1)));
                      else if (index == (int) packAnalog.packs[0].TemperatureNum - 2)
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double) packAnalog.packs[0].Temperatures[index] - 2730.0) * 0.1, 1)));
                      else if (index == (int) packAnalog.packs[0].TemperatureNum - 1)
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double) packAnalog.packs[0].Temperatures[index] - 2730.0) * 0.1, 1)));
                    }
                  }
                }));
              }
              // CurrentMonitoringData points at the same entry that was just filled, not at a
              // copy, so later writes to that entry also show through it.
              BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
              // These two TaskManager fields are what every handled reply in this method resets;
              // in this case they are set only after the frame passes both checks.
              SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
              SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
              break;
            }
            // Reached when packs[0] is null. The logged text reports a bad data length, and the
            // error is counted exactly as for a bad voltage sum.
            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
              LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
            BMSInstance.IsRun = RunStatusEnum.Fail;
            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
            break;
          }
          break;
        // Alarm and status reply (68 is 0x44). It sets cell and temperature alarms, balance flags,
        // pack state flags and the fault, protection and warning strings, and may append a logged
        // record to SinglePackDatas and a database table.
        case 68:
          if (_rpack.Bytes != null)
          {
            try
            {
              // The whole branch runs inside try, so an exception from parsing or from any update
              // below is logged with its text and counted in errIndex like a rejected frame.
              PACKAlarms packAlarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
              if (packAlarms == null || packAlarms.packs[0] == null)
              {
                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                  LogHelper.WriteLog("解析44命令失败,丢弃");
                BMSInstance.IsRun = RunStatusEnum.Fail;
                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                break;
              }
              BMSInstance.VAlarm = packAlarms.packs[0].PACKAllVoltage;
              // BalancedStatus2Array turns the two equalisation bytes into one flag per cell, read
              // by cell position in the loop below.
              bool[] balancedStates = this.BalancedStatus2Array(new byte[2]
              {
                packAlarms.packs[0].EqualisationStates1,
                packAlarms.packs[0].EqualisationStates2
              });
              // Alarms are applied only when the frame's cell count equals the current cell list.
              // Because case 66 rebuilds that list on the UI thread, a 68 reply that arrives
              // before the rebuild, or after a change in cell count, updates no cells and leaves
              // the old values.
              if (packAlarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packAlarms.packs[0].SingleBatteryAlarms.Length)
              {
                for (int index = 0; index < packAlarms.packs[0].SingleBatteryAlarms.Length; ++index)
                {
                  BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[index].Alarm = packAlarms.packs[0].SingleBatteryAlarms[index];
                  BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[index].IsBalanced = balancedStates[index];
                }
              }
              // Temperature alarms follow the same rule: on any count mismatch they are skipped
              // without an error.
              if (packAlarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packAlarms.packs[0].TemperatureAlarms.Length)
              {
                for (int index = 0; index < packAlarms.packs[0].TemperatureAlarms.Length; ++index)
                  BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[index].Alarm = packAlarms.packs[0].TemperatureAlarms[index];
              }
              // State flags are single bits. Example: InstructionsStates 0x06 sets the charge MOS
              // (bit 1, value 2) and discharge MOS (bit 2, value 4) on and leaves Limit (bit 0),
              // ACin (bit 5) and Heater (bit 7) off; FullyCharge is bit 7 of ProtectStates2.
              BMSInstance.PackStates.FullyCharge = ((int) packAlarms.packs[0].ProtectStates2 & 128) == 128;
              BMSInstance.PackStates.UpdateChargeMOSState(((int) packAlarms.packs[0].InstructionsStates & 2) == 2);
              BMSInstance.PackStates.UpdateDisChargeMOSState(((int) packAlarms.packs[0].InstructionsStates & 4) == 4);
              BMSInstance.PackStates.Heater = ((int) packAlarms.packs[0].InstructionsStates & 128) == 128;
              BMSInstance.PackStates.ACin = ((int) packAlarms.packs[0].InstructionsStates & 32) == 32;
              BMSInstance.PackStates.Limit = ((int) packAlarms.packs[0].InstructionsStates & 1) == 1;
              BMSInstance.PackStates.UpdateSystemLockEnable(((int) packAlarms.packs[0].ErrStates2 & 64) == 64);
              // The charge and discharge flags come from the sign of the current stored by case
              // 66, not from this frame; a current of exactly 0 clears both.
              BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0.0;
              BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0.0;
              // The LED alarm and limit enables are inverted: a set bit 5 (32) or bit 4 (16) in
              // ControlStates means disabled. The beep enable is direct: bit 0 set means enabled.
              BMSInstance.PackStates.UpdateLEDAlarmEnable(((int) packAlarms.packs[0].ControlStates & 32) != 32);
              BMSInstance.PackStates.UpdateLimitEnable(((int) packAlarms.packs[0].ControlStates & 16) != 16);
              BMSInstance.PackStates.UpdateBeepAlarmEnable(((int) packAlarms.packs[0].ControlStates & 1) == 1);
              // The three text states are stored per pack and then mirrored into the Current*
              // properties. GetFaultStr gets both error bytes here, whereas the record path in
              // case 161 passes 0 for the second.
              BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = this.GetFaultStr(packAlarms.packs[0].ErrStates, packAlarms.packs[0].ErrStates2);
              BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = this.GetProtectStr(packAlarms.packs[0].ProtectStates1, packAlarms.packs[0].ProtectStates2, new byte?(packAlarms.packs[0].InstructionsStates));
              BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = this.GetAlarmStr(packAlarms.packs[0].AlarmStates1, packAlarms.packs[0].AlarmStates2);
              BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
              BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
              BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
              // A record is added only when parallel monitoring is on and the request's first byte
              // names the selected pack. Then, when not polling, every reply adds one; when
              // polling several packs, only a reply for a pack other than the one last recorded
              // adds one; when polling a single pack, every reply adds one. Example: polling packs
              // 1 and 2 with pack 1 recorded last, a reply for pack 1 is skipped and one for pack
              // 2 is added.
              if (BMSInstance.ParallerMonitoringEnable && (!BMSInstance.IsPolling || BMSInstance.SelectPack != this.pack && BMSInstance.IsPolling || BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling) && (int) _rpack.PACKCOMMAND[0] == (int) BMSInstance.SelectPack)
              {
                // Remembering the pack here is what lets the polling test above skip a repeated
                // reply from the same pack.
                this.pack = BMSInstance.SelectPack;
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                // GenColumn is sent only once per TaskManager, guarded by GenedColumn, so
                // listeners build their columns from the first record only.
                if (!taskManager.GenedColumn)
                {
                  Messenger.Default.Send<object>(new object(), "GenColumn");
                  taskManager.GenedColumn = true;
                }
                // The record is built from the state this method and case 66 have already stored,
                // so its voltages, SOC and capacities are those of the last accepted 66 frame for
                // this pack.
                SinglePackData singlePackData = new SinglePackData();
                singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                // Index is 1-based and counts records already in SinglePackDatas; since those
                // records are added on the UI thread, it reflects what has been applied so far.
                singlePackData.Index = BMSInstance.SinglePackDatas.Count<SinglePackData>() + 1;
                singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                singlePackData.DataTime = DateTime.Now.ToString();
                singlePackData.PackNo = BMSInstance.SelectPack;
                singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                // Cell voltages and temperatures are read from the UI-bound lists, so their counts
                // are those of the last rebuild that has actually run.
                foreach (SingleBatteryVoltage singleBattery in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                  singlePackData.SingleBMSVoltages.Add(singleBattery.Voltage);
                foreach (TemperatureInfo temperature in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                  singlePackData.Temperatures.Add(temperature.Temperature);
                // Database writes happen only while Write2DBEnable is set; the UI list below is
                // filled either way.
                if (BMSInstance.Write2DBEnable)
                {
                  if (!taskManager.CreatedTable)
                  {
                    // The table is named after the local time of the first stored record and
                    // created once, with one column set sized by that record's cell and
                    // temperature counts; later records are inserted into the same table.
                    taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                    taskManager.CreateTable(singlePackData.SingleBMSVoltages.Count<double>(), singlePackData.Temperatures.Count<double>());
                    taskManager.CreatedTable = true;
                  }
                  taskManager.InsertData(singlePackData);
                }
                // Adding to SinglePackDatas and asking the view to scroll both run on the UI
                // thread, after the database insert above.
                DispatcherHelper.CheckBeginInvokeOnUI((Action) (() =>
                {
                  BMSInstance.SinglePackDatas.Add(singlePackData);
                  Messenger.Default.Send<object>(new object(), "ScrollLast");
                }));
              }
              // These success fields are also set when no record is added, as long as nothing
              // above threw.
              SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
              SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
              break;
            }
            catch (Exception ex)
            {
              // Logging includes the exception text; the failure is counted the same way as a null
              // packs[0].
              if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                LogHelper.WriteLog("解析44命令失败,丢弃" + ex.ToString());
              BMSInstance.IsRun = RunStatusEnum.Fail;
              SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
              break;
            }
          }
          break;
        // Protocol list reply (96). The payload holds a count of CAN protocol serials, those
        // serials, then a count of RS485 serials and those serials.
        case 96:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            byte[] bytes = _rpack.Bytes;
            int offset = 0;
            // Example: bytes 2, 1, 5, 1, 3 give CANProtocolNumber 2 with serials 1 and 5, then
            // RS485ProtocolNumber 1 with serial 3. A count larger than the remaining bytes makes
            // the indexer throw, and nothing in this case catches it.
            byte canCount = bytes[offset++];
            BMSInstance.CANProtocolNumber = canCount;
            // Items are appended to the existing lists; this method does not clear them first, so
            // the lists grow with each 96 reply.
            for (int index = 0; index < (int) canCount; ++index)
              BMSInstance.CANProtocolList.Add(new ProtocolItem(bytes[offset++]));
            byte rs485Count = bytes[offset++];
            BMSInstance.RS485ProtocolNumber = rs485Count;
            for (int index = 0; index < (int) rs485Count; ++index)
              BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytes[offset++]));
            break;
          }
          break;
        // Protocol name reply (97). It matches each requested serial to its item in the CAN or
        // RS485 list and fills ProtocolName from the zero-terminated text after that serial in the
        // payload.
        case 97:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            string protocolName = string.Empty;
            byte count = bytes[startIndex++];
            // The serials whose names were requested are taken from the request: PACKCOMMAND[1]
            // picks the list (0 for CAN, 1 for RS485), PACKCOMMAND[2] holds their count and the
            // serials follow from index 3.
            byte[] serials = ((IEnumerable<byte>) _rpack.PACKCOMMAND).Skip<byte>(3).ToArray<byte>();
            // The reply is applied only when its leading count equals the requested count; any
            // other combination leaves every name unchanged.
            if ((int) _rpack.PACKCOMMAND[1] == 0 && (int) count == (int) _rpack.PACKCOMMAND[2])
            {
              for (int serialIndex = 0; serialIndex < (int) count; ++serialIndex)
              {
                // First throws InvalidOperationException when no item in the list carries the
                // serial, and this case has no catch, so the list must already hold every
                // requested serial, as filled by case 96.
                ProtocolItem protocolItem = ((IEnumerable<ProtocolItem>) BMSInstance.CANProtocolList).First<ProtocolItem>((Func<ProtocolItem, bool>) (n => (int) n.ProtocolSerial == (int) serials[serialIndex]));
                int listIndex = BMSInstance.CANProtocolList.IndexOf(protocolItem);
                // The search starts where the previous name ended, so names are expected in
                // request order. A serial that is not found from that point gets a null name and
                // does not move startIndex.
                int serialPosition = Array.IndexOf<byte>(bytes, serials[serialIndex], startIndex);
                if (serialPosition == -1)
                {
                  BMSInstance.CANProtocolList[listIndex].ProtocolName = (string) null;
                }
                else
                {
                  startIndex = serialPosition;
                  // A name runs from the byte after its serial up to the next zero byte, or to the
                  // end of the payload when none follows.
                  int nameEnd = Array.IndexOf<byte>(bytes, (byte) 0, startIndex + 1);
                  if (nameEnd == -1)
                    nameEnd = bytes.Length;
                  startIndex = nameEnd;
                  byte[] buffer = ((IEnumerable<byte>) ((IEnumerable<byte>) bytes).Skip<byte>(serialPosition + 1).Take<byte>(nameEnd - serialPosition - 1)).ToArray<byte>();
                  // The first byte selects the decoding: hex text starting with E means a first
                  // byte from 0xE0 to 0xEF, which is decoded as UTF-8; anything else, including an
                  // empty name, as GB2312. Example: payload 1, 7, 0x43, 0x41, 0x4E, 0 with serial
                  // 7 gives name bytes 0x43 0x41 0x4E, decoded by GB2312 as "CAN".
                  protocolName = !BitConverter.ToString(buffer).Replace("-", "").StartsWith("E") ? Encoding.GetEncoding("GB2312").GetString(buffer) : Encoding.UTF8.GetString(buffer);
                  BMSInstance.CANProtocolList[listIndex].ProtocolName = protocolName;
                }
              }
              break;
            }
            // The RS485 branch mirrors the CAN branch above step for step, with the same order and
            // search rules, only writing to RS485ProtocolList.
            if ((int) _rpack.PACKCOMMAND[1] != 1 || (int) count != (int) _rpack.PACKCOMMAND[2])
              break;
            for (int serialIndex = 0; serialIndex < (int) count; ++serialIndex)
            {
              ProtocolItem protocolItem = ((IEnumerable<ProtocolItem>) BMSInstance.RS485ProtocolList).First<ProtocolItem>((Func<ProtocolItem, bool>) (n => (int) n.ProtocolSerial == (int) serials[serialIndex]));
              int listIndex = BMSInstance.RS485ProtocolList.IndexOf(protocolItem);
              int serialPosition = Array.IndexOf<byte>(bytes, serials[serialIndex], startIndex);
              if (serialPosition == -1)
              {
                BMSInstance.RS485ProtocolList[listIndex].ProtocolName = (string) null;
              }
              else
              {
                startIndex = serialPosition;
                int nameEnd = Array.IndexOf<byte>(bytes, (byte) 0, startIndex + 1);
                if (nameEnd == -1)
                  nameEnd = bytes.Length;
                startIndex = nameEnd;
                byte[] buffer = ((IEnumerable<byte>) ((IEnumerable<byte>) bytes).Skip<byte>(serialPosition + 1).Take<byte>(nameEnd - serialPosition - 1)).ToArray<byte>();
                protocolName = !BitConverter.ToString(buffer).Replace("-", "").StartsWith("E") ? Encoding.GetEncoding("GB2312").GetString(buffer) : Encoding.UTF8.GetString(buffer);
                BMSInstance.RS485ProtocolList[listIndex].ProtocolName = protocolName;
              }
            }
            break;
          }
          break;
        // Active protocol reply (98). A two-byte payload holds the active CAN serial and the
        // active RS485 serial, which are turned into positions in the protocol lists.
        case 98:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            if (bytes.Length == 2)
            {
              byte canSerial = bytes[startIndex++];
              for (int index = 0; index < BMSInstance.CANProtocolList.Count<ProtocolItem>(); ++index)
              {
                // The stored setting is the list position, not the serial. Example: CAN list
                // serials 1, 5, 9 and a reply serial of 5 give CanProtocol 1. A serial missing
                // from the list leaves the previous setting unchanged.
                if ((int) BMSInstance.CANProtocolList[index].ProtocolSerial == (int) canSerial)
                {
                  BMSInstance.ProtocolSetting.CanProtocol = index;
                  break;
                }
              }
              byte rs485Serial = bytes[startIndex++];
              for (int index = 0; index < BMSInstance.RS485ProtocolList.Count<ProtocolItem>(); ++index)
              {
                if ((int) BMSInstance.RS485ProtocolList[index].ProtocolSerial == (int) rs485Serial)
                {
                  BMSInstance.ProtocolSetting.RS485Protocol = index;
                  break;
                }
              }
              // Mode is set to -2 in both outcomes of this case, unlike case 235, which reads Mode
              // from the payload.
              BMSInstance.ProtocolSetting.Mode = -2;
              break;
            }
            // Any payload length other than 2 marks both protocols as -1 rather than keeping the
            // old values.
            BMSInstance.ProtocolSetting.CanProtocol = -1;
            BMSInstance.ProtocolSetting.RS485Protocol = -1;
            BMSInstance.ProtocolSetting.Mode = -2;
            break;
          }
          break;
        // Pack count reply (144): the first payload byte is passed to InitPACKS, which needs a
        // payload of at least one byte.
        case 144:
          if (_rpack.Bytes != null)
          {
            BMSInstance.InitPACKS(_rpack.Bytes[0]);
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            break;
          }
          break;
        // Read step 13: two big-endian words go to BmsCfgs[3], the first divided by 1000 and the
        // second unscaled.
        case 160:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            // A nonzero num clears ShowExecuting and shows ShowErr for two seconds on a pool
            // thread, but parsing continues, so the values below are still applied.
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            // Words are big-endian: high byte first. Example: bytes 0x0D and 0x48 give 3400,
            // stored as 3.4.
            ushort firstValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[3].Configs[2].SetValue((double) firstValue / 1000.0);
            ushort secondValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[3].Configs[3].SetValue((int) secondValue);
            break;
          }
          break;
        // Board record reply (161). Each non-empty payload is one stored record, appended to
        // BoardData; an empty or null payload, or any parse exception, ends record reading and
        // resumes polling.
        case 161:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            // An empty payload marks the end of the stored records: reading is switched off and
            // polling resumes.
            if (_rpack.Bytes.Length == 0)
            {
              TaskManager instance = (TaskManager) SimpleIoc.Default.GetInstance(typeof (TaskManager));
              BMSInstance.IsReadBoardRecords = false;
              instance.ContinuePolling(true);
              break;
            }
            try
            {
              byte[] bytes = _rpack.Bytes;
              SinglePackData singlePackData = new SinglePackData();
              singlePackData.PackNo = BMSInstance.SelectPack;
              int startIndex = 0;
              string text = string.Empty;
              // The timestamp is six bytes: year offset from 2000, month, day, hour, minute and
              // second. Fields are not zero-padded, so a month byte of 3 prints as 3, unlike the
              // D2 formatting used in case 177.
              string time = text + (object) ((int) bytes[startIndex++] + 2000);
              string date = time + "-" + bytes[startIndex++].ToString() + "-" + bytes[startIndex++].ToString();
              string timeOfDay = date + " " + bytes[startIndex++].ToString() + ":" + bytes[startIndex++].ToString() + ":" + bytes[startIndex++].ToString();
              singlePackData.DataTime = timeOfDay;
              singlePackData.Index = BMSInstance.BoardData.Count<SinglePackData>() + 1;
              // The cell count byte is followed by that many big-endian voltages, kept in raw
              // units with no scaling.
              int cellCount = (int) bytes[startIndex++];
              for (int index = 0; index < cellCount; ++index)
                singlePackData.SingleBMSVoltages.Add((double) (ushort) ((int) bytes[startIndex++] << 8) + (double) bytes[startIndex++]);
              int temperatureCount = (int) bytes[startIndex++];
              for (int index = 0; index < temperatureCount; ++index)
              {
                // Temperatures use (raw - 2730) / 10 without rounding: raw 2980 gives 25.0.
                double temperature = ((double) (ushort) ((int) bytes[startIndex++] << 8) + (double) bytes[startIndex++] - 2730.0) / 10.0;
                singlePackData.Temperatures.Add(temperature);
              }
              // Current is read as a signed 16-bit word over 100: 0xFF and 0x9C give -100, stored
              // as -1.0.
              singlePackData.Current = (double) (short) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]) / 100.0;
              singlePackData.TotalVoltage = (double) (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]) / 1000.0;
              // Capacities are scaled up by 10, unlike case 66, which copies them unscaled: a raw
              // 500 becomes 5000.
              singlePackData.RemainingCapacity = (double) ((int) (ushort) ((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]) * 10.0;
              singlePackData.FullCapacity = (double) ((int) (ushort) ((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]) * 10.0;
              // SOC is remaining over full capacity as a rounded percentage, clamped to 0 to 100.
              // Example: 5000 of 10000 gives 50.
              double soc = Math.Round(singlePackData.RemainingCapacity / singlePackData.FullCapacity * 100.0, 0);
              if (soc > 100.0)
                soc = 100.0;
              if (soc < 0.0)
                soc = 0.0;
              singlePackData.SOC = soc;
              // The six status bytes are read in a fixed order; only the error byte is fault data
              // here, so GetFaultStr gets 0 as its second byte.
              byte protectStates1 = bytes[startIndex++];
              byte protectStates2 = bytes[startIndex++];
              byte errStates = bytes[startIndex++];
              byte alarmStates1 = bytes[startIndex++];
              byte alarmStates2 = bytes[startIndex++];
              byte instructionStates = bytes[startIndex++];
              // Max and Min throw on a record with no cells, which lands in the catch below and
              // ends record reading.
              singlePackData.SingleMaxVoltage = singlePackData.SingleBMSVoltages.Max();
              singlePackData.SingleMinVoltage = singlePackData.SingleBMSVoltages.Min();
              singlePackData.SingleVoltageDiff = singlePackData.SingleMaxVoltage - singlePackData.SingleMinVoltage;
              singlePackData.ErrMsg = this.GetFaultStr(errStates, (byte) 0);
              singlePackData.ProtectMsg = this.GetProtectStr(protectStates1, protectStates2, new byte?(instructionStates));
              singlePackData.WarnningMsg = this.GetAlarmStr(alarmStates1, alarmStates2);
              // The column message is sent while isGenedSaveRecordsCloumn is false, sized by this
              // record's cell and temperature counts; this method does not set that flag.
              if (!BMSInstance.isGenedSaveRecordsCloumn)
                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(singlePackData.SingleBMSVoltages.Count<double>(), singlePackData.Temperatures.Count<double>()), "GenBoardColumn");
              // The record joins BoardData on the UI thread, followed by a scroll request for that
              // list's view.
              DispatcherHelper.CheckBeginInvokeOnUI((Action) (() =>
              {
                BMSInstance.BoardData.Add(singlePackData);
                Messenger.Default.Send<object>(new object(), "ScrollLast1");
              }));
              break;
            }
            catch (Exception)
            {
              // Any exception while reading a record is handled like the end marker: reading stops
              // and polling resumes, so a truncated record ends the whole transfer.
              TaskManager instance = (TaskManager) SimpleIoc.Default.GetInstance(typeof (TaskManager));
              BMSInstance.IsReadBoardRecords = false;
              instance.ContinuePolling(true);
              break;
            }
          }
          else
          {
            // A null payload also ends record reading, so a missing reply cannot leave reading
            // switched on.
            TaskManager instance = (TaskManager) SimpleIoc.Default.GetInstance(typeof (TaskManager));
            BMSInstance.IsReadBoardRecords = false;
            instance.ContinuePolling(true);
            break;
          }
        // System value reply (166): three big-endian words, each multiplied by 10, go to
        // SystemCfgs[5].Configs[0] to [2] through the SetValue property, then ShowSuccess is shown
        // for one second. Example: a word of 120 stores 1200.
        case 166:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            ushort firstValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.SystemCfgs[5].Configs[0].SetValue = (int) firstValue * 10;
            ushort secondValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.SystemCfgs[5].Configs[1].SetValue = (int) secondValue * 10;
            ushort thirdValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.SystemCfgs[5].Configs[2].SetValue = (int) thirdValue * 10;
            Task.Factory.StartNew((Action) (() =>
            {
              BMSInstance.ShowSuccess = true;
              Thread.Sleep(1000);
              BMSInstance.ShowSuccess = false;
            }));
            break;
          }
          break;
        // Write step 13 acknowledgement: no payload is parsed, only the error flag for a nonzero
        // num and the progress label.
        case 168:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
            break;
          }
          break;
        // Write step 8 acknowledgement; it has the same shape as the other write acknowledgements.
        case 174:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
            break;
          }
          break;
        // Read step 8: BmsCfgs[1] gets a word over 1000, a raw word and one raw byte, five payload
        // bytes in all.
        case 175:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            ushort firstValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[1].Configs[0].SetValue((double) firstValue / 1000.0);
            ushort secondValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[1].Configs[1].SetValue((int) secondValue);
            BMSInstance.BmsCfgs[1].Configs[2].SetValue((int) bytes[startIndex++]);
            break;
          }
          break;
        // Time reply (177): six bytes give year offset from 2000, month, day, hour, minute and
        // second, stored as text in BMSTime, and ShowSuccess is shown for one second.
        case 177:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            byte[] bytes = _rpack.Bytes;
            // D2 pads each field to two digits, so a month byte of 3 becomes 03 and the text has a
            // fixed width.
            string bmsTime = ((int) bytes[0] + 2000).ToString() + "-" + bytes[1].ToString("D2") + "-" + bytes[2].ToString("D2") + " " + bytes[3].ToString("D2") + ":" + bytes[4].ToString("D2") + ":" + bytes[5].ToString("D2");
            BMSInstance.BMSTime = bmsTime;
            Task.Factory.StartNew((Action) (() =>
            {
              BMSInstance.ShowSuccess = true;
              Thread.Sleep(1000);
              BMSInstance.ShowSuccess = false;
            }));
            break;
          }
          break;
        // Write step 12 acknowledgement.
        case 181:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
            break;
          }
          break;
        // Read step 12: two big-endian words for BmsCfgs[3].Configs[0] and [1], the first over
        // 1000, the second raw; case 160 fills Configs[2] and [3] of the same group.
        case 182:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            ushort firstValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[3].Configs[0].SetValue((double) firstValue / 1000.0);
            ushort secondValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[3].Configs[1].SetValue((int) secondValue);
            break;
          }
          break;
        // Software version reply (193): the first 20 bytes as ASCII, with NUL and space characters
        // removed.
        case 193:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            // This overload of GetString throws when the payload holds fewer than 20 bytes, and
            // there is no catch here.
            string rawVersion = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20);
            string softwareVersion = (rawVersion ?? "").Replace("\0", "").Replace(" ", "");
            BMSInstance.SoftWareVersion = softwareVersion;
            break;
          }
          break;
        // Information reply (194): the first 20 characters become BMSInfo and any characters after
        // them become PACKInfo, both with NULs and spaces removed.
        case 194:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            // The character count is half of InfoLen. Example: InfoLen 80 gives 40 characters, 20
            // for BMSInfo and 20 for PACKInfo; InfoLen 40 gives only the 20 BMSInfo characters.
            int charCount = _rpack.InfoLen / 2;
            bool hasPackInfo = false;
            int packInfoLength = charCount - 20;
            string bmsInfo = string.Empty;
            string packInfo = string.Empty;
            for (int index = 0; index < charCount; ++index)
            {
              // Characters 0 to 19 belong to BMSInfo; from index 20 on they belong to PACKInfo,
              // and packInfoLength equals the number of such characters, so every one of them is
              // kept.
              if (index <= 19)
              {
                string character = Encoding.ASCII.GetString(_rpack.Bytes).Substring(index, 1);
                bmsInfo += character;
              }
              else
              {
                hasPackInfo = true;
                if (index - 20 < packInfoLength)
                {
                  string character = Encoding.ASCII.GetString(_rpack.Bytes).Substring(index, 1);
                  packInfo += character;
                }
              }
            }
            string trimmedBmsInfo = bmsInfo.Replace("\0", "").Replace(" ", "");
            // PACKInfo is written only when the reply is longer than 20 characters, so a short
            // reply leaves the previous PACKInfo in place while BMSInfo is always replaced.
            if (hasPackInfo)
            {
              string trimmedPackInfo = packInfo.Replace("\0", "").Replace(" ", "");
              BMSInstance.PACKInfo = trimmedPackInfo;
            }
            BMSInstance.BMSInfo = trimmedBmsInfo;
            break;
          }
          break;
        // Version reply (198): all but the last 10 bytes are the software version and the last 10
        // are the hardware version, both cleaned of NULs and spaces.
        case 198:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            // Example: a 30-byte payload gives a 20-byte software version and a 10-byte hardware
            // version; a payload under 10 bytes makes the length negative and GetString throws.
            int versionLength = _rpack.Bytes.Length - 10;
            string rawSoftwareVersion = Encoding.ASCII.GetString(_rpack.Bytes, 0, versionLength);
            string softwareVersion = (rawSoftwareVersion ?? "").Replace("\0", "").Replace(" ", "");
            BMSInstance.PACESoftWareVersion = softwareVersion;
            string rawHardwareVersion = Encoding.ASCII.GetString(_rpack.Bytes, versionLength, 10);
            string hardwareVersion = (rawHardwareVersion ?? "").Replace("\0", "").Replace(" ", "");
            BMSInstance.HardwareVersion = hardwareVersion;
            break;
          }
          break;
        // Write step 1 acknowledgement.
        case 208:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
            break;
          }
          break;
        // Read step 1: FormCfg1[0] gets an enable byte, three big-endian thresholds for warning,
        // protection and recovery, and a delay byte, nine bytes in all.
        case 209:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            // Any nonzero byte means enabled; only zero disables.
            BMSInstance.FormCfg1[0].IsEnable = (int) bytes[startIndex++] != 0;
            // Thresholds are divided by 1000 and rounded to two decimals before becoming text:
            // 0x0E and 0x42 give 3650, shown as 3.65.
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round((double) warningValue / 1000.0, 2).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[0].SetProtectValue(Math.Round((double) protectValue / 1000.0, 2).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round((double) recoveryValue / 1000.0, 2).ToString());
            // The delay byte is multiplied by 100 before becoming text: 10 becomes 1000. The
            // product is an int, so a byte of 255 still fits.
            byte delayValue = bytes[startIndex++];
            BMSInstance.FormCfg1[0].SetProtectionDelayValue((delayValue * 100).ToString());
            break;
          }
          break;
        // Write step 2 acknowledgement.
        case 210:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
            break;
          }
          break;
        // Read step 2: the same nine-byte layout and scaling as read step 1, stored in
        // FormCfg1[1].
        case 211:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.FormCfg1[1].IsEnable = (int) bytes[startIndex++] != 0;
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round((double) warningValue / 1000.0, 2).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[1].SetProtectValue(Math.Round((double) protectValue / 1000.0, 2).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round((double) recoveryValue / 1000.0, 2).ToString());
            byte delayValue = bytes[startIndex++];
            BMSInstance.FormCfg1[1].SetProtectionDelayValue((delayValue * 100).ToString());
            break;
          }
          break;
        // Write step 4 acknowledgement; its read reply, 213, fills FormCfg1[2].
        case 212:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
            break;
          }
          break;
        // Read step 4: same layout as read step 1, stored in FormCfg1[2]; read step 3 (215) fills
        // FormCfg1[3].
        case 213:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.FormCfg1[2].IsEnable = (int) bytes[startIndex++] != 0;
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round((double) warningValue / 1000.0, 2).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[2].SetProtectValue(Math.Round((double) protectValue / 1000.0, 2).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round((double) recoveryValue / 1000.0, 2).ToString());
            byte delayValue = bytes[startIndex++];
            BMSInstance.FormCfg1[2].SetProtectionDelayValue((delayValue * 100).ToString());
            break;
          }
          break;
        // Write step 3 acknowledgement.
        case 214:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
            break;
          }
          break;
        // Read step 3: same nine-byte layout, stored in FormCfg1[3].
        case 215:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.FormCfg1[3].IsEnable = (int) bytes[startIndex++] != 0;
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round((double) warningValue / 1000.0, 2).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[3].SetProtectValue(Math.Round((double) protectValue / 1000.0, 2).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round((double) recoveryValue / 1000.0, 2).ToString());
            byte delayValue = bytes[startIndex++];
            BMSInstance.FormCfg1[3].SetProtectionDelayValue((delayValue * 100).ToString());
            break;
          }
          break;
        // Write step 5 acknowledgement.
        case 216:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
            break;
          }
          break;
        // Read step 5: BmsCfgs[0] gets an enable byte, two raw big-endian words with no scaling,
        // and a delay byte times 100.
        case 217:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.BmsCfgs[0].IsEnable = (int) bytes[startIndex++] != 0;
            ushort firstValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[0].Configs[0].SetValue((int) firstValue);
            ushort secondValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[0].Configs[1].SetValue((int) secondValue);
            byte delayValue = bytes[startIndex++];
            // The delay is multiplied as unsigned, so a byte of 255 gives 25500.
            BMSInstance.BmsCfgs[0].Configs[2].SetValue((int) ((uint) delayValue * 100U));
            break;
          }
          break;
        // Write step 6 acknowledgement.
        case 218:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
            break;
          }
          break;
        // Read step 6: BmsCfgs[2] gets an enable byte, two signed words stored as absolute values,
        // and a delay byte times 100.
        case 219:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.BmsCfgs[2].IsEnable = (int) bytes[startIndex++] != 0;
            // The words are signed, and only their size is kept: 0xFF and 0x38 give -200, stored
            // as 200.
            short firstValue = (short) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[2].Configs[0].SetValue((int) Math.Abs(firstValue));
            short secondValue = (short) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[2].Configs[1].SetValue((int) Math.Abs(secondValue));
            byte delayValue = bytes[startIndex++];
            BMSInstance.BmsCfgs[2].Configs[2].SetValue((int) ((uint) delayValue * 100U));
            break;
          }
          break;
        // Write step 9 acknowledgement.
        case 220:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
            break;
          }
          break;
        // Read step 9: one enable byte and six big-endian temperature thresholds, the first three
        // for FormCfg2[0] and the next three for FormCfg2[2].
        case 221:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.FormCfg2[0].IsEnable = (int) bytes[startIndex++] != 0;
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            // Each threshold is divided by 10, rounded to two decimals, then reduced by 273: a
            // word of 2980 gives 298.0 - 273 = 25.
            BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((double) warningValue / 10.0, 2) - 273.0).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((double) protectValue / 10.0, 2) - 273.0).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((double) recoveryValue / 10.0, 2) - 273.0).ToString());
            // FormCfg2[2] has no enable byte of its own and always takes the one just read for
            // FormCfg2[0].
            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
            ushort pairedWarningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((double) pairedWarningValue / 10.0, 2) - 273.0).ToString());
            ushort pairedProtectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((double) pairedProtectValue / 10.0, 2) - 273.0).ToString());
            ushort pairedRecoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((double) pairedRecoveryValue / 10.0, 2) - 273.0).ToString());
            break;
          }
          break;
        // Write step 10 acknowledgement.
        case 222:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
            break;
          }
          break;
        // Read step 10: the same thirteen-byte layout as read step 9, for FormCfg2[1] and the
        // paired FormCfg2[3], which again shares the single enable byte.
        case 223:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.FormCfg2[1].IsEnable = (int) bytes[startIndex++] != 0;
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((double) warningValue / 10.0, 2) - 273.0).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((double) protectValue / 10.0, 2) - 273.0).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((double) recoveryValue / 10.0, 2) - 273.0).ToString());
            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
            ushort pairedWarningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((double) pairedWarningValue / 10.0, 2) - 273.0).ToString());
            ushort pairedProtectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((double) pairedProtectValue / 10.0, 2) - 273.0).ToString());
            ushort pairedRecoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((double) pairedRecoveryValue / 10.0, 2) - 273.0).ToString());
            break;
          }
          break;
        // Write step 14 acknowledgement.
        case 224:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
            break;
          }
          break;
        // Read step 14: FormCfg2[4] gets an enable byte and three temperature thresholds with the
        // same /10 and -273 conversion, with no paired entry.
        case 225:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            BMSInstance.FormCfg2[4].IsEnable = (int) bytes[startIndex++] != 0;
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((double) warningValue / 10.0, 2) - 273.0).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((double) protectValue / 10.0, 2) - 273.0).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((double) recoveryValue / 10.0, 2) - 273.0).ToString());
            break;
          }
          break;
        // Write step 7 acknowledgement.
        case 226:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
            break;
          }
          break;
        // Read step 7: BmsCfgs[2] is filled further, with a signed word stored as an absolute
        // value in Configs[3] and a byte in Configs[4].
        case 227:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            short firstValue = (short) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.BmsCfgs[2].Configs[3].SetValue((int) Math.Abs(firstValue));
            // This byte is scaled by 25, not 100: 4 gives 100.
            byte secondValue = bytes[startIndex++];
            BMSInstance.BmsCfgs[2].Configs[4].SetValue((int) ((uint) secondValue * 25U));
            break;
          }
          break;
        // Write step 11 acknowledgement.
        case 228:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
            break;
          }
          break;
        // Read step 11: one byte times 25 goes to BmsCfgs[2].Configs[5], completing the group
        // filled by read steps 6 and 7.
        case 229:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            // Only the first byte is read, so startIndex is not advanced and any further bytes are
            // ignored.
            byte value = bytes[startIndex];
            BMSInstance.BmsCfgs[2].Configs[5].SetValue((int) ((uint) value * 25U));
            break;
          }
          break;
        // Last write acknowledgement: it ends the sequence instead of showing a step number.
        case 230:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            // ShowExecuting is cleared here before the error check, so the busy indicator ends
            // whether or not num reports an error.
            BMSInstance.ShowExecuting = false;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowExecuting = false;
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            // Clearing ReadStatu removes the progress label that the earlier steps set.
            BMSInstance.ReadStatu = "";
            break;
          }
          break;
        // Last read step: it clears ShowExecuting and the label, then reads one enable byte and
        // six temperature thresholds.
        case 231:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            BMSInstance.ShowExecuting = false;
            if (_rpack.num != 0)
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
            BMSInstance.ReadStatu = "";
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            // The pairing is reversed compared with read steps 9 and 10: the first three
            // thresholds go to FormCfg2[6] and the next three to FormCfg2[5], which takes the
            // enable byte of FormCfg2[6].
            BMSInstance.FormCfg2[6].IsEnable = (int) bytes[startIndex++] != 0;
            ushort warningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((double) warningValue / 10.0, 2) - 273.0).ToString());
            ushort protectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((double) protectValue / 10.0, 2) - 273.0).ToString());
            ushort recoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((double) recoveryValue / 10.0, 2) - 273.0).ToString());
            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
            ushort pairedWarningValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((double) pairedWarningValue / 10.0, 2) - 273.0).ToString());
            ushort pairedProtectValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((double) pairedProtectValue / 10.0, 2) - 273.0).ToString());
            ushort pairedRecoveryValue = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((double) pairedRecoveryValue / 10.0, 2) - 273.0).ToString());
            break;
          }
          break;
        // Protocol setting reply (235): with exactly three bytes, CAN protocol, RS485 protocol and
        // mode are stored as received.
        case 235:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            if (bytes.Length == 3)
            {
              // These values are stored as received, with no mapping through the protocol lists as
              // case 98 does.
              BMSInstance.ProtocolSetting.CanProtocol = (int) bytes[startIndex++];
              BMSInstance.ProtocolSetting.RS485Protocol = (int) bytes[startIndex++];
              BMSInstance.ProtocolSetting.Mode = (int) bytes[startIndex++];
              break;
            }
            // Any other payload length sets all three to -1; case 98 uses -2 for Mode instead.
            BMSInstance.ProtocolSetting.CanProtocol = -1;
            BMSInstance.ProtocolSetting.RS485Protocol = -1;
            BMSInstance.ProtocolSetting.Mode = -1;
            break;
          }
          break;
        // System value reply (237): one raw big-endian word goes to SystemCfgs[3].Configs[0], then
        // ShowSuccess is shown for one second.
        case 237:
          if (_rpack.Bytes != null)
          {
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            byte[] bytes = _rpack.Bytes;
            int startIndex = 0;
            ushort value = (ushort) (((int) bytes[startIndex++] << 8) + (int) bytes[startIndex++]);
            BMSInstance.SystemCfgs[3].Configs[0].SetValue = value;
            Task.Factory.StartNew((Action) (() =>
            {
              BMSInstance.ShowSuccess = true;
              Thread.Sleep(1000);
              BMSInstance.ShowSuccess = false;
            }));
            break;
          }
          break;
        // Any other command with a payload is treated as a plain acknowledgement: a nonzero num
        // shows an error, zero shows success.
        default:
          if (_rpack.Bytes != null)
          {
            // On a nonzero num this path exits before the TaskManager success fields, so
            // communication and Analysed stay as they were.
            if (_rpack.num != 0)
            {
              Task.Factory.StartNew((Action) (() =>
              {
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
              }));
              break;
            }
            // Only a zero num resets communication and Analysed here, followed by a one-second
            // ShowSuccess flash.
            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
            Task.Factory.StartNew((Action) (() =>
            {
              BMSInstance.ShowSuccess = true;
              Thread.Sleep(1000);
              BMSInstance.ShowSuccess = false;
            }));
            break;
          }
          break;
      }
    }
  }
}
