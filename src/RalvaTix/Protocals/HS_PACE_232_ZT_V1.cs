/*
 * Implements a serial (RS232/485) battery management protocol. Each request builder packs its
 * payload, pack address and command code through GenCommand into a SendPack. SendMessage writes
 * those bytes to the port. DataReceive_Method then rebuilds the ASCII-hex reply frame and
 * publishes it as a RecivePack through the MVVM Light messenger under the token "RegisterCMD". The
 * receive buffer _surplusByte is shared state: SendMessage empties it before each write, and each
 * DataReceived event appends to it until a whole frame is present. Connect must succeed before
 * SendMessage writes anything. Three helpers turn protection, fault and alarm status bytes into
 * localized, comma-separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Interface;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 232/485通讯管理类---废弃不再更新该协议
    /// </summary>
    public partial class HS_PACE_232_ZT_V1 : RS232Protocal
    {
        /// <summary>
        /// Accumulates the bytes received since the last SendMessage, which resets it to an empty
        /// array. DataReceive_Method appends to it on every event and only parses it once it holds
        /// a complete frame.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        bool isFF;
        List<RecivePack> recivePacks = new List<RecivePack>();
        /// <summary>
        /// Battery instance handed to the constructor; it is only stored here.
        /// </summary>
        BMS BMSInstance = null;
        /// <summary>
        /// Option byte shared by several builders: GetPACKAnalog, GetPACKAlarms, ControlCommand and
        /// the two MOSFET builders overwrite it on every call, so it always holds the most recent
        /// request's value.
        /// </summary>
        private byte PACKCOMMAND = 1;
        int pack;

        /// <summary>
        /// 构造函数
        /// </summary>
        public HS_PACE_232_ZT_V1(BMS bms)
        {
            // Identifiers for the base RS232Protocal class; the numbers are set here as given.
            BMSInstance = bms;
            ProtocolSerial = 8;
            ProtocolVersion = 0x10;
            CustomSerial = 0;
        }

        /// <summary>
        /// 根据传入的当前保护状态字和声光报警标识生成保护状态字符串
        /// </summary>
        /// <param name="status1">保护状态字</param>
        /// <param name="status2">保护状态字</param>
        /// <param name="status3">保护状态字（可空）</param>
        /// <returns></returns>
        public string GetProtectStr(System.Byte status1, System.Byte status2, System.Byte? status3)
        {
            // Each set bit appends a localized text plus a comma. Bits are tested from 0x80 down
            // in status1, then in status2, so the text follows that order. Bit 0x80 of status2 is
            // not mapped.
            string str = "";
            if ((status1 & (0x80)) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & (0x40)) == 0x40)
            {
                // Bit 0x40 of status1 is read two ways: with status3 present and its bit 0x10 set
                // it reports a reversed charger, otherwise a short circuit. Example: status1 =
                // 0x41 and status3 = 0x10 gives "ChargerInversed,CellOVP" (in resource text),
                // while a null status3 gives "SCP,CellOVP".
                if (status3 != null && ((status3 & 0x10) == 0x10))
                {
                    str += ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                }
                else
                {
                    str += ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
            }
            if ((status1 & (0x20)) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            }
            if ((status1 & (0x10)) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            }
            if ((status1 & (8)) == 8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            }
            if ((status1 & (4)) == 4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            }
            if ((status1 & (2)) == 2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            }
            if ((status1 & (1)) == 1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";
            }
            if ((status2 & (0x40)) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            }
            if ((status2 & (0x20)) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            }
            if ((status2 & (0x10)) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            }
            if ((status2 & (8)) == 8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            }
            if ((status2 & (4)) == 4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            }
            if ((status2 & (2)) == 2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            }
            if ((status2 & (1)) == 1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            }
            if (!string.IsNullOrEmpty(str))
            {
                // Collapsing ",," removes the gap an empty resource string would leave, and
                // TrimEnd drops the trailing separator. Example: "A,,B," becomes "A,B".
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            if (str == string.Empty)
            {
                // No bit set, or only empty resource texts, yields the localized "None" text
                // instead of an empty string.
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// 根据传入的当前故障字生成故障字符串
        /// </summary>
        /// <param name="status5">故障字</param>
        /// <param name="status10">故障字</param>
        /// <returns></returns>
        public string GetFaultStr(System.Byte status5, System.Byte status10)
        {
            // Same pattern as GetProtectStr. Bit 0x08 of status5 and bit 0x80 of status10 are not
            // mapped and never show up in the result.
            string str = "";
            if ((status5 & (0x80)) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            }
            if ((status5 & (0x40)) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            }
            if ((status5 & (0x20)) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            }
            if ((status5 & (0x10)) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            }
            if ((status5 & (0x04)) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            }
            if ((status5 & (0x02)) == 0x02)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            }
            if ((status5 & (0x01)) == 0x01)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";
            }
            if ((status10 & (0x40)) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("BMSLocked") + ",";
            }
            if ((status10 & (0x20)) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            }
            if ((status10 & (0x10)) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            }
            if ((status10 & (0x08)) == 0x08)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            }
            if ((status10 & (0x04)) == 0x04)
            {
                str += ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            }
            if ((status10 & (0x2)) == 0x2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            }
            if ((status10 & (0x1)) == 0x1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";
            }
            if (!string.IsNullOrEmpty(str))
            {
                // Same cleanup as in GetProtectStr: join gaps are collapsed and the trailing comma
                // is removed.
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            if (str == string.Empty)
            {
                // An empty result is replaced by the localized "None" text.
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// 根据传入的当前报警状态字和声光报警标识生成报警状态字符串
        /// </summary>
        /// <param name="status8">报警状态字</param>
        /// <param name="status9">报警状态字</param>
        /// <returns></returns>
        public string GetAlarmStr(System.Byte status8, System.Byte status9)
        {
            // Same pattern as GetProtectStr. Only bits 0x20 down to 0x01 of status8 are read,
            // while all eight bits of status9 are.
            string str = "";
            if ((status8 & (0x20)) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
            }
            if ((status8 & (0x10)) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
            }
            if ((status8 & (8)) == 8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
            }
            if ((status8 & (4)) == 4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
            }
            if ((status8 & (2)) == 2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
            }
            if ((status8 & (1)) == 1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";
            }
            if ((status9 & (0x80)) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
            }
            if ((status9 & (0x40)) == 0x40)
            {
                str += ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
            }
            if ((status9 & (0x20)) == 0x20)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
            }
            if ((status9 & (0x10)) == 0x10)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
            }
            if ((status9 & (8)) == 8)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
            }
            if ((status9 & (4)) == 4)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
            }
            if ((status9 & (2)) == 2)
            {
                str += ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
            }
            if ((status9 & (1)) == 1)
            {
                str += ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            }
            if (!string.IsNullOrEmpty(str))
            {
                // Same cleanup as in GetProtectStr: join gaps are collapsed and the trailing comma
                // is removed.
                str = str.Replace(",,", ",").TrimEnd(new char[] { ',' });
            }
            if (str == string.Empty)
            {
                // An empty result is replaced by the localized "None" text.
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// 打开串口 .
        /// </summary>
        /// <param name="serialPort">串口名称</param>
        /// <param name="baudRate">波特率</param>
        /// <returns>连接状态</returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 when the port opened, -2 if any step threw (for example the port is
            // missing or already in use). IsConnect is only set on success.
            int ret = -1;
            try
            {
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;
                // An existing port object is reused after a failed or repeated Connect. DisConnect
                // nulls it, so a fresh one is created after a disconnect.
                if(_SerialPort == null)
                    _SerialPort = new System.IO.Ports.SerialPort(SerialPort);
                _SerialPort.PortName = SerialPort;
                _SerialPort.BaudRate = this.BaudRate;
                _SerialPort.Parity = System.IO.Ports.Parity.None;// 此处default值,可不设定
                _SerialPort.StopBits = System.IO.Ports.StopBits.One;// 此处default值,可不设定
                _SerialPort.DataBits = 8;// 此处default值,可不设定
                // Removing the handler before adding it keeps a reused port object from raising
                // DataReceive_Method twice per event when Connect is called again.
                _SerialPort.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method);
                // Opening comes last so that no DataReceived event can arrive before the handler
                // and settings are in place.
                _SerialPort.Open();
                this.IsConnect = true;
                ret = 0;
            }
            catch (Exception ex)
            {
                ret = -2;
            }
            return ret;
        }

        /// <summary>
        /// 串口接收响应 .
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">对象容器</param>
        void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // SerialPort raises DataReceived on a secondary thread, so this runs off the UI
            // thread. Every exception is swallowed, and any early return keeps the bytes in
            // _surplusByte for the next event.
            try
            {
                byte[] readBuffer = new byte[4098];
                // Takes at most 1024 of the bytes that are waiting. Anything left in the driver
                // buffer arrives with a later event.
                int iNum = _SerialPort.Read(readBuffer, 0, 1024);
                if (iNum < 1)
                {
                    return;
                }
                byte[] sBuffer = new byte[iNum];
                Array.Copy(readBuffer, 0, sBuffer, 0, iNum);
                // Grows _surplusByte by appending the new chunk after its old content. Example: 20
                // buffered bytes plus 10 new ones give a 30-byte array with the new bytes at index
                // 20..29.
                byte[] bak = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, bak, 0, _surplusByte.Length);
                _surplusByte = new byte[iNum + _surplusByte.Length];
                Array.Copy(bak, 0, _surplusByte, 0, bak.Length);
                Array.Copy(sBuffer, 0, _surplusByte, bak.Length, sBuffer.Length);

                //小于数据头长度
                if (_surplusByte.Length < 18)
                {
                    return;
                }

                // The length field is 4 ASCII hex characters at offset 9. A non-hex character
                // throws, and the outer catch leaves the buffer as it is.
                UInt16 len = UInt16.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                // The top nibble of the length field is a checksum over the other three nibbles.
                Byte crc4 = (Byte)(len >> 12);

                // Checksum = two's complement of the sum of the three low nibbles, mod 16.
                // Example: field "7018" gives len 0x7018; the nibbles 8 + 1 + 0 = 9, and ~9 + 1 =
                // -9, which as a byte is 0xF7 and masks to 7. That matches the top nibble 7, so
                // the frame passes.
                Byte lenSum = (Byte)(~((((len & 0x000F) + ((len & 0x00F0) >> 4) + ((len & 0x0F00) >> 8)) % 16)) + 1);

                lenSum = (Byte)(lenSum & 0x0F);
                if (crc4 != lenSum)
                {
                    return;
                }
                // The low 12 bits give the info length in characters (0..4095). In the example
                // 0x7018 this is 0x018 = 24 characters, so the frame needs at least 42 bytes.
                int dataLen = len & 0xFFF;
                //小于数据长度
                if (_surplusByte.Length < 18 + dataLen)
                {
                    return;
                }

                // The buffer must start at the 0x7E start byte and end exactly at the 0x0D end
                // byte. Trailing bytes after a frame, or any leading byte before it, keep it from
                // being parsed.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }

                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }

                // Works on a copy so that parsing reads a fixed snapshot while _surplusByte stays
                // as it is.
                byte[] tempBuffer = new byte[_surplusByte.Length];

                Array.Copy(_surplusByte, 0, tempBuffer, 0, _surplusByte.Length);

                // Placeholder pack; its fields are filled only when the frame is parsed below.
                RecivePack pack1 = new RecivePack((byte)0, new byte[1]);
                //数据拼包

                byte[] buffer = new byte[tempBuffer.Length];
                tempBuffer.CopyTo(buffer, 0);

                if (buffer.Length != 0 && buffer[0] != 0)
                {
                    // The address is 2 hex characters at offset 3, and the value stored as num is
                    // 2 hex characters at offset 7.
                    byte adr = byte.Parse(Encoding.ASCII.GetString(buffer, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(Encoding.ASCII.GetString(buffer, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    UInt16 len1 = UInt16.Parse(Encoding.ASCII.GetString(buffer, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    // InfoLen is taken from the already validated len, which equals len1 here
                    // since both parse the same characters.
                    int infoLen = len & 0xFFF;
                    pack1.adr = adr;
                    pack1.num = num;
                    pack1.len = len1;
                    pack1.InfoLen = infoLen;

                    //实际数据
                    byte[] infoArray = new byte[1024];
                    // The info slice runs from offset 13 up to the last 5 characters. Each pair of
                    // hex characters becomes one byte, so 24 characters give 12 bytes. An odd
                    // final character is dropped.
                    string info = Encoding.ASCII.GetString(buffer, 13, buffer.Length - 18);
                    infoArray = new byte[info.Length / 2];
                    for (int i = 0; i < info.Length / 2; i++)
                    {
                        try
                        {
                            // A pair that is not valid hex is skipped and leaves its byte as 0, so
                            // one bad pair does not drop the whole frame.
                            infoArray[i] = byte.Parse(info.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }
                    }
                    pack1.Bytes = infoArray;
                }
                //传到界面
                if (pack1.InfoLen >= 0)
                {
                    // Listeners registered for RecivePack with the token "RegisterCMD" receive the
                    // parsed reply.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<RecivePack>(pack1, "RegisterCMD");
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// 关闭串口 .
        /// </summary>
        public override int DisConnect()
        {
            // Returns 0 when the port is closed or was not open, and -2 if Close threw.
            int ret = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen == true)
                {
                    _SerialPort.Close();
                    this.IsConnect = false;
                }
                ret = 0;
            }
            catch (Exception ex)
            {
                ret = -2;
            }

            // The port object is dropped in every case, so the next Connect builds a new one.
            _SerialPort = null;

            return ret;
        }

        /// <summary>
        /// 串口发送数据 .
        /// </summary>
        /// <param name="message">发送数据</param>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 after a write, -1 when the port is null or closed, and -2 if the write
            // threw.
            int ret = -1;
            try
            {
                // Clears the receive buffer before each request so the reply starts at index 0.
                // This is what lets the 0x7E start check in DataReceive_Method succeed.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen == true)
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
        /// 获取Pack的模拟数据
        /// </summary>
        /// <param name="adr">Pack地址</param>
        /// <param name="command">命令码</param>
        /// <returns>下位机返回的Pack模拟数据</returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Command code 0x42 with the one option byte as its payload. IsPolling is set on this
            // request.
            SendPack pack = new SendPack();
            this.PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] info = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return pack;
        }

        /// <summary>
        /// 获取Pack的告警数据
        /// </summary>
        /// <param name="adr">Pack地址</param>
        /// <param name="command">命令码</param>
        /// <returns>下位机返回的Pack告警数据</returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Command code 0x44 with the one option byte as its payload. IsPolling is set, as for
            // the analog request.
            SendPack pack = new SendPack();
            this.PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] info = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 获取Pack数量
        /// </summary>
        /// <param name="adr">Pack地址</param>
        /// <returns>返回读取Pack数量指令</returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // Command code 0x90 with an empty payload.
            SendPack pack = new SendPack();
            byte cmd = 0x90;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack pack = new SendPack();
            // The ControlCategory enum value is narrowed to one byte and sent as the payload of
            // command 0x99.
            this.PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] info = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // The flag is inverted into the payload: true sends 0x00 and false sends 0x01.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte cmd = 0x9A;
            byte[] info = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x9B;
            // Same mapping as ChargingMOSFETControl (true sends 0x00), here for command 0x9B.
            PACKCOMMAND = (byte)(MOSCtrl ? 0x00 : 0x01);
            byte[] info = this.GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0x9C with an empty payload.
            byte cmd = 0x9C;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xA0 with an empty payload.
            byte cmd = 0xA0;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA1;
            byte[] data = new byte[2];
            // The record number is sent as 16-bit big-endian, and higher bits are dropped.
            // Example: No = 300 (0x012C) gives 0x01, 0x2C.
            data[0] = ((byte)(No >> 8));
            data[1] = ((byte)No);
            byte[] info = this.GenCommand(data, adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ResetDefault(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xA4 with an empty payload.
            byte cmd = 0xA4;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xA8;
            byte[] data = new byte[4];
            // Config texts are parsed with double.Parse, so a non-numeric text throws to the
            // caller. The first value is scaled by 1000 and sent big-endian. Example: "3.2"
            // becomes 3200 = 0x0C80, sent as 0x0C, 0x80. The second value is truncated to an
            // integer without scaling.
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            data[3] = (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue);
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // SetValue is truncated to an integer and sent as two big-endian bytes. Values above
            // 65535 lose their high bits.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte cmd = 0xA9;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same encoding as the reference voltage, taken from config index 1 of group 0.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };
            byte cmd = 0xAD;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The value is divided by 10, truncated and sent big-endian. Example: 1500 becomes
            // 150, sent as 0x00, 0x96.
            byte[] data = new byte[2] { (byte)((int)(Instance.SystemCfgs[1].Configs[0].SetValue / 10) >> 8), (byte)((int)(Instance.SystemCfgs[1].Configs[0].SetValue / 10)) };
            byte cmd = 0xAC;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same divide-by-10 encoding as the charging current, for config index 1 of group 1.
            byte[] data = new byte[2] { (byte)((int)(Instance.SystemCfgs[1].Configs[1].SetValue / 10) >> 8), (byte)((int)(Instance.SystemCfgs[1].Configs[1].SetValue / 10)) };
            byte cmd = 0xAA;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Same divide-by-10 encoding, for config index 2 of group 1.
            byte[] data = new byte[2] { (byte)((int)(Instance.SystemCfgs[1].Configs[2].SetValue / 10) >> 8), (byte)((int)(Instance.SystemCfgs[1].Configs[2].SetValue / 10)) };
            byte cmd = 0xAB;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack pack = new SendPack();
            // A single-byte payload. Values above 255 wrap, because the cast is unchecked.
            byte[] data = new byte[1] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cmd = 0xB4;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Sent as a 16-bit big-endian integer with no scaling.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };
            byte cmd = 0xEE;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack pack = new SendPack();
            // A single byte truncated from SetValue; values above 255 wrap.
            byte[] data = new byte[1] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue };
            byte cmd = 0xA5;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Three values from group 5, each divided by 10, truncated and sent big-endian, giving
            // 6 bytes in config order.
            byte[] data = new byte[6] {
                        (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue / 10) >> 8),
                        (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue / 10)),
                        (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue / 10) >> 8),
                        (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue / 10)),
                        (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue / 10) >> 8),
                        (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue / 10))
                    };
            byte cmd = 0xA7;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xA6 with an empty payload.
            byte cmd = 0xA6;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack pack = new SendPack();
            // A 16-bit big-endian count with no scaling.
            byte[] data = new byte[2] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };
            byte cmd = 0xBD;
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xED with an empty payload.
            byte cmd = 0xED;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xAE;
            byte[] data = new byte[5];
            // Five bytes: the first value ×1000 as 16-bit big-endian, the second truncated to
            // 16-bit big-endian, and the third truncated to one byte. A non-numeric config text
            // throws from double.Parse.
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            data[3] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue);
            data[4] = (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);

            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xAF with an empty payload. IsPolling is set on this request.
            byte cmd = 0xAF;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.IsPolling = true;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xB1 with an empty payload.
            byte cmd = 0xB1;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB2;
            byte[] data = new byte[6];
            // The year is sent as an offset from 2000 in one unchecked byte, so years outside
            // 2000..2255 wrap. The other five fields fit in a byte and go through Convert.ToByte.
            data[0] = (byte)(dateTime.Year - 2000);
            data[1] = (byte)dateTime.Month;
            data[2] = Convert.ToByte(dateTime.Day);
            data[3] = Convert.ToByte(dateTime.Hour);
            data[4] = Convert.ToByte(dateTime.Minute);
            data[5] = Convert.ToByte(dateTime.Second);
            byte[] info = this.GenCommand(data, adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xB3 with an empty payload.
            byte cmd = 0xB3;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xB5;
            byte[] data = new byte[4];
            // Same layout as SetSingleHibernateParameter, taken from configs 0 and 1 of group 3:
            // the first value ×1000, the second truncated, both big-endian.
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            data[3] = (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue);
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xB6 with an empty payload.
            byte cmd = 0xB6;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xC1 with an empty payload. IsPolling is set on this request.
            byte cmd = 0xC1;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack pack = new SendPack();
            // Command code 0xC2 with an empty payload. IsPolling is set on this request.
            byte cmd = 0xC2;
            byte[] info = this.GenCommand(new byte[0], adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC3;
            // The text is encoded as ASCII into a fixed 20-byte field. Longer text is cut at 20
            // bytes, shorter text is padded with zero bytes, and non-ASCII characters become '?'.
            // A null value throws from GetBytes.
            string input = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] data = new byte[20];
            byte[] bytes = Encoding.ASCII.GetBytes(input);
            Array.Copy(bytes, 0, data, 0, Math.Min(bytes.Length, data.Length));
            byte[] info = this.GenCommand(data, Instance.Adr, cmd);
            pack.command = info;
            pack.cmd = cmd;
            return pack;
        }

    }
}
