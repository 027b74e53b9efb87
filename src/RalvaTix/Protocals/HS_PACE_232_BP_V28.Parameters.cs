/*
 * Builds the request frames that read and write a BMS's product text, protection thresholds and
 * inverter protocol choice, and creates the default setting groups and threshold forms. Most Set
 * methods read strings from the BMS object's config collections by fixed index, parse them as
 * doubles, scale them to integers and pack them high byte first into a payload. The payload, the
 * device address and a one-byte type code then go to GenCommand. Each Read method passes its own
 * code with an empty payload. Every method returns a SendPack holding the built command and the
 * type code. GenSettingPack and GenFormSetting1 add entries in an order that lines up with the
 * fixed indexes the Set methods read.
 */
using log4net;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V28 : RS232Protocal
    {
        /// <summary>
        /// 设置BMS产品信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            // Type code 0xC3 carries the text from the first config of SystemCfgs[7]. The PACK
            // variant below uses 0xC4 and the second config of the same group.
            SendPack sendPack = new SendPack();
            byte typecode = 0xC3;
            string info = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] bytes = new byte[20];
            byte[] send_conntent = System.Text.Encoding.ASCII.GetBytes(info);
            // The text is copied into a fixed 20-byte field, so a shorter string is padded with
            // zero bytes up to 20. A string longer than 20 bytes is cut to its first 20 bytes,
            // and a null string makes GetBytes throw. Characters outside ASCII are sent as '?'.
            Array.Copy(send_conntent, 0, bytes, 0, Math.Min(send_conntent.Length, bytes.Length));
            // GenCommand always gets the whole 20-byte field, even for short text, so this payload
            // has a fixed length.
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            // Every method here returns the type code in cmd next to the frame from GenCommand,
            // filling both fields the same way.
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 设置PACK产品信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xC4;
            // Only the config index and the type code differ from SetBMSProductInformation.
            string info = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] bytes = new byte[20];
            byte[] send_conntent = System.Text.Encoding.ASCII.GetBytes(info);
            // This uses the same 20-byte zero-padded layout as the BMS product information. Text
            // over 20 bytes is cut short.
            Array.Copy(send_conntent, 0, bytes, 0, Math.Min(send_conntent.Length, bytes.Length));
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// Packs FormCfg1[0] into 8 bytes: an enable flag (1 or 0), then the warning, protect and
        /// recovery values, each times 1000 and split high byte first, then the delay divided by
        /// 100. For example, a warning of "4.2" gives 4200 = 0x1068, so bytes[1] = 0x10 and
        /// bytes[2] = 0x68.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xD0;
            byte[] bytes = new byte[8];
            bytes[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            // The (int) cast truncates toward zero, so digits past the third decimal are dropped,
            // not rounded. Each (byte) cast keeps only the low 8 bits. double.Parse uses the
            // current culture and throws on null or non-numeric text, so one bad field stops the
            // whole command from being built.
            bytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8); ;
            bytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            bytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8); ;
            bytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            bytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            bytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // The delay is sent in units of 100: 2000 becomes 20, and 2050 also becomes 20 after
            // truncation. The 1000 to 5000 limits set in GenFormSetting1 map to 10 to 50, which
            // fits in the byte.
            bytes[7] = (byte)(int)((double.Parse(Instance.FormCfg1[0].ProtectionDelayValue)) / 100);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Read requests carry no payload, only the address and the read code. For these parameters
        /// the read code is the matching set code plus one (0xD0 to 0xD1).
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xD1;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 发送单体放电保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Same 8-byte layout as SetSingleOverChargeParameters, read from FormCfg1[1], the
            // second entry GenFormSetting1 adds.
            SendPack sendPack = new SendPack();
            byte typecode = 0xD2;
            byte[] bytes = new byte[8];
            bytes[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8); ;
            bytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            bytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8); ;
            bytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            bytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            bytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            bytes[7] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectionDelayValue)) / 100);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xD2.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xD3;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 发送总压过充保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            // FormCfg1[2] gets the same times-1000 scaling. At the top of its 20 to 65 form range,
            // 65 becomes 65000 = 0xFDE8, which still fits the two bytes. Values must stay at or
            // below 65.535, or only the low 16 bits reach the payload.
            SendPack sendPack = new SendPack();
            byte typecode = 0xD4;
            byte[] bytes = new byte[8];
            bytes[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8); ;
            bytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            bytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8); ;
            bytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            bytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            bytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            bytes[7] = (byte)(int)((double.Parse(Instance.FormCfg1[2].ProtectionDelayValue)) / 100);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xD4.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xD5;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 发送总压过放保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            // FormCfg1[3] in the same layout; its 15 to 50 form range gives 15000 to 50000 after
            // scaling, inside 16 bits.
            SendPack sendPack = new SendPack();
            byte typecode = 0xD6;
            byte[] bytes = new byte[8];
            bytes[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8); ;
            bytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            bytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8); ;
            bytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            bytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            bytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            bytes[7] = (byte)(int)((double.Parse(Instance.FormCfg1[3].ProtectionDelayValue)) / 100);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xD6.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xD7;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 发送充电过流保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // Current values are not scaled. The parsed number is truncated to an integer and sent
            // as two bytes, high first, so 150.7 becomes 150 = 0x0096, giving 0x00 then 0x96. The
            // 6 bytes are an enable flag, Configs[0], Configs[1] and the delay / 100, all from
            // BmsCfgs[0], whose configs are added in that order by the first group in
            // GenSettingPack.
            SendPack sendPack = new SendPack();
            byte typecode = 0xD8;
            byte[] bytes = new byte[6];
            bytes[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            bytes[2] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            bytes[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            bytes[4] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            // The delay is divided by 100 and truncated, so 1500 gives 15. Values of 25600 or more
            // no longer fit the byte.
            bytes[5] = (byte)(int)((double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)) / 100);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }


        /// <summary>
        /// Empty-payload read paired with set code 0xD8.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xD9;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 发送放电过流1保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // Uses BmsCfgs[2], the discharge-current group, but only its first three configs.
            // Configs[3] and [4] go out with 0xE2 and Configs[5] with 0xE4, so the group's six
            // configs are spread over three commands.
            SendPack sendPack = new SendPack();
            byte typecode = 0xDA;
            byte[] bytes = new byte[6];
            bytes[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            bytes[2] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            bytes[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            bytes[4] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            bytes[5] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue)) / 100);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }


        /// <summary>
        /// Empty-payload read paired with set code 0xDA.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xDB;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 电池高温保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // Temperatures are sent as the parsed value plus 273, times 10, in two bytes. For
            // example, 45 gives (45 + 273) × 10 = 3180 = 0x0C6C, sent as 0x0C then 0x6C, and -20
            // gives 2530. The 13 bytes are the enable flag of FormCfg2[0], its warning, protect
            // and recovery values, then the same three values of FormCfg2[2]. The IsEnable of
            // FormCfg2[2] is not sent.
            SendPack sendPack = new SendPack();
            byte typecode = 0xDC;
            byte[] bytes = new byte[13];
            bytes[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            // The multiplication happens before the cast, so one decimal place is kept: 45.67
            // gives 3186.7, truncated to 3186.
            bytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            bytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);
            bytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            bytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);
            bytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            bytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);
            // Bytes 7 to 12 come from FormCfg2[2], packed in the same order as bytes 1 to 6.
            bytes[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            bytes[8] = (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);
            bytes[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            bytes[10] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);
            bytes[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            bytes[12] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xDC.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xDD;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 电池低温保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Mirrors the high-temperature layout: FormCfg2[1] supplies the enable flag and the
            // first three values, and FormCfg2[3] the last three.
            SendPack sendPack = new SendPack();
            byte typecode = 0xDE;
            byte[] bytes = new byte[13];
            bytes[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            bytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);
            bytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            bytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);
            bytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            bytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);
            bytes[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            bytes[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);
            bytes[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            bytes[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);
            bytes[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            bytes[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xDE.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xDF;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// MOSFET高温保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            // Only one entry, FormCfg2[4], is sent, so the payload is 7 bytes: the enable flag
            // plus three 16-bit temperatures in the same plus-273, times-10 form.
            SendPack sendPack = new SendPack();
            byte typecode = 0xE0;
            byte[] bytes = new byte[7];
            bytes[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            bytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);
            bytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            bytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);
            bytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            bytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xE0.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xE1;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 放电过流2保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // There is no enable byte here. The 3 bytes hold the current from Configs[3] as an
            // unscaled 16-bit integer, then the delay from Configs[4] in units of 25, so 1000
            // gives 40 and 2000 gives 80.
            SendPack sendPack = new SendPack();
            byte typecode = 0xE2;
            byte[] bytes = new byte[3];
            bytes[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            bytes[1] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            // Truncation applies: 110 / 25 = 4.4 gives 4, so a delay between multiples of 25 is
            // rounded down.
            bytes[2] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue)) / 25);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xE2.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xE3;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 短路保护延时设置
        /// </summary>
        /// <param name="Instance"></param>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xE4;
            // A one-byte payload: Configs[5] divided by 25, so 100 gives 4 and 500 gives 20.
            // Values up to 6399 fit the byte; from 6400 on, only the low 8 bits are kept.
            byte[] bytes = new byte[] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xE4.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xE5;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 环境温度保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xE6;
            byte[] bytes = new byte[13];
            // The entry order is reversed compared with the indexes. FormCfg2[6] supplies the
            // enable flag and bytes 1 to 6, and FormCfg2[5] supplies bytes 7 to 12.
            bytes[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            bytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            bytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);
            bytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            bytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);
            bytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            bytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);
            bytes[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            bytes[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);
            bytes[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            bytes[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);
            bytes[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            bytes[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read paired with set code 0xE6.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0xE7;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// 设置逆变器协议
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            // Unlike the parameter commands, the inverter protocol uses 0x63 to set and the lower
            // code 0x62 to read.
            SendPack sendPack = new SendPack();
            byte typecode = 0x63;
            byte[] bytes = new byte[2];
            // ProtocolSetting.CanProtocol and RS485Protocol are used as list indexes. What is sent
            // is the ProtocolSerial of each selected entry, not the index, so the two bytes depend
            // on the contents of both lists.
            bytes[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            bytes[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] command = GenCommand(bytes, Instance.Adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }
        /// <summary>
        /// Empty-payload read for the inverter protocol pair.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte typecode = 0x62;
            byte[] bytes = new byte[0];
            byte[] command = GenCommand(bytes, adr, typecode);
            sendPack.command = command;
            sendPack.cmd = typecode;
            return sendPack;
        }

        /// <summary>
        /// Builds four setting groups in a fixed order. If BmsCfgs is filled from this list, the
        /// charge-current group lands at index 0 and the discharge-current group at index 2, the
        /// positions the Set methods read. Adding, removing or reordering groups or their configs
        /// would then change which value goes into which payload byte.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> dataSettingPacks = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack bMSSetting1 = new BMSSettingPack();
            bMSSetting1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            bMSSetting1.IsEnable = true;
            bMSSetting1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            bMSSetting1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // This delay is the Configs[2] that SetChargeOverCurrentParameters divides by 100.
            bMSSetting1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            dataSettingPacks.Add(bMSSetting1);

            BMSSettingPack bMSSetting2 = new BMSSettingPack();
            bMSSetting2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            bMSSetting2.IsEnable = true;
            // CanSetEnable is false for this group and the balance group, the two groups whose
            // IsEnable none of the Set methods above reads.
            bMSSetting2.CanSetEnable = false;
            bMSSetting2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            bMSSetting2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            bMSSetting2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            dataSettingPacks.Add(bMSSetting2);

            BMSSettingPack bMSSetting3 = new BMSSettingPack();
            bMSSetting3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            bMSSetting3.IsEnable = true;
            bMSSetting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            bMSSetting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            bMSSetting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // Configs 3 to 5 of this group go out separately: 3 and 4 through
            // SetDisChargeOverCurrent2Parameters, whose delay is divided by 25, and 5 through
            // SetShortCircuitDelayParameters.
            bMSSetting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            bMSSetting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            bMSSetting3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            dataSettingPacks.Add(bMSSetting3);

            BMSSettingPack bMSSetting4 = new BMSSettingPack();
            bMSSetting4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            bMSSetting4.IsEnable = true;
            bMSSetting4.CanSetEnable = false;
            bMSSetting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            bMSSetting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            bMSSetting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            bMSSetting4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            dataSettingPacks.Add(bMSSetting4);

            return dataSettingPacks;
        }

        /// <summary>
        /// Each entry's list position is the FormCfg1 index read by the four voltage Set methods: 0
        /// for 0xD0, 1 for 0xD2, 2 for 0xD4 and 3 for 0xD6.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> dataFormConfigs1 = new ObservableCollection<BMSFormConfig1>();

            BMSFormConfig1 singleOverCharge = new BMSFormConfig1();
            singleOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            singleOverCharge.MinWarnning = 2.5;
            singleOverCharge.MaxWarnning = 4.5;
            singleOverCharge.MinProtect = 2.5;
            singleOverCharge.MaxProtect = 4.5;
            singleOverCharge.MinProtectRecovery = 2.5;
            singleOverCharge.MaxProtectRecovery = 4.5;
            // Delay limits of 1000 to 5000, divided by 100, become the 10 to 50 sent in the last
            // payload byte.
            singleOverCharge.MinProtectDelay = 1000;
            singleOverCharge.MaxProtectDelay = 5000;
            dataFormConfigs1.Add(singleOverCharge);

            BMSFormConfig1 singleOverDisCharge = new BMSFormConfig1();
            singleOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            singleOverDisCharge.MinWarnning = 2;
            singleOverDisCharge.MaxWarnning = 3.5;
            singleOverDisCharge.MinProtect = 2;
            singleOverDisCharge.MaxProtect = 3.5;
            // CheckMethod is set only on the two over-discharge entries; the over-charge entries
            // leave it unset.
            singleOverDisCharge.CheckMethod = true;
            singleOverDisCharge.MinProtectRecovery = 2;
            singleOverDisCharge.MaxProtectRecovery = 3.5;
            singleOverDisCharge.MinProtectDelay = 1000;
            singleOverDisCharge.MaxProtectDelay = 5000;
            dataFormConfigs1.Add(singleOverDisCharge);

            BMSFormConfig1 totalOverCharge = new BMSFormConfig1();
            totalOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Total-voltage limits of 20 to 65, times 1000, give 20000 to 65000, inside the two
            // bytes each value gets.
            totalOverCharge.MinWarnning = 20;
            totalOverCharge.MaxWarnning = 65;
            totalOverCharge.MinProtect = 20;
            totalOverCharge.MaxProtect = 65;
            totalOverCharge.MinProtectRecovery = 20;
            totalOverCharge.MaxProtectRecovery = 65;
            totalOverCharge.MinProtectDelay = 1000;
            totalOverCharge.MaxProtectDelay = 5000;
            dataFormConfigs1.Add(totalOverCharge);

            BMSFormConfig1 totalOverDisCharge = new BMSFormConfig1();
            totalOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            totalOverDisCharge.MinWarnning = 15;
            totalOverDisCharge.MaxWarnning = 50;
            totalOverDisCharge.MinProtect = 15;
            totalOverDisCharge.CheckMethod = true;
            totalOverDisCharge.MaxProtect = 50;
            totalOverDisCharge.MinProtectRecovery = 15;
            totalOverDisCharge.MaxProtectRecovery = 50;
            totalOverDisCharge.MinProtectDelay = 1000;
            totalOverDisCharge.MaxProtectDelay = 5000;
            dataFormConfigs1.Add(totalOverDisCharge);

            return dataFormConfigs1;
        }
    }
}
