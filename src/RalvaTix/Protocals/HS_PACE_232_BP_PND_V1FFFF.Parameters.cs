/*
 * Builds the serial request frames that read or write a battery management unit's protection
 * thresholds, and the editable setting lists those thresholds come from. Each setter takes text
 * values from the BMS instance's FormCfg1, FormCfg2 or BmsCfgs collections, parses them as doubles
 * and scales them to integers. It packs them high byte first into a payload and passes payload,
 * device address and a one-byte command code to GenCommand, while each reader sends its own
 * command code with an empty payload. Results come back in a SendPack holding the finished frame
 * and the command code, and some setters also keep the raw payload in PACKCOMMAND. GenSettingPack
 * and GenFormSetting1 build collections whose entry order is the order the setters index by
 * position, so reordering either side changes which value lands in which byte.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_PND_V1FFFF : RS232Protocal
    {
        /// <summary>
        /// Writes the per-cell over-charge thresholds from FormCfg1[0] under command 0xD0 as an
        /// 8-byte payload. The payload holds the enable flag, then the warning, protect and
        /// recovery values each multiplied by 1000 and split high byte first, then the delay
        /// divided by 100. double.Parse uses the current culture and throws on text that is not a
        /// number, so one malformed form value stops the whole frame. Example: a warning of 4.2
        /// becomes 4200 = 0x1068, so data[1] is 0x10 and data[2] is 0x68.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD0;

            byte[] data = new byte[8];

            // Only an IsEnable equal to true sends 1; every other value sends 0.
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable == true ? 1 : 0);

            // The (int) cast truncates toward zero before the shift. The (byte) cast then keeps
            // bits 8 to 15 here and bits 0 to 7 on the next line, so a parsed value of 65.536 or
            // more scales past 16 bits and loses its upper bits.
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);

            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));

            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);

            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));

            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);

            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));

            // The delay is sent in units of 100, so the form's 1000 to 5000 range becomes 10 to
            // 50. Any remainder below 100 is dropped, so 1250 sends 12.
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));

            // GenCommand wraps the payload with the device address and command code into the frame
            // that is actually sent.
            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            // The unframed payload is kept alongside the finished frame.
            sendPack.PACKCOMMAND = data;

            return sendPack;
        }

        /// <summary>
        /// Requests the per-cell over-charge thresholds with command 0xD1, one above its setter's
        /// code. The request carries no payload, only address and command, and PACKCOMMAND is left
        /// unset.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD1;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Same layout as the over-charge setter, but reads FormCfg1[1] and uses command 0xD2. With
        /// the form's 2 to 3.5 range the scaled values lie between 2000 (0x07D0) and 3500 (0x0DAC),
        /// so the high byte stays within 0x07 to 0x0D.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD2;

            byte[] data = new byte[8];

            data[0] = (byte)(Instance.FormCfg1[1].IsEnable == true ? 1 : 0);

            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);

            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));

            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);

            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));

            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);

            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));

            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));

            byte[] ret = GenCommand(data, Instance.Adr, cmd);
            sendPack.command = ret;

            sendPack.cmd = cmd;

            sendPack.PACKCOMMAND = data;

            return sendPack;
        }

        /// <summary>
        /// Requests the per-cell over-discharge thresholds with command 0xD3 and an empty payload.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD3;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Pack-level over-charge thresholds from FormCfg1[2] under command 0xD4, with the same
        /// ×1000 and ÷100 scaling. The form allows 20 to 65, and the top value 65 scales to 65000 =
        /// 0xFDE8, which still fits the two bytes; 66 would scale to 66000 and lose its top bit in
        /// the byte casts.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD4;

            byte[] data = new byte[8];

            data[0] = (byte)(Instance.FormCfg1[2].IsEnable == true ? 1 : 0);

            data[1] = (byte)((int)((double.Parse(Instance.FormCfg1[2].WarnningValue)) * 1000) >> 8);

            data[2] = (byte)((int)((double.Parse(Instance.FormCfg1[2].WarnningValue)) * 1000));

            data[3] = (byte)((int)((double.Parse(Instance.FormCfg1[2].ProtectValue)) * 1000) >> 8);

            data[4] = (byte)((int)((double.Parse(Instance.FormCfg1[2].ProtectValue)) * 1000));

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue))*1000) >> 8);

            data[6] = (byte)((int)((double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue))*1000));

            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            sendPack.PACKCOMMAND = data;

            return sendPack;
        }

        /// <summary>
        /// Requests the pack-level over-charge thresholds with command 0xD5.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD5;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Pack-level over-discharge thresholds from FormCfg1[3] under command 0xD6, encoded like
        /// the other FormCfg1 setters; for example 48 becomes 48000 = 0xBB80. This method returns
        /// without setting PACKCOMMAND.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD6;

            byte[] data = new byte[8];

            data[0] = (byte)(Instance.FormCfg1[3].IsEnable == true ? 1 : 0);

            data[1] = (byte)((int)((double.Parse(Instance.FormCfg1[3].WarnningValue))*1000) >> 8);

            data[2] = (byte)((int)((double.Parse(Instance.FormCfg1[3].WarnningValue)) * 1000));

            data[3] = (byte)((int)((double.Parse(Instance.FormCfg1[3].ProtectValue)) * 1000) >> 8);

            data[4] = (byte)((int)(((double.Parse(Instance.FormCfg1[3].ProtectValue)))*1000));

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue)) * 1000) >> 8);

            data[6] = (byte)((int)((double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue))*1000));

            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Requests the pack-level over-discharge thresholds with command 0xD7.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD7;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Writes charge over-current settings from BmsCfgs[0] under command 0xD8 in a 6-byte
        /// payload. The payload holds the enable flag, the warning and protect currents as unscaled
        /// 16-bit values, then the delay divided by 100. Configs[0], [1] and [2] follow the
        /// warning, protect, delay order of the first pack GenSettingPack builds.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD8;

            byte[] data = new byte[6];

            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable == true ? 1 : 0);

            // The parsed value is truncated to an integer with no ×1000 factor, so 150.7 sends 150
            // = 0x0096 as 0x00 then 0x96.
            data[1] = (byte)(((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue))>>8);

            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));

            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)>>8);

            data[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));

            // A delay within GenSettingPack's 500 to 10000 range becomes 5 to 100, which fits the
            // single byte.
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Requests the charge over-current settings with command 0xD9.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XD9;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// First discharge over-current stage from BmsCfgs[2] under command 0xDA, in the same
        /// layout as the charge setter. Configs[0] to [2] are the warning, stage-1 protect and
        /// stage-1 delay entries of GenSettingPack's third pack.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XDA;

            byte[] data = new byte[6];

            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable == true ? 1 : 0);

            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)>>8);

            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));

            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);

            data[4] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));

            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Requests the first discharge over-current stage with command 0xDB.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XDB;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Writes high-temperature limits under command 0xDC in a 13-byte payload. It holds the
        /// enable flag from FormCfg2[0], then warning, protect and recovery from FormCfg2[0], then
        /// the same three from FormCfg2[2], so only FormCfg2[0] supplies the enable byte. Each
        /// temperature has 273 added and is multiplied by 10 before the high-then-low split. For
        /// example, 45 becomes 3180 = 0x0C6C and -10 becomes 2630 = 0x0A46.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XDC;

            byte[] data = new byte[13];

            data[0] = (byte)(Instance.FormCfg2[0].IsEnable == true ? 1 : 0);

            data[1] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273)*10))>>8);

            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273)*10));

            data[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273))*10)>>8);

            data[4] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273))*10));

            data[5] = (byte)((int)(((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10))>>8);

            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));

            // Bytes 7 to 12 switch to FormCfg2[2] but keep the same offset and scaling.
            data[7] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].WarnningValue))+273)*10)>>8);

            data[8] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].WarnningValue))+273)*10));

            data[9] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectValue)+273) *10))>>8);

            data[10] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) *10)));

            data[11] = (byte)((int)(((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10))>>8);

            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            sendPack.PACKCOMMAND = data;

            return sendPack;
        }

        /// <summary>
        /// Requests the high-temperature limits with command 0xDD.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XDD;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Low-temperature counterpart under command 0xDE. It sends the enable flag from
        /// FormCfg2[1], then one triple from FormCfg2[1] and one from FormCfg2[3], each offset by
        /// 273 and scaled by 10. A low reading such as -20 becomes 2530 = 0x09E2, so sub-zero
        /// values still go out as positive 16-bit numbers.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XDE;

            byte[] data = new byte[13];

            data[0] = (byte)(Instance.FormCfg2[1].IsEnable == true ? 1 : 0);

            data[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].WarnningValue)+273) *10))>>8);

            data[2] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) *10)));

            data[3] = (byte)((int)(((double.Parse(Instance.FormCfg2[1].ProtectValue)+273) *10))>>8);

            data[4] =(byte) (int)(((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273)*10));

            data[5] =(byte) ((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273)*10)>>8);

            data[6] = (byte)(int)(((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273 )*10));

            // Bytes 7 to 12 come from FormCfg2[3].
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273)* 10)>>8);

            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);

            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) *10)>>8);

            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);

            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273)*10)>>8);

            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            sendPack.PACKCOMMAND = data;

            return sendPack;
        }

        /// <summary>
        /// Requests the low-temperature limits with command 0xDF.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XDF;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// MOSFET temperature limits from FormCfg2[4] under command 0xE0. The 7-byte payload holds
        /// the enable flag plus one warning, protect and recovery triple in the same +273, ×10
        /// encoding.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE0;

            byte[] data = new byte[7];

            data[0] = (byte)(Instance.FormCfg2[4].IsEnable == true ? 1 : 0);

            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273)*10)>>8);

            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);

            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273 )*10)>>8);

            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273)*10)>>8);

            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Requests the MOSFET temperature limits with command 0xE1.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE1;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Second discharge over-current stage under command 0xE2, with a 3-byte payload and no
        /// enable byte. It sends the stage-2 current from BmsCfgs[2].Configs[3] as an unscaled
        /// 16-bit value, then its delay from Configs[4] divided by 25. GenSettingPack's 100 to 2000
        /// delay range therefore maps to 4 to 80, and 130 sends 5 because the remainder is dropped.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE2;

            byte[] data = new byte[3];

            data[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)>>8);

            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));

            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Requests the second discharge over-current stage with command 0xE3.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE3;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Sends the short-circuit delay alone under command 0xE4: BmsCfgs[2].Configs[5] is divided
        /// by 25 and truncated into one byte. The 100 to 500 range becomes 4 to 20, and 250 sends
        /// 10.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE4;

            byte[] data = { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Requests the short-circuit delay with command 0xE5.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE5;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Ambient temperature limits under command 0xE6, in 13 bytes with the +273, ×10 encoding.
        /// The enable flag and bytes 1 to 6 come from FormCfg2[6], while bytes 7 to 12 come from
        /// FormCfg2[5], so the higher index fills the first triple here.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE6;

            byte[] data = new byte[13];

            data[0] = Instance.FormCfg2[6].IsEnable == true ? (byte)1 : (byte)0;

            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10)>>8);

            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);

            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273)*10)>>8);

            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10)>>8);

            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);

            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273)*10)>>8);

            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);

            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273)*10)>>8);

            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);

            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273)*10)>>8);

            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Requests the ambient temperature limits with command 0xE7.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0XE7;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Selects the inverter protocols under command 0x63. ProtocolSetting.CanProtocol and
        /// ProtocolSetting.RS485Protocol are used as indexes into CANProtocolList and
        /// RS485ProtocolList. The ProtocolSerial found at each index is what goes into data[0] and
        /// data[1].
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0X63;

            byte[] data = new byte[2];

            data[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;

            data[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;

            byte[] ret = GenCommand(data, Instance.Adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }
        /// <summary>
        /// Requests the inverter protocol selection with command 0x62. Here the read code is one
        /// below the set code, the reverse of the 0xD0 to 0xE7 pairs, where each setter is even and
        /// its reader the next odd code.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sendPack = new SendPack();

            byte cmd = 0X62;

            byte[] ret = GenCommand(new byte[0], adr, cmd);

            sendPack.command = ret;

            sendPack.cmd = cmd;

            return sendPack;
        }

        /// <summary>
        /// Builds the four editable setting packs whose positions the over-current and
        /// short-circuit setters read. Pack 0 is charge current (warning, protect, delay) and pack
        /// 1 battery parameters. Pack 2 is discharge current (warning, stage-1 protect, stage-1
        /// delay, stage-2 protect, stage-2 delay, short-circuit delay), and pack 3 balancing and
        /// sleep voltages. Inserting or reordering entries changes what BmsCfgs[i].Configs[j]
        /// yields in those setters.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> bMSSettingPacks = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack bMSSettingPack_Currents = new BMSSettingPack();
            bMSSettingPack_Currents.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            bMSSettingPack_Currents.IsEnable = true;
            bMSSettingPack_Currents.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            bMSSettingPack_Currents.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            bMSSettingPack_Currents.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            bMSSettingPacks.Add(bMSSettingPack_Currents);

            // Packs 1 and 3 set CanSetEnable to false; the setters above read only packs 0 and 2.
            BMSSettingPack bMSSettingPack_BatParams = new BMSSettingPack();
            bMSSettingPack_BatParams.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            bMSSettingPack_BatParams.IsEnable = true;
            bMSSettingPack_BatParams.CanSetEnable = false;
            bMSSettingPack_BatParams.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            bMSSettingPack_BatParams.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            bMSSettingPack_BatParams.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            bMSSettingPacks.Add(bMSSettingPack_BatParams);

            // The six entries added here, in this order, are Configs[0] to Configs[5] as read by
            // the two discharge over-current setters and the short-circuit delay setter.
            BMSSettingPack bMSSettingPack_Current2 = new BMSSettingPack();
            bMSSettingPack_Current2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            bMSSettingPack_Current2.IsEnable = true;
            bMSSettingPack_Current2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            bMSSettingPack_Current2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            bMSSettingPack_Current2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            bMSSettingPack_Current2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            bMSSettingPack_Current2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            bMSSettingPack_Current2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            bMSSettingPacks.Add(bMSSettingPack_Current2);

            BMSSettingPack bMSSettingPack_Voltage = new BMSSettingPack();
            bMSSettingPack_Voltage.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            bMSSettingPack_Voltage.IsEnable = true;
            bMSSettingPack_Voltage.CanSetEnable = false;
            bMSSettingPack_Voltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            bMSSettingPack_Voltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            bMSSettingPack_Voltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            bMSSettingPack_Voltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            bMSSettingPacks.Add(bMSSettingPack_Voltage);

            return bMSSettingPacks;
        }

        /// <summary>
        /// Builds the four voltage threshold forms in the order the setters read FormCfg1[0] to
        /// [3]: single-cell over-charge, single-cell over-discharge, pack over-charge, pack
        /// over-discharge. Their bounds keep the scaled values within what the encoders can send.
        /// For example, 4.5 becomes 4500 and 65 becomes 65000, both below 65536, and delays of 1000
        /// to 5000 become 10 to 50 after division by 100.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> formConfigs1 = new ObservableCollection<BMSFormConfig1>();

            BMSFormConfig1 SingleOverChargeConfig = new BMSFormConfig1();
            SingleOverChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            SingleOverChargeConfig.MinWarnning = 2.5;
            SingleOverChargeConfig.MaxWarnning = 4.5;
            SingleOverChargeConfig.MinProtect = 2.5;
            SingleOverChargeConfig.MaxProtect = 4.5;
            SingleOverChargeConfig.MinProtectRecovery = 2.5;
            SingleOverChargeConfig.MaxProtectRecovery = 4.5;
            SingleOverChargeConfig.MinProtectDelay = 1000;
            SingleOverChargeConfig.MaxProtectDelay = 5000;
            formConfigs1.Add(SingleOverChargeConfig);

            BMSFormConfig1 SingleOverDisChargeConfig = new BMSFormConfig1();
            SingleOverDisChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            SingleOverDisChargeConfig.MinWarnning = 2;
            SingleOverDisChargeConfig.MaxWarnning = 3.5;
            SingleOverDisChargeConfig.MinProtect = 2;
            SingleOverDisChargeConfig.MaxProtect = 3.5;
            // CheckMethod is set only on the two over-discharge forms.
            SingleOverDisChargeConfig.CheckMethod = true;
            SingleOverDisChargeConfig.MinProtectRecovery = 2;
            SingleOverDisChargeConfig.MaxProtectRecovery = 3.5;
            SingleOverDisChargeConfig.MinProtectDelay = 1000;
            SingleOverDisChargeConfig.MaxProtectDelay = 5000;
            formConfigs1.Add(SingleOverDisChargeConfig);

            BMSFormConfig1 TotalOverChargeConfig = new BMSFormConfig1();
            TotalOverChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            TotalOverChargeConfig.MinWarnning = 20;
            TotalOverChargeConfig.MaxWarnning = 65;
            TotalOverChargeConfig.MinProtect = 20;
            TotalOverChargeConfig.MaxProtect = 65;
            TotalOverChargeConfig.MinProtectRecovery = 20;
            TotalOverChargeConfig.MaxProtectRecovery = 65;
            TotalOverChargeConfig.MinProtectDelay = 1000;
            TotalOverChargeConfig.MaxProtectDelay = 5000;
            formConfigs1.Add(TotalOverChargeConfig);

            BMSFormConfig1 TotalOverDisChargeConfig = new BMSFormConfig1();
            TotalOverDisChargeConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            TotalOverDisChargeConfig.MinWarnning = 15;
            TotalOverDisChargeConfig.MaxWarnning = 50;
            TotalOverDisChargeConfig.MinProtect = 15;
            TotalOverDisChargeConfig.CheckMethod = true;
            TotalOverDisChargeConfig.MaxProtect = 50;
            TotalOverDisChargeConfig.MinProtectRecovery = 15;
            TotalOverDisChargeConfig.MaxProtectRecovery = 50;
            TotalOverDisChargeConfig.MinProtectDelay = 1000;
            TotalOverDisChargeConfig.MaxProtectDelay = 5000;
            formConfigs1.Add(TotalOverDisChargeConfig);
            return formConfigs1;
        }


    }
}
