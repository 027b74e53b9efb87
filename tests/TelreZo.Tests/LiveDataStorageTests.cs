using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorroRix;
using NPOI.HSSF.Util;
using Xunit;
using static ZenriRen.EnumObj;

namespace TelreZo.Tests
{
    /// <summary>Live data: automatic saving to BMS.db, clearing, saving a table through FrmSaveData, the grid export and highlight.</summary>
    public class LiveDataStorageTests
    {
        private static int Count(Label lbl) => int.TryParse(lbl.Text.Trim('(', ')'), out int n) ? n : 0;

        private static DataTable Table(string name)
        {
            bool end = false;
            return new AllaZo(name).GetDatas(0, ref end);
        }

        /// <summary>
        /// Silences the pack and waits until the monitoring has timed out and the UI timer has shown and
        /// saved every row in hand: the clear buttons pump messages while they work, so a grid update or
        /// a save of a running cycle could otherwise land in the middle of the click.
        /// </summary>
        private static void Settle(FrmMain frm, FakePack pack)
        {
            pack.Responder = request => null;
            var toGrid = frm.Field<Queue<Dictionary<double, string>>>("_realRowsToListViewQue");
            var toDb = frm.Field<Queue<Dictionary<double, string>>>("_realRowsToDataBaseQue");
            var grid = frm.Get<DataGridView>("gridvwRealData");
            var lblCount = frm.Get<Label>("lblHasRecordCount");
            Assert.True(Ui.WaitFor(() => frm.Field<Communication>("CommStatus") == Communication.TimeOut
                && toGrid.Count == 0 && toDb.Count == 0 && grid.RowCount == Count(lblCount), 30000));
        }

        [Fact]
        public void AutomaticStorageSavesMonitoredRowsThatSaveExportsAndClearDrops()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            using (var dialogs = new Dialogs(frm))
            {
                pack.Responder = RecordsPack.Monitor;
                frm.Get<CheckBox>("chk_AutomaticStorage").Checked = true;
                // Rows saved before the first cycle is shown go to this table; showing it starts a new one.
                string first = frm.Field<string>("_autoSaveTableName");
                frm.OpenPort(pack);
                var lblCount = frm.Get<Label>("lblHasRecordCount");
                var lblTable = frm.Get<Label>("lblSaveTbName");
                Assert.True(Ui.WaitFor(() => Count(lblCount) >= 2, 15000));

                // The rows are in the table the label names, one per monitor cycle.
                string table = lblTable.Text;
                Assert.Equal(table, frm.Field<string>("_autoSaveTableName"));
                var rows = Table(table);
                Assert.True(rows.Rows.Count >= 2);
                var row = rows.Rows[0];
                // The columns are declared STRING, which SQLite stores as numbers ("1.00" reads back 1).
                Func<string, double> num = c => double.Parse((string)row[c], System.Globalization.CultureInfo.InvariantCulture);
                Assert.Equal(1, num("Column602"));
                Assert.Equal(1.00, num("Column603"));
                Assert.Equal(13.220, num("Column604"));
                Assert.Equal(50.000, num("Column605"));
                Assert.Equal(100.000, num("Column606"));
                Assert.Equal(50, num("Column606_1"));
                Assert.Equal(3320, num("Column607"));
                Assert.Equal(3290, num("Column608"));
                Assert.Equal(30, num("Column608_1"));
                Assert.Equal(3310, num("Column10002"));
                Assert.Equal(25.2, num("Column628"));
                Assert.Equal(LanguagePack.GetLanguageText(74, "无"), row["Column609"]);

                // Save: FrmSaveData writes the table to an .xls, headers from the language pack.
                dialogs.FileName = RecordsPack.TempXls("live");
                frm.Call("btn_SaveRealTimeData_Click", frm.Get<Button>("btn_SaveRealTimeData"), EventArgs.Empty);
                var sheet = RecordsPack.ReadXls(dialogs.FileName)?.GetSheetAt(0);
                Assert.NotNull(sheet);
                Assert.Equal(LanguagePack.GetLanguageText(601), sheet.Text(0, 0));
                Assert.Equal(LanguagePack.GetLanguageText(603), sheet.Text(0, 2));
                Assert.Equal(row["Column601"], sheet.Text(1, 0));
                Assert.Equal(row["Column604"], sheet.Text(1, 3));
                Assert.True(sheet.LastRowNum >= 2);

                // Clear: the table is dropped, the count goes back to 0 and later rows go to a new table.
                Settle(frm, pack);
                frm.Call("BtnDbTbClear_Click", frm.Get<Button>("btnReSaveRealData"), EventArgs.Empty);
                Assert.False(new AllaZo(table).HasData());
                Assert.Equal("(0)", lblCount.Text);
                Assert.Equal(0, frm.Get<DataGridView>("gridvwRealData").RowCount);
                pack.Responder = RecordsPack.Monitor;
                // The count is shown before the table's name.
                Assert.True(Ui.WaitFor(() => Count(lblCount) >= 1 && lblTable.Text != table, 30000));
                Assert.True(new AllaZo(lblTable.Text).HasData());
                frm.Get<CheckBox>("chk_AutomaticStorage").Checked = false; // no later save brings the table back
                new AllaZo().DeleteTableName(new[] { lblTable.Text, first }.ToList());
            }
        }

        [Fact]
        public void GridShowsTheRowsHighlightsACellAndExportsTheColours()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            using (var dialogs = new Dialogs(frm))
            {
                pack.Responder = RecordsPack.Monitor;
                frm.Call("SetAdminStatus", UserType.User1);
                frm.Get<CheckBox>("chk_AutomaticStorage").Checked = true;
                string first = frm.Field<string>("_autoSaveTableName");
                frm.OpenPort(pack);
                var grid = frm.Get<DataGridView>("gridvwRealData");
                Assert.True(Ui.WaitFor(() => grid.RowCount >= 2, 15000));
                Assert.Equal(LanguagePack.GetLanguageText(601), grid.Columns[0].HeaderText);
                Assert.Equal("13.220", grid.Rows[0].Cells[3].Value);
                // "select last row" is on from the start (waited for: in one run under load the newest row was not yet
                // selected when this was checked)
                Assert.True(Ui.WaitFor(() => grid.Rows[grid.RowCount - 1].Selected));

                // Double-click marks the cell blue and the rest of its row orange.
                frm.Call("gridvwRealData_CellDoubleClick", grid, new DataGridViewCellEventArgs(3, 0));
                Assert.Equal(Color.DodgerBlue, grid.Rows[0].Cells[3].Style.ForeColor);
                Assert.Equal(Color.Orange, grid.Rows[0].Cells[2].Style.ForeColor);
                Assert.Equal("Bold", grid.Rows[0].DefaultCellStyle.Tag);

                dialogs.FileName = RecordsPack.TempXls("grid");
                frm.Call("tsmiRecord_Click", frm.Get<DataGridView>("gridvwRealData").ContextMenuStrip.Items["tsmiRecord"], EventArgs.Empty);
                var book = RecordsPack.ReadXls(dialogs.FileName);
                var sheet = book?.GetSheetAt(0);
                Assert.NotNull(sheet);
                Assert.Equal("grid", sheet.SheetName);
                Assert.Equal(grid.Columns[3].HeaderText, sheet.Text(0, 3));
                Assert.Equal("13.220", sheet.Text(1, 3));
                Assert.Equal(50, sheet.GetRow(1).GetCell(4).NumericCellValue); // columns after the fourth as numbers
                Assert.Equal(HSSFColor.Blue.Index, sheet.GetRow(1).GetCell(3).CellStyle.GetFont(book).Color);
                Assert.Equal(HSSFColor.Orange.Index, sheet.GetRow(1).GetCell(2).CellStyle.GetFont(book).Color);
                Assert.Equal(HSSFColor.Black.Index, sheet.GetRow(2).GetCell(3).CellStyle.GetFont(book).Color);

                // A second double-click takes the marks off again.
                frm.Call("gridvwRealData_CellDoubleClick", grid, new DataGridViewCellEventArgs(3, 0));
                Assert.Equal(Color.Black, grid.Rows[0].Cells[3].Style.ForeColor);
                Assert.Equal(Color.Black, grid.Rows[0].Cells[2].Style.ForeColor);
                Assert.Equal("Regular", grid.Rows[0].DefaultCellStyle.Tag);

                // Clear empties the grid only; the saved rows stay in their table.
                Settle(frm, pack);
                frm.Call("btn_ClearRealTimeData_Click", frm.Get<Button>("btn_ClearRealTimeData"), EventArgs.Empty);
                Assert.Equal(0, grid.RowCount);
                Assert.Equal(LanguagePack.GetLanguageText(660.1, "已清空"), frm.Get<Label>("lblMsgContent").Text);
                string table = frm.Field<string>("_autoSaveTableName");
                Assert.True(new AllaZo(table).HasData());
                frm.Get<CheckBox>("chk_AutomaticStorage").Checked = false;
                new AllaZo().DeleteTableName(new[] { table, first }.ToList());
            }
        }
    }
}
