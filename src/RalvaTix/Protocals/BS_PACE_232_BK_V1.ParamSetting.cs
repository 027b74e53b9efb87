/*
 * Builds the request packets for reading and writing a BMS's parameter settings over this RS232
 * protocol. SetParamSetting and GetParamSetting each resolve the shared TaskManager from the IoC
 * container, set a progress text on BMSInstance, then build sixteen packs and enqueue them in a
 * fixed order, which is the order the transfer queue receives them. Each pack pairs a command byte
 * with the frame that GenCommand builds from a data payload, the device address and that command.
 * SetMileage is the one builder here with a payload, packing sixteen warning-recovery and config
 * values into 26 big-endian bytes.
 */
using RalvaTix.Model;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Model.Setting;
using RalvaTix.Abstract;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Interface;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_232_BK_V1 : RS232Protocal
    {
        #region 参数
        public override void SetParamSetting()
        {
            // GetInstance returns object, so the cast to TaskManager fails at runtime if something
            // other than a TaskManager is registered under that type.
            var taskManger = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // The "(0/16)" total matches the sixteen packs enqueued below, from single over-charge
            // through mileage.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Writing") + "(0/16)";
            SendPack pack = SetSingleOverChargeParameters(BMSInstance);//单体过压充电
            taskManger.Transfer_Enqueue(pack);

            pack = SetSingleOverDisChargeParameters(BMSInstance);//单体过压放电
            taskManger.Transfer_Enqueue(pack);

            pack = SetTotalOverChargeParameters(BMSInstance);//总压过压充电
            taskManger.Transfer_Enqueue(pack);

            pack = SetTotalOverDisChargeParameters(BMSInstance);//总压过压放电
            taskManger.Transfer_Enqueue(pack);

            pack = SetChargeOverCurrentParameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetDisChargeOverCurrent1Parameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetDisChargeOverCurrent2Parameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetFullParametersAndBatteryAlarm(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetBatteryHighTemperatureParameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetBatteryLowTemperatureParameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);
            pack = SetShortCircuitDelayParameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);
            pack = SetEqualizationParameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetSingleHibernateParameter(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetMOSFETHighTemperatureParameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            pack = SetAmbientTemperatureParameters(BMSInstance);
            taskManger.Transfer_Enqueue(pack);

            // Mileage goes last, using command 0xE8; the read path ends with GetSpecialPara (0xE9)
            // in the matching slot.
            pack = SetMileage(BMSInstance);
            taskManger.Transfer_Enqueue(pack);


        }
        public override void GetParamSetting()
        {
            var taskManger = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
            // Reading starts from the same 0 of 16 as writing, and sixteen read packs follow.
            BMSInstance.ReadStatu = ResourceManager.Current.GetStringResourceByKey("Reading") + "(0/16)";
            SendPack pack = ReadSingleOverChargeParameters(BMSInstance.Adr);//单体过压充电
            taskManger.Transfer_Enqueue(pack);

            pack = ReadSingleOverDisChargeParameters(BMSInstance.Adr);//单体过压放电
            taskManger.Transfer_Enqueue(pack);

            // Total over-discharge is read before total over-charge here, the reverse of the write
            // order in SetParamSetting, so replies arrive in this order.
            pack = ReadTotalOverDisChargeParameters(BMSInstance.Adr);//总压过压放电
            taskManger.Transfer_Enqueue(pack);

            pack = ReadTotalOverChargeParameters(BMSInstance.Adr);//总压过压充电
            taskManger.Transfer_Enqueue(pack);

            pack = ReadChargeOverCurrentParameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadDisChargeOverCurrent1Parameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadDisChargeOverCurrent2Parameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadFullParametersAndBatteryAlarm(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadBatteryHighTemperatureParameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadBatteryLowTemperatureParameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadShortCircuitDelayParameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = GetEqualizationParameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadSingleHibernateParameter(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadMOSFETHighTemperatureParameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);

            pack = ReadAmbientTemperatureParameters(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);
            // The sixteenth read is GetSpecialPara, addressed by BMSInstance.Adr like the other
            // reads.
            pack = GetSpecialPara(BMSInstance.Adr);
            taskManger.Transfer_Enqueue(pack);
        }

        public override SendPack GetProtocolSerials(byte adr)
        {
            // Builds a command-0 request with an empty payload, so the frame holds only what
            // GenCommand adds around the address and command.
            SendPack result = new SendPack();
            byte cmd = 0x0;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }

        public override SendPack GetProtocolNames(LanguageTypeEnum language, ProtocolTypeEnum protocolType, byte adr, int start, int end)
        {
            // Ignores language, protocolType, start and end, and returns the same command-0,
            // empty-payload frame as GetProtocolSerials.
            SendPack result = new SendPack();
            byte cmd = 0x0;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }

        public override SendPack GetSpecialPara(byte adr)
        {
            // Requests the special parameters with command 0xE9 and no payload.
            SendPack result = new SendPack();
            byte cmd = 0xE9;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }
  

        #endregion
        public override SendPack SetMileage(BMS Instance)
        {
            //构造数据
            SendPack result = new SendPack();
            // Payload layout: bytes 0–7 are four voltage-style values scaled by 1000, bytes 8–11
            // two config values unscaled, bytes 12–25 seven temperatures stored as (value + 273) ×
            // 10, each as a high byte then a low byte.
            byte cmd = 0xE8;
            byte[] data = new byte[26];
            // Reads FormCfg1 entries in the order 0, 2, 1, 3, not by index. Example: "3.65" gives
            // 3650 = 0x0E42, so data[0] = 0x0E and data[1] = 0x42, since the byte cast keeps only
            // the low 8 bits. double.Parse throws on text it cannot parse, and the whole pack is
            // lost.
            data[0] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningRecoveryValue)*1000) >> 8);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningRecoveryValue)*1000));
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningRecoveryValue)*1000) >> 8);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningRecoveryValue)*1000));
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningRecoveryValue)*1000) >> 8);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningRecoveryValue)*1000));
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningRecoveryValue)*1000) >> 8);
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningRecoveryValue)*1000));
            // Not scaled: the parsed double is truncated to an int, so "12.9" is sent as 12
            // (0x000C).
            data[8] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[3].NewValue)) >> 8);
            data[9] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[3].NewValue)));
            data[10] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[6].NewValue)) >> 8);
            data[11] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[6].NewValue)));
            // The temperature is offset by 273 and scaled by 10 before truncation. Example: "25"
            // gives (25 + 273) × 10 = 2980 = 0x0BA4, so data[12] = 0x0B and data[13] = 0xA4.
            // FormCfg2 is read in the order 4, 0, 2, 1, 3, 5, 6.
            data[12] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].WarnningRecoveryValue) + 273) * 10)) >> 8);
            data[13] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].WarnningRecoveryValue) + 273) * 10)));
            data[14] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].WarnningRecoveryValue) + 273) * 10)) >> 8);
            data[15] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].WarnningRecoveryValue) + 273) * 10)));
            data[16] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].WarnningRecoveryValue) + 273) * 10)) >> 8);
            data[17] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].WarnningRecoveryValue) + 273) * 10)));
            data[18] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].WarnningRecoveryValue) + 273) * 10)) >> 8);
            data[19] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].WarnningRecoveryValue) + 273) * 10)));
            data[20] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].WarnningRecoveryValue) + 273) * 10)) >> 8);
            data[21] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].WarnningRecoveryValue) + 273) * 10)));
            data[22] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].WarnningRecoveryValue) + 273) * 10)) >> 8);
            data[23] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].WarnningRecoveryValue) + 273) * 10)));
            data[24] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].WarnningRecoveryValue) + 273) * 10)) >> 8);
            data[25] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].WarnningRecoveryValue) + 273) * 10)));
            //生成命令
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            result.command = command;
            result.cmd = cmd;
            return result;
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            // No request is built for this protocol; the method returns null instead of a pack.
            return null;
        }
    }
}
