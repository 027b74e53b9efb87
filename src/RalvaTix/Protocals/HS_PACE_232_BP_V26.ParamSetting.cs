/*
 * Builds and queues serial request packets that read or write a battery management unit's
 * parameter settings. SetParamSetting and GetParamSetting each get the shared TaskManager from the
 * IoC container, set BMSInstance.ReadStatu to a localized progress label that starts at "(0/15)",
 * and then enqueue fifteen packets in a fixed sequence, one per parameter group. The write
 * builders take the whole BMSInstance; the read builders take only its address. Each of the other
 * methods builds a single SendPack by passing a command code and a payload to GenCommand, then
 * storing the framed bytes and the code on the pack.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using log4net;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V26 : RS232Protocal
	{
        /// <summary>
        /// Queues a write for each of the fifteen parameter groups, with the values taken from
        /// BMSInstance. Only the packets are queued here; this method sends nothing and waits for
        /// no reply.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager taskManagerInstance = SimpleIoc.Default.GetInstance<TaskManager>();
            // The 15 in the label equals the number of packets queued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + $"(0/15)";

            SendPack packsetSingleOverChargeParameters = SetSingleOverChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packsetSingleOverChargeParameters);

            SendPack packSetSingleOverDisChargeParameters = SetSingleOverDisChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetSingleOverDisChargeParameters);

            SendPack packSetTotalOverChargeParameters = SetTotalOverChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetTotalOverChargeParameters);

            SendPack packSetTotalOverDisChargeParameters = SetTotalOverDisChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetTotalOverDisChargeParameters);

            SendPack packSetChargeOverCurrentParameters = SetChargeOverCurrentParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetChargeOverCurrentParameters);

            SendPack packsetDisChargeOverCurrent1Parameters = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packsetDisChargeOverCurrent1Parameters);

            SendPack packsetDisChargeOverCurrent2Parameters = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packsetDisChargeOverCurrent2Parameters);

            SendPack packSetFullParametersAndBatteryAlarm = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetFullParametersAndBatteryAlarm);

            SendPack packSetBatteryHighTemperatureParameters = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetBatteryHighTemperatureParameters);

            SendPack packSetBatteryLowTemperatureParameters = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetBatteryLowTemperatureParameters);

            SendPack packSetShortCircuitDelayParameters = SetShortCircuitDelayParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetShortCircuitDelayParameters);

            SendPack packSetEqualizationParameters = SetEqualizationParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetEqualizationParameters);

            SendPack packSetSingleHibernateParameter = SetSingleHibernateParameter(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetSingleHibernateParameter);

            SendPack packSetMOSFETHighTemperatureParameter = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(packSetMOSFETHighTemperatureParameter);

            SendPack packSetAmbientTemperatureParameters = SetAmbientTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue((packSetAmbientTemperatureParameters));
        }

        /// <summary>
        /// Read counterpart of SetParamSetting. Each request carries only BMSInstance.Adr, and the
        /// same fifteen groups are queued. Total over-discharge is queued before total over-charge,
        /// which is the reverse of the write order.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManagerInstance = SimpleIoc.Default.GetInstance<TaskManager>();
            // Same 0/15 progress label, using the "Reading" resource text instead of "Writing".
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + $"(0/15)";

            SendPack packReadSingleOverChargeParameters = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadSingleOverChargeParameters);

            SendPack packSetSingleOverDisChargeParameters = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packSetSingleOverDisChargeParameters);

            SendPack packReadTotalOverDisChargeParameters = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadTotalOverDisChargeParameters);

            SendPack packReadTotalOverChargeParameters = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadTotalOverChargeParameters);

            SendPack packReadChargeOverCurrentParameters = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadChargeOverCurrentParameters);

            SendPack packReadDisChargeOverCurrent1Parameters = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadDisChargeOverCurrent1Parameters);

            SendPack packReadDisChargeOverCurrent2Parameters = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadDisChargeOverCurrent2Parameters);

            SendPack packReadFullParametersAndBatteryAlarm = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadFullParametersAndBatteryAlarm);

            SendPack packReadBatteryHighTemperatureParameters = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadBatteryHighTemperatureParameters);

            SendPack packReadBatteryLowTemperatureParameters = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadBatteryLowTemperatureParameters);

            SendPack packReadShortCircuitDelayParameters = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadShortCircuitDelayParameters);

            SendPack packGetEqualizationParameters = GetEqualizationParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packGetEqualizationParameters);

            SendPack packReadSingleHibernateParameter = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadSingleHibernateParameter);

            SendPack packReadMOSFETHighTemperatureParameter = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(packReadMOSFETHighTemperatureParameter);

            SendPack packReadAmbientTemperatureParameters = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue((packReadAmbientTemperatureParameters));
        }
        /// <summary>
        /// Builds a request with command code 96 and an empty payload. Unlike the firmware version
        /// request, it is not marked as polling.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 96;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds a command-97 request for the protocol entries that start at index start in the
        /// CAN or RS485 list on BMSInstance. If num is zero or negative, or if protocolType is
        /// neither CAN nor _485, no command is built.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack pack = new SendPack();
            byte cmd = 97;
            // The CAN and RS485 branches differ only in which list they slice.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                // The payload is three header bytes (language, protocol type, count) followed by
                // one serial byte per item. For example, start=4 and num=2 give a 5-byte payload
                // that carries the serials of list items 4 and 5.
                byte[] para = new byte[num + 3];
                var allcanpros = new List<ProtocolItem>();
                // Skip and Take return fewer than num items when the list runs short. The loop
                // below still indexes up to num-1, so the slice must hold at least num entries or
                // the indexing throws.
                allcanpros = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // ZH_CN is encoded as 0, and every other language as 1.
                para[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                // Inside this branch the type is always CAN, so this byte is always 0.
                para[1] = (byte)(protocolType == ProtocolTypeEnum.CAN ? 0 : 1);
                // The cast keeps only the low 8 bits of num, so num=300 would be sent as 44 while
                // 300 serials follow.
                para[2] = (byte)num;


                for (int i = 0; i < num; i++)
                {
                    // Serials are copied in list order, right after the three header bytes.
                    para[i + 3] = allcanpros[i].ProtocolSerial;
                }

                byte[] command = GenCommand(para, adr, cmd);
                pack.command = command;
                pack.cmd = cmd;
                // The raw payload is kept on the pack next to the framed command.
                pack.PACKCOMMAND = para;
                return pack;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] para = new byte[num + 3];

                var all485pros = new List<ProtocolItem>();
                // Same slicing as the CAN branch, but over RS485ProtocolList.
                all485pros = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();

                para[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                // Inside this branch the type is _485, so the expression yields 1.
                para[1] = (byte)(protocolType == ProtocolTypeEnum.CAN ? 0 : 1);
                para[2] = (byte)num;


                for (int i = 0; i < num; i++)
                {
                    // Same copy loop as the CAN branch, with the same requirement that the slice
                    // hold num entries.
                    para[i + 3] = all485pros[i].ProtocolSerial;
                }

                byte[] command = GenCommand(para, adr, cmd);
                pack.command = command;
                pack.cmd = cmd;
                pack.PACKCOMMAND = para;
                return pack;
            }
            // This is reached when num is zero or negative or the type matches neither branch. The
            // pack is returned with no command, cmd or payload set.
            return pack;
        }

        /// <summary>
        /// Builds a request with command code 100 and an empty payload, framed for the given
        /// address.
        /// </summary>
        public override SendPack GetSpecialPara(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 100;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds a request with command code 198 and an empty payload. It is the only pack in this
        /// file that sets IsPolling.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 198;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.IsPolling = true;
            return pack;
        }
    }
}
