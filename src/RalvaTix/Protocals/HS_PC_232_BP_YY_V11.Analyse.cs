/*
 * Decodes each reply frame by its command byte and writes the results into the shared BMSInstance
 * model, the TaskManager held by SimpleIoc, the log and UI-bound collections. Most branches that
 * accept a frame reset TaskManager.communication to 0 and set Analysed to true. Failure paths in
 * the monitoring branches instead set BMSInstance.IsRun to Fail, add one to errIndex and skip that
 * pair. The 0x42 analog reply builds the cell and temperature lists in the MonitoringData slot
 * chosen by SelectPack, and the 0x44 alarm reply applies alarms only when its counts match those
 * lists, so 0x42 has to run first. Collection changes go through DispatcherHelper, while brief
 * success and error flags are raised on background tasks that sleep. Parameter-page replies
 * advance ReadStatu through a "(n/15)" progress text that 0xE6 and 0xE7 clear.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using RalvaTix.Protocals;

namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11 : RS232Protocal
    {

        /// <summary>
        /// Takes one decoded reply: _rpack.cmd selects the branch and _rpack.Bytes holds the
        /// payload, and most branches do nothing when Bytes is null. The method returns nothing.
        /// Its results are side effects on BMSInstance, the TaskManager, the log and bound
        /// collections, so callers see it only through those shared objects.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // The cases fall into rough groups. 0x90, 0x42 and 0x44 feed the live monitoring view,
            // and 0xA1 appends stored board records. 0xC1, 0xC2, 0xB1 and 0x62 fill version, info,
            // clock and ID values. The D0–E7, A0/A8, AE/AF and B5/B6 cases walk the fifteen-step
            // parameter sequence, and 0xA6, 0x64, 0xED and 0xEB fill system settings. Any other
            // code falls to default.
            switch (_rpack.cmd)
            {
                // The first payload byte is passed to InitPACKS. A null payload leaves
                // communication and Analysed untouched, so the frame does not count as consumed.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        //读取pack的数量
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Zeroing communication and setting Analysed tells TaskManager that a
                        // reply was consumed. Most accepted branches set this same pair, while the
                        // failure paths skip it and add to errIndex instead.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                // Parsing is left to PACKAnalog. This branch then checks the result for
                // plausibility, copies scalar readings into the slot selected by SelectPack,
                // rebuilds the cell-voltage and temperature lists on the UI thread, and finally
                // points CurrentMonitoringData at that slot.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // The second constructor argument is true only when the first PACKCOMMAND
                        // byte is 0xFF. adr and InfoLen are passed through unchanged.
                        var analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr,_rpack.InfoLen);
                        // Only the first parsed pack is used, and its values land in
                        // MonitoringData[SelectPack - 1] whatever address the reply came from.
                        // SelectPack must therefore already name the pack that was queried.
                        var packindex = 0;
                        // If any piece is missing (no packs array, an empty array or a null first
                        // pack), control goes to the else branch below. That branch logs a
                        // data-length message and records a failure without touching
                        // MonitoringData.
                        if ((analog != null) && (analog.packs != null) && (analog.packs.Length > packindex) && (analog.packs[packindex] != null))
                        {
                            BMSInstance.CurrentAdr = _rpack.adr;
                            // The cell voltages are summed as a cross-check against the pack
                            // total. The frame is kept only when the sum lies between 80% and 120%
                            // of PackAllVoltage, bounds included. For PackAllVoltage 52000, sums
                            // from 41600 to 62400 pass, while a misaligned frame whose cells sum
                            // to 30000 is rejected.
                            double total = 0;
                            foreach (var item in analog.packs[packindex].SingleBatteryVoltages)
                            {
                                total += item;
                            }
                            //解析错误
                            if ((total < analog.packs[packindex].PackAllVoltage * 0.8) || (total > analog.packs[packindex].PackAllVoltage * 1.2))
                            {
                                // SysConfig.Log is read again from ConfigManager on each
                                // rejection, so changing the setting takes effect on the next bad
                                // frame.
                                if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                // A rejected frame marks the run as failed and adds one to
                                // errIndex. It then returns before communication and Analysed are
                                // set, so the earlier monitoring values stay on screen.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                return;
                            }
                            // SelectPack is 1-based, so the slot is SelectPack - 1, and a
                            // SelectPack of 0 would index -1. The total is divided by 1000 and the
                            // current by 100, so 52000 becomes 52.0 and -1550 becomes -15.5.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[packindex].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[packindex].PackCurrent / 100.0;
                            // SOH, SOC, cycle count and both capacities are copied unscaled. By
                            // contrast, the 0xA1 board records multiply capacities by 10 and work
                            // out SOC themselves.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[packindex].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[packindex].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[packindex].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[packindex].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[packindex].PackFullyCapacity;
                            //读取单体电芯电压数量
                            if (analog.packs[packindex].BatteryNum > 0)
                            {
                                // SingleBatteries is bound to the view, so its rebuild is posted
                                // to the dispatcher. CheckBeginInvokeOnUI runs it at once on the
                                // UI thread and otherwise queues it. For this reason the
                                // statistics below read the parsed array rather than the
                                // collection.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // When the list already has entries, each Alarm and IsBalanced
                                    // value set by the 0x44 branch is saved by position before
                                    // Clear. This keeps a fresh voltage frame from wiping the last
                                    // alarm state.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        var balances = new ObservableCollection<bool>();

                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            alarms.Add(item.Alarm);
                                            balances.Add(item.IsBalanced);
                                        }
                                        // After Clear, the saved alarms and balances are the only
                                        // link to the old items. The view receives a reset and
                                        // then one add per cell.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // Cell i gets label i + 1 and reuses the saved alarm and
                                        // balance at the same position. If the pack now reports
                                        // more cells than before, the extra ones start with alarm
                                        // 0 and unbalanced. SingleBatteryVoltages must hold at
                                        // least BatteryNum values.
                                        for (int i = 0; i < analog.packs[packindex].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                                .Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, analog.packs[packindex].SingleBatteryVoltages[i], i < alarms.Count() ? alarms[i] : 0,
                                                i < balances.Count() ? balances[i] : false));
                                        }
                                    }
                                    else
                                    {
                                        // This is the first fill after the list was empty, so no
                                        // earlier alarm or balance state exists and the
                                        // two-argument constructor is used.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < analog.packs[packindex].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                                .Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, analog.packs[packindex].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });
                                // Max, min and their 1-based positions come from the raw array.
                                // Array.IndexOf returns the first match, so ties go to the
                                // lowest-numbered cell. For {3300, 3310, 3290, 3310} the max is
                                // 3310 at cell 2, the min is 3290 at cell 3, and the difference is
                                // 20.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[packindex].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[packindex].SingleBatteryVoltages.Min();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            //读取电芯温度数量
                            if (analog.packs[packindex].TemperatureNum > 0)
                            {
                                // The temperature rebuild follows the same save, clear and refill
                                // pattern on the UI thread. The last two readings are labelled MOS
                                // and ENV, and every earlier one is a numbered sensor. With
                                // TemperatureNum 6, indices 0–3 become headers 1–4, index 4 is MOS
                                // and index 5 is ENV.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // Only alarms are carried across here, because temperature
                                    // entries have no balance flag.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            alarms.Add(item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[packindex].TemperatureNum; i++)
                                        {
                                            // The three branches cover every index: below Num - 2
                                            // is a numbered sensor, Num - 2 is MOS and Num - 1 is
                                            // ENV. With TemperatureNum 1 only the ENV branch runs,
                                            // and with 2 it is MOS then ENV.
                                            if (i < analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                // A raw value converts as (raw - 2730) × 0.1,
                                                // rounded to one decimal, so 2981 becomes 25.1 and
                                                // 2700 becomes -3.0. Labels are looked up by key
                                                // through ResourceManager.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                    new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}",
                                                    Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : 0));
                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                    new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")}"
                                                    , Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : 0));
                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                    new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader")}"
                                                    , Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : 0));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Labelling and conversion match the branch above, but no
                                        // alarms are carried over because the list was empty.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[packindex].TemperatureNum; i++)
                                        {
                                            if (i < analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                    new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}",
                                                    Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                    new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")}"
                                                    , Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                    new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader")}"
                                                    , Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                        }
                                    }
                                });
                            }
                            // CurrentMonitoringData is repointed only after a frame passes the
                            // check. The handshake comes after all scalar fields are written,
                            // although the list rebuilds may still be waiting on the dispatcher.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // Reached when PACKAnalog gave no usable first pack. The frame is
                            // logged as a data-length problem and counted as a failure, and no
                            // handshake is set.
                            if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                    }
                    break;

                // The whole alarm branch sits inside try. Any exception from parsing, indexing or
                // the database insert is logged when enabled and counted in errIndex, and the
                // handshake is skipped.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // Unlike 0x42, the flag argument here is the literal false, whatever
                            // PACKCOMMAND holds.
                            var alarmsAnalog = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);
                            var packindex = 0;
                            // If the packs array itself is null, this test throws instead of
                            // returning false. Control then reaches the catch below with the same
                            // failure accounting.
                            if ((alarmsAnalog == null) || (alarmsAnalog.packs[packindex] == null))
                            {
                                if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                return;
                            }
                            // CurrentAdr is updated only after the parsed pack is known to be
                            // present.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            //读取PACK告警信息
                            BMSInstance.VAlarm = alarmsAnalog.packs[packindex].PACKAllVoltage;
                            // The two equalisation bytes are expanded into flags. The loop below
                            // indexes the result with each cell index, so it must hold at least as
                            // many flags as there are cell alarms.
                            var balanceds = BalancedStatus2Array(new byte[] { alarmsAnalog.packs[packindex].EqualisationStates1, alarmsAnalog.packs[packindex].EqualisationStates2 });
                            // Alarms and balance flags are applied only when the alarm count
                            // equals the current cell list length, which 0x42 sets. Before the
                            // first analog frame, or while a rebuild with another count is
                            // pending, this step is silently skipped.
                            if ((alarmsAnalog.packs[packindex].SingleBatteryAlarms != null) && (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarmsAnalog.packs[packindex].SingleBatteryAlarms.Length))
                            {
                                for (int i = 0; i < alarmsAnalog.packs[packindex].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarmsAnalog.packs[packindex].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balanceds[i];
                                }
                            }
                            // Temperature alarms follow the same count-match rule against the
                            // Temperatures list built by 0x42.
                            if ((alarmsAnalog.packs[packindex].TemperatureAlarms != null) && (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarmsAnalog.packs[packindex].TemperatureAlarms.Length))
                            {
                                for (int i = 0; i < alarmsAnalog.packs[packindex].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarmsAnalog.packs[packindex].TemperatureAlarms[i];
                                }
                            }
                            // ProtectStates2 bit 7 sets FullyCharge. In InstructionsStates, bits 1
                            // and 2 set the charge and discharge MOS states, bit 7 the heater, bit
                            // 5 ACin and bit 0 Limit. For example, 0x86 turns on both MOS states
                            // and the heater, and leaves ACin and Limit off.
                            BMSInstance.PackStates.FullyCharge = ((alarmsAnalog.packs[packindex].ProtectStates2 & 0x80) == 0x80);
                            BMSInstance.PackStates.UpdateChargeMOSState((alarmsAnalog.packs[packindex].InstructionsStates & 0x02) == 0x02);
                            BMSInstance.PackStates.UpdateDisChargeMOSState((alarmsAnalog.packs[packindex].InstructionsStates & 0x04) == 0x04);
                            BMSInstance.PackStates.Heater = (alarmsAnalog.packs[packindex].InstructionsStates & 0x80) == 0x80;
                            BMSInstance.PackStates.ACin = (alarmsAnalog.packs[packindex].InstructionsStates & 0x20) == 0x20;
                            BMSInstance.PackStates.Limit = (alarmsAnalog.packs[packindex].InstructionsStates & 0x1) == 0x1;
                            // Current direction comes from the SelectCurrent stored by 0x42, not
                            // from this frame. A positive value sets the charge flag and a
                            // negative one the discharge flag, while exactly 0.0 clears both.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0.0;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0.0;
                            // The LED and limit enables are inverted bits: a set bit 5 or bit 4
                            // means disabled. The beep bit 0 is taken as it is. ControlStates 0x21
                            // therefore gives LED off, limit on and beep on.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarmsAnalog.packs[packindex].ControlStates & 0x20) == 0x20));
                            BMSInstance.PackStates.UpdateLimitEnable(!((alarmsAnalog.packs[packindex].ControlStates & 0x10) == 0x10));
                            BMSInstance.PackStates.UpdateBeepAlarmEnable(((alarmsAnalog.packs[packindex].ControlStates & 0x01) == 0x01));
                            // The texts are stored per pack and then copied into the Current*
                            // properties, so anything bound to those shows the selected pack only.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarmsAnalog.packs[packindex].ErrStates);
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarmsAnalog.packs[packindex].ProtectStates1, alarmsAnalog.packs[packindex].ProtectStates2, alarmsAnalog.packs[packindex].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarmsAnalog.packs[packindex].AlarmStates1, alarmsAnalog.packs[packindex].AlarmStates2);
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                            //存储串机数据
                            if (BMSInstance.ParallerMonitoringEnable && (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)))
                            {
                                // A history record is kept only under certain conditions. Parallel
                                // monitoring must be on, and polling must be off, or the selected
                                // pack must differ from the last recorded one, or there must be a
                                // single pack. The reply's first PACKCOMMAND byte must also equal
                                // SelectPack, so a reply from another pack is not filed under the
                                // selected one.
                                if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                {
                                    // The pack field remembers the last recorded pack. While
                                    // several packs are polled, a second reply from the same pack
                                    // is not recorded until another pack has been.
                                    pack = BMSInstance.SelectPack;
                                    TaskManager task = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                                    // GenColumn is sent only the first time, guarded by
                                    // GenedColumn, before the first record is added.
                                    if (!task.GenedColumn)
                                    {
                                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "GenColumn");
                                        task.GenedColumn = true;
                                    }
                                    // The record is a snapshot of the slot as it stands now. Its
                                    // scalars come from the last accepted 0x42 frame and its
                                    // status texts from this frame.
                                    var singlePackData = new SinglePackData();
                                    singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                    // Index is the 1-based position the record will take, worked
                                    // out before the UI-thread Add below.
                                    singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                    singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                    singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                    // DateTime.Now.ToString() follows the current culture, so the
                                    // stored time format depends on the machine's settings.
                                    singlePackData.DataTime = DateTime.Now.ToString();
                                    singlePackData.PackNo = BMSInstance.SelectPack;
                                    singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                    singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                    singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                    singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                    singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                    // Voltages and temperatures are copied from the bound
                                    // collections, so they reflect the last dispatcher rebuild
                                    // that has already run.
                                    foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                    {
                                        singlePackData.SingleBMSVoltages.Add(item.Voltage);
                                    }
                                    foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                    {
                                        singlePackData.Temperatures.Add(item.Temperature);
                                    }
                                    // With database writing on, the first record creates a table
                                    // named after the current time (yyyyMMddHHmmss). The table is
                                    // sized by that record's voltage and temperature counts, and
                                    // CreatedTable then stops it being created again.
                                    if (BMSInstance.Write2DBEnable)
                                    {
                                        if (!task.CreatedTable)
                                        {
                                            task.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                            task.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                            task.CreatedTable = true;
                                        }
                                        task.InsertData(singlePackData);
                                    }
                                    // SinglePackDatas is bound to the view, so both the Add and
                                    // the ScrollLast message go through the dispatcher.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        BMSInstance.SinglePackDatas.Add(singlePackData);
                                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "ScrollLast");
                                    });
                                }
                            }
                            // The handshake is set only when the entire alarm branch completes
                            // without an exception.
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        catch (Exception ex)
                        {
                            // The exception text is added to the log line, and the frame is
                            // dropped and counted as a failure.
                            if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                    }
                    break;

                // The frame is accepted only at exactly 20 bytes; a null payload or any other
                // length leaves the handshake unset. NUL and space characters are removed from the
                // ASCII text, so "AB 12\0\0" becomes "AB12".
                case 0xC1:
                    if ((_rpack.Bytes != null) && (_rpack.Bytes.Length == 20))
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var re = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? String.Empty;
                        var result = re.Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = result;
                        BMSInstance.CurrentAdr = _rpack.adr;
                    }
                    break;

                case 0xC2:
                    // The payload must be exactly 40 bytes. num is half of InfoLen. The first 20
                    // characters build BMSInfo, and characters from 20 up to num - 1 build
                    // PACKInfo. With InfoLen 80, num is 40 and each part gets 20 characters.
                    if ((_rpack.Bytes != null) && (_rpack.Bytes.Length == 40))
                    {
                        BMSInstance.CurrentAdr = _rpack.adr;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var num = _rpack.InfoLen / 2;

                        var bms = new byte[20];
                        var loadPack = false;
                        var pack = num - 20;
                        var can = new byte[pack];
                        var hardware = string.Empty;
                        var hardware2 = string.Empty;

                        for (int i = 0; i < num; i++)
                        {
                            if (i <= 19)
                            {
                                // Each pass decodes the whole payload and takes character i, so i
                                // must stay within the payload's length.
                                var _hardware = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                hardware += _hardware;
                            }
                            else
                            {
                                loadPack = true;
                                if ((i - 20) < pack)
                                {
                                    var _hardware2 = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    hardware2 += _hardware2;
                                }
                            }
                        }
                        // NUL and space characters are removed as in 0xC1.
                        hardware = hardware.Replace("\0", "").Replace(" ", "");
                        // PACKInfo is written only when num is greater than 20; otherwise it keeps
                        // its earlier value. BMSInfo is replaced every time this branch runs.
                        if (loadPack)
                        {
                            hardware2 = hardware2.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = hardware2;
                        }
                        BMSInstance.BMSInfo = hardware;
                    }
                    break;

                // Each stored board record arrives in its own frame and is appended to BoardData.
                // An empty payload marks the end: reading stops and ContinuePolling(true) resumes
                // normal polling. A null payload or any parsing exception ends the same way.
                case 0xA1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The handshake is set before the empty check, so both the end marker and
                        // real records count as consumed.
                        if (_rpack.Bytes.Length == 0)
                        {
                            var taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            // The payload is read in order through index. It holds six time bytes,
                            // then a cell count and that many 16-bit words, then a temperature
                            // count and its words. Current, total voltage, remaining and full
                            // capacity words follow, then six status bytes.
                            var cmds = _rpack.Bytes;
                            var single_pack_data = new SinglePackData();
                            single_pack_data.PackNo = BMSInstance.SelectPack;
                            int index = 0;
                            var dataTime = string.Empty;
                            // The year is the byte plus 2000. The other fields are added as
                            // unpadded decimals, so a month byte of 5 gives "5" rather than the
                            // "05" the 0xB1 branch would produce.
                            dataTime += cmds[index++] + 2000;
                            dataTime += "-";
                            dataTime += (cmds[index++]);

                            dataTime += "-";
                            dataTime += (cmds[index++]);
                            dataTime += " ";
                            dataTime += (cmds[index++]);
                            dataTime += ":";
                            dataTime += (cmds[index++]);
                            dataTime += ":";
                            dataTime += (cmds[index++]);
                            single_pack_data.DataTime = dataTime;
                            single_pack_data.Index = BMSInstance.BoardData.Count() + 1;

                            //单体电芯电压数量
                            var SingleBMSVoltagesLen = cmds[index++];
                            for (int i = 0; i < SingleBMSVoltagesLen; i++)
                            {
                                // Words are big-endian. C# evaluates operands left to right, so
                                // the first index++ reads the high byte; bytes 0x0C and 0xE4 give
                                // 3300.
                                single_pack_data.SingleBMSVoltages.Add((UInt16)((cmds[index++] << 8) + cmds[index++]));
                            }

                            //电芯温度数量
                            var TemperaturesLen = cmds[index++];
                            for (int i = 0; i < TemperaturesLen; i++)
                            {
                                // The offset is the same as in 0x42, but here the value is not
                                // rounded. The subtraction happens in int after the UInt16 cast,
                                // so 2981 gives 25.1 and 2700 gives -3.0.
                                var value = (((UInt16)((cmds[index++] << 8) + cmds[index++])) - 2730) / 10.0;
                                single_pack_data.Temperatures.Add(value);
                            }

                            //PACK电流
                            single_pack_data.Current = (Int16)((cmds[index++] << 8) + cmds[index++]) / 100.0;

                            //PACK总电压
                            single_pack_data.TotalVoltage = (UInt16)((cmds[index++] << 8) + cmds[index++]) / 1000.0;

                            //PACKAH剩余容量
                            single_pack_data.RemainingCapacity = (float)((UInt16)((cmds[index++] << 8) + cmds[index++])) * 10.0;

                            //PACK满充容量
                            single_pack_data.FullCapacity = (float)((UInt16)((cmds[index++] << 8) + cmds[index++])) * 10.0;

                            // SOC is computed from the capacities rather than read from the frame:
                            // remaining 5000 over full 10000 gives 50. The result is clamped to
                            // 0–100. A full capacity of 0 gives infinity, which is clamped to 100,
                            // or NaN when remaining is also 0, and NaN passes both checks
                            // unchanged.
                            var soc = Math.Round(single_pack_data.RemainingCapacity / single_pack_data.FullCapacity * 100.0, 0);
                            if (soc > 100)
                            {
                                soc = 100.0;
                            }
                            if (soc < 0)
                            {
                                soc = 0.0;
                            }
                            //电量百分比
                            single_pack_data.SOC = soc;

                            //保护状态1
                            var protectState1 = cmds[index++];
                            //保护状态2
                            var protectState2 = cmds[index++];
                            //故障状态
                            var errState = cmds[index++];
                            //告警状态1
                            var alarmState1 = cmds[index++];
                            //告警状态2
                            var alarmState2 = cmds[index++];
                            //指示状态
                            var insState = cmds[index++];

                            // Max and Min need at least one cell voltage. With an empty list they
                            // throw, which reaches the catch and ends the record read.
                            single_pack_data.SingleMaxVoltage = single_pack_data.SingleBMSVoltages.Max();
                            single_pack_data.SingleMinVoltage = single_pack_data.SingleBMSVoltages.Min();
                            single_pack_data.SingleVoltageDiff = single_pack_data.SingleMaxVoltage - single_pack_data.SingleMinVoltage;

                            // The status bytes go through the same text helpers as in 0x44, so
                            // records and live status use the same wording.
                            single_pack_data.ErrMsg = GetFaultStr(errState);
                            single_pack_data.ProtectMsg = GetProtectStr(protectState1, protectState2, insState);
                            single_pack_data.WarnningMsg = GetAlarmStr(alarmState1, alarmState2);

                            // GenBoardColumn carries this record's voltage and temperature counts.
                            // It is sent for every record while isGenedSaveRecordsCloumn stays
                            // false, and that flag is not set here.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send(new DynamicBMSTEM(single_pack_data.SingleBMSVoltages.Count(), single_pack_data.Temperatures.Count()), "GenBoardColumn");
                            }

                            // BoardData is bound to the view, so the Add and ScrollLast1 run on
                            // the UI thread.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(single_pack_data);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception ex)
                        {
                            // A bad record, such as one shorter than its counts require, stops
                            // reading and resumes polling. The handshake was already set above.
                            var taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);

                        }
                    }
                    else
                    {
                        // A null payload is handled the same way as the end of the records.
                        var taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        taskManager.ContinuePolling(true);
                        return;
                    }
                    break;

                // The payload needs six bytes. The year is an offset from 2000 and the other
                // fields are zero-padded to two digits, so hour 9, minute 7 and second 2 show as
                // "09:07:02".
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var cmds = _rpack.Bytes;
                        var result = string.Empty;
                        result += cmds[0] + 2000;
                        result += "-";
                        result += ((int)cmds[1]).ToString("D2");
                        result += "-";
                        result += ((int)cmds[2]).ToString("D2");
                        result += " ";
                        result += ((int)cmds[3]).ToString("D2");
                        result += ":";
                        result += ((int)cmds[4]).ToString("D2");
                        result += ":";
                        result += ((int)cmds[5]).ToString("D2");
                        BMSInstance.BMSTime = result;
                        // ShowSuccess is raised for about one second on a pool task that sleeps,
                        // which keeps the Sleep off the calling thread. Each reply starts its own
                        // task.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                // Write acknowledgement for step 1. Each write case pairs with a read case for the
                // same step: 1 D0/D1, 2 D2/D3, 3 D6/D7, 4 D4/D5, 5 D8/D9, 6 DA/DB, 7 E2/E3, 8
                // AE/AF, 9 DC/DD, 10 DE/DF, 11 E4/E5, 12 B5/B6, 13 A8/A0, 14 E0/E1, 15 E6/E7.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A nonzero num hides the executing indicator and shows the error flag for
                        // two seconds. ReadStatu is still advanced below, so the progress text
                        // moves on after an error too.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;

                // Read reply for step 1, filling FormCfg1[0]. It holds an enable byte, then
                // warning, protect and recovery words, each divided by 1000 and rounded to two
                // decimals, then a delay byte multiplied by 100. A word of 0x0E10 gives "3.6" and
                // a delay byte of 10 gives "1000".
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        // Any nonzero enable byte counts as enabled.
                        BMSInstance.FormCfg1[0].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        // Values are passed as strings from ToString(), so the decimal separator
                        // follows the current culture.
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 1000.0, 2)).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 1000.0, 2)).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 1000.0, 2)).ToString());
                        var overDelayProtect = cmds[k++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((overDelayProtect * 100).ToString());
                    }
                    break;

                // Write acknowledgement for step 2, handled like 0xD0.
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;

                // Read reply for step 2, with the 0xD1 layout, filling FormCfg1[1].
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.FormCfg1[1].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 1000.0, 2)).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 1000.0, 2)).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 1000.0, 2)).ToString());
                        var overDelayProtect = cmds[k++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((overDelayProtect * 100).ToString());
                    }
                    break;

                // Write acknowledgement for step 4, even though it comes before the step 3 pair
                // here.
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 4, with the 0xD1 layout, filling FormCfg1[2].
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.FormCfg1[2].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 1000.0, 2)).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 1000.0, 2)).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 1000.0, 2)).ToString());
                        var overDelayProtect = cmds[k++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((overDelayProtect * 100).ToString());
                    }
                    break;

                // Write acknowledgement for step 3.
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 3, with the 0xD1 layout, filling FormCfg1[3].
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.FormCfg1[3].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 1000.0, 2)).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 1000.0, 2)).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 1000.0, 2)).ToString());
                        var overDelayProtect = cmds[k++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((overDelayProtect * 100).ToString());
                    }
                    break;

                // Write acknowledgement for step 5.
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 5, filling BmsCfgs[0] with unscaled numbers. It holds an
                // enable byte, two unsigned big-endian words for the warning and protect values,
                // and a delay byte multiplied by 100.
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = cmds[k++] == 0 ? false : true;
                        var OCProtectWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(OCProtectWarnning);
                        var OCProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(OCProtect);
                        var OCDelay = cmds[k++] * 100;
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(OCDelay);
                    }
                    break;

                // Write acknowledgement for step 6.
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Like 0xD9 but for BmsCfgs[2]. The words are read as signed 16-bit and stored as
                // magnitudes, so 0xFF38, which is -200, is stored as 200.
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = cmds[k++] == 0 ? false : true;
                        var OCProtectWarnning = (Int16)((cmds[k++] << 8) + cmds[k++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(OCProtectWarnning));
                        var OCProtect = (Int16)((cmds[k++] << 8) + cmds[k++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(OCProtect));
                        var OCDelay = cmds[k++] * 100;
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(OCDelay);
                    }
                    break;

                // Write acknowledgement for step 9.
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Fills two forms from one frame. FormCfg2[0] takes the enable byte and the first
                // three words, and FormCfg2[2] takes the next three. Each word is divided by 10,
                // rounded to two decimals and reduced by 273, so 3000 gives "27".
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.FormCfg2[0].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 10.0, 2) - 273.0).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 10.0, 2) - 273.0).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 10.0, 2) - 273.0).ToString());
                        // FormCfg2[2] has no enable byte of its own in this frame, so it copies
                        // FormCfg2[0]'s.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        var overWarnning2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning2) / 10.0, 2) - 273.0).ToString());
                        var overProtect2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect2) / 10.0, 2) - 273.0).ToString());
                        var overRecoveryProtect2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect2) / 10.0, 2) - 273.0).ToString());
                    }
                    break;

                // Write acknowledgement for step 10.
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Uses the same two-form layout as 0xDD for FormCfg2[1] and FormCfg2[3], with [3]
                // sharing [1]'s enable byte.
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.FormCfg2[1].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 10.0, 2) - 273.0).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 10.0, 2) - 273.0).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 10.0, 2) - 273.0).ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        var overWarnning2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning2) / 10.0, 2) - 273.0).ToString());
                        var overProtect2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect2) / 10.0, 2) - 273.0).ToString());
                        var overRecoveryProtect2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect2) / 10.0, 2) - 273.0).ToString());
                    }
                    break;


                // Write acknowledgement for step 7.
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 7. A signed word is stored as a magnitude in
                // BmsCfgs[2].Configs[3], then a byte multiplied by 25 goes to Configs[4], so 4
                // gives 100.
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        var ProtectDelay = (Int16)((cmds[k++] << 8) + cmds[k++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(ProtectDelay));
                        var ProtectRecovery = cmds[k++] * 25;
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(ProtectRecovery);
                    }
                    break;

                // Write acknowledgement for step 11.
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Only the first byte is read, multiplied by 25 into BmsCfgs[2].Configs[5]. k is
                // not advanced because nothing follows.
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        var ProtectRecovery = cmds[k] * 25;
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(ProtectRecovery);
                    }
                    break;

                // Write acknowledgement for step 13, paired with 0xA0.
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 13. A word divided by 1000.0 goes to BmsCfgs[3].Configs[2]
                // (3650 gives 3.65), and a raw word goes to Configs[3].
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        var ChargeOverPressureWarning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(ChargeOverPressureWarning / 1000.0);
                        var ChargeOverPressureDelay = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(ChargeOverPressureDelay);
                    }
                    break;

                // Write acknowledgement for step 12.
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 12, with the 0xA0 layout, into BmsCfgs[3].Configs[0] and
                // Configs[1].
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        var DischargeOverPressureWarning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(DischargeOverPressureWarning / 1000.0);
                        var DischargeOverPressureDelay = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(DischargeOverPressureDelay);
                    }
                    break;

                // Write acknowledgement for step 8.
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 8 into BmsCfgs[1]: a word divided by 1000.0, a raw word and
                // a raw byte.
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        var CurrentOverPressureWarning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(CurrentOverPressureWarning / 1000.0);
                        var CurrentOverPressureDelay = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(CurrentOverPressureDelay);
                        var CurrentOverPressureDelayRecovery = cmds[k++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(CurrentOverPressureDelayRecovery);
                    }
                    break;

                // Write acknowledgement for step 14.
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

                // Read reply for step 14: one form, FormCfg2[4], with an enable byte and three
                // words converted as in 0xDD.
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.FormCfg2[4].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 10.0, 2) - 273.0).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 10.0, 2) - 273.0).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 10.0, 2) - 273.0).ToString());
                    }
                    break;

                // Final write acknowledgement. ShowExecuting is cleared whether or not num reports
                // an error, and ReadStatu is emptied to end the progress text.
                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = String.Empty;
                    }
                    break;

                // Final read: the same clear-down as 0xE6, then the 0xDD two-form layout.
                // FormCfg2[6] comes first and FormCfg2[5] shares its enable byte.
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                        BMSInstance.ReadStatu = String.Empty;
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.FormCfg2[6].IsEnable = cmds[k++] == 0 ? false : true;
                        var overWarnning = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning) / 10.0, 2) - 273.0).ToString());
                        var overProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect) / 10.0, 2) - 273.0).ToString());
                        var overRecoveryProtect = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect) / 10.0, 2) - 273.0).ToString());
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        var overWarnning2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(Convert.ToUInt16(overWarnning2) / 10.0, 2) - 273.0).ToString());
                        var overProtect2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(Convert.ToUInt16(overProtect2) / 10.0, 2) - 273.0).ToString());
                        var overRecoveryProtect2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(Convert.ToUInt16(overRecoveryProtect2) / 10.0, 2) - 273.0).ToString());
                    }
                    break;

                // Outside the stepped sequence. Three big-endian words, each multiplied by 10, go
                // into SystemCfgs[5] through a SetValue property rather than a method, and then
                // the success flag shows for one second.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        var Delta = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = Delta * 10;
                        var Delay1 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = Delay1 * 10;
                        var Delay2 = (cmds[k++] << 8) + cmds[k++];
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = Delay2 * 10;

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                // Seven bytes in order: an ID word, major and minor bytes, another word and a
                // final byte. All are stored unscaled in SystemCfgs[9].
                case 0x62:
                    //读取ID和硬件版本
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var cmds = _rpack.Bytes;
                        int index = 0;
                        var DeviceID = (UInt16)((cmds[index++] << 8) + cmds[index++]);
                        BMSInstance.SystemCfgs[9].Configs[0].SetValue = DeviceID;
                        var HardwareVersionMajor = (cmds[index++]);
                        BMSInstance.SystemCfgs[9].Configs[1].SetValue = HardwareVersionMajor;
                        var HardwareVersionMinor = cmds[index++];
                        BMSInstance.SystemCfgs[9].Configs[2].SetValue = HardwareVersionMinor;
                        var SoftwareDBVers = (UInt16)((cmds[index++] << 8) + cmds[index++]);
                        BMSInstance.SystemCfgs[9].Configs[3].SetValue = SoftwareDBVers;
                        double SoftwareBoardVers = cmds[index++];
                        BMSInstance.SystemCfgs[9].Configs[4].SetValue = SoftwareBoardVers;

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                // BValue is true only when the first byte is exactly 1, so any other value,
                // including 2, gives false.
                case 0x64:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        BMSInstance.SystemCfgs[8].Configs[0].BValue = cmds[k] == 1;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                // One big-endian word is stored unscaled in SystemCfgs[3].Configs[0].
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var cmds = _rpack.Bytes;
                        int k = 0;
                        var backlightTime = (UInt16)((cmds[k++] << 8) + cmds[k++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = backlightTime;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                // A 3-byte payload carries the CAN code, the RS485 code and the mode, in that
                // order. Any other length sets all three settings to -1.
                case 0xEB:
                    //读取协议
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var cmds = _rpack.Bytes;
                        int index = 0;
                        if (cmds.Length == 3)
                        {
                            var can_protocol = cmds[index++]; var rs485_protocol = (cmds[index++]);
                            BMSInstance.ProtocolSetting.Mode = (cmds[index++]);
                            //CAN协议解析
                            for (int i = 0; i < CANProtocolCodes.Count(); i++)
                            {
                                // Each code is mapped to its position in CANProtocolCodes by a
                                // full scan. If no entry matches, CanProtocol keeps its earlier
                                // value, and if several match the last index wins.
                                if (CANProtocolCodes[i].Code == can_protocol)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                }
                            }
                            //RS485协议解析
                            for (int i = 0; i < RS485ProtocolCodes.Count(); i++)
                            {
                                // The same position lookup sets RS485Protocol from
                                // RS485ProtocolCodes, with the same no-match and duplicate
                                // behaviour.
                                if (RS485ProtocolCodes[i].Code == rs485_protocol)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                }
                            }
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;

                // Unlisted commands are treated as plain acknowledgements. A nonzero num shows the
                // error flag for two seconds without setting the handshake. A zero num sets the
                // handshake and shows the success flag for one second. ShowExecuting is left as it
                // is.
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
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
