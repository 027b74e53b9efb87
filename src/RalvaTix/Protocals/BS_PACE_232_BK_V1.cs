/*
 * Implements a serial-port battery-management protocol: it opens and closes a SerialPort, builds
 * request frames, collects reply bytes and publishes decoded replies, and turns status bytes into
 * readable text. Each request builder packs its parameters into a big-endian payload and passes
 * payload, address and command code to GenCommand. It returns a SendPack holding the resulting
 * frame and the command code, which SendMessage writes after emptying the reply buffer. Replies
 * arrive through DataReceive_Method, which appends bytes to _surplusByte until a whole frame with
 * a valid length checksum is present, then decodes its hex-ASCII fields into a RecivePack and
 * sends it through the MVVM Light Messenger. The PACKCOMMAND field is shared by several builders
 * and keeps whatever byte was stored last. The three Get...Str methods map status bits to
 * localized strings from ResourceManager.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// RS232-PACE通讯协议-BK_V1协议
    /// </summary>
    public partial class BS_PACE_232_BK_V1 : RS232Protocal
    {
        /// <summary>
        /// 剩余报文缓存
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        /// <summary>
        /// 接收包对象集合
        /// </summary>
        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// 包命令
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        /// <summary>
        /// 判断方向
        /// </summary>
        private bool isFF;

        /// <summary>
        /// BMS实例
        /// </summary>
        private BMS BMSInstance;

        private int pack;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="bms"></param>
        public BS_PACE_232_BK_V1(BMS bms)
        {
            // The BMS passed here is kept in a field; the builders that need configuration values
            // take their own BMS argument instead of reading this one.
            this.BMSInstance = bms;
            this.ProtocolSerial = 9;// 协议序号
            this.ProtocolVersion = 16;  // 协议版本
            this.CustomSerial = 0;  //自定义版本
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
            // Each set bit appends one localized name followed by a comma; status1 is tested from
            // 0x80 down to 0x01, then status2 from 0x40 down, so the text lists flags in that
            // order. For example, status1 = 0x81 and status2 = 0 yield the ChargerHighVoltage and
            // CellOVP texts joined by a comma.
            string text = "";
            if ((status1 & 0x80) == 0x80)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 has two readings: when status3 is supplied and has bit 16
                // set, the ChargerInversed text is used, otherwise SCP; a null status3 always
                // gives SCP.
                if (status3 != null && (status3 & 16) == 16)
                {
                    text = text + ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    text = text + ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 0x08) == 0x08)
            {
                text += ResourceManager.Current.GetStringResourceByKey("PackUVP");
                text += ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 0x02) == 0x02)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            // Bit 0x80 of status2 is not tested, so it never adds text.
            if ((status2 & 0x40) == 0x40)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 0x20)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 0x10) == 0x10)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 0x08) == 0x08)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 0x04) == 0x04)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 0x02) == 0x02)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            // Collapses doubled commas, which appear when a resource string is empty or ends in a
            // comma, and strips the separator left after the last flag.
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace(",,", ",").TrimEnd(',');
            }
            // When no flag added text, the result falls back to the None resource instead of an
            // empty string.
            if (text == string.Empty)
            {
                text = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return text;
        }

        /// <summary>
        /// 获取故障状态
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Uses the same scheme as GetProtectStr for one byte: bits 0x80 to 0x10 and 0x04 to
            // 0x01 each add a fault name, and bit 0x08 has no mapping. For example, 0x41 gives
            // CCBFault then CHGMOSFault, and 0 gives the None text.
            string text = "";
            if ((status5 & 0x80) == 0x80)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 0x40) == 0x40)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 0x20)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 0x10)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & 0x04) == 0x04)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 0x02) == 0x02)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            // Applies the same comma cleanup and None fallback as GetProtectStr.
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace(",,", ",").TrimEnd(',');
            }
            if (text == string.Empty)
            {
                text = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return text;
        }

        /// <summary>
        /// 获取报警状态
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // status8 contributes only its bits 0x20 down to 0x01, with 0x80 and 0x40 ignored,
            // while all eight bits of status9 are checked, in descending order. For instance,
            // status8 = 0x04 and status9 = 0x80 give PackOV then SOCLOW.
            string text = "";
            if ((status8 & 0x20) == 0x20)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x08) == 0x08)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x02) == 0x02)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & 0x80) == 0x80)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 0x40)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 0x20)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 0x10)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 0x08) == 0x08)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x02) == 0x02)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                text = text + ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(text))
            {
                text = text.Replace(",,", ",").TrimEnd(',');
            }
            if (text == string.Empty)
            {
                text = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return text;
        }
        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and -2 when any step throws, such as Open on a port
            // name that does not exist or is in use; the exception detail is not kept.
            int result;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                // A port object is created on first use. An existing closed port is renamed, while
                // an existing open port keeps its name but still has the settings below applied to
                // it.
                if (this._SerialPort == null)
                {
                    this._SerialPort = new System.IO.Ports.SerialPort(this.SerialPort);
                }
                else if (!this._SerialPort.IsOpen)
                {
                    this._SerialPort.PortName = this.SerialPort;
                }
                // Framing is fixed at 8 data bits, no parity and one stop bit; only the name and
                // baud rate come from the caller.
                this._SerialPort.BaudRate = this.BaudRate;
                this._SerialPort.Parity = System.IO.Ports.Parity.None;
                this._SerialPort.StopBits = System.IO.Ports.StopBits.One;
                this._SerialPort.DataBits = 8;
                // The handler is removed before it is added, so calling Connect again on the same
                // port object keeps a single registration.
                this._SerialPort.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(this.DataReceive_Method);
                this._SerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.DataReceive_Method);
                this._SerialPort.Open();
                this.IsConnect = true;
                result = 0;
            }
            catch (System.Exception ex)
            {
                result = -2;
            }
            return result;
        }
        /// <summary>
        /// 串口接收函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Any exception, including a length field that is not valid hex, ends this call
            // silently. Bytes already appended stay in _surplusByte, so the next DataReceived
            // event parses the grown buffer again.
            try
            {
                byte[] array1 = new byte[4098];
                // At most 1024 bytes are taken per event, even though the scratch array is larger.
                int num = this._SerialPort.Read(array1, 0, 1024);
                if (num >= 1)
                {
                    // The new bytes are appended after the existing contents by building an array
                    // of the combined length. _surplusByte therefore holds everything received
                    // since SendMessage last emptied it.
                    byte[] array2 = new byte[num];
                    System.Array.Copy(array1, 0, array2, 0, num);
                    byte[] dst = new byte[this._surplusByte.Length];
                    System.Array.Copy(this._surplusByte, 0, dst, 0, this._surplusByte.Length);
                    this._surplusByte = new byte[num + this._surplusByte.Length];
                    System.Array.Copy(dst, 0, this._surplusByte, 0, dst.Length);
                    System.Array.Copy(array2, 0, this._surplusByte, dst.Length, array2.Length);
                    // 18 bytes is the smallest frame examined: a 13-byte header up to the
                    // information field plus 5 trailing bytes, matching the offsets used in
                    // decoding below.
                    if (this._surplusByte.Length >= 18)
                    {
                        // The 4 ASCII hex characters at offsets 9 to 12 form a 16-bit length word:
                        // its low 12 bits give the information length and its top 4 bits a
                        // checksum over them.
                        ushort lenchk = ushort.Parse(System.Text.Encoding.ASCII.GetString(this._surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                        byte lenchk2 = (byte)(lenchk >> 12);
                        // The checksum sums the three low nibbles, takes the sum mod 16 and
                        // negates it in 4 bits as (~x + 1) & 15. Example: length 0x012 has nibbles
                        // 2, 1 and 0 summing to 3, so the checksum is 13 and the field must read
                        // "D012"; length 0 needs checksum 0.
                        byte lenchr = (byte)(~((((int)(lenchk & 15) + ((int)(lenchk & 240) >> 4) + ((int)(lenchk & 3840) >> 8)) % 16) & 0xf) + 1 & 15);
                        // On a mismatch nothing is published and the bytes are kept, so a later
                        // event can still complete the frame.
                        if (lenchk2 == lenchr)
                        {
                            int INFOLENGTH = (int)(lenchk & 4095);
                            // The frame is decoded only once at least 18 + INFOLENGTH bytes are
                            // buffered; a partial reply waits for more data.
                            if (this._surplusByte.Length >= 18 + INFOLENGTH)
                            {
                                // A frame must start with byte 126 and end with byte 13. The end
                                // test looks at the last buffered byte, so decoding happens only
                                // when the buffer ends exactly with that byte.
                                if (this._surplusByte[0] == 126 && this._surplusByte[this._surplusByte.Length - 1] == 13)
                                {
                                    // RS232Protocal.ChkResponseData has the final say; if it
                                    // rejects the buffer, the method returns without publishing
                                    // and without clearing the buffer.
                                    if (!RS232Protocal.ChkResponseData(this._surplusByte))
                                    {
                                        return;
                                    }
                                    byte[] array3 = new byte[this._surplusByte.Length];
                                    System.Array.Copy(this._surplusByte, 0, array3, 0, this._surplusByte.Length);
                                    // The pack starts with InfoLen 0 and a one-byte body; it is
                                    // filled in only when the first byte is nonzero.
                                    RecivePack value = new RecivePack(0, new byte[1]);
                                    byte[] array5 = new byte[array3.Length];
                                    array3.CopyTo(array5, 0);
                                    if (array5.Length != 0 && array5[0] != 0)
                                    {
                                        // Header fields are hex text at fixed offsets: two digits
                                        // at 3 and 4 give the address, two at 7 and 8 are stored
                                        // in num, and the length word at 9 to 12 is kept whole in
                                        // len, with its 12-bit length in InfoLen.
                                        byte adr = byte.Parse(System.Text.Encoding.ASCII.GetString(array5, 3, 2), System.Globalization.NumberStyles.HexNumber);
                                        byte num2 = byte.Parse(System.Text.Encoding.ASCII.GetString(array5, 7, 2), System.Globalization.NumberStyles.HexNumber);
                                        ushort info_chk = ushort.Parse(System.Text.Encoding.ASCII.GetString(array5, 9, 4), System.Globalization.NumberStyles.HexNumber);
                                        int num3 = (int)(lenchk & 4095);
                                        value.adr = adr;
                                        value.num = num2;
                                        value.len = info_chk;
                                        value.InfoLen = num3;
                                        byte[] array6 = new byte[1024];
                                        // The information field is the hex text from offset 13 up
                                        // to the last 5 bytes. Each character pair becomes one
                                        // byte, so "0A1F" yields 0x0A and 0x1F; an odd trailing
                                        // character is dropped by the integer division.
                                        string text = System.Text.Encoding.ASCII.GetString(array5, 13, array5.Length - 13 - 5);
                                        array6 = new byte[text.Length / 2];
                                        for (int i = 0; i < text.Length / 2; i++)
                                        {
                                            // A pair that is not valid hex leaves 0 at that
                                            // position instead of aborting the frame.
                                            try
                                            {
                                                array6[i] = byte.Parse(text.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        value.Bytes = array6;
                                    }
                                    // The pack is broadcast under the token "RegisterCMD", so only
                                    // recipients registered for RecivePack with that token receive
                                    // it.
                                    if (value.InfoLen >= 0)
                                    {
                                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<RecivePack>(value, "RegisterCMD");
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// 断开
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Returns 0 whether or not a port was open, and -2 if Close throws.
            int result;
            try
            {
                // IsConnect is cleared only when an open port is actually closed.
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    this._SerialPort.Close();
                    this.IsConnect = false;
                }
                result = 0;
            }
            catch (System.Exception ex)
            {
                result = -2;
            }
            // The reference is dropped on every path, including failure, so the next Connect
            // creates a fresh SerialPort.
            this._SerialPort = null;
            return result;
        }
        /// <summary>
        /// 发送报文
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 when the frame is written, -1 when no port exists or it is closed, and -2
            // when Write throws.
            int result;
            try
            {
                // Emptying the reply buffer before each write lets the next reply be assembled
                // from offset 0, which the fixed header offsets in DataReceive_Method rely on. It
                // also discards any unread bytes of an earlier reply.
                this._surplusByte = new byte[0];
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    this._SerialPort.Write(message, 0, message.Length);
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            catch (System.Exception ex)
            {
                result = -2;
            }
            return result;
        }
        /// <summary>
        /// 获取PACK模拟量数据
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Builds command 0x42 with a one-byte payload taken from the command argument, default
            // 0x01. That byte is also stored in the shared PACKCOMMAND field and copied into the
            // pack. IsPolling is set to true here, as it is for 0x44, 0xAF, 0xC1 and 0xC2; the
            // other builders leave it at its default.
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] _command = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }
        /// <summary>
        /// 获取PACK报警数据
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Has the same shape as GetPACKAnalog, with command code 0x44.
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] _command = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
           
        }
        /// <summary>
        /// 获取PACK节数数据
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Requests without parameters pass an empty payload array, so the frame carries only
            // address and command code, here 0x90.
            SendPack pack = new SendPack();
            byte cmd = 0x90;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 遥控命令
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            // The enum's numeric value becomes the single payload byte, truncated to 8 bits, and
            // it overwrites the shared PACKCOMMAND field.
            PACKCOMMAND = (byte)(int)category;
            byte cmd = 0x99;
            byte[] _command = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }
        /// <summary>
        /// 充电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // The flag is inverted on the wire: true sends 0 and false sends 1. PACKCOMMAND is
            // overwritten, but unlike in ControlCommand it is not copied into the pack.
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte cmd = 0x9A;
            byte[] _command = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 放电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x9B;
            // Uses the same inverted mapping as ChargingMOSFETControl, with command 0x9B.
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte[] _command = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 进入休眠模式
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x9C;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取休眠模式参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA0;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA1;
            byte[] packCommand = new byte[2];
            // The record number goes out big-endian in two bytes; for No = 300 the payload is
            // 0x01, 0x2C. Values outside 0 to 65535 keep only their low 16 bits.
            packCommand[0] = (byte)(No >> 8);
            packCommand[1] = (byte)No;
            byte[] _command = GenCommand(packCommand, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 恢复出场默认设置
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA4;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置休眠模式截止电压及时间
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA8;
            byte[] packCommand = new byte[4];
            // Configs[2] of BmsCfgs group 3 is parsed as a decimal string, multiplied by 1000,
            // truncated toward zero and sent high byte first; "3.5" gives 3500, bytes 0x0D and
            // 0xAC. Configs[3] is sent as its truncated whole value without scaling. double.Parse
            // follows the current culture, and an unparsable string throws out of this method.
            packCommand[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            packCommand[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            packCommand[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            packCommand[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 基准电压数校零
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The SetValue of SystemCfgs[0].Configs[0] is cast to int, dropping any fraction, and
            // split into two bytes, high byte first.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue),
            };
            byte cmd = 0xA9;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 电池总电压校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Uses the same configuration entry and encoding as CalibrationReferenceVoltage; only
            // the command code, 0xAD, differs.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue),
            };
            byte cmd = 0xAD;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 充电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The value is cast to int before dividing by 10, so the division is integer: 1234
            // becomes 123, giving payload 0x00, 0x7B.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10),
            };
            byte cmd = 0xAC;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 电流零点校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Uses the same divide-by-10 encoding as the current calibrations, from
            // SystemCfgs[1].Configs[1], with command 0xAA.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10),
            };
            byte cmd = 0xAA;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 放电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Discharge calibration reads Configs[2] of the same group with the same scaling and
            // sends command 0xAB.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10),
            };
            byte cmd = 0xAB;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置电池节数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The cell count is sent as a single byte, so values above 255 keep only their low 8
            // bits.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue),
            };
            byte cmd = 0xB4;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置电流类参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The value is sent unscaled, high byte first, with command 0xEE; the matching read is
            // 0xED in ReadCurrentLimitParameters.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue),
            };
            byte cmd = 0xEE;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置容量释放并校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The one-byte payload comes unscaled from SystemCfgs[4].Configs[0].
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue),
            };
            byte cmd = 0xA5;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置电池剩余容量信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Three values from SystemCfgs[5] are each divided by 10 with integer division and
            // sent as two big-endian bytes, giving a 6-byte payload in Configs order 0, 1, 2.
            // GetPACKCapacityInfo with 0xA6 is the matching read.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10),
            };
            byte cmd = 0xA7;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读电池剩余容量信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA6;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置充电次数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The count is sent unscaled as 16 bits, high byte first; counts above 65535 keep only
            // their low 16 bits.
            byte[] packCommand = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue),
            };
            byte cmd = 0xBD;
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读电流类参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xED;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置全部状态参数和电池报警参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xAE;
            // The five payload bytes come from BmsCfgs group 1: Configs[0] scaled by 1000 into two
            // bytes, Configs[1] unscaled into two bytes, and Configs[2] as one byte. The payload
            // array itself is also kept in pack.PACKCOMMAND.
            byte[] packCommand = new byte[5];
            packCommand[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            packCommand[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            packCommand[2] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            packCommand[3] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));
            packCommand[4] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = packCommand;
            return pack;
        }
        /// <summary>
        /// 读全部状态参数和电池报警参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            // This is the read counterpart of SetFullParametersAndBatteryAlarm (0xAE), and it sets
            // IsPolling.
            SendPack pack = new SendPack();
            byte cmd = 0xAF;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 读取后台日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB1;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置后台日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, System.DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB2;
            // Six one-byte fields follow: the year as an offset from 2000, then month, day, hour,
            // minute and second. Years before 2000 or after 2255 do not fit and wrap in the byte
            // cast.
            byte[] packCommand = new byte[6];
            packCommand[0] = (byte)(dateTime.Year - 2000);
            packCommand[1] = (byte)(dateTime.Month);
            packCommand[2] = (byte)(dateTime.Day);
            packCommand[3] = (byte)(dateTime.Hour);
            packCommand[4] = (byte)(dateTime.Minute);
            packCommand[5] = (byte)(dateTime.Second);
            byte[] _command = GenCommand(packCommand, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 清除BMS和历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB3;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB5;
            // Uses the same layout as SetSingleHibernateParameter, but from Configs[0] and
            // Configs[1] of BmsCfgs group 3: the first is scaled by 1000 and the second is sent
            // unscaled.
            byte[] packCommand = new byte[4];
            packCommand[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            packCommand[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            packCommand[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            packCommand[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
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
            byte cmd = 0xB6;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取软件版本信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC1;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 读取制造商信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC2;
            byte[] _command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 设置BMS制造商信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC3;
            // The text is encoded as ASCII into a fixed 20-byte field. Longer strings are cut at
            // 20 bytes and shorter ones are padded with zero bytes, since the array starts zeroed;
            // characters outside ASCII become '?' under Encoding.ASCII.
            string str = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] packCommand = new byte[20];
            byte[] info = System.Text.Encoding.ASCII.GetBytes(str);
            Array.Copy(info, 0, packCommand, 0, Math.Min(info.Length, packCommand.Length));
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置PACK制造商信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC4;
            // Builds the same 20-byte ASCII field as SetBMSProductInformation, taken from
            // Configs[1], with command 0xC4.
            string str = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] packCommand = new byte[20];
            byte[] info = System.Text.Encoding.ASCII.GetBytes(str);
            Array.Copy(info, 0, packCommand, 0, Math.Min(info.Length, packCommand.Length));
            byte[] _command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = _command;
            pack.cmd = cmd;
            return pack;
        }
    }
}
