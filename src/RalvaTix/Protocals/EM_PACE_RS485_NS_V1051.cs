/*
 * Implements a serial RS485 link to a battery management system that uses ASCII-hex framed
 * messages: it opens and closes the port, writes request frames, and reassembles and decodes
 * replies. Each request builder turns an address, or values held in a Model.BMS, into a SendPack
 * whose bytes come from GenCommand with a fixed CID2 code, and the caller writes those bytes
 * through SendMessage. SendMessage empties the shared receive buffer before each write, and
 * DataReceive_Method then appends every incoming chunk to that buffer until it holds a complete
 * frame that passes its checks. The address, number and length fields of such a frame, with its
 * hex-decoded info bytes, are published as a RecivePack through the MvvmLight messenger under the
 * token "RegisterCMD". The three Get*Str methods turn status bytes into comma-separated localized
 * texts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Model;
using RalvaTix.Interface;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V1051 : RalvaTix.Abstract.RS485Protocal
    {      

        #region MyVar
        private bool isFF = false;
        /// <summary>
        /// Holds received bytes across DataReceived events. SendMessage replaces it with an empty
        /// array before each write, and DataReceive_Method grows it by concatenation, so it holds
        /// everything read since the last send.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();
        Model.BMS BMSInstance = null;
        private int pack = 0;

        /// <summary>
        /// One-byte payload shared by several builders. GetPACKAnalog, GetPACKAlarms,
        /// ControlCommand and the two MOSFET builders overwrite it before passing it to GenCommand,
        /// so it keeps whatever the last of those calls set.
        /// </summary>
        private byte PACKCOMMAND = 0x01;
        #endregion
        /// <summary>
        /// Keeps the BMS model and sets the three protocol identifier properties to fixed values.
        /// </summary>
        public EM_PACE_RS485_NS_V1051(Model.BMS bms)
        {
            BMSInstance = bms;
            this.ProtocolSerial = 0x05;
            this.ProtocolVersion = 0x15;
            this.CustomSerial = 0x01;
        }
        /// <summary>
        /// Tests status1 bits from 0x80 down to 0x01, then status2 bits from 0x40 down to 0x01, in
        /// that order. For each set bit it appends that bit's localized text and a comma. Bit 0x80
        /// of status2 is not tested. Example: status1 = 0x05 and status2 = 0x00 give the PackOVP
        /// text, then the CellOVP text, separated by one comma.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string tip = "";
            if ((status1 & 0x80) == 0x80)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")},";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 has two meanings. It is reported as charger reversal only
                // when status3 is given and has bit 0x10 set. A null status3, or a clear bit 0x10,
                // reports it as SCP.
                if (status3!=null&&(status3 & 0x10) ==0x10)
                {
                    tip += $"{ResourceManager.Current.GetStringResourceByKey("ChargerInversed")},";
                }
                else
                {
                    tip += $"{ResourceManager.Current.GetStringResourceByKey("SCP")},";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("DSGOCP")},";
            }
            if ((status1 & 0x10) == 0x10)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("CHGOCP")},";
            }
            if ((status1 & 0x08) == 0x08)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("PackUVP")},";
            }
            if ((status1 & 0x04) == 0x04)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("PackOVP")},";
            }
            if ((status1 & 0x02) == 0x02)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("CellUVP")},";
            }
            if ((status1 & 0x01) == 0x01)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CellOVP")},";
            }
            if ((status2 & 0x40) == 0x40)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("ENVUTP")},";
            }
            if ((status2 & 0x20) == 0x20)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("ENVOTP")},";
            }
            if ((status2 & 0x10) == 0x10)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("MOSOTP")},";
            }
            if ((status2 & 0x08) == 0x08)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("DSGUTP")},";
            }
            if ((status2 & 0x04) == 0x04)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CHGUTP")},";
            }
            if ((status2 & 0x02) == 0x02)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("DSGOTP")},";
            }
            if ((status2 & 0x01) == 0x01)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CHGOTP")},";
            }
          
            // Replacing ",," with "," removes the doubled comma left by one empty resource text,
            // and TrimEnd drops the trailing separator.
            if (!string.IsNullOrEmpty(tip))
            {
                tip = tip.Replace(",,", ",").TrimEnd(',');
            }
            // When no bit is set, or every matched text was empty, the result is the localized
            // None text rather than an empty string.
            if (tip == string.Empty)
            {
                tip = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return tip;
        }
        /// <summary>
        /// Uses the same scheme as GetProtectStr on one byte. Bits 0x80, 0x40, 0x20, 0x10, 0x04,
        /// 0x02 and 0x01 are tested in that order, and bit 0x08 is not tested. Example: status5 =
        /// 0x82 gives the HeaterFault text, then the DSGMOSFault text.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string tip = "";
            if ((status5 & 0x80) == 0x80)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("HeaterFault")},";
            }
            if ((status5 & 0x40) == 0x40)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CCBFault")},";
            }
            if ((status5 & 0x20) == 0x20)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("SamplingFault")},";
            }
            if ((status5 & 0x10) == 0x10)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CellFault")},";
            }
            if ((status5 & 0x04) == 0x04)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("NTCFault")},";
            }
            if ((status5 & 0x02) == 0x02)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")},";
            }
            if ((status5 & 0x01) == 0x01)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")},";
            }
            if (!string.IsNullOrEmpty(tip))
            {
                tip = tip.Replace(",,", ",").TrimEnd(',');
            }
            if (tip == string.Empty)
            {
                tip = ResourceManager.Current.GetStringResourceByKey("None"); ;
            }
            return tip;
        }

        /// <summary>
        /// Uses the same scheme on two bytes. The status8 bits from 0x20 down to 0x01 come first,
        /// then all eight status9 bits from 0x80 down. Bits 0x80 and 0x40 of status8 are not
        /// tested. Example: status8 = 0x01 and status9 = 0x80 give the CellOV text, then the SOCLOW
        /// text.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string tip = "";
            if ((status8 & 0x20) == 0x20)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("DSGOC")},";
            }
            if ((status8 & 0x10) == 0x10)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CHGOC")},";
            }
            if ((status8 & 0x08) == 0x08)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("PackUV")},";
            }
            if ((status8 & 0x04) == 0x04)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("PackOV")},";
            }
            if ((status8 & 0x02) == 0x02)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CellUV")},";
            }
            if ((status8 & 0x01) == 0x01)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CellOV")},";
            }
            if ((status9 & 0x80) == 0x80)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("SOCLOW")},";
            }
            if ((status9 & 0x40) == 0x40)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("MOSOT")},";
            }
            if ((status9 & 0x20) == 0x20)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("ENVUT")},";
            }
            if ((status9 & 0x10) == 0x10)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("ENVOT")},";
            }
            if ((status9 & 0x08) == 0x08)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("DSGUT")},";
            }
            if ((status9 & 0x04) == 0x04)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("CHGUT")},";
            }
            if ((status9 & 0x02) == 0x02)
            {
                tip += $"{ ResourceManager.Current.GetStringResourceByKey("DSGOT")},";
            }
            if ((status9 & 0x01) == 0x01)
            {
                tip += $"{ResourceManager.Current.GetStringResourceByKey("CHGOT")},";
            }
            if (!string.IsNullOrEmpty(tip))
            {
                tip = tip.Replace(",,", ",").TrimEnd(',');
            }
            if (tip == string.Empty)
            {
                tip = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return tip;
        }

        /// <summary>
        /// Stores the port name and baud rate, reuses the existing SerialPort object if there is
        /// one, and opens it with 8 data bits, no parity and one stop bit. Returns 0 on success and
        /// -2 if anything throws, such as a missing or busy port, or Open on a port that is already
        /// open. IsConnect is set only after Open succeeds.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int result = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // Removing the handler before adding it keeps a single subscription when Connect
                // runs again on the same SerialPort object, so each chunk is not handled twice.
                _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.Open();
                IsConnect = true;
                result = 0;
            }
            catch (Exception ex)
            {
                result = -2;
            }
            return result;
        }
        /// <summary>
        /// Runs for each DataReceived event. It appends the new bytes to _surplusByte and returns
        /// quietly until the buffer holds a whole frame that passes every check, then decodes that
        /// frame and publishes it. Any exception, such as a length field that is not hex, is
        /// swallowed and the buffered bytes stay for the next event. A decoded frame is not removed
        /// from the buffer; only SendMessage clears it.
        /// </summary>
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] cacheBytes = new byte[4098];
                // At most 1024 bytes are taken per event, and anything beyond that stays in the
                // port's input buffer for a later Read.
                int cacheLength = _SerialPort.Read(cacheBytes, 0, 1024);
                if (cacheLength < 1)
                    return;
                byte[] actualBytes = new byte[cacheLength];
                Array.Copy(cacheBytes, 0, actualBytes, 0, cacheLength);

                byte[] oldBytes = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, oldBytes, 0, _surplusByte.Length);
                // The new buffer is the old contents followed by the new chunk. Example: 5
                // buffered bytes plus a 20-byte read give a 25-byte buffer.
                _surplusByte = new byte[cacheLength + _surplusByte.Length];

                Array.Copy(oldBytes, 0, _surplusByte, 0, oldBytes.Length);
                Array.Copy(actualBytes, 0, _surplusByte, oldBytes.Length, actualBytes.Length);

                // 18 is the 13 header characters plus the 5 trailing characters around an empty
                // info field, matching the offsets used further down.
                if (_surplusByte.Length < 18)//不符合NS协议的最短格式
                    return;

                // Characters 9 to 12 are four ASCII hex digits. The low 12 bits give the info
                // length in characters, and the top 4 bits are a check over the three lower
                // nibbles. Example: for length 0x012 the nibble sum is 2+1+0 = 3, and 3 % 16 = 3.
                // ~3 + 1 is -3, and -3 masked to 4 bits is 0xD, so a valid field reads "D012".
                ushort F1 = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte highCHKSUM = (byte)(F1 >> 12);
                byte lowCHKSUM = (byte)((~((((F1 & 0x00F) + ((F1 & 0x0F0) >> 4) + ((F1 & 0xF00) >> 8)) % 16)) + 1) & 0x0F);

                // A mismatch returns without clearing the buffer, so later chunks are appended
                // behind the rejected header.
                if (highCHKSUM != lowCHKSUM)
                    return;//LENCHKSUM校验

                int lencheckSumResult = F1 & 0xFFF;
                // Example: an info length of 18 needs at least 36 buffered bytes before decoding
                // goes on.
                if (_surplusByte.Length < 18 + lencheckSumResult)
                    return;//数据域不完整

                if (_surplusByte[0] != 0x7E)
                    return;//不以0X7E开头
                // Because this tests the last buffered byte, a frame is taken only when the buffer
                // ends exactly on 0x0D; a partial reply waits for more bytes.
                if (_surplusByte[_surplusByte.Length - 1] != 0x0D)
                    return;//不以0X0D结束

                // ChkResponseData receives the whole buffer. A false result leaves the bytes
                // buffered for the next event.
                if (!ChkResponseData(_surplusByte))
                    return;

                byte[] receiveData = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, receiveData, 0, _surplusByte.Length);

                RecivePack recivePack = new RecivePack(0, new byte[1]);

                byte[] fullData = new byte[receiveData.Length];
                receiveData.CopyTo(fullData, 0);

                if ((fullData.Length > 0) && fullData[0] != 0x00)
                {
                    // ADR comes from characters 3 and 4, and the number field from characters 7
                    // and 8, each as two ASCII hex digits. lenPacket keeps the full 16-bit field,
                    // including its check nibble, while InfoLen keeps only the 12-bit length.
                    byte adr = (byte)(byte.Parse(Encoding.ASCII.GetString(fullData, 3, 2), System.Globalization.NumberStyles.HexNumber));
                    byte num = (byte)(byte.Parse(Encoding.ASCII.GetString(fullData, 7, 2), System.Globalization.NumberStyles.HexNumber));
                    ushort lenPacket = UInt16.Parse(Encoding.ASCII.GetString(fullData, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    // 获取INFO长度
                    int lencheckSumInfoLen = F1 & 0xFFF;//INFO长度为LENCHKSUM[0-11]
                    recivePack.adr = adr;
                    recivePack.num = num;
                    recivePack.len = lenPacket;
                    recivePack.InfoLen = lencheckSumInfoLen;

                    byte[] info = new byte[1024];
                    // The info text lies between the 13 header characters and the 5 trailing
                    // characters, and its length comes from the buffer size rather than from
                    // InfoLen. Each two hex characters become one byte, and an odd last character
                    // is dropped by the integer division.
                    string cache = Encoding.ASCII.GetString(fullData, 13, fullData.Length - 18);
                    info = new byte[cache.Length / 2];


                    for (int i = 0; i < cache.Length / 2; i++)
                    {

                        // A pair that is not valid hex leaves its byte at 0, and decoding goes on
                        // with the next pair.
                        try
                        {
                            info[i] = byte.Parse(cache.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);

                        }
                        catch
                        {
                            continue;
                        }

                    }


                    recivePack.Bytes = info;

                }
                if (recivePack.InfoLen >= 0)
                {
                    // Only MvvmLight recipients registered for RecivePack with the token
                    // "RegisterCMD" receive the packet. Send calls them synchronously on the
                    // thread that raised DataReceived.
                    Messenger.Default.Send<RecivePack>(recivePack, "RegisterCMD");
                }


            }
            catch (Exception ex)
            {

            }


        }
        /// <summary>
        /// Closes the port if it is open and clears IsConnect. Returns 0 also when there was
        /// nothing to close, and -2 if Close throws. _SerialPort is dropped in every case, so the
        /// next Connect builds a new SerialPort object and attaches the handler afresh.
        /// </summary>
        public override int DisConnect()
        {
            int result = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                result = 0;
            }
            catch (Exception ex)
            {
                result = -2;
            }
            _SerialPort = null;
            return result;
        }
        /// <summary>
        /// Empties the receive buffer before writing, even when the port is closed, so the reply
        /// that follows is parsed from an empty buffer and leftovers from an earlier exchange
        /// cannot merge with it. Returns 0 after a write, -1 when the port is missing or closed,
        /// and -2 if Write throws. A null message also gives -2 when the port is open.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int result = -1;
            try
            {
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

        #region SendPack
        /// <summary>
        /// Stores command in the shared PACKCOMMAND field and builds a CID2 0x42 request whose
        /// one-byte info is that command. The SendPack also carries the CID2, the same byte in its
        /// own PACKCOMMAND array, and IsPolling set to true.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr,byte command = 0x01)
        {
            SendPack sendBuffer = new SendPack();
            this.PACKCOMMAND = command;
            byte cid2 = 0x42;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);    
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            sendBuffer.IsPolling = true;
            sendBuffer.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendBuffer;
        }

        /// <summary>
        /// Built the same way as GetPACKAnalog, with CID2 0x44.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr,byte command = 0x01)
        {
            SendPack sendBuffer = new SendPack();
            this.PACKCOMMAND = command;
            byte cid2 = 0x44;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            sendBuffer.PACKCOMMAND = new byte[] { PACKCOMMAND }; 
            sendBuffer.IsPolling = true;
            return sendBuffer;
        }
        /// <summary>
        /// Builds a CID2 0x90 request with an empty info. This method does not set IsPolling or
        /// PACKCOMMAND on the SendPack.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0x90;
            byte[] command1 = GenCommand(new byte[] { }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// The ControlCategory value, cast to a byte, becomes both the shared PACKCOMMAND and the
        /// one-byte info of a CID2 0x99 request. Only the low 8 bits of the enum value survive the
        /// cast.
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sendBuffer = new SendPack();
            this.PACKCOMMAND = (byte)category;
            byte cid2 = 0x99;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            sendBuffer.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendBuffer;
        }
        /// <summary>
        /// The flag is inverted into the info byte under CID2 0x9A: true sends 0 and false sends 1.
        /// The shared PACKCOMMAND is overwritten, but the SendPack's own PACKCOMMAND is not set.
        /// </summary>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0x9A;
            PACKCOMMAND = (byte)(MOSCtrl ? 0:1);
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Uses the same inverted encoding as ChargingMOSFETControl (true sends 0, false sends 1),
        /// under CID2 0x9B.
        /// </summary>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0x9C request with an empty info, with no payload or flags attached.
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0x9C;
            byte[] command1 = GenCommand(new byte[] {}, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xA0 request with an empty info.
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xA0;
            byte[] command1 = GenCommand(new byte[] {}, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// No is sent as two bytes, high byte first. Example: No = 300 (0x012C) gives 0x01, 0x2C.
        /// Values above 65535 or below 0 keep only their low 16 bits.
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr,int No)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xA1;
            byte[] info = new byte[2];
            info[0] = (byte)(No >> 8);
            info[1] = (byte)No;
            byte[] command1 = GenCommand(info, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xA4 request with an empty info.
        /// </summary>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xA4;
            byte[] command1 = GenCommand(new byte[] {}, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Reads two text values from BmsCfgs[3]. Configs[2] is multiplied by 1000 and Configs[3]
        /// is used as is; each is truncated to int and sent as two big-endian bytes. Example: "3.5"
        /// in Configs[2] becomes 3500 = 0x0DAC, giving 0x0D, 0xAC. double.Parse uses the current
        /// culture and throws on text that is not a number, and nothing here catches it.
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xA8;
            byte[] info=new byte[4];
            info[0] =(byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue)*1000)>>8);
            info[1] =(byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue)*1000));
            info[2] =(byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue))>>8);
            info[3] =(byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)));

            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// SystemCfgs[0].Configs[0].SetValue is cast to int, which drops any fraction, and sent as
        /// two big-endian bytes under CID2 0xA9. Example: 3300 gives 0x0C, 0xE4.
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
               (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue) >> 8),(byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue)
            };
            byte cid2 = 0xA9;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }
        /// <summary>
        /// Uses the same two-byte layout as CalibrationReferenceVoltage, with
        /// SystemCfgs[0].Configs[1] and CID2 0xAD.
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
               (byte)(((int)Instance.SystemCfgs[0].Configs[1].SetValue) >> 8),(byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue)
            };
            byte cid2 = 0xAD;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// The value is cast to int and divided by 10 before the shift, because / binds tighter
        /// than &gt;&gt;. Example: 1234 becomes 123 = 0x007B, sent as 0x00, 0x7B. The integer
        /// division drops the last digit.
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
               (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10),
            };
            byte cid2 = 0xAC;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Uses the same divide-by-10, two-byte layout, from SystemCfgs[1].Configs[1] under CID2
        /// 0xAA. Any value from 0 to 9 is sent as 0.
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
               (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10),
            };
            byte cid2 = 0xAA;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Uses the same divide-by-10 layout, from SystemCfgs[1].Configs[2] under CID2 0xAB.
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
               (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10),
            };
            byte cid2 = 0xAB;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Sends one info byte holding only the low 8 bits of the truncated
        /// SystemCfgs[2].Configs[0] value, so 256 would go out as 0.
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
                (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue),
            };
            byte cid2 = 0xB4;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Sends SystemCfgs[3].Configs[0] as two big-endian bytes, without scaling, under CID2
        /// 0xEE.
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
               (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),(byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue),
            };
            byte cid2 = 0xEE;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Sends one byte from SystemCfgs[4].Configs[0] under CID2 0xA5. Like SetNumberOfBattery,
        /// it keeps only the low 8 bits.
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
                (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue),
            };
            byte cid2 = 0xA5;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds six info bytes from the first three SystemCfgs[5] values. Each is cast to int,
        /// divided by 10 and written high byte first. Example: 10000, 9000 and 500 become 1000, 900
        /// and 50, giving 0x03 0xE8 0x03 0x84 0x00 0x32.
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[6];
            info[0] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8);
            info[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10);
            info[2] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8);
            info[3] =(byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10);
            info[4] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10>> 8);
            info[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10);
        
 
            byte cid2 = 0xA7;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xA6 request with an empty info.
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xA6;
            byte[] command1 = GenCommand(new byte[] {}, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Sends SystemCfgs[6].Configs[0] as two big-endian bytes under CID2 0xBD.
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte[] info = new byte[] {
              (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),(byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue),
            };
            byte cid2 = 0xBD;
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xED request with an empty info.
        /// </summary>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xED;
            byte[] command1 = GenCommand(new byte[] {}, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds five info bytes from BmsCfgs[1]. Configs[0] is multiplied by 1000 and takes two
        /// bytes, Configs[1] is unscaled in two bytes, and Configs[2] is unscaled in one byte (low
        /// 8 bits only). Example: "3.5", "50" and "20" give 0x0D 0xAC 0x00 0x32 0x14. Unlike the
        /// other setters, this one also stores the info array in the SendPack's PACKCOMMAND.
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xAE;
            byte[] info = new byte[5];
            info[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            info[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            info[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            info[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)));
            info[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)));
            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            sendBuffer.PACKCOMMAND = info;
            return sendBuffer;
        }
        /// <summary>
        /// Builds a CID2 0xAF request with an empty info, flagged IsPolling.
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xAF;
            byte[] command1 = GenCommand(new byte[] { }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            sendBuffer.IsPolling = true;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xB1 request with an empty info.
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xB1;
            byte[] command1 = GenCommand(new byte[] { }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds six info bytes in the order year, month, day, hour, minute, second. The year is
        /// stored as its offset from 2000, so only years 2000 to 2255 fit in one byte without
        /// wrapping.
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xB2;
            byte[] info = new byte[6];
            info[0]= (byte)(dateTime.Year-2000);
            info[1]= (byte)(dateTime.Month);
            info[2]= (byte)(dateTime.Day);
            info[3]= (byte)(dateTime.Hour);
            info[4]= (byte)(dateTime.Minute);
            info[5]= (byte)(dateTime.Second);
            byte[] command1 = GenCommand(info, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xB3 request with an empty info.
        /// </summary>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xB3;
            byte[] command1 = GenCommand(new byte[] { }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Uses the same layout as SetSingleHibernateParameter, but takes BmsCfgs[3].Configs[0]
        /// (multiplied by 1000) and Configs[1] (unscaled), under CID2 0xB5.
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xB5;
            byte[] info = new byte[4];
            info[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue)*1000)>>8);
            info[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue)*1000));
            info[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue))>>8);
            info[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)));

            byte[] command1 = GenCommand(info, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xB6 request with an empty info.
        /// </summary>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xB6;
            byte[] command1 = GenCommand(new byte[] { }, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xC1 request with an empty info, flagged IsPolling.
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xC1;
            byte[] command1 = GenCommand(new byte[] {}, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            sendBuffer.IsPolling = true;
            return sendBuffer;
        }

        /// <summary>
        /// Builds a CID2 0xC2 request with an empty info, flagged IsPolling.
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xC2;
            byte[] command1 = GenCommand(new byte[] {}, adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            sendBuffer.IsPolling =true;
            return sendBuffer;
        }

        /// <summary>
        /// Sends SystemCfgs[7].Configs[0].SetStrValue under CID2 0xC3. Encoding.ASCII turns
        /// characters outside ASCII into '?', and a null string makes GetBytes throw.
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xC3;

            var info = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The text goes into a fixed 20-byte field padded with zero bytes. Text longer than 20
            // ASCII bytes is cut to 20.
            var info2= new byte[20];
             var bytes  = System.Text.Encoding.ASCII.GetBytes(info);
             Array.Copy(bytes, 0, info2, 0, Math.Min(bytes.Length, info2.Length));
            byte[] command1 = GenCommand(info2, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }

        /// <summary>
        /// Uses the same padded 20-byte ASCII field as SetBMSProductInformation, filled from
        /// SystemCfgs[7].Configs[1] and sent under CID2 0xC4. Example: a 25-character text keeps
        /// only its first 20 characters.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendBuffer = new SendPack();
            byte cid2 = 0xC4;

            var info = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            var info2 = new byte[20];
            var bytes = System.Text.Encoding.ASCII.GetBytes(info);
            Array.Copy(bytes, 0, info2, 0, Math.Min(bytes.Length, info2.Length));
            byte[] command1 = GenCommand(info2, Instance.Adr, cid2);
            sendBuffer.command = command1;
            sendBuffer.cmd = cid2;
            return sendBuffer;
        }
        #endregion
    }
}
