/*
 * Builds the request frames that write and read fifteen BMS parameter groups over an RS232
 * protocol, plus single frames that query protocol serials, protocol names, special parameters and
 * software version. SetParamSetting and GetParamSetting both get the shared TaskManager from the
 * MvvmLight SimpleIoc container. Each sets BMSInstance.ReadStatu to a "(0/15)" progress label and
 * then enqueues one pack per group in a fixed order. The other methods each return one SendPack.
 * Its command comes from GenCommand with a payload, the device address and a command index, and
 * its cmd field holds that same index.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using Setting = RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V25: RS232Protocal
    {
        /// <summary>
        /// Each Set helper takes the whole BMSInstance, so every frame is built from the values
        /// held there when this runs. Edits made after this call are not in the queued packs.
        /// </summary>
        public override void SetParamSetting()
        {
            TaskManager TaskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The label starts at 0 of 15 because exactly fifteen write packs are enqueued below,
            // one per group.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            RalvaTix.Interface.SendPack sendpack0 = SetSingleOverChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack0);
            RalvaTix.Interface.SendPack sendpack1 = SetSingleOverDisChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack1);
            RalvaTix.Interface.SendPack sendpack2 = SetTotalOverChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack2);
            RalvaTix.Interface.SendPack sendpack3 = SetTotalOverDisChargeParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack3);
            RalvaTix.Interface.SendPack sendpack4 = SetChargeOverCurrentParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack4);
            RalvaTix.Interface.SendPack sendpack5 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack5);
            RalvaTix.Interface.SendPack sendpack6 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack6);
            RalvaTix.Interface.SendPack sendpack7 = SetFullParametersAndBatteryAlarm(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack7);
            RalvaTix.Interface.SendPack sendpack8 = SetBatteryHighTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack8);
            RalvaTix.Interface.SendPack sendpack9 = SetBatteryLowTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack9);
            RalvaTix.Interface.SendPack sendpack10 = SetShortCircuitDelayParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack10);
            RalvaTix.Interface.SendPack sendpack11 = SetEqualizationParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack11);
            RalvaTix.Interface.SendPack sendpack12 = SetSingleHibernateParameter(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack12);
            RalvaTix.Interface.SendPack sendpack13 = SetMOSFETHighTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack13);
            RalvaTix.Interface.SendPack sendpack14 = SetAmbientTemperatureParameters(BMSInstance);
            TaskManager.Transfer_Enqueue(sendpack14);
        }

        /// <summary>
        /// Unlike the writes, each read helper needs only the device address, because a read frame
        /// carries no parameter values.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager TaskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            RalvaTix.Interface.SendPack sendpack0 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack0);
            RalvaTix.Interface.SendPack sendpack1 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack1);
            // The read order puts total over-discharge before total over-charge, which is the
            // reverse of the write order in SetParamSetting.
            RalvaTix.Interface.SendPack sendpack2 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack2);
            RalvaTix.Interface.SendPack sendpack3 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack3);
            RalvaTix.Interface.SendPack sendpack4 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack4);
            RalvaTix.Interface.SendPack sendpack5 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack5);
            RalvaTix.Interface.SendPack sendpack6 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack6);
            RalvaTix.Interface.SendPack sendpack7 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack7);
            RalvaTix.Interface.SendPack sendpack8 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack8);
            RalvaTix.Interface.SendPack sendpack9 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack9);
            RalvaTix.Interface.SendPack sendpack10 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack10);
            // This is the read counterpart of SetEqualizationParameters. It keeps its twelfth
            // place in the queue.
            RalvaTix.Interface.SendPack sendpack11 = GetEqualizationParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack11);
            RalvaTix.Interface.SendPack sendpack12 = ReadSingleHibernateParameter(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack12);
            RalvaTix.Interface.SendPack sendpack13 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack13);
            RalvaTix.Interface.SendPack sendpack14 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            TaskManager.Transfer_Enqueue(sendpack14);
        }
        /// <summary>
        /// Protocol serials are requested with index 0x60 and an empty payload, so the frame holds
        /// only the address and index.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            RalvaTix.Interface.SendPack sendpack = new RalvaTix.Interface.SendPack();
            byte index = 0x60;
            byte[] command = GenCommand(new byte[0], adr, index);
            sendpack.command = command;
            sendpack.cmd = index;
            return sendpack;
        }
        /// <summary>
        /// Builds an index 0x61 request for the names of num protocol entries, starting at start in
        /// the chosen list. The payload is: byte 0 is the language flag, byte 1 is the list type,
        /// byte 2 is the count, and then one ProtocolSerial per entry. For example, an English
        /// request on the CAN list with start 4 and num 2 gives the payload [1, 0, 2, serial of
        /// item 4, serial of item 5], five bytes in all.
        /// </summary>
        public override SendPack GetProtocolNames(Setting.LanguageTypeEnum language, Setting.ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            RalvaTix.Interface.SendPack sendpack = new RalvaTix.Interface.SendPack();
            byte index = 0x61;
            if (protocolType == Setting.ProtocolTypeEnum.CAN && num > 0)
            {
                byte[] PACKCOMMAND = new byte[num + 3];
                List<Setting.ProtocolItem> PItems = new List<Setting.ProtocolItem>();
                // The list must hold at least start + num items. Take returns fewer when it runs
                // short, and the loop below still reads indexes up to num - 1.
                PItems = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // The language flag is 0 for ZH_CN and 1 for any other language.
                PACKCOMMAND[0] = (byte)((language == Setting.LanguageTypeEnum.ZH_CN) ? 0 : 1);
                // A list type of 0 marks the CAN list. The RS485 branch writes 1 here.
                PACKCOMMAND[1] = 0;
                // The count is cast to a single byte, so it is carried as num modulo 256.
                PACKCOMMAND[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    PACKCOMMAND[i + 3] = PItems[i].ProtocolSerial;
                }
                byte[] command = GenCommand(PACKCOMMAND, adr, index);
                sendpack.command = command;
                sendpack.cmd = index;
                // The raw payload is kept next to the framed command, so whatever handles this
                // pack can see which serials were asked for.
                sendpack.PACKCOMMAND = PACKCOMMAND;
                return sendpack;
            }
            else if (protocolType == Setting.ProtocolTypeEnum._485 && num > 0)
            {
                byte[] PACKCOMMAND = new byte[num + 3];
                List<Setting.ProtocolItem> PItems = new List<Setting.ProtocolItem>();
                // This branch is identical to the CAN branch except for the source list and the
                // list-type byte.
                PItems = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                PACKCOMMAND[0] = (byte)((language == Setting.LanguageTypeEnum.ZH_CN) ? 0 : 1);
                PACKCOMMAND[1] = 1;
                PACKCOMMAND[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    PACKCOMMAND[i + 3] = PItems[i].ProtocolSerial;
                }
                byte[] command = GenCommand(PACKCOMMAND, adr, index);
                sendpack.command = command;
                sendpack.cmd = index;
                sendpack.PACKCOMMAND = PACKCOMMAND;
                return sendpack;
            }
            else
            {
                // This path is taken for any other protocol type, or when num is zero or negative.
                // The pack is returned without command, cmd or PACKCOMMAND being assigned here.
                return sendpack;
            }
        }

        public override SendPack GetSpecialPara(byte adr)
        {
            RalvaTix.Interface.SendPack sendpack = new RalvaTix.Interface.SendPack();
            // Special parameters use index 0x64 and an empty payload.
            byte index = 0x64;
            byte[] command = GenCommand(new byte[0], adr, index);
            sendpack.command = command;
            sendpack.cmd = index;
            return sendpack;
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            SendPack sendpack = new RalvaTix.Interface.SendPack();
            byte index = 0xC6;
            byte[] command = GenCommand(new byte[0], adr, index);
            sendpack.command = command;
            sendpack.cmd = index;
            // Of the requests built in this file, only this one sets IsPolling. It uses index 0xC6
            // with an empty payload.
            sendpack.IsPolling = true;
            return sendpack;
        }
    }
}
