/*
 * Implements a serial ASCII-hex request/reply protocol for a battery management system. Builder
 * methods each return a SendPack that holds a frame from GenCommand, its function code and, for
 * some, the INFO byte used. SendMessage writes a frame, and DataReceive_Method rebuilds the reply
 * and publishes it through the MVVM Light messenger under the token "RegisterCMD". Connect must
 * run first to open the port and hook the handler; SendMessage empties the shared receive buffer
 * before each write, so the handler only gathers bytes that arrive after the latest request. Three
 * helpers turn status bytes into comma-separated resource strings.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using RalvaTix.Interface;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RD_V1 : Abstract.RS232Protocal
    {
        bool isFF = false;
        BMS BMSInstance;
        int pack = 0;
        /// <summary>
        /// Receive accumulator shared by SendMessage and DataReceive_Method. SendMessage replaces
        /// it with an empty array; each received chunk is appended by copying into a longer array.
        /// It starts as 1024 zero bytes, so nothing received before the first send gets through the
        /// length-field parse or the start-byte check.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// Single INFO byte of the latest builder that sets it; each such builder assigns it just
        /// before calling GenCommand, so its value carries no meaning between calls.
        /// </summary>
        byte PACKCOMMAND = 0x01;
        //协议功能码

        public HS_PACE_232_RD_V1(BMS bms)
        {
            // Keeps the BMS instance and sets the protocol identifier properties: serial 10,
            // version 0x10, custom serial 0.
            BMSInstance = bms;
            ProtocolSerial = (byte)10;
            ProtocolVersion = 0x10;
            CustomSerial = 0x00;
        }

        #region 数据转换成字符串
        /// <summary>
        /// Tests status1 bits from 0x80 down to 0x01, then status2 bits 0x40 down to 0x01, then bit
        /// 0x80 of status4, appending one resource string and a comma per set bit. Example: status1
        /// = 0x41 with status3 null gives the "SCP" and "CellOVP" strings joined by a comma.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3, byte? status4)
        {
            string str = "";

            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }

            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 has two meanings: it gives "ChargerInversed" only when
                // status3 is present and has bit 0x10 set, otherwise "SCP". Nothing else in
                // status3 is read.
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

            // status4 is nullable, so the lifted & yields null when it is absent, and the
            // comparison is then false.
            if ((status4 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TempDiffProtect") + ",";
            }

            // Collapses a doubled comma, which an empty resource string would leave, and removes
            // the trailing separator.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            // With no bit set the result is the "None" resource string rather than an empty
            // string.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /// <summary>
        /// Follows the same pattern as GetProtectStr for fault bits: status5 bits 0x80, 0x40, 0x20,
        /// 0x10, 0x04, 0x02 and 0x01 (0x08 is not tested), then status10 bits 0x20 down to 0x01. It
        /// has the same comma cleanup and "None" fallback.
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
        /// Same pattern for alarm bits: status8 bit 0x80, then bits 0x20 to 0x01 (0x40 is not
        /// tested), then all eight bits of status9 from 0x80 down. It has the same comma cleanup
        /// and "None" fallback.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string str = "";

            if ((status8 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TempDiffWarning") + ",";
            }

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
        #endregion

        #region 串口接收处理

        /// <summary>
        /// Returns 0 once the port is open and -2 if any step throws. The port runs at 8 data bits,
        /// no parity and one stop bit, at the given baud rate. IsConnect is only set after Open
        /// succeeds, so a failed open leaves it unchanged.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int result = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // A SerialPort object is only created when none exists. DisConnect sets the field
                // to null, so after a disconnect a fresh object is built here.
                if (_SerialPort == null) _SerialPort = new SerialPort(SerialPort);
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None; //无奇偶校验位
                _SerialPort.StopBits = StopBits.One; //一个停止位
                _SerialPort.DataBits = 8; //数据位

                // The handler is removed before it is added, so a reused port object keeps a
                // single subscription.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method; //当串口数据可用时的串口事件的委托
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
        /// Runs on the serial event thread. It appends each chunk to _surplusByte and returns early
        /// until the buffer holds a complete frame that passes every check. It then parses the
        /// header and the hex payload into a RecivePack and publishes it. The buffer is not cleared
        /// after a frame is published; only SendMessage empties it.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] byteRead = new byte[1024 * 4];//存储接收到的整串字符
                // At most 1024 bytes are taken per event, although the array has room for 4096.
                var length = _SerialPort.Read(byteRead, 0, 1024);
                if (length < 0x01) return;
                byte[] receivedata = new byte[length];//将该字符赋值给receivedata
                Array.Copy(byteRead, 0, receivedata, 0, length);//将byteRead数组中的内容copy到receivedata数组中
                // Copies the old accumulator, allocates one that is length bytes longer, then
                // writes the old bytes followed by the new chunk.
                byte[] old = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, old, 0, _surplusByte.Length);
                _surplusByte = new byte[length + (_surplusByte.Length)];
                Array.Copy(old, 0, _surplusByte, 0, old.Length);
                Array.Copy(receivedata, 0, _surplusByte, old.Length, receivedata.Length);
                // 18 bytes is the smallest frame: 13 header characters plus 5 trailing bytes, with
                // no payload.
                if (_surplusByte.Length < 0x12) return;
                // Characters 9 to 12 are a four-digit hex field. Its top nibble is a check value
                // and its low 12 bits are the payload length in characters. If these characters
                // are not hex, Parse throws and the catch ends the handler with the bytes still
                // buffered.
                UInt16 data = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte sumCheck = (byte)((int)(data >> 12));
                var sum = (data & 0x0f) + ((data & 0xf0) >> 4) + ((data & 0xf00) >> 8);
                // The check nibble is the two's complement of the sum of the three length nibbles,
                // mod 16. Example: length 0x012 gives a sum of 0+1+2 = 3, and ((~3)+1) & 0x0F =
                // 13, so the field must read "D012". Otherwise the handler waits for more data.
                byte system = (byte)((~(sum % 16)) + 1 & 0x0f);
                if (sumCheck != system) return;
                int len = data & 0x0FFF;
                // Waits until the buffer holds 18 fixed bytes plus the declared payload. For
                // length 0x012 that is 36 bytes.
                if (_surplusByte.Length < (0x12 + len)) return;
                // The frame must start with 0x7E and the newest byte must be carriage return 0x0D.
                // ChkResponseData then applies the frame check defined elsewhere in the class.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D) return;
                if (!ChkResponseData(_surplusByte)) return;
                byte[] receive_buff = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, receive_buff, 0, _surplusByte.Length);
                RecivePack recivePack = new RecivePack(0x00, new byte[1]);
                byte[] buffer = new byte[receive_buff.Length];
                receive_buff.CopyTo(buffer, 0);
                if ((buffer.Length != 0) && (buffer[0] != 0))
                {
                    // Two hex characters at offsets 3–4 give adr, and two at offsets 7–8 give num.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(buffer, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(Encoding.ASCII.GetString(buffer, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    // len keeps the whole 16-bit field including the check nibble, while InfoLen
                    // keeps only the low 12 bits.
                    UInt16 lenth = UInt16.Parse(Encoding.ASCII.GetString(buffer, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int infoLenth = (data & 0x0FFF);
                    recivePack.adr = adr;
                    recivePack.num = num;
                    recivePack.len = lenth;
                    recivePack.InfoLen = infoLenth;
                    byte[] _bytes = new byte[1024];
                    // The payload is everything between the 13 header characters and the last 5
                    // bytes. An odd final character is dropped by the /2 loop bound.
                    var _rxStr = Encoding.ASCII.GetString(buffer, 13, buffer.Length - 18);
                    _bytes = new byte[_rxStr.Length / 2];
                    for (int i = 0; i < _rxStr.Length / 2; i++)
                    {
                        try
                        {
                            _bytes[i] = byte.Parse(_rxStr.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch { continue; }
                    }
                    recivePack.Bytes = _bytes;
                }
                // For a frame parsed above, InfoLen is the masked length and is never negative, so
                // the pack is published to messenger subscribers registered with the "RegisterCMD"
                // token.
                if (recivePack.InfoLen > -1) Messenger.Default.Send(recivePack, "RegisterCMD");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns 0 after closing an open port or when there is nothing to close, and -2 if Close
        /// throws. The port field is set to null in every case, so the next Connect builds a new
        /// SerialPort.
        /// </summary>
        public override int DisConnect()
        {
            int result = -1;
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
                result = 0;
            }
            catch (Exception)
            {
                result = -2;
            }
            _SerialPort = null;
            return result;
        }

        #endregion

        #region 协议指令
        /// <summary>
        /// Returns 0 when written, -1 when there is no open port and -2 if Write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int result = -1;
            try
            {
                // Emptying the accumulator before every write drops any leftover bytes. This lets
                // the receive handler treat buffer offset 0 as the start of the reply to this
                // request.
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
            catch (Exception)
            {
                result = -2;
            }

            return result;
        }

        //获取pack数据
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Function code 0x42, flagged as polling. The single INFO byte sent is the adr value,
            // which is also stored in PACKCOMMAND.
            SendPack sendPack = new SendPack();
            PACKCOMMAND = adr;
            byte cmd = 0x42;
            byte[] sd = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }
        /// <summary>
        /// Function code 0x44, flagged as polling. The INFO byte is the command argument, 0x01 by
        /// default, and it is also copied into SendPack.PACKCOMMAND.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack sendPack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] sd = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sendPack.IsPolling = true;
            return sendPack;
        }
        /// <summary>
        /// Function code 0x90 with an empty INFO field.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x90;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }

        //控制命令
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // Function code 0x99. The INFO byte is the numeric value of the ControlCategory,
            // truncated to a byte.
            SendPack sendPack = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] sd = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0x9A. The INFO byte is 0x00 when MOSCtrl is true and 0x01 when it is
        /// false.
        /// </summary>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x9A;
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] sd = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0x9B, with the same true→0x00, false→0x01 mapping as the charging version.
        /// </summary>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] sd = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }

        //BMS指令
        public override SendPack Hibernate(byte adr)
        {
            // Function code 0x9C with no INFO bytes.
            SendPack sendPack = new SendPack();
            byte cmd = 0x9C;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xA0 with no INFO bytes.
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA0;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA1;
            // Function code 0xA1. The record number is sent big-endian in two bytes, so 300
            // becomes 0x01, 0x2C. Bits above 16 are dropped.
            byte[] sd = GenCommand(new byte[] { (byte)(No >> 8), (byte)No }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xA4 with no INFO bytes.
        /// </summary>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA4;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xA8 with 4 INFO bytes from the BmsCfgs[3] group. The NewValue strings are
        /// parsed with double.Parse, so a non-numeric value throws to the caller.
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA8;
            byte[] data = new byte[4];
            // Configs[2] is scaled by 1000, truncated and sent high byte first: "3.2" gives 3200 =
            // 0x0C80, sent as 0x0C, 0x80. Configs[3] is truncated without scaling.
            data[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            data[3] = (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue);
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xA9. SystemCfgs[0].Configs[0] is truncated to an int and sent as two
        /// big-endian bytes; the *1 does not change the value.
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[2] {
                (byte)((int)(Instance.SystemCfgs[0].Configs[0].SetValue * 1) >> 8),
                (byte)(int)(Instance.SystemCfgs[0].Configs[0].SetValue ) };
            byte cmd = 0xA9;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xAD, encoded the same way from SystemCfgs[0].Configs[1].
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[2] {
                (byte)((int)(Instance.SystemCfgs[0].Configs[1].SetValue*1) >> 8),
                (byte)(int)(Instance.SystemCfgs[0].Configs[1].SetValue ) };
            byte cmd = 0xAD;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xAC. The value is truncated and then integer-divided by 10 before the
        /// two-byte big-endian split: 1234 gives 123, sent as 0x00, 0x7B.
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[2] {
                (byte)(((int)(Instance.SystemCfgs[1].Configs[0].SetValue)/10) >> 8),
                (byte)((int)(Instance.SystemCfgs[1].Configs[0].SetValue)/10) };
            byte cmd = 0xAC;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xAA, using the same truncate-then-/10 two-byte encoding on
        /// SystemCfgs[1].Configs[1].
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[2] {
                (byte)(((int)(Instance.SystemCfgs[1].Configs[1].SetValue)/10) >> 8),
                (byte)((int)(Instance.SystemCfgs[1].Configs[1].SetValue)/10) };
            byte cmd = 0xAA;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xAB, using the same truncate-then-/10 two-byte encoding on
        /// SystemCfgs[1].Configs[2].
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[2] {
                (byte)(((int)(Instance.SystemCfgs[1].Configs[2].SetValue)/10) >> 8),
                (byte)((int)(Instance.SystemCfgs[1].Configs[2].SetValue)/10) };
            byte cmd = 0xAB;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xB4. One INFO byte, so only the low 8 bits of the truncated value are
        /// sent.
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[1] { (byte)(int)(Instance.SystemCfgs[2].Configs[0].SetValue) };
            byte cmd = 0xB4;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xEE. SystemCfgs[3].Configs[0] is truncated and sent as two big-endian
        /// bytes without scaling.
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[2] {
                (byte)(((int)(Instance.SystemCfgs[3].Configs[0].SetValue)) >> 8),
                (byte)((int)(Instance.SystemCfgs[3].Configs[0].SetValue)) };
            byte cmd = 0xEE;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xA5. One INFO byte taken from SystemCfgs[4].Configs[0].
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[1] { (byte)(int)(Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte cmd = 0xA5;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xA7. Three SystemCfgs[5] values, each truncated, divided by 10 and sent
        /// high byte first, giving 6 INFO bytes in Configs[0], [1], [2] order.
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[6] {
                (byte)(((int)(Instance.SystemCfgs[5].Configs[0].SetValue)/10) >> 8),
                (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue)/10),
                (byte)(((int)(Instance.SystemCfgs[5].Configs[1].SetValue)/10) >> 8),
                (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue)/10),
                (byte)(((int)(Instance.SystemCfgs[5].Configs[2].SetValue)/10) >> 8),
                (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue)/10)
            };
            byte cmd = 0xA7;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xA6 with no INFO bytes.
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA6;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xBD. SystemCfgs[6].Configs[0] is sent as two big-endian bytes without
        /// scaling.
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[2] {
                (byte)(((int)(Instance.SystemCfgs[6].Configs[0].SetValue)) >> 8),
                (byte)((int)(Instance.SystemCfgs[6].Configs[0].SetValue)),
            };
            byte cmd = 0xBD;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xED with no INFO bytes.
        /// </summary>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xED;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xAE with 5 INFO bytes from BmsCfgs[1]: Configs[0] ×1000 in two bytes,
        /// Configs[1] truncated in two bytes, and Configs[2] in one byte. Each NewValue is parsed
        /// with double.Parse.
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[5] {
                (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) >> 8),
                (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000),
                (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8),
                (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue),
                (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)
            };
            byte cmd = 0xAE;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xAF with no INFO bytes, flagged as polling.
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xAF;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xB1 with no INFO bytes.
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xB1;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xB2;
            // Six one-byte fields in year, month, day, hour, minute, second order. The year is
            // sent as an offset from 2000, so a year of 2000 + n is sent as n.
            byte[] data = new byte[6] { (byte)(dateTime.Year - 2000), (byte)dateTime.Month, (byte)dateTime.Day, (byte)dateTime.Hour, (byte)dateTime.Minute, (byte)dateTime.Second };
            byte[] sd = GenCommand(data, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xB3 with no INFO bytes.
        /// </summary>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xB3;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xB5 with 4 INFO bytes from BmsCfgs[3] Configs[0] and [1]. It uses the
        /// same ×1000 then truncated layout as SetSingleHibernateParameter, which reads Configs[2]
        /// and [3] of the same group.
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] data = new byte[4] {
                (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) >> 8),
                (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000),
                (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8),
                (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)
            };
            byte cmd = 0xB5;
            byte[] sd = GenCommand(data, (byte)Instance.Adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xB6 with no INFO bytes.
        /// </summary>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xB6;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xC1 with no INFO bytes, flagged as polling.
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xC1;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }
        /// <summary>
        /// Function code 0xC2 with no INFO bytes, flagged as polling.
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xC2;
            byte[] sd = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sd;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }
        #endregion
    }
}
