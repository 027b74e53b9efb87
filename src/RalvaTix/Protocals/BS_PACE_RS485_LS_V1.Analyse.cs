/*
 * Decodes replies from a battery management unit on an RS485 link and writes each one into the
 * shared BMSInstance state. AnalyseData switches on the reply's command code, and each case has
 * its own byte layout: live cell and temperature readings, alarm and status bits, stored board
 * records, the clock, version strings, and the paged configuration blocks. Most branches that
 * accept a reply reset TaskManager.communication to 0 and set Analysed to true; rejected replies
 * instead set IsRun to Fail and increment errIndex. Collection edits go to the UI thread through
 * DispatcherHelper, while the ShowSuccess and ShowErr banners are raised and lowered on background
 * tasks. Multi-byte fields are read big-endian as (high << 8) + low with a running cmdCounter, so
 * the order of reads in each case must match the payload layout exactly.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V1 : RS485Protocal
    {
        /// <summary>
        /// Handles one decoded reply. _rpack.cmd picks the branch, _rpack.Bytes is the payload, and
        /// adr, InfoLen and PACKCOMMAND go to the pack parsers. A nonzero _rpack.num raises the
        /// error banner in the configuration and default branches. A null payload makes almost
        /// every branch do nothing; the 软件版本号 branch is the exception and treats null as the end of
        /// record reading.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            // The cases are independent; none falls through. A case that gives up early uses
            // break, which leaves the whole switch and skips the acknowledgement lines of that
            // case.
            switch (_rpack.cmd)
            {
                case (int)MainCommand.协议版本号:
                    #region 协议版本号
                    // An empty or null payload is ignored and leaves communication and Analysed
                    // untouched. Only the first byte is used, and it is passed to InitPACKS to set
                    // up the pack list.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length > 0)
                    {
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
                    }
                    break;
                #endregion
                // Live data for the selected pack: pack totals, per-cell voltages and
                // temperatures, all checked for consistency before anything is stored.
                case (int)MainCommand.读取电池数据:
                    #region 读取电池数据
                    if(_rpack.Bytes != null)
                    {
                        // The parser gets the payload, whether the first PACKCOMMAND byte equals
                        // 0xFF, the address and InfoLen. Only packs[0] is read below, so this
                        // branch stores a single pack per reply.
                        var analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                        if(analog != null && analog.packs[0] != null)
                        {
                            // The cell voltages are summed in the same raw units as
                            // PackAllVoltage, so the two can be compared directly without scaling.
                            var singlevoltagestotal = 0d;
                            // CurrentAdr follows the reply's address, but the MonitoringData slot
                            // written below is picked by SelectPack, not by adr.
                            BMSInstance.CurrentAdr = _rpack.adr;
                            foreach(var v in analog.packs[0].SingleBatteryVoltages)
                            {
                                singlevoltagestotal = singlevoltagestotal + v;
                            }

                            // Rejects the frame when the cell sum is more than 20% away from the
                            // reported pack total. Example: with PackAllVoltage 52000 the sum must
                            // lie between 41600 and 62400, so sixteen cells of 3250 (sum 52000)
                            // pass. With a pack total of 0, a cell sum of 0 passes both tests.
                            if(singlevoltagestotal < analog.packs[0].PackAllVoltage * 0.8
                            || singlevoltagestotal > analog.packs[0].PackAllVoltage * 1.2)
                            {
                                // The log line is written only when logging is switched on in
                                // SysConfig; the failure handling below runs either way.
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");

                                // The failure marks IsRun as Fail and bumps errIndex. The break
                                // then leaves the switch without setting Analysed, so nothing from
                                // this frame reaches MonitoringData.
                                BMSInstance.IsRun = RunStatusEnum.Fail;

                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                break;
                            }

                            // SelectPack is 1-based, so pack 1 lives in MonitoringData[0]. Scaling
                            // example: PackAllVoltage 52300 becomes 52.3, and PackCurrent -1500
                            // becomes -15.0 through the division by 100 on the next line.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[0].PackAllVoltage / 1000d;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[0].PackCurrent / 100d;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
                            // Cycles and both capacities are copied unscaled.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;

                            // Cell data is rebuilt only when the reply carries cells. With
                            // BatteryNum 0, the old cell list and the max/min summary keep their
                            // previous values.
                            if(analog.packs[0].BatteryNum > 0)
                            {
                                // CheckBeginInvokeOnUI runs the body at once on the UI thread and
                                // queues it otherwise. So the max/min lines after this block may
                                // run before the list is rebuilt; they read from analog, not from
                                // the list, and are unaffected.
                                DispatcherHelper.CheckBeginInvokeOnUI(()=>{
                                    // Rebuilding the list would lose the alarm and balancing flags
                                    // set by the alarm reply, so the old values are copied out and
                                    // put back by index. A cell with no old entry starts with
                                    // the default flags.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)  //仅更新电压
                                    {
                                        // tmpls and tmpstatuls are parallel lists: entry i holds
                                        // cell i's alarm and balance flag as they were before the
                                        // Clear below.
                                        var tmpls = new List<PACKData.AlarmEnum>();
                                        var tmpstatuls = new List<bool>();
                                        foreach (var v in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            tmpls.Add(v.Alarm);
                                            tmpstatuls.Add(v.IsBalanced);
                                        }

                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        // Cells are numbered from 1. With 14 saved entries and
                                        // BatteryNum 16, indexes 0 to 13 reuse saved flags and 14
                                        // to 15 take the short constructor. With 16 saved and 14
                                        // new, the last two saved flags are dropped. The loop
                                        // needs SingleBatteryVoltages to hold at least BatteryNum
                                        // values.
                                        for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                        {
                                            var singleVoltage = i < tmpls.Count ? new Model.Monitoring.SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i], tmpls[i], tmpstatuls[i])
                                                : new Model.Monitoring.SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i]);
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(singleVoltage);
                                        }
                                    }
                                    else
                                    {
                                        // First fill, when the list is empty: every cell gets the
                                        // two-argument constructor and so its default flags.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                        {
                                            var singleVoltage = new Model.Monitoring.SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i]);
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(singleVoltage);
                                        }
                                    }
                                });

                                // Max and Min scan the whole parsed voltage array. Example {3300,
                                // 3350, 3350}: max 3350, min 3300, difference 50.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Min();
                                // Array.IndexOf returns the first match, so ties go to the lowest
                                // cell, and the +1 makes it 1-based. In the example above the two
                                // 3350 cells tie and MaxSingleIndex becomes 2. MinSingleIndex
                                // becomes 1.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }

                            // Temperatures are handled like cells: saved alarm flags are restored
                            // by index, and nothing changes when TemperatureNum is 0.
                            if(analog.packs[0].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(()=>{
                                    // The last two sensors are named apart from the rest. With
                                    // TemperatureNum 6, indexes 0 to 3 become the
                                    // TemperatureHeader text plus 1 to 4, index 4 uses
                                    // MOSTemperatureHeader and index 5 uses ENVTemperatureHeader.
                                    // With TemperatureNum 1 only the ENV entry exists.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)  //仅更新温度
                                    {
                                        // Only alarm flags are kept for temperatures;
                                        // TemperatureInfo has no balance flag here.
                                        var templs = new List<PACKData.AlarmEnum>();
                                        foreach (var v in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            templs.Add(v.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                        {
                                            if(i < analog.packs[0].TemperatureNum - 2)
                                            {
                                                // Conversion example: raw 2981 gives (2981 - 2730) *
                                                // 0.1 = 25.1, rounded to one decimal. A saved alarm
                                                // is reused when index i existed before; otherwise
                                                // the 正常 value is used.
                                                var currtemp = new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(),
                                                Math.Round((double)(analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < templs.Count() ? templs[i] : PACKData.AlarmEnum.正常);
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(currtemp);
                                            }
                                            else if(i == analog.packs[0].TemperatureNum - 2)
                                            {
                                                var currtemp = new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),
                                                Math.Round((double)(analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < templs.Count() ? templs[i] : PACKData.AlarmEnum.正常);
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(currtemp);
                                            }
                                            else if(i == analog.packs[0].TemperatureNum - 1)
                                            {
                                                var currtemp = new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),
                                                Math.Round((double)(analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < templs.Count() ? templs[i] : PACKData.AlarmEnum.正常);
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(currtemp);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same names and conversion as the branch above, without a
                                        // saved alarm argument.
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                        {
                                            if(i < analog.packs[0].TemperatureNum - 2)
                                            {
                                                var currtemp = new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(),
                                                Math.Round((double)(analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)
                                                );
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(currtemp);
                                            }
                                            else if(i == analog.packs[0].TemperatureNum - 2)
                                            {
                                                var currtemp = new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),
                                                Math.Round((double)(analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)
                                                );
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(currtemp);
                                            }
                                            else if(i == analog.packs[0].TemperatureNum - 1)
                                            {
                                                var currtemp = new Model.Monitoring.TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),
                                                Math.Round((double)(analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)
                                                );
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(currtemp);
                                            }
                                        }
                                    }
                                });
                            }
                            // CurrentMonitoringData points at the selected pack's slot, so later
                            // edits to that slot are seen through both properties.
                            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                            // Acknowledgement is reached only after the voltage check passed and
                            // the pack's slot was updated.
                            var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                            taskManager.communication = 0;
                            taskManager.Analysed = true;
                        }
                        else
                        {
                            // Reached when the parser produced no packs[0]; the log text reports a
                            // length error. The failure handling matches the voltage-check failure
                            // above.
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");

                            BMSInstance.IsRun = RunStatusEnum.Fail;

                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            break;
                        }
                    }
                    break;
                #endregion
                case (int)MainCommand.读取报警和工作状态:
                    #region 读取报警和工作状态
                    // The try covers both parsing and every state update. Any exception, such as
                    // an index past the end of a shorter alarm array, ends in the catch with IsRun
                    // set to Fail and errIndex incremented.
                    if(_rpack.Bytes != null)
                    {
						try
						{
							// Built with the same payload, 0xFF test, address and InfoLen as the
							// live-data parser; only packs[0] is used.
							var alarms = new PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
							if (alarms != null && alarms.packs[0] != null)
							{
								// VAlarm takes the pack's total-voltage alarm value directly,
								// without any scaling.
								BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;

								// The two equalisation status bytes are expanded into one flag per
								// cell, read below by cell index.
								var balanced = BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
								// Alarm and balance flags are applied only when the current cell
								// list has exactly as many entries as there are alarms. After a
								// cell-count change, the flags wait until the live-data rebuild
								// has produced a matching list.
								if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
								{
									for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balanced[i];
									}
								}
								// Temperature alarms follow the same rule: a length mismatch with
								// the current Temperatures list skips them all.
								if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
								{
									for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
									}
								}

								// FullyCharge is bit 0x80 of ProtectStates2. In
								// InstructionsStates, 0x01 is Limit, 0x02 the charge MOS, 0x04 the
								// discharge MOS, 0x20 ACin and 0x80 Heater.
								BMSInstance.PackStates.FullyCharge = (alarms.packs[0].ProtectStates2 & 0x80)==0x80;
								BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 0x02) == 0x02);
								BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 0x04) == 0x04);
								BMSInstance.PackStates.Heater = (alarms.packs[0].InstructionsStates & 0x80) == 0x80;
								BMSInstance.PackStates.ACin = (alarms.packs[0].InstructionsStates & 0x20) == 0x20;
								BMSInstance.PackStates.Limit = (alarms.packs[0].InstructionsStates & 0x01) == 0x01;
								// Charge and discharge state come from the sign of the current
								// stored by the live-data reply, not from this frame. A current of
								// exactly 0 clears both.
								BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
								BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
								// The LED and limit bits are inverted, while the beep bit is not.
								// Example: ControlStates 0x21 gives LED alarm off, limit on and
								// beep on.
								BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[0].ControlStates & 0x20)==0x20));
								BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[0].ControlStates & 0x10) == 0x10));
								BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0x01) == 0x01);
								
								// GetFaultStr, GetProtectStr and GetAlarmStr turn the status bytes
								// into text. The result is stored in the selected pack's slot
								// (SelectPack - 1) and then copied into the Current properties the
								// display reads.
								BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates);
								BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates);
								BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);
								BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
								BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
								BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

								// A history row is recorded only when parallel monitoring is
								// enabled; the acknowledgement below happens either way.
								if (BMSInstance.ParallerMonitoringEnable)
								{
									// pack keeps its value between replies and holds the last pack
									// that got a history row. The test passes when polling is off,
									// when the selected pack differs from pack, or when there is
									// only one pack. Example: polling three packs with pack 2:
									// SelectPack 2 is skipped, and SelectPack 3 is recorded and
									// sets pack to 3.
									if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling)
									 || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
									{
										#region 插入历史数据
										// The row is added only when the reply's first PACKCOMMAND
										// byte names the selected pack, so replies from other
										// addresses never enter the history.
										if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
										{
											pack = BMSInstance.SelectPack;
											var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
											// The GenColumn message goes out once per TaskManager,
											// guarded by GenedColumn, before the first row is
											// added.
											if (taskManager.GenedColumn == false)
											{
												Messenger.Default.Send<object>(new object(), "GenColumn");
												taskManager.GenedColumn = true;
											}
											// The row is a snapshot of values already stored in
											// the selected pack's slot by earlier replies,
											// together with the fault, protection and warning text
											// set just above.
											var singlepackdata = new SinglePackData();
											singlepackdata.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
											// Index is 1-based and is counted before the UI add
											// below runs, so it follows the count of
											// SinglePackDatas at the moment the reply is handled.
											singlepackdata.Index = BMSInstance.SinglePackDatas.Count() + 1;
											singlepackdata.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
											singlepackdata.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
											// The timestamp uses DateTime.Now with the current
											// culture's default format.
											singlepackdata.DataTime = System.DateTime.Now.ToString();
											singlepackdata.PackNo = BMSInstance.SelectPack;
											singlepackdata.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
											singlepackdata.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
											singlepackdata.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
											singlepackdata.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
											singlepackdata.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
											singlepackdata.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
											singlepackdata.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
											// Cell voltages and temperatures are copied from the
											// list as it stands now; a live-data rebuild still
											// queued on the UI thread is not reflected.
											foreach (var i in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
											{
												singlepackdata.SingleBMSVoltages.Add(i.Voltage);
											}
											foreach (var i in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
											{
												singlepackdata.Temperatures.Add(i.Temperature);
											}
											if (BMSInstance.Write2DBEnable)
											{
												// The table is created once per TaskManager run,
												// named after a yyyyMMddHHmmss timestamp. Its column
												// counts come from the first row's cell and
												// temperature counts, and later rows go into that
												// same table.
												if (!taskManager.CreatedTable)
												{
													taskManager.tableName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
													taskManager.CreateTable(singlepackdata.SingleBMSVoltages.Count(), singlepackdata.Temperatures.Count());
													taskManager.CreatedTable = true;
												}
												taskManager.InsertData(singlepackdata);
											}
											// Adding to SinglePackDatas and sending ScrollLast
											// happen together on the UI thread, so the scroll sees
											// the new row.
											DispatcherHelper.CheckBeginInvokeOnUI(() =>
											{
												BMSInstance.SinglePackDatas.Add(singlepackdata);
												Messenger.Default.Send<object>(new object(), "ScrollLast");
											});
										}
										#endregion
									}
								}
								{
									// Acknowledged whenever the alarm frame parsed, whether or not
									// a history row was written.
									var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
									taskManager.communication = 0;
									taskManager.Analysed = true;
								}
							}
							else
							{
								// Parse produced no packs[0]: logged when enabled, marked as a
								// failure, and left without acknowledgement.
								if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
									LogHelper.WriteLog("解析44命令失败,丢弃");

								BMSInstance.IsRun = RunStatusEnum.Fail;

								SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
								break;
							}
						}
						catch(Exception ex)
						{
							// The exception text is added to the log line only when logging is on.
							// No break is needed because the case ends right after.
							if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
								LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());

							BMSInstance.IsRun = RunStatusEnum.Fail;

							SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
						}
                    }
                    break;
                #endregion
                case (int)MainCommand.机器升级:
                    #region 机器升级
                    // The first 20 payload bytes are read as ASCII, and NUL and space characters
                    // are removed. Example: bytes for "V1.2" followed by 16 NULs give "V1.2". A
                    // payload shorter than 20 bytes throws in GetString.
                    if(_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
						BMSInstance.SoftWareVersion = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", "");
					}
                    break;
                #endregion
                case (int)MainCommand.读取电池记录:
                    #region 读取电池记录
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
						// Balancecount is half of InfoLen. Characters 0 to 19 form the BMS text
						// and the rest form the pack text. Example: InfoLen 80 gives 40
						// characters: 20 for BMSInfo and 20 for PACKInfo.
						var Balancecount = _rpack.InfoLen / 2;
                        bool notenough = false;
                        var packLen= Balancecount-20;
                        var bms = string.Empty;
                        var pack = string.Empty;
                        // Each step decodes the whole payload as ASCII and takes character i, so
                        // the decoded text must be at least Balancecount characters long.
                        for (int i = 0; i < Balancecount; i++)
                        {
                            if (i <=19)
                            {
                                var s = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                bms += s;
                            }
                            else
                            {
                                notenough = true;
                                if (i-20 < packLen) {
                                    var s = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    pack += s;
                                }
                            }

                        }
                        bms = bms.Replace("\0", "").Replace(" ", "");
                        // notenough becomes true only when Balancecount exceeds 20. With 20 or
                        // fewer characters PACKInfo keeps its previous value, while BMSInfo is
                        // always replaced.
                        if (notenough)
                        {
                            pack = pack.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = pack;
                        }
                        BMSInstance.BMSInfo = bms;
                    }
                    break;
                #endregion
                case (int)MainCommand.软件版本号:
                    #region 软件版本号
                    // Board record reading: an empty payload ends the run. The reading flag is
                    // cleared and ContinuePolling(true) resumes normal polling.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 0)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
                        TaskManager tp = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        tp.ContinuePolling(true);
                    }
                    else if (_rpack.Bytes != null)
                    {
                        // A non-empty payload is one stored record. It is acknowledged before
                        // parsing, so a malformed record still counts as answered, and the catch
                        // below ends the run.
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
                        try
                        {
                            var chk = _rpack.Bytes;
                            var singlepackdata = new SinglePackData();
                            singlepackdata.PackNo = BMSInstance.SelectPack;
                            // cmdCounter walks the payload. Layout: six time bytes; a cell count N
                            // and N 16-bit voltages; a temperature count M and M 16-bit
                            // temperatures; then current, total voltage, remaining and full
                            // capacity as 16-bit values; then six status bytes.
                            int cmdCounter = 0;

                            string time = string.Empty;
                            // The year byte is offset by 2000. The other fields are not
                            // zero-padded, so minute 3 prints as "3", unlike the padded clock
                            // branch below.
                            time += (chk[cmdCounter++] + 2000).ToString();
                            time += "-";
                            time += (chk[cmdCounter++]).ToString();
                            time += "-";
                            time += (chk[cmdCounter++]).ToString();
                            time += " ";
                            time += (chk[cmdCounter++]).ToString();
                            time += ":";
                            time += (chk[cmdCounter++]).ToString();
                            time += ":";
                            time += (chk[cmdCounter++]).ToString();
                            singlepackdata.DataTime = time;
                            // Board rows are numbered from 1, counted before the UI add.
                            singlepackdata.Index = BMSInstance.BoardData.Count() + 1;

                            // The cell count is one byte, so a record holds at most 255 cells.
                            var singlebmsvoltagescount = chk[cmdCounter++];
                            for (int i = 0; i < singlebmsvoltagescount; i++)
                            {
                                // Big-endian pair: 0x0C 0xE4 gives 3300. The left operand's
                                // increment runs first, so the high byte comes first.
                                var cbv = (chk[cmdCounter++] << 8) + chk[cmdCounter++];
                                singlepackdata.SingleBMSVoltages.Add(cbv);
                            }


                            var tempscount = chk[cmdCounter++];
                            for (int i = 0; i < tempscount; i++)
                            {
                                // Same offset as the live temperatures: raw 2981 gives (2981 -
                                // 2730) / 10 = 25.1.
                                var t = ((chk[cmdCounter++] << 8) + chk[cmdCounter++] - 2730) / 10d;
                                singlepackdata.Temperatures.Add(t);
                            }

                            // The short cast makes current signed: 0xFF 0x38 is 65336, which
                            // becomes -200 and then -2.00. Total voltage is unsigned, so 0xCC 0x4C
                            // gives 52300 and then 52.3.
                            singlepackdata.Current = (short)((chk[cmdCounter++] << 8) + chk[cmdCounter++]) / 100d;
                            singlepackdata.TotalVoltage = ((chk[cmdCounter++] << 8) + chk[cmdCounter++]) / 1000d;
                            // Both capacities are stored as ten times the raw 16-bit value.
                            singlepackdata.RemainingCapacity = ((chk[cmdCounter++] << 8) + chk[cmdCounter++]) * 10;
                            singlepackdata.FullCapacity = ((chk[cmdCounter++] << 8) + chk[cmdCounter++]) * 10;
                            // The remaining-to-full ratio is turned into a percentage, rounded to
                            // a whole number, clamped to 0 to 100 and stored as SOC.
                            var soh = Math.Round(singlepackdata.RemainingCapacity / singlepackdata.FullCapacity * 100, 0);
                            if (soh > 100)
                                soh = 100;
                            if (soh < 0)
                                soh = 0;
                            singlepackdata.SOC = soh;
                            
                            // The six status bytes come in this order: two protection bytes, the
                            // fault byte, two warning bytes, then the instruction byte. They feed
                            // the same text formatters as the alarm reply.
                            var PackState1 = chk[cmdCounter++];
                            var PackState2 = chk[cmdCounter++];
                            var PackStateErr = chk[cmdCounter++];
                            var PackStateWarnning1 = chk[cmdCounter++];
                            var PackStateWarnning2 = chk[cmdCounter++];
                            var PackInstructional = chk[cmdCounter++];

                            // Max and Min need at least one cell. A record with zero cells throws
                            // here, and the catch ends record reading.
                            singlepackdata.SingleMaxVoltage = singlepackdata.SingleBMSVoltages.Max();
                            singlepackdata.SingleMinVoltage = singlepackdata.SingleBMSVoltages.Min();
                            singlepackdata.SingleVoltageDiff = singlepackdata.SingleMaxVoltage - singlepackdata.SingleMinVoltage;
                            singlepackdata.ErrMsg = GetFaultStr(PackStateErr);
                            singlepackdata.ProtectMsg = GetProtectStr(PackState1, PackState2, PackInstructional);
                            singlepackdata.WarnningMsg = GetAlarmStr(PackStateWarnning1, PackStateWarnning2);
  
                            // GenBoardColumn carries this record's cell and temperature counts so
                            // the board columns can be built. It is sent whenever
                            // isGenedSaveRecordsCloumn is false; this branch never sets that flag.
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(singlepackdata.SingleBMSVoltages.Count(), singlepackdata.Temperatures.Count()), "GenBoardColumn");
                            }
                            // The add and the ScrollLast1 message run together on the UI thread,
                            // so the scroll always targets the newly added row.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(singlepackdata);
                                Messenger.Default.Send<object>(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // Any parse failure, such as reading past the end of a truncated
                            // record, ends the run the same way an empty payload does.
                            TaskManager tp = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            tp.ContinuePolling(true);
                        }
                    }
                    else
                    {
                        // A null payload also ends board record reading and resumes polling.
                        TaskManager tp = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        tp.ContinuePolling(true);
                    }
                    break;
                #endregion
                case (int)MainCommand.BMS时钟:
                    #region BMS时钟
                    // Clock layout: six bytes for year offset by 2000, month, day, hour, minute
                    // and second. Each field after the year is padded to two digits, so 9 and 5
                    // print as "09" and "05".
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
                        var sb = _rpack.Bytes;

                        string tmp = string.Empty;
                        tmp += (sb[0] + 2000).ToString();
                        tmp += "-";
                        tmp += (sb[1]).ToString("D2");
                        tmp += "-";
                        tmp += (sb[2]).ToString("D2");
                        tmp += " ";
                        tmp += (sb[3]).ToString("D2");
                        tmp += ":";
                        tmp += (sb[4]).ToString("D2");
                        tmp += ":";
                        tmp += (sb[5]).ToString("D2");

                        BMSInstance.BMSTime = tmp;

                        // The success banner stays up for about one second on a pool thread while
                        // the handler returns at once.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                #endregion
                // Write-acknowledgement branches parse no payload. They acknowledge, show the
                // error banner for about two seconds when num is nonzero, and advance the Writing
                // progress text. On success ShowExecuting is left as it was.
                case (int)MainCommand.写配置信息1:
                    #region 写配置信息1
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
                        // A nonzero num clears ShowExecuting and shows the error for two seconds,
                        // but the progress text below still advances.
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
                #endregion
                // Read step 1: an enable byte (any nonzero value enables), three 16-bit thresholds
                // in thousandths, and a one-byte delay, all stored in FormCfg1[0].
                case (int)MainCommand.读配置信息1:
                    #region 读配置信息1
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                        // The progress text advances before parsing, so a short payload that
                        // throws below has already moved it.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg1[0].IsEnable = true;
                        else
                            BMSInstance.FormCfg1[0].IsEnable = false;

                        // Thresholds are divided by 1000 and rounded to two decimals before
                        // becoming strings in the current culture. Example: 0x0E 0x10 gives 3600,
                        // which becomes "3.6".
                        var cellOverVoltagePre = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(cellOverVoltagePre / 1000d,2).ToString());

                        var cellOverVoltage = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(cellOverVoltage / 1000d, 2).ToString());

                        var cellOverVoltageRecover = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(cellOverVoltageRecover/ 1000d, 2).ToString());

                        // The delay byte is scaled by 100. Example: 10 becomes "1000".
                        var cellOverVoltageDelay = (com[cmdCounter++]);
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((cellOverVoltageDelay*100).ToString());
                    }
                    break;
                #endregion
                // Acknowledges write step 2; no payload is read.
                case (int)MainCommand.写配置信息2:
                    #region 写配置信息2
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                #endregion
                // Read step 2 has the same layout as step 1 and fills FormCfg1[1].
                case (int)MainCommand.读配置信息2:
                    #region 读配置信息2
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg1[1].IsEnable = true;
                        else
                            BMSInstance.FormCfg1[1].IsEnable = false;

                        var cellUnderVoltagePre = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(cellUnderVoltagePre / 1000d, 2).ToString());

                        var cellUnderVoltage = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(cellUnderVoltage / 1000d, 2).ToString());

                        var cellUnderVoltageRecover = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(cellUnderVoltageRecover / 1000d, 2).ToString());

                        var cellUnderVoltageDelay = (com[cmdCounter++]);
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((cellUnderVoltageDelay*100).ToString());
                    }
                    break;
                #endregion
                // Acknowledges this write and labels it step 4 of 15, while the matching read
                // below also shows step 4.
                case (int)MainCommand.写配置信息3:
                    #region 写配置信息3
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                #endregion
                // Same layout as step 1, filling FormCfg1[2] and shown as step 4 of 15.
                case (int)MainCommand.读配置信息3:
                    #region 读配置信息3
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg1[2].IsEnable = true;
                        else
                            BMSInstance.FormCfg1[2].IsEnable = false;

                        var cellOverVoltagePre = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(cellOverVoltagePre / 1000d, 2).ToString());

                        var cellOverVoltage = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(cellOverVoltage / 1000d, 2).ToString());

                        var cellOverVoltageRecover = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(cellOverVoltageRecover / 1000d, 2).ToString());

                        var cellOverVoltageDelay = (com[cmdCounter++]);
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((cellOverVoltageDelay*100).ToString());
                    }
                    break;
                #endregion
                // Acknowledges this write and labels it step 3 of 15.
                case (int)MainCommand.写配置信息4:
                    #region 写配置信息4
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                #endregion
                // Same layout as step 1, filling FormCfg1[3] and shown as step 3 of 15.
                case (int)MainCommand.读配置信息4:
                    #region 读配置信息4
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg1[3].IsEnable = true;
                        else
                            BMSInstance.FormCfg1[3].IsEnable = false;

                        var cellUnderVoltagePre = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(cellUnderVoltagePre / 1000d, 2).ToString());

                        var cellUnderVoltage = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(cellUnderVoltage / 1000d, 2).ToString());

                        var cellUnderVoltageRecover = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(cellUnderVoltageRecover / 1000d, 2).ToString());

                        var cellUnderVoltageDelay = (com[cmdCounter++]);
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((cellUnderVoltageDelay*100).ToString());
                    }
                    break;
                #endregion
                // Acknowledges write step 5; no payload is read.
                case (int)MainCommand.写配置信息5:
                    #region 写配置信息5
                    if (_rpack.Bytes != null)
                    {
                        var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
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
                #endregion
                // Read step 5: an enable byte, two unsigned 16-bit values stored raw, and a delay
                // byte times 100, all into BmsCfgs[0].
                case (int)MainCommand.读配置信息5:
                    #region 读配置信息5
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;
                        
                        if (com[cmdCounter++] != 0)
                            BMSInstance.BmsCfgs[0].IsEnable = true;
                        else
                            BMSInstance.BmsCfgs[0].IsEnable = false;
                            
                        // The value goes to SetValue unscaled, unlike the FormCfg1 thresholds,
                        // which are divided by 1000 and passed as strings.
                        var chargeOverCurrent = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(chargeOverCurrent);

                        var ChargeOverCurRecover = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(ChargeOverCurRecover);

                        var ChargeOverCurPostime = (com[cmdCounter++]);
                        // Delay example: 5 becomes 500.
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(ChargeOverCurPostime*100);
                    }
                    break;
                #endregion
                // Acknowledges write step 6; no payload is read.
                case (int)MainCommand.写配置信息7:
                    #region 写配置信息7
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // Read step 6 fills BmsCfgs[2]; its two 16-bit values are signed and stored as
                // magnitudes.
                case (int)MainCommand.读配置信息7:
                    #region 读配置信息7
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        if (com[cmdCounter++] != 0)
                            BMSInstance.BmsCfgs[2].IsEnable = true;
                        else
                            BMSInstance.BmsCfgs[2].IsEnable = false;
                            
                        // The short cast and Math.Abs give magnitudes: 0xFF 0x38 is 65336, which
                        // becomes -200 and is stored as 200. A positive 0x00 0xC8 is also stored
                        // as 200.
                        var chargeOverCurrent = (short)((com[cmdCounter++] << 8) + com[cmdCounter++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(chargeOverCurrent));
                        
                        var ChargeOverCurRecover = (short)((com[cmdCounter++] << 8) + com[cmdCounter++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(ChargeOverCurRecover));
                        
                        var ChargeOverCurPostime = (com[cmdCounter++]);
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(ChargeOverCurPostime*100);
                    }
                    break;
                #endregion
                // This branch parses nothing and labels step 9 of 15 with the Writing text; the
                // step-9 values are decoded in the 读配置信息11 branch.
                case (int)MainCommand.读配置信息10:
                    #region 读配置信息10
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // Step 9 read: one enable byte, then two triples of 16-bit temperatures (warning,
                // protect, recovery) for FormCfg2[0] and FormCfg2[2].
                case (int)MainCommand.读配置信息11:
                    #region 读配置信息11
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;
                        
                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg2[0].IsEnable = true;
                        else
                            BMSInstance.FormCfg2[0].IsEnable = false;
                            
                        var env0OverTemPre = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        // Temperatures are tenths of a degree offset by 273. Example: raw 3231
                        // gives 323.1 - 273 = 50.1. This matches the live (raw - 2730) * 0.1
                        // conversion.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(env0OverTemPre / 10d, 2) - 273).ToString());

                        var env0OverTem = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(env0OverTem / 10d, 2) - 273).ToString());
                        
                        var env0OverTemRecov = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(env0OverTemRecov / 10d, 2) - 273).ToString());


                        // FormCfg2[2] has no enable byte of its own and copies FormCfg2[0]'s flag.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        var mosOverTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(mosOverTemp / 10d, 2) - 273).ToString());

                        var mosHighTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(mosHighTemp / 10d, 2) - 273).ToString());
                        
                        var mosHighTempRecov = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(mosHighTempRecov / 10d, 2) - 273).ToString());
                    }
                    break;
                #endregion
                // Parses nothing and labels step 10 of 15 with the Writing text; the step-10
                // values are decoded in the 写配置信息12 branch.
                case (int)MainCommand.读配置信息12:
                    #region 读配置信息12
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // This branch decodes step 10: an enable byte and two temperature triples for
                // FormCfg2[1] and FormCfg2[3], using the same conversion as step 9.
                case (int)MainCommand.写配置信息12:
                    #region 写配置信息12
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;
                        
                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg2[1].IsEnable = true;
                        else
                            BMSInstance.FormCfg2[1].IsEnable = false;

                        var charRegionOvTPre = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(charRegionOvTPre / 10d, 2) - 273).ToString());

                        var charRegionOvT = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(charRegionOvT / 10d, 2) - 273).ToString());
                        
                        var charRegionOvTRecov = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(charRegionOvTRecov / 10d, 2) - 273).ToString());
                        
                        // FormCfg2[3] shares FormCfg2[1]'s enable flag because the payload carries
                        // only one enable byte.
                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        var chargeLowTempPre = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(chargeLowTempPre / 10d, 2) - 273).ToString());

                        var chargeLowTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(chargeLowTemp / 10d, 2) - 273).ToString());
                        
                        var chargeLowTempRecove = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(chargeLowTempRecove / 10d, 2) - 273).ToString());
                    }
                    break;
                #endregion
                // Acknowledges the write labelled step 7 of 15.
                case (int)MainCommand.写配置信息17:
                    #region 写配置信息17
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // Step 7 read has no enable byte: a signed 16-bit value stored as a magnitude,
                // then one byte scaled by 25, both into BmsCfgs[2].
                case (int)MainCommand.读配置信息17:
                    #region 读配置信息17
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

						var ChargeOverCurPostime = (short)((com[cmdCounter++] << 8) + com[cmdCounter++]);
						BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(ChargeOverCurPostime));
						var ChargeOverCurRecover = (com[cmdCounter++]);
						// Scaling example: byte 4 becomes 100.
						BMSInstance.BmsCfgs[2].Configs[4].SetValue(ChargeOverCurRecover*25);
					}
                    break;
                #endregion
                // Parses nothing and labels step 11 of 15 with the Writing text.
                case (int)MainCommand.读配置信息18:
                    #region 读配置信息18
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // Step 11 read uses only the first payload byte, so cmdCounter is not advanced.
                case (int)MainCommand.读配置信息19:
                    #region 读配置信息19
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;
                        var SlowHoldTime = com[cmdCounter];
                        // Scaled by 25, like the preceding byte-sized setting: 8 becomes 200.
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(SlowHoldTime*25);

                    }
                    break;
                #endregion
                // Parses nothing and labels step 13 of 15 with the Writing text; the step-13
                // values are decoded in the 写配置信息15 branch.
                case (int)MainCommand.读配置信息15:
                    #region 读配置信息15
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // This branch decodes step 13 into BmsCfgs[3]: the first 16-bit value in
                // thousandths, the second unscaled.
                case (int)MainCommand.写配置信息15:
                    #region 写配置信息15
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

						var fullChargeRecov = (com[cmdCounter++] << 8) + com[cmdCounter++];
						// Example: 0x0D 0x48 gives 3400, which becomes 3.4.
						BMSInstance.BmsCfgs[3].Configs[2].SetValue(fullChargeRecov/1000d);

						var chargeLowTempRelFree = (com[cmdCounter++] << 8) + com[cmdCounter++];
						BMSInstance.BmsCfgs[3].Configs[3].SetValue(chargeLowTempRelFree);
					}
                    break;
                #endregion
                // Acknowledges the write labelled step 12 of 15.
                case (int)MainCommand.写配置信息16:
                    #region 写配置信息16
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // Step 12 read fills BmsCfgs[3].Configs[0] and [1], the slots ahead of the ones
                // written in step 13.
                case (int)MainCommand.读配置信息16:
                    #region 读配置信息16
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        var chargeLowTempRelFree = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        // In thousandths, like the step-13 value: 3400 becomes 3.4. The second
                        // value stays unscaled.
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue(chargeLowTempRelFree/1000d);
                            
                        var chargeLowTempRelFreeSOC = (com[cmdCounter++] << 8) + com[cmdCounter++];
						BMSInstance.BmsCfgs[3].Configs[1].SetValue(chargeLowTempRelFreeSOC);
                    }
                    break;
                #endregion
                // Acknowledges the write labelled step 8 of 15.
                case (int)MainCommand.写配置信息14:
                    #region 写配置信息14
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // Step 8 read fills BmsCfgs[1]: a 16-bit value in thousandths, a raw 16-bit value,
                // then a raw byte.
                case (int)MainCommand.读配置信息14:
                    #region 读配置信息14
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
						var com = _rpack.Bytes;
						int cmdCounter = 0;

						var config0Value = (com[cmdCounter++] << 8) + com[cmdCounter++];
						BMSInstance.BmsCfgs[1].Configs[0].SetValue(config0Value / 1000d);

						var config1Value = (com[cmdCounter++] << 8) + com[cmdCounter++];
						BMSInstance.BmsCfgs[1].Configs[1].SetValue(config1Value);

                        var fullChargerec = (com[cmdCounter++]);
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(fullChargerec);
                    }
                    break;
                #endregion
                // Parses nothing and labels step 14 of 15 with the Writing text.
                case (int)MainCommand.读配置信息20:
                    #region 读配置信息20
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                #endregion
                // Step 14 read: an enable byte and one temperature triple for FormCfg2[4], with
                // the same tenths-minus-273 conversion.
                case (int)MainCommand.读配置信息21:
                    #region 读配置信息21
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg2[4].IsEnable = true;
                        else
                            BMSInstance.FormCfg2[4].IsEnable = false;

                        var highPreTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(highPreTemp / 10d, 2) - 273).ToString());

                        var highProtTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(highProtTemp / 10d, 2) - 273).ToString());

                        var highRelTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(highRelTemp / 10d, 2) - 273).ToString());
                    }
                    break;
                #endregion
                // Final write step: ShowExecuting is cleared even on success, and the progress
                // text is emptied instead of showing 15 of 15.
                case (int)MainCommand.写配置信息22:
                    #region 写配置信息22
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                    }
                    break;
                #endregion
                // Final read step: it clears ShowExecuting and the progress text, then decodes an
                // enable byte and two temperature triples for FormCfg2[6] and FormCfg2[5].
                case (int)MainCommand.读配置信息22:
                    #region 读配置信息22
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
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
                        var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        if (com[cmdCounter++] != 0)
                            BMSInstance.FormCfg2[6].IsEnable = true;
                        else
                            BMSInstance.FormCfg2[6].IsEnable = false;

                        var highPreTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(highPreTemp / 10d, 2) - 273).ToString());

                        var highProtTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(highProtTemp / 10d, 2) - 273).ToString());

                        var highRelTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(highRelTemp / 10d, 2) - 273).ToString());

                        // FormCfg2[5] takes FormCfg2[6]'s enable flag; only one enable byte
                        // precedes the two triples.
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        var envhighPreTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(envhighPreTemp / 10d, 2) - 273).ToString());

                        var envhighProtTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(envhighProtTemp / 10d, 2) - 273).ToString());

                        var envhighRelTemp = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(envhighRelTemp / 10d, 2) - 273).ToString());

                    }
                    break;
                #endregion
                // System settings page: three big-endian 16-bit values, each multiplied by 10 and
                // assigned to the SetValue property of SystemCfgs[5]. Unlike the BmsCfgs entries,
                // SetValue here is a property, not a method call.
                case (int)MainCommand.读系统配置信息1:
                    #region 读系统配置信息1
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
						var com = _rpack.Bytes;
						int cmdCounter = 0;

						// Example: 0x00 0x05 gives 5, which becomes 50.
						var voltage = (com[cmdCounter++] << 8) + +com[cmdCounter++];
						BMSInstance.SystemCfgs[5].Configs[0].SetValue = voltage * 10;

						var current = (com[cmdCounter++] << 8) + +com[cmdCounter++];
						BMSInstance.SystemCfgs[5].Configs[1].SetValue = current * 10;

						var temperature = (com[cmdCounter++] << 8) + +com[cmdCounter++];
						BMSInstance.SystemCfgs[5].Configs[2].SetValue = temperature * 10;

						// The success banner is raised on every parsed reply; this branch never
						// checks num.
						Task.Factory.StartNew(() =>
						{
							BMSInstance.ShowSuccess = true;
							System.Threading.Thread.Sleep(1000);
							BMSInstance.ShowSuccess = false;
						});
					}
                    break;
                #endregion
                case (int)MainCommand.读系统配置信息2:
                    #region 读系统配置信息2
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
						var com = _rpack.Bytes;
						int cmdCounter = 0;

						// A single unscaled 16-bit value, assigned straight to
						// SystemCfgs[3].Configs[0].
						var balStartVol = (com[cmdCounter++] << 8) + +com[cmdCounter++];
						BMSInstance.SystemCfgs[3].Configs[0].SetValue = balStartVol;

						Task.Factory.StartNew(() =>
						{
							BMSInstance.ShowSuccess = true;
							System.Threading.Thread.Sleep(1000);
							BMSInstance.ShowSuccess = false;
						});
					}
                    break;
                #endregion
				// Network page, 28 bytes: 4 device address bytes, 6 MAC bytes, 4 IP, 4 gateway, 4
				// subnet, 4 server IP and a 2-byte port. The values land in SystemCfgs[8] and
				// SystemCfgs[9].
				case (int)MainCommand.读系统配置信息6:
                    #region 读系统配置信息6
                    if (_rpack.Bytes != null)
                    {
						var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
						taskManager.communication = 0;
						taskManager.Analysed = true;
						var com = _rpack.Bytes;
                        int cmdCounter = 0;

                        var deviceAddr = Convert.ToString(com[cmdCounter++]) + "."
                                    + Convert.ToString(com[cmdCounter++]) + "."
                                    + Convert.ToString(com[cmdCounter++]) + "."
                                    + Convert.ToString(com[cmdCounter++]);
                        BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = deviceAddr;

                        // MAC bytes are two-digit uppercase hex joined by colons, so 10 prints as
                        // "0A".
                        var macaddr = com[cmdCounter++].ToString("X2") + ":"
                            + com[cmdCounter++].ToString("X2") + ":"
                            + com[cmdCounter++].ToString("X2") + ":"
                            + com[cmdCounter++].ToString("X2") + ":"
                            + com[cmdCounter++].ToString("X2") + ":"
                            + com[cmdCounter++].ToString("X2");
                        BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = macaddr;

                        var ipaddr = Convert.ToString(com[cmdCounter++]) + "."
                                    + Convert.ToString(com[cmdCounter++]) + "."
                                    + Convert.ToString(com[cmdCounter++]) + "."
                                    + Convert.ToString(com[cmdCounter++]);
                        BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = ipaddr;

                        var gateway = Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]);
                        BMSInstance.SystemCfgs[8].Configs[3].SetStrValue = gateway;

                        var subnet = Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]);
                        BMSInstance.SystemCfgs[8].Configs[4].SetStrValue = subnet;

                        var serIp = Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]) + "."
                            + Convert.ToString(com[cmdCounter++]);
                        BMSInstance.SystemCfgs[9].Configs[0].SetStrValue = serIp;

                        // Port is big-endian: 0x1F 0x90 gives 8080, which is stored as text.
                        var port = (com[cmdCounter++] << 8) + com[cmdCounter++];
                        BMSInstance.SystemCfgs[9].Configs[1].SetStrValue = Convert.ToString(port);

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
				#endregion
                // Any other command is treated as a plain acknowledgement. A nonzero num shows the
                // error banner for two seconds without touching communication or Analysed. A zero
                // num acknowledges and shows the success banner for one second.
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
							var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
							taskManager.communication = 0;
							taskManager.Analysed = true;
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
