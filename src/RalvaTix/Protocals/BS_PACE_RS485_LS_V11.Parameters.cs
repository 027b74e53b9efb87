/*
 * Builds the request packets that read and write a battery management system's protection
 * thresholds over the RS485 protocol, and builds the setting descriptors those thresholds are
 * entered into. Each Set method takes user-entered strings from fixed positions in
 * Instance.FormCfg1, FormCfg2 or BmsCfgs and parses them with double.Parse. It scales each value
 * to an integer, splits it into bytes high byte first, and passes the payload, Instance.Adr and a
 * command code to GenCommand. Each Read method sends the same kind of request with an empty
 * payload. GenSettingPack and GenFormSetting1 create entries in the order that the Set methods'
 * fixed indices expect.
 */
using System.Collections.ObjectModel;

using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// rs485 协议V11版本
    /// </summary>
    public partial class BS_PACE_RS485_LS_V11 : RS485Protocal
    {
        /// <summary>
        /// 设置单节过充参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // Fills an 8-byte payload for code 0xD0 from FormCfg1[0]. Byte 0 is the enable flag (1
            // or 0). Bytes 1 to 6 hold the warning, protect and recovery values, each multiplied
            // by 1000 and sent high byte first. Byte 7 is the delay divided by 100. double.Parse
            // uses the current culture and throws on text it cannot read, so a blank or malformed
            // field stops the method before any packet is built.
            SendPack pack = new SendPack();
            byte cmd = 0xD0;
            byte[] PACKCOMMAND = new byte[8];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
            // Worked example: "3.65" becomes 3650, which is 0x0E42, so byte 1 is 0x0E and byte 2
            // is 0x42. The int cast drops any fraction left after scaling rather than rounding it.
            // The byte casts keep only the low 8 bits, so only the low 16 bits of the scaled value
            // reach the wire.
            PACKCOMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            PACKCOMMAND[2] = (byte)(int)((double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            PACKCOMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            PACKCOMMAND[4] = (byte)(int)((double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            PACKCOMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            PACKCOMMAND[6] = (byte)(int)((double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // A delay of "2000" divided by 100 gives 20 (0x14). A delay under 100 gives 0, and a
            // quotient above 255 wraps because the byte cast keeps only the low 8 bits.
            PACKCOMMAND[7] = (byte)(int)((double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));

            // GenCommand receives the payload, the station address and the command code, and its
            // result is stored as pack.command. pack.cmd keeps the bare code and PACKCOMMAND keeps
            // the unframed payload.
            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            pack.PACKCOMMAND = PACKCOMMAND;
            return pack;
        }

        /// <summary>
        /// 获取单节过充参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            // A read request carries no payload, only the address and the code. Here 0xD1 is one
            // above the matching set code 0xD0, and the other read/set pairs follow the same
            // pattern, except the inverter protocol pair. PACKCOMMAND is not assigned on read
            // packs.
            SendPack pack = new SendPack();
            byte cmd = 0xD1;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置单节过放参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Uses the same layout as code 0xD0, but reads FormCfg1[1], which matches the second
            // form GenFormSetting1 creates (the first of the two with CheckMethod set).
            SendPack pack = new SendPack();
            byte cmd = 0xD2;

            byte[] PACKCOMMAND = new byte[8];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 1 : 0);
            // Example: "2.8" scales to 2800, which is 0x0AF0, giving bytes 0x0A and 0xF0.
            PACKCOMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            PACKCOMMAND[2] = (byte)(int)((double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            PACKCOMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            PACKCOMMAND[4] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            PACKCOMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            PACKCOMMAND[6] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            PACKCOMMAND[7] = (byte)(int)((double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));


            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            pack.PACKCOMMAND = PACKCOMMAND;
            return pack;
        }

        /// <summary>
        /// 获取单节过放参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xD2.
            SendPack pack = new SendPack();
            byte cmd = 0xD3;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置总压过充参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            // Reads FormCfg1[2] with the same 8-byte layout. Pack-level voltages are also
            // multiplied by 1000: "54.6" becomes 54600, which is 0xD548, giving bytes 0xD5 and
            // 0x48. The 65 upper figure given to this form in GenFormSetting1 scales to 65000,
            // which still fits in two bytes.
            SendPack pack = new SendPack();
            byte cmd = 0xD4;

            byte[] PACKCOMMAND = new byte[8];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
            PACKCOMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            PACKCOMMAND[2] = (byte)(int)((double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            PACKCOMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            PACKCOMMAND[4] = (byte)(int)((double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            PACKCOMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            PACKCOMMAND[6] = (byte)(int)((double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            PACKCOMMAND[7] = (byte)(int)((double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            pack.PACKCOMMAND = PACKCOMMAND;
            return pack;
        }

        /// <summary>
        /// 获取总压过充参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xD4.
            SendPack pack = new SendPack();
            byte cmd = 0xD5;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置总压过放参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            // Reads FormCfg1[3] with the 8-byte layout. For example, "42" becomes 42000, which is
            // 0xA410, giving bytes 0xA4 and 0x10. Unlike the three voltage setters above, this
            // method assigns only command and cmd to the returned pack.
            SendPack pack = new SendPack();
            byte cmd = 0xD6;

            byte[] PACKCOMMAND = new byte[8];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
            PACKCOMMAND[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            PACKCOMMAND[2] = (byte)(int)((double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            PACKCOMMAND[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            PACKCOMMAND[4] = (byte)(int)((double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            PACKCOMMAND[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            PACKCOMMAND[6] = (byte)(int)((double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            PACKCOMMAND[7] = (byte)(int)((double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;

            return pack;
        }
        /// <summary>
        /// 获取总压过放参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xD6.
            SendPack pack = new SendPack();
            byte cmd = 0xD7;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        ///设置充电过流参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // Fills a 6-byte payload for code 0xD8 from BmsCfgs[0]. It holds the enable flag, the
            // Configs[0] and Configs[1] values as whole numbers high byte first with no scaling,
            // and Configs[2] divided by 100. Indices 0, 1 and 2 line up with the warning, protect
            // and protect-delay entries that GenSettingPack adds to its first group, in that
            // order.
            SendPack pack = new SendPack();
            byte cmd = 0xD8;

            byte[] PACKCOMMAND = new byte[6];
            PACKCOMMAND[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
            // The int cast applies to the parsed value before the shift, so fractions are dropped.
            // For example, "150.7" becomes 150, which is 0x0096, giving bytes 0x00 and 0x96.
            PACKCOMMAND[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            PACKCOMMAND[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            PACKCOMMAND[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            PACKCOMMAND[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            // A delay of "1000" is sent as 10. The 500 and 10000 passed for this entry in
            // GenSettingPack divide to 5 and 100, so the result stays inside one byte.
            PACKCOMMAND[5] = (byte)(int)((double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取充电过流参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xD8.
            SendPack pack = new SendPack();
            byte cmd = 0xD9;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置放电过流1参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // Uses the same 6-byte layout as code 0xD8, but takes the enable flag and Configs[0]
            // to Configs[2] from BmsCfgs[2], the third group GenSettingPack creates. No setter in
            // this file reads BmsCfgs[1]. Configs[3] to Configs[5] of this same group feed codes
            // 0xE2 and 0xE4.
            SendPack pack = new SendPack();
            byte cmd = 0xDA;
            byte[] PACKCOMMAND = new byte[6];
            PACKCOMMAND[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
            PACKCOMMAND[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            PACKCOMMAND[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            PACKCOMMAND[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            PACKCOMMAND[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            PACKCOMMAND[5] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取放电过流1参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            // Empty-payload read paired with set code 0xDA.
            SendPack pack = new SendPack();
            byte cmd = 0xDB;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置电池高温参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // Fills a 13-byte payload for code 0xDC. Byte 0 is the enable flag of FormCfg2[0]
            // only. Bytes 1 to 6 hold FormCfg2[0]'s warning, protect and recovery temperatures,
            // and bytes 7 to 12 hold the same three values from FormCfg2[2]. FormCfg2[2].IsEnable
            // is never sent, and no delay byte is included.
            SendPack pack = new SendPack();
            byte cmd = 0xDC;

            byte[] PACKCOMMAND = new byte[13];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
            // Temperatures are encoded as (value + 273) × 10, high byte first. For example, "55"
            // becomes 328 × 10 = 3280, which is 0x0CD0, giving bytes 0x0C and 0xD0. One decimal
            // place survives ("55.5" gives 3285), and finer fractions are truncated.
            PACKCOMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            PACKCOMMAND[2] = (byte)(int)(((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            PACKCOMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            PACKCOMMAND[4] = (byte)(int)(((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            PACKCOMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            PACKCOMMAND[6] = (byte)(int)(((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // The second group comes from FormCfg2[2] and uses the same offset-and-scale encoding
            // as bytes 1 to 6.
            PACKCOMMAND[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            PACKCOMMAND[8] = (byte)(int)(((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            PACKCOMMAND[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            PACKCOMMAND[10] = (byte)(int)(((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            PACKCOMMAND[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            PACKCOMMAND[12] = (byte)(int)(((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            pack.PACKCOMMAND = PACKCOMMAND;
            return pack;
        }
        /// <summary>
        /// 获取电池高温参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xDC.
            SendPack pack = new SendPack();
            byte cmd = 0xDD;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置电池低温参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Mirrors the high-temperature setter with code 0xDE. The enable flag and bytes 1 to 6
            // come from FormCfg2[1], and bytes 7 to 12 come from FormCfg2[3].
            SendPack pack = new SendPack();
            byte cmd = 0xDE;

            byte[] PACKCOMMAND = new byte[13];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
            // Below-zero input stays positive after the +273 offset. For example, "-20" becomes
            // 253 × 10 = 2530, which is 0x09E2, giving bytes 0x09 and 0xE2.
            PACKCOMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            PACKCOMMAND[2] = (byte)(int)(((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            PACKCOMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            PACKCOMMAND[4] = (byte)(int)(((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            PACKCOMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            PACKCOMMAND[6] = (byte)(int)(((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            // The second group is taken from FormCfg2[3], and its enable flag is not sent.
            PACKCOMMAND[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            PACKCOMMAND[8] = (byte)(int)(((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            PACKCOMMAND[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            PACKCOMMAND[10] = (byte)(int)(((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            PACKCOMMAND[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            PACKCOMMAND[12] = (byte)(int)(((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            pack.PACKCOMMAND = PACKCOMMAND;
            return pack;
        }

        /// <summary>
        /// 获取电池低温参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xDE.
            SendPack pack = new SendPack();
            byte cmd = 0xDF;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置MOSFET过高温参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {

            // Fills a 7-byte payload for code 0xE0 from FormCfg2[4] alone: the enable flag plus
            // three temperatures, with no second group and no delay byte. For example, "85"
            // becomes 3580, which is 0x0DFC.
            SendPack pack = new SendPack();
            byte cmd = 0xE0;


            byte[] PACKCOMMAND = new byte[7];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
            PACKCOMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            PACKCOMMAND[2] = (byte)(int)(((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            PACKCOMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            PACKCOMMAND[4] = (byte)(int)(((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            PACKCOMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            PACKCOMMAND[6] = (byte)(int)(((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));
            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取MOSFET过高温参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xE0.
            SendPack pack = new SendPack();
            byte cmd = 0xE1;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置放电过流2参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // Fills a 3-byte payload with no enable flag. Bytes 0 and 1 hold BmsCfgs[2].Configs[3]
            // as a whole number high byte first, and byte 2 holds Configs[4] divided by 25, not
            // 100. For example, a protect value of "200" sends 0x00 and 0xC8, and a delay of "500"
            // sends 20. The 100 and 2000 given to that entry in GenSettingPack divide to 4 and 80.
            SendPack pack = new SendPack();
            byte cmd = 0xE2;
            byte[] PACKCOMMAND = new byte[3];
            PACKCOMMAND[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            PACKCOMMAND[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            PACKCOMMAND[2] = (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取放电过流2参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE3;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置短路延迟参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            // The payload is a single byte, BmsCfgs[2].Configs[5] divided by 25, with no enable
            // flag. For example, "300" is sent as 12, and the 100 and 500 given to that entry in
            // GenSettingPack divide to 4 and 20.
            SendPack pack = new SendPack();
            byte cmd = 0xE4;
            byte[] PACKCOMMAND = new byte[] { (byte)(int)((double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25)) };

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取短路延迟参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            // Empty-payload read paired with set code 0xE4.
            SendPack pack = new SendPack();
            byte cmd = 0xE5;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置环境温度参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // Uses the 13-byte temperature layout, but the enable flag and bytes 1 to 6 come from
            // FormCfg2[6] and bytes 7 to 12 from FormCfg2[5]. The higher index fills the first
            // group here, the reverse of the high and low temperature setters.
            SendPack pack = new SendPack();
            byte cmd = 0xE6;


            byte[] PACKCOMMAND = new byte[13];
            PACKCOMMAND[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
            PACKCOMMAND[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            PACKCOMMAND[2] = (byte)(int)(((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            PACKCOMMAND[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            PACKCOMMAND[4] = (byte)(int)(((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            PACKCOMMAND[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            PACKCOMMAND[6] = (byte)(int)(((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            PACKCOMMAND[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            PACKCOMMAND[8] = (byte)(int)(((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            PACKCOMMAND[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            PACKCOMMAND[10] = (byte)(int)(((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            PACKCOMMAND[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            PACKCOMMAND[12] = (byte)(int)(((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取环境温度参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE7;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置逆变器协议
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            // Fills a 3-byte payload for code 0xEC. In the lookup branch, byte 0 is the Code of
            // the CANProtocolCodes entry selected by ProtocolSetting.CanProtocol, byte 1 is the
            // Code of the RS485ProtocolCodes entry selected by ProtocolSetting.RS485Protocol, and
            // byte 2 is the mode.
            SendPack pack = new SendPack();
            byte cmd = 0xEC;
            byte[] PACKCOMMAND = new byte[3];
            // Only a Mode of exactly 1 uses the lookup tables. Every other mode value, 0 or 2
            // alike, sends FF FF 00, so the mode byte on the wire is 0 in that case.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                PACKCOMMAND[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                PACKCOMMAND[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                PACKCOMMAND[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                //控制码 FF - 用户自定义 不控制  
                PACKCOMMAND[0] = 0xFF;
                PACKCOMMAND[1] = 0xFF;
                PACKCOMMAND[2] = 0x00;
            }
            // The set code 0xEC is one above the read code 0xEB, the reverse of every other pair
            // in this file, so "read equals set plus one" does not hold for the inverter protocol.
            byte[] commands = GenCommand(PACKCOMMAND, Instance.Adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 获取逆变器协议
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            // Empty-payload read for the inverter protocol. Its code, 0xEB, is lower than the set
            // code.
            SendPack pack = new SendPack();
            byte cmd = 0xEB;
            byte[] commands = GenCommand(new byte[] { }, adr, cmd);

            pack.command = commands;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 系统参数
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // Builds four setting groups in a fixed order: charge current, battery parameters,
            // discharge current, then balance and sleep settings. Each BMSConfig gets a label
            // looked up by key from ResourceManager.Current plus numeric arguments. Position
            // matters: the setters read BmsCfgs[0].Configs[0..2] and BmsCfgs[2].Configs[0..5],
            // which match the first and third groups here. Inserting or reordering entries would
            // change which value each command sends.
            ObservableCollection<BMSSettingPack> packs = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack pack = new BMSSettingPack();
            pack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            pack.IsEnable = true;
            pack.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            pack.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            pack.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            packs.Add(pack);

            BMSSettingPack pack1 = new BMSSettingPack();
            pack1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            pack1.IsEnable = true;
            // Only the second and fourth groups assign CanSetEnable = false. The charge and
            // discharge current groups, whose IsEnable is sent as byte 0 of codes 0xD8 and 0xDA,
            // do not assign it.
            pack1.CanSetEnable = false;
            // This entry and the two sleep/balance voltage entries are created without the
            // trailing true argument that the other entries pass, and they use fractional numbers
            // such as 3.3 and 4.5.
            pack1.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            pack1.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            pack1.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            packs.Add(pack1);

            BMSSettingPack pack2 = new BMSSettingPack();
            pack2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            pack2.IsEnable = true;
            pack2.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            pack2.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            pack2.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // The fourth and fifth entries of this group (indices 3 and 4) feed code 0xE2, where
            // the delay is divided by 25.
            pack2.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            pack2.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            // The sixth entry (index 5) is the only value sent by code 0xE4.
            pack2.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));

            packs.Add(pack2);

            BMSSettingPack pack3 = new BMSSettingPack();
            pack3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            pack3.IsEnable = true;
            pack3.CanSetEnable = false;
            pack3.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            pack3.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            pack3.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            pack3.Configs.Add(new Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            packs.Add(pack3);
            // Each call creates a new collection and new groups, so separate callers never share
            // these instances.
            return packs;
        }
        /// <summary>
        /// 单节与总压保护参数 第一组
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // Builds four threshold forms in the order single-cell overcharge, single-cell
            // over-discharge, total overcharge, total over-discharge. Positions 0 to 3 are the
            // FormCfg1 indices used by codes 0xD0, 0xD2, 0xD4 and 0xD6. Voltage figures are in the
            // units the setters multiply by 1000, so 4.5 corresponds to 4500 on the wire. The
            // delay figures 1000 and 5000 correspond to bytes 10 and 50 after the division by 100.
            ObservableCollection<BMSFormConfig1> formConfgs = new ObservableCollection<BMSFormConfig1>();

            //单节过冲电压
            BMSFormConfig1 formConfg1 = new BMSFormConfig1();
            formConfg1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            formConfg1.MinWarnning = 2.5;
            formConfg1.MaxWarnning = 4.5;
            formConfg1.MinProtect = 2.5;
            formConfg1.MaxProtect = 4.5;
            formConfg1.MinProtectRecovery = 2.5;
            formConfg1.MaxProtectRecovery = 4.5;
            formConfg1.MinProtectDelay = 1000;
            formConfg1.MaxProtectDelay = 5000;
            formConfgs.Add(formConfg1);

            //单节过放
            BMSFormConfig1 formConfg2 = new BMSFormConfig1();
            formConfg2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            formConfg2.MinWarnning = 2.0;
            formConfg2.MaxWarnning = 3.5;
            formConfg2.MinProtect = 2.0;
            formConfg2.MaxProtect = 3.5;
            // CheckMethod is set only on the two over-discharge forms (indices 1 and 3); neither
            // overcharge form assigns it.
            formConfg2.CheckMethod = true;
            formConfg2.MinProtectRecovery = 2.0;
            formConfg2.MaxProtectRecovery = 3.5;
            formConfg2.MinProtectDelay = 1000;
            formConfg2.MaxProtectDelay = 5000;
            formConfgs.Add(formConfg2);

            //总体过冲
            BMSFormConfig1 formConfg3 = new BMSFormConfig1();
            formConfg3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // The total-voltage figures 20 and 65 scale to 20000 and 65000, both within the two
            // bytes each value gets in the 0xD4 payload.
            formConfg3.MinWarnning = 20;
            formConfg3.MaxWarnning = 65;
            formConfg3.MinProtect = 20;
            formConfg3.MaxProtect = 65;
            formConfg3.MinProtectRecovery = 20;
            formConfg3.MaxProtectRecovery = 65;
            formConfg3.MinProtectDelay = 1000;
            formConfg3.MaxProtectDelay = 5000;
            formConfgs.Add(formConfg3);

            //总体过放
            BMSFormConfig1 formConfg4 = new BMSFormConfig1();
            formConfg4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // The over-discharge figures 15 and 50 scale to 15000 and 50000 in the 0xD6 payload.
            formConfg4.MinWarnning = 15;
            formConfg4.MaxWarnning = 50;
            formConfg4.MinProtect = 15;
            formConfg4.CheckMethod = true;
            formConfg4.MaxProtect = 50;
            formConfg4.MinProtectRecovery = 15;
            formConfg4.MaxProtectRecovery = 50;
            formConfg4.MinProtectDelay = 1000;
            formConfg4.MaxProtectDelay = 5000;

            formConfgs.Add(formConfg4);

            // Returns a new collection on each call, holding exactly the four forms built above.
            return formConfgs;
        }
    }
}
