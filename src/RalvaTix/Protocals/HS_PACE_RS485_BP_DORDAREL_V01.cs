/*
 * Implements one RS485 battery-management protocol: builder methods turn a BMS address and
 * configuration values into SendPack requests, and a serial receive handler collects reply bytes,
 * checks them and publishes each decoded reply. Every builder picks a one-byte command code, packs
 * its parameters into INFO bytes, with multi-byte values high byte first, and passes them with the
 * address to GenCommand. SendMessage empties the shared receive buffer _surplusByte before each
 * write. DataReceive_Method then appends incoming chunks to that buffer until a whole frame passes
 * its length, framing and checksum checks, and sends it as a RecivePack through the MVVM Light
 * messenger. Connect opens the port first, DisConnect closes it and drops the port object, and
 * GetProtectStr, GetFaultStr and GetAlarmStr turn status bytes into comma-separated localized
 * text.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// RS485 协议 版本V01 非验证
    /// </summary>
    public partial class HS_PACE_RS485_BP_DORDAREL_V01 : RS485Protocal
    {
        private bool isFF = false;
        /// <summary>
        /// Holds the BMS given to the constructor; the builders below read their values from their
        /// own BMS argument instead.
        /// </summary>
        private BMS BMSInstance;
        /// <summary>
        /// 未解析的Byte
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();
        int pack;
        
        /// <summary>
        /// Shared by the builders that carry a sub-command or control byte: each overwrites it and
        /// then reads it back at once, so its value is whatever the last such call stored.
        /// </summary>
        private byte PACKCOMMAND = 0x01;//获取单组BMS模拟量信息命令
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="bms"></param>
        public HS_PACE_RS485_BP_DORDAREL_V01(BMS bms)
        {
            // The BMS is only stored here; the three identifiers set next are not used elsewhere
            // in this file.
            this.BMSInstance = bms;
            this.ProtocolSerial = 0X04;
            this.ProtocolVersion = 0X01;
            this.CustomSerial = 0X00;

            
            
        }
        /// <summary>
        /// 获取异常字符串
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <param name="status3"></param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Each set bit appends its localized text plus a comma, checked from the highest bit
            // of status1 down to the lowest bit of status2, so the output order follows bit order.
            string protectStr = "";
            if ((status1 & 0x80) == 0x80) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")},"; }// 充电器高压
            // Bit 0x40 of status1 has two meanings, chosen by bit 0x10 of the optional status3:
            // set gives the charger-reversed text, while clear or a null status3 gives the
            // short-circuit text.
            if ((status1 & 0x40) == 0x40)
            {
                //根据标识位判断
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    protectStr += $"{ResourceManager.Current.GetStringResourceByKey("ChargerInversed")},";
                }
                else
                {
                    protectStr += $"{ResourceManager.Current.GetStringResourceByKey("SCP")},"; // 短路保护
                }

            }
            if ((status1 & 0x20) == 0x20) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("DSGOCP")},"; }// 放电过流
            if ((status1 & 0x10) == 0x10) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("CHGOCP")},"; }// 充电过流
            if ((status1 & 0x08) == 0x08) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("PackUVP")},"; }// 模块欠压
            if ((status1 & 0x04) == 0x04) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("PackOVP")},"; }// 模块过压
            if ((status1 & 0x02) == 0x02) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("CellUVP")},"; }// 电芯欠压
            if ((status1 & 0x01) == 0x01) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("CellOVP")},"; }// 电芯过压
            // Bit 0x80 of status2 is not tested, so it never adds text.
            if ((status2 & 0x40) == 0x40) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("ENVUTP")},"; }// 环境低温
            if ((status2 & 0x20) == 0x20) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("ENVOTP")},"; }// 环境过温
            if ((status2 & 0x10) == 0x10) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("MOSOTP")},"; }// MOS过温
            if ((status2 & 0x08) == 0x08) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("DSGUTP")},"; }// 放电低温
            if ((status2 & 0x04) == 0x04) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("CHGUTP")},"; }// 充电低温
            if ((status2 & 0x02) == 0x02) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("DSGOTP")},"; }// 放电过温
            if ((status2 & 0x01) == 0x01) { protectStr += $"{ResourceManager.Current.GetStringResourceByKey("CHGOTP")},"; }// 充电过温
            // Every entry ends with a comma, so TrimEnd removes the last separator, and Replace
            // collapses the doubled commas an empty resource string would leave. Example: status1
            // = 0x05 and status2 = 0x00 give the PackOVP text, a comma, then the CellOVP text.
            if (!string.IsNullOrEmpty(protectStr))
                protectStr = protectStr.Replace(",,", ",").TrimEnd(',');
            // Reached when no tested bit is set, or when every matched resource text was empty, so
            // the caller always gets a non-empty label.
            if (protectStr == string.Empty)
            {
                protectStr = $"{ResourceManager.Current.GetStringResourceByKey("None")}";
            }
            return protectStr;
        }
        /// <summary>
        /// 获取故障字符串
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Works like GetProtectStr on a single byte, from bit 0x80 down to bit 0x01.
            string faultStr = "";
            if ((status5 & 0x80) == 0x80) { faultStr += $"{ResourceManager.Current.GetStringResourceByKey("HeaterFault")},"; } //加热器异常
            if ((status5 & 0x40) == 0x40) { faultStr += $"{ResourceManager.Current.GetStringResourceByKey("CCBFault")},"; }// conteactor故障
            if ((status5 & 0x20) == 0x20) { faultStr += $"{ResourceManager.Current.GetStringResourceByKey("SamplingFault")},"; } //AFE采样故障
            if ((status5 & 0x10) == 0x10) { faultStr += $"{ResourceManager.Current.GetStringResourceByKey("CellFault")},"; }// 电芯故障
            // Bit 0x08 of status5 is not tested, so that bit never adds text.
            if ((status5 & 0x04) == 0x04) { faultStr += $"{ResourceManager.Current.GetStringResourceByKey("NTCFault")},"; } //NTC故障
            if ((status5 & 0x02) == 0x02) { faultStr += $"{ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")},"; } // 放电管故障
            if ((status5 & 0x01) == 0x01) { faultStr += $"{ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")},"; } // 充电管故障
            // Same joining rule as GetProtectStr: trailing comma removed, doubled commas
            // collapsed, and the None text when nothing is left.
            if (!string.IsNullOrEmpty(faultStr))
                faultStr = faultStr.Replace(",,", ",").TrimEnd(',');
            if (faultStr == string.Empty)
            {
                faultStr = $"{ResourceManager.Current.GetStringResourceByKey("None")}";
            }
            return faultStr;
        }
        /// <summary>
        /// 获取警告字符串
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Only the low six bits of status8 are tested, while all eight bits of status9 are,
            // and entries follow that order from status8 bit 0x20 down to status9 bit 0x01.
            string alarmStr = "";
            if ((status8 & 0x20) == 0x20) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("DSGOC")},"; }// 放电过流警告
            if ((status8 & 0x10) == 0x10) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("CHGOC")},"; }// 充电过流：警
            if ((status8 & 0x08) == 0x08) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("PackUV")},"; }// 模块欠压警告
            if ((status8 & 0x04) == 0x04) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("PackOV")},"; }// 模块过压警告
            if ((status8 & 0x02) == 0x02) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("CellUV")},"; }// 电芯欠压：警
            if ((status8 & 0x01) == 0x01) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("CellOV")},"; } //电芯过压趋势

            if ((status9 & 0x80) == 0x80) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("SOCLOW")},"; } // SOC偏低告警
            if ((status9 & 0x40) == 0x40) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("MOSOT")},"; }// MOS过温告警
            if ((status9 & 0x20) == 0x20) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("ENVUT")},"; }// 环境低温
            if ((status9 & 0x10) == 0x10) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("ENVOT")},"; }// 环境过温告警
            if ((status9 & 0x08) == 0x08) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("DSGUT")},"; } // 放电低温告警
            if ((status9 & 0x04) == 0x04) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("CHGUT")},"; }// 充电低温告警
            if ((status9 & 0x02) == 0x02) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("DSGOT")},"; }// 放电过温告警
            if ((status9 & 0x01) == 0x01) { alarmStr += $"{ResourceManager.Current.GetStringResourceByKey("CHGOT")},"; }// 充电过温告警
            // Same joining and empty-result rule as the protect and fault strings.
            if (!string.IsNullOrEmpty(alarmStr))
                alarmStr = alarmStr.Replace(",,", ",").TrimEnd(',');
            if (alarmStr == string.Empty)
            {
                alarmStr = $"{ResourceManager.Current.GetStringResourceByKey("None")}";
            }
            return alarmStr;
        }

        /// <summary>
        ///     连接
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and -2 if any step throws, for example when the port
            // name is unknown or already in use; -1 is never returned.
            int ret = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;

                // The port object is reused if it already exists and takes the current port name;
                // the DataReceived handler is removed before it is added, so a repeated Connect
                // attaches it only once. DisConnect sets it to null, so the next Connect builds a
                // new port.
                if (_SerialPort == null) { _SerialPort = new SerialPort(SerialPort); }
                _SerialPort.PortName = SerialPort;

                // The line settings are fixed at 8 data bits, no parity and one stop bit; only the
                // port name and baud rate come from the caller.
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                // If Open throws, IsConnect keeps its previous value and the configured port
                // object stays assigned for the next Connect.
                _SerialPort.Open();
                IsConnect = true;
                ret = 0;
            }
            catch (Exception ex)
            {

                ret = -2;
            }
            return ret;
        }




        /// <summary>
        ///     串口数据接收处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // At most 1024 bytes are taken per event even though the array holds 4098; iLength
                // is the count actually read, and anything further waits for the next event.
                Byte[] ReceivedData = new Byte[4098];
                Int32 iLength = this._SerialPort.Read(ReceivedData, 0, 1024);
                // An event that yields no bytes leaves the buffer unchanged.
                if (iLength < 1)
                {
                    return;
                }
                byte[] mainBytes = new byte[iLength];
                Array.Copy(ReceivedData, 0, mainBytes, 0, iLength);

                //未处理数据
                byte[] tempBytes = new byte[_surplusByte.Length];
                // The old buffer is copied aside so a new array can hold the old bytes followed by
                // the new ones.
                Array.Copy(_surplusByte, 0, tempBytes, 0, _surplusByte.Length);

                // Example: 10 buffered bytes plus a 12-byte chunk give a 22-byte buffer with the
                // new chunk at offsets 10 to 21.
                _surplusByte = new byte[iLength + _surplusByte.Length];
                Array.Copy(tempBytes, 0, _surplusByte, 0, tempBytes.Length);
                Array.Copy(mainBytes, 0, _surplusByte, tempBytes.Length, mainBytes.Length);


                // 18 bytes is the fixed overhead around INFO: the start byte and 12 header
                // characters before offset 13, plus 5 bytes after INFO. Shorter buffers wait for
                // more data.
                if (_surplusByte.Length < 18)
                {
                    //数据不足18
                    return;
                }
                // LEN is four ASCII hex characters at offsets 9 to 12. Text that is not hex makes
                // Parse throw, and the outer catch ends the event with the buffer kept. This
                // includes the 1024 zero bytes the buffer starts with before the first SendMessage
                // empties it.
                ushort infoLen = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                // The top nibble of LEN is its own checksum over the three lower nibbles.
                byte lchk = (byte)(infoLen >> 12);
                // The check nibble is the two's complement of the nibble sum, modulo 16. Example:
                // LEN "6046" has lower nibbles 0, 4 and 6, summing to 10; (~10 + 1) & 0xF = 6,
                // which matches the top nibble. A sum that is a multiple of 16 needs a check
                // nibble of 0, so "0000" passes.
                byte realLchk = (byte)((~(((infoLen & 0x000F) + ((infoLen & 0x00F0) >> 4) + ((infoLen & 0x0F00) >> 8)) % 0x10) + 1) & 0x000f);
                if (lchk != realLchk)
                {
                    return;
                }
                // The low 12 bits give the INFO length counted in ASCII characters of the buffer,
                // two per decoded byte, so the range is 0 to 4095.
                int realLen = (infoLen & 0x0FFF);
                // Example: a low part of 0x046 = 70 needs at least 18 + 70 = 88 buffered bytes;
                // with fewer, the handler returns and waits for the next chunk.
                if (_surplusByte.Length < 18 + realLen)
                {
                    //数据
                    return;
                }

                
                // The whole buffer, not just the expected frame length, must start with 0x7E and
                // end with 0x0D. Extra bytes after a frame make this fail until a later chunk
                // again ends in 0x0D.
                if (!(_surplusByte[0] == 0x7E && _surplusByte[_surplusByte.Length - 1] == 0x0D))
                {
                    return;
                }

                // A frame whose checksum fails is not decoded; like the checks above, this returns
                // with the buffer kept until the next send clears it.
                if (!Protocals.HS_PACE_RS485_BP_DORDAREL_V01.ChkResponseData(_surplusByte))
                {
                    return;
                }
                // Decoding works on copies, so _surplusByte itself is left as it is.
                byte[] _DataBytes = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _DataBytes, 0, _surplusByte.Length);
                RecivePack recivePack = new RecivePack(0x00, new byte[1]);
                var workingBuf = new byte[_DataBytes.Length];
                _DataBytes.CopyTo(workingBuf, 0);
                if (workingBuf.Length != 0 && workingBuf[0] != 0x00)
                {
                    // The address is the two hex characters at offsets 3 and 4.
                    var adr = byte.Parse(Encoding.ASCII.GetString(workingBuf, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    // The two hex characters at offsets 7 and 8 become the pack's num field.
                    var num = byte.Parse(Encoding.ASCII.GetString(workingBuf, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    // This is the same LEN value as infoLen, stored whole with its check nibble;
                    // InfoLen below keeps only the 12-bit length.
                    ushort length = ushort.Parse(Encoding.ASCII.GetString(workingBuf, 9, 4), System.Globalization.NumberStyles.HexNumber);

                    recivePack.adr = (byte)adr;
                    //实例号
                    recivePack.num = (byte)num;
                    recivePack.len = length;
                    //LEN 的Bit 11 ~ Bit 0 为 INFO 长度，值等于 LCHKSUM区。INFO 长度为二进制正整数，当 INFO 长度
                    //有效值为 0 时，表示此协议包不携带 INFO数据。
                    recivePack.InfoLen = realLen;//获取INFO实际长度
                    byte[] infoBytes = new byte[1024];
                    // The INFO text runs from offset 13 to five bytes before the end, and is
                    // measured from the buffer length rather than from realLen. The two agree only
                    // when the buffer holds exactly one frame.
                    string readInfo = Encoding.ASCII.GetString(workingBuf, 13, workingBuf.Length - 18);

                    // Each pair of hex characters becomes one byte; with an odd character count,
                    // the last character is dropped by the integer division.
                    infoBytes = new byte[readInfo.Length / 2];
                    for (int i = 0; i < readInfo.Length / 2; i++)
                    {
                        try
                        {
                            // A pair that is not valid hex throws, and the empty catch leaves that
                            // byte at 0 while decoding goes on.
                            infoBytes[i] = byte.Parse(readInfo.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch { }

                    }
                    recivePack.Bytes = infoBytes;
                }

                // realLen is masked to 12 bits and so is never negative, which means every frame
                // that reached the decode branch is published.
                if (recivePack.InfoLen >= 0)
                {



                    // Only recipients registered for RecivePack with the "RegisterCMD" token
                    // receive it. The buffer is not emptied here, so a later chunk is appended
                    // after this frame until the next SendMessage clears it.
                    Messenger.Default.Send<RecivePack>(recivePack, "RegisterCMD");
                }


            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        ///     关闭串口并且退出
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Returns 0 when the port was closed or was not open, and -2 if Close throws.
            int ret = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    // IsConnect is only reset when an open port was actually closed.
                    IsConnect = false;
                }
                ret = 0;
            }
            catch (Exception ex)
            {
                ret = -2;

            }
            // The port object is dropped in every case, even after a failed Close, so the next
            // Connect creates a new one.
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        ///     通用发送数据
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 after a write, -1 when there is no open port, and -2 if the write throws.
            int ret = -1;
            try
            {
                // The receive buffer is emptied before every send, even when the write does not
                // happen, so reply assembly starts fresh for each request. It also discards any
                // earlier frame or leftover bytes.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    // The bytes are written as given; any framing must already be in message.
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
                // A null message also lands here, because reading its Length throws inside the
                // try.
                ret = -2;
            }
            return ret;
        }
        /// <summary>
        /// 读取模块模拟量信息
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Command 0x42 with the sub-command as a one-byte INFO; the same byte is copied into
            // the SendPack for the code that handles the reply.
            SendPack sendPack = new SendPack();
            byte cmd = 0x42;
            // This overwrites the shared field for later builders, though this method uses the
            // parameter directly.
            PACKCOMMAND = command;
            byte[] sendCMD = GenCommand(new byte[] { command }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            // Marked as polling, like the alarm, alarm-parameter, version and product reads in
            // this class.
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[] { command };
            return sendPack;
        }
        /// <summary>
        /// 读取模块告警状态
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Command 0x44; unlike GetPACKAnalog, the INFO is built from the shared field after
            // storing the parameter in it, which gives the same byte.
            SendPack sendPack = new SendPack();
            byte cmd = 0x44;
            PACKCOMMAND = command;
            byte[] sendCMD = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { command };
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取电池组数量,该命令行主要用于带 Master的应用汇流架构中，查询各接入从机数性
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Command 0x90 with an empty INFO, so only the address and command code vary.
            SendPack sendPack = new SendPack();
            byte cmd = 0x90;
            byte[] sendCMD = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;

        }

        /// <summary>
        /// 开关机控制
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The enum value is cast to a byte, so only its low 8 bits are sent as the control
            // code.
            SendPack sendPack = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;

            byte[] sendCMD = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// 充电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            // The boolean is inverted on the wire: true sends 0x00 and false sends 0x01. Unlike
            // ControlCommand, the byte is not copied into the SendPack.
            PACKCOMMAND = (MOSCtrl ? (byte)0x00 : (byte)0x01);
            byte cmd = 0x9A;
            byte[] sendCMD = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 放电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x9B;
            // Same inverted mapping as the charging control, under command 0x9B.
            PACKCOMMAND = (MOSCtrl ? (byte)0x00 : (byte)0x01);
            byte[] sendCMD = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 电池设置为休眠状态
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            // Command 0x9C with no parameters.
            SendPack sendPack = new SendPack();
            byte cmd = 0x9C;
            byte[] sendCMD = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读单次休眠模式参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            // Command 0xA0 with an empty INFO.
            SendPack sendPack = new SendPack();
            byte cmd = 0xA0;
            byte[] sendCMD = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        ///  读历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA1;
            // The record number is sent as 16 bits, high byte first, and higher bits are dropped.
            // Example: No = 300 gives 0x01, 0x2C.
            byte[] packCommand = new byte[2];
            packCommand[0] = (byte)(No >> 8);
            packCommand[1] = (byte)(No);
            byte[] sendCMD = GenCommand(packCommand, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 恢复参数默认值
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA4;
            byte[] sendCMD = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置休眠参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xA8;
            byte[] sendBytes = new byte[4];
            // The first value is a decimal string scaled by 1000 and truncated. Example: "3.25"
            // gives 3250, sent as 0x0C, 0xB2. double.Parse uses the current culture, and a bad
            // string throws out of this method uncaught.
            sendBytes[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0) >> 8);
            sendBytes[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0));
            // The second value is truncated without scaling. Example: "600.9" gives 600, sent as
            // 0x02, 0x58.
            sendBytes[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            sendBytes[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 参考电压校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // SetValue is truncated to int and sent as 16 bits, high byte first. Example: 53000
            // gives 0xCF, 0x08; values above 65535 lose their upper bits.
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte cmd = 0xA9;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 
        /// 总电压校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };
            byte cmd = 0xAD;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 充电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // The cast applies first, then the division by 10, then the shift. Example: 25000
            // gives 2500 = 0x09C4, sent as 0x09, 0xC4.
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte cmd = 0xAC;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 电流零点校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Same divide-by-10 packing. A negative value is sent in two's complement, for example
            // -500 gives -50, sent as 0xFF, 0xCE.
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte cmd = 0xAA;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 放电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Third entry of the same group, packed the same way under command 0xAB.
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte cmd = 0xAB;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 电池串数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // A single byte, so only values 0 to 255 pass unchanged; 260 would be sent as 4.
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue) };

            byte cmd = 0xB4;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 设置电流限制参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Unscaled 16-bit value, high byte first, under command 0xEE.
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue };

            byte cmd = 0xEE;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// 设置容量释放百分比
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // One unscaled byte under command 0xA5, with the same 0 to 255 range.
            byte[] sendBytes = new byte[] { (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue) };

            byte cmd = 0xA5;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 设置PACK容量相关信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Three entries of group 5, each divided by 10 and sent as 16 bits, give a fixed
            // 6-byte INFO in entry order.
            byte[] sendBytes = new byte[6] {
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10>>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10>>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10>>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10),
            };

            byte cmd = 0xA7;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 读取PACK容量相关信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte[] sendBytes = new byte[0];

            byte cmd = 0xA6;
            byte[] sendCMD = GenCommand(sendBytes, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// 总循环次数设置 周
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Unscaled 16-bit count, high byte first, under command 0xBD.
            byte[] sendBytes = new byte[] {(byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue>>8),(byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue)};

            byte cmd = 0xBD;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取电流限制参数设置 
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            // Empty INFO; only the address and command 0xED vary.
            byte[] sendBytes = new byte[] { };


            byte cmd = 0xED;
            byte[] sendCMD = GenCommand(sendBytes, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置3类告警参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Five bytes: the first value scaled by 1000 as 16 bits, the second unscaled as 16
            // bits, and the third truncated to a single byte. A bad string throws out of the
            // method.
            byte[] sendBytes = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue)*1000.0)>>8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0)),
                (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)>>8),
                (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)),
                (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue),
            };

            byte cmd = 0xAE;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            // Here the SendPack carries the whole parameter block rather than a one-byte
            // sub-command.
            sendPack.PACKCOMMAND = sendBytes;
            return sendPack;
        }
        /// <summary>
        /// 读取3类告警参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte[] sendBytes = new byte[] { };
            byte cmd = 0xAF;
            byte[] sendCMD = GenCommand(sendBytes, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            // Polling read with an empty INFO under command 0xAF.
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取时间信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            // Empty INFO under command 0xB1.
            SendPack sendPack = new SendPack();
            byte[] sendBytes = new byte[] { };

            byte cmd = 0xB1;
            byte[] sendCMD = GenCommand(sendBytes, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();
            // The year is sent as its offset from 2000 in one byte, so years 2000 to 2255 fit, and
            // the other fields go one byte each in year, month, day, hour, minute and second
            // order.
            byte[] sendBytes = new byte[6] {
                (byte)(dateTime.Year - 2000),
                (byte)( dateTime.Month),
                (byte)(dateTime.Day),
                (byte)(dateTime.Hour),
                (byte)(dateTime.Minute),
                (byte)(dateTime.Second)};
            byte cmd = 0xB2;
            byte[] sendCMD = GenCommand(sendBytes, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 清空历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPack = new SendPack();
            // Empty INFO under command 0xB3.
            byte[] sendBytes = new byte[] { };

            byte cmd = 0xB3;
            byte[] sendCMD = GenCommand(sendBytes, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Uses the first two entries of the same group 3 as the hibernate parameters: the
            // first is scaled by 1000 and the second is truncated, each sent as 16 bits.
            byte[] sendBytes = new byte[4] {
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0) >> 8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0)) ,
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) ) >> 8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) ))
            };
            byte cmd = 0xB5;
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取均衡参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            // Empty INFO under command 0xB6.
            byte[] sendBytes = new byte[] { };
            byte cmd = 0xB6;
            byte[] sendCMD = GenCommand(sendBytes, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// 读取固件版本信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            // Polling read with an empty INFO under command 0xC1.
            byte cmd = 0XC1;
            byte[] sendCMD = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 读取产品信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            // Polling read with an empty INFO under command 0xC2.
            byte cmd = 0xC2;
            byte[] sendCMD = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        ///  设置BMS产品序列号
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xC3;
            string valueStr = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The serial number is padded with zero bytes to a fixed 20 bytes. A string longer
            // than 20 ASCII bytes is cut to 20, and non-ASCII characters are encoded as '?'.
            byte[] sendBytes = new byte[20];
            byte[] tempBytes = Encoding.ASCII.GetBytes(valueStr);
            Array.Copy(tempBytes, 0, sendBytes, 0, Math.Min(tempBytes.Length, sendBytes.Length));
            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置PACK机柜序列号
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xC4;
            string valueStr = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // Uses the same fixed 20-byte, zero-padded ASCII layout as the BMS serial number,
            // taken from the second entry of group 7 under command 0xC4.
            byte[] sendBytes = new byte[20];
            byte[] tempBytes = Encoding.ASCII.GetBytes(valueStr);
            Array.Copy(tempBytes, 0, sendBytes, 0, Math.Min(tempBytes.Length, sendBytes.Length));

            byte[] sendCMD = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = sendCMD;
            sendPack.cmd = cmd;
            return sendPack;
        }
    }
}
