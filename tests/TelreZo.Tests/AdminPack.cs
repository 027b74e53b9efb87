using System;
using System.Linq;
using System.Text;

namespace TelreZo.Tests
{
    /// <summary>
    /// Test support: answers of a pack to the monitoring cycle (0xC1 version, 0xC2 barcode and pack SN,
    /// 0x42/0x44 with no data block) and RTN 0 to every other command, in the layouts FrmMain.AnalysisMonitor.cs parses.
    /// </summary>
    internal static class AdminPack
    {
        public static byte[] Ascii(string text, int length) => Encoding.ASCII.GetBytes(text.PadRight(length, ' '));

        public static Func<byte[], byte[]> Answers(string version = "P16S100A", int packSnLength = 20) => request =>
        {
            switch (FakePack.Cmd(request))
            {
                case 0xC1: return FakePack.Reply(request, 0, Ascii(version, 20));
                case 0xC2: return FakePack.Reply(request, 0, Ascii("BAR01", 20).Concat(Ascii("PK01", packSnLength)).ToArray());
                case 0x42:
                case 0x44: return FakePack.Reply(request, 0, new byte[] { 0, 1 });
                default: return FakePack.Reply(request);
            }
        };
    }
}
