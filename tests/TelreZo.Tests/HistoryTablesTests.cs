/*
 * Checks the history tables in BMS.db through a started FrmMain: listing them on the
 * export-history page, exporting one to .xls, deleting one or all, and the numbered tables that
 * automatic storage rolls over to. Each test makes its own tables through AllaZo, shows the
 * history page, calls the form's handlers with Call, and drops its tables in a finally block so
 * later tests find the database as it was. Dialogs gives each save dialog the file name a test
 * sets and records the messages shown in Seen.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LorroRix;
using Xunit;
using ZenriRen;

namespace TelreZo.Tests
{
    /// <summary>The history tables of BMS.db: list, export (.xls through FrmSaveData), delete, and the table naming they rest on.</summary>
    public class HistoryTablesTests
    {
        /// <summary>
        /// Names carry seconds only, so two SavedTable calls in the same second would clash without
        /// a random offset.
        /// </summary>
        private static readonly Random Rnd = new Random();

        /// <summary>A live-data table as the program names them (its start time), saved through the data layer.</summary>
        private static string SavedTable(int rows, string suffix = "")
        {
            // The name lies between one and about two days ago (up to 86000 seconds back from
            // yesterday), in the program's table format; the suffix, such as "(2)", copies the
            // numbered tables of a rollover.
            string name = DateTime.Now.AddDays(-1).AddSeconds(-Rnd.Next(86000)).ToString("yyyy-MM-dd HH:mm:ss") + suffix;
            // SaveData writes one row per index: SavedTable(2) stores Row(0) and Row(1).
            new AllaZo(name).SaveData(Enumerable.Range(0, rows).Select(Row).ToList());
            return name;
        }

        /// <summary>
        /// Keys are column ids, stored as Column601 and so on. Row(1) gives the time "2024-03-05
        /// 14:31:00" and the text "text1", which the export checks find again.
        /// </summary>
        private static Dictionary<double, string> Row(int i) => new Dictionary<double, string>
        {
            { 601, "2024-03-05 14:3" + i + ":00" }, { 602, "1" }, { 603, "text" + i }
        };

        /// <summary>
        /// Used in the finally blocks, so the tables go even when an assertion fails.
        /// </summary>
        private static void Drop(params string[] tables) => new AllaZo().DeleteTableName(tables.ToList());

        /// <summary>
        /// Selecting the tab makes the form load the table list; the wait covers a list that is
        /// filled later, and it ends only once every named table is listed.
        /// </summary>
        private static ListBox ShowHistoryPage(FrmMain frm, params string[] tables)
        {
            var tabs = frm.Get<TabControl>("tabControl1");
            var list = frm.Get<ListBox>("lstTableNames");
            tabs.SelectedTab = frm.Get<TabPage>("tbPageExportHistory");
            Assert.True(Ui.WaitFor(() => tables.All(list.Items.Contains)));
            return list;
        }

        [Fact]
        public void ListShowsTheTablesAndDoubleClickExportsOne()
        {
            string table = SavedTable(2);
            string rolled = SavedTable(1, "(2)");
            try
            {
                using (var frm = Ui.Start())
                using (var dialogs = new Dialogs(frm))
                {
                    var list = ShowHistoryPage(frm, table, rolled);
                    // After loading, the list selects its last item.
                    Assert.Equal(list.Items.Count - 1, list.SelectedIndex);

                    // Export needs a chosen table; the dialog answers with this temporary path.
                    list.SelectedItem = table;
                    dialogs.FileName = RecordsPack.TempXls("history");
                    frm.Call("lstTableNames_DoubleClick", list, EventArgs.Empty);
                    var sheet = RecordsPack.ReadXls(dialogs.FileName)?.GetSheetAt(0);
                    Assert.NotNull(sheet);
                    Assert.Equal(LanguagePack.GetLanguageText(601), sheet.Text(0, 0));
                    // Row 0 holds the headers and rows 1 and 2 the two saved rows, so LastRowNum
                    // is 2 and row 2 is Row(1).
                    Assert.Equal(2, sheet.LastRowNum);
                    Assert.Equal("2024-03-05 14:31:00", sheet.Text(2, 0));
                    Assert.Equal("text1", sheet.Text(2, 2));
                }
            }
            finally
            {
                Drop(table, rolled);
            }
        }

        [Fact]
        public void ExportButtonChecksTheEmailFieldsBeforeExporting()
        {
            string table = SavedTable(1);
            try
            {
                using (var frm = Ui.Start())
                using (var dialogs = new Dialogs(frm))
                {
                    var list = ShowHistoryPage(frm, table);
                    list.SelectedItem = table;
                    var btnExport = frm.Get<Button>("btnExportHistory");
                    // Email sending is ticked with an address lacking "@" and a sender of one
                    // space, so both fields count as wrong.
                    frm.Get<CheckBox>("chkEmail").Checked = true;
                    frm.Get<TextBox>("txtEmail").Text = "nobody";
                    frm.Get<TextBox>("txtSender").Text = " ";
                    frm.Call("btnExportHistory_Click", btnExport, EventArgs.Empty);
                    Assert.True(frm.Get<Label>("lblEmailStar").Visible);
                    Assert.True(frm.Get<Label>("lblSenderStar").Visible);
                    Assert.Equal(LanguagePack.GetLanguageText(651.15, "输入有误"), frm.Get<Label>("lblMsgContent").Text);
                    // Nothing reached a dialog: the export stopped at the field check.
                    Assert.Empty(dialogs.Seen);

                    // With both fields filled the table is exported (the built code sends no mail).
                    frm.Get<TextBox>("txtEmail").Text = "someone@example.com";
                    frm.Get<TextBox>("txtSender").Text = "me";
                    dialogs.FileName = RecordsPack.TempXls("export");
                    frm.Call("btnExportHistory_Click", btnExport, EventArgs.Empty);
                    // Valid fields hide both stars again.
                    Assert.False(frm.Get<Label>("lblEmailStar").Visible);
                    Assert.False(frm.Get<Label>("lblSenderStar").Visible);
                    var sheet = RecordsPack.ReadXls(dialogs.FileName)?.GetSheetAt(0);
                    // Data row 1 column 2 is Row(0)'s text.
                    Assert.Equal("text0", sheet?.Text(1, 2));
                }
            }
            finally
            {
                Drop(table);
            }
        }

        [Fact]
        public void DeleteDropsTheChosenTableButNotTheOneInUse()
        {
            string table = SavedTable(1), other = SavedTable(1);
            string inUse = null;
            try
            {
                using (var frm = Ui.Start())
                using (var dialogs = new Dialogs(frm))
                {
                    var list = ShowHistoryPage(frm, table, other);
                    var btnDelete = frm.Get<Button>("btnDeletetb");
                    list.SelectedItem = table;
                    // The delete asks once for confirmation, with text 303.
                    frm.Call("btnDeletetb_Click", btnDelete, EventArgs.Empty);
                    Assert.Equal(new[] { LanguagePack.GetLanguageText(303) }, dialogs.Seen);
                    Assert.DoesNotContain(table, list.Items.Cast<string>());
                    Assert.DoesNotContain(table, new AllaZo().GetTableNameList());
                    // The first table left is chosen, so export and delete keep a target.
                    Assert.Equal(0, list.SelectedIndex);
                    Assert.Equal(LanguagePack.GetLanguageText(59), frm.Get<Label>("lblMsgContent").Text);

                    // The table automatic storage writes to is refused, without asking.
                    frm.Get<CheckBox>("chk_AutomaticStorage").Checked = true;
                    // Ticking automatic storage gives the form its current table name; one saved
                    // row makes that table exist so the list can show it.
                    inUse = frm.Field<string>("_autoSaveTableName");
                    new AllaZo(inUse).SaveData(new List<Dictionary<double, string>> { Row(0) });
                    // The list is reloaded by hand, since the page was already showing before this
                    // table was made.
                    frm.LoadTableNameList();
                    list.SelectedItem = inUse;
                    frm.Call("btnDeletetb_Click", btnDelete, EventArgs.Empty);
                    Assert.Equal(LanguagePack.GetLanguageText(304), frm.Get<Label>("lblMsgContent").Text);
                    // Still only the first message: the table in use is refused before any
                    // confirmation.
                    Assert.Single(dialogs.Seen);
                    Assert.True(new AllaZo(inUse).HasData());
                }
            }
            finally
            {
                Drop(table, other);
                if (inUse != null) Drop(inUse);
            }
        }

        [Fact]
        public void DeleteAllDropsEveryTableButTheOneInUse()
        {
            string table = SavedTable(1), other = SavedTable(1);
            string inUse = null;
            try
            {
                using (var frm = Ui.Start())
                using (var dialogs = new Dialogs(frm))
                {
                    // Automatic storage is ticked first so its table is among those listed and the
                    // one that must survive.
                    frm.Get<CheckBox>("chk_AutomaticStorage").Checked = true;
                    inUse = frm.Field<string>("_autoSaveTableName");
                    new AllaZo(inUse).SaveData(new List<Dictionary<double, string>> { Row(0) });
                    var list = ShowHistoryPage(frm, table, other, inUse);
                    // PerformClick raises Click only for an enabled, visible button, so the admin
                    // status is set before the click.
                    frm.Call("SetAdminStatus", EnumObj.UserType.User1);
                    frm.Get<Button>("btnDeletetb_all").PerformClick();
                    Assert.Equal(new[] { LanguagePack.GetLanguageText(303) }, dialogs.Seen);
                    // Only the table in use is left, both in the list and in the database.
                    Assert.Equal(new[] { inUse }, list.Items.Cast<string>());
                    Assert.Equal(new[] { inUse }, new AllaZo().GetTableNameList());
                    Assert.Equal(LanguagePack.GetLanguageText(59), frm.Get<Label>("lblMsgContent").Text);
                }
            }
            finally
            {
                Drop(table, other);
                if (inUse != null) Drop(inUse);
            }
        }

        [Fact]
        public void AutoSaveRollsOverToNumberedTablesAt100000Rows()
        {
            using (var frm = Ui.Start())
            {
                frm.Get<CheckBox>("chk_AutomaticStorage").Checked = true;
                string name = frm.Field<string>("_autoSaveTableName");
                try
                {
                    // The counter is one short of 100000, so the single row fills the table and
                    // rolls over.
                    frm.SetField("_totalRecordRowCount", 99999);
                    frm.AutoSaveToDatabase(new List<Dictionary<double, string>> { Row(0) });
                    // The next table is the first name with "(2)", and the counter starts again at
                    // 0.
                    Assert.Equal(name + "(2)", frm.Field<string>("_autoSaveTableName"));
                    Assert.Equal(0, frm.Field<int>("_totalRecordRowCount"));
                    // The labels still describe the table just filled: its name and a count of
                    // 100000.
                    Assert.Equal(name, frm.Get<Label>("lblSaveTbName").Text);
                    Assert.Equal("(100000)", frm.Get<Label>("lblHasRecordCount").Text);

                    frm.SetField("_totalRecordRowCount", 99999);
                    // A second rollover, from "(2)", gives "(3)".
                    frm.AutoSaveToDatabase(new List<Dictionary<double, string>> { Row(1) });
                    Assert.Equal(name + "(3)", frm.Field<string>("_autoSaveTableName"));
                    // Both filled tables keep their rows.
                    Assert.True(new AllaZo(name).HasData());
                    Assert.True(new AllaZo(name + "(2)").HasData());

                    // The numbered tables are listed under the date of the first.
                    frm.LoadTableNameList();
                    var items = frm.Get<ListBox>("lstTableNames").Items.Cast<string>().ToList();
                    Assert.Contains(name, items);
                    Assert.Contains(name + "(2)", items);
                }
                finally
                {
                    Drop(name, name + "(2)");
                }
            }
        }

        [Fact]
        public void ExportRefusesNoChoiceAnEmptyTableAndATableGoneFromTheDatabase()
        {
            // Two days back, a name no SavedTable call can produce.
            string empty = DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd HH:mm:ss");
            string gone = SavedTable(1);
            string db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Data", "BMS.db");
            using (var con = new SQLiteConnection("Data Source=" + db + ";Version=3;"))
            {
                con.Open();
                // Created straight in SQLite with a time column and no rows, so the table is
                // listed yet holds no data.
                new SQLiteCommand("create table [" + empty + "] ([Id] INTEGER PRIMARY KEY, [Column601] STRING);", con).ExecuteNonQuery();
            }
            try
            {
                using (var frm = Ui.Start())
                using (var dialogs = new Dialogs(frm))
                {
                    var list = ShowHistoryPage(frm, empty, gone);
                    var lblMsg = frm.Get<Label>("lblMsgContent");
                    var btnExport = frm.Get<Button>("btnExportHistory");
                    string noData = LanguagePack.GetLanguageText(660, "没有可保存的数据。");

                    // With nothing chosen, export reports text 659.1.
                    list.SelectedIndex = -1;
                    frm.Call("btnExportHistory_Click", btnExport, EventArgs.Empty);
                    Assert.Equal(LanguagePack.GetLanguageText(659.1), lblMsg.Text);

                    list.SelectedItem = empty;
                    frm.Call("btnExportHistory_Click", btnExport, EventArgs.Empty);
                    Assert.Equal(noData, lblMsg.Text);

                    // Dropped after the list was loaded: the list still shows it while the
                    // database no longer has it.
                    Drop(gone);
                    // Emptying the label first shows that the message below comes from this
                    // double-click.
                    lblMsg.Text = "";
                    list.SelectedItem = gone;
                    frm.Call("lstTableNames_DoubleClick", list, EventArgs.Empty);
                    Assert.Equal(noData, lblMsg.Text);

                    // Live data saving on, nothing saved yet: its Save button finds no data either.
                    frm.Get<CheckBox>("chk_AutomaticStorage").Checked = true;
                    lblMsg.Text = "";
                    frm.Call("btn_SaveRealTimeData_Click", frm.Get<Button>("btn_SaveRealTimeData"), EventArgs.Empty);
                    Assert.Equal(noData, lblMsg.Text);
                    // None of these refusals raised a dialog.
                    Assert.Empty(dialogs.Seen);
                }
            }
            finally
            {
                Drop(empty, gone);
            }
        }
    }
}
