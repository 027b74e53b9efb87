/*
 * Builds the outgoing frames that read and write a battery management unit's protection settings
 * over this RS232 protocol, and supplies the setting lists the settings UI edits. Each Set method
 * reads values by fixed position from the BMS instance's FormCfg1, FormCfg2 or BmsCfgs
 * collections. It parses the text, scales it to a device integer and splits it into high-then-low
 * bytes. GenCommand then wraps that payload with the unit address and a command byte. Each Read
 * method sends an empty payload under its own command byte. GenSettingPack and GenFormSetting1 fix
 * the entry order those positional indexes rely on whenever the collections hold these lists.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_DC_V1FFFF :  RS232Protocal
    {
        /// <summary>
        /// Writes FormCfg1[0] as an 8-byte payload under 0xD0. The bytes are the enable flag, then
        /// the warning, protection and recovery values times 1000 as big-endian 16-bit words, then
        /// the delay divided by 100. For example, 3.5 becomes 3500 = 0x0DAC, sent as 0x0D, 0xAC,
        /// and a delay of 2000 becomes 20. The (int) cast truncates toward zero, and the (byte)
        /// cast keeps only the low 8 bits.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD0;
            // Each value is parsed twice, once for its high byte and once for its low byte.
            // double.Parse follows the current culture's decimal separator and throws on
            // non-numeric text before any frame is built.
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg1[0].IsEnable?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue)/100.00)),
            };
            // The framed bytes from GenCommand, not the bare payload, are what pack.command
            // carries to the port.
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            // PACKCOMMAND keeps the bare payload alongside the framed command, so a caller can
            // inspect the encoded values without the framing.
            pack.PACKCOMMAND = packCommand;
            return pack;
        }
        /// <summary>
        /// Read requests carry no payload, only the address and command code. Each read code is one
        /// above its matching write code (0xD0 to 0xD1, and so on through 0xE6 to 0xE7).
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD1;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Same 8-byte layout and scaling as the 0xD0 writer, taken from FormCfg1[1] and sent under
        /// 0xD2.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD2;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg1[1].IsEnable?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue)/100.00)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = packCommand;
            return pack;
        }
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD3;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Same layout, taken from FormCfg1[2] under 0xD4. After the ×1000 scaling only values up
        /// to 65.535 fit in two bytes. The 65 maximum declared in GenFormSetting1 gives 65000 =
        /// 0xFDE8, which still fits.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD4;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg1[2].IsEnable?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue)/100.00)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = packCommand;
            return pack;
        }
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD5;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Same layout, taken from FormCfg1[3] under 0xD6. The declared 15–50 range encodes as
        /// 15000–50000.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD6;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg1[3].IsEnable?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue)*1000.00)>>8),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue)*1000.00)),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue)/100.00)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD7;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Writes BmsCfgs[0] as 6 bytes under 0xD8: the enable flag, Configs[0] and Configs[1] as
        /// unscaled whole numbers, then Configs[2] divided by 100. A fractional entry such as 150.7
        /// truncates to 150 = 0x0096. If BmsCfgs holds GenSettingPack's list, the 500–10000 delay
        /// range encodes as 5–100, which fits in the byte.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD8;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.BmsCfgs[0].IsEnable?1:0),
                (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue))>>8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue))),
                (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue))>>8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue))),
                (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)/100.00)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xD9;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Reads BmsCfgs[2], the third pack, and skips index 1. In GenSettingPack, index 1 is the
        /// battery parameter pack and index 2 is the discharge current pack, whose first three
        /// configs are used here.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDA;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.BmsCfgs[2].IsEnable?1:0),
                (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue))>>8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue))),
                (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue))>>8),
                (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue))),
                (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue)/100.00))
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDB;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Writes 13 bytes under 0xDC. The enable flag comes from FormCfg2[0] only. It is followed
        /// by warning, protection and recovery for FormCfg2[0], then the same three for
        /// FormCfg2[2]. Each temperature becomes (value + 273) × 10 as a big-endian word. For
        /// example, 55 gives 3280 = 0x0CD0, and -20 gives 2530 = 0x09E2, so readings below zero
        /// still encode as positive words.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDC;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg2[0].IsEnable?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue)+273.00)*10)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = packCommand;
            return pack;
        }
        /// <summary>
        /// Empty-payload read under 0xDD; the reply should hold the two threshold groups the 0xDC
        /// writer sends.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDD;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Same 13-byte temperature layout as the 0xDC writer, under 0xDE. The enable flag and
        /// first threshold group come from FormCfg2[1] and the second group from FormCfg2[3].
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDE;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg2[1].IsEnable?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue)+273.00)*10)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            pack.PACKCOMMAND = packCommand;
            return pack;
        }
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xDF;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Writes a 7-byte payload under 0xE0 from FormCfg2[4] alone: the enable flag plus one
        /// group of three thresholds in the same (value + 273) × 10 encoding.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE0;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg2[4].IsEnable?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue)+273.00)*10)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE1;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Writes 3 bytes under 0xE2 with no enable flag. Configs[3] of BmsCfgs[2] goes out as an
        /// unscaled big-endian word, and Configs[4] is divided by 25 into one byte. A 300 delay
        /// gives 12, and the declared 100–2000 range gives 4–80.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE2;
            byte[] packCommand = new byte[]
            {
                (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)>>8),
                (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)),
                (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue)/25.00),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE3;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// The single payload byte is Configs[5] of BmsCfgs[2] divided by 25 and truncated. For
        /// example, 250 gives 10, and the declared 100–500 range gives 4–20.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE4;
            byte[] packCommand = new byte[]
            {
                (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue)/25.00),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE5;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Same 13-byte temperature layout, under 0xE6. The enable flag and first threshold group
        /// come from FormCfg2[6] and the second group from FormCfg2[5]. Swapping these indexes
        /// would change which device fields receive which values.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE6;
            byte[] packCommand = new byte[]
            {
                (byte)(Instance.FormCfg2[6].IsEnable?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue)+273.00)*10)),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue)+273.00)*10)>>8),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue)+273.00)*10)),
            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0xE7;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// The payload is two bytes: the ProtocolSerial of the CAN list entry chosen by
        /// ProtocolSetting.CanProtocol, then the RS485 list entry chosen by
        /// ProtocolSetting.RS485Protocol. The settings hold list positions, and the device receives
        /// each entry's serial, not the position.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x63;
            byte[] packCommand = new byte[] { Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial,
                    Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial,

            };
            byte[] command = GenCommand(packCommand, Instance.Adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }
        /// <summary>
        /// Unlike the other pairs, this read code 0x62 sits one below its write code 0x63.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack pack = new SendPack();
            byte cmd = 0x62;
            byte[] command = GenCommand(new byte[] { }, adr, cmd);
            pack.command = command;
            pack.cmd = cmd;
            return pack;
        }

        /// <summary>
        /// Builds four setting packs in a fixed order: charge current, battery parameters,
        /// discharge current, and balance/sleep. The Set methods read BmsCfgs[0] and BmsCfgs[2] and
        /// their Configs by position. If BmsCfgs holds this list, inserting or reordering any Add
        /// call shifts which value lands in which payload byte. Titles are looked up by resource
        /// key on each call, so they follow the currently loaded language.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            var list = new ObservableCollection<BMSSettingPack>();
            var charge_current = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey( "ParaConfig_ChargeCurrent"),
                IsEnable = true
            };
            // Configs[0], Configs[1] and Configs[2] of this pack feed the 0xD8 payload: two
            // unscaled current words and a delay divided by 100.
            charge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey( "ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            charge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            charge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            list.Add(charge_current);
            var battery_parameter = new BMSSettingPack()
            {
                Title =ResourceManager.Current.GetStringResourceByKey( "ParaConfig_BatteryParameter"),
                IsEnable = true,
                CanSetEnable=false
            };
            // Nothing in this file's Set methods reads this pack at index 1.
            battery_parameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            battery_parameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            battery_parameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            list.Add(battery_parameter);
            var discharge_current = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent"),
                IsEnable = true
            };
            // Configs[0] to Configs[2] feed the 0xDA writer with the same layout as the charge
            // current pack.
            discharge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            discharge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            discharge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // Configs[3] to Configs[5] go to other frames. The second protection level and its
            // delay go out under 0xE2, and the short circuit delay goes out alone under 0xE4, both
            // with delays divided by 25.
            discharge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            discharge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            discharge_current.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            list.Add(discharge_current);
            var balanced_parameter = new BMSSettingPack()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting"),
                IsEnable = true,
                CanSetEnable =false
            };
            // This is the only pack declared with fractional bounds. The Set methods in this file
            // read no entry of this pack.
            balanced_parameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.300, 4.500));
            balanced_parameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            balanced_parameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            balanced_parameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            list.Add(balanced_parameter);
            return list;
        }

        /// <summary>
        /// Builds four form entries whose positions match FormCfg1[0] to FormCfg1[3], read by the
        /// 0xD0, 0xD2, 0xD4 and 0xD6 writers. The declared bounds fit the encodings: the 2.5–4.5
        /// per-entry range times 1000 gives 2500–4500, and the 1000–5000 delay divided by 100 gives
        /// 10–50 in one byte.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            var list = new ObservableCollection<BMSFormConfig1>();
            var singleovercharge = new BMSFormConfig1() {
                Title= ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge"),
                MinWarnning=2.5,MaxWarnning=4.5,
                MinProtect=2.5,MaxProtect=4.5,
                MinProtectRecovery=2.5,MaxProtectRecovery=4.5,
                MinProtectDelay=1000,MaxProtectDelay=5000
            };
            list.Add(singleovercharge);
            // CheckMethod is set only on this entry and the one at index 3. The other two keep the
            // BMSFormConfig1 default.
            var singleoverdischarge = new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge"),
                MinWarnning = 2, MaxWarnning = 3.5,
                MinProtect = 2, MaxProtect = 3.5,
                CheckMethod = true,
                MinProtectRecovery = 2, MaxProtectRecovery = 3.5,
                MinProtectDelay = 1000, MaxProtectDelay = 5000
            };
            list.Add(singleoverdischarge);
            var totalovercharge = new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge"),
                MinWarnning = 20, MaxWarnning = 65,
                MinProtect = 20, MaxProtect = 65,
                MinProtectRecovery = 20, MaxProtectRecovery = 65,
                MinProtectDelay = 1000, MaxProtectDelay = 5000
            };
            list.Add(totalovercharge);
            var totaloverdischarge = new BMSFormConfig1()
            {
                Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge"),
                MinWarnning = 15, MaxWarnning = 50,
                MinProtect = 15,
                CheckMethod = true,
                MaxProtect = 50,
                MinProtectRecovery = 15, MaxProtectRecovery = 50,
                MinProtectDelay = 1000, MaxProtectDelay = 5000
            };
            list.Add(totaloverdischarge);
            return list;
        }
    }
}
