namespace RalvaTix.Abstract
{
    /// <summary>
    /// 通讯类型
    /// </summary>
    public enum CommunicationLinkType
    {
        /// <summary>
        /// RS485
        /// </summary>
        RS485,
        /// <summary>
        /// RS232
        /// </summary>
        RS232,
        /// <summary>
        /// CAN
        /// </summary>
        CAN,
        /// <summary>
        /// Modbus
        /// </summary>
        Modbus,
    }
}
