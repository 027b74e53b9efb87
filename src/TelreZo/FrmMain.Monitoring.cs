/*
 * Covers three jobs of the main form: finding a working serial port, the background monitoring
 * poll, and reading or writing the parameter page. TryConnected tries each listed port, starts
 * monitoring and waits for CommStatus to reach Normal. Two self-rearming one-shot timers share
 * state: MonitorTimerCallback runs MonitorSend, which sends one cycle of _monitorCmdList through
 * PortWrite and sets CommStatus. ProgressBarTimerCallback turns CommStatus into the bar's text,
 * colour and value and enables or disables the UI. Both timers block on MonitorPause_Event.
 * IsConnectTrying, HasMonitorStart and _errorCount steer both loops. The parameter buttons queue
 * frames for ParamsSendCmd on a pool thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO.Ports;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using ZenriRen;
using static ZenriRen.EnumObj;
using ldjdsga;

namespace TelreZo
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Drops from cmbPort any name that SerialPort.GetPortNames no longer reports, then selects
        /// the first remaining entry, or none if the list is empty. Called off the UI thread, it
        /// re-runs itself through cmbPort.Invoke. Any exception is swallowed.
        /// </summary>
        private void RemovePortNameList()
        {
            if (cmbPort.InvokeRequired)
            {
                RemovePortsCallBack d = RemovePortNameList;
                cmbPort.Invoke(d);
            }
            else
            {
                try
                {
                    string[] coms = SerialPort.GetPortNames();
                    List<string> ls = new List<string>();
                    foreach (string com in coms)
                    {
                        ls.Add(com);
                    }
                    List<string> rList = new List<string>();
                    // While a port is open the list is left as it is, so the open port's entry is
                    // never removed.
                    if (IsPortOpen)
                    {
                        return;
                    }
                    foreach (string com in cmbPort.Items)
                    {
                        if (!ls.Contains(com))
                        {
                            rList.Add(com);
                        }
                    }
                    // Names are removed in a second pass because removing from cmbPort.Items while
                    // enumerating it would break that enumeration.
                    foreach (string com in rList)
                    {
                        if (cmbPort.Items.Contains(com))
                            cmbPort.Items.Remove(com);
                    }
                    // Selection is reset after every pass, even when nothing was removed: index 0
                    // if items remain, -1 for an empty list.
                    if (cmbPort.Items.Count > 0)
                    {
                        cmbPort.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbPort.SelectedIndex = -1;
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Adds newly reported port names to cmbPort and returns the resulting item count, or 0 if
        /// anything throws. Called off the UI thread, it runs itself through Invoke and unboxes the
        /// returned int. The finally block re-enables btnTryConnect on both outcomes.
        /// </summary>
        private int ShowPortNameList()
        {
            if (cmbPort.InvokeRequired)
            {
                ShowPortsCallBack d = ShowPortNameList;
                return (int)cmbPort.Invoke(d);
            }
            else
            {
                try
                {
                    string[] coms = SerialPort.GetPortNames();
                    foreach (string com in coms)
                    {
                        if (!cmbPort.Items.Contains(com))
                        {
                            UiMethod.ComboxItemAdd(cmbPort, com);
                        }
                    }
                    // A default is chosen only when nothing is selected, so an existing choice
                    // survives a refresh. Example: three ports reported and SelectedIndex -1 gives
                    // SelectedIndex 2.
                    if (coms.Length > 0 && cmbPort.SelectedIndex < 0)
                    {
                        cmbPort.SelectedIndex = coms.Length - 1;
                    }
                    return cmbPort.Items.Count;
                }
                catch { return 0; }
                finally
                {
                    UiMethod.SetControlEnabled(btnTryConnect, true);
                }
            }
        }
        private void LoadParamsSettingPage()
        {
            if (tabControl1.InvokeRequired)
            {
                SelectTabPageCallBack d = LoadParamsSettingPage;
                tabControl1.Invoke(d);
            }
        }
        /// <summary>
        /// Scans the listed ports for one that answers. Each port is opened, monitoring is started
        /// without messages, and the code waits up to 5000 ms for CommStatus Normal. The first port
        /// that reaches Normal ends the scan. A port that does not is closed again. The method
        /// blocks in Thread.Sleep, for up to about five seconds per port per pass.
        /// </summary>
        public void TryConnected()
        {
            // Spins in 1 ms steps until IsAnalysisTimerRuning is set. There is no timeout, so the
            // scan never starts while it stays false.
            while (!IsAnalysisTimerRuning)
            {
                Thread.Sleep(1);
            }
            // Keeps the caller's IsShowMonitor so the finally block can put it back on every exit
            // path.
            bool isShowMonitor = false; isShowMonitor = IsShowMonitor; IsShowMonitor = true;
            bool isSucc = false;
            try
            {

                // While this flag is set, MonitorSend skips its cycle-start bookkeeping and reacts
                // to the first failed request by setting CommStatus to TimeOut and clearing
                // HasMonitorStart. ProgressBarTimerCallback also leaves the bar alone for error
                // states.
                IsConnectTrying = true;
                int flag = 0;
                int n = 0;
                int cnt = UiMethod.GetComboxItemCount(cmbPort);
                if (cnt < 1)
                {
                    frmDialog = UiMethod.MessageBox(this, LanguagePack.GetLanguageText(7, "没有串口..."));
                    return;
                }
                // An already open port is closed first so each candidate is opened fresh by
                // OpenOrClosePort(true, false).
                if (IsPortOpen)
                {
                    OpenOrClosePort(false, false);
                }
                string selectPortMsg = (LanguagePack.GetLanguageText(26, "正在搜索可用串口..."));
                // selectPortMsg is used as a format string, and the attempt counter n fills its
                // placeholder.
                WaitingShow(ImgType.Loading, string.Format(selectPortMsg, 1));
                UiMethod.SetControlText(prBar, string.Format(selectPortMsg, n));
                // flag is raised before the check flag <= 2, so the body runs three times: flag 1,
                // 2, 3. With two ports that is up to six attempts, n counting from 1 to 6.
                do
                {
                    flag++;
                    // Ports are tried from the last list entry down to index 0.
                    for (int i = cnt - 1; i > -1; i--)
                    {
                        Thread.Sleep(100);
                        n++;
                        WaitingShow(ImgType.None, string.Format(selectPortMsg, n));
                        UiMethod.SetComboxSelected(cmbPort, i);
                        if (OpenOrClosePort(true, false))
                        {
                            MonitorStart(false);
                            // Besides the 5 s deadline, the wait ends early on TimeOut, which
                            // MonitorSend sets on its first failed request while IsConnectTrying
                            // is true.
                            DateTime lastDt = DateTime.Now.AddMilliseconds(5000);
                            while (CommStatus != Communication.Normal && DateTime.Now < lastDt)
                            {
                                Thread.Sleep(1);
                                if (CommStatus == Communication.TimeOut)
                                {
                                    break;
                                }
                            }
                            if (CommStatus == Communication.Normal)
                            {
                                IsShowMonitor = false;
                                SetProgressBarValue(0);
                                LanguagePack.GetLanguageText(651.16, "串口已打开 ", prBar);
                                isSucc = true;
                                break;
                            }
                            else
                                OpenOrClosePort(false, false);
                        }
                    }
                    // The break above leaves only the for loop, so success is checked here to
                    // leave the do loop too.
                    if (isSucc)
                    {
                        string waitMsg = LanguagePack.GetLanguageText(3.1, "发现可用串口，正在启动监控");
                        WaitingShowThenClose(ImgType.Ok, waitMsg, 500);
                        return;
                    }
                } while (flag <= 2);
                // Reached only after all three passes fail: the manual port controls are
                // re-enabled and a warning shown.
                BtnShowDefault();
                string reStartMsg = (LanguagePack.GetLanguageText(27, "尝试连接，请接入有效串口。", prBar));
                WaitingShowThenClose(ImgType.Warning, reStartMsg, 500);
            }
            catch { }
            finally
            {
                // Runs on every exit, including the early return for an empty list and any caught
                // exception, so IsConnectTrying never stays set.
                IsConnectTrying = false;
                if (!isSucc)
                {
                    frmDialog = UiMethod.MessageBox(this, LanguagePack.GetLanguageText(7, "没有串口..."));
                }
                IsShowMonitor = isShowMonitor;
            }
        }
        /// <summary>
        /// Hands the open/close button and the port and baud choices back to the user after an
        /// automatic scan fails.
        /// </summary>
        private void BtnShowDefault()
        {
            UiMethod.SetControlEnabled(btnOpenOrClose, true);
            UiMethod.SetControlEnabled(cmbPort, true);
            UiMethod.SetControlEnabled(cmbBaudRate, true);
        }
        /// <summary>
        /// Sets a combo box's text. For boxes whose name starts with "parameterText", the font is
        /// made bold when the new value differs from the current text and regular when it matches,
        /// so values changed by a read stand out. Off the UI thread it re-invokes itself through
        /// the form.
        /// </summary>
        private void SetParamComboBox(ComboBox comboBox, string value)
        {
            if (comboBox.InvokeRequired)
            {
                SetParamComboBoxCallback d = SetParamComboBox;
                this.Invoke(d, comboBox, value);
            }
            else
            {
                // A null Text is compared as an empty string, so an empty value on an empty box
                // counts as unchanged.
                if ((comboBox.Text ?? "") != value)
                {
                    if (comboBox.Name.StartsWith("parameterText"))
                    {
                        comboBox.Font = new System.Drawing.Font(this.Font.FontFamily.Name, 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    }
                }
                else
                {
                    if (comboBox.Name.StartsWith("parameterText"))
                    {
                        comboBox.Font = new System.Drawing.Font(this.Font.FontFamily.Name, 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    }
                }
                comboBox.Text = value;
            }
        }
        /// <summary>
        /// Lets a background thread start the same parameter read as a click on btnParamsRead, run
        /// on the UI thread.
        /// </summary>
        private void SetButtonEvent()
        {
            if (btnParamsRead.InvokeRequired)
            {
                ButtonEventCallback d = SetButtonEvent;
                this.Invoke(d);
            }
            else
            {
                BtnParamsRead_Click(btnParamsRead, null);
            }
        }
        /// <summary>
        /// 设置监控进度条的值
        /// </summary>
        private void SetProgressBarValue(int? val = null)
        {
            if (prBar.InvokeRequired)
            {
                ToolStripProgressBarCallback d = SetProgressBarValue;
                prBar.Invoke(d, val);
            }
            else
            {
                // A given value is set directly. With no value the bar steps. Once at Maximum, it
                // stays full for one more call if _isFirstMaxValOfCycle is true, then wraps to 1
                // and sets the flag again. Example with Maximum 10 and step 1: 9 → 10, then 10
                // held, then 1.
                if (val != null)
                {
                    prBar.Value = (int)val;
                }
                else if (prBar.Value < prBar.Maximum)
                {
                    prBar.PerformStep();
                }
                else if (_isFirstMaxValOfCycle)
                {
                    prBar.Value = prBar.Maximum;
                    _isFirstMaxValOfCycle = false;
                }
                else
                {
                    prBar.Value = 1;
                    _isFirstMaxValOfCycle = true;
                }
            }
        }
        /// <summary>
        /// One-shot timer that first fires after 1000 ms. The callback re-arms it for 300 ms in its
        /// finally block, so callbacks never overlap and the period is 300 ms plus the callback's
        /// own run time.
        /// </summary>
        private void StartProgressBarTimer()
        {
            var t = new TimerCallback(ProgressBarTimerCallback);
            _progressBarTimer = new System.Threading.Timer(t);
            _progressBarTimer.Change(1000, System.Threading.Timeout.Infinite);
        }
        /// <summary>
        /// _uiEnable holds the last state applied, so the 300 ms status loop touches these controls
        /// only when the requested state changes.
        /// </summary>
        private void UiEnable(bool enable)
        {
            if (_uiEnable == enable)
            {
                return;
            }
            UiMethod.SetControlEnabled(tableLayoutPanelLeft, enable);
            UiMethod.SetControlEnabled(grpbxSerialPort, enable);
            UiMethod.SetControlEnabled(grpSwicthControl, enable);
            UiMethod.SetControlEnabled(tabpgParamsSetting, enable);
            UiMethod.SetControlEnabled(tab_RealTimeData, enable);
            UiMethod.SetControlEnabled(tabPage2, enable);
            UiMethod.SetControlEnabled(tabPage4, enable);
            UiMethod.SetControlEnabled(tbPageExportHistory, enable);
            UiMethod.SetControlEnabled(tbpgCmd, enable);
            UiMethod.SetControlEnabled(tbpgUpperSetting, enable);
            _uiEnable = enable;
        }
        /// <summary>
        /// After waiting on MonitorPause_Event, it maps CommStatus to the bar and UI state, but
        /// only while IsMonitoring. Statuses without a case, such as Init, leave everything as it
        /// is.
        /// </summary>
        private void ProgressBarTimerCallback(object obj)
        {
            try
            {
                MonitorPause_Event.WaitOne();
                if (!IsMonitoring)
                {
                    return;
                }
                switch (CommStatus)
                {
                    // For this status the bar text always changes. The rest depends on User1Login.
                    // With it, the bar is green, keeps stepping and the UI is enabled. Without it,
                    // the bar is red, fixed at 2, and the UI is disabled.
                    case Communication.fdsgyjh:
                        {
                            string msg_0 = LanguagePack.GetLanguageText(651.6, "山寨板");
                            if (!string.IsNullOrEmpty(_prMsg))
                            {
                                msg_0 = msg_0 + "(" + _prMsg + ")";
                            }
                            UiMethod.SetControlTag(prBar, "" + 666);
                            UiMethod.SetControlText(prBar, msg_0);
                            if (this.User1Login)
                            {
                                SetBarColor(Color.FromArgb(46, 197, 102));
                                SetProgressBarValue();
                                UiEnable(true);
                            }
                            else
                            {
                                SetBarColor(Color.Red);
                                SetProgressBarValue(2);
                                UiEnable(false);
                            }
                            break;
                        }
                    case Communication.Normal:
                        {
                            // Text and colours are refreshed only while _errorCount is below 1,
                            // but the bar steps on every tick either way. MonitorStart and
                            // MonitorSend set _errorCount back to 0.
                            if (_errorCount < 1)
                            {
                                string msg = LanguagePack.GetLanguageText(666, "正常");
                                if (!string.IsNullOrEmpty(_prMsg))
                                {
                                    msg = msg + "(" + _prMsg + ")";
                                }
                                UiMethod.SetControlTag(prBar, "" + 666);
                                UiMethod.SetControlText(prBar, msg);
                                SetBarColor(Color.FromArgb(46, 197, 102));
                                UiEnable(true);
                                UiMethod.SetControlBackColor(textBox1, Color.White);
                                UiMethod.SetControlText(textBox1, Bms_protocolCode);
                            }
                            SetProgressBarValue();
                            break;
                        }
                    // Nothing changes during a connect scan, so probing a wrong port does not flip
                    // the bar to red. A non-empty _prMsg replaces the mismatch text outright,
                    // where the other cases append it in parentheses.
                    case Communication.ProtocolErr:
                        {
                            if (!IsConnectTrying)
                            {
                                var msg = LanguagePack.GetLanguageText(651.5, "协议不匹配");
                                if (!string.IsNullOrEmpty(_prMsg))
                                {
                                    msg = _prMsg;
                                }
                                UiMethod.SetControlTag(prBar, "" + 79.1);
                                UiMethod.SetControlText(prBar, msg);
                                SetBarColor(Color.Red);
                                SetProgressBarValue(2);
                                UiMethod.SetControlBackColor(textBox1, Color.Red);
                                UiMethod.SetControlText(textBox1, Bms_protocolCode);
                                UiEnable(true);
                            }
                            break;
                        }
                    case Communication.TimeOut:
                    case Communication.Fail:
                    case Communication.Error:
                        {
                            // Besides the red bar, this clears UiRefreshNum and, when
                            // _bmsWriteTimeNum is positive, resets it and hides the auto
                            // time-write label.
                            if (!IsConnectTrying)
                            {
                                UiRefreshNum = 0;
                                if (_bmsWriteTimeNum > 0)
                                {
                                    _bmsWriteTimeNum = 0;
                                    UiMethod.SetControlText(lblTimeAutoWriteStatus, "");
                                    UiMethod.SetControlVisible(lblTimeAutoWriteStatus, false);
                                }
                                LanguagePack.GetLanguageText(79, "通讯超时", prBar);
                                SetBarColor(Color.Red);
                                SetProgressBarValue(2);
                                UiEnable(true);
                            }
                            break;
                        }
                }
            }
            catch { }
            finally
            {
                // Re-armed in finally, so the next tick is scheduled 300 ms later even after an
                // exception or the early return when not monitoring.
                _progressBarTimer.Change(300, System.Threading.Timeout.Infinite);
            }
        }
        /// <summary>
        /// Static, so it passes itself and the grid to the grid's own Invoke. Rows are cleared
        /// before columns. Application.DoEvents then processes pending messages before returning.
        /// </summary>
        private static void GridViewClear(DataGridView grdvw)
        {
            if (grdvw.InvokeRequired)
            {
                GridViewClearCallback d = GridViewClear;
                grdvw.Invoke(d, grdvw);
            }
            else
            {
                grdvw.Rows.Clear();
                grdvw.Columns.Clear();
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Columns are created only for the first row added to an empty grid. Their count comes
        /// from row.temps, or is 6 when temps is null. That layout then holds until GridViewClear.
        /// </summary>
        private void SetStorageInfoGridView(DataGridView grdvw, StorageRow row)
        {
            if (grdvw.InvokeRequired)
            {
                SetStorageInfoGridViewCallback d = SetStorageInfoGridView;
                grdvw.Invoke(d, grdvw, row);
            }
            else
            {
                if (grdvw.Columns == null || grdvw.Columns.Count < 1)
                    DataGridViewAddColumn(grdvw, row.temps == null ? 6 : row.temps.Count);
                StorageInfoGirdViewAddRow(row);
            }
        }
        /// <summary>
        /// "ff", in any case, selects every pack: address 255, display pack 1, the pack count box
        /// cleared and polling allowed. Any other text goes through byte.Parse, which reads decimal
        /// and throws on text that is not a number from 0 to 255. That value is used for both
        /// display and address, with the pack count set to 1 and polling unchecked and disabled.
        /// </summary>
        private void CmbCurrentPackNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbCurrentPackNo.SelectedIndex < 0) { return; }
            if (cmbCurrentPackNo.Text.ToLower() == "ff")
            {
                IsFF = true;
                _displayPackNo = 1;
                _monitoringPack = 255;
                txt_PackCount.Text = "";
            }
            else
            {
                IsFF = false;
                txt_PackCount.Text = "1";
                _packCount = 1;
                _displayPackNo = byte.Parse(cmbCurrentPackNo.Text);
                _monitoringPack = byte.Parse(cmbCurrentPackNo.Text);
            }
            // tableLayoutPanel6 is enabled only when the selected text is exactly "1".
            tableLayoutPanel6.Enabled = (cmbCurrentPackNo.Text == "1");
            ShowCurrentPackBtnColor(_displayPackNo);
            if (IsFF == false)
            {
                chkPolling.Checked = false;
            }
            chkPolling.Enabled = IsFF;
        }
        /// <summary>
        /// With the port open, it resets the per-session counters and sets CommStatus to Init. It
        /// sets _isMonitorstartAnew so MonitorSend restarts at the first command, releases
        /// MonitorPause_Event if paused, and sets HasMonitorStart. With the port closed, it only
        /// shows a message, if asked. The button's caption decides which message appears.
        /// </summary>
        private void MonitorStart(bool isShowMsg = true)
        {
            if(this.InvokeRequired)
            {
                StartOrStopListenCallBack d = MonitorStart;
                this.Invoke(d, isShowMsg);
            }
            else if (bms_SerialPort.IsOpen)
            {
                _resetTime = 0;
                // With _resetTime 0, starting kdsaj at -2 means MonitorSend's reset branch first
                // runs on the third counted cycle start.
                kdsaj = -2;
                _errorCount = 0;
                _uhaoleng = false;
                _monitorCount = 0;
                SetProgressBarValue(0);
                CommStatus = Communication.Init;
                _isMonitorstartAnew = true;
                if (IsMonitorPause)
                {
                    MonitorPause_Event.Set();
                    IsMonitorPause = false;
                }
                HasMonitorStart = true;
            }
            else
            {
                if (isShowMsg)
                {
                    if (btnOpenOrClose.Text == LanguagePack.GetLanguageText(2, "关闭串口"))
                    {
                        frmDialog = UiMethod.MessageBox(this, LanguagePack.GetLanguageText(7, "没有串口..."));
                    }
                    else
                    {
                        string waitMsg = LanguagePack.GetLanguageText(30, "请先打开串口");
                        WaitingShowThenClose(ImgType.Warning, waitMsg, 500);
                    }
                }
            }
        }
        /// <summary>
        /// Pauses monitoring, then clears HasMonitorStart so MonitorSend returns at its next check,
        /// and zeroes the bar.
        /// </summary>
        private void MonitorStop(bool isAuto = false)
        {
            if (this.InvokeRequired)
            {
                StartOrStopListenCallBack d = MonitorStop;
                this.Invoke(d, isAuto);
            }
            else
            {
                MonitorPause();
                HasMonitorStart = false;
                SetProgressBarValue(0);
            }
        }
        /// <summary>
        /// Toggles monitoring: HasMonitorStart decides whether this stops or starts it.
        /// </summary>
        private void StartOrStopListen(bool isShowMsg)
        {
            if (HasMonitorStart)
            {
                MonitorStop();
            }
            else
            {
                MonitorStart(isShowMsg);
            }
        }
        /// <summary>
        /// One-shot timer that first fires after 500 ms and is re-armed 1 ms after each callback.
        /// Cycles therefore run back to back, and their spacing comes from the sleep at the end of
        /// MonitorSend.
        /// </summary>
        private void MonitorTimerStart()
        {
            var t = new TimerCallback(MonitorTimerCallback);
            _atuoSendTimer = new System.Threading.Timer(t);
            _atuoSendTimer.Change(500, System.Threading.Timeout.Infinite);
        }
        private void MonitorTimerCallback(object obj)
        {
            try
            {
                // When not monitoring, nothing is sent and the callback checks again about 1 ms
                // later.
                if (IsMonitoring)
                {
                    MonitorPause_Event.WaitOne();
                    MonitorSend();
                }
            }
            catch
            {
            }
            finally
            {
                _atuoSendTimer.Change(1, System.Threading.Timeout.Infinite);
            }
        }
        /// <summary>
        /// One monitoring cycle. It walks _monitorCmdList from cmdIndex, sending each command
        /// through PortWrite and moving on with continue after each success. The cycle ends on the
        /// last success (CommStatus Normal), on a failure, or when monitoring is stopped or paused.
        /// It then sleeps so a successful cycle lasts about _intervalFromChecked ms.
        /// </summary>
        private void MonitorSend()
        {
            int errCount = 0;                                                               //请求失败次数
            int cmdIndex = 1;
            // Once a software version is known, cycles skip version and barcode and start at the
            // analog data (index 3); a failed cycle clears Bms_SoftVer, which sends them again.
            if (!string.IsNullOrEmpty(Bms_SoftVer))
            {
                cmdIndex = 3;
            }
            // One FrameInfo serves the whole cycle; only Cmd and InfoBytes change. InfoBytes set
            // at index 1 carries over to indexes 2 to 4. A cycle that starts at 3 sends 3 and 4
            // without InfoBytes being set.
            FrameInfo cmd = new FrameInfo() { Adr = _monitoringPack, OperationType = OperationType.Monitor, PurposeType = PurposeType.Read, CmdTime = DateTime.Now };
            MonitorPause_Event.WaitOne();
            DateTime dt = DateTime.Now;
            while (true)
            {
                MonitorPause_Event.WaitOne();
                if (!HasMonitorStart)
                    return;
                // MonitorStart's restart request wins over the Bms_SoftVer skip above and is
                // consumed here, so it applies to one cycle.
                if (_isMonitorstartAnew)
                {
                    cmdIndex = 1;
                    _isMonitorstartAnew = false;
                }
                if (cmdIndex == 1)
                {
                    // dt marks the cycle start for the closing interval sleep. A timeout retry at
                    // index 1 comes back through this block and restarts dt and the new PackInfo.
                    dt = DateTime.Now;
                    if (!IsConnectTrying)
                    {
                        // Example: kdsaj -2 and _resetTime 0 after MonitorStart. Cycle starts 1
                        // and 2 only raise kdsaj, to -1 and then 0. On the third, 0 >= 0 resets
                        // kdsaj, reloads _uhaoleng and draws a new _resetTime from 6 to 19, since
                        // the upper bound of Random.Next is exclusive.
                        if (kdsaj >= _resetTime)
                        {
                            kdsaj = 0;
                            _uhaoleng = CommonMethod.IsNeedSK;
                            Random random = new Random();
                            _resetTime = random.Next(6, 20);
                        }
                        kdsaj++;
                        if (_uhaoleng && CommStatus == Communication.Normal)
                        {
                            byte[] value = ewoipeo.sajfks(UiMethod.SlpJDOSAJIFDSA, UiMethod.ALDSZJIDk);
                            cmd.InfoBytes = value;
                        }
                        else
                        {
                            cmd.InfoBytes = null;
                        }
                    }
                    // Each full cycle starts a fresh PackInfo in _monitorInfo, tagged with the
                    // current language name.
                    PackInfo pinfo = new PackInfo();
                    pinfo.LanguageName = LanguagePack.LanguageName;
                    _monitorInfo = pinfo;
                }
                // Commands past index 4 carry the monitored pack address as their only info byte.
                if (cmdIndex > 4)
                {
                    cmd.InfoBytes = new byte[] { _monitoringPack };
                }

                cmd.Cmd = _monitorCmdList[cmdIndex];
                // _monitorCount stops at 2000 and is reset by MonitorStart. The error branch
                // compares it with 5, so failures among the first requests after a start do not
                // change CommStatus.
                if (!IsConnectTrying && _monitorCount < 2000)
                {
                    _monitorCount++;
                }
                ResponseInfo result = PortWrite(cmd);
                // A stop or pause during the write abandons the cycle, leaving CommStatus alone
                // and skipping the closing sleep.
                if (!HasMonitorStart || IsMonitorPause)
                {
                    return;
                }
                switch (result.Result)
                {
                    case RequestResult.Success:
                        {
                            if (!IsMonitoring)
                            {
                                break;
                            }
                            // Before the end of the list, the next command follows after a 50 ms
                            // gap. Only past the end, or once IsMonitoring turns false, is
                            // CommStatus set to Normal.
                            if (cmdIndex < _monitorCmdList.Count)
                            {
                                Thread.Sleep(50);
                                cmdIndex++;
                                if (IsMonitoring)
                                {
                                    continue;
                                }
                            }
                            errCount = 0;
                            CommStatus = Communication.Normal;
                            break;
                        }
                    // This result sets CommStatus to fdsgyjh at once. The cycle goes on only with
                    // User1Login and while monitoring. It advances with 20 ms gaps until cmdIndex
                    // reaches 4 and then ends.
                    case RequestResult.sdsafdsaf:
                        CommStatus = Communication.fdsgyjh;
                        if (!this.User1Login)
                            break;
                        else if (!IsMonitoring)
                            break;
                        else if (cmdIndex < 4)
                        {
                            Thread.Sleep(20);
                            cmdIndex++;
                            if (IsMonitoring)
                            {
                                continue;
                            }
                        }
                        errCount = 0;
                        break;
                    // Any other result. During a connect scan it stops monitoring with TimeOut so
                    // TryConnected's wait ends. Otherwise a failure within the first five counted
                    // requests, or while _isStoreReading, ends the cycle without changing
                    // CommStatus. Protocol, non-zero return and error results map to their own
                    // statuses.
                    default:
                        {
                            if (!IsMonitoring)
                            {
                                break;
                            }
                            if (IsConnectTrying)
                            {
                                _errorCount = 0;
                                CommStatus = Communication.TimeOut;
                                HasMonitorStart = false;
                                return;
                            }
                            Bms_SoftVer = "";
                            if (_monitorCount <= 5 || _isStoreReading)
                                break;
                            _errorCount = 0;
                            RequestResult result0 = result.Result;
                            switch (result0)
                            {
                                case RequestResult.PrototcolError:
                                    CommStatus = Communication.ProtocolErr;
                                    break;
                                case RequestResult.RTN_not_0:
                                    CommStatus = Communication.Fail;
                                    break;
                                case RequestResult.Error:
                                    CommStatus = Communication.Error;
                                    break;
                                default:
                                    // A plain failure gets one retry of the same command after 10
                                    // ms. A second failure in the same cycle sets TimeOut with
                                    // errCount at 2.
                                    errCount++;
                                    if (errCount < 2 && IsMonitoring)
                                    {
                                        Thread.Sleep(10);
                                        continue;
                                    }
                                    CommStatus = Communication.TimeOut;
                                    break;
                            }
                            break;
                        }
                }
                // Every break out of the switch ends the cycle; only continue keeps the loop
                // going.
                break;
            }
            // Pacing runs only in normal monitoring. Example: _intervalFromChecked 1000 and a 300
            // ms cycle give a 691 ms sleep. A 990 ms cycle gives 1, raised to the 20 ms floor.
            // After a timeout errCount is non-zero, so the next cycle starts after 1 ms.
            if (!IsConnectTrying && HasMonitorStart && !IsMonitorPause)
            {
                if (errCount == 0)
                {
                    double timeSpM = (DateTime.Now - dt).TotalMilliseconds;
                    int leastMill = (int)(_intervalFromChecked - timeSpM - 9);
                    leastMill = leastMill < 20 ? 20 : leastMill;
                    Thread.Sleep(leastMill);
                }
                else
                {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// asccii码字符串转换成16进制
        /// </summary>
        public byte[] Ascii2Hex(byte[] responseData)        //长度为5（4+1）  2345  32 33 34 35
        {
            // The first and last bytes are copied as they are. Each pair of ASCII hex digits
            // between them becomes one byte: {0x01, '1', 'A', 0x02} gives {0x01, 0x1A, 0x02}. An
            // even number of digit characters is expected between the ends.
            List<byte> bytelst = new List<byte>() { responseData[0] };
            for (int i = 1; i < responseData.Length - 1; i += 2)
            {
                bytelst.Add(GetValByASCII(responseData, i));
            }
            bytelst.Add(responseData[responseData.Length - 1]);
            return bytelst.ToArray();
        }
        /// <summary>
        /// Codes below 64 are digits, less 48. Codes above 64 are taken as uppercase A to F, less
        /// 55. Example: "3F" gives (3 &lt;&lt; 4) + 15 = 63. A code of exactly 64 matches neither
        /// branch and adds 0.
        /// </summary>
        private byte GetValByASCII(byte[] data, int start)
        {
            byte val = 0;
            if (data[start] < 64)
            {
                val = (byte)((data[start] - 48) << 4);
            }
            if (data[start] > 64)
            {
                val = (byte)((data[start] - 55) << 4);
            }
            if (data[start + 1] < 64)
            {
                val += (byte)(data[start + 1] - 48);
            }
            if (data[start + 1] > 64)
            {
                val += (byte)(data[start + 1] - 55);
            }
            return val;
        }
        private void BtnParamsRead_Click(object sender, EventArgs e)
        {
            // Ignored while a manual request is running.
            if (_isManualRequesting)
                return;
            Queue<FrameInfo> readCmdList = new Queue<FrameInfo>();
            // The queue order is the send order. Only the first frame gets an address,
            // CmdAddr_selected. FirstOne and LastOne mark the two ends.
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xD1, CmdIndex = CmdIndex.FirstOne, Adr = CmdAddr_selected });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xD5, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xD3, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xD7, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xD9, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xDB, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xE3, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xE5, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xB6, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xA0, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xAF, CmdIndex = CmdIndex.Other });
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xDD, CmdIndex = CmdIndex.Other });
            // The two extra temperature groups are read only when _hasMosTemp is set, which
            // changes the total count.
            if (_hasMosTemp)
            {
                readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xE1, CmdIndex = CmdIndex.Other });
                readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xE7, CmdIndex = CmdIndex.Other });
            }
            readCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Read, OperationType = OperationType.Manual, Cmd = 0xDF, CmdIndex = CmdIndex.LastOne });
            // Progress totals are reset before the queue goes to ParamsSendCmd on a thread-pool
            // thread, so the click handler returns at once.
            _paramsTotalCount = readCmdList.Count;
            _paramsFinishedCount = 0;

            ThreadPool.QueueUserWorkItem(l => { ParamsSendCmd(readCmdList); });
            Thread.Sleep(1);
        }
        private void BtnParamsWrite_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting)
                return;
            // As for the export, nothing is sent while any field is out of range.
            if (!IsRangePass())
            {
                string warningText = "(*)" + LanguagePack.GetLanguageText(504.1, "输入有误");
                WaitingShowThenClose(ImgType.Warning, warningText, 1000);
                return;
            }
            // Each write code is its read code less one and carries what AnalysisManual decodes
            // from that read's reply: the group's enable flag, then the boxes in the same order,
            // widths and byte order, with the read's scale undone. 0xA0's boxes are read only.
            int width = Bms_protocolCode == Potocols.P_SQ_2_0 ? 4 : 2;
            Queue<FrameInfo> writeCmdList = new Queue<FrameInfo>();
            // Example: box 1 at "3.65" with v * 1000 and width 2 gives 3650, sent as 0x0E 0x42.
            // With checkBox1 ticked, 0x01 comes first. A box 4 value of 200 through v / 100
            // becomes the single byte 2.
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xD0, CmdIndex = CmdIndex.FirstOne, Adr = CmdAddr_selected, InfoBytes = ParamsInfo(checkBox1, ParamBytes(v => v * 1000, 2, parameterText_1, parameterText_2, parameterText_3), ParamBytes(v => v / 100, 1, parameterText_4)) });
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xD4, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox2, ParamBytes(v => v * 1000, width, parameterText_5, parameterText_6, parameterText_7), ParamBytes(v => v / 100, 1, parameterText_8)) });
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xD2, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox3, ParamBytes(v => v * 1000, 2, parameterText_9, parameterText_10, parameterText_11), ParamBytes(v => v / 100, 1, parameterText_12)) });
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xD6, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox4, ParamBytes(v => v * 1000, width, parameterText_13, parameterText_14, parameterText_15), ParamBytes(v => v / 100, 1, parameterText_16)) });
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xD8, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox8, ParamBytes(v => v, 2, parameterText_17, parameterText_18), ParamBytes(v => v / 100, 1, parameterText_19)) });
            // The read shows these currents by their magnitude; they are sent as shown.
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xDA, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox7, ParamBytes(v => v, 2, parameterText_20, parameterText_21), ParamBytes(v => v / 100, 1, parameterText_22)) });
            // A null checkbox means no enable byte for the group. Through v / 25, a box value of
            // 100 becomes 4.
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xE2, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(null, ParamBytes(v => v, 2, parameterText_23), ParamBytes(v => v / 25, 1, parameterText_24)) });
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xE4, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(null, ParamBytes(v => v / 25, 1, parameterText_25)) });
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xB5, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(null, ParamBytes(v => v * 1000, 2, parameterText_26), ParamBytes(v => v, 2, parameterText_27)) });
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xAE, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(null, ParamBytes(v => v * 1000, width, parameterText_30), ParamBytes(v => v, 2, parameterText_31), ParamBytes(v => v, 1, parameterText_53)) });
            // Temperatures go as (v + 273) * 10, so 45 becomes 3180, sent as 0x0C 0x6C.
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xDC, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox5, ParamBytes(v => (v + 273) * 10, 2, parameterText_32, parameterText_33, parameterText_34, parameterText_35, parameterText_36, parameterText_37)) });
            if (_hasMosTemp)
            {
                writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xE0, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox9, ParamBytes(v => (v + 273) * 10, 2, parameterText_44, parameterText_45, parameterText_46)) });
                writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xE6, CmdIndex = CmdIndex.Other, InfoBytes = ParamsInfo(checkBox10, ParamBytes(v => (v + 273) * 10, 2, parameterText_47, parameterText_48, parameterText_49, parameterText_50, parameterText_51, parameterText_52)) });
            }
            writeCmdList.Enqueue(new FrameInfo() { PurposeType = PurposeType.Write, OperationType = OperationType.Manual, Cmd = 0xDE, CmdIndex = CmdIndex.LastOne, InfoBytes = ParamsInfo(checkBox6, ParamBytes(v => (v + 273) * 10, 2, parameterText_38, parameterText_39, parameterText_40, parameterText_41, parameterText_42, parameterText_43)) });
            _paramsTotalCount = writeCmdList.Count;
            _paramsFinishedCount = 0;

            ThreadPool.QueueUserWorkItem(l => { ParamsSendCmd(writeCmdList); });
            Thread.Sleep(1);
        }
        /// <summary>
        /// 参数组的写入内容：使能标志（无使能框的组不带），再接各框的字节
        /// </summary>
        private static byte[] ParamsInfo(CheckBox enable, params IEnumerable<byte>[] values)
        {
            // ToArray runs the lazy ParamBytes iterators, so every box is parsed here, while the
            // click handler builds the queue, not later on the pool thread.
            IEnumerable<byte> flag = enable == null ? new byte[0] : new[] { (byte)(enable.Checked ? 1 : 0) };
            return flag.Concat(values.SelectMany(v => v)).ToArray();
        }
        /// <summary>
        /// 参数框的值按rawOf还原为原始值（四舍五入取整，负值为补码），每个按大端占width个字节
        /// </summary>
        private static IEnumerable<byte> ParamBytes(Func<double, double> rawOf, int width, params ComboBox[] boxes)
        {
            foreach (ComboBox box in boxes)
            {
                // double.Parse uses the current culture and throws on text that is not a number.
                // Math.Round rounds halves to even by default, so 2.5 becomes 2.
                int raw = (int)Math.Round(rawOf(double.Parse(box.Text)));
                // Bytes go out high byte first. Bits above width are dropped: 70000 (0x11170) at
                // width 2 sends 0x11 0x70, and -5 sends 0xFF 0xFB.
                for (int i = width - 1; i >= 0; i--)
                {
                    yield return (byte)(raw >> (8 * i));
                }
            }
        }
        /// <summary>
        /// 判断参数文本框的值是否在值域范围表达式_paramsRange内
        /// </summary>
        private bool IsRangePass()
        {
            bool pass = true;
            // Boxes 1 to 54 are checked, except 44 to 52 without _hasMosTemp. Only boxes that
            // exist and are visible count.
            for (int i = 1; i <= 54; i++)
            {
                if (!_hasMosTemp && (i >= 44 && i <= 52))//有无曲线温度
                {
                    continue;
                }
                string boxName = "parameterText_" + i;
                string lblBoxName = "lblParamRed" + i;
                var box = tabpgParamsSetting.Controls.Find(boxName, true);
                if (box.Length > 0 && box[0].Visible)
                {
                    Control lblBox = tabpgParamsSetting.Controls.Find(lblBoxName, true)[0];
                    var val = box[0].Text;
                    double d;
                    // Empty or non-numeric text fails. Limits come from _paramsRange, keyed by box
                    // name, and both ends are inclusive.
                    if (!string.IsNullOrEmpty(val) && double.TryParse(val, out d) != false && d >= _paramsRange[boxName].Min && d <= _paramsRange[boxName].Max)
                    {
                        UiMethod.SetControlVisible(lblBox, false);
                    }
                    else
                    {
                        UiMethod.SetControlVisible(lblBox, true);
                        lblBox.Visible = true;
                        // Every box is still checked after the first failure, so each bad field
                        // gets its red marker in one pass, and markers of fixed fields are hidden.
                        if(pass)
                        {
                            pass = false;
                        }
                    }
                }
            }
            return pass;
        }
    }
}
