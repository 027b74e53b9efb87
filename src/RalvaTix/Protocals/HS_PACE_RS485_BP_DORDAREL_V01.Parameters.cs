/*
 * Builds request frames for reading and writing battery-management protection settings over
 * RS-485, and the default setting forms the user edits. Each Set method takes one or two entries
 * from the BMS instance's FormCfg1, FormCfg2, BmsCfgs or ProtocolSetting and parses their text
 * values. It scales them to fixed-point integers, packs them high byte first into a payload, and
 * passes payload, Instance.Adr and a command byte to GenCommand. Each Read method sends its paired
 * command with an empty payload; the pairs run from 0xD0 to 0xE7, plus 0xEC/0xEB for the inverter
 * protocol. The fixed indices the Set methods use line up with the order in which GenFormSetting1
 * and GenSettingPack add their entries, so keep that order and these indices in step.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 485数据表实现
    /// </summary>
    public partial class HS_PACE_RS485_BP_DORDAREL_V01 : RS485Protocal
    {
        /// <summary>
        /// Writes the single-cell overcharge thresholds from FormCfg1[0], the first form
        /// GenFormSetting1 creates, as an 8-byte payload. It holds the enable flag, then warning,
        /// protect and recovery voltages, each as a 16-bit count of thousandths with the high byte
        /// first, then the delay divided by 100.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD0;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            // Voltage is multiplied by 1000 and truncated to int. A warning of 3.5 gives 3500 =
            // 0x0DAC, so data[1] = 0x0D and data[2] = 0xAC. Double.Parse throws on null or
            // non-numeric text and uses the current culture's decimal separator. The byte casts
            // keep only 16 bits in total, so 65.536 or more would lose its upper bits.
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));

            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));

            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));

            // The delay is divided by 100 and truncated into one byte, so the 1000 to 5000 range
            // GenFormSetting1 allows goes out as 10 to 50. A delay of 25600 or more would not fit
            // the byte and keeps only its low 8 bits.
            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100)));

            // GenCommand, from the base class, combines the payload with the device address and
            // command byte into the frame stored in command; every method here calls it the same
            // way.
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            // PACKCOMMAND keeps the unframed 8-byte payload next to the framed command.
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        /// <summary>
        /// Requests the single-cell overcharge settings with command 0xD1, one above its Set
        /// counterpart. The payload is empty, so only the address and command byte reach
        /// GenCommand.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD1;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Uses the same layout and scaling as the overcharge writer, but reads FormCfg1[1], the
        /// single-cell overdischarge form, and sends command 0xD2. For example, a protect value of
        /// 2.5 becomes 2500 = 0x09C4, written as data[3] = 0x09 and data[4] = 0xC4.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD2;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));

            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));

            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));

            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100)));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        /// <summary>
        /// Reads back the single-cell overdischarge settings with command 0xD3 and no payload.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD3;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes total pack overvoltage from FormCfg1[2] with the same thousandths scaling and
        /// command 0xD4. GenFormSetting1 caps this form at 65, which encodes as 65000 = 0xFDE8,
        /// close to the 65535 the two bytes can hold.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD4;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));

            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));

            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));

            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100)));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        /// <summary>
        /// Requests total overvoltage settings, command 0xD5, empty payload.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD5;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes total pack undervoltage from FormCfg1[3] with command 0xD6, in the same 8-byte
        /// layout as the other three voltage writers. A protect value of 40 goes out as 40000 =
        /// 0x9C40.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD6;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));

            data[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));

            data[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));

            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100)));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests total undervoltage settings, command 0xD7, empty payload.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD7;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes charge overcurrent settings from BmsCfgs[0] as a 6-byte payload: enable flag,
        /// warning current, protect current and delay. Configs[0], [1] and [2] line up with the
        /// warning, protect and delay entries GenSettingPack adds to its first pack, so the order
        /// of those Add calls matters.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD8;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            // Currents are sent as whole numbers with no scaling. The parsed double is truncated
            // toward zero, so 100.9 becomes 100 = 0x0064, written as 0x00, 0x64.
            data[1] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            data[2] = (byte)((int)(Double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)));

            data[3] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            data[4] = (byte)((int)(Double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)));

            // The delay is divided by 100 into one byte, so 2000 becomes 20. A value of 25600 or
            // more would not fit the byte.
            data[5] = (byte)((int)(Double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests charge overcurrent settings, command 0xD9, empty payload.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xD9;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes the first discharge overcurrent stage in the same 6-byte layout as the charge
        /// writer, with command 0xDA. It reads BmsCfgs[2], whose Configs[0] to [2] match the first
        /// three entries GenSettingPack adds to its discharge pack.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xDA;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            data[1] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            data[2] = (byte)((int)(Double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)));

            data[3] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            data[4] = (byte)((int)(Double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)));

            // As with charge current, the delay is divided by 100 and truncated, so 1550 goes out
            // as 15.
            data[5] = (byte)((int)(Double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests first-stage discharge overcurrent, command 0xDB, empty payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xDB;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes cell high-temperature limits as a 13-byte payload with command 0xDC. It starts
        /// with one enable flag, taken from FormCfg2[0]. Then come warning, protect and recovery
        /// for charging from FormCfg2[0], followed by the same three for discharging from
        /// FormCfg2[2].
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xDC;
            byte[] data = new byte[13];

            //电芯充电高温
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            // Each temperature is offset by 273 and scaled to tenths, then sent as 16 bits, high
            // byte first. For example, 45 gives (45 + 273) * 10 = 3180 = 0x0C6C, and -20 gives
            // 2530 = 0x09E2, so below-zero settings are still sent as positive numbers.
            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);

            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)(((Double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));

            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)(((Double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));

            //电芯放电高温
            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            // The discharge block starts at data[7] and uses the same offset and scaling, reading
            // FormCfg2[2].
            data[8] = (byte)(int)(((Double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));

            data[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)(((Double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10)));

            data[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)(((Double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND = data;
            return sendPack;
        }

        /// <summary>
        /// Requests cell high-temperature limits, command 0xDD, empty payload.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xDD;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes cell low-temperature limits with command 0xDE, in the same 13-byte layout as the
        /// high-temperature writer. Charging values come from FormCfg2[1], which also supplies the
        /// single enable flag, and discharging values come from FormCfg2[3].
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xDE;
            byte[] data = new byte[13];

            //电芯充电低温
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            // A low limit of -10 becomes (-10 + 273) * 10 = 2630 = 0x0A46, sent as 0x0A, 0x46.
            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);

            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)(((Double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));

            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)(((Double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));

            //电芯放电低温
            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            // The discharge low-temperature block runs from data[7] to data[12] and is taken from
            // FormCfg2[3].
            data[8] = (byte)(int)(((Double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));

            data[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)(((Double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10)));

            data[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)(((Double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            sendPack.PACKCOMMAND=data;
            return sendPack;
        }

        /// <summary>
        /// Requests cell low-temperature limits, command 0xDF, empty payload.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xDF;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes MOSFET high-temperature limits from FormCfg2[4] as a 7-byte payload with command
        /// 0xE0. It holds the enable flag plus warning, protect and recovery, using the same
        /// offset-and-tenths encoding as the cell temperature writers.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE0;
            byte[] data = new byte[7];

            data[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);

            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)(((Double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10)));

            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)(((Double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests MOSFET high-temperature limits, command 0xE1, empty payload.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE1;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes the second discharge overcurrent stage as 3 bytes with no enable flag, using
        /// command 0xE2. The current from BmsCfgs[2].Configs[3] goes out as a 16-bit whole number,
        /// then the delay from Configs[4]. These are the fourth and fifth entries GenSettingPack
        /// adds to the discharge pack, after the three the first stage uses.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE2;
            byte[] data = new byte[3];
            data[0] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            data[1] = (byte)((int)(Double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));

            // This delay is divided by 25 rather than 100, so 500 becomes 20 and 2000 becomes 80.
            // Truncation drops the remainder, so 510 also becomes 20.
            data[2] = (byte)((int)(Double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests second-stage discharge overcurrent, command 0xE3, empty payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE3;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes only the short-circuit delay with command 0xE4, as a single byte. The byte is
        /// BmsCfgs[2].Configs[5], the sixth discharge-pack entry, divided by 25, so 200 becomes 8
        /// and 500 becomes 20.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE4;
            byte[] data = new byte[] { (byte)((int)((Double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25))) };

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests the short-circuit delay, command 0xE5, empty payload.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE5;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes ambient temperature limits as a 13-byte payload in the cell temperature layout,
        /// with command 0xE6. The enable flag and the first block of three come from FormCfg2[6],
        /// and the second block comes from FormCfg2[5].
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE6;
            byte[] data = new byte[13];

            data[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);

            data[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((Double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);

            data[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)(((Double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10)));

            data[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)(((Double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));

            // The second block starts here and reads FormCfg2[5]; that entry's IsEnable is not
            // part of the payload.
            data[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)(((Double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));

            data[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)(((Double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10)));

            data[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)(((Double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests ambient temperature limits, command 0xE7, empty payload.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE7;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Writes the inverter protocol selection as 3 bytes with command 0xEC. Only Mode 1 sends
        /// the chosen CAN protocol, the RS-485 protocol and the mode itself. Each is cast to byte,
        /// so values above 255 keep only their low 8 bits.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xEC;
            byte[] data = new byte[3];
            if (Instance.ProtocolSetting.Mode == 1)
            {
                data[0] = (byte)Instance.ProtocolSetting.CanProtocol;
                data[1] = (byte)Instance.ProtocolSetting.RS485Protocol;
                data[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                // Any Mode other than 1, including 0, sends 0xFF for both protocol bytes and 0x00
                // as the mode, whatever CanProtocol and RS485Protocol hold.
                data[0] = 0xFF;
                data[1] = 0xFF;
                data[2] = 0x00;
            }
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Requests the inverter protocol selection. Unlike the other pairs, the read command 0xEB
        /// is one below the write command 0xEC rather than one above.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xEB;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            sendPack.command = command;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// Builds four setting packs: charge current, cell parameters, discharge current, and
        /// balancing and sleep voltage. Each title and entry name comes from the localized resource
        /// string for its key. Each pack's position in the collection, and each entry's position
        /// within Configs, lines up with the fixed indices the overcurrent and short-circuit
        /// writers use, so adding or reordering entries changes which value lands in which frame.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> settings = new ObservableCollection<BMSSettingPack>();
            //充电电流
            BMSSettingPack chargePack = new BMSSettingPack();
            // This is index 0; its three Configs match warning, protect and delay in
            // SetChargeOverCurrentParameters.
            chargePack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            chargePack.IsEnable = true;
            chargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 150, true));
            chargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 150, true));
            chargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            settings.Add(chargePack);
            //电芯参数信息
            BMSSettingPack batteryPack = new BMSSettingPack();
            batteryPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            batteryPack.IsEnable = true;
            // CanSetEnable is cleared only on this pack and on the balancing and sleep pack; the
            // charge and discharge packs leave it unset.
            batteryPack.CanSetEnable = false;
            batteryPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            batteryPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            batteryPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            settings.Add(batteryPack);
            //放电电流
            BMSSettingPack disChargePack = new BMSSettingPack();
            // This is index 2: Configs[0] to [2] feed the first discharge stage, [3] and [4] the
            // second stage, and [5] the short-circuit delay.
            disChargePack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            disChargePack.IsEnable = true;
            disChargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 150, true));
            disChargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 150, true));
            disChargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            disChargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            disChargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            disChargePack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            settings.Add(disChargePack);
            //休眠电压
            BMSSettingPack addPack = new BMSSettingPack();
            addPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            addPack.IsEnable = true;
            addPack.CanSetEnable = false;
            // These two voltage entries pass fractional numbers and leave out the trailing true
            // argument that most other entries pass.
            addPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            addPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            addPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2.0, 4.0));
            addPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            settings.Add(addPack);
            return settings;
        }

        /// <summary>
        /// Builds the four voltage forms in the order the voltage writers read them from FormCfg1.
        /// Single-cell overcharge is at 0, single-cell overdischarge at 1, total overvoltage at 2
        /// and total undervoltage at 3. Each form uses one shared minimum and maximum for warning,
        /// protect and recovery, and a 1000 to 5000 delay range, which the writers send as 10 to 50
        /// after dividing by 100.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            //单体过充（充电电压1）
            ObservableCollection<BMSFormConfig1> ac = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 c0 = new BMSFormConfig1();
            c0.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // Cell voltage limits of 2.5 to 4.5 become 2500 to 4500 thousandths when written, well
            // inside the two-byte field.
            c0.MinWarnning = 2.5;
            c0.MaxWarnning = 4.5;
            c0.MinProtect = 2.5;
            c0.MaxProtect = 4.5;
            c0.MinProtectRecovery = 2.5;
            c0.MaxProtectRecovery = 4.5;
            c0.MinProtectDelay = 1000;
            c0.MaxProtectDelay = 5000;
            ac.Add(c0);
            //单体过放（放电电压1）
            BMSFormConfig1 c1 = new BMSFormConfig1();
            c1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            c1.MinWarnning = 2.0;
            c1.MaxWarnning = 3.5;
            c1.MinProtect = 2.0;
            c1.MaxProtect = 3.5;
            c1.MinProtectRecovery = 2.0;
            c1.MaxProtectRecovery = 3.5;
            c1.MinProtectDelay = 1000;
            c1.MaxProtectDelay = 5000;
            // CheckMethod is set only on the two discharge-side forms, c1 and c3; the charge-side
            // forms leave it unset.
            c1.CheckMethod = true;
            ac.Add(c1);
            //总压过压（充电电压2）
            BMSFormConfig1 c2 = new BMSFormConfig1();
            c2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Pack voltages range from 20 to 65 here and from 15 to 50 for undervoltage. The top
            // value of 65 encodes to 65000, near the limit of the two-byte field.
            c2.MinWarnning = 20;
            c2.MaxWarnning = 65;
            c2.MinProtect = 20;
            c2.MaxProtect = 65;
            c2.MinProtectRecovery = 20;
            c2.MaxProtectRecovery = 65;
            c2.MinProtectDelay = 1000;
            c2.MaxProtectDelay = 5000;
            ac.Add(c2);
            //总压过放（放电电压2）
            BMSFormConfig1 c3 = new BMSFormConfig1();
            c3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            c3.MinWarnning = 15;
            c3.MaxWarnning = 50;
            c3.MinProtect = 15;
            c3.MaxProtect = 50;
            c3.MinProtectRecovery = 15;
            c3.MaxProtectRecovery = 50;
            c3.MinProtectDelay = 1000;
            c3.MaxProtectDelay = 5000;
            c3.CheckMethod = true;
            ac.Add(c3);
            return ac;
        }
    }
}
