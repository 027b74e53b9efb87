/*
 * Implements the main form's login-dependent view, the saving of live data to database tables, two
 * self-rearming background timers, command buttons and the parsing of stored records. Two one-shot
 * System.Threading timers re-arm themselves in their finally blocks, so a callback never overlaps
 * the previous one. The analysis timer drains the monitor and manual receive queues about every
 * millisecond. The UI timer runs every 1.5 s and shows the current pack. It also flushes the
 * list-view queue to the grid and the database queue to AutoSaveToDatabase. That method writes to
 * _autoSaveTableName and switches to a new table through CreateRealTable when a write fails or a
 * table fills up.
 */
#region Using List

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Threading;


using LorroRix;
using ZenriRen;
using static ZenriRen.EnumObj;



#endregion

namespace TelreZo
{
	partial class FrmMain
	{
		#region UI界面显示处理

		/// <summary>
		/// Sets every login-dependent control from the user type. User1 counts as logged in too, so
		/// controls gated on IsLogin also open for User1. IsTemPwd hides or locks some User1-only
		/// controls while a temporary password is in use.
		/// </summary>
		private void SetAdminStatus(UserType ptype)
		{
			User1Login  = ptype == UserType.User1;

			IsLogin = ptype != UserType.None;

			// These group boxes show for User1, or for other users when the matching
			// CurrentSetting flag is above zero.
			btnParamsSetDefault.Visible = User1Login || CurrentSetting.IsSetDefaultShow > 0;
			btnParamsSetDefault.Enabled = IsLogin;
			grpCurr.Visible = User1Login || CurrentSetting.IsCurrGroupShow > 0;
			grpVolt.Visible = User1Login || CurrentSetting.IsVoltGroupShow > 0;
			grpbxIP.Visible = User1Login || CurrentSetting.IsIpShow > 0;
			
			lblHandShake.Visible = User1Login && !IsTemPwd;
			chkHandShake.Visible = User1Login && !IsTemPwd;
			btnReSaveRealData.Visible = IsLogin;
			label166.Visible = IsLogin;
			btnLimit.Visible = IsLogin;
			btnParamsWrite.Enabled = IsLogin;
			btnParamsReset.Enabled = IsLogin;
			grpVolt.Enabled = IsLogin;
			grpCurr.Enabled = IsLogin;
			groupBox3.Enabled= IsLogin;
			groupBox33.Enabled=IsLogin;
			button41.Enabled= IsLogin;
			btnIPwrite.Enabled = IsLogin;

			pnlStoreRowSelectedSet.Visible = User1Login;
			pnlRowSelectedSet.Visible = User1Login;
			grpbxSetting.Visible = User1Login;
			gridvwRealData.ContextMenuStrip = User1Login ? ctxtMsp : null;

			txtUpperName.Enabled = User1Login && !IsTemPwd;
			txtCode.Visible = User1Login && !IsTemPwd;
			btnCreate.Visible = User1Login && !IsTemPwd;
			txtExcelPwd.Visible = User1Login&&!IsTemPwd;
			btnExcelPwdCreate.Visible=User1Login&&!IsTemPwd;
			chkIsShowLogo.Enabled=User1Login&&!IsTemPwd;

			button9.Visible = User1Login;
			label125.Visible = comboBox3.Visible = button21.Visible = User1Login;
			button9.Enabled = IsLogin;
			button21.Enabled = IsLogin;

			btnStartCurrentSet.Enabled = IsLogin;
			btnPackSn.Enabled= IsLogin;
			button48.Enabled = IsLogin;
			btnDeletetb.Enabled = IsLogin;
			btnDeletetb_all.Enabled = IsLogin;
			// The delete button is not touched while a storage read is running, so logging in or
			// out cannot re-enable it mid-read.
			if (!_isStoreReading)
			{
				btnStoreDelete.Enabled = IsLogin;
			}
			groupBox19.Enabled = IsLogin;
			txt_AdminPwd.BackColor= IsLogin? System.Drawing.Color.Green : System.Drawing.Color.White;

			#region  只允许USER1修改的控件

			if (User1Login)
			{
				textBox68.Text = "43210";
				if(!chkIsMonitor.Visible)chkIsMonitor.Visible=true;
				// The Contains checks make the method safe to call repeatedly: pages are added at
				// the end of the collection only when absent, and removed only when present.
				if(!tabControl1.TabPages.Contains(tbpgCmd))
				{
					tabControl1.TabPages.Add(tbpgCmd);
				}
				if (!tabControl1.TabPages.Contains(tbpgUpperSetting))
				{
					tabControl1.TabPages.Add(tbpgUpperSetting);
				}
				if (!tbcHelp.TabPages.Contains(tbpgHistoryVer))
				{
					tbcHelp.TabPages.Add(tbpgHistoryVer);
				}
			}
			else
			{
				textBox68.Text = "";
				chkIsMonitor.Visible = false;
				// Outside User1 the monitor checkbox is hidden and forced on, so other users
				// cannot turn monitoring display off.
				chkIsMonitor.Checked = true;
				if (tabControl1.TabPages.Contains(tbpgCmd))
				{
					tabControl1.TabPages.Remove(tbpgCmd);
				}

				if (tabControl1.TabPages.Contains(tbpgUpperSetting))
				{
					tabControl1.TabPages.Remove(tbpgUpperSetting);
				}
				if (tbcHelp.TabPages.Contains(tbpgHistoryVer))
				{
					tbcHelp.TabPages.Remove(tbpgHistoryVer);
				}
			}
			#endregion 
		
		}

		/// <summary>
		/// The table name is set only when it is empty, so switching auto-save off and on keeps
		/// writing to the same table. When auto-save is off, the name label and re-save button stay
		/// available only if rows were already recorded.
		/// </summary>
		private void chk_AutomaticStorage_CheckedChanged(object sender, EventArgs e)
		{
			_isAutoSave = chk_AutomaticStorage.Checked;

			if (_isAutoSave)
			{
				if (string.IsNullOrEmpty(_autoSaveTableName))
				{
					_autoSaveTableName = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				}

				lblSaveTbName.SetControlVisible(true);
				btnReSaveRealData.SetControlEnabled( true);
			}
			else
			{
				if (_totalRecordRowCount > 0)
				{
					lblSaveTbName.SetControlVisible(true);
					btnReSaveRealData.SetControlEnabled( true);
				}
				else
				{
					lblSaveTbName.SetControlVisible(false);
					btnReSaveRealData.SetControlEnabled(  false);
				}
			}
		}

		/// <summary>
		/// Clears the pending database queue under its lock, then the grid. When called with a null
		/// EventArgs, no confirmation popup is shown.
		/// </summary>
		private void btn_ClearRealTimeData_Click(object sender, EventArgs e)
		{
			lock (_realRowsToDataBaseQue)
			{
				_realRowsToDataBaseQue.Clear();

				Thread.Sleep(100);
				GridViewClear(gridvwRealData);
			}
			if (e != null) WaitingShowThenClose(ZenriRen.EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(660.1,"已清空"),500);
		}

		/// <summary>
		/// 删除正在保存的实时数据表，清空界面实时数据，之后重新建表保存新数据
		/// </summary>
		private void BtnDbTbClear_Click(object sender, EventArgs e)
		{
			// Drops the table currently being written. Setting _isReSaveRealTable makes the next
			// AutoSaveToDatabase call pick a fresh timestamp-named table before it saves.
			new AllaZo(null).DeleteTableName(new List<string> { _autoSaveTableName });
			_isReSaveRealTable = true;
			_totalRecordRowCount = 0;
			lblHasRecordCount.SetControlText("(0)");
			btn_ClearRealTimeData_Click(sender, e);
		}

		private void btn_SaveRealTimeData_Click(object sender, EventArgs e)
		{
			ExportBtnClick(_autoSaveTableName);
		}

		/// <summary>
		/// 按钮【保存】
		/// </summary>
		public void ExportBtnClick(string tableName)
		{
			// Checks that the table has data before opening the modal save dialog for it. An empty
			// table only gets a short warning.
			AllaZo dbHelper = new AllaZo(tableName);

			if (!dbHelper.HasData())
			{
                WaitingShowThenClose(ImgType.Warning, LanguagePack.GetLanguageText(660, "没有可保存的数据。"), 500);
                return;
			}

			FrmSaveData frm = new FrmSaveData(tableName,this){ StartPosition = FormStartPosition.CenterScreen };

			frm.ShowDialog(this);

			return;
		}


		private void txtBarcode_TextChanged(object sender, EventArgs e)
		{
			// Assigning the cut text fires this handler again, but the length is then 20, so it
			// does not loop.
			if (txtBarcode.Text.Length > 20)
			{
				txtBarcode.Text = txtBarcode.Text.Substring(0,20);
				WaitingShowThenClose(ZenriRen.EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(505,"不能大于20个字符"), 500);
			}
		}
		#endregion

		#region 上位机地址设置
		#region 写入地址

		/// <summary>
		/// Sends the selected combo value as a single byte on a thread-pool thread, so the UI
		/// thread is not blocked by the send. Convert.ToByte throws if the text is not a number
		/// from 0 to 255.
		/// </summary>
		private void button20_Click(object sender, EventArgs e)
		{
			if (comboBox5.SelectedItem == null)
			{
				WaitingShowThenClose(ZenriRen.EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(598,"请先从下拉框中选择一个值"),1200);
				return;
			}

			byte[] data_B=new byte[1];

			data_B[0] = Convert.ToByte(comboBox5.Text);
			
			ThreadPool.QueueUserWorkItem(_ => ControlerSendCmd(165, 0, data_B));
			Thread.Sleep(1);
		}
		#endregion

		#region 恢复地址
		private void button21_Click(object sender, EventArgs e)
		{
			if (comboBox3.SelectedItem == null)
			{
				WaitingShowThenClose(ZenriRen.EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(598,"请先从下拉框中选择一个值"),1200);
				return;	
			}
			byte[] data_B=new byte[1];

			// Text other than the two listed values leaves the byte at 0.
			switch (comboBox3.Text)
			{
				case "High":
					data_B[0] = 8;
					break;
				case "Low":
					data_B[0] = 9;
					break;
			}
			ThreadPool.QueueUserWorkItem(_ => ControlerSendCmd(0x99, 0, data_B));
			Thread.Sleep(1);
		}
		#endregion
		#endregion

		#region 周期定时器启动及设置

		//解析定时器
		private void AnalysisTimerStart()
		{
			TimerCallback timerDelegate = AnalysisTimerCall;
			// Period -1 makes the timer one-shot. AnalysisTimerCall re-arms it with a 1 ms due
			// time after each run.
			_analysisTimer = new System.Threading.Timer(timerDelegate);
			_analysisTimer.Change(1, -1);
		}

		#endregion

		#region 启动定时器判断       获取定时器
		/// <summary>
		/// 解析定时器
		/// </summary>
		/// <param name="obj"></param>
		private void AnalysisTimerCall(object obj)
		{
			try
			{
				// The count is read without the lock only as a quick emptiness check. The real
				// drain below happens under the lock.
				if (_monitorRecEntityQue.Count > 0)
				{
					List<Entity> lstEntities = new List<Entity>();

					lock (_monitorRecEntityQue)
					{
						// The count is taken once, so entries enqueued during the drain wait for
						// the next tick. Monitor entries are copied out under the lock and
						// analysed after it is released. Manual entries below are analysed while
						// the lock is still held.
						for (int i = 0, icount = _monitorRecEntityQue.Count; i < icount; i++)
						{
							lstEntities.Add(_monitorRecEntityQue.Dequeue());
						}
					}

					foreach (Entity entity in lstEntities)
					{
						AnalysisMonitor(entity);
					}
				}

				if (_manualRecEntityQue.Count > 0)
				{
					//for manual data analysis
					lock (_manualRecEntityQue)
					{
						for (int i = 0, icount = _manualRecEntityQue.Count; i < icount; i++)
						{
							AnalysisManual(_manualRecEntityQue.Dequeue());
						}
					}
				}
			}
			catch
			{ }
			finally
			{
				// Re-arming in finally keeps the loop alive even when analysis throws, because the
				// empty catch swallows every exception.
				if (!IsAnalysisTimerRuning) IsAnalysisTimerRuning = true;
				_analysisTimer.Change(1, -1);
			}
		}

		//此定时器作用是在MONITOR状态下 1 ，显示数据到GRID上； 2 将数据存储到临时列表中；3 根据设置参数，自动保存到数据库中	
		private void UiShowTimerStart()
		{
			TimerCallback timerDelegate = UiShowTimerCall;
			_uiShowTimer = new System.Threading.Timer(timerDelegate);
			// The first run comes one second after start. Later runs are re-armed at 1.5 s in the
			// callback's finally.
			_uiShowTimer.Change(1000, -1);
		}

		//显示界面定时器调用
		private void UiShowTimerCall(object obj)
		{
			try
			{
				_showNum++;
				//MONITOR状态下显示队列中数据到列表中

				if (IsMonitoring)
				{
					// While btnPack_Click is switching packs, the timer skips redrawing pack info
					// so it does not paint the pack being replaced.
					if (!_isDiasplayPackChanging)
					{
						ShowCurrentPackBtnColor(_displayPackNo);
						ShowMonitorInfoToUi(_displayPackNo);
					}

					ToListView();
				}

				// Rows are flushed to the database when fewer than 5 rows have been recorded so
				// far, when more than 40 are waiting, or when monitoring is off. Otherwise they
				// are flushed every second tick. _showNum rises by one per tick and is reset after
				// a flush, so _showNum > 1 holds on the second tick, about every 3 s.
				if (_totalRecordRowCount < 5 || _showNum > 1 || _realRowsToDataBaseQue.Count > 40 || !IsMonitoring)
				{
					//AUTO状态下自动保存数据
					int recordCount = _realRowsToDataBaseQue.Count;
					if (recordCount > 0)
					{
						List<Dictionary<double, string>> lst_Rows = new List<Dictionary<double, string>>();

						lock (_realRowsToDataBaseQue)
						{
							// Only recordCount rows are dequeued, the number counted before the
							// lock was taken, so rows added meanwhile stay for the next flush.
							for (int i = 0; i < recordCount; i++)
							{
								lst_Rows.Add(_realRowsToDataBaseQue.Dequeue());
							}
						}
						if (lst_Rows.Count > 0)
						{
							AutoSaveToDatabase(lst_Rows);
						}
					}
					//重置计数
					_showNum = 0;
				}
				//显示端口收发数据
				ShowRecSendData();
			}
			catch
			{
			}
			finally
			{
				if (IsMonitoring)
				{
					// Auto-polling cycles the displayed pack through 1.._packCount. For example,
					// with _packCount 3 the sequence runs 1, 2, 3, 1.
					if (_isAutoPolling)
					{
						if (_displayPackNo >= _packCount)
						{
							_displayPackNo = 1;
						}
						else
						{
							_displayPackNo++;
						}

					}
				}
				_uiShowTimer.Change(1500, -1);
			}
		}

		#endregion

		#region 手动参数操作

		//set all parameters to default values
		private void btnParamsSetDefault_Click(object sender, EventArgs e)
		{
			// Ignored while a manual request is already in progress. Stale manual replies are
			// cleared first so the analysis timer does not mix them with the reply to this write.
			if (_isManualRequesting) return;

			lock (_manualRecEntityQue)
			{
				_manualRecEntityQue.Clear();
			}

			var infoArr = new byte[1];

			infoArr[0] = 2;//set default command

			var fmInfo = new FrameInfo
			{
				OperationType = OperationType.Manual,
				PurposeType = PurposeType.Write,
				InfoBytes = infoArr,
				Adr = 0,
				Cmd = 0xff
			};

			// The sending button is passed to ManualSendCmd and the send runs on its own thread,
			// off the UI thread.
			var sendThread = new Thread(_ => ManualSendCmd((Button)sender, fmInfo, true));
			sendThread.Start();
			Thread.Sleep(1);
		}

		private void parameterCmbx_TextChanged(object sender, EventArgs e)
		{
			// Skipped while a selection is being committed, so text set by the combo itself is not
			// re-matched.
			if (_isChangeCommitted) return;

			var parameterCmbx = sender as ComboBox;
			if (parameterCmbx == null) return;
			//自动匹配下拉项

			string currText = parameterCmbx.Text;

			if(string.IsNullOrEmpty(currText))
			{
                parameterCmbx.DroppedDown = false;
                return;
            }

			// The handler detaches itself because it assigns Text below, which would fire it
			// again. CmbxAddEvent reattaches it later.
			parameterCmbx.TextChanged -= parameterCmbx_TextChanged;
			parameterCmbx.DroppedDown = true;

			bool isMatched = false;
			int matchedLength = 0;

			List<string> cmbxItems = new List<string>();
			foreach (string item in parameterCmbx.Items)
			{
				cmbxItems.Add(item);
			}

			if (cmbxItems.Contains(currText))
			{
				isMatched = true;
			}
			else
			{
				// Counts how many leading prefixes of the typed text start some item. For items
				// "Alpha" and "Beta", typing "Alx" matches "A" and "Al" but not "Alx", so
				// matchedLength is 2 and the text is cut back to "Al".
				char[] chars = currText.ToCharArray();
				string text = "";
				for (int i = 0; i < chars.Length; i++)
				{
					text += chars[i].ToString();
					foreach (string item in cmbxItems)
					{
						if (item.StartsWith(text))
						{
							matchedLength++;
							break;
						}
					}
				}
			}

			if (isMatched)
			{
				parameterCmbx.SelectionLength = 0;
			}
			else
			{
				if (matchedLength > 0)
				{
					currText = currText.Substring(0, matchedLength);
				}
				else
				{
					currText = "";
				}
			}

			parameterCmbx.Text = currText;
			if (isMatched)
			{
				parameterCmbx.SelectedItem = currText;
			}

			// Puts the caret at the end of the kept text so typing continues after it.
			int selectionStart = 0;
			if (!string.IsNullOrEmpty(currText))
			{
				selectionStart = currText.Length;
			}
			parameterCmbx.SelectionStart = selectionStart;
			ThreadPool.QueueUserWorkItem(_ => CmbxAddEvent(parameterCmbx));
			Thread.Sleep(1);
		}

		private void parameterCmbx_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// The flag blocks parameterCmbx_TextChanged while the committed selection changes the
			// text.
			_isChangeCommitted = true;
			var parameterCmbx = sender as ComboBox;
			if (parameterCmbx != null)
			{
				parameterCmbx.DroppedDown = false;
				parameterCmbx.TextChanged -= parameterCmbx_TextChanged;
				ThreadPool.QueueUserWorkItem(_ => CmbxAddEvent(parameterCmbx));
				Thread.Sleep(1);
			}
			_isChangeCommitted = false;
		}

		//将下拉菜单添加自动补全事件
		private void CmbxAddEvent(ComboBox cmbx, int type = 1)
		{
			// Called from thread-pool threads, so it marshals itself onto the combo's UI thread.
			// There it waits 200 ms before reattaching the handler. Type 1 reattaches the
			// autocomplete handler; any other value attaches the commit handler to TextChanged.
			if (cmbx.InvokeRequired)
			{
				var callBack = new CmbxAddEventCallBack(CmbxAddEvent);
				cmbx.Invoke(callBack, cmbx, type);
			}
			else
			{
				Thread.Sleep(200);
				if (type == 1)
				{
					cmbx.TextChanged += parameterCmbx_TextChanged;
				}
				else
				{
					cmbx.TextChanged += parameterCmbx_SelectionChangeCommitted;
				}
			}
		}

		//启动电流校准
		private void btnStartCurrentSet_Click(object sender, EventArgs e)
		{
			if (cmbxStartCurrent.SelectedItem == null)
			{
				WaitingShowThenClose(ZenriRen.EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(598,"请先从下拉框中选择一个值"),1200);
				return;
			}

			byte[] data_B = new byte[2];

			ushort tempData;
			// If parsing fails, tempData stays 0 and zeros are sent. The value goes out
			// big-endian: "300" is 0x012C and gives bytes 0x01, 0x2C.
			ushort.TryParse(cmbxStartCurrent.Text, out tempData);

			data_B[0] = (byte)(tempData >> 8);
			data_B[1] = (byte)(tempData & 0xff);

			ThreadPool.QueueUserWorkItem(_ => ControlerSendCmd(0xEE, 0, data_B));
			Thread.Sleep(1);
		}
		#endregion

		#region 解析
		/// <summary>
		/// 解析串口收到的数据
		/// 支持存储工人读取、RealReq或BmuReq读取
		/// </summary>
		/// <param name="entity"></param>
		private ZenriRen.EnumObj.StoreAnalysisResult StoredAnalysis(Entity entity, ref string errMsg)
		{
			// The frame is ASCII hex. The two characters at offset 7 give the return code, and any
			// non-zero code ends reading with a message from GetMsgByRtn.
			var rtn = byte.Parse(Encoding.ASCII.GetString(entity.Data, 7, 2), System.Globalization.NumberStyles.HexNumber);
			if (rtn != 0)
			{
				errMsg = GetMsgByRtn(rtn);
				return ZenriRen.EnumObj.StoreAnalysisResult.Nomore;
			}

			var curRow = new StorageRow();
			try
			{
				StoredHasReadRowCount += 1;

				if (!IsStorageReadPaused)
				{
                    string msg = LanguagePack.GetLanguageText(502.1,"正在读取中", lblStoreMsg);
					// The remainder cycles the dots of the reading message. The 5th row gives
					// remainder 1, so one dot is shown.
					int valueLength = StoredHasReadRowCount % 4;
					SetProgressBarValue(10);
					switch (valueLength)
					{
						case 0:
							{
								UiMethod.SetControlText(lblStoreMsg, msg);
								
								UiMethod.SetControlText(prBar, msg + @"      ");

								UiMethod.SetControlForeColor(lblStoreMsg, System.Drawing.Color.Green);
							}
							break;
						case 1:
							{
								UiMethod.SetControlText(lblStoreMsg, msg + @" .");
								UiMethod.SetControlText(prBar, msg + @" .    ");

								UiMethod.SetControlForeColor(lblStoreMsg, System.Drawing.Color.Green);
							}
							break;
						case 2:
							{
								UiMethod.SetControlText(lblStoreMsg, msg + @" . .");
								UiMethod.SetControlText(prBar, msg + @" . .    ");

								UiMethod.SetControlForeColor(lblStoreMsg, System.Drawing.Color.Green);
							}
							break;
						default:
							{
								UiMethod.SetControlText(lblStoreMsg, msg + @" . . .");
								UiMethod.SetControlText(prBar, msg + @" . . .   ");

								UiMethod.SetControlForeColor(lblStoreMsg, System.Drawing.Color.Green);
							}
							break;
					}
				}
				

				//子串资料格式  {year}{mon}{dat}{hour}{min}{sec}{簇电池总数}{簇电池串联数}{cell1…cellN}{簇单体电池温度个数}{T1}{…}{TN}{电流}{总电压}{剩余容量}{满充容量}{SOC}{充电状态}{故障状态}{保护状态}{告警状态}

				string dataStr = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);

				// The payload text is turned into bytes two hex characters at a time, so "1A"
				// becomes 26. An odd trailing character is dropped by the integer division.
				var dataByteArray = new byte[dataStr.Length / 2];
				for (int i = 0; i < (dataStr.Length / 2); i++)
				{
					dataByteArray[i] = byte.Parse(dataStr.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
				}

				if (dataByteArray.Length < 1) return ZenriRen.EnumObj.StoreAnalysisResult.Nomore;

				int ipos = 0;

				// The first byte is added to 2000 to form the year. The next five bytes follow
				// unchanged, joined by dashes.
				string time = string.Format("{0}-{1}-{2}-{3}-{4}-{5}", dataByteArray[ipos++] + 2000, dataByteArray[ipos++], dataByteArray[ipos++], dataByteArray[ipos++], dataByteArray[ipos++], dataByteArray[ipos++]);
				curRow.time = time;

				int cellLen = dataByteArray[ipos++];
				// A record with no cells is reported as Faild rather than Nomore.
				if (cellLen < 1) { return ZenriRen.EnumObj.StoreAnalysisResult.Faild; }

				List<ushort> cells = new List<ushort>();

				// smallest starts at ushort.MaxValue and largest at 0, so the first cell read sets
				// both. Each cell is two bytes, big-endian: 0x0C, 0xE4 gives 3300.
				ushort largest = 0, smallest = ushort.MaxValue;
				for (int i = 0; i < cellLen; i++)
				{
					try
					{
						//0-65535
						ushort v = (ushort)(dataByteArray[ipos++] << 8 | dataByteArray[ipos++]);
						cells.Add(v);

						if (v > largest) largest = v;
						if (v < smallest) smallest = v;

					}
					catch { }
				}
				curRow.cells = cells;
				curRow.maxCell = largest;
				curRow.minCell = smallest;

				int tempLen = dataByteArray[ipos++];

				List<ushort> temps = new List<ushort>();
				for (int i = 0; i < tempLen; i++)
				{
					var v = (ushort)(dataByteArray[ipos++] << 8 | dataByteArray[ipos++]);
					temps.Add(v);
				}
				curRow.temps = temps;

				// Current is signed and then multiplied by 10. Bytes 0xFF, 0x9C give -100, stored
				// as -1000.
				short current = (short)(dataByteArray[ipos++] << 8 | dataByteArray[ipos++]);
				var current2 = current * 10;
				curRow.current = current2;

				ushort voltage = (ushort)(dataByteArray[ipos++] << 8 | dataByteArray[ipos++]);
				curRow.packVoltage = voltage;

				// Both capacities are unsigned big-endian words times 10. Bytes 0x00, 0x64 give
				// 100, stored as 1000.
				curRow.spareCapacity = (((uint)(dataByteArray[ipos++] << 8) | (dataByteArray[ipos++])) * 10);

				curRow.fullCapacity = (((uint)(dataByteArray[ipos++] << 8) | (dataByteArray[ipos++])) * 10);

				// Five status bytes follow. Each set bit in the first two appends localized text
				// to aegis, each set bit in the third appends to fault, and each set bit in the
				// last two appends to alarm.
				var fa = dataByteArray[ipos++];

				var fb = dataByteArray[ipos++];

				var fc = dataByteArray[ipos++];

				var aa = dataByteArray[ipos++];
				var ab = dataByteArray[ipos++];

				string aegis = "";
				string fault = "";
				string alarm = "";

				//沉余硬件故障
				if ((fa & 0x01) == 0x01)
				{
					aegis += LanguagePack.GetLanguageText(152) + ",";
				}

				//TO MCU 从电源故障
				if ((fa & 0x02) == 0x02)
				{
					aegis += LanguagePack.GetLanguageText(153) + ",";
				}

				//总母线正极电阻显示
				if ((fa & 0x04) == 0x04)
				{
					aegis += LanguagePack.GetLanguageText(154) + ",";
				}

				//总母线负极电阻显示
				if ((fa & 0x08) == 0x08)
				{
					aegis += LanguagePack.GetLanguageText(155) + ",";
				}

				//均衡回路开路：放电用继电器未闭合
				if ((fa & 0x10) == 0x10)
				{
					aegis += LanguagePack.GetLanguageText(156) + ",";
				}

				//均衡回路继电器粘停：放电用继电器粘连
				if ((fa & 0x20) == 0x20)
				{
					aegis += LanguagePack.GetLanguageText(157) + ",";
				}

				//关闭均衡回路继电器故障(备用)
				if ((fa & 0x40) == 0x40)
				{
					aegis += LanguagePack.GetLanguageText(158) + ",";
				}
				if ((fa & 128) == 128)
				{//从电源故障	电源输出故障
					 aegis += LanguagePack.GetLanguageText(158.1) + ",";
				}




				if ((fb & 0x01) == 0x01)
				{
					aegis += LanguagePack.GetLanguageText(171.5) + ",";
				}

				if ((fb & 0x02) == 0x02)
				{
					aegis += LanguagePack.GetLanguageText(171.4) + ",";
				}

				if ((fb & 0x04) == 0x04)
				{
					aegis += LanguagePack.GetLanguageText(171.3) + ",";
				}

				if ((fb & 0x08) == 0x08)
				{
					aegis += LanguagePack.GetLanguageText(171.2) + ",";
				}

				//电压采样通道开路：电压无法采集，采集芯片断开，线束断开
				if ((fb & 0x10) == 0x10)
				{
					aegis += LanguagePack.GetLanguageText(171.1) + ",";
				}

				// 电压对虚焊：电压异常跳变
				if ((fb & 0x20) == 0x20)
				{
					aegis += LanguagePack.GetLanguageText(172) + ",";
				}

				// 温度采样通道开路：温度无法采集NTC传感器断开
				if ((fb & 0x40) == 0x40)
				{
					aegis += LanguagePack.GetLanguageText(173) + ",";
				}

				if ((fb & 128) == 128)
				{
					aegis += LanguagePack.GetLanguageText(173.1) + ",";
				}




				if ((fc & 0x01) == 0x01)
				{
					fault += $"{LanguagePack.GetLanguageText(165, "充电MOS故障")}" + ",";
				}

				if ((fc & 0x02) == 0x02)
				{
					fault += $"{LanguagePack.GetLanguageText(166, "放电MOS故障")}" + ",";
				}

				if ((fc & 0x04) == 0x04)
				{
					fault += $"{LanguagePack.GetLanguageText(167)}" + ",";
				}

				if ((fc & 16) == 16)
				{
					fault += LanguagePack.GetLanguageText(168) + ",";
				}

				if ((fc & 32) == 32)
				{
					fault += $"{LanguagePack.GetLanguageText(169)}" + ",";
				}

				if ((fc & 64) == 64)
				{
					fault += $"{LanguagePack.GetLanguageText(170)}" + ",";
				}
				if ((fc & 128) == 128)
				{
					fault +=$"{  LanguagePack.GetLanguageText(171)}" + ",";
				}



				 //提示状态
				if ((aa & 0x01) == 0x01)
				{
					alarm += $"{LanguagePack.GetLanguageText(159)}" + ",";
				}

				if ((aa & 0x02) == 0x02)
				{
					alarm += $"{LanguagePack.GetLanguageText(160)}" + ",";
				}

				if ((aa & 0x04) == 0x04)
				{
					alarm += $"{LanguagePack.GetLanguageText(161)}" + ",";
				}
				if ((aa & 0x08) == 0x08)
				{
					alarm += $"{LanguagePack.GetLanguageText(162)}" + ",";
				}
				if ((aa & 16) == 16)
				{
					alarm += LanguagePack.GetLanguageText(164) + ",";
				}

				if ((aa & 32) == 32)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.1)}" + ",";
				}

				if ((ab & 0x01) == 0x01)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.5)}" + ",";
				}

				if ((ab & 0x02) == 0x02)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.6)}"  + ",";
				}

				if ((ab & 0x04) == 0x04)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.7)}"  + ",";
				}

				if ((ab & 0x08) == 0x08)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.8)}"  + ",";
				}

				if ((ab & 16) == 16)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.9)}"  + ",";
				}

				if ((ab & 32) == 32)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.11)}" + ",";
				}

				if ((ab & 64) == 64)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.12)}" + ",";
				}

				if ((ab & 128) == 128)
				{
					alarm += $"{LanguagePack.GetLanguageText(164.13)}" + ",";
				}


				// Removes doubled and trailing commas left by the appends. A list with no set bits
				// gets the localized "none" text instead of an empty string.
				if (!string.IsNullOrEmpty(aegis))
				{
					aegis = aegis.Replace(",,", ",").TrimEnd(',');
				}

				if (!string.IsNullOrEmpty(fault))
				{
					fault = fault.Replace(",,", ",").TrimEnd(',');
				}

				if (!string.IsNullOrEmpty(alarm))
				{
					alarm = alarm.Replace(",,", ",").TrimEnd(',');
				}

				var isEmptyText = LanguagePack.GetLanguageText(74,"无");
				if (string.IsNullOrEmpty(aegis)) aegis = isEmptyText;
				if (string.IsNullOrEmpty(fault)) fault = isEmptyText;
				if (string.IsNullOrEmpty(alarm)) alarm = isEmptyText;

				curRow.aegis = aegis;
				curRow.fault = fault;
				curRow.alarm = alarm;

				// Only a fully parsed row reaches the grid. Any exception while parsing returns
				// Nomore, which ends the read, and the row is not shown.
				SetStorageInfoGridView(gridvwStorageInfo, curRow);
				return ZenriRen.EnumObj.StoreAnalysisResult.Success;
			}
			catch
			{
				curRow.IsError = true;
				return ZenriRen.EnumObj.StoreAnalysisResult.Nomore;
			}
		}

		/// <summary>
		/// 当前队列中数据显示到列表中(批量)
		/// </summary>
		private void ToListView()
		{
			try
			{
				// Rows are dequeued whatever happens next. When auto-save is off or settings are
				// being saved, the batch is dropped rather than shown.
				if (_realRowsToListViewQue.Count < 1) return;

				var rows = new List<Dictionary<double, string>>();

				lock (_realRowsToListViewQue)
				{
					for (int i = 0, icount = _realRowsToListViewQue.Count; i < icount; i++)
					{
						rows.Add(_realRowsToListViewQue.Dequeue());
					}
				}

				if (rows.Count > 0 && _isAutoSave && !IsSettingSaving)
				{
					RealTimeDataToListView(rows);
				}
			}
			catch (Exception ee)
			{
				_log.WriteErrorLog(ee.Message, ee);
			}
		}
		#endregion

		#region 数据库存储方法

		/// <summary>
		/// 自动存储数据到数据库
		/// </summary>
		/// <param name="rows"></param>
		public void AutoSaveToDatabase(List<Dictionary<double, string>> rows)
		{
			try
			{
				// A pending re-save request from BtnDbTbClear switches to a new timestamp-named
				// table before this batch is written.
				if (!_isAutoSave || rows.Count < 1) return;

				if (_isReSaveRealTable)
				{
					_isReSaveRealTable = false;
					CreateRealTable(isAdd: false);
				}

				var dbParser = new AllaZo(_autoSaveTableName);

				int addRowCount = dbParser.SaveData(rows);
				if (addRowCount > 0)
				{
					_totalRecordRowCount += addRowCount;
					lblHasRecordCount.SetControlText(string.Format("({0})", _totalRecordRowCount));
					lblSaveTbName.SetControlText(_autoSaveTableName);
				}

				// SaveData returning -1 starts a new timestamp-named table. Otherwise, after
				// 100000 rows, the name gets a numbered suffix. The rows of the batch that
				// returned -1 are not written again.
				if (addRowCount == -1 )
				{
					CreateRealTable(isAdd: false);
				}
				else if (_totalRecordRowCount >= 100000)
				{
					CreateRealTable();
				}
			}
			catch (Exception ee)
			{
				_log.WriteErrorLog(ee.Message, ee);
			}
		}

		/// <summary>
		/// Resets the row count and picks the next table name. With isAdd, "X" becomes "X(2)" and
		/// the index moves to 3; "X(2)" then becomes "X(3)", with everything from the last "("
		/// replaced. Without isAdd, the current time is used as the name.
		/// </summary>
		private void CreateRealTable(bool isAdd = true)
		{
			_totalRecordRowCount = 0;

			if (isAdd)
			{
				if (_autoSaveTableName.Contains("("))
				{
					var tempStr = _autoSaveTableName.Substring(0, _autoSaveTableName.LastIndexOf("("));
					_autoSaveTableName = tempStr + $"({_autoSaveTableIndex++})";
				}
				else
				{
					_autoSaveTableIndex = 2;
					_autoSaveTableName = _autoSaveTableName + $"({_autoSaveTableIndex++})";
				}
			}
			else
			{
				_autoSaveTableName = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			}
		}
		#endregion
		private void btnPack_Click(object sender, EventArgs e)
		{
			// Pack buttons respond only when IsFF is set and monitoring has started.
			if (!IsFF) return;
			if (!HasMonitorStart) return;

			var btn = sender as Button;
			// The pack number comes from the button name, so "btnPack12" gives 12.
			var packNo = int.Parse(btn.Name.Replace("btnPack", ""));

			// Picking a pack by hand turns polling off, so the UI timer stops rotating packs.
			chkPolling.Checked = false;
			if (_displayPackNo == packNo) return;

			// The flag stops UiShowTimerCall from drawing the old pack while this switch redraws
			// the new one.
			_isDiasplayPackChanging = true;

			ShowCurrentPackBtnColor(packNo);

			ShowMonitorInfoToUi((byte)packNo);

			_displayPackNo = (byte)packNo;

			_isDiasplayPackChanging = false;
		}

		private void ShowCurrentPackBtnColor(int packNo)
		{
			try
			{
				// When IsFF is set, numbers above _packCount are ignored. Otherwise all 15
				// buttons are drawn, none of them highlighted.
				if (IsFF && packNo > _packCount) return;

				var btnArr = new List<Button>();
				btnArr.AddRange(new [] { btnPack1, btnPack2, btnPack3, btnPack4, btnPack5, btnPack6, btnPack7, btnPack8, btnPack9, btnPack10, btnPack11, btnPack12, btnPack13, btnPack14, btnPack15 });

				for (int i = 1; i <= 15; i++)
				{
					if (i == packNo)
					{
						btnArr[i - 1].SetControlBackColor( System.Drawing.Color.DodgerBlue);
						btnArr[i - 1].SetControlForeColor(  System.Drawing.Color.White);
					}
					else
					{
						btnArr[i - 1].SetControlBackColor(System.Drawing.Color.Gainsboro);
						btnArr[i - 1].SetControlForeColor( System.Drawing.Color.Gray);
					}
				}
			}
			catch { }
		}

		private void cmbBaudRate_SelectedValueChanged(object sender, EventArgs e)
		{
			// A non-numeric or null selection leaves _baudrate at 0.
			int.TryParse(cmbBaudRate.SelectedItem + string.Empty, out _baudrate);
		}

		private void cmbInterval_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Seconds in the combo text become milliseconds, so "1.5" gives 1500.
			_intervalFromChecked = (int)(double.Parse(cmbInterval.SelectedItem.ToString()) * 1000);
		}
	}
}
