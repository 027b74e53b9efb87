/*
 * Names the reply command codes that HS_PACE_232_BP_V24 parses; unlike the byte-based ControlCode
 * it is int-based, so a received byte is widened before it is compared.
 */
namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V24
    {
        /// <summary>
        /// Reply command codes of AnalyseData; V25/V29 parse the same replies under these codes.
        /// </summary>
        private enum BMSCommandEnum
        {
            HostUploadNumberPackCommand = 0x90,
            AnalogQuantityCommand = 0x42,
            AlarmSignCommand = 0x44,
            BmsSoftwareVersionCommand = 0xC1,
            TBSoftwareVersionCommand = 0xC6,
            BIOSVersionCommand = 0xC2,
            BoardHistoryDataCommand = 0xA1,
            BoardRealTimeCommand = 0xB1,
            /// <summary>
            /// The hex number in a member's name is not its value: SoftwareReadConfigID0x1 is 0xD1,
            /// and a comparison uses only the value.
            /// </summary>
            BoardGroupAllParamCommand = 0xD0,
            SoftwareReadConfigID0x1 = 0xD1,
            SoftwareWriteConfigID0x1 = 0xD2,
            SoftwareReadConfigID0x2 = 0xD3,
            SoftwareWriteConfigID0x2 = 0xD4,
            SoftwareReadConfigID0x4 = 0xD5,
            SoftwareWriteConfigID0x4 = 0xD6,
            SoftwareReadConfigID0x3 = 0xD7,
            SoftwareWriteConfigID0x3 = 0xD8,
            SoftwareReadConfigID0x5 = 0xD9,
            SoftwareWriteConfigID0x5 = 0xDA,
            SoftwareReadConfigID0x7 = 0xDB,
            SoftwareWriteConfigID0x7 = 0xDC,
            SoftwareReadConfigID0x9 = 0xDD,
            SoftwareWriteConfigID0x9 = 0xDE,
            SoftwareReadConfigID0xA = 0xDF,
            SoftwareWriteConfigID0xA = 0xE2,
            SoftwareReadConfigID0x10 = 0xE3,
            SoftwareWriteConfigID0x10 = 0xE4,
            SoftwareReadConfigID0x14 = 0xE5,
            /// <summary>
            /// Every value is explicit, so these members' place after the 0xD0–0xE5 run has no
            /// effect on matching.
            /// </summary>
            SoftwareReadConfigID0x8 = 0xA8,
            SoftwareReadConfigID0x20 = 0xA0,
            SoftwareWriteConfigID0x21 = 0xB5,
            SoftwareReadConfigID0x21 = 0xB6,
            SoftwareReadConfigID0x6 = 0xAE,
            SoftwareReadConfigID0x6E = 0xAF,
            /// <summary>
            /// 0xE0 and 0xE1 fill the gap between 0xDF and 0xE2; no two members share a value.
            /// </summary>
            SoftwareReadConfigID0x8E = 0xE0,
            SoftwareReadConfigID0x22 = 0xE1,
            SoftwareWriteConfigID0x22 = 0xE6,
            SoftwareReadConfigID0x30 = 0xE7,
            SystemReadConfigID0x8 = 0xA6,
            SystemWriteConfigID0x8 = 0xED,
            SystemBoardProtocolID0xB = 0xEB,
            /// <summary>
            /// A byte with no member, such as 0x43, still casts to this enum as an unnamed number,
            /// so a switch sends it to its default branch.
            /// </summary>
            SoftwareReadProtocolListID0x60 = 0x60,
            HostReadProtocolNameID0x61 = 0x61,
            SoftWareCurrentProtocolMachineNumberID0x62 = 0x62,
        }
    }
}
