
namespace RalvaTix.Interface.PACKData
{
    /// <summary>
    /// 告警状态枚举
    /// </summary>
    public enum AlarmEnum
    {
        /// <summary>
        /// 正常
        /// </summary>
        Nomal = 0,
        /// <summary>
        /// 低限
        /// </summary>
        LowerLimit = 1,
        /// <summary>
        /// 高限
        /// </summary>
        HigherLimit = 2,
        /// <summary>
        /// 其他错误
        /// </summary>
        OtherErr = 0xf0,
        // Other names the protocol files write for the normal state.
        Normal = 0, 正常 = 0, None = 0,
    }
}
