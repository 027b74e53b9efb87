using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZenriRen;

namespace TelreZo.Tests
{
    /// <summary>The frame rules the monitoring and the pack commands rest on.</summary>
    public class FrameRuleTests
    {
        private static string Ascii(byte[] frame, int start, int length) => Encoding.ASCII.GetString(frame, start, length);

        /// <summary>
        /// GetData: the length field is the count of info characters (12 bits) under a check nibble
        /// (InfoLength); the checksum is four hex digits that ChkResponseData accepts, also for sums whose
        /// complement is under 0x1000 (597 info bytes of 0x33 give 0FA3); a changed character fails it.
        /// </summary>
        [Fact]
        public void FramesCarryTheirLengthCodeAndAFourDigitChecksum()
        {
            string ver = CommonMethod.ver;
            CommonMethod.ver = "00";
            try
            {
                Assert.Equal("0000", Ascii(CommonMethod.GetData(null, 1, 0x42), 9, 4));
                Assert.Equal("D012", Ascii(CommonMethod.GetData(new byte[9], 1, 0x42), 9, 4));
                Assert.Equal("30FE", Ascii(CommonMethod.GetData(new byte[127], 1, 0x42), 9, 4));

                var big = CommonMethod.GetData(Enumerable.Repeat((byte)0x33, 597).ToArray(), 1, 0x42);
                Assert.Equal("0FA3", Ascii(big, big.Length - 5, 4));
                Assert.True(CommonMethod.ChkResponseData(big));
                big[20] = (byte)'4';
                Assert.False(CommonMethod.ChkResponseData(big));
            }
            finally
            {
                CommonMethod.ver = ver;
            }
        }

        /// <summary>
        /// Bms_SerialPort_DataReceived: frames failing the checksum only count until the third in a row,
        /// which ends the monitor request as "协议不匹配" (RTN_not_0); the monitoring then reports a failed link.
        /// </summary>
        [Fact]
        public void ThreeBadFramesInARowEndTheRequestAsAProtocolMismatch()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var answers = new MonitorPack();
                bool bad = false;
                EnumObj.RequestResult afterTwo = EnumObj.RequestResult.Init;
                string msg = null;
                pack.Responder = request =>
                {
                    var reply = answers.Answer(request);
                    if (!bad) return reply;
                    reply[reply.Length - 2] = (byte)(reply[reply.Length - 2] == '0' ? '1' : '0');
                    pack.Send(reply);
                    pack.Send(reply);
                    // Only the first bad request counts: the error count carries over to the next one.
                    if (msg != null) return null;
                    afterTwo = frm.Field<FrameInfo>("_serialPortFrmInfo").ReqestStatus;
                    pack.Send(reply);
                    msg = frm.Field<FrameInfo>("_serialPortFrmInfo").Msg;
                    return null;
                };
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);
                Assert.True(Ui.WaitFor(() => frm.Field<int>("_monitorCount") > 5));

                bad = true;
                Assert.True(Ui.WaitFor(() => frm.Field<EnumObj.Communication>("CommStatus") == EnumObj.Communication.Fail, 15000));
                Assert.Equal(EnumObj.RequestResult.Reqesting, afterTwo);
                Assert.Equal(LanguagePack.GetLanguageText(651.5), msg);
                var prBar = frm.Field<DevComponents.DotNetBar.Controls.ProgressBarX>("prBar");
                // The status timer sets the text and then the colour, each through its own Invoke.
                Assert.True(Ui.WaitFor(() => prBar.Text == LanguagePack.GetLanguageText(79) && prBar.ChunkColor == Color.Red));
                Assert.Equal(Color.Red, prBar.ChunkColor);
            }
        }

        /// <summary>
        /// A pack command answered with RTN 0x90 shows GetMsgByRtn's "ADR错误"; one left unanswered shows
        /// "通讯超时"; a pack that stops answering the monitoring turns the status line to "通讯超时" (TimeOut).
        /// </summary>
        [Fact]
        public void WrongAddressAndUnansweredRequestsShowTheirMessage()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var answers = new MonitorPack();
                Func<byte[], byte[]> charMos = request => FakePack.Reply(request, 0x90);
                pack.Responder = request => FakePack.Cmd(request) == 0x9A ? charMos(request) : answers.Answer(request);
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);
                Assert.True(Ui.WaitFor(() => frm.Field<int>("_monitorCount") > 5));

                var msg = frm.Get<Label>("lblMsgContent");
                var btn = frm.Get<Button>("btnCharMos");
                msg.Text = "";
                frm.Call("btnCharMos_Click", btn, EventArgs.Empty);
                Assert.True(Ui.WaitFor(() => msg.Text == LanguagePack.GetLanguageText(22)));
                // The command ends by resuming the monitoring (its buttons stay disabled until then).
                Assert.True(Ui.WaitFor(() => !frm.Field<bool>("IsMonitorPause")));

                charMos = request => null;
                msg.Text = "";
                frm.Call("btnCharMos_Click", btn, EventArgs.Empty);
                Assert.True(Ui.WaitFor(() => msg.Text == LanguagePack.GetLanguageText(79)));

                var prBar = frm.Field<DevComponents.DotNetBar.Controls.ProgressBarX>("prBar");
                Assert.True(Ui.WaitFor(() => prBar.Text == LanguagePack.GetLanguageText(666)));
                pack.Responder = request => null;
                Assert.True(Ui.WaitFor(() => prBar.Text == LanguagePack.GetLanguageText(79), 20000));
                Assert.Equal(EnumObj.Communication.TimeOut, frm.Field<EnumObj.Communication>("CommStatus"));
            }
        }

        /// <summary>
        /// Replies with empty fields (no cells, no temperatures, an alarm reply without its block, which the
        /// form takes as "无数据") still complete the cycle: the values shown before give way to "--", blank
        /// extremes and "无" in the state boxes.
        /// </summary>
        [Fact]
        public void RepliesWithEmptyFieldsClearTheValuesShown()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                var answers = new MonitorPack();
                bool empty = false;
                pack.Responder = request => empty && FakePack.Cmd(request) == 0x44 ? FakePack.Reply(request, 0, new byte[] { 0, 1 }) : answers.Answer(request);
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);
                string Text(string name) => frm.Get<Control>(name).Text;
                Assert.True(Ui.WaitFor(() => Text("txtFault") == LanguagePack.GetLanguageText(167)));

                answers.Packs[0].Cells = new ushort[0];
                answers.Packs[0].Temps = new ushort[0];
                empty = true;
                var none = LanguagePack.GetLanguageText(74);
                // The UI timer shows a pass control by control, and a pass may show the empty cells with the
                // alarms of the cycle before: the wait ends when the extremes after the cells are blank too.
                Assert.True(Ui.WaitFor(() => Text("txtFault") == none && Text("cell_TextBox1") == "--" && Text("txtVoltDiff") == "", 15000));
                Assert.Equal(new[] { "", "", "", "", "" }, new[] { "textBox14", "lblMaxVolCellNo", "textBox23", "lblMinVolCellNo", "txtVoltDiff" }.Select(Text));
                Assert.Equal(new[] { none, none }, new[] { "txtWarnig", "txtProtected" }.Select(Text));
                Assert.Equal("12.34", Text("txtCurrent"));
                Assert.Equal(EnumObj.Communication.Normal, frm.Field<EnumObj.Communication>("CommStatus"));
            }
        }
    }
}
