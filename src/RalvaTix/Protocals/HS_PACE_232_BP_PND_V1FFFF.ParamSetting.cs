/*
 * Builds framed serial command packets for a battery management board and queues them for
 * transfer. SetParamSetting and GetParamSetting resolve the shared TaskManager, reset
 * BMSInstance.ReadStatu to a zero-progress text, then enqueue fifteen write or read packets in a
 * fixed order, each built by a helper of this class. The other methods each frame one command
 * byte, plus an optional payload, through GenCommand with the board address and return it in a
 * SendPack. The write packets for the setting groups take their values from the BMS object, while
 * the read packets need only its address.
 */
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using RalvaTix.Common.Enums;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_PND_V1FFFF : Abstract.RS232Protocal
    {
        public override void SetParamSetting()
        {
            // The cast assumes a TaskManager is registered in the MvvmLight SimpleIoc default
            // container; this same instance receives every packet queued below.
            var taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The denominator 15 matches the fifteen packets enqueued below, so the progress text
            // starts at zero of fifteen.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            // Each builder reads the current setting values from BMSInstance, so those values must
            // be filled in before this method runs.
            var singleOverChargeParameters = SetSingleOverChargeParameters(BMSInstance);
            // Packets go into the queue in call order, so the board receives the setting groups in
            // the sequence written here.
            taskManager.Transfer_Enqueue(singleOverChargeParameters);
            var singleOverDisChargeParameters = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(singleOverDisChargeParameters);
            var totalOverChargeParameters = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverChargeParameters);
            var totalOverDisChargeParameters = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(totalOverDisChargeParameters);
            var chargeOverCurrentParameters = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(chargeOverCurrentParameters);
            var disChargeOverCurrent1Parameters = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1Parameters);
            var disChargeOverCurrent2Parameters = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2Parameters);
            var fullParametersAndBatteryAlarm = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(fullParametersAndBatteryAlarm);
            var batteryHighTemperatureParameters = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryHighTemperatureParameters);
            var batteryLowTemperatureParameters = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(batteryLowTemperatureParameters);
            var shortCircuitDelayParameters = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(shortCircuitDelayParameters);
            var equalizationParameters = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(equalizationParameters);
            var singleHibernateParameter = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(singleHibernateParameter);
            var setMosfetHighTemperatureParameters = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(setMosfetHighTemperatureParameters);
            var setAmbientTemperatureParameters = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(setAmbientTemperatureParameters);
        }
        public override void GetParamSetting()
        {
            // Uses the same TaskManager lookup as SetParamSetting; read requests need only the
            // board address, not the setting values.
            var taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // Again fifteen requests follow, matching the "(0/15)" progress text.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            var singleOverChargeParameters = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverChargeParameters);
            var singleOverDisChargeParameters = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleOverDisChargeParameters);
            // Unlike SetParamSetting, total over-discharge is queued before total over-charge
            // here, so the read and write sequences differ at this point.
            var totalOverDisChargeParameters = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(totalOverDisChargeParameters);
            var totalOverChargeParameters = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(totalOverChargeParameters);
            var chargeOverCurrentParameters = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(chargeOverCurrentParameters);
            var disChargeOverCurrent1Parameters = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent1Parameters);
            var disChargeOverCurrent2Parameters = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(disChargeOverCurrent2Parameters);
            var fullParametersAndBatteryAlarm = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(fullParametersAndBatteryAlarm);
            var batteryHighTemperatureParameters = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryHighTemperatureParameters);
            var batteryLowTemperatureParameters = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(batteryLowTemperatureParameters);
            var shortCircuitDelayParameters = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(shortCircuitDelayParameters);
            // This group's builder is named GetEqualizationParameters, unlike the Read prefix used
            // by the other fourteen.
            var equalizationParameters = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(equalizationParameters);
            var singleHibernateParameter = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(singleHibernateParameter);
            var setMosfetHighTemperatureParameters = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(setMosfetHighTemperatureParameters);
            var setAmbientTemperatureParameters = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(setAmbientTemperatureParameters);
        }

        /// <summary>
        /// Command 0x60 carries an empty payload, so the packet holds only the address and command
        /// framing from GenCommand.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            var result = new SendPack();
            var command = 0x60;
            var senddata = GenCommand(new byte[0], adr, (byte)command);
            result.command = senddata;
            result.cmd = (byte)command;
            return result;
        }

        /// <summary>
        /// Payload layout is language flag, bus flag, count, then one protocol serial per entry;
        /// for example, a CAN request with start 2 and num 3 gives six bytes: language, 0x00, 3,
        /// then the serials of list items 2, 3 and 4.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int num)
        {
            var result = new SendPack();
            var command = 0x61;
            // The CAN and 485 branches differ only in the source list and the bus flag in byte 1.
            if (protocolType == ProtocolTypeEnum.CAN && num > 0)
            {
                // Three header bytes precede the serials, so the array holds num + 3 bytes.
                var packdata = new byte[num + 3];
                var protocols = new List<ProtocolItem>();
                // Skip and Take return fewer than num items when start + num exceeds the list
                // count; protocols[i] in the loop then throws, so callers must keep the range
                // inside CANProtocolList.
                protocols = BMSInstance.CANProtocolList.Skip(start).Take(num).ToList();
                // Simplified Chinese is flagged 0x00; every other language is sent as 0x01.
                packdata[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                packdata[1] = 0x00;
                // The count occupies one byte, so num must not exceed 255 to be sent exactly.
                packdata[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    packdata[i + 3] = protocols[i].ProtocolSerial;
                }
                var senddata = GenCommand(packdata, adr, (byte)command);
                result.command = senddata;
                result.cmd = (byte)command;
                // The raw payload is kept next to the framed packet, so the request can be matched
                // against its content later.
                result.PACKCOMMAND = packdata;
                return result;
            }
            else if (protocolType == ProtocolTypeEnum._485 && num > 0)
            {
                var packdata = new byte[num + 3];
                var protocols = new List<ProtocolItem>();
                // Same range rule as the CAN branch, applied to RS485ProtocolList.
                protocols = BMSInstance.RS485ProtocolList.Skip(start).Take(num).ToList();
                packdata[0] = (byte)(language == LanguageTypeEnum.ZH_CN ? 0x00 : 0x01);
                // Bus flag 0x01 marks the 485 list, against 0x00 for CAN.
                packdata[1] = 0x01;
                packdata[2] = (byte)num;
                for (int i = 0; i < num; i++)
                {
                    packdata[i + 3] = protocols[i].ProtocolSerial;
                }
                var senddata = GenCommand(packdata, adr, (byte)command);
                result.command = senddata;
                result.cmd = (byte)command;
                result.PACKCOMMAND = packdata;
                return result;
            }
            // Reached when num is zero or negative, or when the type is neither CAN nor 485; the
            // returned SendPack has none of its fields set here.
            return result;
        }

        /// <summary>
        /// Write command 0x93 pairs with read command 0x92 below; the payload is one byte.
        /// </summary>
        public override SendPack SetLowBatteryCutOffParameters(BMS Instance)
        {
            var result = new SendPack();
            var command = 0x93;
            var packdata = new byte[1];
            // The value comes from configuration group index 8, entry 0, so SystemCfgs must hold
            // at least nine groups; the byte cast means the setting must fit in one byte.
            packdata[0] = (byte)Instance.SystemCfgs[8].Configs[0].SetValue;
            var senddata = GenCommand(packdata, Instance.Adr, (byte)command);
            result.command = senddata;
            result.cmd = (byte)command;
            return result;
        }

        /// <summary>
        /// Read request with an empty payload; the board address is the only variable part.
        /// </summary>
        public override SendPack GetLowBatteryCutOffParameters(byte adr)
        {
            var result = new SendPack();
            var command = 0x92;
            var senddata = GenCommand(new byte[0], adr, (byte)command);
            result.command = senddata;
            result.cmd = (byte)command;
            return result;
        }

        /// <summary>
        /// Write command 0x95 pairs with read command 0x94, using the same one-byte payload layout
        /// as the low cut-off.
        /// </summary>
        public override SendPack SetHighBatteryCutOffParameters(BMS Instance)
        {
            var result = new SendPack();
            var command = 0x95;
            var packdata = new byte[1];
            // Entry 1 of the same group 8 feeds this value, next to entry 0 used for the low
            // cut-off.
            packdata[0] = (byte)Instance.SystemCfgs[8].Configs[1].SetValue;
            var senddata = GenCommand(packdata, Instance.Adr, (byte)command);
            result.command = senddata;
            result.cmd = (byte)command;
            return result;
        }

        /// <summary>
        /// Same empty-payload framing as the low cut-off read, differing only in the command byte.
        /// </summary>
        public override SendPack GetHighBatteryCutOffParameters(byte adr)
        {
            var result = new SendPack();
            var command = 0x94;
            var senddata = GenCommand(new byte[0], adr, (byte)command);
            result.command = senddata;
            result.cmd = (byte)command;
            return result;
        }

        /// <summary>
        /// Yields null instead of a SendPack, so any caller must check for null before using the
        /// result.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {

            return null;
        }
    }

}
