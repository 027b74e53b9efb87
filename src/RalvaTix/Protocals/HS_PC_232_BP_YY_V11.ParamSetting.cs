/*
 * Builds the request packets that read and write this protocol's parameter settings over RS-232.
 * Each method passes a command byte, the device address and an optional payload to GenCommand,
 * then stores the framed bytes and the command code in a SendPack. SetParamSetting and
 * GetParamSetting resolve the shared TaskManager from the SimpleIoc default container, set a
 * progress status on the BMS instance, and queue one packet per parameter group. The packets are
 * only built and queued here; they are sent through the TaskManager queue. The calibration and
 * switch-state packets take their values from fixed positions in SystemCfgs.
 */
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using System.Windows;

namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11 : RalvaTix.Abstract.RS232Protocal
    {
        /// <summary>
        /// Queues 15 write packets, one per parameter group, each built from the current values on
        /// BMSInstance.
        /// </summary>
        public override void SetParamSetting()
        {
            // Every call resolves the same container-managed TaskManager, so these packets join
            // whatever is already in its queue.
            TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
            // The denominator 15 is the number of packets queued below and should be changed along
            // with that count.
            this.BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/" + 15 + ")";
            SendPack port2 = SetSingleOverChargeParameters(this.BMSInstance);
            // Packets are queued one by one in the order listed here.
            taskManager.Transfer_Enqueue(port2);
            SendPack port3 = SetSingleOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port3);
            SendPack port4 = SetTotalOverChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port4);
            SendPack port5 = SetTotalOverDisChargeParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port5);
            SendPack port6 = SetChargeOverCurrentParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port6);
            SendPack port7 = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(port7);
            SendPack port8 = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManager.Transfer_Enqueue(port8);
            SendPack port9 = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManager.Transfer_Enqueue(port9);
            SendPack port10 = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port10);
            SendPack port11 = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port11);
            SendPack port12 = SetShortCircuitDelayParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port12);
            SendPack port13 = SetEqualizationParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port13);
            SendPack port14 = SetSingleHibernateParameter(BMSInstance);
            taskManager.Transfer_Enqueue(port14);

            SendPack port15 = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port15);
            SendPack port16 = SetAmbientTemperatureParameters(BMSInstance);
            taskManager.Transfer_Enqueue(port16);
        }
        /// <summary>
        /// Read counterpart of SetParamSetting: it queues the same 15 groups, but each request
        /// needs only the device address. Total over-discharge is queued before total over-charge
        /// here, the reverse of the write order.
        /// </summary>
        public override void GetParamSetting()
        {
            TaskManager taskManager = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<TaskManager>();
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/" + 15 + ")";
            SendPack port2 = ReadSingleOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port2);
            SendPack port3 = ReadSingleOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port3);
            SendPack port4 = ReadTotalOverDisChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port4);
            SendPack port5 = ReadTotalOverChargeParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port5);
            SendPack port6 = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port6);
            SendPack port7 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port7);
            SendPack port8 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port8);
            SendPack port9 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port9);
            SendPack port10 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port10);
            SendPack port11 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port11);
            SendPack port12 = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port12);
            SendPack port13 = GetEqualizationParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port13);
            SendPack port14 = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port14);
            SendPack port15 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port15);
            SendPack port16 = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManager.Transfer_Enqueue(port16);
        }
        /// <summary>
        /// Command 0x00 with an empty payload, so only the address and command code go into the
        /// frame.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            SendPack r = new SendPack();
            byte cmd = 0x00;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            r.command = command;
            r.cmd = cmd;
            return r;
        }

        /// <summary>
        /// Builds the same 0x00 packet as GetProtocolSerials. The language, protocolType, start and
        /// end arguments do not reach the packet.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            SendPack r = new SendPack();
            byte cmd = 0x00;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            r.command = command;
            r.cmd = cmd;
            return r;
        }

        /// <summary>
        /// Queries the switch state with command 0x64 and no payload. SetSoldershtsStatus writes it
        /// with the next code, 0x65, in the same way that 0x62 and 0x63 pair up for calibration.
        /// </summary>
        public override SendPack GetSoldershtsStatus(byte adr)
        {
            SendPack r = new SendPack();
            byte cmd = 0x64;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            r.command = command;
            r.cmd = cmd;
            return r;
        }

        public override SendPack SetSoldershtsStatus(BMS Instance)
        {
            SendPack r = new SendPack();
            byte cmd = 0x65;
            // One-byte payload: 1 only when the first config of group 8 is true, and 0 in every
            // other case.
            byte[] data = new byte[1] { Instance.SystemCfgs[8].Configs[0].BValue == true ? (byte)1 : (byte)0 };
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            r.command = command;
            r.cmd = cmd;
            return r;
        }
        public override SendPack GetCalibrationParameters(byte adr)
        {
            SendPack r = new SendPack();
            byte cmd = 0x62;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            r.command = command;
            r.cmd = cmd;
            return r;
        }

        public override SendPack SetCalibrationParameters(BMS Instance)
        {
            SendPack r = new SendPack();
            byte cmd = 0x63;
            // Seven-byte payload from config group 9. Configs 0 and 3 take two bytes each, high
            // byte first, and configs 1, 2 and 4 take one byte each.
            byte[] data1 = new byte[7];
            // Casting to int drops any fractional part, and shifting right by 8 keeps the high
            // byte. For example, 1234 (0x04D2) gives 0x04 here and 0xD2 on the next line.
            data1[0] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue >> 8);
            data1[1] = (byte)((int)Instance.SystemCfgs[9].Configs[0].SetValue);
            // Only the low 8 bits survive the cast, so 300 (0x12C) would be sent as 0x2C.
            data1[2] = (byte)((int)Instance.SystemCfgs[9].Configs[1].SetValue);
            data1[3] = (byte)((int)Instance.SystemCfgs[9].Configs[2].SetValue);
            // Same two-byte split as config 0, so values above 65535 lose their upper bits.
            data1[4] = (byte)((int)Instance.SystemCfgs[9].Configs[3].SetValue >> 8);
            data1[5] = (byte)((int)Instance.SystemCfgs[9].Configs[3].SetValue);
            data1[6] = (byte)((int)Instance.SystemCfgs[9].Configs[4].SetValue);
            byte[] command = GenCommand(data1, Instance.Adr, cmd);
            r.command = command;
            r.cmd = cmd;
            return r;
        }

        /// <summary>
        /// This protocol builds no version request, so callers receive null instead of a packet.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
