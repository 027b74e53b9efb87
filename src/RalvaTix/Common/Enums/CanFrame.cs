/*
 * Holds one CAN frame with its raw and converted timestamps. The MarshalAs attributes size data at
 * 8 bytes and Reserved at 3 when marshalled, and Direction starts as a down arrow.
 */
using System;
using System.Runtime.InteropServices;

namespace RalvaTix.Common.Enums
{
    public class CanFrame
    {
        public uint ID;//帧ID
        public TimeSpan Ts;//原始时间戳
        public DateTime Dt;//时间戳换算为时间
        public uint TimeStamp;//设备接收到帧的时间标识
        public byte TimeFlag;//是否使用时间标识
        public byte SendType;//发送类型
        public byte RemoteFlag;//是否是远程帧
        public byte ExternFlag;//是否是扩展帧
        public byte DataLen;//数据长度，可能小于LenData指定的长度
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] data;//数据
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Reserved;//系统保留（暂时未作用）
        public ushort Sum;//和校验
        public string Direction = "   ↓";
        public DateTime SendTime;
    }
}
