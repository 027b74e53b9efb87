using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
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

        /// <summary>Mono's runtime call behind Environment.GetCommandLineArgs, which sets the process's arguments.</summary>
        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// The four boxes UIinit reads (clear input, no repeat BMS/pack SN, clock auto write) are kept in
        /// TelreZo.exe.config: SaveAppSetting saves a change into the file beside Application.ExecutablePath, and
        /// the next start reads it through ConfigurationManager.AppSettings. In the test host neither is that file:
        /// under Mono ExecutablePath is the process's first argument (testhost.net48.exe), and AppSettings reads
        /// the test assembly's config, once (Mono's RefreshSection does not read it again). So TelreZo.exe is made
        /// the first argument, and the next start's AppSettings come from TelreZo.exe.config, as a new process of
        /// the program reads them.
        /// </summary>
        [Fact]
        public void ATickedBoxIsTickedAtTheNextStart()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelreZo.exe");
            byte[] config = File.ReadAllBytes(exe + ".config");
            string[] args = Environment.GetCommandLineArgs();
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var read = system.Field<object>("cfg");
            mono_runtime_set_main_args(1, new[] { exe });
            try
            {
                using (var frm = Ui.Start())
                    frm.Get<CheckBox>("chkAutoClearInput").Checked = true;
                system.SetField("cfg", ConfigurationManager.OpenExeConfiguration(exe));
                using (var frm = Ui.Start())
                    Assert.True(frm.Get<CheckBox>("chkAutoClearInput").Checked);
            }
            finally
            {
                system.SetField("cfg", read);
                mono_runtime_set_main_args(args.Length, args);
                File.WriteAllBytes(exe + ".config", config);
            }
        }
    }
}
