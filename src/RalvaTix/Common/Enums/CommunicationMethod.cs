using System.ComponentModel;

namespace RalvaTix.Common.Enums
{
    /// <summary>
    /// CAN物理上的两节点间直接通讯方式,该枚举摈弃
    /// </summary>
    public enum CommunicationMethod
    {
        /// <summary>
        /// 被动接收，高波特率
        /// </summary>
        [Description("被动接收")]
        PassiveReception,
        /// <summary>
        /// 主动请求，波特率降低
        /// </summary>
        [Description("主动请求")]
        ActiveRequest,
    }
}
