/*
 * Builds the byte frames that ask a battery management unit on a serial link to store or report
 * its protection settings. Each Set method reads fixed positions of the BMS instance's setting
 * collections and parses their text with double.Parse. It scales each value to an integer, packs
 * it big-endian into a fixed-size payload, and passes payload, device address and a one-byte
 * command code to GenCommand; the frame and the code go into a new SendPack. Each Read method
 * sends its code with an empty payload. GenSettingPack and GenFormSetting1 build the setting
 * groups and their bounds, with titles looked up by resource key.
 */
namespace RalvaTix.Protocals
{
    using RalvaTix.Model;
    using RalvaTix.Abstract;
    using RalvaTix.Interface;
    using RalvaTix.Common;
    using System;
    using System.Collections.ObjectModel;
    using System.Text;
    using System.Windows.Controls;
    using Panuon.UI.Silver.Core;
    using System.Windows;
    using System.Xml.Serialization;
    using RalvaTix.Model.Monitoring;
    using RalvaTix.Model.Setting;

    public partial class HS_PACE_232_OLT_V1:RS232Protocal
    {
        #region ========设置生产信息========
        /// <summary>
        /// 设置生产信息
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            // Command 0xC4 carries one text setting, the second entry of the eighth system setting
            // group, as a fixed-width ASCII field rather than as scaled numbers.
            SendPack pack = new SendPack();
            byte cmdCode = 0xC4;

            string info = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // The payload is always 20 bytes. Shorter text is padded with zero bytes, and text
            // longer than 20 bytes is cut to its first 20 bytes.
            byte[] buffer = new byte[20];
            // Encoding.ASCII replaces every character outside the 7-bit range with '?', so
            // non-ASCII text reaches the device as question marks; a null string makes GetBytes
            // throw before any frame is built.
            byte[] buffer2 = Encoding.ASCII.GetBytes(info);
            Array.Copy(buffer2, 0, buffer, 0, Math.Min(buffer2.Length, buffer.Length));
            // GenCommand receives the whole 20-byte buffer, so the zero padding is part of the
            // frame: "AB12" is sent as 41 42 31 32 followed by 16 zero bytes.
            byte[] completedCmd = GenCommand(buffer, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        #endregion ========设置生产信息========

        #region ========设置保护参数========
        /// <summary>
        /// 设置单体过充电保护参数 0xD0
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // Payload layout, 8 bytes: [0] enable flag, [1..2] warning, [3..4] protect, [5..6]
            // recovery, each a 16-bit big-endian value in thousandths of the entered number, then
            // [7] the delay divided by 100. Commands 0xD2, 0xD4 and 0xD6 use the same layout and
            // differ only in the FormCfg1 index they read.
            SendPack pack = new SendPack();

            byte cmdCode = 0xD0;

            byte[] data = new byte[8];

            // FormCfg1[0] supplies every field of this command, the same position at which
            // GenFormSetting1 adds the single-cell over-charge form.
            if (Instance.FormCfg1[0].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;

            //警告值
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
             // double.Parse reads the text with the current culture's number format, so the
             // decimal separator must match it or a FormatException is thrown. Worked example: a
             // warning of 3.5 gives 3.5 * 1000 = 3500 = 0x0DAC, so data[1] = 0x0D from the shift
             // and data[2] = 0xAC, the low byte kept by the cast. The int cast truncates, so
             // 3.4567 becomes 3456.
             data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000);
            
            //保护值
             data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
              // Only 16 bits reach the frame, so entries up to 65.535 fit; for anything larger
              // both casts keep just the low bits and the device sees a smaller number.
              data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000);

              //恢复值
              data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
               data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000);

               //保护延时
               data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100); 

            // The delay byte is the entered value divided by 100 and truncated: 2000 gives 20 and
            // 1050 gives 10. At 25600 or more the quotient no longer fits in a byte, and only its
            // low 8 bits are sent.
            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取单体过充保护参数 0xD1
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            // Each read request here uses its set code plus one (0xD0 pairs with 0xD1) and an
            // empty payload, so the frame carries only the address and the code. This pattern
            // holds for every read code from 0xD1 through 0xE7 in this file.
            SendPack pack = new SendPack();
            byte cmdCode = 0xD1;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置单体过放电保护参数 0xD2
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Same eight-byte layout as 0xD0, filled from FormCfg1[1]; a protect value of 2.75 is
            // sent as 2750 = 0x0ABE, so data[3] = 0x0A and data[4] = 0xBE.
            SendPack pack = new SendPack();

            byte cmdCode = 0xD2;

            byte[] data = new byte[8];

            if (Instance.FormCfg1[1].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;

            //警告值
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000);

            //保护值
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000);

            //恢复值
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000);

            //保护延时
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100); 

            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取单体过放保护参数 0xD3
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xD3;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置总压过充电保护参数 0xD4
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            // Total-pack voltages use the same thousandths scale as cell voltages and come from
            // FormCfg1[2]. For example, 52.5 becomes 52500 = 0xCD14, so data[3] = 0xCD and data[4]
            // = 0x14.
            SendPack pack = new SendPack();

            byte cmdCode = 0xD4;

            byte[] data = new byte[8];


            if (Instance.FormCfg1[2].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;

            //警告值
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000);

            //保护值
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000);

            //恢复值
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000);

            //保护延时
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100);


            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取总压过充电保护参数 0xD5
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xD5;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置总压过放电保护参数 0xD6
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            // Filled from FormCfg1[3]. GenFormSetting1 bounds this form at 15 to 50, which scale
            // to 15000 and 50000, both within the two-byte fields.
            SendPack pack = new SendPack();

            byte cmdCode = 0xD6;

            byte[] data = new byte[8];

            if (Instance.FormCfg1[3].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;

            //警告值
            data[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000);

            //保护值
            data[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000);

            //恢复值
            data[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            data[6] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000);

            //保护延时
            data[7] = (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100);
             
            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取总压过放电保护参数 0xD7
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xD7;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置充电过电流保护参数 0xD8
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // Six-byte payload: [0] enable flag from BmsCfgs[0], [1..2] protect value and [3..4]
            // delay as unscaled 16-bit big-endian integers, and [5] recovery delay divided by 100.
            // Currents are not multiplied, so 150.9 is truncated and sent as 150 = 0x0096.
            SendPack pack = new SendPack();

            byte cmdCode = 0xD8;

            byte[] data = new byte[6];

            // The enable byte comes from the group's own IsEnable, not from any one of its config
            // entries.
            if (Instance.BmsCfgs[0].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;

            //保护值
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue));

            //保护延时

            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8);
            // Unlike the voltage commands, this delay is sent whole in two bytes: 1000 becomes
            // 0x03E8, so data[3] = 0x03 and data[4] = 0xE8.
            data[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue));

            //恢复延时
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100); 

            // The recovery delay in data[5] is divided by 100 before sending, so 3000 arrives as
            // 30.
            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取充电过电流保护参数 0xD9
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xD9;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置放电过电流1保护参数 0xDA
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // Same six-byte layout as 0xD8, built from BmsCfgs[2] entries 0 to 2 and that group's
            // enable flag. BmsCfgs[2] also feeds 0xE2 and 0xE4 through entries 3 to 5, so all
            // three discharge commands depend on that one group.
            SendPack pack = new SendPack();

            byte cmdCode = 0xDA;

            byte[] data = new byte[6];

            if (Instance.BmsCfgs[2].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;

            //保护值
            data[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8);
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue));

            //保护延时
            data[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8);
            data[4] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue));


            //恢复延时
            data[5] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100); 
            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取放电过电流1保护参数 0xDB
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xDB;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }


        /// <summary>
        /// 设置电池高温保护参数 0xDC
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // Thirteen-byte payload: an enable byte from FormCfg2[0], then warning, protect and
            // recovery of FormCfg2[0] in bytes 1 to 6 and of FormCfg2[2] in bytes 7 to 12, each a
            // 16-bit big-endian value. Only FormCfg2[0] supplies the enable byte;
            // FormCfg2[2].IsEnable is not read here.
            SendPack pack = new SendPack();

            byte cmdCode = 0xDC;

            byte[] data = new byte[13];



            if (Instance.FormCfg2[0].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;


            // Temperatures are offset by 273 and scaled by 10 before packing. For example, 45
            // gives (45 + 273) * 10 = 3180 = 0x0C6C, so data[1] = 0x0C and data[2] = 0x6C, and -20
            // gives 2530 = 0x09E2, so entries below zero still send positive numbers.
            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8);

            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10);


            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);

            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10);

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);

            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10);

            // The second block starts here and is read from FormCfg2[2]. It is packed with the
            // same offset and scale as the first.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);

            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10);

            data[9]= (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);

            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10);

            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);

            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10);

            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取电池高温保护参数 0xDD
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xDD;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置电池低温保护参数 0xDE
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Same layout and temperature encoding as 0xDC. FormCfg2[1] supplies the enable byte
            // and bytes 1 to 6, and FormCfg2[3] supplies bytes 7 to 12.
            SendPack pack = new SendPack();

            byte cmdCode = 0xDE;

            byte[] data = new byte[13];



            if (Instance.FormCfg2[1].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;


            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);

            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10);


            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);

            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10);

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);

            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10);


            // Second block from FormCfg2[3]; a warning of 0 is sent as (0 + 273) * 10 = 2730 =
            // 0x0AAA.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);

            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10);

            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);

            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10);

            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);

            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10);




            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取电池低温保护参数 0xDF
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xDF;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        
 
        
        /// <summary>
        /// 设置MOSFET高温保护参数 0xE0
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            // Seven bytes: the enable byte plus one warning, protect and recovery block, all from
            // FormCfg2[4]. It uses the same +273, ×10 encoding as the battery temperature commands
            // but has no second block.
            SendPack pack = new SendPack();

            byte cmdCode = 0xE0;

            byte[] data = new byte[7];



            if (Instance.FormCfg2[4].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;


            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);

            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10);


            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);

            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10);

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);

            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10);

            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取MOSFET高温保护参数 0xE1
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xE1;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置放电过电流2保护参数 0xE2
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // Three bytes and no enable flag: [0..1] hold the protect current from
            // BmsCfgs[2].Configs[3] as an unscaled 16-bit big-endian integer, and [2] holds the
            // delay from Configs[4] divided by 25.
            SendPack pack = new SendPack();

            byte cmdCode = 0xE2;

            byte[] data = new byte[3];

            //保护值
            data[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            data[1] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue));

            //保护延时
            data[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);



            // The delay byte is truncated after the division by 25: 300 gives 12 and 110 gives 4.
            // At 6400 or more the quotient passes 255, and only its low 8 bits are sent.
            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取放电过电流2保护参数 0xE3
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xE3;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置短路保护延时参数 0xE4
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            // Command 0xE4 carries a one-byte payload and no enable flag.
            SendPack pack = new SendPack();
            byte cmdCode = 0xE4;
            // The byte is BmsCfgs[2].Configs[5] divided by 25 and truncated, so 250 is sent as 10
            // and any value below 25 becomes 0.
            byte[] data = new byte[] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取短路保护延时参数 0xE5
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xE5;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置环境温度保护参数0xE6
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // Same 13-byte layout and temperature encoding as 0xDC. Here the enable byte and first
            // block come from FormCfg2[6] and the second block from FormCfg2[5], so the higher
            // index comes first, unlike 0xDC and 0xDE.
            SendPack pack = new SendPack();

            byte cmdCode = 0xE6;

            byte[] data = new byte[13];

            if (Instance.FormCfg2[6].IsEnable)
                data[0] = 0x01;
            else
                data[0] = 0x00;


            data[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);

            data[2] = (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10);


            data[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);

            data[4] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10);

            data[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);

            data[6] = (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10);

            // Bytes 7 to 12 switch to FormCfg2[5] with the same +273, ×10 encoding.
            data[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);

            data[8] = (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10);

            data[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);

            data[10] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10);

            data[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);

            data[12] = (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10);

            byte[] completedCmd = GenCommand(data, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 读取环境温度保护参数 0xE7
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0xE7;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        /// <summary>
        /// 设置逆变器协议
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            // Code 0x63 sends two bytes: the ProtocolSerial of the selected CAN entry, then that
            // of the selected RS485 entry. Its read request is 0x62, one below, the reverse of the
            // set-plus-one pairing the protection commands use.
            SendPack pack = new SendPack();
            byte cmdCode = 0x63;
           byte[] info = new byte[2];
            // CanProtocol and RS485Protocol serve as indices into their lists, so each must be in
            // range for its list. The byte sent is the chosen entry's ProtocolSerial, not the
            // index itself.
            info[0] = Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial;

            info[1] = Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial;
            byte[] completedCmd = GenCommand(info, Instance.Adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        
        /// <summary>
        /// 读逆变器协议
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmdCode = 0x62;
            byte[] completedCmd = GenCommand(new byte[] { }, adr, cmdCode);
            pack.command = completedCmd;
            pack.cmd = cmdCode;
            return pack;
        }
        #endregion ========设置保护参数========

        #region ========设置参数========
        /// <summary>
        /// 生成设置PACK
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // Builds four setting groups in a fixed order: charge current, battery parameters,
            // discharge current, then balance and sleep. Each group has a title looked up by
            // resource key and rows added in order, so inserting or moving a row shifts the
            // position of every row after it.
            ObservableCollection<BMSSettingPack> result = new ObservableCollection<BMSSettingPack>();
           
            #region Pack充放电电流参数
            BMSSettingPack pack1 = new BMSSettingPack();
            pack1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");//"充电电流限制";
            // IsEnable starts true on all four groups built here.
            pack1.IsEnable = true;

            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));//"充电电流警告(A)"
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));  //"充电电流保护(A)" 
            pack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));  //"充电电流保护延时(ms)"; 
            result.Add(pack1);
            #endregion Pack充放电电流参数

            #region Pack电池参数
            BMSSettingPack pack2 = new BMSSettingPack();
            pack2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");//"电池参数"; 
            pack2.IsEnable = true;
            // CanSetEnable is set false only on the battery-parameter and balance/sleep groups;
            // the two current groups keep its default.
            pack2.CanSetEnable = false;
            // Only three rows are built without the trailing true argument: cut-off voltage here,
            // and the balance start voltage and single-cell sleep voltage in the last group.
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));  //"截止电压(V)";
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));  //"截止电流(mA)";
            pack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));  //"低电量报警SOC(%)";
            result.Add(pack2);
            #endregion Pack电池参数

            #region Pack放电电流参数
            BMSSettingPack pack3 = new BMSSettingPack();
            pack3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent"); //"放电电流限制";
            pack3.IsEnable = true;

            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));  //"放电电流警告(A)";
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));  //"放电电流保护1(A)";
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));  //"放电电流保护延时1(ms)";

            // Protect 2, delay 2 and short-circuit delay sit at row positions 3, 4 and 5 of this
            // group. SetDisChargeOverCurrent2Parameters and SetShortCircuitDelayParameters read
            // entries 3, 4 and 5 of BmsCfgs[2].
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));  //"放电电流保护2(A);"
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));  //"放电保护延时2(ms)";
            pack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));  //"短路保护延时(us)";

            result.Add(pack3);
            #endregion Pack放电电流参数

            #region Pack均衡休眠参数
            BMSSettingPack pack4 = new BMSSettingPack();
            pack4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");//"均衡/休眠电压设置";
            pack4.IsEnable = true;
            pack4.CanSetEnable = false;
            pack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));  //"均衡启动电压(V);"
            pack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));  //"均衡启动压差(mV);"
            pack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));  //"单体休眠电压(V)";
            pack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));  //"单体休眠等待(min)";
            result.Add(pack4);
            #endregion Pack均衡休眠参数
            // Every call creates new groups and rows, so separate calls never share instances.
            return result;
        }
        /// <summary>
        /// 生成设置FormCfg1
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // Builds four forms in the order of the FormCfg1 indices 0 to 3 that the 0xD0, 0xD2,
            // 0xD4 and 0xD6 Set methods read. Each form sets a minimum and maximum for warning,
            // protect, recovery and delay.
            ObservableCollection<BMSFormConfig1> result = new ObservableCollection<BMSFormConfig1>();

            #region 单体过充电保护参数 0xD0
            // Cell limits of 2.5 to 4.5 become 2500 to 4500 under the Set methods' thousandths
            // encoding. Delays of 1000 to 5000 become delay bytes 10 to 50.
            BMSFormConfig1 f1_1 = new BMSFormConfig1(); ;
            f1_1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");// "单体过充电";
            f1_1.MinWarnning = 2.5;
            f1_1.MaxWarnning = 4.5;
            f1_1.MinProtect = 2.5;
            f1_1.MaxProtect = 4.5;
            f1_1.MinProtectRecovery = 2.5;
            f1_1.MaxProtectRecovery = 4.5;
            f1_1.MinProtectDelay = 1000;
            f1_1.MaxProtectDelay = 5000;
            result.Add(f1_1);
            #endregion 单体过充电保护参数 0xD0

            #region 单体过放电保护参数 0xD2
            BMSFormConfig1 f1_2 = new BMSFormConfig1(); ;
            f1_2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");// "单体过放电";
            f1_2.MinWarnning = 2;
            f1_2.MaxWarnning = 3.5;
            f1_2.MinProtect = 2;
            f1_2.MaxProtect = 3.5;
            // CheckMethod is set true only on the two over-discharge forms, this one and f1_4; the
            // over-charge forms keep its default.
            f1_2.CheckMethod = true;
            f1_2.MinProtectRecovery = 2;
            f1_2.MaxProtectRecovery = 3.5;
            f1_2.MinProtectDelay = 1000;
            f1_2.MaxProtectDelay = 5000;
            result.Add(f1_2);
            #endregion 单体过放电保护参数 0xD2

            #region 总压过充电保护参数 0xD4
            BMSFormConfig1 f1_3 = new BMSFormConfig1(); ;
            f1_3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");// "总压过充电";
            // At the upper bound of 65, the total-voltage encoding gives 65000, just under the
            // 65535 that the two-byte fields can hold.
            f1_3.MinWarnning = 20;
            f1_3.MaxWarnning = 65;
            f1_3.MinProtect = 20;
            f1_3.MaxProtect = 65;
            f1_3.MinProtectRecovery = 20;
            f1_3.MaxProtectRecovery = 65;
            f1_3.MinProtectDelay = 1000;
            f1_3.MaxProtectDelay = 5000;
            result.Add(f1_3);
            #endregion 总压过充电保护参数 0xD4

            #region 总压过放电保护参数 0xD6
            BMSFormConfig1 f1_4 = new BMSFormConfig1(); ;
            f1_4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");// "总压过放电";
            f1_4.MinWarnning = 15;
            f1_4.MaxWarnning = 50;
            f1_4.MinProtect = 15;
            f1_4.CheckMethod =true;
            f1_4.MaxProtect = 50;
            f1_4.MinProtectRecovery = 15;
            f1_4.MaxProtectRecovery = 50;
            f1_4.MinProtectDelay = 1000;
            f1_4.MaxProtectDelay = 5000;
            result.Add(f1_4);
            #endregion 总压过放电保护参数 0xD6

            // Returns a new collection with new form objects on each call.
            return result;
        }

        #endregion ========设置参数========
    }
}
