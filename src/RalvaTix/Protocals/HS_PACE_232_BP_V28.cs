/*
 * Implements one serial battery-management protocol: it opens and closes a serial port, writes
 * request frames, and reassembles response bytes that arrive over several DataReceived events into
 * one frame. SendMessage empties the receive buffer before each write, so a response is gathered
 * from an empty buffer after its request. DataReceive_Method appends each chunk and returns early
 * until the buffer holds a whole frame that passes its length, delimiter and response checks. It
 * then decodes the ASCII-hex address, command code and payload into a RecivePack and broadcasts it
 * over the MVVM Light messenger under the token "RegisterCMD". The Get/Set/Read methods only build
 * SendPack requests from a command code and big-endian payload bytes passed to GenCommand, while
 * GetProtectStr, GetFaultStr and GetAlarmStr turn status bit masks into comma-joined localized
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Globalization;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;


namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V28 : RS232Protocal
    {
        private bool isFF;
        private BMS BMSInstance;
        private int pack;
        /// <summary>
        /// Receive accumulator: each DataReceived chunk is appended here until a full frame is
        /// present. It starts as 1024 zero bytes, and SendMessage replaces it with an empty array
        /// before every write. An early return in the handler keeps its contents for the next
        /// chunk.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Single-byte payload shared by GetPACKAnalog, GetPACKAlarms, ControlCommand and the two
        /// MOSFET controls. Each of them overwrites it before building its request, so it holds
        /// whatever the last of those calls set; it starts at 0x01.
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        public HS_PACE_232_BP_V28(BMS bms)
        {
            // Keeps the BMS model passed in, while the protocol identity fields go to the base
            // class.
            BMSInstance = bms;
            ProtocolSerial = 1;
            ProtocolVersion = 0x28; //转成16进制
            CustomSerial = 0;
        }

        /// <summary>
        /// Builds the protection text from up to four status bytes. Each set bit appends its
        /// localized resource text plus a comma, testing from the highest bit down. The nullable
        /// bytes are tested only when present. Example: status1 = 0x21 with the others clear gives
        /// the DSGOCP text, then the CellOVP text. With no bit set, the result is the "None"
        /// resource.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3, byte? status4)
        {
            string str = "";

            // Only bit 0x04 of status4 is examined, and it is listed before every status1 entry.
            if (status4 != null && (status4 & 0x4) == 0x4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("HardWareOV") + ",";
            }
            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            // Bit 0x40 yields one of two texts: ChargerInversed when status3 is present with bit
            // 0x10 set, otherwise SCP. Both texts never appear together.
            if ((status1 & 0x40) == 0x40)
            {
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 0x8) == 0x8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 0x4) == 0x4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 0x2) == 0x2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x1) == 0x1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            // For status2, only bits 0x01 to 0x40 are examined; bit 0x80 adds nothing here.
            if ((status2 & 0x40) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 0x8) == 0x8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 0x4) == 0x4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 0x2) == 0x2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x1) == 0x1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            // Collapses a double comma, which appears when a resource text is empty or ends with a
            // comma, and then drops the trailing separator left by the last append.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            // When no examined bit was set, or every appended text was empty, the caller gets the
            // localized "None" text instead of an empty string.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// Same pattern as GetProtectStr, over all eight bits of status5 followed by all eight bits
        /// of status10. Example: status5 = 0x04 and status10 = 0x01 give the NTCFault text, then
        /// the TotalVolFault text. When nothing is set, it returns the "None" text.
        /// </summary>
        public string GetFaultStr(byte status5, byte status10)
        {
            string str = "";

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
            if ((status5 & 0x8) == 0x8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CommFault") + ",";
            }
            if ((status5 & 0x4) == 0x4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 0x2) == 0x2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x1) == 0x1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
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
            if ((status10 & 0x8) == 0x8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            }
            if ((status10 & 0x4) == 0x4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            }
            if ((status10 & 0x2) == 0x2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            }
            if ((status10 & 0x1) == 0x1)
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

        /// <summary>
        /// Same pattern again, for alarm bits. Only bits 0x01 to 0x20 of status8 are tested, while
        /// every bit of status9 is. Status8 entries come first, then status9 entries, each from the
        /// highest bit down.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string str = "";

            if ((status8 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x8) == 0x8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x4) == 0x4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x2) == 0x2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x1) == 0x1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }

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
            if ((status9 & 0x8) == 0x8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x4) == 0x4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x2) == 0x2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x1) == 0x1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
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

        #region 串口

        /// <summary>
        /// Returns 0 once the port is open and -2 if any step throws, including Open. IsConnect is
        /// set only after Open succeeds. On failure, the port object stays assigned with its
        /// handler attached, and a later Connect reuses it.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int result = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;

                // The port object is reused if one exists, with the port name given now;
                // DisConnect sets it to null so the next Connect creates a fresh one.
                if (_SerialPort == null)
                    _SerialPort = new SerialPort(SerialPort);

                // The name is assigned again because a reused object may still carry the name from
                // an earlier call. The framing is fixed at 8 data bits, no parity and one stop
                // bit; only the name and the baud rate come from the caller.
                _SerialPort.PortName = this.SerialPort;
                _SerialPort.BaudRate = this.BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;

                // The handler is removed before it is attached, so connecting again on the same
                // port object keeps a single subscription.
                _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);

                // Open is the step most likely to throw. If it fails, the catch returns -2 and
                // IsConnect keeps its previous value.
                _SerialPort.Open();
                this.IsConnect = true;

                result = 0;
            }
            catch (Exception e)
            {
                result = -2;
            }
            return result;
        }

        /// <summary>
        /// 数据接收处理函数
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {

            try
            {
                byte[] readbuffer = new byte[4098];
                // Reads at most 1024 of the bytes currently available. A frame longer than one
                // read is completed by later events through _surplusByte.
                int CommuLength = _SerialPort.Read(readbuffer, 0, 1024);
                if (CommuLength < 1) return;

                byte[] tmpMsg = new byte[CommuLength];
                Array.Copy(readbuffer, 0, tmpMsg, 0, CommuLength);

                // Joins the held bytes and the new chunk into a fresh array, held bytes first.
                // Example: 10 bytes held plus 8 read gives an 18-byte buffer.
                byte[] tmpMsg2 = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, tmpMsg2, 0, _surplusByte.Length);

                _surplusByte = new byte[CommuLength + _surplusByte.Length];
                Array.Copy(tmpMsg2, 0, _surplusByte, 0, tmpMsg2.Length);
                Array.Copy(tmpMsg, 0, _surplusByte, tmpMsg2.Length, tmpMsg.Length);

                // A frame needs at least 13 header bytes and 5 trailing bytes. With fewer, the
                // handler returns and keeps the buffer for the next chunk.
                if (_surplusByte.Length < (18))
                    return;

                // Bytes 9 to 12 hold the length field as four ASCII hex characters. The top nibble
                // is a check digit, and the low 12 bits give the number of info characters. If
                // these bytes are not hex, Parse throws, and the outer catch ends this event.
                UInt16 LCHKSUM = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9 + 0, 4), NumberStyles.HexNumber);
                byte _LCHKSUM_1 = (byte)(LCHKSUM >> 12);
                // The check digit is the two's complement, modulo 16, of the sum of the three low
                // nibbles. Example: field "D012" gives 0 + 1 + 2 = 3, then ~3 + 1 = -3, and -3 &
                // 0x0F = 0xD, which matches the top nibble.
                byte _LCHKSUM_2 = (byte)((~(((LCHKSUM & 0x000F) + ((LCHKSUM & 0x00F0) >> 4) + ((LCHKSUM & 0x0F00) >> 8)) % 0x10) + 1) & 0x0F);
                if (_LCHKSUM_1 != _LCHKSUM_2)//校验Lcheck
                {
                    return;
                }

                // Info length in characters. Example: "D012" gives 0x012 = 18, so the whole frame
                // must reach 18 + 18 = 36 bytes before parsing goes on.
                int LCHKSUM2 = LCHKSUM & 0x0FFF;
                // 上面若数据足
                if (_surplusByte.Length < (18 + LCHKSUM2))
                {
                    return;
                }

                // The whole accumulated buffer must begin with 0x7E and end with 0x0D. Otherwise
                // the handler waits for more bytes, with the buffer left intact.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }

                // A buffer that fails ChkResponseData is also kept, and nothing is broadcast for
                // this event.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }
                byte[] buffer = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, buffer, 0, _surplusByte.Length);

                var te = new RecivePack(0, new byte[] { 0x00 });

                //协议解析
                var bytes = new byte[buffer.Length];
                buffer.CopyTo(bytes, 0);

                if (bytes.Length > 0 && bytes[0] != 0x00)
                {
                    // Address and command code are two ASCII hex characters each, at bytes 3–4 and
                    // 7–8.
                    var Adr = byte.Parse(Encoding.ASCII.GetString(bytes, 3, 2), NumberStyles.HexNumber);
                    var CID1 = byte.Parse(Encoding.ASCII.GetString(bytes, 7, 2), NumberStyles.HexNumber);
                    // LEN keeps the whole 16-bit field, check nibble included, while InfoLen keeps
                    // only the low 12 bits. Example: "D012" gives len 0xD012 and InfoLen 18.
                    var LEN = UInt16.Parse(Encoding.ASCII.GetString(bytes, 9 + 0, 4), NumberStyles.HexNumber);
                    int info_length = LCHKSUM & 0x0FFF;
                    te.adr = Adr;
                    te.num = CID1;
                    te.len = LEN;
                    te.InfoLen = info_length;

                    byte[] bs = new byte[1024];
                    // The info text runs from byte 13 up to the 5 trailing bytes, the last of
                    // which is 0x0D. Each pair of hex characters becomes one payload byte.
                    // Example: 18 characters give 9 bytes. An odd final character is dropped.
                    string m2 = Encoding.ASCII.GetString(bytes, 13, bytes.Length - 18);
                    bs = new byte[m2.Length / 2];
                    for (int j = 0; j < m2.Length / 2; j++)
                    {
                        try
                        {
                            // A pair that is not valid hex leaves 0 in that slot, and decoding
                            // goes on with the next pair.
                            bs[j] = byte.Parse(m2.Substring(2 * j, 2), NumberStyles.HexNumber);
                        }
                        catch
                        {
                        }
                    }
                    te.Bytes = bs;
                }
                // InfoLen comes from a 12-bit mask, so it is never negative here. The parsed pack
                // therefore goes out to every recipient registered for "RegisterCMD".
                if (te.InfoLen >= 0)
                {
                    Messenger.Default.Send(te, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Returns 0 whether or not a port was open, and -2 if Close throws. IsConnect is cleared
        /// only when an open port was closed.
        /// </summary>
        public override int DisConnect()
        {
            int result = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    this.IsConnect = false;
                }
                result = 0;
            }
            catch (Exception e)
            {
                result = -2;
            }
            // The reference is dropped in every case, so the next Connect builds a new SerialPort
            // and attaches the handler again.
            _SerialPort = null;
            return result;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="message">消息内容</param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            int result = -1;
            try
            {
                // Clearing the accumulator before writing means the reply to this request is
                // assembled from empty, not appended to leftovers from an earlier exchange. The
                // clear happens even when the port is closed and nothing is written.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    result = 0;
                }
                else
                {
                    // -1 means no open port, and -2 means Write threw.
                    result = -1;
                }

            }
            catch (Exception e)
            {
                result = -2;
            }
            return result;
        }


        #endregion

        /// <summary>
        /// BMS模拟量值
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns>SendPack</returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Builds command 0x42 with a one-byte payload. The caller's byte is also stored in
            // PACKCOMMAND and copied into the pack. The request is marked as polling.
            var msg = new SendPack();
            PACKCOMMAND = command;
            var cmd = (byte)0x42;
            var temp = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            msg.IsPolling = true;
            msg.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return msg;
        }

        /// <summary>
        /// BMS报警值
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Builds command 0x44 the same way as GetPACKAnalog: one payload byte, stored in
            // PACKCOMMAND, with the request marked as polling.
            var msg = new SendPack();
            PACKCOMMAND = command;
            var cmd = (byte)0x44;
            var temp = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            msg.PACKCOMMAND = new byte[] { PACKCOMMAND };
            msg.IsPolling = true;
            return msg;
        }

        /// <summary>
        /// 获取BMS电池簇数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns>SendPack</returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Command 0x90 with an empty payload; only the address varies.
            var msg = new SendPack();
            var cmd = (byte)0x90;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            var msg = new SendPack();
            // The category's numeric value is the only payload byte for command 0x99.
            PACKCOMMAND = (byte)category;
            var cmd = (byte)0x99;
            var temp = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack msg = new SendPack();
            // The flag maps inversely: true sends 0x00 and false sends 0x01 with command 0x9A.
            PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            var cmd = (byte)0x9A;
            var temp = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            var msg = new SendPack();
            var cmd = (byte)0x9B;
            // Uses the same true-to-0x00 and false-to-0x01 mapping as the charging control, but
            // with command 0x9B.
            PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            var temp = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0x9C;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        /// <summary>
        /// Command 0xA0, with no payload beyond the address.
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xA0;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xA1;
            byte[] bNo = new byte[2];
            // The record number is sent big-endian and limited to its low 16 bits. Example: No =
            // 300 gives 0x01, 0x2C.
            bNo[0] = (byte)(No >> 8);
            bNo[1] = (byte)(No);
            var temp = GenCommand(bNo, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xA4;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xA8;
            byte[] bytes = new byte[4];
            // Configs[2] is parsed from text, multiplied by 1000, truncated and sent big-endian.
            // Example: "3.5" gives 3500, so the bytes are 0x0D, 0xAC. Configs[3] is truncated
            // without scaling. A value that cannot be parsed throws out of this method.
            bytes[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) >> 8);
            bytes[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            bytes[2] = (byte)(((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            bytes[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)));
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack msg = new SendPack();
            // The configured value is converted to int and sent as a big-endian 16-bit payload for
            // command 0xA9.
            byte[] bytes = new byte[2] { (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue) >> 8), (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue)) };
            var cmd = (byte)0xA9;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack msg = new SendPack();
            // Same two-byte layout as the reference-voltage calibration, with Configs[1] and
            // command 0xAD.
            byte[] bytes = new byte[2] { (byte)(((int)Instance.SystemCfgs[0].Configs[1].SetValue) >> 8), (byte)(((int)Instance.SystemCfgs[0].Configs[1].SetValue)) };
            var cmd = (byte)0xAD;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack msg = new SendPack();
            // The value is converted to int before the integer division by 10. Example: 1234.7
            // becomes 1234, then 123, so the bytes are 0x00, 0x7B.
            byte[] bytes = new byte[2] { (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) >> 8), (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10)) };
            var cmd = (byte)0xAC;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack msg = new SendPack();
            // Uses the same conversion as the charging-current calibration: int, then divided by
            // 10, sent as two big-endian bytes with command 0xAA.
            byte[] bytes = new byte[2] { (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) >> 8), (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10)) };
            var cmd = (byte)0xAA;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack msg = new SendPack();
            // Same conversion again, with Configs[2] and command 0xAB.
            byte[] bytes = new byte[2] { (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) >> 8), (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10)) };
            var cmd = (byte)0xAB;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack msg = new SendPack();
            // A single byte, so only the low 8 bits of the configured count are sent.
            byte[] bytes = new byte[1] { (byte)Instance.SystemCfgs[2].Configs[0].SetValue };
            var cmd = (byte)0xB4;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack msg = new SendPack();
            // Sent unscaled as a big-endian 16-bit value with command 0xEE.
            byte[] bytes = new byte[2] { (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue) >> 8), (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue)) };
            var cmd = (byte)0xEE;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack msg = new SendPack();
            // A single unscaled byte, so values above 255 keep only their low 8 bits.
            byte[] bytes = new byte[1] { (byte)Instance.SystemCfgs[4].Configs[0].SetValue };
            var cmd = (byte)0xA5;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack msg = new SendPack();

            // Three values, each converted to int and divided by 10, are packed as consecutive
            // big-endian pairs in Configs order 0, 1, 2.
            byte[] bytes = new byte[6] { (byte)(((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10) >> 8), (byte)(((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10)),
           (byte)(((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10) >> 8), (byte)(((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10)),
            (byte)(((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10) >> 8), (byte)(((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10))
            };
            var cmd = (byte)0xA7;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack msg = new SendPack();
            // Read counterpart of SetPACKCapacityInfo, with no payload.
            var cmd = (byte)0xA6;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack msg = new SendPack();
            // The count is sent as a big-endian 16-bit value with command 0xBD.
            byte[] bytes = new byte[2] { (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue) >> 8), (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue)) };
            var cmd = (byte)0xBD;
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xED;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xAE;
            byte[] bytes = new byte[5];
            // A five-byte payload: Configs[0] times 1000 as two bytes, Configs[1] truncated as two
            // bytes, and Configs[2] truncated to one byte. Each value is parsed from NewValue
            // text.
            bytes[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) >> 8);
            bytes[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            bytes[2] = (byte)(((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            bytes[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)));
            bytes[4] = (byte)(((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)));

            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xAF;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            // Unlike most read requests here, this one is marked as polling.
            msg.IsPolling = true;
            return msg;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xB1;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xB2;
            // Each field takes one byte, and the year is stored as an offset from 2000, so only
            // years that fit a byte after the offset come through intact.
            byte[] bytes = new byte[6] {(byte)(dateTime.Year - 2000), (byte)dateTime.Month,(byte)dateTime.Day,(byte)dateTime.Hour,(byte)dateTime.Minute,(byte)dateTime.Second};
            var temp = GenCommand(bytes, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xB3;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xB5;
            byte[] bytes = new byte[4];
            // Same layout as SetSingleHibernateParameter, but using Configs[0] (times 1000) and
            // Configs[1] (unscaled) of group 3, with command 0xB5.
            bytes[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) >> 8);
            bytes[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));
            bytes[2] = (byte)(((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            bytes[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)));
            var temp = GenCommand(bytes, Instance.Adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xB6;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            return msg;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xC1;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            // The version and product queries are both marked as polling, like the analog and
            // alarm requests.
            msg.IsPolling = true;
            return msg;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack msg = new SendPack();
            var cmd = (byte)0xC2;
            var temp = GenCommand(new byte[] { }, adr, cmd);
            msg.command = temp;
            msg.cmd = cmd;
            msg.IsPolling = true;
            return msg;
        }

    }
}
