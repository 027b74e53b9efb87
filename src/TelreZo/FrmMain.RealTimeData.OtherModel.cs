/*
 * Turns batches of per-pack readings into display and storage rows, each a Dictionary keyed by
 * numeric column codes, and shows such rows in the real-time grid. RealDataFormat builds one row
 * per PackInfo with timestamp, pack index, optional serial numbers, scaled analog values, per-cell
 * voltages, temperatures and alarm texts. It then appends the whole batch to
 * _realRowsToListViewQue and to _realRowsToDataBaseQue, locking each queue while it changes it.
 * RealTimeDataToListView moves itself onto the grid's UI thread, creates the columns from the
 * first row's keys on first use, and adds one grid row per dictionary. Both methods do nothing
 * while _isAutoSave is false.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using telreZo.util;
using telreZo.view;
using JaldaBex;
using JaldaBex.Param;
using JaldaBex.pace;
using ZenriRen;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace telreZo
{
    public partial class FrmMain : System.Windows.Forms.Form
    {
        private void RealDataFormat(System.Collections.Generic.List<ZenriRen.PackInfo> monitorInfoList)
		{
			// An empty batch, or a batch that arrives while auto-save is off, produces no rows and
			// leaves both queues unchanged.
			if (monitorInfoList.Count < 1)
			{
				return;
			}
			if (!_isAutoSave)
			{
				return;
			}
			// Rows are collected here first, so the queues are only touched after every pack in
			// the batch has been formatted.
			System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, string>> list = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, string>>();
			foreach (ZenriRen.PackInfo current in monitorInfoList)
			{
				System.Collections.Generic.Dictionary<double, string> dictionary = new System.Collections.Generic.Dictionary<double, string>
				{
					{
						601.0,
						string.Empty
					},
					{
						602.0,
						string.Empty
					}
				};
				// A serial column is present only when the setting is above zero: 602.1 carries
				// the barcode and 602.2 the pack serial.
				if (this.CurrentSetting.HasBmsSn > 0)
				{
					if (!dictionary.ContainsKey(602.1))
					{
						dictionary.Add(602.1, "");
					}
					dictionary[602.1] = current.Barcode;
				}
				else if (dictionary.ContainsKey(602.1))
				{
					dictionary.Remove(602.1);
				}
				if (this.CurrentSetting.HasPackSn > 0)
				{
					if (!dictionary.ContainsKey(602.2))
					{
						dictionary.Add(602.2, "");
					}
					dictionary[602.2] = current.PackSn;
				}
				else if (dictionary.ContainsKey(602.2))
				{
					dictionary.Remove(602.2);
				}
				// The grid copies values by position, so the order in which keys are added decides
				// the column each value lands in.
				dictionary.Add(603.0, "");
				dictionary.Add(604.0, "");
				dictionary.Add(605.0, "");
				dictionary.Add(606.0, "");
				dictionary.Add(607.0, "");
				dictionary.Add(608.0, "");
				dictionary.Add(608.1, "");
				dictionary.Add(609.0, "");
				dictionary.Add(610.0, "");
				dictionary.Add(611.0, "");
				// Measurement columns are filled only when RtnMsg is empty; otherwise they stay
				// blank, and no cell or temperature keys are added.
				if (string.IsNullOrEmpty(current.AnalogPackNinfo.RtnMsg))
				{
					dictionary[601.0] = current.CreateTime.ToString("yyyy-MM-dd HH:mm:ss", UiMethod.FormatAsUS);
					dictionary[602.0] = current.PackIndex.ToString();
					// Current is divided by 100 and shown with two decimals, so a raw 1234 becomes
					// "12.34"; the next three values are divided by 1000, so 52345 becomes
					// "52.345".
					dictionary[603.0] = ((!current.AnalogPackNinfo.ElectricCurrent.HasValue) ? "" : ((double)current.AnalogPackNinfo.ElectricCurrent.Value / 100.0).ToString("f2", UiMethod.FormatAsUS));
					dictionary[604.0] = ((!current.AnalogPackNinfo.TotalVolt.HasValue) ? "" : ((double)current.AnalogPackNinfo.TotalVolt.Value / 1000.0).ToString("f3", UiMethod.FormatAsUS));
					dictionary[605.0] = ((!current.AnalogPackNinfo.RemainingCapacity.HasValue) ? "" : ((double)current.AnalogPackNinfo.RemainingCapacity.Value / 1000.0).ToString("f3", UiMethod.FormatAsUS));
					dictionary[606.0] = ((!current.AnalogPackNinfo.FullyCapacity.HasValue) ? "" : ((double)current.AnalogPackNinfo.FullyCapacity.Value / 1000.0).ToString("f3", UiMethod.FormatAsUS));
					dictionary[607.0] = ((!current.MaxAnalogVolt.HasValue) ? "" : current.MaxAnalogVolt.Value.Value.ToString());
					dictionary[608.0] = ((!current.MinAnalogVolt.HasValue) ? "" : current.MinAnalogVolt.Value.Value.ToString());
					// The spread in 608.1 uses whichever extremes exist. With both present, max
					// 3350 and min 3300 give "50". With only min 3300 the result is "-3300", and
					// with only max the max itself is shown.
					if (!current.MaxAnalogVolt.HasValue && !current.MinAnalogVolt.HasValue)
					{
						dictionary[608.1] = "";
					}
					else if (!current.MaxAnalogVolt.HasValue)
					{
						dictionary[608.1] = 0.0 - current.MinAnalogVolt.Value.Value + "";
					}
					else if (!current.MinAnalogVolt.HasValue)
					{
						dictionary[608.1] = current.MaxAnalogVolt.Value.Value + "";
					}
					else
					{
						dictionary[608.1] = current.MaxAnalogVolt.Value.Value - current.MinAnalogVolt.Value.Value + "";
					}
					// VoltDic is read with keys 1 through Count. Cell i goes to key 611 + i, so
					// cell 1 lands at 612 and cell 16 at 627.
					for (int i = 1; i <= current.AnalogPackNinfo.VoltDic.Count; i++)
					{
						double num = 611 + i;
						if (!dictionary.ContainsKey(num))
						{
							dictionary.Add(num, "");
						}
						dictionary[num] = current.AnalogPackNinfo.VoltDic[i].ToString();
					}
					for (int j = 1; j <= current.AnalogPackNinfo.TempCount; j++)
					{
						// Each raw temperature has 2730 subtracted and is then divided by 10 with
						// one decimal, so 2980 becomes "25.0".
						string text = (((double)current.AnalogPackNinfo.TempDic[j] - 2730.0) / 10.0).ToString("f1", UiMethod.FormatAsUS);
						// When _hasMosTemp is set, the last two probes go to 646 and 647 and the
						// rest go to 627 + j. With six probes, probes 1–4 fill 628–631, probe 5
						// fills 646 and probe 6 fills 647.
						if (j == current.AnalogPackNinfo.TempCount - 1 && this._hasMosTemp)
						{
							if (!dictionary.ContainsKey(646.0))
							{
								dictionary.Add(646.0, "");
							}
							dictionary[646.0] = text;
						}
						else if (j == current.AnalogPackNinfo.TempCount && this._hasMosTemp)
						{
							if (!dictionary.ContainsKey(647.0))
							{
								dictionary.Add(647.0, "");
							}
							dictionary[647.0] = text;
						}
						else
						{
							double num2 = 627 + j;
							if (!dictionary.ContainsKey(num2))
							{
								dictionary.Add(num2, "");
							}
							dictionary[num2] = (((double)current.AnalogPackNinfo.TempDic[j] - 2730.0) / 10.0).ToString("f1", UiMethod.FormatAsUS);
						}
					}
				}
				// Empty alarm, protection or fault strings are replaced by the language text with
				// id 74, so these columns are never blank.
				string languageText = LanguagePack.GetLanguageText(74.0, "无", null);
				dictionary[609.0] = (string.IsNullOrEmpty(current.AlarmPackNinfo.AlarmState) ? languageText : current.AlarmPackNinfo.AlarmState);
				dictionary[610.0] = (string.IsNullOrEmpty(current.AlarmPackNinfo.ProtectStr) ? languageText : current.AlarmPackNinfo.ProtectStr);
				dictionary[611.0] = (string.IsNullOrEmpty(current.AlarmPackNinfo.FaultStr) ? languageText : current.AlarmPackNinfo.FaultStr);
				// A pending clear request empties the table through the button handler and then
				// empties both queues. It resets the flag and returns at once, so no rows from
				// this batch reach either queue, including those already collected.
				if (this.IsClearRealTb)
				{
					this.btnDbTbClear_Click(this.btnReSaveRealData, null);
					System.Collections.Generic.Queue<System.Collections.Generic.Dictionary<double, string>> realRowsToDataBaseQue = this._realRowsToDataBaseQue;
					System.Threading.Monitor.Enter(realRowsToDataBaseQue);
					try
					{
						this._realRowsToDataBaseQue.Clear();
					}
					finally
					{
						System.Threading.Monitor.Exit(realRowsToDataBaseQue);
					}
					System.Collections.Generic.Queue<System.Collections.Generic.Dictionary<double, string>> realRowsToListViewQue2 = this._realRowsToListViewQue;
					System.Threading.Monitor.Enter(realRowsToListViewQue2);
					try
					{
						this._realRowsToListViewQue.Clear();
					}
					finally
					{
						System.Threading.Monitor.Exit(realRowsToListViewQue2);
					}
					this.IsClearRealTb = false;
					return;
				}
				else
				{
					list.Add(dictionary);
				}
			}
			// Both queues receive the same dictionary instances in the same order, each under its
			// own lock.
			if (this._isAutoSave)
			{
				System.Collections.Generic.Queue<System.Collections.Generic.Dictionary<double, string>> realRowsToListViewQue = this._realRowsToListViewQue;
				System.Threading.Monitor.Enter(realRowsToListViewQue);
				try
				{
					foreach (System.Collections.Generic.Dictionary<double, string> current2 in list)
					{
						this._realRowsToListViewQue.Enqueue(current2);
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(realRowsToListViewQue);
				}
			}
			if (this._isAutoSave)
			{
				System.Collections.Generic.Queue<System.Collections.Generic.Dictionary<double, string>> realRowsToDataBaseQue3 = this._realRowsToDataBaseQue;
				System.Threading.Monitor.Enter(realRowsToDataBaseQue3);
				try
				{
					foreach (System.Collections.Generic.Dictionary<double, string> current2 in list)
					{
						this._realRowsToDataBaseQue.Enqueue(current2);
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(realRowsToDataBaseQue3);
				}
			}
		}
        private void RealTimeDataToListView(System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, string>> rows)
		{
			// Returns early when auto-save is off or the list is empty. The same check runs again
			// when the call re-enters on the UI thread.
			if (!this._isAutoSave || rows.Count < 1)
			{
				return;
			}
			if (this.gridvwRealData.InvokeRequired)
			{
				FrmMain.RealTimeDataToListViewCallBack method = delegate(System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, string>> rows1)
				{
					this.RealTimeDataToListView(rows1);
				};
				// Invoke blocks the caller until the recursive call has finished on the grid's
				// thread.
				this.gridvwRealData.Invoke(method, new object[]
				{
					rows
				});
				return;
			}
			try
			{
				// Only the first row's keys are taken, and the loop stops after it; every later
				// row is assumed to line up with these columns.
				System.Collections.Generic.List<double> list = new System.Collections.Generic.List<double>();
				foreach (System.Collections.Generic.Dictionary<double, string> current in rows)
				{
					if (list.Count < 1)
					{
						list.AddRange(current.Keys);
					}
					break;
				}
				// Columns are built once, on the first call that finds the grid empty.
				if (this.gridvwRealData.Columns.Count <= 0)
				{
					using (System.Collections.Generic.List<double>.Enumerator enumerator2 = list.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							double header = enumerator2.Current;
							string languageText = LanguagePack.GetLanguageText(header, null, null);
							this.gridvwRealData.ColumnHeadersDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
							{
								Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Bold)
							};
							System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn
							{
								Tag = header,
								HeaderText = languageText,
								Name = header + "",
								ReadOnly = true,
								Width = 50,
								Frozen = (header == 601.0),
								SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable,
								DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle
								{
									Font = new System.Drawing.Font("微软雅黑", 11f),
									ForeColor = System.Drawing.Color.Black
								}
							};
							// Timestamp and serial columns get a fixed width of 187 and alarm text
							// columns 300; all other columns size to their headers.
							if (header == 601.0 || header == 602.1 || header == 602.2)
							{
								dataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.NotSet;
								dataGridViewTextBoxColumn.Width = 187;
							}
							else if (header == 609.0 || header == 610.0 || header == 611.0)
							{
								dataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.NotSet;
								dataGridViewTextBoxColumn.Width = 300;
							}
							else
							{
								dataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
							}
							this.gridvwRealData.Columns.Add(dataGridViewTextBoxColumn);
							// DoEvents processes pending window messages after each column is
							// added.
							System.Windows.Forms.Application.DoEvents();
						}
						this.gridvwRealData.RowsDefaultCellStyle = this._realDataGvwContentCellStyle;
						// If fewer columns exist than keys, all columns are cleared and no rows
						// are added, so the next call builds them again.
						if (this.gridvwRealData.ColumnCount >= list.Count)
						{
							this.gridvwRealData.Columns[0].Width = 186;
						}
						else
						{
							this.gridvwRealData.Columns.Clear();
							return;
						}
					}
				}
				using (System.Collections.Generic.List<System.Collections.Generic.Dictionary<double, string>>.Enumerator enumerator3 = rows.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						System.Collections.Generic.Dictionary<double, string> current2 = enumerator3.Current;
						// Values are copied in the dictionary's enumeration order and matched to
						// columns by position, not by key.
						string[] array = new string[current2.Values.Count];
						current2.Values.CopyTo(array, 0);
						this.gridvwRealData.Rows.Add(array);
					}
				}
				int rowCount = this.gridvwRealData.RowCount;
				// Once the grid holds more than 800 rows, the oldest 200 are removed, so 801 rows
				// drop to 601.
				if (rowCount > 800)
				{
					for (int i = 0; i < 200; i++)
					{
						this.gridvwRealData.Rows.RemoveAt(0);
					}
				}
				// When follow-bottom is on, the newest row is scrolled into view and selected.
				if (this._isRealDataToBottom && this.gridvwRealData.RowCount > 0)
				{
					this.gridvwRealData.FirstDisplayedScrollingRowIndex = this.gridvwRealData.RowCount - 1;
					this.gridvwRealData.Rows[this.gridvwRealData.RowCount - 1].Selected = true;
				}
			}
			catch
			{
			}
		}
	}
}
