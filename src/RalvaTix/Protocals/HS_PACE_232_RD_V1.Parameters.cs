/*
 * Builds the outgoing frames of one RS-232 battery-management protocol for writing and reading
 * protection settings, and lists the settings groups a user edits. Each Set method reads values
 * from a BMS instance's configuration collections and packs them into a payload of enable flags,
 * big-endian 16-bit pairs and single bytes. It then hands payload, device address and command code
 * to GenCommand, and stores the returned frame and the code in a SendPack. Each Read method sends
 * only its code with an empty payload. Scaling is fixed per kind: voltages ×1000, temperatures
 * +273 then ×10, currents as whole numbers, delays divided by 100 or 25. GenSettingPack builds
 * groups in the same positions the current setters read from BmsCfgs.
 */
namespace RalvaTix.Protocals
{
    using RalvaTix.Abstract;
    using RalvaTix.Interface;
    using RalvaTix.Model;
    using RalvaTix.Model.Monitoring;
    using RalvaTix.Model.Setting;
    using System;
    using System.Collections.ObjectModel;
    using System.Text;

    public partial class HS_PACE_232_RD_V1 : RS232Protocal
    {
        /// <summary>
        /// Sends the product text from SystemCfgs[7].Configs[0] as command 0xC3 in a fixed 20-byte
        /// ASCII payload.
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmdType = 0xC3;
            var productinfo = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            // The buffer starts zero-filled, so short text is padded: "AB12" yields 4 text bytes
            // followed by 16 zero bytes.
            byte[] new_command_data = new byte[20];
            // ASCII encoding turns any character outside 0–127 into '?', and a null string makes
            // GetBytes throw ArgumentNullException.
            var sendbuff = Encoding.ASCII.GetBytes(productinfo);
            // Math.Min keeps the copy within 20 bytes, so a 25-character string loses its last 5
            // characters instead of overrunning the buffer.
            Array.Copy(sendbuff, 0, new_command_data, 0, Math.Min(sendbuff.Length, new_command_data.Length));
            // GenCommand combines payload, device address and command code into the frame the
            // caller transmits.
            byte[] new_command = GenCommand(new_command_data, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        /// <summary>
        /// Same layout as SetBMSProductInformation, but takes the text from Configs[1] and uses
        /// command 0xC4.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmdType = 0xC4;
            var productinfo = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] new_command_data = new byte[20];
            var sendbuff = Encoding.ASCII.GetBytes(productinfo);
            Array.Copy(sendbuff, 0, new_command_data, 0, Math.Min(sendbuff.Length, new_command_data.Length));
            byte[] new_command = GenCommand(new_command_data, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // D0:设置单体过压保护参数
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // Payload for 0xD0 is 8 bytes from FormCfg1[0]: enable flag, then warning, protect and
            // recovery values each as a big-endian 16-bit count of thousandths, then one delay
            // byte.
            SendPack sp = new SendPack();
            byte cmdType = 0xD0;
            byte[] cfg = new byte[8];
            cfg[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0x01 : 0x00);
            // The text is parsed with the current culture, scaled by 1000 and truncated to int,
            // and the shift takes the high byte; 3.65 gives 3650 = 0x0E42, so cfg[1] = 0x0E and
            // cfg[2] = 0x42. A non-numeric string makes double.Parse throw, and no frame is built.
            cfg[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            // Casting to byte keeps only the low 8 bits, so only the lower 16 bits of the scaled
            // value reach the wire and a value of 65536 or more wraps.
            cfg[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            cfg[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            cfg[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            cfg[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            cfg[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // The delay is divided by 100 and truncated: 1000 becomes 10, 150 becomes 1, and 25600
            // or more wraps in the single byte.
            cfg[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        /// <summary>
        /// Read request for the D0 block: command 0xD1 with an empty payload, addressed by adr
        /// alone.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmdType = 0xD1;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // D2:设置单体过放电保护参数
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Same 8-byte layout and ×1000 scaling as SetSingleOverChargeParameters, taken from
            // FormCfg1[1] and sent as 0xD2.
            SendPack sp = new SendPack();
            byte cmdType = 0xD2;
            byte[] cfg = new byte[8];
            cfg[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0x01 : 0x00);
            cfg[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            cfg[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            cfg[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            cfg[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            cfg[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            cfg[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            cfg[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }



        /// <summary>
        /// Empty-payload read 0xD3, one above its setter's code, as in the other D0–E7 pairs.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmdType = 0xD3;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // D4:设置组合过压保护参数
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {

            // Same 8-byte layout from FormCfg1[2], sent as 0xD4; with the ×1000 scale, two bytes
            // hold at most 65.535, so 54 sends 54000 while 70 would wrap.
            SendPack sp = new SendPack();
            byte cmdType = 0xD4;
            byte[] cfg = new byte[8];
            cfg[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0x01 : 0x00);
            cfg[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            cfg[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            cfg[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            cfg[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            cfg[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            cfg[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            cfg[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            // Reads the D4 block with command 0xD5.
            SendPack sp = new SendPack();
            byte cmdType = 0xD5;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // D6:设置组合过放电保护参数
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {

            // FormCfg1[3] packed as 0xD6 in the same layout; FormCfg1 positions 0 to 3 feed D0,
            // D2, D4 and D6 in turn.
            SendPack sp = new SendPack();
            byte cmdType = 0xD6;
            byte[] cfg = new byte[8];
            cfg[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0x01 : 0x00);
            cfg[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            cfg[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            cfg[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            cfg[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            cfg[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            cfg[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            cfg[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            // Reads the D6 block with 0xD7.
            SendPack sp = new SendPack();
            byte cmdType = 0xD7;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // D8:设置充电过流保护参数
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // 6-byte payload for 0xD8 from BmsCfgs[0]: group enable flag, two unscaled 16-bit
            // values from Configs[0] and Configs[1], and Configs[2] divided by 100 into one byte.
            // Position 0 matches the charge-current group that GenSettingPack adds first.
            SendPack sp = new SendPack();
            byte cmdType = 0xD8;
            byte[] cfg = new byte[6];
            cfg[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 0x01 : 0x00);
            // Currents go out as whole numbers; the cast to int drops the fraction, so 120.7 sends
            // 120 = 0x0078, giving cfg[1] = 0x00 and cfg[2] = 0x78.
            cfg[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            cfg[2] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            cfg[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            cfg[4] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            // Truncating division by 100: 2000 becomes 20 and 550 becomes 5.
            cfg[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            // Reads the D8 block with 0xD9.
            SendPack sp = new SendPack();
            byte cmdType = 0xD9;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // DA:设置一级放电过流保护参数
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {

            // Same 6-byte layout as the charge setter, but from BmsCfgs[2] and sent as 0xDA;
            // Configs[0..2] are the first three entries of the third group GenSettingPack builds.
            SendPack sp = new SendPack();
            byte cmdType = 0xDA;
            byte[] cfg = new byte[6];
            cfg[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 0x01 : 0x00);
            cfg[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            cfg[2] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            cfg[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            cfg[4] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            cfg[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            // Reads the DA block with 0xDB.
            SendPack sp = new SendPack();
            byte cmdType = 0xDB;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // DC:设置电池高温保护参数
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // 13-byte payload for 0xDC: the enable flag of FormCfg2[0], then warning, protect and
            // recovery of FormCfg2[0] and then of FormCfg2[2], as six big-endian 16-bit values.
            // FormCfg2[2]'s own IsEnable is not read.
            SendPack sp = new SendPack();
            byte cmdType = 0xDC;
            // Each temperature is offset by 273 and scaled by 10: 45 becomes (45+273)×10 = 3180 =
            // 0x0C6C, sent as 0x0C, 0x6C, and −20 becomes 2530. Fractions are truncated, so 45.37
            // gives 3183.
            byte[] cfg = new byte[] { 
            (byte)(Instance.FormCfg2[0].IsEnable ? 0x01 : 0x00), (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) };
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            // Reads the DC block with 0xDD.
            SendPack sp = new SendPack();
            byte cmdType = 0xDD;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // DE:设置电池低温保护参数
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Counterpart of the high-temperature setter for 0xDE, taking FormCfg2[1] with its
            // enable flag and then FormCfg2[3].
            SendPack sp = new SendPack();
            byte cmdType = 0xDE;
            // The initializer order is the wire order; swapping the FormCfg2[1] and FormCfg2[3]
            // triples would change which value the device gets in each slot.
            byte[] cfg = new byte[] { 
            (byte)(Instance.FormCfg2[1].IsEnable ? 0x01 : 0x00), (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) };
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            // Reads the DE block with 0xDF.
            SendPack sp = new SendPack();
            byte cmdType = 0xDF;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // E0:设置MOSFET高温保护参数
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {

            // 7-byte payload for 0xE0: FormCfg2[4]'s enable flag and its three temperatures in the
            // same +273, ×10 encoding, with no second triple.
            SendPack sp = new SendPack();
            byte cmdType = 0xE0;
            byte[] cfg = new byte[] { 
            (byte)(Instance.FormCfg2[4].IsEnable ? 0x01 : 0x00), (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) };
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            // Reads the E0 block with 0xE1.
            SendPack sp = new SendPack();
            byte cmdType = 0xE1;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // E2:设置二级放电过流保护参数
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // 3-byte payload for 0xE2 with no enable flag: BmsCfgs[2].Configs[3] as a whole-number
            // 16-bit value and Configs[4] as one delay byte.
            SendPack sp = new SendPack();
            byte cmdType = 0xE2;
            byte[] cfg = new byte[3];
            cfg[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            cfg[1] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            // This delay is divided by 25, not 100: 200 becomes 8, 110 becomes 4 after truncation,
            // and 6400 or more wraps.
            cfg[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            // Reads the E2 block with 0xE3.
            SendPack sp = new SendPack();
            byte cmdType = 0xE3;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // E4:设置短路保护延时
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            // Single-byte payload for 0xE4 from BmsCfgs[2].Configs[5], the last entry of the third
            // group.
            SendPack sp = new SendPack();
            byte cmdType = 0xE4;
            // Divided by 25 and truncated: 300 gives 12 and 130 gives 5.
            byte[] cfg = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25)) };
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            // Reads the E4 value with 0xE5.
            SendPack sp = new SendPack();
            byte cmdType = 0xE5;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // E6:设置环境温度保护参数
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // 13 bytes for 0xE6 in the high-temperature layout, but the enable flag and first
            // triple come from FormCfg2[6] and the second triple from FormCfg2[5], the reverse of
            // the ascending index order that 0xDC and 0xDE use.
            SendPack sp = new SendPack();
            byte cmdType = 0xE6;
            byte[] cfg = new byte[] { 
            (byte)(Instance.FormCfg2[6].IsEnable ? 0x01 : 0x00), (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10), (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8), (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) };
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            // Reads the E6 block with 0xE7.
            SendPack sp = new SendPack();
            byte cmdType = 0xE7;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        // 63：设置并机逆变器协议
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            // Two-byte payload for 0x63: the ProtocolSerial of the selected CAN protocol, then
            // that of the selected RS-485 protocol.
            SendPack sp = new SendPack();
            byte cmdType = 0x63;
            byte[] cfg = new byte[2];
            // ProtocolSetting.CanProtocol is used as a position in CANProtocolList, so it must be
            // a valid index into that list.
            cfg[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            // Same positional lookup for the RS-485 choice, which must be a valid index into
            // RS485ProtocolList.
            cfg[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] new_command = GenCommand(cfg, Instance.Adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        public override SendPack ReadInverterProtocal(byte adr)
        {
            // Reading the protocol pair uses 0x62, one below the setter's 0x63, unlike the D0–E7
            // pairs where the read code is one above.
            SendPack sp = new SendPack();
            byte cmdType = 0x62;
            byte[] new_command = GenCommand(new byte[0], adr, cmdType);
            sp.command = new_command;
            sp.cmd = cmdType;
            return sp;
        }

        //设置BMS的保护参数
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // Each call builds a fresh collection of five groups, and titles are looked up in the
            // current resources, so they follow the language active at call time.
            var result = new ObservableCollection<BMSSettingPack>();
            // First group, charge current: three entries at Configs[0..2], the positions
            // SetChargeOverCurrentParameters reads from BmsCfgs[0].
            var bp1 = new BMSSettingPack();
            bp1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            bp1.IsEnable = true;
            bp1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            bp1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            bp1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            result.Add(bp1);

            // Second group sets CanSetEnable to false; none of the setters here read its three
            // entries.
            var bp2 = new BMSSettingPack();
            bp2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            bp2.IsEnable = true;
            bp2.CanSetEnable = false;
            bp2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            bp2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            bp2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            result.Add(bp2);

            // Third group holds six entries: SetDisChargeOverCurrent1Parameters reads
            // Configs[0..2], SetDisChargeOverCurrent2Parameters reads Configs[3] and [4], and
            // SetShortCircuitDelayParameters reads Configs[5], all through BmsCfgs[2]. Inserting
            // or reordering entries here would shift what those commands send.
            var bp3 = new BMSSettingPack();
            bp3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            bp3.IsEnable = true;
            bp3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            bp3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            bp3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            bp3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            bp3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            bp3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            result.Add(bp3);

            // Fourth group also sets CanSetEnable to false and mixes entries created with and
            // without the trailing true argument.
            var bp4 = new BMSSettingPack();
            bp4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            bp4.IsEnable = true;
            bp4.CanSetEnable = false;
            bp4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            bp4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            bp4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            bp4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            result.Add(bp4);

            // Fifth group sets CanSetEnable to true explicitly, and its three entries all pass the
            // same numeric arguments, −999 and 999.
            var bp5 = new BMSSettingPack();
            bp5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TempDiffSetting");
            bp5.IsEnable = true;
            bp5.CanSetEnable = true;
            bp5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_TempDiffWarning"), 0, -999, 999));
            bp5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_TempDiffProtect"), 0, -999, 999));
            bp5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_TempDiffProtectRec"), 0, -999, 999));
            result.Add(bp5);
            // Groups come back in the order they were added, at positions 0 to 4.
            return result;

        }
    }
}
