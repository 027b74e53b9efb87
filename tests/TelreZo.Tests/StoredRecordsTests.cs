/*
 * These tests drive the main window against a FakePack that answers the pack's stored-record and
 * clock commands. Each test sets pack.Responder, which maps every request frame to a reply frame;
 * a null reply leaves the request unanswered. Handlers are invoked by reflection, and Ui.WaitFor
 * pumps the UI thread until the background request loop reaches the expected state. The assertions
 * then read the grid, the labels, the frames the pack received (pack.Sent, by command byte) and,
 * for the save, the written .xls sheet.
 */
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
        /// <summary>
        /// Base timestamp for the records: record i is stamped T0 plus i minutes.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2024, 3, 5, 14, 30, 0);

        /// <summary>
        /// Only cell 2 varies, as 3310 + i, so record 1 has cells 3300, 3311 and 3290, and 3311 is
        /// its highest cell (asserted in column 6).
        /// </summary>
        private static List<byte[]> Records(int count) => Enumerable.Range(0, count)
            .Select(i => RecordsPack.Record(T0.AddMinutes(i), new ushort[] { 3300, (ushort)(3310 + i), 3290 }, new ushort[] { 2980, 2990 }, -10, 13220, 256, 512))
            .ToList();

        [Fact]
        public void ReadShowsTheRecordsAndSaveWritesThemToXls()
        {
            // The usings dispose in reverse order, so dialogs and pack are released before the
            // form.
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            using (var dialogs = new Dialogs(frm))
            {
                var records = Records(3);
                // Monitor answers the polling frames and returns null for anything else, so ??
                // hands the 0xA1 record requests to Stored.
                pack.Responder = r => RecordsPack.Monitor(r) ?? RecordsPack.Stored(r, records);
                frm.OpenPort(pack);
                // Choosing "select last row" here is what makes the last row selected after the
                // read (checked below).
                frm.Get<RadioButton>("rdStoreToBottom").Checked = true;
                frm.Get<TextBox>("txtStoreBegin").Text = "1";
                frm.Get<TextBox>("txtStoreEnd").Text = "3";
                var lblStoreMsg = frm.Get<Label>("lblStoreMsg");

                // The read runs in the background, so the handler returns before any record
                // arrives and the test must wait for the success text.
                frm.Call("btnStoreRead_Click", frm.Get<Button>("btnStoreRead"), EventArgs.Empty);
                Assert.True(Ui.WaitFor(() => lblStoreMsg.Text == LanguagePack.GetLanguageText(541, "读取成功")));

                // Records 0..2 asked one by one (big-endian index), each shown as a row.
                Assert.Equal(new[] { "0000", "0001", "0002" }, pack.Sent(0xA1).Select(f => BitConverter.ToString(FakePack.Info(f)).Replace("-", "")));
                var grid = frm.Get<DataGridView>("gridvwStorageInfo");
                Assert.Equal(3, grid.RowCount);
                // Column 0 holds the 1-based row number, not the record index.
                Assert.Equal("1", grid.Rows[0].Cells[0].Value);
                Assert.Equal("2024-3-5 14:31:0", grid.Rows[1].Cells[1].Value);
                Assert.Equal("-0.100", grid.Rows[1].Cells[2].Value);   // current -10 x10 mA
                // Raw 13220 is shown with three decimals as "13.220", and raw 256 as "2.560" in
                // the next column.
                Assert.Equal("13.220", grid.Rows[1].Cells[3].Value);
                Assert.Equal("2.560", grid.Rows[1].Cells[4].Value);
                Assert.Equal((ushort)3311, grid.Rows[1].Cells[6].Value); // highest cell
                Assert.Equal((ushort)3311, grid.Rows[1].Cells[12].Value); // cell 2
                // Raw temperature 2980 appears as "25.0".
                Assert.Equal("25.0", grid.Rows[1].Cells[11 + 16].Value);  // temperature 1 after the 16 cell columns
                Assert.True(grid.Rows[2].Selected, "last row"); // "select last row" chosen
                Assert.True(Ui.WaitFor(() => frm.Get<Button>("btnStoreRead").Enabled), "read enabled");

                // The save writes to whatever name the Dialogs helper returns for the file dialog;
                // the test then reads that file back.
                dialogs.FileName = RecordsPack.TempXls("stored");
                frm.Call("btnStoreSave_Click", frm.Get<Button>("btnStoreSave"), EventArgs.Empty);
                var sheet = RecordsPack.ReadXls(dialogs.FileName)?.GetSheetAt(0);
                Assert.NotNull(sheet);
                Assert.Equal("stored", sheet.SheetName);
                Assert.Equal(LanguagePack.GetLanguageText(121, "时间"), sheet.Text(0, 1));
                // LastRowNum 3 means a header row 0 followed by the three record rows.
                Assert.Equal(3, sheet.LastRowNum);
                // Sheet row 3 is record index 2, so its time is T0 plus two minutes.
                Assert.Equal("2024-3-5 14:32:0", sheet.Text(3, 1));
                // The grid shows this value as the string "13.220", but the sheet stores the
                // number 13.22.
                Assert.Equal(13.22, sheet.GetRow(3).GetCell(3).NumericCellValue);
            }
        }

        [Fact]
        public void PauseHoldsTheReadAndContinueAsksTheSameRecordAgain()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var records = Records(5);
                // Set once, when the first request for index 2 is held, so the later retry of that
                // index gets an answer.
                bool held = false;
                pack.Responder = r =>
                {
                    var reply = RecordsPack.Monitor(r);
                    if (reply != null) return reply;
                    // Record 2 is not answered the first time, so the read is pending when paused.
                    if (!held && FakePack.Cmd(r) == 0xA1 && FakePack.Info(r)[1] == 2)
                    {
                        held = true;
                        return null;
                    }
                    return RecordsPack.Stored(r, records);
                };
                frm.OpenPort(pack);
                frm.Get<TextBox>("txtStoreBegin").Text = "1";
                frm.Get<TextBox>("txtStoreEnd").Text = "5";
                var lblStoreMsg = frm.Get<Label>("lblStoreMsg");
                var btnPause = frm.Get<Button>("btnStorePause");
                frm.Call("btnStoreRead_Click", frm.Get<Button>("btnStoreRead"), EventArgs.Empty);
                // Waiting on held ensures that pause is pressed while index 2 is still
                // outstanding.
                Assert.True(Ui.WaitFor(() => held && btnPause.Enabled));

                frm.Call("btnStorePause_Click", btnPause, EventArgs.Empty);
                Assert.Equal(LanguagePack.GetLanguageText(596, "暂停"), lblStoreMsg.Text);
                Assert.Equal(LanguagePack.GetLanguageText(597, "继续"), btnPause.Text);
                Assert.True(frm.Get<Button>("btnStoreRead").Enabled);
                // Pumps messages for 300 ms with a condition that never holds, giving the read
                // time to send more frames if the pause were not honoured.
                Ui.WaitFor(() => false, 300);
                // Indices 0, 1 and 2 were sent and only the first two answered, hence two rows.
                Assert.Equal(3, pack.Sent(0xA1).Count);
                Assert.Equal(2, frm.Get<DataGridView>("gridvwStorageInfo").RowCount);

                frm.Call("btnStorePause_Click", btnPause, EventArgs.Empty);
                Assert.True(Ui.WaitFor(() => lblStoreMsg.Text == LanguagePack.GetLanguageText(541, "读取成功")));
                // Continue re-sends the unanswered index 2 and then carries on, giving the
                // sequence 0,1,2,2,3,4 for the five requested records.
                Assert.Equal(new byte[] { 0, 1, 2, 2, 3, 4 }, pack.Sent(0xA1).Select(f => FakePack.Info(f)[1]));
                Assert.Equal(5, frm.Get<DataGridView>("gridvwStorageInfo").RowCount);
            }
        }

        [Fact]
        public void ReadStopsAtTheEndOfTheDataAndRefusesABadRange()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var records = Records(2);
                pack.Responder = r => RecordsPack.Monitor(r) ?? RecordsPack.Stored(r, records);
                frm.OpenPort(pack);
                var begin = frm.Get<TextBox>("txtStoreBegin");
                var end = frm.Get<TextBox>("txtStoreEnd");
                var btnRead = frm.Get<Button>("btnStoreRead");
                var lblMsg = frm.Get<Label>("lblMsgContent");

                // 0 and a reversed range are refused before anything is sent.
                begin.Text = "0";
                end.Text = "5";
                frm.Call("btnStoreRead_Click", btnRead, EventArgs.Empty);
                Assert.Equal(LanguagePack.GetLanguageText(651, "范围值必须1~65535"), lblMsg.Text);
                begin.Text = "5";
                end.Text = "2";
                // Cleared so the second assertion proves the reversed range sets the message
                // again.
                lblMsg.Text = "";
                frm.Call("btnStoreRead_Click", btnRead, EventArgs.Empty);
                // A reversed range uses text id 651.1, while a zero begin uses id 651.
                Assert.Equal(LanguagePack.GetLanguageText(651.1, "范围值必须1~65535"), lblMsg.Text);
                Assert.Empty(pack.Sent(0xA1));

                // The pack has 2 records: the third request gets a non-zero RTN and ends the read.
                begin.Text = "1";
                end.Text = "5";
                frm.Call("btnStoreRead_Click", btnRead, EventArgs.Empty);
                var lblStoreMsg = frm.Get<Label>("lblStoreMsg");
                Assert.True(Ui.WaitFor(() => lblStoreMsg.Text == LanguagePack.GetLanguageText(502, "没有更多数据")));
                // Indices 0 and 1 were answered with data and index 2 ended the read, so three
                // frames were sent and indices 3 and 4 were never requested.
                Assert.Equal(3, pack.Sent(0xA1).Count);
                Assert.Equal(2, frm.Get<DataGridView>("gridvwStorageInfo").RowCount);
                Assert.True(Ui.WaitFor(() => btnRead.Enabled));
            }
        }

        [Fact]
        public void DeleteAsksFirstThenSendsB3()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            using (var dialogs = new Dialogs(frm))
            {
                // Only 0xB3 gets a reply here; other non-monitoring commands are left unanswered.
                pack.Responder = r => RecordsPack.Monitor(r) ?? (FakePack.Cmd(r) == 0xB3 ? FakePack.Reply(r) : null);
                frm.OpenPort(pack);
                var btnDelete = frm.Get<Button>("btnStoreDelete");

                dialogs.AskResult = DialogResult.Cancel;
                frm.Call("btnStoreDelete_Click", btnDelete, EventArgs.Empty);
                // Dialogs.Seen records the confirmation text, showing that the question came
                // before any send.
                Assert.Equal(new[] { LanguagePack.GetLanguageText(303) }, dialogs.Seen);
                Ui.WaitFor(() => false, 300);
                Assert.Empty(pack.Sent(0xB3));

                dialogs.AskResult = DialogResult.OK;
                frm.Call("btnStoreDelete_Click", btnDelete, EventArgs.Empty);
                // Waiting for _isManualRequesting to clear makes sure the reply has been handled
                // before the message label is checked.
                Assert.True(Ui.WaitFor(() => pack.Sent(0xB3).Count == 1 && !frm.Field<bool>("_isManualRequesting")));
                // The delete command carries two zero info bytes.
                Assert.Equal(new byte[] { 0, 0 }, FakePack.Info(pack.Sent(0xB3)[0]));
                Assert.Equal(LanguagePack.GetLanguageText(553), frm.Get<Label>("lblMsgContent").Text);
            }
        }

        [Fact]
        public void PackClockIsReadAndWritten()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                pack.Responder = r =>
                {
                    switch (FakePack.Cmd(r))
                    {
                        // The clock reply is six bytes: year minus 2000, month, day, hour, minute
                        // and second, as decoded on the write side below.
                        case 0xB1: return FakePack.Reply(r, 0, new byte[] { 24, 3, 5, 14, 30, 0 });
                        case 0xB2: return FakePack.Reply(r);
                        default: return RecordsPack.Monitor(r);
                    }
                };
                frm.OpenPort(pack);
                var label182 = frm.Get<Label>("label182");

                frm.Call("btnBMStimeRead_Click", frm.Get<Button>("btnBMStimeRead"), EventArgs.Empty);
                // The read shows the pack time zero-padded as yyyy-MM-dd HH:mm:ss.
                Assert.True(Ui.WaitFor(() => label182.Text == "2024-03-05 14:30:00"));
                // The write is pressed only after the manual read has finished.
                Assert.True(Ui.WaitFor(() => !frm.Field<bool>("_isManualRequesting")));

                frm.Call("btnBMStimeWrite_Click", frm.Get<Button>("btnBMStimeWrite"), EventArgs.Empty);
                Assert.True(Ui.WaitFor(() => pack.Sent(0xB2).Count == 1 && label182.Text != "2024-03-05 14:30:00"));
                var t = FakePack.Info(pack.Sent(0xB2)[0]);
                // The written frame uses the same six-byte layout, with the year offset by 2000.
                var sent = new DateTime(2000 + t[0], t[1], t[2], t[3], t[4], t[5]);
                // The written time must be the PC's current time, allowing ten seconds of test
                // delay.
                Assert.InRange((DateTime.Now - sent).TotalSeconds, -1, 10);
                Assert.Equal(sent.ToString("yyyy-MM-dd HH:mm:ss"), label182.Text);
            }
        }

        [Fact]
        public void AutoWriteSendsThePcTimeOnceMonitoringRuns()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                pack.Responder = r => FakePack.Cmd(r) == 0xB2 ? FakePack.Reply(r) : RecordsPack.Monitor(r);
                // Checked before the port opens, so the automatic write happens as monitoring
                // begins.
                frm.Get<CheckBox>("chkBmsTimeAutoWrite").Checked = true;
                frm.OpenPort(pack);
                var status = frm.Get<Label>("lblTimeAutoWriteStatus");

                // The first write comes after two UI timer passes (1.5 s apart); the mark's colour follows its text.
                Assert.True(Ui.WaitFor(() => status.Text == "√" && status.ForeColor == System.Drawing.Color.Green, 30000));
                Assert.Equal(System.Drawing.Color.Green, status.ForeColor);
                // Single() fails if the automatic write was sent more than once by this point.
                var t = FakePack.Info(pack.Sent(0xB2).Single());
                Assert.InRange((DateTime.Now - new DateTime(2000 + t[0], t[1], t[2], t[3], t[4], t[5])).TotalSeconds, -1, 15);
                // Once written, monitoring goes on without writing again.
                int polls = pack.Requests.Count;
                // Waits for more than four further requests, then confirms that none of them was
                // another 0xB2.
                Assert.True(Ui.WaitFor(() => pack.Requests.Count > polls + 4, 20000));
                Assert.Single(pack.Sent(0xB2));
            }
        }
    }
}
