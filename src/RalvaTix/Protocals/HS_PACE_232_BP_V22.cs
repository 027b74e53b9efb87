/*
 * Drives a battery-management device over a serial port, exchanging frames whose fields are ASCII
 * hex text between a 0x7E start byte and a 0x0D end byte. Each builder method picks a command code
 * and payload bytes and passes them with the device address to GenCommand, then returns a SendPack
 * holding the frame. SendMessage empties the shared _surplusByte buffer and writes a frame.
 * DataReceive_Method, hooked up by Connect, appends incoming bytes to that buffer until a complete
 * frame passes its checks, then decodes it into a RecivePack and sends it through the MvvmLight
 * messenger under the token "RegisterCMD". GetProtectStr, GetFaultStr and GetAlarmStr turn status
 * bytes into comma-separated localized text.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V22 : RS232Protocal
    {
        private bool isFF;
        private Model.BMS BMSInstance;
        private int pack;
        /// <summary>
        /// Receive accumulation buffer shared by the send and receive paths. SendMessage replaces
        /// it with an empty array, and DataReceive_Method grows it chunk by chunk. It starts as
        /// 1024 zero bytes, so its first byte fails the 0x7E check until a SendMessage call has
        /// emptied it.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Holds the one-byte payload of the latest builder that sets it. Each such builder
        /// overwrites it just before calling GenCommand, so its value only matters within that call
        /// and in the SendPack copies made from it.
        /// </summary>
        byte PACKCOMMAND = 0x01;
        /// <summary>
        /// Stores the device model and sets the inherited protocol identifiers: serial 0x01,
        /// version 0x22 and custom serial 0x00.
        /// </summary>
        public HS_PACE_232_BP_V22(Model.BMS bms)
        {
            this.BMSInstance = bms;
            this.ProtocolSerial = 0x01;
            this.ProtocolVersion = 0x22;
            this.CustomSerial = 0x00;
        }

        /// <summary>
        /// 取得保护字符
        /// </summary>
        /// <param name="status1">保护状态1</param>
        /// <param name="status2">保护状态2</param>
        /// <param name="status3">保护状态3</param>
        /// <returns>保护状态信息</returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Each set bit appends its localized text and a comma, working from the most
            // significant bit down in status1, then status2. For example, status1 = 0x41, status2
            // = 0 and status3 = null give the SCP text followed by the CellOVP text. Bit 0x80 of
            // status2 is not read.
            string strRet = "";

            if ((status1 & 0x80) == 0x80)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 has two readings. If status3 is given and has bit 0x10 set, the text is
                // ChargerInversed. Otherwise, including when status3 is null, the text is SCP.
                strRet += (status3.HasValue && (status3 & 0x10) == 0x10) ? Model.ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + "," : Model.ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
            }
            if ((status1 & 0x20) == 0x20)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            if ((status1 & 0x10) == 0x10)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            if ((status1 & 0x08) == 0x08)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            if ((status1 & 0x04) == 0x04)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            if ((status1 & 0x02) == 0x02)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            if ((status1 & 0x01) == 0x01)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";

            if ((status2 & 0x40) == 0x40)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            if ((status2 & 0x20) == 0x20)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            if ((status2 & 0x10) == 0x10)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            if ((status2 & 0x08) == 0x08)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            if ((status2 & 0x04) == 0x04)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            if ((status2 & 0x02) == 0x02)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            if ((status2 & 0x01) == 0x01)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";

            if (!string.IsNullOrEmpty(strRet))
            {
                // Folding ",," back to one comma removes the doubled separator an empty resource
                // string would leave. TrimEnd then drops the comma that follows the last entry.
                strRet = strRet.Replace(",,", ",").TrimEnd(',');
            }
            // No bit set, or only empty resource texts, leaves an empty string. That case is
            // reported as the localized None text instead.
            if (strRet == string.Empty)
            {
                strRet = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return strRet;
        }

        /// <summary>
        /// 取得故障字符
        /// </summary>
        /// <param name="status5">故障状态1</param>
        /// <param name="status10">故障状态2</param>
        /// <returns>故障状态信息</returns>
        public string GetFaultStr(byte status5, byte status10)
        {
            // Builds text the same way as GetProtectStr, from status5 and then status10. For
            // example, status5 = 0x05 and status10 = 0 give the NTCFault text followed by the
            // CHGMOSFault text. Bit 0x08 of status5 and bit 0x80 of status10 are not read.
            string strRet = "";

            if ((status5 & 0x80) == 0x80)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            if ((status5 & 0x40) == 0x40)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            if ((status5 & 0x20) == 0x20)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            if ((status5 & 0x10) == 0x10)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            if ((status5 & 0x04) == 0x04)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            if ((status5 & 0x02) == 0x02)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            if ((status5 & 0x01) == 0x01)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";

            if ((status10 & 0x40) == 0x40)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("BMSLocked") + ",";
            if ((status10 & 0x20) == 0x20)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            if ((status10 & 0x10) == 0x10)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            if ((status10 & 0x08) == 0x08)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            if ((status10 & 0x04) == 0x04)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            if ((status10 & 0x02) == 0x02)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            if ((status10 & 0x01) == 0x01)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";

            if (!string.IsNullOrEmpty(strRet))
            {
                strRet = strRet.Replace(",,", ",").TrimEnd(',');
            }
            if (strRet == string.Empty)
            {
                strRet = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return strRet;
        }

        /// <summary>
        /// 取得告警字符
        /// </summary>
        /// <param name="status8">告警状态1</param>
        /// <param name="status9">告警状态2</param>
        /// <returns>告警状态信息</returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Same pattern for the alarm bytes. Only bits 0x20 through 0x01 of status8 are read,
            // and all eight bits of status9. For example, status8 = 0x02 and status9 = 0x80 give
            // the CellUV text followed by the SOCLOW text.
            string strRet = "";

            if ((status8 & 0x20) == 0x20)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            if ((status8 & 0x10) == 0x10)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            if ((status8 & 0x08) == 0x08)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            if ((status8 & 0x04) == 0x04)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            if ((status8 & 0x02) == 0x02)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            if ((status8 & 0x01) == 0x01)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";

            if ((status9 & 0x80) == 0x80)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            if ((status9 & 0x40) == 0x40)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            if ((status9 & 0x20) == 0x20)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            if ((status9 & 0x10) == 0x10)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            if ((status9 & 0x08) == 0x08)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            if ((status9 & 0x04) == 0x04)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            if ((status9 & 0x02) == 0x02)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            if ((status9 & 0x01) == 0x01)
                strRet += Model.ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";

            if (!string.IsNullOrEmpty(strRet))
            {
                strRet = strRet.Replace(",,", ",").TrimEnd(',');
            }
            if (strRet == string.Empty)
            {
                strRet = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return strRet;
        }

        /// <summary>
        /// 连接串口
        /// </summary>
        /// <param name="serialPort">串口COM</param>
        /// <param name="baudRate">波特率</param>
        /// <returns>连接成功返回0，异常返回-2</returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 after a successful Open and -2 if any step throws, such as a port name
            // that does not exist or a port already in use.
            int ret = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                // The port object is reused across calls. Its name and settings are set again
                // before it is opened.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None; //NONE
                _SerialPort.StopBits = StopBits.One; //1
                _SerialPort.DataBits = 8; //8
                // The handler is removed before it is added, so a second Connect on the same port
                // keeps a single handler. DisConnect sets the port to null, so a fresh port object
                // is created after it.
                _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);
                // If Open throws, IsConnect keeps its earlier value and the handler stays attached
                // to the port object, which is reused by the next Connect.
                _SerialPort.Open();
                this.IsConnect = true;
                ret = 0;
            }
            catch (Exception)
            {
                ret = -2;
            }
            return ret;
        }

        /// <summary>
        /// 数据接收函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Up to 1024 bytes are read per event, so a longer burst arrives over several
                // events and is pieced together in _surplusByte.
                byte[] ReDatas = new byte[4098];

                int datlen = _SerialPort.Read(ReDatas, 0, 1024);
                if (datlen < 1)
                    return;
                byte[] recData = new byte[datlen];
                Array.Copy(ReDatas, 0, recData, 0, datlen);
                // Copy-and-grow append: the old buffer is kept in order and the new chunk follows
                // it. For example, a 10-byte buffer plus 8 new bytes becomes an 18-byte buffer.
                byte[] surplusByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, surplusByte, 0, _surplusByte.Length);
                _surplusByte = new byte[datlen + _surplusByte.Length];
                Array.Copy(surplusByte, 0, _surplusByte, 0, surplusByte.Length);
                Array.Copy(recData, 0, _surplusByte, surplusByte.Length, recData.Length);

                // Eighteen bytes is the smallest frame this decoder accepts: 13 bytes come before
                // the info text, which starts at offset 13, and 5 come after it. Shorter buffers
                // wait for more data.
                if (_surplusByte.Length < 18)
                    return;
                //判断头尾
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                    return;
                //判断长度
                ushort usLen = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);
                // The top nibble of the length field is a check nibble. The lower 12 bits hold the
                // info length.
                byte bSum = (byte)(usLen >> 12);
                // The check nibble is the two's complement, modulo 16, of the sum of the three
                // lower nibbles. For example, an info length of 0x012 has nibble sum 3, and (~3 +
                // 1) & 0x0F is 0xD, so the field must read "D012". A length of 0 needs check
                // nibble 0, so that field reads "0000".
                byte bSum2 = (byte)(~(((usLen & 0x000F) + ((usLen & 0x00F0) >> 4) + ((usLen & 0x0F00) >> 8)) % 16) + 0x01 & 0x0F);
                if (bSum != bSum2)
                    return;
                // Counts ASCII characters of info text, which are two per decoded byte. For
                // example, 0x012 is 18 characters, 9 bytes.
                int recDataLen = usLen & 0x0FFF;
                // Waits until the buffer can hold the whole frame. For an info length of 18, that
                // is 36 bytes.
                if (_surplusByte.Length < 18 + recDataLen)
                    return;

                // A frame whose checksum fails is not decoded; the buffer is kept until the next
                // send clears it.
                if (!ChkResponseData(_surplusByte))
                    return;
                byte[] responseData = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, responseData, 0, _surplusByte.Length);
                // Placeholder pack with address 0 and a one-byte array. It is filled in below when
                // the frame is decoded.
                RecivePack mbRecivePack = new RecivePack(0x00, new byte[1]);
                byte[] _dataBytes = new byte[responseData.Length];
                responseData.CopyTo(_dataBytes, 0);
                // The header check above means the first byte is 0x7E here, so this branch runs
                // for every frame that got this far.
                if (_dataBytes.Length > 0 && _dataBytes[0x00] != 0)
                {
                    // The address is two hex characters at offset 3 and the num field is two at
                    // offset 7. The len field re-reads the length text, check nibble included,
                    // while InfoLen keeps only the lower 12 bits.
                    byte _adr = byte.Parse(Encoding.ASCII.GetString(_dataBytes, 3, 2), NumberStyles.HexNumber);
                    byte _num = byte.Parse(Encoding.ASCII.GetString(_dataBytes, 7, 2), NumberStyles.HexNumber);
                    ushort _len = ushort.Parse(Encoding.ASCII.GetString(_dataBytes, 9, 4), NumberStyles.HexNumber);
                    int tempLen = usLen & 0x0FFF;

                    mbRecivePack.adr = _adr;
                    mbRecivePack.num = _num;
                    mbRecivePack.len = _len;
                    mbRecivePack.InfoLen = tempLen;

                    //获取数据内容ASCII码
                    byte[] _bytes = new byte[1024];
                    // The info text runs from offset 13 up to the last 5 bytes of the buffer. Its
                    // span comes from the buffer length, not from the length field.
                    string _infoStr = Encoding.ASCII.GetString(_dataBytes, 13, _dataBytes.Length - 18);
                    _bytes = new byte[_infoStr.Length / 2];
                    // Characters are turned into bytes two at a time. An odd final character is
                    // dropped by the integer halving, and a pair that is not hex leaves 0 in that
                    // slot because the inner catch swallows the error.
                    for (int i = 0; i < _infoStr.Length / 2; i++)
                    {
                        try
                        {
                            _bytes[i] = byte.Parse(_infoStr.Substring(2 * i, 2), NumberStyles.HexNumber);
                        }
                        catch { }
                    }

                    mbRecivePack.Bytes = _bytes;
                }

                // InfoLen comes from a 12-bit mask when the frame was decoded, so it is never
                // negative on that path.
                if (mbRecivePack.InfoLen >= 0)
                {
                    // Any messenger recipient registered for RecivePack with the "RegisterCMD"
                    // token receives the decoded frame. The buffer is left as it is, so later
                    // events append to it until the next SendMessage empties it.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<RecivePack>(mbRecivePack, "RegisterCMD");
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns>断开成功返回0，异常返回-2</returns>
        public override int DisConnect()
        {
            // Returns 0 when the port is closed or was already closed or absent. Returns -2 if
            // Close throws.
            int ret = -1;
            try
            {
                // IsConnect is set to false only when an open port is actually closed.
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    this.IsConnect = false;
                }
                ret = 0;
            }
            catch (Exception)
            {
                ret = -2;
            }
            // The port reference is dropped even when Close threw, so the next Connect builds a
            // new SerialPort.
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        /// 端口发送字符串
        /// </summary>
        /// <param name="message">需要发送的字符</param>
        /// <returns>发送成功返回0，失败返回-1 异常返回-2</returns>
        /// 
        public override int SendMessage(byte[] message)
        {
            int ret = -1;
            try
            {
                // The receive buffer is emptied before every write, so bytes of the reply are
                // matched against a fresh buffer. This happens even when the port is closed and -1
                // is returned.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    // Any exception from Write, such as a timeout or a port closed meanwhile, is
                    // turned into the return value -2.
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
        /// Request with command code 0x42 and one payload byte. The payload defaults to 0x01, and
        /// the same byte is kept in the pack's PACKCOMMAND array. The pack is marked for polling.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack analogPack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] sendCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            analogPack.IsPolling = true;
            analogPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return analogPack;
        }

        /// <summary>
        /// Same shape as GetPACKAnalog, using command code 0x44, and also marked for polling.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack analogPack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] sendCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            analogPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            analogPack.IsPolling = true;
            return analogPack;
        }

        /// <summary>
        /// Command code 0x90 with an empty payload. The pack is not marked for polling.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0x90;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// The ControlCategory value, cast to a byte, is the single payload byte for command code
        /// 0x99.
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack analogPack = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] sendCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// The flag maps inversely to the payload byte: true sends 0x00 and false sends 0x01, under
        /// command code 0x9A.
        /// </summary>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack analogPack = new SendPack();
            PACKCOMMAND = (byte)(MOSCtrl == true ? 0x00 : 0x01);
            byte cmd = 0x9A;
            byte[] sendCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Uses the same true-to-0x00, false-to-0x01 mapping as ChargingMOSFETControl, under
        /// command code 0x9B.
        /// </summary>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl == true ? 0x00 : 0x01);
            byte[] sendCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0x9C with an empty payload.
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0x9C;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xA0 with an empty payload.
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xA0;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// The record number goes out as two big-endian bytes, and bits above 16 are dropped. For
        /// example, 300 is sent as 0x01, 0x2C.
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xA1;
            byte[] num = new byte[2];
            num[0] = (byte)(No >> 8);
            num[1] = (byte)(No);
            byte[] sendCommand = GenCommand(num, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xA4;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Builds four bytes from BmsCfgs[3].Configs[2] and Configs[3]. The first value is parsed
        /// with the current culture and scaled by 1000 before being split big-endian. For example,
        /// "3.5" becomes 3500, sent as 0x0D, 0xAC. The second value is truncated to an int
        /// unscaled. A value that does not parse throws here, since no catch surrounds it.
        /// </summary>
        public override SendPack SetSingleHibernateParameter(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xA8;
            byte[] num = new byte[4];
            num[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            num[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            num[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            num[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)));
            byte[] sendCommand = GenCommand(num, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// The set value is cast to int and sent as two big-endian bytes under command code 0xA9.
        /// For example, 3300 is sent as 0x0C, 0xE4.
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte cmd = 0xA9;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Same encoding as CalibrationReferenceVoltage, taking SystemCfgs[0].Configs[1] and using
        /// command code 0xAD.
        /// </summary>
        public override SendPack CalibrationTotalVoltage(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };
            byte cmd = 0xAD;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// The value is cast to int, then divided by 10 with truncation, before the big-endian
        /// split, because division binds tighter than the shift. For example, 5000 and 5009 both
        /// become 500, sent as 0x01, 0xF4.
        /// </summary>
        public override SendPack CalibrationChargingCurrent(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte cmd = 0xAC;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Same divide-by-10 big-endian encoding as the current calibrations, using
        /// SystemCfgs[1].Configs[1] and command code 0xAA.
        /// </summary>
        public override SendPack CurrentZeroCalibration(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte cmd = 0xAA;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Same divide-by-10 encoding, using SystemCfgs[1].Configs[2] and command code 0xAB.
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte cmd = 0xAB;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Only the low 8 bits of the value are sent, as one byte under command code 0xB4. For
        /// example, 16 is sent as 0x10.
        /// </summary>
        public override SendPack SetNumberOfBattery(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue) };
            byte cmd = 0xB4;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Two big-endian bytes from SystemCfgs[3].Configs[0], under command code 0xEE, with no
        /// scaling.
        /// </summary>
        public override SendPack SetCurrentLimitParameters(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };
            byte cmd = 0xEE;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// One byte holding the low 8 bits of SystemCfgs[4].Configs[0], under command code 0xA5.
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte cmd = 0xA5;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Three values, SystemCfgs[5].Configs[0] to Configs[2] in that order, are each divided by
        /// 10 and packed as big-endian pairs into a 6-byte payload.
        /// </summary>
        public override SendPack SetPACKCapacityInfo(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = new byte[6];
            temp[0] = ((byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10 >> 8));
            temp[1] = ((byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10));
            temp[2] = ((byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8));
            temp[3] = ((byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10));
            temp[4] = ((byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8));
            temp[5] = ((byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10));
            byte cmd = 0xA7;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xA6 with an empty payload. It reads back the values that
        /// SetPACKCapacityInfo writes with 0xA7.
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xA6;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Two big-endian bytes from SystemCfgs[6].Configs[0], unscaled, under command code 0xBD.
        /// </summary>
        public override SendPack SetNumberOfCharges(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte[] temp = { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };
            byte cmd = 0xBD;
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xED with an empty payload, the read counterpart of the 0xEE set command.
        /// </summary>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xED;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Five-byte payload built from BmsCfgs[1]. Configs[0] is scaled by 1000 into two bytes,
        /// Configs[1] is truncated into two bytes, and Configs[2] is truncated into one byte. All
        /// three parse with the current culture and throw on text that is not a number.
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xAE;
            byte[] temp = new byte[5];
            temp[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            temp[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            temp[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            temp[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)));
            temp[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)));
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xAF with an empty payload, marked for polling.
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xAF;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            analogPack.IsPolling = true;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xB1 with an empty payload.
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xB1;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Six bytes in the order year, month, day, hour, minute and second. The year is sent as
        /// its offset from 2000 and cast to a byte, so years outside 2000 to 2255 wrap around.
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xB2;
            byte[] temp = new byte[6];
            temp[0] = (byte)(dateTime.Year-2000);
            temp[1] = (byte)dateTime.Month;
            temp[2] = (byte)dateTime.Day;
            temp[3] = (byte)dateTime.Hour;
            temp[4] = (byte)dateTime.Minute;
            temp[5] = (byte)dateTime.Second;
            byte[] sendCommand = GenCommand(temp, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xB3 with an empty payload.
        /// </summary>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xB3;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Uses BmsCfgs[3].Configs[0] and Configs[1] of the group that SetSingleHibernateParameter
        /// reads at indexes 2 and 3. The first value is scaled by 1000 and the second is not, each
        /// sent as a big-endian pair.
        /// </summary>
        public override SendPack SetEqualizationParameters(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xB5;
            byte[] temp = new byte[4];
            temp[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            temp[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));
            temp[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            temp[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)));
            byte[] sendCommand = GenCommand(temp, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xB6 with an empty payload, the read counterpart of 0xB5.
        /// </summary>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xB6;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xC1 with an empty payload, marked for polling.
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xC1;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            analogPack.IsPolling = true;
            return analogPack;
        }

        /// <summary>
        /// Command code 0xC2 with an empty payload, marked for polling.
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xC2;
            byte[] sendCommand = GenCommand(new byte[] { }, adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            analogPack.IsPolling = true;
            return analogPack;
        }

        /// <summary>
        /// The product name is sent in a fixed 20-byte field. Shorter names are followed by zero
        /// bytes, characters outside ASCII are encoded by Encoding.ASCII as '?', and a null name
        /// makes GetBytes throw.
        /// </summary>
        public override SendPack SetBMSProductInformation(Model.BMS Instance)
        {
            SendPack analogPack = new SendPack();
            byte cmd = 0xC3;
            string productName = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] bytes = new byte[20];
            //如果产品名字比大于20 超出部分截断
            byte[] nameBytes = Encoding.ASCII.GetBytes(productName);
            Array.Copy(nameBytes, 0, bytes, 0, Math.Min(nameBytes.Length, bytes.Length));
            byte[] sendCommand = GenCommand(bytes, Instance.Adr, cmd);
            analogPack.command = sendCommand;
            analogPack.cmd = cmd;
            return analogPack;
        }
    }
}
