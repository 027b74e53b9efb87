/*
 * Builds the commands that read and write a battery management unit's parameter groups over this
 * RS232 protocol, plus the queries for protocol serials, protocol names and software version.
 * SetParamSetting and GetParamSetting each fetch the shared TaskManager from the SimpleIoc
 * container, set BMSInstance.ReadStatu to a localized status with a progress counter, and enqueue
 * one command per parameter group in a fixed order. The remaining methods each return one SendPack
 * whose command bytes come from GenCommand, together with the one-byte command code used.
 */
using GalaSoft.MvvmLight.Ioc;
using System.Collections.Generic;
using System.Linq;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_XY_V11 : RS232Protocal
    {
        /// <summary>
        /// Each Set builder receives the whole BMSInstance and its result goes straight into the
        /// task queue. The method returns once all groups are queued and reads no reply itself.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager task = SimpleIoc.Default.GetInstance<TaskManager>();
            // The counter starts at 0 of 14, and 14 write commands are queued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/14)";
            var cmd = SetSingleOverChargeParameters(BMSInstance);
            task.Transfer_Enqueue(cmd);

            var cmd1 = SetSingleOverDisChargeParameters(BMSInstance);
            task.Transfer_Enqueue(cmd1);

            var cmd2 = SetTotalOverChargeParameters(BMSInstance);
            task.Transfer_Enqueue(cmd2);

            var cmd3 = SetTotalOverDisChargeParameters(BMSInstance);
            task.Transfer_Enqueue(cmd3);

            var cmd6 = SetChargeOverCurrentParameters(BMSInstance);
            task.Transfer_Enqueue(cmd6);

            var cmd7 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            task.Transfer_Enqueue(cmd7);

            var cmd8 = SetFullParametersAndBatteryAlarm(BMSInstance);
            task.Transfer_Enqueue(cmd8);

            var cmd11 = SetBatteryHighTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(cmd11);

            var cmd12 = SetBatteryLowTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(cmd12);

            var cmd15 = SetShortCircuitDelayParameters(BMSInstance);
            task.Transfer_Enqueue(cmd15);

            var cmd16 = SetEqualizationParameters(BMSInstance);
            task.Transfer_Enqueue(cmd16);

            var cmd17 = SetSingleHibernateParameter(BMSInstance);
            task.Transfer_Enqueue(cmd17);

            var cmd18 = SetMOSFETHighTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(cmd18);

            var cmd19 = SetAmbientTemperatureParameters(BMSInstance);
            task.Transfer_Enqueue(cmd19);
        }

        public override void GetParamSetting()
        {
            TaskManager task = SimpleIoc.Default.GetInstance<TaskManager>();
            // The read status counter starts at 0 of 15, and 14 read commands are queued below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            // Read requests need only the device address, while the write builders take the whole
            // instance.
            var send = ReadSingleOverChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send);

            var send1 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send1);

            // Total over-discharge is read before total over-charge, the reverse of the order used
            // when writing.
            var send2 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send2);

            var send3 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send3);

            var send6 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send6);

            var send7 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send7);

            var send8 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            task.Transfer_Enqueue(send8);

            var send11 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send11);

            var send12 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send12);

            var send15 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send15);

            var send16 = GetEqualizationParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send16);

            var send17 = ReadSingleHibernateParameter(BMSInstance.Adr);
            task.Transfer_Enqueue(send17);

            var send18 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send18);

            var send19 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            task.Transfer_Enqueue(send19);
        }

        /// <summary>
        /// Requests the protocol serial list with command code 96 and an empty payload.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack send = new SendPack();
            byte cmd = 96;
            var ze = GenCommand(new byte[] { }, adr, cmd);
            send.command = ze;
            send.cmd = cmd;
            return send;
        }

        /// <summary>
        /// Requests names for a slice of the CAN or RS485 protocol list. The payload is a language
        /// byte (0 for ZH_CN, 1 for any other), a bus byte (0 for CAN, 1 for 485), a count byte,
        /// then one serial per protocol. For example, start 2 and num 3 select list items 2, 3 and
        /// 4 and give a 6-byte payload.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack send = new SendPack();
            byte cmd = 97;

            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] values = new byte[num + 3];
                var protocols = new List<ProtocolItem>();
                // The list needs at least start + num items, because the loop below indexes every
                // position up to num - 1.
                protocols = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                values[0] = (byte)((language == LanguageTypeEnum.ZH_CN) ? 0 : 1);
                values[1] = 0;

                // The count is cast to a byte, so a num above 255 wraps in this field while the
                // array still holds num serials.
                values[2] =(byte) num;

                for (int i = 0; i < num; i++)
                {
                    values[i + 3] = protocols[i].ProtocolSerial;
                }

                var ze = GenCommand(values, adr, cmd);
                send.command = ze;
                send.cmd = cmd;
                // PACKCOMMAND keeps the bare payload alongside the framed command.
                send.PACKCOMMAND = values;
                return send;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] values = new byte[num + 3];
                var protocols = new List<ProtocolItem>();
                protocols = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                values[0] = (byte)((language == LanguageTypeEnum.ZH_CN) ? 0 : 1);
                values[1] = 1;
                values[2] = (byte)num;

                for (int i = 0; i < num; i++)
                {
                    values[i + 3] = protocols[i].ProtocolSerial;
                }

                var ze = GenCommand(values, adr, cmd);
                send.command = ze;
                send.cmd = cmd;
                send.PACKCOMMAND = values;
                return send;
            }
            else
                return send;
        }

        /// <summary>
        /// Requests the software version with command code 198 and an empty payload, and marks the
        /// pack as a polling request.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack send = new SendPack();
            byte cmd = 198;
            var ze = GenCommand(new byte[] { }, adr, cmd);
            send.command = ze;
            send.cmd = cmd;
            send.IsPolling = true;
            return send;
        }
    }
}
