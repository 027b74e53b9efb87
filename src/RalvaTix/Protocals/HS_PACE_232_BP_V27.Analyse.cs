/*
 * Decodes each reply frame from the battery management board and writes the decoded values into
 * the shared BMSInstance model. The decoder is chosen by the reply's cmd byte. Most successful
 * branches reset the TaskManager's communication counter and set Analysed; failed monitoring
 * frames instead set IsRun to Fail and increment errIndex. Collections bound to the UI are rebuilt
 * through DispatcherHelper, and short-lived flags such as ShowSuccess and ShowErr are raised and
 * lowered on background tasks. Some branches depend on others: 0x44 reads the current, cells and
 * temperatures stored by 0x42, and 0x61 and 0x62 look up entries that 0x60 appended.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json.Linq;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RalvaTix.Protocals
{
	public partial class HS_PACE_232_BP_V27 : Abstract.RS232Protocal
	{
		/// <summary>
		/// Handles one decoded reply. Every branch first checks that Bytes is not null, so a null
		/// payload changes nothing except for 0xA1, where it ends the board-record read. Multi-byte
		/// fields are read big-endian as (high &lt;&lt; 8) + low. A running index named progress
		/// walks through the payload, so the order of the reads must match the order of the fields
		/// in the frame. Per-pack values are stored at index SelectPack - 1, so SelectPack is used
		/// as a 1-based pack number.
		/// </summary>
		public override void AnalyseData(RecivePack _rpack)
		{
			// The cmd byte picks the decoder. Any value without its own case falls through to
			// default, which only reports success or error based on num.
			switch (_rpack.cmd)
			{
				case 0x90:
					{
						if (_rpack.Bytes != null)
						{
							// The first payload byte is passed to InitPACKS before the counters
							// are reset, so the reply counts as answered only after the packs are
							// set up.
							BMSInstance.InitPACKS(_rpack.Bytes[0]);
							// TaskManager is fetched from the SimpleIoc container each time it is
							// needed. Setting communication to 0 and Analysed to true is the
							// success signal used throughout this method.
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
						}
						break;
					}
				case 0x42:
					{
						if (_rpack.Bytes != null)
						{
							// PACKAnalog parses the raw payload for the responding address. A
							// result whose packs[0] is null is treated as a length error in the
							// else branch further down.
							PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
							if (analog != null && analog.packs[0] != null)
							{
								// The cell voltages are summed so the total the pack reports can
								// be cross-checked before anything is stored.
								double sum = 0;
								BMSInstance.CurrentAdr = _rpack.adr;
								foreach (var vol in analog.packs[0].SingleBatteryVoltages)
								{
									sum += vol;
								}
								// The frame is rejected unless the cell sum lies between 80% and
								// 120% of PackAllVoltage. For example, with a reported total of
								// 52000 the sum must be between 41600 and 62400. Outside that
								// range nothing in MonitoringData changes for this frame.
								if (sum < analog.packs[0].PackAllVoltage * 0.8 || sum > analog.packs[0].PackAllVoltage * 1.2)
								{
									// Whether the log line is written depends on SysConfig.Log.
									// The failure handling below runs either way.
									if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
									{
										LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
									}

									// A rejected frame marks the run as failed and increments
									// errIndex. The early return means the communication counter
									// is not reset and Analysed is left unchanged.
									BMSInstance.IsRun = RunStatusEnum.Fail;
									SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
									return;
								}
								// Raw integers are scaled as they are stored. Total voltage is
								// divided by 1000 and current by 100, so a total of 52000 shows as
								// 52 and a current of 1050 as 10.5. The 0x44 branch later uses the
								// sign of SelectCurrent to tell charging from discharging.
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[0].PackAllVoltage / 1000.0;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[0].PackCurrent / 100.0;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;
								// The independent voltage and current use the same divisors as the
								// pack values, 1000 and 100.
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = analog.packs[0].IndependentVoltage / 1000.0;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = analog.packs[0].IndependentCurrent / 100.0;

								//总满充容量和总剩余容量
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllFullCapacity = analog.packs[0].AllFullyCapacity;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllRemainCapacity = analog.packs[0].AllRemainingCapacity;


								// The cell list is only touched when the frame reports at least
								// one cell. A zero count leaves the previous cells and their
								// extreme values in place.
								if (analog.packs[0].BatteryNum > 0)
								{
									// The cell collection is bound to the UI, so it is rebuilt on
									// the dispatcher thread. CheckBeginInvokeOnUI may queue that
									// work, so the statements after this block can run before the
									// rebuild has finished.
									GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
									{
										//判断到集合类有值，则保留其中的状态并重新添加值,否则直接添加值
										if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
										{
											//更新电芯均衡和告警状态
											ObservableCollection<PACKData.AlarmEnum> oldAlarm = new ObservableCollection<PACKData.AlarmEnum>();
											// Alarm and balancing flags are copied out before the
											// list is cleared. Those flags are set by the 0x44
											// reply, and a plain rebuild here would reset them
											// until the next 0x44 arrives.
											ObservableCollection<bool> oldBalanced = new ObservableCollection<bool>();
											foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
											{
												oldAlarm.Add(item.Alarm);
												oldBalanced.Add(item.IsBalanced);
											}
											// The list is cleared only after the flags have been
											// saved. It is then refilled in index order, so
											// position i still lines up with saved flag i.
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();

											// oldAlarm[i] and oldBalanced[i] are reused where the
											// saved lists have an entry. Cells beyond them start
											// with no alarm and no balancing.
											for (int i = 0; i < analog.packs[0].BatteryNum; i++)
											{
												// Cells are numbered from 1 (i + 1), and each takes
												// its raw voltage from the same index of
												// SingleBatteryVoltages.
												BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i], oldAlarm.Count() > i ? oldAlarm[i] : 0, oldBalanced.Count() > i && oldBalanced[i]));
											}
										}
										else
										{
											// With an empty list there are no flags to keep. Cells
											// are created through the two-argument constructor,
											// with only a number and a voltage.
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
											for (int i = 0; i < analog.packs[0].BatteryNum; i++)
											{
												BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i]));
											}
										}
									});
									// The extremes are computed from the frame's raw array on the
									// calling thread, not from the rebuilt collection. They are
									// therefore available even if the UI rebuild is still queued.
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Max();
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Min();
									// Array.IndexOf returns the first matching position, so when
									// several cells share the extreme value the lowest-numbered
									// cell wins; the + 1 turns the position into a cell number.
									// For voltages 3300, 3350 and 3280, the maximum 3350 gives
									// index 2, the minimum 3280 gives index 3, and the difference
									// below is 70.
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
								}

								// Temperatures follow the same keep-or-create pattern as the
								// cells. The whole step is skipped when the count is zero.
								if (analog.packs[0].TemperatureNum > 0)
								{
									GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
									{
										//判断到集合类有值，则保留其中的状态并重新添加值,否则直接添加值
										if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
										{
											//更新温度告警状态
											ObservableCollection<PACKData.AlarmEnum> oldAlarm = new ObservableCollection<PACKData.AlarmEnum>();
											// Only the alarm state is saved for temperatures,
											// because they have no balancing flag.
											foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
											{
												oldAlarm.Add(item.Alarm);
											}
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();

											// All readings except the last two get the
											// TemperatureHeader text plus a 1-based number. The
											// second-to-last uses MOSTemperatureHeader and the
											// last uses ENVTemperatureHeader. With six readings,
											// indices 0 to 3 become headers 1 to 4, index 4 is the
											// MOS reading and index 5 the environment reading.
											// With a single reading, only the environment label is
											// used.
											for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
											{
												// Each value is (raw - 2730) * 0.1, rounded to one
												// decimal place. A raw 2980 becomes 25.0 and a raw
												// 2730 becomes 0.
												if (i < (analog.packs[0].TemperatureNum - 2))
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round(((double)analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), oldAlarm.Count() > i ? oldAlarm[i] : 0));
												else if (i == (analog.packs[0].TemperatureNum - 2))
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), oldAlarm.Count() > i ? oldAlarm[i] : 0));
												else if (i == (analog.packs[0].TemperatureNum - 1))
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)analog.packs[0].Temperatures[i] - 2730) * 0.1, 1), oldAlarm.Count() > i ? oldAlarm[i] : 0));
											}
										}
										else
										{
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
											// This uses the same labelling and conversion as the
											// branch above, but without saved alarm states.
											for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
											{
												if (i < (analog.packs[0].TemperatureNum - 2))
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round(((double)analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
												else if (i == (analog.packs[0].TemperatureNum - 2))
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
												else if (i == (analog.packs[0].TemperatureNum - 1))
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
											}
										}
									});
								}
								// CurrentMonitoringData is pointed at the selected pack's entry,
								// so views bound to it follow the object that was just updated.
								BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
								//清空通讯错误计数，并标记已正确解析
								TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
								manager.communication = 0;
								manager.Analysed = true;
							}
							else
							{
								// This is reached when PACKAnalog yields no first pack. It takes
								// the same failure path as the voltage cross-check.
								if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
								{
									LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
								}

								BMSInstance.IsRun = RunStatusEnum.Fail;
								SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
							}
						}
						break;
					}
				case 0x44:
					{
						if (_rpack.Bytes != null)
						{
							// Any exception raised while parsing or applying the status frame is
							// caught further down and handled like a decode failure.
							try
							{
								// PACKAlarms parses the status payload for the responding address.
								// A missing first pack is logged and counted as an error.
								PACKAlarms alarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);

								if (alarms == null || alarms.packs[0] == null)
								{
									if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
									{
										LogHelper.WriteLog("解析44命令失败,丢弃");
									}

									BMSInstance.IsRun = RunStatusEnum.Fail;
									SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
									return;
								}
								// VAlarm is not stored per pack; it holds the total-voltage state
								// from the most recent status frame.
								BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;
								//解析均衡状态
								var BalancedArray = BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
								//逐个更新告警状态
								if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
								{
									// Alarms and balancing flags are applied by position, and only
									// when the cell list has exactly as many entries as the alarm
									// array. A frame for a pack whose 0x42 rebuild has not been
									// applied is therefore skipped. Cell i takes element i of the
									// array that BalancedStatus2Array builds from the two
									// equalisation bytes.
									for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
										//更新均衡状态
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = BalancedArray[i];
									}
								}
								//逐个更新温度状态
								if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
								{
									// Temperature alarms also need an exact count match with the
									// temperature list. Otherwise they are skipped without raising
									// an error.
									for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
									}
								}

								//解析PACK状态
								BMSInstance.PackStates.FullyCharge = (alarms.packs[0].ProtectStates2 & 0x80) == 0x80;
								// In InstructionsStates, bit 0x02 sets the charge MOS state and
								// bit 0x04 the discharge MOS state. FullyCharge, set just above,
								// comes from bit 0x80 of ProtectStates2.
								BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 2) == 0x02);
								BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 4) == 4);
								//增加加热使能和交流检测使能状态解析
								BMSInstance.PackStates.Heater = (alarms.packs[0].InstructionsStates & 0x80) == 0x80;
								// In InstructionsStates, bit 0x80 drives Heater, 0x20 drives ACin
								// and 0x01 drives Limit. For example, a byte of 0xA6 sets Heater,
								// ACin and both MOS states, and clears Limit.
								BMSInstance.PackStates.ACin = (alarms.packs[0].InstructionsStates & 0x20) == 0x20;
								BMSInstance.PackStates.Limit = (alarms.packs[0].InstructionsStates & 1) == 1;

								// Bit 0x40 of ControlStates enables the system lock.
								BMSInstance.PackStates.UpdateSystemLockEnable((alarms.packs[0].ControlStates & 0x40) == 0x40);
								// The current direction comes from the SelectCurrent stored by the
								// last 0x42 reply, not from this frame. A positive value means
								// charging, a negative value means discharging, and zero sets
								// neither.
								BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
								BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
								// The LED alarm and limit flags are inverted: each is reported as
								// enabled when its bit (0x20 and 0x10) is clear. The beep alarm
								// below is enabled when bit 0x01 is set. A ControlStates of 0x31
								// therefore disables the LED alarm and limit and enables the beep.
								BMSInstance.PackStates.UpdateLEDAlarmEnable((alarms.packs[0].ControlStates & 0x20) != 0x20);
								BMSInstance.PackStates.UpdateLimitEnable((alarms.packs[0].ControlStates & 0x10) != 0x10);
								BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0x01) == 0x01);

								//解析告警信息
								BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates, alarms.packs[0].ErrStates2);

								//解析保护信息
								BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates);

								//解析提示信息
								BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);

								//更新当前设备数据内容
								BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
								// The per-pack texts are copied to the Current properties so that
								// views showing only the selected pack stay in step.
								BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
								BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

								// When parallel monitoring is on, a history row for the selected
								// pack may be recorded after each status frame.
								if (BMSInstance.ParallerMonitoringEnable)
								{
									// The field pack holds the last pack recorded. While polling
									// several packs, a row is added only when SelectPack differs
									// from that pack. Without polling, or with a single pack,
									// every frame qualifies. For example, polling packs 1 and 2
									// records pack 1, then pack 2, then pack 1 again, but never
									// pack 1 twice in a row.
									if ((BMSInstance.IsPolling && BMSInstance.SelectPack != pack) || (!BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
									{
										// A row is added only when PACKCOMMAND[0] equals
										// SelectPack, so a reply for another pack is not filed
										// under the selected one.
										if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
										{
											pack = BMSInstance.SelectPack;
											TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
											// GenColumn is sent only while GenedColumn is false.
											// The history view is therefore asked once to build
											// its columns, before the first row is added.
											if (!manager.GenedColumn)
											{
												Messenger.Default.Send<object>(new object(), "GenColumn");
												manager.GenedColumn = true;
											}
											// The row copies pack values stored by earlier
											// branches. Index is the current row count plus one,
											// read before the row is added on the UI thread.
											var pack_data = new SinglePackData
											{
												Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent,
												Index = BMSInstance.SinglePackDatas.Count() + 1,
												TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage,
												SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC,
												DataTime = DateTime.Now.ToString(),
												PackNo = BMSInstance.SelectPack,
												FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity,
												RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity,
												WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1],
												ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1],
												ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1],
												SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage,
												SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage
											};

											//加入单体
											foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
											{
												// Cell voltages and temperatures are copied in list
												// order, so their counts follow the most recent 0x42
												// rebuild.
												pack_data.SingleBMSVoltages.Add(item.Voltage);
											}

											//加入温度
											foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
											{
												pack_data.Temperatures.Add(item.Temperature);
											}

											//如果数据存储开关打开，则将实时监控数据写入到数据库
											if (BMSInstance.Write2DBEnable)
											{
												//需要创建表
												if (!manager.CreatedTable)
												{
													// The table is created only for the first stored
													// row. It is named from local time as a
													// year-to-second stamp and sized by this row's cell
													// and temperature counts; later rows are inserted
													// into the same table.
													manager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
													manager.CreateTable(pack_data.SingleBMSVoltages.Count(), pack_data.Temperatures.Count());
													// CreatedTable is set only after CreateTable
													// returns. If CreateTable throws, the flag stays
													// false and the catch below counts the frame as an
													// error.
													manager.CreatedTable = true;
												}
												manager.InsertData(pack_data);
											}

											// The row is added to the bound collection on the UI
											// thread, and ScrollLast is sent from there so the
											// view scrolls only after the row exists.
											GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
											{
												BMSInstance.SinglePackDatas.Add(pack_data);
												Messenger.Default.Send<object>(new object(), "ScrollLast");
											});
										}
									}
								}

								//清空通讯错误计数，并标记已正确解析
								SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
								// The counters are reset only after every step above has
								// succeeded. An exception anywhere skips the reset and goes to the
								// catch.
								SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
							}
							catch (Exception ex)
							{
								if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
								{
									LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
								}
								// An exception takes the same failure path as a missing pack:
								// write the log if enabled, mark the run failed and increment
								// errIndex.
								BMSInstance.IsRun = RunStatusEnum.Fail;
								SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
							}
						}
						break;
					}
				case 0xC1:
					{
						// Only a payload of exactly 20 bytes is accepted. Any other length leaves
						// SoftWareVersion unchanged and does not reset the counters.
						if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							// All 20 ASCII bytes are decoded, then NUL padding and every space are
							// removed, so "AB 12" followed by zero bytes becomes "AB12".
							string str = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\0", "").Replace(" ", "");
							BMSInstance.SoftWareVersion = str;
						}
						break;
					}
				case 0xC6:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							// The last 10 bytes hold the hardware version and everything before
							// them holds the software version; a 30-byte payload splits into 20
							// and 10. The payload must have at least 10 bytes for the computed
							// length to be valid.
							int SoftWareVersionLen = _rpack.Bytes.Length - 10;
							string str = (Encoding.ASCII.GetString(_rpack.Bytes, 0, SoftWareVersionLen) ?? "").Replace("\0", "").Replace(" ", "");
							BMSInstance.PACESoftWareVersion = str;
							// The hardware string has NULs and spaces removed in the same way as
							// the software string.
							string hStr = (Encoding.ASCII.GetString(_rpack.Bytes, SoftWareVersionLen, 10) ?? "").Replace("\0", "").Replace(" ", "");
							BMSInstance.HardwareVersion = hStr;
						}
						break;
					}
				case 0xC2:
					{
						// Exactly 40 payload bytes are required. The number of characters used is
						// InfoLen / 2, not the length of the array.
						if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							// The first 20 characters go to BMSInfo, and any characters from index
							// 20 up to InfoLen / 2 go to PACKInfo. With InfoLen 80, each gets 20
							// characters. With InfoLen 40, the loop stops at 20, flag stays false
							// and PACKInfo keeps its old value.
							int SoftWareVersionLen = _rpack.InfoLen / 2;
							bool flag = false;
							var PackInfoLen = SoftWareVersionLen - 20;
							string str = string.Empty;
							string strBMS = string.Empty;
							for (int i = 0; i < SoftWareVersionLen; i++)
							{
								if (i <= 19)
								{
									// Each character is taken by decoding the whole payload as
									// ASCII and cutting out one position.
									var a = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
									str += a;
								}
								else
								{
									flag = true;
									if (i - 20 < PackInfoLen)
									{
										var b = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
										strBMS += b;
									}
								}
							}
							// Padding NULs and spaces are removed only after the loop, once each
							// string is complete.
							str = str.Replace("\0", "").Replace(" ", "");
							if (flag)
							{
								strBMS = strBMS.Replace("\0", "").Replace(" ", "");
								BMSInstance.PACKInfo = strBMS;
							}
							BMSInstance.BMSInfo = str;
						}
						break;
					}
				case 0xA1:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							// An empty payload marks the end of the stored records. Reading stops
							// and normal polling resumes.
							if (_rpack.Bytes.Length == 0)
							{
								BMSInstance.IsReadBoardRecords = false;
								manager.ContinuePolling(true);
								break;
							}
							try
							{
								byte[] bytes = _rpack.Bytes;
								SinglePackData data = new SinglePackData();
								data.PackNo = BMSInstance.SelectPack;
								int progress = 0;
								// Six date-time bytes come first: the year byte plus 2000, then
								// month, day, hour, minute and second. These are written without
								// zero padding, unlike the 0xB1 branch.
								data.DataTime = string.Empty +
										(bytes[progress++] + 2000).ToString() + "-" +
										bytes[progress++].ToString() + "-" +
										bytes[progress++].ToString() +
										" " +
										bytes[progress++].ToString() + ":" +
										bytes[progress++].ToString() + ":" +
										bytes[progress++].ToString();
								// Records are numbered 1, 2, 3 and so on from the count already in
								// BoardData.
								data.Index = BMSInstance.BoardData.Count() + 1;

								// Cells are stored as a count byte followed by that many
								// big-endian 16-bit voltages, kept as raw integers.
								int singlenum = bytes[progress++];
								for (int i_num = 0; i_num < singlenum; i_num++)
								{
									var vol = (ushort)((bytes[progress++] << 8) + bytes[progress++]);
									data.SingleBMSVoltages.Add(vol);
								}

								// Temperatures are stored as a count byte followed by 16-bit
								// values, converted by (raw - 2730) / 10, so 2980 becomes 25.
								int tempnum = bytes[progress++];
								for (int i_num = 0; i_num < tempnum; i_num++)
								{
									var tv = (ushort)((bytes[progress++] << 8) + bytes[progress++]);
									var degreeC = (tv - 2730) / 10.0;
									data.Temperatures.Add(degreeC);
								}

								// Current is read as a signed 16-bit value and divided by 100;
								// bytes 0xFC 0x18 give -1000, stored as -10. Total voltage is read
								// as unsigned and divided by 1000.
								data.Current = (short)((bytes[progress++] << 8) + bytes[progress++]) / 100.0;
								data.TotalVoltage = (ushort)((bytes[progress++] << 8) + bytes[progress++]) / 1000.0;

								// Both capacities are multiplied by 10 as they are read, so a raw
								// 5000 is stored as 50000.
								data.RemainingCapacity = (ushort)((bytes[progress++] << 8) + bytes[progress++]) * 10;
								data.FullCapacity = (ushort)((bytes[progress++] << 8) + bytes[progress++]) * 10;
								// SOC is the remaining-to-full capacity ratio times 100, rounded
								// to a whole number and then clamped to the range 0 to 100.
								var soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100, 0);
								if (soc > 100)
									soc = 100;
								if (soc < 0)
									soc = 0;
								data.SOC = soc;

								// Six single status bytes end the record and are read in this
								// fixed order. The first two and the last are passed to
								// GetProtectStr below.
								byte TempType_NotSupport1 = (byte)bytes[progress++];
								byte TempType_NotSupport2 = (byte)bytes[progress++];
								byte ERROR_STATE1 = (byte)bytes[progress++];
								byte WARNING_STATE1 = (byte)bytes[progress++];
								byte WARNING_STATE2 = (byte)bytes[progress++];
								byte ControlStates = (byte)bytes[progress++];

								// Max and Min need at least one cell. An empty list throws, and
								// the catch below ends the read.
								data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
								data.SingleMinVoltage = data.SingleBMSVoltages.Min();
								data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
								//解析告警
								data.ErrMsg = GetFaultStr(ERROR_STATE1, 0);
								//解析保护
								data.ProtectMsg = GetProtectStr(TempType_NotSupport1, TempType_NotSupport2, ControlStates);
								//解析提示
								data.WarnningMsg = GetAlarmStr(WARNING_STATE1, WARNING_STATE2);

								// GenBoardColumn carries the cell and temperature counts so the
								// records view can size its columns. It is sent while
								// isGenedSaveRecordsCloumn is false.
								if (!BMSInstance.isGenedSaveRecordsCloumn)
								{
									Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
								}
								// The record is added on the UI thread, and ScrollLast1 then
								// scrolls the records view to it.
								GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
								{
									BMSInstance.BoardData.Add(data);
									Messenger.Default.Send<object>(new object(), "ScrollLast1");
								});
							}
							catch (Exception)
							{
								// A parse failure, such as a payload shorter than its counts
								// claim, ends the record read the same way an empty payload does.
								BMSInstance.IsReadBoardRecords = false;
								manager.ContinuePolling(true);
							}
						}
						else
						{
							// A null payload also ends the record read and resumes polling, but
							// does not reset the communication counters.
							BMSInstance.IsReadBoardRecords = false;
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.ContinuePolling(true);
						}
						break;
					}
				case 0xB1:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							byte[] bytes = _rpack.Bytes;
							// The device time is six bytes: the year plus 2000, then month, day,
							// hour, minute and second, each padded to two digits with D2.
							string _datetime = string.Empty +
									(bytes[0] + 2000).ToString() + "-" +
									(bytes[1]).ToString("D2") + "-" +
									(bytes[2]).ToString("D2") +
									" " +
									(bytes[3]).ToString("D2") + ":" +
									(bytes[4]).ToString("D2") + ":" +
									(bytes[5]).ToString("D2");
							BMSInstance.BMSTime = _datetime;
							//成功显示提示
							Task.Factory.StartNew(() =>
							{
								// ShowSuccess stays true for about one second on a thread-pool
								// task, so the decoder returns without waiting.
								BMSInstance.ShowSuccess = true;
								Thread.Sleep(1000);
								BMSInstance.ShowSuccess = false;
							});
						}
						break;
					}
				case 0xD0:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							// A nonzero num marks the reply as an error: ShowExecuting is cleared
							// and ShowErr shows for about two seconds. The progress text below is
							// set in either case.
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
							// Write acknowledgements only advance the progress text. Steps are
							// numbered out of 15 but do not follow command-code order; for
							// example, 0xD4 is step 4 and 0xD6 is step 3.
							BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
						}
						break;
					}
				case 0xD1:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							// Read replies set the matching Reading step and then parse the
							// payload, even when num has reported an error.
							BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// The layout is an enable byte (nonzero means enabled), then three
							// big-endian 16-bit thresholds for warning, protection and recovery,
							// then one delay byte.
							BMSInstance.FormCfg1[0].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							// Thresholds are divided by 1000 and rounded to two decimals before
							// being passed as text, so 3650 becomes "3.65".
							BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(data16 / 1000.0, 2).ToString());

							byte value = data[progress++];
							// The delay byte is multiplied by 100, so 20 becomes "2000".
							BMSInstance.FormCfg1[0].SetProtectionDelayValue((value * 100).ToString());
						}
						break;
					}
				case 0xD2:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xD3:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// This uses the same layout and scaling as 0xD1, written to
							// FormCfg1[1].
							BMSInstance.FormCfg1[1].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(data16 / 1000.0, 2).ToString());

							byte value = data[progress++];
							BMSInstance.FormCfg1[1].SetProtectionDelayValue((value * 100).ToString());
						}
						break;
					}
				case 0xD4:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xD5:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// This uses the same layout and scaling as 0xD1, written to
							// FormCfg1[2].
							BMSInstance.FormCfg1[2].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(data16 / 1000.0, 2).ToString());

							byte value = data[progress++];
							BMSInstance.FormCfg1[2].SetProtectionDelayValue((value * 100).ToString());
						}
						break;
					}
				case 0xD6:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xD7:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// This uses the same layout and scaling as 0xD1, written to
							// FormCfg1[3].
							BMSInstance.FormCfg1[3].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(data16 / 1000.0, 2).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(data16 / 1000.0, 2).ToString());

							byte value = data[progress++];
							BMSInstance.FormCfg1[3].SetProtectionDelayValue((value * 100).ToString());
						}
						break;
					}
				case 0xD8:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xD9:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;

							// Here the thresholds go to BmsCfgs[0] as raw numbers through
							// SetValue, without dividing by 1000. Only the delay byte is scaled,
							// by 100.
							BMSInstance.BmsCfgs[0].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[0].Configs[0].SetValue(data16);

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[0].Configs[1].SetValue(data16);

							byte value = data[progress++];
							BMSInstance.BmsCfgs[0].Configs[2].SetValue(value * 100);
						}
						break;
					}
				case 0xDA:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xDB:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;

							BMSInstance.BmsCfgs[2].IsEnable = data[progress++] != 0;

							// The two thresholds are read as signed 16-bit values and their
							// absolute values are stored, so bytes 0xFF 0x38 (-200) become 200.
							short data16 = (short)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[2].Configs[0].SetValue(System.Math.Abs(data16));

							data16 = (short)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[2].Configs[1].SetValue(System.Math.Abs(data16));

							byte value = data[progress++];
							BMSInstance.BmsCfgs[2].Configs[2].SetValue(value * 100);

						}
						break;
					}
				case 0xDC:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xDD:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// The payload is an enable byte followed by two triples of warning,
							// protection and recovery values. Each value is raw / 10, rounded to
							// two decimals, minus 273, so a raw 3230 becomes "50".
							BMSInstance.FormCfg2[0].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(data16 / 10.0, 2) - 273).ToString());


							//充电和放电高温告警使能和阈值统一
							BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;

							// The second triple goes to FormCfg2[2]. That entry has no enable byte
							// of its own and copies the enable state of FormCfg2[0] set just
							// above.
							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(data16 / 10.0, 2) - 273).ToString());
						}
						break;

					}
				case 0xDE:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xDF:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// This uses the same layout and conversion as 0xDD, applied to
							// FormCfg2[1].
							BMSInstance.FormCfg2[1].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(data16 / 10.0, 2) - 273).ToString());


							//充电和放电低温告警使能和阈值统一
							BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;

							// The second triple goes to FormCfg2[3], which copies the enable state
							// of FormCfg2[1].
							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(data16 / 10.0, 2) - 273).ToString());
						}
						break;

					}
				case 0xE2:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xE3:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// A signed 16-bit value is stored as its absolute value, then one byte
							// is multiplied by 25, so 4 becomes 100.
							short data16 = (short)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[2].Configs[3].SetValue(System.Math.Abs(data16));
							byte value = data[progress++];
							BMSInstance.BmsCfgs[2].Configs[4].SetValue(value * 25);
						}
						break;
					}
				case 0xE4:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xE5:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// Only the first byte is read, and progress is not advanced because
							// nothing follows it. A value of 8 is stored as 200.
							int value = data[progress];
							BMSInstance.BmsCfgs[2].Configs[5].SetValue(value * 25);
						}
						break;
					}
				case 0xA8:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xA0:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// The first 16-bit value is divided by 1000 as a double and the second
							// is stored raw, into Configs[2] and Configs[3] of BmsCfgs[3]. 0xB6
							// uses the same layout for Configs[0] and Configs[1] of the same
							// group.
							ushort _val = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[3].Configs[2].SetValue(_val / 1000.0);
							ushort _val1 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[3].Configs[3].SetValue(_val1);
						}
						break;
					}
				case 0xB5:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xB6:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							ushort _val = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[3].Configs[0].SetValue(_val / 1000.0);
							ushort _val1 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[3].Configs[1].SetValue(_val1);
						}
						break;
					}
				case 0xAE:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xAF:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// Two 16-bit values, the first divided by 1000, then one raw byte, all
							// stored into BmsCfgs[1].
							ushort _val = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[1].Configs[0].SetValue(_val / 1000.0);
							ushort _val1 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.BmsCfgs[1].Configs[1].SetValue(_val1);
							byte _val2 = data[progress++];
							BMSInstance.BmsCfgs[1].Configs[2].SetValue(_val2);
						}
						break;
					}
				case 0xE0:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
					}
				case 0xE1:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// An enable byte and one triple, converted as in 0xDD, are stored into
							// FormCfg2[4].
							BMSInstance.FormCfg2[4].IsEnable = data[progress++] != 0;
							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(data16 / 10.0, 2) - 273).ToString());
						}
						break;
					}
				case 0xE6:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							// 0xE6 and 0xE7 end the 15-step sequence. ShowExecuting is cleared and
							// the progress text emptied whether or not num reports an error.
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
					}
				case 0xE7:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							// ShowExecuting is cleared on the calling thread before the error task
							// starts, so the task only raises and lowers ShowErr.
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
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// An enable byte then two triples, converted as in 0xDD. The first
							// triple fills FormCfg2[6]; the second fills FormCfg2[5], which copies
							// the enable state of FormCfg2[6].
							BMSInstance.FormCfg2[6].IsEnable = data[progress++] != 0;

							ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							//充电和放电高温告警使能和阈值统一
							BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(data16 / 10.0, 2) - 273).ToString());

							data16 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(data16 / 10.0, 2) - 273).ToString());
						}
						break;
					}
				case 0xA6:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// Three big-endian 16-bit values are each multiplied by 10 before
							// storage, so a raw 150 is stored as 1500. This branch does not check
							// num and always shows success.
							ushort _val = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.SystemCfgs[5].Configs[0].SetValue = _val * 10;
							ushort _val1 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.SystemCfgs[5].Configs[1].SetValue = _val1 * 10;
							ushort _val2 = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.SystemCfgs[5].Configs[2].SetValue = _val2 * 10;
							Task.Factory.StartNew(() =>
							{
								BMSInstance.ShowSuccess = true;
								Thread.Sleep(1000);
								BMSInstance.ShowSuccess = false;
							});
						}
						break;
					}
				case 0xED:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// A single raw 16-bit value is stored. As in 0xA6, success is shown
							// without checking num.
							ushort _val = (ushort)((data[progress++] << 8) + data[progress++]);
							BMSInstance.SystemCfgs[3].Configs[0].SetValue = _val;
							Task.Factory.StartNew(() =>
							{
								BMSInstance.ShowSuccess = true;
								Thread.Sleep(1000);
								BMSInstance.ShowSuccess = false;
							});
						}
						break;
					}
				case 0xEB:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// A payload of exactly three bytes is read as the CAN protocol, RS485
							// protocol and mode values. Any other length sets all three to -1.
							if (data.Length == 3)
							{
								BMSInstance.ProtocolSetting.CanProtocol = data[progress++];
								BMSInstance.ProtocolSetting.RS485Protocol = data[progress++];
								BMSInstance.ProtocolSetting.Mode = data[progress++];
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
				case 0x60:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// The payload holds two count-prefixed lists of one-byte protocol
							// serials, CAN first and then RS485. The second count byte comes right
							// after the last CAN serial. Entries are appended to whatever the
							// lists already hold.
							byte num1 = data[progress++];
							BMSInstance.CANProtocolNumber = num1;
							// The loop counter is a byte, matching the count byte, which can be at
							// most 255.
							for (byte i = 0; i < num1; i++)
							{
								BMSInstance.CANProtocolList.Add(new ProtocolItem(data[progress++]));
							}

							byte num2 = data[progress++];
							BMSInstance.RS485ProtocolNumber = num2;
							for (byte i = 0; i < num2; i++)
							{
								BMSInstance.RS485ProtocolList.Add(new ProtocolItem(data[progress++]));
							}
						}
						break;
					}
				case 0x61:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							byte[] data = _rpack.Bytes;
							int progress = 0;
							string valStr = string.Empty;

							// The count in the reply must equal PACKCOMMAND[2]. PACKCOMMAND[1]
							// chooses the list, 0x00 for CAN and 0x01 for RS485, and the requested
							// serials start at PACKCOMMAND[3]. Any other combination leaves the
							// names unchanged.
							byte num = data[progress++];
							byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray();

							if (_rpack.PACKCOMMAND[1] == 0x00 && num == _rpack.PACKCOMMAND[2])
							{
								for (int i = 0; i < num; i++)
								{
									// First finds the list entry with this serial. There must be
									// one, because First throws when none matches.
									var _item = BMSInstance.CANProtocolList.First(n => n.ProtocolSerial == serials[i]);
									int _idx = BMSInstance.CANProtocolList.IndexOf(_item);
									// The serial byte is searched for from the current position
									// onward. If the serial is not found, that entry's name is
									// cleared to null.
									int _offset = Array.IndexOf(data, serials[i], progress);
									if (_offset == -1)
									{
										BMSInstance.CANProtocolList[_idx].ProtocolName = null;
									}
									else
									{
										progress = _offset;
										// The name runs from the byte after the serial to the next
										// zero byte, or to the end of the payload if no zero
										// follows. progress is left on that zero, so the next
										// search starts after it. For data 02 03 41 42 00 04 43 00
										// and serials 3 and 4, serial 3 gets bytes 41 42 and
										// serial 4 gets byte 43.
										int _end = Array.IndexOf(data, (byte)0x00, progress + 1);
										if (_end == -1)
											_end = data.Length;
										progress = _end;
										byte[] dest = data.Skip(_offset + 1).Take(_end - _offset - 1).ToArray();
										// The bytes are decoded as UTF-8 when their hex text
										// starts with "E", which means the first byte is 0xE0 to
										// 0xEF. Otherwise GB2312 is used. An empty name produces
										// empty hex text and decodes through GB2312 to an empty
										// string.
										if (BitConverter.ToString(dest).Replace("-", "").StartsWith("E"))
										{
											valStr = Encoding.UTF8.GetString(dest);
										}
										else
										{
											valStr = Encoding.GetEncoding("GB2312").GetString(dest);
										}
										BMSInstance.CANProtocolList[_idx].ProtocolName = valStr;
									}
								}
							}
							else if (_rpack.PACKCOMMAND[1] == 0x01 && num == _rpack.PACKCOMMAND[2])
							{
								for (int i = 0; i < num; i++)
								{
									// This uses the same search and decoding as the CAN list,
									// applied to RS485ProtocolList.
									var _item = BMSInstance.RS485ProtocolList.First(n => n.ProtocolSerial == serials[i]);
									int _idx = BMSInstance.RS485ProtocolList.IndexOf(_item);
									int _offset = Array.IndexOf(data, serials[i], progress);
									if (_offset == -1)
									{
										BMSInstance.RS485ProtocolList[_idx].ProtocolName = null;
									}
									else
									{
										progress = _offset;
										int _end = Array.IndexOf(data, (byte)0x00, progress + 1);
										if (_end == -1)
											_end = data.Length;
										progress = _end;
										byte[] dest = data.Skip(_offset + 1).Take(_end - _offset - 1).ToArray();
										if (BitConverter.ToString(dest).Replace("-", "").StartsWith("E"))
										{
											valStr = Encoding.UTF8.GetString(dest);
										}
										else
										{
											valStr = Encoding.GetEncoding("GB2312").GetString(dest);
										}
										BMSInstance.RS485ProtocolList[_idx].ProtocolName = valStr;
									}
								}
							}
						}

						break;
					}
				case 0x62:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
							byte[] data = _rpack.Bytes;
							int progress = 0;
							// The two bytes hold the active CAN and RS485 serials. Each is turned
							// into its position in the list filled by 0x60. A serial missing from
							// its list leaves that index unchanged.
							if (data.Length == 2)
							{
								byte Can = data[progress++];
								for (int i = 0; i < BMSInstance.CANProtocolList.Count(); i++)
								{
									if (BMSInstance.CANProtocolList[i].ProtocolSerial == Can)
									{
										// The stored value is the position found, not the serial,
										// so CanProtocol refers to an index into CANProtocolList.
										BMSInstance.ProtocolSetting.CanProtocol = i;
										break;
									}
								}
								byte Rs485 = data[progress++];
								for (int i = 0; i < BMSInstance.RS485ProtocolList.Count(); i++)
								{
									if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == Rs485)
									{
										BMSInstance.ProtocolSetting.RS485Protocol = i;
										break;
									}
								}
								// Mode is set to -2 for both outcomes of this reply, while 0xEB
								// uses -1 for a bad length.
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
					}
				case 0x64:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
								byte[] data = _rpack.Bytes;
								int progress = 0;
								// The first byte is a status key. 0x01 carries data, 0x00 shows
								// the unsupported notice for two seconds, and any other value
								// shows the error notice.
								byte key = data[progress++];
								if (key == 0x01)
								{
									byte nState = data[progress++];
									// A state byte from 0 to 4 picks a localized label. Any other
									// value is shown as the literal text Unknown.
									switch (nState)
									{
										case 0x00:
											BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Offline");
											break;
										case 0x01:
											BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("DistributionNetwork");
											break;
										case 0x02:
											BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Connecting");
											break;
										case 0x03:
											BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Online");
											break;
										case 0x04:
											BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = ResourceManager.Current.GetStringResourceByKey("Unbound");
											break;
										default:
											BMSInstance.SystemCfgs[8].Configs[0].SetStrValue = "Unknown";
											break;
									}

									// Six bytes are shown as uppercase hex without separators, so
									// 01 23 45 67 89 AB becomes "0123456789AB".
									byte[] bytes = new byte[6];
									Array.Copy(_rpack.Bytes, progress, bytes, 0, 6);
									string IMEI = BitConverter.ToString(bytes).Replace("-", "");
									BMSInstance.SystemCfgs[8].Configs[1].SetStrValue = IMEI;
									progress += 6;

									// Each of the following fields is a length byte followed by
									// that many ASCII bytes, with NULs and spaces removed.
									// progress moves past each field before the next length is
									// read.
									byte ICCIDnum = data[progress++];
									string ICCID = (Encoding.ASCII.GetString(_rpack.Bytes, progress, ICCIDnum) ?? "").Replace("\0", "").Replace(" ", "");
									BMSInstance.SystemCfgs[8].Configs[2].SetStrValue = ICCID;
									progress += ICCIDnum;

									byte netnameNum = data[progress++];
									string netname = (Encoding.ASCII.GetString(_rpack.Bytes, progress, netnameNum) ?? "").Replace("\0", "").Replace(" ", "");
									BMSInstance.SystemCfgs[8].Configs[3].SetStrValue = netname;
									progress += netnameNum;

									// A single signal byte, shown as its decimal value, sits
									// between the network name and the operator name.
									byte sig_val = data[progress++];
									BMSInstance.SystemCfgs[8].Configs[4].SetStrValue = sig_val.ToString();

									byte operatorNameNum = data[progress++];
									string operatorName = (Encoding.ASCII.GetString(_rpack.Bytes, progress, operatorNameNum) ?? "").Replace("\0", "").Replace(" ", "");
									BMSInstance.SystemCfgs[8].Configs[5].SetStrValue = operatorName;
									progress += operatorNameNum;

									// The last field is not followed by another read, so progress
									// is not advanced past it.
									byte packageIDnum = data[progress++];
									string packageID = (Encoding.ASCII.GetString(_rpack.Bytes, progress, packageIDnum) ?? "").Replace("\0", "").Replace(" ", "");
									BMSInstance.SystemCfgs[8].Configs[6].SetStrValue = packageID;
									Task.Factory.StartNew(() =>
									{
										BMSInstance.ShowSuccess = true;
										Thread.Sleep(1000);
										BMSInstance.ShowSuccess = false;
									});


								}
								else if (key == 0x00)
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
					}
				case 0x66:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
								byte[] data = _rpack.Bytes;
								int progress = 0;
								byte key = data[progress++];
								if (key == 0x01)
								{
									// With key 0x01, a length byte and that many ASCII bytes form
									// the value stored in SystemCfgs[9]. The other keys behave as
									// in 0x64.
									byte iccidnum = data[progress++];
									string str = (Encoding.ASCII.GetString(_rpack.Bytes, progress, iccidnum) ?? "").Replace("\0", "").Replace(" ", "");
									BMSInstance.SystemCfgs[9].Configs[0].SetStrValue = str;
									Task.Factory.StartNew(() =>
									{
										BMSInstance.ShowSuccess = true;
										Thread.Sleep(1000);
										BMSInstance.ShowSuccess = false;
									});
								}
								else if (key == 0x00)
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
					}
				case 0x80:
					{
						if (_rpack.Bytes != null)
						{
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
								byte[] data = _rpack.Bytes;
								int progress = 0;
								// Byte 0 picks the clock-source text (0x00 is external, anything
								// else internal) and byte 1 the MCU status (0x00 is normal,
								// anything else abnormal). A big-endian 16-bit value is then shown
								// as a decimal string.
								BMSInstance.MCUFreqClockType = data[progress++] == 0x00 ? ResourceManager.Current.GetStringResourceByKey("external") : ResourceManager.Current.GetStringResourceByKey("internal");
								BMSInstance.AbnormalStatusOfMCU = data[progress++] == 0x00 ? ResourceManager.Current.GetStringResourceByKey("normal") : ResourceManager.Current.GetStringResourceByKey("abnormal");
								ushort data16 = (ushort)((data[progress++] << 8) + data[progress++]);
								BMSInstance.InternalMCUOperatingTime = data16.ToString();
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
				default:
					if (_rpack.Bytes != null)
					{
						// Unlisted commands are treated as plain acknowledgements. A nonzero num
						// shows the error notice and, unlike the listed cases, leaves the
						// communication counters untouched. A zero num resets them and shows
						// success for about a second.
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
							TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
							manager.communication = 0;
							manager.Analysed = true;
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
