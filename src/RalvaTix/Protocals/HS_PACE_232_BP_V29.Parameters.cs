/*
 * Turns values held on a BMS model into request frames for a serial battery-management device, and
 * builds the setting lists those values come from. Most Set methods read one group of values from
 * the instance, scale each to an integer and split it into high byte then low byte in a
 * fixed-length payload. They pass that payload, Instance.Adr and a command byte to GenCommand.
 * Each Read method sends its paired command with an empty payload to the given address. From 0xD0
 * to 0xE7 each set code is even and its read code is the next odd value. The entries added by
 * GenSettingPack and GenFormSetting1 appear in the order whose positions the Set methods read from
 * BmsCfgs and FormCfg1.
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
    public partial class HS_PACE_232_BP_V29 : RalvaTix.Abstract.RS232Protocal
    {
        /// <summary>
        /// Sends the product text held at SystemCfgs[7].Configs[0] as command 0xC3 with a 20-byte
        /// payload. Encoding.ASCII replaces any non-ASCII character with '?', and a null string
        /// makes GetBytes throw before any frame is built.
        /// </summary>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC3;
            string product = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] ASCToBytes = new byte[20];
            byte[] array2 = Encoding.ASCII.GetBytes(product);
            // The field is fixed at 20 bytes. Shorter text is padded with trailing zeros. Text
            // longer than 20 bytes is truncated to the first 20 bytes.
            Array.Copy(array2, 0, ASCToBytes, 0, Math.Min(array2.Length, ASCToBytes.Length));
            // The same closing steps end every method below: build the frame with GenCommand from
            // payload, address and command byte, then store both the frame and the bare command
            // byte in the returned SendPack.
            byte[] clientHexString = GenCommand(ASCToBytes, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Uses the same 20-byte ASCII layout as 0xC3, but command 0xC4 takes its text from the
        /// next entry, SystemCfgs[7].Configs[1]. Text over 20 bytes is cut and shorter text is
        /// zero-padded, exactly as above.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xC4;
            string product = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] ASCToBytes = new byte[20];
            byte[] array2 = Encoding.ASCII.GetBytes(product);
            Array.Copy(array2, 0, ASCToBytes, 0, Math.Min(array2.Length, ASCToBytes.Length));
            byte[] clientHexString = GenCommand(ASCToBytes, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds the 8-byte payload for command 0xD0 from FormCfg1[0]. Byte 0 is the enable flag
        /// (1 or 0). Bytes 1–6 are the warning, protect and recovery values, each multiplied by
        /// 1000 and sent high byte first. Byte 7 is the delay divided by 100. For example, a
        /// warning of 3.6 becomes 3600 = 0x0E10, sent as 0x0E then 0x10, and a delay of 2000
        /// becomes 20.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD0;
            byte[] parameter = new byte[8];
            parameter[0] = Instance.FormCfg1[0].IsEnable ? (byte)0x01 : (byte)0x00;
            // double.Parse follows the current culture's number format and throws on text it
            // cannot read, so one bad value stops the whole frame. The int cast drops any
            // fraction. Then >> 8 keeps the high byte, and the plain (byte) cast on the next line
            // keeps the low byte. Anything above 65535 loses its upper bits.
            parameter[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            parameter[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            parameter[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            parameter[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            parameter[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            parameter[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The delay is divided as a double and then truncated, so 1050 gives 10. The 1000–5000
            // delay limits set in GenFormSetting1 give 10 to 50, well inside one byte.
            parameter[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read requests carry no payload. An empty array goes to GenCommand, so the frame holds
        /// only the address, the command byte and whatever GenCommand itself adds. Every Read
        /// method in this class follows this pattern.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD1;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same layout and scaling as 0xD0, but for FormCfg1[1]. A protect value of 2.8 becomes
        /// 2800 = 0x0AF0, sent as 0x0A then 0xF0.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD2;
            byte[] parameter = new byte[8];
            parameter[0] = Instance.FormCfg1[1].IsEnable ? (byte)0x01 : (byte)0x00;
            parameter[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            parameter[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            parameter[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            parameter[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            parameter[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            parameter[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            parameter[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Reads back the values written by 0xD2, using the next code up.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD3;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 8-byte layout as 0xD0, with FormCfg1[2]. Here the inputs are larger, so 54 becomes
        /// 54000 = 0xD2F0, sent as 0xD2 then 0xF0.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD4;
            byte[] parameter = new byte[8];
            parameter[0] = Instance.FormCfg1[2].IsEnable ? (byte)0x01 : (byte)0x00;
            // The MaxWarnning of 65 that GenFormSetting1 gives this row becomes 65000, which still
            // fits the two bytes. Anything above 65.535 would lose its upper bits.
            parameter[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            parameter[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            parameter[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            parameter[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            parameter[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            parameter[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            parameter[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xD4.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD5;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 8-byte layout with FormCfg1[3]. Its 15–50 limits from GenFormSetting1 map to
        /// 15000–50000 on the wire.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD6;
            byte[] parameter = new byte[8];
            parameter[0] = Instance.FormCfg1[3].IsEnable ? (byte)0x01 : (byte)0x00;
            parameter[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            parameter[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            parameter[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            parameter[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            parameter[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            parameter[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            parameter[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xD6. The read codes D1, D3, D5 and D7 follow the same order as FormCfg1
        /// indices 0 to 3.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD7;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds the 6-byte payload for 0xD8 from BmsCfgs[0], which lines up with the first group
        /// GenSettingPack adds. The payload is the enable flag, then Configs[0] and Configs[1] as
        /// unscaled 16-bit values, then Configs[2] divided by 100 as one byte.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD8;
            byte[] parameter = new byte[6];
            parameter[0] = Instance.BmsCfgs[0].IsEnable ? (byte)0x01 : (byte)0x00;
            // Unlike the FormCfg1 voltages, these values are not multiplied first. Only the
            // fraction is dropped, so 120.7 goes out as 120 = 0x0078.
            parameter[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            parameter[2] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            parameter[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            parameter[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            // The cast to int comes before the division here, so the division is an integer one. A
            // delay of 1250 gives 12, and 10000 gives 100.
            parameter[5] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);

            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xD8.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD9;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 6-byte layout as 0xD8, read from BmsCfgs[2]. Its first three configs line up with
        /// the warning, first protect and first delay entries that GenSettingPack adds to its third
        /// group. Configs[3] to Configs[5] of that group go out separately through 0xE2 and 0xE4.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDA;
            byte[] parameter = new byte[6];
            parameter[0] = Instance.BmsCfgs[2].IsEnable ? (byte)0x01 : (byte)0x00;
            parameter[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            parameter[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            parameter[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            parameter[4] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            // Same integer division by 100 as in 0xD8, so 500 gives 5 and 999 also gives 9.
            parameter[5] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);

            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xDA.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDB;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds a 13-byte payload for 0xDC from two FormCfg2 entries. Byte 0 is the enable flag
        /// of FormCfg2[0] only. Bytes 1–6 carry its warning, protect and recovery values, and bytes
        /// 7–12 carry the same three values from FormCfg2[2]. The enable flag of the second entry
        /// is not sent.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDC;
            byte[] parameter = new byte[13];

            parameter[0] = Instance.FormCfg2[0].IsEnable ? (byte)0x01 : (byte)0x00;
            // Each temperature is offset by 273 and multiplied by 10 before splitting, so values
            // below zero still become positive integers. For example, 45 gives 3180 = 0x0C6C, and
            // -10 gives 2630 = 0x0A46.
            parameter[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            parameter[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            parameter[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            parameter[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            parameter[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            parameter[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));

            // The second group starts at byte 7. Its position inside the payload is fixed, so
            // swapping which FormCfg2 entry feeds which half changes what the device receives.
            parameter[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            parameter[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            parameter[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            parameter[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            parameter[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            parameter[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));

            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xDC.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDD;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 13-byte layout as 0xDC. The enable flag and first group come from FormCfg2[1], and
        /// the second group comes from FormCfg2[3].
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDE;
            byte[] parameter = new byte[13];

            parameter[0] = Instance.FormCfg2[1].IsEnable ? (byte)0x01 : (byte)0x00;
            parameter[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            parameter[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            parameter[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            parameter[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            parameter[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            parameter[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));

            // FormCfg2[3] fills bytes 7–12 with the same +273, ×10 scaling, so 0 gives 2730 =
            // 0x0AAA.
            parameter[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            parameter[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            parameter[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            parameter[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            parameter[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            parameter[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xDE.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDF;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds a 7-byte payload for 0xE0 from FormCfg2[4] alone. It holds the enable flag plus
        /// warning, protect and recovery, each with the +273, ×10 temperature scaling, and has no
        /// second group.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE0;
            byte[] parameter = new byte[7];

            parameter[0] = Instance.FormCfg2[4].IsEnable ? (byte)0x01 : (byte)0x00;
            parameter[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            parameter[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            parameter[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            parameter[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            parameter[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            parameter[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));

            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xE0.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE1;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds the 3-byte payload for 0xE2 with no enable flag. It holds BmsCfgs[2].Configs[3]
        /// as an unscaled 16-bit value, then Configs[4] divided by 25 as one byte.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE2;
            byte[] parameter = new byte[3];

            parameter[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            parameter[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            // This is integer division after the int cast, so 130 gives 5 and 2000 gives 80. A
            // value of 6400 or more no longer fits the byte and wraps.
            parameter[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);

            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xE2.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE3;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Sends a one-byte payload for 0xE4, taken from BmsCfgs[2].Configs[5], the last entry of
        /// that group.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE4;
            // Here the division happens on the double and the fraction is dropped afterwards, so
            // 260 gives 10.4 and then 10.
            byte[] parameter = { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xE4.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE5;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds a 13-byte payload for 0xE6 like 0xDC, but the indices run downward. The enable
        /// flag and first group come from FormCfg2[6], and the second group comes from FormCfg2[5].
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE6;
            byte[] parameter = new byte[13];

            parameter[0] = Instance.FormCfg2[6].IsEnable ? (byte)0x01 : (byte)0x00;
            parameter[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            parameter[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            parameter[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            parameter[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            parameter[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            parameter[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));

            // FormCfg2[5] fills bytes 7–12. Its enable flag is not sent.
            parameter[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            parameter[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            parameter[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            parameter[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            parameter[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            parameter[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read pair of 0xE6.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE7;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Sends the protocol selection as command 0x63 with two bytes. The first is the
        /// ProtocolSerial of the CAN list entry chosen by ProtocolSetting.CanProtocol, and the
        /// second is that of the RS485 list entry chosen by ProtocolSetting.RS485Protocol.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x63;
            byte[] parameter = new byte[2];
            // The selections are used directly as list indices, so a selection outside its list
            // throws before any frame is built.
            parameter[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            parameter[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] clientHexString = GenCommand(parameter, Instance.Adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Reads the inverter protocol selection. Unlike the 0xD0–0xE7 pairs, the read code 0x62 is
        /// one below its set code.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x62;
            byte[] parameter = new byte[0];
            byte[] clientHexString = GenCommand(parameter, adr, cmd);
            pack.command = clientHexString;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds four setting groups whose positions and inner Configs order line up with the
        /// indices read from BmsCfgs. Index 0 feeds 0xD8. Index 2, Configs[0] to Configs[5], feeds
        /// 0xDA, 0xE2 and 0xE4. Reordering groups or configs here shifts which value lands in which
        /// payload byte.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> rValue = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack pack0 = new BMSSettingPack();

            // Titles and config names are looked up by key through ResourceManager.Current; the
            // names passed to BMSConfig are cast to string.
            pack0.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            pack0.IsEnable = true;
            pack0.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            pack0.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            pack0.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            rValue.Add(pack0);

            BMSSettingPack pack1 = new BMSSettingPack();

            pack1.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            pack1.IsEnable = true;
            // Groups 1 and 3 set CanSetEnable to false while IsEnable stays true. None of the Set
            // methods in this file read BmsCfgs[1] or BmsCfgs[3].
            pack1.CanSetEnable = false;
            pack1.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            pack1.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            pack1.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            rValue.Add(pack1);

            BMSSettingPack pack2 = new BMSSettingPack();

            pack2.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            pack2.IsEnable = true;
            pack2.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            pack2.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            pack2.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // Configs 3 to 5 of this group sit at the positions that
            // SetDisChargeOverCurrent2Parameters and SetShortCircuitDelayParameters read from
            // BmsCfgs[2].
            pack2.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            pack2.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            pack2.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            rValue.Add(pack2);

            BMSSettingPack pack3 = new BMSSettingPack();

            // Fourth group, at index 3, with fractional arguments for the two voltage entries
            // below.
            pack3.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            pack3.IsEnable = true;
            pack3.CanSetEnable = false;
            pack3.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            pack3.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            pack3.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            pack3.Configs.Add(new BMSConfig((string)RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            rValue.Add(pack3);
            return rValue;
        }

        /// <summary>
        /// Builds four rows in the order whose indices the 0xD0, 0xD2, 0xD4 and 0xD6 Set methods
        /// read: single overcharge, single over-discharge, total overcharge and total
        /// over-discharge. Each row gives the same Min/Max limits to warning, protect and recovery,
        /// and a delay window of 1000 to 5000.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> rValue = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 item0 = new BMSFormConfig1();
            item0.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // With the ×1000 scaling in SetSingleOverChargeParameters, limits of 2.5–4.5 become
            // 2500–4500 on the wire.
            item0.MinWarnning = 2.5;
            item0.MaxWarnning = 4.5;
            item0.MinProtect = 2.5;
            item0.MaxProtect = 4.5;
            item0.MinProtectRecovery = 2.5;
            item0.MaxProtectRecovery = 4.5;
            // Delay limits of 1000–5000 become 10–50 after the division by 100 in the Set methods.
            item0.MinProtectDelay = 1000;
            item0.MaxProtectDelay = 5000;
            rValue.Add(item0);

            BMSFormConfig1 item1 = new BMSFormConfig1();
            item1.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            item1.MinWarnning = 2;
            item1.MaxWarnning = 3.5;
            item1.MinProtect = 2;
            item1.MaxProtect = 3.5;
            // CheckMethod is set to true only on the two over-discharge rows, items 1 and 3.
            item1.CheckMethod = true;
            item1.MinProtectRecovery = 2;
            item1.MaxProtectRecovery = 3.5;
            item1.MinProtectDelay = 1000;
            item1.MaxProtectDelay = 5000;
            rValue.Add(item1);

            BMSFormConfig1 item2 = new BMSFormConfig1();
            item2.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Total-voltage limits of 20–65 reach at most 65000 after ×1000, which still fits the
            // 16 bits the Set method sends.
            item2.MinWarnning = 20;
            item2.MaxWarnning = 65;
            item2.MinProtect = 20;
            item2.MaxProtect = 65;
            item2.MinProtectRecovery = 20;
            item2.MaxProtectRecovery = 65;
            item2.MinProtectDelay = 1000;
            item2.MaxProtectDelay = 5000;
            rValue.Add(item2);

            BMSFormConfig1 item3 = new BMSFormConfig1();
            item3.Title = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            item3.MinWarnning = 15;
            item3.MaxWarnning = 50;
            item3.MinProtect = 15;
            item3.CheckMethod = true;
            item3.MaxProtect = 50;
            item3.MinProtectRecovery = 15;
            item3.MaxProtectRecovery = 50;
            item3.MinProtectDelay = 1000;
            item3.MaxProtectDelay = 5000;
            rValue.Add(item3);

            // Rows are returned in the order they were added, so index 0 to 3 matches the FormCfg1
            // positions used above.
            return rValue;
        }
    }
}
