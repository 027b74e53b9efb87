/*
 * Turns each reply frame received over the serial link into application state. AnalyseData
 * switches on the frame's command byte and writes the decoded values into the shared BMSInstance
 * model and into the TaskManager and ConfigManager instances taken from the SimpleIoc container.
 * Multi-byte fields are read big-endian, high byte first, by advancing a running offset. Per-cell
 * alarms from command 68 are applied only after a command 66 reply has built cell and temperature
 * lists of matching size. Settings replies update a progress text numbered out of 15, and
 * board-record replies (161) fill a list until an empty frame ends the read and resumes polling.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net.Core;
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace RalvaTix.Protocals
{
	public partial class HS_PACE_232_DC_V1 : RS232Protocal
	{
		/// <summary>
		/// Dispatches on _rpack.cmd, and most branches do nothing when Bytes is null. A handled
		/// reply sets TaskManager.communication to 0 and Analysed to true. A rejected live or alarm
		/// frame instead sets IsRun to Fail and increments errIndex. Data for the selected pack
		/// always goes to MonitoringData[SelectPack - 1], so SelectPack is used as a 1-based number
		/// and must be at least 1.
		/// </summary>
		public override void AnalyseData(RecivePack _rpack)
		{
			byte cmd = _rpack.cmd;
			double voltageSum;
			// number is a scratch integer. Several branches reuse it for the year and for delay
			// conversions before calling ToString.
			int number;
			switch (cmd)
			{
			// Only Bytes[0] is passed to InitPACKS. Any further payload bytes are ignored, and the
			// reply is then marked handled.
			case 144:
				if (_rpack.Bytes != null)
				{
					BMSInstance.InitPACKS(_rpack.Bytes[0]);
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					return;
				}
				break;
			// Live values for the selected pack. Only the first parsed pack, packs[0], is used,
			// even when PACKAnalog yields more.
			case 66:
			{
				if (_rpack.Bytes != null)
				{
					// The second argument is true only when PACKCOMMAND[0] is 255.
					PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == byte.MaxValue, _rpack.adr, _rpack.InfoLen);
					int packIndex = 0;
					// If the parse produces no first pack, control skips this block and reaches
					// the logging and failure path at its end.
					if (analog != null && analog.packs != null && analog.packs.Length > packIndex && analog.packs[packIndex] != null)
					{
						// CurrentAdr is updated before validation, so it changes even when the
						// voltage check below rejects the frame.
						BMSInstance.CurrentAdr = _rpack.adr;
						// Sanity check: the sum of the cell voltages must lie strictly within 80%
						// to 120% of the reported pack total. For example, a PackAllVoltage of
						// 52000 accepts sums between 41600 and 62400. A sum of 51800 passes and a
						// sum of 30000 is rejected.
						voltageSum = 0.0;
						foreach (double cellVoltage in analog.packs[packIndex].SingleBatteryVoltages)
						{
							voltageSum += cellVoltage;
						}
						if (voltageSum < (double)analog.packs[packIndex].PackAllVoltage * 0.8 || voltageSum > (double)analog.packs[packIndex].PackAllVoltage * 1.2)
						{
							if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
							{
								LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
							}
							// A rejected frame returns before any MonitoringData field is written,
							// so the previous readings stay in place. Only the failure status and
							// the error count change.
							BMSInstance.IsRun = RunStatusEnum.Fail;
							SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
							return;
						}
						// Totals are scaled here: voltage is divided by 1000 and current by 100,
						// so 52000 becomes 52.0 and 1250 becomes 12.5. SOH, SOC, cycles and both
						// capacities are copied without scaling.
						BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = (double)analog.packs[packIndex].PackAllVoltage / 1000.0;
						BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = (double)analog.packs[packIndex].PackCurrent / 100.0;
						BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[packIndex].SOH;
						BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[packIndex].SOC;
						BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[packIndex].Cycles;
						BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[packIndex].PackRemainingCapacity;
						BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[packIndex].PackFullyCapacity;
						// The cell list is rebuilt only when the frame reports at least one cell.
						// With zero cells, the old list and the max, min and difference fields
						// keep their previous values.
						if (analog.packs[packIndex].BatteryNum > 0)
						{
							// The rebuild is posted through CheckBeginInvokeOnUI. It runs at once
							// on the UI thread and is queued otherwise, so it may finish after the
							// max and min fields and CurrentMonitoringData below are set.
							DispatcherHelper.CheckBeginInvokeOnUI(delegate
							{
								// The alarm and balance flags from the previous list are carried
								// into the new cells by position. Cells beyond the old list's
								// length get default flags.
								if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
								{
									// The snapshot is taken before Clear, because Clear discards
									// the SingleBatteryVoltage objects that hold the flags. With
									// 16 old cells and 18 new ones, cells 17 and 18 take the
									// defaults.
									ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
									ObservableCollection<bool> balanced = new ObservableCollection<bool>();
									foreach (SingleBatteryVoltage singleBatteryVoltage in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
									{
										alarms.Add(singleBatteryVoltage.Alarm);
										balanced.Add(singleBatteryVoltage.IsBalanced);
									}
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
									// Cells are numbered from 1 (j + 1). SingleBatteryVoltages[j]
									// is read for every j below BatteryNum, so the array is
									// expected to hold at least BatteryNum values.
									for (int j = 0; j < analog.packs[packIndex].BatteryNum; j++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(j + 1, analog.packs[packIndex].SingleBatteryVoltages[j], (j < alarms.Count) ? alarms[j] : default(PACKData.AlarmEnum), (j < balanced.Count) ? balanced[j] : false));
									}
								}
								else
								{
									// First fill of the list: no earlier flags exist, so each cell
									// gets the constructor's default alarm and balance state.
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
									for (int k = 0; k < analog.packs[packIndex].BatteryNum; k++)
									{
										BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(k + 1, analog.packs[packIndex].SingleBatteryVoltages[k]));
									}
								}
							});
							// The extremes are taken over the whole SingleBatteryVoltages array,
							// which is the same array the list above reads its first BatteryNum
							// entries from.
							BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[packIndex].SingleBatteryVoltages.Max();
							BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[packIndex].SingleBatteryVoltages.Min();
							// Array.IndexOf returns the first position holding the value, so when
							// cells are tied the lowest-numbered cell is reported. The +1 matches
							// the 1-based cell numbers. For example, voltages {3300, 3350, 3350}
							// give a MaxSingleIndex of 2 and a MinSingleIndex of 1.
							BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[packIndex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
							BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[packIndex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
							// The difference is computed in the frame's unscaled cell units. With
							// the example above it is 3350 - 3300 = 50.
							BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
						}
						// Temperatures are rebuilt only when at least one sensor is reported. The
						// update is posted to the UI thread in the same way as the cell list.
						if (analog.packs[packIndex].TemperatureNum > 0)
						{
							DispatcherHelper.CheckBeginInvokeOnUI(delegate
							{
								// When a list already exists, each sensor's alarm is carried over
								// by position. Positions beyond the old count get the default
								// alarm.
								if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
								{
									ObservableCollection<PACKData.AlarmEnum> temperatureAlarms = new ObservableCollection<PACKData.AlarmEnum>();
									foreach (TemperatureInfo temperatureInfo in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
									{
										temperatureAlarms.Add(temperatureInfo.Alarm);
									}
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
									for (int l = 0; l < analog.packs[packIndex].TemperatureNum; l++)
									{
										// The last two readings get the MOS and ENV headers, and
										// every earlier reading gets TemperatureHeader plus a
										// number from 1. With a TemperatureNum of 6, indices 0 to
										// 3 are numbered 1 to 4, index 4 is MOS and index 5 is
										// ENV. With a TemperatureNum of 1, the single reading gets
										// only the ENV header.
										if (l < analog.packs[packIndex].TemperatureNum - 2)
										{
											// Conversion: (raw - 2730) * 0.1, rounded to one
											// decimal. A raw value of 2980 gives 25.0 and a raw
											// value of 2680 gives -5.0.
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (l + 1).ToString(), Math.Round(((double)analog.packs[packIndex].Temperatures[l] - 2730.0) * 0.1, 1), (l < temperatureAlarms.Count) ? temperatureAlarms[l] : default(PACKData.AlarmEnum)));
										}
										else if (l == analog.packs[packIndex].TemperatureNum - 2)
										{
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)analog.packs[packIndex].Temperatures[l] - 2730.0) * 0.1, 1), (l < temperatureAlarms.Count) ? temperatureAlarms[l] : default(PACKData.AlarmEnum)));
										}
										else if (l == analog.packs[packIndex].TemperatureNum - 1)
										{
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)analog.packs[packIndex].Temperatures[l] - 2730.0) * 0.1, 1), (l < temperatureAlarms.Count) ? temperatureAlarms[l] : default(PACKData.AlarmEnum)));
										}
									}
								}
								else
								{
									// First fill of the list: the same labels and conversion are
									// used, and every alarm is left at the constructor default.
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
									for (int m = 0; m < analog.packs[packIndex].TemperatureNum; m++)
									{
										if (m < analog.packs[packIndex].TemperatureNum - 2)
										{
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (m + 1).ToString(), Math.Round(((double)analog.packs[packIndex].Temperatures[m] - 2730.0) * 0.1, 1)));
										}
										else if (m == analog.packs[packIndex].TemperatureNum - 2)
										{
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round(((double)analog.packs[packIndex].Temperatures[m] - 2730.0) * 0.1, 1)));
										}
										else if (m == analog.packs[packIndex].TemperatureNum - 1)
										{
											BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round(((double)analog.packs[packIndex].Temperatures[m] - 2730.0) * 0.1, 1)));
										}
									}
								}
							});
						}
						// The selected pack's entry is exposed as the current data. The reply is
						// then marked handled and the method returns, so the failure block below
						// is skipped.
						BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						return;
					}
					// Reached when PACKAnalog produced no usable first pack. A log entry is
					// written only when SysConfig.Log is set, and the failure is then recorded.
					if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
					{
						LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
					}
					BMSInstance.IsRun = RunStatusEnum.Fail;
					SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
					return;
				}
				break;
			}
			// Alarm and status frame for the selected pack. PACKAlarms is given false as the
			// second argument. Any exception raised while parsing or applying the frame is caught
			// below and handled like a failed parse.
			case 68:
				if (_rpack.Bytes != null)
				{
					try
					{
						PACKAlarms packAlarms = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);
						int packIndex = 0;
						// Only null checks are made here. A packs array with no elements throws,
						// lands in the catch, and gets the same failure result.
						if (packAlarms == null || packAlarms.packs[packIndex] == null)
						{
							if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
							{
								LogHelper.WriteLog("解析44命令失败,丢弃");
							}
							BMSInstance.IsRun = RunStatusEnum.Fail;
							SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
						}
						else
						{
							BMSInstance.CurrentAdr = _rpack.adr;
							BMSInstance.VAlarm = packAlarms.packs[packIndex].PACKAllVoltage;
							// BalancedStatus2Array expands the two equalisation bytes into
							// per-cell flags, which are read by the same index j as the cell
							// alarms below.
							bool[] balancedStates = BalancedStatus2Array(new byte[]
							{
								packAlarms.packs[packIndex].EqualisationStates1,
								packAlarms.packs[packIndex].EqualisationStates2
							});
							// Cell alarms and balance flags are written only when the existing
							// cell list, built by a command 66 reply, has exactly as many entries
							// as the alarm array. On a mismatch nothing is written, so alarms are
							// never partly applied. balancedStates must cover the same count.
							if (packAlarms.packs[packIndex].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packAlarms.packs[packIndex].SingleBatteryAlarms.Length)
							{
								for (int j = 0; j < packAlarms.packs[packIndex].SingleBatteryAlarms.Length; j++)
								{
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[j].Alarm = packAlarms.packs[packIndex].SingleBatteryAlarms[j];
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[j].IsBalanced = balancedStates[j];
								}
							}
							// Temperature alarms follow the same rule: they are written only when
							// the sensor list built by command 66 has the same length as
							// TemperatureAlarms.
							if (packAlarms.packs[packIndex].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packAlarms.packs[packIndex].TemperatureAlarms.Length)
							{
								for (int k = 0; k < packAlarms.packs[packIndex].TemperatureAlarms.Length; k++)
								{
									BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[k].Alarm = packAlarms.packs[packIndex].TemperatureAlarms[k];
								}
							}
							// Status bits: bit 0x80 of ProtectStates2 sets FullyCharge. In
							// InstructionsStates, bit 0x02 gives the charge MOS state, 0x04 the
							// discharge MOS state, 0x80 Heater, 0x20 ACin and 0x01 Limit. For
							// example, an InstructionsStates of 0x86 sets charge, discharge and
							// Heater and clears the others.
							BMSInstance.PackStates.FullyCharge = ((int)packAlarms.packs[packIndex].ProtectStates2 & 128) == 128;
							BMSInstance.PackStates.UpdateChargeMOSState(((int)packAlarms.packs[packIndex].InstructionsStates & 2) == 2);
							BMSInstance.PackStates.UpdateDisChargeMOSState(((int)packAlarms.packs[packIndex].InstructionsStates & 4) == 4);
							BMSInstance.PackStates.Heater = ((int)packAlarms.packs[packIndex].InstructionsStates & 128) == 128;
							BMSInstance.PackStates.ACin = ((int)packAlarms.packs[packIndex].InstructionsStates & 32) == 32;
							BMSInstance.PackStates.Limit = ((int)packAlarms.packs[packIndex].InstructionsStates & 1) == 1;
							// These two flags come from the sign of the current stored by the last
							// command 66 reply, not from this frame. A current of exactly zero
							// clears both.
							BMSInstance.PackStates.NomalChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0.0);
							BMSInstance.PackStates.NomalDisChargeCurrent = (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0.0);
							// ControlStates is read with mixed polarity. Bits 0x20 and 0x10 enable
							// the LED alarm and the limit when they are clear, while bit 0x01
							// enables the beep when it is set. A ControlStates of 0x21 therefore
							// disables the LED alarm, enables the limit and enables the beep.
							BMSInstance.PackStates.UpdateLEDAlarmEnable(((int)packAlarms.packs[packIndex].ControlStates & 32) != 32);
							BMSInstance.PackStates.UpdateLimitEnable(((int)packAlarms.packs[packIndex].ControlStates & 16) != 16);
							BMSInstance.PackStates.UpdateBeepAlarmEnable(((int)packAlarms.packs[packIndex].ControlStates & 1) == 1);
							// GetFaultStr, GetProtectStr and GetAlarmStr build the fault,
							// protection and warning texts from the status bytes. Each text is
							// stored per pack at SelectPack - 1 and then copied into the matching
							// Current property.
							BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarms.packs[packIndex].ErrStates);
							BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarms.packs[packIndex].ProtectStates1, packAlarms.packs[packIndex].ProtectStates2, new byte?(packAlarms.packs[packIndex].InstructionsStates));
							BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarms.packs[packIndex].AlarmStates1, packAlarms.packs[packIndex].AlarmStates2);
							BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
							BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
							BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
							// A record row is logged when parallel monitoring is on and the
							// reply's PACKCOMMAND[0] equals SelectPack. It also needs one of three
							// cases: polling is off, polling has moved to a pack other than the
							// one held in the pack field, or only one pack exists. When several
							// packs are polled, the same pack is never logged twice in a row.
							// After pack 2 is logged, further pack 2 replies are skipped until
							// another pack is logged.
							if (BMSInstance.ParallerMonitoringEnable && ((!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling)) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)) && _rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
							{
								// The pack field records which pack was logged last; the condition
								// above reads it.
								pack = BMSInstance.SelectPack;
								TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
								// The GenColumn message is sent only while TaskManager.GenedColumn
								// is false, and the flag is then set. It therefore goes out before
								// the first row of a session is added.
								if (!taskManager.GenedColumn)
								{
									Messenger.Default.Send<object>(new object(), "GenColumn");
									taskManager.GenedColumn = true;
								}
								// The row copies the values already held in MonitoringData, so it
								// combines the latest command 66 reply with the status texts just
								// built. Its Index is the current row count plus one.
								SinglePackData singlePackData = new SinglePackData();
								singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
								singlePackData.Index = BMSInstance.SinglePackDatas.Count<SinglePackData>() + 1;
								singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
								singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
								// DateTime.Now.ToString() uses the current culture's default date
								// and time format.
								singlePackData.DataTime = DateTime.Now.ToString();
								singlePackData.PackNo = BMSInstance.SelectPack;
								singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
								singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
								singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
								singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
								singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
								singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
								singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
								// Voltages and temperatures are copied in list order, so the row's
								// columns follow the cell and sensor numbering.
								foreach (SingleBatteryVoltage singleBatteryVoltage in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
								{
									singlePackData.SingleBMSVoltages.Add(singleBatteryVoltage.Voltage);
								}
								foreach (TemperatureInfo temperatureInfo in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
								{
									singlePackData.Temperatures.Add(temperatureInfo.Temperature);
								}
								// When Write2DBEnable is set, a table is created only while
								// CreatedTable is false. It is named from the current time as
								// yyyyMMddHHmmss and sized from this row's voltage and temperature
								// counts. Later rows are inserted into that table.
								if (BMSInstance.Write2DBEnable)
								{
									if (!taskManager.CreatedTable)
									{
										taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
										taskManager.CreateTable(singlePackData.SingleBMSVoltages.Count<double>(), singlePackData.Temperatures.Count<double>());
										taskManager.CreatedTable = true;
									}
									taskManager.InsertData(singlePackData);
								}
								// The row is added to SinglePackDatas on the UI thread, and the
								// ScrollLast message is sent after it.
								DispatcherHelper.CheckBeginInvokeOnUI(delegate
								{
									BMSInstance.SinglePackDatas.Add(singlePackData);
									Messenger.Default.Send<object>(new object(), "ScrollLast");
								});
							}
							// The reply is marked handled whether or not a row was logged.
							SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
							SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						}
					}
					catch (Exception ex)
					{
						// Any exception from PACKAlarms or from applying its values ends up here.
						// It is logged only when SysConfig.Log is set and is recorded like a
						// failed parse.
						if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
						{
							LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
						}
						BMSInstance.IsRun = RunStatusEnum.Fail;
						SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
					}
				}
				break;
			case 193:
				// The software version reply is accepted only at exactly 20 bytes. Any other
				// length falls to the break and is not marked handled.
				if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					// All 20 bytes are decoded as ASCII, and every NUL and space is removed.
					// Padding therefore disappears, and so do spaces inside the text: "V 1.2"
					// becomes "V1.2".
					string softwareVersion = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\0", "").Replace(" ", "");
					BMSInstance.SoftWareVersion = softwareVersion;
					BMSInstance.CurrentAdr = _rpack.adr;
					return;
				}
				break;
			case 194:
				// This reply is accepted only at exactly 40 bytes. How many characters are taken
				// from it is then decided by InfoLen, not by the payload length.
				if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
				{
					BMSInstance.CurrentAdr = _rpack.adr;
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					// charCount is InfoLen halved. For example, an InfoLen of 80 gives 40
					// characters: 0 to 19 go to bmsInfo and 20 to 39 to packInfo. An InfoLen of 40
					// gives 20 characters and no pack part, which leaves PACKInfo unchanged.
					int charCount = _rpack.InfoLen / 2;
					bool hasPackInfo = false;
					int packInfoLength = charCount - 20;
					string bmsInfo = string.Empty;
					string packInfo = string.Empty;
					for (int n = 0; n < charCount; n++)
					{
						if (n <= 19)
						{
							// Each pass decodes the whole payload again and takes one character
							// with Substring(n, 1). n must stay below the decoded length.
							string bmsChar = Encoding.ASCII.GetString(_rpack.Bytes).Substring(n, 1);
							bmsInfo += bmsChar;
						}
						else
						{
							hasPackInfo = true;
							if (n - 20 < packInfoLength)
							{
								string packChar = Encoding.ASCII.GetString(_rpack.Bytes).Substring(n, 1);
								packInfo += packChar;
							}
						}
					}
					// NULs and spaces are stripped from both parts. BMSInfo is always written,
					// while PACKInfo is written only when characters past index 19 were read.
					bmsInfo = bmsInfo.Replace("\0", "").Replace(" ", "");
					if (hasPackInfo)
					{
						packInfo = packInfo.Replace("\0", "").Replace(" ", "");
						BMSInstance.PACKInfo = packInfo;
					}
					BMSInstance.BMSInfo = bmsInfo;
					return;
				}
				break;
			case 198:
				// The payload is split by position: the last ten bytes hold the hardware version
				// and everything before them the software version. A 30-byte payload splits into
				// bytes 0 to 19 and bytes 20 to 29, and both parts are stripped of NULs and
				// spaces.
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					int versionLength = _rpack.Bytes.Length - 10;
					string softwareVersion = (Encoding.ASCII.GetString(_rpack.Bytes, 0, versionLength) ?? "").Replace("\0", "").Replace(" ", "");
					BMSInstance.PACESoftWareVersion = softwareVersion;
					string hardwareVersion = (Encoding.ASCII.GetString(_rpack.Bytes, versionLength, 10) ?? "").Replace("\0", "").Replace(" ", "");
					BMSInstance.HardwareVersion = hardwareVersion;
					return;
				}
				break;
			case 161:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					// An empty payload ends the board record read: IsReadBoardRecords is cleared
					// and polling resumes through ContinuePolling(true). A null payload and any
					// decoding exception take the same exit.
					if (_rpack.Bytes.Length == 0)
					{
						TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
						BMSInstance.IsReadBoardRecords = false;
						taskManager.ContinuePolling(true);
					}
					else
					{
						try
						{
							// Record layout, read in order: six timestamp bytes, a cell count and
							// its voltages, a temperature count and its readings, current, total
							// voltage, remaining capacity, full capacity, and six status bytes.
							byte[] bytes = _rpack.Bytes;
							SinglePackData data = new SinglePackData();
							data.PackNo = BMSInstance.SelectPack;
							int offset = 0;
							string dateText = string.Empty;
							// The year is the first byte plus 2000. Month, day, hour, minute and
							// second are appended without zero padding, so bytes 7 and 9 appear as
							// "7" and "9", unlike the padded clock text of command 177.
							number = (int)bytes[offset++] + 2000;
							dateText += number.ToString();
							dateText += "-";
							dateText += bytes[offset++].ToString();
							dateText += "-";
							dateText += bytes[offset++].ToString();
							dateText += " ";
							dateText += bytes[offset++].ToString();
							dateText += ":";
							dateText += bytes[offset++].ToString();
							dateText += ":";
							dateText += bytes[offset++].ToString();
							data.DataTime = dateText;
							// Index is the number of records already in BoardData plus one,
							// counted when the record is decoded.
							data.Index = BMSInstance.BoardData.Count<SinglePackData>() + 1;
							// A count byte N is followed by N big-endian 16-bit voltages, stored
							// unscaled. The bytes 0x0C 0xE4 give 3300.
							int cellCount = (int)bytes[offset++];
							for (int l = 0; l < cellCount; l++)
							{
								data.SingleBMSVoltages.Add((double)(ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]));
							}
							int temperatureCount = (int)bytes[offset++];
							for (int m = 0; m < temperatureCount; m++)
							{
								// Each temperature is (raw - 2730) / 10. The bytes 0x0B 0xA4 give
								// 2980, which becomes 25.0.
								double temperature = (double)((ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]) - 2730) / 10.0;
								data.Temperatures.Add(temperature);
							}
							// Current is read as a signed short, so 0xFF 0x38 is -200 and becomes
							// -2.0. Total voltage is divided by 1000, and both capacities are
							// multiplied by 10.
							data.Current = (double)((short)((int)bytes[offset++] << 8 | (int)bytes[offset++])) / 100.0;
							data.TotalVoltage = (double)((ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++])) / 1000.0;
							data.RemainingCapacity = (double)((ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++])) * 10.0;
							data.FullCapacity = (double)((ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++])) * 10.0;
							// SOC is derived as a percentage of the two capacities, rounded to a
							// whole number and clamped to 0 to 100. A remaining value of 5000
							// against a full value of 10000 gives 50.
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
							// The six status bytes are passed to the same text builders that
							// command 68 uses.
							byte protectStates1 = bytes[offset++];
							byte protectStates2 = bytes[offset++];
							byte errStates = bytes[offset++];
							byte alarmStates1 = bytes[offset++];
							byte alarmStates2 = bytes[offset++];
							byte instructionsStates = bytes[offset++];
							// With a cell count of 0, Max throws on the empty list. The reply then
							// goes to the catch and the read ends.
							data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
							data.SingleMinVoltage = data.SingleBMSVoltages.Min();
							data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
							data.ErrMsg = GetFaultStr(errStates);
							data.ProtectMsg = GetProtectStr(protectStates1, protectStates2, new byte?(instructionsStates));
							data.WarnningMsg = GetAlarmStr(alarmStates1, alarmStates2);
							// The GenBoardColumn message carries the cell and temperature counts
							// of this record. It is sent while isGenedSaveRecordsCloumn is false,
							// and this branch does not set that flag.
							if (!BMSInstance.isGenedSaveRecordsCloumn)
							{
								Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count<double>(), data.Temperatures.Count<double>()), "GenBoardColumn");
							}
							// The record is added on the UI thread, and the ScrollLast1 message is
							// sent after it.
							DispatcherHelper.CheckBeginInvokeOnUI(delegate
							{
								BMSInstance.BoardData.Add(data);
								Messenger.Default.Send<object>(new object(), "ScrollLast1");
							});
						}
						catch (Exception)
						{
							// A record shorter than its counts imply throws while indexing and
							// ends the read the same way as an empty payload. The partly decoded
							// record is dropped.
							TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
							BMSInstance.IsReadBoardRecords = false;
							taskManager.ContinuePolling(true);
						}
					}
				}
				else
				{
					TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
					BMSInstance.IsReadBoardRecords = false;
					taskManager.ContinuePolling(true);
				}
				break;
			case 177:
				// Device clock reply. The year is the first byte plus 2000, and the other five
				// bytes are zero-padded to two digits with D2, so 7 becomes "07".
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					byte[] timeBytes = _rpack.Bytes;
					string timeText = string.Empty;
					number = (int)timeBytes[0] + 2000;
					timeText += number.ToString();
					timeText += "-";
					timeText += timeBytes[1].ToString("D2");
					timeText += "-";
					timeText += timeBytes[2].ToString("D2");
					timeText += " ";
					timeText += timeBytes[3].ToString("D2");
					timeText += ":";
					timeText += timeBytes[4].ToString("D2");
					timeText += ":";
					timeText += timeBytes[5].ToString("D2");
					BMSInstance.BMSTime = timeText;
					// ShowSuccess is raised for about one second on a pool thread. Thread.Sleep
					// blocks only that thread, not the caller.
					Task.Factory.StartNew(delegate
					{
						BMSInstance.ShowSuccess = true;
						Thread.Sleep(1000);
						BMSInstance.ShowSuccess = false;
					});
				}
				break;
			// Acknowledgement for step 1 of the settings write. Each numbered settings reply below
			// follows this shape. The reply is marked handled, and a nonzero num hides the
			// executing indicator and shows the error flag for about two seconds on a pool thread.
			// The progress text is updated either way.
			case 208:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
				}
				break;
			// Reply for step 1 of the settings read, decoded into FormCfg1[0] in this order: an
			// enable byte, three big-endian 16-bit values for warning, protection and recovery,
			// and a delay byte.
			case 209:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg1[0].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					// Each value is divided by 1000 and rounded to two decimals before being
					// passed as text. 0x0E10 (3600) gives "3.6", and 3456 gives "3.46".
					BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[0].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
					byte delay = bytes[offset++];
					BMSFormConfig1 formConfig = BMSInstance.FormCfg1[0];
					// The byte is promoted to int before it is multiplied, so a delay byte of 255
					// gives 25500 without overflow. A byte of 5 gives "500".
					number = (int)(delay * 100);
					formConfig.SetProtectionDelayValue(number.ToString());
				}
				break;
			// Acknowledgement for step 2 of the write.
			case 210:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 2: same layout and scaling as step 1, written into FormCfg1[1].
			case 211:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg1[1].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[1].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
					byte delay = bytes[offset++];
					BMSFormConfig1 formConfig = BMSInstance.FormCfg1[1];
					number = (int)(delay * 100);
					formConfig.SetProtectionDelayValue(number.ToString());
				}
				break;
			// The step label is fixed for each command. Commands 212 and 213 report step 4, while
			// 214 and 215 report step 3.
			case 212:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 4: same layout and scaling, written into FormCfg1[2].
			case 213:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg1[2].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[2].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
					byte delay = bytes[offset++];
					BMSFormConfig1 formConfig = BMSInstance.FormCfg1[2];
					number = (int)(delay * 100);
					formConfig.SetProtectionDelayValue(number.ToString());
				}
				break;
			// Acknowledgement for write step 3.
			case 214:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 3 fills FormCfg1[3], so FormCfg1 indices do not follow the step numbers.
			case 215:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg1[3].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round((double)warnningValue / 1000.0, 2)).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[3].SetProtectValue((Math.Round((double)protectValue / 1000.0, 2)).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 1000.0, 2)).ToString());
					byte delay = bytes[offset++];
					BMSFormConfig1 formConfig = BMSInstance.FormCfg1[3];
					number = (int)(delay * 100);
					formConfig.SetProtectionDelayValue(number.ToString());
				}
				break;
			// Acknowledgement for write step 5.
			case 216:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			case 217:
			{
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.BmsCfgs[0].IsEnable = (bytes[offset++] != 0);
					ushort alarmValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[0].Configs[0].SetValue(alarmValue);
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[0].Configs[1].SetValue(protectValue);
					byte delay = bytes[offset++];
					BMSInstance.BmsCfgs[0].Configs[2].SetValue((double)(delay * 100));
					break;
				}
				break;
			}
			// Acknowledgement for write step 6.
			case 218:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 6 fills BmsCfgs[2]. The two values are read as signed shorts and stored as
			// absolute values, so 0xFF 0x9C (-100) is stored as 100. The delay byte is multiplied
			// by 100.
			case 219:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.BmsCfgs[2].IsEnable = (bytes[offset++] != 0);
					short alarmValue = (short)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs((double)alarmValue));
					short protectValue = (short)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs((double)protectValue));
					byte delay = bytes[offset++];
					BMSInstance.BmsCfgs[2].Configs[2].SetValue((double)(delay * 100));
				}
				break;
			// Acknowledgement for write step 9.
			case 220:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 9 carries two groups that share one enable byte. FormCfg2[0] reads the
			// byte and FormCfg2[2] copies it, and each group then reads its own three values.
			case 221:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg2[0].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					// Each value is divided by 10, rounded to two decimals, and reduced by 273,
					// which matches the live (raw - 2730) * 0.1 conversion. A raw value of 3231
					// gives 323.1 - 273, about 50.1.
					BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
					BMSInstance.FormCfg2[2].IsEnable = (BMSInstance.FormCfg2[0].IsEnable);
					ushort warnningValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((double)warnningValue2 / 10.0, 2) - 273.0).ToString());
					ushort protectValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((double)protectValue2 / 10.0, 2) - 273.0).ToString());
					ushort recoveryValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((double)recoveryValue2 / 10.0, 2) - 273.0).ToString());
				}
				break;
			// Acknowledgement for write step 10.
			case 222:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 10: the same paired layout, with FormCfg2[1] reading the enable byte and
			// FormCfg2[3] copying it.
			case 223:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg2[1].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
					BMSInstance.FormCfg2[3].IsEnable = (BMSInstance.FormCfg2[1].IsEnable);
					ushort warnningValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((double)warnningValue2 / 10.0, 2) - 273.0).ToString());
					ushort protectValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((double)protectValue2 / 10.0, 2) - 273.0).ToString());
					ushort recoveryValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((double)recoveryValue2 / 10.0, 2) - 273.0).ToString());
				}
				break;
			// Acknowledgement for write step 7.
			case 226:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			case 227:
			{
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					short protectValue = (short)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs((double)protectValue));
					byte delay = bytes[offset++];
					BMSInstance.BmsCfgs[2].Configs[4].SetValue((double)(delay * 25));
					break;
				}
				break;
			}
			// Acknowledgement for write step 11.
			case 228:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 11: only Bytes[0] is read. It is multiplied by 25 and stored in
			// BmsCfgs[2].Configs[5].
			case 229:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
					byte delay = _rpack.Bytes[0];
					BMSInstance.BmsCfgs[2].Configs[5].SetValue((double)(delay * 25));
				}
				break;
			// Acknowledgement for write step 13.
			case 168:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 13 fills BmsCfgs[3]. Configs[2] gets the first value divided by 1000, so
			// 0x0C 0xE4 gives 3.3, and Configs[3] gets the second value unscaled.
			case 160:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					ushort firstValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)firstValue / 1000.0);
					ushort secondValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[3].Configs[3].SetValue((double)secondValue);
				}
				break;
			// Acknowledgement for write step 12.
			case 181:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 12 uses the same two-value layout as step 13 but fills Configs[0] and
			// Configs[1] of BmsCfgs[3].
			case 182:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					ushort firstValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)firstValue / 1000.0);
					ushort secondValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[3].Configs[1].SetValue((double)secondValue);
				}
				break;
			// Acknowledgement for write step 8.
			case 174:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 8 fills BmsCfgs[1]. The first value is divided by 1000, and the second
			// value and the trailing byte are stored unscaled.
			case 175:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					ushort firstValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)firstValue / 1000.0);
					ushort secondValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.BmsCfgs[1].Configs[1].SetValue((double)secondValue);
					byte thirdValue = bytes[offset++];
					BMSInstance.BmsCfgs[1].Configs[2].SetValue((double)thirdValue);
				}
				break;
			// Acknowledgement for write step 14.
			case 224:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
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
			// Read step 14 is a single group with its own enable byte, written into FormCfg2[4]
			// with the same 10 and 273 scaling.
			case 225:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowExecuting = false;
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg2[4].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
				}
				break;
			// Final write step: ShowExecuting is cleared at once whatever num is. A nonzero num
			// shows the error flag for two seconds, and the progress text is emptied.
			case 230:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					BMSInstance.ShowExecuting = false;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = string.Empty;
				}
				break;
			// Final read step: it ends the sequence like 230 and then decodes two groups. Here
			// FormCfg2[6] reads the enable byte and FormCfg2[5] copies it, the reverse of the
			// order used in steps 9 and 10.
			case 231:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					BMSInstance.ShowExecuting = false;
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					BMSInstance.ReadStatu = string.Empty;
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					BMSInstance.FormCfg2[6].IsEnable = (bytes[offset++] != 0);
					ushort warnningValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((double)warnningValue / 10.0, 2) - 273.0).ToString());
					ushort protectValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((double)protectValue / 10.0, 2) - 273.0).ToString());
					ushort recoveryValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((double)recoveryValue / 10.0, 2) - 273.0).ToString());
					BMSInstance.FormCfg2[5].IsEnable = (BMSInstance.FormCfg2[6].IsEnable);
					ushort warnningValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((double)warnningValue2 / 10.0, 2) - 273.0).ToString());
					ushort protectValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((double)protectValue2 / 10.0, 2) - 273.0).ToString());
					ushort recoveryValue2 = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((double)recoveryValue2 / 10.0, 2) - 273.0).ToString());
				}
				break;
			// This reply is outside the progress sequence. Three big-endian values are multiplied
			// by 10 and assigned to the SetValue property of SystemCfgs[5].Configs[0] to [2]. num
			// is not checked, and success is shown for one second.
			case 166:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					ushort firstValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					// A ushort times an int is computed as an int, so 65535 gives 655350 without
					// wrapping. 0x00 0x64 gives 1000.
					BMSInstance.SystemCfgs[5].Configs[0].SetValue = firstValue * 10;
					ushort secondValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.SystemCfgs[5].Configs[1].SetValue = secondValue * 10;
					ushort thirdValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.SystemCfgs[5].Configs[2].SetValue = thirdValue * 10;
					Task.Factory.StartNew(delegate
					{
						BMSInstance.ShowSuccess = true;
						Thread.Sleep(1000);
						BMSInstance.ShowSuccess = false;
					});
				}
				break;
			// A single big-endian value is stored unscaled in SystemCfgs[3].Configs[0], followed
			// by the one-second success flag.
			case 237:
				if (_rpack.Bytes != null)
				{
					SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
					SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
					byte[] bytes = _rpack.Bytes;
					int offset = 0;
					ushort firstValue = (ushort)((int)bytes[offset++] << 8 | (int)bytes[offset++]);
					BMSInstance.SystemCfgs[3].Configs[0].SetValue = firstValue;
					Task.Factory.StartNew(delegate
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
					int offset = 0;
					// A 3-byte payload holds the CAN code, the RS485 code and the mode. Any other
					// length sets all three settings to -1.
					if (bytes.Length == 3)
					{
						byte canCode = bytes[offset++];
						byte rs485Code = bytes[offset++];
						BMSInstance.ProtocolSetting.Mode = (int)bytes[offset++];
						// The code is looked up in CANProtocolCodes by Code, and the list index is
						// stored rather than the code. The loop does not stop at a match, so with
						// duplicate codes the last index wins. If nothing matches, the previous
						// index stays.
						for (int i = 0; i < CANProtocolCodes.Count<ProtocolCode>(); i++)
						{
							if (CANProtocolCodes[i].Code == canCode)
							{
								BMSInstance.ProtocolSetting.CanProtocol = i;
							}
						}
						// The RS485 lookup follows the same rule against RS485ProtocolCodes.
						for (int j = 0; j < RS485ProtocolCodes.Count<ProtocolCode>(); j++)
						{
							if (RS485ProtocolCodes[j].Code == rs485Code)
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
					// This branch returns in every case without marking the reply handled;
					// communication and Analysed are not touched.
					return;
				}
				return;
			// Commands not listed above: a null payload does nothing. A nonzero num shows the
			// error flag for two seconds and leaves communication and Analysed unchanged. A zero
			// num marks the reply handled and shows success for one second.
			default:
				if (_rpack.Bytes != null)
				{
					if (_rpack.num != 0)
					{
						Task.Factory.StartNew(delegate
						{
							BMSInstance.ShowErr = true;
							Thread.Sleep(2000);
							BMSInstance.ShowErr = false;
						});
					}
					else
					{
						SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
						SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
						Task.Factory.StartNew(delegate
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
