/*
 * Decodes one received response of this serial battery protocol and, keyed by its command byte,
 * writes the payload into the shared BMSInstance state and the TaskManager singleton fetched from
 * SimpleIoc. The 0x42 analog reply fills the selected pack's MonitoringData. The 0x44 alarm reply
 * attaches per-cell and per-sensor alarms only when the lists rebuilt by 0x42 have matching
 * lengths, so 0x42 must arrive first for alarms to appear. Most accepted replies reset
 * TaskManager.communication to 0 and set Analysed, while decode failures set IsRun to Fail and
 * increment errIndex. Observable collections are changed through the UI dispatcher, and transient
 * ShowSuccess and ShowErr flags are pulsed on background tasks.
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
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V16FFFF : RalvaTix.Abstract.RS232Protocal
    {
        /// <summary>
        /// Picks a handler from the command byte. The payload is in _rpack.Bytes, and adr, InfoLen,
        /// PACKCOMMAND and num supply address, length, request context and, for the parameter
        /// cases, an error indicator. When Bytes is null most cases simply break without touching
        /// the acknowledgement fields; 0xA1 is the exception and resumes polling. Any command byte
        /// not listed falls into default, which treats the reply as a plain write acknowledgement.
        /// Multi-byte fields are read high byte first, because C# evaluates the two data[index++]
        /// operands left to right, so (data[i] &lt;&lt; 8) + data[i+1] is big-endian.
        /// </summary>
        public override void AnalyseData(RalvaTix.Interface.RecivePack _rpack)
        {
            byte cmd = _rpack.cmd;
            switch (cmd)
            {
                case (byte)0x90: // 主机发起轮询
                    {
                        // Only a non-null payload is acted on; a null one leaves communication and
                        // Analysed with their previous values.
                        if (_rpack.Bytes != null)
                        {
                            // The first payload byte is the only value this case reads, and it is
                            // passed to InitPACKS before the reply is acknowledged.
                            BMSInstance.InitPACKS(_rpack.Bytes[0]);
                            // Setting communication to 0 and Analysed to true is the
                            // acknowledgement pair that nearly every successful branch below
                            // repeats. Both are fields on the default TaskManager instance
                            // registered in SimpleIoc, so every handler writes the same shared
                            // object.
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                        }
                        break;
                    }
                case (byte)0x42: // 获取模拟量
                    {
                        if (_rpack.Bytes != null)
                        {
                            // The decoded analog structure is built from the raw payload, a flag
                            // that is true when the first PACKCOMMAND byte is 0xFF, the responding
                            // address and InfoLen cast to int. The constructor does the field
                            // splitting; this case only consumes the first decoded pack.
                            RalvaTix.Interface.PACKAnalog packAnalog = new RalvaTix.Interface.PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, (int)_rpack.InfoLen);
                            // packindex is fixed at 0, so only the first pack in a reply is shown,
                            // and it is stored under SelectPack rather than under an index taken
                            // from the reply.
                            int packindex = 0;
                            // The chain checks the analog object, its packs array, that the array
                            // is long enough for packindex, and that the entry exists,
                            // short-circuiting left to right so each later test is reached only
                            // when the earlier ones hold. If any step fails, the else branch logs
                            // a length error and counts a failure without touching MonitoringData.
                            if (packAnalog != null
                                && packAnalog.packs != null
                                && packAnalog.packs.Length > packindex
                                && packAnalog.packs[packindex] != null)
                            {
                                // CurrentAdr is recorded as soon as the structure is usable and
                                // before the voltage plausibility check, so a reply rejected by
                                // that check still updates the address.
                                BMSInstance.CurrentAdr = _rpack.adr;
                                // 增加判断当前电池组，总电压与所有单体电压之和的差异是否过大
                                double totalSingleVoltage = 0;
                                // Sums every cell voltage in the same raw units the pack reports
                                // its total in; the comparison below needs both on one scale, and
                                // the stored AllVoltage is divided by 1000 only afterwards.
                                foreach (var item in packAnalog.packs[packindex].SingleBatteryVoltages)
                                {
                                    totalSingleVoltage += item;
                                }
                                // Rejects the frame when the cell sum falls outside 80 to 120
                                // percent of the reported pack total. For a raw total of 52000 the
                                // window is 41600 to 62400; sixteen cells of 3250 sum to 52000 and
                                // pass, while a frame with half its cell values at zero sums near
                                // 26000 and is dropped. A total of 0 makes the window 0 to 0, so
                                // only an all-zero cell sum passes.
                                if (totalSingleVoltage < packAnalog.packs[packindex].PackAllVoltage * 0.8
                                || totalSingleVoltage > packAnalog.packs[packindex].PackAllVoltage * 1.2) // 单体电压之和变化异常，解析电池包模拟量数据丢弃
                                {
                                    // The log line is written only when SysConfig.Log is on; the
                                    // failure bookkeeping that follows runs either way.
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    }
                                    // On rejection nothing from this frame reaches MonitoringData:
                                    // IsRun becomes Fail, errIndex grows by one, and the early
                                    // return skips the acknowledgement pair, so Analysed is not
                                    // set for this reply.
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().errIndex += 1;
                                    return;
                                }
                                // Scalar fields go into MonitoringData at SelectPack - 1, so
                                // SelectPack is treated as 1-based and must be at least 1. The raw
                                // pack total is divided by 1000, so a raw 52000 is stored as 52.0.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = (double)packAnalog.packs[packindex].PackAllVoltage / 1000;
                                // Current is scaled by 100, so a raw 1250 becomes 12.5. Its sign
                                // later decides charge versus discharge in the 0x44 handler, which
                                // reads SelectCurrent back from this entry.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = (double)packAnalog.packs[packindex].PackCurrent / 100;
                                // SOH, SOC, cycle count and both capacities are copied without
                                // scaling, unlike voltage and current above.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[packindex].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[packindex].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[packindex].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[packindex].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[packindex].PackFullyCapacity;
                                // Cell data is replaced only when the frame reports at least one
                                // cell; with BatteryNum 0 the previous cell list, extremes and
                                // index values are left as they were.
                                if (packAnalog.packs[packindex].BatteryNum > 0)
                                {
                                    // MvvmLight's CheckBeginInvokeOnUI runs the delegate
                                    // immediately when already on the UI thread and otherwise
                                    // queues it. When called from a serial thread, the list
                                    // rebuild may therefore run after the max and min lines below
                                    // have executed. The lambda reads packAnalog and packindex
                                    // from the enclosing scope at the moment it runs.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                   {
                                       // When a cell list already exists, its Alarm and IsBalanced
                                       // values are carried over by position, because those are
                                       // set by the separate 0x44 reply and would otherwise be
                                       // lost each time the voltages are refreshed.
                                       if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                       {
                                           ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                           ObservableCollection<bool> balancedalarms = new ObservableCollection<bool>();
                                           foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                           {
                                               alarms.Add(item.Alarm);
                                               balancedalarms.Add(item.IsBalanced);
                                           }
                                           // The list is cleared and refilled rather than updated
                                           // in place, so its length follows BatteryNum; a changed
                                           // cell count gives a new list length, which the 0x44
                                           // handler checks before applying alarms.
                                           BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                           for (int i = 0; i < packAnalog.packs[packindex].BatteryNum; i++)
                                           {
                                               // Cells are numbered from 1. For positions the old
                                               // list did not have, the alarm falls back to 0 and
                                               // balanced to false, so growing from 15 to 16 cells
                                               // gives cell 16 a default alarm. BatteryNum must not
                                               // exceed the length of SingleBatteryVoltages, since
                                               // every index up to BatteryNum - 1 is read.
                                               BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[packindex].SingleBatteryVoltages[i], (i < alarms.Count ? alarms[i] : 0), (i < balancedalarms.Count && balancedalarms[i])));
                                           }
                                       }
                                       else
                                       {
                                           // With no prior entries there is nothing to carry over,
                                           // so cells are created with the two-argument
                                           // constructor, without alarm or balance arguments,
                                           // until a 0x44 reply fills them.
                                           BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                           for (int i = 0; i < packAnalog.packs[packindex].BatteryNum; i++)
                                           {
                                               BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[packindex].SingleBatteryVoltages[i]));
                                           }
                                       }
                                   });
                                    // Extremes are taken from the raw voltage array on the calling
                                    // thread, not from the observable list, so they do not depend
                                    // on when the UI delegate runs. They stay in raw units, unlike
                                    // AllVoltage.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[packindex].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[packindex].SingleBatteryVoltages.Min();
                                    // Array.IndexOf returns the first match, and 1 is added so
                                    // indexes are cell numbers. For raw cells 3300, 3310, 3310,
                                    // 3290, the maximum 3310 is reported as cell 2 even though
                                    // cell 3 ties, the minimum 3290 is cell 4, and the difference
                                    // stored below is 20.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packAnalog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }
                                // Temperature entries are rebuilt only when the frame reports at
                                // least one sensor; with TemperatureNum 0 the old list remains.
                                if (packAnalog.packs[packindex].TemperatureNum > 0)
                                {
                                    // As with cells, this rebuild goes through the UI dispatcher
                                    // and may run after the method has already stored
                                    // CurrentMonitoringData and acknowledged the frame.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // Existing sensor alarms are kept by position so that a
                                        // refresh does not wipe the alarm states that the 0x44
                                        // reply assigned to Temperatures.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < packAnalog.packs[packindex].TemperatureNum; i++)
                                            {
                                                // The last two sensors are labelled specially.
                                                // Indexes below TemperatureNum - 2 get the numbered
                                                // TemperatureHeader text, the second to last gets
                                                // MOSTemperatureHeader, and the last gets
                                                // ENVTemperatureHeader. With 6 sensors, indexes 0 to
                                                // 3 are labelled 1 to 4, index 4 is MOS and index 5
                                                // is ENV; with a single sensor, that reading is
                                                // labelled ENV.
                                                if (i < packAnalog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    // Raw readings are converted as (raw - 2730) * 0.1
                                                    // and rounded to one decimal, so a raw 2981 becomes
                                                    // 25.1 and a raw 2730 becomes 0.0. Alarms for
                                                    // positions beyond the old list length default to 0.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round(((double)packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (i < alarms.Count() ? alarms[i] : 0)));
                                                }
                                                else if (i == packAnalog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (i < alarms.Count() ? alarms[i] : 0)));
                                                }
                                                else if (i == packAnalog.packs[packindex].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (i < alarms.Count() ? alarms[i] : 0)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Same labelling and conversion as the branch above,
                                            // but entries are created without an alarm argument
                                            // because there is no earlier list to carry alarms
                                            // from.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < packAnalog.packs[packindex].TemperatureNum; i++)
                                            {
                                                if (i < packAnalog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round(((double)packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == packAnalog.packs[packindex].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == packAnalog.packs[packindex].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                            }
                                        }
                                    });
                                }
                                // CurrentMonitoringData is assigned after the scalar and extreme
                                // fields are written, though the dispatcher-queued list rebuilds
                                // may still be pending at this point.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                // Acknowledges the analog frame only on the success path; both
                                // failure paths above leave Analysed untouched.
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            }
                            else
                            {
                                // Reached when the decoded structure has no usable first pack. It
                                // is logged as a length problem, gated by SysConfig.Log, and
                                // counted in errIndex like the voltage mismatch.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().errIndex += 1;
                            }
                        }
                        break;
                    }
                case (byte)0x44: // 获取报警和状态信息
                    {
                        if (_rpack.Bytes != null)
                        {
                            // The whole alarm decode sits in a try block. Any exception, such as
                            // an index error from a short payload, is logged with its full text
                            // when logging is on, sets IsRun to Fail and increments errIndex.
                            try
                            {
                                // Unlike the analog case, the second constructor argument is the
                                // constant false rather than a value taken from PACKCOMMAND.
                                RalvaTix.Interface.PACKAlarms packAlarms = new RalvaTix.Interface.PACKAlarms(_rpack.Bytes, false, _rpack.adr, (int)_rpack.InfoLen);
                                int packindex = 0;
                                // A missing first pack is treated as a decode failure. If packs
                                // itself were null, the index access would throw and the catch
                                // block below would give the same failure outcome.
                                if (packAlarms == null || packAlarms.packs[packindex] == null)
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().errIndex++;
                                    return;
                                }
                                BMSInstance.CurrentAdr = _rpack.adr;
                                // VAlarm takes the pack total-voltage alarm field as decoded, with
                                // no conversion.
                                BMSInstance.VAlarm = packAlarms.packs[packindex].PACKAllVoltage;
                                // The two equalisation state bytes are expanded to one bool per
                                // cell by BalancedStatus2Array. BalancedStatus[i] is read for
                                // every cell index in the loop below, so that array must be at
                                // least as long as the cell alarm array.
                                bool[] BalancedStatus = BalancedStatus2Array(new byte[2] { packAlarms.packs[packindex].EqualisationStates1, packAlarms.packs[packindex].EqualisationStates2 });
                                // Cell alarms are applied only when the current cell list, built
                                // by the latest 0x42 reply, has exactly as many entries as the
                                // alarm array. If 0x42 has not yet run, or reported a different
                                // count, alarms and balance flags are skipped rather than
                                // misaligned.
                                if (packAlarms.packs[packindex].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packAlarms.packs[packindex].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarms.packs[packindex].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packAlarms.packs[packindex].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = BalancedStatus[i];
                                    }
                                }
                                // Sensor alarms follow the same length rule against the
                                // Temperatures list; here the values are cast to AlarmEnum, while
                                // cell alarms are assigned directly.
                                if (packAlarms.packs[packindex].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packAlarms.packs[packindex].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarms.packs[packindex].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = (PACKData.AlarmEnum)packAlarms.packs[packindex].TemperatureAlarms[i];
                                    }
                                }
                                // The frame is acknowledged here, before the status bytes are
                                // decoded, so an exception in the rest of the block still reaches
                                // the catch and counts an error even though Analysed was already
                                // set.
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                                // Bit 7 (value 128) of ProtectStates2 marks the pack as fully
                                // charged.
                                BMSInstance.PackStates.FullyCharge = (packAlarms.packs[packindex].ProtectStates2 & (byte)128) == 128;
                                // InstructionsStates bits map as follows: 0x02 charge MOS, 0x04
                                // discharge MOS, 0x80 heater, 0x20 AC input, 0x01 limit. A value
                                // of 0x86 turns on charge MOS, discharge MOS and heater, and
                                // leaves AC input and limit off.
                                BMSInstance.PackStates.UpdateChargeMOSState((packAlarms.packs[packindex].InstructionsStates & 0x02) == 0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarms.packs[packindex].InstructionsStates & 0x04) == 0x04);
                                BMSInstance.PackStates.Heater = (packAlarms.packs[packindex].InstructionsStates & (byte)128) == 128;
                                BMSInstance.PackStates.ACin = (packAlarms.packs[packindex].InstructionsStates & 32) == 32;
                                BMSInstance.PackStates.Limit = (packAlarms.packs[packindex].InstructionsStates & 1) == 1;
                                // Charge and discharge direction come from the sign of
                                // SelectCurrent stored by the last 0x42 reply, not from this
                                // frame; a current of exactly 0 leaves both flags false.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0.0;
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0.0;
                                // ControlStates bits 5 (32) and 4 (16) are inverted, so a set bit
                                // disables the LED alarm and the limit respectively, while bit 0
                                // enables the beeper directly. For ControlStates 0x21, the LED
                                // alarm is disabled, the limit is enabled and the beeper is
                                // enabled.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packAlarms.packs[packindex].ControlStates & 32) == 32));
                                BMSInstance.PackStates.UpdateLimitEnable(!((packAlarms.packs[packindex].ControlStates & 16) == 16));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarms.packs[packindex].ControlStates & 1) == 1);
                                // Fault, protection and warning texts are stored per pack at
                                // SelectPack - 1 and then mirrored into the Current properties, so
                                // switching packs can show the stored texts of another pack.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarms.packs[packindex].ErrStates);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarms.packs[packindex].ProtectStates1, packAlarms.packs[packindex].ProtectStates2, packAlarms.packs[packindex].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarms.packs[packindex].AlarmStates1, packAlarms.packs[packindex].AlarmStates2);
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                if (BMSInstance.ParallerMonitoringEnable) // 并机模式
                                {
                                    // Decides whether this reply is logged as a history row.
                                    // Because && binds tighter than ||, the test reads: not
                                    // polling; or polling with SelectPack different from the last
                                    // logged pack; or polling with exactly one pack. When polling
                                    // three packs with pack 2 logged last, a reply while
                                    // SelectPack is still 2 is skipped, and one after it moves to
                                    // 3 is logged.
                                    if ((!BMSInstance.IsPolling) || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling || (BMSInstance.PACKS.Count == 1) && BMSInstance.IsPolling)) // 根据轮询开关与模块个数判断是否需要记录数据
                                    {
                                        // The row is written only when the first PACKCOMMAND byte
                                        // equals SelectPack, so a reply carrying another pack
                                        // number is not stored under the selected one.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            // pack remembers the last logged pack number, which
                                            // the condition above compares against on the next
                                            // reply.
                                            pack = BMSInstance.SelectPack;
                                            RalvaTix.Model.TaskManager instance = SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>();
                                            // GenColumn is sent once, guarded by GenedColumn on
                                            // the shared TaskManager; the flag is set right after
                                            // sending, so later rows do not resend it.
                                            if (!instance.GenedColumn)
                                            {
                                                Messenger.Default.Send(new object(), "GenColumn");
                                                instance.GenedColumn = true;
                                            }
                                            // The row is a snapshot assembled from the
                                            // MonitoringData values stored by 0x42 and the status
                                            // texts just decoded, so stale 0x42 data shows up here
                                            // as stale numbers.
                                            SinglePackData singlePackData = new SinglePackData();
                                            singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            // Index is one more than the current number of rows in
                                            // SinglePackDatas, counted on this thread before the
                                            // row is added on the UI thread.
                                            singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // The timestamp uses DateTime.Now.ToString with the
                                            // current culture, so its text format depends on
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
                                            // Cell voltages and temperatures are copied from the
                                            // observable lists in list order; if a queued rebuild
                                            // from 0x42 has not yet run, they reflect the earlier
                                            // frame.
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                singlePackData.SingleBMSVoltages.Add(item.Voltage);
                                            }
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                singlePackData.Temperatures.Add(item.Temperature);
                                            }
                                            // Database writes happen only when Write2DBEnable is
                                            // on; the on-screen row is added either way.
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (!instance.CreatedTable)
                                                {
                                                    // The first stored row creates a table named by the
                                                    // local time as a 14-digit yyyyMMddHHmmss string,
                                                    // with columns sized from this row's cell and
                                                    // temperature counts. Later rows go into the same
                                                    // table, so they are expected to have the same
                                                    // counts.
                                                    instance.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    instance.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                                    instance.CreatedTable = true;
                                                }
                                                // InsertData runs synchronously on the calling
                                                // thread, before the UI row is queued.
                                                instance.InsertData(singlePackData);
                                            }
                                            // The row is appended on the UI thread and ScrollLast
                                            // is sent afterwards in the same delegate, so the
                                            // receiver sees the new row already in the collection.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(singlePackData);
                                                Messenger.Default.Send(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                }
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            }
                            catch (Exception ex)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().errIndex++;
                            }
                        }
                        break;
                    }
                case (byte)0xC1: // 上位机获取软件版本
                    {
                        // The version reply is handled only when its payload is exactly 20 bytes;
                        // any other length leaves the version and the acknowledgement flags
                        // unchanged.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            // The 20 bytes are read as ASCII, and every NUL and every space is
                            // removed, including spaces inside the text: 'AB 12' padded with NULs
                            // becomes 'AB12'.
                            string softWareVersion = System.Text.Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", "");
                            BMSInstance.SoftWareVersion = softWareVersion;
                            BMSInstance.CurrentAdr = _rpack.adr;
                        }
                        break;
                    }
                case (byte)0xC2: // 上位机获取BMS+PACK信息
                    {
                        // Requires a 40-byte payload; replies of any other length are ignored
                        // without acknowledgement.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                        {
                            BMSInstance.CurrentAdr = _rpack.adr;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            // The character count is taken as half of InfoLen; the first 20
                            // characters belong to the BMS text and the rest to the pack text.
                            // With InfoLen 80, sum is 40 and packlen is 20.
                            int sum = _rpack.InfoLen / 2;
                            var bmsinfo = new byte[20];
                            bool porcbmsinfo = false;
                            int packlen = sum - 20;
                            var packinfo = new byte[packlen];
                            string textbms = string.Empty;
                            string textpack = string.Empty;
                            // Each character is taken by decoding the whole payload as ASCII and
                            // slicing one character at index i. Indexes 0 to 19 build textbms, and
                            // indexes from 20 up to sum - 1 build textpack.
                            for (int i = 0; i < sum; i++)
                            {
                                if (i <= 19)
                                {
                                    string texttmp = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    textbms += texttmp;
                                }
                                else
                                {
                                    // porcbmsinfo becomes true once any index past 19 is seen,
                                    // meaning there is pack text to publish; with sum equal to 20,
                                    // PACKInfo keeps its old value.
                                    porcbmsinfo = true;
                                    if (i - 20 < packlen)
                                    {
                                        string texttmp = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        textpack += texttmp;
                                    }
                                }
                            }
                            textbms = textbms.Replace("\0", "").Replace(" ", "");
                            if (porcbmsinfo)
                            {
                                textpack = textpack.Replace("\0", "").Replace(" ", "");
                                BMSInstance.PACKInfo = textpack;
                            }
                            // BMSInfo is assigned after PACKInfo, with NULs and spaces already
                            // stripped the same way.
                            BMSInstance.BMSInfo = textbms;
                        }
                        break;
                    }
                case (byte)0xA1: // 黑匣子数据获取
                    {
                        if (_rpack.Bytes != null)
                        {
                            // Black-box replies are acknowledged before decoding, so a malformed
                            // record still counts as answered; the catch path below only ends the
                            // read session.
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            // An empty payload ends the record read: IsReadBoardRecords is
                            // cleared, the task manager is told to resume polling, and the break
                            // leaves the case.
                            if (_rpack.Bytes.Length == 0)
                            {
                                RalvaTix.Model.TaskManager tm = (RalvaTix.Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(RalvaTix.Model.TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                tm.ContinuePolling(true);
                                break;
                            }
                            // Any decoding exception, such as running past the payload end or
                            // taking Max of an empty voltage list, lands in the catch. That ends
                            // the read session the same way an empty payload does, and no error
                            // counter is incremented.
                            try
                            {
                                byte[] data = _rpack.Bytes;
                                RalvaTix.Model.SinglePackData singlePackData = new RalvaTix.Model.SinglePackData();
                                singlePackData.PackNo = BMSInstance.SelectPack;
                                int index = 0;
                                string datet = "";
                                // The first six bytes are year offset from 2000, month, day, hour,
                                // minute and second, joined without zero padding, so bytes 1, 2,
                                // 3, 4, 5, 6 give '2001-2-3 4:5:6'. The 0xB1 handler formats the
                                // same layout with two-digit fields.
                                datet += (data[index++] + 2000).ToString(); //Y
                                datet += "-";
                                datet += data[index++];                     //M
                                datet += "-";
                                datet += data[index++];                     //D
                                datet += " ";
                                datet += data[index++];                     //H
                                datet += ":";
                                datet += data[index++];                     //mm
                                datet += ":";
                                datet += data[index++];                     //ss
                                singlePackData.DataTime = datet;
                                // Index is one more than the rows already in BoardData, counted
                                // before the UI-thread add of this row.
                                singlePackData.Index = BMSInstance.BoardData.Count() + 1;
                                // A count byte precedes the cell voltages. Each voltage is two
                                // bytes, high byte first, so 0x0C, 0xE4 reads as 3300. Voltages
                                // are kept raw, unlike TotalVoltage below.
                                int voltageLen = data[index++];
                                for (int i = 0; i < voltageLen; i++)
                                {
                                    singlePackData.SingleBMSVoltages.Add((data[index++] << 8) + data[index++]);
                                }
                                // A second count byte precedes the temperatures. Each is an
                                // unsigned 16-bit value converted as (raw - 2730) / 10.0 without
                                // rounding, so 2980 gives 25.0 and 2700 gives -3.0.
                                int tepLen = data[index++];
                                for (int i = 0; i < tepLen; i++)
                                {
                                    UInt16 tep = (UInt16)((data[index++] << 8) + data[index++]);
                                    var temperature = (tep - 2730) / 10.0;
                                    singlePackData.Temperatures.Add(temperature);
                                }
                                // Current is read as a signed 16-bit value and divided by 100, so
                                // bytes 0xFF, 0x9C give -100 and a current of -1.0.
                                short current = (short)((data[index++] << 8) + data[index++]);
                                singlePackData.Current = (double)current / 100;
                                // Total voltage is unsigned and divided by 1000, so 0xCB, 0x20 is
                                // 52000, stored as 52.0.
                                UInt16 allv = (UInt16)((data[index++] << 8) + data[index++]);
                                singlePackData.TotalVoltage = (double)allv / 1000;
                                // Both capacities are multiplied by 10 as integers, so a raw 500
                                // becomes 5000.
                                UInt16 remcapacity = (UInt16)((data[index++] << 8) + data[index++]);
                                singlePackData.RemainingCapacity = remcapacity * 10;
                                UInt16 fucapacity = (UInt16)((data[index++] << 8) + data[index++]);
                                singlePackData.FullCapacity = fucapacity * 10;
                                // SOC is derived here rather than read: remaining divided by full,
                                // times 100, rounded to a whole number, so 5000 over 10000 gives
                                // 50. A full capacity of 0 makes the ratio infinite for a nonzero
                                // remaining value, which the clamp turns into 100; when both are 0
                                // the result is NaN, which passes both comparisons and stays NaN.
                                double soc = Math.Round((double)singlePackData.RemainingCapacity / singlePackData.FullCapacity * 100.0D, 0);
                                // The result is clamped to 0 to 100, so a remaining value larger
                                // than full, such as 12000 over 10000, stores 100.
                                if (soc > 100)
                                    soc = 100;
                                if (soc < 0)
                                    soc = 0;
                                singlePackData.SOC = soc;
                                // Six status bytes follow in fixed order: two protection, one
                                // fault, two warning and one run-status byte. The run-status byte
                                // is passed to GetProtectStr in the position where 0x44 passes
                                // InstructionsStates.
                                byte protect1 = data[index++];
                                byte protect2 = data[index++];
                                byte err = data[index++];
                                byte warnning1 = data[index++];
                                byte warnning2 = data[index++];
                                byte RunStatus = data[index++];

                                // Max and Min run over the raw voltage list; with a count byte of
                                // 0 the list is empty, Max throws, and the catch ends the read.
                                singlePackData.SingleMaxVoltage = singlePackData.SingleBMSVoltages.Max();
                                singlePackData.SingleMinVoltage = singlePackData.SingleBMSVoltages.Min();
                                singlePackData.SingleVoltageDiff = singlePackData.SingleMaxVoltage - singlePackData.SingleMinVoltage;
                                singlePackData.ErrMsg = GetFaultStr(err);
                                singlePackData.ProtectMsg = GetProtectStr(protect1, protect2, RunStatus);
                                singlePackData.WarnningMsg = GetAlarmStr(warnning1, warnning2);
                                // GenBoardColumn carries this record's cell and temperature
                                // counts. It is sent whenever isGenedSaveRecordsCloumn is false,
                                // and this method does not set that flag itself.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send(new DynamicBMSTEM(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count()), "GenBoardColumn");
                                }
                                // The row is added on the UI thread and ScrollLast1 is sent
                                // afterwards within the same delegate. ContinuePolling is called
                                // only on the empty, failing and null paths, not after a decoded
                                // record.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(singlePackData);
                                    Messenger.Default.Send(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                // Ends the record read exactly like the empty-payload path, so a
                                // corrupt record stops the session instead of being skipped.
                                RalvaTix.Model.TaskManager tm = (RalvaTix.Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(RalvaTix.Model.TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                tm.ContinuePolling(true);
                            }
                        }
                        else
                        {
                            // A null payload also ends the read, but unlike the empty case it does
                            // so without setting the acknowledgement flags.
                            RalvaTix.Model.TaskManager tm = (RalvaTix.Model.TaskManager)SimpleIoc.Default.GetInstance(typeof(RalvaTix.Model.TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tm.ContinuePolling(true);
                        }
                        break;
                    }
                case ((byte)0xB1): // 下位机设置电池组时钟
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            string datet = "";
                            // Same six-byte time layout as the black-box record, but month through
                            // second use the D2 format so single digits get a leading zero: bytes
                            // 1, 2, 3, 4, 5, 6 give '2001-02-03 04:05:06'. The year is the first
                            // byte plus 2000.
                            datet += (data[0] + 2000).ToString(); //Y
                            datet += "-";
                            datet += data[1].ToString("D2");        //M
                            datet += "-";
                            datet += data[2].ToString("D2");        //D
                            datet += " ";
                            datet += data[3].ToString("D2");        //H
                            datet += ":";
                            datet += data[4].ToString("D2");        //mm
                            datet += ":";
                            datet += data[5].ToString("D2");        //ss
                            BMSInstance.BMSTime = datet;
                            // ShowSuccess is raised for one second on a thread-pool task; the
                            // sleep happens there, so this method returns without waiting.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                case (byte)0xD0: // 写入1#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            // The write acknowledgements in this series follow one pattern:
                            // acknowledge, show an error for two seconds when num is nonzero, then
                            // advance the progress text. The progress text is updated even when
                            // num reports an error.
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            // A nonzero num clears ShowExecuting and raises ShowErr for 2000 ms on
                            // a background task; a zero num leaves ShowExecuting as it was.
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
                            // The progress label is the Writing resource plus a fixed step such as
                            // '(1/15)'. Step numbers are fixed per command rather than counted, so
                            // the label depends only on which reply arrived last.
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                        }
                        break;
                    }
                case (byte)0xD1: // 读取1#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            // Read replies share a layout: an enable byte, three big-endian 16-bit
                            // values and a one-byte delay. When num is nonzero the error popup is
                            // started, but the fields are still decoded from the payload
                            // afterwards.
                            var data = _rpack.Bytes;
                            int index = 0;
                            // Any nonzero first byte enables the row; FormCfg1 index 0 holds this
                            // first voltage group.
                            BMSInstance.FormCfg1[0].IsEnable = data[index++] != 0;
                            // Warning, protection and recovery values are divided by 1000 and
                            // rounded to two decimals before being passed as strings, so bytes
                            // 0x0E, 0x42 are 3650 and become '3.65'. ToString uses the current
                            // culture, so the decimal separator may be a comma.
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(warnning / 1000.0, 2)).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(protectvalue / 1000.0, 2)).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(recovery / 1000.0, 2)).ToString());
                            // The delay byte is multiplied by 100, so a byte of 20 is passed as
                            // '2000'.
                            byte delay = data[index++];
                            BMSInstance.FormCfg1[0].SetProtectionDelayValue((delay * 100).ToString());
                        }
                        break;
                    }
                case (byte)0xD2: // 写入2#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xD3: // 读取2#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xD3 decodes the same layout as 0xD1 into FormCfg1[1].
                            BMSInstance.FormCfg1[1].IsEnable = data[index++] != 0;
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(warnning / 1000.0, 2)).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(protectvalue / 1000.0, 2)).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(recovery / 1000.0, 2)).ToString());
                            byte delay = data[index++];
                            BMSInstance.FormCfg1[1].SetProtectionDelayValue((delay * 100).ToString());
                        }
                        break;
                    }
                case (byte)0xD4: // 写入3#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xD5: // 读取3#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xD5 fills FormCfg1[2] with the same enable byte, three values
                            // scaled by 1000, and a delay multiplied by 100.
                            BMSInstance.FormCfg1[2].IsEnable = data[index++] != 0;
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(warnning / 1000.0, 2)).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(protectvalue / 1000.0, 2)).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(recovery / 1000.0, 2)).ToString());
                            byte delay = data[index++];
                            BMSInstance.FormCfg1[2].SetProtectionDelayValue((delay * 100).ToString());
                        }
                        break;
                    }
                case (byte)0xD6: // 写入4#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xD7: // 读取4#电压保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xD7 fills FormCfg1[3]. A recovery of bytes 0x0C, 0x80 is 3200 and
                            // is passed as '3.2', because ToString on the rounded double drops
                            // trailing zeros.
                            BMSInstance.FormCfg1[3].IsEnable = data[index++] != 0;
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(warnning / 1000.0, 2)).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(protectvalue / 1000.0, 2)).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(recovery / 1000.0, 2)).ToString());
                            byte delay = data[index++];
                            BMSInstance.FormCfg1[3].SetProtectionDelayValue((delay * 100).ToString());
                        }
                        break;
                    }
                case (byte)0xD8: // 写入充电电流保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xD9: // 读取充电电流保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // Charge current settings go to BmsCfgs[0] and, unlike the voltage
                            // rows, are passed to SetValue as numbers rather than strings.
                            BMSInstance.BmsCfgs[0].IsEnable = data[index++] != 0;
                            UInt16 chargecurrentwarnning = (UInt16)((data[index++] << 8) + data[index++]);
                            // Warning and protection currents are unsigned 16-bit values stored
                            // without scaling in Configs[0] and Configs[1].
                            BMSInstance.BmsCfgs[0].Configs[0].SetValue(chargecurrentwarnning);
                            UInt16 chargecurrentprotectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[0].Configs[1].SetValue(chargecurrentprotectvalue);
                            byte chargecurrentdelay = data[index++];
                            // The delay is the byte times 100, so 30 becomes 3000.
                            BMSInstance.BmsCfgs[0].Configs[2].SetValue(chargecurrentdelay * 100);
                        }
                        break;
                    }
                case (byte)0xDA: // 写入放电电流保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xDB: // 读取放电电流参数1
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // Discharge current settings go to BmsCfgs[2]; the 0xE3 and 0xE5
                            // replies fill further entries of the same row.
                            BMSInstance.BmsCfgs[2].IsEnable = data[index++] != 0;
                            // These two values are read as signed 16-bit numbers and stored as
                            // their magnitude, so bytes 0xFF, 0x38 are -200 and stored as 200.
                            // Bytes 0x80, 0x00 give -32768, for which Math.Abs throws
                            // OverflowException, and no catch surrounds this case.
                            Int16 dischargecurrentwarnning = (Int16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(dischargecurrentwarnning));
                            Int16 dischargecurrentprotectvalue = (Int16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(dischargecurrentprotectvalue));
                            byte dischargecurrentdelay = data[index++];
                            BMSInstance.BmsCfgs[2].Configs[2].SetValue(dischargecurrentdelay * 100);
                        }
                        break;
                    }
                case (byte)0xDC: // 写入1#温度保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xDD: // 读取1#温度保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // The first temperature reply fills two rows, FormCfg2[0] and
                            // FormCfg2[2], from one enable byte followed by six 16-bit values.
                            BMSInstance.FormCfg2[0].IsEnable = data[index++] != 0;
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            // Temperature thresholds are divided by 10, rounded to two decimals,
                            // and then 273 is subtracted, so a raw 3230 becomes 323 - 273 = 50.
                            BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(warnning / 10.0, 2) - 273).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(protectvalue / 10.0, 2) - 273).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(recovery / 10.0, 2) - 273).ToString());
                            // The second row has no enable byte of its own and copies the first
                            // row's state, so this reply switches both rows together.
                            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                            UInt16 warnning1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(warnning1 / 10.0, 2) - 273).ToString());
                            UInt16 protectvalue1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(protectvalue1 / 10.0, 2) - 273).ToString());
                            UInt16 recovery1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(recovery1 / 10.0, 2) - 273).ToString());
                        }
                        break;
                    }
                case (byte)0xDE: // 写入2#温度保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xDF: // 读取2#温度保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xDF fills FormCfg2[1] and FormCfg2[3] the same way, so the paired
                            // rows are 0 with 2 and 1 with 3.
                            BMSInstance.FormCfg2[1].IsEnable = data[index++] != 0;
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(warnning / 10.0, 2) - 273).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(protectvalue / 10.0, 2) - 273).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(recovery / 10.0, 2) - 273).ToString());
                            // FormCfg2[3] shares the enable byte read for FormCfg2[1].
                            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                            UInt16 warnning1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(warnning1 / 10.0, 2) - 273).ToString());
                            UInt16 protectvalue1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(protectvalue1 / 10.0, 2) - 273).ToString());
                            UInt16 recovery1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(recovery1 / 10.0, 2) - 273).ToString());
                        }
                        break;
                    }
                case (byte)0xE2: // 写入放电电流参数2
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xE3: // 读取放电电流参数2
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xE3 extends the discharge row BmsCfgs[2] with a signed 16-bit value
                            // stored as its magnitude in Configs[3], followed by a delay byte.
                            Int16 dischargecurrentbalance = (Int16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(dischargecurrentbalance));
                            byte dischargevalancedeslay = data[index++];
                            // This delay uses a factor of 25, not 100, so a byte of 8 becomes 200.
                            BMSInstance.BmsCfgs[2].Configs[4].SetValue((dischargevalancedeslay) * 25);
                        }
                        break;
                    }
                case (byte)0xE4: // 写入放电电流参数3
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xE5: // 读取放电电流参数3
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // Only the first payload byte is used, and the index is not advanced
                            // because nothing follows; it is multiplied by 25 into Configs[5], so
                            // 4 becomes 100.
                            byte dischargecurrentwarnningbalancedelay = data[index];
                            BMSInstance.BmsCfgs[2].Configs[5].SetValue(dischargecurrentwarnningbalancedelay * 25);
                        }
                        break;
                    }
                case (byte)0xA8: // 更新温度传感器类型参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xA0: // 读取温度传感器类型参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xA0 fills Configs[2] and Configs[3] of BmsCfgs[3]. The first value
                            // is divided by 1000 as a double, so 1500 gives 1.5, and the second is
                            // stored raw.
                            UInt16 templateBICO = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)templateBICO / 1000);
                            UInt16 templateNTC = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[3].Configs[3].SetValue(templateNTC);
                        }
                        break;
                    }
                case (byte)0xB5: // 更新SOC SOH参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xB6: // 读取SOC，SOH参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xB6 fills Configs[0] and Configs[1] of BmsCfgs[3], the same row
                            // that 0xA0 completes. The first value is divided by 1000, so 1000
                            // becomes 1.0, and the second is stored raw.
                            UInt16 SOC = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)SOC / 1000);
                            UInt16 SOH = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[3].Configs[1].SetValue(SOH);
                        }
                        break;
                    }
                case (byte)0xAE: // 更新系统其他参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xAF: // 读取系统其他参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xAF fills BmsCfgs[1] with a 16-bit value divided by 1000, a raw
                            // 16-bit value and a raw byte, in that order.
                            UInt16 SeriesNum = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)SeriesNum / 1000);
                            UInt16 Capacity = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.BmsCfgs[1].Configs[1].SetValue(Capacity);
                            byte Circulation = data[index++];
                            BMSInstance.BmsCfgs[1].Configs[2].SetValue(Circulation);
                        }
                        break;
                    }
                case (byte)0xE0: // 更新环境温度参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                    }
                case (byte)0xE1: // 读取环境温度参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xE1 fills the single row FormCfg2[4] with its own enable byte and
                            // three thresholds, using the same divide-by-10-minus-273 conversion,
                            // so a raw 2930 gives 20.
                            BMSInstance.FormCfg2[4].IsEnable = data[index++] != 0;
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(warnning / 10.0, 2) - 273).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(protectvalue / 10.0, 2) - 273).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(recovery / 10.0, 2) - 273).ToString());
                        }
                        break;
                    }
                case (byte)0xE6: // 写入功率模块温度保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            // This write reply clears ShowExecuting before checking num, unlike
                            // the earlier writes, which clear it only on error.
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
                            // The progress text is cleared instead of advanced, which ends the
                            // step display after this reply.
                            BMSInstance.ReadStatu = string.Empty;
                        }
                        break;
                    }
                case (byte)0xE7: // 读取功率模块温度保护参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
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
                            var data = _rpack.Bytes;
                            int index = 0;
                            // 0xE7 fills the later FormCfg2 slots in reverse order: the first
                            // block goes to FormCfg2[6] and the second to FormCfg2[5], which
                            // shares the enable byte.
                            BMSInstance.FormCfg2[6].IsEnable = data[index++] != 0;
                            UInt16 warnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(warnning / 10.0, 2) - 273).ToString());
                            UInt16 protectvalue = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(protectvalue / 10.0, 2) - 273).ToString());
                            UInt16 recovery = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(recovery / 10.0, 2) - 273).ToString());
                            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                            UInt16 warnning1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(warnning1 / 10.0, 2) - 273).ToString());
                            UInt16 protectvalue1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(protectvalue1 / 10.0, 2) - 273).ToString());
                            UInt16 recovery1 = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(recovery1 / 10.0, 2) - 273).ToString());
                        }
                        break;
                    }
                case (byte)0xA6: // 读取后台设置的单体电压超压报警参数
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            var data = _rpack.Bytes;
                            int index = 0;
                            // Three unsigned 16-bit values are multiplied by 10 and assigned to
                            // SetValue as a property here, whereas the BmsCfgs rows call SetValue
                            // as a method; a raw 500 becomes 5000.
                            UInt16 DCMaxWarnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.SystemCfgs[5].Configs[0].SetValue = DCMaxWarnning * 10;
                            UInt16 DCMinWarnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.SystemCfgs[5].Configs[1].SetValue = DCMinWarnning * 10;
                            UInt16 ACMaxWarnning = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.SystemCfgs[5].Configs[2].SetValue = ACMaxWarnning * 10;
                            // ShowSuccess pulses for one second without any check of num.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                case (byte)0xED: // 读取绝缘保护
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            var data = _rpack.Bytes;
                            int index = 0;
                            // A single 16-bit value is stored unscaled in
                            // SystemCfgs[3].Configs[0], followed by the same one-second success
                            // pulse.
                            UInt16 re = (UInt16)((data[index++] << 8) + data[index++]);
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = re;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }
                case (byte)0xEB: // 读取协议模式
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            int index = 0;
                            // A protocol-mode reply must be exactly three bytes: CAN code, RS485
                            // code and mode. Any other length sets all three settings to -1.
                            if (data.Length == 3)
                            {
                               byte CANCode = data[index++];
                               byte RS485Code = data[index++];
                               BMSInstance.ProtocolSetting.Mode = data[index++];
                                // Codes are looked up by position in CANProtocolCodes and
                                // RS485ProtocolCodes. The loops do not break, so with duplicate
                                // codes the last match wins, and with no match the previous index
                                // stays in place.
                                for (int i = 0; i < CANProtocolCodes.Count(); i++)
                                {
                                    if (CANProtocolCodes[i].Code == CANCode)
                                    {
                                        BMSInstance.ProtocolSetting.CanProtocol = i;
                                    }
                                }
                                for (int i = 0; i < RS485ProtocolCodes.Count(); i++)
                                {
                                    if (RS485ProtocolCodes[i].Code == RS485Code)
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
                    }
                case (byte)0x60: // 请求协议列表
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            int index = 0;
                            // The protocol list reply is count-prefixed twice: a CAN count and
                            // that many bytes, then an RS485 count and that many bytes. Payload 2,
                            // 10, 11, 1, 5 adds two CAN items built from 10 and 11 and one RS485
                            // item built from 5.
                            byte CANNum = data[index++];
                            BMSInstance.CANProtocolNumber = CANNum;
                            // Items are appended to the existing lists, which are not cleared
                            // first, so a repeated request adds the entries again.
                            for (int i = 0; i < CANNum; i++)
                            {
                                BMSInstance.CANProtocolList.Add(new RalvaTix.Model.Setting.ProtocolItem(data[index++]));
                            }
                            byte RS485Num = data[index++];
                            BMSInstance.RS485ProtocolNumber = RS485Num;
                            for (int i = 0; i < RS485Num; i++)
                            {
                                BMSInstance.RS485ProtocolList.Add(new RalvaTix.Model.Setting.ProtocolItem(data[index++]));
                            }
                        }
                        break;
                    }
                case (byte)0x61: // 请求获取协议名称
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            int index = 0;
                            string ProtocolName = string.Empty;
                            // Num, the first payload byte, is the number of names in the reply;
                            // the names are then located by scanning for their serial bytes.
                            byte Num = data[index++];
                            byte PackNo = _rpack.PACKCOMMAND[0];
                            // PACKCOMMAND holds the request context: byte 1 selects the CAN list
                            // (0) or the RS485 list (1), byte 2 is the requested count, and the
                            // bytes from index 3 on are the requested serials in order.
                            byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                            // Names are applied only if the reply's count matches the requested
                            // count; otherwise the reply is acknowledged but no name changes.
                            if (_rpack.PACKCOMMAND[1] == 0 && Num == _rpack.PACKCOMMAND[2])
                            {
                                for (int i = 0; i < Num; i++)
                                {
                                    // First requires every requested serial to exist in
                                    // CANProtocolList; a serial missing from the list makes First
                                    // throw InvalidOperationException, and no catch surrounds this
                                    // case.
                                    var item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]); // 获取目标数据项
                                    int indexa = BMSInstance.CANProtocolList.IndexOf(item); // 获取目标数据项的索引
                                    // Each serial is searched from the current position, so names
                                    // are expected in request order. With data 2, 0x0A, 'A', 'B',
                                    // 0, 0x0B, 'C' and serials 0x0A, 0x0B, the first name spans
                                    // indexes 2 to 3 and becomes 'AB'. The next search starts at
                                    // the terminator at 4, finds 0x0B at 5, and, with no later 0,
                                    // takes 'C' up to the end.
                                    int sindex = Array.IndexOf(data, serials[i], index);
                                    // A serial not found after the current position clears that
                                    // item's name, and the scan position stays where it was.
                                    if (sindex == -1)
                                    {
                                        BMSInstance.CANProtocolList[indexa].ProtocolName = null;
                                        continue;
                                    }
                                    index = sindex;
                                    // The name ends at the next 0 byte after the serial; without
                                    // one, it runs to the end of the payload.
                                    int eindex = Array.IndexOf(data, (byte)0x00, index + 1);
                                    if (eindex == -1)
                                    {
                                        eindex = data.Length;
                                    }
                                    // The position moves to the terminator, so the next serial
                                    // search skips this name's bytes.
                                    index = eindex;
                                    // The name bytes are those strictly between the serial byte
                                    // and its terminator; a serial followed immediately by 0 gives
                                    // an empty name.
                                    var pn = data.Skip(sindex + 1).Take(eindex - sindex - 1).ToArray();
                                    // The encoding is chosen by the first byte. A hex string
                                    // starting with E means a first byte from 0xE0 to 0xEF, which
                                    // is decoded as UTF-8; any other first byte, or an empty name,
                                    // is decoded as GB2312.
                                    if (!BitConverter.ToString(pn).Replace("-", "").StartsWith("E"))
                                    {
                                        ProtocolName = Encoding.GetEncoding("GB2312").GetString(pn);
                                    }
                                    else
                                    {
                                        ProtocolName = Encoding.UTF8.GetString(pn);
                                    }
                                    BMSInstance.CANProtocolList[indexa].ProtocolName = ProtocolName;
                                }
                            }
                            else if (_rpack.PACKCOMMAND[1] == 1 && Num == _rpack.PACKCOMMAND[2])
                            {
                                // The RS485 branch repeats the same scan against RS485ProtocolList
                                // when PACKCOMMAND[1] is 1.
                                for (int i = 0; i < Num; i++)
                                {
                                    var item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]); // 获取目标数据项
                                    int indexa = BMSInstance.RS485ProtocolList.IndexOf(item); // 获取目标数据项的索引
                                    int sindex = Array.IndexOf(data, serials[i], index);
                                    if (sindex == -1)
                                    {
                                        BMSInstance.RS485ProtocolList[indexa].ProtocolName = null;
                                        continue;
                                    }
                                    index = sindex;
                                    int eindex = Array.IndexOf(data, (byte)0x00, index + 1);
                                    if (eindex == -1)
                                    {
                                        eindex = data.Length;
                                    }
                                    index = eindex;
                                    var pn = data.Skip(sindex + 1).Take(eindex - sindex - 1).ToArray();
                                    if (!BitConverter.ToString(pn).Replace("-", "").StartsWith("E"))
                                    {
                                        ProtocolName = Encoding.GetEncoding("GB2312").GetString(pn);
                                    }
                                    else
                                    {
                                        ProtocolName = Encoding.UTF8.GetString(pn);
                                    }
                                    BMSInstance.RS485ProtocolList[indexa].ProtocolName = ProtocolName;
                                }
                            }
                        }
                        break;
                    }
                case (byte)0x62: // 请求设置协议
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<RalvaTix.Model.TaskManager>().Analysed = true;
                            var data = _rpack.Bytes;
                            int index = 0;
                            // A set-protocol reply must be exactly two bytes, CAN serial then
                            // RS485 serial, matched against ProtocolSerial in the loaded lists;
                            // because of the break, the first match wins.
                            if (data.Length == 2)
                            {
                                byte CANSerial = data[index++];
                                for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                                {
                                    if (BMSInstance.CANProtocolList[i].ProtocolSerial == CANSerial)
                                    {
                                        BMSInstance.ProtocolSetting.CanProtocol = i;
                                        break;
                                    }
                                }
                                byte RS485Serial = data[index++];
                                for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                                {
                                    if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == RS485Serial)
                                    {
                                        BMSInstance.ProtocolSetting.RS485Protocol = i;
                                        break;
                                    }
                                }
                                // Mode is set to -2 in both branches, unlike 0xEB, where a bad
                                // length sets it to -1.
                                BMSInstance.ProtocolSetting.Mode = -2;
                            }
                            else
                            {
                                // A wrong length clears both protocol selections to -1.
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -2;
                            }
                        }
                        break;
                    }
                default: // 写入配置
                    {
                        if (_rpack.Bytes != null)
                        {
                            // Any unlisted command is treated as a write acknowledgement. A
                            // nonzero num shows ShowErr for two seconds and breaks out before the
                            // acknowledgement pair, so communication and Analysed keep their
                            // previous values.
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                });
                                break;
                            }
                            // Only a zero num reaches the acknowledgement and the one-second
                            // ShowSuccess pulse; this case never touches ShowExecuting or the
                            // progress text.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
        }
    }
}
