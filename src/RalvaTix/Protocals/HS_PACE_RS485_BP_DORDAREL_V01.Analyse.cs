/*
 * Decodes one received RS485 reply by its command byte and turns the payload into shared state on
 * BMSInstance, which the UI binds to. The analog reply (0x42) and alarm reply (0x44) build the
 * live monitoring view for the selected pack, and 0x44 can also append a logged row and write it
 * to a database table. Other branches read identity strings, the board clock and stored board
 * records, and a numbered series of threshold reads and writes that report progress as "(n/15)"
 * text. Most successful branches reset TaskManager.communication to 0 and set Analysed to true,
 * which tells the polling side the reply was used. Success and error banners are shown by raising
 * ShowSuccess or ShowErr on a background task, sleeping, then clearing it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 协议分析
    /// </summary>
    public partial class HS_PACE_RS485_BP_DORDAREL_V01 : RS485Protocal
    {
        /// <summary>
        /// Dispatches on _rpack.cmd and writes results straight into BMSInstance. SelectPack is
        /// used as a 1-based pack number, so every per-pack array or list here is indexed with
        /// SelectPack - 1. Some failure paths return early without setting Analysed, so TaskManager
        /// does not see those replies as handled. 0x44 relies on 0x42 having already built the cell
        /// and temperature lists for the same pack.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // When Bytes is null, nearly every case does nothing and leaves Analysed untouched.
            // The 0xa1 branch is different: it treats a null payload as the end of a record read.
            switch (_rpack.cmd)
            {
                #region 公用命令

                // Pack-count reply. Its first payload byte is handed to InitPACKS to size the
                // per-pack collections before any analog or alarm data is stored.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        // A byte is never negative, so only a count of zero takes this return.
                        // That path leaves the pack list as it was and does not mark the reply
                        // analysed.
                        if (_rpack.Bytes[0] <= 0) return;

                        //初始化PACK
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // This pair of writes recurs in most branches below. communication = 0
                        // resets the TaskManager's wait or timeout count, and Analysed = true
                        // reports that the reply was consumed.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                // Real-time analog reply for the selected pack. It is parsed by PACKAnalog with
                // the frame's address and info length, and the FF form is chosen when the first
                // PACKCOMMAND byte is 0xff. Only packs[0] is read.
                case 0x42:
                    if (_rpack.Bytes != null)
                    {

                        // If PACKAnalog cannot build packs[0] from the bytes, the else branch
                        // below logs a length error and counts the reply as failed.
                        PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _isFF: _rpack.PACKCOMMAND[0] == 0xff, adr: _rpack.adr, infoLen: _rpack.InfoLen);

                        if (packAnalog != null && packAnalog.packs[0] != null)
                        {
                            // Adds up the individual cell voltages so the frame can be checked
                            // against the pack total it reports.
                            double sum = 0;
                            foreach (var item in packAnalog.packs[0].SingleBatteryVoltages)
                            {
                                sum += item;
                            }
                            // Plausibility gate: the cell sum must lie within 80% to 120% of
                            // PackAllVoltage. Example: PackAllVoltage 52000 gives an accepted
                            // range of 41600 to 62400, so cells summing to 51980 pass and a sum of
                            // 30000 is rejected.
                            if (sum < packAnalog.packs[0].PackAllVoltage * 0.8 || sum > packAnalog.packs[0].PackAllVoltage * 1.2)
                            {
                                // Logging happens only when SysConfig.Log is on. The failure
                                // bookkeeping below runs either way.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                // A rejected frame sets IsRun to Fail and bumps errIndex. It then
                                // returns before any monitoring value changes, so the UI keeps the
                                // last good frame.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }
                            // Raw total voltage is divided by 1000, so raw 52000 is stored as
                            // 52.0.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[0].PackAllVoltage / 1000d;

                            // Raw current is divided by 100, so raw -1250 becomes -12.5. The sign
                            // of this stored value is what the 0x44 branch later uses to tell
                            // charging from discharging.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packAnalog.packs[0].PackCurrent / 100d;

                            // SOH, SOC, cycle count and both capacities are copied unscaled from
                            // the parsed pack.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[0].SOH;

                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[0].SOC;

                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[0].Cycles;

                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[0].PackRemainingCapacity;

                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[0].PackFullyCapacity;

                            //单体电芯电压
                            if (packAnalog.packs[0].BatteryNum > 0)
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // The cell list is an observable collection bound to the UI,
                                    // so it is rebuilt inside a UI-thread callback. If the list
                                    // already holds entries, their Alarm and IsBalanced values
                                    // (set by 0x44) are saved first, because Clear would otherwise
                                    // lose them.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        // These snapshots are indexed by cell position. They are
                                        // copied back onto the new entries with the same index.
                                        ObservableCollection<PACKData.AlarmEnum> list = new ObservableCollection<PACKData.AlarmEnum>();
                                        ObservableCollection<bool> list1 = new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            list.Add(item.Alarm);
                                            list1.Add(item.IsBalanced);
                                        }

                                        // After Clear the list is rebuilt from BatteryNum. Cells
                                        // past the old count get alarm 0 and IsBalanced false.
                                        // Example: with 16 old entries and 20 new cells, cells 17
                                        // to 20 start with no alarm and not balancing.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            // i + 1 is the displayed cell number, so numbering
                                            // starts at 1.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i], i < list.Count ? list[i] : 0, i < list1.Count && list1[i]));
                                        }
                                    }
                                    else
                                    {
                                        // First frame for this pack, so there is no earlier alarm
                                        // or balance state to keep.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });
                            // Max, min and spread are computed here on the calling thread from the
                            // parsed array, not from the UI list. They are therefore up to date
                            // even before the queued UI rebuild runs.
                            if (packAnalog.packs[0].BatteryNum > 0)
                            {
                                //最大电芯电压
                                double maxSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Max();
                                // Stored in the same raw unit as the cell array. Unlike the total
                                // voltage, it is not divided by 1000.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = maxSingleBatteryVoltage;

                                //最小电芯电压
                                double minSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Min();
                                // The index lookups that follow use Array.IndexOf, which returns
                                // the first cell holding the value, so on a tie the
                                // lowest-numbered cell is reported. Adding 1 makes the index
                                // 1-based. The voltage difference is max minus min; for example,
                                // 3350 and 3290 give 60.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = minSingleBatteryVoltage;

                                //最大电芯电压序号
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;

                                //最小电芯电压序号
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;

                                //压差
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }

                            //温度|MOS温度|环境温度
                            if (packAnalog.packs[0].TemperatureNum > 0)
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // Temperature list rebuild, done on the UI thread like the
                                    // cell list. Of TemperatureNum readings, the last two are
                                    // labelled MOS and environment, and the rest are numbered cell
                                    // sensors. Example: TemperatureNum 6 gives TemperatureHeader1
                                    // to 4, then MOS at index 4 and ENV at index 5.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        // Saves the current per-index temperature alarms so the
                                        // new entries can keep them. A sensor with no saved alarm
                                        // gets alarm value 0.
                                        ObservableCollection<PACKData.AlarmEnum> list = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            list.Add(item.Alarm);
                                        }
                                        // Cleared before re-adding, so the list length always
                                        // equals the newest TemperatureNum.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            // Each reading has 2730 subtracted, is scaled by 0.1
                                            // and is rounded to one decimal. Example: raw 2980
                                            // becomes 25.0 and raw 2630 becomes -10.0.
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{Model.ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < list.Count() ? (int)list[i] : 0)));
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < list.Count() ? (int)list[i] : 0)));
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i < list.Count() ? (int)list[i] : 0)));

                                        }
                                    }
                                    else
                                    {
                                        // First temperature frame for this pack: entries are
                                        // created without alarm values.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            // Uses the same label split and the same (raw - 2730)
                                            // * 0.1 conversion as the branch above.
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{Model.ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}", Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(Model.ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));

                                        }
                                    }
                                });

                            // Points CurrentMonitoringData at the selected pack's entry. The cell
                            // and temperature lists inside it may still be waiting for their
                            // queued UI rebuild.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];


                            // Analysed is reached only after the voltage check passed and every
                            // scalar field was stored.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        }
                        else
                        {

                            // Reached when PACKAnalog gave no first pack. The failure is handled
                            // the same way as a bad voltage sum, but the log text names the data
                            // length.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            // Counts the frame as failed: IsRun becomes Fail, errIndex goes up,
                            // and Analysed is not set.
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }


                    }

                    break;
                // Alarm and status reply for the selected pack. The whole decode is wrapped in
                // try/catch, so any exception (such as an out-of-range index) is logged and
                // treated as a failed frame instead of leaving the method.
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // Parsed with the same FF flag, address and info length as the analog
                            // reply.
                            PACKAlarms packAlarm = new PACKAlarms(_rpack.Bytes, _isFF: _rpack.PACKCOMMAND[0] == 0xff, adr: _rpack.adr, infoLen: _rpack.InfoLen);
                            // A missing first pack is treated as a parse failure and returns
                            // before any state changes.
                            if (packAlarm == null || packAlarm.packs[0] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }
                            //存储告警状态
                            BMSInstance.VAlarm = packAlarm.packs[0].PACKAllVoltage;

                            // Turns the two equalisation bytes into one flag per cell. The loop
                            // below indexes this array by cell position, so it is read up to the
                            // cell count.
                            bool[] IsBalanced = BalancedStatus2Array(new byte[] { packAlarm.packs[0].EqualisationStates1, packAlarm.packs[0].EqualisationStates2 });
                            //共8个,根据扩展口自动累积
                            var singleBatteryVoltageAlarms = packAlarm.packs[0].SingleBatteryAlarms;
                            // Per-cell alarms are applied only when their count equals the cell
                            // list built by 0x42. If a 0x42 frame has not yet produced a list of
                            // the same length, this step is skipped with no error.
                            if (singleBatteryVoltageAlarms != null)
                            {
                                // Entries are updated in place, so the cell objects created by the
                                // 0x42 rebuild keep their voltages and pick up alarm and balance
                                // state here.
                                if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count() == singleBatteryVoltageAlarms.Length)
                                {
                                    for (int j = 0; j < singleBatteryVoltageAlarms.Length; j++)
                                    {
                                        //告警状态
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[j].Alarm = singleBatteryVoltageAlarms[j];
                                        //平衡状态
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[j].IsBalanced = IsBalanced[j];
                                    }
                                }
                            }


                            //共8个,根据扩展口自动累积
                            var temperatureAlarms = packAlarm.packs[0].TemperatureAlarms;
                            // Temperature alarms include the MOS and environment entries, and are
                            // applied only when their count matches the rebuilt temperature list.
                            if (temperatureAlarms != null)
                            {
                                if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == temperatureAlarms.Length)
                                {
                                    for (int j = 0; j < temperatureAlarms.Length; j++)
                                    {
                                        //告警状态
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[j].Alarm = temperatureAlarms[j];
                                    }
                                }
                            }


                            // Bit tests on the status bytes: ProtectStates2 0x80 means full
                            // charge. InstructionsStates 0x02 is charge MOS, 0x04 discharge MOS,
                            // 0x80 heater, 0x20 AC in and 0x01 Limit. Example: InstructionsStates
                            // 0x06 turns both MOS flags on and the others off.
                            BMSInstance.PackStates.FullyCharge = (packAlarm.packs[0].ProtectStates2 & 0x80) == 0x80;//满电
                            BMSInstance.PackStates.UpdateChargeMOSState((packAlarm.packs[0].InstructionsStates & 0x02) == 0x02);//充电状态
                            BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarm.packs[0].InstructionsStates & 0x04) == 0x04);//放电状态
                            BMSInstance.PackStates.Heater = (packAlarm.packs[0].InstructionsStates & 0x80) == 0x80;//加热
                            BMSInstance.PackStates.ACin = (packAlarm.packs[0].InstructionsStates & 0x20) == 0x20;//AC充电
                            BMSInstance.PackStates.Limit = (packAlarm.packs[0].InstructionsStates & 0x01) == 0x01;//强制放电

                            // Direction comes from the sign of the current stored by the last 0x42
                            // frame. A current of exactly 0 leaves both flags false.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;//充电
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;//放电

                            // In ControlStates, bits 0x20 and 0x10 are inverted (a clear bit means
                            // enabled), while 0x01 is direct. Example: ControlStates 0x21 gives
                            // LED alarm disabled, limit enabled and beep enabled.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable((packAlarm.packs[0].ControlStates & 0x20) != 0x20);//灯光报警禁止|灯光报警使能                     
                            BMSInstance.PackStates.UpdateLimitEnable((packAlarm.packs[0].ControlStates & 0x10) != 0x10);//充放电MOS保护禁止|使能                         
                            BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarm.packs[0].ControlStates & 0x01) == 0x01);//Buzzer报警禁止|Buzzer报警使能

                            // Fault, protection and warning texts are built from the raw status
                            // bytes by GetFaultStr, GetProtectStr and GetAlarmStr. They are kept
                            // per pack and then copied into the Current properties the view shows.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarm.packs[0].ErrStates);

                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarm.packs[0].ProtectStates1, packAlarm.packs[0].ProtectStates2, packAlarm.packs[0].InstructionsStates);

                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarm.packs[0].AlarmStates1, packAlarm.packs[0].AlarmStates2);

                            // The Current properties are copied only after all three per-pack
                            // entries are set, so the view gets a consistent set.
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                            // With parallel monitoring on, a snapshot row of the selected pack's
                            // live data is appended to SinglePackDatas.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // A row is logged whenever polling is off. While polling, a row is
                                // logged only when the reply's address differs from the field pack
                                // (the last address logged), or when only one pack exists.
                                // Example: polling packs 1 and 2 in turn logs each reply, but two
                                // 1-address replies in a row with several packs log only the
                                // first.
                                if (!BMSInstance.IsPolling ||
                                    (BMSInstance.Adr != pack && BMSInstance.IsPolling ||
                                    BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                {
                                    // Remembers this address for the duplicate test above.
                                    pack = BMSInstance.Adr;

                                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                                    // Sends GenColumn only once per TaskManager, guarded by
                                    // GenedColumn, so the grid columns are requested before the
                                    // first row is added.
                                    if (!taskManager.GenedColumn)
                                    {
                                        Messenger.Default.Send(new object(), "GenColumn");

                                        taskManager.GenedColumn = true;
                                    }
                                    // The row is filled from values stored by earlier 0x42 and
                                    // 0x44 processing, not from this frame's bytes alone.
                                    RalvaTix.Model.SinglePackData data = new RalvaTix.Model.SinglePackData();

                                    data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                    // Index counts from 1 using the rows already in
                                    // SinglePackDatas.
                                    data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                    data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                    data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                    // Timestamp is the PC's local time, formatted with the current
                                    // culture.
                                    data.DataTime = DateTime.Now.ToString();
                                    data.PackNo = BMSInstance.SelectPack;
                                    data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                    data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                    data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                    data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                    data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;


                                    // Voltages and temperatures are copied from the bound
                                    // collections as they stand at this moment.
                                    foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                    {
                                        data.SingleBMSVoltages.Add(item.Voltage);
                                    }
                                    foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                    {
                                        data.Temperatures.Add(item.Temperature);
                                    }
                                    // Database writing is optional and independent of the
                                    // on-screen log.
                                    if (BMSInstance.Write2DBEnable)
                                    {
                                        //写入数据
                                        if (!taskManager.CreatedTable)
                                        {
                                            // The first logged row creates a table named after the
                                            // current timestamp. Its columns are sized by that
                                            // row's cell and sensor counts, and later rows go into
                                            // the same table.
                                            taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");

                                            taskManager.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                            taskManager.CreatedTable = true;
                                        }
                                        // Inserts run on the calling thread before the row is
                                        // queued for the UI.
                                        taskManager.InsertData(data);
                                    }
                                    // Adding the row and the ScrollLast message are queued to the
                                    // UI thread together, so the view scrolls after the new row
                                    // exists.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        BMSInstance.SinglePackDatas.Add(data);
                                        Messenger.Default.Send(new object(), "ScrollLast");
                                    });
                                }
                            }



                            // Marks the alarm reply handled only after the optional logging and
                            // database steps finish without an exception.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        catch (Exception ex)
                        {
                            // Logs the full exception text when logging is on, then counts the
                            // frame as failed like the other parse errors.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                // Software version reply. It must be exactly 20 bytes; any other length is ignored
                // and is not marked analysed.
                case 0xC1:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // The 20 bytes are read as ASCII. Embedded NULs and all spaces are
                        // removed, including spaces inside the text.
                        string softVersion = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20);
                        softVersion = softVersion.Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = softVersion;
                    }
                    break;
                // BMS and pack information reply. It is only accepted at exactly 40 payload bytes,
                // while the number of characters used comes from InfoLen / 2.
                case 0xC2:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // Example: InfoLen 80 gives count 40 and count0 20, so characters 0 to 19
                        // form BMSInfo and 20 to 39 form packInfo. With InfoLen 40, count0 is 0,
                        // no pack part is read, and PACKInfo keeps its old value.
                        int count = _rpack.InfoLen / 2;
                        byte[] arrValue = new byte[20];
                        bool isPackInfo = false;
                        int count0 = count - 20;
                        byte[] arrValue0 = new byte[count0];
                        string BMSInfo = string.Empty;
                        string packInfo = string.Empty;
                        // Each pass decodes the payload as ASCII and takes the character at
                        // position i.
                        for (int i = 0; i < count; i++)
                        {
                            if (i <= 19)//BMS
                            {
                                string str = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                BMSInfo += str;
                            }
                            else//PACK
                            {
                                // Set as soon as any character past the first 20 is reached. Only
                                // then is PACKInfo overwritten.
                                isPackInfo = true;
                                if (i - 20 < count0)
                                {
                                    string str = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packInfo += str;
                                }
                            }
                        }

                        // NULs and spaces are stripped from both parts, the same way as the
                        // version string.
                        BMSInfo = BMSInfo.Replace("\0", "").Replace(" ", "");
                        if (isPackInfo)
                        {
                            packInfo = packInfo.Replace("\0", "").Replace(" ", "");

                            BMSInstance.PACKInfo = packInfo;
                        }
                        BMSInstance.BMSInfo = BMSInfo;
                    }
                    break;
                // Stored board record reply, received one record per frame while records are being
                // read out. An empty payload marks the end: IsReadBoardRecords is cleared and
                // normal polling resumes through ContinuePolling(true).
                case 0xa1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // The reply is marked analysed before this check, so the end-of-records
                        // frame also counts as handled.
                        if (_rpack.Bytes.Length == 0)
                        {
                            TaskManager manager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                            BMSInstance.IsReadBoardRecords = false;
                            manager.ContinuePolling(true);
                            return;
                        }
                        // Any exception from a short or malformed record, such as an index past
                        // the end of the array, lands in the catch below and ends the read-out the
                        // same way as an empty frame.
                        try
                        {
                            byte[] arrBaord = _rpack.Bytes;
                            RalvaTix.Model.SinglePackData data = new RalvaTix.Model.SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;

                            //记录时间
                            int cmd = 0;
                            // Byte layout, read in order through cmd: six time bytes, a cell
                            // count, 16-bit cells, a sensor count, 16-bit temperatures, current,
                            // total voltage, two capacities, then six status bytes.
                            string dataTime = string.Empty;
                            //年
                            dataTime = dataTime + (arrBaord[cmd++] + 2000);
                            // The year byte has 2000 added. The other fields are written without
                            // zero padding, so a month byte of 3 appears as "3". The 0xb1 branch
                            // pads to two digits.
                            dataTime += "-";
                            //月
                            dataTime += arrBaord[cmd++].ToString();
                            dataTime += "-";
                            //日
                            dataTime += arrBaord[cmd++].ToString();
                            dataTime += " ";
                            //时
                            dataTime += arrBaord[cmd++].ToString();
                            dataTime += ":";
                            //分
                            dataTime += arrBaord[cmd++].ToString();
                            dataTime += ":";
                            //秒
                            dataTime += arrBaord[cmd++].ToString();
                            data.DataTime = dataTime;

                            // Index counts from 1 using the rows already in BoardData.
                            data.Index = BMSInstance.BoardData.Count() + 1;
                            //单体个数
                            int count = arrBaord[cmd++];

                            // Each value is big-endian: the high byte is shifted left by 8 and the
                            // next byte is added. C# evaluates the operands left to right, so the
                            // first cmd++ reads the high byte. Example: 0x0C, 0x E4 gives 3300.
                            for (int i = 0; i < count; i++)
                            {
                                data.SingleBMSVoltages.Add((UInt16)((arrBaord[cmd++] << 8) + arrBaord[cmd++]));
                            }

                            // The temperature count byte follows directly after the last cell
                            // value.
                            count = arrBaord[cmd++];
                            for (int i = 0; i < count; i++)
                            {
                                // Same conversion as the live view, but divided by 10 and not
                                // rounded. Example: raw 2980 becomes 25.0.
                                double temperature = ((UInt16)((arrBaord[cmd++] << 8) + arrBaord[cmd++]) - 2730) / 10.0;
                                data.Temperatures.Add(temperature);
                            }

                            // Current is read as a signed 16-bit value and divided by 100.
                            // Example: bytes 0xFF, 0x38 give -200, stored as -2.0.
                            data.Current = (Int16)((arrBaord[cmd++] << 8) + arrBaord[cmd++]) / 100.0;
                            //总电压
                            data.TotalVoltage = (UInt16)((arrBaord[cmd++] << 8) + arrBaord[cmd++]) / 1000.0;

                            // Both capacities are raw values multiplied by 10. SOC is derived from
                            // their ratio times 100, rounded to a whole number and clamped to the
                            // range 0 to 100.
                            data.RemainingCapacity = (UInt16)((arrBaord[cmd++] << 8) + arrBaord[cmd++]) * 10;
                            data.FullCapacity = (UInt16)((arrBaord[cmd++] << 8) + arrBaord[cmd++]) * 10;
                            double soc = Math.Round((data.RemainingCapacity / data.FullCapacity) * 100, 0);
                            if (soc > 100)
                                soc = 100;
                            if (soc < 0)
                                soc = 0;
                            data.SOC = soc;


                            // The status bytes have the same meaning as the 0x44 fields and go
                            // through the same text helpers. InstructionsStates follows the five
                            // alarm and protection bytes.
                            byte ProtectStates1 = arrBaord[cmd++];
                            byte ProtectStates2 = arrBaord[cmd++];
                            byte ErrStates = arrBaord[cmd++];
                            byte AlarmStates1 = arrBaord[cmd++];
                            byte AlarmStates2 = arrBaord[cmd++];

                            //加载告警 保护 故障解析

                            byte InstructionsStates = arrBaord[cmd++];
                            // A record with zero cells makes Max throw on the empty list. The
                            // catch then ends the read-out.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;


                            //故障
                            data.ErrMsg = GetFaultStr(ErrStates);
                            //保护
                            data.ProtectMsg = GetProtectStr(ProtectStates1, ProtectStates2, InstructionsStates);

                            //预警
                            data.WarnningMsg = GetAlarmStr(AlarmStates1, AlarmStates2);

                            // Sends the column layout built from this record's cell and sensor
                            // counts whenever isGenedSaveRecordsCloumn is false. The flag is not
                            // changed in this method.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send(new DynamicBMSTEM(data.SingleBMSVoltages.Count, data.Temperatures.Count), "GenBoardColumn");
                            }

                            // The record is added to BoardData on the UI thread, followed by
                            // ScrollLast1 so the record grid scrolls to it.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });

                        }
                        catch (Exception)
                        {
                            // A parse error ends the read-out: the flag is cleared and polling is
                            // resumed, as for an empty frame.
                            TaskManager manager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                            BMSInstance.IsReadBoardRecords = false;
                            manager.ContinuePolling(true);
                        }

                    }
                    else
                    {
                        // A null payload also ends the read-out. This is the only branch that acts
                        // on a null payload.
                        TaskManager manager = SimpleIoc.Default.GetInstance(typeof(TaskManager)) as TaskManager;
                        BMSInstance.IsReadBoardRecords = false;
                        manager.ContinuePolling(true);
                    }
                    break;
                // Board clock reply: six bytes, with year plus 2000 and every other field
                // zero-padded to two digits by "D2". BMSTime receives the text.
                case 0xb1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // The local name DateTime hides the System type within this block. It
                        // refers only to the payload array.
                        byte[] DateTime = _rpack.Bytes;

                        int cmd = 0;
                        //记录时间
                        string dataTime = string.Empty;
                        //年
                        dataTime = dataTime + (DateTime[cmd++] + 2000);
                        dataTime += "-";
                        //月
                        dataTime += DateTime[cmd++].ToString("D2");
                        dataTime += "-";
                        //日
                        dataTime += DateTime[cmd++].ToString("D2");
                        dataTime += " ";
                        //时
                        dataTime += DateTime[cmd++].ToString("D2");
                        dataTime += ":";
                        //分
                        dataTime += DateTime[cmd++].ToString("D2");
                        dataTime += ":";
                        //秒
                        dataTime += DateTime[cmd++].ToString("D2");

                        BMSInstance.BMSTime = dataTime;

                        //成功
                        Task.Factory.StartNew(() =>
                        {
                            // The success banner is shown for one second on a background task, so
                            // the calling thread is not blocked by the sleep.
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });

                    }
                    break;
                #endregion

                #region 面板A
                // Panel configuration steps. The write acknowledgements (D0, D2, D4, ...) only
                // update the progress text, while the read replies also decode threshold values.
                // The step numbers in the text do not follow command order. For example, D4 and D5
                // are step 4 and D6 and D7 are step 3.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // A nonzero num marks a failed step. It clears ShowExecuting and shows the
                        // error banner for two seconds in the background, but the branch still
                        // updates ReadStatu and goes on afterwards.
                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        // The progress label is built from the localized "Writing" resource plus
                        // the step count.
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";

                    }
                    break;
                // Read reply for the first FormCfg1 entry. Layout: an enable byte, three
                // big-endian 16-bit values (warning, protection, recovery) and a one-byte delay.
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }

                        // Even after a failure flag, the read branches still decode the payload. A
                        // payload that is too short throws here, because this case has no
                        // try/catch.
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.FormCfg1[0].IsEnable = arr[cmd++] != 0x00;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        // Values are divided by 1000 and rounded to two decimals before being
                        // passed as text. Example: bytes 0x0E, 0x10 give 3600, shown as "3.6".
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(value / 1000.0, 2).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(value1 / 1000.0, 2).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(value2 / 1000.0, 2).ToString());
                        //保护延时
                        byte value3 = arr[cmd++];
                        // The delay byte is multiplied by 100, so a byte of 10 is shown as "1000".
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((value3 * 100).ToString());
                    }
                    break;
                // Write acknowledgement for step 2. Only the status text and the failure banner
                // change.
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                // Same layout and scaling as 0xD1, stored in FormCfg1[1].
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }


                        // Step 2 read label. It is set before decoding, so it changes even if
                        // decoding then throws.
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.FormCfg1[1].IsEnable = arr[cmd++] != 0;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(value / 1000.0, 2).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(value1 / 1000.0, 2).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(value2 / 1000.0, 2).ToString());
                        //保护延时
                        byte value3 = arr[cmd++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((value3 * 100).ToString());

                    }
                    break;
                // Write acknowledgement labelled step 4.
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                // Read reply labelled step 4, using the 0xD1 layout for FormCfg1[2].
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }


                        // The step 4 read label is set before the FormCfg1[2] values are decoded.
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.FormCfg1[2].IsEnable = arr[cmd++] != 0;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(value / 1000.0, 2).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(value1 / 1000.0, 2).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(value2 / 1000.0, 2).ToString());
                        //保护延时
                        byte value3 = arr[cmd++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((value3 * 100).ToString());

                    }
                    break;
                // Write acknowledgement labelled step 3.
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;
                // Read reply labelled step 3, using the 0xD1 layout for FormCfg1[3].
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                       BMSInstance. ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.FormCfg1[3].IsEnable = arr[cmd++] != 0;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(value / 1000.0, 2).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(value1 / 1000.0, 2).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(value2 / 1000.0, 2).ToString());
                        //保护延时
                        byte value3 = arr[cmd++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((value3 * 100).ToString());
                    }
                    break;
                // Write acknowledgement for step 5.
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance. ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;
                // Read reply for BmsCfgs[0]. It has the enable byte, two unsigned 16-bit values
                // passed unscaled, and a delay byte multiplied by 100. There is no recovery value
                // in this layout.
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                       BMSInstance. ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.BmsCfgs[0].IsEnable = arr[cmd++] != 0x00;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        // Passed as raw numbers rather than text. Any unit conversion is left to
                        // the config item's SetValue.
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(value);
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(value1);
                        //保护延时
                        byte value3 = arr[cmd++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(value3 * 100);
                    }
                    break;
                // Write acknowledgement for step 6.
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                // Read reply for BmsCfgs[2]. The two 16-bit values are signed and stored as
                // absolute values, so bytes 0xFF, 0x38 (-200) are stored as 200.
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }

                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.BmsCfgs[2].IsEnable = arr[cmd++] != 0x00;
                        //预警值
                        Int16 value = (Int16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(value));
                        //保护值
                        Int16 value1 = (Int16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(value1));
                        //保护延时
                        byte value3 = arr[cmd++];
                        // The delay byte is multiplied by 100, as in 0xD9.
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(value3 * 100);
                    }
                    break;
                // Write acknowledgement for step 9.
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;
                // Read reply carrying two threshold sets in one frame. The first goes to
                // FormCfg2[0] and the second to FormCfg2[2], which copies the same enable flag.
                // Neither set has a delay byte.
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用
                        BMSInstance.FormCfg2[0].IsEnable = arr[cmd++] != 0x00;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        // Temperature thresholds: the raw value is divided by 10, rounded to two
                        // decimals, then 273 is subtracted. Example: raw 2980 gives 298 - 273 =
                        // 25.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(value / 10.0, 2) - 273).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(value1 / 10.0, 2) - 273).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(value2 / 10.0, 2) - 273).ToString());


                        // The second set has no enable byte of its own, so it mirrors the first
                        // set's flag.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        //预警值
                        UInt16 value6 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(value6 / 10.0, 2) - 273).ToString());
                        //保护值
                        UInt16 value16 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(value16 / 10.0, 2) - 273).ToString());
                        //保护回复
                        UInt16 value26 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(value26 / 10.0, 2) - 273).ToString());
                    }
                    break;
                // Write acknowledgement for step 10.
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                // Read reply for FormCfg2[1] and FormCfg2[3], using the same two-set layout and
                // temperature scaling as 0xDD.
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用
                        BMSInstance.FormCfg2[1].IsEnable = arr[cmd++] != 0x00;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(value / 10.0, 2) - 273).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(value1 / 10.0, 2) - 273).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(value2 / 10.0, 2) - 273).ToString());


                        // As in 0xDD, the second set shares the first set's enable byte.
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        //预警值
                        UInt16 value6 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(value6 / 10.0, 2) - 273).ToString());
                        //保护值
                        UInt16 value16 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(value16 / 10.0, 2) - 273).ToString());
                        //保护回复
                        UInt16 value26 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(value26 / 10.0, 2) - 273).ToString());
                    }
                    break;
                // Write acknowledgement for step 7.
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
                // Read reply with no enable byte: a signed 16-bit value stored as its absolute
                // value, and a delay byte multiplied by 25.
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });


                        }

                     BMSInstance.   ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        byte[] arr = _rpack.Bytes;
                        //计数器
                        int cmd = 0;
                        //Chg充电
                        Int16 value11 = (Int16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(value11));
                        //保护延时
                        byte value12 = arr[cmd++];
                        // Example: a delay byte of 8 is stored as 200.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(value12 * 25);
                    }
                    break;
                // Write acknowledgement for step 11.
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });


                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
                // Read reply with a single byte at index 0. cmd is read but not advanced, and the
                // byte is multiplied by 25 into BmsCfgs[2].Configs[5].
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                       BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        byte[] arr = _rpack.Bytes;
                        //计数器
                        int cmd = 0;
                        //Chg自检
                        byte value11 = arr[cmd];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(value11 * 25);
                    }
                    break;
                // Write acknowledgement for step 13.
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;
                // Read reply for step 13. The first 16-bit value is divided by 1000 and the second
                // is stored raw, into BmsCfgs[3] items 2 and 3.
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        byte[] arr = _rpack.Bytes;
                        //计数器
                        int cmd = 0;
                        //预警
                        UInt16 value11 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        // Example: bytes 0x0B, 0xB8 give 3000, stored as 3.0.
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(value11 / 1000.0);
                        //保护
                        UInt16 value12 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(value12);
                    }
                    break;
                // Write acknowledgement for step 12.
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    break;
                // Read reply for step 12. Same layout as 0xA0 but for BmsCfgs[3] items 0 and 1.
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        byte[] arr = _rpack.Bytes;
                        //计数器
                        int cmd = 0;
                        //预警
                        UInt16 value11 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(value11 / 1000.0);
                        //保护
                        UInt16 value12 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(value12);
                    }
                    break;
                // Write acknowledgement for step 8.
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                // Read reply for BmsCfgs[1]. The warning value is divided by 1000, the protection
                // value is raw, and the delay byte is stored unscaled, unlike the x100 and x25
                // delays elsewhere.
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(value / 1000.0);
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(value1);
                        //保护延时
                        byte value2 = arr[cmd++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(value2);
                    }
                    break;
                // Write acknowledgement for step 14.
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                // Read reply for FormCfg2[4]: one enable byte and one set of three temperature
                // thresholds, using the /10 then -273 scaling.
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                      BMSInstance.ReadStatu = Model.ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.FormCfg2[4].IsEnable = arr[cmd++] != 0x00;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(value / 10.0, 2) - 273).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(value1 / 10.0, 2) - 273).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(value2 / 10.0, 2) - 273).ToString());

                    }
                    break;
                // Final write step. ShowExecuting is cleared whatever the result, and ReadStatu is
                // emptied to end the progress display.
                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Unlike the earlier steps, the executing flag is cleared here rather than
                        // only inside the failure task.
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)//失败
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
                // Final read step. It ends the progress display like 0xE6, then decodes two
                // temperature sets: FormCfg2[6] first, then FormCfg2[5], which shares its enable
                // flag.
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                        }
                        // The progress text is cleared before decoding, so it ends even if
                        // decoding throws.
                        BMSInstance.ReadStatu = string.Empty;

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //启用SOC
                        BMSInstance.FormCfg2[6].IsEnable = arr[cmd++] != 0x00;
                        //预警值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(value / 10.0, 2) - 273).ToString());
                        //保护值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(value1 / 10.0, 2) - 273).ToString());
                        //保护回复
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(value2 / 10.0, 2) - 273).ToString());


                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        //预警值
                        UInt16 value6 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(value6 / 10.0, 2) - 273).ToString());
                        //保护值
                        UInt16 value16 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(value16 / 10.0, 2) - 273).ToString());
                        //保护回复
                        UInt16 value26 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(value26 / 10.0, 2) - 273).ToString());
                    }
                    break;
                // History reply: three unsigned 16-bit values, each multiplied by 10 and assigned
                // to the SetValue property of SystemCfgs[5] items 0 to 2. A success banner
                // follows.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //总压历史最大值
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        // Example: bytes 0x14, 0x50 give 5200, stored as 52000.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = value * 10;
                        //总压历史最小值
                        UInt16 value1 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = value1 * 10;
                        //历史总望周期
                        UInt16 value2 = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = value2 * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // A single unsigned 16-bit value is stored unscaled in SystemCfgs[3].Configs[0].
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        //放电时间
                        UInt16 value = (UInt16)((arr[cmd++] << 8) + arr[cmd++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = value;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // Protocol reply. Exactly three bytes fill the CAN protocol, RS485 protocol and
                // Mode in that order. Any other length sets all three to -1.
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arr = _rpack.Bytes;
                        int cmd = 0;
                        // Only the length is checked. No status byte is expected here.
                        if (arr.Length == 3)
                        {
                            //展示协议
                            BMSInstance.ProtocolSetting.CanProtocol = arr[cmd++];
                            //展示协议
                            BMSInstance.ProtocolSetting.RS485Protocol = arr[cmd++];
                            //阳极式
                            BMSInstance.ProtocolSetting.Mode = arr[cmd++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            //展示协议
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            //阳极式
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;
                // Identity reply of exactly 46 bytes: 40 ASCII characters of manufacturer text,
                // then 6 characters of validity text, each with NULs removed.
                case 0xCD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arrBaord = _rpack.Bytes;
                        if (arrBaord.Length == 46)
                        {
                            string manufacturer = Encoding.ASCII.GetString(arrBaord, 0, 40).Replace("\0", "");
                            string ValidityPeriod = Encoding.ASCII.GetString(arrBaord, 40, 6).Replace("\0", "");

                            // Both strings are stored only when the manufacturer text is non-empty
                            // after stripping, but the success banner is shown either way.
                            if (!string.IsNullOrEmpty(manufacturer))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = manufacturer;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = ValidityPeriod;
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
                            // A wrong length shows the error banner for one second. The reply is
                            // still marked analysed above.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }
                    break;
                // Calibration reply: three bytes where the last is a status that must be 0x00. The
                // first two form a big-endian value stored in SystemCfgs[10].
                case 0xF5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arrBaord = _rpack.Bytes;
                        // A nonzero status byte or any other length shows the error banner, and
                        // the stored value is left unchanged.
                        if (arrBaord.Length == 3 && arrBaord[2] == 0x00)
                        {
                            UInt16 ReferenceResistance = (UInt16)((arrBaord[0] << 8) + arrBaord[1]);
                            BMSInstance.SystemCfgs[10].Configs[0].SetValue = ReferenceResistance;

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
                // Calibration reply of seven bytes: three big-endian 16-bit values followed by a
                // status byte that must be 0x00. They are stored in SystemCfgs[9] items 0 to 2.
                case 0xF7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arrBaord = _rpack.Bytes;
                        // The length and status are both checked before any value is decoded, so a
                        // failed reply leaves all three items untouched.
                        if (arrBaord.Length == 7 && arrBaord[6] == 0x00)
                        {
                            UInt16 ReferenceVoltage = (UInt16)((arrBaord[0] << 8) + arrBaord[1]);
                            UInt16 Current400MACalibration = (UInt16)((arrBaord[2] << 8) + arrBaord[3]);
                            UInt16 Current1A = (UInt16)((arrBaord[4] << 8) + arrBaord[5]);

                            BMSInstance.SystemCfgs[9].Configs[0].SetValue = ReferenceVoltage;
                            BMSInstance.SystemCfgs[9].Configs[1].SetValue = Current400MACalibration;
                            BMSInstance.SystemCfgs[9].Configs[2].SetValue = Current1A;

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
                // Same three-byte value-plus-status layout as 0xF5, stored in SystemCfgs[11].
                case 0xF9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arrBaord = _rpack.Bytes;
                        if (arrBaord.Length == 3 && arrBaord[2] == 0x00)
                        {
                            UInt16 ADChannel = (UInt16)((arrBaord[0] << 8) + arrBaord[1]);
                            BMSInstance.SystemCfgs[11].Configs[0].SetValue = ADChannel;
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
                // Same 46-byte manufacturer and validity layout and the same handling as 0xCD.
                case 0xFB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] arrBaord = _rpack.Bytes;
                        if (arrBaord.Length == 46)
                        {
                            string manufacturer = Encoding.ASCII.GetString(arrBaord, 0, 40).Replace("\0", "");
                            string ValidityPeriod = Encoding.ASCII.GetString(arrBaord, 40, 6).Replace("\0", "");

                            if (!string.IsNullOrEmpty(manufacturer))
                            {
                                BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = manufacturer;
                                BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = ValidityPeriod;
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
                #endregion

                #region    
                // Any command not listed above is treated as a plain acknowledgement. A nonzero
                // num shows the error banner for two seconds and returns without marking the reply
                // analysed. A zero num marks it handled and shows success for one second.
                default:
                    if (_rpack.Bytes != null)
                    {
                        if (_rpack.num != 0)//失败
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            // Returning here skips the communication reset, so TaskManager treats
                            // a failed unknown command as unanswered.
                            return;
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

                    #endregion
            }
        }
    }
}
