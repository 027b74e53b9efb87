namespace ZenriRen
{
    /// <summary>
    /// CID2——命令信息标示符
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// 命令帧格式：起始位,版本号,设备地址,功能码,cmd_info长度(大端模式),  cmd_info, CHKSUM, 结束位
        /// </summary>
        public byte CmdAdr { get; set; }
        public byte Cmd { get; set; }
        public byte[] Cmd_Info { get; set; }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public byte[] Data { get; set; }

        public EnumObj.OperationType OperationType { get; set; }

        /// <summary>
        /// Starts with an empty info array so GetData builds a length of "0000" without a null
        /// check.
        /// </summary>
        public Entity()
        {
            Cmd_Info = new byte[0];
        }
    }
}
