/*
 * Encodes BMS requests for a serial link and reassembles the ASCII-hex reply frames. Each builder
 * passes an info payload, an address and a command code to GenCommand and wraps the result in a
 * SendPack. SendMessage empties the _surplusByte accumulator and writes a frame to the port that
 * Connect opened. DataReceive_Method appends incoming chunks to that accumulator until it holds a
 * frame with a valid length nibble, SOI, EOI and a passing ChkResponseData. It then decodes the
 * frame into a RecivePack sent on the MVVM Light Messenger. The Get...Str methods map status bits
 * to localized, comma-separated labels.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V25 : RS232Protocal
    {
        bool isFF;

        private BMS BMSInstance;

        private int pack;

        /// <summary>
        /// Receive accumulator: each DataReceived chunk is appended to it, and the whole array is
        /// re-parsed as one frame. It starts as 1024 zero bytes, which fail the 0x7E start check,
        /// so nothing is decoded until SendMessage replaces it with an empty array. Growing it
        /// always builds a new array rather than resizing in place.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        private List<RalvaTix.Interface.RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// 包号
        /// </summary>
        private byte PACKCOMMAND = (byte)0x01;

        /// <summary>
        /// Keeps the BMS reference and sets the inherited protocol properties to fixed values:
        /// serial 1, version 0x25 and custom serial 0. None of these depend on the bms argument.
        /// </summary>
        public HS_PACE_232_BP_V25(BMS bms)
        {
            this.BMSInstance = bms;
            this.ProtocolSerial = 1;
            this.ProtocolVersion = 0x25;
            this.CustomSerial = 0;
        }

        /// <summary>
        /// 0x86 0x87
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Builds a comma-separated list of localized labels, one per set bit. It tests status1
            // from bit 0x80 down to 0x01, then status2 from 0x40 down to 0x01; bit 0x80 of status2
            // is not tested. Example: status1 = 0x81, status2 = 0x00 and status3 = null give the
            // ChargerHighVoltage label, then CellOVP.
            string str = "";
            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }

            // Bit 0x40 of status1 yields a single label chosen by status3. ChargerInversed is used
            // only when status3 is supplied and has bit 0x10 set; otherwise SCP is used, so
            // passing null always gives SCP for this bit.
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

            // Every label was appended with a trailing comma. Doubled commas, such as those left
            // by a resource that returns an empty string, are collapsed, and the final comma is
            // trimmed. Example: A,B, becomes A,B.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            // When no tested bit is set, callers get the localized None text instead of an empty
            // string.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }

        /// <summary>
        /// 获取故障字符串结果（暂时不包含保留位）
        /// </summary>
        /// <param name="status5"></param>
        /// <param name="status10"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5, byte status10)
        {
            // Uses the same pattern as GetProtectStr. For status5 it tests bits 0x80 to 0x10, then
            // 0x04 to 0x01, with 0x08 skipped; for status10 it tests bits 0x20 down to 0x01.
            // Example: status5 = 0x03 and status10 = 0x00 give DSGMOSFault, then CHGMOSFault.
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

            // Collapses doubled commas and drops the trailing one, the same as in GetProtectStr.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            // An all-clear pair of status bytes returns the localized None label.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }

        public string GetAlarmStr(byte status8, byte status9)
        {
            // Labels status8 bits 0x20 down to 0x01, then all eight bits of status9, highest
            // first; bits 0x80 and 0x40 of status8 are not tested. Example: status8 = 0x02 and
            // status9 = 0x80 give CellUV, then SOCLOW.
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

            // Performs the same comma clean-up and None fallback as the other two label builders.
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

        #region override

        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open. It returns -2 if any step throws, such as an
            // unknown port name, a port held by another process or an invalid baud rate.
            int result = -1;

            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;

                // A port object that exists but is closed is unhooked and disposed, so a fresh one
                // is built for the possibly new name. An already open port is kept and
                // reconfigured in place.
                if (this._SerialPort != null && !this._SerialPort.IsOpen)
                {
                    this._SerialPort.DataReceived -= DataReceive_Method;
                    this._SerialPort.Dispose();
                    this._SerialPort = null;
                }
                if (this._SerialPort == null)
                {
                    this._SerialPort = new System.IO.Ports.SerialPort(this.SerialPort);
                }
                // Line settings are applied before Open: the requested baud rate, 8 data bits, no
                // parity and one stop bit.
                this._SerialPort.BaudRate = this.BaudRate;
                this._SerialPort.Parity = System.IO.Ports.Parity.None;
                this._SerialPort.StopBits = System.IO.Ports.StopBits.One;
                this._SerialPort.DataBits = 8;
                this._SerialPort.DataReceived += DataReceive_Method;
                this._SerialPort.Open();

                // IsConnect is set only after Open returns, so a throwing Open leaves the flag as
                // it was.
                this.IsConnect = true;

                result = 0;
            }
            catch (Exception ex)
            {
                result = -2;
            }


            return result;
        }

        /// <summary>
        /// Runs on the serial port's event thread for each DataReceived event. It appends the new
        /// bytes to _surplusByte and tries to read the whole accumulation as one frame. Every early
        /// return keeps the bytes, so later chunks can complete the frame. Any exception, including
        /// non-hex text in the length field, ends the handler without sending anything.
        /// </summary>
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] buffer = new byte[4096 + 2];
                // Reads at most 1024 bytes per event; anything more stays in the port's input
                // buffer.
                int length = this._SerialPort.Read(buffer, 0, 1024);
                if (length < 1) return;

                byte[] buffer2 = new byte[length];

                Array.Copy(buffer, 0, buffer2, 0, length);

                byte[] buffer1 = new byte[this._surplusByte.Length];

                Array.Copy(this._surplusByte, 0, buffer1, 0, this._surplusByte.Length);

                // The accumulator is rebuilt as the old bytes followed by the new ones. Example:
                // 20 stored bytes plus a 6-byte chunk give a 26-byte array, with the chunk at
                // offsets 20 to 25.
                this._surplusByte = new byte[length + this._surplusByte.Length];

                Array.Copy(buffer1, 0, this._surplusByte, 0, buffer1.Length);

                Array.Copy(buffer2, 0, this._surplusByte, buffer1.Length, buffer2.Length);

                // 18 bytes is the smallest frame the slicing below accepts: 13 bytes before the
                // info text and 5 after it. The length field is the four ASCII hex characters at
                // offsets 9 to 12.
                if (this._surplusByte.Length < 18) return;

                //_lcid+_lchksum
                ushort _lcid = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                //LCHKSUM效验和
                //LENID=(~(INFO_LENGTH&0xFFF)+1)&0xFFF
                //LCHKSUM=LENID+LCID
                //LENID和LCID加起来取16进制的最后一位然后取反和1加一起，高4位就是LCHKSUM，低12位就是LENID
                //高4位效验和
                byte lchk = (byte)(ushort)(_lcid >> 12);
                // Worked example: length field E002 gives _lcid 0xE002 and lchk 0xE. The low three
                // nibbles sum to 2 + 0 + 0 = 2, and 2 % 16 = 2. Then ~2 + 1 = -2, and -2 & 0xF =
                // 0xE, so the check passes. A mismatch returns and leaves the accumulator as it
                // is.
                byte lchk1 = (byte)(((~(((_lcid & 0xf) + ((_lcid & 0xf0) >> 4) + ((_lcid & 0xf00) >> 8)) % 16)) + 1) & 0xf);
                if (lchk != lchk1) return;

                //低12位长度                
                int datalength = (_lcid & 0xfff);

                // The frame counts as complete only when the total is at least 18 plus the low 12
                // bits of the field; with E002 that is 20 bytes. The info text taken below is the
                // total minus 18 characters, so extra trailing bytes widen it.
                if (this._surplusByte.Length < (18 + datalength)) return;

                //SOI=0x7E;
                //EOI=0x0D;
                if (this._surplusByte[0] != 0x7E) return;

                // The accumulation must start with SOI and end exactly on EOI. A chunk that stops
                // mid-frame returns here until the closing 0x0D arrives.
                if (this._surplusByte[this._surplusByte.Length - 1] != 0x0D) return;

                // ChkResponseData receives the whole accumulated frame; a false result leaves
                // without decoding anything.
                if (!ChkResponseData(this._surplusByte)) return;

                //包校验正确解析本包数据
                byte[] Temp = new byte[this._surplusByte.Length];
                Array.Copy(this._surplusByte, 0, Temp, 0, this._surplusByte.Length);

                // Placeholder pack with a one-byte body; its fields are overwritten below for the
                // accepted frame.
                RecivePack message = new RecivePack(0, new byte[1]);

                byte[] data = new byte[Temp.Length];
                Temp.CopyTo(data, 0);
                // data[0] is already known to be 0x7E at this point, so this block runs for every
                // frame that reaches it.
                if (data.Length >= 1 && data[0] != 0)
                {
                    // ADR is the two hex characters at offsets 3 and 4, and num is the pair at 7
                    // and 8. len is the full 16-bit length field, check nibble included, while
                    // InfoLen keeps only its low 12 bits. Example: field E002 gives len 0xE002 and
                    // InfoLen 2.
                    Byte Adr = (byte)Byte.Parse(System.Text.Encoding.ASCII.GetString(data, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    Byte num = (byte)Byte.Parse(System.Text.Encoding.ASCII.GetString(data, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort lenth = (ushort)ushort.Parse(System.Text.Encoding.ASCII.GetString(data, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int cidlength = (_lcid & 0xfff);

                    message.adr = Adr;
                    message.num = num;
                    message.len = lenth;
                    message.InfoLen = cidlength;

                    byte[] databuffer = new byte[1024];
                    // The info text starts at offset 13 and ends 5 bytes before the end of the
                    // frame. Each pair of hex characters becomes one byte, and an odd final
                    // character is dropped. Example: 0A1F gives 0x0A, 0x1F.
                    string Hex = System.Text.Encoding.ASCII.GetString(data, 13, data.Length - 18);

                    databuffer = new byte[Hex.Length / 2];
                    for (int i = 0; i < (Hex.Length / 2); i++)
                    {
                        try
                        {
                            // A pair that fails to parse leaves its byte at 0, and decoding
                            // continues with the next pair.
                            databuffer[i] = byte.Parse(Hex.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                        }
                    }

                    message.Bytes = databuffer;
                }
                // InfoLen is masked to 12 bits, so it is zero or more. The pack goes to MVVM
                // Light's default Messenger under the token RegisterCMD, reaching only recipients
                // registered for RecivePack with that token. The accumulator is not cleared here;
                // it keeps growing until SendMessage resets it.
                if (message.InfoLen >= 0)
                {
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<RecivePack>(message, "RegisterCMD");
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Closes the port only when it is open and returns 0; returns -2 if Close throws. In every
        /// case the port reference is dropped, so the next Connect builds a new SerialPort object.
        /// </summary>
        public override int DisConnect()
        {
            int result = -1;
            try
            {
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    this._SerialPort.Close();

                    this.IsConnect = false;
                }

                result = 0;
            }
            catch (Exception ex)
            {
                result = -2;
            }

            this._SerialPort = null;

            return result;
        }

        /// <summary>
        /// Clears _surplusByte first, so the reply to this request accumulates from an empty buffer
        /// without leftover bytes in front. Returns 0 after a write, -1 when no port is open and -2
        /// if the write throws. The clear happens even when nothing is sent.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int result = -1;

            //确定接收到的是完成帧
            try
            {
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
            catch (Exception ex)
            {
                result = -2;
            }

            return result;
        }



        /// <summary>
        /// 获取PACK模拟量
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack sendPack = new SendPack();

            // PACKCOMMAND is shared by the builders. This stores command in it and sends it as the
            // one-byte info payload, so the field holds this value until another builder
            // overwrites it.
            PACKCOMMAND = command;

            byte cmd = (byte)0x42;
            //1. 读取PACK模拟量(CID1=0x46 CID2=0x42)
            byte[] commandBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            // Flags the request as polling and keeps a one-byte copy of the info byte in
            // sendPack.PACKCOMMAND; GetPACKAlarms does the same.
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// 获取PACK告警
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack sendPack = new SendPack();

            // Uses the same shape as GetPACKAnalog with code 0x44: a default info byte of 0x01,
            // the polling flag set and the info byte copied into the pack.
            PACKCOMMAND = command;
            byte cmd = (byte)0x44;

            byte[] commandBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);

            //3.	读取PACK告警信息(CID1=0x46 CID2=0x44)
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// PACK个数
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendPack = new SendPack();

            //2	读取PACK序列号 (CID1=0x46 CID2=0x90)(请求帧INFO为空)
            byte cmd = (byte)0x90;

            // Sends an empty info payload and sets only command and cmd on the pack; IsPolling and
            // PACKCOMMAND are left untouched.
            byte[] commandBytes = GenCommand(new byte[0], adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 模块控制命令
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sendPack = new SendPack();

            // The ControlCategory value is cast to a byte for the one-byte payload, so only its
            // low 8 bits are sent.
            PACKCOMMAND = (byte)category;
            byte cmd = (byte)0x99;
            byte[] commandBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 充电mos控制    Charging MOSFET Control
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();

            // The mapping is inverted: MOSCtrl true sends 0, and false sends 1.
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);

            byte cmd = (byte)0x9A;
            byte[] commandBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 放电mos控制     Discharging MOSFET Control
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0x9B;
            // Uses the same inverted mapping as ChargingMOSFETControl: true sends 0, and false
            // sends 1.
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);

            byte[] commandBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 进入休眠     Hibernate
        /// </summary>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0x9C;
            // An empty payload; only the address and the command code go to GenCommand.
            byte[] commandBytes = GenCommand(new byte[0], adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 读取单体休眠参数    Read Single Hibernate Parameter
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xA0;
            // An empty payload, like Hibernate; the reply arrives through DataReceive_Method.
            byte[] commandBytes = GenCommand(new byte[0], adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 读取历史记录   Read History Record
        /// </summary>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xA1;

            // No is sent big-endian in two bytes, high byte first, and the byte casts drop
            // everything above 16 bits. Example: 300 (0x012C) gives 0x01, 0x2C, and 70000 gives
            // 0x11, 0x70.
            byte[] commandBytes = GenCommand(new byte[2] { (byte)(No >> 8), (byte)No }, adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 恢复默认值
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xA4;

            // An empty payload; nothing is read from the BMS model.
            byte[] commandBytes = GenCommand(new byte[0], adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 设置单体休眠参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xA8;
            byte[] buffer = new byte[4];
            // The payload is two big-endian 16-bit words from BmsCfgs[3]. The first is the
            // Configs[2] text times 1000, truncated; the second is the Configs[3] text, truncated
            // and unscaled. Example: 3.5 and 30 give 3500 = 0x0DAC and 0x001E, sent as 0D AC 00
            // 1E. double.Parse follows the current culture and throws on unreadable text.
            buffer[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            buffer[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            buffer[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            buffer[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));

            var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 校准基准电压
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // SetValue is cast to int, which truncates any fraction, then sent high byte first.
            // Example: 3300 gives 0x0C, 0xE4.
            byte[] infoData = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue };
            byte cmd = (byte)0xA9;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 校准总压   Calibration of Total Voltage
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Uses the same two-byte encoding as CalibrationReferenceVoltage, but reads
            // SystemCfgs[0].Configs[1].
            byte[] infoData = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[1].SetValue };
            byte cmd = (byte)0xAD;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// 校准充电电流     Calibration of Charging Current
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Division binds tighter than the shift, so the value is divided by 10 first and then
            // split high byte first. Example: 5000 gives 500 = 0x01F4, sent as 0x01, 0xF4. Integer
            // division drops the remainder, so 5009 also gives 500.
            byte[] infoData = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };


            byte cmd = (byte)0xAC;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 电流零点校准    Current Zero Calibration
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Uses the same divide-by-10, high-byte-first encoding as CalibrationChargingCurrent,
            // from SystemCfgs[1].Configs[1].
            byte[] infoData = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };


            byte cmd = (byte)0xAA;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 校准放电电流    Calibration of Discharging Current
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Uses the same divide-by-10 encoding again, from SystemCfgs[1].Configs[2].
            byte[] infoData = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };


            byte cmd = (byte)0xAB;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置串联电池数   Setting number of battery
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // A one-byte payload: the truncated value is cast to byte, so 16 sends 0x10, and
            // values above 255 keep only their low 8 bits.
            byte[] infoData = new byte[1] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };

            byte cmd = (byte)0xB4;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置限流参数    Setting Current Limit Parameters
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // A two-byte big-endian value from SystemCfgs[3].Configs[0], with no scaling. Example:
            // 100 gives 0x00, 0x64.
            byte[] infoData = new byte[2] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue };

            byte cmd = (byte)0xEE;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置SOC容量百分比  Setting SOC Capacity Percentage
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // A single truncated byte from SystemCfgs[4].Configs[0]. Example: 80 sends 0x50.
            byte[] infoData = new byte[1] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };

            byte cmd = (byte)0xA5;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置Pack容量信息（额定，标称，充电）   Setting Pack Capacity Information (Rated, Nominal, Charge)
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Three 16-bit words, taken in the order Configs 0, 1 and 2 of SystemCfgs[5]. Each is
            // divided by 10 and sent high byte first. Example: 100000 / 10 = 10000 = 0x2710 gives
            // 0x27, 0x10.
            byte[] infoData = new byte[6] { (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10),
                                            (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10) ,
                                            (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10),
            };

            byte cmd = (byte)0xA7;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取PACK容量信息（额定，标称，充电）Read Pack Capacity Information (Rated, Nominal, Charge)
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xA6;
            // An empty payload; the capacity values come back in the reply frame.
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置循环次数   Set number of cycles
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // A big-endian 16-bit count from SystemCfgs[6].Configs[0]. Example: 1000 gives 0x03,
            // 0xE8.
            byte[] infoData = new byte[2] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue };

            byte cmd = (byte)0xBD;
            var commandBytes = GenCommand(infoData, Instance.Adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取限流参数     Read Current Limiting Parameters
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xED;
            // An empty payload; SetCurrentLimitParameters writes the same value with code 0xEE.
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置完整参数和电池告警   Set up full parameters and battery alarms
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xAE;
            byte[] buffer = new byte[5];
            // A five-byte payload from BmsCfgs[1]. It holds Configs[0] times 1000 as a big-endian
            // word, Configs[1] as a big-endian word and Configs[2] as one byte. Example: 3.5, 100
            // and 5 give 0D AC 00 64 05.
            buffer[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            buffer[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            buffer[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            buffer[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));
            buffer[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));

            var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取完整参数和电池告警    Read Full Parameters and Battery Alarms
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xAF;
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            // Flagged as a polling request, like the PACK analog and alarm reads.
            sendPack.IsPolling = true;

            return sendPack;
        }

        /// <summary>
        /// 读BMS模块时间    Read BMS Module Time
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xB1;
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置BMS模块时间  Set BMS Module Time
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xB2;
            // Six bytes: the year offset from 2000, then month, day, hour, minute and second. A
            // year before 2000 gives a negative offset, which the byte cast wraps in the default
            // unchecked context; an offset of -1 becomes 0xFF.
            var commandBytes = GenCommand(new byte[6] { (byte)(dateTime.Year - 2000),
                (byte)dateTime.Month,
                (byte)dateTime.Day,
                (byte)dateTime.Hour,
                (byte)dateTime.Minute,
                (byte)dateTime.Second}, adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 清除历史记录   Clear History Record
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xB3;
            // An empty payload; only the address and the code are sent.
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置均衡参数     Set Equalization Parameters
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xB5;
            byte[] buffer = new byte[4];
            // Uses the same layout as SetSingleHibernateParameter: Configs[0] times 1000, then
            // Configs[1] unscaled, each a big-endian word. Both settings are read from BmsCfgs[3],
            // at different Configs indexes.
            buffer[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            buffer[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            buffer[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            buffer[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));

            var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取均衡参数    Read equalization parameters
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xB6;
            // An empty payload; SetEqualizationParameters writes these values with code 0xB5.
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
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

            byte cmd = (byte)0xC1;
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            // Flagged as a polling request.
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取厂家信息（产品型号）
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xC2;
            var commandBytes = GenCommand(new byte[0], adr, cmd);

            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            // Flagged as a polling request, like the software version read.
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 设置BMS厂家信息（产品型号） Set BMS Factory Information (product model)
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xC3;
            // The text is ASCII-encoded into a fixed 20-byte payload. Shorter text is padded with
            // zero bytes, longer text is cut at 20 bytes, and characters outside ASCII become
            // question marks. A null SetStrValue makes GetBytes throw.
            var Hex = Instance.SystemCfgs[7].Configs[0].SetStrValue;

            byte[] buffer = new byte[20];
            byte[] sbuffer = Encoding.ASCII.GetBytes(Hex);

            Array.Copy(sbuffer, 0, buffer, 0, Math.Min(sbuffer.Length, buffer.Length));

            var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置Pack厂家信息（产品型号）
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = (byte)0xC4;
            // Uses the same fixed 20-byte ASCII encoding as SetBMSProductInformation, from
            // SystemCfgs[7].Configs[1].
            var Hex = Instance.SystemCfgs[7].Configs[1].SetStrValue;

            byte[] buffer = new byte[20];
            byte[] sbuffer = Encoding.ASCII.GetBytes(Hex);

            Array.Copy(sbuffer, 0, buffer, 0, Math.Min(sbuffer.Length, buffer.Length));

            var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
            sendPack.command = commandBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        #endregion override
    }
}
