/*
 * Turns each reply frame from a battery management board on the RS485 link into updates of the
 * shared BMSInstance model, choosing the decoding by the frame's command byte. Most accepted
 * replies zero TaskManager.communication and set Analysed, while a rejected 0x42 or 0x44 frame
 * sets IsRun to Fail and increments errIndex instead. The 0x42 analog reply rebuilds the selected
 * pack's cell and temperature lists, and the 0x44 alarm reply then marks those same lists by
 * position, so alarm and balance marks only land after a 0x42 with matching counts has been
 * decoded. Observable collections are changed through DispatcherHelper on the UI thread, and short
 * success or error banners are raised and cleared on background tasks. Configuration read and
 * write replies fill numbered slots of FormCfg1, FormCfg2, BmsCfgs and SystemCfgs and advance a
 * step counter shown in ReadStatu.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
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
namespace RalvaTix.Protocals
{
    public partial class CALNOTOR_RS485_V15 : Abstract.RS485Protocal
    {
        /// <summary>
        /// Entry point for one decoded frame. Nearly every branch first checks that Bytes is not
        /// null; a null payload usually falls through to break and leaves all state untouched,
        /// except in 0xa1, where it ends the record download. Some branches return early and others
        /// break, but nothing runs after the switch, so both simply end the method.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Case labels mix hex and decimal: 235 is 0xEB, 205 is 0xCD, 245 is 0xF5, 247 is 0xF7,
            // 249 is 0xF9, 251 is 0xFB and 252 is 0xFC. Any command not listed lands in default.
            switch (_rpack.cmd)
            {
                // Pack count reply: the first payload byte is the number of packs on the bus.
                case 0x90:
                    // Bytes[0] is read without a length check, so this branch requires at least
                    // one byte.
                    if (_rpack.Bytes != null)
                    {
                        // Bytes are unsigned, so this test only catches a count of zero; that
                        // reply returns without touching communication or Analysed, which leaves
                        // the frame unmarked as handled.
                        if (_rpack.Bytes[0] <= 0)
                        {
                            return;
                        }
                        else
                        {
                            // A reply byte of 3, for example, calls InitPACKS(3).
                            BMSInstance.InitPACKS(_rpack.Bytes[0]);
                            // Marks the reply as handled on the shared TaskManager; only the
                            // non-zero count path does this.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            return;
                        }
                    }
                    // Reached only when Bytes is null.
                    break;
                // Analog reply for the selected pack: voltages, current, capacities, cell voltages
                // and temperatures.
                case 0x42:
                    // Only packs[0] of the decoded result is used below, and every value is stored
                    // into the MonitoringData slot of the currently selected pack.
                    if (_rpack.Bytes != null)
                    {
                        //解析包数据
                        var packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen, true, BMSInstance.IsTN);
                        // The constructor receives the payload, a flag that is true when the first
                        // PACKCOMMAND byte is 0xFF, the address, InfoLen and IsTN. A null first
                        // pack is sent to the else branch, which logs a length error and counts a
                        // failure.
                        if (packAnalog != null && packAnalog.packs[0] != null)
                        {
                            //三星电池电压可能会变高，导致总压验证失误
                            var totalPack = 0.0;
                            // Sums the raw cell voltages so the sum can be checked against the
                            // pack total reported in the same frame.
                            foreach (var v in packAnalog.packs[0].SingleBatteryVoltages)
                            {
                                totalPack += v;
                            }
                            // Accepts the frame only when the cell sum lies within 80% to 120% of
                            // PackAllVoltage, both in the same raw unit. With PackAllVoltage 52000
                            // the window is 41600 to 62400; 16 cells of 3300 sum to 52800 and
                            // pass.
                            if (totalPack < (packAnalog.packs[0].PackAllVoltage * 0.8) || totalPack > (packAnalog.packs[0].PackAllVoltage * 1.2))
                            {
                                // Logging is opt-in through SysConfig.Log; the failure counting
                                // below happens either way.
                                if(SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                // Failure marks the run as Fail and increments errIndex, and
                                // returns without setting Analysed, so nothing is copied from this
                                // frame.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                // errIndex is only incremented here; this method never resets it.
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                return;
                            }

                            // SelectPack is 1-based, so SelectPack 1 writes slot 0. The raw total
                            // is divided by 1000, so 52000 becomes 52.0.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[0].PackAllVoltage / 1000.0;
                            // Raw current is divided by 100: 1250 gives 12.5 and -1250 gives
                            // -12.5. The sign later decides the charge and discharge flags in the
                            // 0x44 branch.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packAnalog.packs[0].PackCurrent / 100.0;
                            // SOH, SOC, cycle count and both capacities are copied unscaled.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[0].PackFullyCapacity;
                            // Cell list and the max/min figures are refreshed only when the frame
                            // reports at least one cell; otherwise the previous values stay.
                            if (packAnalog.packs[0].BatteryNum > 0)
                            {
                                // CheckBeginInvokeOnUI runs the lambda at once on the UI thread
                                // and otherwise queues it, so the collection may be rebuilt after
                                // this method has already returned.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // When cells already exist, their alarm and balance marks from
                                    // the last 0x44 are saved by position first, so rebuilding the
                                    // list with fresh voltages does not wipe them.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        // Snapshots are taken in list order, so index i still
                                        // refers to cell i+1 after the clear.
                                        var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        var balanceds = new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            alarms.Add(item.Alarm);
                                            balanceds.Add(item.IsBalanced);
                                        }
                                        // Rebuilds rather than updating in place, so a change in
                                        // cell count is picked up. If the count grows, for example
                                        // from 16 to 20, cells 17 to 20 get AlarmEnum.None and not
                                        // balanced.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            // Cell numbers shown are 1-based (i + 1), and voltages
                                            // are passed as the raw values from the frame.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i], i < alarms.Count ? alarms[i] : PACKData.AlarmEnum.None, i < balanceds.Count ? balanceds[i] : false));
                                        }
                                    }
                                    else
                                    {
                                        // First fill for this pack, with no earlier marks to keep,
                                        // so the constructor without alarm or balance arguments is
                                        // used.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            // Reads SingleBatteryVoltages[i] for i below
                                            // BatteryNum, so the voltage array must hold at least
                                            // BatteryNum entries.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });

                                // Max and Min cover the whole SingleBatteryVoltages array and are
                                // computed on the calling thread, independently of the queued list
                                // rebuild.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Min();
                                // IndexOf returns the first match, plus one for 1-based numbering:
                                // for voltages 3301, 3310, 3310 the maximum 3310 gives index 2.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                // Spread in raw units; with max 3310 and min 3290 the difference
                                // is 20.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            //更新单体温度
                            if (packAnalog.packs[0].TemperatureNum > 0)
                            {
                                // Temperatures are rebuilt on the UI thread, with the same
                                // keep-marks-then-rebuild pattern as the cell list.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    //4.2N 更换为 MCU上次的警告状态
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        // Saves each probe's previous alarm by position so the
                                        // next 0x44 result survives the rebuild.
                                        var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            alarms.Add(item.Alarm);
                                        }
                                        // After the clear, entries are re-added in frame order;
                                        // any probe beyond the saved count gets AlarmEnum.None.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            // Every entry except the last two is a numbered cell
                                            // probe, the second to last is labelled with
                                            // MOSTemperatureHeader and the last with
                                            // ENVTemperatureHeader. With TemperatureNum 6, indexes
                                            // 0 to 3 become probes 1 to 4, index 4 MOS and index 5
                                            // ENV; with TemperatureNum 1 the only entry is ENV.
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                // Conversion subtracts 2730 from the raw word and
                                                // scales by 0.1, rounded to one decimal: raw 2981
                                                // gives 25.1 and raw 2630 gives -10.0.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round(((double)packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.None));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                // Same conversion as the numbered probes; only the
                                                // label differs.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.None));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                // The last reading always takes the ENV label,
                                                // whatever the total count.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.None));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // First fill for this pack: the same three-way labelling
                                        // without carried-over alarms.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                // Labels come from the localised TemperatureHeader
                                                // string with the 1-based probe number appended.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round(((double)packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                        }
                                    }
                                });
                            }
                            // Points CurrentMonitoringData at the selected slot. This runs before
                            // the queued UI rebuilds may have finished, so views bound to it can
                            // see the collections change shortly after.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            // Success handshake, reached only after the total-voltage check
                            // passed.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            return;
                        }
                        else
                        {
                            // Reached when the decoder produced no first pack; the logged text
                            // calls this a length error.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            // Same failure marking as the voltage check: Fail status and one more
                            // errIndex, without setting Analysed.
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            return;
                        }
                    }
                    // Reached only when Bytes is null.
                    break;
                // Alarm and status reply for the selected pack. It annotates the lists built by
                // 0x42 and also records a history row when parallel monitoring is on.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        // Every failure inside this block, such as an index past the end of a list
                        // or a null nested part, is caught below and counted as a failed frame.
                        try
                        {
                            // Decoded like 0x42 but without the IsTN argument; again only packs[0]
                            // is used.
                            var packInfo = new PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen, true);
                            // A missing first pack is treated like a decode error: log if enabled,
                            // mark Fail, count, return.
                            if (packInfo == null || packInfo.packs[0] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                return;
                            }

                            // Stores the pack voltage alarm value without further decoding.
                            BMSInstance.VAlarm = packInfo.packs[0].PACKAllVoltage;

                            //均衡状态 - 新增20S均衡状态解析
                            if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count <= 16)
                            {
                                // The number of cells from the last 0x42 picks the balance format:
                                // for 16 cells or fewer, the two equalisation bytes go to
                                // BalancedStatus2Array in the order 1 then 2. Before any 0x42,
                                // Count is 0 and this branch is taken.
                                var packBalanceStates = BalancedStatus2Array(new byte[] { packInfo.packs[0].EqualisationStates1, packInfo.packs[0].EqualisationStates2 });
                                //警告
                                if (packInfo.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packInfo.packs[0].SingleBatteryAlarms.Length)
                                {
                                    // Marks are applied only when the alarm array length equals
                                    // the current cell count, for example 16 and 16; on a mismatch
                                    // the previous marks stay unchanged. packBalanceStates must be
                                    // at least as long as the alarm array.
                                    for (int i = 0; i < packInfo.packs[0].SingleBatteryAlarms.Length; i++)
                                    {
                                        // Alarm and balance state are written by position, so
                                        // entry i of the alarm array belongs to cell i+1.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packInfo.packs[0].SingleBatteryAlarms[i];
                                        // Setting these on existing items, rather than rebuilding,
                                        // keeps this branch off the UI dispatcher.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = packBalanceStates[i];
                                    }
                                }
                            }
                            else
                            {
                                // For more than 16 cells, balance flags come from
                                // BalanceStatus_20S instead of the two bytes.
                                var packBalanceStates = packInfo.packs[0].BalanceStatus_20S.ToArray();
                                //警告
                                if (packInfo.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packInfo.packs[0].SingleBatteryAlarms.Length)
                                {
                                    // Same length rule as the 16-cell path: marks are written only
                                    // when the counts agree.
                                    for (int i = 0; i < packInfo.packs[0].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packInfo.packs[0].SingleBatteryAlarms[i];
                                        // Each element is read with .Value; an element without a
                                        // value throws, and the catch below treats the whole frame
                                        // as failed.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = packBalanceStates[i].Value;
                                    }
                                }
                            }
                            //温度警告
                            if (packInfo.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packInfo.packs[0].TemperatureAlarms.Length) 
                            {
                                // Temperature alarms are applied only when their count equals the
                                // Temperatures list, which includes the MOS and ENV entries added
                                // by 0x42.
                                for (int i = 0; i < packInfo.packs[0].TemperatureAlarms.Length; i++) 
                                {
                                    // Position i in the alarm array maps to the i-th entry built
                                    // by 0x42.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = packInfo.packs[0].TemperatureAlarms[i];
                                }
                            }
                            //状态
                            BMSInstance.PackStates.FullyCharge = ((packInfo.packs[0].ProtectStates2 & 0x80) == 0x80) ? true : false;
                            // FullyCharge above comes from bit 0x80 of ProtectStates2.
                            // InstructionsStates bits used: 0x01 Limit, 0x02 charge MOS, 0x04
                            // discharge MOS, 0x20 ACin, 0x80 Heater. A value of 0x06 sets both MOS
                            // flags on and the other three off.
                            BMSInstance.PackStates.UpdateChargeMOSState(((packInfo.packs[0].InstructionsStates & 0x02) == 0x02) ? true : false);
                            // Bit 0x04 of the same byte drives the discharge MOS state.
                            BMSInstance.PackStates.UpdateDisChargeMOSState(((packInfo.packs[0].InstructionsStates & 0x04) == 0x04) ? true : false);
                            // Heater and ACin are assigned directly, while the MOS states go
                            // through update methods on PackStates.
                            BMSInstance.PackStates.Heater = ((packInfo.packs[0].InstructionsStates & 0x80) == 0x80) ? true : false;
                            BMSInstance.PackStates.ACin = ((packInfo.packs[0].InstructionsStates & 0x20) == 0x20) ? true : false;
                            BMSInstance.PackStates.Limit = ((packInfo.packs[0].InstructionsStates & 0x01) == 0x01) ? true : false;
                            //state - 当前状态自己来判断
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            // The charge and discharge flags come from the sign of the current
                            // stored by the last 0x42, not from this frame; a current of exactly 0
                            // leaves both false.
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                            //控制状态    
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packInfo.packs[0].ControlStates & 0x20) == 0x20) ? true : false);
                            // In ControlStates, bits 0x20 and 0x10 are inverted (set means
                            // disabled for LED alarm and limit) while 0x01 is direct for the beep.
                            // ControlStates 0x21 therefore gives LED alarm false, limit true and
                            // beep true.
                            BMSInstance.PackStates.UpdateLimitEnable(!((packInfo.packs[0].ControlStates & 0x10) == 0x10) ? true : false);
                            // Beep enable is the only control flag here read with positive logic.
                            BMSInstance.PackStates.UpdateBeepAlarmEnable(((packInfo.packs[0].ControlStates & 0x01) == 0x01) ? true : false);
                            //保护 异常 报警
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packInfo.packs[0].ErrStates);
                            // State texts are kept per pack, indexed SelectPack - 1. The same
                            // three helpers format the history records of 0xa1, but there the
                            // protection text takes the MOS byte of the record where this branch
                            // passes InstructionsStates.
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packInfo.packs[0].ProtectStates1, packInfo.packs[0].ProtectStates2, packInfo.packs[0].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packInfo.packs[0].AlarmStates1, packInfo.packs[0].AlarmStates2);
                            // The Current* properties mirror the selected pack's texts so that
                            // views bind to a single value.
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                            //均衡 灭火
                            //20S新增
                            if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 16)
                            {
                                //灭火
                                BMSInstance.PackStates.ShowFireEx = true;
                                // Packs with more than 16 cells show three extra controls. Fire
                                // extinguishing is enabled when ControlStates bit 0x40 is clear
                                // (inverted logic).
                                BMSInstance.PackStates.UpdateFireExEnable(!((packInfo.packs[0].ControlStates & 0x40) == 0x40) ? true : false);
                                //压差均衡
                                BMSInstance.PackStates.ShowVolDiffCHG = true;
                                // Voltage-difference balancing is on when EqualisationStates1 bit
                                // 0x02 is set; on these packs that byte is read as switches
                                // because balance flags come from BalanceStatus_20S.
                                BMSInstance.PackStates.UpdateVolDiffCHGEnable(((packInfo.packs[0].EqualisationStates1 & 0x02) == 0x02) ? true : false);
                                //通讯均衡
                                BMSInstance.PackStates.ShowCommCHG = true;
                                // Communication balancing follows EqualisationStates1 bit 0x01.
                                // For 16 cells or fewer the else branch only hides the three
                                // controls and leaves their enable states untouched.
                                BMSInstance.PackStates.UpdateCommCHGEnable(((packInfo.packs[0].EqualisationStates1 & 0x01) == 0x01) ? true : false);
                            }
                            else
                            {
                                //灭火
                                BMSInstance.PackStates.ShowFireEx = false;
                                //压差均衡
                                BMSInstance.PackStates.ShowVolDiffCHG = false;
                                //通讯均衡
                                BMSInstance.PackStates.ShowCommCHG = false;
                            }              
                            //DM 参数
                            BMSInstance.DMParameter.GPSSignal = packInfo.packs[0].DMPara.HasGps_bit0 ? ResourceManager.Current.GetStringResourceByKey("DM_Valid") : ResourceManager.Current.GetStringResourceByKey("DM_None");
                            // GPSSignal above and SIMCard here show DM_Valid when their flag is
                            // set, otherwise DM_None. All texts are looked up by key through
                            // ResourceManager, so they follow the current language.
                            BMSInstance.DMParameter.SIMCard = packInfo.packs[0].DMPara.HasSim_bit1 ? ResourceManager.Current.GetStringResourceByKey("DM_Valid") : ResourceManager.Current.GetStringResourceByKey("DM_None");
                            BMSInstance.DMParameter.NetworkReg = packInfo.packs[0].DMPara.IsNetActived_bit2 ? ResourceManager.Current.GetStringResourceByKey("DM_Successful") : ResourceManager.Current.GetStringResourceByKey("DM_None");
                            BMSInstance.DMParameter.TCP = packInfo.packs[0].DMPara.IsTCPconnected_bit3 ? ResourceManager.Current.GetStringResourceByKey("DM_Successful") : ResourceManager.Current.GetStringResourceByKey("DM_None");
                            BMSInstance.DMParameter.ServerTimeOut = packInfo.packs[0].DMPara.IsResponseTimeOut_bit4 ? ResourceManager.Current.GetStringResourceByKey("DM_Yes") : ResourceManager.Current.GetStringResourceByKey("DM_None");
                            // The network text comes from NetFlag_bit6 only when the SIM flag is
                            // set; without a SIM it shows DM_None.
                            BMSInstance.DMParameter.NetWork = packInfo.packs[0].DMPara.HasSim_bit1 ? packInfo.packs[0].DMPara.NetFlag_bit6 : ResourceManager.Current.GetStringResourceByKey("DM_None");
                            BMSInstance.DMParameter.ModuleStatus = packInfo.packs[0].DMPara.IsModelRestart_bit7 ? ResourceManager.Current.GetStringResourceByKey("DM_Restarting") : ResourceManager.Current.GetStringResourceByKey("DM_Normal");
                            // Signal is kept as a number in DMPara and stored here as text; the
                            // PASS/NG check below compares the numeric value.
                            BMSInstance.DMParameter.Signal = packInfo.packs[0].DMPara.Signal.ToString();
                            // TypeStr uses fixed English words rather than a resource key, chosen
                            // by GPS_Status2 bit 0x04.
                            BMSInstance.DMParameter.TypeStr = ((packInfo.packs[0].DMPara.GPS_Status2 & 0x04) == 0x04) ? "Debug" : "Normal";
                            // GPS_Status1 bits 0x01, 0x02 and 0x04 drive GPS status, SIM status
                            // and module switch, each shown as DM_Yes or DM_No.
                            BMSInstance.DMParameter.GPSStatus = ((packInfo.packs[0].DMPara.GPS_Status1 & 0x01) == 0x01) ? ResourceManager.Current.GetStringResourceByKey("DM_Yes") : ResourceManager.Current.GetStringResourceByKey("DM_No");
                            BMSInstance.DMParameter.SIMStatus = ((packInfo.packs[0].DMPara.GPS_Status1 & 0x02) == 0x02) ? ResourceManager.Current.GetStringResourceByKey("DM_Yes") : ResourceManager.Current.GetStringResourceByKey("DM_No");
                            BMSInstance.DMParameter.ModuleSwitch = ((packInfo.packs[0].DMPara.GPS_Status1 & 0x04) == 0x04) ? ResourceManager.Current.GetStringResourceByKey("DM_Yes") : ResourceManager.Current.GetStringResourceByKey("DM_No");
                            // The failure bit 0x02 is tested before the success bit 0x01, so
                            // GPS_Status2 0x03 shows DM_Fail; with neither bit set it shows
                            // DM_None.
                            if ((packInfo.packs[0].DMPara.GPS_Status2 & 0x02) == 0x02)
                                BMSInstance.DMParameter.ModuleUpgrade = ResourceManager.Current.GetStringResourceByKey("DM_Fail");
                            else if ((packInfo.packs[0].DMPara.GPS_Status2 & 0x01) == 0x01)
                                BMSInstance.DMParameter.ModuleUpgrade = ResourceManager.Current.GetStringResourceByKey("DM_Successful");
                            else
                                BMSInstance.DMParameter.ModuleUpgrade = ResourceManager.Current.GetStringResourceByKey("DM_None");
                            // Signal 18 with a PASSCondition of 15 gives PASS; equality also
                            // passes.
                            BMSInstance.DMParameter.Result = packInfo.packs[0].DMPara.Signal >= BMSInstance.DMParameter.PASSCondition ? "PASS" : "NG";
                            // With parallel monitoring on, each accepted frame may become a
                            // history row shown in SinglePackDatas and optionally stored in the
                            // database.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // Records when not polling, when polling and the address differs
                                // from the last recorded one in the pack field, or when polling
                                // with only one pack. Polling packs 1 and 2: a reply from 1 is
                                // recorded and stored, a repeat from 1 is skipped, then 2 is
                                // recorded.
                                if (!BMSInstance.IsPolling || ((BMSInstance.Adr != pack) && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                {
                                    // Stored before the row is built, so a later reply from the
                                    // same address is skipped while polling several packs.
                                    pack = BMSInstance.Adr;
                                    var task = SimpleIoc.Default.GetInstance<TaskManager>();
                                    // The GenColumn message is sent once, guarded by the
                                    // GenedColumn flag on TaskManager, before the first row is
                                    // added.
                                    if (!task.GenedColumn)
                                    {
                                        Messenger.Default.Send(new Object(), "GenColumn");
                                        task.GenedColumn = true;
                                    }

                                    // The row copies values already stored in the selected
                                    // MonitoringData slot and the state texts set above, so it
                                    // reflects this frame combined with the last 0x42.
                                    var data = new SinglePackData();
                                    data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                    // The row number is the list count plus one, taken before the
                                    // queued UI add.
                                    data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                    data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                    data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                    // DateTime.Now.ToString() uses the current culture's format,
                                    // so the stored text differs between locales.
                                    data.DataTime = DateTime.Now.ToString();
                                    data.PackNo = BMSInstance.SelectPack;
                                    data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                    data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                    data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                    data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                    data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                    // Cell voltages are taken from SingleBatteries, which the 0x42
                                    // branch may still be rebuilding on the UI thread.
                                    foreach (var singleBMS in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                    {
                                        data.SingleBMSVoltages.Add(singleBMS.Voltage);
                                    }
                                    // Temperatures are copied in list order, the MOS and ENV
                                    // entries last.
                                    foreach (var temp in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                    {
                                        data.Temperatures.Add(temp.Temperature);
                                    }
                                    // The database table is created lazily on the first stored row
                                    // and reused through the CreatedTable flag.
                                    if (BMSInstance.Write2DBEnable)
                                    {
                                        // Column counts come from the first stored row; later rows
                                        // with other cell or probe counts still go through
                                        // InsertData against that table.
                                        if (!task.CreatedTable)
                                        {
                                            // Table name is the local time formatted as a 14-digit
                                            // yyyyMMddHHmmss string.
                                            task.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                            // Created with one column group per cell voltage and
                                            // per temperature of this first row.
                                            task.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                            task.CreatedTable = true;
                                        }

                                        // Inserted on this thread before the row appears in the UI
                                        // list.
                                        task.InsertData(data);
                                    }
                                    // Adding to SinglePackDatas and sending ScrollLast happen
                                    // together on the UI thread, so the scroll sees the new row.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.SinglePackDatas.Add(data);
                                    Messenger.Default.Send(new object(), "ScrollLast");
                                });
                                }
                            }
                            // Success handshake for 0x44; it also runs when parallel monitoring is
                            // off or the row was skipped.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        catch (Exception ex)
                        {
                            // Logs the full exception text when logging is on, then counts the
                            // frame as failed like the checks above.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析44命令失败,丢弃，"+ex.ToString());
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                        // Returns whether the frame succeeded or failed.
                        return;
                    }
                    // Reached only when Bytes is null.
                    break;
                // Software version reply.
                case 0xc1:
                    // Accepted only with exactly 20 bytes; any other length breaks without setting
                    // Analysed.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Decoded as ASCII with NUL padding and every space removed, so a field
                        // reading "AB 12" plus NULs becomes "AB12".
                        var softwarewWersion = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\x00", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = softwarewWersion;
                        return;
                    }
                    break;
                // BMS and pack information reply.
                case 0xc2:
                    // Requires exactly 40 bytes; other lengths break without setting Analysed.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The loop bound is half of InfoLen. With InfoLen 80, len is 40:
                        // characters 0 to 19 build bmsInfo and 20 to 39 build packInfoStr.
                        var len = _rpack.InfoLen / 2;
                        var bmsInfoByte = new byte[20];
                        var packInfo = false;
                        // The length len - 20 must not be negative, so InfoLen must be at least 40
                        // or this allocation throws.
                        var packInfoByte = new byte[len - 20];
                        var bmsInfo = string.Empty;
                        var packInfoStr = string.Empty;
                        // Each step decodes the whole buffer and takes one character by index, so
                        // len must not exceed the 40 decoded characters.
                        for (int i = 0; i < len; i++)
                        {
                            // The first 20 characters always belong to the BMS text; anything
                            // after belongs to the pack text.
                            if (i <= 19)
                            {
                                // The ASCII decoder produces one character per byte, so character
                                // i is byte i.
                                var str = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                bmsInfo += str;
                            }
                            else
                            {
                                packInfo = true;
                                if (i - 20 < (len - 20))
                                {
                                    var str = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packInfoStr += str;
                                }
                            }
                        }
                        bmsInfo = bmsInfo.Replace("\x00", "").Replace(" ", "");
                        // The flag is set only when len exceeds 20, so PACKInfo keeps its old
                        // value when InfoLen is exactly 40, while BMSInfo is always replaced.
                        if (packInfo)
                        {
                            packInfoStr = packInfoStr.Replace("\x00", "").Replace(" ", "");
                            BMSInstance.PACKInfo = packInfoStr;
                        }

                        // NULs and spaces were stripped above, the same cleanup as 0xc1.
                        BMSInstance.BMSInfo = bmsInfo;
                        return;
                    }
                    break;
                // One stored history record from the board. Each reply adds one row to BoardData;
                // an empty or null payload ends the download.
                case 0xa1:
                    // A null payload goes to the else branch below, which ends the download just
                    // like an empty one.
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty payload marks the end of the records: reading stops and normal
                        // polling resumes.
                        if (_rpack.Bytes.Length == 0)
                        {
                            // The same TaskManager instance is fetched through the non-generic
                            // GetInstance overload.
                            var prc = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            // ContinuePolling(true) is the common exit of every path that ends the
                            // record download.
                            prc.ContinuePolling(true);
                            return;
                        }
                        // Any parse error, including a record shorter than its declared counts, is
                        // caught below and ends the download instead of adding a row.
                        try
                        {
                            var recData = _rpack.Bytes;
                            var data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            var ii = 0;
                            string tiem = string.Empty;
                            // Layout: six bytes of time, a cell count n with n big-endian words, a
                            // probe count m with m words, four words (current, total voltage,
                            // remaining and full capacity) and six state bytes, 22 + 2n + 2m bytes
                            // in all. The first byte gets 2000 added, and fields are not
                            // zero-padded, unlike 0xb1.
                            tiem += (recData[ii++] + 2000);
                            tiem += "-";
                            tiem += recData[ii++];
                            tiem += "-";
                            tiem += recData[ii++];
                            tiem += " ";
                            tiem += recData[ii++];
                            tiem += ":";
                            tiem += recData[ii++];
                            tiem += ":";
                            tiem += recData[ii++];
                            data.DataTime = tiem;
                            // Row number follows BoardData's count at parse time; the add itself
                            // is queued to the UI thread.
                            data.Index = BMSInstance.BoardData.Count() + 1;

                            //单体采样数
                            {
                                // C# evaluates operands left to right, so in each word the first
                                // ii++ reads the high byte: 0x0C then 0xE4 gives 3300.
                                int singlenum = recData[ii++];
                                for (int i = 0; i < singlenum; i++)
                                {
                                    // Cell voltages stay raw; SingleMaxVoltage and
                                    // SingleMinVoltage below are taken from these values.
                                    var t = (UInt16)((recData[ii++] << 8) + recData[ii++]);
                                    data.SingleBMSVoltages.Add(t);
                                }
                            }

                            //温度数
                            {
                                // The probe count is read right after the last cell word, so a
                                // wrong cell count shifts every later field.
                                int tmpnum = recData[ii++];
                                for (int i = 0; i < tmpnum; i++)
                                {
                                    // The UInt16 minus 2730 is computed as an int, so readings
                                    // below 2730 turn negative: raw 2981 gives 25.1 and raw 2630
                                    // gives -10.0.
                                    double tmp = ((UInt16)((recData[ii++] << 8) + recData[ii++]) - 2730) / 10.0;
                                    data.Temperatures.Add(tmp);
                                }
                            }

                            //电池电流
                            data.Current = (short)((recData[ii++] << 8) + recData[ii++]) / 100.0;
                            //电池总电压
                            data.TotalVoltage = (UInt16)((recData[ii++] << 8) + recData[ii++]) / 1000.0;
                            //电池剩余容量
                            data.RemainingCapacity = (UInt16)((recData[ii++] << 8) + recData[ii++]) * 10;
                            //电池总容量
                            data.FullCapacity = (UInt16)((recData[ii++] << 8) + recData[ii++]) * 10;
                            //电池SOC
                            var soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100, 0);
                            // Above, current is read as a signed short divided by 100 (0xFF, 0x06
                            // is -250, giving -2.5), total voltage as an unsigned word divided by
                            // 1000, and both capacities as unsigned words times 10. The SOC is
                            // clamped to 0 to 100.
                            if (soc > 100.0)
                                soc = 100.0;
                            if (soc < 0.0)
                                soc = 0.0;
                            data.SOC = soc;
                            //故障等0，0，0，0，0
                            var pack_state1 = recData[ii++];
                            // Six state bytes follow in the order: protect 1, protect 2, fault,
                            // alarm 1, alarm 2, MOS. The same helpers as the live 0x44 branch turn
                            // them into text.
                            var pack_state2 = recData[ii++];
                            var err_state = recData[ii++];
                            var Alarm_state1 = recData[ii++];
                            var Alarm_state2 = recData[ii++];
                            var MOS_State = recData[ii++];

                            // Max and Min throw on an empty list, so a record with a cell count of
                            // 0 reaches the catch and ends the download.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                            // The fault text comes from the single fault byte; the protection text
                            // combines both protect bytes with the MOS byte.
                            data.ErrMsg = GetFaultStr(err_state);
                            data.ProtectMsg = GetProtectStr(pack_state1, pack_state2, MOS_State);
                            data.WarnningMsg = GetAlarmStr(Alarm_state1, Alarm_state2);
                            // This branch never sets isGenedSaveRecordsCloumn, so the message is
                            // sent for every record until something else sets the flag.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                // The DynamicBMSTEM payload carries this record's cell and probe
                                // counts for the receivers that build the board record columns.
                                Messenger.Default.Send(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                        
                        // Adding the row and sending ScrollLast1 are queued together on the UI
                        // thread so the scroll sees the new row.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            BMSInstance.BoardData.Add(data);                            
                            Messenger.Default.Send(new object(), "ScrollLast1");
                        });
                        }
                        catch (Exception)
                        {
                            // A malformed record ends the download the same way as an empty
                            // payload.
                            var prc = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            prc.ContinuePolling(true);
                        }
                    }                   
                    else
                    {
                        // A null payload also ends the download and resumes polling, but does not
                        // set Analysed, unlike the other paths of 0xa1.
                        var prc = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        prc.ContinuePolling(true);
                        return;
                    }
                    // Reached after a successful record; polling for the next record is left to
                    // the caller.
                    break;
                // BMS clock reply, formatted for display.
                case 0xb1:
                    // Indexes 0 to 5 are read directly, so at least six bytes are required.
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        var tem = string.Empty;
                        // The first byte plus 2000 is the leading field; the other five are
                        // zero-padded to two digits, so 5 becomes "05".
                        tem += (recData[0] + 2000);
                        tem += "-";
                        // "D2" pads single digits; values of 100 or more print in full.
                        tem += (recData[1]).ToString("D2");
                        tem += "-";
                        tem += (recData[2]).ToString("D2");
                        tem += " ";
                        tem += (recData[3]).ToString("D2");
                        tem += ":";
                        tem += (recData[4]).ToString("D2");
                        tem += ":";
                        tem += (recData[5]).ToString("D2");
                        // Stored as text only; no date parsing is done.
                        BMSInstance.BMSTime = tem;
                        // Shows the success banner for one second on a pool thread; Thread.Sleep
                        // holds that thread for the whole second.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                        // Returns, unlike most configuration branches, which break; both end the
                        // method.
                        return;
                    }
                    // Reached only when Bytes is null.
                    break;
                // Write acknowledgement for step 1 of the 15-step parameter sequence. Write and
                // read replies are paired by step: d0/d1 1, d2/d3 2, d6/d7 3, d4/d5 4, d8/d9 5,
                // da/db 6, e2/e3 7, ae/af 8, dc/dd 9, de/df 10, e4/e5 11, b5/b6 12, a8/a0 13,
                // e0/e1 14, and e6/e7 closing.
                case 0xd0:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A non-zero num hides the executing indicator and shows the error banner
                        // for two seconds, but ReadStatu still advances.
                        if (_rpack.num != 0)
                        {
                            // The banner runs on a pool thread so this method returns at once.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // ReadStatu is the localised Writing text plus the step counter.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";

                        // This break leaves the switch just like the outer one.
                        break;
                    }
                    break;
                // Read reply for step 1, filling FormCfg1[0]. It needs at least 8 bytes: an enable
                // byte, three big-endian words and a delay byte.
                case 0xd1:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The error banner is raised, but the values below are still decoded and
                        // stored.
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
                        // The reading counter shares the step numbers of the writing sequence.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Any non-zero first byte counts as enabled.
                        BMSInstance.FormCfg1[0].IsEnable = recData[ii++] == 0 ? false : true;
                        // Each word is divided by 1000 and rounded to two decimals: 0x0E, 0x10 is
                        // 3600 and gives "3.6". ToString uses the current culture's decimal
                        // separator.
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        // Warning, protect and recovery values are stored as text through setter
                        // methods.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(v1 / 1000.0, 2).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(v2 / 1000.0, 2).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(v3 / 1000.0, 2).ToString());
                        // The delay byte is scaled by 100, so 10 becomes "1000".
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((recData[ii++] * 100).ToString());
                        break;
                    }
                    break;
                // Write acknowledgement for step 2.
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
                        // Only the counter text differs from the step 1 acknowledgement.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                        break;
                    }
                    break;
                // Read reply for step 2, with the same 8-byte layout and scaling as 0xd1, written
                // into FormCfg1[1].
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // The slot index is the only difference from 0xd1; the byte offsets are
                        // the same.
                        BMSInstance.FormCfg1[1].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(v1 / 1000.0, 2).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(v2 / 1000.0, 2).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(v3 / 1000.0, 2).ToString());
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((recData[ii++] * 100).ToString());
                        break;
                    }
                    break;
                // Write acknowledgement; its counter reads step 4, while 0xd6 reports step 3.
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
                        // The counter text is the only effect besides the error banner and
                        // handshake.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                        break;
                    }
                    break;
                // Read reply for step 4, written into FormCfg1[2] with the 0xd1 layout.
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Same enable byte, three divided-by-1000 words and delay byte times 100
                        // as the other FormCfg1 reads.
                        BMSInstance.FormCfg1[2].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(v1 / 1000.0, 2).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(v2 / 1000.0, 2).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(v3 / 1000.0, 2).ToString());
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((recData[ii++] * 100).ToString());
                        break;
                    }
                    break;
                // Write acknowledgement for step 3.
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
                        // Reported as step 3 although its command code sorts after 0xd4.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                        break;
                    }
                    break;
                // Read reply for step 3, written into FormCfg1[3] with the 0xd1 layout.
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // The fourth FormCfg1 slot; together with 0xd1, 0xd3 and 0xd5 this fills
                        // indexes 0 to 3.
                        BMSInstance.FormCfg1[3].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(v1 / 1000.0, 2).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(v2 / 1000.0, 2).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(v3 / 1000.0, 2).ToString());
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((recData[ii++] * 100).ToString());
                        break;
                    }
                    break;
                // Write acknowledgement for step 5.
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
                        // Counter text only; no payload bytes are read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                        break;
                    }
                    break;
                // Read reply for step 5, filling BmsCfgs[0]: an enable byte, two unsigned words
                // and a delay byte (at least 6 bytes).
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Non-zero means enabled, as in the FormCfg reads.
                        BMSInstance.BmsCfgs[0].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        // Unlike the FormCfg reads, the words go to SetValue unscaled.
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(v1);
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(v2);
                        // Delay byte times 100: 5 becomes 500.
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(recData[ii++] * 100);
                        break;
                    }
                    break;
                // Write acknowledgement for step 6.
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
                        // Only ReadStatu changes besides the handshake and the optional error
                        // banner.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                        break;
                    }
                    break;
                // Read reply for step 6, filling BmsCfgs[2] with an enable byte, two signed words
                // and a delay byte.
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // BmsCfgs[2] is also filled by 0xe3 and 0xe5, in Configs 3 to 5.
                        BMSInstance.BmsCfgs[2].IsEnable = recData[ii++] == 0 ? false : true;
                        // Read as a signed short, so 0xFF, 0x38 is -200.
                        Int16 v1 = (short)((recData[ii++] << 8) + recData[ii++]);
                        // Only the magnitude is stored, so -200 is shown as 200.
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(v1));
                        Int16 v2 = (short)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(v2));
                        // Delay byte times 100, as in 0xd9.
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(recData[ii++] * 100);
                        break;
                    }
                    break;
                // Write acknowledgement for step 9.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                        break;
                    }
                    break;
                // Read reply for step 9, covering two temperature slots: FormCfg2[0] from the
                // first three words and FormCfg2[2] from the next three (13 bytes in all).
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // One enable byte serves both slots; FormCfg2[2] copies it below.
                        BMSInstance.FormCfg2[0].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        // Temperature words are divided by 10, rounded to two decimals, then
                        // reduced by 273: raw 3230 gives 50.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273.0).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273.0).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273.0).ToString());
                        // FormCfg2[2] has no enable byte of its own in the frame and follows
                        // FormCfg2[0].
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        // The second triple starts at offset 7, right after the first three words.
                        UInt16 v4 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(v4 / 10.0, 2) - 273.0).ToString());
                        UInt16 v5 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(v5 / 10.0, 2) - 273.0).ToString());
                        UInt16 v6 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(v6 / 10.0, 2) - 273.0).ToString());
                        break;
                    }
                    break;
                // Write acknowledgement for step 10.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                        break;
                    }
                    break;
                // Read reply for step 10, with the same two-slot layout as 0xdd, filling
                // FormCfg2[1] and FormCfg2[3].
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // The single enable byte applies to FormCfg2[1] and is copied to
                        // FormCfg2[3] below.
                        BMSInstance.FormCfg2[1].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273.0).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273.0).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273.0).ToString());
                        // FormCfg2[3] shares FormCfg2[1]'s enable state, as FormCfg2[2] does with
                        // FormCfg2[0].
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        UInt16 v4 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(v4 / 10.0, 2) - 273.0).ToString());
                        UInt16 v5 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(v5 / 10.0, 2) - 273.0).ToString());
                        UInt16 v6 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(v6 / 10.0, 2) - 273.0).ToString());
                        break;
                    }
                    break;
                // Write acknowledgement for step 7.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                        break;
                    }
                    break;
                // Read reply for step 7: one signed word and one byte for BmsCfgs[2], with no
                // enable byte (at least 3 bytes).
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Starts at offset 0, because there is no enable byte in this frame.
                        Int16 v1 = (short)((recData[ii++] << 8) + recData[ii++]);
                        // The magnitude is stored, as in 0xdb, so a negative raw value shows as
                        // positive.
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(v1));
                        // This byte is scaled by 25, not 100: 4 becomes 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(recData[ii++] * 25);
                        break;
                    }
                    break;
                // Write acknowledgement for step 11.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                        break;
                    }
                    break;
                // Read reply for step 11: a single byte for BmsCfgs[2].Configs[5].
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
                        var recData = _rpack.Bytes;
                        // Byte times 25, so 8 becomes 200.
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(recData[0] * 25);
                        break;
                    }
                    break;
                // Write acknowledgement for step 13.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                        break;
                    }
                    break;
                // Read reply for step 13: two unsigned words for BmsCfgs[3] Configs 2 and 3.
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // No enable byte; the first word starts at offset 0.
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        // The first word is divided by 1000 (3600 gives 3.6); the second is stored
                        // unscaled.
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(v1 / 1000.0);
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(v2);
                        break;
                    }
                    break;
                // Write acknowledgement for step 12.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                        break;
                    }
                    break;
                // Read reply for step 12: two words for BmsCfgs[3] Configs 0 and 1, with the same
                // scaling as 0xa0.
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // The first word is divided by 1000, the second below is stored raw.
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(v1 / 1000.0);
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(v2);
                        break;
                    }
                    break;
                // Write acknowledgement for step 8.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                        break;
                    }
                    break;
                // Read reply for step 8: two words and one byte for BmsCfgs[1] (at least 5 bytes).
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // The first word is divided by 1000 and the second stored raw, as in 0xa0
                        // and 0xb6.
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(v1 / 1000.0);
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(v2);
                        // The trailing byte is stored without scaling, unlike the delay bytes of
                        // the other reads.
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(recData[ii++]);
                        break;
                    }
                    break;
                // Write acknowledgement for step 14.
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
                        // Counter text only.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                        break;
                    }
                    break;
                // Read reply for step 14: one enable byte and three temperature words for
                // FormCfg2[4] (7 bytes).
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // This slot has its own enable byte and no paired slot.
                        BMSInstance.FormCfg2[4].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273.0).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273.0).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273.0).ToString());
                        break;
                    }
                    break;
                // Closing write acknowledgement: ends the sequence rather than advancing a
                // counter.
                case 0xe6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The executing indicator is cleared whether or not num reports an error,
                        // unlike the numbered steps, which clear it only on error.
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
                        // Emptying ReadStatu removes the step counter.
                        BMSInstance.ReadStatu = string.Empty;
                        break;
                    }
                    break;
                // Closing read reply: decodes the last temperature pair and ends the sequence.
                case 0xe7:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Executing is cleared unconditionally and ReadStatu emptied below, as in
                        // 0xe6.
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
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Fills FormCfg2[6] from the first triple and FormCfg2[5] from the second;
                        // the order is reversed compared with 0xdd and 0xdf.
                        BMSInstance.FormCfg2[6].IsEnable = recData[ii++] == 0 ? false : true;
                        UInt16 v1 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273.0).ToString());
                        UInt16 v2 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273.0).ToString());
                        UInt16 v3 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273.0).ToString());
                        // FormCfg2[5] takes FormCfg2[6]'s enable state, since the frame carries
                        // one enable byte.
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        UInt16 v4 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(v4 / 10.0, 2) - 273.0).ToString());
                        UInt16 v5 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(v5 / 10.0, 2) - 273.0).ToString());
                        UInt16 v6 = (ushort)((recData[ii++] << 8) + recData[ii++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(v6 / 10.0, 2) - 273.0).ToString());
                        break;
                    }
                    break;
                // Reply for SystemCfgs[5]: three unsigned words, each times 10, followed by the
                // success banner.
                case 0xa6:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Here SetValue is a property assigned directly, not the method called in
                        // the other configuration reads. 0x01, 0x2C is 300 and is stored as 3000.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = (ushort)((recData[ii++] << 8) + recData[ii++]) * 10;
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = (ushort)((recData[ii++] << 8) + recData[ii++]) * 10;
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = (ushort)((recData[ii++] << 8) + recData[ii++]) * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                        break;
                    }
                    break;
                // Reply for SystemCfgs[3]: a single unsigned word stored raw.
                case 0xed:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Needs at least two bytes; the success banner always follows, since num
                        // is not checked.
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = (ushort)(((recData[ii++] << 8) + recData[ii++]));
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                        break;
                    }
                    break;
                // Protocol setting reply, handled without any success or error banner.
                case 235:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Only a 3-byte payload is decoded, in the order CAN protocol, RS485
                        // protocol, mode.
                        if (recData.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = recData[ii++];
                            BMSInstance.ProtocolSetting.RS485Protocol = recData[ii++];
                            BMSInstance.ProtocolSetting.Mode = recData[ii++];
                        }
                        else
                        {
                            // Any other length stores -1 in all three fields, so views can tell
                            // that no valid setting was read.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;
                // Two ASCII fields of 40 and 6 bytes, handled the same way as command 251.
                case 205://205读取PACk SN SW
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        // The payload must be exactly 46 bytes; any other length shows the error
                        // banner for one second.
                        if (recData.Length == 46)
                        {
                            // Only NULs are removed here; spaces are kept, unlike 0xc1 and 252.
                            var sn1 = Encoding.ASCII.GetString(recData, 0, 40).Replace("\x00", "");
                            var sn2 = Encoding.ASCII.GetString(recData, 40, 6).Replace("\x00", "");
                            // The second field is stored only when the first is non-empty, but the
                            // success banner still shows when both are blank.
                            if (!string.IsNullOrEmpty(sn1))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = sn1;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = sn2;
                            }
                            // One-second success banner, shorter than the two-second error banner
                            // of the step acknowledgements.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                            break;
                        }
                        else
                        {
                            // Wrong length leaves the stored serial texts unchanged.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        break;
                    }
                    break;
                // Reply for SystemCfgs[10]: a word followed by a status byte.
                case 245:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        // Accepted only when there are exactly 3 bytes and the trailing status
                        // byte is 0; otherwise the error banner shows and nothing is stored.
                        if (recData.Length == 3 && recData[2] == 0x00)
                        {
                            // Big-endian: 0x01, 0xF4 gives 500.
                            var t = (ushort)((recData[0] << 8) + recData[1]);
                            BMSInstance.SystemCfgs[10].Configs[0].SetValue = t;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                            break;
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
                        break;
                    }
                    break;
                // Three words followed by a status byte.
                case 247://设置充电抬头时间	和充电中断等待时间
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        // Exactly 7 bytes with a zero status byte in the last position, otherwise
                        // error banner.
                        if (recData.Length == 7 && recData[6] == 0x00)
                        {
                            // Three big-endian words go to Configs 0, 1 and 2 of SystemCfgs[9] in
                            // frame order.
                            var t1 = (ushort)((recData[0] << 8) + recData[1]);
                            var t2 = (ushort)((recData[2] << 8) + recData[3]);
                            var t3 = (ushort)((recData[4] << 8) + recData[5]);
                            BMSInstance.SystemCfgs[9].Configs[0].SetValue = t1;
                            BMSInstance.SystemCfgs[9].Configs[1].SetValue = t2;
                            BMSInstance.SystemCfgs[9].Configs[2].SetValue = t3;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                            break;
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
                        break;
                    }
                    break;
                // Reply for SystemCfgs[11], with the same 3-byte word-plus-status layout as 245.
                case 249:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        // A non-zero status byte or a wrong length shows the error banner and
                        // stores nothing.
                        if (recData.Length == 3 && recData[2] == 0x00)
                        {
                            var t = (ushort)((recData[0] << 8) + recData[1]);
                            BMSInstance.SystemCfgs[11].Configs[0].SetValue = t;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                            break;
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
                        break;
                    }
                    break;
                // Same 40 plus 6 byte layout and rules as command 205, writing the same
                // SystemCfgs[8] entries.
                case 251:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        // Exactly 46 bytes are required, as in 205.
                        if (recData.Length == 46)
                        {
                            var sn1 = Encoding.ASCII.GetString(recData, 0, 40).Replace("\x00", "");
                            var sn2 = Encoding.ASCII.GetString(recData, 40, 6).Replace("\x00", "");
                            if (!string.IsNullOrEmpty(sn1))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = sn1;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = sn2;
                            }
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                            break;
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
                        break;
                    }
                    break;
                // Identification strings; this branch does not touch communication or Analysed.
                case 252:
                    // Accepted only when the first byte is 0x01; otherwise nothing is stored and
                    // no banner shows.
                    if (_rpack.Bytes != null && _rpack.Bytes[0] == 0x01)
                    {
                        // Fields start after the leading status byte: 10 bytes at offset 1 and 32
                        // at offset 11, so at least 43 bytes are needed. NULs and spaces are
                        // removed.
                        var sn1 = Encoding.ASCII.GetString(_rpack.Bytes, 1, 10).Replace("\x00", "").Replace(" ", "");
                        var sn2 = Encoding.ASCII.GetString(_rpack.Bytes, 11, 32).Replace("\x00", "").Replace(" ", "");
                        // Stored even when the cleaned text is empty, unlike 205 and 251.
                        BMSInstance.SystemCfgs[12].Configs[0].SetStrValue = sn1;
                        BMSInstance.SystemCfgs[12].Configs[1].SetStrValue = sn2;
                        break;
                    }
                    break;
                // Reply for SystemCfgs[13]: two unsigned words.
                case 0xff:
                    if (_rpack.Bytes != null)
                    {

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var recData = _rpack.Bytes;
                        int ii = 0;
                        // Only a 4-byte payload is decoded; any other length shows the error
                        // banner.
                        if (recData.Length == 4)
                        {
                            // Words are read big-endian and stored raw in Configs 0 and 1.
                            BMSInstance.SystemCfgs[13].Configs[0].SetValue = (ushort)(((recData[ii++] << 8) + recData[ii++]));
                            BMSInstance.SystemCfgs[13].Configs[1].SetValue = (ushort)(((recData[ii++] << 8) + recData[ii++]));
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            // One-second error banner; the stored values stay as they were.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        break;
                    }
                    break;
                // Any other command is treated as a plain acknowledgement judged by num.
                default:
                    if (_rpack.Bytes != null)
                    {
                        // A non-zero num shows the error banner but leaves communication and
                        // Analysed alone, so the reply is not marked handled.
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
                            // A zero num marks the reply handled and shows the one-second success
                            // banner.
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
