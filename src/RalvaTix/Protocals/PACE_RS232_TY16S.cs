using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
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
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.IO.Ports;
using System.Globalization;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// PACE-RS232-TY16S 协议
    /// </summary>
    public class PACE_RS232_TY16S : RS232Protocal
    {
        /// <summary>
        /// 是否更新加密值
        /// </summary>
        private bool isFF = false;

        /// <summary>
        /// BMS实例
        /// </summary>
        private BMS BMSInstance;

        /// <summary>
        /// 记录上一个pack的值
        /// </summary>
        private int pack;

        /// <summary>
        /// 客户端发送的数据
        /// </summary>
        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// Pack命令参数
        /// </summary>
        private byte PACKCOMMAND = 1;

        /// <summary>
        /// 分包的数据缓存
        /// </summary>
        public Byte[] _surplusByte = new Byte[1024];


        public PACE_RS232_TY16S(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = (int)ProtocolSerialEnum._232;
            ProtocolVersion = (int)ProtocolVersionEnum._16;
            CustomSerial = (int)CustomSerialEnum.TySeries;
        }

        #region 状态信息
        /// <summary>
        /// 获取保护信息
        /// </summary>
        /// <param name="status1">保护信息1</param>
        /// <param name="status2">保护信息2</param>
        /// <param name="status3">温度保护信息3</param>
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // The protection bits of the two status bytes are mapped to localized names in a fixed
            // order. An empty result becomes the "None" text.
            string strProtect = "";
            if ((status1 & 0x80) == 0x80)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 6 of the first byte has two meanings. When bit 4 of the third byte is set,
                // it reports a reversed charger; otherwise, and whenever no third byte is given,
                // it reports a short circuit.
                if (status3 != null && ((status3 & 0x10) == 0x10))
                {
                    strProtect += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    strProtect += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & 0x08) == 0x08)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & 0x02) == 0x02)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            if ((status2 & 0x40) == 0x40)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 0x20)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & 0x10) == 0x10)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & 0x08) == 0x08)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 0x04) == 0x04)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & 0x02) == 0x02)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                strProtect += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            if (!string.IsNullOrEmpty(strProtect))
            {
                // Doubled commas left by empty resource strings are collapsed, and the trailing
                // comma is removed.
                strProtect = strProtect.Replace(",,", ",").TrimEnd(',');//去除重复符号
            }
            if (strProtect == string.Empty)
            {
                strProtect = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return strProtect;
        }

        /// <summary>
        /// 获取故障信息
        /// </summary>
        /// <param name="status5">故障信息</param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Bit 3 of the fault byte is not mapped, so it never appears in the text.
            string strMalfunction = "";
            if ((status5 & 0x80) == 0x80)
            {
                strMalfunction += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 0x40) == 0x40)
            {
                strMalfunction += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 0x20)
            {
                strMalfunction += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 0x10)
            {
                strMalfunction += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & 0x04) == 0x04)
            {
                strMalfunction += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & 0x02) == 0x02)
            {
                strMalfunction += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                strMalfunction += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if (!string.IsNullOrEmpty(strMalfunction))
            {
                strMalfunction = strMalfunction.Replace(",,", ",").TrimEnd(',');//去除重复符号
            }
            if (strMalfunction == string.Empty)
            {
                strMalfunction = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return strMalfunction;
        }

        /// <summary>
        /// 获取告警信息
        /// </summary>
        /// <param name="status8">告警1</param>
        /// <param name="status9">告警2</param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Only bits 0–5 of the first alarm byte are mapped.
            string strWarnning = "";
            if ((status8 & 0x20) == 0x20)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & 0x08) == 0x08)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & 0x02) == 0x02)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & 0x80) == 0x80)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & 0x40) == 0x40)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & 0x20) == 0x20)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & 0x10) == 0x10)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & 0x08) == 0x08)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & 0x02) == 0x02)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                strWarnning += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(strWarnning))
            {
                strWarnning = strWarnning.Replace(",,", ",").TrimEnd(',');//去除重复符号
            }
            if (strWarnning == string.Empty)
            {
                strWarnning = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return strWarnning;
        }
        #endregion

        #region 基础方法
        /// <summary>
        /// 連接通訊口
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 when the port opened and -2 on any failure, such as the port being busy or
            // missing. The port is 8 data bits, no parity, 1 stop bit.
            int result = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                if (_SerialPort == null)
                {
                    _SerialPort = new System.IO.Ports.SerialPort(SerialPort);//初始化SerialPort对象
                }

                _SerialPort.BaudRate = BaudRate;//波特率
                _SerialPort.Parity = Parity.None;//无奇偶验校位
                _SerialPort.StopBits = StopBits.One;//1位停止位
                _SerialPort.DataBits = 8;//数据位 8 位
                _SerialPort.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method);//添加数据接收事件处理函数
                 _SerialPort.Open();//打开串口
                IsConnect = true;
                result = 0;
            }
            catch (Exception)
            {
                result = -2;
                if (_SerialPort != null && !_SerialPort.IsOpen)
                {
                    _SerialPort = null;
                }
            }
            return result;
        }

        /// <summary>
        /// 数据接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                //从串口中拿出数据
                Byte[] data = new Byte[4098];
                int n = _SerialPort.Read(data, 0, 1024);//返回获取的字节数
                if (n < 1)
                {
                    return;
                }
                //上次剩余数据
                Byte[] receviedByte = new Byte[n];
                Array.Copy(data, 0, receviedByte, 0, n);
                Byte[] oldSurplusByte = new Byte[_surplusByte.Length];  //存储余数

                // New bytes are appended after whatever is still buffered. A frame split across
                // several DataReceived events is therefore reassembled here.
                Array.Copy(_surplusByte, 0, oldSurplusByte, 0, _surplusByte.Length);
                _surplusByte = new Byte[n + _surplusByte.Length];

                Array.Copy(oldSurplusByte, 0, _surplusByte, 0, oldSurplusByte.Length);
                Array.Copy(receviedByte, 0, _surplusByte, oldSurplusByte.Length, receviedByte.Length);
                // 18 characters is the smallest possible frame, with an empty info part. Below
                // that the length field at offset 9 cannot be read yet, so the method waits for
                // the next read.
                if (_surplusByte.Length < 18)
                {
                    return;
                }
                //拿出长度参数
                ushort info_len = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);
                byte num1 = ((byte)(info_len >> 12));
                // The top nibble of the length field is a checksum over its three low nibbles: add
                // them, take the sum mod 16, negate it and keep four bits. Example: a length of
                // 0x012 gives nibbles 2+1+0=3, and -3 & 0x0F = 0xD, so a valid field reads "D012".
                // A mismatch drops out silently and leaves the bytes buffered.
                byte chk = ((byte)((~(((info_len & 0x0f) + ((info_len & 0xf0) >> 4) + ((info_len & 0xf00) >> 8)) % 16) + 1) & 0x0f));
                if (num1 != chk)
                {
                    return;
                }
                // The low 12 bits are the info length in ASCII characters, which is twice the
                // decoded byte count. A frame is 18 fixed characters plus this length: 1 start
                // byte, 12 header characters (version, address, CID1, CID2 and the 4-character
                // length), the info, a 4-character checksum and 1 end byte.
                int len = info_len & 0x0FFF;
                if (_surplusByte.Length < 18 + len)
                {
                    return;
                }
                //判断是否为桢头和桢尾
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }
                //处理接收到的数据
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }
                //拿出数据
                byte[] dbyte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, dbyte, 0, _surplusByte.Length);
                //【本次数据数组】【剩余数组】
                RecivePack _rpack = new RecivePack(0, new byte[1]);
                byte[] data1 = new byte[dbyte.Length];
                dbyte.CopyTo(data1, 0);

                if (data1.Length != 0 && data1[0] != 0)
                {
                    // The address sits at characters 3–4 and CID2 at 7–8. CID2 is stored in num,
                    // and AnalyseData treats any non-zero value there as a device-side error for
                    // write and read replies.
                    byte adr1 = ((byte)(byte.Parse(Encoding.ASCII.GetString(data1, 3, 2), NumberStyles.HexNumber)));
                    byte cid2_1 = ((byte)(byte.Parse(Encoding.ASCII.GetString(data1, 7, 2), NumberStyles.HexNumber)));

                    ushort info_len1 = ushort.Parse(Encoding.ASCII.GetString(data1, 9, 4), NumberStyles.HexNumber);
                    int len1 = info_len & 0x0FFF;
                    _rpack.adr = adr1;
                    _rpack.num = cid2_1;
                    _rpack.len = info_len1;
                    _rpack.InfoLen = len1;
                    Byte[] remainByte = new byte[1024];
                    // The info characters start at offset 13 and exclude the 5 trailing characters
                    // (checksum and end byte), hence Length - 18. Each pair of hex characters
                    // becomes one byte; for example "0CE4" decodes to 0x0C, 0xE4.
                    string aww1 = Encoding.ASCII.GetString(data1, 13, data1.Length - 18);
                    remainByte = new Byte[aww1.Length / 2];
                    for (int i = 0; i < aww1.Length / 2; i++)
                    {
                        // A pair that does not parse as hex leaves its byte at 0 instead of
                        // aborting the frame.
                        try
                        {
                            remainByte[i] = byte.Parse(aww1.Substring(2 * i, 2), NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }

                    }
                    _rpack.Bytes = remainByte;
                }

                if (_rpack.InfoLen >= 0)
                {
                    // The frame reaches the command handlers only through this message token.
                    // Whatever subscribes to "RegisterCMD" is the one that calls AnalyseData.
                    Messenger.Default.Send<RecivePack>(_rpack, "RegisterCMD");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 断开链接
        /// </summary>
        /// <returns></returns>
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
            // The port object is dropped even when closing failed, so the next Connect builds a
            // fresh one for the possibly new port name.
            _SerialPort = null;
            return result;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 when the bytes were written and -2 on an exception. It stays -1 when the
            // port is closed, and also when it was never created.
            int result = -1;
            try
            {
                // The receive buffer is emptied before every write, so the reply to this request
                // is not glued onto leftovers from an earlier exchange. This assumes one request
                // is outstanding at a time.
                _surplusByte = new byte[0];
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        _SerialPort.Write(message, 0, message.Length);
                        result = 0;
                    }
                    else
                    {
                        result = -1;
                    }
                }
            }
            catch (Exception)
            {
                result = -2;
            }
            return result;
        }
        #endregion

        #region override
        /// <summary>
        /// 获取单体、温度、电压信息信息
        /// </summary>
        /// <param name="adr">地址</param>
        /// <param name="command">PACK命令参数</param>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 1)
        {
            SendPack pack = new SendPack();
            // The pack selector is stored in the field and in the returned pack. AnalyseData later
            // reads PACKCOMMAND[0] from the reply to recognise the 0xFF selector and to match the
            // selected pack.
            PACKCOMMAND = command;
            byte address = 0x42;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        /// <summary>
        /// 获取告警信息
        /// </summary>
        /// <param name="adr">地址</param>
        /// <param name="command">PACK命令参数</param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 1)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte address = 0x44;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 获取当前PACK连接数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0x90;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 控制命令
        /// </summary>
        /// <param name="category">功能类型</param>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            PACKCOMMAND = (byte)category;
            byte address = 0x99;
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        /// <summary>
        /// 充电MOS管控制
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0x9A;
            // The device expects the inverse of the flag: true sends 0 and false sends 1. The same
            // holds for the discharge MOSFET.
            PACKCOMMAND = (byte)(MOSCtrl == true ? 0 : 1);
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 放电MOS管控制
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0x9B;
            PACKCOMMAND = (byte)(MOSCtrl == true ? 0 : 1);
            byte[] command1 = GenCommand(new byte[] { PACKCOMMAND }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 进入休眠
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0x9C;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取单体休眠参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xA0;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取历史记录
        /// </summary>
        /// <param name="adr">地址</param>
        /// <param name="No">序号</param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte address = 0xA1;
            byte[] arry = new byte[2];
            // The record number is sent as a 16-bit big-endian value; only its low 16 bits are
            // kept.
            arry[0] = (byte)(No >> 8);
            arry[1] = (byte)(No);
            byte[] command1 = GenCommand(arry, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xA4;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置单体休眠参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xA8;
            byte[] packCmd = new byte[4];
            // The sleep voltage is sent in mV and the delay unscaled, both as 16-bit big-endian
            // values. BmsCfgs[3] entries 2 and 3 belong to this command, while entries 0 and 1
            // belong to SetEqualizationParameters.
            packCmd[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            packCmd[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            packCmd[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            packCmd[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 基准电压校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // This reads the same configuration entry as CalibrationTotalVoltage. Only the command
            // code differs.
            int value = (int)Instance.SystemCfgs[0].Configs[0].SetValue;
            byte[] packCmd = new byte[] { (byte)(value >> 8), (byte)value };
            byte address = 0xA9;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 总电压校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            int value = (int)Instance.SystemCfgs[0].Configs[0].SetValue;
            byte[] packCmd = new byte[] { (byte)(value >> 8), (byte)value };
            byte address = 0xAD;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 充电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Calibration currents are sent in units of 10 (entered value / 10, truncated). For
            // example, 1500 becomes 150 = 0x00 0x96.
            int value = (int)Instance.SystemCfgs[1].Configs[0].SetValue / 10;
            byte[] packCmd = new byte[] { (byte)(value >> 8), (byte)value };
            byte address = 0xAC;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 零点电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            int value = (int)Instance.SystemCfgs[1].Configs[1].SetValue / 10;
            byte[] packCmd = new byte[] { (byte)(value >> 8), (byte)value };
            byte address = 0xAA;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 放电电流校准
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            int value = (int)Instance.SystemCfgs[1].Configs[2].SetValue / 10;
            byte[] packCmd = new byte[] { (byte)(value >> 8), (byte)value };
            byte address = 0xAB;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置电池数量
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The battery count goes out as one byte, so only 0–255 survive the cast.
            byte[] packCmd = new byte[] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte address = 0xB4;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置限流参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            int value = (int)Instance.SystemCfgs[3].Configs[0].SetValue;
            byte[] packCmd = new byte[] { (byte)(value >> 8), (byte)value };
            byte address = 0xEE;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置间歇充电容量百分比
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] packCmd = new byte[] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte address = 0xA5;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置PACK容量信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] packCmd = new byte[6];
            // Capacities are divided by 10 before sending, the same 10 mAh unit the 0xA6 reply
            // uses. Example: 100000 becomes 10000 = 0x27 0x10.
            int remainingCapacity = (int)Instance.SystemCfgs[5].Configs[0].SetValue / 10;
            int fullyCapacity = (int)Instance.SystemCfgs[5].Configs[1].SetValue / 10;
            int designCapacity = (int)Instance.SystemCfgs[5].Configs[2].SetValue / 10;
            packCmd[0] = (byte)(remainingCapacity >> 8);
            packCmd[1] = (byte)remainingCapacity;
            packCmd[2] = (byte)(fullyCapacity >> 8);
            packCmd[3] = (byte)fullyCapacity;
            packCmd[4] = (byte)(designCapacity >> 8);
            packCmd[5] = (byte)designCapacity;
            byte address = 0xA7;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取PACK容量信息
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xA6;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置循环次数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            int value = (int)Instance.SystemCfgs[6].Configs[0].SetValue;
            byte[] packCmd = new byte[] { (byte)(value >> 8), (byte)value };
            byte address = 0xBD;
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取限流参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xED;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置满充参数和电芯告警
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xAE;
            byte[] packCmd = new byte[5];
            // The full-charge voltage is sent in mV, the second value as typed in 16 bits, and the
            // third as a single byte, so values above 255 wrap.
            packCmd[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            packCmd[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            packCmd[2] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            packCmd[3] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue));
            packCmd[4] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = packCmd;
            return pack;
        }

        /// <summary>
        /// 全部参数和电芯告警
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xAF;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 获取日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xB1;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置日期时间
        /// </summary>
        /// <param name="adr">地址</param>
        /// <param name="dateTime">系统时间</param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte address = 0xB2;
            byte[] arry = new byte[6];
            // The year is sent as an offset from 2000, so only the years 2000–2255 fit the byte.
            // The other fields are sent as-is.
            arry[0] = (byte)(dateTime.Year - 2000);
            arry[1] = (byte)dateTime.Month;
            arry[2] = (byte)dateTime.Day;
            arry[3] = (byte)dateTime.Hour;
            arry[4] = (byte)dateTime.Minute;
            arry[5] = (byte)dateTime.Second;
            byte[] command1 = GenCommand(arry, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xB3;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xB5;
            byte[] packCmd = new byte[4];
            // The balancing start voltage is sent in mV; for example, 3.40 becomes 3400. The
            // voltage difference goes out as typed.
            packCmd[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            packCmd[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));
            packCmd[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            packCmd[3] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 获取均衡参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xB6;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 获取软件版本信息
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xC1;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 获取BMS产品信息
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xC2;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 设置BMS产品信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xC3;
            string BMS = Instance.SystemCfgs[7].Configs[0].SetStrValue;// 序列号1
            // The text is ASCII, zero-padded to a fixed 20 bytes. A value longer than 20 bytes
            // is cut to 20, and characters outside ASCII are sent as '?'.
            byte[] DestinationArray1 = new byte[20];
            byte[] sourceArray1 = Encoding.ASCII.GetBytes(BMS);
            Array.Copy(sourceArray1, 0, DestinationArray1, 0, Math.Min(sourceArray1.Length, DestinationArray1.Length));
            byte[] command1 = GenCommand(DestinationArray1, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xC4;
            string BMS = Instance.SystemCfgs[7].Configs[1].SetStrValue;// 序列号1
            // Same fixed 20-byte zero-padded ASCII field as the BMS product information, taken
            // from the second product-information entry.
            byte[] DestinationArray1 = new byte[20];
            byte[] sourceArray1 = Encoding.ASCII.GetBytes(BMS);
            Array.Copy(sourceArray1, 0, DestinationArray1, 0, Math.Min(sourceArray1.Length, DestinationArray1.Length));
            byte[] command1 = GenCommand(DestinationArray1, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置单体过充保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xD0;
            byte[] packCmd = new byte[8];
            // The 8-byte layout is: enable flag, warning in mV, protection in mV, recovery in mV
            // (each big-endian), then the delay in 100 ms steps. Example: 3.65 V becomes 3650 =
            // 0x0E 0x42, and 2000 ms becomes 20. Casting to int truncates, so fractional mV and
            // delays below a full 100 ms step are dropped.
            packCmd[0] = (byte)((Instance.FormCfg1[0].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            packCmd[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            packCmd[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            packCmd[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            packCmd[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            packCmd[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            packCmd[7] = (byte)(int)((double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = packCmd;
            return pack;
        }

        /// <summary>
        /// 读取单体过充保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xD1;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置单体过放保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xD2;
            byte[] packCmd = new byte[8];
            packCmd[0] = (byte)((Instance.FormCfg1[1].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            packCmd[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            packCmd[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            packCmd[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            packCmd[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            packCmd[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            packCmd[7] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = packCmd;
            return pack;
        }

        /// <summary>
        /// 读取单体过放保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xD3;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置总体过充保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xD4;
            byte[] packCmd = new byte[8];
            packCmd[0] = (byte)((Instance.FormCfg1[2].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            packCmd[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            packCmd[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            packCmd[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            packCmd[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            packCmd[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            packCmd[7] = (byte)(int)((double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = packCmd;
            return pack;
        }

        /// <summary>
        /// 读取总体过充保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xD5;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置总体过放保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xD6;
            byte[] packCmd = new byte[8];
            packCmd[0] = (byte)((Instance.FormCfg1[3].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            packCmd[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            packCmd[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            packCmd[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            packCmd[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            packCmd[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            packCmd[7] = (byte)(int)((double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取总体过放保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xD7;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置充电过流保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xD8;
            byte[] packCmd = new byte[6];
            // The layout is enable flag, warning current, protection current (16-bit big-endian,
            // whole units as typed), then the delay in 100 ms steps. BmsCfgs[0] must be the
            // charge-current group built first in GenSettingPack.
            packCmd[0] = (byte)((Instance.BmsCfgs[0].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            packCmd[2] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            packCmd[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            packCmd[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            packCmd[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取充电过流保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xD9;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置放电过流1保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xDA;
            byte[] packCmd = new byte[6];
            // BmsCfgs[2] is the discharge-current group. Entries 0–2 belong here, entries 3–4 to
            // over-current 2 and entry 5 to the short-circuit delay.
            packCmd[0] = (byte)((Instance.BmsCfgs[2].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            packCmd[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            packCmd[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            packCmd[4] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            packCmd[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取放电过流1保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xDB;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置电池高温度保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xDC;
            byte[] packCmd = new byte[13];
            packCmd[0] = (byte)((Instance.FormCfg2[0].IsEnable == true) ? 1 : 0);
            // Temperatures are sent as tenths of a kelvin with an offset of 273. For example, 45
            // °C becomes (45 + 273) * 10 = 3180 = 0x0C 0x6C, and -20 °C becomes 2530. The 13 bytes
            // are the enable flag plus two groups of warning, protection and recovery, and both
            // groups share the enable flag.
            packCmd[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273)) * 10) >> 8);
            packCmd[2] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273)) * 10));
            packCmd[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273)) * 10) >> 8);
            packCmd[4] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273)) * 10));
            packCmd[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273)) * 10) >> 8);
            packCmd[6] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273)) * 10));
            packCmd[7] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273)) * 10) >> 8);
            packCmd[8] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273)) * 10));
            packCmd[9] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273)) * 10) >> 8);
            packCmd[10] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273)) * 10));
            packCmd[11] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273)) * 10) >> 8);
            packCmd[12] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273)) * 10));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = packCmd;
            return pack;
        }

        /// <summary>
        /// 读取电池高温度保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xDD;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置电池低温度保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xDE;
            byte[] packCmd = new byte[13];
            packCmd[0] = (byte)((Instance.FormCfg2[1].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273)) * 10) >> 8);
            packCmd[2] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273)) * 10));
            packCmd[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273)) * 10) >> 8);
            packCmd[4] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273)) * 10));
            packCmd[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273)) * 10) >> 8);
            packCmd[6] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273)) * 10));
            packCmd[7] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273)) * 10) >> 8);
            packCmd[8] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273)) * 10));
            packCmd[9] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273)) * 10) >> 8);
            packCmd[10] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273)) * 10));
            packCmd[11] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273)) * 10) >> 8);
            packCmd[12] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273)) * 10));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            pack.PACKCOMMAND = packCmd;
            return pack;
        }

        /// <summary>
        /// 读取电池低温度保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xDF;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置MOSFET高温度保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xE0;
            byte[] packCmd = new byte[7];
            packCmd[0] = (byte)((Instance.FormCfg2[4].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273)) * 10) >> 8);
            packCmd[2] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273)) * 10));
            packCmd[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273)) * 10) >> 8);
            packCmd[4] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273)) * 10));
            packCmd[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273)) * 10) >> 8);
            packCmd[6] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273)) * 10));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取MOSFET高温度保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xE1;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置放电过流2保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xE2;
            byte[] packCmd = new byte[3];
            packCmd[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            packCmd[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            // The delay is sent in 25 ms steps; for example, 100 ms becomes 4. Values that are not
            // multiples of 25 are truncated down.
            packCmd[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取放电过流2保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xE3;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置短路保护延时参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xE4;
            byte[] packCmd = new byte[1];
            // The short-circuit delay uses the same 25 ms units as over-current 2. For example,
            // 300 ms becomes 12.
            packCmd[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取短路保护延时参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xE5;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置环境温度保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xE6;
            byte[] packCmd = new byte[13];
            // The ambient group writes the low-temperature row (FormCfg2[6]) before the
            // high-temperature row (FormCfg2[5]). The 0xE7 reply is read back in this same order.
            packCmd[0] = (byte)((Instance.FormCfg2[6].IsEnable == true) ? 1 : 0);
            packCmd[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273)) * 10) >> 8);
            packCmd[2] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273)) * 10));
            packCmd[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273)) * 10) >> 8);
            packCmd[4] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273)) * 10));
            packCmd[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273)) * 10) >> 8);
            packCmd[6] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273)) * 10));
            packCmd[7] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273)) * 10) >> 8);
            packCmd[8] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273)) * 10));
            packCmd[9] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273)) * 10) >> 8);
            packCmd[10] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273)) * 10));
            packCmd[11] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273)) * 10) >> 8);
            packCmd[12] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273)) * 10));
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取环境温度保护参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xE7;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 设置管家协议
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte address = 0xEC;
            byte[] packCmd = new byte[3];
            // Only mode 1 sends the selected protocols. The UI selection is a list index, and it
            // is translated into the device code through the tables built in InitMonitoringData.
            // In the RS485 table, index and code differ from position 9 onward, so the translation
            // is required. Any other mode sends 0xFF, 0xFF, 0.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                packCmd[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                packCmd[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                packCmd[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                packCmd[0] = 0xff;
                packCmd[1] = 0xff;
                packCmd[2] = 0;
            }
            byte[] command1 = GenCommand(packCmd, Instance.Adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 读取管家协议
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0xEB;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 产生参数设置UI
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // Group order fixes the BmsCfgs indices the set and read methods use: 0 charge
            // current, 1 battery parameters, 2 discharge current, 3 balancing and sleep. Within
            // each group, the entry order fixes the Configs indices.
            ObservableCollection<BMSSettingPack> BMSSettings = new ObservableCollection<BMSSettingPack>();

            #region 充电电流
            BMSSettingPack ChargeCurrentPack = new BMSSettingPack();
            ChargeCurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            ChargeCurrentPack.IsEnable = true;
            ChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            ChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            ChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            BMSSettings.Add(ChargeCurrentPack);
            #endregion

            #region 电池参数
            BMSSettingPack BatteryParameterPack = new BMSSettingPack();
            BatteryParameterPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            BatteryParameterPack.IsEnable = true;
            BatteryParameterPack.CanSetEnable = false;
            BatteryParameterPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            BatteryParameterPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            BatteryParameterPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            BMSSettings.Add(BatteryParameterPack);
            #endregion

            #region 放电电流
            BMSSettingPack DisChargeCurrentPack = new BMSSettingPack();
            DisChargeCurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            DisChargeCurrentPack.IsEnable = true;
            DisChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            DisChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            DisChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            DisChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            DisChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            DisChargeCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            BMSSettings.Add(DisChargeCurrentPack);
            #endregion

            #region 均衡休眠电压设置
            BMSSettingPack BalancedSleepVoltageSettingPack = new BMSSettingPack();
            BalancedSleepVoltageSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BalancedSleepVoltageSettingPack.IsEnable = true;
            BalancedSleepVoltageSettingPack.CanSetEnable = false;
            BalancedSleepVoltageSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            BalancedSleepVoltageSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            BalancedSleepVoltageSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            BalancedSleepVoltageSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            BMSSettings.Add(BalancedSleepVoltageSettingPack);
            #endregion

            return BMSSettings;
        }

        /// <summary>
        /// 产生表单页1UI
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // The order fixes the FormCfg1 indices: 0 single-cell over-charge, 1 single-cell
            // over-discharge, 2 total over-charge, 3 total over-discharge.
            ObservableCollection<BMSFormConfig1> FormConfig1s = new ObservableCollection<BMSFormConfig1>();

            #region 单体充过电压
            BMSFormConfig1 SingleOverChargeConfig = new BMSFormConfig1();
            SingleOverChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            SingleOverChargeConfig.MinWarnning = 2.5;
            SingleOverChargeConfig.MaxWarnning = 4.5;
            SingleOverChargeConfig.MinProtect = 2.5;
            SingleOverChargeConfig.MaxProtect = 4.5;
            SingleOverChargeConfig.MinProtectRecovery = 2.5;
            SingleOverChargeConfig.MaxProtectRecovery = 4.5;
            SingleOverChargeConfig.MinProtectDelay = 1000;
            SingleOverChargeConfig.MaxProtectDelay = 5000;
            FormConfig1s.Add(SingleOverChargeConfig);
            #endregion

            #region 单体过放电压
            BMSFormConfig1 SingleOverDisChargeConfig = new BMSFormConfig1();
            SingleOverDisChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            SingleOverDisChargeConfig.MinWarnning = 2;
            SingleOverDisChargeConfig.MaxWarnning = 3.5;
            SingleOverDisChargeConfig.MinProtect = 2;
            SingleOverDisChargeConfig.MaxProtect = 3.5;
            SingleOverDisChargeConfig.CheckMethod = true;
            SingleOverDisChargeConfig.MinProtectRecovery = 2;
            SingleOverDisChargeConfig.MaxProtectRecovery = 3.5;
            SingleOverDisChargeConfig.MinProtectDelay = 1000;
            SingleOverDisChargeConfig.MaxProtectDelay = 5000;
            FormConfig1s.Add(SingleOverDisChargeConfig);
            #endregion

            #region 总体过充保护
            BMSFormConfig1 TotalOverChargeConfig = new BMSFormConfig1();
            TotalOverChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            TotalOverChargeConfig.MinWarnning = 20;
            TotalOverChargeConfig.MaxWarnning = 65;
            TotalOverChargeConfig.MinProtect = 20;
            TotalOverChargeConfig.MaxProtect = 65;
            TotalOverChargeConfig.MinProtectRecovery = 20;
            TotalOverChargeConfig.MaxProtectRecovery = 65;
            TotalOverChargeConfig.MinProtectDelay = 1000;
            TotalOverChargeConfig.MaxProtectDelay = 5000;
            FormConfig1s.Add(TotalOverChargeConfig);
            #endregion

            #region 总体过放电压
            BMSFormConfig1 TotalOverDisChargeConfig = new BMSFormConfig1();
            TotalOverDisChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            TotalOverDisChargeConfig.MinWarnning = 15;
            TotalOverDisChargeConfig.MaxWarnning = 50;
            TotalOverDisChargeConfig.MinProtect = 15;
            TotalOverDisChargeConfig.CheckMethod = true;
            TotalOverDisChargeConfig.MaxProtect = 50;
            TotalOverDisChargeConfig.MinProtectRecovery = 15;
            TotalOverDisChargeConfig.MaxProtectRecovery = 50;
            TotalOverDisChargeConfig.MinProtectDelay = 1000;
            TotalOverDisChargeConfig.MaxProtectDelay = 5000;
            FormConfig1s.Add(TotalOverDisChargeConfig);
            #endregion

            return FormConfig1s;
        }

        /// <summary>
        /// 产生表单页2UI
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // The order fixes the FormCfg2 indices used in pairs by the temperature commands: 0/2
            // with 0xDC, 1/3 with 0xDE, 4 with 0xE0, and 6/5 with 0xE6.
            ObservableCollection<BMSFormConfig2> FormConfig2s = new ObservableCollection<BMSFormConfig2>();

            #region 充电高温度保护
            BMSFormConfig2 ChargeHighConfig = new BMSFormConfig2();
            ChargeHighConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            ChargeHighConfig.MinWarnning = 20;
            ChargeHighConfig.MaxWarnning = 100;
            ChargeHighConfig.MinProtect = 20;
            ChargeHighConfig.CheckLink = 2;
            ChargeHighConfig.MaxProtect = 100;
            ChargeHighConfig.MinProtectRecovery = 20;
            ChargeHighConfig.MaxProtectRecovery = 100;
            FormConfig2s.Add(ChargeHighConfig);
            #endregion

            #region 充电低温度保护
            BMSFormConfig2 ChargeLowConfig = new BMSFormConfig2();
            ChargeLowConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            ChargeLowConfig.MinWarnning = -35;
            ChargeLowConfig.MaxWarnning = 30;
            ChargeLowConfig.MinProtect = -35;
            ChargeLowConfig.CheckLink = 3;
            ChargeLowConfig.MaxProtect = 30;
            ChargeLowConfig.CheckMethod = true;
            ChargeLowConfig.MinProtectRecovery = -35;
            ChargeLowConfig.MaxProtectRecovery = 30;
            FormConfig2s.Add(ChargeLowConfig);
            #endregion

            #region 放电高温度保护
            BMSFormConfig2 DisChargeHighConfig = new BMSFormConfig2();
            DisChargeHighConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            DisChargeHighConfig.MinWarnning = 20;
            DisChargeHighConfig.MaxWarnning = 100;
            DisChargeHighConfig.MinProtect = 20;
            DisChargeHighConfig.CheckLink = 0;
            DisChargeHighConfig.MaxProtect = 100;
            DisChargeHighConfig.MinProtectRecovery = 20;
            DisChargeHighConfig.MaxProtectRecovery = 100;
            FormConfig2s.Add(DisChargeHighConfig);
            #endregion

            #region 放电低温度保护
            BMSFormConfig2 DisChargeLowConfig = new BMSFormConfig2();
            DisChargeLowConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            DisChargeLowConfig.MinWarnning = -35;
            DisChargeLowConfig.MaxWarnning = 30;
            DisChargeLowConfig.MinProtect = -35;
            DisChargeLowConfig.CheckMethod = true;
            DisChargeLowConfig.MaxProtect = 30;
            DisChargeLowConfig.CheckLink = 1;
            DisChargeLowConfig.MinProtectRecovery = -35;
            DisChargeLowConfig.MaxProtectRecovery = 30;
            FormConfig2s.Add(DisChargeLowConfig);
            #endregion

            #region MOS高温保护
            BMSFormConfig2 MosHighConfig = new BMSFormConfig2();
            MosHighConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            MosHighConfig.MinWarnning = 30;
            MosHighConfig.MaxWarnning = 120;
            MosHighConfig.MinProtect = 30;
            MosHighConfig.MaxProtect = 120;
            MosHighConfig.MinProtectRecovery = 30;
            MosHighConfig.MaxProtectRecovery = 120;
            FormConfig2s.Add(MosHighConfig);
            #endregion

            #region 环境高温度保护
            BMSFormConfig2 AmbientHighTemperatureConfig = new BMSFormConfig2();
            AmbientHighTemperatureConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            AmbientHighTemperatureConfig.MinWarnning = 20;
            AmbientHighTemperatureConfig.MaxWarnning = 100;
            AmbientHighTemperatureConfig.MinProtect = 20;
            AmbientHighTemperatureConfig.MaxProtect = 100;
            AmbientHighTemperatureConfig.MinProtectRecovery = 20;
            AmbientHighTemperatureConfig.MaxProtectRecovery = 100;
            FormConfig2s.Add(AmbientHighTemperatureConfig);
            #endregion

            #region 环境低温度
            BMSFormConfig2 AmbientLowTemperatureConfig = new BMSFormConfig2();
            AmbientLowTemperatureConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            AmbientLowTemperatureConfig.MinWarnning = -35;
            AmbientLowTemperatureConfig.MaxWarnning = 30;
            AmbientLowTemperatureConfig.CheckMethod = true;
            AmbientLowTemperatureConfig.MinProtect = -35;
            AmbientLowTemperatureConfig.MaxProtect = 30;
            AmbientLowTemperatureConfig.MinProtectRecovery = -35;
            AmbientLowTemperatureConfig.MaxProtectRecovery = 30;
            FormConfig2s.Add(AmbientLowTemperatureConfig);
            #endregion

            return FormConfig2s;
        }
        #endregion

        #region 处理数
        /// <summary>
        /// BMS章程2数据处理
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            bool[] bs = new bool[bytes.Length * 8];
            BitArray bits = new BitArray(bytes);
            // Only the first 16 bits are copied, so cells beyond 16 keep false in the larger
            // array.
            for (int i = 0; i < 16; i++)
            {
                bs[i] = bits[i];
            }
            return bs;
        }
        #endregion

        #region 基础数据处理，报文处理
        /// <summary>
        /// 初始化监控数据列表
        /// </summary>
        public override void InitMonitoringData()
        {
            // The 232 link talks to address 1 by default.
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
            BMSInstance.ShowProtocolSetting = false;

            // Mode is set to -1 while the lists are rebuilt and restored to 1 at the end, so bound
            // controls see a defined selection only once both lists exist.
            BMSInstance.ProtocolSetting.Mode = -1;
            // Order matters: list positions are what ProtocolSetting stores, and the Code is what
            // goes on the wire. Reordering entries changes which protocol a saved index means but
            // not what is sent for a given code.
            CANProtocolCodes = new ObservableCollection<ProtocolCode>()
            {
                new ProtocolCode("PACE_CAN", 0x00),
                new ProtocolCode("PYLON_CAN", 0x01),
                new ProtocolCode("GROWATT_CAN", 0x02),
                new ProtocolCode("VICTRON_CAN", 0x03),
                new ProtocolCode("SE_CAN", 0x04),
                new ProtocolCode("LUXPOWERTEK_CAN", 0x05),
                new ProtocolCode("SRD_CAN", 0x06),
                new ProtocolCode("SMA_CAN", 0x07),
                new ProtocolCode("GOODWE_CAN", 0x08),
                new ProtocolCode("STUDER_CAN", 0x09),
                new ProtocolCode("SHOUHANG_CAN", 0x0A),
                new ProtocolCode("PV_CAN", 0x0B),
                new ProtocolCode("JinLang_CAN", 0x0C),
                new ProtocolCode("Didu_CAN", 0x0D),
                new ProtocolCode("SenergyINV_CAN", 0x0E),
                new ProtocolCode("TBB_Lithium_CAN", 0x0F),
                new ProtocolCode("Pylon_V202_CAN", 0x10),
                new ProtocolCode("Growatt_V109_CAN", 0x11),
                new ProtocolCode("Must_V202_CAN", 0x12),
            };
            RS485ProtocolCodes = new ObservableCollection<ProtocolCode>()
            {
                new ProtocolCode("PACE_485", 0x00),
                new ProtocolCode("PYLON_485", 0x01),
                new ProtocolCode("GROWATT_485", 0x02),
                new ProtocolCode("VOLTRON_485", 0x03),
                new ProtocolCode("SE_485", 0x04),
                new ProtocolCode("PHOCOS_485", 0x05),
                new ProtocolCode("LUXPOWER_485", 0x06),
                new ProtocolCode("SOLAR_485", 0x07),
                new ProtocolCode("LITHIUM_485", 0x08),
                new ProtocolCode("LUXPOWER_v01_485", 0x0B),
                new ProtocolCode("LUXPOWER_v03_485", 0x0C),
                new ProtocolCode("WOW_485", 0x0D),
                new ProtocolCode("LEOCH485_485", 0x0E),
                new ProtocolCode("PYLON_115200_485", 0x0F),
                new ProtocolCode("VICTRONIC_v15_485", 0x10),
            };
            BMSInstance.CanProtocols = new ObservableCollection<string>();
            foreach (ProtocolCode item in CANProtocolCodes)
            {
                BMSInstance.CanProtocols.Add(item.Title);
            }
            BMSInstance.RS485Protocols = new ObservableCollection<string>();
            foreach (ProtocolCode item in RS485ProtocolCodes)
            {
                BMSInstance.RS485Protocols.Add(item.Title);
            }
            // Index 0 in both tables is code 0x00, so the defaults select the first protocol of
            // each list.
            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            BMSInstance.ProtocolSetting.Mode = 1;
        }

        /// <summary>
        /// 处理BMS数据
        /// </summary>
        /// <param name="_rpack"></param>
        public override void AnalyseData(RecivePack _rpack)
        {
            var cmd = _rpack.cmd;
            switch (cmd)
            {
                case 0x90:
                    {
                        if (_rpack.Bytes != null)
                        {
                            BMSInstance.InitPACKS(_rpack.Bytes[0]);
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }
                        break;
                    }
                case 0x42:
                    {
                        if (_rpack.Bytes != null)
                        {
                            var analogs = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                            if (analogs != null && analogs.packs[0] != null)
                            {
                                var sum = 0.0;
                                BMSInstance.CurrentAdr = _rpack.adr;
                                foreach (var item in analogs.packs[0].SingleBatteryVoltages)
                                {
                                    sum += item;
                                }
                                // This is a sanity check. The sum of the cell voltages must be
                                // within 80–120 % of the reported pack voltage, or the whole frame
                                // is rejected as corrupt. Example: with a pack voltage of 53000
                                // mV, any cell sum from 42400 to 63600 mV is accepted. A frame
                                // that fails counts toward errIndex.
                                if (sum < analogs.packs[0].PackAllVoltage * 0.8 || sum > analogs.packs[0].PackAllVoltage * 1.2)
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                                    {
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                    return;
                                }
                                // Pack voltage arrives in mV and current in units of 10 mA. For
                                // example, 53120 shows as 53.12 V, and -1550 shows as -15.50 A
                                // (negative means discharging, as NomalDisChargeCurrent below
                                // relies on).
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = analogs.packs[0].PackAllVoltage / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = analogs.packs[0].PackCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = analogs.packs[0].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = analogs.packs[0].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = analogs.packs[0].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = analogs.packs[0].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = analogs.packs[0].PackFullyCapacity;

                                if (analogs.packs[0].BatteryNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            // The per-cell alarm and balancing flags are copied
                                            // from the old list before it is cleared. They come
                                            // only from the 0x44 reply, and rebuilding the list
                                            // from a 0x42 reply would otherwise reset them to
                                            // normal/false until the next alarm poll.
                                            var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            var states = new ObservableCollection<bool>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                alarms.Add(item.Alarm);
                                                states.Add(item.IsBalanced);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < analogs.packs[0].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analogs.packs[0].SingleBatteryVoltages[i], i < alarms.Count ? alarms[i] : PACKData.AlarmEnum.Nomal, i < states.Count ? states[i] : false));
                                            }

                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < analogs.packs[0].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, analogs.packs[0].SingleBatteryVoltages[i]));
                                            }
                                        }
                                    });
                                    // Max, min and their 1-based positions are taken from the raw
                                    // array, not from the UI list. The UI list is filled
                                    // asynchronously on the dispatcher and may not be updated yet.
                                    // When two cells share the extreme value, the first one wins.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = analogs.packs[0].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = analogs.packs[0].SingleBatteryVoltages.Min();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(analogs.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(analogs.packs[0].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }
                                if (analogs.packs[0].TemperatureNum > 0)
                                {
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            var alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < analogs.packs[0].TemperatureNum; i++)
                                            {
                                                // The device sends the cell sensors first, then the
                                                // MOS sensor, then the ambient sensor as the last
                                                // two entries. Values are tenths of a kelvin with
                                                // 273.0 as the offset; for example, 2980 becomes
                                                // (2980 - 2730) * 0.1 = 25.0 °C.
                                                if (i < analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(),
                                                    Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.Nomal));
                                                }
                                                //MOS温度
                                                else if (i == analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),
                                                    Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.Nomal));
                                                }
                                                //环境温度
                                                else if (i == analogs.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),
                                                    Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1), i < alarms.Count() ? alarms[i] : PACKData.AlarmEnum.Nomal));
                                                }
                                            }

                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < analogs.packs[0].TemperatureNum; i++)
                                            {
                                                if (i < analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(),
                                                    Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                //MOS温度
                                                else if (i == analogs.packs[0].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),
                                                    Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                //环境温度
                                                else if (i == analogs.packs[0].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),
                                                    Math.Round((analogs.packs[0].Temperatures[i] - 2730) * 0.1, 1)));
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
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                                {
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                        break;
                    }
                case 0x44:
                    {
                        if (_rpack.Bytes != null)
                        {
                            try
                            {
                                var alarms = new PACKAlarms(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                                if (alarms != null && alarms.packs[0] != null)
                                {
                                    BMSInstance.VAlarm = alarms.packs[0].PACKAllVoltage;
                                    // The two balancing status bytes become 16 flags, with bit 0
                                    // of the first byte being cell 1.
                                    var balanceds = BalancedStatus2Array(new byte[] { alarms.packs[0].EqualisationStates1, alarms.packs[0].EqualisationStates2 });
                                    // Alarms are applied only when the counts match the lists
                                    // built from the last 0x42 reply. Until a 0x42 reply has been
                                    // processed, the alarm reply changes nothing on the cells.
                                    if (alarms.packs[0].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == alarms.packs[0].SingleBatteryAlarms.Length)
                                    {
                                        for (int i = 0; i < alarms.packs[0].SingleBatteryAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = alarms.packs[0].SingleBatteryAlarms[i];
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = balanceds[i];
                                        }
                                    }
                                    if (alarms.packs[0].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == alarms.packs[0].TemperatureAlarms.Length)
                                    {
                                        for (int i = 0; i < alarms.packs[0].TemperatureAlarms.Length; i++)
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = alarms.packs[0].TemperatureAlarms[i];
                                        }
                                    }
                                    // Full charge is bit 7 of ProtectStates2. GetProtectStr only
                                    // reads bits 0–6 of that byte, so this bit never shows up as a
                                    // protection.
                                    BMSInstance.PackStates.FullyCharge = ((alarms.packs[0].ProtectStates2 & 0x80) == 0x80);
                                    BMSInstance.PackStates.UpdateChargeMOSState((alarms.packs[0].InstructionsStates & 0x02) == 0x02);
                                    BMSInstance.PackStates.UpdateDisChargeMOSState((alarms.packs[0].InstructionsStates & 0x04) == 0x04);
                                    BMSInstance.PackStates.Heater = ((alarms.packs[0].InstructionsStates & 0x80) == 0x80);
                                    BMSInstance.PackStates.ACin = ((alarms.packs[0].InstructionsStates & 0x20) == 0x20);
                                    BMSInstance.PackStates.Limit = ((alarms.packs[0].InstructionsStates & 0x01) == 0x01);
                                    BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                    BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;
                                    // For LED alarm and current limit, a set bit means disabled,
                                    // so the flag is inverted. For the beeper, a set bit means
                                    // enabled.
                                    BMSInstance.PackStates.UpdateLEDAlarmEnable(((alarms.packs[0].ControlStates & 0x20) == 0x20) == false);
                                    BMSInstance.PackStates.UpdateLimitEnable(((alarms.packs[0].ControlStates & 0x10) == 0x10) == false);
                                    BMSInstance.PackStates.UpdateBeepAlarmEnable((alarms.packs[0].ControlStates & 0x01) == 0x01);
                                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(alarms.packs[0].ErrStates);
                                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(alarms.packs[0].ProtectStates1, alarms.packs[0].ProtectStates2, alarms.packs[0].InstructionsStates);
                                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarms.packs[0].AlarmStates1, alarms.packs[0].AlarmStates2);
                                    BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                    BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                    if (BMSInstance.ParallerMonitoringEnable)
                                    {
                                        // A history row is recorded when polling is off, when
                                        // polling has moved to a pack other than the one recorded
                                        // last, or when only one pack exists. The next check also
                                        // requires that the reply belongs to the selected pack.
                                        if (!BMSInstance.IsPolling || (((BMSInstance.SelectPack != pack && BMSInstance.IsPolling)) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)))
                                        {
                                            if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                            {
                                                pack = BMSInstance.SelectPack;
                                                TaskManager TaskManagerNew = SimpleIoc.Default.GetInstance<TaskManager>();
                                                if (!TaskManagerNew.GenedColumn)
                                                {
                                                    Messenger.Default.Send<object>(new object(), "GenColumn");
                                                    TaskManagerNew.GenedColumn = true;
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
                                                    // The database table is created once per session,
                                                    // and its name is the start time to the second. Its
                                                    // column count is fixed by the first row, so a later
                                                    // change in cell or sensor count does not resize it.
                                                    if (!TaskManagerNew.CreatedTable)
                                                    {
                                                        TaskManagerNew.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                        TaskManagerNew.CreateTable(data.SingleBMSVoltages.Count(), data.Temperatures.Count());
                                                        TaskManagerNew.CreatedTable = true;
                                                    }
                                                    TaskManagerNew.InsertData(data);
                                                }
                                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                {
                                                    BMSInstance.SinglePackDatas.Add(data);
                                                    Messenger.Default.Send<Object>(new Object(), "ScrollLast");
                                                });
                                            }
                                        }
                                    }
                                    SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                    SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                }
                                else
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                                    {
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log == true)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex++;
                            }
                        }
                        break;
                    }
                case 0xC1:
                    {
                        // The software version is accepted only as a 20-byte ASCII field, with
                        // padding and spaces removed.
                        if(_rpack.Bytes!=null && _rpack.Bytes.Length ==20)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            var softWareVersion = Encoding.ASCII.GetString(_rpack.Bytes, 0, 20)?.Replace("\0", "")?.Replace(" ", "");
                            BMSInstance.SoftWareVersion = softWareVersion;
                        }
                    }break;
                case 0xC2:
                    {
                        // Only a reply of exactly 40 bytes (two 20-byte text fields) is accepted.
                        // Any other length is ignored without updating communication state.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length==20+20)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // InfoLen is in characters, so half of it is the byte count. The first
                            // 20 bytes are BMS information and the rest is PACK information. NUL
                            // padding and spaces are removed from both.
                            int len2 = _rpack.InfoLen/2;
                            var item11 = new byte[20];
                            bool hasTextOn12 = false;
                            int len3 = len2 - 20;
                            var item12 = new byte[len3];
                            string item13 = string.Empty;
                            string item14 = string.Empty;
                            for (int i = 0; i < len2; i++)
                            {
                                if (i <= 20 - 1)
                                {
                                    string BMS = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    item13 += BMS;
                                }
                                else
                                {
                                    hasTextOn12 = true;
                                    if (i - 20 < len3)
                                    {
                                        string PACK = Encoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        item14 += PACK;
                                    }
                                }
                            }
                            item13 = item13.Replace("\0", "")?.Replace(" ", "");
                            if (hasTextOn12)
                            {
                                item14 = item14.Replace("\0", "")?.Replace(" ", "");
                                BMSInstance.PACKInfo = item14;
                            }
                            BMSInstance.BMSInfo = item13;
                        }
                        break;
                    }
                case 0xA1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // An empty history reply means there are no more records. It ends
                            // board-record reading and resumes normal polling. A parse failure
                            // below ends it the same way.
                            if (_rpack.Bytes.Length == 0)
                            {
                                TaskManager TaskManagerNew = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                TaskManagerNew.ContinuePolling(true);
                                break;
                            }
                            try
                            {
                                byte[] datas = _rpack.Bytes;
                                var data = new SinglePackData();
                                data.PackNo = BMSInstance.SelectPack;
                                int num = 0;
                                string dataTime = String.Empty;
                                // History record layout: 6 date/time bytes (year offset from
                                // 2000), a cell count, then 2 bytes per cell in mV, a sensor
                                // count, then 2 bytes per sensor in tenths of a kelvin, then
                                // current, total voltage, remaining capacity and full capacity as
                                // 16-bit big-endian values, then 6 status bytes.
                                dataTime += (datas[num++] + 2000).ToString();
                                dataTime += "-";
                                dataTime += datas[num++].ToString();
                                dataTime += "-";
                                dataTime += datas[num++].ToString();
                                dataTime += " ";
                                dataTime += datas[num++].ToString();
                                dataTime += ":";
                                dataTime += datas[num++].ToString();
                                dataTime += ":";
                                dataTime += datas[num++].ToString();
                                data.DataTime = dataTime;
                                data.Index = BMSInstance.BoardData.Count() + 1;
                                int cellNum = datas[num++];
                                for (int i = 0; i < cellNum; i++)
                                {
                                    data.SingleBMSVoltages.Add((double)((datas[num++] << 8) + datas[num++]));
                                }
                                int temNum = datas[num++];
                                for (int i = 0; i < temNum; i++)
                                {
                                    double temp = (((datas[num++] << 8) + datas[num++]) - 2730) / 10.0;
                                    data.Temperatures.Add(temp);
                                }
                                // Current is signed in units of 10 mA, total voltage is unsigned
                                // in mV, and capacities are in units of 10 mAh. For example, raw
                                // 0xFF9C is -100, which becomes -1.00 A.
                                data.Current = (short)((datas[num++] << 8) + datas[num++]) / 100.0;
                                data.TotalVoltage = (UInt16)((datas[num++] << 8) + datas[num++]) / 1000.0;
                                data.RemainingCapacity = (UInt16)((datas[num++] << 8) + datas[num++]) * 10;
                                data.FullCapacity = (UInt16)((datas[num++] << 8) + datas[num++]) * 10;

                                // SOC is derived from the two capacities and clamped to 0–100.
                                // Example: 9000 remaining out of 10000 full gives 90. When full
                                // capacity is 0, the division yields infinity or NaN; infinity is
                                // clamped to 100, while NaN passes both checks unchanged.
                                var soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100, 0);
                                if (soc > 100)
                                {
                                    soc = 100;
                                }
                                if (soc < 0)
                                {
                                    soc = 0;
                                }
                                data.SOC = soc;
                                var ProtectStates1 = datas[num++];
                                var ProtectStates2 = datas[num++];
                                var ErrStates = datas[num++];
                                var AlarmStates1 = datas[num++];
                                var AlarmStates2 = datas[num++];
                                var InstructionsStates = datas[num++];
                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                                data.ErrMsg = GetFaultStr(ErrStates);
                                data.ProtectMsg = GetProtectStr(ProtectStates1, ProtectStates2, InstructionsStates);
                                data.WarnningMsg = GetAlarmStr(AlarmStates1, AlarmStates2);

                                if (!BMSInstance.isGenedSaveRecordsCloumn)
                                {
                                    Messenger.Default.Send(new DynamicBMSTEM(data.SingleBMSVoltages.Count(), data.Temperatures.Count())
                                   , "GenBoardColumn");
                                }

                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    BMSInstance.BoardData.Add(data);
                                    Messenger.Default.Send<Object>(new Object(), "ScrollLast1");
                                });
                            }
                            catch (Exception)
                            {
                                TaskManager TaskManagerNew = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                TaskManagerNew.ContinuePolling(true);
                            }
                        }
                        else
                        {
                            TaskManager TaskManagerNew = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            TaskManagerNew.ContinuePolling(true);
                            break;
                        }
                        break;
                    }
                case 0xB1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            string time = string.Empty;
                            time += (data[0] + 2000).ToString();
                            time += "-";
                            time += data[1].ToString("D2");
                            time += "-";
                            time += data[2].ToString("D2");
                            time += " ";
                            time += data[3].ToString("D2");
                            time += ":";
                            time += data[4].ToString("D2");
                            time += ":";
                            time += data[5].ToString("D2");
                            BMSInstance.BMSTime = time;
                            // The device clock is shown zero-padded, with the year sent as an
                            // offset from 2000. Example: bytes 24,3,5,9,7,0 read as 2024-03-05
                            // 09:07:00.
                            Task.Factory.StartNew(() => { BMSInstance.ShowSuccess = true; Thread.Sleep(1000); BMSInstance.ShowSuccess = false; });
                        }
                        break;
                    }
                case 0xD0:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            // The (n/15) labels mirror the step numbers in SetParamSetting and
                            // GetParamSetting. If steps are added or reordered there, the labels
                            // here must change too.
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(1/15)";
                        }
                        break;
                    }
                case 0xD1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(1/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg1[0].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            // Voltage thresholds come back in mV and are shown in volts rounded to
                            // 2 decimals; for example, 3650 becomes 3.65. The delay byte counts
                            // 100 ms steps; for example, 10 becomes 1000.
                            BMSInstance.FormCfg1[0].SetWarnningValue(Math.Round((Warnning / 1000.0), 2).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[0].SetProtectValue(Math.Round((Protect / 1000.0), 2).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(Math.Round((ProtectionRecovery / 1000.0), 2).ToString());
                            var ProtectionDelay = data[num++];
                            BMSInstance.FormCfg1[0].SetProtectionDelayValue((ProtectionDelay * 100).ToString());
                        }
                        break;
                    }
                case 0xA0:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(13/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            var StartUpVoltage = (UInt16)((data[num++] << 8) + data[num++]);
                            // The sleep voltage arrives in mV and is shown in volts; the second
                            // value passes through unscaled.
                            BMSInstance.BmsCfgs[3].Configs[2].SetValue(StartUpVoltage / 1000.0);
                            var StartUpVoltageDiff = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[3].Configs[3].SetValue(StartUpVoltageDiff);
                        }
                        break;
                    }
                case 0xB6:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(12/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            var StartUpVoltage = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[3].Configs[0].SetValue(StartUpVoltage / 1000.0);
                            var StartUpVoltageDiff = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[3].Configs[1].SetValue(StartUpVoltageDiff);

                        }
                        break;
                    }
                case 0xEB:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            // A valid reply is exactly 3 bytes: CAN code, RS485 code, mode. Codes
                            // are mapped back to list positions because the UI binds by index. An
                            // unknown code leaves the previous selection unchanged. Any other
                            // length marks all three as unknown (-1).
                            if (data.Length == 3)
                            {
                                var protocolCAN = data[num++];
                                var protocol485 = data[num++];
                                BMSInstance.ProtocolSetting.Mode = data[num++];
                                for (int i = 0; i < CANProtocolCodes.Count(); i++)
                                {
                                    if (CANProtocolCodes[i].Code == protocolCAN)
                                    {
                                        BMSInstance.ProtocolSetting.CanProtocol = i;
                                    }
                                }
                                for (int i = 0; i < RS485ProtocolCodes.Count(); i++)
                                {
                                    if (RS485ProtocolCodes[i].Code == protocol485)
                                    {
                                        BMSInstance.ProtocolSetting.RS485Protocol = i;
                                    }
                                }


                            }
                            else
                            {
                                BMSInstance.ProtocolSetting.CanProtocol = -1;
                                BMSInstance.ProtocolSetting.RS485Protocol = -1;
                                BMSInstance.ProtocolSetting.Mode = -1;
                            }
                        }
                        break;
                    }
                case 0xD2:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(2/15)";
                        }
                        break;
                    }
                case 0xD3:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(2/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg1[1].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[1].SetWarnningValue(Math.Round((Warnning / 1000.0), 2).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[1].SetProtectValue(Math.Round((Protect / 1000.0), 2).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(Math.Round((ProtectionRecovery / 1000.0), 2).ToString());
                            var ProtectionDelay = data[num++];
                            BMSInstance.FormCfg1[1].SetProtectionDelayValue((ProtectionDelay * 100).ToString());
                        }
                        break;
                    }
                case 0xD4:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(4/15)";
                        }
                        break;
                    }
                case 0xD5:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(4/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg1[2].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[2].SetWarnningValue(Math.Round((Warnning / 1000.0), 2).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[2].SetProtectValue(Math.Round((Protect / 1000.0), 2).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(Math.Round((ProtectionRecovery / 1000.0), 2).ToString());
                            var ProtectionDelay = data[num++];
                            BMSInstance.FormCfg1[2].SetProtectionDelayValue((ProtectionDelay * 100).ToString());
                        }
                        break;
                    }
                case 0xD6:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(3/15)";
                        }
                        break;
                    }
                case 0xD7:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg1[3].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[3].SetWarnningValue(Math.Round((Warnning / 1000.0), 2).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[3].SetProtectValue(Math.Round((Protect / 1000.0), 2).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(Math.Round((ProtectionRecovery / 1000.0), 2).ToString());
                            var ProtectionDelay = data[num++];
                            BMSInstance.FormCfg1[3].SetProtectionDelayValue((ProtectionDelay * 100).ToString());
                        }
                        break;
                    }
                case 0xD8:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(5/15)";
                        }
                        break;
                    }
                case 0xD9:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(5/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.BmsCfgs[0].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            // Charge current thresholds are sent as whole amps with no scaling,
                            // and the delay is in 100 ms steps.
                            BMSInstance.BmsCfgs[0].Configs[0].SetValue(Warnning);
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[0].Configs[1].SetValue(Protect);
                            var ProtectionDelay = data[num++];
                            BMSInstance.BmsCfgs[0].Configs[2].SetValue((ProtectionDelay * 100));
                        }
                        break;
                    }
                case 0xDA:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(6/15)";
                        }
                        break;
                    }
                case 0xDB:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(6/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.BmsCfgs[2].IsEnable = (data[num++] != 0);
                            // Discharge current thresholds are read as signed 16-bit values and
                            // shown as their magnitude. For example, 0xFF38 reads as -200, which
                            // is shown as 200. The write path sends the entered positive value.
                            var Warnning = (Int16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(Warnning));
                            var Protect = (Int16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(Protect));
                            var ProtectionDelay = data[num++];
                            BMSInstance.BmsCfgs[2].Configs[2].SetValue((ProtectionDelay * 100));
                        }
                        break;
                    }
                case 0xDC:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(9/15)";
                        }
                        break;
                    }
                case 0xDD:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(9/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg2[0].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            // Temperature thresholds come back in tenths of a kelvin with 273 as
                            // the offset. For example, 3180 becomes 318.0 - 273 = 45 °C. This is
                            // the inverse of the encoding in the temperature set methods.
                            BMSInstance.FormCfg2[0].SetWarnningValue(((Math.Round((Warnning / 10.0), 2)) - 273).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[0].SetProtectValue(((Math.Round((Protect / 10.0), 2)) - 273).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue(((Math.Round((ProtectionRecovery / 10.0), 2)) - 273).ToString());
                            // One reply carries two form rows that share one enable flag: battery
                            // high temperature covers FormCfg2[0] and then FormCfg2[2]. Their
                            // order in the data must match the order used in
                            // SetBatteryHighTemperatureParameters.
                            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                            var Warnning1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[2].SetWarnningValue(((Math.Round((Warnning1 / 10.0), 2)) - 273).ToString());
                            var Protect1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[2].SetProtectValue(((Math.Round((Protect1 / 10.0), 2)) - 273).ToString());
                            var ProtectionRecovery1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue(((Math.Round((ProtectionRecovery1 / 10.0), 2)) - 273).ToString());
                        }
                        break;
                    }
                case 0xDE:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(10/15)";
                        }
                        break;
                    }
                case 0xDF:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(10/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg2[1].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[1].SetWarnningValue(((Math.Round((Warnning / 10.0), 2)) - 273).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[1].SetProtectValue(((Math.Round((Protect / 10.0), 2)) - 273).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue(((Math.Round((ProtectionRecovery / 10.0), 2)) - 273).ToString());
                            // The low-temperature reply covers FormCfg2[1] and then FormCfg2[3],
                            // with a shared enable flag, mirroring
                            // SetBatteryLowTemperatureParameters.
                            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                            var Warnning1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[3].SetWarnningValue(((Math.Round((Warnning1 / 10.0), 2)) - 273).ToString());
                            var Protect1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[3].SetProtectValue(((Math.Round((Protect1 / 10.0), 2)) - 273).ToString());
                            var ProtectionRecovery1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue(((Math.Round((ProtectionRecovery1 / 10.0), 2)) - 273).ToString());
                        }
                        break;
                    }
                case 0xE0:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(14/15)";
                        }
                        break;
                    }
                case 0xE1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(14/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg2[4].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[4].SetWarnningValue(((Math.Round((Warnning / 10.0), 2)) - 273).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[4].SetProtectValue(((Math.Round((Protect / 10.0), 2)) - 273).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue(((Math.Round((ProtectionRecovery / 10.0), 2)) - 273).ToString());
                        }
                        break;
                    }
                case 0xE6:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // The ambient reply is the last step of both the write sequence and
                            // the read sequence. Because of that, it turns off the busy indicator
                            // and clears the progress text. A step appended after it would leave
                            // the indicator off early.
                            BMSInstance.ShowExecuting = false;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = string.Empty;
                        }
                        break;
                    }
                case 0xE7:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            BMSInstance.ShowExecuting = false;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = string.Empty;
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            BMSInstance.FormCfg2[6].IsEnable = (data[num++] != 0);
                            var Warnning = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[6].SetWarnningValue(((Math.Round((Warnning / 10.0), 2)) - 273).ToString());
                            var Protect = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[6].SetProtectValue(((Math.Round((Protect / 10.0), 2)) - 273).ToString());
                            var ProtectionRecovery = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue(((Math.Round((ProtectionRecovery / 10.0), 2)) - 273).ToString());
                            // The ambient reply carries FormCfg2[6] first and FormCfg2[5] second.
                            // This is the same reversed order that SetAmbientTemperatureParameters
                            // writes.
                            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                            var Warnning1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[5].SetWarnningValue(((Math.Round((Warnning1 / 10.0), 2)) - 273).ToString());
                            var Protect1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[5].SetProtectValue(((Math.Round((Protect1 / 10.0), 2)) - 273).ToString());
                            var ProtectionRecovery1 = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue(((Math.Round((ProtectionRecovery1 / 10.0), 2)) - 273).ToString());
                        }
                        break;
                    }
                case 0xA6:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            var RemainingCapacity = (UInt16)((data[num++] << 8) + data[num++]);
                            // Capacities arrive in units of 10 mAh. For example, 1000 is shown as
                            // 10000. SetPACKCapacityInfo divides by 10 again before writing.
                            BMSInstance.SystemCfgs[5].Configs[0].SetValue = RemainingCapacity * 10;
                            var FullyCapacity = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.SystemCfgs[5].Configs[1].SetValue = FullyCapacity * 10;
                            var DesignCapacity = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.SystemCfgs[5].Configs[2].SetValue = DesignCapacity * 10;
                            Task.Factory.StartNew(() => { BMSInstance.ShowSuccess = true; Thread.Sleep(1000); BMSInstance.ShowSuccess = false; });
                        }
                        break;
                    }
                case 0xED:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            var curLimitPara = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = curLimitPara;
                            Task.Factory.StartNew(() => { BMSInstance.ShowSuccess = true; Thread.Sleep(1000); BMSInstance.ShowSuccess = false; });
                        }
                        break;
                    }
                case 0xB5:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(12/15)";
                        }
                        break;
                    }
                case 0xAE:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(8/15)";
                        }
                        break;
                    }
                case 0xAF:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(8/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            var StartUpVoltage = (UInt16)((data[num++] << 8) + data[num++]);
                            // The full-charge voltage arrives in mV and is shown in volts. The
                            // remaining two fields pass through unscaled.
                            BMSInstance.BmsCfgs[1].Configs[0].SetValue(StartUpVoltage / 1000.0);
                            var StartUpVoltageDiff = (UInt16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[1].Configs[1].SetValue(StartUpVoltageDiff);
                            var Balanced = (data[num++]);
                            BMSInstance.BmsCfgs[1].Configs[2].SetValue(Balanced);
                        }
                        break;
                    }
                case 0xA8:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(13/15)";
                        }
                        break;
                    }
                case 0xE2:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(7/15)";
                        }
                        break;
                    }
                case 0xE3:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(7/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            // Same signed-to-magnitude handling as the discharge over-current 1
                            // reply. The delay byte counts 25 ms steps; for example, 4 means 100
                            // ms.
                            var Warnning = (Int16)((data[num++] << 8) + data[num++]);
                            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(Warnning));
                            var ProtectionDelay = data[num++];
                            BMSInstance.BmsCfgs[2].Configs[4].SetValue((ProtectionDelay * 25));
                        }
                        break;
                    }
                case 0xE4:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(11/15)";
                        }
                        break;
                    }
                case 0xE5:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            if (_rpack.num != 0x00)
                            {
                                Task.Factory.StartNew(() => { BMSInstance.ShowExecuting = false; BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                            }
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(11/15)";
                            byte[] data = _rpack.Bytes;
                            int num = 0;
                            // The short-circuit delay byte also counts 25 ms steps, which matches
                            // the division by 25 in SetShortCircuitDelayParameters.
                            var ProtectionDelay = data[num];
                            BMSInstance.BmsCfgs[2].Configs[5].SetValue((ProtectionDelay * 25));
                        }
                        break;
                    }
                default:
                    if (_rpack.Bytes != null)
                    {
                        // Every command without its own case lands here, so any reply with
                        // non-zero CID2 flashes the error indicator for 2 s. Only a success
                        // refreshes the communication state.
                        if (_rpack.num != 0x00)
                        {
                            Task.Factory.StartNew(() => { BMSInstance.ShowErr = true; Thread.Sleep(2000); BMSInstance.ShowErr = false; });
                        }
                        else
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            Task.Factory.StartNew(() => { BMSInstance.ShowSuccess = true; Thread.Sleep(1000); BMSInstance.ShowSuccess = false; });
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // The group order fixes the SystemCfgs indices: 0 voltage, 1 current (charge, zero,
            // discharge), 2 battery count, 3 start-up current and limit, 4 intermittent charge, 5
            // capacity, 6 cycles, 7 product information.
            ObservableCollection<SystemSettingPack> _SystemSettingPacks = new ObservableCollection<SystemSettingPack>();

            #region 电压
            SystemSettingPack VoltagePack = new SystemSettingPack(BMSInstance);
            VoltagePack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig TotalVoltageConfig = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance) { IsTextBox = true });
            TotalVoltageConfig.CanCalibration = true;
            TotalVoltageConfig.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused around the one-off command so its request does not
                        // interleave with polling traffic. The work runs off the UI thread, and
                        // nothing is sent unless the link is connected.
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            VoltagePack.Configs.Add(TotalVoltageConfig);
            _SystemSettingPacks.Add(VoltagePack);
            #endregion

            #region 电流
            SystemSettingPack CurrentPack = new SystemSettingPack(BMSInstance);
            CurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig ChargeCurrentConfig = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true });
            ChargeCurrentConfig.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            ChargeCurrentConfig.CanReset = true;
            ChargeCurrentConfig.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reset means sending a calibration value of 0 through the normal
                        // calibration command. The stored setting is overwritten before sending.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack sendPack = communicationLink.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            CurrentPack.Configs.Add(ChargeCurrentConfig);
            SystemConfig Config1 = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true });
            Config1.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            CurrentPack.Configs.Add(Config1);
            SystemConfig DisChargeCurrentConfig = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance) { CanCalibration = true, IsTextBox = true });
            DisChargeCurrentConfig.Calibration = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            DisChargeCurrentConfig.CanReset = true;
            DisChargeCurrentConfig.Reset = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack sendPack = communicationLink.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            CurrentPack.Configs.Add(DisChargeCurrentConfig);
            _SystemSettingPacks.Add(CurrentPack);
            #endregion

            #region BMS数量设置
            SystemSettingPack BMSNumSetting = new SystemSettingPack(BMSInstance);
            BMSNumSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig BatteryNumConfig = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance) { IsTextBox = true });
            BatteryNumConfig.CanWrite = true;
            BatteryNumConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            BMSNumSetting.Configs.Add(BatteryNumConfig);
            _SystemSettingPacks.Add(BMSNumSetting);
            #endregion

            #region 启动电流设置
            SystemSettingPack StartUpCurrentPack = new SystemSettingPack(BMSInstance);
            StartUpCurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig SystemConfig = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance));
            SystemConfig.SetItemSource(1, 1, 230);
            SystemConfig.CanWrite = true;
            SystemConfig.IsTextBox = true;
            SystemConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            SystemConfig.CanRead = true;
            SystemConfig.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.ReadCurrentLimitParameters(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            StartUpCurrentPack.Configs.Add(SystemConfig);
            SystemConfig _LimitGear = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance));
            _LimitGear.SetItemSource(5, 1, 100);
            _LimitGear.IsCheckBox = true;
            _LimitGear.CanWrite = true;
            _LimitGear.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The checkbox state chooses between the enable and disable limit commands
                        // for the selected pack.
                        SendPack sendPack = communicationLink.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.限流开启 : ControlCategory.限流关闭, bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            StartUpCurrentPack.Configs.Add(_LimitGear);
            _SystemSettingPacks.Add(StartUpCurrentPack);
            #endregion

            #region 间歇充电
            SystemSettingPack IntermitentPack = new SystemSettingPack(BMSInstance);
            IntermitentPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig IntermitentConfig = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance));
            IntermitentConfig.SetItemSource(75, 1, 96);
            IntermitentConfig.CanWrite = true;
            IntermitentConfig.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            IntermitentPack.Configs.Add(IntermitentConfig);
            _SystemSettingPacks.Add(IntermitentPack);
            #endregion

            #region 电量
            SystemSettingPack Electricity = new SystemSettingPack(BMSInstance);
            Electricity.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            SystemConfig RemainingCapacity = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance) { IsTextBox = true });
            Electricity.Configs.Add(RemainingCapacity);
            SystemConfig FullyCapacity = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance) { IsTextBox = true });
            Electricity.Configs.Add(FullyCapacity);
            SystemConfig DesignCapacity = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance) { IsTextBox = true });
            Electricity.Configs.Add(DesignCapacity);
            Electricity.HasRead = true;
            Electricity.HasWrite = true;
            Electricity.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.SetPACKCapacityInfo(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            Electricity.Read = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.GetPACKCapacityInfo(bms.SelectPack);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            _SystemSettingPacks.Add(Electricity);
            #endregion

            #region 循环
            SystemSettingPack Cycle = new SystemSettingPack(BMSInstance);
            Cycle.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig CycleTimes = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance));
            CycleTimes.SetItemSource(0, 1, 65535);
            CycleTimes.IsTextBox = true;
            CycleTimes.CanWrite = true;
            CycleTimes.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // Only counts from 0 to 65534 are sent; any other value is dropped without
                // feedback.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            SendPack sendPack = communicationLink.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(sendPack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            }, false);
            Cycle.Configs.Add(CycleTimes);
            _SystemSettingPacks.Add(Cycle);
            #endregion

            #region 产品信息
            SystemSettingPack ProductInfo = new SystemSettingPack(BMSInstance);
            ProductInfo.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig BMSInstances = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox=true });
            BMSInstances.CanWrite = true;
            BMSInstances.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            ProductInfo.Configs.Add(BMSInstances);
            SystemConfig PACK = (new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance) { IsText = true, IsTextBox = true });
            PACK.CanWrite = true;
            PACK.CanWrite = true;
            PACK.Write = new RelayCommand(() =>
            {
                BMS bms = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack sendPack = communicationLink.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(sendPack);
                        taskManager.ContinuePolling(true);
                    });

                }
            }, false);
            ProductInfo.Configs.Add(PACK);
            _SystemSettingPacks.Add(ProductInfo);
            #endregion
            return _SystemSettingPacks;
        }

        #region 系统参数和公共参数设置
        /// <summary>
        /// 系统参数设置
        /// </summary>
        public override void SetParamSetting()
        {
            // Writes are queued in a fixed order, and each reply handler labels its progress by
            // that order. The ambient step must stay last because its reply ends the progress
            // display.
            TaskManager TaskManagerNew = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            //0
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            //1
            SendPack SendPack = SetSingleOverChargeParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack);
            //2
            SendPack SendPack2 = SetSingleOverDisChargeParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack2);
            //3
            SendPack SendPack3 = SetTotalOverChargeParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack3);
            //4
            SendPack SendPack4 = SetTotalOverDisChargeParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack4);
            //5
            SendPack SendPack5 = SetChargeOverCurrentParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack5);
            //6
            SendPack SendPack6 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack6);
            //7
            SendPack SendPack7 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack7);
            //8
            SendPack SendPack8 = SetFullParametersAndBatteryAlarm(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack8);
            //9
            SendPack SendPack9 = SetBatteryHighTemperatureParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack9);
            //10
            SendPack SendPack10 = SetBatteryLowTemperatureParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack10);
            //11
            SendPack SendPack11 = SetShortCircuitDelayParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack11);
            //12
            SendPack SendPack12 = SetEqualizationParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack12);
            //13
            SendPack SendPack13 = SetSingleHibernateParameter(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack13);
            //14
            SendPack SendPack14 = SetMOSFETHighTemperatureParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack14);
            //15
            SendPack SendPack15 = SetAmbientTemperatureParameters(BMSInstance);
            TaskManagerNew.Transfer_Enqueue(SendPack15);
        }
        #endregion

        #region 系统参数和公共参数读取
        /// <summary>
        /// 系统参数读取
        /// </summary>
        public override void GetParamSetting()
        {
            // The reads are queued in the same step order as the writes, except that steps 3 and 4
            // read total over-discharge before total over-charge; their reply labels match this
            // order. The ambient read is again last and clears the status.
            TaskManager TaskManagerNew = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            //0
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            //1
            SendPack SendPack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack);
            //2
            SendPack SendPack2 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack2);
            //3
            SendPack SendPack3 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack3);
            //4
            SendPack SendPack4 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack4);
            //5
            SendPack SendPack5 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack5);
            //6
            SendPack SendPack6 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack6);
            //7
            SendPack SendPack7 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack7);
            //8
            SendPack SendPack8 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack8);
            //9
            SendPack SendPack9 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack9);
            //10
            SendPack SendPack10 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack10);
            //11
            SendPack SendPack11 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack11);
            //12
            SendPack SendPack12 = GetEqualizationParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack12);
            //13
            SendPack SendPack13 = ReadSingleHibernateParameter(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack13);
            //14
            SendPack SendPack14 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack14);
            //15
            SendPack SendPack15 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            TaskManagerNew.Transfer_Enqueue(SendPack15);
        }
        #endregion
        #endregion

        #region 以下是Ascii协议
        /// <summary>
        /// 获取协议序列号
        /// </summary>
        /// <returns></returns>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack pack = new SendPack();
            byte address = 0x00;
            // This builds a frame with command code 0x00 and no data, whatever the arguments are.
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }

        /// <summary>
        /// 获取协议参数名称
        /// </summary>
        /// <param name="language"></param>
        /// <param name="protocolType"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack pack = new SendPack();
            byte address = 0x00;
            byte[] command1 = GenCommand(new byte[] { }, adr, address);
            pack.command = command1;
            pack.cmd = address;
            return pack;
        }
        #endregion

        #region 以下是PACE_CAN_V01_2022协议
        /// <summary>
        /// 获取软件信息
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // Callers get null for this command and must not enqueue it.
            return null;
        }
        #endregion
    }
}
