using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenriRen;

// One form at a time: WinForms under Mono, the serial port and the program's statics are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelreZo.Tests
{
    /// <summary>Test support: starts the main window as Program does and reaches its members.</summary>
    internal static class Ui
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Shows FrmMain (Load runs Form1_Load) and waits for the start-up threads to fill the parameter
        /// combos. With behindHandshake the pack handshake that Form1_Load asks for is taken as passed,
        /// as the tests of the other jobs begin behind it.
        /// </summary>
        public static FrmMain Start(bool behindHandshake = true)
        {
            var frm = new FrmMain().QuietWhenDisposed();
            frm.Show();
            var combo = frm.Get<ComboBox>("parameterText_1");
            WaitFor(() => combo.Items.Count > 0, 20000);
            if (behindHandshake) CommonMethod.IsNeedSK = false;
            return frm;
        }

        /// <summary>
        /// Makes the form stop what it leaves running once it is disposed (see Quiet), so a test's form
        /// does not go on working beside the tests after it.
        /// </summary>
        public static FrmMain QuietWhenDisposed(this FrmMain frm)
        {
            frm.Disposed += (s, e) => frm.Quiet();
            return frm;
        }

        /// <summary>
        /// Ends the form's monitoring and its five one-shot System.Threading timers, which Dispose leaves
        /// running: each callback re-arms its timer through its field, so an idle timer put in the field
        /// ends the chain. Without this every disposed form keeps polling, retrying its closed port and
        /// taking CPU from the tests after it (about 1.5% of a core each).
        /// </summary>
        public static void Quiet(this FrmMain frm)
        {
            frm.HasMonitorStart = false;
            frm.SetField("IsPortOpen", false);
            foreach (var timer in new[] { "_clockTimer", "_analysisTimer", "_uiShowTimer", "_progressBarTimer", "_atuoSendTimer" })
                frm.SetField(timer, new System.Threading.Timer(_ => { }));
            frm.MonitorPause_Event.Set();
        }

        /// <summary>Opens the pack's port through the form's own open button.</summary>
        public static void OpenPort(this FrmMain frm, FakePack pack)
        {
            var cmbPort = frm.Get<ComboBox>("cmbPort");
            cmbPort.Items.Add(pack.PortName);
            cmbPort.SelectedItem = pack.PortName;
            frm.Call("btnOpenCloseSerialPort_Click", frm.Get<Button>("btnOpenOrClose"), EventArgs.Empty);
            WaitFor(() => frm.Field<SerialPort>("bms_SerialPort").IsOpen);
        }

        public static T Get<T>(this Form frm, string name) where T : Control => (T)frm.Controls.Find(name, true).Single();

        public static T Field<T>(this object obj, string name) => (T)obj.GetType().GetField(name, All).GetValue(obj);

        public static void SetField(this object obj, string name, object value) => obj.GetType().GetField(name, All).SetValue(obj, value);

        public static object Call(this object obj, string name, params object[] args)
        {
            try
            {
                return obj.GetType().GetMethods(All).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(obj, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Pumps the UI thread's messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > ms) return false;
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }
    }
}
