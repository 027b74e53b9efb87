/*
 * Builds request packets for a battery management unit and hands them to a shared task manager
 * queue. SetParamSetting and GetParamSetting fetch the TaskManager from the SimpleIoc default
 * container, reset the progress text on BMSInstance to a localized word plus "(0/15)", then
 * enqueue fifteen write or fifteen read packets in a fixed order. Each of the other methods builds
 * one query packet. Its payload bytes and command byte go through GenCommand with the device
 * address, and the resulting frame and command byte are stored on a SendPack.
 */
using log4net;
using Newtonsoft.Json;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Aspose.Cells;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Common;
using System.Windows;

namespace RalvaTix.Protocals
{
    //
    // 摘要:
    //     PACE 电柜 232协议.
    public partial class HS_PACE_232_RENNOLIA_V11 : RS232Protocal
    {
        public override void SetParamSetting()
        {
            // The cast relies on TaskManager being registered in the SimpleIoc default container
            // before this method runs.
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The "(0/15)" total matches the fifteen packets enqueued below. If a packet is added
            // or removed, this text needs the same change.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            // Each write builder receives the whole BMSInstance to draw its values from. Every
            // packet is enqueued right after it is built, so the queue order follows this listing.
            SendPack singleOverCharge = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(singleOverCharge);
            SendPack singleOverDisCharge = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(singleOverDisCharge);
            SendPack totalOverCharge = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverCharge);
            SendPack totalOverDisCharge = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverDisCharge);
            SendPack chargeOverCurrent = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(chargeOverCurrent);
            SendPack disChargeOverCurrent1 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1);
            SendPack disChargeOverCurrent2 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2);
            SendPack fullAndBatteryAlarm = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(fullAndBatteryAlarm);
            SendPack batteryHighTemperature = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryHighTemperature);
            SendPack batteryLowTemperature = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryLowTemperature);
            SendPack shortCircuitDelay = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(shortCircuitDelay);
            SendPack equalization = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(equalization);
            SendPack singleHibernate = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(singleHibernate);
            SendPack mosfetHighTemperature = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(mosfetHighTemperature);
            SendPack ambientTemperature = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(ambientTemperature);
        }

        public override void GetParamSetting()
        {
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // As on the write path, the "(0/15)" total counts the fifteen read packets queued
            // below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            // Read builders receive only the device address. The order here differs from the write
            // path: total over-discharge is queued before total over-charge.
            SendPack singleOverCharge = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverCharge);
            SendPack singleOverDisCharge = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverDisCharge);
            SendPack totalOverDisCharge = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(totalOverDisCharge);
            SendPack totalOverCharge = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(totalOverCharge);
            SendPack chargeOverCurrent = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(chargeOverCurrent);
            SendPack disChargeOverCurrent1 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1);
            SendPack disChargeOverCurrent2 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2);
            SendPack fullAndBatteryAlarm = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(fullAndBatteryAlarm);
            SendPack batteryHighTemperature = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryHighTemperature);
            SendPack batteryLowTemperature = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryLowTemperature);
            SendPack shortCircuitDelay = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(shortCircuitDelay);
            SendPack equalization = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(equalization);
            SendPack singleHibernate = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleHibernate);
            SendPack mosfetHighTemperature = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(mosfetHighTemperature);
            SendPack ambientTemperature = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(ambientTemperature);
        }

        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack result = new SendPack();
            byte[] array = new byte[0];
            // With an empty payload the frame carries only the address and command 0x60.
            byte cmd = 0x60;
            byte[] command = GenCommand(array, adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }

        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            SendPack result = new SendPack();
            // Both branches use command 0x61. If protocolType is neither CAN nor _485, or num is
            // zero or negative, neither branch runs. The method then returns an empty SendPack
            // with command and PACKCOMMAND left unset.
            Byte cmd = 0x61;
            //0-CAN 1-485
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                // Payload layout: byte 0 is the language (0 for ZH_CN, 1 otherwise), byte 1 is the
                // protocol type, byte 2 is the count, and each following byte is one protocol
                // serial. For example, start 2 and num 3 give a 6-byte array holding the serials
                // of list entries 2, 3 and 4 at indices 3 to 5.
                Byte[] array = new Byte[num + 3];
                List<ProtocolItem> protocolItem = new List<ProtocolItem>();
                // Skip and Take return fewer than num items when the list is short. In that case
                // the loop below throws ArgumentOutOfRangeException, so CANProtocolList must hold
                // at least start + num entries.
                protocolItem = BMSInstance.CANProtocolList
                        .Skip(start)
                        .Take(num)
                        .ToList();
                array[0] = (byte)((language == LanguageTypeEnum.ZH_CN) ? 0 : 1);
                array[1] = (byte)(ProtocolTypeEnum.CAN);
                // The count is cast to a byte, so a num above 255 wraps (256 gives 0) while the
                // array still holds every serial.
                array[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    array[i + 3] = protocolItem[i].ProtocolSerial;
                }
                Byte[] command = GenCommand(array, adr, cmd);
                result.command = command;
                result.cmd = cmd;
                // PACKCOMMAND keeps the unframed payload alongside the framed command.
                result.PACKCOMMAND = array;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                Byte[] array = new Byte[num + 3];
                List<ProtocolItem> protocolItem = new List<ProtocolItem>();
                // Same layout and length rule as the CAN branch, but the serials come from
                // RS485ProtocolList and byte 1 holds the _485 value.
                protocolItem = BMSInstance.RS485ProtocolList
                        .Skip(start)
                        .Take(num)
                        .ToList();
                array[0] = (byte)((language == LanguageTypeEnum.ZH_CN) ? 0 : 1);
                array[1] = (byte)(ProtocolTypeEnum._485);
                array[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    array[i + 3] = protocolItem[i].ProtocolSerial;
                }
                Byte[] command = GenCommand(array, adr, cmd);
                result.command = command;
                result.cmd = cmd;
                result.PACKCOMMAND = array;
            }
            return result;
        }

        public override SendPack GetSpecialPara(byte adr)
        {
            SendPack result = new SendPack();
            byte[] array = new byte[0];
            // Like the serial query, this sends an empty payload, here with command 0x7b.
            byte cmd = 0x7b;
            byte[] command = GenCommand(array, adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
