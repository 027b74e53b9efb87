/*
 * Builds the request frames this protocol sends to a module at a given address, and batch-queues
 * full parameter writes and reads. SetParamSetting and GetParamSetting each resolve the shared
 * TaskManager from the MvvmLight SimpleIoc container, set BMSInstance.ReadStatu to a "(0/15)"
 * progress text, then enqueue fifteen packets in a fixed order. Every other method wraps a payload
 * with GenCommand, the target address and a command byte, and returns a SendPack holding both the
 * frame and that command byte. Payload values come from fixed BMS.SystemCfgs groups (8 for
 * network, 9 for intervals, 11 for mileage, 12 for cloud keys).
 */
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// EN模组控制器协议，适用于EM91X系列产品如EM911MK5，短地址：0x00～0x7F，长地址通讯格式
    /// </summary>
    public partial class EM_PACE_RS485_NS_V106 : RS485Protocal
    {
        /// <summary>
        /// 设置下位机参数，包含电芯过充保护～固件参数
        /// </summary>
        public override void SetParamSetting()
        {
            // The TaskManager is taken from the container rather than passed in, so it must be
            // registered before this runs; the "15" in the status text matches the fifteen packets
            // queued below.
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";

            // Each packet is built from the BMSInstance values at the moment of the call, so later
            // edits to the instance do not change frames already queued.
            SendPack p1 = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p1);

            SendPack p2 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p2);

            SendPack p3 = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p3);

            SendPack p4 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p4);

            SendPack p5 = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p5);

            SendPack p6 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(p6);

            SendPack p7 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(p7);

            SendPack p8 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(p8);

            SendPack p9 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p9);

            SendPack p10 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p10);

            SendPack p11 = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p11);

            SendPack p12 = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p12);

            SendPack p13 = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(p13);

            SendPack p14 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p14);

            SendPack p15 = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(p15);
        }

        /// <summary>
        /// 读取下位机参数，包含电芯过充保护～固件参数
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // Same pattern as the write batch, using only BMSInstance.Adr because read requests
            // carry no parameter values.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";

            SendPack p1 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p1);

            SendPack p2 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p2);

            // The read order queues total over-discharge before total over-charge, the reverse of
            // the write order, so p4 is enqueued before p3.
            SendPack p4 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p4);

            SendPack p3 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p3);

            SendPack p5 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p5);

            SendPack p6 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p6);

            SendPack p7 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p7);

            SendPack p8 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p8);

            SendPack p9 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p9);

            SendPack p10 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p10);

            SendPack p11 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p11);

            // The equalization request is the only one in this batch named Get rather than Read,
            // but it is queued like the others.
            SendPack p12 = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p12);

            SendPack p13 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p13);

            SendPack p14 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p14);

            SendPack p15 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(p15);
        }

        /// <summary>
        /// 获取站号
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack sendPack = new SendPack();

            // Command 0x00 with an empty payload; GetProtocolNames below produces an identical
            // frame.
            byte cmd = 0x00;


            byte[] cmdMSG = GenCommand(new byte[] { }, adr, cmd);

            sendPack.command = cmdMSG;
            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// 4.6　读取型号信息
        /// 读取电池模组型号信息结构：
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr,
            int start, int end)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0x00;

            byte[] cmdMSG = GenCommand(new byte[] { }, adr, cmd);

            sendPack.command = cmdMSG;
            sendPack.cmd = cmd;

            return sendPack;
        }

        public override SendPack SetIPParameter(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // SystemCfgs[8].Configs[0] is a flag that chooses command 0xfa when true and 0xf0 when
            // false; Configs[1] and Configs[2] supply the host and port strings.
            byte dtype = Instance.SystemCfgs[8].Configs[0].BValue ? (byte)0xfa : (byte)0xf0;
            string ip = Instance.SystemCfgs[8].Configs[1].SetStrValue;
            string port = Instance.SystemCfgs[8].Configs[2].SetStrValue;
            // Padding with NUL gives fixed fields of 40 and 6 characters, so the payload is 46
            // bytes; longer strings are not cut, which lengthens the payload. For example, port
            // "8080" becomes "8080" plus two NULs.
            if (ip.Length < 40) ip = ip.PadRight(40, '\0');
            if (port.Length < 6) port = port.PadRight(6, '\0');
            // ASCII encoding maps each character to one byte, and any non-ASCII character becomes
            // '?', so the field widths hold.
            byte[] portArr = Encoding.ASCII.GetBytes(port);

            byte[] ipArr = Encoding.ASCII.GetBytes(ip);

            var list = new System.Collections.Generic.List<byte>();

            // The host field is placed before the port field in the payload.
            list.AddRange(ipArr);
            list.AddRange(portArr);

            byte[] cmdMSG = GenCommand(list.ToArray(), Instance.Adr, dtype);

            sendPack.command = cmdMSG;
            sendPack.cmd = dtype;

            return sendPack;
        }

        public override SendPack GetIPParameter(byte adr)
        {
            SendPack sendPack = new SendPack();
            // The flag is read from BMSInstance, not from adr, and chooses 0xfb or 0xf1, each one
            // higher than the matching write command 0xfa or 0xf0.
            byte dtype = BMSInstance.SystemCfgs[8].Configs[0].BValue ? (byte)0xfb : (byte)0xf1;

            byte[] cmdMSG = GenCommand(new byte[] { }, adr, dtype);

            sendPack.command = cmdMSG;
            sendPack.cmd = dtype;
            return sendPack;
        }

        public override SendPack SetSendIntervalOfBoard(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte dtype = 0xf6;
            // Three 16-bit values from SystemCfgs[9], each sent high byte first. For example, 300
            // becomes 0x01, 0x2C. Bits above 16 are dropped by the byte casts.
            byte[] values = new byte[] {
                (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue),
                (byte)((int)Instance.SystemCfgs[9].Configs[1].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[9].Configs[1].SetValue),
                (byte)((int)Instance.SystemCfgs[9].Configs[2].SetValue >> 8),
                (byte)((int)Instance.SystemCfgs[9].Configs[2].SetValue)
            };

            byte[] cmdMSG = GenCommand(values, Instance.Adr, dtype);

            sendPack.command = cmdMSG;
            sendPack.cmd = dtype;

            return sendPack;
        }

        public override SendPack GetSendIntervalOfBoard(byte adr)
        {
            SendPack sendPack = new SendPack();

            // Request with an empty payload; 0xf7 is one above the write command 0xf6 used by
            // SetSendIntervalOfBoard.
            byte cmd = 0xf7;

            byte[] cmdMSG = GenCommand(new byte[] { }, adr, cmd);

            sendPack.command = cmdMSG;
            sendPack.cmd = cmd;

            return sendPack;
        }

        public override SendPack GetSatelliteNumOfBoard(byte adr)
        {
            SendPack sendPack = new SendPack();

            // Command 0xf5 with an empty payload.
            byte cmd = 0xf5;

            byte[] cmdMSG = GenCommand(new byte[] { }, adr, cmd);

            sendPack.command = cmdMSG;
            sendPack.cmd = cmd;

            return sendPack;
        }
        public override SendPack SetMileage(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte dtype = 0xf8;
            // A single 16-bit value from SystemCfgs[11], high byte first; for example, 1000
            // becomes 0x03, 0xE8.
            byte[] values = new byte[] { (byte)((int)Instance.SystemCfgs[11].Configs[0].SetValue >> 8), (byte)((int)Instance.SystemCfgs[11].Configs[0].SetValue) };

            byte[] cmdMSG = GenCommand(values, Instance.Adr, dtype);

            sendPack.command = cmdMSG;
            sendPack.cmd = dtype;

            return sendPack;
        }
        public override SendPack GetMileage(byte adr)
        {
            SendPack sendPack = new SendPack();

            // 0xf9 is one above the write command 0xf8 used by SetMileage.
            byte cmd = 0xf9;

            byte[] cmdMSG = GenCommand(new byte[] { }, adr, cmd);

            sendPack.command = cmdMSG;
            sendPack.cmd = cmd;

            return sendPack;
        }
        public override SendPack SetCloudKey(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte dtype = 0xfc;
            // Reading and writing both use command 0xfc; the leading payload byte 0x02 selects the
            // write, while GetCloudKey sends 0x01.
            var valueList = new System.Collections.Generic.List<byte>() { 0x02 };

            string company_key = Instance.SystemCfgs[12].Configs[0].SetStrValue;
            string device_key = Instance.SystemCfgs[12].Configs[1].SetStrValue;
            // Padding with NUL makes the company key 10 bytes and the device key 32 bytes, so the
            // payload is 1 + 10 + 32 = 43 bytes when both keys fit; longer keys are not truncated.
            if (company_key.Length < 10) company_key = company_key.PadRight(10, '\0');
            if (device_key.Length < 32) device_key = device_key.PadRight(32, '\0');

            valueList.AddRange(Encoding.ASCII.GetBytes(company_key));
            valueList.AddRange(Encoding.ASCII.GetBytes(device_key));
            byte[] cmdMSG = GenCommand(valueList.ToArray(), Instance.Adr, dtype);

            sendPack.command = cmdMSG;
            sendPack.cmd = dtype;

            return sendPack;
        }

        public override SendPack GetCloudKey(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xfc;
            // The single 0x01 byte selects the read variant of command 0xfc.
            byte[] values = new byte[] { 0x01 };

            byte[] cmdMSG = GenCommand(values, adr, cmd);

            sendPack.command = cmdMSG;
            sendPack.cmd = cmd;
            return sendPack;
        }
        public override SendPack GetCalibrateSmallCurrent(byte adr)
        {
            SendPack sendPack = new SendPack();
            // Command 0xff with sub-byte 0x04; no other payload is sent.
            byte cmd = 0xff;
            byte[] values = new byte[] { 0x04 };

            byte[] cmdMSG = GenCommand(values, adr, cmd);

            sendPack.command = cmdMSG;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 获取软件信息，在UID后
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // This protocol builds no frame for this request, so callers receive null instead of a
            // SendPack.
            return null;
        }
    }
}
