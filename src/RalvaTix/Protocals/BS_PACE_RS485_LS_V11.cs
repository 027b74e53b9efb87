/*
 * Builds request frames for a battery management system over a serial RS485 link, and rebuilds and
 * decodes the ASCII-hex reply frames it sends back. The many builder methods each choose a command
 * code, pack payload bytes from their arguments or from BMS configuration values (big-endian, some
 * scaled), and pass them with the address to GenCommand. They only return a SendPack; transmitting
 * it is the caller's job through SendMessage, which needs Connect to have opened the port first.
 * SendMessage empties _surplusByte, and the serial DataReceived handler appends incoming bytes to
 * it until a whole frame passes its checks. It then decodes the frame into a RecivePack and
 * publishes it through the MvvmLight Messenger under the token "RegisterCMD". GetProtectStr,
 * GetFaultStr and GetAlarmStr turn status flag bytes into comma-joined localized text.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Abstract;
using System.Globalization;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V11 : RS485Protocal
    {

        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// 命令
        /// </summary>
        private byte PACKCOMMAND = 0x01;


        /// <summary>
        /// 剩余byte
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        private bool isFF = false;

        /// <summary>
        /// BMS对象 单例引用
        /// </summary>
        BMS BMSInstance;


        /// <summary>
        /// 当前电池包
        /// </summary>
        private int pack;


        /// <summary>
        /// Keeps the BMS reference in BMSInstance and fixes the three identity values this protocol
        /// reports: serial 7, version 17, custom serial 0.
        /// </summary>
        public BS_PACE_RS485_LS_V11(BMS bms)
        {
            BMSInstance = bms;

            this.ProtocolSerial = 7;
            this.ProtocolVersion = 17;
            this.CustomSerial = 0;
        }


        /// <summary>
        /// 获取保护状态字符串
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Each set flag appends its localized text plus a comma. status1 is tested from bit 7
            // down to bit 0, then status2 from bit 6 down to bit 0, so the text always follows
            // that bit order; bit 7 of status2 is not tested.
            string str = "";

            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            // Bit 6 of status1 has two meanings. With status3 present and its 0x10 bit set, it
            // reads as a reversed charger; otherwise, including when status3 is null, it reads as
            // a short circuit.
            if ((status1 & 0x40) == 0x40)
            {
                if (status3.HasValue)
                {
                    // Shift binds tighter than &, so this tests status3 & 0x10. For example,
                    // status1 = 0x41 with status3 = 0x10 gives the ChargerInversed text followed
                    // by the CellOVP text.
                    if (((status3 & 2 << 3) == 2 << 3))
                    {
                        str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                    }
                    else
                    {
                        str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                    }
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

            // Merges a ",," pair, such as one left by an empty looked-up string, and removes the
            // trailing comma added after the last entry.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            // With no flag set the string is still empty here, so the caller gets the localized
            // "None" text instead of an empty string.
            if (str == String.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }


        /// <summary>
        /// 获取故障警告字符窜
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Same scheme as GetProtectStr for a single fault byte, tested from bit 7 down. Bit 3
            // (0x08) is not tested, so it never adds text; a byte of 0x08 alone gives "None".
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


        /// <summary>
        /// 获取报警字符串
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Tests status8 bits 5 to 0 and then status9 bits 7 to 0, in that order. Bits 7 and 6
            // of status8 are not tested. The joining and the "None" fallback work as in
            // GetProtectStr.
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
            if (str == String.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }


        /// <summary>
        /// Returns 0 once the port is open and IsConnect is true, and -2 if any step throws, such
        /// as a bad port name or a port already in use. The port is always set to 8 data bits, no
        /// parity and one stop bit.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int result = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                // An existing SerialPort object is reused. Its name is changed only while it is
                // closed, because SerialPort refuses a PortName change on an open port. If it is
                // already open, Open below throws and -2 is returned while the port stays open.
                if (this._SerialPort == null)
                {
                    this._SerialPort = new SerialPort(this.SerialPort);
                }
                else if (!this._SerialPort.IsOpen)
                {
                    this._SerialPort.PortName = this.SerialPort;
                }
                this._SerialPort.BaudRate = this.BaudRate;
                this._SerialPort.Parity = System.IO.Ports.Parity.None;
                this._SerialPort.StopBits = System.IO.Ports.StopBits.One;
                this._SerialPort.DataBits = 8;

                //注册
                this._SerialPort.DataReceived -= DataReceive_Method;
                // Removing the handler before adding it keeps a single subscription when Connect
                // is called again on the same SerialPort object. Without it, each reconnect would
                // decode every frame once more.
                this._SerialPort.DataReceived += DataReceive_Method;

                // DataReceived fires only after the port opens, and SerialPort raises it on a
                // secondary thread, not on the caller's thread.
                this._SerialPort.Open();
                this.IsConnect = true;
                result = 0;
            }
            catch (System.Exception)
            {
                result = -2;
            }
            return result;
        }

        /// <summary>
        /// Runs once per DataReceived event and may see only part of a frame. It appends what
        /// arrived to _surplusByte and returns early, keeping the bytes, until the whole buffer
        /// forms one valid frame. A frame is ASCII: 0x7E first, 0x0D last, and hex text fields
        /// between. Any exception, such as non-hex text in the length field, is swallowed; the
        /// bytes already merged stay in the buffer.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] temBuffer = new byte[4098];
                // Reads at most 1024 bytes per event into the scratch array; any remaining bytes
                // trigger a later event or are read then.
                int length = this._SerialPort.Read(temBuffer, 0, 1024);


                //有数据返回
                if (length < 1) return;
                var read = new byte[length];
                Array.Copy(temBuffer, 0, read, 0, length);

                //一个完整的数据包起码有18个字节
                //合并

                byte[] temLastByte = new byte[this._surplusByte.Length];
                // Rebuilds _surplusByte as the old contents followed by the new bytes, so a frame
                // split over several events is joined. The field starts as 1024 zero bytes and is
                // only emptied by SendMessage. Until then the buffer begins with 0x00, and the
                // 0x7E check further down rejects it.
                System.Array.Copy(_surplusByte, 0, temLastByte, 0, _surplusByte.Length);
                _surplusByte = new byte[read.Length + _surplusByte.Length];

                System.Array.Copy(temLastByte, 0, _surplusByte, 0, temLastByte.Length);
                System.Array.Copy(read, 0, _surplusByte, temLastByte.Length, read.Length);


                // 18 bytes is the frame with an empty info part: 13 bytes of header up to the info
                // text, plus 5 trailing bytes ending in 0x0D. Shorter buffers wait for more data.
                if (_surplusByte.Length < 18)
                {
                    //数据包大小不正确 可以选择 丢弃 与 继续       
                    //丢弃 
                    //继续 下次继续
                    return;
                }

                //获取信息体长度 判断长度是否正确

                ushort infoLength = ushort.Parse(Encoding.ASCII.GetString(this._surplusByte, 9, 4), NumberStyles.HexNumber);
                // The top nibble of the 4-hex-digit length field is a check nibble, and the low 12
                // bits are the info length in ASCII characters. The expected nibble is the two's
                // complement, mod 16, of the sum of the three low nibbles. That makes all four
                // nibbles sum to a multiple of 16.
                byte infochkSum = (byte)(infoLength >> 12);
                // Example: an info length of 0x012 has nibbles 2+1+0 = 3. Then ~3 + 1 = -3, which
                // as a byte is 0xFD, and masked to 0x0D. So the field must read "D012". A length
                // of 0 needs check nibble 0, that is "0000".
                byte infochkSumOut = (byte)(~(((infoLength & 0x000F) + ((infoLength & 0x00F0) >> 4) + ((infoLength & 0x0F00) >> 8)) % 16) + 1);
                infochkSumOut &= 0x0f;
                //检查校验！
                if (infochkSum != infochkSumOut)
                {
                    //信息长度校验长度不正确
                    return;
                }
                // The whole frame must hold 18 + info-length bytes. For "D012" that is 18 + 18 =
                // 36 bytes, carrying 9 data bytes as hex pairs.
                int infoLenTh = infoLength & 0x0FFF;
                if (_surplusByte.Length < 18 + infoLenTh)
                {
                    //数据包大小不正确 可以选择 丢弃 与 继续       
                    //丢弃 
                    //继续 下次继续
                    return;
                }

                // Both markers are tested against the ends of the whole merged buffer. So a frame
                // passes only when the buffer holds exactly that frame, starting at index 0 and
                // ending on the terminating 0x0D.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    //数据包大小不正确 可以选择 丢弃 与 继续       
                    //丢弃 
                    //继续 下次继续
                    return;
                }
                //先判断是否正确
                if (!Abstract.RS485Protocal.ChkResponseData(_surplusByte))
                {
                    // A frame rejected by ChkResponseData is neither published nor removed from
                    // the buffer.
                    return;
                }

                var a1 = new byte[this._surplusByte.Length];

                System.Array.Copy(this._surplusByte, 0, a1, 0, this._surplusByte.Length);

                // Defaults used if the branch below is skipped: address 0 and a one-byte zero
                // payload.
                RecivePack pack = new RecivePack(0x00, new byte[1]);
                byte[] Protocal = new byte[a1.Length];
                a1.CopyTo(Protocal, 0);
                if ((Protocal.Length != 0) && (Protocal[0] != 0x00))
                {
                    // The header fields are two-character hex at fixed offsets: address at 3, the
                    // num field at 7, and the 16-bit length field at 9. len keeps the check
                    // nibble, while InfoLen has it masked off.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(Protocal, 3, 2), NumberStyles.HexNumber);
                    byte num = byte.Parse(Encoding.ASCII.GetString(Protocal, 7, 2), NumberStyles.HexNumber);
                    ushort len = ushort.Parse(Encoding.ASCII.GetString(Protocal, 9, 4), NumberStyles.HexNumber);
                    int InfoLength = infoLength & 0x0FFF;
                    pack.adr = adr;
                    pack.num = num;
                    pack.len = len;
                    pack.InfoLen = InfoLength;
                    var value = new byte[1024];
                    // The info text is the characters from offset 13 up to the 5-byte trailer.
                    // Each pair of hex digits becomes one byte, so 18 characters give 9 bytes.
                    string byteStr = Encoding.ASCII.GetString(Protocal, 13, Protocal.Length - 18);
                    value = new byte[byteStr.Length / 2];
                    for (int m = 0; m < byteStr.Length / 2; m++)
                    {
                        try
                        {
                            // A pair that is not valid hex leaves its byte 0 instead of aborting
                            // the decode.
                            value[m] = byte.Parse(byteStr.Substring(m * 2, 2), NumberStyles.HexNumber);
                        }
                        catch { }
                    }
                    pack.Bytes = value;
                }

                if (pack.InfoLen >= 0)
                {
                    // Hands the decoded pack to every Messenger recipient registered for the
                    // "RegisterCMD" token. The buffer is not cleared here; it is reset by the next
                    // SendMessage.
                    Messenger.Default.Send(pack, "RegisterCMD");
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Returns 0 when the port closed or had nothing to close, and -2 if Close throws.
        /// _SerialPort is set to null in every case, so the next Connect creates a fresh SerialPort
        /// and subscribes the handler again.
        /// </summary>
        public override int DisConnect()
        {
            int returnValue = -1;
            try
            {
                if ((this._SerialPort != null) && (this._SerialPort.IsOpen))
                {
                    this._SerialPort.Close();
                    this.IsConnect = false;
                }
                returnValue = 0;
            }
            catch (System.Exception)
            {
                returnValue = -2;
            }
            this._SerialPort = null;
            return returnValue;
        }

        /// <summary>
        /// Returns 0 when the bytes were written, -1 when the port is missing or closed, and -2 if
        /// Write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int result = 0;
            try
            {
                // Emptying the reassembly buffer before each request lets the reply be matched
                // from index 0 by the marker and length checks in DataReceive_Method. The buffer
                // is emptied even when the write is not attempted.
                _surplusByte = new byte[0];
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
            catch (System.Exception)
            {
                result = -2;
            }
            return result;
        }

        /// <summary>
        /// 获取电池包模拟量数据
        /// </summary>
        /// <param name="adr">电池包地址</param>
        /// <param name="command">命令 默认为01H 只读电池线电压与电池包温度 02H可读取全部电压 03H 可读取全部温度</param>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack sendPack = new SendPack();

            // PACKCOMMAND is instance state shared by several builders. Each one overwrites it
            // before GenCommand reads it, so the value from the last builder call stays until
            // another builder changes it.
            PACKCOMMAND = command;



            // Request code 0x42 with a one-byte payload holding the sub-command. IsPolling marks
            // this as a request that is sent repeatedly, and PACKCOMMAND on the SendPack keeps a
            // copy of the sub-command.
            byte cmd = 0x42;

            byte[] command2 = this.GenCommand(new byte[] { this.PACKCOMMAND }, adr, cmd);
            sendPack.command = command2;
            sendPack.cmd = cmd;
            //表示是轮询模式
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[] { this.PACKCOMMAND };


            return sendPack;
        }

        /// <summary>
        /// 获取电池包告警数据
        /// </summary>
        /// <param name="adr">电池包地址</param>
        /// <param name="command">命令 默认为01H 告警量与保护量0x00 01 告警量 02 保护量</param>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack sendPack = new SendPack();


            PACKCOMMAND = command;

            // Same shape as GetPACKAnalog, with code 0x44 and the sub-command as the one-byte
            // payload.
            byte cmd = 0x44;

            byte[] command2 = this.GenCommand(new byte[] { this.PACKCOMMAND }, adr, cmd);
            sendPack.command = command2;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { this.PACKCOMMAND };
            //表示是轮询模式
            sendPack.IsPolling = true;
            return sendPack;
        }

        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendPack = new SendPack();

            // Code 0x90 with an empty payload. The other read-only builders further down follow
            // the same pattern with their own codes.
            byte cmd = 0x90;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="category">控制命令类型</param>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sendPack = new SendPack();
            // The enum value is cast straight to a byte and becomes the single payload byte of
            // code 0x99.
            PACKCOMMAND = (byte)category;

            byte cmd = 0x99;

            byte[] command2 = this.GenCommand(new byte[] { this.PACKCOMMAND }, adr, cmd);
            sendPack.command = command2;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { this.PACKCOMMAND };


            return sendPack;
        }


        /// <summary>
        /// 允许充电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl">true 允许充电</param>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            // The flag is inverted on the wire: true (allow) sends 0x00 and false sends 0x01.
            // Unlike GetPACKAnalog, the SendPack's PACKCOMMAND is not filled.
            PACKCOMMAND = (MOSCtrl) ? (byte)0x00 : (byte)0x01;

            byte cmd = 0x9A;

            byte[] command2 = this.GenCommand(new byte[] { this.PACKCOMMAND }, adr, cmd);
            sendPack.command = command2;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 允许放电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl">true 允许放电</param>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x9B;

            // Same inverted mapping as ChargingMOSFETControl, under code 0x9B.
            PACKCOMMAND = (MOSCtrl) ? (byte)0x00 : (byte)0x01;

            byte[] command2 = this.GenCommand(new byte[] { this.PACKCOMMAND }, adr, cmd);
            sendPack.command = command2;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 进入休眠
        /// </summary>
        /// <param name="adr"></param>
        public override SendPack Hibernate(byte adr)
        {
            SendPack sendPack = new SendPack();


            // Code 0x9C with no payload.
            byte cmd = 0x9C;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 读取单个休眠参数
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendPack = new SendPack();

            // Code 0xA0 with no payload.
            byte cmd = 0xA0;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 读取历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No">1~2047</param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xA1;
            byte[] PACK = new byte[2];
            // The record number is sent big-endian in two bytes, and only its low 16 bits are
            // used. For example, No = 300 sends 0x01, 0x2C.
            PACK[0] = (byte)((No & 0xff00) >> 8);
            PACK[1] = (byte)(No & 0x00ff);
            byte[] command = this.GenCommand(PACK, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 恢复默认参数
        /// </summary>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();


            // Code 0xA4 with no payload.
            byte cmd = 0xA4;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 设置单个休眠参数
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xA8;

            // Configs[2] of BmsCfgs[3] is parsed as a double, multiplied by 1000 and truncated to
            // int. Configs[3] is truncated as it stands. Each is sent as a big-endian 16-bit
            // value: "3.5" gives 3500, sent as 0x0D, 0xAC. double.Parse uses the current culture
            // and throws on text it cannot read; nothing here catches that. Higher bits beyond 16
            // are dropped by the byte casts.
            byte[] bytes = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0) >> 8), (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0)), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) };

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;

            return sendPack;
        }


        /// <summary>全节电池电压校准</summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();


            // SetValue is truncated to int and sent big-endian in two bytes, so 4000 sends 0x0F,
            // 0xA0.
            var bytes = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue };
            byte cmd = 0xA9;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>总电压校准</summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Uses the same configuration value as CalibrationReferenceVoltage, only under code
            // 0xAD.
            var bytes = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue };
            byte cmd = 0xAD;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>充电电流采集参考电流校准</summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // The value is truncated to int, then integer-divided by 10 before the shift, since
            // division binds tighter than >>. So 25000 becomes 2500 and is sent as 0x09, 0xC4.
            var bytes = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte cmd = 0xAC;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>零电流采集参考电流校准</summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Same scaling as CalibrationChargingCurrent, taken from Configs[1] of the same group
            // and sent under 0xAA.
            var bytes = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte cmd = 0xAA;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;

            return sendPack;
        }


        /// <summary>
        /// 放电电流 大电流 校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Same scaling, taken from Configs[2] of the same group and sent under 0xAB.
            var bytes = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte cmd = 0xAB;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 电池数量设置
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();


            // A single byte, so only the low 8 bits of the value are sent.
            var bytes = new byte[] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cmd = 0xB4;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 设置限流参数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();


            // The value is truncated to int and sent as two big-endian bytes under 0xEE, with no
            // scaling.
            var bytes = new byte[] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue };
            byte cmd = 0xEE;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 设置容量释放百分比参数
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();


            // A single byte, holding the low 8 bits, under 0xA5.
            var buffer = new byte[] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte cmd = 0xA5;

            byte[] command = this.GenCommand(buffer, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 设置PACK容量信息
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();


            // Three values from SystemCfgs[5], each divided by 10 and sent as two big-endian bytes
            // in Configs order 0, 1, 2, for six bytes in all. For example, 1000 in Configs[0]
            // fills the first two bytes with 0x00, 0x64.
            var buffer = new byte[6] { (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10), (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10), (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10) };
            byte cmd = 0xA7;

            byte[] command = this.GenCommand(buffer, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 读取PACK容量信息
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();




            // Code 0xA6 with no payload.
            byte cmd = 0xA6;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 充电计数设置
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();


            // The value is sent as two big-endian bytes under 0xBD.
            var bytes = new byte[] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue };
            byte cmd = 0xBD;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 读取限流参数
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();



            // Code 0xED with no payload.
            byte cmd = 0xED;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 设置全参数及电池报警参数
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // A five-byte payload from BmsCfgs[1]. Configs[0] is multiplied by 1000 into two
            // bytes, Configs[1] goes into two bytes and Configs[2] into one, with the same parsing
            // and truncation as SetSingleHibernateParameter.
            var bytes = new byte[5] { (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0) >> 8), (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0)), (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8), (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)), (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)) };
            byte cmd = 0xAE;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            // Only this setter also stores its raw payload in the SendPack's PACKCOMMAND.
            sendPack.PACKCOMMAND = bytes;
            return sendPack;
        }

        /// <summary>
        /// 读取全参数及电池报警参数
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();




            // Code 0xAF with no payload, marked as a polling request.
            byte cmd = 0xAF;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取日期时间
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendPack = new SendPack();


            // Code 0xB1 with no payload.
            byte cmd = 0xB1;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 日期时间设置
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();


            //年 月 日 时 分 秒 6字节
            byte[] bytes = new byte[] { (byte)(dateTime.Year - 2000), (byte)(dateTime.Month), (byte)dateTime.Day, (byte)(dateTime.Hour), (byte)(dateTime.Minute), (byte)(dateTime.Second) };
            // Six bytes in the order year, month, day, hour, minute, second. The year is sent as
            // year minus 2000, and the cast keeps only the low 8 bits, so years outside 2000 to
            // 2255 wrap around.
            byte cmd = 0xB2;

            byte[] command = this.GenCommand(bytes, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 清空历史记录
        /// </summary>
        /// <param name="adr"></param>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPack = new SendPack();


            // Code 0xB3 with no payload.
            byte cmd = 0xB3;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Reads Configs[0] and Configs[1] of BmsCfgs[3], the same group
            // SetSingleHibernateParameter reads at indexes 2 and 3. The first is multiplied by
            // 1000 and both become two big-endian bytes.
            var bytes = new byte[4] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0) >> 8), (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0)), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) };
            byte cmd = 0xB5;

            byte[] command = this.GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 读取均衡参数
        /// </summary>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPack = new SendPack();




            // Code 0xB6 with no payload.
            byte cmd = 0xB6;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;


            return sendPack;
        }

        /// <summary>
        /// 读取软件版本信息
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();


            byte cmd = 0xC1;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            // Code 0xC1 with no payload, marked as a polling request, as is 0xC2 below.
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 产品信息
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();


            byte cmd = 0xC2;

            byte[] command = this.GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();


            byte cmd = 0xC3;

            // Product text comes from SystemCfgs[7].Configs[0]. A null string makes
            // Encoding.ASCII.GetBytes throw, and nothing here catches it.
            string productText = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] targetArr = new byte[20];

            byte[] sArr = Encoding.ASCII.GetBytes(productText);

            // The payload is always 20 bytes. Longer text is cut at 20 characters and shorter text
            // is padded with zero bytes. Characters outside ASCII are turned into '?' by
            // Encoding.ASCII.
            Array.Copy(sArr, 0, targetArr, 0, Math.Min(sArr.Length, targetArr.Length));



            byte[] command = this.GenCommand(targetArr, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xC4;


            // Same 20-byte ASCII packing as SetBMSProductInformation, using Configs[1] and code
            // 0xC4.
            string productText = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] targetArr = new byte[20];

            byte[] sArr = Encoding.ASCII.GetBytes(productText);

            Array.Copy(sArr, 0, targetArr, 0, Math.Min(sArr.Length, targetArr.Length));



            byte[] command = this.GenCommand(targetArr, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;

            return sendPack;
        }

    }
}
