/*
 * Drives a serial-port battery management link that uses a text-framed protocol with version byte
 * 0x26. Each request builder returns a SendPack holding a frame from GenCommand with its command
 * code and data bytes, and does not write it to the port. Connect opens the port with 8 data bits,
 * no parity and one stop bit, and hooks DataReceive_Method. SendMessage empties the receive buffer
 * and then writes, so each reply is collected from a clean start. DataReceive_Method builds up the
 * reply, checks its length checksum and end markers, decodes the ASCII-hex payload into a
 * RecivePack and broadcasts it on the MVVM Light Messenger with token "RegisterCMD". The three
 * Get...Str methods turn status bitfields into comma-separated localized text.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// BP - RS232 协议版本V2.6 文本型 初始通讯版本号:26H
    /// 程序2.7版本，2017.01.11，是支持 250A 的统一版本.对应电流显示时 用了*10处理：
    /// 关于电流： BMS显示的电流 值*10 就是下位机传上来的值；BMS显示的电流， 除以10  的是通讯协议所规定的  “电流值”   （协议规定：需要除以10）
    /// </summary>
    public partial class HS_PACE_232_BP_V26 : RalvaTix.Abstract.RS232Protocal
    {

        private bool isFF;
        private int pack;
        /// <summary>
        /// Receive buffer shared between the serial event handler and SendMessage. Each
        /// DataReceived event appends the bytes it just read to the end. The frame checks look only
        /// at offset 0 and at the last byte, so a frame is recognized only when the buffer begins
        /// with its 0x7E and ends exactly at its 0x0D. Before the first SendMessage the buffer
        /// holds 1024 zero bytes, so no frame can be recognized until SendMessage has replaced it
        /// with an empty array.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        /// <summary>
        /// 返回数据时，用于发送命令区分主副命令
        /// </summary>
        private byte PACKCOMMAND = 0x01;

        List<RecivePack> recivePacks = new List<RecivePack>();
        private BMS BMSInstance = null;
        /// <summary>
        /// The BMS passed in is only stored. The setting builders below read their values from the
        /// BMS argument each one is given.
        /// </summary>
        public HS_PACE_232_BP_V26(BMS bms) {
            BMSInstance = bms;
            base.ProtocolSerial = 0x01;
            base.ProtocolVersion = 0x26;
            base.CustomSerial = 0x00;
        }



        #region 返回解析
        /// <summary>
        /// 获取保护信息
        /// </summary>
        public string GetProtectStr(byte status1,byte status2,byte? status3) {
            // Tests bits 7 to 0 of status1 and bits 6 to 0 of status2 from high to low, appending
            // each set bit's localized label and a comma. For example, status1 = 0x41 with status3
            // null yields the SCP and CellOVP labels joined by a comma.
            string str = "";
            if ((status1 & 0x80) == 0x80) {//bit7=1 充电器高压	故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")},"; 
            }
            if ((status1 & 0x40) == 0x40) {//bit6=1 SCP/充电器反接故障
                // Bit 6 of status1 covers two causes. The reversed-charger label is chosen only
                // when status3 is supplied and has bit 4 set. A null status3, or one with bit 4
                // clear, always gives the SCP label.
                if (status3 != null && (status3 & 0x10) == 0x10 ) {//bit4=1	充电器反接
                    str += $"{Model.ResourceManager.Current.GetStringResourceByKey("ChargerInversed")},";
                }
                else {//SCP
                    str += $"{Model.ResourceManager.Current.GetStringResourceByKey("SCP")},";
                }
            }
            if ((status1 & 0x20) == 0x20) {//bit5=1 放电	过流故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("DSGOCP")},";
            }
            if ((status1 & 0x10) == 0x10) {//bit4=1 充电	过流故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CHGOCP")},";
            }
            if ((status1 & 0x08) == 0x08) {//bit3=1	Pack	欠压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("PackUVP")},";
            }
            if ((status1 & 0x04) == 0x04) {//bit2=1	Pack	过压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("PackOVP")},";
            }
            if ((status1 & 0x02) == 0x02) {//bit1=1	单体	欠压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CellUVP")},";
            }
            if ((status1 & 0x01) == 0x01) {//bit0=1	单体	过压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CellOVP")},";
            }

            if ((status2 & 0x40) == 0x40) {//bit6=1	0℃充电温度太低	故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("ENVUTP")},";
            }
            if ((status2 & 0x20) == 0x20) {//bit5=1 环境	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("ENVOTP")},";
            }
            if ((status2 & 0x10) == 0x10) {//bit4=1 MOSFET	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("MOSOTP")},";
            }
            if ((status2 & 0x08) == 0x08) {//bit3=1 放电	欠温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("DSGUTP")},";
            }
            if ((status2 & 0x04) == 0x04) {//bit2=1 充电	欠温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CHGUTP")},";
            }
            if ((status2 & 0x02) == 0x02) {//bit1=1 放电	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("DSGOTP")},";
            }
            if ((status2 & 0x01) == 0x01) {//bit0=1 充电	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CHGOTP")},";
            }

            // A label that is empty would leave two commas side by side. Replace merges such a
            // pair, and TrimEnd drops the trailing separator left by the last label.
            if (!string.IsNullOrEmpty(str)) {
                str = str.Replace(",,",",").TrimEnd(',');
            }
            // When no tested bit is set, the caller gets the localized "None" text instead of an
            // empty string. Both other status formatters follow the same rule.
            if (str == string.Empty) {
                str = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// 获取故障信息
        /// </summary>
        public string GetFaultStr(byte status5,byte status10) {
            // Examines every bit of status5 and bits 5 to 0 of status10, in the same
            // append-then-trim way as GetProtectStr. For example, status5 = 0x04 and status10 =
            // 0x01 give the NTCFault and TotalVolFault labels, in that order.
            string str = "";
            if ((status5 & 0x80) == 0x80) {//bit7=1  加热故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("HeaterFault")},";
            }
            if ((status5 & 0x40) == 0x40) {//bit6=1   CCB故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CCBFault")},";
            }
            if ((status5 & 0x20) == 0x20) {//bit5=1  采样线故障、平衡线故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("SamplingFault")},";
            }
            if ((status5 & 0x10) == 0x10) {//bit4=1  单体故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CellFault")},";
            }
            if ((status5 & 0x08) == 0x08) {//bit3=1  通讯故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CommFault")},";
            }
            if ((status5 & 0x04) == 0x04) {//bit2=1  NTC故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("NTCFault")},";
            }
            if ((status5 & 0x02) == 0x02) {//bit1=1  放电MOSFET故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")},";
            }
            if ((status5 & 0x01) == 0x01) {//bit0=1  充电MOSFET故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")},";
            }
            if ((status10 & 0x20) == 0x20) {//bit5=1  主从机通讯故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("HostSlave")},";
            }
            if ((status10 & 0x10) == 0x10) {//bit4=1 TripUnit报警故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("TripUnitFault")},";
            }
            if ((status10 & 0x08) == 0x08) {//bit3=1 TripUnit故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("TripUnit")},";
            }
            if ((status10 & 0x04) == 0x04) {//bit2=1 SenseResistor故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("SenseResistorFault")},";
            }
            if ((status10 & 0x02) == 0x02) {//bit1=1 温度不平衡故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("TempDiffFault")},";
            }
            if ((status10 & 0x01) == 0x01) {//bit0=1 电压不平衡故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("TotalVolFault")},";
            }
            // Collapses a doubled comma and strips the trailing one. An empty result falls through
            // to the "None" label below.
            if (!string.IsNullOrEmpty(str)) {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty) {
                str = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// 获取报警信息
        /// </summary>
        public string GetAlarmStr(byte status8,byte status9) {
            // Warning counterpart of GetProtectStr. It checks bits 5 to 0 of status8 and all eight
            // bits of status9. Most keys are the protection keys without their final P, so a
            // warning and a protection for the same condition show different text.
            string str = "";
            if ((status8 & 0x20) == 0x20) {//bit5=1 放电	过流故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("DSGOC")},";
            }
            if ((status8 & 0x10) == 0x10) {//bit4=1 充电	过流故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CHGOC")},";
            }
            if ((status8 & 0x08) == 0x08) {//bit3=1	Pack	欠压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("PackUV")},";
            }
            if ((status8 & 0x04) == 0x04) {//bit2=1	Pack	过压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("PackOV")},";
            }
            if ((status8 & 0x02) == 0x02) {//bit1=1	单体	欠压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CellUV")},";
            }
            if ((status8 & 0x01) == 0x01) {//bit0=1	单体	过压故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CellOV")},";
            }

            if ((status9 & 0x80) == 0x80) {//bit7  当SOC<20%时，98H  第 9个字节（byte）bit7 bms报警置1，
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("SOCLOW")},";
            }
            if ((status9 & 0x40) == 0x40) {//bit6=1 MOSFET	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("MOSOT")},";
            }
            if ((status9 & 0x20) == 0x20) {//bit5=1	0℃充电温度太低	故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("ENVUT")},";
            }
            if ((status9 & 0x10) == 0x10) {//bit4=1 环境	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("ENVOT")},";
            }
            if ((status9 & 0x08) == 0x08) {//bit3=1 放电	欠温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("DSGUT")},";
            }
            if ((status9 & 0x04) == 0x04) {//bit2=1 充电	欠温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CHGUT")},";
            }
            if ((status9 & 0x02) == 0x02) {//bit1=1 放电	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("DSGOT")},";
            }
            if ((status9 & 0x01) == 0x01) {//bit0=1 充电	过温度故障
                str += $"{Model.ResourceManager.Current.GetStringResourceByKey("CHGOT")},";
            }
            if (!string.IsNullOrEmpty(str)) {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty) {
                str = Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }

        /// <summary>
        /// Returns 0 once the port is open and -2 if any step throws. A port object left from an
        /// earlier call is reused with its settings applied again.
        /// </summary>
        public override int Connect(string serialPort, int baudRate)
        {
            int ret;
            try
            {
                // The name and rate are stored on the base before the port is touched, so they
                // keep the requested values even when opening fails.
                base.SerialPort = serialPort;
                base.BaudRate = baudRate;
                // An existing port object is reused, and its name and settings are set again.
                if (base._SerialPort == null)
                {
                    base._SerialPort = new System.IO.Ports.SerialPort(base.SerialPort); //串口
                }
                base._SerialPort.PortName = base.SerialPort;
                base._SerialPort.BaudRate = base.BaudRate; //波特率
                base._SerialPort.Parity = System.IO.Ports.Parity.None; //校验位
                base._SerialPort.StopBits = System.IO.Ports.StopBits.One; // 停止位
                base._SerialPort.DataBits = 8; // 数据位
                // Removing the handler before adding it keeps a reused port from raising
                // DataReceive_Method twice per event. Removing a handler that was never attached
                // does nothing.
                base._SerialPort.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method);
                base._SerialPort.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceive_Method); //注册串口接收事件
                // Open throws if the port cannot be opened. Control then jumps to the catch,
                // IsConnect is not set, and the caller receives -2.
                base._SerialPort.Open();
                base.IsConnect = true;
                ret = 0;
            }
            catch (System.Exception)
            {
                ret = -2;
            }
            return ret;
        }
        #endregion
        //处理接收的数据
        private void DataReceive_Method(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Runs on the serial port's event thread for every DataReceived event. Each early
            // return keeps the bytes gathered so far, so the next event can complete the frame.
            // Any exception, such as a non-hex length field, is swallowed by the empty catch and
            // the buffer stays as it was.
            try
            {
                byte[] recive = new byte[4098];
                // At most 1024 bytes are taken per event into the larger scratch array. A read of
                // zero bytes leaves the buffer untouched.
                var readCount = _SerialPort.Read(recive, 0, 1024);
                if (readCount < 1)
                {
                    return;
                }
                var readArr = new byte[readCount];
                System.Array.Copy(recive, 0, readArr, 0, readCount);//成功的

                // Old contents come first and new bytes follow. For example, 20 buffered bytes
                // plus a 10-byte read give a 30-byte buffer.
                byte[] tempArr = new byte[_surplusByte.Length];

                System.Array.Copy(_surplusByte, 0, tempArr, 0, _surplusByte.Length);//旧数据导过来
                _surplusByte = new byte[readCount + _surplusByte.Length];

                System.Array.Copy(tempArr, 0, _surplusByte, 0, tempArr.Length);
                System.Array.Copy(readArr, 0, _surplusByte, tempArr.Length, readArr.Length);
                // 18 is the size of a frame with no info section: 13 header characters before the
                // data plus the 5 characters after it, as the slice taken further down shows.
                if (_surplusByte.Length < 18) {
                    return;
                }
                // The length field is four ASCII hex characters at offsets 9 to 12. Its low 12
                // bits are the info length in characters, and its top nibble is a checksum over
                // those 12 bits.
                ushort length = ushort.Parse(System.Text.Encoding.ASCII.GetString(_surplusByte, 9, 4), System.Globalization.NumberStyles.HexNumber);
                var lengthSumCheck = (byte)(length >> 12);
                // The checksum nibble is the two's complement, modulo 16, of the sum of the three
                // low nibbles. For example, info length 0x018 gives 8 + 1 + 0 = 9, and -9 masked
                // to four bits is 7, so a valid field reads 7018.
                var LENSUM = (byte)(((~(((length & 0xF) + ((length & 0x0F0) >> 4) + ((length & 0xF00) >> 8)) % 16)) + 1) & 0x0F);
                if (lengthSumCheck != LENSUM) {
                    return;//LENSUM 校验和不对
                }

                var infoLength = length & 4095;
                // Waits until the whole frame has arrived. An info length of 24 needs at least 18
                // + 24 = 42 bytes in the buffer.
                if (_surplusByte.Length < 18 + infoLength) {
                    return;
                }
                // The frame must begin with 0x7E and the buffer must end with 0x0D. Any bytes
                // received after the carriage return make this check fail, and the method keeps
                // waiting.
                if (_surplusByte[0] != 0x7e || _surplusByte[_surplusByte.Length - 1] != 0x0d) {
                    return;
                }

                // When ChkResponseData rejects the buffer, nothing is published and the bytes stay
                // buffered.
                if (!ChkResponseData(_surplusByte)) {
                    return;
                }

                byte[] tempBuff = new byte[_surplusByte.Length];
                Array.Copy(_surplusByte, 0, tempBuff, 0, _surplusByte.Length);
                // Placeholder pack with address 0 and a one-byte payload. Its fields are
                // overwritten when the frame is decoded.
                RecivePack recivePack = new RecivePack(0x00, new byte[1]);
                byte[] buff = new byte[tempBuff.Length];
                tempBuff.CopyTo(buff, 0);

                // Byte 0 has already been checked to be 0x7E, so this branch always runs for a
                // frame that reaches this point.
                if (buff.Length > 0 && buff[0] != 0) {
                    // Two-character hex fields are read at offsets 3 and 7. len keeps the full
                    // length field, checksum nibble included, while InfoLen keeps only its low 12
                    // bits.
                    byte adr = byte.Parse(System.Text.Encoding.ASCII.GetString(buff, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte num = byte.Parse(System.Text.Encoding.ASCII.GetString(buff, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    ushort len = ushort.Parse(System.Text.Encoding.ASCII.GetString(buff, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int infolen = length & 4095;
                    recivePack.adr = adr;
                    recivePack.num = num;
                    recivePack.len = len;
                    recivePack.InfoLen = infolen;

                    byte[] tempValue = new byte[1024];
                    // The payload is everything from offset 13 up to, but not including, the last
                    // five characters. Each pair of hex characters becomes one byte, so "0A1F"
                    // becomes {0x0A, 0x1F}. An odd final character is dropped. A pair that fails
                    // to parse stays 0 because of the empty catch.
                    string dataArray = System.Text.Encoding.ASCII.GetString(buff, 13, buff.Length - 18);
                    tempValue = new byte[dataArray.Length / 2];
                    for (int i = 0; i < dataArray.Length / 2; i++) {
                        try {
                            tempValue[i] = byte.Parse(dataArray.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch { }

                    }
                    recivePack.Bytes = tempValue;

                }
                // InfoLen comes from a 12-bit mask and so is never negative here. Messenger
                // delivers the pack to every recipient registered for RecivePack with the
                // "RegisterCMD" token. The buffer is not cleared after a pack is published. Only
                // the next SendMessage empties it.
                if (recivePack.InfoLen >= 0) {
                    Messenger.Default.Send<RecivePack>(recivePack, "RegisterCMD");
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns 0, or -2 if Close throws. IsConnect is cleared only when an open port is
        /// actually closed.
        /// </summary>
        public override int DisConnect()
        {
            int ret;
            try
            {

                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    IsConnect = false;
                }
                ret = 0;
            }
            catch (System.Exception)
            {
                ret = -2;
            }
            // The port reference is dropped in every case, even after a failed Close. The next
            // Connect therefore creates a fresh SerialPort object.
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        /// Returns 0 after writing, -1 when there is no open port, and -2 if the write throws.
        /// </summary>
        public override int SendMessage(byte[] message)
        {
            int ret;
            try
            {
                // Discarding leftover bytes before writing makes the reply start at offset 0 of
                // the buffer, which the 0x7E check in DataReceive_Method depends on. The buffer is
                // cleared even when the port is closed and nothing is sent.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen == true)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    ret = 0;
                }
                else
                {
                    ret = -1; // 串口没打开或没创建
                }
            }
            catch (System.Exception)
            {
                ret = -2;
            }
            return ret;
        }



        #region 获取BMS相关
        /// <summary>
        /// 获取模拟量
        /// </summary>
        public override SendPack GetPACKAnalog(byte adr, byte command=0x01)
        {
            // Builds a request with command code 0x42 and a single data byte. It returns the frame
            // without sending it.
            SendPack pack = new SendPack();
            // Every builder that sends a single data byte overwrites PACKCOMMAND, so the field
            // always holds the most recent such byte. This builder also copies that byte into the
            // pack.
            PACKCOMMAND = command;
            byte cmd = 0x42;
            byte[] sendData = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            // IsPolling is set here and for the 0x44, 0xAF, 0xC1 and 0xC2 requests. All other
            // builders leave it at its default.
            pack.IsPolling = true;
            pack.PACKCOMMAND = new byte[] {PACKCOMMAND };
            return pack;
        }

        /// <summary>
        /// 获取告警
        /// </summary>
        public override SendPack GetPACKAlarms(byte adr, byte command=0x01)
        {
            // Same layout as GetPACKAnalog, with command 0x44. It also records the data byte in
            // PACKCOMMAND and in the pack.
            SendPack pack = new SendPack();
            PACKCOMMAND = command;
            byte cmd = 0x44;
            byte[] sendData = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            pack.PACKCOMMAND = new byte[] { PACKCOMMAND };
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 获取PACK地址
        /// </summary>
        public override SendPack GetPACKNum(byte adr)
        {
            // Request with no data bytes. It neither changes PACKCOMMAND nor sets IsPolling.
            SendPack pack = new SendPack();
            byte cmd = 0x90;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region 控制
        /// <summary>
        /// 控制命令
        /// </summary>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The numeric value of the ControlCategory member is sent as the single data byte.
            // Only the low 8 bits survive the cast.
            SendPack pack = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cmd = 0x99;
            byte[] sendData = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 充电MOSFET控制
        /// </summary>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            SendPack pack = new SendPack();
            // The mapping is inverted: true sends 0x00 and false sends 0x01.
            PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            byte cmd = 0x9A;
            byte[] sendData = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 放电MOSFET控制
        /// </summary>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            // Same inverted true-to-0x00 mapping as the charging builder, with command 0x9B.
            SendPack pack = new SendPack();
            byte cmd = 0x9B;
            PACKCOMMAND = MOSCtrl ? (byte)0x00 : (byte)0x01;
            byte[] sendData = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 进入休眠
        /// </summary>
        public override SendPack Hibernate(byte adr)
        {
            // Request with no data bytes.
            SendPack pack = new SendPack();
            byte cmd = 0x9C;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        #endregion

        #region 存储回放命令
        /// <summary>
        /// 读取休眠参数
        /// </summary>
        public override SendPack ReadSingleHibernateParameter(byte adr)                                                                
        {
            // Request with no data bytes that reads the hibernate settings written by
            // SetSingleHibernateParameter.
            SendPack pack = new SendPack();
            byte cmd = 0xA0;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 读取历史信息
        /// </summary>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            // The record number goes out as two bytes, high byte first.
            SendPack pack = new SendPack();
            byte cmd = 0xA1;
            byte[] data = new byte[2];
            // For example, No = 300 (0x012C) gives 0x01 then 0x2C. Only the low 16 bits of No are
            // kept.
            data[0] = (byte)(No >> 8);
            data[1] = (byte)(No);
            byte[] sendData = GenCommand(data, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 恢复出厂定值
        /// </summary>
        public override SendPack ResetDefault(byte adr)
        {
            // Request with no data bytes.
            SendPack pack = new SendPack();
            byte cmd = 0xA4;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region 休眠设置
        /// <summary>
        /// 设置休眠参数
        /// </summary>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            // Sends four bytes: two 16-bit big-endian values taken from items 2 and 3 of
            // BmsCfgs[3].
            SendPack pack = new SendPack();
            byte cmd = 0xA8;
            // Item 2 is parsed as a decimal number, scaled by 1000 and truncated, so "3.5" becomes
            // 3500 (0x0DAC) and is sent as 0x0D, 0xAC. Item 3 is sent as its integer part.
            // double.Parse follows the current culture's decimal separator, and a parse failure
            // propagates to the caller.
            byte[] data = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8),
                                       (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000),
                                       (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8),
                                       (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue)};
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region 系统设置
        /// <summary>
        /// 校正参考电压值
        /// </summary>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            // Sends the reference value from SystemCfgs[0] item 0 as a 16-bit big-endian integer.
            SendPack pack = new SendPack();
            // The cast drops any fraction. For example, 2500 (0x09C4) is sent as 0x09, 0xC4.
            var data = new byte[] {  (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue>>8),
                                                  (byte)(int)(Instance.SystemCfgs[0].Configs[0].SetValue)
                                               };
            byte cmd = 0xA9;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 校正总电压
        /// </summary>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            // Same two-byte big-endian encoding as the reference-voltage builder, using
            // SystemCfgs[0] item 1 and command 0xAD.
            SendPack pack = new SendPack();
            var data = new byte[] {  (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue>>8),
                                                  (byte)(int)(Instance.SystemCfgs[0].Configs[1].SetValue)
                                               };
            byte cmd = 0xAD;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 校正充电电流  PC设置  1A =  10
        /// </summary>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            // Division binds tighter than the shift, so the value is divided by 10 before the high
            // byte is taken. For example, 1500 becomes 150 and is sent as 0x00, 0x96, while 1505
            // is also cut to 150.
            SendPack pack = new SendPack();
            var data = new byte[] {  (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8),
                                                  (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10)
                                               };
            byte cmd = 0xAC;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 电流零点校正  PC设置  1A =  10
        /// </summary>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            // Same divide-by-10, two-byte encoding as the charging current builder, using
            // SystemCfgs[1] item 1.
            SendPack pack = new SendPack();
            var data = new byte[] {  (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8),
                                                  (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10)
                                               };
            byte cmd = 0xAA;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 校正放电电流   PC设置  1A =  10
        /// </summary>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            // Same divide-by-10, two-byte encoding, using SystemCfgs[1] item 2 and command 0xAB.
            SendPack pack = new SendPack();
            var data = new byte[] {  (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8),
                                                  (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10)
                                               };
            byte cmd = 0xAB;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置电池节数
        /// </summary>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            // A single data byte holds the count. For example, 16 is sent as 0x10, and values
            // above 255 keep only their low 8 bits.
            SendPack pack = new SendPack();
            var data = new byte[] { (byte)(int)Instance.SystemCfgs[2].Configs[0].SetValue };
            byte cmd = 0xB4;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置限流参数
        /// </summary>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            // Sends the value as a 16-bit big-endian integer without scaling.
            SendPack pack = new SendPack();
            var data = new byte[] { (byte)((int)Instance.SystemCfgs[3].Configs[0].SetValue >> 8),
                                   (byte)(int)Instance.SystemCfgs[3].Configs[0].SetValue};
            byte cmd = 0xEE;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置容量释放百分比
        /// </summary>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            // A single data byte holds the percentage, truncated to an integer.
            SendPack pack = new SendPack();
            var data = new byte[] { (byte)(int)Instance.SystemCfgs[4].Configs[0].SetValue};
            byte cmd = 0xA5;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置电池包容量
        /// </summary>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            // Six bytes: three capacity values from SystemCfgs[5], each divided by 10 and sent
            // high byte first.
            SendPack pack = new SendPack();
            // For example, 1000 becomes 100 and is sent as 0x00, 0x64. The three values follow
            // each other in item order 0, 1, 2.
            var data = new byte[] { (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10 >> 8),
                                                  (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10),
                                         (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10 >> 8),
                                                  (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10),
                                         (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10 >> 8),
                                                  (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10)
                                               };
            byte cmd = 0xA7;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 获取电池包容量
        /// </summary>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            // Request with no data bytes.
            SendPack pack = new SendPack();
            byte cmd = 0xA6;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置充放电次数
        /// </summary>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            // Sends the count as two bytes, high byte first.
            SendPack pack = new SendPack();
            // For example, 300 is sent as 0x01, 0x2C.
            var data = new byte[] { (byte)((int)Instance.SystemCfgs[6].Configs[0].SetValue >> 8),
                                                  (byte)(int)Instance.SystemCfgs[6].Configs[0].SetValue};
            byte cmd = 0xBD;
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 读取限流参数
        /// </summary>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            // Request with no data bytes.
            SendPack pack = new SendPack();
            byte cmd = 0xED;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region 参数设置
        /// <summary>
        /// 整组参数及电池告警设置
        /// </summary>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            // Sends five bytes built from BmsCfgs[1].
            SendPack pack = new SendPack();//控制命令
            byte cmd = 0xAE;
            // Item 0 is scaled by 1000 into two bytes, so "2.5" becomes 2500 and is sent as 0x09,
            // 0xC4. Item 1 takes two bytes as an integer. Item 2 takes one byte.
            var data = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000 )>> 8),
                                                  (byte)(int)(double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) ,
                                                   (byte)((int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue)>>8),
                                                  (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue),
                                                  (byte)(int)double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue)
                                               };
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 读取整组参数及电池告警设置
        /// </summary>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            // Read request with no data bytes, marked as polling.
            SendPack pack = new SendPack();//读取命令
            byte cmd = 0xAF;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }


        /// <summary>
        /// 读取BMS时间
        /// </summary>
        public override SendPack GetBMSDateTime(byte adr)
        {
            // Request with no data bytes.
            SendPack pack = new SendPack();
            byte cmd = 0xB1;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置BMS时间
        /// </summary>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            // Six bytes in this order: year, month, day, hour, minute, second.
            SendPack pack = new SendPack();
            byte cmd = 0xB2;
            byte[] data = new byte[6];
            // The year is sent as Year minus 2000 in one byte. Only years whose offset lies
            // between 0 and 255 keep their value.
            data[0] = (byte)(dateTime.Year - 2000);
            data[1] = (byte)(dateTime.Month);
            data[2] = (byte)(dateTime.Day);
            data[3] = (byte)(dateTime.Hour);
            data[4] = (byte)(dateTime.Minute);
            data[5] = (byte)(dateTime.Second);
            byte[] sendData = GenCommand(data, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 清除历史记录
        /// </summary>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            // Request with no data bytes.
            SendPack pack = new SendPack();
            byte cmd = 0xB3;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            // Shares configuration group BmsCfgs[3] with the hibernate builder. This one uses
            // items 0 and 1, the other uses items 2 and 3.
            SendPack pack = new SendPack();
            byte cmd = 0xB5;
            // Item 0 is scaled by 1000 and item 1 taken as an integer. Each is sent as two bytes,
            // high byte first.
            var data = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8),
                                                  (byte)(int)(double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) ,
                                                   (byte)((int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)>>8),
                                                  (byte)(int)double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue)
                                               };
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 读取均衡参数
        /// </summary>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            // Request with no data bytes.
            SendPack pack = new SendPack();
            byte cmd = 0xB6;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 获取软件版本信息
        /// </summary>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            // Read request with no data bytes, marked as polling.
            SendPack pack = new SendPack();
            byte cmd = 0xC1;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 获取生成信息
        /// </summary>
        public override SendPack GetProductInformation(byte adr)
        {
            // Read request with no data bytes, marked as polling.
            SendPack pack = new SendPack();
            byte cmd = 0xC2;
            byte[] sendData = GenCommand(new byte[] { }, adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }

        /// <summary>
        /// 设置BMS产品信息
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            // Sends the product text as a fixed 20-byte field.
            SendPack pack = new SendPack();
            byte cmd = 0xC3;
            string str = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // Text shorter than 20 bytes is padded with zero bytes, and longer text is cut at 20.
            // Encoding.ASCII replaces any non-ASCII character with '?'.
            byte[] data = new byte[20];
            var sourceData = Encoding.ASCII.GetBytes(str);
            Array.Copy(sourceData, 0, data, 0, Math.Min(sourceData.Length, data.Length));
            byte[] sendData = GenCommand(data, Instance.Adr, cmd);
            pack.command = sendData;
            pack.cmd = cmd;
            return pack;
        }
        #endregion
    }
}
