/*
 * Turns each reply pack from the battery board into updates on the shared BMSInstance state,
 * choosing a branch by the pack's command byte. Live-data replies (0x42 analog values, 0x44 alarm
 * and status bits) fill the MonitoringData entry of the pack at SelectPack. Collections bound to
 * the UI are rebuilt through the dispatcher, while scalar fields are written on the calling
 * thread. Parameter replies move through a fifteen-step write or read sequence, report progress in
 * ReadStatu and decode big-endian fields into the configuration tables. Most accepted replies set
 * communication to 0 and Analysed to true on the TaskManager singleton, while rejected live data
 * sets IsRun to Fail and increments errIndex.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V1051 : RalvaTix.Abstract.RS485Protocal
    {
        /// <summary>
        /// Every case ends in break or return, and nothing follows the switch, so each command is
        /// handled entirely inside its own section. Payload fields are read from Bytes by fixed
        /// position. Only the 0x44 branch and the record-decoding part of 0xA1 catch exceptions; an
        /// exception in any other branch reaches the caller of this method.
        /// </summary>
        public override void AnalyseData(RalvaTix.Interface.RecivePack _rpack)
        {
            // The command byte alone selects the handler. The pack address, the payload length and
            // the status code num are read from _rpack inside the individual cases.
            byte command = _rpack.cmd;
            // The cases below are not in protocol-step order. For example, the 0xD6/0xD7 pair
            // reports step 3 and the 0xD4/0xD5 pair reports step 4, so check the number in each
            // ReadStatu string rather than relying on position.
            switch (command)
            {
                #region 获得PACK数量
                // The first payload byte is the pack count and is passed straight to InitPACKS; a
                // reply of 3, for instance, calls InitPACKS(3). A null payload breaks out and
                // leaves the TaskManager flags as they were.
                case 0x90:
                    if (_rpack.Bytes == null) break;
                    // A byte cannot be negative, so this test only catches a count of 0. That case
                    // returns before communication and Analysed are touched, exactly like the
                    // null-payload case.
                    if (_rpack.Bytes[0] <= 0) return;
                    BMSInstance.InitPACKS(_rpack.Bytes[0]);
                    // This pair of writes, communication = 0 followed by Analysed = true on the
                    // TaskManager singleton, recurs after each reply this method accepts. The
                    // rejection paths in 0x42 and 0x44, and the default case with a nonzero num,
                    // skip it.
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                    break;
                #endregion 获得PACK数量
                #region 模拟量
                // The analog reply carries the voltages, current, capacities, SOC variants, cell
                // voltages and temperatures of one pack. The scalar values go to the selected
                // pack's MonitoringData entry, and the cell and temperature lists are rebuilt on
                // the UI thread.
                case 0x42:
                    if (_rpack.Bytes == null) break;
                    // The second argument is true only when the first PACKCOMMAND byte is 0xFF.
                    // IsTN from BMSInstance is passed through unchanged. Only packs[0] of the
                    // parsed result is used afterwards, whatever number of packs it holds.
                    RalvaTix.Interface.PACKAnalog packanalog = new RalvaTix.Interface.PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0XFF, _rpack.adr, _rpack.InfoLen, true, BMSInstance.IsTN);
                    // The useful test here is packs[0]. When the parser leaves it null, the else
                    // branch logs a data-length message (if logging is enabled) and records a
                    // failure instead of touching the monitoring data.
                    if (packanalog != null && packanalog.packs[0] != null)
                    {
                        // The cell voltages are summed so they can be cross-checked against the
                        // pack's own total voltage before any of the reply is accepted.
                        var total = 0.0;
                        foreach (var voltage in packanalog.packs[0].SingleBatteryVoltages)
                        {
                            total += voltage;
                        }
                        // The reply is accepted only if the cell sum lies within 80 % to 120 % of
                        // PackAllVoltage. With PackAllVoltage 52000 the window is 41600 to 62400,
                        // so sixteen cells of 3250 (sum 52000) pass. If four cells read 0, the sum
                        // is 39000 and the whole reply is discarded.
                        if (total < packanalog.packs[0].PackAllVoltage * 0.8 || total > packanalog.packs[0].PackAllVoltage * 1.2)
                        {
                            // The log line is written only when SysConfig.Log is on. The failure
                            // state below is recorded either way.
                            if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                            {
                                Common.LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                            }
                            // On a failed check, IsRun becomes Fail and errIndex is incremented.
                            // The return leaves communication and Analysed unchanged, and no part
                            // of the rejected reply reaches MonitoringData.
                            BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex += 1;
                            return;
                        }
                        // SelectPack is 1-based, hence the -1 on every MonitoringData index in
                        // this method. PackAllVoltage is divided by 1000 (52000 gives 52.0) and
                        // PackCurrent by 100 (-1234 gives -12.34). The sign of SelectCurrent is
                        // later read by the 0x44 branch to set the charge and discharge flags.
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packanalog.packs[0].PackAllVoltage / 1000.0;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packanalog.packs[0].PackCurrent / 100.0;
                        // SOH, SOC, cycles, capacities and the TN, Real and Cali variants are
                        // copied without scaling, so any unit conversion for them must happen in
                        // the parser or in the view.
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packanalog.packs[0].SOH;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packanalog.packs[0].SOC;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packanalog.packs[0].Cycles;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packanalog.packs[0].PackRemainingCapacity;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packanalog.packs[0].PackFullyCapacity;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].TNSOC = packanalog.packs[0].TNSOC;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RealSOC = packanalog.packs[0].RealSOC;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RealRemainCapacity = packanalog.packs[0].RealRemainCapacity;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RealFullyCapacity = packanalog.packs[0].RealFullyCapacity;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].CaliSOC = packanalog.packs[0].CaliSOC;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].CaliRemainCapacity = packanalog.packs[0].CaliRemainCapacity;
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].CaliFullyCapacity = packanalog.packs[0].CaliFullyCapacity;
                        // If BatteryNum is 0, the cell list and the max, min, index and difference
                        // fields keep whatever the previous reply left in them.
                        if (packanalog.packs[0].BatteryNum > 0)
                        {
                            // DispatcherHelper.CheckBeginInvokeOnUI runs the lambda at once when
                            // called on the UI thread and queues it otherwise. The list may
                            // therefore be rebuilt after the max/min fields and
                            // CurrentMonitoringData below have been set. The lambda reads
                            // packanalog through its closure, so it still sees this reply's data
                            // when it runs.
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                // The 0x44 reply writes Alarm and IsBalanced onto the existing
                                // cell objects. Those flags are copied out by position before the
                                // list is cleared, so rebuilding it with new voltages doesn't
                                // reset them to defaults.
                                if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                {
                                    var alarms = new System.Collections.ObjectModel.ObservableCollection<Interface.PACKData.AlarmEnum>();
                                    var balances = new System.Collections.ObjectModel.ObservableCollection<bool>();
                                    foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                    {
                                        alarms.Add(item.Alarm);
                                        balances.Add(item.IsBalanced);
                                    }
                                    // Clearing and re-adding, rather than replacing the
                                    // collection, keeps the same ObservableCollection instance, so
                                    // existing bindings see the change through collection
                                    // notifications.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                    for (int i = 0; i < packanalog.packs[0].BatteryNum; i++)
                                    {
                                        // Cells are numbered from 1. A position that had no
                                        // earlier entry gets alarm 0 and not balanced: if the list
                                        // held 16 cells and BatteryNum is now 20, cells 17 to 20
                                        // start with those defaults. SingleBatteryVoltages must
                                        // hold at least BatteryNum values for this loop to
                                        // complete.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, packanalog.packs[0].SingleBatteryVoltages[i], i < alarms.Count ? alarms[i] : 0, i < balances.Count && balances[i]));
                                    }
                                }
                                else
                                {
                                    // On the first fill there are no earlier alarm or balance
                                    // flags, so each cell is built from its index and voltage
                                    // only.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                    for (int i = 0; i < packanalog.packs[0].BatteryNum; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, packanalog.packs[0].SingleBatteryVoltages[i]));
                                    }
                                }
                            });

                            // Max and Min are taken from the parsed array, not from the collection
                            // being rebuilt on the UI thread, so these values are correct even
                            // before the dispatcher runs.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packanalog.packs[0].SingleBatteryVoltages.Max();
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packanalog.packs[0].SingleBatteryVoltages.Min();
                            // Array.IndexOf returns the first match, and adding 1 makes the index
                            // 1-based. For voltages [3300, 3310, 3310] the maximum is 3310 and
                            // MaxSingleIndex is 2; a tie always reports the lowest-numbered cell.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packanalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packanalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                            // The difference is formed from the two values just stored. With a
                            // maximum of 3310 and a minimum of 3290 it is 20, in the same raw
                            // units as the cell voltages.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                        }
                        // The temperature list follows the same pattern: it is left alone when the
                        // count is 0, and otherwise it is rebuilt on the UI thread while earlier
                        // per-entry alarms are carried over.
                        if (packanalog.packs[0].TemperatureNum > 0)
                        {
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                // Per-entry Alarm values set by the 0x44 reply are collected by
                                // position so the rebuilt list keeps them.
                                if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                {
                                    var alarms = new System.Collections.ObjectModel.ObservableCollection<Interface.PACKData.AlarmEnum>();
                                    foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                    {
                                        alarms.Add(item.Alarm);
                                    }
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                    for (int i = 0; i < packanalog.packs[0].TemperatureNum; i++)
                                    {
                                        // The last two readings are always labelled MOS and
                                        // environment, and the rest are numbered sensors. With
                                        // TemperatureNum 6, entries 0 to 3 become the
                                        // TemperatureHeader text plus 1 to 4, entry 4 uses
                                        // MOSTemperatureHeader and entry 5 uses
                                        // ENVTemperatureHeader.
                                        if (i < packanalog.packs[0].TemperatureNum - 2)
                                        {
                                            // Each raw reading has 2730 subtracted, is scaled by
                                            // 0.1 and is rounded to one decimal: a raw 2981 is
                                            // shown as 25.1. The earlier alarm at the same
                                            // position is reused, or 0 if the old list was
                                            // shorter.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < alarms.Count() ? alarms[i] : 0)));
                                        }
                                        else if (i == packanalog.packs[0].TemperatureNum - 2)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < alarms.Count() ? alarms[i] : 0)));
                                        }
                                        else if (i == packanalog.packs[0].TemperatureNum - 1)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (Interface.PACKData.AlarmEnum)(i < alarms.Count() ? alarms[i] : 0)));
                                        }
                                    }
                                }
                                else
                                {
                                    // On the first fill the same labelling and conversion are
                                    // used, but entries are built without an alarm value.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                    for (int i = 0; i < packanalog.packs[0].TemperatureNum; i++)
                                    {
                                        if (i < packanalog.packs[0].TemperatureNum - 2)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                        }
                                        else if (i == packanalog.packs[0].TemperatureNum - 2)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                        }
                                        else if (i == packanalog.packs[0].TemperatureNum - 1)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packanalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                        }
                                    }
                                }

                            });
                        }

                        // CurrentMonitoringData is set to point at the selected pack's entry after
                        // all scalar fields have been written. Consumers of this reference
                        // therefore see the updated values, though the cell and temperature lists
                        // may still be waiting on the dispatcher.
                        BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                        // The reply is acknowledged only after it has passed the voltage check and
                        // been copied.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                    }
                    else
                    {
                        // This branch is taken when the parser produced no packs[0]. As in the
                        // voltage check, the log is conditional but IsRun = Fail and the errIndex
                        // increment are not.
                        if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                        {
                            Common.LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                        }
                        BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex += 1;
                        break;
                    }
                    break;
                #endregion 模拟量
                #region 报警量
                // The alarm reply updates per-cell and per-temperature alarms, balance flags, MOS
                // and control toggles, the fault, protection and warning states, and the DM module
                // fields. When parallel monitoring is on, it can also append a history row built
                // from the current monitoring data.
                case 0x44:
                    if (_rpack.Bytes == null) break;
                    // Any exception raised while decoding or applying the reply goes to the catch
                    // below, which logs it and records the same failure state as the other
                    // rejection paths.
                    try
                    {
                        // The flag arguments follow the same convention as the analog parser,
                        // without the IsTN argument.
                        RalvaTix.Interface.PACKAlarms packalarms = new RalvaTix.Interface.PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0XFF, _rpack.adr, _rpack.InfoLen, true);
                        // A missing packs[0] is logged and counted as a failure. The break leaves
                        // the acknowledgement flags unset.
                        if (packalarms == null || packalarms.packs[0] == null)
                        {
                            if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                            {
                                Common.LogHelper.WriteLog("解析44命令失败,丢弃");
                            }
                            BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex += 1;
                            break;
                        }
                        BMSInstance.VAlarm = packalarms.packs[0].PACKAllVoltage;
                        bool[] balances;
                        // The number of cells currently displayed, which is set by the last
                        // processed 0x42 reply, chooses the balance encoding. More than 16 cells
                        // uses the BalanceStatus_20S list; 16 or fewer uses the two equalisation
                        // bytes.
                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 16)
                        {
                            var item = packalarms.packs[0].BalanceStatus_20S.ToArray();
                            // Alarms and balance flags are applied only when the displayed cell
                            // count equals the length of the alarm array. With 20 displayed cells
                            // and 16 alarms nothing is changed, which avoids writing past either
                            // list.
                            if (packalarms.packs[0].SingleBatteryAlarms != null
                                && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packalarms.packs[0].SingleBatteryAlarms.Length)
                            {
                                for (int i = 0; i < packalarms.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packalarms.packs[0].SingleBatteryAlarms[i];
                                    // Each entry of BalanceStatus_20S provides its balance flag
                                    // through Value, and entries are taken in cell order starting
                                    // from the first cell.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = item[i].Value;
                                }
                            }
                        }
                        else
                        {
                            // The two equalisation bytes are expanded by BalancedStatus2Array into
                            // a bool array that is indexed by cell position in the loop below.
                            balances = BalancedStatus2Array(new byte[] { packalarms.packs[0].EqualisationStates1, packalarms.packs[0].EqualisationStates2 });
                            if (packalarms.packs[0].SingleBatteryAlarms != null 
                                && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packalarms.packs[0].SingleBatteryAlarms.Length)
                            {
                                for (int i = 0; i < packalarms.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packalarms.packs[0].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balances[i];
                                }
                            }
                        }
                        // Temperature alarms follow the same rule: they are applied only when the
                        // alarm count equals the number of temperature entries that are currently
                        // displayed.
                        if(packalarms.packs[0].TemperatureAlarms != null 
                            && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packalarms.packs[0].TemperatureAlarms.Length)
                        {
                            for (int i = 0; i < packalarms.packs[0].TemperatureAlarms.Length; i++)
                            {
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = packalarms.packs[0].TemperatureAlarms[i];
                            }
                        }
                        
                        // FullyCharge comes from bit 0x80 of ProtectStates2. The
                        // InstructionsStates bits map as follows: 0x02 is the charge MOS, 0x04 the
                        // discharge MOS, 0x80 the heater, 0x20 ACin and 0x01 Limit. For example,
                        // InstructionsStates 0x06 reports both MOS on and everything else off.
                        BMSInstance.PackStates.FullyCharge = (packalarms.packs[0].ProtectStates2 & 0x80) == 0x80 ? true : false;
                        BMSInstance.PackStates.UpdateChargeMOSState((packalarms.packs[0].InstructionsStates & 0x02) == 0x02 ? true : false);
                        BMSInstance.PackStates.UpdateDisChargeMOSState((packalarms.packs[0].InstructionsStates & 0x04) == 0x04 ? true : false);
                        BMSInstance.PackStates.Heater = (packalarms.packs[0].InstructionsStates & 0x80) == 0x80 ? true : false;
                        BMSInstance.PackStates.ACin = (packalarms.packs[0].InstructionsStates & 0x20) == 0x20 ? true : false;
                        BMSInstance.PackStates.Limit = (packalarms.packs[0].InstructionsStates & 0x01) == 0x01 ? true : false;
                        // These flags come from the current stored by the last 0x42 reply, not
                        // from this payload. A current of exactly 0 clears both flags.
                        BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                        BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                        // Two ControlStates bits are inverted: a set 0x20 means the LED alarm is
                        // disabled and a set 0x10 means the limit is disabled. Bit 0x01 is direct,
                        // so a set bit enables the beep alarm. For example, ControlStates 0x21
                        // gives LED off, limit on and beep on.
                        BMSInstance.PackStates.UpdateLEDAlarmEnable((packalarms.packs[0].ControlStates & 0x20) == 0x20 ? false : true);
                        BMSInstance.PackStates.UpdateLimitEnable((packalarms.packs[0].ControlStates & 0x10) == 0x10 ? false : true);
                        BMSInstance.PackStates.UpdateBeepAlarmEnable((packalarms.packs[0].ControlStates & 0x01) == 0x01 ? true : false);
                        // The three status values are stored in per-pack arrays indexed by
                        // SelectPack - 1, and then copied into the Current fields. The 0xA1 record
                        // decoder uses the same three helper methods.
                        BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packalarms.packs[0].ErrStates);
                        BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packalarms.packs[0].ProtectStates1, packalarms.packs[0].ProtectStates2, packalarms.packs[0].InstructionsStates);
                        BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packalarms.packs[0].AlarmStates1, packalarms.packs[0].AlarmStates2);
                        BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                        BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                        BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                        // Packs with more than 16 cells expose three extra toggles. The FireEx
                        // enable uses ControlStates bit 0x40 inverted. The VolDiffCHG and CommCHG
                        // enables reuse bits 0x02 and 0x01 of EqualisationStates1, which in the
                        // ≤16-cell layout are part of the balance bits.
                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 16)
                        {
                            BMSInstance.PackStates.ShowFireEx = true;
                            BMSInstance.PackStates.UpdateFireExEnable((packalarms.packs[0].ControlStates & 0x40) == 0x40 ? false : true);
                            BMSInstance.PackStates.ShowVolDiffCHG = true;
                            BMSInstance.PackStates.UpdateVolDiffCHGEnable((packalarms.packs[0].EqualisationStates1 & 0x02) == 0x02 ? true : false);
                            BMSInstance.PackStates.ShowCommCHG = true;
                            BMSInstance.PackStates.UpdateCommCHGEnable((packalarms.packs[0].EqualisationStates1 & 0x01) == 0x01 ? true : false);
                        }
                        else
                        {
                            // For 16 or fewer cells the three toggles are only hidden. Their
                            // enable values keep whatever they were last set to.
                            BMSInstance.PackStates.ShowFireEx = false;
                            BMSInstance.PackStates.ShowVolDiffCHG = false;
                            BMSInstance.PackStates.ShowCommCHG = false;
                        }
                        // Each DM flag is shown as a localized resource string. DM_None is used as
                        // the negative text for several different flags, so the view cannot tell
                        // them apart by text alone.
                        BMSInstance.DMParameter.GPSSignal = packalarms.packs[0].DMPara.HasGps_bit0 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Valid") : Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                        BMSInstance.DMParameter.SIMCard = packalarms.packs[0].DMPara.HasSim_bit1 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Valid") : Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                        BMSInstance.DMParameter.NetworkReg = packalarms.packs[0].DMPara.IsNetActived_bit2 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Successful") : Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                        BMSInstance.DMParameter.TCP = packalarms.packs[0].DMPara.IsTCPconnected_bit3 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Successful") : Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                        BMSInstance.DMParameter.ServerTimeOut = packalarms.packs[0].DMPara.IsResponseTimeOut_bit4 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                        // The NetFlag_bit6 value is shown as the network only when the SIM bit is
                        // set. Without a SIM it is replaced by DM_None.
                        BMSInstance.DMParameter.NetWork = packalarms.packs[0].DMPara.HasSim_bit1 ? packalarms.packs[0].DMPara.NetFlag_bit6 : Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                        BMSInstance.DMParameter.ModuleStatus = packalarms.packs[0].DMPara.IsModelRestart_bit7 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Restarting") : Model.ResourceManager.Current.GetStringResourceByKey("DM_Normal");
                        BMSInstance.DMParameter.Signal = packalarms.packs[0].DMPara.Signal.ToString();
                        // TypeStr is set to the fixed English words Debug or Normal, not to a
                        // resource string, so it does not change with the UI language.
                        BMSInstance.DMParameter.TypeStr = (packalarms.packs[0].DMPara.GPS_Status2 & 0x04) == 0x04 ? "Debug" : "Normal";
                        // The GPS, SIM and module-switch texts come from bits 0x01, 0x02 and 0x04
                        // of GPS_Status1, with DM_Yes or DM_No as the values.
                        BMSInstance.DMParameter.GPSStatus = (packalarms.packs[0].DMPara.GPS_Status1 & 0x01) == 0x01 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : Model.ResourceManager.Current.GetStringResourceByKey("DM_No");
                        BMSInstance.DMParameter.SIMStatus = (packalarms.packs[0].DMPara.GPS_Status1 & 0x02) == 0x02 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : Model.ResourceManager.Current.GetStringResourceByKey("DM_No");
                        BMSInstance.DMParameter.ModuleSwitch = (packalarms.packs[0].DMPara.GPS_Status1 & 0x04) == 0x04 ? Model.ResourceManager.Current.GetStringResourceByKey("DM_Yes") : Model.ResourceManager.Current.GetStringResourceByKey("DM_No");
                        // The failure bit 0x02 of GPS_Status2 is tested before the success bit
                        // 0x01. If both bits are set, the upgrade is shown as failed.
                        if ((packalarms.packs[0].DMPara.GPS_Status2 & 0x02) == 0x02)
                        {
                            BMSInstance.DMParameter.ModuleUpgrade = Model.ResourceManager.Current.GetStringResourceByKey("DM_Fail");
                        }
                        else if ((packalarms.packs[0].DMPara.GPS_Status2 & 0x01) == 0x01)
                        {
                            BMSInstance.DMParameter.ModuleUpgrade = Model.ResourceManager.Current.GetStringResourceByKey("DM_Successful");
                        }
                        else
                        {
                            BMSInstance.DMParameter.ModuleUpgrade = Model.ResourceManager.Current.GetStringResourceByKey("DM_None");
                        }
                        // The result compares the reported signal with PASSCondition and passes on
                        // equality. With PASSCondition 15, a signal of 15 or 20 gives PASS and 14
                        // gives NG.
                        if (packalarms.packs[0].DMPara.Signal >= BMSInstance.DMParameter.PASSCondition)
                        {
                            BMSInstance.DMParameter.Result = "PASS";
                        }
                        else
                        {
                            BMSInstance.DMParameter.Result = "NG";
                        }
                        // When parallel monitoring is enabled, this reply also produces one
                        // history row per qualifying update, built from the MonitoringData entry
                        // and status arrays rather than from the raw payload.
                        if (BMSInstance.ParallerMonitoringEnable)
                        {
                            // A row is recorded when polling is off, when Adr differs from the
                            // address stored in pack by the last recorded row, or when only one
                            // pack exists. While polling three packs, a repeated reply from the
                            // same address adds no row until a different address reports.
                            if (!BMSInstance.IsPolling || (BMSInstance.IsPolling && BMSInstance.Adr != pack) || (BMSInstance.IsPolling && BMSInstance.PACKS.Count == 1))
                            {
                                // The pack field remembers the address of the last recorded row,
                                // which is what the address test above compares against.
                                pack = BMSInstance.Adr;
                                var datas = BMSInstance.SinglePackDatas;
                                var manager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>();
                                // The GenColumn message is sent only once for each TaskManager,
                                // guarded by GenedColumn, so the grid columns are generated for
                                // the first row only.
                                if (!manager.GenedColumn)
                                {
                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "GenColumn");
                                    manager.GenedColumn = true;
                                }
                                var singlePackData = new Model.SinglePackData();
                                singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                // The row index is the current count plus one. The row itself is
                                // added later on the UI thread.
                                singlePackData.Index = datas.Count + 1;
                                singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                // The timestamp uses local time in the default DateTime format of
                                // the current culture.
                                singlePackData.DataTime = DateTime.Now.ToString();
                                singlePackData.PackNo = BMSInstance.SelectPack;
                                singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                // Cell voltages and temperatures are copied from the displayed
                                // collections, so their number and values are whatever the last
                                // 0x42 rebuild left there.
                                foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                {
                                    singlePackData.SingleBMSVoltages.Add(item.Voltage);
                                }
                                foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                {
                                    singlePackData.Temperatures.Add(item.Temperature);
                                }
                                // Database writing needs Write2DBEnable. The table is created
                                // once, named by the current time in yyyyMMddHHmmss form, with as
                                // many cell and temperature columns as the first row has. Later
                                // rows are inserted into that same table.
                                if (BMSInstance.Write2DBEnable)
                                {
                                    if (!manager.CreatedTable)
                                    {
                                        manager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                        manager.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                        manager.CreatedTable = true;
                                    }
                                    manager.InsertData(singlePackData);
                                }

                                // The row is appended on the UI thread, and the ScrollLast message
                                // is sent after it so the view can move to the new entry.
                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.SinglePackDatas.Add(singlePackData);
                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "ScrollLast");
                                });
                            }
                        }
                        // Acknowledgement happens only after every step above has completed
                        // without an exception.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                    }
                    catch (Exception ex)
                    {
                        // The full exception text, including the stack trace, is appended to the
                        // log message when logging is on. The failure state is recorded whether or
                        // not logging is on.
                        if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.ConfigManager>().SysConfig.Log)
                        {
                            Common.LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                        }
                        BMSInstance.IsRun = Model.RunStatusEnum.Fail;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().errIndex += 1;
                        break;
                    }
                    break;
                #endregion 报警量
                #region 读软件版本号
                // The software version reply is accepted only with exactly 20 payload bytes. Other
                // lengths are ignored, with no acknowledgement or failure recorded.
                case 0xC1:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        // The 20 bytes are read as ASCII, and all NUL characters and all spaces
                        // are removed, including spaces inside the text. A payload "V1.0 " padded
                        // with NULs is stored as "V1.0".
                        var str = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)?.Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = str;
                    }
                    break;
                #endregion 读软件版本号
                #region 读硬件版本号
                // The hardware version reply needs exactly 40 payload bytes. It is split into a
                // BMS part of the first 20 characters and a pack part of the remaining characters.
                case 0xC2:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        // length is half of InfoLen. With InfoLen 80, length is 40, so characters
                        // 0 to 19 form the BMS string and characters 20 to 39 the pack string.
                        var length = _rpack.InfoLen / 2;
                        var bytes = new byte[20];
                        var isPACKInfo = false;
                        var len = length - 20;
                        var canBytes = new byte[len];
                        string bmshardVersion = string.Empty;
                        string packhardVersion = string.Empty;
                        // The string is rebuilt one character at a time. Characters are taken from
                        // the ASCII decoding of the whole payload, so length must not exceed the
                        // 40 decoded characters.
                        for (var i = 0; i < length; i++)
                        {
                            if (i <= 19)
                            {
                                var a = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                bmshardVersion += a;
                            }
                            else
                            {
                                isPACKInfo = true;
                                if (i - 20 < len)
                                {
                                    var a = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packhardVersion += a;
                                }
                            }
                        }
                        bmshardVersion = bmshardVersion.Replace("\0", "").Replace(" ", "");
                        // isPACKInfo becomes true only when length is over 20. A shorter reply
                        // updates BMSInfo and leaves PACKInfo as it was.
                        if (isPACKInfo)
                        {
                            packhardVersion = packhardVersion.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = packhardVersion;
                        }
                        BMSInstance.BMSInfo = bmshardVersion;
                    }
                    break;
                #endregion 读硬件版本号
                #region 获得事件
                // The stored-record reply adds one event record per pack to BoardData. An empty
                // payload marks the end of the records.
                case 0xA1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        // An empty payload ends record reading: IsReadBoardRecords is cleared and
                        // ContinuePolling(true) is called. The acknowledgement flags above have
                        // already been set at that point.
                        if (_rpack.Bytes.Length == 0)
                        {
                            var taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);
                            break;
                        }
                        try
                        {
                            // The record layout is: six time bytes; a cell count and that many
                            // 2-byte voltages; a temperature count and that many 2-byte readings;
                            // current, total voltage, remaining capacity and full capacity as
                            // 2-byte values; then six status bytes.
                            var bytes = _rpack.Bytes;
                            Model.SinglePackData data = new Model.SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            var i = 0;
                            var time = string.Empty;
                            // The first byte is a year offset from 2000. Month, day, hour, minute
                            // and second are appended without zero padding, unlike the 0xB1 time
                            // below, so single-digit values appear as one digit.
                            time += bytes[i++] + 2000;
                            time += "-";
                            time += bytes[i++];
                            time += "-";
                            time += bytes[i++];
                            time += " ";
                            time += bytes[i++];
                            time += ":";
                            time += bytes[i++];
                            time += ":";
                            time += bytes[i++];
                            data.DataTime = time;
                            // The record index is one past the current BoardData count. The add
                            // itself happens later on the UI thread.
                            data.Index = BMSInstance.BoardData.Count + 1;
                            // Each list is prefixed by a count byte. Operands are evaluated left
                            // to right, so the first byte of each pair is the high byte: 0x0C then
                            // 0xE4 gives 3300.
                            int len = bytes[i++];
                            for (int j = 0; j < len; j++)
                            {
                                data.SingleBMSVoltages.Add(256 * bytes[i++] + bytes[i++]);
                            }
                            int len1 = bytes[i++];
                            for (int j = 0; j < len1; j++)
                            {
                                // Temperatures use the same 2730 offset and 0.1 scale as the 0x42
                                // reply: the bytes 0x0B, 0xBA give 3002, which becomes 27.2.
                                var temp = (256 * bytes[i++] + bytes[i++] - 2730) / 10.0;
                                data.Temperatures.Add(temp);
                            }

                            // The short cast makes current signed. The bytes 0xFF, 0x38 give
                            // 65336, which is -200 as a short and -2.0 after division by 100.
                            data.Current = (short)(256 * bytes[i++] + bytes[i++]) / 100.0;
                            // Total voltage is divided by 1000 (0xCB, 0x20 give 52000, which
                            // becomes 52.0). Each capacity is multiplied by 10 (0x01, 0xF4 give
                            // 500, which becomes 5000).
                            data.TotalVoltage = (256 * bytes[i++] + bytes[i++]) / 1000.0;
                            data.RemainingCapacity = (256 * bytes[i++] + bytes[i++]) * 10;
                            data.FullCapacity = (256 * bytes[i++] + bytes[i++]) * 10;
                            // SOC is worked out from the two capacities rather than read from the
                            // record, rounded to a whole number and kept within 0 to 100.
                            var soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100, 0);
                            if (soc > 100) soc = 100;
                            if (soc < 0) soc = 0;
                            data.SOC = soc;
                            // The six status bytes come in a fixed order: two protection bytes,
                            // one fault byte, two alarm bytes and one operation byte. The
                            // operation byte is passed to GetProtectStr as its third argument.
                            var protectionStatus1 = bytes[i++];//保护状态1
                            var protectionStatus2 = bytes[i++];//保护状态2
                            var errorStatus = bytes[i++];//故障状态
                            var alarmStatus1 = bytes[i++];//报警状态1
                            var alarmStatus2 = bytes[i++];//报警状态2
                            var opreration = bytes[i++];//运行状态
                            // The extremes and their difference come from this record's own
                            // voltages, not from the live monitoring data.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                            data.ErrMsg = GetFaultStr(errorStatus);
                            data.ProtectMsg = GetProtectStr(protectionStatus1, protectionStatus2, opreration);
                            data.WarnningMsg = GetAlarmStr(alarmStatus1, alarmStatus2);
                            // The GenBoardColumn message carries this record's cell and
                            // temperature counts. It is sent while isGenedSaveRecordsCloumn is
                            // false, and nothing in this method sets that flag.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send(new Model.DynamicBMSTEM(data.SingleBMSVoltages.Count, data.Temperatures.Count), "GenBoardColumn");
                            }
                            // The record is added to BoardData on the UI thread, followed by a
                            // ScrollLast1 message.
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // A record too short for its own counts throws an index error here, or
                            // fails with some other exception. Any such case stops record reading
                            // and resumes polling, the same as the end-of-records reply.
                            var taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also stops record reading and resumes polling, but the
                        // acknowledgement flags are not set.
                        var taskManager = (Model.TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(Model.TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        taskManager.ContinuePolling(true);
                        break;
                    }
                    break;
                #endregion 获得事件
                #region 获得Bms时间
                // The BMS time reply uses the same six-byte layout as the record time, except that
                // month to second are zero-padded to two digits, so a byte 7 becomes "07".
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        string bmstime = string.Empty;
                        bmstime += (bytes[0] + 2000);
                        bmstime += "-";
                        bmstime += bytes[1].ToString("D2");
                        bmstime += "-";
                        bmstime += bytes[2].ToString("D2");
                        bmstime += " ";
                        bmstime += bytes[3].ToString("D2");
                        bmstime += ":";
                        bmstime += bytes[4].ToString("D2");
                        bmstime += ":";
                        bmstime += bytes[5].ToString("D2");
                        BMSInstance.BMSTime = bmstime;

                        // The success indicator is raised for one second on a background task, so
                        // the one-second sleep does not block this method.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                #endregion 获得Bms时间
                #region 获得应用参数，保护参数
                // Write acknowledgements and read replies come in pairs, reported as steps in
                // ReadStatu: D0/D1 is step 1, D2/D3 2, D6/D7 3, D4/D5 4, D8/D9 5, DA/DB 6, E2/E3
                // 7, AE/AF 8, DC/DD 9, DE/DF 10, E4/E5 11, B5/B6 12, A8/A0 13, E0/E1 14, and E6/E7
                // finish by clearing ReadStatu.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        // A nonzero num hides the executing indicator and shows the error
                        // indicator for two seconds. The progress text is still updated
                        // afterwards, so the sequence display moves on even after an error.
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;
                // The first read reply fills FormCfg1[0]. Its layout is one enable byte, three
                // 2-byte values for warning, protection and recovery, and one delay byte.
                // FormCfg1[1] to [3] use the same layout.
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        // Any nonzero byte enables the item, so 0x01 and 0xFF both give true.
                        BMSInstance.FormCfg1[0].IsEnable = (bytes[index++] == 0 ? false : true);
                        // Each value is divided by 1000 and rounded to two decimals before being
                        // passed as text. The bytes 0x0E, 0x74 give 3700, which becomes "3.7".
                        // ToString uses the current culture, so the decimal separator can differ
                        // between systems.
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(data1 / 1000.0, 2).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(data2 / 1000.0, 2).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(data3 / 1000.0, 2).ToString());
                        // The delay byte is multiplied by 100, so a byte 10 is passed as "1000".
                        var data4 = bytes[index++] * 100;
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue(data4.ToString());
                    }
                    break;
                // This is the write acknowledgement for step 2. Only the status code and the
                // progress text are used; the payload content is not read.
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                // This read reply fills FormCfg1[1] with the same enable, three values and delay
                // layout as 0xD1.
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.FormCfg1[1].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(data1 / 1000.0, 2).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(data2 / 1000.0, 2).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(data3 / 1000.0, 2).ToString());
                        var data4 = bytes[index++] * 100;
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue(data4.ToString());
                    }
                    break;
                // This is the write acknowledgement for step 4, even though it appears before the
                // step-3 pair in the switch.
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                // This read reply fills FormCfg1[2], step 4 of the sequence, using the same layout
                // and scaling as 0xD1.
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.FormCfg1[2].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(data1 / 1000.0, 2).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(data2 / 1000.0, 2).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(data3 / 1000.0, 2).ToString());
                        var data4 = bytes[index++] * 100;
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue(data4.ToString());
                    }
                    break;
                #endregion 获得应用参数，保护参数
                #region 获得充电均衡参数、放电均衡参数
                // This is the write acknowledgement for step 3.
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;

                // This read reply fills FormCfg1[3], step 3 of the sequence, with the layout used
                // by 0xD1.
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.FormCfg1[3].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(data1 / 1000.0, 2).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(data2 / 1000.0, 2).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(data3 / 1000.0, 2).ToString());
                        var data4 = bytes[index++] * 100;
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue(data4.ToString());
                    }
                    break;
                // This is the write acknowledgement for step 5.
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;
                // BmsCfgs[0] receives its two 2-byte values unscaled, unlike the FormCfg1 replies.
                // The third field is a single byte multiplied by 100, so 0x05 becomes 500.
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(data1);
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(data2);
                        var data3 = bytes[index++] * 100;
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(data3);
                    }
                    break;
                // This is the write acknowledgement for step 6.
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                // BmsCfgs[2] receives signed 2-byte values, and only their magnitude is kept. The
                // sign sent by the board is dropped before storing.
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = (bytes[index++] == 0 ? false : true);
                        // The short cast makes the value signed: 0xFF, 0x9C give 65436, which is
                        // -100, and Math.Abs stores 100. The single byte after the two values is
                        // multiplied by 100, as in 0xD9.
                        var data1 = (short)(256 * bytes[index++] + bytes[index++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(data1));
                        var data2 = (short)(256 * bytes[index++] + bytes[index++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(data2));
                        var data3 = bytes[index++] * 100;
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(data3);
                    }
                    break;
                // This is the write acknowledgement for step 9.
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;
                // This temperature reply holds one enable byte and six 2-byte values. The first
                // three go to FormCfg2[0] and the next three to FormCfg2[2].
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.FormCfg2[0].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        // Each value is divided by 10, rounded to two decimals, and then reduced
                        // by 273. The bytes 0x0C, 0x9E give 3230, so the value is 323.0 - 273.0 =
                        // 50.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(data1 / 10.0, 2) - 273.0).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(data2 / 10.0, 2) - 273.0).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(data3 / 10.0, 2) - 273.0).ToString());
                        // FormCfg2[2] has no enable byte of its own and copies the enable state
                        // just read for FormCfg2[0].
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        var data4 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(data4 / 10.0, 2) - 273.0).ToString());
                        var data5 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(data5 / 10.0, 2) - 273.0).ToString());
                        var data6 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(data6 / 10.0, 2) - 273.0).ToString());
                    }
                    break;
                // This is the write acknowledgement for step 10.
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                // This reply has the same layout as 0xDD but fills FormCfg2[1] and FormCfg2[3].
                // FormCfg2[3] shares the enable byte of FormCfg2[1].
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.FormCfg2[1].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(data1 / 10.0, 2) - 273.0).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(data2 / 10.0, 2) - 273.0).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(data3 / 10.0, 2) - 273.0).ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        var data4 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(data4 / 10.0, 2) - 273.0).ToString());
                        var data5 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(data5 / 10.0, 2) - 273.0).ToString());
                        var data6 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(data6 / 10.0, 2) - 273.0).ToString());
                    }
                    break;
                // This is the write acknowledgement for step 7.
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
                // This read reply has no enable byte. One signed 2-byte value is stored as its
                // magnitude in BmsCfgs[2].Configs[3], and one byte goes to Configs[4].
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        var data1 = (short)(256 * bytes[index++] + bytes[index++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(data1));
                        var data2 = bytes[index++];
                        // The byte is multiplied by 25 before storing, so 4 becomes 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(data2 * 25);
                    }
                    break;
                // This is the write acknowledgement for step 11.
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;

                // Only the first payload byte is used here, which is why index is never advanced.
                // It is multiplied by 25 into BmsCfgs[2].Configs[5], so 2 becomes 50.
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        var data1 = bytes[index];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(data1 * 25);
                    }
                    break;
                // This is the write acknowledgement for step 13. Its read partner is 0xA0, not the
                // next code number.
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;
                // This reply fills the second half of BmsCfgs[3], Configs[2] and [3]. The 0xB6
                // reply fills Configs[0] and [1] with the same layout.
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        // The first value is divided by 1000.0, so 3650 is stored as 3.65. The
                        // second value is stored raw.
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(data1 / 1000.0);
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(data2);
                    }
                    break;
                // This is the write acknowledgement for step 12.
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    break;

                // This reply fills BmsCfgs[3].Configs[0] (divided by 1000) and Configs[1] (raw)
                // from two 2-byte values.
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(data1 / 1000.0);
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(data2);
                    }
                    break;

                // This is the write acknowledgement for step 8.
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                // BmsCfgs[1] receives a value divided by 1000, a raw 2-byte value and a raw single
                // byte. None of them is preceded by an enable byte.
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(data1 / 1000.0);
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(data2);
                        var data3 = bytes[index++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(data3);
                    }
                    break;
                // This is the write acknowledgement for step 14.
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                // This reply fills only FormCfg2[4], using the enable byte and three temperature
                // values with the same minus-273 conversion as 0xDD.
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.FormCfg2[4].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(data1 / 10.0, 2) - 273.0).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(data2 / 10.0, 2) - 273.0).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(data3 / 10.0, 2) - 273.0).ToString());
                    }
                    break;
                // This final write acknowledgement hides the executing indicator whatever num is,
                // and clears ReadStatu to end the progress display. The other steps hide the
                // indicator only when an error occurs.
                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                // This final read reply also hides the executing indicator and clears ReadStatu.
                // It fills FormCfg2[6] first and then FormCfg2[5], which copies FormCfg2[6]'s
                // enable state.
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        BMSInstance.FormCfg2[6].IsEnable = (bytes[index++] == 0 ? false : true);
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(data1 / 10.0, 2) - 273.0).ToString());
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(data2 / 10.0, 2) - 273.0).ToString());
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(data3 / 10.0, 2) - 273.0).ToString());
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        var data4 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(data4 / 10.0, 2) - 273.0).ToString());
                        var data5 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(data5 / 10.0, 2) - 273.0).ToString());
                        var data6 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(data6 / 10.0, 2) - 273.0).ToString());
                    }
                    break;
                // Here SetValue is assigned as a property rather than called as a method. Three
                // 2-byte values are each multiplied by 10 into SystemCfgs[5], so 0x01, 0xF4 give
                // 500, which becomes 5000. num is not checked, and success is always shown.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = data1 * 10;
                        var data2 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = data2 * 10;
                        var data3 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = data3 * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // One 2-byte value is stored raw in SystemCfgs[3].Configs[0], followed by the
                // one-second success indicator.
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        var data1 = 256 * bytes[index++] + bytes[index++];
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = data1;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // A three-byte payload gives the CAN protocol, the RS485 protocol and the mode, in
                // that order. Any other length sets all three to -1.
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var index = 0;
                        if(bytes.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = bytes[index++];
                            BMSInstance.ProtocolSetting.RS485Protocol = bytes[index++];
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
                // The payload must be exactly 46 bytes: 40 ASCII bytes for the battery text and 6
                // for the pack text, with NULs removed but spaces kept.
                case 0xCD:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        if (bytes.Length == 46)
                        {
                            var battery = Encoding.ASCII.GetString(bytes, 0, 40).Replace("\0", "");
                            var pack = Encoding.ASCII.GetString(bytes, 40, 6).Replace("\0", "");
                            // Both texts are stored only when the battery text is non-empty. The
                            // success indicator is still shown when it is empty, so nothing
                            // changes yet success appears.
                            if (!string.IsNullOrEmpty(battery))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = battery;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = pack;
                            }
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            // A wrong length shows the error indicator for one second, shorter
                            // than the two seconds used when num is nonzero.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // A valid reply is exactly 3 bytes, and the last one must be 0. The first two form
                // a big-endian value: 0x12, 0x34 give 4660, which goes into
                // SystemCfgs[10].Configs[0].
                case 0xF5:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        if(bytes.Length == 3 && bytes[2] == 0)
                        {
                            ushort data1 = (ushort)((bytes[0] << 8) + bytes[1]);
                            BMSInstance.SystemCfgs[10].Configs[0].SetValue = data1;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // A valid reply is exactly 7 bytes with a final 0. Three big-endian values fill
                // SystemCfgs[9].Configs[0] to [2]; any other shape shows the error indicator.
                case 0xF7:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        if (bytes.Length == 7 && bytes[6] == 0)
                        {
                            ushort data1 = (ushort)((bytes[0] << 8) + bytes[1]);
                            ushort data2 = (ushort)((bytes[2] << 8) + bytes[3]);
                            ushort data3 = (ushort)((bytes[4] << 8) + bytes[5]);
                            BMSInstance.SystemCfgs[9].Configs[0].SetValue = data1;
                            BMSInstance.SystemCfgs[9].Configs[1].SetValue = data2;
                            BMSInstance.SystemCfgs[9].Configs[2].SetValue = data3;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // This has the same 3-byte layout and final-zero check as 0xF5, but the value goes
                // to SystemCfgs[11].Configs[0].
                case 0xF9:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        if (bytes.Length == 3 && bytes[2] == 0)
                        {
                            ushort data1 = (ushort)((bytes[0] << 8) + bytes[1]);
                            BMSInstance.SystemCfgs[11].Configs[0].SetValue = data1;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // This is handled exactly like 0xCD: 46 bytes split into 40 battery and 6 pack
                // characters, written to the same two SystemCfgs[8] entries.
                case 0xFB:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        if (bytes.Length == 46)
                        {
                            var battery = Encoding.ASCII.GetString(bytes, 0, 40).Replace("\0", "");
                            var pack = Encoding.ASCII.GetString(bytes, 40, 6).Replace("\0", "");
                            if (!string.IsNullOrEmpty(battery))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = battery;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = pack;
                            }
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // The model and number are decoded only when the first byte is 1. The text is read
                // from offsets 1 to 10 and 11 to 42, so at least 43 bytes are needed. Neither
                // indicator is shown, and any other first byte leaves both texts unchanged.
                case 0xFC:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        if(bytes[0] == 1)
                        {
                            // Both NULs and spaces are removed here, unlike the 0xCD texts, where
                            // spaces are kept.
                            var type = Encoding.ASCII.GetString(bytes, 1, 10).Replace("\0", "").Replace(" ", "");
                            var number = Encoding.ASCII.GetString(bytes, 11, 32).Replace("\0", "").Replace(" ", "");
                            BMSInstance.SystemCfgs[12].Configs[0].SetStrValue = type;
                            BMSInstance.SystemCfgs[12].Configs[1].SetStrValue = number;
                            break;
                        }
                    }
                    break;
                // A valid reply is exactly 4 bytes, with two big-endian values for
                // SystemCfgs[13].Configs[0] and [1]. There is no trailing status byte to check,
                // unlike 0xF5 and 0xF7.
                case 0xFF:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        if (bytes.Length == 4)
                        {
                            ushort data1 = (ushort)((bytes[0] << 8) + bytes[1]);
                            ushort data2 = (ushort)((bytes[2] << 8) + bytes[3]);
                            BMSInstance.SystemCfgs[13].Configs[0].SetValue = data1;
                            BMSInstance.SystemCfgs[13].Configs[1].SetValue = data2;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                #endregion 获得充电均衡参数、放电均衡参数
                // An unlisted command with a payload is judged only by num. A nonzero num shows
                // the error indicator for two seconds and sets neither TaskManager flag. A num of
                // 0 acknowledges the reply and shows success for one second. A null payload does
                // nothing.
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
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().communication = 0;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Model.TaskManager>().Analysed = true;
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
