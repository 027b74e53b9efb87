/*
 * Decodes one reply frame from the battery board, chosen by its command byte, and writes the
 * decoded values into the shared BMSInstance state that the views bind to. Accepted replies
 * usually set TaskManager.communication to 0 and Analysed to true. Rejected 0x42 and 0x44 frames
 * instead set IsRun to Fail and add one to TaskManager.errIndex. Bound collections are changed
 * through DispatcherHelper, while short status flags such as ShowSuccess and ShowErr are raised
 * and lowered on thread-pool tasks. Paired write acknowledgements and read replies, mostly in the
 * 0xD0 to 0xE7 range, form a configuration exchange whose progress in ReadStatu counts up to 14 of
 * 15 before the last pair clears it.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model.Monitoring;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight.Threading;
using System.Collections.ObjectModel;
using RalvaTix.Model;
using System;
using System.Windows;
using RalvaTix.Model.Setting;
using System.Threading.Tasks;
using System.Threading;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V29 : RS232Protocal
    {
        /// <summary>
        /// Handles one received frame by switching on _rpack.cmd. Payloads are read with an index
        /// that moves forward. Two-byte fields are big-endian because C# evaluates the left operand
        /// of (b[i++] &lt;&lt; 8) + b[i++] first, so bytes 0x0C, 0xE4 give 3300. When _rpack.Bytes
        /// is null, no branch writes TaskManager.communication or Analysed. For many commands
        /// _rpack.num holds a result code, and any nonzero value is reported through the two-second
        /// ShowErr pulse.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            byte cmd = _rpack.cmd;
            // Read replies decode their payload into BMSInstance. Write acknowledgements only
            // check _rpack.num and move the progress text on. Unknown codes fall to the default
            // branch, which decodes nothing.
            switch (cmd)
            {
                // Pack-count reply. The payload must hold at least one byte, because its first
                // byte goes straight to BMSInstance.InitPACKS before the frame is marked as
                // analysed.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                // Analog frame of the selected pack. It is accepted only when the cell voltages
                // roughly add up to the reported pack total. Only then are the monitoring slot,
                // the cell list, the temperature list and the analysed flag updated.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // PACKAnalog is built from the payload, the frame address and InfoLen.
                        // Only its first pack entry is read below, so a frame always updates the
                        // slot of BMSInstance.SelectPack.
                        PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes,_rpack.adr,_rpack.InfoLen);
                        // If the first pack entry is null, the else branch further down logs it as
                        // a length error and counts a failure.
                        if (packAnalog!=null && packAnalog.packs[0] != null)
                        {
                            double sumd = 0;
                            // CurrentAdr is taken from the frame before the plausibility check, so
                            // it changes even when the frame is rejected a few steps later.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            // Sums the individual cell readings so they can be compared with the
                            // total the board reports for the whole pack.
                            foreach (var d in packAnalog.packs[0].SingleBatteryVoltages)
                            {
                                sumd += d;
                            }
                            // The frame is rejected when the cells do not add up to within 20
                            // percent of the pack total. With PackAllVoltage 52000 the sum must
                            // lie between 41600 and 62400. A sum of 41000 logs the failure, sets
                            // IsRun to Fail and raises errIndex, and every monitoring value from
                            // the previous accepted frame stays in place.
                            if (sumd < packAnalog.packs[0].PackAllVoltage*0.8|| sumd > packAnalog.packs[0].PackAllVoltage * 1.2)
                            {
                                // Writing the log line depends on SysConfig.Log. IsRun and
                                // errIndex are updated whether or not logging is enabled.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析" + "42" + "命令失败，总电压有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                            else
                            {
                                // MonitoringData is indexed by SelectPack minus one, so SelectPack
                                // is 1-based and must be at least 1. The pack total is divided by
                                // 1000, so 52000 becomes 52.0. The current is divided by 100, so
                                // -1250 becomes -12.5.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[0].PackAllVoltage / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent =packAnalog.packs[0].PackCurrent / 100.0;
                                // SOH, SOC, cycle count and the capacities are copied as received,
                                // with no scaling.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[0].PackFullyCapacity;
                                // The independent voltage and current use the same scaling as the
                                // pack values: 1/1000 for voltage and 1/100 for current.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = packAnalog.packs[0].IndependentVoltage / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = packAnalog.packs[0].IndependentCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllFullCapacity = packAnalog.packs[0].AllFullyCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllRemainCapacity = packAnalog.packs[0].AllRemainingCapacity;

                                // The cell list is rebuilt only when the frame reports at least
                                // one cell. With a count of zero the previous list and the
                                // previous extremes stay.
                                if (packAnalog.packs[0].BatteryNum > 0)
                                {
                                    // SingleBatteries is an ObservableCollection bound to the
                                    // view, so it is rebuilt through the dispatcher. Off the UI
                                    // thread the lambda is queued, so the extremes and
                                    // CurrentMonitoringData below can be set before the rebuilt
                                    // list appears.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // Alarm and balance flags come from the 0x44 frame, so
                                        // they are kept across a rebuild by index. Cells past the
                                        // old count fall back to alarm value 0 and no balance
                                        // flag.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            // Copies the old alarm values and balance flags in
                                            // cell order before Clear removes the items that hold
                                            // them.
                                            ObservableCollection<PACKData.AlarmEnum> tmps = new ObservableCollection<PACKData.AlarmEnum>();
                                            ObservableCollection<bool> tmps1 = new ObservableCollection<bool>();
                                            foreach (SingleBatteryVoltage item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                tmps.Add(item.Alarm);
                                                tmps1.Add(item.IsBalanced);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            // Cells are numbered from 1. With BatteryNum 16 the
                                            // list becomes cells 1 to 16, each taking its voltage
                                            // from the same position of SingleBatteryVoltages.
                                            for (int j = 0; j < packAnalog.packs[0].BatteryNum; j++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage((j + 1), packAnalog.packs[0].SingleBatteryVoltages[j], (PACKData.AlarmEnum)(j < tmps.Count ? tmps[j] : 0), j < tmps1.Count && tmps1[j]));
                                            }
                                        }
                                        else
                                        {
                                            // This branch runs when the pack's list is still
                                            // empty. Cells are created with the
                                            // SingleBatteryVoltage constructor that takes only a
                                            // number and a voltage, and a later 0x44 frame sets
                                            // their alarms and balance flags.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int j = 0; j < packAnalog.packs[0].BatteryNum; j++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage((j + 1), packAnalog.packs[0].SingleBatteryVoltages[j]));
                                            }

                                        }
                                    });
                                    // The extremes come from the decoded array, not from the
                                    // rebuilt collection, so they are correct even while the UI
                                    // rebuild is still queued.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Min();
                                    // Indexes are 1-based to match the cell numbers. Array.IndexOf
                                    // returns the first match, so with voltages {3300, 3350, 3350}
                                    // MaxSingleIndex is 2 and MinSingleIndex is 1.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    // With a maximum of 3350 and a minimum of 3300 the spread is
                                    // 50, in the same raw units as the cell readings.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;

                                }
                                // The temperature list is rebuilt only when at least one sensor is
                                // reported, using the same dispatcher approach as the cell list.
                                if (packAnalog.packs[0].TemperatureNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // When a list already exists, each sensor's alarm value is
                                        // carried over by position, as it is for the cells.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            ObservableCollection<PACKData.AlarmEnum> tmps = new ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (TemperatureInfo item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                tmps.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int j = 0; j < packAnalog.packs[0].TemperatureNum; j++)
                                            {
                                                // The last two sensors get fixed labels. With
                                                // TemperatureNum 6, entries 0 to 3 are named
                                                // TemperatureHeader plus 1 to 4, entry 4 gets the
                                                // MOS header and entry 5 the environment header.
                                                if (j < packAnalog.packs[0].TemperatureNum - 2)
                                                {

                                                    // Each raw reading is offset by 2730 and scaled by
                                                    // 0.1, then rounded to one decimal. A reading of
                                                    // 2980 gives (2980 - 2730) * 0.1 = 25.0, and 2700
                                                    // gives -3.0.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (j + 1), Math.Round((packAnalog.packs[0].Temperatures[j] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(j < tmps.Count() ? tmps[j] : 0)));
                                                }
                                                else if (j == packAnalog.packs[0].TemperatureNum - 2)
                                                {
                                                    // The second to last sensor uses the
                                                    // MOSTemperatureHeader resource string and keeps its
                                                    // alarm value by position like the others.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[j] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(j < tmps.Count() ? tmps[j] : 0)));
                                                }
                                                else if (j == packAnalog.packs[0].TemperatureNum - 1)
                                                {
                                                    // The last sensor uses the ENVTemperatureHeader
                                                    // resource string.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[j] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(j < tmps.Count() ? tmps[j] : 0)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // First fill for this pack. Entries use the
                                            // TemperatureInfo constructor without an alarm
                                            // argument, and a later 0x44 frame applies their
                                            // alarms.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int j = 0; j < packAnalog.packs[0].TemperatureNum; j++)
                                            {
                                                if (j < packAnalog.packs[0].TemperatureNum - 2)
                                                {

                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (j + 1), Math.Round((packAnalog.packs[0].Temperatures[j] - 2730) * 0.1, 1)));
                                                }
                                                else if (j == packAnalog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[j] - 2730) * 0.1, 1)));
                                                }
                                                else if (j == packAnalog.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[j] - 2730) * 0.1, 1)));
                                                }
                                            }
                                        }
                                    });
                                }
                                // Points the current view at the selected pack's slot. The scalar
                                // fields are already written at this point, but the cell and
                                // temperature lists may still be waiting on the dispatcher.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                // Only an accepted frame marks the exchange as analysed. Both
                                // rejection paths leave Analysed untouched and add to errIndex
                                // instead.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            
                        }
                        else
                        {
   
                            // This path handles a missing first pack entry. It is counted exactly
                            // like a rejected voltage sum.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析" + "42" + "命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                    }
                    break;
                // Alarm and status frame of the selected pack. It sets per-cell and per-sensor
                // alarms and the balance flags, the switch states, and the fault, protection and
                // warning texts. When parallel monitoring is on, it can also store one history
                // row.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        // Parsing, copying and the history write all sit inside this try. Any
                        // exception is logged with its text and counted as a failed frame instead
                        // of leaving the method.
                        try
                        {
                            // PACKAlarms is built from the payload, the address and InfoLen, and
                            // only its first pack entry is used.
                            PACKAlarms pa = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            if (pa!=null && pa.packs[0]!=null)
                            {
                                // VAlarm takes the pack-voltage alarm value decoded from this
                                // frame.
                                BMSInstance.VAlarm = pa.packs[0].PACKAllVoltage;
                                #region 均衡状态
                                //字段：均衡状态1（单个PACK最多支持16节电池均衡状态）
                                //字段：均衡状态2（单个PACK最多支持16节电池均衡状态）
                                bool[] BalancedStatus = BalancedStatus2Array(new byte[] { pa.packs[0].EqualisationStates1, pa.packs[0].EqualisationStates2 });
                                #endregion
                                //字段:单节电池报警字节数(X)
                                //说明:每节电池（包含0V节点）报警字节的bit位定义4.单个电池报警解释，"X=0，无数据"
                                if (pa.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == pa.packs[0].SingleBatteryAlarms.Length)
                                {
                                    // Alarms are copied only when the alarm count equals the
                                    // current cell list length. If a 0x42 rebuild with a different
                                    // count is still queued, this frame's cell alarms are skipped
                                    // instead of landing on the wrong cells.
                                    for (int j = 0; j < pa.packs[0].SingleBatteryAlarms.Length; j++)
                                    {
                                        // Writing into the existing items keeps the bound list in
                                        // place. The next 0x42 rebuild then carries these values
                                        // over by position.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[j].Alarm = pa.packs[0].SingleBatteryAlarms[j];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[j].IsBalanced = BalancedStatus[j];
                                    }
                                }
                                //字段：温度报警字节数(Y)
                                //说明:每路温度报警字节的bit位定义5.温度报警解释
                                if (pa.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == pa.packs[0].TemperatureAlarms.Length)
                                {
                                    // Temperature alarms need the same exact count match. That
                                    // count includes the MOS and environment entries that the 0x42
                                    // frame appends at the end.
                                    for (int j = 0; j < pa.packs[0].TemperatureAlarms.Length; j++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[j].Alarm = pa.packs[0].TemperatureAlarms[j];
                                    }
                                }


                                #region 开关状态
                                // ProtectStates2 bit 7 (0x80) means fully charged. ProtectStates3
                                // bit 0 sets BTStatus and bit 1 sets WIFIStatus, so ProtectStates3
                                // = 0x03 sets both.
                                BMSInstance.PackStates.FullyCharge = (pa.packs[0].ProtectStates2 & 0x80) == 0x80;
                                BMSInstance.PackStates.BTStatus = (pa.packs[0].ProtectStates3 & 0x01) == 0x01;
                                BMSInstance.PackStates.WIFIStatus = (pa.packs[0].ProtectStates3 & 0x02) == 0x02;
                                // InstructionsStates packs several flags: bit 1 charge MOS, bit 2
                                // discharge MOS, bit 7 heater, bit 5 ACin and bit 0 Limit. For
                                // 0x86 the charge MOS, discharge MOS and heater read true and the
                                // rest false.
                                BMSInstance.PackStates.UpdateChargeMOSState((pa.packs[0].InstructionsStates & 0x02) == 0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((pa.packs[0].InstructionsStates & 0x04) == 0x04);
                                BMSInstance.PackStates.Heater = (pa.packs[0].InstructionsStates & 0x80) == 0x80;

                                BMSInstance.PackStates.ACin = (pa.packs[0].InstructionsStates & 0x20) == 0x20;//交流检测
                                
                                BMSInstance.PackStates.Limit = (pa.packs[0].InstructionsStates & 0x01) == 0x01;//限流

                                // ControlStates bit 6 (0x40) sets the system lock enable through
                                // its update method rather than a plain property.
                                BMSInstance.PackStates.UpdateSystemLockEnable((pa.packs[0].ControlStates & 0x40) == 0x40);

                                // These two flags use the signed current from the last accepted
                                // 0x42 frame, not anything in this alarm frame. 12.5 sets the
                                // charge flag, -12.5 sets the discharge flag, and exactly 0 clears
                                // both.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;//进入正常大电流充电 启用充电
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;//进入正常大电流放电 启用放电

                                // The LED alarm and limit enables are inverted: a set bit 5 (0x20)
                                // or bit 4 (0x10) means disabled. ControlStates 0x21 therefore
                                // gives LED alarm off, limit on, and beep alarm on from bit 0.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((pa.packs[0].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(!((pa.packs[0].ControlStates & 0x10) == 0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable((pa.packs[0].ControlStates & 0x01) == 0x01);
                                #endregion
                                // The fault, protection and warning texts are built from the
                                // status bytes and kept per pack, then copied into the Current
                                // properties the view shows. The protection text uses four bytes,
                                // including InstructionsStates and ProtectStates3.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(pa.packs[0].ErrStates, pa.packs[0].ErrStates2);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(pa.packs[0].ProtectStates1, pa.packs[0].ProtectStates2, pa.packs[0].InstructionsStates, pa.packs[0].ProtectStates3);
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(pa.packs[0].AlarmStates1, pa.packs[0].AlarmStates2);
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                // With parallel monitoring on, each 0x44 frame can add one row to
                                // the history grid and, optionally, to the database.
                                if (BMSInstance.ParallerMonitoringEnable)//存储 多机监控
                                {
                                    // A row is considered when polling is off, when only one pack
                                    // exists, or when polling has moved to a pack other than the
                                    // one held in the pack field. pack is set to SelectPack below,
                                    // so during multi-pack polling two frames in a row for the
                                    // same pack store only one row.
                                    if (BMSInstance.IsPolling == false || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling != false) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling!=false))//当前不是轮询等后面需要手动切换的时候会用到
                                    {
                                        // The first byte of _rpack.PACKCOMMAND must equal
                                        // SelectPack. A reply whose first command byte names
                                        // another pack is not recorded.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            pack = BMSInstance.SelectPack;
                                            TaskManager tm = SimpleIoc.Default.GetInstance<TaskManager>();
                                            // GenColumn is sent only while TaskManager.GenedColumn
                                            // is false, so the history grid gets its columns
                                            // before the first row is added. The flag is then set
                                            // to true.
                                            if (tm.GenedColumn == false)
                                            {
                                                Messenger.Default.Send(new object(), "GenColumn");
                                                tm.GenedColumn = true;
                                            }
                                            // The row is a snapshot of the monitoring slot filled
                                            // by earlier 0x42 frames plus the texts computed
                                            // above. Index is the next 1-based row number, so with
                                            // 9 rows stored it becomes 10.
                                            SinglePackData tmp = new SinglePackData();
                                            tmp.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            tmp.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            tmp.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            tmp.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // The timestamp is the local time when this frame is
                                            // handled, written with the current culture's default
                                            // format.
                                            tmp.DataTime = DateTime.Now.ToString();
                                            tmp.PackNo = BMSInstance.SelectPack;
                                            tmp.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            tmp.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;



                                            tmp.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            tmp.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            tmp.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            tmp.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            tmp.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;

                                            // Cell voltages and temperatures are copied in list
                                            // order. Their counts set the table columns when the
                                            // first row creates the table.
                                            foreach (SingleBatteryVoltage item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                tmp.SingleBMSVoltages.Add(item.Voltage);
                                            }
                                            foreach (TemperatureInfo item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                tmp.Temperatures.Add(item.Temperature);
                                            }
                                            // When Write2DBEnable is on, the first row creates a
                                            // table named from the local time in yyyyMMddHHmmss
                                            // form, with columns sized from that row's counts.
                                            // Later rows are inserted into the same table because
                                            // CreatedTable stays true.
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (tm.CreatedTable == false)
                                                {
                                                    tm.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    tm.CreateTable(tmp.SingleBMSVoltages.Count(), tmp.Temperatures.Count());
                                                    tm.CreatedTable = true;
                                                }
                                                tm.InsertData(tmp);
                                            }
                                            // The row is added on the UI thread, and ScrollLast is
                                            // sent from there after the add, so the grid moves to
                                            // the newest row. The database insert above runs on
                                            // the calling thread before this.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(tmp);
                                                Messenger.Default.Send(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                }
                                // Marks the exchange as analysed only after all state from the
                                // alarm frame has been applied.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                // This path handles a missing first pack entry. It is counted as a
                                // failure like the exception path below.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析" + "44" + "命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                        catch (Exception e)
                        {
                            // The exception text goes into the log only when logging is on. IsRun
                            // and errIndex are updated in every case.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析" + "44" + "命令失败,丢弃，" + e.ToString());
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                    }
                    break;
                // BMS firmware version. The payload must be exactly 20 bytes. Any other length
                // returns without marking the frame analysed.
                case 0xC1://BMS 固件版本
                    {
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // NUL padding and every space are removed, so 'AB 12' followed by NUL
                            // bytes becomes 'AB12'.
                            string dt = Encoding.ASCII.GetString(_rpack.Bytes,0,20)?.Replace("\0", "").Replace(" ", "");
                            BMSInstance.SoftWareVersion = dt;
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                // Firmware and hardware versions in one reply. The last 10 bytes hold the hardware
                // version and all bytes before them go to PACESoftWareVersion.
                case 0xC6://PACE  固件版本
                    {
                        if (_rpack.Bytes!=null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // With a 30-byte payload, bytes 0 to 19 are the software text and
                            // bytes 20 to 29 the hardware text. The payload needs at least 10
                            // bytes for this offset to make sense.
                            var e1 = _rpack.Bytes.Length - 10;
                            string dt = Encoding.ASCII.GetString(_rpack.Bytes,0, e1)?.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACESoftWareVersion = dt;
                            string hw = Encoding.ASCII.GetString(_rpack.Bytes, e1, 10)?.Replace("\0", "").Replace(" ", "");
                            BMSInstance.HardwareVersion= hw;
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                // Board and pack information text. The payload must be exactly 40 bytes, otherwise
                // the method returns without marking the frame analysed.
                case 0xC2:
                    {
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // charCount is half of InfoLen, so InfoLen counts two units per
                            // payload byte. InfoLen 80 gives 40 characters: characters 0 to 19 go
                            // to BMSInfo and 20 to 39 to PACKInfo.
                            int charCount = _rpack.InfoLen / 2;
                            var hasPackInfo = false;
                            // packInfoLength is charCount minus 20, so the bound test inside the
                            // loop holds for every character past the first 20.
                            var packInfoLength = charCount - 20;
                            string BMSInfo = string.Empty;
                            string PACKInfo = string.Empty;
                            for (int i = 0; i < charCount; i++)
                            {
                                
                                if (i <= 19)
                                {
                                    // Each step decodes the whole payload as ASCII and takes one
                                    // character, so loop index i takes the character at byte i.
                                    string s1 = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    BMSInfo += s1;
                                }
                                else
                                {
                                    hasPackInfo = true;
                                    if ((i - 20) < packInfoLength)
                                    {
                                        string s2 = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        PACKInfo += s2;
                                    }
                                }
                            }

                            BMSInfo = BMSInfo?.Replace("\0", "").Replace(" ", "");
                            
                            // PACKInfo is replaced only when charCount is over 20. Otherwise the
                            // previous BMSInstance.PACKInfo is kept, while BMSInfo is always
                            // replaced.
                            if (hasPackInfo)
                            {
                                PACKInfo = PACKInfo?.Replace("\0", "").Replace(" ", "");
                                BMSInstance.PACKInfo = PACKInfo;
                            }
                            BMSInstance.BMSInfo = BMSInfo;
                        }
                        else
                        {
                            return;
                        }
           
                    }
                    break;
                // One stored record per frame while BMSInstance.IsReadBoardRecords is on. A null
                // or empty payload, or any decoding error, turns record reading off and resumes
                // polling.
                case 0xA1://存储记录
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A zero-length payload marks the end of the stored records: reading is
                        // switched off and normal polling resumes through ContinuePolling(true).
                        if (_rpack.Bytes.Length == 0)
                        {
                            BMSInstance.IsReadBoardRecords = false;
                            SimpleIoc.Default.GetInstance<TaskManager>().ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            // Each decoded record becomes a SinglePackData row for BoardData,
                            // tagged with the currently selected pack.
                            byte[] records = _rpack.Bytes;
                            SinglePackData data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            int index = 0;
                            string recordTime = string.Empty;
                            // The timestamp is six bytes: year offset from 2000, month, day, hour,
                            // minute and second. They are written without zero padding, so a month
                            // byte of 3 appears as 3, not 03, unlike the padded 0xB1 time.
                            recordTime += (records[index++] + 2000);
                            recordTime += "-";
                            recordTime += records[index++].ToString();
                            recordTime += "-";
                            recordTime += records[index++].ToString();
                            recordTime += " ";
                            recordTime += records[index++].ToString();
                            recordTime += ":";
                            recordTime += records[index++].ToString();
                            recordTime += ":";
                            recordTime += records[index++].ToString();
                            data.DataTime = recordTime;
                            // Index is the next 1-based row number in BoardData at decode time.
                            data.Index = BMSInstance.BoardData.Count() + 1;

                            // After the timestamp come a count byte and that many big-endian cell
                            // voltages, then a count byte and that many big-endian temperatures.
                            // Next are four two-byte values: current, total voltage, remaining
                            // capacity and full capacity. Six status bytes follow.
                            int voltageNum = records[index++];
                            for (int i = 0; i < voltageNum; i++)
                            {
                                data.SingleBMSVoltages.Add((ushort)((records[index++] << 8) + records[index++]));
                            }
                            int temperatureNum = records[index++];
                            for (int i = 0; i < temperatureNum; i++)
                            {
                                // Temperatures use the 2730 offset and tenths scaling of the 0x42
                                // frame, so bytes 0x0B, 0xA4 give (2980 - 2730) / 10.0 = 25.0.
                                double temperature = ((ushort)((records[index++] << 8) + records[index++]) - 2730) / 10.0;
                                data.Temperatures.Add(temperature);
                            }
                            // The current is read as signed 16 bits, so bytes 0xFB, 0x1E give
                            // -1250 and then -12.5. The total voltage is divided by 1000 and both
                            // capacities are multiplied by 10.
                            data.Current = (short)((records[index++] << 8) + records[index++]) / 100.0;
                            data.TotalVoltage = (ushort)((records[index++] << 8) + records[index++]) / 1000.0;
                            data.RemainingCapacity = (ushort)((records[index++] << 8) + records[index++]) * 10;
                            data.FullCapacity = (ushort)((records[index++] << 8) + records[index++]) * 10;
                            // SOC is the remaining share of the full capacity, rounded to a whole
                            // percent and clamped to 0 to 100. A remaining capacity above the full
                            // one therefore shows 100.
                            double soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100.0, 0);
                            if (soc > 100)
                            {
                                soc = 100;
                            }
                            if (soc < 0)
                            {
                                soc = 0;
                            }
                            data.SOC = soc;
                            // The six status bytes come in fixed order: two protection bytes, one
                            // fault byte, two alarm bytes, then the instruction state byte.
                            byte protectStates1 = records[index++];
                            byte protectStates2 = records[index++];
                            byte errStates = records[index++];
                            byte alarmStates1 = records[index++];
                            byte alarmStates2 = records[index++];
                            byte instructionsStates = records[index++];
                            // Max and Min need at least one cell voltage. An empty list throws,
                            // which reaches the catch below and ends record reading.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                            // A record has one fault byte and no ProtectStates3. So the text
                            // helpers get 0 for the second fault byte and null for the fourth
                            // protection byte.
                            data.ErrMsg = GetFaultStr(errStates, 0);
                            data.ProtectMsg = GetProtectStr(protectStates1, protectStates2, instructionsStates, null);
                            data.WarnningMsg = GetAlarmStr(alarmStates1, alarmStates2);
                            // GenBoardColumn sends the voltage and temperature counts so the
                            // record grid can build its columns. It is sent for every record while
                            // isGenedSaveRecordsCloumn is false.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                            // The row is added on the UI thread, then ScrollLast1 moves the record
                            // grid to it.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // Any decoding error, such as a payload shorter than its counts
                            // require, stops record reading the same way the empty end-of-records
                            // frame does.
                            BMSInstance.IsReadBoardRecords = false;
                            SimpleIoc.Default.GetInstance<TaskManager>().ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends record reading and resumes polling.
                        BMSInstance.IsReadBoardRecords = false;
                        SimpleIoc.Default.GetInstance<TaskManager>().ContinuePolling(true);
                        return;
                    }
                    break;
                // Board clock reply, shown in BMSTime as year, month, day, hour, minute and
                // second.
                case 0xB1://BMS UTC时间
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            var bytes = _rpack.Bytes;
                            string UTC = string.Empty;
                            // The year byte is offset from 2000. The other fields are zero-padded
                            // by the D2 format, so a minute byte of 7 shows as 07.
                            UTC += (bytes[0] + 2000);
                            UTC += "-";
                            UTC += bytes[1].ToString("D2");
                            UTC += "-";
                            UTC += bytes[2].ToString("D2");
                            UTC += " ";
                            UTC += bytes[3].ToString("D2");
                            UTC += ":";
                            UTC += bytes[4].ToString("D2");
                            UTC += ":";
                            UTC += bytes[5].ToString("D2");
                            BMSInstance.BMSTime = UTC;

                            // ShowSuccess is raised for one second on a thread-pool task, so this
                            // method does not block while the indicator is shown.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                // Write acknowledgement for step 1 of the configuration exchange. A nonzero
                // _rpack.num hides the executing indicator and shows ShowErr for two seconds, but
                // the progress text is still advanced.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting= false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing")+"(1/15)";
                    }
                    break;
                // Read reply for step 1, filling FormCfg1[0]. The layout is an enable byte, then
                // warning, protection and recovery values as big-endian 16-bit numbers, then a
                // delay byte.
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
                        var msg = _rpack.Bytes;

                        int index = 0;
                        BMSInstance.FormCfg1[0].IsEnable = msg[index++] > 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        // The value is divided by 1000 and rounded to two decimals, so 3650
                        // becomes 3.65. ToString uses the current culture, so the decimal
                        // separator may be a comma.
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(tmp / 1000.0, 2)).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        // The delay byte counts units of 100, so a byte of 20 is passed on as
                        // "2000".
                        byte tbtmp = (byte)msg[index++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((tbtmp*100).ToString());

                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 2, handled like step 1.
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
                // Read reply for step 2. It fills FormCfg1[1] with the same layout and scaling as
                // the step 1 reply.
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
                        var msg1 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[1].IsEnable = msg1[index++] > 0;
                        ushort tmp = (ushort)((msg1[index++] << 8) + msg1[index++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(tmp / 1000.0, 2)).ToString());
                        tmp = (ushort)((msg1[index++] << 8) + msg1[index++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        tmp = (ushort)((msg1[index++] << 8) + msg1[index++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        byte tbtmp = (byte)msg1[index++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((tbtmp * 100).ToString());
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Read reply for step 4, filling FormCfg1[2]. The step 3 reply fills FormCfg1[3],
                // so the FormCfg1 index does not follow the step order.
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
                        var msg2 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[2].IsEnable = msg2[index++] > 0;
                        ushort tmp = (ushort)((msg2[index++] << 8) + msg2[index++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(tmp / 1000.0, 2)).ToString());
                        tmp = (ushort)((msg2[index++] << 8) + msg2[index++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        tmp = (ushort)((msg2[index++] << 8) + msg2[index++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        byte tbtmp = (byte)msg2[index++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((tbtmp * 100).ToString());
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 4.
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
                // Read reply for step 3, filling FormCfg1[3] with the enable, three thresholds
                // divided by 1000 and the delay times 100.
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
                        var msg2 = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[3].IsEnable = msg2[index++] > 0;
                        ushort tmp = (ushort)((msg2[index++] << 8) + msg2[index++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(tmp / 1000.0, 2)).ToString());
                        tmp = (ushort)((msg2[index++] << 8) + msg2[index++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        tmp = (ushort)((msg2[index++] << 8) + msg2[index++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(tmp / 1000.0, 2)).ToString());

                        byte tbtmp = (byte)msg2[index++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((tbtmp * 100).ToString());
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 3.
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
                // Write acknowledgement for step 5.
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
                // Read reply for step 5, filling BmsCfgs[0]. The enable byte comes first, then two
                // big-endian values passed to SetValue unscaled, then a delay byte times 100, so
                // 30 becomes 3000.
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
                        var msg = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = msg[index++] > 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(tmp);
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(tmp);
                        byte tmp1 = msg[index++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(tmp1*100);
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 6.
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
                // Read reply for step 6, filling BmsCfgs[2]. The two values are read as signed 16
                // bits and stored by magnitude, so bytes 0xFF, 0x38 give -200 and then 200.
                // Math.Abs throws OverflowException for -32768 (bytes 0x80, 0x00).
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
                        var msg = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = msg[index++] > 0;
                        short tmp = (short)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(tmp));
                        tmp = (short)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(tmp));
                        // As in step 5, the delay byte counts units of 100.
                        byte tmp1 = msg[index++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(tmp1 * 100);
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 7.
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
                case 0xE3:
                    //放电限流数据2 ,2byte:放电限流判断电流;1byte:恢复时间 统一25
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
                        // There is no enable byte here. Configs[3] takes the magnitude of the
                        // signed value, and Configs[4] takes the time byte times 25, so 4 becomes
                        // 100.
                        var msg = _rpack.Bytes;
                        int index = 0;
                        short tmp = (short)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(tmp));
                        byte tmp1 = msg[index++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(tmp1 * 25);
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 11.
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
                case 0xE5:
                    //１byte:放电限流恢复时间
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
                        var msg = _rpack.Bytes;

                        int index = 0;
                        // The reply carries one byte, so the index is not advanced. A byte of 8 is
                        // stored as 200 in BmsCfgs[2].Configs[5].
                        byte tmp1 = msg[index];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(tmp1 * 25);
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 13.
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
                // Read reply for step 13. The first value goes to BmsCfgs[3].Configs[2] divided by
                // 1000 without rounding, so 3450 becomes 3.45. The second goes to Configs[3]
                // unscaled.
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
                        var msg = _rpack.Bytes;
                        int index = 0;

                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(tmp / 1000.0);
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(tmp);
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 12.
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
                // Read reply for step 12, filling BmsCfgs[3].Configs[0] with a value divided by
                // 1000 and Configs[1] with a raw value. It is the same two-value layout as the
                // step 13 reply.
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
                        var msg = _rpack.Bytes;
                        int index = 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(tmp / 1000.0);
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(tmp);
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 8.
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
                // Read reply for step 8, filling BmsCfgs[1]. The first value is divided by 1000
                // and the second is raw. The last byte is stored as received, with no factor of
                // 100 or 25.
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
                        var msg = _rpack.Bytes;
                        int index = 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(tmp / 1000.0);
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(tmp);
                        byte tmp1 = msg[index++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(tmp1);
                    }
                    else { 
                        return; 
                    }
                    break;
                // Write acknowledgement for step 9.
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
                // Read reply for step 9. One enable byte is shared by FormCfg2[0] and FormCfg2[2],
                // each followed by warning, protection and recovery temperatures.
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
                        var msg = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[0].IsEnable = msg[index++] > 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        // The value is divided by 10, rounded to two decimals, then reduced by
                        // 273. So 2980 becomes 25, and 2735 becomes 0.5.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(tmp / 10.0, 2) - 273).ToString());

                        // FormCfg2[2] has no enable byte of its own in this reply and copies the
                        // one just read for FormCfg2[0].
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 10.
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
                // Read reply for step 10, with the same layout as step 9. It fills FormCfg2[1],
                // then FormCfg2[3], which reuses the same enable flag.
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
                        var msg = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[1].IsEnable = msg[index++] > 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(tmp / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Write acknowledgement for step 14.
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
                // Read reply for step 14. It fills only FormCfg2[4] with an enable byte and three
                // temperatures converted like the step 9 values.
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
                        var msg = _rpack.Bytes;
                        int index = 0;

                        BMSInstance.FormCfg2[4].IsEnable = msg[index++] > 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                    }
                    else { return; }
                    break;
                // Final write acknowledgement. It hides the executing indicator at once and
                // empties ReadStatu, which ends the progress display even when an error pulse
                // follows.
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
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                    }
                    break;
                // Final read reply. It hides the executing indicator, empties ReadStatu and fills
                // FormCfg2[6] and then FormCfg2[5]. Both share the one enable byte and use the
                // same temperature conversion.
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
                        var msg = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[6].IsEnable = msg[index++] > 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(tmp / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[5].IsEnable =  BMSInstance.FormCfg2[6].IsEnable;
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(tmp / 10.0, 2) - 273).ToString());
                    }
                    else
                    {
                        return;
                    }
                    break;
                // System setting reply: three big-endian values, each multiplied by 10 and
                // assigned to the SetValue property of SystemCfgs[5].Configs[0] to [2]. So 500
                // becomes 5000.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var msg = _rpack.Bytes;
                        int index = 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = tmp * 10;
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = tmp * 10;
                        tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = tmp * 10;
                        // Success is shown for one second without blocking the caller.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    else
                    {
                        return;
                    }
                    break;
                // System setting reply with one unscaled big-endian value for
                // SystemCfgs[3].Configs[0].
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var msg = _rpack.Bytes;
                        int index = 0;
                        ushort tmp = (ushort)((msg[index++] << 8) + msg[index++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = tmp;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Protocol setting reply. Exactly three bytes give the CAN protocol, the RS485
                // protocol and the mode. Any other length sets all three to -1.
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytesBuffer = _rpack.Bytes;
                        int index = 0;
                        if (bytesBuffer.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = bytesBuffer[index++];
                            BMSInstance.ProtocolSetting.RS485Protocol = bytesBuffer[index++];
                            BMSInstance.ProtocolSetting.Mode = bytesBuffer[index++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Available protocol lists. Each list is a count byte followed by that many serial
                // bytes: 02 05 07 01 03 gives CAN serials 5 and 7 and RS485 serial 3. New items
                // are appended to the existing lists without clearing them.
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytesBuffer = _rpack.Bytes;
                        int index = 0;

                        byte CanProtocolSum = bytesBuffer[index++];
                        BMSInstance.CANProtocolNumber = (CanProtocolSum);
                        for (int i = 0; i < CanProtocolSum; i++)
                        {
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(bytesBuffer[index++]));
                        }

                        byte Rs485ProtocolSum = bytesBuffer[index++];
                        BMSInstance.RS485ProtocolNumber = (Rs485ProtocolSum);
                        for (int i = 0; i < Rs485ProtocolSum; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytesBuffer[index++]));
                        }
                    }
                    else
                    {
                        return;
                    }
                    break;
                // Protocol names for serials taken from the request. PACKCOMMAND[1] picks the CAN
                // list (0) or the RS485 list (1). The first payload byte must equal
                // PACKCOMMAND[2], otherwise no name is changed.
                case 0x61:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytesBuffer = _rpack.Bytes;
                            int index = 0;
                            string protocolName = string.Empty;
                            byte num = bytesBuffer[index++];
                            // The requested serials start at PACKCOMMAND[3] and are matched in
                            // that order to the names in the payload.
                            var tmp = _rpack.PACKCOMMAND.Skip(3);
                            byte[] serials=tmp.ToArray();
                            // Names are found by scanning forward for each serial byte as a
                            // marker. For payload 02 05 'A' 'B' 00 07 'C', serial 5 yields "AB"
                            // and serial 7 yields "C", the last name ending at the buffer end.
                            if (_rpack.PACKCOMMAND[1] == 0x00 && num == _rpack.PACKCOMMAND[2])
                            {
                                for (int i = 0; i < num; i++)
                                {
                                    // First throws InvalidOperationException when a requested
                                    // serial has no entry in the list.
                                    var item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                     var index1 = BMSInstance.CANProtocolList.IndexOf(item);
                                    // 查找标志字节
                                    int start = Array.IndexOf(bytesBuffer, serials[i], index);
                                    // If the marker is missing, the name becomes null and index is
                                    // left as it was, so the next serial is searched from the same
                                    // place.
                                    if (start == -1)
                                    {
                                        BMSInstance.CANProtocolList[index1].ProtocolName = null;
                                        continue;
                                    }
                                    else
                                    {
                                        index = start;
                                    }

                                    // 查找下一个标志字节
                                    int end = Array.IndexOf(bytesBuffer, (byte)0x00, index + 1);
                                    if (end == -1)
                                    {
                                        end = bytesBuffer.Length;
                                    }
                                    // The next search starts at the name's terminating zero byte,
                                    // so names must appear in the same order as the requested
                                    // serials.
                                    index = end;
                                    // 提取子字符串
                                    var subBytes = bytesBuffer.Skip(start+1).Take(end-start-1).ToArray();
                                    // BitConverter.ToString gives uppercase hex, so this test is
                                    // true only when the first name byte is 0xE0 to 0xEF. Such
                                    // names are decoded as UTF-8. All others, including empty
                                    // ones, are decoded as GB2312.
                                    if (BitConverter.ToString(subBytes).Replace("-", "").StartsWith("E"))
                                    {
                                        protocolName = Encoding.UTF8.GetString(subBytes);
                                    }
                                    else
                                    {
                                        protocolName = Encoding.GetEncoding("GB2312").GetString(subBytes);
                                    }
                                    BMSInstance.CANProtocolList[index1].ProtocolName = protocolName;
                                }
                            }
                            else if (_rpack.PACKCOMMAND[1] == 0x01 && num == _rpack.PACKCOMMAND[2])
                            {
                                // The RS485 branch searches and decodes the same way, but writes
                                // into RS485ProtocolList.
                                for (int i = 0; i < num; i++)
                                {
                                    var item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                    var index1 = BMSInstance.RS485ProtocolList.IndexOf(item);
                                   
                                    // 查找标志字节
                                    int start = Array.IndexOf(bytesBuffer, serials[i],index);
                                    if (start == -1)
                                    {
                                        BMSInstance.RS485ProtocolList[index1].ProtocolName = null;
                                        continue;
                                    }
                                    else
                                    {
                                        index = start;
                                    }
                                    // 查找下一个标志字节
                                    int end = Array.IndexOf(bytesBuffer, (byte)0x00, index + 1);
                                    if (end == -1)
                                    {
                                        end = bytesBuffer.Length;
                                    }
                                    index = end;
                                    // 提取子字符串
                                    var subBytes = bytesBuffer.Skip(start + 1).Take(end - start - 1).ToArray();
                                    if (BitConverter.ToString(subBytes).Replace("-", "").StartsWith("E"))
                                    {
                                        protocolName = Encoding.UTF8.GetString(subBytes);
                                    }
                                    else
                                    {
                                        protocolName = Encoding.GetEncoding("GB2312").GetString(subBytes);
                                    }
                                    BMSInstance.RS485ProtocolList[index1].ProtocolName = protocolName;
                                }
                            }                            
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                // Active protocol reply. Exactly two bytes give the CAN and RS485 serials, which
                // are turned into positions in the protocol lists.
                case 0x62:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] bytesBuffer = _rpack.Bytes;
                            int index = 0;
                            if (bytesBuffer.Length == 2)
                            {
                                byte canindex = bytesBuffer[index++];
                                for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                                {
                                    // The setting stores the list position, not the serial. If no
                                    // entry has the serial, CanProtocol keeps its previous value.
                                    if (BMSInstance.CANProtocolList[i].ProtocolSerial == canindex)
                                    {
                                        BMSInstance.ProtocolSetting.CanProtocol = i;
                                        break;
                                    }
                                }
                                byte rs4851ndex = bytesBuffer[index++];
                                for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                                {
                                    // As with CAN, an RS485 serial missing from the list leaves
                                    // RS485Protocol unchanged.
                                    if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == rs4851ndex)
                                    {
                                        BMSInstance.ProtocolSetting.RS485Protocol = i;
                                        break;
                                    }
                                }

                                
                                // Mode is set to -2 in both branches, which is different from the
                                // -1 the 0xEB reply uses for a wrong length.
                                BMSInstance.ProtocolSetting.Mode = -2;
                            }
                            else
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -2;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    break;
                // Module status reply. A nonzero _rpack.num shows the error pulse and returns,
                // though the frame is already marked as analysed.
                case 0x64:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }
                        else
                        {
                            var msg = _rpack.Bytes;
                            int index = 0;
                            // A first byte of 1 means the reply carries data. Any other value is
                            // followed by a byte that picks the unsupported or error indicator.
                            if (msg[index++] == 1)
                            {
                                byte type = msg[index++];
                                // The status byte chooses a resource string. Values above 4 show
                                // the literal text "Unknown".
                                switch (type)
                                {
                                    case 0:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Offline");
                                        break;
                                    case 1:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("DistributionNetwork");
                                        break;
                                    case 2:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Connecting");
                                        break;
                                    case 3:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Online");
                                        break;
                                    case 4:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Unbound");
                                        break;
                                    default:
                                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = "Unknown";
                                        break;
                                }
                                // Six bytes are shown as uppercase hex without separators, so
                                // 0x0A, 0xFF, ... begins "0AFF".
                                byte[] imeibyte = new byte[6];
                                Array.Copy(_rpack.Bytes, index, imeibyte, 0, 6);
                                string str2 = BitConverter.ToString(imeibyte).Replace("-", "");
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = str2;
                                index += 6;

                                // Each text field is a length byte followed by that many ASCII
                                // bytes. Its NULs and spaces are removed, and the index moves past
                                // the whole field.
                                byte length = msg[index++];
                                string str3 = (Encoding.ASCII.GetString(_rpack.Bytes, index, length)?.Replace("\0", "").Replace(" ", ""));
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = str3;
                                index += length;

                                byte length2 = msg[index++];
                                string str4 = (Encoding.ASCII.GetString(_rpack.Bytes, index, length2)?.Replace("\0", "").Replace(" ", ""));
                                BMSInstance.SystemCfgs[8].Configs[3].SetStrValue = str4;
                                index += length2;

                                byte length3 = msg[index++];
                                // This byte is shown as a decimal number. It is a value, not the
                                // length of a following string.
                                BMSInstance.SystemCfgs[8].Configs[4].SetStrValue = length3.ToString();

                                byte length4 = msg[index++];
                                string str5 = (Encoding.ASCII.GetString(_rpack.Bytes, index, length4)?.Replace("\0", "").Replace(" ", ""));
                                BMSInstance.SystemCfgs[8].Configs[5].SetStrValue = str5;
                                index += length4;

                                byte length5 = msg[index++];
                                // The last text field. Nothing is read after it, so any extra
                                // payload bytes are ignored.
                                string str6 = (Encoding.ASCII.GetString(_rpack.Bytes, index, length5) ?? "").Replace("\0", "").Replace(" ", "");
                                BMSInstance.SystemCfgs[8].Configs[6].SetStrValue =str6;
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowSuccess = true;
                                    Thread.Sleep(1000);
                                    BMSInstance.ShowSuccess = false;
                                });
                            }
                            else
                            {
                                // A second byte of 0 shows ShowUnSup for two seconds. Any other
                                // value shows ShowErr.
                                if (msg[index++] == 0)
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
                        }
                    }
                    break;
                // Single-text reply: result byte 1, then one length-prefixed ASCII string for
                // SystemCfgs[9].Configs[0], with NULs and spaces removed.
                case 0x66:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }
                        else
                        {
                            var msg = _rpack.Bytes;
                            int index = 0;
                            if (msg[index++] == 1)
                            {
                                byte length = msg[index++];

                                string str1 = (Encoding.ASCII.GetString(_rpack.Bytes, index, length) ?? "").Replace("\0", "").Replace(" ", "");
                                BMSInstance.SystemCfgs[9].Configs[0].SetStrValue = str1;
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowSuccess = true;
                                    Thread.Sleep(1000);
                                    BMSInstance.ShowSuccess = false;
                                });
                            }
                            else
                            {
                                if (msg[index++] == 0)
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
                        }
                    }
                    break;
                // Signal strength reply with fixed offsets. Byte 5 is the result, bytes 3 and 4
                // choose the setting, and byte 8 holds the strength.
                case 0x67:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }
                        else
                        {
                            var msg = _rpack.Bytes;
                            byte rssi = 0;
                            // The 16-bit value from bytes 3 and 4 chooses the target: 0x0F04
                            // writes SystemCfgs[10], 0x0F05 writes SystemCfgs[11]. Any other value
                            // only shows the error pulse.
                            int len = (msg[3] << 8) + msg[4];
                            if (msg[5] == 0)
                            {
                                if (len == 0x0F04)
                                {
                                    // A nonzero byte is shown as the size of a negative reading,
                                    // so 65 appears as "65 dbm*(-1)".
                                    rssi = msg[8];
                                    if (rssi > 0)
                                    {
                                        BMSInstance.SystemCfgs[10].Configs[1].SetStrValue = String.Format("{0} dbm*(-1)", rssi);
                                        Task.Factory.StartNew(() =>
                                        {
                                            BMSInstance.ShowSuccess = true;
                                            Thread.Sleep(1000);
                                            BMSInstance.ShowSuccess = false;
                                        });
                                    }
                                    else
                                    {
                                        // A zero byte is shown as the BlueToothName text followed
                                        // by the HasErr text, together with the error pulse.
                                        BMSInstance.SystemCfgs[10].Configs[1].SetStrValue = ResourceManager.Current.GetStringResourceByKey("BlueToothName") + ResourceManager.Current.GetStringResourceByKey("HasErr");
                                        Task.Factory.StartNew(() =>
                                        {
                                            BMSInstance.ShowErr = true;
                                            Thread.Sleep(2000);
                                            BMSInstance.ShowErr = false;
                                        });
                                    }

                                }
                                else if (len == 0x0F05)
                                {
                                    rssi = msg[8];
                                    if (rssi > 0)
                                    {
                                        BMSInstance.SystemCfgs[11].Configs[1].SetStrValue = String.Format("{0} dbm*(-1)", rssi);
                                        Task.Factory.StartNew(() =>
                                        {
                                            BMSInstance.ShowSuccess = true;
                                            Thread.Sleep(1000);
                                            BMSInstance.ShowSuccess = false;
                                        });
                                    }
                                    else
                                    {
                                        // For the second target, a zero byte is shown as the SSID
                                        // text followed by the HasErr text.
                                        BMSInstance.SystemCfgs[11].Configs[1].SetStrValue = ResourceManager.Current.GetStringResourceByKey("SSID") + ResourceManager.Current.GetStringResourceByKey("HasErr");
                                        Task.Factory.StartNew(() =>
                                        {
                                            BMSInstance.ShowErr = true;
                                            Thread.Sleep(2000);
                                            BMSInstance.ShowErr = false;
                                        });
                                    }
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
                            else if (msg[5] == 1)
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
                    }
                    break;
                // MCU status reply. It sets two text flags and an operating time, and a nonzero
                // _rpack.num shows the error pulse and returns.
                case 0x80:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                });
                                return;
                            }
                            else
                            {
                                var msg = _rpack.Bytes;
                                int index = 0;
                                // Byte 0 equal to 0 selects the "external" clock text and any
                                // other value "internal". Byte 1 equal to 0 selects "normal" and
                                // any other value "abnormal".
                                BMSInstance.MCUFreqClockType = ((msg[index++] == 0) ? ResourceManager.Current.GetStringResourceByKey("external") : ResourceManager.Current.GetStringResourceByKey("internal"));
                                BMSInstance.AbnormalStatusOfMCU = msg[index++] == 0 ? ResourceManager.Current.GetStringResourceByKey("normal") : ResourceManager.Current.GetStringResourceByKey("abnormal");
                                // The operating time is a big-endian 16-bit number shown in
                                // decimal, so 0x01, 0x2C shows "300".
                                ushort ret = (ushort)((msg[index++] << 8) + msg[index++]);
                                BMSInstance.InternalMCUOperatingTime = ret.ToString();

                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowSuccess = true;
                                    Thread.Sleep(1000);
                                    BMSInstance.ShowSuccess = false;
                                });
                            }
                        }
                    }
                    break;
                // Any other command is treated as a plain acknowledgement and nothing is decoded.
                // With a nonzero _rpack.num it shows the error pulse and returns before the frame
                // is marked as analysed.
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
                            return;
                        }
                        // Here the frame is marked as analysed only for a zero result code, and
                        // the one-second success pulse follows.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
            }
        }

    }
}
