using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RalvaTix.Interface.PACKData;

namespace RalvaTix.Protocals
{
    public class BS_PACE_232_JBS_V1 : RS232Protocal
    {
        private bool isFF;
        private BMS BMSInstance;
        private byte PACKCOMMAND = 0x01;

        List<RecivePack> recivePacks = new List<RecivePack>();

        public byte[] _surplusByte = new byte[1024];

        private int pack;

        public BS_PACE_232_JBS_V1(BMS bms)
        {
            this.BMSInstance = bms;
            this.ProtocolSerial = 11;
            this.ProtocolVersion = 16;
            this.CustomSerial = 0;
        }

        #region 数据解析

        #region 保护信息

        /// <summary>
        /// Builds a comma-separated list of localized protection names from the set bits of the two
        /// status bytes, and returns the "None" text when no bit is set. Bit 6 of status1 is
        /// reported as reverse charger connection rather than short circuit only when status3 is
        /// given and has bit 0x10 set.
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string str1 = "";

            if ((status1 & ((byte)0x1 << 7)) == ((byte)0x1 << 7))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & ((byte)0x1 << 6)) == ((byte)0x1 << 6))
            {
                if (status3 != null && (status3 & 0x10) == 0x10)
                {
                    str1 += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    str1 += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & ((byte)0x1 << 5)) == ((byte)0x1 << 5))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & ((byte)0x1 << 4)) == ((byte)0x1 << 4))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & ((byte)0x1 << 3)) == ((byte)0x1 << 3))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & ((byte)0x1 << 2)) == ((byte)0x1 << 2))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & ((byte)0x1 << 1)) == ((byte)0x1 << 1))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & ((byte)0x1 << 0)) == ((byte)0x1 << 0))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }

            if ((status2 & ((byte)0x1 << 6)) == ((byte)0x1 << 6))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & ((byte)0x1 << 5)) == ((byte)0x1 << 5))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & ((byte)0x1 << 4)) == ((byte)0x1 << 4))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & ((byte)0x1 << 3)) == ((byte)0x1 << 3))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & ((byte)0x1 << 2)) == ((byte)0x1 << 2))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & ((byte)0x1 << 1)) == ((byte)0x1 << 1))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & ((byte)0x1 << 0)) == ((byte)0x1 << 0))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            if (!string.IsNullOrEmpty(str1))
            {
                str1 = str1.Replace(",,", ",").TrimEnd(',');
            }
            if (str1 == string.Empty)
            {
                str1 = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str1;
        }

        #endregion

        #region 故障信息

        /// <summary>
        /// Maps the set bits of the fault byte to localized names. Bit 3 is not mapped and is
        /// ignored.
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string str1 = "";
            if ((status5 & ((byte)0x1 << 7)) == ((byte)0x1 << 7))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & ((byte)0x1 << 6)) == ((byte)0x1 << 6))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & ((byte)0x1 << 5)) == ((byte)0x1 << 5))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & ((byte)0x1 << 4)) == ((byte)0x1 << 4))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & ((byte)0x1 << 2)) == ((byte)0x1 << 2))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & ((byte)0x1 << 1)) == ((byte)0x1 << 1))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & ((byte)0x1 << 0)) == ((byte)0x1 << 0))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if (!string.IsNullOrEmpty(str1))
            {
                str1 = str1.Replace(",,", ",").TrimEnd(',');
            }
            if (str1 == string.Empty)
            {
                str1 = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str1;
        }

        #endregion

        #region 告警信息

        /// <summary>
        /// Maps the alarm bits to localized names. In status8 only bits 0 to 5 are read, while all
        /// eight bits of status9 are read.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string str1 = "";

            if ((status8 & ((byte)0x1 << 5)) == ((byte)0x1 << 5))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & ((byte)0x1 << 4)) == ((byte)0x1 << 4))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & ((byte)0x1 << 3)) == ((byte)0x1 << 3))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & ((byte)0x1 << 2)) == ((byte)0x1 << 2))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & ((byte)0x1 << 1)) == ((byte)0x1 << 1))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & ((byte)0x1 << 0)) == ((byte)0x1 << 0))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & ((byte)0x1 << 7)) == ((byte)0x1 << 7))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & ((byte)0x1 << 6)) == ((byte)0x1 << 6))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & ((byte)0x1 << 5)) == ((byte)0x1 << 5))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & ((byte)0x1 << 4)) == ((byte)0x1 << 4))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & ((byte)0x1 << 3)) == ((byte)0x1 << 3))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & ((byte)0x1 << 2)) == ((byte)0x1 << 2))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & ((byte)0x1 << 1)) == ((byte)0x1 << 1))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & ((byte)0x1 << 0)) == ((byte)0x1 << 0))
            {
                str1 += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(str1))
            {
                str1 = str1.Replace(",,", ",").TrimEnd(',');
            }
            if (str1 == string.Empty)
            {
                str1 = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str1;
        }

        #endregion

        #endregion

        #region 串口操作

        #region 连接
        /// <summary>
        /// 连接
        /// </summary>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            int returnValue = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                if (this._SerialPort == null)
                {
                    this._SerialPort = new SerialPort(this.SerialPort);
                }
                else if (!this._SerialPort.IsOpen)
                {
                    this._SerialPort.PortName = this.SerialPort;
                }
                this._SerialPort.BaudRate = this.BaudRate;
                this._SerialPort.Parity = Parity.None;
                this._SerialPort.StopBits = StopBits.One;
                this._SerialPort.DataBits = 8;
                // The handler is removed before it is added, so a reused port object keeps a
                // single handler and each received event runs the parser once.
                this._SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                this._SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);
                this._SerialPort.Open();
                this.IsConnect = true;
                returnValue = 0;
            }
            catch (Exception ex)
            {
                returnValue = -2;
            }
            return returnValue;
        }

        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] m_receiveSource = new byte[4098];
                // Only 1024 bytes are read per event even though the buffer is larger. Longer
                // frames arrive over several events and are joined in _surplusByte.
                int num = this._SerialPort.Read(m_receiveSource, 0, 1024);
                if (num < 1)
                {
                    return;
                }

                #region byte数组重新赋值

                byte[] bytes = new byte[num];
                Array.Copy(m_receiveSource, 0, bytes, 0, num);

                // The accumulator grows by appending each read to the bytes already held. It is
                // emptied only by SendMessage, so each request starts a fresh response buffer.
                byte[] bytes1 = new byte[this._surplusByte.Length];
                Array.Copy(this._surplusByte, 0, bytes1, 0, this._surplusByte.Length);

                this._surplusByte = new byte[num + this._surplusByte.Length];

                Array.Copy(bytes1, 0, this._surplusByte, 0, bytes1.Length);
                Array.Copy(bytes, 0, this._surplusByte, bytes1.Length, bytes.Length);

                #endregion

                if (this._surplusByte.Length < 18)
                {
                    return;
                }

                // The header is read as ASCII hex: characters 9..12 hold a 16-bit length word
                // whose top nibble is a check on the lower three nibbles. Characters 3..4 carry
                // the address and 7..8 the return code, so a frame shorter than 18 characters
                // cannot be parsed and is left to accumulate.
                ushort m_checksum = ushort.Parse(Encoding.ASCII.GetString(this._surplusByte, 9, 4), NumberStyles.HexNumber);
                byte chk0 = (byte)(m_checksum >> 12 & 0xF);
                // The check nibble is the two's complement of the sum of the three low nibbles,
                // modulo 16. For a length of 0x012 the nibbles sum to 3, and the expected top
                // nibble is 0xD, which gives the word 0xD012.
                byte chk1 = (byte)(~((m_checksum & 0xF) + ((m_checksum >> 4) & 0xF) + ((m_checksum >> 8) & 0xF)) % 16 + 1 & 0xF);
                if (chk0 != chk1)
                {
                    return;
                }
                // The low 12 bits are the count of ASCII characters in the info field. A complete
                // frame is 18 characters of framing plus that count, so shorter buffers return
                // here and wait for the next DataReceived event to append more bytes.
                int lChksum = m_checksum & 4095;
                if (this._surplusByte.Length < 18 + lChksum)
                {
                    return;
                }

                // A frame is taken as complete only when it starts with 0x7E and its last buffered
                // byte is 0x0D. Any trailing bytes after the terminator keep the frame from being
                // parsed.
                if (this._surplusByte[0] != 0x7E || this._surplusByte[this._surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }

                if (!ChkResponseData(this._surplusByte))
                {
                    return;
                }

                byte[] tmpBuf = new byte[this._surplusByte.Length];
                Array.Copy(this._surplusByte, 0, tmpBuf, 0, this._surplusByte.Length);

                RecivePack recivePack = new RecivePack(0x00, new byte[1]);
                byte[] tmpBuf2 = new byte[tmpBuf.Length];
                tmpBuf.CopyTo(tmpBuf2, 0);

                if (tmpBuf2.Length > 0 && tmpBuf2[0] != 0x00)
                {
                    byte m_adr = byte.Parse(Encoding.ASCII.GetString(tmpBuf2, 3, 2), NumberStyles.HexNumber);
                    byte m_packnumber = byte.Parse(Encoding.ASCII.GetString(tmpBuf2, 7, 2), NumberStyles.HexNumber);
                    ushort m_length = ushort.Parse(Encoding.ASCII.GetString(tmpBuf2, 9, 4), NumberStyles.HexNumber);

                    int length = m_checksum & 4095;

                    recivePack.adr = m_adr;
                    recivePack.num = m_packnumber;
                    recivePack.len = m_length;
                    recivePack.InfoLen = length;

                    byte[] b = new byte[1024];
                    // The info field starts after the 13 header characters and excludes the 5
                    // trailing characters, which are the checksum and the terminator. Every two
                    // ASCII hex characters become one byte, so 40 characters give 20 bytes.
                    string str = Encoding.ASCII.GetString(tmpBuf2, 13, tmpBuf2.Length - 18);

                    b = new byte[str.Length / 2];
                    for (int i = 0; i < str.Length / 2; i++)
                    {
                        try
                        {
                            b[i] = byte.Parse(str.Substring(2 * i, 2), NumberStyles.HexNumber);
                        }
                        catch
                        {
                            // A pair that is not valid hex leaves its byte as 0 and decoding
                            // continues, so a single bad pair does not drop the whole frame.
                            continue;
                        }
                    }
                    recivePack.Bytes = b;
                }

                if (recivePack.InfoLen >= 0)
                {
                    Messenger.Default.Send(recivePack, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region 断开
        /// <summary>
        /// 断开
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            int returnValue = -1;
            try
            {
                if (this._SerialPort != null)
                {
                    if (this._SerialPort.IsOpen)
                    {
                        this._SerialPort.Close();
                        this.IsConnect = false;
                    }
                }
                returnValue = 0;
            }
            catch (Exception ex)
            {
                returnValue = -2;
            }
            // The port is dropped even when Close throws, so the next Connect builds a new
            // SerialPort.
            this._SerialPort = null;
            return returnValue;
        }
        #endregion

        #region 消息发送
        /// <summary>
        /// 消息发送
        /// </summary>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            int returnValue = -1;
            try
            {
                // Clearing the accumulator before each write keeps leftover bytes from an earlier
                // reply from being parsed together with the reply to this request.
                this._surplusByte = new byte[0];
                if (this._SerialPort != null)
                {
                    if (this._SerialPort.IsOpen)
                    {
                        this._SerialPort.Write(message, 0, message.Length);
                        returnValue = 0;
                    }
                    else
                    {
                        returnValue = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = -2;
            }
            return returnValue;
        }
        #endregion

        #endregion

        #region 命令生成

        #region 读取参数类命令

        /// <summary>
        /// The command byte is stored both in the frame and in PACKCOMMAND. The 42 reply parser
        /// later tests PACKCOMMAND[0] for 0xFF, and the 44 parser compares it with the selected
        /// pack.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr,byte command = 0x01)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte cid2 = 0x42;
            byte[] cmdBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            pack.command = cmdBytes;
            pack.cmd = cid2;

            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };

            return pack;
        }

        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte cid2 = 0x44;
            byte[] cmdBytes = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            pack.command = cmdBytes;
            pack.cmd = cid2;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetPACKNum(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0x90;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        #endregion

        #region 设置参数类命令

        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            this.PACKCOMMAND = (byte)category;
            byte cid2 = 0x99;
            byte[] command = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // The board takes 0 to mean the requested MOS state and 1 for the other state, so true
            // is sent as 0x00.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte cid2 = 0x9A;
            byte[] command = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] command = GenCommand(new byte[] { PACKCOMMAND }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0x9C;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xA0;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xA1;
            byte[] bytes = new byte[2];
            // The record number is sent big-endian in two bytes, so values above 65535 lose their
            // upper bits.
            bytes[0] = (byte)(No >> 8);
            bytes[1] = (byte)No;
            byte[] command = GenCommand(bytes, adr, cid2);
            
            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xA4;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xA8;
            byte[] bytes = new byte[4];
            // Voltage is entered in volts and sent in millivolts, big-endian. For example, 2.8 V
            // becomes 2800, sent as 0x0A 0xF0. The delay field is sent unscaled.
            bytes[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            bytes[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            bytes[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            bytes[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] command = GenCommand(bytes, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[2];
            buf[0] = (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8);
            buf[1] = (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue;

            byte cid2 = 0xA9;
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] buf = new byte[2];
            buf[0] = (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8);
            buf[1] = (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue;

            byte cid2 = 0xAD;
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[2];
            // Current calibration values are divided by 10 before sending, so an entry of 1234
            // goes out as 123 and the remainder is lost.
            buf[0] = (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8);
            buf[1] = (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10);

            byte cid2 = 0xAC;

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[2];
            buf[0] = (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8);
            buf[1] = (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10);

            byte cid2 = 0xAA;

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[2];
            buf[0] = (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8);
            buf[1] = (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10);

            byte cid2 = 0xAB;
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[1];
            buf[0] = (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue;

            byte cid2 = 0xB4;
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[2];
            buf[0] = (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8);
            buf[1] = (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue);

            byte cid2 = 0xEE;
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[1];
            buf[0] = (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue;

            byte cid2 = 0xA5;
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte[] buf = new byte[6];
            // Each capacity is sent in units of 10. The A6 reply parser multiplies by 10 again, so
            // a value read back and then written keeps its magnitude.
            buf[0] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8);
            buf[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10);
            buf[2] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8);
            buf[3] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10);
            buf[4] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8);
            buf[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10);

            byte cid2 = 0xA7;
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xA6;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] buf = new byte[2];
            buf[0] = (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8);
            buf[1] = (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue);

            byte cid2 = 0xBD;

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xED;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xAE;
            byte[] buf = new byte[6];
            buf[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            buf[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            buf[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8);
            buf[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));
            buf[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));
            buf[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[3].NewValue));

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.PACKCOMMAND = buf;
            return pack;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xAF;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xB1;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetBMSDateTime(byte adr,DateTime dateTime)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xB2;
            byte[] buf = new byte[6];

            // The year is sent as an offset from 2000 in one byte, so only years 2000 to 2255 can
            // be represented.
            buf[0] = (byte)(dateTime.Year - 2000);
            buf[1] = (byte)dateTime.Month;
            buf[2] = (byte)dateTime.Day;
            buf[3] = (byte)dateTime.Hour;
            buf[4] = (byte)dateTime.Minute;
            buf[5] = (byte)dateTime.Second;

            byte[] command = GenCommand(buf, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xB3;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xB5;
            byte[] buf = new byte[4];
            buf[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            buf[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            buf[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8);
            buf[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xB6;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xC1;

            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xC2;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xC3;
            string msg = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] buf = new byte[20];
            byte[] str = Encoding.ASCII.GetBytes(msg);
            // Product text is padded with zeros or cut to exactly 20 ASCII bytes. Non-ASCII
            // characters are encoded by the encoder as '?'.
            Array.Copy(str, 0, buf, 0, Math.Min(str.Length, buf.Length));

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xC4;
            string msg = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] buf = new byte[20];
            byte[] str = Encoding.ASCII.GetBytes(msg);
            Array.Copy(str, 0, buf, 0, Math.Min(str.Length, buf.Length));

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD0;
            byte[] buf = new byte[8];

            buf[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0x01 : 0x00);
            // Voltages are sent as millivolts in two big-endian bytes. The delay is sent in 100 ms
            // units in one byte, so 1000 ms becomes 10 and 25.5 s is the largest delay that fits.
            buf[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            buf[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            buf[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            buf[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            buf[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            buf[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            buf[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.PACKCOMMAND = buf;
            return pack;
        }

        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD1;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD2;
            byte[] buf = new byte[8];

            buf[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0x01 : 0x00);
            buf[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            buf[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            buf[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            buf[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            buf[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            buf[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            buf[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.PACKCOMMAND = buf;
            return pack;
        }

        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD3;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD4;
            byte[] buf = new byte[8];

            buf[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0x01 : 0x00);
            buf[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            buf[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            buf[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            buf[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            buf[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            buf[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            buf[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.PACKCOMMAND = buf;
            return pack;
        }

        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD5;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD6;
            byte[] buf = new byte[8];

            buf[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0x01 : 0x00);
            buf[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            buf[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            buf[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            buf[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            buf[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            buf[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            buf[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD7;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xD8;
            byte[] buf = new byte[6];
            buf[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 0x01 : 0x00);
            // Currents are sent as whole numbers in two bytes without scaling. The delay is sent
            // in 100 ms units.
            buf[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            buf[2] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            buf[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            buf[4] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            buf[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);
            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xD9;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xDA;
            byte[] buf = new byte[6];
            buf[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 0x01 : 0x00);
            buf[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            buf[2] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            buf[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            buf[4] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            buf[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);
            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xDB;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xDC;
            byte[] buf = new byte[13];
            buf[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 0x01 : 0x00);
            // Temperatures are sent as tenths of a kelvin using an offset of 273. For example, 45
            // °C becomes (45 + 273) × 10 = 3180. Bytes 1 to 6 carry the first threshold set and
            // bytes 7 to 12 carry the second.
            buf[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            buf[2] = (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);
            buf[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            buf[4] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);
            buf[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            buf[6] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);

            buf[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            buf[8] = (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);
            buf[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            buf[10] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);
            buf[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            buf[12] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.PACKCOMMAND = buf;
            return pack;
        }

        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xDD;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xDE;
            byte[] buf = new byte[13];
            buf[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 0x01 : 0x00);
            buf[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            buf[2] = (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);
            buf[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            buf[4] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);
            buf[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            buf[6] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);

            buf[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            buf[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);
            buf[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            buf[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);
            buf[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            buf[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            pack.PACKCOMMAND = buf;
            return pack;
        }

        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xDF;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xE0;
            byte[] buf = new byte[7];
            buf[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 0x01 : 0x00);
            buf[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            buf[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);
            buf[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            buf[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);
            buf[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            buf[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xE1;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            return pack;
        }

        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xE2;
            byte[] buf = new byte[3];
            buf[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            buf[1] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            // This delay is sent in 25 ms units, so 500 ms becomes 20.
            buf[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xE3;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xE4;
            byte[] buf = new byte[1];
            buf[0] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25);
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xE5;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0xE6;
            byte[] buf = new byte[13];
            buf[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 0x01 : 0x00);
            buf[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            buf[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);
            buf[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            buf[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);
            buf[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            buf[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);

            buf[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            buf[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);
            buf[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            buf[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);
            buf[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            buf[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xE7;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xEC;
            byte[] buf = new byte[3];

            // Only mode 1 sends real CAN and RS485 codes. Every other mode sends 0xFF, 0xFF and
            // mode 0.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                buf[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                buf[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                buf[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                buf[0] = 0xFF;
                buf[1] = 0xFF;
                buf[2] = 0x00;
            }
            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xEB;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        #endregion

        #endregion

        #region  协议配置数据

        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> bmsSettingPacks = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack BMSSettingPack = new BMSSettingPack();
            BMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            BMSSettingPack.IsEnable = true;
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            bmsSettingPacks.Add(BMSSettingPack);

            BMSSettingPack = new BMSSettingPack();
            BMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            BMSSettingPack.IsEnable = true;
            BMSSettingPack.CanSetEnable = false;
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnningRec"), 0, 0, 100, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_VolDiffWarnning"), 0, 0, 65535, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_VolDiffWarnningRec"), 0, 0, 65535, true));
            bmsSettingPacks.Add(BMSSettingPack);

            BMSSettingPack = new BMSSettingPack();
            BMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            BMSSettingPack.IsEnable = true;
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            bmsSettingPacks.Add(BMSSettingPack);

            BMSSettingPack = new BMSSettingPack();
            BMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BMSSettingPack.IsEnable = true;
            BMSSettingPack.CanSetEnable = false;
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            BMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            bmsSettingPacks.Add(BMSSettingPack);
            return bmsSettingPacks;
        }

        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> formConfig1s = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 bmsFormConfig1 = new BMSFormConfig1();
            bmsFormConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            bmsFormConfig1.MinWarnning = 2.5;
            bmsFormConfig1.MaxWarnning = 4.5;
            bmsFormConfig1.MinProtect = 2.5;
            bmsFormConfig1.MaxProtect = 4.5;
            bmsFormConfig1.MinProtectRecovery = 2.5;
            bmsFormConfig1.MaxProtectRecovery = 4.5;
            bmsFormConfig1.MinProtectDelay = 1000;
            bmsFormConfig1.MaxProtectDelay = 5000;
            formConfig1s.Add(bmsFormConfig1);

            bmsFormConfig1 = new BMSFormConfig1();
            bmsFormConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            bmsFormConfig1.MinWarnning = 2;
            bmsFormConfig1.MaxWarnning = 3.5;
            bmsFormConfig1.MinProtect = 2;
            bmsFormConfig1.MaxProtect = 3.5;
            bmsFormConfig1.CheckMethod = true;
            bmsFormConfig1.MinProtectRecovery = 2;
            bmsFormConfig1.MaxProtectRecovery = 3.5;
            bmsFormConfig1.MinProtectDelay = 1000;
            bmsFormConfig1.MaxProtectDelay = 5000;
            formConfig1s.Add(bmsFormConfig1);


            bmsFormConfig1 = new BMSFormConfig1();
            bmsFormConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            bmsFormConfig1.MinWarnning = 20;
            bmsFormConfig1.MaxWarnning = 65;
            bmsFormConfig1.MinProtect = 20;
            bmsFormConfig1.MaxProtect = 65;
            bmsFormConfig1.MinProtectRecovery = 20;
            bmsFormConfig1.MaxProtectRecovery = 65;
            bmsFormConfig1.MinProtectDelay = 1000;
            bmsFormConfig1.MaxProtectDelay = 5000;
            formConfig1s.Add(bmsFormConfig1);

            bmsFormConfig1 = new BMSFormConfig1();
            bmsFormConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            bmsFormConfig1.MinWarnning = 15;
            bmsFormConfig1.MaxWarnning = 50;
            bmsFormConfig1.MinProtect = 15;
            bmsFormConfig1.CheckMethod = true;
            bmsFormConfig1.MaxProtect = 50;
            bmsFormConfig1.MinProtectRecovery = 15;
            bmsFormConfig1.MaxProtectRecovery = 50;
            bmsFormConfig1.MinProtectDelay = 1000;
            bmsFormConfig1.MaxProtectDelay = 5000;
            formConfig1s.Add(bmsFormConfig1);

            return formConfig1s;
        }

        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> bmsFormConfig2s = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 bmsFormConfig2 = new BMSFormConfig2();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            bmsFormConfig2.MinWarnning = 20;
            bmsFormConfig2.MaxWarnning = 100;
            bmsFormConfig2.MinProtect = 20;
            bmsFormConfig2.CheckLink = 2;
            bmsFormConfig2.MaxProtect = 100;
            bmsFormConfig2.MinProtectRecovery = 20;
            bmsFormConfig2.MaxProtectRecovery = 100;
            bmsFormConfig2s.Add(bmsFormConfig2);

            bmsFormConfig2 = new BMSFormConfig2();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            bmsFormConfig2.MinWarnning = -35;
            bmsFormConfig2.MaxWarnning = 30;
            bmsFormConfig2.MinProtect = -35;
            bmsFormConfig2.CheckLink = 3;
            bmsFormConfig2.MaxProtect = 30;
            bmsFormConfig2.CheckMethod = true;
            bmsFormConfig2.MinProtectRecovery = -35;
            bmsFormConfig2.MaxProtectRecovery = 30;
            bmsFormConfig2s.Add(bmsFormConfig2);

            bmsFormConfig2 = new BMSFormConfig2();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            bmsFormConfig2.MinWarnning = 20;
            bmsFormConfig2.MaxWarnning = 100;
            bmsFormConfig2.MinProtect = 20;
            bmsFormConfig2.CheckLink = 0;
            bmsFormConfig2.MaxProtect = 100;
            bmsFormConfig2.MinProtectRecovery = 20;
            bmsFormConfig2.MaxProtectRecovery = 100;
            bmsFormConfig2s.Add(bmsFormConfig2);

            bmsFormConfig2 = new BMSFormConfig2();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            bmsFormConfig2.MinWarnning = -35;
            bmsFormConfig2.MaxWarnning = 30;
            bmsFormConfig2.MinProtect = -35;
            bmsFormConfig2.CheckMethod = true;
            bmsFormConfig2.MaxProtect = 30;
            bmsFormConfig2.CheckLink = 1;
            bmsFormConfig2.MinProtectRecovery = -35;
            bmsFormConfig2.MaxProtectRecovery = 30;
            bmsFormConfig2s.Add(bmsFormConfig2);

            bmsFormConfig2 = new BMSFormConfig2();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            bmsFormConfig2.MinWarnning = 30;
            bmsFormConfig2.MaxWarnning = 120;
            bmsFormConfig2.MinProtect = 30;
            bmsFormConfig2.MaxProtect = 120;
            bmsFormConfig2.MinProtectRecovery = 30;
            bmsFormConfig2.MaxProtectRecovery = 120;
            bmsFormConfig2s.Add(bmsFormConfig2);

            bmsFormConfig2 = new BMSFormConfig2();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            bmsFormConfig2.MinWarnning = 20;
            bmsFormConfig2.MaxWarnning = 100;
            bmsFormConfig2.MinProtect = 20;
            bmsFormConfig2.MaxProtect = 100;
            bmsFormConfig2.MinProtectRecovery = 20;
            bmsFormConfig2.MaxProtectRecovery = 100;
            bmsFormConfig2s.Add(bmsFormConfig2);

            bmsFormConfig2 = new BMSFormConfig2();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            bmsFormConfig2.MinWarnning = -35;
            bmsFormConfig2.MaxWarnning = 30;
            bmsFormConfig2.CheckMethod = true;
            bmsFormConfig2.MinProtect = -35;
            bmsFormConfig2.MaxProtect = 30;
            bmsFormConfig2.MinProtectRecovery = -35;
            bmsFormConfig2.MaxProtectRecovery = 30;
            bmsFormConfig2s.Add(bmsFormConfig2);

            return bmsFormConfig2s;
        }

        #endregion

        #region 监控数据解析

        /// <summary>
        /// 均衡状态
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] boolArray = new bool[bytes.Length * 8];
            BitArray ba = new BitArray(bytes);
            // Only the first 16 bits are copied, which covers the two equalisation bytes. BitArray
            // numbers bits from the least significant bit of byte 0, so cell 1 is bit 0 of the
            // first byte.
            for (int i = 0; i < 16; i++)
            {
                boolArray[i] = ba[i];
            }
            return boolArray;
        }

        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = true;
            BMSInstance.Adr = 1;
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
            BMSInstance.PackStates.ShowCommLock = true;
            BMSInstance.PackStates.ShowheaterSwitch = false;

            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;

            #region 协议配置

            BMSInstance.ShowProtocolSetting = false;
            BMSInstance.ProtocolSetting.Mode = -1;

            #endregion
        }

        /// <summary>
        /// Dispatches a decoded reply by its CID2 code. Most handlers run only when the payload is
        /// present. The write acknowledgements update the (n/15) progress text, which follows the
        /// same numbering as the read replies.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            byte _command = _rpack.cmd;
            switch (_command)
            {
                case 0x90:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022090(_rpack);
                        return;
                    }
                    break;
                case 0x42:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022042(_rpack);
                        return;
                    }
                    break;
                case 0x44:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022044(_rpack);
                        return;
                    }
                    break;
                case 0xC1:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                    {
                        Analysis0201C1(_rpack);
                        return;
                    }
                    break;
                case 0xC2:
                    if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                    {
                        Analysis0201C2(_rpack);
                        return;
                    }
                    break;
                case 0xA1:
                    if (_rpack.Bytes != null)
                    {
                        Analysis0201A1(_rpack);
                        return;
                    }
                    // An A1 reply without a payload marks the end of the stored history records,
                    // so record reading stops and polling resumes.
                    StopReadBoardRecords();
                    return;
                case 0xB1:
                    if (_rpack.Bytes != null)
                    {
                        Analysis020144(_rpack);
                        return;
                    }
                    break;
                case 0xD0:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(1/15)");
                        return;
                    }
                    break;
                case 0xD1:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013D1(_rpack);
                        return;
                    }
                    break;
                case 0xD2:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(2/15)");
                        return;
                    }
                    break;
                case 0xD3:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013D3(_rpack);
                        return;
                    }
                    break;
                case 0xD4:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(4/15)");
                        return;
                    }
                    break;
                case 0xD5:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013D5(_rpack);
                        return;
                    }
                    break;
                case 0xD6:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(3/15)");
                        return;
                    }
                    break;
                case 0xD7:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013D7(_rpack);
                        return;
                    }
                    break;
                case 0xD8:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(5/15)");
                        return;
                    }
                    break;
                case 0xD9:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013D9(_rpack);
                        return;
                    }
                    break;
                case 0xDA:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(6/15)");
                        return;
                    }
                    break;
                case 0xDB:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013DB(_rpack);
                        return;
                    }
                    break;
                case 0xDC:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(9/15)");
                        return;
                    }
                    break;
                case 0xDD:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013DD(_rpack);
                        return;
                    }
                    break;
                case 0xDE:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(10/15)");
                        return;
                    }
                    break;
                case 0xDF:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013DF(_rpack);
                        return;
                    }
                    break;
                case 0xE2:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(7/15)");
                        return;
                    }
                    break;
                case 0xE3:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013E3(_rpack);
                        return;
                    }
                    break;
                case 0xE4:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(11/15)");
                        return;
                    }
                    break;
                case 0xE5:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013E5(_rpack);
                        return;
                    }
                    break;
                case 0xA8:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(13/15)");
                        return;
                    }
                    break;
                case 0xA0:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013A0(_rpack);
                        return;
                    }
                    break;
                case 0xB5:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(12/15)");
                        return;
                    }
                    break;
                case 0xB6:
                    if (_rpack.Bytes != null)
                    {
                        Analysis0201B6(_rpack);
                        return;
                    }
                    break;
                case 0xAE:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(8/15)");
                        return;
                    }
                    break;
                case 0xAF:
                    if (_rpack.Bytes != null)
                    {
                        Analysis02019F(_rpack);
                        return;
                    }
                    break;
                case 0xE0:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseWriteAck(_rpack, "(14/15)");
                        return;
                    }
                    break;
                case 0xE1:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013E1(_rpack);
                        return;
                    }
                    break;
                case 0xE6:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013E6(_rpack);
                        return;
                    }
                    break;
                case 0xE7:
                    if (_rpack.Bytes != null)
                    {
                        Analysis022013E7(_rpack);
                        return;
                    }
                    break;
                case 0xA6:
                    if (_rpack.Bytes != null)
                    {
                        Analysis0201A6(_rpack);
                        return;
                    }
                    break;
                case 0xED:
                    if (_rpack.Bytes != null)
                    {
                        Analysis0201ED(_rpack);
                        return;
                    }
                    break;
                case 0xCE:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseCommandAck(_rpack);
                        return;
                    }
                    break;
                case 0xCF:
                    if (_rpack.Bytes != null)
                    {
                        Analysis0201CF(_rpack);
                        return;
                    }
                    break;
                case 0xEB:
                    if (_rpack.Bytes != null)
                    {
                        AnalyseCommandAck(_rpack);
                        return;
                    }
                    break;
                case 0xEC:
                    if (_rpack.Bytes != null)
                    {
                        Analysis0201EC(_rpack);
                        return;
                    }
                    break;
                default:
                    if (_rpack.Bytes != null)
                    {
                        // For codes without their own handler, a nonzero return code shows the
                        // error tip for 2 s. A zero return code completes the transaction and
                        // shows success for 1 s.
                        if (_rpack.num != 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowErr = true;
                                Thread.Sleep(2000);
                                BMSInstance.ShowErr = false;
                            });
                            return;
                        }

                        TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                        taskManager.communication = 0;
                        taskManager.Analysed = true;
                        Task.Factory.StartNew(() =>
                        {
                            BMSInstance.ShowSuccess = true;
                            Thread.Sleep(1000);
                            BMSInstance.ShowSuccess = false;
                        });
                    }
                    break;
            }
        }

        #region 解析辅助

        private void CompleteAnalyse()
        {
            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
            taskManager.communication = 0;
            taskManager.Analysed = true;
        }

        private void ShowErrorTip(bool stopExecuting)
        {
            Task.Factory.StartNew(() =>
            {
                if (stopExecuting)
                {
                    BMSInstance.ShowExecuting = false;
                }
                BMSInstance.ShowErr = true;
                Thread.Sleep(2000);
                BMSInstance.ShowErr = false;
            });
        }

        private void ShowSuccessTip()
        {
            Task.Factory.StartNew(() =>
            {
                BMSInstance.ShowSuccess = true;
                Thread.Sleep(1000);
                BMSInstance.ShowSuccess = false;
            });
        }

        private void AnalyseCommandAck(RecivePack _rpack)
        {
            CompleteAnalyse();
            if (_rpack.num != 0)
            {
                ShowErrorTip(true);
            }
        }

        private void AnalyseWriteAck(RecivePack _rpack, string progress)
        {
            AnalyseCommandAck(_rpack);
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + progress;
        }

        private void AnalyseReadAck(RecivePack _rpack, string progress)
        {
            AnalyseCommandAck(_rpack);
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + progress;
        }

        private void StopReadBoardRecords()
        {
            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
            BMSInstance.IsReadBoardRecords = false;
            taskManager.ContinuePolling(true);
        }

        private void ReadFormConfig1(byte[] bytes, int cfgIndex)
        {
            int index = 0;
            // Layout: an enable byte, three big-endian millivolt words for warning, protection and
            // recovery, then the delay in 100 ms units. For example, 0x0E 0x74 gives 3700 mV,
            // which is shown as 3.7.
            BMSInstance.FormCfg1[cfgIndex].IsEnable = bytes[index++] != 0;
            ushort warnning = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.FormCfg1[cfgIndex].SetWarnningValue(Math.Round(warnning / 1000d, 2).ToString());
            ushort protect = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.FormCfg1[cfgIndex].SetProtectValue(Math.Round(protect / 1000d, 2).ToString());
            ushort recovery = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.FormCfg1[cfgIndex].SetProtectionRecoveryValue(Math.Round(recovery / 1000d, 2).ToString());
            byte delay = bytes[index++];
            BMSInstance.FormCfg1[cfgIndex].SetProtectionDelayValue((delay * 100).ToString());
        }

        /// <summary>
        /// Reads three big-endian words in tenths of a kelvin and converts each to °C by
        /// subtracting 273. For example, 3180 gives 45. The method returns the index just after the
        /// third word so that a second set can follow.
        /// </summary>
        private int ReadTemperatureConfig(byte[] bytes, int index, int cfgIndex)
        {
            ushort warnning = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.FormCfg2[cfgIndex].SetWarnningValue((Math.Round(warnning / 10d, 2) - 273).ToString());
            ushort protect = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.FormCfg2[cfgIndex].SetProtectValue((Math.Round(protect / 10d, 2) - 273).ToString());
            ushort recovery = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.FormCfg2[cfgIndex].SetProtectionRecoveryValue((Math.Round(recovery / 10d, 2) - 273).ToString());
            return index;
        }

        #endregion

        #region 命令解析

        private void Analysis022090(RecivePack _rpack)
        {
            BMSInstance.InitPACKS(_rpack.Bytes[0]);
            CompleteAnalyse();
        }

        private void Analysis022042(RecivePack _rpack)
        {
            PACKAnalog analog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
            if (analog == null || analog.packs[0] == null)
            {
                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                {
                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                }
                BMSInstance.IsRun = RunStatusEnum.Fail;
                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                return;
            }

            double sum = 0;
            BMSInstance.CurrentAdr = _rpack.adr;
            foreach (double voltage in analog.packs[0].SingleBatteryVoltages)
            {
                sum += voltage;
            }
            // A frame is rejected when the sum of the cell voltages differs from the reported pack
            // voltage by more than 20 %. This catches replies whose fields are misaligned.
            if (sum < analog.packs[0].PackAllVoltage * 0.8 || sum > analog.packs[0].PackAllVoltage * 1.2)
            {
                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                {
                    LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                }
                BMSInstance.IsRun = RunStatusEnum.Fail;
                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                return;
            }

            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analog.packs[0].PackAllVoltage / 1000d;
            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analog.packs[0].PackCurrent / 100d;
            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analog.packs[0].SOH;
            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analog.packs[0].SOC;
            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analog.packs[0].Cycles;
            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analog.packs[0].PackRemainingCapacity;
            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analog.packs[0].PackFullyCapacity;

            if (analog.packs[0].BatteryNum > 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The existing alarm and balance flags are carried over by cell position
                    // before the list is rebuilt, so an analog update does not clear state that
                    // was set by the last 44 reply.
                    if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                    {
                        ObservableCollection<AlarmEnum> alarms = new ObservableCollection<AlarmEnum>();
                        ObservableCollection<bool> balances = new ObservableCollection<bool>();
                        foreach (SingleBatteryVoltage battery in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                        {
                            alarms.Add(battery.Alarm);
                            balances.Add(battery.IsBalanced);
                        }
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                        for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                        {
                            AlarmEnum alarm = i < alarms.Count ? alarms[i] : default(AlarmEnum);
                            bool balanced = i < balances.Count && balances[i];
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i], alarm, balanced));
                        }
                        return;
                    }
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                    for (int i = 0; i < analog.packs[0].BatteryNum; i++)
                    {
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analog.packs[0].SingleBatteryVoltages[i]));
                    }
                });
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
                        ObservableCollection<AlarmEnum> alarms = new ObservableCollection<AlarmEnum>();
                        foreach (TemperatureInfo info in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                        {
                            alarms.Add(info.Alarm);
                        }
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                        for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                        {
                            // Raw temperatures are in tenths of a kelvin with an offset of 2730.
                            // For example, 2981 becomes 25.1 °C.
                            double temperature = Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1);
                            AlarmEnum alarm = i < alarms.Count ? alarms[i] : default(AlarmEnum);
                            // The last two temperature channels are labelled MOS and ambient. All
                            // earlier channels are numbered as cell sensors.
                            if (i < analog.packs[0].TemperatureNum - 2)
                            {
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), temperature, alarm));
                            }
                            else if (i == analog.packs[0].TemperatureNum - 2)
                            {
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), temperature, alarm));
                            }
                            else if (i == analog.packs[0].TemperatureNum - 1)
                            {
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), temperature, alarm));
                            }
                        }
                        return;
                    }
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                    for (int i = 0; i < analog.packs[0].TemperatureNum; i++)
                    {
                        double temperature = Math.Round((analog.packs[0].Temperatures[i] - 2730) * 0.1, 1);
                        if (i < analog.packs[0].TemperatureNum - 2)
                        {
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), temperature));
                        }
                        else if (i == analog.packs[0].TemperatureNum - 2)
                        {
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), temperature));
                        }
                        else if (i == analog.packs[0].TemperatureNum - 1)
                        {
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), temperature));
                        }
                    }
                });
            }

            BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
            CompleteAnalyse();
        }

        private void Analysis022044(RecivePack _rpack)
        {
            try
            {
                PACKAlarms packAlarms = new PACKAlarms(_rpack.Bytes, _rpack.adr, _rpack.InfoLen);
                if (packAlarms == null || packAlarms.packs[0] == null)
                {
                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                    {
                        LogHelper.WriteLog("解析44命令失败,丢弃");
                    }
                    BMSInstance.IsRun = RunStatusEnum.Fail;
                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                    return;
                }

                BMSInstance.VAlarm = packAlarms.packs[0].PACKAllVoltage;
                bool[] balanced = BalancedStatus2Array(new byte[] { packAlarms.packs[0].EqualisationStates1, packAlarms.packs[0].EqualisationStates2 });
                // Alarm and balance flags are applied only when the cell count matches the current
                // list, so a reply for a different pack size does not index outside it.
                if (packAlarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packAlarms.packs[0].SingleBatteryAlarms.Length)
                {
                    for (int i = 0; i < packAlarms.packs[0].SingleBatteryAlarms.Length; i++)
                    {
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packAlarms.packs[0].SingleBatteryAlarms[i];
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balanced[i];
                    }
                }
                if (packAlarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packAlarms.packs[0].TemperatureAlarms.Length)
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
                BMSInstance.PackStates.UpdateCommLockEnable((packAlarms.packs[0].ErrStates2 & 0x01) == 0x01);
                BMSInstance.PackStates.CommLock = (packAlarms.packs[0].ErrStates2 & 0x02) == 0x02;
                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packAlarms.packs[0].ControlStates & 0x20) == 0x20));
                BMSInstance.PackStates.UpdateLimitEnable(!((packAlarms.packs[0].ControlStates & 0x10) == 0x10));
                BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarms.packs[0].ControlStates & 0x01) == 0x01);

                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarms.packs[0].ErrStates);
                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarms.packs[0].ProtectStates1, packAlarms.packs[0].ProtectStates2, packAlarms.packs[0].InstructionsStates);
                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarms.packs[0].AlarmStates1, packAlarms.packs[0].AlarmStates2);
                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                if (BMSInstance.ParallerMonitoringEnable)
                {
                    // A history row is logged only for the selected pack's own reply. The 44
                    // request carries the pack number in PACKCOMMAND.
                    if (!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling || BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling))
                    {
                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                        {
                            pack = BMSInstance.SelectPack;
                            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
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
                            singlePackData.DataTime = DateTime.Now.ToString();
                            singlePackData.PackNo = BMSInstance.SelectPack;
                            singlePackData.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                            singlePackData.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;
                            singlePackData.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                            singlePackData.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                            singlePackData.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                            singlePackData.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                            singlePackData.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                            foreach (SingleBatteryVoltage battery in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                            {
                                singlePackData.SingleBMSVoltages.Add(battery.Voltage);
                            }
                            foreach (TemperatureInfo info in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                            {
                                singlePackData.Temperatures.Add(info.Temperature);
                            }

                            if (BMSInstance.Write2DBEnable)
                            {
                                // The table is created once, named from the current timestamp,
                                // with one column per cell and per temperature sensor in this
                                // first row. Later rows are expected to have the same counts.
                                if (!taskManager.CreatedTable)
                                {
                                    taskManager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                    taskManager.CreateTable(singlePackData.SingleBMSVoltages.Count(), singlePackData.Temperatures.Count());
                                    taskManager.CreatedTable = true;
                                }
                                taskManager.InsertData(singlePackData);
                            }

                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                BMSInstance.SinglePackDatas.Add(singlePackData);
                                Messenger.Default.Send<object>(new object(), "ScrollLast");
                            });
                        }
                    }
                }
                CompleteAnalyse();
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

        private void Analysis0201C1(RecivePack _rpack)
        {
            CompleteAnalyse();
            string version = (Encoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\0", "").Replace(" ", "");
            BMSInstance.SoftWareVersion = version;
        }

        private void Analysis0201C2(RecivePack _rpack)
        {
            CompleteAnalyse();
            // InfoLen counts hex characters, so halving it gives the byte count. The first 20
            // bytes are the BMS text and the rest is the pack text.
            int length = _rpack.InfoLen / 2;
            bool hasPackInfo = false;
            int packLength = length - 20;
            string bmsInfo = string.Empty;
            string packInfo = string.Empty;
            for (int i = 0; i < length; i++)
            {
                if (i <= 19)
                {
                    bmsInfo += Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                }
                else
                {
                    hasPackInfo = true;
                    if (i - 20 < packLength)
                    {
                        packInfo += Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                    }
                }
            }
            bmsInfo = bmsInfo.Replace("\0", "").Replace(" ", "");
            if (hasPackInfo)
            {
                packInfo = packInfo.Replace("\0", "").Replace(" ", "");
                BMSInstance.PACKInfo = packInfo;
            }
            BMSInstance.BMSInfo = bmsInfo;
        }

        private void Analysis0201A1(RecivePack _rpack)
        {
            CompleteAnalyse();
            // An empty record payload ends the history read, the same as a missing payload.
            if (_rpack.Bytes.Length == 0)
            {
                StopReadBoardRecords();
                return;
            }
            try
            {
                byte[] bytes = _rpack.Bytes;
                SinglePackData data = new SinglePackData();
                data.PackNo = BMSInstance.SelectPack;
                int index = 0;
                string time = (bytes[index++] + 2000).ToString();
                time += "-";
                time += bytes[index++].ToString();
                time += "-";
                time += bytes[index++].ToString();
                time += " ";
                time += bytes[index++].ToString();
                time += ":";
                time += bytes[index++].ToString();
                time += ":";
                time += bytes[index++].ToString();
                data.DataTime = time;
                data.Index = BMSInstance.BoardData.Count() + 1;

                // Record layout: six date bytes, a cell count followed by millivolt words, a
                // temperature count followed by words in tenths of a kelvin, then signed current
                // in 0.01 A, total voltage in mV, capacities in units of 10, and six status bytes.
                int voltageCount = bytes[index++];
                for (int i = 0; i < voltageCount; i++)
                {
                    data.SingleBMSVoltages.Add((double)(ushort)((bytes[index++] << 8) + bytes[index++]));
                }
                int temperatureCount = bytes[index++];
                for (int i = 0; i < temperatureCount; i++)
                {
                    double temperature = ((ushort)((bytes[index++] << 8) + bytes[index++]) - 2730) / 10d;
                    data.Temperatures.Add(temperature);
                }
                data.Current = (short)((bytes[index++] << 8) + bytes[index++]) / 100d;
                data.TotalVoltage = (ushort)((bytes[index++] << 8) + bytes[index++]) / 1000d;
                data.RemainingCapacity = (ushort)((bytes[index++] << 8) + bytes[index++]) * 10;
                data.FullCapacity = (ushort)((bytes[index++] << 8) + bytes[index++]) * 10;
                // SOC is computed from the capacities and kept between 0 and 100. A full capacity
                // of zero gives NaN or infinity before this clamp.
                double soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100d, 0);
                if (soc > 100)
                {
                    soc = 100;
                }
                if (soc < 0)
                {
                    soc = 0;
                }
                data.SOC = soc;

                byte protectStates1 = bytes[index++];
                byte protectStates2 = bytes[index++];
                byte errStates = bytes[index++];
                byte alarmStates1 = bytes[index++];
                byte alarmStates2 = bytes[index++];
                byte instructionsStates = bytes[index++];

                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                data.ErrMsg = GetFaultStr(errStates);
                data.ProtectMsg = GetProtectStr(protectStates1, protectStates2, instructionsStates);
                data.WarnningMsg = GetAlarmStr(alarmStates1, alarmStates2);

                if (!BMSInstance.isGenedSaveRecordsCloumn)
                {
                    Messenger.Default.Send<DynamicBMSTEM>(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count()), "GenBoardColumn");
                }
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    BMSInstance.BoardData.Add(data);
                    Messenger.Default.Send<object>(new object(), "ScrollLast1");
                });
            }
            catch (Exception)
            {
                // A truncated record throws while it is being read, and that ends the history read
                // instead of adding a partial row.
                StopReadBoardRecords();
            }
        }

        private void Analysis020144(RecivePack _rpack)
        {
            CompleteAnalyse();
            byte[] bytes = _rpack.Bytes;
            string time = (bytes[0] + 2000).ToString();
            time += "-";
            time += bytes[1].ToString("D2");
            time += "-";
            time += bytes[2].ToString("D2");
            time += " ";
            time += bytes[3].ToString("D2");
            time += ":";
            time += bytes[4].ToString("D2");
            time += ":";
            time += bytes[5].ToString("D2");
            BMSInstance.BMSTime = time;
            ShowSuccessTip();
        }

        private void Analysis022013D1(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(1/15)");
            ReadFormConfig1(_rpack.Bytes, 0);
        }

        private void Analysis022013D3(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(2/15)");
            ReadFormConfig1(_rpack.Bytes, 1);
        }

        private void Analysis022013D5(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(4/15)");
            ReadFormConfig1(_rpack.Bytes, 2);
        }

        private void Analysis022013D7(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(3/15)");
            ReadFormConfig1(_rpack.Bytes, 3);
        }

        private void Analysis022013D9(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(5/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            BMSInstance.BmsCfgs[0].IsEnable = bytes[index++] != 0;
            ushort warnning = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[0].Configs[0].SetValue(warnning);
            ushort protect = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[0].Configs[1].SetValue(protect);
            byte delay = bytes[index++];
            BMSInstance.BmsCfgs[0].Configs[2].SetValue(delay * 100);
        }

        private void Analysis022013DB(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(6/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            BMSInstance.BmsCfgs[2].IsEnable = bytes[index++] != 0;
            short warnning = (short)((bytes[index++] << 8) + bytes[index++]);
            // Discharge currents are returned as signed values and stored as magnitudes to match
            // the positive values the setters send.
            BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(warnning));
            short protect = (short)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(protect));
            byte delay = bytes[index++];
            BMSInstance.BmsCfgs[2].Configs[2].SetValue(delay * 100);
        }

        private void Analysis022013DD(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(9/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            BMSInstance.FormCfg2[0].IsEnable = bytes[index++] != 0;
            index = ReadTemperatureConfig(bytes, index, 0);
            // A single enable byte governs both threshold sets in the reply, so the paired
            // configuration copies it.
            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
            ReadTemperatureConfig(bytes, index, 2);
        }

        private void Analysis022013DF(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(10/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            BMSInstance.FormCfg2[1].IsEnable = bytes[index++] != 0;
            index = ReadTemperatureConfig(bytes, index, 1);
            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
            ReadTemperatureConfig(bytes, index, 3);
        }

        private void Analysis022013E3(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(7/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            short protect = (short)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(protect));
            byte delay = bytes[index++];
            // The delay unit is 25 ms, matching the divisor used by the setter.
            BMSInstance.BmsCfgs[2].Configs[4].SetValue(delay * 25);
        }

        private void Analysis022013E5(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(11/15)");
            byte delay = _rpack.Bytes[0];
            BMSInstance.BmsCfgs[2].Configs[5].SetValue(delay * 25);
        }

        private void Analysis022013A0(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(13/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            ushort voltage = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[3].Configs[2].SetValue(voltage / 1000d);
            ushort delay = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[3].Configs[3].SetValue(delay);
        }

        private void Analysis0201B6(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(12/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            ushort voltage = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[3].Configs[0].SetValue(voltage / 1000d);
            ushort difference = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[3].Configs[1].SetValue(difference);
        }

        private void Analysis02019F(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(8/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            ushort voltage = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[1].Configs[0].SetValue(voltage / 1000d);
            ushort current = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[1].Configs[1].SetValue(current);
            byte lowWarnning = bytes[index++];
            BMSInstance.BmsCfgs[1].Configs[2].SetValue(lowWarnning);
            byte lowWarnningRec = bytes[index++];
            BMSInstance.BmsCfgs[1].Configs[3].SetValue(lowWarnningRec);
        }

        private void Analysis022013E1(RecivePack _rpack)
        {
            AnalyseReadAck(_rpack, "(14/15)");
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            BMSInstance.FormCfg2[4].IsEnable = bytes[index++] != 0;
            ReadTemperatureConfig(bytes, index, 4);
        }

        private void Analysis022013E6(RecivePack _rpack)
        {
            CompleteAnalyse();
            BMSInstance.ShowExecuting = false;
            if (_rpack.num != 0)
            {
                ShowErrorTip(false);
            }
            BMSInstance.ReadStatu = string.Empty;
        }

        private void Analysis022013E7(RecivePack _rpack)
        {
            CompleteAnalyse();
            BMSInstance.ShowExecuting = false;
            if (_rpack.num != 0)
            {
                ShowErrorTip(false);
            }
            BMSInstance.ReadStatu = string.Empty;
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            BMSInstance.FormCfg2[6].IsEnable = bytes[index++] != 0;
            index = ReadTemperatureConfig(bytes, index, 6);
            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
            ReadTemperatureConfig(bytes, index, 5);
        }

        private void Analysis0201A6(RecivePack _rpack)
        {
            CompleteAnalyse();
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            ushort remaining = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.SystemCfgs[5].Configs[0].SetValue = remaining * 10;
            ushort fully = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.SystemCfgs[5].Configs[1].SetValue = fully * 10;
            ushort design = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.SystemCfgs[5].Configs[2].SetValue = design * 10;
            ShowSuccessTip();
        }

        private void Analysis0201ED(RecivePack _rpack)
        {
            CompleteAnalyse();
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            ushort current = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.SystemCfgs[3].Configs[0].SetValue = current;
            ShowSuccessTip();
        }

        private void Analysis0201CF(RecivePack _rpack)
        {
            CompleteAnalyse();
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            ushort mileage = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[1].Configs[5].SetValue(mileage);
        }

        private void Analysis0201EC(RecivePack _rpack)
        {
            CompleteAnalyse();
            byte[] bytes = _rpack.Bytes;
            int index = 0;
            ushort key = (ushort)((bytes[index++] << 8) + bytes[index++]);
            BMSInstance.BmsCfgs[1].Configs[4].SetValue(key);
        }

        #endregion

        #region 读取数据

        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {

            ObservableCollection<SystemSettingPack> systemSettings = new ObservableCollection<SystemSettingPack>();

            SystemSettingPack systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            systemConfig.IsTextBox = true;
            systemConfig.CanCalibration = true;
            systemConfig.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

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
            systemSettingPack.Configs.Add(systemConfig);
            systemSettings.Add(systemSettingPack);


            systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            systemConfig.CanCalibration = true;
            systemConfig.IsTextBox = true;
            systemConfig.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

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
            systemConfig.CanReset = true;
            systemConfig.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack cmd = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);

            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            systemConfig.IsTextBox = true;
            systemConfig.CanCalibration = true;
            systemConfig.Calibration = new RelayCommand(() =>
            {
                BMS bms= SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => 
                    {
                        taskManager.StopPolling(true);
                        SendPack SendPack = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(SendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);

            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            systemConfig.CanCalibration = true;
            systemConfig.IsTextBox = true;
            systemConfig.Calibration = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => 
                    {
                        taskManager.StopPolling(true);
                        SendPack pack2 = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack2);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemConfig.CanReset = true;
            systemConfig.Reset = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack cmd = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(cmd);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);
            systemSettings.Add(systemSettingPack);

            systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            systemConfig.IsTextBox = true;
            systemConfig.CanWrite = true;
            systemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => 
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);
            systemSettings.Add(systemSettingPack);

            systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            systemConfig.SetItemSource(1, 1, 230);
            systemConfig.CanWrite = true;
            systemConfig.IsTextBox = true;
            systemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemConfig.CanRead = true;
            systemConfig.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);

            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            systemConfig.SetItemSource(5, 1, 100);
            systemConfig.IsCheckBox = true;
            systemConfig.CanWrite = true;
            systemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack SendPack = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.Sleep : ControlCategory.WakeUp, bms.SelectPack);
                        taskManager.Transfer_Enqueue(SendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);
            systemSettings.Add(systemSettingPack);

            systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            systemConfig.SetItemSource(75, 1, 96);
            systemConfig.CanWrite = true;
            systemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => 
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);
            systemSettings.Add(systemSettingPack);

            systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            systemConfig.IsTextBox = true;
            systemSettingPack.Configs.Add(systemConfig);
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            systemConfig.IsTextBox = true;
            systemSettingPack.Configs.Add(systemConfig);
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            systemConfig.IsTextBox = true;
            systemSettingPack.Configs.Add(systemConfig);
            systemSettingPack.HasRead = true;
            systemSettingPack.HasWrite = true;
            systemSettingPack.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => 
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Read = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettings.Add(systemSettingPack);

            systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            systemConfig.SetItemSource(0, 1, 65535);
            systemConfig.IsTextBox = true;
            systemConfig.CanWrite = true;
            systemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                // Values outside 0 to 65534 are ignored so the count fits in the two-byte field.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                    TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() => 
                        {
                            taskManager.StopPolling(true);
                            SendPack Pack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(Pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            systemSettingPack.Configs.Add(systemConfig);
            systemSettings.Add(systemSettingPack);

            systemSettingPack = new SystemSettingPack(BMSInstance);
            systemSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            systemConfig.IsText = true;
            systemConfig.IsTextBox = true;
            systemConfig.CanWrite = true;
            systemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => 
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);
            systemConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            systemConfig.IsText = true;
            systemConfig.IsTextBox = true;
            systemConfig.CanWrite = true;
            systemConfig.CanWrite = true;
            systemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = SimpleIoc.Default.GetInstance<BMS>();
                ConfigManager conifg = SimpleIoc.Default.GetInstance<ConfigManager>();
                TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(conifg.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() => 
                    {
                        taskManager.StopPolling(true);
                        SendPack Pack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(Pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            systemSettingPack.Configs.Add(systemConfig);
            systemSettings.Add(systemSettingPack);


            return systemSettings;
        }

        #endregion

        #region 运行状态配置逻辑

        #region 写数据

        /// <summary>
        /// Queues all parameter writes in a fixed order. Each acknowledgement updates the Writing
        /// (n/15) progress, and the last two commands have no progress step.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();

            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + string.Format("(0/15)");

            SendPack Pack = SetSingleOverChargeParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack);
            SendPack Pack0 = SetSingleOverDisChargeParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack0);
            SendPack Pack1 = SetTotalOverChargeParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack1);
            SendPack Pack2 = SetTotalOverDisChargeParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack2);
            SendPack Pack3 = SetChargeOverCurrentParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack3);
            SendPack Pack4 = SetDisChargeOverCurrent1Parameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack4);
            SendPack Pack5 = SetDisChargeOverCurrent2Parameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack5);
            SendPack Pack6 = SetFullParametersAndBatteryAlarm(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack6);
            SendPack Pack7 = SetBatteryHighTemperatureParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack7);
            SendPack Pack8 = SetBatteryLowTemperatureParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack8);
            SendPack Pack9 = SetShortCircuitDelayParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack9);
            SendPack Pack10 = SetEqualizationParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack10);
            SendPack Pack11 = SetSingleHibernateParameter(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack11);
            SendPack Pack12 = SetMOSFETHighTemperatureParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack12);
            SendPack Pack13 = SetAmbientTemperatureParameters(this.BMSInstance);
            taskManager.Transfer_Enqueue(Pack13);
            SendPack Pack14 = SetCloudKey(BMSInstance);//设置云端密钥
            taskManager.Transfer_Enqueue(Pack14);
            SendPack Pack15 = SetMileage(BMSInstance);//设置里程
            taskManager.Transfer_Enqueue(Pack15);
        }

        #endregion

        #region 读数据

        /// <summary>
        /// Queues the read requests. Each reply fills its own configuration entry, so the order
        /// only affects the progress text.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = SimpleIoc.Default.GetInstance<TaskManager>();

            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + string.Format("(0/15)");

            SendPack Pack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack);
            SendPack Pack0 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack0);
            SendPack Pack1 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack1);
            SendPack Pack2 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack2);
            SendPack Pack3 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack3);
            SendPack Pack4 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack4);
            SendPack Pack5 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack5);
            SendPack Pack6 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack6);
            SendPack Pack7 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack7);
            SendPack Pack8 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack8);
            SendPack Pack9 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack9);
            SendPack Pack10 = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack10);
            SendPack Pack11 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack11);
            SendPack Pack12 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack12);
            SendPack Pack13 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(Pack13);
            SendPack Pack14 = GetCloudKey(BMSInstance.Adr);//读取云端密钥
            taskManager.Transfer_Enqueue(Pack14);
            SendPack Pack15 = GetMileage(BMSInstance.Adr);//读取里程
            taskManager.Transfer_Enqueue(Pack15);
        }

        #endregion

        #region 协议号获取

        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0x00;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            return pack;
        }

        #endregion

        #region 名称获取

        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack pack = new SendPack();
            byte cid2 = 0x00;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;

            return pack;
        }

        #endregion

        #region 设置和读取里程
        /// <summary>
        /// 设置里程
        /// </summary>
        /// <returns></returns>
        public override SendPack SetMileage(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xCE;
            byte[] buf = new byte[2];

            buf[0] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[5].NewValue) >> 8);
            buf[1] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[5].NewValue);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }
        /// <summary>
        /// 读取里程
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetMileage(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xCF;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }
        #endregion

        #region 设置和读取密钥
        public override SendPack SetCloudKey(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xEB;
            byte[] buf = new byte[2];

            buf[0] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[4].NewValue) >> 8);
            buf[1] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[4].NewValue);

            byte[] command = GenCommand(buf, Instance.Adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }

        /// <summary>
        /// 读取密钥
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetCloudKey(byte adr)
        {
            SendPack pack = new SendPack();

            byte cid2 = 0xEC;
            byte[] command = GenCommand(new byte[] { }, adr, cid2);

            pack.command = command;
            pack.cmd = cid2;
            return pack;
        }
        #endregion

        #endregion

        #region CAN通信相关

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {

            return null;
        }

        #endregion
        #endregion
    }

}
