using System;
using System.IO.Ports;
using System.Windows.Forms;
using LorroRix;
using Xunit;
using ZenriRen;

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

        /// <summary>
        /// Auto-connect: with the setting IsAutoConnected (chkAutoConnect, saved in Upper.db) the start-up
        /// thread of Form1_Load runs TryConnected, which opens each listed port in turn (last first), starts
        /// monitoring and keeps the first port whose pack answers. Connect (btnTryConnect) runs the same search.
        /// </summary>
        [Fact]
        public void AutoConnectFindsThePortWhosePackAnswers()
        {
            var dal = new UpperDal();
            var first = dal.GetUpdateSetting();
            var auto = dal.GetUpdateSetting();
            auto.IsAutoConnected = 1;
            Assert.True(Ui.WaitFor(() => dal.CommSetting(auto), 30000));
            try
            {
                SearchFindsThePacksPort(frm => { });
            }
            finally
            {
                // A write to Upper.db fails while another connection holds it, so the setting is put back until
                // it takes: left on, every later form would start by trying the machine's ports.
                Assert.True(Ui.WaitFor(() => dal.CommSetting(first), 30000));
            }
        }

        /// <summary>
        /// Connect (btnTryConnect, home page) runs TryConnected off the UI thread: the pack's port is found and
        /// monitoring starts on it.
        /// </summary>
        [Fact]
        public void ConnectButtonFindsThePortWhosePackAnswers()
        {
            SearchFindsThePacksPort(frm => frm.Get<Button>("btnTryConnect").PerformClick());
        }

        /// <summary>
        /// Starts a form with the pack's port listed, runs start (after Form1_Load) and waits for TryConnected to
        /// find the pack's port and monitor it.
        /// </summary>
        private static void SearchFindsThePacksPort(Action<FrmMain> start)
        {
            using (var frm = new FrmMain().QuietWhenDisposed())
            using (var pack = new FakePack(frm))
            {
                pack.Responder = new MonitorPack().Answer;
                // The machine's own ports are listed first, so the start-up adds none after the pack's
                // and TryConnected, which tries the last port first, never opens one (here ttyS0 is the console).
                var ports = frm.Get<ComboBox>("cmbPort");
                ports.Items.AddRange(SerialPort.GetPortNames());
                ports.Items.Add(pack.PortName);
                frm.Show();
                CommonMethod.IsNeedSK = false;
                start(frm);
                var btn = frm.Get<Button>("btnOpenOrClose");
                Assert.True(Ui.WaitFor(() => btn.Text == LanguagePack.GetLanguageText(2, "关闭串口") && !frm.Field<bool>("IsConnectTrying"), 60000));
                Assert.Equal(pack.PortName, frm.Field<SerialPort>("bms_SerialPort").PortName);
                Assert.Equal(pack.PortName, frm.Get<ComboBox>("cmbPort").SelectedItem);
                Assert.Equal(EnumObj.Communication.Normal, frm.Field<EnumObj.Communication>("CommStatus"));
                Assert.True(frm.IsMonitoring);
                Assert.NotEmpty(pack.Sent(0x44));
            }
        }
    }
}
