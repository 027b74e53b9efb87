using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TelreZo.Tests
{
    public class SwitchTests
    {
        /// <summary>
        /// Each switch button sends its command with its sub-command byte (buttons not yet set by
        /// monitoring send their "on" or "off" value, e.g. buzzer 0x0C) and shows the pack's answer.
        /// The sleep command, answered while monitoring runs, closes the port.
        /// </summary>
        [Fact]
        public void SwitchButtonsSendTheirCommandAndShowThePacksAnswer()
        {
            var cases = new[]
            {
                ("btnCharMos_Click", "btnCharMos", 0x9A, 0x01),
                ("btnDisCharMos_Click", "btnDisCharMos", 0x9B, 0x01),
                ("btnAudioAlarm_Click", "btnAudioAlarm", 0x99, 0x0C),
                ("btnLightAlarm_Click", "btnLightAlarm", 0x99, 0x07),
                ("btnLimit_Click", "btnLimit", 0x99, 0x0B),
                ("button5_Click", "button5", 0x99, 0x31),
                ("button6_Click", "button6", 0x99, 0x30),
                ("btnSleep_Click", "btnSleep", 0x9C, 0x01),
            };
            using (var frm = PackCommands.Start())
            using (var pack = frm.OpenPack(r => FakePack.Reply(r, 0, FakePack.Info(r))))
            {
                foreach (var (handler, button, cmd, info) in cases)
                {
                    int before = pack.Commands().Count;
                    string msg = frm.Press(handler, button);
                    var sent = pack.Commands().Skip(before).ToList();
                    Assert.Equal((handler, 1, cmd, info), (handler, sent.Count, (int)FakePack.Cmd(sent[0]), (int)FakePack.Info(sent[0]).Single()));
                    Assert.Equal((handler, "Ok", LanguagePack.GetLanguageText(59)), (handler, frm.Icon(), msg));
                }
                Assert.True(Ui.WaitFor(() => !frm.Field<SerialPort>("bms_SerialPort").IsOpen, 15000));
                Assert.Equal(LanguagePack.GetLanguageText(1), frm.Get<Button>("btnOpenOrClose").Text);
            }
        }
    }
}
