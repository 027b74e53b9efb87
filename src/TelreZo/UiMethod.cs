/*
 * Static helpers for a WinForms UI that let worker threads read and change controls. Most helpers
 * check InvokeRequired. When called off the control's thread, they wrap themselves in a matching
 * private delegate and re-enter through Control.Invoke, so the real property access runs on the UI
 * thread while the caller waits. Several setters are extension methods on Control, and some
 * swallow every exception. Static Paint handlers draw solid borders inside a control's client
 * rectangle. Shared static state includes MmList (filled by LoadMmList), StartActionType (advanced
 * by ShowFrmStarting) and a hidden Form used only to obtain a Graphics for text measurement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using static ZenriRen.EnumObj;
using LorroRix;
using System.Collections.Generic;
using ZenriRen;
using System.IO;

namespace TelreZo
{
    /// <summary>
    /// The class is static, so its extension methods apply to any Control wherever the TelreZo
    /// namespace is in scope.
    /// </summary>
    public static class UiMethod
    {
        public const int SheetMaxRowCount = 100050;
        /// <summary>
        /// 数值按美国格式显示（小数点为'.'）
        /// </summary>
        public static readonly IFormatProvider FormatAsUS = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        /// <summary>
        /// Starts as LoadingStartFrm; ShowFrmStarting switches it to ActiveMainFrm once the passed
        /// form has been shown and closed. It is a plain static field, read and written without
        /// locking.
        /// </summary>
        public static  StartingActionType StartActionType = StartingActionType.LoadingStartFrm;
        /// <summary>
        /// Starts empty, so readers see no entries until LoadMmList has run.
        /// </summary>
        public static List<Mm> MmList = new List<Mm>();

        public static void LoadMmList()
        {
            // Replaces the list reference rather than adding to it, so each call discards the
            // previous contents. Code still holding the old reference keeps seeing the old list.
            MmList = new MmDal().GetMmList();
        }

        /**
         * 获取excel密码
         * */
        public static string GetExcelPwd(string mingPwd)
        {
            // A null argument throws here on Length. Inputs shorter than six characters return the
            // literal text NULL and are never passed to the encryption call.
            if (mingPwd.Length < 6)
            {
                return "NULL";
            }
            else
            {
                // Derives a five-character code from the result of Encryption.Instance.EncryptDES.
                // Every '+' and '/' is removed, then the characters at indexes 2 through 6 are
                // taken and upper-cased. For example, a stripped result beginning "ab3xk9q" yields
                // "3XK9Q". A stripped result shorter than seven characters makes Substring throw.
                return Encryption.Instance.EncryptDES(mingPwd, "KEY_HERE").Replace("+", "").Replace("/", "").Substring(2, 5).ToUpper();
            }
        }
        
        public static List<byte> SlpJDOSAJIFDSA = new List<byte>() { 33, 35, 36, 37, 38, 40, 41, 42, 43, 44, 45, 46, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 91, 93, 94, 95 };
        public static List<byte> ALDSZJIDk = new List<byte>() { 65, 66, 67, 68, 69, 70, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 90 };
        /**
         * 计算字符串显示宽度
         * */
        public static int GetWordWidth(string str, Font ft)
        {
            try
            {
                // Borrows the hidden static form fm only as a source of a Graphics object; nothing
                // in this class shows that form.
                System.Drawing.Graphics graphics = fm.CreateGraphics();
                SizeF sf2 = graphics.MeasureString(str, ft);
                // Scales the measured width by 1.5 and truncates toward zero: a measured 100.4
                // pixels becomes 150.6 and returns 150.
                int len2 = (int)(sf2.Width * 1.5);
                graphics.Dispose();
                return len2;
            }
            catch (Exception)
            {
                // Any exception while creating the Graphics or measuring falls back to a fixed
                // width of 150, so callers always get a usable number.
                return 150;
            }
        }

        /// <summary>
        /// Each private delegate here mirrors the signature of one public helper. That helper can
        /// then hand itself to Control.Invoke when it is called from a non-UI thread.
        /// </summary>
        private delegate void FrmActivateCallback(Form frm);
        private delegate void FrmTopCallback(Form frm,bool isTop);
        private delegate void SetUrlCallback(LinkLabel lkLbl,string path);
        private delegate void ShowFrmStartingCallback(Form frm);
        private delegate void SetControlEnabledCallback(Control ctrl,bool bl);
        private delegate void SetControlWidthCallback(Control ctrl, int width);
        private delegate void SetControlFocuseCallback(Control ctrl);
        private delegate void TabControlPageAddRemoveCallback(TabControl tabc,TabPage tbpg,bool isAdd);
        private delegate void SetControlVisibleCallBack(Control ctrl, bool isVisible);
        private delegate void LabelVisibleCallback(Label label, bool on);
        private delegate void SetControlForeColorCallback(Control ctrl,Color color);
        private delegate void SetControlBackColorCallback(Control ctrl, Color color);
        private delegate void SetControlTextCallBack(Control ctrl, string txt);
        private delegate void SetControlTagCallBack(Control ctrl, string tag);
        private delegate void SetPcitureBoxImgCallBack(PictureBox ctrl, Image img);
        private delegate Form MessageBoxCallBack(FrmMain parentFrm, string msg, string title = null);
        private delegate void SetComboxSelectedCallBack(ComboBox cmbx, int selectedIndex);
        private delegate void SetCheckBoxCheckedCallBack(CheckBox chkbx, bool ischecked);
        private delegate void SetRadioCheckedCallBack(RadioButton radioBtn, bool ischecked);
        private delegate string GetControlTagCallBack(Control ctrl);
        private delegate string GetControlTextCallBack(Control ctrl);
        private delegate bool GetControlBoolCallBack(Control ctrl, int type);
        private delegate int GetComboxItemCountCallBack(ComboBox ctrl);
        private delegate string GetComboxSelectedItemCallBack(ComboBox cmbx);
        private delegate void SetComboBoxItemCallback(ComboBox comboBox, string value);

//窗体置前
        public static void FrmActivate(Form frm)
        {
            // Invoke blocks the calling thread until the UI thread has run the re-entered call.
            // There InvokeRequired is false, so the direct branch below runs.
            if (frm.InvokeRequired)
            {
                FrmActivateCallback fcb = new FrmActivateCallback(FrmActivate);
                frm.Invoke(fcb, new object[] { frm });
            }
            else
            {
                frm.Activate();
            }
        }
//窗体设置是否在最顶端
        public static void FrmTop(Form frm, bool isTop)
        {
            if (frm.InvokeRequired)
            {
                FrmTopCallback fcb = new FrmTopCallback(FrmTop);
                frm.Invoke(fcb, new object[] { frm, isTop });
            }
            else
            {
                // TopMost keeps the form above non-topmost windows even when it is not the active
                // one.
                frm.TopMost = isTop;
            }
        }
//设置链接路径
        public static void SetUrl(LinkLabel lkLbl, string path)
        {
            if (lkLbl.InvokeRequired)
            {
                SetUrlCallback stb = new SetUrlCallback(SetUrl);
                lkLbl.Invoke(stb, new object[] { lkLbl, path });
            }
            else
            {
                // Adds a link starting at character 0 with length 0, carrying path as its
                // LinkData. Each call adds another entry to Links rather than replacing an earlier
                // one.
                lkLbl.Links.Add(0, 0, path);
                lkLbl.Text = "说明书";
            }
        }
//显示启动窗体
        public static void ShowFrmStarting(Form frm)
        {
            // Both the outer and inner try blocks swallow every exception, so a failure to marshal
            // or to show the form is silent and leaves StartActionType unchanged.
            try
            {
                if (frm.InvokeRequired)
                {
                    ShowFrmStartingCallback stb = new ShowFrmStartingCallback(ShowFrmStarting);
                    frm.Invoke(stb, new object[] { frm });
                }
                else
                {
                    try
                    {
                        // Shows and then immediately closes the passed form, pauses 10 ms on the
                        // UI thread, and only then records ActiveMainFrm. If Show or Close throws,
                        // the state switch is skipped.
                        frm.Show();
                        frm.Close();
                        System.Threading.Thread.Sleep(10);
                        StartActionType = StartingActionType.ActiveMainFrm;
                    }
                    catch
                    {
                    }
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Hidden form created once during static initialisation of the class. GetWordWidth uses it
        /// only to create Graphics objects for measuring strings.
        /// </summary>
        private static readonly Form fm = new Form();

//设置控件是否可用
        public static void SetControlEnabled(this Control ctrl, bool bl)
        {
            // Extension method, so callers can write control.SetControlEnabled(false). An
            // exception from setting Enabled is swallowed on the UI thread, while an exception
            // raised by Invoke itself still reaches the caller.
            if (ctrl.InvokeRequired)
            {
                SetControlEnabledCallback fcb = new SetControlEnabledCallback(SetControlEnabled);
                ctrl.Invoke(fcb, new object[] { ctrl, bl });
            }
            else
            {
                try
                {
                    ctrl.Enabled = bl;
                }
                catch
                {
                }
            }
        }

//设置控件宽度
        public static void SetControlWidth(Control ctrl, int width)
        {
            // Width set on the UI thread; any exception from the assignment is swallowed, so a
            // rejected width leaves the control unchanged without notice.
            if (ctrl.InvokeRequired)
            {
                SetControlWidthCallback fcb = new SetControlWidthCallback(SetControlWidth);
                ctrl.Invoke(fcb, new object[] { ctrl, width });
            }
            else
            {
                try
                {
                    ctrl.Width = width;
                }
                catch
                {
                }
            }
        }

//控件获得焦点
        public static void SetControlFocuse(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlFocuseCallback fcb = new SetControlFocuseCallback(SetControlFocuse);
                ctrl.Invoke(fcb, new object[] { ctrl });
            }
            else
            {
                // Focus returns false when the control cannot take focus; that result is dropped,
                // so callers get no sign of failure.
                ctrl.Focus();
            }
        }
//控制TabControl页的添加和移除
        public static void TabControlPageAddRemove(TabControl tabc, TabPage tbpg, bool isAdd)
        {
            if (tabc.InvokeRequired)
            {
                TabControlPageAddRemoveCallback fcb = new TabControlPageAddRemoveCallback(TabControlPageAddRemove);
                tabc.Invoke(fcb, new object[] { tabc, tbpg, isAdd });
            }
            else
            {
                // Adding checks Contains first, so calling twice with isAdd true still leaves a
                // single copy of the page. Removing a page that is absent does nothing.
                if (isAdd)
                {
                    if (!tabc.TabPages.Contains(tbpg))
                    {
                        tabc.TabPages.Add(tbpg);
                    }
                }
                else
                {
                    if (tabc.TabPages.Contains(tbpg))
                    {
                        // Captured before removal because after Remove the page is no longer
                        // SelectedTab, and the comparison would then be false.
                        bool isRemove = tabc.SelectedTab == tbpg;
                        tabc.TabPages.Remove(tbpg);
                        if (isRemove)
                        {
                            // Moves the selection to the first page only when the removed page was
                            // the selected one; removing an unselected page leaves the selection
                            // where it was.
                            tabc.SelectedIndex = 0;
                        }
                    }
                }
            }
        }

//设置控件是否可见
        public static void SetControlVisible(this Control ctrl, bool isVisible)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlVisibleCallBack fcb = new SetControlVisibleCallBack(SetControlVisible);
                ctrl.Invoke(fcb, new object[] { ctrl, isVisible });
            }
            else
            {
                ctrl.Visible = isVisible;
                // Refresh invalidates and repaints immediately, so the visibility change shows
                // even while the UI thread goes on running the calling code.
                ctrl.Refresh();
            }
        }

//设置开关状态显示
        public static void SetLabelOnOff(Label label, bool on)
        {
            if (label.InvokeRequired)
            {
                LabelVisibleCallback fcb = new LabelVisibleCallback(SetLabelOnOff);
                label.Invoke(fcb, new object[] { label, on });
            }
            else
            {
                // On uses the Highlight system colour and off uses ControlDarkDark. The text is
                // obtained through LanguagePack.GetLanguageText, which receives an id, a fallback
                // string and the label.
                if (on)
                {
                    label.ForeColor = SystemColors.Highlight;
                    LanguagePack.GetLanguageText(599, "开", label);
                }
                else
                {
                    label.ForeColor = SystemColors.ControlDarkDark;
                    LanguagePack.GetLanguageText(600, "关", label);
                }
            }
        }

//设置控件前景色
        public static void SetControlForeColor(this Control ctrl, Color color)
        {
            // Unlike SetControlText, the colour setters have no try/catch, so exceptions from
            // Invoke or from the assignment reach the caller.
            if (ctrl.InvokeRequired)
            {
                SetControlForeColorCallback fcb = new SetControlForeColorCallback(SetControlForeColor);
                ctrl.Invoke(fcb, new object[] { ctrl, color });
            }
            else
            {
                ctrl.ForeColor = color;
            }
        }

//设置控件背景色
        public static void SetControlBackColor(this Control ctrl, Color color)
        {
            if (ctrl.InvokeRequired)
            {
                SetControlBackColorCallback fcb = new SetControlBackColorCallback(SetControlBackColor);
                ctrl.Invoke(fcb, new object[] { ctrl, color });
            }
            else
            {
                ctrl.BackColor = color;
            }
        }

//设置空间标题文本
        public static void SetControlText(this Control ctrl, string txt)
        {
            // This helper also wraps the marshalling in try/catch, so an exception from Invoke or
            // from setting Text is swallowed. The caller cannot tell whether the text changed.
            try
            {
                if (ctrl.InvokeRequired)
                {
                    SetControlTextCallBack fcb = new SetControlTextCallBack(SetControlText);
                    ctrl.Invoke(fcb, new object[] { ctrl, txt });
                }
                else
                {
                    ctrl.Text = txt;
                }
            }
            catch
            {
            }
        }
//设置Pcituce图像
        public static void SetPcitureBoxImg(PictureBox ctrl, Image img)
        {
            try
            {
                // The new image is assigned as given; the previous image is neither disposed nor
                // returned, so any cleanup of it is up to the caller.
                if (ctrl.InvokeRequired)
                {
                    SetPcitureBoxImgCallBack fcb = new SetPcitureBoxImgCallBack(SetPcitureBoxImg);
                    ctrl.Invoke(fcb, new object[] { ctrl, img });
                }
                else
                {
                    ctrl.Image = img;
                }
            }
            catch
            {
            }
        }

//设置空间的TAG属性
        public static void SetControlTag(Control ctrl, string tag)
        {
            try
            {
                // Tag holds the given string. GetControlTag reads it back through Tag + "", so a
                // null tag comes back as an empty string.
                if (ctrl.InvokeRequired)
                {
                    SetControlTagCallBack fcb = new SetControlTagCallBack(SetControlTag);
                    ctrl.Invoke(fcb, new object[] { ctrl, tag });
                }
                else
                {
                    ctrl.Tag = tag;
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// 等待界面绘制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void WaitForm_Paint(object sender, PaintEventArgs e)
        {
            // Works as a Paint handler; a sender that is not a Control draws nothing.
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // Draws a 1-pixel solid border in the ActiveCaption system colour along the inside
                // edge of the client rectangle on all four sides.
                ControlPaint.DrawBorder(e.Graphics, ctrl.ClientRectangle,
                    SystemColors.ActiveCaption, 1, ButtonBorderStyle.Solid, //left
                    SystemColors.ActiveCaption, 1, ButtonBorderStyle.Solid, //top
                    SystemColors.ActiveCaption, 1, ButtonBorderStyle.Solid, //right
                    SystemColors.ActiveCaption, 1, ButtonBorderStyle.Solid);//bottom
            }
        }

        /// <summary>
        /// Panel边框 橘红色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Panel_orangeRed(object sender, PaintEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                int borderSize = 0;
                // A Tag whose text is exactly "2" selects a 2-pixel border; any other Tag, or
                // none, gives 1 pixel. Setting Tag = "2" on a panel therefore thickens its
                // outline.
                borderSize = (ctrl.Tag != null && ctrl.Tag.ToString() == "2") ? 2 : 1;
                ControlPaint.DrawBorder(e.Graphics, ctrl.ClientRectangle,
                  Color.FromArgb(234, 68, 68), borderSize, ButtonBorderStyle.Solid, //left
                  Color.FromArgb(234, 68, 68), borderSize, ButtonBorderStyle.Solid, //top
                  Color.FromArgb(234, 68, 68), borderSize, ButtonBorderStyle.Solid, //right
                  Color.FromArgb(234, 68, 68), borderSize, ButtonBorderStyle.Solid);//bottom
            }
        }

        /// <summary>
        /// Panel边框 蓝色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Panel_Blue(object sender, PaintEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // Same drawing as WaitForm_Paint but in DodgerBlue, with a width fixed at 1 pixel
                // regardless of Tag.
                ControlPaint.DrawBorder(e.Graphics, ctrl.ClientRectangle,
                    Color.DodgerBlue, 1, ButtonBorderStyle.Solid, //left
                    Color.DodgerBlue, 1, ButtonBorderStyle.Solid, //top
                    Color.DodgerBlue, 1, ButtonBorderStyle.Solid, //right
                    Color.DodgerBlue, 1, ButtonBorderStyle.Solid);//bottom
            }
        }

        /// <summary>
        /// Panel边框 灰色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Panel_Paint(object sender, PaintEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // Silver 1-pixel border on all four sides, with no Tag-based width.
                ControlPaint.DrawBorder(e.Graphics, ctrl.ClientRectangle,
                    Color.Silver, 1, ButtonBorderStyle.Solid, //left
                    Color.Silver, 1, ButtonBorderStyle.Solid, //top
                    Color.Silver, 1, ButtonBorderStyle.Solid, //right
                    Color.Silver, 1, ButtonBorderStyle.Solid);//bottom
            }
        }

        /// <summary>
        /// Panel边框 红色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Panel_PaintCutImage(object sender, PaintEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // Red border 2 pixels wide on every side, fixed regardless of Tag.
                ControlPaint.DrawBorder(e.Graphics, ctrl.ClientRectangle,
                    Color.Red, 2, ButtonBorderStyle.Solid, //left
                    Color.Red, 2, ButtonBorderStyle.Solid, //top
                    Color.Red, 2, ButtonBorderStyle.Solid, //right
                    Color.Red, 2, ButtonBorderStyle.Solid);//bottom
            }
        }

        /// <summary>
        /// Panel边框 灰色 无底边
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void Panel_Paint_Nobuttom(object sender, PaintEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // The bottom side uses ButtonBorderStyle.None, so only the left, top and right
                // edges are drawn.
                ControlPaint.DrawBorder(e.Graphics, ctrl.ClientRectangle,
                    Color.Silver, 1, ButtonBorderStyle.Solid, //left
                    Color.Silver, 1, ButtonBorderStyle.Solid, //top
                    Color.Silver, 1, ButtonBorderStyle.Solid, //right
                    Color.Silver, 1, ButtonBorderStyle.None);//bottom
            }

        }
        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="parentFrm">父窗体</param>
        /// <param name="msg">消息内容</param>
        /// <param name="title">标题</param>
        public static Form MessageBox(FrmMain parentFrm,string msg,string title=null)
        {
            try
            {
                // Off the UI thread, the call is marshalled and the Form created there comes back
                // through Invoke's object result, cast to Form.
                if (parentFrm.InvokeRequired)
                {
                    MessageBoxCallBack mcb = new MessageBoxCallBack(MessageBox);
                    return (Form)parentFrm.Invoke(mcb, new object[] { parentFrm, msg, null });
                }
                else
                {
                    // The dialog is owned by parentFrm and stored in parentFrm.frmDialog before it
                    // is shown. Code on the main form can therefore reach the open dialog while
                    // ShowDialog is blocking.
                    FrmMsg frmDialog = new FrmMsg();
                    frmDialog.Owner = parentFrm;
                    frmDialog.Title = title;
                    frmDialog.Msg = msg;
                    parentFrm.Activate();
                    parentFrm.frmDialog = frmDialog;
                    // ShowDialog is modal, so the method returns the dialog object only after the
                    // dialog has been closed.
                    frmDialog.ShowDialog();
                    return frmDialog;
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// 设置控件选项
        /// </summary>
        public static void SetComboxSelected(ComboBox cmbx, int selectedIndex)
        {
            if (cmbx.InvokeRequired)
            {
                SetComboxSelectedCallBack scb = new SetComboxSelectedCallBack(SetComboxSelected);
                cmbx.Invoke(scb, new object[] { cmbx, selectedIndex });
            }
            else
            {
                // An index outside -1 to Items.Count - 1 makes SelectedIndex throw
                // ArgumentOutOfRangeException. It is not caught here and, when marshalled, comes
                // back to the caller through Invoke.
                cmbx.SelectedIndex = selectedIndex;
            }
        }
        /// <summary>
        /// 设置控件选项
        /// </summary>
        public static void SetCheckBoxChecked(CheckBox chkbx, bool ischecked)
        {
            if (chkbx.InvokeRequired)
            {
                SetCheckBoxCheckedCallBack scb = new SetCheckBoxCheckedCallBack(SetCheckBoxChecked);
                chkbx.Invoke(scb, new object[] { chkbx, ischecked });
            }
            else
            {
                chkbx.Checked = ischecked;
                // DoEvents pumps pending window messages right after the change, so queued
                // repaints are processed before this method returns. Any other pending events also
                // run here, which can re-enter handlers.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 设置控件选项
        /// </summary>
        public static void SetRadioChecked(RadioButton radioBtn, bool ischecked)
        {
            if (radioBtn.InvokeRequired)
            {
                SetRadioCheckedCallBack scb = new SetRadioCheckedCallBack(SetRadioChecked);
                radioBtn.Invoke(scb, new object[] { radioBtn, ischecked });
            }
            else
            {
                // With AutoCheck on, checking a RadioButton clears the other radio buttons in the
                // same container.
                radioBtn.Checked = ischecked;
            }
        }

        public static void SetComboBoxItem(ComboBox comboBox, string value)
        {
            if (comboBox.InvokeRequired)
            {
                SetComboBoxItemCallback scb = new SetComboBoxItemCallback(SetComboBoxItem);
                comboBox.Invoke(scb, new object[] { comboBox, value });
            }
            else
            {
                // Selects the item equal to value. SelectionLength 0 then removes any highlighted
                // text in the edit portion, and Refresh repaints at once.
                comboBox.SelectedItem = value;
                comboBox.SelectionLength = 0;
                comboBox.Refresh();
            }
        }

        /// <summary>
        /// 获取空间的Tag属性值
        /// </summary>
        public static string GetControlTag(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                GetControlTagCallBack gcb = new GetControlTagCallBack(GetControlTag);
                return (string)ctrl.Invoke(gcb, new object[] { ctrl });
            }
            else
            {
                // Concatenating with an empty string turns a null Tag into "" and any other Tag
                // into its ToString text, so the result is never null.
                return ctrl.Tag + "";
            }
        }
        /// <summary>
        /// 获取空间的Text属性值
        /// </summary>
        public static string GetControlText(Control ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                GetControlTextCallBack gcb = new GetControlTextCallBack(GetControlText);
                return (string)ctrl.Invoke(gcb, new object[] { ctrl });
            }
            else
            {
                // The null-coalescing fallback means callers always receive a string, never null.
                return ctrl.Text ?? "";
            }
        }

        /// <summary>
        /// 图片对比
        /// </summary>
        /// <param name="firstImage"></param>
        /// <param name="secondImage"></param>
        /// <returns></returns>
        public static bool ImageCompareString(Bitmap firstImage, Bitmap secondImage)
        {
            // Encodes both bitmaps as PNG into one memory stream and compares the Base64 text of
            // the bytes. The result is true only when the two strings are equal, so the check
            // compares encoded output rather than pixels directly.
            MemoryStream ms = new MemoryStream();
            firstImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            string firstBitmap = Convert.ToBase64String(ms.ToArray());
            ms.Position = 0;
            secondImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            string secondBitmap = Convert.ToBase64String(ms.ToArray());
            if (firstBitmap.Equals(secondBitmap))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取空间的BOOL属性
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="type">0为Enabled，其他为Visible</param>
        /// <returns></returns>
        public static bool GetControlBool(Control ctrl,int type)
        {
            if (ctrl.InvokeRequired)
            {
                GetControlBoolCallBack stb = new GetControlBoolCallBack(GetControlBool);
                return (bool)ctrl.Invoke(stb, new object[] { ctrl, type });
            }
            else
            {
                // Type 0 reads Enabled; every other value, negative ones included, reads Visible.
                // In WinForms, Visible is false whenever a parent is hidden, even if the control's
                // own flag is set.
                if (type == 0)
                {
                    return ctrl.Enabled;
                }
                else
                {
                    return ctrl.Visible;
                }
            }
        }

        /// <summary>
        /// 获取控件的Item数
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        public static int GetComboxItemCount(ComboBox ctrl)
        {
            if (ctrl.InvokeRequired)
            {
                GetComboxItemCountCallBack stb = new GetComboxItemCountCallBack(GetComboxItemCount);
                // Invoke returns object, so the count comes back boxed and is unboxed by the cast.
                return (int)ctrl.Invoke(stb, new object[] { ctrl });
            }
            else
            {
                return ctrl.Items.Count;
            }
        }

        /// <summary>
        /// 获取组合选款内的数据
        /// </summary>
        /// <param name="cmbx"></param>
        /// <returns></returns>
        public static string GetComboxSelectedItem(ComboBox cmbx)
        {
            if (cmbx.InvokeRequired)
            {
                GetComboxSelectedItemCallBack fcb = new GetComboxSelectedItemCallBack(GetComboxSelectedItem);
                return (string)cmbx.Invoke(fcb,new object[]{cmbx });
            }
            else
            {
                // Gives "" when nothing is selected and the selected item's ToString text
                // otherwise, so the result is never null.
                return cmbx.SelectedItem + "";
            }
        }

        /// <summary>
        /// 清空选项
        /// </summary>
        /// <param name="cmbx"></param>
        public static void ComboxItemClear(ComboBox cmbx)
        {
            if (cmbx.InvokeRequired)
            {
                ComboxItemClearCallBack stb = new ComboxItemClearCallBack(ComboxItemClear);
                cmbx.Invoke(stb, new object[] { cmbx });
            }
            else
            {
                // Removes every item; with no items left, SelectedIndex reads -1.
                cmbx.Items.Clear();
            }
        }

        /// <summary>
        /// Delegate for ComboxItemClear. Its position after the method has no effect, since members
        /// of a class can be used anywhere in it.
        /// </summary>
        private delegate void ComboxItemClearCallBack(ComboBox cmbx);

        /// <summary>
        /// 增加选项
        /// </summary>
        /// <param name="cmbx"></param>
        /// <param name="itm"></param>
        public static void ComboxItemAdd(ComboBox cmbx, object itm)
        {
            if (cmbx.InvokeRequired)
            {
                ComboxItemAddCallBack stb = new ComboxItemAddCallBack(ComboxItemAdd);
                cmbx.Invoke(stb, new object[] { cmbx, itm });
            }
            else
            {
                // Adds one item without a duplicate check. Unlike ComboxItemAddRange, it keeps the
                // existing items.
                cmbx.Items.Add(itm);
            }
        }

        /// <summary>
        /// 增加多选项
        /// </summary>
        /// <param name="cmbx"></param>
        /// <param name="itm"></param>
        public static void ComboxItemAddRange(ComboBox cmbx, object[] itm)
        {
            if (cmbx.InvokeRequired)
            {
                ComboxItemAddRangeCallBack stb = new ComboxItemAddRangeCallBack(ComboxItemAddRange);
                cmbx.Invoke(stb, new object[] { cmbx, itm });
            }
            else
            {
                // Clears first, so the array replaces the existing items instead of extending
                // them; an empty array leaves the box with no items.
                cmbx.Items.Clear();
                cmbx.Items.AddRange(itm);
            }
        }

        private delegate void ComboxItemAddCallBack(ComboBox cmbx, object itm);
        private delegate void ComboxItemAddRangeCallBack(ComboBox cmbx, object[] itm);
    }

}
