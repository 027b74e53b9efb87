/*
 * Builds the outgoing RS-232 frames that read and write protection, current, temperature and
 * protocol parameters, and the localized setting groups used to edit them. Each Set method reads
 * fixed positions of FormCfg1, FormCfg2, BmsCfgs, SystemCfgs or the protocol lists on the given
 * BMS instance, scales and truncates those values, and packs them high byte first into a payload
 * of fixed length. Each Read method sends an empty payload. Both kinds pass payload, address and
 * command code to GenCommand and return a SendPack carrying the frame and the code, so a reply can
 * be matched to its request. Most read codes are one above their set code.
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
    public partial class HS_PACE_232_XY_V1 : RS232Protocal
    {
        /// <summary>
        /// Writes the product information string as a fixed 20-byte ASCII field. Shorter text is
        /// padded with zero bytes. Characters outside ASCII become '?', and a string longer than 20
        /// bytes is cut to 20.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xC4;
            // Index 7 of SystemCfgs and index 1 of its Configs are fixed positions.
            // Encoding.ASCII.GetBytes throws on a null string, so a missing SetStrValue stops the
            // method before any frame is built.
            string str = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] b = new byte[20];
            var temp = System.Text.Encoding.ASCII.GetBytes(str);
            Array.Copy(temp, 0, b, 0, Math.Min(temp.Length, b.Length));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Packs FormCfg1[0] into 8 bytes: an enable flag, then the warning, protection and
        /// recovery values, each multiplied by 1000, truncated to int and sent as two bytes high
        /// first, then the delay divided by 100 in one byte. For example, a warning value of 3.5
        /// becomes 3500 = 0x0DAC and is sent as 0x0D, 0xAC. A delay of 2000 becomes 20 = 0x14.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xD0;
            byte[] b = new byte[8];
            b[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0x01 : 0x00);
            // Each string is parsed again for its high and low byte, and text that double.Parse
            // rejects throws, so no pack is returned. The byte cast keeps only eight bits, so in
            // an unchecked context a value above 65.535 loses its upper bits. A negative value is
            // sent in two's complement: -1 gives -1000, sent as 0xFC, 0x18.
            b[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000)) >> 8);
            b[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            b[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000)) >> 8);
            b[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            b[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000)) >> 8);
            b[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The division happens before the cast, so only whole hundreds count: 250 gives 2. A
            // delay of 25600 or more wraps within the byte, because 25600 / 100 = 256.
            b[7] = (byte)((int)((double.Parse(Instance.FormCfg1[0].ProtectionDelayValue)) / 100));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Request with no payload. Its code 0xD1 is one above the matching set code 0xD0.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xD1;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Same 8-byte layout and scaling as SetSingleOverChargeParameters, with values from
        /// FormCfg1[1] under code 0xD2.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xD2;
            byte[] b = new byte[8];
            b[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0x01 : 0x00);
            b[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000)) >> 8);
            b[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            b[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000)) >> 8);
            b[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            b[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000)) >> 8);
            b[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            b[7] = (byte)((int)((double.Parse(Instance.FormCfg1[1].ProtectionDelayValue)) / 100));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// Empty-payload request under 0xD3, paired with set code 0xD2.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xD3;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// Same 8-byte layout, with values from FormCfg1[2] under 0xD4. After scaling by 1000, a
        /// value fits the two bytes only up to 65.535.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xD4;
            byte[] b = new byte[8];
            b[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0x01 : 0x00);
            b[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000)) >> 8);
            b[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            b[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000)) >> 8);
            b[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            b[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000)) >> 8);
            b[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            b[7] = (byte)((int)((double.Parse(Instance.FormCfg1[2].ProtectionDelayValue)) / 100));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xD5, paired with set code 0xD4.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xD5;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Same 8-byte layout and scaling, with values from FormCfg1[3] under 0xD6.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xD6;
            byte[] b = new byte[8];
            b[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0x01 : 0x00);
            b[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000)) >> 8);
            b[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            b[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000)) >> 8);
            b[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            b[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000)) >> 8);
            b[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            b[7] = (byte)((int)((double.Parse(Instance.FormCfg1[3].ProtectionDelayValue)) / 100));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xD7, paired with set code 0xD6.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xD7;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// Fills a 15-byte payload from Configs[0] to Configs[11] of BmsCfgs[0], in order.
        /// Configs[0] and Configs[3] to Configs[10] take one byte each, Configs[2] and Configs[11]
        /// take two bytes high first, and Configs[1] is scaled as noted below. Every value passes
        /// through double.Parse and a truncating int cast. So 7.9 in a one-byte field is sent as 7,
        /// and 300 in a one-byte field wraps to 44 in an unchecked context.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0x70;
            byte[] b = new byte[15];
            b[0] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            // The value is scaled before it is cast to int, so one decimal place is kept. For
            // example, 12.5 becomes 125, sent as 0x00, 0x7D.
            b[1] = (byte)(((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) * 10)) >> 8);
            b[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) * 10));
            // No scaling here: 1500 is sent as 0x05, 0xDC.
            b[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)) >> 8);
            b[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue));
            b[5] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[3].NewValue));
            b[6] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[4].NewValue));
            b[7] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[5].NewValue));
            b[8] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[6].NewValue));
            b[9] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[7].NewValue));
            b[10] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[8].NewValue));
            b[11] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[9].NewValue));
            b[12] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[10].NewValue));
            // Configs[11] ends the payload as a two-byte field. GenSettingPack also adds twelve
            // entries to its first group, the same count as the indices read here.
            b[13] = (byte)(((int)double.Parse(Instance.BmsCfgs[0].Configs[11].NewValue)) >> 8);
            b[14] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[11].NewValue));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0x71, paired with set code 0x70.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0x71;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Sends one value from BmsCfgs[2].Configs[0], unscaled and high byte first. For example,
        /// 200 becomes 0x00, 0xC8.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0x72;
            byte[] b = new byte[2];
            b[0] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            b[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0x73, paired with set code 0x72.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0x73;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Packs two groups into 13 bytes. First comes the enable flag of FormCfg2[0], then the
        /// warning, protection and recovery values of FormCfg2[0], then the same three values of
        /// FormCfg2[2]. Each value has 273 added and is multiplied by 10 before truncation. So 45
        /// becomes 3180 = 0x0C6C, sent as 0x0C, 0x6C, and -10 becomes 2630 = 0x0A46.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xDC;
            byte[] b = new byte[13];
            b[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 0x01 : 0x00);
            b[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].WarnningValue)+273) * 10)) >> 8);
            b[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            b[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10)) >> 8);
            b[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            b[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            b[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // From here on the values come from FormCfg2[2]. Its IsEnable is not read, so the
            // single flag in b[0] belongs to FormCfg2[0].
            b[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10)) >> 8);
            b[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            b[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10)) >> 8);
            b[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            b[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            b[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xDD, paired with set code 0xDC.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xDD;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// Same 13-byte layout and the same add-273, multiply-by-10 scaling as the high temperature
        /// set. The flag and first three values come from FormCfg2[1], the last three from
        /// FormCfg2[3], under code 0xDE.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xDE;
            byte[] b = new byte[13];
            b[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 0x01 : 0x00);
            b[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10)) >> 8);
            b[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            b[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10)) >> 8);
            b[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            b[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            b[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            b[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10)) >> 8);
            b[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            b[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10)) >> 8);
            b[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            b[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            b[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xDF, paired with set code 0xDE.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xDF;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// Seven bytes from FormCfg2[4] alone: the enable flag plus three values, scaled as in the
        /// battery temperature sets. For example, 85 becomes 3580 = 0x0DFC.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xE0;
            byte[] b = new byte[7];
            b[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 0x01 : 0x00);
            b[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10)) >> 8);
            b[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            b[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10)) >> 8);
            b[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            b[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            b[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xE1, paired with set code 0xE0.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xE1;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Three bytes: BmsCfgs[2].Configs[3] as an unscaled two-byte value, then Configs[4]
        /// divided by 25 in one byte. The int cast comes before the division, so integer division
        /// drops the remainder: 310 gives 12. Values from 6400 upward wrap within the byte.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xE2;
            byte[] b = new byte[3];
            b[0] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            b[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            b[2] = (byte)(((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue))) / 25);
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xE3, paired with set code 0xE2.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xE3;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }


        /// <summary>
        /// One byte: BmsCfgs[2].Configs[1], truncated and then divided by 25 with integer division.
        /// So 300 is sent as 12, and 120 as 4, because 4.8 is cut down.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xE4;
            byte[] b = new byte[1] { (byte)(((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue))) / 25) };
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xE5, paired with set code 0xE4.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = cmd = 0xE5;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Uses the 13-byte temperature layout, but the flag and first three values come from
        /// FormCfg2[6] and the last three from FormCfg2[5]. The payload order is therefore the
        /// reverse of the list order.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0xE6;
            byte[] b = new byte[13];
            b[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 0x01 : 0x00);
            b[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10)) >> 8);
            b[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            b[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10)) >> 8);
            b[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            b[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            b[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            b[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10)) >> 8);
            b[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            b[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10)) >> 8);
            b[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            b[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            b[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Empty-payload request under 0xE7, one above its set code 0xE6.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = 0xE7;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Sends two one-byte protocol serials. The first is the CANProtocolList entry picked by
        /// ProtocolSetting.CanProtocol, the second is the RS485ProtocolList entry picked by
        /// ProtocolSetting.RS485Protocol. Both settings are used directly as list indices.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            var sendPack = new SendPack();
            byte cmd = 0x63;
            byte[] b = new byte[2];
            b[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            b[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            var command = GenCommand(b, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// The read code 0x62 is one below the set code 0x63, the reverse of the other pairs in
        /// this class.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            var sendPack = new SendPack();
            byte cmd = 0x62;
            byte[] b = new byte[0];
            var command = GenCommand(b, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Builds a new collection on each call with four groups, in this order: special charge
        /// current with twelve configs, battery parameters with three, sleep delay with two, and
        /// balance and sleep voltage with four. Titles and labels are looked up by key through
        /// ResourceManager.Current. Every group has IsEnable true and CanSetEnable false.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> temp = new ObservableCollection<BMSSettingPack>();


            BMSSettingPack bMS = new BMSSettingPack();
            bMS.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SpecialChargeCurrent");
            bMS.IsEnable = true;
            bMS.CanSetEnable = false;
            // The order of the Configs.Add calls fixes each entry's index within its group.
            // Inserting or moving a line shifts every later index.
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_MaxCurrent"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_MinCurrentProtect"), 0, 1, 6553.5, false));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCWarningPercent"), 0, 1, 65535, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect1Percent"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect1Delay"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect2Percent"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect2Delay"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect3Percent"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect3Delay"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect4Percent"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect4Delay"), 0, 1, 255, true));
            bMS.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCRecoverDelay"), 0, 1, 65535, true));
            // Groups are added in sequence, so their indices in the returned collection are 0 to
            // 3.
            temp.Add(bMS);

            BMSSettingPack bMS2 = new BMSSettingPack();
            bMS2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            bMS2.IsEnable = true;
            bMS2.CanSetEnable = false;
            // This call, and the two for balance start-up voltage and single sleep voltage, pass
            // no trailing boolean. BMSConfig decides what the missing argument means.
            bMS2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            bMS2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            bMS2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            temp.Add(bMS2);

            BMSSettingPack bMS3 = new BMSSettingPack();
            bMS3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SleepDelay");
            bMS3.IsEnable = true;
            bMS3.CanSetEnable = false;
            bMS3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SleepDelayS"), 0, 1000, 65535, true));
            bMS3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            temp.Add(bMS3);

            BMSSettingPack bMS4 = new BMSSettingPack();
            bMS4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            bMS4.IsEnable = true;
            bMS4.CanSetEnable = false;
            bMS4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            bMS4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            bMS4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            bMS4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            temp.Add(bMS4);

            // The caller gets the collection itself; nothing in this class keeps a reference to
            // it.
            return temp;
        }
    }
}
