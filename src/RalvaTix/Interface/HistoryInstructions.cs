/*
 * Declares data holders for the pack protocol. Most classes are empty shells with only a
 * parameterless constructor, so they carry no state. RecivePack and SendPack pair a command byte
 * with byte-array payloads. RecivePack exposes its values as auto-properties and SendPack as
 * public fields. Neither type checks its input, and both keep array references rather than copies.
 */
namespace RalvaTix.Interface
{
    /// <summary>
    /// 历史记录
    /// </summary>
    public class HistoryRecord
    {
        public HistoryRecord()
        {

        }
    }
    public class PACKCapacityInfo
    {
        public PACKCapacityInfo()
        {

        }
    }
    public class FullParametersAndBatteryAlarm
    {
        public FullParametersAndBatteryAlarm()
        {

        }
    }
    public class EqualizationParameters
    {
        public EqualizationParameters()
        {

        }
    }

    public class ProductInformation
    {
        public ProductInformation()
        {

        }
        private byte[] bmsInformation;
        private byte[] packInformation; 
    }

    #region 过充90 91
    /// <summary>
    /// 过充90
    /// </summary>
    public class SingleOverchargePara
    {
        public SingleOverchargePara()
        {

        }
    }
    /// <summary>
    /// 过放91
    /// </summary>
    public class SingleOverdischargePara
    {
        public SingleOverdischargePara()
        {

        }
    }
    #endregion
    #region 总压过压，总压欠压 93  94
    /// <summary>
    /// 总过压93
    /// </summary>
    public class TotalOverchargePara
    {
        public TotalOverchargePara()
        {

        }
    }
    /// <summary>
    /// 总欠压94
    /// </summary>
    public class TotalOverdischargePara
    {
        public TotalOverdischargePara()
        {

        }
    }
    #endregion

    #region 充放电流
    /// <summary>
    /// 充电流97
    /// </summary>
    public class ChargeOverCurrentPara
    {
        public ChargeOverCurrentPara()
        {

        }
    }
    /// <summary>
    /// 一级放电流98
    /// </summary>
    public class DisChargeOverCurrent1Para
    {
        public DisChargeOverCurrent1Para()
        {

        }
    }
    /// <summary>
    /// 二级放电流99
    /// </summary>
    public class DisChargeOverCurrent2Para
    {
        public DisChargeOverCurrent2Para()
        {

        }
    }
    #endregion

    #region 高低温
    /// <summary>
    /// 过热(105 106)放电高温
    /// </summary>
    public class BatteryHighTemperaturePara
    {
        public BatteryHighTemperaturePara()
        {

        }
    }
    /// <summary>
    /// 过冷(103 104)放电低温
    /// </summary>
    public class BatteryLowTemperaturePara
    {
        public BatteryLowTemperaturePara()
        {

        }
    }
    /// <summary>
    /// MOSFET过热107o
    /// </summary>
    public class MOSFETHighTemperaturePara
    {
        public MOSFETHighTemperaturePara()
        {

        }
    }
    /// <summary>
    /// 环境温度108
    /// </summary>
    public class AmbientTemperaturePara
    {
        public AmbientTemperaturePara()
        {

        }
    }
    #endregion
    /// <summary>
    /// Only cmd and PACKCOMMAND can be set through a constructor. adr, num, len, InfoLen, Bytes and
    /// IsPolling must be assigned directly; otherwise they keep their defaults of 0, null or false.
    /// </summary>
    public class RecivePack
    {
        public RecivePack()
        {

        }
        /// <summary>
        /// Stores the array reference, so later writes to the caller's array show through
        /// PACKCOMMAND.
        /// </summary>
        public RecivePack(byte cmd, byte[] pACKCOMMAND)
        {
            this.cmd = cmd;
            this.PACKCOMMAND = pACKCOMMAND;
        }
        public byte[] PACKCOMMAND { get; set; }

        public byte adr
        {
            get;
            set;
        }


        public byte cmd
        {
            get;
            set;
        }
        public byte num
        {
            get;
            set;
        }
        public ushort len
        {
            get;
            set;
        }
        /// <summary>
        /// InfoLen is an int while len is a ushort, and nothing here keeps the two in step.
        /// </summary>
        public int InfoLen
        {
            get;
            set;
        }
        public byte[] Bytes
        {
            get;
            set;
        }
        public bool IsPolling
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Uses public fields instead of properties; the parameterless constructor leaves both arrays
    /// null and IsPolling false.
    /// </summary>
    public class SendPack
    {
        public SendPack() { }
        /// <summary>
        /// command and PACKCOMMAND are kept as given, including null, and share storage with the
        /// caller's arrays. IsPolling is not set here and stays false.
        /// </summary>
        public SendPack(byte cmd, byte[] command, byte[] pACKCOMMAND)
        {
            this.cmd = cmd;
            this.command = command;
            this.PACKCOMMAND = pACKCOMMAND;
        }
        public byte cmd;
        public byte[] command;

        public byte[] PACKCOMMAND;

        public bool IsPolling;
    }
}
