/*
 * Decodes each reply from the battery management system by its command code and writes the results
 * into the shared BMSInstance model, the TaskManager singleton and, through the UI dispatcher,
 * observable collections. Live data comes in two steps. The analog reply rebuilds the selected
 * pack's cell and temperature lists. The alarm reply then overlays alarm and balance bits onto
 * those lists, but only where the counts match, so it relies on an analog reply having been
 * handled first. History replies append board records until an empty or failing frame resumes
 * polling. Parameter replies fill configuration objects, and indicator flags are pulsed from
 * background tasks.
 */
using RalvaTix.Interface;
using RalvaTix.Model.Monitoring;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V106 : RS485Protocal
    {
        /// <summary>
        /// Handles one received pack and returns nothing; every result is a side effect on
        /// BMSInstance, the TaskManager singleton or a UI flag. Most branches acknowledge a handled
        /// reply the same way: they set TaskManager.communication to 0 and Analysed to true.
        /// Rejected analog and alarm replies skip that pair, mark IsRun as Fail and increment
        /// errIndex instead. Cases that write through BMSInstance.SelectPack - 1 need SelectPack to
        /// be a valid 1-based pack number.
        /// </summary>
        public override void AnalyseData(Interface.RecivePack _rpack)
        {
            // The codes mix decimal and hex literals; 144 is 0x90. Most branches do nothing when
            // Bytes is null, so the reply is left unacknowledged. The history branch is the
            // exception: there a null payload ends the record read. A code without its own case
            // falls to the default branch, which judges the reply only by _rpack.num.
            switch (_rpack.cmd)
            {
                case 144: //总包数
                    // The pack-count reply is read from its first byte only.
                    if (_rpack.Bytes != null)
                    {
                        // Bytes is a byte array, so this test rejects only a count of zero. The
                        // early return leaves the pack table and the acknowledgement pair
                        // unchanged.
                        if (_rpack.Bytes[0] <= 0) return;
                        // Builds the pack table from the reported count. The analog and alarm
                        // branches below index MonitoringData, MalfunctionState and the other
                        // per-pack arrays by SelectPack - 1, so the count reported here bounds the
                        // pack numbers they can use.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Resets the shared communication counter and marks the reply as analysed.
                        // Most of the branches below repeat this pair once their reply is
                        // accepted.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                // Analog reply for the selected pack. It is accepted only when packs[0] is present
                // and the cell voltages add up close to the reported pack voltage. It fills the
                // scalar readings, rebuilds the cell and temperature collections and recomputes
                // the cell extremes.
                case 0x42://模拟量
                    if (_rpack.Bytes != null)
                    {
                        // The second argument is true when the first PACKCOMMAND byte is 0xFF. The
                        // address, info length and the IsTN setting of BMSInstance are passed
                        // through unchanged, and isDM is fixed to true. Only packs[0] of the
                        // result is used below.
                        PACKAnalog stc = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen, isDM: true, isTN: BMSInstance.IsTN);
                        if (stc != null && stc.packs[0] != null)
                        {
                            // Adds up the raw cell voltages so they can be checked against the
                            // pack total before anything is stored.
                            double sum = 0;
                            foreach (var item in stc.packs[0].SingleBatteryVoltages)
                            {
                                sum += item;
                            }
                            // Rejects the frame when the cell sum falls outside 80 % to 120 % of
                            // PackAllVoltage, compared in the same raw units before any scaling.
                            // For example, a PackAllVoltage of 52000 accepts sums from 41600 to
                            // 62400, and a sum of 40000 is discarded.
                            if (sum < stc.packs[0].PackAllVoltage * 0.8 || sum > stc.packs[0].PackAllVoltage * 1.2)
                            {
                                    // The log line is written only when logging is enabled in
                                    // SysConfig; the rejection itself happens either way.
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    // A rejected frame marks the run as failed and bumps the
                                    // shared error counter. The return then exits without touching
                                    // the monitoring data or the acknowledgement pair.
                                    BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }
                                // Scalar readings are scaled as they are stored: the pack voltage
                                // is divided by 1000, and the selected and load currents by 100.
                                // For example, a raw current of 5230 becomes 52.3, and a negative
                                // raw current stays negative. SelectCurrent is later used by the
                                // alarm branch to decide charge or discharge direction.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = stc.packs[0].PackAllVoltage / 1000d;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = stc.packs[0].PackCurrent / 100d;
                                // SOH, SOC, cycle count and both capacities are copied without
                                // scaling.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = stc.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = stc.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = stc.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = stc.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = stc.packs[0].PackFullyCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].LoadCurrent = stc.packs[0].LoadCurrent / 100d;
                                // The cell list and the cell extremes are refreshed only when the
                                // frame reports at least one cell. When BatteryNum is 0, the
                                // previous cells and extremes stay in place.
                                if (stc.packs[0].BatteryNum > 0)
                                {
                                    // Changes to SingleBatteries are queued to the UI thread. The
                                    // lambda captures stc and may run after this method has
                                    // returned, so the extreme values computed below can be stored
                                    // before the collection is rebuilt.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                   {
                                       // When cells already exist, their Alarm and IsBalanced
                                       // values are copied out first. This lets the alarm and
                                       // balance state written by the last alarm reply survive the
                                       // rebuild from fresh voltages.
                                       if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                       {
                                           var tmpAlarm = new ObservableCollection<PACKData.AlarmEnum>();
                                           var tmp = new ObservableCollection<bool>();
                                           foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                           {
                                               tmpAlarm.Add(item.Alarm);
                                               tmp.Add(item.IsBalanced);
                                           }
                                           // Clearing and re-adding replaces every cell object.
                                           // The snapshot taken just above is the only way earlier
                                           // alarm and balance values carry over.
                                           BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                           // Cells are numbered from 1. A position that existed
                                           // before keeps its old alarm and balance state; a new
                                           // position gets alarm value 0 and not balanced. For
                                           // example, going from 16 to 20 cells restores cells 1
                                           // to 16 and gives defaults to cells 17 to 20. The loop
                                           // reads SingleBatteryVoltages by index, so that array
                                           // must hold at least BatteryNum entries.
                                           for (int i = 0; i < stc.packs[0].BatteryNum; i++)
                                           {
                                               BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, stc.packs[0].SingleBatteryVoltages[i], (PACKData.AlarmEnum)(i < tmpAlarm.Count ? tmpAlarm[i] : 0), i < tmp.Count && tmp[i]));
                                           }
                                       }
                                       else
                                       {
                                           // First fill: there is no earlier state to keep, so the
                                           // two-argument constructor is used.
                                           BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                           for (int i = 0; i < stc.packs[0].BatteryNum; i++)
                                           {
                                               BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, stc.packs[0].SingleBatteryVoltages[i]));
                                           }
                                       }
                                   });
                                    // Max and Min scan the whole SingleBatteryVoltages array, not
                                    // just the first BatteryNum entries.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage =
                                        stc.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage =
                                        stc.packs[0].SingleBatteryVoltages.Min();
                                    // Array.IndexOf returns the first match, so when several cells
                                    // share the extreme value, the lowest position wins. Adding 1
                                    // makes the index 1-based. For example, the voltages {3300,
                                    // 3350, 3350} give a MaxSingleIndex of 2.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex =
                                        Array.IndexOf(stc.packs[0].SingleBatteryVoltages,
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex =
                                        Array.IndexOf(stc.packs[0].SingleBatteryVoltages,
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    // The spread is stored in the same raw units as the cells. For
                                    // example, a maximum of 3350 and a minimum of 3300 give a
                                    // difference of 50.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference =
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage -
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }

                                // The temperature list is rebuilt only when at least one sensor is
                                // reported; otherwise the previous temperatures remain.
                                if (stc.packs[0].TemperatureNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                   {
                                       // As with the cells, existing alarm values are copied out
                                       // by position before the clear, so the alarm reply's
                                       // temperature alarms persist across the rebuild.
                                       if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                       {
                                           var tmpAlarm = new ObservableCollection<PACKData.AlarmEnum>();
                                           foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                           {
                                               tmpAlarm.Add(item.Alarm);
                                           }
                                           BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                           // The last two sensors are labelled as the MOS and the
                                           // environment readings, and the earlier ones get the
                                           // numbered TemperatureHeader label. With 6 sensors,
                                           // positions 0 to 3 become TemperatureHeader1 to 4,
                                           // position 4 is MOS and position 5 is ENV. With exactly
                                           // 1 sensor, the first test (i < -1) and the second (i
                                           // == -1) both fail, so it is labelled ENV.
                                           for (int i = 0; i < stc.packs[0].TemperatureNum; i++)
                                           {
                                               if (i < stc.packs[0].TemperatureNum - 2)
                                               {
                                                   // A raw reading has 2730 subtracted and is scaled by
                                                   // 0.1, then rounded to one decimal. For example,
                                                   // 2980 gives 25.0 and 2700 gives -3.0.
                                                   BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((double)(stc.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < tmpAlarm.Count ? tmpAlarm[i] : 0)));
                                               }
                                               else if (i == stc.packs[0].TemperatureNum - 2)
                                               {
                                                   BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((double)(stc.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < tmpAlarm.Count ? tmpAlarm[i] : 0)));
                                               }
                                               else if (i == stc.packs[0].TemperatureNum - 1)
                                               {
                                                   BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((double)(stc.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < tmpAlarm.Count ? tmpAlarm[i] : 0)));
                                               }
                                           }

                                       }
                                       else
                                       {
                                           // First fill of the temperature list: the same
                                           // labelling and conversion as above, without alarm
                                           // values.
                                           BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                           for (int i = 0; i < stc.packs[0].TemperatureNum; i++)
                                           {
                                               if (i < stc.packs[0].TemperatureNum - 2)
                                               {
                                                   BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((double)(stc.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                               }
                                               else if (i == stc.packs[0].TemperatureNum - 2)
                                               {
                                                   BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((double)(stc.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                               }
                                               else if (i == stc.packs[0].TemperatureNum - 1)
                                               {
                                                   BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((double)(stc.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                               }
                                           }
                                       }
                                   });
                                }
                                // Points the current view at the selected pack's entry, after all
                                // scalar fields above have been written.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                                // The analog reply is acknowledged only on this accepted path. The
                                // length check and the empty-packs path leave the pair unset.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                                // Reached when the parsed result has no first pack. It is handled
                                // like a failed sum check: an optional log line, a Fail status and
                                // an error count, and no acknowledgement.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                // Alarm and status reply. Everything is inside a try block, so any exception
                // during parsing or applying is logged (if enabled), marks the run as failed and
                // increments errIndex without acknowledging.
                case 0x44://报警状态信息
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // Parsed with the same first four arguments as the analog reply, but
                            // without the IsTN setting.
                            PACKAlarms packAlarms = new PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen, isDM: true);
                            if (packAlarms != null && packAlarms.packs[0] != null)
                            {
                                    // The pack voltage alarm value is stored before any per-cell
                                    // work, so it is updated even when the cell counts do not
                                    // match.
                                    BMSInstance.VAlarm = packAlarms.packs[0].PACKAllVoltage;

                                    // The balance bits are chosen by how many cells the last
                                    // analog reply produced. Packs of 16 cells or fewer decode two
                                    // equalisation bytes through BalancedStatus2Array; larger
                                    // packs use BalanceStatus_20S. The count read here is whatever
                                    // the UI-queued rebuild has applied so far.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count <= 16)
                                    {
                                        bool[] status = BalancedStatus2Array(new byte[] { packAlarms.packs[0].EqualisationStates1, packAlarms.packs[0].EqualisationStates2 });
                                        // Cell alarms and balance flags are applied only when the
                                        // alarm array has exactly as many entries as the cell
                                        // collection. On a mismatch, no cell alarm or balance flag
                                        // changes at all.
                                        if (packAlarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count ==
                                        packAlarms.packs[0].SingleBatteryAlarms.Length)
                                        {
                                            for (int i = 0; i < packAlarms.packs[0].SingleBatteryAlarms.Length; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm =
                                                    packAlarms.packs[0].SingleBatteryAlarms[i];
                                                // Balance flags are read from the decoded array at
                                                // the same position as the cell, so that array must
                                                // cover every cell index.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = status[i];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The 20S balance sequence is copied to an array once, so
                                        // it can be indexed inside the loop below.
                                        var tmp = packAlarms.packs[0].BalanceStatus_20S.ToArray();
                                        if (packAlarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count ==
                                            packAlarms.packs[0].SingleBatteryAlarms.Length)
                                        {
                                            for (int i = 0; i < packAlarms.packs[0].SingleBatteryAlarms.Length; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm =
                                                    packAlarms.packs[0].SingleBatteryAlarms[i];
                                                // Each entry's Value supplies the balance flag. An
                                                // exception here is caught by the catch block and
                                                // counted as a failed frame.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = tmp[i].Value;
                                            }
                                        }
                                    }


                                    // Temperature alarms follow the same rule: they are applied
                                    // only when the counts match exactly, otherwise none change.
                                    if (packAlarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count ==
                                        packAlarms.packs[0].TemperatureAlarms.Length)
                                    {
                                        for (int i = 0; i < packAlarms.packs[0].TemperatureAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm =
                                                packAlarms.packs[0].TemperatureAlarms[i];
                                        }
                                    }

                                    // Single-bit tests on the status bytes. Bit 7 of
                                    // ProtectStates2 means fully charged. In InstructionsStates,
                                    // bit 1 is the charge MOS, bit 2 the discharge MOS, bit 7 the
                                    // heater, bit 5 AC in and bit 0 the limit. For example,
                                    // InstructionsStates 0x86 sets charge MOS, discharge MOS and
                                    // heater, and clears AC in and limit.
                                    BMSInstance.PackStates.FullyCharge = (packAlarms.packs[0].ProtectStates2 & 128) == 128;
                                    BMSInstance.PackStates.UpdateChargeMOSState((packAlarms.packs[0].InstructionsStates & 0x02) == 0x02);
                                    BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarms.packs[0].InstructionsStates & 0x04) == 0x04);
                                    BMSInstance.PackStates.Heater = (packAlarms.packs[0].InstructionsStates & 0x80) == 0x80;
                                    BMSInstance.PackStates.ACin = (packAlarms.packs[0].InstructionsStates & 32) == 32;
                                    BMSInstance.PackStates.Limit = (packAlarms.packs[0].InstructionsStates & 1) == 1;
                                    // The charge and discharge indicators come from the sign of
                                    // SelectCurrent stored by the last analog reply. A current of
                                    // exactly zero clears both.
                                    BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                    BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;

                                    // In ControlStates, bits 5 and 4 are inverted: a set bit turns
                                    // the LED alarm or limit option off. Bit 0 turns the beep on
                                    // directly. For example, ControlStates 0x21 gives LED alarm
                                    // off, limit on and beep on.
                                    BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packAlarms.packs[0].ControlStates & (1 << 5)) == 1 << 5));
                                    BMSInstance.PackStates.UpdateLimitEnable(!((packAlarms.packs[0].ControlStates & (1 << 4)) == 1 << 4));
                                    BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarms.packs[0].ControlStates & 1) == 1);
                                    // Fault, protection and warning texts are stored in the
                                    // per-pack arrays at SelectPack - 1 and then copied to the
                                    // Current properties. The protection text is also given the
                                    // instruction byte.
                                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarms.packs[0].ErrStates);
                                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarms.packs[0].ProtectStates1, packAlarms.packs[0].ProtectStates2, packAlarms.packs[0].InstructionsStates);
                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarms.packs[0].AlarmStates1, packAlarms.packs[0].AlarmStates2);
                                    BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                    // Packs with more than 16 cells show three extra options.
                                    // Fire-extinguisher enable uses inverted bit 6 of
                                    // ControlStates. Voltage-difference charging uses bit 1 of
                                    // EqualisationStates1, and comm charging uses bit 0. Smaller
                                    // packs only hide these options; their last enable values are
                                    // left as they were.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 16)
                                    {
                                        BMSInstance.PackStates.ShowFireEx = true;
                                        BMSInstance.PackStates.UpdateFireExEnable(!((packAlarms.packs[0].ControlStates & (1 << 6)) == (1 << 6)));
                                        BMSInstance.PackStates.ShowVolDiffCHG = true;
                                        BMSInstance.PackStates.UpdateVolDiffCHGEnable((packAlarms.packs[0].EqualisationStates1 & (1 << 1)) == (1 << 1));
                                        BMSInstance.PackStates.ShowCommCHG = true;
                                        BMSInstance.PackStates.UpdateCommCHGEnable((packAlarms.packs[0].EqualisationStates1 & 1) == 1);
                                    }
                                    else
                                    {
                                        BMSInstance.PackStates.ShowFireEx = false;
                                        BMSInstance.PackStates.ShowVolDiffCHG = false;
                                        BMSInstance.PackStates.ShowCommCHG = false;
                                    }

                                    // The device-module flags are turned into localised text. Each
                                    // flag chooses between its own valid, successful or yes key
                                    // and the none key, and a restarting module reads as
                                    // restarting rather than normal.
                                    BMSInstance.DMParameter.GPSSignal = packAlarms.packs[0].DMPara.HasGps_bit0 == true ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Valid") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                                    BMSInstance.DMParameter.SIMCard = packAlarms.packs[0].DMPara.HasSim_bit1 == true ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Valid") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                                    BMSInstance.DMParameter.NetworkReg = packAlarms.packs[0].DMPara.IsNetActived_bit2 == true ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Successful") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                                    BMSInstance.DMParameter.TCP = packAlarms.packs[0].DMPara.IsTCPconnected_bit3 == true ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Successful") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                                    BMSInstance.DMParameter.ServerTimeOut = packAlarms.packs[0].DMPara.IsResponseTimeOut_bit4 == true ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                                    // When a SIM is present, the network text is taken directly
                                    // from NetFlag_bit6; without one it shows the none text.
                                    BMSInstance.DMParameter.NetWork = packAlarms.packs[0].DMPara.HasSim_bit1 == true ? packAlarms.packs[0].DMPara.NetFlag_bit6 : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                                    BMSInstance.DMParameter.ModuleStatus = packAlarms.packs[0].DMPara.IsModelRestart_bit7 == true ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Restarting") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Normal");
                                    BMSInstance.DMParameter.Signal = packAlarms.packs[0].DMPara.Signal.ToString();

                                    // Bit 2 of GPS_Status2 chooses between the literal,
                                    // unlocalised strings "Debug" and "Normal".
                                    BMSInstance.DMParameter.TypeStr = (packAlarms.packs[0].DMPara.GPS_Status2 & (1 << 2)) == (1 << 2) ? "Debug" : "Normal";
                                    // Bits 0, 1 and 2 of GPS_Status1 give the GPS, SIM and
                                    // module-switch yes/no texts.
                                    BMSInstance.DMParameter.GPSStatus = (packAlarms.packs[0].DMPara.GPS_Status1 & 1) == 1 ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_No");
                                    BMSInstance.DMParameter.SIMStatus = (packAlarms.packs[0].DMPara.GPS_Status1 & (1 << 1)) == (1 << 1) ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_No");
                                    BMSInstance.DMParameter.ModuleSwitch = (packAlarms.packs[0].DMPara.GPS_Status1 & (1 << 2)) == (1 << 2) ? RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_No");
                                    // The upgrade state checks bit 1 (fail) before bit 0
                                    // (success), so a value of 3 reports failure. A value of 0
                                    // reports none.
                                    if ((packAlarms.packs[0].DMPara.GPS_Status2 & (1 << 1)) == (1 << 1)) BMSInstance.DMParameter.ModuleUpgrade = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Fail");
                                    else
                                    {
                                        if ((packAlarms.packs[0].DMPara.GPS_Status2 & (1 << 0)) == (1 << 0)) BMSInstance.DMParameter.ModuleUpgrade = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_Successful");
                                        else BMSInstance.DMParameter.ModuleUpgrade = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                                    }
                                    // A signal equal to PASSCondition passes. For example, with a
                                    // condition of 15, a signal of 15 gives "PASS" and 14 gives
                                    // "NG".
                                    bool Result1 = packAlarms.packs[0].DMPara.Signal >= BMSInstance.DMParameter.PASSCondition;
                                    BMSInstance.DMParameter.Result = Result1 ? "PASS" : "NG";

                                    // With parallel monitoring on, a row is logged when polling is
                                    // off, when polling has moved to an address different from the
                                    // one logged last, or when polling a single pack. The pack
                                    // field holds that last address across calls. For example,
                                    // with several packs, replies from addresses 1, 2, 1 give
                                    // three rows, while 1, 1 gives one.
                                    if (BMSInstance.ParallerMonitoringEnable)
                                        if ((!BMSInstance.IsPolling || (BMSInstance.Adr != pack && BMSInstance.IsPolling) ||
                                            (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)))
                                        {
                                            // The address is recorded before the row is built, so
                                            // a later reply from the same address during
                                            // multi-pack polling is skipped.
                                            pack = BMSInstance.Adr;
                                            var instance = SimpleIoc.Default.GetInstance<TaskManager>();
                                            // The column-generation message is sent once per
                                            // TaskManager, and GenedColumn blocks any repeat.
                                            if (!instance.GenedColumn)
                                            {
                                                Messenger.Default.Send(new Object(), "GenColumn");
                                                instance.GenedColumn = true;
                                            }
                                            // The row is a snapshot of the selected pack as it is
                                            // now. Its Index is one more than the number of rows
                                            // already in SinglePackDatas, and its timestamp uses
                                            // DateTime.Now in the current culture's format.
                                            var item = new SinglePackData();
                                            item.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            item.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            item.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            item.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            item.DataTime = DateTime.Now.ToString();
                                            item.PackNo = BMSInstance.SelectPack;
                                            item.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        item.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                        item.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            item.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            item.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            item.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            item.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                            // Cell voltages and temperatures are copied from the
                                            // observable collections. They hold whatever the
                                            // UI-thread rebuild queued by the latest analog reply
                                            // has applied so far.
                                            foreach (var voltage in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                item.SingleBMSVoltages.Add(voltage.Voltage);
                                            }
                                            foreach (var temper in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                item.Temperatures.Add(temper.Temperature);
                                            }

                                            // On the first database write, a table is created. Its
                                            // name is the current time as 14 digits
                                            // (yyyyMMddHHmmss), and its column counts come from
                                            // this first row's cell and temperature counts. Later
                                            // rows are inserted into the same table.
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (!instance.CreatedTable)
                                                {
                                                    instance.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    instance.CreateTable(item.SingleBMSVoltages.Count(), item.Temperatures.Count());
                                                    instance.CreatedTable = true;
                                                }
                                                instance.InsertData(item);
                                            }

                                            // The row is added on the UI thread and then the list
                                            // is told to scroll to its last entry. The insert into
                                            // the database has already happened on the calling
                                            // thread.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(item);
                                                Messenger.Default.Send(new Object(), "ScrollLast");
                                            });
                                        }

                                    // This acknowledgement is reached whether or not a monitoring
                                    // row was logged, as long as packs[0] was present and nothing
                                    // threw.
                                    SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                    SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                    // No first pack in the parsed result: the frame is dropped and
                                    // counted as an error, without acknowledgement.
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                        catch (Exception ex)
                        {
                                // Any exception in the alarm branch, including index errors while
                                // matching alarms to cells, ends here. The full exception text is
                                // appended to the log line.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                // The software version is accepted only as a 20-byte payload; any other length is
                // ignored and not acknowledged.
                case 0xC1:
                    if ((_rpack.Bytes != null) && (_rpack.Bytes.Length == 20))
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The bytes are decoded as ASCII, and every NUL and every space is
                        // removed, including spaces inside the text. For example, "A B" followed
                        // by NULs becomes "AB".
                        string strTmp = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)?.Replace("\0", "")?.Replace(" ", "");
                        BMSInstance.SoftWareVersion = strTmp;
                    }
                    break;
                // The BMS and pack information reply requires exactly 40 bytes. It is then split
                // using InfoLen / 2 rather than the array length.
                case 0xC2:
                    if ((_rpack.Bytes != null) && (_rpack.Bytes.Length == 40))
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // num is the character count taken from InfoLen. For example, an InfoLen
                        // of 80 gives 40 characters: 0 to 19 for the BMS text and 20 to 39 for the
                        // pack text.
                        int num = _rpack.InfoLen / 2;
                        byte[] dat1 = new byte[20];
                        var adr = false;
                        int num1 = num - 20;
                        byte[] dat2 = new byte[num1];
                        string strTmp1 = string.Empty;
                        string strTmp2 = string.Empty;
                        // Characters 0 to 19 build the BMS string, and any later ones build the
                        // pack string. adr records whether the loop went past position 19.
                        for (int i = 0; i < num; i++)
                        {
                            if (i <= 19)
                            {
                                // The whole buffer is decoded again for each character, and one
                                // character is taken at position i.
                                string tmp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                strTmp1 += tmp;
                            }
                            else
                            {
                                adr = true;
                                if (i - 20 < num1)
                                {
                                    string tmp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    strTmp2 += tmp;
                                }
                            }
                        }
                        // NULs and spaces are removed from the BMS text before it is stored.
                        strTmp1 = strTmp1.Replace("\0", "")?.Replace(" ", "");
                        // The pack text is replaced only when num is above 20. Otherwise PACKInfo
                        // keeps its previous value while BMSInfo is still updated.
                        if (adr)
                        {
                            strTmp2 = strTmp2.Replace("\0", "")?.Replace(" ", "");
                            BMSInstance.PACKInfo = strTmp2;
                        }
                        BMSInstance.BMSInfo = strTmp1;
                    }
                    break;
                // History record reply. Every ending path clears IsReadBoardRecords and resumes
                // polling: a null payload, an empty payload and a record that fails to parse. A
                // non-empty record is appended to BoardData.
                case 0xA1: //历史记录
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty payload is acknowledged and then ends the record read, because
                        // there are no more records to add.
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);
                        }
                        else
                        {
                            try
                            {
                                // A record is read front to back with one running index. First
                                // come six bytes of year, month, day, hour, minute and second,
                                // then cell and temperature blocks, four 16-bit values, six status
                                // bytes and three trailing bytes. A record that is too short
                                // throws, and the catch below ends the read.
                                byte[] rdata = _rpack.Bytes;
                                SinglePackData item = new SinglePackData();
                                item.PackNo = BMSInstance.SelectPack;

                                int index = 0;
                                string dateStr = string.Empty;
                                // The year byte has 2000 added. The other fields are written
                                // without zero padding, so a month byte of 3 prints as "3", not
                                // "03" as in the clock reply.
                                dateStr += (rdata[index++] + 2000).ToString();
                                dateStr += "-";
                                dateStr += rdata[index++].ToString();
                                dateStr += "-";
                                dateStr += rdata[index++].ToString();
                                dateStr += " ";
                                dateStr += rdata[index++].ToString();
                                dateStr += ":";
                                dateStr += rdata[index++].ToString();
                                dateStr += ":";
                                dateStr += rdata[index++].ToString();
                                item.DataTime = dateStr?.ToString();
                                // The record number is one more than the count of board records
                                // already held.
                                item.Index = BMSInstance.BoardData.Count() + 1;

                                int nums1;
                                // A count byte comes before the cell voltages. Each voltage is 16
                                // bits, high byte first; for example, 0x0C then 0xE4 gives 3300.
                                // In C# both operands are evaluated left to right, so the high
                                // byte is read first.
                                nums1 = rdata[index++];
                                for (int i2 = 0; i2 < nums1; i2++)
                                {
                                    item.SingleBMSVoltages.Add((UInt16)((rdata[index++] << 8) + rdata[index++]));
                                }
                                int nums2;
                                // A count byte comes before the temperatures. Each is a
                                // high-byte-first value with 2730 subtracted and then divided by
                                // 10; for example, 0x0B then 0xA4 is 2980, which gives 25.0.
                                nums2 = rdata[index++];
                                for (int i2 = 0; i2 < nums2; i2++)
                                {
                                    double temp = ((UInt16)((rdata[index++] << 8) + rdata[index++]) - 2730) / 10.0;
                                    item.Temperatures.Add(temp);
                                }

                                // The current is read as signed 16 bits and divided by 100. For
                                // example, 0xFF then 0x38 is -200, which gives -2.0. The total
                                // voltage is divided by 1000, and both capacities are multiplied
                                // by 10.
                                item.Current = (Int16)((rdata[index++] << 8) + rdata[index++]) / 100.0;
                                item.TotalVoltage = (UInt16)((rdata[index++] << 8) + rdata[index++]) / 1000.0;
                                item.RemainingCapacity = (UInt16)((rdata[index++] << 8) + rdata[index++]) * 10;
                                item.FullCapacity = (UInt16)((rdata[index++] << 8) + rdata[index++]) * 10;
                                // SOC is derived from the remaining and full capacity, rounded to
                                // a whole number and then clamped into 0 to 100.
                                double soc = Math.Round((item.RemainingCapacity / item.FullCapacity) * 100, 0);
                                if (soc > 100)
                                    soc = 100;
                                if (soc < 0) soc = 0;
                                item.SOC = soc;
                                // Six status bytes follow. Bytes 5 and 6 feed the protection text,
                                // with 0 given in place of the instruction byte. Byte 7 feeds the
                                // fault text, and bytes 8 and 9 the warning text.
                                var byte5 = rdata[index++];
                                var byte6 = rdata[index++];
                                var byte7 = rdata[index++];
                                var byte8 = rdata[index++];
                                var byte9 = rdata[index++];
                                var byte10 = rdata[index++];

                                // Max and Min throw InvalidOperationException on an empty cell
                                // list. A record with zero cells therefore goes to the catch block
                                // and ends the read.
                                item.SingleMaxVoltage = item.SingleBMSVoltages.Max();
                                item.SingleMinVoltage = item.SingleBMSVoltages.Min();
                                item.SingleVoltageDiff = item.SingleMaxVoltage - item.SingleMinVoltage;
                                item.ErrMsg = GetFaultStr(byte7);
                                item.ProtectMsg = GetProtectStr(byte5, byte6, 0);
                                item.WarnningMsg = GetAlarmStr(byte8, byte9);

                                // Three more bytes are read to finish the record; their values are
                                // not stored on the row.
                                int num3 = rdata[index++];
                                int num4 = rdata[index++];
                                int num5 = rdata[index++];

                                // While isGenedSaveRecordsCloumn is false, the board-column
                                // message is sent carrying this record's cell and temperature
                                // counts.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send(new DynamicBMSTEM(item.SingleBMSVoltages.Count(), item.Temperatures.Count()), "GenBoardColumn");
                                }

                                // The record is added on the UI thread and the record list is told
                                // to scroll to its end.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(item);
                                    Messenger.Default.Send(new Object(), "ScrollLast1");
                                });

                            }
                            catch (Exception) //解析报文出错
                            {
                                // Any parse error stops the read the same way as an empty payload.
                                // The difference is that this path does not log anything or touch
                                // errIndex.
                                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager.ContinuePolling(true);
                            }
                        }
                    }
                    else
                    {
                        // A null payload also stops reading and resumes polling. It returns
                        // without acknowledging, so communication and Analysed are left as they
                        // were.
                        TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        taskManager.ContinuePolling(true);
                        return;
                    }
                    break;
                // The BMS clock reply: six bytes of year (offset 2000), month, day, hour, minute
                // and second.
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;


                        string dateStr = string.Empty;
                        dateStr += (rdata[0] + 2000).ToString();
                        dateStr += "-";
                        // "D2" pads each field to two digits, so a byte of 7 prints as "07". The
                        // history records are not padded this way.
                        dateStr += rdata[1].ToString("D2");
                        dateStr += "-";
                        dateStr += rdata[2].ToString("D2");
                        dateStr += " ";
                        dateStr += rdata[3].ToString("D2");
                        dateStr += ":";
                        dateStr += rdata[4].ToString("D2");
                        dateStr += ":";
                        dateStr += rdata[5].ToString("D2");
                        BMSInstance.BMSTime = dateStr;
                        // Shows the success flag for about one second. The flag is set and cleared
                        // from a thread-pool task, and Thread.Sleep blocks that pool thread while
                        // it waits.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // Acknowledgement of a parameter write. A nonzero _rpack.num clears ShowExecuting
                // and flashes the error flag for two seconds. The progress text "(1/15)" is set in
                // both cases, so the step counter advances even after an error.
                case 0xD0:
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
                        // The step number is fixed by command code. It does not follow the order
                        // of the hex codes; for example, D4 reports step 4 and D6 reports step 3.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;
                // Read reply for FormCfg1[0], parsed whether or not num reports an error. The
                // layout is an enable byte, three high-byte-first 16-bit thresholds (warning,
                // protect, recovery) and a delay byte.
                case 0xD1:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        // Any nonzero first byte counts as enabled.
                        BMSInstance.FormCfg1[0].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        // Each threshold is divided by 1000, rounded to two decimals and turned
                        // into text in the current culture. For example, 0x0E then 0x10 is 3600,
                        // which gives "3.6".
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round((double)tmpb1 / 1000, 2)).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round((double)tmpb2 / 1000, 2)).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 1000, 2)).ToString());
                        byte tmpb4 = rdata[num++];
                        // The delay byte is multiplied by 100, so 20 becomes "2000".
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((tmpb4 * 100).ToString());
                    }
                    break;
                // Acknowledgement of a write, with the same error handling as D0. It reports step
                // 2.
                case 0xD2:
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                // Read reply for FormCfg1[1], with the same layout and scaling as D1 and progress
                // step 2.
                case 0xD3:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg1[1].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round((double)tmpb1 / 1000, 2)).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round((double)tmpb2 / 1000, 2)).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 1000, 2)).ToString());
                        byte tmpb4 = rdata[num++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((tmpb4 * 100).ToString());
                    }
                    break;
                // Acknowledgement of a write, reporting step 4.
                case 0xD4:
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                // Read reply for FormCfg1[2], with the same layout as D1 and step 4.
                case 0xD5:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg1[2].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round((double)tmpb1 / 1000, 2)).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round((double)tmpb2 / 1000, 2)).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 1000, 2)).ToString());
                        byte tmpb4 = rdata[num++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((tmpb4 * 100).ToString());
                    }
                    break;
                // Acknowledgement of a write, reporting step 3.
                case 0xD6:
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;
                // Read reply for FormCfg1[3], with the same layout as D1 and step 3.
                case 0xD7:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg1[3].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round((double)tmpb1 / 1000, 2)).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round((double)tmpb2 / 1000, 2)).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 1000, 2)).ToString());
                        byte tmpb4 = rdata[num++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((tmpb4 * 100).ToString());
                    }
                    break;
                // Acknowledgement of a write, reporting step 5.
                case 0xD8:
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;
                // Read reply for BmsCfgs[0]: an enable byte, two high-byte-first values stored
                // without scaling, and a delay byte multiplied by 100.
                case 0xD9:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        // The raw 16-bit value goes to SetValue unchanged. For example, 0x01 then
                        // 0xF4 stores 500.
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(tmpb1);
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(tmpb2);
                        byte tmpb4 = rdata[num++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(tmpb4 * 100);
                    }
                    break;
                // Acknowledgement of a write, reporting step 6.
                case 0xDA:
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                // Read reply for BmsCfgs[2]: an enable byte, two signed 16-bit values stored as
                // their absolute values, and a delay byte multiplied by 100.
                case 0xDB:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = rdata[num++] != 0;
                        Int16 tmpb1 = (Int16)((rdata[num++] << 8) + rdata[num++]);
                        // The value is read as signed and its sign is dropped. For example, 0xFF
                        // then 0x9C is -100 and stores 100. A raw 0x8000 makes Math.Abs on Int16
                        // throw OverflowException, and nothing in this branch catches it.
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(tmpb1));
                        Int16 tmpb2 = (Int16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(tmpb2));
                        byte tmpb4 = rdata[num++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(tmpb4 * 100);
                    }
                    break;
                // Acknowledgement of a write, reporting step 9.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;
                // Read reply that fills two FormCfg2 entries, 0 and 2, from six thresholds after
                // one shared enable byte. Each value is divided by 10, rounded to two decimals,
                // and then has 273 subtracted.
                case 0xDD:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg2[0].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        // For example, a raw 3230 gives 323 - 273 = "50", and 2985 gives "25.5".
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((double)tmpb1 / 10, 2) - 273).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((double)tmpb2 / 10, 2) - 273).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 10, 2) - 273).ToString());
                        // The second entry has no enable byte of its own and copies the first
                        // entry's enable state.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        UInt16 tmpb4 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((double)tmpb4 / 10, 2) - 273).ToString());
                        UInt16 tmpb5 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((double)tmpb5 / 10, 2) - 273).ToString());
                        UInt16 tmpb6 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((double)tmpb6 / 10, 2) - 273).ToString());
                    }
                    break;
                // Acknowledgement of a write, reporting step 10.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                // Read reply that fills FormCfg2 entries 1 and 3, with the same layout and
                // conversion as DD. Entry 3 copies entry 1's enable state.
                case 0xDF:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg2[1].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((double)tmpb1 / 10, 2) - 273).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((double)tmpb2 / 10, 2) - 273).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 10, 2) - 273).ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        UInt16 tmpb4 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((double)tmpb4 / 10, 2) - 273).ToString());
                        UInt16 tmpb5 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((double)tmpb5 / 10, 2) - 273).ToString());
                        UInt16 tmpb6 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((double)tmpb6 / 10, 2) - 273).ToString());
                    }
                    break;
                // Acknowledgement of a write, reporting step 7.
                case 0xE2:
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
                // Read reply that fills two more settings of BmsCfgs[2], with no enable byte. The
                // first is a signed 16-bit value stored as its absolute value; the second is a
                // byte multiplied by 25.
                case 0xE3:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        Int16 tmpb1 = (Int16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(tmpb1));
                        byte tmpb2 = rdata[num++];
                        // For example, a byte of 4 stores 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(tmpb2 * 25);
                    }
                    break;
                // Acknowledgement of a write, reporting step 11.
                case 0xE4:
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
                // Read reply holding a single byte. It is multiplied by 25 and stored as the sixth
                // setting of BmsCfgs[2]; for example, 8 stores 200.
                case 0xE5:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        byte tmpb2 = rdata[num];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(tmpb2 * 25);
                    }
                    break;
                // Acknowledgement of a write, reporting step 13.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;
                // Read reply for the last two settings of BmsCfgs[3]. The first 16-bit value is
                // divided by 1000 as a double, so 3450 stores 3.45; the second is stored raw.
                case 0xA0:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)tmpb1 / 1000);
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(tmpb2);
                    }
                    break;
                // Acknowledgement of a write, reporting step 12.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    break;
                // Read reply for the first two settings of BmsCfgs[3], with the same scaling as
                // A0: the first value is divided by 1000 and the second is stored raw.
                case 0xB6:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)tmpb1 / 1000);
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(tmpb2);
                    }
                    break;
                // Acknowledgement of a write, reporting step 8.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                // Read reply for BmsCfgs[1]. A 16-bit value is divided by 1000, then a raw 16-bit
                // value and a raw byte follow, both stored unscaled.
                case 0xAF:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        UInt16 tmpb0 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)tmpb0 / 1000);
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(tmpb1);
                        byte tmpb2 = rdata[num++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(tmpb2);
                    }
                    break;
                // Acknowledgement of a write, reporting step 14.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                // Read reply for FormCfg2[4]: an enable byte and three thresholds, with the same
                // divide-by-10 and minus-273 conversion as DD.
                case 0xE1:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg2[4].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((double)tmpb1 / 10, 2) - 273).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((double)tmpb2 / 10, 2) - 273).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 10, 2) - 273).ToString());
                    }
                    break;
                // Final write acknowledgement. It clears ShowExecuting before checking num,
                // flashes the error flag on failure and empties the progress text.
                case 0xE6:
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
                    }
                    break;
                // Final read reply. It ends the progress display like E6, then fills FormCfg2
                // entries 6 and 5 after one enable byte. The first three thresholds go to entry 6
                // and the next three to entry 5, the reverse of the order in DD and DF.
                case 0xE7:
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
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg2[6].IsEnable = rdata[num++] != 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((double)tmpb1 / 10, 2) - 273).ToString());
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((double)tmpb2 / 10, 2) - 273).ToString());
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((double)tmpb3 / 10, 2) - 273).ToString());
                        // Entry 5 takes its enable state from entry 6, which was just read.
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        UInt16 tmpb4 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((double)tmpb4 / 10, 2) - 273).ToString());
                        UInt16 tmpb5 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((double)tmpb5 / 10, 2) - 273).ToString());
                        UInt16 tmpb6 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((double)tmpb6 / 10, 2) - 273).ToString());
                    }
                    break;
                // A system setting reply with no num check: three high-byte-first values, each
                // multiplied by 10 and assigned to the SetValue property, then a one-second
                // success flash. For example, 0x00 then 0x64 stores 1000.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = tmpb1 * 10;
                        UInt16 tmpb2 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = tmpb2 * 10;
                        UInt16 tmpb3 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = tmpb3 * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // A single 16-bit value is stored unscaled in SystemCfgs[3], followed by a
                // one-second success flash.
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        UInt16 tmpb1 = (UInt16)((rdata[num++] << 8) + rdata[num++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = tmpb1;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xEB://读取通信协议版本号
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        int num = 0;
                        // Exactly three bytes give the CAN protocol, RS485 protocol and mode
                        // numbers in that order. Any other length sets all three to -1. The reply
                        // is acknowledged in both cases.
                        if (rdata.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = rdata[num++];
                            BMSInstance.ProtocolSetting.RS485Protocol = rdata[num++];
                            BMSInstance.ProtocolSetting.Mode = rdata[num++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;
                // A 46-byte reply holds two ASCII fields of 40 and 6 bytes. NULs are removed but
                // spaces are kept. Both fields are stored only when the first one is not empty,
                // yet the success flash is shown either way. Any other length gives a one-second
                // error flash.
                case 0xCD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        if (rdata.Length == 46)
                        {
                            string info1 = Encoding.ASCII.GetString(rdata, 0, 40)?.Replace("\0", "");
                            string info2 = Encoding.ASCII.GetString(rdata, 40, 6)?.Replace("\0", "");
                            if (!string.IsNullOrEmpty(info1))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = info1;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = info2;
                            }
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // A three-byte reply: a 16-bit value followed by a status byte that must be 0.
                // Only then is the value stored in SystemCfgs[10] and success flashed; otherwise
                // the error flag flashes for one second.
                case 0xF5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        if (rdata.Length == 3 && rdata[2] == 0)
                        {
                            UInt16 tmpb1 = (UInt16)((rdata[0] << 8) + rdata[1]);
                            BMSInstance.SystemCfgs[10].Configs[0].SetValue = tmpb1;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // A seven-byte reply: three high-byte-first values and a status byte at the end
                // that must be 0. The values go to SystemCfgs[9] in order.
                case 0xF7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        if (rdata.Length == 7 && rdata[6] == 0)
                        {
                            UInt16 b1 = (UInt16)((rdata[0] << 8) + rdata[1]);
                            UInt16 b2 = (UInt16)((rdata[2] << 8) + rdata[3]);
                            UInt16 b3 = (UInt16)((rdata[4] << 8) + rdata[5]);
                            BMSInstance.SystemCfgs[9].Configs[0].SetValue = b1;
                            BMSInstance.SystemCfgs[9].Configs[1].SetValue = b2;
                            BMSInstance.SystemCfgs[9].Configs[2].SetValue = b3;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // Same three-byte layout and status check as F5, storing into SystemCfgs[11].
                case 0xF9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        if (rdata.Length == 3 && rdata[2] == 0)
                        {
                            UInt16 tmpb1 = (UInt16)((rdata[0] << 8) + rdata[1]);
                            BMSInstance.SystemCfgs[11].Configs[0].SetValue = tmpb1;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // Same 46-byte layout and handling as CD, writing into the same two fields of
                // SystemCfgs[8].
                case 0xFB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        if (rdata.Length == 46)
                        {
                            string info1 = Encoding.ASCII.GetString(rdata, 0, 40)?.Replace("\0", "");
                            string info2 = Encoding.ASCII.GetString(rdata, 40, 6)?.Replace("\0", "");
                            if (!string.IsNullOrEmpty(info1))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = info1;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = info2;
                            }
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                case 0xFC:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        // A first byte of 1 means the two strings follow. Bytes 1 to 10 and 11 to
                        // 42 are decoded as ASCII with NULs and spaces removed, so the payload
                        // needs at least 43 bytes. No flash is shown in either case.
                        if (rdata[0] == 1)
                        {
                            string strTmp1 = Encoding.ASCII.GetString(rdata, 1, 10)?.Replace("\0", "")?.Replace(" ", "");
                            string strTmp2 = Encoding.ASCII.GetString(rdata, 11, 32)?.Replace("\0", "")?.Replace(" ", "");
                            BMSInstance.SystemCfgs[12].Configs[0].SetStrValue = strTmp1;
                            BMSInstance.SystemCfgs[12].Configs[1].SetStrValue = strTmp2;
                        }
                    }
                    break;
                case 0xFF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] rdata = _rpack.Bytes;
                        // Exactly four bytes give two 16-bit values for SystemCfgs[13], followed
                        // by a success flash; any other length flashes the error flag.
                        if (rdata.Length == 4)
                        {
                            UInt16 tmpb1 = (UInt16)((rdata[0] << 8) + rdata[1]);
                            UInt16 tmpb2 = (UInt16)((rdata[2] << 8) + rdata[3]);
                            BMSInstance.SystemCfgs[13].Configs[0].SetValue = tmpb1;
                            BMSInstance.SystemCfgs[13].Configs[1].SetValue = tmpb2;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // Any other command code is judged only by _rpack.num. Nonzero flashes the error
                // flag for two seconds and leaves the reply unacknowledged. Zero acknowledges it
                // and flashes success for one second.
                default:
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
                        }
                        else
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                    }
                    break;
            }
        }
    }
}
