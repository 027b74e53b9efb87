/*
 * Tests that a CommunicationConfig survives a JsonHelper write and read, and that a missing or
 * malformed file gives a nonzero code and a null config. It also checks that only password and log
 * changes send "SaveConfig", how BMSConfig formats its starting value, and the bit rates from
 * ECAN's timing bytes. Each instance gets its own temp directory, which Dispose deletes.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using System;
using System.IO;
using Xunit;

namespace RalvaTix.Tests
{
    /// <summary>
    /// ConfigManager keeps CommunicationConfig in Configs/SystemConfig.json through JsonHelper.
    /// </summary>
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own unique directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "RalvaTixConfig" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Directory.Delete throws on a missing directory, and a test may finish without
            // creating one.
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void SettingsSurviveSaveAndLoad()
        {
            // The Configs folder does not exist yet, so the passing read shows ToJsonFile wrote
            // there anyway.
            string path = Path.Combine(dir, "Configs", "SystemConfig.json");
            var saved = new CommunicationConfig { IsCAN = true, Protocal = 3, Language = 1, SerialName = "COM7", PWD = StrEncrypt.Encrypt("abc123"), Log = true, Theme = ThemeEnum.Normal };

            JsonHelper.ToJsonFile(saved, path);

            Assert.Equal(0, JsonHelper.ReadJsonFile(path, out CommunicationConfig loaded));
            Assert.True(loaded.IsCAN);
            Assert.Equal(3, loaded.Protocal);
            Assert.Equal(1, loaded.Language);
            Assert.Equal("COM7", loaded.SerialName);
            // Comparing against a second Encrypt call only works if Encrypt gives the same output
            // for the same input.
            Assert.Equal(StrEncrypt.Encrypt("abc123"), loaded.PWD);
            Assert.True(loaded.Log);
            Assert.Equal(ThemeEnum.Normal, loaded.Theme);
        }

        [Fact]
        public void UnreadableSettingsReportFailure()
        {
            string path = Path.Combine(dir, "SystemConfig.json");
            // First case: neither the directory nor the file exists yet.
            Assert.NotEqual(0, JsonHelper.ReadJsonFile(path, out CommunicationConfig missing));
            Assert.Null(missing);

            Directory.CreateDirectory(dir);
            // Second case: the file exists, but its text is not valid JSON.
            File.WriteAllText(path, "{ not json");
            Assert.NotEqual(0, JsonHelper.ReadJsonFile(path, out CommunicationConfig broken));
            Assert.Null(broken);
        }

        [Fact]
        public void OnlyAChangedPasswordOrLogSwitchAsksForASave()
        {
            var config = new CommunicationConfig();
            int saves = 0;
            var recipient = new object();
            // The finally block unregisters this handler so it cannot count messages sent by later
            // tests.
            Messenger.Default.Register<string>(recipient, "SaveConfig", s => saves++);
            try
            {
                // Assigning PWD its own value and changing Protocal must not send anything.
                config.PWD = config.PWD;
                config.Protocal = 5;
                Assert.Equal(0, saves);
                config.PWD = StrEncrypt.Encrypt("abc123");
                config.Log = !config.Log;
                Assert.Equal(2, saves);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }
        }

        [Fact]
        public void AConstructedSettingHoldsTheGivenValue()
        {
            Assert.Equal(5.0.ToString("f2"), new BMSConfig("t", 5, 1, 300).NewValue);
            Assert.Equal("200", new BMSConfig("t", 200, 100, 500, true).NewValue);
            // The protocols pass 0 for a value not read yet, often below the range; it shows as before.
            Assert.Equal(0.0.ToString("f2"), new BMSConfig("t", 0, 20, 65).NewValue);
            Assert.Equal("0", new BMSConfig("t", 0, 1, 300, true).NewValue);
        }

        /// <summary>
        /// The CAN adapter's SJA1000 runs at 16 MHz: a bit is (BRP + 1) * (3 + TSEG1 + TSEG2) ticks of 8 MHz.
        /// The indexes are those of the connect panel's list (20Kbps, 50Kbps, ...).
        /// </summary>
        [Theory]
        [InlineData(0, 20)]
        [InlineData(1, 50)]
        public void CANTimingGivesTheListedBitRate(int index, int kbps)
        {
            var config = new ECAN { Can_BaudrateIndex = index }.GetInitConfig();
            // BRP is the low 6 bits of Timing0, TSEG1 the low 4 bits of Timing1 and TSEG2 bits 4
            // to 6. With integer division, 400 ticks give 20 and 160 ticks give 50.
            int ticks = ((config.Timing0 & 0x3F) + 1) * (3 + (config.Timing1 & 0x0F) + ((config.Timing1 >> 4) & 0x07));
            Assert.Equal(kbps, 8000 / ticks);
        }
    }
}
