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

namespace RalvaTix.Tests
{
    /// <summary>
    /// Protocol classes of part 1 (BS_*, CALNOTOR_*, EM_*, HS_PACE_232_BP_*). A BMS cannot be made under
    /// Mono (its brushes need PresentationCore), so the links are built with a null BMS and only the
    /// commands that do not read it are driven here: the polls, the control command, the clock write.
    /// </summary>
    public class ProtocolsPart1Tests
    {
        /// <summary>Links built straight from their constructors: reflection would have to check the null
        /// against the BMS type and so load it.</summary>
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
        public void EveryPart1ProtocolOfTheEnums_IsResolvedByItsMemberName()
        {
            if (!SimpleIoc.Default.IsRegistered<BMS>())
                SimpleIoc.Default.Register<BMS>(() => null);
            if (!SimpleIoc.Default.IsRegistered<CommunicationLink>(nameof(_232ProtocalTypeEnum.HS_PACE_232_BP_V22)))
                ProtocalServiceFactory.Register();

            var names = Enum.GetNames(typeof(_232ProtocalTypeEnum)).Concat(Enum.GetNames(typeof(_485ProtocalTypeEnum)));
            foreach (string name in Links.Keys.Where(names.Contains))
                Assert.Equal(name, SimpleIoc.Default.GetInstance<CommunicationLink>(name).GetType().Name);
            Assert.Equal(21, Links.Keys.Count(names.Contains));
        }

        [Theory]
        [MemberData(nameof(LinkNames))]
        public void Polls_AskForAnalogAndAlarmDataOfThePack(string name)
        {
            CommunicationLink link = Links[name]();
            Assert.Equal("25024642E002FF", Body(link.GetPACKAnalog(0x02, 0xFF)));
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
        /// 8 when ticked and 9 when cleared (EM_PACE_RS485_NS_V106's page passes its pair the other way round).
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
    }
}
