using RalvaTix.Interface;
using RalvaTix.Interface.PACKData;
using Xunit;

namespace RalvaTix.Tests
{
    /// <summary>
    /// The pack decoders the serial protocols hand a reply's info bytes to.
    /// </summary>
    public class DecoderTests
    {
        // Two leading bytes, 2 cells (3300, 3310), 1 sensor (2981), current -100, total 6610,
        // remaining 500, one skipped byte, full 1000, 12 cycles, design 1000, SOC 50, 8 status
        // bytes, then the optional SOH 99.
        private static readonly byte[] Analog =
        {
            0x00, 0x01,
            0x02, 0x0C, 0xE4, 0x0C, 0xEE,
            0x01, 0x0B, 0xA5,
            0xFF, 0x9C, 0x19, 0xD2, 0x01, 0xF4, 0x32, 0x03, 0xE8, 0x00, 0x0C, 0x03, 0xE8, 0x32,
            0, 0, 0, 0, 0, 0, 0, 0,
            0x63,
        };

        [Fact]
        public void AnalogReplyDecodesOnePack()
        {
            var analog = new PACKAnalog(Analog, 1, Analog.Length * 2);

            PACKAnalogData pack = analog.packs[0];
            Assert.Equal(2, pack.BatteryNum);
            Assert.Equal(new double[] { 3300, 3310 }, pack.SingleBatteryVoltages);
            Assert.Equal(new ushort[] { 2981 }, pack.Temperatures);
            Assert.Equal(-100, pack.PackCurrent);
            Assert.Equal(6610, pack.PackAllVoltage);
            Assert.Equal(5000, pack.PackRemainingCapacity);
            Assert.Equal(10000, pack.PackFullyCapacity);
            Assert.Equal(12, pack.Cycles);
            Assert.Equal(10000, pack.PackDesignCapacity);
            Assert.Equal(50, pack.SOC);
            Assert.Equal(99, pack.SOH);
        }

        [Fact]
        public void AnalogReplyRules()
        {
            byte[] noTail = new byte[Analog.Length - 1];
            System.Array.Copy(Analog, noTail, noTail.Length);
            byte[] tooManyCells = (byte[])Analog.Clone();
            tooManyCells[2] = 17;

            // The optional tail may be missing; the fixed part still decodes.
            var shortReply = new PACKAnalog(noTail, 1, noTail.Length * 2);
            Assert.Equal(50, shortReply.packs[0].SOC);
            Assert.Equal(0, shortReply.packs[0].SOH);
            // More than 16 cells, or an info length of 4 or less, decodes nothing.
            Assert.Null(new PACKAnalog(tooManyCells, 1, tooManyCells.Length * 2).packs[0]);
            Assert.Null(new PACKAnalog(Analog, 1, 4).packs[0]);
            // A reply too short for its own counts leaves the pack unfinished but does not throw.
            var cut = new PACKAnalog(new byte[] { 0x00, 0x01, 0x02, 0x0C }, 1, 8).packs[0];
            Assert.Equal(2, cut.BatteryNum);
            Assert.Null(cut.Temperatures);
        }

        // Two leading bytes, 2 cells (normal, code 5), 1 sensor (code 1), charge current 2,
        // voltage 0, discharge 0, protect 1 and 2, instruction state.
        private static readonly byte[] Alarms = { 0x00, 0x01, 0x02, 0x00, 0x05, 0x01, 0x01, 0x02, 0x00, 0x00, 0x04, 0x08, 0x80 };

        [Fact]
        public void AlarmReplyDecodesOnePack()
        {
            var alarms = new PACKAlarms(Alarms, 1, Alarms.Length * 2);

            PACKAlarmData pack = alarms.packs[0];
            Assert.Equal(new[] { AlarmEnum.Nomal, AlarmEnum.OtherErr }, pack.SingleBatteryAlarms);
            Assert.Equal(new[] { AlarmEnum.LowerLimit }, pack.TemperatureAlarms);
            Assert.Equal(AlarmEnum.HigherLimit, pack.PACKChargeCurrent);
            Assert.Equal(AlarmEnum.Nomal, pack.PACKAllVoltage);
            Assert.Equal(0x04, pack.ProtectStates1);
            Assert.Equal(0x08, pack.ProtectStates2);
            Assert.Equal(0x80, pack.InstructionsStates);
            Assert.Equal(0, pack.ControlStates);
        }

        [Fact]
        public void AlarmReplyRules()
        {
            // An info length of 4 or less leaves an empty pack.
            var empty = new PACKAlarms(Alarms, 1, 4).packs[0];
            Assert.NotNull(empty);
            Assert.Null(empty.SingleBatteryAlarms);
            // A reply cut inside the required part keeps what was read.
            var cut = new PACKAlarms(new byte[] { 0x00, 0x01, 0x02, 0x00, 0x05, 0x01 }, 1, 12).packs[0];
            Assert.Equal(AlarmEnum.OtherErr, cut.SingleBatteryAlarms[1]);
            Assert.Equal(1, cut.TemperatureNum);
            Assert.Equal(0, cut.ProtectStates1);
        }
    }
}
