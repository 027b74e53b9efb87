/*
 * Builds the V1.5 RS485 request packets for battery-parameter and board/system settings.
 * SetParamSetting and GetParamSetting each build fifteen packets for the shared BMSInstance and
 * put them on the TaskManager queue taken from SimpleIoc. They also reset the status text to a
 * zero-of-fifteen counter. Every single-request builder follows one pattern: choose a one-byte
 * command code and a payload, frame them with GenCommand for the target address, and return a
 * SendPack holding both the framed bytes and the bare code. Values for the IP, interval, mileage
 * and cloud-key requests are read by fixed index from SystemCfgs groups 8, 9, 11 and 12.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.Generic;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// v1.5协议
    /// </summary>
    public partial class CALNOTOR_RS485_V15 : Abstract.RS485Protocal
    {
        public override int ModbusPolling()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Writes all fifteen parameter groups from BMSInstance. Each Set helper builds one packet,
        /// and the packets are enqueued in this exact order, so the queue holds the writes in the
        /// sequence shown.
        /// </summary>
        public override void SetParamSetting()
        {
            var taskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The "(0/15)" suffix matches the fifteen packets queued below. If a packet is added
            // or removed here, this total no longer matches.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + $"(0/15)";
            var packet1 = SetSingleOverChargeParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet1);
            var packet3 = SetSingleOverDisChargeParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet3);
            var packet4 = SetTotalOverChargeParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet4);
            var packet5 = SetTotalOverDisChargeParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet5);
            var packet9 = SetChargeOverCurrentParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet9);
            var packet10 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet10);
            var packet12 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet12);
            var packet14 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskmgr.Transfer_Enqueue(packet14);
            var packet15 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet15);
            var packet18 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet18);
            var packet21 = SetShortCircuitDelayParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet21);
            var packet24 = SetEqualizationParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet24);
            var packet25 = SetSingleHibernateParameter(BMSInstance);
            taskmgr.Transfer_Enqueue(packet25);
            var packet26 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet26);
            var packet27 = SetAmbientTemperatureParameters(BMSInstance);
            taskmgr.Transfer_Enqueue(packet27);
        }
        /// <summary>
        /// Reads the same fifteen groups, passing only the address. The total over-discharge
        /// request is queued before the total over-charge request, the reverse of the order used in
        /// SetParamSetting.
        /// </summary>
        public override void GetParamSetting()
        {
            var taskmgr = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // Same zero-of-fifteen progress text as the write path, using the "Reading" resource
            // instead of "Writing".
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + $"(0/15)";
            var packet1 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet1);
            var packet3 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet3);
            var packet5 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet5);
            var packet4 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet4);
            var packet9 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet9);
            var packet10 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet10);
            var packet12 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet12);
            var packet14 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet14);
            var packet15 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet15);
            var packet18 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet18);
            var packet21 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet21);
            var packet24 = GetEqualizationParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet24);
            var packet25 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet25);
            var packet26 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet26);
            var packet27 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskmgr.Transfer_Enqueue(packet27);
        }
        /// <summary>
        /// Frames command 0x00 with an empty payload for the given address.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            var packet = new SendPack();
            byte cmd = 0x00;
            byte[] command_datas = new byte[0];
            var cmdpacket = GenCommand(command_datas, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Language, protocol type, start and end are not used. The result is the same 0x00 packet
        /// with an empty payload that GetProtocolSerials builds.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            var packet = new SendPack();
            byte cmd = 0x00;
            byte[] command_datas = new byte[0];
            var cmdpacket = GenCommand(command_datas, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        public override SendPack GetSpecialPara(byte adr)
        {
            throw new NotImplementedException();
        }
        public override SendPack GetSoldershtsStatus(byte adr)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetSoldershtsStatus(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack GetCalibrationParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetCalibrationParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetLowBatteryCutOffParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack GetLowBatteryCutOffParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        public override SendPack SetHighBatteryCutOffParameters(BMS bms)
        {
            throw new NotImplementedException();
        }
        public override SendPack GetHighBatteryCutOffParameters(byte adr)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Sends the IP and port strings from config group 8 as fixed-width ASCII fields.
        /// </summary>
        public override SendPack SetIPParameter(BMS Instance)
        {
            var packet = new SendPack();
            // Config 0 of group 8 picks between two code pairs. True selects 0xFA here and 0xFB
            // for the matching read. False selects 0xF0 here and 0xF1 for the read.
            byte cmd = Instance.SystemCfgs[8].Configs[0].BValue ? (byte)0xFA : (byte)0xF0;
            string ipstr = Instance.SystemCfgs[8].Configs[1].SetStrValue;
            string portstr = Instance.SystemCfgs[8].Configs[2].SetStrValue;
            if (ipstr.Length < 40)
            {
                ipstr = ipstr.PadRight(40,'\0');
            }
            // The port is padded with NULs to 6 characters. "8080" gets 2 NULs, giving a 46-byte
            // payload together with a padded IP. Encoding.ASCII turns any non-ASCII character into
            // '?'.
            if (portstr.Length < 6)
            {
                portstr = portstr.PadRight(6,'\0');
            }
            byte[] portbytes = Encoding.ASCII.GetBytes(portstr);
            byte[] ipbytes = Encoding.ASCII.GetBytes(ipstr);
            var cmds = new List<byte>();
            // The IP bytes come first and the port bytes follow, with no separator. The receiver
            // can only split them by the fixed 40-byte width.
            cmds.AddRange(ipbytes);
            cmds.AddRange(portbytes);
            var cmdpacket = GenCommand(cmds.ToArray(), Instance.Adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// The code is chosen from BMSInstance's flag, not from anything tied to adr. The address
        /// only goes into the frame.
        /// </summary>
        public override SendPack GetIPParameter(byte adr)
        {
            var packet = new SendPack();
            byte cmd = BMSInstance.SystemCfgs[8].Configs[0].BValue ? (byte)0xFB : (byte)0xF1;
            byte[] command_datas = new byte[0];
            var cmdpacket = GenCommand(command_datas, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Packs three values from config group 9 into six bytes, each as a big-endian 16-bit pair.
        /// </summary>
        public override SendPack SetSendIntervalOfBoard(BMS Instance)
        {
            var packet = new SendPack();
            byte cmd = 0xF6;
            byte[] cmds = new byte[6];
            // Each value is cast to int, then split into a high byte (shifted right 8) and a low
            // byte. For example, 300 becomes 0x01, 0x2C. Bits above 16 are dropped, so 70000 is
            // sent as 0x11, 0x70, which reads back as 4464.
            cmds[0] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue >> 8);
            cmds[1] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue);
            cmds[2] = (byte)((int)Instance.SystemCfgs[9].Configs[1].SetValue >> 8);
            cmds[3] = (byte)((int)Instance.SystemCfgs[9].Configs[1].SetValue);
            cmds[4] = (byte)((int)Instance.SystemCfgs[9].Configs[2].SetValue >> 8);
            cmds[5] = (byte)((int)Instance.SystemCfgs[9].Configs[2].SetValue);
            var cmdpacket = GenCommand(cmds, Instance.Adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Read request 0xF7 with no payload. It pairs with the 0xF6 write above.
        /// </summary>
        public override SendPack GetSendIntervalOfBoard(byte adr)
        {
            var packet = new SendPack();
            byte cmd = 0xF7;
            byte[] command_datas = new byte[0];
            var cmdpacket = GenCommand(command_datas, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Read-only request 0xF5 with no payload. No matching write exists in this class.
        /// </summary>
        public override SendPack GetSatelliteNumOfBoard(byte adr)
        {
            var packet = new SendPack();
            byte cmd = 0xF5;
            byte[] command_datas = new byte[0];
            var cmdpacket = GenCommand(command_datas, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Sends config 0 of group 11 as one big-endian 16-bit value under 0xF8. For example, 1000
        /// becomes 0x03, 0xE8. As with the interval, only the low 16 bits survive.
        /// </summary>
        public override SendPack SetMileage(BMS Instance)
        {
            var packet = new SendPack();
            byte cmd = 0xF8;
            byte[] cmds = new byte[2];
            cmds[0] = (byte)((int)Instance.SystemCfgs[11].Configs[0].SetValue >> 8);
            cmds[1] = (byte)((int)Instance.SystemCfgs[11].Configs[0].SetValue);
            var cmdpacket = GenCommand(cmds, Instance.Adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Read request 0xF9 with no payload. It pairs with the 0xF8 write.
        /// </summary>
        public override SendPack GetMileage(byte adr)
        {
            var packet = new SendPack();
            byte cmd = 0xF9;
            byte[] command_datas = new byte[0];
            var cmdpacket = GenCommand(command_datas, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Both the write and the read of the cloud credentials use code 0xFC. The first payload
        /// byte (0x02 here, 0x01 in GetCloudKey) tells them apart, so the cmd field alone cannot
        /// distinguish them.
        /// </summary>
        public override SendPack SetCloudKey(BMS Instance)
        {
            var packet = new SendPack();
            byte cmd = 0xFC;
            var cmds = new List<byte>{ 0x02 };    //设置状态
            string accountstr = Instance.SystemCfgs[12].Configs[0].SetStrValue;
            string secretstr = Instance.SystemCfgs[12].Configs[1].SetStrValue;
            // The account is NUL-padded to 10 characters and the secret to 32. This gives a
            // 43-byte payload (1 + 10 + 32) when neither string is longer than its field. Longer
            // strings are sent whole, which shifts the secret's offset.
            if (accountstr.Length < 10)
            {
                accountstr = accountstr.PadRight(10, '\0');
            }
            if (secretstr.Length < 32)
            {
                secretstr = secretstr.PadRight(32, '\0');
            }
            cmds.AddRange(Encoding.ASCII.GetBytes(accountstr));
            cmds.AddRange(Encoding.ASCII.GetBytes(secretstr));
            var cmdpacket = GenCommand(cmds.ToArray(), Instance.Adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Payload is the single sub-byte 0x01 under code 0xFC, the read form of the cloud-key
        /// command.
        /// </summary>
        public override SendPack GetCloudKey(byte adr)
        {
            var packet = new SendPack();
            byte cmd = 0xFC;
            byte[] cmds = new byte[] { 0x01 };
            var cmdpacket = GenCommand(cmds, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        /// <summary>
        /// Code 0xFF with the single sub-byte 0x04.
        /// </summary>
        public override SendPack GetCalibrateSmallCurrent(byte adr)
        {
            var packet = new SendPack();
            byte cmd = 0xFF;
            byte[] cmds = new byte[] { 0x04 };
            var cmdpacket = GenCommand(cmds, adr, cmd);
            packet.command = cmdpacket;
            packet.cmd = cmd;
            return packet;
        }
        public override int Connect(int canindex, int baudrate)
        {
            throw new NotImplementedException();
        }
        public override int CANPolling(uint id)
        {
            throw new NotImplementedException();
        }
        public override void AnalyseData(CAN_OBJ rPack)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Returns null instead of a SendPack, so a caller gets no packet to send for this request.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
        public override CANPack CANChargingMOSFETControl(bool mosctrl, byte adr)
        {
            throw new NotImplementedException();
        }
        public override CANPack CANDisChargingMOSFETControl(bool mosctrl, byte adr)
        {
            throw new NotImplementedException();
        }

        public override SendPack GetMCUInfo(byte adr)
        {
            throw new NotImplementedException();
        }
    }
}
