using System;
using System.Diagnostics;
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
        /// thread to fill the parameter combos from Upper.db.
        /// </summary>
        [Fact]
        public void MainWindowStartsWithItsTabs()
        {
            Exception error = null;
            Application.ThreadException += (s, e) => error = e.Exception;
            var frm = new FrmMain();
            frm.Show();

            var combo = (ComboBox)frm.Controls.Find("parameterText_1", true).Single();
            var watch = Stopwatch.StartNew();
            while (combo.Items.Count < 1 && watch.ElapsedMilliseconds < 20000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            frm.Hide();

            Assert.Null(error);
            Assert.True(combo.Items.Count > 0);
            var tabs = (TabControl)frm.Controls.Find("tabControl1", true).Single();
            Assert.True(tabs.TabPages.Count > 0);
            // UIinit takes the setting and command pages out of the tabs.
            Assert.DoesNotContain(tabs.TabPages.Cast<TabPage>(), p => p.Name == "tbpgUpperSetting" || p.Name == "tbpgCmd");
            Assert.False(string.IsNullOrEmpty(LanguagePack.LanguageName));
            Assert.All(tabs.TabPages.Cast<TabPage>(), p => Assert.False(string.IsNullOrEmpty(p.Text)));
        }
    }
}
