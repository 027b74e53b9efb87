namespace RalvaTix.Model
{
    /// <summary>
    /// 添加BMS的相关状态
    /// </summary>
    public enum RunStatusEnum
    {
        /// <summary>
        /// 初始化状态
        /// </summary>
        INIT,

        /// <summary>
        /// Values follow declaration order from 0, and INIT is the default.
        /// </summary>
        RUNNING,

        BREAK,

        Fail,

        Try,
    }
}
