/*
 * Builds the outgoing command frames for reading and writing the protection settings of a BMS over
 * RS232, and supplies the default setting groups that the write commands later read from. Each Set
 * method reads values the user entered as strings on the BMS instance. It scales them to integers,
 * packs them big-endian into a payload and passes that payload with the device address and a
 * one-byte opcode to GenCommand. The matching Read method sends the next opcode up with an empty
 * payload. GenFormSetting1 and GenSettingPack fix the order of the FormCfg1 and BmsCfgs entries,
 * and the Set methods rely on that order through hard-coded indices.
 */
using System.Collections.ObjectModel;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11FFFF : RS232Protocal
    {
        /// <summary>
        /// Encodes the single-cell over-charge group, FormCfg1[0], into an 8-byte payload: an
        /// enable flag, then warning, protect and recovery voltages as 16-bit millivolt values with
        /// the high byte first, then the delay in 100 ms steps.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xD0;
            var src = new byte[8];
            // Sends 1 only when IsEnable compares equal to true; any other value sends 0.
            src[0] = (byte)(Instance.FormCfg1[0].IsEnable == true ? 1 : 0);
            // The voltage string is parsed, multiplied by 1000 and truncated to int. The high byte
            // goes first and the cast to byte keeps the low byte. For example, "3.5" gives 3500 =
            // 0x0DAC, so src[1] = 0x0D and src[2] = 0xAC. double.Parse uses the current culture
            // and throws on text that is not a number.
            src[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            src[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            src[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            src[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            src[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            src[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The delay is divided by 100 and truncated, so 2000 sends 20 and 2050 also sends 20.
            // The 5000 upper bound set in GenFormSetting1 gives 50, which fits the single byte.
            src[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            // GenCommand receives the payload together with the device address and the opcode and
            // returns the bytes that are actually sent.
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            // The unframed payload is kept beside the framed command so the caller can see the
            // encoded values without parsing the frame.
            ret.PACKCOMMAND = src;
            return ret;
        }

        /// <summary>
        /// Every read request here uses an opcode one above its setter's opcode (0xD0 sets, 0xD1
        /// reads). The inverter protocol pair is the one exception.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xD1;
            // A read request carries no data, so an empty array is passed rather than null.
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Same layout as the single-cell over-charge setter, with opcode 0xD2, but it reads
        /// FormCfg1[1], the second entry that GenFormSetting1 builds.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xD2;
            var src = new byte[8];
            src[0] = (byte)(Instance.FormCfg1[1].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            src[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            src[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            src[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            src[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            src[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            src[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            ret.PACKCOMMAND = src;
            return ret;
        }

        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xD3;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Reads FormCfg1[2], the total-voltage group. Its 20–65 range scaled by 1000 tops out at
        /// 65000, which is still below 65536, so the value fits the two bytes.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xD4;
            var src = new byte[8];
            src[0] = (byte)(Instance.FormCfg1[2].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            src[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            src[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            src[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            src[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            src[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            src[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            ret.PACKCOMMAND = src;
            return ret;
        }

        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xD5;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Reads FormCfg1[3], the total over-discharge group. With a 15–50 range, the millivolt
        /// values stay between 15000 and 50000.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xD6;
            var src = new byte[8];
            src[0] = (byte)(Instance.FormCfg1[3].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            src[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            src[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            src[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            src[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            src[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            src[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xD7;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Encodes the charge over-current group from BmsCfgs[0] into 6 bytes: an enable flag, two
        /// 16-bit values and a delay byte. Configs[0] and Configs[1] are sent unscaled, so "150"
        /// gives 0x00 0x96. The indices follow the order in which GenSettingPack adds the
        /// charge-current entries.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xD8;
            var src = new byte[6];
            src[0] = (byte)(Instance.BmsCfgs[0].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            src[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)));
            src[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            src[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)));
            // The third entry is divided by 100 and truncated. For example, 500 sends 5 and 10000
            // sends 100.
            src[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xD9;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Uses the same 6-byte layout and scaling as the charge over-current setter, but reads
        /// BmsCfgs[2], the discharge-current group. Only its first three Configs are used here;
        /// Configs[3] to Configs[5] go to opcodes 0xE2 and 0xE4.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xDA;
            var src = new byte[6];
            src[0] = (byte)(Instance.BmsCfgs[2].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            src[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)));
            src[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            src[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)));
            src[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xDB;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Builds a 13-byte payload from two FormCfg2 groups: an enable byte and three temperatures
        /// from FormCfg2[0], then three temperatures from FormCfg2[2]. The enable flag comes from
        /// the first group only.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xDC;
            var src = new byte[13];
            src[0] = (byte)(Instance.FormCfg2[0].IsEnable == true ? 1 : 0);
            // A temperature in degrees is offset by 273 and multiplied by 10, giving tenths of a
            // kelvin. For example, 45 gives 3180 = 0x0C6C, sent as 0x0C then 0x6C, and -10 gives
            // 2630 = 0x0A46. The offset keeps sub-zero inputs positive before they are split into
            // bytes.
            src[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            src[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            src[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            src[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            src[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            src[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));

            // The second triple has no enable byte of its own, so it starts straight after src[6]
            // and ends at src[12].
            src[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            src[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            src[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            src[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            src[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            src[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            ret.PACKCOMMAND = src;
            return ret;
        }

        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xDD;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Uses the same 13-byte, two-group layout as the high-temperature setter, but with
        /// FormCfg2[1] supplying the enable flag and first triple and FormCfg2[3] supplying the
        /// second triple.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xDE;
            var src = new byte[13];
            src[0] = (byte)(Instance.FormCfg2[1].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            src[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            src[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            src[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            src[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            src[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));

            src[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            src[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            src[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            src[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            src[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            src[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            ret.PACKCOMMAND = src;
            return ret;
        }

        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xDF;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Only one temperature group, FormCfg2[4], is sent here, so the payload is 7 bytes: the
        /// enable flag plus three kelvin-tenth values.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xE0;
            var src = new byte[7];
            src[0] = (byte)(Instance.FormCfg2[4].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            src[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            src[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            src[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            src[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            src[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xE1;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Sends the second discharge over-current stage, with no enable byte. Configs[3] goes out
        /// as an unscaled 16-bit value and Configs[4] as a delay in 25 ms steps. The indices match
        /// the fourth and fifth entries that GenSettingPack adds to the discharge-current group.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xE2;
            var src = new byte[3];
            src[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            src[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));
            // The delay is divided by 25 and truncated. For example, 300 sends 12, 100 sends 4 and
            // 2000 sends 80.
            src[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xE3;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// The payload is a single byte: BmsCfgs[2].Configs[5] divided by 25. For example, 100
        /// sends 4 and 500 sends 20.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xE4;
            var src = new byte[1];
            src[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xE5;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// The two FormCfg2 groups are packed in reverse index order. FormCfg2[6] supplies the
        /// enable flag and the first triple, and FormCfg2[5] fills src[7] to src[12]. Swapping them
        /// would change which values the device receives in each slot.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0xE6;
            var src = new byte[13];
            src[0] = (byte)(Instance.FormCfg2[6].IsEnable == true ? 1 : 0);
            src[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            src[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            src[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            src[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            src[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            src[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));

            src[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            src[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            src[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            src[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            src[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            src[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0xE7;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Writes the selected CAN and RS485 protocol numbers in one 2-byte payload, CAN first. The
        /// opcode 0x63 is one above the read opcode 0x62, unlike the setter/reader pairs above.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            var ret = new SendPack();
            byte cmd = 0x63;
            var src = new byte[2];
            // ProtocolSetting.CanProtocol and ProtocolSetting.RS485Protocol are used as indices
            // into the two protocol lists. The byte sent is the ProtocolSerial of the chosen
            // entry, not the index itself.
            src[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            src[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            var dstBytes = GenCommand(src, Instance.Adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Requests the current protocol numbers with opcode 0x62 and an empty payload.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            var ret = new SendPack();
            byte cmd = 0x62;
            var dstBytes = GenCommand(new byte[0], adr, cmd);
            ret.command = dstBytes;
            ret.cmd = cmd;
            return ret;
        }

        /// <summary>
        /// Builds four setting groups in a fixed order: charge current, battery parameters,
        /// discharge current, and balancing/sleep. The setters reach these groups by position, so
        /// BmsCfgs[0] and BmsCfgs[2] depend on that order and on the order of Configs within each
        /// group.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            var ret = new ObservableCollection<BMSSettingPack>();

            var chargeCurrent = new BMSSettingPack();
            chargeCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            chargeCurrent.IsEnable = true;
            // These three entries become Configs[0], Configs[1] and Configs[2], which the charge
            // over-current setter sends as two 16-bit values and a delay divided by 100.
            chargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            chargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            chargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));

            ret.Add(chargeCurrent);

            var batteryParameter = new BMSSettingPack();
            batteryParameter.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            batteryParameter.IsEnable = true;
            // This group is marked as not allowing its enable state to be changed, unlike the
            // charge- and discharge-current groups.
            batteryParameter.CanSetEnable = false;
            batteryParameter.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            batteryParameter.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            batteryParameter.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            ret.Add(batteryParameter);


            // The six entries added below become Configs[0] to Configs[5]. Indices 0–2 feed opcode
            // 0xDA, indices 3–4 feed opcode 0xE2 and index 5 feeds opcode 0xE4, so inserting or
            // reordering entries here shifts what those commands send.
            var disChargeCurrent = new BMSSettingPack();
            disChargeCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            disChargeCurrent.IsEnable = true;
            disChargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            disChargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            disChargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            disChargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            disChargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            disChargeCurrent.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));

            ret.Add(disChargeCurrent);

            // The balancing/sleep group is also marked as not allowing its enable state to be
            // changed. Its voltage entries are created without the trailing true argument that the
            // other entries pass.
            var balancedSleepVoltageSetting = new BMSSettingPack();
            balancedSleepVoltageSetting.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            balancedSleepVoltageSetting.IsEnable = true;
            balancedSleepVoltageSetting.CanSetEnable = false;
            balancedSleepVoltageSetting.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            balancedSleepVoltageSetting.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            balancedSleepVoltageSetting.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            balancedSleepVoltageSetting.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));

            ret.Add(balancedSleepVoltageSetting);

            return ret;
        }

        /// <summary>
        /// Builds the four voltage-protection forms in the order that the setters index them:
        /// single-cell over-charge (0), single-cell over-discharge (1), total over-charge (2) and
        /// total over-discharge (3).
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            var ret = new ObservableCollection<BMSFormConfig1>();


            var singleOverCharge = new BMSFormConfig1();
            singleOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // The cell voltage range of 2.5–4.5 scaled by 1000 becomes 2500–4500, well within the
            // 16-bit fields the setter packs.
            singleOverCharge.MinWarnning = 2.5;
            singleOverCharge.MaxWarnning = 4.5;

            singleOverCharge.MinProtect = 2.5;
            singleOverCharge.MaxProtect = 4.5;

            singleOverCharge.MinProtectRecovery = 2.5;
            singleOverCharge.MaxProtectRecovery = 4.5;

            // A delay range of 1000–5000 becomes 10–50 after the setter divides it by 100. The
            // same range is used for all four forms.
            singleOverCharge.MinProtectDelay = 1000;
            singleOverCharge.MaxProtectDelay = 5000;

            ret.Add(singleOverCharge);


            var singleOverDisCharge = new BMSFormConfig1();
            singleOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            singleOverDisCharge.MinWarnning = 2;
            singleOverDisCharge.MaxWarnning = 3.5;

            singleOverDisCharge.MinProtect = 2;
            singleOverDisCharge.MaxProtect = 3.5;
            // CheckMethod is set only on the two over-discharge forms, the single-cell one here
            // and the total one below.
            singleOverDisCharge.CheckMethod = true;


            singleOverDisCharge.MinProtectRecovery = 2;
            singleOverDisCharge.MaxProtectRecovery = 3.5;

            singleOverDisCharge.MinProtectDelay = 1000;
            singleOverDisCharge.MaxProtectDelay = 5000;

            ret.Add(singleOverDisCharge);

            var totalOverCharge = new BMSFormConfig1();
            totalOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // The upper bound of 65 is the largest voltage in these forms. After scaling it gives
            // 65000, which still fits the two-byte field.
            totalOverCharge.MinWarnning = 20;
            totalOverCharge.MaxWarnning = 65;

            totalOverCharge.MinProtect = 20;
            totalOverCharge.MaxProtect = 65;

            totalOverCharge.MinProtectRecovery = 20;
            totalOverCharge.MaxProtectRecovery = 65;

            totalOverCharge.MinProtectDelay = 1000;
            totalOverCharge.MaxProtectDelay = 5000;

            ret.Add(totalOverCharge);

            var totalOverDisCharge = new BMSFormConfig1();
            totalOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // The total over-discharge range of 15–50 encodes to 15000–50000 in the 0xD6 payload.
            totalOverDisCharge.MinWarnning = 15;
            totalOverDisCharge.MaxWarnning = 50;

            totalOverDisCharge.MinProtect = 15;
            totalOverDisCharge.CheckMethod = true;
            totalOverDisCharge.MaxProtect = 50;

            totalOverDisCharge.MinProtectRecovery = 15;
            totalOverDisCharge.MaxProtectRecovery = 50;

            totalOverDisCharge.MinProtectDelay = 1000;
            totalOverDisCharge.MaxProtectDelay = 5000;

            // The list is returned in the order built above, so FormCfg1[0]–FormCfg1[3] line up
            // with opcodes 0xD0, 0xD2, 0xD4 and 0xD6.
            ret.Add(totalOverDisCharge);
            return ret;
        }
    }
}
