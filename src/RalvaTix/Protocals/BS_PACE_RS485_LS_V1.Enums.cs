namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V1
    {
        /// <summary>
        /// Reply command codes of AnalyseData; the codes are those BS_PACE_RS485_LS_V11 switches on for the same replies.
        /// </summary>
        private enum MainCommand
        {
            协议版本号 = 0x90,
            读取电池数据 = 0x42,
            读取报警和工作状态 = 0x44,
            机器升级 = 0xC1,
            读取电池记录 = 0xC2,
            软件版本号 = 0xA1,
            BMS时钟 = 0xB1,
            写配置信息1 = 0xD0,
            读配置信息1 = 0xD1,
            写配置信息2 = 0xD2,
            读配置信息2 = 0xD3,
            写配置信息3 = 0xD4,
            读配置信息3 = 0xD5,
            写配置信息4 = 0xD6,
            读配置信息4 = 0xD7,
            写配置信息5 = 0xD8,
            读配置信息5 = 0xD9,
            写配置信息7 = 0xDA,
            读配置信息7 = 0xDB,
            读配置信息10 = 0xDC,
            读配置信息11 = 0xDD,
            读配置信息12 = 0xDE,
            写配置信息12 = 0xDF,
            写配置信息17 = 0xE2,
            读配置信息17 = 0xE3,
            读配置信息18 = 0xE4,
            读配置信息19 = 0xE5,
            读配置信息15 = 0xA8,
            写配置信息15 = 0xA0,
            写配置信息16 = 0xB5,
            读配置信息16 = 0xB6,
            写配置信息14 = 0xAE,
            读配置信息14 = 0xAF,
            读配置信息20 = 0xE0,
            读配置信息21 = 0xE1,
            写配置信息22 = 0xE6,
            读配置信息22 = 0xE7,
            读系统配置信息1 = 0xA6,
            读系统配置信息2 = 0xED,
            读系统配置信息6 = 0xF3,
        }

        /// <summary>
        /// Positions in the current page (SystemCfgs[1]) of GenSystemSettingPack.
        /// </summary>
        private enum SysConfig_Current_Index
        {
            ChargeCurrent = 0,
            DisChargeCurrent = 2,
        }

        /// <summary>
        /// Position of the limit-gear check box in the start-up current page (SystemCfgs[3]).
        /// </summary>
        private enum SysConfig_ControlCommand_Index
        {
            LimitGear = 1,
        }

        /// <summary>
        /// Position of the cycle count in the cycle page (SystemCfgs[6]).
        /// </summary>
        private enum SysConfig_Circle_Index
        {
            CircleTimes = 0,
        }

        /// <summary>
        /// Command code of the Ethernet server/client write, as BS_PACE_RS485_LS_V11 sends it.
        /// </summary>
        private enum SendCommand
        {
            EthernetConfig = 0xF2,
        }
    }
}
