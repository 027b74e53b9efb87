/*
 * Gives each supported RS-485 protocol a fixed integer code, 0 to 8 with no gaps, and a display
 * string in a DescriptionAttribute.
 */
using System.ComponentModel;

namespace RalvaTix.Protocals
{
    #region 485协议类型枚举

    /// <summary>
    /// 485协议类型枚举
    /// </summary>
    public enum _485ProtocalTypeEnum
    {
        [Description("PACE-RS485_V1.0")]
        PACE_RS485_V10 = 0,
        [Description("PACE-RS485_MS_V1.0")]
        PACE_RS485_MS_V10 = 1,
        [Description("HS-PACE-RS485-BP-DORDAREL_V0.1")]
        HS_PACE_RS485_BP_DORDAREL_V01 = 2,
        /// <summary>
        /// The Description prefix here does not match the member name's prefix. A lookup by text
        /// must use the Description, not the identifier.
        /// </summary>
        [Description("DM-PACE-RS485-V1.05")]
        CALNOTOR_RS485_V15 = 3,
        [Description("EM-PACE-RS485-NS-V1.051")]
        EM_PACE_RS485_NS_V1051 = 4,
        [Description("EM-PACE-RS485-NS-V1.06")]
        EM_PACE_RS485_NS_V106 = 5,
        [Description("DM-PACE-RS485-YZ_V1.0")]
        CALNOTOR_RS485_YZ_V1 = 6,
        [Description("BS-PACE-RS485-LS_V1.0")]
        BS_PACE_RS485_LS_V1 = 7,
        [Description("BS-PACE-RS485-LS_V1.1")]
        BS_PACE_RS485_LS_V11 = 8,

    }
    #endregion
}
