/*
 * Turns each batch of battery pack readings into rows keyed by numeric column ids, then puts those
 * rows on two locked queues: one feeds the on-screen grid and one feeds the database.
 * RealDataFormat builds rows only while auto-save is on. RealTimeDataToListView moves itself onto
 * the grid's UI thread, builds the grid columns once from the first row's keys, and appends each
 * row by copying its values in dictionary order. Every row must therefore carry the same keys,
 * added in the same order as the row that set up the headers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelreZo;
using ZenriRen;
using Configuration = System.Configuration.Configuration;
using Timer = System.Timers.Timer;

namespace TelreZo
{
	public partial class FrmMain : Form
	{
		/// <summary>
		/// 实时数据格式化并发送到实时面板与数据库
		/// </summary>
		/// <param name="monitorInfoList"></param>
		private void RealDataFormat(List<PackInfo> monitorInfoList)
		{
			// An empty batch, or auto-save being off, leaves both queues untouched.
			if (monitorInfoList.Count < 1 || !_isAutoSave)
			{
				return;
			}
			List<Dictionary<double, string>> rowsList = new List<Dictionary<double, string>>();
			foreach (PackInfo packItem in monitorInfoList)
			{
				// The fixed keys are added in this order, which later sets the grid's column
				// order, so 607, 608 and 608.1 come after 611 even though their numbers are lower;
				// 606.1 holds the raw state-of-charge value.
				Dictionary<double, string> rows = new Dictionary<double, string>
				{
					{
						601,
						string.Empty
					},
					{
						602,
						string.Empty
					},
					{
						603,
						""
					},
					{
						604,
						""
					},
					{
						605,
						""
					},
					{
						606,
						""
					},
					{
						606.1,
						""+ packItem.AnalogPackNinfo.Soc
					},
					{
						609,
						""
					},
					{
						610,
						""
					},
					{
						611,
						""
					},
					{
						607,
						""
					},
					{
						608,
						""
                    },
                    {
                        // 内阻(预留参数)
						608.1,
						""
                    }
				};
				//date time
				rows[601] = packItem.CreateTime.ToString("yyyy-MM-dd HH:mm:ss");
				//pack编号
				rows[602] = packItem.PackKey.ToString();
				//电流
				rows[603] = packItem.AnalogPackNinfo.ElectricCurrent == null
					? ""
					: (packItem.AnalogPackNinfo.ElectricCurrent.Value / 100.0).ToString("f2");
				//总电压
				rows[604] = packItem.AnalogPackNinfo.TotalVolt == null
					? ""
					: (packItem.AnalogPackNinfo.TotalVolt.Value / 1000.0).ToString("f3");
				//当前容量
				rows[605] = packItem.AnalogPackNinfo.RemainingCapacity == null
					? ""
					: (packItem.AnalogPackNinfo.RemainingCapacity.Value / 1000.0).ToString("f3");
				//满充容量
				rows[606] = packItem.AnalogPackNinfo.FullyCapacity == null
					? ""
					: (packItem.AnalogPackNinfo.FullyCapacity.Value / 1000.0).ToString("f3");
				//最高单体电压
				rows[607] = packItem.MaxAnalogVolt == null
					? ""
					: "" + packItem.MaxAnalogVolt.Value.Value;
				//最低单体电压
				rows[608] = packItem.MinAnalogVolt == null
					? ""
					: "" + packItem.MinAnalogVolt.Value.Value;

				// 内阻
                if (packItem.MaxAnalogVolt == null && packItem.MinAnalogVolt == null)
                {
                    // 608.1 holds the highest cell voltage minus the lowest, and a missing side
                    // counts as zero: with no maximum and a minimum of 3300 the value is -3300,
                    // and with both present 3350 and 3300 it is 50.
                    rows[608.1] = "";
                }
                else if (packItem.MaxAnalogVolt == null)
                {
                    rows[608.1] = "" + (-1 * packItem.MinAnalogVolt.Value.Value);
                }
                else if (packItem.MinAnalogVolt == null)
                {
                    rows[608.1] = "" + packItem.MaxAnalogVolt.Value.Value;
                }
                else
                {
                    rows[608.1] = "" + (packItem.MaxAnalogVolt.Value.Value - packItem.MinAnalogVolt.Value.Value);
                }

				//单节电压
				int j = 1;
				// Cell voltages go under keys 10001, 10002 and so on; VoltDic is read at indices 1
				// through Count, so it has to be keyed from 1 with no gaps.
				while (j <= packItem.AnalogPackNinfo.VoltDic.Count)
				{
					double key = 10000 + j;
					string value = packItem.AnalogPackNinfo.VoltDic[j].ToString();
					if (!rows.ContainsKey(key))
					{
						rows.Add(key, value);
					}
					else
					{
						rows[key] = value;
					}
					j++;
				}
				//单节温度
				int k = 1;
				while (k <= packItem.AnalogPackNinfo.TempCount)
				{
					// When _hasMosTemp is set, the last two temperature slots are the MOS readings
					// and go under 646 and 647; all other sensors go under 627 + k, for example k
					// = 1 gives key 628.
					if (k == packItem.AnalogPackNinfo.TempCount - 1 && _hasMosTemp)
					{
						//MosTemp
						if (!rows.ContainsKey(646))
						{
							// Raw temperatures are in tenths of a kelvin: 2981 becomes (2981 -
							// 2730) / 10 = 25.1.
							rows.Add(646, ((packItem.AnalogPackNinfo.TempDic[k] - 273 * 10.0) / 10.0).ToString("f1"));
						}
						else
						{
							rows[646] = ((packItem.AnalogPackNinfo.TempDic[k] - 273 * 10.0) / 10.0).ToString("f1");
						}
					}
					else if (k == packItem.AnalogPackNinfo.TempCount && _hasMosTemp)
					{
						//MosTemp,相当于Mos2的温度
						if (!rows.ContainsKey(647))
						{
							rows.Add(647, ((packItem.AnalogPackNinfo.TempDic[k] - 273 * 10.0) / 10.0).ToString("f1"));
						}
						else
						{
							rows[647] = ((packItem.AnalogPackNinfo.TempDic[k] - 273 * 10.0) / 10.0).ToString("f1");
						}
					}
					else
					{
						double key = 627 + k;
						string value = ((packItem.AnalogPackNinfo.TempDic[k] - 273 * 10.0) / 10.0).ToString("f1");
						if (!rows.ContainsKey(key))
						{
							rows.Add(key, value);
						}
						else
						{
							rows[key] = value;
						}
					}
					k++;
				}
				//wait alarm state/protect state/fault state
				//integrate the alarm state

				string noStr = LanguagePack.GetLanguageText(74d, "无");
				// Empty alarm, protect or fault text is shown as the localized "none" word, text
				// id 74.
				rows[609] = string.IsNullOrEmpty(packItem.AlarmPackNinfo.AlarmState) ? noStr : packItem.AlarmPackNinfo.AlarmState;
				rows[610] = string.IsNullOrEmpty(packItem.AlarmPackNinfo.ProtectStr) ? noStr : packItem.AlarmPackNinfo.ProtectStr;
				rows[611] = string.IsNullOrEmpty(packItem.AlarmPackNinfo.FaultStr) ? noStr : packItem.AlarmPackNinfo.FaultStr;

				 // 点击打开新的底框表后 清理之前保存的底框表数据
				if(this.IsClearRealTb)
				{

					// When a clear is pending, the clear handler runs, the database queue is
					// emptied, the flag is reset and the method returns, so nothing from this
					// batch is queued, including rows already built for earlier packs.
					this.BtnDbTbClear_Click(this.btnReSaveRealData, null);

					lock (this._realRowsToDataBaseQue)
					{
						this._realRowsToDataBaseQue.Clear();
					}

					lock (this._realRowsToDataBaseQue)
					{
						this._realRowsToDataBaseQue.Clear();
					}

					this.IsClearRealTb = false;
					return;
				}


				rowsList.Add(rows);

			}

			// Rows go to the grid queue first and the database queue second, each under its own
			// lock.
			if (_isAutoSave)
			{
				//实时数据发送到面板
				lock(_realRowsToListViewQue)
				{
					foreach (Dictionary<double,string> rows in rowsList)
					{
						_realRowsToListViewQue.Enqueue(rows);
					}
				}
			}
			//实时数据发送到数据库
			if (!_isAutoSave)
			{
				return;
			}

			lock (_realRowsToDataBaseQue)
			{
				foreach (Dictionary<double,string> rows in rowsList)
				{
					_realRowsToDataBaseQue.Enqueue(rows);
				}
				
			}


			
		}

		/// <summary>
		/// 实时监控数据发送到实时监控界面 
		/// </summary>
		/// <param name="rows"></param>
		private void RealTimeDataToListView(List<Dictionary<double, string>> rows)
		{
			// Nothing is drawn while auto-save is off or when the list is empty.
			if (!_isAutoSave || rows.Count < 1)
			{
				return;
			}

			

			// When called off the UI thread, the method re-invokes itself through the delegate on
			// the grid's thread and does nothing more on the calling thread.
			if (gridvwRealData.InvokeRequired)
			{
				RealTimeDataToListViewCallBack cb = RealTimeDataToListView;
				gridvwRealData.Invoke(cb, rows);
			}
			else
			{
				// Any exception while building headers or rows is caught and dropped, leaving the
				// grid as far as it got.
				try
				{
					List<double> columnIds = new List<double>();

					#region 初始化表头

					// Column ids come from the first row alone.
					foreach (Dictionary<double, string> row in rows)
					{
						//筛选出ID
						if (columnIds.Count < 1)
						{
							columnIds.AddRange(row.Keys);
							break;
						}
					}
					if (gridvwRealData.Columns.Count < 1)
					{
						foreach (double t in columnIds)
						{
							//根据物理量的类型展示在网格中
							string text = LanguagePack.GetLanguageText(t);

							gridvwRealData.ColumnHeadersDefaultCellStyle =
								new DataGridViewCellStyle
								{
									Font = new Font("微软雅黑", 11, FontStyle.Bold)
								};

							// The timestamp column, 601, is frozen so it stays visible while
							// scrolling sideways.
							DataGridViewTextBoxColumn dgvtc =
								new DataGridViewTextBoxColumn
								{
									Tag = t,
									HeaderText = text,
									Name = "" + t,
									ReadOnly = true,
									Width = 50,
									Frozen = (t == 601.0D),
									SortMode = DataGridViewColumnSortMode.NotSortable,
									DefaultCellStyle = new DataGridViewCellStyle
									{
										Font = new Font("微软雅黑", 11),
										ForeColor = Color.Black
									}
								};

							// The timestamp column and the three alarm-text columns (609 to 611)
							// get fixed widths; the others size to their header text.
							if (t == 601)
							{
								dgvtc.Width = 187;
							}
							else if (t >= 609 && t <= 611)
							{
								dgvtc.Width = 200;
							}
							else
							{
								dgvtc.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
							}

							gridvwRealData.Columns.Add(dgvtc);
							Application.DoEvents();
						}
						gridvwRealData.RowsDefaultCellStyle = _realDataGvwContentCellStyle;
						// If fewer columns were added than there are ids, all columns are removed
						// and the batch is dropped, so the next call builds the headers again.
						if (gridvwRealData.ColumnCount >= columnIds.Count)
						{
							gridvwRealData.Columns[0].Width = 186;
						}
						else //标题列不匹配
						{
							gridvwRealData.Columns.Clear();
							return;
						}
					}

					#endregion
					// Once the grid holds more than 2000 rows it is emptied before new rows are
					// added, which keeps its size bounded.
					if (gridvwRealData.RowCount > 2000)
					{
						gridvwRealData.Rows.Clear();
					}
					foreach (Dictionary<double, string> row in rows)
					{
						// Values are copied in dictionary enumeration order, and each position has
						// to match the column built from the same position in the first row.
						string[] rs = new string[row.Values.Count];
						row.Values.CopyTo(rs, 0);
						gridvwRealData.Rows.Add(rs);
					}
					// When the follow-bottom option is on, the grid scrolls to the newest row and
					// selects it.
					if (_isRealDataToBottom && gridvwRealData.RowCount > 0)
					{
						gridvwRealData.FirstDisplayedScrollingRowIndex = gridvwRealData.RowCount - 1;
						gridvwRealData.Rows[gridvwRealData.RowCount - 1].Selected = true;
					}

				}
				catch
				{
				}
			}
		}
	}
}
