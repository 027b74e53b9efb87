using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V11 : RS232Protocal
    {
        bool isFF;
        RalvaTix.Model.BMS BMSInstance;
        private int pack;

        /// <summary>
        /// 用来存储剩下的报文
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private List<RecivePack> recivePacks = new List<RecivePack>();

        private byte PACKCOMMAND = 0x01;
        public HS_PACE_232_RENNOLIA_V11(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 2;
            ProtocolVersion = 17;
            CustomSerial = 0;
        }

        /// <summary>
        /// Each set bit adds a localized label followed by a comma. The list is tidied at the end,
        /// and "None" is returned when no bit is set.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string str = "";
            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")+",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 means either charger reversed or short circuit, depending on
                // bit 0x10 of the optional third byte.
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    str +=ResourceManager.Current.GetStringResourceByKey("ChargerInversed")+ ",";
                }
                else
                {
                    str += ResourceManager.Current.GetStringResourceByKey("SCP")+ ",";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOCP")+ ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOCP")+ ",";
            }
            if ((status1 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackUVP")+ ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackOVP")+ ",";
            }
            if ((status1 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellUVP")+ ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                str +=ResourceManager.Current.GetStringResourceByKey("CellOVP")+ ",";
            }

            if ((status2 & 0x40) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVUTP")+ ",";
            }

            if ((status2 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVOTP")+",";
            }
            if ((status2 & 0x10) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("MOSOTP")+ ",";
            }
            if ((status2 & 0x08) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUTP")+ ",";
            }
            if ((status2 & 0x04) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGUTP")+ ",";
            }
            if ((status2 & 0x02) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOTP")+ ",";
            }

            if (!string.IsNullOrEmpty(str))
            {
                // Removes doubled commas, which can appear if a resource string is empty, and
                // strips the trailing separator.
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// Builds the fault list from two status bytes. Bit 0x08 of status5 is not mapped to any
        /// label.
        /// </summary>
        public string GetFaultStr(byte status5, byte status10)
        {
            string str = "";
            if ((status5 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("HeaterFault")+ ",";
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
        /// Builds the alarm list. Bits 0x80 and 0x40 of status8 are not mapped to any label.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string str = "";
            if ((status8 & 0x20) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOC")+ ",";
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

        public override int Connect(string serialPort, int baudRate)
        {
            int ret = -1;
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
                // The handler is removed before it is attached, so calling Connect again on the
                // same port object keeps a single handler.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                _SerialPort.Open();
                IsConnect = true;
                ret = 0;
            }
            catch (Exception)
            {
                // Returns 0 when connected and -2 when setup or Open throws.
                ret = -2;
            }
            return ret;
        }

        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] readBytes = new byte[4098];
                // At most 1024 bytes are read per event, so a long reply is gathered over several
                // events.
                int byteLen = _SerialPort.Read(readBytes, 0, 1024);
                if (byteLen < 1)
                {
                    return;
                }
                byte[] subBytes = new byte[byteLen];
                Array.Copy(readBytes, 0, subBytes, 0, byteLen);

                byte[] forwardArray = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, forwardArray, 0, _surplusByte.Length);
                // The buffer grows on every read and is only reset when a new command is sent, so
                // it must hold exactly one reply at a time.
                _surplusByte = new byte[byteLen + _surplusByte.Length];

                Array.Copy(forwardArray, 0, _surplusByte, 0, forwardArray.Length);
                Array.Copy(subBytes, 0, _surplusByte, forwardArray.Length, subBytes.Length);

                // At least 13 characters are needed before the length field can be read, and 18 is
                // the shortest possible frame. Returning here keeps the partial data for the next
                // DataReceived event.
                if (_surplusByte.Length < 18)
                {
                    return; 
                }
                //检查_surplusByte中的报文是否符合长度要求
                ushort length = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte sumCheck = (byte)(length >> 12);
                // The top hex digit of the length field is a checksum over the lower three: sum
                // the three digits, take it modulo 16, then negate it within 4 bits. Example: for
                // a body length of 0x012 the digits sum to 3, and (~3 + 1) & 0xF = 0xD, so the
                // field reads "D012".
                byte LenCheck = (byte)(((~(((length & 0x0f) + ((length & 0xf0) >> 4) + ((length & 0xf00) >> 8)) % 16)) + 1) & 0x0f);
                if (sumCheck != LenCheck)
                {
                    return;
                }
                // The lower 12 bits give the number of ASCII characters in the info field, not the
                // number of decoded bytes. Two characters make one byte.
                var num = length & 0x0FFF;
                // A frame is 18 characters of fixed overhead plus the info field, so nothing is
                // decoded until that many characters have arrived.
                if (_surplusByte.Length < 18 + num)
                {
                    //不符合长度要求,先存入_surplusByte中，继续等待下一包数据拼接
                    return;
                }
                // A frame starts with 0x7E and ends with 0x0D. If either marker is missing, the
                // buffer is kept and the method waits for more input.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0d)
                {
                    return;
                }
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }

                byte[] subByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, subByte, 0, _surplusByte.Length);

                RecivePack recivePack = new RecivePack(0, new byte[] { 0x00 });
                byte[] readBytes1 = new byte[subByte.Length];
                subByte.CopyTo(readBytes1, 0);

                if (readBytes1.Length != 0 && readBytes1[0] != 0)
                {
                    // Offsets 3 and 7 each hold a two-character hex byte. They are stored as adr
                    // and num on the packet that is published.
                    byte cid1 = byte.Parse(Encoding.ASCII.GetString(readBytes1, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte cid2 = byte.Parse(Encoding.ASCII.GetString(readBytes1, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort len = ushort.Parse(Encoding.ASCII.GetString(readBytes1, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    var infoLen = length & 0x0FFF;
                    recivePack.adr = cid1;
                    recivePack.num = cid2;
                    recivePack.len = len;
                    recivePack.InfoLen = infoLen;

                    //包解析
                    byte[] data = new byte[1024];
                    // The info field starts at character 13. The last 5 characters are excluded,
                    // which leaves out the trailing checksum and the terminator.
                    var infoStr = Encoding.ASCII.GetString(readBytes1, 13, readBytes1.Length - 13 - 5);
                    data = new byte[infoStr.Length / 2];
                    for (int i = 0; i < infoStr.Length / 2; i++)
                    {
                        try
                        {
                            // If a pair of characters fails to parse, that byte is left at 0 and
                            // decoding carries on, so one bad pair does not drop the whole frame.
                            data[i] = byte.Parse(infoStr.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch { }
                    }
                    recivePack.Bytes = data;
                }
                if (recivePack.InfoLen >= 0)
                {
                    // The decoded frame is broadcast under the "RegisterCMD" token. Whatever
                    // handles the reply must be registered with that token.
                    Messenger.Default.Send(recivePack, "RegisterCMD");
                }
                
            }
            catch (Exception)
            { 
            }
        }

        public override int DisConnect()
        {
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
            // The port is dropped even if Close throws, so the next Connect creates a new
            // SerialPort.
            _SerialPort = null;
            return ret;
        }

        public override int SendMessage(byte[] message)
        {
            int ret = -1;
            try
            {
                // The receive buffer is cleared before each write so that leftover bytes from an
                // earlier reply cannot be joined to the new one. Only one request should be in
                // flight at a time.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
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

        /// <summary>
        /// The selector byte is kept in PACKCOMMAND and also copied into the SendPack, so a reply
        /// can be matched to the pack that was asked for.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0X01)
        {
             SendPack sendPackage = new SendPack();
             PACKCOMMAND = command;
             var cmd = (byte)0x42;
            var commandInfosmon = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            sendPackage.IsPolling = true;
            sendPackage.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPackage;
        }

        public override SendPack GetPACKAlarms(byte adr, byte command = 0X01)
        {
            SendPack sendPackage = new SendPack();
            PACKCOMMAND = command;
            var cmd = (byte)0x44;
            var commandInfosmon = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            sendPackage.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sendPackage.IsPolling = true;
            return sendPackage;
        }

        public override SendPack GetPACKNum(byte adr)
        {
             SendPack sendPackage = new SendPack();
            var cmd = (byte)0x90;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sendPackage = new SendPack();
            PACKCOMMAND = (byte)category;
            var cmd = (byte)0x99;
            var commandInfosmon = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPackage = new SendPack();
            // In both MOSFET commands, true is sent as 0x00 and false as 0x01.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            var cmd = (byte)0x9a;
            var commandInfosmon = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0x9b;
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            var commandInfosmon = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0x9c;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xa0;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xa1;
            // The record number is sent big-endian in two bytes, so only its low 16 bits are used.
            var commandInfosmon = GenCommand(new byte[] { (byte)(No >> 8),(byte)No }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xa4;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xa8;
            // The first value is scaled by 1000 and sent as a big-endian 16-bit number. Example:
            // 3.45 becomes 3450, which is 0x0D7A. The second value is sent unscaled.
            var infos = new byte[] { (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8), (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)),
                (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8), (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) };
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            var cmd = (byte)0xa9;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };
            var cmd = (byte)0xad;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            // The set value is divided by 10 before sending. Example: 12000 becomes 1200, which is
            // 0x04B0. Integer division drops any remainder.
            var infos = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            var cmd = (byte)0xac;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            var cmd = (byte)0xaa;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            var cmd = (byte)0xab;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            var cmd = (byte)0xb4;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };
            var cmd = (byte)0xee;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            var cmd = (byte)0xa5;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            // Three capacity values, each divided by 10 and sent as big-endian 16-bit numbers, for
            // 6 bytes in total.
            var infos = new byte[] {(byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10) };

            var cmd = (byte)0xa7;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xa6;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var infos = new byte[] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };
            var cmd = (byte)0xbd;
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xed;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xae;
            // The fifth byte is a single unscaled value, so anything above 255 keeps only its low
            // byte.
            var infos = new byte[] { (byte)((int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8), (byte)((int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)),
                (byte)((int)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8), (byte)((int)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)),
                (byte)((int)Double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)) };
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xaf;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            sendPackage.IsPolling = true;
            return sendPackage;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xb1;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xb2;
            // The year is sent as an offset from 2000 in one byte, so 2024 goes out as 24. Each
            // other field takes one byte.
            var infos = new byte[] { (byte)(dateTime.Year - 2000), (byte)dateTime.Month, (byte)dateTime.Day, (byte)dateTime.Hour, (byte)dateTime.Minute, (byte)dateTime.Second };
            var commandInfosmon = GenCommand(infos, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xb3;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xb5;
            var infos = new byte[] { (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8), (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)),
                (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8), (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) };
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xb6;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xc1;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            sendPackage.IsPolling = true;
            return sendPackage;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xc2;
            var commandInfosmon = GenCommand(new byte[] { }, adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            sendPackage.IsPolling = true;
            return sendPackage;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPackage = new SendPack();
            var cmd = (byte)0xc3;
            string str = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The product information field is always 20 bytes and is zero-padded. A string longer
            // than 20 ASCII bytes is cut to its first 20 bytes.
            byte[] infos = new byte[20];
            byte[] bytes = Encoding.ASCII.GetBytes(str);
            Array.Copy(bytes, 0, infos, 0, Math.Min(bytes.Length, infos.Length));
            var commandInfosmon = GenCommand(infos, Instance.Adr, cmd);
            sendPackage.command = commandInfosmon;
            sendPackage.cmd = cmd;
            return sendPackage;
        }
    }

}
