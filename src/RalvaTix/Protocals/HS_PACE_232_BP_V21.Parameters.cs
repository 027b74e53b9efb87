/*
 * Builds the outgoing RS232 command packets that write and read a battery management unit's
 * protection parameters, and supplies the default setting lists those parameters come from. Each
 * Set method reads values from the BMS instance, packs them into a fixed-length payload and hands
 * it to GenCommand with the device address and a function code. Each Read method sends the same
 * kind of packet with an empty payload. In every pair except the protocol pair, the read code is
 * the set code plus one, and each region number is the set code in decimal (208 is 0xd0).
 * GenSettingPack and GenFormSetting1 create the lists whose positions the Set methods index into.
 */
using System;
using System.Linq;
using System.Text;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using System.Collections.ObjectModel;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 公版V2.1
    /// </summary>
    public partial class HS_PACE_232_BP_V21:RS232Protocal
    {
        #region 196

        /// <summary>
        /// Sends a fixed 20-byte ASCII field taken from the system configuration, so the payload
        /// length does not depend on how long the stored string is.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xc4;
            //PACK条码
            int lenght = 20;
            string DeviceID = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // A new byte array starts zeroed, so any bytes the copy below does not reach stay 0
            // and act as padding.
            byte[] info = new byte[lenght];
            // Encoding.ASCII replaces any character outside 7-bit ASCII with '?', so one byte is
            // produced per character.
            byte[] temp1 = System.Text.Encoding.ASCII.GetBytes(DeviceID);//字符串直接转换为byte[]
            // Copies at most 20 bytes. A 25-character value loses its last 5 characters, and an
            // 8-character value leaves bytes 8 to 19 as zero.
            Array.Copy(temp1, 0, info, 0, Math.Min(temp1.Length, lenght));//不足补0

            // GenCommand combines the payload, the target address and the function code into the
            // full frame to transmit.
            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            // The function code is stored next to the frame, so a caller can tell which request a
            // packet carries without parsing the bytes.
            cmd.cmd = code;

            return cmd;
        }
        #endregion

        #region 208

        /// <summary>
        /// Writes the first FormCfg1 entry as 8 bytes: an enable byte, three 16-bit big-endian
        /// values (warning, protect, recovery) each scaled by 1000, and a one-byte delay in units
        /// of 100.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd0;

            byte[] info = new byte[8];

            // A boolean IsEnable converts to 1 or 0 here.
            info[0] = Convert.ToByte(Instance.FormCfg1[0].IsEnable);
            // The value is multiplied by 1000 and truncated to int, then split high byte first.
            // For example, 3.65 gives 3650 (0x0E42), which is sent as 0x0E and then 0x42. A
            // non-numeric string makes double.Parse throw a FormatException before any packet is
            // built.
            info[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            info[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            info[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            info[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            info[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            info[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The delay is divided by 100 before truncation, so 2000 is sent as 20 and 2050 is
            // also sent as 20.
            info[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// A read request carries no payload, only the address and function code.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd1;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 210

        /// <summary>
        /// Uses the same 8-byte layout and scaling as the single over-charge packet, but reads the
        /// second FormCfg1 entry.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd2;

            byte[] info = new byte[8];

            // Only the enable flag is taken as-is. The three thresholds below are scaled by 1000
            // and the delay is divided by 100.
            info[0] = Convert.ToByte(Instance.FormCfg1[1].IsEnable);
            info[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            info[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            info[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            info[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            info[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            info[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            info[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd3;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 212

        /// <summary>
        /// Uses the same layout but reads the third FormCfg1 entry. At the configured maximum of
        /// 65, scaling gives 65000 (0xFDE8), which still fits in the two bytes.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd4;

            byte[] info = new byte[8];

            info[0] = Convert.ToByte(Instance.FormCfg1[2].IsEnable);
            info[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            info[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            info[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            info[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            info[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            info[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            info[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd5;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 214

        /// <summary>
        /// Uses the same 8-byte layout, filled from the fourth FormCfg1 entry.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd6;

            byte[] info = new byte[8];

            info[0] = Convert.ToByte(Instance.FormCfg1[3].IsEnable);
            info[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            info[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            info[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            info[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            info[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            info[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            info[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd7;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 216

        /// <summary>
        /// Writes 6 bytes from the first BmsCfgs pack: an enable byte, two 16-bit big-endian values
        /// and a delay byte. Unlike the voltage packets, the currents are not scaled.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd8;

            byte[] info = new byte[6];

            info[0] = Convert.ToByte(Instance.BmsCfgs[0].IsEnable);
            // The parsed value is truncated to int before it is split. For example, 150.7 becomes
            // 150 and is sent as 0x00 and then 0x96.
            info[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            info[2] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            info[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            info[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            // The cast to int happens before the integer division, so a delay of 1000 is sent as
            // 10 and 1099 is also sent as 10.
            info[5] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xd9;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 218

        /// <summary>
        /// Uses the same 6-byte layout as the charge over-current packet, built from the first
        /// three configs of the third BmsCfgs pack.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xda;

            byte[] info = new byte[6];

            info[0] = Convert.ToByte(Instance.BmsCfgs[2].IsEnable);
            info[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            info[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            info[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            info[4] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            info[5] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xdb;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 220

        /// <summary>
        /// Builds one 13-byte packet from two FormCfg2 entries, the first and the third. The enable
        /// byte comes only from the first entry, followed by six 16-bit big-endian values and no
        /// delay byte.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xdc;

            byte[] info = new byte[13];

            info[0] = Convert.ToByte(Instance.FormCfg2[0].IsEnable);
            // Each temperature has 273 added, is multiplied by 10, then is truncated. For example,
            // 55 gives 3280 (0x0CD0), sent as 0x0C and then 0xD0. A value of -20 gives 2530.
            info[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            info[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            info[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            info[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            info[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            info[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // Bytes 7 to 12 repeat the same three-value encoding for the third FormCfg2 entry.
            // That entry's own enable flag is not sent.
            info[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            info[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            info[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            info[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            info[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            info[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xdd;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 222

        /// <summary>
        /// Mirrors the high-temperature packet, using the second FormCfg2 entry for the enable byte
        /// and the first three values, and the fourth entry for the last three.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xde;

            byte[] info = new byte[13];

            info[0] = Convert.ToByte(Instance.FormCfg2[1].IsEnable);
            info[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            info[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            info[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            info[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            info[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            info[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            info[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            info[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            info[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            info[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            info[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            info[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xdf;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 224

        /// <summary>
        /// Uses only one FormCfg2 entry, the fifth, so the packet is 7 bytes: an enable byte and
        /// three temperatures with the same offset and scaling.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe0;

            byte[] info = new byte[7];

            info[0] = Convert.ToByte(Instance.FormCfg2[4].IsEnable);
            info[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            info[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            info[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            info[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            info[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            info[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe1;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 226

        /// <summary>
        /// Has no enable byte. It sends the fourth discharge config as a 16-bit big-endian value,
        /// then the fifth as a delay byte.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe2;

            byte[] info = new byte[3];

            info[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            info[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            // The delay here is divided by 25, not 100. For example, 2000 is sent as 80 and 100 is
            // sent as 4.
            info[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe3;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 228

        /// <summary>
        /// The payload is the single delay byte from the sixth discharge config, divided by 25. For
        /// example, 500 is sent as 20.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe4;

            byte[] info = new byte[] { (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe5;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 230

        /// <summary>
        /// Packs the seventh FormCfg2 entry first (with the enable byte) and then the sixth, which
        /// is the reverse of the index order used by the other temperature pairs.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe6;

            byte[] info = new byte[13];

            info[0] = Convert.ToByte(Instance.FormCfg2[6].IsEnable);
            info[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            info[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            info[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            info[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            info[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            info[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            // Bytes 7 to 12 come from the sixth entry, using the same 273 offset and ×10 scaling.
            info[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            info[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            info[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            info[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            info[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            info[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        /// <summary>
        /// This read request also carries an empty payload.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0xe7;

            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        #region 99
        /// <summary>
        /// 设置协议类型
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            // The payload is two bytes: the serial numbers of the selected CAN and RS485
            // protocols.
            SendPack cmd = new SendPack();
            byte code = 0x63;


            byte[] info = new byte[2];

            // The stored CanProtocol setting is used as an index into CANProtocolList, so it must
            // be a valid position in that list.
            info[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            // RS485Protocol is used as an index into RS485ProtocolList in the same way.
            info[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;

            byte[] CMD = GenCommand(info, Instance.Adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }


        /// <summary>
        /// 奇怪，获取的是0x62
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack cmd = new SendPack();
            byte code = 0x62;

            // Like the other reads, this request has an empty payload.
            byte[] CMD = GenCommand(new byte[0], adr, code);
            cmd.command = CMD;
            cmd.cmd = code;

            return cmd;
        }

        #endregion

        /// <summary>
        /// Builds four setting packs in a fixed order. The charge-current pack is first and the
        /// discharge-current pack is third, matching BmsCfgs[0] and BmsCfgs[2] used by the
        /// over-current and short-circuit setters above. All display titles are looked up through
        /// ResourceManager.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> bmsSettingSource = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack ChargeCurrentPack = new BMSSettingPack();
            ChargeCurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            ChargeCurrentPack.IsEnable = true;

            // The three configs are, in order, the warning, the protect value and the delay. The
            // setter reads Configs[1] and Configs[2] for the protect value and delay.
            ChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0.0, 1.0, 300.0, true)));
            ChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0.0, 1.0, 300.0, true)));
            ChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0.0, 500.0, 10000.0, true)));


            bmsSettingSource.Add(ChargeCurrentPack);
            BMSSettingPack BattryPack = new BMSSettingPack();
            BattryPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            BattryPack.IsEnable = true;
            // CanSetEnable is set to false on this pack and on the balancing pack. The two current
            // packs leave it at its default.
            BattryPack.CanSetEnable = false;

            BattryPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0.0, 20.0, 65.0)));
            BattryPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0.0, 500.0, 5000.0, true)));
            BattryPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0.0, 0.0, 100.0, true)));

            bmsSettingSource.Add(BattryPack);
            BMSSettingPack DisChargeCurrentPack = new BMSSettingPack();
            DisChargeCurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            DisChargeCurrentPack.IsEnable = true;

            // The order of these six configs matters. Positions 0 to 2 feed the first discharge
            // over-current packet, positions 3 and 4 feed the second, and position 5 feeds the
            // short-circuit delay.
            DisChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0.0, 1.0, 300.0, true)));
            DisChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0.0, 1.0, 300.0, true)));
            DisChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0.0, 500.0, 10000.0, true)));
            DisChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0.0, 5.0, 500.0, true)));
            DisChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0.0, 100.0, 2000.0, true)));
            DisChargeCurrentPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0.0, 100.0, 500.0, true)));

            bmsSettingSource.Add(DisChargeCurrentPack);
            BMSSettingPack BSSPack = new BMSSettingPack();
            BSSPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BSSPack.IsEnable = true;
            BSSPack.CanSetEnable = false;

            // These four balancing and sleep configs are not read by any setter in this class.
            BSSPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0.0, 3.3, 4.5)));
            BSSPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0.0, 20.0, 500.0, true)));
            BSSPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0.0, 2.0, 4.0)));
            BSSPack.Configs.Add((new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0.0, 1.0, 120.0, true)));

            bmsSettingSource.Add(BSSPack);

            return bmsSettingSource;
        }

        /// <summary>
        /// Returns four threshold forms in the order single over-charge, single over-discharge,
        /// total over-charge, total over-discharge. This order matches the FormCfg1 indexes 0 to 3
        /// read by the four voltage setters.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            //三：参数设置
            ObservableCollection<BMSFormConfig1> FormCfg1 = new ObservableCollection<BMSFormConfig1>();

            BMSFormConfig1 conf1 = new BMSFormConfig1();
            conf1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // With a maximum of 4.5, the ×1000 scaling gives at most 4500, which fits easily in
            // the 16-bit field.
            conf1.MinWarnning = 2.5;
            conf1.MaxWarnning = 4.5;
            conf1.MinProtect = 2.5;
            conf1.MaxProtect = 4.5;
            conf1.MinProtectRecovery = 2.5;
            conf1.MaxProtectRecovery = 4.5;
            // The delay range of 1000 to 5000 becomes 10 to 50 after the setters divide by 100, so
            // it fits in the single delay byte.
            conf1.MinProtectDelay = 1000;
            conf1.MaxProtectDelay = 5000;
            FormCfg1.Add(conf1);

            BMSFormConfig1 conf2 = new BMSFormConfig1();
            conf2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            conf2.MinWarnning = 2.0;
            conf2.MaxWarnning = 3.5;
            conf2.MinProtect = 2.0;
            conf2.MaxProtect = 3.5;
            // CheckMethod is set to true only on the two over-discharge forms.
            conf2.CheckMethod = true;
            conf2.MinProtectRecovery = 2.0;
            conf2.MaxProtectRecovery = 3.5;
            conf2.MinProtectDelay = 1000;
            conf2.MaxProtectDelay = 5000;
            FormCfg1.Add(conf2);

            BMSFormConfig1 conf3 = new BMSFormConfig1();
            conf3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Total-voltage limits from 20 to 65 scale to 20000 to 65000, which stays below the
            // 16-bit ceiling of 65535.
            conf3.MinWarnning = 20;
            conf3.MaxWarnning = 65;
            conf3.MinProtect = 20;
            conf3.MaxProtect = 65;
            conf3.MinProtectRecovery = 20;
            conf3.MaxProtectRecovery = 65;
            conf3.MinProtectDelay = 1000;
            conf3.MaxProtectDelay = 5000;
            FormCfg1.Add(conf3);

            BMSFormConfig1 conf4 = new BMSFormConfig1();
            conf4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // The lower bound of 15 scales to 15000 in the total over-discharge packet.
            conf4.MinWarnning = 15;
            conf4.MaxWarnning = 50;
            conf4.MinProtect = 15;
            conf4.CheckMethod = true;
            conf4.MaxProtect = 50;
            conf4.MinProtectRecovery = 15;
            conf4.MaxProtectRecovery = 50;
            conf4.MinProtectDelay = 1000;
            conf4.MaxProtectDelay = 5000;
            FormCfg1.Add(conf4);
            return FormCfg1;
        }
    }
}
