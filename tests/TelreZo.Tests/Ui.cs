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
            var frm = new FrmMain();
            frm.Show();
            var combo = frm.Get<ComboBox>("parameterText_1");
            WaitFor(() => combo.Items.Count > 0, 20000);
            if (behindHandshake) CommonMethod.IsNeedSK = false;
            return frm;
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
