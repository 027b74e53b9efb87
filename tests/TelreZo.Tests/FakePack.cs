using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ZenriRen;

namespace TelreZo.Tests
{
    /// <summary>
    /// Test support: a battery pack at the far end of a pseudo-terminal. The form opens the pty as its
    /// serial port (ptyshim.so lets Mono do that); each frame it writes is kept in Requests and answered
    /// with what Responder returns (null: no answer). Mono never raises SerialPort.DataReceived, so after
    /// writing a reply the pack calls the form's own handler, as the event would.
    /// </summary>
    internal sealed class FakePack : IDisposable
    {
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] static extern int close(int fd);

        private readonly int _master;
        private readonly Thread _thread;
        private volatile bool _stop;
        private readonly FrmMain _form;
        public readonly string PortName;
        public readonly List<byte[]> Requests = new List<byte[]>();
        public Func<byte[], byte[]> Responder = request => null;

        public FakePack(FrmMain form)
        {
            _form = form;
            _master = posix_openpt(2 | 0x100 | 0x800); // O_RDWR | O_NOCTTY | O_NONBLOCK
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
                throw new InvalidOperationException("no pseudo-terminal");
            PortName = Marshal.PtrToStringAnsi(ptsname(_master));
            _thread = new Thread(Run) { IsBackground = true };
            _thread.Start();
        }

        private void Run()
        {
            var pending = new List<byte>();
            var buf = new byte[4096];
            while (!_stop)
            {
                int n = read(_master, buf, (IntPtr)buf.Length);
                if (n <= 0)
                {
                    Thread.Sleep(2);
                    continue;
                }
                for (int i = 0; i < n; i++)
                {
                    pending.Add(buf[i]);
                    if (buf[i] != 0x0D) continue;
                    var frame = pending.ToArray();
                    pending.Clear();
                    lock (Requests) Requests.Add(frame);
                    var reply = Responder(frame);
                    if (reply != null) Send(reply);
                }
            }
        }

        /// <summary>Writes bytes to the form's port and runs its receive handler until they are read.</summary>
        public void Send(byte[] reply)
        {
            write(_master, reply, (IntPtr)reply.Length);
            var port = _form.Field<SerialPort>("bms_SerialPort");
            var until = DateTime.Now.AddSeconds(1);
            while (port.IsOpen && port.BytesToRead < reply.Length && DateTime.Now < until) Thread.Sleep(1);
            while (port.IsOpen && port.BytesToRead > 0) _form.Call("Bms_SerialPort_DataReceived", port, null);
        }

        /// <summary>The frames sent so far with the given command (CID2).</summary>
        public List<byte[]> Sent(byte cmd)
        {
            lock (Requests) return Requests.Where(r => Cmd(r) == cmd).ToList();
        }

        public static byte Adr(byte[] frame) => Convert.ToByte(Encoding.ASCII.GetString(frame, 3, 2), 16);
        public static byte Cmd(byte[] frame) => Convert.ToByte(Encoding.ASCII.GetString(frame, 7, 2), 16);

        /// <summary>The INFO bytes of a frame (ASCII hex between the length field and the checksum).</summary>
        public static byte[] Info(byte[] frame)
        {
            string hex = Encoding.ASCII.GetString(frame, 13, frame.Length - 18);
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        /// <summary>A reply as a pack sends it: the request frame's layout with RTN in the command field.</summary>
        public static byte[] Reply(byte[] request, byte rtn = 0, byte[] info = null) => CommonMethod.GetData(info, Adr(request), rtn);

        public void Dispose()
        {
            // The form stops polling first, so it does not go on writing to (and reopening) a closed pty.
            _form.Quiet();
            _stop = true;
            _thread.Join(1000);
            close(_master);
        }
    }
}
