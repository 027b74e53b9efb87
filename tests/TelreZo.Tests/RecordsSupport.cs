using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace TelreZo.Tests
{
    /// <summary>
    /// Test support for the record jobs: the replies of a one-pack BMS (default protocol, pack 1,
    /// 4 cells, 2 temperatures) to the monitor cycle 0xC1/0xC2/0x42/0x44, laid out as AnalysisMonitor
    /// reads them, and stored records (0xA1) as StoredAnalysis reads them.
    /// </summary>
    internal static class RecordsPack
    {
        public static readonly ushort[] Cells = { 3300, 3310, 3320, 3290 };

        /// <summary>Answers the monitor commands; null for any other command.</summary>
        public static byte[] Monitor(byte[] request)
        {
            switch (FakePack.Cmd(request))
            {
                case 0xC1: // software version, 20 ASCII bytes
                    return FakePack.Reply(request, 0, Encoding.ASCII.GetBytes("V1.0-REC".PadRight(20)));
                case 0xC2: // barcode and pack SN, 20 bytes each
                    return FakePack.Reply(request, 0, Encoding.ASCII.GetBytes("BARCODE01".PadRight(20) + "PACKSN01".PadRight(20)));
                case 0x42:
                    var analog = new List<byte> { 0, 1, (byte)Cells.Length };
                    foreach (var v in Cells) Word(analog, v);
                    analog.Add(2);
                    Word(analog, 2982); Word(analog, 2992); // 25.2 and 26.2 °C
                    Word(analog, 100);   // current 1.00 A
                    Word(analog, 13220); // total voltage 13.220 V
                    Word(analog, 5000);  // remaining capacity (x10)
                    analog.Add(0);
                    Word(analog, 10000); // full capacity (x10)
                    Word(analog, 5);     // cycles
                    Word(analog, 10000); // design capacity (x10)
                    return FakePack.Reply(request, 0, analog.ToArray());
                case 0x44:
                    var alarm = new List<byte> { 0, 1, (byte)Cells.Length };
                    alarm.AddRange(new byte[Cells.Length]);
                    alarm.AddRange(new byte[] { 2, 0, 0 });
                    alarm.AddRange(new byte[3 + 5 + 2 + 2]); // current/total/discharge, status 1-5, balance 1-2, soft fault/protection
                    return FakePack.Reply(request, 0, alarm.ToArray());
            }
            return null;
        }

        /// <summary>A stored record: time, cells, temperatures, current, voltage, capacities, status bytes.</summary>
        public static byte[] Record(DateTime time, ushort[] cells, ushort[] temps, short current, ushort voltage, ushort spare, ushort full, byte fc = 0)
        {
            var b = new List<byte> { (byte)(time.Year - 2000), (byte)time.Month, (byte)time.Day, (byte)time.Hour, (byte)time.Minute, (byte)time.Second };
            b.Add((byte)cells.Length);
            foreach (var v in cells) Word(b, v);
            b.Add((byte)temps.Length);
            foreach (var v in temps) Word(b, v);
            Word(b, (ushort)current);
            Word(b, voltage);
            Word(b, spare);
            Word(b, full);
            b.AddRange(new byte[] { 0, 0, fc, 0, 0 });
            return b.ToArray();
        }

        /// <summary>Answers 0xA1 from the records (index = INFO word); past the end RTN 6 (no data).</summary>
        public static byte[] Stored(byte[] request, IList<byte[]> records)
        {
            if (FakePack.Cmd(request) != 0xA1) return null;
            var info = FakePack.Info(request);
            int index = info[0] << 8 | info[1];
            return index < records.Count ? FakePack.Reply(request, 0, records[index]) : FakePack.Reply(request, 6);
        }

        private static void Word(List<byte> b, ushort v)
        {
            b.Add((byte)(v >> 8));
            b.Add((byte)v);
        }

        /// <summary>Opens the .xls a worker thread writes, once it is complete.</summary>
        public static HSSFWorkbook ReadXls(string path)
        {
            HSSFWorkbook book = null;
            Ui.WaitFor(() =>
            {
                try
                {
                    using (var fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        book = new HSSFWorkbook(fs);
                    return true;
                }
                catch
                {
                    return false;
                }
            });
            return book;
        }

        public static string Text(this ISheet sheet, int row, int col) => sheet.GetRow(row)?.GetCell(col)?.ToString();

        public static string TempXls(string name)
        {
            var dir = Path.Combine(Path.GetTempPath(), "telrezo-records-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name + ".xls");
        }
    }

    /// <summary>
    /// Test support: answers the modal dialogs the form opens, from a timer on the UI thread (it ticks
    /// inside their modal loops). A file dialog gets FileName typed in and Save/Open pressed, FrmAsk
    /// gets the button of AskResult, FrmSaveData gets its Save button pressed once, FrmMsg is closed.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 100 };
        private readonly HashSet<Form> _done = new HashSet<Form>();
        public string FileName;
        public DialogResult AskResult = DialogResult.OK;
        public readonly List<string> Seen = new List<string>();

        public Dialogs(Form main)
        {
            _timer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible && !_done.Contains(f)).Reverse().ToList())
                {
                    var ask = dialog as FrmAsk;
                    var save = dialog as FrmSaveData;
                    var msg = dialog as FrmMsg;
                    if (msg != null)
                    {
                        _done.Add(msg);
                        Seen.Add(msg.Msg);
                        msg.Close();
                    }
                    else if (ask != null)
                    {
                        _done.Add(ask);
                        Seen.Add(ask.Msg);
                        All(ask).OfType<Button>().First(b => b.DialogResult == AskResult).PerformClick();
                    }
                    else if (save != null)
                    {
                        _done.Add(save);
                        Seen.Add(save.Text);
                        // Posted, so this tick ends before the file dialog's modal loop begins.
                        save.BeginInvoke((Action)save.btnOK.PerformClick);
                    }
                    else
                    {
                        var name = All(dialog).FirstOrDefault(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("*."));
                        var ok = All(dialog).OfType<Button>().FirstOrDefault(b => b.Visible && (b.Text == "Save" || b.Text == "Open"));
                        if (name == null || ok == null) continue;
                        _done.Add(dialog);
                        Seen.Add(dialog.Text);
                        name.Text = FileName;
                        ok.PerformClick();
                    }
                    return;
                }
            };
            _timer.Start();
        }

        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

        public void Dispose() => _timer.Dispose();
    }
}
