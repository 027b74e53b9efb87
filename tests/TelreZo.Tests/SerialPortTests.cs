using System;
using System.IO.Ports;
using System.Windows.Forms;
using Xunit;

namespace TelreZo.Tests
{
    public class SerialPortTests
    {
        [Fact]
        public void OpenButtonOpensThePortStartsMonitoringAndClosesIt()
        {
            using (var frm = Ui.Start())
            using (var pack = new FakePack(frm))
            {
                frm.OpenPort(pack);
                var btn = frm.Get<Button>("btnOpenOrClose");
                Assert.Equal(LanguagePack.GetLanguageText(2, "关闭串口"), btn.Text);
                Assert.False(frm.Get<ComboBox>("cmbPort").Enabled);
                // Monitoring starts on its own and polls the pack.
                Assert.True(Ui.WaitFor(() => pack.Requests.Count > 0));

                frm.Call("btnOpenCloseSerialPort_Click", btn, EventArgs.Empty);
                Assert.False(frm.Field<SerialPort>("bms_SerialPort").IsOpen);
                Assert.Equal(LanguagePack.GetLanguageText(1, "打开串口"), btn.Text);
                Assert.True(frm.Get<ComboBox>("cmbPort").Enabled);
            }
        }
    }
}
