/*
 * Builds the RS485 request frames that write and read the BMS alarm and protection thresholds, and
 * the setting lists whose entries those writes take their values from. Each Set method parses
 * user-entered strings from the instance's FormCfg1, FormCfg2 or BmsCfgs collections, scales them
 * to integers and packs them big-endian into a payload, while each Read method uses an empty
 * payload. Both pass payload, device address and a one-byte command code to GenCommand and wrap
 * the framed bytes in a SendPack. GenSettingPack and GenFormSetting1 build their lists in the
 * order the hard-coded indices in the Set methods expect, so reordering either list changes what
 * those writes send.
 */
using System;
using RalvaTix.Model;
using RalvaTix.Interface;
using RalvaTix.Model.Setting;
using RalvaTix.Model.Monitoring;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class CALNOTOR_RS485_V15 : RalvaTix.Abstract.RS485Protocal
    {
        /***************************************
         * 单体过充配置内容：
         * 0--告警使能  1--过充告警值 2--过充保护值 3--过充保护恢复值 4--过充保护延时
         * ***************************************/
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            // Payload is 8 bytes: byte 0 is the enable flag; bytes 1-2, 3-4 and 5-6 are the
            // warning, protection and recovery values as big-endian 16-bit words; byte 7 is the
            // delay. The numbers in the header comment count fields, not byte offsets.
            SendPack package = new SendPack();
            // Write code for this group; the matching read is 0xD1. Each threshold group in this
            // file pairs a write code with the next code up for its read, except the inverter
            // protocol pair.
            byte cmd = 0xD0;
            byte[] pack = new byte[8];
            // The enable flag goes out as 1 when IsEnable is true and 0 otherwise.
            pack[0] = Convert.ToByte(Instance.FormCfg1[0].IsEnable == true ? 1 : 0);
            // Values are multiplied by 1000 before packing: 3.65 becomes 3650 = 0x0E42, so byte 1
            // gets 0x0E and byte 2 gets 0x42. Double.Parse follows the current culture and throws
            // FormatException on empty or non-numeric text, which aborts the request before
            // GenCommand runs.
            pack[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8);
            pack[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) & 0xff);
            // The (int) cast truncates toward zero. The byte casts keep bits 8-15 and bits 0-7, so
            // a scaled value above 65535 loses its upper bits. GenFormSetting1 caps this group at
            // 4.5, which gives 4500.
            pack[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8);
            pack[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) & 0xff);
            pack[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8);
            pack[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) & 0xff);
            // The delay is divided by 100 and sent in one byte, and the fraction is dropped: 2000
            // sends 20 and 2050 also sends 20. The 1000-5000 delay bounds in GenFormSetting1 give
            // 10-50.
            pack[7] = (byte)((int)(Double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100));
            // GenCommand combines payload, address and command code into the frame stored in
            // package.command.
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/package.PACKCOMMAND = pack;/*命令内容*/
            return package;
        }

        /********************************************
         * 单体过充配置读取
         * *****************************************/
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            // A read request has no payload, so the frame carries only the address and the 0xD1
            // code.
            SendPack package = new SendPack();
            byte cmd = 0xD1;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 单体过放配置内容：
         * 0--告警使能  1--过放告警值 2--过放保护值 3--过放保护恢复值 4--过放保护延时
         * ***************************************/
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Same 8-byte layout and times-1000 scaling as the single overcharge write, but taken
            // from FormCfg1[1], the form GenFormSetting1 builds second. For example, 2.8 becomes
            // 2800 = 0x0AF0.
            SendPack package = new SendPack();
            // Write code 0xD2; its read counterpart below is 0xD3.
            byte cmd = 0xD2;
            byte[] pack = new byte[8];
            pack[0] = Convert.ToByte(Instance.FormCfg1[1].IsEnable == true ? 1 : 0);
            pack[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) >> 8);
            pack[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000) & 0xff);
            pack[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8);
            pack[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) & 0xff);
            pack[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8);
            pack[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) & 0xff);
            pack[7] = (byte)((int)(Double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) / 100));
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/ package.PACKCOMMAND = pack;/*命令内容*/
            return package;
        }

        /********************************************
         * 单体过放配置读取
         * *****************************************/
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xD2 write, with an empty payload.
            byte cmd = 0xD3;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 总压过充配置内容：
         * 0--告警使能  1--过充告警值 2--过充保护值 3--过充保护恢复值 4--过充保护延时
         * ***************************************/
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            // Reads FormCfg1[2], the total overcharge form. The same times-1000 scaling turns 58.4
            // into 58400 = 0xE420, which still fits the 16-bit word.
            SendPack package = new SendPack();
            byte cmd = 0xD4;
            byte[] pack = new byte[8];
            pack[0] = Convert.ToByte(Instance.FormCfg1[2].IsEnable == true ? 1 : 0);
            // The 65 ceiling in GenFormSetting1 scales to 65000, just under the 65535 limit of the
            // two bytes.
            pack[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8);
            pack[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) & 0xff);
            pack[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8);
            pack[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) & 0xff);
            pack[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8);
            pack[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) & 0xff);
            pack[7] = (byte)((int)(Double.Parse(Instance.FormCfg1[2].ProtectionDelayValue) / 100));
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/package.PACKCOMMAND = pack;/*命令内容*/
            return package;
        }

        /********************************************
         * 总压过充配置读取
         * *****************************************/
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xD4 write.
            byte cmd = 0xD5;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 总压过放配置内容：
         * 0--告警使能  1--过放告警值 2--过放保护值 3--过放保护恢复值 4--过放保护延时
         * ***************************************/
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            // Reads FormCfg1[3], the total over-discharge form, with the same 8-byte layout. Its
            // 15-50 bounds scale to words of 15000-50000.
            SendPack package = new SendPack();
            byte cmd = 0xD6;
            byte[] pack = new byte[8];
            pack[0] = Convert.ToByte(Instance.FormCfg1[3].IsEnable == true ? 1 : 0);
            pack[1] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8);
            pack[2] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) & 0xff);
            pack[3] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8);
            pack[4] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) & 0xff);
            pack[5] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8);
            pack[6] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) & 0xff);
            pack[7] = (byte)((int)(Double.Parse(Instance.FormCfg1[3].ProtectionDelayValue) / 100));
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /********************************************
         * 总压过放配置读取
         * *****************************************/
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xD6 write.
            byte cmd = 0xD7;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 充电过流配置内容：
         * 0--告警使能  1--充电电流告警值 2--充电电流保护值 3--电流保护延时
         * ***************************************/
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            // Charge over-current payload is 6 bytes: enable flag, warning and protection values
            // as big-endian words, and one delay byte. Values come from BmsCfgs[0], the first pack
            // GenSettingPack builds, whose Configs[0], [1] and [2] are its warning, protection and
            // delay entries in that order.
            SendPack package = new SendPack();
            byte cmd = 0xD8;
            byte[] pack = new byte[6];
            pack[0] = Convert.ToByte(Instance.BmsCfgs[0].IsEnable == true ? 1 : 0);
            // These values are not scaled. The cast binds to the parsed double before the shift,
            // so 150.7 is truncated to 150 and sent as 0x00, 0x96.
            pack[1] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8);
            pack[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) & 0xff);
            pack[3] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8);
            pack[4] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) & 0xff);
            // The cast binds before the division, so the delay is truncated and then
            // integer-divided by 100: 2550 sends 25.
            pack[5] = (byte)((int)Double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100);
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/

            return package;
        }

        /********************************************
         * 充电过流配置读取
         * *****************************************/
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xD8 write.
            byte cmd = 0xD9;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 放电过流1配置内容：
         * 0--告警使能  1--放电电流监测值 2--放电电流保护值 3--电流保护延时
         * ***************************************/
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // Discharge over-current stage 1 uses the charge over-current layout but reads
            // BmsCfgs[2], the third pack GenSettingPack builds. Its Configs[0], [1] and [2] are
            // the warning, first protection and first delay entries there.
            SendPack package = new SendPack();
            byte cmd = 0xDA;
            byte[] pack = new byte[6];
            pack[0] = Convert.ToByte(Instance.BmsCfgs[2].IsEnable == true ? 1 : 0);
            pack[1] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8);
            pack[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) & 0xff);
            pack[3] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8);
            pack[4] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) & 0xff);
            pack[5] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100);
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /********************************************
         * 放电过流1配置读取
         * *****************************************/
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xDA write.
            byte cmd = 0xDB;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 电池过温配置内容：
         * 0--告警使能 1--放电告警值 2--放电保护值 3--放电恢复值 4--充电告警值 5--充电保护值 6--充电恢复值
         * ***************************************/
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // Payload is 13 bytes. Byte 0 is the enable flag, bytes 1-6 hold three big-endian
            // words from FormCfg2[0], and bytes 7-12 hold three from FormCfg2[2]. Per the header
            // comment, the first set is the discharge limits and the second the charge limits.
            // Only FormCfg2[0]'s enable flag is sent.
            SendPack package = new SendPack();
            byte cmd = 0xDC;
            byte[] pack = new byte[13];
            pack[0] = Convert.ToByte(Instance.FormCfg2[0].IsEnable == true ? 1 : 0);
            // Each temperature has 273 added and is multiplied by 10: 45 gives (45 + 273) * 10 =
            // 3180 = 0x0C6C. The offset keeps inputs down to -273 non-negative, so -20 gives 2530.
            pack[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].WarnningValue)+273) * 10) >> 8);
            pack[2] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) & 0xff);
            pack[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8);
            pack[4] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) & 0xff);
            pack[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8);
            pack[6] = (byte)((int)((Double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) & 0xff);

            // The second set switches to FormCfg2[2]. Swapping this index with another would send
            // a different form's limits under the same 0xDC command.
            pack[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8);
            pack[8] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) & 0xff);
            pack[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8);
            pack[10] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) & 0xff);
            pack[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8);
            pack[12] = (byte)((int)((Double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) & 0xff);
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/package.PACKCOMMAND = pack;/*命令内容*/
            return package;
        }
        /********************************************
         * 电池过温配置读取
         * *****************************************/
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xDC write.
            byte cmd = 0xDD;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
  * 电池欠温配置内容：
  * 0--告警使能 1--放电告警值 2--放电保护值 3--放电恢复值 4--充电告警值 5--充电保护值 6--充电恢复值
  * ***************************************/
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Mirrors the high-temperature write with FormCfg2[1] in bytes 1-6 and FormCfg2[3] in
            // bytes 7-12. FormCfg2 is therefore read interleaved: indices 0 and 2 for high
            // temperature, 1 and 3 for low.
            SendPack package = new SendPack();
            byte cmd = 0xDE;
            byte[] pack = new byte[13];
            pack[0] = Convert.ToByte(Instance.FormCfg2[1].IsEnable == true ? 1 : 0);
            // A low limit of -10 gives (-10 + 273) * 10 = 2630 = 0x0A46, so byte 1 gets 0x0A and
            // byte 2 gets 0x46.
            pack[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8);
            pack[2] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) & 0xff);
            pack[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8);
            pack[4] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) & 0xff);
            pack[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8);
            pack[6] = (byte)((int)((Double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) & 0xff);

            pack[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8);
            pack[8] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) & 0xff);
            pack[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8);
            pack[10] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) & 0xff);
            pack[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8);
            pack[12] = (byte)((int)((Double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) & 0xff);
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/package.PACKCOMMAND = pack;/*命令内容*/
            return package;
        }

        /********************************************
         * 电池欠温配置读取
         * *****************************************/
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xDE write.
            byte cmd = 0xDF;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
        * MOS温度过温配置内容：
        * 0--告警使能 1--MOS过温告警值 2--MOS过温保护值 3--保护恢复值
        * ***************************************/
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            // MOSFET over-temperature sends 7 bytes: the enable flag plus the warning, protection
            // and recovery words from FormCfg2[4], using the same plus-273, times-10 scaling as
            // the battery temperature writes.
            SendPack package = new SendPack();
            byte cmd = 0xE0;
            byte[] pack = new byte[7];
            pack[0] = Convert.ToByte(Instance.FormCfg2[4].IsEnable==true?1:0);
            pack[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8);
            pack[2] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) & 0xff);
            pack[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8);
            pack[4] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) & 0xff);
            pack[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8);
            pack[6] = (byte)((int)((Double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) & 0xff);
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * MOS温度过温读取
         * *****************************************/
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xE0 write.
            byte cmd = 0xE1;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 放电过流2配置内容：
         * 0--放电电流保护值 1--电流保护延时
         * ***************************************/
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // Stage-2 discharge over-current has no enable byte. It sends a 16-bit protection
            // value from Configs[3] and a one-byte delay from Configs[4], both in BmsCfgs[2], the
            // pack stage 1 also reads.
            SendPack package = new SendPack();
            byte cmd = 0xE2;
            byte[] pack = new byte[3];
            pack[0] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8);
            pack[1] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) & 0xff);
            // This delay is divided by 25, not 100. The value is truncated first, so 300 sends 12
            // and 310 also sends 12.
            pack[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /********************************************
         * 放电过流2配置读取
         * *****************************************/
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xE2 write.
            byte cmd = 0xE3;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 短路保护延时配置内容：
         * 0--短路保护延时
         * ***************************************/
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack package = new SendPack();
            byte cmd = 0xE4;
            // Single-byte payload holding the short-circuit delay from BmsCfgs[2].Configs[5]
            // divided by 25. Here the division happens before the cast, so 210 gives 8.4, which
            // truncates to 8. A quotient above 255 keeps only its low 8 bits.
            byte[] pack = new byte[] { (byte)((int)(Double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25)) };
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /********************************************
         * 短路保护延时读取
         * *****************************************/
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xE4 write.
            byte cmd = 0xE5;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
    * 环境温度配置内容：
    * 0--告警使能 1--环境高温告警值 2--环境高温保护值 3--环境高温保护恢复值 4--环境低温告警值 5--环境低温保护值 6--环境低温保护恢复值
    * ***************************************/
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // Payload is 13 bytes with FormCfg2[6] in bytes 1-6 and FormCfg2[5] in bytes 7-12. Per
            // the header comment, the first set is the high-temperature limits and the second the
            // low-temperature ones, so the higher index goes first here. The enable byte comes
            // from FormCfg2[6] alone.
            SendPack package = new SendPack();
            byte cmd = 0xE6;
            byte[] pack = new byte[13];
            pack[0] = Convert.ToByte(Instance.FormCfg2[6].IsEnable == true ? 1 : 0);
            pack[1] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8);
            pack[2] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) & 0xff);
            pack[3] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8);
            pack[4] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) & 0xff);
            pack[5] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8);
            pack[6] = (byte)((int)((Double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) & 0xff);

            pack[7] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8);
            pack[8] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) & 0xff);
            pack[9] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8);
            pack[10] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) & 0xff);
            pack[11] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8);
            pack[12] = (byte)((int)((Double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) & 0xff);
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /********************************************
         * 环境温度配置读取
         * *****************************************/
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack package = new SendPack();
            // Read counterpart of the 0xE6 write.
            byte cmd = 0xE7;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /*********************************
         * 协议设置
         * *******************************/
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack package = new SendPack();
            // The protocol write uses 0xEC while its read uses 0xEB, the one pair in this file
            // whose read code is below its write code.
            byte cmd = 0xEC;
            byte[] pack = new byte[3];
            // When Mode is 1, the chosen CAN protocol number, RS485 protocol number and the mode
            // itself are sent. Any other mode sends 0xFF in both protocol bytes and 0 as the mode,
            // so the stored protocol numbers are not transmitted.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                pack[0] = (byte)Instance.ProtocolSetting.CanProtocol;
                pack[1] = (byte)Instance.ProtocolSetting.RS485Protocol;
                pack[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                pack[0] = 0xFF;
                pack[1] = 0xFF;
                pack[2] = 0;
            }
            byte[] data = GenCommand(pack, Instance.Adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /***************************************
         * 读取逆变器协议数据包发送数据
         * *****************************************/
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack package = new SendPack();
            // Empty payload; only the address and 0xEB reach GenCommand.
            byte cmd = 0xEB;
            byte[] data = GenCommand(new byte[] { }, adr, cmd);
            package.command = data;
            package.cmd = cmd;/*命令代码*/
            return package;
        }

        /// <summary>
        /// Builds four setting packs in a fixed order: charge current (0), battery parameters (1),
        /// discharge current (2) and balancing/sleep voltage (3). The Set methods here read
        /// BmsCfgs[0] for charge over-current and BmsCfgs[2] for both discharge stages and the
        /// short-circuit delay. Inserting or reordering packs or their Configs entries therefore
        /// changes what those writes send.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // A new collection and new pack objects are built on each call, and each title is
            // looked up by resource key at that time.
            ObservableCollection<BMSSettingPack> settingPacks = new ObservableCollection<BMSSettingPack>();
            BMSSettingPack OverCurrent = new BMSSettingPack();
            OverCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            OverCurrent.IsEnable = true;
            // Configs[0], [1] and [2] of this pack feed pack bytes 1-2, 3-4 and 5 of the 0xD8
            // write, in that order.
            OverCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            OverCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            OverCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            settingPacks.Add(OverCurrent);

            BMSSettingPack Config = new BMSSettingPack();
            Config.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            Config.IsEnable = true;
            // This pack and the balancing pack set CanSetEnable to false while leaving IsEnable
            // true. The two current packs set only IsEnable.
            Config.CanSetEnable = false;
            Config.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            Config.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            Config.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            settingPacks.Add(Config);

            BMSSettingPack OverDisCurrent = new BMSSettingPack();
            OverDisCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            OverDisCurrent.IsEnable = true;
            // Entry order matters here: entries 0-2 feed the stage-1 write (0xDA), entries 3-4 the
            // stage-2 write (0xE2), and entry 5 the short-circuit delay write (0xE4).
            OverDisCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            OverDisCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            OverDisCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            OverDisCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            OverDisCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            OverDisCurrent.Configs.Add(new RalvaTix.Model.Monitoring.BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            settingPacks.Add(OverDisCurrent);

            BMSSettingPack BalancedSleepVoltage = new BMSSettingPack();
            BalancedSleepVoltage.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BalancedSleepVoltage.IsEnable = true;
            BalancedSleepVoltage.CanSetEnable = false;
            BalancedSleepVoltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            BalancedSleepVoltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            BalancedSleepVoltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            BalancedSleepVoltage.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            settingPacks.Add(BalancedSleepVoltage);
            return settingPacks;
        }

        /// <summary>
        /// Builds the four FormCfg1 forms in the order the voltage writes index them: single-cell
        /// overcharge (0, 0xD0), single-cell over-discharge (1, 0xD2), total overcharge (2, 0xD4)
        /// and total over-discharge (3, 0xD6). Each form sets minimum and maximum bounds for the
        /// warning, protection, recovery and delay values. Multiplied by 1000, these bounds give
        /// the words those writes send.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> FormSettings = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 SingleOverCharge = new BMSFormConfig1();
            SingleOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // Bounds of 2.5-4.5 scale to words of 2500-4500 in SetSingleOverChargeParameters.
            SingleOverCharge.MinWarnning = 2.5;
            SingleOverCharge.MaxWarnning = 4.5;
            SingleOverCharge.MinProtect = 2.5;
            SingleOverCharge.MaxProtect = 4.5;
            SingleOverCharge.MinProtectRecovery = 2.5;
            SingleOverCharge.MaxProtectRecovery = 4.5;
            // Delay bounds of 1000-5000 become delay bytes of 10-50 after the division by 100.
            SingleOverCharge.MinProtectDelay = 1000.0;
            SingleOverCharge.MaxProtectDelay = 5000.0;
            FormSettings.Add(SingleOverCharge);

            BMSFormConfig1 SingleOverDisCharge = new BMSFormConfig1();
            SingleOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            SingleOverDisCharge.MinWarnning = 2;
            SingleOverDisCharge.MaxWarnning = 3.5;
            SingleOverDisCharge.MinProtect = 2;
            SingleOverDisCharge.MaxProtect = 3.5;
            // CheckMethod is set only on the two over-discharge forms, this one and
            // TotalOverDisCharge.
            SingleOverDisCharge.CheckMethod = true;
            SingleOverDisCharge.MinProtectRecovery = 2;
            SingleOverDisCharge.MaxProtectRecovery = 3.5;
            SingleOverDisCharge.MinProtectDelay = 1000.0;
            SingleOverDisCharge.MaxProtectDelay = 5000.0;
            FormSettings.Add(SingleOverDisCharge);

            BMSFormConfig1 TotalOverCharge = new BMSFormConfig1();
            TotalOverCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Bounds of 20-65 keep the scaled word at 20000-65000, within 16 bits.
            TotalOverCharge.MinWarnning = 20;
            TotalOverCharge.MaxWarnning = 65;
            TotalOverCharge.MinProtect = 20;
            TotalOverCharge.MaxProtect = 65;
            TotalOverCharge.MinProtectRecovery = 20;
            TotalOverCharge.MaxProtectRecovery = 65;
            TotalOverCharge.MinProtectDelay = 1000.0;
            TotalOverCharge.MaxProtectDelay = 5000.0;
            FormSettings.Add(TotalOverCharge);

            BMSFormConfig1 TotalOverDisCharge = new BMSFormConfig1();
            TotalOverDisCharge.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // Bounds of 15-50 scale to 15000-50000 for the 0xD6 write.
            TotalOverDisCharge.MinWarnning = 15;
            TotalOverDisCharge.MaxWarnning = 50;
            TotalOverDisCharge.MinProtect = 15;
            TotalOverDisCharge.CheckMethod = true;
            TotalOverDisCharge.MaxProtect = 50;
            TotalOverDisCharge.MinProtectRecovery = 15;
            TotalOverDisCharge.MaxProtectRecovery = 50;
            TotalOverDisCharge.MinProtectDelay = 1000.0;
            TotalOverDisCharge.MaxProtectDelay = 5000.0;
            FormSettings.Add(TotalOverDisCharge);
            return FormSettings;
        }
    }
}
