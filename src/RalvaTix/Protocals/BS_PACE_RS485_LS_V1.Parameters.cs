/*
 * Builds the RS485 request frames that read and write a battery management system's protection
 * settings, plus the default setting lists that hold the values being written. Each Set method
 * turns parsed text from the BMS model into a parameter byte array. Each Read method uses an empty
 * array. Both pass the array, the device address and a one-byte command code to GenCommand, then
 * return the frame and the code together in a SendPack. Write and read codes pair up from 0xd0 to
 * 0xe7, with each read code one above its write code, while the inverter protocol pair uses 0xec
 * to write and 0xeb to read. Set methods pick entries of FormCfg1, FormCfg2 and BmsCfgs by fixed
 * index, so the order in which GenSettingPack and GenFormSetting1 add entries must match those
 * indexes whenever the model lists are built from them.
 */
using System.Collections.ObjectModel;

using RalvaTix.Interface;
using RalvaTix.Model.Monitoring;
using RalvaTix.Abstract;
using RalvaTix.Model;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals
{
    public partial class BS_PACE_RS485_LS_V1 : RS485Protocal
    {
        #region "设置过充电保护参数值"
        /// <summary>
        /// Sends FormCfg1[0] as an 8-byte payload: an enable byte, then the warning, protect and
        /// recovery voltages, each as a big-endian 16-bit count of thousandths, then the delay in
        /// 100 ms steps. For example, a warning value of "3.6" parses to 3.6, and times 1000 that
        /// gives 3600, so its bytes are 0x0E and 0x10. The int cast truncates toward zero, and the
        /// byte casts keep only the low 16 bits, so a value must stay below 65.536 to arrive
        /// intact. double.Parse throws on null or on text that is not a number in the current
        /// culture.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance) //设置单体过充电保护参数值(CHG)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd0; 

            // An enable flag that is anything other than true sends 0x00. For the delay, the
            // parsed milliseconds are cast to int first and then integer-divided by 100, so 2000
            // becomes 20 and 1550 becomes 15. Any delay of 25600 ms or more wraps in the final
            // byte cast.
            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg1[0].IsEnable == true ? 0x01 : 0x00), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[0].ProtectionDelayValue))/100) //ProtectionDelayValue(ms)
                };

            // GenCommand frames the payload with the target address and the command code. Every
            // Set and Read method in this class goes through it, so a change to the framing
            // reaches all of them at once.
            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            // PACKCOMMAND keeps the bare parameter bytes next to the framed command, so the
            // payload can be inspected without unpacking the frame.
            pack.PACKCOMMAND = param;
            
            return pack;
        }

        /// <summary>
        /// Requests the single-cell overcharge settings from the device at adr. A read carries no
        /// parameters, so an empty array goes to GenCommand with code 0xd1.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd1; 

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置过放电保护参数值"
        /// <summary>
        /// Uses the same 8-byte layout and scaling as the single-cell overcharge write, taken from
        /// FormCfg1[1]. For example, a protect value of "2.8" becomes 2800, sent as 0x0A and 0xF0.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance) //设置单体过放电保护参数值(DISCHG)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd2;

            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg1[1].IsEnable == true ? 0x01 : 0x00), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[1].ProtectionDelayValue))/100) //ProtectionDelayValue(ms)
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = param;
            
            return pack;
        }

        /// <summary>
        /// Requests the single-cell overdischarge settings with code 0xd3 and an empty payload.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd3; 

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion


        #region "设置过充电保护参数值"
        /// <summary>
        /// Uses the same 8-byte layout, taken from FormCfg1[2], where the values are pack totals
        /// still scaled by 1000. For example, "58.4" becomes 58400, sent as 0xE4 and 0x20. The
        /// GenFormSetting1 upper bound of 65 gives 65000, which still fits the 16-bit field.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance) //设置总压过充电保护参数值(CHG)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd4; 

            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg1[2].IsEnable == true ? 0x01 : 0x00), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[2].ProtectionDelayValue))/100) //ProtectionDelayValue(ms)
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = param;
            
            return pack;
        }

        /// <summary>
        /// Requests the total-voltage overcharge settings with code 0xd5 and an empty payload.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd5; 

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置过放电保护参数值"
        /// <summary>
        /// Uses the same 8-byte layout, taken from FormCfg1[3]. For example, the lower bound of 15
        /// becomes 15000, sent as 0x3A and 0x98.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance) //设置总压过放电保护参数值(DISCHG)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd6;

            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg1[3].IsEnable == true ? 0x01 : 0x00), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8), 
                    (byte)((int) (double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000)),
                    (byte)((int) (double.Parse(Instance.FormCfg1[3].ProtectionDelayValue))/100) //ProtectionDelayValue(ms)
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// Requests the total-voltage overdischarge settings with code 0xd7 and an empty payload.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd7; 

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion


        #region "设置充电过流保护参数值"
        /// <summary>
        /// Current values are not scaled: BmsCfgs[0].Configs[0] and Configs[1] are parsed,
        /// truncated to whole units and sent big-endian, so "150" becomes 0x00 and 0x96. Configs[2]
        /// is the delay in 100 ms steps. The 6-byte payload starts with the group's enable byte.
        /// The Configs indexes follow the order in which GenSettingPack adds warning, protect and
        /// delay to its first group.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance) //设置充电过流保护值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd8;

            byte[] param = new byte[] { 
                    (byte)(Instance.BmsCfgs[0].IsEnable == true ? 0x01 : 0x00), 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) >> 8), 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue))),
                    (byte)((int) (double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) >> 8), 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue))),
                    (byte)((int) (double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue))/100) //ProtectionDelayValue(ms)
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// Requests the charge overcurrent settings with code 0xd9 and an empty payload.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xd9;

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置放电过流一级保护参数值"
        /// <summary>
        /// Reads BmsCfgs[2] rather than [1]. GenSettingPack adds the battery parameter group second
        /// and the discharge current group third, so index 2 is the discharge group when BmsCfgs
        /// follows that list. The layout matches the charge overcurrent write; for example, a delay
        /// of 1000 ms is sent as 10.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance) //设置放电过流一级保护值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xda;

            byte[] param = new byte[] { 
                    (byte)(Instance.BmsCfgs[2].IsEnable == true ? 0x01 : 0x00), 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) >> 8), 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue))),
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) >> 8), 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue))),
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue))/100) //ProtectionDelayValue(ms)
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// Requests the first-level discharge overcurrent settings with code 0xdb and an empty
        /// payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xdb;

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置电池高温保护参数值"
        /// <summary>
        /// Temperatures are sent as tenths above an offset of 273, computed as (t + 273) * 10 and
        /// sent big-endian. For example, 45 gives 3180, sent as 0x0C and 0x6C, and −20 gives 2530,
        /// sent as 0x09 and 0xE2, so readings below zero stay positive. The 13-byte payload holds
        /// FormCfg2[0]'s enable byte, its warning, protect and recovery values, then the same three
        /// values from FormCfg2[2]. Only FormCfg2[0]'s enable flag is included, and there is no
        /// delay byte.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance) //设置电池高温保护参数值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xdc;

            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg2[0].IsEnable == true ? 0x01 : 0x00), 

                    (byte)((int) ((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10))
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = param;
            
            return pack;
        }

        /// <summary>
        /// Requests the battery high-temperature settings with code 0xdd and an empty payload.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xdd;

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置电池低温保护参数值"
        /// <summary>
        /// Uses the same 13-byte temperature layout, with FormCfg2[1] supplying the enable byte and
        /// first three values and FormCfg2[3] the last three. For example, 0 becomes 2730, sent as
        /// 0x0A and 0xAA.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance) //设置电池低温保护参数值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xde;

            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg2[1].IsEnable == true ? 0x01 : 0x00), 

                    (byte)((int) ((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10))
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = param;
            
            return pack;
        }

        /// <summary>
        /// Requests the battery low-temperature settings with code 0xdf and an empty payload.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xdf;

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置MOSFET高温保护参数值"
        /// <summary>
        /// Sends a 7-byte payload: FormCfg2[4]'s enable byte and one warning, protect and recovery
        /// set, encoded as (t + 273) * 10. For example, 80 gives 3530, sent as 0x0D and 0xCA.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance) //设置MOSFET高温值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe0;

            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg2[4].IsEnable == true ? 0x01 : 0x00), 

                    (byte)((int) ((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10))
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// Requests the MOSFET temperature settings with code 0xe1 and an empty payload.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe1;

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置放电过流二级保护参数值"
        /// <summary>
        /// Has no enable byte. The 3-byte payload holds the Configs[3] current as a 16-bit
        /// big-endian value and the Configs[4] delay in 25 ms steps. GenSettingPack's delay range
        /// of 100 to 2000 ms maps to 4 to 80, and because the division truncates, 110 ms is also
        /// sent as 4.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance) //设置放电过流二级保护参数值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe2;

            byte[] param = new byte[] { 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8), 
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue))),
                    (byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue))/25)
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// Requests the second-level discharge overcurrent settings with code 0xe3 and an empty
        /// payload.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe3;

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion


        #region "设置短路保护延时参数值"
        public override SendPack SetShortCircuitDelayParameters(BMS Instance) //设置短路保护延时参数值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe4;
            // Sends a single byte: Configs[5] of the discharge group in 25 ms steps. For example,
            // 300 ms gives 12, and the 100 to 500 ms range set in GenSettingPack maps to 4 to 20.
            byte[] param = new byte[] {(byte)((int) (double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue))/ 25)}; 
            byte[] command = GenCommand(param, Instance.Adr, cmd); 

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// Requests the short-circuit delay with code 0xe5 and an empty payload.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe5; 

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置环境低温保护参数值"
        /// <summary>
        /// Uses the same 13-byte temperature layout, but FormCfg2[6] comes first, supplying the
        /// enable byte and the first three values, and FormCfg2[5] supplies the second three. This
        /// is the reverse of the index order used by the battery temperature writes.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance) //设置环境低温保护参数值
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe6; 

            byte[] param = new byte[] { 
                    (byte)(Instance.FormCfg2[6].IsEnable == true ? 0x01 : 0x00), 

                    (byte)((int) ((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10)),
                    
                    (byte)((int) ((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8), 
                    (byte)((int) ((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10))
                };

            byte[] command = GenCommand(param, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// Requests the ambient temperature settings with code 0xe7 and an empty payload.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xe7; 

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        #region "设置BMS与逆变器通讯协议类型"
        public override SendPack SetInverterProtocal(BMS Instance) //设置与逆变器通讯协议类型
        {
            SendPack pack = new SendPack();
            byte cmd = 0xec;

            // The payload is 3 bytes in both branches: the CAN code, the RS485 code, then the mode
            // byte.
            byte[] param = new byte[3];

            // Only mode 1 sends real codes: the selected CAN and RS485 protocol settings index the
            // CANProtocolCodes and RS485ProtocolCodes tables, and the mode value itself fills the
            // third byte.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                param[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                param[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                param[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                // Every other mode value skips the table lookups and sends 0xff for both codes
                // with a mode byte of 0x00.
                param[0] = 0xff;
                param[1] = 0xff;
                param[2] = 0x00;
            }
            

            byte[] command = GenCommand(param, Instance.Adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }

        /// <summary>
        /// The read code here is 0xeb, one below the write code 0xec, which is the reverse of every
        /// other read and write pair in this class.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xeb; 

            byte[] command = GenCommand(new byte[]{}, adr, cmd);

            pack.command = command;
            pack.cmd = cmd;
            
            return pack;
        }
        #endregion

        /// <summary>
        /// Builds the default editable setting groups in a fixed order: charge current, battery
        /// parameters, discharge current, then balance and sleep voltage. The Set methods read
        /// BmsCfgs and its Configs by position, so reordering groups or entries here changes which
        /// value lands in which frame byte wherever BmsCfgs follows this list. Titles come from
        /// localized string resources.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            var packs = new ObservableCollection<BMSSettingPack>();

            var p1 = new BMSSettingPack();
            p1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            p1.IsEnable = true;

            // These three entries become Configs[0], [1] and [2] of the charge overcurrent write:
            // warning, protect, then delay. The 500 to 10000 ms delay range becomes 5 to 100 after
            // the division by 100.
            p1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            p1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            p1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));

            packs.Add(p1);

            var p3 = new BMSSettingPack();
            p3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter"); // "电池参数";
            p3.IsEnable = true;
            // CanSetEnable is set to false here and on the balance group, unlike the two current
            // groups.
            p3.CanSetEnable = false;
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            p3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));

            packs.Add(p3);

            var p2 = new BMSSettingPack();
            p2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent"); //"放电电流";
            p2.IsEnable = true;

            // Indexes 0 to 5 of this group feed three writes: 0 to 2 go to the first discharge
            // overcurrent level, 3 and 4 to the second level, and 5 to the short-circuit delay.
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            p2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));

            packs.Add(p2);

            var p4 = new BMSSettingPack();
            p4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            p4.IsEnable = true;
            p4.CanSetEnable = false;
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            p4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));


            packs.Add(p4);

            return packs;
        }

        /// <summary>
        /// Builds the four threshold forms read by index in the voltage writes: 0 is single-cell
        /// overcharge, 1 single-cell overdischarge, 2 total overcharge and 3 total overdischarge.
        /// The bounds are in the units that those writes multiply by 1000, so every bound here, up
        /// to 65, fits the 16-bit field. The delay bounds of 1000 to 5000 ms are sent as 10 to 50.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            var packs = new ObservableCollection<BMSFormConfig1>();
            var p1 = new BMSFormConfig1();
            p1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge"); ;
            p1.MinWarnning = 2.5;
            p1.MaxWarnning = 4.5;
            p1.MinProtect = 2.5;
            p1.MaxProtect = 4.5;
            p1.MinProtectRecovery = 2.5;
            p1.MaxProtectRecovery = 4.5;
            p1.MinProtectDelay = 1000;
            p1.MaxProtectDelay = 5000;
            packs.Add(p1);

            var p2 = new BMSFormConfig1();
            p2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            p2.MinWarnning = 2;
            p2.MaxWarnning = 3.5;
            p2.MinProtect = 2;
            p2.MaxProtect = 3.5;
            // CheckMethod is set only on the two discharge forms, here and on p4.
            p2.CheckMethod = true;
            p2.MinProtectRecovery = 2;
            p2.MaxProtectRecovery = 3.5;
            p2.MinProtectDelay = 1000;
            p2.MaxProtectDelay = 5000;
            packs.Add(p2);

            var p3 = new BMSFormConfig1();
            p3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge"); ;
            p3.MinWarnning = 20;
            p3.MaxWarnning = 65;
            p3.MinProtect = 20;
            p3.MaxProtect = 65;
            p3.MinProtectRecovery = 20;
            p3.MaxProtectRecovery = 65;
            p3.MinProtectDelay = 1000;
            p3.MaxProtectDelay = 5000;
            packs.Add(p3);

            var p4 = new BMSFormConfig1();
            p4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            p4.MinWarnning = 15;
            p4.MaxWarnning = 50;
            p4.MinProtect = 15;
            p4.CheckMethod = true;
            p4.MaxProtect = 50;
            p4.MinProtectRecovery = 15;
            p4.MaxProtectRecovery = 50;
            p4.MinProtectDelay = 1000;
            p4.MaxProtectDelay = 5000;
            packs.Add(p4);

            return packs;
        }

    }
}
