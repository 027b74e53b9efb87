/*
 * Builds request frames for a battery management system on an RS485 serial link and turns its
 * ASCII-hex replies into RecivePack messages. Every command method packs its parameters big-endian
 * into a content array and passes it, with the address and a command byte, to GenCommand; it
 * returns the frame in a SendPack and does not touch the port. Connect opens the port and attaches
 * DataReceive_Method. SendMessage empties the receive buffer and writes a frame. The serial port
 * then calls DataReceive_Method, which adds incoming bytes to that buffer until a whole frame has
 * arrived, checks it, decodes the INFO hex pairs and publishes the result through the MvvmLight
 * Messenger under the token "RegisterCMD". The three Get...Str methods turn status bit masks into
 * comma-separated localized text.
 */
using RalvaTix.Interface;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using RalvaTix.Abstract;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// BMS驱动器-RS485-BS-PACE-RS485-LS-V1 协议
    /// </summary>
    public partial class BS_PACE_RS485_LS_V1 : RS485Protocal
    {
        /// <summary>
        /// Holds the one-byte parameter of the command being built by GetPACKAnalog, GetPACKAlarms,
        /// ControlCommand or the two MOSFET methods; each of them overwrites it before use, so no
        /// builder depends on the value another left behind.
        /// </summary>
        byte PACKCOMMAND = 0x01;
        bool isFF;
        private BMS BMSInstance;
        int pack;

        #region 构造函数
        //存放剩余的之前未解析的字节
        public byte[] _surplusByte = new byte[1024];

        /// <summary>
        /// Stores the BMS model and sets the protocol identifiers: serial 0x07, version 0x10,
        /// custom serial 0.
        /// </summary>
        public BS_PACE_RS485_LS_V1(BMS bms)
        {
            BMSInstance = bms;
            this.ProtocolSerial = 0x07;
            ProtocolVersion = 0x10;
            CustomSerial = 0;
        }
        #endregion

        #region 状态字符串转换
        List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Reads status1 from bit 7 down to bit 0 and status2 from bit 6 down to bit 0, appending
        /// the localized name of each set bit and a comma; bit 7 of status2 is not read. For
        /// example status1 = 0x05 and status2 = 0 give the PackOVP text, then the CellOVP text,
        /// joined as "PackOVP,CellOVP" after trimming.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string str = "";
            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            // Bit 6 of status1 is named by status3: when status3 is given and has bit 4 (0x10)
            // set, the ChargerInversed text is used, otherwise the SCP text.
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
            if ((status2 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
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

            // Collapses doubled commas, which an empty resource text would leave, and drops the
            // trailing comma.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            // Empty when no bit was set, or when every set bit's text was empty; the "None" text
            // is returned instead.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /// <summary>
        /// Maps the set bits of status5 to fault texts from bit 7 down, with the same joining and
        /// "None" fallback as GetProtectStr; bit 3 (0x08) is not read. For example 0x82 gives the
        /// HeaterFault text, then the DSGMOSFault text.
        /// </summary>
        public string GetFaultStr(byte status5)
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
            if ((status5 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /// <summary>
        /// Same scheme for warning bits: status8 bits 5 to 0, then all eight bits of status9, in
        /// that order; bits 6 and 7 of status8 are not read. status8 = 0x01 with status9 = 0x80
        /// gives the CellOV text, then the SOCLOW text.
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
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        #endregion

        #region 通讯接口
        //连接
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 when the port opened and -2 when any step threw, for example an unknown
            // port name or a port held by another process; the starting -1 is replaced on every
            // path.
            int ret = -1;
            try
            {
                // Stored before the port is touched, so these properties hold the last requested
                // values even when opening fails.
                SerialPort = serialPort;
                BaudRate = baudRate;
                // An existing port object is reused. While it is closed, it takes the current
                // serialPort name.
                if (this._SerialPort == null)
                {
                    this._SerialPort = new SerialPort(this.SerialPort);
                }
                else if (!this._SerialPort.IsOpen)
                {
                    this._SerialPort.PortName = this.SerialPort;
                }
                // The frame format is fixed at 8 data bits, no parity and one stop bit; only the
                // baud rate comes from the caller.
                this._SerialPort.BaudRate = this.BaudRate;
                this._SerialPort.Parity = System.IO.Ports.Parity.None;
                this._SerialPort.StopBits = System.IO.Ports.StopBits.One;
                this._SerialPort.DataBits = 8;
                // The handler is detached and attached again on every call, so a reused port
                // object holds it only once. Each successful Connect after a DisConnect starts
                // with a new port object, so the handler is attached to that new object.
                this._SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                this._SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);
                // IsConnect and the 0 result are reached only when Open succeeds. On a port object
                // that is already open, Open throws, so the call returns -2 after the new baud
                // rate has already been applied.
                this._SerialPort.Open();
                IsConnect = true;
                ret = 0;
            }
            catch (Exception)
            {
                ret = -2;
            }
            return ret;
        }
        //数据接收处理函数
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the serial port's event thread each time bytes arrive. A reply may come in
            // several pieces, so each call appends what it read to _surplusByte and returns early
            // until the buffer holds one whole, valid frame. Any exception, such as non-hex text
            // in a parsed field, ends the call silently and leaves the bytes in the buffer.
            try
            {

                byte[] bytes = new byte[1024 * 4];
                // Reads at most 1024 of the available bytes in one call; a count below 1 means
                // there is nothing to add.
                int re_count = this._SerialPort.Read(bytes, 0, 1024);
                if (re_count < 1)
                {
                    return;
                }
                byte[] newbytes = new byte[re_count];
                System.Array.Copy(bytes, 0, newbytes, 0, re_count);

                // Grows the buffer by copying the old contents, then the new bytes behind them, so
                // after a SendMessage it holds every byte received since that request.
                byte[] tempBytes = new byte[_surplusByte.Length];
                System.Array.Copy(_surplusByte, 0, tempBytes, 0, _surplusByte.Length);
                _surplusByte = new byte[re_count + _surplusByte.Length];
                System.Array.Copy(tempBytes, 0, _surplusByte, 0, tempBytes.Length);
                System.Array.Copy(newbytes, 0, _surplusByte, tempBytes.Length, newbytes.Length);

                // 18 is the smallest frame: 13 ASCII characters up to and including the length
                // field, plus 5 bytes after the INFO text, the last of which is 0x0D. Until that
                // many bytes are present the length field cannot be read.
                if (_surplusByte.Length < 18)
                {
                    return;
                }
                //判断LEN校验和是否正确
                UInt16 dataLen = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                // The length field is four ASCII hex characters at offsets 9 to 12. Its low 12
                // bits give the INFO length in characters, and its top nibble must equal the two's
                // complement, modulo 16, of the sum of the three low nibbles. For "D012" the sum
                // is 0+1+2 = 3, ~3 + 1 = -3, and -3 & 0x0F = 0xD, which matches the top nibble; a
                // sum divisible by 16 needs a top nibble of 0.
                byte r = (byte)(dataLen >> 12);
                byte r1 = (byte)((~(((dataLen & 0x000F) + ((dataLen & 0x00F0) >> 4) + ((dataLen & 0x0F00) >> 8)) % 16) + 1) & 0x0F);
                // A failed length check returns without clearing the buffer, so later bytes pile
                // up behind the bad ones until SendMessage empties it.
                if (r != r1)
                {
                    return;
                }
                //数据区字节数
                int InfoLen = dataLen & 0x0FFF;
                // Waits until the whole frame can be present: 13 header characters, InfoLen INFO
                // characters and 5 trailing bytes. For the length field "D012" that is 18 + 18 =
                // 36 bytes.
                if (_surplusByte.Length < 18 + InfoLen)
                {
                    return;
                }

                // Requires the start byte 0x7E and a buffer that currently ends with 0x0D. While
                // the frame is still arriving the end check fails, and the next event tries again
                // with more bytes.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }
                // ChkResponseData must accept the whole buffer before anything is decoded; a
                // rejection keeps the bytes, like the other early returns.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }

                //复制当前接收到的Bytes用来解析，不然由于异步接收会删除指针
                byte[] tempBytess = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, tempBytess, 0, _surplusByte.Length);


                // Starting pack built from 0 and a one-byte array; the branch below overwrites
                // adr, num, len, InfoLen and Bytes.
                var rp = new RecivePack(0, new byte[1]);//初始化RecivePack

                var bytes1 = new byte[tempBytess.Length];
                tempBytess.CopyTo(bytes1, 0);
                // The first byte has already passed the 0x7E check, so this branch runs for every
                // frame that gets this far.
                if (bytes1.Length != 0 && bytes1[0] != 0)
                {
                    // The address is the hex pair at offsets 3 and 4, num is the pair at offsets 7
                    // and 8, and len is the same length field parsed above; lenInfoLen repeats its
                    // low 12 bits.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(bytes1, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(Encoding.ASCII.GetString(bytes1, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    UInt16 len = UInt16.Parse(Encoding.ASCII.GetString(bytes1, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int lenInfoLen = dataLen & 0x0FFF;
                    rp.adr = adr;
                    rp.num = num;
                    rp.len = len;
                    rp.InfoLen = lenInfoLen;
                    byte[] Bytes = new byte[1024];

                    //根据INFO长度截取字节
                    string Info = Encoding.ASCII.GetString(bytes1, 13, bytes1.Length - 18);
                    // The INFO slice runs from offset 13 to five bytes before the end of the
                    // buffer, so its size follows the buffer length, not InfoLen. Every two
                    // characters become one byte: "0A1F" gives 0x0A, 0x1F. An odd last character
                    // is dropped, and a pair that is not hex stays 0 because its parse error is
                    // caught.
                    Bytes = new byte[Info.Length / 2];
                    for (int i = 0; i < Info.Length / 2; i++)
                    {
                        try
                        {
                            Bytes[i] = byte.Parse(Info.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                        }
                    }
                    rp.Bytes = Bytes;
                }

                // Sends the pack through the MvvmLight Messenger to recipients registered for
                // RecivePack with the token "RegisterCMD". The buffer is not cleared here; the
                // next SendMessage empties it.
                if (rp.InfoLen >= 0)
                {
                    Messenger.Default.Send<RecivePack>(rp, "RegisterCMD");
                }
            }
            catch (Exception)
            {

            }
        }
        //断开
        public override int DisConnect()
        {
            // Closes the port only when it is open, and only then clears IsConnect. Returns 0, or
            // -2 if Close threw.
            int ret = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                ret = 0;
            }
            catch (Exception)
            {
                ret = -2;
            }
            // Dropped even when Close threw or the port was never open, so the next Connect always
            // starts from a new SerialPort.
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 when the message was written, -1 when there is no open port, and -2 when
            // the write threw.
            int ret = -1;
            try
            {
                // Emptied before every request, even when the port is closed, so
                // DataReceive_Method finds the next reply at offset 0, where its 0x7E and
                // field-offset checks expect it.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    // A null message throws here and the call returns -2; with no open port the
                    // method returns -1 without reading message.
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

        #region 系统管理指令
        //读取BMS模拟量信息
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Builds the 0x42 request with the single parameter byte command, which defaults to
            // 0x01. The pack is flagged IsPolling and also carries the parameter byte in
            // sp.PACKCOMMAND.
            SendPack sp = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.IsPolling = true;
            sp.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sp;
        }
        //读取BMS告警信息
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Same shape as GetPACKAnalog, under command byte 0x44.
            SendPack sp = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sp.IsPolling = true;
            return sp;
        }
        //读取BMS个数
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0x90;
            // Command 0x90 with no content bytes; IsPolling keeps the value the SendPack was
            // created with.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        //BMS控制命令
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sp = new SendPack();
            // The ControlCategory value is cast to one byte and sent as the only content byte
            // under command 0x99; the pack also carries it in PACKCOMMAND.
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sp;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sp = new SendPack();
            // Inverted mapping: MOSCtrl true sends 0x00 and false sends 0x01, under command 0x9A.
            // Unlike the read commands, the parameter byte is not copied onto the pack.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte cmd = 0x9A;
            byte[] data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0x9B;
            // Same mapping as ChargingMOSFETControl under command 0x9B: true gives 0x00, false
            // gives 0x01.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        //进入休眠
        public override SendPack Hibernate(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0x9C;
            // Command 0x9C with no content bytes.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        //单一定时休眠系统参数管理
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA0;
            // Command 0xA0 with no content bytes.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }


        //读取历史记录条目
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA1;
            // No is sent big-endian in two bytes, so only its low 16 bits count: No = 300 gives
            // 0x01, 0x2C, and No = 70000 (0x11170) gives 0x11, 0x70.
            byte[] content = new byte[2];
            content[0] = (byte)(No >> 8);
            content[1] = (byte)No;
            byte[] data = GenCommand(content, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        //恢复出厂设置
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA4;
            // Command 0xA4 with no content bytes.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        #endregion

        #region 参量设置
        //			单一定时休眠参数设置
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA8;
            // Reads two settings from BmsCfgs[3]. Configs[2] is parsed as a decimal number,
            // multiplied by 1000, truncated and sent as two big-endian bytes, so "3.5" gives 3500
            // = 0x0D, 0xAC. Configs[3] is truncated without scaling and sent the same way.
            // double.Parse uses the current culture, and text it cannot read throws out of this
            // method.
            byte[] content = new byte[4];
            content[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            content[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            content[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            content[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        //参考电压校正
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sp = new SendPack();
            // SetValue is converted to int and sent as two big-endian bytes, so only its low 16
            // bits are kept: 3300 gives 0x0C, 0xE4.
            byte[] content = new byte[] { (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue) >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte cmd = 0xA9;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        //总电压校正
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Same source value as CalibrationReferenceVoltage, SystemCfgs[0].Configs[0], sent
            // under command 0xAD instead of 0xA9.
            byte[] content = new byte[] { (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue) >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte cmd = 0xAD;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        //充电电流校正
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sp = new SendPack();
            // The cast binds before the division, so SetValue is converted to int and then divided
            // by 10 with the remainder dropped: 1234 gives 123 = 0x00, 0x7B. A negative result
            // goes out in two's complement; -25 gives -2 = 0xFF, 0xFE.
            byte[] content = new byte[] { (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte cmd = 0xAC;
            byte[] data = GenCommand(content, Instance.Adr,
                cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        //零电流校正
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Same divide-by-10 scaling as CalibrationChargingCurrent, from
            // SystemCfgs[1].Configs[1] under command 0xAA.
            byte[] content = new byte[] { (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte cmd = 0xAA;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        //放电电流校正
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Same divide-by-10 scaling, from SystemCfgs[1].Configs[2] under command 0xAB.
            byte[] content = new byte[] { (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte cmd = 0xAB;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sp = new SendPack();
            // One content byte, so only the low 8 bits of the converted value are sent, under
            // command 0xB4.
            byte[] content = new byte[] { (byte)(int)(Instance.SystemCfgs[2].Configs[0].SetValue) };

            byte cmd = 0xB4;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Sent unscaled as two big-endian bytes under command 0xEE.
            byte[] content = new byte[] { (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue) >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };
            byte cmd = 0xEE;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sp = new SendPack();
            // One content byte, the low 8 bits of the converted value, under command 0xA5.
            byte[] content = new byte[] { (byte)(int)(Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte cmd = 0xA5;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }


        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Six bytes: the three SystemCfgs[5] values in the order Configs[0], [1], [2], each
            // converted to int, divided by 10 and written big-endian; 100000 becomes 10000 = 0x27,
            // 0x10.
            byte[] content = new byte[]
            {
                (byte)(((int)Instance.SystemCfgs[5].Configs[0].SetValue/10)>>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10),
                (byte)(((int)Instance.SystemCfgs[5].Configs[1].SetValue/10) >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10),
                (byte)(((int)Instance.SystemCfgs[5].Configs[2].SetValue/10) >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10)
            };
            byte cmd = 0xA7;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA6;
            // Command 0xA6 with no content bytes.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Sent unscaled as two big-endian bytes under command 0xBD.
            byte[] content = new byte[] { (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue) >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };
            byte cmd = 0xBD;
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xED;
            // Command 0xED with no content bytes.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xAE;
            // Five bytes from BmsCfgs[1]: Configs[0] times 1000 in two bytes, Configs[1] unscaled
            // in two bytes and Configs[2] in one byte. The texts "3.5", "50" and "20" give 0x0D,
            // 0xAC, 0x00, 0x32, 0x14.
            byte[] content = new byte[5];
            content[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            content[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            content[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            content[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));
            content[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            // The content bytes are also kept on the pack in PACKCOMMAND.
            sp.PACKCOMMAND = content;
            return sp;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xAF;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            // Flagged as a polling request, like the analog, alarm, software-version and
            // product-information reads.
            sp.IsPolling = true;
            return sp;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB1;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB2;

            // Six one-byte fields: the year minus 2000, then month, day, hour, minute and second.
            // Because of the byte cast, only years 2000 to 2255 fit.
            byte[] content = new byte[] {
                (byte)(dateTime.Year-2000),
                (byte)dateTime.Month,
                (byte)dateTime.Day,
                (byte)dateTime.Hour,
                (byte)dateTime.Minute,
                (byte)dateTime.Second
            };
            byte[] data = GenCommand(content, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB3;
            // Command 0xB3 with no content bytes.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB5;
            // Same layout as SetSingleHibernateParameter, but taken from BmsCfgs[3].Configs[0]
            // (scaled by 1000) and Configs[1] (unscaled), under command 0xB5.
            byte[] content = new byte[4];
            content[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            content[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));
            content[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            content[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));
            byte[] data = GenCommand(content, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB6;
            // Command 0xB6 with no content bytes.
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        #endregion

        #region 产品信息
        //读取软件版本
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xC1;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            // Flagged IsPolling, as is the 0xC2 product-information read below.
            sp.IsPolling = true;
            return sp;
        }
        //读取产品信息
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xC2;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.IsPolling = true;
            return sp;
        }
        //设置BMS序列号
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xC3;
            // The text is encoded as ASCII into a fixed 20-byte field. Shorter text is padded with
            // zero bytes, longer text is cut at 20, and characters outside ASCII become '?'. A
            // null SetStrValue makes Encoding.ASCII.GetBytes throw, and the exception leaves this
            // method.
            string content = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] bytes = new byte[20];
            byte[] contentBytes = Encoding.ASCII.GetBytes(content);
            Array.Copy(contentBytes, 0, bytes, 0, Math.Min(contentBytes.Length, bytes.Length));
            byte[] data = GenCommand(bytes, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        //设置模组序列号
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xC4;
            // Same 20-byte ASCII field as SetBMSProductInformation, filled from
            // SystemCfgs[7].Configs[1] and sent under command 0xC4.
            string content = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] bytes = new byte[20];
            byte[] contentBytes = Encoding.ASCII.GetBytes(content);
            Array.Copy(contentBytes, 0, bytes, 0, Math.Min(contentBytes.Length, bytes.Length));
            byte[] data = GenCommand(bytes, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        #endregion
    }
}
