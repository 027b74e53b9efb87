namespace RalvaTix.Model.Setting
{
    /// <summary>
    /// 显示通讯方式挂载协议名称(主机支持的)
    /// </summary>
    public enum ProtocolTypeEnum
    {
        /// <summary>
        /// CAN通讯
        /// </summary>
        CAN,
        /// <summary>
        /// 485通讯
        /// </summary>
        _485
    }
}
