/*
 * Builds request frames for a battery management system spoken to over a serial port, reassembles
 * and checks the reply frames, and turns status bytes into localized text. Each request builder
 * packs its arguments or configuration values into a payload, passes it with an address and a CID2
 * code to GenCommand, and returns the frame in a SendPack together with that code. SendMessage
 * empties the shared receive buffer _surplusByte and writes a frame to the open port.
 * DataReceive_Method then appends incoming bytes to that buffer until a whole frame passes its
 * checks, decodes the hex-text payload into a RecivePack and broadcasts it on the default
 * Messenger under the token "RegisterCMD". Connect has to succeed before SendMessage writes
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V24 : RS232Protocal
    {
        bool isFF;
        private BMS BMSInstance;
        private int pack;
        /// <summary>
        /// Holds the reply bytes received since the last SendMessage. DataReceive_Method grows it
        /// with each chunk it reads, and SendMessage replaces it with an empty array. It is public
        /// and replaced rather than edited in place, so readers holding the old reference do not
        /// see later bytes.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Shared by every builder that takes a command byte, and overwritten on each call. It
        /// therefore holds the value of the most recently built request, not one value per
        /// SendPack.
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        /// <summary>
        /// Stores the BMS and sets the base-class protocol identification values used by this
        /// protocol.
        /// </summary>
        public HS_PACE_232_BP_V24(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 0x01;
            ProtocolVersion = 0x24;
            CustomSerial = 0;
        }

        /// <summary>
        /// Joins the resource strings of every set protection bit with commas, testing status1 from
        /// bit 0x80 down and then status2. For example, status1 = 0x81 and status2 = 0 give
        /// "ChargerHighVoltage,CellOVP" (as their resource texts). Bit 0x80 of status2 is not
        /// tested.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string str = "";

            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")+",";
            }

            // Bit 0x40 of status1 is shared by two conditions. It reads as reversed charger
            // connection only when status3 is present and has bit 0x10 set; otherwise, including
            // when status3 is null, it reads as SCP.
            if ((status1 & 0x40) == 0x40)
            {
                if (status3.HasValue)
                {
                    if ((status3.Value & 0x10) == 0x10)
                    {
                        //反接
                        str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed")+",";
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
            // Every entry adds a trailing comma. Replacing ",," covers resource texts that already
            // end in a comma, and TrimEnd drops the last separator.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            // With no bit set, the result is the "None" resource instead of an empty string.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// Uses the same comma-joining scheme as GetProtectStr for fault bits. Bit 0x08 of status5
        /// and bits 0xC0 of status10 are not tested, so they never add text.
        /// </summary>
        public string GetFaultStr(byte status5, byte status10)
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
        /// Uses the same comma-joining scheme for warning-level alarms. In status8 only bits 0x01
        /// to 0x20 are tested; all eight bits of status9 are tested.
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
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;

        }
        /// <summary>
        /// Returns 0 once the port is open, or -2 if setting a property or Open throws. IsConnect
        /// is set only on success, so a failed Connect leaves it unchanged.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int resp = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // A port object left from an earlier Connect is reused with the given name.
                // DisConnect sets it to null, so the next Connect creates a fresh one.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                // The line settings are fixed at no parity, one stop bit and 8 data bits; only the
                // port name and baud rate come from the caller.
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;

                // The handler is attached once per port object, including when an existing port
                // object is reused.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                _SerialPort.Open();
                IsConnect = true;
                resp = 0;
            }
            catch (Exception ex)
            {
                resp = -2;
            }
            return resp;
        }

        /// <summary>
        /// Runs on the serial port's event thread each time bytes arrive. It returns silently until
        /// the accumulated buffer holds one complete, valid frame, and each later chunk re-checks
        /// the whole buffer from the start. Any exception, such as a non-hex length field, is
        /// swallowed, so a bad frame is simply dropped.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] buffer = new byte[4098];
                // At most 1024 bytes are taken per event; any remaining bytes are read on a later
                // DataReceived event.
                int recvLen = _SerialPort.Read(buffer, 0, 1024);
                if (recvLen < 1)
                {
                    return;
                }
                byte[] tmpBuffer = new byte[recvLen];
                Array.Copy(buffer, 0, tmpBuffer, 0, recvLen);

                // The buffer is grown by copying the old contents and then appending the new
                // chunk, so bytes keep their arrival order across events.
                byte[] surplusByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, surplusByte, 0, _surplusByte.Length);
                _surplusByte = new byte[recvLen + _surplusByte.Length];
                Array.Copy(surplusByte, 0, _surplusByte, 0, surplusByte.Length);
                Array.Copy(tmpBuffer, 0, _surplusByte, surplusByte.Length, tmpBuffer.Length);

                // 18 bytes is the smallest complete frame: 13 header bytes before the payload plus
                // 5 trailing bytes.
                if (_surplusByte.Length < 18)
                {
                    return;
                }
                // Bytes 9 to 12 are four ASCII hex digits. The low 12 bits give the payload length
                // in characters, and the top nibble is a check on those 12 bits.
                ushort lenInfo = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);
                byte asciiSum = (byte)(lenInfo >> 12);
                // The check nibble is the two's complement of the sum of the three low nibbles,
                // kept to 4 bits. For a length of 0x012 the nibbles sum to 3, ~3 + 1 = -3, and -3
                // & 0x0F = 0xD, so a valid field reads "D012". A length of 0 gives check 0.
                byte chkSum = (byte)(~(((lenInfo & 0xF) + ((lenInfo & 0xF0) >> 0x04) + ((lenInfo & 0x0F00) >> 8)) % 16) + 0x01 & 0x0F);

                // A mismatch returns without clearing the buffer, so the same bytes are checked
                // again when more data arrives.
                if (asciiSum != chkSum)
                {
                    return;
                }

                int length = (lenInfo & 0xFFF);

                // Waits until the buffer holds at least the header, the declared payload and the
                // trailer.
                if (_surplusByte.Length < 18 + length)
                {
                    return;
                }

                // The frame must start with 0x7E and the buffer must end with 0x0D. If the buffer
                // ends mid-frame, the method returns and waits for the next chunk.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }


                // The whole buffer must also pass ChkResponseData before it is decoded.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }

                byte[] ResponseDatas = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, ResponseDatas, 0, _surplusByte.Length);

                RecivePack pack = new RecivePack(0x00, new Byte[1]);
                byte[] data = new byte[ResponseDatas.Length];
                ResponseDatas.CopyTo(data, 0);
                if (data.Length != 0 && data[0] != 0x00)
                {
                    // The address is the two hex characters at offsets 3 and 4, and the command is
                    // the two at offsets 7 and 8.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(data, 3, 2), NumberStyles.HexNumber);
                    byte command = byte.Parse(Encoding.ASCII.GetString(data, 7, 2), NumberStyles.HexNumber);
                    ushort lenTmp = ushort.Parse(Encoding.ASCII.GetString(data, 9, 4), NumberStyles.HexNumber);
                    int InfoLen = (lenInfo & 0xFFF);

                    pack.adr = adr;
                    pack.num = command;
                    pack.len = lenTmp;
                    pack.InfoLen = InfoLen;
                    byte[] ResponseData = new byte[1024];
                    // The payload runs from offset 13 up to the last five bytes of the buffer, so
                    // its size comes from the buffer length, not from the length field. Each pair
                    // of hex characters becomes one byte; for example "0C80" becomes 0x0C, 0x80.
                    string payload = Encoding.ASCII.GetString(data, 13, data.Length - 18);
                    ResponseData = new byte[payload.Length / 2];
                    for (int i = 0; i < (payload.Length / 2); i++)
                    {
                        // A pair that is not valid hex is skipped and its byte stays 0, so
                        // decoding continues with the rest of the payload.
                        try
                        {
                            ResponseData[i] = byte.Parse(payload.Substring(2 * i, 2), NumberStyles.HexNumber);
                        }
                        catch
                        {
                        }
                    }
                    pack.Bytes = ResponseData;
                }
                if (pack.InfoLen >= 0)
                {
                    // Listeners registered for RecivePack with the "RegisterCMD" token receive the
                    // decoded reply.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(pack, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns 0 when there is no port or the port closes cleanly, and -2 if Close throws. The
        /// port reference is set to null in every case, so the next Connect builds a new
        /// SerialPort.
        /// </summary>
        public override int DisConnect()
        {
            int resp = -1;
            try
            {
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        _SerialPort.Close();
                        IsConnect = false;
                    }
                }
                resp = 0;
            }
            catch (Exception ex)
            {
                resp = -2;
            }
            _SerialPort = null;
            return resp;
        }

        /// <summary>
        /// Returns 0 after a write, -1 when the port is missing or closed, and -2 if Write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int resp = -1;
            try
            {
                // The buffer is emptied before the write. Reply bytes that arrive during or just
                // after the write are then kept, and leftovers from an earlier exchange cannot
                // merge with the new reply.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    resp = 0;
                }
                else
                {
                    resp = -1;
                }
            }
            catch (Exception ex)
            {
                resp = -2;
            }
            return resp;
        }

        /// <summary>
        /// Builds a request with CID2 0x42 and a one-byte payload holding command, which defaults
        /// to 0x01. IsPolling is set on the pack, and the command byte is also copied into
        /// pack.PACKCOMMAND.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte CID2 = 0x42;
            byte[] Command = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        /// <summary>
        /// Same layout as GetPACKAnalog, with CID2 0x44.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte CID2 = 0x44;
            byte[] Command = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// Builds a request with CID2 0x90 and an empty payload; IsPolling is not set.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0x90;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// The ControlCategory value is cast to one byte and sent as the only payload byte with
        /// CID2 0x99.
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = (byte)category;
            byte CID2 = 0x99;
            byte[] Command = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }


        /// <summary>
        /// Sends a single byte: true becomes 0x00 and false becomes 0x01.
        /// </summary>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte CID2 = 0x9A;
            byte[] Command = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;

            return pack;
        }

        /// <summary>
        /// Uses the same true-to-0x00, false-to-0x01 mapping as ChargingMOSFETControl, with CID2
        /// 0x9B.
        /// </summary>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] Command = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Builds a request with an empty payload and CID2 0x9C.
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0x9C;
            byte[] payload = new byte[] {  };
            byte[] Command = GenCommand(payload, adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xA0;
            byte[] payload = new byte[] {  };
            byte[] Command = GenCommand(payload, adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// The record number is sent big-endian in two bytes; only its low 16 bits are used. For
        /// example, No = 300 gives 0x01, 0x2C.
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xA1;
            byte[] payload = new byte[] {
                (byte)(No >> 8),(byte)(No)
            };
            byte[] Command = GenCommand(payload, adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xA4;
            byte[] payload = new byte[] {  };
            byte[] Command = GenCommand(payload, adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Reads BmsCfgs[3].Configs[2] and [3] as text. The first is multiplied by 1000 and the
        /// second is truncated to an integer; each is sent big-endian in 16 bits. For example,
        /// "3.2" becomes 3200, sent as 0x0C, 0x80. double.Parse uses the current culture, so the
        /// decimal separator must match it, and text that does not parse throws.
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xA8;
            byte[] payload = new byte[] {
                (byte)(((int)((double.Parse( Instance.BmsCfgs[3].Configs[2].NewValue)*1000))>>8)),
                (byte)((int)((double.Parse( Instance.BmsCfgs[3].Configs[2].NewValue)*1000))) ,


                (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)))>>8 ),
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue))),

             
            };
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// SystemCfgs[0].Configs[0].SetValue is cast to int and sent as two big-endian bytes; any
        /// bits above 16 are dropped.
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue>>8 ),
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue)
            };
            byte CID2 = 0xA9;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Uses the same two-byte big-endian layout as CalibrationReferenceVoltage, taken from
        /// SystemCfgs[0].Configs[1], with CID2 0xAD.
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue>>8 ),
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue)
            };
            byte CID2 = 0xAD;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// The value is truncated to int and then integer-divided by 10 before being split into two
        /// big-endian bytes. For example, 1500 becomes 150, sent as 0x00, 0x96, and 1234.9 becomes
        /// 123.
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue/10)>>8 ),
                (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue/10))
            };
            byte CID2 = 0xAC;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Uses the same int-then-divide-by-10 scaling as CalibrationChargingCurrent, taken from
        /// SystemCfgs[1].Configs[1], with CID2 0xAA.
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue/10)>>8 ),
                (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue/10))
            };
            byte CID2 = 0xAA;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Uses the same divide-by-10 scaling, taken from SystemCfgs[1].Configs[2], with CID2 0xAB.
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue/10)>>8 ),
                (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue/10))
            };
            byte CID2 = 0xAB;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Sent as a single byte, so only the low 8 bits of the value survive; for example, 256 is
        /// sent as 0.
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue)
            };
            byte CID2 = 0xB4;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Sends the integer part of SystemCfgs[3].Configs[0] as two big-endian bytes with CID2
        /// 0xEE.
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue>>8 ),
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue)
            };
            byte CID2 = 0xEE;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Sends a single byte with CID2 0xA5; values above 255 keep only their low 8 bits.
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue)
            };
            byte CID2 = 0xA5;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Sends the three values of SystemCfgs[5], each truncated, divided by 10 and written as
        /// two big-endian bytes, in config order, for a 6-byte payload. The cast binds before the
        /// division and the division before the shift.
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10>>8 ),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10>>8 ),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10>>8 ),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10)
            };
            byte CID2 = 0xA7;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }


        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xA6;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }


        /// <summary>
        /// Sends the integer part of SystemCfgs[6].Configs[0] as two big-endian bytes with CID2
        /// 0xBD.
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] payload = new byte[] {
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue>>8 ),
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue)
            };
            byte CID2 = 0xBD;
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xED;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Sends BmsCfgs[1] as five bytes: Configs[0] times 1000 in 16 bits, Configs[1] truncated
        /// to 16 bits, and Configs[2] truncated to one byte. All three are parsed as text with the
        /// current culture.
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xAE;
            byte[] payload = new byte[] {
                (byte)(((int)((double.Parse( Instance.BmsCfgs[1].Configs[0].NewValue)*1000))>>8)),
                (byte)((int)((double.Parse( Instance.BmsCfgs[1].Configs[0].NewValue)*1000))) ,


                (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)))>>8 ),
                (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue))),


                (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)),
            };
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Unlike most read requests here, this pack is marked IsPolling.
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xAF;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            pack.IsPolling = true;
            return pack;
        }
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xB1;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Each field takes one byte, with the year sent as its offset from 2000. Years outside
        /// 2000 to 2255 wrap modulo 256.
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xB2;
            byte[] payload = new byte[] {
                (byte)(dateTime.Year-2000),
                (byte)(dateTime.Month),
                (byte)(dateTime.Day),
                (byte)(dateTime.Hour),
                (byte)(dateTime.Minute),
                (byte)(dateTime.Second)
            };
            byte[] Command = GenCommand(payload, adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xB3;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Uses the same two-value layout as SetSingleHibernateParameter (first value times 1000,
        /// second truncated, both 16-bit big-endian), but reads BmsCfgs[3].Configs[0] and [1] and
        /// uses CID2 0xB5.
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xB5;
            byte[] payload = new byte[] {
                (byte)(((int)((double.Parse( Instance.BmsCfgs[3].Configs[0].NewValue)*1000))>>8)),
                (byte)((int)((double.Parse( Instance.BmsCfgs[3].Configs[0].NewValue)*1000))) ,


                (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)))>>8 ),
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue))),

             
            };
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xB6;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// This request and GetProductInformation are both marked IsPolling.
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xC1;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xC2;
            byte[] Command = GenCommand(new byte[] { }, adr, CID2);

            pack.command = Command;
            pack.cmd = CID2;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// The text is ASCII-encoded into a fixed 20-byte payload. Shorter text is padded with zero
        /// bytes, longer text is cut at 20 bytes, and characters outside ASCII become '?'. A null
        /// string makes Encoding.ASCII.GetBytes throw.
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xC3;
            string str = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] payload = new byte[20];
            byte[] stringByte = Encoding.ASCII.GetBytes(str);
            Array.Copy(stringByte, 0, payload, 0, Math.Min(stringByte.Length, payload.Length));
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }

        /// <summary>
        /// Same 20-byte ASCII layout as SetBMSProductInformation, taken from
        /// SystemCfgs[7].Configs[1], with CID2 0xC4.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CID2 = 0xC4;
            string str = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] payload = new byte[20];
            byte[] stringByte = Encoding.ASCII.GetBytes(str);
            Array.Copy(stringByte, 0, payload, 0, Math.Min(stringByte.Length, payload.Length));
            byte[] Command = GenCommand(payload, Instance.Adr, CID2);
            pack.command = Command;
            pack.cmd = CID2;
            return pack;
        }
    }
}
