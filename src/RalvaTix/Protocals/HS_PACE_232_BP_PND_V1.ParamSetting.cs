/*
 * Builds the request frames that this RS232 battery protocol sends to read and write the device's
 * protection and setting parameters. SetParamSetting and GetParamSetting each get the shared
 * TaskManager from the SimpleIoc container, set a "(0/15)" progress label on
 * BMSInstance.ReadStatu, and then queue fifteen packs made by per-parameter write or read helpers.
 * Every other override except the last builds one SendPack by passing a command byte, a payload
 * and the device address to GenCommand, then stores both the finished frame and the command byte
 * on the pack. GetPaceSoftwareVersionInformation returns null.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Abstract;
using System.Windows;
using System.Windows.Controls;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// RS232 电池 包内均衡 PC端升级接口协议 主从合一A区版本
   /// </summary>
    public partial class HS_PACE_232_BP_PND_V1 : RS232Protocal
    {
        /// <summary>
        /// Builds fifteen write packs and queues them in the order listed. Each write helper reads
        /// its values from BMSInstance at the moment its pack is built. The pack held in
        /// item_idx_130_1 carries the short-circuit delay write and is a separate pack from the
        /// full-charge and battery-alarm pack in item_idx_130.
        /// </summary>
        public override void SetParamSetting()
        {
            var taskmanger = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The total of 15 in the label is fixed text, so adding or removing a queued pack
            // below leaves the label out of step with the real count.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/15)";
            SendPack item_idx_59 = SetSingleOverChargeParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_59);
            SendPack item_idx_61 = SetSingleOverDisChargeParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_61);
            SendPack item_idx_66 = SetTotalOverChargeParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_66);
            SendPack item_idx_68 = SetTotalOverDisChargeParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_68);
            SendPack item_idx_95 = SetChargeOverCurrentParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_95);
            SendPack item_idx_97 = SetDisChargeOverCurrent1Parameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_97);
            SendPack item_idx_99 = SetDisChargeOverCurrent2Parameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_99);
            SendPack item_idx_130 = SetFullParametersAndBatteryAlarm(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_130);
            SendPack item_idx_132 = SetBatteryHighTemperatureParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_132);
            SendPack item_idx_134 = SetBatteryLowTemperatureParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_134);
            SendPack item_idx_130_1 = SetShortCircuitDelayParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_130_1);
            SendPack item_idx_140 = SetEqualizationParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_140);
            SendPack item_idx_144 = SetSingleHibernateParameter(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_144);
            SendPack item_idx_158 = SetMOSFETHighTemperatureParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_158);
            SendPack item_idx_160 = SetAmbientTemperatureParameters(BMSInstance); taskmanger.Transfer_Enqueue(item_idx_160);
        }

        /// <summary>
        /// Queues the same fifteen parameter groups as SetParamSetting, but the read helpers take
        /// only the device address. The total over-discharge read is queued before the total
        /// overcharge read, which is the reverse of the write order.
        /// </summary>
        public override void GetParamSetting()
        {
            var taskmanger = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/15)";
            SendPack item_idx_59 = ReadSingleOverChargeParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_59);
            SendPack item_idx_61 = ReadSingleOverDisChargeParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_61);
            SendPack item_idx_68 = ReadTotalOverDisChargeParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_68);
            SendPack item_idx_66 = ReadTotalOverChargeParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_66);
            SendPack item_idx_95 = ReadChargeOverCurrentParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_95);
            SendPack item_idx_97 = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_97);
            SendPack item_idx_99 = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_99);
            SendPack item_idx_130 = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_130);
            SendPack item_idx_132 = ReadBatteryHighTemperatureParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_132);
            SendPack item_idx_134 = ReadBatteryLowTemperatureParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_134);
            SendPack item_idx_130_1 = ReadShortCircuitDelayParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_130_1);
            SendPack item_idx_140 = GetEqualizationParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_140);
            SendPack item_idx_144 = ReadSingleHibernateParameter(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_144);
            SendPack item_idx_158 = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_158);
            SendPack item_idx_160 = ReadAmbientTemperatureParameters(BMSInstance.Adr); taskmanger.Transfer_Enqueue(item_idx_160);
        }

        /// <summary>
        /// Sends command 0x00 with an empty payload to the given address.
        /// </summary>
        public override SendPack GetProtocolSerials(byte adr)
        {
            var pack = new SendPack(); int cmd = 0x00;
            var buffer = GenCommand(new byte[] {  }, adr, (byte)cmd); pack.command = buffer;pack.cmd = (byte)cmd;
            return pack;
        }


        /// <summary>
        /// Ignores language, protocolType, start and end, so the frame it builds is identical to
        /// the one from GetProtocolSerials.
        /// </summary>
        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            var pack = new SendPack(); int cmd = 0x00;
            var buffer = GenCommand(new byte[] { }, adr, (byte)cmd); pack.command = buffer; pack.cmd = (byte)cmd;
            return pack;
        }

        /// <summary>
        /// Sends command 0x93 with a single payload byte taken from the first config of system
        /// config group 8.
        /// </summary>
        public override SendPack SetLowBatteryCutOffParameters(BMS Instance)
        {
            var pack = new SendPack(); int cmd = 0x93;
            // The payload has room for one byte only, so the setting is sent as entered only when
            // it lies between 0 and 255.
            byte[] para = { (byte)Instance.SystemCfgs[8].Configs[0].SetValue };
            var buffer = GenCommand(para, Instance.Adr, (byte)cmd); pack.command = buffer; pack.cmd = (byte)cmd;
            return pack;
        }

        /// <summary>
        /// Reads the low cut-off value with command 0x92, one below the 0x93 write, and sends an
        /// empty payload.
        /// </summary>
        public override SendPack GetLowBatteryCutOffParameters(byte adr)
        {
            var pack = new SendPack(); int cmd = 0x92;
            var buffer = GenCommand(new byte[] { }, adr, (byte)cmd); pack.command = buffer; pack.cmd = (byte)cmd;
            return pack;
        }


        /// <summary>
        /// Sends command 0x95 with a single payload byte taken from the second config of the same
        /// group 8 used by the low cut-off write, so the range limit of 0 to 255 applies here as
        /// well.
        /// </summary>
        public override SendPack SetHighBatteryCutOffParameters(BMS Instance)
        {
            var pack = new SendPack(); int cmd = 0x95;
            byte[] para = { (byte)Instance.SystemCfgs[8].Configs[1].SetValue };
            var buffer = GenCommand(para, Instance.Adr, (byte)cmd); pack.command = buffer; pack.cmd = (byte)cmd;
            return pack;
        }

        /// <summary>
        /// Reads the high cut-off value with command 0x94, one below its 0x95 write, and sends an
        /// empty payload.
        /// </summary>
        public override SendPack GetHighBatteryCutOffParameters(byte adr)
        {
            var pack = new SendPack(); int cmd = 0x94;
            var buffer = GenCommand(new byte[] { }, adr, (byte)cmd); pack.command = buffer; pack.cmd = (byte)cmd;
            return pack;
        }

        /// <summary>
        /// Builds no frame at all, so any caller of this method receives null instead of a
        /// SendPack.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
