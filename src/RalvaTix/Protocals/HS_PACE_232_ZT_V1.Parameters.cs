/*
 * Builds outgoing RS232 frames for a battery BMS, and the setting models those frames draw their
 * values from. Each parameter has a set/read pair. The set method scales values from the BMS model
 * into a fixed-length byte payload, while the read method sends an empty payload. Both pass
 * through GenCommand with the device address and a command byte, and return a SendPack holding the
 * frame and that byte. The set methods index FormCfg1, FormCfg2 and BmsCfgs by fixed positions,
 * and GenSettingPack and GenFormSetting1 build collections in an order that matches those
 * positions, so reordering either side changes which value lands in which frame.
 */
using log4net;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary>
    /// 电池产品RS232协议V1
    /// </summary>
    public partial class HS_PACE_232_ZT_V1: RS232Protocal
    {
        
        /// <summary>
        /// 设置产品信息号   
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            // Payload is a fixed 20-byte field. Shorter text is padded with trailing zero bytes,
            // and text longer than 20 ASCII bytes is cut to 20.
            SendPack pack = new SendPack();
            byte cmd = 0xC4;
            // The text comes from the second entry of the eighth system-config group.
            // Encoding.ASCII turns each non-ASCII character into '?', so the device always gets
            // exactly one byte per character.
            string ProductInfomation = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] Buff = new byte[20];
            byte[] _Buff = Encoding.ASCII.GetBytes(ProductInfomation);
            
            Array.Copy(_Buff, 0, Buff, 0, Math.Min(_Buff.Length, Buff.Length));
            // GenCommand always receives the full 20-byte buffer, so the frame length does not
            // depend on how long the text is.
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置单体过充电保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            // Set commands in this series use even codes from 0xD0 to 0xE6, and each matching read
            // uses the next odd code, e.g. 0xD0 sets and 0xD1 reads.
            byte cmd = 0xD0;
            // Layout: byte 0 is the enable flag; bytes 1–6 are the warning, protect and recovery
            // values as big-endian 16-bit numbers in thousandths; byte 7 is the delay divided by
            // 100.
            byte[] Buff = new byte[8];
            Buff[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 0x01 : 0x00);
            // Scaling and split: 3.5 becomes 3500 = 0x0DAC, sent high byte first as 0x0D then
            // 0xAC. The int cast drops any fraction left after scaling, and the byte cast keeps
            // only the low 8 bits of each shifted value.
            Buff[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            Buff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000));
            // double.Parse reads the text with the current culture and throws on text that is not
            // a number, so a blank or malformed field stops the frame from being built.
            Buff[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            Buff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000));
            Buff[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            Buff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000));
            // The delay is divided by 100 and truncated, so 2000 gives 20 (0x14) and 2050 also
            // gives 20. From 25600 upward the quotient no longer fits, and only its low byte is
            // sent.
            Buff[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100);
            // GenCommand frames the payload with Instance.Adr and the command code. pack.cmd
            // stores the same code next to the finished frame.
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读单体过充电保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD1;

            // Read requests carry an empty payload, so only the address and the command byte tell
            // them apart. Every Read method in this class follows this pattern.
            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置单体过放电保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD2;
            byte[] Buff = new byte[8];
            // Same 8-byte layout and ×1000 scale as 0xD0, but taken from FormCfg1[1].
            Buff[0] = (byte)(Instance.FormCfg1[1].IsEnable ? 0x01 : 0x00);
            Buff[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            Buff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000));
            Buff[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            Buff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000));
            Buff[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            Buff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000));
            Buff[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100);
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读单体过放电保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD3;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置总压过充电保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD4;
            byte[] Buff = new byte[8];
            // Total-pack voltages use the same ×1000 scale: 54 gives 54000 = 0xD2F0. The form
            // limit of 65 gives 65000, which still fits in 16 bits. Anything above 65.535 would
            // keep only its low 16 bits.
            Buff[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 0x01 : 0x00);
            Buff[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            Buff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000));
            Buff[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            Buff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000));
            Buff[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            Buff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000));
            Buff[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读总压过充电保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD5;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置总压过放电保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD6;
            byte[] Buff = new byte[8];
            // Same layout as 0xD0, filled from FormCfg1[3]. Each voltage again goes through ×1000
            // before it is split into two bytes.
            Buff[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 0x01 : 0x00);
            Buff[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            Buff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000));
            Buff[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            Buff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000));
            Buff[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            Buff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000));
            Buff[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读总压过放电保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD7;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// 设置充电过流保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD8;
            // Six bytes: the enable flag, then the warning and protect values as big-endian 16-bit
            // integers with no scaling, then the delay divided by 100.
            byte[] Buff = new byte[6];
            // Reads BmsCfgs[0]. Its Configs entries 0–2 line up with the warning, protect and
            // delay items that GenSettingPack adds to its first pack.
            Buff[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 0x01 : 0x00);
            // The parsed number is truncated to an integer before it is split, so 150.7 sends 150
            // = 0x0096 as 0x00 then 0x96.
            Buff[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            Buff[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)));
            Buff[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            Buff[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)));
            // Configs[2] holds the delay: 10000 / 100 = 100 fits in one byte, and 550 / 100
            // truncates to 5.
            Buff[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读充电过流保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD9;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置放电过流1保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDA;
            byte[] Buff = new byte[6];
            // Uses BmsCfgs[2] entries 0–2. Entries 3–5 of the same group feed the 0xE2 and 0xE4
            // commands, so this group has six positions in use.
            Buff[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 0x01 : 0x00);
            Buff[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            Buff[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)));
            Buff[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            Buff[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)));
            Buff[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读放电过流1保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDB;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置电池高温报警系数和电池保护恢复值
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDC;
            // Thirteen bytes: one enable flag taken from FormCfg2[0], then six big-endian 16-bit
            // temperatures, three from FormCfg2[0] and three from FormCfg2[2]. The enable state of
            // FormCfg2[2] is not sent.
            byte[] Buff = new byte[13];
            Buff[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 0x01 : 0x00);
            // Temperatures are offset by 273 and scaled ×10. 45 gives 3180 = 0x0C6C, and -10 gives
            // 2630 = 0x0A46, so values below zero are still positive on the wire.
            Buff[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);
            Buff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10));
            Buff[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            Buff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10));
            Buff[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            Buff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10));
            // The second triple starts at byte 7 and keeps the same warning, protect, recovery
            // order as the first.
            Buff[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            Buff[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10));
            Buff[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            Buff[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10));
            Buff[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            Buff[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10));
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读电池高温报警系数和电池保护恢复值
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDD;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置电池低温报警系数和电池保护恢复值
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDE;
            // Same 13-byte layout and temperature encoding as 0xDC. The flag and first triple come
            // from FormCfg2[1], and the second triple from FormCfg2[3].
            byte[] Buff = new byte[13];
            Buff[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 0x01 : 0x00);
            Buff[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            Buff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10));
            Buff[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            Buff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10));
            Buff[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            Buff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10));
            Buff[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            Buff[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10));
            Buff[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            Buff[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10));
            Buff[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            Buff[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10));
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读电池低温报警系数和电池保护恢复值
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDF;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置MOSFET高温报警系数和电池保护恢复值
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE0;
            // Seven bytes: the enable flag plus a single warning/protect/recovery triple from
            // FormCfg2[4], with the same +273, ×10 encoding.
            byte[] Buff = new byte[7];
            Buff[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 0x01 : 0x00);
            Buff[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            Buff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10));
            Buff[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            Buff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10));
            Buff[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            Buff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10));
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读MOSFET高温报警系数和电池保护恢复值
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE1;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置放电过流2保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE2;
            // No enable byte here. Two bytes carry the protect value from BmsCfgs[2].Configs[3],
            // unscaled, and one byte carries its delay.
            byte[] Buff = new byte[3];

            Buff[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            Buff[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));
            // This delay uses a step of 25, not 100: 2000 / 25 = 80, while 110 / 25 = 4.4
            // truncates to 4, so a value that is not a multiple of 25 loses its remainder.
            Buff[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读放电过流2保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE3;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置放电短路保护延时
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE4;
            // Single-byte payload: BmsCfgs[2].Configs[5] divided by 25 and truncated, so 300
            // becomes 12. From 6400 upward the quotient passes 255, and only its low byte is kept.
            byte[] Buff = new byte[] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };

            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读放电短路保护延时
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE5;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 设置环境温度保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE6;
            // Same 13-byte layout as 0xDC, but the flag and first triple come from FormCfg2[6] and
            // the second triple from FormCfg2[5]. This is the reverse of the ascending index order
            // the battery commands use.
            byte[] Buff = new byte[13];
            Buff[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 0x01 : 0x00);
            Buff[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            Buff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10));
            Buff[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            Buff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10));
            Buff[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            Buff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10));
            Buff[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            Buff[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10));
            Buff[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            Buff[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10));
            Buff[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            Buff[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10));
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读环境温度保护参数
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE7;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }
        
        /// <summary>
        /// 设置逆变器通信协议
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            // The protocol commands sit outside the 0xD0 series: set is 0x63 and read is 0x62, so
            // here the read code is the lower one.
            byte cmd = 0x63;
            byte[] Buff = new byte[2];
            // ProtocolSetting holds positions into the two lists. The device receives each chosen
            // entry's ProtocolSerial, byte 0 for CAN and byte 1 for RS485, not the position
            // itself.
            Buff[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;
            Buff[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] Command = GenCommand(Buff, Instance.Adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }

        /// <summary>
        /// 读逆变器通信协议
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x62;

            byte[] Command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = Command;
            pack.cmd = cmd;

            return pack;
        }


        /// <summary>
        /// Builds four setting packs in this order: charge current, battery parameters, discharge
        /// current, balancing/sleep. The entry order inside the first and third packs matches the
        /// Configs positions that the 0xD8, 0xDA, 0xE2 and 0xE4 set methods read from BmsCfgs[0]
        /// and BmsCfgs[2].
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> Configs = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack form3 = new BMSSettingPack();
            form3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            form3.IsEnable = true;
            form3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            form3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // The numbers 500 and 10000 on this delay entry are multiples of 100, the step
            // SetChargeOverCurrentParameters divides by.
            form3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            Configs.Add(form3);

            BMSSettingPack form32 = new BMSSettingPack();
            form32.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            form32.IsEnable = true;
            // CanSetEnable is false for this pack and the balancing pack. No set method in this
            // class reads BmsCfgs[1] or BmsCfgs[3].
            form32.CanSetEnable = false;
            form32.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            form32.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            form32.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            Configs.Add(form32);

            BMSSettingPack form4 = new BMSSettingPack();
            form4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            form4.IsEnable = true;
            // Entries 0–2 are sent by 0xDA. Entries 3–5 are the second protect level, its delay
            // and the short-circuit delay, sent by 0xE2 and 0xE4.
            form4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            form4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            form4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            form4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            // The numbers 100, 2000 here and 100, 500 on the next line are all multiples of 25,
            // the step used when 0xE2 and 0xE4 encode these delays.
            form4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            form4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            Configs.Add(form4);

            BMSSettingPack form5 = new BMSSettingPack();
            form5.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            form5.IsEnable = true;
            form5.CanSetEnable = false;
            // This entry and the sleep-voltage entry are the only ones built without the trailing
            // true argument.
            form5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            form5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            form5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            form5.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            Configs.Add(form5);

            return Configs;
        }

        /// <summary>
        /// Builds four voltage-threshold forms: single over-charge, single over-discharge, total
        /// over-charge, total over-discharge. This is the same sequence as the FormCfg1 indices 0–3
        /// read by the 0xD0, 0xD2, 0xD4 and 0xD6 set methods.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> Configs = new ObservableCollection<BMSFormConfig1>();
            //单体过充保护
            BMSFormConfig1 form1 = new BMSFormConfig1();
            form1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // Single-cell limits 2.5 to 4.5 become 2500 to 4500 (0x09C4 to 0x1194) after the ×1000
            // step used when the frame is built.
            form1.MinWarnning = 2.5;
            form1.MaxWarnning = 4.5;
            form1.MinProtect = 2.5;
            form1.MaxProtect = 4.5;
            form1.MinProtectRecovery = 2.5;
            form1.MaxProtectRecovery = 4.5;
            // Delay limits 1000 to 5000 encode as 10 to 50 after the divide-by-100 step in the set
            // methods, well inside one byte.
            form1.MinProtectDelay = 1000;
            form1.MaxProtectDelay = 5000;

            Configs.Add(form1);

            //单体过放保护
            BMSFormConfig1 form2 = new BMSFormConfig1();
            form2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            // Over-discharge limits 2.0 to 3.5 scale to 2000 to 3500. The recovery minimum is
            // written as the integer 2, which is the same value.
            form2.MinWarnning = 2.0;
            form2.MaxWarnning = 3.5;
            form2.MinProtect = 2.0;
            form2.MaxProtect = 3.5;
            // CheckMethod is set only on the two over-discharge forms, this one and the total
            // over-discharge form below.
            form2.CheckMethod = true;
            form2.MinProtectRecovery = 2;
            form2.MaxProtectRecovery = 3.5;
            form2.MinProtectDelay = 1000;
            form2.MaxProtectDelay = 5000;

            Configs.Add(form2);

            BMSFormConfig1 form10 = new BMSFormConfig1();
            form10.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Total over-charge limits 20 to 65 scale to 20000 to 65000, so the largest allowed
            // value still fits the 16-bit field.
            form10.MinWarnning = 20;
            form10.MaxWarnning = 65;
            form10.MinProtect = 20;
            form10.MaxProtect = 65;
            form10.MinProtectRecovery = 20;
            form10.MaxProtectRecovery = 65;
            form10.MinProtectDelay = 1000;
            form10.MaxProtectDelay = 5000;

            Configs.Add(form10);

            BMSFormConfig1 form11 = new BMSFormConfig1();
            form11.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // Total over-discharge limits 15 to 50 scale to 15000 to 50000. The delay range
            // matches the other three forms.
            form11.MinWarnning = 15;
            form11.MaxWarnning = 50;
            form11.MinProtect = 15;
            form11.CheckMethod = true;
            form11.MaxProtect = 50;
            form11.MinProtectRecovery = 15;
            form11.MaxProtectRecovery = 50;
            form11.MinProtectDelay = 1000;
            form11.MaxProtectDelay = 5000;

            Configs.Add(form11);
            // The four forms are returned in insertion order, which is the order the index-based
            // set methods rely on.
            return Configs;

        }
       
    }
}
