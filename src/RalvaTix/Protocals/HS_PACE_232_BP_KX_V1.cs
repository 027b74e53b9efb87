using CommonServiceLocator;
using RalvaTix.Abstract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Command;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Common.Enums;
using System.IO.Ports;
using GalaSoft.MvvmLight.Ioc;
using System.Data;
using GalaSoft.MvvmLight.Views;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// Serial-link protocol for one board family: it builds the ASCII-hex request frames,
    /// reassembles and checks the reply frames, and decodes each reply into the shared BMS model.
    /// </summary>
    public class HS_PACE_232_BP_KX_V1 : RS232Protocal
    {
        /// <summary>
        /// 是否反接
        /// </summary>
        private bool isFF = false;
        /// <summary>
        /// BMS实例
        /// </summary>
        private BMS BMSInstance;
        /// <summary>
        /// 上一个包的地址
        /// </summary>
        private int pack;
        /// <summary>
        /// 残留的字节
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// 电池包命令
        /// </summary>
        private byte PACKCOMMAND = 0x01;
        /// <summary>
        /// 构造通信协议
        /// </summary>
        public HS_PACE_232_BP_KX_V1(BMS bms)
        {
            // Every request built by this instance is stamped with these header values through
            // GenCommand.
            this.BMSInstance = bms;
            this.ProtocolSerial = 0x03;
            this.ProtocolVersion = 0x10;
            this.CustomSerial = 0x00;
        }

        #region 解析命令，并返回对应的报文
        /// <summary>
        /// 获取保护状态字符串
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Each set bit adds its resource text followed by a comma. The trailing comma is
            // trimmed at the end.
            string tempStr = "";
            if ((status1 & 0x80) == 0x80) tempStr += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 of status1 is shared: when status3 has bit 0x10 set, it reads as a
                // reversed charger, otherwise as a short circuit. Callers that have no third
                // status byte pass null and always get the short-circuit text.
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    tempStr += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    tempStr += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & 0x20) == 0x20) tempStr += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            if ((status1 & 0x10) == 0x10) tempStr += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            if ((status1 & 0x08) == 0x08) tempStr += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            if ((status1 & 0x04) == 0x04) tempStr += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            if ((status1 & 0x02) == 0x02) tempStr += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            if ((status1 & 0x01) == 0x01) tempStr += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            if ((status2 & 0x40) == 0x40) tempStr += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            if ((status2 & 0x20) == 0x20) tempStr += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            if ((status2 & 0x10) == 0x10) tempStr += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            if ((status2 & 0x08) == 0x08) tempStr += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            if ((status2 & 0x04) == 0x04) tempStr += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            if ((status2 & 0x02) == 0x02) tempStr += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            if ((status2 & 0x01) == 0x01) tempStr += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            //最后
            if (!string.IsNullOrEmpty(tempStr))
            {
                // A doubled comma can appear when a resource lookup returns an empty string. This
                // collapses it before the last comma is trimmed.
                tempStr = tempStr.Replace(",,", ",").TrimEnd(',');
            }
            // No bits set shows the localized "None" text instead of an empty cell.
            if (tempStr == string.Empty)
            {
                tempStr = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return tempStr;
        }
        /// <summary>
        /// 获取故障状态字符串
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string tempStr = "";
            // Bit 0x08 is not decoded, so it never adds any text.
            if ((status5 & 0x80) == 0x80) tempStr += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            if ((status5 & 0x40) == 0x40) tempStr += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ","; //充放电控制板故障
            if ((status5 & 0x20) == 0x20) tempStr += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ","; //采样芯片故障
            if ((status5 & 0x10) == 0x10) tempStr += ResourceManager.Current.GetStringResourceByKey("CellFault") + ","; //电芯故障
            if ((status5 & 0x04) == 0x04) tempStr += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            if ((status5 & 0x02) == 0x02) tempStr += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            // The last flag adds no comma, so it needs no trimming when it is the only one set.
            if ((status5 & 0x01) == 0x01) tempStr += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + "";

            //最后
            if (!string.IsNullOrEmpty(tempStr))
            {
                tempStr = tempStr.Replace(",,", ",").TrimEnd(',');
            }
            if (tempStr == string.Empty)
            {
                tempStr = ResourceManager.Current.GetStringResourceByKey("None");

            }
            return tempStr;

        }
        /// <summary>
        /// 获取警告状态字符串
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string tempStr = "";
            // Bits 0x80 and 0x40 of status8 are not decoded here.
            if ((status8 & 0x20) == 0x20) tempStr += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            if ((status8 & 0x10) == 0x10) tempStr += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            if ((status8 & 0x08) == 0x08) tempStr += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            if ((status8 & 0x04) == 0x04) tempStr += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            if ((status8 & 0x02) == 0x02) tempStr += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            if ((status8 & 0x01) == 0x01) tempStr += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            if ((status9 & 0x80) == 0x80) tempStr += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ","; //电池SOC过低
            if ((status9 & 0x40) == 0x40) tempStr += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ","; //mos温度过高
            if ((status9 & 0x20) == 0x20) tempStr += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            if ((status9 & 0x10) == 0x10) tempStr += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            if ((status9 & 0x08) == 0x08) tempStr += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            if ((status9 & 0x04) == 0x04) tempStr += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            if ((status9 & 0x02) == 0x02) tempStr += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            if ((status9 & 0x01) == 0x01) tempStr += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";

            //最后
            if (!string.IsNullOrEmpty(tempStr))
            {
                tempStr = tempStr.Replace(",,", ",").TrimEnd(',');
            }
            if (tempStr == string.Empty)
            {

                tempStr = ResourceManager.Current.GetStringResourceByKey("None");

            }


            return tempStr;
        }

        #endregion

        #region 基本方法实现
        /// <summary>
        /// Returns 0 when the port opens and -2 on any exception. Line settings are fixed at 8 data
        /// bits, no parity and one stop bit. Only the port name and the baud rate vary.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int ret = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // The port object is only created when none exists. DisConnect sets it to null, so
                // the next Connect builds a fresh one for the newly chosen port name.
                if (this._SerialPort == null)
                {
                    this._SerialPort = new System.IO.Ports.SerialPort(SerialPort);
                }
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is added on every call. Reconnecting reuses a port object only if
                // DisConnect was not called in between.
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.Open();
                IsConnect = true;

                ret = 0;

            }
            catch (Exception)
            {
                if (this._SerialPort != null && !this._SerialPort.IsOpen) this._SerialPort = null;
                ret = -2;
            }

            return ret;
        }
        /// <summary>
        /// 串口通信的具体实现
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] readBuffer = new byte[1024 * 8];
                int RetCount = this._SerialPort.Read(readBuffer, 0, 1024);
                if (RetCount < 1) return;

                byte[] buf = new byte[RetCount];
                Array.Copy(readBuffer, 0, buf, 0, RetCount);

                // Grows the buffer by copying the old bytes and then the new ones, because a reply
                // can arrive split over several events.
                byte[] _surplusByteOld = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _surplusByteOld, 0, _surplusByte.Length);
                _surplusByte = new byte[RetCount + _surplusByte.Length];
                Array.Copy(_surplusByteOld, 0, _surplusByte, 0, _surplusByteOld.Length);
                Array.Copy(buf, 0, _surplusByte, _surplusByteOld.Length, buf.Length);

                // 18 is the fixed frame overhead: 13 header characters up to the end of the length
                // field, plus 4 checksum characters and the end byte. Anything shorter cannot yet
                // hold a whole frame.
                if (_surplusByte.Length < 18) return;
                // The length field is 4 ASCII hex characters at offset 9. The low 12 bits give the
                // number of info characters, and the top nibble is a check on those bits.
                ushort len = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte chk1 = (byte)(len >> 12);
                // The check nibble is the two's complement, modulo 16, of the sum of the three low
                // nibbles. For an info length of 0x012 the sum is 3, so the check is 0xD and the
                // field reads "D012".
                byte chk2 = (byte)((~(((len & 0x000F) + ((len & 0x00F0) >> 4) + ((len & 0x0F00) >> 8)) % 16) + 1) & 0x0F);
                // A failed length check returns without clearing the buffer. Later bytes are
                // appended behind the same bad header.
                if (chk1 != chk2) return;
                int LEN = (len & 0x0FFF);

                // Waits for the header, the info characters and the trailer to have all arrived.
                if (_surplusByte.Length < 18 + LEN) return;
                // A complete frame must start with 0x7E and end with a carriage return (0x0D).
                // Otherwise the routine keeps waiting for more bytes.
                if ((_surplusByte[0] != 0x7E) || (_surplusByte[_surplusByte.Length - 1] != 0x0D))
                {
                    return;
                }
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }
                byte[] _surplusByteTmp = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, _surplusByteTmp, 0, _surplusByte.Length);
                RecivePack pack = new RecivePack(0, new byte[] { 0 });
                byte[] result = new byte[_surplusByteTmp.Length];
                _surplusByteTmp.CopyTo(result, 0);


                if (result.Length > 0 && result[0] != 0x00)
                {
                    // Address and return code are 2 hex characters each, at offsets 3 and 7. The
                    // return code is stored as num, and the handlers in AnalyseData treat a
                    // non-zero num as a board-side error.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(result, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(Encoding.ASCII.GetString(result, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort len1 = ushort.Parse(Encoding.ASCII.GetString(result, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int len2 = len & 0x0FFF;
                    pack.adr = adr;
                    pack.num = num;
                    pack.len = len1;
                    pack.InfoLen = len2;


                    byte[] infoBytes = new byte[1024];
                    // The info characters sit between the 13-character header and the 5-character
                    // trailer. Each pair of hex characters becomes one byte, so "0CE4" gives 0x0C,
                    // 0xE4.
                    string infoStr = Encoding.ASCII.GetString(result, 13, result.Length - 18);
                    infoBytes = new byte[infoStr.Length / 2];
                    for (int i = 0; i < infoStr.Length / 2; i++)
                    {
                        try
                        {
                            // A pair that is not valid hex leaves a 0 in its byte slot instead of
                            // dropping the frame.
                            infoBytes[i] = byte.Parse(infoStr.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }

                    }
                    pack.Bytes = infoBytes;
                }
                if (pack.InfoLen >= 0)
                {
                    // Any exception while decoding is swallowed, so a malformed frame publishes
                    // nothing and the caller only sees a missing reply.
                    Messenger.Default.Send<RecivePack>(pack, "RegisterCMD");
                }




            }
            catch (Exception)
            {
            }


        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        public override int DisConnect()
        {
            // Returns 0 when the port is closed or was never open, and -2 if Close throws. The
            // port reference is released in both cases.
            int ret = -1;
            try
            {
                if (this._SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }

                ret = 0;
            }
            catch (Exception)
            {
                ret = -2;
            }


            this._SerialPort = null;
            return ret;

        }

        /// <summary>
        /// 发送命令
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int ret = -1;
            try
            {
                // Clears any leftover bytes, so the reply to this request is parsed from an empty
                // buffer.
                _surplusByte = new byte[0];
                if (this._SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    ret = 0;
                }
                else
                {
                    // -1 means there is no open port, and -2 means the write threw.
                    ret = -1;
                }
            }
            catch (Exception)
            {

                ret = -2;
            }
            return ret;
        }
        #endregion

        #region 报文部分
        /// <summary>
        /// 获取PACK模拟量信息
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            // The chosen pack number is sent as the single data byte and kept in PACKCOMMAND. The
            // 0x42 decoder treats a value of 0xFF as the "all packs" form.
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] msg = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            // IsPolling marks this request as part of the periodic refresh cycle, as opposed to a
            // one-off user command.
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }
        /// <summary>
        /// 获取PACK告警信息
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] msg = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 获取并行组包总数
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x90;
            // Takes no data bytes. The reply's first info byte is the number of packs, which the
            // 0x90 case passes to InitPACKS.
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 强制命令
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            // The ControlCategory value itself is the data byte, so the enum values must match the
            // board's control codes.
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] msg = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }
        /// <summary>
        /// 充电
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // The flag is inverted on the wire: true sends 0x00 and false sends 0x01.
            PACKCOMMAND = Convert.ToByte(!MOSCtrl ? 1 : 0x00);
            byte cmd = 0x9A;
            byte[] msg = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 放电
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x9B;
            // Uses the same inversion as the charge MOSFET command: true sends 0x00.
            PACKCOMMAND = Convert.ToByte(!MOSCtrl ? 1 : 0x00);
            byte[] msg = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 进入休眠
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x9C;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取单一休眠参数
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA0;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取历史记录
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA1;
            byte[] value = new byte[2];
            // Record number is sent big-endian in two bytes. For example, record 300 is sent as
            // 0x01, 0x2C. Numbers above 65535 lose their high bits.
            value[0] = (byte)(No >> 8);
            value[1] = (byte)(No);
            byte[] msg = GenCommand(value, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 恢复出厂参数
        /// </summary>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA4;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置单一休眠参数
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA8;
            byte[] value = new byte[4];
            // The voltage is entered in volts and sent in thousandths, big-endian. For example,
            // 3.2 becomes 3200, sent as 0x0C, 0x80. The delay in the next field is sent unscaled.
            value[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            value[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            value[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            value[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 总电压校准
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();

            // Both voltage calibration values are sent as entered, without scaling, in two
            // big-endian bytes.
            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8),
                           (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue)};
            byte cmd = 0xA9;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 总基准电压校准
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
                           (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue)};
            byte cmd = 0xAD;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 充电电流校准
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();

            // Current calibration values are divided by 10 before sending. For example, 20000
            // becomes 2000, sent as 0x07, 0xD0. Integer division drops the last digit.
            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                           (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10)};
            byte cmd = 0xAC;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 电流零点校准
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                           (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10)};
            byte cmd = 0xAA;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 放电电流校准
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                           (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10)};
            byte cmd = 0xAB;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置电池数量
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // A single byte, so counts above 255 wrap.
            byte[] value = new byte[]{(byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue};
            byte cmd = 0xB4;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置限流档位参数
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                           (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue)};
            byte cmd = 0xEE;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置容量百分比
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // One byte holding the percentage entered (the UI list runs from 75 to 96).
            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue)};
            byte cmd = 0xA5;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置剩余容量和满充容量，设计容量
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] value = new byte[6];
            // Three capacities, each divided by 10 and sent big-endian. The 0xA6 reply handler
            // multiplies them back by 10. For example, 100000 is sent as 10000 (0x27, 0x10).
            value[0] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8);
            value[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10);
            value[2] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8);
            value[3] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10);
            value[4] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8);
            value[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10);
            byte cmd = 0xA7;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取剩余容量和满充容量，设计容量
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xA6;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置循环次数
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] value = new byte[]{(byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
                           (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue)};
            byte cmd = 0xBD;
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取限流档位参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xED;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置/读取整体参数,和电池告警
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xAE;
            byte[] value = new byte[5];
            // Byte layout: voltage ×1000 (2 bytes), second value unscaled (2 bytes), third value
            // (1 byte). The 0xAF reply is read back in the same order.
            value[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            value[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            value[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            value[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)));
            value[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            // The raw data bytes are kept on the pack along with the frame, as in the other
            // threshold setters that assign PACKCOMMAND.
            pack.PACKCOMMAND = value;
            return pack;
        }
        /// <summary>
        /// 读取整体参数,和电池告警
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xAF;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 获取BMS时钟
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB1;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置BMS时钟
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte[] value = new byte[6];
            // The year is sent as an offset from 2000 in one byte, so only years 2000 to 2255 fit.
            // The 0xB1 and 0xA1 decoders add 2000 back.
            value[0] = (byte)(dateTime.Year - 2000);
            value[1] = (byte)dateTime.Month;
            value[2] = (byte)dateTime.Day;
            value[3] = (byte)dateTime.Hour;
            value[4] = (byte)dateTime.Minute;
            value[5] = (byte)dateTime.Second;

            byte cmd = 0xB2;

            byte[] msg = GenCommand(value, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 清除历史纪录
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB3;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB5;
            byte[] value = new byte[4];
            // Same layout as the sleep setter: voltage ×1000 in two bytes, then an unscaled 16-bit
            // value.
            value[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            value[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));
            value[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            value[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取均衡参数
        /// </summary>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB6;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取软件版本信息
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC1;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 获取产品信息
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC2;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
        /// <summary>
        /// 设置BMS产品信息
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC3;
            string value = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // Text is ASCII, truncated or zero-padded to exactly 20 bytes. The 0xC1 and 0xC2
            // decoders strip both zero bytes and spaces.
            byte[] bytes = new byte[20];
            byte[] valBytes = System.Text.Encoding.ASCII.GetBytes(value);
            Array.Copy(valBytes, 0, bytes, 0, Math.Min(valBytes.Length, bytes.Length));
            byte[] msg = GenCommand(bytes, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC4;
            string value = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] bytes = new byte[20];
            byte[] valBytes = System.Text.Encoding.ASCII.GetBytes(value);
            Array.Copy(valBytes, 0, bytes, 0, Math.Min(valBytes.Length, bytes.Length));
            byte[] msg = GenCommand(bytes, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置充电过压告警和充电过压保护和充电过压保护恢复
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD0;
            byte[] value = new byte[8];
            // Layout shared by commands 0xD0, 0xD2, 0xD4 and 0xD6: enable flag, then warning,
            // protect and recovery values as voltage ×1000 in two bytes each, then the delay in
            // units of 100 ms. For example, 4.25 V becomes 4250 (0x10, 0x9A), and a 2000 ms delay
            // becomes 20.
            value[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            value[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            value[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            value[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            value[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            value[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            value[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            value[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.PACKCOMMAND = value;
            return pack;
        }
        /// <summary>
        /// 读取充电过压告警和充电过压保护和充电过压保护恢复
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD1;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置放电欠压告警和放电欠压保护和放电欠压保护恢复
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD2;
            byte[] value = new byte[8];
            value[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            value[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            value[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            value[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            value[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            value[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            value[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            value[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.PACKCOMMAND = value;
            return pack;
        }
        /// <summary>
        /// 读取放电欠压告警和放电欠压保护和放电欠压保护恢复
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD3;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置总压过压告警和总压过压保护和总压过压保护恢复
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD4;
            byte[] value = new byte[8];
            value[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            value[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            value[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            value[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            value[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            value[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            value[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            value[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.PACKCOMMAND = value;
            return pack;
        }
        /// <summary>
        /// 读取总压过压告警和总压过压保护和总压过压保护恢复
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD5;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置总压过压告警和总压过压保护和总压过压保护恢复
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD6;
            byte[] value = new byte[8];
            value[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            value[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            value[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            value[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            value[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            value[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            value[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            value[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取总压过压告警和总压过压保护和总压过压保护恢复
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD7;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置充电过流保护参数
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD8;
            byte[] value = new byte[6];
            // Layout: enable flag, then two unscaled 16-bit currents, then the delay in units of
            // 100 ms. The 0xD9 reply decodes the same order.
            value[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            value[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            value[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)));
            value[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            value[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)));
            value[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取充电过流保护参数
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD9;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置放电过流保护参数（短路保护前）
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDA;
            byte[] value = new byte[6];
            // Uses the same layout as 0xD8, taken from the discharge group (BmsCfgs[2]) and its
            // first three entries.
            value[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            value[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            value[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)));
            value[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            value[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)));
            value[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取放电过流保护参数（短路保护前）
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDB;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置电池高温告警，电池高温保护，电池高温保护恢复参数
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDC;
            byte[] value = new byte[13];
            // Temperatures are sent in tenths of a degree above -273 °C. For example, 45 °C
            // becomes (45 + 273) × 10 = 3180 (0x0C, 0x6C). The first triple comes from FormCfg2[0]
            // and the second from FormCfg2[2]. The 0xDD decoder fills them back in that order.
            value[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            value[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            value[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            value[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            value[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            value[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            value[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            value[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            value[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            value[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            value[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            value[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            value[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.PACKCOMMAND = value;
            return pack;
        }
        /// <summary>
        /// 读取电池高温告警，电池高温保护，电池高温保护恢复参数
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDD;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置电池低温告警，电池低温保护，电池低温保护恢复参数
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDE;
            byte[] value = new byte[13];
            // The low-temperature pair comes from FormCfg2[1], then FormCfg2[3]. This is the same
            // encoding as the high-temperature command, so -10 °C becomes 2630.
            value[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            value[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            value[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            value[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            value[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            value[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            value[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            value[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            value[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            value[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            value[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            value[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            value[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            pack.PACKCOMMAND = value;
            return pack;
        }
        /// <summary>
        /// 读取电池低温告警，电池低温保护，电池低温保护恢复参数
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDF;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置MOSFET高温告警，MOSFET高温保护，MOSFET高温保护恢复参数
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE0;
            byte[] value = new byte[7];
            // A single triple with no second group, hence 7 bytes.
            value[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            value[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            value[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            value[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            value[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            value[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            value[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));

            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取MOSFET高温告警，MOSFET高温保护，MOSFET高温保护恢复参数
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE1;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置放电过流保护参数（短路保护后）
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE2;
            byte[] value = new byte[3];
            value[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            value[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));
            // This delay is sent in units of 25 ms. For example, 300 ms becomes 12. The 0xE3
            // decoder multiplies it by 25 again.
            value[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));

            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取放电过流保护参数（短路保护后）
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE3;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置短路保护延时参数
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE4;
            // One byte in units of 25 ms, so the 100 to 500 ms range becomes 4 to 20.
            byte[] value = new byte[] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取短路保护延时参数
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE5;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置环境温度告警，环境温度保护，环境温度保护恢复参数
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE6;
            byte[] value = new byte[13];
            // The first triple comes from FormCfg2[6] and the second from FormCfg2[5]. This order
            // is the reverse of the list order and matches the 0xE7 decoder.
            value[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            value[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            value[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            value[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            value[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            value[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            value[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            value[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            value[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            value[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            value[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            value[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            value[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取环境温度告警，环境温度保护，环境温度保护恢复参数
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE7;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置逆变器协议
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xEC;
            byte[] value = new byte[3];
            // Only mode 1 sends real codes. The indices select entries from the code tables filled
            // in InitMonitoringData. Any other mode sends 0xFF, 0xFF, 0.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                value[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                value[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                value[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                value[0] = 0xFF;
                value[1] = 0xFF;
                value[2] = 0;
            }
            byte[] msg = GenCommand(value, Instance.Adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 读取逆变器协议
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xEB;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        #endregion
        #region 功能实现
        /// <summary>
        /// 生成基本参数设置
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> list = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack pack1 = new BMSSettingPack();
            pack1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            pack1.IsEnable = true;
            // Constructor arguments after the title are passed as 0, min, max and a trailing flag.
            // The order of the groups matters, because the setters index BmsCfgs[0] to BmsCfgs[3]
            // by position.
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            list.Add(pack1);
            BMSSettingPack pack3 = new BMSSettingPack();
            pack3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            pack3.IsEnable = true;
            pack3.CanSetEnable = false;
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            list.Add(pack3);
            // Added third, so it is BmsCfgs[2]. Its six entries map to indices 0 to 5 used by the
            // 0xDA, 0xE2 and 0xE4 setters.
            BMSSettingPack pack2 = new BMSSettingPack();
            pack2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            pack2.IsEnable = true;
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            list.Add(pack2);
            BMSSettingPack pack6 = new BMSSettingPack();
            pack6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            pack6.IsEnable = true;
            pack6.CanSetEnable = false;
            pack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            pack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            pack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            // Entries 2 and 3 of this group are the sleep voltage and sleep delay used by the 0xA0
            // and 0xA8 commands.
            pack6.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));


            list.Add(pack6);
            return list;
        }
        /// <summary>
        /// 生成表1的下拉选项
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> list = new ObservableCollection<BMSFormConfig1>();

            // List positions 0 to 3 are the indices the 0xD0 to 0xD7 commands use, so the order
            // must not change.
            BMSFormConfig1 config0 = new BMSFormConfig1();
            config0.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");


            config0.MinWarnning = 2.5;
            config0.MaxWarnning = 4.5;

            config0.MinProtect = 2.5;
            config0.MaxProtect = 4.5;

            config0.MinProtectRecovery = 2.5;
            config0.MaxProtectRecovery = 4.5;

            config0.MinProtectDelay = 1000;
            config0.MaxProtectDelay = 5000;
            list.Add(config0);
            BMSFormConfig1 config1 = new BMSFormConfig1();
            config1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");


            config1.MinWarnning = 2;
            config1.MaxWarnning = 3.5;

            config1.MinProtect = 2;
            config1.MaxProtect = 3.5;
            config1.CheckMethod = true;

            config1.MinProtectRecovery = 2;
            config1.MaxProtectRecovery = 3.5;

            config1.MinProtectDelay = 1000;
            config1.MaxProtectDelay = 5000;
            list.Add(config1);
            BMSFormConfig1 config2 = new BMSFormConfig1();
            config2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");

            config2.MinWarnning = 20;
            config2.MaxWarnning = 65;

            config2.MinProtect = 20;
            config2.MaxProtect = 65;

            config2.MinProtectRecovery = 20;
            config2.MaxProtectRecovery = 65;

            config2.MinProtectDelay = 1000;
            config2.MaxProtectDelay = 5000;
            list.Add(config2);
            BMSFormConfig1 config3 = new BMSFormConfig1();
            config3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");


            config3.MinWarnning = 15;
            config3.MaxWarnning = 50;

            config3.MinProtect = 15;
            config3.CheckMethod = true;
            config3.MaxProtect = 50;

            config3.MinProtectRecovery = 15;
            config3.MaxProtectRecovery = 50;


            config3.MinProtectDelay = 1000;
            config3.MaxProtectDelay = 5000;
            list.Add(config3);
            return list;
        }
        /// <summary>
        /// 生成表二的下拉选项
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> list = new ObservableCollection<BMSFormConfig2>();


            // Positions 0 to 6 are the FormCfg2 indices hard-coded in the temperature commands
            // 0xDC to 0xE7.
            BMSFormConfig2 config0 = new BMSFormConfig2();
            config0.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");


            config0.MinWarnning = 20;
            config0.MaxWarnning = 100;

            config0.MinProtect = 20;
            // Links this entry to another list index (here, discharge high is 2). How the link is
            // used is defined by the configuration type.
            config0.CheckLink = 2;
            config0.MaxProtect = 100;

            config0.MinProtectRecovery = 20;
            config0.MaxProtectRecovery = 100;
            list.Add(config0);
            BMSFormConfig2 config1 = new BMSFormConfig2();
            config1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");

            config1.MinWarnning = -35;
            config1.MaxWarnning = 30;

            config1.MinProtect = -35;
            config1.CheckLink = 3;
            config1.MaxProtect = 30;
            config1.CheckMethod = true;
            config1.MinProtectRecovery = -35;
            config1.MaxProtectRecovery = 30;
            list.Add(config1);


            BMSFormConfig2 config2 = new BMSFormConfig2();
            config2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");


            config2.MinWarnning = 20;
            config2.MaxWarnning = 100;

            config2.MinProtect = 20;
            config2.CheckLink = 0;
            config2.MaxProtect = 100;

            config2.MinProtectRecovery = 20;
            config2.MaxProtectRecovery = 100;
            list.Add(config2);
            BMSFormConfig2 config3 = new BMSFormConfig2();
            config3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");

            config3.MinWarnning = -35;
            config3.MaxWarnning = 30;

            config3.MinProtect = -35;
            config3.CheckMethod = true;
            config3.MaxProtect = 30;
            config3.CheckLink = 1;
            config3.MinProtectRecovery = -35;
            config3.MaxProtectRecovery = 30;
            list.Add(config3);

            BMSFormConfig2 config4 = new BMSFormConfig2();
            config4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");


            config4.MinWarnning = 30;
            config4.MaxWarnning = 120;

            config4.MinProtect = 30;
            config4.MaxProtect = 120;

            config4.MinProtectRecovery = 30;
            config4.MaxProtectRecovery = 120;
            list.Add(config4);
            BMSFormConfig2 config5 = new BMSFormConfig2();
            config5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");


            config5.MinWarnning = 20;
            config5.MaxWarnning = 100;

            config5.MinProtect = 20;
            config5.MaxProtect = 100;

            config5.MinProtectRecovery = 20;
            config5.MaxProtectRecovery = 100;
            list.Add(config5);
            BMSFormConfig2 config6 = new BMSFormConfig2();
            config6.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");


            config6.MinWarnning = -35;
            config6.MaxWarnning = 30;
            config6.CheckMethod = true;

            config6.MinProtect = -35;
            config6.MaxProtect = 30;

            config6.MinProtectRecovery = -35;
            config6.MaxProtectRecovery = 30;
            list.Add(config6);
            return list;
        }

        /// <summary>
        /// 电池均衡状态
        /// </summary>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // The two status bytes are read least-significant bit first. Bit 0 of the first byte
            // is cell 1, and bit 0 of the second byte is cell 9. Only the first 16 entries are
            // filled, and the rest stay false.
            bool[] bools = new bool[bytes.Length * 8];
            System.Collections.BitArray ba = new System.Collections.BitArray(bytes);
            for (int i = 0; i < 16; i++)
            {
                bools[i] = ba[i];
            }
            return bools;
        }
        /// <summary>
        /// 初始化监控数据
        /// </summary>
        public override void InitMonitoringData()
        {
            // Fixes this board family to the RS-232 link at address 0x01 and chooses which
            // monitoring fields and pages are shown.
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 0x01;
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
            BMSInstance.SystemLock_Enable = true;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = true;
            BMSInstance.ShowHistoryPage = true;
            BMSInstance.ShowTimeSetting = true;
            BMSInstance.ShowParallerPage = true;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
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
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowCommLock = false;

            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;

            BMSInstance.PackStates.ShowForcedSleep = true;

            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;


            BMSInstance.ShowProtocolSetting = true;

            // Mode is parked at -1 while the code tables are rebuilt, then set to 1 at the end.
            BMSInstance.ProtocolSetting.Mode = -1;

            // List index, not code, is what the protocol setting stores. The codes are what go on
            // the wire.
            CANProtocolCodes = new ObservableCollection<ProtocolCode>()
            {
                new ProtocolCode("PACE_CAN",0x00),
                new ProtocolCode("PYLON_CAN",0x01),
                new ProtocolCode("GROWATT_CAN",0x02),
                new ProtocolCode("VICTRON_CAN",0x03),
                new ProtocolCode("SE_CAN",0x04),
                new ProtocolCode("LUXPOWERTEK_CAN",0x05),
                new ProtocolCode("SRD_CAN",0x06),
                new ProtocolCode("SMA_CAN",0x07),
                new ProtocolCode("GOODWE_CAN",0x08),
                new ProtocolCode("STUDER_CAN",0x09),
                new ProtocolCode("SHOUHANG_CAN",0x0A),
                new ProtocolCode("PV_CAN",0x0B),
                new ProtocolCode("JinLang_CAN",0x0C),
                new ProtocolCode("Didu_CAN",0x0D),
                new ProtocolCode("SenergyINV_CAN",0x0E),
                new ProtocolCode("TBB_Lithium_CAN",0x0F),
                new ProtocolCode("Pylon_V202_CAN",0x10),
                new ProtocolCode("Growatt_V109_CAN",0x11),
                new ProtocolCode("Must_V202_CAN",0x12)
            };
            // There are no codes 0x09 or 0x0A in the RS-485 list, so index and code differ from
            // the tenth entry onwards.
            RS485ProtocolCodes = new ObservableCollection<ProtocolCode>(){
                new ProtocolCode("PACE_485",0x00),
                new ProtocolCode("PYLON_485",0x01),
                new ProtocolCode("GROWATT_485",0x02),
                new ProtocolCode("VOLTRON_485",0x03),
                new ProtocolCode("SE_485",0x04),
                new ProtocolCode("PHOCOS_485",0x05),
                new ProtocolCode("LUXPOWER_485",0x06),
                new ProtocolCode("SOLAR_485",0x07),
                new ProtocolCode("LITHIUM_485",0x08),
                new ProtocolCode("LUXPOWER_v01_485",0x0B),
                new ProtocolCode("LUXPOWER_v03_485",0x0C),
                new ProtocolCode("WOW_485",0x0D),
                new ProtocolCode("LEOCH485_485",0x0E),
                new ProtocolCode("PYLON_115200_485",0x0F),
                new ProtocolCode("VICTRONIC_v15_485",0x10)
            };


            BMSInstance.CanProtocols = new ObservableCollection<string>();
            foreach (var item in CANProtocolCodes)
            {
                BMSInstance.CanProtocols.Add(item.Title);
            }

            BMSInstance.RS485Protocols = new ObservableCollection<string>();
            foreach (var item in RS485ProtocolCodes)
            {
                BMSInstance.RS485Protocols.Add(item.Title);
            }

            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            BMSInstance.ProtocolSetting.Mode = 1;
        }
        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="_rpack"></param>
        public override void AnalyseData(RecivePack _rpack)
        {
            // Every successful decode sets communication to 0 and Analysed to true on the
            // TaskManager. Handlers that fail to decode increase errIndex and set IsRun to Fail.
            byte cmd = _rpack.cmd;
            switch (cmd)
            {
                case 0x90://FF /00 01
                    if (_rpack.Bytes != null)
                    {
                        // The first info byte is the number of packs in the parallel group.
                        BMSInstance.InitPACKS(_rpack.Bytes[0]);

                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                    }
                    break;
                case 0x42://FF /01 - 0F
                    if (_rpack.Bytes != null)
                    {
                        // An 0xFF request byte marks the all-packs form. Only the first decoded
                        // pack is displayed.
                        PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                        int packindex = 0;
                        if (analog != null && analog.packs != null && analog.packs.Length > packindex && analog.packs[packindex] != null)
                        {
                            BMSInstance.CurrentAdr = _rpack.adr;
                            double totalVoltage = 0;
                            foreach (var item in analog.packs[packindex].SingleBatteryVoltages)
                            {
                                totalVoltage += item;
                            }
                            // Sanity check on the frame: the summed cell voltages must lie within
                            // 80% to 120% of the reported pack voltage. For example, a reading of
                            // 52000 accepts sums from 41600 to 62400. Anything else is dropped as
                            // corrupt.
                            if (totalVoltage < analog.packs[packindex].PackAllVoltage * 0.8 || totalVoltage > analog.packs[packindex].PackAllVoltage * 1.2)
                            {
                                //需要丢弃
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                return;
                            }

                            // Pack voltage comes in thousandths and current in hundredths. For
                            // example, 52000 shows as 52.0 and -1500 shows as -15.0.
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[packindex].PackAllVoltage / 1000.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[packindex].PackCurrent / 100.0;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[packindex].SOH;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[packindex].SOC;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[packindex].Cycles;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[packindex].PackRemainingCapacity;
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[packindex].PackFullyCapacity;
                            if (analog.packs[packindex].BatteryNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // Rebuilding the list keeps the alarm and balance flags from
                                    // the previous 0x44 reply. Those flags are indexed by cell
                                    // position, so cells beyond the previous list start as normal
                                    // and not balanced.
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> tempAlarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        ObservableCollection<bool> tempBalances = new ObservableCollection<bool>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            tempAlarms.Add(item.Alarm);
                                            tempBalances.Add(item.IsBalanced);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < analog.packs[packindex].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[packindex].SingleBatteryVoltages[i], (i < tempAlarms.Count) ? tempAlarms[i] : PACKData.AlarmEnum.Normal, (i < tempBalances.Count) ? tempBalances[i] : false));
                                        }
                                    }
                                    else
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                        for (int i = 0; i < analog.packs[packindex].BatteryNum; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[packindex].SingleBatteryVoltages[i]));
                                        }
                                    }
                                });
                                // These run on this thread while the list rebuild is queued on the
                                // UI thread. They read the decoded array directly, not the UI
                                // collection.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analog.packs[packindex].SingleBatteryVoltages.Max();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analog.packs[packindex].SingleBatteryVoltages.Min();
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analog.packs[packindex].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            }
                            if (analog.packs[packindex].TemperatureNum > 0)
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                    {
                                        ObservableCollection<PACKData.AlarmEnum> tempAlarms = new ObservableCollection<PACKData.AlarmEnum>();
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            tempAlarms.Add(item.Alarm);
                                        }
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[packindex].TemperatureNum; i++)
                                        {
                                            // The last two sensors are always the MOSFET
                                            // temperature and then the environment temperature.
                                            // The rest are numbered cell sensors.
                                            if (i < analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                // Temperature is in tenths of a degree above -273
                                                // °C. For example, 2980 gives (2980 - 2730) × 0.1 =
                                                // 25.0.
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                .Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (i < tempAlarms.Count) ? tempAlarms[i] : PACKData.AlarmEnum.Normal));

                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                .Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (i < tempAlarms.Count) ? tempAlarms[i] : PACKData.AlarmEnum.Normal));

                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1), (i < tempAlarms.Count) ? tempAlarms[i] : PACKData.AlarmEnum.Normal));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                        for (int i = 0; i < analog.packs[packindex].TemperatureNum; i++)
                                        {
                                            if (i < analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                .Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));

                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 2)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures
                                                .Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));

                                            }
                                            else if (i == analog.packs[packindex].TemperatureNum - 1)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((analog.packs[packindex].Temperatures[i] - 2730) * 0.1, 1)));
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
                            //如果headr为空，则丢弃
                            //需要丢弃
                            if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                            {
                                LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                            }
                            BMSInstance.IsRun = RunStatusEnum.Fail;
                            SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            return;
                        }
                    }
                    break;
                case 0x44://FF /01 - 0F
                    if (_rpack.Bytes != null)
                    {
                        try
                        {
                            PACKAlarms alarms = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);
                            int packindex = 0;
                            if (alarms == null || alarms.packs[packindex] == null)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                break;
                            }
                            BMSInstance.CurrentAdr = _rpack.adr;
                            BMSInstance.VAlarm = alarms.packs[packindex].PACKAllVoltage;
                            //读取均衡状态
                            bool[] balances = BalancedStatus2Array(new byte[] { alarms.packs[packindex].EqualisationStates1, alarms.packs[packindex].EqualisationStates2 });
                            // Per-cell alarms are only applied when the cell count matches the
                            // list built from the latest 0x42 reply. Otherwise they are skipped.
                            if (alarms.packs[packindex].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[packindex].SingleBatteryAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[packindex].SingleBatteryAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[packindex].SingleBatteryAlarms[i];
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balances[i];
                                }
                            }
                            if (alarms.packs[packindex].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[packindex].TemperatureAlarms.Length)
                            {
                                for (int i = 0; i < alarms.packs[packindex].TemperatureAlarms.Length; i++)
                                {
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[packindex].TemperatureAlarms[i];
                                }
                            }

                            BMSInstance.PackStates.FullyCharge = (alarms.packs[packindex].ProtectStates2 & 0x80) == 0x80;//充满标志

                            BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[packindex].InstructionsStates & 0x02) == 0x02);

                            BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[packindex].InstructionsStates & 0x04) == 0x04);

                            BMSInstance.PackStates.Heater = (alarms.packs[packindex].InstructionsStates & 0x80) == 0x80;
                            BMSInstance.PackStates.ACin = (alarms.packs[packindex].InstructionsStates & 0x20) == 0x20;
                            BMSInstance.PackStates.Limit = (alarms.packs[packindex].InstructionsStates & 0x01) == 0x01;
                            // The system-lock flag is bit 0x08 of the fault byte, which
                            // GetFaultStr does not decode.
                            BMSInstance.PackStates.UpdateSystemLockEnable((alarms.packs[0].ErrStates & 0x08) == 0x08);

                            BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                            BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;

                            // LED alarm and limit flags are active-low: a set bit means disabled.
                            // The beep flag is active-high.
                            BMSInstance.PackStates.UpdateLEDAlarmEnable(!((alarms.packs[packindex].ControlStates & 0x20) == 0x20));

                            BMSInstance.PackStates.UpdateLimitEnable(!((alarms.packs[packindex].ControlStates & 0x10) == 0x10));

                            BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[packindex].ControlStates & 0x01) == 0x01);

                            BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[packindex].ErrStates);
                            // The instruction byte is passed as the third status, so its bit 0x10
                            // decides between the reversed-charger and short-circuit texts.
                            BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[packindex].ProtectStates1, alarms.packs[packindex].ProtectStates2, alarms.packs[packindex].InstructionsStates);
                            BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[packindex].AlarmStates1, alarms.packs[packindex].AlarmStates2);
                            BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                            if (BMSInstance.ParallerMonitoringEnable)
                            {
                                //1：增加泳道
                                //2:增加故障信息,保护信息
                                if ((!BMSInstance.IsPolling)
                                    || ((BMSInstance.SelectPack != pack && BMSInstance.IsPolling))
                        || ((BMSInstance.PACKS.Count == 1) && BMSInstance.IsPolling)
                        )
                                {
                                    // Only replies to a request for the pack currently selected
                                    // are logged.
                                    if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                    {
                                        pack = BMSInstance.SelectPack;
                                        TaskManager task = SimpleIoc.Default.GetInstance<TaskManager>();
                                        if (!task.GenedColumn)
                                        {
                                            Messenger.Default.Send<object>(new object(), "GenColumn");
                                            task.GenedColumn = true;
                                        }
                                        SinglePackData data = new SinglePackData();
                                        data.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                        data.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                        data.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                        data.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                        data.DataTime = DateTime.Now.ToString();
                                        data.PackNo = BMSInstance.SelectPack;
                                        data.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                        data.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                                        data.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                        data.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                        data.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                        data.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                        data.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                        {
                                            data.SingleBMSVoltages.Add(item.Voltage);
                                        }
                                        foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                        {
                                            data.Temperatures.Add(item.Temperature);
                                        }
                                        if (BMSInstance.Write2DBEnable)
                                        {
                                            // The database table is created once per session, with
                                            // a name built from the current time and columns sized
                                            // by the first row's cell and sensor counts.
                                            if (!task.CreatedTable)
                                            {
                                                task.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                task.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                task.CreatedTable = true;
                                            }
                                            task.InsertData(data);
                                        }
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            BMSInstance.SinglePackDatas.Add(data);
                                            Messenger.Default.Send<object>(new object(), "ScrollLast");
                                        });
                                    }
                                }
                            }
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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
                    break;
                case 0xC1://FF  /C1
                    // Software version is exactly 20 ASCII bytes. Other lengths are ignored.
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        string retStr = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20).Replace("\0", "").Replace(" ", "");
                        BMSInstance.SoftWareVersion = retStr;
                        BMSInstance.CurrentAdr = _rpack.adr;
                    }
                    break;
                case 0xC2://FF  /C2
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        BMSInstance.CurrentAdr = _rpack.adr;
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // InfoLen counts hex characters, so half of it is the byte count. The
                        // first 20 bytes are BMS information and the rest are pack information.
                        int LEN = _rpack.InfoLen / 2;
                        byte[] bmsBytes = new byte[20];
                        bool IsPACKInfo = false;
                        int size = LEN - 20;
                        byte[] packBytes = new byte[size];
                        string bmsStr = string.Empty;
                        string packStr = string.Empty;
                        for (int i = 0; i < LEN; i++)
                        {
                            if (i <= 19)
                            {
                                string tempStr = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                bmsStr += tempStr;
                            }
                            else
                            {
                                IsPACKInfo = true;
                                if (i - 20 < size)
                                {
                                    string tempStr = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    packStr += tempStr;
                                }

                            }
                        }
                        bmsStr = bmsStr.Replace("\0", "").Replace(" ", "");
                        if (IsPACKInfo)
                        {
                            packStr = packStr.Replace("\0", "").Replace(" ", "");
                            BMSInstance.PACKInfo = packStr;
                        }
                        BMSInstance.BMSInfo = bmsStr;
                    }
                    break;
                case 0xA1://FF /A1
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // An empty record means the board has no more history, so reading stops
                        // and normal polling resumes.
                        if (_rpack.Bytes.Length == 0)
                        {
                            BMSInstance.IsReadBoardRecords = false;
                            TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            manager.ContinuePolling(true);
                            return;
                        }
                        try
                        {
                            byte[] bytes = _rpack.Bytes;
                            SinglePackData mdata = new SinglePackData();
                            mdata.PackNo = BMSInstance.SelectPack;
                            int i = 0;
                            string time = string.Empty;
                            // Record layout: six time bytes (year - 2000, month, day, hour,
                            // minute, second); a cell count and 16-bit cell voltages; a sensor
                            // count and 16-bit temperatures; then current, total voltage, the two
                            // capacities and six status bytes.
                            time += (bytes[i++] + 2000).ToString();
                            time += "-";
                            time += bytes[i++].ToString();
                            time += "-";
                            time += bytes[i++].ToString();
                            time += " ";
                            time += bytes[i++].ToString();
                            time += ":";
                            time += bytes[i++].ToString();
                            time += ":";
                            time += bytes[i++].ToString();
                            mdata.DataTime = time;
                            mdata.Index = BMSInstance.BoardData.Count() + 1;
                            int singleNum = bytes[i++];
                            for (int j = 0; j < singleNum; j++)
                            {
                                mdata.SingleBMSVoltages.Add((ushort)((bytes[i++] << 8) + bytes[i++]));
                            }
                            int temper = bytes[i++];
                            for (int j = 0; j < temper; j++)
                            {
                                // Same temperature encoding as the 0x42 reply. For example, 3030
                                // gives 30.0.
                                double t = (ushort)((bytes[i++] << 8) + bytes[i++]) - 2730;
                                t = t / 10.0;
                                mdata.Temperatures.Add(t);
                            }
                            // Current is signed, so the reply can encode both directions. For
                            // example, 0xFF38 gives -200, shown as -2.0.
                            mdata.Current = (Int16)((bytes[i++] << 8) + bytes[i++]) / 100.0;
                            mdata.TotalVoltage = (ushort)((bytes[i++] << 8) + bytes[i++]) / 1000.0;
                            mdata.RemainingCapacity = (ushort)((bytes[i++] << 8) + bytes[i++]) * 10;
                            mdata.FullCapacity = (ushort)((bytes[i++] << 8) + bytes[i++]) * 10;
                            // SOC is derived from the two capacities and clamped to 0 to 100. With
                            // a full capacity of 0 the division gives infinity or NaN rather than
                            // an exception.
                            double tsoc = Math.Round((double)mdata.RemainingCapacity / (double)mdata.FullCapacity * 100.0, 0);
                            if (tsoc > 100)
                            {
                                tsoc = 100;
                            }
                            if (tsoc < 0)
                            {
                                tsoc = 0;
                            }
                            mdata.SOC = tsoc;
                            byte protectstatus1 = bytes[i++];
                            byte protectstatus2 = bytes[i++];
                            byte faultstatus = bytes[i++];
                            byte alarmstatus1 = bytes[i++];
                            byte alarmstatus2 = bytes[i++];
                            byte protectstatus3 = bytes[i++];
                            mdata.SingleMaxVoltage = mdata.SingleBMSVoltages.Max();
                            mdata.SingleMinVoltage = mdata.SingleBMSVoltages.Min();
                            mdata.SingleVoltageDiff = mdata.SingleMaxVoltage - mdata.SingleMinVoltage;

                            mdata.ErrMsg = GetFaultStr(faultstatus);
                            mdata.ProtectMsg = GetProtectStr(protectstatus1, protectstatus2, protectstatus3);
                            mdata.WarnningMsg = GetAlarmStr(alarmstatus1, alarmstatus2);

                            if (!BMSInstance.isGenedSaveRecordsCloumn)
                            {
                                Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(mdata.SingleBMSVoltages.Count(), mdata.Temperatures.Count()), "GenBoardColumn");
                            }

                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {

                                BMSInstance.BoardData.Add(mdata);
                                Messenger.Default.Send<object>(new object(), "ScrollLast1");
                            });
                        }
                        catch (Exception)
                        {
                            // Any decode failure ends history reading and resumes polling, so a
                            // short record stops the read instead of hanging it.
                            BMSInstance.IsReadBoardRecords = false;
                            TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            manager.ContinuePolling(true);
                        }

                    }
                    else
                    {
                        BMSInstance.IsReadBoardRecords = false;
                        TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                        manager.ContinuePolling(true);
                        return;
                    }
                    break;
                case 0xB1://FF /B1
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        string time = string.Empty;
                        time += (bytes[0] + 2000).ToString();
                        time += "-"; ;
                        // Zero-padded to two digits, unlike the history timestamps, which are not
                        // padded.
                        time += bytes[1].ToString("D2");
                        time += "-"; ;
                        time += bytes[2].ToString("D2");
                        time += " ";
                        time += bytes[3].ToString("D2");
                        time += ":"; ;
                        time += bytes[4].ToString("D2");
                        time += ":"; ;
                        time += bytes[5].ToString("D2");
                        BMSInstance.BMSTime = time;
                        // The success flag is raised for one second on a background task so the UI
                        // can show a transient notice.
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xD0://写入充电过压告警和充电过压保护和充电过压保护恢复(0xFF).返回一个0x00表示成功写入
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                        // A non-zero return code shows the error flag for two seconds. The
                        // progress counter below is still updated.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowExecuting = false;
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // The "(n/15)" counters track the fifteen replies queued by
                        // SetParamSetting and GetParamSetting.
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                    }
                    break;
                case 0xD1://读取充电过压告警和充电过压保护和充电过压保护恢复(0xFF).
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                        byte[] value1 = _rpack.Bytes;
                        int k1 = 0;
                        BMSInstance.FormCfg1[0].IsEnable = value1[k1++] != 0;
                        ushort warnning1 = (ushort)((value1[k1++] << 8) + value1[k1++]);
                        // Voltages come back in thousandths and are shown to two decimals. For
                        // example, 3650 shows as 3.65. The delay comes back in units of 100 ms.
                        BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round(warnning1 / 1000.0, 2).ToString());
                        ushort protect1 = (ushort)((value1[k1++] << 8) + value1[k1++]);
                        BMSInstance.FormCfg1[0].SetProtectValue(Math.Round(protect1 / 1000.0, 2).ToString());
                        ushort precover1 = (ushort)((value1[k1++] << 8) + value1[k1++]);
                        BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round(precover1 / 1000.0, 2).ToString());
                        byte delay = value1[k1++];
                        BMSInstance.FormCfg1[0].SetProtectionDelayValue((delay * 100).ToString());
                    }
                    break;
                case 0xD2://设置放电欠压告警和放电欠压保护和放电欠压保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                    }
                    break;
                case 0xD3://读取放电欠压告警和放电欠压保护和放电欠压保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                        byte[] value3 = _rpack.Bytes;
                        int k3 = 0;
                        BMSInstance.FormCfg1[1].IsEnable = value3[k3++] != 0;
                        ushort warnning3 = (ushort)((value3[k3++] << 8) + value3[k3++]);
                        BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round(warnning3 / 1000.0, 2).ToString());
                        ushort protect3 = (ushort)((value3[k3++] << 8) + value3[k3++]);
                        BMSInstance.FormCfg1[1].SetProtectValue(Math.Round(protect3 / 1000.0, 2).ToString());
                        ushort precover3 = (ushort)((value3[k3++] << 8) + value3[k3++]);
                        BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round(precover3 / 1000.0, 2).ToString());
                        byte delay = value3[k3++];
                        BMSInstance.FormCfg1[1].SetProtectionDelayValue((delay * 100).ToString());
                    }
                    break;
                case 0xD4://设置总压过压告警和总压过压保护和总压过压保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                    }
                    break;
                case 0xD5://读取总压过压告警和总压过压保护和总压过压保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                        byte[] value5 = _rpack.Bytes;
                        int k5 = 0;
                        BMSInstance.FormCfg1[2].IsEnable = value5[k5++] != 0;
                        ushort warnning5 = (ushort)((value5[k5++] << 8) + value5[k5++]);
                        BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round(warnning5 / 1000.0, 2).ToString());
                        ushort protect5 = (ushort)((value5[k5++] << 8) + value5[k5++]);
                        BMSInstance.FormCfg1[2].SetProtectValue(Math.Round(protect5 / 1000.0, 2).ToString());
                        ushort precover5 = (ushort)((value5[k5++] << 8) + value5[k5++]);
                        BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round(precover5 / 1000.0, 2).ToString());
                        byte delay = value5[k5++];
                        BMSInstance.FormCfg1[2].SetProtectionDelayValue((delay * 100).ToString());
                    }
                    break;
                case 0xD6://设置总压过压告警和总压过压保护和总压过压保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                    }
                    break;
                case 0xD7://读取总压过压告警和总压过压保护和总压过压保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        // Read counters follow the GetParamSetting order, where total
                        // over-discharge (0xD7) is queued before total overcharge (0xD5).
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                        byte[] value7 = _rpack.Bytes;
                        int k7 = 0;
                        BMSInstance.FormCfg1[3].IsEnable = value7[k7++] != 0;
                        ushort warnning7 = (ushort)((value7[k7++] << 8) + value7[k7++]);
                        BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round(warnning7 / 1000.0, 2).ToString());
                        ushort protect7 = (ushort)((value7[k7++] << 8) + value7[k7++]);
                        BMSInstance.FormCfg1[3].SetProtectValue(Math.Round(protect7 / 1000.0, 2).ToString());
                        ushort precover7 = (ushort)((value7[k7++] << 8) + value7[k7++]);
                        BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round(precover7 / 1000.0, 2).ToString());
                        byte delay = value7[k7++];
                        BMSInstance.FormCfg1[3].SetProtectionDelayValue((delay * 100).ToString());
                    }
                    break;
                case 0xD8://设置充电过流保护参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                    }
                    break;
                case 0xD9://读取充电过流保护参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        // The two current thresholds come back unscaled, and the delay byte is
                        // multiplied by 100 ms.
                        BMSInstance.BmsCfgs[0].IsEnable = value9[k9++] != 0;
                        ushort value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.BmsCfgs[0].Configs[0].SetValue(value9v);
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.BmsCfgs[0].Configs[1].SetValue(value9v);
                        value9v = value9[k9++];
                        BMSInstance.BmsCfgs[0].Configs[2].SetValue(value9v * 100);
                    }
                    break;
                case 0xDA://设置放电过流保护参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                    }
                    break;
                case 0xDB://读取放电过流保护参数（短路保护前）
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        BMSInstance.BmsCfgs[2].IsEnable = value9[k9++] != 0;
                        // Discharge thresholds are read as signed values and shown as magnitudes,
                        // so a negative current such as -100 shows as 100.
                        short value9v = (short)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(value9v));
                        value9v = (short)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(value9v));
                        byte value9v2 = value9[k9++];
                        BMSInstance.BmsCfgs[2].Configs[2].SetValue(value9v2 * 100);
                    }
                    break;
                case 0xDC://设置电池高温告警和电池高温保护和电池高温保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                    }
                    break;
                case 0xDD://读取电池高温告警和电池高温保护和电池高温保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        BMSInstance.FormCfg2[0].IsEnable = value9[k9++] != 0;
                        ushort value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        // Inverse of the temperature encoding. For example, 3180 shows as 318 -
                        // 273 = 45.
                        BMSInstance.FormCfg2[0].SetWarnningValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[0].SetProtectValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((Math.Round((value9v / 10.0), 2) - 273).ToString());

                        // The second triple shares the first triple's enable flag, because the
                        // reply carries only one flag.
                        BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[2].SetWarnningValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[2].SetProtectValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((Math.Round((value9v / 10.0), 2) - 273).ToString());

                    }
                    break;
                case 0xDE://设置电池低温告警和电池低温保护和电池低温保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                    }
                    break;
                case 0xDF://读取电池低温告警和电池低温保护和电池低温保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        BMSInstance.FormCfg2[1].IsEnable = value9[k9++] != 0;
                        ushort value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[1].SetWarnningValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[1].SetProtectValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((Math.Round((value9v / 10.0), 2) - 273).ToString());

                        BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[3].SetWarnningValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[3].SetProtectValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                    }
                    break;
                case 0xE0://设置MOSFET高温告警和MOSFET高温保护和MOSFET高温保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                    }
                    break;
                case 0xE1://读取MOSFET高温告警和MOSFET高温保护和MOSFET高温保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        BMSInstance.FormCfg2[4].IsEnable = value9[k9++] != 0;
                        ushort value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[4].SetWarnningValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[4].SetProtectValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                    }
                    break;
                case 0xE2://设置放电过流保护参数（短路保护后）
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                    }
                    break;
                case 0xE3://读取放电过流保护参数（短路保护后）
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        short value9v = (short)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(value9v));
                        byte value9v2 = value9[k9++];
                        // The delay byte is multiplied by 25 ms, matching the 0xE2 encoding.
                        BMSInstance.BmsCfgs[2].Configs[4].SetValue(value9v2 * 25);
                    }
                    break;
                case 0xE4://设置短路保护延时参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                    }
                    break;
                case 0xE5://读取短路保护延时参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        byte value9v2 = value9[k9];
                        BMSInstance.BmsCfgs[2].Configs[5].SetValue(value9v2 * 25);
                    }
                    break;
                case 0xE6://设置环境温度告警和环境温度保护和环境温度保护恢复
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        // 0xE6 and 0xE7 are the last replies in the write and read batches, so
                        // they clear the busy state and the progress text.
                        BMSInstance.ShowExecuting = false;
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                    }
                    break;
                case 0xE7://读取环境温度告警和环境温度保护和环境温度保护恢复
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = string.Empty;
                        byte[] value9 = _rpack.Bytes;
                        int k9 = 0;
                        BMSInstance.FormCfg2[6].IsEnable = value9[k9++] != 0;
                        ushort value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[6].SetWarnningValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[6].SetProtectValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((Math.Round((value9v / 10.0), 2) - 273).ToString());

                        BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[5].SetWarnningValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[5].SetProtectValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                        value9v = (ushort)((value9[k9++] << 8) + value9[k9++]);
                        BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((Math.Round((value9v / 10.0), 2) - 273).ToString());
                    }
                    break;
                case 0xA6://读取剩余容量，满充容量，设计容量
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] value18 = _rpack.Bytes;
                        int k18 = 0;
                        ushort value18v = (ushort)((value18[k18++] << 8) + value18[k18++]);
                        // Each capacity comes back divided by 10, so it is multiplied by 10 here.
                        // For example, 10000 shows as 100000.
                        BMSInstance.SystemCfgs[5].Configs[0].SetValue = value18v * 10;
                        value18v = (ushort)((value18[k18++] << 8) + value18[k18++]);
                        BMSInstance.SystemCfgs[5].Configs[1].SetValue = value18v * 10;
                        value18v = (ushort)((value18[k18++] << 8) + value18[k18++]);
                        BMSInstance.SystemCfgs[5].Configs[2].SetValue = value18v * 10;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xED://读取限流档位参数
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;
                        ushort value = (ushort)((bytes[i++] << 8) + bytes[i++]);
                        BMSInstance.SystemCfgs[3].Configs[0].SetValue = value;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
                case 0xEB://读取逆变器协议
                    if (_rpack.Bytes != null)
                    {
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        byte[] bytes = _rpack.Bytes;
                        int i = 0;
                        if (bytes.Length == 3)
                        {
                            byte canProtocol = bytes[i++];
                            byte rs485Protocol = bytes[i++];
                            BMSInstance.ProtocolSetting.Mode = bytes[i++];
                            // Each wire code is mapped back to its list index. A code not in the
                            // table leaves the previous selection unchanged.
                            for (int k = 0; k < CANProtocolCodes.Count(); k++)
                            {
                                if (CANProtocolCodes[k].Code == canProtocol)
                                {
                                    BMSInstance.ProtocolSetting.CanProtocol = k;
                                }
                            }
                            for (int k = 0; k < RS485ProtocolCodes.Count(); k++)
                            {
                                if (RS485ProtocolCodes[k].Code == rs485Protocol)
                                {
                                    BMSInstance.ProtocolSetting.RS485Protocol = k;
                                }
                            }
                        }
                        else
                        {
                            // A reply that is not exactly 3 bytes sets all three settings to -1,
                            // meaning unknown.
                            BMSInstance.ProtocolSetting.CanProtocol = -1;
                            BMSInstance.ProtocolSetting.RS485Protocol = -1;
                            BMSInstance.ProtocolSetting.Mode = -1;
                        }
                    }
                    break;
                case 0xA0://读取单一休眠参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                        byte[] value5 = _rpack.Bytes;
                        int k5 = 0;
                        ushort vol = (ushort)((value5[k5++] << 8) + value5[k5++]);
                        // Sleep voltage comes back in thousandths. For example, 3000 shows as 3.0.
                        // The delay is unscaled.
                        BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)vol / 1000.0);
                        ushort time = (ushort)((value5[k5++] << 8) + value5[k5++]);
                        BMSInstance.BmsCfgs[3].Configs[3].SetValue(time);
                    }
                    break;
                case 0xA8://写入单一休眠参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                    }
                    break;
                case 0xAE://设置整组参数和电池告警参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                    }
                    break;
                case 0xAF://读取整组参数和电池告警参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                        byte[] value8 = _rpack.Bytes;
                        int k8 = 0;
                        ushort vol = (ushort)((value8[k8++] << 8) + value8[k8++]);
                        BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(vol / 1000.0));
                        ushort time1 = (ushort)((value8[k8++] << 8) + value8[k8++]);
                        BMSInstance.BmsCfgs[1].Configs[1].SetValue(time1);
                        byte time2 = value8[k8++];
                        BMSInstance.BmsCfgs[1].Configs[2].SetValue(time2);
                    }
                    break;
                case 0xB5://写入均衡参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                    }
                    break;
                case 0xB6://读取均衡参数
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
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                        }
                        BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                        byte[] value10 = _rpack.Bytes;
                        int k10 = 0;
                        ushort value10v1 = (ushort)((value10[k10++] << 8) + value10[k10++]);
                        BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(value10v1 / 1000.0));
                        ushort value10v2 = (ushort)((value10[k10++] << 8) + value10[k10++]);
                        BMSInstance.BmsCfgs[3].Configs[1].SetValue(value10v2);
                    }
                    break;
                // Write-only commands with no dedicated case arrive here. A zero return code
                // counts as success and flashes the success flag.
                default:
                    {
                        if (_rpack.Bytes != null)
                        {
                            if (_rpack.num != 0)
                            {
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowErr = true;
                                    Thread.Sleep(2000);
                                    BMSInstance.ShowErr = false;
                                });
                            }
                            else
                            {
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                Task.Factory.StartNew(() =>
                                {
                                    BMSInstance.ShowSuccess = true;
                                    Thread.Sleep(1000);
                                    BMSInstance.ShowSuccess = false;
                                });
                            }
                        }
                    }
                    break;
            }

        }
        /// <summary>
        /// 系统设置参数
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            ObservableCollection<SystemSettingPack> list = new ObservableCollection<SystemSettingPack>();
            SystemSettingPack pack1 = new SystemSettingPack(this.BMSInstance);
            pack1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig voltageConfig1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            voltageConfig1.IsTextBox = true;
            voltageConfig1.CanCalibration = true;
            // Each command stops polling, queues its single request and then resumes polling. The
            // calibration frame is sent without the periodic requests interleaved.
            voltageConfig1.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });

                }
            });

            pack1.Configs.Add(voltageConfig1);
            SystemConfig voltageConfig2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            voltageConfig2.IsTextBox = true;
            voltageConfig2.CanCalibration = true;
            voltageConfig2.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {

                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });

            pack1.Configs.Add(voltageConfig2);
            list.Add(pack1);
            SystemSettingPack pack2 = new SystemSettingPack(this.BMSInstance);
            pack2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig currentConfig1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            currentConfig1.CanCalibration = true;
            currentConfig1.IsTextBox = true;
            currentConfig1.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            currentConfig1.CanReset = true;
            currentConfig1.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reset sends a calibration value of 0 through the same command as the
                        // calibration itself.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack packReset = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(packReset);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack2.Configs.Add(currentConfig1);
            SystemConfig currentConfig2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            currentConfig2.IsTextBox = true;
            currentConfig2.CanCalibration = true;
            currentConfig2.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack2.Configs.Add(currentConfig2);
            SystemConfig currentConfig3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            currentConfig3.CanCalibration = true;
            currentConfig3.IsTextBox = true;
            currentConfig3.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            currentConfig3.CanReset = true;
            currentConfig3.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack2.Configs.Add(currentConfig3);
            list.Add(pack2);
            SystemSettingPack pack3 = new SystemSettingPack(this.BMSInstance);
            pack3.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig bmsNumConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            bmsNumConfig.IsTextBox = true;
            bmsNumConfig.CanWrite = true;
            bmsNumConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack3.Configs.Add(bmsNumConfig);
            list.Add(pack3);
            SystemSettingPack pack4 = new SystemSettingPack(this.BMSInstance);
            pack4.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig startUpConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            // Arguments are start, step and end of the selectable range, here 1 to 230.
            startUpConfig.SetItemSource(1, 1, 230);
            startUpConfig.CanWrite = true;

            startUpConfig.IsTextBox = true;
            startUpConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });

            startUpConfig.CanRead = true;
            startUpConfig.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack4.Configs.Add(startUpConfig);
            SystemConfig gearConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            gearConfig.SetItemSource(5, 1, 100);
            gearConfig.IsCheckBox = true;
            gearConfig.CanWrite = true;
            gearConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The checkbox value selects between the limit-on and limit-off control
                        // codes.
                        SendPack pack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.LimitOn : ControlCategory.LimitOff, bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack4.Configs.Add(gearConfig);
            list.Add(pack4);
            SystemSettingPack pack5 = new SystemSettingPack(this.BMSInstance);
            pack5.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig chargeConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            chargeConfig.SetItemSource(75, 1, 96);
            chargeConfig.CanWrite = true;
            chargeConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack5.Configs.Add(chargeConfig);

            list.Add(pack5);

            SystemSettingPack pack6 = new SystemSettingPack(this.BMSInstance);
            pack6.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            SystemConfig remainConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            remainConfig.IsTextBox = true;
            pack6.Configs.Add(remainConfig);
            SystemConfig fullConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            fullConfig.IsTextBox = true;
            pack6.Configs.Add(fullConfig);
            SystemConfig designConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            designConfig.IsTextBox = true;
            pack6.Configs.Add(designConfig);
            pack6.HasRead = true;
            pack6.HasWrite = true;
            pack6.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack6.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            list.Add(pack6);
            SystemSettingPack pack7 = new SystemSettingPack(this.BMSInstance);
            pack7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig cycleConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            cycleConfig.SetItemSource(0, 1, 65535);
            cycleConfig.IsTextBox = true;
            cycleConfig.CanWrite = true;

            cycleConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // Only counts from 0 to 65534 are sent. 65535 and above do not fit the range this
                // check allows.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            SendPack pack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            pack7.Configs.Add(cycleConfig);
            list.Add(pack7);

            SystemSettingPack pack8 = new SystemSettingPack(this.BMSInstance);
            pack8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig bmsProductConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            bmsProductConfig.IsText = true;
            bmsProductConfig.IsTextBox = true;
            bmsProductConfig.CanWrite = true;

            bmsProductConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack8.Configs.Add(bmsProductConfig);
            SystemConfig pacProductConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            pacProductConfig.IsText = true;
            pacProductConfig.IsTextBox = true;
            pacProductConfig.CanWrite = true;
            pacProductConfig.CanWrite = true;

            pacProductConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager mConfig = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(mConfig.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            pack8.Configs.Add(pacProductConfig);
            list.Add(pack8);

            return list;
        }

        #region 设置功能设置

        /// <summary>
        /// 写入参数
        /// </summary>
        public override void SetParamSetting()
        {
            // The order of the queue matters, because the reply handlers show progress counters
            // that assume this sequence. The last reply (0xE6) ends the batch.
            TaskManager task = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            SendPack sendPack1 = SetSingleOverChargeParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack1);
            SendPack sendPack2 = SetSingleOverDisChargeParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack2);
            SendPack sendPack3 = SetTotalOverChargeParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack3);
            SendPack sendPack4 = SetTotalOverDisChargeParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack4);
            SendPack sendPack5 = SetChargeOverCurrentParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack5);
            SendPack sendPack6 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            task.Transfer_Enqueue(sendPack6);
            SendPack sendPack7 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            task.Transfer_Enqueue(sendPack7);
            SendPack sendPack8 = SetFullParametersAndBatteryAlarm(BMSInstance);
            task.Transfer_Enqueue(sendPack8);
            SendPack sendPack9 = SetBatteryHighTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack9);
            SendPack sendPack10 = SetBatteryLowTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack10);
            SendPack sendPack11 = SetShortCircuitDelayParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack11);
            SendPack sendPack12 = SetEqualizationParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack12);
            SendPack sendPack13 = SetSingleHibernateParameter(BMSInstance);
            task.Transfer_Enqueue(sendPack13);

            SendPack sendPack14 = SetMOSFETHighTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack14);
            SendPack sendPack15 = SetAmbientTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(sendPack15);
        }

        /// <summary>
        /// 参数读取
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager task = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            // All reads use BMSInstance.Adr, which InitMonitoringData fixes at 0x01. The last
            // reply (0xE7) ends the batch.
            SendPack sendPack1 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack1);
            SendPack sendPack2 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack2);
            SendPack sendPack3 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack3);
            SendPack sendPack4 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack4);
            SendPack sendPack5 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack5);
            SendPack sendPack6 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack6);
            SendPack sendPack7 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack7);
            SendPack sendPack8 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack8);
            SendPack sendPack9 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack9);
            SendPack sendPack10 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack10);
            SendPack sendPack11 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack11);
            SendPack sendPack12 = GetEqualizationParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack12);
            SendPack sendPack13 = ReadSingleHibernateParameter(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack13);
            SendPack sendPack14 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack14);
            SendPack sendPack15 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(sendPack15);

        }
        #endregion

        #region 4G联网设置参数

        /// <summary>
        /// 获取协议序号
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack pack = new SendPack();
            // This board family has no protocol-serial command. These builders send command 0x00
            // with no data.
            byte cmd = 0x00;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取对应协议序号的协议名称
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x00;
            byte[] msg = GenCommand(new byte[] { }, adr, cmd);
            pack.command = msg;
            pack.cmd = cmd;
            return pack;
        }

        #endregion

        #region CAN通信
        /// <summary>
        /// 获得协议固件版本
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // Not supported on this board family. Callers receive null instead of a request.
            return null;
        }
        #endregion
        #endregion
    }
}
