/*
 * Builds the serial request frames for one battery management protocol: a product serial-number
 * write, paired set/read commands for protection thresholds, and the inverter protocol selection,
 * plus the default setting forms shown to the user. Each Set method reads string values from the
 * BMS instance's config collections, parses them with Double.Parse, scales them to integers, and
 * packs them big-endian (high byte first) into a payload. Each Read method sends an empty payload.
 * Every method passes its payload, the device address and a one-byte command code to GenCommand,
 * then returns the frame and the code together in a SendPack. The indexes used into FormCfg1,
 * FormCfg2 and BmsCfgs are fixed, so reordering those collections changes which value is sent
 * under which command.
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
    public partial class HS_PACE_232_BP_V22 : RS232Protocal
    {
        #region Methods
        /// <summary>
        /// Sends the serial number as a fixed 20-byte field under command 0xC4; no matching read
        /// command is built in this file.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC4;
            // The serial number comes from a fixed position, group 7, entry 1 of SystemCfgs; if
            // either index is missing, the indexer throws before any frame is built.
            string SN = Instance.SystemCfgs[7].Configs[1].SetStrValue;

            // The payload is always 20 bytes: a shorter serial is padded with zero bytes, and a
            // longer one is cut to its first 20 bytes by the Math.Min bound. Encoding.ASCII turns
            // each non-ASCII character into '?', and a null string makes GetBytes throw.
            byte[] data = new byte[20];
            byte[] buffer = Encoding.ASCII.GetBytes(SN);
            Array.Copy(buffer, 0, data, 0, Math.Min(buffer.Length, data.Length));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Command 0xD0 carries an 8-byte payload from FormCfg1[0]: an enable flag byte, then
        /// warning, protect and recovery values each multiplied by 1000 and sent as two bytes, then
        /// the delay divided by 100 as one byte.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD0;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[0].IsEnable) ? 0x01 : 0x00);
            // Each 16-bit value is split into a high byte (shift right by 8) and a low byte (cast
            // to byte keeps the low 8 bits). Worked example: "3.65" gives 3650 = 0x0E42, so
            // data[1] = 0x0E and data[2] = 0x42. The int cast truncates, so "3.6555" gives 3655.
            // Only values up to 65535 survive the split intact; higher bits are dropped.
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(Double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(Double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(Double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // The delay goes in units of 100: "2000" becomes 20. The form limits of 1000 to 5000
            // give 10 to 50. A delay of 25600 or more no longer fits the byte and wraps.
            data[7] = (byte)(int)(Double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xD1 read request; it has no payload, so only the address and command code
        /// reach GenCommand.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD1;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Uses the same 8-byte layout and scaling as the over-charge set, but reads FormCfg1[1]
        /// and uses command 0xD2.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD2;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[1].IsEnable) ? 0x01 : 0x00);
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(Double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(Double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(Double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(Double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xD3 read request with an empty payload.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD3;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Uses the same layout under command 0xD4, but reads FormCfg1[2]. With the form maximum of
        /// 65, the value times 1000 is 65000 = 0xFDE8, which still fits the two bytes.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD4;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[2].IsEnable) ? 0x01 : 0x00);
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(Double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(Double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(Double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(Double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xD5 read request with an empty payload.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD5;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Uses the same 8-byte layout under 0xD6, reading FormCfg1[3]. The form maximum of 50
        /// gives 50000 = 0xC350.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD6;
            byte[] data = new byte[8];
            data[0] = (byte)((Instance.FormCfg1[3].IsEnable) ? 0x01 : 0x00);
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(Double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(Double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(Double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(Double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xD7 read request with an empty payload.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD7;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Command 0xD8 carries a 6-byte payload from BmsCfgs[0]: an enable byte, two 16-bit
        /// values, then a one-byte delay. In GenSettingPack's order, index 0 is the charge-current
        /// pack, whose configs 0, 1 and 2 are warning, protect and delay.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD8;
            byte[] data = new byte[6];
            data[0] = (byte)((Instance.BmsCfgs[0].IsEnable) ? 0x01 : 0x00);
            // Current values are not scaled, only truncated to an integer: "150.7" becomes 150,
            // split as 0x00 and 0x96.
            data[1] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            data[2] = (byte)(int)Double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            data[3] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            data[4] = (byte)(int)Double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            // The delay is sent in units of 100, as in the threshold forms: "500" gives 5 and
            // "10000" gives 100.
            data[5] = (byte)(int)(Double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xD9 read request with an empty payload.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD9;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Uses the same 6-byte layout as the charge set, under 0xDA, but reads BmsCfgs[2], configs
        /// 0 to 2. In GenSettingPack's order, that is the discharge-current pack's warning, first
        /// protect level and first delay.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDA;
            byte[] data = new byte[6];
            data[0] = (byte)((Instance.BmsCfgs[2].IsEnable) ? 0x01 : 0x00);
            data[1] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            data[2] = (byte)(int)Double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            data[3] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            data[4] = (byte)(int)Double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            data[5] = (byte)(int)(Double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xDB read request with an empty payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDB;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Command 0xDC carries 13 bytes: an enable flag from FormCfg2[0], then two triples of
        /// warning, protect and recovery temperatures. The first triple comes from FormCfg2[0] and
        /// the second from FormCfg2[2]. Only FormCfg2[0] controls the enable byte.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDC;
            byte[] data = new byte[13];
            data[0] = (byte)((Instance.FormCfg2[0].IsEnable) ? 0x01 : 0x00);
            // Temperatures are offset by 273 and multiplied by 10 before the 16-bit split. Worked
            // example: "45" gives (45 + 273) × 10 = 3180 = 0x0C6C, so the bytes are 0x0C and 0x6C.
            // "-20" gives 2530, so negative inputs stay positive on the wire.
            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((Double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((Double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);
            // The second triple begins at data[7] and comes from a different form entry,
            // FormCfg2[2], with the same offset and scale.
            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((Double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((Double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((Double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xDD read request with an empty payload.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDD;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Mirrors the high-temperature set under 0xDE. The enable byte and first triple come from
        /// FormCfg2[1], and the second triple from FormCfg2[3].
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDE;
            byte[] data = new byte[13];
            data[0] = (byte)((Instance.FormCfg2[1].IsEnable) ? 0x01 : 0x00);
            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((Double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((Double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);
            // The second triple, from FormCfg2[3], fills bytes 7 to 12.
            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((Double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((Double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((Double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xDF read request with an empty payload.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {

            SendPack pack = new SendPack();
            byte cmd = 0xDF;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Command 0xE0 has a shorter 7-byte payload: an enable byte and a single temperature
        /// triple from FormCfg2[4], encoded as (T + 273) × 10.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE0;
            byte[] data = new byte[7];
            data[0] = (byte)((Instance.FormCfg2[4].IsEnable) ? 0x01 : 0x00);
            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((Double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((Double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xE1 read request with an empty payload.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE1;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Command 0xE2 has no enable byte. It sends BmsCfgs[2] config 3, the second discharge
        /// protect current, as an unscaled 16-bit value, followed by config 4 as a one-byte delay.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE2;
            byte[] data = new byte[3];
            data[0] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            data[1] = (byte)(int)Double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            // This delay uses units of 25, not 100: "2000" gives 80 and "100" gives 4. Values of
            // 6400 or more overflow the byte.
            data[2] = (byte)(int)(Double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xE3 read request with an empty payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE3;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Command 0xE4 carries a single byte: the short-circuit delay from BmsCfgs[2] config 5,
        /// divided by 25.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE4;
            // Worked example: "500" gives 20 and "100" gives 4. A fraction is truncated, so "110"
            // gives 4.
            byte[] data = new byte[] { (byte)(int)(Double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xE5 read request with an empty payload.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE5;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Command 0xE6 uses the same 13-byte temperature layout. The enable byte and first triple
        /// come from FormCfg2[6], and the second triple from FormCfg2[5], so the index order here
        /// runs downward, unlike the other temperature sets.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE6;
            byte[] data = new byte[13];
            data[0] = (byte)((Instance.FormCfg2[6].IsEnable) ? 0x01 : 0x00);
            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((Double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((Double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);
            // Bytes 7 to 12 are filled from FormCfg2[5].
            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((Double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((Double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((Double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Builds the 0xE7 read request with an empty payload.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE7;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// Command 0x63 sends two bytes: the ProtocolSerial of the selected CAN protocol and of the
        /// selected RS485 protocol. The selections in ProtocolSetting are used as list indexes, not
        /// sent directly.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x63;
            byte[] data = new byte[2];
            // If the stored selection index falls outside CANProtocolList, or outside
            // RS485ProtocolList on the next line, the indexer throws and no frame is produced.
            data[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            data[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] command = GenCommand(data, Instance.Adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        /// <summary>
        /// The read code 0x62 is one below its set code 0x63. In the threshold commands the read
        /// code is one above, so the two ranges cannot be paired by the same rule.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x62;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);

            pack.cmd = cmd;
            pack.command = command;
            return pack;
        }

        #endregion

        #region 生成表单
        /// <summary>
        /// Creates four setting groups in a fixed order: charge current, battery parameters,
        /// discharge current and balancing/sleep. Each group's title and config labels are looked
        /// up by resource key, and the order sets the group indexes that other code relies on.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> source = new ObservableCollection<BMSSettingPack>();

            #region Pack_ChargeCurrent
            BMSSettingPack Pack1 = new BMSSettingPack();
            Pack1.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            Pack1.IsEnable = true;

            // Configs are added in warning, protect, delay order. The charge-current set reads
            // them back by positions 0, 1 and 2.
            Pack1.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            Pack1.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            Pack1.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            source.Add(Pack1);
            #endregion

            #region Pack_BatteryParameter
            // The battery-parameter group sets CanSetEnable to false, unlike the two current
            // groups.
            BMSSettingPack Pack2 = new BMSSettingPack();
            Pack2.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            Pack2.IsEnable = true;
            Pack2.CanSetEnable = false;

            Pack2.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            Pack2.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            Pack2.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            source.Add(Pack2);
            #endregion

            #region Pack_DisChargeCurrent 
            // This group has six configs. Their positions 0 to 5 are the ones read by the first
            // discharge set (0 to 2), the second discharge set (3 and 4) and the short-circuit
            // delay set (5). Adding or reordering entries changes what those commands send.
            BMSSettingPack Pack3 = new BMSSettingPack();
            Pack3.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            Pack3.IsEnable = true;

            Pack3.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            Pack3.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            Pack3.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            Pack3.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            Pack3.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            Pack3.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            source.Add(Pack3);
            #endregion

            #region Pack_BalancedSleepVoltageSetting  
            // The balancing/sleep group also sets CanSetEnable to false. Its voltage entries are
            // given decimal numbers such as 3.3 and 4.5, while the other entries use whole
            // numbers.
            BMSSettingPack Pack4 = new BMSSettingPack();
            Pack4.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            Pack4.IsEnable = true;
            Pack4.CanSetEnable = false;

            Pack4.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            Pack4.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            Pack4.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            Pack4.Configs.Add(new BMSConfig(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            source.Add(Pack4);
            #endregion

            // The caller gets a new collection on each call, so no group instances are shared
            // between calls.
            return source;
        }
        #endregion

        /// <summary>
        /// Builds four threshold forms in the order single over-charge, single over-discharge,
        /// total over-charge and total over-discharge. That order matches the FormCfg1 indexes 0 to
        /// 3 read by the commands 0xD0, 0xD2, 0xD4 and 0xD6.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> formConfig1 = new ObservableCollection<BMSFormConfig1>();

            #region 1 单体过充
            // Warning, protect and recovery share one 2.5 to 4.5 range. After the × 1000 encoding,
            // that becomes 2500 to 4500, and the 1000 to 5000 delay becomes 10 to 50 on the wire.
            BMSFormConfig1 form1 = new BMSFormConfig1();
            form1.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            form1.MinWarnning = 2.5;
            form1.MaxWarnning = 4.5;
            form1.MinProtect = 2.5;
            form1.MaxProtect = 4.5;
            form1.MinProtectRecovery = 2.5;
            form1.MaxProtectRecovery = 4.5;
            form1.MinProtectDelay = 1000;
            form1.MaxProtectDelay = 5000;
            formConfig1.Add(form1);
            #endregion

            #region 2 单体过放
            // This form and the total over-discharge form set CheckMethod to true; the two
            // over-charge forms leave it unset.
            BMSFormConfig1 form2 = new BMSFormConfig1();
            form2.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            form2.MinWarnning = 2;
            form2.MaxWarnning = 3.5;
            form2.MinProtect = 2;
            form2.MaxProtect = 3.5;
            form2.CheckMethod = true;
            form2.MinProtectRecovery = 2;
            form2.MaxProtectRecovery = 3.5;
            form2.MinProtectDelay = 1000;
            form2.MaxProtectDelay = 5000;
            formConfig1.Add(form2);
            #endregion

            #region 3 总体过充
            // The 20 to 65 range encodes to 20000 to 65000, which is the largest span here that
            // still fits the 16-bit fields.
            BMSFormConfig1 form3 = new BMSFormConfig1();
            form3.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            form3.MinWarnning = 20;
            form3.MaxWarnning = 65;
            form3.MinProtect = 20;
            form3.MaxProtect = 65;
            form3.MinProtectRecovery = 20;
            form3.MaxProtectRecovery = 65;
            form3.MinProtectDelay = 1000;
            form3.MaxProtectDelay = 5000;
            formConfig1.Add(form3);
            #endregion

            #region 4 总体过放
            // The 15 to 50 range encodes to 15000 to 50000 at the × 1000 scale used by command
            // 0xD6.
            BMSFormConfig1 form4 = new BMSFormConfig1();
            form4.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            form4.MinWarnning = 15;
            form4.MaxWarnning = 50;
            form4.MinProtect = 15;
            form4.CheckMethod = true;
            form4.MaxProtect = 50;
            form4.MinProtectRecovery = 15;
            form4.MaxProtectRecovery = 50;
            form4.MinProtectDelay = 1000;
            form4.MaxProtectDelay = 5000;
            formConfig1.Add(form4);
            #endregion

            // Index order in this collection is what the Set methods depend on, so a new form
            // should be appended rather than inserted.
            return formConfig1;
        }
    }
}
