using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZenriRen;
using static TelreZo.Tests.PackCommands;

namespace TelreZo.Tests
{
    public class ParamsTests
    {
        /// <summary>
        /// What a pack answers to each read of the parameter page (flag byte, values in mV, mA,
        /// 0.1 K or steps of 100/25 ms, as AnalysisManual parses them), and what the combos show.
        /// </summary>
        private static readonly Dictionary<int, byte[]> ReadReplies = new Dictionary<int, byte[]>
        {
            [0xD1] = Cat(1, W(3650), W(3600), W(3400), 20),
            [0xD5] = Cat(1, W(54000), W(53000), W(52000), 30),
            [0xD3] = Cat(0, W(2800), W(2700), W(3000), 20),
            [0xD7] = Cat(1, W(42000), W(40000), W(45000), 10),
            [0xD9] = Cat(1, W(150), W(200), 20),
            [0xDB] = Cat(1, W(-150), W(-200), 30),
            [0xE3] = Cat(W(-300), 4),
            [0xE5] = Cat(8),
            [0xB6] = Cat(W(3400), W(30)),
            [0xA0] = Cat(W(2500), W(10)),
            [0xAF] = Cat(W(54000), W(1000), 15),
            [0xDD] = Cat(1, W(3280), W(3330), W(3230), W(3380), W(3430), W(3330)),
            [0xE1] = Cat(1, W(3580), W(3630), W(3530)),
            [0xE7] = Cat(1, W(2530), W(2480), W(2580), W(3330), W(3380), W(3280)),
            [0xDF] = Cat(1, W(2730), W(2680), W(2780), W(2630), W(2580), W(2680)),
        };

        private static readonly string[] ReadShown =
        {
            "3.65", "3.60", "3.40", "2000", "54.00", "53.00", "52.00", "3000", "2.80", "2.70", "3.00", "2000",
            "42.00", "40.00", "45.00", "1000", "150", "200", "2000", "150", "200", "3000", "300", "100", "200",
            "3.40", "30", "2.50", "10", "54.00", "1000", "55", "60", "50", "65", "70", "60",
            "0", "-5", "5", "-10", "-15", "-5", "85", "90", "80", "-20", "-25", "-15", "60", "65", "55", "15",
        };

        private static readonly int[] ReadOrder = { 0xD1, 0xD5, 0xD3, 0xD7, 0xD9, 0xDB, 0xE3, 0xE5, 0xB6, 0xA0, 0xAF, 0xDD, 0xE1, 0xE7, 0xDF };

        private static ComboBox Param(FrmMain frm, int n) => frm.Get<ComboBox>("parameterText_" + n);

        private static void ShowParamsPage(FrmMain frm)
        {
            var tabs = frm.Get<TabControl>("tabControl1");
            tabs.SelectedTab = frm.Field<TabPage>("tabpgParamsSetting");
            Ui.WaitFor(() => Param(frm, 1).Visible);
        }

        /// <summary>
        /// The parameter combos' autocomplete (parameterCmbx_TextChanged) holds the UI thread for
        /// 200 ms after each change. Tests whose subject it is not hold it off with the flag the form
        /// sets while a choice from the list is committed. (A read step fills up to six combos before
        /// its request counts as answered, within 1.5 s: on a busy machine the held UI thread and the
        /// pool threads waiting on it make steps time out and be sent again.)
        /// </summary>
        private static void HoldOffAutoComplete(FrmMain frm, bool holdOff) => frm.SetField("_isChangeCommitted", holdOff);

        /// <summary>Picks the first item of every parameter combo, as a user choosing from the lists.</summary>
        private static void ChooseFirstItems(FrmMain frm)
        {
            HoldOffAutoComplete(frm, true);
            for (int n = 1; n <= 53; n++) Param(frm, n).SelectedIndex = 0;
            HoldOffAutoComplete(frm, false);
        }

        [Fact]
        public void ReadAsksTheChosenPackForEachGroupAndFillsTheCombos()
        {
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r, 0, ReadReplies[FakePack.Cmd(r)])))
            {
                ShowParamsPage(frm);
                HoldOffAutoComplete(frm, true);
                frm.Get<ComboBox>("comboBox1").SelectedIndex = 3;
                string msg = frm.Press("BtnParamsRead_Click", "btnParamsRead");

                var sent = pack.Commands();
                Assert.Equal(ReadOrder, sent.Select(f => (int)FakePack.Cmd(f)));
                Assert.All(sent, f => Assert.Equal(3, FakePack.Adr(f)));
                Assert.Equal(LanguagePack.GetLanguageText(586) + "15/15", msg);
                Assert.Equal(ReadShown, Enumerable.Range(1, 53).Select(n => Param(frm, n).Text));
                // A value that changed is set in bold.
                Assert.True(Param(frm, 1).Font.Bold);
                Assert.Equal(new[] { true, true, false }, new[] { "checkBox1", "checkBox2", "checkBox3" }.Select(c => frm.Field<CheckBox>(c).Checked));
            }
        }

        /// <summary>
        /// After a read, Write (enabled by a login) sends each group back under its write code, the read
        /// code less one, holding what the pack's reply to that read held; 0xA0's group is read only.
        /// </summary>
        [Fact]
        public void WriteSendsBackWhatTheReadShows()
        {
            // The read shows the discharge currents by their magnitude and the write sends them as
            // shown, so this pack holds them positive.
            var replies = new Dictionary<int, byte[]>(ReadReplies) { [0xDB] = Cat(1, W(150), W(200), 30), [0xE3] = Cat(W(300), 4) };
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r, 0, replies.TryGetValue(FakePack.Cmd(r), out var info) ? info : null)))
            {
                ShowParamsPage(frm);
                HoldOffAutoComplete(frm, true);
                frm.Press("BtnParamsRead_Click", "btnParamsRead");
                Assert.Equal(ReadShown, Enumerable.Range(1, 53).Select(n => Param(frm, n).Text));
                frm.Call("SetAdminStatus", EnumObj.UserType.User3);
                string msg = frm.Press("btnParamsWrite", frm.Get<Button>("btnParamsWrite").PerformClick);

                var written = pack.Commands().Skip(ReadOrder.Length).ToList();
                Assert.Equal(new[] { 0xD0, 0xD4, 0xD2, 0xD6, 0xD8, 0xDA, 0xE2, 0xE4, 0xB5, 0xAE, 0xDC, 0xE0, 0xE6, 0xDE }, written.Select(f => (int)FakePack.Cmd(f)));
                Assert.All(written, f => Assert.Equal(replies[FakePack.Cmd(f) + 1], FakePack.Info(f)));
                Assert.Equal(LanguagePack.GetLanguageText(584) + "14/14", msg);
            }
        }

        /// <summary>A field out of range stops the write with the export's warning, and nothing is sent.</summary>
        [Fact]
        public void WriteSendsNothingWhileAFieldIsOutOfRange()
        {
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r)))
            {
                ShowParamsPage(frm);
                ChooseFirstItems(frm);
                Param(frm, 4).Text = "500";
                frm.Call("SetAdminStatus", EnumObj.UserType.User3);

                string msg = frm.Press("btnParamsWrite", frm.Get<Button>("btnParamsWrite").PerformClick);
                Assert.Equal("(*)" + LanguagePack.GetLanguageText(504.1), msg);
                Assert.Equal("Warning", frm.Icon());
                Assert.True(frm.Get<Label>("lblParamRed4").Visible);
                Assert.Empty(pack.Commands());
            }
        }

        [Fact]
        public void SetDefaultSendsTheDefaultCommand()
        {
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r)))
            {
                string msg = frm.Press("btnParamsSetDefault_Click", "btnParamsSetDefault");
                var sent = pack.Commands().Single();
                Assert.Equal(0xFF, FakePack.Cmd(sent));
                Assert.Equal(new byte[] { 2 }, FakePack.Info(sent));
                Assert.Equal(LanguagePack.GetLanguageText(59), msg);
            }
        }

        [Fact]
        public void ExportWritesTheParametersToXmlAndImportBringsThemBack()
        {
            string path = Path.Combine(Path.GetTempPath(), "params-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                using (var frm = PackCommands.Start())
                using (var dialogs = new Dialogs(frm) { FileName = path })
                {
                    ShowParamsPage(frm);
                    ChooseFirstItems(frm);
                    Param(frm, 1).SelectedItem = "3.65";
                    Param(frm, 38).SelectedItem = "-5";

                    Assert.Equal(LanguagePack.GetLanguageText(593), frm.Press("btnParamsExport_Click", "btnParamsExport"));
                    var doc = new XmlDocument();
                    doc.Load(path);
                    var nodes = doc.SelectNodes("/DocumentElement/Param").Cast<XmlElement>().ToDictionary(p => p.GetAttribute("Index"));
                    Assert.Equal(Enumerable.Range(1, 53).Select(n => n + ""), nodes.Keys.OrderBy(int.Parse));
                    Assert.Equal("3.65", nodes["1"].InnerText);
                    Assert.Equal(frm.Field<Label>("label93").Text, nodes["1"].GetAttribute("Name"));
                    Assert.Equal("-5", nodes["38"].InnerText);
                    Assert.Equal("2.50", nodes["2"].InnerText);

                    Param(frm, 1).SelectedItem = "4.00";
                    Param(frm, 38).SelectedItem = "10";
                    Assert.Equal(LanguagePack.GetLanguageText(593), frm.Press("btnParamsImport_Click", "btnParamsImport"));
                    Assert.Equal("3.65", Param(frm, 1).Text);
                    Assert.Equal("-5", Param(frm, 38).Text);
                    Assert.Equal(2, dialogs.Seen.Count);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StartCurrentIsReadIntoItsComboAndWrittenFromIt()
        {
            byte[] answer = null;
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r, 0, answer)))
            {
                answer = W(120);
                Assert.Equal(LanguagePack.GetLanguageText(586), frm.Press("btnStartCurrentRead_Click", "btnStartCurrentRead"));
                Assert.Equal("120", frm.Field<ComboBox>("cmbxStartCurrent").Text);

                answer = null;
                Assert.Equal(LanguagePack.GetLanguageText(59), frm.Press("btnStartCurrentSet_Click", "btnStartCurrentSet"));
                var sent = pack.Commands();
                Assert.Equal(new[] { 0xED, 0xEE }, sent.Select(f => (int)FakePack.Cmd(f)));
                Assert.Empty(FakePack.Info(sent[0]));
                Assert.Equal(W(120), FakePack.Info(sent[1]));
            }
        }

        /// <summary>
        /// Export first checks every shown parameter against its range from Upper.db: an empty
        /// field and a value under the minimum are both marked with their red star, valid fields
        /// are not, and nothing is written. Mending a field clears its own mark only.
        /// </summary>
        [Fact]
        public void RangeCheckMarksEachBadFieldAndStopsTheExport()
        {
            using (var frm = PackCommands.Start())
            using (var dialogs = new Dialogs(frm))
            {
                ShowParamsPage(frm);
                ChooseFirstItems(frm);
                Param(frm, 4).Text = "500";
                Param(frm, 9).Text = "";
                bool Marked(int n) => frm.Get<Label>("lblParamRed" + n).Visible;

                string msg = frm.Press("btnParamsExport_Click", "btnParamsExport");
                Assert.Equal("(*)" + LanguagePack.GetLanguageText(504.1), msg);
                Assert.Equal("Warning", frm.Icon());
                Assert.Equal(new[] { false, true, true }, new[] { 1, 4, 9 }.Select(Marked));
                Assert.Empty(dialogs.Seen);

                Param(frm, 4).Text = "1000";
                frm.Press("btnParamsExport_Click", "btnParamsExport");
                Assert.Equal(new[] { false, false, true }, new[] { 1, 4, 9 }.Select(Marked));
                Assert.Empty(dialogs.Seen);
            }
        }

        /// <summary>
        /// A reply with a return code other than 0 shows the reason GetMsgByRtn gives and changes
        /// nothing shown: for a single command, and for a step of the parameter read, which is tried
        /// twice and then ends the read.
        /// </summary>
        [Fact]
        public void RejectedRepliesShowTheirReason()
        {
            byte rtn = 0;
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r, FakePack.Cmd(r) == 0xD5 || FakePack.Cmd(r) == 0xF3 ? rtn : (byte)0, ReadReplies.TryGetValue(FakePack.Cmd(r), out var info) ? info : W(10000))))
            {
                HoldOffAutoComplete(frm, true);
                frm.Field<TextBox>("textBox2").Text = "2";
                rtn = 4;
                Assert.Equal(LanguagePack.GetLanguageText(18), frm.Press("button3_Click", "button3"));
                Assert.Equal("Warning", frm.Icon());
                Assert.Equal("2", frm.Field<TextBox>("textBox2").Text);

                rtn = 0x90;
                Assert.Equal(LanguagePack.GetLanguageText(22), frm.Press("BtnParamsRead_Click", "btnParamsRead"));
                Assert.Equal("Warning", frm.Icon());
                Assert.Equal(new[] { 0xF3, 0xD1, 0xD5, 0xD5 }, pack.Commands().Select(f => (int)FakePack.Cmd(f)));
                Assert.Equal("3.65", Param(frm, 1).Text);
                Assert.Equal("", Param(frm, 5).Text);
            }
        }

        /// <summary>
        /// A pack without the MOS/ambient groups answers their reads with RTN 4: the read counts
        /// them as skipped and goes on to the last group.
        /// </summary>
        [Fact]
        public void ReadSkipsTheGroupsThePackLacks()
        {
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Cmd(r) == 0xE1 || FakePack.Cmd(r) == 0xE7 ? FakePack.Reply(r, 4) : FakePack.Reply(r, 0, ReadReplies[FakePack.Cmd(r)])))
            {
                HoldOffAutoComplete(frm, true);
                string msg = frm.Press("BtnParamsRead_Click", "btnParamsRead");
                Assert.Equal(ReadOrder, pack.Commands().Select(f => (int)FakePack.Cmd(f)));
                Assert.Equal(LanguagePack.GetLanguageText(586) + "15/15", msg);
                Assert.Equal("0", Param(frm, 38).Text);
            }
        }

        /// <summary>Empty fields are refused with a message before anything is sent.</summary>
        [Fact]
        public void EmptyFieldsAreRefusedBeforeSending()
        {
            using (var frm = PackCommands.Start())
            using (var dialogs = new Dialogs(frm))
            using (var pack = frm.OpenPack(r => FakePack.Reply(r)))
            {
                Assert.Equal(LanguagePack.GetLanguageText(598), frm.Press("btnStartCurrentSet_Click", "btnStartCurrentSet"));
                Assert.Equal(LanguagePack.GetLanguageText(140), frm.Press("button10_Click", "button10"));
                frm.Field<TextBox>("textBox2").Text = "";
                frm.Call("button1_Click", frm.Field<Button>("button1"), EventArgs.Empty);
                Assert.Contains(dialogs.Seen, s => s.Contains(LanguagePack.GetLanguageText(506)));
                Assert.Empty(pack.Commands());
            }
        }
    }
}
