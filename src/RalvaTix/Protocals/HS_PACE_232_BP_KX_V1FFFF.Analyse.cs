/*
 * Decodes each reply frame from the RS232 link and writes the results into the shared BMSInstance
 * model and into the TaskManager taken from SimpleIoc. AnalyseData switches on the frame's command
 * byte. Monitoring replies (0x42 analog values, 0x44 alarms and states) fill MonitoringData for
 * the 1-based SelectPack. Record replies (0xA1) append history rows. Paired configuration replies
 * either acknowledge a write or decode a read into form and config objects, while advancing an
 * "x/15" progress label. Most accepted replies zero TaskManager.communication and set Analysed,
 * while rejected decodes set IsRun to Fail and bump errIndex; collection changes go through
 * DispatcherHelper and short-lived status flags run on pool tasks.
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
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_KX_V1FFFF: RS232Protocal
    {
        /// <summary>
        /// Takes one parsed frame and picks a case from cmd. Bytes is the data payload; a null
        /// payload means nothing is decoded, except in 0xA1, where null ends record reading. A
        /// nonzero num raises the error popup in the configuration cases. adr is the sender's
        /// address. InfoLen is passed to the decoders or halved for 0xC2. PACKCOMMAND carries extra
        /// header bytes used by 0x42, 0x44 and 0x61. Multi-byte fields are read big-endian as (high
        /// &lt;&lt; 8) + low; C# evaluates operands left to right, so the first addr[addrIndex++]
        /// in each expression is the high byte.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            switch (_rpack.cmd)
            {
                // Uses only the first payload byte, so a non-null reply is expected to carry at
                // least one byte for Bytes[0] to exist.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {                        
                        // InitPACKS receives that single byte as it stands; nothing else from this
                        // frame is stored.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // communication is reset to 0 and Analysed is set to true only after the
                        // model update. Most other cases make the same pair of writes once their
                        // reply is accepted.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;                        
                    }
                    break;
                case 0x42:
                    #region 模拟量
                    if (_rpack.Bytes != null)
                    {                            
                        // PACKAnalog splits the payload into per-pack records, using the sender
                        // address and InfoLen. The second argument is true when the first
                        // PACKCOMMAND byte is 0xFF. Only packs[0] is read afterwards, so packindex
                        // stays 0. The values then always land in the slot of the currently
                        // selected pack, MonitoringData[SelectPack - 1], whichever address sent
                        // them.
                        PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                        var packindex = 0;
                        // Guards every later packs[packindex] access. If the decoder produced no
                        // pack at index 0, control drops to the else branch, which logs a length
                        // error, sets IsRun to Fail and increments errIndex.
                        if (packAnalog != null && packAnalog.packs != null && packAnalog.packs.Length > packindex && packAnalog.packs[packindex] != null)
                        {   
                            // CurrentAdr is updated as soon as a pack record exists and before the
                            // voltage check, so a frame that is later dropped for its voltage sum
                            // still changes it.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            //判断总压值
                            var sum = 0d;
                            // Adds up the individual cell voltages so the sum can be compared with
                            // the pack's reported total. Both are in the same raw unit; the total
                            // later becomes volts by dividing by 1000.
                            foreach (var item in packAnalog.packs[packindex].SingleBatteryVoltages)
                            {
                                sum = sum + item;
                            }
                            //判断是否丢弃
                            if (sum < packAnalog.packs[packindex].PackAllVoltage * 0.8 || sum > (packAnalog.packs[packindex].PackAllVoltage * 1.2))
                            {
                                // Reached when the cell sum falls outside 80 % to 120 % of
                                // PackAllVoltage. Example: a total of 53000 accepts sums from
                                // 42400 to 63600, so cells summing to 52980 pass and a sum of
                                // 30000 is dropped. A rejected frame leaves MonitoringData
                                // unchanged. It is logged only when SysConfig.Log is on, then
                                // IsRun is marked Fail and errIndex is incremented.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                // This break leaves the whole switch, not just the if, so the
                                // frame is abandoned without setting Analysed or touching
                                // communication.
                                break;
                            }

                            

                            // Scales the raw fields: the total is divided by 1000 and the current
                            // by 100. Example: a total of 53000 becomes 53.0 and a current of
                            // -1250 becomes -12.5. The sign of SelectCurrent is what the 0x44 case
                            // later uses for the charge and discharge indicators. SOH, SOC, cycles
                            // and both capacities are copied without scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[packindex].PackAllVoltage / 1000d;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packAnalog.packs[packindex].PackCurrent / 100d;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[packindex].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[packindex].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[packindex].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[packindex].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[packindex].PackFullyCapacity;
                            // Cell rows and cell extremes are refreshed only when the pack reports
                            // at least one cell. With a BatteryNum of 0, the previous rows,
                            // maximum, minimum and difference stay as they were.
                            if (packAnalog.packs[packindex].BatteryNum > 0)
                            {                                
                                // CheckBeginInvokeOnUI runs the rebuild on the dispatcher thread:
                                // inline when the caller is already on that thread, queued
                                // otherwise. The lambda reads packAnalog and
                                // BMSInstance.SelectPack when it runs, so a queued rebuild uses
                                // SelectPack as it stands at that moment.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // When rows already exist, their Alarm and IsBalanced values
                                    // are saved by position before Clear, because those values
                                    // come from 0x44 frames and not from this one. The new rows
                                    // take them back by index, and positions beyond the old count
                                    // get the default alarm and false. Example: 16 old rows and 18
                                    // new cells give cells 17 and 18 default values.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        var temp = new ObservableCollection<PACKData.AlarmEnum>();
                                        var temp2 = new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            temp.Add(item.Alarm);
                                            temp2.Add(item.IsBalanced);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[packindex].BatteryNum; i++)
                                        {
                                            // Rows are numbered from 1, and each voltage comes
                                            // from SingleBatteryVoltages[i], so the array must
                                            // hold at least BatteryNum entries.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[packindex].SingleBatteryVoltages[i], i < temp.Count ? temp[i] : default(PACKData.AlarmEnum), i < temp2.Count && temp2[i]));
                                        }
                                    }
                                    else
                                    {
                                        // On the first fill there are no earlier rows, so the
                                        // two-argument constructor is used and alarm and balance
                                        // state are left to that constructor.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[packindex].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[packindex].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });
                                // The extremes are computed from the decoded array, not from the
                                // rebuilt collection, so they are set even while the UI rebuild is
                                // still queued. The 1-based cell index comes from Array.IndexOf,
                                // which finds the first equal value. Example: voltages 3300, 3350,
                                // 3310 give max 3350 at cell 2, min 3300 at cell 1 and a
                                // difference of 50; on a tie the lower cell number is reported.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[packindex].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[packindex].SingleBatteryVoltages.Min();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packAnalog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage);
                            }

                            // Temperature rows are rebuilt in the same way, keeping earlier Alarm
                            // values by position. With a TemperatureNum of 0, the previous rows
                            // stay.
                            if (packAnalog.packs[packindex].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        var temp = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            temp.Add(item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[packindex].TemperatureNum; i++)
                                        {
                                            // The last two readings get special labels. All but
                                            // the final two get TemperatureHeader plus a 1-based
                                            // number, the second to last gets MOSTemperatureHeader
                                            // and the last gets ENVTemperatureHeader. Example:
                                            // with 6 readings, indices 0 to 3 become sensors 1 to
                                            // 4, index 4 is the MOS reading and index 5 the ENV
                                            // reading. With a single reading, index 0 passes only
                                            // the last test and is labelled ENV.
                                            if (i < packAnalog.packs[packindex].TemperatureNum - 2)
                                            {
                                                // Each reading is converted by subtracting 2730,
                                                // multiplying by 0.1 and rounding to one decimal.
                                                // Example: 2985 gives (2985 - 2730) * 0.1 = 25.5.
                                                // The saved alarm is taken by index and cast back,
                                                // or is 0 when there was no old row at that
                                                // position.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + ((i + 1).ToString()), Math.Round((packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < temp.Count() ? temp[i] : 0)));
                                            }
                                            else if (i == packAnalog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < temp.Count() ? temp[i] : 0)));
                                            }
                                            else if (i == packAnalog.packs[packindex].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < temp.Count() ? temp[i] : 0)));
                                            }
                                        }
                                    }
                                    else
                                    {   
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[packindex].TemperatureNum; i++)
                                        {
                                            if (i < packAnalog.packs[packindex].TemperatureNum - 2)
                                            {
                                                // Same labelling and conversion as the branch above,
                                                // without carrying alarm values, since no earlier
                                                // rows exist.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + ((i + 1).ToString()), Math.Round((packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packAnalog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packAnalog.packs[packindex].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                        }
                                    }
                                });
                            }

                            // Points CurrentMonitoringData at the selected pack's entry, so after
                            // a successful 0x42 frame both names refer to the same object.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                            // Set only after every field has been written; the dropped-frame paths
                            // in this case skip these two writes.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        }
                        else
                        {
                            // Else branch, reached when packs is null or empty or holds null at
                            // index 0. The frame is logged when enabled and counted as an error.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                    }
                    #endregion
                    break;
                case 0x44:
                    #region 告警信息
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // Alarm frames are decoded with the flag fixed to false, unlike 0x42,
                            // which derives it from PACKCOMMAND. Any exception inside this try is
                            // caught below and treated like a rejected frame. That includes a
                            // decoder failure or an index past the end of a collection.
                            PACKAlarms packAlarms = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);
                            var packindex = 0;
                            if (packAlarms != null && packAlarms.packs[packindex] != null)
                            {                                
                                BMSInstance.CurrentAdr = _rpack.adr;
                                // VAlarm receives the decoded pack-voltage alarm.
                                // BalancedStatus2Array expands the two equalisation bytes into the
                                // per-cell flags that are read below as temps[i].
                                BMSInstance.VAlarm = packAlarms.packs[packindex].PACKAllVoltage;
                                var temps = BalancedStatus2Array(new byte[] { packAlarms.packs[packindex].EqualisationStates1, packAlarms.packs[packindex].EqualisationStates2 });
                                // Per-cell alarms are copied only when the decoded count equals
                                // the number of rows that 0x42 built; when the counts differ, the
                                // rows keep their old values. temps is indexed with the same i, so
                                // it has to hold at least as many entries as there are cells.
                                if (packAlarms.packs[packindex].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Count == packAlarms.packs[packindex].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarms.packs[packindex].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries[i].Alarm = packAlarms.packs[packindex].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries[i].IsBalanced = temps[i];
                                    }
                                }
                                // Temperature alarms follow the same equal-count rule. Later 0x42
                                // rebuilds carry these alarms forward by position.
                                if (packAlarms.packs[packindex].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Count == packAlarms.packs[packindex].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarms.packs[packindex].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures[i].Alarm = packAlarms.packs[packindex].TemperatureAlarms[i];
                                    }
                                }
                                //显示状态
                                BMSInstance.PackStates.FullyCharge = (packAlarms.packs[packindex].ProtectStates2 & 0x80) == 0x80;// 2第7位 满充；0无动作，1满充
                                BMSInstance.PackStates.UpdateChargeMOSState((packAlarms.packs[packindex].InstructionsStates & 0x02) == 0x02);// 0.5第2位:可能代表设备在充电状态 ：充电 1，放电或静止 0
                                BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarms.packs[packindex].InstructionsStates & 0x04) == 0x04);// 0.6第三位为放电开关是否使能信号：1：可以放电 0：不可放电
                                BMSInstance.PackStates.Heater = (packAlarms.packs[packindex].InstructionsStates & 0x80) == 0x80;// 0.0xb7.7= 01011000加热
                                BMSInstance.PackStates.ACin = (packAlarms.packs[packindex].InstructionsStates & 0x20) == 0x20;// 外部输入充电 0.5第5位：1：外部设备输入
                                BMSInstance.PackStates.Limit = (packAlarms.packs[packindex].InstructionsStates & 0x01) == 0x01;// 0.5第0位：电流是否限制
                                // Reads packs[0] directly; this is the same record as
                                // packs[packindex] while packindex is 0.
                                BMSInstance.PackStates.UpdateSystemLockEnable((packAlarms.packs[0].ErrStates & 0x08) == 0x08);// 1.3第3位:1 系统锁定 0 未
                                // The charge and discharge indicators come from the sign of the
                                // current stored by the last 0x42 frame. A current of exactly 0
                                // clears both.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SelectCurrent > 0;
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SelectCurrent < 0;
                                // The LED and limit enable states are the inverse of their bits: a
                                // set 0x20 or 0x10 bit passes false. The beep bit 0x01 is passed
                                // unchanged.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packAlarms.packs[packindex].ControlStates & 0x20) == 0x20));// 0.2第5位：1：LED 灯闪烁
                                BMSInstance.PackStates.UpdateLimitEnable(!((packAlarms.packs[packindex].ControlStates & 0x10) == 0x10));// 0.2第4位；1：电流限制生效
                                BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarms.packs[packindex].ControlStates & 0x01) == 0x01);// 0.2第0位
                                // GetFaultStr, GetProtectStr and GetAlarmStr turn the fault,
                                // protection and alarm bytes into text, which is stored per pack
                                // at SelectPack - 1 and then mirrored into the Current properties.
                                // The same three helpers decode the status bytes of 0xA1 records,
                                // so both views share one text format.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack-1] = GetFaultStr(packAlarms.packs[packindex].ErrStates);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack-1] = GetProtectStr(packAlarms.packs[packindex].ProtectStates1, packAlarms.packs[packindex].ProtectStates2, packAlarms.packs[packindex].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack-1] = GetAlarmStr(packAlarms.packs[packindex].AlarmStates1, packAlarms.packs[packindex].AlarmStates2);
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                //记录单组的数据
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    // Decides whether this frame adds a history row. Without
                                    // polling, every frame qualifies. With polling, a row is added
                                    // when SelectPack differs from the last recorded pack, or when
                                    // only one pack exists. Example: when polling three packs with
                                    // pack 2 recorded last, another frame for pack 2 is skipped
                                    // and a frame for pack 3 is recorded. && binds tighter than
                                    // ||, so each IsPolling test pairs with the condition beside
                                    // it.
                                    if ((!BMSInstance.IsPolling) || ((BMSInstance.SelectPack != pack && BMSInstance.IsPolling || BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)))// 根据排除的需要，这里要增加一个轮询的判断，非常重要！
                                    {
                                        // The first PACKCOMMAND byte must equal SelectPack, so a
                                        // frame from another address is not logged under the
                                        // selected pack's number.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)// 说明当前通信的地址是选择的，可以继续
                                        {
                                            // pack keeps the number of the last recorded pack and
                                            // feeds the polling test above on the next frame. In
                                            // this method it changes only here.
                                            pack = BMSInstance.SelectPack;// 记住上一次的pack
                                            var task = SimpleIoc.Default.GetInstance<TaskManager>();
                                            // GenedColumn makes GenColumn go out once for this
                                            // TaskManager, and it is sent before the first row is
                                            // created.
                                            if (!task.GenedColumn)
                                            {
                                                Messenger.Default.Send(new object(), "GenColumn");
                                                task.GenedColumn = true;
                                            }
                
                                            // The row copies values stored by the 0x42 frame and
                                            // the strings built just above, so its content depends
                                            // on a 0x42 reply having been analysed for this pack
                                            // beforehand. Index is the current row count plus one,
                                            // so rows are numbered from 1.
                                            var data = new SinglePackData();
                                            data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // DateTime.Now.ToString() uses the current culture's
                                            // format, so the stored time text follows the
                                            // machine's regional settings.
                                            data.DataTime = DateTime.Now.ToString();
                                            data.PackNo = BMSInstance.SelectPack;
                                            data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                            data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                            // Cell voltages and temperatures are copied in
                                            // collection order. Their counts set the table's
                                            // column layout when the table is created below.
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                data.SingleBMSVoltages.Add(item.Voltage);
                                            }
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                data.Temperatures.Add(item.Temperature);
                                            }
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                // The table is created only once, named from the
                                                // local time in yyyyMMddHHmmss form (14 digits). Its
                                                // column counts come from this first row, and every
                                                // later row is inserted into the same table.
                                                if (!task.CreatedTable)
                                                {
                                                    task.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    task.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                    task.CreatedTable = true;
                                                }
                                                // The insert runs on this thread, before the UI list
                                                // receives the row.
                                                task.InsertData(data);
                                            }
                                            // The row is added to SinglePackDatas on the UI
                                            // thread, and ScrollLast is sent there right after the
                                            // Add.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(data);
                                                Messenger.Default.Send(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                }
                                // Marks the alarm frame as analysed whether or not a history row
                                // was written.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                // Reached when the decoder left packs[0] null; the frame is logged
                                // when enabled and counted as an error.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged only when logging is enabled. The frame
                            // counts as an error, and the method then leaves the switch normally.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    #endregion
                    break;
                case 0xC1:
                    // Only an exact 20-byte payload is accepted; any other length leaves
                    // SoftWareVersion and the TaskManager untouched.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        // In this case communication and Analysed are set before decoding, and the
                        // exact-length check above keeps the fixed 20-byte read within the
                        // payload.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        //数据长度：20个字节
                        //数据标识：0x61（软件版本号）
                        //DATA[0:1]：主版本号（0x01）
                        //DATA[2:3]：次版本号（0x01）
                        //DATA[18:19]：6 位默认 ASCII 码（00 00 00 00 00 00）
                        string str = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "";
                        // The 20 bytes are read as ASCII, and every NUL and space is removed so
                        // that padded fields collapse. Example: "V1.2" followed by 16 zero bytes
                        // yields "V1.2".
                        str = str.Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = str;
                        BMSInstance.CurrentAdr = _rpack.adr;
                    }
                    break;
                case 0xC2:
                    // Accepts only a 40-byte payload. len is half of InfoLen. Characters 0 to 19
                    // form BMSInfo, and characters 20 to len - 1 form PACKInfo. Example: an
                    // InfoLen of 80 gives a len of 40, so characters 0 to 19 go to str and 20 to
                    // 39 go to pack_str.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        BMSInstance.CurrentAdr = _rpack.adr;
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        //数据长度：40~60个字节
                        //数据标识：0x62（产品信息）
                        //DATA[0:2]：6 位 ASCII 码（00 00 00 00 00 00）• DATA[3:4]：23 位默认 ASCII 码（全 0）• DATA[22：43]：制造商 ASCII 码
                        var len = _rpack.InfoLen / 2;
                        // isAllFilled becomes true only when len exceeds 20. PACKInfo is replaced
                        // only when a second field exists, while BMSInfo is replaced on every
                        // accepted reply.
                        var isAllFilled = false;
                        var len1 = len - 20;
                        var ss2 = new byte[len1];
                        string str = string.Empty;
                        string pack_str = string.Empty;
                        for (int i = 0; i < len; i++)
                        {
                            if (i <= 19)
                            {
                                // Decodes the full payload as ASCII on each pass and takes the
                                // single character at position i. ASCII yields one character per
                                // byte, so i must stay below the payload length.
                                string strTemp = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                str += strTemp;
                            }
                            else
                            {
                                isAllFilled = true;
                                if (i - 20 < len1)
                                {
                                    string strTemp = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    pack_str += strTemp;
                                }
                            }
                        }
                        // NULs and spaces are stripped from both fields, the same cleanup as in
                        // 0xC1.
                        str = str.Replace("\0", "").Replace(" ", "");
                        if (isAllFilled)
                        {
                            pack_str = pack_str.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = pack_str;
                        }
                        BMSInstance.BMSInfo = str;
                    }
                    break;
                case 0xA1:
                    #region 数据监控
                    // Each 0xA1 reply carries one stored board record. A null payload, an empty
                    // payload and a decoding exception all end the read the same way:
                    // IsReadBoardRecords becomes false and ContinuePolling(true) is called.
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty payload is the end marker. After resuming polling the method
                        // returns at once, with communication and Analysed already set just above.
                        if (_rpack.Bytes.Length == 0)
                        {
                            var task = ((TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager)));
                            BMSInstance.IsReadBoardRecords = false;
                            task.ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            // The record is read in this order: 6 bytes of date and time, a cell
                            // count N, N big-endian cell voltages, and a sensor count M. Then come
                            // M big-endian temperatures, then signed current, total voltage and
                            // remaining and full capacity at 2 bytes each, and last 6 status
                            // bytes. Example: N of 16 and M of 4 give 6 + 1 + 32 + 1 + 8 + 8 + 6 =
                            // 62 bytes.
                            byte[] addr = _rpack.Bytes;
                            SinglePackData temp = new SinglePackData();
                            // PackNo is the currently selected pack, not a value taken from the
                            // record.
                            temp.PackNo = BMSInstance.SelectPack;
                            int index = 0;
                            string dataTime = string.Empty;
                            // The year byte is added to 2000. The other parts are appended as
                            // plain numbers with no zero padding, so a month byte of 3 gives "-3-"
                            // and a minute byte of 5 gives ":5". 0xB1 formats the same kind of
                            // bytes with D2 padding instead.
                            dataTime += (addr[index++] + 2000);
                            dataTime += "-";
                            dataTime += addr[index++];
                            dataTime += "-";
                            dataTime += addr[index++];
                            dataTime += " ";
                            dataTime += addr[index++];
                            dataTime += ":";
                            dataTime += addr[index++];
                            dataTime += ":";
                            dataTime += addr[index++];
                            temp.DataTime = dataTime;
                            // Index numbers the records from 1 using BoardData's count at decode
                            // time, while the row itself is added later on the UI thread.
                            temp.Index = BMSInstance.BoardData.Count() + 1;
                            var bmsCount = addr[index++];
                            for (int i = 0; i < bmsCount; i++)
                            {
                                // Each cell voltage is two bytes, high byte first, and is kept raw
                                // as a ushort. Example: 0x0C 0xE4 gives 12 * 256 + 228 = 3300.
                                temp.SingleBMSVoltages.Add((ushort)((addr[index++] << 8) + addr[index++]));
                            }
                            var tempCount = addr[index++];
                            for (int i = 0; i < tempCount; i++)
                            {
                                // Temperatures use the same 2730 offset and 0.1 scale as 0x42 but
                                // are not rounded. Example: 0x0B 0xBA is 3002, giving (3002 -
                                // 2730) / 10.0 = 27.2.
                                var tempData = ((ushort)((addr[index++] << 8) + addr[index++]) - 2730) / 10.0;
                                temp.Temperatures.Add(tempData);
                            }
                            // Current is cast to short before scaling, so raw values above 0x7FFF
                            // become negative. Example: 0xFB 0x1E is -1250, giving -12.5. Total
                            // voltage is unsigned and divided by 1000. Both capacities are
                            // multiplied by 10.
                            temp.Current = (short)((addr[index++] << 8) + addr[index++]) / 100.0;
                            temp.TotalVoltage = (ushort)((addr[index++] << 8) + addr[index++]) / 1000.0;
                            temp.RemainingCapacity = (ushort)((addr[index++] << 8) + addr[index++]) * 10;
                            temp.FullCapacity = (ushort)((addr[index++] << 8) + addr[index++]) * 10;
                            // SOC is remaining capacity over full capacity times 100, rounded to a
                            // whole number and then clamped so it stays within 0 to 100.
                            var soc = Math.Round(temp.RemainingCapacity / temp.FullCapacity * 100.0, 0);
                            if (soc > 100)
                                soc = 100.0;
                            if (soc < 0)
                                soc = 0.0;
                            temp.SOC = soc;
                            // The six trailing status bytes feed the text helpers: b1, b2 and b6
                            // go to the protection text, b3 to the fault text, and b4 and b5 to
                            // the alarm text. This matches the argument order used in 0x44.
                            var b1 = addr[index++];
                            var b2 = addr[index++];
                            var b3 = addr[index++];
                            var b4 = addr[index++];
                            var b5 = addr[index++];
                            var b6 = addr[index++];
                            // Max and Min throw on an empty sequence, so a record with N of 0
                            // lands in the catch block and ends the read.
                            temp.SingleMaxVoltage = temp.SingleBMSVoltages.Max();
                            temp.SingleMinVoltage = temp.SingleBMSVoltages.Min();
                            temp.SingleVoltageDiff = temp.SingleMaxVoltage - temp.SingleMinVoltage;
                            temp.ErrMsg = GetFaultStr(b3);
                            temp.ProtectMsg = GetProtectStr(b1, b2, b6);
                            temp.WarnningMsg = GetAlarmStr(b4, b5);
                            // GenBoardColumn carries the cell and sensor counts. It is sent
                            // whenever isGenedSaveRecordsCloumn is false, and this method never
                            // changes that flag.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send(new DynamicBMSTEM(temp.SingleBMSVoltages.Count(), temp.Temperatures.Count()), "GenBoardColumn");
                            }
                            // Adds the record on the UI thread and sends ScrollLast1 there after
                            // the Add.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(temp);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // Any decoding exception, such as a record shorter than its counts
                            // imply, ends the read like an empty payload. There is no return here,
                            // so control continues to the break.
                            var task = ((TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager)));
                            BMSInstance.IsReadBoardRecords = false;
                            task.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends the read. Unlike the empty case, it returns
                        // without setting communication or Analysed.
                        var task = ((TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager)));
                        BMSInstance.IsReadBoardRecords = false;
                        task.ContinuePolling(true);
                        return;
                    }
                    #endregion
                    break;
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        //数据长度：7个字节
                        //数据标识：系统时钟
                        //DATA[0:5]：修改后时间（年月日时分秒）
                        var addr = _rpack.Bytes;
                        string str = string.Empty;
                        str += (addr[0] + 2000);
                        str += "-";
                        str += addr[1].ToString("D2");
                        str += "-";
                        str += addr[2].ToString("D2");
                        str += " ";
                        str += addr[3].ToString("D2");
                        str += ":";
                        str += addr[4].ToString("D2");
                        str += ":";
                        str += addr[5].ToString("D2");
                        BMSInstance.BMSTime = str;
                        // The success flag is raised for one second on a pool thread. Thread.Sleep
                        // blocks that pool thread, not the caller.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xD0:
                    #region 修改电压和电池巡检
                    // Write acknowledgement for step 1; the payload content is not read. A nonzero
                    // num hides the executing indicator and shows the error flag for two seconds
                    // on a pool thread. The progress text moves on either way.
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
                        // ReadStatu combines a localized Writing or Reading label with the step
                        // number. Each write acknowledgement pairs with a read: D0/D1 1, D2/D3 2,
                        // D6/D7 3, D4/D5 4, D8/D9 5, DA/DB 6, E2/E3 7, AE/AF 8, DC/DD 9, DE/DF 10,
                        // E4/E5 11, B5/B6 12, A8/A0 13 and E0/E1 14. E6 and E7 clear the text.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    #endregion
                    break;
                case 0xD1:
                    #region 电池包过压告警设置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        //1个Byte , 0 不启用 1 启用
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // This read reply fills FormCfg1[0]. The layout is one enable byte
                        // (nonzero means enabled), three big-endian thresholds in 0.001 V units
                        // and one delay byte, so the payload must hold at least 8 bytes.
                        BMSInstance.FormCfg1[0].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //warnningVoltage 2个字节 , 0.001V/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        // Thresholds are converted to volts, rounded to two decimals and passed as
                        // strings in the current culture's format. Example: 0x0E 0x10 is 3600 and
                        // becomes "3.6"; 0x0D 0xAC is 3500 and becomes "3.5".
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(warnningVoltage / 1000.0, 2).ToString());
                        //protectionVoltage 2个字节 , 0.001V/bit
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(protectionVoltage / 1000.0, 2).ToString());
                        //protectionRecoveryVoltage 2个字节 , 0.001V/bit
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(protectionRecoveryVoltage / 1000.0, 2).ToString());
                        //protectionDelayTime 1个Byte , 100ms/bit
                        var protectionDelayTime = addr[addrIndex++];
                        // The delay byte counts 100 ms steps, so a value of 5 becomes "500".
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue(((int)(protectionDelayTime * 100)).ToString());
                    }
                                            #endregion
                    break;
                case 0xD2:
                    #region 写入参数应答
                    // Acknowledges write step 2; only num and the progress text matter, and the
                    // payload is not read.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    #endregion
                    break;
                case 0xD3:
                    #region 读取告警参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        //1个Byte , 0 不启用 1 启用
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Same layout as 0xD1, stored in FormCfg1[1].
                        BMSInstance.FormCfg1[1].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //warnningVoltage 2个字节 , 0.001V/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(warnningVoltage / 1000.0, 2).ToString());
                        //protectionVoltage 2个字节 , 0.001V/bit
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(protectionVoltage / 1000.0, 2).ToString());
                        //protectionRecoveryVoltage 2个字节 , 0.001V/bit
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(protectionRecoveryVoltage / 1000.0, 2).ToString());
                        //protectionDelayTime 1个Byte , 100ms/bit
                        var protectionDelayTime = addr[addrIndex++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue(((int)(protectionDelayTime * 100)).ToString());
                    }
                    #endregion
                    break;
                case 0xD4:
                    #region 写入参数应答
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
                        // This acknowledgement reports step 4 even though its code is below 0xD6,
                        // which reports step 3.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    #endregion
                    break;
                case 0xD5:
                    #region 读取告警参数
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Same enable, threshold and delay layout again, stored in FormCfg1[2].
                        BMSInstance.FormCfg1[2].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //warnningVoltage 2个字节 , 0.001V/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(warnningVoltage / 1000.0, 2).ToString());
                        //protectionVoltage 2个字节 , 0.001V/bit
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(protectionVoltage / 1000.0, 2).ToString());
                        //protectionRecoveryVoltage 2个字节 , 0.001V/bit
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(protectionRecoveryVoltage / 1000.0, 2).ToString());
                        //protectionDelayTime 1个Byte , 100ms/bit
                        var protectionDelayTime = addr[addrIndex++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue(((int)(protectionDelayTime * 100)).ToString());
                    }
                    #endregion
                    break;
                case 0xD6:
                    #region 写入参数应答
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    #endregion
                    break;
                case 0xD7:
                    #region 读取告警参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // This reply goes to FormCfg1[3]. Together, 0xD1, 0xD3, 0xD5 and 0xD7 fill
                        // FormCfg1 slots 0 to 3 in code order.
                        BMSInstance.FormCfg1[3].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //warnningVoltage 2个字节 , 0.001V/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(warnningVoltage / 1000.0, 2).ToString());
                        //protectionVoltage 2个字节 , 0.001V/bit
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(protectionVoltage / 1000.0, 2).ToString());
                        //protectionRecoveryVoltage 2个字节 , 0.001V/bit
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(protectionRecoveryVoltage / 1000.0, 2).ToString());
                        //protectionDelayTime 1个Byte , 100ms/bit
                        var protectionDelayTime = addr[addrIndex++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue(((int)(protectionDelayTime * 100)).ToString());
                    }
                    #endregion
                    break;
                case 0xD8:
                    #region 写入参数应答
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Acknowledges write step 5; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    #endregion
                    break;
                case 0xD9:
                    #region 读取BMS参数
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Fills BmsCfgs[0] from an enable byte, two unsigned big-endian values
                        // passed raw, and a byte multiplied by 100; for example, a last byte of 30
                        // gives 3000. The payload must hold at least 6 bytes.
                        BMSInstance.BmsCfgs[0].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        ushort temp1_1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(temp1_1);
                        ushort temp1_2 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(temp1_2);
                        byte temp1_3 = addr[addrIndex++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(temp1_3 * 100);
                    }
                    #endregion
                    break;
                case 0xDA:
                    #region 写入参数应答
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
                        // Acknowledges write step 6; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    #endregion
                    break;
                case 0xDB:
                    #region 读取BMS参数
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        // Fills BmsCfgs[2]. The two words are read as signed shorts and passed as
                        // absolute values, so a negative threshold is stored as its magnitude; for
                        // example, 0xFF 0x38 is -200 and is stored as 200. The third byte is
                        // scaled by 100 as in 0xD9.
                        short temp1_1 = (short)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(temp1_1));
                        short temp1_2 = (short)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(temp1_2));
                        byte temp1_3 = addr[addrIndex++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(temp1_3 * 100);
                    }
                    #endregion
                    break;
                case 0xDC:
                    #region 写入参数应答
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    #endregion
                    break;
                case 0xDD:
                    #region 读取温度告警参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Temperature thresholds: one enable byte, then six big-endian values in
                        // 0.1 K units. Three go to FormCfg2[0] and three to FormCfg2[2]. The
                        // second slot has no enable byte of its own and copies
                        // FormCfg2[0].IsEnable. The payload must hold at least 13 bytes.
                        BMSInstance.FormCfg2[0].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //温度 2个字节 , 0.1K/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        // Each value is divided by 10, rounded to two decimals, reduced by 273 and
                        // turned into text. Example: 3330 gives 333.0 - 273 = 60, and 2630 gives
                        // -10.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(warnningVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(protectionVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(protectionRecoveryVoltage / 10.0, 2) - 273).ToString());

                        // Copied rather than decoded, so one enable flag governs both slots.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        ushort warnningVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(warnningVoltage1 / 10.0, 2) - 273).ToString());
                        ushort protectionVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(protectionVoltage1 / 10.0, 2) - 273).ToString());
                        ushort protectionRecoveryVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(protectionRecoveryVoltage1 / 10.0, 2) - 273).ToString());
                    }
                    #endregion
                    break;
                case 0xDE:
                    #region 写入参数应答
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Acknowledges write step 10; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    #endregion
                    break;
                case 0xDF:
                    #region 读取温度告警参数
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Same layout as 0xDD, filling FormCfg2[1] and then FormCfg2[3], which
                        // shares the enable flag.
                        BMSInstance.FormCfg2[1].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //温度 2个字节 , 0.1K/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(warnningVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(protectionVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(protectionRecoveryVoltage / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        ushort warnningVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(warnningVoltage1 / 10.0, 2) - 273).ToString());
                        ushort protectionVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(protectionVoltage1 / 10.0, 2) - 273).ToString());
                        ushort protectionRecoveryVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(protectionRecoveryVoltage1 / 10.0, 2) - 273).ToString());
                    }
                    #endregion
                    break;
                case 0xE2:
                    #region 写入参数应答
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
                        // Acknowledges write step 7; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    #endregion
                    break;
                case 0xE3:
                    #region 读取灵敏度设置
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Adds two fields to BmsCfgs[2] with no leading enable byte, unlike 0xDB.
                        // A signed word goes into Configs[3] as its magnitude, and a byte
                        // multiplied by 25 goes into Configs[4]; for example, a byte of 4 gives
                        // 100. The payload must hold at least 3 bytes.
                        short temp1_1 = (short)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(temp1_1));
                        var protectionDelayTime = addr[addrIndex++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue((int)(protectionDelayTime * 25));
                    }
                    #endregion
                    break;
                case 0xE4:
                    #region 写入参数应答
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
                        // Acknowledges write step 11; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    #endregion
                    break;
                case 0xE5:
                    #region 读取灵敏度电流设置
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Reads a single byte, multiplies it by 25 and stores it in
                        // BmsCfgs[2].Configs[5]; any further payload bytes are ignored.
                        var protectionDelayTime = addr[addrIndex++];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue((int)(protectionDelayTime * 25));
                    }
                    #endregion
                    break;
                case 0xA8:
                    #region 写入参数应答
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
                        // Acknowledges write step 13; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    #endregion
                    break;
                case 0xA0:
                    #region 读取BMS参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Fills Configs[2] and Configs[3] of BmsCfgs[3]: the first word divided by
                        // 1000 and the second passed raw. Example: 0x0C 0x80 is 3200 and is stored
                        // as 3.2. 0xB6 fills Configs[0] and Configs[1] of the same group.
                        ushort temp1_1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(temp1_1 / 1000.0);
                        ushort temp1_2 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(temp1_2);
                    }
                    #endregion
                    break;
                case 0xB5:
                    #region 写入参数应答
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
                        // Acknowledges write step 12; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    #endregion
                    break;
                case 0xB6:
                    #region 读取BMS参数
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Same two-word layout as 0xA0, stored in Configs[0] and Configs[1] of
                        // BmsCfgs[3]. temp1_1 / 1000.0 is already a double, so the cast leaves the
                        // value as it is.
                        ushort temp1_1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(temp1_1 / 1000.0));
                        ushort temp1_2 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(temp1_2);
                    }
                    #endregion
                    break;
                case 0xAE:
                    #region 写入参数应答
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
                        // Acknowledges write step 8; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    #endregion
                    break;
                case 0xAF:
                    #region 灵敏度电流设置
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
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;

                        // Fills BmsCfgs[1] with a word divided by 1000, a raw word and a raw byte.
                        // Unlike 0xD9 and 0xDB, there is no leading enable byte and the final byte
                        // is not multiplied by 100.
                        ushort temp1_1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(temp1_1 / 1000.0));
                        ushort temp1_2 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(temp1_2);
                        byte temp1_3 = addr[addrIndex++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(temp1_3);
                    }
                    #endregion
                    break;
                case 0xE0:
                    #region 写入参数应答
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
                        // Acknowledges write step 14; the payload is not read.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    #endregion
                    break;
                case 0xE1:
                    #region 读取温度告警参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() => {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Fills FormCfg2[4] alone: an enable byte, then three values in 0.1 K
                        // units, with no second slot. The payload must hold at least 7 bytes.
                        BMSInstance.FormCfg2[4].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //温度 2个字节 , 0.1K/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(warnningVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(protectionVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(protectionRecoveryVoltage / 10.0, 2) - 273).ToString());
                    }
                    #endregion
                    break;
                case 0xE6:
                    #region 命令设置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // E6 and E7 are the closing replies of the sequence. ShowExecuting is
                        // cleared whether or not num reports an error, and ReadStatu is emptied
                        // instead of showing a step number.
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
                       BMSInstance.ReadStatu = string.Empty ;
                    }
                    #endregion
                    break;
                case 0xE7:
                    #region 读取温度告警参数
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
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                       BMSInstance.ReadStatu = string.Empty ;
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Fills FormCfg2[6] first and then FormCfg2[5], the reverse order of 0xDD
                        // and 0xDF. Slot 5 copies slot 6's enable flag.
                        BMSInstance.FormCfg2[6].IsEnable = addr[addrIndex++] == 0 ? false : true;
                        //温度 2个字节 , 0.1K/bit
                        ushort warnningVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(warnningVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(protectionVoltage / 10.0, 2) - 273).ToString());
                        ushort protectionRecoveryVoltage = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(protectionRecoveryVoltage / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        ushort warnningVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(warnningVoltage1 / 10.0, 2) - 273).ToString());
                        ushort protectionVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(protectionVoltage1 / 10.0, 2) - 273).ToString());
                        ushort protectionRecoveryVoltage1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(protectionRecoveryVoltage1 / 10.0, 2) - 273).ToString());
                    }
                    #endregion
                    break;
                case 0xA6:
                    #region 版本控制器配置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        //数据长度：6
                        //数据标识：0xA6（版本控制器配置）
                        //DATA[0:1]：LCD 型号（0x01）
                        //DATA[2:3]：PACK 大小（Bit[0～15]如下）
                        //Bit0：12S1P
                        //Bit1：14S1P
                        //Bit2：18S1P
                        //Bit3：20S1P
                        //Bit4：22S1P
                        //Bit5：24S1P
                        //Bit6：26S1P
                        //Bit7：28S1P
                        //Bit8：12S2P
                        //Bit9：14S2P
                        //Bit10：18S2P
                        //Bit11：20S2P
                        //Bit12：22S2P
                        //Bit13：24S2P
                        //Bit14：26S2P
                        //Bit15：28S2P
                        //DATA[4:5]：核心板（0x32：核心板 0x31：LCD）
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Reads three big-endian words, multiplies each by 10 and assigns it to
                        // SetValue, which is a property on these SystemCfgs entries. Example: 0x00
                        // 0x32 is 50 and becomes 500. Afterwards the success flag shows for one
                        // second.
                        ushort temp1_1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = temp1_1*10;
                        ushort temp1_2 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = temp1_2 * 10;
                        ushort temp1_3 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = temp1_3 * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    #endregion
                    break;                
                case 0xED:
                    #region 系统参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Reads one big-endian word and assigns it unscaled to
                        // SystemCfgs[3].Configs[0], then shows the success flag for one second.
                        ushort temp1_1 = (ushort)((addr[addrIndex++] << 8) + addr[addrIndex++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = temp1_1;

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    #endregion
                    break;

                case 0xEB:
                    #region 协议设置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Requires exactly three bytes: the CAN code, the RS485 code and the mode.
                        // Any other length sets all three settings to -1.
                        if (addr.Length == 3)
                        {
                            var canCode = addr[addrIndex++];
                            var rs485Code = addr[addrIndex++];
                            // Mode is stored as the raw byte value, from 0 to 255.
                            BMSInstance.ProtocolSetting.Mode = addr[addrIndex++];
                            // Maps each code to its position in CANProtocolCodes by comparing
                            // Code. The loop has no break, so with duplicate codes the last match
                            // wins; with no match the previous selection is kept. The RS485 lookup
                            // below works the same way.
                            for (int i = 0; i < CANProtocolCodes.Count(); i++)
                            {
                                if (CANProtocolCodes[i].Code == canCode)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                }
                            }
                            for (int i = 0; i < RS485ProtocolCodes.Count(); i++)
                            {
                                if (RS485ProtocolCodes[i].Code == rs485Code)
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
                    #endregion
                    break;
                case 0x60:
                    #region 设置layout界面协议组的数据
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Protocol lists: a CAN count byte and that many serial bytes, then an
                        // RS485 count byte and its serials. Example: 2, 0x01, 0x05, 1, 0x03 gives
                        // CAN serials 1 and 5 and RS485 serial 3. Items are appended with Add on
                        // top of whatever the lists already hold. The counts are stored in
                        // CANProtocolNumber and RS485ProtocolNumber.
                        var addr1 = addr[addrIndex++];
                        BMSInstance.CANProtocolNumber = addr1;
                        for (int i = 0; i < addr1; i++)
                        {                            
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(addr[addrIndex++]));                           
                        }
                        var addr2 = addr[addrIndex++];
                        BMSInstance.RS485ProtocolNumber = addr2;
                        for (int i = 0; i < addr2; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(addr[addrIndex++]));
                        }
                    }
                    #endregion
                    break;
                case 0x61:
                    #region 设置layout界面协议组的数据
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        string temp = string.Empty;
                        // Supplies names for protocols already listed by 0x60. PACKCOMMAND[1]
                        // selects the list (0x00 for CAN, 0x01 for RS485). PACKCOMMAND[2] is the
                        // count and must match the first payload byte. The requested serials start
                        // at PACKCOMMAND[3]. When neither pairing holds, no name changes.
                        byte len = addr[addrIndex++];
                        byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        if (_rpack.PACKCOMMAND[1] == 0x00 && len == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < len; i++)
                            {
                                // First expects each serial to be present in the list and throws
                                // InvalidOperationException otherwise. realIndex is the matched
                                // item's position.
                                var ttt = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                int realIndex = BMSInstance.CANProtocolList.IndexOf(ttt);
                                // Searches the payload for the serial byte, starting at the
                                // current position. A name runs from the byte after the serial up
                                // to the next 0x00, or to the end of the payload. Example: serial
                                // 0x02 followed by 0x41, 0x42, 0x00 yields the bytes 0x41 0x42,
                                // and the next search starts at that 0x00. A serial that is not
                                // found leaves the name null.
                                int index = Array.IndexOf(addr, serials[i], addrIndex);
                                if (index == -1)
                                {
                                    BMSInstance.CANProtocolList[realIndex].ProtocolName = null;
                                }
                                else
                                {
                                    addrIndex = index;
                                    int indexTemp = Array.IndexOf(addr, (byte)(0x00), addrIndex + 1);
                                    if (indexTemp == -1)
                                    {
                                        indexTemp = addr.Length;
                                    }
                                    addrIndex = indexTemp;
                                    var nn = addr.Skip(index + 1).Take(indexTemp - index - 1).ToArray();
                                    // Picks the encoding from the first hex digit. A first byte
                                    // from 0xE0 to 0xEF makes the hex text start with "E" and is
                                    // decoded as UTF-8, where such bytes begin three-byte
                                    // characters. Anything else is decoded as GB2312. Example:
                                    // 0x41 0x42 gives "4142" and decodes as GB2312 to "AB".
                                    temp = BitConverter.ToString(nn).Replace("-", "");
                                    if (temp.StartsWith("E"))
                                    {
                                        temp = Encoding.UTF8.GetString(nn);
                                    }
                                    else 
                                    temp = Encoding.GetEncoding("GB2312").GetString(nn);
                                    BMSInstance.CANProtocolList[realIndex].ProtocolName = temp;
                                }
                                
                            }
                        }

                        if (_rpack.PACKCOMMAND[1] == 0x01 && len == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < len; i++)
                            {
                                // Same search and decoding for the RS485 list. Only one of the two
                                // blocks runs per frame, because PACKCOMMAND[1] cannot be both
                                // 0x00 and 0x01.
                                var ttt = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                int realIndex = BMSInstance.RS485ProtocolList.IndexOf(ttt);

                                int index = Array.IndexOf(addr, serials[i], addrIndex);
                                if (index == -1 )
                                {
                                    BMSInstance.RS485ProtocolList[realIndex].ProtocolName = null;
                                }
                                else
                                {
                                    addrIndex = index;
                                    int indexTemp = Array.IndexOf(addr, (byte)(0x00), addrIndex + 1);
                                    if (indexTemp == -1)
                                    {
                                        indexTemp = addr.Length;
                                    }
                                    addrIndex = indexTemp;
                                    var nn = addr.Skip(index + 1).Take(indexTemp - index - 1).ToArray();
                                    temp = BitConverter.ToString(nn).Replace("-", "");
                                    if (temp.StartsWith("E"))
                                    {
                                        temp = Encoding.UTF8.GetString(nn);
                                    }
                                    else
                                    temp = Encoding.GetEncoding("GB2312").GetString(nn);
                                    BMSInstance.RS485ProtocolList[realIndex].ProtocolName = temp ;
                                }
                                
                            }
                        }
                    }
                    #endregion
                    break;
                case 0x62:
                    #region 协议设置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var addr = _rpack.Bytes;
                        var addrIndex = 0;
                        // Two bytes hold the selected CAN and RS485 serials, mapped to list
                        // positions by ProtocolSerial with the first match winning. Mode becomes
                        // -2 on both branches, which sets this reply apart from 0xEB, which stores
                        // a real mode or -1.
                        if (_rpack.Bytes.Length == 2)
                        {
                            var b1 = addr[addrIndex++];
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == b1)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }
                            var b2 = addr[addrIndex++];
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == b2)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                        else
                        {
                            // Any payload length other than two clears both selections to -1.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                    }
                    #endregion
                    break;
                default:
                    if (_rpack.Bytes != null)
                    {
                        // Handles replies with no case of their own. A nonzero num shows the error
                        // flag for two seconds and leaves communication and Analysed unchanged. A
                        // zero num sets them and shows success for one second. Unlike the
                        // configuration cases, ShowExecuting is not touched.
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
