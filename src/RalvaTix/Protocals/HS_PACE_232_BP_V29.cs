/*
 * Talks to a battery management device over an RS-232 link and turns its status bytes into
 * localized text. Each request method picks a command code, packs its parameters into info bytes
 * (16-bit values high byte first) and passes them with the device address to GenCommand, returning
 * the result in a SendPack. SendMessage empties the shared buffer _surplusByte before each write.
 * DataReceive_Method then appends incoming chunks to that buffer until it holds a whole ASCII-hex
 * reply that passes the length, delimiter and ChkResponseData checks. It publishes the decoded
 * RecivePack through the MvvmLight messenger under the "RegisterCMD" token. The three status-text
 * methods work only on the bytes they are given and do not touch the port.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V29 : RS232Protocal
    {
        private bool isFF;
        /// <summary>
        /// Holds the BMS passed to the constructor; the setting methods below read their values
        /// from their own BMS argument, not from this field.
        /// </summary>
        private BMS BMSInstance;
        private int pack;

        /// <summary>
        /// Receive accumulator: DataReceive_Method grows it with each chunk and parses from index
        /// 0, and SendMessage replaces it with an empty array before every write. Until that first
        /// happens it holds 1024 zero bytes, so the length field at index 9 is not hex and the
        /// handler returns without publishing anything.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Sub-command byte shared by GetPACKAnalog, GetPACKAlarms, ControlCommand and the two MOS
        /// control methods; each overwrites it before building its frame, so it reflects only the
        /// most recent of those calls.
        /// </summary>
        private byte PACKCOMMAND = 0x01;
        /// <summary>
        /// Stores the device model and sets the inherited protocol identifiers: serial 0x1, version
        /// 0x29, custom serial 0.
        /// </summary>
        public HS_PACE_232_BP_V29(BMS bms)
        {
            BMSInstance = bms;

            ProtocolSerial = 0x1;
            ProtocolVersion = 0x29;
            CustomSerial = 0;
        }
   
        /// 保护
        public string GetProtectStr(byte status1, byte status2, Nullable<byte> status3, Nullable<byte> status4)
        {
            // Builds a comma-separated list of localized protection names in a fixed order: bit
            // 0x04 of the optional status4 first, then status1 from bit 0x80 down to 0x01, then
            // status2 from 0x40 down to 0x01; bit 0x80 of status2 adds nothing. Example: status1 =
            // 0x81, status2 = 0, status4 null gives the ChargerHighVoltage and CellOVP texts
            // joined by a comma.
            var str = "";

            // With a null status4 the lifted comparison is false, so the hardware over-voltage
            // entry is skipped instead of throwing.
            if (status4 != null && (status4 & 0x04) == 4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("HardWareOV") + ",";
            }

            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 reads as short circuit unless status3 is present with bit
                // 0x10 set, in which case the same bit is reported as a reversed charger; a null
                // status3 short-circuits before the mask.
                if (status3 == null || (status3 & (int)0x10) == (int)0x00)
                    str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                else
                    str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
            }
            if ((status1 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }

            // 单体温度过低保护
            if ((status2 & 0x40) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            // 单体温度过高保护
            if ((status2 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            // MOS过温保护
            if ((status2 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            // 放电温度低保护
            if ((status2 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            // 充电温度低保护
            if ((status2 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }

            // Every entry was appended with a trailing comma; Replace collapses the doubled comma
            // an empty resource text would leave, and TrimEnd drops the final separator.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            // No bit set leaves the string empty, and it is replaced by the localized None text.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        // 告警
        public string GetFaultStr(byte status5, byte status10)
        {
            // Fault text follows the same scheme: all eight bits of status5, then all eight of
            // status10, each checked from 0x80 down to 0x01 and mapped to a resource key in that
            // order. Example: status5 = 0x06 with status10 = 0 gives the NTCFault then DSGMOSFault
            // texts.
            var str = "";
            /*故障1*/
            if ((status5 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 0x40) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CommFault") + ",";
            }
            if ((status5 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            //放电状态电源管理
            if ((status5 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            /*故障2*/
            if ((status10 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("MCUOV") + ",";
            }
            if ((status10 & 0x40) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("BMSLocked") + ",";
            }
            if ((status10 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            }
            if ((status10 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            }
            if ((status10 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            }
            if ((status10 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            }
            if ((status10 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            }
            if ((status10 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";
            }
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }
        // 警告
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Warning text uses only the six low bits of status8 (0x20 down to 0x01) and all eight
            // bits of status9, in descending bit order. Example: status8 = 0x03 and status9 = 0x80
            // give CellUV, CellOV, then SOCLOW.
            var str = "";
            if ((status8 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            /*报警2*/
            if ((status9 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == String.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }

        #region 串口连接

        /// <summary>
        /// 串口打开
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and -2 if configuring or opening throws, for
            // instance for an unknown port name or a port already in use; the starting -1 is
            // overwritten on both paths.
            int reVal = -1;

            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;

                // A port object kept from an earlier Connect is reused and only reconfigured;
                // DisConnect nulls it, so after a disconnect a fresh SerialPort is created here.
                if (_SerialPort == null) _SerialPort = new SerialPort(SerialPort);

                _SerialPort.PortName = SerialPort;

                _SerialPort.BaudRate = BaudRate;
                // Framing is fixed at 8 data bits, no parity and one stop bit; only the baud rate
                // comes from the caller.
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;

                // The handler is attached before Open, so data arriving right after opening is not
                // missed. It is removed first, so a reused port object holds it once.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;

                _SerialPort.Open();
                // IsConnect is set only after Open succeeds, so a failed open leaves the flag as
                // it was.
                IsConnect = true;
                reVal = 0;

            }
            catch (Exception)
            {
                reVal = -2;
            }

            return reVal;
        }

        /// <summary>
        /// Runs on the serial port's event thread for each DataReceived event. It appends the new
        /// bytes to _surplusByte, and once the buffer holds a complete reply it decodes address,
        /// command code, length and info bytes into a RecivePack and sends it to recipients
        /// registered for the "RegisterCMD" token. Incomplete or rejected data makes it return
        /// early and leaves the buffer as is for later chunks. Every exception, such as a length
        /// field that is not hex, is swallowed.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                //创建缓存对象
                var buffer = new byte[4098];
                //获取接收数据长度
                var byteNum = _SerialPort.Read(buffer, 0, 1024);
                // At most 1024 bytes are taken per event even though the buffer holds 4098;
                // anything beyond that stays in the port's input buffer to be read later.
                if (byteNum < 1) return;

                var temp = new byte[byteNum];
                Array.Copy(buffer, 0, temp, 0, byteNum);

                // 拼接多帧的完整数据 
                var _oldSurplusByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _oldSurplusByte, 0, _surplusByte.Length);

                // The buffer is rebuilt as old contents followed by the new chunk, so a reply
                // split across events is reassembled in arrival order; 10 buffered bytes plus a
                // 12-byte chunk give a 22-byte buffer.
                _surplusByte = new byte[byteNum + _surplusByte.Length];

                Array.Copy(_oldSurplusByte, 0, _surplusByte, 0, _oldSurplusByte.Length);
                Array.Copy(temp, 0, _surplusByte, _oldSurplusByte.Length, temp.Length);

                // Eighteen bytes is the size of a reply with no info: the header through index 12,
                // four more characters and the closing 0x0D. Anything shorter cannot be parsed
                // yet.
                if (_surplusByte.Length < 18)
                {
                    return;
                }

                // Characters 9 to 12 carry a 16-bit length field in ASCII hex: its low 12 bits
                // count the info characters and its top nibble checks them.
                var strLength = ushort.Parse(System.Text.Encoding.ASCII.GetString(_surplusByte, 9, 4),
                    System.Globalization.NumberStyles.HexNumber);
                var chksum = (byte)(strLength >> 12);
                // The top nibble must equal the negated sum of the three low nibbles, modulo 16 (+
                // binds tighter than &, so the mask applies to ~sum + 1). Example: field 0xC0AA
                // has low nibbles 0, A, A summing to 20, and 20 % 16 = 4. (~4 + 1) & 0x0F = 12 =
                // 0xC matches the top nibble, so 0x0AA = 170 info characters follow.
                var num = (byte)(~(((strLength & 0x000f) + ((strLength & 0x00f0) >> 4) +
                                    ((strLength & 0x0f00) >> 8)) % 16) +
                                 1 & 0x0f);

                // A failed length check returns without touching the buffer; it is emptied only by
                // the next SendMessage.
                if (chksum != num)
                {
                    return;
                }

                var length = strLength & 0x0fff;
                // Waits for the rest of the frame; with 170 info characters the buffer needs 188
                // bytes.
                if (_surplusByte.Length < 18 + length)
                {
                    return;
                }

                // The frame must start with 0x7E and the buffer's last byte must be 0x0D. The
                // whole buffer is tested here, not the byte at 17 + length, so bytes received
                // after a frame's 0x0D make this check fail.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }

                // ChkResponseData checks the whole buffer before anything is decoded; a false
                // result drops out without publishing.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }

                // 缓存的数据
                byte[] cacheBytes = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, cacheBytes, 0, _surplusByte.Length);

                RecivePack recive = new RecivePack(0x00, new byte[1]);

                var protocolPack = new byte[cacheBytes.Length];
                cacheBytes.CopyTo(protocolPack, 0);
                // The first byte was already checked to be 0x7E, so this branch always fills
                // recive.
                if (protocolPack != null && protocolPack.Length > 0 && protocolPack[0] != 0)
                {
                    // The address comes from characters 3 and 4 and the command code from
                    // characters 7 and 8, each as two ASCII hex digits; characters 1, 2, 5 and 6
                    // are not read.
                    var adr = byte.Parse(Encoding.ASCII.GetString(protocolPack, 3, 2),
                        System.Globalization.NumberStyles.HexNumber);
                    var cmd = byte.Parse(Encoding.ASCII.GetString(protocolPack, 7, 2),
                        System.Globalization.NumberStyles.HexNumber);
                    var len = ushort.Parse(Encoding.ASCII.GetString(protocolPack, 9, 4),
                        System.Globalization.NumberStyles.HexNumber);
                    var length1 = len & 0x0fff;

                    // num receives the command code. len keeps the raw field including the check
                    // nibble, while InfoLen holds only the 12-bit info count.
                    recive.adr = adr;
                    recive.num = cmd;
                    recive.len = len;
                    recive.InfoLen = (int)length1;

                    var bytes1 = new byte[1024];

                    // The info text runs from index 13 to five bytes before the end, Length - 18
                    // characters, and is decoded two characters per byte; "0A1F" becomes { 0x0A,
                    // 0x1F }. An odd last character is dropped by the integer division, and a pair
                    // that is not hex leaves 0 in its slot because of the empty catch.
                    var bytehext = Encoding.ASCII.GetString(protocolPack, 13, protocolPack.Length - 18);
                    bytes1 = new byte[bytehext.Length / 2];
                    for (int i = 0; i < bytehext.Length / 2; i++)
                    {
                        try
                        {
                            bytes1[i] = byte.Parse(bytehext.Substring(2 * i, 2),
                                System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }
                    }

                    recive.Bytes = bytes1;
                }

                // InfoLen was masked to 12 bits, so every decoded frame passes this test.
                // MvvmLight delivers the message to recipients registered for RecivePack with the
                // "RegisterCMD" token.
                if (recive.InfoLen >= 0)
                    Messenger.Default.Send(recive, "RegisterCMD");
            }
            catch (Exception)
            {

            }
            return;
        }

        /// <summary>
        /// 端口关闭
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Closes the port if it is open and returns 0, or -2 if Close throws. After either
            // outcome the port object is dropped, so the next Connect builds a new one and
            // attaches the handler afresh.
            int reVal = -1;

            try
            {
                if ((_SerialPort != null) && (_SerialPort.IsOpen == true))
                {
                    _SerialPort.Close();
                    // IsConnect changes only when an open port was actually closed.
                    IsConnect = false;
                }

                reVal = 0;
            }
            catch (Exception)
            {
                reVal = -2;
            }
            _SerialPort = null;
            return reVal;
        }

        /// <summary>
        /// 端口发送
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 after writing, -1 when there is no open port and -2 if the write throws.
            int reVal = -1;
            try
            {
                // Emptying the receive buffer before each write makes the next reply parse from
                // index 0 without leftovers from earlier replies. The buffer is emptied even when
                // the port is closed and nothing is sent.
                _surplusByte = new byte[0];
                if ((_SerialPort != null) && (_SerialPort.IsOpen == true))
                {
                    _SerialPort.Write(message, 0, message.Length);
                    reVal = 0;
                }
                else
                {
                    reVal = -1;
                }


            }
            catch (Exception)
            {
                reVal = -2;
            }
            return reVal;
        }

        /// <summary>
        /// Builds the 0x42 request with the one-byte sub-command (0x01 by default) as its only info
        /// byte and marks it for polling. The sub-command is also stored on the pack as a
        /// one-element array and overwrites the shared PACKCOMMAND field.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();

            PACKCOMMAND = command;
            var cmd = (byte)0x42;
            // Generate the command.
            byte[] send = GenCommand(new byte[] { PACKCOMMAND }/*方式0或方式1*/, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };

            return pack;
        }

        /// <summary>
        /// 读取告警
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Same shape as GetPACKAnalog, with command 0x44.
            SendPack pack = new SendPack();

            PACKCOMMAND = command;
            var cmd = (byte)0x44;
            // Generate the command.
            byte[] send = GenCommand(new byte[] { PACKCOMMAND }/*方式0或方式1*/, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 膜组数量（电池个数）查询
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Command 0x90 with no info; unlike the analog and alarm requests it does not set
            // IsPolling.
            SendPack pack = new SendPack();

            var cmd = (byte)0x90;

            // Generate the command.
            byte[] send = GenCommand(new byte[] { }, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 命令
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The ControlCategory value is cast straight to a byte and sent as the single info
            // byte of command 0x99, so the enum's numeric values decide what is sent.
            SendPack pack = new SendPack();

            var subType = (byte)category;
            PACKCOMMAND = subType;
            var cmd = (byte)0x99;

            // Generate the command.
            byte[] send = GenCommand(new byte[] { PACKCOMMAND }/*方式0或方式1*/, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }
        /// <summary>
        /// 充电MOS控制命令(手动模式)
        /// </summary>
        /// <param name="MOSCtrl">true开MOS,false关MOS</param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // True, documented as opening the MOS, sends 0x00, and false sends 0x01.
            var subType = MOSCtrl == true ? (byte)0x00 : (byte)0x01;
            PACKCOMMAND = subType;
            var cmd = (byte)0x9A;
            // Generate the command.
            byte[] send = GenCommand(new byte[] { PACKCOMMAND }/*方式0或方式1*/, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 放电MOS控制命令(手动模式)
        /// </summary>
        /// <param name="MOSCtrl">true开MOS,false关MOS</param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            var cmd = (byte)0x9B;
            // Same inversion as the charging control: true sends 0x00 and false sends 0x01, under
            // command 0x9B.
            var subType = MOSCtrl == true ? (byte)0x00 : (byte)0x01;
            PACKCOMMAND = subType;
            byte[] send = GenCommand(new byte[] { PACKCOMMAND }/*方式0或方式1*/, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 关机命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0x9C;
            byte[] send = GenCommand(new byte[] { }, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读单节箱休眠参数命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            // Read requests like this one send an empty info field, so only the command code and
            // address tell them apart.
            SendPack pack = new SendPack();

            var cmd = (byte)0xA0;
            byte[] send = GenCommand(new byte[] { }, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xA1;
            // The record number goes out as two bytes, high byte first; No = 300 gives { 0x01,
            // 0x2C }. Bits above 16 are dropped by the byte casts, and a negative number sends its
            // low 16 bits in two's complement.
            byte[] send = GenCommand(new byte[] { (byte)(No >> 8), (byte)No }, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 恢复出厂默认设定命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xA4;
            byte[] send = GenCommand(new byte[] { }, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设定单节箱休眠参数命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xA8;
            // Four info bytes from BmsCfgs[3]. Configs[2] is parsed as a decimal, multiplied by
            // 1000 and truncated; Configs[3] is truncated to an integer. Each goes out as a
            // big-endian 16-bit value, so "3.2" becomes 3200 = 0x0C80 and is sent as 0x0C, 0x80.
            // double.Parse uses the current culture, and a parse failure propagates to the caller.
            byte[] send = GenCommand(new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8), (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000),
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8), (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)}, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 参考电压校准命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // SetValue is truncated to int and sent high byte first in two bytes under 0xA9;
            // anything outside 16 bits loses its upper bits.
            var send1 = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue };

            var cmd = (byte)0xA9;
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 总电压校准命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();

            // Same two-byte encoding as the reference calibration, using SystemCfgs[0].Configs[1]
            // and command 0xAD.
            var send1 = new byte[]{(byte) ((int) Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
                (byte) (int) Instance.SystemCfgs[0].Configs[1].SetValue};
            var cmd = (byte)0xAD;
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 充电电流校准命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();

            // The int cast applies before the division, so the value is truncated, divided by 10
            // with integer division, then split high byte first. 12345 becomes 1234 = 0x04D2, sent
            // as 0x04, 0xD2; -50 becomes -5, sent as 0xFF, 0xFB.
            var send1 = new byte[]{(byte) ((int)Instance.SystemCfgs[1].Configs[0].SetValue/10 >> 8),
                (byte) ((int)Instance.SystemCfgs[1].Configs[0].SetValue/10)};
            var cmd = (byte)0xAC;
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 零点电流校准命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();

            // Same divide-by-ten encoding with SystemCfgs[1].Configs[1], under command 0xAA.
            var send1 = new byte[]{(byte) ((int)Instance.SystemCfgs[1].Configs[1].SetValue/10 >> 8),
                (byte) ((int)Instance.SystemCfgs[1].Configs[1].SetValue/10)};
            var cmd = (byte)0xAA;
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 放电电流校准命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            
            // Same divide-by-ten encoding with SystemCfgs[1].Configs[2], under command 0xAB.
            var send1 = new byte[]{(byte) ((int)Instance.SystemCfgs[1].Configs[2].SetValue/10 >> 8),
                (byte) ((int)Instance.SystemCfgs[1].Configs[2].SetValue/10)};
            var cmd = (byte)0xAB;
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置电池节数命
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // A single info byte: in the default unchecked context the cast keeps only the low 8
            // bits, so a count above 255 wraps.
            var send1 = new byte[] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            var cmd = (byte)0xB4;

            // Generate the command.
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置电流限制参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            // SystemCfgs[3].Configs[0] goes out unscaled as a big-endian 16-bit value under 0xEE.
            var send1 = new byte[] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue };
            var cmd = (byte)0xEE;

            // Generate the command.
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 释放容量百分比设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();

            // One byte from SystemCfgs[4].Configs[0], wrapping above 255 like the battery count.
            var send1 = new byte[] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            var cmd = (byte)0xA5;

            // Generate the command.
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 容量设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();

            // Six info bytes: Configs[0], [1] and [2] of SystemCfgs[5], in that order, each
            // truncated, divided by 10 and sent as a big-endian pair; 100000 becomes 10000 =
            // 0x2710, sent as 0x27, 0x10.
            var send1 = new byte[] 
            { (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10 >> 8),
             (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10),
             (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10 >> 8), 
             (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10),
             (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10 >> 8),
             (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10)};
            var cmd = (byte)0xA7;

            // Generate the command.
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// PACK容量信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xA6;
            byte[] send = GenCommand(new byte[] { }, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }
        /// <summary>
        /// 充电次数配置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();

            // SystemCfgs[6].Configs[0] goes out unscaled as a big-endian 16-bit value under 0xBD.
            var send1 = new byte[] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue };
            var cmd = (byte)0xBD;
            byte[] send = GenCommand(send1, Instance.Adr, cmd);
            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读电流限制参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xED;
            byte[] send = GenCommand(new byte[] { }, adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 阈值设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xAE;
            // Five info bytes from BmsCfgs[1]: Configs[0] scaled by 1000 in two bytes, Configs[1]
            // unscaled in two bytes, then Configs[2] as one byte. Example: "2.5", "80", "5" give
            // 0x09, 0xC4, 0x00, 0x50, 0x05. The parse culture and error behaviour are as in
            // SetSingleHibernateParameter.
            var send = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8), (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue ) * 1000),
                (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8), (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue),
                (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue) };

            // Generate the command.
            byte[] order = GenCommand(send, Instance.Adr, cmd);

            pack.command = order;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读阈值参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xAF; 
            byte[] order = GenCommand(new byte[] { }, adr, cmd);

            pack.command = order;
            pack.cmd = cmd;
            // Marked for polling, like the analog, alarm, software version and product requests.
            pack.IsPolling = true;

            return pack;
        }

        /// <summary>
        /// 读时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xB1;
            byte[] order = GenCommand(new byte[] { }, adr, cmd);

            pack.command = order;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xB2;
            // Six info bytes: year minus 2000, month, day, hour, minute and second. The year
            // offset must stay within 0 to 255 to fit its byte; outside that range the cast wraps
            // it.
            byte[] order = GenCommand(new byte[] {(byte)(dateTime.Year - 2000), (byte)dateTime.Month, (byte)dateTime.Day, (byte)dateTime.Hour,
            (byte) dateTime.Minute,(byte) dateTime.Second}, adr, cmd);

            pack.command = order;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xB3; 
            byte[] order = GenCommand(new byte[] { }, adr, cmd);

            pack.command = order;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 均衡参数设定
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xB5;
            // Same layout and parsing as SetSingleHibernateParameter but from
            // BmsCfgs[3].Configs[0] (scaled by 1000) and Configs[1], under 0xB5. Both commands
            // read the BmsCfgs[3] group, at different indexes.
            var send1 = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8), (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000),
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8), (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)};

            // Generate the command.
            byte[] send = GenCommand(send1, Instance.Adr, cmd);

            pack.command = send;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读均衡参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xB6;
            byte[] order = GenCommand(new byte[] { }, adr, cmd);

            pack.command = order;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 读软件版本信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xC1;
            byte[] order = GenCommand(new byte[] { }, adr, cmd);

            pack.command = order;
            pack.cmd = cmd;
            // Marked for polling, as is the product information request below.
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 读厂商信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();

            var cmd = (byte)0xC2;
            byte[] order = GenCommand(new byte[] { }, adr, cmd);

            pack.command = order;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        #endregion
    }
}
