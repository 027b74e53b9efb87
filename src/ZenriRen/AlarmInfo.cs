/*
 * Holds the alarm-side data for one pack: cell voltages and per-cell and per-temperature alarm
 * codes keyed by index, protection and fault text, and a run of raw status bytes. Nothing here
 * decodes or validates anything; each property only stores the value it is given. The constructor
 * creates the three dictionaries empty, so readers can enumerate them before any data arrives.
 */
using System.Collections.Generic;

namespace ZenriRen
{
    public class AlarmInfo
    {
        public bool HasGetAlarmPack { get; set; }
        /// <summary>
        /// 电芯数目
        /// </summary>
        public int CellCount { get; set; }
        /// <summary>
        /// Keyed by cell index; CellCount is a separate value and nothing here keeps it equal to
        /// the dictionary's Count.
        /// </summary>
        public Dictionary<int, double> CellVoltDic { get; set; }
        /// <summary>
        /// 温度数目
        /// </summary>
        public int TempCount { get; set; }
        /// <summary>
        /// 单体电压报警
        /// </summary>
        public Dictionary<int, byte> VoltAlarmDic { get; set; }
        /// <summary>
        /// 温度报警
        /// </summary>
        public Dictionary<int, byte> TempAlarmDic { get; set; }
        /// <summary>
        /// 保护
        /// </summary>
        public string ProtectStr { get; set; }
        /// <summary>
        /// 故障
        /// </summary>
        public string FaultStr { get; set; }
        public string AlarmState { get; set; }
        public byte CharCurrState { get; set; }
        public byte TotalVoltState { get; set; }
        public byte DischarCurrState { get; set; }
        /// <summary>
        /// Like AnalogInfo.Rtn, this holds the reply's status byte, and because it is not nullable
        /// an unset value reads as 0, the same as a received 0.
        /// </summary>
        public byte Rtn { get; set; }
        public string RtnMsg { get; set; }

        /// <summary>
        /// The status bytes are bit fields (see the bit notes on Status8 to Status10); their
        /// properties only pass values through, so any byte from 0 to 255 is accepted.
        /// </summary>
        byte status_1;

        public byte Status1
        {
            get { return status_1; }
            set { status_1 = value; }
        }
        byte status_2;

        public byte Status2
        {
            get { return status_2; }
            set { status_2 = value; }
        }
        byte status_3;

        public byte Status3
        {
            get { return status_3; }
            set { status_3 = value; }
        }
        byte status_4;

        public byte Status4
        {
            get { return status_4; }
            set { status_4 = value; }
        }
        byte status_5;

        public byte Status5
        {
            get { return status_5; }
            set { status_5 = value; }
        }
        /// <summary>
        /// Read together with Status7_balance2 as the high byte, the pair forms one 16-bit value,
        /// so 0x01 and 0x80 give 0x0180.
        /// </summary>
        byte status_6_balance1;

        /// <summary>
        /// 均衡状态低字节
        /// </summary>
        public byte Status6_balance1
        {
            get { return status_6_balance1; }
            set { status_6_balance1 = value; }
        }
        byte status_7_balance2;

        /// <summary>
        /// 均衡状态高字节
        /// </summary>
        public byte Status7_balance2
        {
            get { return status_7_balance2; }
            set { status_7_balance2 = value; }
        }
        /// <summary>
        /// This byte is separate from the two status balance bytes; each bit is tested on its own,
        /// so 0x05 has bits 0 and 2 set.
        /// </summary>
        byte balance3;
        /// <summary>
        /// 均衡状态状态3. hardware 板子上面的均衡信息。1表示在板子上面的对应电池开关已经开启
        /// </summary>
        public byte Balance3
        {
            get { return balance3; }
            set { balance3 = value; }
        }

        byte status_8;
        /// <summary>
        /// 结束放电原因  bit0:>300A您不具备超过300的均衡电流的工作能力;bit1:<-300A您不具备超过300的均衡电流的工作能力;
        /// bit6是自检失败，外部flash自检异常导致
        /// </summary>
        public byte Status8
        {
            get { return status_8; }
            set { status_8 = value; }
        }

        byte status_9;
        /// <summary>
        /// bit0:放电MOS温度过高供电MOS断开，bit1:电池包内部环境温度过高，电池自切断供电，
        /// bit6 发生过自检失败无法收到充电电压.恢复需要掉电重启，bit7：未采集到充电电压
        /// </summary>
        public byte Status9
        {
            get { return status_9; }
            set { status_9 = value; }
        }
        /// <summary>
        /// 目前bit.0 为1表示放电用定时结束 和bit6是自检失败用的.
        /// </summary>
        public byte Status10
        {
            get { return status_10; }
            set { status_10 = value; }
        }
        /// <summary>
        /// The field is declared after its property, which C# allows, and Status10 behaves like the
        /// other status bytes.
        /// </summary>
        byte status_10;

        public byte Ptype { get; set; }

        public byte CertificationFault { get; set; }

        /// <summary>
        /// Only the dictionaries are created, so ProtectStr, FaultStr, AlarmState and RtnMsg stay
        /// null until assigned and need null checks before use.
        /// </summary>
        public AlarmInfo()
        {
            CellVoltDic = new Dictionary<int, double>();

            VoltAlarmDic = new Dictionary<int, byte>();
            TempAlarmDic = new Dictionary<int, byte>();
        }
    }
}
