using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenriRen;

namespace TelreZo.Tests
{
    public class HandshakeTests
    {
        /// <summary>
        /// With the handshake asked for (Upper.db NeedHandShake 0), the monitoring cycle puts a challenge
        /// into the 0xC1 request once the link is Normal; each answer goes through ewoipeo.OhYEIRJE, which
        /// refuses it. The first two refusals still count as success, the third reports ChecksumFail: the
        /// status line then reads "山寨板" in red and the pack controls are disabled.
        /// The pack reports a blank version, so every cycle starts again at 0xC1 (with a version, cycles
        /// start at 0x42 and 0xC1 is asked again only after a failed cycle).
        /// </summary>
        [Fact]
        public void ThreeRefusedAnswersReportChecksumFailAndTheFormShowsIt()
        {
            using (var frm = Ui.Start(behindHandshake: false))
            using (var pack = new FakePack(frm))
            {
                Assert.True(CommonMethod.IsNeedSK);
                var answers = AdminPack.Answers(version: "");
                int refused = 0;
                pack.Responder = request =>
                {
                    if (FakePack.Cmd(request) != 0xC1 || FakePack.Info(request).Length == 0) return answers(request);
                    refused++;
                    // The pack's answer follows its 20-byte version.
                    return FakePack.Reply(request, 0, AdminPack.Ascii("", 20).Concat(Enumerable.Reverse(FakePack.Info(request))).ToArray());
                };
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);

                Assert.True(Ui.WaitFor(() => refused == 2, 8000));
                Assert.Equal(8, FakePack.Info(pack.Sent(0xC1).Last()).Length);
                Assert.Equal(EnumObj.Communication.Normal, frm.Field<EnumObj.Communication>("CommStatus"));

                Assert.True(Ui.WaitFor(() => frm.Field<EnumObj.Communication>("CommStatus") == EnumObj.Communication.fdsgyjh, 3000));
                Assert.Equal(3, refused);
                var prBar = frm.Field<Control>("prBar");
                Assert.True(Ui.WaitFor(() => !frm.Get<Control>("tableLayoutPanelLeft").Enabled));
                Assert.Equal(LanguagePack.GetLanguageText(651.6), prBar.Text);
                Assert.Equal(Color.Red, frm.Field<DevComponents.DotNetBar.Controls.ProgressBarX>("prBar").ChunkColor);
                Assert.False(frm.Get<Control>("grpSwicthControl").Enabled);
            }
        }
    }
}
