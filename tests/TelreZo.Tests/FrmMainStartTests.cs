using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TelreZo.Tests
{
    public class FrmMainStartTests
    {
        /// <summary>
        /// Starts the main window as Program does (Load runs Form1_Load) and waits for the start-up
        /// threads to fill the parameter combos from Upper.db and the port list.
        /// </summary>
        [Fact]
        public void MainWindowStartsWithItsTabs()
        {
            Exception error = null;
            ThreadExceptionEventHandler onError = (s, e) => error = e.Exception;
            Application.ThreadException += onError;
            using var frm = new FrmMain().QuietWhenDisposed();
            frm.Show();

            var combo = (ComboBox)frm.Controls.Find("parameterText_1", true).Single();
            var ports = (ComboBox)frm.Controls.Find("cmbPort", true).Single();
            int portCount = SerialPort.GetPortNames().Length;
            var watch = Stopwatch.StartNew();
            while ((combo.Items.Count < 1 || ports.Items.Count < portCount) && watch.ElapsedMilliseconds < 30000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            frm.Hide();
            // Only the start-up's errors count here; left attached, the handler would take the UI errors of later tests.
            Application.ThreadException -= onError;

            Assert.Null(error);
            Assert.True(combo.Items.Count > 0);
            Assert.Equal(portCount, ports.Items.Count);
            var tabs = (TabControl)frm.Controls.Find("tabControl1", true).Single();
            Assert.True(tabs.TabPages.Count > 0);
            // UIinit takes the setting and command pages out of the tabs.
            Assert.DoesNotContain(tabs.TabPages.Cast<TabPage>(), p => p.Name == "tbpgUpperSetting" || p.Name == "tbpgCmd");
            // Captions come from Language.xls: the balance labels show its text 600.
            Assert.NotEqual("", LanguagePack.GetLanguageText(600));
            Assert.Equal(LanguagePack.GetLanguageText(600), frm.Controls.Find("lblBalance1", true).Single().Text);
            Assert.All(tabs.TabPages.Cast<TabPage>(), p => Assert.False(string.IsNullOrEmpty(p.Text)));
        }
    }
}
