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

// The registration test fills the one SimpleIoc.Default; run test classes one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalvaTix.Tests
{
    /// <summary>
    /// The protocol classes. A BMS cannot be made under Mono (its brushes need PresentationCore), and once the runtime has tried
    /// to lay BMS out every class holding a BMS field fails to load. So the links are built with a null
    /// BMS and only the commands whose code never touches a BMS member are driven here; AnalyseData,
    /// the settings pages, PACE_CAN_TY (its fields read WPF resources) and the Modbus classes cannot run.
    /// </summary>
    public class ProtocolsTests
    {
        public static readonly Dictionary<string, Func<CommunicationLink>> Links = new Dictionary<string, Func<CommunicationLink>>
        {
            [nameof(BS_PACE_232_BK_V1)] = () => new BS_PACE_232_BK_V1(null),
            [nameof(BS_PACE_232_JBS_V1)] = () => new BS_PACE_232_JBS_V1(null),
            [nameof(BS_PACE_RS485_LS_V1)] = () => new BS_PACE_RS485_LS_V1(null),
            [nameof(BS_PACE_RS485_LS_V11)] = () => new BS_PACE_RS485_LS_V11(null),
            [nameof(CALNOTOR_RS485_V15)] = () => new CALNOTOR_RS485_V15(null),
            [nameof(CALNOTOR_RS485_YZ_V1)] = () => new CALNOTOR_RS485_YZ_V1(null),
            [nameof(EM_PACE_RS485_NS_V1051)] = () => new EM_PACE_RS485_NS_V1051(null),
            [nameof(EM_PACE_RS485_NS_V106)] = () => new EM_PACE_RS485_NS_V106(null),
            [nameof(HS_PACE_232_BP_KX_V1)] = () => new HS_PACE_232_BP_KX_V1(null),
            [nameof(HS_PACE_232_BP_KX_V1FFFF)] = () => new HS_PACE_232_BP_KX_V1FFFF(null),
            [nameof(HS_PACE_232_BP_PND_V1)] = () => new HS_PACE_232_BP_PND_V1(null),
            [nameof(HS_PACE_232_BP_PND_V1FFFF)] = () => new HS_PACE_232_BP_PND_V1FFFF(null),
            [nameof(HS_PACE_232_BP_V16)] = () => new HS_PACE_232_BP_V16(null),
            [nameof(HS_PACE_232_BP_V16FFFF)] = () => new HS_PACE_232_BP_V16FFFF(null),
            [nameof(HS_PACE_232_BP_V21)] = () => new HS_PACE_232_BP_V21(null),
            [nameof(HS_PACE_232_BP_V22)] = () => new HS_PACE_232_BP_V22(null),
            [nameof(HS_PACE_232_BP_V24)] = () => new HS_PACE_232_BP_V24(null),
            [nameof(HS_PACE_232_BP_V25)] = () => new HS_PACE_232_BP_V25(null),
            [nameof(HS_PACE_232_BP_V26)] = () => new HS_PACE_232_BP_V26(null),
            [nameof(HS_PACE_232_BP_V27)] = () => new HS_PACE_232_BP_V27(null),
            [nameof(HS_PACE_232_BP_V28)] = () => new HS_PACE_232_BP_V28(null),
            [nameof(HS_PACE_232_BP_V29)] = () => new HS_PACE_232_BP_V29(null),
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

        /// <summary>The frame's text between 0x7E and 0x0D, after checking the ends and the checksum.</summary>
        private static string Body(SendPack pack)
        {
            byte[] frame = pack.command;
            Assert.Equal(0x7E, frame[0]);
            Assert.Equal(0x0D, frame[frame.Length - 1]);
            Assert.True(RS485Protocal.ChkResponseData(frame));
            return Encoding.ASCII.GetString(frame, 1, frame.Length - 6);
        }

        [Fact]
        public void EveryProtocolOfTheEnums_IsResolvedByItsMemberName()
        {
            if (!SimpleIoc.Default.IsRegistered<BMS>())
                SimpleIoc.Default.Register<BMS>(() => null);
            if (!SimpleIoc.Default.IsRegistered<CommunicationLink>(nameof(_232ProtocalTypeEnum.HS_PACE_232_BP_V22)))
                ProtocalServiceFactory.Register();

            var names = Enum.GetNames(typeof(_232ProtocalTypeEnum)).Concat(Enum.GetNames(typeof(_485ProtocalTypeEnum)));
            foreach (string name in Links.Keys.Where(names.Contains))
                Assert.Equal(name, SimpleIoc.Default.GetInstance<CommunicationLink>(name).GetType().Name);
            Assert.Equal(33, Links.Keys.Count(names.Contains));
            // The CAN and Modbus links need a BMS to be built (they load only on Windows): registered by name.
            foreach (var name in Enum.GetNames(typeof(CANProtocalTypeEnum)).Concat(new[] { "Modbus_BMS_V13", "ObveNex_Modbus_V1" }))
                Assert.True(SimpleIoc.Default.IsRegistered<CommunicationLink>(name), name);
        }

        [Theory]
        [MemberData(nameof(LinkNames))]
        public void Polls_AskForAnalogAndAlarmDataOfThePack(string name)
        {
            CommunicationLink link = Links[name]();
            string info = name == nameof(HS_PACE_232_RD_V1) ? "02" : "FF";
            Assert.Equal("25024642E002" + info, Body(link.GetPACKAnalog(0x02, 0xFF)));
            Assert.Equal("25024644E002FF", Body(link.GetPACKAlarms(0x02, 0xFF)));
        }

        [Theory]
        [MemberData(nameof(LinkNames))]
        public void ClockWrite_SendsYearFrom2000ThenMonthDayHourMinuteSecond(string name)
        {
            SendPack pack = Links[name]().SetBMSDateTime(0x01, new DateTime(2024, 5, 6, 7, 8, 9));
            Assert.Equal("250146B2400C180506070809", Body(pack));
        }

        /// <summary>
        /// The limit-gear check box of each settings page (SystemCfgs[3].Configs[1]) sends control code
        /// 8 when ticked and 9 when cleared, as HS_PACE_232_DC_V1's page writes them (EM_PACE_RS485_NS_V106's
        /// page passes its pair the other way round).
        /// </summary>
        [Theory]
        [InlineData(nameof(BS_PACE_232_BK_V1), ControlCategory.OpenCurrentLimit, ControlCategory.CloseCurrentLimit)]
        [InlineData(nameof(BS_PACE_232_JBS_V1), ControlCategory.Sleep, ControlCategory.WakeUp)]
        [InlineData(nameof(BS_PACE_RS485_LS_V1), ControlCategory.OpenCurrentLimit, ControlCategory.CloseCurrentLimit)]
        [InlineData(nameof(BS_PACE_RS485_LS_V11), ControlCategory.OPEN_CURRENT_LIMITING, ControlCategory.CLOSE_CURRENT_LIMITING)]
        [InlineData(nameof(CALNOTOR_RS485_V15), ControlCategory.LimitGearOn, ControlCategory.LimitGearOff)]
        [InlineData(nameof(CALNOTOR_RS485_YZ_V1), ControlCategory.限容AntiDisableOn, ControlCategory.限容AntiDisableOff)]
        [InlineData(nameof(EM_PACE_RS485_NS_V1051), ControlCategory.Command_8, ControlCategory.Command_9)]
        [InlineData(nameof(EM_PACE_RS485_NS_V106), ControlCategory.ENABLE_LIMIT_CURRENT, ControlCategory.DISABLE_LIMIT_CURRENT)]
        [InlineData(nameof(HS_PACE_232_BP_KX_V1), ControlCategory.LimitOn, ControlCategory.LimitOff)]
        [InlineData(nameof(HS_PACE_232_BP_KX_V1FFFF), ControlCategory.第八档限流打开, ControlCategory.第九档限流关闭)]
        [InlineData(nameof(HS_PACE_232_BP_PND_V1), ControlCategory.EnableLimitCurrent, ControlCategory.DisableLimitCurrent)]
        [InlineData(nameof(HS_PACE_232_BP_PND_V1FFFF), ControlCategory.开启动态保护, ControlCategory.关闭动态保护)]
        [InlineData(nameof(HS_PACE_232_BP_V16), ControlCategory.OpenForcing, ControlCategory.CloseForcing)]
        [InlineData(nameof(HS_PACE_232_BP_V16FFFF), ControlCategory.LIMITING_CURRENT_ON, ControlCategory.LIMITING_CURRENT_OFF)]
        [InlineData(nameof(HS_PACE_232_BP_V21), ControlCategory.KEY_LIMIT_D_O_O, ControlCategory.KEY_LIMIT_D_C)]
        [InlineData(nameof(HS_PACE_232_BP_V22), ControlCategory.ChargeLimitEnable, ControlCategory.ChargeLimitDisable)]
        [InlineData(nameof(HS_PACE_232_BP_V24), ControlCategory.ChargLimitRelease, ControlCategory.ChargLimit)]
        [InlineData(nameof(HS_PACE_232_BP_V25), ControlCategory.ENABLE_CURRENT_LIMIT, ControlCategory.DISABLE_CURRENT_LIMIT)]
        [InlineData(nameof(HS_PACE_232_BP_V26), ControlCategory.Limit_Enable, ControlCategory.Limit_Disable)]
        [InlineData(nameof(HS_PACE_232_BP_V27), ControlCategory.ControlTheSuspensionOfChargingAndDischarging, ControlCategory.RemoveTheSuspensionOfChargingAndDischarging)]
        [InlineData(nameof(HS_PACE_232_BP_V28), ControlCategory.QPCTL, ControlCategory.QPCTR)]
        [InlineData(nameof(HS_PACE_232_BP_V29), ControlCategory.EnableCurrentLimit, ControlCategory.DisableCurrentLimit)]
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
        /// HS_PACE_232_BP_V22 (the default link) gets its version request from the piece once named
        /// HS_VALVINEX_232_BP_V22; called through the base type it must reach that piece.
        /// </summary>
        [Fact]
        public void DefaultLinkV22_PollsThePaceSoftwareVersionWithCommandC6()
        {
            SendPack pack = Links[nameof(HS_PACE_232_BP_V22)]().GetPaceSoftwareVersionInformation(0x01);
            Assert.Equal("250146C60000", Body(pack));
            Assert.True(pack.IsPolling);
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

        /// <summary>
        /// A Connect whose Open fails (a port of no device) keeps the link: SerialConnectViewModel retries on
        /// the same one, with the port the user picks next. The port object the link keeps must carry that
        /// name, or be gone so that the next Connect makes one with it.
        /// </summary>
        [Theory]
        [MemberData(nameof(LinkNames))]
        public void ConnectAfterAFailedOpen_TakesThePortChosenNext(string name)
        {
            CommunicationLink link = Links[name]();
            Assert.Equal(-2, link.Connect("/nonexistent/ralvatix-port-a", 9600));
            Assert.Equal(-2, link.Connect("/nonexistent/ralvatix-port-b", 9600));
            var port = link is RS232Protocal rs232 ? rs232._SerialPort : ((RS485Protocal)link)._SerialPort;
            Assert.Equal("/nonexistent/ralvatix-port-b", port?.PortName ?? "/nonexistent/ralvatix-port-b");
            link.DisConnect();
        }
    }
}
