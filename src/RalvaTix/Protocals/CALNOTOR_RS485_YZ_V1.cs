using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net.Appender;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using AlarmEnum = RalvaTix.Interface.PACKData.AlarmEnum;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PACE串口异族通讯协议
    /// </summary>
    public class CALNOTOR_RS485_YZ_V1 : RS485Protocal
    {
        private bool isFF = false;

        private BMS BMSInstance;
        private int pack = 0;
        public byte[] _surplusByte = new byte[1024];
        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// 单组命令还是全组命令 1-单组 0-全组
        /// </summary>
        private byte PACKCOMMAND = 1;

        public CALNOTOR_RS485_YZ_V1(BMS bms)
        {
            BMSInstance = bms;
            this.ProtocolSerial = 6;
            this.ProtocolVersion = 16;
            this.CustomSerial = 0;
        }

        /// <summary>
        /// Builds a comma-separated list of localized protection names from the status bits.
        /// Returns the "None" text when no bit is set.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3, byte? status4)
        {
            string msg = "";

            if ((status1 & 128) == 128)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")},";
            }

            // Bit 6 of status1 covers two faults: it reads as reversed charger when bit 4 of
            // status3 is also set, and as short circuit otherwise.
            if ((status1 & 64) == 64)
            {
                if (status3 != null && (status3 & 16) == 16)
                {
                    msg += $"{ResourceManager.Current.GetStringResourceByKey("ChargerInversed")},";
                }
                else
                {
                    msg += $"{ResourceManager.Current.GetStringResourceByKey("SCP")},";
                }
            }
            if ((status1 & 32) == 32)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOCP")},";
            }
            if ((status1 & 16) == 16)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOCP")},";
            }
            if ((status1 & 8) == 8)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("PackUVP")},";
            }
            if ((status1 & 4) == 4)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("PackOVP")},";
            }
            if ((status1 & 2) == 2)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CellUVP")},";
            }
            if ((status1 & 1) == 1)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CellOVP")},";
            }
            if ((status2 & 64) == 64)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("ENVUTP")},";
            }
            if ((status2 & 32) == 32)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("ENVOTP")},";
            }
            if ((status2 & 16) == 16)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("MOSOTP")},";
            }
            if ((status2 & 8) == 8)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("DSGUTP")},";
            }
            if ((status2 & 4) == 4)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CHGUTP")},";
            }
            if ((status2 & 2) == 2)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOTP")},";
            }
            if ((status2 & 1) == 1)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOTP")},";
            }
            // status4 is nullable. When it is null, every comparison with it is false, so the
            // second-level protections are skipped.
            if ((status4 & 8) == 8)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("PackUVP2")},";
            }
            if ((status4 & 4) == 4)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("PackOVP2")},";
            }
            if ((status4 & 2) == 2)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CellUVP2")},";
            }
            if ((status4 & 1) == 1)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CellOVP2")},";
            }

            if (!string.IsNullOrEmpty(msg))
            {
                // Empty resource strings would leave double commas. These are merged, and the
                // trailing comma is trimmed.
                msg = msg.Replace(",,", ",").TrimEnd(',');
            }

            if (msg == string.Empty)
            {
                msg = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return msg;
        }

        /// <summary>
        /// Maps status5 fault bits to localized names. Bit 3 is not mapped.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string msg = "";

            if ((status5 & 128) == 128)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("HeaterFault")},";
            }
            if ((status5 & 64) == 64)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CCBFault")},";
            }
            if ((status5 & 32) == 32)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("SamplingFault")},";
            }
            if ((status5 & 16) == 16)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CellFault")},";
            }
            if ((status5 & 4) == 4)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("NTCFault")},";
            }
            if ((status5 & 2) == 2)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")},";
            }
            if ((status5 & 1) == 1)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")},";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                msg = msg.Replace(",,", ",").TrimEnd(',');
            }
            if (msg == string.Empty)
            {
                msg = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return msg;
        }

        /// <summary>
        /// Maps the two alarm status bytes to localized warning names. Bits 6 and 7 of status8 are
        /// not mapped.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string msg = "";
            if ((status8 & 32) == 32)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOC")},";
            }
            if ((status8 & 16) == 16)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOC")},";
            }
            if ((status8 & 8) == 8)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("PackUV")},";
            }
            if ((status8 & 4) == 4)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("PackOV")},";
            }
            if ((status8 & 2) == 2)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CellUV")},";
            }
            if ((status8 & 1) == 1)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CellOV")},";
            }
            if ((status9 & 128) == 128)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("SOCLOW")},";
            }
            if ((status9 & 64) == 64)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("MOSOT")},";
            }
            if ((status9 & 32) == 32)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("ENVUT")},";
            }
            if ((status9 & 16) == 16)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("ENVOT")},";
            }
            if ((status9 & 8) == 8)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("DSGUT")},";
            }
            if ((status9 & 4) == 4)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CHGUT")},";
            }
            if ((status9 & 2) == 2)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("DSGOT")},";
            }
            if ((status9 & 1) == 1)
            {
                msg += $"{ResourceManager.Current.GetStringResourceByKey("CHGOT")},";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                msg = msg.Replace(",,", ",").TrimEnd(',');
            }
            if (msg == string.Empty)
            {
                msg = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return msg;
        }

        /// <summary>
        /// Returns 0 on success and -2 if opening the port throws. The port is 8 data bits, no
        /// parity, one stop bit.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int ret = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                if (_SerialPort == null)
                {
                    _SerialPort = new System.IO.Ports.SerialPort(this.SerialPort);
                }
                _SerialPort.PortName = this.SerialPort;
                _SerialPort.BaudRate = this.BaudRate;
                _SerialPort.Parity = System.IO.Ports.Parity.None;
                _SerialPort.StopBits = System.IO.Ports.StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is detached before being attached. DisConnect nulls the port, so a
                // reconnect usually builds a fresh SerialPort, and a port kept after a failed
                // Open still holds a single handler.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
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
        /// Runs on the serial port's event thread, not the UI thread. Every exception is swallowed,
        /// so a bad frame is dropped without notice.
        /// </summary>
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                //两次数据的间隔会导致，数据接受不完整，存储剩余数据
                byte[] _recbuf = new byte[4098];
                //获取通讯端口读取数据的字节数
                int rlen = _SerialPort.Read(_recbuf, 0, 1024);
                if (rlen < 1)
                    return;
                byte[] _recbuf1 = new byte[rlen];
                Array.Copy(_recbuf, 0, _recbuf1, 0, rlen);
                // The buffer grows by reallocating to old length plus rlen and copying both parts
                // in. Only SendMessage shrinks it again.
                byte[] _recbuf2 = new byte[this._surplusByte.Length];
                Array.Copy(this._surplusByte, 0, _recbuf2, 0, this._surplusByte.Length);
                this._surplusByte = new byte[rlen + this._surplusByte.Length];
                Array.Copy(_recbuf2, 0, this._surplusByte, 0, _recbuf2.Length);
                Array.Copy(_recbuf1, 0, this._surplusByte, _recbuf2.Length, _recbuf1.Length);
                // Nothing past the fixed fields can be read until 18 bytes have arrived. The 18
                // bytes are the 13-character header plus the 5 trailing characters that are
                // excluded from the info text.
                if (this._surplusByte.Length < 18) //最少也应该大于帧头+帧尾+2(LCHKSUM)基础长度
                {
                    return;
                }
                //判断前边10位是否可以组成长度信息（纯ACSII码）
                var len = ushort.Parse(System.Text.Encoding.ASCII.GetString(this._surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte high = (byte)(len >> 12);
                // The length field is four hex digits: the low 12 bits give the info length in
                // ASCII characters, the top nibble is a checksum. The checksum is the two's
                // complement, mod 16, of the sum of the three low nibbles. Example: 0x0018 gives
                // 0+1+8 = 9, then (~9 + 1) & 0x0F = 7, so a valid field reads 0x7018.
                byte low = (byte)((~(((len & 0x000F) + ((len & 0x00F0) >> 4) + ((len & 0x0F00) >> 8)) % 16) + 1) & 0x0F);

                // A mismatched length checksum usually means the frame is still incomplete or
                // misaligned. The accumulated bytes are kept, and the next read can complete the
                // frame.
                if (high != low)
                {
                    return;
                }

                var infolen = (len & 0x0FFF);
                // The frame is not complete until it holds 18 fixed bytes plus the info
                // characters.
                if (this._surplusByte.Length < (18 + infolen))
                {
                    return;
                }
                if (this._surplusByte[0] != 0x7E)
                {
                    return;
                }
                // The buffer is treated as a whole frame only when its last byte is the 0x0D
                // terminator. A frame followed by extra bytes therefore never passes this check
                // until a new send clears the buffer.
                if (this._surplusByte[this._surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }
                if (!ChkResponseData(this._surplusByte))
                {
                    return;
                }
                byte[] str = new byte[this._surplusByte.Length];
                Array.Copy(this._surplusByte, 0, str, 0, this._surplusByte.Length);
                RecivePack pack = new RecivePack(0, new byte[1]);

                byte[] tstr = new byte[str.Length];
                str.CopyTo(tstr, 0);
                if (tstr.Length > 0 && tstr[0] != 0x00)
                {
                    // The address sits at ASCII offset 3 and num at offset 7, each as two hex
                    // digits. num is treated as the device's return code: nonzero is reported as
                    // an error in AnalyseData.
                    byte adr = byte.Parse(System.Text.Encoding.ASCII.GetString(tstr, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(System.Text.Encoding.ASCII.GetString(tstr, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort _len = ushort.Parse(System.Text.Encoding.ASCII.GetString(tstr, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    // The info length is taken from the len value parsed and checked above, not
                    // from _len.
                    var _infolen = (len & 0x0FFF);

                    pack.adr = adr;
                    pack.num = num;
                    pack.len = _len;
                    pack.InfoLen = _infolen;

                    //解包为Bytes
                    byte[] bytes = new byte[1024];
                    // The info field starts at offset 13, and the last 5 characters are dropped.
                    // The remaining hex text is decoded two characters per byte. A pair that fails
                    // to parse leaves that byte at 0, and decoding continues.
                    var info = Encoding.ASCII.GetString(tstr, 13, tstr.Length - 18);
                    bytes = new byte[info.Length / 2];
                    for (int i = 0; i < info.Length / 2; i++)
                    {
                        try
                        {
                            bytes[i] = byte.Parse(info.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }
                    }
                    pack.Bytes = bytes;
                }
                if (pack.InfoLen >= 0)
                {
                    // The frame is handed on through the messenger under the "RegisterCMD" token.
                    // The receiver of that token pairs it with the pending command.
                    Messenger.Default.Send<RecivePack>(pack, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns 0 when the port is closed or was already closed, and -2 if Close throws. The
        /// port reference is always dropped, so the next Connect creates a new one.
        /// </summary>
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
            catch (Exception ex)
            {
                ret = -2;
            }
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        /// Returns 0 when the bytes were written, -1 when the port is missing or closed, and -2
        /// when the write threw.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int ret = -1;
            try
            {
                // The reassembly buffer is cleared before each write, so leftover bytes from an
                // earlier reply cannot join onto the next one. This assumes one request and one
                // reply at a time.
                _surplusByte = new byte[] { };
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
            catch (Exception ex)
            {
                ret = -2;
            }
            return ret;
        }

        /// <summary>
        /// The data byte chooses a single pack or the whole group (1 = single, 0 = whole group). It
        /// is copied into the SendPack so the reply parser can see it. AnalyseData treats 0xFF as a
        /// special case.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr,byte command = 1)
        {
            SendPack pack = new SendPack();
            // PACKCOMMAND is a shared field. Every builder that sets it overwrites the value used
            // by the next one.
            PACKCOMMAND = command;
            byte CMD = 0x42;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        public override SendPack GetPACKAlarms(byte adr, byte command = 1)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte CMD = 0x44;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetPACKNum(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0x90;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = (byte)(int)category;
            byte CMD = 0x99;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // Inverted sense: true sends 0x00 and false sends 0x01.
            PACKCOMMAND = (byte)(MOSCtrl == true ? 0x00 : 0x01);
            byte CMD = 0x9A;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl == true ? 0x00 : 0x01);
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0x9C;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xA0;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// The record number is sent big-endian in two bytes. Example: No = 300 gives 0x01, 0x2C.
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xA1;
            byte[] data = new byte[2];
            data[0] = (byte)(No >> 8);
            data[1] = (byte)(No);
            byte[] command1 = GenCommand(data, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xA4;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xA8;
            byte[] data = new byte[4];
            // The voltage in volts is sent as millivolts, big-endian. Example: "3.2" gives 3200,
            // which is 0x0C80. The second value is sent as the plain integer.
            data[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000)) >> 8);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            data[2] = (byte)(((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Sends the entered value as a 16-bit big-endian integer truncated to int. Values above
        /// 65535 lose their high bits.
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue };
            byte CMD = 0xA9;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[1].SetValue };
            byte CMD = 0xAD;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The current is divided by 10 before sending, so the device gets tens of the entered
            // unit. Example: 1000 is sent as 100, which is 0x0064.
            byte[] data = new byte[2] { (byte)(((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte CMD = 0xAC;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[2] { (byte)(((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte CMD = 0xAA;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[2] { (byte)(((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte CMD = 0xAB;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Only one byte is sent, so counts above 255 wrap.
            byte[] data = new byte[1] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte CMD = 0xB4;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[2] { (byte)(((int)Instance.SystemCfgs[3].Configs[0].SetValue) >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };
            byte CMD = 0xEE;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte CMD = 0xA5;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Each of the three capacities is divided by 10 and sent big-endian. The 0xA6 reply
        /// multiplies by 10 again, so the last digit is lost on a round trip.
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[6];
            data[0] = (byte)(((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10) >> 8);
            data[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10);
            data[2] = (byte)(((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10) >> 8);
            data[3] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10);
            data[4] = (byte)(((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10) >> 8);
            data[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10);
            byte CMD = 0xA7;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xA6;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[2] { (byte)(((int)Instance.SystemCfgs[6].Configs[0].SetValue) >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };
            byte CMD = 0xBD;
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xED;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Layout: voltage in millivolts (two bytes), then the second value as a plain 16-bit
        /// integer, then the third value as one byte.
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xAE;
            byte[] data = new byte[5];
            data[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) >> 8);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            data[2] = (byte)(((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));
            data[4] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = data;
            return pack;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xAF;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xB1;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Layout: year offset from 2000, then month, day, hour, minute and second, one byte each.
        /// Years outside 2000–2255 wrap.
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xB2;
            byte[] data = new byte[6];
            data[0] = (byte)(dateTime.Year - 2000);
            data[1] = (byte)(dateTime.Month);
            data[2] = (byte)(dateTime.Day);
            data[3] = (byte)(dateTime.Hour);
            data[4] = (byte)(dateTime.Minute);
            data[5] = (byte)(dateTime.Second);
            byte[] command1 = GenCommand(data, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xB3;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xB5;
            byte[] data = new byte[4];
            data[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) >> 8);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));
            data[2] = (byte)(((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xB6;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xC1;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xC2;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// The ASCII text is padded with zeros or cut to exactly 20 bytes. Non-ASCII characters are
        /// encoded as '?'.
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xC3;
            var info = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] data = new byte[20];
            byte[] target = Encoding.ASCII.GetBytes(info);
            Array.Copy(target, 0, data, 0, Math.Min(target.Length, data.Length));
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xC4;
            var info = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] data = new byte[20];
            byte[] target = Encoding.ASCII.GetBytes(info);
            Array.Copy(target, 0, data, 0, Math.Min(target.Length, data.Length));
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Layout: enable flag, then warning, protect and recovery in millivolts (two bytes each,
        /// big-endian), then the delay in units of 100 ms. Example: "4.25" becomes 4250, which is
        /// 0x109A. A delay of 2000 ms becomes 20.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD0;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[0].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // A delay above 25500 ms does not fit in one byte and wraps.
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = data;
            return pack;
        }

        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD1;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD2;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[1].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = data;
            return pack;
        }

        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD3;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD4;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[2].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = data;
            return pack;
        }

        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD5;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD6;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[3].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD7;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Currents are sent as plain integers, and the delay is sent in units of 100 ms. The 0xD9
        /// reply decodes them with the same scaling.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD8;
            byte[] data = new byte[6];
            data[0] = (byte)((Instance.BmsCfgs[0].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            data[2] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            data[4] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xD9;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xDA;
            byte[] data = new byte[6];
            data[0] = (byte)((Instance.BmsCfgs[2].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            data[2] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            data[4] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xDB;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Layout: one enable byte, then six temperatures in tenths of a kelvin. The offset used is
        /// 273, not 273.15. Example: 50 °C becomes (50 + 273) × 10 = 3230, which is 0x0CA6. Entries
        /// 0 and 2 of FormCfg2 share the one enable flag.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xDC;
            byte[] data = new byte[13];
            data[0] = (byte)((Instance.FormCfg2[0].IsEnable == true) ? 1 : 0);
            // Negative Celsius values still encode as positive kelvin. Example: −20 °C gives 2530.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = data;
            return pack;
        }

        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xDD;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xDE;
            byte[] data = new byte[13];
            data[0] = (byte)((Instance.FormCfg2[1].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            pack.PACKCOMMAND = data;
            return pack;
        }

        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xDF;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE0;
            byte[] data = new byte[7];
            data[0] = (byte)((Instance.FormCfg2[4].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE1;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE2;
            byte[] data = new byte[3];
            data[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            data[1] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            // The delay is sent in units of 25 ms. Example: 500 ms is sent as 20. The reply
            // multiplies by 25.
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE3;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE4;
            byte[] data = new byte[] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE5;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// The layout matches the battery temperature frames. Entry 6 is sent first and entry 5
        /// second, which is the reverse of the list order.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE6;
            byte[] data = new byte[13];
            data[0] = (byte)((Instance.FormCfg2[6].IsEnable == true) ? 1 : 0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xE7;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xEC;
            byte[] data = new byte[3];
            // Only mode 1 sends the selected protocols. Any other mode sends 0xFF 0xFF 0x00.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                data[0] = (byte)(Instance.ProtocolSetting.CanProtocol);
                data[1] = (byte)(Instance.ProtocolSetting.RS485Protocol);
                data[2] = (byte)(Instance.ProtocolSetting.Mode);
            }
            else
            {
                data[0] = 0xFF;
                data[1] = 0xFF;
                data[2] = 0x00;
            }
            byte[] command1 = GenCommand(data, Instance.Adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0xEB;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        /// <summary>
        /// Only the first 16 bits are copied, LSB first within each byte, as BitArray orders them.
        /// The caller always passes exactly two bytes.
        /// </summary>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] statuss = new bool[bytes.Length * 8];
            var allbit = new System.Collections.BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                statuss[i] = allbit[i];
            }
            return statuss;
        }

        /// <summary>
        /// The group order is fixed, because the set and read methods index BmsCfgs[0..3] and
        /// Configs[n] by position. Reordering or inserting entries changes which values go on the
        /// wire.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            var SettingPacks = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack setting1 = new BMSSettingPack();
            setting1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            setting1.IsEnable = true;
            setting1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            setting1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            setting1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            SettingPacks.Add(setting1);


            BMSSettingPack setting2 = new BMSSettingPack();
            setting2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            setting2.IsEnable = true;
            setting2.CanSetEnable = false;
            setting2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            setting2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            setting2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            SettingPacks.Add(setting2);

            BMSSettingPack setting3 = new BMSSettingPack();
            setting3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            setting3.IsEnable = true;
            setting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            setting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            setting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            setting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            setting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            setting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            SettingPacks.Add(setting3);

            BMSSettingPack setting4 = new BMSSettingPack();
            setting4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            setting4.IsEnable = true;
            setting4.CanSetEnable = false;
            setting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            setting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            setting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            setting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            SettingPacks.Add(setting4);

            return SettingPacks;
        }

        /// <summary>
        /// The order sets FormCfg1 indices 0–3, which the D0–D7 frames use by position.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            var setting = new ObservableCollection<BMSFormConfig1>();

            BMSFormConfig1 formConfig1 = new BMSFormConfig1();
            formConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            formConfig1.MinWarnning = 2.5;
            formConfig1.MaxWarnning = 4.5;
            formConfig1.MinProtect = 2.5;
            formConfig1.MaxProtect = 4.5;
            formConfig1.MinProtectRecovery = 2.5;
            formConfig1.MaxProtectRecovery = 4.5;
            formConfig1.MinProtectDelay = 1000;
            formConfig1.MaxProtectDelay = 5000;
            setting.Add(formConfig1);

            BMSFormConfig1 formConfig2 = new BMSFormConfig1();
            formConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            formConfig2.MinWarnning = 2.0;
            formConfig2.MaxWarnning = 3.5;
            formConfig2.MinProtect = 2.0;
            formConfig2.MaxProtect = 3.5;
            formConfig2.CheckMethod = true;
            formConfig2.MinProtectRecovery = 2.0;
            formConfig2.MaxProtectRecovery = 3.5;
            formConfig2.MinProtectDelay = 1000;
            formConfig2.MaxProtectDelay = 5000;
            setting.Add(formConfig2);

            BMSFormConfig1 formConfig3 = new BMSFormConfig1();
            formConfig3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            formConfig3.MinWarnning = 20.0;
            formConfig3.MaxWarnning = 65;
            formConfig3.MinProtect = 20.0;
            formConfig3.MaxProtect = 65;
            formConfig3.MinProtectRecovery = 20.0;
            formConfig3.MaxProtectRecovery = 65;
            formConfig3.MinProtectDelay = 1000;
            formConfig3.MaxProtectDelay = 5000;
            setting.Add(formConfig3);

            BMSFormConfig1 formConfig4 = new BMSFormConfig1();
            formConfig4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            formConfig4.MinWarnning = 15.0;
            formConfig4.MaxWarnning = 50;
            formConfig4.MinProtect = 15.0;
            formConfig4.CheckMethod = true;
            formConfig4.MaxProtect = 50;
            formConfig4.MinProtectRecovery = 15.0;
            formConfig4.MaxProtectRecovery = 50;
            formConfig4.MinProtectDelay = 1000;
            formConfig4.MaxProtectDelay = 5000;
            setting.Add(formConfig4);
            return setting;
        }

        /// <summary>
        /// The order sets the FormCfg2 indices used by the DC–E7 frames. 0 and 2 travel together in
        /// DC, 1 and 3 in DE, 4 in E0, and 6 and 5 in E6.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            var setting = new ObservableCollection<BMSFormConfig2>();

            BMSFormConfig2 formConfig1 = new BMSFormConfig2();
            formConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            formConfig1.MinWarnning = 20;
            formConfig1.MaxWarnning = 100;
            formConfig1.MinProtect = 20;
            formConfig1.MaxProtect = 100;
            formConfig1.CheckLink = 2;
            formConfig1.MinProtectRecovery = 20;
            formConfig1.MaxProtectRecovery = 100;
            setting.Add(formConfig1);

            BMSFormConfig2 formConfig2 = new BMSFormConfig2();
            formConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            formConfig2.MinWarnning = -35;
            formConfig2.MaxWarnning = 30;
            formConfig2.MinProtect = -35;
            formConfig2.MaxProtect = 30;
            formConfig2.CheckLink = 3;
            formConfig2.CheckMethod = true;
            formConfig2.MinProtectRecovery = -35;
            formConfig2.MaxProtectRecovery = 30;
            setting.Add(formConfig2);

            BMSFormConfig2 formConfig3 = new BMSFormConfig2();
            formConfig3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            formConfig3.MinWarnning = 20;
            formConfig3.MaxWarnning = 100;
            formConfig3.MinProtect = 20;
            formConfig3.CheckLink = 0;
            formConfig3.MaxProtect = 100;
            formConfig3.MinProtectRecovery = 20;
            formConfig3.MaxProtectRecovery = 100;
            setting.Add(formConfig3);

            BMSFormConfig2 formConfig4 = new BMSFormConfig2();
            formConfig4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            formConfig4.MinWarnning = -35;
            formConfig4.MaxWarnning = 30;
            formConfig4.MinProtect = -35;
            formConfig4.CheckMethod = true;
            formConfig4.MaxProtect = 30;
            formConfig4.CheckLink = 1;
            formConfig4.MinProtectRecovery = -35;
            formConfig4.MaxProtectRecovery = 30;
            setting.Add(formConfig4);

            BMSFormConfig2 formConfig5 = new BMSFormConfig2();
            formConfig5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            formConfig5.MinWarnning = 30;
            formConfig5.MaxWarnning = 120;
            formConfig5.MinProtect = 30;
            formConfig5.MaxProtect = 120;
            formConfig5.MinProtectRecovery = 30;
            formConfig5.MaxProtectRecovery = 120;
            setting.Add(formConfig5);

            BMSFormConfig2 formConfig6 = new BMSFormConfig2();
            formConfig6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            formConfig6.MinWarnning = 20;
            formConfig6.MaxWarnning = 100;
            formConfig6.MinProtect = 20;
            formConfig6.MaxProtect = 100;
            formConfig6.MinProtectRecovery = 20;
            formConfig6.MaxProtectRecovery = 100;
            setting.Add(formConfig6);

            BMSFormConfig2 formConfig7 = new BMSFormConfig2();
            formConfig7.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            formConfig7.MinWarnning = -35;
            formConfig7.MaxWarnning = 30;
            formConfig7.CheckMethod = true;
            formConfig7.MinProtect = -35;
            formConfig7.MaxProtect = 30;
            formConfig7.MinProtectRecovery = -35;
            formConfig7.MaxProtectRecovery = 30;
            setting.Add(formConfig7);
            return setting;
        }

        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = false;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = false;
            BMSInstance.AllVoltage_Enable = true;
            BMSInstance.SelectCurrent_Enable = true;
            BMSInstance.SelectSOH_Enable = true;
            BMSInstance.SelectSOC_Enable = true;
            BMSInstance.Cycles_Enable = true;
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;
            BMSInstance.IndependentVoltage_Enable = false;
            BMSInstance.IndependentCurrent_Enable = false;
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;

            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowProtocolSetting = false;
            BMSInstance.ShowInternalVersion = false;
            BMSInstance.PackStates.ShowACin = true;
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = true;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = false;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ProtocolSetting.Mode = -1;
            BMSInstance.CanProtocols = new ObservableCollection<string>()
            {
                "PACE_CAN",
                "PYLON_CAN",
                "GROWATT_CAN",
                "VICTRON_CAN",
                "SE_CAN",
                "LUXPOWERTEK_CAN",
                "SRD_CAN",
                "SMA_CAN",
                "GOODWE_CAN",
                "STUDER_CAN",
                "SHOUHANG_CAN",
                "PV_CAN",
                "JINLANG_CAN",
                "SOFAR_CAN",
                "SENERGYINV_CAN"
            };
            BMSInstance.RS485Protocols = new ObservableCollection<string>()
            {
                "PACE_MODBUS_485",
                "PYLON_485",
                "GROWATT_485",
                "VOLTRON_485",
                "SE_485",
                "PHOCOS_485",
                "LUXPOWER_485",
                "SOLAR_485",
                "LITHIUM_485",
                "EP_485"
            };
        }

        /// <summary>
        /// Dispatches a received frame by the command that was sent. Most branches reset the
        /// TaskManager communication counter and set Analysed, so polling moves on. Parsing
        /// failures in 42 and 44 set IsRun to Fail and increment errIndex.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            switch (_rpack.cmd)
            {
                //读pack个数
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        // A pack count of zero is ignored, so the PACKS list is never reset to
                        // empty.
                        if (_rpack.Bytes[0] <= 0)
                        {
                            return;
                        }
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;

                //遥测
                case 0x42:
                    {
                        if (_rpack.Bytes != null)
                        {
                            // PACKCOMMAND from the request tells PACKAnalog whether the reply
                            // covers the whole group (0xFF).
                            var analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xff ? true : false,_rpack.adr,_rpack.InfoLen);
                            if (analog != null && analog.packs[0] != null)
                            {
                                double singleVoltage = 0;
                                foreach (var vol in analog.packs[0].SingleBatteryVoltages)
                                {
                                    singleVoltage += vol;
                                }
                                // Sanity check: the sum of cell voltages must lie within ±20% of
                                // the reported pack voltage. Otherwise the frame is taken as
                                // corrupt and dropped. Example: a 51200 pack accepts a cell sum
                                // between 40960 and 61440.
                                if (singleVoltage < analog.packs[0].PackAllVoltage * 0.8 || singleVoltage > analog.packs[0].PackAllVoltage * 1.2)
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail; SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                    return;
                                }

                                // Raw pack voltage is in thousandths and current in hundredths of
                                // the display unit. Example: 52340 shows as 52.34, and -1250 as
                                // -12.5.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[0].PackAllVoltage / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[0].PackCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;

                                if (analog.packs[0].BatteryNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        // Alarm and balance state come from the 0x44 reply. They
                                        // are saved by index and re-applied, so rebuilding the
                                        // list for new voltages does not blank them until the next
                                        // 0x44.
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            var alarms = new ObservableCollection<AlarmEnum>();
                                            var status1 = new ObservableCollection<bool>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                alarms.Add(item.Alarm);
                                                status1.Add(item.IsBalanced);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i], i < alarms.Count ? alarms[i] : AlarmEnum.正常, i < status1.Count ? status1[i] : false));
                                            }
                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i]));
                                            }
                                        }
                                    });
                                    // These run off the UI thread, straight from the frame, while
                                    // the cell list is rebuilt later on the UI thread. Ties take
                                    // the first matching cell as the index.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[0].SingleBatteryVoltages.Min();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }

                                if (analog.packs[0].TemperatureNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            var alarms = new ObservableCollection<AlarmEnum>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                            {
                                                // The last two temperature channels are always MOS
                                                // and ambient, and the rest are cell sensors. Raw
                                                // values are tenths of a kelvin with a 2730 offset.
                                                // Example: 2980 gives 25.0 °C.
                                                if (i < analog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}", Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1),                     i < alarms.Count() ? alarms[i] : AlarmEnum.正常));
                                                }
                                                else if (i == analog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")}", Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1),                     i < alarms.Count() ? alarms[i] : AlarmEnum.正常));
                                                }
                                                else if (i == analog.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader")}", Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1),                     i < alarms.Count() ? alarms[i] : AlarmEnum.正常));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < analog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")}{i + 1}", Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == analog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")}", Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == analog.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo($"{ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader")}", Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                            }
                                        }
                                    });
                                }
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail; SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                    }
                    break;

                //远动信息、告警信息、系统功能状态
                case 0x44:
                    {
                        if (_rpack.Bytes != null)
                        {
                            try
                            {
                                var alarms = new PACKAlarms(_rpack.Bytes,_rpack.adr,_rpack.InfoLen);
                                if (alarms == null || alarms.packs[0] == null)
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail; SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                }
                                else
                                {
                                    BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;

                                    var battery = BalancedStatus2Array(new byte[2] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                                    // Per-cell alarms are applied only when the counts match the
                                    // displayed list. A 0x44 that arrives before the first 0x42
                                    // leaves the list untouched.
                                    if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
                                    {
                                        for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                            // battery has 16 entries. This assumes at most 16
                                            // cells.
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = battery[i];
                                        }
                                    }

                                    if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
                                    {
                                        for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                        }
                                    }

                                    BMSInstance.PackStates.FullyCharge = ((alarms.packs[0].ProtectStates2 & 0x80) == 0x80) ? true : false;
                                    BMSInstance.PackStates.UpdateChargeMOSState(((alarms.packs[0].InstructionsStates & 0x02) == 0x02) ? true : false);
                                    BMSInstance.PackStates.UpdateDisChargeMOSState(((alarms.packs[0].InstructionsStates & 0x04) == 0x04) ? true : false);
                                    BMSInstance.PackStates.Heater = ((alarms.packs[0].InstructionsStates & 0x80) == 0x80) ? true : false;
                                    BMSInstance.PackStates.ACin = ((alarms.packs[0].InstructionsStates & 0x20) == 0x20) ? true : false;
                                    BMSInstance.PackStates.Limit = ((alarms.packs[0].InstructionsStates & 0x01) == 0x01) ? true : false;
                                    BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0 ? true : false;
                                    BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0 ? true : false;
                                    // The LED and limit enable bits are active-low, and the beep
                                    // bit is active-high.
                                    BMSInstance.PackStates.UpdateLEDAlarmEnable(((alarms.packs[0].ControlStates & 0x20) == 0x20) ? false : true);
                                    BMSInstance.PackStates.UpdateLimitEnable(((alarms.packs[0].ControlStates & 0x10) == 0x10) ? false : true);
                                    BMSInstance.PackStates.UpdateBeepAlarmEnable(((alarms.packs[0].ControlStates & 0x01) == 0x01) ? true : false);

                                    //设置报警状态
                                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates);
                                    // InstructionsStates is passed as status3, so its bit 4
                                    // decides whether bit 6 of ProtectStates1 reads as reversed
                                    // charger or as short circuit.
                                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates, alarms.packs[0].ErrStates2);
                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);
                                    BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];


                                    //数据记录
                                    if (BMSInstance.ParallerMonitoringEnable)
                                    {
                                        // A record row is written when not polling, when polling
                                        // has moved to a new address, or when there is only one
                                        // pack. This keeps a multi-pack poll to one row per
                                        // address change. pack holds the last logged address.
                                        if ((BMSInstance.IsPolling == false) || (BMSInstance.Adr != pack && BMSInstance.IsPolling == true) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling == true))
                                        {
                                            this.pack = BMSInstance.Adr;
                                            var TaskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                                            if (!TaskManager.GenedColumn)
                                            {
                                                Messenger.Default.Send<object>(new object(), "GenColumn");
                                                TaskManager.GenedColumn = true;
                                            }
                                            SinglePackData report = new SinglePackData();
                                            report.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            report.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            report.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            report.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            report.DataTime = DateTime.Now.ToString();
                                            report.PackNo = BMSInstance.SelectPack;
                                            report.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            report.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                            report.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            report.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            report.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            report.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            report.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                            foreach (SingleBatteryVoltage item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                report.SingleBMSVoltages.Add(item.Voltage);
                                            }
                                            foreach (TemperatureInfo item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                report.Temperatures.Add(item.Temperature);
                                            }

                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                if (!TaskManager.CreatedTable)
                                                {
                                                    // The table name is the timestamp of the first
                                                    // logged row. Column counts are fixed from the first
                                                    // report, so a later change in cell or temperature
                                                    // count does not change the table.
                                                    TaskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    TaskManager.CreateTable(report.SingleBMSVoltages.Count(), report.Temperatures.Count());
                                                    TaskManager.CreatedTable = true;
                                                }
                                                TaskManager.InsertData(report);
                                            }

                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(report);
                                                Messenger.Default.Send<object>(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                    SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                    SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                    }
                    break;

                //获取软件型号
                case 0xC1:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length >= 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        var str = (System.Text.Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = str;
                    }
                    break;

                //获取产品信息
                case 0xC2:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length >= 40)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // InfoLen counts hex characters, so half of it is the byte count. The
                        // first 20 bytes are the BMS string, and any bytes after them are the pack
                        // string. The Length >= 40 guard ensures both 20-byte fields are present.
                        var len = _rpack.InfoLen / 2;
                        var bms = new byte[20];
                        var haspack = false;
                        var packlen = len - 20;
                        var pack = new byte[packlen];
                        var bmsstr = string.Empty;
                        var packstr = string.Empty;
                        for (int i = 0; i < len; i++)
                        {
                            if (i <= 19)
                            {
                                var item = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                bmsstr += item;
                            }
                            else
                            {
                                haspack = true;
                                if ((i - 20) < packlen)
                                {
                                    var item = System.Text.Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packstr += item;
                                }
                            }
                        }
                        bmsstr = bmsstr.Replace("\0", "").Replace(" ", "");
                        if (haspack)
                        {
                            packstr = packstr.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = packstr;
                        }
                        BMSInstance.BMSInfo = bmsstr;
                    }
                    break;

                //读事件记录
                case 0xa1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty record reply marks the end of the history. Reading stops and
                        // normal polling resumes.
                        if (_rpack.Bytes.Length == 0)
                        {
                            var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            TaskManager.ContinuePolling();
                            return;
                        }
                        try
                        {
                            byte[] chk = _rpack.Bytes;
                            var report = new SinglePackData();
                            report.PackNo = BMSInstance.SelectPack;
                            int cmd = 0;
                            string date = string.Empty;
                            // Record layout: six date and time bytes (year offset 2000), a cell
                            // count, then 16-bit cell voltages, a temperature count, then 16-bit
                            // temperatures. Then come current, total voltage, remaining capacity
                            // and full capacity, followed by six status bytes. Any overrun throws,
                            // and the catch ends the history read.
                            date += chk[cmd++] + 2000;
                            date += "-";
                            date += chk[cmd++];
                            date += "-";
                            date += chk[cmd++];
                            date += " ";
                            date += chk[cmd++];
                            date += ":";
                            date += chk[cmd++];
                            date += ":";
                            date += chk[cmd++];
                            report.DataTime = date;
                            report.Index = BMSInstance.BoardData.Count() + 1;

                            //读取电压采样通道数量
                            int count1 = chk[cmd++];

                            //计算实际电压值
                            for (int i = 0; i < count1; i++)
                            {
                                report.SingleBMSVoltages.Add((ushort)(((chk[cmd++] << 8) + chk[cmd++])));
                            }

                            //读取温度采样通道数量
                            int count3 = chk[cmd++];

                            //计算实际温度值
                            for (int i = 0; i < count3; i++)
                            {
                                // Example: raw 3030 gives (3030 − 2730) / 10 = 30.0 °C.
                                var tem = ((ushort)((chk[cmd++] << 8) + chk[cmd++]) - 2730) / 10.0;
                                report.Temperatures.Add(tem);
                            }

                            // Current is signed 16-bit in hundredths, so 0xFB1E gives −12.5.
                            report.Current = (short)((chk[cmd++] << 8) + chk[cmd++]) / 100.0;
                            report.TotalVoltage = (ushort)((chk[cmd++] << 8) + chk[cmd++]) / 1000.0;
                            // Capacities are stored in tens and multiplied by 10 here.
                            report.RemainingCapacity = (ushort)((chk[cmd++] << 8) + chk[cmd++]) * 10;
                            report.FullCapacity = (ushort)((chk[cmd++] << 8) + chk[cmd++]) * 10;
                            // The SOC comes from the capacities and is clamped to 0–100. Example:
                            // 5000 / 10000 gives 50.
                            var soc = Math.Round(report.RemainingCapacity / report.FullCapacity * 100.0, 0);
                            if (soc > 100)
                            {
                                soc = 100;
                            }
                            if (soc < 0)
                            {
                                soc = 0;
                            }
                            report.SOC = soc;

                            //状态1
                            var status1 = chk[cmd++];
                            //状态2
                            var status2 = chk[cmd++];
                            //报警状态1
                            var status8 = chk[cmd++];
                            //报察状态2
                            var status9 = chk[cmd++];
                            var status5 = chk[cmd++];

                            var status4 = chk[cmd++];

                            report.SingleMaxVoltage = report.SingleBMSVoltages.Max();
                            report.SingleMinVoltage = report.SingleBMSVoltages.Min();
                            report.SingleVoltageDiff = report.SingleMaxVoltage - report.SingleMinVoltage;
                            report.ErrMsg = GetFaultStr(status5);
                            // The fifth status byte is passed as status3 and the second-level
                            // protection byte gets 0. This differs from the live 0x44 mapping.
                            report.ProtectMsg = GetProtectStr(status1, status2, status4, 0);
                            report.WarnningMsg = GetAlarmStr(status8, status9);

                            //数据记录
                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(report.SingleBMSVoltages.Count(), report.Temperatures.Count()), "GenBoardColumn");
                            }
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.BoardData.Add(report);
                                Messenger.Default.Send<object>(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception ex)
                        {
                            var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            TaskManager.ContinuePolling();
                        }
                    }
                    else
                    {
                        var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        BMSInstance.IsReadBoardRecords = false;
                        TaskManager.ContinuePolling();
                    }
                    break;

                case 0xb1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] chk = _rpack.Bytes;
                        var str = string.Empty;
                        str += chk[0] + 2000;
                        str += "-";
                        str += chk[1].ToString("D2");
                        str += "-";
                        str += chk[2].ToString("D2");
                        str += " ";
                        str += chk[3].ToString("D2");
                        str += ":";
                        str += chk[4].ToString("D2");
                        str += ":";
                        str += chk[5].ToString("D2");
                        BMSInstance.BMSTime = str;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                //写system参数命令1
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // num is the device's return code. Anything but 0 shows the error banner
                        // for 2 s on a background task.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // The progress labels follow the order SetParamSetting queues the writes
                        // in, not the command numbers. D4 is step 4 and D6 is step 3.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;

                //读system参数命令1
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg1[0].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        // Voltages come back in millivolts and are shown in volts rounded to 2
                        // places. The delay byte is in units of 100 ms.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(wvalue / 1000.0, 2).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(pvalue / 1000.0, 2).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(prvalue / 1000.0, 2).ToString());
                        byte dvalue = chk[cmd++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((dvalue * 100).ToString());
                    }
                    break;

                //写system参数命令2
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;

                //读system参数命令2
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg1[1].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(wvalue / 1000.0, 2).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(pvalue / 1000.0, 2).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(prvalue / 1000.0, 2).ToString());
                        byte dvalue = chk[cmd++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((dvalue * 100).ToString());
                    }
                    break;

                //写system参数命令3
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;

                //读system参数命令3
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg1[2].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(wvalue / 1000.0, 2).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(pvalue / 1000.0, 2).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(prvalue / 1000.0, 2).ToString());
                        byte dvalue = chk[cmd++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((dvalue * 100).ToString());
                    }
                    break;

                //写system参数命令4
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;

                //读system参数命令4
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg1[3].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(wvalue / 1000.0, 2).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(pvalue / 1000.0, 2).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(prvalue / 1000.0, 2).ToString());
                        byte dvalue = chk[cmd++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((dvalue * 100).ToString());
                    }
                    break;

                //写system参数命令5
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;

                //读system参数命令5
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.BmsCfgs[0].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(wvalue);
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(pvalue);
                        byte dvalue = chk[cmd++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(dvalue * 100);
                    }
                    break;

                //写system参数命令6
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;

                //读system参数命令6
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = chk[cmd++] != 0;
                        // Signed read. Discharge currents may come back negative and are shown as
                        // their absolute value.
                        short wvalue = (short)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(wvalue));
                        short pvalue = (short)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(pvalue));
                        byte dvalue = chk[cmd++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(dvalue * 100);
                    }
                    break;

                //写system参数命令9
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;

                //读system参数命令9
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg2[0].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        // Tenths of a kelvin with a 273 offset, matching the encoding on write.
                        // Example: 3230 gives 50 °C.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round(wvalue / 10.0, 2) - 273).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round(pvalue / 10.0, 2) - 273).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round(prvalue / 10.0, 2) - 273).ToString());

                        // One enable byte covers both temperature pairs in this frame.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        ushort wvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round(wvalue2 / 10.0, 2) - 273).ToString());
                        ushort pvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round(pvalue2 / 10.0, 2) - 273).ToString());
                        ushort prvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round(prvalue2 / 10.0, 2) - 273).ToString());
                    }
                    break;

                //写system参数命令10
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;

                //读system参数命令10
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg2[1].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round(wvalue / 10.0, 2) - 273).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round(pvalue / 10.0, 2) - 273).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round(prvalue / 10.0, 2) - 273).ToString());

                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        ushort wvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round(wvalue2 / 10.0, 2) - 273).ToString());
                        ushort pvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round(pvalue2 / 10.0, 2) - 273).ToString());
                        ushort prvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round(prvalue2 / 10.0, 2) - 273).ToString());
                    }
                    break;

                //写system参数命令7
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;

                //读system参数命令7
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        short value = (short)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(value));
                        byte value2 = chk[cmd++];
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(value2 * 25);
                    }
                    break;

                //写system参数命令11
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;

                //读system参数命令11
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        // The short-circuit delay is one byte in units of 25 ms.
                        byte value = chk[cmd];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(value * 25);
                    }
                    break;

                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;

                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        ushort value = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue(value / 1000.0);
                        ushort value2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(value2);
                    }
                    break;

                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    break;

                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        ushort value = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(value / 1000.0));
                        ushort value2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(value2);
                    }
                    break;

                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;

                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        ushort value = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(value / 1000.0));
                        ushort value2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(value2);
                        byte value3 = chk[cmd++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(value3);
                    }
                    break;

                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;

                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg2[4].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round(wvalue / 10.0, 2) - 273).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round(pvalue / 10.0, 2) - 273).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round(prvalue / 10.0, 2) - 273).ToString());
                    }

                    break;

                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // E6 and E7 are the last step of the write and read sequences. They clear
                        // the busy indicator and the progress text.
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                    }
                    break;

                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        BMSInstance.FormCfg2[6].IsEnable = chk[cmd++] != 0;
                        ushort wvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round(wvalue / 10.0, 2) - 273).ToString());
                        ushort pvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round(pvalue / 10.0, 2) - 273).ToString());
                        ushort prvalue = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round(prvalue / 10.0, 2) - 273).ToString());

                        // Entry 5 follows entry 6's enable flag, because the frame carries a
                        // single enable byte for both.
                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        ushort wvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round(wvalue2 / 10.0, 2) - 273).ToString());
                        ushort pvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round(pvalue2 / 10.0, 2) - 273).ToString());
                        ushort prvalue2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round(prvalue2 / 10.0, 2) - 273).ToString());
                    }

                    break;

                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        ushort value = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        // The device reports capacity in tens, so the value is multiplied back by
                        // 10.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = value * 10;
                        ushort value2 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = value2 * 10;
                        ushort value3 = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = value3 * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        ushort value = (ushort)((chk[cmd++] << 8) + chk[cmd++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = value;

                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;

                //协议读取
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] chk = _rpack.Bytes;
                        int cmd = 0;
                        // Only a 3-byte reply is taken as valid. Any other length marks the
                        // protocol setting as unknown (-1).
                        if (chk.Length == 3)
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = chk[cmd++];
                            BMSInstance.ProtocolSetting.RS485Protocol = chk[cmd++];
                            BMSInstance.ProtocolSetting.Mode = chk[cmd++];
                        }
                        else
                        {
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;

                default:
                    {
                        if (_rpack.Bytes != null)
                        {
                            // Replies to other commands, such as controls, calibrations and the
                            // clock set, only report success or failure. A nonzero return code
                            // leaves the communication counter alone.
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                });
                                return;
                            }
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the system settings groups. Their order sets the SystemCfgs indices (0 voltage, 1
        /// current, 2 cell count, 3 limit, 4 release, 5 capacity, 6 cycles, 7 product info), which
        /// the send builders read by position.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            var system = new ObservableCollection<SystemSettingPack>();
            SystemSettingPack sys1 = new SystemSettingPack(BMSInstance);
            sys1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig calibration = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, this.BMSInstance);
            calibration.IsTextBox = true;
            calibration.CanCalibration = true;
            calibration.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused so the one-off command is queued without a poll frame
                        // in between, and it resumes right after enqueueing.
                        TaskManager.StopPolling();
                        var pack = link.CalibrationReferenceVoltage(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys1.Configs.Add(calibration);

            SystemConfig calibration2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0,this.BMSInstance);
            calibration2.IsTextBox = true;
            calibration2.CanCalibration = true;
            calibration2.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.CalibrationTotalVoltage(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys1.Configs.Add(calibration2);
            system.Add(sys1);


            SystemSettingPack sys2 = new SystemSettingPack(BMSInstance);
            sys2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig calibration3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, this.BMSInstance);
            calibration3.CanCalibration = true;
            calibration3.IsTextBox = true;
            calibration3.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.CalibrationChargingCurrent(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            calibration3.CanReset = true;
            calibration3.Reset = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        // Resetting sends a calibration value of 0.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        var pack = link.CalibrationChargingCurrent(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys2.Configs.Add(calibration3);
            SystemConfig calibration4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, this.BMSInstance);
            calibration4.IsTextBox = true;
            calibration4.CanCalibration = true;
            calibration4.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.CurrentZeroCalibration(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys2.Configs.Add(calibration4);

            SystemConfig calibration5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, this.BMSInstance);
            calibration5.CanCalibration = true;
            calibration5.IsTextBox = true;
            calibration5.Calibration = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.CalibrationDisChargingCurrent(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            calibration5.CanReset = true;
            calibration5.Reset = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        var pack = link.CalibrationDisChargingCurrent(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys2.Configs.Add(calibration5);
            system.Add(sys2);


            SystemSettingPack sys3 = new SystemSettingPack(BMSInstance);
            sys3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig sysConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, this.BMSInstance);
            sysConfig.IsTextBox = true;
            sysConfig.CanWrite = true;
            sysConfig.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.SetNumberOfBattery(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys3.Configs.Add(sysConfig);
            system.Add(sys3);


            SystemSettingPack sys4 = new SystemSettingPack(BMSInstance);
            sys4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig calibration10 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, this.BMSInstance);
            calibration10.SetItemSource(1, 1, 230);
            calibration10.CanWrite = true;
            calibration10.IsTextBox = true;
            calibration10.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.SetCurrentLimitParameters(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            calibration10.CanRead = true;
            calibration10.Read = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys4.Configs.Add(calibration10);

            SystemConfig calibration11 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, this.BMSInstance);
            calibration11.SetItemSource(5, 1, 100);
            calibration11.IsCheckBox = true;
            calibration11.CanWrite = true;
            calibration11.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.限容AntiDisableOn : ControlCategory.限容AntiDisableOff, bms.SelectPack);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys4.Configs.Add(calibration11);
            system.Add(sys4);


            SystemSettingPack sys5 = new SystemSettingPack(BMSInstance);
            sys5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig calibration8 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, this.BMSInstance);
            calibration8.SetItemSource(75, 1, 96);
            calibration8.CanWrite = true;
            calibration8.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.SetCapacityReleasePercentage(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys5.Configs.Add(calibration8);
            system.Add(sys5);

            SystemSettingPack sys6 = new SystemSettingPack(BMSInstance);
            sys6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");

            SystemConfig calibration6 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, this.BMSInstance);
            calibration6.IsTextBox = true;
            sys6.Configs.Add(calibration6);

            SystemConfig calibration7 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, this.BMSInstance);
            calibration7.IsTextBox = true;
            sys6.Configs.Add(calibration7);

            SystemConfig calibration9 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, this.BMSInstance);
            calibration9.IsTextBox = true;
            sys6.Configs.Add(calibration9);

            sys6.HasRead = true;
            sys6.HasWrite = true;
            sys6.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.SetPACKCapacityInfo(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);

            sys6.Read = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.GetPACKCapacityInfo(bms.SelectPack);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            system.Add(sys6);

            SystemSettingPack sys7 = new SystemSettingPack(BMSInstance);
            sys7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig calibration12 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, this.BMSInstance);
            calibration12.SetItemSource(0, 1, 65535);
            calibration12.IsTextBox = true;
            calibration12.CanWrite = true;
            calibration12.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // The cycle count must fit in the 16-bit field. Note that 65535 itself is refused.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            TaskManager.StopPolling();
                            var pack = link.SetNumberOfCharges(bms);
                            TaskManager.Transfer_Enqueue(pack);
                            TaskManager.ContinuePolling();
                        });
                    }
                }
            }, false);
            sys7.Configs.Add(calibration12);
            system.Add(sys7);

            SystemSettingPack sys8 = new SystemSettingPack(BMSInstance);
            sys8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig calibration13 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, this.BMSInstance);
            calibration13.IsText = true;
            calibration13.IsTextBox = true;
            calibration13.CanWrite = true;
            calibration13.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.SetBMSProductInformation(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys8.Configs.Add(calibration13);

            SystemConfig calibration14 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, this.BMSInstance);
            calibration14.IsText = true;
            calibration14.IsTextBox = true;
            calibration14.CanWrite = true;
            calibration14.CanWrite = true;
            calibration14.Write = new RelayCommand(() =>
            {
                var bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                var config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                var link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        TaskManager.StopPolling();
                        var pack = link.SetPACKProductInformation(bms);
                        TaskManager.Transfer_Enqueue(pack);
                        TaskManager.ContinuePolling();
                    });
                }
            }, false);
            sys8.Configs.Add(calibration14);
            system.Add(sys8);

            return system;
        }

        /// <summary>
        /// Queues all 15 parameter writes in a fixed order. The reply handlers show progress as
        /// n/15 in that order, so reordering the queue makes the labels wrong.
        /// </summary>
        public override void SetParamSetting()
        {
            var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            var pack1 = SetSingleOverChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack1);
            var pack2 = SetSingleOverDisChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack2);
            var pack3 = SetTotalOverChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack3);
            var pack4 = SetTotalOverDisChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack4);
            var pack5 = SetChargeOverCurrentParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack5);
            var pack6 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack6);
            var pack7 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack7);
            var pack8 = SetFullParametersAndBatteryAlarm(BMSInstance);
            TaskManager.Transfer_Enqueue(pack8);
            var pack9 = SetBatteryHighTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack9);
            var pack10 = SetBatteryLowTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack10);
            var pack12 = SetShortCircuitDelayParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack12);
            var pack13 = SetEqualizationParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack13);
            var pack14 = SetSingleHibernateParameter(BMSInstance);
            TaskManager.Transfer_Enqueue(pack14);
            var pack15 = SetMOSFETHighTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack15);
            var pack16 = SetAmbientTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(pack16);
        }

        /// <summary>
        /// The read order matches the write order except that 0xD7 is queued before 0xD5. This
        /// matches their progress labels 3 and 4.
        /// </summary>
        public override void GetParamSetting()
        {
            var TaskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            var pack1 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack1);
            var pack2 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack2);
            var pack3 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack3);
            var pack4 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack4);
            var pack5 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack5);
            var pack6 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack6);
            var pack7 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack7);
            var pack8 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack8);
            var pack9 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack9);
            var pack10 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack10);
            var pack12 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack12);
            var pack13 = GetEqualizationParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack13);
            var pack14 = ReadSingleHibernateParameter(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack14);
            var pack15 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack15);
            var pack16 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(pack16);
        }

        /// <summary>
        /// Command 0x00 with no data. The same frame is used for the protocol-name request, and its
        /// parameters are ignored.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack pack = new SendPack();
            byte CMD = 0x00;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack pack = new SendPack();
            byte CMD = 0x00;
            byte[] command1 = GenCommand(new byte[0] { }, adr, CMD);
            pack.command = command1;
            pack.cmd = CMD;
            return pack;
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
