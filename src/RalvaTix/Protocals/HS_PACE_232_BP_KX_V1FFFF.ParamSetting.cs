/*
 * Builds and queues the request packets that write and read fifteen parameter blocks of a battery
 * management unit, and builds the packets that ask the unit for its protocol serials and protocol
 * names. SetParamSetting turns the values held on BMSInstance into one write packet per block.
 * GetParamSetting builds one read request per block, addressed to BMSInstance.Adr. Both methods
 * pass each packet to the TaskManager queue in a fixed order, command codes 0x63 through 0x71, and
 * set the status text on BMSInstance before queuing.
 */
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Linq;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Ioc;
using log4net;
using RalvaTix.ViewModel;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_KX_V1FFFF : RS232Protocal
    {
        /// <summary>
        /// Sets the status text to the "Writing" resource with a 0/15 counter, then enqueues
        /// fifteen write packets in command-code order; the 15 in the counter matches the number of
        /// packets queued here, so adding or removing a block means changing both.
        /// </summary>
        public override void SetParamSetting()
        {
            // Resolves the default TaskManager from the SimpleIoc container, so both methods feed
            // the same queue that the container hands out.
            var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            var pack0x63 = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x63);
            var pack0x64 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x64);
            var pack0x65 = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x65);
            var pack0x66 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x66);
            var pack0x67 = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x67);
            var pack0x68 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x68);
            var pack0x69 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x69);
            var pack0x6A = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x6A);
            var pack0x6B = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x6B);
            var pack0x6C = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x6C);
            var pack0x6D = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x6D);
            var pack0x6E = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x6E);
            var pack0x6F = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x6F);
            var pack0x70 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x70);
            var pack0x71 = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack0x71);
        }
        /// <summary>
        /// Mirrors SetParamSetting for reading: each request carries only the device address and no
        /// parameter values, and the status text starts at "Reading" (0/15).
        /// </summary>
        public override void GetParamSetting()
        {
            var taskManager = SimpleIoc.Default.GetInstance<TaskManager>();
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            var pack0x63 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x63);
            var pack0x64 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x64);
            var pack0x65 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x65);
            var pack0x66 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x66);
            var pack0x67 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x67);
            var pack0x68 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x68);
            var pack0x69 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x69);
            var pack0x6A = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x6A);
            var pack0x6B = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x6B);
            var pack0x6C = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x6C);
            var pack0x6D = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x6D);
            var pack0x6E = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x6E);
            var pack0x6F = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x6F);
            var pack0x70 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x70);
            var pack0x71 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack0x71);

        }
        /// <summary>
        /// Requests the protocol serial list with command 0x60 and an empty payload; GenCommand
        /// adds the address framing.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            var packSend = new SendPack();
            byte cmd = 0x60;
            var command = GenCommand(new byte[] { }, adr, cmd);
            packSend.command = command;
            packSend.cmd = cmd;
            return packSend;
        }
        /// <summary>
        /// Builds a 0x61 request whose payload is a language byte, a bus-type byte (0 for CAN, 1
        /// for RS485), a count byte, then one ProtocolSerial per requested item. For example, start
        /// 2, num 3, CAN, non-Chinese language gives the payload {1, 0, 3, s2, s3, s4}, six bytes.
        /// The chosen list must hold at least start + num items, because indexing protocols[i]
        /// beyond the list's end throws ArgumentOutOfRangeException.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            var packSend = new SendPack();
            byte cmd = 0x61;
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] protocolpara = new byte[num + 3];
                List<ProtocolItem> protocols = new List<ProtocolItem>();
                // Skip and Take select the window of items for this request, so callers can fetch
                // names in pages by advancing start.
                protocols = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // ZH_CN is encoded as 0 and every other language as 1.
                protocolpara[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                protocolpara[1] = 0;
                protocolpara[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    protocolpara[i + 3] = protocols[i].ProtocolSerial;
                }
                var command = GenCommand(protocolpara, adr, cmd);
                packSend.command = command;
                packSend.cmd = cmd;
                // PACKCOMMAND keeps the raw payload next to the framed command.
                packSend.PACKCOMMAND = protocolpara;
                return packSend;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] protocolpara = new byte[num + 3];
                List<ProtocolItem> protocols = new List<ProtocolItem>();
                // Same layout as the CAN branch but reads from the RS485 list, marked by bus-type
                // byte 1.
                protocols = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                protocolpara[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                protocolpara[1] = 1;
                protocolpara[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    protocolpara[i + 3] = protocols[i].ProtocolSerial;
                }
                var command = GenCommand(protocolpara, adr, cmd);
                packSend.command = command;
                packSend.cmd = cmd;
                packSend.PACKCOMMAND = protocolpara;
                return packSend;
            }
            else
            {
                // For any other protocol type, or when num is zero or negative, an empty SendPack
                // is returned without command or cmd being set.
                return packSend;
            }
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // This device type builds no version request, so callers receive null and must check
            // for it.
            return null;
        }
    }
}
