/*
 * Builds the outgoing RS-232 request packets that read and write BMS protection settings, and the
 * default groups of setting entries offered for editing. Each Set method pulls string values from
 * the BMS instance's configuration collections. It parses and scales them into a fixed-length
 * payload with multi-byte values high byte first. It then passes the payload, the instance address
 * and a one-byte command code to GenCommand. Each Read method sends its own code with an empty
 * payload to the address passed in. Every method returns a SendPack that holds both the built
 * frame and the bare code, and no state is kept between calls.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_XY_V11 : RS232Protocal
    {
        /// <summary>
        /// Sends the product information text as a fixed 20-byte field under command "C4". The text
        /// comes from the second entry of the eighth system config group.
        /// </summary>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("C4", 16);
            // SetStrValue is used as it is. If it is null, GetBytes throws before any pack is
            // built.
            string productInformation = Instance.SystemCfgs[7].Configs[1].SetStrValue;

            // The array starts zeroed, so text shorter than 20 bytes is padded with zero bytes.
            // For example, "AB" goes as 0x41, 0x42 followed by 18 zeros.
            byte[] data = new byte[20];

            // ASCII encoding turns any character outside the 7-bit range into '?' (0x3F). Every
            // character therefore takes exactly one byte, and the 20-byte cut below counts
            // characters.
            byte[] pInformation = System.Text.Encoding.ASCII.GetBytes(productInformation);

            // Text that encodes to more than 20 bytes is cut to 20.
            Array.Copy(pInformation, 0, data, 0, Math.Min(pInformation.Length, data.Length));
            // The address comes from the instance itself here, whereas the Read methods take the
            // address as a parameter.
            byte[] com = GenCommand(data, Instance.Adr, cmd);

            // The bare code is stored next to the frame, so it can be read without taking the
            // frame apart.
            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        #region 049C000000  过充保护
        /// <summary>
        /// 过充保护参数设置
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D0", 16);

            // The eight-byte payload is the enable flag, then the warning, protect and recovery
            // values as 16-bit thousandths, then the delay in hundreds. Each value is parsed again
            // from its string by double.Parse. That call follows the current culture's number
            // format and throws on text it cannot read, in which case no pack is returned.
            byte[] data = new byte[8];
            // The checkbox state goes as 1 or 0, and the receiver gets nothing else about
            // enablement.
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            // The high byte goes first. A warning value of "3.65" becomes 3650 = 0x0E42, so
            // data[1] = 0x0E and data[2] = 0x42. Only the low 16 bits survive the byte casts, so
            // anything above 65.535 wraps.
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            // The delay is divided by 100 and truncated into one byte. Both "2000" and "2050" go
            // as 20, and values from 25600 upward no longer fit in the byte.
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 过充保护参数读取
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D1", 16);

            // A read request carries no payload: only the target address and code "D1" reach
            // GenCommand.
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region 049C000000  过放保护
        /// <summary>
        /// 过放保护参数设置
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D2", 16);

            // This payload has the same eight-byte layout as the over-charge payload, but takes
            // its values from FormCfg1[1] and goes under code "D2".
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            // A protect value of "2.7" goes as 2700 = 0x0A8C, giving 0x0A then 0x8C.
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 过放保护参数读取
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D3", 16);

            // This request has an empty payload with code "D3", matching the "D2" write.
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region 049C000000  充电保护
        /// <summary>
        /// 充电保护参数设置
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D4", 16);

            // This payload has the same eight-byte layout again, filled from FormCfg1[2]. Only the
            // index and the code "D4" set it apart from the other three FormCfg1 writers.
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            // The delay is again sent in hundreds: "500" becomes 5.
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 充电保护参数读取
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D5", 16);

            // This request has an empty payload with code "D5".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region 049C000000  放电保护
        /// <summary>
        /// 放电保护参数设置
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D6", 16);

            // This is the fourth writer with the same layout, filled from FormCfg1[3] under code
            // "D6". The four FormCfg1 writers must stay in step if the layout changes.
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 放电保护参数读取
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("D7", 16);

            // This request has an empty payload with code "D7".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----充电过流
        /// <summary>
        /// 充电过流
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("70", 16);

            // The fifteen bytes come from the twelve entries of BmsCfgs[0], and no enable flag is
            // sent. The limits GenSettingPack gives its first group fit these slots: 255 for the
            // one-byte entries, 6553.5 for the tenths entry, and 65535 for the other two two-byte
            // entries.
            byte[] data = new byte[15];
            // The first entry is truncated to a whole number and must fit 0–255. For example,
            // "100.7" goes as 100.
            data[0] = (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue);
            // The second entry is sent in tenths. "12.5" becomes 125 = 0x007D, so data[1] = 0x00
            // and data[2] = 0x7D. Values up to 6553.5 fit in the two bytes.
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) * 10) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) * 10));
            // The third entry is sent unscaled as a 16-bit whole number, high byte first. "1000"
            // gives 0x03 then 0xE8.
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)));
            // Entries 3 to 10 each get a single byte, so a value above 255 keeps only its low 8
            // bits. For example, "300" goes as 44.
            data[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[3].NewValue)));
            data[6] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[4].NewValue)));
            data[7] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[5].NewValue)));
            data[8] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[6].NewValue)));
            data[9] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[7].NewValue)));
            data[10] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[8].NewValue)));
            data[11] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[9].NewValue)));
            data[12] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[10].NewValue)));
            // The last entry again takes two bytes, high byte first, for values up to 65535.
            data[13] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[11].NewValue)) >> 8);
            data[14] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[11].NewValue)));

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 充电过流
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("71", 16);

            // This request has an empty payload with code "71".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----放电过流1
        /// <summary>
        /// 放电过流1
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("72", 16);

            // Two bytes, high byte first, hold the first entry of BmsCfgs[2] as an unscaled whole
            // number. "1500" becomes 0x05DC, so 0x05 then 0xDC.
            byte[] data = new byte[2];
            data[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }


        /// <summary>
        /// 放电过流1
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("73", 16);

            // This request has an empty payload with code "73".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----电池包高温保护
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("DC", 16);

            // The thirteen bytes are the enable flag from FormCfg2[0], then three 16-bit
            // temperatures from FormCfg2[0], then three from FormCfg2[2]. The enable state of
            // FormCfg2[2] is not sent.
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            // Temperatures go as tenths with 273 added. "45" becomes (45 + 273) × 10 = 3180 =
            // 0x0C6C, so data[1] = 0x0C and data[2] = 0x6C.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // Bytes 7 to 12 carry the second group's warning, protect and recovery values in the
            // same order and encoding as bytes 1 to 6.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));


            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("DD", 16);

            // This request has an empty payload with code "DD".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----电池包低温保护
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("DE", 16);

            // This payload has the same layout as the high-temperature payload. FormCfg2[1]
            // supplies the flag and the first group, and FormCfg2[3] supplies the second group.
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            // Sub-zero settings stay positive after the offset. "-20" becomes 253 × 10 = 2530 =
            // 0x09E2, giving 0x09 then 0xE2.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("DF", 16);

            // This request has an empty payload with code "DF".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----MOSFET高温保护
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E0", 16);

            // The seven bytes are the flag and one group of three temperatures, all from
            // FormCfg2[4]. They use the same plus-273 tenths encoding.
            byte[] data = new byte[7];
            data[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E1", 16);

            // This request has an empty payload with code "E1".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----放电过流2
        /// <summary>
        /// 放电过流2
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E2", 16);

            // The three bytes are the fourth entry of BmsCfgs[2] as a 16-bit whole number (high
            // byte first), then the fifth entry divided by 25.
            byte[] data = new byte[3];
            data[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            // The division truncates, so both "100" and "110" go as 4. Values of 6400 and above no
            // longer fit in the byte.
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);


            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }


        /// <summary>
        /// 放电过流2
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E3", 16);

            // This request has an empty payload with code "E3".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----短路保护
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E4", 16);

            // A single byte holds the second entry of BmsCfgs[2] in steps of 25. "250" goes as 10,
            // and "260" also truncates to 10.
            byte[] data = new byte[1];
            data[0] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) / 25);//---短路延时设置

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }


        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E5", 16);

            // This request has an empty payload with code "E5".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        #region -----环境高低温保护
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E6", 16);

            // The thirteen bytes take the flag and the first group from FormCfg2[6], and the
            // second group from FormCfg2[5]. Here the higher index comes first, unlike in the
            // battery temperature payloads.
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            // Bytes 7 to 12 use the same plus-273 tenths encoding. For example, "-10" goes as 2630
            // = 0x0A46.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("E7", 16);

            // This request has an empty payload with code "E7".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        #endregion

        #region -----逆变器通讯协议
        /// <summary>
        /// Writes the CAN and RS485 protocol choices as two bytes under code "63". The matching
        /// read uses "62", which is one below rather than one above as in the other pairs.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("63", 16);

            byte[] data = new byte[2];
            // ProtocolSetting holds list indexes. The payload carries the ProtocolSerial of the
            // chosen entries rather than the index itself, so the two can differ. Only the low 8
            // bits of each serial are sent.
            data[0] = (byte)(Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial);
            data[1] = (byte)(Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial);

            byte[] com = GenCommand(data, Instance.Adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }

        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = HexUtility.ToByte("62", 16);

            // This request has an empty payload with code "62".
            byte[] com = GenCommand(new byte[0] { }, adr, cmd);

            pack.command = com;
            pack.cmd = cmd;
            return pack;
        }
        #endregion

        /// <summary>
        /// Builds a fresh collection of four setting groups on every call. Each label is looked up
        /// from the string resources by key.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> BMSSettingPackList = new ObservableCollection<BMSSettingPack>();

            // Each group starts enabled with CanSetEnable off. The order of the Configs.Add calls
            // fixes each entry's index within the group, so inserting or reordering entries shifts
            // every later index.
            BMSSettingPack OC = new BMSSettingPack();
            OC.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SpecialChargeCurrent");
            OC.IsEnable = true;//---默认
            OC.CanSetEnable = false;//---默认
            // This group has twelve entries. All but the second pass true as the last argument,
            // and the second alone has the non-whole limit 6553.5.
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_MaxCurrent"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_MinCurrentProtect"), 0, 1, 6553.5, false));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCWarningPercent"), 0, 1, 65535, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect1Percent"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect1Delay"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect2Percent"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect2Delay"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect3Percent"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect3Delay"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect4Percent"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCProtect4Delay"), 0, 1, 255, true));
            OC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_OCRecoverDelay"), 0, 1, 65535, true));
            BMSSettingPackList.Add(OC);


            BMSSettingPack BP = new BMSSettingPack();
            BP.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            BP.IsEnable = true;//---默认
            BP.CanSetEnable = false;//---默认
            // This group has three entries. The first uses the shorter constructor form without
            // the trailing flag, while the other two pass true.
            BP.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            BP.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            BP.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            BMSSettingPackList.Add(BP);


            BMSSettingPack AC = new BMSSettingPack();
            AC.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SleepDelay");
            AC.IsEnable = true;//---默认
            AC.CanSetEnable = false;//---默认
            // This group has two entries, both passing true, with limits of 1000–65535 and
            // 100–500.
            AC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SleepDelayS"), 0, 1000, 65535, true));
            AC.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            BMSSettingPackList.Add(AC);


            BMSSettingPack BalanceSetting = new BMSSettingPack();
            BalanceSetting.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BalanceSetting.IsEnable = true;//---默认
            BalanceSetting.CanSetEnable = false;//---默认
            // The two voltage entries use the shorter constructor form without the flag, as the
            // cut-off voltage entry does. The two whole-number entries pass true.
            BalanceSetting.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            BalanceSetting.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            BalanceSetting.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            BalanceSetting.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            BMSSettingPackList.Add(BalanceSetting);


            // The caller gets a new collection each time, so changes made to it do not carry over
            // to later calls.
            return BMSSettingPackList;
        }
    }
}
