/*
 * Builds request frames for a battery management unit on an RS-232 serial line and decodes its
 * ASCII-hex replies into RecivePack messages. Each command method packs its arguments or BMS
 * configuration values into INFO bytes and passes them, with the address and a per-command CID2
 * code, to the inherited GenCommand. It returns a SendPack for the caller to transmit. SendMessage
 * writes those bytes and first empties the shared _surplusByte buffer. DataReceive_Method then
 * appends each chunk read from the port; once a whole frame with a consistent length field has
 * arrived and passes ChkResponseData, it hex-decodes the INFO field and publishes it through the
 * MVVM Light Messenger under the "RegisterCMD" token. GetProtectStr, GetFaultStr and GetAlarmStr
 * turn status bit fields into comma-separated localized text.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// HS 协议 厂家分支版本 V1
    /// </summary>
    public partial class HS_PACE_232_OLT_V1 : RS232Protocal
    {
        #region 私有成员

        private bool isFF = false;
        private BMS BMSInstance;
        /// <summary>
        /// Receive buffer shared between SendMessage and DataReceive_Method: SendMessage replaces
        /// it with an empty array before each write, and every DataReceived event appends the newly
        /// read bytes, so a reply arriving in several chunks is checked as one growing array.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private int pack;
        private List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// INFO byte used by the command builders, 0x01 until a builder overwrites it;
        /// GetPACKAnalog, GetPACKAlarms, ControlCommand and both MOSFET builders each store their
        /// argument here before building the frame, so its value is that of the most recent of
        /// those calls.
        /// </summary>
        byte PACKCOMMAND = 0x01;//信息类型

        #endregion

        /// <summary>
        /// Stores the given BMS and sets three inherited members to fixed values; the serial port
        /// itself is opened only by Connect.
        /// </summary>
        public HS_PACE_232_OLT_V1(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 0x0C;
            ProtocolVersion = 0x10;
            CustomSerial = 0x00;
        }

        #region 协议方法
        /// <summary>
        /// 获取保护信息
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <param name="status3">PACE扩充,原协议是中 Byte 余留</param>
        /// <returns></returns>
        public string GetProtectStr(Byte status1, Byte status2, Byte? status3)
        {
            // Tests status1 from bit 0x80 down to 0x01 and then status2 from 0x40 down to 0x01,
            // appending one localized resource string and a comma per set bit, so the text order
            // follows bit order; bit 0x80 of status2 adds no text. Example: status1 = 0x81,
            // status2 = 0x00 gives the ChargerHighVoltage text, a comma, then the CellOVP text.
            string message = "";
            if ((status1 & 0x80) == 0x80)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // status3 is nullable; only when it is present with bit 0x10 set does bit 0x40 of
                // status1 read as ChargerInversed; with status3 null or that bit clear the same
                // bit reads as SCP.
                if(status3 != null && ((status3 & 0b_0001_0000) == 0b_0001_0000))  
                {
                    message += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    message += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }  
            }
            if ((status1 & 0x20) == 0x20)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 0x08) == 0x08)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 0x02) == 0x02)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            if ((status2 & 0x40) == 0x40)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 0x20)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 0x10) == 0x10)
            {
                message += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 0x08) == 0x08)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 0x04) == 0x04)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 0x02) == 0x02)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            if (!String.IsNullOrEmpty(message))
            {
                // Collapses a doubled comma, such as one produced when a resource lookup returns
                // an empty string, then strips the trailing separator left by the last appended
                // entry.
                message = message.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            // When no tested bit was set, the result is the localized "None" text instead of an
            // empty string, so callers always receive display text.
            if (message == string.Empty)
            {
                message = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return message;
        }
        /// <summary>
        /// 获取故障信息
        /// </summary>
        /// <param name="status5"></param>
        /// <param name="status10"></param>
        /// <returns></returns>
        public string GetFaultStr(Byte status5, Byte status10)
        {
            // Same scheme as GetProtectStr: status5 is checked from 0x80 to 0x01 and status10 from
            // 0x40 to 0x01, each set bit adding one comma-separated localized name; bit 0x08 of
            // status5 and bit 0x80 of status10 are not tested and add no text.
            string message = "";
            if ((status5 & 0x80) == 0x80)
            {
                message += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 0x40) == 0x40)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 0x20)
            {
                message += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 0x10)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & 0x04) == 0x04)
            {
                message += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 0x02) == 0x02)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if ((status10 & 0x40) == 0x40)
            {
                message += ResourceManager.Current.GetStringResourceByKey("BMSLocked") + ",";
            }
            if ((status10 & 0x20) == 0x20)
            {
                message += ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            }
            if ((status10 & 0x10) == 0x10)
            {
                message += ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            }
            if ((status10 & 0x08) == 0x08)
            {
                message += ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            }
            if ((status10 & 0x04) == 0x04)
            {
                message += ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            }
            if ((status10 & 0x02) == 0x02)
            {
                message += ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            }
            if ((status10 & 0x01) == 0x01)
            {
                message += ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";
            }
            if (!string.IsNullOrEmpty(message))
            {
                // Removes the trailing comma after the last fault name; the check above skips this
                // step when nothing was appended.
                message = message.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            if (message == string.Empty)
            {
                // No tested fault bit set yields the localized "None" text.
                message = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return message;
        }

        /// <summary>
        /// 获取告警信息
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(Byte status8, Byte status9)
        {
            // Decodes status8 bits 0x20 to 0x01 and all eight bits of status9 into comma-separated
            // localized alarm names; bits 0x80 and 0x40 of status8 add no text. Example: status8 =
            // 0x02, status9 = 0x80 gives the CellUV text, then the SOCLOW text.
            string message = "";
            if ((status8 & 0x20) == 0x20)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x08) == 0x08)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x02) == 0x02)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & 0x80) == 0x80)
            {
                message += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 0x40)
            {
                message += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 0x20)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 0x10)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 0x08) == 0x08)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x02) == 0x02)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(message))
            {
                // Drops the separator after the final alarm name.
                message = message.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            if (message == string.Empty)
            {
                // An all-clear input (both bytes zero, or only untested bits set) returns the
                // localized "None" text.
                message = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return message;
        }
        #endregion

        /// <summary>
        /// 通讯连接
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="baudRate">波特率选择:默认9600  支持：1200, 2400, 4800, 9600, 38400,57600</param>
        /// <returns>0：成功，-2：失败</returns>      
        public override int Connect(string serialPort, int baudRate)
        {
            // result can only end as 0 or -2: the try block either reaches the success assignment
            // or any exception (invalid name, port in use, bad baud rate) sends control to the
            // catch.
            int result = -1;
            try
            {
                // The port name and baud rate are stored in inherited members before the port is
                // configured, so they hold the requested values even when opening fails.
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                // An existing SerialPort object is reused and only renamed; DisConnect sets
                // _SerialPort to null, so after a disconnect a new object is created here.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                else
                {
                    _SerialPort.PortName = SerialPort;
                }
                // Fixed framing of 8 data bits, no parity and one stop bit; only the baud rate
                // comes from the caller.
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is detached first and then attached, so it stays attached once even
                // when _SerialPort already exists from an earlier call.
                _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);
                // If Open throws, IsConnect is not set and the method returns -2.
                _SerialPort.Open();
                this.IsConnect = true;
                result = 0;
            }
            catch (Exception ee)
            {
                result = -2;
            }
            return result;
        }
        /// <summary>
        /// 事件-数据接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Reads at most 1024 bytes of whatever is waiting into a larger scratch array; a
                // read returning nothing ends the event without touching the buffer.
                byte[] data = new byte[4098];
                int count = _SerialPort.Read(data, 0, 1024);
                if (count < 1) return;
                byte[] cNewBytes = new byte[count];
                Array.Copy(data, 0, cNewBytes, 0, count);

                // Appends the new chunk to _surplusByte by copying the old contents to a temporary
                // array, reallocating at old length plus count, and copying old then new bytes.
                // Example: 10 bytes held plus 8 read gives an 18-byte buffer with the new bytes at
                // positions 10 to 17.
                byte[] _newByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _newByte, 0, _surplusByte.Length);
                _surplusByte = new byte[count + _surplusByte.Length];
                Array.Copy(_newByte, 0, _surplusByte, 0, _newByte.Length);
                Array.Copy(cNewBytes, 0, _surplusByte, _newByte.Length, cNewBytes.Length);
                // 18 is the size of a frame with empty INFO: 13 bytes before INFO (start byte,
                // then ASCII fields ending with the 4-character LENGTH at offsets 9 to 12) and 5
                // after it. Shorter buffers wait for more data.
                if (_surplusByte.Length < 18) return;
                // A frame must start with 0x7e and end with 0x0d; if the buffer does not yet end
                // with 0x0d the reply is treated as incomplete and the next DataReceived event
                // appends more bytes.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0d) return;
                // LENGTH is four ASCII hex characters at offsets 9 to 12; a non-hex character
                // throws FormatException, which the outer catch swallows, leaving the buffer in
                // place for the next event.
                UInt16 length = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte sum_chk = (byte)(length >> 12);
                // The top nibble of LENGTH must equal the two's-complement of the sum of the lower
                // three nibbles, modulo 16. Example: length 0xD012 has nibbles 2 + 1 + 0 = 3; ~3 +
                // 1 = -3, and -3 & 0xf = 13 = 0xD, which matches, so the field is accepted.
                byte lchk_sum = (byte)(~(((length & 0xf) + ((length & 0b_1111_0000) >> 4) + ((length & 0b_1111_0000_0000) >> 8)) % 16) + 1 & 0xf);
                if (sum_chk != lchk_sum) return;
                // The lower 12 bits give the INFO length in characters; for 0xD012 that is 0x012 =
                // 18.
                var len = length & 0b_0000_1111_1111_1111;
                // The buffer must hold the 18 fixed bytes plus the INFO characters before
                // decoding; otherwise the event returns and waits for the rest.
                if (_surplusByte.Length < 18 + len) return;

                // A frame whose checksum fails is not decoded; the buffer is kept until the next
                // send clears it.
                var resultValue = RS232Protocal.ChkResponseData(_surplusByte);
                if (!resultValue) return;
                // Works on a copy of the buffer, so later appends to _surplusByte during decoding
                // do not change the bytes being parsed.
                byte[] sp_bt = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, sp_bt, 0, _surplusByte.Length);
                // Starts from a placeholder pack; its fields are filled only in the branch below.
                RecivePack recivePack = new RecivePack(0, new byte[1]);
                byte[] bytes = new byte[sp_bt.Length];
                sp_bt.CopyTo(bytes, 0);
                if (bytes.Length != 0)
                {
                    if (bytes[0] != 0x00)
                    {
                        //ADR 2 ASCII -- 协议地址，系列模块通讯地址
                        byte adr = Byte.Parse(Encoding.ASCII.GetString(bytes, 3, 2), System.Globalization.NumberStyles.HexNumber);
                        //PACK 2 ASCII -- 标识某个电池模块
                        byte num = Byte.Parse(Encoding.ASCII.GetString(bytes, 7, 2), System.Globalization.NumberStyles.HexNumber);

                        //LENGTH 4 ASCII -- 从 INFO 域的字符长度
                        UInt16 info_Length = UInt16.Parse(Encoding.ASCII.GetString(bytes, 9, 4), System.Globalization.NumberStyles.HexNumber);
                        // recivePack.len receives the whole LENGTH field including the checksum
                        // nibble (0xD012 in the example), while InfoLen holds only the 12-bit INFO
                        // length (18).
                        var InfoLen = length & 0b_0000_1111_1111_1111;
                        recivePack.adr = adr;
                        recivePack.num = num;
                        recivePack.len = info_Length;
                        recivePack.InfoLen = InfoLen;

                        byte[] result = new byte[1024];
                        // Takes every character between offset 13 and the last 5 bytes of the
                        // buffer as INFO, so its size comes from the buffer length rather than
                        // from InfoLen.
                        string info = System.Text.Encoding.ASCII.GetString(bytes, 13, bytes.Length - 18);//可以将ASCII码字符串直接转为字符数组  
                        // Each pair of ASCII hex characters becomes one byte; with an odd
                        // character count the last character is dropped by the integer division.
                        // Example: "0A1F" decodes to { 0x0A, 0x1F }.
                        result = new byte[info.Length / 2];

                        for (int x = 0; x < info.Length / 2; x++)
                        {
                            try
                            {
                                result[x] = Byte.Parse(info.Substring(2 * x, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            catch (Exception ex)
                            {
                                // A pair that is not valid hex is skipped and its slot keeps the
                                // default 0, so one bad pair does not abort the rest of the
                                // decode.
                                continue;
                            }
                        }
                        recivePack.Bytes = result;
                    }
                }
                // 数据处理
                if(recivePack.InfoLen >= 0)//防止C5的错误命令
                {
                    // Publishes the pack with MVVM Light's default Messenger under the
                    // "RegisterCMD" token; only recipients registered for RecivePack with that
                    // token receive it, and this runs on the serial port's event thread.
                    Messenger.Default.Send(recivePack, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {
                // ignored
            }
        }        
        /// <summary>
        /// 通讯断开销毁处理 
        /// </summary>
        /// <returns>0：成功，-2：失败</returns>
        public override int DisConnect()
        {
            // Returns 0 whether or not a port was open; -2 only when Close throws.
            int result = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    // IsConnect is cleared only when an open port was actually closed.
                    this.IsConnect = false;
                }
                result = 0;
            }
            catch (Exception ex)
            {
                result = -2;
            }
            // Always drops the SerialPort reference, even after a failed Close, so the next
            // Connect builds a new port object.
            _SerialPort = null;
            return result;
        }

        /// <summary>
        /// 数据发送
        /// </summary>
        /// <param name="message"></param>
        /// <returns>0：成功，-1：失败</returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 when written, -1 when there is no open port, -2 when the write throws.
            int result = -1;
            try
            {
                // Empties the receive buffer before every send, even when the port is not open, so
                // reply assembly in DataReceive_Method begins with the response to this request
                // and not with leftovers.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            catch (Exception ex)
            {
                result = -2;
            }
            return result;
        }

        /// <summary>
        /// 获取PACK模拟量信息
        /// </summary>
        /// <param name="adr">设备地址:1～254 有效</param>
        /// <param name="command">单机/多机</param>
        /// <returns>指令</returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Builds the CID2 0x42 request with a one-byte INFO holding command; the SendPack also
            // keeps that byte in its PACKCOMMAND field.
            SendPack sp = new SendPack();
            PACKCOMMAND = command;
            byte cid2 = 0x42;
            byte[] commmand = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            // Marked as a polling request, as are the 0x44, 0xAF, 0xC1 and 0xC2 builders; the
            // other builders do not set IsPolling.
            sp.IsPolling = true;
            sp.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sp;
        }
        /// <summary>
        /// 获取PACK异常信息
        /// </summary>
        /// <param name="adr">设备地址:1～254 有效</param>
        /// <param name="command">0x01 单机 , 0x81 ?? 多机</param>
        /// <returns>指令</returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Same frame layout as GetPACKAnalog but with CID2 0x44; the command byte also
            // overwrites the shared PACKCOMMAND field.
            SendPack sp = new SendPack();
            PACKCOMMAND = command;
            byte cid2 = 0x44;
            byte[] commmand = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            sp.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sp.IsPolling = true;
            return sp;
        }

        /// <summary>
        /// 读取 BMS 电池数
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令</returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // CID2 0x90 with an empty INFO, so only the address and command code reach GenCommand.
            SendPack sp = new SendPack();
            byte cid2 = 0x90;
            byte[] commmand = GenCommand(new byte[0], adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设备控制
        /// </summary>
        /// <param name="category">控制指令类别</param>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The enum value of category is narrowed to a byte and sent as the single INFO byte
            // with CID2 0x99; it also replaces the shared PACKCOMMAND value.
            SendPack sp = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cid2 = 0x99;
            byte[] commmand = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 充电MOSFET开关控制
        /// </summary>
        /// <param name="MOSCtrl">控制指令 ON ? true : false</param>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sp = new SendPack();
            // true is sent as 0x00 and false as 0x01 under CID2 0x9A.
            PACKCOMMAND = MOSCtrl == true ? (byte)0x00 : (byte)0x01;
            byte cid2 = 0x9A;
            byte[] commmand = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }


        /// <summary>
        /// 放电MOSFET开关控制
        /// </summary>
        /// <param name="MOSCtrl">控制指令 ON ? true : false</param>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0x9B;
            // Same mapping as the charging control, true to 0x00 and false to 0x01, under CID2
            // 0x9B.
            PACKCOMMAND = MOSCtrl == true ? (byte)0x00 : (byte)0x01;
            byte[] commmand = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 模块休眠指令
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack Hibernate(byte adr)
        {
            // CID2 0x9C with no INFO bytes.
            SendPack sp = new SendPack();
            byte cid2 = 0x9C;
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 读取单机系统配置参数 均衡/厂商
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令</returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            // CID2 0xA0 request with empty INFO.
            SendPack sp = new SendPack();
            byte cid2 = 0xA0;
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 读取 BMS 参数 PACK 历史记录 BMS电源关闭历史记录
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <param name="No">记录 0-1023</param>
        /// <returns>指令</returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xA1;
            // The record number goes out big-endian in two bytes; only its low 16 bits survive the
            // byte casts. Example: No = 300 (0x012C) gives { 0x01, 0x2C }.
            byte[] data = new byte[2] { (byte)(No >> 8), (byte)(No) };
            byte[] commmand = GenCommand(data, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 重置默认指令
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack ResetDefault(byte adr)
        {
            // CID2 0xA4 with an empty INFO.
            SendPack sp = new SendPack();
            byte cid2 = 0xA4;
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 休眠指令
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            // Reads entries 2 and 3 of BmsCfgs[3] as text; the first is parsed as a double,
            // multiplied by 1000 and truncated, the second truncated as is, each sent as two
            // big-endian bytes. Example: "3.5" becomes 3500 = 0x0DAC, sent as 0x0D, 0xAC. A string
            // double.Parse cannot read throws out of this method.
            SendPack sp = new SendPack();
            byte cid2 = 0xA8;
            byte[] data = new byte[] {  (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8),
                                        (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000),
                                        (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8),
                                         (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)
                                    };
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 校准指令
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            // The integer part of SystemCfgs[0].Configs[0].SetValue is sent high byte first under
            // CID2 0xA9. Example: 3300 (0x0CE4) gives { 0x0C, 0xE4 }.
            SendPack sp = new SendPack();
            byte[] data = new byte[] {  (byte)((int)(Instance.SystemCfgs[0].Configs[0].SetValue) >> 8),
                                        (byte)(int)(Instance.SystemCfgs[0].Configs[0].SetValue)
                                    };
            byte cid2 = 0xA9;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }


        /// <summary>
        /// 校准总压指令
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            // Same two-byte big-endian encoding as the reference voltage, from
            // SystemCfgs[0].Configs[1], under CID2 0xAD.
            SendPack sp = new SendPack();
            byte[] data = new byte[] {  (byte)((int)(Instance.SystemCfgs[0].Configs[1].SetValue) >> 8),
                                        (byte)(int)(Instance.SystemCfgs[0].Configs[1].SetValue)
                                    };
            byte cid2 = 0xAD;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }


        /// <summary>
        /// 校准充电电流指令
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            // The value is truncated to int and then divided by 10 before splitting, since the
            // cast binds before / and >>. Example: 25000 becomes 2500 (0x09C4), sent as 0x09,
            // 0xC4; 25009 gives the same bytes.
            SendPack sp = new SendPack();
            byte[] data = new byte[] {  (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                                        (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10)
                                    };
            byte cid2 = 0xAC;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }


        /// <summary>
        /// 电流清零校准指令
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            // Same divide-by-10 big-endian encoding, from SystemCfgs[1].Configs[1], under CID2
            // 0xAA.
            SendPack sp = new SendPack();
            byte[] data = new byte[] {  (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                                        (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10)
                                    };
            byte cid2 = 0xAA;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }


        /// <summary>
        /// 放电电流校准指令
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            // Same divide-by-10 encoding, from SystemCfgs[1].Configs[2], under CID2 0xAB.
            SendPack sp = new SendPack();
            byte[] data = new byte[] {  (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                                         (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10)
                                    };
            byte cid2 = 0xAB;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设置串联电池个数
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sp = new SendPack();
            // One byte only, so only the low 8 bits of the value are sent. Example: 16 is sent as
            // 0x10.
            byte[] data = new byte[] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cid2 = 0xB4;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设置充放电电流限值参数
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Unscaled integer value split into two big-endian bytes, sent under CID2 0xEE;
            // ReadCurrentLimitParameters uses 0xED.
            byte[] data = new byte[2]
                                   { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                                    (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue)
                                   };
            byte cid2 = 0xEE;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设置容量释放百分比
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sp = new SendPack();
            // The percentage is sent as a single byte, keeping only its low 8 bits.
            byte[] data = new byte[1] { (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte cid2 = 0xA5;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设置PACK 额定放出容量,充足容量,SOC RESET THRESHOLD
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Three values from SystemCfgs[5], each divided by 10 and sent as two big-endian
            // bytes, six bytes in all. Example: 100000 becomes 10000 (0x2710), sent as 0x27, 0x10.
            byte[] data = new byte[6] { (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8),
                                        (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10),
                                        (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8),
                                        (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10),
                                        (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8),
                                        (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10)};
            byte cid2 = 0xA7;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 获取PACK 额定放出容量,充足容量,SOC RESET THRESHOLD
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xA6;
            // CID2 0xA6 with empty INFO reads back the values written by SetPACKCapacityInfo's
            // 0xA7 frame.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 充电循环次数设定
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Unscaled count in two big-endian bytes under CID2 0xBD.
            byte[] data = new byte[] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
                                       (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue)
            };
            byte cid2 = 0xBD;
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 读取充放电电流限置参数
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xED;
            // CID2 0xED read request with empty INFO.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设置全部参数
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xAE;
            // Five INFO bytes from BmsCfgs[1]: the first value ×1000 in two bytes, the second
            // value's integer part in two bytes, the third value's integer part in one byte; the
            // same parse and truncation rules as the hibernate builder apply.
            byte[] data = new byte[] {  (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8),
                                        (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000),
                                        (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8),
                                         (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue),
                                         (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)
                                    };
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 读取全部参数
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xAF;
            // CID2 0xAF read request with empty INFO, marked as polling.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            sp.IsPolling = true;
            return sp;
        }

        /// <summary>
        /// 读取BMS时间
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xB1;
            // CID2 0xB1 request with empty INFO.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设置BMS时间
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xB2;
            // Six single-byte fields in year, month, day, hour, minute, second order; the year is
            // sent as its offset from 2000, so year 2000 + n is sent as n.
            byte[] data = new byte[6] { (byte)(dateTime.Year - 2000), (byte)dateTime.Month, (byte)dateTime.Day, (byte)dateTime.Hour, (byte)dateTime.Minute, (byte)dateTime.Second };
            byte[] commmand = GenCommand(data, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }
        /// <summary>
        /// 清空历史信息
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令</returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xB3;
            // CID2 0xB3 with an empty INFO.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns>指令集合</returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xB5;
            // Uses entries 0 and 1 of BmsCfgs[3], the same group the hibernate builder reads
            // entries 2 and 3 from; the first value ×1000 and the second value's integer part each
            // go out as two big-endian bytes.
            byte[] data = new byte[] {  (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8),
                                        (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000),
                                        (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8),
                                         (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)
                                    };
            byte[] commmand = GenCommand(data, Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 读取均衡参数
        /// </summary>
        /// <param name="adr">箱机号</param>
        /// <returns>指令集合</returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xB6;
            // CID2 0xB6 reads the values set by SetEqualizationParameters.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }

        /// <summary>
        /// 软件版本信息
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xC1;
            // CID2 0xC1 request with empty INFO, marked as polling.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            sp.IsPolling = true;
            return sp;
        }

        /// <summary>
        /// 产品信息
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xC2;
            // CID2 0xC2 request with empty INFO, marked as polling.
            byte[] commmand = GenCommand(new byte[] { }, adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            sp.IsPolling = true;
            return sp;
        }

        /// <summary>
        /// 设置产品信息
        /// </summary>
        /// <param name="Instance">BMS</param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cid2 = 0xC3;
            // The product text is sent as a fixed 20-byte ASCII field: shorter text is padded with
            // zero bytes, longer text is cut to its first 20 bytes, and characters outside ASCII
            // are encoded by Encoding.ASCII as '?'.
            string Str = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] data = new byte[20];
            byte[] strData = Encoding.ASCII.GetBytes(Str);
            Array.Copy(strData, 0, data, 0, Math.Min(strData.Length, data.Length));
            byte[] commmand = GenCommand(data , Instance.Adr, cid2);
            sp.command = commmand;
            sp.cmd = cid2;
            return sp;
        }
    }
}
