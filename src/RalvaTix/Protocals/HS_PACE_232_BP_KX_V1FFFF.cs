/*
 * Builds request frames for a battery management system and decodes its replies over an RS-232
 * serial port. Each builder method returns a SendPack holding a GenCommand frame made from a
 * command code, a device address and an optional info payload. Replies arrive through
 * DataReceive_Method. It appends raw bytes to _surplusByte until a full frame has passed the
 * length-word check, the start/end byte test and ChkResponseData, then publishes the decoded
 * RecivePack through the MVVM Light Messenger. SendMessage empties _surplusByte before each write,
 * so the buffer holds only bytes that arrived after the latest request. GetProtectStr, GetFaultStr
 * and GetAlarmStr turn status bytes into localized, comma-separated text.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Timers;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_KX_V1FFFF : RS232Protocal
    {
        private bool isFF;

        private BMS BMSInstance;

        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// Holds the one-byte info value last placed in a request by GetPACKAnalog, GetPACKAlarms,
        /// ControlCommand or either MOSFET builder. Each of those overwrites it, so it only
        /// reflects the most recent call.
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        private int pack = 0;

        /// <summary>
        /// Receive accumulation buffer. It starts as 1024 zero bytes and is replaced by a longer
        /// array on every DataReceived event. Only SendMessage empties it; a frame that has been
        /// published stays here until then.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        /// <summary>
        /// Keeps the BMS instance and sets the protocol serial, version and custom serial values
        /// inherited from RS232Protocal.
        /// </summary>
        public HS_PACE_232_BP_KX_V1FFFF(BMS bms)
        {
            this.BMSInstance = bms;

            this.ProtocolSerial = 0x0003;
            this.ProtocolVersion = 0x10;
            this.CustomSerial = 0xFFFF;
        }

        /// <summary>
        /// Checks the bits of status1 and then status2 from the highest bit down and appends one
        /// localized label plus a comma for each set bit. For example, status1 = 0x81 with status2
        /// = 0 gives the ChargerHighVoltage text, a comma, then the CellOVP text.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            var returnStr = "";

            if ((status1 & 0x80) == 0x80)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }

            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 has two meanings. It is reported as ChargerInversed only
                // when status3 is supplied and has bit 0x10 set. In every other case, including a
                // null status3, it is reported as SCP.
                if (status3 != null)
                {
                    if ((status3 & 0x10) == 0x10)
                    {
                        returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                    }
                    else
                    {
                        returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                    }
                }
                else
                {
                    returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }

            }

            if ((status1 & 0x20) == 0x20)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }

            if ((status1 & 0x10) == 0x10)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }

            if ((status1 & 0x08) == 0x08)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }

            if ((status1 & 0x04) == 0x04)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }

            if ((status1 & 0x02) == 0x02)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }

            if ((status1 & 0x01) == 0x01)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }

            // Bit 0x80 of status2 is not examined, so it never adds a label.
            if ((status2 & 0x40) == 0x40)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }

            if ((status2 & 0x20) == 0x20)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }

            if ((status2 & 0x10) == 0x10)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }

            if ((status2 & 0x08) == 0x08)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }

            if ((status2 & 0x04) == 0x04)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }

            if ((status2 & 0x02) == 0x02)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }

            if ((status2 & 0x01) == 0x01)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }

            if (string.IsNullOrEmpty(returnStr) == false)
            {
                // Collapses doubled commas, for example when a resource lookup returns an empty
                // string, and drops the trailing separator left by the last label.
                returnStr = returnStr.Replace(",,", ",").TrimEnd(',');
            }
            // When no bit matched, the result is the localized None text rather than an empty
            // string, so callers always get something to display.
            if (returnStr == string.Empty)
            {
                returnStr = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return returnStr;
        }

        /// <summary>
        /// Works like GetProtectStr on a single byte, going from bit 0x80 down to 0x01. Bit 0x08 is
        /// not examined, so status5 = 0x08 alone yields the None text.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            var returnStr = "";

            if ((status5 & 0x80) == 0x80)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 0x40) == 0x40)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 0x20)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 0x10)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }

            if ((status5 & 0x04) == 0x04)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 0x02) == 0x02)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if (string.IsNullOrEmpty(returnStr) == false)
            {
                returnStr = returnStr.Replace(",,", ",").TrimEnd(',');
            }

            if (returnStr == string.Empty)
            {
                returnStr = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return returnStr;
        }

        /// <summary>
        /// Works like GetProtectStr on two bytes. Only the low six bits of status8 are examined,
        /// while all eight bits of status9 are. For example, status8 = 0x03 gives the CellUV label
        /// followed by the CellOV label.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            var returnStr = "";

            if ((status8 & 0x20) == 0x20)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x08) == 0x08)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x02) == 0x02)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }

            if ((status9 & 0x80) == 0x80)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 0x40)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 0x20)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 0x10)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 0x08) == 0x08)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x02) == 0x02)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                returnStr = returnStr + ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (string.IsNullOrEmpty(returnStr) == false)
            {
                returnStr = returnStr.Replace(",,", ",").TrimEnd(',');
            }
            if (returnStr == string.Empty)
            {
                returnStr = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return returnStr;
        }

        /// <summary>
        /// Returns 0 after the port opens and -2 if any step throws, for example when the port name
        /// is invalid or the port is in use. IsConnect becomes true only after Open succeeds.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int returnValue = -1;

            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // An existing port object is reused and reconfigured. DisConnect sets the field to
                // null, so the next Connect after it creates a fresh port.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One; //Set the number of stop bits
                _SerialPort.DataBits = 8;
                // Removing the handler before adding it keeps repeated Connect calls from
                // subscribing twice, which would read and parse each arrival twice.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;//Invoke event with DataReceive_Method here
                _SerialPort.Open();
                IsConnect = true;
                returnValue = 0;
            }

            catch (Exception ex)
            {
                // The exception is swallowed; the caller only sees the -2 code.
                returnValue = -2;
            }

            return returnValue;
        }

        /// <summary>
        /// Runs on the serial port's event thread. Each call reads up to 1024 bytes, appends them
        /// to _surplusByte and returns early until the buffer holds one frame that passes every
        /// check. The frame must begin with 0x7e and end with 0x0d, and the fields between are
        /// ASCII hex. It has 13 header bytes, an info section whose character count comes from the
        /// LENGTH word at offset 9, and 5 trailing bytes including the terminator, so a frame is 18
        /// + info length bytes. Exceptions, such as a non-hex LENGTH field, are swallowed, and the
        /// buffered bytes remain.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {

            try
            {
                //Declare a temporary array to store data
                byte[] temByteArray = new byte[4098];

                //Read the data from the serial port at one time
                int length = _SerialPort.Read(temByteArray, 0, 1024);

                //If no data is read, return directly
                if (length < 1)
                {
                    return;
                }

                //Buffer the data retrieved
                byte[] tempbyteArray1 = new byte[length];
                // Only the bytes actually read are kept, so the rest of the 4098-byte scratch
                // array never reaches the buffer.
                Array.Copy(temByteArray, 0, tempbyteArray1, 0, length);

                // Grows the buffer by copying the old contents first and the new bytes after them,
                // which keeps arrival order across several partial reads.
                byte[] temFirst = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, temFirst, 0, _surplusByte.Length);

                _surplusByte = new byte[length + _surplusByte.Length];
                Array.Copy(temFirst, 0, _surplusByte, 0, temFirst.Length);
                Array.Copy(tempbyteArray1, 0, _surplusByte, temFirst.Length, tempbyteArray1.Length);

                //Get surplus_data to ensure that the length of data is sufficient
                if (_surplusByte.Length < 18)
                {
                    //Buffer insufficient data
                    return;
                }

                //Verify the length checksum in the LENGTH field
                ushort LENCHECK = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                // The LENGTH word is four hex characters. The top nibble is a check value and the
                // low 12 bits are the info length. The check must equal the two's complement,
                // modulo 16, of the sum of the three lower nibbles.
                byte chkNote = (byte)(LENCHECK >> 12);
                byte LENN3 = (byte)(((LENCHECK & 0x0f) + ((LENCHECK & 0xf0) >> 4) + ((LENCHECK & 0xf00) >> 8)) % 16);
                // Worked example: an info length of 0x012 has nibbles 2 + 1 + 0 = 3, and (~3 + 1)
                // & 0x0f = 0xD, so the valid word is D012. A zero length needs check nibble 0,
                // giving 0000.
                byte LENERROR = (byte)(~LENN3 + 1 & 0x0f);

                if (chkNote != LENERROR)
                {
                    //Buffer insufficient data
                    return;
                }

                //Wait until the whole information section has arrived
                int infoLen = LENCHECK & 0x0fff;
                // Waits until 18 fixed bytes plus infoLen info characters have been buffered. For
                // example, D012 needs at least 36 bytes.
                if (_surplusByte.Length < 18 + infoLen)
                {
                    //Buffer insufficient data
                    return;
                }

                //Detects the beginning and end of valid data
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0d)
                {
                    // Reached when the first byte is not 0x7e or the last buffered byte is not
                    // 0x0d. A frame is accepted only when the buffer ends exactly on its
                    // terminator.
                    return;
                }

                //Check and calculate remaining data
                if (!ChkResponseData(_surplusByte))
                {
                    // Reached when ChkResponseData rejects the whole buffer. As with every early
                    // return here, the bytes stay buffered until the next SendMessage empties
                    // them.
                    return;
                }

                // The frame is copied before decoding, and the RecivePack starts with a one-byte
                // placeholder payload that the decode below replaces.
                byte[] oldSurplusByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, oldSurplusByte, 0, _surplusByte.Length);
                RecivePack recivePack = new RecivePack(0, new byte[1]);

                #region select oldSurplusByte
                byte[] shortPack = new byte[oldSurplusByte.Length];
                oldSurplusByte.CopyTo(shortPack, 0);

                if (shortPack.Length != 0 && shortPack[0] != 0x00)
                {
                    //Receive data conversion
                    byte adr = byte.Parse(Encoding.ASCII.GetString(shortPack, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    // Header fields are ASCII hex: characters 3–4 give adr (parsed just above),
                    // 7–8 give num and 9–12 give the whole LENGTH word including its check nibble.
                    byte num = byte.Parse(Encoding.ASCII.GetString(shortPack, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort len = ushort.Parse(Encoding.ASCII.GetString(shortPack, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    // InfoLen keeps only the low 12 bits of the LENGTH word, the same value used
                    // for the completeness test above.
                    int infoLen1 = LENCHECK & 0x0fff;

                    recivePack.adr = adr;
                    recivePack.num = num;
                    recivePack.len = len;
                    recivePack.InfoLen = infoLen1;

                    //Information section hexadecimal number and hexadecimal string conversion, generate a new array 
                    byte[] kkByte = new byte[1024];

                    // The info text runs from character 13 up to the 5 trailing bytes, so its
                    // length is the frame length minus 18.
                    var kkStr = Encoding.ASCII.GetString(shortPack, 13, shortPack.Length - 18);
                    // Every two hex characters become one byte; with an odd count the last
                    // character is dropped. For example, info text 0A1F gives the bytes 0x0A and
                    // 0x1F.
                    kkByte = new byte[kkStr.Length / 2];

                    for (int j = 0; j < kkStr.Length / 2; j++)
                    {
                        try
                        {
                            // A pair that is not valid hex is skipped, leaving 0 at that index, so
                            // one bad pair does not discard the rest of the payload.
                            kkByte[j] = byte.Parse(kkStr.Substring(2 * j, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    recivePack.Bytes = kkByte;
                }
                #endregion

                if (recivePack.InfoLen >= 0)
                {
                    // Publishes the decoded pack to Messenger recipients registered for RecivePack
                    // with the token RegisterCMD. Only those recipients see replies parsed here.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<RecivePack>(recivePack, "RegisterCMD");
                }
            }
            catch (Exception ex)
            { //Handling exceptions caused by illegal connectivity during data parsing
            }
        }



        /// <summary>
        /// Returns 0 when the port was closed or was already closed or null, and -2 if Close
        /// throws. When Close throws, IsConnect keeps its previous value.
        /// </summary>
        public override int DisConnect()
        {
            int returnValue = -1;

            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                returnValue = 0;
            }

            catch (Exception ex)
            {
                returnValue = -2;
            }

            // The port reference is dropped on every path, so a later Connect always builds a new
            // SerialPort.
            _SerialPort = null;

            return returnValue;
        }

        /// <summary>
        /// Returns 0 once the bytes are written, -1 when no open port exists and -2 if writing
        /// throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int returnValue = -1;

            try
            {
                // Clearing the receive buffer before writing means any leftover or partial bytes
                // from an earlier exchange cannot be joined onto this request's reply.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    returnValue = 0;
                }
                else
                {
                    returnValue = -1;
                }
            }

            catch (Exception ex)
            {
                returnValue = -2;
            }

            return returnValue;
        }

        /// <summary>
        /// Builds command 0x42 with a one-byte info field, which is command (default 0x01). The
        /// pack is flagged for polling and keeps a copy of that byte in its PACKCOMMAND.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            //All cell data
            SendPack pack = new SendPack();

            PACKCOMMAND = command;

            byte cmd = 0x42;

            byte[] longCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        /// <summary>
        /// Same shape as GetPACKAnalog but with command 0x44, again flagged for polling.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            //Get the alarm information
            SendPack pack = new SendPack();

            PACKCOMMAND = command;

            byte cmd = 0x44;

            byte[] longCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// Command 0x90 has an empty info section; only the address and command code go into the
        /// frame.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            //Get the number of packs
            SendPack pack = new SendPack();

            byte cmd = 0x90;
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;

            return pack;
        }

        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            //Remote ON/OFF control
            SendPack pack = new SendPack();

            // The ControlCategory value is sent as a single info byte, so only its low 8 bits are
            // used.
            PACKCOMMAND = (byte)category;

            byte cmd = 0x99;
            byte[] longCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            //Remote ON/OFF control
            SendPack pack = new SendPack();

            // The flag is inverted on the wire: true sends 0x00 and false sends 0x01. Unlike
            // ControlCommand, this builder does not copy the byte into the pack's PACKCOMMAND.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);

            byte cmd = 0x9a;
            byte[] longCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            //Remote ON/OFF control
            SendPack pack = new SendPack();

            byte cmd = 0x9b;

            // Uses the same inverted mapping as ChargingMOSFETControl (true is 0x00) but with
            // command 0x9b.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] longCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Command 0x9c is sent with an empty info section.
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0x9c;

            //Turn off the BMS
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xa0;

            //Read the hibernate parameters
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xa1;

            //No. 1. 2. N historical records
            byte[] info = new byte[2] { (byte)(No >> 8), (byte)No };
            // The record number goes big-endian into two bytes, so No = 300 becomes 0x01, 0x2C.
            // Values above 65535 keep only their low 16 bits.
            byte[] longCommand = GenCommand(info, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xa4;

            //Restore to default values
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xa8;
            //Set the cell hibernate voltage and hibernate time

            byte[] temByte = new byte[4];
            // The text value in Configs[2] is parsed with the current culture's number format,
            // multiplied by 1000, truncated to int and sent big-endian. For example, 3.2 becomes
            // 3200, sent as 0x0C, 0x80. A value that does not parse throws out of this method.
            temByte[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            temByte[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));

            // The Configs[3] value is truncated to int without scaling and sent as a big-endian
            // 16-bit number.
            temByte[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            temByte[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);

            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xa9;

            //Reference Voltage Calibration
            byte[] temByte = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };

            // The reference value is cast to int and split high byte first. Anything outside
            // 0–65535 keeps only its low 16 bits.
            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xad;

            //Total Voltage Calibration
            byte[] temByte = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xac;

            // The value is cast to int and then divided by 10 using integer division, which drops
            // the last digit before encoding. For example, 12345 becomes 1234, sent as 0x04, 0xD2.
            byte[] temByte = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xaa;

            // Uses the same int-then-divide-by-10 scaling as the charging calibration, but reads
            // SystemCfgs[1].Configs[1] and uses command 0xaa.
            byte[] temByte = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xab;

            //Discharge Current Calibration
            byte[] temByte = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xb4;
            //Set the number of batteries

            byte[] temByte = new byte[1] { (byte)Instance.SystemCfgs[2].Configs[0].SetValue };

            // The battery count travels as one byte, so values above 255 keep only their low 8
            // bits.
            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xee;
            //Set the current limiting parameters


            byte[] temByte = new byte[2] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };

            // The current-limit value is sent unscaled as a big-endian 16-bit number.
            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xa5;

            // The percentage is sent as a single byte after truncation to int.
            byte[] temByte = new byte[1] { (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue) };

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xa7;

            //设置电池包容量相关信息
            byte[] temByte = new byte[6];
            // Three values from SystemCfgs[5] each become (int)value / 10 and are packed high byte
            // first in Configs order, giving a 6-byte payload.
            temByte[0] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8);
            temByte[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10);
            temByte[2] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8);
            temByte[3] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10);
            temByte[4] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8);
            temByte[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10);

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xa6;

            //Get the pack capacity information
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xbd;

            //set up the battery charge setup
            byte[] temByte = new byte[2] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };

            // The charge count is sent unscaled as a big-endian 16-bit number.
            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xed;

            //current limiting parameter
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            //Set the all-parameter and battery alarm
            SendPack pack = new SendPack();
            byte cmd = 0xae;

            byte[] temByte = new byte[5];
            // Payload layout: bytes 0–1 hold Configs[0] ×1000 and bytes 2–3 hold Configs[1]
            // unscaled, both big-endian. Byte 4 holds Configs[2] truncated to one byte. Every
            // value is parsed from text and throws if it is not numeric.
            temByte[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            temByte[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));

            temByte[2] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            temByte[3] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));

            temByte[4] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;

            // The pack keeps a reference to the same payload array that went into the frame, so a
            // caller can read back the values that were sent.
            pack.PACKCOMMAND = temByte;
            return pack;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            //Get all-parameter and battery alarm
            SendPack pack = new SendPack();

            byte cmd = 0xaf;

            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xb1;
            //Get BMS time
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xb2;

            //Set BMS Time
            byte[] info = new byte[6];
            // The year is sent as an offset from 2000 in one byte, so only offsets 0–255 survive
            // the cast unchanged. The other fields are sent as their plain calendar values.
            info[0] = (byte)(dateTime.Year - 2000);
            info[1] = (byte)(dateTime.Month);
            info[2] = (byte)(dateTime.Day);
            info[3] = (byte)(dateTime.Hour);
            info[4] = (byte)(dateTime.Minute);
            info[5] = (byte)(dateTime.Second);
            byte[] longCommand = GenCommand(info, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xb3;
            //clear history log
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xb5;
            //set equalization parameters
            byte[] temByte = new byte[4];
            temByte[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            temByte[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));

            temByte[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            temByte[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));

            byte[] longCommand = GenCommand(temByte, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xb6;
            //get equalization parameters
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xc1;
            //getsoftware Version information
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xc2;
            //get product information
            byte[] longCommand = GenCommand(new byte[] { }, adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            //Set BMS product information
            SendPack pack = new SendPack();

            byte cmd = 0xc3;

            // The text is ASCII-encoded, so any non-ASCII character becomes a question mark. A
            // null string makes GetBytes throw.
            var temChars = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] info = new byte[20];
            var temBytes = Encoding.ASCII.GetBytes(temChars);
            // The info field is always 20 bytes: longer text is cut at 20 bytes and shorter text
            // is padded with zero bytes.
            Array.Copy(temBytes, 0, info, 0, Math.Min(temBytes.Length, info.Length));

            byte[] longCommand = GenCommand(info, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xc4;
            //Set the package product information
            var temChars = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // Uses the same fixed 20-byte, zero-padded ASCII field as SetBMSProductInformation,
            // but reads Configs[1] and sends command 0xc4.
            byte[] info = new byte[20];
            var temBytes = Encoding.ASCII.GetBytes(temChars);
            Array.Copy(temBytes, 0, info, 0, Math.Min(temBytes.Length, info.Length));

            byte[] longCommand = GenCommand(info, Instance.Adr, cmd);
            pack.command = longCommand;
            pack.cmd = cmd;
            return pack;
        }
    }
}
