using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using LorroRix;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ZenriRen;

namespace TelreZo
{
    /// <summary>
    /// 保存记录：把数据库中一张实时数据表的全部行（经AllaZo分页读出）保存为Excel(.xls)文件
    /// </summary>
    public class FrmSaveData : Form
    {
        /// <summary>
        /// Rows an .xls sheet holds under its header row; further rows go to the next sheet.
        /// </summary>
        private const int SheetMaxDataRows = 65535;
        private readonly string _tableName;
        private readonly FrmMain _mainFrm;
        public Button btnOK;

        /// <summary>
        /// 上位机名称，放在默认文件名前
        /// </summary>
        public string UpperName { get; set; }

        public FrmSaveData(string tableName, FrmMain mainFrm)
        {
            _tableName = tableName;
            _mainFrm = mainFrm;
            bool isChinese = LanguagePack.LanguageName.Contains("中文");
            Text = LanguagePack.GetLanguageText(37, "保存EXECL文件");
            ClientSize = new Size(420, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Label lblTable = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("微软雅黑", 11), Text = tableName };
            // btnOK has no DialogResult, so a click runs the save handler instead of closing the
            // form at once.
            btnOK = new Button { Text = isChinese ? "保存" : "Save", Size = new Size(90, 30), Location = new Point(110, 8) };
            btnOK.Click += btnOK_Click;
            Button btnCancel = new Button { Text = isChinese ? "取消" : "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(90, 30), Location = new Point(220, 8) };
            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 46 };
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            Controls.Add(lblTable);
            Controls.Add(pnlButtons);
            CancelButton = btnCancel;
        }

        public void btnOK_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveExcelFile = new SaveFileDialog
            {
                Title = LanguagePack.GetLanguageText(37, "保存EXECL文件"),
                Filter = string.Format("{0}(*.xls) |*.xls", LanguagePack.GetLanguageText(38, "EXECL文件")),
                FilterIndex = 1,
                FileName = (UpperName + " " + _tableName.Replace(":", "")).Trim()
            };
            // Cancelling the file dialog leaves this form open.
            if (saveExcelFile.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                // SaveToXls runs on the UI thread, so the window does not respond until the file
                // has been written.
                _mainFrm.WaitingShow(EnumObj.ImgType.Loading, LanguagePack.GetLanguageText(592, "正在执行中，请稍候..."));
                SaveToXls(saveExcelFile.FileName);
                _mainFrm.WaitingShowThenClose(EnumObj.ImgType.Ok, LanguagePack.GetLanguageText(39.1, "保存EXCEL成功"), 500);
            }
            catch (Exception ex)
            {
                _mainFrm._log.WriteErrorLog(ex.Message, ex);
                _mainFrm.WaitingShowThenClose(EnumObj.ImgType.Warning, LanguagePack.GetLanguageText(65, "操作失败"), 500);
            }
            // DialogResult is set after both success and failure, so the form closes either way.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 分页读出表的行写入工作簿，再写到文件
        /// </summary>
        private void SaveToXls(string fileName)
        {
            IWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = null;
            int rowIndex = 0;
            bool isTheEnd = false;
            for (int pageIndex = 0; !isTheEnd; pageIndex++)
            {
                // AllaZo closes its connection after each read, so every page gets a new one.
                DataTable dt = new AllaZo(_tableName).GetDatas(pageIndex, ref isTheEnd);
                // A null page ends the export early, but the rows already written are still saved.
                if (dt == null) break;
                foreach (DataRow dr in dt.Rows)
                {
                    // Row 0 holds the header, so a sheet takes data rows 1 to 65535. Once rowIndex
                    // reaches 65536, the next row starts a new sheet, which keeps each sheet at
                    // 65536 rows in total.
                    if (sheet == null || rowIndex > SheetMaxDataRows)
                    {
                        // Sheets are created only when a row arrives, and each one takes its
                        // header from the page being written.
                        sheet = CreateSheet(workbook, dt.Columns);
                        rowIndex = 1;
                    }
                    IRow row = sheet.CreateRow(rowIndex++);
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Every cell is written as text, and a DBNull value becomes an empty
                        // string.
                        row.CreateCell(i).SetCellValue(dr[i] + "");
                    }
                }
                dt.Dispose();
            }
            // An empty table still produces a workbook with one sheet, so the file always contains
            // at least one sheet.
            if (sheet == null)
            {
                workbook.CreateSheet("Sheet1");
            }
            // The whole workbook is built in memory before File.Create opens the file. A failure
            // while reading therefore leaves any existing file at that path untouched, while a
            // successful save overwrites it.
            using (FileStream fs = File.Create(fileName))
            {
                workbook.Write(fs);
            }
        }

        /// <summary>
        /// 新建工作表，第一行为表头：列名为"Column"加数据的语言包Id（如Column601、Column601_1）
        /// </summary>
        private static ISheet CreateSheet(IWorkbook workbook, DataColumnCollection columns)
        {
            // Sheets are named in sequence, Sheet1, Sheet2 and so on, by counting the sheets that
            // already exist.
            ISheet sheet = workbook.CreateSheet("Sheet" + (workbook.NumberOfSheets + 1));
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < columns.Count; i++)
            {
                string columnName = columns[i].ColumnName;
                double id;
                // For example, "Column601_1" becomes "601.1". If parsing fails, id stays 0, and
                // the column name is used whenever no text comes back.
                double.TryParse(columnName.Replace("Column", "").Replace("_", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out id);
                string text = LanguagePack.GetLanguageText(id);
                header.CreateCell(i).SetCellValue(string.IsNullOrEmpty(text) ? columnName : text);
            }
            // Freezing the first row keeps the header visible while the sheet scrolls.
            sheet.CreateFreezePane(0, 1, 0, 1);
            return sheet;
        }
    }
}
