/*
 * Handles the debugging tab's manual writes and the storage tab's stored-record reading for a
 * device on a serial port. The write buttons check their input, pack it into a FrameInfo with a
 * command byte, and pass it to ManualSendCmd on a new thread. Reading runs on its own worker.
 * btnStoreRead_Click checks the 1-based range and stops any running or paused read through
 * _isStorageReadRestart and Event_StorageReadPause. ReadStoredRecord then requests one record per
 * index, takes each parsed reply from _storageRecEntityQue, and judges it with StoredAnalysis.
 * SetGroupBox15Enabled switches the storage buttons between idle and reading, and the grid helpers
 * build the columns and rows that btnStoreSave_Click exports.
 */
using System;
using System.Linq;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using LorroRix;
using ZenriRen;

namespace TelreZo
{
    /// <summary>
    /// Bms调试工具
    /// </summary>
    public partial class FrmMain : Form
    {
        #region 手动操作,tab=调试工具

        #region 设置编码

        /// <summary>
        /// Sends a code of up to 20 ASCII characters with command 0xC3. A warning ends the click
        /// and returns focus to txtBarcode when the text is empty or too long, when the monitor is
        /// stopped, or when IsBmsNotRepeat is set and IsSnExist already knows the code for the
        /// version shown in lblVersion.
        /// </summary>
        private void button48_Click(object sender, EventArgs e)
        {
            // The click is dropped at once while _isManualRequesting is set, so no second manual
            // request starts over one in flight.
            if (_isManualRequesting) return;
            string bmscode = txtBarcode.Text;
            if (bmscode == "")
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(504, "信息不能为空", null), 1200);
                txtBarcode.Focus();
                return;
            }
            if (bmscode.Length > 20)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(505, "不能大于20个字符", null), 1200);
                txtBarcode.Focus();
                return;
            }
            // The frame always carries exactly 20 characters, so shorter text gets trailing
            // spaces; "AB12" becomes "AB12" followed by 16 spaces.
            if (bmscode.Length < 20) bmscode = bmscode.PadRight(20, ' ');
            if (HasMonitorStart == false)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(670, "请先打开监控。", null), 1200);
                txtBarcode.Focus();
                return;
            }
            if (IsBmsNotRepeat)
            {
                AllaZo dbHelper = new AllaZo(null);
                string bmsversion = lblVersion.Text;
                // The lookup strips every space, so the padding added above plays no part in the
                // duplicate check; spaces typed inside the code are removed too.
                if (dbHelper.IsSnExist(bmscode.Replace(" ", ""), bmsversion, EnumObj.SN_Type.BMS))
                {
                    WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(669, "该编码已经被使用过。", null), 1200);
                    txtBarcode.Focus();
                    return;
                }
            }

            // ASCII encoding gives one byte per character, so InfoBytes is 20 bytes long; a
            // non-ASCII character becomes '?' rather than changing the length.
            byte[] bms_code = System.Text.Encoding.ASCII.GetBytes(bmscode);
            // Msg keeps the padded text next to the bytes; every frame in this file uses Adr 0.
            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = bms_code,
                Adr = 0,
                Cmd = 0xC3,
                Msg = bmscode
            };
            // The port exchange runs on a new thread, so the UI thread returns at once; the
            // clicked button is passed on to ManualSendCmd.
            new Thread((_ => ManualSendCmd((Button)sender, fmInfo, true))).Start();
            Thread.Sleep(1);
        }
        #endregion

        #region 设置IP
        /// <summary>
        /// Writes four address bytes and a port with command 0xF0. A box that fails to parse shows
        /// the input warning and sends nothing. A port of 8080, for example, adds the bytes 0x1F,
        /// 0x90.
        /// </summary>
        private void btnIPwrite_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;
            // Each box must fit its field: the address bytes 0~255, the port 0~65535.
            if (!byte.TryParse(txtip1.Text, out byte ip1) || !byte.TryParse(txtip2.Text, out byte ip2) || !byte.TryParse(txtip3.Text, out byte ip3)
                || !byte.TryParse(txtip4.Text, out byte ip4) || !ushort.TryParse(txtPort.Text, out ushort port))
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(504.1, "输入有误", null), 1200);
                return;
            }
            // The six bytes the 0xF1 reply carries: the address bytes, then the port high byte first.
            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = new byte[] { ip1, ip2, ip3, ip4, (byte)(port >> 8), (byte)port },
                Adr = 0,
                Cmd = 0xF0
            };
            new Thread((_ => ManualSendCmd((Button)sender, fmInfo, true))).Start();
            Thread.Sleep(1);
        }
        #endregion

        #region 设置日期
        /// <summary>
        /// Sends command 0xAC. Its two-byte payload is never filled in, so both bytes are zero, and
        /// the button needs no input.
        /// </summary>
        private void button36_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            byte[] bms_time = new byte[2];

            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = bms_time,
                Adr = 0,
                Cmd = 0xac
            };
            new Thread((_ => ManualSendCmd((Button)sender, fmInfo, true))).Start();
            Thread.Sleep(1);
        }
        /// <summary>
        /// Same shape as button36_Click, but with command 0xAA and the same two zero bytes.
        /// </summary>
        private void button39_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            byte[] bms_time = new byte[2];

            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = bms_time,
                Adr = 0,
                Cmd = 0xaa
            };
            new Thread((_ => ManualSendCmd((Button)sender, fmInfo, true))).Start();
            Thread.Sleep(1);
        }

        /// <summary>
        /// Same shape again, with command 0xAB.
        /// </summary>
        private void button40_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            byte[] bms_time = new byte[2];

            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = bms_time,
                Adr = 0,
                Cmd = 0xab
            };
            new Thread((x => ManualSendCmd((Button)sender, fmInfo, true))).Start();
            Thread.Sleep(1);
        }
        #endregion
        #endregion

        #region 手动操作,tap=存储
        /// <summary>
        /// 按钮可用不可用
        /// </summary>
        /// <param name="bl"></param>
        private void SetGroupBox15Enabled(bool bl)
        {
            // bl is true when idle and false while a stored-record read runs. The read, time and
            // save buttons follow bl, and delete also needs IsLogin. The pause button takes the
            // inverse, so it can be pressed only during a read.
            UiMethod.SetControlEnabled(btnBMStimeRead, bl);
            UiMethod.SetControlEnabled(btnBMStimeWrite, bl);
            UiMethod.SetControlEnabled(btnStoreRead, bl);
            UiMethod.SetControlEnabled(btnStoreSave, bl);
            UiMethod.SetControlEnabled(btnStoreDelete, bl && IsLogin);
            UiMethod.SetControlEnabled(btnStorePause, !bl);
            // Only the pause button's caption changes here: text 596 while a read runs, text 597
            // otherwise. IsStorageReadPaused is left untouched.
            if (!bl)
            {
                LanguagePack.GetLanguageText(596, "暂停", btnStorePause);
            }
            else
            {
                LanguagePack.GetLanguageText(597, "继续", btnStorePause);
            }
        }

        /// <summary>
        /// 读取
        /// </summary>
        private void btnStoreRead_Click(object sender, EventArgs e)
        {
            // The count of rows already read restarts at zero for every new read.
            StoredHasReadRowCount = 0;
            ushort start = 0;
            ushort end = 0;
            // The && short-circuits, so if the start text fails to parse, end is never parsed and
            // stays 0. The upper bound in the tests below always holds for a ushort, so only zero
            // is excluded: "0" to "5" fails, "1" to "5" passes.
            bool isNumber = ushort.TryParse(txtStoreBegin.Text, out start) && ushort.TryParse(txtStoreEnd.Text, out end);
            bool isStartHasValue = start >= 1 && start <= ushort.MaxValue;
            bool isEndHasValue = end >= 1 && end <= ushort.MaxValue;
            bool hasValue = isNumber && isStartHasValue && isEndHasValue;
            if (!hasValue)
            {
                string msg = string.Format(LanguagePack.GetLanguageText(651, "范围值必须1~65535", null), 1, 65535);
                WaitingShowThenClose(EnumObj.ImgType.Warning, msg, 500);
                return;
            }
            // A reversed range such as 10 to 3 is refused with text 651.1; equal ends read a
            // single record.
            if (end < start)
            {
                string msg = string.Format(LanguagePack.GetLanguageText(651.1, "范围值必须1~65535", null), 1, 65535);
                WaitingShowThenClose(EnumObj.ImgType.Warning, msg, 500);
                return;
            }

            // Reading needs the serial port open; when it is not, the grid is left as it was.
            if (!bms_SerialPort.IsOpen)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(30, "请先打开串口", null), 500);
                return;
            }
            // Old results and their columns are dropped, and DoEvents processes pending messages
            // before the wait below can block the UI thread.
            if (gridvwStorageInfo.ColumnCount > 0)
            {
                gridvwStorageInfo.Rows.Clear();
                gridvwStorageInfo.Columns.Clear();
                Application.DoEvents();
            }
            // A paused worker is blocked on Event_StorageReadPause, so the restart flag is raised
            // and the event set so it can reach the restart check in its loop. The UI thread then
            // polls for up to 3 seconds until the worker's finally block clears
            // _isStorageReadRestart.
            if (IsStorageReadPaused)
            {
                _isStorageReadRestart = true;
                Event_StorageReadPause.Set();
                IsStorageReadPaused = false;
                DateTime dtEnd = DateTime.Now.AddSeconds(3);
                while (DateTime.Now < dtEnd && _isStorageReadRestart)
                {
                    Thread.Sleep(1);
                }
            }
            else if (_isStoreReading)
            {
                // A running worker sees the flag on its next pass through the loop, with the same
                // 3-second limit. If the limit runs out, the new worker is started anyway.
                _isStorageReadRestart = true;
                DateTime dtEnd = DateTime.Now.AddSeconds(3);
                while (DateTime.Now < dtEnd && _isStorageReadRestart)
                {
                    Thread.Sleep(1);
                }
            }

            // After the wait, both ends are parsed again and shifted from 1-based to 0-based, so 1
            // to 10 becomes indexes 0 to 9. Both are at least 1, so this cannot wrap, and end is
            // at most 65534.
            isNumber = ushort.TryParse(txtStoreBegin.Text, out start) && ushort.TryParse(txtStoreEnd.Text, out end);
            end -= 1;
            start -= 1;
            // The monitor is paused here and again by the worker; in this file it resumes only in
            // the worker's finally block, after a read that was not restarted.
            MonitorPause();
            Thread ReadStoreThread = new Thread((_ => ReadStoredRecord(start, end)));
            ReadStoreThread.Start();
        }
        private void ReadStoredRecord(ushort start, ushort end)
        {
            try
            {
                // The read is marked running and the storage buttons disabled before any request,
                // which lets btnStoreRead_Click detect and stop it.
                _isStoreReading = true;
                SetGroupBox15Enabled(false);
                MonitorPause();
                int requestCount = 0;
                ushort sec = 0;
                sec = start;
                // Stale parsed replies from an earlier read are discarded under the same lock used
                // when dequeuing.
                lock (_storageRecEntityQue)
                {
                    _storageRecEntityQue.Clear();
                }
                // sec advances only when StoredAnalysis reports Success; every other path repeats
                // the same index or returns. Because end is at most 65534, sec++ can pass end
                // without wrapping the ushort.
                while (sec <= end)
                {
                    // Blocks here while the pause event is not set. After waking, a raised restart
                    // flag ends the loop with no completion message.
                    Event_StorageReadPause.WaitOne();
                    if (_isStorageReadRestart)
                    {
                        break;
                    }
                    // The index is sent big-endian in two bytes; sec 300 gives 0x01, 0x2C.
                    byte[] sendBytes = new byte[2];
                    sendBytes[0] = (byte)(sec >> 8);
                    sendBytes[1] = (byte)sec;
                    FrameInfo info = new FrameInfo
                    {
                        OperationType = EnumObj.OperationType.Manual,
                        PurposeType = EnumObj.PurposeType.Read,
                        InfoBytes = sendBytes,
                        Adr = 0,
                        Cmd = 0xa1
                    };
                    // CmdIndex marks the first and last requests of the range. When start equals
                    // end, the single request is tagged FirstOne because that test comes first.
                    if (sec == start)
                    {
                        info.CmdIndex = EnumObj.CmdIndex.FirstOne;
                    }
                    else if (sec == end)
                    {
                        info.CmdIndex = EnumObj.CmdIndex.LastOne;
                    }
                    else
                    {
                        info.CmdIndex = EnumObj.CmdIndex.Other;
                    }
                    // The event is checked again right before writing, so a pause pressed while
                    // the frame was being built holds this request back.
                    Event_StorageReadPause.WaitOne();
                    // PortWrite reports only whether the exchange succeeded; the record to analyse
                    // is then taken from _storageRecEntityQue, not from this response.
                    ResponseInfo responseInfo = PortWrite(info);
                    // If a pause arrived during the exchange, the reply is ignored and sec is
                    // unchanged, so the same index is requested again after resuming.
                    if (IsStorageReadPaused)
                    {
                        continue;
                    }
                    if (responseInfo.Result != EnumObj.RequestResult.Success)//通信不成功重复两次
                    {
                        // requestCount allows one retry. The first failure repeats the index; the
                        // second resets the counter, shows text 79 in red and ends the read.
                        requestCount++;
                        if (requestCount < 2)
                        {
                            continue;
                        }
                        requestCount = 0;
                        // The progress bar is reset and relabelled only when IsShowMonitor is
                        // false; every exit below repeats this step.
                        if (!IsShowMonitor)
                        {
                            SetProgressBarValue(0);
                            LanguagePack.GetLanguageText(651.16, "串口已打开 ", prBar);
                        }
                        string msg = LanguagePack.GetLanguageText(79, "通讯超时", lblStoreMsg);
                        UiMethod.SetControlForeColor(lblStoreMsg, Color.Red);
                        WaitingShowThenClose(EnumObj.ImgType.Warning, msg, 500);
                        return;
                    }
                    else//通信成功
                    {
                        Entity entity = new Entity(); ;
                        // If the exchange succeeded but the queue is empty, nothing changes and
                        // the same index is sent again without counting a retry.
                        if (_storageRecEntityQue.Count > 0)
                        {
                            lock (_storageRecEntityQue)
                            {
                                entity = _storageRecEntityQue.Dequeue();
                            }
                            //数据解析
                            string error = "";
                            // StoredAnalysis may fill error; its result decides whether the loop
                            // advances, stops or retries.
                            switch (StoredAnalysis(entity, ref error))
                            {
                                case EnumObj.StoreAnalysisResult.Success://解析成功
                                    requestCount = 0;
                                    sec++;
                                    break;
                                case EnumObj.StoreAnalysisResult.Faild:
                                    // Faild always ends the read. With no error text it shows text
                                    // 502 plus "!" with the Ok image. With error text it shows
                                    // that text as a warning and blanks the label's text and tag.
                                    // Either way the label colour becomes green and the message
                                    // stays 2000 ms.
                                    EnumObj.ImgType imt = EnumObj.ImgType.Ok;

                                    if (!IsShowMonitor)
                                    {
                                        SetProgressBarValue(0);
                                        LanguagePack.GetLanguageText(651.16, "串口已打开 ", prBar);
                                    }
                                    string msg = "";
                                    if(string.IsNullOrEmpty(error)){
                                        msg = LanguagePack.GetLanguageText(502, "没有更多数据", lblStoreMsg) + "!";
                                    }else{
                                        imt = EnumObj.ImgType.Warning;
                                        msg = error;
                                        UiMethod.SetControlText(lblStoreMsg, "");
                                        UiMethod.SetControlTag(lblStoreMsg, "");
                                    }
                                    UiMethod.SetControlForeColor(lblStoreMsg, Color.Green);
                                    WaitingShowThenClose(imt, msg, 2000);
                                    return; ;
                                // Nomore ends the read with text 502 and the Ok image for 500 ms.
                                case EnumObj.StoreAnalysisResult.Nomore:

                                    if (!IsShowMonitor)
                                    {
                                        SetProgressBarValue(0);
                                        LanguagePack.GetLanguageText(651.16, "串口已打开 ", prBar);
                                    }
                                    // This msg is the variable declared in the Faild section:
                                    // switch sections share one scope, and it is assigned here
                                    // before use.
                                    msg = LanguagePack.GetLanguageText(502, "没有更多数据", lblStoreMsg);
                                    UiMethod.SetControlForeColor(lblStoreMsg, Color.Green);
                                    WaitingShowThenClose(EnumObj.ImgType.Ok, msg, 500);
                                    return;
                                // Any other result counts like a communication failure: one retry
                                // of the same index, then text 79 in red, and the read ends.
                                default://解析失败
                                    requestCount++;
                                    if (requestCount < 2)
                                    {
                                        continue;
                                    }
                                    requestCount = 0;

                                    if (!IsShowMonitor)
                                    {
                                        SetProgressBarValue(0);
                                        LanguagePack.GetLanguageText(651.16, "串口已打开 ", prBar);
                                    }
                                    string msg2 = LanguagePack.GetLanguageText(79, "通讯超时", lblStoreMsg);
                                    UiMethod.SetControlForeColor(lblStoreMsg, Color.Red);
                                    WaitingShowThenClose(EnumObj.ImgType.Warning, msg2, 500);
                                    return;
                            }
                        }
                    }


                }
                // Only a loop that ran past end reports success; a restart break leaves sec <= end
                // and shows nothing.
                if (sec > end)
                {
                    string msg = LanguagePack.GetLanguageText(541, "读取成功", lblStoreMsg);
                    UiMethod.SetControlForeColor(lblStoreMsg, Color.Green);
                    WaitingShowThenClose(EnumObj.ImgType.Ok, msg, 500);
                }
            }
            catch
            {
            }
            finally
            {
                // Any exception ends the read with no message, and this block still runs. After a
                // restart, the controls stay disabled, _isStoreReading stays set and the monitor
                // stays paused for the read btnStoreRead_Click starts next; clearing the flag is
                // what ends that handler's wait. Otherwise the storage tab returns to idle and the
                // monitor resumes.
                if (_isStorageReadRestart)
                {
                    _isStorageReadRestart = false;
                }
                else
                {
                    _isStorageReadRestart = false;
                    SetGroupBox15Enabled(true);
                    _isStoreReading = false;
                    MonitorContinue();
                }
            }
        }
        /// <summary>
        /// 动态设置DataGridView
        /// </summary>
        /// <param name="grdvw"></param>
        /// <param name="tempCount"></param>
        private void DataGridViewAddColumn(DataGridView grdvw, int tempCount)
        {
            // Builds the storage grid's columns in the order StorageInfoGirdViewAddRow fills them:
            // frozen row-number and time columns, nine value columns, 16 cell-voltage columns and
            // tempCount temperature columns, for 27 + tempCount in all.
            grdvw.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle { Font = new Font("宋体", 11F, FontStyle.Bold) };
            int index = 0;
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet,
                HeaderText = "",
                Name = "column" + index,
                ReadOnly = true,
                Width = 50,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Font = new Font("宋体", 11F),
                    ForeColor = Color.Black
                },
                Frozen = true
            };
            grdvw.Columns.Add(column);
            index++;

            // Each titled column keeps its language-pack id in Tag beside the translated header
            // text.
            var item = LanguagePack.GetLanguageEntityById(121, "时间");
            DataGridViewTextBoxColumn column1 = new DataGridViewTextBoxColumn
            {
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true,
                Width = 166,
                Frozen = true
            };
            grdvw.Columns.Add(column1);
            index++;
            item = LanguagePack.GetLanguageEntityById(125, "电流(A)");
            DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column2);
            index++;

            item = LanguagePack.GetLanguageEntityById(124, "总电压(V)");
            DataGridViewTextBoxColumn column3 = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column3);
            index++;

            item = LanguagePack.GetLanguageEntityById(126, "剩余容量(AH)");
            DataGridViewTextBoxColumn column4 = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column4);
            index++;

            item = LanguagePack.GetLanguageEntityById(127, "满充容量(AH)");
            DataGridViewTextBoxColumn column5 = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column5);
            index++;

            item = LanguagePack.GetLanguageEntityById(133, "最高电压");
            DataGridViewTextBoxColumn column6 = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column6);
            index++;

            item = LanguagePack.GetLanguageEntityById(134, "最低电压");
            DataGridViewTextBoxColumn column7 = new DataGridViewTextBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column7);
            index++;

            item = LanguagePack.GetLanguageEntityById(131, "告警");
            DataGridViewTextBoxColumn column8 = new DataGridViewTextBoxColumn
            {
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    ForeColor = Color.Black
                },
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet,
                Width = 200,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column8);
            index++;

            item = LanguagePack.GetLanguageEntityById(128, "保护");
            DataGridViewTextBoxColumn column9 = new DataGridViewTextBoxColumn
            {
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    ForeColor = Color.Black
                },
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet,
                Width = 200,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column9);
            index++;

            item = LanguagePack.GetLanguageEntityById(130, "故障");
            DataGridViewTextBoxColumn column10 = new DataGridViewTextBoxColumn
            {
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    ForeColor = Color.Black
                },
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet,
                Width = 200,
                Tag = item.Id,
                HeaderText = item.Text,
                Name = "column" + index,
                ReadOnly = true
            };
            grdvw.Columns.Add(column10);
            index++;

            item = LanguagePack.GetLanguageEntityById(122, "电压");
            // Voltage headers are numbered from 1: the text for id 122, then 1(mV) up to 16(mV).
            for (int i = 0; i < 16; i++)
            {
                DataGridViewTextBoxColumn column11 = new DataGridViewTextBoxColumn
                {
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Tag = item.Id,
                    HeaderText = string.Format("{0}{1}(mV)", item.Text, i + 1),
                    Name = "colunm" + index,
                    ReadOnly = true
                };
                grdvw.Columns.Add(column11);
                index++;
            }

            // With _hasMosTemp, the last two temperature columns are titled by ids 136 and 135
            // instead of the numbered text 123. A tempCount of 6 gives numbered columns 1 to 4,
            // then those two.
            for (int i = 0; i < tempCount; i++)
            {
                if (_hasMosTemp && i == tempCount - 2)
                {
                    item = LanguagePack.GetLanguageEntityById(136, "Mos温度");
                    DataGridViewTextBoxColumn column12 = new DataGridViewTextBoxColumn
                    {
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        Tag = item.Id,
                        HeaderText = string.Format("{0}", item.Text),
                        Name = "colunm" + index,
                        ReadOnly = true
                    };
                    grdvw.Columns.Add(column12);
                    index++;
                    continue;
                }
                else if (_hasMosTemp && i == tempCount - 1)
                {
                    item = LanguagePack.GetLanguageEntityById(135, "环境温度");
                    DataGridViewTextBoxColumn column12 = new DataGridViewTextBoxColumn
                    {
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        Tag = item.Id,
                        HeaderText = string.Format("{0}", item.Text),
                        Name = "colunm" + index,
                        ReadOnly = true
                    };
                    grdvw.Columns.Add(column12);
                    continue;
                }
                else
                {
                    item = LanguagePack.GetLanguageEntityById(123, "温度");
                }
                DataGridViewTextBoxColumn column13 = new DataGridViewTextBoxColumn
                {
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Tag = item.Id,
                    HeaderText = string.Format("{0}{1}(℃)", item.Text, i + 1),
                    Name = "colunm" + index,
                    ReadOnly = true
                };
                grdvw.Columns.Add(column13);
                index++;

            }
        }
        /// <summary>
        /// Grid添加行
        /// </summary>
        /// <param name="row"></param>
        private void StorageInfoGirdViewAddRow(StorageRow row)
        {
            // column_no walks the cells left to right in the column order built above. Cell 0
            // holds the 1-based row number, so the first row added shows 1.
            int column_no = 1;
            int index = gridvwStorageInfo.Rows.Add();
            var cell = new DataGridViewTextBoxCell { Value = (index + 1) + "" };
             gridvwStorageInfo.Rows[index].Cells[0] = cell;
            // An error row gets only "Error data" in red in the time column, and it is always
            // scrolled to and selected, whatever _isStoreToBottom says.
            if (row.IsError)//有误
            {
                DataGridViewTextBoxCell col_TimeError = new DataGridViewTextBoxCell();
                col_TimeError.Value = "Error data";
                col_TimeError.Style = new DataGridViewCellStyle { ForeColor = Color.Red };
                gridvwStorageInfo.Rows[index].Cells[column_no++] = col_TimeError;
                gridvwStorageInfo.FirstDisplayedScrollingRowIndex = gridvwStorageInfo.RowCount - 1; //显示最后一行
                gridvwStorageInfo.Rows[gridvwStorageInfo.RowCount - 1].Selected = true; //选中最后一行
            }
            else
            {
                // row.time must have six dash-separated parts: "A-B-C-D-E-F" becomes "A-B-C
                // D:E:F". Any other shape leaves the time cell empty.
                string[] times = row.time.Split('-');
                string time = "";
                if (times.Length == 6)
                {
                    time = string.Format("{0}-{1}-{2} {3}:{4}:{5}", times[0], times[1], times[2], times[3], times[4], times[5]);
                }
                // The cell is typed DateTime, while its value and tag hold the formatted string.
                DataGridViewTextBoxCell col_Time = new DataGridViewTextBoxCell
                {
                    ValueType = typeof(DateTime),
                    Tag = time,
                    Value = time
                };
                gridvwStorageInfo.Rows[index].Cells[column_no++] = col_Time;
                // These four values are divided by 1000 and shown with three decimals in US
                // format, so 12345 becomes "12.345".
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = (row.current / 1000.0).ToString("f3", UiMethod.FormatAsUS);
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = (row.packVoltage / 1000.0).ToString("f3", UiMethod.FormatAsUS);
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = (row.spareCapacity / 1000.0).ToString("f3", UiMethod.FormatAsUS);
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = (row.fullCapacity / 1000.0).ToString("f3", UiMethod.FormatAsUS);
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = row.maxCell;
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = row.minCell;
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = row.alarm;
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = row.aegis;
                gridvwStorageInfo.Rows[index].Cells[column_no++].Value = row.fault;
                // The whole row turns red only when User1Login is set and at least one of the
                // alarm, protection or fault texts is non-empty.
                if ((!string.IsNullOrEmpty(row.alarm) || !string.IsNullOrEmpty(row.aegis) || !string.IsNullOrEmpty(row.fault)) && User1Login)
                {
                    gridvwStorageInfo.Rows[index].DefaultCellStyle = new DataGridViewCellStyle { ForeColor = Color.Red };
                }
                foreach (ushort v in row.cells)
                {
                    gridvwStorageInfo.Rows[index].Cells[column_no++].Value = v;
                }
                // Unused voltage slots are skipped so temperatures still begin in the first
                // temperature column; 13 cells skip 3.
                if (row.cells.Count < 16) column_no += (16 - row.cells.Count);
                foreach (ushort v in row.temps)
                {
                    // The ushort is widened to int before 2730 is subtracted, then divided by 10
                    // and shown with one decimal. 2980 shows as "25.0", and 2630 as "-10.0".
                    gridvwStorageInfo.Rows[index].Cells[column_no++].Value = ((v - 2730) / 10.0).ToString("f1", UiMethod.FormatAsUS);
                }
                // Normal rows scroll and select the last row only when _isStoreToBottom is set.
                if (_isStoreToBottom)
                {
                    gridvwStorageInfo.FirstDisplayedScrollingRowIndex = gridvwStorageInfo.RowCount - 1;//显示最后一行
                    gridvwStorageInfo.Rows[gridvwStorageInfo.RowCount - 1].Selected = true;//选中最后一行
                }
            }
        }
        private void btnStoreDelete_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            // Deleting needs the open port and OK from the FrmAsk confirmation showing text 303;
            // any other dialog result sends nothing.
            if (bms_SerialPort.IsOpen)
            {
                FrmAsk ask = new FrmAsk();
                ask.Msg = LanguagePack.GetLanguageText(303, "数据删除后将无法恢复，确定要删除吗？", null);
                DialogResult askResult = ask.ShowDialog(this);
                if (askResult != DialogResult.OK) return;

                // Command 0xB3 goes out with two zero bytes on a new thread, like the other manual
                // writes. SetGroupBox15Enabled enables this button only when IsLogin is set.
                byte[] start_time = new byte[2];
                FrameInfo fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Write,
                    InfoBytes = start_time,
                    Adr = 0,
                    Cmd = 0xB3
                };
                new Thread((_ => ManualSendCmd((Button)sender, fmInfo, true))).Start();
                Thread.Sleep(1);
            }
            else
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(30, "请先打开串口", null), 500);
            }
        }

        private void btnStoreSave_Click(object sender, EventArgs e)
        {
            // A grid with no columns or no rows gets a warning instead of an export through
            // DataToExcel.
            if (gridvwStorageInfo.ColumnCount < 1 || gridvwStorageInfo.RowCount<1)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(660, "没有可保存的数据。", null), 500);
                return;
            }
            DataToExcel(gridvwStorageInfo, true);
        }
        #endregion
    }
}
