/*
 * Builds the outgoing request frames that write and read the parameter settings of a
 * battery-management unit over this RS232 protocol. SetParamSetting and GetParamSetting take the
 * shared TaskManager from the MvvmLight SimpleIoc container, set BMSInstance.ReadStatu to a
 * localized progress label, and enqueue fifteen SendPack requests in a fixed sequence. The smaller
 * builders each pass a command byte and a payload to GenCommand and return a SendPack that carries
 * the framed command together with that command byte. GetProtocolNames builds its payload from a
 * slice of the CAN or RS485 protocol list held on BMSInstance.
 */
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Generic;
using System.Linq;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V1 : RS232Protocal
    {
        public override void SetParamSetting()
        {
            // The container result is cast directly, so the instance registered for TaskManager
            // must actually be a TaskManager or this line throws before anything is queued.
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The "(0/15)" suffix matches the fifteen write requests enqueued below, so adding or
            // removing a request means this starting count no longer fits.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";

            // Each write builder receives the whole BMSInstance, because the values being written
            // come from it, while the read builders in GetParamSetting need only the address. The
            // requests go to the queue in the order of these calls.
            SendPack SinglecellovervoltageDelaytime = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SinglecellovervoltageDelaytime);

            SendPack SinglecellunderrvoltageDelaytime = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SinglecellunderrvoltageDelaytime);

            SendPack TotalOverVoltageParameters = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(TotalOverVoltageParameters);

            SendPack TotalUnVoltageParameters = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(TotalUnVoltageParameters);

            SendPack SetChargeOvercurrentParameters = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetChargeOvercurrentParameters);

            SendPack SetDefaultDischargeOvercurrent1Parameters = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetDefaultDischargeOvercurrent1Parameters);

            SendPack SetDischargeOvercurrent2Parameters = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetDischargeOvercurrent2Parameters);

            SendPack FullParametersAndBatteryAlarm = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(FullParametersAndBatteryAlarm);

            // The local variable has the same name as the builder method, so the call is qualified
            // with this to reach the method rather than the variable being declared.
            SendPack SetBatteryHighTemperatureParameters = this.SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetBatteryHighTemperatureParameters);

            SendPack SetBatteryLowTemperatureParameters = this.SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetBatteryLowTemperatureParameters);

            SendPack SetShortCircuitDelayParameters = this.SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetShortCircuitDelayParameters);

            SendPack SetEqualizationParameters = this.SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetEqualizationParameters);

            SendPack SetSingleHibernateParameters = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(SetSingleHibernateParameters);

            SendPack SetMOSFETHighTemperatureParameters = this.SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetMOSFETHighTemperatureParameters);

            SendPack SetAmbientTemperatureParameters = this.SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(SetAmbientTemperatureParameters);

        }

        /// <summary>
        /// Mirrors SetParamSetting with fifteen read requests that carry only BMSInstance.Adr. Here
        /// total under-voltage is requested before total over-voltage, the reverse of the write
        /// order.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // As with the write path, the "(0/15)" label counts the fifteen read requests enqueued
            // below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";

            SendPack SinglecellovervoltageDelaytime = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(SinglecellovervoltageDelaytime);

            SendPack SinglecellunderrvoltageDelaytime = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(SinglecellunderrvoltageDelaytime);

            SendPack TotalUnVoltageParameters = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(TotalUnVoltageParameters);

            SendPack TotalOverVoltageParameters = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(TotalOverVoltageParameters);

            SendPack GetChargeOvercurrentParameters = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(GetChargeOvercurrentParameters);

            SendPack GetDefaultDischargeOvercurrent1Parameters = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(GetDefaultDischargeOvercurrent1Parameters);

            SendPack GetDischargeOvercurrent2Parameters = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(GetDischargeOvercurrent2Parameters);

            SendPack FullParametersAndBatteryAlarm = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(FullParametersAndBatteryAlarm);

            SendPack GetBatteryHighTemperatureParameters = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(GetBatteryHighTemperatureParameters);

            SendPack GetBatteryLowTemperatureParameters = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(GetBatteryLowTemperatureParameters);

            SendPack GetShortCircuitDelayParameters = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(GetShortCircuitDelayParameters);

            // As in the write path, this is needed because the local variable shares the method's
            // name.
            SendPack GetEqualizationParameters = this.GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(GetEqualizationParameters);


            SendPack ReadSingleHibernateParameters = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(ReadSingleHibernateParameters);

            SendPack ReadMOSFETHighTemperatureParameters = this.ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(ReadMOSFETHighTemperatureParameters);


            SendPack ReadAmbientTemperatureParameters = this.ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(ReadAmbientTemperatureParameters);

        }

        /// <summary>
        /// Queries the protocol serials with command 0x00 and an empty payload, so the frame
        /// carries only the address and the command.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {

            SendPack sendPack = new SendPack();
            byte cmd = 0x00;
            byte[] data = new byte[0];

            var command = GenCommand(data, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// 读取协议名
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="start"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack sendPack = new SendPack();
            // Both branches below use command 0x61, and the payload tells CAN and RS485 lists
            // apart.
            byte cmd = 0x61;

            // Only CAN and _485 with a positive num build a request. Any other type, or num of
            // zero or less, returns an empty SendPack with no command set.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                List<ProtocolItem> list = new List<ProtocolItem>();

                // Skip and Take quietly return fewer items when the list is short, but the loop
                // below still indexes list[i] up to num, so start + num must not exceed the list
                // count or an ArgumentOutOfRangeException is thrown.
                list = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();

                // Payload layout: byte 0 is the language flag, byte 1 the list type, byte 2 the
                // count, and then one serial byte per item. For num = 2 this gives five bytes:
                // [lang, 0x00, 0x02, serial0, serial1].
                byte[] pack = new byte[3 + num];
                if (language == LanguageTypeEnum.ZH_CN)
                {
                    // ZH_CN is sent as 0x00, and every other language value is sent as 0x01.
                    pack[0] = 0x00;
                }
                else
                {
                    pack[0] = 0x01;
                }

                // 0x00 marks the CAN list here, while the RS485 branch sends 0x01 in this
                // position.
                pack[1] = 0x00;
                // The count is cast to one byte, so a num above 255 wraps in this field while the
                // payload still holds num serial bytes.
                pack[2] = (byte)num;
                //拼接序列号
                for (int i = 0; i < num; i++)
                {
                    pack[i + 3] = list[i].ProtocolSerial;
                }
                var command = GenCommand(pack, adr, cmd);
                sendPack.command = command;
                sendPack.cmd = cmd;
                // The raw payload is also kept on PACKCOMMAND, next to the framed command built
                // from it.
                sendPack.PACKCOMMAND = pack;
                return sendPack;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                List<ProtocolItem> list = new List<ProtocolItem>();

                // Same layout as the CAN branch, but the serials come from RS485ProtocolList, with
                // the same start + num limit on its length.
                list = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();

                byte[] pack = new byte[3 + num];
                if (language == LanguageTypeEnum.ZH_CN)
                {
                    pack[0] = 0x00;
                }
                else
                {
                    pack[0] = 0x01;
                }

                // 0x01 marks the RS485 list, unlike the 0x00 sent by the CAN branch.
                pack[1] = 0x01;
                pack[2] = (byte)num;
                //拼接序列号
                for (int i = 0; i < num; i++)
                {
                    pack[i + 3] = list[i].ProtocolSerial;
                }
                var command = GenCommand(pack, adr, cmd);
                sendPack.command = command;
                sendPack.cmd = cmd;
                sendPack.PACKCOMMAND = pack;
                return sendPack;
            }
            else
            {
                return sendPack;
            }

        }

        /// <summary>
        /// Requests the special parameters with command 0x7b and an empty payload, framed in the
        /// same way as GetProtocolSerials.
        /// </summary>
        public override SendPack GetSpecialPara(byte adr)
        {

            SendPack sendPack = new SendPack();
            byte cmd = 0x7b;
            byte[] data = new byte[0];

            var command = GenCommand(data, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // Returns null rather than a SendPack, so no request is built for this query and any
            // caller using the result receives null.
            return null;
        }
    }
}
