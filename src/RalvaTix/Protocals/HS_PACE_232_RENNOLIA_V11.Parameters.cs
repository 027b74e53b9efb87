/*
 * Builds the outgoing command frames for a serial BMS protocol: each Set method reads settings
 * stored on a BMS instance, turns them into big-endian integers or bytes, and passes that payload
 * with the device address and a command code to GenCommand. Each Read method sends only its
 * command code with an empty payload. Every method returns a SendPack that holds both the built
 * frame and the command code. The two Gen methods build the setting groups and forms with their
 * bounds, and their order lines up with the fixed indexes the setters read from BmsCfgs and
 * FormCfg1.
 */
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
    public partial class HS_PACE_232_RENNOLIA_V11 : RS232Protocal
    {
        // 设定产品信息
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xC4;
            string productionInfo = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // The array starts as 20 zero bytes, so shorter text ends in zero padding: "AB" gives
            // 0x41 0x42 followed by eighteen zero bytes.
            byte[] info = new byte[20];
            // Encoding.ASCII replaces characters outside 7-bit ASCII with '?'. GetBytes throws on
            // a null string, so an unset SetStrValue stops the frame from being built.
            byte[] buffer = Encoding.ASCII.GetBytes(productionInfo);
            // Text longer than 20 ASCII bytes is cut to its first 20 bytes.
            Array.Copy(buffer, 0, info, 0, Math.Min(buffer.Length, info.Length));
            // GenCommand receives the payload, the instance's address and the command code, and
            // its result is the frame. The command code is also stored in the SendPack next to the
            // frame.
            byte[] command = GenCommand(info, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定过充参数
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD0;
            // Eight-byte payload: an enable flag, then the warning, protection and recovery
            // values, each as a 16-bit big-endian count of thousandths, then the delay as one byte
            // in units of 100.
            byte[] data = new byte[8];
            // Index 0 is the position of the single over-charge form in GenFormSetting1, and only
            // its IsEnable is sent as 1 or 0.
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0x1 : 0x0);
            // double.Parse uses the current culture and throws on null or non-numeric text. "3.5"
            // times 1000 is 3500 = 0x0DAC, so this byte gets 0x0D from the shift and the next gets
            // 0xAC, because the byte cast keeps only the low eight bits. The int cast truncates
            // any fraction left after scaling.
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The delay is divided by 100 and sent as one byte, so 2000 becomes 20 and the form
            // bounds 1000 to 5000 become 10 to 50. Delays of 25600 or more lose their high bits in
            // the byte cast.
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取过充参数
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD1;
            // Read requests carry no payload. Every parameter pair from 0xD0 to 0xE7 uses the
            // setter's code plus one for the read, so 0xD1 reads what 0xD0 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定过放参数
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD2;
            byte[] data = new byte[8];
            // Same eight-byte layout as the over-charge setter, taken from FormCfg1[1], the single
            // over-discharge form. Its bounds of 2 to 3.5 scale to 2000 to 3500.
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0x1 : 0x0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取过放参数
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD3;
            // 0xD3 with an empty payload reads what 0xD2 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定总过压充电参数
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD4;
            byte[] data = new byte[8];
            // FormCfg1[2] is the total over-charge form. Its upper bound 65 scales to 65000 =
            // 0xFDE8, just under 65535, so two bytes still carry the full value. Anything above
            // 65.535 would wrap, because only the low 16 bits survive the casts.
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0x1 : 0x0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取总过压充电参数
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD5;
            // 0xD5 reads what 0xD4 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定总过放电参数
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD6;
            byte[] data = new byte[8];
            // FormCfg1[3] is the last form GenFormSetting1 adds. Its bounds of 15 to 50 scale to
            // 15000 to 50000, which fits in 16 bits.
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0x1 : 0x0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取总过放电参数
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD7;
            // 0xD7 reads what 0xD6 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定充电过流参数
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD8;
            // Six-byte payload: the group's enable flag, two 16-bit big-endian values and a
            // one-byte delay. Unlike the voltage setters, the two current values are not
            // multiplied; they are only truncated to whole numbers.
            byte[] data = new byte[6];
            // Index 0 is groupCharging, the first group GenSettingPack adds, whose Configs hold
            // warning, protection and protection delay in that order.
            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 0x1 : 0x0);
            // "150" gives 150 = 0x0096, so data[1] is 0x00 and data[2] is 0x96. "150.7" truncates
            // to the same 150.
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)));
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)));
            // The delay is sent in units of 100: the entry's bounds of 500 to 10000 become 5 to
            // 100, and 1000 sends 10.
            data[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取充电过流参数
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xD9;
            // 0xD9 reads what 0xD8 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定一级放电过流参数
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xDA;
            byte[] data = new byte[6];
            // Index 2 is groupDischarging, the third group GenSettingPack adds. This setter uses
            // its first three entries (warning, level-1 protection and level-1 delay); entries 3
            // to 5 go out through 0xE2 and 0xE4.
            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 0x1 : 0x0);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)));
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)));
            data[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取一级放电过流参数
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xDB;
            // 0xDB reads what 0xDA sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定电池高温告警参数
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xDC;
            // Thirteen bytes with no delay byte. Only FormCfg2[0] supplies the enable flag. Six
            // 16-bit big-endian temperatures follow, the first three from FormCfg2[0] and the last
            // three from FormCfg2[2].
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 0x1 : 0x0);
            // Temperatures are sent as tenths with 273 added. For example, 45 gives (45 + 273) ×
            // 10 = 3180 = 0x0C6C, and -20 gives 2530 = 0x09E2, so readings below zero still encode
            // as positive integers. Below -273 the sum turns negative and the casts send its
            // two's-complement low bits.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // Bytes 7 to 12 switch to FormCfg2[2] with the same +273, ×10 encoding.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取电池高温告警参数
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xDD;
            // 0xDD reads what 0xDC sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定电池低温告警参数
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xDE;
            // Same layout as the high-temperature setter: the enable flag and first three
            // temperatures come from FormCfg2[1], and the last three from FormCfg2[3].
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 0x1 : 0x0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取电池低温告警参数
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xDF;
            // 0xDF reads what 0xDE sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定MOSFET高温告警参数
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE0;
            // Seven bytes: the enable flag and three temperatures, all from FormCfg2[4], in the
            // same tenths-plus-273 encoding.
            byte[] data = new byte[7];
            data[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 0x1 : 0x0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取MOSFET高温告警参数
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE1;
            // 0xE1 reads what 0xE0 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定二级放电过流参数
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE2;
            // Three bytes with no enable flag: the level-2 value from Configs[3] as a 16-bit
            // big-endian whole number, then the delay from Configs[4] in units of 25.
            byte[] data = new byte[3];
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));
            // The entry's bounds of 100 to 2000 give bytes of 4 to 80. 150 sends 6, and a value
            // not divisible by 25 is truncated, so 160 (6.4) also sends 6.
            data[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取二级放电过流参数
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE3;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定短路保护延时参数
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE4;
            // A single byte: Configs[5] of the discharge group divided by 25. The entry's bounds
            // of 100 to 500 become 4 to 20, and 300 sends 12.
            byte[] data = new byte[1];
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取短路保护延时参数
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE5;
            // 0xE5 reads what 0xE4 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定环境温度参数
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE6;
            // Thirteen bytes like the battery temperature setters. The enable flag and first three
            // temperatures come from FormCfg2[6], and the next three from FormCfg2[5], so the
            // payload order is index 6, then index 5.
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 0x1 : 0x0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取环境温度参数
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack instance = new SendPack();
            byte cmd = 0xE7;
            // 0xE7 reads what 0xE6 sets.
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 设定逆变器协议
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack instance = new SendPack();
            // Unlike the parameter pairs, this set code 0x63 is one above its read code 0x62.
            byte cmd = 0x63;
            // Two bytes: the ProtocolSerial of the selected CAN protocol, then that of the
            // selected RS485 protocol. Each is looked up with the matching ProtocolSetting value
            // as the key into its list.
            byte[] data = new byte[2] { Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial, Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial };
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        // 读取逆变器协议
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack instance = new SendPack();
            // 0x62 with an empty payload reads back what 0x63 sets.
            byte cmd = 0x62;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            instance.command = command;
            instance.cmd = cmd;
            return instance;
        }

        /// <summary>
        /// Builds four groups in a fixed order: charging, battery, discharging and balance.
        /// Positions line up with the indexes the setters read, with charging at 0 and discharging
        /// at 2, and entries within a group in the order the payload bytes use. None of the setters
        /// above reads the battery group (1) or the balance group (3).
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            var lstSetting = new ObservableCollection<BMSSettingPack>();
            // IsEnable starts true for every group. The battery and balance groups set
            // CanSetEnable to false, while charging and discharging leave it at its default.
            var groupCharging = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent"),
                IsEnable = true
            };
            // The final true argument appears on every entry except the cut-off voltage, balance
            // start-up voltage and single sleep voltage entries.
            groupCharging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            groupCharging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // 500 and 10000 become 5 and 100 after the division by 100 in
            // SetChargeOverCurrentParameters.
            groupCharging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            lstSetting.Add(groupCharging);
            var groupBattery = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter"),
                IsEnable = true,
                CanSetEnable = false,
            };
            // No setter in this class reads the entries of this group.
            groupBattery.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            groupBattery.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            groupBattery.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            lstSetting.Add(groupBattery);
            var groupDischarging = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent"),
                IsEnable = true
            };
            groupDischarging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            groupDischarging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            groupDischarging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // Entries 3 to 5 feed the 0xE2 and 0xE4 setters, whose division by 25 maps 100–2000 to
            // 4–80 and 100–500 to 4–20.
            groupDischarging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            groupDischarging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            groupDischarging.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            lstSetting.Add(groupDischarging);
            var groupBalance = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting"),
                IsEnable = true,
                CanSetEnable = false,
            };
            // Bounds of 3.30 to 4.50 are the only fractional ones in this list.
            groupBalance.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.30, 4.50));
            groupBalance.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            groupBalance.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            groupBalance.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            lstSetting.Add(groupBalance);
            return lstSetting;
        }

        /// <summary>
        /// Builds the four forms in the order matching FormCfg1 indexes 0 to 3, used by the 0xD0,
        /// 0xD2, 0xD4 and 0xD6 setters. Scaled by 1000, every voltage bound stays within 16 bits.
        /// The delay bounds of 1000 to 5000 become 10 to 50 after division by 100.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            var form1 = new ObservableCollection<BMSFormConfig1>();
            var singleOver = new BMSFormConfig1()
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
            form1.Add(singleOver);
            // CheckMethod is set true only on this form and the total over-discharge form; the two
            // over-charge forms leave it at its default.
            var singleDisOver = new BMSFormConfig1()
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
            form1.Add(singleDisOver);
            // The 65 upper bound here is the largest any form allows; scaled to 65000 it still
            // fits the two payload bytes.
            var totalOver = new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge"),
                MinWarnning = 20,
                MaxWarnning = 65,
                MinProtect = 20,
                MaxProtect = 65,
                MinProtectRecovery = 20,
                MaxProtectRecovery = 65,
                MinProtectDelay = 1000,
                MaxProtectDelay = 5000,
            };
            form1.Add(totalOver);
            // Also sets CheckMethod to true, like the single over-discharge form.
            var totalDisOver = new BMSFormConfig1()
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
            form1.Add(totalDisOver);
            // Each call builds a new collection and new forms, so changing one result does not
            // affect another.
            return form1;
        }
    }
}
