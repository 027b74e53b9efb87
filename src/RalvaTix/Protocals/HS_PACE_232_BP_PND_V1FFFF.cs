/*
 * Talks to a battery management system over a serial port with framed requests and replies whose
 * fields are ASCII hex text. Connect opens the port at 8 data bits, no parity and one stop bit,
 * and hooks DataReceive_Method. Each SendMessage call empties the shared _surplusByte buffer. The
 * receive handler then appends incoming bytes to that buffer until a whole frame is present,
 * checks it, and publishes the decoded RecivePack through the MvvmLight Messenger under the token
 * "RegisterCMD". The Get/Set/Read builders never touch the port: each picks a cid2 code, packs its
 * arguments or BMS settings into big-endian bytes and passes them with the address to GenCommand,
 * returning the result in a SendPack. GetProtectStr, GetFaultStr and GetAlarmStr turn status bytes
 * into comma-separated localized text.
 */
using RalvaTix.Interface;
using RalvaTix.Model;

using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// RS232协议
    /// </summary>
    public partial class HS_PACE_232_BP_PND_V1FFFF : RS232Protocal
    {
        #region variable
        /// <summary>
        /// 是否支持独立命令
        /// false:使用BMS=[Adr]最后发送命令
        /// true:使用变量值
        /// </summary>
        private Boolean isFF = false;

        /// <summary>
        /// BMS对电池实例
        /// </summary>
        private BMS BMSInstance;

        /// <summary>
        /// 收到报文
        /// </summary>
        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// 从机地址
        /// </summary>
        private int pack;

        /// <summary>
        /// 每次没有被解析的数据
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        /// <summary>
        /// 命令类型
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        #endregion
        #region constructor/destructor
        /// <summary>
        /// 协议
        /// </summary>
        /// <param name="bms"></param>
        public HS_PACE_232_BP_PND_V1FFFF(BMS bms)
        {
            this.BMSInstance = bms;

            // ProtocolSerial, ProtocolVersion and CustomSerial get constant values here, so every
            // instance of this class starts with the same three identifiers.
            ProtocolSerial = 0x04;
            ProtocolVersion = 0x10;
            CustomSerial = 0xFFFF;
        }
        #endregion
        #region private method

        /// <summary>
        /// 告警信息
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Each set bit appends its localized text plus a comma, and the separators are tidied
            // at the end. Example: status1 = 0x81 passes the 0x80 and 0x01 tests, so the
            // ChargerHighVoltage text comes first and the CellOVP text second, joined by one
            // comma.
            String protect = "";
            //0x20129	06H	保护状态1
            //B0	充电器接入
            if ((status1 & 0x80) == 0x80)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            //B1	充电器极性反接
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 has two readings. It reports ChargerInversed only when
                // status3 is given and has bit 0x10 set. With status3 null, or with that bit
                // clear, it reports SCP.
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    protect += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    protect += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            //B2	放电电流保护
            if ((status1 & 0x20) == 0x20)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            //B3	充电电流保护
            if ((status1 & 0x10) == 0x10)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            //B4	整组电压过低保护
            if ((status1 & 0x08) == 0x08)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            //B5	整组电压过高保护
            if ((status1 & 0x04) == 0x04)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            //B6	电池电压过低保护
            if ((status1 & 0x02) == 0x02)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            //B7	电池电压过高保护
            if ((status1 & 0x01) == 0x01)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }

            //0x2012A	07H	保护状态2
            //B0	充电高温保护
            if ((status2 & 0x40) == 0x40)
            {
                // status2 is tested on bits 0x40 down to 0x01 only, so bit 0x80 never adds text.
                protect += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            //B1	放电高温保护
            if ((status2 & 0x20) == 0x20)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            //B2	MOS高温保护
            if ((status2 & 0x10) == 0x10)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            //B3	充电低温保护
            if ((status2 & 0x08) == 0x08)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            //B4	放电低温保护
            if ((status2 & 0x04) == 0x04)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            //B5	环境高温保护
            if ((status2 & 0x02) == 0x02)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            //B6	环境低温保护
            if ((status2 & 0x01) == 0x01)
            {
                protect += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }

            //替换重复
            if (!String.IsNullOrEmpty(protect))
            {
                // Replace collapses a double comma left by a resource that returned empty text.
                // TrimEnd then removes every trailing comma, so output made only of empty
                // resources ends as an empty string.
                protect = protect.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }

            // An empty result, whether from a zero bit pattern or from only empty resources,
            // becomes the None text instead of an empty string.
            if (protect == string.Empty)
            {
                protect = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return protect;
        }

        /// <summary>
        /// 返回故障字符串
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Uses the same append-and-tidy scheme as GetProtectStr, but over one byte. Bit 0x08
            // is not tested, so it never adds text.
            String fault = "";
            //B0	加热板故障
            if ((status5 & 0x80) == 0x80)
            {
                fault += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            //B1	CCB故障
            if ((status5 & 0x40) == 0x40)
            {
                fault += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            //B2	采样线故障
            if ((status5 & 0x20) == 0x20)
            {
                fault += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            //B3	电池故障
            if ((status5 & 0x10) == 0x10)
            {
                fault += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            //B5	温度传感器故障
            if ((status5 & 0x04) == 0x04)
            {
                fault += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            //B6	放电MOS故障
            if ((status5 & 0x02) == 0x02)
            {
                fault += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            //B7	充电MOS故障
            if ((status5 & 0x01) == 0x01)
            {
                fault += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }

            //B4:保留
            //替换重复
            if (!String.IsNullOrEmpty(fault))
            {
                fault = fault.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }

            if (fault == string.Empty)
            {
                fault = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return fault;
        }

        /// <summary>
        /// 告警信息
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // status8 contributes only bits 0x20 to 0x01, and bits 0x80 and 0x40 are ignored;
            // status9 uses all eight bits. Tests run from high bit to low, with status8 first.
            // Example: status8 = 0x03 and status9 = 0x80 yield the CellUV, CellOV and SOCLOW texts
            // in that order.
            String alarm = "";
            //B5	放电过流告警
            if ((status8 & 0x20) == 0x20)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            //B4	充电过流告警
            if ((status8 & 0x10) == 0x10)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            //B3	整组电压过低告警
            if ((status8 & 0x08) == 0x08)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            //B2	整组电压过高告警
            if ((status8 & 0x04) == 0x04)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            //B1	电池电压过低告警
            if ((status8 & 0x02) == 0x02)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            //B0	电池电压过高告警
            if ((status8 & 0x01) == 0x01)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }

            //B7	SOC过低告警
            if ((status9 & 0x80) == 0x80)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            //B6	MOS温度过高告警
            if ((status9 & 0x40) == 0x40)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            //B5	环境低温告警
            if ((status9 & 0x20) == 0x20)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            //B4	环境高温告警
            if ((status9 & 0x10) == 0x10)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            //B3	充电低温告警
            if ((status9 & 0x08) == 0x08)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            //B2	放电低温告警
            if ((status9 & 0x04) == 0x04)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            //B1	充电高温告警
            if ((status9 & 0x02) == 0x02)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            //B0	放电高温告警
            if ((status9 & 0x01) == 0x01)
            {
                alarm += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }

            //替换重复
            if (!String.IsNullOrEmpty(alarm))
            {
                alarm = alarm.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }

            if (alarm == string.Empty)
            {
                alarm = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return alarm;
        }

        #endregion

        #region public method

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and -2 if any setup step or Open throws. On failure
            // IsConnect keeps its previous value.
            int nRet = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;

                if (_SerialPort == null)
                {
                    // The port object is made only once and takes the requested port name on
                    // every call.
                    _SerialPort = new SerialPort(this.SerialPort);
                }
                // The settings are reapplied on every call, so a reconnect can use a new name or
                // baud rate. Changing PortName or calling Open on a port that is already open
                // throws, which lands in the catch and returns -2, so DisConnect must come first.
                _SerialPort.PortName = this.SerialPort;
                _SerialPort.BaudRate = this.BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is removed before it is added, so a kept port object never has it
                // attached more than once.
                _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);

                _SerialPort.Open();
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
        /// Runs on the serial port's event thread each time bytes arrive. It appends the new bytes
        /// to _surplusByte and returns early, keeping them, until the buffer holds a complete frame
        /// that passes every check. It then decodes the header fields and the hex info field and
        /// publishes the result. Any exception, for example from non-hex text in a parsed field, is
        /// swallowed and the bytes stay buffered.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Read is asked for at most 1024 bytes, so only the start of this 0x1002-byte
                // array is ever filled.
                Byte[] dataArray = new Byte[0x1000 + 2];
                Int32 size = _SerialPort.Read(dataArray, 0, 1024);
                // Read returns the number of bytes actually read, which can be fewer than
                // requested; zero leaves nothing to add.
                if (size < 1)
                {
                    return;
                }
                Byte[] bytesRead = new Byte[size];
                Array.Copy(dataArray, 0, bytesRead, 0, size);
                //数组拼接问题
                Byte[] lastdataArray = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, lastdataArray, 0, _surplusByte.Length);
                _surplusByte = new Byte[size + _surplusByte.Length];
                Array.Copy(lastdataArray, 0, _surplusByte, 0, lastdataArray.Length);
                Array.Copy(bytesRead, 0, _surplusByte, lastdataArray.Length, bytesRead.Length);

                // 18 is the size of a frame with an empty info field. That is 13 bytes before the
                // info field (the length field ends at offset 12) and 5 bytes after it, as the
                // info slice further down shows.
                if (_surplusByte.Length < 18)//一个完整包最少18个字节
                {
                    return;//下次事件接受
                }
                // Offsets 9 to 12 hold the length word as four ASCII hex characters. Its top
                // nibble is a check value over the lower twelve bits, and a non-hex character here
                // throws into the outer catch.
                UInt16 lenthHex = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                Byte lchk_hex_low = (Byte)(lenthHex >> 12);
                // The check nibble must equal the sum of the three low nibbles, negated modulo 16.
                // Example: for length 0x00C the sum is 12 and (~12 + 1) & 0x0F = 4, so only "400C"
                // passes. For 0x012 the sum is 3 and the check nibble must be D.
                Byte lchk_hex_high = (Byte)((~(((lenthHex & 0x000f) + ((lenthHex & 0x00f0) >> 4) + ((lenthHex & 0x0f00) >> 8)) % 16)+1) & 0x0f);
                // A mismatch returns without touching the buffer, so these bytes stay until the
                // next SendMessage clears them.
                if (lchk_hex_low != lchk_hex_high)
                {
                    return;
                }

                // The low twelve bits count the ASCII characters in the info field, so a full
                // frame is 18 plus that many bytes. With 0x00C the frame needs 30 bytes.
                int lenth = (lenthHex & 0x0fff);//取低12有效位
                if (_surplusByte.Length < 18 + lenth)//包不完整
                {
                    return;
                }
                // The frame is taken to span the whole buffer. It must have 0x7E at index 0 and
                // 0x0D as the buffer's last byte.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0d)
                {
                    return;
                }

                // A frame whose checksum fails is not parsed; the buffer is kept until the next
                // send clears it.
                if (!Abstract.RS232Protocal.ChkResponseData(_surplusByte))
                {
                    return;
                }
                Byte[] bytes = new Byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, bytes, 0, _surplusByte.Length);

                RecivePack pack = new RecivePack(0x00, new byte[1]);
                Byte[] values = new Byte[bytes.Length];
                bytes.CopyTo(values, 0);
                if ((values.Length == 0) || (values[0] == 0)) return;

                // adr is decoded from characters 3-4 and num from characters 7-8, each as a
                // two-character hex byte. Characters 1-2 and 5-6 are not decoded here.
                Byte adr = Byte.Parse(Encoding.ASCII.GetString(values, 3, 2), System.Globalization.NumberStyles.HexNumber);
                Byte num = Byte.Parse(Encoding.ASCII.GetString(values, 7, 2), System.Globalization.NumberStyles.HexNumber);
                // len keeps the whole length word, check nibble included, while InfoLen keeps only
                // the low twelve bits. For "400C", len is 0x400C and InfoLen is 12.
                UInt16 len = UInt16.Parse(Encoding.ASCII.GetString(values, 9, 4), System.Globalization.NumberStyles.HexNumber);

                int infoLen = (lenthHex & 0x0fff);//取低12有效位
                pack.adr = adr;
                pack.num = num;
                pack.len = len;
                pack.InfoLen = infoLen;
                Byte[] BytesHex = new Byte[1024];

                // The info text runs from offset 13 up to the five trailing bytes, so its length
                // follows the buffer size. Each pair of characters becomes one byte, and an odd
                // last character is dropped.
                String hexInfo = Encoding.ASCII.GetString(values, 13, values.Length - 18);
                BytesHex = new Byte[hexInfo.Length / 2];
                for (int i = 0; i < hexInfo.Length / 2; i++)
                {
                    try
                    {
                        // A pair that is not valid hex is skipped by the empty catch and leaves a
                        // zero in its slot, so one bad pair does not drop the frame.
                        BytesHex[i] = Byte.Parse(hexInfo.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                    }
                    catch
                    {
                    }
                }
                pack.Bytes = BytesHex;
                // Messenger.Default delivers the pack to recipients registered for RecivePack with
                // the "RegisterCMD" token, on this event thread. The buffer is not emptied after
                // publishing; that happens on the next SendMessage.
                if (pack.InfoLen >= 0)
                {
                    Messenger.Default.Send<RecivePack>(pack, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Returns 0 after a successful close, and also when the port was never created or not
            // open. Returns -2 if Close throws.
            int nRet = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                nRet = 0;
            }
            catch (Exception ex)
            {
                nRet = -2;
            }
            // The port object is dropped in every case, so the next Connect builds a new
            // SerialPort and attaches the handler to it.
            _SerialPort = null;
            return nRet;
        }

        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 after a write, -1 when there is no open port, and -2 if the write throws,
            // which includes a null message.
            int nRet = -1;
            try
            {
                // Emptying the buffer first means the next reply starts at index 0, where the
                // handler's 0x7E and length checks look for it. The buffer is emptied even when no
                // port is open.
                _surplusByte = new byte[0x00];//每次发，清空接收buffer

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
            catch (Exception ex)
            {
                nRet = -2;
            }
            return nRet;
        }

        /// <summary>
        /// 模拟量
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // The command byte is stored in the PACKCOMMAND field, which the other command
            // builders also overwrite, so the field holds whichever single info byte was built
            // last. The SendPack gets its own one-byte array holding that value.
            SendPack sendPack = new SendPack();
            PACKCOMMAND = command;
            Byte cid2 = 0x42;
            Byte[] data = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            // IsPolling is set here and by GetPACKAlarms, ReadFullParametersAndBatteryAlarm,
            // GetSoftwareVersionInformation and GetProductInformation. The other builders leave it
            // at its default.
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// 请求告警信息
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Same shape as GetPACKAnalog but with cid2 0x44. The command byte is the only info
            // byte and is also stored in the SendPack.
            SendPack sendPack = new SendPack();
            PACKCOMMAND = command;
            Byte cid2 = 0x44;
            Byte[] data = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 获取电池数量
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0x90;
            // An empty info array gives a frame that differs only by address and cid2. Hibernate,
            // ReadSingleHibernateParameter, ResetDefault and the other parameterless readers
            // follow this pattern.
            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack sendPack = new SendPack();

            // The enum's numeric value, cast to byte, becomes the single info byte. It is also
            // stored on the SendPack.
            PACKCOMMAND = (byte)category;

            Byte cid2 = 0x99;

            Byte[] data = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// 充电MOS控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();

            // true maps to 0x00 and false to 0x01. Unlike ControlCommand, this SendPack carries no
            // PACKCOMMAND array, although the shared field is still overwritten.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);

            Byte cid2 = 0x9A;

            Byte[] data = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 放电MOS控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0x9B;
            // Same mapping as ChargingMOSFETControl: true sends 0x00 and false sends 0x01.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            Byte[] data = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 休眠命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0x9C;

            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 读取单次休眠参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0xA0;

            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 读取1~250条历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0xA1;

            // No is sent big-endian in two bytes, so only its low 16 bits survive. No = 300 gives
            // 0x01, 0x2C.
            byte[] dd = new byte[2];
            dd[0] = (byte)(No >> 8);
            dd[1] = (byte)(No);

            Byte[] data = this.GenCommand(dd, adr, cid2);


            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 恢复缺省设置
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0xA4;

            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置单次休眠参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0xA8;

            Byte[] dd = new Byte[4];
            // The first setting is parsed as a decimal number, multiplied by 1000, truncated to an
            // integer and split high byte first, so "3.2" becomes 3200 and is sent as 0x0C, 0x80.
            // Double.Parse follows the current culture and throws on text it cannot read, and
            // nothing here catches that.
            dd[0] = (Byte)((((Int32)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) >> 8) & 0xff);
            dd[1] = (Byte)(((Int32)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) & 0xff);
            // The second setting is sent without scaling, truncated toward zero. "120" gives 0x00,
            // 0x78.
            dd[2] = (Byte)(((Int32)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8) & 0xff);
            dd[3] = (Byte)(((Int32)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) & 0xff);
            Byte[] data = this.GenCommand(dd, Convert.ToByte(Instance.Adr), cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 标定基准电压值
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // SetValue is truncated to an integer and sent as two bytes, high byte first. Values
            // above 65535 lose their upper bits.
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[0].Configs[0].SetValue>>8) & 0xff),(Byte)(((Int32)Instance.SystemCfgs[0].Configs[0].SetValue) & 0xff) };

            Byte cid2 = 0xA9;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 标定总压
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Uses the same two-byte encoding as the reference voltage, taken from the second
            // entry of SystemCfgs[0].
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[0].Configs[1].SetValue >> 8) & 0xff) ,(Byte)(((Int32)Instance.SystemCfgs[0].Configs[1].SetValue) & 0xff) };

            Byte cid2 = 0xAD;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 标定充电电流值
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // The cast binds before the division, so the integer is divided by 10 and then
            // shifted. A SetValue of 5000 becomes 500 and is sent as 0x01, 0xF4.
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8) & 0xff) ,(Byte)(((Int32)Instance.SystemCfgs[1].Configs[0].SetValue /10) & 0xff) };

            Byte cid2 = 0xAC;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 电流零点标定
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Scaled by 10 the same way as the charging current, taken from the second entry of
            // SystemCfgs[1].
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8) & 0xff) ,(Byte)(((Int32)Instance.SystemCfgs[1].Configs[1].SetValue / 10) & 0xff) };

            Byte cid2 = 0xAA;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 标定放电电流值
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Taken from the third entry of SystemCfgs[1] and divided by 10, like the other two
            // current calibrations.
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8) & 0xff) ,(Byte)(((Int32)Instance.SystemCfgs[1].Configs[2].SetValue / 10) & 0xff) };

            Byte cid2 = 0xAB;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置电池串数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Sent as a single byte, so only the low 8 bits of the truncated value reach the
            // frame.
            Byte[] dd = new Byte[]{ (Byte)(Int32)Instance.SystemCfgs[2].Configs[0].SetValue };

            Byte cid2 = 0xB4;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 保留命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Sends two unscaled bytes from SystemCfgs[3] with cid2 0xEE;
            // ReadCurrentLimitParameters uses 0xED.
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[3].Configs[0].SetValue >> 8) & 0xff) , (Byte)(((Int32)Instance.SystemCfgs[3].Configs[0].SetValue) & 0xff) };

            Byte cid2 = 0xEE;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置放电容量百分比
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Sends one byte from SystemCfgs[4], truncated to its low 8 bits.
            Byte[] dd = new Byte[]{ (Byte)(Int32)Instance.SystemCfgs[4].Configs[0].SetValue };

            Byte cid2 = 0xA5;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置PACK(额定容量,剩余容量,满充容量) 
        /// C# 容量除以10设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            // Sends three values from SystemCfgs[5] in entry order, each divided by 10 and written
            // as two bytes high first, giving six info bytes. An entry of 100000 becomes 10000 and
            // is sent as 0x27, 0x10.
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8) & 0xff) , (Byte)(((Int32)Instance.SystemCfgs[5].Configs[0].SetValue / 10) & 0xff)
            ,(Byte)(((Int32)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8) & 0xff),(Byte)(((Int32)Instance.SystemCfgs[5].Configs[1].SetValue / 10) & 0xff)
            ,(Byte)(((Int32)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8) & 0xff),(Byte)(((Int32)Instance.SystemCfgs[5].Configs[2].SetValue / 10) & 0xff)};

            Byte cid2 = 0xA7;

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 获取PACK(额定容量,剩余容量,满充容量) 
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xA6;
            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置循环次数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Sends two unscaled bytes from SystemCfgs[6]; counts above 65535 keep only their low
            // 16 bits.
            Byte[] dd = new Byte[] { (Byte)(((Int32)Instance.SystemCfgs[6].Configs[0].SetValue >> 8) & 0xff) , (Byte)(((Int32)Instance.SystemCfgs[6].Configs[0].SetValue) & 0xff) };
            Byte cid2 = 0xBD;
            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 读取电流限制相关参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0xED;

            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置全参数及电池告警参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xAE;
            Byte[] dd = new Byte[5];
            // Builds five info bytes from BmsCfgs[1]: the first setting ×1000 in two bytes, the
            // second unscaled in two bytes, and the third as one byte.
            dd[0] = (Byte)((((Int32)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) >> 8) & 0xff);
            dd[1] = (Byte)(((Int32)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) & 0xff);
            dd[2] = (Byte)(((Int32)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8) & 0xff);
            dd[3] = (Byte)(((Int32)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) & 0xff);
            dd[4] = (Byte)(Int32)Double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);
            Byte[] data = this.GenCommand(dd, Convert.ToByte(Instance.Adr), cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            // Here PACKCOMMAND carries all five info bytes, where the other builders that set it
            // store one.
            sendPack.PACKCOMMAND = dd;
            return sendPack;
        }

        /// <summary>
        /// 读取全参数及电池告警参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0xAF;

            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 获取BMS日期和时间
        /// </summary>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xB1;
            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置BMS当前日期/时间
        /// </summary>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();

            Byte cid2 = 0xB2;

            Byte[] dd = new Byte[6];
            // The year is sent as an offset from 2000 in one byte, so only years 2000 to 2255 fit.
            // Month, day, hour, minute and second follow, one byte each in that order.
            dd[0] = (Byte)(dateTime.Year - 2000);
            dd[1] = (Byte)(dateTime.Month);
            dd[2] = (Byte)(dateTime.Day);
            dd[3] = (Byte)(dateTime.Hour);
            dd[4] = (Byte)(dateTime.Minute);
            dd[5] = (Byte)(dateTime.Second);
            Byte[] data = this.GenCommand(dd, adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xB3;
            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xB5;
            Byte[] dd = new Byte[4];
            // Uses the first two entries of BmsCfgs[3], while SetSingleHibernateParameter uses the
            // next two entries of the same group. The encoding is the same: ×1000 for the first
            // value, unscaled for the second.
            dd[0] = (Byte)((((Int32)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) >> 8) & 0xff);
            dd[1] = (Byte)(((Int32)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) & 0xff);
            dd[2] = (Byte)(((Int32)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8) & 0xff);
            dd[3] = (Byte)(((Int32)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) & 0xff);
            Byte[] data = this.GenCommand(dd, Convert.ToByte(Instance.Adr), cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 读均衡参数
        /// </summary>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xB6;
            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }


        /// <summary>
        /// 获取软件版本信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xC1;
            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            sendPack.IsPolling = true;
            return sendPack;
        }


        /// <summary>
        /// 获取产品信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xC2;
            Byte[] data = this.GenCommand(new byte[] { }, adr, cid2);
            sendPack.command = data;
            sendPack.cmd = cid2;
            sendPack.IsPolling = true;
            return sendPack;
        }

        /// <summary>
        /// 设置BMS产品SN
        /// </summary>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xC3;

            // SetStrValue is encoded as ASCII, where characters outside ASCII become '?', then
            // copied into a fixed 20-byte field. Longer text is cut at 20 bytes, shorter text is
            // padded with zero bytes, and a null string makes GetBytes throw.
            String str = Instance.SystemCfgs[7].Configs[0].SetStrValue;

            Byte[] dd = new Byte[20];
            Byte[] SN = System.Text.Encoding.ASCII.GetBytes(str);
            Array.Copy(SN, 0, dd, 0, Math.Min(SN.Length, dd.Length));

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        /// <summary>
        /// 设置PACK产品SN
        /// </summary>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            Byte cid2 = 0xC4;

            // Builds the same 20-byte ASCII field as SetBMSProductInformation, from the second
            // entry of SystemCfgs[7], with cid2 0xC4.
            String str = Instance.SystemCfgs[7].Configs[1].SetStrValue;

            Byte[] dd = new Byte[20];
            Byte[] SN = System.Text.Encoding.ASCII.GetBytes(str);
            Array.Copy(SN, 0, dd, 0, Math.Min(SN.Length, dd.Length));

            Byte[] data = this.GenCommand(dd, Instance.Adr, cid2);

            sendPack.command = data;
            sendPack.cmd = cid2;
            return sendPack;
        }

        #endregion
    }
}
