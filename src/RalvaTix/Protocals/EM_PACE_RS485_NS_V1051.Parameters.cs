/*
 * Builds request frames for a battery management unit over RS485: each setter reads threshold
 * values from a BMS object's configuration lists, scales them into fixed-width big-endian fields,
 * and passes the payload, the unit address and a command byte to GenCommand. Each reader sends
 * only the address and a command byte with an empty payload. In the D0–E7 range, a setter uses an
 * even command code and its matching reader uses the next odd code. GenSettingPack and
 * GenFormSetting1 build the editable setting groups, with titles and numeric bounds for each
 * field. The setters read those groups back by fixed list index, so list order and payload layout
 * have to stay in step.
 */
namespace RalvaTix.Protocals
{
    using RalvaTix.Abstract;
    using RalvaTix.Common;
    using RalvaTix.Interface;
    using RalvaTix.Model;
    using RalvaTix.Model.Monitoring;
    using RalvaTix.Model.Setting;
    using System.Collections.ObjectModel;

    public partial class EM_PACE_RS485_NS_V1051 : RS485Protocal
    {
        /// <summary>
        /// 设置单体过充参数 
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // Every setter here follows the same steps: create an empty SendPack, fill a
            // fixed-length payload, frame it with GenCommand, and record the frame and command
            // byte on the pack. Nothing is sent from this method.
            SendPack pack = new SendPack();
            // 0xD0 sets the single-cell overcharge values; its reader,
            // ReadSingleOverChargeParameters, uses 0xD1.
            byte cmd = 0xD0;
            byte[] data = new byte[8];
            // Byte 0 is the enable flag for this group: 0x01 when enabled, 0x00 otherwise. Only
            // FormCfg1[0] is read, so the list must have at least one entry or indexing throws.
            data[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0x01 : 0x00);
            // Each value is parsed from text, multiplied by 1000 and cast to int, which truncates
            // toward zero. The value is then split high byte first. For example, 4.2 becomes 4200
            // = 0x1068, so data[1] = 0x10 and data[2] = 0x68. double.Parse uses the current
            // culture and throws on null or non-numeric text.
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            // Bytes 3–4 carry the protect value and bytes 5–6 the recovery value, encoded the same
            // way. Only 16 bits survive: a scaled value above 65535 keeps only its low bits in the
            // default unchecked context.
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The delay is divided by 100 and truncated into one byte. For example, 2500 becomes
            // 25, and the 1000–5000 bounds in GenFormSetting1 map to 10–50. Any remainder below
            // 100 is dropped, so 2550 also becomes 25.
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100d));


            // GenCommand frames the 8-byte payload together with the unit address and the command
            // byte; the result is what gets sent.
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            // PACKCOMMAND keeps the raw payload alongside the framed bytes in command.
            pack.PACKCOMMAND = data;
            return pack;
        }
        /// <summary>
        /// 读取单体过充参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD1;
            // A zero-length payload means the read request carries only the address and the
            // command code 0xD1.
            byte[] data = new byte[0];
            byte[] command;
            command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// 设置单体过放参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xD2 sets single-cell over-discharge values, with 0xD3 as its reader. The payload
            // layout is the same as 0xD0 but is read from FormCfg1[1].
            byte cmd = 0xD2;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            // The delay byte uses the same divide-by-100 truncation, so 1000–5000 becomes 10–50.
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100d));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = data;

            return pack;
        }

        /// <summary>
        /// 读取单体过放参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD3;
            // The empty payload requests the values written by 0xD2.
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }


        /// <summary>
        /// 设置总压过充数据
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xD4 sets total-voltage overcharge values from FormCfg1[2], with the same ×1000
            // two-byte encoding. The upper bound of 65 from GenFormSetting1 gives 65000 = 0xFDE8,
            // which still fits in 16 bits.
            byte cmd = 0xD4;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100d));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = data;
            return pack;
        }

        /// <summary>
        /// 读取总压过充数据
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD5;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置总压过放数据
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xD6 sets total-voltage over-discharge values from FormCfg1[3]. At the lower bound
            // of 15, the value encodes as 15000 = 0x3A98.
            byte cmd = 0xD6;
            byte[] data = new byte[8];
            data[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            data[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100d));
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            // This pack records the framed command and the command byte; PACKCOMMAND is not
            // assigned here.
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读取总压过放数据 
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD7;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置充电过流参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xD8 sets charge over-current values using a 6-byte layout: enable flag, two 16-bit
            // values, then a delay byte. Its reader uses 0xD9.
            byte cmd = 0xD8;
            byte[] data = new byte[6];
            // These values come from BmsCfgs[0], whose Configs must hold at least three entries.
            data[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 0x01 : 0x00);
            // Current values are not scaled. The parsed double is truncated to int and split high
            // byte first, so 150 becomes 0x00, 0x96 and 12.7 becomes 12.
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            data[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            // The delay is divided by 100 into one byte. The first pack in GenSettingPack gives
            // its delay entry the numbers 500 and 10000, which map to 5 and 100.
            data[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100d));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读取充电过流参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD9;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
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
            SendPack pack = new SendPack();
            // 0xDA sets discharge over-current stage 1 from BmsCfgs[2], the third setting group,
            // using the same 6-byte layout as 0xD8.
            byte cmd = 0xDA;
            byte[] data = new byte[6];
            data[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            data[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            data[3] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            data[4] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            // Configs[2] is the stage-1 delay, divided by 100. For example, 3000 becomes 30.
            data[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100d));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 读取放电过流1参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDB;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置电池过温参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xDC sets cell high-temperature values in a 13-byte payload: one enable byte, then
            // two triples of 16-bit warning, protect and recovery values. No delay byte is
            // included.
            byte cmd = 0xDC;
            byte[] data = new byte[13];
            // Only FormCfg2[0] supplies the enable flag, even though a second group is also
            // packed.
            data[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 0x01 : 0x00);

            // Temperatures are shifted by 273 and multiplied by 10 before truncation. For example,
            // 55 becomes 3280 = 0x0CD0, so data[1] = 0x0C and data[2] = 0xD0.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));

            // Bytes 7–12 take their warning, protect and recovery values from FormCfg2[2], so
            // FormCfg2 needs at least three entries here.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));


            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = data;

            return pack;
        }

        /// <summary>
        /// 读取电池过温参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDD;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置电池低温数据
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xDE sets cell low-temperature values from FormCfg2[1] and FormCfg2[3], using the
            // same 13-byte layout as 0xDC.
            byte cmd = 0xDE;
            byte[] data = new byte[13];
            data[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 0x01 : 0x00);
            // The +273 offset keeps sub-zero readings positive before the split. For example, −20
            // becomes 2530 = 0x09E2, and −273 would encode as 0.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));

            // The second triple comes from FormCfg2[3], so this setter needs at least four
            // FormCfg2 entries.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = data;

            return pack;
        }

        /// <summary>
        /// 读取电池低温数据
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDF;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置MOSFET过温数据
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xE0 sets MOSFET high-temperature values from FormCfg2[4] in 7 bytes: the enable
            // flag plus one warning/protect/recovery triple.
            byte cmd = 0xE0;
            byte[] data = new byte[7];
            data[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));


            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读取MOSFET过温数据
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE1;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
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
            SendPack pack = new SendPack();
            // 0xE2 sets discharge over-current stage 2 in three bytes. There is no enable flag; it
            // uses the same BmsCfgs[2] group as stage 1.
            byte cmd = 0xE2;
            byte[] data = new byte[3];
            // Configs[3] is the stage-2 current, truncated to int and split high byte first. 500,
            // the largest number given for that entry in GenSettingPack, becomes 0x01, 0xF4.
            data[0] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            data[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            // This delay uses a step of 25 instead of 100. For example, 200 becomes 8, and the
            // entry's numbers 100 and 2000 map to 4 and 80.
            data[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25d));

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// Builds the empty-payload 0xE3 request that reads back the stage-2 values.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE3;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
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
            SendPack pack = new SendPack();
            byte cmd = 0xE4;
            // The single byte is the short-circuit delay from Configs[5] divided by 25. For
            // example, 250 becomes 10, and 100–500 maps to 4–20.
            byte[] data = new byte[1] { (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25)) };

            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// Builds the empty-payload 0xE5 request for the short-circuit delay.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE5;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置环境数据
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // 0xE6 sets ambient-temperature values in the same 13-byte temperature layout.
            byte cmd = 0xE6;
            byte[] data = new byte[13];
            // The enable flag and the first triple come from FormCfg2[6], so at least seven
            // entries are required.
            data[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 0x01 : 0x00);
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            data[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            data[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));

            // The second triple comes from FormCfg2[5]. The order is the reverse of the list
            // index, unlike the high and low temperature setters.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            data[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            data[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            data[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));




            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// Builds the empty-payload 0xE7 request for the ambient-temperature values.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE7;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Sets which inverter protocols the unit uses. This command is 0xEC, while its reader uses
        /// 0xEB.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xEC;
            byte[] data = new byte[3];
            // The chosen protocol numbers are sent only when Mode equals 1. Any other mode sends
            // fixed filler bytes, so CanProtocol and RS485Protocol are then ignored.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                // Each value is cast straight to a byte, so only its low 8 bits are sent.
                data[0] = (byte)Instance.ProtocolSetting.CanProtocol;
                data[1] = (byte)Instance.ProtocolSetting.RS485Protocol;
                data[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                // In the non-1 branch, both protocol bytes are 0xFF and the mode byte is 0. For
                // example, Mode 2 is sent as FF FF 00.
                data[0] = (byte)0xFF;
                data[1] = (byte)0xFF;
                data[2] = (byte)0;
            }
            byte[] command = GenCommand(data, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds the empty-payload 0xEB request for the inverter protocol settings.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xEB;
            byte[] data = new byte[0];
            byte[] command = GenCommand(data, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Returns four new setting groups on each call, in a fixed order: charge current, battery
        /// parameters, discharge current, and balance/sleep voltage. Index 0 and index 2 are the
        /// positions the current setters read from BmsCfgs.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<RalvaTix.Model.Setting.BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<RalvaTix.Model.Setting.BMSSettingPack> packs = new ObservableCollection<RalvaTix.Model.Setting.BMSSettingPack>();

            BMSSettingPack iPack = new BMSSettingPack();
            // Titles are looked up through ResourceManager.Current by resource key, so the
            // displayed text depends on the current resource set.
            iPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            iPack.IsEnable = true;
            // Each BMSConfig gets a localized label, a 0, two numbers and sometimes a true flag.
            // Here the numbers are 1 and 300; the enable byte, protect current and delay follow in
            // the order SetChargeOverCurrentParameters reads Configs[0..2].
            iPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            iPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // The delay entry's numbers 500 and 10000 become 5 and 100 after the divide-by-100
            // step in SetChargeOverCurrentParameters.
            iPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            packs.Add(iPack);

            BMSSettingPack jPack = new BMSSettingPack();
            jPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");


            jPack.IsEnable = true;
            // CanSetEnable is false for this group while IsEnable stays true; the charge and
            // discharge current groups leave CanSetEnable unchanged.
            jPack.CanSetEnable = false;
            // This cut-off voltage entry passes no trailing true flag, unlike most entries in the
            // group.
            jPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            jPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            jPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            packs.Add(jPack);

            BMSSettingPack kPack = new BMSSettingPack();
            kPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            kPack.IsEnable = true;
            // This third group, at index 2, holds six entries. The setters read Configs[0..2] for
            // stage 1, Configs[3..4] for stage 2 and Configs[5] for the short-circuit delay.
            kPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            kPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            kPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // Stage-2 current (5 to 500) and its delay (100 to 2000) feed
            // SetDisChargeOverCurrent2Parameters, where the delay is divided by 25.
            kPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            kPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            // The short-circuit delay entry, 100 to 500, is the only value
            // SetShortCircuitDelayParameters sends.
            kPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            packs.Add(kPack);

            BMSSettingPack lPack = new BMSSettingPack();
            // The balance and sleep group, also with CanSetEnable false, mixes fractional voltage
            // entries such as 3.3 to 4.5 with whole-number entries marked true.
            lPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            lPack.IsEnable = true;
            lPack.CanSetEnable = false;
            lPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            lPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            lPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            lPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            packs.Add(lPack);
            return packs;
        }

        /// <summary>
        /// Returns four threshold forms in a fixed order: single-cell overcharge, single-cell
        /// over-discharge, total overcharge and total over-discharge. This matches FormCfg1 indices
        /// 0–3 as used by the 0xD0, 0xD2, 0xD4 and 0xD6 setters.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> f1s = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 config1 = new BMSFormConfig1();
            config1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // In the ×1000 encoding, the 2.5–4.5 bounds become 2500–4500, and the delay bounds
            // 1000–5000 become 10–50.
            config1.MinWarnning = 2.5;
            config1.MaxWarnning = 4.5;
            config1.MinProtect = 2.5;
            config1.MaxProtect = 4.5;
            config1.MinProtectRecovery = 2.5;
            config1.MaxProtectRecovery = 4.5;
            config1.MinProtectDelay = 1000;
            config1.MaxProtectDelay = 5000;
            f1s.Add(config1);

            BMSFormConfig1 config2 = new BMSFormConfig1();
            config2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            config2.MinWarnning = 2;
            config2.MaxWarnning = 3.5;
            config2.MinProtect = 2;
            config2.MaxProtect = 3.5;
            // CheckMethod is set to true only on the two over-discharge forms, config2 and
            // config4.
            config2.CheckMethod = true;
            config2.MinProtectRecovery = 2;
            config2.MaxProtectRecovery = 3.5;

            config2.MinProtectDelay = 1000;
            config2.MaxProtectDelay = 5000;
            f1s.Add(config2);

            BMSFormConfig1 config3 = new BMSFormConfig1();
            config3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // The total-voltage bounds of 20–65 keep the ×1000 value at or below 65000, inside the
            // 16-bit field.
            config3.MinWarnning = 20;
            config3.MaxWarnning = 65;
            config3.MinProtect = 20;
            config3.MaxProtect = 65;
            config3.MinProtectRecovery = 20;
            config3.MaxProtectRecovery = 65;
            config3.MinProtectDelay = 1000;
            config3.MaxProtectDelay = 5000;
            f1s.Add(config3);

            BMSFormConfig1 config4 = new BMSFormConfig1();
            config4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // The over-discharge total bounds of 15–50 encode as 15000–50000.
            config4.MinWarnning = 15;
            config4.MaxWarnning = 50;
            config4.MinProtect = 15;
            config4.CheckMethod = true;
            config4.MaxProtect = 50;
            config4.MinProtectRecovery = 15;
            config4.MaxProtectRecovery = 50;
            config4.MinProtectDelay = 1000;
            config4.MaxProtectDelay = 5000;
            f1s.Add(config4);
            return f1s;
        }
    }
}
