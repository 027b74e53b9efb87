/*
 * Builds and queues the parameter read and write requests for this RS485 battery protocol, along
 * with a few single-command requests and two string-to-bytes helpers. SetParamSetting and
 * GetParamSetting both resolve the shared TaskManager from the IoC container and reset the BMS
 * instance's status text to a zero-of-fifteen counter. Each then enqueues fifteen SendPack objects
 * in a fixed order, one per parameter group. The write path builds each pack from the whole
 * BMSInstance, while the read path passes only its address. The remaining overrides wrap an empty
 * payload with GenCommand for a given address and command byte, or return null.
 */
using System;
using RalvaTix.Abstract;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Model;
using RalvaTix.Interface;
using System.Globalization;
using RalvaTix.Common.Enums;
using RalvaTix.Model.Setting;
using System.Net;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V1 : RS485Protocal
    {
        /// <summary>
        /// Parses a colon-separated six-part hex string into six bytes; for example
        /// "0A:1B:2C:3D:4E:5F" yields 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F. A null input throws when
        /// Split is called.
        /// </summary>
        public static byte[] StringToByteArray(string input)
        {
            // 使用':'分割字符串
            string[] hexStrings = input.Split(':');

            // 确保分割后的数组长度正好是6（MAC地址的字节数）
            if (hexStrings.Length != 6)
            {
                // Any other part count, such as five parts or an empty string (one part), is
                // reported as null rather than an exception.
                return null;
            }

            byte[] result = new byte[6];
            // byte.Parse throws FormatException on a non-hex part and OverflowException on a part
            // above FF, such as "100", so malformed parts are not turned into null.
            for (int i = 0; i < 6; i++)
            {
                // 将每一部分转换为一个byte
                result[i] = byte.Parse(hexStrings[i], System.Globalization.NumberStyles.HexNumber);
            }

            return result;
        }

        /// <summary>
        /// Despite its name this returns the address bytes rather than a bool: 4 bytes for an IPv4
        /// string, 16 for IPv6, or null when TryParse fails.
        /// </summary>
        public byte[] IsIPAddress(string ipAddressString)
        {
            IPAddress ipAddress;

            // 尝试解析字符串为一个IP地址
            if (IPAddress.TryParse(ipAddressString, out ipAddress))
            {
                // 如果成功，返回解析后的IP地址的字节数组
                return ipAddress.GetAddressBytes();
            }
            else
            {
                // 如果解析失败，说明输入的字符串不是一个有效的IP地址
                return null;
            }
        }

        /// <summary>
        /// The write packs are only queued here; the TaskManager sends them later. The count of
        /// fifteen enqueued packs matches the "(0/15)" counter set below.
        /// </summary>
        public override void SetParamSetting()
        {
            // The cast assumes a TaskManager is registered in SimpleIoc; both this method and
            // GetParamSetting share that single queue.
            TaskManager taskmanager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The status starts at zero of fifteen, matching the number of packs enqueued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";

            //0
            SendPack SendPack = SetSingleOverChargeParameters(BMSInstance);
            // Each builder receives the whole BMSInstance, so the written values come from its
            // current settings at the moment the builder is called.
            taskmanager.Transfer_Enqueue(SendPack);

            //1
            SendPack = SetSingleOverDisChargeParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //2
            SendPack = SetTotalOverChargeParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //3
            SendPack = SetTotalOverDisChargeParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //4
            SendPack = SetChargeOverCurrentParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //5
            SendPack = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //6
            SendPack = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //7
            SendPack = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //8
            SendPack = SetBatteryHighTemperatureParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //9
            SendPack = SetBatteryLowTemperatureParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //10
            SendPack = SetShortCircuitDelayParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //11
            SendPack = SetEqualizationParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //12
            SendPack = SetSingleHibernateParameter(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //13
            SendPack = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);

            //14
            SendPack = SetAmbientTemperatureParameters(BMSInstance);
            taskmanager.Transfer_Enqueue(SendPack);
        }

        /// <summary>
        /// Queues the fifteen read requests addressed by BMSInstance.Adr. Steps 2 and 3 read total
        /// over-discharge before total over-charge, which is the reverse of the write order in
        /// SetParamSetting.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskmanager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The status text uses the "Reading" resource with the same zero-of-fifteen counter
            // format as the write path.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";

            //0
            var sendPack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //1
            sendPack = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //2
            sendPack = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //3
            sendPack = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //4
            sendPack = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //5
            sendPack = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //6
            sendPack = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //7
            sendPack = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //8
            sendPack = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //9
            sendPack = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //10
            sendPack = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //11
            sendPack = GetEqualizationParameters(BMSInstance.Adr);
            // Step 11 uses GetEqualizationParameters, not a Read-prefixed builder like the other
            // steps.
            taskmanager.Transfer_Enqueue(sendPack);

            //12
            sendPack = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //13
            sendPack = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);

            //14
            sendPack = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskmanager.Transfer_Enqueue(sendPack);
        }

        /// <summary>
        /// Builds a request with an empty payload and command byte 0x00 for the given address. The
        /// cmd field is also stored on the pack next to the framed bytes.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack SendPack = new SendPack();
            byte cmd = 0x00;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            SendPack.command = data;
            SendPack.cmd = cmd;

            return SendPack;
        }

        /// <summary>
        /// Returns the same empty-payload 0x00 request as GetProtocolSerials. The language,
        /// protocol type, start and end arguments are not used in building it.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start,int end)
        {
            SendPack SendPack = new SendPack();
            byte cmd = 0x00;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            SendPack.command = data;
            SendPack.cmd = cmd;

            return SendPack;
        }
        /// <summary>
        /// Same construction as GetProtocolSerials, but with command byte 0xF3.
        /// </summary>
        public override SendPack GetSpecialPara(byte adr)
        {
            SendPack SendPack = new SendPack();
            byte cmd = 0xF3;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            SendPack.command = data;
            SendPack.cmd = cmd;

            return SendPack;
        }

        /// <summary>
        /// Always returns null, so callers receive no pack to enqueue for this request.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
