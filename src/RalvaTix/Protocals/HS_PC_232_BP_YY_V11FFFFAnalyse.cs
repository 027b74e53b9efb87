/*
 * Handles each decoded reply from a battery pack device and writes what it carries into the shared
 * BMSInstance model and the TaskManager singleton taken from SimpleIoc. The command byte of the
 * reply picks a branch. Telemetry (0x42) and alarm (0x44) replies refresh the monitoring entry of
 * the selected pack; with parallel monitoring on, the 0x44 reply also appends a row to a log and
 * may insert it into a database table. Other branches handle version, clock, history-record,
 * protocol-list and many paired write/read configuration replies, and update a progress text of
 * the form "(n/15)". Changes to view-bound collections go through DispatcherHelper to the UI
 * thread, and short success or error flags are raised by background tasks that sleep and then
 * clear them.
 */
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11FFFF : Abstract.RS232Protocal
    {


        /// <summary>
        /// Handles one received pack: _rpack.cmd selects the branch, _rpack.Bytes is the payload
        /// and _rpack.num is treated as a result code by the write/read branches. Every branch
        /// except 0xA1 skips a null payload. Nothing is returned; all results go into BMSInstance
        /// and TaskManager. Only the 0x44 and 0xA1 branches catch exceptions, so an exception
        /// thrown while indexing the payload in any other branch leaves this method.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {

            // Every branch ends with break, except the early return in the 0x42 failure paths.
            // When a branch breaks without setting TaskManager.Analysed, the reply counts as
            // unhandled for whatever code reads that flag.
            switch (_rpack.cmd)
            {

                // The first payload byte goes to InitPACKS. The rest of the payload is ignored
                // here.
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        // Setting communication to 0 together with Analysed to true marks a reply
                        // as accepted. The same pair of writes appears in almost every branch once
                        // its payload checks pass, and it is left out on the failure paths.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;

                case 0x42:  //遥测
                    if (_rpack.Bytes != null)
                    {
                        // The second argument is true only when the first PACKCOMMAND byte is
                        // 0xff. Address and InfoLen go with the payload so PACKAnalog can split it
                        // into per-pack records.
                        PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xff, _rpack.adr, _rpack.InfoLen);

                        // Only the first pack record in the parsed reply is used.
                        int index = 0;

                        // If the reply parsed into no first pack record, control goes to the else
                        // branch further down, which logs a length error and counts a failure.
                        if (packAnalog != null && packAnalog.packs != null && packAnalog.packs.Length > index && packAnalog.packs[index] != null)
                        {
                            // CurrentAdr is updated before the voltage sanity check, so the
                            // address also moves to a reply that is then discarded.
                            BMSInstance.CurrentAdr = _rpack.adr;

                            // Sums the cell voltages in the same raw units as PackAllVoltage so
                            // the two can be compared before any scaling.
                            double vol = 0;
                            foreach (double item in packAnalog.packs[index].SingleBatteryVoltages)
                            {
                                vol += item;
                            }
                            // Accepts the reply only if the cell sum lies within 80%..120% of the
                            // reported pack total. Example: 16 cells of 3300 sum to 52800; a total
                            // of 53000 allows 42400..63600, so the reply is kept. A total of 40000
                            // allows only 32000..48000, so the reply is dropped. An empty cell
                            // array gives a sum of 0, which passes only when the total is also 0.
                            if (vol < packAnalog.packs[index].PackAllVoltage * 0.8 || vol > packAnalog.packs[index].PackAllVoltage * 1.2)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                // The rejected reply marks the run as Fail, raises the TaskManager
                                // error count and returns from the whole method without setting
                                // Analysed.
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                return;
                            }

                            // MonitoringData is indexed by SelectPack - 1, so SelectPack is
                            // 1-based, and values land in the selected pack's slot whatever
                            // address the reply came from. The total is scaled from thousandths: a
                            // raw 52800 becomes 52.8.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].AllVoltage = packAnalog.packs[index].PackAllVoltage / 1000.0;
                            // Current is a signed raw value in hundredths: a raw -1250 becomes
                            // -12.5. The sign is later used by the 0x44 branch to tell charging
                            // from discharging.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SelectCurrent = packAnalog.packs[index].PackCurrent / 100.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SelectSOH = packAnalog.packs[index].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SelectSOC = packAnalog.packs[index].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Cycles = packAnalog.packs[index].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].RemainingCapacity = packAnalog.packs[index].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].FullCapacity = packAnalog.packs[index].PackFullyCapacity;
                            // The cell list is rebuilt only when the reply reports cells; with
                            // BatteryNum 0 the previous list and the max/min figures stay as they
                            // were.
                            if (packAnalog.packs[index].BatteryNum > 0)
                            {
                                // The rebuild is queued to the UI thread because SingleBatteries
                                // is a bound collection. It may run after this method returns. The
                                // max/min lines below do not wait for it, because they read the
                                // parsed array directly.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // Alarm and balance flags are filled in separately by the 0x44
                                    // reply. They are copied out by position first so that
                                    // rebuilding the list from fresh voltages keeps them instead
                                    // of resetting them.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        ObservableCollection<bool> banlances = new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries)
                                        {
                                            alarms.Add(item.Alarm);
                                            banlances.Add(item.IsBalanced);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Clear();
                                        // Cell i is labelled i + 1 and takes the saved alarm and
                                        // balance flag at the same position. Positions beyond the
                                        // old list get Normal and false: with 15 old cells and 16
                                        // new ones, cell 16 starts as Normal and not balanced.
                                        for (int i = 0; i < packAnalog.packs[index].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[index].SingleBatteryVoltages[i], i < alarms.Count ? alarms[i] : PACKData.AlarmEnum.Normal, i < banlances.Count ? banlances[i] : false));
                                        }
                                    }
                                    else
                                    {
                                        // With an empty list there is nothing to keep, so cells
                                        // are built with the constructor that takes only number
                                        // and voltage.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Clear();
                                        for (int i = 0; i < packAnalog.packs[index].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[index].SingleBatteryVoltages[i]));
                                        }
                                    }

                                });
                                // Max, min and their positions come from the raw array.
                                // Array.IndexOf returns the first match, so a tie gives the lower
                                // cell number. Example: [3300, 3350, 3290] gives max 3350 at cell
                                // 2, min 3290 at cell 3 and a difference of 60.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MaxSingleBatteryVoltage = packAnalog.packs[index].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MinSingleBatteryVoltage = packAnalog.packs[index].SingleBatteryVoltages.Min();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MinSingleIndex = Array.IndexOf(packAnalog.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack-1].MinSingleBatteryVoltage;

                            }

                            // The temperature list is rebuilt the same way as the cells, and it is
                            // rebuilt only when the reply reports sensors.
                            if (packAnalog.packs[index].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {

                                    // Temperature alarms come from the 0x44 reply, so they are
                                    // kept by position in the same way as the cell alarms.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures)
                                        {
                                            alarms.Add(item.Alarm);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Clear();
                                        // The last two readings are special. The second-to-last
                                        // gets the MOS header and the last gets the ENV header;
                                        // all earlier ones are numbered. With TemperatureNum 6,
                                        // entries 0..3 become the numbered header 1..4, entry 4 is
                                        // MOS and entry 5 is ENV. With TemperatureNum 1 the only
                                        // entry is ENV.
                                        for (int i = 0; i < packAnalog.packs[index].TemperatureNum; i++)
                                        {
                                            if (i < packAnalog.packs[index].TemperatureNum - 2)
                                            {
                                                // A raw reading is converted as (raw - 2730) * 0.1,
                                                // rounded to one decimal: 2980 gives 25.0 and 2700
                                                // gives -3.0. Positions past the old list get
                                                // AlarmEnum.Nomal.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count ? alarms[i] : PACKData.AlarmEnum.Nomal));
                                            }
                                            else if (i == packAnalog.packs[index].TemperatureNum - 2)
                                            {
                                                //功率管温度
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count ? alarms[i] : PACKData.AlarmEnum.Nomal));

                                            }
                                            else if (i == packAnalog.packs[index].TemperatureNum - 1)
                                            {
                                                //环境温度
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count ? alarms[i] : PACKData.AlarmEnum.Nomal));

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This branch builds the same three kinds of entry with
                                        // the same conversion, but without alarm values, because
                                        // there was no previous list to copy them from.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Clear();
                                        for (int i = 0; i < packAnalog.packs[index].TemperatureNum; i++)
                                        {
                                            if (i < packAnalog.packs[index].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));
                                            }
                                            else if (i == packAnalog.packs[index].TemperatureNum - 2)
                                            {
                                                //功率管温度
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));

                                            }
                                            else if (i == packAnalog.packs[index].TemperatureNum - 1)
                                            {
                                                //环境温度
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));

                                            }
                                        }
                                    }

                                });
                            }

                            // Points CurrentMonitoringData at the selected pack's entry. Its cell
                            // and temperature collections may still be waiting for the UI-thread
                            // rebuild queued above.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack-1];

                            // Reached only when the reply passed the voltage check; both failure
                            // paths return before this.
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        else
                        {
                            // Reached when PACKAnalog produced no first pack record.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            // Like the voltage failure, this returns from the whole method with
                            // Analysed left unset.
                            return;
                        }
                    }

                    break;
                // The whole alarm-status parse runs in a try block. Any exception, including one
                // from a missing packs array or a short payload, ends in the catch that marks the
                // run as failed.
                case 0x44:        //告警状态
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            // Unlike 0x42, the flag argument is always false here.
                            PACKAlarms alarms = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);

                            int index = 0;
                            // The constructor result is never null, so only the first pack record
                            // decides. A null packs array throws here and is handled by the catch
                            // below.
                            if (alarms != null && alarms.packs[index] != null)
                            {
                                BMSInstance.CurrentAdr = _rpack.adr;
                                BMSInstance.VAlarm = alarms.packs[index].PACKAllVoltage;

                                // Packs the two equalisation status bytes into one byte array for
                                // BalancedStatus2Array. Its result is read by cell position in the
                                // loop below.
                                bool[] balance = BalancedStatus2Array(new byte[2] { alarms.packs[index].EqualisationStates1, alarms.packs[index].EqualisationStates2 });

                                // Cell alarms are applied only when their count equals the current
                                // cell list, which is built from the last 0x42 reply. An alarm
                                // reply that arrives before any telemetry, or after a change in
                                // cell count, leaves the cell flags as they are.
                                if (alarms.packs[index].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries.Count == alarms.packs[index].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < alarms.packs[index].SingleBatteryAlarms.Length; i++)
                                    {
                                        // This writes into the bound cell objects from the calling
                                        // thread, unlike the list rebuild, which goes through the
                                        // UI dispatcher.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries[i].Alarm = alarms.packs[index].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SingleBatteries[i].IsBalanced = balance[i];
                                    }
                                }


                                // Temperature alarms need the same length match against the list
                                // built by the 0x42 branch.
                                if (alarms.packs[index].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures.Count == alarms.packs[index].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < alarms.packs[index].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack-1].Temperatures[i].Alarm = alarms.packs[index].TemperatureAlarms[i];
                                    }
                                }

                                //根据具体协议修改
                                BMSInstance.PackStates.FullyCharge = (alarms.packs[index].ProtectStates2 & 0x80) == 0x80;
                                // FullyCharge, set just above, comes from bit 0x80 of
                                // ProtectStates2. InstructionsStates is read bit by bit: 0x01
                                // Limit, 0x02 charge MOS, 0x04 discharge MOS, 0x20 ACin, 0x80
                                // Heater. Example: 0x86 sets charge MOS, discharge MOS and Heater,
                                // and clears Limit and ACin.
                                BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[index].InstructionsStates & 0x02) == 0x02);
                                BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[index].InstructionsStates & 0x04) == 0x04);
                                BMSInstance.PackStates.Heater = (alarms.packs[index].InstructionsStates & 0x80) == 0x80;
                                BMSInstance.PackStates.ACin = (alarms.packs[index].InstructionsStates & 0x20) == 0x20;
                                BMSInstance.PackStates.Limit = (alarms.packs[index].InstructionsStates & 0x01) == 0x01;

                                // Charge or discharge state comes from the sign of SelectCurrent,
                                // stored by the latest 0x42 reply rather than by this one. A
                                // current of exactly 0 clears both flags.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SelectCurrent > 0d;
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack-1].SelectCurrent < 0d;
                                // In ControlStates, bits 0x20 and 0x10 are read inverted, so a set
                                // bit disables LED alarm and limit, while a set bit 0x01 enables
                                // the beep. Example: 0x21 gives LED alarm off, limit on and beep
                                // on.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[index].ControlStates & 0x20) == 0x20));
                                BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[index].ControlStates & 0x10) == 0x10));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable(((alarms.packs[index].ControlStates & 0x01) == 0x01));

                                // Text from the fault, protection and alarm helpers is stored in
                                // the selected pack's slot and then copied to the Current*
                                // properties below.
                                BMSInstance.MalfunctionState[BMSInstance.SelectPack-1] = GetFaultStr(alarms.packs[index].ErrStates);
                                BMSInstance.ProtectionState[BMSInstance.SelectPack-1] = GetProtectStr(alarms.packs[index].ProtectStates1, alarms.packs[index].ProtectStates2, alarms.packs[index].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack-1] = GetAlarmStr(alarms.packs[index].AlarmStates1, alarms.packs[index].AlarmStates2);

                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack-1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack-1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack-1];

                                // Log rows are recorded only with parallel monitoring switched on.
                                // Otherwise the branch goes straight to the success flags.
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    // A row is recorded when not polling, or when polling has
                                    // moved SelectPack away from the pack recorded last, or when
                                    // only one pack exists. Example: polling three packs with pack
                                    // 2 recorded last, a second reply for pack 2 is skipped, and
                                    // the reply after SelectPack moves to 3 is recorded.
                                    if (!BMSInstance.IsPolling
                                    || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling)
                                    || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                    {

                                        // The reply must also name the selected pack in its first
                                        // command byte, so a late reply from another pack does not
                                        // add a row.
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            // Remembering the pack is what lets the check above
                                            // skip repeats while polling.
                                            pack = BMSInstance.SelectPack;

                                            TaskManager tm = SimpleIoc.Default.GetInstance<TaskManager>();

                                            // Column generation is requested from the view once
                                            // per TaskManager, guarded by GenedColumn; later rows
                                            // reuse those columns.
                                            if (!tm.GenedColumn)
                                            {
                                                Messenger.Default.Send(new object(), "GenColumn");
                                                tm.GenedColumn = true;
                                            }

                                            // The row is a snapshot of the selected pack's current
                                            // values together with the three state texts just
                                            // computed.
                                            SinglePackData singlePackData = new SinglePackData();
                                            singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            // Index is the 1-based position this row will have,
                                            // taken before the row is queued for adding.
                                            singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            // The time text uses the default culture format of
                                            // DateTime.ToString.
                                            singlePackData.DataTime = DateTime.Now.ToString();
                                            singlePackData.PackNo = BMSInstance.SelectPack;
                                            singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                            singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;

                                            // Cell and temperature values are copied from the
                                            // bound collections. If a rebuild from 0x42 is still
                                            // queued on the UI thread, these are the values from
                                            // before it.
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                singlePackData.SingleBMSVoltages.Add(item.Voltage);
                                            }

                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                singlePackData.Temperatures.Add(item.Temperature);
                                            }

                                            // The table is created on the first row to be written,
                                            // named with a 14-digit stamp running from year to
                                            // second, and sized by that row's cell and temperature
                                            // counts. Later rows are inserted into the same table.
                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (!tm.CreatedTable)
                                                {
                                                    tm.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    tm.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                                    tm.CreatedTable = true;
                                                }

                                                tm.InsertData(singlePackData);
                                            }


                                            // The row is added on the UI thread because
                                            // SinglePackDatas is bound to the view. ScrollLast is
                                            // sent after the add, in the same queued call, so the
                                            // view scrolls to the new row.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(singlePackData);
                                                Messenger.Default.Send(new object(), "ScrollLast");
                                            });


                                        }


                                    }
                                }
                                // Reached for every alarm reply that has a first pack record,
                                // whether or not a log row was recorded.
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                            }
                            else
                            {
                                // The null-record case is handled like the 0x42 length failure,
                                // but it leaves through break instead of return.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception in the parse or the model updates marks the run as
                            // failed and raises errIndex. Analysed stays unset.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                        }
                    }
                    break;

                #region 协议版本、硬件版本
                // The version reply must be exactly 20 bytes. Any other length is ignored
                // completely, including the success flags.
                case 0xC1:    //协议版本
                    if (_rpack.Bytes != null)
                    {
                        if (_rpack.Bytes.Length == 20)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // Decodes the 20 bytes as ASCII and removes NUL padding and all
                            // spaces, including spaces inside the text.
                            string msg = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\x00", "").Replace(" ", "");
                            BMSInstance.SoftWareVersion = msg;
                            BMSInstance.CurrentAdr = _rpack.adr;
                        }
                    }
                    break;
                case 0xC2:    //硬件版本

                    if (_rpack.Bytes != null)
                    {
                        
                        // The hardware/pack info reply must be exactly 40 bytes; other lengths are
                        // ignored.
                        if (_rpack.Bytes.Length == 40)
                        {
                            BMSInstance.CurrentAdr = _rpack.adr;
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // The number of characters taken is InfoLen halved. The first 20 go to
                            // the BMS text and the rest to the pack text. Example: InfoLen 80
                            // gives 40 characters, 20 for each text. InfoLen 40 gives only the
                            // first 20, so isOK stays false and PACKInfo keeps its old value.
                            int txtCount = _rpack.InfoLen / 2;
                            Boolean isOK = false;
                            int pvLen = txtCount - 20;
                            string hvString = string.Empty;
                            string pvString = string.Empty;
                            for (int i = 0; i < txtCount; i++)
                            {
                                if (i <= 19)
                                {
                                    // The whole payload is decoded as ASCII on every pass and one
                                    // character is taken at position i.
                                    string akStr = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    hvString += akStr;
                                }
                                else
                                {
                                    isOK = true;
                                    // pvLen is txtCount - 20, so this always holds for i from 20
                                    // to txtCount - 1 and every character after the first 20 goes
                                    // into the pack text.
                                    if ((i - 20) < pvLen)
                                    {
                                        string akStr = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        pvString += akStr;
                                    }
                                }
                            }

                            // Both texts lose NUL padding and every space, just as in the 0xC1
                            // branch.
                            hvString = (hvString ?? "").Replace("\x00", "").Replace(" ", "");

                            if (isOK)
                            {
                                pvString = (pvString ?? "").Replace("\x00", "").Replace(" ", "");
                                BMSInstance.PACKInfo = pvString;
                            }
                            BMSInstance.BMSInfo = hvString;
                        }

                    }

                    break;

                #endregion

                // Each history-record reply carries one record. An empty or null payload, or a
                // payload that fails to parse, ends the record reading and resumes polling through
                // ContinuePolling(true).
                case 0xA1:  //读电池板历史记录
                    if (_rpack.Bytes != null)
                    {
                        
                        // The flags are set before the payload is checked, so the final empty
                        // reply also counts as handled.
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        
                        // An empty payload marks the end of the records.
                        if (_rpack.Bytes.Length == 0)
                        {
                            
                            RalvaTix.Model.TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tm.ContinuePolling(true);
                            break;
                        }
                        try
                        {
                            byte[] bytes = _rpack.Bytes;
                            SinglePackData SingleDateData = new SinglePackData();
                            SingleDateData.PackNo = BMSInstance.SelectPack;
                            int i = 0;//返回字节索引位置

                            string temp = string.Empty;

                            // The time is six bytes: year + 2000, month, day, hour, minute,
                            // second. Fields are written without zero padding, so a byte of 7
                            // stays "7", unlike the padded 0xB1 clock.
                            temp += (bytes[i++] + 2000).ToString();
                            temp += "-";
                            temp += bytes[i++].ToString();
                            temp += "-";
                            temp += bytes[i++].ToString();
                            temp += " ";
                            temp += bytes[i++].ToString();
                            temp += ":";
                            temp += bytes[i++].ToString();
                            temp += ":";
                            temp += bytes[i++].ToString();

                            SingleDateData.DataTime = temp;
                            // The 1-based index is taken from the rows already in BoardData,
                            // before this row is queued for adding.
                            SingleDateData.Index = BMSInstance.BoardData.Count() + 1;

                            // Payload layout after the time: cell count N, N two-byte cells,
                            // sensor count M, M two-byte temperatures, then two-byte current,
                            // total, remaining and full capacity, then six status bytes. With N =
                            // 16 and M = 4 that is 6 + 1 + 32 + 1 + 8 + 8 + 6 = 62 bytes.
                            int SBMSVoltageNumber = bytes[i++];//单体数量
                            for (int j = 0; j < SBMSVoltageNumber; j++)
                            {
                                // C# evaluates operands left to right, so the first byte read is
                                // the high byte: 0x0C, 0xE4 gives 3300. Cells are kept in raw
                                // units, not divided.
                                SingleDateData.SingleBMSVoltages.Add((ushort)((bytes[i++] << 8) + bytes[i++]));
                            }

                            int SBMSTemperatureNumber = bytes[i++];//温度数量
                            for (int j = 0; j < SBMSTemperatureNumber; j++)
                            {
                                // Temperatures use the same offset as the telemetry: raw 2980
                                // gives (2980 - 2730) / 10.0 = 25.0.
                                double buf = ((ushort)((bytes[i++] << 8) + bytes[i++]) - 2730) / 10.0;
                                SingleDateData.Temperatures.Add(buf);
                            }
                            // Current is cast to short, so it can be negative: bytes 0xFB, 0x1E
                            // give -1250, which is -12.5. Total voltage is unsigned, in
                            // thousandths.
                            SingleDateData.Current = ((short)((bytes[i++] << 8) + bytes[i++])) / 100.0;//总电流
                            SingleDateData.TotalVoltage = ((ushort)((bytes[i++] << 8) + bytes[i++])) / 1000.0;//总电压
                            // Both capacities are raw values multiplied by 10.
                            SingleDateData.RemainingCapacity = ((ushort)((bytes[i++] << 8) + bytes[i++])) * 10; //剩余容量
                            SingleDateData.FullCapacity = ((ushort)((bytes[i++] << 8) + bytes[i++])) * 10; //总容量

                            // SOC is the capacity ratio as a percentage, rounded to a whole number
                            // and then limited to the range 0..100.
                            double soc = Math.Round(SingleDateData.RemainingCapacity / SingleDateData.FullCapacity * 100.0, 0);
                            if (soc > 100) soc = 100;
                            if (soc < 0) soc = 0;
                            SingleDateData.SOC = soc;


                            // These six status bytes feed the same text helpers as the live 0x44
                            // reply. The last byte is passed to GetProtectStr as its third
                            // argument.
                            byte pa = bytes[i++];//保护状态1
                            byte pb = bytes[i++];//保护状态2
                            byte errState = bytes[i++];//故障状态
                            byte aa = bytes[i++];//报警状态1
                            byte ab = bytes[i++];//报警状态2
                            byte instr = bytes[i++];


                            SingleDateData.SingleMaxVoltage = SingleDateData.SingleBMSVoltages.Max();
                            SingleDateData.SingleMinVoltage = SingleDateData.SingleBMSVoltages.Min();
                            SingleDateData.SingleVoltageDiff = SingleDateData.SingleMaxVoltage - SingleDateData.SingleMinVoltage;

                            SingleDateData.ErrMsg = GetFaultStr(errState);
                            SingleDateData.ProtectMsg = GetProtectStr(pa, pb, instr);
                            SingleDateData.WarnningMsg = GetAlarmStr(aa, ab);

                            // The view is asked to build the record columns with this record's
                            // cell and temperature counts while isGenedSaveRecordsCloumn is false.
                            // This branch does not set that flag itself.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(SingleDateData.SingleBMSVoltages.Count(), SingleDateData.Temperatures.Count()), "GenBoardColumn");
                            }



                            // The row is added on the UI thread, followed by ScrollLast1 to move
                            // the record view to the new row.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(SingleDateData);
                                Messenger.Default.Send(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // A record that cannot be parsed ends the reading in the same way as
                            // the empty end reply.
                            RalvaTix.Model.TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tm.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends the reading, and here Analysed is not set.
                        RalvaTix.Model.TaskManager tm = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        tm.ContinuePolling(true);
                        break;
                    }
                    break;

                // The clock reply is year + 2000 followed by five fields that D2 pads to two
                // digits, so a byte of 7 becomes "07". At least six payload bytes are read.
                case 0xB1:  //BMS实时时间获取
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        string temp = string.Empty;

                        temp += (bytes[0] + 2000).ToString();
                        temp += "-";
                        temp += bytes[1].ToString("D2");
                        temp += "-";
                        temp += bytes[2].ToString("D2");
                        temp += " ";
                        temp += bytes[3].ToString("D2");
                        temp += ":";
                        temp += bytes[4].ToString("D2");
                        temp += ":";
                        temp += bytes[5].ToString("D2");
                        BMSInstance.BMSTime = temp;

                        // ShowSuccess is shown for about one second on a pool thread and then
                        // cleared, without waiting on this method.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });


                    }
                    break;
                // This is the first write acknowledgement of the "/15" settings sequence. Each
                // setting has a write reply and a matching read reply, and each sets ReadStatu to
                // its step.
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // A nonzero num is treated as a device-side error: the executing indicator
                        // is cleared and the error flag is shown for about two seconds on a pool
                        // thread.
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


                        // The progress text is set even when the error path above ran.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";//正在写入
                    }
                    break;
                // This is the read reply of step 1. The error check and progress text run before
                // the payload is decoded.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        // Layout: enable byte, three two-byte thresholds in thousandths, then a
                        // delay byte, 8 bytes in all. Any nonzero enable byte means enabled.
                        BMSInstance.FormCfg1[0].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        // Thresholds are scaled down by 1000 and rounded to two decimals before
                        // being passed as text: 0x0E, 0x10 is 3600, which becomes "3.6".
                        BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round(val1 / 1000.0, 2)).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[0].SetProtectValue((Math.Round(val2 / 1000.0, 2)).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round(val3 / 1000.0, 2)).ToString());

                        byte val5 = bytes[i++];
                        // The delay byte counts steps of 100: a byte of 20 becomes "2000".
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((val5 * 100).ToString());
                    }
                    break;
                // This is the write acknowledgement for step 2, answered by 0xD3.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";//正在写入
                    }
                    break;
                // This is the read reply for step 2. It uses the same 8-byte layout as 0xD1,
                // written into FormCfg1[1].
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        BMSInstance.FormCfg1[1].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round(val1 / 1000.0, 2)).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[1].SetProtectValue((Math.Round(val2 / 1000.0, 2)).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round(val3 / 1000.0, 2)).ToString());

                        byte val5 = bytes[i++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((val5 * 100).ToString());
                    }
                    break;
                // Step 4 uses 0xD4 for the write and 0xD5 for the read, even though its command
                // codes come before those of step 3.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";//正在写入
                    }
                    break;
                // The step 4 read uses the 0xD1 layout, written into FormCfg1[2].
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        BMSInstance.FormCfg1[2].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round(val1 / 1000.0, 2)).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[2].SetProtectValue((Math.Round(val2 / 1000.0, 2)).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round(val3 / 1000.0, 2)).ToString());

                        byte val5 = bytes[i++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((val5 * 100).ToString());

                    }
                    break;
                // This is the write acknowledgement for step 3, answered by 0xD7.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";//正在写入
                    }
                    break;
                // The step 3 read uses the 0xD1 layout, written into FormCfg1[3].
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        BMSInstance.FormCfg1[3].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round(val1 / 1000.0, 2)).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[3].SetProtectValue((Math.Round(val2 / 1000.0, 2)).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round(val3 / 1000.0, 2)).ToString());

                        byte val5 = bytes[i++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((val5 * 100).ToString());
                    }
                    break;
                // This is the write acknowledgement for step 5, answered by 0xD9.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";//正在写入
                    }
                    break;
                // This is the read reply for step 5, written into BmsCfgs[0].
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        // Layout: enable byte, two unsigned two-byte values, then one byte that
                        // counts steps of 100, 6 bytes in all.
                        BMSInstance.BmsCfgs[0].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        ushort hystersis = (ushort)((bytes[i++] << 8) + bytes[i++]);

                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(hystersis);

                        ushort velocity = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(velocity);

                        byte cycle = bytes[i++];

                        // The last byte is multiplied by 100: a byte of 5 gives 500.
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(cycle * 100);
                    }
                    break;
                // This is the write acknowledgement for step 6, answered by 0xDB.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";//正在写入
                    }
                    break;
                // This is the read reply for step 6, written into BmsCfgs[2] with the same 6-byte
                // layout as 0xD9.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        BMSInstance.BmsCfgs[2].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        // Here the two values are read as signed, and only their magnitude is
                        // stored: 0xFF, 0x38 is -200, which becomes 200.
                        short hystersis = (short)((bytes[i++] << 8) + bytes[i++]);

                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(hystersis));
                        short velocity = (short)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(velocity));

                        byte cycle = bytes[i++];

                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(cycle * 100);
                    }

                    break;
                // This is the write acknowledgement for step 9, answered by 0xDD.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";//正在写入
                    }

                    break;
                // The step 9 read fills two temperature settings from one enable byte and six
                // two-byte thresholds, 13 bytes in all.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        //充电过高温
                        BMSInstance.FormCfg2[0].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        // Temperature thresholds are scaled down by 10, rounded to two decimals
                        // and then reduced by 273: a raw 3330 gives 333.0 and then "60".
                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[0].SetWarnningValue(((Math.Round(val1 / 10.0, 2)) - 273).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[0].SetProtectValue(((Math.Round(val2 / 10.0, 2)) - 273).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue(((Math.Round(val3 / 10.0, 2)) - 273).ToString());

                        //充电高温
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;//是否使能

                        // The next three values go to FormCfg2[2], which shares the enable byte
                        // read for FormCfg2[0].
                        ushort val4 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(val4 / 10.0, 2) - 273).ToString());

                        ushort val5 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(val5 / 10.0, 2) - 273).ToString());

                        ushort val6 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(val6 / 10.0, 2) - 273).ToString());
                    }
                    break;
                // This is the write acknowledgement for step 10, answered by 0xDF.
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
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";//正在写入
                    }
                    break;
                // The step 10 read uses the 13-byte layout of 0xDD, filling FormCfg2[1] and
                // FormCfg2[3].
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        //放电过高温
                        BMSInstance.FormCfg2[1].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        // Same conversion as step 9: the raw value is divided by 10, rounded to
                        // two decimals, and 273 is subtracted.
                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(val1 / 10.0, 2) - 273).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(val2 / 10.0, 2) - 273).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(val3 / 10.0, 2) - 273).ToString());

                        //放电高温
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;//是否使能

                        // FormCfg2[3] takes no enable byte of its own. It copies the enable state
                        // of FormCfg2[1].
                        ushort val4 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(val4 / 10.0, 2) - 273).ToString());

                        ushort val5 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(val5 / 10.0, 2) - 273).ToString());

                        ushort val6 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(val6 / 10.0, 2) - 273).ToString());
                    }
                    break;
                #region 容量校准
                // This is the write acknowledgement for step 7, answered by 0xE3.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";//正在写入
                    }

                    break;
                // The step 7 read fills two further BmsCfgs[2] settings from a signed two-byte
                // value and one byte, 3 bytes in all.
                case 0xE3:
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        //短路保护延时
                        short hystersis = (short)((bytes[i++] << 8) + bytes[i++]);
                        // Only the magnitude of the signed value is stored, as in the 0xDB branch.
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(hystersis));

                        //短路保护锁定次数
                        byte cycle = bytes[i++];
                        // The count byte is multiplied by 25: a byte of 4 gives 100.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(cycle * 25);
                    }

                    break;
                // This is the write acknowledgement for step 11, answered by 0xE5.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";//正在写入
                    }
                    break;
                // The step 11 read uses a single payload byte.
                case 0xE5:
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        //短路保护时间
                        byte dValue = bytes[i];
                        // The one byte is multiplied by 25 and stored in BmsCfgs[2].Configs[5].
                        // The byte index is not advanced because nothing else is read.
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(dValue * 25);
                    }
                    break;
                // Step 13 uses 0xA8 for the write and 0xA0 for the read.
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


                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";//正在写入
                    }
                    break;
                // The step 13 read is two unsigned two-byte values, 4 bytes in all.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        ushort val = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        // The first value is stored in thousandths as a double, so 3600 becomes
                        // 3.6; the second is stored raw.
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(val / 1000.0);

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(val2);
                    }
                    break;
                // This is the write acknowledgement for step 12, answered by 0xB6.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";//正在写入
                    }
                    break;
                // The step 12 read uses the same 4-byte layout as 0xA0, written into
                // BmsCfgs[3].Configs[0] and [1].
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        ushort val = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(val / 1000.0);

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(val2);

                    }
                    break;
                // This is the write acknowledgement for step 8, answered by 0xAF.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";//正在写入
                    }
                    break;
                // The step 8 read is two unsigned two-byte values and one byte, 5 bytes in all,
                // written into BmsCfgs[1].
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        ushort val = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        // The first value is divided by 1000; the second value and the last byte
                        // are stored unscaled.
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue(val / 1000.0);

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(val2);

                        byte val3 = bytes[i++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(val3);
                    }
                    break;
                #endregion
                // This is the write acknowledgement for step 14, answered by 0xE1.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";//正在写入
                    }
                    break;
                // The step 14 read is an enable byte and three temperature thresholds, 7 bytes in
                // all, converted as in step 9.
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

                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";//正在读取
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        BMSInstance.FormCfg2[4].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(val1 / 10.0, 2) - 273).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(val2 / 10.0, 2) - 273).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(val3 / 10.0, 2) - 273).ToString());

                    }
                    break;
                // 0xE6 and 0xE7 have no "/15" step. They clear the executing indicator at once
                // rather than inside the error task, and they clear the progress text, ending the
                // sequence display.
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
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }


                        // The progress text is cleared whether or not the error flag was raised.
                        BMSInstance.ReadStatu = string.Empty;//无
                    }
                    break;
                // The read partner of 0xE6 clears the progress text and the executing indicator
                // before decoding its 13-byte payload.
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


                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        //充电过高温
                        BMSInstance.FormCfg2[6].IsEnable = bytes[i++] == 0 ? false : true;//是否使能

                        // Same layout and conversion as 0xDD, written into FormCfg2[6] first.
                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(val1 / 10.0, 2) - 273).ToString());

                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(val2 / 10.0, 2) - 273).ToString());

                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(val3 / 10.0, 2) - 273).ToString());

                        //放电过高温
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;//是否使能

                        // FormCfg2[5] copies the enable state of FormCfg2[6] and takes the next
                        // three thresholds.
                        ushort val4 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(val4 / 10.0, 2) - 273).ToString());

                        ushort val5 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(val5 / 10.0, 2) - 273).ToString());

                        ushort val6 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(val6 / 10.0, 2) - 273).ToString());

                    }
                    break;

                // This reply carries three unsigned two-byte values, 6 bytes in all. It does not
                // check num and always shows success for about one second.
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置


                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        // Each value is multiplied by 10 and assigned to the SetValue property;
                        // this is a property here, not the SetValue method used by the BmsCfgs
                        // branches.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = val1 * 10;//放电温升
                        ushort val2 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = val2 * 10;//电池温升
                        ushort val3 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = val3 * 10;//环境上升


                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // Layout: two-byte value, byte, byte, two-byte value, byte, 7 bytes in all, each
                // stored unscaled in SystemCfgs[9].
                case 0x62:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置


                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.SystemCfgs[9].Configs[0].SetValue = val1;//SOC降低先报警后进dsg
                        Int32 val2 = bytes[i++];
                        BMSInstance.SystemCfgs[9].Configs[1].SetValue = val2;//降低累积系数
                        Int32 val3 = bytes[i++];
                        BMSInstance.SystemCfgs[9].Configs[2].SetValue = val3;//降低得分值
                        ushort val4 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.SystemCfgs[9].Configs[3].SetValue = val4;//安时满SOH值增加修正SOH;
                        // The last byte is widened to double before it is stored; the value is
                        // unchanged.
                        Double val5 = bytes[i++];
                        BMSInstance.SystemCfgs[9].Configs[4].SetValue = val5;//增加修正SOH;

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // Only the first payload byte is read.
                case 0x64:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置


                        // Only a byte of exactly 1 gives true; 0 and every other value give false.
                        BMSInstance.SystemCfgs[8].Configs[0].BValue = bytes[i] == 1;//normalcurrent


                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                #region 测试协议

                // A single unsigned two-byte value is stored raw, followed by the one-second
                // success flag.
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置
                        ushort val1 = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = val1;//无流容差( 扩大10倍显示);

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                // Only a reply of exactly 3 bytes is decoded; any other length sets all three
                // protocol selections to -1.
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置

                        if (bytes.Length == 3)
                        {

                            // The first two bytes are protocol codes, not list positions. They are
                            // mapped to positions by the loops below, while the third byte is
                            // stored directly as Mode.
                            byte canprotocolcode = bytes[i++];
                            byte rs485protocolcode = bytes[i++];
                            BMSInstance.ProtocolSetting.Mode = bytes[i++];

                            // Scans the whole CAN code table. If several entries share the code,
                            // the last one wins; with no match, CanProtocol keeps its previous
                            // value.
                            for (int j = 0; j < CANProtocolCodes.Count(); j++)
                            {
                                if (CANProtocolCodes[j].Code == canprotocolcode)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = j;
                                }
                            }
                            // The RS485 code is mapped the same way. Each of the two codes is
                            // looked up only in its own table.
                            for (int j = 0; j < RS485ProtocolCodes.Count(); j++)
                            {
                                if (RS485ProtocolCodes[j].Code == rs485protocolcode)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = j;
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
                // Layout: CAN count, that many protocol serial bytes, RS485 count, that many
                // serial bytes. Example: [2, a, b, 1, c] gives two CAN items and one RS485 item
                // from 5 bytes.
                case 0x60:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置
                        byte canPCount = bytes[i++];
                        BMSInstance.CANProtocolNumber = canPCount;
                        for (int j = 0; j < canPCount; j++)
                        {
                            // Items are appended to the existing lists, and this branch does not
                            // clear them first. The name lookup in 0x61 depends on these serials
                            // being present.
                            BMSInstance.CANProtocolList.Add(new ProtocolItem(bytes[i++]));
                        }

                        byte rsP485Count = bytes[i++];
                        BMSInstance.RS485ProtocolNumber = rsP485Count;
                        for (int j = 0; j < rsP485Count; j++)
                        {
                            BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytes[i++]));
                        }

                    }
                    break;
                // Fills in protocol names. PACKCOMMAND[1] picks the list (0x00 for CAN, 0x01 for
                // RS485), PACKCOMMAND[2] must equal the count in the first payload byte, and the
                // requested serials are the PACKCOMMAND bytes from index 3 on.
                case 0x61:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;//返回字节索引位置
                        string key = string.Empty;
                        int serinalCount = bytes[i++];
                        // These serials are the ones from the request, matched by position j, so
                        // their order decides which list entry gets each name.
                        var serial_bytes = _rpack.PACKCOMMAND.Skip(3).ToArray();
                        if (_rpack.PACKCOMMAND[1] == 0x00 && serinalCount == _rpack.PACKCOMMAND[2])
                        {
                            for (int j = 0; j < serinalCount; j++)
                            {
                                // First requires the serial to be in the list already, as filled
                                // by the 0x60 reply.
                                var item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serial_bytes[j]);

                                int index = BMSInstance.CANProtocolList.IndexOf(item);

                                // Searches forward from the current position for a byte equal to
                                // the serial. The name is the bytes after it up to the next zero
                                // byte, or up to the end of the payload. Example: [2, 5, 'A', 'B',
                                // 0, 7, 'C'] with serials 5 and 7 gives "AB" and then "C".
                                int start = Array.IndexOf(bytes, serial_bytes[j], i);
                                if (start == -1)
                                {
                                    // A serial that is not found gets a null name, and the search
                                    // position stays where it was for the next serial.
                                    BMSInstance.CANProtocolList[index].ProtocolName = null;
                                    continue;
                                }
                                i = start;
                                int end = Array.IndexOf(bytes, (byte)0, i + 1);
                                if (end == -1)
                                {
                                    end = bytes.Length;
                                }
                                // The next search starts at the terminating zero byte, so names
                                // are read strictly in payload order.
                                i = end;
                                byte[] txts = bytes.Skip(start + 1).Take(end - start - 1).ToArray();

                                // Names are decoded as GB2312 text.
                                key = System.Text.Encoding.GetEncoding("GB2312").GetString(txts);

                                BMSInstance.CANProtocolList[index].ProtocolName = key;
                            }
                        }

                        // The RS485 branch repeats the CAN steps against RS485ProtocolList, with
                        // the same search order and null-name handling.
                        if (_rpack.PACKCOMMAND[1] == 0x01 && serinalCount == _rpack.PACKCOMMAND[2])
                        {

                            for (int j = 0; j < serinalCount; j++)
                            {
                                var item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serial_bytes[j]);

                                int index = BMSInstance.RS485ProtocolList.IndexOf(item);

                                int start = Array.IndexOf(bytes, serial_bytes[j], i);
                                if (start == -1)
                                {
                                    BMSInstance.RS485ProtocolList[index].ProtocolName = null;
                                    continue;
                                }
                                i = start;
                                int end = Array.IndexOf(bytes, (byte)0, i + 1);
                                if (end == -1)
                                {
                                    end = bytes.Length;
                                }
                                i = end;
                                byte[] txts = bytes.Skip(start + 1).Take(end - start - 1).ToArray();

                                key = System.Text.Encoding.GetEncoding("GB2312").GetString(txts);

                                BMSInstance.RS485ProtocolList[index].ProtocolName = key;
                            }
                        }
                    }
                    break;
                #endregion
                // Write replies without their own case end up here. A nonzero num raises the error
                // flag for about two seconds and does not set Analysed.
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
                        }
                        else
                        {
                            // A zero num counts as an accepted reply and shows the one-second
                            // success flag.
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
