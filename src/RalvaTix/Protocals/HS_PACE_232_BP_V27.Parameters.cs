/*
 * Builds the serial request frames for one battery management protocol. Each Set method turns a
 * BMS model's configured values into a fixed-length payload, and each Read method uses an empty
 * payload. Both kinds pass the payload, the device address and a command byte to GenCommand, then
 * return the resulting bytes together with the command in a SendPack. Set and read codes pair up
 * with the read code one above the set code (208/209 through 230/231), except the inverter
 * protocol pair, which is 99 to set and 98 to read. Numbers are scaled (volts times 1000, Celsius
 * plus 273 then times 10, delays divided by 100 or 25) and sent high byte first. GenSettingPack
 * and GenFormSetting1 list their entries in the same positional order that the Set methods use to
 * index BmsCfgs and FormCfg1.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V27 : RS232Protocal
    {
        #region SET

        /// <summary>
        /// Sends the text in SystemCfgs[7].Configs[1].SetStrValue as a 20-byte ASCII field under
        /// command 196. A null string makes Encoding.ASCII.GetBytes throw ArgumentNullException
        /// before any frame is built.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)196;
            string data = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // The field is always 20 bytes. Shorter text leaves trailing zero bytes, longer text
            // is cut at byte 20 by the Math.Min copy, and characters outside ASCII become '?'
            // under Encoding.ASCII.
            byte[] strBytes = new byte[20];
            byte[] temp = Encoding.ASCII.GetBytes(data);
            Array.Copy(temp, 0, strBytes, 0, Math.Min(temp.Length, strBytes.Length));
            byte[] bytes = GenCommand(strBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Payload of 8 bytes for FormCfg1[0]: an enable flag, then warning, protect and recovery
        /// voltages as 16-bit millivolt values high byte first, then the delay in 100 ms steps.
        /// double.Parse follows the current culture's decimal separator and throws FormatException
        /// on text that is not a number.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)208;
            byte[] sendBytes = new byte[8];
            sendBytes[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            // Volts times 1000 is shifted right 8 for the high byte, and the next line keeps the
            // low 8 bits. For example, 3.5 gives 3500 = 0x0DAC, sent as 0x0D then 0xAC. The (int)
            // cast truncates toward zero, so any fraction of a millivolt is dropped.
            sendBytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            sendBytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            sendBytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            sendBytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            sendBytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            sendBytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // The delay is divided by 100 into one byte, so 2000 ms becomes 20. The 1000 to 5000
            // range set in GenFormSetting1 maps to 10 to 50, and anything above 25599 ms would no
            // longer fit.
            sendBytes[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// The read request carries no payload; only the address and command 209 go to GenCommand.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)209;
            byte[] bytes = GenCommand(new byte[]{}, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same layout as the cell over-charge frame but taken from FormCfg1[1] under command 210.
        /// For example, a protect value of 2.8 V sends 2800 = 0x0AF0.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)210;
            byte[] sendBytes = new byte[8];
            sendBytes[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            sendBytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            sendBytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            sendBytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            sendBytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            sendBytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            sendBytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            sendBytes[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Reads the values written by command 210, using an empty payload.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)211;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 8-byte layout from FormCfg1[2] under command 212, with pack voltages still scaled
        /// by 1000. The 65 V maximum in GenFormSetting1 gives 65000 = 0xFDE8, which still fits the
        /// two bytes; values above 65.535 V would wrap.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)212;
            byte[] sendBytes = new byte[8];
            sendBytes[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            sendBytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            sendBytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            sendBytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            sendBytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            sendBytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            sendBytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            sendBytes[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 212.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)213;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 8-byte layout from FormCfg1[3] under command 214. The 15 to 50 V range in
        /// GenFormSetting1 gives 15000 to 50000 on the wire.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)214;
            byte[] sendBytes = new byte[8];
            sendBytes[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            sendBytes[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            sendBytes[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            sendBytes[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            sendBytes[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            sendBytes[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            sendBytes[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            sendBytes[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 214.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)215;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Payload of 6 bytes from BmsCfgs[0]: an enable flag, Configs[0] and Configs[1] as
        /// unscaled 16-bit whole numbers high byte first, and Configs[2] divided by 100. The order
        /// follows the charge-current entries that GenSettingPack adds at position 0.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)216;
            byte[] sendBytes = new byte[6];
            sendBytes[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            // The text is parsed as a double but cast to int, so a fraction is lost: 150.7 sends
            // 150 = 0x0096. A value of 300 sends 0x01 then 0x2C.
            sendBytes[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            sendBytes[2] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            sendBytes[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            sendBytes[4] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue);
            // The delay goes in 100 ms steps: 500 becomes 5 and 10000 becomes 100.
            sendBytes[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 216.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)217;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 6-byte layout as the charge over-current frame but read from BmsCfgs[2] Configs 0
        /// to 2. In GenSettingPack's list, position 2 is the discharge-current pack, whose first
        /// three configs are warning, protect 1 and delay 1.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)218;
            byte[] sendBytes = new byte[6];
            sendBytes[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            sendBytes[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            sendBytes[2] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue);
            sendBytes[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            sendBytes[4] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue);
            sendBytes[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 218.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)219;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Payload of 13 bytes: the enable flag of FormCfg2[0], then warning, protect and recovery
        /// temperatures from FormCfg2[0] in bytes 1 to 6, then the same three from FormCfg2[2] in
        /// bytes 7 to 12. Only the first entry's IsEnable is sent.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)220;
            byte[] sendBytes = new byte[13];
            sendBytes[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            // Celsius is converted to tenths of a kelvin as (C + 273) * 10. For example, 45 C
            // gives 3180 = 0x0C6C, sent as 0x0C then 0x6C, and 0 C gives 2730.
            sendBytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            sendBytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);
            sendBytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            sendBytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);
            sendBytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            sendBytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);
            // The second group switches to FormCfg2[2], so this frame carries two temperature
            // entries.
            sendBytes[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            sendBytes[8] = (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);
            sendBytes[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            sendBytes[10] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);
            sendBytes[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            sendBytes[12] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 220.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)221;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 13-byte layout using FormCfg2[1] for bytes 0 to 6 and FormCfg2[3] for bytes 7 to
        /// 12. Negative inputs still encode as positive numbers: -20 C gives (253 * 10) = 2530 =
        /// 0x09E2.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)222;
            byte[] sendBytes = new byte[13];
            sendBytes[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            sendBytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            sendBytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);
            sendBytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            sendBytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);
            sendBytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            sendBytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);
            sendBytes[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            sendBytes[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);
            sendBytes[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            sendBytes[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);
            sendBytes[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            sendBytes[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 222.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)223;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Shorter 7-byte frame carrying a single entry, FormCfg2[4]: the enable flag plus three
        /// temperatures in the same (C + 273) * 10 encoding, with no second group.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)224;
            byte[] sendBytes = new byte[7];
            sendBytes[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            sendBytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            sendBytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);
            sendBytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            sendBytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);
            sendBytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            sendBytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 224.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)225;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Payload of 3 bytes with no enable flag: BmsCfgs[2].Configs[3] as an unscaled 16-bit
        /// whole number, then Configs[4] divided by 25. A 2000 ms delay becomes 80, and 100 ms
        /// becomes 4.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)226;
            byte[] sendBytes = new byte[3];
            sendBytes[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            sendBytes[1] = (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue);
            // The 25 ms step differs from the 100 ms step used by the other delay fields. Values
            // under 25 truncate to 0.
            sendBytes[2] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 226.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)227;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// A single-byte payload holding BmsCfgs[2].Configs[5] in 25 ms steps. The 100 to 500 entry
        /// in GenSettingPack maps to 4 to 20.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)228;
            byte[] data = new byte[1] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] bytes = GenCommand(data, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 228.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)229;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 13-byte layout, but the order is reversed compared with the battery frames.
        /// FormCfg2[6] supplies the enable flag and bytes 1 to 6, and FormCfg2[5] supplies bytes 7
        /// to 12.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)230;
            byte[] sendBytes = new byte[13];
            sendBytes[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            sendBytes[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            sendBytes[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);
            sendBytes[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            sendBytes[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);
            sendBytes[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            sendBytes[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);
            sendBytes[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            sendBytes[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);
            sendBytes[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            sendBytes[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);
            sendBytes[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            sendBytes[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);
            byte[] bytes = GenCommand(sendBytes, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Empty-payload read paired with set command 230.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)231;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region CallBack
        /// <summary>
        /// Sends two bytes, the ProtocolSerial of the selected CAN protocol and then that of the
        /// RS485 protocol. The selections in ProtocolSetting are used as positions in
        /// CANProtocolList and RS485ProtocolList, so each must point to an existing entry.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)99;
            byte[] datas = new byte[2];
            datas[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            datas[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] bytes = GenCommand(datas, Instance.Adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Reads the inverter protocol with an empty payload. Unlike the other pairs, this read
        /// code, 98, is one below its set code, 99.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = (byte)98;
            byte[] bytes = GenCommand(new byte[] { }, adr, cmd);
            pack.command = bytes;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region Extend
        /// <summary>
        /// Builds four setting packs in a fixed order: charge current, battery parameters,
        /// discharge current, then balanced sleep. The current Set methods read BmsCfgs[0] and
        /// BmsCfgs[2] with Configs indexes 0 to 2 and 0 to 5, which match the first and third packs
        /// here, so adding or reordering entries shifts what those frames send.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> Settings = new ObservableCollection<BMSSettingPack>();

            // Three configs whose order is read by SetChargeOverCurrentParameters: 0 is sent raw,
            // 1 is sent raw, and 2 is divided by 100.
            BMSSettingPack ChargeCurrent = new BMSSettingPack();
            ChargeCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            ChargeCurrent.IsEnable = true;
            ChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            ChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            ChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            Settings.Add(ChargeCurrent);

            // Marked with CanSetEnable false, unlike the current packs. Its three configs are not
            // read by any Set method in this class.
            BMSSettingPack BatterySetting = new BMSSettingPack();
            BatterySetting.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            BatterySetting.IsEnable = true;
            BatterySetting.CanSetEnable = false;
            BatterySetting.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            BatterySetting.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            BatterySetting.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            Settings.Add(BatterySetting);

            // Six configs, read by position. Entries 0 to 2 go to command 218, entries 3 and 4 to
            // command 226, and entry 5 to command 228.
            BMSSettingPack DisChargeCurrent = new BMSSettingPack();
            DisChargeCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            DisChargeCurrent.IsEnable = true;
            DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            Settings.Add(DisChargeCurrent);

            // Also created with CanSetEnable false. It holds two voltage-style entries without the
            // trailing true argument and two integer-style entries with it.
            BMSSettingPack BalancedSleep = new BMSSettingPack();
            BalancedSleep.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BalancedSleep.IsEnable = true;
            BalancedSleep.CanSetEnable = false;
            BalancedSleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            BalancedSleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            BalancedSleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            BalancedSleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            Settings.Add(BalancedSleep);

            return Settings;
        }

        /// <summary>
        /// Builds the four voltage protection forms in the order cell over-charge, cell
        /// over-discharge, total over-charge, total over-discharge. These are positions 0 to 3, the
        /// indexes that the four voltage Set methods read from FormCfg1.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> Settings = new ObservableCollection<BMSFormConfig1>();

            BMSFormConfig1 CellOverChage= new BMSFormConfig1();
            CellOverChage.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            CellOverChage.MinWarnning = 2.5;
            CellOverChage.MaxWarnning = 4.5;
            CellOverChage.MinProtect = 2.5;
            CellOverChage.MaxProtect = 4.5;
            CellOverChage.MinProtectRecovery = 2.5;
            CellOverChage.MaxProtectRecovery = 4.5;
            // Delay bounds of 1000 to 5000 become 10 to 50 after the Set methods divide by 100,
            // which fits the one-byte field.
            CellOverChage.MinProtectDelay = 1000;
            CellOverChage.MaxProtectDelay = 5000;
            Settings.Add(CellOverChage);

            BMSFormConfig1 CellOverDisChage = new BMSFormConfig1();
            CellOverDisChage.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            CellOverDisChage.MinWarnning = 2;
            CellOverDisChage.MaxWarnning = 3.5;
            CellOverDisChage.MinProtect = 2;
            CellOverDisChage.MaxProtect = 3.5;
            // CheckMethod is set only on the two over-discharge entries (this one and
            // TotalOverDisChage); the over-charge entries leave it at its default.
            CellOverDisChage.CheckMethod = true;
            CellOverDisChage.MinProtectRecovery = 2;
            CellOverDisChage.MaxProtectRecovery = 3.5;
            CellOverDisChage.MinProtectDelay = 1000;
            CellOverDisChage.MaxProtectDelay = 5000;
            Settings.Add(CellOverDisChage);

            BMSFormConfig1 TotalOverChage= new BMSFormConfig1();
            TotalOverChage.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Pack-level bounds run up to 65. After scaling by 1000 this gives 65000, just under
            // the 65535 ceiling of the two-byte field.
            TotalOverChage.MinWarnning = 20;
            TotalOverChage.MaxWarnning = 65;
            TotalOverChage.MinProtect = 20;
            TotalOverChage.MaxProtect = 65;
            TotalOverChage.MinProtectRecovery = 20;
            TotalOverChage.MaxProtectRecovery = 65;
            TotalOverChage.MinProtectDelay = 1000;
            TotalOverChage.MaxProtectDelay = 5000;
            Settings.Add(TotalOverChage);

            BMSFormConfig1 TotalOverDisChage = new BMSFormConfig1();
            TotalOverDisChage.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // The over-discharge pack bounds of 15 to 50 give 15000 to 50000 once
            // SetTotalOverDisChargeParameters scales them.
            TotalOverDisChage.MinWarnning = 15;
            TotalOverDisChage.MaxWarnning = 50;
            TotalOverDisChage.MinProtect = 15;
            TotalOverDisChage.CheckMethod = true;
            TotalOverDisChage.MaxProtect = 50;
            TotalOverDisChage.MinProtectRecovery = 15;
            TotalOverDisChage.MaxProtectRecovery = 50;
            TotalOverDisChage.MinProtectDelay = 1000;
            TotalOverDisChage.MaxProtectDelay = 5000;
            Settings.Add(TotalOverDisChage);

            return Settings;
        }


        #endregion
    }
}
