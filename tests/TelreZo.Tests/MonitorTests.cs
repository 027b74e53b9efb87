using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LorroRix;
using Xunit;
using ZenriRen;

namespace TelreZo.Tests
{
    public class MonitorTests
    {
        /// <summary>
        /// Opening the port starts the monitoring cycle (MonitorSend: 0xC1, 0xC2, 0x42, 0x44 to pack 1); the
        /// replies go through AnalysisMonitor, the UI timer shows them (ShowMonitorInfoToUi) and, with live
        /// storage on, RealTimeDataToListView adds them to the grid. Later cycles ask for the analog data
        /// again, so the cells shown follow the pack.
        /// </summary>
        [Fact]
        public void MonitoringShowsThePacksDataAndFollowsIt()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var answers = new MonitorPack();
                pack.Responder = answers.Answer;
                frm.Get<CheckBox>("chk_AutomaticStorage").Checked = true;
                string first = frm.Field<string>("_autoSaveTableName"); // rows saved before the first pass is shown
                try
                {
                    frm.OpenPort(pack);
                    frm.SetField("_intervalFromChecked", 100);
                    var cell1 = frm.Get<TextBox>("cell_TextBox1");
                    string Text(string name) => frm.Get<Control>(name).Text;
                    // The balance labels come last in ShowMonitorInfoToUi, from lblBalance8 down to lblBalance1.
                    Assert.True(Ui.WaitFor(() => Text("lblBalance1") == LanguagePack.GetLanguageText(599), 20000));
                    List<byte[]> requests;
                    lock (pack.Requests) requests = pack.Requests.ToList(); // the pack's thread goes on adding
                    Assert.Equal(new byte[] { 0xC1, 0xC2, 0x42, 0x44 }, requests.Take(4).Select(FakePack.Cmd));
                    Assert.All(requests, r => Assert.Equal(1, FakePack.Adr(r)));

                    Assert.Equal(new[] { "3300", "3310", "3290", "3305", "--" }, Enumerable.Range(1, 5).Select(i => Text("cell_TextBox" + i)));
                    Assert.Equal(new[] { "3310", "2", "3290", "3", "20" }, new[] { "textBox14", "lblMaxVolCellNo", "textBox23", "lblMinVolCellNo", "txtVoltDiff" }.Select(Text));
                    // A "P" version: the last two temperatures are the MOS and environment readings.
                    Assert.Equal(new[] { "25.2", "26.0", "27.0", "28.0" }, new[] { "temp_TextBox1", "temp_TextBox2", "temp_MOS", "temp_Env" }.Select(Text));
                    Assert.Equal(new[] { "12.34", "13.205", "50000", "100000", "3", "50", "100" },
                        new[] { "txtCurrent", "txtVolt", "txtRemain", "txtFull", "txtCycle", "txtSoc", "txtSoh" }.Select(Text));
                    Assert.Equal(new[] { "P16S100A", "BAR01", "PK01", "1", "1" }, new[] { "lblVersion", "lblBarcode", "lblButtomSn", "txtAdr", "txt_PackCount" }.Select(Text));
                    Assert.Equal(Color.Blue, frm.Get<Label>("lblChar").ForeColor);
                    // Alarm reply: cell 2 warned, status 1/5 and the soft fault bits, charge MOS on, cells 1 and 3 balancing.
                    Assert.Equal(Color.Yellow, frm.Get<TextBox>("cell_TextBox2").BackColor);
                    Assert.Equal(LanguagePack.GetLanguageText(152), Text("txtProtected"));
                    Assert.Equal(LanguagePack.GetLanguageText(167), Text("txtFault"));
                    Assert.Equal(LanguagePack.GetLanguageText(160), Text("txtWarnig"));
                    // The three boxes lie below the room the temperature panel grows into, so they stay in sight.
                    Assert.False(frm.Get<Control>("tlpPackAlarm").Bounds.IntersectsWith(frm.Get<Control>("tableLayoutPanel2").Bounds));
                    Assert.All(new[] { "txtWarnig", "txtProtected", "txtFault" }, n => Assert.True(frm.Get<Control>(n).Visible));
                    Assert.Equal(Color.Blue, frm.Get<Label>("lblCharMos").ForeColor);
                    Assert.Equal(LanguagePack.GetLanguageText(119), Text("btnCharMos"));
                    Assert.Equal(new[] { 599, 600, 599, 600 }.Select(t => LanguagePack.GetLanguageText(t)), Enumerable.Range(1, 4).Select(i => Text("lblBalance" + i)));
                    var prBar = frm.Field<DevComponents.DotNetBar.Controls.ProgressBarX>("prBar");
                    // The status timer sets the text and then the colour, each through its own Invoke.
                    Assert.True(Ui.WaitFor(() => prBar.Text == LanguagePack.GetLanguageText(666) && prBar.ChunkColor == Color.FromArgb(46, 197, 102)));
                    Assert.Equal(Color.FromArgb(46, 197, 102), prBar.ChunkColor);

                    var grid = frm.Get<DataGridView>("gridvwRealData");
                    Assert.True(Ui.WaitFor(() => grid.Rows.Count > 0));
                    var row = grid.Rows[0];
                    Assert.Equal(new[] { "1", "12.34", "13.205", "50", "3300", "25.2", "27.0" },
                        new[] { "602", "603", "604", "606.1", "10001", "628", "646" }.Select(c => row.Cells[c].Value as string));

                    answers.Packs[0].Cells[0] = 3350;
                    Assert.True(Ui.WaitFor(() => cell1.Text == "3350" && Text("txtVoltDiff") == "60", 15000));
                }
                finally
                {
                    frm.Get<CheckBox>("chk_AutomaticStorage").Checked = false;
                    new AllaZo().DeleteTableName(new List<string> { frm.Field<string>("_autoSaveTableName"), first });
                }
            }
        }

        /// <summary>
        /// MonitorPause (called around every manual command) stops the cycle after the request in flight;
        /// MonitorContinue lets it poll again.
        /// </summary>
        [Fact]
        public void PauseStopsThePollingAndContinueResumesIt()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                pack.Responder = new MonitorPack().Answer;
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);
                Assert.True(Ui.WaitFor(() => pack.Sent(0x44).Count > 1));

                var pause = Task.Run(() => frm.MonitorPause());
                Assert.True(Ui.WaitFor(() => pause.IsCompleted));
                Assert.False(frm.IsMonitoring);
                // A poll the cycle had begun to write as the pause came is let land before counting.
                Ui.WaitFor(() => false, 300);
                int sent = pack.Requests.Count;
                Ui.WaitFor(() => false, 800);
                Assert.Equal(sent, pack.Requests.Count);

                var resume = Task.Run(() => frm.MonitorContinue());
                Assert.True(Ui.WaitFor(() => resume.IsCompleted && pack.Requests.Count > sent + 1));
                Assert.True(frm.IsMonitoring);
            }
        }

        /// <summary>
        /// The Monitor box (chkIsMonitor, shown after a User1 login) sets IsShowMonitor, which IsMonitoring reads:
        /// cleared, the cycle stops polling; ticked, it polls again.
        /// </summary>
        [Fact]
        public void MonitorBoxStopsAndResumesThePolling()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                pack.Responder = new MonitorPack().Answer;
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);
                frm.Call("SetAdminStatus", EnumObj.UserType.User1);
                Assert.True(Ui.WaitFor(() => pack.Sent(0x44).Count > 1));

                var box = frm.Get<CheckBox>("chkIsMonitor");
                box.Checked = false;
                Assert.False(frm.IsMonitoring);
                Ui.WaitFor(() => false, 300); // a poll already being written lands
                int sent = pack.Requests.Count;
                Ui.WaitFor(() => false, 800);
                Assert.Equal(sent, pack.Requests.Count);

                box.Checked = true;
                Assert.True(Ui.WaitFor(() => pack.Requests.Count > sent + 1));
            }
        }

        /// <summary>
        /// The Pack list chooses the pack the cycle asks for (the frame address); FF asks all packs, shows
        /// pack 1 and their count, and lets btnPack1…15 choose the pack shown. The 轮播 box (chkPolling)
        /// shows the packs in turn; a pack button stops that.
        /// </summary>
        [Fact]
        public void PackListAndPackButtonsChooseThePackShown()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var answers = new MonitorPack();
                answers.Packs.Add(new MonitorPack.Data { Cells = new ushort[] { 3400, 3410, 3390, 3405 } });
                pack.Responder = answers.Answer;
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);
                var cell1 = frm.Get<TextBox>("cell_TextBox1");
                Assert.True(Ui.WaitFor(() => cell1.Text == "3300"));

                var packNo = frm.Get<ComboBox>("cmbCurrentPackNo");
                var polling = frm.Get<CheckBox>("chkPolling");
                packNo.SelectedItem = "2";
                Assert.True(Ui.WaitFor(() => cell1.Text == "3400"));
                Assert.Equal(2, FakePack.Adr(pack.Requests.Last()));
                Assert.False(polling.Enabled);

                packNo.SelectedItem = "FF";
                Assert.True(polling.Enabled);
                var count = frm.Get<TextBox>("txt_PackCount");
                Assert.True(Ui.WaitFor(() => count.Text == "2" && cell1.Text == "3300"));
                Assert.Equal(0xFF, FakePack.Adr(pack.Requests.Last()));

                var btnPack2 = frm.Get<Button>("btnPack2");
                frm.Call("btnPack_Click", btnPack2, EventArgs.Empty);
                Assert.Equal("3400", cell1.Text);
                Assert.Equal(Color.DodgerBlue, btnPack2.BackColor);
                Assert.Equal(Color.Gainsboro, frm.Get<Button>("btnPack1").BackColor);

                polling.Checked = true;
                Assert.True(Ui.WaitFor(() => cell1.Text == "3300", 15000));
                Assert.True(Ui.WaitFor(() => cell1.Text == "3400", 15000));
                frm.Call("btnPack_Click", frm.Get<Button>("btnPack1"), EventArgs.Empty);
                Assert.False(polling.Checked);
            }
        }

        /// <summary>
        /// An alarm reply for all packs (FF) in the older layout, with no pack type byte: each pack's block
        /// starts where the one before it ends, so the second pack shows its own cells and alarms.
        /// </summary>
        [Fact]
        public void AlarmReplyOfSeveralPacksWithoutPackTypeDecodesEachPack()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var answers = new MonitorPack { PackType = false };
                answers.Packs.Add(new MonitorPack.Data { Cells = new ushort[] { 3400, 3410, 3390, 3405 }, CellAlarms = new byte[] { 0, 0, 1, 0 } });
                pack.Responder = answers.Answer;
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);
                var cell1 = frm.Get<TextBox>("cell_TextBox1");
                Assert.True(Ui.WaitFor(() => cell1.Text == "3300"));

                frm.Get<ComboBox>("cmbCurrentPackNo").SelectedItem = "FF";
                Assert.True(Ui.WaitFor(() => pack.Sent(0x44).Count(r => FakePack.Adr(r) == 0xFF) > 1));
                var count = frm.Get<TextBox>("txt_PackCount");
                Ui.WaitFor(() => count.Text == "2"); // the UI timer shows the decoded packs
                Assert.Equal("2", count.Text);
                Assert.True(frm.Get<RadioButton>("rdo0").Checked);
                frm.Call("btnPack_Click", frm.Get<Button>("btnPack2"), EventArgs.Empty);
                Assert.Equal("3400", cell1.Text);
                Assert.Equal(Color.Yellow, frm.Get<TextBox>("cell_TextBox3").BackColor);
                Assert.NotEqual(Color.Yellow, frm.Get<TextBox>("cell_TextBox2").BackColor);
            }
        }
    }
}
