using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 协议
    /// </summary>
    public partial class HS_PACE_232_DC_V1FFFF : RS232Protocal
    {
        private bool isFF=false;

        private BMS BMSInstance;

        private int pack=0;
        public HS_PACE_232_DC_V1FFFF(BMS bms)
        {          
            BMSInstance = bms;
            ProtocolSerial = 6;
            ProtocolVersion = 16;
            CustomSerial = 65535;
        }

        /// <summary>
        /// 接收包装一体化通讯帧
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        /// <summary>
        /// 接收通讯帧缓存
        /// </summary>
        List<RecivePack> recivePacks = new List<RecivePack>();

        private byte PACKCOMMAND = 0x01;

        #region 状态信息

        /// <summary>
        /// 2.3.1
        /// 获取保护状态描述
        /// </summary>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string str = "";

            // Each set bit appends its resource text plus a comma. Bits are read from high to low,
            // so the text order is fixed.
            str += (status1 & 0x80) == 0x80 ? ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + "," : "";
            // Bit 0x40 means charger reversed only when status3 is given and has bit 0x10 set. In
            // every other case it means short circuit.
            if ((status1 & 0x40) == 0x40)
            {
                if (status3 != null)
                {
                    var value = status3 & 0x10;
                    if (value == 16)
                    {
                        str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                    }
                    else
                    {
                        str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                    }
                }
                else
                {
                    str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            
            str+= (status1 & 0x20) == 0x20 ? ResourceManager.Current.GetStringResourceByKey("DSGOCP") + "," : "";
            str+= (status1 & 0x10) == 0x10 ? ResourceManager.Current.GetStringResourceByKey("CHGOCP") + "," : "";
            str+= (status1 & 0x08) == 0x08 ? ResourceManager.Current.GetStringResourceByKey("PackUVP") + "," : "";
            str+= (status1 & 0x04) == 0x04 ? ResourceManager.Current.GetStringResourceByKey("PackOVP") + "," : "";
            str+= (status1 & 0x02) == 0x02 ? ResourceManager.Current.GetStringResourceByKey("CellUVP") + "," : "";
            str+= (status1 & 0x01) == 0x01 ? ResourceManager.Current.GetStringResourceByKey("CellOVP") + "," : "";
            // Bit 0x80 of status2 is not mapped.
            str+= (status2 & 0x40) == 0x40 ? ResourceManager.Current.GetStringResourceByKey("ENVUTP") + "," : "";
            str+= (status2 & 0x20) == 0x20 ? ResourceManager.Current.GetStringResourceByKey("ENVOTP") + "," : "";
            str+= (status2 & 0x10) == 0x10 ? ResourceManager.Current.GetStringResourceByKey("MOSOTP") + "," : "";
            str+= (status2 & 0x08) == 0x08 ? ResourceManager.Current.GetStringResourceByKey("DSGUTP") + "," : "";
            str+= (status2 & 0x04) == 0x04 ? ResourceManager.Current.GetStringResourceByKey("CHGUTP") + "," : "";
            str+= (status2 & 0x02) == 0x02 ? ResourceManager.Current.GetStringResourceByKey("DSGOTP") + "," : "";
            str+= (status2 & 0x01) == 0x01 ? ResourceManager.Current.GetStringResourceByKey("CHGOTP") + "," : "";

            if (!string.IsNullOrEmpty(str))
            {
                //去掉末尾多余的，和两个相连的，
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            // When no bit is set, the localized "None" text is returned instead of an empty
            // string.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }


        /// <summary>
        /// 2.3.3
        /// 电池包故障状态描述
        /// </summary>
        public string GetFaultStr(byte status5)
        {
            string str = "";
            str += (status5 & 0x80) == 0x80 ? ResourceManager.Current.GetStringResourceByKey("HeaterFault") + "," : "";
            str += (status5 & 0x40) == 0x40 ? ResourceManager.Current.GetStringResourceByKey("CCBFault") + "," : "";
            str += (status5 & 0x20) == 0x20 ? ResourceManager.Current.GetStringResourceByKey("SamplingFault") + "," : "";
            str += (status5 & 0x10) == 0x10 ? ResourceManager.Current.GetStringResourceByKey("CellFault") + "," : "";
            // Bit 0x08 of status5 is not mapped.
            str += (status5 & 0x04) == 0x04 ? ResourceManager.Current.GetStringResourceByKey("NTCFault") + "," : "";
            str += (status5 & 0x02) == 0x02 ? ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + "," : "";
            str += (status5 & 0x01) == 0x01 ? ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + "," : "";           

            if (!string.IsNullOrEmpty(str))
            {
                //去掉末尾多余的，和两个相连的，
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }


        /// <summary>
        /// 2.3.4
        /// 电池包告警状态描述
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string str = "";

            // Bits 0x80 and 0x40 of status8 are not mapped.
            str += (status8 & 0x20) == 0x20 ? ResourceManager.Current.GetStringResourceByKey("DSGOC") + "," : "";
            str += (status8 & 0x10) == 0x10 ? ResourceManager.Current.GetStringResourceByKey("CHGOC") + "," : "";
            str += (status8 & 0x08) == 0x08 ? ResourceManager.Current.GetStringResourceByKey("PackUV") + "," : "";
            str += (status8 & 0x04) == 0x04 ? ResourceManager.Current.GetStringResourceByKey("PackOV") + "," : "";
            str += (status8 & 0x02) == 0x02 ? ResourceManager.Current.GetStringResourceByKey("CellUV") + "," : "";
            str += (status8 & 0x01) == 0x01 ? ResourceManager.Current.GetStringResourceByKey("CellOV") + "," : "";
            str += (status9 & 0x80) == 0x80 ? ResourceManager.Current.GetStringResourceByKey("SOCLOW") + "," : "";
            str += (status9 & 0x40) == 0x40 ? ResourceManager.Current.GetStringResourceByKey("MOSOT") + "," : "";
            str += (status9 & 0x20) == 0x20 ? ResourceManager.Current.GetStringResourceByKey("ENVUT") + "," : "";
            str += (status9 & 0x10) == 0x10 ? ResourceManager.Current.GetStringResourceByKey("ENVOT") + "," : "";
            str += (status9 & 0x08) == 0x08 ? ResourceManager.Current.GetStringResourceByKey("DSGUT") + "," : "";
            str += (status9 & 0x04) == 0x04 ? ResourceManager.Current.GetStringResourceByKey("CHGUT") + "," : "";
            str += (status9 & 0x02) == 0x02 ? ResourceManager.Current.GetStringResourceByKey("DSGOT") + "," : "";
            str += (status9 & 0x01) == 0x01 ? ResourceManager.Current.GetStringResourceByKey("CHGOT") + "," : "";

            if (!string.IsNullOrEmpty(str))
            {
                //去掉末尾多余的，和两个相连的，
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }

            return str;
        }
        #endregion

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="serialPort">串口号</param>
        /// <param name="baudRate">波特率</param>
        /// <returns>0,-1,-2</returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // This returns 0 when the port opens and -2 on any exception, such as an unknown or
            // busy port.
            int retValue = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                if (_SerialPort == null)
                {
                    // The port name is set when the object is created, and again on a later
                    // call while the port is still closed.
                    _SerialPort = new System.IO.Ports.SerialPort(SerialPort);
                }
                else if (!_SerialPort.IsOpen)
                {
                    _SerialPort.PortName = SerialPort;
                }
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = System.IO.Ports.Parity.None;
                _SerialPort.StopBits = System.IO.Ports.StopBits.One;
                _SerialPort.DataBits = 8;
                // The receive handler is attached before Open so the first incoming bytes are
                // already handled.
                _SerialPort.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method);

                _SerialPort.Open();

                IsConnect = true;

                retValue = 0;
            }
            catch (Exception)
            {
                retValue = -2;
            }
            return retValue;
        }

        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] readBuffer = new byte[4098];
                // At most 1024 bytes are taken per event. Anything beyond stays in the port for
                // the next event.
                int byteRead = _SerialPort.Read(readBuffer, 0, 1024);

                if (byteRead < 1)    //接收的数据小于1
                    return;

                //接收新数据
                byte[] newBytes = new byte[byteRead];
                Array.Copy(readBuffer, 0, newBytes, 0, byteRead);

                //将上一次剩余的数据缓存
                byte[] tempSurplusByte = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, tempSurplusByte, 0, _surplusByte.Length);

                //处理上一次剩余的数据和新数据
                _surplusByte = new byte[byteRead + _surplusByte.Length];
                Array.Copy(tempSurplusByte, 0, _surplusByte, 0, tempSurplusByte.Length);
                Array.Copy(newBytes, 0, _surplusByte, tempSurplusByte.Length, newBytes.Length);

                //数据不够长
                if (_surplusByte.Length < 18)
                    return;

                // The length field is four hex characters at offset 9. Its top nibble is a check
                // over the three lower nibbles, and the lower 12 bits are the info length.
                ushort totalFrane = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                byte totalFraneCalc = (byte)(totalFrane >> 12);
                // The check nibble is the two's complement of the lower nibbles' sum, mod 16. For
                // info length 0x012 the sum is 0+1+2=3, so the nibble is (~3+1)&0xF = 0xD and the
                // field reads "D012".
                byte tempc = (byte)(((totalFrane & 0x0F) + ((totalFrane & 0xF0) >> 4) + ((totalFrane & 0xF00)>> 8)) % 16);
                       
                byte totalFraneCalc2 = (byte)(((~tempc) + 1) & 0xF);

                // On a length-check mismatch the event ends and the buffer keeps its bytes, so the
                // next event appends to the same data.
                if (totalFraneCalc != totalFraneCalc2)     //帧长校验出错
                    return;

                int infoLen = totalFrane & 0x0FFF;

                // A whole frame is 18 + infoLen bytes: 13 header characters, the info characters,
                // 4 checksum characters and the 0x0D end byte. Until that many bytes have arrived,
                // the code waits for more.
                if (_surplusByte.Length < 18 + infoLen)
                    return;

                //数据帧开始结束标志不正确
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }

                //校验校验和是否正确
                if (!RS232Protocal.ChkResponseData(_surplusByte))
                {
                    return;
                }

                byte[] newData = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, newData, 0, _surplusByte.Length);

                //解析数据
                var recivePack = new RecivePack(0x00, new byte[] { 0x00 });

                byte[] msgBytes = new byte[newData.Length];
                newData.CopyTo(msgBytes, 0);


                // A buffer that still starts with a zero byte is not decoded. The pack is sent
                // with its default address, number and bytes.
                if (msgBytes.Length > 0 && msgBytes[0] != 0x00)
                {
                    byte adr = byte.Parse(Encoding.ASCII.GetString(msgBytes, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(Encoding.ASCII.GetString(msgBytes, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort len = ushort.Parse(Encoding.ASCII.GetString(msgBytes, 9, 4), System.Globalization.NumberStyles.HexNumber);

                    int totalLen = totalFrane & 0x0FFF;

                    recivePack.adr = adr;
                    recivePack.num = num;
                    recivePack.len = len;
                    recivePack.InfoLen = totalLen;

                    byte[] valueBytes = new byte[1024];

                    // The info text runs from offset 13 up to the last 5 bytes, which are the 4
                    // checksum characters and 0x0D. An odd character count drops the last
                    // character.
                    string hexInfo = Encoding.ASCII.GetString(msgBytes, 13, msgBytes.Length - 13 - 5);

                    valueBytes = new byte[hexInfo.Length / 2];
                    for (int i = 0; i < hexInfo.Length / 2; i++)
                    {
                        try
                        {
                            // A character pair that is not valid hex leaves that byte at 0 instead
                            // of aborting the frame.
                            valueBytes[i] = byte.Parse(hexInfo.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {
                          
                        }
                    }

                    recivePack.Bytes = valueBytes;

                    if(SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                      RalvaTix.Common.LogHelper.WriteLog("接收到通讯帧" + BitConverter.ToString(msgBytes));
                }

                if (recivePack.InfoLen >= 0)
                    Messenger.Default.Send<RecivePack>(recivePack, "RegisterCMD");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        ///关闭串口
        /// </summary>
        /// <returns>0,-1,-2</returns>
        public override int DisConnect()
        {
            int retValue = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                // Returns 0 also when there was nothing to close.
                retValue = 0;
            }
            catch (Exception)
            {
                retValue = -2;
            }
            // The port is dropped even when Close threw or the port was not open, so the next
            // Connect builds a new one.
            _SerialPort = null;
            return retValue;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="message">字节数组</param>
        /// <returns>0,-1,-2</returns>
        public override int SendMessage(byte[] message)
        {
            int retValue = -1;
            try
            {
                // The receive buffer is emptied before each write, so the reply starts at index 0.
                // The fixed offsets in DataReceive_Method rely on this.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    retValue = 0;
                }
                else
                {
                    // -1 means the port is missing or closed. -2 means the write threw.
                    retValue = -1;
                }
            }
            catch (Exception)
            {
                retValue = -2;
            }
            return retValue;
        }

        #region 6.4	接受命令(Receivecommand)
        #region 读
        #region (1)6.4.1.1单体电池模拟量
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();
            // The sub-command is kept in the shared PACKCOMMAND field and copied into the pack, so
            // each builder overwrites it.
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] sendMessage = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            // Marked as polling so it can be resent repeatedly, like the other packs flagged this
            // way.
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };

            return pack;
        }
        #endregion

        #region (2)告警信息
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack pack = new SendPack();

            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] sendMessage = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;

            return pack;
        }
        #endregion

        #region (3)电池节数
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack pack = new SendPack();


            byte cmd = 0x90;
            // An empty data array sends the command with no info bytes.
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion
        #endregion

        #region 写

        #region (4)MOS控制命令
        /// <summary>
        /// 充放电控制
        /// </summary>
        /// <param name="category"><see cref="ControlCategory"/></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            // The ControlCategory value is sent as the single data byte, so its numeric values
            // must match what the pack expects.
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] sendMessage = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }
        #endregion

        #region (5)充电MOSFET控制
        public override SendPack ChargingMOSFETControl(bool MOSCtrl,byte adr)
        {
            SendPack pack = new SendPack();

            // true sends 0x00 and false sends 0x01.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte cmd = 0x9A;
            byte[] sendMessage = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (6)放电MOSFET控制
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0x9B;
            // Same mapping as charging: true sends 0x00 and false sends 0x01.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] sendMessage = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (7)进入休眠
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0x9C;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (8)读取单体休眠参数
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xA0;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (8)读历史记录
        public override SendPack ReadHistoryRecord(byte adr,int No)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xA1;

            byte[] data = new byte[2];
            // The record number is sent as two bytes, high byte first. For example, 300 becomes
            // 0x01, 0x2C. Bits above 16 are dropped.
            data[0] = (byte)(No >> 8);
            data[1] = (byte)(No >> 0);
            byte[] sendMessage = GenCommand(data, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (9)恢复默认参数
        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xA4;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (10)设置单体休眠参数
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xA8;
            byte[] data = new byte[4];
            //单体休眠唤醒电压
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            //单体休眠唤醒压差
            data[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8);
            data[3] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (11) 模拟量校准
        /// <summary>
        /// 校准参考电压
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue>>8),
                (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue>>0)       
            };
            byte cmd = 0xA9;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 总电压校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue>>8),
               (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue>>0)
            };
            byte cmd = 0xAD;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 工作电流校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue/10>>8),
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue/10>>0)
            };
            byte cmd = 0xAC;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 电流零点校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                     (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue/10>>8),
                     (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue/10>>0)
            };
            byte cmd = 0xAA;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 放电电流校准
        /// </summary>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                   (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue/10>>8),
                   (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue/10>>0)
            };
            byte cmd = 0xAB;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (12)设置电池节数
        /// <summary>
        /// 设置电池节数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                //电池节数
                (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue>>0),

            };
            byte cmd = 0xB4;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (13)设置限流参数
        /// <summary>
        /// 设置限流参数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                //限流电流
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue>>8),
                (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue>>0)
            };
            byte cmd = 0xEE;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion


        #region (14)设置容量释放百分比
        /// <summary>
        /// 设置容量释放百分比
        /// </summary>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                //设置容量释放百分比
                (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue>>0)
            };
            byte cmd = 0xA5;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (15)设置包容量信息
        /// <summary>
        /// 设置包容量信息
        /// </summary>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                //额定容量
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10>>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10>>0),
                //剩余容量
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10>>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10>>0),
                //累计放电容量
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10>>8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10>>0)
            };
            byte cmd = 0xA7;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (15)读取包容量信息
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xA6;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (16)设置充电次数
        /// <summary>
        /// 设置充电次数
        /// </summary>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges (BMS Instance)
        {
            SendPack pack = new SendPack();
            byte[] data = new byte[]
            {
                //充电次数
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue>>8),
                (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue>>0)
            };
            byte cmd = 0xBD;
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion
        #endregion
        #endregion

        #region 5.3	读取命令(Read command)
        #region 读
        #region (1)获取限流参数
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xED;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (2)设置电池包参数及电池告警
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xAE;
            #region data
            byte[] datas = new byte[5];

            //电池欠压告警电压
            datas[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0) >> 8);
            datas[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000.0));
            //电池过压告警电压
            datas[2] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            datas[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)));

            //电压平台告警点
            datas[4] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue));

            #endregion
            byte[] sendMessage = GenCommand(datas, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            // The data bytes are kept on the pack as well as inside the command.
            pack.PACKCOMMAND = datas;
            return pack;
        }
        #endregion

        #region (3)读取包参数以及电池告警
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xAF;
            
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
        #endregion

        #region (4)获取电池仓时间
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB1;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (5)设置电池仓时间
        /// <summary>
        /// 设置电池仓时间
        /// </summary>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr,DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB2;
            byte[] data = new byte[]
            {
                //年
                (byte)(dateTime.Year-2000),
                //月
                (byte)dateTime.Month,
                //日
                (byte)dateTime.Day,
                //时
                (byte)dateTime.Hour,
                //分
                (byte)dateTime.Minute,
                //秒
                (byte)dateTime.Second  
            };
            byte[] sendMessage = GenCommand(data, adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (6)清除历史记录
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xB3;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (7)设置均衡参数
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB5;

            byte[] data = new byte[]
            {
                //单体均衡开启电压
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0)>>8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000.0)>>0),
                //单体均衡迟滞电压
               (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)>>8),
                (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)>>0)
            };
            byte[] sendMessage = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (8)读取均衡参数
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB6;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (15)读取软件版本信息
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xC1;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            // Marked as polling, like the analog and alarm reads.
            pack.IsPolling = true;

            return pack;
        }
        #endregion

        #region (16)读取产品信息
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xC2;
            byte[] sendMessage = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            pack.IsPolling = true;

            return pack;
        }
        #endregion

        #region (17)设置BMS系统产品信息
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xC3;
            //供应商+电池类型+BMS型号+电池系统序列号
            string data = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The info is always 20 bytes. Shorter text is padded with zero bytes, and text longer
            // than 20 ASCII bytes is cut to its first 20 bytes.
            byte[] datas = new byte[20];
            // Characters outside ASCII are encoded as '?'.
            var databytes = System.Text.Encoding.ASCII.GetBytes(data);
            Array.Copy(databytes, 0, datas, 0, Math.Min(databytes.Length, datas.Length));
            byte[] sendMessage = GenCommand(datas, Instance.Adr, cmd);

            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region (18)设置电池包系统产品信息
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();

            byte cmd = 0xC4;
            //供应商+电池类型+BMS型号+电池系统序列号
            string data = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // The same 20-byte zero-padded layout as the BMS product information.
            byte[] datas = new byte[20];
            var databytes = System.Text.Encoding.ASCII.GetBytes(data);
            Array.Copy(databytes, 0, datas, 0, Math.Min(databytes.Length, datas.Length));
            byte[] sendMessage = GenCommand(datas, Instance.Adr, cmd);
            pack.command = sendMessage;
            pack.cmd = cmd;
            return pack;
        }
        #endregion
        #endregion
        #endregion
    }

}
