/*
 * Handles the main form's manual read and write buttons. Each handler checks its input text and
 * packs it into a byte payload, high byte first. It wraps the payload in a FrameInfo with a
 * command code and a read or write purpose, then starts a new thread that passes the frame and the
 * clicked button to ManualSendCmd. These handlers check the shared _isManualRequesting flag first
 * and send nothing while it is true. A few other handlers queue a one-byte ControlerSendCmd call
 * on the thread pool, and the combo box handler stores the chosen index in CmdAddr_selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Resources;
using ZenriRen;

using System.Collections.Concurrent;
using NPOI.HSSF.Util;
using System.Runtime;
using System.Data.SQLite;



namespace TelreZo
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Writes the number in textBox2 with command 0xF2, scaled by 10000 into an unsigned 16-bit
        /// value. The accepted range is 0 to 6.5535: for example, 6.5536 scales to 65536, fails the
        /// ushort.MaxValue test and gets the format message. A parsed NaN fails the &gt;= 0 test,
        /// and infinity fails the upper bound.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            double dblVal;
            if (double.TryParse(textBox2.Text, out dblVal) && dblVal >= 0 && dblVal * 10000 <= ushort.MaxValue)
            {
                // The cast truncates anything past the fourth decimal place, so 2.50005 scales to
                // about 25000.5 and is sent as 25000.
                var rawVal = (ushort)(dblVal * 10000);
                // Worked example: 2.5 scales to 25000 = 0x61A8, giving the payload {0x61, 0xA8}.
                var bytes = new byte[] { (byte)(rawVal >> 8), (byte)(rawVal) };

                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Write,
                    InfoBytes = bytes,
                    Adr = 0,
                    Cmd = 0xF2,
                };
                // The send runs on its own thread so the UI stays responsive while ManualSendCmd
                // waits for the unit.
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }
            else
            {
                // The localized text is looked up by key 506, with the given string as fallback.
                // Activate then makes the form active again after the message.
                UiMethod.MessageBox(this, LanguagePack.GetLanguageText(506, "数据格式不对"));
                Activate();
            }
        }
        /// <summary>
        /// Works like button1_Click (same scaling, 0 to 6.5535 range and two-byte layout), but
        /// reads textBox3 and sends command 0xF4.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            double dblVal;
            if (double.TryParse(textBox3.Text, out dblVal) && dblVal >= 0 && dblVal * 10000 <= ushort.MaxValue)
            {
                var rawVal = (ushort)(dblVal * 10000);
                var bytes = new byte[] { (byte)(rawVal >> 8), (byte)(rawVal) };

                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Write,
                    InfoBytes = bytes,
                    Adr = 0,
                    Cmd = 0xF4,
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }
            else
            {
                UiMethod.MessageBox(this, LanguagePack.GetLanguageText(506, "数据格式不对"));
                Activate();
            }
        }
        /// <summary>
        /// Sends a read for command 0xF3 with a null payload. Unlike the write handlers, the
        /// initializer does not set Adr.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (!_isManualRequesting)
            {
                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Read,
                    InfoBytes = null,
                    Cmd = 0xF3,
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }
        }
        /// <summary>
        /// Same read request as button3_Click, but for command 0xF5.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            if (!_isManualRequesting)
            {
                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Read,
                    InfoBytes = null,
                    Cmd = 0xF5,
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }
        }
        private void lblMaxVolCellNo_Click(object sender, EventArgs e)
        {

        }
        private void tbpnlSysInfo_Paint(object sender, PaintEventArgs e)
        {
        }
        private void label49_Click(object sender, EventArgs e)
        {

        }
        private void label50_Click(object sender, EventArgs e)
        {

        }
        private void label10_Click(object sender, EventArgs e)
        {

        }
        private void label11_Click(object sender, EventArgs e)
        {

        }
        private void label53_Click(object sender, EventArgs e)
        {

        }
        private void label51_Click(object sender, EventArgs e)
        {

        }
        private void label52_Click(object sender, EventArgs e)
        {

        }
        private void GrpChargedischargeratio_Enter(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Queues ControlerSendCmd on the thread pool with 0x99, 0 and the single byte 0x31;
        /// button6_Click sends the same call with 0x30. Neither handler checks _isManualRequesting.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            ThreadPool.QueueUserWorkItem(arg =>
            {
                ControlerSendCmd(0x99, 0, new byte[] { 0x31 });
            });
        }
        private void button6_Click(object sender, EventArgs e)
        {
            ThreadPool.QueueUserWorkItem(arg =>
            {
                ControlerSendCmd(0x99, 0, new byte[] { 0x30 });
            });
        }

        /// <summary>
        /// textBox7 is cleared before the flag check, so it is emptied even when no request is
        /// sent. The read uses command 0xF6 with info byte 0x02; button11_Click uses the same
        /// command with info byte 0x03.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)
        {
            UiMethod.SetControlText(textBox7, "");
            if (!_isManualRequesting)
            {
                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Read,
                    InfoBytes = new byte[] { 0x02 },
                    Cmd = 0xF6
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }
        }
        private void tableLayoutPanel2_Paint(object sender, PaintEventArgs e)
        {

        }
        private void lblAdr_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// When nothing is selected, SelectedIndex is -1, and the default unchecked cast turns it
        /// into 255 in CmdAddr_selected.
        /// </summary>
        private void ComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            CmdAddr_selected = (byte)comboBox1.SelectedIndex;
        }

        /// <summary>
        /// Sets comboBox2 back to index 0 before the flag check, then reads command 0xF6 with info
        /// byte 0x03.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {
            UiMethod.SetComboxSelected(comboBox2, 0);
            if (!_isManualRequesting)
            {
                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Read,
                    InfoBytes = new byte[] { 0x03 },
                    Cmd = 0xF6
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Index 0 counts as no choice: a null selection or index 0 shows the warning (with 500 as
        /// its last argument) and sends nothing. Index 1 sends 0x33 and index 2 sends 0x32. Any
        /// higher index keeps the initial 0x00. The byte goes out through ControlerSendCmd with
        /// 0x99 on the thread pool.
        /// </summary>
        private void Button8_Click(object sender, EventArgs e)
        {
            if (comboBox2.SelectedItem == null || comboBox2.SelectedIndex < 1)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning,
                    LanguagePack.GetLanguageText(140, "请选择串数"), 500);
            }
            else
            {
                byte val = 0x00;
                if (comboBox2.SelectedIndex == 1)
                {
                    val = 0x33;
                }
                else if (comboBox2.SelectedIndex == 2)
                {
                    val = 0x32;
                }

                ThreadPool.QueueUserWorkItem(arg =>
                {
                    ControlerSendCmd(0x99, 0, new byte[] { val });
                });
            }
        }

        /// <summary>
        /// byte.TryParse accepts only whole numbers from 0 to 255, so that range needs no extra
        /// check. The frame carries that single byte with command 0x8A.
        /// </summary>
        private void Button13_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            byte bVal;
            if (byte.TryParse(textBox9.Text, out bVal))
            {
                var bytes = new byte[] { bVal };

                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Write,
                    InfoBytes = bytes,
                    Adr = 0,
                    Cmd = 0x8A,
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }
            else
            {
                // The localized range message gets its two placeholders filled with 0 and 255.
                var msg = string.Format(LanguagePack.GetLanguageText(651.11D, "输入有误：正确范围a~a正整数"), 0, 0xFF);
                WaitingShowThenClose(EnumObj.ImgType.Warning, msg, 500);
            }
        }
        /// <summary>
        /// Clears textBox9 and then reads command 0x89 with no payload.
        /// </summary>
        private void button12_Click(object sender, EventArgs e)
        {
            UiMethod.SetControlText(textBox9, "");

            if (!_isManualRequesting)
            {
                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Read,
                    InfoBytes = null,
                    Cmd = 0x89,
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
            }
        }

        /// <summary>
        /// Writes two 16-bit values, from txtDOD1 and txtDOD2, with command 0x8C. The fields are
        /// checked in order: the first one that fails to parse turns red, the warning shows, and
        /// nothing is sent. A field that parses is set back to white. txtDOD3 is cleared before any
        /// check.
        /// </summary>
        private void button15_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;

            UiMethod.SetControlText(txtDOD3, "");
            ushort iVal1 = 0;
            if (!ushort.TryParse(txtDOD1.Text, out iVal1))
            {
                UiMethod.SetControlBackColor(txtDOD1, Color.Red);
                var msg = string.Format(LanguagePack.GetLanguageText(651.11D, "输入有误：正确范围a~a正整数"), 0, ushort.MaxValue);
                WaitingShowThenClose(EnumObj.ImgType.Warning, msg, 500);
            }
            else
            {
                UiMethod.SetControlBackColor(txtDOD1, Color.White);

                ushort iVal2 = 0;
                if (!ushort.TryParse(txtDOD2.Text, out iVal2))
                {
                    UiMethod.SetControlBackColor(txtDOD2, Color.Red);

                    var msg = string.Format(LanguagePack.GetLanguageText(651.11D, "输入有误：正确范围a~a正整数"), 0, ushort.MaxValue);
                    WaitingShowThenClose(EnumObj.ImgType.Warning, msg, 500);
                }
                else
                {
                    UiMethod.SetControlBackColor(txtDOD2, Color.White);

                    // 高位在前
                    var bytes = new List<byte>()
                    {
                        (byte)(iVal1 >> 8),(byte)iVal1,
                        (byte)(iVal2 >> 8), (byte)iVal2,
                    };

                    var fmInfo = new FrameInfo
                    {
                        OperationType = EnumObj.OperationType.Manual,
                        PurposeType = EnumObj.PurposeType.Write,
                        InfoBytes = bytes.ToArray(),
                        Adr = 0,
                        Cmd = 0x8C,
                    };

                    Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                    thd.Start();
                    Thread.Sleep(1);
                }
            }
        }
        /// <summary>
        /// Resets the colour and text of both DOD input boxes and clears txtDOD3 before the flag
        /// check, so the form is reset even when no read for command 0x8B is sent.
        /// </summary>
        private void button14_Click(object sender, EventArgs e)
        {
            UiMethod.SetControlBackColor(txtDOD1, Color.White);
            UiMethod.SetControlText(txtDOD1, "");
            UiMethod.SetControlBackColor(txtDOD2, Color.White);
            UiMethod.SetControlText(txtDOD2, "");
            UiMethod.SetControlText(txtDOD3, "");

            if (!_isManualRequesting)
            {
                var fmInfo = new FrameInfo
                {
                    OperationType = EnumObj.OperationType.Manual,
                    PurposeType = EnumObj.PurposeType.Read,
                    InfoBytes = null,
                    Cmd = 0x8B,
                };
                Thread thd = new Thread(arg => ManualSendCmd((Button)sender, fmInfo, true));
                thd.Start();
                Thread.Sleep(1);
            }

        }

        /// <summary>
        /// Delegate types for callbacks that update controls. A method with a matching signature
        /// can be passed, with its arguments, to Control.Invoke to run on the UI thread.
        /// </summary>
        private delegate void ToolStripProgressBarCallback(int? val);
        private delegate void SetBarColorCb(Color color);
        private delegate bool OpenOrClosePortCallBack(bool toOpen, bool isShowMsg);
        private delegate int ShowPortsCallBack();
        private delegate void RemovePortsCallBack();
        private delegate void StartOrStopListenCallBack(bool isAuto);
        private delegate void ButtonEventCallback();
        private delegate void SetTextHandler(EnumObj.ImgType icon, string text);
        private delegate void WinShowCallback();
        private delegate void SetStorageInfoGridViewCallback(DataGridView grdvw, StorageRow row);
        private delegate void RealTimeDataToListViewCallBack(List<Dictionary<double, string>> rows);
        private delegate void SelectTabPageCallBack();
        /// <summary>
        /// If a caller omits type, it defaults to 1.
        /// </summary>
        private delegate void CmbxAddEventCallBack(ComboBox cmbx, int type = 1);
        private delegate void tableLayoutPanelHeigthAddCallBack(int rowHeight, float eachRowHeightPersent);
        private delegate void TableLayoutPanelAddChildCallBack(TableLayoutPanel parentControl, Control childControl, int colunm, int atRowIndex);
        private delegate void ClearMemoryCallBack();
        private delegate void LabelColorCallback(Control ctrl, Color color);
        private delegate void GridViewClearCallback(DataGridView grdvw);
        private delegate void tableLayoutPanelSettingCallBack(int rowHeight, float totalRowCount);
        private delegate void LoadTableNameListCallBack();
        private delegate void SetParamComboBoxCallback(ComboBox comboBox, string value);

    }
}
