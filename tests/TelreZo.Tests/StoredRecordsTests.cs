using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TelreZo.Tests
{
    /// <summary>Records stored on the pack (0xA1 read, pause, 0xB3 delete, save to .xls) and the pack clock.</summary>
    public class StoredRecordsTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 3, 5, 14, 30, 0);

        private static List<byte[]> Records(int count) => Enumerable.Range(0, count)
            .Select(i => RecordsPack.Record(T0.AddMinutes(i), new ushort[] { 3300, (ushort)(3310 + i), 3290 }, new ushort[] { 2980, 2990 }, -10, 13220, 256, 512))
            .ToList();

        [Fact]
        public void ReadShowsTheRecordsAndSaveWritesThemToXls()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            using (var dialogs = new Dialogs(frm))
            {
                var records = Records(3);
                pack.Responder = r => RecordsPack.Monitor(r) ?? RecordsPack.Stored(r, records);
                frm.OpenPort(pack);
                frm.Get<RadioButton>("rdStoreToBottom").Checked = true;
                frm.Get<TextBox>("txtStoreBegin").Text = "1";
                frm.Get<TextBox>("txtStoreEnd").Text = "3";
                var lblStoreMsg = frm.Get<Label>("lblStoreMsg");

                frm.Call("btnStoreRead_Click", frm.Get<Button>("btnStoreRead"), EventArgs.Empty);
                Assert.True(Ui.WaitFor(() => lblStoreMsg.Text == LanguagePack.GetLanguageText(541, "读取成功")));

                // Records 0..2 asked one by one (big-endian index), each shown as a row.
                Assert.Equal(new[] { "0000", "0001", "0002" }, pack.Sent(0xA1).Select(f => BitConverter.ToString(FakePack.Info(f)).Replace("-", "")));
                var grid = frm.Get<DataGridView>("gridvwStorageInfo");
                Assert.Equal(3, grid.RowCount);
                Assert.Equal("1", grid.Rows[0].Cells[0].Value);
                Assert.Equal("2024-3-5 14:31:0", grid.Rows[1].Cells[1].Value);
                Assert.Equal("-0.100", grid.Rows[1].Cells[2].Value);   // current -10 x10 mA
                Assert.Equal("13.220", grid.Rows[1].Cells[3].Value);
                Assert.Equal("2.560", grid.Rows[1].Cells[4].Value);
                Assert.Equal((ushort)3311, grid.Rows[1].Cells[6].Value); // highest cell
                Assert.Equal((ushort)3311, grid.Rows[1].Cells[12].Value); // cell 2
                Assert.Equal("25.0", grid.Rows[1].Cells[11 + 16].Value);  // temperature 1 after the 16 cell columns
                Assert.True(grid.Rows[2].Selected, "last row"); // "select last row" chosen
                Assert.True(Ui.WaitFor(() => frm.Get<Button>("btnStoreRead").Enabled), "read enabled");

                dialogs.FileName = RecordsPack.TempXls("stored");
                frm.Call("btnStoreSave_Click", frm.Get<Button>("btnStoreSave"), EventArgs.Empty);
                var sheet = RecordsPack.ReadXls(dialogs.FileName)?.GetSheetAt(0);
                Assert.NotNull(sheet);
                Assert.Equal("stored", sheet.SheetName);
                Assert.Equal(LanguagePack.GetLanguageText(121, "时间"), sheet.Text(0, 1));
                Assert.Equal(3, sheet.LastRowNum);
                Assert.Equal("2024-3-5 14:32:0", sheet.Text(3, 1));
                Assert.Equal(13.22, sheet.GetRow(3).GetCell(3).NumericCellValue);
            }
        }
    }
}
