using ZenriRen;
using System;

namespace ZenriRen
{
	/// <summary>
	/// 返回的帧
	/// </summary>
	public class FrameInfo
	{
		/// <summary>
		/// 初次获取设备地址第一个Byte的状态
		/// </summary>
		public EnumObj.RequestResult FirstByteRecStatus { get; set; }
		/// <summary>
		/// 当前列表中的实时查询列表是否已经全部接收
		/// </summary>
		public bool IsMonitorBytesAllRec { get; set; }

		/// <summary>
		/// Command byte passed to GetData together with Adr and InfoBytes.
		/// </summary>
		public byte Cmd { get; set; }

		public EnumObj.CmdIndex CmdIndex { get; set; }

		public EnumObj.OperationType OperationType { get; set; }

		public EnumObj.PurposeType PurposeType { get; set; }

		public byte[] InfoBytes { get; set; }
		/// <summary>
		/// 地址
		/// </summary>
		public byte Adr { get; set; }
		/// <summary>
		/// 命令确认时间
		/// </summary>
		public DateTime CmdTime { get; set; }

		public EnumObj.RequestResult ReqestStatus { get; set; }

		public string Msg { get; set; }
		/// <summary>
		/// 将输入的数据进行转换
		/// </summary>
		/// <returns></returns>
		public byte[] SendBytes()
		{
			return CommonMethod.GetData(InfoBytes,Adr, Cmd);
		}
	}
}
