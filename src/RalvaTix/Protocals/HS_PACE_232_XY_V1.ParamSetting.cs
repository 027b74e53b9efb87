/*
 * Builds request packets for one HS_PACE_232_XY_V1 battery unit over RS-232 and, for the bulk
 * settings operations, queues them. SetParamSetting and GetParamSetting each fetch the TaskManager
 * from the SimpleIoc container, reset the BMSInstance status text, then enqueue fourteen packets
 * in a fixed order, one per parameter group. The write side passes the whole BMSInstance to each
 * builder, while the read side passes only its address. The other methods each return a single
 * SendPack framed by GenCommand from a payload, the address and a one-byte command code. The code
 * is also stored in the SendPack's cmd field, and these methods do not enqueue anything
 * themselves.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Generic;
using System.Linq;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 协议
    /// HS_PACE_232_XY_V1
    /// </summary>
    public partial class HS_PACE_232_XY_V1 : RS232Protocal
    {
        public override void SetParamSetting()
        {
            // The TaskManager comes from the container's default registration, so these packets
            // join the queue shared through SimpleIoc rather than a local one.
            TaskManager taskManagerInstance = SimpleIoc.Default.GetInstance<TaskManager>();
            // The label is looked up by resource key, so it follows the loaded language, and the
            // count starts at zero against a total of fourteen.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/14)";
            // Packets are enqueued in this order, one per parameter group, so adding or removing a
            // group also means changing the total in the status text above.
            SendPack pack = SetSingleOverChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(pack);
            SendPack sendPack2 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack2);
            SendPack sendPack3 = SetTotalOverChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack3);
            SendPack sendPack4 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack4);
            SendPack sendPack5 = SetChargeOverCurrentParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack5);
            SendPack sendPack6 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack6);
            SendPack sendPack7 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack7);
            SendPack sendPack8 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack8);
            SendPack sendPack9 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack9);
            SendPack sendPack10 = SetShortCircuitDelayParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack10);
            SendPack sendPack11 = SetEqualizationParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack11);
            SendPack sendPack12 = SetSingleHibernateParameter(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack12);
            SendPack sendPack13 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack13);
            SendPack sendPack14 = SetAmbientTemperatureParameters(BMSInstance);
            taskManagerInstance.Transfer_Enqueue(sendPack14);
        }

        public override void GetParamSetting()
        {
            TaskManager taskManagerInstance = SimpleIoc.Default.GetInstance<TaskManager>();
            // The label is looked up by resource key, as on the write side, with the count
            // starting at zero.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            // Read requests are built from the unit address alone, with no setting values.
            SendPack pack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(pack);
            SendPack sendPack2 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack2);
            SendPack sendPack3 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack3);
            SendPack sendPack4 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack4);
            SendPack sendPack5 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack5);
            SendPack sendPack6 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack6);
            SendPack sendPack7 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack7);
            SendPack sendPack8 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack8);
            SendPack sendPack9 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack9);
            SendPack sendPack10 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack10);
            SendPack sendPack11 = GetEqualizationParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack11);
            SendPack sendPack12 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack12);
            SendPack sendPack13 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack13);
            SendPack sendPack14 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManagerInstance.Transfer_Enqueue(sendPack14);
        }

        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack sendPack = new SendPack();
            // The request carries command 0x60 and no payload bytes.
            byte cmd = 0x60;
            // An empty array rather than null is passed, so GenCommand frames a packet with no
            // data section.
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Builds a request for the names of the protocols in one list, taking num entries from
        /// index start. Only CAN and _485 with num greater than zero produce a command; any other
        /// case returns a SendPack with nothing set.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            // Returned as is, with command and cmd never assigned, when neither branch applies.
            SendPack result = new SendPack();
            byte cmd = 0x61;
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                // The payload holds byte 0 as the language flag, byte 1 as the list selector and
                // byte 2 as the count, followed by one protocol serial per requested entry. For
                // example, num 4 gives a 7-byte array with serials at indexes 3 to 6.
                byte[] packData = new byte[num + 3];
                List<ProtocolItem> protoclItems_temp = new List<ProtocolItem>();
                // Skip and Take pick the window, so start 8 with num 4 takes entries 8 to 11. The
                // loop reads all num items, so start plus num must not run past the list's end.
                protoclItems_temp = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList<ProtocolItem>();
                // ZH_CN is sent as 0, and every other language is sent as 1.
                packData[0] = (byte)((language != LanguageTypeEnum.ZH_CN) ? 1 : 0);
                packData[1] = 0; //0:射频; 1:485;
                // The count is cast to one byte, so num must stay at or below 255 to be sent
                // unchanged.
                packData[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    packData[i + 3] = protoclItems_temp[i].ProtocolSerial;
                }
                byte[] command = GenCommand(packData, adr, cmd);
                result.command = command;
                result.cmd = cmd;
                // PACKCOMMAND keeps the bare payload alongside the framed command.
                result.PACKCOMMAND = packData;
                return result;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                // The payload has the same layout as the CAN branch, and only the source list and
                // the selector in byte 1 differ.
                byte[] packData = new byte[num + 3];
                List<ProtocolItem> protoclItems_temp = new List<ProtocolItem>();
                protoclItems_temp = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList<ProtocolItem>();
                packData[0] = (byte)((language != LanguageTypeEnum.ZH_CN) ? 1 : 0);
                packData[1] = 1; //0:射频; 1:485;
                packData[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    packData[i + 3] = protoclItems_temp[i].ProtocolSerial;
                }
                byte[] command = GenCommand(packData, adr, cmd);
                result.command = command;
                result.cmd = cmd;
                result.PACKCOMMAND = packData;
                return result;
            }

            return result;
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack result = new SendPack();
            // The request carries command 0xC6 and no payload bytes.
            byte cmd = 0xC6;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            result.command = command;
            result.cmd = cmd;
            // Unlike the other packets built here, this one is flagged with IsPolling.
            result.IsPolling = true;
            return result;
        }
    }
}
