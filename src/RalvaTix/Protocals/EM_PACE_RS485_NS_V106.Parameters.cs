/*
 * Builds the RS485 request packets that write or read a BMS's protection thresholds, and defines
 * the setting groups and bounds the parameter page starts from. Each Set method parses text values
 * from the BMS instance's FormCfg1, FormCfg2, BmsCfgs or ProtocolSetting and scales them into
 * big-endian 16-bit fields or single bytes. It then hands that payload, the instance address and a
 * command code to GenCommand. Every Read method sends an empty payload with its own code. The Set
 * methods pick values by list position, and those positions line up with the order in which
 * GenSettingPack and GenFormSetting1 add their groups.
 */
using System;
using System.Collections.ObjectModel;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class EM_PACE_RS485_NS_V106 : RS485Protocal
    {
        #region 单体过充

        /// <summary>
        /// 设置单体过充参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // Builds the write packet for single-cell overcharge from FormCfg1[0]. The thresholds
            // are held as strings, so a blank or non-numeric entry makes double.Parse throw before
            // any packet is built.
            SendPack sd = new SendPack();

            // From 0xD0 to 0xE7 each write code is even and its read code is one higher, so 0xD0
            // pairs with 0xD1. The 8-byte payload is the enable flag, then the warning, protect
            // and recovery values times 1000, each as high byte then low byte, then the delay
            // divided by 100 in one byte. For example, 3.5 gives 3500 = 0x0DAC, sent as 0x0D,
            // 0xAC, and a delay of 2000 gives 20.
            byte cmd = (byte)0xD0;

            // 是否开启|保护告警|保护发生|保护恢复|保护延时
            byte[] command = new byte[8] { Convert.ToByte(Instance.FormCfg1[0].IsEnable), (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000),
            (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100)
            };

            // GenCommand combines the payload, the target address and the code into the byte array
            // stored in sd.command.
            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;
            // PACKCOMMAND holds the bare payload, kept apart from the GenCommand output in
            // command.
            sd.PACKCOMMAND = command;

            return sd;

        }


        /// <summary>
        /// 读单体过充参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            // Read request for the single-cell overcharge settings: an empty payload, the address,
            // and code 0xD1.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD1;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }
        #endregion 单体过充

        #region 单体过放
        /// <summary>
        /// 设置单体过放参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Uses the same 8-byte layout as the single-cell overcharge write, but reads
            // FormCfg1[1], the single-cell over-discharge group. A warning of 2.8 becomes 2800 =
            // 0x0AF0, sent as 0x0A, 0xF0.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD2;

            // 是否开启|保护告警|保护发生|保护恢复|保护延时
            byte[] command = new byte[8] { Convert.ToByte(Instance.FormCfg1[1].IsEnable), (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000),
            (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;
            sd.PACKCOMMAND = command;

            return sd;

        }


        /// <summary>
        /// 读单体过放参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            // Requests the single-cell over-discharge settings with code 0xD3 and no payload.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD3;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        #endregion
        #region 总压过充


        /// <summary>
        /// 设置总压过充参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            // Total-pack overcharge reads FormCfg1[2] and uses the same times-1000 encoding. The
            // group's upper bound of 65 becomes 65000 = 0xFDE8, which still fits in the two bytes;
            // anything above 65.535 would lose its top bits in the byte casts.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD4;

            // 是否开启|保护告警|保护发生|保护恢复|保护延时
            byte[] command = new byte[8] { Convert.ToByte(Instance.FormCfg1[2].IsEnable), (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000),
            (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            // The 8-byte payload is also kept bare in PACKCOMMAND.
            sd.PACKCOMMAND = command;

            return sd;

        }


        /// <summary>
        /// 读总压过充参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            // Read request for total-pack overcharge, code 0xD5, empty payload.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD5;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }

        /// <summary>
        /// 设置总压过放参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            // Total-pack over-discharge reads FormCfg1[3] in the same layout. A value of 48
            // becomes 48000 = 0xBB80, and a delay of 1000 becomes 10.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD6;

            // 是否开启|保护告警|保护发生|保护恢复|保护延时
            byte[] command = new byte[8] { Convert.ToByte(Instance.FormCfg1[3].IsEnable), (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000),
                    (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8),
            (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000),
            (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        /// <summary>
        /// 读总压过放参数
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            // Read request for total-pack over-discharge, code 0xD7.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD7;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }

        #endregion 总压过放


        #region 充电过流报警


        /// <summary>
        /// 充电过流告警参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // Charge over-current reads BmsCfgs[0], the charge current group. There, Configs[0] is
            // the warning, Configs[1] the protect value and Configs[2] the delay. Currents are
            // sent unscaled as whole numbers, high byte first, so 120 becomes 0x00, 0x78; the int
            // cast drops any fraction, so 120.9 is also sent as 120.
            SendPack sd = new SendPack();

            // The payload is six bytes: the group's enable flag, two 16-bit currents and one delay
            // byte. A delay of 10000 becomes 10000 / 100 = 100.
            byte cmd = (byte)0xD8;

            // 是否开启|告警值|保护值|保护延时
            byte[] command = new byte[6] { Convert.ToByte(Instance.BmsCfgs[0].IsEnable),
                (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8),
            (byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue),
                    (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8),
            (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)),
            (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        /// <summary>
        /// 充电过流告警参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            // Read request for charge over-current, code 0xD9.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xD9;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        #endregion 充电过流报警

        #region 放电过流报警1


        /// <summary>
        /// 放电过流1告警参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // Stage-1 discharge over-current reads BmsCfgs[2], the discharge current group, and
            // skips index 1, the battery parameter group. Configs[0] to Configs[2] are the
            // warning, protect 1 and delay 1, and they are encoded exactly as in the charge
            // over-current write.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xDA;

            // 是否开启|告警值|保护值|保护延时
            byte[] command = new byte[6] { Convert.ToByte(Instance.BmsCfgs[2].IsEnable),
                (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8),
            (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue),
                    (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8),
            (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)),
            (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        /// <summary>
        /// 放电过流1告警参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            // Read request for stage-1 discharge over-current, code 0xDB.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xDB;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }
        #endregion 放电过流报警1

        #region 电池高温


        /// <summary>
        /// 电池高温保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // High temperature packs two groups into 13 bytes. FormCfg2[0] contributes the only
            // enable flag plus its warning, protect and recovery values. FormCfg2[2] then adds its
            // three values with no flag of its own.
            SendPack sd = new SendPack();

            // Each temperature field is (value + 273) × 10, high byte first. For example, 45 gives
            // 3180 = 0x0C6C, sent as 0x0C, 0x6C. A negative input still yields a positive field:
            // -20 gives 2530 = 0x09E2.
            byte cmd = (byte)0xDC;


            // 是否开启|保护告警|保护发生|恢复值|保护告警|保护发生|恢复值
            byte[] command = new byte[13] { Convert.ToByte(Instance.FormCfg2[0].IsEnable),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10),



                (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            // PACKCOMMAND keeps the 13-byte payload unframed.
            sd.PACKCOMMAND = command;

            return sd;

        }


        /// <summary>
        /// 电池高温保护参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            // Read request for the high-temperature settings, code 0xDD.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xDD;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }



        #endregion 电池高温

        #region 电池低温


        /// <summary>
        /// 电池低温保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // The low-temperature write mirrors the high-temperature one. It takes the enable flag
            // and first three values from FormCfg2[1] and the last three from FormCfg2[3], with
            // the same (value + 273) × 10 scaling.
            SendPack sd = new SendPack();

            // For example, -10 becomes (-10 + 273) × 10 = 2630 = 0x0A46, sent as 0x0A, 0x46.
            byte cmd = (byte)0xDE;

            // 是否开启|保护告警|保护发生|恢复值|保护告警|保护发生|恢复值
            byte[] command = new byte[13] { Convert.ToByte(Instance.FormCfg2[1].IsEnable),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10),



                (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            sd.PACKCOMMAND = command;

            return sd;

        }


        /// <summary>
        /// 电池低温保护参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            // Read request for the low-temperature settings, code 0xDF.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xDF;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }
        #endregion 电池低温

        #region MOSFET过温保护设置


        /// <summary>
        /// MOSFET过温保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            // MOSFET over-temperature sends a single group, FormCfg2[4]: the enable flag plus
            // warning, protect and recovery, 7 bytes in all. A value of 85 gives (85 + 273) × 10 =
            // 3580 = 0x0DFC.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE0;

            // 是否开启|保护告警|保护发生|恢复值
            byte[] command = new byte[7] { Convert.ToByte(Instance.FormCfg2[4].IsEnable),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        /// <summary>
        /// MOSFET过温保护参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            // Read request for MOSFET over-temperature, code 0xE1.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE1;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        #endregion MOSFET过温保护设置


        #region 放电过流2告警


        /// <summary>
        /// 放电过流2告警参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // Stage-2 discharge over-current has no enable byte. It sends protect 2 from
            // BmsCfgs[2].Configs[3] as a 16-bit whole number and delay 2 from Configs[4] divided
            // by 25 rather than 100, so 2000 becomes 80 and 100 becomes 4.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE2;

            // 保护值|保护延时
            byte[] command = new byte[3] { (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8),
            (byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue),
            (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        /// <summary>
        /// 放电过流2告警参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            // Read request for stage-2 discharge over-current, code 0xE3.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE3;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        #endregion 放电过流2告警


        #region 短路
        /// <summary>
        /// 短路保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            // The short-circuit write is one byte: BmsCfgs[2].Configs[5] divided by 25, so 500
            // becomes 20. A quotient of 256 or more, which needs an input of 6400 or more, keeps
            // only its low 8 bits in the byte cast.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE4;

            // 保护延时
            byte[] command = new byte[1] {
            (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        /// <summary>
        /// 短路保护参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            // Read request for the short-circuit delay, code 0xE5.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE5;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }
        #endregion 短路


        #region 环境温度

        /// <summary>
        /// 环境温度保护参数设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // Ambient temperature puts FormCfg2[6], including its enable flag, in the first half
            // and FormCfg2[5] in the second. This is the reverse of the ascending index order the
            // battery temperature writes use, so swapping the two blocks changes which group fills
            // each half of the 13 bytes.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE6;

            // 是否开启|保护告警|保护发生|恢复值|保护告警|保护发生|恢复值
            byte[] command = new byte[13] { Convert.ToByte(Instance.FormCfg2[6].IsEnable),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10),



                (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8),
                (byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10)
            };

            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        /// <summary>
        /// 环境温度保护参数读取
        /// </summary>
        /// <param name="adr">地址</param>
        /// <returns></returns>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            // Read request for ambient temperature, code 0xE7.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xE7;

            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;

        }


        #endregion 环境温度

        #region 逆变器通讯协议设置

        /// <summary>
        /// 逆变器通讯协议设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            // The inverter protocol write sends three bytes: the CAN protocol, the RS485 protocol
            // and the mode. The stored settings are sent only when Mode is 1.
            SendPack sd = new SendPack();

            // This pair differs from the protection pairs above: 0xEC writes and 0xEB reads.
            byte cmd = (byte)0xEC;

            byte[] command = new byte[3];
            if (Instance.ProtocolSetting.Mode == 1)
            {
                command[0] = (byte)Instance.ProtocolSetting.CanProtocol;
                command[1] = (byte)Instance.ProtocolSetting.RS485Protocol;
                command[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                // For any Mode other than 1, the packet carries 0xFF, 0xFF, 0, whatever
                // CanProtocol and RS485Protocol hold.
                command[0] = 0xFF;
                command[1] = 0xFF;
                command[2] = 0;
            }
            byte[] data = GenCommand(command, Instance.Adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;
        }


        /// <summary>
        /// 逆变器通讯协议读取
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            // Read request for the inverter protocol, code 0xEB, empty payload.
            SendPack sd = new SendPack();

            byte cmd = (byte)0xEB;


            byte[] data = GenCommand(new byte[] { }, adr, cmd);

            sd.command = data;
            sd.cmd = cmd;

            return sd;
        }



        #endregion


        /// <summary>
        /// 生成保护参数界面
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // Builds a fresh collection of setting groups on every call. Groups are added in a
            // fixed order: charge current at 0, battery parameters at 1, discharge current at 2,
            // and balance and sleep at 3. The Set methods read BmsCfgs[0] and BmsCfgs[2] with
            // entry indexes that match the titles added here.
            ObservableCollection<BMSSettingPack> Pack = new ObservableCollection<BMSSettingPack>();

            //充电电流
            var ChargCurrentPack = new BMSSettingPack();
            ChargCurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            ChargCurrentPack.IsEnable = true;

            // Configs order gives the indexes SetChargeOverCurrentParameters reads: warning 0,
            // protect 1, delay 2.
            ChargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 150, true));
            ChargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 150, true));
            // This delay entry is passed 500 and 10000. Divided by 100 as the charge over-current
            // write does, these become 5 and 100, both within one byte.
            ChargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));

            Pack.Add(ChargCurrentPack);

            //电池基本参数
            var BasicParaPack = new BMSSettingPack();
            BasicParaPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            BasicParaPack.IsEnable = true;
            // This group and the balance and sleep group set CanSetEnable false while IsEnable is
            // true. The two current groups leave CanSetEnable as BMSSettingPack initialises it.
            BasicParaPack.CanSetEnable = false;


            BasicParaPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            BasicParaPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            BasicParaPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));


            Pack.Add(BasicParaPack);

            //放电电流
            var DischargCurrentPack = new BMSSettingPack();
            DischargCurrentPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            DischargCurrentPack.IsEnable = true;


            // Discharge entries map to the write methods by position: 0 to 2 feed stage 1, 3 and 4
            // feed stage 2, and 5 feeds the short-circuit delay.
            DischargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 150, true));
            DischargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 150, true));
            DischargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            DischargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            // The stage-2 delay entry is passed 100 and 2000, which the division by 25 in
            // SetDisChargeOverCurrent2Parameters turns into 4 and 80.
            DischargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            // The short-circuit delay's 100 and 500 become 4 and 20 after the same division by 25
            // in SetShortCircuitDelayParameters.
            DischargCurrentPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));

            Pack.Add(DischargCurrentPack);

            //均衡睡眠电压设置
            var BalanceSleepVoltPack = new BMSSettingPack();
            BalanceSleepVoltPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BalanceSleepVoltPack.IsEnable = true;
            BalanceSleepVoltPack.CanSetEnable = false;
            // This entry and the single sleep voltage pass no trailing true, unlike the other
            // entries in this method.
            BalanceSleepVoltPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            BalanceSleepVoltPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            BalanceSleepVoltPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            BalanceSleepVoltPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));


            Pack.Add(BalanceSleepVoltPack);

            // Each call returns new group objects, so edits to one returned collection do not
            // reach another.
            return Pack;
        }



        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // Builds the four threshold groups in the order the Set methods index FormCfg1: 0
            // single-cell overcharge, 1 single-cell over-discharge, 2 total-pack overcharge, 3
            // total-pack over-discharge.
            ObservableCollection<BMSFormConfig1> packs = new ObservableCollection<BMSFormConfig1>();

            var SingleOverCharge = new BMSFormConfig1();

            SingleOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");

            // Warning, protect and recovery share bounds of 2.5 to 4.5. Times 1000 in the write,
            // that is 2500 to 4500.
            SingleOverCharge.MinWarnning = 2.5;
            SingleOverCharge.MaxWarnning = 4.5;
            SingleOverCharge.MinProtect = 2.5;
            SingleOverCharge.MaxProtect = 4.5;
            SingleOverCharge.MinProtectRecovery = 2.5;
            SingleOverCharge.MaxProtectRecovery = 4.5;
            // Delay bounds of 1000 to 5000 become 10 to 50 after the write divides by 100.
            SingleOverCharge.MinProtectDelay = 1000;
            SingleOverCharge.MaxProtectDelay = 5000;
            packs.Add(SingleOverCharge);


            var SingleOverDisCharge = new BMSFormConfig1();

            SingleOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");

            // Over-discharge bounds sit lower, at 2 to 3.5, sent as 2000 to 3500.
            SingleOverDisCharge.MinWarnning = 2;
            SingleOverDisCharge.MaxWarnning = 3.5;
            SingleOverDisCharge.MinProtect = 2;
            SingleOverDisCharge.MaxProtect = 3.5;
            // Only the two over-discharge groups set CheckMethod; the overcharge groups leave it
            // at its default.
            SingleOverDisCharge.CheckMethod = true; //false 告警值<保护恢复值 true 告警值>保护恢复值
            SingleOverDisCharge.MinProtectRecovery = 2;
            SingleOverDisCharge.MaxProtectRecovery = 3.5;
            SingleOverDisCharge.MinProtectDelay = 1000;
            SingleOverDisCharge.MaxProtectDelay = 5000;

            packs.Add(SingleOverDisCharge);

            var TotalOverCharge = new BMSFormConfig1();

            TotalOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");

            // Total-pack values use bounds of 20 to 65, so the write sends 20000 to 65000, near
            // the 65535 that two bytes can hold.
            TotalOverCharge.MinWarnning = 20;
            TotalOverCharge.MaxWarnning = 65;
            TotalOverCharge.MinProtect = 20;
            TotalOverCharge.MaxProtect = 65;
            TotalOverCharge.MinProtectRecovery = 20;
            TotalOverCharge.MaxProtectRecovery = 65;
            TotalOverCharge.MinProtectDelay = 1000;
            TotalOverCharge.MaxProtectDelay = 5000;
            packs.Add(TotalOverCharge);

            var ToalOverDisCharge = new BMSFormConfig1();

            ToalOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");

            // Total-pack over-discharge spans 15 to 50, which is 15000 to 50000 once scaled.
            ToalOverDisCharge.MinWarnning = 15;
            ToalOverDisCharge.MaxWarnning = 50;
            ToalOverDisCharge.MinProtect = 15;
            ToalOverDisCharge.CheckMethod = true; //false 告警值<保护恢复值 true 告警值>保护恢复值
            ToalOverDisCharge.MaxProtect = 50;
            ToalOverDisCharge.MinProtectRecovery = 15;
            ToalOverDisCharge.MaxProtectRecovery = 50;
            ToalOverDisCharge.MinProtectDelay = 1000;
            ToalOverDisCharge.MaxProtectDelay = 5000;
            packs.Add(ToalOverDisCharge);


            // Groups come back in insertion order, the same order the FormCfg1 indexes in the Set
            // methods rely on.
            return packs;
        }
    }

}
