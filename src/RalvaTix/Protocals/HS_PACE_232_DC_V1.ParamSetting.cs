/*
 * Builds and queues the parameter-setting traffic for a BMS reached over RS-232, and a few fixed
 * request frames. SetParamSetting and GetParamSetting each resolve the TaskManager from the
 * SimpleIoc default container. Each then sets BMSInstance.ReadStatu to a localized progress text
 * of the form "(0/15)" and enqueues fifteen SendPack frames in a fixed order. The remaining
 * methods build a frame with GenCommand from an empty payload, the device address and a command
 * byte, and store both the frame bytes and the command byte on the pack.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_DC_V1 : RS232Protocal
    {
        /// <summary>
        /// Queues one write frame per parameter group, in the order shown, so they go to the
        /// transfer queue one after another.
        /// </summary>
        public override void SetParamSetting()
        {
            // The TaskManager is fetched again on every call rather than kept in a field, so the
            // instance registered in the container at call time is used.
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));

            // The 15 in the progress text equals the fifteen packs enqueued below (pack through
            // pack14); keep the two in step when a group is added or removed.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/" + 15 + ")";

            // Each Set builder receives the whole BMSInstance, so the values written are those it
            // holds when this method runs.
            SendPack pack = SetSingleOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack);

            SendPack pack1 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack1);

            SendPack pack2 = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack2);

            SendPack pack3 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack3);

            SendPack pack4 = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack4);

            SendPack pack5 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack5);

            SendPack pack6 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack6);

            SendPack pack7 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(pack7);

            SendPack pack8 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack8);

            SendPack pack9 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack9);

            SendPack pack10 = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack10);

            SendPack pack11 = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack11);

            SendPack pack12 = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(pack12);

            SendPack pack13 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack13);

            SendPack pack14 = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(pack14);
        }

        /// <summary>
        /// Read counterpart of SetParamSetting; each builder here needs only the device address,
        /// not the stored values.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));


            // Uses the "Reading" resource key instead of "Writing", with the same 15-frame count.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/" + 15 + ")";

            SendPack pack = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack);

            SendPack pack1 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack1);

            // Total over-discharge is read before total over-charge, the reverse of the order used
            // for the writes above.
            SendPack pack2 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack2);

            SendPack pack3 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack3);


            SendPack pack4 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack4);

            SendPack pack5 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack5);

            SendPack pack6 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack6);

            SendPack pack7 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack7);

            SendPack pack8 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack8);

            SendPack pack9 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack9);

            SendPack pack10 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack10);

            // Equalization uses a Get-prefixed builder, while the other groups use Read-prefixed
            // ones.
            SendPack pack11 = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack11);

            SendPack pack12 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack12);

            SendPack pack13 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack13);

            SendPack pack14 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(pack14);
        }

        #region 设置传输协议
        /// <summary>
        /// Builds a frame with command byte 0x00 and an empty payload for the given address.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            var pack = new SendPack();
            var cmd = new byte();
            cmd = 0x00;

            var bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// Returns the same kind of frame as GetProtocolSerials: command 0x00, empty payload,
        /// addressed to adr.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            var pack = new SendPack();
            var cmd = new byte();
            cmd = 0x00;

            var bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;

            return pack;
        }
        #endregion

        /// <summary>
        /// Requests the software version with command 0xC6 and an empty payload.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            var pack = new SendPack();
            var cmd = new byte();
            cmd = 0xC6;

            var bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            // This is the only pack in this file that sets IsPolling; the frames built above leave
            // it at its default.
            pack.IsPolling = true;

            return pack;
        }
    }
}
