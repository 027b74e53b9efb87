using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using RalvaTix.ViewModel;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// Protocol driver for the ASCII-hex RS-485 frame format. It builds request frames through
    /// RS485Protocal.GenCommand, reassembles replies from the serial port, and decodes each reply
    /// into BMSInstance by command code.
    /// </summary>
    public class PACE_RS485_V10 : RS485Protocal
    {
        bool isFF = false;
        BMS BMSInstance;
        int pack = 0;
        /// <summary>
        /// Receive accumulator. Each DataReceived chunk is appended here until a whole frame is
        /// present. SendMessage empties it before every request, so a reply is always assembled
        /// from its own first byte.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// Data byte sent with the analog, alarm and control requests. It is overwritten by each
        /// builder that uses it, so it only holds the value of the most recent request.
        /// </summary>
        byte PACKCOMMAND = (byte)0x01;
        /// <summary>
        /// Fixes the protocol version to 0x10 for this driver. The serial and custom-serial numbers
        /// stay 0.
        /// </summary>
        public PACE_RS485_V10(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 0;
            ProtocolVersion = 0x10;
            CustomSerial = 0;
        }

        /// <summary>
        /// Turns the two protection status bytes into a comma-separated list of localized names.
        /// status3 is only consulted to tell a reversed charger from a short circuit.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Every matched flag appends its name plus a trailing comma. The two clean-up steps at
            // the end depend on that.
            string str = "";
            //充电电压过高
            if ((status1 & (byte)0x80) == 0x80)
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            //短路
            if ((status1 & (byte)0x40) == 0x40)
            {
                //充电器反接
                if (status3 != null && ((status3 & (byte)0x10) == 0x10))
                    str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                else
                    str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
            }
            //放电过流
            if ((status1 & (byte)0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            //充电过流
            if ((status1 & (byte)0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            //PACK欠压
            if ((status1 & (byte)0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            //PACK过压
            if ((status1 & (byte)0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            //单体欠压
            if ((status1 & (byte)0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            //单体过压
            if ((status1 & (byte)0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            //环境温度低
            if ((status2 & (byte)0x40) == 0x40)
                str += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            //环境温度高
            if ((status2 & (byte)0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            //功率管高
            if ((status2 & (byte)0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            //放电低温
            if ((status2 & (byte)0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            //充电低温
            if ((status2 & (byte)0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            //放电高温
            if ((status2 & (byte)0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            //充电高温
            if ((status2 & (byte)0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";

            // An empty resource string would leave ",," in the list. Those are collapsed, and then
            // the trailing comma is removed.
            if (!string.IsNullOrEmpty(str))
            {
                // Example: "CellOVP,,ENVOTP," becomes "CellOVP,ENVOTP".
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }

            // No flag set gives the localized "None" text rather than an empty string, so the
            // display never shows a blank cell.
            if (str == string.Empty)
                str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }

        /// <summary>
        /// Decodes the fault byte into localized names. Bit 0x08 is not mapped, so it never
        /// produces text.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string str = "";
            //加热器故障
            if ((status5 & (byte)0x80) == 0x80)
                str += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            //CCB故障
            if ((status5 & (byte)0x40) == 0x40)
                str += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            //采样故障
            if ((status5 & (byte)0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            //单体故障
            if ((status5 & (byte)0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            //NTC故障
            if ((status5 & (byte)0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            //放电开关管故障
            if ((status5 & (byte)0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            //充电开关管故障
            if ((status5 & (byte)0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";


            // Same clean-up as GetProtectStr: doubled commas collapse and the trailing comma is
            // trimmed.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }

            // A zero fault byte yields the localized "None" text.
            if (str == string.Empty)
                str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }

        /// <summary>
        /// Decodes the two warning bytes. In status8 only bits 0x01 to 0x20 are mapped; bits 0x40
        /// and 0x80 are ignored.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string str = "";
            //放电过流报警
            if ((status8 & (byte)0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            //充电过流报警
            if ((status8 & (byte)0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            //PACK欠压报警
            if ((status8 & (byte)0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            //PACK过压报警
            if ((status8 & (byte)0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            //单体欠压报警
            if ((status8 & (byte)0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            //单体过压报警
            if ((status8 & (byte)0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            //电量低报警
            if ((status9 & (byte)0x80) == 0x80)
                str += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            //功率管温度高
            if ((status9 & (byte)0x40) == 0x40)
                str += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            //环境温度低
            if ((status9 & (byte)0x20) == 0x20)
                str += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            //环境温度高
            if ((status9 & (byte)0x10) == 0x10)
                str += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            //放电低温报警
            if ((status9 & (byte)0x08) == 0x08)
                str += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            //充电低温报警
            if ((status9 & (byte)0x04) == 0x04)
                str += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            //放电高温报警
            if ((status9 & (byte)0x02) == 0x02)
                str += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            //充电高温报警
            if ((status9 & (byte)0x01) == 0x01)
                str += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";

            // Same comma clean-up as the other decoders.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }

            // No warning bit set yields the localized "None" text.
            if (str == string.Empty)
                str = ResourceManager.Current.GetStringResourceByKey("None");

            return str;
        }

        /// <summary>
        /// Opens the port as 8 data bits, no parity, one stop bit. Returns 0 on success and -2 if
        /// any step throws, including Open on a busy or missing port.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int ret = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // The port object is only created when none exists. DisConnect sets it back to
                // null, so the next Connect builds a fresh one for the possibly new port name.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is attached once per port object. It runs on the serial port's
                // worker thread, not the UI thread.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;

                _SerialPort.Open();
                // IsConnect is set only after Open succeeds. A throwing Open leaves it unchanged
                // and returns -2.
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
        /// Reassembles one reply frame and publishes it. Frame layout as read here: byte 0 is 0x7E;
        /// ASCII hex fields follow, with the address at 3-4, the response code at 7-8 and the
        /// LENGTH word at 9-12; the INFO hex text starts at 13; the frame ends with four checksum
        /// characters and 0x0D.
        /// </summary>
        void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // The buffer holds more than the 1024 bytes actually requested from Read, so the
                // read can never overrun it.
                byte[] rec_buf = new byte[4098]; //创建接收字节数组

                int rec_len = _SerialPort.Read(rec_buf, 0, 1024);

                if (rec_len < 1)
                {
                    return;
                }

                byte[] recBytes = new byte[rec_len];

                Array.Copy(rec_buf, 0, recBytes, 0, rec_len);

                //组帧处理,(拼接上次与这次收到的数据)
                byte[] lastByte = new byte[_surplusByte.Length];

                Array.Copy(_surplusByte, 0, lastByte, 0, _surplusByte.Length);

                // The accumulator grows by exactly the received count. Earlier bytes stay in front
                // and the new chunk is appended after them.
                _surplusByte = new byte[recBytes.Length + _surplusByte.Length];

                Array.Copy(lastByte, 0, _surplusByte, 0, lastByte.Length);
                Array.Copy(recBytes, 0, _surplusByte, lastByte.Length, recBytes.Length);
                //长度不足最小值直接返回
                if (_surplusByte.Length < 0x12)
                {
                    return;
                }

                //LENGTH校验
                var length = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);

                byte sum1 = (byte)(length >> 12);

                // The checksum nibble is the two's complement of the sum of the three low nibbles,
                // mod 16. Example: INFO of 0x012 characters gives 2+1+0 = 3, so the nibble is (-3)
                // & 0x0F = 0xD and the field reads "D012".
                byte sum2 = (byte)(~(((length & 0x000f) + ((length & 0x00f0) >> 4) + ((length & 0x0f00) >> 8)) % 16) + 1 & 0x0f);

                // A mismatched LENGTH checksum drops this chunk without clearing the accumulator.
                // The next chunk is then appended and the whole buffer is checked again.
                if (sum1 != sum2)
                {
                    return;
                }

                var infoLength = length & 0x0FFF;

                //INFO帧未接收完，继续组帧
                if (_surplusByte.Length < (0x12 + infoLength))
                {
                    return;
                }

                //起始位,结束位校验
                if (_surplusByte[0x00] != (byte)0x7e || _surplusByte[_surplusByte.Length - 1] != (byte)0x0d)
                {
                    return;
                }

                if (!RS485Protocal.ChkResponseData(_surplusByte))
                {
                    return;
                }

                byte[] datas = new byte[_surplusByte.Length];

                Array.Copy(_surplusByte, 0, datas, 0, _surplusByte.Length);

                RecivePack rpack = new RecivePack(0, new byte[1]);
                byte[] buffer = new byte[datas.Length];
                datas.CopyTo(buffer, 0);
                if (buffer.Length != 0)
                {
                    // A leading 0 byte skips decoding. rpack then keeps adr, num and len at their
                    // defaults and Bytes as the one-byte placeholder.
                    if (buffer[0] != 0)
                    {
                        var adr = byte.Parse(Encoding.ASCII.GetString(buffer, 3, 2), System.Globalization.NumberStyles.HexNumber);
                        // num is the response code. AnalyseData treats any non-zero value as a
                        // device-side error.
                        var num = byte.Parse(Encoding.ASCII.GetString(buffer, 7, 2), System.Globalization.NumberStyles.HexNumber);
                        var len = ushort.Parse(Encoding.ASCII.GetString(buffer, 9, 4), System.Globalization.NumberStyles.HexNumber);

                        var itempLength = length & 0x0FFF;

                        rpack.adr = adr;
                        rpack.num = num;
                        rpack.len = len;
                        rpack.InfoLen = itempLength;

                        byte[] bytes = new byte[1024];

                        // INFO text runs from byte 13 to just before the 5 trailer bytes, hence
                        // Length - 18. Example: a 36-byte frame gives 18 characters, which decode
                        // to 9 data bytes.
                        string info = Encoding.ASCII.GetString(buffer, 13, buffer.Length - 18);
                        bytes = new byte[info.Length / 2];

                        // Each pair of hex characters becomes one data byte. A pair that does not
                        // parse leaves its byte at 0 instead of aborting the frame.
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
                        rpack.Bytes = bytes;
                    }
                }


                // The reply goes to whoever is registered on the "RegisterCMD" token. Any
                // exception while assembling or decoding is swallowed, so a bad frame simply
                // produces no message.
                if (rpack.InfoLen >= 0)
                {
                    Messenger.Default.Send<RecivePack>(rpack, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Closes the port if it is open. Returns 0, or -2 if Close throws. The port reference is
        /// dropped in either case.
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
            // Nulling the port makes IsOpen checks in SendMessage fail fast and forces Connect to
            // build a new SerialPort object.
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        /// Writes one request frame. Returns 0 on write, -1 when no open port exists, and -2 if the
        /// write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int ret = -1;
            try
            {
                // Discards any leftover bytes before the request goes out, so the reply to this
                // request is not joined to stale data.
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
            catch (Exception ex)
            {
                ret = -2;
            }
            return ret;
        }

        /// <summary>
        /// Builds the 0x42 analog request. command is sent as the single data byte and also copied
        /// into PACKCOMMAND on the SendPack. AnalyseData compares that byte with 0xFF to choose the
        /// all-packs layout.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack sendPack = new SendPack();
            this.PACKCOMMAND = command;
            byte cmd = 0x42;//PACK模拟量信息码
            byte[] packSend = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }

        /// <summary>
        /// Builds the 0x44 alarm request, with the same command-byte handling as the analog
        /// request.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack sendPack = new SendPack();
            this.PACKCOMMAND = command;
            byte cmd = 0x44;//PACK警告信息码
            byte[] packSend = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            sendPack.IsPolling = true;
            return sendPack;
        }


        /// <summary>
        /// Requests the number of packs. The reply is handled by the 0x90 case, which resizes the
        /// pack list.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x90;//PACK个数
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        

        /// <summary>
        /// Sends a control command whose data byte is the ControlCategory value itself.
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
        SendPack sendPack = new SendPack();
        this.PACKCOMMAND = (byte)category;
        byte cmd = 0x99;//控制命令
        byte[] packSend = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
        sendPack.command = packSend;
        sendPack.cmd = cmd;
        sendPack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return sendPack;
        }
        /// <summary>
        /// The MOS flag is inverted on the wire: true sends 0 and false sends 1.
        /// </summary>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x9A;//充电MOS控制
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte[] packSend = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Same inverted encoding as the charge MOS command: true sends 0 and false sends 1.
        /// </summary>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x9B;//放电MOS控制
            PACKCOMMAND = (byte)(MOSCtrl ? 0 : 1);
            byte[] packSend = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
      
        public override SendPack Hibernate(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0x9C;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xA0;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The record number goes out as a 16-bit big-endian value. Example: record 300 is sent as
        /// 0x01 0x2C. Bits above 16 are dropped.
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xA1;

            byte[] datas = new byte[2] { (byte)(No >> 8), (byte)(No) };
            byte[] packSend = GenCommand(datas, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xA4;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Sleep parameters come from BmsCfgs[3] positions 2 and 3. The voltage is sent in
        /// thousandths (3.1 becomes 3100, sent as 0x0C 0x1C) and the delay as a plain 16-bit
        /// integer.
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xA8;

            byte[] datas = new byte[4];

            datas[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            datas[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);

            datas[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            datas[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);

            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Sends the reference-voltage calibration value as a 16-bit big-endian integer. A
        /// fractional part is truncated by the int cast.
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };

            byte cmd = 0xA9;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Sends the total-voltage calibration value as a 16-bit big-endian integer.
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };

            byte cmd = 0xAD;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The charge current is divided by 10 before sending. Example: 10000 becomes 1000, sent as
        /// 0x03 0xE8.
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };

            byte cmd = 0xAC;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The zero-current calibration value is scaled by 1/10 like the other current
        /// calibrations.
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };

            byte cmd = 0xAA;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The discharge current is divided by 10 before sending, as in the charge calibration.
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };

            byte cmd = 0xAB;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The cell count is sent as a single byte, so values above 255 wrap.
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[1] { (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue) };

            byte cmd = 0xB4;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The start-up current is sent unscaled as a 16-bit big-endian value.
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[2] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };

            byte cmd = 0xEE;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The release percentage is sent as one byte. The UI list for it runs from 75 to 96.
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] datas = new byte[1] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };

            byte cmd = 0xA5;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Remaining, full and design capacity are each divided by 10 and sent as 16-bit big-endian
        /// words. The 0xA6 reply multiplies by 10 again. Example: 100000 is sent as 10000 (0x27
        /// 0x10).
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte[] datas = new byte[6];

            datas[0] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8);
            datas[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10);
            datas[2] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8);
            datas[3] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10);
            datas[4] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8);
            datas[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10);

            byte cmd = 0xA7;
            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xA6;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The cycle count is sent as a 16-bit big-endian value. The Write command only calls this
        /// for values from 0 up to 65534.
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte[] sendBytes = new byte[2] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };

            byte cmd = 0xBD;
            byte[] packSend = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xED;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
         
        /// <summary>
        /// Cut-off voltage is sent in thousandths, cut-off current unscaled in 16 bits, and the
        /// low-charge warning as one byte. The data bytes are also kept on the SendPack.
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {

            SendPack sendPack = new SendPack();

            byte cmd = 0xAE;

            byte[] datas = new byte[5];

            // Example: 42.5 becomes 42500, sent as 0xA6 0x04.
            datas[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            datas[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);

            datas[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            datas[3] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));

            datas[4] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);


            sendPack.command = packSend;
            sendPack.PACKCOMMAND = datas;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Marked as polling, unlike the other parameter reads.
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xAF;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xB1;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// The year is sent as an offset from 2000 in one byte. Month, day and time fields are
        /// single bytes. Example: 2024 is sent as 24.
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sendPack = new SendPack();
            byte[] sendBytes = new byte[6];

            sendBytes[0] = (byte)(dateTime.Year - 2000);
            sendBytes[1] = (byte)(dateTime.Month);
            sendBytes[2] = (byte)(dateTime.Day);
            sendBytes[3] = (byte)(dateTime.Hour);
            sendBytes[4] = (byte)(dateTime.Minute);
            sendBytes[5] = (byte)(dateTime.Second);

            byte cmd = 0xB2;
            byte[] packSend = GenCommand(sendBytes, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;

            return sendPack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xB3;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The balance start voltage is sent in thousandths and the balance voltage difference
        /// unscaled. The 0xB6 reply reverses both conversions.
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {

            SendPack sendPack = new SendPack();

            byte cmd = 0xB5;
            byte[] datas = new byte[4];

            datas[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            datas[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);

            datas[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            datas[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);

            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xB6;
            byte[] datas = new byte[] { };

            byte[] packSend = GenCommand(datas, adr, cmd);

            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xC1;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }
       
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xC2;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }
        /// <summary>
        /// The text is ASCII-encoded into a fixed 20-byte field. Longer text is cut at 20 bytes and
        /// shorter text is padded with zero bytes.
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xc3;

            var setValue = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] sendBytes = new byte[20];

            // Characters outside ASCII are encoded by Encoding.ASCII as '?'.
            Array.Copy(Encoding.ASCII.GetBytes(setValue), 0, sendBytes, 0, Math.Min(Encoding.ASCII.GetBytes(setValue).Length, sendBytes.Length));

            byte[] packSend = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Same fixed 20-byte ASCII field as the BMS product information, taken from the second
        /// product-info entry.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xC4;

            var setValue = Instance.SystemCfgs[7].Configs[1].SetStrValue;

            byte[] sendBytes = new byte[20];

            Array.Copy(Encoding.ASCII.GetBytes(setValue), 0, sendBytes, 0, Math.Min(Encoding.ASCII.GetBytes(setValue).Length, sendBytes.Length));

            byte[] packSend = GenCommand(sendBytes, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;

        }
        /// <summary>
        /// Payload layout: enable byte; warning, protect and recovery voltages in thousandths as
        /// 16-bit big-endian words; and the delay in units of 100 ms.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD0;

            byte[] datas = new byte[8];

            // The enable flag is encoded as 1 or 0 in the first byte.
            datas[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);

            // Example: 3.65 becomes 3650, sent as 0x0E 0x42. Values above 65.535 do not fit in the
            // two bytes.
            datas[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            datas[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);

            datas[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            datas[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);

            datas[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            datas[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);

            // The delay is sent in units of 100 ms. Example: 2000 ms is sent as 20. The 0xD1 reply
            // multiplies by 100 again.
            datas[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = datas;
            return sendPack;
        }

        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD1;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Same layout as the cell over-charge command, filled from FormCfg1[1].
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD2;

            byte[] datas = new byte[8];

            datas[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);

            datas[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            datas[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);

            datas[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            datas[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);

            datas[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            datas[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);

            datas[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = datas;
            return sendPack;
        }

        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD3;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Same layout, filled from FormCfg1[2]. Pack voltages such as 54.0 become 54000 and still
        /// fit in 16 bits.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD4;

            byte[] datas = new byte[8];

            datas[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);

            datas[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            datas[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);

            datas[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            datas[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);

            datas[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            datas[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);

            datas[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;

            sendPack.PACKCOMMAND = datas;
            return sendPack;
        }

        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD5;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Same layout, filled from FormCfg1[3].
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD6;

            byte[] datas = new byte[8];

            datas[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);

            datas[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            datas[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);

            datas[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            datas[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);

            datas[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            datas[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);

            datas[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;

            return sendPack;
        }

        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD7;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Payload: enable byte, warning current and protect current as unscaled 16-bit words, and
        /// the delay in units of 100 ms.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD8;

            byte[] datas = new byte[6];

            datas[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);

            datas[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            datas[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));

            datas[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            datas[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));

            // Example: a 1000 ms delay is sent as 10.
            datas[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;

            return sendPack;
        }

        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xD9;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Same layout as the charge over-current command, filled from BmsCfgs[2] positions 0 to 2.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xDA;

            byte[] datas = new byte[6];

            datas[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);

            datas[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            datas[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));

            datas[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            datas[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));

            datas[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;

            return sendPack;
        }
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xDB;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Temperatures are sent in tenths of a kelvin, using 273 as the offset. Example: 45 °C
        /// becomes (45 + 273) × 10 = 3180, sent as 0x0C 0x6C.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xDC;

            byte[] datas = new byte[13];

            // One enable flag covers both groups in this frame. The second group (FormCfg2[2]) is
            // sent with FormCfg2[0]'s flag, and the 0xDD reply copies that flag back to both.
            datas[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            var warnValue = (double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10;
            datas[1] = (byte)((int)(warnValue) >> 8);
            datas[2] = (byte)((int)warnValue);

            var protectValue = (double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10;
            datas[3] = (byte)((int)(protectValue) >> 8);
            datas[4] = (byte)((int)(protectValue));

            var recoveryValue = (double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10;
            datas[5] = (byte)((int)(recoveryValue) >> 8);
            datas[6] = (byte)((int)(recoveryValue));


            // Bytes 7-12 carry the second threshold group, from FormCfg2[2], in the same
            // tenth-kelvin encoding.
            var warnValue1 = (double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10;
            datas[7] = (byte)((int)(warnValue1) >> 8);
            datas[8] = (byte)((int)warnValue1);

            var protectValue1 = (double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10;
            datas[9] = (byte)((int)(protectValue1) >> 8);
            datas[10] = (byte)((int)(protectValue1));

            var recoveryValue1 = (double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10;
            datas[11] = (byte)((int)(recoveryValue1) >> 8);
            datas[12] = (byte)((int)(recoveryValue1));

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = datas;
            return sendPack;
        }
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xDD;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Same 13-byte layout as the high-temperature command. FormCfg2[1] fills the first group
        /// and its flag, and FormCfg2[3] fills the second group.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xde;

            byte[] datas = new byte[13];

            datas[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            // Sub-zero limits still encode as positive values. Example: -20 °C becomes 2530.
            var warnValue = (double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10;
            datas[1] = (byte)((int)(warnValue) >> 8);
            datas[2] = (byte)((int)warnValue);

            var protectValue = (double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10;
            datas[3] = (byte)((int)(protectValue) >> 8);
            datas[4] = (byte)((int)(protectValue));

            var recoveryValue = (double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10;
            datas[5] = (byte)((int)(recoveryValue) >> 8);
            datas[6] = (byte)((int)(recoveryValue));


            var warnValue1 = (double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10;
            datas[7] = (byte)((int)(warnValue1) >> 8);
            datas[8] = (byte)((int)warnValue1);

            var protectValue1 = (double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10;
            datas[9] = (byte)((int)(protectValue1) >> 8);
            datas[10] = (byte)((int)(protectValue1));

            var recoveryValue1 = (double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10;
            datas[11] = (byte)((int)(recoveryValue1) >> 8);
            datas[12] = (byte)((int)(recoveryValue1));

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = datas;
            return sendPack;
        }

        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xdf;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Seven bytes: the enable flag plus one threshold group in tenths of a kelvin.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE0;

            byte[] datas = new byte[7];

            datas[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            var warnValue = (double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10;
            datas[1] = (byte)((int)(warnValue) >> 8);
            datas[2] = (byte)((int)warnValue);

            var protectValue = (double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10;
            datas[3] = (byte)((int)(protectValue) >> 8);
            datas[4] = (byte)((int)(protectValue));

            var recoveryValue = (double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10;
            datas[5] = (byte)((int)(recoveryValue) >> 8);
            datas[6] = (byte)((int)(recoveryValue));

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE1;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// The second-level discharge current is sent unscaled in 16 bits, and the delay in 25 ms
        /// units. Example: 300 ms is sent as 12.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE2;

            byte[] datas = new byte[3];

            datas[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            datas[1] = (byte)((int)((double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue))));

            datas[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE3;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// The short-circuit delay is sent as one byte in 25 ms units. Example: 500 is sent as 20.
        /// The UI range tops out at 500 here.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE4;

            byte[] datas = new byte[1] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE5;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// The ambient low limits (FormCfg2[6]) go first, with their enable flag, and the high limits (FormCfg2[5]) second.
        /// The 0xE7 reply reads them back in the same order.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE6;

            byte[] datas = new byte[13];

            datas[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);

            var warnValue = (double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10;
            datas[1] = (byte)((int)(warnValue) >> 8);
            datas[2] = (byte)((int)warnValue);

            var protectValue = (double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10;
            datas[3] = (byte)((int)(protectValue) >> 8);
            datas[4] = (byte)((int)(protectValue));

            var recoveryValue = (double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10;
            datas[5] = (byte)((int)(recoveryValue) >> 8);
            datas[6] = (byte)((int)(recoveryValue));

            var warnValue1 = (double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10;
            datas[7] = (byte)((int)(warnValue1) >> 8);
            datas[8] = (byte)((int)warnValue1);

            var protectValue1 = (double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10;
            datas[9] = (byte)((int)(protectValue1) >> 8);
            datas[10] = (byte)((int)(protectValue1));

            var recoveryValue1 = (double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10;
            datas[11] = (byte)((int)(recoveryValue1) >> 8);
            datas[12] = (byte)((int)(recoveryValue1));

            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;

            return sendPack;
        }

        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xE7;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Only mode 1 sends the selected CAN and RS-485 protocol numbers. Any other mode sends
        /// 255, 255, 0.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xec;

            byte[] datas = new byte[3];

            if (Instance.ProtocolSetting.Mode == 1)
            {
                datas[0] = (byte)Instance.ProtocolSetting.CanProtocol;
                datas[1] = (byte)Instance.ProtocolSetting.RS485Protocol;
                datas[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                datas[0] = 255;
                datas[1] = 255;
                datas[2] = 0;
            }


            byte[] packSend = GenCommand(datas, Instance.Adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0xeb;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Builds the parameter groups. The Set and Read methods address them by position: 0 is
        /// charge current, 1 is battery parameters, 2 is discharge current and 3 is balance and
        /// sleep. Reordering these additions shifts what those methods read and write.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> settingPacks = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack settingPack = new BMSSettingPack();
            settingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            settingPack.IsEnable = true;
            settingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            settingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            settingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));

            settingPacks.Add(settingPack);

            BMSSettingPack settingPack1 = new BMSSettingPack();
            settingPack1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            settingPack1.IsEnable = true;
            settingPack1.CanSetEnable = false;
            settingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            settingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            settingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));

            settingPacks.Add(settingPack1);

            // The Set and Read methods use positions 3 to 5 of this group: second-level current,
            // its delay and the short-circuit delay.
            BMSSettingPack settingPack2 = new BMSSettingPack();
            settingPack2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            settingPack2.IsEnable = true;
            settingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            settingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            settingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            settingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            settingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            settingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));


            settingPacks.Add(settingPack2);

            // The balance values sit at positions 0 and 1 and the sleep values at 2 and 3. The
            // 0xA8 and 0xB5 frames depend on that split.
            BMSSettingPack settingPack6 = new BMSSettingPack();
            settingPack6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            settingPack6.IsEnable = true;
            settingPack6.CanSetEnable = false;
            settingPack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            settingPack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            settingPack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            settingPack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));

            settingPacks.Add(settingPack6);

            return settingPacks;
        }

        /// <summary>
        /// FormCfg1 positions are fixed by this order: 0 is cell over-charge, 1 cell
        /// over-discharge, 2 pack over-charge and 3 pack over-discharge.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> configs = new ObservableCollection<BMSFormConfig1>();

            BMSFormConfig1 setting1 = new BMSFormConfig1();
            setting1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            setting1.MinWarnning = 2.5;
            setting1.MaxWarnning = 4.5;
            setting1.MinProtect = 2.5;
            setting1.MaxProtect = 4.5;
            setting1.MinProtectRecovery = 2.5;
            setting1.MaxProtectRecovery = 4.5;
            setting1.MinProtectDelay = 1000;
            setting1.MaxProtectDelay = 5000;
            configs.Add(setting1);

            BMSFormConfig1 setting2 = new BMSFormConfig1();
            setting2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            setting2.MinWarnning = 2;
            setting2.MaxWarnning = 3.5;
            setting2.MinProtect = 2;
            setting2.MaxProtect = 3.5;
            setting2.CheckMethod = true;
            setting2.MinProtectRecovery = 2;
            setting2.MaxProtectRecovery = 3.5;
            setting2.MinProtectDelay = 1000;
            setting2.MaxProtectDelay = 5000;
            configs.Add(setting2);

            BMSFormConfig1 setting3 = new BMSFormConfig1();
            setting3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            setting3.MinWarnning = 20;
            setting3.MaxWarnning = 65;
            setting3.MinProtect = 20;
            setting3.MaxProtect = 65;
            setting3.MinProtectRecovery = 20;
            setting3.MaxProtectRecovery = 65;
            setting3.MinProtectDelay = 1000;
            setting3.MaxProtectDelay = 5000;
            configs.Add(setting3);

            BMSFormConfig1 setting4 = new BMSFormConfig1();
            setting4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            setting4.MinWarnning = 15;
            setting4.MaxWarnning = 50;
            setting4.MinProtect = 15;
            setting4.CheckMethod = true;
            setting4.MaxProtect = 50;
            setting4.MinProtectRecovery = 15;
            setting4.MaxProtectRecovery = 50;
            setting4.MinProtectDelay = 1000;
            setting4.MaxProtectDelay = 5000;
            configs.Add(setting4);
            return configs;
        }

        /// <summary>
        /// FormCfg2 positions: 0 charge high, 1 charge low, 2 discharge high, 3 discharge low, 4
        /// MOS high, 5 ambient high and 6 ambient low. The 0xDC, 0xDE and 0xE6 frames pair entries
        /// by these indexes.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {

            ObservableCollection<BMSFormConfig2> configs = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 setting1 = new BMSFormConfig2();
            setting1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            setting1.MinWarnning = 20;
            setting1.MaxWarnning = 100;
            setting1.MinProtect = 20;
            setting1.MaxProtect = 100;
            setting1.CheckLink = 2;
            setting1.MinProtectRecovery = 20;
            setting1.MaxProtectRecovery = 100;
            configs.Add(setting1);


            BMSFormConfig2 setting2 = new BMSFormConfig2();
            setting2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            setting2.MinWarnning = -35;
            setting2.MaxWarnning = 30;
            setting2.MinProtect = -35;
            setting2.MaxProtect = 30;
            setting2.CheckLink = 3;
            setting2.CheckMethod = true;
            setting2.MinProtectRecovery = -35;
            setting2.MaxProtectRecovery = 30;
            configs.Add(setting2);


            BMSFormConfig2 setting3 = new BMSFormConfig2();
            setting3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            setting3.MinWarnning = 20;
            setting3.MaxWarnning = 100;
            setting3.MinProtect = 20;
            setting3.CheckLink = 0;
            setting3.MaxProtect = 100;
            setting3.MinProtectRecovery = 20;
            setting3.MaxProtectRecovery = 100;
            configs.Add(setting3);


            BMSFormConfig2 setting4 = new BMSFormConfig2();
            setting4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            setting4.MinWarnning = -35;
            setting4.MaxWarnning = 30;
            setting4.MinProtect = -35;
            setting4.CheckMethod = true;
            setting4.MaxProtect = 30;
            setting4.CheckLink = 1;
            setting4.MinProtectRecovery = -35;
            setting4.MaxProtectRecovery = 30;
            configs.Add(setting4);


            BMSFormConfig2 setting5 = new BMSFormConfig2();
            setting5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            setting5.MinWarnning = 30;
            setting5.MaxWarnning = 120;
            setting5.MinProtect = 30;
            setting5.MaxProtect = 120;
            setting5.MinProtectRecovery = 30;
            setting5.MaxProtectRecovery = 120;
            configs.Add(setting5);


            BMSFormConfig2 setting6 = new BMSFormConfig2();
            setting6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            setting6.MinWarnning = 20;
            setting6.MaxWarnning = 100;
            setting6.MinProtect = 20;
            setting6.MaxProtect = 100;
            setting6.MinProtectRecovery = 20;
            setting6.MaxProtectRecovery = 100;
            configs.Add(setting6);


            BMSFormConfig2 setting7 = new BMSFormConfig2();
            setting7.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            setting7.MinWarnning = -35;
            setting7.MaxWarnning = 30;
            setting7.CheckMethod = true;
            setting7.MinProtect = -35;
            setting7.MaxProtect = 30;
            setting7.MinProtectRecovery = -35;
            setting7.MaxProtectRecovery = 30;
            configs.Add(setting7);

            return configs;
        }

        /// <summary>
        /// Expands the balance bytes into per-cell flags. BitArray orders bits least significant
        /// first within each byte, so bit 0 of the first byte is cell 1 and bit 0 of the second
        /// byte is cell 9.
        /// </summary>
        bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] values = new bool[bytes.Length * 8];
            BitArray bitArray = new BitArray(bytes);

            // Only the first 16 bits are copied, which matches the two balance bytes the caller
            // passes.
            for (int i = 0; i < 16; i++)
            {
                values[i] = bitArray[i];
            }
            return values;
        }

        /// <summary>
        /// Sets which monitoring fields, pages and state switches the UI shows for this protocol.
        /// </summary>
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

            // Mode -1 marks the inverter protocol setting as not yet read. The 0xEB reply sets it,
            // or sets it back to -1 on an unexpected length.
            BMSInstance.ProtocolSetting.Mode = -1;

            BMSInstance.CanProtocols = new ObservableCollection<string>()
            {
             "PACE_CAN", "PYLON_CAN", "GROWATT_CAN", "VICTRON_CAN", "SE_CAN", "LUXPOWERTEK_CAN", "SRD_CAN", "SMA_CAN", "GOODWE_CAN", "STUDER_CAN", "SHOUHANG_CAN", "PV_CAN", "JINLANG_CAN", "SOFAR_CAN", "SENERGYINV_CAN"
            };

            BMSInstance.RS485Protocols = new ObservableCollection<string>()
                {
            "PACE_MODBUS_485", "PYLON_485", "GROWATT_485", "VOLTRON_485", "SE_485", "PHOCOS_485", "LUXPOWER_485", "SOLAR_485", "LITHIUM_485", "EP_485"
            };
        }
        /// <summary>
        /// Decodes one reply by command code. Most cases reset TaskManager.communication and set
        /// Analysed, so the poller treats the request as answered. A non-zero num is shown as a
        /// device error.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            byte cmd = _rpack.cmd;

            switch (cmd)
            {
                case 0x90:
                    #region 0x90解析
                    {
                        if (_rpack.Bytes != null)
                        {
                            // A pack count of 0 leaves the existing pack list in place.
                            if (_rpack.Bytes[0] <= 0)
                                return;

                            BMSInstance.InitPACKS(_rpack.Bytes[0]);

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                    }
                    #endregion
                    break;
                case 0x42:
                    #region 0x42解析
                    {
                        if (_rpack.Bytes != null)
                        {
                            // A 0xFF command byte in the request selects the all-packs layout.
                            // Only the first decoded pack is used below.
                            PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xff, _rpack.adr, _rpack.InfoLen);
                            if (packAnalog != null && packAnalog.packs[0] != null)
                            {

                                double totalCell = 0;
                                foreach (var item in packAnalog.packs[0].SingleBatteryVoltages)
                                {
                                    totalCell += item;
                                }
                                // Sanity check: the sum of cell voltages must lie within 80% to
                                // 120% of the reported pack voltage. Example: a pack voltage of
                                // 53000 accepts a cell sum from 42400 to 63600. Outside that range
                                // the frame is dropped and counted as an error.
                                if ((totalCell < 0.8 * packAnalog.packs[0].PackAllVoltage) || (totalCell > 1.2 * packAnalog.packs[0].PackAllVoltage))
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog(string.Format("解析42命令失败，总电压有误,丢弃"));
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                    return;
                                }

                                // The pack voltage arrives in thousandths and the current in
                                // hundredths. Example: 53120 becomes 53.12 and -1550 becomes
                                // -15.5.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[0].PackAllVoltage / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packAnalog.packs[0].PackCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[0].PackFullyCapacity;
                                if (packAnalog.packs[0].BatteryNum > 0)
                                {
                                    // The cell list is rebuilt on the UI thread because the
                                    // collection is bound to the view. The min and max values
                                    // below are computed right away on the receive thread.
                                    DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                                      {
                                          if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                          {
                                              // Alarm and balance flags from the previous 0x44
                                              // reply are kept by position across the rebuild.
                                              // Cells beyond the previous list get default flags.
                                              var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                              var isBalanceds = new ObservableCollection<bool>();
                                              foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                              {
                                                  alarms.Add(item.Alarm);
                                                  isBalanceds.Add(item.IsBalanced);
                                              }
                                              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                              for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                              {
                                                  BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i], i < alarms.Count ? alarms[i] : 0x00, i < isBalanceds.Count && isBalanceds[i]));
                                              }
                                          }
                                          else
                                          {
                                              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                              for (int i = 0; i < packAnalog.packs[0].BatteryNum; i++)
                                              {
                                                  BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, packAnalog.packs[0].SingleBatteryVoltages[i]));
                                              }
                                          }
                                      }));
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[0].SingleBatteryVoltages.Min();
                                    // Cell indexes are 1-based. Ties go to the first cell with
                                    // that voltage.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packAnalog.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }
                                if (packAnalog.packs[0].TemperatureNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                                    {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                            {
                                                // The last two temperature slots are the MOS sensor
                                                // and then the ambient sensor. All earlier slots are
                                                // numbered cell sensors.
                                                if (i < packAnalog.packs[0].TemperatureNum - 2)
                                                {
                                                    // Raw temperatures are in tenths of a kelvin, offset
                                                    // 2730. Example: 2980 becomes 25.0 °C. A missing
                                                    // previous alarm falls back to 0.
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count ? alarms[i] : 0x00));
                                                }
                                                else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count ? alarms[i] : 0x00));
                                                }
                                                else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count ? alarms[i] : 0x00));
                                                }
                                            }

                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < packAnalog.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < packAnalog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == packAnalog.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == packAnalog.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[0].Temperatures[i] - 2730) * 0.1, 1)));

                                                }
                                            }
                                        }
                                    }));
                                }

                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];

                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            }
                            else
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog(string.Format("解析42命令失败，数据长度有误,丢弃"));
                                }

                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                    }
                    #endregion
                    break;
                case 0x44:
                    #region 0x44解析
                    {
                        if (_rpack.Bytes != null)
                        {
                            try
                            {
                                // Everything in this case runs inside try. Any decoding or index
                                // error is logged and counted, and the rest of the update is
                                // skipped.
                                PACKAlarms packAlarms = new PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xff, _rpack.adr, _rpack.InfoLen);
                                if (packAlarms != null && packAlarms.packs[0] != null)
                                {
                                    BMSInstance.VAlarm = packAlarms.packs[0].PACKAllVoltage;
                                    //均衡
                                    bool[] balancedStatus = BalancedStatus2Array(new byte[]
                                    {
                                              packAlarms.packs[0].EqualisationStates1 ,
                                              packAlarms.packs[0].EqualisationStates2
                                    });

                                    // Alarms and balance flags are applied only when the cell
                                    // count matches the list built from the last 0x42 reply. That
                                    // is why the analog request must be answered first.
                                    if (packAlarms.packs[0].SingleBatteryAlarms != null && (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packAlarms.packs[0].SingleBatteryAlarms.Length))
                                    {
                                        for (int i = 0; i < packAlarms.packs[0].SingleBatteryAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packAlarms.packs[0].SingleBatteryAlarms[i];
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balancedStatus[i];
                                        }
                                    }
                                    // Temperature alarms need the same count match with the
                                    // temperature list.
                                    if (packAlarms.packs[0].TemperatureAlarms != null && (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packAlarms.packs[0].TemperatureAlarms.Length))
                                    {
                                        for (int i = 0; i < packAlarms.packs[0].TemperatureAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = packAlarms.packs[0].TemperatureAlarms[i];
                                        }
                                    }

                                    BMSInstance.PackStates.FullyCharge = (packAlarms.packs[0].ProtectStates2 & 0x80) == 0x80;
                                    BMSInstance.PackStates.UpdateChargeMOSState((packAlarms.packs[0].InstructionsStates & 0x02) == 0x02);
                                    BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarms.packs[0].InstructionsStates & 0x04) == 0x04);
                                    BMSInstance.PackStates.Heater = (packAlarms.packs[0].InstructionsStates & 0x80) == 0x80;
                                    BMSInstance.PackStates.ACin = (packAlarms.packs[0].InstructionsStates & 0x20) == 0x20;
                                    BMSInstance.PackStates.Limit = (packAlarms.packs[0].InstructionsStates & 0x01) == 0x01;
                                    // The current sign sets the charge/discharge state: positive
                                    // is charging, negative is discharging, and zero sets neither.
                                    BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                    BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;


                                    // The LED and limit switch bits are inverted (a set bit means
                                    // disabled), while the beep bit is direct.
                                    BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packAlarms.packs[0].ControlStates & 0x20) == 0x20));
                                    BMSInstance.PackStates.UpdateLimitEnable(!((packAlarms.packs[0].ControlStates & 0x10) == 0x10));
                                    BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarms.packs[0].ControlStates & 0x01) == 0x01);


                                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarms.packs[0].ErrStates);

                                    // InstructionsStates is passed as the third protection byte so
                                    // bit 0x10 can mark a reversed charger.
                                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarms.packs[0].ProtectStates1, packAlarms.packs[0].ProtectStates2, packAlarms.packs[0].InstructionsStates);

                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarms.packs[0].AlarmStates1, packAlarms.packs[0].AlarmStates2);

                                    BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];

                                    BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];

                                    BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];


                                    if (BMSInstance.ParallerMonitoringEnable)
                                    {
                                        // A monitoring row is added when not polling, when polling
                                        // has moved to a new address, or when only one pack
                                        // exists. This avoids duplicate rows for the same pack
                                        // within a polling pass.
                                        if (!BMSInstance.IsPolling || (BMSInstance.Adr != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                                        {
                                            pack = BMSInstance.Adr;
                                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();

                                            // The grid columns are generated once, on the first
                                            // row.
                                            if (!taskManager.GenedColumn)
                                            {
                                                Messenger.Default.Send<object>(new object(), "GenColumn");
                                                taskManager.GenedColumn = true;
                                            }
                                            SinglePackData singlePackData = new SinglePackData();

                                            singlePackData.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            singlePackData.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            singlePackData.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            singlePackData.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            singlePackData.DataTime = System.DateTime.Now.ToString();
                                            singlePackData.PackNo = BMSInstance.SelectPack;

                                            singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;

                                            singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;

                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                singlePackData.SingleBMSVoltages.Add(item.Voltage);
                                            }
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                singlePackData.Temperatures.Add(item.Temperature);
                                            }

                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                // The table is created once per session and named by
                                                // the current time to the second. Its column counts
                                                // come from this first row's cell and temperature
                                                // counts.
                                                if (!taskManager.CreatedTable)
                                                {
                                                    taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    taskManager.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                                    taskManager.CreatedTable = true;
                                                }
                                                taskManager.InsertData(singlePackData);
                                            }

                                            DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(singlePackData);
                                                Messenger.Default.Send<object>(new object(), "ScrollLast");
                                            }));
                                        }
                                    }

                                    SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                                    SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                }
                                else
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog(string.Format("解析44命令失败,丢弃"));
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog(string.Format("解析44命令失败,丢弃，{0}", ex.ToString()));
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                    }
                    #endregion
                    break;

                case 0xC1:
                    #region 0xC1解析
                    {
                        if (_rpack.Bytes != null && _rpack.Bytes.Length >= 20)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            string str = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", ""); ;


                            BMSInstance.SoftWareVersion = str;
                        }
                    }
                    #endregion
                    break;
                case 0xC2:
                    #region 0xC2解析
                    {
                        if (_rpack.Bytes != null && _rpack.Bytes.Length >= 40)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                            int productLen = _rpack.InfoLen / 2;
                            byte[] packProductBytes = new byte[20];

                            bool HasPackInfoBytes = false;
                            int packInfoLen = (productLen - 20);
                            byte[] packInfoBytes = new byte[packInfoLen];
                            string tempPackProduct = string.Empty;
                            string tempPackInfo = string.Empty;
                            for (int i = 0; i < productLen; i++)
                            {
                                if (i <= 19)
                                {
                                    string temp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    tempPackProduct += temp;
                                }
                                else
                                {
                                    HasPackInfoBytes = true;
                                    if ((i - 20) < packInfoLen)
                                    {
                                        string temp = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        tempPackInfo += temp;
                                    }
                                }
                            }
                            tempPackProduct = tempPackProduct.Replace("\0", "").Replace(" ", "");

                            if (HasPackInfoBytes)
                            {
                                tempPackInfo = tempPackInfo.Replace("\0", "").Replace(" ", "");

                                BMSInstance.PACKInfo = tempPackInfo;
                                BMSInstance.BMSInfo = tempPackProduct;
                            }
                            else
                            {
                                BMSInstance.BMSInfo = tempPackProduct;
                            }


                        }

                    }
                    #endregion
                    break;
                case 0xA1:
                    #region 0xA1解析
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            // An empty record reply ends history reading and resumes normal
                            // polling.
                            if (_rpack.Bytes.Length == 0)
                            {
                                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                taskManager.ContinuePolling();
                            }
                            else
                            {
                                try
                                {
                                    byte[] chk = _rpack.Bytes;
                                    SinglePackData data = new SinglePackData();
                                    data.PackNo = BMSInstance.SelectPack;
                                    int index = 0;
                                    //时间
                                    string time = string.Empty;
                                    // Record layout: six time bytes (year offset from 2000), a
                                    // cell count and 16-bit cell values, a temperature count and
                                    // 16-bit tenth-kelvin values, then current, voltage,
                                    // capacities and six status bytes.
                                    time += (chk[index++] + 2000);
                                    time += "-";

                                    time += (chk[index++]);
                                    time += "-";

                                    time += (chk[index++]);
                                    time += " ";

                                    time += (chk[index++]);
                                    time += ":";

                                    time += chk[index++];
                                    time += ":";

                                    time += (chk[index++]);

                                    data.DataTime = time;

                                    data.Index = BMSInstance.BoardData.Count() + 1;
                                    //单板电压个数
                                    int bmsVoltageLen = chk[index++];
                                    for (int i = 0; i < bmsVoltageLen; i++)
                                    {
                                        data.SingleBMSVoltages.Add((UInt16)((chk[index++] << 8) + chk[index++]));
                                    }
                                    //单板温度个数
                                    int temperatureLen = (chk[index++]);
                                    for (int i = 0; i < temperatureLen; i++)
                                    {
                                        double T = ((UInt16)((chk[index++] << 8) + chk[index++]) - 2730) / 10.0;
                                        data.Temperatures.Add(T);
                                    }

                                    // The current is signed, in hundredths. Example: 0xFF 0x9C is
                                    // -100, shown as -1.00.
                                    data.Current = (Int16)((chk[index++] << 8) + chk[index++]) / 100.0;
                                    data.TotalVoltage = ((UInt16)((chk[index++] << 8) + chk[index++])) / 1000.0;
                                    // Capacities are stored in units of 10 and scaled back up
                                    // here, as in the 0xA6 reply.
                                    data.RemainingCapacity = (UInt16)((chk[index++] << 8) + chk[index++]) * 10;
                                    data.FullCapacity = (UInt16)((chk[index++] << 8) + chk[index++]) * 10;
                                    // SOC is derived from the record's own capacities and clamped
                                    // to 0-100.
                                    double _soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100.0, 0);
                                    if (_soc > 100)
                                        _soc = 100;
                                    if (_soc < 0)
                                        _soc = 0;
                                    data.SOC = _soc;

                                    byte prol0 = chk[index++];
                                    byte prol1 = chk[index++];
                                    // Status byte order in the record: protect1, protect2, fault,
                                    // warning1, warning2, protect3.
                                    byte er = chk[index++];
                                    byte alrm0 = chk[index++];
                                    byte alrm1 = chk[index++];
                                    byte prol3 = chk[index++];

                                    data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                    data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                    data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                                    data.ErrMsg = GetFaultStr(er);
                                    data.ProtectMsg = GetProtectStr(prol0, prol1, prol3);
                                    data.WarnningMsg = GetAlarmStr(alrm0, alrm1);

                                    // The record columns are generated from the first record's
                                    // cell and temperature counts.
                                    if (!BMSInstance.isGenedSaveRecordsCloumn)
                                        Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");

                                    DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                                    {
                                        BMSInstance.BoardData.Add(data);
                                        Messenger.Default.Send<object>(new object(), "ScrollLast1");
                                    }));
                                }
                                catch (Exception)
                                {
                                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                    BMSInstance.IsReadBoardRecords = false;
                                    taskManager.ContinuePolling();
                                }
                            }
                        }
                        else
                        {
                            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            taskManager.ContinuePolling();
                        }

                    }
                    #endregion
                    break;
                case 0xB1:
                    #region 0xB1解析
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            byte[] chk = _rpack.Bytes;

                            string timeStr = string.Empty;

                            // Fields are zero-padded to two digits. Example: bytes 24, 3, 7, 9, 5,
                            // 0 give 2024-03-07 09:05:00.
                            timeStr += (chk[0] + 2000);
                            timeStr += "-";

                            timeStr += chk[1].ToString("D2");
                            timeStr += "-";

                            timeStr += (chk[2]).ToString("D2");
                            timeStr += " ";

                            timeStr += chk[3].ToString("D2");
                            timeStr += ":";

                            timeStr += chk[4].ToString("D2");
                            timeStr += ":";

                            timeStr += chk[5].ToString("D2");

                            BMSInstance.BMSTime = timeStr;
                            // The success flag is shown for one second on a background task.
                            Task.Factory.StartNew(new Action(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            }));
                        }
                    }
                    #endregion
                    break;
                case 0xD0:
                    #region 0xD0
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            // A non-zero response code flags a write failure for two seconds. The
                            // progress label still advances.
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            // The "(n/15)" labels show progress through the write sequence. Each
                            // acknowledged step sets its own number.
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";

                        }
                    }
                    #endregion
                    break;
                case 0xD1:
                    #region 0xD1
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {

                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            // Reading reverses the 0xD0 encoding: thousandths become volts,
                            // rounded to two decimals, and the delay byte is multiplied by 100 ms.
                            // Example: 3650 becomes "3.65" and 20 becomes "2000".
                            BMSInstance.FormCfg1[0].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(warnValue / 1000.0, 2).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(recoveryValue / 1000.0, 2).ToString());

                            var delay = datas[index++];
                            BMSInstance.FormCfg1[0].SetProtectionDelayValue((delay * 100).ToString());

                        }

                    }
                    #endregion
                    break;
                case 0xD2:
                    #region 0xD2
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";


                        }

                    }
                    #endregion
                    break;
                case 0xD3:
                    #region 0xD3
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.FormCfg1[1].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(warnValue / 1000.0, 2).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(recoveryValue / 1000.0, 2).ToString());

                            var delay = datas[index++];
                            BMSInstance.FormCfg1[1].SetProtectionDelayValue((delay * 100).ToString());

                        }

                    }
                    #endregion
                    break;
                case 0xD4:
                    #region 0xD4
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xD5:
                    #region 0xD5
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.FormCfg1[2].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(warnValue / 1000.0, 2).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(recoveryValue / 1000.0, 2).ToString());

                            var delay = datas[index++];
                            BMSInstance.FormCfg1[2].SetProtectionDelayValue((delay * 100).ToString());

                        }

                    }
                    #endregion
                    break;
                case 0xD6:
                    #region 0xD6
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xD7:
                    #region 0xD7
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.FormCfg1[3].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(warnValue / 1000.0, 2).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(protectValue / 1000.0, 2).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(recoveryValue / 1000.0, 2).ToString());

                            var delay = datas[index++];
                            BMSInstance.FormCfg1[3].SetProtectionDelayValue((delay * 100).ToString());

                        }

                    }
                    #endregion
                    break;
                case 0xD8:
                    #region 0xD8
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xD9:
                    #region 0xD9
                    {
                        if (_rpack.Bytes != null)
                        {


                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.BmsCfgs[0].IsEnable = datas[index++] != 0;

                            var workCurrent = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[0].Configs[0].SetValue(workCurrent);

                            var protectCurrent = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[0].Configs[1].SetValue(protectCurrent);

                            var delay = datas[index++];
                            BMSInstance.BmsCfgs[0].Configs[2].SetValue(delay * 100);

                        }

                    }
                    #endregion
                    break;
                case 0xDA:
                    #region 0xDA
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";

                        }

                    }
                    #endregion
                    break;
                case 0xDB:
                    #region 0xDB
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.BmsCfgs[2].IsEnable = datas[index++] != 0;

                            // Discharge thresholds are read as signed values and stored as
                            // magnitudes, so a negative reading shows as positive.
                            var workCurrent = (Int16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(workCurrent));

                            var protectCurrent = (Int16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(protectCurrent));

                            var delay = datas[index++];
                            BMSInstance.BmsCfgs[2].Configs[2].SetValue(delay * 100);

                        }

                    }
                    #endregion
                    break;
                case 0xDC:
                    #region 0xDC
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xDD:
                    #region 0xDD
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.FormCfg2[0].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            // Reverses the tenth-kelvin encoding. Example: 3180 becomes 318.0 -
                            // 273 = 45.
                            BMSInstance.FormCfg2[0].SetWarnningValue(((Math.Round(warnValue / 10.0, 2)) - 273).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[0].SetProtectValue(((Math.Round(protectValue / 10.0, 2)) - 273).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue(((Math.Round(recoveryValue / 10.0, 2)) - 273).ToString());

                            // Both groups in this frame share one enable flag, so the second entry
                            // copies the first.
                            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;

                            var warnValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[2].SetWarnningValue(((Math.Round(warnValue1 / 10.0, 2)) - 273).ToString());

                            var protectValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[2].SetProtectValue(((Math.Round(protectValue1 / 10.0, 2)) - 273).ToString());

                            var recoveryValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue(((Math.Round(recoveryValue1 / 10.0, 2)) - 273).ToString());


                        }

                    }
                    #endregion
                    break;
                case 0xDE:
                    #region 0xDE
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xDF:
                    #region 0xDF
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.FormCfg2[1].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[1].SetWarnningValue(((Math.Round(warnValue / 10.0, 2)) - 273).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[1].SetProtectValue(((Math.Round(protectValue / 10.0, 2)) - 273).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue(((Math.Round(recoveryValue / 10.0, 2)) - 273).ToString());

                            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;

                            var warnValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[3].SetWarnningValue(((Math.Round(warnValue1 / 10.0, 2)) - 273).ToString());

                            var protectValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[3].SetProtectValue(((Math.Round(protectValue1 / 10.0, 2)) - 273).ToString());

                            var recoveryValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue(((Math.Round(recoveryValue1 / 10.0, 2)) - 273).ToString());

                        }

                    }
                    #endregion
                    break;
                case 0xE2:
                    #region 0xE2
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xE3:
                    #region 0xE3
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            // The second-level current is read as signed and stored as a
                            // magnitude.
                            var delay = (Int16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(delay));

                            var energyDelay = datas[index++];

                            // The delay byte is in 25 ms units. Example: 12 becomes 300.
                            BMSInstance.BmsCfgs[2].Configs[4].SetValue(energyDelay * 25);
                        }

                    }
                    #endregion
                    break;
                case 0xE4:
                    #region 0xE4
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xE5:
                    #region 0xE5
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";


                            byte[] datas = _rpack.Bytes;

                            int index = 0;
                            var delay = datas[index];

                            // The short-circuit delay is also in 25 ms units.
                            BMSInstance.BmsCfgs[2].Configs[5].SetValue(delay * 25);
                        }

                    }
                    #endregion
                    break;
                case 0xA8:
                    #region 0xA8
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xA0:
                    #region 0xA0
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";



                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            var voltage = (UInt16)((datas[index++] << 8) + datas[index++]);
                            // Sleep voltage arrives in thousandths. Example: 3100 becomes 3.1.
                            BMSInstance.BmsCfgs[3].Configs[2].SetValue(voltage / 1000.0);


                            var current = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[3].Configs[3].SetValue(current);
                        }

                    }
                    #endregion
                    break;
                case 0xB5:
                    #region 0xB5
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xB6:
                    #region 0xB6
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";



                            byte[] datas = _rpack.Bytes;

                            int index = 0;
                            //均衡开启电压
                            var voltage = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[3].Configs[0].SetValue(voltage / 1000.0);
                            //均衡开启压差
                            var delay = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[3].Configs[1].SetValue(delay);
                        }

                    }
                    #endregion
                    break;
                case 0xAE:
                    #region 0xAE
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;


                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }

                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xAF:
                    #region 0xAF
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";



                            byte[] datas = _rpack.Bytes;

                            int index = 0;
                            //截止电压
                            var voltage = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[1].Configs[0].SetValue(voltage / 1000.0);
                            //截止电流
                            var delay = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.BmsCfgs[1].Configs[1].SetValue(delay);
                            //电量低告警
                            var val = (byte)((datas[index++]));
                            BMSInstance.BmsCfgs[1].Configs[2].SetValue(val);
                        }

                    }
                    #endregion
                    break;
                case 0xE0:
                    #region 0xE0
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                        }

                    }
                    #endregion
                    break;
                case 0xE1:
                    #region 0xE1
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowExecuting = false;
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.FormCfg2[4].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[4].SetWarnningValue(((Math.Round(warnValue / 10.0, 2)) - 273).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[4].SetProtectValue(((Math.Round(protectValue / 10.0, 2)) - 273).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue(((Math.Round(recoveryValue / 10.0, 2)) - 273).ToString());
                        }

                    }
                    #endregion
                    break;
                case 0xE6:
                    #region 0xE6
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // This is the last step of both sequences, so the executing indicator
                            // and progress text are cleared here.
                            BMSInstance.ShowExecuting = false;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = string.Empty;
                        }

                    }
                    #endregion
                    break;
                case 0xE7:
                    #region 0xE7
                    {
                        if (_rpack.Bytes != null)
                        {

                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            BMSInstance.ShowExecuting = false;
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(new Action(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    System.Threading.Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                }));
                            }
                            BMSInstance.ReadStatu = string.Empty;

                            byte[] datas = _rpack.Bytes;

                            int index = 0;

                            BMSInstance.FormCfg2[6].IsEnable = datas[index++] != 0;

                            var warnValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[6].SetWarnningValue(((Math.Round(warnValue / 10.0, 2)) - 273).ToString());

                            var protectValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[6].SetProtectValue(((Math.Round(protectValue / 10.0, 2)) - 273).ToString());

                            var recoveryValue = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue(((Math.Round(recoveryValue / 10.0, 2)) - 273).ToString());

                            // The ambient high entry shares the low entry's enable flag.
                            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;

                            var warnValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[5].SetWarnningValue(((Math.Round(warnValue1 / 10.0, 2)) - 273).ToString());

                            var protectValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[5].SetProtectValue(((Math.Round(protectValue1 / 10.0, 2)) - 273).ToString());

                            var recoveryValue1 = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue(((Math.Round(recoveryValue1 / 10.0, 2)) - 273).ToString());


                        }

                    }
                    #endregion
                    break;
                case 0xA6:
                    #region 0xA6
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] datas = _rpack.Bytes;

                            int index = 0;
                            //剩余容量
                            var electricity = (UInt16)((datas[index++] << 8) + datas[index++]);
                            // Capacities arrive in units of 10 and are multiplied back. Example:
                            // 10000 becomes 100000.
                            BMSInstance.SystemCfgs[5].Configs[0].SetValue = electricity * 10;
                            //满充容量
                            var fullElectricity = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.SystemCfgs[5].Configs[1].SetValue = fullElectricity * 10;
                            //设计容量
                            var designElectricity = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.SystemCfgs[5].Configs[2].SetValue = designElectricity * 10;

                            Task.Factory.StartNew(new Action(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            }));

                        }

                    }
                    #endregion
                    break;
                case 0xED:
                    #region 0xED
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] datas = _rpack.Bytes;

                            int index = 0;
                            //启动电流
                            var electricity = (UInt16)((datas[index++] << 8) + datas[index++]);
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = electricity;

                            Task.Factory.StartNew(new Action(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                System.Threading.Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            }));

                        }

                    }
                    #endregion
                    break;
                case 0xEB:
                    #region 0xEB
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] datas = _rpack.Bytes;

                            int index = 0;
                            //逆变器协议
                            if (datas.Length == 3)
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = datas[index++];
                                BMSInstance.ProtocolSetting.RS485Protocol = datas[index++];
                                BMSInstance.ProtocolSetting.Mode = datas[index++];
                            }
                            else
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -1;
                            }

                        }

                    }
                    #endregion
                    break;
                // Replies to commands without their own case are acknowledgements only. An error
                // code shows the error flag and returns without marking the request as answered.
                default:
                    if (_rpack.Bytes != null)
                    {
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(new Action(() =>
                            {
                                BMSInstance.ShowErr = true;
                                System.Threading.Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            }));

                            return;
                        }
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;

                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        Task.Factory.StartNew(new Action(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        }));
                    }
                    break;

            }

        }

        /// <summary>
        /// Builds the system-setting groups. The Set methods read SystemCfgs by position, so the
        /// order of packs.Add here fixes those positions: voltage 0, current 1, cell count 2,
        /// start-up current 3, intermittent charge 4, capacity 5, cycles 6 and product info 7.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            ObservableCollection<SystemSettingPack> packs = new ObservableCollection<SystemSettingPack>();

            SystemSettingPack pack1 = new SystemSettingPack(BMSInstance);
            pack1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig config1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0.0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        // Each calibration runs on a background task. Polling is paused while the
                        // request is queued, then resumed.
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();

                            SendPack command = ks.CalibrationReferenceVoltage(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };

            pack1.Configs.Add(config1);

            SystemConfig config2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0.0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command = ks.CalibrationTotalVoltage(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };
            pack1.Configs.Add(config2);


            packs.Add(pack1);

            SystemSettingPack pack2 = new SystemSettingPack(BMSInstance);
            pack2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig config3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0.0, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command = ks.CalibrationChargingCurrent(bMS);
                            taskManager.Transfer_Enqueue(command);

                            taskManager.ContinuePolling();
                        }));
                    }
                }),
                CanReset = true,
                Reset = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            // Reset sends a zero calibration value by writing 0 into the field
                            // first and then reusing the normal calibration request.
                            bMS.SystemCfgs[1].Configs[0].SetValue = 0;
                            SendPack command = ks.CalibrationChargingCurrent(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })

            };
            pack2.Configs.Add(config3);

            SystemConfig config4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0.0, BMSInstance)
            {
                IsTextBox = true,
                CanCalibration = true,
                Calibration = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command = ks.CurrentZeroCalibration(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };
            pack2.Configs.Add(config4);

            SystemConfig config5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0.0, BMSInstance)
            {
                CanCalibration = true,
                IsTextBox = true,
                Calibration = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command = ks.CalibrationDisChargingCurrent(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                }),
                CanReset = true,
                Reset = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            bMS.SystemCfgs[1].Configs[2].SetValue = 0;
                            SendPack command = ks.CalibrationDisChargingCurrent(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };
            pack2.Configs.Add(config5);

            packs.Add(pack2);

            SystemSettingPack pack4 = new SystemSettingPack(BMSInstance);
            pack4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig config10 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0.0, BMSInstance)
            {
                IsTextBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command1 = ks.SetNumberOfBattery(bMS);
                            taskManager.Transfer_Enqueue(command1);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };
            pack4.Configs.Add(config10);


            packs.Add(pack4);


            SystemSettingPack pack5 = new SystemSettingPack(BMSInstance);
            pack5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig config6 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0.0, BMSInstance)
            {
                CanRead = true,
                CanWrite = true,
                IsTextBox = true,
                Write = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command = ks.SetCurrentLimitParameters(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                }),
                Read = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command = ks.ReadCurrentLimitParameters(bMS.SelectPack);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };
            config6.SetItemSource(1, 1, 230);
            pack5.Configs.Add(config6);

            SystemConfig config7 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0.0, BMSInstance)
            {
                IsCheckBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            // The checkbox state selects between the limit-enable and
                            // limit-disable control commands.
                            SendPack command = ks.ControlCommand(bMS.SystemCfgs[3].Configs[1].BValue ? ControlCategory.LimitEnable : ControlCategory.LimitDisable, bMS.SelectPack);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };
            config7.SetItemSource(5, 1, 100);

            pack5.Configs.Add(config7);

            packs.Add(pack5);

            SystemSettingPack pack3 = new SystemSettingPack(BMSInstance);
            pack3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig config8 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0.0, BMSInstance)
            {
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command = ks.SetCapacityReleasePercentage(bMS);
                            taskManager.Transfer_Enqueue(command);
                            taskManager.ContinuePolling();
                        }));
                    }
                })
            };
            config8.SetItemSource(75, 1, 96);

            pack3.Configs.Add(config8);

            packs.Add(pack3);

            SystemSettingPack pack6 = new SystemSettingPack(BMSInstance);
            pack6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            SystemConfig config9 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0.0, BMSInstance)
            {
                IsTextBox = true,
            };
            pack6.Configs.Add(config9);

            SystemConfig config11 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0.0, BMSInstance)
            {
                IsTextBox = true,
            };
            pack6.Configs.Add(config11);

            SystemConfig config12 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0.0, BMSInstance)
            {
                IsTextBox = true,
            };
            pack6.Configs.Add(config12);

            pack6.HasRead = true;
            pack6.HasWrite = true;

            pack6.Write = new RelayCommand(() =>
              {
                  BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                  ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                  TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                  CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                  if (bMS.IsConnect)
                  {
                      Task.Factory.StartNew(new Action(() =>
                      {
                          taskManager.StopPolling();
                          SendPack command = ks.SetPACKCapacityInfo(bMS);
                          taskManager.Transfer_Enqueue(command);
                          taskManager.ContinuePolling();
                      }));
                  }
              });


            pack6.Read = new RelayCommand(() =>
            {
                BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                if (bMS.IsConnect)
                {
                    Task.Factory.StartNew(new Action(() =>
                    {
                        taskManager.StopPolling();
                        SendPack command = ks.GetPACKCapacityInfo(bMS.SelectPack);
                        taskManager.Transfer_Enqueue(command);
                        taskManager.ContinuePolling();
                    }));
                }
            });
            packs.Add(pack6);


            SystemSettingPack pack7 = new SystemSettingPack(BMSInstance);
            pack7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig config13 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance)
            {
                IsTextBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    // The write is sent only for values from 0 up to 65534, within the 16-bit
                    // field.
                    if (bMS.SystemCfgs[6].Configs[0].SetValue < 65535 && bMS.SystemCfgs[6].Configs[0].SetValue >= 0)
                    {
                        ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                        TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                        if (bMS.IsConnect)
                        {
                            Task.Factory.StartNew(new Action(() =>
                            {
                                taskManager.StopPolling();
                                SendPack command4 = ks.SetNumberOfCharges(bMS);
                                taskManager.Transfer_Enqueue(command4);
                                taskManager.ContinuePolling();
                            }));
                        }
                    }

                })
            };
            config13.SetItemSource(0, 1, 65535);

            pack7.Configs.Add(config13);


            packs.Add(pack7);
            SystemSettingPack pack8 = new SystemSettingPack(BMSInstance);
            pack8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig config14 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0.0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command4 = ks.SetBMSProductInformation(bMS);
                            taskManager.Transfer_Enqueue(command4);
                            taskManager.ContinuePolling();
                        }));
                    }

                })
            };
            pack8.Configs.Add(config14);

            SystemConfig config15 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0.0, BMSInstance)
            {
                IsText = true,
                IsTextBox = true,
                CanWrite = true,
                Write = new RelayCommand(() =>
                {
                    BMS bMS = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager setting = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink ks = ServiceLocator.Current.GetInstance<CommunicationLink>(setting.SelectedProtocalName);

                    if (bMS.IsConnect)
                    {
                        Task.Factory.StartNew(new Action(() =>
                        {
                            taskManager.StopPolling();
                            SendPack command5 = ks.SetPACKProductInformation(bMS);
                            taskManager.Transfer_Enqueue(command5);
                            taskManager.ContinuePolling();
                        }));
                    }

                })
            };
            pack8.Configs.Add(config15);

            packs.Add(pack8);

            return packs;

        }

        /// <summary>
        /// Queues all 15 parameter writes. Each acknowledgement updates the "(n/15)" progress text,
        /// and the ambient step (0xE6) clears it at the end.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));

            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            SendPack command1 = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command1);

            SendPack command2 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command2);

            SendPack command3 = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command3);

            SendPack command4 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command4);

            SendPack command5 = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command5);

            SendPack command6 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(command6);

            SendPack command7 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(command7);

            SendPack command9 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(command9);

            SendPack command10 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command10);

            SendPack command11 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command11);

            SendPack command12 = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command12);

            SendPack command14 = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command14);

            SendPack command15 = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(command15);

            SendPack command16 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command16);

            SendPack command17 = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(command17);

        }

        /// <summary>
        /// Queues the matching 15 reads. The ambient read (0xE7) is last and clears the progress
        /// text.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            SendPack command1 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command1);

            SendPack command2 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command2);

            SendPack command3 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command3);

            SendPack command4 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command4);

            SendPack command5 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command5);

            SendPack command6 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command6);

            SendPack command7 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command7);

            SendPack command9 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command9);

            SendPack command10 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command10);

            SendPack command11 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command11);

            SendPack command12 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command12);

            SendPack command14 = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command14);

            SendPack command15 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command15);

            SendPack command16 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command16);

            SendPack command17 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(command17);
        }

        /// <summary>
        /// Command 0x00 with no data is sent for both protocol-serial and protocol-name requests.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {

            SendPack sendPack = new SendPack();
            byte cmd = 0x00;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x00;
            byte[] packSend = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = packSend;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// This protocol returns no request for the pace software version.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
