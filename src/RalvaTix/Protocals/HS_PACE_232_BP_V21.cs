using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// Serial driver for one pack protocol. Requests are built by GenCommand; replies arrive as
    /// ASCII-hex frames that start with '~' (126) and end with CR (13), and are passed on through
    /// the MVVM Light messenger under the token "RegisterCMD".
    /// </summary>
    public partial class HS_PACE_232_BP_V21 : RS232Protocal
    {
        private bool isFF;

        private BMS BMSInstance;

        private int pack;

        public byte[] _surplusByte = new byte[1024];

        private List<RecivePack> recivePacks = new List<RecivePack>();

        private byte PACKCOMMAND = 1;

        public HS_PACE_232_BP_V21(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 1;
            ProtocolVersion = 33;
            CustomSerial = 0;
        }

        /// <summary>
        /// Builds a comma-separated list of localized protection texts, or the "None" text when no
        /// known bit is set. Bits are tested from high to low, so the text order follows the bit
        /// order.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string retStr = "";
            if ((status1 & 0x80) == 128)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 64)
            {
                // Bit 0x40 of status1 means charger reversal when status3 is present and has bit
                // 0x10 set. Otherwise, including when status3 is null, it is reported as short
                // circuit.
                if (status3.HasValue && (status3.Value & 0x10) == 16)
                {
                    retStr = retStr + ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    retStr = retStr + ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & 0x20) == 32)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 16)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 8) == 8)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 4) == 4)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 2) == 2)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 1) == 1)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            if ((status2 & 0x40) == 64)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 32)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 0x10) == 16)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 8) == 8)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 4) == 4)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 2) == 2)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 1) == 1)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            if (!string.IsNullOrEmpty(retStr))
            {
                // This collapses a doubled separator that an empty resource string would leave,
                // and drops the trailing comma.
                retStr = retStr.Replace(",,", ",").TrimEnd(',');
            }
            // If no bit matched, the string is still empty here and is replaced by the localized
            // "None".
            if (retStr == string.Empty)
            {
                retStr = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return retStr;
        }

        /// <summary>
        /// Same pattern as GetProtectStr, for the fault bytes. Bit 0x08 of status5 and bit 0x80 of
        /// status10 add no text.
        /// </summary>
        public string GetFaultStr(byte status5, byte status10)
        {
            string retStr = "";
            if ((status5 & 0x80) == 128)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 0x40) == 64)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 32)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 16)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & 4) == 4)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 2) == 2)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 1) == 1)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if ((status10 & 0x40) == 64)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("BMSLocked") + ",";
            }
            if ((status10 & 0x20) == 32)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            }
            if ((status10 & 0x10) == 16)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            }
            if ((status10 & 8) == 8)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            }
            if ((status10 & 4) == 4)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            }
            if ((status10 & 2) == 2)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            }
            if ((status10 & 1) == 1)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";
            }
            if (!string.IsNullOrEmpty(retStr))
            {
                retStr = retStr.Replace(",,", ",").TrimEnd(',');
            }
            if (retStr == string.Empty)
            {
                retStr = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return retStr;
        }

        /// <summary>
        /// Same pattern for the alarm bytes. Only the low six bits of status8 are mapped.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string retStr = "";
            if ((status8 & 0x20) == 32)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 16)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 8) == 8)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 4) == 4)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 2) == 2)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 1) == 1)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & 0x80) == 128)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 64)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 32)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 16)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 8) == 8)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 4) == 4)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 2) == 2)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 1) == 1)
            {
                retStr = retStr + ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(retStr))
            {
                retStr = retStr.Replace(",,", ",").TrimEnd(',');
            }
            if (retStr == string.Empty)
            {
                retStr = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return retStr;
        }

        /// <summary>
        /// Returns 0 when the port opens and -2 on any exception. The port is configured as 8 data
        /// bits, no parity, one stop bit.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int errorCode = -1;
            try
            {
                base.SerialPort = serialPort;
                base.BaudRate = baudRate;
                // An existing port object that is not open is reused with the given port name.
                // DisConnect sets it to null, so the next Connect creates a new one on the given port name.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(base.SerialPort);
                }
                else if (!_SerialPort.IsOpen)
                {
                    _SerialPort.PortName = base.SerialPort;
                }
                _SerialPort.BaudRate = base.BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                _SerialPort.Open();
                base.IsConnect = true;
                errorCode = 0;
                return errorCode;
            }
            catch (Exception)
            {
                errorCode = -2;
                return errorCode;
            }
        }

        private new void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] tempBytes = new byte[4098];
                // At most 1024 bytes are taken per event. Anything else waiting in the port stays
                // there for the next event.
                int readLen = _SerialPort.Read(tempBytes, 0, 1024);
                if (readLen >= 1)
                {
                    byte[] readBytes = new byte[readLen];
                    Array.Copy(tempBytes, 0, readBytes, 0, readLen);
                    byte[] surplusBytes = new byte[_surplusByte.Length];
                    Array.Copy(_surplusByte, 0, surplusBytes, 0, _surplusByte.Length);
                    // The new chunk is appended to everything buffered since the last send, so a
                    // reply split across several events is rebuilt in order.
                    _surplusByte = new byte[readLen + _surplusByte.Length];
                    Array.Copy(surplusBytes, 0, _surplusByte, 0, surplusBytes.Length);
                    Array.Copy(readBytes, 0, _surplusByte, surplusBytes.Length, readBytes.Length);
                    // A reply is parsed only once the buffer starts with '~' and ends with CR. Any
                    // shorter or unterminated buffer waits for later DataReceived events. 18 is
                    // the 13 header characters plus 4 checksum characters plus the CR.
                    if (_surplusByte.Length >= 18 && _surplusByte[0] == 126 && _surplusByte[_surplusByte.Length - 1] == 13)
                    {
                        // Characters 9..12 hold the 16-bit length field in hex. The low 12 bits
                        // are the info length and the high 4 bits are its check.
                        ushort chkSum = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);
                        byte infoChk = (byte)(chkSum >> 12);
                        // The top nibble of the length field checks its three low nibbles: it is
                        // the two's complement, mod 16, of their sum. Example: length 0x012 gives
                        // 0+1+2 = 3, so the check nibble is (~3 + 1) & 0xF = 0xD and the field
                        // reads "D012".
                        byte chk = (byte)((~(((chkSum & 0xF) + ((chkSum & 0xF0) >> 4) + ((chkSum & 0xF00) >> 8)) % 16)) + 1 & 0xF);
                        if (infoChk != chk)
                        {
                            // A bad length check drops this event silently. The buffer is kept, so
                            // bytes that arrive later are still appended to it.
                            return;
                        }
                        int infoLen = chkSum & 0xFFF;
                        // The info length counts ASCII characters, not decoded bytes, so a full
                        // frame is 18 characters plus the info.
                        if (_surplusByte.Length >= 18 + infoLen)
                        {
                            if (!RS232Protocal.ChkResponseData(_surplusByte))
                            {
                                return;
                            }
                            byte[] responseBytes = new byte[_surplusByte.Length];
                            Array.Copy(_surplusByte, 0, responseBytes, 0, _surplusByte.Length);
                            RecivePack recivePack = new RecivePack(0, new byte[1]);
                            byte[] convertBytes = new byte[responseBytes.Length];
                            responseBytes.CopyTo(convertBytes, 0);
                            if (convertBytes.Length != 0 && convertBytes[0] != 0)
                            {
                                // Characters 3..4 hold the address and 7..8 the field stored as
                                // num, both as hex.
                                byte adr2 = byte.Parse(Encoding.ASCII.GetString(convertBytes, 3, 2), NumberStyles.HexNumber);
                                byte num3 = byte.Parse(Encoding.ASCII.GetString(convertBytes, 7, 2), NumberStyles.HexNumber);
                                ushort len = ushort.Parse(Encoding.ASCII.GetString(convertBytes, 9, 4), NumberStyles.HexNumber);
                                int num4 = chkSum & 0xFFF;
                                recivePack.adr = adr2;
                                recivePack.num = num3;
                                recivePack.len = len;
                                recivePack.InfoLen = num4;
                                byte[] CMDBytes = new byte[1024];
                                // The info text sits between the 13 header characters and the 5
                                // trailing characters (4 checksum digits plus CR).
                                string str = Encoding.ASCII.GetString(convertBytes, 13, convertBytes.Length - 13 - 5);
                                // Two hex characters make one byte. An odd trailing character is
                                // dropped.
                                CMDBytes = new byte[str.Length / 2];
                                for (int i = 0; i < str.Length / 2; i++)
                                {
                                    try
                                    {
                                        // A pair that is not valid hex leaves that byte as 0 and
                                        // does not stop the decode.
                                        CMDBytes[i] = byte.Parse(str.Substring(2 * i, 2), NumberStyles.HexNumber);
                                    }
                                    catch
                                    {
                                    }
                                }
                                recivePack.Bytes = CMDBytes;
                            }
                            if (recivePack.InfoLen >= 0)
                            {
                                // Listeners registered for RecivePack with the token "RegisterCMD"
                                // receive every accepted frame.
                                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(recivePack, "RegisterCMD");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns 0 on success and -2 if Close throws. The port reference is cleared in both
        /// cases.
        /// </summary>
        public override int DisConnect()
        {
            int errorCode = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    base.IsConnect = false;
                }
                errorCode = 0;
            }
            catch (Exception)
            {
                errorCode = -2;
            }
            _SerialPort = null;
            return errorCode;
        }

        /// <summary>
        /// Returns 0 when the message was written, -1 when no open port exists, and -2 when the
        /// write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int errorCode = -1;
            try
            {
                // The receive buffer is emptied before every write, so only bytes that arrive
                // after this request can form its reply.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    errorCode = 0;
                    return errorCode;
                }
                errorCode = -1;
                return errorCode;
            }
            catch (Exception)
            {
                errorCode = -2;
                return errorCode;
            }
        }

        public override SendPack GetPACKAnalog(byte adr, byte command = 1)
        {
            SendPack sendPack = new SendPack();
            // The one-byte payload is also kept in the shared PACKCOMMAND field, which every
            // builder that writes it overwrites.
            PACKCOMMAND = command;
            // Command 66. It is marked as a polling request, as are the alarm, full-parameter,
            // version and product reads.
            byte cmd = 66;
            byte[] message = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[1] { PACKCOMMAND };
            return sendPack;
        }

        public override SendPack GetPACKAlarms(byte adr, byte command = 1)
        {
            SendPack sendPack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 68;
            byte[] message = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[1] { PACKCOMMAND };
            sendPack.IsPolling = true;
            return sendPack;
        }

        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 144;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sendPack = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cmd = 153;
            byte[] message = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            // true sends 0 and false sends 1. The same mapping is used for the discharge MOSFET.
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte cmd = 154;
            byte[] message = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 155;
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte[] message = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 156;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 160;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 161;
            // The record number is sent big-endian in two bytes. For example, 300 becomes
            // 0x01,0x2C. Values above 65535 keep only their low 16 bits.
            byte[] command = new byte[2]
            {
            (byte)(No >> 8),
            (byte)No
            };
            byte[] message = GenCommand(command, adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 164;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 168;
            // The first setting is parsed as a decimal with the current culture and scaled by
            // 1000. For example, "3.2" becomes 3200, sent as 0x0C,0x80. The second setting is sent
            // as a truncated integer. Text that does not parse throws a FormatException from here.
            byte[] bytes = new byte[4]
            {
            (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0) >> 8),
            (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0),
            (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8),
            (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)
            };
            byte[] message = GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // The set value is truncated to an int and sent big-endian. Only its low 16 bits
            // survive.
            byte[] command = new byte[2]
            {
            (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
            (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue
            };
            byte cmd = 169;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] command = new byte[2]
            {
            (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
            (byte)(int)Instance.SystemCfgs[0].Configs[1].SetValue
            };
            byte cmd = 173;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // The set value is divided by 10 with integer truncation before sending. For example,
            // 12500 becomes 1250, sent as 0x04,0xE2. The other current calibrations use the same
            // scaling.
            byte[] command = new byte[2]
            {
            (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
            (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10)
            };
            byte cmd = 172;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] command = new byte[2]
            {
            (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
            (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10)
            };
            byte cmd = 170;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] command = new byte[2]
            {
            (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
            (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10)
            };
            byte cmd = 171;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // One byte, so values above 255 keep only their low 8 bits.
            byte[] command = new byte[1] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cmd = 180;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] command = new byte[2]
            {
            (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
            (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue
            };
            byte cmd = 238;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] command = new byte[1] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte cmd = 165;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Three capacity values, each divided by 10 and sent as two big-endian bytes, in
            // config order.
            byte[] command = new byte[6]
            {
            (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8),
            (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10),
            (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8),
            (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10),
            (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8),
            (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10)
            };
            byte cmd = 167;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 166;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] command = new byte[2]
            {
            (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
            (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue
            };
            byte cmd = 189;
            byte[] message = GenCommand(command, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 237;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 174;
            // A scaled-by-1000 value in two bytes, then an integer in two bytes, then one single
            // byte. All are parsed from the text settings with the current culture.
            byte[] bytes = new byte[5]
            {
            (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0) >> 8),
            (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0),
            (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8),
            (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue),
            (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)
            };
            byte[] message = GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 175;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 177;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 178;
            // The year is sent as an offset from 2000 in one byte, so years outside 2000–2255
            // wrap. The other fields are sent as plain byte values.
            byte[] command = new byte[6]
            {
            (byte)(dateTime.Year - 2000),
            (byte)dateTime.Month,
            (byte)dateTime.Day,
            (byte)dateTime.Hour,
            (byte)dateTime.Minute,
            (byte)dateTime.Second
            };
            byte[] message = GenCommand(command, adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 179;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 181;
            // Same layout as the hibernate parameters: a value scaled by 1000, then an integer,
            // each big-endian in two bytes.
            byte[] bytes = new byte[4]
            {
            (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0) >> 8),
            (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0),
            (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8),
            (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)
            };
            byte[] message = GenCommand(bytes, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 182;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 193;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 194;
            byte[] message = GenCommand(new byte[0], adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 195;
            string sn = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The serial number field is always 20 bytes. Shorter text is padded with zero bytes
            // and longer text is cut at 20. Non-ASCII characters are encoded as '?'.
            byte[] snByte = new byte[20];
            // A null serial number makes GetBytes throw an ArgumentNullException.
            byte[] bytes = Encoding.ASCII.GetBytes(sn);
            Array.Copy(bytes, 0, snByte, 0, Math.Min(bytes.Length, snByte.Length));
            byte[] message = GenCommand(snByte, Instance.Adr, cmd);
            sendPack.command = message;
            sendPack.cmd = cmd;
            return sendPack;
        }
    }
}
