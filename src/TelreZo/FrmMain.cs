/*
 * Runs request/response exchanges with a device over a serial port and keeps the form's UI in step
 * with them. A send helper such as ManualSendCmd, ControlerSendCmd, ParamsSendCmd or
 * AutoWriteBmsTime pauses monitoring and calls PortWrite. PortWrite stores the request as the
 * shared _serialPortFrmInfo, writes its bytes and blocks in a WaitFinishRec method that polls
 * status fields. The DataReceived handler sets those fields from the serial event thread: it
 * gathers bytes in _surplusByte until a frame ending in 0x0D is complete, checks the frame and
 * routes it to a monitor, manual or storage queue. The caller then resumes monitoring through
 * MonitorContinue, while device-change messages refresh the port list and the tab strip is
 * owner-drawn.
 */
using LorroRix;
using ZenriRen;
using static ZenriRen.EnumObj;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace TelreZo
{
    public partial class FrmMain : Form
    {
        #region  FormMain Event
        /// <summary>
        /// Handles Windows device-change notifications before default processing, so plugging or
        /// unplugging a device updates the port list; the base call at the end keeps every message,
        /// including these, handled normally.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {


            // These are the standard Win32 device-change values; the event kind arrives in WParam,
            // and every other event code falls through the switch untouched.
            const int WM_DEVICECHANGE = 0x0219;
            const int DBT_DEVICEARRIVAL = 0x8000;
            const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

            if (m.Msg == WM_DEVICECHANGE)
            {

                switch (m.WParam.ToInt32())
                {
                    case DBT_DEVICEREMOVECOMPLETE:
                        // A port is removed from the list only when a port object exists, no port
                        // is open and no connection attempt is running, so an active session keeps
                        // its entry.
                        if (bms_SerialPort != null && !IsPortOpen && !IsConnectTrying)
                        {
                            RemovePortNameList();
                        }
                        break;

                    case DBT_DEVICEARRIVAL:
                        // Arrival always refreshes the list, whatever the port state; the dialog
                        // check below applies only when no port is open.
                        ShowPortNameList();
                        if (bms_SerialPort != null && !IsPortOpen)
                        {
                            try
                            {


                                // With no port open, a dialog that is still showing is closed so
                                // the refreshed list is in view; any exception from closing it is
                                // swallowed.
                                if (frmDialog != null)
                                {
                                    frmDialog.Close();
                                }
                            }
                            catch
                            {
                            }
                        }
                        break;
                }
            }
            base.DefWndProc(ref m);

        }

        #endregion

        #region  UI  MEthod
        /// <summary>
        /// 是否监控中
        /// </summary>
        public bool IsMonitoring
        {
            get
            {
                // True only when monitoring was started, is not paused, the port is open and the
                // monitor view is shown; PortWrite checks this and gives up on monitor frames when
                // any of the four fails.
                return HasMonitorStart && (!IsMonitorPause && IsPortOpen) && IsShowMonitor;
            }
        }
        #region  public

        /// <summary>
        /// Exports the table selected in lstTableNames. With no selection, or a table whose AllaZo
        /// reports no data, it shows a warning for 500 ms and returns; otherwise it builds a
        /// FrmSaveData for that table, centred and named after the current setting, and calls its
        /// OK-button handler directly with a null EventArgs instead of waiting for a click.
        /// </summary>
        public void ExportRecordDatas()
        {
            if (this.lstTableNames.SelectedIndex < 0)
            {
                WaitingShowThenClose(ImgType.Warning, LanguagePack.GetLanguageText(659.1, "请在上面的列表中选择要导出的表。", null), 500);
                return;
            }
            string tableName = this.lstTableNames.SelectedItem.ToString();
            var allaZo = new AllaZo(tableName);
            if (!allaZo.HasData())
            {
                WaitingShowThenClose(ImgType.Warning, LanguagePack.GetLanguageText(660, "没有可保存的数据。", null), 500);
                return;
            }
            var frmSavaData = new FrmSaveData(tableName, this)
            {
                StartPosition = FormStartPosition.CenterScreen,
                UpperName = this.CurrentSetting.MainFormName
            };
            frmSavaData.btnOK_Click(frmSavaData.btnOK, null);
        }

        /// <summary>
        /// load table name List
        /// </summary>
        public void LoadTableNameList()
        {
            // Called from a worker thread, it runs itself again on the UI thread through the
            // delegate and returns, because list box items must be changed on the thread that owns
            // the control.
            if (this.tabControl1.InvokeRequired)
            {
                LoadTableNameListCallBack d = LoadTableNameList;
                this.tabControl1.Invoke(d);
                return;
            }

            var allaZo = new AllaZo();
            var tableNames = allaZo.GetTableNameList();
            this.lstTableNames.Items.Clear();
            if (tableNames.Count > 0)
            {
                this.lstTableNames.Items.AddRange(tableNames.ToArray());
            }
            // Selects the last table. With an empty list, Count - 1 is -1, which clears the
            // selection instead of throwing.
            this.lstTableNames.SelectedIndex = this.lstTableNames.Items.Count - 1;

        }

        #region 监控暂停和显示

        /// <summary>
        /// Acts only if monitoring was started, is not already paused and is shown. The pause event
        /// is reset first, then the flag is set, and WaitMonitorStop waits up to 3 seconds for a
        /// monitor exchange that is still running to finish.
        /// </summary>
        public void MonitorPause()
        {
            if (HasMonitorStart && !IsMonitorPause)
            {
                if (IsShowMonitor)
                {
                    MonitorPause_Event.Reset();
                    this.IsMonitorPause = true;
                    WaitMonitorStop();
                }
            }
        }

        /// <summary>
        /// Undoes MonitorPause under the same conditions: it sets the event, clears the flag, then
        /// polls every 1 ms for up to 3 seconds until the current exchange is a monitor request
        /// again. The loop ends at once if _serialPortFrmInfo is null, and a timeout is not
        /// reported to the caller.
        /// </summary>
        public void MonitorContinue()
        {
            if (HasMonitorStart && IsMonitorPause)
            {
                if (IsShowMonitor)
                {
                    MonitorPause_Event.Set();
                    this.IsMonitorPause = false;
                    DateTime startDt = System.DateTime.Now.AddSeconds(3);
                    while (_serialPortFrmInfo != null && _serialPortFrmInfo.OperationType != OperationType.Monitor && DateTime.Now < startDt)
                    {
                        Thread.Sleep(1);
                    }
                }
            }
        }
        #endregion

        #region  public 
        /// <summary>
        /// Recolours a status control and swaps its on/off word to match: gray puts the "off" text
        /// in place of "on", blue does the reverse, and any other colour changes only ForeColor.
        /// Cross-thread calls are marshalled to the control's thread, and exceptions are swallowed.
        /// </summary>
        public void SetLabelColor(Control ctrl, Color color)
        {
            if (ctrl.InvokeRequired)
            {
                LabelColorCallback d = SetLabelColor;
                ctrl.Invoke(d, new object[] { ctrl, color });
                return;
            }
            try
            {
                ctrl.ForeColor = color;
                if (color == Color.Gray)
                {
                    ctrl.Text = ctrl.Text.Replace(LanguagePack.GetLanguageText(118.0, "开", null), LanguagePack.GetLanguageText(29.0, "关", null));
                }
                else if (color == Color.Blue)
                {
                    ctrl.Text = ctrl.Text.Replace(LanguagePack.GetLanguageText(29.0, "关", null), LanguagePack.GetLanguageText(118.0, "开", null));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 串口连接成功监控协议处理
        /// </summary>
        private void Bms_SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial port's event thread. It feeds the blocked PortWrite caller only
            // through the status fields of _serialPortFrmInfo and through the receive queues.
            try
            {
                if (!bms_SerialPort.IsOpen)
                {
                    return;
                }
                byte[] arrRecData = new byte[4098];
                // Reads at most 1024 bytes per event. One frame can arrive over several events, so
                // the chunks are gathered in _surplusByte until a full frame is present.
                int recLeng = bms_SerialPort.Read(arrRecData, 0, 1024);
                if (recLeng < 1)
                {
                    return;
                }

                var allRecData = new byte[recLeng];
                Array.Copy(arrRecData, 0, allRecData, 0, recLeng);
                // A new frame must start with 0x7E. A chunk that arrives while nothing is buffered
                // and does not start with 0x7E is dropped.
                if (_surplusByte.Length < 1 && allRecData[0] != 0x7E)
                {
                    return;
                }

                // Marks the first response byte as seen, which ends the first-byte wait in every
                // WaitFinishRec method.
                this._serialPortFrmInfo.FirstByteRecStatus = RequestResult.Success;
                // Grows _surplusByte by copying the old contents and appending the new chunk.
                // Example: 10 buffered bytes plus a 12-byte chunk give a 22-byte buffer. PortWrite
                // empties it before each send so frames do not mix.
                var oldSurplusByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, oldSurplusByte, 0, _surplusByte.Length);
                _surplusByte = new byte[recLeng + _surplusByte.Length];
                Array.Copy(oldSurplusByte, 0, _surplusByte, 0, oldSurplusByte.Length);
                Array.Copy(allRecData, 0, _surplusByte, oldSurplusByte.Length, allRecData.Length);
                // A buffer shorter than 18 bytes cannot be a full frame, so the handler waits for
                // more data.
                if (_surplusByte.Length < 18) return;

                // Parses the four ASCII characters at offset 9 as hexadecimal. A non-hex character
                // throws here and reaches the catch block, which counts it as a receive error for
                // monitor requests.
                ushort lchksum = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);

                // A full frame ends with carriage return 0x0D. Until that byte arrives, the data
                // stays buffered for the next event.
                if (_surplusByte[_surplusByte.Length - 1] != 0x0D) return;

                // Takes a snapshot of the finished frame so the entity and the log record do not
                // share the buffer that keeps growing.
                var _workByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _workByte, 0, _surplusByte.Length);


                // Pairs the raw response with the request's address, command, info bytes and
                // operation type, so whoever reads the queues knows which request it answers.
                Entity entity = new Entity()
                {
                    CmdAdr = this._serialPortFrmInfo.Adr,
                    Cmd = this._serialPortFrmInfo.Cmd,
                    Cmd_Info = this._serialPortFrmInfo.InfoBytes,
                    Data = _workByte,
                    OperationType = this._serialPortFrmInfo.OperationType
                };

                // Log record of the received frame, marked with an up arrow; the frames sent in
                // PortWrite use a down arrow.
                var recAndSend = new RecOrSend()
                {
                    Adr = this._serialPortFrmInfo.Adr,
                    Cid2 = this._serialPortFrmInfo.Cmd,
                    AllSendBytes = _workByte,
                    OperationType = this._serialPortFrmInfo.OperationType,
                    Direction = "↑",
                    PackIndex = this._serialPortFrmInfo.Adr
                };

                #region 存储接受的数据
                // Logging happens only when the view is enabled and no connection attempt is
                // running, and it comes before validation, so invalid frames are logged too.
                if (IsShowRecSendData && !IsConnectTrying)
                {
                    lock (RecAndSendQue)
                    {
                        RecAndSendQue.Enqueue(recAndSend);
                    }
                }
                #endregion

                // Each frame that fails CommonMethod.ChkResponseData adds one to _recErrorCount
                // under RecStatusLock. Only a count above two, for example the third failure since
                // the last reset, marks the request RTN_not_0 with a protocol-mismatch message,
                // which ends the waiter's loop. The counter goes back to zero whenever a valid
                // frame is queued.
                if (!CommonMethod.ChkResponseData(_workByte))
                {
                    lock (CommonMethod.RecStatusLock)
                    {
                        this._recErrorCount++;
                        if (_recErrorCount > 2)
                        {
                            this._serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(651.5, "协议不匹配", null);
                            this._serialPortFrmInfo.ReqestStatus = RequestResult.RTN_not_0;
                        }
                    }
                    return;
                }
                // Routes valid frames by the request's operation type; frames for None and any
                // other type are discarded.
                switch (_serialPortFrmInfo.OperationType)
                {
                    case OperationType.Monitor:
                        // While monitoring is paused the frame is not queued, and
                        // IsMonitorBytesAllRec lets WaitFinishRec_Monitor stop waiting early.
                        if (IsMonitorPause)
                        {
                            this._serialPortFrmInfo.IsMonitorBytesAllRec = true;
                            return;
                        }

                        lock (_monitorRecEntityQue)
                        {
                            this._recErrorCount = 0;
                            _monitorRecEntityQue.Enqueue(entity);
                        }
                        break;
                    case OperationType.Manual:
                        // Command 0xA1 goes to the storage queue and is marked Success here,
                        // matching PortWrite's use of WaitFinishRec_Store for 0xA1. Other manual
                        // commands are only queued, and ReqestStatus is not changed at this point.
                        if (entity.Cmd == 0xA1)
                        {
                            lock (_storageRecEntityQue)
                            {
                                this._recErrorCount = 0;
                                _storageRecEntityQue.Enqueue(entity);
                                this._serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                            }
                        }
                        else
                        {
                            lock (_manualRecEntityQue)
                            {
                                this._recErrorCount = 0;
                                _manualRecEntityQue.Enqueue(entity);
                            }
                        }
                        break;
                    case OperationType.None:
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // Any exception, such as a failed hex parse, counts as a receive error only for
                // monitor requests, with the same above-two threshold as failed checks; this path
                // does not take RecStatusLock.
                if (_serialPortFrmInfo != null && _serialPortFrmInfo.OperationType == OperationType.Monitor)
                {
                    this._recErrorCount++;
                    if (_recErrorCount > 2)
                    {
                        this._serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(651.5, "协议不匹配", null);
                        this._serialPortFrmInfo.ReqestStatus = RequestResult.RTN_not_0;
                    }
                }
            }
        }
        /// <summary>
        /// 串口发送数据
        /// </summary>
        /// <param name="frmInfo"></param>
        /// <returns></returns>
        public ResponseInfo PortWrite(FrameInfo frmInfo)
        {
            // Sends one request and blocks the calling thread until the matching WaitFinishRec
            // method returns. Its result comes only from the status fields that the DataReceived
            // handler sets meanwhile.
            try
            {
                // A monitor request is dropped with GiveUp when IsMonitoring is false, so a
                // paused, hidden or closed monitor sends nothing; the receive buffer is still
                // cleared.
                if (frmInfo.OperationType == OperationType.Monitor && !this.IsMonitoring)
                {
                    this._surplusByte = new byte[0];
                    return new ResponseInfo() { Result = RequestResult.GiveUp };
                }
                // Clears the receive buffer and puts the result of ObjectCopy.Copy in place as the
                // shared request before writing, so the handler starts a new frame and checks
                // against this request.
                this._surplusByte = new byte[0];
                this._serialPortFrmInfo = new FrameInfo();
                this._serialPortFrmInfo = (FrameInfo)ObjectCopy.Copy(frmInfo);
                // The operation type is set again directly, and both statuses start as Reqesting,
                // which is the value every wait loop polls for.
                this._serialPortFrmInfo.OperationType = frmInfo.OperationType;
                this._serialPortFrmInfo.FirstByteRecStatus = RequestResult.Reqesting;
                this._serialPortFrmInfo.ReqestStatus = RequestResult.Reqesting;
                var sendByte = frmInfo.SendBytes();
                bms_SerialPort.Write(sendByte, 0, sendByte.Length);
                ResponseInfo retResult = new ResponseInfo();
                // Manual command 0xA1 uses the storage wait and other manual commands the manual
                // wait; any other operation type returns an empty ResponseInfo without waiting.
                switch (frmInfo.OperationType)
                {
                    case OperationType.Monitor:
                        retResult = WaitFinishRec_Monitor();
                        break;
                    case OperationType.Manual:
                        if (frmInfo.Cmd == 0xA1)
                        {
                            retResult = WaitFinishRec_Store();
                        }
                        else
                        {
                            retResult = WaitFinishRec_Manual();
                        }
                        break;
                }
                #region  存储发送的数据
                // The outgoing frame is logged only after the wait returns, so in RecAndSendQue it
                // comes after the response frames received during the wait.
                if (IsShowRecSendData && !IsConnectTrying)
                {
                    var send = new RecOrSend()
                    {
                        Adr = frmInfo.Adr,
                        Cid2 = frmInfo.Cmd,
                        AllSendBytes = sendByte,
                        OperationType = frmInfo.OperationType,
                        PurposeType = frmInfo.PurposeType,
                        Direction = "  ↓",
                        PackIndex = frmInfo.Adr
                    };
                    lock (RecAndSendQue)
                    {
                        RecAndSendQue.Enqueue(send);
                    }
                }
                #endregion
                return retResult;
            }
            catch
            {
                // Any exception, for example from writing to a port that is not open, calls
                // OpenWhenError and returns TimeOut with a Chinese or English message, chosen by
                // whether the language name contains "中文".
                string msgStr = (LanguagePack.LanguageName ?? "").Contains("中文") ? "执行失败：当前串口没有发挥作用。" : "Failure: serial port doesn't work.";
                OpenWhenError();
                return new ResponseInfo() { Msg = msgStr, Result = RequestResult.TimeOut };
            }
        }
        #endregion
        #endregion

        #region new
        /// <summary>
        /// wait监控停止
        /// </summary>
        private void WaitMonitorStop()
        {
            // Polls every 1 ms, for at most 3 seconds, while a monitor exchange is still running,
            // that is until WaitFinishRec_Monitor resets the status to Init. It sleeps a further
            // 50 ms only if it had to wait at all, then sets CommStatus to Init.
            Boolean isWaitStop = false;
            DateTime startStop = System.DateTime.Now.AddSeconds(3);//最多等3秒
            while (_serialPortFrmInfo != null && _serialPortFrmInfo.OperationType == OperationType.Monitor && _serialPortFrmInfo.ReqestStatus != RequestResult.Init && DateTime.Now < startStop)
            {
                Thread.Sleep(1);
                isWaitStop = true;
            }

            if (isWaitStop)
            {
                Thread.Sleep(50);//如果有，则等50ms
            }
            this.CommStatus = Communication.Init;
        }

        /// <summary>
        /// 监控等待返回信息
        /// </summary>
        /// <returns></returns>
        public ResponseInfo WaitFinishRec_Monitor()
        {
            // The wait has two phases: up to 1200 ms for the handler to see a first byte, then up
            // to 1200 ms, or 4 seconds for commands 0x42 and 0x44, for the request to leave
            // Reqesting.
            DateTime start = System.DateTime.Now.AddMilliseconds(1200);
            ResponseInfo retResult = new ResponseInfo();
            while (_serialPortFrmInfo.FirstByteRecStatus == RequestResult.Reqesting && DateTime.Now < start)
            {
                Thread.Sleep(1);
            }
            if (_serialPortFrmInfo.FirstByteRecStatus == RequestResult.Success)
            {
                DateTime startRet = System.DateTime.Now.AddMilliseconds(1200);
                if (_serialPortFrmInfo.Cmd == 0x42 || _serialPortFrmInfo.Cmd == 0x44)
                {
                    startRet = System.DateTime.Now.AddSeconds(4);
                }
                // The second phase also ends when the operation type stops being Monitor or, while
                // paused, once the handler reports that the frame arrived.
                while (_serialPortFrmInfo.OperationType == OperationType.Monitor && _serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting && DateTime.Now < startRet)
                {
                    Thread.Sleep(1);
                    if (IsMonitorPause)
                    {
                        if (_serialPortFrmInfo.IsMonitorBytesAllRec)
                        {
                            break;
                        }
                    }
                }
                if (_serialPortFrmInfo.OperationType == OperationType.Monitor)
                {
                    retResult.Msg = _serialPortFrmInfo.Msg;
                    // A status still Reqesting after the wait is reported as TimeOut; otherwise
                    // the handler's status, such as RTN_not_0, is passed on.
                    retResult.Result = _serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting ? RequestResult.TimeOut : _serialPortFrmInfo.ReqestStatus;
                    if (retResult.Result != RequestResult.TimeOut)
                    {
                        Thread.Sleep(50);//如果接收成功或协议不匹配，需等50ms
                    }

                }
            }
            else
            {
                if (_serialPortFrmInfo.OperationType == OperationType.Monitor)
                {
                    retResult.Result = RequestResult.TimeOut;
                }
            }
            // Resets the shared state to None and Init under RecStatusLock. Frames that arrive
            // later fall into the handler's None case and are discarded, and WaitMonitorStop stops
            // waiting.
            if (_serialPortFrmInfo.OperationType == OperationType.Monitor)
            {
                lock (CommonMethod.RecStatusLock)
                {
                    _serialPortFrmInfo.OperationType = OperationType.None;
                    this._serialPortFrmInfo.FirstByteRecStatus = RequestResult.Init;
                    this._serialPortFrmInfo.ReqestStatus = RequestResult.Init;
                }
            }
            return retResult;
        }

        /// <summary>
        /// Uses the same two-phase pattern as the monitor wait, with limits of 1200 ms for the
        /// first byte and 1500 ms for completion; either timeout gives the translated
        /// communication-timeout message. A result is filled in only while the operation type is
        /// still Manual, otherwise an empty ResponseInfo is returned.
        /// </summary>
        public ResponseInfo WaitFinishRec_Manual()
        {
            DateTime startFirstRec = System.DateTime.Now.AddMilliseconds(1200);
            while (_serialPortFrmInfo.FirstByteRecStatus == RequestResult.Reqesting && DateTime.Now < startFirstRec)
            {
                Thread.Sleep(1);
            }
            ResponseInfo retResult = new ResponseInfo();
            if (_serialPortFrmInfo.FirstByteRecStatus == RequestResult.Success)
            {
                DateTime startRet = System.DateTime.Now.AddMilliseconds(1500);
                while (_serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting && DateTime.Now < startRet)
                {
                    Thread.Sleep(1);
                }
                if (_serialPortFrmInfo.OperationType == OperationType.Manual)
                {
                    if (_serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting)
                    {
                        retResult.Msg = LanguagePack.GetLanguageText(79.0, "通讯超时", null);
                        retResult.Result = RequestResult.TimeOut;
                    }
                    else
                    {
                        // After a result that is not a timeout it pauses 50 ms, like the monitor
                        // wait, before reading the handler's message and status.
                        Thread.Sleep(50);
                        retResult.Msg = _serialPortFrmInfo.Msg;
                        retResult.Result = _serialPortFrmInfo.ReqestStatus;
                    }
                }
            }
            else
            {
                if (_serialPortFrmInfo.OperationType == OperationType.Manual)
                {
                    retResult.Msg = LanguagePack.GetLanguageText(79.0, "通讯超时", null);
                    retResult.Result = RequestResult.TimeOut;
                }
            }
            if (_serialPortFrmInfo.OperationType == OperationType.Manual)
            {
                lock (CommonMethod.RecStatusLock)
                {
                    _serialPortFrmInfo.OperationType = OperationType.None;
                    this._serialPortFrmInfo.FirstByteRecStatus = RequestResult.Init;
                    this._serialPortFrmInfo.ReqestStatus = RequestResult.Init;
                }
            }
            return retResult;
        }

        /// <summary>
        /// Waits on a storage read, command 0xA1: up to 1200 ms for the first byte and 2000 ms for
        /// completion. Both waits stop early when IsStorageReadPaused becomes true, and then an
        /// empty ResponseInfo is returned with no state reset. Any final status other than Success
        /// is reported as Fail.
        /// </summary>
        public ResponseInfo WaitFinishRec_Store()
        {
            ResponseInfo retResult = new ResponseInfo();
            DateTime startFirstRec = System.DateTime.Now.AddMilliseconds(1200);
            while (!IsStorageReadPaused && _serialPortFrmInfo.FirstByteRecStatus == RequestResult.Reqesting && DateTime.Now < startFirstRec)
            {
                Thread.Sleep(1);
            }
            if (IsStorageReadPaused)
            {
                return retResult;
            }
            if (_serialPortFrmInfo.FirstByteRecStatus != RequestResult.Success)
            {
                retResult.Msg = LanguagePack.GetLanguageText(79.0, "通讯超时", null);
                retResult.Result = RequestResult.TimeOut;
            }
            else
            {
                DateTime startRet = System.DateTime.Now.AddMilliseconds(2000);
                while (!IsStorageReadPaused && _serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting && DateTime.Now < startRet)
                {
                    Thread.Sleep(1);
                }
                if (IsStorageReadPaused)
                {
                    return retResult;
                }
                if (_serialPortFrmInfo.OperationType == OperationType.Manual)
                {
                    retResult.Msg = _serialPortFrmInfo.Msg;
                    retResult.Result = _serialPortFrmInfo.ReqestStatus == RequestResult.Success ? RequestResult.Success : RequestResult.Fail;
                }
            } 
            // Only ReqestStatus goes back to Init here; OperationType and FirstByteRecStatus keep
            // their values.
            if (_serialPortFrmInfo.OperationType == OperationType.Manual)
            {
                lock (CommonMethod.RecStatusLock)
                {
                    _serialPortFrmInfo.ReqestStatus = RequestResult.Init;
                }
            }
            return retResult;
        }
        /// <summary>
        /// 自动写入测试时间
        /// </summary>
        private void AutoWriteBmsTime()
        {
            // Writes the PC clock to device address 0 as command 0xB2 with six bytes: year minus
            // 2000, month, day, hour, minute and second, each cast to one byte. The year field
            // therefore fits only for years 2000 through 2255.
            try
            {
                byte[] buffer = new byte[6];
                DateTime nowTime = System.DateTime.Now;
                buffer[0] = (byte)(nowTime.Year - 2000);
                buffer[1] = (byte)nowTime.Month;
                buffer[2] = (byte)nowTime.Day;
                buffer[3] = (byte)nowTime.Hour;
                buffer[4] = (byte)nowTime.Minute;
                buffer[5] = (byte)nowTime.Second;
                FrameInfo fmInfo = new FrameInfo()
                {
                    OperationType = OperationType.Manual,
                    PurposeType = PurposeType.Write,
                    InfoBytes = buffer,
                    Adr = 0,
                    Cmd = 0xB2,
                    CmdTime = nowTime
                };
                // Monitoring is paused around the write, and the finally block resumes it even
                // when the write throws, whose exception is then swallowed.
                MonitorPause();

                var respInfor = PortWrite(fmInfo);
                if (respInfor.Result == RequestResult.Success)
                {
                    // The result is shown as a green tick or red cross label with a 2-second
                    // message. It is recorded in _bmsWriteTimeNum, set to 100 on success and
                    // raised by one on each failure.
                    _bmsWriteTimeNum = 100;
                    UiMethod.SetControlText(lblTimeAutoWriteStatus, "√");
                    UiMethod.SetControlForeColor(lblTimeAutoWriteStatus, Color.Green);
                    UiMethod.SetControlVisible(lblTimeAutoWriteStatus, true);
                    WaitingShowThenClose(ImgType.Ok, LanguagePack.GetLanguageText(178.1, "自动写入BMS时间成功", null), 2000);
                }
                else
                {
                    _bmsWriteTimeNum++;
                    UiMethod.SetControlText(lblTimeAutoWriteStatus, "×");
                    UiMethod.SetControlForeColor(lblTimeAutoWriteStatus, Color.Red);
                    UiMethod.SetControlVisible(lblTimeAutoWriteStatus, true);
                    WaitingShowThenClose(ImgType.Warning, LanguagePack.GetLanguageText(178.2, "自动写入BMS时间失败", null), 2000);
                }
            }
            catch
            {
            }
            finally
            {
                MonitorContinue();
            }
        }
        #endregion

        #region 原来WaitingShow ShowInfor
        #region new
        /// <summary>
        /// cmd手动组帧发送
        /// </summary>
        /// <param name="byButton"></param>
        /// <param name="fmInfo"></param>
        /// <param name="isShowMsg"></param>
        private void ManualSendCmd(Control byButton, FrameInfo fmInfo, bool isShowMsg = true)
        {
            // Sends one user-built frame to CmdAddr_selected. It refuses during a storage read or
            // with the port closed. Otherwise it shows a loading message, disables the triggering
            // control, pauses monitoring, sends, shows the result and enables the control again.
            // _isManualRequesting stays true for the whole exchange and is cleared in finally
            // together with MonitorContinue.
            if (IsStoreReading())
            {
                return;
            }
            if (!bms_SerialPort.IsOpen)
            {
                WaitingShowThenClose(ImgType.Warning, LanguagePack.GetLanguageText(30.0, "请先打开串口", null), 500);
                return;
            }
            try
            {
                _isManualRequesting = true;
                if (isShowMsg)
                {
                    var msgStr = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...", null);
                    WaitingShow(ImgType.Loading, msgStr);
                }
                if (byButton != null)
                {
                    UiMethod.SetControlEnabled(byButton, false);
                }
                MonitorPause();
                fmInfo.Adr = CmdAddr_selected;
                var resultMsg = PortWrite(fmInfo);
                var reqt = resultMsg.Result;
                if (reqt == RequestResult.Success)
                {
                    // A successful 0xA4 takes its own path: the control is enabled again, the
                    // success message stays open, and SetButtonEvent runs on a pool thread after 1
                    // second. The early return still passes through finally, so monitoring
                    // resumes.
                    if (fmInfo.Cmd == 0xA4)//写地址后，监控有异常 
                    {
                        if (byButton != null)
                        {
                            UiMethod.SetControlEnabled(byButton, true); 
                        } 
                        WaitingShow(ImgType.Ok, resultMsg.Msg);
                        ThreadPool.QueueUserWorkItem(delegate(Object state)
                        {
                            Thread.Sleep(1000);
                            this.SetButtonEvent();
                        });
                        Thread.Sleep(1);
                        return;
                    }
                    else
                    {
                        WaitingShow(ImgType.Ok, resultMsg.Msg);
                    }
                }
                else
                {
                    // A failure with no message is shown as a communication timeout.
                    WaitingShow(ImgType.Warning, string.IsNullOrEmpty(resultMsg.Msg) ? LanguagePack.GetLanguageText(79.0, "通讯超时", null) : resultMsg.Msg);
                }
                // The message closes after 500 ms; with no triggering control there is nothing to
                // enable again or focus.
                WaitingClose(500);
                if (byButton == null)
                {
                    return;
                }
                UiMethod.SetControlEnabled(byButton, true);
                // Focus goes back to the text box that belongs to each of these two button names;
                // other controls are only enabled again.
                switch (byButton.Name)
                {
                    case "button48":
                      UiMethod.SetControlFocuse(txtBarcode);
                        break;
                    case "btnPackSn":
                        UiMethod.SetControlFocuse(txtPksn);
                        break;
                }
            }
            catch
            {
            }
            finally
            {
                _isManualRequesting = false;
                MonitorContinue();
            }
        }

        /// <summary>
        /// Cmd监控透穿组帧发送
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="adr"></param>
        /// <param name="datas"></param>
        private void ControlerSendCmd(byte cmd, byte adr = 0, byte[] datas = null, string cmdName = null)
        {
            // Sends one manual write with the given command, address and info bytes, with no
            // retry, and shows the result for 500 ms. Unlike ManualSendCmd, the address comes from
            // the adr parameter, which defaults to 0, instead of CmdAddr_selected, and
            // _isManualRequesting is not set.
            if (IsStoreReading())
            {
                return;
            }
            if (!bms_SerialPort.IsOpen)
            {
                WaitingShowThenClose(ImgType.Warning, LanguagePack.GetLanguageText(30.0, "请先打开串口", null), 500);
                return;
            }
            try
            {
                var msgStr = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...", null);
                WaitingShow(ImgType.Loading, msgStr);
                Thread.Sleep(100);
                FrameInfo frmInfo = new FrameInfo()
                {
                    OperationType = OperationType.Manual,
                    PurposeType = PurposeType.Write,
                    InfoBytes = datas,
                    Adr = adr,
                    Cmd = cmd
                };
                MonitorPause();
                var resultMsg = PortWrite(frmInfo);
                WaitingShowThenClose(resultMsg.Result == RequestResult.Success ? ImgType.Ok : ImgType.Warning, resultMsg.Msg, 500);
            }
            catch
            {
            }
            finally
            {
                MonitorContinue();
            }
        }

        /// <summary>
        /// Shows a 500 ms warning and returns true while _isStoreReading is set. ManualSendCmd,
        /// ControlerSendCmd and ParamsSendCmd check it first and return at once, so their frames do
        /// not mix with a storage read.
        /// </summary>
        public bool IsStoreReading()
        {
            if (_isStoreReading)
            {
                var warningText = LanguagePack.GetLanguageText(668.0, "请先打开串口", null);
                WaitingShowThenClose(ImgType.Warning, warningText, 500);
                return true;
            }

            return false;

        }
        /// <summary>
        /// Cmd监控透穿组帧发送
        /// </summary>
        /// <param name="sendFmInfos"></param>
        private void ParamsSendCmd(Queue<FrameInfo> sendFmInfos)
        {
            // Sends a queue of frames in order, each to CmdAddr_selected, taking them from the
            // queue as it goes. Monitoring stays paused for the whole batch.
            if (IsStoreReading())
            {
                return;
            }
            if (!bms_SerialPort.IsOpen)
            {
                var warningText = LanguagePack.GetLanguageText(30.0, "请先打开串口", null);
                WaitingShowThenClose(ImgType.Warning, warningText, 500);
                return;
            }
            try
            {
                _isManualRequesting = true;
                var msgStr = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...", null);
                WaitingShow(ImgType.Loading, msgStr);
                MonitorPause();
                int count = sendFmInfos.Count;
                for (int i = 0; i < count; i++)
                {
                    var frmInfo = sendFmInfos.Dequeue();
                    int num = 0;
                    bool isFailed = false;
                    // Each frame gets at most two tries, 50 ms apart. A second failure shows its
                    // warning and stops the batch, leaving the remaining frames in the queue.
                    // Example: with three frames where the second fails twice, the first is sent
                    // once, the second twice, and the third stays queued.
                    while (true)
                    {
                        num++;
                        frmInfo.Adr = CmdAddr_selected;
                        var result = PortWrite(frmInfo);
                        if (result.Result == RequestResult.Success)
                        {
                            WaitingShow(ImgType.Ok, result.Msg);
                            break;
                        }
                        else if (num <= 1)
                        {
                            Thread.Sleep(50);
                            continue;
                        }
                        else
                        {
                            WaitingShow(ImgType.Warning, result.Msg);
                            isFailed = true;
                            break;
                        }
                    }
                    if (isFailed)
                    {
                        break;
                    }
                }
                // There is no catch block here, so an exception reaches the caller after finally
                // clears _isManualRequesting and resumes monitoring.
                WaitingClose(500);
            }
            finally
            {
                _isManualRequesting = false;
                MonitorContinue();
            }
        }
        #endregion
        #endregion
        #endregion

        #region 页签绘制、关闭和时钟
        /// <summary>
        /// Draws each tab itself. The selected tab gets a DodgerBlue fill, or red for
        /// tbpgUpperSetting and tbpgCmd, with white text; other tabs are white with black text.
        /// Text is centred across the tab and aligned vertically to the far edge for Chinese
        /// language names, centred otherwise.
        /// </summary>
        private void TabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                TabControl tabCtrl = sender as TabControl;
                // Nothing is drawn once the form is disposed or before its window handle exists;
                // any drawing exception is swallowed.
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    StringFormat sf = new StringFormat()
                    {
                        LineAlignment = (LanguagePack.LanguageName ?? "").Contains("中文") ? StringAlignment.Far : StringAlignment.Center,
                        Alignment = StringAlignment.Center
                    };
                    SolidBrush backBrush = new SolidBrush(Color.White);
                    SolidBrush foreBrush = new SolidBrush(Color.Black);
                    Font tabFont = new Font("宋体", 12f);
                    SolidBrush selectedBackBrush = new SolidBrush(Color.DodgerBlue);
                    SolidBrush selectedForeBrush = new SolidBrush(Color.White);
                    Font selectedFont = new Font("宋体", 12f);
                    Rectangle tabRect = tabCtrl.GetTabRect(e.Index);
                    // Grows the tab rectangle one pixel wider to the right and one pixel beyond
                    // both its top and bottom edges before filling it.
                    tabRect = new Rectangle(tabRect.X, tabRect.Y - 1, tabRect.Width + 1, tabRect.Height + 2);
                    string tabText = tabCtrl.TabPages[e.Index].Text;
                    if (tabCtrl.TabPages[e.Index] == tbpgUpperSetting || tabCtrl.TabPages[e.Index] == tbpgCmd)
                    {
                        selectedBackBrush = new SolidBrush(Color.Red);
                        selectedForeBrush = new SolidBrush(Color.White);
                    }
                    if (e.Index == tabCtrl.SelectedIndex)
                    {
                        e.Graphics.FillRectangle(selectedBackBrush, tabRect);
                        e.Graphics.DrawString(tabText, selectedFont, selectedForeBrush, tabRect, sf);
                    }
                    else
                    {
                        e.Graphics.FillRectangle(backBrush, tabRect);
                        e.Graphics.DrawString(tabText, tabFont, foreBrush, tabRect, sf);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Signals storage reads and monitoring to pause, then ends this thread's message loop and
        /// ends the process with Environment.Exit. Closing is therefore never cancelled, and
        /// background threads do not keep the process running.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            Event_StorageReadPause.Reset();
            IsStorageReadPaused = true;
            MonitorPause_Event.Reset();
            Application.ExitThread();
            Environment.Exit(Environment.ExitCode);
        }
        #endregion
    }
}
