/*
 * Builds the outgoing command packets for one addressed battery unit, and the default setting
 * lists that feed them. Each Set method reads edited values by fixed position from the BMS
 * instance, scales them to integers and packs them high byte first into a payload. It then passes
 * payload, Instance.Adr and a command code to GenCommand. Each Read method sends the same kind of
 * packet with an empty payload, and every SendPack returned carries both the framed bytes and the
 * command code. GenSettingPack and GenFormSetting1 fix the element order that those positional
 * indices rely on.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_BP_V24 : RS232Protocal
    {
        /// <summary>
        /// Packs FormCfg1[0] into 8 bytes: an enable flag (1 or 0), then warning, protect and
        /// recovery values, each multiplied by 1000 and split into high and low byte, then the
        /// delay divided by 100. For example a warning of "3.5" becomes 3500 = 0x0DAC, sent as
        /// 0x0D, 0xAC, and a delay of "2000" becomes the single byte 20. The int cast truncates
        /// toward zero, and each byte cast keeps only the low 8 bits. double.Parse follows the
        /// current culture and throws on null or non-numeric text, so no packet is built.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Set codes in this class run from 208 to 230 in even steps, and each matching Read
            // uses the next odd code, so 208 is read back with 209.
            byte cmd = 208;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg1[0].IsEnable == true?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[0].WarnningValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue)*1000),
                (byte)(int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue)/100)
            };
            // The payload, the unit address and the command code go to GenCommand, and its result
            // is stored as the packet bytes next to the bare code.
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Takes only an address rather than a BMS instance, because a read request carries no
        /// setting values, just the address and code 209.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 209;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Same 8-byte layout as the single over-charge packet, taken from FormCfg1[1]; with the 2
        /// to 3.5 limits from GenFormSetting1 the scaled thresholds lie between 2000 and 3500.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 210;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg1[1].IsEnable == true?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[1].WarnningValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue)*1000),
                (byte)(int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue)/100)
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 211;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Uses FormCfg1[2]. GenFormSetting1 limits this entry to 20 to 65, so the largest scaled
        /// value is 65 × 1000 = 65000 = 0xFDE8, which still fits the two bytes 0xFD, 0xE8.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 212;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg1[2].IsEnable == true?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[2].WarnningValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue)*1000),
                (byte)(int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue)/100)
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 213;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Uses FormCfg1[3], limited to 15 to 50 in GenFormSetting1, so a value of 15 is sent as
        /// 15000 = 0x3A98, that is 0x3A, 0x98.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 214;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg1[3].IsEnable == true?1:0),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[3].WarnningValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectValue)*1000),
                (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue)*1000)>>8),(byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue)*1000),
                (byte)(int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue)/100)
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 215;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Packs BmsCfgs[0] into 6 bytes. These are the enable flag, Configs[0] and Configs[1] as
        /// whole numbers with no scaling (high byte then low byte), and Configs[2] divided by 100.
        /// Index 0 is the position of the charge-current pack that GenSettingPack adds first, and
        /// the three Configs follow the order it adds them.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 216;
            // Unlike the voltage packets, these values are not multiplied, so "150" goes out as
            // 0x00, 0x96 and "150.7" is truncated to 150. A delay of 10000 becomes 100.
            byte[] incomm = new byte[]
            {
                (byte)(Instance.BmsCfgs[0].IsEnable == true?1:0),
                (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)>>8),(byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue),
                (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)>>8),(byte)(int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue),
                (byte)(int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)/100)
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 217;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Reads BmsCfgs[2], the discharge-current pack that GenSettingPack adds third. Only its
        /// first three Configs go into this 6-byte payload, in the charge-current layout;
        /// Configs[3] to [5] are sent by the over-current 2 and short-circuit methods.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 218;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.BmsCfgs[2].IsEnable == true?1:0),
                (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)>>8),(byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue),
                (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)>>8),(byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue),
                (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue)/100)
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 219;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Builds 13 bytes from two FormCfg2 entries: the enable flag and three thresholds of entry
        /// 0, followed by the three thresholds of entry 2, with no second flag and no delay byte.
        /// Each temperature t is sent as (t + 273) × 10. For example 45 gives 3180 = 0x0C6C, sent
        /// as 0x0C, 0x6C, and -20 gives 2530 = 0x09E2.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 220;
            // Only FormCfg2[0].IsEnable is sent, so the enable state of entry 2 has no effect on
            // this packet.
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg2[0].IsEnable == true?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[0].WarnningValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue)+273)*10),

                (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[2].WarnningValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue)+273)*10),
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 221;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Same 13-byte layout as the high-temperature packet, pairing FormCfg2[1] (with its enable
        /// flag) and FormCfg2[3]. The +273 offset keeps negative settings positive: -10 becomes
        /// 2630 = 0x0A46.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 222;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg2[1].IsEnable == true?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[1].WarnningValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue)+273)*10),

                (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[3].WarnningValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue)+273)*10),
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 223;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Only FormCfg2[4] is used, giving 7 bytes: the enable flag plus warning, protect and
        /// recovery, scaled by the same (t + 273) × 10 rule, with no delay byte.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 224;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg2[4].IsEnable == true?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[4].WarnningValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue)+273)*10)
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 225;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Sends three bytes with no enable flag. The first two are Configs[3] of the discharge
        /// pack as an unscaled 16-bit value, so 500 = 0x01F4 needs the high byte. The third is
        /// Configs[4] divided by 25, so with the figures 100 and 2000 given in GenSettingPack the
        /// delay byte is 4 to 80.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 226;
            // A delay that is not a multiple of 25 is truncated: 130 / 25 = 5.2 is sent as 5.
            byte[] incomm = new byte[]
            {
                (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)>>8),(byte)(int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue),
                (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue)/25),
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 227;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// One-byte payload from Configs[5] of the discharge pack divided by 25; the figures 100
        /// and 500 given for it in GenSettingPack map to 4 and 20.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 228;
            byte[] incomm = new byte[]
            {
                (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue)/25)
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 229;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Same 13-byte temperature layout, but the enable flag and first three thresholds come
        /// from FormCfg2[6] and the next three from FormCfg2[5], the reverse of the index order the
        /// battery temperature packets use.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack sp = new SendPack();
            byte cmd = 230;
            byte[] incomm = new byte[]
            {
                (byte)(Instance.FormCfg2[6].IsEnable == true?1:0),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[6].WarnningValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue)+273)*10),

                (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[5].WarnningValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectValue)+273)*10),
                (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue)+273)*10)>>8),(byte)(int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue)+273)*10),
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 231;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Sends two bytes. The first is the ProtocolSerial of the CANProtocolList entry that
        /// ProtocolSetting.CanProtocol selects, and the second is the serial of the
        /// RS485ProtocolList entry that ProtocolSetting.RS485Protocol selects. The settings act as
        /// positions in those lists, while the serials, not the positions, go into the payload.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack sp = new SendPack();
            // Written in hex unlike the other codes: 0x63 is 99, and the matching read uses 98.
            // This pair does not follow the set-even, read-odd pattern of the threshold commands.
            byte cmd = 0x63;
            byte[] incomm = new byte[]
            {
                 Instance.CANProtocolList[Instance.ProtocolSetting.CanProtocol].ProtocolSerial,Instance.RS485ProtocolList[Instance.ProtocolSetting.RS485Protocol].ProtocolSerial
            };
            byte[] command = GenCommand(incomm, Instance.Adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack sp = new SendPack();
            byte cmd = 98;
            byte[] command = GenCommand(new byte[0], adr, cmd);
            sp.command = command;
            sp.cmd = cmd;
            return sp;
        }
        /// <summary>
        /// Builds four setting packs in a fixed order: charge current, battery parameters,
        /// discharge current, then balancing and sleep. These positions match the BmsCfgs indices
        /// and Configs indices that the Set methods read, so reordering packs or Configs.Add calls
        /// here shifts which value lands in which payload field.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> bmsConfig = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack bmsConfig1 = new BMSSettingPack();

            bmsConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            bmsConfig1.IsEnable = true;
            bmsConfig1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            bmsConfig1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // With the figures 500 and 10000 given for this delay entry, the /100 encoding in the
            // Set methods yields 5 and 100, both within one byte.
            bmsConfig1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));

            bmsConfig.Add(bmsConfig1);

            BMSSettingPack bmsConfig2 = new BMSSettingPack();

            bmsConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            bmsConfig2.IsEnable = true;
            // CanSetEnable is cleared on this pack and on the balancing pack, while the Set
            // methods above read IsEnable only from BmsCfgs[0] and BmsCfgs[2].
            bmsConfig2.CanSetEnable = false;
            bmsConfig2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            bmsConfig2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            bmsConfig2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));

            bmsConfig.Add(bmsConfig2);

            BMSSettingPack bmsConfig3 = new BMSSettingPack();

            bmsConfig3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            bmsConfig3.IsEnable = true;
            bmsConfig3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            bmsConfig3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            bmsConfig3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // Configs[3] to [5] of this pack are sent by SetDisChargeOverCurrent2Parameters and
            // SetShortCircuitDelayParameters, not by SetDisChargeOverCurrent1Parameters, so they
            // must stay at these positions.
            bmsConfig3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            bmsConfig3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            bmsConfig3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));

            bmsConfig.Add(bmsConfig3);

            // The Set methods above read only packs 0 and 2, so neither this pack nor the
            // battery-parameter pack feeds any packet built in this class.
            BMSSettingPack bmsConfig4 = new BMSSettingPack();

            bmsConfig4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            bmsConfig4.IsEnable = true;
            bmsConfig4.CanSetEnable = false;
            bmsConfig4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            bmsConfig4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500,true));
            bmsConfig4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            bmsConfig4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));

            bmsConfig.Add(bmsConfig4);
            return bmsConfig;
        }

        /// <summary>
        /// Builds the four voltage-threshold entries that the Set methods read as FormCfg1[0] to
        /// [3]: single over charge, single over discharge, total over charge and total over
        /// discharge. Their Min and Max fields set the limits for what is scaled by 1000 in the
        /// payload, so 2.5 to 4.5 becomes 2500 to 4500. The top of 65 becomes 65000, just under the
        /// 65535 that two bytes hold.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> bmsConfig = new ObservableCollection<BMSFormConfig1>();

            BMSFormConfig1 bmsFormConfig = new BMSFormConfig1();
            bmsFormConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            bmsFormConfig.MinWarnning = 2.5;
            bmsFormConfig.MaxWarnning = 4.5;
            bmsFormConfig.MinProtect = 2.5;
            bmsFormConfig.MaxProtect = 4.5;
            bmsFormConfig.MinProtectRecovery = 2.5;
            bmsFormConfig.MaxProtectRecovery = 4.5;
            // The delay limits of 1000 and 5000 map to bytes 10 and 50 under the /100 encoding.
            bmsFormConfig.MinProtectDelay = 1000;
            bmsFormConfig.MaxProtectDelay = 5000;
            bmsConfig.Add(bmsFormConfig);

            BMSFormConfig1 bmsFormConfig1 = new BMSFormConfig1();
            bmsFormConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            bmsFormConfig1.MinWarnning = 2;
            bmsFormConfig1.MaxWarnning = 3.5;
            bmsFormConfig1.MinProtect = 2;
            bmsFormConfig1.MaxProtect = 3.5;
            // CheckMethod is set only on the two discharge entries, here and at index 3; the
            // charge entries keep its default.
            bmsFormConfig1.CheckMethod = true;
            bmsFormConfig1.MinProtectRecovery = 2;
            bmsFormConfig1.MaxProtectRecovery = 3.5;
            bmsFormConfig1.MinProtectDelay = 1000;
            bmsFormConfig1.MaxProtectDelay = 5000;
            bmsConfig.Add(bmsFormConfig1);

            BMSFormConfig1 bmsFormConfig2 = new BMSFormConfig1();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            bmsFormConfig2.MinWarnning = 20;
            bmsFormConfig2.MaxWarnning = 65;
            bmsFormConfig2.MinProtect = 20;
            bmsFormConfig2.MaxProtect = 65;
            bmsFormConfig2.MinProtectRecovery = 20;
            bmsFormConfig2.MaxProtectRecovery = 65;
            bmsFormConfig2.MinProtectDelay = 1000;
            bmsFormConfig2.MaxProtectDelay = 5000;
            bmsConfig.Add(bmsFormConfig2);

            BMSFormConfig1 bmsFormConfig3 = new BMSFormConfig1();
            bmsFormConfig3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            bmsFormConfig3.MinWarnning = 15;
            bmsFormConfig3.MaxWarnning = 50;
            bmsFormConfig3.MinProtect = 15;
            bmsFormConfig3.CheckMethod = true;
            bmsFormConfig3.MaxProtect = 50;
            bmsFormConfig3.MinProtectRecovery = 15;
            bmsFormConfig3.MaxProtectRecovery = 50;
            bmsFormConfig3.MinProtectDelay = 1000;
            bmsFormConfig3.MaxProtectDelay = 5000;
            bmsConfig.Add(bmsFormConfig3);
            return bmsConfig;
        }
    }
}
