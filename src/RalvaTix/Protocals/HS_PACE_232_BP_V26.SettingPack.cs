/*
 * Builds outgoing command frames for a BMS on this protocol. Each Set method reads text values
 * from the BMS instance's configuration collections and parses them as doubles. It scales each
 * value to an integer and writes it into a payload as high byte then low byte. It then hands the
 * payload, the device address and a one-byte command code to GenCommand. Each Read method sends an
 * empty payload with its own code, and the returned SendPack records that code next to the frame.
 * GenSettingPack and GenFormSetting1 build the setting lists whose entry order matches the fixed
 * positions the Set methods read.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using RalvaTix.ViewModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V26:RS232Protocal
    {
        /// <summary>
        /// Sends the text in SystemCfgs[7].Configs[1] as a fixed 20-byte field. It is
        /// ASCII-encoded, so any non-ASCII character becomes '?' under Encoding.ASCII's default
        /// replacement. Bytes that the text does not fill stay zero. For example, "AB12" fills
        /// bytes 0–3 and leaves bytes 4–19 as 0.
        /// </summary>
        override public SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 196;
            var SetValue = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            var Data = new byte[20];
            var DataBuff = Encoding.ASCII.GetBytes(SetValue);
            // Keeps only the first 20 encoded bytes so the copy cannot overrun the field. Shorter
            // text is copied whole and stays zero-padded.
            if (DataBuff.Length > 20)
                Array.Copy(DataBuff, 0, Data, 0, 20);
            else
                Array.Copy(DataBuff, 0, Data, 0, DataBuff.Length);

            // Payload, device address and command code are the only inputs to GenCommand; the
            // payload length is whatever this method allocated.
            var tmpCommond = GenCommand(Data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Packs FormCfg1[0] into 8 bytes. Byte 0 is the enable flag (1 or 0). Bytes 1–6 hold three
        /// 16-bit big-endian values: warning, protect and recovery, each multiplied by 1000. Byte 7
        /// is the delay divided by 100. Every field is parsed with double.Parse, so text that is
        /// not a number throws FormatException before any frame is built.
        /// </summary>
        override public SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 208;
            var data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            // The int cast truncates toward zero, and >> 8 takes the high byte. For example, 4.2 ×
            // 1000 gives 4200 = 0x1068, so byte 1 is 0x10 and the next line's byte 2 is 0x68.
            // Input of 4.1999 would truncate to 4199.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000)) >> 8);
            // Casting the int to byte keeps only its low 8 bits, which gives the second half of
            // the big-endian pair.
            data[2] = (byte)(int)(((double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000)));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)(((double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000)));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)(((double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000)));
            // The delay is sent in units of 100 and truncated. For example, 2000 becomes 20 and
            // 2050 also becomes 20. The byte cast keeps only the low 8 bits, so anything above
            // 25599 wraps around.
            data[7] = (byte)(int)(((double.Parse(Instance.FormCfg1[0].ProtectionDelayValue)) / 100));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Like every Read method here, it sends no payload; the command code alone selects what
        /// the device returns. For these paired settings the read code is one more than the set
        /// code (208 → 209).
        /// </summary>
        override public SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 209;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 8-byte layout as the single over-charge frame, but taken from FormCfg1[1]. For
        /// example, a protect value of 2.8 becomes 2800 = 0x0AF0, so byte 3 is 0x0A and byte 4 is
        /// 0xF0.
        /// </summary>
        override public SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 210;
            var data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            data[7] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 210; it sends an empty payload.
        /// </summary>
        override public SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 211;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 8-byte layout, using FormCfg1[2]. Here the values are pack-level figures, so the ×
        /// 1000 results are larger. For example, 54 becomes 54000 = 0xD2F0. The largest limit
        /// GenFormSetting1 gives this item, 65, becomes 65000, which still fits in the two bytes.
        /// </summary>
        override public SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 212;
            var data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000)) >> 8);
            data[2] = (byte)(int)(((double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000)));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)(((double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000)));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)(((double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000)));
            data[7] = (byte)(int)(((double.Parse(Instance.FormCfg1[2].ProtectionDelayValue)) / 100));
            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 212; it sends an empty payload.
        /// </summary>
        override public SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 213;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 8-byte layout, using FormCfg1[3]. For example, a recovery value of 40 becomes 40000
        /// = 0x9C40, so bytes 5 and 6 are 0x9C and 0x40.
        /// </summary>
        override public SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 214;
            var data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000)) >> 8);
            data[2] = (byte)(int)(((double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000)));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000)) >> 8);
            data[4] = (byte)(int)(((double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000)));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000)) >> 8);
            data[6] = (byte)(int)(((double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000)));
            data[7] = (byte)(int)(((double.Parse(Instance.FormCfg1[3].ProtectionDelayValue)) / 100));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 214; it sends an empty payload.
        /// </summary>
        override public SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 215;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Packs BmsCfgs[0] into 6 bytes. Byte 0 is the pack's enable flag. Configs[0] and
        /// Configs[1] are sent big-endian without scaling, only truncated to an integer, so 100.7
        /// goes out as 100 = 0x00, 0x64. Byte 5 is Configs[2] divided by 100. The numbers 500 and
        /// 10000 that GenSettingPack gives that entry come out as 5 and 100.
        /// </summary>
        override public SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 216;
            var data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)));
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)));
            data[5] = (byte)(int)(((double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)) / 100));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 216; it sends an empty payload.
        /// </summary>
        override public SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 217;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 6-byte layout as the charge over-current frame, but read from BmsCfgs[2], skipping
        /// BmsCfgs[1]. Configs[0..2] of that pack are the first discharge warning, protect and
        /// delay entries in GenSettingPack's third pack.
        /// </summary>
        override public SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 218;
            var data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            data[2] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)));
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            data[4] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)));
            data[5] = (byte)((int)((double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue)) / 100));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 218; it sends an empty payload.
        /// </summary>
        override public SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 219;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Sends two temperature triples in one 13-byte frame. Byte 0 is the enable flag of
        /// FormCfg2[0] only. Bytes 1–6 carry FormCfg2[0]'s warning, protect and recovery. Bytes
        /// 7–12 carry FormCfg2[2]'s, and FormCfg2[2]'s own enable flag is not sent. Each value has
        /// 273 added and is then multiplied by 10. For example, 55 becomes 3280 = 0x0CD0 and -20
        /// becomes 2530 = 0x09E2.
        /// </summary>
        override public SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 220;
            var data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            // Adding the offset before scaling keeps ordinary below-zero inputs positive. Only
            // values below -273 would turn negative and be sent as a wrong two's-complement pair.
            data[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10)));
            data[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10)));
            data[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10)));
            data[7] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10)) >> 8);
            data[8] = (byte)(int)((((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10)));
            data[9] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10)) >> 8);
            data[10] = (byte)(int)((((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10)));
            data[11] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[12] = (byte)(int)((((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10)));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 220; it sends an empty payload.
        /// </summary>
        override public SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 221;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Mirrors the high-temperature frame using FormCfg2[1] (with its enable flag) in bytes 1–6
        /// and FormCfg2[3] in bytes 7–12. Both use the same +273, × 10 encoding; for example, 0
        /// becomes 2730 = 0x0AAA.
        /// </summary>
        override public SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 222;
            var data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10)));
            data[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10)));
            data[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10)));
            data[7] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10)) >> 8);
            data[8] = (byte)(int)((((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10)));
            data[9] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10)) >> 8);
            data[10] = (byte)(int)((((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10)));
            data[11] = (byte)((int)(((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[12] = (byte)(int)((((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10)));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 222; it sends an empty payload.
        /// </summary>
        override public SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 223;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Single-triple version of the temperature frame. It is 7 bytes: FormCfg2[4]'s enable flag
        /// followed by its warning, protect and recovery, each (value + 273) × 10. For example, 90
        /// becomes 3630 = 0x0E2E.
        /// </summary>
        override public SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 224;
            var data = new byte[7];
            data[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10)));
            data[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10)));
            data[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10)));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 224; it sends an empty payload.
        /// </summary>
        override public SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 225;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Has no enable byte; the enable flag sent with code 218 covers this pack. Bytes 0–1 are
        /// BmsCfgs[2].Configs[3] truncated to an integer, big-endian. Byte 2 is Configs[4] divided
        /// by 25. For example, a delay of 300 becomes 12, and the numbers 100 and 2000 from
        /// GenSettingPack become 4 and 80.
        /// </summary>
        override public SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 226;
            var data = new byte[3];
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            data[1] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));
            data[2] = (byte)((int)((double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue)) / 25));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 226; it sends an empty payload.
        /// </summary>
        override public SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 227;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// A one-byte payload: BmsCfgs[2].Configs[5] divided by 25 and truncated. For example, 150
        /// becomes 6, and the numbers 100 and 500 that GenSettingPack gives this entry become 4 and
        /// 20.
        /// </summary>
        override public SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 228;
            var Data = new byte[] { (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25)) };

            var tmpCommond = GenCommand(Data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 228; it sends an empty payload.
        /// </summary>
        override public SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 229;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Same 13-byte, two-triple layout as the battery temperature frames, but in reverse index
        /// order. FormCfg2[6], whose enable flag is sent, fills bytes 1–6, and FormCfg2[5] fills
        /// bytes 7–12. Swapping these positions would swap which setting the device receives in
        /// each slot.
        /// </summary>
        override public SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 230;
            var data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10)) >> 8);
            data[2] = (byte)(int)((((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10)));
            data[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10)) >> 8);
            data[4] = (byte)(int)((((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10)));
            data[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[6] = (byte)(int)((((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10)));
            data[7] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10)) >> 8);
            data[8] = (byte)(int)((((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10)));
            data[9] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10)) >> 8);
            data[10] = (byte)(int)((((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10)));
            data[11] = (byte)((int)(((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10)) >> 8);
            data[12] = (byte)(int)((((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10)));

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Read counterpart of code 230; it sends an empty payload.
        /// </summary>
        override public SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 231;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// The selected CAN and RS485 entries are looked up by using the ProtocolSetting values as
        /// list positions. The ProtocolSerial byte of each selected entry is what gets sent, not
        /// the position. A selection outside either list throws before a frame is built.
        /// </summary>
        override public SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 99;
            var data = new byte[2];
            data[0] = (Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial);
            data[1] = (Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial);

            var tmpCommond = GenCommand(data, Instance.Adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Unlike the other pairs in this file, the read code (98) is one lower than its set code
        /// (99).
        /// </summary>
        override public SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 98;

            var Data = new byte[] { };
            var tmpCommond = GenCommand(Data, adr, cmd);

            pack.command = tmpCommond;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds the four BMSSettingPack groups. Their order and entry order matter to the Set
        /// methods: pack 0's three entries are the Configs[0..2] read for code 216, and pack 2's
        /// six entries are the Configs[0..5] read for codes 218, 226 and 228. Pack 1 and pack 3 are
        /// the only ones with CanSetEnable set to false. Labels come from ResourceManager by key,
        /// so their text depends on the loaded language resources.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            var SettingPackList = new ObservableCollection<BMSSettingPack>();
            var SettingPack0 = new BMSSettingPack();
            SettingPack0.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            SettingPack0.IsEnable = true;
            SettingPack0.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            SettingPack0.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // This delay entry is the value that SetChargeOverCurrentParameters divides by 100
            // into one byte, so 500 and 10000 here correspond to 5 and 100 on the wire.
            SettingPack0.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            SettingPackList.Add(SettingPack0);
            var SettingPack1 = new BMSSettingPack();
            SettingPack1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            SettingPack1.IsEnable = true;
            SettingPack1.CanSetEnable = false;
            SettingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            SettingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            SettingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            SettingPackList.Add(SettingPack1);
            var SettingPack2 = new BMSSettingPack();
            SettingPack2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            SettingPack2.IsEnable = true;
            SettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            SettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            SettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // The second discharge stage entries start here: positions 3 and 4 are sent with code
            // 226, and position 5 (the next-but-one line) with code 228, each delay divided by 25.
            SettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            SettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            SettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            SettingPackList.Add(SettingPack2);
            var SettingPack3 = new BMSSettingPack();
            SettingPack3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            SettingPack3.IsEnable = true;
            SettingPack3.CanSetEnable = false;
            // This entry and the single sleep voltage are the only ones in the pack built without
            // the trailing true argument. Their numbers, 3.3/4.5 and 2/4, are the only fractional
            // ones in this method.
            SettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            SettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            SettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            SettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            SettingPackList.Add(SettingPack3);
            return SettingPackList;
        }

        /// <summary>
        /// Builds the four BMSFormConfig1 rows in the order the Set methods index FormCfg1: 0
        /// single over-charge (code 208), 1 single over-discharge (210), 2 total over-charge (212)
        /// and 3 total over-discharge (214). The min and max limits set here bound the values those
        /// methods scale. For example, the 4.5 maximum becomes 4500 and the 5000 delay maximum
        /// becomes 50.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            var FormSetting1 = new ObservableCollection<BMSFormConfig1>();
            var item = new BMSFormConfig1();
            item.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            item.MinWarnning = 2.5;
            item.MaxWarnning = 4.5;
            item.MinProtect = 2.5;
            item.MaxProtect = 4.5;
            item.MinProtectRecovery = 2.5;
            item.MaxProtectRecovery = 4.5;
            item.MinProtectDelay = 1000;
            item.MaxProtectDelay = 5000;
            FormSetting1.Add(item);
            var item2 = new BMSFormConfig1();
            item2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            item2.MinWarnning = 2;
            item2.MaxWarnning = 3.5;
            item2.MinProtect = 2;
            item2.MaxProtect = 3.5;
            // CheckMethod is set to true only on the two over-discharge rows, item2 and item4. The
            // over-charge rows leave it at whatever default BMSFormConfig1 has.
            item2.CheckMethod = true;
            item2.MinProtectRecovery = 2;
            item2.MaxProtectRecovery = 3.5;
            item2.MinProtectDelay = 1000;
            item2.MaxProtectDelay = 5000;
            FormSetting1.Add(item2);
            var item3 = new BMSFormConfig1();
            item3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // The total-voltage limits go up to 65. Multiplied by 1000 in
            // SetTotalOverChargeParameters, that gives 65000, just under the 65535 ceiling of the
            // two-byte field.
            item3.MinWarnning = 20;
            item3.MaxWarnning = 65;
            item3.MinProtect = 20;
            item3.MaxProtect = 65;
            item3.MinProtectRecovery = 20;
            item3.MaxProtectRecovery = 65;
            item3.MinProtectDelay = 1000;
            item3.MaxProtectDelay = 5000;
            FormSetting1.Add(item3);
            var item4 = new BMSFormConfig1();
            item4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            item4.MinWarnning = 15;
            item4.MaxWarnning = 50;
            item4.MinProtect = 15;
            item4.CheckMethod = true;
            item4.MaxProtect = 50;
            item4.MinProtectRecovery = 15;
            item4.MaxProtectRecovery = 50;
            item4.MinProtectDelay = 1000;
            item4.MaxProtectDelay = 5000;
            FormSetting1.Add(item4);
            return FormSetting1;
        }


    }
}
