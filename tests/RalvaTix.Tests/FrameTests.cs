using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Xunit;

namespace RalvaTix.Tests
{
    /// <summary>
    /// The frames the serial links send and check: 0x7E, ver, address, "46", command, length,
    /// info as hex text, checksum, 0x0D. GenCommand reads no instance state, so it is called
    /// through a delegate without a link instance.
    /// </summary>
    public class FrameTests
    {
        private static Func<byte[], byte, byte, byte[]> GenCommand(Type link)
        {
            return (Func<byte[], byte, byte, byte[]>)Delegate.CreateDelegate(typeof(Func<byte[], byte, byte, byte[]>), null, link.GetMethod("GenCommand"));
        }

        [Theory]
        [InlineData(typeof(RS232Protocal))]
        [InlineData(typeof(RS485Protocal))]
        public void GenCommandBuildsTheFrameItsOwnCheckAccepts(Type link)
        {
            byte[] frame = GenCommand(link)(new byte[] { 0x01 }, 1, 0x42);

            Assert.Equal("~25014642E00201FD30\r", Encoding.ASCII.GetString(frame));
            bool ok = link == typeof(RS232Protocal) ? RS232Protocal.ChkResponseData(frame) : RS485Protocal.ChkResponseData(frame);
            Assert.True(ok);
        }

        [Fact]
        public void EmptyInfoSendsLengthZero()
        {
            byte[] frame = GenCommand(typeof(RS485Protocal))(null, 2, 0x4F);

            Assert.Equal("2502464F" + "0000", Encoding.ASCII.GetString(frame, 1, 12));
            Assert.True(RS485Protocal.ChkResponseData(frame));
        }

        [Fact]
        public void Rs232PadsALengthWithAZeroCheckNibbleToFourDigits()
        {
            // 68 bytes are 0x88 characters; 8 + 8 leaves a check nibble of 0.
            byte[] frame = GenCommand(typeof(RS232Protocal))(new byte[68], 1, 0x47);

            Assert.Equal("0088", Encoding.ASCII.GetString(frame, 9, 4));
            Assert.True(RS232Protocal.ChkResponseData(frame));
        }

        [Fact]
        public void ChkSumIsTheTwosComplementOfTheByteSum()
        {
            byte[] chk = RS485Protocal.ChkSum(Encoding.ASCII.GetBytes("25014642E00201"), 0, 14);

            Assert.Equal("FD30", Encoding.ASCII.GetString(chk));
            Assert.Equal(chk, RS232Protocal.ChkSum(Encoding.ASCII.GetBytes("25014642E00201"), 0, 14));
        }

        [Fact]
        public void ALongFrameKeepsTheLeadingZeroOfItsChecksum()
        {
            // 450 bytes of 0xFF are 900 "F" characters: the byte sum passes 0xF000, so the checksum is below 0x1000.
            byte[] frame = GenCommand(typeof(RS485Protocal))(Enumerable.Repeat((byte)0xFF, 450).ToArray(), 1, 0x47);

            Assert.Equal((byte)'0', frame[frame.Length - 5]);
            Assert.True(RS485Protocal.ChkResponseData(frame));
        }

        [Fact]
        public void ReplyChecks()
        {
            byte[] lower = Encoding.ASCII.GetBytes("~25014642E00201fd30\r");
            byte[] changed = Encoding.ASCII.GetBytes("~25014642E00202FD30\r");
            byte[] notHex = Encoding.ASCII.GetBytes("~25014642E00201FDZ0\r");

            // Both sides are compared as numbers, so case does not matter.
            Assert.True(RS232Protocal.ChkResponseData(lower));
            Assert.True(RS485Protocal.ChkResponseData(lower));
            Assert.False(RS232Protocal.ChkResponseData(changed));
            Assert.False(RS485Protocal.ChkResponseData(changed));
            Assert.Throws<FormatException>(() => RS232Protocal.ChkResponseData(notHex));
        }

        /// <summary>The serial links but those whose handler reads the log switch from a ConfigManager (it needs a BMS).</summary>
        public static IEnumerable<object[]> ReceivingLinks => ProtocolsTests.LinkNames.Where(n => !new[] { nameof(Protocals.HS_PACE_232_BP_V16), nameof(Protocals.HS_PACE_232_DC_V1), nameof(Protocals.HS_PACE_232_DC_V1FFFF) }.Contains((string)n[0]));

        /// <summary>
        /// A reply read by the link's receive handler: a good frame goes out to the "RegisterCMD"
        /// listeners, one whose checksum fails (head, tail and length still right) does not.
        /// </summary>
        [Theory]
        [MemberData(nameof(ReceivingLinks))]
        public void AReplyWithABadChecksumIsNotPublished(string name)
        {
            byte[] good = GenCommand(typeof(RS232Protocal))(new byte[] { 0x01, 0x02 }, 1, 0x00);
            byte[] bad = (byte[])good.Clone();
            bad[13] = (byte)'3';

            Assert.Equal(1, Published(name, good));
            Assert.Equal(0, Published(name, bad));
        }

        /// <summary>
        /// Runs the link's DataReceived handler once on a port whose bytes come from a file: Mono's
        /// serial stream reads any file descriptor it is given. Returns the packs published.
        /// </summary>
        private static int Published(string name, byte[] reply)
        {
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            CommunicationLink link = ProtocolsTests.Links[name]();
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, reply);
            IMessenger messenger = Messenger.Default;
            Messenger.OverrideDefault(new Messenger());
            int published = 0;
            Messenger.Default.Register<RecivePack>(link, "RegisterCMD", p => published++);
            try
            {
                using (var file = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var port = new SerialPort(path);
                    object stream = FormatterServices.GetUninitializedObject(typeof(SerialPort).Assembly.GetType("System.IO.Ports.SerialPortStream"));
                    GC.SuppressFinalize(port);
                    GC.SuppressFinalize(stream);
                    stream.GetType().GetField("fd", Private).SetValue(stream, (int)file.SafeFileHandle.DangerousGetHandle());
                    stream.GetType().GetField("read_timeout", Private).SetValue(stream, 1000);
                    typeof(SerialPort).GetField("stream", Private).SetValue(port, stream);
                    typeof(SerialPort).GetField("is_open", Private).SetValue(port, true);
                    link.GetType().GetField("_SerialPort").SetValue(link, port);
                    link.GetType().GetField("_surplusByte").SetValue(link, new byte[0]);
                    link.GetType().GetMethod("DataReceive_Method", Private | BindingFlags.DeclaredOnly).Invoke(link, new object[] { port, null });
                }
            }
            finally
            {
                Messenger.OverrideDefault(messenger);
                File.Delete(path);
            }
            return published;
        }
    }
}
