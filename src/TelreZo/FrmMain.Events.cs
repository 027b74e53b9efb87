/*
 * Handles the main form's button, tab, grid and label events: it sends manual read and write
 * frames, manages the stored history tables, applies saved upper-computer settings and exports the
 * real-time grid to an .xls workbook. Manual frames are built as FrameInfo objects and handed to
 * ManualSendCmd on a new thread, and a send is skipped while the shared _isManualRequesting flag
 * is set. LoadUpperSetting reads the stored settings into CurrentSetting, then loads the language
 * and sets control visibility from it. btnUpperSettingSave_Click writes a new settings record and
 * reloads through LoadUpperSetting. Received and sent frames are drained from the locked
 * RecAndSendQue into grdRecAndSend, which is trimmed from the bottom once it passes 50 rows. Cell
 * marks chosen by double-click are kept as colour strings in Style.Tag, so the Excel export can
 * reproduce them.
 */
using LorroRix;
using ZenriRen;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BmsAutoTest.Frms;

namespace TelreZo
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// 读模组实时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartCurrentRead_Click(object sender, EventArgs e)
        {
            // A click is ignored while _isManualRequesting is set, so a second manual frame is not
            // started alongside a running one.
            if (_isManualRequesting) return;
            // A manual read frame with no payload bytes; Cmd carries the command code that
            // ManualSendCmd sends.
            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Read,
                InfoBytes = null,
                Cmd = 0xed
            };//读取模组信息

            // ManualSendCmd runs on its own thread so the UI thread is not blocked during the
            // exchange. The lambda ignores its thread argument and uses the captured sender and
            // fmInfo instead.
            Thread myFun = new Thread(new ParameterizedThreadStart(
                obj => ManualSendCmd((Button)sender, fmInfo, true)));
            myFun.Start();
            // A one-millisecond sleep briefly yields the UI thread after the worker starts.
            System.Threading.Thread.Sleep(1);
        }
        
        /// <summary>
        /// 表格双击事件导出一个表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstTableNames_DoubleClick(object sender, EventArgs e)
        {
            // Runs the same export as the download button, but without the email and sender checks
            // that btnExportHistory_Click makes first.
            ExportRecordDatas();
        }

        /// <summary>
        /// 选择TABPAGE切换事件(特殊操作)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The verification code box is cleared on every tab switch, whichever tab is chosen.
            txtCode.Text = "";//验证码文本框清空 
            if (tabControl1.SelectedTab == tbPageExportHistory)
            {
                // Table names are loaded on a thread-pool thread, so switching to the history tab
                // does not wait for LoadTableNameList.
                ThreadPool.QueueUserWorkItem(obj => LoadTableNameList()); //加载下载数据表
                Thread.Sleep(1);
            }
            // Version history is loaded only when the help tab is shown and txtGuid is still
            // empty.
            if (tabControl1.SelectedTab == tbpgHelp && string.IsNullOrEmpty(txtGuid.Text))
            {
                ShowHistoryVerInfo();//加载版本信息
            }
            if (tabControl1.SelectedTab == tabPage1)
            {
                txt_AdminPwd.Focus();
            }
        }

        /// <summary>
        /// 上位机设置
        /// </summary>
        public ZenriRen.UpperSetting LoadUpperSetting()
        {
            // The stored settings are read through UpperDal and kept in CurrentSetting. Every
            // later step in this method reads CurrentSetting, so this assignment must come first.
            UpperDal update = new UpperDal();
            ZenriRen.UpperSetting set = update.GetUpdateSetting();
            CurrentSetting = set;

            #region 语言设置
            string language = "";
            // "By PC" follows the system language: a name containing 中文 maps to 中文(简体), and
            // anything else, including a null name, maps to English. For example, a system
            // language of 中文(繁体) still loads 中文(简体). Any other stored value is used directly as
            // the pack name.
            switch (CurrentSetting.DefaultLanguage)
            {
                case "By PC":
                    language = LanguagePack.SystemLanguage ?? "";//系统默认语言
                    language = language.Contains("中文") ? "中文(简体)" : "English";
                    break;
                default:
                    language = CurrentSetting.DefaultLanguage;
                    break;
            }
            // The pack must be loaded before LanguageShowToUi and before every GetLanguageText
            // call below, because they all read from it.
            LanguagePack.LoadLanguagePack(language); //读取语言包
            LanguagePack.LanguageShowToUi(this, Controls, true); //语言显示在界面
            #endregion

            //界面显示相关
            for (int i = 1; i <= 16; i++)
            {
                // Labels lblBalance1 to lblBalance16 each get text key 600, with 关 as the default.
                // Find searches nested controls, and [0] throws if any of the 16 labels is absent.
                LanguagePack.GetLanguageText(600, "关", Controls.Find("lblBalance" + i, true)[0]);
            }
            //国旗图标
            string imgPath = AppDomain.CurrentDomain.BaseDirectory + LanguagePack.GetLanguageText(3.2, "获取国旗图标路径");
            // The flag path is the application base directory plus a path taken from the language
            // pack (key 3.2), so each pack names its own icon. Image.FromFile throws if that file
            // does not exist.
            Image img = Image.FromFile(imgPath); ;
            UiMethod.SetPcitureBoxImg(picLanguage, img);

            //界面可见性
            UiMethod.SetControlVisible(picLock, CurrentSetting.NeedHandShake == 0);//握手状态
            UiMethod.SetControlText(txtUpperName, CurrentSetting.MainFormName);//上位机名称
            UiMethod.SetControlText(txtProtocolVer, CurrentSetting.ProtocolVer);//协议编号
            // button9 is shown only for UserType 0, and the save handler always writes UserType as
            // 0.
            UiMethod.SetControlVisible(button9, CurrentSetting.UserType == 0);// 通讯设置 客户不可见设置 逻辑
            UiMethod.SetCheckBoxChecked(chkParamSettingShow, CurrentSetting.IsSetDefaultShow > 0);
            UiMethod.SetCheckBoxChecked(chkIsCurrGroupShow, CurrentSetting.IsCurrGroupShow > 0);
            UiMethod.SetCheckBoxChecked(chkIsVoltGroupShow, CurrentSetting.IsVoltGroupShow > 0);
            UiMethod.SetCheckBoxChecked(chkIP, CurrentSetting.IsIpShow > 0);
            // The protocol version and handshake flag are copied into static members of
            // CommonMethod, where code outside this form reads them.
            CommonMethod.ver = CurrentSetting.ProtocolVer;//协议复选
            CommonMethod.IsNeedSK = CurrentSetting.NeedHandShake == 0;//是否需要握手

            #region Logo显示
            // Any positive IsShowLogo shows the word logo at width 43. Otherwise a blank image is
            // shown at width 3.
            if (CurrentSetting.IsShowLogo > 0)
            {
                UiMethod.SetPcitureBoxImg(picLogo, Properties.Resources.logoWord);//3个字母的logo
                UiMethod.SetControlWidth(picLogo, 43);//图片宽度
            }
            else
            {
                UiMethod.SetPcitureBoxImg(picLogo, Properties.Resources.LogoNone);//空白logo
                UiMethod.SetControlWidth(picLogo, 3);//不允许为0，会触发 splitControl1_SplitterMoved 事件
            }
            #endregion
            // All S/N label, input, length and write controls follow HasBmsSn, and the pack
            // controls below follow HasPackSn in the same way.
            UiMethod.SetControlVisible(label144, CurrentSetting.HasBmsSn > 0);//S/N label
            UiMethod.SetControlVisible(chkIsBmsNotRepeat, CurrentSetting.HasBmsSn > 0);//S/N 不允许重复

            UiMethod.SetControlVisible(txtBarcode, CurrentSetting.HasBmsSn > 0);//S/N
            UiMethod.SetControlVisible(cmbxBarcode, CurrentSetting.HasBmsSn > 0);//S/N
            UiMethod.SetControlVisible(button48, CurrentSetting.HasBmsSn > 0);//S/N 写入按钮

            // The settings-page check boxes are set from the same flags. The save handler reads
            // them back, so saving without changes writes the same values.
            UiMethod.SetCheckBoxChecked(chkShowBmsSN, CurrentSetting.HasBmsSn > 0);
            UiMethod.SetCheckBoxChecked(chkShowPackSN, CurrentSetting.HasPackSn > 0);
            UiMethod.SetControlVisible(chkPackSnNoRepeat, CurrentSetting.HasPackSn > 0);
            UiMethod.SetControlVisible(lblPackNo, CurrentSetting.HasPackSn > 0);
            UiMethod.SetControlVisible(txtPksn, CurrentSetting.HasPackSn > 0);
            UiMethod.SetControlVisible(cmbxPksn, CurrentSetting.HasPackSn > 0);
            UiMethod.SetControlVisible(btnPackSn, CurrentSetting.HasPackSn > 0);
            UiMethod.SetControlVisible(lblPkLength, CurrentSetting.HasPackSn > 0);//PackSn长度

            // Both store-count fields show StoreInfoMaxCount, and the save handler reads the value
            // back only from txtStoreMaxInput.
            UiMethod.SetControlText(txtStoreEnd, CurrentSetting.StoreInfoMaxCount + "");
            UiMethod.SetControlText(txtStoreMaxInput, CurrentSetting.StoreInfoMaxCount + "");
            UiMethod.SetCheckBoxChecked(chkHandShake, CurrentSetting.NeedHandShake == 0);
            UiMethod.SetCheckBoxChecked(chkAutoConnect, CurrentSetting.IsAutoConnected == 1);//自动连接
            UiMethod.SetCheckBoxChecked(chkIsShowLogo, CurrentSetting.IsShowLogo == 1);
            // The help tab is present only when the loaded language name contains 中文.
            UiMethod.TabControlPageAddRemove(tabControl1, tbpgHelp, LanguagePack.LanguageName.Contains("中文"));
            // Returns the same object that was just assigned to CurrentSetting.
            return CurrentSetting;
        }

        /// <summary>
        /// 下载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportHistory_Click(object sender, EventArgs e)
        {
            // Validation applies only when email delivery is checked. The address test only looks
            // for an '@', so for example "a@" passes.
            if (chkEmail.Checked)
            {
                //验证
                bool isMailCorrect = (txtEmail.Text ?? "").Contains("@");
                lblEmailStar.Visible = !isMailCorrect;

                // The sender must be non-blank after trimming, so a sender of only spaces counts
                // as missing.
                bool hasSender = !string.IsNullOrEmpty((txtSender.Text ?? "").Trim());
                lblSenderStar.Visible = !hasSender;
                if (!isMailCorrect || !hasSender)
                {
                    // On bad input, the stars stay visible beside the failing fields and no export
                    // runs.
                    WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(651.15, "输入有误"), 1200);
                    return;
                }
            }
            else { lblEmailStar.Visible = lblSenderStar.Visible = false; }

            // Export runs only after email validation passes, or when email delivery is unchecked.
            ExportRecordDatas();
        }

        /// <summary>
        /// 删除历史记录
        /// </summary>
        private void btnDeletetb_Click(object sender, EventArgs e)
        {
            #region 检查数据合法性
            // A SelectedIndex of -1 means no row is selected, so there is nothing to delete.
            if (lstTableNames.SelectedIndex < 0)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(659.1, "请在上面的列表中选择要导出的表。"), 1200);
                return;
            }
            else
            {
                string delTbName = lstTableNames.SelectedItem + "";
                // The table named by _autoSaveTableName cannot be deleted. The comparison uses the
                // string form of the selected item.
                if (delTbName == _autoSaveTableName)
                {
                    WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(304, "这是当前上位机正在使用的表，不允许删除。"), 1200);
                    return;
                }
            }
            // Any dialog result other than OK cancels the delete.
            FrmAsk ask = new FrmAsk { Msg = LanguagePack.GetLanguageText(303, "表删除后将无法恢复，确定要删除吗？") };
            DialogResult askResult = ask.ShowDialog(this);
            if (askResult != DialogResult.OK) { return; }
            #endregion

            // DeleteTableName takes a list, and only the one selected table is passed here.
            AllaZo db = new AllaZo(null);
            string deleteTableName = lstTableNames.SelectedItem + "";
            bool result = db.DeleteTableName(new List<string> { deleteTableName });
            if (result)
            {
                // The list is changed only after DeleteTableName reports success. Selecting the
                // first remaining item keeps a valid selection; an empty list is left with none.
                lstTableNames.Items.Remove(deleteTableName);
                if (lstTableNames.Items.Count > 0)
                {
                    lstTableNames.SelectedIndex = 0;
                }
                WaitingShowThenClose(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(59, "操作成功。"), 500);
            }
            else
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(65, "操作失败。"), 500);
            }
        }

        /// <summary>
        /// 删除所有历史记录
        /// </summary>
        private void btnDeletetb_all_Click(object sender, EventArgs e)
        {
            // The same confirmation as the single delete; any result other than OK cancels.
            FrmAsk ask = new FrmAsk { Msg = LanguagePack.GetLanguageText(303, "表删除后将无法恢复，确定要删除吗？") };
            DialogResult askResult = ask.ShowDialog(this);
            if (askResult != DialogResult.OK) { return; }

            AllaZo db = new AllaZo(null);
            // Every listed table except the one currently used for auto-saving, which cannot be deleted.
            List<string> deleteTableNames = lstTableNames.Items.Cast<string>().Where(t => t != _autoSaveTableName).ToList();
            // One DeleteTableName call covers all the names. On failure the list is left
            // unchanged. If only the auto-save table is listed, an empty list is passed.
            bool result = db.DeleteTableName(deleteTableNames);
            if (result)
            {
                // Only the names that were deleted are removed, so the auto-save table stays
                // listed.
                deleteTableNames.ForEach(lstTableNames.Items.Remove);
                WaitingShowThenClose(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(59, "操作成功。"), 500);
            }
            else
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(65, "操作失败。"), 500);
            }
        }

        /// <summary>
        /// 写模组条码Sn
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPackSn_Click(object sender, EventArgs e)
        {
            // A pack S/N write shares the same gate as the other manual frames.
            if (_isManualRequesting) return;

            //获取条码
            string packSn = txtPksn.Text;

            //判断是否为空
            if (packSn == "")
            {
                // An empty code is rejected before any length or duplicate check.
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(504, "信息不能为空"), 500);
                txtPksn.Focus();
                return;
            }
            //判断是否适配长度
            else if (packSn.Length > _packSnLength)
            {
                // Input longer than _packSnLength is rejected, not truncated. The message text is
                // formatted with _packSnLength.
                WaitingShowThenClose(EnumObj.ImgType.Warning, string.Format(LanguagePack.GetLanguageText(505.1, "不能超过N个字符"), _packSnLength), 1200);
                txtPksn.Focus();
                return;
            }
            //信息长度不够 补空格
            if (packSn.Length < _packSnLength)
            {
                // Shorter codes are padded with trailing spaces to exactly _packSnLength, so the
                // payload has a fixed length. For example, with a length of 8, "AB12" becomes
                // "AB12    " and gives 8 ASCII bytes.
                packSn = packSn.PadRight(_packSnLength, ' ');
            }

            #region 允许/不允许重复 检查
            // The duplicate check runs only when IsPackSnNoRepeat is set.
            if (IsPackSnNoRepeat)
            {
                LorroRix.AllaZo db = new LorroRix.AllaZo(null);
                string strVersion = lblVersion.Text;
                // Replace removes every space, both the padding and any space inside the code,
                // before the lookup. The lookup is keyed by the lblVersion text and the PACK type.
                if (db.IsSnExist(packSn.Replace(" ", ""), strVersion, EnumObj.SN_Type.PACK))
                {
                    WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(669, "条形码已经被使用过。"), 1200);
                    txtPksn.Focus();
                    return;
                }
            }
            #endregion

            //字符串转字节数组
            byte[] infoBytes = Encoding.ASCII.GetBytes(packSn);

            // A manual write frame to address 0 with the padded code as its payload. Msg also
            // holds the padded string.
            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = infoBytes, Adr = 0, Cmd = 0xc4, Msg = packSn
            };
            // The write is sent from its own thread, the same way as the read in
            // btnStartCurrentRead_Click.
            Thread myFun = new Thread(new ParameterizedThreadStart(
                obj => ManualSendCmd((Button)sender, fmInfo, true)));
            myFun.Start();
            Thread.Sleep(1);
        }

        /// <summary>
        /// 模组条码最大长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPackSN_TextChanged(object sender, EventArgs e)
        {
            // Text longer than _packSnLength, such as a paste, is cut to its first _packSnLength
            // characters. Setting Text raises this event again, but the second pass finds the
            // length in range and stops.
            if (txtPksn.Text.Length > _packSnLength)
            {
                txtPksn.Text = txtPksn.Text.Substring(0, _packSnLength);
                WaitingShowThenClose(EnumObj.ImgType.Warning, string.Format(LanguagePack.GetLanguageText(505.1, "不能超过N个字符"), _packSnLength), 1200);
                txtPksn.Focus();
            }
        }

        /// <summary>
        /// 保存通讯设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpperSettingSave_Click(object sender, EventArgs e)
        {
            //m标识为是因数据库操作繁忙
            IsSettingSaving = true;

            // The record is built entirely from the settings controls. UserType is always 0, so
            // button9 becomes visible after a save, and NeedHandShake is inverted from
            // chkHandShake.
            UpperDal upper = new UpperDal();
            //组装需要保存的键值
            ZenriRen.UpperSetting upperSet = new ZenriRen.UpperSetting
            {
                MainFormName = txtUpperName.Text,
                ProtocolVer = txtProtocolVer.Text,
                UserType = 0,
                HasBmsSn = chkShowBmsSN.Checked ? 1 : 0,
                HasPackSn = chkShowPackSN.Checked ? 1 : 0,
                NeedHandShake = chkHandShake.Checked ? 0 : 1,
                IsShowLogo = chkIsShowLogo.Checked ? 1 : 0,
                IsAutoConnected = chkAutoConnect.Checked ? 1 : 0,
                IsSetDefaultShow = chkParamSettingShow.Checked ? 1 : 0,
                IsCurrGroupShow = chkIsCurrGroupShow.Checked ? 1 : 0,
                IsVoltGroupShow = chkIsVoltGroupShow.Checked ? 1 : 0,
                IsIpShow = chkIP.Checked ? 1 : 0
            };
            // A blank or non-numeric entry, or one outside 0 to 65535, leaves maxInput at 0. For
            // example, "70000" is saved as 0.
            UInt16 maxInput = 0;
            UInt16.TryParse(txtStoreMaxInput.Text, out maxInput);
            upperSet.StoreInfoMaxCount = maxInput;

            // On success the settings are read back through LoadUpperSetting, so the UI shows what
            // was stored, including any language change.
            if (upper.CommSetting(upperSet))
            {
                LoadUpperSetting();
                _resetTime = 3;
                Thread.Sleep(200);
                IsClearRealTb = true;//清空界面实时数据列表
                WaitingShowThenClose(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(59, "操作成功。"), 500);
            }
            else WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(65, "操作失败。"), 500);//操作失败
            // IsSettingSaving is cleared after both the success and the failure branch.
            IsSettingSaving = false;
        }

        /// <summary>
        /// 清空密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearPwd_Click(object sender, EventArgs e)
        {
            txt_AdminPwd.Text = "";
            txt_AdminPwd.Focus();
        }

        /// <summary>
        /// 在缓存中显示需要发送的调用数据
        /// </summary>
        private void ShowRecSendData()
        {
            // Returns early when nothing is queued or _uiEnable is false. In the second case the
            // entries stay queued for a later call.
            if (RecAndSendQue.Count < 1 || !_uiEnable) return;
            List<RecOrSend> objs = new List<RecOrSend>();
            // Only the dequeuing happens under the lock, using a count taken inside it. Items
            // added after the count wait for the next call, and row building runs after the lock
            // is released.
            lock (RecAndSendQue)
            {
                int qCount = RecAndSendQue.Count;
                for (int i = 0; i < qCount; i++)
                    objs.Add(RecAndSendQue.Dequeue());
            }

            // Each dequeued item is inserted at the front, which reverses the queue order.
            // Together with InsertRange at row 0, this keeps the newest entry on top of the grid.
            List<DataGridViewRow> wvRows = new List<DataGridViewRow>();
            foreach (RecOrSend rs in objs)
            {
                //信息转字符串
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(grdRecAndSend);
                row.Cells[0].Value = rs.TimeStr;
                // X2 formats as two uppercase hex digits, so a Cid2 of 74 shows as "0x4A".
                row.Cells[1].Value = "0x" + rs.Cid2.ToString("X2");
                row.Cells[2].Value = "0x" + rs.PackIndex.ToString("X2");
                row.Cells[3].Value = rs.Direction;
                row.Cells[4].Value = rs.PurposeType.ToString();//操作类型
                row.Cells[5].Value = rs.OperationType;
                row.Cells[6].Value = rs.DataHexStr;
                row.Cells[7].Value = rs.DataAsciiStr;
                wvRows.Insert(0, row);
            }
            UpdateGridViewData(grdRecAndSend, wvRows.ToArray());
        }

        /// <summary>
        /// A delegate type matching UpdateGridViewData, so the method can be re-invoked on the
        /// grid's own thread.
        /// </summary>
        public delegate void UpdateGridViewDataCallBack(DataGridView gridvw, DataGridViewRow[] rws);
        /// <summary>
        /// Static and callable from any thread: off the grid's thread it calls itself again through
        /// Invoke and runs the else branch there.
        /// </summary>
        public static void UpdateGridViewData(DataGridView gridvw, DataGridViewRow[] rws)
        {
            if (gridvw.InvokeRequired)
            {
                UpdateGridViewDataCallBack workerCallback = UpdateGridViewData;
                gridvw.Invoke(workerCallback, new object[] { gridvw, rws });
            }
            else
            {
                gridvw.Rows.InsertRange(0, rws);
                // New rows sit at the top, so trimming removes rows from the bottom, as many as
                // were just added. For example, 48 rows plus 5 new ones gives 53, and removing 5
                // leaves 48. The grid is therefore not held at exactly 50.
                if (gridvw.Rows.Count > 50)
                {
                    for (int i = 0; i < rws.Length; i++)
                    {
                        gridvw.Rows.RemoveAt(gridvw.Rows.Count - 1);
                    }
                }
                if (gridvw.Rows.Count > 0)
                {
                    // Scrolls to the top and selects the newest row.
                    gridvw.FirstDisplayedScrollingRowIndex = 0;
                    gridvw.ScrollBars = ScrollBars.Both;
                    gridvw.Rows[0].Selected = true; //保持显示通讯数据先行显示一条的效果
                }
            }
        }

        /// <summary>
        /// 显示发送数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkIsShowRecSend_CheckedChanged(object sender, EventArgs e)
        {
            // An Indeterminate check state counts as not shown.
            IsShowRecSendData = chkIsRecSendShow.CheckState == CheckState.Checked;
        }

        /// <summary>
        /// 是否监控
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkIsMonitor_CheckedChanged(object sender, EventArgs e)
        {
            IsShowMonitor = chkIsMonitor.Checked;
        }

        /// <summary>
        /// 实时数据查询标红
        /// </summary>
        private void gridvwRealData_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Cell marking is allowed only while User1Login is set.
            if (!User1Login) return;
            // Clicks on headers give an index of -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            // Marks live in each cell's Style.Tag as the string form of a Color: DodgerBlue for a
            // chosen cell and Orange for the rest of a highlighted row. A null tag means unmarked,
            // and Red cells are not changed by this handler. The row's DefaultCellStyle.Tag holds
            // "Bold" or "Regular", which the export reads.
            var cell = gridvwRealData.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var row = gridvwRealData.Rows[e.RowIndex];//保存当前行

            //无色则准备标红 否则准备取消
            if (cell.Style.Tag == null
                || cell.Style.Tag + "" == Color.Orange.ToString())
            {
                // An unmarked or orange cell gets marked. The other red and blue cells in the row
                // are counted first to decide whether the whole row still needs the orange
                // highlight.
                int redCellCount = 0;
                int blueCellCount = 0;
                foreach (DataGridViewCell item in row.Cells)
                {
                    if (item.Style.Tag != null)
                    {
                        if (item.Style.Tag + "" == Color.Red.ToString()) redCellCount++;
                        else if (item.Style.Tag + "" == Color.DodgerBlue.ToString()) blueCellCount++;
                    }
                }

                //当前行中没有别的标色
                if (redCellCount < 1 && blueCellCount < 1)
                {
                    // Only the first mark in a row highlights it. The row default becomes bold
                    // orange with the tag "Bold", and each untagged cell gets an explicit orange
                    // tag so the export can colour it.
                    row.DefaultCellStyle = new DataGridViewCellStyle
                    {
                        ForeColor = Color.Orange,
                        Font = new Font("宋体", 11, FontStyle.Bold),
                        Tag = "Bold"
                    };
                    foreach (DataGridViewCell item in row.Cells)
                    {
                        if (item.Style.Tag == null)
                            item.Style = new DataGridViewCellStyle
                            {
                                Tag = Color.Orange + "",
                                ForeColor = Color.Orange,
                                Font = new Font("宋体", 11, FontStyle.Bold)
                            };
                    }
                }
                // The clicked cell turns blue, replacing its orange tag if it had one.
                cell.Style = new DataGridViewCellStyle
                {
                    ForeColor = Color.DodgerBlue,
                    Tag = Color.DodgerBlue + "",
                    Font = new Font("宋体", 11, FontStyle.Bold),
                };
            }
            else
            {
                // A double-click on a cell tagged red changes nothing.
                if (cell.Style.Tag + "" == "" + Color.Red) return;//报警的信息 灰色

                //反查 取消
                cell.Style = new DataGridViewCellStyle
                {
                    ForeColor = Color.Black,
                    Tag = null,
                    Font = new Font("宋体", 11, FontStyle.Regular)
                };

                // After a cell is unmarked, the row is counted again and reset only when no red or
                // blue cell remains. For example, with two blue cells, unmarking one leaves the
                // row orange.
                int redCellCount = 0;
                int blueCellCount = 0;
                foreach (DataGridViewCell item in row.Cells)
                {
                    if (item.Style.Tag != null)
                    {
                        if (item.Style.Tag + "" == Color.Red.ToString()) redCellCount++;
                        else if (item.Style.Tag + "" == Color.DodgerBlue.ToString()) blueCellCount++;
                    }
                }
                if (redCellCount > 0) return;//当前行中有其它的红字
                if (blueCellCount > 0) return;//当前行中有其它的蓝色小格
                //当前行中没有 别的标色
                row.DefaultCellStyle = new DataGridViewCellStyle
                {
                    ForeColor = Color.Black,
                    Font = new Font("宋体", 11, FontStyle.Regular),
                    Tag = "Regular"
                };
                // Every cell, including the orange-tagged ones, returns to black with a null tag.
                foreach (DataGridViewCell item in row.Cells)
                {
                    item.Style = new DataGridViewCellStyle
                    {
                        ForeColor = Color.Black,
                        Font = new Font("宋体", 11, FontStyle.Regular),
                        Tag = null
                    };
                }
            }
        }

        /// <summary>
        /// 清空接受发送列表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCmdListClear_Click(object sender, EventArgs e)
        {
            // Clears only the grid rows; entries still in RecAndSendQue appear on the next
            // ShowRecSendData call.
            grdRecAndSend.Rows.Clear();
        }

        /// <summary>
        /// 实施记录保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiRecord_Click(object sender, EventArgs e)
        {
            // With no columns or no rows there is nothing to export, so a warning is shown
            // instead.
            if (gridvwRealData.Columns.Count < 1 || gridvwRealData.RowCount < 1)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(660, "没有可保存的数据。"), 500);
                Thread.Sleep(1);
            }
            else ExportRealTimeDataToExcel();
        }

        /// <summary>
        /// 保存当前协议界面显示的实时数据
        /// </summary>
        public void ExportRealTimeDataToExcel()
        {
            // The file name prefix is the trimmed part of lblVersion after the first '-'. For
            // example, "V1 - ABC-2" splits into "V1 ", " ABC" and "2", giving "ABC". Text without
            // a '-' gives an empty prefix.
            string[] vn = lblVersion.Text.Split('-');
            string litFileName = "";
            if (vn.Length > 1)
            {
                litFileName = vn[1].Trim();
            }
           
            string FileName;
            SaveFileDialog saveExcelFile = new SaveFileDialog
            {
                Title = LanguagePack.GetLanguageText(37, "保存EXECL文件"),
                Filter = string.Format("{0}(*.xls) |*.xls", LanguagePack.GetLanguageText(38, "EXECL文件")),
                FilterIndex = 1,
                FileName = litFileName+" 界面实时数据"
            };
            // If the dialog is cancelled, nothing is written.
            DialogResult saveResult = saveExcelFile.ShowDialog();
            if (saveResult != DialogResult.OK)
            {
                return;
            }
            FileName = saveExcelFile.FileName;
            // OpenWrite does not truncate an existing file, so deleting it here keeps old bytes
            // from remaining past the new workbook.
            if (File.Exists(FileName)) File.Delete(FileName);

            // The save runs on a worker thread, while gridvwRealData and its cells are read on the
            // UI thread through Invoke.
            Thread myFun = new Thread(new ParameterizedThreadStart(obj =>
            {
                // The sheet name is the file name without ".xls". If CreateSheet throws for that
                // name, "Sheet1" is used instead.
                string sheetName = Path.GetFileName(FileName).Replace(".xls", "");
                string msgString = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...");
                // A loading indicator stays up while the workbook is built, and the OK message
                // replaces it at the end.
                WaitingShow(EnumObj.ImgType.Loading, msgString);
                Application.DoEvents();

                #region 普通格式
                // HSSFWorkbook produces the binary .xls format that matches the dialog filter. The
                // bold style here is used only for the header row.
                NPOI.SS.UserModel.IWorkbook workBook = new NPOI.HSSF.UserModel.HSSFWorkbook();
                NPOI.SS.UserModel.ICellStyle style = workBook.CreateCellStyle();
                style.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                NPOI.SS.UserModel.IFont font = workBook.CreateFont();
                font.Boldweight = 700; //加粗
                style.SetFont(font);
                NPOI.SS.UserModel.ISheet sheet;
                try { sheet = workBook.CreateSheet(sheetName); }//表名
                catch (Exception) { sheet = workBook.CreateSheet("Sheet1"); }
                // The worker blocks until this delegate returns, so the sheet is complete before
                // the file is written below.
                this.Invoke((MethodInvoker)delegate
                {
                //============== 步骤2：写入数据，表头，设置宽度 ======================
                //1.数据长度 自动开启数据内单元格 长度适配，防止标题未完整显示
                for (int i = 0; i < gridvwRealData.Columns.Count; i++)
                {
                  
                    // Header width is the ASCII byte count of the header, at least 5, times 290,
                    // times 2.0 for Chinese or 1.5 otherwise. For example, a 3-character header in
                    // Chinese gives 5 × 290 × 2 = 2900. Encoding.ASCII counts non-ASCII characters
                    // as one byte each.
                    var language = (float)(LanguagePack.LanguageName.Contains("中文") ? 2.0 : 1.5);
                    string cell = gridvwRealData.Columns[i].HeaderText + "";
                    int length = Encoding.ASCII.GetBytes(cell).Length;
                    length = length > 5 ? length : 5;
                    sheet.SetColumnWidth(i, (int)(290 * length * language));
                }
                
                
                //============== 步骤3：写入表头 ======================
                var headerRow = sheet.CreateRow(0);//创建第一行,表头
                for (int i = 0; i < gridvwRealData.Columns.Count; i++)
                {
                    var cell = gridvwRealData.Columns[i].HeaderText + "";
                    var headCell = headerRow.CreateCell(i);
                    headCell.SetCellValue(cell);
                    headCell.CellStyle = style;
                }
                sheet.CreateFreezePane(0, 1, 0, 1);//写入数据完成前 保持表头固定在第一行，需要在表头写入之后调用
                //============== 步骤4：写入体 数据 ======================
                #region 不同类型单元格，不同的格式初始化
                var cellStyleInt = workBook.CreateCellStyle();
                // Five shared styles are built once: plain black, bold black, and bold red, orange
                // and blue to match the grid tags.
                cellStyleInt.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleInt.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                var cellStyleIntInt = workBook.CreateFont();
                cellStyleIntInt.Color = NPOI.HSSF.Util.HSSFColor.Black.Index;
                cellStyleInt.SetFont(cellStyleIntInt);

                var cellStyleBold = workBook.CreateCellStyle();
                cellStyleBold.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleBold.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                var cellStyleBoldFont = workBook.CreateFont();
                cellStyleBoldFont.Boldweight = 700;
                cellStyleBoldFont.Color = NPOI.HSSF.Util.HSSFColor.Black.Index;
                cellStyleBold.SetFont(cellStyleBoldFont);

                var cellStyleRedBold = workBook.CreateCellStyle();
                cellStyleRedBold.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleRedBold.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                var cellStyleRedBoldFont = workBook.CreateFont();
                cellStyleRedBoldFont.Color = NPOI.HSSF.Util.HSSFColor.Red.Index;
                cellStyleRedBoldFont.Boldweight = 700;
                cellStyleRedBold.SetFont(cellStyleRedBoldFont);

                var cellStyleOrangeBold = workBook.CreateCellStyle();
                cellStyleOrangeBold.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleOrangeBold.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                var cellStyleOrangeBoldFont = workBook.CreateFont();
                cellStyleOrangeBoldFont.Color = NPOI.HSSF.Util.HSSFColor.Orange.Index;
                cellStyleOrangeBoldFont.Boldweight = 700;
                cellStyleOrangeBold.SetFont(cellStyleOrangeBoldFont);


                var cellStyleblueBold = workBook.CreateCellStyle();
                cellStyleblueBold.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleblueBold.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                var cellStyleblueBoldFont = workBook.CreateFont();
                cellStyleblueBoldFont.Color = NPOI.HSSF.Util.HSSFColor.Blue.Index;
                cellStyleblueBoldFont.Boldweight = 700;
                cellStyleblueBold.SetFont(cellStyleblueBoldFont);
                #endregion

                for (int i = 0; i < gridvwRealData.RowCount; i++)
                {
                    // Each data row is placed after sheet.LastRowNum, which is 0 after the header,
                    // so grid row i lands on sheet row i + 1.
                    var rownum = sheet.LastRowNum;
                    int rowIndex = rownum + 1;
                    var row = sheet.CreateRow(rowIndex);

                    // Untagged cells are bold only when the row's DefaultCellStyle.Tag is "Bold".
                    bool isBold = gridvwRealData.Rows[i].DefaultCellStyle.Tag + "" == "Bold";     //Bold 时粗体，
                    for (int j = 0; j < gridvwRealData.Columns.Count; j++)
                    {
                        var cell = gridvwRealData.Rows[i].Cells[j].Value;
                        var newCell = row.CreateCell(j);
                        // Tags are compared as Color.ToString() strings, the same form the
                        // double-click handler stores. An unrecognised tag falls back to the row's
                        // plain or bold style.
                        if (gridvwRealData.Rows[i].Cells[j].Style.Tag != null)
                        {
                            if (gridvwRealData.Rows[i].Cells[j].Style.Tag + "" == Color.Red + "") newCell.CellStyle = cellStyleRedBold; //画红色单元格
                            else if (gridvwRealData.Rows[i].Cells[j].Style.Tag + "" == Color.Orange + "") newCell.CellStyle = cellStyleOrangeBold; //画橙色单元格
                            else if (gridvwRealData.Rows[i].Cells[j].Style.Tag + "" == Color.DodgerBlue + "") newCell.CellStyle = cellStyleblueBold; //画蓝色单元格
                            else newCell.CellStyle = isBold ? cellStyleBold : cellStyleInt;
                        }
                        else newCell.CellStyle = isBold ? cellStyleBold : cellStyleInt;//常规单元格 常规格式

                        //调整到合适的宽度
                        var language = (float)(LanguagePack.LanguageName.Contains("中文") && j > 6 && j < 10 ? 2.5 : 1);
                        // Data width uses a factor of 2.5 only for Chinese in columns 7 to 9, and
                        // 1 otherwise. Column 0 gets 10 extra, and the width only ever grows. For
                        // example, a 19-character value in column 0 gives (19 + 10) × 290 = 8410.
                        int length = Encoding.ASCII.GetBytes((cell + "")).Length;//获得字符串长度
                        length = length > 5 ? length : 5;//最短宽度
                        if (j == 0) length = length + 10; //允许日期比较大 宽度也可以大一些
                        int curWidth = (int)(290 * length * language);
                        int locWidth = (int)sheet.GetColumnWidth(j);
                        if (curWidth > locWidth)//只增加宽度，不减小宽度
                            sheet.SetColumnWidth(j, curWidth);

                        // Columns 0 to 3 always stay text. From column 4 on, a value that parses
                        // as a double with the current culture is stored as a number, so "3.25"
                        // becomes 3.25 while "--" stays text. row.Cells[j] is newCell, because the
                        // cells are created in order.
                        if (j > 3 && double.TryParse(cell + "", out double val)) //数值兼容
                        {
                            newCell.SetCellType(NPOI.SS.UserModel.CellType.Numeric);
                            row.Cells[j].SetCellValue(val);
                        }
                        else
                        {
                            newCell.SetCellType(NPOI.SS.UserModel.CellType.String);
                            row.Cells[j].SetCellValue(cell + "");//其它普通字符串
                        }
                    }
                }
                });

                //============== 步骤3：保存 ======================
                var fs = System.IO.File.OpenWrite(FileName);
                // The workbook is written from the worker thread once the Invoke has finished
                // filling the sheet.
                workBook.Write(fs);//向打开的这个xls文件中写入数据
                fs.Close();
                fs.Dispose();
                #endregion

                // Shows the success message, then closes it after 500 ms.
                WaitingShow(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(39.1, "保存EXCEL成功"));
                WaitingClose(500);
            }));
            myFun.Start();
        }

        /// <summary>
        /// 显示版本与条码
        /// </summary>

        private void lblBarcode_DoubleClick(object sender, EventArgs e)
        {
            // Copies the label value to the clipboard only when it is not blank. The message adds
            // a Chinese or English suffix depending on the loaded language.
            if (string.IsNullOrEmpty(lblBarcode.Text.Trim())) return;
            Clipboard.Clear();
            Clipboard.SetDataObject(lblBarcode.Text);
            WaitingShowThenClose(EnumObj.ImgType.Ok, lblBarcodelbl.Text + lblBarcode.Text + (LanguagePack.LanguageName.Contains("中文") ? " 复制成功" : " copied"), 500);
        }

        private void lblVersion_DoubleClick(object sender, EventArgs e)
        {
            // The same copy behaviour for the version label, prefixed by its caption label.
            if (string.IsNullOrEmpty(lblVersion.Text.Trim())) return;
            Clipboard.Clear();
            Clipboard.SetDataObject(lblVersion.Text);
            WaitingShowThenClose(EnumObj.ImgType.Ok, lblVersionlbl.Text + lblVersion.Text + (LanguagePack.LanguageName.Contains("中文") ? " 复制成功" : " copied"), 500);
        }

        private void lblButtomSn_DoubleClick(object sender, EventArgs e)
        {
            // The same copy behaviour for the bottom pack S/N label, prefixed by lblMainPackSn.
            if (string.IsNullOrEmpty(lblButtomSn.Text.Trim())) return;
            Clipboard.Clear();
            Clipboard.SetDataObject(lblButtomSn.Text);
            WaitingShowThenClose(EnumObj.ImgType.Ok, lblMainPackSn.Text + lblButtomSn.Text + (LanguagePack.LanguageName.Contains("中文") ? " 复制成功" : " copied"), 500);
        }

        private void btnCutImage_Click(object sender, EventArgs e)
        {
            // An external screenShot.exe under Config\Tools is preferred. The built-in capture
            // runs only when that file is missing or fails to start, and any exception in the
            // whole path is swallowed by the outer catch.
            try
            {
                bool useExe = true;
                var tools = Application.StartupPath + @"\Config\Tools\screenShot.exe";
                if (File.Exists(tools))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(tools);
                    }
                    catch
                    {
                        useExe = false;
                    }
                }
                else
                {
                    useExe = false;
                }

                if (useExe)
                    return;

                var g = Clipboard.GetDataObject();
                if (g.GetDataPresent(DataFormats.Bitmap))
                {
                    Clipboard.Clear();//先清空剪切板的bmp 不然 会发现 prtsc的图片时上一次的截图图片
                }
                Thread.Sleep(50);
                //全屏的位图
                Bitmap screenShot = new Bitmap(Screen.AllScreens[0].Bounds.Width, Screen.AllScreens[0].Bounds.Height);
                Graphics screenShotGraphics = Graphics.FromImage(screenShot);
                screenShotGraphics.CopyFromScreen(new Point(0, 0), new Point(0, 0), new Size(Screen.AllScreens[0].Bounds.Width,
                    Screen.AllScreens[0].Bounds.Height));
              
                // The capture form gets the full-screen bitmap as its background and a reference
                // to this form.
                BmsAutoTest.Frms.Catch catchCore = new BmsAutoTest.Frms.Catch
                {
                    BackgroundImage = screenShot,
                    Text = LanguagePack.LanguageName.Contains("中文") ? " 截 图" : " Screenshot",
                    mainFrm = this
                };
                // The main form is shown again when the capture form returns OK.
                if (catchCore.ShowDialog() == DialogResult.OK)
                {
                    this.Show();
                }
            }
            catch { }
        }

        /// <summary>
        /// The selected item's text sets txtBarcode.MaxLength. A non-numeric item gives 0, which
        /// WinForms treats as no fixed limit.
        /// </summary>
        private void cmbxBarcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            int maxLength;
            int.TryParse((cmbxBarcode.SelectedItem) + "", out maxLength);
            txtBarcode.MaxLength = maxLength;
        }

        /// <summary>
        /// The same for txtPksn. This MaxLength is separate from the _packSnLength check in
        /// txtPackSN_TextChanged.
        /// </summary>
        private void cmbxPksn_SelectedIndexChanged(object sender, EventArgs e)
        {
            int maxLength;
            int.TryParse((cmbxPksn.SelectedItem) + "", out maxLength);
            txtPksn.MaxLength = maxLength;
        }
    }
}
