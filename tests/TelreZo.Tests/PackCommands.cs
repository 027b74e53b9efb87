using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TelreZo.Tests
{
    /// <summary>
    /// Test support for the switch, parameter and calibration jobs: a pack that answers the form's
    /// requests and a click that waits for the form's message panel.
    /// </summary>
    internal static class PackCommands
    {
        private static readonly byte[] MonitorCmds = { 0xC1, 0xC2, 0x42, 0x44 };

        /// <summary>Starts the main window and waits until LoadParams has filled every parameter combo (the start-current one comes last).</summary>
        public static FrmMain Start()
        {
            var frm = Ui.Start();
            Assert.True(Ui.WaitFor(() => frm.Field<ComboBox>("cmbxStartCurrent").Items.Count > 0, 30000));
            return frm;
        }

        /// <summary>
        /// Opens a pack's port through the form. The pack answers each request with reply(request)
        /// and refuses the monitoring polls (RTN 4), so a poll never holds up a command.
        /// </summary>
        public static FakePack OpenPack(this FrmMain frm, Func<byte[], byte[]> reply)
        {
            var pack = new FakePack(frm);
            pack.Responder = r => MonitorCmds.Contains(FakePack.Cmd(r)) ? FakePack.Reply(r, 4) : reply(r);
            frm.OpenPort(pack);
            return pack;
        }

        /// <summary>The frames the form sent, monitoring polls left out.</summary>
        public static List<byte[]> Commands(this FakePack pack)
        {
            lock (pack.Requests) return pack.Requests.Where(r => !MonitorCmds.Contains(FakePack.Cmd(r))).ToList();
        }

        /// <summary>
        /// Runs a button's click handler and waits until the form's message panel has shown its
        /// outcome (Ok or Warning) and closed again; returns the message shown. A null handler raises
        /// the button's Click, so the handler the designer hooks to it runs.
        /// </summary>
        public static string Press(this FrmMain frm, string handler, string button)
        {
            var icon = frm.Field<PictureBox>("pcIcon");
            var panel = frm.Field<TableLayoutPanel>("tableLayoutPanel31");
            icon.Tag = null;
            if (handler == null) frm.Field<Button>(button).Call("OnClick", EventArgs.Empty);
            else frm.Call(handler, frm.Field<Button>(button), EventArgs.Empty);
            // The parameter read alone takes over 10 s: each combo it fills holds the UI thread 200 ms.
            Assert.True(Ui.WaitFor(() => (frm.Icon() == "Ok" || frm.Icon() == "Warning") && !panel.Visible, 60000), (handler ?? button) + " did not finish");
            // The command's worker resumes monitoring after the panel closes; the next command waits for that.
            Ui.WaitFor(() => !frm.Field<bool>("IsMonitorPause") && !frm.Field<bool>("_isManualRequesting"), 15000);
            return frm.Field<Label>("lblMsgContent").Text;
        }

        /// <summary>The icon of the form's message panel: Loading, Ok or Warning.</summary>
        public static string Icon(this FrmMain frm) => frm.Field<PictureBox>("pcIcon").Tag as string;

        public static byte[] W(int value) => new[] { (byte)(value >> 8), (byte)value };

        public static byte[] Cat(params object[] parts) =>
            parts.SelectMany(p => p is byte[] bytes ? bytes : new[] { Convert.ToByte(p) }).ToArray();
    }
}
