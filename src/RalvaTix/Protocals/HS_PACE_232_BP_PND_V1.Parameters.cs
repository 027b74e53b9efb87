/*
 * Builds the RS232 request frames that read and write a BMS's protection parameters, and supplies
 * the setting groups and form ranges that the parameter screens are filled from. Each Set method
 * takes text values from the BMS instance's FormCfg1, FormCfg2 or BmsCfgs, turns them into a
 * fixed-length payload of scaled integers, and passes payload, device address and command code to
 * GenCommand, whose result becomes SendPack.command. Each Read method sends its command code with
 * an empty payload. Most Set codes are even and their Read code is the next odd value, from
 * 0xD0/0xD1 to 0xE6/0xE7; the inverter protocol pair is the exception, set with 0xEC and read with
 * 0xEB. The Set methods pick values by list position, and that order matches the groups built by
 * GenSettingPack and GenFormSetting1.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;
using System;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 大功率-并联-PND
    /// </summary>
    public partial class HS_PACE_232_BP_PND_V1 : RS232Protocal
    {
        /// <inheritdoc />
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // Each request is one SendPack. command holds the framed bytes and cmd the bare
            // command code. Here PACKCOMMAND also keeps the unframed payload.
            var PACK = new SendPack();
            // 0xD0 writes the cell over-voltage group, and ReadSingleOverChargeParameters reads it
            // back with 0xD1.
            var cmd = (byte)0xD0;
            // The 8-byte layout is: byte 0 enable flag, bytes 1–6 the warning, protect and
            // recovery thresholds as big-endian 16-bit values, and byte 7 the delay.
            var COMMAND = new byte[8];
            //是否启用单体过压保护（0关闭，1开启）
            COMMAND[0] = Convert.ToByte(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            //告警阈值
            COMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            // Voltages are sent in thousandths. For example, 3.5 becomes 3500 = 0x0DAC, so the
            // line above writes 0x0D and this line writes 0xAC. The int cast drops any fraction,
            // and the byte cast keeps only the low 8 bits. double.Parse uses the current culture
            // and throws on null or non-numeric text, so one bad field stops the whole pack from
            // being built.
            COMMAND[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            //保护阈值
            COMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            // Same scaling and byte order as the warning threshold. The GenFormSetting1 upper
            // limit of 4.5 gives 4500 = 0x1194.
            COMMAND[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            //恢复阈值
            COMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            // The recovery threshold uses the same ×1000 big-endian encoding, so the device reads
            // all three thresholds in the same unit.
            COMMAND[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            //保护延时
            COMMAND[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            // The line above stores the delay in 100 ms steps. 2000 ms becomes 20, and the form's
            // 1000–5000 ms range maps to 10–50, which fits the single byte. Only values below
            // 25600 ms survive the byte cast unchanged. GenCommand then wraps the payload with the
            // device address and the command code.
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            // The raw payload is kept next to the framed command, so both forms of the same write
            // travel in one SendPack.
            PACK.PACKCOMMAND = COMMAND;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            // A read carries no data. Only the address and 0xD1 go into the frame, and the reply
            // is the parameter set written by 0xD0.
            var PACK = new SendPack();
            var cmd = (byte)0xD1;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xD2 writes the cell under-voltage group, and 0xD3 reads it back.
            var cmd = (byte)0xD2;
            var COMMAND = new byte[8];
            // This method uses the same 8-byte layout and scaling as the over-voltage write, but
            // takes its values from FormCfg1[1], the second form group. In GenFormSetting1 that
            // group limits its thresholds to 2–3.5 V.
            COMMAND[0] = Convert.ToByte(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            //告警阈值
            COMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            // Worked value: 3.0 becomes 3000 = 0x0BB8, giving bytes 0x0B then 0xB8.
            COMMAND[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            //保护阈值
            COMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            COMMAND[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            //恢复阈值
            COMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            COMMAND[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            //保护延时
            COMMAND[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            PACK.PACKCOMMAND = COMMAND;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            var PACK = new SendPack();
            // The empty payload with code 0xD3 requests the under-voltage settings written by
            // 0xD2.
            var cmd = (byte)0xD3;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xD4 writes the pack-total over-voltage group from FormCfg1[2], the third group in
            // GenFormSetting1.
            var cmd = (byte)0xD4;
            var COMMAND = new byte[8];
            //是否启用总压过压保护（0关闭，1开启）
            COMMAND[0] = Convert.ToByte(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            //告警阈值
            COMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            // Totals also use the ×1000 scale. The form limit of 65 gives 65000 = 0xFDE8, just
            // below the 16-bit ceiling of 65535, so the 20–65 range always fits the two bytes.
            COMMAND[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            //保护阈值
            COMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            COMMAND[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            //恢复阈值
            COMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            COMMAND[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            //保护延时
            COMMAND[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            PACK.PACKCOMMAND = COMMAND;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xD5 reads back what 0xD4 writes.
            var cmd = (byte)0xD5;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xD6 writes the pack-total under-voltage group from FormCfg1[3].
            var cmd = (byte)0xD6;
            var COMMAND = new byte[8];
            COMMAND[0] = Convert.ToByte(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            //告警阈值
            COMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            // With the 15–50 range from GenFormSetting1, the encoded values run from 15000 =
            // 0x3A98 to 50000 = 0xC350.
            COMMAND[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            //保护阈值
            COMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            COMMAND[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            //恢复阈值
            COMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            COMMAND[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            //保护延时
            COMMAND[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            // This write fills only command and cmd in the returned pack.
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xD7 reads the settings written by 0xD6.
            var cmd = (byte)0xD7;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xD8 writes the charge over-current group. Its values come from BmsCfgs[0], the
            // first group that GenSettingPack builds.
            var cmd = (byte)0xD8;
            // The 6-byte layout is: enable flag, warning current (2 bytes), protect current (2
            // bytes), and one delay byte. There is no recovery threshold.
            var COMMAND = new byte[6];
            COMMAND[0] = Convert.ToByte(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            //告警阈值
            COMMAND[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            // Currents are sent as whole numbers with no scaling. For example, 150 becomes 0x0096,
            // so the bytes are 0x00 then 0x96, and the int cast drops any fraction.
            COMMAND[2] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            //保护阈值
            COMMAND[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            COMMAND[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            //保护延时
            COMMAND[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xD9 reads the charge over-current settings written by 0xD8.
            var cmd = (byte)0xD9;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xDA writes the first discharge over-current level from BmsCfgs[2]. Index 1 is
            // skipped because GenSettingPack puts the battery parameter group in that slot.
            var cmd = (byte)0xDA;
            var COMMAND = new byte[6];
            // Configs[0], Configs[1] and Configs[2] of this group are read as the first-level
            // warning, protect current and delay. Configs[3] to Configs[5] go to the 0xE2 and 0xE4
            // writes.
            COMMAND[0] = Convert.ToByte(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            //告警阈值
            COMMAND[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            COMMAND[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            //保护阈值
            COMMAND[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            COMMAND[4] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            //保护延时
            COMMAND[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xDB reads the first discharge over-current level.
            var cmd = (byte)0xDB;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xDC writes cell high-temperature limits for both charging and discharging in one
            // 13-byte payload.
            var cmd = (byte)0xDC;
            var COMMAND = new byte[13];
            // One enable flag, taken from FormCfg2[0], covers both halves of the payload. The
            // enable flag of FormCfg2[2] is never read.
            COMMAND[0] = Convert.ToByte(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            //充电高温设置
            //告警阈值
            COMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            // Temperatures are sent as (°C + 273) × 10. For example, 45 °C becomes 3180 = 0x0C6C,
            // giving bytes 0x0C then 0x6C. Any input above −273 °C therefore encodes as a positive
            // number.
            COMMAND[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            //保护阈值
            COMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            COMMAND[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            //恢复阈值
            COMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            COMMAND[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            //放电高温设置
            //告警阈值
            COMMAND[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            // Bytes 7–12 repeat the warning, protect and recovery layout using FormCfg2[2]. This
            // payload has no delay byte.
            COMMAND[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            //保护阈值
            COMMAND[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            COMMAND[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            //恢复阈值
            COMMAND[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            COMMAND[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            // Like the voltage writes, this one also keeps the raw payload.
            PACK.PACKCOMMAND = COMMAND;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xDD reads the high-temperature settings written by 0xDC.
            var cmd = (byte)0xDD;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xDE writes cell low-temperature limits. The charge half comes from FormCfg2[1] and
            // the discharge half from FormCfg2[3], and only FormCfg2[1] supplies the enable flag.
            var cmd = (byte)0xDE;
            var COMMAND = new byte[13];
            COMMAND[0] = Convert.ToByte(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            //充电低温设置
            //告警阈值
            COMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            // Below-zero values still encode as positive numbers. For example, −10 °C becomes 263
            // × 10 = 2630 = 0x0A46.
            COMMAND[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            //保护阈值
            COMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            COMMAND[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            //恢复阈值
            COMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            COMMAND[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            //放电低温设置
            //告警阈值
            COMMAND[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            // The discharge low-temperature thresholds fill bytes 7–12 in the same order as the
            // charge half.
            COMMAND[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            //保护阈值
            COMMAND[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            COMMAND[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            //恢复阈值
            COMMAND[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            COMMAND[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            PACK.PACKCOMMAND = COMMAND;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xDF reads the low-temperature settings written by 0xDE.
            var cmd = (byte)0xDF;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xE0 writes a single set of temperature thresholds from FormCfg2[4]. It uses 7
            // bytes: the enable flag plus three big-endian values.
            var cmd = (byte)0xE0;
            var COMMAND = new byte[7];
            COMMAND[0] = Convert.ToByte(Instance.FormCfg2[4].IsEnable ? 1 : 0);

            //告警阈值
            COMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            // Same (°C + 273) × 10 encoding. For example, 80 °C becomes 3530 = 0x0DCA.
            COMMAND[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            //保护阈值
            COMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            COMMAND[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            //恢复阈值
            COMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            COMMAND[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xE1 reads the settings written by 0xE0.
            var cmd = (byte)0xE1;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xE2 writes the second discharge over-current level. Its 3-byte payload has no
            // enable flag, so byte 0 is already the high byte of the current.
            var cmd = (byte)0xE2;
            var COMMAND = new byte[3];
            COMMAND[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            // Configs[3] of the discharge group is sent as an unscaled 16-bit current, high byte
            // first.
            COMMAND[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            // Configs[4] is the delay in 25 ms steps, so 500 ms becomes 20. A value of 2000 ms
            // gives 80, and the byte holds values below 6400 ms without wrapping.
            COMMAND[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xE3 reads the second discharge over-current level.
            var cmd = (byte)0xE3;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xE4 writes a single byte, the short-circuit delay from Configs[5] of the discharge
            // group.
            var cmd = (byte)0xE4;
            var COMMAND = new byte[1];
            // The delay uses 25 ms steps. For example, 300 ms becomes 12, and 100–500 ms maps to
            // 4–20.
            COMMAND[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25));
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xE5 reads the short-circuit delay.
            var cmd = (byte)0xE5;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            var PACK = new SendPack();
            // 0xE6 uses the same 13-byte, two-half layout as the battery temperature writes. The
            // flag and first half come from FormCfg2[6], and the second half comes from
            // FormCfg2[5], so the list order here is the reverse of the payload order.
            var cmd = (byte)0xE6;
            var COMMAND = new byte[13];
            COMMAND[0] = Convert.ToByte(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            //充电高温设置
            //告警阈值
            COMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            // Same (°C + 273) × 10 big-endian encoding as the other temperature writes.
            COMMAND[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            //保护阈值
            COMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            COMMAND[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            //恢复阈值
            COMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            COMMAND[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            //放电高温设置
            //告警阈值
            COMMAND[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            // Bytes 7–12 are filled from FormCfg2[5].
            COMMAND[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            //保护阈值
            COMMAND[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            COMMAND[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            //恢复阈值
            COMMAND[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            COMMAND[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            var PACK = new SendPack();
            // 0xE7 reads the settings written by 0xE6.
            var cmd = (byte)0xE7;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            var PACK = new SendPack();
            // The inverter protocol write uses 0xEC, while its read uses the lower code 0xEB, so
            // this pair breaks the even-write, odd-read pattern.
            var cmd = (byte)0xEC;
            var COMMAND = new byte[3];
            // Only mode 1 sends real protocol selections. The CAN and RS485 settings are used as
            // keys into CANProtocolCodes and RS485ProtocolCodes, and the code found there is what
            // gets sent.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                COMMAND[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                COMMAND[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                // Byte 2 carries the mode itself, which in this branch is always 1.
                COMMAND[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                // Any other mode sends the fixed payload 0xFF, 0xFF, 0x00, whatever the stored CAN
                // and RS485 choices are.
                COMMAND[0] = 0xFF;
                COMMAND[1] = 0XFF;
                COMMAND[2] = 0x00;
            }
            var command = GenCommand(COMMAND, Instance.Adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override SendPack ReadInverterProtocal(byte adr)
        {
            var PACK = new SendPack();
            // 0xEB reads back the inverter protocol selection.
            var cmd = (byte)0xEB;
            var COMMAND = new byte[0];
            var command = GenCommand(COMMAND, adr, cmd);
            PACK.command = command;
            PACK.cmd = cmd;
            return PACK;
        }

        /// <inheritdoc />
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // This method builds the setting groups. The Set methods address BmsCfgs by position,
            // so group order and config order matter. The charge current group must stay first,
            // and the discharge group must stay third with its six configs in this order. Titles
            // are looked up by key through ResourceManager.Current.
            var PACKS = new ObservableCollection<BMSSettingPack>();
            var p1 = new BMSSettingPack();
            p1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            p1.IsEnable = true;
            // The three charge-current configs are, in order, warning, protect and delay. They
            // match Configs[0..2] as read by SetChargeOverCurrentParameters.
            p1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            p1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            p1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            PACKS.Add(p1);
            var p2 = new BMSSettingPack();
            p2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            // This group and the balance group set CanSetEnable to false and IsEnable to true.
            p2.CanSetEnable = false;
            p2.IsEnable = true;
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            PACKS.Add(p2);
            var p3 = new BMSSettingPack();
            p3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            p3.IsEnable = true;
            // These six configs become Configs[0..5] of the discharge group. The first three are
            // sent by the 0xDA write, the next two by 0xE2, and the last by 0xE4.
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            PACKS.Add(p3);
            var p4 = new BMSSettingPack();
            p4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            p4.IsEnable = true;
            p4.CanSetEnable = false;
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            PACKS.Add(p4);
            return PACKS;
        }

        /// <inheritdoc />
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // This method builds the four voltage form groups in the order FormCfg1 is indexed:
            // cell over-voltage, cell under-voltage, total over-voltage and total under-voltage,
            // matching indexes 0–3 in the Set methods. The limits keep every scaled value inside
            // its field: voltages × 1000 stay at or below 65000, and the 1000–5000 ms delays
            // divided by 100 give 10–50.
            var r = new ObservableCollection<BMSFormConfig1>();
            var f1 = new BMSFormConfig1();
            f1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            f1.MinWarnning = 2.5;
            f1.MaxWarnning = 4.5;
            f1.MinProtect = 2.5;
            f1.MaxProtect = 4.5;
            f1.MinProtectRecovery = 2.5;
            f1.MaxProtectRecovery = 4.5;
            f1.MinProtectDelay = 1000;
            f1.MaxProtectDelay = 5000;
            r.Add(f1);
            var f2 = new BMSFormConfig1();
            f2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            f2.MinWarnning = 2;
            f2.MaxWarnning = 3.5;
            f2.MinProtect = 2;
            f2.MaxProtect = 3.5;
            // CheckMethod is set to true only on this group and the total under-voltage group. The
            // two over-voltage groups leave it unset.
            f2.CheckMethod = true;
            f2.MinProtectRecovery = 2;
            f2.MaxProtectRecovery = 3.5;
            f2.MinProtectDelay = 1000;
            f2.MaxProtectDelay = 5000;
            r.Add(f2);
            var f3 = new BMSFormConfig1();
            f3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Total voltages use 20–65 V. Scaled by 1000, the 65 V ceiling is the largest value
            // that fits the 16-bit threshold fields among these groups.
            f3.MinWarnning = 20;
            f3.MaxWarnning = 65;
            f3.MinProtect = 20;
            f3.MaxProtect = 65;
            f3.MinProtectRecovery = 20;
            f3.MaxProtectRecovery = 65;
            f3.MinProtectDelay = 1000;
            f3.MaxProtectDelay = 5000;
            r.Add(f3);
            var f4 = new BMSFormConfig1();
            f4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            f4.MinWarnning = 15;
            f4.MaxWarnning = 50;
            f4.MinProtect = 15;
            // The total under-voltage limits of 15–50 V scale to 15000–50000 when 0xD6 is sent.
            f4.CheckMethod = true;
            f4.MaxProtect = 50;
            f4.MinProtectRecovery = 15;
            f4.MaxProtectRecovery = 50;
            f4.MinProtectDelay = 1000;
            f4.MaxProtectDelay = 5000;
            r.Add(f4);
            return r;
        }
    }
}
