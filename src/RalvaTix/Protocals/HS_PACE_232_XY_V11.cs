/*
 * Implements a BMS protocol over RS-232 whose frames carry ASCII hex text between the start and
 * end flags. Connect opens a SerialPort and hooks DataReceive_Method. The builder methods turn an
 * address, or configuration values from a BMS model, into a SendPack by handing a command code and
 * info bytes to GenCommand. Callers transmit with SendMessage, which first empties the shared
 * _surplusByte buffer. DataReceive_Method then appends incoming bytes to that buffer until a
 * complete, valid frame is present, and publishes it as a RecivePack through the MvvmLight
 * Messenger. The three Get*Str methods turn status bytes into comma-separated localized text.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.IO.Ports;
using System.Linq;
using RalvaTix.Model;
using RalvaTix.Interface;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// BMS-V11通信协议实现
    /// </summary>
    /// <remarks>
    /// 物理接口：RS-232C通信接口<br/>
    /// 信息帧格式：起始标志（0x7E）+VER+ADR地址+CID1+CID2+LENGTH+INFO+CHKSUM（校验码）+结束标志（0x0D）<br/>
    /// </remarks>
    public partial class HS_PACE_232_XY_V11 : RS232Protocal
    {
        private bool isFF;
        /// <summary>
        /// Set only by the constructor; the builder methods read configuration from the BMS passed
        /// to each call, not from this field.
        /// </summary>
        private BMS BMSInstance;

        private int pack;

        /// <summary>
        /// 累积接收的数据
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// Shared info byte that GetPACKAnalog, GetPACKAlarms, ControlCommand,
        /// ChargingMOSFETControl and DisChargingMOSFETControl each overwrite before building their
        /// frame, so it holds whatever the last of those calls stored.
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        /// <summary>
        /// Only stores the model and sets identifiers inherited from RS232Protocal; no port is
        /// touched until Connect.
        /// </summary>
        public HS_PACE_232_XY_V11(BMS bms)
        {
            this.BMSInstance = bms;
            ProtocolSerial = 0x07;
            ProtocolVersion = 0x11;
            CustomSerial = 0x00;
        }

        /// <summary>
        /// 获取保护状态
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Each set bit appends one localized name plus a comma. For example, status1 = 0x81
            // with status2 = 0 yields the ChargerHighVoltage text, a comma, then the CellOVP text.
            string mag = "";
            if ((status1 & 0x80) == 0x80)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 has two meanings: it reads as ChargerInversed only when
                // status3 is supplied and has bit 0x10 set; a null status3 always gives SCP.
                if (status3 != null && (status3 & 0b00010000) == 0b00010000)
                {
                    mag = mag + ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    mag = mag + ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 0x08) == 0x08)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 0x02) == 0x02)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            // Bits 0x01 to 0x40 of status2 are mapped; bit 0x80 adds nothing.
            if ((status2 & 0x40) == 0x40)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 0x20)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 0x10) == 0x10)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 0x08) == 0x08)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 0x04) == 0x04)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 0x02) == 0x02)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            if (!string.IsNullOrEmpty(mag))
            {
                // Collapses one doubled comma, which would appear if a key resolves to empty text,
                // and drops the trailing separator. Replace makes a single pass, so a run of four
                // commas becomes two.
                mag = mag.Replace(",,", ",").TrimEnd(',');
            }
            // Reached when no mapped bit is set or every added name was empty, so callers always
            // get text back, never an empty string.
            if (mag == string.Empty)
            {
                mag = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return mag;// 多个标志叠加
        }

        /// <summary>
        /// 获取故障信息描述
        /// </summary>
        public string GetFaultStr(byte status5, byte status10)
        {
            // Same build-and-trim scheme as GetProtectStr. Bit 0x08 of status5 and bit 0x80 of
            // status10 are not mapped, so they never change the result.
            string mag = "";
            if ((status5 & 0x80) == 0x80)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }

            if ((status5 & 0x40) == 0x40)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 0x20)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 0x10)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & 0x04) == 0x04)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 0x02) == 0x02)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if ((status10 & 0x40) == 0x40)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("BMSLocked") + ",";
            }
            if ((status10 & 0x20) == 0x20)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            }
            if ((status10 & 0x10) == 0x10)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            }
            if ((status10 & 0x08) == 0x08)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            }
            if ((status10 & 0x04) == 0x04)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            }
            if ((status10 & 0x02) == 0x02)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            }
            if ((status10 & 0x01) == 0x01)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";
            }
            if (!string.IsNullOrEmpty(mag))
            {
                mag = mag.Replace(",,", ",").TrimEnd(',');
            }
            if (mag == string.Empty)
            {
                mag = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return mag;
        }

        /// <summary>
        /// 获取告警信息描述
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Only the low six bits of status8 are examined, while all eight bits of status9 are
            // mapped; the result is "None" text when nothing matches.
            string mag = "";
            if ((status8 & 0x20) == 0x20)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x08) == 0x08)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x02) == 0x02)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & 0x80) == 0x80)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 0x40)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 0x20)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 0x10)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 0x08) == 0x08)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x02) == 0x02)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                mag = mag + ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(mag))
            {
                mag = mag.Replace(",,", ",").TrimEnd(',');
            }
            if (mag == string.Empty)
            {
                mag = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return mag;
        }

        /// <summary>
        ///打开串口
        /// </summary>
		public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and -2 if any setting or Open throws; the initial -1
            // is always replaced before return.
            var reChecked = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                if (this._SerialPort == null)
                {
                    this._SerialPort = new SerialPort(SerialPort);
                }
                this._SerialPort.PortName = SerialPort;
                this._SerialPort.BaudRate = this.BaudRate;
                this._SerialPort.Parity = Parity.None;
                this._SerialPort.StopBits = StopBits.One;
                this._SerialPort.DataBits = 8;
                // The receive handler is detached and attached again each time this runs, so a
                // reused port object holds it once. DisConnect discards the port object, so the
                // next Connect builds a new SerialPort with a single subscription.
                this._SerialPort.DataReceived -= DataReceive_Method;
                this._SerialPort.DataReceived += DataReceive_Method;
                // Open throws if the port is missing or already in use, so IsConnect becomes true
                // only after a successful open.
                this._SerialPort.Open();
                this.IsConnect = true;
                reChecked = 0;
            }
            catch (Exception)
            {
                reChecked = -2;
            }
            return reChecked;
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // At most 1024 bytes are taken per event; anything still queued in the driver
                // raises a later event and is appended then.
                byte[] readBuffer = new byte[4098];
                int num = _SerialPort.Read(readBuffer, 0, 1024);
                // Zero bytes read leaves the accumulated buffer untouched.
                if (num < 1)
                {
                    return;
                }
                byte[] array = new byte[num];
                Array.Copy(readBuffer, 0, array, 0, num);
                // Appends the new chunk after everything already buffered in _surplusByte, for
                // example 20 stored bytes plus 8 new ones give a 28-byte array. Every early return
                // below keeps this buffer, so partial frames grow across events until SendMessage
                // resets it.
                byte[] sourceArray = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, sourceArray, 0, _surplusByte.Length);
                _surplusByte = new byte[num + _surplusByte.Length];
                Array.Copy(sourceArray, 0, _surplusByte, 0, sourceArray.Length);
                Array.Copy(array, 0, _surplusByte, sourceArray.Length, array.Length);
                // 18 is the smallest frame with no info: 13 header characters (flag, VER, ADR,
                // CID1, CID2, LENGTH), 4 checksum characters and the end flag.
                if (_surplusByte.Length < 18)
                {
                    return;
                }
                // Characters 9 to 12 hold the LENGTH field as four hex digits. Non-hex text throws
                // FormatException, which the outer catch swallows, so the bytes stay buffered.
                ushort num2 = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), global::System.Globalization.NumberStyles.HexNumber);
                byte b = (byte)(num2 >> 12);
                // The top nibble of LENGTH must equal the two's complement, mod 16, of the sum of
                // its three low nibbles. For "600A" the low nibbles sum to 0+0+10 = 10, ~10+1
                // masked to four bits gives 6, which matches the leading 6, so the frame proceeds.
                byte b2 = (byte)((~((((int)num2 & 0xF) + (((int)num2 & 0xF0) >> 4) + (((int)num2 & 0xF00) >> 8)) % 16) + 1) & 0xF);
                if (b != b2)
                {
                    return;
                }
                // The low 12 bits give the info length in ASCII characters. With "600A" it is 10,
                // so at least 28 bytes must be buffered before parsing continues.
                int num3 = num2 & 0xFFF;
                if (_surplusByte.Length < 18 + num3)
                {
                    return;
                }
                // Requires the 0x7E start flag at index 0 and the 0x0D end flag as the last byte.
                // A buffer that ends mid-frame fails here and waits for more data.
                if (_surplusByte[0] != 126 || _surplusByte[_surplusByte.Length - 1] != 13)
                {
                    return;
                }
                // A frame rejected by ChkResponseData is not published, and its bytes remain in
                // the buffer.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }
                // Parsing reads from this snapshot of the accumulated bytes instead of the shared
                // buffer.
                byte[] _temp = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _temp, 0, _surplusByte.Length);
                RecivePack recivePack = new RecivePack((byte)0, new byte[1]);
                byte[] buffer = new byte[_temp.Length];
                _temp.CopyTo(buffer, 0);
                if (buffer.Length != 0 && buffer[0] != 0)
                {
                    // ADR is taken from characters 3 and 4, CID2 from characters 7 and 8, and
                    // LENGTH again from characters 9 to 12. CID2 is stored in the pack's num
                    // member.
                    var _adr = byte.Parse(Encoding.ASCII.GetString(buffer, 3, 2), global::System.Globalization.NumberStyles.HexNumber);
                    var _cid2 = byte.Parse(Encoding.ASCII.GetString(buffer, 7, 2), global::System.Globalization.NumberStyles.HexNumber);
                    ushort _len = ushort.Parse(Encoding.ASCII.GetString(buffer, 9, 4), global::System.Globalization.NumberStyles.HexNumber);
                    int _infoLen = (int)num2 & 0xFFF;
                    recivePack.adr = _adr;
                    recivePack.num = _cid2;
                    recivePack.len = _len;
                    recivePack.InfoLen = _infoLen;
                    byte[] array3 = new byte[1024];
                    // Info text is everything between the 13-character header and the final 5
                    // bytes (4 checksum characters plus the end flag), so its span comes from the
                    // buffer length, not from the LENGTH field.
                    string s = Encoding.ASCII.GetString(buffer, 13, buffer.Length - 18);
                    array3 = new byte[s.Length / 2];
                    // Every two hex characters become one byte, so "0A1F" gives {0x0A, 0x1F}. An
                    // odd trailing character is dropped by the integer division.
                    for (int i = 0; i < s.Length / 2; i++)
                    {
                        try
                        {
                            // A pair that is not valid hex leaves its byte at 0 and decoding
                            // continues with the next pair.
                            array3[i] = byte.Parse(s.Substring(2 * i, 2), global::System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                        }
                    }
                    recivePack.Bytes = array3;
                }
                if (recivePack.InfoLen >= 0)
                {
                    // Delivered through the MvvmLight default Messenger with the token
                    // "RegisterCMD", so only recipients registered for RecivePack with that token
                    // receive it. The send happens on the serial port's event thread.
                    Messenger.Default.Send(recivePack, "RegisterCMD");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 关闭通信
        /// </summary>
        public override int DisConnect()
        {
            // Returns 0 when the port is closed or was never open, and -2 if Close throws.
            var reChecked = -1;
            try
            {
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    this._SerialPort.Close();
                    this.IsConnect = false;
                }
                reChecked = 0;
            }
            catch (Exception)
            {
                reChecked = -2;
            }
            // The port object is discarded even when Close failed, so the next Connect always
            // builds a new SerialPort.
            this._SerialPort = null;//修复COM口断开再连接出现的错误
            return reChecked;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            var reChecked = -1;
            try
            {
                // Clearing happens before the write because replies arrive on the DataReceived
                // thread; clearing afterwards could erase reply bytes that had already been
                // appended. The buffer is cleared even when the port is closed.
                _surplusByte = new byte[0];
                if (this._SerialPort != null && this._SerialPort.IsOpen)
                {
                    // Returns 0 after the write, -1 when there is no open port, and -2 if Write
                    // throws, for example on a write timeout.
                    this._SerialPort.Write(message, 0, message.Length);
                    reChecked = 0;
                }
                else
                {
                    reChecked = -1;
                }
            }
            catch (Exception)
            {
                reChecked = -2;
            }
            return reChecked;
        }

        /// <summary>
        /// 读取BMS模拟量数据
        /// </summary>
		public override SendPack GetPACKAnalog(byte adr, byte command = 1)
        {
            SendPack command2 = new SendPack();
            // Stores the caller's byte in the shared PACKCOMMAND field and sends it as the single
            // info byte; the default of 1 applies when the caller omits it.
            PACKCOMMAND = command;
            var _Cmd = (byte)0x42;
            byte[] command3 = GenCommand(new byte[] { PACKCOMMAND }, adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            // Marked as polling, like GetPACKAlarms, ReadFullParametersAndBatteryAlarm,
            // GetSoftwareVersionInformation and GetProductInformation; every other builder here
            // leaves IsPolling at its default.
            command2.IsPolling = true;
            // A new one-byte array holding the same value goes on the pack, so later overwrites of
            // the shared field do not change this SendPack.
            command2.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return command2;
        }

        /// <summary>
        /// 读取BMS报警信息
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 1)
        {
            SendPack command2 = new SendPack();
            PACKCOMMAND = command;
            var _Cmd = (byte)0x44;
            byte[] command3 = GenCommand(new byte[] { PACKCOMMAND }, adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            command2.IsPolling = true;
            command2.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return command2;
        }

        /// <summary>
        /// 读取PACK数量
        /// </summary>
		public override SendPack GetPACKNum(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0x90;
            // Sends an empty info array, and unlike the analog and alarm reads it neither sets
            // IsPolling nor touches PACKCOMMAND.
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack command2 = new SendPack();
            // The enum value of the category is cast to a byte and sent as the only info byte;
            // members above 255 would wrap.
            PACKCOMMAND = (byte)category;
            var cmd = (byte)0x99;
            byte[] command3 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            command2.command = command3;
            command2.cmd = cmd;
            return command2;
        }

        /// <summary>
        /// 充电MOSFET控制
        /// </summary>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack command2 = new SendPack();
            // The flag is inverted on the wire: true sends 0 and false sends 1.
            PACKCOMMAND = (byte)((!MOSCtrl) ? 1u : 0u);
            var _Cmd = (byte)0x9A;
            byte[] command3 = GenCommand(new byte[] { PACKCOMMAND }, adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 放电MOSFET控制
        /// </summary>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0x9B;
            // Same inversion as ChargingMOSFETControl: true becomes 0 and false becomes 1, sent as
            // the single info byte.
            PACKCOMMAND = (byte)((!MOSCtrl) ? 1u : 0u);
            byte[] command3 = GenCommand(new byte[] { PACKCOMMAND }, adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 休眠BMS
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0x9C;
            // Builds a command with an empty info array; nothing from the model is read.
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 读BMS单次休眠参数
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xA0;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 读历史记录
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xA1;
            byte[] _info = new byte[2];
            // No is sent big-endian in two bytes, so 300 gives {0x01, 0x2C}. Bits above the low 16
            // are lost in the byte casts.
            _info[0] = (byte)(No >> 8);
            _info[1] = (byte)(No & 0xFF);
            byte[] command3 = GenCommand(_info, adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xA4;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置单次休眠参数
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xA8;
            byte[] _info = new byte[4];
            // The text is parsed as a double, scaled by 1000 and truncated to int, then sent high
            // byte first, so "3.5" becomes 3500, that is {0x0D, 0xAC}. A null or non-numeric value
            // throws out of this method, because nothing here catches it.
            _info[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0) >> 8);
            _info[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000.0);
            // The second value is truncated to int without scaling. BmsCfgs[3] is also read by
            // SetEqualizationParameters, whose entries are Configs[0] and [1], while this method
            // uses [2] and [3].
            _info[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            _info[3] = (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue);
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 校准参考电压
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack command2 = new SendPack();
            // SetValue is truncated to int and split into high and low bytes; values outside 0 to
            // 65535 keep only their low 16 bits.
            byte[] _info = new byte[2]
            {
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue
            };
            var _Cmd = (byte)0xA9;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 校准总电压
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack command2 = new SendPack();
            byte[] _info = new byte[2]
            {
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[0].Configs[1].SetValue
            };
            var _Cmd = (byte)0xAD;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 充电电流校准
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack command2 = new SendPack();
            // The value is divided by 10 with integer truncation before the big-endian split, so
            // 5000 gives 500, that is {0x01, 0xF4}, and 5005 gives the same bytes.
            byte[] _info = new byte[2]
            {
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10)
            };
            var _Cmd = (byte)0xAC;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 电流零点校准
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack command2 = new SendPack();
            byte[] _info = new byte[2]
            {
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10)
            };
            var _Cmd = (byte)0xAA;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 放电电流校准
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack command2 = new SendPack();
            byte[] _info = new byte[2]
            {
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10)
            };
            var _Cmd = (byte)0xAB;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置电池串数
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack command2 = new SendPack();
            // Sent as one byte, so a count above 255 wraps.
            byte[] _info = new byte[1] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            var _Cmd = (byte)0xB4;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置限流参数
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack command2 = new SendPack();
            // Unscaled two-byte big-endian value from SystemCfgs[3].Configs[0], sent as command
            // 0xEE; ReadCurrentLimitParameters reads it back with 0xED.
            byte[] _info = new byte[2]
            {
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue
            };
            var _Cmd = (byte)0xEE;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置容电比下限
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack command2 = new SendPack();
            // One byte taken from the truncated SetValue; values above 255 wrap.
            byte[] _info = new byte[1] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            var _Cmd = (byte)0xA5;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置PACK容量信息
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack command2 = new SendPack();
            // Six bytes: three values from SystemCfgs[5], each divided by 10 and sent high byte
            // first in Configs order 0, 1, 2.
            byte[] _info = new byte[6]
            {
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10)
            };
            var _Cmd = (byte)0xA7;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 读PACK容量信息
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xA6;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置循环次数
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack command2 = new SendPack();
            byte[] _info = new byte[2]
            {
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue
            };
            var _Cmd = (byte)0xBD;
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 读取限流参数
        /// </summary>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xED;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置满参数及电池告警
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xAE;
            byte[] _info = new byte[5];
            // Five info bytes: the first value scaled by 1000 and sent in two bytes, the second
            // unscaled in two bytes, and the third as one byte. For "3.5", "80" and "5" the bytes
            // are {0x0D, 0xAC, 0x00, 0x50, 0x05}.
            _info[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0) >> 8);
            _info[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0);
            _info[2] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            _info[3] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue);
            _info[4] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 读取满参数及电池告警
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xAF;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            // This read is polled, while its setter above is not.
            command2.IsPolling = true;
            return command2;
        }

        /// <summary>
        /// 获取BMS日期时间
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xB1;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置BMS日期时间，年份以2000年为起点
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xB2;
            // Year is sent as an offset from 2000 in one byte, so only years 2000 to 2255 fit; the
            // other fields are sent as they are.
            byte[] _info = new byte[6]
            {
                (byte)(dateTime.Year - 2000),
                (byte)dateTime.Month,
                (byte)dateTime.Day,
                (byte)dateTime.Hour,
                (byte)dateTime.Minute,
                (byte)dateTime.Second
            };
            byte[] command3 = GenCommand(_info, adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xB3;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xB5;
            byte[] _info = new byte[4];
            // Same encoding as SetSingleHibernateParameter: the first value times 1000 in two
            // bytes, then the second value unscaled in two bytes, both taken from BmsCfgs[3].
            _info[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0) >> 8);
            _info[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0);
            _info[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            _info[3] = (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue);
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 读取均衡参数
        /// </summary>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xB6;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

        /// <summary>
        /// 读取客户版本信息
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xC1;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            // Polled read with an empty info array, like GetProductInformation.
            command2.IsPolling = true;
            return command2;
        }

        /// <summary>
        /// 电池产品信息
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xC2;
            byte[] command3 = GenCommand(new byte[0], adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            command2.IsPolling = true;
            return command2;
        }

        /// <summary>
        /// 电池厂商信息
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack command2 = new SendPack();
            var _Cmd = (byte)0xC3;
            // The text comes from SystemCfgs[7].Configs[0].SetStrValue; a null value makes
            // Encoding.ASCII.GetBytes throw.
            var _InfoText = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] _info = new byte[20];
            var byteArray = Encoding.ASCII.GetBytes(_InfoText);
            // The info field is a fixed 20 bytes: longer text is cut after 20 characters, shorter
            // text is zero-padded, and non-ASCII characters are encoded as '?'.
            Array.Copy(byteArray, 0, _info, 0, Math.Min(byteArray.Length, _info.Length));
            byte[] command3 = GenCommand(_info, Instance.Adr, _Cmd);
            command2.command = command3;
            command2.cmd = _Cmd;
            return command2;
        }

    }
}
