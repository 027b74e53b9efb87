/*
 * Implements one serial BMS protocol. Connect opens the port and hooks DataReceive_Method, and
 * SendMessage writes a request after emptying the receive buffer. DataReceive_Method then builds
 * up incoming bytes until they form one ASCII-hex frame that starts with 0x7E and ends with 0x0D.
 * It decodes that frame's address, return code, length and info bytes into a RecivePack and
 * broadcasts it through the MVVM Light messenger under the "RegisterCMD" token. Each SendPack
 * builder pairs a CID2 code with an info payload, taken from its arguments or from the BMS
 * configuration lists, and hands both to GenCommand for framing. The Get…Str helpers turn status
 * bytes into comma-separated localized text, falling back to the "None" resource.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_PND_V1 : RS232Protocal
    {
        bool isFF = false;
        /// <summary>
        /// Receive accumulator. Each DataReceived event appends to it, and parsing always starts at
        /// index 0, so a frame is recognized only when it fills the array from first byte to last.
        /// SendMessage replaces it with an empty array before each request. Before the first send
        /// it holds 1024 zero bytes.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private BMS BMSInstance;
        private int pack;
        private List<RecivePack> recivePacks=new List<RecivePack>();
        /// <summary>
        /// Info byte of the most recent command-style request. GetPACKAnalog, GetPACKAlarms,
        /// ControlCommand and both MOSFET builders overwrite it, so the last builder called decides
        /// its value; only the first three also copy it onto the SendPack.
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        public HS_PACE_232_BP_PND_V1(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 4;
            ProtocolVersion = 16;
            CustomSerial = 0;
        }

        /// <summary>
        /// 保护描述
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <param name="status3"></param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2,byte? status3)
        {
            // Bits are tested from high to low, so labels appear in that order. For example,
            // status1 = 0x05 with status2 = 0x00 yields the PackOVP label and then CellOVP. Bit
            // 0x80 of status2 is never tested.
            string str = "";
            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 is reported as ChargerInversed only when status3 is supplied
                // and has 0x10 set. Otherwise, including when status3 is null, it is reported as
                // SCP.
                if (status3 != null && ((status3 & 0x10) == 0x10))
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
            if (!string.IsNullOrEmpty(str))
            {
                // An empty resource string would leave a lone comma and so produce ",,". This
                // collapses those doubles and then drops the trailing comma.
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            // With no flags set, or only labels that resolved to empty text, the result is the
            // localized None text rather than an empty string.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// 故障描述
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Tests status5 from 0x80 down. Bit 0x08 is skipped, so it never adds a label. Comma
            // cleanup and the None fallback work as in GetProtectStr.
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
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// 报警描述
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // status8 contributes only its low six bits (0x20 to 0x01); status9 contributes all
            // eight. Example: status8 = 0x03 and status9 = 0x80 give CellUV, CellOV and SOCLOW, in
            // that order.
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
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /// <summary>
        /// Returns 0 on success and -2 if any setting or Open throws. The existing port object is
        /// reused when present, and DataReceive_Method stays attached only once.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int result = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // A port kept from an earlier Connect is reconfigured rather than replaced.
                // DisConnect sets the field to null, so a Connect after it builds a new
                // SerialPort.
                if (_SerialPort == null)
                    _SerialPort = new SerialPort(SerialPort);
                // PortName is assigned again because a reused port object may have been created
                // for a different name.
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;//设置端口读写波特率
                _SerialPort.Parity = Parity.None; //获取或设置奇偶校验检查协议。
                _SerialPort.StopBits = StopBits.One;     //设置端口读写的停止位
                _SerialPort.DataBits = 8;        //设置端口读写的数据位
                // Removing before adding leaves exactly one subscription when Connect runs again
                // on the same port object, so each received chunk is parsed once.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;//DataReceive_Method为你实现数据接收事件的方法
                // If Open throws, IsConnect keeps its previous value and -2 is returned.
                _SerialPort.Open();
                IsConnect = true;
                result = 0;
            }
            catch (Exception)
            {
                result = -2;
            }

            return result;
        }
        /// <summary>
        /// Runs on the serial port's event thread for each DataReceived event. It reads what is
        /// available, appends it to _surplusByte and decodes and broadcasts a frame once the buffer
        /// holds a whole one. Every early return leaves the buffer as it is, so a later event can
        /// complete the frame. Any exception, including a parse failure on non-hex header text,
        /// ends the call silently.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] tempBuffer = new byte[512 * 8 + 2];//4098
                // Takes at most 1024 bytes per event, even though tempBuffer has room for 4098.
                // sendLen is the count Read actually copied.
                int sendLen = _SerialPort.Read(tempBuffer, 0, 512 * 2);//可接收512个16进制值表达的hex字符串，即1024+2，则需要双倍byte数组长度接收

                if (sendLen < 1)
                {
                    return;
                }
                byte[] buffer = new byte[sendLen];
                Array.Copy(tempBuffer, 0, buffer, 0, sendLen);
                // Snapshot of the previous contents, needed because _surplusByte is about to be
                // replaced by a larger array.
                byte[] surplusByte = new byte[_surplusByte.Length];
                //将残余数组拷贝到surplusByte中
                Array.Copy(_surplusByte, 0, surplusByte, 0, _surplusByte.Length);
                //将残余数组清空
                _surplusByte = new byte[sendLen + _surplusByte.Length];
                //将残余数组和接收数组拼接,为了拿到一条完整数据
                Array.Copy(surplusByte, 0, _surplusByte, 0, surplusByte.Length);
                Array.Copy(buffer, 0, _surplusByte, surplusByte.Length, buffer.Length);
                //当残余数组小于18(除数据位之外的长度)时返回,等待后续数据
                if (_surplusByte.Length < 18)
                {
                    return;
                }
                //判断LCHKSUM，ASCII转hex
                ushort lenId = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);//确认长度ID
                // The check nibble must equal the two's complement, modulo 16, of the sum of the
                // three low nibbles. Example: LENGTH "D012" gives lenId 0xD012. 0x0 + 0x1 + 0x2 =
                // 3, and (~3 + 1) & 0x0F = 0xD, which matches hex1, so 0x012 = 18 INFO characters
                // are expected.
                byte hex1 = (byte)(lenId >> 12);
                byte hex2 = (byte)(((lenId & 0x0F) + ((lenId & 0xF0) >> 4) + ((lenId & 0xF00) >> 8)) % 16);
                byte hex3 = (byte)((~hex2 + 1) & 0x0F);
                // Returns without touching the buffer. Because the header stays at the front,
                // later events check the same LENGTH field until SendMessage empties the buffer.
                if (hex1!=hex3)
                {
                    return;
                }
                // Example: with 18 INFO characters the buffer needs at least 36 bytes; anything
                // shorter waits for more data.
                int lenInfo = lenId & 0xFFF;//需要获取info源数据的长度
                //info长度无法满足未请求字节是
                if (_surplusByte.Length < 18 + lenInfo)
                {
                    return;
                }
                //判断
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    // Requiring 0x0D as the very last byte means the frame must end exactly at the
                    // buffer end. A buffer still mid-frame, or one with bytes after the 0x0D, is
                    // not decoded on this event.
                    return;
                }
                //校验响应数据
                if (!ChkResponseData(_surplusByte))
                {
                    // A false result from ChkResponseData leaves the buffer unchanged and sends
                    // nothing.
                    return;
                }
                byte[] rawData = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, rawData, _surplusByte.Length);
                // Default packet whose fields are filled below. The if block always runs at this
                // point, because byte 0 was already checked to be 0x7E.
                RecivePack packet = new RecivePack(0, new byte[1]);
                var detail = new byte[rawData.Length];
                rawData.CopyTo(detail, 0);
                if (detail.Length != 0x00 && detail[0] != 0x00)
                {
                    // ADR and RTN are two ASCII-hex characters each. The four-character LEN text
                    // is stored whole in len, so it still carries the check nibble, while InfoLen
                    // keeps only the 12-bit character count.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(detail, 3, 2), NumberStyles.HexNumber);//ADR
                    byte rtn = byte.Parse(Encoding.ASCII.GetString(detail, 7, 2), NumberStyles.HexNumber);//RTN
                    ushort lenVal = ushort.Parse(Encoding.ASCII.GetString(detail, 9, 4), NumberStyles.HexNumber);//LEN
                    int infolenTemp = lenId & 0xFFF;//LEN（非ASCII，而是实际值。）
                        
                    packet.adr = adr;//地址号
                    packet.num = rtn;
                    packet.len = lenVal;//ID长度（LCHECKSUM和LENGTH值）
                    packet.InfoLen = infolenTemp;//非ASCII实际info长度值
                    byte[] hexArray = new byte[1024];
                    //行内ASCII转hex
                    string strBuf = Encoding.ASCII.GetString(detail, 13, detail.Length - 18);
                    // INFO text is everything between offset 13 and the last five bytes, decoded
                    // two characters per byte, so an odd trailing character is dropped. Example:
                    // "0A1B" becomes { 0x0A, 0x1B }.
                    hexArray = new byte[strBuf.Length / 2];
                    for (int i = 0; i < strBuf.Length / 2; i++)
                    {
                        try
                        {
                            // A pair that is not valid hex stays 0 in hexArray, and decoding
                            // continues with the next pair.
                            hexArray[i] = byte.Parse(strBuf.Substring(2 * i, 2), NumberStyles.HexNumber);
                        }
                        catch
                        {
                        }
                    }
                    //数组拷贝info字符集
                    packet.Bytes = hexArray;
                }
                //不允许出现负数的长度
                if (packet.InfoLen >= 0)
                {
                    // MVVM Light delivers the RecivePack to recipients registered for that type
                    // with the "RegisterCMD" token. The buffer is not cleared after sending; the
                    // next SendMessage does that.
                    Messenger.Default.Send(packet, "RegisterCMD");
                }
            }
            catch (Exception)
            {
            }
           
        }
        /// <summary>
        /// Returns 0 when the port was closed or was not open, and -2 if Close throws. IsConnect
        /// changes only when an open port was closed. _SerialPort is set to null in every case, so
        /// the next Connect builds a new port.
        /// </summary>
        public override int DisConnect()
        {
            int result = -1;
            try
            {
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen == true)
                    {
                        _SerialPort.Close();
                        IsConnect = false;
                    }
                }
                result = 0;
            }
            catch (Exception)
            {
                result = -2;
            }
            _SerialPort = null;
            return result;
        }

        /// <summary>
        /// Returns 0 after a successful write, -1 when there is no port or it is closed, and -2 if
        /// Write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int result = -1;
            try
            {
                // Emptying the receive buffer first lets the reply to this message start a new
                // frame at index 0, instead of being appended to leftovers from the previous
                // exchange. The buffer is emptied even if the write then fails or is skipped.
                _surplusByte = new byte[0];
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen == true)
                    {
                        _SerialPort.Write(message, 0, message.Length);
                        result = 0;
                    }
                }
                else
                {
                    result = -1;
                }
            }
            catch (Exception)
            {
                result = -2;
            }

            return result;
        }

        /// <summary>
        /// Builds a CID2 0x42 request whose INFO is the one command byte. IsPolling is set true
        /// here, as it is in GetPACKAlarms, ReadFullParametersAndBatteryAlarm,
        /// GetSoftwareVersionInformation and GetProductInformation.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            // Side effect: also updates the shared PACKCOMMAND field.
            PACKCOMMAND = command;
            byte cid2 = 0x42;
            byte[] tempBuf = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        /// <summary>
        /// Same shape as GetPACKAnalog but with CID2 0x44.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte cid2 = 0x44;
            byte[] tempBuf = GenCommand(new[] { PACKCOMMAND }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// Empty INFO; only the address and CID2 0x90 are framed.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0x90;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }
        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr">Address</param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            // The ControlCategory value is cast to a byte, sent as the single INFO byte and also
            // recorded on the pack.
            PACKCOMMAND = (byte)category;
            byte cid2 = 0x99;
            byte[] tempBuf = GenCommand(new[] { PACKCOMMAND }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // Inverted mapping: MOSCtrl true sends 0 and false sends 1. Only the shared field is
            // updated; the pack's own PACKCOMMAND is not set.
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte cid2 = 0x9A;
            byte[] tempBuf = GenCommand(new[] { PACKCOMMAND }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0x9B;
            // Same true-to-0, false-to-1 mapping as ChargingMOSFETControl, under CID2 0x9B.
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte[] tempBuf = GenCommand(new[] { PACKCOMMAND }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            // Empty INFO under CID2 0x9C; ReadSingleHibernateParameter uses 0xA0 and
            // SetSingleHibernateParameter uses 0xA8.
            byte cid2 = 0x9C;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xA0;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xA1;
            byte[] data = new byte[2];
            // No is sent as a 16-bit big-endian value, and bits above 16 are dropped. Example: No
            // = 300 gives 0x01 0x2C.
            data[0] = (byte)(No >> 8);
            data[1] = (byte)No;
            byte[] tempBuf = GenCommand(data, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xA4;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xA8;
            // The third setting of BmsCfgs[3] is parsed as a decimal, multiplied by 1000 and
            // truncated; the fourth is only truncated. Each goes out as two big-endian bytes.
            // Example: "2.5" gives 2500, sent as 0x09 0xC4. double.Parse uses the current culture
            // and throws on text it cannot read, and nothing in this method catches that.
            int scaledValue = (int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000d);
            int rawValue = (int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue);
            byte[] data = new byte[4];
            data[0] = (byte)(scaledValue >> 8);
            data[1] = (byte)scaledValue;
            data[2] = (byte)(rawValue >> 8);
            data[3] = (byte)rawValue;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // SetValue is truncated to an int and sent as two big-endian bytes, so only its low 16
            // bits reach the device.
            int value = (int)Instance.SystemCfgs[0].Configs[0].SetValue;
            byte[] data = new byte[] { (byte)(value >> 8), (byte)value };
            byte cid2 = 0xA9;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same two-byte encoding as CalibrationReferenceVoltage, from the second entry of the
            // same group, under CID2 0xAD.
            int value = (int)Instance.SystemCfgs[0].Configs[1].SetValue;
            byte[] data = new byte[] { (byte)(value >> 8), (byte)value };
            byte cid2 = 0xAD;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The cast applies before the division, so SetValue is truncated and then
            // integer-divided by 10. Example: 2505 gives 250, sent as 0x00 0xFA.
            int value = (int)Instance.SystemCfgs[1].Configs[0].SetValue / 10;
            byte[] data = new byte[] { (byte)(value >> 8), (byte)value };
            byte cid2 = 0xAC;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same divide-by-10 encoding as CalibrationChargingCurrent, using the second entry of
            // SystemCfgs[1].
            int value = (int)Instance.SystemCfgs[1].Configs[1].SetValue / 10;
            byte[] data = new byte[] { (byte)(value >> 8), (byte)value };
            byte cid2 = 0xAA;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Third entry of SystemCfgs[1], scaled by 10 like the other current calibrations.
            int value = (int)Instance.SystemCfgs[1].Configs[2].SetValue / 10;
            byte[] data = new byte[] { (byte)(value >> 8), (byte)value };
            byte cid2 = 0xAB;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Single INFO byte: the truncated value keeps only its low 8 bits.
            byte[] data = new byte[] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cid2 = 0xB4;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Sent unscaled as a two-byte big-endian value under CID2 0xEE;
            // ReadCurrentLimitParameters reads with 0xED.
            int value = (int)Instance.SystemCfgs[3].Configs[0].SetValue;
            byte[] data = new byte[] { (byte)(value >> 8), (byte)value };
            byte cid2 = 0xEE;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // One INFO byte holding the low 8 bits of the truncated value.
            byte[] data = new byte[] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte cid2 = 0xA5;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[6];
            // Packs the first three entries of SystemCfgs[5], each truncated and divided by 10, as
            // consecutive big-endian pairs: entry i fills data[2i] and data[2i+1]. Example: 1000,
            // 2000, 3000 give 0x00 0x64, 0x00 0xC8, 0x01 0x2C.
            for (int i = 0; i < 3; i++)
            {
                int value = (int)Instance.SystemCfgs[5].Configs[i].SetValue / 10;
                data[2 * i] = (byte)(value >> 8);
                data[2 * i + 1] = (byte)value;
            }
            byte cid2 = 0xA7;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xA6;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Sent unscaled as two big-endian bytes under CID2 0xBD.
            int value = (int)Instance.SystemCfgs[6].Configs[0].SetValue;
            byte[] data = new byte[] { (byte)(value >> 8), (byte)value };
            byte cid2 = 0xBD;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xED;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xAE;
            // Five INFO bytes: the first setting times 1000 as two bytes, the second as two bytes,
            // and the third truncated to one byte. The same array is also stored as the pack's
            // PACKCOMMAND.
            int scaledValue = (int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000d);
            int rawValue = (int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue);
            byte[] data = new byte[5];
            data[0] = (byte)(scaledValue >> 8);
            data[1] = (byte)scaledValue;
            data[2] = (byte)(rawValue >> 8);
            data[3] = (byte)rawValue;
            data[4] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            pack.PACKCOMMAND = data;
            return pack;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xAF;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xB1;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xB2;
            byte[] data = new byte[6];
            // One byte per field, with the year stored as its offset from 2000.
            data[0] = (byte)(dateTime.Year - 2000);
            data[1] = (byte)dateTime.Month;
            data[2] = (byte)dateTime.Day;
            data[3] = (byte)dateTime.Hour;
            data[4] = (byte)dateTime.Minute;
            data[5] = (byte)dateTime.Second;
            byte[] tempBuf = GenCommand(data, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xB3;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xB5;
            // Same encoding as SetSingleHibernateParameter, but from the first two entries of
            // BmsCfgs[3] instead of the third and fourth.
            int scaledValue = (int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000d);
            int rawValue = (int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue);
            byte[] data = new byte[4];
            data[0] = (byte)(scaledValue >> 8);
            data[1] = (byte)scaledValue;
            data[2] = (byte)(rawValue >> 8);
            data[3] = (byte)rawValue;
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xB6;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xC1;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xC2;
            byte[] tempBuf = GenCommand(new byte[] { }, adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xC3;
            string info = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] data = new byte[20];
            // The string is ASCII-encoded into a fixed 20-byte field. Longer text is cut at 20
            // bytes, shorter text is padded with zero bytes, and characters outside ASCII become
            // '?'.
            byte[] infoBytes = Encoding.ASCII.GetBytes(info);
            Array.Copy(infoBytes, 0, data, 0, Math.Min(infoBytes.Length, data.Length));
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xC4;
            string info = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] data = new byte[20];
            // Same 20-byte field as SetBMSProductInformation, taken from the second entry of
            // SystemCfgs[7], under CID2 0xC4.
            byte[] infoBytes = Encoding.ASCII.GetBytes(info);
            Array.Copy(infoBytes, 0, data, 0, Math.Min(infoBytes.Length, data.Length));
            byte[] tempBuf = GenCommand(data, Instance.Adr, cid2);
            pack.command = tempBuf;
            pack.cmd = cid2;
            return pack;
        }
    }
}
