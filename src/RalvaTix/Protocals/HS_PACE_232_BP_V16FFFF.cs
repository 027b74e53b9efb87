/*
 * Implements one serial BMS protocol in which every frame is ASCII text. Requests come from the
 * many SendPack factory methods: each picks a command code and a binary payload, then hands them
 * with the pack address to GenCommand. Connect opens the port at 8N1 and subscribes
 * DataReceive_Method. SendMessage writes a request and first empties _surplusByte, which the
 * handler appends to until a whole frame is present. A complete reply is decoded from hex text
 * into a RecivePack and published through the MVVM Light messenger under the token "RegisterCMD".
 * The Get...Str methods turn protection, fault and alarm status bytes into comma-separated
 * localized text.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Collections.Generic;
using RalvaTix.Model;
using GalaSoft.MvvmLight.Messaging;

using RalvaTix.Interface;
using RalvaTix.Abstract;
namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V16FFFF : RS232Protocal
    {

        #region 变量定义
        private bool isFF = false;

        /// <summary>
        /// Accumulates reply bytes across DataReceived events; each event builds a new array
        /// holding the old contents followed by the new bytes. SendMessage replaces it with an
        /// empty array before writing, so the reply to that request is looked for from offset zero.
        /// </summary>
        public byte[] _surplusByte = new byte[1024]; //剩余字节
        private BMS BMSInstance;
        private int pack;
        /// <summary>
        /// 接收包队列，接收端使用
        /// </summary>
        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// Holds the last sub-command or control byte set by GetPACKAnalog, GetPACKAlarms,
        /// ControlCommand or either MOSFET method; each of those calls overwrites it.
        /// </summary>
        private byte PACKCOMMAND = 0x01;
        #endregion

        #region 保护状态
        /// <summary>
        /// Maps set bits to localized resource keys in a fixed order, status1 from bit 0x80
        /// downward and then status2, joining the names with commas. status3 is optional and only
        /// decides how bit 0x40 of status1 is named. For example, status1 = 0x41 with status3 =
        /// null yields the SCP text followed by the CellOVP text.
        /// </summary>
        public string GetProtectStr(byte status1,byte status2,byte? status3)
        {
            string str = "";
            if ((status1 & 0x80) == 0x80) str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";       //充电器超压
            if ((status1 & 0x40) == 0x40)
            {
                // When status3 is present with bit 0x10 set, bit 0x40 of status1 is reported as a
                // reversed charger instead of a short circuit; a null status3 gives the
                // short-circuit text.
                if(status3 != null && (status3 & 0x10) == 0x10)
                    str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";  //充电器反接
                else
                    str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";  //短路保护
            }
            if ((status1 & 0x20) == 0x20
                ) str += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";  //放电过流保护
            if ((status1 & 0x10) == 0x10) str += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";  //充电过流保护
            if ((status1 & 0x08) == 0x08) str += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";      //组端欠压
            if ((status1 & 0x04) == 0x04) str += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";      //组端过压
            if ((status1 & 0x02) == 0x02) str += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";      //单体欠压
            if ((status1 & 0x01) == 0x01) str += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";      //单体过压
            // status2 is tested from bit 0x40 downward; bit 0x80 adds no text.
            if ((status2 & 0x40) == 0x40) str += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";      //低温保护
            if ((status2 & 0x20) == 0x20) str += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";      //高温保护
            if ((status2 & 0x10) == 0x10) str += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";      //MOS高温保护
            if ((status2 & 0x08) == 0x08) str += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";      //放电低温保护
            if ((status2 & 0x04) == 0x04) str += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";      //充电低温保护
            if ((status2 & 0x02) == 0x02) str += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";      //放电高温保护
            if ((status2 & 0x01) == 0x01) str += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";      //充电高温保护

            // Each name is followed by a comma, so the trailing comma is trimmed; the Replace
            // collapses a doubled comma that an empty resource string would leave.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }
            // With no bits set, the result is the localized None text rather than an empty string.
            if (str == string.Empty) str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }
        #endregion

        #region 故障状态解析
        /// <summary>
        /// Uses the same scheme as GetProtectStr over a single byte: each set bit adds one
        /// localized name, in order from 0x80 down. For example, 0x05 gives the NTC text and then
        /// the charging-MOS text. Bit 0x08 is not tested and adds nothing.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string str = "";
            if ((status5 & 0x80) == 0x80) str += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";      //加热器故障
            if ((status5 & 0x40) == 0x40) str += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";      //CCB故障
            if ((status5 & 0x20) == 0x20) str += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";      //采样线故障
            if ((status5 & 0x10) == 0x10) str += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";      //电芯故障
            if ((status5 & 0x04) == 0x04) str += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";      //NTC故障
            if ((status5 & 0x02) == 0x02) str += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";      //放电MOS故障
            if ((status5 & 0x01) == 0x01) str += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";      //充电MOS故障

            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }
            if (str == string.Empty) str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }
        #endregion

        #region 告警状态解析
        /// <summary>
        /// Builds alarm text the same way from bits 0x20 to 0x01 of status8 and all eight bits of
        /// status9, with status8 names first. Bits 0x80 and 0x40 of status8 are not tested.
        /// </summary>
        public string GetAlarmStr(byte status8,byte status9)
        {
            string str = "";
            if ((status8 & 0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";  //放电过流
            if ((status8 & 0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";  //充电过流
            if ((status8 & 0x08) == 0x08) str += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";      //组端欠压
            if ((status8 & 0x04) == 0x04) str += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";      //组端过压
            if ((status8 & 0x02) == 0x02) str += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";      //单体欠压
            if ((status8 & 0x01) == 0x01) str += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";      //单体过压
            if ((status9 & 0x80) == 0x80) str += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";   //SOC低
            if ((status9 & 0x40) == 0x40) str += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";      //MOS高温告警
            if ((status9 & 0x20) == 0x20) str += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";      //低温告警
            if ((status9 & 0x10) == 0x10) str += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";      //高温告警
            if ((status9 & 0x08) == 0x08) str += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";      //放电低温告警
            if ((status9 & 0x04) == 0x04) str += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";      //充电低温告警
            if ((status9 & 0x02) == 0x02) str += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";      //放电高温告警
            if ((status9 & 0x01) == 0x01) str += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";      //充电高温告警
            // Same clean-up as the other two methods: drop the trailing comma, then fall back to
            // the None text when nothing matched.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }
            if (str == string.Empty) str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }
        #endregion

        /// <summary>
        /// Keeps the BMS instance and sets the protocol identity values inherited from
        /// RS232Protocal: serial 0x01, version 0x16 and custom serial 0xFFFF.
        /// </summary>
        public HS_PACE_232_BP_V16FFFF(BMS bms)
        {
            BMSInstance = bms;
            //备用的 使用的时候外部赋值
            ProtocolSerial = 0x01;
            ProtocolVersion = 0x16;
            CustomSerial = 0xFFFF;
        }
      
        #region 物理

        /// <summary>
        /// Returns 0 once the port is open and IsConnect is set, or -2 if any step throws, such as
        /// Open on a missing or busy port; the initial -1 is never returned.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int ret = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;

                // An existing SerialPort object is reused, which is why all its settings are
                // reassigned below rather than only at construction.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is removed before it is added, so a reused port object keeps one
                // subscription.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                // Open comes after the handler is attached, so DataReceive_Method is subscribed
                // before any data can arrive. IsConnect becomes true only if Open did not throw.
                _SerialPort.Open();
                this.IsConnect = true;
                ret = 0;
            }
            catch (Exception)
            {
                ret = -2;
            }

            return ret;
        }

        /// <summary>
        /// 231 数据帧结构：
        /// |起始码|	协议版本|	地址码|	命令码|	INFO LENGTH|	DATA INFO|	CHECKSUM|	结束码|
        //| 1Byte|	1Byte	|2Byte	|1Byte	 |2Byte	    |N Byte	  |2Byte	    |1Byte	|
        /// </summary>
        /// <returns></returns>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the thread SerialPort uses for DataReceived. Any exception is swallowed,
            // including a FormatException from parsing non-hex text, so a bad frame is dropped
            // silently while its bytes stay in _surplusByte.
            try
            {
                // At most 1024 bytes are taken per event even though the array holds 4096; any
                // further bytes remain for a later read. An n below 1 means nothing was read, and
                // the event is ignored.
                byte[] bytes = new byte[1024 * 4];
                int n = _SerialPort.Read(bytes, 0, 1024);
                if (n < 1) return;
                byte[] c_bytes = new byte[n];
                Array.Copy(bytes, 0, c_bytes, 0, n);

                //拼接缓存数据
                byte[] tempSurplusBytes = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, tempSurplusBytes, 0, _surplusByte.Length);
                // A reply may arrive split over several events, so the buffer is rebuilt as the
                // old bytes followed by the new ones; for example, 10 buffered bytes plus 12 new
                // ones give a 22-byte buffer.
                _surplusByte = new byte[c_bytes.Length + _surplusByte.Length];
                Array.Copy(tempSurplusBytes, 0, _surplusByte, 0, tempSurplusBytes.Length);
                Array.Copy(c_bytes, 0, _surplusByte, tempSurplusBytes.Length, c_bytes.Length);

                //确定包头
                if (_surplusByte.Length < 18) //小于最短包长度
                {
                    // Eighteen bytes is the smallest frame. The header fills offsets 0 to 12,
                    // ending with the four-character length field at offsets 9 to 12. Five more
                    // bytes follow the info, the last being 0x0D. Shorter buffers wait for more
                    // data.
                    return;
                }
                // The length field is four hex characters; for example, "D012" parses to 0xD012.
                // Its top nibble (0xD) is a checksum, and its low 12 bits (0x012 = 18) are the
                // info length in characters.
                ushort ChkTest = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte ChkTest0 = (byte)((ChkTest >> 12) & 0x0f);
                // The expected checksum is the two's complement of the sum of the three low
                // nibbles, modulo 16. Traced for 0xD012: 2 + 1 + 0 = 3, 3 % 16 = 3, ~3 + 1 = -3,
                // and -3 & 0x0f = 0xD. That matches the top nibble, so the length is accepted.
                byte str = (byte)((~((((ChkTest & 0x0f) + ((ChkTest & 0xf0) >> 4) + ((ChkTest & 0xf00) >> 8)) % 16)) + 1) & 0x0f);
                if (ChkTest0 != str) //LEN CHECKSUM 错误
                {
                    return;
                }
                // The info length counts ASCII characters, not decoded bytes, so 18 characters
                // later become 9 data bytes.
                int infoLen = (int)(ChkTest & 0xfff);
                // Waits until the full frame, 18 framing characters plus the info, has been
                // buffered; an info length of 18 needs 36 bytes.
                if (_surplusByte.Length < 18 + infoLen) //小于当前包长度
                {
                    return;
                }

                // The start and end checks apply to the entire accumulated buffer, not to a frame
                // located somewhere inside it.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0D) //起始码或结束码错误，丢弃
                {
                    return;
                }

              
                //校验响应帧数据
                if (!ChkResponseData(_surplusByte)) return; byte[] newbyte = new byte[_surplusByte.Length];

                // Execution reaches here only when ChkResponseData accepted the buffer. The frame
                // is then copied twice, and the parsing below works on the second copy (cssd),
                // leaving _surplusByte untouched.
                Array.Copy(_surplusByte, 0, newbyte, 0, _surplusByte.Length);
                // Starts as a placeholder pack; its fields are filled only inside the branch
                // below.
                RecivePack pack = new RecivePack(0x00, new byte[1]);
                byte[] cssd = new byte[newbyte.Length]; newbyte.CopyTo(cssd, 0);
                // cssd[0] is 0x7E here because of the start-byte check above, so this branch runs
                // for every frame that got this far.
                if (cssd.Length != 0 && cssd[0] != 0)
                {
                    // Decodes two-character hex fields: the address from offsets 3-4 and the value
                    // stored as num from offsets 7-8. For example, "01" at offset 3 gives adr
                    // 0x01.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(cssd, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(Encoding.ASCII.GetString(cssd, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    // len keeps the raw 16-bit length field with its checksum nibble, while
                    // InfoLen holds only the 12-bit character count.
                    ushort length = ushort.Parse(Encoding.ASCII.GetString(cssd, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int Info = infoLen;

                    pack.adr = adr;
                    pack.num = num;
                    pack.len = length;

                    pack.InfoLen = Info;
                    byte[] data = new byte[1024];
                    // Takes every character between the 13-character header and the last five
                    // bytes, that is, the info text. Its length equals infoLen only when the
                    // buffer holds exactly one frame.
                    var str2 = Encoding.ASCII.GetString(cssd, 13, cssd.Length - 18);
                    // Each pair of hex characters becomes one byte; for example, "0A1B" gives
                    // {0x0A, 0x1B}. An odd final character is dropped by the integer division.
                    data = new byte[str2.Length / 2];
                    for (int i = 0; i < str2.Length / 2; i++)
                    {
                        try
                        {
                            // A pair that is not valid hex leaves that byte at 0, and decoding
                            // continues with the next pair.
                            data[i] = byte.Parse(str2.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                            
                        }
                    }
                    // Now assign this data to bytes property
                    pack.Bytes = data;

                }

                // infoLen is masked to 0..4095, so this condition holds for every decoded frame.
                if (pack.InfoLen >= 0)
                {
                    // Publishes the pack with the token "RegisterCMD"; only recipients registered
                    // for RecivePack with that token receive it, and their handlers are called on
                    // this receive thread.
                    Messenger.Default.Send(pack, "RegisterCMD");


                }
             
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns 0 after closing an open port, or when nothing was open, and -2 if Close throws.
        /// IsConnect is set false only when an open port was actually closed.
        /// </summary>
        public override int DisConnect()
        {
            int ret = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    this.IsConnect = false;
                }
                ret = 0;
            }
            catch (Exception)
            {
                ret = -2;
            }
            // The port object is dropped in every case, so the next Connect creates a new
            // SerialPort.
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        /// Returns 0 once the bytes are written, -1 when there is no open port, and -2 if Write
        /// throws, for example on a write timeout.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int ret = -1;
            try
            {
                // Clearing before the write discards leftovers from an earlier reply, so
                // DataReceive_Method assembles the answer to this request from an empty buffer.
                // The buffer is cleared even when the port is not open.
                _surplusByte = new byte[0];//清空上帧残留数据
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    ret = 0;
                }
                else
                {
                    ret = -1;
                }
            }
            catch (Exception)
            {

                ret = -2;
            }

            return ret;
        }
        #endregion

        #region 数据包生成

        /// <summary>
        /// PACK模拟量
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Builds a request with command code 0x42 and one payload byte, the given sub-command
            // (0x01 by default). The builders below follow the same pattern: choose the code,
            // build the payload, and pass payload, address and code to GenCommand. The result goes
            // into command and the code into cmd. IsPolling is set true here and in GetPACKAlarms,
            // ReadFullParametersAndBatteryAlarm, GetSoftwareVersionInformation and
            // GetProductInformation.
            SendPack sendPack = new SendPack();
            // The argument is stored in the shared PACKCOMMAND field, and a new one-byte array
            // with the same value is also kept on the SendPack.
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] cmd_info = GenCommand(new[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// PACK告警信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Same as GetPACKAnalog, but with command code 0x44.
            SendPack sendPack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] cmd_info = GenCommand(new[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new[] { PACKCOMMAND };
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取PACK中电池数量
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Command 0x90 with an empty payload, so only the address and code go to GenCommand.
            SendPack sendPack = new SendPack();
            byte cmd = 0x90;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="PACKCOMMAND">保护恢复(默认),清除偶发故障,清除统计数据,清除依然故障,复位BMS模块,切换低功耗模式,电芯电压校准,关机,休眠,恢复出厂设置,开启信号灯命令,初始激活BMS,初始激活后再修改（0x00-0x0f）</param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category,byte adr)
        {
            SendPack sendPack = new SendPack();
            // The ControlCategory value is cast straight to the single payload byte, so its
            // numeric value is what the device receives. Command 0x99.
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] cmd_info = GenCommand(new[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// 充电MOS控制
        /// </summary>
        /// <param name="MOSCtrl">MOS控制  true开启 false关闭</param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            // The payload is inverted relative to the flag: true (open) sends 0x00 and false sends
            // 0x01. Command 0x9A.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte cmd = 0x9a;
            byte[] cmd_info = GenCommand(new[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 放电MOS控制
        /// </summary>
        /// <param name="MOSCtrl">MOS控制  True开启 False关闭</param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x9b;
            // Same inverted mapping as for charging, with command 0x9B.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] cmd_info = GenCommand(new[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 进入休眠
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            // Command 0x9C with no payload.
            SendPack sendPack = new SendPack();
            byte cmd = 0x9c;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取休眠参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            // Command 0xA0 with no payload.
            SendPack sendPack = new SendPack();
            byte cmd = 0xa0;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取PACK历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No">记录编号</param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xa1;
            byte[] value = new byte[2];
            // The record number goes out big-endian in two bytes, keeping only its low 16 bits;
            // for example, No = 300 (0x012C) gives 0x01, 0x2C.
            value[0] = (byte)(No >> 8);
            value[1] = (byte)(No);
            byte[] cmd_info = GenCommand(value, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            // Command 0xA4 with no payload.
            SendPack sendPack = new SendPack();
            byte cmd = 0xa4;
            byte[] cmd_info = GenCommand(new byte[] {}, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// 设置休眠参数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xa8;
            //配置 充电电压  SOC
            var fill = new byte[4];
            // The first setting is parsed as a number using the current culture, scaled by 1000,
            // truncated, and sent big-endian; "3.5" becomes 3500 = 0x0DAC, sent as 0x0D, 0xAC. A
            // non-numeric value throws a FormatException out of this method.
            fill[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            fill[1] = (byte)(int)((double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));

            // The second setting is sent unscaled, truncated to a whole number and split into two
            // big-endian bytes; for example, 80 gives 0x00, 0x50.
            fill[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            fill[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));

            byte[] cmd_info = GenCommand(fill, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }



        /// <summary>
        /// 设置电池参考电压校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // SetValue is converted to int and sent as two big-endian bytes, so values above 65535
            // keep only their low 16 bits. Command 0xA9.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue) >> 8),
                (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue))
            };
            byte cmd = 0xa9;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置总电压校准值
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Same encoding as the reference voltage, taken from the next setting in the group,
            // with command 0xAD.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[0].Configs[1].SetValue) >> 8),
                (byte)(((int)Instance.SystemCfgs[0].Configs[1].SetValue))
            };
            byte cmd = 0xad;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置充电电流校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // The cast binds before the division, so the int value is integer-divided by 10 before
            // splitting; 12345 becomes 1234 = 0x04D2, sent as 0x04, 0xD2. Command 0xAC.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue/10) >> 8),
                (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue/10))
            };
            byte cmd = 0xac;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置电流零点校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Same divide-by-10 encoding. A negative value keeps its two's complement low bytes;
            // for example, -50 / 10 = -5 gives 0xFF, 0xFB. Command 0xAA.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue/10) >> 8),
                (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue/10))
            };
            byte cmd = 0xaa;
            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置放电电流校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Divide-by-10 encoding again, from the third current setting, with command 0xAB.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue/10) >> 8),
                (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue/10))
            };
            byte cmd = 0xab;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 设置电池数量
        /// </summary>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // A single byte, so only the low 8 bits of the count are sent; 16 gives 0x10. Command
            // 0xB4.
            byte[] Data = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue)
            };
            byte cmd = 0xb4;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 设置过流参数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Two big-endian bytes, unscaled, with command 0xEE; ReadCurrentLimitParameters
            // requests the same values with 0xED.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue) >> 8),
                (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue))
            };
            byte cmd = 0xee;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置放电容量百分比
        /// </summary>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // One byte, unscaled, with command 0xA5; values above 255 keep only their low 8 bits.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[4].Configs[0].SetValue))
            };
            byte cmd = 0xa5;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置PACK 容量信息
        /// </summary>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Three 16-bit big-endian values, each divided by 10 first, make a six-byte payload;
            // 100000 becomes 10000 = 0x2710, sent as 0x27, 0x10. Command 0xA7, while
            // GetPACKCapacityInfo reads with 0xA6.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[5].Configs[0].SetValue/10) >> 8),
                (byte)(((int)Instance.SystemCfgs[5].Configs[0].SetValue/10)),
                (byte)(((int)Instance.SystemCfgs[5].Configs[1].SetValue/10) >> 8),
                (byte)(((int)Instance.SystemCfgs[5].Configs[1].SetValue/10)),
                (byte)(((int)Instance.SystemCfgs[5].Configs[2].SetValue/10) >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10)
            };
            byte cmd = 0xa7;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 读取PACK 容量信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xa6;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 设置充电次数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Two big-endian bytes, unscaled, with command 0xBD.
            byte[] Data = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue) >> 8),
                (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue))
            };
            byte cmd = 0xbd;

            byte[] cmd_info = GenCommand(Data, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取过流参数
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xed;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置所有参数和电池报警
        /// </summary>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xae;
            //配置 电池包 再放电电压  SOC
            byte[] fill_info = new byte[5];
            // The five-byte payload holds the first setting in thousandths as two bytes, the
            // second as a whole number in two bytes, and the third truncated to one byte.
            fill_info[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            fill_info[1] = (byte)(int)((double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue)) * 1000);

            fill_info[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            fill_info[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));

            fill_info[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));

            byte[] cmd_info = GenCommand(fill_info, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            // The same array, not a copy, is kept as the SendPack's PACKCOMMAND.
            sendPack.PACKCOMMAND = fill_info;
            return sendPack;
        }

        /// <summary>
        /// 读取所有参数和电池报警信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xaf;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            // A read request flagged IsPolling, with command 0xAF and no payload.
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取BMS时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            // Command 0xB1 with no payload; SetBMSDateTime writes the clock with 0xB2.
            SendPack sendPack = new SendPack();
            byte cmd = 0xb1;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置BMS时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr,DateTime dateTime)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xb2;
            byte[] Data = new byte[6];
            // Six one-byte fields in the order year, month, day, hour, minute, second. The year is
            // stored as an offset from 2000, so only years 2000 to 2255 fit without wrapping.
            Data[0] = (byte)(dateTime.Year-2000);
            Data[1] = (byte)(dateTime.Month);
            Data[2] = (byte)(dateTime.Day);
            Data[3] = (byte)(dateTime.Hour);
            Data[4] = (byte)(dateTime.Minute);
            Data[5] = (byte)(dateTime.Second);
            byte[] cmd_info = GenCommand(Data, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 清除历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            // Command 0xB3 with no payload.
            SendPack sendPack = new SendPack();
            byte cmd = 0xb3;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xb5;
            //配置 均衡启动电压 均衡压差  SOC
            byte[] fill = new byte[4];
            // Command 0xB5 sends the first setting in thousandths as two big-endian bytes and the
            // second as a whole number in two bytes. These are settings 0 and 1 of the BmsCfgs[3]
            // group whose settings 2 and 3 SetSingleHibernateParameter sends.
            fill[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            fill[1] = (byte)(int)((double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));

            fill[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            fill[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));

            byte[] cmd_info = GenCommand(fill, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取均衡参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            // Command 0xB6 with no payload.
            SendPack sendPack = new SendPack();
            byte cmd = 0xb6;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取软件版本信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xc1;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            // Flagged IsPolling like GetProductInformation below; command 0xC1.
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取产品信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xc2;
            byte[] cmd_info = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 设置BMS产品信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xc3;
            //20 byte
            var value = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The text is encoded as ASCII, with non-ASCII characters becoming '?', into a fixed
            // 20-byte field. Shorter text is padded with zero bytes, and longer text is cut at 20.
            // Command 0xC3.
            byte[] fill = new byte[20];
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(value);

            Array.Copy(bytes, 0, fill, 0, Math.Min(bytes.Length, fill.Length));

            byte[] cmd_info = GenCommand(fill, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

        

        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xc4;
            //20 byte
            var value = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // Same 20-byte ASCII field, taken from the second setting of group 7, with command
            // 0xC4.
            byte[] fill = new byte[20];
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(value);

            Array.Copy(bytes, 0, fill, 0, Math.Min(bytes.Length, fill.Length));

            byte[] cmd_info = GenCommand(fill, Instance.Adr, cmd);
            sendPack.command = cmd_info;
            sendPack.cmd = cmd;
            return sendPack;
        }

       
        #endregion



    }
}
