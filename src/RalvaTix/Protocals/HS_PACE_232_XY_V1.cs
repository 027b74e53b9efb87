/*
 * Implements a serial battery-management protocol. Builder methods turn a command code (CID2) and
 * argument bytes into a SendPack through GenCommand, SendMessage writes those bytes, and
 * DataReceive_Method reassembles the reply and publishes it as a RecivePack. A reply is ASCII
 * framed: a 0x7E start byte, hex-text fields at fixed offsets, a four-hex-digit LENGTH whose top
 * nibble checks its lower twelve bits, hex-text info, and a final 0x0D. SendMessage empties the
 * shared receive accumulator, so a reply is decoded only from bytes that arrive after the latest
 * send. SendMessage writes only after Connect has opened the port. The Get*Str helpers turn status
 * bit fields into comma-joined localized text.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 协议V1
    /// </summary>
    public partial class HS_PACE_232_XY_V1 : RS232Protocal
    {
        /// <summary>
        /// Receive accumulator: each DataReceived event appends its bytes here, and decoding always
        /// starts at index 0. It starts as 1024 zero bytes, which fail the LENGTH parse.
        /// SendMessage replaces it with an empty array before each write, so normally it holds only
        /// the reply to the latest command.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];

        private List<RecivePack> recivePacks = new List<RecivePack>();

        /// <summary>
        /// Argument byte most recently chosen by a builder. GetPACKAnalog, GetPACKAlarms,
        /// ControlCommand and the two MOSFET builders overwrite it before calling GenCommand, so
        /// its value is only meaningful right after such a call.
        /// </summary>
        private byte PACKCOMMAND = 0x01;
        private bool isFF = false;

        private BMS BMSInstance = null;
        private int pack = 0;
        public HS_PACE_232_XY_V1(BMS bms)
        {
            BMSInstance = bms;
            // Identification values inherited from RS232Protocal, fixed for this protocol class.
            ProtocolSerial = 7;
            ProtocolVersion = 16;
            CustomSerial = 0;
        }

        /*获取包的保护状态*/
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Tests status1 bits from 0x80 down to 0x01, then the low seven bits of status2, and
            // adds each matching localized name followed by a comma. For example, status1 = 0x81
            // and status2 = 0x00 give the ChargerHighVoltage text, a comma, then the CellOVP text.
            string str = "";

            if ((status1 & 0x80) == 0x80)
                str += Model.ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            // 过流保护，充电器反接性保护
            if ((status1 & 0x40) == 0X40)
            {
                // Bit 0x40 of status1 has two meanings. With no status3 it always reads as SCP.
                // With status3 present, its bit 0x10 selects the ChargerInversed text instead.
                if (status3 == null)
                {
                    str += Model.ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                }
                else
                {
                    if ((status3 & 0x10) == 0x10)
                    {
                        str += Model.ResourceManager.Current.GetStringResourceByKey("ChargerInversed") + ",";
                    }
                    else
                    {
                        str += Model.ResourceManager.Current.GetStringResourceByKey("SCP") + ",";
                    }
                }
            }
            if ((status1 & 0x20) == 0x20)
                str += Model.ResourceManager.Current.GetStringResourceByKey("DSGOCP") + ",";
            if ((status1 & 0x10) == 0x10)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CHGOCP") + ",";
            if ((status1 & 0x08) == 0x08)
                str += Model.ResourceManager.Current.GetStringResourceByKey("PackUVP") + ",";
            if ((status1 & 0x04) == 0x04)
                str += Model.ResourceManager.Current.GetStringResourceByKey("PackOVP") + ",";
            if ((status1 & 0x02) == 0x02)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CellUVP") + ",";
            if ((status1 & 0x01) == 0x01)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CellOVP") + ",";

            if ((status2 & 0x40) == 0x40)
                str += Model.ResourceManager.Current.GetStringResourceByKey("ENVUTP") + ",";
            if ((status2 & 0x20) == 0x20)
                str += Model.ResourceManager.Current.GetStringResourceByKey("ENVOTP") + ",";
            if ((status2 & 0x10) == 0x10)
                str += Model.ResourceManager.Current.GetStringResourceByKey("MOSOTP") + ",";
            if ((status2 & 0x08) == 0x08)
                str += Model.ResourceManager.Current.GetStringResourceByKey("DSGUTP") + ",";
            if ((status2 & 0x04) == 0x04)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CHGUTP") + ",";
            if ((status2 & 0x02) == 0x02)
                str += Model.ResourceManager.Current.GetStringResourceByKey("DSGOTP") + ",";
            if ((status2 & 0x01) == 0x01)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CHGOTP") + ",";
            
            // Each ",," pair, such as one produced by an empty resource string, becomes one comma,
            // and the trailing comma is dropped. A result that ends up empty, including when no
            // bit is set, becomes the localized None text.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /*获取包的故障状态*/
        public string GetFaultStr(byte status5, byte status10)
        {
            // Same pattern as GetProtectStr, over status5 (its bit 0x08 is not tested) and the low
            // seven bits of status10. For example, status5 = 0x03 and status10 = 0x40 give the
            // DSGMOSFault, CHGMOSFault and BMSLocked texts in that order.
            string str = "";
            if ((status5 & 0x80) == 0x80)
                str += Model.ResourceManager.Current.GetStringResourceByKey("HeaterFault") + ",";
            if ((status5 & 0x40) == 0x40)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CCBFault") + ",";
            if ((status5 & 0x20) == 0x20)
                str += Model.ResourceManager.Current.GetStringResourceByKey("SamplingFault") + ",";
            if ((status5 & 0x10) == 0x10)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CellFault") + ",";
            if ((status5 & 0x04) == 0x04)
                str += Model.ResourceManager.Current.GetStringResourceByKey("NTCFault") + ",";
            if ((status5 & 0x02) == 0x02)
                str += Model.ResourceManager.Current.GetStringResourceByKey("DSGMOSFault") + ",";
            if ((status5 & 0x01) == 0x01)
                str += Model.ResourceManager.Current.GetStringResourceByKey("CHGMOSFault") + ",";

            if ((status10 & 0x40) == 0x40)
                str += Model.ResourceManager.Current.GetStringResourceByKey("BMSLocked") + ",";
            if ((status10 & 0x20) == 0x20)
                str += Model.ResourceManager.Current.GetStringResourceByKey("HostSlave") + ",";
            if ((status10 & 0x10) == 0x10)
                str += Model.ResourceManager.Current.GetStringResourceByKey("TripUnitFault") + ",";
            if ((status10 & 0x08) == 0x08)
                str += Model.ResourceManager.Current.GetStringResourceByKey("TripUnit") + ",";
            if ((status10 & 0x04) == 0x04)
                str += Model.ResourceManager.Current.GetStringResourceByKey("SenseResistorFault") + ",";
            if ((status10 & 0x02) == 0x02)
                str += Model.ResourceManager.Current.GetStringResourceByKey("TempDiffFault") + ",";
            if ((status10 & 0x01) == 0x01)
                str += Model.ResourceManager.Current.GetStringResourceByKey("TotalVolFault") + ",";
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /*获取包的告警状态*/
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Only the low six bits of status8 and all eight bits of status9 are read, highest bit
            // first. For example, status8 = 0x20 and status9 = 0x01 give the DSGOC text followed
            // by the CHGOT text.
            string str = "";
          
                if ((status8 & 0x20) == 0x20)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("DSGOC") + ",";
                if ((status8 & 0x10) == 0x10)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("CHGOC") + ",";
                if ((status8 & 0x08) == 0x08)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("PackUV") + ",";
                if ((status8 & 0x04) == 0x04)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("PackOV") + ",";
                if ((status8 & 0x02) == 0x02)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("CellUV") + ",";
                if ((status8 & 0x01) == 0x01)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("CellOV") + ",";

                if ((status9 & 0x80) == 0x80)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("SOCLOW") + ",";
                if ((status9 & 0x40) == 0x40)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("MOSOT") + ",";
                if ((status9 & 0x20) == 0x20)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("ENVUT") + ",";
                if ((status9 & 0x10) == 0x10)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("ENVOT") + ",";
                if ((status9 & 0x08) == 0x08)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("DSGUT") + ",";
                if ((status9 & 0x04) == 0x04)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("CHGUT") + ",";
                if ((status9 & 0x02) == 0x02)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("DSGOT") + ",";
                if ((status9 & 0x01) == 0x01)
                    str += Model.ResourceManager.Current.GetStringResourceByKey("CHGOT") + ",";
            
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }


        /// <summary>
        /// 连接串口
        /// </summary>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and -2 if configuring or opening throws, for example
            // for an unknown or busy port name. The initial -1 is never returned, because one of
            // those two paths always replaces it.
            int rtnFlag = -1;
            try
            {
                // Stored as base-class settings even when opening later fails.
                SerialPort = serialPort;
                BaudRate = baudRate;
                // An existing port object is reused; while it is closed it takes the new port
                // name. The baud rate is set again on each call.
                if (_SerialPort == null)
                    _SerialPort = new SerialPort(SerialPort);
                else if (!_SerialPort.IsOpen)
                    _SerialPort.PortName = SerialPort;
                // The line is set to 8 data bits, no parity and one stop bit.
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // Removing the handler before adding it keeps a single subscription when Connect
                // runs again on a reused port object, so each chunk is appended to the accumulator
                // only once.
                _SerialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceive_Method);
                _SerialPort.Open();
                // IsConnect is set only after Open has returned without throwing.
                IsConnect = true;
                rtnFlag = 0;
            }
            catch (Exception)
            {
                rtnFlag = -2;
            }
            return rtnFlag;
        }

        /// <summary>
        /// 处理接收到的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the thread SerialPort uses for DataReceived. Any exception, such as non-hex
            // text in the header, is swallowed, and the accumulated bytes are kept for the next
            // event.
            try
            {
                byte[] revData = new byte[4098];

                // At most 1024 bytes are taken per event; anything beyond that stays in the port's
                // input buffer for a later read.
                int readLength = _SerialPort.Read(revData, 0, 1024);
                if (readLength < 1)
                    return;
                byte[] NewRevData = new byte[readLength];
                Array.Copy(revData, 0, NewRevData, 0, readLength);


                // Appends the new chunk after the existing bytes by building a fresh array. The
                // accumulator only grows here and is emptied only by SendMessage.
                byte[] temp = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, temp, 0, _surplusByte.Length);
                _surplusByte = new byte[NewRevData.Length + _surplusByte.Length];
                Array.Copy(temp, 0, _surplusByte, 0, temp.Length);
                Array.Copy(NewRevData, 0, _surplusByte, temp.Length, NewRevData.Length);

                // The smallest frame is 18 bytes: 13 header bytes (start byte through LENGTH at
                // offsets 9 to 12) plus five trailing bytes ending in 0x0D, with the info text
                // between them.
                if (_surplusByte.Length < 18) //最短校验位6+LCHECKSUM(2)+3
                    return;
                // LENGTH is four ASCII hex characters at offsets 9 to 12. A header that is not hex
                // text throws here, and the exception is swallowed.
                ushort lengthFrame = ushort.Parse(System.Text.Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                //协议明确规定要先判定3、4步骤，然后再做下面1、2步骤 否则会接收到未经LENGTH验证过的程序包 程序包意外就会变大
                // 校验LCHECKSUM (Sum{LENGTH[11：8]+LENGTH[7：4]+LENGTH[3：0]}%16)取反加1 -- 目的是检验包的大小
                byte tmp = (byte)(lengthFrame >> 12); // LCHECKSUM：是 LENGTH 低 12bit 的校验和
                // Worked example: for low twelve bits 0x012, the nibble sum is 2+1+0 = 3, ~3 + 1
                // is -3, and its low nibble is 0xD, so a valid LENGTH field reads D012. A zero
                // length needs checksum nibble 0.
                byte chksumLength = (byte)((~(((lengthFrame & 0x0F) + ((lengthFrame & 0xF0) >> 4) + ((lengthFrame & 0xF00) >> 8)) % 16) + 1) & 0X0F);
                // On a mismatch nothing is dispatched and the bytes stay. When the check passes,
                // the low twelve bits count info characters; with 0x012 the handler keeps
                // returning until at least 36 bytes have accumulated.
                if (tmp != chksumLength)
                    return;

                //符合长度校验规则的实际长度
                int realDatalength = (lengthFrame & 0XFFF);
                //多余的数据不用来算
                if (_surplusByte.Length < (18 + realDatalength))
                    return;

                // Both checks apply to the whole accumulator, so the frame must begin at index 0
                // and the latest chunk must end exactly on 0x0D.
                if (_surplusByte[0] != 0x7E)
                    return;

                if (_surplusByte[_surplusByte.Length - 1] != 0x0D)
                    return;
                // The base-class check receives the entire accumulated buffer; if it rejects the
                // buffer, nothing is published.
                if (!RS232Protocal.ChkResponseData(_surplusByte))
                    return;
                byte[] realData = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, realData, 0, _surplusByte.Length);

                // Default pack with address 0 and a one-byte body. Its fields are filled below
                // because the first byte, already checked as 0x7E, is non-zero.
                RecivePack returnPack = new RecivePack((byte)0, new byte[1]);
                byte[] temp1 = new byte[realData.Length];
                realData.CopyTo(temp1, 0);
                if (temp1.Length > 0 && temp1[0] != 0x00)
                {

                    // The address comes from the hex characters at offsets 3 and 4, and num from
                    // those at offsets 7 and 8. len keeps the whole LENGTH value including the
                    // checksum nibble, while InfoLen keeps only the low twelve bits.
                    byte adr = byte.Parse(System.Text.Encoding.ASCII.GetString(temp1, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(System.Text.Encoding.ASCII.GetString(temp1, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort len = ushort.Parse(System.Text.Encoding.ASCII.GetString(temp1, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int infoLen = (lengthFrame & 0XFFF);
                    returnPack.adr = adr;
                    returnPack.num = num;
                    returnPack.len = len;
                    returnPack.InfoLen = infoLen;

                    byte[] dataBytes = new byte[1024];

                    // The info text runs from offset 13 to five bytes before the end of the
                    // accumulator, so its length is the total minus 18. For an exact 36-byte frame
                    // with LENGTH D012, that is 18 characters, which decode to 9 bytes.
                    string datastr = System.Text.Encoding.ASCII.GetString(temp1, 13, temp1.Length - 18);
                    dataBytes = new byte[datastr.Length / 2];
                    // Each pair of hex characters becomes one byte. A pair that fails to parse
                    // leaves 0 in its slot, and an odd final character is dropped by the integer
                    // division.
                    for (int i = 0; i < datastr.Length / 2; i++)
                    {
                        try
                        {
                            dataBytes[i] = byte.Parse(datastr.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch
                        {

                        }
                    }
                    returnPack.Bytes = dataBytes;
                }
                if (returnPack.InfoLen >= 0)
                {
                    // Sent through the MVVM Light messenger to recipients registered for
                    // RecivePack under the RegisterCMD token. The accumulator is not cleared here,
                    // so more bytes arriving before the next send are checked together with this
                    // frame.
                    Messenger.Default.Send(returnPack, "RegisterCMD");
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Returns 0 both after closing an open port and when there was nothing to close, and
            // -2 if Close throws.
            int rtnFlag = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                rtnFlag = 0;
            }
            catch (Exception)
            {
                rtnFlag = -2;
            }
            // The port object is always dropped, so the next Connect creates a new SerialPort.
            _SerialPort = null;
            return rtnFlag;
        }

        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 after writing, -1 when there is no open port, and -2 if the write throws.
            int rtnFlag = -1;
            try
            {
                // Emptying the accumulator first makes the handler parse the reply from index 0
                // and discards anything received earlier. This happens even when the port is not
                // open.
                _surplusByte = new byte[0];
                if ((_SerialPort != null && _SerialPort.IsOpen))
                {
                    _SerialPort.Write(message, 0, message.Length);
                    rtnFlag = 0;
                }
                else
                {
                    rtnFlag = -1;
                }
            }
            catch (Exception)
            {
                rtnFlag = -2;
            }
            return rtnFlag;
        }

        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Every builder follows this shape: GenCommand turns the info bytes, address and CID2
            // into the frame stored in command, and cmd records the CID2. IsPolling is set only by
            // the analog, alarm, full-parameter, software-version and product-information
            // builders.
            SendPack package = new SendPack();
            // The argument goes into the shared field and is also copied into a new array on the
            // package, so the package keeps it even if another builder later changes the field.
            PACKCOMMAND = command;
            byte CID2 = 0x42;
            byte[] cmd = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            package.IsPolling = true;
            package.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return package;
        }

        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            SendPack package = new SendPack();
            // Same construction as GetPACKAnalog, with CID2 0x44.
            PACKCOMMAND = command;
            byte CID2 = 0x44;
            byte[] cmd = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            package.PACKCOMMAND = new byte[] { PACKCOMMAND };
            package.IsPolling = true;
            return package;
        }

        public override SendPack GetPACKNum(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0x90;
            // An empty info array produces a frame with no argument bytes, as in the other read
            // requests below.
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            SendPack package = new SendPack();
           

            // The enum's numeric value, truncated to a byte, is the single argument.
            PACKCOMMAND = (byte)(int)category;
            byte CID2 = 0x99;
            byte[] cmd = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack package = new SendPack();
            // true encodes as 0x00 and false as 0x01.
            PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            byte CID2 = 0x9A;
            byte[] cmd = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0x9B;

            // Same encoding as the charging builder: true sends 0x00, false sends 0x01.
            PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;

            byte[] cmd = GenCommand(new byte[] { PACKCOMMAND }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack Hibernate(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0x9C;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xA0;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xA1;
            byte[] iNo = new byte[2];
            // The record number is sent big-endian in two bytes. For example, No = 300 gives 0x01,
            // 0x2C; values above 65535 keep only their low 16 bits.
            iNo[0] = (byte)(No >> 8);
            iNo[1] = (byte)(No & 0XFF);
            byte[] cmd = GenCommand(iNo, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack ResetDefault(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xA4;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }

        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xA8;
            byte[] temp = new byte[4];
            // The BmsCfgs[3].Configs[2] text is parsed as a double, multiplied by 1000, truncated
            // and sent big-endian, so "3.5" becomes 3500, bytes 0x0D, 0xAC. Configs[3] is parsed
            // and truncated without scaling. Non-numeric text throws FormatException to the
            // caller.
            temp[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8); temp[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000));
            temp[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)) >> 8); temp[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)));
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            SendPack package = new SendPack();
            // SetValue is cast to int and sent as two big-endian bytes, so only its low 16 bits
            // reach the device.
            byte[] temp = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte CID2 = 0xA9;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            SendPack package = new SendPack();
            // Same encoding as the reference-voltage calibration, taken from
            // SystemCfgs[0].Configs[1].
            byte[] temp = new byte[] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue) };
            byte CID2 = 0xAD;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }

        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            SendPack package = new SendPack();
            // SetValue is cast to int and integer-divided by 10 before the big-endian split, so
            // 12345 becomes 1234, bytes 0x04, 0xD2. A negative result goes out as 16-bit two's
            // complement: -50 gives 0xFF, 0xFB.
            byte[] temp = new byte[] { (byte)((((int)Instance.SystemCfgs[1].Configs[0].SetValue/10) >> 8)), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue/10) };
            byte CID2 = 0xAC;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            SendPack package = new SendPack();
            // Same divide-by-10 big-endian encoding, taken from SystemCfgs[1].Configs[1].
            byte[] temp = new byte[] { (byte)((((int)Instance.SystemCfgs[1].Configs[1].SetValue/10) >> 8)), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue/10) };
            byte CID2 = 0xAA;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            SendPack package = new SendPack();
            // Same divide-by-10 big-endian encoding, taken from SystemCfgs[1].Configs[2].
            byte[] temp = new byte[] { (byte)((((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) >> 8)), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte CID2 = 0xAB;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            SendPack package = new SendPack();
            // A single byte; values above 255 keep only their low eight bits.
            byte[] temp = new byte[] { (byte)((int)Instance.SystemCfgs[2].Configs[0].SetValue) };
            byte CID2 = 0xB4;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            SendPack package = new SendPack();
            // Two big-endian bytes from SystemCfgs[3].Configs[0].
            byte[] temp = new byte[] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue) };
            byte CID2 = 0xEE;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack package = new SendPack();
            // A single byte from SystemCfgs[4].Configs[0], truncated to its low eight bits.
            byte[] temp = new byte[] { (byte)((int)Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte CID2 = 0xA5;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            SendPack package = new SendPack();
            byte[] temp = new byte[6];
            // Each of the three SystemCfgs[5] values is divided by 10 and sent as a big-endian
            // 16-bit word, giving six info bytes in Configs order.
            temp[0] = (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue / 10) >> 8);
            temp[1] = (byte)((int)(Instance.SystemCfgs[5].Configs[0].SetValue/10));
            temp[2] = (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue/10) >> 8);
            temp[3] = (byte)((int)(Instance.SystemCfgs[5].Configs[1].SetValue/10));
            temp[4] = (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue/10) >> 8);
            temp[5] = (byte)((int)(Instance.SystemCfgs[5].Configs[2].SetValue/10));
            byte CID2 = 0xA7;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xA6;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            SendPack package = new SendPack();
            // Two big-endian bytes from SystemCfgs[6].Configs[0].
            byte[] temp = new byte[] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue) };
            byte CID2 = 0xBD;
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xED;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xAE;
            byte[] temp = new byte[5];
            // Five info bytes, all parsed as doubles and truncated: Configs[0] scaled by 1000 into
            // two bytes, Configs[1] unscaled into two bytes, and Configs[2] unscaled into one
            // byte. For example, "3.5" in Configs[0] becomes 0x0D, 0xAC.
            temp[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000)) >> 8); temp[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000));
            temp[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)) >> 8); temp[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)));
            temp[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)));
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xAF;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            package.IsPolling = true;
            return package;
        }
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xB1;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }

        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xB2;
            byte[] TIME = new byte[6];
            // Six bytes: year minus 2000, month, day, hour, minute, second. Each is cast to a
            // byte, so a year offset outside 0 to 255 keeps only its low eight bits.
            TIME[0] = (byte)(dateTime.Year - 2000); TIME[1] = (byte)dateTime.Month; TIME[2] = (byte)dateTime.Day; TIME[3] = (byte)dateTime.Hour; TIME[4] = (byte)dateTime.Minute; TIME[5] = (byte)dateTime.Second;
            byte[] cmd = GenCommand(TIME, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }

        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xB3;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }

        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xB5;
            byte[] temp = new byte[4];
            // Same layout as SetSingleHibernateParameter, but from BmsCfgs[3].Configs[0] and
            // Configs[1]: the first text is scaled by 1000 and the second is not.
            temp[0] = (byte)(((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000)) >> 8); temp[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000));
            temp[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)) >> 8); temp[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)));
            byte[] cmd = GenCommand(temp, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xB6;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;
        }

        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xC1;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            package.IsPolling = true;
            return package;
        }

        public override SendPack GetProductInformation(byte adr)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xC2;
            byte[] cmd = GenCommand(new byte[] { }, adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            package.IsPolling = true;
            return package;
        }

        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack package = new SendPack();
            byte CID2 = 0xC3;
            // The text is ASCII-encoded into a fixed 20-byte field. Shorter text is padded with
            // zero bytes, longer text is cut at 20, and characters outside ASCII become '?'. A
            // null string makes GetBytes throw to the caller.
            string fun = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] funs = new byte[20];
            byte[] funstemp = System.Text.Encoding.ASCII.GetBytes(fun);
            Array.Copy(funstemp, 0, funs, 0, Math.Min(funstemp.Length, funs.Length));
            byte[] cmd = GenCommand(funs, Instance.Adr, CID2);
            package.command = cmd;
            package.cmd = CID2;
            return package;

        }
    }
}
