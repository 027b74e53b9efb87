/*
 * Implements a serial-port battery-management protocol. The builder methods turn an address and
 * settings from a BMS model into SendPack objects, passing info bytes, address and a command code
 * to GenCommand. SendMessage empties the shared _surplusByte buffer and writes a frame.
 * DataReceive_Method appends incoming bytes to that buffer until one whole frame passes its
 * checks, then decodes the frame's hex text and publishes a RecivePack through the MvvmLight
 * Messenger under the token "RegisterCMD". Connect must succeed before SendMessage can write. The
 * three Get*Str methods turn protection, fault and alarm status bytes into comma-joined localized
 * text.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_DC_V1 : RS232Protocal
    {
        private bool isFF;//标识是否是组招传递的消息
        private BMS BMSInstance;//标识组招时发送的协议对象
        private int pack = 0;//标识上一次组招为第几个pack回复的信息
        /// <summary>
        /// Starts as 1024 zero bytes. SendMessage replaces it with an empty array before each
        /// write, and DataReceive_Method grows it by appending every read.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];//接收到数据时储存数据

        #region 命令处理
        private List<RecivePack> recivePacks = new List<RecivePack>();
        #endregion
        /// <summary>
        /// GetPACKAnalog, GetPACKAlarms, ControlCommand and both MOSFET builders overwrite this, so
        /// it holds the info byte of whichever of them ran last.
        /// </summary>
        private byte PACKCOMMAND = 0x01;//默认为7S电池包协议的PACK为1;

        public HS_PACE_232_DC_V1(BMS bms)
        {
            // Keeps the BMS passed in and fills the three header fields inherited from
            // RS232Protocal.
            BMSInstance = bms;
            // 和上位机协议一致
            ProtocolSerial = 0x06;
            ProtocolVersion = 0x10;
            CustomSerial = 0x00;
        }

        #region 字符处理
        /// <summary>
        /// Each set bit appends its localized text and a comma: status1 bits from 0x80 down first,
        /// then status2. For example, status1 = 0x21 and status2 = 0x00 give the DSGOCP text, then
        /// the CellOVP text. Bit 0x40 of status1 reports charger reversal only when status3 is
        /// given and has bit 0x10 set. A null status3 reports short circuit.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            var status = ResourceManager.Current;

            string result = "";
            if ((status1 & 0x80) == 0x80) result += $"{status.GetStringResourceByKey("ChargerHighVoltage")},";//充电器电压高
            if ((status1 & 0x40) == 0x40)//短路保护/充电器反接
            {
                if (status3 != null&&(status3 & 0x10)==0x10) //充电器反接保护状态第五位等于1
                {
                    result += $"{status.GetStringResourceByKey("ChargerInversed")},";
                }
                else
                {
                    result += $"{status.GetStringResourceByKey("SCP")},";
                }
            }
            if ((status1 & 0x20) == 0x20) result += $"{status.GetStringResourceByKey("DSGOCP")},";//放电过流保护
            if ((status1 & 0x10) == 0x10) result += $"{status.GetStringResourceByKey("CHGOCP")},";//充电过流保护
            if ((status1 & 0x08) == 0x08) result += $"{status.GetStringResourceByKey("PackUVP")},";//整组电压低保护
            if ((status1 & 0x04) == 0x04) result += $"{status.GetStringResourceByKey("PackOVP")},";//整组电压高保护
            if ((status1 & 0x02) == 0x02) result += $"{status.GetStringResourceByKey("CellUVP")},";//单体电压低保护
            if ((status1 & 0x01) == 0x01) result += $"{status.GetStringResourceByKey("CellOVP")},";//单体电压高保护
            if ((status2 & 0x40) == 0x40) result += $"{status.GetStringResourceByKey("ENVUTP")},";//环境低温保护
            if ((status2 & 0x20) == 0x20) result += $"{status.GetStringResourceByKey("ENVOTP")},";//环境高温保护
            if ((status2 & 0x10) == 0x10) result += $"{status.GetStringResourceByKey("MOSOTP")},";//功率管温度过高保护
            if ((status2 & 0x08) == 0x08) result += $"{status.GetStringResourceByKey("DSGUTP")},";//放电低温保护
            if ((status2 & 0x04) == 0x04) result += $"{status.GetStringResourceByKey("CHGUTP")},";//充电低温保护
            if ((status2 & 0x02) == 0x02) result += $"{status.GetStringResourceByKey("DSGOTP")},";//放电高温保护
            if ((status2 & 0x01) == 0x01) result += $"{status.GetStringResourceByKey("CHGOTP")},";//充电高温保护
            if (!string.IsNullOrEmpty(result))
            {
                // Collapses doubled commas left by resource strings that come back empty, and
                // trims the comma added after the last entry.
                result = result.Replace(",,", ",").TrimEnd(',');
            }
            // Reached when no bit is set or every matched text was empty, so the caller gets the
            // None text instead of an empty string.
            if (result == string.Empty)
            {
                result = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return result;
        }

        /// <summary>
        /// Uses the same comma-joined build as GetProtectStr, over one byte. Bit 0x08 has no text,
        /// so it never shows.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            var status = ResourceManager.Current;

            string result = "";
            if ((status5 & 0x80) == 0x80) result += $"{status.GetStringResourceByKey("HeaterFault")},";
            if ((status5 & 0x40) == 0x40) result += $"{status.GetStringResourceByKey("CCBFault")},";
            if ((status5 & 0x20) == 0x20) result += $"{status.GetStringResourceByKey("SamplingFault")},";
            if ((status5 & 0x10) == 0x10) result += $"{status.GetStringResourceByKey("CellFault")},";
            if ((status5 & 0x04) == 0x04) result += $"{status.GetStringResourceByKey("NTCFault")},";
            if ((status5 & 0x02) == 0x02) result += $"{status.GetStringResourceByKey("DSGMOSFault")},";
            if ((status5 & 0x01) == 0x01) result += $"{status.GetStringResourceByKey("CHGMOSFault")},";
            if (!string.IsNullOrEmpty(result))
            {
                result = result.Replace(",,", ",").TrimEnd(',');
            }
            if (result == string.Empty)
            {
                result = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return result;
        }

        /// <summary>
        /// Only the six low bits of status8 are read, and all eight bits of status9. Entries appear
        /// in the order the checks are written.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            var status = ResourceManager.Current;

            string result = "";
            if ((status8 & 0x20) == 0x20) result += $"{status.GetStringResourceByKey("DSGOC")},";
            if ((status8 & 0x10) == 0x10) result += $"{status.GetStringResourceByKey("CHGOC")},";
            if ((status8 & 0x08) == 0x08) result += $"{status.GetStringResourceByKey("PackUV")},";
            if ((status8 & 0x04) == 0x04) result += $"{status.GetStringResourceByKey("PackOV")},";
            if ((status8 & 0x02) == 0x02) result += $"{status.GetStringResourceByKey("CellUV")},";
            if ((status8 & 0x01) == 0x01) result += $"{status.GetStringResourceByKey("CellOV")},";
            if ((status9 & 0x80) == 0x80) result += $"{status.GetStringResourceByKey("SOCLOW")},";
            if ((status9 & 0x40) == 0x40) result += $"{status.GetStringResourceByKey("MOSOT")},";
            if ((status9 & 0x20) == 0x20) result += $"{status.GetStringResourceByKey("ENVUT")},";
            if ((status9 & 0x10) == 0x10) result += $"{status.GetStringResourceByKey("ENVOT")},";
            if ((status9 & 0x08) == 0x08) result += $"{status.GetStringResourceByKey("DSGUT")},";
            if ((status9 & 0x04) == 0x04) result += $"{status.GetStringResourceByKey("CHGUT")},";
            if ((status9 & 0x02) == 0x02) result += $"{status.GetStringResourceByKey("DSGOT")},";
            if ((status9 & 0x01) == 0x01) result += $"{status.GetStringResourceByKey("CHGOT")},";
            if (!string.IsNullOrEmpty(result))
            {
                result = result.Replace(",,", ",").TrimEnd(',');
            }
            if (result == string.Empty)
            {
                result = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return result;
        }
        #endregion

        #region 命令

        #region 主页面命令
        /// <summary>
        /// 连接串口
        /// </summary>
        /// <returns>0：成功 -2：打开串口失败</returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 after the port opens and -2 on any exception. -1 is only the starting
            // value.
            int result = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // A port object kept from an earlier call is reused. Its name is changed only
                // while it is closed, because SerialPort rejects a PortName change on an open
                // port.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                else if (!_SerialPort.IsOpen)
                {
                    _SerialPort.PortName = SerialPort;
                }

                // Data bits, parity and stop bits are fixed here. Only the port name and baud rate
                // come from the caller.
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The receive handler is attached before Open, so no incoming bytes are missed.
                // The handler is removed first so that it is attached only once.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                // If the reused port is already open, Open throws, the method returns -2, and
                // IsConnect is left unchanged.
                _SerialPort.Open();
                IsConnect = true;
                result = 0;
            }
            catch (Exception ex)
            {
                result = -2;
            }
            return result;
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread whenever bytes arrive. New bytes are
        /// appended to _surplusByte, and the method returns early until the buffer holds one
        /// complete frame that passes its checks. Only then is the frame decoded and broadcast.
        /// Every exception is swallowed, so a bad frame leads only to no message.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] recivedBytes = new byte[4098];
                // At most 1024 bytes are taken per event.
                var recivedCount = this._SerialPort.Read(recivedBytes, 0, 1024);
                if (recivedCount < 1)
                    return;
                byte[] recivedData = new byte[recivedCount];
                Array.Copy(recivedBytes, 0, recivedData, 0, recivedCount);
                // The old buffer is copied first, then a larger array holds the old bytes followed
                // by the new ones. This builds the frame up across events in arrival order.
                byte[] sur = new byte[this._surplusByte.Length];
                Array.Copy(this._surplusByte, 0, sur, 0, this._surplusByte.Length);
                this._surplusByte = new byte[recivedCount + this._surplusByte.Length];
                Array.Copy(sur, 0, this._surplusByte, 0, sur.Length);
                Array.Copy(recivedData, 0, this._surplusByte, sur.Length, recivedData.Length);
                #region 检查缓冲区内数据信息

                // 18 bytes is the smallest frame: offsets 0 to 12 before the info part, plus the 5
                // bytes after it, as the info slice further down shows.
                if (this._surplusByte.Length < 18) return;
                // Offsets 9 to 12 hold a length word as four ASCII hex digits. The top nibble is a
                // check over the other three nibbles, and the low 12 bits are the info length.
                ushort len = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4),System.Globalization.NumberStyles.HexNumber);
                byte status1 = (byte)(len >> 12);
                // The check is the two's complement, mod 16, of the sum of the three low nibbles.
                // Example: "D012" parses to 0xD012. The nibbles sum to 2+1+0 = 3, ~3 = -4, -4 % 16
                // + 1 = -3, and -3 & 0x0F = 0xD, which equals status1.
                byte status2 = (byte)((~((len & 0x0f) + ((len & 0xf0) >> 4) +
                                        ((len & 0xf00) >> 8)) % 16 + 1) & 0X0F);
                // A mismatch returns but keeps the buffered bytes. The check runs again on the
                // next event.
                if (status1 != status2)
                {
                    return;
                }

                // infolen counts ASCII characters of the info part, so 0x012 means 18 characters,
                // which decode to 9 data bytes.
                int infolen = len & 0xFFF;
                // Too few bytes so far, so keep them and wait for the next event.
                if (this._surplusByte.Length < 18 + infolen) return;
                // Both ends are tested on the whole buffer, so the frame must start at index 0 and
                // end exactly at the buffer's last byte.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length-1] != 0x0D)
                {
                    return;
                }
                #endregion
                //检查通讯校验
                if (!ChkResponseData(_surplusByte))
                {
                    // A failed check leaves the buffer as it is; only the next SendMessage empties
                    // it.
                    return;
                }
                byte[] recivedArry = new byte[this._surplusByte.Length];
                Array.Copy(_surplusByte, 0, recivedArry, 0, this._surplusByte.Length);
                // Default pack with address 0 and a one-byte array. Its fields are replaced once
                // the frame is parsed.
                RecivePack pack = new RecivePack(0x00, new byte[1]);
                byte[] returnArry = new byte[recivedArry.Length];
                recivedArry.CopyTo(returnArry, 0);

                //如果收到的是个包含数据信息的包解析数据位
                if(returnArry.Length != 0)
                {
                    if(returnArry[0] != 0x00)
                    {
                        // Offsets 3-4 and 7-8 each hold one byte written as two hex digits.
                        // pack.len gets the raw length word, including its check nibble, while
                        // InfoLen gets only the low 12 bits.
                        byte adr = Byte.Parse(Encoding.ASCII.GetString(returnArry, 3, 2), System.Globalization.NumberStyles.HexNumber);
                        byte numb = Byte.Parse(Encoding.ASCII.GetString(returnArry, 7, 2), System.Globalization.NumberStyles.HexNumber);
                        ushort num = UInt16.Parse(Encoding.ASCII.GetString(returnArry, 9, 4), System.Globalization.NumberStyles.HexNumber);
                        int infolens = len & 0xFFF;
                        pack.adr = adr;
                        pack.num = numb;
                        pack.len = num;
                        pack.InfoLen = infolens;
                        //截取信息位数据
                        byte[] data = null;
                        // The info text runs from offset 13 up to the last five bytes. Each pair
                        // of hex digits becomes one byte; for example, "0C80" yields 0x0C, 0x80.
                        string vcd = Encoding.ASCII.GetString(returnArry, 13, returnArry.Length - 18);
                        data = new byte[(vcd).Length / 2];
                        for (int i = 0; i < (vcd).Length / 2; i++)
                        {
                            try
                            {
                                // A pair that is not hex is skipped, and its byte stays 0.
                                data[i] = Byte.Parse(vcd.Substring(
                                  (2 * i), 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            catch 
                            {
                            }
                        }
                        pack.Bytes = data;
                        // Logging depends on the Log flag of the ConfigManager registered in
                        // SimpleIoc. The whole raw frame is written as dash-separated hex.
                        if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                        {
                            LogHelper.WriteLog($"接收到通讯帧{BitConverter.ToString(returnArry)}");
                        }
                    }
                }
                // Listeners registered for RecivePack with the token "RegisterCMD" receive the
                // decoded frame. The send is made from this serial-port event thread.
                if (pack.InfoLen >= 0)
                {
                    //检查使用消息传递
                    Messenger.Default.Send<RecivePack>(pack, "RegisterCMD");
                }
            }
            catch(Exception ex)
            {
                return;
            }
        }

        /// <summary>
        /// 断开串口
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Returns 0 whether or not the port was open, and -2 if Close throws.
            int result = -1;
            try
            {
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    this._SerialPort.Close();
                    IsConnect = false;
                }
                result = 0;
            }
            catch (Exception ex)
            {
                result = -2;
            }
            // The port object is dropped even after a failed close, so the next Connect creates a
            // new SerialPort.
            this._SerialPort = null;
            return result;

        }

        public override int SendMessage(byte[] message)
        {
            // Returns 0 once the message is written, -1 when there is no open port, and -2 if
            // Write throws.
            int result = -1;
            try
            {
                //防止解析数据时候丢失前一条数据
                this._surplusByte = new byte[0];
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    // The reply is not returned here. It arrives later through DataReceive_Method
                    // and the RegisterCMD message.
                    this._SerialPort.Write(message, 0, message.Length);
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            catch (Exception ex)
            {
                result = -2;
            }
            return result;
        }

        /// <summary>
        /// 读PACK模拟量信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // The single info byte is command. It is stored in PACKCOMMAND and copied to
            // result.PACKCOMMAND, and result.cmd keeps the code 0x42.
            SendPack result = new SendPack();
            /*根据PACK数修改 */
            this.PACKCOMMAND = command;
            byte VER_CID2 = 0x42;
            byte[] buffer = GenCommand(new byte[] { this.PACKCOMMAND }, adr, VER_CID2);
            result.command = buffer;
            result.cmd = VER_CID2;
            //轮询
            result.IsPolling = true;
            result.PACKCOMMAND = new byte[] { this.PACKCOMMAND };
            return result;
        }

        /// <summary>
        /// 读PACK告警信息
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Built the same way as GetPACKAnalog, but with code 0x44. The info byte is command,
            // which defaults to 0x01.
            SendPack result = new SendPack();
            this.PACKCOMMAND = command;
            byte VER_CID2 = 0x44;
            byte[] buffer = GenCommand(new byte[] { this.PACKCOMMAND }, adr, VER_CID2);
            result.command = buffer;
            result.cmd = VER_CID2;
            result.PACKCOMMAND = new byte[] { this.PACKCOMMAND };
            //轮询
            result.IsPolling = true;
            return result;
        }

        /// <summary>
        /// 读PACK电池数
        /// </summary>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Sends no info bytes, so the command code alone selects the request. The later
            // no-data read builders follow this same pattern with their own codes.
            SendPack result = new SendPack();
            byte VER_CID2 = 0x90;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            result.command = buffer;
            result.cmd = VER_CID2;
            return result;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="category"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The ControlCategory value, cast to byte, is the only info byte. It is also stored in
            // PACKCOMMAND and in the result.
            SendPack pack = new SendPack();
            this.PACKCOMMAND = (byte)category;
            byte VER_CID2 = 0x99;
            byte[] buffer = GenCommand(new byte[] { this.PACKCOMMAND }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            pack.PACKCOMMAND = new byte[] { this.PACKCOMMAND };
            return pack;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // true sends 0x00 and false sends 0x01. Unlike ControlCommand, the byte is not copied
            // to pack.PACKCOMMAND.
            this.PACKCOMMAND =(byte)(MOSCtrl == true ? 0x00 : 0x01);
            byte VER_CID2 = 0x9A;
            byte[] buffer = GenCommand(new byte[] { this.PACKCOMMAND }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0x9B;
            // Same mapping as ChargingMOSFETControl: true becomes 0x00 and false becomes 0x01,
            // sent with code 0x9B.
            this.PACKCOMMAND = (byte)(MOSCtrl == true ? 0x00 : 0x01);
            byte[] buffer = GenCommand(new byte[] { this.PACKCOMMAND }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0x9C;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xA0;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xA1;
            byte[] data = new byte[2];
            // No is sent big-endian in two bytes. For example, 300 gives 0x01, 0x2C, and any bits
            // above the low 16 are dropped.
            data[0] = (byte)(No >> 8);
            data[1] = (byte)No;
            byte[] buffer = GenCommand(data, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xA4;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }
        #endregion

        #region 配置页面命令
        /// <summary>
        /// 设置单体休眠参数（预留接口）
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xA8;
            byte[] data = new byte[4];
            // The Configs[2] text is parsed, multiplied by 1000, truncated to int and sent
            // big-endian. For example, "3.5" gives 3500, sent as 0x0D, 0xAC. Double.Parse follows
            // the current culture and throws on text it cannot read, and nothing here catches it.
            data[0] = (byte)(((int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) >> 8);
            data[1] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            // Configs[3] is sent as a whole number, without scaling, in two big-endian bytes.
            data[2] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            data[3] = (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 校准基准电压
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // SetValue is truncated to int and split big-endian into two bytes, without scaling.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte VER_CID2 = 0xA9;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 校准总压
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same two-byte unscaled layout as the reference voltage, taken from
            // SystemCfgs[0].Configs[1].
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };
            byte VER_CID2 = 0xAD;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 校准充电电流
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The value is cast to int before dividing by 10, so the integer division drops the
            // last digit. For example, 12345 becomes 1234, sent as 0x04, 0xD2.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue/10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue/10) };
            byte VER_CID2 = 0xAC;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 校准零电流
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same divide-by-10 scaling and byte order as CalibrationChargingCurrent, taken from
            // SystemCfgs[1].Configs[1].
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue/10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue/10) };
            byte VER_CID2 = 0xAA;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 校准放电电流
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same divide-by-10 scaling, taken from SystemCfgs[1].Configs[2].
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue/10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue/10)};
            byte VER_CID2 = 0xAB;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 设置电池百分比
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Sent as one byte, so only the low 8 bits of the value reach the frame.
            byte[] data = new byte[1] { (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue) };
            byte VER_CID2 = 0xB4;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 配置电流限制参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Sent unscaled as two big-endian bytes, unlike the divide-by-10 current calibrations.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue)};
            byte VER_CID2 = 0xEE;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 设置电池包放电百分比存储功
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // A single byte, so only the value's low 8 bits are sent.
            byte[] data = new byte[1] { (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte VER_CID2 = 0xA5;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 配置电池包容量
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Three values from SystemCfgs[5], each divided by 10 and packed as a big-endian pair,
            // give six info bytes in Configs order.
            byte[] data = new byte[6];
            data[0] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10 >> 8);
            data[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10);
            data[2] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10 >> 8);
            data[3] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10);
            data[4] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10 >> 8);
            data[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10);
            byte VER_CID2 = 0xA7;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 查询电池包容量信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xA6;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 7S电池包循环充放电次数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Two big-endian bytes, unscaled, so values above 65535 lose their high bits.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue)};
            byte VER_CID2 = 0xBD;
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 读取电流限值参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xED;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 设置系统参数 和 配置电池告警参数 命令
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xAE;
            byte[] data = new byte[5];
            // Five info bytes: Configs[0] multiplied by 1000 into two bytes, Configs[1] unscaled
            // into two bytes, and Configs[2] as one byte. The same array is also stored in the
            // result's PACKCOMMAND.
            data[0] = (byte)(((int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue)*1000)) >> 8);
            data[1] = (byte)((int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue)*1000));
            data[2] = (byte)((int)(Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue))>>8);
            data[3] = (byte)((int)(Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)));
            data[4] = (byte)((int)Double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            pack.PACKCOMMAND = data;
            return pack;
        }

        /// <summary>
        /// 读取系统参数和配置电池告警参数命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xAF;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            // IsPolling is set here, as it is for the analog, alarm, software-version and
            // product-information reads.
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 获取系统时间命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xB1;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xB2;
            byte[] data = new byte[6];
            // The year is stored as an offset from 2000 in one byte, so only years 2000 to 2255
            // encode without wrapping. The other fields fit a byte directly.
            data[0] = (byte)(dateTime.Year - 2000);
            data[1] = (byte)dateTime.Month;
            data[2] = (byte)dateTime.Day;
            data[3] = (byte)dateTime.Hour;
            data[4] = (byte)dateTime.Minute;
            data[5] = (byte)dateTime.Second;
            byte[] buffer = GenCommand(data, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xB3;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack=new SendPack();
            byte VER_CID2 = 0xB5;
            byte[] data = new byte[4];
            // Same four-byte layout as SetSingleHibernateParameter: Configs[0] of BmsCfgs[3]
            // multiplied by 1000, then Configs[1] unscaled.
            data[0] = (byte)(((int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue)*1000)) >> 8);
            data[1] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue)*1000));
            data[2] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue))>>8);
            data[3] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)));
            byte[] buffer = GenCommand(data,Instance.Adr,VER_CID2);
            pack.command=buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 查询均衡参数是否开启、查询均衡参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack=new SendPack();
            byte VER_CID2 = 0xB6;
            byte[] buffer=GenCommand(new byte[] { },adr,VER_CID2);
            pack.command=buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 获得 软件版本信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xC1;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            // No info bytes; only IsPolling is set beyond the command and code.
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 查询产品信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xC2;
            byte[] buffer = GenCommand(new byte[] { }, adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 设置 BMS 厂商信息
        /// </summary>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xC3;
            // The text is ASCII-encoded into a 20-byte field padded with zeros. A longer string
            // is cut to its first 20 bytes, and non-ASCII characters become '?'.
            string str = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] data = new byte[20];
            byte[] temp = Encoding.ASCII.GetBytes(str);
            Array.Copy(temp, 0, data, 0, Math.Min(temp.Length, data.Length));
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }

        /// <summary>
        /// 设置 PACK 厂商信息
        /// </summary>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte VER_CID2 = 0xC4;
            // Same 20-byte zero-padded ASCII field as SetBMSProductInformation, taken from
            // Configs[1] and sent with code 0xC4.
            string str = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] data = new byte[20];
            byte[] temp = Encoding.ASCII.GetBytes(str);
            Array.Copy(temp, 0, data, 0, Math.Min(temp.Length, data.Length));
            byte[] buffer = GenCommand(data, Instance.Adr, VER_CID2);
            pack.command = buffer;
            pack.cmd = VER_CID2;
            return pack;
        }
        #endregion
        #endregion
    }



}
