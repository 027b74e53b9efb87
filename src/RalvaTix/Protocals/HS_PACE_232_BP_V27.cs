/*
 * Implements one serial-port protocol for a BMS device. It builds request frames, writes them to
 * the port, reassembles the ASCII-hex reply and publishes it as a RecivePack. Each request builder
 * packs its parameters into big-endian bytes and passes them, with the address and a command code,
 * to GenCommand; it returns a SendPack holding the result. SendMessage writes those bytes and
 * empties the receive buffer. Incoming bytes are appended to _surplusByte by the DataReceived
 * handler until the buffer holds one frame that passes the length check, the delimiter check and
 * ChkResponseData. The data field is then hex-decoded and sent through the MVVM Light messenger
 * under the "RegisterCMD" token. The three Get...Str methods turn status bytes into
 * comma-separated localized text.
 */
using System;
using System.Text;
using System.IO.Ports;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Interface;
using System.Collections.Generic;
using System.Globalization;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V27 : RS232Protocal
    {
        private bool isFF = false;
        /// <summary>
        /// BMS实例
        /// </summary>
        private BMS BMSInstance = null;

        // 需要缓冲接收到的数据
public byte[] _surplusByte = new byte[1024];

private List<RecivePack> recivePacks = new List<RecivePack>(); //用于存储已接受的包信息
private int pack;

/// <summary>
/// pack
/// </summary>
private byte PACKCOMMAND = 0x01;

        /// <summary>
        /// Stores the given BMS and fills in the protocol identifiers inherited from RS232Protocal.
        /// No port is opened until Connect is called.
        /// </summary>
        public HS_PACE_232_BP_V27(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 1;
            ProtocolVersion = 0x27;
            CustomSerial = 0;
        }

        /// <summary>
        /// Builds the protection text from status1 bits 7 to 0 and then status2 bits 6 to 0, in
        /// that order, appending each matching resource string followed by a comma. Bit 7 of
        /// status2 is never read, and status3 is consulted only when bit 6 of status1 is set. For
        /// example, status1 = 0x41, status2 = 0x00 and status3 = 0x10 give the ChargerInversed text
        /// followed by the CellOVP text.
        /// </summary>
        public string GetProtectStr(byte status1,byte status2,byte? status3)
        {

            string Protect = "";


            //BIT7	充电器高压	BIT6	充电过流或短路	
            if ((status1 & 0x80) == 0x80)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";

            }


            //bit6置1时，若status3的bit4置1则置充电器反接，否则置短路保护
            //v2.7协议处理 - 数据值判断
            if ((status1 & 0x40) == 0x40)
            {
                // status3 is nullable. When it is null the masked value is also null, the
                // comparison below is false and the short-circuit text is chosen.
                var v1 = status3 & 0x10;
                if (v1 == 0x10)
                {
                    Protect += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    Protect += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }


            //BIT5	放电过流或短路
            if ((status1 & 0x20) == 0x20)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";

            }

            //BIT4	充电过流
            if ((status1 & 0x10) == 0x10)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";

            }

            //BIT3	Pack欠压
            if ((status1 & 0x08) == 0x08)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";

            }


            //BIT2	Pack过压
            if ((status1 & 0x04) == 0x04)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";

            }

            //BIT1	Cell欠压	
            if ((status1 & 0x02) == 0x02)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";

            }

            //BIT0	Cell过压
            if ((status1 & 0x01) == 0x01)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";

            }


            //BIT6	环境低温
            if ((status2 & 0x40) == 0x40)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";

            }


            //BIT5	环境高温
            if ((status2 & 0x20) == 0x20)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";

            }


            //BIT4	MOS高温
            if ((status2 & 0x10) == 0x10)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";

            }


            //BIT3	放电低温
            if ((status2 & 0x08) == 0x08)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";

            }

            //BIT2	充电低温	
            if ((status2 & 0x04) == 0x04)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";

            }

            //BIT1	放电高温	
            if ((status2 & 0x02) == 0x02)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";

            }

            //BIT0	充电高温
            if ((status2 & 0x01) == 0x01)
            {
                Protect += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";

            }

            // Collapses doubled commas, such as those an empty resource string would leave, and
            // drops the separator appended after the last flag.
            if(!string.IsNullOrEmpty(Protect))
                Protect = Protect.Replace(",,", ",").TrimEnd(',');


            // When none of the tested bits is set, the localized None text is returned instead of
            // an empty string.
            if (Protect == string.Empty)
                Protect = ResourceManager.Current.GetStringResourceByKey("None");

            return Protect;
        }

        /// <summary>
        /// Follows the same pattern as GetProtectStr: all eight bits of status5 from bit 7 down,
        /// then bits 5 to 0 of status10. Bits 7 and 6 of status10 are not read. For example,
        /// status5 = 0x03 and status10 = 0x01 give DSGMOSFault, CHGMOSFault and TotalVolFault in
        /// that order.
        /// </summary>
        public string GetFaultStr(byte status5, byte status10)
        {

            string Fault = "";

            //BIT7	加热故障	BIT6	CCB故障	BIT5	采样异常	BIT4	电芯异常	BIT3	通讯异常	BIT2	NTC短路/温度故障
            //BIT1	放电MOS故障	BIT0	充电MOS故障

            //BIT7	加热故障
            if ((status5 & 0x80) == 0x80)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }

            //BIT6	CCB故障
            if ((status5 & 0x40) == 0x40)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }


            //BIT5	采样异常
            if ((status5 & 0x20) == 0x20)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }


            //BIT4	电芯异常
            if ((status5 & 0x10) == 0x10)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }


            //BIT3	通讯异常
            if ((status5 & 0x08) == 0x08)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("CommFault") + ",";
            }

            //BIT2	NTC短路/温度故障
            if ((status5 & 0x04) == 0x04)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }

            //BIT1	放电MOS故障
            if ((status5 & 0x02) == 0x02)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }

            //BIT0	充电MOS故障
            if ((status5 & 0x01) == 0x01)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
  



            //BIT7:RSV	BIT6:RSV	BIT5:　从机之间通讯故障, 带板display故障	BIT4:跳档尺和分辨检测回路故障
            //BIT3:TripUnit 反插指示	BIT2:采样电阻检测故障	BIT1:BCU最高最低温差报警	BIT0:采样电压超出合理范围 

            //从机之间通讯故障
            if ((status10 & 0x20) == 0x20)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";

            }

            //跳档尺和分辨检测回路故障
            if ((status10 & 0x10) == 0x10)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";

            }

            //BIT3:TripUnit 反插指示	
            if ((status10 & 0x08) == 0x08)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";

            }

            //BIT2:采样电阻检测故障	
            if ((status10 & 0x04) == 0x04)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";

            }

            //BIT1:BCU最高最低温差报警	
            if ((status10 & 0x02) == 0x02)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";

            }

            //BIT0:采样电压超出合理范围 
            if ((status10 & 0x01) == 0x01)
            {
                Fault += ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";

            }






            // Uses the same comma cleanup and None fallback as GetProtectStr, so an all-clear
            // status produces the None text rather than an empty string.
            if(!string.IsNullOrEmpty(Fault))
                Fault = Fault.Replace(",,", ",").TrimEnd(',');

            if (Fault == string.Empty)
                Fault = ResourceManager.Current.GetStringResourceByKey("None");

            return Fault;
        }


        /// <summary>
        /// Reads bits 5 to 0 of status8, ignoring bits 7 and 6, and then all eight bits of status9,
        /// producing warning names in descending bit order. For example, status8 = 0x20 and status9
        /// = 0x80 give DSGOC followed by SOCLOW.
        /// </summary>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string Warn = "";


            // The status8 bits use the same layout as status1 bits 5 to 0 in GetProtectStr, but
            // they map to the warning resource keys rather than the protection ones.
            if ((status8 & 0x20) == 0x20)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }

            if ((status8 & 0x10) == 0x10)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }

            if ((status8 & 0x08) == 0x08)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }

            if ((status8 & 0x04) == 0x04)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }

            if ((status8 & 0x02) == 0x02)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }

            if ((status8 & 0x01) == 0x01)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }


            //BIT7	SOC低	BIT6	MOS高温	BIT5	环境低温	BIT4	环境高温	BIT3	放电低温	BIT2	充电低温	BIT1	放电高温	BIT0	充电高温
            if ((status9 & 0x80) == 0x80)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }

            //BIT6	MOS高温
            if ((status9 & 0x40) == 0x40)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }

            //BIT5	环境低温
            if ((status9 & 0x20) == 0x20)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }

            //BIT4	环境高温
            if ((status9 & 0x10) == 0x10)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }

            //BIT3	放电低温
            if ((status9 & 0x08) == 0x08)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }

            //BIT2	充电低温
            if ((status9 & 0x04) == 0x04)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }

            //BIT1	放电高温
            if ((status9 & 0x02) == 0x02)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }

            //BIT0	充电高温
            if ((status9 & 0x01) == 0x01)
            {
                Warn += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }








            if(!string.IsNullOrEmpty(Warn))
                Warn = Warn.Replace(",,", ",").TrimEnd(',');

            if (Warn == string.Empty)
                Warn = ResourceManager.Current.GetStringResourceByKey("None");

            return Warn;
        }

        /// <summary>
        /// Returns 0 after opening the port with the given name and baud rate and fixed 8-N-1
        /// framing, or -2 if any step throws. An existing SerialPort object is reused and
        /// reconfigured rather than replaced.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int result = -1;
            try
            {
                // The name and rate are stored in the base properties before opening, so they keep
                // the requested values even when Open fails.
                SerialPort = serialPort;
                BaudRate = baudRate;

                if (_SerialPort == null)
                {
                    _SerialPort = new System.IO.Ports.SerialPort(SerialPort);
                }
                // Setting the name again covers reuse of an object that was created for an earlier
                // port name.
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None; //无校验
                _SerialPort.StopBits = StopBits.One; //1个停止位
                _SerialPort.DataBits = 8; //8位数据位
                // The handler is removed before it is added, so reconnecting with the same port
                // object keeps a single DataReceive_Method subscription.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method; //读取数据
                _SerialPort.Open(); //打开

                // IsConnect is set only after Open succeeds. On an exception it keeps its previous
                // value.
                IsConnect = true;
                result = 0;
            }
            catch (Exception)
            {

                result = -2; //串口打开异常
            }
            return result;
        }

        /// <summary>
        /// Runs on the SerialPort event thread each time bytes arrive. It appends them to
        /// _surplusByte and returns early, keeping the buffer, until the whole buffer is one valid
        /// frame: at least 18 bytes, a matching length check nibble, enough bytes for the declared
        /// data, 0x7E first, 0x0D last, and ChkResponseData passing. Any parse exception is
        /// swallowed, so a malformed frame simply waits for more bytes or for the next SendMessage
        /// to reset the buffer.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {


            try
            {
                //0.数据接收
                byte[] BufferTmp = new byte[1024 * 4];

                // Reads at most 1024 bytes per event even though the scratch array is larger. Any
                // bytes beyond that are left in the port's input buffer.
                int length = _SerialPort.Read(BufferTmp, 0, 1024); //读取数据
                if (length < 1)
                    return;

                byte[] bufferRe = new byte[length];
                Array.Copy(BufferTmp, 0, bufferRe, 0, length);

                // Grows the buffer by copying the old contents into a new array of old length plus
                // length, then appending the new bytes after them. The accumulated data is
                // therefore everything read since _surplusByte was last reset.
                byte[] surplusByteOld = new byte[_surplusByte.Length]; //求新数组

                Array.Copy(_surplusByte, 0, surplusByteOld, 0, _surplusByte.Length);

                _surplusByte = new byte[length + _surplusByte.Length]; //刷新_surplusByte 数组

                Array.Copy(surplusByteOld, 0, _surplusByte, 0, surplusByteOld.Length);

                Array.Copy(bufferRe, 0, _surplusByte, surplusByteOld.Length, bufferRe.Length);


                //最小帧长度
                if (_surplusByte.Length < 0x12)
                {
                    // 18 bytes is the smallest frame: 13 header characters, no data, then the 5
                    // trailing bytes that the decode step strips.
                    return;
                }

            int allDataLen = 0; //数据区长度

                //数据长度校验
                ushort lengthData = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);
                // The length field is four ASCII hex characters at offsets 9 to 12. Its low three
                // nibbles give the data length in characters and its top nibble is a check value.
                byte lLength = (byte)(lengthData >> 12); //高 4 位为长度校验码
                // The check nibble is the negated sum of the three low nibbles, masked to 4 bits
                // (+ binds tighter than &, so this is (~x + 1) & 0x0F). Example: a data length of
                // 0x018 sums to 0 + 1 + 8 = 9, so the check is 16 - 9 = 7 and the field must read
                // "7018". A data length of 0 needs "0000".
                byte checkSum = (byte)(~((((lengthData & 0x0F) + ((lengthData & 0xF0) >> 4) + ((lengthData & 0xF00) >> 8)) % 16)) + 0x01 & 0x0F);
                if (lLength != checkSum)
                {
                    // A bad check nibble leaves the buffer unchanged. The next event appends to it
                    // and the tests start again from offset 0.
                    return;
                }

                //数据区长度
                allDataLen = (lengthData & 0xFFF);

                //完整数据
                if (_surplusByte.Length < 0x12 + allDataLen)
                {
                    // Not all of the declared data has arrived yet. For the 0x018 example, the
                    // buffer must reach 18 + 24 = 42 bytes.
                    return;
                }

                //标准包
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    // The start byte must sit at offset 0 and the terminator must be the last byte
                    // received. A frame is therefore accepted only when nothing precedes it in the
                    // buffer and the buffer ends on 0x0D.
                    return;
                }



                //1.进行校验
                if (!ChkResponseData(_surplusByte))
                {
                    // ChkResponseData is the final gate. A frame that fails it stays buffered,
                    // like the other rejects above.
                    return;
                }

                // 缓存起始处理的数据
                byte[] result = new byte[_surplusByte.Length];
                // Decoding works on this snapshot of the validated buffer. buffer below is a
                // second copy of the same bytes.
                Array.Copy(_surplusByte, 0, result, 0, _surplusByte.Length);

                //2.处理接收数据
                RecivePack recivePack = new RecivePack(0x00, new byte[1]);

                //抽取有用数据区
                byte[] buffer = new byte[result.Length];
                result.CopyTo(buffer, 0);

                // buffer[0] was already required to be 0x7E, so every frame that reaches this
                // point is decoded here. Otherwise recivePack would keep the placeholder values
                // set above.
                if (buffer.Length > 0 && buffer[0] != 0x00)
                {

                    #region  解析数据

                    //命令：7-8
                    byte cmd = byte.Parse(Encoding.ASCII.GetString(buffer, 7, 2), NumberStyles.HexNumber);
                    //地址：3-4
                    byte adr = byte.Parse(Encoding.ASCII.GetString(buffer, 3, 2), NumberStyles.HexNumber);
                    //长度：9-12
                    ushort lenth = ushort.Parse(Encoding.ASCII.GetString(buffer, 9, 4), NumberStyles.HexNumber);


                    //数据区长度
                    int lenthVal = lengthData & 0xFFF;




                    //地址
                    recivePack.adr = adr;

                    //命令
                    recivePack.num = cmd;

                    //长度
                    recivePack.len = lenth;

                    //数据区的长度
                    recivePack.InfoLen = lenthVal;

                    // This array is replaced below by one sized to the decoded data field.
                    byte[] dataBytes = new byte[1024];

                    //=========取有效数据段部分====start========
                    string result2 = Encoding.ASCII.GetString(buffer, 13, buffer.Length - 18); //去掉前13个和后5个（校验和与结束符）
                                                                                               //=========取有效数据段部分===========

                    dataBytes = new byte[result2.Length / 2];

                    // Each pair of characters in the data field becomes one byte; for example,
                    // "0C80" gives 0x0C, 0x80. An odd trailing character is dropped by the integer
                    // division. A pair that is not valid hex leaves 0 in its slot because the
                    // exception is ignored.
                    for (int i = 0; i < result2.Length / 2; i++)
                    {
                        try
                        {
                            dataBytes[i] = byte.Parse(result2.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }

                    }

                    // The pack now carries the header address and command, the raw length field in
                    // len, its 12-bit data length in InfoLen, and the decoded data bytes.
                    recivePack.Bytes = dataBytes;

                    #endregion
                }



                //4.向上一次发送的响应实体集传送数据
                //将收数据刷到集合中

                if (recivePack.InfoLen >= 0) //如果数据区不为，正确则传递
                {
                    // For a decoded frame, InfoLen lies between 0 and 4095, so the pack is
                    // broadcast to subscribers registered under "RegisterCMD". The buffer is not
                    // reset here; it keeps this frame until the next SendMessage.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(recivePack, "RegisterCMD");
                    return;
                }

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Returns 0 when the port was closed or was not open, and -2 if Close throws. In every
        /// case the SerialPort reference is dropped, so the next Connect builds a new port object.
        /// </summary>
        public override int DisConnect()
        {
            int result = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                result = 0;
            }
            catch (Exception)
            {

                result = -2; //串口关闭异常
            }

            _SerialPort = null;
            return result;
        }

        /// <summary>
        /// Empties _surplusByte before writing, so the reply to this request is assembled from
        /// offset 0 with its 0x7E first. Returns 0 when written, -1 when there is no open port, and
        /// -2 if Write throws. The buffer is reset in all three cases.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int result = -1;
            try
            {
                //发送命令
                _surplusByte = new byte[0]; //重构发送数据的剩余数组
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    //发送数据
                    _SerialPort.Write(message, 0, message.Length);
                    result = 0;
                }
                else
                {
                    result = -1;
                }

            }
            catch (Exception)
            {
                result = -2;
            }

            return result;
        }





        /// <summary>
        /// Requests command 0x42 with a single parameter byte (0x01 unless given) and marks it as a
        /// polling request. The parameter is also kept in the shared PACKCOMMAND field and copied
        /// into the SendPack; any later builder that writes PACKCOMMAND replaces it.
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            SendPack s1 = new SendPack();
            this.PACKCOMMAND = command;

            byte cmd = 0x42;


            byte[] command2 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            s1.command = command2;
            s1.cmd = cmd;
            s1.IsPolling = true;
            s1.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return s1;
        }


        /// <summary>
        /// Has the same shape as GetPACKAnalog, but with command code 0x44.
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack s1 = new SendPack();
            this.PACKCOMMAND = command;

            byte cmd = 0x44;

            byte[] command2 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            s1.command = command2;
            s1.cmd = cmd;
            s1.PACKCOMMAND= new byte[] { PACKCOMMAND };

            s1.IsPolling = true;
            return s1;
        }

        /// <summary>
        /// Sends command 0x90 with an empty data field. IsPolling and PACKCOMMAND are left at their
        /// SendPack defaults.
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            SendPack s1 = new SendPack();

            byte cmd = 0x90;

            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s1.command = command2;
            s1.cmd = cmd;
            return s1;
        }

        /// <summary>
        /// 控制命令（0x99）
        /// </summary>
        /// <param name="category"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The numeric value of category is sent as the one data byte, so only its low 8 bits
            // reach the device.
            SendPack s1 = new SendPack();
            PACKCOMMAND = (byte)category;


            byte cmd = 0x99;

            byte[] command2 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            s1.command = command2;
            s1.cmd = cmd;
            return s1;
        }

        /// <summary>
        /// 充电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack s1 = new SendPack();
            byte cmd = 0x9A;

            // The mapping is inverted: true sends 0 and false sends 1 as the data byte for command
            // 0x9A.
            PACKCOMMAND = MOSCtrl ? (byte)0 : (byte)1;


            byte[] command2 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            s1.command = command2;
            s1.cmd = cmd;
            return s1;
        }

        /// <summary>
        /// 放电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl"></param>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack s1 = new SendPack();
            byte cmd = 0x9B;
            // Uses the same inverted mapping as the charging control, under command 0x9B.
            PACKCOMMAND = MOSCtrl ? (byte)0 : (byte)1;

            byte[] command2 = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            s1.command = command2;
            s1.cmd = cmd;
            return s1;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack s1 = new SendPack();
            byte cmd = 0x9C;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s1.command = command2;
            s1.cmd = cmd;
            return s1;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xA0;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            return s2;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xA1;

            // The record number is sent big-endian in two bytes; for example, No = 300 gives 0x01,
            // 0x2C. Bits above 16 are lost.
            byte[] command = new byte[2] { (byte)(No >> 8), (byte)(No) };

            byte[] command2 = GenCommand(command, adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            return s2;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xA4;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            return s2;
        }

        public override SendPack SetSingleHibernateParameter(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xA8;
            // Builds four big-endian bytes. BmsCfgs[3].Configs[2] is parsed, scaled by 1000 and
            // truncated to int; for example, "3.5" gives 3500 = 0x0D, 0xAC. Configs[3] is parsed
            // and truncated without scaling. double.Parse uses the current culture, and text that
            // does not parse throws out of this method.
            byte[] command = new byte[4] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8), (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) & 0xFF), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) & 0xFF) };

            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            return s2;
        }

        public override SendPack CalibrationReferenceVoltage(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // The set value is converted to int and sent as two big-endian bytes. 0xA9 takes
            // SystemCfgs[0].Configs[0], and CalibrationTotalVoltage (0xAD) takes Configs[1] of the
            // same group.
            byte[] command = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue & 0xFF) };
            byte cmd = 0xA9;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack CalibrationTotalVoltage(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            byte[] command = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue & 0xFF) };
            byte cmd = 0xAD;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack CalibrationChargingCurrent(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // The value is converted to int and divided by 10 before the big-endian split, since
            // the cast and division bind tighter than >>. For example, 1234 becomes 123, which is
            // sent as 0x00, 0x7B.
            byte[] command = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte cmd = 0xAC;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack CurrentZeroCalibration(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Uses the same divide-by-10 encoding as CalibrationChargingCurrent, taken from
            // SystemCfgs[1].Configs[1].
            byte[] command = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte cmd = 0xAA;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack CalibrationDisChargingCurrent(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Uses the same divide-by-10 encoding, taken from SystemCfgs[1].Configs[2].
            byte[] command = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte cmd = 0xAB;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack SetNumberOfBattery(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Sent as a single byte, so counts above 255 wrap; for example, 16 is sent as 0x10.
            byte[] command = new byte[1] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cmd = 0xB4;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        /// <summary>
        ///设置电流限值参数 
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Two big-endian bytes with no scaling, unlike the calibration currents.
            byte[] command = new byte[2] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue };
            byte cmd = 0xEE;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);

            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack SetCapacityReleasePercentage(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // One byte from SystemCfgs[4].Configs[0], unscaled, so values above 255 wrap.
            byte[] command = new byte[1] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte cmd = 0xA5;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        /// <summary>
        ///满电放出容量 
        ///满电存储容量 
        ///循环后放出容量 
        ///单位10AH
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Takes three values from SystemCfgs[5] in Configs order 0, 1, 2. Each is divided by
            // 10 and sent as two big-endian bytes, for six bytes in total. For example, 2000
            // becomes 200 = 0x00, 0xC8.
            byte[] command = new byte[6] { (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue / 10), (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue / 10), (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue / 10) };
            byte cmd = 0xA7;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xA6;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack SetNumberOfCharges(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Two big-endian bytes, unscaled, so only the low 16 bits of the value are sent.
            byte[] command = new byte[2] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue };
            byte cmd = 0xBD;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xED;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        /// <summary>
        ///设置满电参数和电池告警 
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Builds five bytes. BmsCfgs[1].Configs[0] is parsed and scaled by 1000 into two
            // bytes; for example, "2.5" gives 2500 = 0x09, 0xC4. Configs[1] is parsed and
            // truncated into two bytes. Configs[2] is truncated into the final single byte.
            byte[] command = new byte[5] { (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8), (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) & 0xFF), (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8), (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) & 0xFF), (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue) };

            byte cmd = 0xAE;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack command = new SendPack();

            byte cmd = 0xAF;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            command.command = command2;
            command.cmd = cmd;
            // Marked as polling, like the analog, alarm, version and product requests.
            command.IsPolling = true;
            return command;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack s2 = new SendPack();
            byte cmd = 0xB1;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xB2;
            // Sends six single bytes. The year is sent minus 2000, so only years 2000 to 2255 fit
            // the byte unchanged. Month, day, hour, minute and second follow in that order.
            byte[] command = new byte[6] { (byte)(dateTime.Year - 2000), (byte)dateTime.Month, (byte)dateTime.Day, (byte)dateTime.Hour, (byte)dateTime.Minute, (byte)dateTime.Second };
            byte[] command2 = GenCommand(command, adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            return s2;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xB3;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack SetEqualizationParameters(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            // Uses the same encoding as SetSingleHibernateParameter, but takes
            // BmsCfgs[3].Configs[0] (scaled by 1000) and Configs[1] (truncated).
            byte[] command = new byte[4] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8), (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) & 0xFF), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8), (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) & 0xFF) };
            byte cmd = 0xB5;
            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xB6;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;

            return s2;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xC1;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            s2.IsPolling = true;
            return s2;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xC2;
            byte[] command2 = GenCommand(new byte[0], adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            s2.IsPolling = true;
            return s2;
        }

        public override SendPack SetBMSProductInformation(Model.BMS Instance)
        {
            SendPack s2 = new SendPack();

            byte cmd = 0xC3;


            string unitTypeName = Instance.SystemCfgs[7].Configs[0].SetStrValue;

            byte[] command = new byte[20];

            // The name is ASCII-encoded, so characters outside ASCII become '?'. A null value
            // throws here.
            byte[] unitTypeNameArr = Encoding.ASCII.GetBytes(unitTypeName);

            // The data field is always 20 bytes: shorter names are padded with zero bytes and
            // longer ones are cut at 20.
            Array.Copy(unitTypeNameArr, 0, command, 0, Math.Min(unitTypeNameArr.Length, command.Length));

            byte[] command2 = GenCommand(command, Instance.Adr, cmd);
            s2.command = command2;
            s2.cmd = cmd;
            return s2;
        }

    }
}
