/*
 * Drives a BMS over a serial port and turns its replies into RecivePack messages. Connect opens
 * the port at 8 data bits, no parity and one stop bit and hooks DataReceive_Method. The builder
 * methods each turn a command code and payload into a SendPack through GenCommand, and SendMessage
 * writes the built bytes. SendMessage empties the shared _surplusByte buffer before every write.
 * DataReceive_Method appends each incoming chunk to that buffer until a whole frame is there,
 * checks its header, decodes the ASCII-hex info field and publishes the result through the MVVM
 * Light Messenger under the token "RegisterCMD", so a second SendMessage before a reply completes
 * discards what has arrived of it.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// NS RS485协议
    /// </summary>
    public partial class EM_PACE_RS485_NS_V106 : RS485Protocal
    {
        private bool isFF = false;
        private Model.BMS BMSInstance;
        private int pack = 0;
        /// <summary>
        /// Receive accumulator shared by SendMessage and DataReceive_Method. It starts as 1024 zero
        /// bytes, SendMessage replaces it with an empty array before each write, and each received
        /// chunk reallocates it with the chunk appended. Because it is replaced rather than filled
        /// in place, its Length is always the number of bytes gathered.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Payload byte of the most recent builder call that set it (analog, alarms, control,
        /// MOSFET control). It is instance state, so a later builder call overwrites the value left
        /// by an earlier one.
        /// </summary>
        private byte PACKCOMMAND = (byte)1;
        /// <summary>
        /// Records the BMS instance and the protocol identifiers; no port is touched until Connect.
        /// </summary>
        public EM_PACE_RS485_NS_V106(Model.BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 5;
            ProtocolVersion = 22;
            CustomSerial = 0;
        }

        /// <summary>
        /// Maps set bits of status1 and status2 to localized protection names, tested from the
        /// highest bit down, and joins them with commas. status3 is read only to choose the text
        /// for status1 bit 6. Bit 7 of status2 maps to no text. Example: status1 = 0x41, status2 =
        /// 0, status3 = 0x10 gives the ChargerInversed text, then the CellOVP text.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            var message = "";
            if ((status1 & 128) == 128)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            // Bit 6 is reported as a reversed charger when status3 is given and has bit 4 set, and
            // as a short circuit otherwise, including when status3 is null.
            if ((status1 & 64) == 64)
            {
                if (status3 != null && (status3 & 16) == 16)
                {
                    message += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    message += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & 32) == 32)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 16) == 16)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 8) == 8)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 4) == 4)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 2) == 2)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 1) == 1)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }

            if ((status2 & 64) == 64)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 32) == 32)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 16) == 16)
            {
                message += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 8) == 8)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 4) == 4)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 2) == 2)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 1) == 1)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            // Every appended name is followed by a comma, so the trailing one is trimmed. A
            // resource that resolves to an empty string would leave ",,", which is collapsed
            // first.
            if (!string.IsNullOrEmpty(message))
            {
                message = message.Replace(",,", ",").TrimEnd(',');
            }
            // No set bits, or only names that resolved to empty text, yield the localized None
            // text instead of an empty string.
            if (message == string.Empty)
            {
                message = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return message;
        }

        /// <summary>
        /// Same joining scheme as GetProtectStr for a single fault byte. Bit 3 (value 8) maps to no
        /// text.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string message = "";
            if ((status5 & 128) == 128)
            {
                message += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 64) == 64)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 32) == 32)
            {
                message += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 16) == 16)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & 4) == 4)
            {
                message += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 2) == 2)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 1) == 1)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if (!string.IsNullOrEmpty(message))
            {
                message = message.Replace(",,", ",").TrimEnd(',');
            }
            if (message == string.Empty)
            {
                message = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return message;
        }

        /// <summary>
        /// Same joining scheme for the alarm bytes. Bits 7 and 6 of status8 map to no text; all
        /// eight bits of status9 are mapped.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string message = "";
            if ((status8 & 32) == 32)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 16) == 16)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 8) == 8)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 4) == 4)
            {
                message += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 2) == 2)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 1) == 1)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }

            if ((status9 & 128) == 128)
            {
                message += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 64) == 64)
            {
                message += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 32) == 32)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 16) == 16)
            {
                message += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 8) == 8)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 4) == 4)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 2) == 2)
            {
                message += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 1) == 1)
            {
                message += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(message))
            {
                message = message.Replace(",,", ",").TrimEnd(',');
            }
            if (message == string.Empty)
            {
                message = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return message;
        }

        /// <summary>
        /// Returns 0 once the port is open and -2 if any step throws; the initial -1 is never
        /// returned. IsConnect is set only after Open succeeds.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int rslt = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // A null port object is created here; an existing closed one is reused with the
                // new name. An open one keeps its name, and the later Open call on it throws, so
                // Connect returns -2.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(this.SerialPort);
                }
                else if (!_SerialPort.IsOpen)
                {
                    _SerialPort.PortName = this.SerialPort;
                }
                _SerialPort.BaudRate = this.BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is removed before it is added, so calling Connect again on a reused
                // port object still leaves it attached only once.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                _SerialPort.Open();
                this.IsConnect = true;
                rslt = 0;
            }
            catch (Exception ex)
            {
                rslt = -2;
            }
            return rslt;
        }

        /// <summary>
        /// Runs for each DataReceived event of the port. It appends the new bytes to _surplusByte
        /// and returns early, keeping them, until a complete frame is present. A frame is read as:
        /// 0x7E at byte 0, a two-character hex address at 3-4, two hex characters at 7-8, a
        /// four-character hex length word at 9-12, the info field, four characters before a closing
        /// 0x0D. Any exception, such as a non-hex character in a parsed field, is swallowed and the
        /// frame is dropped.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                Byte[] tmpBt1 = new byte[4098];
                // At most 1024 bytes are taken per event; the rest stays in the port and raises
                // further events.
                int count = _SerialPort.Read(tmpBt1, 0, 1024);
                if (count < 1) return;
                Byte[] rBt = new Byte[count];

                Array.Copy(tmpBt1, 0, rBt, 0, count);
                Byte[] temp1 = new Byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, temp1, 0, _surplusByte.Length);

                // The new buffer is old length plus count, with the old bytes first and the new
                // chunk after them.
                _surplusByte = new byte[count + _surplusByte.Length];

                Array.Copy(temp1, 0, _surplusByte, 0, temp1.Length);

                Array.Copy(rBt, 0, _surplusByte, temp1.Length, rBt.Length);
                // 18 bytes is the frame with an empty info field: one start byte, twelve header
                // characters, four trailing characters and the 0x0D.
                if (_surplusByte.Length < 18)
                {
                    return;
                }
                // The length word's top nibble is a check of its lower three nibbles, and the
                // lower twelve bits give the info length in characters.
                var LCHKSUM = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                //LENID计算错误则认为无效帧
                byte LCHKSUM_check = (byte)(LCHKSUM >> 12);
                // The check nibble is the two's complement of the sum of the three low nibbles,
                // modulo 16. Example: LENGTH 0x012 sums to 0+1+2 = 3, (~3 + 1) & 0xF = 0xD, so a
                // valid word is "D012". A mismatch drops the frame without clearing the buffer.
                byte LCHKSUM_get = (byte)(~((((LCHKSUM & 0x000f) + ((LCHKSUM & 0x00f0) >> 4) + ((LCHKSUM & 0x0f00) >> 8)) % 0x10)) + 0x01 & 0x0F);
                if (LCHKSUM_check != LCHKSUM_get)
                {
                    return;
                }
                var LENGTH = (int)(LCHKSUM & 0x0fff);
                // Not all info characters have arrived yet; the bytes stay buffered for the next
                // event.
                if (_surplusByte.Length < (18 + LENGTH))
                {
                    return;
                }
                // The whole buffer is treated as one frame, so the last buffered byte must be the
                // 0x0D. If it is not, the method waits for more bytes.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }
                //校验完成提取数据
                byte num, DLEN;
                UInt16 Numberinfo;
                // A frame that ChkResponseData rejects is dropped and nothing is published.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }
                var _buff = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _buff, 0, _surplusByte.Length);
                RecivePack reciveArg = new RecivePack(0, new byte[1]);
                byte[] array2 = new byte[_buff.Length];
                _buff.CopyTo(array2, 0);
                // Both tests hold for any frame that gets here, because byte 0 was already checked
                // to be 0x7E.
                if (array2.Length > 0 && array2[0] > 0)
                {
                    // Byte fields are moved as is: the address goes to adr, the characters at 7-8
                    // go to num, the whole length word (check nibble included) goes to len, and
                    // its low twelve bits go to InfoLen.
                    num = Byte.Parse(Encoding.ASCII.GetString(array2, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    DLEN = Byte.Parse(Encoding.ASCII.GetString(array2, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    Numberinfo = UInt16.Parse(Encoding.ASCII.GetString(array2, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    var infoLen = (int)(LCHKSUM & 0x0fff);
                    reciveArg.adr = num;
                    reciveArg.num = DLEN;
                    reciveArg.len = Numberinfo;
                    reciveArg.InfoLen = (int)(LCHKSUM & 0x0fff);
                    byte[] buffers = new byte[1024];


                    // The info field is taken from the actual buffer length, skipping the 13
                    // header characters and the last 5 bytes, not from LENGTH. Any extra bytes
                    // that passed the checks are therefore decoded too.
                    string recIdSet = (Encoding.ASCII.GetString(array2, 13, array2.Length - 18));

                    buffers = new byte[recIdSet.Length / 2];
                    // Each pair of hex characters becomes one byte, for example "0A1F" gives 0x0A,
                    // 0x1F. An odd last character is ignored.
                    for (int iLoop = 0; iLoop < (recIdSet.Length / 2); iLoop++)
                    {
                        try
                        {
                            // A pair that is not valid hex leaves 0 in its byte and decoding goes
                            // on.
                            buffers[iLoop] = Byte.Parse(recIdSet.Substring(2 * iLoop, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }
                    }
                    reciveArg.Bytes = buffers.ToArray();

                }
                if (reciveArg.InfoLen >= 0)
                {
                    // Recipients registered for RecivePack with the token "RegisterCMD" get the
                    // pack. _surplusByte is not cleared here; it is emptied by the next
                    // SendMessage.
                    Messenger.Default.Send<RecivePack>(reciveArg, "RegisterCMD");
                   
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closes the port when it is open and then always drops the port object, so the next
        /// Connect creates a fresh one. Returns 0, or -2 if Close throws. IsConnect is cleared only
        /// when an open port was closed.
        /// </summary>
        public override int DisConnect()
        {
            int rslt = -1;
            try
            {
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        _SerialPort.Close();
                        this.IsConnect = false;
                    }
                }
                rslt = 0;
            }
            catch (Exception ex)
            {
                rslt = -2;
            }
            _SerialPort = null;
            return rslt;
        }

        /// <summary>
        /// Returns 0 after the write, -1 when no port is open, and -2 if the write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int rslt = -1;
            try
            {
                // The buffer is emptied before the write rather than after it, so reply bytes that
                // arrive as soon as the write completes are not thrown away. Any partial frame
                // left from an earlier request is discarded here.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);

                    rslt = 0;
                }
                else
                {
                    rslt = -1;
                }
            }
            catch (Exception ex)
            {
                rslt = -2;
            }
            return rslt;
        }

        /// <summary>
        /// The payload is the single byte command, also stored in PACKCOMMAND. IsPolling marks the
        /// pack as a polled read.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack rslt = new SendPack();
            this.PACKCOMMAND = command;
            byte cmd = 0x42;

            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            rslt.IsPolling = true;
            rslt.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return rslt;
        }

        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack rslt = new SendPack();
            this.PACKCOMMAND = command;
            byte cmd = 0x44;

            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            rslt.PACKCOMMAND = new byte[] { PACKCOMMAND };
            rslt.IsPolling = true;
            return rslt;
        }

        /// <summary>
        /// Builds the 0x90 request with an empty payload. It sets no PACKCOMMAND and no polling
        /// flag.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0x90;
            byte[] bytes = new byte[0];
            byte[] command1 = GenCommand(bytes, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// The enum value of category, cut to a byte, is the one-byte payload.
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack rslt = new SendPack();
            this.PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            rslt.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return rslt;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack rslt = new SendPack();
            // true is sent as 0x00 and false as 0x01. Unlike the control command, rslt.PACKCOMMAND
            // is not set.
            this.PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            byte cmd = 0x9A;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0x9B;
            // Same mapping as the charging MOSFET: true becomes 0x00 and false becomes 0x01.
            this.PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0x9C;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xA0;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// No is sent as two bytes, high byte first. Example: 300 becomes 0x01, 0x2C. Bits above 16
        /// are lost, so 70000 (0x11170) is sent as 0x11, 0x70.
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)//0-65535
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xA1;
            byte[] cmd_data = new byte[2];
            cmd_data[0] = (byte)(No >> 8);
            cmd_data[1] = (byte)(No);
            byte[] command1 = GenCommand(cmd_data, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xA4;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Config texts are parsed with Double.Parse under the current culture. The first value is
        /// scaled by 1000 and truncated, the second only truncated, and each is sent as two bytes
        /// with the high byte first. Example: "2.5" gives 2500 = 0x09C4, sent as 0x09, 0xC4. Text
        /// that does not parse, or a config list that is too short, throws out of this method.
        /// </summary>
        public override SendPack SetSingleHibernateParameter(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xA8;
            byte[] cmd_data = new byte[4];
            cmd_data[0] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            cmd_data[1] = (byte)(int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            cmd_data[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            cmd_data[3] = (byte)(int)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue);
            byte[] command1 = GenCommand(cmd_data, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// SetValue is truncated to int and sent as two bytes, high byte first; only its low 16
        /// bits reach the device.
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte cmd = 0xA9;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack CalibrationTotalVoltage(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };
            byte cmd = 0xAD;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// The current is divided by 10 before it is split, since the cast binds first, then the
        /// division, then the shift. Example: 15000 gives 1500 = 0x05DC, sent as 0x05, 0xDC.
        /// </summary>
        public override SendPack CalibrationChargingCurrent(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte cmd = 0xAC;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Same scaling as the charging current calibration: the value is divided by 10, then sent
        /// as two bytes with the high byte first.
        /// </summary>
        public override SendPack CurrentZeroCalibration(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte cmd = 0xAA;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack CalibrationDisChargingCurrent(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte cmd = 0xAB;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// One byte: only the low 8 bits of the truncated value are sent.
        /// </summary>
        public override SendPack SetNumberOfBattery(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue)
            };
            byte cmd = 0xB4;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Sent as two bytes with the high byte first, with no scaling.
        /// </summary>
        public override SendPack SetCurrentLimitParameters(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue
            };
            byte cmd = 0xEE;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// One byte: only the low 8 bits of the truncated value are sent.
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue
            };
            byte cmd = 0xA5;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Three values, each divided by 10 and sent as two bytes with the high byte first, in
        /// config order, for six bytes in all.
        /// </summary>
        public override SendPack SetPACKCapacityInfo(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10),
            };
            byte cmd = 0xA7;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xA6;

            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Sent as two bytes with the high byte first, with no scaling.
        /// </summary>
        public override SendPack SetNumberOfCharges(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            var datas = new byte[]{
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue
            };
            byte cmd = 0xBD;
            byte[] command1 = GenCommand(datas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xED;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Five payload bytes: the first config scaled by 1000 in two bytes, the second in two
        /// bytes, the third in one byte, each truncated. The payload is also stored in PACKCOMMAND.
        /// Parse failures throw out of the method.
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xAE;
            byte[] sendDatas = new byte[5];
            sendDatas[0] = (byte)((int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            sendDatas[1] = (byte)(int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            sendDatas[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            sendDatas[3] = (byte)(int)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue);
            sendDatas[4] = (byte)(int)Double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);
            byte[] command1 = GenCommand(sendDatas, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            rslt.PACKCOMMAND = sendDatas;
            return rslt;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xAF;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            rslt.IsPolling = true;
            return rslt;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xB1;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Six one-byte fields: year minus 2000, then month, day, hour, minute and second. The byte
        /// casts wrap any year outside 2000 to 2255.
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xB2;
            byte[] sendDatas = new byte[6];
            sendDatas[0] = (byte)(dateTime.Year - 2000);
            sendDatas[1] = (byte)dateTime.Month;
            sendDatas[2] = (byte)dateTime.Day;
            sendDatas[3] = (byte)dateTime.Hour;
            sendDatas[4] = (byte)dateTime.Minute;
            sendDatas[5] = (byte)dateTime.Second;
            byte[] command1 = GenCommand(sendDatas, adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xB3;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Same encoding as SetSingleHibernateParameter, read from the first two configs of the
        /// same group: the first is scaled by 1000, the second is only truncated, and both are sent
        /// high byte first.
        /// </summary>
        public override SendPack SetEqualizationParameters(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xB5;
            byte[] cmd_data = new byte[4];
            cmd_data[0] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            cmd_data[1] = (byte)(int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            cmd_data[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            cmd_data[3] = (byte)(int)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue);
            byte[] command1 = GenCommand(cmd_data, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xB6;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xC1;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            rslt.IsPolling = true;
            return rslt;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xC2;
            byte[] command1 = GenCommand(new byte[0], adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            rslt.IsPolling = true;
            return rslt;
        }

        /// <summary>
        /// A null SetStrValue makes Encoding.ASCII.GetBytes throw, and the exception leaves this
        /// method.
        /// </summary>
        public override SendPack SetBMSProductInformation(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xC3;
            var productName = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The name field is fixed at 20 bytes and padded with zeros. A name longer than 20
            // ASCII bytes is cut to 20. Non-ASCII characters become '?'.
            byte[] cmd_data = new byte[20];
            var productNameBytes = Encoding.ASCII.GetBytes(productName);
            Array.Copy(productNameBytes, 0, cmd_data, 0, Math.Min(productNameBytes.Length, cmd_data.Length));
            byte[] command1 = GenCommand(cmd_data, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }

        /// <summary>
        /// Same fixed 20-byte encoding as the BMS name, taken from the second config of the group
        /// and sent with code 0xC4.
        /// </summary>
        public override SendPack SetPACKProductInformation(Model.BMS Instance)
        {
            SendPack rslt = new SendPack();
            byte cmd = 0xC4;
            var productName = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] cmd_data = new byte[20];
            var productNameBytes = Encoding.ASCII.GetBytes(productName);
            Array.Copy(productNameBytes, 0, cmd_data, 0, Math.Min(productNameBytes.Length, cmd_data.Length));
            byte[] command1 = GenCommand(cmd_data, Instance.Adr, cmd);
            rslt.command = command1;
            rslt.cmd = cmd;
            return rslt;
        }
    }
}
