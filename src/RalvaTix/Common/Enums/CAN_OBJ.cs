/*
 * Declares the sequential-layout structs exchanged with a CAN interface: a frame (CAN_OBJ),
 * controller status (CAN_STATUS) and error information (CanErrInfo). ByValArray marks make data
 * occupy 8 inline bytes, and Reserved and PassiveErrData 3 each, in the unmanaged layout.
 */
using Panuon.UI.Silver;
using System;
using System.Runtime.InteropServices;

namespace RalvaTix.Common.Enums
{
    #region CAN命令相关

    /// <summary>
    /// CAN_OBJ 数据帧
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct CAN_OBJ
    {
        /// <summary>
        /// 报文帧ID。
        /// </summary>
        public uint ID;

        /// <summary>
        /// 接收到信息帧时的时间标识，从CAN控制器初始化开始计时，单位为微秒。仅在接收帧时有效。
        /// </summary>
        public uint TimeStamp;

        /// <summary>
        /// 是否使用-此时间标识。为1时TimeStamp有效，仅在此帧为接收帧时有效。
        /// </summary>
        public byte TimeFlag;

        /// <summary>
        /// 发送帧类型。=0时为正常发送，=1时为单次发送，=2时为自发自收，=3时为单次自发自收。
        /// </summary>
        public byte SendType;

        /// <summary>
        /// 是否是远程帧。=0时为数据帧，=1时为远程帧。
        /// </summary>
        public byte RemoteFlag;

        /// <summary>
        /// 是否是扩展帧。=0时为标准帧，=1时为扩展帧。
        /// </summary>
        public byte ExternFlag;

        /// <summary>
        /// 数据帧的长度
        /// </summary>
        public byte DataLen;

        /// <summary>
        /// 数据帧的数据。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] data;

        /// <summary>
        /// Three inline trailing bytes after data in the marshaled frame.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Reserved;
    }

    /// <summary>
    /// Has no StructLayout attribute, but C# structs default to sequential layout; its fields are
    /// private and have no accessors here.
    /// </summary>
    [Serializable]
    public struct CAN_STATUS
    {
        byte ErrInterrupt;
        byte regMode;
        byte regStatus;
        byte regALCapture;
        byte regECCapture;
        byte regEWLimit;
        byte regRECounter;
        byte regTECounter;
        uint Reserved;
    }

    /// <summary>
    /// 服务器错误信息数据类型
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct CanErrInfo
    {
        public uint ErrCode;

        /// <summary>
        /// Marshaled as exactly three inline bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] PassiveErrData;

        /// <summary>
        /// A single byte that follows the three passive-error bytes in the layout.
        /// </summary>
        public byte ArLostErrData;
    }
    #endregion
}
