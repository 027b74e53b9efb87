using System;
using System.Collections.Generic;
using System.Linq;

namespace TelreZo.Tests
{
    /// <summary>
    /// Test support: a pack's answers to the whole monitoring cycle (0xC1, 0xC2 as AdminPack gives them; 0x42
    /// analog and 0x44 alarm data in the layouts AnalysisMonitor parses with no protocol code, where the form
    /// works out SOC and SOH). The frame address chooses the pack (Packs[adr - 1]); 0xFF answers for all packs.
    /// </summary>
    internal sealed class MonitorPack
    {
        internal sealed class Data
        {
            public ushort[] Cells = { 3300, 3310, 3290, 3305 };    // mV
            public byte[] CellAlarms = { 0, 1, 0, 0 };             // 1: warning
            public ushort[] Temps = { 2982, 2990, 3000, 3010 };    // 0.1 K; with a "P" version the last two are MOS and environment
            public short Current = 1234;                           // 0.01 A
            public ushort TotalVolt = 13205, Remain = 5000, Full = 10000, Cycle = 3, Design = 10000; // mV, 10 mAh
            public byte Status1 = 0x01, Status3 = 0x02, Status5 = 0x04, Balance1 = 0x05, SoftFault = 0x02;
        }

        public readonly List<Data> Packs = new List<Data> { new Data() };
        /// <summary>false: the older 0x44 layout, whose packs end at the soft protection byte (no pack type).</summary>
        public bool PackType = true;
        private readonly Func<byte[], byte[]> _others = AdminPack.Answers();

        public byte[] Answer(byte[] request)
        {
            byte adr = FakePack.Adr(request);
            var packs = adr == 0xFF ? Packs : new List<Data> { Packs[adr - 1] };
            var info = new List<byte> { 0, adr == 0xFF ? (byte)Packs.Count : adr };
            switch (FakePack.Cmd(request))
            {
                case 0x42:
                    foreach (var p in packs)
                    {
                        info.Add((byte)p.Cells.Length);
                        foreach (var c in p.Cells) Word(info, c);
                        info.Add((byte)p.Temps.Length);
                        foreach (var t in p.Temps) Word(info, t);
                        Word(info, (ushort)p.Current);
                        Word(info, p.TotalVolt);
                        Word(info, p.Remain);
                        info.Add(2);
                        Word(info, p.Full);
                        Word(info, p.Cycle);
                        Word(info, p.Design);
                    }
                    break;
                case 0x44:
                    foreach (var p in packs)
                    {
                        info.Add((byte)p.Cells.Length);
                        info.AddRange(p.CellAlarms);
                        info.Add((byte)p.Temps.Length);
                        info.AddRange(new byte[p.Temps.Length]);
                        // current, total voltage, discharge current, status 1-5, balance 1-2, soft fault, soft protection, pack type
                        info.AddRange(new byte[] { 0, 0, 0, p.Status1, 0, p.Status3, 0, p.Status5, p.Balance1, 0, p.SoftFault, 0, 0 }.Take(PackType ? 13 : 12));
                    }
                    break;
                default:
                    return _others(request);
            }
            return FakePack.Reply(request, 0, info.ToArray());
        }

        private static void Word(List<byte> info, ushort value)
        {
            info.Add((byte)(value >> 8));
            info.Add((byte)value);
        }
    }
}
