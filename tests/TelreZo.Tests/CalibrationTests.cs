/*
 * Drives FrmMain's command-page buttons against a FakePack that answers over a pseudo-terminal. In
 * the first test, each case fills the boxes the handler reads and sets the INFO the pack will
 * reply with. It then presses the button and checks, among the frames sent since, the command
 * code, the INFO bytes, the message icon and text, and any value the form shows afterwards. The
 * cases share one form and one pack, so they run in order and may leave state for later ones. The
 * second test writes an IP address and port, then shows that an out-of-range box only warns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenriRen;
using static TelreZo.Tests.PackCommands;

namespace TelreZo.Tests
{
    public class CalibrationTests
    {
        /// <summary>
        /// Each calibration and set-up button of the command page: what the user enters, the
        /// command and INFO it sends, the pack's answer, and the message and values the form then
        /// shows.
        /// </summary>
        [Fact]
        public void CommandButtonsSendTheirFrameAndShowTheAnswer()
        {
            // The responder lambda captures this variable: null makes the pack answer with RTN 0
            // and the request's own INFO, and an array becomes the reply's INFO instead.
            byte[] answer = null;
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r, 0, answer ?? FakePack.Info(r))))
            {
                T Get<T>(string name) => frm.Field<T>(name);
                string Text(string name) => Get<Control>(name).Text;
                string done = LanguagePack.GetLanguageText(59), set = LanguagePack.GetLanguageText(178);
                string calibrated = LanguagePack.GetLanguageText(41), read = LanguagePack.GetLanguageText(541);
                // Fields: handler method name, button passed as sender, input set-up, expected
                // command and INFO, reply INFO (null echoes), expected message, and a reader for
                // the shown value with its expected text. The cases fix the scales: "1.2345" ×
                // 10000 is sent as W(12345), a W(25000) reply shows "2.5", capacity replies of 10,
                // 20 and 30 show "100,200,300", and DOD values go unscaled.
                var cases = new (string handler, string button, Action input, int cmd, byte[] info, byte[] reply, string msg, Func<string> shown, string expected)[]
                {
                    ("button1_Click", "button1", () => Get<TextBox>("textBox2").Text = "1.2345", 0xF2, W(12345), null, set, null, null),
                    ("button2_Click", "button2", () => Get<TextBox>("textBox3").Text = "0.5", 0xF4, W(5000), null, set, null, null),
                    ("button3_Click", "button3", null, 0xF3, new byte[0], W(25000), read, () => Text("textBox2"), "2.5"),
                    ("button4_Click", "button4", null, 0xF5, new byte[0], W(7500), read, () => Text("textBox3"), "0.75"),
                    ("button7_Click", "button7", null, 0xF6, new byte[] { 2 }, new byte[] { 1, 3 }, read,
                        () => Text("textBox7") + "/" + Text("textBox6"), LanguagePack.GetLanguageText(651.17) + "/" + LanguagePack.GetLanguageText(651.21)),
                    ("button11_Click", "button11", null, 0xF6, new byte[] { 3 }, new byte[] { 1, 0 }, read, () => Get<ComboBox>("comboBox2").SelectedIndex + "", "2"),
                    ("Button8_Click", "Button8", () => Get<ComboBox>("comboBox2").SelectedIndex = 1, 0x99, new byte[] { 0x33 }, null, done, null, null),
                    ("button9_Click", "button9", null, 0xFF, new byte[] { 1 }, null, done, null, null),
                    ("button10_Click", "button10", () => Get<ComboBox>("comboBox4").SelectedItem = "16", 0xB4, new byte[] { 16 }, null, set, null, null),
                    ("button12_Click", "button12", null, 0x89, new byte[0], new byte[] { 200 }, read, () => Text("textBox9"), "200"),
                    ("Button13_Click", "Button13", () => Get<TextBox>("textBox9").Text = "150", 0x8A, new byte[] { 150 }, null, set, null, null),
                    ("button14_Click", "btnDODget", null, 0x8B, new byte[0], Cat(W(300), W(1000), 5), read,
                        () => Text("txtDOD1") + "," + Text("txtDOD2") + "," + Text("txtDOD3"), "300,1000,5"),
                    ("button15_Click", "btnDODset", () => { Get<TextBox>("txtDOD1").Text = "400"; Get<TextBox>("txtDOD2").Text = "2000"; },
                        0x8C, Cat(W(400), W(2000)), null, set, () => Text("txtDOD3"), ""),
                    ("button20_Click", "button20", () => Get<ComboBox>("comboBox5").SelectedItem = "7", 0xA5, new byte[] { 7 }, null, set, null, null),
                    ("button21_Click", "button21", () => Get<ComboBox>("comboBox3").SelectedItem = "Low", 0x99, new byte[] { 9 }, null, set, null, null),
                    ("button36_Click", "button36", null, 0xAC, new byte[2], null, calibrated, null, null),
                    ("button39_Click", "button39", null, 0xAA, new byte[2], null, done, null, null),
                    ("button40_Click", "button40", null, 0xAB, new byte[2], null, calibrated, null, null),
                    ("btn_ReadBatteryCapacity_Click", "btn_ReadBatteryCapacity", null, 0xA6, new byte[0], Cat(W(10), W(20), W(30)),
                        LanguagePack.GetLanguageText(586), () => Text("textBox71") + "," + Text("textBox70") + "," + Text("textBox8"), "100,200,300"),
                };
                // Order matters: button14 fills txtDOD3 with "5", and the button15 case then
                // expects that box to be empty after the set.
                foreach (var c in cases)
                {
                    // Input runs before the reply changes, because setting a box or combo item
                    // does not send a frame.
                    c.input?.Invoke();
                    answer = c.reply;
                    // Counting the frames first and skipping them below leaves only the frames
                    // this press sent.
                    int before = pack.Commands().Count;
                    string msg = frm.Press(c.handler, c.button);
                    var sent = pack.Commands().Skip(before).ToList();
                    // Putting the handler name in each tuple makes a failing assertion name its
                    // case, and the count must be exactly one frame.
                    Assert.Equal((c.handler, 1, c.cmd), (c.handler, sent.Count, (int)FakePack.Cmd(sent[0])));
                    // Comparing hyphenated hex strings shows the differing bytes when the INFO
                    // does not match.
                    Assert.Equal(BitConverter.ToString(c.info), BitConverter.ToString(FakePack.Info(sent[0])));
                    Assert.Equal((c.handler, "Ok", c.msg), (c.handler, frm.Icon(), msg));
                    if (c.shown != null) Assert.Equal((c.handler, c.expected), (c.handler, c.shown()));
                }
            }
        }

        /// <summary>
        /// IP write (btnIPwrite, 0xF0): the pack receives the four address bytes and the port high
        /// byte first, as the 0xF1 reply carries them; a box beyond its size warns and sends nothing.
        /// </summary>
        [Fact]
        public void IpWriteSendsTheBoxesAndRefusesABadOne()
        {
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r, 0)))
            {
                // The port 502 is 0x01F6, so the expected INFO ends 01 F6, high byte first, after
                // 192, 168, 1 and 20.
                var texts = new[] { ("txtip1", "192"), ("txtip2", "168"), ("txtip3", "1"), ("txtip4", "20"), ("txtPort", "502") };
                foreach (var (box, text) in texts) frm.Field<TextBox>(box).Text = text;
                // The tab selection and User1 login make btnIPwrite reachable, and PerformClick
                // raises Click only on a button that can be selected.
                frm.Get<TabControl>("tabControl1").SelectedTab = frm.Get<TabPage>("tabPage1");
                frm.Call("SetAdminStatus", EnumObj.UserType.User1);
                var write = frm.Field<Button>("btnIPwrite");
                Assert.Equal(LanguagePack.GetLanguageText(59), frm.Press("btnIPwrite", write.PerformClick));
                var sent = pack.Commands().Single();
                Assert.Equal(0xF0, FakePack.Cmd(sent));
                Assert.Equal(BitConverter.ToString(Cat(192, 168, 1, 20, W(502))), BitConverter.ToString(FakePack.Info(sent)));

                // 256 does not fit in the byte the address takes, so the form warns with text
                // 504.1 and the pack still holds only the first frame.
                frm.Field<TextBox>("txtip3").Text = "256";
                Assert.Equal(LanguagePack.GetLanguageText(504.1), frm.Press("btnIPwrite", write.PerformClick));
                Assert.Equal("Warning", frm.Icon());
                Assert.Single(pack.Commands());
            }
        }
    }
}
