/*
 * Decodes each reply frame from a battery management system on a serial link and writes the
 * results into the shared BMSInstance state that the UI binds to. AnalyseData switches on the
 * command byte. Live readings (0x42 analog values, 0x44 alarm and status bits) refresh the
 * selected pack's monitoring entry. Record replies (0xa1) append history rows. Paired write and
 * read replies fill form and config objects while advancing an "n/15" progress label. Accepted
 * replies reset TaskManager.communication to 0 and set Analysed, while rejected live frames mark
 * the run failed and bump errIndex; collection changes go through the UI dispatcher, and status
 * flags are raised and dropped on pool tasks after a fixed sleep.
 */
using log4net.Repository.Hierarchy;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using RalvaTix.Model.Monitoring;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V28: RS232Protocal
    {
        /// <summary>
        /// Called once per reply; the command byte selects the branch. Most branches first require
        /// a non-null Bytes, and a null payload does nothing except in 0xa1, where it ends record
        /// reading. Results are written into BMSInstance collections indexed by SelectPack - 1, so
        /// SelectPack is 1-based and must point at an existing MonitoringData entry. The failure
        /// returns in 0x42 and 0x44 leave the communication and Analysed writes undone.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Only the command byte drives dispatch; the address, InfoLen, num and PACKCOMMAND
            // fields are read inside the branches that need them.
            byte cmd = _rpack.cmd;

            switch (cmd)
            {
                // The first payload byte is handed to InitPACKS as it is; nothing else in this
                // reply is read.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Setting communication to 0 and Analysed to true is the pair of writes
                        // that every accepting branch below repeats; the failure paths increment
                        // errIndex instead.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                // Live analog reply for the selected pack. The frame is checked for plausibility
                // before any shared state other than CurrentAdr is changed.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // PACKAnalog decodes the payload from the sender address and InfoLen. Only
                        // packs[0] is read below, so each reply is applied to the single pack that
                        // is currently selected.
                        var packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                        if (packAnalog != null && packAnalog.packs[0] != null)
                        {
                            double allSingleVotage = 0;
                            // CurrentAdr is updated before the voltage check, so it follows the
                            // latest 0x42 reply even when that reply is then dropped.
                            BMSInstance.CurrentAdr=_rpack.adr;
                            // Sums the raw cell readings so they can be compared with the pack's
                            // own reported total in the same units.
                            foreach (var item in packAnalog.packs[0].SingleBatteryVoltages)
                            {
                                allSingleVotage += item;
                            }

                            // Accepts the frame only when the cell sum lies between 80% and 120%
                            // of the reported pack voltage. Example: PackAllVoltage 53000 gives a
                            // window of 42400 to 63600. Sixteen cells of 3300 sum to 52800 and
                            // pass, while a frame whose cells sum to 30000 is dropped.
                            if (allSingleVotage < packAnalog.packs[0].PackAllVoltage * 0.8 || allSingleVotage > packAnalog.packs[0].PackAllVoltage * 1.2)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                // A rejected frame marks the run as failed and counts one more
                                // error. It then returns without resetting communication or
                                // Analysed and without touching MonitoringData.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                return;
                            }


                            // Raw fields are scaled here, with voltage divided by 1000 and current
                            // by 100. Example: PackAllVoltage 53000 becomes 53.0 and PackCurrent
                            // -1250 becomes -12.5. The sign of SelectCurrent is later read by the
                            // 0x44 branch to set the charge and discharge flags.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[0].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packAnalog.packs[0].PackCurrent / 100.0;
                            // SOH, SOC, cycle count and the capacity fields are copied as decoded,
                            // without scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[0].PackFullyCapacity;
                            // The independent voltage and current use the same /1000 and /100
                            // scaling as the pack total and pack current.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = packAnalog.packs[0].IndependentVoltage / 1000d;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = packAnalog.packs[0].IndependentCurrent / 100d;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllFullCapacity = packAnalog.packs[0].AllFullyCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllRemainCapacity = packAnalog.packs[0].AllRemainingCapacity;

                            // When no cells are reported, the cell list and the min/max statistics
                            // keep their previous values.
                            if (packAnalog.packs[0].BatteryNum > 0)
                            {
                                // The rebuild runs on the UI dispatcher because SingleBatteries is
                                // bound to the view. CheckBeginInvokeOnUI may queue it, so the
                                // statistics set after this block can be written before the list
                                // is replaced.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // The alarm and balance flags come from the 0x44 reply, not
                                    // from this one. They are copied out before Clear() and given
                                    // back to the new entries by position, so cell i keeps its
                                    // last known flags until the next 0x44 arrives. Cells beyond
                                    // the earlier list get enum value 0 and no balancing.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        var SingleAlarms = new ObservableCollection<PACKData.AlarmEnum>();//存储之前单体报警
                                        var SingleBalanceds = new ObservableCollection<bool>();//存储之前单体均衡
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            SingleAlarms.Add(item.Alarm);
                                            SingleBalanceds.Add(item.IsBalanced);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // Entries are numbered i + 1, so the first cell in the
                                        // view is 1. BatteryNum sets how many entries are built,
                                        // and each entry takes its voltage from the same index of
                                        // SingleBatteryVoltages.
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i], (PACKData.AlarmEnum)(i < SingleAlarms.Count ? (int)SingleAlarms[i] : 0), i < SingleBalanceds.Count && SingleBalanceds[i]));
                                        }
                                    }
                                    else
                                    {
                                        // This path covers the first fill, or a list that was left
                                        // empty. Entries get only a number and a voltage, so alarm
                                        // and balance stay at the two-argument constructor's
                                        // values until a 0x44 reply supplies them.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });

                                // Max and min are taken from the decoded array rather than the UI
                                // list, so they hold even while the list rebuild is still queued.
                                // Example: voltages 3300, 3310, 3290 give max 3310, min 3290 and a
                                // difference of 20.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first match, and one is added to give
                                // a 1-based cell number, so on a tie the lowest-numbered cell
                                // wins. Example: 3300, 3310, 3290 gives MaxSingleIndex 2 and
                                // MinSingleIndex 3.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = (Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1);
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = (Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1);
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }


                            // Temperature entries are rebuilt on the UI thread in the same way as
                            // the cells. Alarms are carried across by position.
                            if (packAnalog.packs[0].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        var tmAlarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            tmAlarms.Add(item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        // The last two sensors are labelled MOS and environment,
                                        // and all earlier ones get the numbered TemperatureHeader
                                        // label. Example: TemperatureNum 6 gives
                                        // TemperatureHeader1 to TemperatureHeader4, then MOS, then
                                        // ENV. With TemperatureNum 1 the only sensor has i = 0 =
                                        // TemperatureNum - 1 and is labelled ENV.
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            //除最后两个,记录温度
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                // Raw readings are offset by 2730, scaled by 0.1 and
                                                // rounded to one decimal. Example: raw 2980 gives
                                                // (2980 - 2730) * 0.1 = 25.0, and raw 2700 gives
                                                // -3.0.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < tmAlarms.Count() ? (int)tmAlarms[i] : 0)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                // The second-to-last reading keeps its previous
                                                // alarm by index like the others, but its label
                                                // carries no number.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < tmAlarms.Count() ? (int)tmAlarms[i] : 0)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader")}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < tmAlarms.Count() ? (int)tmAlarms[i] : 0)));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Uses the same labelling and conversion as the branch
                                        // above but carries no alarms over; it runs when the list
                                        // was empty.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            //除最后两个,记录温度
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader")}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                        }
                                    }
                                });
                            }

                            // CurrentMonitoringData is pointed at the selected entry only after
                            // all scalar fields are written. The switch therefore exposes a fully
                            // updated entry, apart from any list rebuilds still queued on the UI
                            // thread.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        }
                        else
                        {
                            // Reached when packs[0] is null. The reply is logged only if
                            // SysConfig.Log is on, and is then counted as a failure in the same
                            // way as the voltage check.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }

                    }
                    break;
                // Status reply for the selected pack. It applies per-cell and per-temperature
                // alarms, the state bits, and the fault, protection and warning texts. With
                // parallel monitoring on, it may also log a history row.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // The whole branch runs inside try. Any exception from decoding,
                            // indexing MonitoringData or the database calls ends in the catch,
                            // which logs the error and counts a failure.
                            var alarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);


                            if (alarms == null || alarms.packs[0] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }

                            // VAlarm takes the pack-voltage alarm value exactly as decoded,
                            // without scaling.
                            BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;
                            // The two equalisation bytes are passed in the order 1 then 2, and the
                            // resulting array is indexed by cell position in the loop below.
                            bool[] balances = BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                            // Alarm and balance flags are applied only when the cell count equals
                            // the list built by the last 0x42 rebuild. A mismatch, including a
                            // 0x42 rebuild still queued on the UI thread, leaves the old flags in
                            // place until a later 0x44.
                            if (alarms.packs[0].SingleBatteryAlarms !=null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balances[i];
                                }
                            }
                           
                            // Temperatures follow the same count-match rule. No balance data
                            // applies to them.
                            if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                }
                            }
                           

                            // Each state flag is one bit of a status byte. Example: ProtectStates3
                            // = 0x03 sets both BTStatus and WIFIStatus. InstructionsStates = 0x06
                            // sets the charge and discharge MOS states but not Limit, ACin or
                            // Heater.
                            BMSInstance.PackStates.FullyCharge = (alarms.packs[0].ProtectStates2 & 0x80) == 0x80;
                            BMSInstance.PackStates.BTStatus = (alarms.packs[0].ProtectStates3 & 0x01) == 0x01;
                            BMSInstance.PackStates.WIFIStatus = (alarms.packs[0].ProtectStates3 & 0x02) == 0x02;
                            BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 0x02) == 0x02);
                            BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 0x04) == 0x04);
                            BMSInstance.PackStates.Heater = (alarms.packs[0].InstructionsStates & 0x80) == 0x80;
                            BMSInstance.PackStates.ACin = (alarms.packs[0].InstructionsStates & 0x20) == 0x20;
                            BMSInstance.PackStates.Limit = (alarms.packs[0].InstructionsStates & 0x01) == 0x01;
                            BMSInstance.PackStates.UpdateSystemLockEnable((alarms.packs[0].ControlStates & 0x40) == 0x40);
                            // The charge and discharge current flags come from the sign of the
                            // current stored by the last 0x42 reply, not from this frame. A
                            // current of exactly zero sets neither flag.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                            // The LED alarm and limit enables are inverted, so a set bit 0x20 or
                            // 0x10 in ControlStates means disabled. Example: ControlStates 0x41
                            // gives system lock on, LED alarm on, limit on and beep on.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[0].ControlStates & 0x20) == 0x20));
                            BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[0].ControlStates & 0x10) == 0x10));
                            BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0x01) == 0x01);

                            // The fault, protection and warning texts are built from the status
                            // bytes and stored in the per-pack arrays at SelectPack - 1. They are
                            // then copied to the Current* properties shown by the view.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates, alarms.packs[0].ErrStates2);
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates, alarms.packs[0].ProtectStates3);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                            //开启并机监测
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // A row is logged when polling is off, when polling has moved to a
                                // pack other than the one last logged, or when only one pack is
                                // polled. Example: polling packs 1 and 2 with pack = 1, a reply
                                // while pack 1 is still selected is skipped. A reply with pack 2
                                // selected is logged and sets pack to 2.
                                if ((!BMSInstance.IsPolling) || (((BMSInstance.SelectPack != pack) && (BMSInstance.IsPolling)) || ((BMSInstance.PACKS.Count == 1) && (BMSInstance.IsPolling))))
                                {
                                    // The reply must also carry the selected pack number in
                                    // PACKCOMMAND[0]. This keeps an answer from another pack from
                                    // being logged under the selected pack's number.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        // pack is a field kept across calls. It records which pack
                                        // was last logged, for the polling test above.
                                        pack = BMSInstance.SelectPack;
                                        var tsmg = SimpleIoc.Default.GetInstance<TaskManager>();
                                        // GenColumn is sent only while GenedColumn is false, and
                                        // the flag is set right after. The column layout is
                                        // therefore requested before the first row is added, and
                                        // not again.
                                        if (!tsmg.GenedColumn)
                                        {
                                            Messenger.Default.Send(new object(), "GenColumn");
                                            tsmg.GenedColumn = true;
                                        }

                                        // The row is a snapshot of the selected entry, combining
                                        // this frame's status texts with the values from the last
                                        // 0x42 reply.
                                        SinglePackData data = new SinglePackData();
                                        data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                        // Index is the list count plus one, read before the row is
                                        // added on the UI thread, so rows are numbered from 1 in
                                        // arrival order.
                                        data.Index = BMSInstance.SinglePackDatas.Count()+1;
                                        data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                        data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                        data.DataTime = DateTime.Now.ToString();
                                        data.PackNo = BMSInstance.SelectPack;

                                        data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                        data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                        data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                        data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                        data.SingleMaxVoltage= BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                        data.SingleMinVoltage= BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                        // Cell voltages and temperatures are copied from the bound
                                        // lists. These reflect the latest rebuild that has already
                                        // run on the UI thread.
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            data.SingleBMSVoltages.Add(item.Voltage);
                                        }
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            data.Temperatures.Add(item.Temperature);
                                        }

                                        // Rows go to the database only when Write2DBEnable is on.
                                        // The UI list receives them either way.
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            //创建表
                                            if (!tsmg.CreatedTable)
                                            {
                                                // The table is created once, named from the local
                                                // time as yyyyMMddHHmmss, and sized from this first
                                                // row's cell and temperature counts. Later rows are
                                                // inserted into the same table while CreatedTable
                                                // stays true.
                                                tsmg.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                tsmg.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                tsmg.CreatedTable = true;

                                            }
                                            // InsertData runs on this thread before the row
                                            // reaches the UI list.
                                            tsmg.InsertData(data);
                                        }
                                        // The add and the ScrollLast message are posted together,
                                        // so the view scrolls after the new row exists.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            BMSInstance.SinglePackDatas.Add(data);
                                            Messenger.Default.Send(new object(), "ScrollLast");
                                        });
                                    }

                                }
                            }

                            // Reached only when no exception occurred; the null-pack return above
                            // skips these two writes.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        catch (Exception ex)
                        {
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog($"解析44命令失败,丢弃，{ex.ToString()}");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex+=1;
                        }
                    }
                    break;
                case 0xc1:
                    // Only a 20-byte payload is accepted. Any other length changes nothing and
                    // does not reset communication or Analysed.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Decodes all 20 bytes as ASCII and strips NUL padding and spaces.
                        // Example: "V1.0" followed by 16 NUL bytes becomes "V1.0".
                        var version = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)?.Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = version;
                    }
                    break;
                case 0xc6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The last 10 bytes hold the hardware text, and everything before them
                        // holds the software text. Example: a 30-byte payload splits into bytes
                        // 0-19 for software and 20-29 for hardware.
                        var len = _rpack.Bytes.Length - 10;
                        var sversion = Encoding.ASCII.GetString(_rpack.Bytes, 0, len)?.Replace("\0", "").Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = sversion;
                        var hVersion = Encoding.ASCII.GetString(_rpack.Bytes, len, 10)?.Replace("\0", "").Replace(" ", "");
                        BMSInstance.HardwareVersion = hVersion;
                    }
                    break;
                case 0xc2:
                    // Requires a 40-byte payload, but the split is driven by InfoLen / 2. Example:
                    // InfoLen 80 gives info 40, so positions 0-19 become BMSInfo and positions
                    // 20-39 become PACKInfo.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var info = _rpack.InfoLen / 2;
                        byte[] softBytes = new byte[20];
                        bool hasRead = false;
                        var hSize = info - 20;
                        byte[] hBytes = new byte[hSize];
                        string softStr = string.Empty;
                        string hardStr = string.Empty;
                        for (int i = 0; i < info; i++)
                        {
                            // Positions 0-19 are added to the first string one character at a
                            // time. Later positions go to the second string while i - 20 < hSize.
                            if (i <= 19)
                            {
                                var str = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                softStr += str;
                            }
                            else
                            {
                                // hasRead records that at least one position past 19 was reached;
                                // otherwise PACKInfo keeps its old value.
                                hasRead = true;
                                if (i - 20 < hSize)
                                {
                                    var str = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    hardStr += str;
                                }
                            }
                        }
                        // NULs and spaces are stripped from both strings, as in the other version
                        // branches.
                        softStr = softStr.Replace("\0", "").Replace(" ", "");
                        if (hasRead)
                        {
                            hardStr = hardStr.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = hardStr;
                        }
                        BMSInstance.BMSInfo = softStr;
                    }
                    break;
                // Each 0xa1 reply carries one stored record. An empty, null or unparsable payload
                // ends record reading.
                case 0xa1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty record payload clears IsReadBoardRecords and resumes normal
                        // polling through ContinuePolling(true). The null-payload else branch and
                        // the catch below do the same.
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager model = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            model.ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            // Record layout, with every multi-byte value big-endian: six time
                            // bytes; a cell count and that many ushort voltages; a temperature
                            // count and that many readings; then current, total voltage, remaining
                            // capacity and full capacity; then six status bytes.
                            var bytes = _rpack.Bytes;
                            SinglePackData data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            var startIndex = 0;
                            string datatime = string.Empty;
                            // The first byte plus 2000 gives the year. The other five bytes are
                            // appended unpadded, so a minute byte of 7 prints as 7, unlike the
                            // zero-padded 0xb1 clock string.
                            datatime += bytes[startIndex++] + 2000; datatime += "-"; datatime += bytes[startIndex++]; datatime += "-"; datatime += bytes[startIndex++]; datatime += " "; datatime += bytes[startIndex++]; datatime += ":"; datatime += bytes[startIndex++]; datatime += ":"; datatime += bytes[startIndex++];
                            data.DataTime = datatime;

                            // Numbered from BoardData's count at parse time, before the queued UI
                            // add runs.
                            data.Index = BMSInstance.BoardData.Count() + 1;
                            #region 单体

                            // The cell count is a single byte, so a record can hold at most 255
                            // cells; the same limit applies to the temperature count.
                            int BCellCount = bytes[startIndex++];//单体个数
                            for (int i = 0; i < BCellCount; i++)
                            {
                                // C# evaluates operands left to right, so the first startIndex++
                                // reads the high byte. Example: bytes 0x0C 0xE4 give 0x0CE4 =
                                // 3300. Cell voltages are kept in raw units here, unlike the
                                // scaled pack totals.
                                data.SingleBMSVoltages.Add(((ushort)(bytes[startIndex++] << 8 | bytes[startIndex++])));
                            }
                            #endregion

                            #region 温度
                            int tCount = bytes[startIndex++];//温度个数
                            for (int i = 0; i < tCount; i++)
                            {
                                // Uses the same offset as the live readings, divided by 10 without
                                // rounding. Example: raw 2985 gives 25.5.
                                var t = (((ushort)(bytes[startIndex++] << 8 | bytes[startIndex++])) - 2730) / 10.0;
                                data.Temperatures.Add(t);
                            }
                            #endregion

                            // The current is cast to short, so a value with the top bit set is
                            // negative. Example: 0xFB 0x1E is -1250, giving -12.5. Total voltage
                            // is divided by 1000, and both capacities are multiplied by 10.
                            data.Current = (short)(bytes[startIndex++] << 8 | bytes[startIndex++]) / 100.0;
                            data.TotalVoltage = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]) / 1000.0;
                            data.RemainingCapacity = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]) * 10;
                            data.FullCapacity = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]) * 10;

                            // SOC is remaining capacity over full capacity scaled to a percentage,
                            // rounded to a whole number and then held within 0 to 100.
                            var soc=Math.Round(data.RemainingCapacity / data.FullCapacity * 100, 0);
                            if (soc > 100) soc = 100;
                            if (soc < 0) soc = 0;
                            data.SOC = soc;

                            // Six status bytes are read in this fixed order. They are used only to
                            // build the three message strings below.
                            var ProtectStates1 = bytes[startIndex++];
                            var ProtectStates2 = bytes[startIndex++];
                            var ErrStates = bytes[startIndex++];
                            var AlarmStates1 = bytes[startIndex++];
                            var AlarmStates2 = bytes[startIndex++];
                            var InstructionsStates = bytes[startIndex++];

                            // Min and max use LINQ over the voltage list. A record with zero cells
                            // makes Max throw, and the catch then ends record reading.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                            // Records carry only one fault byte and no third protect byte, so the
                            // second fault byte is passed as 0 and the protect byte status4 as
                            // null.
                            data.ErrMsg = GetFaultStr(ErrStates, 0);
                            data.ProtectMsg = GetProtectStr(ProtectStates1, ProtectStates2, InstructionsStates, null);
                            data.WarnningMsg = GetAlarmStr(AlarmStates1, AlarmStates2);

                            // The column message carries the cell and temperature counts.
                            // isGenedSaveRecordsCloumn is only read in this method, so while it
                            // stays false the message is sent again for every record.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                            // The row and the ScrollLast1 message are posted together to the UI
                            // thread.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // Any parse error, such as a record shorter than its counts claim,
                            // stops record reading rather than counting a communication error.
                            TaskManager model = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            model.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends record reading; this is the only branch that
                        // acts on a null Bytes.
                        TaskManager model = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        model.ContinuePolling(true);
                        return;
                    }

                    break;
                case 0xb1:

                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var timebytes = _rpack.Bytes;

                        string str = string.Empty;
                        // Builds a zero-padded clock string: the year byte plus 2000, then month,
                        // day, hour, minute and second at two digits each. Example: a month byte
                        // of 3 and a minute byte of 7 print as 03 and 07.
                        str += timebytes[0] + 2000; str += "-"; str += timebytes[1].ToString("D2"); str += "-"; str += timebytes[2].ToString("D2"); str += " "; str += timebytes[3].ToString("D2"); str += ":"; str += timebytes[4].ToString("D2"); str += ":"; str += timebytes[5].ToString("D2");
                        BMSInstance.BMSTime = str;
                        // ShowSuccess is raised for one second on a pool thread, so the sleep
                        // holds that thread and not the caller.
                        Task.Factory.StartNew(() =>
                        {

                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // Write acknowledgements such as 0xd0 carry no fields. They report their result
                // through num and advance the progress label.
                case 0xd0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A non-zero num is treated as failure: ShowExecuting is dropped and
                        // ShowErr is raised for two seconds on a pool thread. The progress label
                        // below is updated either way.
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
                        // Progress step numbers follow the configuration sequence, not command
                        // order. 0xd0/0xd1 are step 1, 0xd2/0xd3 step 2, 0xd6/0xd7 step 3,
                        // 0xd4/0xd5 step 4, 0xd8/0xd9 step 5, 0xda/0xdb step 6, 0xe2/0xe3 step 7,
                        // 0xae/0xaf step 8, 0xdc/0xdd step 9, 0xde/0xdf step 10, 0xe4/0xe5 step
                        // 11, 0xb5/0xb6 step 12, 0xa8/0xa0 step 13 and 0xe0/0xe1 step 14.
                        // 0xe6/0xe7 clear the label.
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(1/15)";
                    }
                    break;
                // 0xd1 is the read counterpart of 0xd0. It flashes the error flag on a non-zero
                // num and still parses the payload that follows.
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(1/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg1[0].IsEnable = bytes[startIndex++] == 0 ? false : true;

                        // Layout shared by 0xd1, 0xd3, 0xd5 and 0xd7: an enable byte, three
                        // big-endian ushort values in thousandths, then a delay byte in units of
                        // 100. Each of these replies fills a different FormCfg1 slot, 0 to 3.
                        ushort warnningValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        // Values are divided by 1000 and rounded to two decimals before being
                        // turned into text. Example: 0x0E 0x10 is 3600 and shows as 3.6, and 3601
                        // also shows as 3.6 because only two decimals are kept.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(warnningValue / 1000.0, 2).ToString());

                        ushort protectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                        ushort gprotectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(gprotectValue / 1000.0, 2).ToString());

                        byte protectTime = bytes[startIndex++];
                        // The delay byte is multiplied by 100. Example: 20 becomes 2000.
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((protectTime * 100).ToString());

                    }
                    break;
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(2/15)";
                    }
                    break;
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(2/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg1[1].IsEnable = bytes[startIndex++] == 0 ? false : true;

                        // Same layout as 0xd1, written to FormCfg1[1].
                        ushort warnningValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(warnningValue / 1000.0, 2).ToString());

                        ushort protectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                        ushort gprotectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(gprotectValue / 1000.0, 2).ToString());

                        byte protectTime = bytes[startIndex++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((protectTime * 100).ToString());

                    }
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
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(4/15)";
                    }
                    break;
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(4/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg1[2].IsEnable = bytes[startIndex++] == 0 ? false : true;

                        // Same layout as 0xd1, written to FormCfg1[2].
                        ushort warnningValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(warnningValue / 1000.0, 2).ToString());

                        ushort protectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                        ushort gprotectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(gprotectValue / 1000.0, 2).ToString());

                        byte protectTime = bytes[startIndex++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((protectTime * 100).ToString());

                    }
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
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(3/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(3/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg1[3].IsEnable = bytes[startIndex++] == 0 ? false : true;

                        // Same layout as 0xd1, written to FormCfg1[3].
                        ushort warnningValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(warnningValue / 1000.0, 2).ToString());

                        ushort protectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                        ushort gprotectValue = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(gprotectValue / 1000.0, 2).ToString());

                        byte protectTime = bytes[startIndex++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((protectTime * 100).ToString());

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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(5/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(5/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.BmsCfgs[0].IsEnable = bytes[startIndex++] == 0 ? false : true;
                        // 0xd9 fills BmsCfgs[0] with two raw ushort values passed to SetValue
                        // unscaled, followed by a delay byte multiplied by 100.
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(v1);
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(v2);
                        byte v3 = bytes[startIndex++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(v3 * 100);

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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(6/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(6/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.BmsCfgs[2].IsEnable = bytes[startIndex++] == 0 ? false : true;
                        // 0xdb reads signed values and stores their magnitude. Example: 0xFF 0x38
                        // is -200 and is stored as 200, so negative and positive readings of the
                        // same size look the same.
                        short v1 = (short)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(v1));
                        short v2 = (short)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(v2));
                        byte v3 = bytes[startIndex++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(v3 * 100);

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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(9/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(9/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg2[0].IsEnable = bytes[startIndex++] == 0 ? false : true;
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        // Temperature thresholds are in tenths with a 273 offset. Example: raw
                        // 3231 gives 323.1 - 273 = 50.1. The two-decimal rounding is applied
                        // before the subtraction.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273).ToString());
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273).ToString());
                        ushort v3 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273).ToString());


                        // One payload carries two threshold triples that share the first enable
                        // byte. The first goes to FormCfg2[0] and the second to FormCfg2[2], which
                        // copies FormCfg2[0]'s enable flag.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        ushort v4 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(v4 / 10.0, 2) - 273).ToString());
                        ushort v5 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(v5 / 10.0, 2) - 273).ToString());
                        ushort v6 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(v6 / 10.0, 2) - 273).ToString());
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(10/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(10/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg2[1].IsEnable = bytes[startIndex++] == 0 ? false : true;
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273).ToString());
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273).ToString());
                        ushort v3 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273).ToString());

                        // 0xdf pairs FormCfg2[1] with FormCfg2[3] in the same way, with the second
                        // again taking the first one's enable flag.
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        ushort v4 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(v4 / 10.0, 2) - 273).ToString());
                        ushort v5 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(v5 / 10.0, 2) - 273).ToString());
                        ushort v6 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(v6 / 10.0, 2) - 273).ToString());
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(7/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(7/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // 0xe3 adds two more entries to BmsCfgs[2]: a signed value stored by
                        // magnitude, and a byte multiplied by 25. Example: byte 4 becomes 100.
                        short v1 = (short)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(v1));
                        byte v2 = bytes[startIndex++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(v2 * 25);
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(11/15)";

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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(11/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // Only the first byte is read; it is multiplied by 25 and stored in
                        // BmsCfgs[2].Configs[5].
                        byte v1 = bytes[startIndex];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(v1 * 25);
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(13/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(13/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // 0xa0 fills entries 2 and 3 of BmsCfgs[3]. The first value is in
                        // thousandths, so 3300 becomes 3.3, and the second is stored unscaled.
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(v1 / 1000.0);
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(v2);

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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(12/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(12/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // Same two-value layout as 0xa0, written to entries 0 and 1 of BmsCfgs[3].
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((v1 / 1000.0));
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(v2);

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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(8/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(8/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // 0xaf fills BmsCfgs[1] with a value in thousandths, a raw ushort and a
                        // raw byte. None of these uses the x100 delay scaling of the other groups.
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((v1 / 1000.0));
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(v2);
                        byte v3 = bytes[startIndex++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(v3);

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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Writing")}(14/15)";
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = $"{ ResourceManager.Current.GetStringResourceByKey("Reading")}(14/15)";
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg2[4].IsEnable = bytes[startIndex++] == 0 ? false : true;
                        // 0xe1 carries one threshold triple for FormCfg2[4], using the same
                        // tenths-minus-273 conversion.
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273).ToString());
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273).ToString());
                        ushort v3 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273).ToString());
                    }
                    break;
                case 0xe6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The last write step clears ShowExecuting at once and empties the
                        // progress label, ending the sequence whether or not num reports failure.
                        BMSInstance.ShowExecuting = false;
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
                        BMSInstance.ReadStatu = string.Empty;
                    }
                    break;
                case 0xe7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // For the final read, ShowExecuting is cleared here on the calling thread,
                        // so the error task only raises and drops ShowErr.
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
                        var startIndex = 0;
                        //要写入的数据
                        BMSInstance.FormCfg2[6].IsEnable = bytes[startIndex++] == 0 ? false : true;
                        // The first triple goes to FormCfg2[6] and the second to FormCfg2[5],
                        // which shares [6]'s enable flag. The slot order is reversed compared with
                        // 0xdd and 0xdf.
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(v1 / 10.0, 2) - 273).ToString());
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(v2 / 10.0, 2) - 273).ToString());
                        ushort v3 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(v3 / 10.0, 2) - 273).ToString());


                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        ushort v4 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(v4 / 10.0, 2) - 273).ToString());
                        ushort v5 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(v5 / 10.0, 2) - 273).ToString());
                        ushort v6 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(v6 / 10.0, 2) - 273).ToString());
                    }
                    break;
                case 0xa6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // 0xa6 fills three SystemCfgs[5] entries, each a raw ushort multiplied by
                        // 10. Example: 500 becomes 5000. Here a SetValue property is assigned,
                        // where the BmsCfgs branches call a SetValue method.
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = (v1 * 10);
                        ushort v2 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = (v2 * 10);
                        ushort v3 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = (v3 * 10);
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xed:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        ushort v1 = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        // 0xed stores one raw ushort into SystemCfgs[3] and flashes success for
                        // one second.
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = v1;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xeb:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //3位
                        if (bytes.Length == 3)
                        {
                            // A 3-byte payload is copied byte for byte into the three protocol
                            // settings. These are raw values, whereas 0x62 stores list positions.
                            BMSInstance.ProtocolSetting.CanProtocol = bytes[startIndex++];
                            BMSInstance.ProtocolSetting.RS485Protocol = bytes[startIndex++];
                            BMSInstance.ProtocolSetting.Mode = bytes[startIndex++];
                        }
                        else
                        {
                            // Any other payload length sets all three settings to -1.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }

                    }
                    break;
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //CAN协议数量
                        var canProtocolNumber = bytes[startIndex++];
                        // Payload: a CAN count followed by that many serial bytes, then a 485
                        // count followed by that many serial bytes. Example: 02 05 07 01 09 gives
                        // CAN serials 5 and 7 and a single 485 serial, 9.
                        BMSInstance.CANProtocolNumber = canProtocolNumber;
                        for (int i = 0; i < canProtocolNumber; i++)
                        {
                            // Items are appended to whatever the lists already hold. 0x61 and 0x62
                            // look serials up in these lists, so names and current selections
                            // resolve only for serials listed here.
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(bytes[startIndex++]));
                        }
                        //485协议数量
                        var rs485ProtocolNumber = bytes[startIndex++];
                        BMSInstance.RS485ProtocolNumber = rs485ProtocolNumber;
                        for (int i = 0; i < rs485ProtocolNumber; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytes[startIndex++]));
                        }
                    }
                    break;
                case 0x61:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;

                        string name = string.Empty;
                        // The first payload byte is used as the number of names to read and must
                        // equal PACKCOMMAND[2]. PACKCOMMAND[1] selects the CAN list (0) or the 485
                        // list (1), and the requested serials are taken from PACKCOMMAND starting
                        // at index 3.
                        var protocolType = bytes[startIndex++];//协议类型
                        var serials = _rpack.PACKCOMMAND.Skip(3).ToArray();

                        //判断请求包类型
                        if (_rpack.PACKCOMMAND[1] == 0 && protocolType == _rpack.PACKCOMMAND[2])
                        {
                            // Names are found by scanning rather than at fixed offsets. Each
                            // requested serial is searched for from the current position, and its
                            // name runs from the next byte up to the following 0 byte or the end
                            // of the payload. Example: payload 02 05 41 42 00 07 43 with serials 5
                            // and 7 gives AB for 5 and C for 7.
                            for (int i = 0; i < protocolType; i++)
                            {
                                //查找出解析的协议在协议列表中的匹配项
                                var pro = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                //查找出解析的协议在协议列表中的下标
                                var proIndex = BMSInstance.CANProtocolList.IndexOf(pro);
                                // The search starts at startIndex, which points at the previous
                                // terminator, so each serial is matched after the name that came
                                // before it.
                                var index = Array.IndexOf(bytes, serials[i], startIndex);
                                if (index == -1)
                                {
                                    // A serial not found in the payload clears that entry's name
                                    // and leaves startIndex unchanged for the next serial.
                                    BMSInstance.CANProtocolList[proIndex].ProtocolName = null;
                                    continue;
                                }
                                else
                                    startIndex = index;

                                // The terminator search starts one past the serial byte. Without a
                                // 0 byte, the name runs to the end of the payload.
                                int lastIndex = Array.IndexOf(bytes, (byte)0, startIndex + 1);
                                if (lastIndex == -1)
                                {
                                    lastIndex = bytes.Length;
                                }
                                startIndex = lastIndex;

                                var tgByte = bytes.Skip(index + 1).Take(lastIndex - index - 1).ToArray();

                                // The hex string begins with E exactly when the first name byte is
                                // in 0xE0-0xEF. Such names are decoded as UTF-8, and all others as
                                // GB2312. An empty name gives an empty hex string and takes the
                                // GB2312 path.
                                if (BitConverter.ToString(tgByte).Replace("-", "").StartsWith("E"))
                                {
                                    name = System.Text.Encoding.UTF8.GetString(tgByte);
                                }
                                else
                                {
                                    name = System.Text.Encoding.GetEncoding("GB2312").GetString(tgByte);
                                }
                                BMSInstance.CANProtocolList[proIndex].ProtocolName = name;
                            }
                        }
                        else if (_rpack.PACKCOMMAND[1] == 1 && protocolType == _rpack.PACKCOMMAND[2])
                        {
                            // Same scan as the CAN branch, applied to RS485ProtocolList.
                            for (int i = 0; i < protocolType; i++)
                            {
                                //查找出解析的协议在协议列表中的匹配项
                                var pro = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                //查找出解析的协议在协议列表中的下标
                                var proIndex = BMSInstance.RS485ProtocolList.IndexOf(pro);
                                var index = Array.IndexOf(bytes, serials[i], startIndex);
                                if (index == -1)
                                {
                                    BMSInstance.RS485ProtocolList[proIndex].ProtocolName = null;
                                    continue;
                                }
                                else
                                    startIndex = index;

                                int lastIndex = Array.IndexOf(bytes, (byte)0, startIndex + 1);
                                if (lastIndex == -1)
                                {
                                    lastIndex = bytes.Length;
                                }
                                startIndex = lastIndex;

                                var tgByte = bytes.Skip(index + 1).Take(lastIndex - index - 1).ToArray();

                                if (BitConverter.ToString(tgByte).Replace("-", "").StartsWith("E"))
                                {
                                    name = System.Text.Encoding.UTF8.GetString(tgByte);
                                }
                                else
                                {
                                    name = System.Text.Encoding.GetEncoding("GB2312").GetString(tgByte);
                                }
                                BMSInstance.RS485ProtocolList[proIndex].ProtocolName = name;
                            }
                        }
                    }
                    break;
                case 0x62:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // A 2-byte payload holds the current CAN and 485 serials, and each is
                        // turned into its position in the list built by 0x60. Example: with CAN
                        // serials 5 and 7, a reply byte of 7 sets CanProtocol to 1. A serial not
                        // in the list leaves that setting unchanged.
                        if (bytes.Length == 2)
                        {
                            var canTypeIndex = bytes[startIndex++];//协议当前通讯 CAN协议类型
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == canTypeIndex)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }
                            var rs485TypeIndex = bytes[startIndex++];//协议当前通讯 485协议类型
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == rs485TypeIndex)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }
                            // Mode is set to -2 on both paths, unlike 0xeb, which reads Mode from
                            // the payload.
                            BMSInstance.ProtocolSetting.Mode = -2;//协议加载模式
                        }
                        else
                        {
                            // Any other payload length sets both protocol selections to -1.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -2;//协议加载模式
                        }
                    }
                    break;
                case 0x64://wifi模块设置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // A non-zero num flashes the error flag, and the break leaves the switch,
                        // so no fields are read.
                        if (_rpack.num != 0)
                        {
                            //写入失败
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            break;
                        }
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        // The first byte is a status. A value of 1 means data follows, 0 shows the
                        // unsupported flag for two seconds, and any other value shows the error
                        // flag.
                        var canTypeIndex = bytes[startIndex++];//状态
                        if (canTypeIndex == 1)
                        {
                            var v1 = bytes[startIndex++];
                            // The connection state byte is mapped to a localized label; values
                            // above 4 show the literal text Unknown.
                            switch (v1)
                            {
                                case 0:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Offline");//离线
                                    break;
                                case 1:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("DistributionNetwork");//配网中
                                    break;
                                case 2:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Connecting");//连接中
                                    break;
                                case 3:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Online");//在线
                                    break;
                                case 4:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Unbound");//已解绑
                                    break;
                                default:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = "Unknown";
                                    break;
                            }

                            // Six bytes are shown as twelve uppercase hex digits, with the dashes
                            // from BitConverter.ToString removed. Example: 0A 1B 2C 3D 4E 5F
                            // becomes 0A1B2C3D4E5F.
                            byte[] b = new byte[6];
                            Array.Copy(_rpack.Bytes, startIndex, b, 0, 6);
                            //将字节数组转换为字符串  

                            var v2 = BitConverter.ToString(b).Replace("-", "");
                            BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = v2;
                            startIndex += 6;
                            // The remaining text fields are length-prefixed ASCII: a length byte,
                            // then that many bytes with NULs and spaces stripped, and startIndex
                            // advances by each length. Example: 03 41 42 43 reads ABC and moves
                            // four bytes on.
                            var v3Len = bytes[startIndex++];
                            var v3 = (Encoding.ASCII.GetString(_rpack.Bytes, startIndex, v3Len)?.Replace("\0", "").Replace(" ", ""));
                            BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = v3;
                            startIndex += v3Len;
                            var v4Len = bytes[startIndex++];
                            var v4 = (Encoding.ASCII.GetString(_rpack.Bytes, startIndex, v4Len)?.Replace("\0", "").Replace(" ", ""));
                            BMSInstance.SystemCfgs[8].Configs[3].SetStrValue = v4;
                            startIndex += v4Len;
                            // This single byte is shown as its decimal value, not decoded as text.
                            var v5 =bytes[startIndex++];
                            BMSInstance.SystemCfgs[8].Configs[4].SetStrValue = v5.ToString();
                            // Two more length-prefixed strings follow, for Configs[5] and
                            // Configs[6]; nothing is read after the last one.
                            var v6Len = bytes[startIndex++];
                            var v6 = (Encoding.ASCII.GetString(_rpack.Bytes, startIndex, v6Len)?.Replace("\0", "").Replace(" ", ""));
                            BMSInstance.SystemCfgs[8].Configs[5].SetStrValue = v6;
                            startIndex += v6Len;
                            var v7Len = bytes[startIndex++];
                            var v7= (Encoding.ASCII.GetString(_rpack.Bytes, startIndex, v7Len)?.Replace("\0", "").Replace(" ", ""));
                            BMSInstance.SystemCfgs[8].Configs[6].SetStrValue = v7;
                            //开启线程
                            Task.Factory.StartNew(() =>
                            {
                                // Success is flashed only after every field has been read.
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else if (canTypeIndex == 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowUnSup = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowUnSup = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                case 0x66://电话连接
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)
                        {
                            //写入失败
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            break;
                        }
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        var canTypeIndex = bytes[startIndex++];//状态
                        if (canTypeIndex == 1)
                        {
                            // 0x66 carries one length-prefixed ASCII string after the status byte,
                            // stored in SystemCfgs[9]. Its status handling matches 0x64.
                            var v1Len = bytes[startIndex++];
                            var v1 = (Encoding.ASCII.GetString(_rpack.Bytes, startIndex, v1Len)?.Replace("\0", "").Replace(" ", ""));
                            BMSInstance.SystemCfgs[9].Configs[0].SetStrValue = v1;

                            //开启线程
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else if (canTypeIndex == 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowUnSup = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowUnSup = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                case 0x80:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // As in 0x64 and 0x66, a non-zero num ends the branch after flashing the
                        // error flag.
                        if (_rpack.num != 0)
                        {
                            //写入失败
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            break;
                        }
                        var bytes = _rpack.Bytes;
                        var startIndex = 0;
                        //时钟源选择为相应的时钟源（外部/内部）
                        BMSInstance.MCUFreqClockType = bytes[startIndex++] == 0 ? ResourceManager.Current.GetStringResourceByKey("external") : ResourceManager.Current.GetStringResourceByKey("internal");
                        //内部MCU工作异常状态
                        BMSInstance.AbnormalStatusOfMCU = bytes[startIndex++] == 0 ? ResourceManager.Current.GetStringResourceByKey("normal") : ResourceManager.Current.GetStringResourceByKey("abnormal");
                        //内部MCU运行时间
                        var v = (ushort)(bytes[startIndex++] << 8 | bytes[startIndex++]);
                        // Payload: a clock-source byte (0 means external, anything else internal),
                        // a status byte (0 means normal, anything else abnormal), and a big-endian
                        // ushort run time shown as a decimal number. Example: 0x01 0x2C shows 300.
                        BMSInstance.InternalMCUOperatingTime = v.ToString();

                        //开启线程
                        Task.Factory.StartNew(() =>
                        {

                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                default:
                    if (_rpack.Bytes != null)
                    {
                        // For unlisted commands, a non-zero num only flashes the error flag and
                        // leaves communication and Analysed untouched. A zero num is treated as a
                        // plain acknowledgement and flashes success.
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
