using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Protocals;
using RalvaTix.Service;
using Xunit;

// The registration tests of both protocol parts fill the one SimpleIoc.Default; run test classes one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalvaTix.Tests
{
    /// <summary>
    /// Protocol classes of part 2 (HS_PACE_232_DC/OLT/RD/RENNOLIA/XY/ZT, HS_PACE_RS485_*, HS_PC_*, PACE_*).
    /// A BMS cannot be made under Mono (its brushes need PresentationCore), and once the runtime has tried
    /// to lay BMS out every class holding a BMS field fails to load. So the links are built with a null
    /// BMS and only the commands whose code never touches a BMS member are driven here; AnalyseData,
    /// the settings pages, PACE_CAN_TY (its fields read WPF resources) and the Modbus classes cannot run.
    /// </summary>
    public class ProtocolsPart2Tests
    {
        public static readonly Dictionary<string, Func<CommunicationLink>> Links = new Dictionary<string, Func<CommunicationLink>>
        {
            [nameof(HS_PACE_232_DC_V1)] = () => new HS_PACE_232_DC_V1(null),
            [nameof(HS_PACE_232_DC_V1FFFF)] = () => new HS_PACE_232_DC_V1FFFF(null),
            [nameof(HS_PACE_232_OLT_V1)] = () => new HS_PACE_232_OLT_V1(null),
            [nameof(HS_PACE_232_RD_V1)] = () => new HS_PACE_232_RD_V1(null),
            [nameof(HS_PACE_232_RENNOLIA_V1)] = () => new HS_PACE_232_RENNOLIA_V1(null),
            [nameof(HS_PACE_232_RENNOLIA_V11)] = () => new HS_PACE_232_RENNOLIA_V11(null),
            [nameof(HS_PACE_232_XY_V1)] = () => new HS_PACE_232_XY_V1(null),
            [nameof(HS_PACE_232_XY_V11)] = () => new HS_PACE_232_XY_V11(null),
            [nameof(HS_PACE_232_ZT_V1)] = () => new HS_PACE_232_ZT_V1(null),
            [nameof(HS_PACE_RS485_BP_DORDAREL_V01)] = () => new HS_PACE_RS485_BP_DORDAREL_V01(null),
            [nameof(HS_PC_232_BP_YY_V11)] = () => new HS_PC_232_BP_YY_V11(null),
            [nameof(HS_PC_232_BP_YY_V11FFFF)] = () => new HS_PC_232_BP_YY_V11FFFF(null),
            [nameof(PACE_RS232_TY16S)] = () => new PACE_RS232_TY16S(null),
            [nameof(PACE_RS485_V10)] = () => new PACE_RS485_V10(null),
        };

        public static IEnumerable<object[]> LinkNames => Links.Keys.Select(n => new object[] { n });

        /// <summary>The frame's text between 0x7E and the checksum, after checking the ends and the checksum.</summary>
        private static string Body(SendPack pack)
        {
            byte[] frame = pack.command;
            Assert.Equal(0x7E, frame[0]);
            Assert.Equal(0x0D, frame[frame.Length - 1]);
            Assert.True(RS485Protocal.ChkResponseData(frame));
            return Encoding.ASCII.GetString(frame, 1, frame.Length - 6);
        }

        [Fact]
        public void EveryPart2ProtocolOfTheEnums_IsRegisteredUnderItsMemberName()
        {
            if (!SimpleIoc.Default.IsRegistered<BMS>())
                SimpleIoc.Default.Register<BMS>(() => null);
            if (!SimpleIoc.Default.IsRegistered<CommunicationLink>(nameof(CANProtocalTypeEnum.PACE_CAN_TY)))
                ProtocalServiceFactory.Register();

            var names = Enum.GetNames(typeof(_232ProtocalTypeEnum)).Concat(Enum.GetNames(typeof(_485ProtocalTypeEnum)));
            foreach (string name in Links.Keys.Where(names.Contains))
                Assert.Equal(name, SimpleIoc.Default.GetInstance<CommunicationLink>(name).GetType().Name);
            Assert.Equal(12, Links.Keys.Count(names.Contains));
            // The default CAN link the communication settings ask for first (built only on Windows).
            Assert.True(SimpleIoc.Default.IsRegistered<CommunicationLink>(nameof(CANProtocalTypeEnum.PACE_CAN_TY)));
        }

        /// <summary>
        /// HS_PACE_232_DC_V1's polls once passed their address and command under other parameter names;
        /// PACE_RS485_V10 called its frame builder through the type. HS_PACE_232_RD_V1's analog poll sends
        /// the address as the info byte.
        /// </summary>
        [Theory]
        [MemberData(nameof(LinkNames))]
        public void Polls_AskForAnalogAndAlarmDataOfThePack(string name)
        {
            CommunicationLink link = Links[name]();
            string info = name == nameof(HS_PACE_232_RD_V1) ? "02" : "FF";
            Assert.Equal("25024642E002" + info, Body(link.GetPACKAnalog(0x02, 0xFF)));
            Assert.Equal("25024644E002FF", Body(link.GetPACKAlarms(0x02, 0xFF)));
        }

        /// <summary>
        /// The limit-gear check box of each settings page (SystemCfgs[3].Configs[1]) sends control code 8
        /// when ticked and 9 when cleared, as HS_PACE_232_DC_V1's page writes them.
        /// </summary>
        [Theory]
        [InlineData(nameof(HS_PACE_232_DC_V1FFFF), ControlCategory.LIMIT_ON, ControlCategory.LIMIT_OFF)]
        [InlineData(nameof(HS_PACE_232_OLT_V1), ControlCategory.Unlock, ControlCategory.Lock)]
        [InlineData(nameof(HS_PACE_232_RD_V1), ControlCategory.OpenLimitingCommand, ControlCategory.CloseLimitingCommand)]
        [InlineData(nameof(HS_PACE_232_RENNOLIA_V1), ControlCategory.OpenFunction, ControlCategory.CloseFunction)]
        [InlineData(nameof(HS_PACE_232_RENNOLIA_V11), ControlCategory.FUNC1ON, ControlCategory.FUNC1OFF)]
        [InlineData(nameof(HS_PACE_232_XY_V1), ControlCategory.StartupLimitingCurrent, ControlCategory.StopLimitingCurrent)]
        [InlineData(nameof(HS_PACE_232_XY_V11), ControlCategory.LimitChargingCurrent, ControlCategory.LimitCancel)]
        [InlineData(nameof(HS_PACE_232_ZT_V1), ControlCategory.EnableCurrentLimiting, ControlCategory.DisableCurrentLimiting)]
        [InlineData(nameof(HS_PACE_RS485_BP_DORDAREL_V01), ControlCategory.StartLamp, ControlCategory.EndLamp)]
        [InlineData(nameof(HS_PC_232_BP_YY_V11), ControlCategory.ControlBack, ControlCategory.ControlCharge)]
        [InlineData(nameof(HS_PC_232_BP_YY_V11FFFF), ControlCategory.启机, ControlCategory.关机)]
        [InlineData(nameof(PACE_RS232_TY16S), ControlCategory.限流开启, ControlCategory.限流关闭)]
        public void LimitGearToggle_SendsControlCode8Or9(string name, ControlCategory ticked, ControlCategory cleared)
        {
            CommunicationLink link = Links[name]();
            Assert.Equal("25034699E00208", Body(link.ControlCommand(ticked, 0x03)));
            Assert.Equal("25034699E00209", Body(link.ControlCommand(cleared, 0x03)));
        }

        /// <summary>
        /// HS_PC_232_BP_YY_V11FFFF takes its command codes from ControlCode; each request must go out with
        /// the code HS_PC_232_BP_YY_V11 sends for the same method.
        /// </summary>
        [Fact]
        public void YyFFFF_SendsTheCommandCodesOfYyV11()
        {
            var requests = new Func<CommunicationLink, SendPack>[]
            {
                l => l.GetPACKAnalog(1), l => l.GetPACKAlarms(1), l => l.GetPACKNum(1), l => l.ControlCommand(ControlCategory.BeepAlarmEnable, 1),
                l => l.ChargingMOSFETControl(true, 1), l => l.DisChargingMOSFETControl(false, 1), l => l.Hibernate(1),
                l => l.ReadSingleHibernateParameter(1), l => l.ReadHistoryRecord(1, 3), l => l.ResetDefault(1),
                l => l.GetPACKCapacityInfo(1), l => l.ReadCurrentLimitParameters(1), l => l.ReadFullParametersAndBatteryAlarm(1),
                l => l.GetBMSDateTime(1), l => l.SetBMSDateTime(1, new DateTime(2024, 5, 6, 7, 8, 9)), l => l.ClearHistoryRecord(1),
                l => l.GetEqualizationParameters(1), l => l.GetSoftwareVersionInformation(1), l => l.GetProductInformation(1),
            };
            CommunicationLink yy = Links[nameof(HS_PC_232_BP_YY_V11)](), ffff = Links[nameof(HS_PC_232_BP_YY_V11FFFF)]();
            foreach (var request in requests)
            {
                SendPack expected = request(yy), actual = request(ffff);
                Assert.Equal(expected.cmd, actual.cmd);
                Assert.Equal(Body(expected).Substring(0, 8), Body(actual).Substring(0, 8));
            }
        }

        /// <summary>HS_PACE_232_XY_V11 writes its command codes as hex text (HexUtility.ToByte).</summary>
        [Fact]
        public void XyV11_ReadsParametersWithTheCodesWrittenAsHex()
        {
            CommunicationLink link = Links[nameof(HS_PACE_232_XY_V11)]();
            Assert.Equal("250146D10000", Body(link.ReadSingleOverChargeParameters(0x01)));
            Assert.Equal("250146E70000", Body(link.ReadAmbientTemperatureParameters(0x01)));
            Assert.Equal("250146620000", Body(link.ReadInverterProtocal(0x01)));
        }
    }
}
