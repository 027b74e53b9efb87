/*
 * Implements an RS485 battery-management protocol over a serial port, using ASCII-hex frames. The
 * request builders put a command code, an address and info bytes through GenCommand and wrap the
 * result in a SendPack; SendMessage writes that frame. DataReceive_Method collects the reply in
 * the shared _surplusByte buffer until a whole frame can be checked. It then decodes the frame and
 * publishes a RecivePack through the MvvmLight Messenger under the "RegisterCMD" token. Connect
 * must run before SendMessage, and SendMessage empties the buffer before each write. The three
 * Get*Str methods turn status bitmasks into comma-separated localized text.
 */
using RalvaTix.Abstract;
using RalvaTix.Model;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Interface;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 协议-RS485-PACE.15
    /// </summary>
    public partial class CALNOTOR_RS485_V15 : RS485Protocal
    {
        private bool isFF;
        BMS BMSInstance;

        private int pack;

        /// <summary>
        /// Receive accumulator. Each DataReceived event appends its bytes at the end, and every
        /// parse attempt reads the frame from index 0. It starts as 1024 zero bytes, and
        /// SendMessage replaces it with an empty array.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];//上一个数据包剩余的数据
        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// 通讯版本-PACK(电池模组)命令
        /// 0x01:模组PACK;0x02:电芯CID1;0x03:温度TEMP;0x04:电芯均衡状态
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        /// <summary>
        /// Stores the BMS model and sets the fixed protocol identity values inherited from
        /// RS485Protocal.
        /// </summary>
        public CALNOTOR_RS485_V15(BMS bms) : base()
        {
            BMSInstance = bms;
            ProtocolSerial = 5;
            ProtocolVersion = 21;
            CustomSerial = 0;
        }

        /// <summary>
        /// 将以二进制表示的保护状态转换为以逗号分隔的文本
        /// </summary>
        /// <param name="status1">保护状态1</param>
        /// <param name="status2">保护状态2</param>
        /// <param name="status3">保护状态3</param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Checks status1 from bit 0x80 down to 0x01, then status2 from 0x40 down to 0x01,
            // appending each set bit's localized text followed by a comma. Bit 0x80 of status2 is
            // not mapped. Example: status1 = 0x81 with status2 = 0 gives the ChargerHighVoltage
            // text, a comma, then the CellOVP text.
            string errMsg = "";
            if ((status1 & 0x80) == 0x80)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")},";
            }

            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 is reported as ChargerInversed only when status3 is supplied
                // and has bit 0x10 set. A null status3 always yields the SCP text for this bit.
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    errMsg += $"{ResourceManager.Current.GetStringResourceByKey("ChargerInversed")},";
                }
                else
                {
                    errMsg += $"{ResourceManager.Current.GetStringResourceByKey("SCP")},";
                }
            }

            if ((status1 & 0x20) == 0x20)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOCP")},";
            }

            if ((status1 & 0x10) == 0x10)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOCP")},";
            }

            if ((status1 & 0x08) == 0x08)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("PackUVP")},";
            }

            if ((status1 & 0x04) == 0x04)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("PackOVP")},";
            }

            if ((status1 & 0x02) == 0x02)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CellUVP")},";
            }

            if ((status1 & 0x01) == 0x01)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CellOVP")},";
            }

            if ((status2 & 0x40) == 0x40)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("ENVUTP")},";
            }

            if ((status2 & 0x20) == 0x20)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("ENVOTP")},";
            }

            if ((status2 & 0x10) == 0x10)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("MOSOTP")},";
            }

            if ((status2 & 0x08) == 0x08)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("DSGUTP")},";
            }

            if ((status2 & 0x04) == 0x04)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CHGUTP")},";
            }

            if ((status2 & 0x02) == 0x02)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOTP")},";
            }

            if ((status2 & 0x01) == 0x01)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOTP")},";
            }

            // Collapses doubled commas, which appear only if a resource text ends with a comma or
            // is empty, then drops the trailing separator.
            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = errMsg.Replace(",,", ",").TrimEnd(',');
            }

            // When no mapped bit is set, the result is the localized None text rather than an
            // empty string.
            if (errMsg == string.Empty)
            {
                errMsg = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return errMsg;
        }

        /// <summary>
        /// 将以二进制表示的故障状态转换为以逗号分隔的文本
        /// </summary>
        /// <param name="status5">故障状态5</param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Maps the bits of status5 the same way as GetProtectStr. Bit 0x08 is not checked, so
            // a value of 0x08 alone returns the None text. Example: status5 = 0x05 gives the
            // NTCFault text, a comma, then the CHGMOSFault text.
            string errMsg = "";
            if ((status5 & 0x80) == 0x80)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("HeaterFault")},";
            }

            if ((status5 & 0x40) == 0x40)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CCBFault")},";
            }

            if ((status5 & 0x20) == 0x20)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("SamplingFault")},";
            }

            if ((status5 & 0x10) == 0x10)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CellFault")},";
            }

            if ((status5 & 0x04) == 0x04)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("NTCFault")},";
            }

            if ((status5 & 0x02) == 0x02)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")},";
            }

            if ((status5 & 0x01) == 0x01)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")},";
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = errMsg.Replace(",,", ",").TrimEnd(',');
            }
            if (errMsg == string.Empty)
            {
                errMsg = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return errMsg;
        }

        /// <summary>
        /// 将以二进制表示的报警状态转换为以逗号分隔的文本
        /// </summary>
        /// <param name="status8">报警状态8</param>
        /// <param name="status9">报警状态9</param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Only bits 0x20 down to 0x01 of status8 are checked, while all eight bits of status9
            // are. The separator cleanup and the None fallback work as in GetProtectStr.
            string errMsg = "";
            if ((status8 & 0x20) == 0x20)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOC")},";
            }

            if ((status8 & 0x10) == 0x10)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOC")},";
            }

            if ((status8 & 0x08) == 0x08)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("PackUV")},";
            }

            if ((status8 & 0x04) == 0x04)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("PackOV")},";
            }

            if ((status8 & 0x02) == 0x02)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CellUV")},";
            }

            if ((status8 & 0x01) == 0x01)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CellOV")},";
            }

            if ((status9 & 0x80) == 0x80)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("SOCLOW")},";
            }

            if ((status9 & 0x40) == 0x40)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("MOSOT")},";
            }

            if ((status9 & 0x20) == 0x20)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("ENVUT")},";
            }

            if ((status9 & 0x10) == 0x10)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("ENVOT")},";
            }

            if ((status9 & 0x08) == 0x08)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("DSGUT")},";
            }

            if ((status9 & 0x04) == 0x04)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CHGUT")},";
            }

            if ((status9 & 0x02) == 0x02)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOT")},";
            }

            if ((status9 & 0x01) == 0x01)
            {
                errMsg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOT")},";
            }

            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = errMsg.Replace(",,", ",").TrimEnd(',');
            }

            if (errMsg == string.Empty)
            {
                errMsg = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return errMsg;
        }

        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 after the port opens and -2 if any step throws, for example a missing or
            // busy port name. The initial -1 is never returned.
            int nRet = -1;

            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;

                if (_SerialPort == null)
                {
                    // A port object that already exists is reused. Its port name is updated while
                    // closed, and the baud rate and framing settings are applied again.
                    _SerialPort = new System.IO.Ports.SerialPort(SerialPort);
                }
                // SerialPort throws if PortName is changed while the port is open, so the name is
                // only assigned on a closed port.
                if (!_SerialPort.IsOpen)
                {
                    _SerialPort.PortName = SerialPort;
                }
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = System.IO.Ports.Parity.None;
                _SerialPort.StopBits = System.IO.Ports.StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is detached before being attached, so reusing the same SerialPort
                // object keeps a single handler.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                _SerialPort.Open();
                // IsConnect is set only after Open returns without throwing. On an exception it
                // keeps its previous value.
                IsConnect = true;
                nRet = 0;
            }

            catch (Exception ex)
            {
                nRet = -2;
            }
            return nRet;
        }

        /// <summary>
        /// Runs on the serial port's event thread for each DataReceived event. The bytes read are
        /// appended to _surplusByte, and the method then tries to parse one frame from the start of
        /// the buffer. Any check that cannot yet pass returns early without clearing the buffer, so
        /// the next event retries with more bytes. Any exception, such as non-hex text in the
        /// length field, is swallowed and the attempt is dropped.
        /// </summary>
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                // Up to 1024 bytes are read even though the array holds 4098. Bytes still waiting
                // after the read raise another event.
                var recBytes = new byte[4098];
                var count = _SerialPort.Read(recBytes, 0, 1024);
                if (count < 1)
                {
                    return;
                }

                // Builds a new array of old length plus count, old bytes first. Example: 10
                // buffered bytes plus 8 new ones give an 18-byte buffer with the new bytes at
                // offsets 10 to 17.
                var recbyte = new byte[count];
                Array.Copy(recBytes, 0, recbyte, 0, count);
                var tmpByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, tmpByte, 0, _surplusByte.Length);
                _surplusByte = new byte[count + _surplusByte.Length];
                Array.Copy(tmpByte, 0, _surplusByte, 0, tmpByte.Length);
                Array.Copy(recbyte, 0, _surplusByte, tmpByte.Length, recbyte.Length);

                //先判断数据长度是否够，-- SOI VER ADR CID2 LENGTH INFO CHKSUM EOI 数据最小长度为18
                if (_surplusByte.Length < 18)
                {
                    return;
                }

                // The LENGTH field is four ASCII hex characters at offsets 9 to 12. Its top nibble
                // checks the lower three nibbles, so that all four nibbles sum to 0 modulo 16.
                var lenstr = System.Text.Encoding.ASCII.GetString(_surplusByte, 9, 4);//获取信息段数据长度
                var lenInt = ushort.Parse(lenstr, System.Globalization.NumberStyles.HexNumber);
                var lengthChecksum = (byte)(lenInt >> 12);
                // Worked example for "400C": the lower nibbles sum to 12, and ~12 + 1 is -12,
                // which as a byte is 0xF4. Masking with 0x0F gives 4, which matches the top
                // nibble, so the frame continues. A sum of 16 gives 0.
                var buf = (byte)((lenInt & 0xF) + ((lenInt & 0xF0) >> 4) + ((lenInt & 0xF00) >> 8));
                var per = (byte)(~(buf % 16) + 1);
                var chk = (byte)(per & 0x0F);
                if (lengthChecksum != chk)
                {
                    return;
                }

                // The lower 12 bits give the INFO length in ASCII characters, 0 to 4095, so 12
                // here means six decoded bytes.
                var infolen = lenInt & 0xFFF;

                // A frame is only parsed once the buffer holds at least 18 + infolen bytes. A
                // shorter buffer waits for the next event.
                if (_surplusByte.Length < (18 + infolen))
                {
                    return;
                }

                // The start byte is checked at index 0, but the 0x0D terminator is checked on the
                // last byte of the whole buffer, not at offset 17 + infolen.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)//开始位和结束位
                {
                    return;
                }

                // ChkResponseData must accept the entire accumulated buffer. A rejection leaves
                // the buffer intact, so later bytes are appended to it.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }
                var TheBytes = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, TheBytes, 0, _surplusByte.Length);
                // Placeholder pack with a one-byte payload. Its fields are filled in below.
                var recivePack = new RecivePack(0x00, new byte[1]);
                var buff = new byte[TheBytes.Length];
                TheBytes.CopyTo(buff, 0);
                // Byte 0 was already confirmed as 0x7E, so every frame that reaches this point
                // takes this branch.
                if (buff.Length != 0 && buff[0] != 0)
                {
                    // Takes the address from characters 3 to 4 and the CID2 code from characters 7
                    // to 8. len keeps the full 16-bit LENGTH including its check nibble, while
                    // InfoLen holds only the 12-bit count. For "400C" these are 0x400C and 12.
                    var adr = byte.Parse(System.Text.Encoding.ASCII.GetString(buff, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    var num = byte.Parse(System.Text.Encoding.ASCII.GetString(buff, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    var len = ushort.Parse(System.Text.Encoding.ASCII.GetString(buff, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    recivePack.adr = adr;
                    recivePack.num = num;
                    recivePack.len = len;
                    recivePack.InfoLen = infolen;
                    var dataByte = new byte[1024];
                    if (buff.Length > 0)
                    {
                        // INFO is taken as everything from offset 13 up to the last five bytes of
                        // the buffer. It is decoded two characters per byte, and an odd trailing
                        // character is ignored.
                        var info = System.Text.Encoding.ASCII.GetString(buff, 13, buff.Length - 18);
                        dataByte = new byte[info.Length / 2];
                        for (int i = 0; i < info.Length / 2; i++)
                        {
                            // A pair that is not valid hex leaves 0 at that position, and decoding
                            // continues with the next pair.
                            try
                            {
                                dataByte[i] = byte.Parse(info.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            catch
                            {

                            }
                        }
                    }
                    recivePack.Bytes = dataByte;
                }

                // InfoLen comes from a 12-bit mask, so any frame reaching here is published. The
                // buffer is not cleared after publishing, so the same bytes stay at the front
                // until SendMessage empties it.
                if (recivePack.InfoLen >= 0)
                {
                    Messenger.Default.Send(recivePack, "RegisterCMD");
                }
            }
            catch (Exception)
            {

            }
        }

        public override int DisConnect()
        {
            // Returns 0 unless Close throws, in which case it returns -2. IsConnect is cleared
            // only when an open port was closed.
            int nRet = -1;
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
                nRet = 0;
            }

            catch (Exception)
            {
                nRet = -2;
            }
            // The port object is released on both paths, so the next Connect creates a new
            // SerialPort.
            _SerialPort = null;
            return nRet;
        }

        public override int SendMessage(byte[] message)
        {
            int nRet = -1;
            try
            {
                // Emptying the accumulator before the write means the reply is parsed from offset
                // 0 of a fresh buffer. This happens even when the write is then skipped.
                _surplusByte = new byte[0];
                // Returns 0 when written, -1 when there is no port or it is closed, and -2 when
                // Write throws.
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    nRet = 0;
                }
                else
                {
                    nRet = -1;
                }
            }

            catch (Exception)
            {
                nRet = -2;
            }
            return nRet;
        }

        /// <summary>
        /// 电池模拟量数据获取-查询电池组各个串联的PACK(号数由0x01到0x**)的制定命令的数据
        /// PACKCOMMAND=0x01 模组PACK
        /// PACKCOMMAND=0x02 单体CELL
        /// PACKCOMMAND=0x03 温度TEMP
        /// PACKCOMMAND=0x04 均衡BALANCE
        /// </summary>
        /// <param name="command">数据类型 默认0x01 模组数据 原来所有用0x42
        /// PACKCOMMAND=0x01 模组PACK
        /// PACKCOMMAND=0x02 单体CELL或均衡状态
        /// PACKCOMMAND=0x03 温度TEMP
        /// PACKCOMMAND=0x04 均衡BALANCE
        /// </param>
        /// <returns>返回发送包</returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Builds command 0x42 with the one-byte sub-command as INFO. As with every builder
            // here, the frame comes from GenCommand(info, address, code), and the code is also
            // stored in cmd.
            SendPack sendPack = new SendPack();
            // The shared PACKCOMMAND field is overwritten by several builders. The pack keeps its
            // own one-byte copy, which does not change when the field is reused later.
            PACKCOMMAND = command;
            var cmd = (byte)0x42;
            var rBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            // IsPolling is set only by the builders for 0x42, 0x44, 0xAF, 0xC1 and 0xC2. Every
            // other SendPack here leaves it at its default.
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// 电池工作状态-PACKCOMMAND=0x01 模组状态1-8，PACKCOMMAND=0x02 单体均衡标志1-20，PACKCOMMAND=0x03 电芯状态1-16
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Command 0x44 carries the sub-command the same way as GetPACKAnalog, including the
            // copy in sendPack.PACKCOMMAND.
            SendPack sendPack = new SendPack();
            PACKCOMMAND = command;
            var cmd = (byte)0x44;
            var rBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };//PACKCOMMAND
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 电池PACK数查询
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0x90;
            // Command 0x90 is sent with empty INFO.
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="category">指令类型 0--外部强制休眠指令  1--远程开机   2--清除剩余容量  3--充电唤醒  4--进入自动传感器存储模式  5-进入自动船舶存储模式</param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sendPack = new SendPack();
            // The enum value is sent as one byte, so the category's numeric value is what reaches
            // the device, for example 1 for remote power-on as listed above.
            PACKCOMMAND = (byte)category;
            var cmd = (byte)0x99;
            var rBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// 充电MOS管控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            // A true argument is encoded as 0x00 and false as 0x01 for command 0x9A.
            PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            var cmd = (byte)0x9a;
            var rBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 放电MOS管控制指令
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0x9b;
            // Uses the same true-to-0x00, false-to-0x01 encoding as the charging command, but with
            // code 0x9B.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            var rBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 休眠命令：休眠指令，通讯部分在不断电的情况下只剩下唤醒功能，并且再次接收通讯的情况下，通讯模块不启动，只有唤醒的功能
        /// </summary>
        /// <param name="adr"></param>
        public override SendPack Hibernate(byte adr)
        {
            // Command 0x9C has no INFO.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0x9c;
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取自动休眠参数
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            // Command 0xA0 reads the values that SetSingleHibernateParameter writes with 0xA8.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xa0;
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 历史记录读取
        /// </summary>
        /// <param name="No">序号 0-199 序号0 表示最新发生的记录</param>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xa1;
            var infoBytes = new byte[2];
            // No is sent as two big-endian bytes, for example 199 becomes 0x00 0xC7. Only the low
            // 16 bits of a larger value are kept.
            infoBytes[0] = (byte)((No >> 8) & 0xFF);
            infoBytes[1] = (byte)(No & 0xFF);
            var rBytes = GenCommand(infoBytes, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xA4;
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 自动休眠参数设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xa8;
            var infoBytes = new byte[4];
            // The first value is parsed with the current culture and scaled by 1000 before
            // truncation, for example "2.5" becomes 2500 and is sent as 0x09 0xC4. A non-numeric
            // NewValue throws FormatException to the caller.
            infoBytes[0] = (byte)((((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) >> 8) & 0xFF);
            infoBytes[1] = (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) & 0xFF);
            // The second value is truncated to an integer without scaling and sent as a big-endian
            // 16-bit number.
            infoBytes[2] = (byte)((((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8) & 0xff);
            infoBytes[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) & 0xff);
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 基准电压校正
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // SetValue is cast to int, truncating any fraction, and sent high byte first.
            var infoBytes = new byte[] { (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8) & 0xff), (byte)(((int)Instance.SystemCfgs[0].Configs[0].SetValue) & 0xff) };
            var cmd = (byte)0xa9;

            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 总电压校正
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Uses the same two-byte big-endian encoding as the reference-voltage command, taken
            // from the second item of SystemCfgs[0].
            var infoBytes = new byte[] { (byte)((((int)Instance.SystemCfgs[0].Configs[1].SetValue)>> 8) & 0xff), (byte)(((int)Instance.SystemCfgs[0].Configs[1].SetValue) & 0xff) };
            var cmd = (byte)0xAd;
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 充电电流校正
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // The value is divided by 10 before sending, for example 12345 becomes 1234 and is
            // sent as 0x04 0xD2.
            var infoBytes = new byte[] { (byte)((int)((Instance.SystemCfgs[1].Configs[0].SetValue)/10) >> 8 & 0xff), (byte)(((int)(Instance.SystemCfgs[1].Configs[0].SetValue)/10) & 0xff) };
            var cmd = (byte)0xAc;
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 电流零点校正
        /// </summary>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Takes the second item of SystemCfgs[1], divides it by 10 and sends it as two
            // big-endian bytes.
            var infoBytes = new byte[] { (byte)((int)(Instance.SystemCfgs[1].Configs[1].SetValue/10) >> 8 & 0xff), (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue/10) & 0xff) };
            var cmd = (byte)0xaa;
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// 放电电流校正
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Takes the third item of SystemCfgs[1], with the same divide-by-10 big-endian
            // encoding.
            var infoBytes = new byte[] { (byte)((int)(Instance.SystemCfgs[1].Configs[2].SetValue/10) >> 8 & 0xff), (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue/10) & 0xff) };
            var cmd = (byte)0xab;
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 串联数量设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xb4;
            // The series count is sent as a single byte, so only values from 0 to 255 are
            // represented directly.
            var infoBytes = new byte[] { (byte)(int)(Instance.SystemCfgs[2].Configs[0].SetValue) };
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 限流参数设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xEE;
            // The limit value is sent unscaled as a 16-bit big-endian number.
            var infoBytes = new byte[] { (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8) & 0xff), (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue) & 0xff) };
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 容量释放百分比
        /// </summary>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xa5;
            // The percentage is sent as one byte.
            var infoBytes = new byte[] { (byte)(int)(Instance.SystemCfgs[4].Configs[0].SetValue) };
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 电池PACK容量信息设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Three capacity values are each divided by 10 and packed high byte first into six
            // bytes. For example, 100000 becomes 10000 and is sent as 0x27 0x10.
            var spd = new byte[] {
               (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue/10) >> 8), (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue/10)),
               (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue/10) >> 8), (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue/10)),
               (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue/10) >> 8), (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue/10)),
            };
            var cmd = (byte)0xa7;
            var rBytes = GenCommand(spd, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 电池PACK容量信息读取
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            // Command 0xA6 reads the capacity values written by SetPACKCapacityInfo.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xA6;
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 均衡次数设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xBD;
            // Sends the first item of SystemCfgs[6] as two big-endian bytes.
            var infoBytes = new byte[] { (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8) & 0xff), (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue) & 0xff) };
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 限流参数读取
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            // Command 0xED has empty INFO and reads what SetCurrentLimitParameters writes with
            // 0xEE.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xED;
            var infoBytes = new byte[] { };
            var rBytes = GenCommand(infoBytes, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 过充过放-温度-核心参数设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xAE;
            // Five INFO bytes are sent: the first value scaled by 1000 as two bytes, the second
            // unscaled as two bytes, and the third as a single byte. All three are parsed from
            // text with double.Parse.
            var infoBytes = new byte[] { (byte)((((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) >> 8) & 0xff), (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) & 0xff)
            , (byte)((((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue))) >> 8) & 0xff), (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue))) & 0xff)
            , (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue))) & 0xff)};
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            // For this command the pack's PACKCOMMAND holds the whole five-byte INFO rather than
            // one sub-command byte.
            sendPack.PACKCOMMAND = infoBytes;
            return sendPack;
        }

        /// <summary>
        /// 过充过放-温度-核心参数读取
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            // Command 0xAF reads the values written by 0xAE and is marked as a polling request.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xAF;
            var infoBytes = new byte[] { };
            var rBytes = GenCommand(infoBytes, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 时间查询
        /// </summary>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            // Command 0xB1 has empty INFO.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xB1;
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设定时间
        /// </summary>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xB2;
            // The year is sent as its offset from 2000 in one byte, followed by month, day, hour,
            // minute and second, one byte each. Only years 2000 to 2255 fit.
            var infoBytes = new byte[] { (byte)(dateTime.Year - 2000), (byte)dateTime.Month, (byte)dateTime.Day
            , (byte)dateTime.Hour, (byte)dateTime.Minute, (byte)dateTime.Second };
            var rBytes = GenCommand(infoBytes, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 记录清空
        /// </summary>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            // Command 0xB3 has empty INFO.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xB3;
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 均衡参数设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xB5;
            // Uses the first two items of BmsCfgs[3]: the first is scaled by 1000, the second is
            // unscaled, and each is sent as two big-endian bytes.
            var infoBytes = new byte[] { (byte)((((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) >> 8) & 0xff), (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) & 0xff)
            , (byte)((((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue))) >> 8) & 0xff), (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue))) & 0xff)};
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 均衡参数读取
        /// </summary>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            // Command 0xB6 reads the values written by 0xB5.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xB6;
            var rBytes = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 软件版本信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            // Command 0xC1 is sent with empty INFO as a polling request.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xC1;
            var infoBytes = new byte[] { };
            var rBytes = GenCommand(infoBytes, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 产品设备信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            // Command 0xC2 is built like the version request, with empty INFO and IsPolling set.
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xC2;
            var infoBytes = new byte[] { };
            var rBytes = GenCommand(infoBytes, adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// BMS产品信息设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xC3;
            // A null string would make GetBytes throw ArgumentNullException to the caller.
            string strinfo = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] infoBytes = new byte[20];
            // ASCII encoding turns any non-ASCII character into '?'.
            byte[] strBytes = System.Text.Encoding.ASCII.GetBytes(strinfo);
            // INFO is always exactly 20 bytes. Shorter text is padded with zero bytes and longer
            // text is cut at 20.
            Array.Copy(strBytes, 0, infoBytes, 0, Math.Min(strBytes.Length, infoBytes.Length));
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// PACK产品信息设置
        /// </summary>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            var cmd = (byte)0xC4;
            // Builds the same fixed 20-byte ASCII INFO as the BMS variant, but from the second
            // item of SystemCfgs[7] and with command 0xC4.
            string strinfo = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] infoBytes = new byte[20];
            byte[] strBytes = System.Text.Encoding.ASCII.GetBytes(strinfo);
            Array.Copy(strBytes, 0, infoBytes, 0, Math.Min(strBytes.Length, infoBytes.Length));
            var rBytes = GenCommand(infoBytes, Instance.Adr, cmd);
            sendPack.command = rBytes;
            sendPack.cmd = cmd;
            return sendPack;
        }
    }
}
