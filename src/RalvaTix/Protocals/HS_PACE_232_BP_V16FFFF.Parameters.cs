/*
 * Builds the outgoing RS232 frames that read and write protection thresholds on a BMS, and the
 * setting lists that those frames take their values from. The threshold Set methods read text
 * values from the instance's FormCfg1, FormCfg2 or BmsCfgs entries by position. They parse the
 * values as doubles, scale them to integers and pack them high byte first into a payload. They
 * then pass the payload, the device address and a one-byte command code to GenCommand, and keep
 * the code in the returned SendPack. Each Read method sends its paired command with an empty
 * payload. GenSettingPack and GenFormSetting1 build their lists in a fixed order, so when those
 * lists back the instance, reordering entries changes which value lands in which frame.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System.Windows;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// BP+V16版本BMS232项目通信协议
    /// </summary>
    public partial class HS_PACE_232_BP_V16FFFF : RS232Protocal
    {
        /// <summary>
        /// Builds command 208 from FormCfg1[0]. Byte 0 is the enable flag. Bytes 1-6 hold the
        /// warning, protect and recovery values, each multiplied by 1000, truncated to int and
        /// split into high then low byte. Byte 7 is the delay divided by 100. For example, a
        /// warning of 3.5 becomes 3500 = 0x0DAC and is sent as 0x0D, 0xAC; a delay of 2000 becomes
        /// 20.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 208;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0X01 : 0X00);
            // double.Parse follows the current culture's decimal separator and throws on null or
            // unreadable text. The (int) cast truncates toward zero, so fractions below one
            // thousandth are dropped rather than rounded.
            data[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000)) >> 8);
            // The byte cast keeps only the low 8 bits, which is what makes this the low half of
            // the pair written just above.
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            data[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            data[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // The delay is sent as a single byte, so only values below 25600 survive the division
            // by 100 intact. The form limits of 1000 to 5000 give bytes 10 to 50.
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            // GenCommand takes the payload, the target address and the command code. The code is
            // also stored in cmd, and the unframed payload in PACKCOMMAND.
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        /// <summary>
        /// Read requests carry a zero-length payload. Only the address and command 209, one above
        /// the write code 208, go to GenCommand.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 209;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Uses the same eight-byte layout as command 208, but reads FormCfg1[1] and sends command
        /// 210. With the form range of 2 to 3.5, the scaled values fall between 2000 and 3500.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 210;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0X01 : 0X00);
            data[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000)) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            data[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            data[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 211;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Reads FormCfg1[2] and sends command 212. The form allows up to 65, which gives 65000 =
        /// 0xFDE8 and still fits in two bytes; anything above 65.535 would lose its upper bits.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 212;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0X01 : 0X00);
            data[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000)) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            data[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            data[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 213;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Reads FormCfg1[3] and sends command 214, using the same
        /// enable/warning/protect/recovery/delay layout as the other FormCfg1 frames.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 214;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0X01 : 0X00);
            data[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000)) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            data[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            data[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 215;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Builds command 216 from the first BmsCfgs pack. Byte 0 is the enable flag. Configs[0]
        /// and Configs[1] are sent unscaled as 16-bit high/low pairs, and Configs[2] is divided by
        /// 100 into one byte. For example, 150 goes out as 0x00, 0x96, and 10000 goes out as 100.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 216;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 0X01 : 0X00);
            // Casting to int before shifting drops any fractional part of the typed value.
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            data[2] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            data[4] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Command 217 reads back the values that 216 writes, using an empty payload.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 217;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Reads BmsCfgs[2], the discharge pack, using its first three configs. Configs[3] to
        /// Configs[5] of the same pack feed commands 226 and 228.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 218;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 0X01 : 0X00);
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            data[2] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            data[4] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            // The delay byte uses the same divide-by-100 rule as command 216, so 500 becomes 5 and
            // 10000 becomes 100.
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 219;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Command 220 carries two threshold triples in 13 bytes: FormCfg2[0] in bytes 1-6 and
        /// FormCfg2[2] in bytes 7-12. Only FormCfg2[0]'s enable flag is sent, in byte 0. Each
        /// temperature has 273 added and is then multiplied by 10, so 45 becomes 3180 = 0x0C6C and
        /// -20 becomes 2530 = 0x09E2.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 220;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 0X01 : 0X00);
            // The +273 offset keeps any input down to -273 non-negative before the shift. This
            // frame has no delay byte.
            data[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);
            data[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);
            data[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);
            // The second triple starts at byte 7 and has no enable flag of its own.
            data[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10)) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);
            data[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10)) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);
            data[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 221;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Uses the same 13-byte layout as command 220, but pairs FormCfg2[1] with FormCfg2[3]. A
        /// threshold of -10 encodes as 2630 = 0x0A46.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 222;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 0X01 : 0X00);
            data[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);
            data[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);
            data[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);
            data[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10)) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);
            data[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10)) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);
            data[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 223;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Carries only one triple: FormCfg2[4] with its enable flag, giving a 7-byte payload with
        /// the same +273, ×10 encoding.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 224;
            byte[] data = new byte[7];
            data[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 0X01 : 0X00);
            data[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);
            data[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);
            data[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 225;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Has no enable byte. Configs[3] of the discharge pack goes out unscaled as a 16-bit pair,
        /// and Configs[4] is divided by 25. A value that is not a multiple of 25, such as 130,
        /// truncates to 5.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 226;
            byte[] data = new byte[3];
            data[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            data[1] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            // Divides by 25 here, not by 100 as the other delay bytes do, so 2000 becomes 80 and
            // 100 becomes 4.
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 227;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 228;
            // The single payload byte is Configs[5] of the discharge pack divided by 25. For
            // example, 500 gives 20, and every value from 100 to 124 gives 4.
            byte[] data = new byte[] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 229;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Pairs FormCfg2[6], in bytes 0-6 with its enable flag, with FormCfg2[5] in bytes 7-12.
        /// The higher index comes first here, unlike in the high- and low-temperature frames.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 230;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 0X01 : 0X00);
            data[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);
            data[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);
            data[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);
            data[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10)) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);
            data[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10)) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);
            data[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 231;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Sends two selector bytes: the ProtocolSerial of the CAN entry and of the RS485 entry
        /// chosen by the instance's ProtocolSetting. Those settings are used directly as list
        /// indexes, so they must lie inside CANProtocolList and RS485ProtocolList or the indexer
        /// throws.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Here the write code 99 is one above the read code 98. This is the reverse of the
            // 208-231 pairs, where the write code is even and the read code follows it.
            byte PackCommand = 099;
            byte[] data = new byte[2];
            data[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            data[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            sendPack.command = GenCommand(data, Instance.Adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte PackCommand = 098;
            sendPack.command = GenCommand(new byte[] { }, adr, PackCommand);
            sendPack.cmd = PackCommand;
            return sendPack;
        }

        /// <summary>
        /// Builds four setting packs in a fixed order. When this list backs BmsCfgs, pack 0 feeds
        /// command 216 and pack 2 feeds commands 218, 226 and 228. Moving a pack or an entry
        /// therefore changes which value each of those frames sends.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> bmsCfgs = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack packcfg = new BMSSettingPack
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent"),
                IsEnable = true
            };
            // Entries 0 and 1 of this pack are sent unscaled by SetChargeOverCurrentParameters,
            // while entry 2 is divided by 100 before sending.
            packcfg.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            packcfg.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            packcfg.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            bmsCfgs.Add(packcfg);
            // CanSetEnable is false on this pack and on pack 3, while packs 0 and 2 leave it at
            // its default.
            BMSSettingPack packcfg1 = new BMSSettingPack
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter"),
                IsEnable = true,
                CanSetEnable = false
            };
            packcfg1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            packcfg1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            packcfg1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            bmsCfgs.Add(packcfg1);
            BMSSettingPack packcfg2 = new BMSSettingPack
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent"),
                IsEnable = true
            };
            // The entry order here matters: Configs[0] to Configs[2] go into command 218,
            // Configs[3] and Configs[4] into command 226, and Configs[5] into command 228.
            packcfg2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            packcfg2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            packcfg2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // Entries 4 and 5 after this line are divided by 25 on the wire, while entry 2 above
            // is divided by 100.
            packcfg2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            packcfg2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            packcfg2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            bmsCfgs.Add(packcfg2);
            BMSSettingPack packcfg3 = new BMSSettingPack
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting"),
                IsEnable = true,
                CanSetEnable = false
            };
            packcfg3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            packcfg3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            packcfg3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            packcfg3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            bmsCfgs.Add(packcfg3);
            return bmsCfgs;
        }

        /// <summary>
        /// Returns four form configs whose positions 0-3 match FormCfg1[0] to FormCfg1[3] in the
        /// over-charge and over-discharge Set methods. Under those methods' scaling, the largest
        /// limits here encode as 4500 and 65000, both within 16 bits. The delays of 1000 to 5000
        /// divide to 10 to 50.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> bmscfgs = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 cfg1 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge"),
                MinWarnning = 2.5,
                MaxWarnning = 4.5,
                MinProtect = 2.5,
                MaxProtect = 4.5,
                MinProtectRecovery = 2.5,
                MaxProtectRecovery = 4.5,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000
            };
            bmscfgs.Add(cfg1);
            BMSFormConfig1 cfg2 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge"),
                MinWarnning = 2,
                MaxWarnning = 3.5,
                MinProtect = 2,
                MaxProtect = 3.5,
                CheckMethod = true,
                MinProtectRecovery = 2,
                MaxProtectRecovery = 3.5,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000
            };
            bmscfgs.Add(cfg2);
            // With limits of 20 to 65, this entry produces the largest scaled values in the file:
            // 65 × 1000 = 65000, just under the 16-bit ceiling of 65535.
            BMSFormConfig1 cfg3 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge"),
                MinWarnning = 20,
                MaxWarnning = 65,
                MinProtect = 20,
                MaxProtect = 65,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 65,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000
            };
            bmscfgs.Add(cfg3);
            // As the last entry, this sits at index 3, which SetTotalOverDisChargeParameters reads
            // as FormCfg1[3].
            BMSFormConfig1 cfg4 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge"),
                MinWarnning = 15,
                MaxWarnning = 50,
                MinProtect = 15,
                CheckMethod = true,
                MaxProtect = 50,
                MinProtectRecovery = 15,
                MaxProtectRecovery = 50,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000
            };
            bmscfgs.Add(cfg4);
            return bmscfgs;
        }
    }
}
