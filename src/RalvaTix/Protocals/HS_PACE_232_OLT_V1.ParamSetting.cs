/*
 * Builds and queues request packets for writing and reading the BMS parameter groups, and builds
 * single query packets for protocol serials, protocol names and software version. SetParamSetting
 * and GetParamSetting each fetch the shared TaskManager from the MvvmLight SimpleIoc container,
 * reset the progress text on BMSInstance, then enqueue fifteen packets one group at a time with
 * Transfer_Enqueue. The packets are queued in the order they are built, so the device sees the
 * groups in that order. The remaining methods pass a command byte and an optional payload through
 * GenCommand and return the framed result in a SendPack for the caller to send.
 */
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Generic;
using System.Linq;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_OLT_V1 : RS232Protocal
    {
        /// <summary>
        /// Queues one write packet for each of the fifteen parameter groups. Each Set builder
        /// receives the whole BMSInstance so it can read the values to write, and the resulting
        /// packet is enqueued before the next one is built.
        /// </summary>
        public override void SetParamSetting()
        {
            var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
            // The 15 in this progress text matches the number of packets enqueued below, so it
            // starts the counter at zero out of the full set.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            SendPack singleOverChargePack= SetSingleOverChargeParameters(BMSInstance); 
            taskManager.Transfer_Enqueue(singleOverChargePack);
            SendPack singleOverDisChargePack = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(singleOverDisChargePack);
            SendPack totalOverChargePack = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverChargePack);
            SendPack totalOverDisChargePack = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverDisChargePack);
            SendPack cgargeOverCurrentPack = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(cgargeOverCurrentPack);
            SendPack disChargeOverCurrent1Pack = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1Pack);
            SendPack disChargeOverCurrent2Pack = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2Pack); 
            SendPack fullAndBatteryAlarmPack = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(fullAndBatteryAlarmPack);
            SendPack batteryHighTemperaturePack = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryHighTemperaturePack);
            SendPack batteryLowTemperaturePack = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryLowTemperaturePack);
            SendPack shortCircuitDelayPack = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(shortCircuitDelayPack);
            SendPack equalizationPack = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(equalizationPack);
            SendPack singleHibernateParameterPack = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(singleHibernateParameterPack);
            SendPack mosfetHighTemperatureParametersPack = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(mosfetHighTemperatureParametersPack);
            SendPack ambientTemperatureParametersPack = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(ambientTemperatureParametersPack);
        }

        /// <summary>
        /// Queues one read packet for each of the same fifteen groups. The read builders take only
        /// the device address, and this sequence reads total over-discharge before total
        /// over-charge, the reverse of the write sequence.
        /// </summary>
        public override void GetParamSetting()
        {
            var taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
            // Resets the progress text to zero out of fifteen, the same count of packets enqueued
            // below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            SendPack singleOverChargePack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverChargePack);
            SendPack singleOverDisChargePack = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverDisChargePack);
            SendPack totalOverDisChargePack = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(totalOverDisChargePack);
            SendPack totalOverChargePack = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(totalOverChargePack);
            SendPack cgargeOverCurrentPack = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(cgargeOverCurrentPack);
            SendPack disChargeOverCurrent1Pack = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1Pack);
            SendPack disChargeOverCurrent2Pack = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2Pack);
            SendPack fullAndBatteryAlarmPack = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(fullAndBatteryAlarmPack);
            SendPack batteryHighTemperaturePack = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryHighTemperaturePack);
            SendPack batteryLowTemperaturePack = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryLowTemperaturePack);
            SendPack shortCircuitDelayPack = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(shortCircuitDelayPack);
            SendPack equalizationPack = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(equalizationPack);
            SendPack singleHibernateParameterPack = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleHibernateParameterPack);
            SendPack mosfetHighTemperatureParametersPack = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(mosfetHighTemperatureParametersPack);
            SendPack ambientTemperatureParametersPack = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(ambientTemperatureParametersPack);
        }

        /// <summary>
        /// Builds a query with command 0x60 and an empty payload. GenCommand frames it with the
        /// given address.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x60;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// Builds a command 0x61 request that names a slice of the CAN or RS485 protocol list. Its
        /// payload is laid out as [language, protocol type, count, serial of each item]. For
        /// example, start=2 and num=3 give a 6-byte payload that holds the serials of list items 2,
        /// 3 and 4.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0x61;
            // Both casts go to int, so this compares the same way as the direct enum comparison in
            // the RS485 branch.
            if ((int)protocolType == (int)ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] packContent = new byte[num + 3];
                List<ProtocolItem> protocolItemsSub = new List<ProtocolItem>();
                // Skip and Take return fewer items when the list is shorter than start+num. The
                // loop below still indexes num items, so start+num must not exceed the list
                // length, or the indexer throws ArgumentOutOfRangeException.
                protocolItemsSub = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // ZH_CN is encoded as 0 and every other language as 1.
                packContent[0] = (byte)((language == LanguageTypeEnum.ZH_CN) ? 0 : 1);
                packContent[1] = (byte)((int)ProtocolTypeEnum.CAN);
                // The count field is a single byte, so it holds values from 0 to 255.
                packContent[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    packContent[i + 3] = protocolItemsSub[i].ProtocolSerial;
                }
                byte[] command = GenCommand(packContent, adr, cmd);
                sendPack.command = command;
                sendPack.cmd =cmd;
                // PACKCOMMAND keeps the raw payload next to the framed command bytes.
                sendPack.PACKCOMMAND = packContent;
                return sendPack;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] packContent = new byte[num + 3];
                List<ProtocolItem> protocolItemsSub = new List<ProtocolItem>();
                protocolItemsSub = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                packContent[0] = (byte)((language == LanguageTypeEnum.ZH_CN) ? 0 : 1);
                packContent[1] = (byte)(ProtocolTypeEnum._485);
                packContent[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    packContent[i + 3] = protocolItemsSub[i].ProtocolSerial;
                }
                byte[] command = GenCommand(packContent, adr, cmd);
                sendPack.command = command;
                sendPack.cmd = cmd;
                sendPack.PACKCOMMAND = packContent;
                return sendPack;
            }

            // Reached when the protocol type is neither CAN nor _485, or when num is zero or
            // negative. The SendPack is then returned with no command or cmd set.
            return sendPack;
        }

        /// <summary>
        /// Builds a command 0xC6 query with an empty payload. Unlike the other builders here, it
        /// marks the packet with IsPolling.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xC6;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            sendPack.IsPolling = true;
            return sendPack;
        }
    }
}
