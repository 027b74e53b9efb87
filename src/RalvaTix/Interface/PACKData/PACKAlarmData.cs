using System.Collections.Generic;

namespace RalvaTix.Interface.PACKData
{
    /// <summary>
    /// Fields left unset by a decoder keep their defaults: 0 counts, null alarm arrays, 0 status
    /// bytes.
    /// </summary>
    public class PACKAlarmData
    {
        public int BatteryNum;
        /// <summary>
        /// Its length equals BatteryNum when decoded. It is null if infoLen was 4 or less.
        /// </summary>
        public AlarmEnum[] SingleBatteryAlarms;

        public int TemperatureNum;
        public AlarmEnum[] TemperatureAlarms;

        public AlarmEnum PACKChargeCurrent;
        public AlarmEnum PACKAllVoltage;
        public AlarmEnum PACKDisChargeCurrent;

        public byte ProtectStates1;//保护状态1
        public byte ProtectStates2;//保护状态2
        public byte InstructionsStates;//指示状态
        public byte ControlStates;//控制状态
        public byte ErrStates;//错误状态
        public byte EqualisationStates1;//均衡
        public byte EqualisationStates2;//均衡
        public byte AlarmStates1;
        public byte AlarmStates2;
        /// <summary>
        /// Filled only by the decoder without the _isFF flag, when the buffer is long enough.
        /// </summary>
        public byte ErrStates2;

        /// <summary>
        /// None of the shown decoders assign this.
        /// </summary>
        public byte ProtocalType;
        public byte ProtectStates3;//保护状态3

        //按20s 的依次
        public Dictionary<int, bool> BalanceStatus_20S = new Dictionary<int, bool>();

        /// <summary>
        /// 终端
        /// </summary>
        public DMParameter DMPara = new DMParameter();



    }

    /// <summary>
    /// 终端参数解析
    /// </summary>
    public class DMParameter
    {
        /// <summary>
        /// 备注信息12--代表E01 16代表其他
        /// </summary>
        public byte Status12_16S { get; set; }
        /// <summary>
        /// 终端GPS状态高位
        /// </summary>
        public byte GPS_Status1 { get; set; }
        /// <summary>
        /// 终端GPS状态低位
        /// </summary>
        public byte GPS_Status2 { get; set; }
        /// <summary>
        /// 信号量
        /// </summary>
        public int? Signal { get; set; }


        #region 包含4G解析
        /// <summary>
        /// bit0,是否有定位（1有，0无）
        /// </summary>
        public bool HasGps_bit0 { get; set; }
        /// <summary>
        /// bit1,是否有SIM卡（1有，0无）
        /// </summary>
        public bool HasSim_bit1 { get; set; }
        /// <summary>
        /// bit2,切卡后是否联网成功（1成功 ，0不成功）
        /// </summary>
        public bool IsNetActived_bit2 { get; set; }
        /// <summary>
        /// bit3,是否连接成功（1成功,0不成功）
        /// </summary>
        public bool IsTCPconnected_bit3 { get; set; }
        /// <summary>
        /// bit4,是否客户机没回复（1是，0否）
        /// </summary>
        public bool IsResponseTimeOut_bit4 { get; set; }
        /// <summary>
        /// bit5,SN 是否异常（1异常，0正常）
        /// </summary>
        public bool IsSnAbnormal_bit5 { get; set; }
        /// <summary>
        /// bit6,2G/3G/4G 网络标志（1 是 4G，0 是其他 2G/3G）
        /// </summary>
        public string NetFlag_bit6 { get; set; }
        /// <summary>
        /// bit7,是否重启过模块（1是重启过，0 否则）
        /// </summary>
        public bool IsModelRestart_bit7 { get; set; }
        #endregion




    }
}
