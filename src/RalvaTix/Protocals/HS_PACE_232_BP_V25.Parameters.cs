/*
 * Builds the serial request packets that read and write the protection thresholds of a battery
 * management unit, and builds the lists behind its setting forms. Each Set method parses
 * user-entered strings from the BMS instance's FormCfg1, FormCfg2 or BmsCfgs lists, scales them to
 * integers and splits each into a high byte then a low byte. It then passes that payload, the unit
 * address and a command code to GenCommand. Read methods pass an empty payload with their own
 * code. The writers pick list entries by fixed position, so the order in which GenSettingPack and
 * GenFormSetting1 add entries matters.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V25 : RS232Protocal
    {
        /// <summary>
        /// Builds the single-cell overcharge write from FormCfg1[0] as eight bytes. These are an
        /// enable byte, then the warning, protection and recovery values, each multiplied by 1000
        /// and sent as two bytes high first, and finally the delay divided by 100 in one byte.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Each threshold write here uses an even code and its matching read uses the next odd
            // code, so D0 pairs with D1. The inverter protocol pair at the end of the class does
            // not follow this pattern.
            byte Cmd = 0xD0;
            byte[] command = new byte[8];
            // The flag goes out as 1 when enabled and as 0 otherwise.
            command[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            // double.Parse uses the current culture and throws on null or non-numeric text, so a
            // blank field stops the packet from being built. For example, "3.6" becomes 3600,
            // which is 0x0E10, so this shifted byte is 0x0E.
            command[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            // The byte cast keeps only the low eight bits, 0x10 for 3600. Together with the
            // shifted byte above, the pair holds values up to 65535, and anything larger loses its
            // upper bits.
            command[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            command[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            command[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            command[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            command[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The delay is sent in units of 100, so "2000" becomes 20. The int cast truncates, so
            // "2050" also gives 20, and a quotient above 255 wraps in the byte cast.
            command[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            // GenCommand frames the payload with the unit address and the command code. The
            // returned SendPack carries both the framed bytes and the bare code.
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;

        }

        /// <summary>
        /// Read requests carry an empty payload, and only the address and code D1 go into
        /// GenCommand.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD1;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }


        /// <summary>
        /// Uses the same eight-byte layout and scaling as the single-cell overcharge write, but
        /// reads FormCfg1[1] and sends code D2.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD2;
            byte[] command = new byte[8];
            // Only the list position separates this writer from the other FormCfg1 writers.
            // Reordering FormCfg1 therefore changes which thresholds are sent under which code.
            command[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            command[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            command[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            command[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            command[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            command[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            command[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            command[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// This empty-payload read pairs with the D2 write and uses code D3.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD3;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// Uses the same layout again, reading FormCfg1[2]. With the ×1000 scale, a pack value of
        /// 58 becomes 58000, which is 0xE290 and fits the two-byte field. A value of 65.536 or more
        /// would not fit.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD4;
            byte[] command = new byte[8];
            command[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            command[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            command[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            command[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            command[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            command[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            command[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            command[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }


        /// <summary>
        /// This read pairs with D4 and uses code D5.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD5;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes FormCfg1[3] under code D6 with the same eight-byte layout.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD6;
            byte[] command = new byte[8];
            command[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            command[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            command[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            command[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            command[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            command[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            command[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            command[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }


        /// <summary>
        /// This read pairs with D6 and uses code D7.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD7;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }


        /// <summary>
        /// 设置充电过流保护参数
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // The charge over-current write reads BmsCfgs[0], which is the first pack added by
            // GenSettingPack. After the enable flag it sends Configs[0] and Configs[1] as two-byte
            // values and Configs[2] divided by 100, six bytes in all.
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD8;
            byte[] command = new byte[6];
            command[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            // No ×1000 factor is applied here, so "150" is sent as 0x00 and 0x96. The int cast
            // drops any fraction, so "150.7" also sends 150.
            command[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            command[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)));
            command[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            command[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)));
            // The delay is again in units of 100, so "5000" becomes 50.
            command[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;

        }

        /// <summary>
        /// This read pairs with D8 and uses code D9.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xD9;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置放电过流1保护参数
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // The stage-one discharge over-current write reads BmsCfgs[2], the third pack from
            // GenSettingPack, and takes its first three Configs. It uses the same six-byte layout
            // as the charge over-current write. No method here reads BmsCfgs[1].
            SendPack sendPack = new SendPack();
            byte Cmd = 0xDA;
            byte[] command = new byte[6];
            command[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            command[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            command[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)));
            command[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            command[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)));
            command[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;

        }

        /// <summary>
        /// This read pairs with DA and uses code DB.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xDB;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置高温充电高温放电保护参数
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // Packs thirteen bytes. The enable flag comes from FormCfg2[0], followed by warning,
            // protection and recovery from FormCfg2[0], then the same three values from
            // FormCfg2[2]. Only FormCfg2[0].IsEnable is sent, and the second group has no flag
            // byte of its own.
            SendPack sendPack = new SendPack();
            byte Cmd = 0xDC;
            byte[] command = new byte[13];
            command[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            // Each temperature is sent as (value + 273) × 10, a 0.1-step number offset so that
            // sub-zero settings stay positive. For example, 45 becomes 3180 (0x0C6C) and -20
            // becomes 2530 (0x09E2).
            command[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            command[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            command[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            command[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            command[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            command[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // The second group starts at byte 7 and is read from a different FormCfg2 position
            // than the one that supplies the flag.
            command[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            command[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            command[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            command[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            command[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            command[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// This read pairs with DC and uses code DD.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xDD;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置低温充电低温放电保护参数
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Uses the same thirteen-byte layout as the high-temperature write. FormCfg2[1]
            // supplies the flag and the first group, and FormCfg2[3] supplies the second group.
            SendPack sendPack = new SendPack();
            byte Cmd = 0xDE;
            byte[] command = new byte[13];
            command[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            // The offset keeps low settings positive on the wire, so -40 encodes as (-40 + 273) ×
            // 10 = 2330, which is 0x091A.
            command[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            command[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            command[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            command[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            command[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            command[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            command[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            command[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            command[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            command[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            command[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            command[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// This read pairs with DE and uses code DF.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xDF;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置MOS高温保护参数
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            // Sends seven bytes: a flag plus one group of three temperatures from FormCfg2[4],
            // encoded like the battery temperature writes. There is no delay byte.
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE0;
            byte[] command = new byte[7];
            command[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            command[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            command[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            command[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            command[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            command[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            command[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;

        }

        /// <summary>
        /// This read pairs with E0 and uses code E1.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE1;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置放电过流2保护参数
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // The stage-two discharge over-current write has no enable byte. Configs[3] of
            // BmsCfgs[2] is sent as two unscaled bytes, and Configs[4] is sent as one delay byte.
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE2;
            byte[] command = new byte[3];
            command[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            command[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));
            // This delay is in units of 25 rather than 100, so 300 becomes 12. A value of 6375
            // still gives 255, but 6400 or more wraps in the byte cast.
            command[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;

        }

        /// <summary>
        /// This read pairs with E2 and uses code E3.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE3;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置短路保护延时参数
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE4;
            // The short-circuit delay is BmsCfgs[2].Configs[5], also in units of 25, so 200
            // becomes 8. This one byte is the whole payload.
            byte[] command = new byte[] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// This read pairs with E4 and uses code E5.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE5;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// 设置环境过温/低温保护参数
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // The flag and the first temperature group come from FormCfg2[6], and the second group
            // comes from FormCfg2[5]. The bytes therefore follow the reverse of the list order.
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE6;
            byte[] command = new byte[13];
            command[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            command[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            command[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            command[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            command[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            command[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            command[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            command[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            command[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            command[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            command[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            command[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            command[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }

        /// <summary>
        /// This read pairs with E6 and uses code E7.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0xE7;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;
        }


        /// <summary>
        /// Sends two one-byte protocol serials, CAN first and RS485 second. Each is looked up in
        /// its list by the value stored in ProtocolSetting.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            // Unlike the threshold pairs, the write code 0x63 is one above the read code 0x62.
            byte Cmd = 0x63;

            byte[] command = new byte[2];
            command[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            command[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] _commands = GenCommand(command, Instance.Adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;

        }

        /// <summary>
        /// Sends an empty payload with code 0x62.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte Cmd = 0x62;
            byte[] _commands = GenCommand(new byte[] { }, adr, Cmd);
            sendPack.command = _commands;
            sendPack.cmd = Cmd;
            return sendPack;


        }


        /// <summary>
        /// Builds four packs in a fixed order: charge current, battery, discharge current, then
        /// balance and sleep. Each title is looked up by key through ResourceManager.Current. The
        /// writers above read positions 0 and 2 and their Configs by index, so inserting or
        /// reordering entries shifts what they send.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> settings = new ObservableCollection<BMSSettingPack>();

            // This is position 0, with three entries. SetChargeOverCurrentParameters sends the
            // first two as two-byte values and the third divided by 100.
            BMSSettingPack cur = new BMSSettingPack();
            cur.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            cur.IsEnable = true;
            cur.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            cur.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            cur.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            settings.Add(cur);

            // This is position 1. Its initializer replaces Configs wholesale and sets CanSetEnable
            // to false, and no write method in this class reads it.
            BMSSettingPack batByTem = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter"),
                IsEnable = true,
                CanSetEnable = false,
                Configs = new ObservableCollection<BMSConfig>()
                {
                    new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65),
                    new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000,true),
                    new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100,true),
                }
            };
            settings.Add(batByTem);

            // This is position 2, with six entries read by three writers. Entries 0 to 2 go to the
            // stage-one discharge write, entries 3 and 4 to the stage-two write, and entry 5 to
            // the short-circuit delay write.
            BMSSettingPack ds = new BMSSettingPack();
            ds.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            ds.IsEnable = true;
            ds.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            ds.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            ds.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            ds.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            ds.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            ds.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));

            settings.Add(ds);

            // This is position 3, also with CanSetEnable set to false. No write method here reads
            // it.
            BMSSettingPack banlance = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting"),
                IsEnable = true,
                CanSetEnable = false,
                Configs = new ObservableCollection<BMSConfig>()
                {
                    new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5),
                    new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true),
                    new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4),
                    new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120,true)
                }
            };
            settings.Add(banlance);

            return settings;
        }

        /// <summary>
        /// Builds four threshold forms in the order the FormCfg1 writers index them: single-cell
        /// overcharge, single-cell overdischarge, total overcharge and total overdischarge. Each
        /// form sets minimum and maximum bounds for the warning, protection, recovery and delay
        /// values.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> formList1 = new ObservableCollection<BMSFormConfig1>();
            // After scaling by the writers, the voltage bounds of 2.5 to 4.5 become 2500 to 4500.
            // The delay bounds of 1000 to 5000 become 10 to 50 after dividing by 100.
            BMSFormConfig1 singleProtectOV1 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge")
                ,
                MinWarnning = 2.5,
                MaxWarnning = 4.5,
                MinProtect = 2.5,
                MaxProtect = 4.5,
                MinProtectRecovery = 2.5,
                MaxProtectRecovery = 4.5,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000
            };
            formList1.Add(singleProtectOV1);

            // The two overdischarge entries are the only ones here that set CheckMethod to true.
            BMSFormConfig1 singleProtectUV1 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge")
                ,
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
            formList1.Add(singleProtectUV1);

            // The upper bound of 65 scales to 65000, which is 0xFDE8, just under the 65535 that
            // the two-byte field holds.
            BMSFormConfig1 totalProtectOV1 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge")
                ,
                MinWarnning = 20,
                MaxWarnning = 65,
                MinProtect = 20,
                MaxProtect = 65,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 65,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000
            };
            formList1.Add(totalProtectOV1);

            // The bounds of 15 to 50 scale to 15000 to 50000 when written.
            BMSFormConfig1 totalProtectUV1 = new BMSFormConfig1
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge")
                ,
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
            formList1.Add(totalProtectUV1);
            // Each call returns a newly built collection.
            return formList1;
        }
    }
}
