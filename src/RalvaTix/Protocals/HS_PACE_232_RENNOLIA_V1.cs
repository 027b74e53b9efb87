/*
 * Talks to a battery management system over an RS-232 serial port. The command-building methods
 * each put a frame from GenCommand into a SendPack; GenCommand takes a command code, the device
 * address and a few info bytes. SendMessage writes such a frame to the port that Connect opened.
 * Replies arrive through the DataReceived handler, which appends bytes to _surplusByte until a
 * complete, checked frame is present, converts its ASCII-hex info field to bytes and publishes a
 * RecivePack through the MvvmLight messenger under the "RegisterCMD" token. SendMessage empties
 * _surplusByte before each write, so a reply is built from its first byte. Three helpers turn
 * status bit flags into localized, comma-separated text.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V1 : RS232Protocal
    {
        bool isFF;
        BMS BMSInstance;
        private int pack;
        /// <summary>
        /// Stores the BMS model and stamps the protocol identity from the hardware serial type, the
        /// PACE_232 software version and the PACE custom serial type, which the base class exposes.
        /// </summary>
        public HS_PACE_232_RENNOLIA_V1(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = (byte)ProtocolSerialType.Hardware;
            ProtocolVersion = (byte)SoftwareVersionType.PACE_232;
            CustomSerial = (byte)CustomSerialType.PACE;
        }
        /// <summary>
        /// Receive accumulation buffer: DataReceive_Method grows it with every read and parses it
        /// as one frame, and SendMessage replaces it with an empty array before each request. A
        /// dispatched frame is not removed here, so bytes stay until the next SendMessage.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Info byte shared by the builders: the analog, alarm, control and MOSFET builders
        /// overwrite it before calling GenCommand, so its value is whatever the most recent of
        /// those calls set.
        /// </summary>
        byte PACKCOMMAND = 0x01;

        /// <summary>
        /// Builds the protection text from status1 and status2, checking bits from 0x80 down to
        /// 0x01 in status1 and then 0x40 down to 0x01 in status2, so names appear in that order.
        /// Bit 0x80 of status2 is not examined. For example, status1 = 0x05 and status2 = 0x00 give
        /// the CellOVP... wait order: 0x04 PackOVP comes before 0x01 CellOVP, giving
        /// "PackOVP,CellOVP" as localized text.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string str = "";

            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }

            // Bit 0x40 has two meanings: when status3 is supplied and has bit 0x10 set it reports
            // a reversed charger, otherwise, including when status3 is null, it reports
            // short-circuit protection.
            if ((status1 & 0x40) == 0x40)
            {
                if (status3.HasValue && (status3 & 0x10) == 0x10)//充电器反接
                {
                    str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }

            if ((status1 & 0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            if ((status1 & 0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            if ((status1 & 0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            if ((status1 & 0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            if ((status1 & 0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            if ((status1 & 0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            if ((status2 & 0x40) == 0x40)
                str += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            if ((status2 & 0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            if ((status2 & 0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            if ((status2 & 0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            if ((status2 & 0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            if ((status2 & 0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            if ((status2 & 0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";

            // Every name is added with a trailing comma. Collapsing ",," drops the extra separator
            // left by a resource that resolves to an empty string, and TrimEnd removes the final
            // comma, so "A,B," becomes "A,B".
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }

            // With no bits set, or only bits whose resources are empty, the result is the
            // localized "None" text rather than an empty string.
            if (str == string.Empty)
                str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }
        /// <summary>
        /// Fault text from status5 (bits 0x80 to 0x10, then 0x04 to 0x01; bit 0x08 is not examined)
        /// and status10 (bits 0x20 to 0x01). The comma joining and the "None" fallback match
        /// GetProtectStr.
        /// </summary>
        public string GetFaultStr(byte status5, byte status10)
        {
            string str = "";
            if ((status5 & 0x80) == 0x80)
                str += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            if ((status5 & 0x40) == 0x40)
                str += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            if ((status5 & 0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            if ((status5 & 0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            if (((status5 & 0x04) == 0x04))
                str += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            if ((status5 & 0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            if ((status5 & 0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            if ((status10 & 0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            if ((status10 & 0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            if ((status10 & 0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            if ((status10 & 0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            if ((status10 & 0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            if ((status10 & 0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";

            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }

            if (str == string.Empty)
                str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }
        /// <summary>
        /// Alarm text from status8 (bits 0x20 to 0x01) and status9 (all eight bits), joined and
        /// trimmed the same way as the other two helpers. For example, status8 = 0x01 and status9 =
        /// 0x80 give CellOV followed by SOCLOW.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string str = "";
            if ((status8 & 0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            if ((status8 & 0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            if ((status8 & 0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            if ((status8 & 0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            if ((status8 & 0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            if ((status8 & 0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            if ((status9 & 0x80) == 0x80)
                str += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            if ((status9 & 0x40) == 0x40)
                str += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            if ((status9 & 0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            if ((status9 & 0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            if ((status9 & 0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            if ((status9 & 0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            if ((status9 & 0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            if ((status9 & 0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";

            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }

            if (str == string.Empty)
                str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }
        /// <summary>
        /// Opens the port as 8 data bits, no parity and one stop bit at the given baud rate. It
        /// returns 0 on success and -2 when any step throws, such as a missing or busy port.
        /// IsConnect becomes true only after Open succeeds. An existing SerialPort object is reused
        /// and only gets its name and settings updated.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int connectResult = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;

                if (_SerialPort == null)
                {
                    _SerialPort = new System.IO.Ports.SerialPort(this.SerialPort);
                }
                _SerialPort.PortName = this.SerialPort;
                _SerialPort.BaudRate = this.BaudRate;//波特率
                _SerialPort.Parity = System.IO.Ports.Parity.None;
                _SerialPort.StopBits = System.IO.Ports.StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is removed before it is attached, so calling Connect again on the
                // same port object keeps a single subscription.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                _SerialPort.Open();
                IsConnect = true;
                connectResult = 0;//连接成功
            }
            catch (Exception)
            {
                connectResult = -2;//连接异常
            }
            return connectResult;
        }

        /// <summary>
        /// Runs for each DataReceived event. It reads up to 1024 bytes, appends them to
        /// _surplusByte and returns early until the buffer holds a whole frame that passes every
        /// check, so a reply split across several events is parsed on the event that completes it.
        /// Any exception, such as non-hex characters in the length field, ends the call silently
        /// and keeps the buffer as it was.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] buffer = new byte[4096 + 2];
                int readCnt = _SerialPort.Read(buffer, 0, 1024);

                if (readCnt < 1)
                { return; }

                byte[] arr = new byte[readCnt];
                Array.Copy(buffer, 0, arr, 0, readCnt);

                // Grows the buffer by copying the old contents to a temporary array and then
                // writing old plus new bytes into a fresh array. For example, 10 held bytes and 8
                // new ones give an 18-byte buffer with the new bytes at offsets 10 to 17.
                var bytecnt = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, bytecnt, 0, _surplusByte.Length);
                _surplusByte = new byte[readCnt + _surplusByte.Length];
                Array.Copy(bytecnt, 0, _surplusByte, 0, bytecnt.Length);
                Array.Copy(arr, 0, _surplusByte, bytecnt.Length, arr.Length);


                // Frame layout by offset: start byte at 0, two ASCII hex characters each at 1, 3,
                // 5 and 7, four length characters at 9 to 12, the info field from 13, then four
                // checksum characters and the end byte. Without info this adds up to 18 bytes, so
                // anything shorter cannot hold the length field yet.
                if (_surplusByte.Length < 18)//VER+ADR+CID1+CID2+LENGTH(9-12)+INFO+CHECKSUM+EOI
                {
                    return;
                }

                // The four length characters are parsed as hex. The top nibble is a checksum and
                // the low 12 bits give the info length in characters. The check nibble is the
                // two's complement, modulo 16, of the sum of the three low nibbles. For example,
                // info length 0x046 gives a sum of 0 + 4 + 6 = 10, and (~10 + 1) & 0xF = 6, so the
                // field must read "6046".
                ushort lenth = (ushort)(UInt16.Parse(System.Text.Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber));
                byte LCHECKSUM = (byte)(lenth >> 12);
                int L_LENGTH = (int)((~(((lenth & 0xf) + ((lenth & 0xf0) >> 4) + ((lenth & 0xf00) >> 8)) % 16) + 1) & 0xf);

                if (LCHECKSUM != L_LENGTH)
                {
                    return;
                }

                int infolenth = (int)(lenth & 0xfff);
                // Waits for more bytes until header, info field and trailer are all present. For
                // example, with info length 0x046 (70 characters) at least 88 bytes are needed.
                if (_surplusByte.Length < 18 + infolenth)
                {
                    return;
                }

                // Requires the buffer to start with 0x7E and end with 0x0D. Bytes that arrive
                // after a frame's end byte therefore keep it from matching, because the last byte
                // of the whole buffer is tested.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0d)
                {
                    return;
                }

                // Frame-level validation is delegated to the base class, which returns false to
                // reject the frame. Frames that fail are left in the buffer for the next read.
                if (!RS232Protocal.ChkResponseData(_surplusByte))
                {
                    return;
                }
                byte[] _currentBytes = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _currentBytes, 0, _surplusByte.Length);

                RecivePack recivePack = new RecivePack(0, new byte[1]);
                byte[] result;

                byte[] bytes = new byte[_currentBytes.Length];
                _currentBytes.CopyTo(bytes, 0);
                result = bytes;
                // Byte 0 was already checked to be 0x7E, so any frame reaching here enters this
                // branch.
                if (result.Length > 0 && result[0] != 0x00)
                {
                    // The hex pair at offsets 3 to 4 is stored in adr and the pair at 7 to 8 in
                    // num, and the raw 16-bit length field, checksum nibble included, goes to len.
                    Byte versionNumber = Byte.Parse(System.Text.Encoding.ASCII.GetString(result, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    Byte addressNumber = Byte.Parse(System.Text.Encoding.ASCII.GetString(result, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    UInt16 lengthNumber = UInt16.Parse(System.Text.Encoding.ASCII.GetString(result, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int infoLenth = (int)(lenth & 0xfff);
                    recivePack.adr = versionNumber;
                    recivePack.num = addressNumber;
                    recivePack.len = lengthNumber;
                    recivePack.InfoLen = infoLenth;
                    byte[] return_cmd = new byte[1024];
                    //recivePack.InfoLen将长度转为字符串即hex_code，一个byte由2个hex_code组成即ascii，因此实际长度为字符长度除以2
                    string hex_code = System.Text.Encoding.ASCII.GetString(result, 13, result.Length - 18);
                    return_cmd = new byte[hex_code.Length / 2];
                    for (int i = 0; i < hex_code.Length / 2; i++)
                    {
                        try
                        {
                            return_cmd[i] = Byte.Parse(hex_code.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch { }//返回的数据是ASCII,是字符串格式
                    }
                    recivePack.Bytes = return_cmd;
                }
                if (recivePack.InfoLen >= 0)
                {
                    // Subscribers registered for RecivePack with the "RegisterCMD" token receive
                    // the parsed reply synchronously on the serial port's event thread.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<RecivePack>(recivePack, "RegisterCMD");
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Closes the port if it is open and always drops the SerialPort object, so the next
        /// Connect creates a new one. It returns 0 when there is nothing to close and -2 when Close
        /// throws. IsConnect is cleared only when an open port was closed.
        /// </summary>
        public override int DisConnect()
        {
            int connectResult = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                connectResult = 0;
            }
            catch (Exception)
            {
                connectResult = -2;
            }
            _SerialPort = null;
            return connectResult;
        }

        /// <summary>
        /// Empties the receive buffer first, even if the write does not happen, so leftovers from
        /// an earlier reply cannot merge with the response to this message. It returns 0 after a
        /// write, -1 when no port is open and -2 when Write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int connectResult = -1;
            try
            {
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    connectResult = 0;
                }
                else
                {
                    connectResult = -1;
                }
            }
            catch (Exception)
            {
                connectResult = -2;
            }
            return connectResult;
        }

        /// <summary>
        /// Analog data request (command 0x42) whose single info byte is the given command value,
        /// which defaults to 0x01. It is flagged as polling and keeps the info byte in
        /// sp.PACKCOMMAND for the caller.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack sp = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x42;
            var data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.IsPolling = true;
            sp.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sp;
        }

        /// <summary>
        /// Alarm data request (command 0x44), built the same way as the analog request with a
        /// one-byte info field and the polling flag set.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack sp = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            var data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sp.IsPolling = true;
            return sp;
        }
        /// <summary>
        /// Command 0x90 with an empty info field. Unlike the analog and alarm requests it is not
        /// flagged as polling.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0x90;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// The ControlCategory enum value, cast to a byte, becomes the single info byte of command
        /// 0x99.
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sp = new SendPack();
            this.PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            var data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 充电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl">充电MOSFET控制 true:开启 false：关闭</param>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sp = new SendPack();
            // The byte is inverted relative to the flag: true sends 0x00 and false sends 0x01. The
            // discharge control below uses the same mapping.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte cmd = 0x9A;
            var data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 放电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl">放电MOSFET控制 true:开启 false：关闭</param>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            var data = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置BMS系统休眠;
        /// 休眠指令下发后，BMS执行确定性进入休眠的相关操作：
        /// 复位时间计时值，
        /// 关闭输出，
        /// 清除SOC到Flash，记录人工休眠标识；
        /// 为确保休眠成功，发送休眠后，间隔1-2s再下发一次休眠 ；
        /// 唤醒后，立即发送清除休眠标识指令；
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0x9C;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 读单体休眠参数
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA0;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 读历史记录
        /// </summary>
        /// <param name="No">1-500</param>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA1;
            byte[] cmdData = new byte[2];
            cmdData[0] = (byte)(No >> 8);
            cmdData[1] = (byte)(No);
            var data = GenCommand(cmdData, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA4;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置休眠参数
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xA8;
            // The third setting of BmsCfgs group 3 is scaled by 1000 and the fourth is sent as is,
            // each truncated to an integer and split high byte first. For example, "3.2" becomes
            // 3200, which is sent as 0x0C, 0x80. Double.Parse uses the current culture and throws
            // on text it cannot read, which this method does not catch.
            var hoitemp = (int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            var HibernateCurrenttemp = (int)(Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] cmdData = new byte[] {(byte)(hoitemp>>8),(byte)hoitemp ,
                (byte)(HibernateCurrenttemp >> 8),(byte)HibernateCurrenttemp };
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 校准参考电压值
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sp = new SendPack();
            // The reference value is truncated to an integer and sent as two bytes, high byte
            // first. The total-voltage calibration below does the same with the second setting of
            // SystemCfgs group 0.
            byte[] cmdData = new byte[] { (byte)((int)(Instance.SystemCfgs[0].Configs[0].SetValue) >> 8), (byte)((int)(Instance.SystemCfgs[0].Configs[0].SetValue)) };
            byte cmd = 0xA9;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 校准总电压
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte[] cmdData = new byte[] { (byte)((int)(Instance.SystemCfgs[0].Configs[1].SetValue) >> 8), (byte)((int)(Instance.SystemCfgs[0].Configs[1].SetValue)) };
            byte cmd = 0xAD;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 校准充电电流值
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sp = new SendPack();
            // The current is divided by 10 before it is split into two bytes. For example, a set
            // value of 1234 becomes 123, which is sent as 0x00, 0x7B. The zero and discharge
            // calibrations use the same scaling on the other settings of group 1.
            byte[] cmdData = new byte[] { (byte)((int)(Instance.SystemCfgs[1].Configs[0].SetValue / 10) >> 8), (byte)((int)(Instance.SystemCfgs[1].Configs[0].SetValue) / 10) };
            byte cmd = 0xAC;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        /// <summary>
        /// 电流零位校准ACC
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte[] cmdData = new byte[] { (byte)((int)(Instance.SystemCfgs[1].Configs[1].SetValue / 10) >> 8), (byte)((int)(Instance.SystemCfgs[1].Configs[1].SetValue) / 10) };
            byte cmd = 0xAA;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        /// <summary>
        /// 校准放电电流值
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte[] cmdData = new byte[] { (byte)((int)(Instance.SystemCfgs[1].Configs[2].SetValue / 10) >> 8), (byte)((int)(Instance.SystemCfgs[1].Configs[2].SetValue / 10)) };
            byte cmd = 0xAB;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置电池串数
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sp = new SendPack();
            // The cell count is sent as a single byte, so only values up to 255 fit.
            byte[] cmdData = new byte[] { (byte)(Instance.SystemCfgs[2].Configs[0].SetValue) };
            byte cmd = 0xB4;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置电池电流上下限
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            // The first setting of SystemCfgs group 3 is sent as a 16-bit value, high byte first.
            byte[] cmdData = new byte[] { (byte)((int)(Instance.SystemCfgs[3].Configs[0].SetValue) >> 8), (byte)(int)((Instance.SystemCfgs[3].Configs[0].SetValue)) };
            byte cmd = 0xee;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置容量释放百分比
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sp = new SendPack();
            // The percentage is a single info byte taken from SystemCfgs group 4.
            byte[] cmdData = new byte[] { (byte)(Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte cmd = 0xa5;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置PACK容量信息
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Three settings of group 5 are each divided by 10 and sent as 16-bit values, high
            // byte first, giving a 6-byte info field in setting order.
            byte[] cmdData = new byte[6];
            cmdData[0] = (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue / 10) >> 8);
            cmdData[1] = (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue / 10));
            cmdData[2] = (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue / 10) >> 8);
            cmdData[3] = (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue / 10));
            cmdData[4] = (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue / 10) >> 8);
            cmdData[5] = (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue / 10));
            byte cmd = 0xa7;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 读取PACK容量信息
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xa6;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置单体充电次数
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte[] cmdData = new byte[2];
            // The charge count from group 6 is sent as a 16-bit value, high byte first.
            cmdData[0] = (byte)((int)(Instance.SystemCfgs[6].Configs[0].SetValue) >> 8);
            cmdData[1] = (byte)(int)((Instance.SystemCfgs[6].Configs[0].SetValue));
            byte cmd = 0xbd;
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 读取电池电流上下限
        /// </summary>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xed;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置单字节回代数据全部参数和各项告警
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xAE;
            // The info field is 5 bytes. The first setting of BmsCfgs group 1 is scaled by 1000
            // and takes 2 bytes, the second takes 2 bytes, and the third keeps only its low byte.
            var temp0 = (int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            var temp1 = (int)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue);
            var temp2 = (int)Double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);
            var cmdData = new byte[] { (byte)((int)(temp0) >> 8), (byte)((int)(temp0)) ,
                (byte)((int)(temp1) >> 8),(byte)((int)(temp1)),(byte)(int)((temp2))};
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 读取单字节回代数据全部参数和各项告警
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xAF;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            // Unlike the matching setter, this read is flagged as polling.
            sp.IsPolling = true;
            return sp;
        }
        /// <summary>
        /// 获取时间
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB1;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 设置时间
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB2;
            byte[] param = new byte[6];
            // Each date and time part takes one byte and the year is sent as an offset from 2000,
            // so only years from 2000 to 2255 fit.
            param[0] = (byte)(dateTime.Year - 2000);
            param[1] = (byte)(dateTime.Month);
            param[2] = (byte)(dateTime.Day);
            param[3] = (byte)(dateTime.Hour);
            param[4] = (byte)(dateTime.Minute);
            param[5] = (byte)(dateTime.Second);
            var data = GenCommand(param, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB3;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        /// <summary>
        /// 设置均衡阈值保护
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB5;
            // Uses the first two settings of BmsCfgs group 3, the same group whose third and
            // fourth settings feed SetSingleHibernateParameter. The first is scaled by 1000, and
            // both are sent as 16-bit values, high byte first.
            var temp0 = (int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            var temp1 = (int)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue);
            byte[] cmdData = new byte[] {(byte)((int)(temp0) >> 8),(byte)(int)((temp0)),
               (byte)((int)(temp1) >> 8),(byte)(int)((temp1))};
            var data = GenCommand(cmdData, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xB6;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// 获取软件和固件版本信息
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xC1;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.IsPolling = true;
            return sp;
        }
        /// <summary>
        /// 获取产品信息
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xC2;
            var data = GenCommand(new byte[] { }, adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            sp.IsPolling = true;
            return sp;
        }

        /// <summary>
        /// 设置产品信息
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 0xC3;
            // The ASCII text of the first setting of SystemCfgs group 7 becomes the info field.
            // Non-ASCII characters are encoded as '?' by the ASCII encoder.
            var hardWareVersion = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // Product information is a fixed 20-byte ASCII field padded with zeros; a string
            // longer than 20 bytes is cut to its first 20 bytes.
            var param = new byte[20];
            var arr = System.Text.Encoding.ASCII.GetBytes(hardWareVersion);
            Array.Copy(arr, 0, param, 0, Math.Min(arr.Length, param.Length));
            var data = GenCommand(param, Instance.Adr, cmd);
            sp.command = data;
            sp.cmd = cmd;
            return sp;
        }
    }
}
