/*
 * Builds request packets for a serial battery-management protocol and, for parameter reads and
 * writes, puts them on a shared TaskManager queue. SetParamSetting and GetParamSetting each build
 * fifteen packets, one per parameter group, and enqueue them in a fixed order after setting
 * BMSInstance.ReadStatu to a "(0/15)" progress label. Writes take their values from the whole
 * BMSInstance, while reads need only its address. The other three methods each build a single
 * SendPack with GenCommand from a payload, the device address and a command byte, and return it to
 * the caller without queuing it.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using System.Collections.Generic;
using System.Linq;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals {
    public partial class HS_PACE_232_BP_V22 : Abstract.RS232Protocal {
        /// <summary>
        /// Builds and enqueues one write packet per parameter group, each taken from the current
        /// BMSInstance values. Each packet is built right before it is enqueued, so the queue order
        /// matches the order of the calls below.
        /// </summary>
        public override void SetParamSetting() {
            // The TaskManager comes from the SimpleIoc container, so both the write and read
            // sequences feed the same queue instance.
            var taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();
            // The progress label starts at 0 of 15, which matches the fifteen packets enqueued
            // below.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            var sendPack_SetSingleOverChargeParameters = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetSingleOverChargeParameters);
            var sendPack_SetSingleOverDisChargeParameters = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetSingleOverDisChargeParameters);
            var sendPack_SetTotalOverChargeParameters = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetTotalOverChargeParameters);
            var sendPack_SetTotalOverDisChargeParameters = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetTotalOverDisChargeParameters);
            var sendPack_SetChargeOverCurrentParameters = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetChargeOverCurrentParameters);
            var sendPack_SetDisChargeOverCurrent1Parameters = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetDisChargeOverCurrent1Parameters);
            var sendPack_SetDisChargeOverCurrent2Parameters = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetDisChargeOverCurrent2Parameters);
            var sendPack_SetFullParametersAndBatteryAlarm = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetFullParametersAndBatteryAlarm);
            var sendPack_SetBatteryHighTemperatureParameters = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetBatteryHighTemperatureParameters);
            var sendPack_SetBatteryLowTemperatureParameters = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetBatteryLowTemperatureParameters);
            var sendPack_SetShortCircuitDelayParameters = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetShortCircuitDelayParameters);
            var sendPack_SetEqualizationParameters = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetEqualizationParameters);
            var sendPack_SetSingleHibernateParameter = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetSingleHibernateParameter);
            var sendPack_SetMOSFETHighTemperatureParameters = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetMOSFETHighTemperatureParameters);
            var sendPack_SetAmbientTemperatureParameters = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(sendPack_SetAmbientTemperatureParameters);
        }

        /// <summary>
        /// Builds and enqueues one read packet per parameter group, passing only BMSInstance.Adr
        /// because reads carry no values.
        /// </summary>
        public override void GetParamSetting() {
            var taskManager = (TaskManager)SimpleIoc.Default.GetInstance<TaskManager>();
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            var sendPack_ReadSingleOverChargeParameters = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadSingleOverChargeParameters);
            var sendPack_ReadSingleOverDisChargeParameters = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadSingleOverDisChargeParameters);
            // Total over-discharge is read before total over-charge, the reverse of the order the
            // two are written in SetParamSetting.
            var sendPack_ReadTotalOverDisChargeParameters = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadTotalOverDisChargeParameters);
            var sendPack_ReadTotalOverChargeParameters = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadTotalOverChargeParameters);
            var sendPack_ReadChargeOverCurrentParameters = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadChargeOverCurrentParameters);
            var sendPack_ReadDisChargeOverCurrent1Parameters = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadDisChargeOverCurrent1Parameters);
            var sendPack_ReadDisChargeOverCurrent2Parameters = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadDisChargeOverCurrent2Parameters);
            var sendPack_ReadFullParametersAndBatteryAlarm = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadFullParametersAndBatteryAlarm);
            var sendPack_ReadBatteryHighTemperatureParameters = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadBatteryHighTemperatureParameters);
            var sendPack_ReadBatteryLowTemperatureParameters = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadBatteryLowTemperatureParameters);
            var sendPack_ReadShortCircuitDelayParameters = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadShortCircuitDelayParameters);
            // Unlike the other read builders, this one is named with "Get", but it is queued in
            // the same way.
            var sendPack_GetEqualizationParameters = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_GetEqualizationParameters);
            var sendPack_ReadSingleHibernateParameter = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadSingleHibernateParameter);
            var sendPack_ReadMOSFETHighTemperatureParameters = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadMOSFETHighTemperatureParameters);
            var sendPack_ReadAmbientTemperatureParameters = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(sendPack_ReadAmbientTemperatureParameters);
        }

        /// <summary>
        /// Returns a packet with an empty payload and command byte 96 for the given address. The
        /// cmd field keeps the command byte alongside the framed bytes.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr) {
            SendPack sendPack = new SendPack();
            byte cmd = 96;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Builds a request for up to num protocol entries starting at index start of either the
        /// CAN or the RS485 list. The payload holds a language byte, a list selector, the count,
        /// and then one ProtocolSerial byte per entry. For example, a CAN request with start=4 and
        /// num=2 produces a 5-byte payload: [lang, 0, 2, serial of item 4, serial of item 5]. The
        /// chosen list must hold at least start+num items. Otherwise Take returns fewer items and
        /// protocols[i] throws ArgumentOutOfRangeException.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num) {
            SendPack sendPack = new SendPack();
            byte cmd = 97;
            if (protocolType == ProtocolTypeEnum.CAN && num > 0) {
                // The payload is three header bytes plus one byte per requested entry.
                byte[] values = new byte[num + 3];
                List<ProtocolItem> protocols = new List<ProtocolItem>();
                protocols = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // The language flag is 0 for ZH_CN and 1 for any other language.
                values[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                // A selector of 0 marks the CAN list, and the RS485 branch writes 1 here.
                values[1] = 0;
                // The count is cast to a byte, so it matches num only while num is at most 255.
                values[2] = (byte)num;
                for (int i = 0; i < num; i++) {
                    values[3 + i] = protocols[i].ProtocolSerial;
                }
                byte[] command = GenCommand(values, adr, cmd);
                sendPack.command = command;
                sendPack.cmd = cmd;
                // PACKCOMMAND keeps the unframed payload next to the framed command.
                sendPack.PACKCOMMAND = values;
                return sendPack;
            }
            // Same layout as the CAN branch, but it reads from RS485ProtocolList and sets the
            // selector byte to 1.
            if (protocolType == ProtocolTypeEnum._485 && num > 0) {
                byte[] values = new byte[num + 3];
                List<ProtocolItem> protocols = new List<ProtocolItem>();
                protocols = BMSInstance.RS485ProtocolList.Skip((int)start).Take((int)num).ToList();
                values[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0 : 1);
                values[1] = 1;
                values[2] = (byte)num;
                for (int i = 0; i < num; i++) {
                    values[3 + i] = protocols[i].ProtocolSerial;
                }
                byte[] command = GenCommand(values, adr, cmd);
                sendPack.command = command;
                sendPack.cmd = cmd;
                sendPack.PACKCOMMAND = values;
                return sendPack;
            }
            // Reached when num is zero or negative, or when the protocol type is neither CAN nor
            // _485. In that case the caller gets a SendPack whose command and cmd were never set.
            return sendPack;
        }

        /// <summary>
        /// Requests software version information with command byte 198 and an empty payload.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr) {
            SendPack sendPack = new SendPack();
            byte cmd = 198;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            // This is the only packet built in this file that sets IsPolling, and it is returned
            // to the caller rather than enqueued here.
            sendPack.IsPolling = true;
            return sendPack;
        }
    }
}
