/*
 * Builds the serial request packs for one battery management unit and hands them to the shared
 * TaskManager. It reads or writes the unit's full parameter set as fifteen queued requests. It
 * also builds single queries for protocol serials, protocol names and software version, and
 * returns those to the caller unsent. The write and read sequences take their values and address
 * from BMSInstance and update its ReadStatu text before queuing. Every pack is produced by
 * GenCommand from a payload, the unit address and a one-byte command code.
 */
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Collections.Generic;
using System.Linq;
using log4net;
using GalaSoft.MvvmLight.Ioc;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V21 : RS232Protocal
    {
        /// <summary>
        /// Queues one write request per parameter group; each Set method builds its pack from the
        /// current values held in BMSInstance.
        /// </summary>
        public override void SetParamSetting()
        {
            // The TaskManager comes from the SimpleIoc container, and packs are sent in the order
            // they are enqueued here.
            var obj = SimpleIoc.Default.GetInstance<TaskManager>();
            //写参数
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing")+"(0/15)";
            var packv00 = SetSingleOverChargeParameters(BMSInstance);
            obj.Transfer_Enqueue(packv00);
            var packv01 = SetSingleOverDisChargeParameters(BMSInstance);
            obj.Transfer_Enqueue(packv01);
            var packv02 = SetTotalOverChargeParameters(BMSInstance);
            obj.Transfer_Enqueue(packv02);
            var packv03 = SetTotalOverDisChargeParameters(BMSInstance);
            obj.Transfer_Enqueue(packv03);
            var packc01 = SetChargeOverCurrentParameters(BMSInstance);
            obj.Transfer_Enqueue(packc01);
            var packd01 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            obj.Transfer_Enqueue(packd01);
            var packd02 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            obj.Transfer_Enqueue(packd02);
            var packd03 = SetFullParametersAndBatteryAlarm(BMSInstance);
            obj.Transfer_Enqueue(packd03);

            // The temperature, short-circuit, equalization, hibernation, MOSFET and ambient groups
            // make up the remaining seven of the fifteen writes.
            var packt00 = SetBatteryHighTemperatureParameters(BMSInstance);
            obj.Transfer_Enqueue(packt00);
            var packt01 = SetBatteryLowTemperatureParameters(BMSInstance);
            obj.Transfer_Enqueue(packt01);
            var packt04 = SetShortCircuitDelayParameters(BMSInstance);
            obj.Transfer_Enqueue(packt04);
            var packt05 = SetEqualizationParameters(BMSInstance);
            obj.Transfer_Enqueue(packt05);
            var packt06 = SetSingleHibernateParameter(BMSInstance);
            obj.Transfer_Enqueue(packt06);
            var packt602 = SetMOSFETHighTemperatureParameters(BMSInstance);
            obj.Transfer_Enqueue(packt602);
            var packt603 = SetAmbientTemperatureParameters(BMSInstance);
            obj.Transfer_Enqueue(packt603);
        }

        /// <summary>
        /// Queues the fifteen matching read requests; unlike the writes, each builder needs only
        /// the unit address.
        /// </summary>
        public override void GetParamSetting()
        {
            var obj = SimpleIoc.Default.GetInstance<TaskManager>();
            //读参数
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            var packv00 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packv00);
            var packv01 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packv01);
            // Total over-discharge is read before total over-charge here, the reverse of the write
            // sequence.
            var packv03 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packv03);
            var packv02 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packv02);         
            var packc01 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packc01);
            var packd01 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packd01);
            var packd02 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packd02);
            var packd005 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            obj.Transfer_Enqueue(packd005);
            var packt00 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packt00);
            var packt01 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packt01);
            
            var packt04 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packt04);
            // Equalization uses a Get method rather than a Read method, but it is queued the same
            // way as the other reads.
            var packt05 = GetEqualizationParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packt05);
            var packt06 = ReadSingleHibernateParameter(BMSInstance.Adr);
            obj.Transfer_Enqueue(packt06);
            var packt600 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packt600);
            var packt601 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            obj.Transfer_Enqueue(packt601);

        }


        /// <summary>
        /// Builds the protocol-serial query as command 0x60 with an empty payload, so the frame
        /// carries only the address and command.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
           
            var pack = new SendPack();

            byte cmd = 0x60;
            var command = GenCommand(new byte[] { }, adr,cmd);
            pack.command = command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// Requests names for a window of protocol entries, starting at index start and spanning
        /// num entries, from the CAN or RS485 list.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType,byte adr,int start,int num)
        {
            var pack = new SendPack();

            byte cmd = 0x61;
            // Payload layout is [language, bus type, count, serial1..serialN]. For example,
            // start=2 and num=3 takes list items 2, 3 and 4 and gives a 6-byte payload.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                var name = new byte[num + 3];
                var list = new List<ProtocolItem>();
                list = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();

                // Language byte is 0 for ZH_CN and 1 for any other language.
                name[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                // Bus type byte 0x00 marks the CAN list.
                name[1] = 0x00;
                name[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    name[i + 3] = list[i].ProtocolSerial;
                }
                var command = GenCommand(name, adr, cmd);
                pack.command = command;
                pack.cmd = cmd;
                // The raw payload is also stored in PACKCOMMAND alongside the framed command.
                pack.PACKCOMMAND = name;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                var name = new byte[num + 3];
                var list = new List<ProtocolItem>();
                list = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();

                name[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                // Bus type byte 0x01 marks the RS485 list, where CAN uses 0x00.
                name[1] = 0x01;
                name[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    name[i + 3] = list[i].ProtocolSerial;
                }
                var command = GenCommand(name, adr, cmd);
                pack.command = command;
                pack.cmd = cmd;
                pack.PACKCOMMAND = name;
            }
           
            // When num is zero or negative, or the type is neither CAN nor _485, the pack is
            // returned with no command and no cmd set.
            return pack;
        }

        /// <summary>
        /// Builds the software-version query as command 0xC6 with an empty payload.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            var pack = new SendPack();
            byte cmd = 0xC6;

            var command = GenCommand(new byte[0], adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            // This is the only pack in this file that sets IsPolling.
            pack.IsPolling = true;
            return pack;
        }
    }
}
