using System;
using System.Runtime.InteropServices;

namespace RalvaTix.Common.Enums
{
    /// <summary>
    /// 初始化CAN的数据类型
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct InitConfig
    {
        /// <summary>
        /// 验收码。SJA1000的帧格式筛选器会将接收到的CAN帧信息的帧ID与此验收码的高字节相应位进行比较，以
        /// 此确定此帧信息是否能够被接收。第0字节-第3字节：AccCode[28~21],AccCode[20~13],AccCode[12~5],
        /// AccCode[4~0],0(有效位为高28位“ID.28 ~ ID.0”,低4位无效)。
        /// </summary>
        public uint AccCode;

        /// <summary>
        /// 屏蔽码，应用码。SJA1000的帧格式筛选器会将接收到的CAN帧信息的帧ID与此验收码的高字节相应位进行比较，
        /// 以此确定此帧信息是否能够被接收。第0字节-第3字节：AccMask[28~21],AccMask[20~13],AccMask[12~5],
        /// AccMask[4~0],0(有效位为高28位“ID.28 ~ ID.0”,低4位无效)。屏蔽码的相应位为0，代表验收吗的相应
        /// 位必须与此帧ID的相应位相同。屏蔽码的相应位为1，对应的验收码将不会与此帧ID的相应位进行比较，
        /// 也就是说，此时验收码的相应位可以为随意值。
        /// </summary>
        public uint AccMask;

        /// <summary>
        /// 保留
        /// </summary>
        public uint Reserved;

        /// <summary>
        /// 是否使用滤波，只对较验码和码后进行。=0时为不全都滤波，=1时为全滤波。 0--全部滤波（收到的报文 == AccCode）； 1--全部不滤波（收到的报文 == 全部报文）。
        /// </summary>
        public byte Filter;

        /// <summary>
        /// 波特率定时器0（BTR0）。
        /// </summary>
        public byte Timing0;

        /// <summary>
        /// 波特率定时器1（BTR1）。
        /// </summary>
        public byte Timing1;

        /// <summary>
        /// 模式。=0为正常模式，=1为只听模式，=2为自发自收模式。
        /// </summary>
        public byte Mode;
    }
}
