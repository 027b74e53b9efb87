/*
 * Decodes one reply packet, chosen by its command byte, into the shared BMSInstance state: live
 * pack readings and alarms, stored board records, version and clock strings, protection thresholds
 * and protocol lists. Most handled replies reset TaskManager.communication to 0 and set Analysed
 * to true, while the failure paths of the live-data reply (66) and the alarm reply (68) skip that
 * and instead raise errIndex and set IsRun to Fail. Collections bound to the UI are changed only
 * inside DispatcherHelper delegates on the UI thread, but scalar fields are written on the calling
 * thread. Threshold and configuration commands come in write/read pairs that report a step out of
 * 14 through ReadStatu and show ShowErr for two seconds when the reply's num is nonzero. The alarm
 * reply relies on the cell and temperature lists and the current that the analog reply left for
 * the same selected pack.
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
	public partial class HS_PACE_232_XY_V11 : RS232Protocal
	{
		/// <summary>
		/// Dispatches on the command byte. Every case first requires a non-null Bytes, so a packet
		/// without a payload changes nothing, except for command 161, where a null payload ends
		/// board-record reading and resumes polling.
		/// </summary>
		public override void AnalyseData(RecivePack _rpack)
		{
			byte cmd = _rpack.cmd;
			switch (cmd)
			{
				case 144:
					if (_rpack.Bytes != null)
					{
						// The first payload byte is handed to InitPACKS. This case does not check
						// the payload length.
						BMSInstance.InitPACKS(_rpack.Bytes[0]);
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					}
					break;
				case 66:
					if (_rpack.Bytes != null)
					{
						// Only packs[0] of the parsed result is used. Every field is written to
						// MonitoringData[SelectPack - 1], because SelectPack is 1-based, so the
						// reply is always stored under the currently selected pack whatever
						// address it came from.
						PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
						if (packAnalog != null && packAnalog.packs[0] != null)
						{
							double sum = 0;
							// CurrentAdr is set before the plausibility check, so it also changes
							// for a reply that is then rejected.
							BMSInstance.CurrentAdr = _rpack.adr;
							foreach (double voltage in packAnalog.packs[0].SingleBatteryVoltages)
							{
								sum += voltage;
							}
							// Plausibility check: the sum of the cell values must lie within 80%
							// to 120% of the reported pack total. For example, a PackAllVoltage of
							// 52000 accepts cell sums from 41600 to 62400, and a reply summing to
							// 40000 is dropped.
							if (sum < packAnalog.packs[0].PackAllVoltage * 0.8 || sum > packAnalog.packs[0].PackAllVoltage * 1.2)
							{
								if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
								{
									LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
								}
								// On rejection nothing in MonitoringData changes, and
								// communication and Analysed are left as they were.
								SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
								BMSInstance.IsRun = RunStatusEnum.Fail;
							}
							else
							{
								// Raw totals are scaled for display. A PackAllVoltage of 52340
								// becomes 52.34 and a PackCurrent of -1250 becomes -12.5. SOH,
								// SOC, cycles and capacities are stored unscaled.
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[0].PackAllVoltage / 1000.0;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packAnalog.packs[0].PackCurrent / 100.0;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[0].SOH;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[0].SOC;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[0].Cycles;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[0].PackRemainingCapacity;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[0].PackFullyCapacity;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentVoltage = packAnalog.packs[0].IndependentVoltage / 1000.0;
								BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].IndependentCurrent = packAnalog.packs[0].IndependentCurrent / 100.0;
								// When BatteryNum is 0, the cell list and the max/min/difference
								// fields keep their values from the previous reply.
								if (packAnalog.packs[0].BatteryNum > 0)
								{
									// The rebuild is queued to the UI thread because
									// SingleBatteries is bound there. SelectPack - 1 is read when
									// the delegate runs, not when it is queued.
									DispatcherHelper.CheckBeginInvokeOnUI(delegate ()
									{
										// Before the list is cleared, each cell's Alarm and
										// IsBalanced are saved by position. The rebuilt entries
										// then keep the flags last set by the alarm reply (68)
										// until the next one arrives.
										if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
										{
											ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
											ObservableCollection<bool> isBalanceds = new ObservableCollection<bool>();
											foreach (SingleBatteryVoltage singleBatteryVoltage in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
											{
												alarms.Add(singleBatteryVoltage.Alarm);
												isBalanceds.Add(singleBatteryVoltage.IsBalanced);
											}
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
											for (int k = 0; k < packAnalog.packs[0].BatteryNum; k++)
											{
												// The saved flags are matched by index. If the old
												// list had 15 cells and the new reply has 16, cell
												// 16 gets the default alarm and false for balancing.
												// Cell numbers shown are k + 1.
												BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(k + 1, packAnalog.packs[0].SingleBatteryVoltages[k], (k < alarms.Count) ? alarms[k] : default(PACKData.AlarmEnum), k < isBalanceds.Count && isBalanceds[k]));
											}
											return;
										}
										// On the first fill there are no earlier flags, so entries
										// are built from number and voltage only.
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
										for (int j = 0; j < packAnalog.packs[0].BatteryNum; j++)
										{
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(j + 1, packAnalog.packs[0].SingleBatteryVoltages[j]));
										}
									});
									// These statistics are taken directly from the packet's array
									// on the calling thread, so they can be set before the queued
									// UI rebuild has run. Max and Min scan the whole array, not
									// only the first BatteryNum entries.
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Max<double>();
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Min<double>();
									// Array.IndexOf returns the first match and + 1 makes the
									// index 1-based. For voltages {3300, 3350, 3350},
									// MaxSingleIndex is 2, not 3.
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf<double>(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf<double>(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
									// The difference is computed from the two values just stored.
									// A max of 3350 and a min of 3300 gives 50 in the same raw
									// units as the cells.
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
								}
								// A TemperatureNum of 0 leaves the temperature list unchanged.
								if (packAnalog.packs[0].TemperatureNum > 0)
								{
									DispatcherHelper.CheckBeginInvokeOnUI(delegate ()
									{
										// Each existing sensor's Alarm is saved by position, as
										// for the cells, so alarms set by the alarm reply survive
										// a refresh.
										if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
										{
											ObservableCollection<PACKData.AlarmEnum> alarms2 = new ObservableCollection<PACKData.AlarmEnum>();
											foreach (TemperatureInfo temperatureInfo in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
											{
												alarms2.Add(temperatureInfo.Alarm);
											}
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
											for (int k = 0; k < packAnalog.packs[0].TemperatureNum; k++)
											{
												// The last two sensors get fixed labels. With
												// TemperatureNum 6, indexes 0 to 3 are labelled with
												// the TemperatureHeader text plus 1 to 4, index 4
												// gets the MOS header and index 5 the ENV header.
												// With TemperatureNum 1, the only sensor gets the
												// ENV header.
												if (k < packAnalog.packs[0].TemperatureNum - 2)
												{
													// The raw reading is offset by 2730 and scaled by
													// 0.1, then rounded to one decimal. A raw value of
													// 2980 gives 25.0 and a raw value of 2630 gives
													// -10.0.
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (k + 1).ToString(), Math.Round(((double)packAnalog.packs[0].Temperatures[k] - 2730.0) * 0.1, 1), (PACKData.AlarmEnum)((k < (int)alarms2.Count<PACKData.AlarmEnum>()) ? alarms2[k] : 0)));
												}
												else if (k == packAnalog.packs[0].TemperatureNum - 2)
												{
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[k] - 2730.0) * 0.1, 1), (PACKData.AlarmEnum)((k < (int)alarms2.Count<PACKData.AlarmEnum>()) ? alarms2[k] : 0)));
												}
												else if (k == packAnalog.packs[0].TemperatureNum - 1)
												{
													BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[k] - 2730.0) * 0.1, 1), (PACKData.AlarmEnum)((k < (int)alarms2.Count<PACKData.AlarmEnum>()) ? alarms2[k] : 0)));
												}
											}
											return;
										}
										// On the first fill, entries carry no alarm and use the
										// same labels and conversion as above.
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
										for (int m = 0; m < packAnalog.packs[0].TemperatureNum; m++)
										{
											if (m < packAnalog.packs[0].TemperatureNum - 2)
											{
												BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (m + 1).ToString(), Math.Round(((double)packAnalog.packs[0].Temperatures[m] - 2730.0) * 0.1, 1)));
											}
											else if (m == packAnalog.packs[0].TemperatureNum - 2)
											{
												BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[m] - 2730.0) * 0.1, 1)));
											}
											else if (m == packAnalog.packs[0].TemperatureNum - 1)
											{
												BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)packAnalog.packs[0].Temperatures[m] - 2730.0) * 0.1, 1)));
											}
										}
									});
								}
								// After a reply is accepted, CurrentMonitoringData is set to the
								// selected pack's entry.
								BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
								// Resetting communication and setting Analysed happen only on the
								// accepted path. Both rejection branches leave them untouched.
								SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
								SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
							}
						}
						else
						{
							// This branch runs when parsing gave no first pack. It is logged only
							// when SysConfig.Log is on and counts as a failure, like the
							// plausibility rejection.
							if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
							{
								LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
							}
							BMSInstance.IsRun = RunStatusEnum.Fail;
							SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
						}
					}
					break;
				case 68:
					if (_rpack.Bytes != null)
					{
						try
						{
							// The whole alarm decode is inside try, so any exception while parsing
							// or applying it falls through to the same failure handling as an
							// empty parse.
							PACKAlarms packAlarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
							if (packAlarms != null && packAlarms.packs[0] != null)
							{
								BMSInstance.VAlarm = packAlarms.packs[0].PACKAllVoltage;
								// The two equalisation bytes are expanded into one flag per cell
								// position, read by the same index as SingleBatteryAlarms below.
								bool[] isBalancedArray = this.BalancedStatus2Array(new byte[]
								{
									packAlarms.packs[0].EqualisationStates1,
									packAlarms.packs[0].EqualisationStates2
								});
								// Per-cell alarms and balance flags are applied only when the
								// alarm array's length equals the current cell list's count. After
								// a change in cell count, they are skipped until the analog reply
								// has rebuilt the list to match.
								if (packAlarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == (int)packAlarms.packs[0].SingleBatteryAlarms.Length)
								{
									for (int i = 0; i < (int)packAlarms.packs[0].SingleBatteryAlarms.Length; i++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packAlarms.packs[0].SingleBatteryAlarms[i];
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = isBalancedArray[i];
									}
								}
								// The same length match applies to temperatures, and the count
								// includes the MOS and ENV entries at the end of the list.
								if (packAlarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == (int)packAlarms.packs[0].TemperatureAlarms.Length)
								{
									for (int j = 0; j < (int)packAlarms.packs[0].TemperatureAlarms.Length; j++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[j].Alarm = packAlarms.packs[0].TemperatureAlarms[j];
									}
								}
								// Single-bit flags. Bit 7 of ProtectStates2 means fully charged.
								// In InstructionsStates, bit 1 is the charge MOS, bit 2 the
								// discharge MOS, bit 7 the heater, bit 5 AC in and bit 0 limit.
								// For example, InstructionsStates 0x86 sets charge MOS, discharge
								// MOS and heater.
								BMSInstance.PackStates.FullyCharge = ((packAlarms.packs[0].ProtectStates2 & 128) == 128);
								BMSInstance.PackStates.UpdateChargeMOSState((packAlarms.packs[0].InstructionsStates & 2) == 2);
								BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarms.packs[0].InstructionsStates & 4) == 4);
								BMSInstance.PackStates.Heater = ((packAlarms.packs[0].InstructionsStates & 128) == 128);
								BMSInstance.PackStates.ACin = ((packAlarms.packs[0].InstructionsStates & 32) == 32);
								BMSInstance.PackStates.Limit = ((packAlarms.packs[0].InstructionsStates & 1) == 1);
								// Charge and discharge direction come from the sign of the current
								// stored by the last accepted analog reply, not from this packet.
								// A current of exactly 0 clears both.
								BMSInstance.PackStates.NomalChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0.0);
								BMSInstance.PackStates.NomalDisChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0.0);
								// Two control bits are inverted: a set bit 5 disables the LED
								// alarm and a set bit 4 disables the limit, while a set bit 0
								// enables the beeper. ControlStates 0x21 gives LED off, limit on
								// and beep on.
								BMSInstance.PackStates.UpdateLEDAlarmEnable((packAlarms.packs[0].ControlStates & 32) != 32);
								BMSInstance.PackStates.UpdateLimitEnable((packAlarms.packs[0].ControlStates & 16) != 16);
								BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarms.packs[0].ControlStates & 1) == 1);
								// The fault, protection and warning texts are kept per pack,
								// indexed by SelectPack - 1, and then mirrored into the Current*
								// fields that show the selected pack.
								BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = this.GetFaultStr(packAlarms.packs[0].ErrStates, packAlarms.packs[0].ErrStates2);
								BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = this.GetProtectStr(packAlarms.packs[0].ProtectStates1, packAlarms.packs[0].ProtectStates2, new byte?(packAlarms.packs[0].InstructionsStates));
								BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = this.GetAlarmStr(packAlarms.packs[0].AlarmStates1, packAlarms.packs[0].AlarmStates2);
								BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
								BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
								BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
								// A monitoring row is recorded only when parallel monitoring is on
								// and the request's first PACKCOMMAND byte equals SelectPack. It
								// also needs one of three cases: polling is off, the selected pack
								// differs from the last recorded one, or there is only one pack.
								// While polling several packs, a repeated reply for the same pack
								// therefore adds no row.
								if (BMSInstance.ParallerMonitoringEnable && (!BMSInstance.IsPolling || (BMSInstance.SelectPack != this.pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)) && (int)_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
								{
									// Remembering the pack is what suppresses duplicate rows for
									// the same pack on later polls.
									this.pack = BMSInstance.SelectPack;
									TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
									// The GenColumn message is sent only once per TaskManager
									// instance, guarded by GenedColumn.
									if (!taskManager.GenedColumn)
									{
										Messenger.Default.Send<object>(new object(), "GenColumn");
										taskManager.GenedColumn = true;
									}
									SinglePackData singlePackData = new SinglePackData();
									singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
									// Row numbers are 1-based and follow the current count of
									// SinglePackDatas. A row still queued for the UI is not yet
									// counted.
									singlePackData.Index = BMSInstance.SinglePackDatas.Count<SinglePackData>() + 1;
									singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
									singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
									// The timestamp is local time in the current culture's default
									// format.
									singlePackData.DataTime = DateTime.Now.ToString();
									singlePackData.PackNo = BMSInstance.SelectPack;
									singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
									singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
									singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
									singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
									singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
									singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
									singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
									// Cell voltages and temperatures are copied from the lists as
									// they stand now. An analog-reply rebuild still queued on the
									// UI thread is not reflected.
									foreach (SingleBatteryVoltage voltage in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
									{
										singlePackData.SingleBMSVoltages.Add(voltage.Voltage);
									}
									foreach (TemperatureInfo temperature in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
									{
										singlePackData.Temperatures.Add(temperature.Temperature);
									}
									if (BMSInstance.Write2DBEnable)
									{
										// The database table is created once, named from the
										// current time as yyyyMMddHHmmss, with column counts taken
										// from this first row. Later rows are inserted into the
										// same table.
										if (!taskManager.CreatedTable)
										{
											taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
											taskManager.CreateTable(singlePackData.SingleBMSVoltages.Count<double>(), 
												singlePackData.Temperatures.Count<double>());
											taskManager.CreatedTable = true;
										}
										// The row is written to the database before it is queued
										// for display.
										taskManager.InsertData(singlePackData);
									}
									// The row is added on the UI thread, and ScrollLast is sent
									// after the add so the view can move to the new row.
									DispatcherHelper.CheckBeginInvokeOnUI(delegate
									{
										BMSInstance.SinglePackDatas.Add(singlePackData);
										Messenger.Default.Send<object>(new object(), "ScrollLast");
									});
								}
								// Communication and Analysed are reset only after the whole alarm
								// update has finished without error.
								SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
								SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
							}
							else
							{
								// This branch runs when the parsed alarm result has no first pack.
								// It is handled the same way as an exception: optional log, IsRun
								// Fail and errIndex increment.
								if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
								{
									LogHelper.WriteLog("解析44命令失败,丢弃");
								}
								BMSInstance.IsRun = RunStatusEnum.Fail;
								SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
							}
						}
						catch (Exception ex)
						{
							// The exception text is appended to the log line only when logging is
							// enabled. Otherwise the failure is recorded only through IsRun and
							// errIndex.
							if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
							{
								LogHelper.WriteLog("解析44命令失败,丢弃" + ex.ToString());
							}
							BMSInstance.IsRun = RunStatusEnum.Fail;
							SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
						}
					}
					break;
				case 193:
					// The version reply is accepted only at exactly 20 bytes. Other lengths leave
					// communication and Analysed unchanged.
					if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						// NUL padding and every space are removed, so "AB 12" followed by NULs
						// becomes "AB12".
						string softwareVersion = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\0", "").Replace(" ", "");
						BMSInstance.SoftWareVersion = softwareVersion;
					}
					break;
				case 198:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						// A payload shorter than 10 bytes is still marked as analysed but sets no
						// version.
						if (_rpack.Bytes.Length < 10)
						{
							break;
						}
						// The last 10 bytes are the hardware text and everything before them is
						// the software text. A 30-byte payload gives 20 software bytes and
						// hardware bytes 20 to 29. A 10-byte payload gives an empty software text.
						int softwareLength = _rpack.Bytes.Length - 10;
						string softwareVersion2 = (Encoding.ASCII.GetString(_rpack.Bytes, 0, softwareLength) ?? "").Replace("\0", "").Replace(" ", "");
						BMSInstance.PACESoftWareVersion = softwareVersion2;
						string hardWareVersion = (Encoding.ASCII.GetString(_rpack.Bytes, softwareLength, 10) ?? "").Replace("\0", "").Replace(" ", "");
						BMSInstance.HardwareVersion = hardWareVersion;
					}
					break;
				case 194:
					// Accepted only at exactly 40 bytes. How much is read depends on InfoLen
					// halved, capped at 40.
					if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						// With an InfoLen of 80, length is 40: the first 20 bytes give BMSInfo and
						// the next 20 give PACKInfo. With an InfoLen of 40, length is 20, so only
						// BMSInfo is set.
						int length = Math.Min(_rpack.InfoLen / 2, _rpack.Bytes.Length);
						bool hasPackVersion = false;
						int len = length - 20;
						string bmsVersion = string.Empty;
						string packVersion = string.Empty;
						for (int k = 0; k < length; k++)
						{
							// Each character is taken from an ASCII decode of the whole payload,
							// so any byte above 127 appears as '?'.
							if (k <= 19)
							{
								string ch = Encoding.ASCII.GetString(_rpack.Bytes).Substring(k, 1);
								bmsVersion += ch;
							}
							else
							{
								hasPackVersion = true;
								if (k - 20 < len)
								{
									string ch2 = Encoding.ASCII.GetString(_rpack.Bytes).Substring(k, 1);
									packVersion += ch2;
								}
							}
						}
						bmsVersion = (bmsVersion ?? "").Replace("\0", "").Replace(" ", "");
						// PACKInfo is written only when the read went past byte 20. Otherwise it
						// keeps its previous value.
						if (hasPackVersion)
						{
							packVersion = (packVersion ?? "").Replace("\0", "").Replace(" ", "");
							BMSInstance.PACKInfo = packVersion;
						}
						BMSInstance.BMSInfo = bmsVersion;
					}
					break;
				case 161:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						// An empty payload ends board-record reading: IsReadBoardRecords is
						// cleared and polling resumes.
						if (_rpack.Bytes.Length == 0)
						{
							TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
							BMSInstance.IsReadBoardRecords = false;
							taskManager.ContinuePolling(true);
							return;
						}
						try
						{
							byte[] bytes = _rpack.Bytes;
							// One stored record becomes one row for the selected pack. Fields are
							// read in a fixed order, with index advancing by one for each byte.
							SinglePackData data = new SinglePackData
							{
								PackNo = BMSInstance.SelectPack
							};
							int index = 0;
							string text = string.Empty;
							// The record time is built from six bytes: year + 2000, month, day,
							// hour, minute, second. They are not zero-padded, so a minute byte of
							// 7 prints as "7".
							text += (bytes[index++] + 2000);
							text += "-";
							text += bytes[index++];
							text += "-";
							text += bytes[index++];
							text += " ";
							text += bytes[index++];
							text += ":";
							text += bytes[index++];
							text += ":";
							text += bytes[index++];
							data.DataTime = text;
							// Board rows are numbered from 1 by the current count of BoardData.
							data.Index = BMSInstance.BoardData.Count<SinglePackData>() + 1;
							// Next comes a cell count N followed by N big-endian 16-bit values,
							// then a sensor count M followed by M 16-bit readings.
							int voltageCount = (int)bytes[index++];
							for (int v = 0; v < voltageCount; v++)
							{
								// High byte first: 0x0C, 0xE4 gives 3300. Cell values are stored
								// unscaled.
								data.SingleBMSVoltages.Add((double)((ushort)((int)bytes[index++] << 8) + (int)bytes[index++]));
							}
							int temperatureCount = (int)bytes[index++];
							for (int t = 0; t < temperatureCount; t++)
							{
								// Same conversion as the live readings: a raw value of 2980 gives
								// 25.0. No rounding is applied here.
								double temperature = ((double)((ushort)((int)bytes[index++] << 8) + (int)bytes[index++]) - 2730.0) / 10.0;
								data.Temperatures.Add(temperature);
							}
							// The current is cast to short, so it is signed: 0xFF, 0x38 gives
							// -200, which becomes -2.0.
							data.Current = (double)((short)((int)bytes[index++] << 8) + (int)bytes[index++]) / 100.0;
							data.TotalVoltage = (double)((ushort)((int)bytes[index++] << 8) + (int)bytes[index++]) / 1000.0;
							// Both capacities are scaled up by 10. A raw value of 500 gives 5000.
							data.RemainingCapacity = (double)((ushort)((int)bytes[index++] << 8) + (int)bytes[index++]) * 10.0;
							data.FullCapacity = (double)((ushort)((int)bytes[index++] << 8) + (int)bytes[index++]) * 10.0;
							// SOC is remaining over full as a whole percentage, clamped to 0 to
							// 100. Remaining 5000 and full 10000 give 50. A full capacity of 0
							// with a nonzero remaining capacity gives infinity, which clamps to
							// 100.
							double soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100.0, 0);
							if (soc > 100.0)
							{
								soc = 100.0;
							}
							if (soc < 0.0)
							{
								soc = 0.0;
							}
							data.SOC = soc;
							// The six status bytes follow in this order and close the record. Any
							// field read beyond the payload throws and ends reading in the catch
							// below.
							byte protectStates1 = bytes[index++];
							byte protectStates2 = bytes[index++];
							byte errStates = bytes[index++];
							byte alarmStates1 = bytes[index++];
							byte alarmStates2 = bytes[index++];
							byte instructionsStates = bytes[index++];
							// Max and Min throw on a record with zero cells. That exception is
							// caught below and ends reading.
							data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
							data.SingleMinVoltage = data.SingleBMSVoltages.Min();
							data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
							// A board record carries one fault byte, so the second fault byte is
							// passed as 0.
							data.ErrMsg = this.GetFaultStr(errStates, 0);
							data.ProtectMsg = this.GetProtectStr(protectStates1, protectStates2, new byte?(instructionsStates));
							data.WarnningMsg = this.GetAlarmStr(alarmStates1, alarmStates2);
							// The column layout message carries the cell and sensor counts of this
							// record. This code does not set isGenedSaveRecordsCloumn, so the
							// message is sent for every record while it stays false.
							if (!BMSInstance.isGenedSaveRecordsCloumn)
							{
								Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count<double>(), data.Temperatures.Count<double>()), "GenBoardColumn");
							}
							// The row is added on the UI thread, followed by ScrollLast1 for the
							// board view.
							DispatcherHelper.CheckBeginInvokeOnUI(delegate ()
							{
								BMSInstance.BoardData.Add(data);
								Messenger.Default.Send<object>(new object(), "ScrollLast1");
							});
						}
						catch (Exception)
						{
							// Any decoding failure ends board-record reading the same way as an
							// empty payload, so a truncated record stops the read-out instead of
							// leaving it waiting.
							TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
							BMSInstance.IsReadBoardRecords = false;
							taskManager.ContinuePolling(true);
						}
					}
					else
					{
						// A null payload for this command also ends reading and resumes polling.
						TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
						BMSInstance.IsReadBoardRecords = false;
						taskManager.ContinuePolling(true);
					}
					break;
				case 177:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// Six bytes are needed for the clock. A shorter payload is marked analysed
						// but leaves BMSTime unchanged.
						if (bytes.Length < 6)
						{
							break;
						}
						string bmsTime = string.Empty;
						// Unlike board records, each clock part after the year is zero-padded to
						// two digits, so a month byte of 3 prints as "03".
						bmsTime += (bytes[index++] + 2000);
						bmsTime += "-";
						bmsTime += bytes[index++].ToString("D2");
						bmsTime += "-";
						bmsTime += bytes[index++].ToString("D2");
						bmsTime += " ";
						bmsTime += bytes[index++].ToString("D2");
						bmsTime += ":";
						bmsTime += bytes[index++].ToString("D2");
						bmsTime += ":";
						bmsTime += bytes[index++].ToString("D2");
						BMSInstance.BMSTime = bmsTime;
						// ShowSuccess is raised for one second on a thread-pool thread, and the
						// sleep does not block this method.
						Task.Factory.StartNew(delegate ()
						{
							BMSInstance.ShowSuccess = true;
							Thread.Sleep(1000);
							BMSInstance.ShowSuccess = false;
						});
					}
					break;
				case 208:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						// A nonzero num is treated as a failed step: ShowExecuting is cleared and
						// ShowErr shows for two seconds in the background.
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The progress text is set even when the step failed. This reply is the
						// write step counted as 1 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/14)";
					}
					break;
				case 209:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 1 of 14 fills FormCfg1[0]. If num is nonzero,
						// parsing still goes ahead when there are enough bytes.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// The layout is 8 bytes: enable byte, three big-endian words (warning,
						// protect, recovery) and one delay byte.
						if (bytes.Length < 8)
						{
							break;
						}
						BMSInstance.FormCfg1[0].IsEnable = (bytes[index++] != 0);
						// Each word is divided by 1000 and rounded to two decimals before being
						// passed on as text. Bytes 0x0E, 0x10 give 3600, which becomes "3.6".
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[0].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
						byte delay = bytes[index++];
						// The delay byte is multiplied by 100, so 30 becomes "3000".
						BMSInstance.FormCfg1[0].SetProtectionDelayValue((delay * 100).ToString());
					}
					break;
				case 210:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 2 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/14)";
					}
					break;
				case 211:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 2 of 14 fills FormCfg1[1], with the same 8-byte
						// layout and scaling as FormCfg1[0].
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 8)
						{
							break;
						}
						BMSInstance.FormCfg1[1].IsEnable = (bytes[index++] != 0);
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[1].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
						byte delay = bytes[index++];
						BMSInstance.FormCfg1[1].SetProtectionDelayValue((delay * 100).ToString());
					}
					break;
				case 212:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 4 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/14)";
					}
					break;
				case 213:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 4 of 14 fills FormCfg1[2].
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 8)
						{
							break;
						}
						BMSInstance.FormCfg1[2].IsEnable = (bytes[index++] != 0);
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[2].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
						byte delay = bytes[index++];
						BMSInstance.FormCfg1[2].SetProtectionDelayValue((delay * 100).ToString());
					}
					break;
				case 214:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 3 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/14)";
					}
					break;
				case 215:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 3 of 14 fills FormCfg1[3], the last of the four
						// FormCfg1 entries.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 8)
						{
							break;
						}
						BMSInstance.FormCfg1[3].IsEnable = (bytes[index++] != 0);
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[3].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
						byte delay = bytes[index++];
						BMSInstance.FormCfg1[3].SetProtectionDelayValue((delay * 100).ToString());
					}
					break;
				case 112:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 5 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/14)";
					}
					break;
				case 113:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 5 of 14 fills Configs[0] to [11] of BmsCfgs[0].
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// The 15-byte layout is: one byte, two words, eight bytes and a final word
						// (1 + 2 + 2 + 8 + 2).
						if (bytes.Length < 15)
						{
							break;
						}
						byte firstValue = bytes[index++];
						BMSInstance.BmsCfgs[0].Configs[0].SetValue(firstValue);
						ushort scaledValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						// Only this word is scaled, divided by 10, so a raw value of 35 becomes
						// 3.5.
						BMSInstance.BmsCfgs[0].Configs[1].SetValue(scaledValue / 10.0);
						ushort wordValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[0].Configs[2].SetValue(wordValue);
						// Configs[3] to [10] each take one raw byte, in order.
						for (int i = 3; i <= 10; i++)
						{
							byte byteValue = bytes[index++];
							BMSInstance.BmsCfgs[0].Configs[i].SetValue(byteValue);
						}
						ushort lastValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[0].Configs[11].SetValue(lastValue);
					}
					break;
				case 114:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 6 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/14)";
					}
					break;
				case 115:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 6 of 14 needs only one byte.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 1)
						{
							break;
						}
						byte value = bytes[index++];
						// One byte × 100 goes into BmsCfgs[2].Configs[0], the entry that command
						// 114 sends.
						BMSInstance.BmsCfgs[2].Configs[0].SetValue(value * 100);
					}
					break;
				case 220:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 8 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/14)";
					}
					break;
				case 221:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 8 of 14 fills two temperature threshold sets,
						// FormCfg2[0] and FormCfg2[2], from one payload.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// The 13-byte layout is one enable byte followed by six big-endian words:
						// three for the first set and three for the second.
						if (bytes.Length < 13)
						{
							break;
						}
						BMSInstance.FormCfg2[0].IsEnable = (bytes[index++] != 0);
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						// Each word is divided by 10, rounded to two decimals, and then 273 is
						// subtracted. A raw value of 2980 becomes "25".
						BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
						// The second set has no enable byte of its own and copies the first set's
						// flag.
						BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
						ushort warnningValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((double)warnningValue2 / 10.0, 2) - 273.0).ToString());
						ushort protectValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((double)protectValue2 / 10.0, 2) - 273.0).ToString());
						ushort recoveryValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((double)recoveryValue2 / 10.0, 2) - 273.0).ToString());
					}
					break;
				case 222:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 9 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/14)";
					}
					break;
				case 223:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 9 of 14 fills FormCfg2[1] and FormCfg2[3] with
						// the same 13-byte layout.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 13)
						{
							break;
						}
						BMSInstance.FormCfg2[1].IsEnable = (bytes[index++] != 0);
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
						// FormCfg2[3] takes its enable flag from FormCfg2[1].
						BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
						ushort warnningValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((double)warnningValue2 / 10.0, 2) - 273.0).ToString());
						ushort protectValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((double)protectValue2 / 10.0, 2) - 273.0).ToString());
						ushort recoveryValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((double)recoveryValue2 / 10.0, 2) - 273.0).ToString());
					}
					break;
				case 226:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 7 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/14)";
					}
					break;
				case 227:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 7 of 14 fills Configs[3] and [4] of BmsCfgs[2].
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 3)
						{
							break;
						}
						// The word is read as signed and stored as its absolute value, so 0xFF,
						// 0x9C (-100) becomes 100.
						short currentValue = (short)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[2].Configs[3].SetValue((double)Math.Abs(currentValue));
						byte timeValue = bytes[index++];
						// The time byte is multiplied by 25, so 4 becomes 100.
						BMSInstance.BmsCfgs[2].Configs[4].SetValue((double)(timeValue * 25));
					}
					break;
				case 228:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 10 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/14)";
					}
					break;
				case 229:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 10 of 14 stores one byte times 25 in
						// BmsCfgs[2].Configs[1].
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 1)
						{
							break;
						}
						byte value = bytes[index];
						BMSInstance.BmsCfgs[2].Configs[1].SetValue((double)(value * 25));
					}
					break;
				case 168:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 12 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/14)";
					}
					break;
				case 160:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 12 of 14 fills Configs[2] and [3] of
						// BmsCfgs[3].
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 4)
						{
							break;
						}
						// The first word is divided by 1000, so 3650 becomes 3.65. The second word
						// is stored unscaled.
						ushort voltageValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)voltageValue / 1000.0);
						ushort timeValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[3].Configs[3].SetValue((double)timeValue);
					}
					break;
				case 181:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 11 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/14)";
					}
					break;
				case 182:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 11 of 14 fills Configs[0] and [1] of
						// BmsCfgs[3], with the same layout as command 160.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 4)
						{
							break;
						}
						ushort voltageValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)voltageValue / 1000.0);
						ushort timeValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[3].Configs[1].SetValue((double)timeValue);
					}
					break;
				case 174:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 7 of 14, the same progress text that command
						// 226 uses.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/14)";
					}
					break;
				case 175:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 7 of 14 fills BmsCfgs[1].
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// The 5-byte layout is a word divided by 1000, an unscaled word, and one
						// byte.
						if (bytes.Length < 5)
						{
							break;
						}
						ushort voltageValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)voltageValue / 1000.0);
						ushort wordValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.BmsCfgs[1].Configs[1].SetValue((double)wordValue);
						byte byteValue = bytes[index++];
						BMSInstance.BmsCfgs[1].Configs[2].SetValue((double)byteValue);
					}
					break;
				case 224:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The write step counted as 13 of 14.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/14)";
					}
					break;
				case 225:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowExecuting = false;
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						// The read step counted as 13 of 14 fills only FormCfg2[4]: an enable byte
						// and three temperature words, with the same scaling as command 221.
						BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/14)";
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 7)
						{
							break;
						}
						BMSInstance.FormCfg2[4].IsEnable = (bytes[index++] != 0);
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
					}
					break;
				case 230:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						// This is the last write step, so ShowExecuting is cleared whatever num
						// is, and ReadStatu is emptied instead of showing a step count.
						BMSInstance.ShowExecuting = false;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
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
				case 231:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						// This is the last read step, so ShowExecuting is cleared here already,
						// and the error task only toggles ShowErr.
						BMSInstance.ShowExecuting = false;
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
						}
						BMSInstance.ReadStatu = string.Empty;
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 13)
						{
							break;
						}
						// Enable and the first three words go to FormCfg2[6], then FormCfg2[5]
						// copies that enable and takes the last three words.
						BMSInstance.FormCfg2[6].IsEnable = (bytes[index++] != 0);
						ushort warnningValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
						ushort protectValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
						ushort recoveryValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
						BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
						ushort warnningValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((double)warnningValue2 / 10.0, 2) - 273.0).ToString());
						ushort protectValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((double)protectValue2 / 10.0, 2) - 273.0).ToString());
						ushort recoveryValue2 = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((double)recoveryValue2 / 10.0, 2) - 273.0).ToString());
					}
					break;
				case 166:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// Three big-endian words, each multiplied by 10, go into SystemCfgs[5].
						// Raw 25 becomes 250. Success is then shown for one second.
						if (bytes.Length < 6)
						{
							break;
						}
						ushort firstValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.SystemCfgs[5].Configs[0].SetValue = firstValue * 10;
						ushort secondValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.SystemCfgs[5].Configs[1].SetValue = secondValue * 10;
						ushort thirdValue = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.SystemCfgs[5].Configs[2].SetValue = thirdValue * 10;
						Task.Factory.StartNew(delegate ()
						{
							BMSInstance.ShowSuccess = true;
							Thread.Sleep(1000);
							BMSInstance.ShowSuccess = false;
						});
					}
					break;
				case 237:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 2)
						{
							break;
						}
						// A single unscaled word goes into SystemCfgs[3].Configs[0], followed by
						// the one-second success flag.
						ushort value = (ushort)((bytes[index++] << 8) + bytes[index++]);
						BMSInstance.SystemCfgs[3].Configs[0].SetValue = value;
						Task.Factory.StartNew(delegate ()
						{
							BMSInstance.ShowSuccess = true;
							Thread.Sleep(1000);
							BMSInstance.ShowSuccess = false;
						});
					}
					break;
				case 235:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// Only an exactly 3-byte payload is applied, in the order CAN protocol,
						// RS485 protocol, mode.
						if (bytes.Length == 3)
						{
							BMSInstance.ProtocolSetting.CanProtocol = (int)bytes[index++];
							BMSInstance.ProtocolSetting.RS485Protocol = (int)bytes[index++];
							BMSInstance.ProtocolSetting.Mode = (int)bytes[index++];
						}
						else
						{
							// Any other length sets all three to -1 through the chained
							// assignment.
							BMSInstance.ProtocolSetting.CanProtocol = (BMSInstance.ProtocolSetting.RS485Protocol = (BMSInstance.ProtocolSetting.Mode = -1));
						}
					}
					break;
				case 96:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						if (bytes.Length < 1)
						{
							break;
						}
						// The layout is a CAN count and that many serial bytes, then an RS485
						// count and its serial bytes. For example, {2, 5, 7, 1, 3} gives CAN
						// serials 5 and 7 and RS485 serial 3.
						byte canCount = bytes[index++];
						BMSInstance.CANProtocolNumber = (byte)canCount;
						for (int l = 0; l < (int)canCount && index < bytes.Length; l++)
						{
							// Items are appended to the existing lists, which are not cleared
							// here. Each loop also stops at the end of the payload, so a short
							// list is cut off without error.
							BMSInstance.CANProtocolList.Add(new ProtocolItem(bytes[index++]));
						}
						// When the payload ends after the CAN list, the RS485 count and list are
						// left unchanged.
						if (index >= bytes.Length)
						{
							break;
						}
						byte rs485Count = bytes[index++];
						BMSInstance.RS485ProtocolNumber = (byte)rs485Count;
						for (int m = 0; m < (int)rs485Count && index < bytes.Length; m++)
						{
							BMSInstance.RS485ProtocolList.Add(new ProtocolItem(bytes[index++]));
						}
					}
					break;
				case 97:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						byte[] bytes = _rpack.Bytes;
						int position = 0;
						string str = string.Empty;
						if (bytes.Length < 1)
						{
							break;
						}
						// The first byte is the number of names in this reply, and position tracks
						// how far the name search has moved through the payload.
						byte count = bytes[position++];
						// The requested serials come from the request bytes after the first three.
						// PACKCOMMAND[1] selects the list (0 for CAN, 1 for RS485), and
						// PACKCOMMAND[2] must equal the reply's count.
						byte[] serials = _rpack.PACKCOMMAND.Skip(3).ToArray<byte>();
						if (_rpack.PACKCOMMAND[1] == 0 && count == _rpack.PACKCOMMAND[2])
						{
							// Each requested serial is matched to its list entry by
							// ProtocolSerial, and the name is written at that entry's position in
							// the list.
							int i = 0;
							while (i < (int)count && i < serials.Length)
							{
								ProtocolItem item = BMSInstance.CANProtocolList.First((ProtocolItem n) => n.ProtocolSerial == serials[i]);
								int itemIndex = BMSInstance.CANProtocolList.IndexOf(item);
								// The serial byte is searched for from the current position
								// onward. When it is not found, the entry's name is set to null
								// and position does not move.
								int start = Array.IndexOf<byte>(bytes, serials[i], position);
								if (start == -1)
								{
									BMSInstance.CANProtocolList[itemIndex].ProtocolName = null;
								}
								else
								{
									position = start;
									// The name runs from the byte after the serial up to the next
									// 0 byte, or to the end of the payload. For {2, 5, 'A', 'B',
									// 0, 7, 'C', 0} with serials 5 and 7, the names are "AB" and
									// "C".
									int end = Array.IndexOf<byte>(bytes, 0, position + 1);
									if (end == -1)
									{
										end = bytes.Length;
									}
									position = end;
									byte[] NameUnicode = bytes.Skip(start + 1).Take(end - start - 1).ToArray<byte>();
									// When the first name byte is 0xE0 to 0xEF, the bytes are
									// decoded as UTF-8. Otherwise they are decoded with the GB2312
									// code page. An empty name goes the GB2312 way and gives an
									// empty string.
									if (BitConverter.ToString(NameUnicode).Replace("-", "").StartsWith("E"))
									{
										str = Encoding.UTF8.GetString(NameUnicode);
									}
									else
									{
										str = Encoding.GetEncoding("GB2312").GetString(NameUnicode);
									}
									BMSInstance.CANProtocolList[itemIndex].ProtocolName = str;
								}
								i++;
							}
						}
						else if (_rpack.PACKCOMMAND[1] == 1 && count == _rpack.PACKCOMMAND[2])
						{
							// The RS485 branch follows the same search and decoding steps, writing
							// into RS485ProtocolList.
							int i = 0;
							while (i < (int)count && i < serials.Length)
							{
								ProtocolItem item2 = BMSInstance.RS485ProtocolList.First((ProtocolItem n) => n.ProtocolSerial == serials[i]);
								int itemIndex2 = BMSInstance.RS485ProtocolList.IndexOf(item2);
								int start2 = Array.IndexOf<byte>(bytes, serials[i], position);
								if (start2 == -1)
								{
									BMSInstance.RS485ProtocolList[itemIndex2].ProtocolName = null;
								}
								else
								{
									position = start2;
									int end2 = Array.IndexOf<byte>(bytes, 0, position + 1);
									if (end2 == -1)
									{
										end2 = bytes.Length;
									}
									position = end2;
									byte[] NameUnicode2 = bytes.Skip(start2 + 1).Take(end2 - start2 - 1).ToArray<byte>();
									if (BitConverter.ToString(NameUnicode2).Replace("-", "").StartsWith("E"))
									{
										str = Encoding.UTF8.GetString(NameUnicode2);
									}
									else
									{
										str = Encoding.GetEncoding("GB2312").GetString(NameUnicode2);
									}
									BMSInstance.RS485ProtocolList[itemIndex2].ProtocolName = str;
								}
								i++;
							}
						}
					}
					break;
				case 98:
					if (_rpack.Bytes != null)
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						byte[] bytes = _rpack.Bytes;
						int index = 0;
						// An exactly 2-byte payload holds the active CAN serial and the active
						// RS485 serial. Each is turned into its index within the matching list.
						if (bytes.Length == 2)
						{
							byte canSerial = bytes[index++];
							for (int i = 0; i < BMSInstance.CANProtocolList.Count<ProtocolItem>(); i++)
							{
								// Only the first matching entry is used. When no entry has that
								// serial, the setting keeps its previous value.
								if (BMSInstance.CANProtocolList[i].ProtocolSerial == (int)canSerial)
								{
									BMSInstance.ProtocolSetting.CanProtocol = i;
									break;
								}
							}
							byte rs485Serial = bytes[index++];
							for (int i = 0; i < BMSInstance.RS485ProtocolList.Count<ProtocolItem>(); i++)
							{
								if (BMSInstance.RS485ProtocolList[i].ProtocolSerial == (int)rs485Serial)
								{
									BMSInstance.ProtocolSetting.RS485Protocol = i;
									break;
								}
							}
							// Mode is set to -2 after this reply in both branches.
							BMSInstance.ProtocolSetting.Mode = -2;
						}
						else
						{
							// A payload of any other length marks both protocol selections as -1.
							BMSInstance.ProtocolSetting.CanProtocol = -1;
							BMSInstance.ProtocolSetting.RS485Protocol = -1;
							BMSInstance.ProtocolSetting.Mode = -2;
						}
					}
					break;
				default:
					if (_rpack.Bytes != null)
					{
						// For any command not listed above, a nonzero num shows ShowErr for two
						// seconds and returns without resetting communication or setting Analysed.
						if ((int)_rpack.num != 0)
						{
							Task.Factory.StartNew(delegate ()
							{
								BMSInstance.ShowErr = true;
								Thread.Sleep(2000);
								BMSInstance.ShowErr = false;
							});
							return;
						}
						// A zero num counts as success: the reply is marked analysed and
						// ShowSuccess shows for one second.
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						Task.Factory.StartNew(delegate ()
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
