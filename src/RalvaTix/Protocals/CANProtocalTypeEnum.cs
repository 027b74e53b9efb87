using System.ComponentModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// CAN上位机协议类型枚举
    /// </summary>
    public enum CANProtocalTypeEnum
    {
        /// <summary>
        /// PACE-CAN_TY协议
        /// </summary>
        [Description("PACE-CAN-TY")] PACE_CAN_TY,
    }
}
