/*
 * Handles several jobs for the main window: exporting a grid to an .xls workbook with NPOI, saving
 * and loading system parameter selections as XML, opening and closing the serial port, switching
 * the UI language, sending manual device commands, pausing and resuming stored-data reading, and
 * checking the admin password. Longer jobs run on a new thread or a pool thread, so each handler
 * returns right after starting its work. Those jobs report progress through WaitingShow and end
 * with WaitingClose. XML export and import both use the parameterText_N naming of the combo boxes,
 * which InitSystemParams pairs with their labels. Manual commands are skipped while
 * _isManualRequesting is set, and stored-data reading is paused and resumed through
 * Event_StorageReadPause together with the IsStorageReadPaused and _isStoreReading flags.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriRen;
using LorroRix;
using telreZo.Common;
using System.Threading;
using System.Data.OleDb;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using System.Drawing;
using NPOI.HSSF.UserModel;
using System.Text;
using System.Linq;
using System.Xml;

namespace TelreZo
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Asks for a target .xls file, then builds and writes the workbook on a new thread. It
        /// writes one bold header row and then one row per grid row, widening each column as it
        /// goes. isStorageData moves the time column from index 0 to index 1 and makes column 0
        /// take the width computed for each row.
        /// </summary>
        public void DataToExcel(DataGridView mDataView, bool isStorageData=false)
        {
            string sheetName;
            string FileName;
            // The suggested file name is the part of the version label after the first '-' plus
            // the tab title with spaces and dots removed. A label with no '-' leaves the
            // suggestion empty.
            string[] ver = lblVersion.Text.Split('-');
            string strDataName = "";
            if (ver.Length > 1)
            { strDataName = ver[1].Trim() + tabPage2.Text.Replace(" ", "").Replace(".", ""); }

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = LanguagePack.GetLanguageText(37, "保存EXECL文件"),
                Filter = LanguagePack.GetLanguageText(38, "EXECL文件") + @"(*.xls) |*.xls",
                FilterIndex = 1,
                FileName = strDataName
            };
            DialogResult result = saveFileDialog.ShowDialog();
            if (result != DialogResult.OK) { return; }

            FileName = saveFileDialog.FileName;
            // File.OpenWrite below does not truncate, so the old file is deleted first. Otherwise
            // a shorter new workbook would leave the old file's trailing bytes behind.
            if (File.Exists(FileName)) File.Delete(FileName);
            // The sheet is named after the chosen file without its ".xls" extension. The name is
            // taken here on the UI thread, before the worker starts.
            sheetName = Path.GetFileName(FileName).Replace(".xls", "");

            // Once this thread starts the method returns. The wait display, the workbook build and
            // the final "saved" message all happen on this worker thread.
            Thread th = new Thread(delegate (object _)
            {
                string waitingShow = LanguagePack.GetLanguageText(592, "正在执行中，请稍候...");
                WaitingShow(EnumObj.ImgType.Loading, waitingShow);
                Thread.Sleep(500);
                IWorkbook workbook = new HSSFWorkbook();
                // The header style is left-aligned, vertically centred and bold. It is shared by
                // every header cell instead of being created once per cell.
                ICellStyle cellStyleHC = workbook.CreateCellStyle();
                cellStyleHC.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleHC.VerticalAlignment = VerticalAlignment.Center;

                IFont fontHC = workbook.CreateFont();
                fontHC.Boldweight = (short)FontBoldWeight.Bold;
                cellStyleHC.SetFont(fontHC);

                ISheet sheet;
                // If NPOI rejects the file-derived name as a sheet name, the sheet is named
                // "Sheet1" instead.
                try { sheet = workbook.CreateSheet(sheetName); }
                catch (Exception) { sheet = workbook.CreateSheet("Sheet1"); }

                // Initial widths come from header text length in units of 290, scaled by 2 when
                // the language name contains the Chinese marker and by 1.5 otherwise. For example,
                // a 7-character header under that language gets 290 * 7 * 2 = 4060.
                for (int i = 0; i < mDataView.Columns.Count; i++)
                {
                    float iTitle = LanguagePack.LanguageName.Contains("中文") ? 2 : 1.5f;
                    string columnName = mDataView.Columns[i].HeaderText ?? "";
                    // ASCII encoding turns each non-ASCII character into a single byte, so this
                    // counts characters, not display width. Lengths under 5 are raised to 5, so a
                    // 2-letter header in other languages still gets 290 * 5 * 1.5 = 2175.
                    int length = Encoding.ASCII.GetBytes(columnName).Length;
                    length = length > 5 ? length : 5;
                    sheet.SetColumnWidth(i, (int)(290 * length * iTitle));

                }

                // The header always occupies row 0, so data rows start at index 1.
                IRow headerRow = sheet.CreateRow(0);

                for (int j = 0; j < mDataView.Columns.Count; ++j)
                {
                    string columnName = mDataView.Columns[j].HeaderText ?? "";
                    ICell headerCell = headerRow.CreateCell(j);
                    headerCell.SetCellValue(columnName);
                    headerCell.CellStyle = cellStyleHC;
                }

                // Freezes the first row so the headers stay visible while scrolling.
                sheet.CreateFreezePane(0, 1, 0, 1);

                ICellStyle cellStyleNormal = workbook.CreateCellStyle();
                cellStyleNormal.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleNormal.VerticalAlignment = VerticalAlignment.Center;

                IFont fontNormal = workbook.CreateFont();
                fontNormal.Color = HSSFColor.Black.Index;
                cellStyleNormal.SetFont(fontNormal);

                // Both data styles share the same alignment and differ only in font colour: black
                // for normal rows, red for alert rows.
                ICellStyle cellStyleAlert = workbook.CreateCellStyle();
                cellStyleAlert.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                cellStyleAlert.VerticalAlignment = VerticalAlignment.Center;

                IFont fontAlert = workbook.CreateFont();
                fontAlert.Color = HSSFColor.Red.Index;
                cellStyleAlert.SetFont(fontAlert);

                for (int i = 0; i < mDataView.Rows.Count; ++i)
                {
                    // LastRowNum is 0 right after the header row is created, so the first grid row
                    // becomes sheet row 1 and each later row lands one below the previous one.
                    int count = sheet.LastRowNum;
                    int rowIndex = count + 1;
                    IRow dataRow = sheet.CreateRow(rowIndex);
                    bool onValueAlert = false;
                    for (int j = 0; j < mDataView.Columns.Count; j++)
                    {
                        string cellText = mDataView.Rows[i].Cells[j].Value + "";
                        object tag = mDataView.Columns[j].Tag;
                        // A row is flagged when any column whose Tag is 128, 130 or 131 has
                        // non-empty text in that row. The cast requires every non-null column Tag
                        // to be a boxed double.
                        if (tag != null && !string.IsNullOrEmpty(cellText) && ((double)tag == 128 || (double)tag == 130 || (double)tag == 131))
                        {
                            onValueAlert = true;
                        }
                    }
                    for (int j = 0; j < mDataView.Columns.Count; j++)
                    {
                        object obj = mDataView.Rows[i].Cells[j].Value;
                        ICell newCell = dataRow.CreateCell(j);
                        // The alert decision covers the whole row, so every cell of a flagged row
                        // gets the red style, not only the cell that triggered it.
                        newCell.CellStyle = onValueAlert ? cellStyleAlert : cellStyleNormal;
                        // Columns 7 to 9 get a 2.5 width factor under the Chinese language name.
                        // All other data cells use a factor of 1.
                        float iTitle = (LanguagePack.LanguageName.Contains("中文") && j > 6 && j < 10) ? 2.5f : 1;
                        int length = Encoding.ASCII.GetBytes(obj + "").Length;
                        length = length > 5 ? length : 5;
                        // The time column is widened by 10 characters. For example, a 4-character
                        // value is first raised to 5 and then to 15, giving 290 * 15 = 4350.
                        bool isTimeColumn = !isStorageData && j == 0 || isStorageData && j == 1;
                        if (isTimeColumn)
                        {
                            length += 10;
                        }
                        int newColumnWidth = (int)(290 * length * iTitle);
                        int columnWidth = (int)sheet.GetColumnWidth(j);
                        // Columns only grow from their current width, except storage column 0,
                        // which is reset on every row. Its final width is therefore the one
                        // computed for the last row.
                        if (newColumnWidth > columnWidth || (isStorageData && j == 0))
                        { sheet.SetColumnWidth(j, newColumnWidth); }

                        double doubleResult;
                        // Column 0 is always written as text. Any other cell whose text parses as
                        // a double becomes a numeric cell, and everything else stays a string.
                        if (j > 0 && double.TryParse(obj + "", out doubleResult))
                        {
                            newCell.SetCellType(CellType.Numeric);
                            dataRow.Cells[j].SetCellValue(doubleResult);
                        }
                        else
                        {
                            newCell.SetCellType(CellType.String);
                            dataRow.Cells[j].SetCellValue(obj + "");
                        }
                    }
                }

                // The file was deleted before the dialog closed, so this creates a fresh file. The
                // stream is closed right after the workbook has been written.
                FileStream stream = File.OpenWrite(FileName);
                workbook.Write(stream);
                stream.Close();
                stream.Dispose();

                string okMessage = LanguagePack.GetLanguageText(39.1, "保存EXCEL成功");
                WaitingShow(EnumObj.ImgType.Ok, okMessage);
                // Closes the wait display 500 ms after the success message. No catch surrounds the
                // export, so a failure before this point leaves no success message.
                WaitingClose(500);
            });
            th.Start();
        }

        #region 关于BMS系统参数
        /// <summary>
        /// Pairs each parameter combo box with its label in a fixed list. Export writes parameters
        /// in this order, which is not numeric (24, 25, 32 to 37, 26 to 29, and so on).
        /// </summary>
        private List<telreZo.Common.SystemParams> InitSystemParams()
        {
            List<SystemParams> result = new List<SystemParams>();
            SystemParams param1 = new SystemParams();
            param1.ComboBox = parameterText_1;
            param1.Label = label93;
            result.Add(param1);

            SystemParams param2 = new SystemParams();
            param2.ComboBox = parameterText_2;
            param2.Label = label94;
            result.Add(param2);

            SystemParams param3 = new SystemParams();
            param3.ComboBox = parameterText_3;
            param3.Label = label95;
            result.Add(param3);

            SystemParams param4 = new SystemParams();
            param4.ComboBox = parameterText_4;
            param4.Label = label187;
            result.Add(param4);

            SystemParams param5 = new SystemParams();
            param5.ComboBox = parameterText_5;
            param5.Label = label189;
            result.Add(param5);

            SystemParams param6 = new SystemParams();
            param6.ComboBox = parameterText_6;
            param6.Label = label190;
            result.Add(param6);

            SystemParams param7 = new SystemParams();
            param7.ComboBox = parameterText_7;
            param7.Label = label191;
            result.Add(param7);

            SystemParams param8 = new SystemParams();
            param8.ComboBox = parameterText_8;
            param8.Label = label188;
            result.Add(param8);

            SystemParams param9 = new SystemParams();
            param9.ComboBox = parameterText_9;
            param9.Label = label193;
            result.Add(param9);

            SystemParams param10 = new SystemParams();
            param10.ComboBox = parameterText_10;
            param10.Label = label194;
            result.Add(param10);

            SystemParams param11 = new SystemParams();
            param11.ComboBox = parameterText_11;
            param11.Label = label195;
            result.Add(param11);

            SystemParams param12 = new SystemParams();
            param12.ComboBox = parameterText_12;
            param12.Label = label192;
            result.Add(param12);

            SystemParams param13 = new SystemParams();
            param13.ComboBox = parameterText_13;
            param13.Label = label197;
            result.Add(param13);

            SystemParams param14 = new SystemParams();
            param14.ComboBox = parameterText_14;
            param14.Label = label198;
            result.Add(param14);

            SystemParams param15 = new SystemParams();
            param15.ComboBox = parameterText_15;
            param15.Label = label199;
            result.Add(param15);

            SystemParams param16 = new SystemParams();
            param16.ComboBox = parameterText_16;
            param16.Label = label196;
            result.Add(param16);

            SystemParams param17 = new SystemParams();
            param17.ComboBox = parameterText_17;
            param17.Label = label109;
            result.Add(param17);

            SystemParams param18 = new SystemParams();
            param18.ComboBox = parameterText_18;
            param18.Label = label110;
            result.Add(param18);

            SystemParams param19 = new SystemParams();
            param19.ComboBox = parameterText_19;
            param19.Label = label111;
            result.Add(param19);

            SystemParams param20 = new SystemParams();
            param20.ComboBox = parameterText_20;
            param20.Label = label105;
            result.Add(param20);

            SystemParams param21 = new SystemParams();
            param21.ComboBox = parameterText_21;
            param21.Label = label106;
            result.Add(param21);

            SystemParams param22 = new SystemParams();
            param22.ComboBox = parameterText_22;
            param22.Label = label107;
            result.Add(param22);

            SystemParams param23 = new SystemParams();
            param23.ComboBox = parameterText_23;
            param23.Label = label104;
            result.Add(param23);


            SystemParams param24 = new SystemParams();
            param24.ComboBox = parameterText_24;
            param24.Label = label96;
            result.Add(param24);

            SystemParams param25 = new SystemParams();
            param25.ComboBox = parameterText_25;
            param25.Label = label97;
            result.Add(param25);

            SystemParams param32 = new SystemParams();
            param32.ComboBox = parameterText_32;
            param32.Label = label108;
            result.Add(param32);

            SystemParams param33 = new SystemParams();
            param33.ComboBox = parameterText_33;
            param33.Label = label112;
            result.Add(param33);

            SystemParams param34 = new SystemParams();
            param34.ComboBox = parameterText_34;
            param34.Label = label113;
            result.Add(param34);

            SystemParams param35 = new SystemParams();
            param35.ComboBox = parameterText_35;
            param35.Label = label114;
            result.Add(param35);

            SystemParams param36 = new SystemParams();
            param36.ComboBox = parameterText_36;
            param36.Label = label115;
            result.Add(param36);

            SystemParams param37 = new SystemParams();
            param37.ComboBox = parameterText_37;
            param37.Label = label116;
            result.Add(param37);

            SystemParams param26 = new SystemParams();
            param26.ComboBox = parameterText_26;
            param26.Label = label99;
            result.Add(param26);

            SystemParams param27 = new SystemParams();
            param27.ComboBox = parameterText_27;
            param27.Label = label98;
            result.Add(param27);

            SystemParams param28 = new SystemParams();
            param28.ComboBox = parameterText_28;
            param28.Label = label101;
            result.Add(param28);

            SystemParams param29 = new SystemParams();
            param29.ComboBox = parameterText_29;
            param29.Label = label100;
            result.Add(param29);

            SystemParams param38 = new SystemParams();
            param38.ComboBox = parameterText_38;
            param38.Label = label120;
            result.Add(param38);

            SystemParams param39 = new SystemParams();
            param39.ComboBox = parameterText_39;
            param39.Label = label121;
            result.Add(param39);

            SystemParams param40 = new SystemParams();
            param40.ComboBox = parameterText_40;
            param40.Label = label122;
            result.Add(param40);

            SystemParams param41 = new SystemParams();
            param41.ComboBox = parameterText_41;
            param41.Label = label117;
            result.Add(param41);

            SystemParams param42 = new SystemParams();
            param42.ComboBox = parameterText_42;
            param42.Label = label118;
            result.Add(param42);

            SystemParams param43 = new SystemParams();
            param43.ComboBox = parameterText_43;
            param43.Label = label119;
            result.Add(param43);

            SystemParams param30 = new SystemParams();
            param30.ComboBox = parameterText_30;
            param30.Label = label103;
            result.Add(param30);

            SystemParams param31 = new SystemParams();
            param31.ComboBox = parameterText_31;
            param31.Label = label102;
            result.Add(param31);
            SystemParams param53 = new SystemParams();
            param53.ComboBox = parameterText_53;
            param53.Label = label214;
            result.Add(param53);
            // Without _hasMosTemp, the list stops after parameter 53. Parameters 44 to 52 and the
            // start-current pair are then neither exported nor listed.
            if (!_hasMosTemp) return result;

            SystemParams param44 = new SystemParams();
            param44.ComboBox = parameterText_44;
            param44.Label = label206;
            result.Add(param44);
            SystemParams param45 = new SystemParams();
            param45.ComboBox = parameterText_45;
            param45.Label = label207;
            result.Add(param45);
            SystemParams param46 = new SystemParams();
            param46.ComboBox = parameterText_46;
            param46.Label = label208;
            result.Add(param46);

            SystemParams param47 = new SystemParams();
            param47.ComboBox = parameterText_47;
            param47.Label = label137;
            result.Add(param47);

            SystemParams param48 = new SystemParams();
            param48.ComboBox = parameterText_48;
            param48.Label = label138;
            result.Add(param48);

            SystemParams param49 = new SystemParams();
            param49.ComboBox = parameterText_49;
            param49.Label = label139;
            result.Add(param49);

            SystemParams param50 = new SystemParams();
            param50.ComboBox = parameterText_50;
            param50.Label = label135;
            result.Add(param50);

            SystemParams param51 = new SystemParams();
            param51.ComboBox = parameterText_51;
            param51.Label = label136;
            result.Add(param51);

            SystemParams param52 = new SystemParams();
            param52.ComboBox = parameterText_52;
            param52.Label = label141;
            result.Add(param52);

            // Only this entry sets ControlFrom explicitly. It uses its own combo box instead of
            // the parameterText_N naming.
            SystemParams startCurrentParam = new SystemParams();
            startCurrentParam.ComboBox = cmbxStartCurrent;
            startCurrentParam.Label = lblStartCurrent;
            startCurrentParam.ControlFrom = EnumObj.ParamsType.SystemParams;
            result.Add(startCurrentParam);

            return result;
        }

        /// <summary>
        /// 导出系统参数文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParamsExport_Click(object sender, EventArgs e)
        {
            // Export is refused with a warning when IsRangePass reports invalid input, before any
            // dialog opens.
            if (!IsRangePass())
            {
                string warningText = "(*)" + LanguagePack.GetLanguageText(504.1, "输入有误");
                WaitingShowThenClose(EnumObj.ImgType.Warning, warningText, 1000);
                return;
            }
            // The suggested name is the parameter tab title followed by the current time in
            // parentheses in the form yyyy-MM-dd HHmmss.
            SaveFileDialog sfd = new SaveFileDialog()
            {
                Title = LanguagePack.GetLanguageText(137, "保存xml文件"),
                Filter = LanguagePack.GetLanguageText(138, "xml文件") + @"(*.xml) |*.xml ",
                FilterIndex = 1,
                FileName = tabpgParamsSetting.Text + "(" + DateTime.Now.ToString("yyyy-MM-dd HHmmss") + ")"
            };

            DialogResult result = sfd.ShowDialog(this);
            if (result != DialogResult.OK) return;

            // The control list is built on the UI thread before the pool work item is queued. The
            // work item then reads the controls through UiMethod helpers.
            List<SystemParams> paramsControlList = InitSystemParams();
            ThreadPool.QueueUserWorkItem(delegate (object _)
            {
                try
                {

                    WaitingShow(EnumObj.ImgType.Loading, LanguagePack.GetLanguageText(592, "正在执行中，请..."));
                    Thread.Sleep(500);

                    string inputPath = sfd.FileName;

                    XmlDocument xmlDoc = new XmlDocument();
                    XmlDeclaration xmldecl;
                    xmldecl = xmlDoc.CreateXmlDeclaration("1.0", null, null);
                    xmlDoc.AppendChild(xmldecl);

                    // Produces a DocumentElement root holding one Param element per written
                    // parameter. Each Param's text is the selected combo item, with Index and Name
                    // attributes.
                    XmlElement parameters = xmlDoc.CreateElement("", "DocumentElement", "");
                    xmlDoc.AppendChild(parameters);
                    foreach (SystemParams sp in paramsControlList)
                    {
                        // Entries whose ControlFrom is not SystemParams are skipped, as are
                        // entries for which UiMethod.GetControlBool returns false.
                        if (sp.ControlFrom != EnumObj.ParamsType.SystemParams || !UiMethod.GetControlBool(sp.ComboBox, 1))
                        { continue; }

                        XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, "Param", "");
                        node.InnerText = UiMethod.GetComboxSelectedItem(sp.ComboBox);
                        parameters.AppendChild(node);

                        XmlAttribute positionAttr = xmlDoc.CreateAttribute("Index");
                        // Index is the combo box name with the "parameterText_" prefix removed,
                        // for example "12" for parameterText_12. Import rebuilds the control name
                        // from it.
                        positionAttr.Value = sp.ComboBox.Name.Replace("parameterText_", "");
                        if (node.Attributes == null) continue;
                        node.Attributes.Append(positionAttr);


                        XmlAttribute nameAttr = xmlDoc.CreateAttribute("Name");
                        nameAttr.Value = UiMethod.GetControlText(sp.Label);
                        node.Attributes.Append(nameAttr);
                    }
                    // Saves to the chosen path. Any exception in the work item shows the failure
                    // message instead, and the wait display closes after 1000 ms either way.
                    xmlDoc.Save(inputPath);

                    WaitingShow(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(593, "全部完成"));

                }
                catch
                {
                    WaitingShow(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(65, "操作失败"));
                }
                finally
                {
                    WaitingClose(1000);
                }
            });
            Thread.Sleep(1);
        }

        /// <summary>
        /// 导入BMS系统参数文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParamsImport_Click(object sender, EventArgs e)
        {

            // The open dialog starts in the process's current directory and restores it afterwards
            // because RestoreDirectory is set.
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                InitialDirectory = Environment.CurrentDirectory,
                Filter = LanguagePack.GetLanguageText(138, "xml文件") + @"(*.xml)|*.xml",
                RestoreDirectory = true,
                FilterIndex = 1
            };
            DialogResult result = openFileDialog.ShowDialog(this);
            if (result != DialogResult.OK) return;
            Thread th = new Thread(delegate (object _)
            {

                try
                {
                    WaitingShow(EnumObj.ImgType.Loading, LanguagePack.GetLanguageText(592, "正在执行中，请..."));
                    XmlDocument xmlDoc = new XmlDocument();
                    // The XML is loaded and applied on a new thread. A file that is not
                    // well-formed throws here and ends in the failure message.
                    xmlDoc.Load(openFileDialog.FileName);
                    XmlElement nodes = xmlDoc.DocumentElement;

                    if (nodes != null)
                    {
                        // "//Param" matches Param elements at any depth, not only direct children
                        // of the root.
                        XmlNodeList nodeList = nodes.SelectNodes("//Param");
                        if (nodeList != null)
                            foreach (XmlNode node in nodeList)
                            {
                                if (node.Attributes == null) continue;
                                // A Param without an Index attribute makes this lookup throw. The
                                // catch then shows the failure message, and the remaining nodes
                                // are not applied.
                                string controlName = "parameterText_" + node.Attributes["Index"].Value;
                                string text = node.InnerText;
                                // Searches tbpnlParamsAll recursively. An Index that names no
                                // control there is skipped without a message.
                                Control[] cbx = tbpnlParamsAll.Controls.Find(controlName, true);
                                if (cbx.Length > 0)
                                {
                                    SetParamComboBox(cbx[0] as ComboBox, text);
                                }
                            }
                    }
                    Thread.Sleep(800);
                    WaitingShow(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(593, "全部完成"));
                }
                catch
                {
                    WaitingShow(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(65, "操作失败"));
                }
                finally
                {
                    WaitingClose(500);
                }
            });
            th.Start();


        }

        #endregion

        /// <summary>
        /// 操作串口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenCloseSerialPort_Click(object sender, EventArgs e)
        {
            // The port state is read from the button caption. The localized "close port" text
            // means the port is open, so a click closes it.
            if (btnOpenOrClose.Text == LanguagePack.GetLanguageText(2, "关闭串口"))
            {
                OpenOrClosePort(false, true);
                return;
            }
            if (cmbPort.SelectedIndex < 0)
            {
                frmDialog = UiMethod.MessageBox(this, LanguagePack.GetLanguageText(7, "没有串口..."));
                return;
            }
            // Listening starts on a pool thread only after the port opened successfully.
            if (!OpenOrClosePort(true, true)) return;
            ThreadPool.QueueUserWorkItem(delegate (object _) { StartOrStopListen(true); });
        }

        /// <summary>
        /// 尝试连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTryConnect_Click(object sender, EventArgs e)
        {
            // The port search waits for replies, so it runs off the UI thread, as the auto-connect
            // of Form1_Load does.
            ThreadPool.QueueUserWorkItem(delegate (object _) { TryConnected(); });
        }

        /// <summary>
        /// 语言选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picLanguage_Click(object sender, EventArgs e)
        {
            // The menu is rebuilt on every click, so it always lists the current LanguageNameList.
            // It opens just below the language picture.
            ctxtMspLanguage.Items.Clear();
            foreach (string name in LanguagePack.LanguageNameList)
            {
                ctxtMspLanguage.Items.Add(name, null, tsmiLanguage_Click);
            }
            ctxtMspLanguage.Show(picLanguage, 0, picLanguage.Height);
        }

        /// <summary>
        /// 保存所选语言并重新加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiLanguage_Click(object sender, EventArgs e)
        {
            // Stores the clicked item's text as the chosen language, then reloads the settings so
            // the new language takes effect.
            new UpperDal().LanguageSetting(((ToolStripItem)sender).Text);
            LoadUpperSetting();
        }


        private bool OpenOrClosePort(bool toOpen, bool isShowMsg)
        {
            // Calls from other threads are re-invoked synchronously on the UI thread, and the
            // boolean result is passed back to the caller.
            if (btnOpenOrClose.InvokeRequired)
            {
                OpenOrClosePortCallBack callback = OpenOrClosePort;
                return (bool)Invoke(callback, toOpen, isShowMsg);
            }
            // Both counters are reset whether the port is being opened or closed.
            UiRefreshNum = 0;
            _bmsWriteTimeNum = 0;
            if (!toOpen)
            {
                // Monitoring stops before the port closes. The port and baud selectors are
                // re-enabled only on close.
                MonitorStop(false);
                SerialPortClose();
                LanguagePack.GetLanguageText(1, "打开串口", btnOpenOrClose);
                btnOpenOrClose.BackColor = Color.OrangeRed;
                cmbPort.Enabled = true;
                cmbBaudRate.Enabled = true;
                IsPortOpen = false;
                LanguagePack.GetLanguageText(2.1, "串口已关闭", prBar);
                return true;
            }
            string strInfo = "";
            // The port name is taken from the selected item, so a missing selection gives an empty
            // name.
            _portName = cmbPort.SelectedItem + "";
            if (SerialPortOpen(ref strInfo))
            {
                LanguagePack.GetLanguageText(2, "关闭串口", btnOpenOrClose);
                btnOpenOrClose.BackColor = Color.Green;
                cmbPort.Enabled = false;
                cmbBaudRate.Enabled = false;
                IsPortOpen = true;
                LanguagePack.GetLanguageText(1.1, "串口已打开", prBar);
                return true;
            }
            // On failure, the detail text from SerialPortOpen is shown under the generic failure
            // message only when isShowMsg is set. The method returns false either way.
            if (isShowMsg)
            {
                string operationFailed = LanguagePack.GetLanguageText(65, "操作失败");
                WaitingShowThenClose(EnumObj.ImgType.Warning, operationFailed + "\r\n" + strInfo, 1500);
            }
            return false;
        }

        #region 手动发送命令操作

        private void button9_Click(object sender, EventArgs e)
        {
            // Ignored while another manual request is in progress.
            if (_isManualRequesting) return;
            byte[] infoBytes = new byte[1];
            infoBytes[0] = 1;
            FrameInfo fmInfo = new FrameInfo()
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = infoBytes,
                Adr = 0,
                Cmd = 255
            };
            Thread th = new Thread(delegate (object _)
            {
                // The clicked button is passed along, so sender must be a Button.
                ManualSendCmd((Button)sender, fmInfo);
            });
            th.Start();
            Thread.Sleep(1);
        }

        private void btnCharMos_Click(object sender, EventArgs e)
        {
            // The button Tag holds a state string. A Tag of exactly "120" sends command 154 with
            // byte 0 (the array starts zeroed), and any other Tag sends byte 1.
            if (btnCharMos.Tag + "" == "120")
            {
                byte[] data = new byte[1];
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(154, 0, data, null);
                });
                Thread.Sleep(1);
            }
            else
            {
                byte[] data = new byte[1];
                data[0] = 1;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(154, 0, data, null);
                });
                Thread.Sleep(1);
            }
        }
        private void btnDisCharMos_Click(object sender, EventArgs e)
        {
            // Matches any Tag starting with "120". That case sends command 155 with byte 0, and
            // any other Tag sends byte 1.
            if ((btnDisCharMos.Tag + "").StartsWith("120"))
            {
                byte[] data = new byte[1];
                data[0] = 0;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(155, 0, data, null);
                });
                Thread.Sleep(1);
            }
            else
            {
                byte[] data = new byte[1];
                data[0] = 1;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(155, 0, data, null);
                });
            }
        }
        private void btnAudioAlarm_Click(object sender, EventArgs e)
        {
            // Command 153 carries byte 13 when the Tag starts with "120", and byte 12 otherwise.
            if ((btnAudioAlarm.Tag + "").StartsWith("120"))
            {
                byte[] data = new byte[1];
                data[0] = 13;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(153, 0, data, null);
                });
                Thread.Sleep(1);
            }
            else
            {
                byte[] data = new byte[1];
                data[0] = 12;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(153, 0, data, null);
                });
                Thread.Sleep(1);
            }
        }
        private void btnLimit_Click(object sender, EventArgs e)
        {
            // Uses exact equality with "120", unlike the prefix test of the alarm buttons. It
            // sends 10 or 11 with command 153.
            if (btnLimit.Tag + "" == "120")
            {
                byte[] data = new byte[1];
                data[0] = 10;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(153, 0, data, null);
                });
                Thread.Sleep(1);
            }
            else
            {
                byte[] data = new byte[1];
                data[0] = 11;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(153, 0, data, null);
                });
                Thread.Sleep(1);
            }
        }
        private void btnLightAlarm_Click(object sender, EventArgs e)
        {
            // Command 153 carries byte 6 when the Tag starts with "120", and byte 7 otherwise.
            if ((btnLightAlarm.Tag + "").StartsWith("120"))
            {
                byte[] data = new byte[1];
                data[0] = 6;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(153, 0, data, null);
                });
                Thread.Sleep(1);
            }
            else
            {
                byte[] data = new byte[1];
                data[0] = 7;
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    ControlerSendCmd(153, 0, data, null);
                });
                Thread.Sleep(1);
            }
        }
        /// <summary>
        /// Always sends command 156 with byte 1 and has no toggle state.
        /// </summary>
        private void btnSleep_Click(object sender, EventArgs e)
        {
            byte[] data = new byte[1];
            data[0] = 1;
            ThreadPool.QueueUserWorkItem(delegate (object _)
            {
                ControlerSendCmd(156, 0, data, null);
            });
            Thread.Sleep(1);
        }

        #endregion

        #region 批量zip读取

        /// <summary>
        /// 暂停或继续储存数据
        /// </summary>
        private void StorageReadPauseOrContinue()
        {
            // When paused, the first branch resumes: it pauses monitoring, sets the read flag,
            // clears the pause flag and only then releases the waiting reader through the event
            // (a reader released first still sees the pause and sends its request over and over).
            if (IsStorageReadPaused)
            {
                MonitorPause();
                SetGroupBox15Enabled(false);
                _isStoreReading = true;
                IsStorageReadPaused = false;
                Event_StorageReadPause.Set();
                LanguagePack.GetLanguageText(596, "暂停", btnStorePause);
            }
            else
            {
                // Pausing resets the event first, so the reader blocks at its next wait. It then
                // sets the flags and waits 50 ms before re-enabling the controls, showing
                // "continue" and resuming monitoring.
                Event_StorageReadPause.Reset();
                IsStorageReadPaused = true;
                _isStoreReading = false;
                Thread.Sleep(50);
                SetGroupBox15Enabled(true);
                LanguagePack.GetLanguageText(597, "继续", btnStorePause);
                UiMethod.SetControlEnabled(btnStorePause, true);
                LanguagePack.GetLanguageText(596, "暂停", lblStoreMsg);
                UiMethod.SetControlForeColor(lblStoreMsg, System.Drawing.Color.Red);
                MonitorContinue();

            }
        }

        private void btnStorePause_Click(object sender, EventArgs e)
        {
            StorageReadPauseOrContinue();
        }
        #endregion

        #region 读取储存数据


        /// <summary>
        /// Sends read command 177 to address 0 with no payload.
        /// </summary>
        private void btnBMStimeRead_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;
            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Read,
                InfoBytes = null,
                Adr = 0,
                Cmd = 177
            };

            Thread th = new Thread(delegate (object _)
            {
                ManualSendCmd((Button)sender, fmInfo);
            });
            th.Start();
            Thread.Sleep(1);
        }

        private void btnBMStimeWrite_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;
            // The six bytes are the year minus 2000, then month, day, hour, minute and second.
            // CmdTime keeps the same instant the bytes were built from.
            byte[] setTime = new byte[6];
            DateTime now = DateTime.Now;
            setTime[0] = (byte)(now.Year - 2000);
            setTime[1] = (byte)now.Month;
            setTime[2] = (byte)now.Day;
            setTime[3] = (byte)now.Hour;
            setTime[4] = (byte)now.Minute;
            setTime[5] = (byte)now.Second;
            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = setTime,
                Adr = 0,
                Cmd = 178,
                CmdTime = now
            };

            Thread th = new Thread(delegate (object _)
            {
                ManualSendCmd((Button)sender, fmInfo);
            });
            th.Start();
            Thread.Sleep(1);
        }

        private void button10_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;
            // A warning is shown and nothing is sent when no value is selected.
            if (comboBox4.SelectedItem == null)
            {
                WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(140, "请选择串数"), 500);
                return;
            }
            byte[] infoBytes = new byte[1];
            // Convert.ToByte throws for a selected item outside 0 to 255 or not convertible to a
            // number.
            infoBytes[0] = Convert.ToByte(comboBox4.SelectedItem);
            FrameInfo fmInfo = new FrameInfo()
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Write,
                InfoBytes = infoBytes,
                Adr = 0,
                Cmd = 180
            };
            Thread th = new Thread(delegate (object _)
            {
                ManualSendCmd((Button)sender, fmInfo);
            });
            th.Start();
            Thread.Sleep(1);

        }
        #endregion

        #region 电池了容量

        private void btn_ReadBatteryCapacity_Click(object sender, EventArgs e)
        {
            if (_isManualRequesting) return;
            // Adr is left at its default here, unlike the other manual requests, which set it to
            // 0.
            FrameInfo fmInfo = new FrameInfo
            {
                OperationType = EnumObj.OperationType.Manual,
                PurposeType = EnumObj.PurposeType.Read,
                InfoBytes = null,
                Cmd = 166
            };

            Thread th = new Thread(delegate (object _)
            {
                ManualSendCmd((Button)sender, fmInfo);
            });
            th.Start();
            Thread.Sleep(1);
        }
        //修改密码
        private void btn_ModifyPwd_Click(object sender, EventArgs e)
        {
            // Opens the password dialog modally with the current encryption key.
            UpdatePwdForm frm = new UpdatePwdForm(_encryptKey)
            {
                Owner = this
            };
            frm.ShowDialog();
            if (frm.PwdChanged)
            {
                // Clearing the field raises txt_AdminPwd_TextChanged again, so the login state is
                // worked out afresh for the empty text.
                txt_AdminPwd.Text = "";
                txt_AdminPwd.Focus();
                WaitingShowThenClose(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(59, "操作成功。"), 500);
            }
        }

        private void txt_AdminPwd_TextChanged(object sender, EventArgs e)
        {
            // Runs on every edit of the field. The entry is compared in lower case.
            string sUserPwd = txt_AdminPwd.Text.ToLower();
            Mm adminMm = new Mm();
            IsTemPwd = false;
            // IsLogin first comes from Encryption.IsOK, which also yields the stored account used
            // to pick the user type.
            IsLogin = Encryption.Instance.IsOK(txt_AdminPwd.Text.ToLower(), _encryptKey, out adminMm);
            // This one fixed entry is never treated as a login, even when IsOK accepted it.
            if (sUserPwd == "syrivio")
            {
                IsLogin = false;
            }
            EnumObj.UserType userType = EnumObj.UserType.None;//当前登录用户类型
            if (IsLogin)
            {
                // An account whose UserType string equals User1 maps to User1. Every other
                // accepted account maps to User3.
                userType = adminMm.UserType == EnumObj.UserType.User1.ToString() ? EnumObj.UserType.User1 : EnumObj.UserType.User3;
            }
            else
            {
                // Only when the stored check fails and the entry has at least 5 characters is it
                // compared with the time-based codes. Only a 5-character entry can match.
                if (!string.IsNullOrEmpty(sUserPwd) && sUserPwd.Length >= 5)
                {
                    // Each code is the first 5 characters of the DES encryption of the time
                    // formatted "ddmmHH" (day, minute, hour), so the code changes every minute.
                    string strPwd1 = Encryption.Instance.EncryptDES(DateTime.Now.ToString("ddmmHH"), _encryptKey).Substring(0, 5);

                    string strPwd2 = Encryption.Instance.EncryptDES(DateTime.Now.AddMinutes(-1).ToString("ddmmHH"), _encryptKey).Substring(0, 5);

                    string strPwd3 = Encryption.Instance.EncryptDES(DateTime.Now.AddMinutes(-2).ToString("ddmmHH"), _encryptKey).Substring(0, 5);

                    string strPwd4 = Encryption.Instance.EncryptDES(DateTime.Now.AddMinutes(-3).ToString("ddmmHH"), _encryptKey).Substring(0, 5);

                    string[] strPwdList = { strPwd1, strPwd2, strPwd3, strPwd4 };
                    // Codes for the current minute and the three before it are accepted, so a code
                    // from btnCreate stays valid across four minute values.
                    if (strPwdList.Any(p => p.ToLower() == sUserPwd))
                    {
                        IsLogin = true;
                        // A time-based login is marked temporary, resets TemPwdTimeLeng to 0, and
                        // always gets User1.
                        IsTemPwd = true;
                        TemPwdTimeLeng = 0;
                        userType = EnumObj.UserType.User1;
                    }
                }
            }
            // The resulting user type, or None when nothing matched, is applied to the UI after
            // every edit.
            SetAdminStatus(userType);
            txt_AdminPwd.Focus();
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // Shows the code for the current minute, the same value as strPwd1 in
            // txt_AdminPwd_TextChanged.
            txtCode.Text = Encryption.Instance.EncryptDES(DateTime.Now.ToString("ddmmHH"), _encryptKey).Substring(0, 5);
        }

        private void btnExcelPwdCreate_Click(object sender, EventArgs e)
        {
            // Replaces the field's text with the result of UiMethod.GetExcelPwd applied to that
            // same text.
            txtExcelPwd.Text = UiMethod.GetExcelPwd(txtExcelPwd.Text);
        }
        #endregion
    }
}
