using System;
using System.Collections.Generic;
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
                var challengeLengths = new List<int>();
                var afterTwo = EnumObj.Communication.Init;
                pack.Responder = request =>
                {
                    if (FakePack.Cmd(request) != 0xC1 || FakePack.Info(request).Length == 0) return answers(request);
                    // The state the first two refusals left is taken when the third challenge comes (the
                    // test thread may look only after the third answer, on a busy machine).
                    if (refused == 2) afterTwo = frm.Field<EnumObj.Communication>("CommStatus");
                    refused++;
                    challengeLengths.Add(FakePack.Info(request).Length);
                    // The pack's answer follows its 20-byte version.
                    return FakePack.Reply(request, 0, AdminPack.Ascii("", 20).Concat(Enumerable.Reverse(FakePack.Info(request))).ToArray());
                };
                frm.OpenPort(pack);
                frm.SetField("_intervalFromChecked", 100);

                Assert.True(Ui.WaitFor(() => frm.Field<EnumObj.Communication>("CommStatus") == EnumObj.Communication.fdsgyjh, 20000));
                Assert.Equal(3, refused);
                Assert.Equal(new[] { 8, 8, 8 }, challengeLengths);
                Assert.Equal(EnumObj.Communication.Normal, afterTwo);
                var prBar = frm.Field<Control>("prBar");
                // UiEnable disables the panels one Invoke at a time; the switch group comes after the left panel.
                Assert.True(Ui.WaitFor(() => !frm.Get<Control>("tableLayoutPanelLeft").Enabled && !frm.Get<Control>("grpSwicthControl").Enabled));
                Assert.Equal(LanguagePack.GetLanguageText(651.6), prBar.Text);
                Assert.Equal(Color.Red, frm.Field<DevComponents.DotNetBar.Controls.ProgressBarX>("prBar").ChunkColor);
                Assert.False(frm.Get<Control>("grpSwicthControl").Enabled);
            }
        }
    }
}
