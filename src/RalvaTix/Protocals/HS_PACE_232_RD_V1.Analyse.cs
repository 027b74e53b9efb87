/*
 * Decodes replies from a serial device by the command byte of each received pack, and writes the
 * decoded values into the shared BMSInstance model, into the TaskManager singleton held by
 * SimpleIoc, and into UI-bound collections. Most handled replies reset tskmgr.communication to 0
 * and set Analysed to true, which tells the polling side that the reply was consumed. Rejected
 * live-data replies instead set IsRun to Fail and increment errIndex. Payload fields are read
 * big-endian from Bytes with a running index, and changes to bound ObservableCollections are
 * queued onto the UI thread through DispatcherHelper. Parameter replies report step progress in
 * ReadStatu, and a nonzero num raises a timed error flag.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Abstract;
using RalvaTix.Model.Monitoring;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Panuon.UI.Silver.Core;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight;
using RalvaTix.Model.Setting;
using System.Threading;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RD_V1 : RS232Protocal
    {
        /// <summary>
        /// Handles one received pack per call and returns nothing, so every result is a side effect
        /// on BMSInstance, TaskManager or the UI. A few paths return early (a bad 0x42 total, or
        /// the end of board records), which skips only the trailing break of that case. Some cases
        /// check only that Bytes is non-null, while others also check its exact length. The cases
        /// with no length check expect the payload to hold every byte their index walk reads.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            var cmd = _rpack.cmd;
            // Each case handles one command code. Any code not listed falls to the default branch,
            // which treats the reply as a plain write acknowledgement.
            switch (cmd)
            {
                case 0x90:
                    if(_rpack.Bytes!=null)
                    {
                        // Only the first payload byte is handed to InitPACKS, and this case
                        // ignores any later bytes.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // TaskManager is fetched from the SimpleIoc container on every use, so
                        // each case works on the same registered instance. Setting communication
                        // to 0 and Analysed to true is the acknowledgement pair repeated across
                        // this method.
                        TaskManager   tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                    }
                    break;
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        // Only packs[0] of the parsed result is read below. The address and
                        // InfoLen from the received pack are passed through so the parser can size
                        // its fields.
                        PACKAnalog pack = new PACKAnalog((byte[])_rpack.Bytes, _rpack.adr,_rpack.InfoLen);
                        // A missing first pack is treated as a length error and handled by the
                        // else branch at the end of this case.
                        if (pack != null && pack.packs[0]!=null)
                        {
                            double addvol= 0;
                            // CurrentAdr is updated before the voltage check, so a reply that is
                            // later rejected still changes it.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            // Sums the per-cell voltages so the sum can be compared with the total
                            // voltage that the device reported for the pack.
                            foreach (double item in pack.packs[0].SingleBatteryVoltages)
                            {
                                addvol += item;
                            }
                            // Rejects the reply when the cell sum is more than 20 percent away
                            // from the reported total. With PackAllVoltage 52000 the accepted
                            // range is 41600 to 62400. Sixteen cells at 3300 give 52800, which
                            // passes. A sum of 40000 fails.
                            if(addvol < pack.packs[0].PackAllVoltage * 0.8 || addvol > pack.packs[0].PackAllVoltage * 1.2)
                            {
                                if(SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                // On rejection, none of the monitoring data is touched and the
                                // acknowledgement pair is not set. The poller therefore sees a
                                // failure state and a higher errIndex instead of Analysed.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }
                            // SelectPack is 1-based, so MonitoringData is indexed with SelectPack
                            // - 1. The total is divided by 1000, so a raw 52000 becomes 52.0.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = pack.packs[0].PackAllVoltage/1000.0;
                            // The current is divided by 100, so a raw 1234 becomes 12.34. Its sign
                            // is kept and is read later by the 0x44 case to tell charging from
                            // discharging.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = pack.packs[0].PackCurrent / 100.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = pack.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = pack.packs[0].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = pack.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = pack.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = pack.packs[0].PackFullyCapacity;
                            // The independent voltage and current use the same scales as the pack
                            // total and the pack current: divide by 1000 and by 100.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = pack.packs[0].IndependentVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = pack.packs[0].IndependentCurrent / 100.0;
                            // When the reply reports no cells, the cell list, the extremes and the
                            // voltage difference all keep their previous values.
                            if (pack.packs[0].BatteryNum > 0)
                            {
                                // Rebuilding SingleBatteries has to run on the UI thread because
                                // the collection is bound to the view. The lambda runs later,
                                // after this method may already have returned.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // When cells already exist, their Alarm and IsBalanced flags
                                    // are carried over. These flags arrive through the 0x44 reply
                                    // and are not part of this reply.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count>0)
                                    {
                                        // Snapshots the alarm and balance flags by position before
                                        // the collection is cleared, because clearing would
                                        // otherwise lose them.
                                        ObservableCollection<PACKData.AlarmEnum> svAlarm = new ObservableCollection<PACKData.AlarmEnum>();
                                        ObservableCollection<bool> svAlaram=new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            svAlarm.Add(item.Alarm);
                                            svAlaram.Add(item.IsBalanced);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // The saved flags are indexed by the new cell position.
                                        // Cells beyond the previously saved count get default
                                        // flags.
                                        for (int i = 0; i < pack.packs[0].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, pack.packs[0].SingleBatteryVoltages[i], (PACKData.AlarmEnum)(i < svAlarm.Count ? (int)svAlarm[i] : 0), i < svAlaram.Count && svAlaram[i]));
                                        }
                                    }
                                    else
                                    {
                                        // On the first fill there are no flags to keep, so each
                                        // cell gets the constructor defaults.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < pack.packs[0].BatteryNum; i++)
                                        {
                                            // Cells are numbered from 1, so array slot 0 becomes
                                            // cell 1.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, pack.packs[0].SingleBatteryVoltages[i]));
                                        }
                                    }
                                }); 
                                // The extremes are taken from the parsed array, not from the bound
                                // collection, so they are correct right away even while the UI
                                // rebuild is still queued.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = pack.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = pack.packs[0].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first matching slot, and 1 is added to
                                // give a 1-based cell number. For voltages [3300, 3350, 3350] the
                                // maximum is 3350 and MaxSingleIndex is 2, not 3.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(pack.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(pack.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                // The spread is max minus min in the raw cell units of the array.
                                // For 3350 and 3300 it is 50.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            // The temperature list is rebuilt on the UI thread in the same way as
                            // the cell list. When the reply reports no sensors, the old list
                            // stays.
                            if (pack.packs[0].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // Existing temperature rows keep their Alarm flags by
                                    // position. A position with no saved flag gets alarm value 0.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum>  SMAlarm= new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            SMAlarm.Add(item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < pack.packs[0].TemperatureNum; i++)
                                        {
                                            // The last two sensors are labelled specially and all
                                            // others are numbered. With TemperatureNum 6, slots 0
                                            // to 3 become the numbered headers 1 to 4, slot 4
                                            // becomes the MOS header and slot 5 becomes the ENV
                                            // header. With TemperatureNum 1 the single slot
                                            // matches TemperatureNum - 1 and is labelled ENV.
                                            if (i < pack.packs[0].TemperatureNum - 2)
                                            {
                                                // Raw temperatures are in tenths of a kelvin with an
                                                // offset of 2730, rounded to one decimal. A raw 2980
                                                // gives (2980 - 2730) * 0.1 = 25.0, and a raw 2700
                                                // gives -3.0.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)((i < SMAlarm.Count() ? (int)SMAlarm[i] : 0))));
                                            }
                                            else if (i == pack.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)((i < SMAlarm.Count() ? (int)SMAlarm[i] : 0))));
                                            }
                                            else if (i == pack.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1), (PACKData.AlarmEnum)((i < SMAlarm.Count() ? (int)SMAlarm[i] : 0))));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // On the first fill, rows are created without alarm flags.
                                        // The labelling rule is the same as in the branch above.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < pack.packs[0].TemperatureNum; i++)
                                        {
                                            if (i < pack.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == pack.packs[0].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == pack.packs[0].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((pack.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                        }
                                    }
                                });
                            }
                            // CurrentMonitoringData is pointed at the selected pack's entry. The
                            // queued UI rebuilds then change that same entry when they run.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                            TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            tskmgr.communication = 0;
                            tskmgr.Analysed = true;
                        }
                        else
                        {
                            // Reached when the parser yields no first pack. The handling matches
                            // the voltage-mismatch rejection, including leaving Analysed unset.
                            if(SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            tskmgr.errIndex++;
                        }

                    }
                    break;
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // PACKAlarms is built inside the try, so a parse error on a short or
                            // malformed payload goes to the catch below and is counted as an
                            // error.
                            PACKAlarms alarms = new PACKAlarms(_rpack.Bytes, _rpack.adr,_rpack.InfoLen);
                            // A missing first pack counts as a failed reply. The break leaves the
                            // switch without the acknowledgement pair.
                            if (alarms == null||alarms.packs[0]==null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                tskmgr.errIndex++;
                                break;
                            }
                            BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;
                            // The two equalisation status bytes are expanded into per-cell
                            // booleans, which the loop below reads by cell position.
                            bool[] states = BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                            // Per-cell alarms are applied only when the alarm count equals the
                            // number of cells already built by a 0x42 reply. With 16 cells on
                            // screen and 15 alarms received, every cell keeps its old flags. A
                            // 0x42 reply therefore has to come before this one for the flags to
                            // land.
                            if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count() == alarms.packs[0].SingleBatteryAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = states[i];
                                }
                            }
                            // Temperature alarms follow the same rule: the count must equal the
                            // rows already built from a 0x42 reply.
                            if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count() == alarms.packs[0].TemperatureAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                }
                            }
                            // Bit 7 of ProtectStates2 (mask 0x80) means fully charged.
                            BMSInstance.PackStates.FullyCharge = (alarms.packs[0].ProtectStates2 & 0b10000000) == 0b10000000;

                            // Bits of InstructionsStates: bit 1 is the charge MOS, bit 2 the
                            // discharge MOS, bit 7 the heater, bit 5 ACin and bit 0 Limit. A value
                            // of 0x86 gives charge MOS on, discharge MOS on and heater on, with
                            // ACin and Limit off.
                            BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 0b00000010) == 0b00000010);
                            BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 0b00000100) == 0b00000100);
                            BMSInstance.PackStates.Heater = (alarms.packs[0].InstructionsStates & 0b10000000) == 0b10000000;
                            BMSInstance.PackStates.ACin = (alarms.packs[0].InstructionsStates & 0b100000) == 0b100000;
                            BMSInstance.PackStates.Limit = (alarms.packs[0].InstructionsStates & 0b00000001) == 0b00000001;

                            // Bit 6 of ErrStates2 (mask 0x40) sets the system lock flag.
                            BMSInstance.PackStates.UpdateSystemLockEnable((alarms.packs[0].ErrStates2 & 0b100_0000) == 0b100_0000);
                            // Charge and discharge are inferred from the sign of the current from
                            // the last accepted 0x42 reply, not from this payload. A current of
                            // exactly 0 sets both to false.
                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                            // In ControlStates, bits 5 and 4 are inverted: a set bit disables the
                            // LED alarm or the limit. Bit 0 is not inverted: a set bit enables the
                            // beep alarm. A value of 0x21 gives LED alarm disabled, limit enabled
                            // and beep enabled.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[0].ControlStates & 0b100000) == 0b100000));
                            BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[0].ControlStates & 0b10000) == 0b10000));
                            BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0b1) == 0b1);

                            // The fault, protection and warning texts are stored per pack at
                            // SelectPack - 1 and then copied into the Current fields that the view
                            // shows for the selected pack.
                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates, alarms.packs[0].ErrStates2);
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates, alarms.packs[0].ProtectStates3);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                            // When parallel monitoring is on, a history row is also written for
                            // the selected pack.
                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                // pack holds the number of the pack last written to the history.
                                // When not polling, every reply is logged. When polling, a row is
                                // added only if the selected pack changed since the last row, or
                                // if there is just one pack. This stops the same pack from being
                                // logged twice in a row while several packs are cycled.
                                if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                {
                                    // PACKCOMMAND[0] must equal SelectPack, so a reply whose
                                    // request addressed a different pack adds no row.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        // Recording the logged pack here is what lets the check
                                        // above skip a repeat of the same pack on the next poll.
                                        pack = BMSInstance.SelectPack;
                                        TaskManager tskmgr = SimpleIoc.Default.GetInstance<TaskManager>();
                                        // GenColumn is sent only once per TaskManager flag, so the
                                        // table header is built from the first logged row and not
                                        // rebuilt for later rows.
                                        if (!tskmgr.GenedColumn)//优化情况动态刷新表头
                                        {
                                            Messenger.Default.Send<object>(new object(), "GenColumn");
                                            tskmgr.GenedColumn = true;
                                        }
                                        #region 刷新数据表格
                                        // The row is a snapshot of the values the 0x42 and 0x44
                                        // replies stored for the selected pack, plus the current
                                        // time.
                                        SinglePackData data = new SinglePackData();

                                        data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;


                                        // Index numbers the rows from 1, based on how many rows
                                        // are already in SinglePackDatas.
                                        data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                        data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;

                                        data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;

                                        // DateTime.Now.ToString() uses the current culture's
                                        // default format, so the stored text depends on the
                                        // machine's locale.
                                        data.DataTime = System.DateTime.Now.ToString();
                                        data.PackNo = BMSInstance.SelectPack;
                                        data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;

                                        data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                        data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                        data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                        data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                        data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                        // Cell voltages and temperatures are copied from the bound
                                        // collections as they stand at this moment, and they
                                        // become the variable columns of the row.
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            data.SingleBMSVoltages.Add(item.Voltage);
                                        }
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            data.Temperatures.Add(item.Temperature);
                                        }
                                        // Writing to the database is optional. When it is on, the
                                        // table is created once and every later row is inserted
                                        // into it.
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            if (!tskmgr.CreatedTable)
                                            {
                                                // The table name is the current local time as
                                                // yyyyMMddHHmmss. Its column counts are fixed by the
                                                // first row's cell and temperature counts.
                                                tskmgr.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                tskmgr.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                tskmgr.CreatedTable = true;
                                            }
                                            // The row is inserted on this thread before the UI add
                                            // is queued, so it reaches the database even if the UI
                                            // add runs later.
                                            tskmgr.InsertData(data);
                                        }
                                        // SinglePackDatas is bound to the view, so the add and the
                                        // ScrollLast message run on the UI thread. The message
                                        // makes the grid show the newest row.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            BMSInstance.SinglePackDatas.Add(data);
                                            Messenger.Default.Send<object>(new object(), "ScrollLast");
                                        });
                                        #endregion
                                    }
                                }

                            }
                            // The acknowledgement is reached only when parsing and the state
                            // updates finished without an exception.
                            TaskManager tskmgr2 = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            tskmgr2.communication = 0;
                            tskmgr2.Analysed = true;
                        }
                        catch (Exception e)
                        {
                            // Any exception in this case, including one from parsing, is logged
                            // with its details when logging is on, and counted as an error with no
                            // acknowledgement.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + e.ToString());
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            tskmgr.errIndex++;
                        }
                    }
                    break;
                case 0xc1:
                    // The software version reply is taken only when the payload is exactly 20
                    // bytes. Any other length is ignored silently, without an acknowledgement.
                    if (_rpack.Bytes != null&&_rpack.Bytes.Length==20)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        // The 20 bytes are read as ASCII. Every NUL and every space is removed,
                        // including any inside the text, not just the padding.
                        string res = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0","").Replace(" ","");
                        BMSInstance.SoftWareVersion = res;
                    }
                    break;
                case 0xc6:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        // The last 10 bytes hold the hardware version and everything before them
                        // holds the software version. A 30-byte payload gives bytes 0 to 19 for
                        // the software text and 20 to 29 for the hardware text. The split needs at
                        // least 10 bytes.
                        int recivelen = _rpack.Bytes.Length-10;
                        string res = Encoding.ASCII.GetString(_rpack.Bytes, 0, recivelen).Replace("\0", "").Replace(" ", "");
                        BMSInstance.PACESoftWareVersion = res;
                        string  recivestr = Encoding.ASCII.GetString(_rpack.Bytes, recivelen, 10).Replace("\0", "").Replace(" ", "");
                        BMSInstance.HardwareVersion = recivestr;
                    }
                    break;
                case 0xC2:
                    // The hardware/pack info reply is taken only when the payload is exactly 40
                    // bytes.
                    if (_rpack.Bytes != null&&_rpack.Bytes.Length==40)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        // How many characters are read is set by half of InfoLen, not by the
                        // payload length. InfoLen 80 gives recivelen 40, so bytes 0 to 19 go to
                        // the hardware text and bytes 20 to 39 go to the pack text.
                        int recivelen = _rpack.InfoLen/2;
                        bool IsPack = false;
                        int len = recivelen - 20;

                        string HardwareVersion = string.Empty;
                        string PackInfo = string.Empty;
                        for (int i = 0;i < recivelen; i++)
                        {
                            // The first 20 characters build the hardware text. The buffer is
                            // decoded as ASCII again for each character and one character is taken
                            // at position i.
                            if (i<=19)
                            {
                                var ch = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i,1);
                                HardwareVersion += ch;
                            }
                            else
                            {
                                // IsPack becomes true only when recivelen is above 20. With
                                // InfoLen 40, recivelen is 20, and PACKInfo is left untouched.
                                IsPack = true;
                                // len is recivelen - 20, so the pack text takes at most len
                                // characters starting at position 20.
                                if (i-20<len)
                                {
                                    var buf = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    PackInfo += buf;
                                }
                            }
                        }
                        // NUL padding and all spaces are removed from both texts before they are
                        // stored.
                        HardwareVersion = HardwareVersion.Replace("\0", "").Replace(" ", "");
                        if (IsPack)
                        {
                            PackInfo = PackInfo.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = PackInfo;
                        }
                        BMSInstance.BMSInfo = HardwareVersion;
                    }
                    break;
                case 0xa1:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        // An empty payload marks the end of the stored board records. Reading is
                        // switched off and normal polling resumes.
                        if (_rpack.Bytes.Length == 0)
                        {
                            tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tskmgr.ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            // Record layout, in order: six date/time bytes, a cell count byte,
                            // that many 16-bit cell voltages, a sensor count byte, that many
                            // 16-bit temperatures, then 16-bit current, total voltage, remaining
                            // and full capacity, then six status bytes.
                            byte[] buffer = _rpack.Bytes;
                            SinglePackData data = new SinglePackData();
                            data.PackNo = BMSInstance.SelectPack;
                            int index = 0;
                            string datetime = string.Empty;
                            // The first byte is the year minus 2000. The month, day and time parts
                            // are written without zero padding, unlike the 0xb1 time reply, so a
                            // month byte of 7 appears as 7, not 07.
                            datetime += (buffer[index++] + 2000).ToString();
                            datetime += "-";
                            datetime += (buffer[index++]).ToString();
                            datetime += "-";
                            datetime += (buffer[index++]).ToString();
                            datetime += " ";
                            datetime += (buffer[index++]).ToString();
                            datetime += ":";
                            datetime += (buffer[index++]).ToString();
                            datetime += ":";
                            datetime += (buffer[index++]).ToString();
                            data.DataTime = datetime;
                            data.Index = BMSInstance.BoardData.Count() + 1;
                            // The cell count is one byte, so a record holds at most 255 cells.
                            int singleBatterycell = buffer[index++];//单体电池个数
                            for (int i = 0; i < singleBatterycell; i++)
                            {
                                // Each value is high byte first. The two index++ reads run left to
                                // right, so the bytes 0x0C 0xE4 give 3300.
                                data.SingleBMSVoltages.Add((UInt16)((buffer[index++] << 8) + buffer[index++]));
                            }
                            int singleTemperaturecell = buffer[index++];
                            for (int i = 0; i < singleTemperaturecell; i++)
                            {
                                // Temperatures use the tenths-of-a-kelvin scale with offset 2730.
                                // A raw 2980 gives 25.0 and a raw 2700 gives -3.0.
                                var temp = (((UInt16)((buffer[index++] << 8) + buffer[index++])) - 2730) / 10.0;
                                data.Temperatures.Add(temp);
                            }
                            // The current is read as a signed short before dividing by 100. The
                            // bytes 0xFF 0x38 give -200 and so -2.00, while the bytes 0x00 0xC8
                            // give 2.00.
                            data.Current = ((short)((buffer[index++] << 8) + buffer[index++])) / 100.0;
                            // The total voltage is divided by 1000, so the bytes 0xCB 0x20 (52000)
                            // give 52.0.
                            data.TotalVoltage = ((UInt16)((buffer[index++] << 8) + buffer[index++] )) / 1000.0;
                            // Both capacities are multiplied by 10, so a raw 1000 gives 10000.
                            data.RemainingCapacity = ((UInt16)((buffer[index++] << 8) + buffer[index++])) * 10;
                            data.FullCapacity = ((UInt16)((buffer[index++] << 8) + buffer[index++])) * 10;
                            // The SOC is computed as remaining / full * 100, rounded to a whole
                            // number, then clamped to the range 0 to 100. A remaining of 5000 and
                            // a full of 10000 give 50.
                            double tempsoc = Math.Round(data.RemainingCapacity/data.FullCapacity * 100.0, 0);
                            if(tempsoc >100)
                            {
                                tempsoc = 100;
                            }
                            if (tempsoc <0)
                            {
                                tempsoc = 0;
                            }
                            data.SOC =tempsoc;

                            // The six status bytes are read in this fixed order: two protection
                            // bytes, one fault byte, two warning bytes and a third protection
                            // byte.
                            byte ProtectStates1 = buffer[index++];//保护状态
                            byte ProtectStates2 = buffer[index++];//保护状态2
                            byte ErrStates1 = buffer[index++];//故障状态1（0：正常 1：异常）
                            byte AlarmStates1 = buffer[index++];//警告状态1（0：正常 1：异常）
                            byte AlarmStates2 = buffer[index++];//警告状态2（0：正常 1：异常）
                            byte ProtectStates3 = buffer[index++];//保护状态3（0：正常 1：异常）
                            // Max and Min need at least one cell. With a cell count of 0 they
                            // throw, and the catch below ends the record read.
                            data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                            data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                            data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;

                            // Records carry only one fault byte and no instruction byte, so 0 is
                            // passed where the live 0x44 reply supplies the second byte.
                            data.ErrMsg = GetFaultStr(ErrStates1, 0);
                            data.ProtectMsg = GetProtectStr(ProtectStates1, ProtectStates2, ProtectStates3, 0);
                            data.WarnningMsg = GetAlarmStr(AlarmStates1, AlarmStates2);
                            // GenBoardColumn is sent with the cell and sensor counts of this
                            // record whenever the flag is false. This case never sets the flag
                            // itself.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM> (new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                            }
                            // BoardData is bound to the view, so the add and the ScrollLast1
                            // message are queued on the UI thread.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(data);
                                Messenger.Default.Send<object>(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception e)
                        {
                            tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tskmgr.ContinuePolling(true);
                            return;
                        }
                    }
                    else
                    {
                        // A null payload also ends board record reading and resumes polling.
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        tskmgr.ContinuePolling(true);
                        return;
                    }
                    break;
                case 0xb1:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        string datetime = string.Empty;
                        // The device time is built as text with two-digit padding for month, day,
                        // hour, minute and second. The year byte is offset by 2000.
                        datetime += (buffer[index++] + 2000).ToString();
                        datetime += "-";
                        datetime += (buffer[index++]).ToString("D2");
                        datetime += "-";
                        datetime += (buffer[index++]).ToString("D2");
                        datetime += " ";
                        datetime += (buffer[index++]).ToString("D2");
                        datetime += ":";
                        datetime += (buffer[index++]).ToString("D2");
                        datetime += ":";
                        datetime += (buffer[index++]).ToString("D2");
                        BMSInstance.BMSTime = datetime;
                        // ShowSuccess is raised for about one second on a pool thread, which keeps
                        // the Sleep off the caller's thread.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        // A nonzero num marks the device's reply as a failure. The error flag is
                        // shown for about two seconds on a pool thread and the executing indicator
                        // is cleared. The progress text below is updated even on failure.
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
                        // Write replies only acknowledge and report progress. This one is step 1
                        // of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/16)";
                    }
                    break;
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 1 of 16 of the parameter read. Layout: an enable byte, three 16-bit
                        // thresholds (warning, protect, recovery), then a delay byte.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[0].IsEnable = buffer[index++] !=0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        // The thresholds are divided by 1000, rounded to two decimals and floored
                        // at 0, then passed on as text. A raw 3600 gives 3.6 and a raw 3650 gives
                        // 3.65.
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Max(Math.Round(ProtectWarningValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Max(Math.Round(ProtectValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Max(Math.Round(ProtectRecoveryValue / 1000.0, 2), 0)).ToString());
                        byte ProtectionDelayValue = buffer[index++];
                        // The delay byte is multiplied by 100, so a byte of 20 becomes 2000.
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((ProtectionDelayValue * 100).ToString());
                    }
                    break;
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 2 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/16)";
                    }
                    break;
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 2 of 16 of the parameter read. It uses the same layout and scaling
                        // as 0xD1, stored in FormCfg1[1].
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[1].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Max(Math.Round(ProtectWarningValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Max(Math.Round(ProtectValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Max(Math.Round(ProtectRecoveryValue / 1000.0, 2), 0)).ToString());
                        byte ProtectionDelayValue = buffer[index++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((ProtectionDelayValue * 100).ToString());
                    }
                    break;
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 4 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/16)";
                    }
                    break;
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 4 of 16 of the parameter read. It uses the same layout and scaling
                        // as 0xD1, stored in FormCfg1[2].
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[2].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Max(Math.Round(ProtectWarningValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Max(Math.Round(ProtectValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Max(Math.Round(ProtectRecoveryValue / 1000.0, 2), 0)).ToString());
                        byte ProtectionDelayValue = buffer[index++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((ProtectionDelayValue * 100).ToString());
                    }
                    break;
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 3 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/16)";
                    }
                    break;
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 3 of 16 of the parameter read. It uses the same layout and scaling
                        // as 0xD1, stored in FormCfg1[3].
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg1[3].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Max(Math.Round(ProtectWarningValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Max(Math.Round(ProtectValue / 1000.0, 2), 0)).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Max(Math.Round(ProtectRecoveryValue / 1000.0, 2), 0)).ToString());
                        byte ProtectionDelayValue = buffer[index++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((ProtectionDelayValue * 100).ToString());
                    }
                    break;
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 5 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/16)";
                    }
                    break;
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 5 of 16 of the parameter read. There is an enable byte, two 16-bit
                        // values and a delay byte, and no recovery value.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        // Unlike the FormCfg1 reads, these values are passed raw with no scaling.
                        // Only the delay byte is multiplied by 100.
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(ProtectWarningValue);
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(ProtectValue);
                        byte ProtectionDelayValue = buffer[index++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(ProtectionDelayValue * 100);

                    }
                    break;
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 6 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/16)";
                    }
                    break;
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 6 of 16 of the parameter read, stored in BmsCfgs[2]. It has the
                        // same field order as 0xD9, but the two values are signed.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = buffer[index++] != 0;
                        // The value is read as a signed 16-bit number and its magnitude is stored.
                        // The bytes 0xFF 0x9C (-100) and 0x00 0x64 (100) both store 100.
                        Int16 ProtectWarningValue = (Int16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(ProtectWarningValue));
                        Int16 ProtectValue = (Int16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(ProtectValue));
                        byte ProtectionDelayValue = buffer[index++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(ProtectionDelayValue * 100);

                    }
                    break;
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 9 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/16)";
                    }
                    break;
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 9 of 16 of the parameter read. One enable byte is followed by two
                        // groups of three temperature thresholds, which fill FormCfg2[0] and
                        // FormCfg2[2].
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[0].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        // Temperatures are in tenths of a kelvin, converted as raw / 10 - 273. A
                        // raw 3231 gives about 50.1 and a raw 2731 gives about 0.1. The
                        // subtraction is done after rounding, so the text can carry floating-point
                        // digits.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((ProtectWarningValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((ProtectValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((ProtectRecoveryValue / 10.0), 2) - 273.0).ToString());
                        // Only one enable byte exists in this reply, so FormCfg2[2] copies the
                        // enable state just read for FormCfg2[0].
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        UInt16 ProtectWarningValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((ProtectWarningValue1 / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((ProtectValue1 / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectRecoveryValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((ProtectRecoveryValue1 / 10.0), 2) - 273.0).ToString());

                    }
                    break;
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 10 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/16)";
                    }
                    break;
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 10 of 16 of the parameter read. It has the same layout as 0xDD and
                        // fills FormCfg2[1] and FormCfg2[3].
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[1].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((ProtectWarningValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((ProtectValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((ProtectRecoveryValue / 10.0), 2) - 273.0).ToString());
                        // FormCfg2[3] takes the enable state read for FormCfg2[1], because this
                        // reply holds just one enable byte.
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        UInt16 ProtectWarningValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((ProtectWarningValue1 / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((ProtectValue1 / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectRecoveryValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((ProtectRecoveryValue1 / 10.0), 2) - 273.0).ToString());
                    }
                    break;
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 7 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/16)";
                    }
                    break;
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 7 of 16 of the parameter read. There is no enable byte: the reply
                        // holds a signed 16-bit value and then one byte.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;

                        Int16 ProtectWarningValue1 = (Int16)((buffer[index++] << 8) + buffer[index++]);
                        // The value is read signed and its magnitude is stored, as in 0xDB. It
                        // fills the fourth entry of BmsCfgs[2].
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(ProtectWarningValue1));
                        byte ProtectRecoveryValue1 = buffer[index++];
                        // The byte is multiplied by 25, so a byte of 4 becomes 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(ProtectRecoveryValue1 * 25);
                    }
                    break;
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 11 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/16)";
                    }
                    break;
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 11 of 16 of the parameter read. Only the first byte is used,
                        // multiplied by 25, so a byte of 8 becomes 200.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        byte ProtectRecoveryValue1 = buffer[index];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(ProtectRecoveryValue1 * 25);
                    }
                    break;
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 13 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/16)";

                    }
                    break;
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 13 of 16 of the parameter read. It holds two 16-bit values for
                        // BmsCfgs[3] entries 2 and 3.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        var value = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        // The first value is divided by 1000, so a raw 3450 gives 3.45. The second
                        // value is passed raw.
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(value / 1000.0);
                        var value2 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(value2);
                    }
                    break;
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 12 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/16)";
                    }
                    break;
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 12 of 16 of the parameter read. It has the same two-value layout as
                        // 0xA0 but fills BmsCfgs[3] entries 0 and 1.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        var value = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(value / 1000.0));
                        var value2 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(value2);
                    }
                    break;
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 8 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/16)";
                    }
                    break;
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 8 of 16 of the parameter read, stored in BmsCfgs[1]. It holds a
                        // value divided by 1000, a raw 16-bit value, then a raw byte.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        var value = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(value / 1000.0));
                        var value2 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(value2);
                        // The trailing byte is stored as it is, with no scaling.
                        byte ProtectRecoveryValue1 = buffer[index++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(ProtectRecoveryValue1);
                    }
                    break;
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 14 of 16.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/16)";
                    }
                    break;
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Step 14 of 16 of the parameter read. There is one enable byte and one
                        // group of three temperature thresholds for FormCfg2[4], converted as raw
                        // / 10 - 273.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[4].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((ProtectWarningValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((ProtectValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((ProtectRecoveryValue / 10.0), 2) - 273.0).ToString());
                    }
                    break;
                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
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
                        // Write acknowledgement for step 15 of 16.
                        BMSInstance.ReadStatu =ResourceManager.Current.GetStringResourceByKey("Writing")+ "(15/16)";
                    }
                    break;
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Step 15 of 16 of the parameter read. It has the same two-group
                        // temperature layout as 0xDD, but the first group fills FormCfg2[6] and
                        // the second fills FormCfg2[5].
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(15/16)";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.FormCfg2[6].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((ProtectWarningValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((ProtectValue / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectRecoveryValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((ProtectRecoveryValue / 10.0), 2) - 273.0).ToString());

                        // FormCfg2[5] takes the enable state read for FormCfg2[6], since this
                        // reply holds only one enable byte.
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        UInt16 ProtectWarningValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((ProtectWarningValue1 / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((ProtectValue1 / 10.0), 2) - 273.0).ToString());
                        UInt16 ProtectRecoveryValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((ProtectRecoveryValue1 / 10.0), 2) - 273.0).ToString());
                    }
                    break;
                case 0xF0:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        // This write acknowledgement clears the executing indicator right away and
                        // empties ReadStatu, instead of showing a step number.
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
                        BMSInstance.ReadStatu = "";
                    }
                    break;
                case 0xF1:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        // This read clears the executing indicator and the progress text before
                        // parsing. It holds an enable byte and three 16-bit values for BmsCfgs[4].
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
                        BMSInstance.ReadStatu = "";
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        BMSInstance.BmsCfgs[4].IsEnable = buffer[index++] != 0;
                        UInt16 ProtectWarningValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        // The values are divided by 10 and rounded to one decimal, so a raw 1234
                        // gives 123.4.
                        BMSInstance.BmsCfgs[4].Configs[0].SetValue(Math.Round((ProtectWarningValue / 10.0), 1));
                        UInt16 ProtectValue = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[4].Configs[1].SetValue(Math.Round((ProtectValue / 10.0), 1));
                        UInt16 ProtectRecoveryValue1 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.BmsCfgs[4].Configs[2].SetValue(Math.Round((ProtectRecoveryValue1 / 10.0), 1));
                    }
                    break;
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        // Each of the three 16-bit values is multiplied by 10 and assigned to the
                        // SetValue property of the matching SystemCfgs[5] entry. A raw 500 becomes
                        // 5000.
                        var value = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = value * 10;
                        var value2 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = value2 * 10;
                        var value3 = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = value3 * 10;
                        // After a successful read, a success flag is shown for about one second.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        // One raw 16-bit value is stored in the first SystemCfgs[3] entry, with no
                        // scaling.
                        var res = (UInt16)((buffer[index++] << 8) + buffer[index++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = res;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        // The protocol selection is taken only from a 3-byte reply, in the order
                        // CAN, RS485, then mode. Any other length sets all three to -1.
                        if (buffer.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = buffer[index++];
                            BMSInstance.ProtocolSetting.RS485Protocol = buffer[index++];
                            BMSInstance.ProtocolSetting.Mode = buffer[index++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        // Layout: a count byte followed by that many CAN protocol serials, then a
                        // count byte followed by that many RS485 serials.
                        byte CanNum = buffer[index++];
                        BMSInstance.CANProtocolNumber = CanNum;
                        for (int i = 0; i < CanNum; i++)
                        {
                            // New items are appended to the lists. This case does not clear
                            // entries that are already there.
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(buffer[index++]));
                        }
                        byte RS485Num = buffer[index++];
                        BMSInstance.RS485ProtocolNumber = RS485Num;
                        for (int i = 0; i <RS485Num; i++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(buffer[index++]));
                        }
                    }
                    break;
                case 0x61:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        string ProtocolName = string.Empty;
                        // The first byte is the number of names returned. PACKCOMMAND[1] picks the
                        // CAN list (0) or the RS485 list (1), PACKCOMMAND[2] is the number
                        // requested, and the serials requested begin at PACKCOMMAND[3].
                        byte ProtocolNum = buffer[index++];
                        var serials = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        // Names are parsed only when the returned count equals the requested
                        // count. Otherwise this reply changes no name.
                        if (_rpack.PACKCOMMAND[1] == 0x00 && ProtocolNum == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < ProtocolNum; i++)
                            {
                                // First needs an entry with this serial in CANProtocolList, so the
                                // list from a 0x60 reply must already hold every requested serial.
                                // If one is missing, First throws.
                                var find = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                int findindex = BMSInstance.CANProtocolList.IndexOf(find);
                                // Each name block starts with its serial byte. The search starts
                                // at index, so the blocks are found in order through the buffer.
                                // If the serial is not found, the name is set to null.
                                int start = Array.IndexOf(buffer, serials[i], index);
                                if (start == -1)
                                {
                                    BMSInstance.CANProtocolList[findindex].ProtocolName = null;
                                }
                                else
                                {
                                    index = start;
                                    // The name runs from after the serial byte up to the next
                                    // 0x00, or up to the end of the buffer. index moves to that
                                    // terminator so the next search starts past it. For a buffer
                                    // of 2, 0x05, 'A', 'B', 0x00, 0x07, 'C', the serial 5 gives AB
                                    // and the serial 7 gives C.
                                    int end = Array.IndexOf(buffer, (byte)0x00, index + 1);
                                    if (end == -1)
                                        end = buffer.Length;
                                    index = end;

                                    byte[] subarray = buffer.Skip(start + 1).Take(end - start - 1).ToArray();
                               
                                    // A first name byte from 0xE0 to 0xEF (hex text beginning with
                                    // E) selects UTF-8. Any other first byte, or an empty name,
                                    // selects GB2312.
                                    if (BitConverter.ToString(subarray).Replace("-", "").StartsWith("E"))
                                    {
                                        ProtocolName = Encoding.UTF8.GetString(subarray);
                                    }
                                    else
                                    {
                                        ProtocolName = Encoding.GetEncoding("GB2312").GetString(subarray);
                                    }

                                    BMSInstance.CANProtocolList[findindex].ProtocolName = ProtocolName;
                                 
                                  
                                }
                            }
                        }
                        else if (_rpack.PACKCOMMAND[1] == 0x01 && ProtocolNum == _rpack.PACKCOMMAND[2])
                        {
                            for (int i = 0; i < ProtocolNum; i++)
                            {
                                // RS485 names are parsed the same way as the CAN branch, against
                                // RS485ProtocolList, which must already hold each requested
                                // serial.
                                var find = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
                                int findindex = BMSInstance.RS485ProtocolList.IndexOf(find);
                              
                                int start = Array.IndexOf(buffer, serials[i], index);
                                if (start == -1)
                                {
                                    BMSInstance.RS485ProtocolList[findindex].ProtocolName = null;
                                }
                                else
                                {
                                    index = start;
                                    int end = Array.IndexOf(buffer, (byte)0x00, index + 1);
                                    if (end == -1)
                                        end = buffer.Length;
                                    index = end;

                                    byte[] subarray = buffer.Skip(start + 1).Take(end - start - 1).ToArray();
                                 
                                    if (BitConverter.ToString(subarray).Replace("-", "").StartsWith("E"))
                                    {
                                        ProtocolName = Encoding.UTF8.GetString(subarray);
                                    }
                                    else
                                    {
                                        ProtocolName = Encoding.GetEncoding("GB2312").GetString(subarray);
                                    }

                                    BMSInstance.RS485ProtocolList[findindex].ProtocolName = ProtocolName;
                                   
                                }
                            }
                        }
                    }
                    break;
                case 0x62:
                    if (_rpack.Bytes != null)
                    {
                        TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        tskmgr.communication = 0;
                        tskmgr.Analysed = true;
                        byte[] buffer = _rpack.Bytes;
                        int index = 0;
                        // The selection reply holds exactly two serial bytes, CAN first and then
                        // RS485. Each serial is turned into its position in the matching list.
                        if (buffer.Length == 2)
                        {
                            byte CANPROID = buffer[index++];
                            for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
                            {
                                if (BMSInstance.CANProtocolList[i].ProtocolSerial == CANPROID)
                                {
                                    // The first matching position is stored. If no list entry has
                                    // the serial, the current selection is left as it was.
                                    BMSInstance.ProtocolSetting.CanProtocol = i;
                                    break;
                                }
                            }
                            byte RS485PROID = buffer[index++];
                            for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
                            {
                                if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == RS485PROID)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    break;
                                }
                            }
                            // Mode is set to -2 for both a valid and a wrong-length reply. The
                            // 0xEB case instead reads mode from the payload and uses -1 on a wrong
                            // length.
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                        else
                        {
                            // A reply of any length other than two resets both selections to -1.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -2;
                        }
                    }
                    break;
                default:
                    if (_rpack.Bytes != null)
                    {
                        // Any other command is treated as a plain write acknowledgement. A nonzero
                        // num shows the error flag for about two seconds and leaves Analysed
                        // unset.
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
                            // When num is zero, the reply is acknowledged and a success flag is
                            // shown for about one second.
                            TaskManager tskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            tskmgr.communication = 0;
                            tskmgr.Analysed = true;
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
