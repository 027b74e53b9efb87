/*
 * Gives each supported RS-232 protocol a fixed integer code and a readable name held in a
 * DescriptionAttribute, which reflection can read back to show or match the protocol. The enum
 * holds no logic, and an integer cast to it resolves only through these explicit numbers.
 */
using System.ComponentModel;

namespace RalvaTix.Protocals
{
    #region 232协议类型枚举

    /// <summary>
    /// 232协议类型枚举
    /// </summary>
    public enum _232ProtocalTypeEnum
    {
        /// <summary>
        /// Values are set by hand and do not follow version order: V2.2 is 0 while V2.9 is 2.
        /// Moving members around therefore keeps each value, but renumbering one changes what an
        /// existing integer means.
        /// </summary>
        [Description("HS-PACE-232-BP_V2.2")]
        HS_PACE_232_BP_V22 = 0,
        [Description("BS-PACE-232-BK_V1.0")]
        BS_PACE_232_BK_V1 = 1,
        [Description("HS-PACE-232-BP_V2.9")]
        HS_PACE_232_BP_V29 = 2,
        [Description("HS-PACE-232-BP_V2.8")]
        HS_PACE_232_BP_V28 = 3,
        [Description("HS-PACE-232-BP_V2.5")]
        HS_PACE_232_BP_V25 = 4,
        [Description("BS-PACE-232-JBS_V1.0")]
        BS_PACE_232_JBS_V1 = 5,
        [Description("PACE-RS232-TY16S")]
        PACE_RS232_TY16S = 6,
        [Description("HS-PACE-232-BP_V2.7")]
        HS_PACE_232_BP_V27 = 7,
        [Description("HS-PACE-232-BP_V2.6")]
        HS_PACE_232_BP_V26 = 8,
        [Description("HS-PACE-232-RD_V1.0")]
        HS_PACE_232_RD_V1 = 9,
        [Description("HS-PACE-232-BP_V2.4")]
        HS_PACE_232_BP_V24 = 10,
        [Description("HS-PACE-232-BP_V2.1")]
        HS_PACE_232_BP_V21 = 11,
        [Description("HS-PACE-232-BP_V1.6")]
        HS_PACE_232_BP_V16 = 12,
        /// <summary>
        /// Member names and Description texts differ in form: this member's name ends in V16FFFF
        /// while its text ends in V1.6F. A name lookup such as Enum.Parse and a lookup by
        /// Description text are therefore not interchangeable.
        /// </summary>
        [Description("HS-PACE-232-BP_V1.6F")]
        HS_PACE_232_BP_V16FFFF = 13,
        [Description("HS-PACE-232-RENNOLIA_V1.0")]
        HS_PACE_232_RENNOLIA_V1 = 14,
        [Description("HS-PACE-232-RENNOLIA_V1.1")]
        HS_PACE_232_RENNOLIA_V11 = 15,
        [Description("HS-PACE-232-BP-KX_V1.0")]
        HS_PACE_232_BP_KX_V1 = 16,
        [Description("HS-PACE-232-BP-KX_V1.0F")]
        HS_PACE_232_BP_KX_V1FFFF = 17,
        [Description("HS-PACE-232-BP-PND_V1.0")]
        HS_PACE_232_BP_PND_V1 = 18,
        [Description("HS-PC-232-BP-YY_V1.1")]
        HS_PC_232_BP_YY_V11 = 19,
        [Description("HS-PACE-232-DC_V1.0")]
        HS_PACE_232_DC_V1 = 20,
        [Description("HS-PACE-232-XY_V1.1")]
        HS_PACE_232_XY_V11 = 21,
        [Description("HS-PACE-232-XY_V1.0")]
        HS_PACE_232_XY_V1 = 22,
        [Description("HS-PACE-232-ZT_V1.0")]
        HS_PACE_232_ZT_V1 = 23,
        /// <summary>
        /// Values run 0 to 24 with none skipped or repeated, so a new member takes 25 and leaves
        /// every existing mapping intact.
        /// </summary>
        [Description("HS-PACE-232-OLT_V1.0")]
        HS_PACE_232_OLT_V1 = 24,

    }
    #endregion
}
