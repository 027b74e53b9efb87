/*
 * Decodes each reply frame from the battery unit on the serial link, choosing what to do by the
 * frame's command byte, and writes the decoded values into the shared BMSInstance state and the
 * TaskManager singleton. Most branches first set TaskManager.communication to 0 and Analysed to
 * true. Replies that fail to decode set IsRun to Fail and increment errIndex instead. The 0x42
 * analog reply and the 0x44 alarm reply depend on their order: 0x42 rebuilds the cell and
 * temperature rows, and 0x44 only writes alarm and balance flags onto rows whose count matches.
 * Settings replies advance a localized "Reading"/"Writing" progress text numbered out of 15,
 * collection edits are queued to the UI thread, and short-lived status flags are toggled on
 * background tasks.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PACE232通讯协议- -bp系统
    /// </summary>
    public partial class HS_PACE_232_BP_V25 : RS232Protocal
    {
        /// <summary>
        /// Handles one received frame. It reads cmd to choose a branch, Bytes as the payload (null
        /// payloads are skipped in nearly every branch), adr and InfoLen for the analog and alarm
        /// parsers, num as a reply status where nonzero is shown as an error, and PACKCOMMAND as
        /// the request the reply answers. Nothing is returned; every result is a side effect on
        /// BMSInstance or TaskManager.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // A command byte with no matching case goes to the default branch. There a reply with
            // num equal to 0 is treated as a plain success acknowledgement.
            switch (_rpack.cmd)
            {
                case 0x90: //自检
                    // The pack count comes from the first payload byte alone. With a null or empty
                    // payload, the TaskManager flags are left untouched.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length > 0)
                    {
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Every branch that clears communication also sets Analysed. Keep the two
                        // assignments together when adding a new command.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }

                    break;
                case 0x42: //模拟量
                    if (_rpack.Bytes != null)
                    {
                        // The parser receives the raw payload, the replying address and the
                        // declared info length. Only packs[0] is read afterwards, so a reply is
                        // handled as data for one pack at a time.
                        PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                        // If packs[0] is null, control goes to the else branch, which logs a
                        // length error and counts the reply as failed.
                        if (packAnalog != null && packAnalog.packs[0] != null)
                        {
                            // The cell voltages are summed in their raw units. The sum is then
                            // compared against the pack's own total voltage field.
                            double totalVoltage = 0;
                            this.BMSInstance.CurrentAdr = _rpack.adr;
                            foreach (var item in packAnalog.packs[0].SingleBatteryVoltages)
                            {
                                totalVoltage += item;
                            }

                            // This plausibility window rejects frames whose cell sum is more than
                            // 20% away from the reported total. Example: PackAllVoltage 52000
                            // gives a window of 41600 to 62400. Sixteen cells of 3300 sum to 52800
                            // and pass, while a sum of 40000 is rejected.
                            if (totalVoltage < packAnalog.packs[0].PackAllVoltage * 0.8 ||
                                totalVoltage > packAnalog.packs[0].PackAllVoltage * 1.2)
                            {
                                // Logging of the rejection depends on the SysConfig.Log setting.
                                // The failure counting below runs either way.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }

                                // The early return skips every later write, including the
                                // communication reset and Analysed. A rejected 0x42 frame
                                // therefore leaves the previous pack values on screen.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }

                            // All writes in this branch go to MonitoringData[SelectPack - 1], so
                            // SelectPack is 1-based and must stay within the collection. The pack
                            // voltage is scaled from thousandths, for example 52340 becomes 52.34.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage =
                                packAnalog.packs[0].PackAllVoltage / 1000.0;
                            // Current is scaled from hundredths, for example 1250 becomes 12.5.
                            // The 0x44 branch later reads the sign of this value to set the charge
                            // and discharge flags.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent =
                                packAnalog.packs[0].PackCurrent / 100.0;
                            // SOH, SOC and Cycles are copied without scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH =
                                packAnalog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC =
                                packAnalog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles =
                                packAnalog.packs[0].Cycles;
                            // Both pack capacities are copied as received, with no scaling in
                            // either direction.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity =
                                packAnalog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity =
                                packAnalog.packs[0].PackFullyCapacity;
                            // The independent voltage and current use the same scaling as the pack
                            // values: thousandths for voltage and hundredths for current.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage =
                                packAnalog.packs[0].IndependentVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent =
                                packAnalog.packs[0].IndependentCurrent / 100.0;
                            // The all-pack capacity totals are also copied without scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllFullCapacity =
                                packAnalog.packs[0].AllFullyCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllRemainCapacity =
                                packAnalog.packs[0].AllRemainingCapacity;
                            //单体电压
                            if (packAnalog.packs[0].BatteryNum > 0)
                            {
                                // CheckBeginInvokeOnUI runs the lambda inline when already on the
                                // UI thread and otherwise queues it with BeginInvoke. The rows may
                                // therefore be rebuilt after the max and min statistics below have
                                // been set. The lambda captures packAnalog, so it still uses this
                                // frame's values when it runs.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    #region 加载单体电压

                                    // The existing alarm and balance flags are captured before
                                    // Clear so the rebuilt rows keep the values set by 0x44.
                                    // A cell beyond the old count starts as Normal and unbalanced.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count >
                                        0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> singlebatteryAlarms =
                                            new ObservableCollection<PACKData.AlarmEnum>();
                                        ObservableCollection<bool> singlebatteryBalanced = new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .SingleBatteries)
                                        {
                                            singlebatteryAlarms.Add(item.Alarm);
                                            singlebatteryBalanced.Add(item.IsBalanced);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                            .Clear();
                                        // Each new row is numbered from 1 and takes its voltage
                                        // from SingleBatteryVoltages[i]. That array must hold at
                                        // least BatteryNum entries, or the indexer throws inside
                                        // the UI callback.
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                                .Add(new SingleBatteryVoltage(i + 1,
                                                    packAnalog.packs[0].SingleBatteryVoltages[i],
                                                    i < singlebatteryAlarms.Count
                                                        ? singlebatteryAlarms[i]
                                                        : PACKData.AlarmEnum.Normal,
                                                    i < singlebatteryBalanced.Count && singlebatteryBalanced[i]));
                                        }
                                    }
                                    else
                                    {
                                        // With no existing rows there are no flags to carry over.
                                        // The two-argument constructor is used, and the row
                                        // defaults come from that constructor.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                            .Clear();
                                        for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries
                                                .Add(new SingleBatteryVoltage(i + 1,
                                                    packAnalog.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }

                                    #endregion
                                });

                                // Max and min are taken over the raw cell array, so they keep the
                                // raw units rather than the scaled pack voltage. Example: voltages
                                // 3301, 3320, 3320 and 3290 give a max of 3320 and a min of 3290.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage =
                                    packAnalog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage =
                                    packAnalog.packs[0].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first match and the +1 makes the
                                // position 1-based. For the example above, max 3320 gives index 2
                                // even though cell 3 has the same value, and min 3290 gives index
                                // 4.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex =
                                    Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages,
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .MaxSingleBatteryVoltage) +
                                    1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex =
                                    Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages,
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .MinSingleBatteryVoltage) +
                                    1;
                                // The spread is kept in the same raw units as the max and min. For
                                // the example above it is 30.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference =
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage -
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }

                            //温度
                            if (packAnalog.packs[0].TemperatureNum > 0)
                            {
                                // As with the cells, the temperature rows are rebuilt on the UI
                                // thread. Alarm values from a previous 0x44 are carried over by
                                // position.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    #region 加载温度

                                    // The old alarms are copied into a list before Clear because
                                    // Clear drops the rows that hold them. A position with no
                                    // earlier entry gets Normal.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> temperatureAlarms =
                                            new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .Temperatures)
                                        {
                                            temperatureAlarms.Add(item.Alarm);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        // The layout is fixed: the last two readings are labeled
                                        // MOS and environment, and every earlier reading is a
                                        // numbered probe. Example: TemperatureNum 6 gives probes 1
                                        // to 4, then MOS at index 4 and environment at index 5.
                                        // With 1 reading, only the environment row exists. With 2,
                                        // there is MOS and then environment.
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                    .Add(new TemperatureInfo(
                                                        ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") +
                                                        (i + 1),
                                                        Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1,
                                                            1),
                                                        i < temperatureAlarms.Count
                                                            ? temperatureAlarms[i]
                                                            : PACKData.AlarmEnum.Normal));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                    .Add(new TemperatureInfo(
                                                        ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),
                                                        Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1,
                                                            1),
                                                        i < temperatureAlarms.Count
                                                            ? temperatureAlarms[i]
                                                            : PACKData.AlarmEnum.Normal));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                    .Add(new TemperatureInfo(
                                                        ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),
                                                        Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1,
                                                            1),
                                                        i < temperatureAlarms.Count
                                                            ? temperatureAlarms[i]
                                                            : PACKData.AlarmEnum.Normal));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This is the first-fill path with the same label and
                                        // scaling rules but no alarm argument. Row alarm defaults
                                        // come from the TemperatureInfo constructor.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                    .Add(new TemperatureInfo(
                                                        ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") +
                                                        (i + 1),
                                                        Math.Round(
                                                            (packAnalog.packs[0].Temperatures[i] - 2730) * 0.1,
                                                            1)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                    .Add(new TemperatureInfo(
                                                        ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),
                                                        Math.Round(
                                                            (packAnalog.packs[0].Temperatures[i] - 2730) * 0.1,
                                                            1)));
                                            }
                                            else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                    .Add(new TemperatureInfo(
                                                        ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),
                                                        Math.Round(
                                                            (packAnalog.packs[0].Temperatures[i] - 2730) * 0.1,
                                                            1)));
                                            }
                                        }
                                    }

                                    #endregion
                                });
                            }

                            // CurrentMonitoringData is taken from the selected pack's entry. The
                            // communication reset and Analysed are set only after every field
                            // above was written without the window check failing.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // This else path is reached when packs[0] is null. It is logged as a
                            // data length error, and the frame is counted as a failure without
                            // touching the pack values.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }

                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }

                    break;
                case 0x44: //告警 
                    if (_rpack.Bytes != null)
                    {
                        // The whole alarm decode is wrapped in try. A parse failure or a bad index
                        // anywhere below is logged and counted as a failed frame instead of
                        // escaping AnalyseData.
                        try
                        {
                            PACKAlarms packAlarms =
                                new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            if (packAlarms != null && packAlarms.packs[0] != null)
                            {
                                // VAlarm takes the total-voltage alarm of the first parsed pack.
                                BMSInstance.VAlarm = packAlarms.packs[0].PACKAllVoltage;
                                // The two equalisation state values are combined into a bool
                                // array. The loop below indexes it by cell position, so it must be
                                // at least as long as SingleBatteryAlarms.
                                bool[] balanceds = BalancedStatus2Array(new[]
                                        {packAlarms.packs[0].EqualisationStates1, packAlarms.packs[0].EqualisationStates2}
                                );
                                // Flags are written only when the row count equals the number of
                                // cell alarms. If 0x44 arrives before any 0x42, or after the cell
                                // count changed, the flags are skipped. The next 0x42 rebuild then
                                // carries over whatever the rows held.
                                if (packAlarms.packs[0].SingleBatteryAlarms != null &&
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count ==
                                    packAlarms.packs[0].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarms.packs[0].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .SingleBatteries[i].Alarm = packAlarms.packs[0].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                            .SingleBatteries[i].IsBalanced = balanceds[i];
                                    }
                                }

                                // The same count check applies to temperatures. The row count
                                // includes the MOS and environment rows that 0x42 appends, so the
                                // alarm array must include them too.
                                if (packAlarms.packs[0].TemperatureAlarms != null &&
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count ==
                                    packAlarms.packs[0].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarms.packs[0].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm =
                                            packAlarms.packs[0].TemperatureAlarms[i];
                                    }
                                }

                                // Each state flag is one bit test. ProtectStates2 bit 0x80 gives
                                // FullyCharge. InstructionsStates bit 0x02 gives the charge MOS,
                                // 0x04 the discharge MOS, 0x80 Heater, 0x20 ACin and 0x01 Limit.
                                BMSInstance.PackStates.FullyCharge = ((packAlarms.packs[0].ProtectStates2 & 0x80) == 0x80)
                                    ? true
                                    : false;
                                BMSInstance.PackStates.UpdateChargeMOSState((packAlarms.packs[0].InstructionsStates &
                                                                             0x02) ==
                                                                            0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarms.packs[0].InstructionsStates &
                                                                                0x04) ==
                                                                               0x04);
                                BMSInstance.PackStates.Heater = ((packAlarms.packs[0].InstructionsStates & 0x80) == 0x80)
                                    ? true
                                    : false;
                                BMSInstance.PackStates.ACin = ((packAlarms.packs[0].InstructionsStates & 0x20) == 0x20)
                                    ? true
                                    : false;
                                BMSInstance.PackStates.Limit = ((packAlarms.packs[0].InstructionsStates & 0x01) == 0x01)
                                    ? true
                                    : false;
                                // The system lock enable comes from bit 0x40 of ErrStates2. It is
                                // passed through an update method rather than assigned directly.
                                BMSInstance.PackStates.UpdateSystemLockEnable(
                                    ((packAlarms.packs[0].ErrStates2 & 0x40) == 0x40) ? true : false);
                                // The charge and discharge flags come from the sign of the current
                                // stored by the last 0x42. A current of exactly 0 leaves both
                                // false.
                                BMSInstance.PackStates.NomalChargeCurrent =
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                BMSInstance.PackStates.NomalDisChargeCurrent =
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                                // For ControlStates, bits 0x20 and 0x10 are inverted: a set bit
                                // disables the LED alarm or the limit. Bit 0x01 maps directly to
                                // the beep. Example: ControlStates 0x21 gives LED alarm disabled,
                                // limit enabled and beep enabled.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(
                                    !((packAlarms.packs[0].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(
                                    !((packAlarms.packs[0].ControlStates & 0x10) == 0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable(
                                    (packAlarms.packs[0].ControlStates & 0x01) == 0x01);

                                //Warnning
                                //8+0
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(
                                    packAlarms.packs[0].ErrStates, packAlarms.packs[0].ErrStates2);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] =
                                    GetProtectStr(packAlarms.packs[0].ProtectStates1, packAlarms.packs[0].ProtectStates2,
                                        packAlarms.packs[0].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(
                                    packAlarms.packs[0].AlarmStates1, packAlarms.packs[0].AlarmStates2);
                                BMSInstance.CurrentMalfunctionState =
                                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState =
                                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState =
                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                // The history record is only added when parallel monitoring is on.
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    // When not polling, every reply is recorded. While polling, a
                                    // reply is recorded only if the selection moved away from the
                                    // last recorded pack, or if there is only one pack. Example:
                                    // polling packs 1, 2 and 3 records pack 1 once, skips further
                                    // pack 1 replies, and records again when SelectPack becomes 2.
                                    if ((!BMSInstance.IsPolling) || ((BMSInstance.SelectPack != pack) && BMSInstance.IsPolling) || ((BMSInstance.PACKS.Count == 1) && BMSInstance.IsPolling))
                                    {
                                        // The first byte of the request must name the selected
                                        // pack, so a reply arriving after the selection changed is
                                        // not filed under the wrong pack. The field pack remembers
                                        // the last pack recorded.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            pack = BMSInstance.SelectPack;
                                            var task = SimpleIoc.Default.GetInstance<TaskManager>();
                                            // The GenColumn message is sent once per TaskManager
                                            // lifetime, guarded by GenedColumn.
                                            if (!task.GenedColumn)
                                            {
                                                Messenger.Default.Send<object>(new object(), "GenColumn");
                                                task.GenedColumn = true;
                                            }

                                            SinglePackData data = new SinglePackData();
                                            data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                .SelectCurrent;
                                            // Index is a running 1-based number taken from the
                                            // current count. It is read on this thread before the
                                            // UI-thread Add below has run.
                                            data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                .AllVoltage;
                                            data.SOC =
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // The timestamp is the local time in the current
                                            // culture's default format.
                                            data.DataTime = DateTime.Now.ToString();
                                            data.PackNo = BMSInstance.SelectPack;
                                            data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1]
                                                .FullCapacity;
                                            data.RemainingCapacity = BMSInstance
                                                .MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                            data.WarnningMsg =
                                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            data.ProtectMsg =
                                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            data.SingleMaxVoltage = BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            data.SingleMinVoltage = BMSInstance.MonitoringData[
                                                BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                            // The per-cell voltages and temperatures are copied in
                                            // row order, so the record's lists line up with the
                                            // columns created from the first record.
                                            foreach (var item in BMSInstance.MonitoringData[
                                                         BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                data.SingleBMSVoltages.Add(item.Voltage);
                                            }

                                            foreach (var item in BMSInstance.MonitoringData[
                                                         BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                data.Temperatures.Add(item.Temperature);
                                            }

                                            // When database writing is on, the table is created
                                            // once. It is named from a 14-digit local timestamp
                                            // and sized from the first record's cell and
                                            // temperature counts. Every later insert uses that
                                            // table.
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (!task.CreatedTable)
                                                {
                                                    task.tableName =
                                                        DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    task.CreateTable(data.SingleBMSVoltages.Count(),
                                                        data.Temperatures.Count());
                                                    task.CreatedTable = true;
                                                }

                                                task.InsertData(data);
                                            }

                                            // The record is appended on the UI thread. ScrollLast
                                            // is sent right after, so listeners see the new row
                                            // already present.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(data);
                                                Messenger.Default.Send<object>(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                }

                                // Success is reported only when packs[0] was present. The else
                                // branch below reports failure.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }

                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                        catch (Exception e)
                        {
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + e.ToString());
                            }

                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }

                    break;
                case 0xC1: //软件版本
                    // The software version is accepted only as exactly 20 bytes. They are read as
                    // ASCII with every NUL and space removed, so a padded name such as "V2.5"
                    // followed by zero bytes becomes "V2.5".
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        string strName = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "")
                            .Replace("\0", "")
                            .Replace(" ", "");
                        BMSInstance.SoftWareVersion = strName;
                    }

                    break;
                case 0xC6: //PACE软件版本
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The last 10 bytes are the hardware version and everything before them is
                        // the software version. Example: a 30-byte payload gives software from
                        // bytes 0 to 19 and hardware from bytes 20 to 29. With fewer than 10
                        // bytes, len is negative and GetString throws out of this method.
                        var len = _rpack.Bytes.Length - 10;
                        string strName = (Encoding.ASCII.GetString(_rpack.Bytes, 0, len) ?? "")
                            .Replace("\0", "")
                            .Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = strName;
                        string strHardware = (Encoding.ASCII.GetString(_rpack.Bytes, len, 10) ?? "")
                            .Replace("\0", "")
                            .Replace(" ", "");
                        BMSInstance.HardwareVersion = strHardware;
                    }

                    break;
                case 0xC2: //Bms信息
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // size2 is half of InfoLen, and bytes are split by position. Example:
                        // InfoLen 80 gives size2 40 and bmsLen 20, so characters 0 to 19 form the
                        // name and characters 20 to 39 form the pack information. A size2 below 20
                        // makes bmsLen negative, and the array allocation then throws.
                        int size2 = (int) _rpack.InfoLen / 2;
                        var infobytes = new byte[20];
                        var havePACKInfo = false;
                        var bmsLen = size2 - 20;
                        var bmsinfobytes = new byte[bmsLen];
                        string strBmsName = string.Empty;
                        string strBmsNumber = string.Empty;
                        // Each iteration decodes the whole payload as ASCII and takes one
                        // character, so size2 must not exceed the payload length. With the
                        // required 40 bytes, that means InfoLen of at most 80.
                        for (int i = 0; i < size2; i++)
                        {
                            if (i <= 19)
                            {
                                string va = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                strBmsName += va;
                            }
                            else
                            {
                                havePACKInfo = true;
                                if ((i - 20) < bmsLen)
                                {
                                    string va = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    strBmsNumber += va;
                                }
                            }
                        }

                        strBmsName = strBmsName.Replace("\0", "")
                            .Replace(" ", "");
                        // PACKInfo is replaced only when a character past index 19 was visited.
                        // Otherwise the earlier PACKInfo is kept, while BMSInfo is always
                        // overwritten.
                        if (havePACKInfo)
                        {
                            strBmsNumber = strBmsNumber.Replace("\0", "")
                                .Replace(" ", "");
                            BMSInstance.PACKInfo = strBmsNumber;
                        }

                        BMSInstance.BMSInfo = strBmsName;
                    }

                    break;
                case 0xA1: //读取记录
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty record reply ends the history read. A null payload and a decode
                        // exception end it the same way: IsReadBoardRecords is cleared and polling
                        // resumes through ContinuePolling(true).
                        if (_rpack.Bytes.Length == 0)
                        {
                            var task = (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            task.ContinuePolling(true);
                        }
                        else
                        {
                            try
                            {
                                // One history record has this layout: six time bytes, then a cell
                                // count byte followed by 2 bytes per cell, then a temperature
                                // count byte followed by 2 bytes per reading. Then come four
                                // 2-byte values (current, voltage, remaining capacity and full
                                // capacity) and six status bytes. All 2-byte values are
                                // big-endian. A payload shorter than its own counts imply throws
                                // and ends the read through the catch.
                                byte[] ddata = _rpack.Bytes;
                                SinglePackData data = new SinglePackData();
                                data.PackNo = BMSInstance.SelectPack;
                                int num = 0;
                                string dtTime = string.Empty;
                                // The year byte is an offset from 2000. The other date and time
                                // parts are appended without zero padding, unlike the 0xB1 branch,
                                // so single-digit values appear as one character.
                                dtTime += (ddata[num++] + 2000);
                                dtTime += '-';
                                dtTime += ddata[num++];
                                dtTime += '-';
                                dtTime += ddata[num++];
                                dtTime += ' ';
                                dtTime += ddata[num++];
                                dtTime += ':';
                                dtTime += ddata[num++];
                                dtTime += ':';
                                dtTime += ddata[num++];
                                data.DataTime = dtTime;
                                data.Index = BMSInstance.BoardData.Count + 1;
                                int numSV = ddata[num++];
                                for (int i = 0; i < numSV; i++)
                                {
                                    // C# evaluates operands left to right, so the first num++
                                    // reads the high byte. Example: 0x0C followed by 0xE4 gives
                                    // 3300.
                                    data.SingleBMSVoltages.Add((ddata[num++] << 8) + ddata[num++]);
                                }

                                int numTM = ddata[num++];
                                for (int i = 0; i < numTM; i++)
                                {
                                    // The temperature uses the same 2730 offset and tenths scaling
                                    // as the live data. Example: 0x0B followed by 0xA4 is 2980,
                                    // which gives 25.0.
                                    double tmp = (((ddata[num++] << 8) + ddata[num++]) - 2730) / 10.0;
                                    data.Temperatures.Add(tmp);
                                }

                                // The short cast makes the current signed before scaling. Example:
                                // 0xFF followed by 0x38 is 65336, which becomes -200 and then
                                // -2.0.
                                data.Current = ((short) ((ddata[num++] << 8) + ddata[num++])) / 100.0;
                                data.TotalVoltage = ((ushort) ((ddata[num++] << 8) + ddata[num++])) / 1000.0;
                                // Both capacities are multiplied by 10. Example: 0x03 followed by
                                // 0xE8 is 1000, which gives 10000.
                                data.RemainingCapacity = ((ushort) ((ddata[num++] << 8) + ddata[num++])) * 10.0;
                                data.FullCapacity =
                                    ((ushort) ((ddata[num++] << 8) + ddata[num++])) * 10.0;
                                // SOC is the remaining-to-full ratio as a rounded percentage,
                                // clamped to the range 0 to 100. Example: 8000 of 10000 gives 80.
                                // A full capacity of 0 gives Infinity, which clamps to 100. If
                                // both capacities are 0, the result is NaN, which passes both
                                // checks unchanged.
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
                                var err1 = ddata[num++];
                                var err2 = ddata[num++];
                                var err3 = ddata[num++];
                                var warn1 = ddata[num++];
                                var warn2 = ddata[num++];
                                var operateStatus = ddata[num++];
                                // Max and Min throw on an empty list, so a record with a cell
                                // count of 0 ends the history read through the catch.
                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                                // The fault text is built from err3 alone, with 0 as the second
                                // argument. The protection text uses err1, err2 and the operate
                                // status byte, and the warning text uses warn1 and warn2.
                                data.ErrMsg = GetFaultStr(err3, 0);
                                data.ProtectMsg = GetProtectStr(err1, err2, operateStatus);
                                data.WarnningMsg = GetAlarmStr(warn1, warn2);
                                // The GenBoardColumn message carries the first record's cell and
                                // temperature counts. isGenedSaveRecordsCloumn is not set in this
                                // method, so the message is repeated until something else sets it.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send(
                                        new DynamicBMSTEM(data.SingleBMSVoltages.Count, data.Temperatures.Count),
                                        "GenBoardColumn");
                                }

                                // The record is added to BoardData on the UI thread, followed by
                                // the ScrollLast1 message. Its Index was taken from the count
                                // before this add.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(data);
                                    Messenger.Default.Send<object>(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception e)
                            {
                                var task = (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                task.ContinuePolling(true);
                            }
                        }
                    }
                    else
                    {
                        var task = (TaskManager) SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        task.ContinuePolling(true);
                    }

                    break;
                #region 时间

                case 0xB1: //读取时间
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var tmpDiff = _rpack.Bytes;
                        string strTime = string.Empty;
                        // The time is shown zero-padded through D2, for example a minute byte of 5
                        // becomes "05", with the year as an offset from 2000. The payload needs at
                        // least 6 bytes.
                        strTime += (tmpDiff[0] + 2000);
                        strTime += '-';
                        strTime += tmpDiff[1].ToString("D2");
                        strTime += '-';
                        strTime += tmpDiff[2].ToString("D2");
                        strTime += ' ';
                        strTime += tmpDiff[3].ToString("D2");
                        strTime += ':';
                        strTime += tmpDiff[4].ToString("D2");
                        strTime += ':';
                        strTime += tmpDiff[5].ToString("D2");
                        BMSInstance.BMSTime = strTime;
                        // ShowSuccess stays true for about one second. A background task does the
                        // sleep so the caller's thread is not held.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A nonzero num marks the write as rejected. ShowExecuting is cleared and
                        // ShowErr is shown for about two seconds. The progress text below is
                        // updated either way.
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

                        // Writes report progress in this order: 0xD0 is step 1, 0xD2 is 2, 0xD6 is
                        // 3, 0xD4 is 4, 0xD8 is 5, 0xDA is 6, 0xE2 is 7, 0xAE is 8, 0xDC is 9,
                        // 0xDE is 10, 0xE4 is 11, 0xB5 is 12 and 0xA8 is 13. 0xE0 is 14, and 0xE6
                        // clears the text.
                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }

                    break;
                #endregion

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
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }

                        // Reads use the same step numbers with the "Reading" text. 0xA0 fills step
                        // 13 and 0xB6 step 12, and 0xE7 clears the text.
                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        // The 8-byte threshold layout is: one enable byte, three big-endian values
                        // for warning, protection and recovery, and one delay byte. The fields are
                        // parsed even when num was nonzero.
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg1[0].IsEnable = ddata[num++] != 0;
                        ushort uc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        // Thresholds are scaled from thousandths and rounded to 2 decimals before
                        // being turned into text. Example: 0x0E followed by 0x74 is 3700, which
                        // gives "3.7". ToString follows the current culture, so the decimal
                        // separator can be a comma.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round((uc) / 1000.0, 2).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round((pc) / 1000.0, 2).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round((pcr) / 1000.0, 2).ToString());
                        byte pcd = ddata[num++];
                        // The delay byte is multiplied by 100. Example: 0x0A gives "1000".
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((pcd * 100).ToString());
                    }

                    break;
                case 0xD2: //写单体充电阈值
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

                        // This acknowledgement only updates the progress text. The values
                        // themselves arrive with the matching read command.
                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }

                    break;
                case 0xD3: //读单体充电阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // This uses the same 8-byte layout and scaling as 0xD1 but fills the
                        // second FormCfg1 entry.
                        BMSInstance.FormCfg1[1].IsEnable = ddata[num++] != 0;
                        ushort uc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round((uc) / 1000.0, 2).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round((pc) / 1000.0, 2).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round((pcr) / 1000.0, 2).ToString());
                        byte pcd = ddata[num++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((pcd * 100).ToString());
                    }

                    break;
                case 0xD4: //写单体放电阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }

                    break;
                case 0xD5: //读单体放电阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // This uses the same layout but fills the third FormCfg1 entry. It reports
                        // step 4 because discharge comes after the recovery-gap step.
                        BMSInstance.FormCfg1[2].IsEnable = ddata[num++] != 0;
                        ushort uc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round((uc) / 1000.0, 2).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round((pc) / 1000.0, 2).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round((pcr) / 1000.0, 2).ToString());
                        byte pcd = ddata[num++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((pcd * 100).ToString());
                    }

                    break;
                case 0xD6: //写回差阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }

                    break;
                case 0xD7: //读回差阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // This uses the same layout and fills the fourth FormCfg1 entry at step 3.
                        BMSInstance.FormCfg1[3].IsEnable = ddata[num++] != 0;
                        ushort uc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round((uc) / 1000.0, 2).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round((pc) / 1000.0, 2).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round((pcr) / 1000.0, 2).ToString());
                        byte pcd = ddata[num++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((pcd * 100).ToString());
                    }

                    break;
                case 0xD8: //写单体欠压阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }

                    break;
                case 0xD9: //读单体欠压阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                        var ddata = _rpack.Bytes;
                        int num = 0;
                        // This 6-byte layout has no recovery value: an enable byte, two raw
                        // big-endian values and a delay byte. The values go into BmsCfgs[0]
                        // without scaling, and the delay is multiplied by 100.
                        BMSInstance.BmsCfgs[0].IsEnable = ddata[num++] != 0;
                        ushort wc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(wc);
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(pc);
                        byte pcd = ddata[num++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(pcd * 100);
                    }

                    break;
                case 0xDA: //写单体过压阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }

                    break;
                case 0xDB: //读单体过压阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        var ddata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = ddata[num++] != 0;
                        // The two values are read as signed and stored as their absolute value.
                        // Example: 0xFF followed by 0x9C is -100, which is stored as 100. A value
                        // of 0x8000 makes Math.Abs throw an OverflowException.
                        short wc = (short) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(wc));
                        short pc = (short) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(pc));
                        byte pcd = ddata[num++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(pcd * 100);
                    }

                    break;
                case 0xE2: //写温差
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }

                    break;
                case 0xE3: //读温差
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // BmsCfgs[2] is shared by three replies: 0xDB fills slots 0 to 2, this
                        // reply fills slots 3 and 4, and 0xE5 fills slot 5. The difference value
                        // is stored as an absolute value.
                        short pc = (short) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(pc));
                        byte pcd = ddata[num++];
                        // The third byte is multiplied by 25. Example: 4 gives 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(pcd * 25);
                    }

                    break;
                case 0xDC: //写温度阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }

                    break;
                case 0xDD: //读温度阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                        // This 13-byte layout holds one enable byte and two groups of three
                        // big-endian values. The first group fills FormCfg2[0] and the second
                        // fills FormCfg2[2]. The second entry has no enable byte of its own and
                        // copies the first one's.
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        BMSInstance.FormCfg2[0].IsEnable = ddata[num++] != 0;
                        ushort wc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        // Temperatures are divided by 10, rounded and reduced by 273. Example:
                        // 3231 gives 323.1 minus 273, about 50.1. Like the other thresholds, the
                        // text follows the current culture.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(wc / 10.0, 2) - 273).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(pc / 10.0, 2) - 273).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(pcr / 10.0, 2) - 273)
                            .ToString());
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        ushort wc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(wc1 / 10.0, 2) - 273).ToString());
                        ushort pc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(pc1 / 10.0, 2) - 273).ToString());
                        ushort pcr2 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(pcr2 / 10.0, 2) - 273)
                            .ToString());
                    }

                    break;
                case 0xDE: //写温度阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }

                    break;
                case 0xDF: //读温度阈值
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // This uses the same 13-byte layout as 0xDD, but the groups go to
                        // FormCfg2[1] and FormCfg2[3], and the second again copies the first's
                        // enable.
                        BMSInstance.FormCfg2[1].IsEnable = ddata[num++] != 0;
                        ushort wc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(wc / 10.0, 2) - 273).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(pc / 10.0, 2) - 273).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(pcr / 10.0, 2) - 273)
                            .ToString());
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        ushort wc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(wc1 / 10.0, 2) - 273).ToString());
                        ushort pc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(pc1 / 10.0, 2) - 273).ToString());
                        ushort pcr2 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(pcr2 / 10.0, 2) - 273)
                            .ToString());
                    }

                    break;
                case 0xE4: //写总压过压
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }

                    break;
                case 0xE5: //读总压过压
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // Only the first byte is read, and num is not advanced because nothing
                        // follows. The value is multiplied by 25 into the last BmsCfgs[2] slot.
                        byte pcd = ddata[num];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(pcd * 25);
                    }

                    break;
                // The case label adds to 0xA8, the acknowledgement for the charge current and
                // voltage write. It reports "Writing" at step 13.
                case 0x80 + 0x28: //设置允许充电电流/电压设置命令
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }

                    break;
                case 0xA0: //读电池厂商信息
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        // The first value is scaled from thousandths, for example 54000 gives
                        // 54.0, and goes into BmsCfgs[3] slot 2. The second value is stored raw in
                        // slot 3.
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(pc/1000.0);
                        ushort pc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(pc1);
                    }

                    break;
                case 0xB5: //设置电池厂商信息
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }

                    break;
                case 0xB6: //读电池厂商信息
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        // This uses the same two-value layout as 0xA0 but fills BmsCfgs[3] slots 0
                        // and 1 at step 12.
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(pc/1000.0);
                        ushort pc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(pc1);
                    }

                    break;
                case 0xAE: //写允许充放电电流/电压设置和读电池厂商信息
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }

                    break;
                case 0xAF: //读允许充放电电流/电压设置和读电池厂商信息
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                        // This 5-byte layout has a thousandths value, a raw value and a single raw
                        // byte. They go into BmsCfgs[1] slots 0, 1 and 2.
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(pc/1000.0);
                        ushort pc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(pc1);
                        var pc2 = ddata[num++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(pc2);
                    }

                    break;
                case 0xE0: //写环境过温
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }

                    break;
                case 0xE1: //读环境过温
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

                        BMSInstance.ReadStatu =
                            ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // This 7-byte layout has one enable byte and a single group of three
                        // temperatures for FormCfg2[4], using the same 273 offset as the other
                        // temperature reads.
                        BMSInstance.FormCfg2[4].IsEnable = ddata[num++] != 0;
                        ushort wc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(wc / 10.0, 2) - 273).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(pc / 10.0, 2) - 273).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(pcr / 10.0, 2) - 273)
                            .ToString());
                    }

                    break;
                case 0xE6: //写电芯过温
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // This is the final write step, so ShowExecuting is cleared even when the
                        // write succeeded. Emptying ReadStatu ends the progress display.
                        BMSInstance.ShowExecuting = false;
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

                        BMSInstance.ReadStatu = "";
                    }

                    break;
                case 0xE7: //读电芯过温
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

                        BMSInstance.ReadStatu = "";
                        byte[] ddata = _rpack.Bytes;
                        int num = 0;
                        // This 13-byte layout is the same as 0xDD, but the first group goes to the
                        // higher index, FormCfg2[6], and the second to FormCfg2[5], which copies
                        // the first's enable. ShowExecuting and the progress text are cleared
                        // above because this is the last read step.
                        BMSInstance.FormCfg2[6].IsEnable = ddata[num++] != 0;
                        ushort wc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(wc / 10.0, 2) - 273).ToString());
                        ushort pc = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(pc / 10.0, 2) - 273).ToString());
                        ushort pcr = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(pcr / 10.0, 2) - 273)
                            .ToString());
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        ushort wc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(wc1 / 10.0, 2) - 273).ToString());
                        ushort pc1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(pc1 / 10.0, 2) - 273).ToString());
                        ushort pcr1 = (ushort) ((ddata[num++] << 8) + ddata[num++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(pcr1 / 10.0, 2) - 273)
                            .ToString());
                    }

                    break;
                #region 系统设置

                case 0xA6: //系统管理-0
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var tmpDiff = _rpack.Bytes;
                        int num = 0;
                        // The three big-endian values are multiplied by 10. Example: 0x01 followed
                        // by 0xF4 is 500, which gives 5000. ShowSuccess is pulsed without checking
                        // num.
                        ushort ph = (ushort) ((tmpDiff[num++] << 8) + tmpDiff[num++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = ph * 10;
                        ushort pm = (ushort) ((tmpDiff[num++] << 8) + tmpDiff[num++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = pm * 10;
                        ushort pl = (ushort) ((tmpDiff[num++] << 8) + tmpDiff[num++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = pl * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
                case 0xED: //系统管理-1
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var tmpDiff = _rpack.Bytes;
                        int num = 0;
                        // A single big-endian value is stored unscaled in SystemCfgs[3]. Any bytes
                        // after the first two are ignored.
                        ushort ph = (ushort) ((tmpDiff[num++] << 8) + tmpDiff[num++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = ph;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }

                    break;
                case 0xEB: //协议管理-1
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var tmpDiff = _rpack.Bytes;
                        var num = 0;
                        // Exactly three bytes are expected: the CAN protocol, the RS485 protocol
                        // and the mode, in that order. Any other length sets all three to -1.
                        if (tmpDiff.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = tmpDiff[num++];
                            BMSInstance.ProtocolSetting.RS485Protocol = tmpDiff[num++];
                            BMSInstance.ProtocolSetting.Mode = tmpDiff[num++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }

                    break;
                case 0x60: //协议列表
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        //分析
                        var tmpDiff = _rpack.Bytes;
                        var num = 0;
                        // The payload holds a count byte followed by that many CAN serial bytes,
                        // then a second count byte followed by that many RS485 serials. Example:
                        // bytes 2, 5, 7, 1, 3 give CAN serials 5 and 7 and RS485 serial 3. The
                        // lists are appended to, not cleared, so a repeated reply adds the same
                        // entries again.
                        var pcSize = tmpDiff[num++];
                        BMSInstance.CANProtocolNumber = pcSize;
                        for (int i = 0; i < pcSize; i++)
                        {
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(tmpDiff[num++]));
                        }

                        var srSize = tmpDiff[num++];
                        BMSInstance.RS485ProtocolNumber = srSize;
                        for (int i = 0; i < srSize; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(tmpDiff[num++]));
                        }
                    }

                    break;
                case 0x61: //协议列表反查
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var tmpDiff = _rpack.Bytes;
                        var num = 0;
                        string name = string.Empty;
                        var pcSize = tmpDiff[num++];
                        // The request bytes give the list to fill: PACKCOMMAND[1] selects CAN (0)
                        // or RS485 (1), PACKCOMMAND[2] is the number of serials asked for, and the
                        // serials themselves start at offset 3. Names are applied only when the
                        // reply's count byte equals the count asked for.
                        var cmds = _rpack.PACKCOMMAND[0];
                        var serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        if (_rpack.PACKCOMMAND[1] == 0 && pcSize == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < pcSize; i++)
                            {
                                // First throws when a requested serial is missing from the list,
                                // so 0x60 must be handled before this reply. The exception is not
                                // caught here.
                                var item =
                                    BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                var bindex = BMSInstance.CANProtocolList.IndexOf(item);
                                // Each serial is searched for from the current position. A found
                                // serial is followed by name bytes up to the next zero byte or the
                                // end of the payload. Example: bytes 2, 5, 'A', 'B', 0, 7, 'C'
                                // give "AB" for serial 5 and "C" for serial 7. A serial that is
                                // not found gets a null name and leaves the position unchanged.
                                var si = Array.IndexOf(tmpDiff, serials[i], num);
                                if (si == -1)
                                {
                                    BMSInstance.CANProtocolList[bindex].ProtocolName = null;
                                    continue;
                                }
                                else
                                {
                                    num = si;
                                }

                                var ei = Array.IndexOf(tmpDiff, (byte) 0x00, num + 1);
                                if (ei == -1)
                                {
                                    ei = tmpDiff.Length;
                                }

                                num = ei;
                                var tmp = tmpDiff.Skip(si + 1).Take(ei - si - 1).ToArray();
                                // A hex string that begins with "E" means the first byte is 0xE0
                                // to 0xEF, a three-byte UTF-8 lead byte, so the name is decoded as
                                // UTF-8. Otherwise it is decoded as GB2312, which on .NET Core
                                // needs the code-pages provider registered. An empty name falls to
                                // GB2312 and gives an empty string.
                                if (BitConverter.ToString(tmp).Replace("-", "").StartsWith("E"))
                                {
                                    name = Encoding.UTF8.GetString(tmp);
                                }
                                else
                                {
                                    name = Encoding.GetEncoding("GB2312").GetString(tmp);
                                }

                                BMSInstance.CANProtocolList[bindex].ProtocolName = name;
                            }
                        }
                        else if (_rpack.PACKCOMMAND[1] == 1 && pcSize == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < pcSize; i++)
                            {
                                var item =
                                    BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                var bindex = BMSInstance.RS485ProtocolList.IndexOf(item);
                                // The RS485 path repeats the CAN search rules against its own
                                // list. The same precondition applies: 0x60 must have supplied the
                                // serials first.
                                var si = Array.IndexOf(tmpDiff, serials[i], num);
                                if (si == -1)
                                {
                                    BMSInstance.RS485ProtocolList[bindex].ProtocolName = null;
                                    continue;
                                }
                                else
                                {
                                    num = si;
                                }

                                var ei = Array.IndexOf(tmpDiff, (byte) 0x00, num + 1);
                                if (ei == -1)
                                {
                                    ei = tmpDiff.Length;
                                }

                                num = ei;
                                var tmp = tmpDiff.Skip(si + 1).Take(ei - si - 1).ToArray();
                                if (BitConverter.ToString(tmp).Replace("-", "").StartsWith("E"))
                                {
                                    name = Encoding.UTF8.GetString(tmp);
                                }
                                else
                                {
                                    name = Encoding.GetEncoding("GB2312").GetString(tmp);
                                }

                                BMSInstance.RS485ProtocolList[bindex].ProtocolName = name;
                            }
                        }
                    }

                    break;
                case 0x62: //协议设置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var tmpDiff = _rpack.Bytes;
                        int num = 0;
                        // Exactly two bytes are expected: a CAN serial and an RS485 serial. Each
                        // is turned into its position in the matching list. A serial with no match
                        // leaves that property's previous value in place.
                        if (tmpDiff.Length == 2)
                        {
                            var val = tmpDiff[num++];
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == val)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }

                            var val1 = tmpDiff[num++];
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == val1)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }

                            // Mode is set to -2 on both paths of this reply, as opposed to the -1
                            // that 0xEB writes for a bad length.
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                    }

                    break;
                case 0x64: //PACE POE设置
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A nonzero num shows ShowErr for about two seconds and returns early. The
                        // communication reset above has already happened.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });

                            return;
                        }

                        var tmpDiff = _rpack.Bytes;
                        int num = 0;
                        // The first byte is a support flag. 0x01 means the full record follows,
                        // 0x00 shows ShowUnSup, and any other value shows ShowErr. An empty
                        // payload throws on this read.
                        if (tmpDiff[num++] == 0x01)
                        {
                            byte pf = tmpDiff[num++];
                            // The status byte maps 0 to 4 to localized text. Any other value shows
                            // the fixed text "Unknown".
                            switch (pf)
                            {
                                case 0x00:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Offline");
                                    break;
                                case 0x01:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue =  ResourceManager.Current.GetStringResourceByKey("DistributionNetwork");
                                    break;
                                case 0x02:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Connecting"); 
                                    break;
                                case 0x03:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue =  ResourceManager.Current.GetStringResourceByKey("Online"); 
                                    break;
                                case 0x04:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue =  ResourceManager.Current.GetStringResourceByKey("Unbound"); 
                                    break;
                                default:
                                    BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = "Unknown";
                                    break;
                            }

                            //MAC 6bytes
                            var macBytes = new byte[6];
                            // The six MAC bytes become uppercase hex with the dashes removed.
                            // Example: 00-1A-2B-3C-4D-5E becomes "001A2B3C4D5E".
                            Array.Copy(_rpack.Bytes, num, macBytes, 0, 6);
                            string mac = BitConverter.ToString(macBytes).Replace("-", "");
                            BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = mac;
                            num += 6;
                            // The serial number, model, network name and password are each
                            // prefixed by a length byte, decoded as ASCII, and stripped of NULs
                            // and spaces. num advances past each one so the next length byte lines
                            // up.
                            var snLen = tmpDiff[num++];
                            string sn = (Encoding.ASCII.GetString(_rpack.Bytes, num, snLen) ?? "")
                                .Replace("\0", "")
                                .Replace(" ", "");
                            BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = sn;
                            num += snLen;
                            var modelLen = tmpDiff[num++];
                            string model = (Encoding.ASCII.GetString(_rpack.Bytes, num, modelLen) ?? "")
                                .Replace("\0", "")
                                .Replace(" ", "");
                            BMSInstance.SystemCfgs[8].Configs[3].SetStrValue = model;
                            num += modelLen;
                            var signal = tmpDiff[num++];
                            // The signal byte is shown as a negative value with a unit suffix.
                            // Example: 65 gives "-65dbm".
                            BMSInstance.SystemCfgs[8].Configs[4].SetStrValue = "-" + signal + "dbm";
                            var wifiNameLen = tmpDiff[num++];
                            string wifiName = (Encoding.ASCII.GetString(_rpack.Bytes, num, wifiNameLen) ?? "")
                                .Replace("\0", "")
                                .Replace(" ", "");
                            BMSInstance.SystemCfgs[8].Configs[5].SetStrValue = wifiName;
                            num += wifiNameLen;
                            var wifiPasswordLen = tmpDiff[num++];
                            string wifiPassword = (Encoding.ASCII.GetString(_rpack.Bytes, num, wifiPasswordLen) ?? "")
                                .Replace("\0", "")
                                .Replace(" ", "");
                            BMSInstance.SystemCfgs[8].Configs[6].SetStrValue = wifiPassword;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        else if (tmpDiff[0] == 0x00)
                        {
                            // A support flag of 0 reports the feature as unsupported for about two
                            // seconds. No configuration entries are changed.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowUnSup = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowUnSup = false;
                            });
                        }
                        else
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                    }

                    break;
                    #endregion


                default:
                    if (_rpack.Bytes != null)
                    {
                        // An unknown command with nonzero num only shows ShowErr. In that case
                        // communication and Analysed are not touched, unlike in the named write
                        // acknowledgements.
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
                            // An unknown command with num equal to 0 counts as a successful
                            // acknowledgement: the flags are reset and ShowSuccess is pulsed for
                            // about one second.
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
