namespace RalvaTix.Protocals
{
    #region 引用

    using CommonServiceLocator;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using RalvaTix.Abstract;
    using RalvaTix.Common;
    using RalvaTix.Interface;
    using RalvaTix.Model;
    using RalvaTix.Model.Monitoring;
    using RalvaTix.Model.Setting;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    #endregion 引用

    /// <summary>
    /// HS_PACE_232_BP_V16
    /// </summary>
    public class HS_PACE_232_BP_V16 : RS232Protocal
    {
        #region 变量

        /// <summary>
        /// Set nowhere in the code shown here.
        /// </summary>
        private bool isFF;
        /// <summary>
        /// Pack number of the last row appended to the parallel log in the 0x44 handler. It is
        /// compared with SelectPack so that each pack is logged when polling moves on to it.
        /// </summary>
        private int pack;
        /// <summary>
        /// Receive accumulator. DataReceive_Method appends each serial chunk to it until a whole
        /// frame is present, and SendMessage empties it before every request.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        private BMS BMSInstance;
        /// <summary>
        /// Not read or written by the code shown here.
        /// </summary>
        private List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Info byte sent with the last 0x42, 0x44 or 0x99 request. It is also copied into
        /// SendPack.PACKCOMMAND so that the reply handlers can tell which pack was addressed.
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        #endregion 变量

        #region 方法

        #region 初始化BMS类参数

        /// <summary>
        /// Binds this protocol to the BMS model that AnalyseData updates. ProtocolSerial,
        /// ProtocolVersion and CustomSerial identify this protocol variant to the base class.
        /// </summary>
        public HS_PACE_232_BP_V16(BMS bms)
        {
            this.BMSInstance = bms;
            this.ProtocolSerial = 1;
            this.ProtocolVersion = 22;
            this.CustomSerial = 0;
        }

        #endregion 初始化BMS类参数

        #region 获取设备运行信息 - GetProtectStr(byte status1, byte status2, byte? status3)

        /// <summary>
        /// 获取主机运行信息
        /// </summary>
        /// <param name="status1">数据Bit，判断参数</param>
        /// <param name="status2">数据Bit，判断参数</param>
        /// <param name="status3">数据Bit，判断参数</param>
        /// <returns>运行信息</returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Each matched flag appends "text," to the list, and the tidy-up at the end removes
            // the separators that are left over.
            string pStr = "";
            #region 主机名保护
            //0x80:充电器高压 0x40:SCP
            if ((status1 & 0x80) == 0x80)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            // The same bit 0x40 stands for two conditions. When the optional third status byte has
            // 0x10 set, it is shown as a reversed charger; otherwise it is shown as a short
            // circuit. A null status3 always gives the short-circuit text.
            if ((status1 & 0x40) == 0x40)
            {
                if (status3 != null && (status3.Value & 0x10) == 0x10)
                {
                    pStr += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    pStr += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }

            //0x20:DSGOCP 0x10:CHGOCP
            if ((status1 & 0x20) == 0x20)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & 0x10) == 0x10)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }

            //0x08:packUVP 0x04:packOVP
            if ((status1 & 0x08) == 0x08)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & 0x04) == 0x04)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }

            //0x02:cellUVP 0x01:cellOVP
            if ((status1 & 0x02) == 0x02)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & 0x01) == 0x01)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }

            //0x40:ENVTemperatureLowerPro 0x20:ENVTemperatureHigherPro
            if ((status2 & 0x40) == 0x40)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & 0x20) == 0x20)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }

            //0x10:MOSTemperatureHigPro
            if ((status2 & 0x10) == 0x10)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }

            //0x08 DSGTemperatureLowerPro 0x04 CHGTemperatureLowerPro
            if ((status2 & 0x08) == 0x08)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & 0x04) == 0x04)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }

            //0x02 DSGTemperatureHigPro 0x01 CHGTemperatureHigPro
            if ((status2 & 0x02) == 0x02)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & 0x01) == 0x01)
            {
                pStr += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            // Collapses the ",," left behind when a resource lookup returns an empty string, then
            // drops the trailing comma. For example, "A,,B," becomes "A,B".
            if (!string.IsNullOrEmpty(pStr))
            {
                pStr = pStr.Replace(",,", ",").TrimEnd(',');
            }
            // When no bit is set, the result is the localized "None" text rather than an empty
            // string, so callers never receive "".
            if (pStr == string.Empty)
            {
                pStr = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return pStr;

            #endregion 主机名保护
        }

        #endregion 获取主机运行信息 - GetProtectStr(byte status1, byte status2, byte? status3)

        #region 获取设备错误信息 - GetFaultStr(byte status5)

        /// <summary>
        /// 获取设备错误信息
        /// </summary>
        /// <param name="status5">数据Bit，判断参数</param>
        /// <returns>错误信息</returns>
        public string GetFaultStr(byte status5)
        {
            // Same build-then-trim pattern as GetProtectStr. Bit 0x08 of status5 is not mapped to
            // any text.
            string fStr = "";

            #region 主机名错误

            //0x80 加热错误 0x40 CCB错误 0x20 采样错误 0x10 电芯错误
            if ((status5 & 0x80) == 0x80)
            {
                fStr += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & 0x40) == 0x40)
            {
                fStr += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & 0x20) == 0x20)
            {
                fStr += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & 0x10) == 0x10)
            {
                fStr += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }

            //0x04 NTC错误
            if ((status5 & 0x04) == 0x04)
            {
                fStr += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }

            // 0x02 DSGMOS错误 0x01 CHGMOS错误
            if ((status5 & 0x02) == 0x02)
            {
                fStr += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & 0x01) == 0x01)
            {
                fStr += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if (!string.IsNullOrEmpty(fStr))
            {
                fStr = fStr.Replace(",,", ",").TrimEnd(',');
            }
            if (fStr == string.Empty)
            {
                fStr = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return fStr;

            #endregion 主机名错误
        }

        #endregion 获取设备错误信息 - GetFaultStr(byte status5)

        #region 获取设备告警信息 - GetAlarmStr(byte status8, byte status9)

        /// <summary>
        /// 获取设备告警信息
        /// </summary>
        /// <param name="status8">数据Bit，判断参数</param>
        /// <param name="status9">数据Bit，判断参数</param>
        /// <returns>告警信息</returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Bits 0x80 and 0x40 of status8 are not mapped here. Every bit of status9 has a text.
            string aStr = "";
            #region 告警信息解析

            //0x20:DSGOC 0x10:CHGOC
            if ((status8 & 0x20) == 0x20)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & 0x10) == 0x10)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }

            //0x08:packUV 0x04:packOV
            if ((status8 & 0x08) == 0x08)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & 0x04) == 0x04)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }

            //0x02:singleBatteryUV 0x01:singleBatteryOV
            if ((status8 & 0x02) == 0x02)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & 0x01) == 0x01)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }

            //0x80:SOCLOW
            if ((status9 & 0x80) == 0x80)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }

            //0x40:MOSOT
            if ((status9 & 0x40) == 0x40)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }

            //0x20:ENVUT
            if ((status9 & 0x20) == 0x20)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }

            //0x10:ENVOT
            if ((status9 & 0x10) == 0x10)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }

            //0x08:DSGUT 0x04:CHGUT
            if ((status9 & 0x08) == 0x08)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & 0x04) == 0x04)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }

            //0x02:DSGOT 0x01:CHGOT
            if ((status9 & 0x02) == 0x02)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & 0x01) == 0x01)
            {
                aStr += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            // Removes empty entries and the trailing comma, as in the other two status decoders.
            if (!string.IsNullOrEmpty(aStr))
            {
                aStr = aStr.Replace(",,", ",").TrimEnd(',');
            }
            // When no flags are set, the result is "None" instead of an empty string.
            if (aStr == string.Empty)
            {
                aStr = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return aStr;

            #endregion 告警信息解析
        }

        #endregion 获取设备告警信息 - GetAlarmStr(byte status8, byte status9)

        #region RS232基础操作方法

        #region 连接设备

        /// <summary>
        /// 连接通讯
        /// </summary>
        /// <param name="serialPort">串口</param>
        /// <param name="baudRate">通讯波特率</param>
        /// <returns>成功or失败</returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Return codes: 0 means the port opened, -2 means any exception (bad port name, port
            // busy, bad baud rate). The -1 initial value is never returned from this path.
            int result = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                // An existing port object is reused with the given name. SerialPort was created
                // with only a name, so the line settings below are applied afterwards, and that
                // has to happen before Open.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(this.SerialPort);
                }
                _SerialPort.PortName = this.SerialPort;

                // 设置串口的波特率
                _SerialPort.BaudRate = this.BaudRate;

                // 无校验位
                _SerialPort.Parity = Parity.None;

                // 定义一个停止位
                _SerialPort.StopBits = StopBits.One;

                // 定义数据位为8位
                _SerialPort.DataBits = 8;

                // 监听串口收到的数据,DataReceive_Method 方法用于接受数据
                _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);

                // 打开通讯端口
                _SerialPort.Open();
                // IsConnect is set only after Open succeeds. An exception jumps past it and leaves
                // the flag unchanged.
                this.IsConnect = true;
                result = 0;
            }
            catch (Exception)
            {
                result = -2;
            }
            return result;
        }

        #endregion 连接设备

        #region 处理接收到的数据

        /// <summary>
        /// 处理接收到的数据
        /// </summary>
        /// <param name="sender">发送方</param>
        /// <param name="e">串口回传数据</param>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the SerialPort event thread, not the UI thread. Every exception is
            // swallowed, so a malformed chunk is silently dropped and waits for more data.
            try
            {
                // At most 1024 bytes are taken per event, even though the buffer is larger. Any
                // remaining bytes trigger further DataReceived events.
                byte[] buff = new byte[4098];
                int eventCount = _SerialPort.Read(buff, 0, 1024);
                if (eventCount < 1)
                    return;
                byte[] ByteStream = new byte[eventCount];

                // 2.将接收缓冲区的数据写入字节数组
                Array.Copy(buff, 0, ByteStream, 0, eventCount);
                // 3.增加缓存区的数量，并且复制原始缓存区中的数据
                byte[] tempBuffer = new byte[_surplusByte.Length];
                // Grows the accumulator by the new chunk. The old content is copied first, then
                // the new bytes are appended after it, so byte order is preserved across events.
                Array.Copy(_surplusByte, 0, tempBuffer, 0, _surplusByte.Length);
                _surplusByte = new byte[eventCount + _surplusByte.Length];
                Array.Copy(tempBuffer, 0, _surplusByte, 0, tempBuffer.Length);
                Array.Copy(ByteStream, 0, _surplusByte, tempBuffer.Length, ByteStream.Length);
                // 18 is the frame without info: 13 header characters plus 4 checksum characters
                // plus the 0x0D terminator. Shorter input cannot hold a length field, so it waits
                // for the next chunk.
                if (_surplusByte.Length < 18)
                    return;

                //判断LENGTH是否正确
                ushort Length_Sum = ushort.Parse(ASCIIEncoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                // The LENGTH field is four ASCII hex digits. The high nibble is a check over the
                // three low nibbles: (-(sum of the low three nibbles) mod 16). Example: a length
                // of 0x00C gives a digit sum of 12, and 16 - 12 = 4, so the field must read
                // "400C". A mismatch drops this chunk without clearing the accumulator.
                byte sum_calculate = (byte)(~((((Length_Sum & 0x000f) + ((Length_Sum & 0x00f0) >> 4) + ((Length_Sum & 0x0f00) >> 8)) % 16)) + 1);
                byte sum_auth = (byte)((Length_Sum & 0xf000) >> 12);
                if (sum_auth != (byte)(sum_calculate & 0x0f))
                {
                    return;
                }
                //判断长度LENGTH是否超过规定值
                int Length_Act = Length_Sum & 0x0fff;
                // Length_Act counts ASCII characters of info, not decoded bytes. The frame is
                // complete only when 18 + Length_Act characters have arrived. Example: "400C"
                // needs 30 characters.
                if (_surplusByte.Length < 18 + Length_Act)
                {
                    return;
                }

                //判断帧头,帧尾格式是否符合要求
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }

                // Base-class validation of the whole frame. A frame that fails it is not
                // dispatched.
                if (!RS232Protocal.ChkResponseData(_surplusByte))
                {
                    return;
                }
                byte[] OldByteData = new byte[_surplusByte.Length];

                // 将剩余的数据拷贝到另一个数组
                Array.Copy(_surplusByte, 0, OldByteData, 0, _surplusByte.Length);
                RecivePack rPack = new RecivePack(0, new byte[1]);
                byte[] _frame = new byte[OldByteData.Length];
                OldByteData.CopyTo(_frame, 0);
                byte[] buf = _frame;
                // Layout of the ASCII frame: characters 3-4 are the address, 7-8 are the reply
                // code (kept as num, where non-zero is treated as an error by AnalyseData), 9-12
                // are LENGTH, and the info starts at character 13.
                if (buf.Length != 0 && buf[0] != 0)
                {
                    byte adr = byte.Parse(ASCIIEncoding.ASCII.GetString(buf, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(ASCIIEncoding.ASCII.GetString(buf, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort len = ushort.Parse(ASCIIEncoding.ASCII.GetString(buf, 9, 4), System.Globalization.NumberStyles.HexNumber); //机组编号 数据长度 和校验

                    rPack.adr = adr;
                    rPack.num = num;
                    rPack.len = len;
                    rPack.InfoLen = Length_Act;

                    byte[] data = new byte[1024];
                    // The info runs from character 13 up to the last 5 characters, which are the
                    // 4-character checksum and the 0x0D terminator. Each pair of hex characters
                    // becomes one byte, so 2N characters give N bytes.
                    string dataByte = ASCIIEncoding.ASCII.GetString(buf, 13, buf.Length - 18);
                    data = new byte[dataByte.Length / 2];
                    for (int i = 0; i < dataByte.Length / 2; i++)
                    {
                        try
                        {
                            // A pair that is not valid hex is left as 0 instead of aborting the
                            // frame.
                            data[i] = byte.Parse(dataByte.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    rPack.Bytes = data;

                    // Logging depends on the SysConfig.Log switch, which is read again for every
                    // frame.
                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                    {
                        LogHelper.WriteLog("接收到通讯帧" + BitConverter.ToString(buf));
                    }
                }
                // InfoLen is the masked 12-bit length, so it is never negative when the frame was
                // parsed. The decoded pack is handed to whoever subscribes to the "RegisterCMD"
                // token, and that subscriber is expected to fill in cmd and PACKCOMMAND before
                // AnalyseData runs.
                if (rPack.InfoLen >= 0)
                    Messenger.Default.Send<RecivePack>(rPack, "RegisterCMD");
            }
            catch (Exception)
            {
            }
        }

        #endregion 处理接收到的数据

        #region 断开设备

        /// <summary>
        /// 断开设备连接
        /// </summary>
        /// <returns>成功or失败</returns>
        public override int DisConnect()
        {
            // Returns 0 when the port was closed or was already closed or missing, and -2 when
            // Close throws.
            int result = -1;
            try
            {
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        //如果此时端口是打开的，要先关闭端口
                        _SerialPort.Close();
                        this.IsConnect = false;
                    }
                }
                result = 0;
            }
            catch (Exception)
            {
                result = -2;
            }
            // The port object is released even after a failed Close, so the next Connect builds a
            // new SerialPort.
            _SerialPort = null;
            return result;
        }

        #endregion 断开设备

        #region 发送命令(传BYTE[])

        /// <summary>
        /// 发送命令(传BYTE[])
        /// </summary>
        /// <param name="message">字符型数据</param>
        /// <returns>成功or失败</returns>
        public override int SendMessage(byte[] message)
        {
            int result = -1;
            try
            {
                // Empties the receive accumulator before each request, so a reply is never joined
                // to leftovers from an earlier exchange.
                _surplusByte = new byte[0];
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        // Returns 0 only after a write to an open port. A missing port returns -1,
                        // a closed port returns -1, and a write exception returns -2.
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

        #endregion 发送命令(传BYTE[])

        #endregion RS232基础操作方法

        #region 读取单组实时数据 - GetPACKAnalog(byte adr, byte command = 0x01)

        /// <summary>
        /// 读取单组实时数据
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <param name="command">报文数据</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Command 0x42 reads live analog data. The single info byte selects the pack, and
            // AnalyseData treats 0xFF as the "all packs" form when it decodes the reply.
            SendPack sPacks = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] buf = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            // IsPolling marks this as a cyclic read, unlike the one-shot setting commands.
            sPacks.IsPolling = true;
            sPacks.PACKCOMMAND = new byte[1] { PACKCOMMAND };
            return sPacks;
        }

        #endregion 读取单组实时数据 - GetPACKAnalog(byte adr, byte command = 0x01)

        #region 读取告警信息 - GetPACKAlarms(byte adr, byte command = 0x01)

        /// <summary>
        /// 读取告警信息
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <param name="command">报文数据</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Command 0x44 reads alarm and status flags. The info byte is echoed into PACKCOMMAND
            // so that the 0x44 handler can check the reply against SelectPack.
            SendPack sPacks = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] buf = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.PACKCOMMAND = new byte[1] { PACKCOMMAND };
            sPacks.IsPolling = true;
            return sPacks;
        }

        #endregion 读取告警信息 - GetPACKAlarms(byte adr, byte command = 0x01)

        #region 读取已注册模块 - GetPACKNum(byte adr)

        /// <summary>
        /// 获取机组数量 - GetPACKNum(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Command 0x90 has no info. Its reply's first byte is the pack count passed to
            // InitPACKS.
            SendPack sPacks = new SendPack();
            byte cmd = 0x90;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取已注册模块 - GetPACKNum(byte adr)

        #region 读取控制信息 - ControlCommand(ControlCategory category, byte adr)

        /// <summary>
        /// 读取控制信息
        /// </summary>
        /// <param name="category">类型</param>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // Command 0x99. The ControlCategory enum value is sent as the raw info byte, so the
            // enum values must match the device codes.
            SendPack sPacks = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] buf = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.PACKCOMMAND = new byte[1] { PACKCOMMAND };
            return sPacks;
        }

        #endregion 读取控制信息 - ControlCommand(ControlCategory category, byte adr)

        #region 充电控制 - ChargingMOSFETControl(bool MOSCtrl, byte adr)

        /// <summary>
        /// 充电控制
        /// </summary>
        /// <param name="MOSCtrl">具体控制</param>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sPacks = new SendPack();
            // The mapping is inverted: true sends 0 and false sends 1.
            PACKCOMMAND = MOSCtrl ? (byte)0 : (byte)1;
            byte cmd = 0x9A;
            byte[] buf = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 充电控制 - ChargingMOSFETControl(bool MOSCtrl, byte adr)

        #region 放电控制 - DisChargingMOSFETControl(bool MOSCtrl, byte adr)

        /// <summary>
        /// 放电控制
        /// </summary>
        /// <param name="MOSCtrl">具体控制</param>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0x9B;
            // The mapping is inverted as for the charge MOSFET: true sends 0 and false sends 1.
            PACKCOMMAND = MOSCtrl ? (byte)0 : (byte)1;
            byte[] buf = GenCommand(new byte[1] { PACKCOMMAND }, adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 放电控制 - DisChargingMOSFETControl(bool MOSCtrl, byte adr)

        #region 强制休眠 - Hibernation(byte adr)

        /// <summary>
        /// 强制休眠
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack Hibernate(byte adr)
        {
            // Command 0x9C has no info.
            SendPack sPacks = new SendPack();
            byte cmd = 0x9C;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 强制休眠 - Hibernation(byte adr)

        #region 读取单组休眠电压和延时参数

        /// <summary>
        /// 读取单组休眠电压和延时参数
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xA0;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取单组休眠电压和延时参数

        #region 历史记录 - ReadHistoryRecord()

        /// <summary>
        /// 读取历史记录
        /// </summary>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            // The record number is sent big-endian in two bytes, so values above 65535 lose their
            // upper bits. Example: 300 is sent as 0x01 0x2C.
            SendPack sPacks = new SendPack();
            byte cmd = 0xa1;
            byte[] Data = new byte[2];
            Data[0] = (byte)(No >> 8);
            Data[1] = (byte)(No);
            byte[] buf = GenCommand(Data, adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 历史记录 - ReadHistoryRecord()

        #region 恢复出厂设置 - ResetDefault()

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <returns>RS232协议包</returns>
        public override SendPack ResetDefault(byte adr)
        {
            // Command 0xA4 has no info.
            SendPack sPacks = new SendPack();
            byte cmd = 0xA4;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 恢复出厂设置 - ResetDefault()

        #region 设置单组休眠电压和延时参数

        //0xA8 设置单组休眠电压和延时参数

        /// <summary>
        /// 设置单组休眠电压和延时参数
        /// </summary>
        /// <returns>RS232协议包</returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            // The info is 4 bytes: sleep voltage in mV (big-endian) followed by the delay
            // (big-endian). Example: 3.1 V gives 3100, which is sent as 0x0C 0x1C. The delay is
            // sent as entered, truncated to an integer.
            SendPack sPacks = new SendPack();
            byte cmd = 0xA8;
            byte[] data = new byte[4];
            // double.Parse uses the current culture, so the text field must use that culture's
            // decimal separator, or a FormatException escapes to the caller.
            var voltage = (int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            data[0] = (byte)(voltage >> 8);
            data[1] = (byte)voltage;
            var hDelay = double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue);
            data[2] = (byte)((int)hDelay >> 8);
            data[3] = (byte)(int)hDelay;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置单组休眠电压和延时参数

        #region 校准参考电压 - CalibrationReferenceVoltage(BMS Instance)

        /// <summary>
        /// 校准参考电压 - CalibrationReferenceVoltage(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // Reference-voltage calibration sends SetValue truncated to an integer, as a
            // big-endian 16-bit word.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[0].Configs[0].SetValue };
            byte cmd = 0xA9;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 校准参考电压 - CalibrationReferenceVoltage(BMS Instance)

        #region 校准电池总压 - CalibrationTotalVoltage(BMS Instance)

        //0xAD 校准电池总压

        /// <summary>
        /// 校准电池总压
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // Total-voltage calibration sends SetValue truncated to an integer, big-endian, with
            // no scaling.
            byte[] data = new byte[2] {
                (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8),
                (byte)(int)Instance.SystemCfgs[0].Configs[1].SetValue
            };

            byte cmd = 0xAD;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 校准电池总压 - CalibrationTotalVoltage(BMS Instance)

        #region 校准电池充电电流 - CalibrationChargingCurrent(BMS Instance)

        //0xAC 校准电池充电电流

        /// <summary>
        /// 校准电池充电电流
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // The entered current is divided by 10 before sending. Example: 5000 gives 500, sent
            // as 0x01 0xF4. The cast to int happens before the division, so any fraction is
            // dropped first.
            byte[] data = new byte[2] {
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10)
            };

            byte cmd = 0xAC;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 校准电池充电电流 - CalibrationChargingCurrent(BMS Instance)

        #region 校准电流零点 - CurrentZeroCalibration(BMS Instance)

        //0xAA 校准电流零点

        /// <summary>
        /// 校准电流零点
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // Same divide-by-10 big-endian encoding as the charging-current calibration.
            byte[] data = new byte[2] {
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10)
            };
            byte cmd = 0xAA;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 校准电流零点 - CurrentZeroCalibration(BMS Instance)

        #region 校准电池放电电流 - CalibrationDisChargingCurrent(BMS Instance)

        //0xAB 校准电池放电电流

        /// <summary>
        /// 校准电池放电电流
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // Same divide-by-10 big-endian encoding as the other current calibrations.
            byte[] data = new byte[2] {
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10)
            };
            byte cmd = 0xAB;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 校准电池放电电流 - CalibrationDisChargingCurrent(BMS Instance)

        #region 设置电池节数 - SetNumberOfBattery(BMS Instance)

        //0xB4 设置电池节数
        /// <summary>
        /// 设置电池节数
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // The cell count is sent in a single byte, so only 0-255 can be represented.
            byte[] data = new byte[1] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cmd = 0xB4;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置电池节数 - SetNumberOfBattery(BMS Instance)

        #region 设置电池电流参数 - SetCurrentLimitParameters(BMS Instance)

        /// <summary>
        /// 设置电池电流参数 - SetCurrentLimitParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // Command 0xEE sends the start-up current as an unscaled big-endian word. It is read
            // back by 0xED.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue };
            byte cmd = 0xEE;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置电池电流参数 - SetCurrentLimitParameters(BMS Instance)

        #region 设置剩余容量百分比 - SetCapacityReleasePercentage(BMS Instance)

        //0xA5 设置剩余容量百分比
        /// <summary>
        /// 设置剩余容量百分比
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // The percentage is sent in one byte. The UI list for this field is limited to 75-96
            // in GenSystemSettingPack.
            byte[] data = new byte[1] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte cmd = 0xA5;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置剩余容量百分比 - SetCapacityReleasePercentage(BMS Instance)

        #region 设置PACK容量参数 - SetPACKCapacityInfo(BMS Instance)

        /// <summary>
        /// 设置PACK容量参数
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack sPacks = new SendPack();

            // Remaining, full and design capacity are each divided by 10 and sent as big-endian
            // words. The 0xA6 reply multiplies by 10 again. Example: 100000 goes out as 10000, or
            // 0x27 0x10.
            byte[] data = new byte[6];
            data[0] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8);
            data[1] = (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10);
            data[2] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8);
            data[3] = (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10);
            data[4] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8);
            data[5] = (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10);

            byte cmd = 0xA7;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置PACK容量参数 - SetPACKCapacityInfo(BMS Instance)

        #region 读取PACK容量参数 - GetPACKCapacityInfo(byte adr)

        //0xA6 读取PACK容量参数

        /// <summary>
        /// 读取PACK容量参数
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xA6;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取PACK容量参数 - GetPACKCapacityInfo(byte adr)

        #region 设置充放电次数 - SetNumberOfCharges(BMS Instance)

        /// <summary>
        /// 设置充放电次数
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            // The cycle count is sent as a big-endian 16-bit word. The Write command in
            // GenSystemSettingPack only sends values below 65535.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue };
            byte cmd = 0xBD;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置充放电次数 - SetNumberOfCharges(BMS Instance)

        #region 读取电池电流参数 - ReadCurrentLimitParameters(byte adr)

        /// <summary>
        /// 读取电池电流参数 - ReadCurrentLimitParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xED;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取电池电流参数 - ReadCurrentLimitParameters(byte adr)

        #region 设置充电电压电流和过流延时 - SetFullParametersAndBatteryAlarm(BMS Instance)

        //0xAE 设置充电截止电压、截止电流和低电量告警
        /// <summary>
        /// 设置充电电压电流和过流延时
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xAE;
            byte[] data = new byte[5];
            // The info is 5 bytes: cut-off voltage in mV, cut-off current (unscaled), and the
            // low-capacity alarm in one byte. Example: 56.0 V becomes 56000 = 0xDA 0xC0.
            var cVol = (int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            data[0] = (byte)(cVol >> 8);
            data[1] = (byte)(cVol);
            var cCurrent = double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue);
            data[2] = (byte)((int)cCurrent >> 8);
            data[3] = (byte)(int)cCurrent;
            data[4] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            // The info is kept in PACKCOMMAND alongside the framed command.
            sPacks.PACKCOMMAND = data;
            return sPacks;
        }

        #endregion 设置充电电压电流和过流延时 - SetFullParametersAndBatteryAlarm(BMS Instance)

        #region 读取充电电压电流和过流延时 - ReadFullParametersAndBatteryAlarm(byte adr)

        //0xAF 读取充电截止电压、截止电流和低电量告警
        /// <summary>
        /// 读取充电电压电流和过流延时 - ReadFullParametersAndBatteryAlarm(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xAF;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.IsPolling = true;
            return sPacks;
        }

        #endregion 读取充电电压电流和过流延时 - ReadFullParametersAndBatteryAlarm(byte adr)

        #region 获取BMS系统日期和时间 - GetBMSDateTime(byte adr)

        //B1 获取BMS系统日期和时间
        /// <summary>
        /// 获取BMS系统日期和时间
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xB1;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 获取BMS系统日期和时间 - GetBMSDateTime(byte adr)

        #region 设置BMS系统日期和时间 - SetBMSDateTime(byte adr)

        //B2 设置BMS系统日期和时间
        /// <summary>
        /// 设置BMS系统日期和时间
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <param name="dateTime">时间</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xB2;
            byte[] data = new byte[6];
            // Each field takes one byte, and the year is stored as an offset from 2000, so only
            // years 2000-2255 can be encoded. The 0xB1 reply adds 2000 back.
            data[0] = (byte)(dateTime.Year - 2000);
            data[1] = (byte)dateTime.Month;
            data[2] = (byte)dateTime.Day;
            data[3] = (byte)dateTime.Hour;
            data[4] = (byte)dateTime.Minute;
            data[5] = (byte)dateTime.Second;
            byte[] buf = GenCommand(data, adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置BMS系统日期和时间 - SetBMSDateTime(byte adr)

        #region 清除历史记录 - ClearHistoryRecord(byte adr)

        //命令码B3清除本机电池运行历史记录
        /// <summary>
        /// 清除本机电池运行历史记录 - ClearHistoryRecord(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xB3;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 清除历史记录 - ClearHistoryRecord(byte adr)

        #region 写均衡参数 - SetEqualizationParameters(BMS Instance)

        /// <summary>
        /// 写均衡参数
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            byte[] data = new byte[4];

            //激活开启电压
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);

            //激活开启压差
            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            data[3] = (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue);

            byte cmd = 0xB5;
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 写均衡参数 - SetEqualizationParameters(BMS Instance)

        #region 读均衡参数 - GetEqualizationParameters(byte adr)

        /// <summary>
        /// 读均衡参数
        /// </summary>
        /// <returns>RS232协议包</returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xB6;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读均衡参数 - GetEqualizationParameters(byte adr)

        #region 软件版本号信息 - GetSoftwareVersionInformation(byte adr)

        /// <summary>
        /// 软件版本号信息
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xC1;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.IsPolling = true;
            return sPacks;
        }

        #endregion 软件版本号信息 - GetSoftwareVersionInformation(byte adr)

        #region 获取产品信息(BMS和PACK) - GetProductInformation(byte adr)

        //产品信息 获取BMS产品型号和PACK产品型号
        /// <summary>
        /// 获取产品信息(BMS和PACK)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xC2;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.IsPolling = true;
            return sPacks;
        }

        #endregion 获取产品信息(BMS和PACK) - GetProductInformation(byte adr)

        #region 设置BMS产品型号信息 - SetBMSProductInformation(BMS Instance)

        //产品信息 设置BMS产品型号并返回
        /// <summary>
        /// 设置BMS产品型号信息
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xC3;
            // Command 0xC3 sends the product name as exactly 20 ASCII bytes. Names that are
            // shorter are padded with zero bytes, and longer names are cut at 20. Non-ASCII
            // characters become '?' under the ASCII encoder.
            string productName = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] data_temp = new byte[20];
            byte[] Data_Name = ASCIIEncoding.ASCII.GetBytes(productName);
            Array.Copy(Data_Name, 0, data_temp, 0, Math.Min(Data_Name.Length, data_temp.Length));
            byte[] buf = GenCommand(data_temp, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置BMS产品型号信息 - SetBMSProductInformation(BMS Instance)

        #region 设置PACK产品型号信息 - SetPACKProductInformation(BMS Instance)

        //设置PACK产品型号
        /// <summary>
        /// 设置PACK产品型号信息
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xC4;
            // Pack model name for command 0xC4. It uses the same 20-byte, zero-padded, ASCII
            // encoding as the BMS name.
            string productName = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] data_temp = new byte[20];
            byte[] Data_Name = ASCIIEncoding.ASCII.GetBytes(productName);
            Array.Copy(Data_Name, 0, data_temp, 0, Math.Min(Data_Name.Length, data_temp.Length));
            byte[] buf = GenCommand(data_temp, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置PACK产品型号信息 - SetPACKProductInformation(BMS Instance)

        #region 设置单体过压参数 - SetSingleOverChargeParameters(BMS Instance)

        //0xD0 设置单体过压参数
        //控制位： G（0 或非零）
        //告警值： P1P2（mV）
        // Protect 值： P3P4（mV）
        //保护恢复值： P5P6（mV）
        //保护延时值： P7（0.1Sec）
        /// <summary>
        /// 0xD0 设置单体过压参数 - SetSingleOverChargeParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // The info is 8 bytes: an enable byte, then warning, protect and recovery values in mV
            // as big-endian words, then the delay in 0.1 s units. Example: 3.65 V becomes 3650 =
            // 0x0E 0x42, and 2000 ms becomes 20.
            SendPack sPacks = new SendPack();
            byte cmd = 0xD0;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable == true ? 1 : 0);
            var wn = double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            // The UI holds the delay in ms, so dividing by 100 gives the 0.1 s units the device
            // expects. Anything below 100 ms becomes 0.
            data[7] = (byte)(int)((double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.PACKCOMMAND = data;
            return sPacks;
        }

        #endregion 0xD0 设置单体过压参数 - SetSingleOverChargeParameters(BMS Instance)

        #region 读取单体过压参数 - ReadSingleOverChargeParameters(byte adr)

        /// <summary>
        /// 0xD1 读取单体过压参数 - ReadSingleOverChargeParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xD1;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取单体过压参数 - ReadSingleOverChargeParameters(byte adr)

        #region 设置单体过放参数 - SetSingleOverDisChargeParameters(BMS Instance)

        //0xD2 设置单体过放参数
        //控制位： G（0 或非零）
        // 告警值 P1P2（mV）
        // Protect 值： P3P4（mV）
        // 保护恢复值 P5P6（mV）
        // 保护延时值： P7（0.1Sec）

        /// <summary>
        /// 0xD2 设置单体过放参数 - SetSingleOverDisChargeParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Same 8-byte layout as 0xD0, built from FormCfg1[1].
            SendPack sPacks = new SendPack();
            byte cmd = 0xD2;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable == true ? 1 : 0);
            var wn = double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            data[7] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.PACKCOMMAND = data;

            return sPacks;
        }

        #endregion 0xD2 设置单体过放参数 - SetSingleOverDisChargeParameters(BMS Instance)

        #region 读取单体过放参数 - ReadSingleOverDisChargeParameters(byte adr)

        //0xD3 读取单体过放参数
        /// <summary>
        /// 0xD3 读取单体过放参数 - ReadSingleOverDisChargeParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xD3;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取单体过放参数 - ReadSingleOverDisChargeParameters(byte adr)

        #region 设置总压过充参数 - SetTotalOverChargeParameters(BMS Instance)

        //0xD4 设置总压过充参数
        //控制位： G（0 或非零）
        // 告警值 P1P2（mV）
        // Protect 值： P3P4（mV）
        // 保护恢复值 P5P6（mV）
        // 保护延时值： P7（0.1Sec）
        /// <summary>
        /// 0xD4 设置总压过充参数 - SetTotalOverChargeParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            // Same layout as 0xD0, built from FormCfg1[2]. Volts are multiplied by 1000, so 58.4 V
            // becomes 58400. Values above 65.535 V overflow the 16-bit field.
            SendPack sPacks = new SendPack();
            byte cmd = 0xD4;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable == true ? 1 : 0);
            var wn = double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            data[7] = (byte)(int)((double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.PACKCOMMAND = data;
            return sPacks;
        }

        #endregion 0xD4 设置总压过充参数 - SetTotalOverChargeParameters(BMS Instance)

        #region 读取总压过充参数 - ReadTotalOverChargeParameters(byte adr)

        //0xD5 读取总压过充参数
        /// <summary>
        /// 0xD5 读取总压过充参数 - ReadTotalOverChargeParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xD5;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取总压过充参数 - ReadTotalOverChargeParameters(byte adr)

        #region 设置总压过放参数 - SetTotalOverDisChargeParameters(BMS Instance)

        //0xD6 设置总压过放参数
        //控制位： G（0 或非零）
        // 告警值 P1P2（mV）
        // Protect 值： P3P4（mV）
        // 保护恢复值 P5P6（mV）
        //保护延时值： P7（0.1Sec）
        /// <summary>
        /// 0xD6 设置总压过放参数 - SetTotalOverDisChargeParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            // Same layout as 0xD0, built from FormCfg1[3]. The info is not copied into PACKCOMMAND
            // here.
            SendPack sPacks = new SendPack();
            byte cmd = 0xD6;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable == true ? 1 : 0);
            var wn = double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            data[7] = (byte)(int)((double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 0xD6 设置总压过放参数 - SetTotalOverDisChargeParameters(BMS Instance)

        #region 读取总压过放参数 - ReadTotalOverDisChargeParameters(byte adr)

        //0xD7 读取总压过放参数
        /// <summary>
        /// 0xD7 读取总压过放参数 - ReadTotalOverDisChargeParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xD7;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取总压过放参数 - ReadTotalOverDisChargeParameters(byte adr)

        #region 设置充放电过流参数 - SetChargeOverCurrentParameters(BMS Instance)

        //0xD8 设置充放电过流参数
        //控制位： G（0 或非零）
        //Protect 值： P1P2（A）
        //保护恢复值： P3P4（A）
        //保护延时值： P5（0.1Sec）
        /// <summary>
        /// 0xD8 设置充放电过流参数 - SetChargeOverCurrentParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // The info is 6 bytes: an enable byte, protect current and recovery current in whole
            // amperes (big-endian), and the delay in 0.1 s units. Example: 1500 ms becomes 15.
            SendPack sPacks = new SendPack();
            byte cmd = 0xD8;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable == true ? 1 : 0);
            var pt = double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            data[1] = (byte)((int)(pt) >> 8);
            data[2] = (byte)(int)(pt);
            var pr = double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            data[3] = (byte)((int)(pr) >> 8);
            data[4] = (byte)(int)(pr);
            data[5] = (byte)(int)((double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 0xD8 设置充放电过流参数 - SetChargeOverCurrentParameters(BMS Instance)

        #region 读取充放电过流参数 - ReadChargeOverCurrentParameters(byte adr)

        //0xD9 读取充放电过流参数
        /// <summary>
        /// 0xD9 读取充放电过流参数 - ReadChargeOverCurrentParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xD9;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取充放电过流参数 - ReadChargeOverCurrentParameters(byte adr)

        #region 设置放电过流参数1 - SetDisChargeOverCurrent1Parameters(BMS Instance)

        //0xDA 设置放电过流参数 1
        //控制位： G（0 或非零）
        //一级 Protect 值： P1P2（A）
        //一级保护恢复值： P3P4（A）
        //一级保护延时值： P5（0.1Sec）

        /// <summary>
        /// 0xDA 设置放电过流参数1 - SetDisChargeOverCurrent1Parameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // Same 6-byte layout as 0xD8, built from BmsCfgs[2] (the first-level discharge
            // limits).
            SendPack sPacks = new SendPack();
            byte cmd = 0xDA;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable == true ? 1 : 0);
            var pt = double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            data[1] = (byte)((int)(pt) >> 8);
            data[2] = (byte)(int)(pt);
            var pr = double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            data[3] = (byte)((int)(pr) >> 8);
            data[4] = (byte)(int)(pr);
            data[5] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 0xDA 设置放电过流参数1 - SetDisChargeOverCurrent1Parameters(BMS Instance)

        #region 读取放电过流参数1 - ReadDisChargeOverCurrent1Parameters(byte adr)

        //0xDB 读取放电过流参数 1
        /// <summary>
        /// 0xDB 读取放电过流参数1 - ReadDisChargeOverCurrent1Parameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址码</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xDB;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取放电过流参数1 - ReadDisChargeOverCurrent1Parameters(byte adr)

        #region 设置电池高温参数 - SetBatteryHighTemperatureParameters(BMS Instance)

        //0xDC 设置电池高温参数
        //控制位： G（0 或非零）
        //充电, 告警值： P1P2（.1K）
        //充电, Protect 值： P3P4（.1K）
        //充电, 保护恢复值： P5P6（.1K）
        //放电, 告警值： P7P8（.1K）
        // 放电,  Protect 值： P9P10（.1K）
        //放电, 保护恢复值： P11P12（.1K）
        /// <summary>
        /// 0xDC 设置电池高温参数 - SetBatteryHighTemperatureParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // Temperatures travel in 0.1 K units: (°C + 273) × 10. Example: 45 °C becomes 3180 =
            // 0x0C 0x6C. The charge set comes from FormCfg2[0] and the discharge set from
            // FormCfg2[2].
            SendPack sPacks = new SendPack();
            byte cmd = 0xDC;
            byte[] data = new byte[13];
            // A single enable byte covers both halves. The 0xDD reply copies it to both entries.
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable == true ? 1 : 0);
            var wn = (double.Parse(Instance.FormCfg2[0].WarnningValue) + 273.0) * 10.0;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = (double.Parse(Instance.FormCfg2[0].ProtectValue) + 273.0) * 10.0;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = (double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273.0) * 10.0;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            var wnl = (double.Parse(Instance.FormCfg2[2].WarnningValue) + 273.0) * 10.0;
            data[7] = (byte)((int)(wnl) >> 8);
            data[8] = (byte)(int)(wnl);
            var ptl = (double.Parse(Instance.FormCfg2[2].ProtectValue) + 273.0) * 10.0;
            data[9] = (byte)((int)(ptl) >> 8);
            data[10] = (byte)(int)(ptl);
            var prl = (double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273.0) * 10.0;
            data[11] = (byte)((int)(prl) >> 8);
            data[12] = (byte)(int)(prl);
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.PACKCOMMAND = data;
            return sPacks;
        }

        #endregion 0xDC 设置电池高温参数 - SetBatteryHighTemperatureParameters(BMS Instance)

        #region 读取电池高温参数 - ReadBatteryHighTemperatureParameters(byte adr)

        //0xDD 读取电池高温参数
        /// <summary>
        /// 0xDD 读取电池高温参数 - ReadBatteryHighTemperatureParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xDD;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取电池高温参数 - ReadBatteryHighTemperatureParameters(byte adr)

        #region 设置电池低温参数 - SetBatteryLowTemperatureParameters(BMS Instance)

        //0xDE 设置电池低温参数
        //控制位： G（0 或非零）
        //充电, 告警值： P1P2（.1K）
        //充电, Protect 值： P3P4（.1K）
        //充电, 保护恢复值： P5P6（.1K）
        //放电, 告警值： P7P8（.1K）
        // 放电,  Protect 值： P9P10（.1K）
        //放电, 保护恢复值： P11P12（.1K）
        /// <summary>
        /// 0xDE 设置电池低温参数 - SetBatteryLowTemperatureParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Same 13-byte layout as 0xDC. The charge set comes from FormCfg2[1] and the discharge
            // set from FormCfg2[3]. Example: -10 °C becomes 2630.
            SendPack sPacks = new SendPack();
            byte cmd = 0xDE;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable == true ? 1 : 0);
            var wn = (double.Parse(Instance.FormCfg2[1].WarnningValue) + 273.0) * 10.0;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = (double.Parse(Instance.FormCfg2[1].ProtectValue) + 273.0) * 10.0;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = (double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273.0) * 10.0;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            var wnl = (double.Parse(Instance.FormCfg2[3].WarnningValue) + 273.0) * 10.0;
            data[7] = (byte)((int)(wnl) >> 8);
            data[8] = (byte)(int)(wnl);
            var ptl = (double.Parse(Instance.FormCfg2[3].ProtectValue) + 273.0) * 10.0;
            data[9] = (byte)((int)(ptl) >> 8);
            data[10] = (byte)(int)(ptl);
            var prl = (double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273.0) * 10.0;
            data[11] = (byte)((int)(prl) >> 8);
            data[12] = (byte)(int)(prl);
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            sPacks.PACKCOMMAND = data;
            return sPacks;
        }

        #endregion 0xDE 设置电池低温参数 - SetBatteryLowTemperatureParameters(BMS Instance)

        #region 读取电池低温参数 - ReadBatteryLowTemperatureParameters(byte adr)

        //0xDF 读取电池低温参数
        /// <summary>
        /// 0xDF 读取电池低温参数 - ReadBatteryLowTemperatureParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xDF;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取电池低温参数 - ReadBatteryLowTemperatureParameters(byte adr)

        #region 设置MOSFET高温参数 - SetMOSFETHighTemperatureParameters(BMS Instance)

        //0xE0 设置 MOSFET 高温参数
        //控制位： G（0 或非零）
        //告警值： P1P2（.1K）
        //Protect 值： P3P4（.1K）
        //保护恢复值： P5P6（.1K）
        /// <summary>
        /// 0xE0 设置MOSFET高温参数 - SetMOSFETHighTemperatureParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            // 7 bytes: enable, then warning, protect and recovery, each in 0.1 K.
            SendPack sPacks = new SendPack();
            byte cmd = 0xE0;
            byte[] data = new byte[7];
            data[0] = (byte)(Instance.FormCfg2[4].IsEnable == true ? 1 : 0);
            var wn = (double.Parse(Instance.FormCfg2[4].WarnningValue) + 273.0) * 10.0;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = (double.Parse(Instance.FormCfg2[4].ProtectValue) + 273.0) * 10.0;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = (double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273.0) * 10.0;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置MOSFET高温参数 - SetMOSFETHighTemperatureParameters(BMS Instance)

        #region 读取MOSFET高温参数 - ReadMOSFETHighTemperatureParameters(byte adr)

        //0xE1 读取 MOSFET 高温参数
        /// <summary>
        /// 0xE1 读取MOSFET高温参数 - ReadMOSFETHighTemperatureParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xE1;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取MOSFET高温参数 - ReadMOSFETHighTemperatureParameters(byte adr)

        #region 设置放电过流2 - SetDisChargeOverCurrent2Parameters(BMS Instance)

        //0xE2 设置放电过流参数 2
        //二级 Protect 值： P1P2（A）
        //二级保护延时值： P3（25mSec）
        /// <summary>
        /// 0xE2 设置放电过流2 - SetDisChargeOverCurrent2Parameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // The second-level limit is sent in whole amperes, big-endian, and the delay in 25 ms
            // steps. Example: 300 ms becomes 12.
            SendPack sPacks = new SendPack();
            byte cmd = 0xE2;
            byte[] data = new byte[3];
            var pt = double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            data[0] = (byte)((int)(pt) >> 8);
            data[1] = (byte)(int)(pt);
            data[2] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 0xE2 设置放电过流2 - SetDisChargeOverCurrent2Parameters(BMS Instance)

        #region 读取放电过流2 - ReadDisChargeOverCurrent2Parameters(byte adr)

        //0xE3 读取放电过流参数 2
        /// <summary>
        /// 0xE3 读取放电过流2 - ReadDisChargeOverCurrent2Parameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xE3;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取放电过流2 - ReadDisChargeOverCurrent2Parameters(byte adr)

        #region 设置短路延时参数 - SetShortCircuitDelayParameters(BMS Instance)

        //0xE4 短路保护
        //短路保护延时 ： D(25mSec)
        /// <summary>
        /// 0xE4 设置短路延时参数 - SetShortCircuitDelayParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xE4;
            // The short-circuit delay is one byte in 25 ms steps. Example: 200 ms becomes 8.
            // Values above 6375 ms do not fit in the byte.
            byte[] data = new byte[1] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 0xE4 设置短路延时参数 - SetShortCircuitDelayParameters(BMS Instance)

        #region 读取短路延时参数 - ReadShortCircuitDelayParameters(byte adr)

        /// <summary>
        /// 0xE5 读取短路延时参数 - ReadShortCircuitDelayParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xE5;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取短路延时参数 - ReadShortCircuitDelayParameters(byte adr)

        #region 设置环境温度参数 - SetAmbientTemperatureParameters(BMS Instance)

        //0xE6 设置环境温度参数
        /// <summary>
        /// 0xE6 设置环境温度参数 - SetAmbientTemperatureParameters(BMS Instance)
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // Same 13-byte layout as the battery temperature commands. The first half comes from
            // FormCfg2[6] (high), the second from FormCfg2[5] (low), and one enable byte taken
            // from [6] covers both.
            SendPack sPacks = new SendPack();
            byte cmd = 0xE6;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[6].IsEnable == true ? 1 : 0);
            var wn = (double.Parse(Instance.FormCfg2[6].WarnningValue) + 273.0) * 10.0;
            data[1] = (byte)((int)(wn) >> 8);
            data[2] = (byte)(int)(wn);
            var pt = (double.Parse(Instance.FormCfg2[6].ProtectValue) + 273.0) * 10.0;
            data[3] = (byte)((int)(pt) >> 8);
            data[4] = (byte)(int)(pt);
            var pr = (double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273.0) * 10.0;
            data[5] = (byte)((int)(pr) >> 8);
            data[6] = (byte)(int)(pr);
            var wnl = (double.Parse(Instance.FormCfg2[5].WarnningValue.ToString()) + 273.0) * 10.0;
            data[7] = (byte)((int)(wnl) >> 8);
            data[8] = (byte)(int)(wnl);
            var ptl = (double.Parse(Instance.FormCfg2[5].ProtectValue.ToString()) + 273.0) * 10.0;
            data[9] = (byte)((int)(ptl) >> 8);
            data[10] = (byte)(int)(ptl);
            var prl = (double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue.ToString()) + 273.0) * 10.0;
            data[11] = (byte)((int)(prl) >> 8);
            data[12] = (byte)(int)(prl);
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 0xE6 设置环境温度参数 - SetAmbientTemperatureParameters(BMS Instance)

        #region 读取环境温度参数 - ReadAmbientTemperatureParameters(byte adr)

        //0xE7 读取环境温度参数
        /// <summary>
        /// 0xE7 读取环境温度参数 - ReadAmbientTemperatureParameters(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xE7;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取环境温度参数 - ReadAmbientTemperatureParameters(byte adr)

        #region 设置逆变器协议 - SetInverterProtocal(BMS Instance)

        //EC 逆变器协议control_Protocol_signal模式
        /// <summary>
        /// 设置逆变器协议
        /// </summary>
        /// <param name="Instance">主机类</param>
        /// <returns>RS232协议包</returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xEC;
            byte[] data = new byte[3];

            // Only mode 1 sends the selected protocol codes. Any other mode sends 0xFF, 0xFF, 0.
            // The CAN and RS485 settings are list indexes, turned into device codes through the
            // tables built in InitMonitoringData.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                data[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                data[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                data[2] = (byte)(Instance.ProtocolSetting.Mode);
            }
            else
            {
                data[0] = 0xff;
                data[1] = 0xff;
                data[2] = (byte)(0);
            }
            byte[] buf = GenCommand(data, Instance.Adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 设置逆变器协议 - SetInverterProtocal(BMS Instance)

        #region 读取逆变器协议 - ReadInverterProtocal(byte adr)

        /// <summary>
        /// 读取逆变器协议
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sPacks = new SendPack();
            byte cmd = 0xEB;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取逆变器协议 - ReadInverterProtocal(byte adr)

        #region 生成电池设置列表 - GenSettingPack()

        /// <summary>
        /// 生成电池设置列表 - GenSettingPack()
        /// </summary>
        /// <returns>电池设置列表</returns>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // The order of groups and entries here is fixed by index elsewhere. BmsCfgs[0] =
            // charge current, [1] = cut-off, [2] = discharge current and short circuit, [3] =
            // balance and sleep. Inserting or reordering entries breaks every
            // BmsCfgs[i].Configs[j] access.
            ObservableCollection<BMSSettingPack> packs = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack pack1 = new BMSSettingPack();
            pack1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            pack1.IsEnable = true;
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            packs.Add(pack1);

            BMSSettingPack pack2 = new BMSSettingPack();
            pack2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            pack2.IsEnable = true;
            pack2.CanSetEnable = false;
            // This entry has no fifth argument, unlike the current entries. The voltage fields are
            // entered in volts.
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            packs.Add(pack2);

            BMSSettingPack pack3 = new BMSSettingPack();
            pack3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            pack3.IsEnable = true;
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            packs.Add(pack3);

            BMSSettingPack pack5 = new BMSSettingPack();
            pack5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            pack5.IsEnable = true;
            pack5.CanSetEnable = false;
            pack5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            pack5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            pack5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            pack5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            packs.Add(pack5);
            return packs;
        }

        /// <summary>
        /// 生成电池设置列表1 - GenFormSetting1()
        /// </summary>
        /// <returns>电池设置列表</returns>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // The order gives FormCfg1[0..3] = cell over-voltage, cell under-voltage, pack
            // over-voltage, pack under-voltage, matching commands 0xD0/0xD2/0xD4/0xD6. Delays are
            // limited to 1000-5000 ms.
            ObservableCollection<BMSFormConfig1> pack1 = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 pack12 = new BMSFormConfig1();
            pack12.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            pack12.MinWarnning = 2.5;
            pack12.MaxWarnning = 4.5;
            pack12.MinProtect = 2.5;
            pack12.MaxProtect = 4.5;
            pack12.MinProtectRecovery = 2.5;
            pack12.MaxProtectRecovery = 4.5;
            pack12.MinProtectDelay = 1000;
            pack12.MaxProtectDelay = 5000;
            pack1.Add(pack12);
            BMSFormConfig1 pack13 = new BMSFormConfig1();
            pack13.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            pack13.MinWarnning = 2.0;
            pack13.MaxWarnning = 3.5;
            pack13.MinProtect = 2.0;
            pack13.MaxProtect = 3.5;
            // CheckMethod is set only on the under-voltage entries.
            pack13.CheckMethod = true;
            pack13.MinProtectRecovery = 2.0;
            pack13.MaxProtectRecovery = 3.5;
            pack13.MinProtectDelay = 1000;
            pack13.MaxProtectDelay = 5000;
            pack1.Add(pack13);
            BMSFormConfig1 pack14 = new BMSFormConfig1();
            pack14.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            pack14.MinWarnning = 20;
            pack14.MaxWarnning = 65;
            pack14.MinProtect = 20;
            pack14.MaxProtect = 65;
            pack14.MinProtectRecovery = 20;
            pack14.MaxProtectRecovery = 65;
            pack14.MinProtectDelay = 1000;
            pack14.MaxProtectDelay = 5000;
            pack1.Add(pack14);
            BMSFormConfig1 pack15 = new BMSFormConfig1();
            pack15.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            pack15.MinWarnning = 15;
            pack15.MaxWarnning = 50;
            pack15.MinProtect = 15;
            pack15.CheckMethod = true;
            pack15.MaxProtect = 50;
            pack15.MinProtectRecovery = 15;
            pack15.MaxProtectRecovery = 50;
            pack15.MinProtectDelay = 1000;
            pack15.MaxProtectDelay = 5000;
            pack1.Add(pack15);
            return pack1;
        }

        /// <summary>
        /// 生成电池设置列表2 - GenFormSetting2()
        /// </summary>
        /// <returns>电池设置列表</returns>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // The order gives FormCfg2[0..6] = charge high, charge low, discharge high, discharge
            // low, MOS high, ambient high, ambient low. The temperature set and read commands
            // index this list directly.
            ObservableCollection<BMSFormConfig2> pack1 = new ObservableCollection<BMSFormConfig2>();
            BMSFormConfig2 pack22 = new BMSFormConfig2();
            pack22.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeHigh");
            pack22.MinWarnning = 20;
            pack22.MaxWarnning = 100;
            pack22.MinProtect = 20;
            // CheckLink values point to other entries of this list. Charge high points to 2, and
            // discharge high points back to 0.
            pack22.CheckLink = 2;
            pack22.MaxProtect = 100;
            pack22.MinProtectRecovery = 20;
            pack22.MaxProtectRecovery = 100;
            pack1.Add(pack22);
            BMSFormConfig2 pack23 = new BMSFormConfig2();
            pack23.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeLow");
            pack23.MinWarnning = -35;
            pack23.MaxWarnning = 30;
            pack23.MinProtect = -35;
            pack23.CheckLink = 3;
            pack23.MaxProtect = 30;
            pack23.CheckMethod = true;
            pack23.MinProtectRecovery = -35;
            pack23.MaxProtectRecovery = 30;
            pack1.Add(pack23);
            BMSFormConfig2 pack24 = new BMSFormConfig2();
            pack24.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeHigh");
            pack24.MinWarnning = 20;
            pack24.MaxWarnning = 100;
            pack24.MinProtect = 20;
            pack24.CheckLink = 0;
            pack24.MaxProtect = 100;
            pack24.MinProtectRecovery = 20;
            pack24.MaxProtectRecovery = 100;
            pack1.Add(pack24);
            BMSFormConfig2 pack25 = new BMSFormConfig2();
            pack25.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeLow");
            pack25.MinWarnning = -35;
            pack25.MaxWarnning = 30;
            pack25.MinProtect = -35;
            pack25.CheckMethod = true;
            pack25.MaxProtect = 30;
            pack25.CheckLink = 1;
            pack25.MinProtectRecovery = -35;
            pack25.MaxProtectRecovery = 30;
            pack1.Add(pack25);
            BMSFormConfig2 pack26 = new BMSFormConfig2();
            pack26.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_MosHigh");
            pack26.MinWarnning = 30;
            pack26.MaxWarnning = 120;
            pack26.MinProtect = 30;
            pack26.MaxProtect = 120;
            pack26.MinProtectRecovery = 30;
            pack26.MaxProtectRecovery = 120;
            pack1.Add(pack26);
            BMSFormConfig2 pack27 = new BMSFormConfig2();
            pack27.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientHighTemperature");
            pack27.MinWarnning = 20;
            pack27.MaxWarnning = 100;
            pack27.MinProtect = 20;
            pack27.MaxProtect = 100;
            pack27.MinProtectRecovery = 20;
            pack27.MaxProtectRecovery = 100;
            pack1.Add(pack27);
            BMSFormConfig2 pack28 = new BMSFormConfig2();
            pack28.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_AmbientLowTemperature");
            pack28.MinWarnning = -35;
            pack28.MaxWarnning = 30;
            pack28.CheckMethod = true;
            pack28.MinProtect = -35;
            pack28.MaxProtect = 30;
            pack28.MinProtectRecovery = -35;
            pack28.MaxProtectRecovery = 30;
            pack1.Add(pack28);
            return pack1;
        }

        /// <summary>
        /// 把均衡状态字转为数组 - BalancedStatus2Array(byte[] bytes)
        /// </summary>
        /// <param name="bytes">单体均衡状态</param>
        /// <returns>单体均衡状态</returns>
        private bool[] BalancedStatus2Array(byte[] bytes)
        {
            // BitArray numbers bits from bit 0 of the first byte, so bit i of the flags
            // corresponds to cell i + 1. Only the first 16 entries are copied, which is enough for
            // two status bytes.
            bool[] statesArray = new bool[bytes.Length * 8];

            BitArray bitArray = new BitArray(bytes);

            for (int i = 0; i < 16; i++)
            {
                statesArray[i] = bitArray[i];
            }
            return statesArray;
        }

        #endregion 生成电池设置列表2 - GenFormSetting2()

        #region 初始化电池参数 - InitMonitoringData()

        /// <summary>
        /// Sets which views and fields the UI shows for this protocol, and builds the inverter
        /// protocol tables. Mode is -1 while the lists are rebuilt, and set to 1 again at the end.
        /// </summary>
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
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;
            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            BMSInstance.ShowProtocolSetting = true;
            BMSInstance.ProtocolSetting.Mode = -1;

            // The position in this list is the index stored in ProtocolSetting.CanProtocol. The
            // number is the code sent to the device. The two must stay paired, because the index
            // is translated to the code when writing and back to an index when reading.
            CANProtocolCodes = new ObservableCollection<ProtocolCode>()
            {
                new ProtocolCode("PACE_CAN",0),
                new ProtocolCode("PYLON_CAN",1),
                new ProtocolCode("GROWATT_CAN",2),
                new ProtocolCode("VICTRON_CAN",3),
                new ProtocolCode("SE_CAN",4),
                new ProtocolCode("LUXPOWERTEK_CAN",5),
                new ProtocolCode("SRD_CAN",6),
                new ProtocolCode("SMA_CAN",7),
                new ProtocolCode("GOODWE_CAN",8),
                new ProtocolCode("STUDER_CAN",9),
                new ProtocolCode("SHOUHANG_CAN",10),
                new ProtocolCode("PV_CAN",11),
                new ProtocolCode("JinLang_CAN",12),
                new ProtocolCode("Didu_CAN",13),
                new ProtocolCode("SenergyINV_CAN",14),
                new ProtocolCode("TBB_Lithium_CAN",15),
                new ProtocolCode("Pylon_V202_CAN",16),
                new ProtocolCode("Growatt_V109_CAN",17),
                new ProtocolCode("Must_V202_CAN",18),
            };
            // The RS485 codes skip 9 and 10, so positions from 9 onwards differ from their codes.
            // Example: position 9 holds code 11.
            RS485ProtocolCodes = new ObservableCollection<ProtocolCode>()
            {
                new ProtocolCode("PACE_485",0),
                new ProtocolCode("PYLON_485",1),
                new ProtocolCode("GROWATT_485",2),
                new ProtocolCode("VOLTRON_485",3),
                new ProtocolCode("SE_485",4),
                new ProtocolCode("PHOCOS_485",5),
                new ProtocolCode("LUXPOWER_485",6),
                new ProtocolCode("SOLAR_485",7),
                new ProtocolCode("LITHIUM_485",8),
                new ProtocolCode("LUXPOWER_v01_485",11),
                new ProtocolCode("LUXPOWER_v03_485",12),
                new ProtocolCode("WOW_485",13),
                new ProtocolCode("LEOCH485_485",14),
                new ProtocolCode("PYLON_115200_485",15),
                new ProtocolCode("VICTRONIC_v15_485",16),
            };
            // The display lists are filled in the same order as the code tables, so a UI selection
            // index selects the same entry in CANProtocolCodes and RS485ProtocolCodes.
            BMSInstance.CanProtocols = new ObservableCollection<string>();
            foreach (ProtocolCode code in CANProtocolCodes)
            {
                BMSInstance.CanProtocols.Add(code.Title);
            }
            BMSInstance.RS485Protocols = new ObservableCollection<string>();
            foreach (ProtocolCode code in RS485ProtocolCodes)
            {
                BMSInstance.RS485Protocols.Add(code.Title);
            }
            // Defaults to the first entry of each table, with mode 1.
            BMSInstance.ProtocolSetting.CanProtocol = 0;
            BMSInstance.ProtocolSetting.RS485Protocol = 0;
            BMSInstance.ProtocolSetting.Mode = 1;
        }

        #endregion 初始化电池参数 - InitMonitoringData()

        #region 解析数据 - AnalyseData(RecivePack _rpack)

        /// <summary>
        /// Dispatches on the command of the request that produced this reply. Most handlers clear
        /// TaskManager.communication and set Analysed, which marks the exchange as answered. A
        /// non-zero num (the reply code) shows the error banner for 2 seconds.
        /// </summary>
        public override void AnalyseData(RecivePack _rpack)
        {
            byte cmd = _rpack.cmd;
            switch (cmd)
            {
                #region 获取已注册模块

                case 0x90:
                    {
                        if (_rpack.Bytes != null)
                        {
                            // The first info byte is the number of registered packs.
                            BMSInstance.InitPACKS(_rpack.Bytes[0]);
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                        }

                        break;
                    }

                #endregion 获取已注册模块

                #region 读取单组实时数据 0x42

                case 0x42:
                    {
                        if (_rpack.Bytes != null)
                        {
                            #region 解析数据

                            // 0xFF in the request's info byte tells PACKAnalog to parse the
                            // multi-pack form. Only packs[0] is used afterwards.
                            PACKAnalog packAnalog = new PACKAnalog(_rpack.Bytes, _rpack.PACKCOMMAND[0] == 0xFF, _rpack.adr, _rpack.InfoLen);
                            int index = 0;
                            if (packAnalog != null && packAnalog.packs != null && packAnalog.packs.Length > index && packAnalog.packs[index] != null)
                            {
                                BMSInstance.CurrentAdr = _rpack.adr;
                                double ct = 0;
                                // Plausibility check: the sum of the cell voltages must lie within
                                // 80-120% of the reported pack voltage, in the same raw units.
                                // Example: a pack reading of 52800 accepts cell sums from 42240 to
                                // 63360. Frames outside that range count as errors and leave the
                                // displayed data unchanged.
                                foreach (double item in packAnalog.packs[index].SingleBatteryVoltages)
                                {
                                    ct += item;
                                }
                                if (ct < packAnalog.packs[index].PackAllVoltage * 0.8 || ct > packAnalog.packs[index].PackAllVoltage * 1.2)
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析42命令失败，总电压有误,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                    break;
                                }

                                // Scaling of the raw values: pack voltage is in mV (divide by 1000
                                // for volts) and current in 10 mA units (divide by 100 for
                                // amperes). Example: -1250 gives -12.5 A.
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = packAnalog.packs[index].PackAllVoltage / 1000.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = packAnalog.packs[index].PackCurrent / 100.0;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = packAnalog.packs[index].SOH;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = packAnalog.packs[index].SOC;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = packAnalog.packs[index].Cycles;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = packAnalog.packs[index].PackRemainingCapacity;
                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = packAnalog.packs[index].PackFullyCapacity;
                                if (packAnalog.packs[index].BatteryNum > 0)
                                {
                                    // The cell collection is bound to the UI, so it is rebuilt on
                                    // the dispatcher. The alarm and balance flags set by the last
                                    // 0x44 are saved first and re-applied by position, so a cell
                                    // keeps its flags across a voltage refresh.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count > 0)
                                        {
                                            ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            ObservableCollection<bool> isBalances = new ObservableCollection<bool>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                alarms.Add(item.Alarm);
                                                isBalances.Add(item.IsBalanced);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < packAnalog.packs[index].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, packAnalog.packs[index].SingleBatteryVoltages[i], (alarms.Count > i ? alarms[i] : PACKData.AlarmEnum.None), (isBalances.Count > i ? isBalances[i] : false)));
                                            }
                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                                            for (int i = 0; i < packAnalog.packs[index].BatteryNum; i++)
                                            {
                                                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(i + 1, packAnalog.packs[index].SingleBatteryVoltages[i]));
                                            }
                                        }
                                    });
                                    // Cell numbers are 1-based. With equal voltages, IndexOf
                                    // reports the first matching cell.
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = packAnalog.packs[index].SingleBatteryVoltages.Max();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = packAnalog.packs[index].SingleBatteryVoltages.Min();
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleIndex = Array.IndexOf(packAnalog.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleIndex = Array.IndexOf(packAnalog.packs[index].SingleBatteryVoltages, BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage) + 1;
                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                }
                                if (packAnalog.packs[index].TemperatureNum > 0)
                                {
                                    // The last two temperature channels are always labelled MOS
                                    // and ambient, and the rest are numbered cells. With
                                    // TemperatureNum = 6, channels 1-4 are cells, 5 is MOS and 6
                                    // is ambient. Raw values are in 0.1 K with an offset of 2730.
                                    // Example: 2980 gives 25.0 °C.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        if (BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count > 0)
                                        {
                                            ObservableCollection<PACKData.AlarmEnum> alarms = new ObservableCollection<PACKData.AlarmEnum>();
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                alarms.Add(item.Alarm);
                                            }
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < packAnalog.packs[index].TemperatureNum; i++)
                                            {
                                                if (i < packAnalog.packs[index].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1), (alarms.Count > i ? alarms[i] : PACKData.AlarmEnum.None)));
                                                }
                                                else if (i == packAnalog.packs[index].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1), (alarms.Count > i ? alarms[i] : PACKData.AlarmEnum.None)));
                                                }
                                                else if (i == packAnalog.packs[index].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1), (alarms.Count > i ? alarms[i] : PACKData.AlarmEnum.None)));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                                            for (int i = 0; i < packAnalog.packs[index].TemperatureNum; i++)
                                            {
                                                if (i < packAnalog.packs[index].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString(), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == packAnalog.packs[index].TemperatureNum - 2)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                                else if (i == packAnalog.packs[index].TemperatureNum - 1)
                                                {
                                                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"), Math.Round((packAnalog.packs[index].Temperatures[i] - 2730) * 0.1, 1)));
                                                }
                                            }
                                        }
                                    });
                                }

                                // The selected pack's data becomes the current view only after a
                                // frame has been accepted.
                                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                                break;
                            }
                            else
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析42命令失败，数据长度有误,丢弃");
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                break;
                            }

                            #endregion 解析数据
                        }
                        break;
                    }

                #endregion 读取单组实时数据 0x42

                #region 读取告警信息 0x44

                case 0x44:
                    {
                        if (_rpack.Bytes != null)
                        {
                            try
                            {
                                #region 解析数据

                                // A reply with no first pack counts as a failed exchange and
                                // leaves the status fields as they were. Any exception inside this
                                // block is also counted as an error.
                                PACKAlarms packAlarm = new PACKAlarms(_rpack.Bytes, false, _rpack.adr, _rpack.InfoLen);
                                int index = 0;
                                if (packAlarm == null || packAlarm.packs[index] == null)
                                {
                                    if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                    {
                                        LogHelper.WriteLog("解析44命令失败,丢弃");
                                    }
                                    BMSInstance.IsRun = RunStatusEnum.Fail;
                                    SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                                    break;
                                }
                                BMSInstance.CurrentAdr = _rpack.adr;

                                BMSInstance.VAlarm = packAlarm.packs[index].PACKAllVoltage;
                                bool[] statesArray = BalancedStatus2Array(new byte[2] { packAlarm.packs[index].EqualisationStates1, packAlarm.packs[index].EqualisationStates2 });
                                // Per-cell alarms and balance flags are applied only when their
                                // counts match the cells built by the last 0x42. After a pack with
                                // a different cell count, they wait until the voltages have been
                                // refreshed.
                                if (packAlarm.packs[index].SingleBatteryAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count == packAlarm.packs[index].SingleBatteryAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarm.packs[index].SingleBatteryAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].Alarm = packAlarm.packs[index].SingleBatteryAlarms[i];
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries[i].IsBalanced = statesArray[i];
                                    }
                                }
                                if (packAlarm.packs[index].TemperatureAlarms != null && BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count == packAlarm.packs[index].TemperatureAlarms.Length)
                                {
                                    for (int i = 0; i < packAlarm.packs[index].TemperatureAlarms.Length; i++)
                                    {
                                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures[i].Alarm = packAlarm.packs[index].TemperatureAlarms[i];
                                    }
                                }
                                // Decoding of the status bits. Bit 7 of the second protect byte
                                // means fully charged. In the instruction byte, bit 1 = charge
                                // MOSFET, bit 2 = discharge MOSFET, bit 7 = heater, bit 5 = AC in,
                                // bit 0 = current limit.
                                BMSInstance.PackStates.FullyCharge = (packAlarm.packs[index].ProtectStates2 & (1 << 7)) == (1 << 7);
                                BMSInstance.PackStates.UpdateChargeMOSState((packAlarm.packs[index].InstructionsStates & (1 << 1)) == (1 << 1));
                                BMSInstance.PackStates.UpdateDisChargeMOSState((packAlarm.packs[index].InstructionsStates & (1 << 2)) == (1 << 2));
                                BMSInstance.PackStates.Heater = (packAlarm.packs[index].InstructionsStates & (1 << 7)) == (1 << 7);
                                BMSInstance.PackStates.ACin = (packAlarm.packs[index].InstructionsStates & (1 << 5)) == (1 << 5);
                                BMSInstance.PackStates.Limit = (packAlarm.packs[index].InstructionsStates & (1 << 0)) == (1 << 0);
                                // The current direction comes from the last 0x42 reading, not from
                                // this frame. Exactly zero counts as neither charging nor
                                // discharging.
                                BMSInstance.PackStates.NomalChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent > 0;
                                BMSInstance.PackStates.NomalDisChargeCurrent = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent < 0;

                                // The LED and limit control bits are active-low (a set bit means
                                // disabled). The beeper bit is active-high.
                                BMSInstance.PackStates.UpdateLEDAlarmEnable(!((packAlarm.packs[index].ControlStates & (1 << 5)) == (1 << 5)));
                                BMSInstance.PackStates.UpdateLimitEnable(!((packAlarm.packs[index].ControlStates & (1 << 4)) == (1 << 4)));
                                BMSInstance.PackStates.UpdateBeepAlarmEnable((packAlarm.packs[index].ControlStates & (1 << 0)) == (1 << 0));

                                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(packAlarm.packs[index].ErrStates);
                                // The instruction byte doubles as the third protect byte. Its bit
                                // 0x10 switches the short-circuit text to reversed charger.
                                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(packAlarm.packs[index].ProtectStates1, packAlarm.packs[index].ProtectStates2, packAlarm.packs[index].InstructionsStates);
                                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(packAlarm.packs[index].AlarmStates1, packAlarm.packs[index].AlarmStates2);
                                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                if (BMSInstance.ParallerMonitoringEnable)
                                {
                                    // A log row is added when polling is off, when polling has
                                    // moved to a different pack than the one last logged, or when
                                    // only one pack exists. The reply must also belong to the
                                    // selected pack, which is checked through the pack number in
                                    // the request's info byte.
                                    if ((!BMSInstance.IsPolling || (BMSInstance.SelectPack != pack && BMSInstance.IsPolling) || (BMSInstance.PACKS.Count == 1 && BMSInstance.IsPolling)))
                                    {
                                        if (_rpack.PACKCOMMAND[0] == BMSInstance.SelectPack)
                                        {
                                            pack = BMSInstance.SelectPack;
                                            TaskManager manager = SimpleIoc.Default.GetInstance<TaskManager>();
                                            // The grid columns are generated once, on the first
                                            // logged row.
                                            if (!manager.GenedColumn)
                                            {
                                                Messenger.Default.Send<object>(new object(), "GenColumn");
                                                manager.GenedColumn = true;
                                            }
                                            SinglePackData s = new SinglePackData();
                                            s.Current = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent;
                                            // Row numbers continue from the current count,
                                            // starting at 1.
                                            s.Index = BMSInstance.SinglePackDatas.Count() + 1;
                                            s.TotalVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage;
                                            s.SOC = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC;
                                            s.DataTime = DateTime.Now.ToString();
                                            s.PackNo = BMSInstance.SelectPack;
                                            s.FullCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity;
                                            s.RemainingCapacity = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity;

                                            s.WarnningMsg = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                                            s.ProtectMsg = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                                            s.ErrMsg = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                                            s.SingleMaxVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage;
                                            s.SingleMinVoltage = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries)
                                            {
                                                s.SingleBMSVoltages.Add(item.Voltage);
                                            }

                                            foreach (var item in BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures)
                                            {
                                                s.Temperatures.Add(item.Temperature);
                                            }

                                            if (BMSInstance.Write2DBEnable)
                                            {
                                                // The database table is created on the first logged
                                                // row and named after the local time, down to the
                                                // second. Its column count is fixed from this first
                                                // row's cell and temperature counts.
                                                if (!manager.CreatedTable)
                                                {
                                                    manager.tableName = DateTime.Now.ToString("yyyyMMddHHmmss");
                                                    manager.CreateTable(s.SingleBMSVoltages.Count(), s.Temperatures.Count());
                                                    manager.CreatedTable = true;
                                                }
                                                manager.InsertData(s);
                                            }
                                            // The row is added on the UI thread and the grid
                                            // scrolls to it. The database insert has already run
                                            // on the receive thread.
                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                BMSInstance.SinglePackDatas.Add(s);
                                                Messenger.Default.Send<object>(new object(), "ScrollLast");
                                            });
                                        }
                                    }
                                }
                                SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                                SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                                #endregion 解析数据
                            }
                            catch (Exception ex)
                            {
                                if (SimpleIoc.Default.GetInstance<ConfigManager>().SysConfig.Log)
                                {
                                    LogHelper.WriteLog("解析44命令失败,丢弃，" + ex.ToString());
                                }
                                BMSInstance.IsRun = RunStatusEnum.Fail;
                                SimpleIoc.Default.GetInstance<TaskManager>().errIndex += 1;
                            }
                        }
                        break;
                    }

                #endregion 读取告警信息 0x44

                #region 软件版本号信息

                case 0xC1:
                    {
                        // Accepts only a 20-byte version field. Other lengths leave the exchange
                        // unanswered and the version unchanged. NULs and spaces are removed from
                        // the text.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 20)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            string ver = (ASCIIEncoding.ASCII.GetString(_rpack.Bytes, 0, 20) ?? "").Replace("\0", "").Replace(" ", "");
                            BMSInstance.SoftWareVersion = ver;
                            BMSInstance.CurrentAdr = _rpack.adr;
                        }
                        break;
                    }

                #endregion 软件版本号信息

                #region 产品信息

                case 0xC2:
                    {
                        // Accepts only 40 bytes: characters 0-19 are the BMS model and the rest is
                        // the pack model. Other lengths are ignored.
                        if (_rpack.Bytes != null && _rpack.Bytes.Length == 40)
                        {
                            BMSInstance.CurrentAdr = _rpack.adr;
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            int len = _rpack.InfoLen / 2;
                            bool bol = false;
                            // InfoLen counts hex characters, so half of it is the byte count.
                            // Example: 80 characters give 40 bytes, 20 of them for the pack name.
                            int g = len - 20;
                            byte[] byte2 = new byte[g];

                            string bms = String.Empty;
                            string pack = String.Empty;
                            for (int i = 0; i < len; i++)
                            {
                                if (i <= 19)
                                {
                                    string byte11 = ASCIIEncoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                    bms += byte11;
                                }
                                else
                                {
                                    bol = true;
                                    if (i - 20 < g)
                                    {
                                        string byte22 = ASCIIEncoding.ASCII.GetString(_rpack.Bytes).Substring(i, 1);
                                        pack += byte22;
                                    }
                                }
                            }

                            bms = bms.Replace("\0", "").Replace(" ", "");
                            if (bol)
                            {
                                pack = pack.Replace("\0", "").Replace(" ", "");
                                BMSInstance.PACKInfo = pack;
                            }

                            BMSInstance.BMSInfo = bms;
                        }
                        break;
                    }

                #endregion 产品信息

                #region 本机历史记录

                case 0xA1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;

                            // An empty record marks the end of the history. Reading stops and
                            // normal polling resumes. The same happens below when a record cannot
                            // be parsed or when Bytes is null.
                            if (_rpack.Bytes.Length == 0)
                            {
                                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                manager.ContinuePolling(true);
                                return;
                            }

                            try
                            {
                                byte[] Data_Vol = _rpack.Bytes;
                                SinglePackData data = new SinglePackData();
                                data.PackNo = BMSInstance.SelectPack;

                                int p_Read = 0;

                                //采集时间
                                string dataTime = string.Empty;
                                // A history record has this layout: 6 time bytes (year minus 2000
                                // first), a cell count, big-endian mV per cell, a temperature
                                // count, big-endian 0.1 K per temperature, signed current in 10 mA
                                // units, voltage in mV, remaining and full capacity (each
                                // multiplied by 10), then six status bytes.
                                dataTime += (Data_Vol[p_Read++] + 2000).ToString();
                                dataTime += "-";
                                dataTime += Data_Vol[p_Read++].ToString();
                                dataTime += "-";
                                dataTime += Data_Vol[p_Read++].ToString();
                                dataTime += " ";
                                dataTime += Data_Vol[p_Read++].ToString();
                                dataTime += ":";
                                dataTime += Data_Vol[p_Read++].ToString();
                                dataTime += ":";
                                dataTime += Data_Vol[p_Read++].ToString();

                                data.DataTime = dataTime;
                                data.Index = BMSInstance.BoardData.Count() + 1;

                                // 节数
                                int Vol_Num = Data_Vol[p_Read++];
                                for (int j = 0; j < Vol_Num; j++)
                                {
                                    // Each cell takes two bytes, and the read position advances
                                    // once per byte. Example: 0x0C 0xE4 gives 3300 mV.
                                    data.SingleBMSVoltages.Add((ushort)(Data_Vol[p_Read++] << 8) + Data_Vol[p_Read++]);
                                }
                                //温度
                                int temp_num = Data_Vol[p_Read++];
                                for (int j = 0; j < temp_num; j++)
                                {
                                    // The 0.1 K encoding with an offset of 2730: 2980 gives 25.0
                                    // °C.
                                    double t = (((ushort)((Data_Vol[p_Read++] << 8) + Data_Vol[p_Read++])) - 2730) / 10.0;
                                    data.Temperatures.Add(t);
                                }
                                //总电流。单位 0.01A
                                data.Current = (short)((Data_Vol[p_Read++] << 8) + Data_Vol[p_Read++]) / 100.0;

                                //总电压
                                data.TotalVoltage = (int)(((Data_Vol[p_Read++] << 8) + Data_Vol[p_Read++])) / 1000.0;
                                data.RemainingCapacity = (int)(((Data_Vol[p_Read++] << 8) + Data_Vol[p_Read++])) * 10;
                                data.FullCapacity = (int)(((Data_Vol[p_Read++] << 8) + Data_Vol[p_Read++])) * 10;
                                // SOC is limited to the range 0-100.
                                double _soc = Math.Round(data.RemainingCapacity / data.FullCapacity * 100.0, 0);
                                if (_soc > 100) _soc = 100;
                                if (_soc < 0) _soc = 0;
                                data.SOC = _soc;

                                byte Read_BatProtection1, Read_BatProtection2, Read_BatFault, Read_BatWarn1, Read_BatWarn2, TEMProtection3;

                                //电池保护状态
                                Read_BatProtection1 = Data_Vol[p_Read++];
                                Read_BatProtection2 = Data_Vol[p_Read++];
                                Read_BatFault = Data_Vol[p_Read++];
                                Read_BatWarn1 = Data_Vol[p_Read++];
                                Read_BatWarn2 = Data_Vol[p_Read++];
                                TEMProtection3 = Data_Vol[p_Read++];

                                // An empty cell list makes Max or Min throw, which takes the catch
                                // path and ends the history read.
                                data.SingleMaxVoltage = data.SingleBMSVoltages.Max();
                                data.SingleMinVoltage = data.SingleBMSVoltages.Min();
                                data.SingleVoltageDiff = data.SingleMaxVoltage - data.SingleMinVoltage;
                                data.ErrMsg = GetFaultStr(Read_BatFault);
                                data.ProtectMsg = GetProtectStr(Read_BatProtection1, Read_BatProtection2, TEMProtection3);
                                data.WarnningMsg = GetAlarmStr(Read_BatWarn1, Read_BatWarn2);

                                // Asks for the history grid columns to be built for this record's
                                // cell and temperature counts.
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
                                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                                BMSInstance.IsReadBoardRecords = false;
                                manager.ContinuePolling(true);
                            }
                        }
                        else
                        {
                            TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                            BMSInstance.IsReadBoardRecords = false;
                            manager.ContinuePolling(true);
                        }
                        break;
                    }

                #endregion 本机历史记录

                #region 电池系统的日期和时间

                case 0xB1:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] Data_Date = _rpack.Bytes;
                            string str = "";
                            int p_Read = 0;
                            // The year comes back as an offset from 2000. The other fields are
                            // padded to two digits, so the result reads like "yyyy-MM-dd
                            // HH:mm:ss".
                            str += (Data_Date[p_Read++] + 2000).ToString();
                            str += "-";
                            str += Data_Date[p_Read++].ToString("D2");
                            str += "-";
                            str += Data_Date[p_Read++].ToString("D2");
                            str += " ";
                            str += Data_Date[p_Read++].ToString("D2");
                            str += ":";
                            str += Data_Date[p_Read++].ToString("D2");
                            str += ":";
                            str += Data_Date[p_Read++].ToString("D2");
                            BMSInstance.BMSTime = str;
                            // Shows the success banner for one second without blocking the receive
                            // thread.
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }

                #endregion 电池系统的日期和时间

                #region 单体过压参数 0xd0 0xd1 0xd2 0xd3

                case 0xD0:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // A non-zero reply code after a write shows the error banner and
                            // clears the executing indicator. The progress text below still
                            // advances.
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
                            // The "n/15" progress counts through the 15-step sequences in
                            // SetParamSetting and GetParamSetting. Each reply handler sets its own
                            // step number.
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The reply layout mirrors 0xD0: an enable byte, warning, protect and
                            // recovery in mV, and a delay in 0.1 s. Example: 3650 is shown as
                            // "3.65" and a delay of 20 as "2000" (ms).
                            BMSInstance.FormCfg1[0].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[0].SetWarnningValue((Math.Round((vw) / 1000.0, 2)).ToString());
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[0].SetProtectValue((Math.Round((vp) / 1000.0, 2)).ToString());
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((Math.Round((vr) / 1000.0, 2)).ToString());
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.FormCfg1[0].SetProtectionDelayValue((p_Delay * 100).ToString());
                        }

                        break;
                    }
                case 0xD2:
                    {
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
                    }
                case 0xD3:
                    {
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

                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The 0xD3 reply uses the same layout as 0xD1, decoded into
                            // FormCfg1[1].
                            BMSInstance.FormCfg1[1].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[1].SetWarnningValue((Math.Round((vw) / 1000.0, 2)).ToString());
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[1].SetProtectValue((Math.Round((vp) / 1000.0, 2)).ToString());
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((Math.Round((vr) / 1000.0, 2)).ToString());
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.FormCfg1[1].SetProtectionDelayValue((p_Delay * 100).ToString());
                        }

                        break;
                    }

                #endregion 单体过压参数 0xd0 0xd1 0xd2 0xd3

                #region 总压过压参数 0xd4 0xd5 0xd6 0xd7

                case 0xD4:
                    {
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
                    }
                case 0xD5:
                    {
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

                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The 0xD5 reply uses the same layout, decoded into FormCfg1[2] (pack
                            // over-voltage).
                            BMSInstance.FormCfg1[2].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[2].SetWarnningValue((Math.Round((vw) / 1000.0, 2)).ToString());
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[2].SetProtectValue((Math.Round((vp) / 1000.0, 2)).ToString());
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((Math.Round((vr) / 1000.0, 2)).ToString());
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.FormCfg1[2].SetProtectionDelayValue((p_Delay * 100).ToString());
                        }

                        break;
                    }
                case 0xD6:
                    {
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
                    }
                case 0xD7:
                    {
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
                            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(3/15)";

                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The 0xD7 reply uses the same layout, decoded into FormCfg1[3] (pack
                            // under-voltage).
                            BMSInstance.FormCfg1[3].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[3].SetWarnningValue((Math.Round((vw) / 1000.0, 2)).ToString());
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[3].SetProtectValue((Math.Round((vp) / 1000.0, 2)).ToString());
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((Math.Round((vr) / 1000.0, 2)).ToString());
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.FormCfg1[3].SetProtectionDelayValue((p_Delay * 100).ToString());
                        }

                        break;
                    }

                #endregion 总压参数 0xd4 0xd5 0xd6 0xd7

                #region 充放电过流参数

                case 0xD8:
                    {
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
                    }
                case 0xD9:
                    {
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

                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The reply holds an enable byte, protect and recovery currents in
                            // amperes as unsigned words, and a delay in 0.1 s that is converted
                            // back to ms.
                            BMSInstance.BmsCfgs[0].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[0].Configs[0].SetValue(vp);
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[0].Configs[1].SetValue(vr);
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.BmsCfgs[0].Configs[2].SetValue(p_Delay * 100);
                        }

                        break;
                    }
                case 0xDA:
                    {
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
                    }
                case 0xDB:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            BMSInstance.BmsCfgs[2].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            // Discharge currents come back as signed 16-bit values. Math.Abs shows
                            // them as positive magnitudes. Example: 0xFF 0x38 is -200, shown as
                            // 200.
                            short vp = (short)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[2].Configs[0].SetValue(Math.Abs(vp));
                            short vr = (short)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[2].Configs[1].SetValue(Math.Abs(vr));
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.BmsCfgs[2].Configs[2].SetValue(p_Delay * 100);
                        }

                        break;
                    }

                #endregion 充放电过流参数

                #region 高低温参数

                case 0xDC:
                    {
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
                    }
                case 0xDD:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The first three words are the charge limits (FormCfg2[0]) and the
                            // next three the discharge limits (FormCfg2[2]). One enable byte
                            // covers both. Raw 0.1 K values are converted to °C. Example: 3180
                            // gives 45.
                            BMSInstance.FormCfg2[0].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[0].SetWarnningValue(((Math.Round(vw / 10.0, 2) - 273).ToString()));
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[0].SetProtectValue(((Math.Round(vp / 10.0, 2) - 273).ToString()));
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[0].SetProtectionRecoveryValue(((Math.Round(vr / 10.0, 2) - 273).ToString()));
                            BMSInstance.FormCfg2[2].IsEnable = BMSInstance.FormCfg2[0].IsEnable;
                            ushort vlw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[2].SetWarnningValue(((Math.Round(vlw / 10.0, 2) - 273).ToString()));
                            ushort vlp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[2].SetProtectValue(((Math.Round(vlp / 10.0, 2) - 273).ToString()));
                            ushort vlr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[2].SetProtectionRecoveryValue(((Math.Round(vlr / 10.0, 2) - 273).ToString()));
                        }

                        break;
                    }
                case 0xDE:
                    {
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
                    }
                case 0xDF:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // Low-temperature reply: charge limits go to FormCfg2[1] and discharge
                            // limits to FormCfg2[3], sharing one enable byte. Example: 2630 gives
                            // -10 °C.
                            BMSInstance.FormCfg2[1].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[1].SetWarnningValue(((Math.Round(vw / 10.0, 2) - 273).ToString()));
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[1].SetProtectValue(((Math.Round(vp / 10.0, 2) - 273).ToString()));
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[1].SetProtectionRecoveryValue(((Math.Round(vr / 10.0, 2) - 273).ToString()));
                            BMSInstance.FormCfg2[3].IsEnable = BMSInstance.FormCfg2[1].IsEnable;
                            ushort vlw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[3].SetWarnningValue(((Math.Round(vlw / 10.0, 2) - 273).ToString()));
                            ushort vlp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[3].SetProtectValue(((Math.Round(vlp / 10.0, 2) - 273).ToString()));
                            ushort vlr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[3].SetProtectionRecoveryValue(((Math.Round(vlr / 10.0, 2) - 273).ToString()));
                        }

                        break;
                    }

                #endregion 高低温参数

                #region 放电过流参数2

                case 0xE2:
                    {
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
                    }
                case 0xE3:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // Signed amperes shown as a magnitude, and the delay converted from 25
                            // ms steps back to ms. Example: 12 gives 300.
                            short vp = (short)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[2].Configs[3].SetValue(Math.Abs(vp));
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.BmsCfgs[2].Configs[4].SetValue(p_Delay * 25);
                        }
                        break;
                    }

                #endregion 放电过流参数2

                #region 短路延时参数

                case 0xE4:
                    {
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
                    }

                case 0xE5:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // A one-byte delay in 25 ms steps. Example: 8 gives 200 ms.
                            byte p_Delay = Data_Date[p_Read];
                            BMSInstance.BmsCfgs[2].Configs[5].SetValue(p_Delay * 25);
                        }
                        break;
                    }

                #endregion 短路延时参数

                #region 休眠

                case 0xA8:
                    {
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
                    }

                case 0xA0:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // Sleep voltage in mV (converted to volts) followed by the sleep
                            // delay, unscaled.
                            ushort p_value = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[3].Configs[2].SetValue((double)(p_value / 1000.0));
                            ushort p_delay = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[3].Configs[3].SetValue(p_delay);
                        }
                        break;
                    }

                #endregion 休眠

                #region 均衡参数

                case 0xB5:
                    {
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
                    }

                case 0xB6:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // Balance start voltage in mV (converted to volts) followed by the
                            // voltage difference, unscaled.
                            ushort p_value1 = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[3].Configs[0].SetValue((double)(p_value1 / 1000.0));
                            ushort p_value2 = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[3].Configs[1].SetValue(p_value2);
                        }
                        break;
                    }

                #endregion 均衡参数

                #region 充电截止参数

                case 0xAE:
                    {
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
                    }
                case 0xAF:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // Cut-off voltage in mV (converted to volts), cut-off current
                            // unscaled, and the low-capacity alarm in one byte. This mirrors the
                            // 0xAE write.
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[1].Configs[0].SetValue((double)(vp / 1000.0));
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.BmsCfgs[1].Configs[1].SetValue(vr);
                            byte p_Delay = Data_Date[p_Read++];
                            BMSInstance.BmsCfgs[1].Configs[2].SetValue(p_Delay);
                        }
                        break;
                    }

                #endregion 充电截止参数

                #region MOSFET高温参数

                case 0xE0:
                    {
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
                    }

                case 0xE1:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // A single MOSFET set: enable byte, warning, protect and recovery in
                            // 0.1 K.
                            BMSInstance.FormCfg2[4].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[4].SetWarnningValue(((Math.Round(vw / 10.0, 2) - 273).ToString()));
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[4].SetProtectValue(((Math.Round(vp / 10.0, 2) - 273).ToString()));
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[4].SetProtectionRecoveryValue(((Math.Round(vr / 10.0, 2) - 273).ToString()));
                        }
                        break;
                    }

                #endregion MOSFET高温参数

                #region 环境温度

                case 0xE6:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            // The ambient commands are step 15, the last of both sequences, so
                            // they clear the executing flag and the progress text.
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
                    }

                case 0xE7:
                    {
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
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The first half is the high-temperature set (FormCfg2[6]) and the
                            // second half the low set (FormCfg2[5]). The enable byte is copied to
                            // both.
                            BMSInstance.FormCfg2[6].IsEnable = Data_Date[p_Read++] == 0 ? false : true;
                            ushort vw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[6].SetWarnningValue(((Math.Round(vw / 10.0, 2) - 273).ToString()));
                            ushort vp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[6].SetProtectValue(((Math.Round(vp / 10.0, 2) - 273).ToString()));
                            ushort vr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[6].SetProtectionRecoveryValue(((Math.Round(vr / 10.0, 2) - 273).ToString()));
                            BMSInstance.FormCfg2[5].IsEnable = BMSInstance.FormCfg2[6].IsEnable;
                            ushort vlw = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[5].SetWarnningValue(((Math.Round(vlw / 10.0, 2) - 273).ToString()));
                            ushort vlp = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[5].SetProtectValue(((Math.Round(vlp / 10.0, 2) - 273).ToString()));
                            ushort vlr = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.FormCfg2[5].SetProtectionRecoveryValue(((Math.Round(vlr / 10.0, 2) - 273).ToString()));
                        }
                        break;
                    }

                #endregion 环境温度

                #region 容量参数和启动电流

                case 0xA6:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // Capacities come back divided by 10, the same scaling as the 0xA7
                            // write. Example: 0x27 0x10 is 10000, shown as 100000.
                            ushort remaining = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.SystemCfgs[5].Configs[0].SetValue = remaining * 10;
                            ushort fully = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.SystemCfgs[5].Configs[1].SetValue = fully * 10;
                            ushort design = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.SystemCfgs[5].Configs[2].SetValue = design * 10;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }

                case 0xED:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // The start-up current is an unscaled big-endian word, the same
                            // encoding as the 0xEE write.
                            ushort startUpCurrent = (ushort)((Data_Date[p_Read++] << 8) + Data_Date[p_Read++]);
                            BMSInstance.SystemCfgs[3].Configs[0].SetValue = startUpCurrent;
                            Task.Factory.StartNew(() =>
                            {
                                BMSInstance.ShowSuccess = true;
                                Thread.Sleep(1000);
                                BMSInstance.ShowSuccess = false;
                            });
                        }
                        break;
                    }

                #endregion 容量参数和启动电流

                #region 逆变器协议

                case 0xEB:
                    {
                        if (_rpack.Bytes != null)
                        {
                            SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                            SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
                            byte[] Data_Date = _rpack.Bytes;
                            int p_Read = 0;
                            // Only a 3-byte reply (CAN code, RS485 code, mode) is decoded. Any
                            // other length sets all three to -1, which the UI shows as unknown.
                            if (Data_Date.Length == 3)
                            {
                                byte CAN = Data_Date[p_Read++];
                                byte RS485 = Data_Date[p_Read++];
                                BMSInstance.ProtocolSetting.Mode = Data_Date[p_Read++];
                                // Device codes are turned back into list positions. A code missing
                                // from the table leaves the previous selection. If the same code
                                // appeared twice, the last match would win.
                                for (int i = 0; i < CANProtocolCodes.Count; i++)
                                {
                                    if (CANProtocolCodes[i].Code == CAN)
                                    {
                                        BMSInstance.ProtocolSetting.CanProtocol = i;
                                    }
                                }
                                for (int i = 0; i < RS485ProtocolCodes.Count; i++)
                                {
                                    if (RS485ProtocolCodes[i].Code == RS485)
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

                #endregion 逆变器协议

                // Replies to commands without a dedicated handler (MOSFET control, sleep, reset,
                // clock set, calibration and similar). A non-zero reply code only shows the error
                // banner and returns without marking the exchange as answered.
                default:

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
                            break;
                        }
                        SimpleIoc.Default.GetInstance<TaskManager>().communication = 0;
                        SimpleIoc.Default.GetInstance<TaskManager>().Analysed = true;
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

        #endregion 解析数据 - AnalyseData(RecivePack _rpack)

        #region 生成系统设置列表 - GenSystemSettingPack()

        /// <summary>
        /// 生成系统设置列表 - GenSystemSettingPack()
        /// </summary>
        /// <returns>系统设置列表</returns>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            // The SystemCfgs indexes used by the command builders follow this order: [0] voltage
            // calibration, [1] current calibration, [2] cell count, [3] start-up current and
            // limit, [4] intermittent charge, [5] capacities, [6] cycle count, [7] product names.
            ObservableCollection<SystemSettingPack> pack = new ObservableCollection<SystemSettingPack>();
            SystemSettingPack sysp1 = new SystemSettingPack(BMSInstance);
            sysp1.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig cfg1 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0.0, BMSInstance);
            cfg1.IsTextBox = true;
            cfg1.CanCalibration = true;
            cfg1.Calibration = new RelayCommand(() =>
            {
                // Each command handler resolves the BMS, the TaskManager and the active protocol
                // link from the container when it runs, not when the list is built, so it acts on
                // the protocol selected at that moment.
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused before the one-shot request is queued and resumed
                        // afterwards, so the request does not share the link with a cyclic read.
                        // The work runs off the UI thread.
                        taskManager.StopPolling(true);
                        var packCalibration = link.CalibrationReferenceVoltage(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp1.Configs.Add(cfg1);
            SystemConfig cfg2 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0.0, BMSInstance);
            cfg2.IsTextBox = true;
            cfg2.CanCalibration = true;
            cfg2.Calibration = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.CalibrationTotalVoltage(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp1.Configs.Add(cfg2);
            pack.Add(sysp1);

            SystemSettingPack sysp2 = new SystemSettingPack(BMSInstance);
            sysp2.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig cfg3 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0.0, BMSInstance);
            cfg3.CanCalibration = true;
            cfg3.IsTextBox = true;
            cfg3.Calibration = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.CalibrationChargingCurrent(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            cfg3.CanReset = true;
            cfg3.Reset = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reset sends zero as the charging-current calibration value. The stored
                        // SetValue is changed before the packet is built.
                        Instance.SystemCfgs[1].Configs[0].SetValue = 0;
                        var packCalibration = link.CalibrationChargingCurrent(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp2.Configs.Add(cfg3);
            SystemConfig cfg4 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0.0, BMSInstance);
            cfg4.IsTextBox = true;
            cfg4.CanCalibration = true;
            cfg4.Calibration = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.CurrentZeroCalibration(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp2.Configs.Add(cfg4);
            SystemConfig cfg5 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0.0, BMSInstance);
            cfg5.CanCalibration = true;
            cfg5.IsTextBox = true;
            cfg5.Calibration = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.CalibrationDisChargingCurrent(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            cfg5.CanReset = true;
            cfg5.Reset = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Reset writes zero into the discharge-current calibration and sends it.
                        Instance.SystemCfgs[1].Configs[2].SetValue = 0;
                        var packCalibration = link.CalibrationDisChargingCurrent(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp2.Configs.Add(cfg5);
            pack.Add(sysp2);

            SystemSettingPack sysp0 = new SystemSettingPack(BMSInstance);
            sysp0.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig cfg0 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0.0, BMSInstance);
            cfg0.IsTextBox = true;
            cfg0.CanWrite = true;
            cfg0.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.SetNumberOfBattery(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp0.Configs.Add(cfg0);
            pack.Add(sysp0);

            SystemSettingPack sysp7 = new SystemSettingPack(BMSInstance);
            sysp7.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig cfg18 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0.0, BMSInstance);
            // SetItemSource arguments come straight from here. A field that uses it is not given
            // IsTextBox until after the call.
            cfg18.SetItemSource(1, 1, 230);
            cfg18.CanWrite = true;
            cfg18.IsTextBox = true;
            cfg18.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.SetCurrentLimitParameters(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            cfg18.CanRead = true;
            cfg18.Read = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.ReadCurrentLimitParameters(Instance.SelectPack);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp7.Configs.Add(cfg18);
            SystemConfig cfg19 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0.0, BMSInstance);
            cfg19.SetItemSource(5, 1, 100);
            cfg19.IsCheckBox = true;
            cfg19.CanWrite = true;
            cfg19.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // The checkbox state chooses between the OpenForcing and CloseForcing
                        // control commands, sent through 0x99.
                        var packCalibration = link.ControlCommand(Instance.SystemCfgs[3].Configs[1].BValue ? ControlCategory.OpenForcing : ControlCategory.CloseForcing, Instance.SelectPack);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp7.Configs.Add(cfg19);
            pack.Add(sysp7);
            SystemSettingPack sysp8 = new SystemSettingPack(BMSInstance);
            sysp8.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig cfg20 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0.0, BMSInstance);
            cfg20.SetItemSource(75, 1, 96);
            cfg20.CanWrite = true;
            cfg20.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.SetCapacityReleasePercentage(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp8.Configs.Add(cfg20);
            pack.Add(sysp8);
            SystemSettingPack sysp9 = new SystemSettingPack(BMSInstance);
            sysp9.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            SystemConfig cfg21 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0.0, BMSInstance);
            cfg21.IsTextBox = true;
            sysp9.Configs.Add(cfg21);
            SystemConfig cfg22 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0.0, BMSInstance);
            cfg22.IsTextBox = true;
            sysp9.Configs.Add(cfg22);
            SystemConfig cfg23 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0.0, BMSInstance);
            cfg23.IsTextBox = true;
            sysp9.Configs.Add(cfg23);
            sysp9.HasRead = true;
            sysp9.HasWrite = true;
            sysp9.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.SetPACKCapacityInfo(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp9.Read = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.GetPACKCapacityInfo(Instance.SelectPack);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            pack.Add(sysp9);

            SystemSettingPack sysp10 = new SystemSettingPack(BMSInstance);
            sysp10.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig cfg24 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0.0, BMSInstance);
            cfg24.SetItemSource(0, 1, 65535);
            cfg24.IsTextBox = true;
            cfg24.CanWrite = true;
            cfg24.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                // Values from 0 up to 65534 are sent. Anything else returns without sending and
                // without any message.
                if (Instance.SystemCfgs[6].Configs[0].SetValue < 65535 && Instance.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    if (Instance.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var packCalibration = link.SetNumberOfCharges(Instance);
                            taskManager.Transfer_Enqueue(packCalibration);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            }, false);
            sysp10.Configs.Add(cfg24);
            pack.Add(sysp10);

            SystemSettingPack sysp1112 = new SystemSettingPack(BMSInstance);
            sysp1112.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig cfg25 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0.0, BMSInstance);
            cfg25.IsText = true;
            cfg25.IsTextBox = true;
            cfg25.CanWrite = true;
            cfg25.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.SetBMSProductInformation(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp1112.Configs.Add(cfg25);

            SystemConfig cfg26 = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0.0, BMSInstance);
            cfg26.IsText = true;
            cfg26.IsTextBox = true;
            cfg26.CanWrite = true;
            // This repeats the previous line.
            cfg26.CanWrite = true;
            cfg26.Write = new RelayCommand(() =>
            {
                BMS Instance = (BMS)SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager configManager = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                if (Instance.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var packCalibration = link.SetPACKProductInformation(Instance);
                        taskManager.Transfer_Enqueue(packCalibration);
                        taskManager.ContinuePolling(true);
                    });
                }
            }, false);
            sysp1112.Configs.Add(cfg26);
            pack.Add(sysp1112);
            return pack;
        }

        #endregion 生成系统设置列表 - GenSystemSettingPack()

        #region 写保护参数 - SetParamSetting()

        /// <summary>
        /// 写保护参数 - SetParamSetting()
        /// </summary>
        public override void SetParamSetting()
        {
            // Queues all 15 protection writes in order. Each reply handler updates the "n/15"
            // progress, and the 0xE6 reply clears it at the end. The numbers shown in the progress
            // text come from the handlers in AnalyseData.
            TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            //1
            var packSingleCharge = SetSingleOverChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(packSingleCharge);
            //2
            var packSingleDisCharge = SetSingleOverDisChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(packSingleDisCharge);
            //3
            var packTotalCharge = SetTotalOverChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(packTotalCharge);
            //4
            var packTotalDisCharge = SetTotalOverDisChargeParameters(BMSInstance);
            manager.Transfer_Enqueue(packTotalDisCharge);
            //5
            var packChargeOverCurrent = SetChargeOverCurrentParameters(BMSInstance);
            manager.Transfer_Enqueue(packChargeOverCurrent);
            //6
            var packDisChargeOverCurrent1 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            manager.Transfer_Enqueue(packDisChargeOverCurrent1);
            //7
            var packDisChargeOverCurrent2 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            manager.Transfer_Enqueue(packDisChargeOverCurrent2);
            //8
            var packSoc = SetFullParametersAndBatteryAlarm(BMSInstance);
            manager.Transfer_Enqueue(packSoc);
            //9
            var packHight = SetBatteryHighTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(packHight);
            //10
            var packLow = SetBatteryLowTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(packLow);
            //11
            var packShortCircuitDelay = SetShortCircuitDelayParameters(BMSInstance);
            manager.Transfer_Enqueue(packShortCircuitDelay);
            //12
            var packEqualization = SetEqualizationParameters(BMSInstance);
            manager.Transfer_Enqueue(packEqualization);
            //13
            var packHibernate = SetSingleHibernateParameter(BMSInstance);
            manager.Transfer_Enqueue(packHibernate);
            //14
            var packMosHigh = SetMOSFETHighTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(packMosHigh);
            //15
            var packEvn = SetAmbientTemperatureParameters(BMSInstance);
            manager.Transfer_Enqueue(packEvn);
        }

        #endregion 写保护参数 - SetParamSetting()

        #region 读保护参数 - GetParamSetting()

        /// <summary>
        /// 读保护参数 - GetParamSetting()
        /// </summary>
        public override void GetParamSetting()
        {
            // Queues the 15 reads in the same order as the writes, except that pack under-voltage
            // (0xD7) is read before pack over-voltage (0xD5), matching the 3/15 and 4/15 labels in
            // their handlers.
            TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            //1
            var packSingleCharge = ReadSingleOverChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packSingleCharge);
            //2
            var packSingleDisCharge = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packSingleDisCharge);
            //3
            var packTotalDisCharge = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packTotalDisCharge);
            //4
            var packTotalCharge = ReadTotalOverChargeParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packTotalCharge);
            //5
            var packChargeOverCurrent = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packChargeOverCurrent);
            //6
            var packDisChargeOverCurrent1 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packDisChargeOverCurrent1);
            //7
            var packDisChargeOverCurrent2 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packDisChargeOverCurrent2);
            //8
            var packSoc = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            manager.Transfer_Enqueue(packSoc);
            //9
            var packHight = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packHight);
            //10
            var packlow = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packlow);
            //11
            var packShortCircuitDelay = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packShortCircuitDelay);
            //12
            var packEqualization = GetEqualizationParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packEqualization);
            //13
            var packHibernate = ReadSingleHibernateParameter(BMSInstance.Adr);
            manager.Transfer_Enqueue(packHibernate);
            //14
            var packMosHigh = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packMosHigh);
            //15
            var packEvn = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            manager.Transfer_Enqueue(packEvn);
        }

        #endregion 读保护参数 - GetParamSetting()

        #region 协议相关命令

        #region 读取波特率 - GetProtocolSerials(byte adr)

        /// <summary>
        /// 读取波特率 - GetProtocolSerials(byte adr)
        /// </summary>
        /// <param name="adr">通讯地址</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack sPacks = new SendPack();
            // Command code 0x00 with no info is used as the request for both protocol queries.
            byte cmd = 0x00;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取波特率 - GetProtocolSerials(byte adr)

        #region 读取协议名称 - GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)

        /// <summary>
        /// 读取协议名称 - GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        /// </summary>
        /// <param name="language">读取语言</param>
        /// <param name="protocolType">协议类型</param>
        /// <param name="adr">通讯地址</param>
        /// <param name="start">起始</param>
        /// <param name="end">结束</param>
        /// <returns>RS232协议包</returns>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack sPacks = new SendPack();
            // The language, type and range arguments are not encoded. The same empty 0x00 request
            // is sent.
            byte cmd = 0x00;
            byte[] buf = GenCommand(new byte[0], adr, cmd);
            sPacks.command = buf;
            sPacks.cmd = cmd;
            return sPacks;
        }

        #endregion 读取协议名称 - GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)

        #endregion 协议相关命令

        #region 读取软件版本号信息 - GetPaceSoftwareVersionInformation(byte adr)

        /// <summary>
        /// 读取软件版本号信息 - GetPaceSoftwareVersionInformation(byte adr)
        /// </summary>
        /// <param name="adr">模块地址</param>
        /// <returns>SOFTWARE 号 -{19}</returns>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // HS_PACE_232_BP_V16无该功能
            return null;
        }

        #endregion 读取软件版本号信息 - GetPaceSoftwareVersionInformation(byte adr)

        #endregion 方法
    }
}
