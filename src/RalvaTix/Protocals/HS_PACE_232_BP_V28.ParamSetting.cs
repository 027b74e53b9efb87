/*
 * Builds request packets for a serial battery-management protocol and queues batches of them on a
 * shared task manager. SetParamSetting and GetParamSetting each get the TaskManager from the
 * SimpleIoc container and reset the BMSInstance status text to a "(0/15)" counter. They then
 * enqueue fifteen write or read packets in a fixed order. The remaining methods each wrap an
 * optional payload with GenCommand under one command byte. They store both the frame and the byte
 * in a SendPack and return it to the caller without enqueuing it.
 */
using log4net;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight.Ioc;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V28 : RS232Protocal
    {
        /// <summary>
        /// Each Set helper reads its values from BMSInstance and returns a finished packet. Exactly
        /// fifteen are enqueued, which matches the "(0/15)" denominator in the status text, so
        /// adding or removing a step means that text must change as well.
        /// </summary>
        public override void SetParamSetting()
        {
            // Packets go onto the queue of the TaskManager held by the container, behind whatever
            // it already contains, in the order they are enqueued here.
            var taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();
            // The counter starts at zero; this method itself never advances it.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            SendPack item = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item);

            SendPack item1 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item1);

            SendPack item2 = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item2);


            var ss3 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(ss3);

            var item4 = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item4);

            var item5 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(item5);

            var item6 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(item6);
            var ss6 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(ss6);

            var item7 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item7);

            var ss7 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(ss7);

            var item8 = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item8);

            var item9 = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item9);

            var item10 = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(item10);

            var item11 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item11);

            var item12 = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(item12);
        }


        /// <summary>
        /// Read requests need only the device address, not the BMS values. Total over-discharge is
        /// read before total over-charge here, which is the reverse of the write order in
        /// SetParamSetting. Fifteen reads are queued, again matching the "(0/15)" text.
        /// </summary>
        public override void GetParamSetting()
        {
            var taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            var item0 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item0);


            var item1 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item1);


            var item2 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item2);

            var item3 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item3);

            var item4 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item4);

            var item5 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item5);

            var item6 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item6);


            var item7 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item7);

            var item8 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item8);

            var item9 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item9);

            var item10 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item10);

            var item11 = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item11);

            var item12 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item12);

            var item13 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item13);

            var item14 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(item14);
        }

        /// <summary>
        /// Sends command 0x60 with an empty payload, so the frame carries only the address and
        /// command.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            var item = new SendPack();
            byte cmd = 0x60;
            var command = GenCommand(new byte[] { }, adr, cmd);
            item.command = command;
            item.cmd = cmd;
            return item;
        }

        /// <summary>
        /// The payload is language flag, list selector, count, then one ProtocolSerial per
        /// requested entry. For example, start 2 and num 3 on the CAN list give a 6-byte payload
        /// [lang, 0, 3, s2, s3, s4]. The chosen list must hold at least start+num entries;
        /// otherwise Take returns fewer items and protocolItem[i] throws. num is also cast to a
        /// byte, so it must stay at 255 or below.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language,ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            var item = new SendPack();
            byte cmd = 0x61;
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] data = new byte[num + 3];
                List<ProtocolItem> protocolItem = new List<ProtocolItem>();
                protocolItem = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // ZH_CN is encoded as 0, and every other language as 1.
                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                // Selector 0 marks the CAN list; the RS485 branch below writes 1 in this position.
                data[1] = (byte)(0);
                data[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    data[i + 3] = protocolItem[i].ProtocolSerial;
                }
                var command = GenCommand(data, adr, cmd);
                item.command = command;
                item.cmd = cmd;
                // PACKCOMMAND keeps the bare payload next to the framed command.
                item.PACKCOMMAND = data;
                return item;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                byte[] data = new byte[num + 3];
                List<ProtocolItem> protocolItem = new List<ProtocolItem>();
                protocolItem = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                data[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                data[1] = (byte)(1);
                data[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    data[i + 3] = protocolItem[i].ProtocolSerial;
                }
                var command = GenCommand(data, adr, cmd);
                item.command = command;
                item.cmd = cmd;
                item.PACKCOMMAND = data;
                return item;
            }
            // For any other protocol type, or when num is zero or negative, the SendPack comes
            // back with no command and no cmd set.
            return item;
        }

        public override SendPack GetSpecialPara(byte adr)
        {
            var item = new SendPack();
            byte cmd = 0x64;
            var command = GenCommand(new byte[] { }, adr, cmd);
            item.command = command;
            item.cmd = cmd;
            return item;
        }

        /// <summary>
        /// The key text comes from SystemCfgs[9].Configs[0] and is cut to 13 characters. The
        /// 14-byte payload starts with a fixed length byte of 13, followed by the ASCII text. A
        /// short key such as "ABC" gives [13, 'A', 'B', 'C', 0, …, 0], zero-padded to 14 bytes.
        /// </summary>
        public override SendPack SetCloudKey(BMS Instance)
        {
            var item = new SendPack();
            byte cmd = 0x65;
            var name = Instance.SystemCfgs[9].Configs[0].SetStrValue;
            if (name.Length > 13)
                name = name.Substring(0, 13);
            byte[] data = new byte[14];
            data[0] = 13;
            // ASCII encoding produces one byte per character, so at most 13 bytes are copied and
            // they always fit after the length byte. Non-ASCII characters become '?'.
            var encoder = Encoding.ASCII.GetBytes(name);
            Array.Copy(encoder, 0, data, 1, encoder.Length);
            var command = GenCommand(data, Instance.Adr, cmd);
            item.command = command;
            item.cmd = cmd;
            return item;
        }

        /// <summary>
        /// Sends command 0x66 with an empty payload, the read counterpart to the 0x65 write above.
        /// </summary>
        public override SendPack GetCloudKey(byte adr)
        {
            var item = new SendPack();
            byte cmd = 0x66;
            var command = GenCommand(new byte[] { }, adr, cmd);
            item.command = command;
            item.cmd = cmd;
            return item;
        }

        /// <summary>
        /// This is the only packet in this file that sets IsPolling.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            var item = new SendPack();
            byte cmd = 0xC6;
            var command = GenCommand(new byte[] { }, adr, cmd);
            item.command = command;
            item.cmd = cmd;
            item.IsPolling = true;
            return item;
        }

        /// <summary>
        /// Sends command 0x80 with no payload; the reply is handled outside this method.
        /// </summary>
        public override SendPack GetMCUInfo(byte adr)
        {
            var item = new SendPack();
            byte cmd = 0x80;
            var command = GenCommand(new byte[] { }, adr, cmd);
            item.command = command;
            item.cmd = cmd;
            return item;
        }
    }
}
