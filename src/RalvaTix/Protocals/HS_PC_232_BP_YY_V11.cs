/*
 * Builds request frames for a battery management system over RS-232 and decodes its ASCII-hex
 * replies. Each request builder chooses a command code (CID2) and packs a small payload from its
 * arguments or from the BMS configuration objects. It hands both, with the device address, to
 * GenCommand and returns the result in a SendPack. SendMessage empties the receive buffer and
 * writes raw bytes. DataReceive_Method then appends incoming bytes to that buffer until a
 * complete, checked frame is present, and publishes it as a RecivePack through the MVVM Light
 * messenger under the token "RegisterCMD". The Get*Str helpers turn status bytes into
 * comma-separated localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RalvaTix.Interface;
using RalvaTix.Model;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 232-储能-通讯协议-V1.1
    /// </summary>
    public partial class HS_PC_232_BP_YY_V11 : RS232Protocal
    {

        #region **********变量
        private bool isFF = false;
        /// <summary>
        /// Holds the BMS passed to the constructor.
        /// </summary>
        private BMS BMSInstance = null;
        /// <summary>
        /// Receive accumulator. Each DataReceived event appends its bytes to the end, and
        /// SendMessage replaces it with an empty array so that a reply is assembled from its first
        /// byte. It starts as 1024 zero bytes.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// One-byte payload last chosen by GetPACKAnalog, GetPACKAlarms, ControlCommand or the
        /// MOSFET builders. Each of them overwrites it before reading it, so its value only matters
        /// within one call.
        /// </summary>
        private byte PACKCOMMAND = 0x01;
        private int pack;
        #endregion

        #region **********方法
        /// <summary>
        /// 初始化BMSInstance
        /// </summary>
        /// <param name="bms"></param>
        public HS_PC_232_BP_YY_V11(BMS bms)
        {
            // Stores the device and sets the protocol identifiers inherited from RS232Protocal.
            BMSInstance = bms;
            ProtocolSerial = 5;
            ProtocolVersion = 0x11;
            CustomSerial = 0x00;
        }

        /// <summary>
        /// 获取保护状态
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <param name="status3"></param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            
            // Each set bit appends a localized label and a comma. status1 contributes all eight
            // bits from 0x80 down to 0x01, and status2 bits 0x40 down to 0x01. For example,
            // status1 = 0x81 with status2 = 0 gives the ChargerHighVoltage and CellOVP labels
            // joined as "label,label".
            string protectStr = "";
            if ((status1 & 0x80) == 0x80)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }

            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 is reported as ChargerInversed only when status3 is given
                // and has bit 0x10 set. A null status3, or a clear bit, reports SCP instead.
                if (status3.HasValue && (status3 & 0x10) == 0x10)
                {
                    protectStr += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                    protectStr += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
            }
            if ((status1 & 0x20) == 0x20)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 0x08) == 0x08)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 0x02) == 0x02)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            // status2 bits follow. Bit 0x80 is not tested, so a status2 of 0x80 alone adds
            // nothing.
            if ((status2 & 0x40) == 0x40)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 0x20)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 0x10) == 0x10)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 0x08) == 0x08)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 0x04) == 0x04)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 0x02) == 0x02)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                protectStr += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            // Collapses doubled commas (which an empty resource string would produce) and drops
            // the trailing comma, so "A,B," becomes "A,B".
            if (!string.IsNullOrEmpty(protectStr))
            {
                protectStr = protectStr.Replace(",,", ",").TrimEnd(',');
            }
            // With no bit set, callers get the localized "None" text instead of an empty string.
            if (protectStr == string.Empty)
            {
                protectStr = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return protectStr;
        }

        /// <summary>
        /// 获取故障状态
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Same pattern as GetProtectStr for a single fault byte. Bit 0x08 has no label, so a
            // value of 0x08 alone yields the None text.
            string faultStatus = "";
            if ((status5 & 0x80) == 0x80)
                faultStatus += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            if ((status5 & 0x40) == 0x40)
                faultStatus += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            if ((status5 & 0x20) == 0x20)
                faultStatus += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            if ((status5 & 0x10) == 0x10)
                faultStatus += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            if ((status5 & 0x04) == 0x04)
                faultStatus += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            if ((status5 & 0x02) == 0x02)
                faultStatus += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            if ((status5 & 0x01) == 0x01)
                faultStatus += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            if (!string.IsNullOrEmpty(faultStatus))
            {
                faultStatus = faultStatus.Replace(",,", ",").TrimEnd(',');
            }
            if (faultStatus == string.Empty)
            {
                faultStatus = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return faultStatus;
        }

        /// <summary>
        /// 获取报警状态
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            
            // status8 contributes bits 0x20 down to 0x01 (0x80 and 0x40 are ignored), and status9
            // contributes all eight bits. For example, status8 = 0x01 and status9 = 0x80 give the
            // CellOV and SOCLOW labels in that order.
            string status = "";
            if ((status8 & 0x20) == 0x20)
            {
                status += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                status += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x08) == 0x08)
            {
                status += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                status += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x02) == 0x02)
            {
                status += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                status += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & 0x80) == 0x80)
            {
                status += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 0x40)
            {
                status += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 0x20)
            {
                status += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 0x10)
            {
                status += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 0x08) == 0x08)
            {
                status += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                status += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x02) == 0x02)
            {
                status += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                status += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(status))
            {
                status = status.Replace(",,", ",").TrimEnd(',');
            }
            if (status == string.Empty)
            {
                status = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return status;
        }

        /// <summary>
        /// 连接串口
        /// </summary>
        /// <param name="serialPort">串口号</param>
        /// <param name="baudRate">波特率</param>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and -2 if any step throws, for example when Open
            // fails on a missing or busy port. The initial -1 is overwritten on every path.
            int ret = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
               

                // An existing SerialPort object is reused when it already targets the requested
                // port name; otherwise a new one is created for that name.
                if (this._SerialPort == null || this._SerialPort.PortName != SerialPort)
                {
                    this._SerialPort = new System.IO.Ports.SerialPort(SerialPort);

                }

                // Framing is fixed at 8 data bits, no parity and one stop bit; only the baud rate
                // comes from the caller.
                this._SerialPort.BaudRate = this.BaudRate;
                this._SerialPort.Parity = System.IO.Ports.Parity.None;
                this._SerialPort.StopBits = System.IO.Ports.StopBits.One;
                this._SerialPort.DataBits = 8;


                // The handler is detached first, so repeated calls to Connect on the same port
                // keep a single handler attached.
                this._SerialPort.DataReceived -= DataReceive_Method;
                this._SerialPort.DataReceived += DataReceive_Method;

                // IsConnect is set only after Open succeeds, so a failed open leaves it unchanged.
                this._SerialPort.Open();
                this.IsConnect = true;
                ret = 0;
            }
            catch (Exception ex)
            {
                ret = -2;
            }
            return ret;
        }

        /// <summary>
        /// Handles each DataReceived event, which SerialPort raises on a worker thread. It appends
        /// the available bytes to _surplusByte and returns early, keeping the buffer, until the
        /// buffer holds a full frame. A full frame has 0x7E first, 0x0D last, a consistent length
        /// field and a nonzero result from ChkResponseData. A complete frame is decoded into a
        /// RecivePack and published. Any exception is swallowed, and the bytes already appended
        /// stay in the buffer.
        /// </summary>
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                // At most 1024 bytes are taken per event even though the array is larger; anything
                // beyond that stays in the port's input buffer.
                byte[] bytes = new byte[4098];
                int n = this._SerialPort.Read(bytes, 0, 1024);

                // Nothing was read, so the buffer stays as it is.
                if (n < 1)
                {
                    return;
                }

                byte[] _temp = new byte[n];
                Array.Copy(bytes, 0, _temp, 0, n);

                // Grows the accumulator by n bytes. The old contents are copied to a temporary
                // array, a new array of old length plus n is allocated, and the old bytes followed
                // by the new ones are copied in. For example, 20 buffered bytes and n = 8 give a
                // 28-byte buffer with the new bytes starting at index 20.
                byte[] _surplusByteTemp = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _surplusByteTemp, 0, _surplusByte.Length);
                _surplusByte = new byte[n + _surplusByte.Length];
                Array.Copy(_surplusByteTemp, 0, _surplusByte, 0, _surplusByteTemp.Length);
                Array.Copy(_temp, 0, _surplusByte, _surplusByteTemp.Length, _temp.Length);


                // 18 bytes is the smallest frame that can pass: 1 start byte, 12 header characters
                // before the info field at offset 13, and 5 trailing bytes ending with 0x0D, with
                // an empty info field.
                if (_surplusByte.Length < 18)
                {
                    return;
                }
                
                // Characters 9 to 12 form a 4-digit hex length word. The low 12 bits are the info
                // length in characters. The top nibble must equal the two's complement, modulo 16,
                // of the sum of the three lower nibbles. For an info length of 0x010 the nibbles
                // sum to 1, so the check nibble is (~1 + 1) & 0xF = 0xF and the field reads
                // "F010". Non-hex characters make Parse throw, and the outer catch swallows that.
                ushort result = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte check = (byte)(result >> 12); 
                byte result2 = (byte)(~(((result & 0xF) + ((result & 0xF0) >> 4) + ((result & 0xF00) >> 8)) % 0x10) + 1 & 0xF);

                // A mismatch returns without clearing the buffer. Later data is only appended
                // after these header bytes, so they stay the same until SendMessage empties the
                // buffer.
                if (check != result2)
                {
                    return;
                }

                // Info length in ASCII characters, from 0 to 4095; the frame carries 18 more bytes
                // around it.
                int len = result & 0x0FFF;

                // Waits until the buffer holds the whole info field plus the 18 framing bytes. For
                // example, a length of 0x010 needs at least 34 bytes.
                if (_surplusByte.Length < 18 + len)
                {
                    return;
                }
                // Both markers are checked against the whole buffer: index 0 must be 0x7E and the
                // last received byte must be 0x0D.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0d)
                {
                    return;
                }
                
                byte cs = 0;
                // ChkResponseData performs the remaining validation. A zero result returns early
                // and leaves the buffer as it is.
                cs = Convert.ToByte(RS232Protocal.ChkResponseData(_surplusByte));
                if (cs == 0)
                {
                    return;
                }

                // Decoding works on a copy of the accumulated buffer.
                byte[] temp1 = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, temp1, 0, _surplusByte.Length);

                // Starts from a pack built with 0x00 and a one-byte array; its fields are
                // overwritten below when the frame is decoded.
                RecivePack recivePack = new RecivePack(0x00, new byte[1]);
                byte[] _retArray = new byte[temp1.Length];
                temp1.CopyTo(_retArray, 0);

                if (_retArray.Length != 0)
                {
                    // The earlier marker check makes this byte 0x7E here, so the branch below runs
                    // for every frame that gets this far.
                    byte framestateas = _retArray[0];
                    if (framestateas != 0x00)
                    {
                        // The address (characters 3–4), the byte at characters 7–8 and the full
                        // 16-bit length word are parsed from ASCII hex. len keeps the check
                        // nibble, while InfoLen holds only the 12-bit length.
                        byte _adr = byte.Parse(Encoding.ASCII.GetString(_retArray, 3, 2), System.Globalization.NumberStyles.HexNumber);
                        byte _num = byte.Parse(Encoding.ASCII.GetString(_retArray, 7, 2), System.Globalization.NumberStyles.HexNumber);
                        ushort _len = ushort.Parse(Encoding.ASCII.GetString(_retArray, 9, 4), System.Globalization.NumberStyles.HexNumber);

                        // Same 12-bit value as len computed above from the length word.
                        int lent = result & 0x0FFF; //info长度

                        {
                            recivePack.adr = _adr;
                            recivePack.num = _num;
                            recivePack.len = _len;
                            recivePack.InfoLen = lent;
                            byte[] array = new byte[1024];

                            // Takes the text from offset 13 up to the last 5 bytes. For a 34-byte
                            // frame whose length field is 0x010, that is exactly the 16 info
                            // characters.
                            string adrTemp = Encoding.ASCII.GetString(_retArray, 13, _retArray.Length - 18);

                            // Each pair of hex characters becomes one byte, so "0A1F" gives 0x0A
                            // and 0x1F. An odd trailing character is ignored, and a pair that is
                            // not valid hex leaves 0 at its position.
                            array = new byte[adrTemp.Length / 2];


                            for (int i = 0; i < adrTemp.Length / 2; i++)
                            {
                                try
                                {
                                    array[i] = byte.Parse(adrTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                                }
                                catch
                                {

                                }
                            }
                            recivePack.Bytes = array;
                        }
                    }
                }

                // Publishes through the MVVM Light messenger, so only recipients registered for
                // RecivePack with the token "RegisterCMD" receive it. The buffer is not cleared
                // here; the next SendMessage empties it.
                if (recivePack.InfoLen >= 0)
                {
                    Messenger.Default.Send<RecivePack>(recivePack, "RegisterCMD");
                }
            }
            catch(Exception ex)
            {
                
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Returns 0 when the port is null, already closed, or closes normally, and -2 if Close
            // throws. On every path _SerialPort is set to null afterwards, so the next Connect
            // creates a new SerialPort.
            int ret = -1;
            try
            {
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        this._SerialPort.Close();
                        // IsConnect is cleared only when an open port was closed here.
                        this.IsConnect = false;
                    }
                }
                ret = 0;
            }
            catch (Exception ex)
            {
                ret = -2;
            }
            this._SerialPort = null;
            return ret;
        }

       
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            int ret = -1;
            try
            {
                // Emptying the accumulator before writing makes the next reply assemble from its
                // first byte, with nothing left from an earlier frame. This happens even when the
                // port is closed and nothing is sent.
                this._surplusByte = new byte[0];
                // Returns 0 after the write, -1 when there is no open port, and -2 if writing
                // throws.
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    this._SerialPort.Write(message, 0, message.Length);

                    ret = 0;
                }
                else
                {
                    ret = -1;
                }
            }
            catch (Exception ex)
            {
                ret = -2;
            }
            
            return ret;
        }

        /// <summary>
        /// 2.2.3 获取PACK模拟量A
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Builds a polling request with command code 0x42 and a one-byte payload. The byte is
            // stored in the PACKCOMMAND field first and also copied into SendPack.PACKCOMMAND.
            SendPack _obj = new SendPack();
            PACKCOMMAND = command;
            byte CID2 = 0x42;
            byte[] _command = GenCommand(new byte[] { this.PACKCOMMAND }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            _obj.IsPolling = true;

            _obj.PACKCOMMAND = new byte[] { this.PACKCOMMAND };
            return _obj;
        }

        /// <summary>
        /// 2.2.4 获取PACK报警
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Same shape as GetPACKAnalog with command code 0x44; it is also marked as polling and
            // returns its payload byte in SendPack.PACKCOMMAND.
            SendPack _obj = new SendPack();
            PACKCOMMAND = command;
            byte CID2 = 0x44;
            byte[] _command = GenCommand(new byte[] { this.PACKCOMMAND }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            _obj.PACKCOMMAND = new byte[] { this.PACKCOMMAND };
            _obj.IsPolling = true;
            return _obj;
        }

        /// <summary>
        /// 2.2.5 获取PACK数量
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Command 0x90 with an empty payload; IsPolling is not set.
            SendPack _obj = new SendPack();
            byte CID2 = 0x90;
            byte[] _command = GenCommand(new byte[0], adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.8 控制指令集
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The enum value of category becomes the single payload byte in an unchecked cast, so
            // values above 255 keep only their low byte.
            SendPack _obj = new SendPack();
            PACKCOMMAND = (byte)category;
            byte CID2 = 0x99;
            byte[] _command = GenCommand(new byte[] { this.PACKCOMMAND }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            _obj.PACKCOMMAND = new byte[] { this.PACKCOMMAND };
            return _obj;
        }

        /// <summary>
        /// 2.2.9充电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack _obj = new SendPack();
            // true maps to payload 0x00 and false to 0x01. Unlike the analog, alarm and control
            // builders, this one does not copy the payload into SendPack.PACKCOMMAND.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte CID2 = 0x9A;
            byte[] _command = GenCommand(new byte[] { this.PACKCOMMAND }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.10放电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack _obj = new SendPack();
            byte CID2 = 0x9B;
            // Same mapping as ChargingMOSFETControl (true gives 0x00, false gives 0x01), sent
            // under command code 0x9B.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] _command = GenCommand(new byte[] { this.PACKCOMMAND }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.11 BMS休眠指令
        /// </summary>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            // Command 0x9C with no payload.
            SendPack _obj = new SendPack();
            byte CID2 = 0x9C;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.12 读取单独休眠参数
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            // Command 0xA0 with no payload.
            SendPack _obj = new SendPack();
            byte CID2 = 0xA0;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.13 读取历史记录
        /// </summary>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack _obj = new SendPack();
            byte CID2 = 0xA1;
            // The record number is sent in two bytes, high byte first. For example, No = 300 gives
            // 0x01 and 0x2C; bits above the lowest 16 are dropped.
            byte[] data = new byte[] { (byte)(No >> 8), (byte)No };
            byte[] _command = GenCommand(data, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.14 恢复系统默认设置
        /// </summary>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            // Command 0xA4 with an empty payload.
            SendPack _obj = new SendPack();
            byte CID2 = 0xA4;
            byte[] _command = GenCommand(new byte[] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.15 设置单独休眠参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack _obj = new SendPack();
            byte CID2 = 0xA8;
            // This local PACKCOMMAND hides the field of the same name. The first value is a
            // decimal string scaled by 1000 and split high byte first, so "2.5" gives 2500, sent
            // as 0x09 and 0xC4. The second value is parsed and truncated to an integer without
            // scaling. double.Parse uses the current culture and throws on unreadable text;
            // nothing here catches it.
            byte[] PACKCOMMAND = new byte[4] {
                    (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8),
                    (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000),
                    (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8),
                    (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue),
                };

            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.16 基准参考值校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // The setting's SetValue is truncated to int and split into high and low bytes, so
            // 1000 gives 0x03 and 0xE8.
            byte[] PACKCOMMAND = new byte[] {
                    (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
                    (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue
            };
            byte CID2 = 0xA9;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.17 总压采集校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // Same two-byte encoding as the reference calibration, taken from
            // SystemCfgs[0].Configs[1] and sent under command 0xAD.
            byte[] PACKCOMMAND = new byte[] {
                    (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
                    (byte)(int)Instance.SystemCfgs[0].Configs[1].SetValue
            };

            byte CID2 = 0xAD;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.18 充电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // The value is truncated to int, divided by 10 with integer division, and then split
            // high byte first. For example, 12345 becomes 1234, sent as 0x04 and 0xD2.
            byte[] PACKCOMMAND = new byte[] {
                    (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue/10>>8),
                    (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue/10)
            };
            byte CID2 = 0xAC;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.19 电流零点校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // Same divide-by-10 encoding as the charging calibration, taken from
            // SystemCfgs[1].Configs[1] under command 0xAA.
            byte[] PACKCOMMAND = new byte[] {
                    (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue/10>>8),
                    (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue/10)
            };
            byte CID2 = 0xAA;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.20 放电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // Same divide-by-10 encoding, taken from SystemCfgs[1].Configs[2] under command 0xAB.
            byte[] PACKCOMMAND = new byte[] {
                    (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue/10>>8),
                    (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue/10)
            };
            byte CID2 = 0xAB;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.21 电池串数设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // One byte holding the low 8 bits of the integer value, so 16 is sent as 0x10 and 256
            // as 0x00.
            byte[] PACKCOMMAND = new byte[1] { 
                    (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue,
            };

            byte CID2 = 0xB4;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.22 电流限制参数设置-设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // A two-byte integer, high byte first, with no scaling, sent under command 0xEE.
            byte[] PACKCOMMAND = new byte[]{
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue
            };

            byte CID2 = 0xEE;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.24 设置放电容量释放百分比
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // One byte holding the truncated integer, so 80 is sent as 0x50.
            byte[] PACKCOMMAND = new byte[1] { 
                (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue 
            };

            byte CID2 = 0xA5;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.26 设置容量，电池数，电池类型
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // Three values, each divided by 10 with integer division and sent as two bytes high
            // first, giving a six-byte payload in the order Configs 0, 1, 2.
            byte[] PACKCOMMAND = new byte[6] { 
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10 >>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10 >>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10 >>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10),
            };

            byte CID2 = 0xA7;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.27 读取容量，电池数，电池类型
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack _obj = new SendPack();

            // Command 0xA6 with no payload.
            byte CID2 = 0xA6;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.28 循环次数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // Cycle count sent as two bytes high first; values above 65535 lose their upper bits.
            byte[] PACKCOMMAND = new byte[] { 
                    (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
                    (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue 
            };

            byte CID2 = 0xBD;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.29 电流限制参数读取
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack _obj = new SendPack();
            // Command 0xED with no payload.
            byte CID2 = 0xED;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.31 全部参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // Five bytes: the first setting scaled by 1000 in two bytes, the second as a plain
            // integer in two bytes, and the third as a single byte. The payload is also returned
            // in SendPack.PACKCOMMAND.
            byte[] PACKCOMMAND = new byte[5] {
                    (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8),
                    (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000),
                    (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8),
                    (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue),
                    (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue),
                };
            
            byte CID2 = 0xAE;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            _obj.PACKCOMMAND = PACKCOMMAND;
            return _obj;
        }

        /// <summary>
        /// 2.2.32 全部参数读取
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            // Marked as polling, like the analog, alarm, software-version and product-information
            // reads.
            SendPack _obj = new SendPack();
            byte CID2 = 0xAF;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            _obj.IsPolling = true;
            return _obj;
        }

        /// <summary>
        /// 2.2.33 电池日期，时间
        /// </summary>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack _obj = new SendPack();
            // Command 0xB1 with no payload.
            byte CID2 = 0xB1;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.34 BMS日期，时间 设置
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack _obj = new SendPack();
            // The year is sent as its offset from 2000 in one byte, and month, day, hour, minute
            // and second as their plain values, six bytes in all.
            byte[] PACKCOMMAND = new byte[6] { 
                (byte)(dateTime.Year - 2000),
                (byte)(dateTime.Month),
                (byte)(dateTime.Day),
                (byte)(dateTime.Hour),
                (byte)(dateTime.Minute), 
                (byte)(dateTime.Second) 
            };

            byte CID2 = 0xB2;
            byte[] _command = GenCommand(PACKCOMMAND, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.35 清除历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack _obj = new SendPack();
            // Command 0xB3 with no payload.
            byte CID2 = 0xB3;
            byte[] _command = GenCommand(new byte[0]{ }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.36设置均充参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack _obj = new SendPack();
            // Same four-byte layout as SetSingleHibernateParameter, but taken from
            // BmsCfgs[3].Configs[0] and [1]: the first value multiplied by 1000 in two bytes, the
            // second as an integer in two bytes.
            byte[] PACKCOMMAND = new byte[4] {
                    (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8),
                    (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000),
                    (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8),
                    (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue),
                };
            byte CID2 = 0xB5;
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 2.2.37读取均充参数
        /// </summary>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack _obj = new SendPack();
            // Command 0xB6 with no payload.
            byte CID2 = 0xB6;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        /// 获取系统版本信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack _obj = new SendPack();

            // Command 0xC1 with no payload, marked as polling.
            byte CID2 = 0xC1;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            _obj.IsPolling = true;
            return _obj;
        }

        /// <summary>
        /// 获取产品信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack _obj = new SendPack();

            // Command 0xC2 with no payload, marked as polling.
            byte CID2 = 0xC2;
            byte[] _command = GenCommand(new byte[0] { }, adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            _obj.IsPolling = true;
            return _obj;
        }
        
        /// <summary>
        /// 设置BMS 产品信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack _obj = new SendPack();
            byte CID2 = 0xC3;

            // The text is ASCII-encoded into a fixed 20-byte field. Longer text is cut at 20
            // bytes, shorter text is padded with zero bytes, and characters outside ASCII become
            // '?' under Encoding.ASCII.
            string productInformation = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] PACKCOMMAND = new byte[20];
            byte[] productInformationBytes = Encoding.ASCII.GetBytes(productInformation);
            Array.Copy(productInformationBytes, 0, PACKCOMMAND, 0, Math.Min(productInformationBytes.Length, PACKCOMMAND.Length));
            
            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }

        /// <summary>
        ///  设置PACK 产品信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack _obj = new SendPack();
            byte CID2 = 0xC4;

            // Same 20-byte field as SetBMSProductInformation, filled from SystemCfgs[7].Configs[1]
            // and sent with command 0xC4.
            string productInformation = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] PACKCOMMAND = new byte[20];
            byte[] productInformationBytes = Encoding.ASCII.GetBytes(productInformation);
            Array.Copy(productInformationBytes, 0, PACKCOMMAND, 0, Math.Min(productInformationBytes.Length, PACKCOMMAND.Length));

            byte[] _command = GenCommand(PACKCOMMAND, Instance.Adr, CID2);
            _obj.command = _command;
            _obj.cmd = CID2;
            return _obj;
        }
        #endregion
    }
}
