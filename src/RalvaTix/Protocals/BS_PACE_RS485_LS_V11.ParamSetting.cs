/*
 * Builds the request packets that read or write a battery management unit's parameter groups over
 * RS485 and queues them for transfer. SetParamSetting and GetParamSetting resolve the shared
 * TaskManager from SimpleIoc and set BMSInstance.ReadStatu to a zero-of-fifteen progress text.
 * They then enqueue fifteen packets in a fixed order: writes are built from BMSInstance, and reads
 * from its Adr. The single-command getters wrap an empty payload with GenCommand under a given
 * address and command byte, and return the pack for the caller to send. Two helpers turn
 * colon-separated hex text and IP address text into raw bytes.
 */
using GalaSoft.MvvmLight.Ioc;
using log4net;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using Setting = RalvaTix.Model.Setting;
using System;
using System.Net;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// RS485协议
    /// </summary>
    public partial class BS_PACE_RS485_LS_V11 : RS485Protocal
    {
        #region 公有函数
        /// <summary>
        /// Expects exactly six colon-separated hexadecimal fields and returns them as six bytes;
        /// for example "0A:1B:2C:3D:4E:5F" yields 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F.
        /// </summary>
        public static byte[] StringToByteArray(string input)
        {
            // 将输入字符串分割成6个子字符串
            string[] parts = input.Split(':');
            // 检查分割后的数组长度是否为6
            if (parts.Length != 6)
            {
                // Any other field count yields null instead of an exception, including an empty
                // string, which splits into one field.
                return null; // 输入格式不正确
            }
            byte[] byteArray = new byte[6];
            // 将每个子字符串转换成字节
            for (int i = 0; i < 6; i++)
            {
                // byte.Parse throws FormatException for a non-hex field such as "G1" and
                // OverflowException for a field above FF such as "100", so only a wrong field
                // count is handled without an exception.
                byteArray[i] = byte.Parse(parts[i], System.Globalization.NumberStyles.HexNumber);
            }
            return byteArray;
        }

        /// <summary>
        /// Returns the parsed address bytes: four for IPv4 text, sixteen for IPv6 text, and null
        /// when IPAddress.TryParse rejects the text.
        /// </summary>
        public byte[] IsIPAddress(string ipAddressString)
        {
            // 尝试将字符串解析为IP地址
            if (IPAddress.TryParse(ipAddressString, out IPAddress ipAddress))
            {
                // 如果解析成功，返回IP地址的字节表示
                return ipAddress.GetAddressBytes();
            }
            return null;
        }

        /// <summary>
        /// 设置BMS的参数
        /// </summary>
        public override void SetParamSetting()
        {
            // The queue is the shared TaskManager from the SimpleIoc container; the explicit cast
            // throws InvalidCastException if the registered instance is of another type.
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The status text starts at 0 of 15, matching the fifteen write packets enqueued
            // below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            SendPack pack;
            // Each packet is built from the values currently held on BMSInstance and enqueued
            // right away, so the queue receives the fifteen groups in exactly this order.
            pack = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
            pack = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);
        }
        /// <summary>
        /// 读取BMS数据
        /// </summary>
        public override void GetParamSetting()
        {
            // Resolves the same shared queue as SetParamSetting, so read and write requests go
            // through one TaskManager.
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // Reading progress also starts at 0 of 15, one step per read request queued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            SendPack pack;
            // Read requests need only the device address; this method only builds and queues them
            // and does not wait for any reply.
            pack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
            pack = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);
        }
        /// <summary>
        /// 获取协议条码
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x00;
            // GenCommand frames an empty payload with command byte 0x00 for the given address, and
            // cmd is also stored on the pack next to the framed bytes.
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 获取协议名称
        /// </summary>
        /// <param name="language"></param>
        /// <param name="protocolType"></param>
        /// <param name="adr"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public override SendPack GetProtocolNames(Setting.LanguageTypeEnum language, Setting.ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x00;
            // Builds the same empty-payload frame with command byte 0x00 as GetProtocolSerials.
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 获取特殊参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetSpecialPara(byte adr)
        {
            SendPack sendPack = new SendPack();
            // Uses the same empty-payload request shape, only with command byte 0xF3.
            byte cmd = 0xF3;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // No packet is built here, so callers receive null and have nothing to enqueue.
            return null;
        }
        #endregion
    }
}
