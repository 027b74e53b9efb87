/*
 * Builds the request frames that configure and query protection thresholds on a battery management
 * board over a serial link. Each Set method reads the user's values from the instance's setting
 * lists by position, scales them to integers, packs them high byte first into a payload, and hands
 * the payload, device address and command code to GenCommand. Each Read method sends its paired
 * code with an empty payload. Both kinds return a SendPack holding the built frame and the code.
 * GenSettingPack and GenFormSetting1 build the lists whose positions the Set methods index, so
 * reordering those lists changes which values each command sends.
 */
using RalvaTix.Abstract;
using System.Windows;
using System.Collections.ObjectModel;
using RalvaTix.ViewModel;
using RalvaTix.Model;
using RalvaTix.Model.Setting;
using RalvaTix.Model.Monitoring;
using RalvaTix.Interface;

using Panuon.UI.Silver.Core;

namespace RalvaTix.Protocals
{
    public partial class HS_PC_232_BP_YY_V11 : RS232Protocal
    {
        /// <summary>
        /// Packs FormCfg1[0], the first entry GenFormSetting1 builds, into eight bytes. The layout
        /// is an enable flag, then the warning, protect and recovery values each multiplied by 1000
        /// and split high byte first, then the delay divided by 100. For example, a warning of
        /// "3.5" gives 3500, which is 0x0DAC, so data[1] is 0x0D and data[2] is 0xAC. The 2.5 to
        /// 4.5 bounds set in GenFormSetting1 stay under 65535 after scaling.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            // Set codes in this file are even and the matching read code is one higher: 0xD0 here
            // and 0xD1 in ReadSingleOverChargeParameters. The inverter protocol pair is the
            // exception, using 0xEC to set and 0xEB to read.
            byte cmd = 0xD0;
            byte[] data = new byte[8];
            // The first byte is 0x01 when the entry is enabled and 0x00 otherwise; the values
            // below are encoded whether or not it is enabled.
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0x01 : 0x00);
            // double.Parse throws on a null or non-numeric string and reads the text with the
            // current culture, so the decimal separator depends on the machine's locale. Each
            // value is parsed once for each of its two bytes, and the (int) cast truncates toward
            // zero before the shift.
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            // Casting the int straight to byte keeps only its low eight bits, which is how each
            // low byte is taken. Because the high byte is also cast after shifting by 8, any bits
            // above the sixteenth are dropped.
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // The delay travels in a single byte in units of 100: "2000" becomes 20, and the 1000
            // to 5000 bounds give 10 to 50. Remainders are truncated, so "1050" sends 10.
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            // Only the address and the code go to GenCommand alongside the payload; the layout of
            // the finished frame is decided there.
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            // PACKCOMMAND keeps the raw payload next to the finished frame.
            info.PACKCOMMAND = data;
            return info;
        }

        /// <summary>
        /// A query passes an empty payload, so the frame carries only the address and code 0xD1.
        /// The address is given directly rather than taken from a BMS instance.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD1;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }

        /// <summary>
        /// Uses the same eight-byte layout as SetSingleOverChargeParameters, taken from
        /// FormCfg1[1], the second entry of GenFormSetting1, whose bounds of 2 to 3.5 scale to 2000
        /// to 3500.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD2;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            info.PACKCOMMAND = data;
            return info;
        }

        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD3;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }

        /// <summary>
        /// Uses FormCfg1[2], the entry with bounds of 20 to 65. At 65 the scaled value of 65000
        /// still fits two bytes, and "58" gives 58000, which is 0xE290.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD4;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            info.PACKCOMMAND = data;
            return info;
        }
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD5;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// Packs FormCfg1[3], whose 15 to 50 bounds scale to 15000 to 50000, in the same eight-byte
        /// layout.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD6;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD7;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// Current values are sent unscaled, as whole numbers high byte first, from the first pack
        /// GenSettingPack builds. Configs[0] and Configs[1] fill bytes 1 to 4, and Configs[2]
        /// divided by 100 fills the last byte. A value of "150" gives 0x0096, so data[1] is 0x00
        /// and data[2] is 0x96, and "150.7" is truncated to 150.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD8;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            // GenSettingPack gives this delay entry the numbers 500 and 10000, which divide down
            // to 5 and 100, both within a byte.
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xD9;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// Takes the third pack from GenSettingPack, the discharge one, passing over BmsCfgs[1].
        /// Its first three configs go out in the same six-byte layout as the charge command.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xDA;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xDB;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// Builds a 13-byte payload from two temperature entries, FormCfg2[0] and FormCfg2[2], each
        /// giving warning, protect and recovery values, with only FormCfg2[0]'s enable flag sent.
        /// Each temperature has 273 added and is multiplied by 10, so "45" becomes 3180 (0x0C6C)
        /// and "-20" becomes 2530 (0x09E2), keeping any value above -273 positive. These
        /// temperature payloads carry no delay byte.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xDC;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);
            // Bytes 7 to 12 repeat the three-value pattern for the second entry, without an enable
            // byte of their own.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            info.PACKCOMMAND = data;
            return info;
        }
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xDD;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// Mirrors the high-temperature command, using FormCfg2[1] for bytes 0 to 6 and FormCfg2[3]
        /// for bytes 7 to 12.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xDE;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            info.PACKCOMMAND = data;
            return info;
        }
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xDF;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// A seven-byte form of the temperature layout with a single entry, FormCfg2[4]: an enable
        /// flag, then three offset and scaled values.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE0;
            byte[] data = new byte[7];
            data[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE1;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// Carries no enable byte. It sends the Configs[3] threshold as an unscaled 16-bit value,
        /// then the Configs[4] delay in units of 25. With the 100 and 2000 given for that entry in
        /// GenSettingPack, "2000" gives 80, "100" gives 4, and "110" truncates to 4.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE2;
            byte[] data = new byte[3];
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) /25);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE3;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE4;
            // A one-byte payload holding the Configs[5] delay divided by 25, so that entry's 100
            // and 500 become 4 and 20.
            byte[] data = new byte[]{ (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue)/ 25) };          
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE5;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// Uses the same 13-byte layout as the battery temperature commands, but FormCfg2[6] comes
        /// first, supplying the enable flag and bytes 1 to 6, and FormCfg2[5] fills bytes 7 to 12.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE6;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);
            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xE7;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        /// <summary>
        /// The payload is three bytes: the CAN protocol code, the RS485 protocol code and the mode.
        /// The codes are looked up only when Mode is 1, using the setting's CanProtocol and
        /// RS485Protocol as keys into CANProtocolCodes and RS485ProtocolCodes.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack info = new SendPack();
            byte cmd = 0xEC;
            byte[] data = new byte[3];
            if (Instance.ProtocolSetting.Mode == 1)
            {
                data[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                data[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                data[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                // Any mode other than 1 sends the fixed bytes 0xFF, 0xFF and 0x00 without a
                // lookup, so the two protocol selections are not sent.
                data[0] = 0xFF;
                data[1] = 0xFF;
                data[2] = 0x00;
            }

            var command = GenCommand(data, Instance.Adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack info = new SendPack();
            byte cmd = 0xEB;
            var command = GenCommand(new byte[0] { }, adr, cmd);
            info.command = command;
            info.cmd = cmd;
            return info;
        }

        /// <summary>
        /// Builds the four setting packs in a fixed order that the Set methods rely on. Charge
        /// current is at index 0, battery parameters at 1, discharge current at 2, and balancing
        /// and sleep at 3. Titles come from localized string resources, so they change with the
        /// loaded language while the positions stay the same.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> settings = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack charge = new BMSSettingPack();
            charge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            charge.IsEnable = true;
            // The numeric arguments are passed to BMSConfig as written. The delay entry's 500 and
            // 10000 are the figures that become 5 and 100 after the division by 100 in
            // SetChargeOverCurrentParameters.
            charge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            charge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            charge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            settings.Add(charge);
            BMSSettingPack battery = new BMSSettingPack();
            battery.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            battery.IsEnable = true;
            // CanSetEnable is false for this pack and the balancing pack, while IsEnable stays
            // true. In this file, only the IsEnable of the charge and discharge packs is read into
            // a payload.
            battery.CanSetEnable = false;
            battery.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            battery.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            battery.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            settings.Add(battery);
            BMSSettingPack discharge = new BMSSettingPack();
            discharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            discharge.IsEnable = true;
            // The discharge pack holds six configs, and their order is their index in the Set
            // methods. Entries 0 to 2 go to SetDisChargeOverCurrent1Parameters, 3 and 4 to
            // SetDisChargeOverCurrent2Parameters, and 5 to SetShortCircuitDelayParameters.
            // Inserting an entry earlier in the list shifts what each command sends.
            discharge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            discharge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            discharge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            discharge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            discharge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            discharge.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            settings.Add(discharge);
            BMSSettingPack Balanced = new BMSSettingPack();
            Balanced.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            Balanced.IsEnable = true;
            Balanced.CanSetEnable = false;
            // Two entries in this pack use fractional bounds such as 3.3 and 4.5 and omit the last
            // true argument. No Set method in this file reads this pack.
            Balanced.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            Balanced.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            Balanced.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2.0, 4));
            Balanced.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            settings.Add(Balanced);
            return settings;
        }

        /// <summary>
        /// Builds the four voltage entries in the order FormCfg1 indexing depends on: single-cell
        /// overcharge at 0, single-cell overdischarge at 1, total overcharge at 2 and total
        /// overdischarge at 3. Each entry sets the same minimum and maximum for warning, protect
        /// and recovery, plus delay bounds of 1000 to 5000.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> formConfigs = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 single_charge = new BMSFormConfig1();
            single_charge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // With the multiplication by 1000 in the Set methods, 2.5 to 4.5 is sent as 2500 to
            // 4500.
            single_charge.MinWarnning = 2.5;
            single_charge.MaxWarnning = 4.5;
            single_charge.MinProtect = 2.5;
            single_charge.MaxProtect = 4.5;
            single_charge.MinProtectRecovery = 2.5;
            single_charge.MaxProtectRecovery = 4.5;
            single_charge.MinProtectDelay = 1000;
            single_charge.MaxProtectDelay = 5000;
            formConfigs.Add(single_charge);
            BMSFormConfig1 single_discharge = new BMSFormConfig1();
            single_discharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            single_discharge.MinWarnning = 2;
            single_discharge.MaxWarnning = 3.5;
            single_discharge.MinProtect = 2;
            single_discharge.MaxProtect = 3.5;
            // CheckMethod is set only on the two discharge entries; the charge entries leave it at
            // its default.
            single_discharge.CheckMethod = true;
            single_discharge.MinProtectRecovery = 2;
            single_discharge.MaxProtectRecovery = 3.5;
            single_discharge.MinProtectDelay = 1000;
            single_discharge.MaxProtectDelay = 5000;
            formConfigs.Add(single_discharge);
            BMSFormConfig1 total_charge = new BMSFormConfig1();
            total_charge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // The total entries use larger bounds, 20 to 65 here and 15 to 50 for discharge, which
            // still fit in 16 bits after multiplying by 1000.
            total_charge.MinWarnning = 20;
            total_charge.MaxWarnning = 65;
            total_charge.MinProtect = 20;
            total_charge.MaxProtect = 65;
            total_charge.MinProtectRecovery = 20;
            total_charge.MaxProtectRecovery = 65;
            total_charge.MinProtectDelay = 1000;
            total_charge.MaxProtectDelay = 5000;
            formConfigs.Add(total_charge);
            BMSFormConfig1 total_discharge = new BMSFormConfig1();
            total_discharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            total_discharge.MinWarnning = 15;
            total_discharge.MaxWarnning = 50;
            total_discharge.MinProtect = 15;
            total_discharge.CheckMethod = true;
            total_discharge.MaxProtect = 50;
            total_discharge.MinProtectRecovery = 15;
            total_discharge.MaxProtectRecovery = 50;
            total_discharge.MinProtectDelay = 1000;
            total_discharge.MaxProtectDelay = 5000;
            formConfigs.Add(total_discharge);
            return formConfigs;
        }
    }
}
