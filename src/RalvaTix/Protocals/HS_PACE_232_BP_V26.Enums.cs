/*
 * Names the reply command codes that HS_PACE_232_BP_V26 parses; its values match
 * HS_PACE_232_BP_V24's list, except that 0xC2 is missing and 0x64 is added.
 */
namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V26
    {
        /// <summary>
        /// Reply command codes of AnalyseData; V25/V29 parse the same replies under these codes.
        /// </summary>
        private enum Cmd_232
        {
            GetPackNumber = 0x90,
            ReadPackAnalog = 0x42,
            ReadPackAlarm = 0x44,
            SoftWareVersionNumber = 0xC1,
            PACESoftWareVersionNumber = 0xC6,
            GetBoardRecords = 0xA1,
            BMSTime = 0xB1,
            /// <summary>
            /// The 0xD0–0xDF run is sixteen consecutive codes, each with its own name; because the
            /// values are explicit, declaration order carries no meaning.
            /// </summary>
            EnterReadSetFsm = 0xD0,
            ReadBatteryVoltageConfiguration = 0xD1,
            EnterReadBatteryVoltageConfigurationNext = 0xD2,
            ReadBatteryVoltageConfigurationNext = 0xD3,
            ReadBatteryVoltageConfigurationNextNext = 0xD4,
            ReadBatteryVoltageConfigurationNextNextNext = 0xD5,
            ReadBatteryVoltageConfigurationNowNext = 0xD6,
            ReadBatteryVoltageConfigurationNowNextNext = 0xD7,
            EnterReadBoardFsm = 0xD8,
            ReadBMUVconfiguration = 0xD9,
            ReadBMUIconfigurationNext = 0xDA,
            ReadBMUIconfiguration = 0xDB,
            ReadBMUTconfigurationNext = 0xDC,
            ReadBMUTconfiguration = 0xDD,
            ReadBMUTconfigurationNextNext = 0xDE,
            ReadBMUTconfigurationNextNextNext = 0xDF,
            ReadBMUMOSTconfigurationNext = 0xE2,
            ReadBMUMOSTconfiguration = 0xE3,
            ReadBMUBTOconfigurationNext = 0xA8,
            ReadBMUinsulationconfigurationNext = 0xB5,
            ReadBMUinsulationconfigurationNextNext = 0xB6,
            ReadBMUinsulationconfigurationNextNextNext = 0xA0,
            ReadSoc = 0xAE,
            ReadsocNext = 0xAF,
            /// <summary>
            /// 0xE4 and 0xE5 appear here instead of after 0xE3, but they are compared by value like
            /// every other member.
            /// </summary>
            GetBTOTimerRead = 0xE4,
            GetBTOTimerReadNext = 0xE5,
            ReadNormalChargeWindow = 0xE0,
            ReadNormalChargeWindowNext = 0xE1,
            ReadBTOTconfigurationNext = 0xE6,
            ReadBTOTconfigurationNextNext = 0xE7,
            /// <summary>
            /// ReadSoc and ReadSoc___ are separate members with the values 0xAE and 0xA6; a switch
            /// must use the exact name.
            /// </summary>
            ReadSoc___ = 0xA6,
            ReadRemainCapacityMinLevel = 0xED,
            ReadProtcolNumber = 0xEB,
            ProtcolList = 0x60,
            ReadProtcolNames = 0x61,
            GetCurrentProtocol = 0x62,
            /// <summary>
            /// This is the only code here that HS_PACE_232_BP_V24's list lacks; a byte with no
            /// member still casts but matches no case.
            /// </summary>
            ReadEC20Command = 0x64,
        }
    }
}
