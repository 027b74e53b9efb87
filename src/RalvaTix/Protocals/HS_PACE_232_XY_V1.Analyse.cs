/*
 * Decodes each reply frame from the serial link into state on BMSInstance, choosing the decoder by
 * the frame's command byte. The 0x42 analog reply rebuilds the selected pack's MonitoringData. The
 * 0x44 alarm reply then layers alarm flags, state bits and status texts on top, and can append a
 * history row that also goes to a database table. Because 0x44 copies flags only into lists whose
 * length matches and takes the current's sign from stored values, it depends on the last 0x42
 * reply. Configuration replies come as write and read acknowledgements that report progress out of
 * 14 through ReadStatu and fill FormCfg1, FormCfg2, BmsCfgs and SystemCfgs. Other branches read
 * version text, device time, stored history records and protocol lists, where 0x61 and 0x62 look
 * up entries that 0x60 loaded.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_XY_V1:RS232Protocal
    {
        /// <summary>
        /// Decodes one reply frame by its command byte and writes the result into BMSInstance. Most
        /// branches clear TaskManager.communication and set Analysed so the poller sees the request
        /// as answered. A null Bytes array in most branches leaves both flags untouched.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Each case ends in break, so no command falls through into another. Only two paths
            // leave the method early with return: the rejected 0x42 frame and the 0xa1 reply with
            // no data buffer. An unknown command byte goes to the default branch at the end, which
            // treats it as a plain write acknowledgement.
            switch (_rpack.cmd)
            {
                case 0x90:  //初始化电池
                    // Only the first data byte is used. A non-null but empty array makes that
                    // index throw before either flag is set, so the request then stays unanswered.
                    if (_rpack.Bytes != null)
                    {
                        // The byte is handed to InitPACKS unchanged. Whatever structure it builds
                        // from this value is decided inside that method, not here.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // The acknowledgement, clearing communication and setting Analysed, comes
                        // only after InitPACKS returns. If InitPACKS throws, neither flag changes.
                        // Every branch that counts a frame as answered repeats this same pair of
                        // writes on the shared TaskManager instance.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                case 0x42:    //模拟量
                    if (_rpack.Bytes != null)
                    {
                        // PACKAnalog parses the raw bytes for the given address, using InfoLen as
                        // the declared length. Only its first pack entry, packs[0], is read
                        // anywhere in this branch.
                        PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                        // The deciding test is whether packs[0] was filled. When it is missing,
                        // the frame goes to the else branch further down, which logs a data-length
                        // message and counts an error.
                        if (analog != null && analog.packs[0] != null)
                        {
                            // The cell voltages are summed in their raw units. They are then
                            // compared directly with PackAllVoltage, so the check treats both
                            // values as being in the same scale.
                            double totalvoltage = 0;
                            // CurrentAdr is set before the plausibility check runs. It therefore
                            // moves to this frame's address even when the frame is rejected a few
                            // lines later.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            foreach (double item in analog.packs[0].SingleBatteryVoltages)
                            {
                                totalvoltage += item;
                            }
                            // This is a plausibility check: the sum of the cell voltages must lie
                            // within ±20% of the reported pack voltage. For example, a pack
                            // reading of 52000 accepts cell sums from 41600 to 62400. Outside that
                            // band the whole frame is discarded before any monitoring field is
                            // overwritten.
                            if (totalvoltage < analog.packs[0].PackAllVoltage * 0.8 || totalvoltage > analog.packs[0].PackAllVoltage * 1.2)
                            {
                                // The log line is written only when SysConfig.Log is on. The error
                                // counter and the failed status that follow are set whether or not
                                // logging is enabled.
                                if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                // errIndex is increased for every frame this method rejects. The
                                // voltage check, the missing-pack branch of 0x42, and both failure
                                // paths of 0x44 all add to this same counter.
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                // This method only ever sets IsRun to Fail. No branch here puts it
                                // back to another value after a later good frame.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                // This return skips the communication and Analysed updates, so the
                                // frame is counted as an error rather than as an answer.
                                return;
                            }
                            // The pack voltage arrives in thousandths and the current in
                            // hundredths. For example, a raw voltage of 52000 shows as 52.0 and a
                            // raw current of -1250 shows as -12.5.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[0].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[0].PackCurrent / 100.0;
                            // Every write indexes MonitoringData with SelectPack - 1, so
                            // SelectPack is treated as 1-based: pack 1 writes slot 0. SOH, SOC,
                            // the cycle count and both capacities are copied without any scaling.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;
                            // The independent voltage and current use the same scaling as the pack
                            // values above. For example, a raw voltage of 13200 becomes 13.2 and a
                            // raw current of 500 becomes 5.0.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = analog.packs[0].IndependentVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = analog.packs[0].IndependentCurrent / 100.0;

                            // The cell list and the max and min figures are refreshed only when
                            // the frame reports at least one cell. With BatteryNum of zero, the
                            // previous list and statistics are left as they were.
                            if (analog.packs[0].BatteryNum > 0)
                            {
                                // The cell collection is rebuilt on the UI thread because it is
                                // bound to the view. The scalar fields below are set on the
                                // calling thread, so they may update before the list does.
                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // Alarm and balance flags from the last 0x44 reply are carried
                                    // over by position. If BatteryNum has grown since the last
                                    // frame, cells past the saved count start with no alarm and
                                    // no balancing.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        //先保存报警信息
                                        System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum> alarms = new System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum>();
                                        // The flags are first copied into new lists because the
                                        // Clear call below empties the very collection they are
                                        // read from. Without this copy every rebuilt cell would
                                        // lose its alarm.
                                        System.Collections.ObjectModel.ObservableCollection<bool> balances = new System.Collections.ObjectModel.ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            alarms.Add(item.Alarm);
                                            balances.Add(item.IsBalanced);
                                        }
                                        // The list is rebuilt from scratch rather than updated in
                                        // place, so its length always equals the new BatteryNum.
                                        // This keeps the length check made by the 0x44 branch
                                        // meaningful.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // Cells are numbered from 1. The loop reads
                                        // SingleBatteryVoltages[i] for every i below BatteryNum,
                                        // so that array must hold at least BatteryNum entries.
                                        for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                        {
                                            // Example: with 15 saved cells and 16 reported, cells
                                            // 1 to 15 keep their saved alarm and balance flags.
                                            // Cell 16 falls past the saved count, so it gets alarm
                                            // value 0 cast to AlarmEnum and balancing false.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(
                                            new Model.Monitoring.SingleBatteryVoltage(i + 1,
                                            analog.packs[0].SingleBatteryVoltages[i],
                                            (PACKData.AlarmEnum)(i <= alarms.Count() - 1 ? (int)alarms[i] : 0),
                                            i <= balances.Count() - 1 && balances[i]
                                            ));
                                        }
                                    }
                                    else
                                    {
                                        // With no earlier list there are no flags to keep. The
                                        // shorter constructor is used, so alarm and balance take
                                        // whatever defaults that constructor sets.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(
                                            new Model.Monitoring.SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i])
                                            );
                                        }
                                    }
                                });
                                // When several cells share the extreme voltage, Array.IndexOf
                                // reports the first of them. The reported index is 1-based.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Min();
                                // Example: voltages {3300, 3350, 3350, 3280} give a maximum of
                                // 3350 at index 2 and a minimum of 3280 at index 4. The difference
                                // computed below is then 70, in the same raw units.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                // VoltageDifference is simply the maximum minus the minimum. It is
                                // left in the raw cell units and is not scaled like AllVoltage.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            // Sensors are handled like cells: the list is refreshed only when at
                            // least one sensor is reported, and the previous list stays untouched
                            // when TemperatureNum is zero.
                            if (analog.packs[0].TemperatureNum > 0)
                            {
                                // This is a second UI-thread update, queued separately from the
                                // cell rebuild. Each lambda reads analog through its closure, so
                                // both use this frame's values.
                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // Sensor alarms are carried over by position, in the same way
                                    // as the cell alarms. Sensors have no balance flags, so only
                                    // the alarm value is saved before the list is cleared.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        //先保存报警信息
                                        System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum> alarms = new System.Collections.ObjectModel.ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            alarms.Add(item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        // Each raw value becomes Math.Round((raw - 2730) * 0.1,
                                        // 1). For example, raw 2980 becomes 25.0 and raw 2700
                                        // becomes -3.0.
                                        for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                        {
                                            // The last two sensors are always taken as the MOS
                                            // sensor and the ambient sensor, and all earlier ones
                                            // are numbered cell sensors. For example, with
                                            // TemperatureNum = 6, sensors 1 to 4 are cells, index
                                            // 4 is MOS and index 5 is ambient.
                                            if (i < analog.packs[0].TemperatureNum - 2)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i <= alarms.Count() - 1 ? (int)alarms[i] : 0))
                                                );
                                            else if (i == analog.packs[0].TemperatureNum - 2)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i <= alarms.Count() - 1 ? (int)alarms[i] : 0))
                                                );
                                            else if (i == analog.packs[0].TemperatureNum - 1)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)(i <= alarms.Count() - 1 ? (int)alarms[i] : 0))
                                                );
                                        }
                                    }
                                    else
                                    {
                                        // Labels are looked up by resource key. Numbered sensors
                                        // get i + 1 appended, so the first cell sensor shows the
                                        // TemperatureHeader text followed by 1.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                        {
                                            // With a single sensor, i = 0 fails the first test
                                            // because TemperatureNum - 2 is -1, and it becomes the
                                            // ambient sensor. With two sensors they become MOS and
                                            // ambient, and no numbered sensor appears.
                                            if (i < analog.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                    new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1))
                                                );
                                            }
                                            else if (i == analog.packs[0].TemperatureNum - 2)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1))
                                                );
                                            else if (i == analog.packs[0].TemperatureNum - 1)
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(
                                                new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1))
                                                );
                                        }
                                    }
                                });
                            }
                            // CurrentMonitoringData is pointed at the selected pack only after
                            // every field has been updated. The collection rebuilds may still be
                            // queued on the UI thread at this point.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            // Only a frame that passed both the packs[0] test and the voltage
                            // check reaches this acknowledgement. Either failure leaves
                            // communication and Analysed unchanged.
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // This branch is reached when PACKAnalog yields no first pack. It does
                            // not return early, but it also skips the acknowledgement, so the
                            // request stays unanswered just as with a rejected voltage.
                            if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }
                    }
                    break;
                case 0x44:   //告警
                    // A null Bytes skips the whole branch, including the try block. Nothing is
                    // logged or counted in that case, and the flags stay unchanged.
                    if (_rpack.Bytes != null)
                    {
                        try
                        {

                            // The alarm frame is applied only to the currently selected pack. Any
                            // exception from parsing or indexing is caught below and counted as an
                            // error.
                            PACKAlarms alarm = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                            // As in 0x42, a missing packs[0] is not treated as an exception. It
                            // goes to the else branch, which logs and counts a failure.
                            if (alarm != null && alarm.packs[0] != null)
                            {
                                // VAlarm is a single value on BMSInstance, not an array indexed by
                                // pack. Each alarm frame overwrites it, whichever pack is
                                // selected.
                                BMSInstance.VAlarm = alarm.packs[0].PACKAllVoltage;

                                // The two equalisation bytes are expanded into per-cell flags. The
                                // indexing b[i] assumes this expansion yields at least as many
                                // entries as there are cells.
                                bool[] b = BalancedStatus2Array(new byte[] { alarm.packs[0].EqualisationStates1, alarm.packs[0].EqualisationStates2 });
                                // Per-cell alarm and balance flags are copied only when the cell
                                // count matches the list built from the last 0x42 reply. A
                                // mismatched frame leaves the old flags in place.
                                if (alarm.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarm.packs[0].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < alarm.packs[0].SingleBatteryAlarms.Length; i++)
                                    {
                                        // Frame entry i is written to list entry i. The list was
                                        // built by 0x42 in cell order, so the positions line up
                                        // only because the counts were checked as equal.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarm.packs[0].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = b[i];
                                    }
                                }
                                // Sensor alarms follow the same rule as cell alarms: they are
                                // copied only when the reported count equals the length of the
                                // sensor list built by the last 0x42 reply.
                                if (alarm.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarm.packs[0].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < alarm.packs[0].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarm.packs[0].TemperatureAlarms[i];
                                    }
                                }
                                // Bit 0x80 of ProtectStates2 marks the pack as fully charged.
                                BMSInstance.PackStates.FullyCharge = (alarm.packs[0].ProtectStates2 & 0x80) == 0x80;

                                // InstructionsStates is read bit by bit: 0x02 feeds the charge MOS
                                // state and 0x04 the discharge MOS state. The next three lines
                                // read 0x80, 0x20 and 0x01. A set bit means on for all five.
                                BMSInstance.PackStates.UpdateChargeMOSState((alarm.packs[0].InstructionsStates & 0x02) == 0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((alarm.packs[0].InstructionsStates & 0x04) == 0x04);
                                BMSInstance.PackStates.Heater = ((alarm.packs[0].InstructionsStates & 0x80) == 0x80);
                                BMSInstance.PackStates.ACin = ((alarm.packs[0].InstructionsStates & 0x20) == 0x20);
                                BMSInstance.PackStates.Limit = ((alarm.packs[0].InstructionsStates & 0x01) == 0x01);
                                // The charge and discharge directions are taken from the sign of
                                // the current stored by the last 0x42 reply, not from this frame.
                                // A current of exactly zero sets neither flag.
                                BMSInstance.PackStates.NomalChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent) > 0;
                                BMSInstance.PackStates.NomalDisChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent) < 0;
                                // In ControlStates, bits 0x20 and 0x10 are inverted (set means
                                // disabled), while bit 0x01 is used as is (set means enabled).
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarm.packs[0].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(!((alarm.packs[0].ControlStates & 0x10) == 0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable(((alarm.packs[0].ControlStates & 0x01) == 0x01));



                                // The fault, protection and warning texts are stored per pack
                                // first, then copied into the Current* properties the view shows.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarm.packs[0].ErrStates, alarm.packs[0].ErrStates2);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarm.packs[0].ProtectStates1, alarm.packs[0].ProtectStates2, alarm.packs[0].InstructionsStates);

                                // The three texts are built from state bytes: two bytes for
                                // faults, three for protection and two for warnings. The history
                                // branch 0xa1 uses the same three helpers.
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarm.packs[0].AlarmStates1, alarm.packs[0].AlarmStates2);
                                // The Current* copies are taken only after all three per-pack
                                // texts are written. All three shown texts therefore come from the
                                // same frame.
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];


                                // History rows are built only when ParallerMonitoringEnable is
                                // set. Example with packs polled 1, 2, 3, 1: each reply names a
                                // pack other than the last one recorded, so each gets a row. A
                                // second reply for pack 2 right after pack 2 does not.
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    // A history row is recorded when polling is off, when polling
                                    // has moved to a pack other than the last one recorded, or
                                    // when there is only one pack. This stops a single pack from
                                    // being logged twice in a row during multi-pack polling.
                                    if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling
                                    || BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)
                                                                    )
                                    {
                                        // The row is written only if the pack number echoed in the
                                        // request matches the selected pack. This guards against a
                                        // late reply for another pack.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            {
                                                // Remembering the pack recorded last is what drives
                                                // the repeat check above.
                                                pack = BMSInstance.SelectPack;
                                                // The TaskManager is fetched once here and reused
                                                // for the column flag, the table creation and the
                                                // insert below.
                                                TaskManager tm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
                                                // GenedColumn is set right after the message is
                                                // sent. While it stays true, later rows skip the
                                                // GenColumn message.
                                                if (!tm.GenedColumn)
                                                {
                                                    // The view is asked once to build its dynamic
                                                    // columns before the first row arrives.
                                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "GenColumn");
                                                    tm.GenedColumn = true;
                                                }
                                                // The row is a snapshot. Current, voltages, SOC and
                                                // capacities come from MonitoringData as the last
                                                // 0x42 reply left it, while the three texts come
                                                // from this frame.
                                                SinglePackData singlePackData = new SinglePackData();
                                                singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                                // The row index is 1-based and is taken from the
                                                // rows already present. Rows still queued on the UI
                                                // thread are not counted, so two close replies can
                                                // get the same index.
                                                singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                                singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                                singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                                // DataTime is local time rendered with DateTime's
                                                // default ToString, so its format follows the
                                                // current culture.
                                                singlePackData.DataTime = DateTime.Now.ToString();
                                                singlePackData.PackNo = BMSInstance.SelectPack;
                                                singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                                singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                                singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                                singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                                singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                                singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                                singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                                // Only each cell's voltage is copied into the row.
                                                // The alarm and balance flags set above are not
                                                // stored in the history.
                                                foreach (var batt in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                                {
                                                    singlePackData.SingleBMSVoltages.Add(batt.Voltage);
                                                }
                                                // Only each sensor's converted temperature value is
                                                // kept. Sensor labels and alarm flags are left out
                                                // of the row.
                                                foreach (var temp in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                                {
                                                    singlePackData.Temperatures.Add(temp.Temperature);
                                                }

                                                // Writing to the database is optional. The row is
                                                // still added to the grid below whether or not
                                                // Write2DBEnable is set.
                                                if (BMSInstance.Write2DBEnable)
                                                {
                                                    // Once CreatedTable is true this block is skipped,
                                                    // and every later row goes into the same table.
                                                    if (!tm.CreatedTable)
                                                    {
                                                        // The first row of a session creates a table named
                                                        // after the current time, to the second. The table's
                                                        // column counts are fixed by this first row's cell
                                                        // and sensor counts.
                                                        tm.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                        tm.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                                        tm.CreatedTable = true;
                                                    }
                                                    // InsertData runs on the calling thread before the
                                                    // row is queued for the grid. A slow insert
                                                    // therefore delays both the grid update and the
                                                    // acknowledgement below.
                                                    tm.InsertData(singlePackData);
                                                }

                                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                {
                                                    // The row is added on the UI thread because
                                                    // SinglePackDatas is bound to a grid. ScrollLast
                                                    // follows it so the newest row stays visible.
                                                    BMSInstance.SinglePackDatas.Add(singlePackData);
                                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "ScrollLast");

                                                });

                                            }
                                        }
                                    }

                                }
                                // The acknowledgement comes after the optional history and
                                // database work. If that work throws, control jumps to the catch
                                // below and the frame counts as an error instead of an answer.
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            }
                            else
                            {
                                // This is reached only when PACKAlarms produced no first pack. The
                                // catch below handles thrown exceptions with the same three steps,
                                // adding the exception text to the log line.
                                if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析44命令失败,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }



                        }
                        catch (Exception ex)
                        {
                            // The exception text is added to the log line only when logging is
                            // enabled. IsRun and errIndex change whether or not it is logged.
                            if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log) LogHelper.WriteLog("解析44命令失败,丢弃" + ex.ToString());
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                        }



                    }
                    break;
                case 0xC1:    //版本号

                    // The software version is read only from an exactly 20-byte reply. NULs and
                    // spaces are stripped from the text.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {

                        // The flags are set before decoding. ASCII decoding of exactly 20 bytes
                        // does not throw, so an accepted reply always counts as answered. A reply
                        // of any other length leaves the flags and SoftWareVersion unchanged.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Replace removes every space, not just the padding. A version text such
                        // as "A B" is therefore stored as "AB".
                        string str = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = str;
                    }
                    break;
                case 0xC6:    //版本号

                    if (_rpack.Bytes != null)
                    {
                        // Any length is accepted here, and the flags are set before the split. The
                        // split below relies on the reply holding at least 10 bytes.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // The reply is split into a software version followed by a hardware
                        // identifier that always takes the last 10 bytes. A reply shorter than 10
                        // bytes makes softlen negative and throws.
                        int softlen = _rpack.Bytes.Length - 10;
                        // Example: a 26-byte reply gives softlen 16. Bytes 0 to 15 form the
                        // software version and bytes 16 to 25 form the hardware identifier.
                        string softver = Encoding.ASCII.GetString(_rpack.Bytes, 0, softlen).Replace("\0", "").Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = softver;
                        //末尾10字节为硬件唯一标识
                        string hardid = Encoding.ASCII.GetString(_rpack.Bytes, softlen, 10).Replace("\0", "").Replace(" ", "");
                        BMSInstance.HardwareVersion = hardid;
                    }
                    break;
                case 0xC2:    //BMS信息

                    // The reply must be exactly 40 bytes: the first 20 are board information and
                    // the rest are pack information.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        // Only an exactly 40-byte reply is acknowledged. Any other length leaves
                        // communication, Analysed and both info strings unchanged.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // InfoLen counts hex characters, so it is halved to get a byte count. For
                        // example, InfoLen = 80 gives 40 bytes, of which 20 are board bytes and 20
                        // are pack bytes. If InfoLen were below 40, boardinfolen would be negative
                        // and the packbytes allocation would throw.
                        int length = _rpack.InfoLen / 2;
                        byte[] databytes = new byte[20];
                        bool haspackinfo = false;
                        // boardinfolen is length minus the first 20 bytes. It sizes packbytes and
                        // also bounds the second part of the loop below.
                        int boardinfolen = length - 20;
                        byte[] packbytes = new byte[boardinfolen];
                        string str = String.Empty;
                        string packstr = String.Empty;
                        // Indices 0 to 19 are appended to the board text and later indices to the
                        // pack text. The loop runs to length, which comes from InfoLen, not from
                        // Bytes.Length.
                        for (int i = 0; i < length; i++)
                        {
                            if (i <= 19)
                            {
                                // The whole buffer is decoded again for every character. This
                                // gives the same text as decoding once and taking one character at
                                // a time.
                                string cmd = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                str += cmd;
                            }
                            else
                            {
                                haspackinfo = true;
                                // This guard limits the pack text to boardinfolen characters
                                // counted from index 20.
                                if ((i - 20) < boardinfolen)
                                {
                                    string cmd = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packstr += cmd;
                                }

                            }
                        }
                        str = str.Replace("\0", "").Replace(" ", "");
                        // PACKInfo is written only when the loop reached index 20, that is when
                        // length is above 20. BMSInfo is written on every accepted reply.
                        if (haspackinfo)
                        {
                            packstr = packstr.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = packstr;
                        }
                        BMSInstance.BMSInfo = str;



                    }
                    break;
                case 0xa1:
                    if (_rpack.Bytes != null)
                    {
                        // Each history record is acknowledged before it is parsed. A record that
                        // fails to parse therefore still leaves the flags cleared, and the catch
                        // below only ends the readout.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // An empty reply ends a history readout. The board-record flag is cleared
                        // and normal polling resumes.
                        if (_rpack.Bytes.Length == 0)
                        {
                            // The three end-of-readout paths, empty reply, parse failure and null
                            // buffer, all clear IsReadBoardRecords and call ContinuePolling(true)
                            // in the same way.
                            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling(true);
                        }
                        else
                        {
                            try
                            {
                                // Fields are read in a fixed order by advancing cursor. A record
                                // shorter than its own counts require throws an index error, which
                                // the catch below treats as the end of the readout.
                                byte[] databytes = _rpack.Bytes;
                                SinglePackData data = new SinglePackData();
                                data.PackNo = BMSInstance.SelectPack;
                                int cursor = 0;
                                string time = string.Empty;
                                // Each history record starts with a timestamp: year offset from
                                // 2000, then month, day, hour, minute and second, one byte each.
                                // The values are not zero-padded, unlike in the 0xb1 reply.
                                time += databytes[cursor++] + 2000;
                                time += "-";
                                time += databytes[cursor++];
                                time += "-";
                                time += databytes[cursor++];
                                time += " ";
                                time += databytes[cursor++];
                                time += ":";
                                time += databytes[cursor++];
                                time += ":";
                                time += databytes[cursor++];
                                data.DataTime = time;
                                // Index numbers records from 1 using the current count of
                                // BoardData. Records still queued for the UI thread are not
                                // included in that count.
                                data.Index = BMSInstance.BoardData.Count() + 1;

                                // A count byte precedes each list of cell voltages and each list
                                // of temperatures. Every entry is a big-endian 16-bit value.
                                int num = databytes[cursor++];
                                for (int i = 0; i < num; i++)
                                {
                                    // Example: bytes 0x0C 0xE4 give 3300. A count byte of 16
                                    // consumes 32 bytes in this loop.
                                    data.SingleBMSVoltages.Add((ushort)((databytes[cursor++] << 8) + databytes[cursor++]));
                                }

                                // num2 is read right after the last cell voltage. A wrong cell
                                // count therefore shifts every field that follows.
                                int num2 = databytes[cursor++];
                                for (int i = 0; i < num2; i++)
                                {
                                    ushort temp = (ushort)((databytes[cursor++] << 8) + databytes[cursor++]);
                                    // Temperatures here are in tenths of a kelvin offset by 2730.
                                    // For example, 3030 becomes 30.0 °C.
                                    double celsius = (temp - 2730) / 10.0;
                                    data.Temperatures.Add(celsius);
                                }

                                // The current is signed, in hundredths. For example, 0xFF38 is
                                // read as -200, which is -2.00.
                                data.Current = (short)((databytes[cursor++] << 8) + databytes[cursor++]) / 100.0;

                                // The total voltage is unsigned, in thousandths. For example,
                                // 0xCB20 is 52000, which becomes 52.0.
                                data.TotalVoltage = (ushort)((databytes[cursor++] << 8) + databytes[cursor++]) / 1000.0;

                                // Both capacities are scaled by 10. The SOC is their ratio,
                                // rounded and clamped to 0–100. For example, 4500 and 10000 give
                                // an SOC of 45. A full capacity of zero produces NaN or infinity
                                // before the clamp.
                                data.RemainingCapacity = (ushort)((databytes[cursor++] << 8) + databytes[cursor++]) * 10;
                                data.FullCapacity = (ushort)((databytes[cursor++] << 8) + databytes[cursor++]) * 10;
                                double soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100.0, 0);
                                if (soc > 100)
                                    soc = 100;
                                if (soc < 0)
                                    soc = 0;
                                data.SOC = soc;
                                // The six status bytes come in this order: protect 1, protect 2,
                                // error, alarm 1, alarm 2, protect 3. The third protect byte goes
                                // to the position GetProtectStr uses for InstructionsStates in
                                // live frames.
                                byte BMSProtect1 = databytes[cursor++];

                                byte BMSProtect2 = databytes[cursor++];

                                byte BMSError = databytes[cursor++];

                                byte BMSAlarm1 = databytes[cursor++];

                                byte BMSAlarm2 = databytes[cursor++];

                                byte BMSProtect3 = databytes[cursor++];

                                // Max and Min throw when the record holds no cell voltages. The
                                // catch below then ends the readout just as an empty reply does.
                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();

                                // The spread stays in raw cell units, unlike TotalVoltage, which
                                // was scaled above.
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;

                                // A history record carries only one error byte, so 0 is passed in
                                // place of the second error byte.
                                data.ErrMsg = GetFaultStr(BMSError, 0);
                                data.ProtectMsg = GetProtectStr(BMSProtect1, BMSProtect2, BMSProtect3);
                                data.WarnningMsg = GetAlarmStr(BMSAlarm1, BMSAlarm2);


                                // Nothing in this branch sets isGenedSaveRecordsCloumn, so this
                                // message goes out for every record unless other code sets the
                                // flag.
                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    // The message carries this record's cell and sensor counts
                                    // under the token GenBoardColumn. It is sent from the calling
                                    // thread before the row is queued.
                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                                }
                                // BoardData is changed only on the UI thread. ScrollLast1 is sent
                                // from that same callback, after the add.
                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(data);
                                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                // Any exception while parsing a record ends the readout just as an
                                // empty reply does. The partly built record is dropped and never
                                // reaches BoardData.
                                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager.ContinuePolling(true);
                            }
                        }


                    }
                    else
                    {
                        // A reply with no data buffer at all also ends the readout. The return
                        // skips only the shared break.
                        TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        // This path leaves communication and Analysed unchanged, unlike the
                        // empty-reply path, which set both flags before stopping.
                        BMSInstance.IsReadBoardRecords = false;
                        taskManager.ContinuePolling(true);
                        return;
                    }
                    break;
                case 0xb1:    //BMS时间
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // Six bytes are read by fixed position. Any bytes after the sixth are
                        // ignored.
                        byte[] DataBytes = _rpack.Bytes;
                        var strArray = string.Empty;
                        // The device time is stored as a year offset from 2000, then month, day,
                        // hour, minute and second. These fields are zero-padded to two digits.
                        strArray += DataBytes[0] + 2000;
                        strArray += "-";
                        // D2 pads each value to two digits. For example, a month byte of 3 becomes
                        // 03 and a minute byte of 5 becomes 05. The year is not padded because it
                        // is always at least 2000.
                        strArray += DataBytes[1].ToString("D2");
                        strArray += "-";
                        strArray += DataBytes[2].ToString("D2");
                        strArray += " ";
                        strArray += DataBytes[3].ToString("D2");
                        strArray += ":";
                        strArray += DataBytes[4].ToString("D2");
                        strArray += ":";
                        strArray += DataBytes[5].ToString("D2");
                        // BMSTime holds formatted text, not a DateTime. No calendar check is made,
                        // so out-of-range bytes appear as they are.
                        BMSInstance.BMSTime = strArray;
                        // The success banner is shown for one second on a background task so the
                        // receive path is not blocked.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            // Every banner in this method uses the same pattern: set the flag on a
                            // pool thread, sleep, then clear it. A second reply within the sleep
                            // window starts its own task alongside the first.
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });

                    }
                    break;
                case 0xd0:   //初始化主机
                    if (_rpack.Bytes != null)
                    {
                        // Every configuration acknowledgement below follows this same sequence:
                        // clear the flags, show the error banner if num is non-zero, then update
                        // ReadStatu.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // A non-zero num in a reply is treated as a device-side failure, and the
                        // error banner is shown for two seconds. The progress text is updated
                        // regardless.
                        if (_rpack.num != 0)
                        {
                            // The banner task clears ShowExecuting first, so a device error also
                            // hides the executing banner while the error banner is shown.
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Write steps and read steps each report progress out of 14. The step
                        // number comes from the case, not from a counter, so several cases reuse
                        // the same step.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/14)";
                    }
                    break;
                case 0xd1:    //读取过压告警
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/14)";
                        // The fields are parsed even when num reports an error. The thresholds are
                        // therefore overwritten from this reply either way.
                        byte[] databytes = _rpack.Bytes;
                        // DataIndex walks the reply. One enable byte, three 16-bit values and one
                        // delay byte make an 8-byte group.
                        int DataIndex = 0;
                        // Each threshold group has the same layout: an enable byte, then warning,
                        // protect and recovery values as big-endian 16-bit numbers, then one delay
                        // byte.
                        bool OverVolChgAlarmEnable = (databytes[DataIndex++]) == 0 ? false : true;
                        // FormCfg1 slot 0 receives this group. 0xd3, 0xd5 and 0xd7 fill slots 1, 2
                        // and 3 with the same layout.
                        BMSInstance.FormCfg1[0].IsEnable = OverVolChgAlarmEnable;

                        // The high byte comes first. For example, 0x0E 0x42 is 3650.
                        ushort ushortOverVolChgAlarm = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // Voltages are sent in thousandths and shown with two decimals. For
                        // example, 3650 is shown as 3.65.
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(ushortOverVolChgAlarm / 1000.0, 2)).ToString());

                        ushort ushortOverVolChgProtect = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // Each value is rounded to two decimals and then turned into a string with
                        // the current culture, so the decimal separator follows that culture.
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(ushortOverVolChgProtect / 1000.0, 2)).ToString());

                        ushort ushortOverVolChgRecover = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(ushortOverVolChgRecover / 1000.0, 2)).ToString());

                        byte uCharpProtectDelay = databytes[DataIndex++];
                        // The delay byte is in units of 100. For example, 5 is shown as 500.
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((uCharpProtectDelay * 100).ToString());

                    }
                    break;
                case 0xd2:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // This is write step 2 of 14, which pairs with reading step 2 reported by
                        // 0xd3.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/14)";
                    }
                    break;
                case 0xd3:    //读取过压恢复
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;

                        // This group fills FormCfg1 slot 1, using the same 8-byte layout as 0xd1.
                        bool OverVolDsgAlarmEnable = (databytes[DataIndex++]) == 0 ? false : true;
                        BMSInstance.FormCfg1[1].IsEnable = OverVolDsgAlarmEnable;

                        ushort ushortOverVolDsgAlarm = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(ushortOverVolDsgAlarm / 1000.0, 2)).ToString());

                        ushort ushortOverVolDsgProtect = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(ushortOverVolDsgProtect / 1000.0, 2)).ToString());

                        ushort ushortOverVolDsgRecover = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(ushortOverVolDsgRecover / 1000.0, 2)).ToString());

                        byte uDsgpProtectDelay = databytes[DataIndex++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((uDsgpProtectDelay * 100).ToString());

                    }
                    break;
                case 0xd4:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // This write reports step 4, while its neighbours 0xd2 and 0xd6 report
                        // steps 2 and 3. Step order therefore does not follow command order.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/14)";
                    }
                    break;
                case 0xd5:    //读取欠压恢复
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;
                        bool UnderVolChgAlarmEnable = (databytes[DataIndex++]) == 0 ? false : true;
                        // FormCfg1 slot 2 takes this group, read in the same way as in 0xd1.
                        BMSInstance.FormCfg1[2].IsEnable = UnderVolChgAlarmEnable;

                        ushort ushortUnderVolChgAlarm = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(ushortUnderVolChgAlarm / 1000.0, 2)).ToString());

                        ushort ushortUnderVolChgProtect = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(ushortUnderVolChgProtect / 1000.0, 2)).ToString());

                        ushort ushortUnderVolChgRecover = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(ushortUnderVolChgRecover / 1000.0, 2)).ToString());

                        byte uInchpProtectDelay = databytes[DataIndex++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((uInchpProtectDelay * 100).ToString());

                    }
                    break;
                case 0xd6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // This is write step 3 of 14, matching the reading step 3 that 0xd7
                        // reports.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/14)";
                    }
                    break;
                case 0xd7:    //读取欠压告警
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;

                        bool UnderVolDsgAlarmEnable = (databytes[DataIndex++]) == 0 ? false : true;
                        // FormCfg1 slot 3 takes the fourth voltage group, read with the same
                        // layout as the other three.
                        BMSInstance.FormCfg1[3].IsEnable = UnderVolDsgAlarmEnable;

                        ushort ushortUnderVolDsgAlarm = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(ushortUnderVolDsgAlarm / 1000.0, 2)).ToString());

                        ushort ushortUnderVolDsgProtect = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(ushortUnderVolDsgProtect / 1000.0, 2)).ToString());

                        ushort ushortUnderVolDsgRecover = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(ushortUnderVolDsgRecover / 1000.0, 2)).ToString());

                        byte uDsgpProtectDelay = databytes[DataIndex++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((uDsgpProtectDelay * 100).ToString());

                    }

                    break;
                case 0x70:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/14)";
                    }
                    break;
                case 0x71:    //读取基础参数
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/14)";

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;
                        // This reply fills BmsCfgs[0] slots 0 to 11 in order, mixing single bytes
                        // with 16-bit values. Fifteen bytes are consumed in total.
                        byte fullchargdof = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(fullchargdof);

                        ushort fChargelimVol = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // The charge voltage limit is in tenths. For example, 576 is shown as
                        // 57.6.
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(fChargelimVol / 10.0);

                        ushort fChargelimCurr = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // The charge current limit is passed through unscaled, unlike the voltage
                        // limit before it.
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(fChargelimCurr);

                        byte bENVTempAlarmRequestChargCurr = databytes[DataIndex++];
                        // The next eight single bytes go to slots 3 to 10 without scaling.
                        BMSInstance.BmsCfgs[0].Configs[3].SetValue(bENVTempAlarmRequestChargCurr);

                        byte wConnecterTempAlarmRequestChargCurr = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[4].SetValue(wConnecterTempAlarmRequestChargCurr);

                        byte WallTempAlarmRequestChargCurr = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[5].SetValue(WallTempAlarmRequestChargCurr);

                        byte bTBAlarmRequestChargCurr = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[6].SetValue(bTBAlarmRequestChargCurr);

                        byte bMonomerVolAlarmRequestChargCurr = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[7].SetValue(bMonomerVolAlarmRequestChargCurr);

                        byte bPackVolAlarmRequestChargCurr = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[8].SetValue(bPackVolAlarmRequestChargCurr);

                        byte EBuzzerAlarmEnabled = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[9].SetValue(EBuzzerAlarmEnabled);

                        byte bENVTempAlarmRequestDsgCurr = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[0].Configs[10].SetValue(bENVTempAlarmRequestDsgCurr);

                        // This last 16-bit value occupies bytes 13 and 14, so the reply needs at
                        // least 15 bytes.
                        ushort wFeedBackCurrLimit = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.BmsCfgs[0].Configs[11].SetValue(wFeedBackCurrLimit);

                    }
                    break;
                case 0x72:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/14)";
                    }
                    break;
                case 0x73:    //读取能量回馈
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Only the first byte of this reply is read. Any bytes after it are
                        // ignored.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;
                        byte MonomerSOCAllowChangeRequest = databytes[DataIndex++];
                        // The byte is scaled by 100 before display. This reply fills slot 0 of
                        // group 2, the entry that 0x72 sends.
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(MonomerSOCAllowChangeRequest * 100);

                    }
                    break;
                case 0xdc:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/14)";
                    }
                    break;
                case 0xdd:    //读取环境告警
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;

                        bool ENVTemAlarmEnable = (databytes[DataIndex++]) == 0 ? false : true;
                        // FormCfg2 slot 0 gets the first group. Its three values are read as
                        // warning, protect and recovery, in that order.
                        BMSInstance.FormCfg2[0].IsEnable = ENVTemAlarmEnable;

                        ushort ENVTempAlarmChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // Temperature thresholds are in tenths of a kelvin. Here 273 is subtracted
                        // after division, unlike the 2730 offset used for live readings. For
                        // example, 3230 is shown as 50 °C.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(ENVTempAlarmChg / 10.0, 2) - 273).ToString());

                        // Example: 3080 becomes 308.0, and subtracting 273 shows 35.
                        ushort ENVTempProtChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(ENVTempProtChg / 10.0, 2) - 273).ToString());
                        ushort ENVTempRecChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(ENVTempRecChg / 10.0, 2) - 273).ToString());

                        // The second sensor group in this reply has no enable byte of its own and
                        // follows the first group's flag.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        // The first group takes 7 bytes and this second group takes 6, so the
                        // reply is 13 bytes.
                        ushort WallTempAlarmChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(WallTempAlarmChg / 10.0, 2) - 273).ToString());

                        ushort WallTempProtChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(WallTempProtChg / 10.0, 2) - 273).ToString());
                        ushort WallTempRecChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(WallTempRecChg / 10.0, 2) - 273).ToString());

                    }
                    break;
                case 0xde:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/14)";
                    }
                    break;
                case 0xdf:    //读取环境恢复
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;

                        bool ENVTemAlarmEnable = (databytes[DataIndex++]) == 0 ? false : true;
                        // The discharge groups go to FormCfg2 slots 1 and 3. They mirror slots 0
                        // and 2, which 0xdd fills.
                        BMSInstance.FormCfg2[1].IsEnable = ENVTemAlarmEnable;

                        ushort ENVTempAlarmDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(ENVTempAlarmDsg / 10.0, 2) - 273).ToString());
                        ushort ENVTempProtDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(ENVTempProtDsg / 10.0, 2) - 273).ToString());
                        ushort ENVTempRecDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(ENVTempRecDsg / 10.0, 2) - 273).ToString());

                        // Slot 3 copies slot 1's enable flag, just as slot 2 copies slot 0's flag
                        // in 0xdd.
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        ushort WallTempAlarmDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(WallTempAlarmDsg / 10.0, 2) - 273).ToString());
                        ushort WallTempProtDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(WallTempProtDsg / 10.0, 2) - 273).ToString());
                        ushort WallTempRecDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(WallTempRecDsg / 10.0, 2) - 273).ToString());
                    }
                    break;
                case 0xe2:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/14)";
                    }
                    break;
                case 0xe3:    //读取温差
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;

                        // The temperature difference is read as a signed value and shown as its
                        // magnitude.
                        short TemperatureDiffAlarmChg = (short)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // Example: 0xFF9C is read as -100 and shown as 100.
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(TemperatureDiffAlarmChg));

                        byte TemperatureDiffRecChg = databytes[DataIndex++];
                        // The recovery byte is scaled by 25. For example, 4 is shown as 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(TemperatureDiffRecChg * 25);

                    }
                    break;
                case 0xe4:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/14)";
                    }
                    break;
                case 0xe5:    //读取温差恢复
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/14)";
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;
                        // Only the first byte is read. It is scaled by 25 into slot 1 of group 2,
                        // the entry that 0xe4 sends.
                        byte TemperatureDiffRecDsg = databytes[DataIndex];
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(TemperatureDiffRecDsg * 25);

                    }
                    break;
                case 0xa8:   //开始写系统配置

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        // This is write step 12 of 14, paired with reading step 12 reported by
                        // 0xa0.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/14)";

                    }

                    break;

                case 0xa0:   //读取温流比与衰减参数

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/14)";

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;
                        // The first value is in thousandths, for example 950 becomes 0.95. The
                        // second is shown unscaled.
                        ushort SOHHealth = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue((SOHHealth / 1000.0));

                        ushort CRate = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // This value fills BmsCfgs[3] slot 3, and the value above fills slot 2.
                        // 0xb6 fills slots 0 and 1 of the same group.
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(CRate);

                    }

                    break;
                case 0xb5:   //开始写SOC、SOH

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        // This is write step 11 of 14, paired with reading step 11 reported by
                        // 0xb6.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/14)";

                    }

                    break;
                case 0xb6:   //开始读SOC、SOH

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/14)";

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;

                        // The SOC is shown in thousandths, while the following value is passed
                        // through raw.
                        ushort setSOC = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        // Example: 800 is shown as 0.8.
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(setSOC / 1000.0);

                        ushort SOHHealth = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(SOHHealth);

                    }

                    break;
                case 0xae:   //开始写下电时间

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        // This shares step 7/14 with 0xe2, so the progress text does not tell
                        // these two writes apart.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/14)";

                    }

                    break;

                case 0xaf:   //读下电时间

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/14)";

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;
                        // The reply is five bytes: two 16-bit values and one byte. They fill
                        // BmsCfgs[1] slots 0 to 2.
                        ushort ShutDownTime = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // The first value is divided by 1000. The next two are shown raw.
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(ShutDownTime / 1000.0);

                        ushort EE = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(EE);

                        // The last byte is passed through unscaled.
                        byte LimCurr = databytes[DataIndex++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(LimCurr);

                    }

                    break;
                case 0xe0:   //开始写ADC参数

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        // This is write step 13 of 14. The final write reply, 0xe6, empties the
                        // progress text instead of showing 14/14.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/14)";

                    }

                    break;

                case 0xe1:   //读取高温告警

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowExecuting = false;

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/14)";

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;

                        // The layout is the same as the other temperature groups: an enable byte,
                        // then three 16-bit values in tenths of a kelvin, shown minus 273.
                        bool TBAlarmEnable = (databytes[DataIndex++] == 0 ? false : true);

                        // FormCfg2 slot 4 receives this single group, so this reply is 7 bytes.
                        BMSInstance.FormCfg2[4].IsEnable = TBAlarmEnable;

                        ushort TB_TempAlarmChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(TB_TempAlarmChg / 10.0, 2) - 273).ToString());

                        ushort TB_TempProtChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(TB_TempProtChg / 10.0, 2) - 273).ToString());

                        ushort TB_TempRecChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(TB_TempRecChg / 10.0, 2) - 273).ToString());

                    }

                    break;

                case 0xe6:
                    if (_rpack.Bytes != null)
                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // This reply ends the write sequence. The executing banner is cleared
                        // right away and the progress text is emptied.
                        BMSInstance.ShowExecuting = false;
                        // ShowExecuting is already false at this point. The banner task sets it
                        // false once more before showing the error.
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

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

                case 0xe7:   //读取MOS告警

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // This reply ends the read sequence in the same way as 0xe6. The discharge
                        // MOS group at index 5 follows the enable flag of index 6.
                        BMSInstance.ShowExecuting = false;

                        // This error task leaves ShowExecuting alone, because it was cleared just
                        // above.
                        if (_rpack.num != 0)

                        {

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowErr = true;

                                System.Threading.Thread.Sleep(2000);

                                BMSInstance.ShowErr = false;

                            });

                        }

                        // The reply is 13 bytes: the enable byte, three charge values for slot 6
                        // and three discharge values for slot 5.
                        BMSInstance.ReadStatu = "";

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;

                        bool MosAlarmEnable = (databytes[DataIndex++] == 0 ? false : true);

                        BMSInstance.FormCfg2[6].IsEnable = MosAlarmEnable;

                        ushort Mos_TempAlarmChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(Mos_TempAlarmChg / 10.0, 2) - 273).ToString());

                        ushort Mos_TempProtChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(Mos_TempProtChg / 10.0, 2) - 273).ToString());

                        ushort Mos_TempRecChg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(Mos_TempRecChg / 10.0, 2) - 273).ToString());

                        // The discharge values come after the charge values in the same frame, and
                        // there is no separate enable byte for them.
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;

                        ushort Mos_TempAlarmDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(Mos_TempAlarmDsg / 10.0, 2) - 273).ToString());

                        ushort Mos_TempProtDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(Mos_TempProtDsg / 10.0, 2) - 273).ToString());

                        ushort Mos_TempRecDsg = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);

                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(Mos_TempRecDsg / 10.0, 2) - 273).ToString());

                    }

                    break;

                case 0xa6:

                    if (_rpack.Bytes != null)

                    {
                        // This reply has no num check. It always shows the success banner after
                        // parsing.
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;
                        // For SystemCfgs entries, SetValue is assigned rather than called. The
                        // three counts fill slots 0 to 2.
                        ushort CellNum = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        // Each count is shown multiplied by 10. For example, 16 is shown as 160.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = CellNum * 10;

                        ushort NtcNum = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = NtcNum * 10;

                        ushort WsTempSensorNum = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = WsTempSensorNum * 10;

                        System.Threading.Tasks.Task.Factory.StartNew(() =>

                        {

                            BMSInstance.ShowSuccess = true;

                            System.Threading.Thread.Sleep(1000);

                            BMSInstance.ShowSuccess = false;

                        });

                    }

                    break;

                case 0xed:

                        if (_rpack.Bytes != null)

                        {
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] databytes = _rpack.Bytes;

                            int DataIndex = 0;

                            // A single 16-bit value fills SystemCfgs[3] slot 0 unscaled. The
                            // success banner follows, as in 0xa6.
                            ushort pEE = (ushort)((databytes[DataIndex++] << 8) + databytes[DataIndex++]);
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = pEE;

                            System.Threading.Tasks.Task.Factory.StartNew(() =>

                            {

                                BMSInstance.ShowSuccess = true;

                                System.Threading.Thread.Sleep(1000);

                                BMSInstance.ShowSuccess = false;

                            });

                        }

                    break;
                case 0xeb:    //CAN模块协议值和RS485协议值
                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;
                        // Exactly three bytes are accepted: the CAN protocol, the RS485 protocol
                        // and the mode. Any other length sets all three to -1.
                        if (databytes.Length == 3)
                        {
                            // The raw byte values are stored as they are. Unlike 0x62, they are
                            // not mapped to list positions.
                            BMSInstance.ProtocolSetting.CanProtocol = (databytes[DataIndex++]);


                            BMSInstance.ProtocolSetting.RS485Protocol = (databytes[DataIndex++]);

                            BMSInstance.ProtocolSetting.Mode = (databytes[DataIndex++]);
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;


                            BMSInstance.ProtocolSetting.RS485Protocol = -1;

                            BMSInstance.ProtocolSetting.Mode = -1;
                        }

                    }

                    break;
                case 0x60:  //通信协议列表

                    if (_rpack.Bytes != null)

                    {
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        byte[] databytes = _rpack.Bytes;

                        int DataIndex = 0;

                        // The reply holds a CAN count followed by that many serial bytes, then an
                        // RS485 count and its serials. Items are appended, so reading the list
                        // again without clearing it elsewhere adds duplicates.
                        byte canNum = databytes[DataIndex++];
                        // Example: bytes 2, 10, 11, 1, 20 give CAN serials 10 and 11 and a single
                        // RS485 serial, 20.
                        BMSInstance.CANProtocolNumber = canNum;
                        for (int i = 0; i < canNum; i++)
                        {
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(databytes[DataIndex++]));
                        }

                        // rs485Num sits right after the last CAN serial, at offset canNum + 1.
                        byte rs485Num = databytes[DataIndex++];
                        BMSInstance.RS485ProtocolNumber = rs485Num;
                        for (int i = 0; i < rs485Num; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(databytes[DataIndex++]));
                        }

                    }

                    break;

                case 0x61:     //通信协议名称

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] databytes = _rpack.Bytes;


                        int DataIndex = 0;
                        string str = string.Empty;
                        // num is the count of names in the reply. It must equal the requested
                        // count held in PACKCOMMAND[2].
                        byte num = databytes[DataIndex++];
                        // The request echo is laid out as: a type byte, a list selector (0 is CAN,
                        // 1 is RS485), the number of names asked for, then the serials in order.
                        // Names are applied only when the reply count equals the number requested.
                        byte type = _rpack.PACKCOMMAND[0];
                        // Example: an echo of t, 0, 2, 10, 11 asks for the CAN names of serials 10
                        // and 11, so serials is {10, 11}.
                        byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        //0表示CAN，1表示RS485
                        if (_rpack.PACKCOMMAND[1] == 0 && num == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < num; i++)
                            {
                                // First throws if a requested serial is not in the list loaded by
                                // 0x60. That exception is not caught here.
                                var item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                // index is the list position of the first item with this serial.
                                // The name is written back through that position.
                                int index = BMSInstance.CANProtocolList.IndexOf(item);
                                // Each name is found by searching forward for its serial byte and
                                // reading up to the next zero byte, or to the end of the buffer. A
                                // name byte equal to a later serial can cause a wrong split.
                                int nIndex = Array.IndexOf<byte>(databytes, serials[i], DataIndex);
                                // A serial missing from the reply sets that item's name to null.
                                // DataIndex is left where it was, so the next search starts from
                                // the same place.
                                if (nIndex == -1)
                                {
                                    BMSInstance.CANProtocolList[index].ProtocolName = null;
                                    continue;
                                }

                                DataIndex = nIndex;


                                // The search for the terminator starts one byte past the serial. A
                                // serial byte of zero is therefore not taken as the end of its own
                                // name.
                                int end = Array.IndexOf<byte>(databytes, 0, DataIndex + 1);
                                if (end == -1)
                                {
                                    end = databytes.Length;
                                }
                                DataIndex = end;
                                // Example: bytes 2, 10, 0x41, 0x42, 0, 11, 0x43 with serials 10
                                // and 11 give name bytes 41 42 for serial 10 and 43 for serial 11.
                                // The second name runs to the end of the buffer.
                                byte[] nameBytes = databytes.Skip(nIndex + 1).Take(end - nIndex - 1).ToArray();

                                // The hex text is used only to test the first nibble. A first byte
                                // from 0xE0 to 0xEF selects UTF-8.
                                string text = BitConverter.ToString(nameBytes).Replace("-", "");
                                // If the first hex digit is E, the name is decoded as UTF-8;
                                // otherwise it is decoded as GB2312. An empty name gives an empty
                                // string.
                                if (text.StartsWith("E"))
                                {
                                    str = Encoding.UTF8.GetString(nameBytes);
                                }
                                else
                                {
                                    str = Encoding.GetEncoding("GB2312").GetString(nameBytes);
                                }

                                BMSInstance.CANProtocolList[index].ProtocolName = str;
                            }


                        }
                        else if (_rpack.PACKCOMMAND[1] == 1 && num == _rpack.PACKCOMMAND[2])
                        {
                            // The RS485 branch repeats the CAN logic on RS485ProtocolList,
                            // including the First lookup and the forward search for each serial.
                            for (int i = 0; i < num; i++)
                            {
                                var item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                int index = BMSInstance.RS485ProtocolList.IndexOf(item);
                                int nIndex = Array.IndexOf<byte>(databytes, serials[i], DataIndex);
                                if (nIndex == -1)
                                {
                                    BMSInstance.RS485ProtocolList[index].ProtocolName = null;
                                    continue;
                                }
                                DataIndex = nIndex;


                                int end = Array.IndexOf<byte>(databytes, 0, DataIndex + 1);
                                if (end == -1)
                                {
                                    end = databytes.Length;
                                }
                                DataIndex = end;
                                byte[] nameBytes = databytes.Skip(nIndex + 1).Take(end - nIndex - 1).ToArray();

                                string text = BitConverter.ToString(nameBytes).Replace("-", "");
                                if (text.StartsWith("E"))
                                {
                                    str = Encoding.UTF8.GetString(nameBytes);
                                }
                                else
                                {
                                    str = Encoding.GetEncoding("GB2312").GetString(nameBytes);
                                }
                                BMSInstance.RS485ProtocolList[index].ProtocolName = str;
                            }
                        }

                    }

                    break;
                case 0x62:  //读取CAN,RS485所配置的值

                    if (_rpack.Bytes != null)

                    {

                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] databytes = _rpack.Bytes;
                        int DataIndex = 0;
                        // Exactly two bytes are expected: a CAN serial and an RS485 serial. Each
                        // is mapped to its list position. A serial that is not found leaves the
                        // previous setting unchanged.
                        if (databytes.Length == 2)
                        {
                            byte cansn = databytes[DataIndex++];
                            // Example: with CAN serials {10, 11, 12}, a cansn of 11 sets
                            // CanProtocol to 1.
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == cansn)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }
                            byte rs485sn = databytes[DataIndex++];
                            // The RS485 serial is matched in the same way, against
                            // RS485ProtocolList.
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == rs485sn)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }
                            // Mode is set to -2 on both paths of this reply, whereas 0xeb uses -1
                            // for failure. That lets listeners tell which reply set the values.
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
                default:
                    // A null Bytes with an unlisted command does nothing at all. No flag or banner
                    // changes.
                    if (_rpack.Bytes != null)
                    {
                        // Unlisted commands are write acknowledgements. A non-zero num shows the
                        // error banner and leaves Analysed unset, while zero marks the reply as
                        // answered and shows the success banner.
                        if (_rpack.num != 0)
                        {
                            // This error task leaves ShowExecuting untouched, unlike the
                            // configuration branches above.
                            System.Threading.Tasks.Task.Factory.StartNew(() =>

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
                            System.Threading.Tasks.Task.Factory.StartNew(() =>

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
