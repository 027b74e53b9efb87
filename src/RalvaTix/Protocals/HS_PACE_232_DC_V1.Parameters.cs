/*
 * Builds the request frames used to write and read protection and configuration parameters on a
 * battery management device over RS-232. Each Set method reads threshold text from a BMS object's
 * FormCfg1, FormCfg2, BmsCfgs or ProtocolSetting and parses it with double.Parse, which throws on
 * text it cannot read. It scales each value to an integer and packs it into a byte payload, with
 * 16-bit values sent high byte first. It then passes the payload, the device address and a command
 * code to GenCommand and returns the frame and code in a SendPack. Each Read method sends a
 * matching code with an empty payload. GenSettingPack and GenFormSetting1 build default setting
 * collections whose order lines up with the indices the setters read.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System.Collections.ObjectModel;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_DC_V1 : RS232Protocal
    {
        /// <summary>
        /// Encodes the single-cell over-charge entry of FormCfg1 as an 8-byte payload under command
        /// 0xD0. The payload holds an enable byte, then the warning, protect and recovery values,
        /// each multiplied by 1000 and split into two bytes, then the delay divided by 100 in one
        /// byte.
        /// </summary>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCMD = 0xD0;
            byte[] buff = new byte[8];
            // Only an enable flag equal to true sends 0x01; any other value sends 0x00.
            buff[0] = (byte)(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].IsEnable == true ? 0x01 : 0x00);

            // Example: a warning value of "4.2" becomes 4200 = 0x1068, so buff[1] is 0x10 and
            // buff[2] is 0x68. The (int) cast truncates toward zero, and bits above the lowest 16
            // are dropped by the split.
            buff[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].WarnningValue) * 1000) >> 8) & 0xFF);

            buff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].WarnningValue) * 1000) & 0xFF);

            buff[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].ProtectValue) * 1000) >> 8) & 0xFF);

            buff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].ProtectValue) * 1000) & 0xFF);

            buff[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);

            buff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].ProtectionRecoveryValue) * 1000) & 0xFF);

            // The delay goes out in steps of 100: 2000 becomes 20. GenFormSetting1's delay bounds
            // of 1000 to 5000 give 10 to 50, and 25600 or more wraps because of the & 0xFF.
            buff[7] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverCharge].ProtectionDelayValue) / 100.0) & 0xFF);

            // GenCommand wraps the payload with the address and code. The framed bytes go to
            // command, cmd keeps the code, and PACKCOMMAND keeps the bare 8-byte payload.
            byte[] data = GenCommand(buff, Instance.Adr, btCMD);
            result.command = data;
            result.cmd = btCMD;
            result.PACKCOMMAND = buff;
            return result;
        }

        /// <summary>
        /// Requests the values written by command 0xD0 from the device at adr. The read code is the
        /// set code plus one and the payload is empty, the pattern every Read method here follows
        /// except ReadInverterProtocal.
        /// </summary>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD1;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Uses the same layout and scaling as 0xD0 but takes its values from the
        /// SingleOverDisCharge entry and sends them under 0xD2. GenFormSetting1 bounds these values
        /// at 2 to 3.5, which become 2000 to 3500 after scaling.
        /// </summary>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD2;
            byte[] commandbuff = new byte[8];
            commandbuff[0] = (byte)(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].IsEnable == true ? 0x01 : 0x00);
            commandbuff[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].WarnningValue) * 1000) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].WarnningValue) * 1000) & 0xFF);
            commandbuff[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].ProtectValue) * 1000) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].ProtectValue) * 1000) & 0xFF);
            commandbuff[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);
            commandbuff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].ProtectionRecoveryValue) * 1000) & 0xFF);
            commandbuff[7] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.SingleOverDisCharge].ProtectionDelayValue) / 100.0) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            result.PACKCOMMAND = commandbuff;
            return result;
        }

        /// <summary>
        /// Reads back the 0xD2 settings with code 0xD3.
        /// </summary>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            SendPack result = new SendPack();

            byte btCmd = 0xD3;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Sends the pack-level over-charge thresholds in the same 8-byte layout under 0xD4. At the
        /// form maximum of 65, a value becomes 65000 = 0xFDE8, close to the 16-bit ceiling of
        /// 65535.
        /// </summary>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD4;
            byte[] commandbuff = new byte[8];
            commandbuff[0] = (byte)(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].IsEnable == true ? 0x01 : 0x00);
            commandbuff[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].WarnningValue) * 1000) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].WarnningValue) * 1000) & 0xFF);
            commandbuff[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].ProtectValue) * 1000) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].ProtectValue) * 1000) & 0xFF);
            commandbuff[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);
            commandbuff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].ProtectionRecoveryValue) * 1000) & 0xFF);
            commandbuff[7] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverCharge].ProtectionDelayValue) / 100.0) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            result.PACKCOMMAND = commandbuff;
            return result;
        }

        /// <summary>
        /// Reads back the 0xD4 settings with code 0xD5.
        /// </summary>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD5;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Sends the pack under-voltage thresholds under 0xD6 in the same 8-byte layout. This
        /// method fills only command and cmd on the result.
        /// </summary>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD6;
            byte[] commandbuff = new byte[8];
            commandbuff[0] = (byte)(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].IsEnable == true ? 0x01 : 0x00);
            commandbuff[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].WarnningValue) * 1000) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].WarnningValue) * 1000) & 0xFF);
            commandbuff[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].ProtectValue) * 1000) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].ProtectValue) * 1000) & 0xFF);
            commandbuff[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);
            commandbuff[6] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].ProtectionRecoveryValue) * 1000) & 0xFF);
            commandbuff[7] = (byte)((int)(double.Parse(Instance.FormCfg1[(int)BMSFormConfig1Keys.TotalOverDisCharge].ProtectionDelayValue) / 100.0) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Reads back the 0xD6 settings with code 0xD7.
        /// </summary>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD7;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Encodes charge over-current from BmsCfgs[0], the position where GenSettingPack places
        /// the charge-current pack, as a 6-byte payload under 0xD8. Unlike the voltage commands,
        /// Configs[0] and Configs[1] are not scaled, only truncated to int and split high byte
        /// first. Configs[2] is divided by 100.
        /// </summary>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD8;
            byte[] commandbuff = new byte[6];
            commandbuff[0] = (byte)(Instance.BmsCfgs[0].IsEnable == true ? 0x01 : 0x00);
            // Example: "150" becomes 150 = 0x0096, sent as 0x00 then 0x96.
            commandbuff[1] = (byte)(((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) & 0xFF);
            commandbuff[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) & 0xFF);
            // The delay entry that GenSettingPack creates with 500 and 10000 gives 5 to 100 after
            // this division; for example, 2000 becomes 20.
            commandbuff[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100.0) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Reads back the 0xD8 settings with code 0xD9.
        /// </summary>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xD9;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Encodes first-stage discharge over-current from BmsCfgs[2], the third pack in
        /// GenSettingPack's order, in the same 6-byte layout as 0xD8 under 0xDA. Configs[3] to
        /// Configs[5] of the same pack go out through 0xE2 and 0xE4, so this one settings pack
        /// spans three commands.
        /// </summary>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xDA;
            byte[] commandbuff = new byte[6];
            //SET_SuperOverCurrentDisEnable
            commandbuff[0] = (byte)(Instance.BmsCfgs[2].IsEnable == true ? 0x01 : 0x00);
            //SET_SuperOverCurrentDisMV
            commandbuff[1] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8) & 0xFF);
            // Takes the low byte of the same value: 300 = 0x012C gives 0x01 in byte 1 and 0x2C
            // here.
            commandbuff[2] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) & 0xFF);
            //SET_OverCurrentDisMV
            commandbuff[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) & 0xFF);
            //SET_OverCurrentDisTime
            commandbuff[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100.0) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Reads back the 0xDA settings with code 0xDB.
        /// </summary>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            SendPack result = new SendPack();

            byte btCmd = 0xDB;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Packs the battery and MOSFET high-temperature limits into one 13-byte payload under
        /// 0xDC. Byte 0 is the battery entry's enable flag, bytes 1 to 6 hold the three battery
        /// values and bytes 7 to 12 the three MOSFET values, each as a 16-bit number sent high byte
        /// first.
        /// </summary>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xDC;
            byte[] commandbuff = new byte[13];
            commandbuff[0] = (byte)(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryHighTemperature].IsEnable == true ? 0x01 : 0x00);
            // Each temperature has 273 added and is multiplied by 10 before splitting: 45 becomes
            // 3180 = 0x0C6C, sent as 0x0C then 0x6C. A setting of -20 gives 2530 = 0x09E2, so
            // negative settings still encode as positive numbers.
            commandbuff[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryHighTemperature].WarnningValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryHighTemperature].WarnningValue) + 273) * 10) & 0xFF);
            commandbuff[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryHighTemperature].ProtectValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryHighTemperature].ProtectValue) + 273) * 10) & 0xFF);
            commandbuff[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryHighTemperature].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryHighTemperature].ProtectionRecoveryValue) + 273) * 10) & 0xFF);
            //DCH
            commandbuff[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETHighTemperature].WarnningValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[8] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETHighTemperature].WarnningValue) + 273) * 10) & 0xFF);
            commandbuff[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETHighTemperature].ProtectValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[10] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETHighTemperature].ProtectValue) + 273) * 10) & 0xFF);
            commandbuff[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETHighTemperature].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[12] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETHighTemperature].ProtectionRecoveryValue) + 273) * 10) & 0xFF);
            // PACKCOMMAND keeps all 13 raw bytes alongside the framed command.
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            result.PACKCOMMAND = commandbuff;
            return result;
        }

        /// <summary>
        /// Reads back the 0xDC settings with code 0xDD.
        /// </summary>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            SendPack result = new SendPack();

            byte btCmd = 0xDD;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Mirrors 0xDC for the low-temperature limits under 0xDE. The battery low entry fills
        /// bytes 0 to 6 and the MOSFET low entry fills bytes 7 to 12, with the same +273 and ×10
        /// encoding: -10 becomes 2630 = 0x0A46.
        /// </summary>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xDE;
            byte[] commandbuff = new byte[13];
            commandbuff[0] = (byte)(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryLowTemperature].IsEnable == true ? 0x01 : 0x00);
            commandbuff[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryLowTemperature].WarnningValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryLowTemperature].WarnningValue) + 273) * 10) & 0xFF);
            commandbuff[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryLowTemperature].ProtectValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryLowTemperature].ProtectValue) + 273) * 10) & 0xFF);
            commandbuff[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryLowTemperature].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.BatteryLowTemperature].ProtectionRecoveryValue) + 273) * 10) & 0xFF);
            //DCH
            commandbuff[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETLowTemperature].WarnningValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[8] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETLowTemperature].WarnningValue) + 273) * 10) & 0xFF);
            commandbuff[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETLowTemperature].ProtectValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[10] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETLowTemperature].ProtectValue) + 273) * 10) & 0xFF);
            commandbuff[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETLowTemperature].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[12] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MOSFETLowTemperature].ProtectionRecoveryValue) + 273) * 10) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            result.PACKCOMMAND = commandbuff;
            return result;
        }

        /// <summary>
        /// Reads back the 0xDE settings with code 0xDF.
        /// </summary>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            SendPack result = new SendPack();

            byte btCmd = 0xDF;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Sends a MOSFET temperature limit as a 7-byte payload under 0xE0, using the usual
        /// temperature encoding. It reads the MosTemperature key of FormCfg2, which is a different
        /// key from the MOSFETHighTemperature entry that fills bytes 7 to 12 of 0xDC.
        /// </summary>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            SendPack result = new SendPack();

            byte btCmd = 0xE0;
            byte[] commandbuff = new byte[7];
            commandbuff[0] = (byte)(Instance.FormCfg2[(int)BMSFormConfig2Keys.MosTemperature].IsEnable == true ? 0x01 : 0x00);
            commandbuff[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MosTemperature].WarnningValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MosTemperature].WarnningValue) + 273) * 10) & 0xFF);
            commandbuff[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MosTemperature].ProtectValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MosTemperature].ProtectValue) + 273) * 10) & 0xFF);
            commandbuff[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MosTemperature].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.MosTemperature].ProtectionRecoveryValue) + 273) * 10) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Reads back the 0xE0 settings with code 0xE1.
        /// </summary>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            SendPack result = new SendPack();

            byte btCmd = 0xE1;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Sends the second discharge over-current stage under 0xE2 as a 3-byte payload with no
        /// enable byte, taking Configs[3] and Configs[4] of BmsCfgs[2].
        /// </summary>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xE2;
            byte[] commandbuff = new byte[3];
            //SET_SubsidiaryOverCurrentDisMV
            commandbuff[0] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8) & 0xFF);
            commandbuff[1] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) & 0xFF);
            //SET_subsidiaryOverCurrentDisTime
            commandbuff[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25.0) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xE3;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Sends the short-circuit delay alone as one byte under 0xE4, taken from Configs[5] of
        /// BmsCfgs[2] in steps of 25. For example, 300 becomes 12, and GenSettingPack's bounds of
        /// 100 to 500 give 4 to 20.
        /// </summary>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xE4;
            byte[] buff = new byte[1] { (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25.0) & 0xFF) };
            byte[] data = GenCommand(buff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Reads back the 0xE4 setting with code 0xE5.
        /// </summary>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xE5;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Packs the ambient limits like 0xDC under 0xE6. AmbientHighTemperature supplies the
        /// enable flag and bytes 1 to 6, and AmbientLowTemperature supplies bytes 7 to 12; the low
        /// entry's IsEnable is not sent.
        /// </summary>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            SendPack result = new SendPack();

            byte btCmd = 0xE6;
            byte[] commandbuff = new byte[13];
            commandbuff[0] = (byte)(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientHighTemperature].IsEnable == true ? 0x01 : 0x00);
            commandbuff[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientHighTemperature].WarnningValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[2] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientHighTemperature].WarnningValue) + 273) * 10) & 0xFF);
            commandbuff[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientHighTemperature].ProtectValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[4] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientHighTemperature].ProtectValue) + 273) * 10) & 0xFF);
            commandbuff[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientHighTemperature].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[6] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientHighTemperature].ProtectionRecoveryValue) + 273) * 10) & 0xFF);
            commandbuff[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientLowTemperature].WarnningValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[8] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientLowTemperature].WarnningValue) + 273) * 10) & 0xFF);
            commandbuff[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientLowTemperature].ProtectValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[10] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientLowTemperature].ProtectValue) + 273) * 10) & 0xFF);
            commandbuff[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientLowTemperature].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
            commandbuff[12] = (byte)((int)((double.Parse(Instance.FormCfg2[(int)BMSFormConfig2Keys.AmbientLowTemperature].ProtectionRecoveryValue) + 273) * 10) & 0xFF);
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Reads back the 0xE6 settings with code 0xE7.
        /// </summary>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xE7;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Sends the inverter protocol selection under 0xEC. In mode 1 the payload is the code of
        /// the chosen CAN protocol, the code of the chosen RS485 protocol, then the mode byte 1.
        /// The stored CanProtocol and RS485Protocol selections must index existing entries in
        /// CANProtocolCodes and RS485ProtocolCodes.
        /// </summary>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xEC;
            byte[] commandbuff = new byte[3];
            if (Instance.ProtocolSetting.Mode == 1)
            {
                commandbuff[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                commandbuff[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                commandbuff[2] = (byte)Instance.ProtocolSetting.Mode;
            }
            else
            {
                // Outside mode 1 both protocol bytes are 0xFF and the mode byte is 0 whatever the
                // mode value was, so a mode of 2 is sent as 0.
                commandbuff[0] = 0xFF;
                commandbuff[1] = 0xFF;
                commandbuff[2] = 0;
            }
            byte[] data = GenCommand(commandbuff, Instance.Adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Reads the protocol setting with code 0xEB, one below the set code 0xEC, the reverse of
        /// the other set/read pairs in this class.
        /// </summary>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            SendPack result = new SendPack();
            byte btCmd = 0xEB;
            byte[] commandbuff = new byte[0];
            byte[] data = GenCommand(commandbuff, adr, btCmd);
            result.command = data;
            result.cmd = btCmd;
            return result;
        }

        /// <summary>
        /// Builds the default setting packs in a fixed order: charge current, battery parameters,
        /// discharge current, balanced sleep voltage. The setters read BmsCfgs[0] and BmsCfgs[2]
        /// and Configs[0] to Configs[5] by position. If BmsCfgs is built from this collection,
        /// inserting or reordering packs or entries here changes which value each command sends.
        /// </summary>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            ObservableCollection<BMSSettingPack> bmsSettingPacks = new ObservableCollection<BMSSettingPack>();
            //充电电流设置
            BMSSettingPack bmsSettingPack1 = new BMSSettingPack();
            // Titles are looked up from the string resources by key, so the display text follows
            // the current resource set.
            bmsSettingPack1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            bmsSettingPack1.IsEnable = true;
            bmsSettingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            bmsSettingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            bmsSettingPack1.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            bmsSettingPacks.Add(bmsSettingPack1);
            //电池参数设置
            BMSSettingPack bmsSettingPack2 = new BMSSettingPack();
            bmsSettingPack2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            bmsSettingPack2.IsEnable = true;
            // CanSetEnable is turned off on this pack and on the balanced-sleep pack, while the
            // charge and discharge packs keep their default. No setter in this class reads
            // BmsCfgs[1] or BmsCfgs[3].
            bmsSettingPack2.CanSetEnable = false;
            bmsSettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            bmsSettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            bmsSettingPack2.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            bmsSettingPacks.Add(bmsSettingPack2);
            //放电电流设置
            BMSSettingPack bmsSettingPack3 = new BMSSettingPack();
            bmsSettingPack3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            bmsSettingPack3.IsEnable = true;
            bmsSettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            bmsSettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            bmsSettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            // The fourth to sixth entries of this pack are sent through 0xE2 and 0xE4 rather than
            // with the first three under 0xDA.
            bmsSettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 500, true));
            bmsSettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            bmsSettingPack3.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true)); 
            bmsSettingPacks.Add(bmsSettingPack3);
            //均衡休眠电压设置
            BMSSettingPack bmsSettingPack4 = new BMSSettingPack();
            bmsSettingPack4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            bmsSettingPack4.IsEnable = true;
            bmsSettingPack4.CanSetEnable = false;
            bmsSettingPack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            bmsSettingPack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            bmsSettingPack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            bmsSettingPack4.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true)); 
            bmsSettingPacks.Add(bmsSettingPack4);

            return bmsSettingPacks;
        }

        /// <summary>
        /// Builds the four voltage form entries in this order: single-cell over-charge, single-cell
        /// under-voltage, total over-charge, total under-voltage, each with min and max bounds for
        /// warning, protect, recovery and delay. The setters read FormCfg1 by BMSFormConfig1Keys,
        /// so when FormCfg1 comes from here this order has to agree with that enum's values.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> bmsFormConfigs = new ObservableCollection<BMSFormConfig1>();
            //单体过压
            BMSFormConfig1 bmsFormConfig1 = new BMSFormConfig1();
            bmsFormConfig1.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            bmsFormConfig1.MinWarnning = 2.5;
            bmsFormConfig1.MaxWarnning = 4.5;

            bmsFormConfig1.MinProtect = 2.5;
            bmsFormConfig1.MaxProtect = 4.5;

            bmsFormConfig1.MinProtectRecovery = 2.5;
            bmsFormConfig1.MaxProtectRecovery = 4.5;

            // Delay bounds of 1000 to 5000 become 10 to 50 once the setters divide by 100, which
            // fits the single delay byte.
            bmsFormConfig1.MinProtectDelay = 1000;
            bmsFormConfig1.MaxProtectDelay = 5000;
            bmsFormConfigs.Add(bmsFormConfig1);
            //单体欠压
            BMSFormConfig1 bmsFormConfig2 = new BMSFormConfig1();
            bmsFormConfig2.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            bmsFormConfig2.MinWarnning = 2;
            bmsFormConfig2.MaxWarnning = 3.5;

            bmsFormConfig2.MinProtect = 2;
            bmsFormConfig2.MaxProtect = 3.5;
            // CheckMethod is set true only on the two under-voltage entries, this one and the
            // total under-voltage entry; the over-voltage entries keep their default.
            bmsFormConfig2.CheckMethod = true;

            bmsFormConfig2.MinProtectRecovery = 2;
            bmsFormConfig2.MaxProtectRecovery = 3.5;

            bmsFormConfig2.MinProtectDelay = 1000;
            bmsFormConfig2.MaxProtectDelay = 5000;
            bmsFormConfigs.Add(bmsFormConfig2);
            //总过压
            BMSFormConfig1 bmsFormConfig3 = new BMSFormConfig1();
            bmsFormConfig3.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // Total bounds of 20 to 65 scale to 20000 to 65000, the largest values any setter in
            // this class fits into two bytes.
            bmsFormConfig3.MinWarnning = 20;
            bmsFormConfig3.MaxWarnning = 65;

            bmsFormConfig3.MinProtect = 20;
            bmsFormConfig3.MaxProtect = 65;

            bmsFormConfig3.MinProtectRecovery = 20;
            bmsFormConfig3.MaxProtectRecovery = 65;

            bmsFormConfig3.MinProtectDelay = 1000;
            bmsFormConfig3.MaxProtectDelay = 5000;
            bmsFormConfigs.Add(bmsFormConfig3);
            //总欠压
            BMSFormConfig1 bmsFormConfig4 = new BMSFormConfig1();
            bmsFormConfig4.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            // Under-voltage total bounds of 15 to 50 scale to 15000 to 50000 when 0xD6 is built.
            bmsFormConfig4.MinWarnning = 15;
            bmsFormConfig4.MaxWarnning = 50;

            bmsFormConfig4.MinProtect = 15;
            bmsFormConfig4.CheckMethod = true;
            bmsFormConfig4.MaxProtect = 50;

            bmsFormConfig4.MinProtectRecovery = 15;
            bmsFormConfig4.MaxProtectRecovery = 50;

            bmsFormConfig4.MinProtectDelay = 1000;
            bmsFormConfig4.MaxProtectDelay = 5000;
            bmsFormConfigs.Add(bmsFormConfig4);
            return bmsFormConfigs;
        }
        
    }
}
