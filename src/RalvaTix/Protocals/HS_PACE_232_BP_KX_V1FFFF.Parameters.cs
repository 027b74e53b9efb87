/*
 * Builds serial command frames that write or read battery protection parameters on a device at a
 * given address, and builds the default setting-form models that the writes later take their
 * values from. Most Set methods take user-entered strings from the BMS instance's FormCfg1,
 * FormCfg2 or BmsCfgs entries, parse them with double.Parse, scale them to integers and pack them
 * high byte first into a payload. That payload goes with the device address and a command code
 * into GenCommand. Each Read method sends the same kind of frame with an empty payload.
 * GenSettingPack and GenFormSetting1 add their entries in the order whose indices the Set methods
 * hard-code, so reordering either side shifts every field.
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
    public partial class HS_PACE_232_BP_KX_V1FFFF : RS232Protocal
    {
        /// <summary>
        /// 设置单节过充参数
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // The result carries the finished frame in command and the code in cmd; this method
            // also stores the raw payload in PACKCOMMAND.
            SendPack st = new SendPack();
            // Set and read codes come in pairs from 0xD0 to 0xE7: each Read method uses its Set
            // counterpart's code plus one, so 0xD1 reads what 0xD0 writes.
            Byte cmd = 0xD0;

            // Payload layout: byte 0 is the enable flag, bytes 1–2 the warning value, bytes 3–4
            // the protect value and bytes 5–6 the recovery value, each scaled by 1000 and sent
            // high byte first. Byte 7 is the delay divided by 100.
            Byte[] packdata = new Byte[8];
            // FormCfg1[0] is the first entry GenFormSetting1 adds, the single over-charge form.
            packdata[0] = Instance.FormCfg1[0].IsEnable ? (Byte)0x01 : (Byte)0x00;
            // Worked example: "4.25" parses to 4.25, times 1000 is 4250 = 0x109A, and shifting by
            // 8 leaves 0x10 here. The next line's byte cast keeps the low byte 0x9A. The int cast
            // truncates toward zero, and each byte cast drops higher bits, so only 0 to 65535
            // survives intact. double.Parse uses the current culture and throws FormatException on
            // non-numeric text.
            packdata[1] = (Byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000.00) >> 8);
            packdata[2] = (Byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000.00));
            packdata[3] = (Byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000.00) >> 8);
            packdata[4] = (Byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000.00));
            packdata[5] = (Byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000.00) >> 8);
            packdata[6] = (Byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000.00));
            // The delay is divided by 100 and truncated into one byte, so 2000 becomes 20 and 2099
            // also becomes 20. GenFormSetting1's bounds of 1000 to 5000 map to 10 to 50, well
            // under the byte limit of 255.
            packdata[7] = (Byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));

            // GenCommand receives the payload, the instance's own address and the command code,
            // and its returned bytes are the frame stored on the result.
            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);

            st.command = value;
            st.cmd = cmd;
            st.PACKCOMMAND = packdata;
            return st;
        }

        /// <summary>
        /// 读取单节过充参数
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(Byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD1;

            // Read requests carry no payload, only the address and code, and they leave
            // PACKCOMMAND unset on the result.
            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置单节过放参数
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD2;
            Byte[] packdata = new Byte[8];
            // Uses the same layout as the single over-charge write, but with FormCfg1[1]. Under
            // GenFormSetting1's bounds of 2 to 3.5, the scaled fields run from 2000 to 3500.
            packdata[0] = Instance.FormCfg1[1].IsEnable ? (Byte)0x01 : (Byte)0x00;
            packdata[1] = (Byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000.00) >> 8);
            packdata[2] = (Byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000.00));
            packdata[3] = (Byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000.00) >> 8);
            packdata[4] = (Byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000.00));
            packdata[5] = (Byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000.00) >> 8);
            packdata[6] = (Byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000.00));
            packdata[7] = (Byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);


            st.command = value;
            st.cmd = cmd;
            st.PACKCOMMAND = packdata;
            return st;
        }

        /// <summary>
        /// 读取单节过放参数
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD3;
            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置总过充参数
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD4;

            Byte[] packdata = new Byte[8];
            // FormCfg1[2] holds the larger totals. GenFormSetting1 allows up to 65, and 65 × 1000
            // = 65000 = 0xFDE8 still fits 16 bits. 66 would give 66000, of which the bytes keep
            // only 66000 − 65536 = 464.
            packdata[0] = Instance.FormCfg1[2].IsEnable ? (Byte)0x01 : (Byte)0x00;
            packdata[1] = (Byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000.00) >> 8);
            packdata[2] = (Byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000.00));
            packdata[3] = (Byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000.00) >> 8);
            packdata[4] = (Byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000.00));
            packdata[5] = (Byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000.00) >> 8);
            packdata[6] = (Byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000.00));
            packdata[7] = (Byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            st.PACKCOMMAND = packdata;
            return st;
        }

        /// <summary>
        /// 读取总过充参数
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(Byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD5;
            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置总过放参数
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD6;

            Byte[] packdata = new Byte[8];
            // FormCfg1[3] supplies the total over-discharge fields, in the same 8-byte layout as
            // the three writes above.
            packdata[0] = Instance.FormCfg1[3].IsEnable ? (Byte)0x01 : (Byte)0x00;
            packdata[1] = (Byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000.00) >> 8);
            packdata[2] = (Byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000.00));
            packdata[3] = (Byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000.00) >> 8);
            packdata[4] = (Byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000.00));
            packdata[5] = (Byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000.00) >> 8);
            packdata[6] = (Byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000.00));
            packdata[7] = (Byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));

            // Only the frame and code are stored on this result; PACKCOMMAND is not assigned here.
            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 读取总过放参数
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd =0xD7;
            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置充电过流参数
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD8;
            // Six-byte payload: enable flag, then two 16-bit values and a one-byte delay, all
            // taken from the Configs list of the charge-current pack.
            Byte[] packdata = new Byte[6];
            // BmsCfgs[0] is the first pack GenSettingPack adds. Its three Configs appear in
            // warning, protect and delay order, matching indices 0, 1 and 2 below.
            packdata[0] = Instance.BmsCfgs[0].IsEnable ? (Byte)0x01 : (Byte)0x00;
            // Unlike the FormCfg1 fields, these values are not scaled, only truncated to int:
            // "150.7" becomes 150 and is sent as 0x00, 0x96.
            packdata[1] = (Byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            packdata[2] = (Byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));
            packdata[3] = (Byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            packdata[4] = (Byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));
            // Delay is divided by 100, so "1000" is sent as 10. The byte keeps its meaning up to
            // 25599, which divides to 255.
            packdata[5] = (Byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }


        /// <summary>
        /// 读取充电过流参数
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(Byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xD9;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置放电过流1参数
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xDA;
            Byte[] packdata = new Byte[6];
            // BmsCfgs[2] is the third pack from GenSettingPack, the discharge-current pack with
            // six Configs. Index 1 is the battery-parameter pack and is not read by any method
            // here. This write uses Configs 0–2, the over-current 2 write uses 3–4, and the
            // short-circuit write uses 5.
            packdata[0] = Instance.BmsCfgs[2].IsEnable ? (Byte)0x01 : (Byte)0x00;
            packdata[1] = (Byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            packdata[2] = (Byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));
            packdata[3] = (Byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            packdata[4] = (Byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));
            packdata[5] = (Byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));
            
            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
       
            return st;
        }

        /// <summary>
        /// 读取放电过流1参数
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xDB;
            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置电池高温预警参数
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xDC;

            // Thirteen bytes: one enable flag from FormCfg2[0], then three 16-bit temperatures
            // from FormCfg2[0] and three from FormCfg2[2]. Neither entry's delay is sent, and
            // FormCfg2[2].IsEnable is not sent.
            Byte[] packdata = new Byte[13];
            packdata[0] = Instance.FormCfg2[0].IsEnable ? (Byte)0x01 : (Byte)0x00;
            // Temperatures are offset by 273 and scaled by 10. For example, 45 gives 318 × 10 =
            // 3180 = 0x0C6C, sent as 0x0C, 0x6C, and −20 gives 2530 = 0x09E2. A fraction keeps one
            // decimal place: 45.5 gives 3185.
            packdata[1] = (Byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            packdata[2] = (Byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            packdata[3] = (Byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            packdata[4] = (Byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            packdata[5] = (Byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            packdata[6] = (Byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // The second group of three fields starts at byte 7 and uses the same encoding. Its
            // position in the payload is fixed, so switching which FormCfg2 entry feeds it changes
            // what the device receives as the second group.
            packdata[7] = (Byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            packdata[8] = (Byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            packdata[9] = (Byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            packdata[10] = (Byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            packdata[11] = (Byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            packdata[12] = (Byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            st.PACKCOMMAND = packdata;
            return st;
        }

        /// <summary>
        /// 读取电池高温预警参数
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xDD;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置电池低温预警参数
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xDE;

            Byte[] packdata = new Byte[13];
            // The same 13-byte structure as the high-temperature write, fed by FormCfg2[1] and
            // FormCfg2[3].
            packdata[0] = Instance.FormCfg2[1].IsEnable ? (Byte)0x01 : (Byte)0x00;
            packdata[1] = (Byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            packdata[2] = (Byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            packdata[3] = (Byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            packdata[4] = (Byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            packdata[5] = (Byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            packdata[6] = (Byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            packdata[7] = (Byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            packdata[8] = (Byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            packdata[9] = (Byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            packdata[10] = (Byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            packdata[11] = (Byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            packdata[12] = (Byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            st.PACKCOMMAND = packdata;
            return st;
        }

        /// <summary>
        /// 读取电池低温预警参数
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xDF;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置MOSFET温度预警参数
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE0;

            // Seven bytes hold a single group: the enable flag and three 16-bit temperatures from
            // FormCfg2[4], with no second group.
            Byte[] packdata = new Byte[7];
            packdata[0] = Instance.FormCfg2[4].IsEnable ? (Byte)0x01 : (Byte)0x00;
            packdata[1] = (Byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            packdata[2] = (Byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            packdata[3] = (Byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            packdata[4] = (Byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            packdata[5] = (Byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            packdata[6] = (Byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 读取MOSFET温度预警参数
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE1;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置放电过流2参数
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE2;

            // No enable byte here. Bytes 0–1 are Configs[3] truncated to int, high byte first.
            // Byte 2 is Configs[4] divided by 25, so "200" is sent as 8; values up to 6399 divide
            // into a full byte.
            Byte[] packdata = new Byte[3];
            packdata[0] = (Byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            packdata[1] = (Byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));
            packdata[2] = (Byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25));
           
            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 读取放电过流2参数
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(Byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE3;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置短路保护延迟参数
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE4;

            Byte[] packdata = new Byte[1];
            // The whole payload is Configs[5] divided by 25 and truncated: "300" gives 12 and
            // "310" also gives 12.
            packdata[0] = (Byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25));

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 读取短路保护延迟参数
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(Byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE5;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置环境温度参数
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE6;

            // Same 13-byte encoding as the battery temperature writes, but the first group comes
            // from FormCfg2[6] and the second from FormCfg2[5], the reverse of index order.
            Byte[] packdata = new Byte[13];
            packdata[0] = Instance.FormCfg2[6].IsEnable ? (Byte)0x01 : (Byte)0x00;
            packdata[1] = (Byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            packdata[2] = (Byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            packdata[3] = (Byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            packdata[4] = (Byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            packdata[5] = (Byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            packdata[6] = (Byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            packdata[7] = (Byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            packdata[8] = (Byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            packdata[9] = (Byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            packdata[10] = (Byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            packdata[11] = (Byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            packdata[12] = (Byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 读取环境温度参数
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0xE7;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 设置逆变器工作协议
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack st = new SendPack();
            // This pair falls outside the 0xD0–0xE7 range: the write uses 0x63 and the read uses
            // 0x62.
            Byte cmd = 0x63;
            // Byte 0 is the ProtocolSerial of the CAN entry selected by
            // ProtocolSetting.CanProtocol, and byte 1 is that of the RS485 entry selected by
            // ProtocolSetting.RS485Protocol. The selected indices are used directly as list
            // positions.
            Byte[] packdata = new byte[2] {
                Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial,
                Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial              
            };

            Byte[] value = GenCommand(packdata, Instance.Adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// 读取逆变器工作协议
        /// </summary>
        public override SendPack ReadInverterProtocal(Byte adr)
        {
            SendPack st = new SendPack();
            Byte cmd = 0x62;

            Byte[] value = GenCommand(new byte[] { }, adr, cmd);
            st.command = value;
            st.cmd = cmd;
            return st;
        }

        /// <summary>
        /// Builds four setting packs with resource-string titles from ResourceManager.Current.
        /// Their order is load-bearing: the Set methods read position 0 as the charge-current pack
        /// and position 2 as the discharge-current pack.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            var rt = new ObservableCollection<BMSSettingPack>();
            var it1 = new BMSSettingPack();
            it1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            it1.IsEnable = true;
            // These three Configs line up with Configs[0], [1] and [2] read by the charge
            // over-current write.
            it1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            it1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            it1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            rt.Add(it1);

            var it2 = new BMSSettingPack();
            it2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            it2.IsEnable = true;
            // Only it2 and it4 set CanSetEnable to false; it1 and it3 leave it at whatever
            // BMSSettingPack starts with.
            it2.CanSetEnable = false;
            it2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            it2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            it2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            rt.Add(it2);

            var it3 = new BMSSettingPack();
            it3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            it3.IsEnable = true;
            // Six entries in a fixed order: the discharge over-current 1 write reads positions
            // 0–2, the over-current 2 write reads 3–4, and the short-circuit write reads 5.
            // Inserting an entry here shifts every later field.
            it3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            it3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            it3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            it3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            it3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            it3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            rt.Add(it3);

            var it4 = new BMSSettingPack();
            it4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            it4.IsEnable = true;
            it4.CanSetEnable = false;
            // None of this pack's Configs is read by any Set method in this class.
            it4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            it4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            it4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            it4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            rt.Add(it4);

            return rt;
        }

        /// <summary>
        /// Builds the four voltage forms in the order the Set methods index them: 0 single
        /// over-charge, 1 single over-discharge, 2 total over-charge, 3 total over-discharge. The
        /// bounds set here keep the scaled values in range. The highest, 65 × 1000 = 65000, fits 16
        /// bits, and the longest delay, 5000 / 100 = 50, fits a byte.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            var rt1 = new ObservableCollection<BMSFormConfig1>();

            var cfg1 = new BMSFormConfig1();
            cfg1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            cfg1.MinWarnning = 2.5;
            cfg1.MaxWarnning = 4.5;
            cfg1.MinProtect = 2.5;
            cfg1.MaxProtect = 4.5;
            cfg1.MinProtectRecovery = 2.5;
            cfg1.MaxProtectRecovery = 4.5;
            // Every form here uses the same delay range of 1000 to 5000, which the writes send as
            // 10 to 50.
            cfg1.MinProtectDelay = 1000;
            cfg1.MaxProtectDelay = 5000;
            rt1.Add(cfg1);

            var cfg2 = new BMSFormConfig1();
            cfg2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            cfg2.MinWarnning = 2;
            cfg2.MaxWarnning = 3.5;
            cfg2.MinProtect = 2;
            cfg2.MaxProtect = 3.5;
            // CheckMethod is set to true only on cfg2 and cfg4, the two over-discharge forms; cfg1
            // and cfg3 leave it unset.
            cfg2.CheckMethod = true;
            cfg2.MinProtectRecovery = 2;
            cfg2.MaxProtectRecovery = 3.5;
            cfg2.MinProtectDelay = 1000;
            cfg2.MaxProtectDelay = 5000;
            rt1.Add(cfg2);

            var cfg3 = new BMSFormConfig1();
            cfg3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Total values use a much wider range than the single-cell forms, but they share the
            // same × 1000 scaling on write.
            cfg3.MinWarnning = 20;
            cfg3.MaxWarnning = 65;
            cfg3.MinProtect = 20;
            cfg3.MaxProtect = 65;
            cfg3.MinProtectRecovery = 20;
            cfg3.MaxProtectRecovery = 65;
            cfg3.MinProtectDelay = 1000;
            cfg3.MaxProtectDelay = 5000;
            rt1.Add(cfg3);

            var cfg4 = new BMSFormConfig1();
            cfg4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            cfg4.MinWarnning = 15;
            cfg4.MaxWarnning = 50;
            cfg4.MinProtect = 15;
            cfg4.CheckMethod = true;
            cfg4.MaxProtect = 50;
            cfg4.MinProtectRecovery = 15;
            cfg4.MaxProtectRecovery = 50;
            cfg4.MinProtectDelay = 1000;
            cfg4.MaxProtectDelay = 5000;
            rt1.Add(cfg4);

            return rt1;
        }
    }
}
