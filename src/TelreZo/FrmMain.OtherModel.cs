/*
 * Serial-port request and response handling for the main form, plus a few UI helpers. PortWrite
 * sends one frame, copies it into _serialPortFrmInfo and polls that object's status fields. The
 * DataReceived handler fills in those same fields: it gathers bytes in _surplusByte, checks the
 * frame length field and end byte, and queues complete frames for monitoring, manual commands or
 * storage reads. Manual senders call MonitorPause, which waits for any monitor request in flight
 * to finish, then PortWrite, then MonitorContinue in a finally block. The rest covers the
 * exportable table list, USB plug events, on/off label styling, tab drawing and process exit on
 * close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq;
using DevComponents.DotNetBar.Controls;
using ZenriRen;
using DevComponents.DotNetBar;
using ewoipeo;

namespace telreZo
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public partial class FrmMain : Form
    {
        #region 方法

        #region 数据、表名列表
        /// <summary>
        /// Exports the table selected in lstTableNames through a modal FrmSaveData dialog. It warns
        /// and stops when nothing is selected or the table has no data.
        /// </summary>
        public void ExportRecordDatas()
        {
            if (lstTableNames.SelectedIndex < 0)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(659.1, "请在上面的列表中选择要导出的表。", null));
                return;
            }

            // The list text is the table name: it is passed both to LorroRix.AllaZo for the data
            // check and to FrmSaveData.
            string item = lstTableNames.SelectedItem.ToString();
            LorroRix.AllaZo allaZo = new LorroRix.AllaZo(item);
            if (!allaZo.HasData())
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(660, "没有可保存的数据。", null));
            }
            else
            {
                FrmSaveData frmSaveData = new FrmSaveData(item, this)
                {
                    StartPosition = FormStartPosition.CenterScreen,
                    Email = this.txtEmail.Text,
                    Sender = this.txtSender.Text,
                    UpperName = CurrentSetting.MainFormName
                };
                // This overrides the Email set in the initializer above. When chkEmail is
                // unchecked the dialog gets an empty address even if txtEmail has text.
                frmSaveData.Email = this.chkEmail.Checked ? this.txtEmail.Text : "";
                frmSaveData.ShowDialog();
            }
        }

        /// <summary>
        /// Rebuilds lstTableNames from the table names that LorroRix.AllaZo returns, then selects
        /// the last table.
        /// </summary>
        public void LoadTableNameList()
        {
            // Called from a worker thread, this re-enters itself on the UI thread through
            // tabControl1.Invoke and waits there for the list to be rebuilt.
            if (tabControl1.InvokeRequired)
            {
                LoadTableNameListCallBack d = new LoadTableNameListCallBack(LoadTableNameList);
                this.tabControl1.Invoke(d);
            }
            else
            {
                LorroRix.AllaZo allaZo = new LorroRix.AllaZo(null);
                List<string> tableNameList = allaZo.GetTableNameList();
                this.lstTableNames.Items.Clear();
                if (tableNameList.Count > 0)
                {
                    this.lstTableNames.Items.AddRange(tableNameList.ToArray());
                }

                // With an empty list this sets SelectedIndex to -1, which clears the selection,
                // and ExportRecordDatas then warns. With three tables, index 2 is selected.
                this.lstTableNames.SelectedIndex = this.lstTableNames.Items.Count - 1;
            }
        }
        #endregion
 
        #region 左边端口名变化
        /// <summary>
        /// Reacts to device change notifications to refresh or trim the port list. The inline
        /// comments mark the WParam codes as USB connect and disconnect.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg == 0x0219)
            {
                switch (m.WParam.ToInt32())
                {
                    // usb连接
                    case 0x8000:
                        ShowPortNameList();
                        // A dialog left open by an earlier connection attempt is closed only while
                        // no port is open. Any error from closing it is ignored so message
                        // handling continues.
                        if (bms_SerialPort != null && !IsPortOpen)
                        {
                            try
                            {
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
                    // usb断开连接
                    case 0x8004:
                        // A removed port is dropped from the list only when nothing is open and no
                        // connection attempt is running, so a port that is in use stays listed.
                        if (bms_SerialPort != null && !IsPortOpen && !IsConnectTrying)
                        {
                            RemovePortNameList();
                        }
                        break;
                }
            }

            // Every message, handled or not, still goes to the base implementation, so default
            // window behaviour is kept.
            base.DefWndProc(ref m);
        }
        #endregion

        #region 操作
        /// <summary>
        /// 监测暂停
        /// </summary>
        public void MonitorPause()
        {
            // Does nothing unless monitoring has started, is not already paused and IsShowMonitor
            // is set. Calling it twice therefore pauses once.
            if (HasMonitorStart && !IsMonitorPause)
            {
                // 如果监控时
                if (IsShowMonitor)
                {
                    // Resetting MonitorPause_Event lets the monitor side block on the event, while
                    // IsMonitorPause makes the receive handler and WaitFinishRec_Monitor give up
                    // early.
                    MonitorPause_Event.Reset();
                    IsMonitorPause = true;

                    // Blocks until the monitor request in flight is cleared back to Init. Without
                    // this wait, a manual PortWrite could overwrite _serialPortFrmInfo while a
                    // monitor response is still arriving.
                    WaitMonitorStop();
                }
            }
        }

        /// <summary>
        /// 监测继续
        /// </summary>
        public void MonitorContinue()
        {
            // Mirror of MonitorPause, so it is a no-op when monitoring was never paused. That is
            // why callers can run it in finally blocks without checking.
            if (HasMonitorStart && IsMonitorPause)
            {
                // 如果监控时
                if (IsShowMonitor)
                {
                    MonitorPause_Event.Set();
                    IsMonitorPause = false;

                    // Spins for up to 3 seconds until _serialPortFrmInfo is null or back in
                    // Monitor mode, giving the monitor side a chance to issue its next request
                    // before the caller goes on. On expiry it returns anyway.
                    DateTime expirationTime = DateTime.Now.AddSeconds(3);

                    while (null != _serialPortFrmInfo && _serialPortFrmInfo.OperationType != EnumObj.OperationType.Monitor &&
                           DateTime.Now < expirationTime)
                    {
                        Thread.Sleep(1);
                    }
                }
            }
        }
        #endregion

        #region 设置文本颜色

        /// <summary>
        /// 设置标签控件的文本颜色
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="color"></param>
        public void SetLabelColor(Control ctrl, Color color)
        {
            // Updates a label's colour from any thread, marshalling onto the control's thread
            // first.
            if (ctrl.InvokeRequired)
            {
                LabelColorCallback d = new LabelColorCallback(SetLabelColor);
                ctrl.Invoke(d, new object[] { ctrl, color });
            }
            else
            {
                try
                {
                    ctrl.ForeColor = color;

                    // Only these two colours change the text and font. Gray swaps the on word for
                    // the off word and uses a regular 11pt font; Highlight does the reverse and
                    // uses bold. Any other colour changes ForeColor only.
                    if (color == Color.Gray) // 关
                    {
                        ctrl.Text = ctrl.Text.Replace(LanguagePack.GetLanguageText(118, "开", null), LanguagePack.GetLanguageText(29, "关", null));
                        // A new Font object is made on each call. Exceptions here are swallowed,
                        // so a failed update leaves the label partly changed.
                        ctrl.Font = new Font("宋体", 11);
                    }
                    else if (color == SystemColors.Highlight) // 开
                    {
                        ctrl.Text = ctrl.Text.Replace(LanguagePack.GetLanguageText(29, "关", null), LanguagePack.GetLanguageText(118, "开", null));
                        ctrl.Font = new Font("宋体", 11, FontStyle.Bold);
                    }
                }
                catch
                {
                }
            }
        }

        #endregion

        #region 监控状态
        /// <summary>
        /// 监控通讯状态（汇总各电池包的通讯状态）
        /// </summary>
        public EnumObj.Communication MonitorCommStatus
        {
            // Sums up the communication state of packs 1 to 15 found in UiPacksInfoDic; missing
            // indices are skipped.
            get
            {
                string msg = "";
                int normalCount = 0;
                int timeOutCount = 0;
                int failCount = 0;
                int errorCount = 0;
                int disconnectedCount = 0;

                for (int packIndex = 1; packIndex <= 15; packIndex++)
                {
                    if (!UiPacksInfoDic.ContainsKey(packIndex))
                    {
                        continue;
                    }

                    PackInfo packInfo = UiPacksInfoDic[packIndex];
                    // msg is overwritten for each pack found, so _prMsg ends up holding the
                    // message of the highest-numbered pack present, whatever its status.
                    msg = packInfo.Msg;
                    switch (packInfo.CommStatus)
                    {
                        case EnumObj.Communication.Disconnected:
                            disconnectedCount++;
                            break;
                        case EnumObj.Communication.Normal:
                            normalCount++;
                            break;
                        case EnumObj.Communication.TimeOut:
                            timeOutCount++;
                            break;
                        case EnumObj.Communication.Fail:
                            failCount++;
                            break;
                        case EnumObj.Communication.Error:
                            errorCount++;
                            break;
                    }
                }

                _prMsg = msg;

                // The checks run in priority order: Disconnected, then Fail, Error, Normal,
                // TimeOut. For example, three Normal packs and one TimeOut give Normal, but a
                // single Fail among them gives Fail. With no packs, or none in these states, the
                // result is Init.
                if (disconnectedCount > 0) return EnumObj.Communication.Disconnected;
                if (failCount > 0) return EnumObj.Communication.Fail;
                if (errorCount > 0) return EnumObj.Communication.Error;
                if (normalCount > 0) return EnumObj.Communication.Normal;
                if (timeOutCount > 0) return EnumObj.Communication.TimeOut;
                return EnumObj.Communication.Init;
            }
        }

        /// <summary>
        /// 是否正在监控
        /// </summary>
        public bool IsMonitoring
        {
            get
            {
                // True only when monitoring has started, is not paused, the port is open and
                // IsShowMonitor is set. PortWrite uses this to refuse Monitor frames.
                return HasMonitorStart && !IsMonitorPause && IsPortOpen && IsShowMonitor;
            }
        }
        #endregion

        #region 串口接收

        /// <summary>
        /// Serial receive handler. It appends bytes to _surplusByte until a whole frame is present,
        /// checks it, and routes it by the current request's OperationType. Status changes on
        /// _serialPortFrmInfo are what the WaitFinishRec methods poll for.
        /// </summary>
        void bms_SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                if (!bms_SerialPort.IsOpen)
                {
                    return;
                }

                byte[] recBytes = new byte[1024 * 4];
                // At most 1024 bytes are read per event even though the buffer holds 4096. Larger
                // bursts arrive over several events and are joined through _surplusByte.
                int recedBytesNum = bms_SerialPort.Read(recBytes, 0, 1024);
                if (recedBytesNum < 1)
                {
                    return;
                }

                // 截取接收到的字节数据
                var receiveByte = new byte[recedBytesNum];
                Array.Copy(recBytes, 0, receiveByte, 0, recedBytesNum);
                // 将之前的残余部分和当前截取的部分组成新的字节数组
                if (_surplusByte.Length >= 1 || receiveByte[0] == 0x7e)
                {
                    // Data that neither continues a buffered frame nor starts with the 0x7e marker
                    // is dropped. Accepted data flags the first byte as received, which ends the
                    // first wait in WaitFinishRec_*.
                    _serialPortFrmInfo.FirstByteRecStatus = EnumObj.RequestResult.Success;

                    // The previous remainder is copied aside, then _surplusByte is rebuilt as
                    // remainder followed by the new chunk. Example: 10 buffered bytes plus 12 new
                    // gives a 22-byte buffer.
                    var bytesTemp = new byte[_surplusByte.Length];
                    Array.Copy(_surplusByte, 0, bytesTemp, 0, _surplusByte.Length);  // 之前的残余部分
                    _surplusByte = new byte[recedBytesNum + _surplusByte.Length];
                    Array.Copy(bytesTemp, 0, _surplusByte, 0, bytesTemp.Length);     // 添加之前的残余部分
                    Array.Copy(receiveByte, 0, _surplusByte, bytesTemp.Length, receiveByte.Length);  // 添加当前截取的部分

                    // The length field is parsed only once 18 bytes are buffered, since it sits at
                    // offsets 9 to 12 as four ASCII hex characters.
                    if (_surplusByte.Length >= 18)
                    {
                        // A field that is not valid hex makes Parse throw. The catch block below
                        // counts that as a receive error for Monitor requests.
                        var lengthTemp = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                        // LCHKSUM校验
                        byte lChkSum = (byte)(lengthTemp >> 12);
                        // LCHKSUM is the top nibble, and it must equal the two's complement,
                        // modulo 16, of the sum of the other three nibbles. For field "D012", the
                        // nibbles 0, 1 and 2 sum to 3, and (~3 + 1) & 0x0f is 13 (0xD), so it
                        // passes.
                        int lenTemp = (lengthTemp & 0x0f) + ((lengthTemp & 0xf0) >> 4) + ((lengthTemp & 0xf00) >> 8);
                        byte tempChkSum = (byte)(~((lenTemp % 16)) + 1 & 0x0f);
                        if (lChkSum != tempChkSum)
                        {
                            _serialPortFrmInfo.Msg = "LCHKSUM error";
                            _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Error;
                            // On a checksum error the buffer is kept and the request is marked
                            // Error. The pending WaitFinishRec call then reports this status
                            // instead of waiting for a timeout.
                            return;
                        }

                        // LENGTH（去除 ASCII校验和LCHKSUM）
                        int length = lengthTemp & 0xfff;
                        // A frame is complete when the buffer holds 18 bytes plus LENGTH. With
                        // LENGTH 0x012 (18), at least 36 bytes are needed.
                        if (_surplusByte.Length >= (18 + length))
                        {
                            // 结束位
                            if (_surplusByte[_surplusByte.Length - 1] == 0x0d)
                            {
                                // This branch runs only when the last buffered byte is the 0x0d
                                // end byte. If the byte count is reached without it, nothing
                                // happens and the next chunk is appended.
                                var recBytesTemp = new byte[_surplusByte.Length];
                                Array.Copy(_surplusByte, 0, recBytesTemp, 0, _surplusByte.Length);

                                Entity entity = new Entity
                                {
                                    CmdAdr = _serialPortFrmInfo.Adr,
                                    Cmd = _serialPortFrmInfo.Cmd,
                                    Data = recBytesTemp,
                                    OperationType = _serialPortFrmInfo.OperationType
                                };

                                RecOrSend recOrSend = new RecOrSend
                                {
                                    Adr = _serialPortFrmInfo.Adr,
                                    Cid2 = _serialPortFrmInfo.Cmd,
                                    AllSendBytes = recBytesTemp,
                                    OperationType = _serialPortFrmInfo.OperationType,
                                    Direction = "↑",
                                    PackIndex = _serialPortFrmInfo.Adr
                                };

                                // 把返回的数据添加至传送队列
                                if (IsShowRecSendData && !IsConnectTrying)
                                {
                                    // The receive log entry is queued under a lock on
                                    // RecAndSendQue, the same lock PortWrite takes for send
                                    // entries. It is skipped while a connection attempt is
                                    // running.
                                    lock (RecAndSendQue)
                                    {
                                        RecAndSendQue.Enqueue(recOrSend);
                                    }
                                }

                                // A frame that fails CommonMethod.ChkResponseData is not queued.
                                // Only after more than two such failures in a row (the third) is
                                // the request marked Fail with a protocol mismatch message.
                                var result = CommonMethod.ChkResponseData(recBytesTemp);
                                if (!result)
                                {
                                    lock (CommonMethod.RecStatusLock)
                                    {
                                        _recErrorCount++;
                                        if (_recErrorCount > 2)
                                        {
                                            _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(651.5, "协议不匹配", null);
                                            _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Fail;
                                        }
                                    }
                                    return;
                                }

                                // Each valid frame resets _recErrorCount and lands in one queue.
                                // Monitor frames go to _monitorRecEntityQue; Manual frames with
                                // command 0xa1 go to _storageRecEntityQue, which also marks
                                // Success; other Manual frames go to _manualRecEntityQue. Frames
                                // for any other OperationType are discarded.
                                switch (_serialPortFrmInfo.OperationType)
                                {
                                    case EnumObj.OperationType.Monitor:
                                        // While paused, a monitor reply is not queued. Instead
                                        // IsMonitorBytesAllRec lets WaitFinishRec_Monitor stop
                                        // waiting, so MonitorPause is not held up.
                                        if (IsMonitorPause)
                                        {
                                            // 监控暂停时设置读取状态
                                            _serialPortFrmInfo.IsMonitorBytesAllRec = true;
                                        }
                                        else
                                        {
                                            lock (_monitorRecEntityQue)
                                            {
                                                _recErrorCount = 0;
                                                _monitorRecEntityQue.Enqueue(entity);
                                            }
                                        }
                                        break;
                                    case EnumObj.OperationType.Manual:
                                        if (entity.Cmd == 0xa1)
                                        {
                                            lock (_storageRecEntityQue)
                                            {
                                                _recErrorCount = 0;
                                                _storageRecEntityQue.Enqueue(entity);
                                                _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Success;
                                            }
                                        }
                                        else
                                        {
                                            lock (_manualRecEntityQue)
                                            {
                                                _recErrorCount = 0;
                                                _manualRecEntityQue.Enqueue(entity);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception in the handler, such as a bad length field, counts toward the same
                // more-than-two limit, but only for Monitor requests. Other request types are left
                // to time out.
                if (_serialPortFrmInfo != null && _serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor)
                {
                    _recErrorCount++;
                    if (_recErrorCount > 2)
                    {
                        _serialPortFrmInfo.Msg = LanguagePack.GetLanguageText(651.5, "协议不匹配", null);
                        _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Fail;
                    }
                }
            }
        }
        #endregion

        #region 串口发送
        /// <summary>
        /// 串口发送方法
        /// </summary>
        /// <param name="frmInfo"></param>
        /// <returns></returns>
        public ResponseInfo PortWrite(FrameInfo frmInfo)
        {
            // Sends one frame and blocks until the matching WaitFinishRec method returns. Only one
            // request can be outstanding, because the receive handler reads the single shared
            // _serialPortFrmInfo.
            try
            {
                // Monitor frames are refused with GiveUp while IsMonitoring is false. This lets a
                // paused or stopped monitor loop drain without touching the port.
                if (frmInfo.OperationType == EnumObj.OperationType.Monitor && !IsMonitoring)
                {
                    _surplusByte = new byte[0];
                    return new ResponseInfo { Result = EnumObj.RequestResult.GiveUp };
                }

                // The receive buffer is cleared before every send, so bytes left over from an
                // earlier reply cannot prefix the new one.
                _surplusByte = new byte[0];

                _serialPortFrmInfo = new FrameInfo();
                // The request is copied so the handler and wait methods change their own object,
                // not the caller's FrameInfo. Both status fields start at Reqesting, which the
                // wait loops poll.
                _serialPortFrmInfo = (FrameInfo)ObjectCopy.Copy(frmInfo);                                    // 当前请求的帧信息
                _serialPortFrmInfo.OperationType = frmInfo.OperationType;                                     // 请求操作类型
                _serialPortFrmInfo.FirstByteRecStatus = EnumObj.RequestResult.Reqesting;
                _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Reqesting;
                byte[] bytes = frmInfo.SendBytes();

                bms_SerialPort.Write(bytes, 0, bytes.Length);

                ResponseInfo responseInfo = new ResponseInfo();
                // Manual command 0xA1 uses the storage wait, other Manual commands the manual
                // wait, and Monitor the monitor wait. For any other OperationType, an empty
                // ResponseInfo is returned without waiting.
                switch (frmInfo.OperationType)
                {
                    case EnumObj.OperationType.Monitor:
                        responseInfo = WaitFinishRec_Monitor();
                        break;
                    case EnumObj.OperationType.Manual:
                        responseInfo = frmInfo.Cmd == (Byte)0xA1 ? WaitFinishRec_Store() : WaitFinishRec_Manual();
                        break;
                }

                // 把发送的数据添加至传送队列
                if (IsShowRecSendData && !IsConnectTrying)
                {
                    RecOrSend recOrSend = new RecOrSend
                    {
                        Adr = frmInfo.Adr,
                        Cid2 = frmInfo.Cmd,
                        AllSendBytes = bytes,
                        OperationType = frmInfo.OperationType,
                        PurposeType = frmInfo.PurposeType,
                        Direction = "  ↓",
                        PackIndex = frmInfo.Adr
                    };

                    lock (RecAndSendQue)
                    {
                        RecAndSendQue.Enqueue(recOrSend);
                    }
                }

                return responseInfo;
            }
            catch
            {
                // On a write or wait exception, a Monitor request is put back to None/Init under
                // the lock. That also lets WaitMonitorStop's loop finish.
                if (null != _serialPortFrmInfo && _serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor)
                {
                    lock (CommonMethod.RecStatusLock)
                    {
                        _serialPortFrmInfo.OperationType = EnumObj.OperationType.None;
                        _serialPortFrmInfo.FirstByteRecStatus = EnumObj.RequestResult.Init;
                        _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Init;
                    }
                }
                // This message is picked by checking the language name directly rather than
                // through a language pack text id.
                string msg = (LanguagePack.LanguageName ?? "").Contains("中文")
                    ? "执行失败：当前串口没有发挥作用。"
                    : "Failure: serial port doesn't work.";
                // OpenWhenError is called before the TimeOut result is returned, so callers see a
                // timeout even though the port itself failed.
                OpenWhenError();
                return new ResponseInfo
                {
                    Msg = msg,
                    Result = EnumObj.RequestResult.TimeOut
                };
            }
        }

        /// <summary>
        /// Spins while the current request is an unfinished Monitor request.
        /// WaitFinishRec_Monitor's final reset to Init is what ends the loop.
        /// </summary>
        void WaitMonitorStop()
        {
            bool Waited = false;
            while (null != _serialPortFrmInfo && _serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor && _serialPortFrmInfo.ReqestStatus != EnumObj.RequestResult.Init)
            {
                Thread.Sleep(1);
                Waited = true;
            }
            // The extra 50 ms pause happens only if the loop actually waited. Afterwards the shown
            // communication status is reset to Init.
            if (Waited) Thread.Sleep(50);
            UpdateMonitorCommStatus(EnumObj.Communication.Init, "");
        }

        public ResponseInfo WaitFinishRec_Monitor()
        {
            // Two-stage wait: up to 1200 ms for the first byte, then a second deadline for the
            // full reply.
            var expirationTime = DateTime.Now.AddMilliseconds(1200);

            ResponseInfo responseInfo = new ResponseInfo();

            while (_serialPortFrmInfo.FirstByteRecStatus == EnumObj.RequestResult.Reqesting && DateTime.Now < expirationTime)
            {
                Thread.Sleep(1);
            }

            // If no first byte came, or the request stopped being Monitor, the second wait is
            // skipped.
            if (_serialPortFrmInfo.FirstByteRecStatus == EnumObj.RequestResult.Success)
            {
                DateTime expirationTime1 = DateTime.Now.AddMilliseconds(1200);

                // Commands 0x42 and 0x44 get 1500 ms per pack when _packCount is above 2. For
                // example, 4 packs allow 6000 ms; with 1 or 2 packs the 1200 ms default stays.
                if (_serialPortFrmInfo.Cmd == 0x42 || _serialPortFrmInfo.Cmd == 0x44)
                {
                    if (_packCount > 2)
                        expirationTime1 = DateTime.Now.AddMilliseconds(1500 * _packCount);
                }

                // Stops early if OperationType leaves Monitor, ReqestStatus leaves Reqesting, or a
                // pause is on and the paused reply has fully arrived.
                while (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor && _serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Reqesting && DateTime.Now < expirationTime1)
                {
                    Thread.Sleep(1);
                    if (IsMonitorPause && _serialPortFrmInfo.IsMonitorBytesAllRec)
                    {
                        break;
                    }
                }

                if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor)
                {
                    responseInfo.Msg = _serialPortFrmInfo.Msg;
                    // A status still at Reqesting is reported as TimeOut; any other status is
                    // passed through with the request's Msg. Non-timeout results get a 50 ms
                    // settle delay.
                    responseInfo.Result = _serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Reqesting ?
                        EnumObj.RequestResult.TimeOut : _serialPortFrmInfo.ReqestStatus;

                    if (responseInfo.Result != EnumObj.RequestResult.TimeOut)
                    {
                        Thread.Sleep(50);
                    }
                }
            }
            else
            {
                if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor)
                {
                    responseInfo.Result = EnumObj.RequestResult.TimeOut;
                }
            }

            // The reset to None/Init under RecStatusLock marks the Monitor request finished.
            // WaitMonitorStop depends on it, and the handler then no longer routes frames as
            // Monitor.
            if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Monitor)
            {
                lock (CommonMethod.RecStatusLock)
                {
                    _serialPortFrmInfo.OperationType = EnumObj.OperationType.None;
                    _serialPortFrmInfo.FirstByteRecStatus = EnumObj.RequestResult.Init;
                    _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Init;
                }
            }
            return responseInfo;
        }

        public ResponseInfo WaitFinishRec_Manual()
        {
            // Same two-stage wait as the monitor version, but the full reply gets a flat 1500 ms
            // and there is no pause check.
            var expirationTime = DateTime.Now.AddMilliseconds(1200);

            while (_serialPortFrmInfo.FirstByteRecStatus == EnumObj.RequestResult.Reqesting/*接收到第一个包*/ && DateTime.Now < expirationTime)
            {
                Thread.Sleep(1);
            }

            ResponseInfo responseInfo = new ResponseInfo();
            if (_serialPortFrmInfo.FirstByteRecStatus == EnumObj.RequestResult.Success)
            {
                DateTime expirationTime1 = DateTime.Now.AddMilliseconds(1500);
                while (_serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Reqesting &&
                       DateTime.Now < expirationTime1)
                {
                    Thread.Sleep(1);
                }

                if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Manual)
                {
                    // A status still at Reqesting after the deadline gives the communication
                    // timeout text. Any other status is passed through with the request's Msg
                    // after a 50 ms delay.
                    if (_serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Reqesting)
                    {
                        responseInfo.Msg = LanguagePack.GetLanguageText(79, "通讯超时", null);
                        responseInfo.Result = EnumObj.RequestResult.TimeOut;
                    }
                    else
                    {
                        Thread.Sleep(50);
                        responseInfo.Msg = _serialPortFrmInfo.Msg;
                        responseInfo.Result = _serialPortFrmInfo.ReqestStatus;
                    }
                }
            }
            else
            {
                if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Manual)
                {
                    responseInfo.Msg = LanguagePack.GetLanguageText(79, "通讯超时", null);
                    responseInfo.Result = EnumObj.RequestResult.TimeOut;
                }
            }

            // Only a request still in Manual mode is reset, so a state already cleared by another
            // path is left alone.
            if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Manual)
            {
                lock (CommonMethod.RecStatusLock)
                {
                    _serialPortFrmInfo.OperationType = EnumObj.OperationType.None;
                    _serialPortFrmInfo.FirstByteRecStatus = EnumObj.RequestResult.Init;
                    _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Init;
                }
            }

            return responseInfo;
        }


        /// <summary>
        /// 等待接收完成
        /// </summary>
        /// <returns></returns>
        public ResponseInfo WaitFinishRec_Store()
        {
            // Wait for storage reads. Both waits also end as soon as IsStorageReadPaused is set.
            var responseInfo = new ResponseInfo();

            var expirationTime = DateTime.Now.AddMilliseconds(1200);
            // 等待首包，暂停读取存储器时停止等待
            while (!IsStorageReadPaused && _serialPortFrmInfo.FirstByteRecStatus == EnumObj.RequestResult.Reqesting/*接收到第一个包*/ &&
                   DateTime.Now < expirationTime)
            {
                Thread.Sleep(1);
            }

            // When paused, the new, unfilled ResponseInfo is returned at once, and the shared
            // request state is not reset.
            if (IsStorageReadPaused) return responseInfo;

            // No first byte within 1200 ms counts as a communication timeout.
            if (_serialPortFrmInfo.FirstByteRecStatus != EnumObj.RequestResult.Success)
            {
                responseInfo.Msg = LanguagePack.GetLanguageText(79, "通讯超时", null);
                responseInfo.Result = EnumObj.RequestResult.TimeOut;
            }
            else
            {
                // After the first byte, the full reply gets up to 2000 ms. The receive handler
                // sets Success when it queues a 0xa1 frame.
                var expirationTime1 = DateTime.Now.AddMilliseconds(2000);
                while (!IsStorageReadPaused && _serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Reqesting && DateTime.Now < expirationTime1)
                {
                    Thread.Sleep(1);
                }

                if (IsStorageReadPaused) return responseInfo;

                if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Manual)
                {
                    responseInfo.Msg = _serialPortFrmInfo.Msg;
                    // Everything other than Success, including a status still at Reqesting after
                    // the deadline, is reported as Fail here rather than TimeOut.
                    responseInfo.Result = _serialPortFrmInfo.ReqestStatus == EnumObj.RequestResult.Success
                                              ? EnumObj.RequestResult.Success
                                              : EnumObj.RequestResult.Fail;
                }
            }

            // Only ReqestStatus is reset. OperationType stays Manual and FirstByteRecStatus keeps
            // its value, unlike the other two wait methods.
            if (_serialPortFrmInfo.OperationType == EnumObj.OperationType.Manual)
            {
                lock (CommonMethod.RecStatusLock)
                {
                    _serialPortFrmInfo.ReqestStatus = EnumObj.RequestResult.Init;
                }
            }

            return responseInfo;
        }

        #endregion

        #region 发送专区
        /// <summary>
        /// 自动写入BMS时间
        /// </summary>
        void AutoWriteBmsTime()
        {
            try
            {
                try
                {
                    // Packs the local clock into six bytes: year minus 2000, then month, day,
                    // hour, minute and second. The cast only fits years 2000 to 2255.
                    byte[] bytes = new byte[6];
                    DateTime now = DateTime.Now;
                    bytes[0] = (byte)(now.Year - 2000);
                    bytes[1] = (byte)now.Month;
                    bytes[2] = (byte)now.Day;
                    bytes[3] = (byte)now.Hour;
                    bytes[4] = (byte)now.Minute;
                    bytes[5] = (byte)now.Second;

                    FrameInfo frmInfo = new FrameInfo
                    {
                        OperationType = EnumObj.OperationType.Manual,
                        PurposeType = EnumObj.PurposeType.Write,
                        InfoBytes = bytes,
                        Adr = 0x00,
                        Cmd = 0xb2,
                        CmdTime = now
                    };

                    // Monitoring is paused before the write so the shared request slot is free.
                    // The outer finally resumes it even if an exception is swallowed.
                    MonitorPause();
                    ResponseInfo responseInfo = PortWrite(frmInfo);
                    if (responseInfo.Result == EnumObj.RequestResult.Success)
                    {
                        // Success sets _bmsWriteTimeNum to 100 and shows a green tick; failure
                        // adds one and shows a red cross. Either way a message closes after 2000
                        // ms.
                        _bmsWriteTimeNum = 100;
                        UiMethod.SetControlText(lblTimeAutoWriteStatus, "√");
                        UiMethod.SetControlForeColor(lblTimeAutoWriteStatus, Color.Green);
                        UiMethod.SetControlVisible(lblTimeAutoWriteStatus, true);
                        WaitingShowThenClose(EnumObj.ImgType.Ok,
                                             LanguagePack.GetLanguageText(178.1, "自动写入BMS时间成功", null), 2000);
                    }
                    else
                    {
                        _bmsWriteTimeNum++;
                        UiMethod.SetControlText(lblTimeAutoWriteStatus, "×");
                        UiMethod.SetControlForeColor(lblTimeAutoWriteStatus, Color.Red);
                        UiMethod.SetControlVisible(lblTimeAutoWriteStatus, true);
                        WaitingShowThenClose(EnumObj.ImgType.Warning,
                                             LanguagePack.GetLanguageText(178.2, "自动写入BMS时间失败", null), 2000);
                    }
                }
                catch
                {
                }
            }
            finally
            {
                MonitorContinue();
            }
        }

        void ManualSendCmd(Control byButton, FrameInfo fmInfo, bool isShowMsg = true)
        {
            // Refuses to run while a storage read is active; IsStoreReading shows the warning
            // itself.
            if (IsStoreReading()) return;

            if (bms_SerialPort.IsOpen)
            {
                try
                {
                    // _isManualRequesting is set for the length of the request and cleared in the
                    // finally block. The finally also resumes monitoring, even on the early return
                    // below.
                    _isManualRequesting = true;

                    if (isShowMsg)
                    {
                        string wShow = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...", null);
                        WaitingShow(EnumObj.ImgType.Loading, wShow);
                    }

                    if (null != byButton)
                    {
                        UiMethod.SetControlEnabled(byButton, false);
                    }

                    // Pausing first waits out any Monitor request in flight, so this manual frame
                    // gets the single request slot.
                    MonitorPause();
                    ResponseInfo responseInfo = PortWrite(fmInfo);

                    var requestResult = responseInfo.Result;
                    if (requestResult != EnumObj.RequestResult.Success)
                    {
                        // A failure shows the reply's message, or the communication timeout text
                        // when the reply has none.
                        WaitingShow(EnumObj.ImgType.Warning, string.IsNullOrEmpty(responseInfo.Msg)
                                                                 ? LanguagePack.GetLanguageText(79, "通讯超时", null)
                                                                 : responseInfo.Msg);
                    }
                    else
                    {
                        // A successful 0xa4 command re-enables the button and returns at once.
                        // SetButtonEvent runs on a pool thread after 1 second, and the
                        // WaitingClose and focus steps below are skipped.
                        if (fmInfo.Cmd == 0xa4)
                        {
                            if (null != byButton)
                            {
                                UiMethod.SetControlEnabled(byButton, true);
                            }
                            WaitingShow(EnumObj.ImgType.Ok, responseInfo.Msg);
                            ThreadPool.QueueUserWorkItem(_ =>
                                                             {
                                                                 Thread.Sleep(1000);
                                                                 SetButtonEvent();
                                                             });
                            Thread.Sleep(1);
                            return;
                        }
                        WaitingShow(EnumObj.ImgType.Ok, responseInfo.Msg);
                    }
                    // The result popup closes after 500 ms, then the button is enabled again.
                    WaitingClose(500);

                    if (null != byButton)
                    {
                        UiMethod.SetControlEnabled(byButton, true);
                        // Two buttons, matched by control name, move focus back to their input box
                        // after sending.
                        switch (byButton.Name)
                        {
                            case "button48":// 设置条码按钮
                                UiMethod.SetControlFocuse(txtBarcode);
                                break;
                            case "btnPackSn":// 写入包序列号按钮
                                UiMethod.SetControlFocuse(txtPksn);
                                break;
                        }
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
            else
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(30, "请先打开串口", null));
            }
        }

        void ControlerSendCmd(byte cmd, byte adr = 0x00, byte[] datas = null, string cmdName = null)
        {
            if (IsStoreReading()) return;

            // response stays a fresh ResponseInfo when the port is closed or an exception comes
            // before PortWrite returns. The finally block then reads that default Result.
            ResponseInfo response = new ResponseInfo();
            try
            {
                if (bms_SerialPort.IsOpen)
                {
                    string wShow = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...", null);
                    WaitingShow(EnumObj.ImgType.Loading, wShow);

                    // Waits 100 ms after showing the loading popup, before pausing monitoring and
                    // sending.
                    Thread.Sleep(100);

                    FrameInfo frmInfo = new FrameInfo
                    {
                        OperationType = EnumObj.OperationType.Manual,
                        PurposeType = EnumObj.PurposeType.Write,
                        InfoBytes = datas,
                        Adr = adr,
                        Cmd = cmd
                    };

                    MonitorPause();
                    response = PortWrite(frmInfo);
                    WaitingShowThenClose(response.Result == EnumObj.RequestResult.Success
                                             ? EnumObj.ImgType.Ok
                                             : EnumObj.ImgType.Warning, response.Msg, 500);
                }
                else
                {
                    WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(30, "请先打开串口", null), 500);
                }
            }
            catch
            {
            }
            finally
            {
                // For "InverterProtocolSet", any result other than Success clears the inverter
                // list selection, so the combo box does not show a protocol that was not applied.
                if (cmdName == "InverterProtocolSet")
                {
                    if (response.Result != EnumObj.RequestResult.Success)
                    {
                        UiMethod.SetComboxSelected(cmbxInverterList, -1);
                    }
                }

                // Runs on every path. It has no effect when MonitorPause was never reached,
                // because monitoring is then not paused.
                MonitorContinue();
            }
        }

        /// <summary>
        /// 存储器标志
        /// </summary>
        public bool IsStoreReading()
        {
            // True while _isStoreReading is set, after showing a warning for 500 ms. Each sender
            // returns at once when this is true.
            if (_isStoreReading)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(668, "请先打开串口", null), 500);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 依次发送设置参数命令
        /// </summary>
        /// <param name="sendFmInfos"></param>
        void ParamsSendCmd(Queue<FrameInfo> sendFmInfos)
        {
            // Sends queued parameter frames one by one under a single pause of monitoring,
            // stopping at the first frame that fails.
            if (IsStoreReading()) return;

            if (bms_SerialPort.IsOpen)
            {
                try
                {
                    _isManualRequesting = true;
                    string wShow = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...", null);
                    WaitingShow(EnumObj.ImgType.Loading, wShow);

                    MonitorPause();
                    // The count is taken before the loop, so the number of dequeues matches the
                    // starting queue length.
                    int queCount = sendFmInfos.Count;
                    for (int i = 0; i < queCount; i++)
                    {
                        FrameInfo frmInfo = sendFmInfos.Dequeue();
                        int requestNumTemp = 0;
                        bool isSuccess = false;
                        ResponseInfo responseInfo;
                        // Each frame is tried at most twice, with 50 ms between tries. Two results
                        // other than Success count as a failure.
                        while (true)
                        {
                            requestNumTemp++;
                            responseInfo = PortWrite(frmInfo);
                            if (responseInfo.Result == EnumObj.RequestResult.Success)
                            {
                                isSuccess = true;
                                break;
                            }
                            if (requestNumTemp > 1)// 请求2次
                                break;
                            Thread.Sleep(50);
                        }

                        // A failed frame shows its message and ends the loop. Frames not yet sent
                        // stay in sendFmInfos.
                        if (!isSuccess)
                        {
                            WaitingShow(EnumObj.ImgType.Warning, responseInfo.Msg);
                            break;
                        }

                        WaitingShow(EnumObj.ImgType.Ok, responseInfo.Msg);
                    }
                    WaitingClose(500);
                }
                finally
                {
                    _isManualRequesting = false;
                    MonitorContinue();
                }
            }
            else
            {
                string wShow = LanguagePack.GetLanguageText(30, "请先打开串口", null);
                WaitingShowThenClose(EnumObj.ImgType.Warning, wShow, 500);
            }
        }

        #endregion
        #endregion

        #region 界面自有事件

        #region 界面标签控制事件
        private void tabControl1_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                TabControl tc = sender as TabControl;
                // Drawing is skipped once the form is disposed or has no handle. Any drawing
                // exception is swallowed.
                if (this.IsDisposed || !IsHandleCreated) return;

                // Tab text is centred horizontally. Vertically it sits at the bottom edge when the
                // language name contains the Chinese marker, and in the middle otherwise.
                StringFormat sf = new StringFormat
                {
                    LineAlignment = (LanguagePack.LanguageName ?? "").Contains("中文") ? StringAlignment.Far : StringAlignment.Center,
                    Alignment = StringAlignment.Center
                };

                // 未点击时的颜色表现
                SolidBrush Brush1 = new SolidBrush(Color.White);
                SolidBrush Brush2 = new SolidBrush(Color.Black);
                Font font = new Font("宋体", (float)12); // 字体
                // 点击时的颜色、字体样式
                SolidBrush Brush3 = new SolidBrush(Color.DodgerBlue);
                SolidBrush Brush4 = new SolidBrush(Color.White);
                Font font1 = new Font("宋体", (float)12);

                // 获取显示文本的矩形区域，需要对其进行偏移处理
                Rectangle nRect = tc.GetTabRect(e.Index);
                // The tab rectangle grows by 1 pixel to the right and 2 in height and moves up 1
                // pixel, so the fill covers the default tab border.
                nRect = new Rectangle(nRect.X, nRect.Y - 1, nRect.Width + 1, nRect.Height + 2);

                string tText = tc.TabPages[e.Index].Text;
                // The upper-setting, command and history tabs use a red fill instead of blue when
                // selected.
                if (tc.TabPages[e.Index] == tbpgUpperSetting || tc.TabPages[e.Index] == tbpgCmd || tc.TabPages[e.Index] == tbpgHistoryVer)
                {
                    Brush3 = new SolidBrush(Color.Red);
                    Brush4 = new SolidBrush(Color.White);
                }

                // The selected tab gets the coloured fill with white text; others get a white fill
                // with black text.
                if (e.Index == tc.SelectedIndex)
                {
                    e.Graphics.FillRectangle(Brush3, nRect);
                    e.Graphics.DrawString(tText, font1, Brush4, nRect, sf);
                }
                else
                {
                    e.Graphics.FillRectangle(Brush1, nRect);
                    e.Graphics.DrawString(tText, font, Brush2, nRect, sf);
                }
            }
            catch
            { }
        }
        #endregion

        #region 窗体关闭
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Before exiting, storage reading is paused and the monitor pause event is reset, so
            // code that honours these stops issuing serial requests.
            Event_StorageReadPause.Reset();
            IsStorageReadPaused = true;
            MonitorPause_Event.Reset();
            // The UI thread's message loop is ended, then Environment.Exit ends the whole process,
            // including other threads. Closing therefore cannot be cancelled here.
            Application.ExitThread();
            Environment.Exit(Environment.ExitCode);
        }
        #endregion
        #endregion
    }
}
