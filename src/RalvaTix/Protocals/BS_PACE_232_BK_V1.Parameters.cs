/*
 * Builds the outgoing RS232 request frames for one battery-management protocol variant. Each Set
 * method reads values typed into the settings model (Instance.FormCfg1, FormCfg2, BmsCfgs,
 * ProtocolSetting), scales them to integers and packs them big-endian into a payload. It then
 * hands that payload, the device address and a command byte to GenCommand. Each Read method sends
 * the same kind of frame with an empty payload, and every method returns a SendPack holding the
 * framed bytes in command and the command byte in cmd. Read codes are one above the matching Set
 * code across 0xD0–0xE7, while the inverter protocol pair uses 0xEC to set and 0xEB to read.
 * GenSettingPack and GenFormSetting1 build the default settings lists, and the Set methods read
 * FormCfg1 and BmsCfgs by position, so their layout has to match the order defined there.
 */
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model.Setting;

namespace RalvaTix.Protocals;

/// <summary>
/// PACE RS232 BK protocol
/// </summary>
public partial class BS_PACE_232_BK_V1 : RS232Protocal
{
    /// <summary>
    /// Set Single Over-Voltage Parameters (命令字:0xd0)
    /// </summary>
    public override SendPack SetSingleOverChargeParameters(Model.BMS Instance)
    {
        // The 0xD0 payload is 8 bytes: an enable flag, then the warning, protection and recovery
        // voltages as 16-bit big-endian values in thousandths, then one delay byte in hundreds of
        // the entered delay.
        var result = new SendPack();
        const byte cmd = 0xD0;
        var buffer = new byte[8];
        
        // 打包数据
        buffer[0] = (byte)(Instance.FormCfg1[0].IsEnable ? 1 : 0);
        // Each voltage string is parsed with double.Parse, multiplied by 1000 and truncated to
        // int, and the high byte goes first. For example, "3.5" gives 3500 = 0x0DAC, so buffer[1]
        // is 0x0D and buffer[2] is 0xAC. Only bits 0–15 survive the masks, so anything above 65535
        // wraps. A string that does not parse throws before any frame is built.
        buffer[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000)) & 0xFF);
        buffer[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000)) & 0xFF);
        buffer[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000)) & 0xFF);
        // The delay is divided by 100 before truncation and masked to one byte, so "2000" becomes
        // 20 (0x14). With the form's 1000–5000 delay bounds the byte stays between 10 and 50,
        // while entries of 25600 or more would wrap past 0xFF.
        buffer[7] = (byte)(((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue) / 100)) & 0xFF);

        // 生成命令
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);

        result.command = commandBytes;
        result.cmd = cmd;
        // PACKCOMMAND keeps the unframed payload next to the framed bytes. Among the Set methods
        // here, only 0xD0, 0xD2, 0xD4, 0xDC and 0xDE assign it.
        result.PACKCOMMAND = buffer;  // 保存原始数据

        return result;
    }


    /// <summary>
    /// Read Single Over-Voltage Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xd1)
    /// </summary>
    public override SendPack ReadSingleOverChargeParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = 0xD1;
        
        // Read requests carry an empty payload, but GenCommand still frames the address and
        // command code. 0xD1 is the Set code 0xD0 plus one.
        var sendProtocol = GenCommand([], adr, cmd);
        result.command = sendProtocol;
        result.cmd = cmd;
        return result;
    }


    /// <summary>
    /// Set Single Over-Discharge Parameters (命令字:0xd2)
    /// </summary>
    public override SendPack SetSingleOverDisChargeParameters(Model.BMS Instance)
    {
        // Uses the same 8-byte layout as 0xD0 but takes its values from FormCfg1[1], the second
        // entry built by GenFormSetting1. That entry has 2.0–3.5 bounds, so each voltage field is
        // at most 3500.
        var result = new SendPack();
        const byte cmd = (0xD2);
        var buffer = new byte[8];
        buffer[0] = (byte)(Instance.FormCfg1[1].IsEnable? 1: 0);
        buffer[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) *1000) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) *1000)) & 0xFF);
        buffer[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000)) & 0xFF);
        buffer[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000)) & 0xFF);
        // The delay byte again counts in hundreds, so "1000" encodes as 10.
        buffer[7] = (byte)(((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) /100)) & 0xFF);
        
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = cmd;
        result.PACKCOMMAND = buffer;
        
        return result;
    }


    /// <summary>
    /// Read Single Over-Discharge Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xd3)
    /// </summary>
    public override SendPack ReadSingleOverDisChargeParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xD3);
        // The empty collection expression gives GenCommand a zero-length payload, so the frame
        // holds only the address and 0xD3.
        var sendProtocol = GenCommand([], adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Total Over-Voltage Parameters (命令字:0xd4)
    /// </summary>
    public override SendPack SetTotalOverChargeParameters(Model.BMS Instance)
    {
        // 0xD4 reuses the 8-byte layout for FormCfg1[2]. That entry's voltage bounds reach 65, and
        // 65 × 1000 = 65000 still fits under the 16-bit ceiling of 65535.
        var result = new SendPack();
        const byte cmd = (0xD4);
        var buffer = new byte[8];
        buffer[0] = (byte)(Instance.FormCfg1[2].IsEnable ? 1 : 0);
        buffer[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000)) & 0xFF);
        buffer[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000)) & 0xFF);
        buffer[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000)) & 0xFF);
        buffer[7] = (byte)(((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue)/ 100)) & 0xFF);

        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = (byte)cmd;
        result.PACKCOMMAND = buffer;
        
        return result;
    }


    /// <summary>
    /// Read Total Over-Voltage Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xd5)
    /// </summary>
    public override SendPack ReadTotalOverChargeParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xD5);
        // The read request for 0xD5 needs only the address; the values come back in the device's
        // reply.
        var sendProtocol = GenCommand([], adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Total Over-Discharge Parameters (命令字:0xd6)
    /// </summary>
    public override SendPack SetTotalOverDisChargeParameters(Model.BMS Instance)
    {
        // 0xD6 packs FormCfg1[3] in the same way, and its 15–50 bounds give field values of
        // 15000–50000. It returns without assigning PACKCOMMAND.
        var result = new SendPack();
        const byte cmd = (0xD6);
        var buffer = new byte[8];
        buffer[0] = (byte)(Instance.FormCfg1[3].IsEnable ? 1 : 0);
        buffer[1] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000)) & 0xFF);
        buffer[3] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000)) & 0xFF);
        buffer[5] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000)) & 0xFF);
        buffer[7] = (byte)(((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue)/ 100)) & 0xFF);
        
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = (byte)cmd;
        
        return result;
    }


    /// <summary>
    /// Read Total Over-Discharge Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xd7)
    /// </summary>
    public override SendPack ReadTotalOverDisChargeParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xD7);
        // Sends 0xD7 with an empty payload to the given address.
        var sendProtocol = GenCommand([], adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Charge Overload Parameters (命令字:0xd8)
    /// </summary>
    public override SendPack SetChargeOverCurrentParameters(Model.BMS Instance)
    {
        // 0xD8 sends a 6-byte payload from BmsCfgs[0]. It holds the enable flag, then Configs[0]
        // and Configs[1] as unscaled 16-bit big-endian integers, then Configs[2] divided by 100 as
        // one byte.
        var result = new SendPack();
        const byte cmd = (0xD8);
        var buffer = new byte[6];
        buffer[0] = (byte)(Instance.BmsCfgs[0].IsEnable ? 1 : 0);
        // The cast to int happens before the shift, so "100" sends 0x00 then 0x64. Any fractional
        // part is dropped, so "100.7" also sends 100.
        buffer[1] = (byte)(((int)double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) >> 8) & 0xFF);
        buffer[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue)) & 0xFF);
        buffer[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) >> 8) & 0xFF);
        buffer[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue)) & 0xFF);
        // "1000" becomes 10. The parsed double is divided before truncation, so "1050" also gives
        // 10.
        buffer[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue)/ 100) & 0xFF);
        
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = (byte)cmd;
        
        return result;
    }


    /// <summary>
    /// Read Charge Overload Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xd9)
    /// </summary>
    public override SendPack ReadChargeOverCurrentParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xD9);
        // The read request for 0xD9 carries only the address.
        var sendProtocol = GenCommand([], adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Discharge Over Current1 Parameters (命令字:0xda)
    /// </summary>
    public override SendPack SetDisChargeOverCurrent1Parameters(Model.BMS Instance)
    {
        // 0xDA uses the same 6-byte layout as 0xD8 but reads Configs 0 to 2 of BmsCfgs[2]. Configs
        // 3 to 5 of that same pack feed 0xE2 and 0xE4.
        var result = new SendPack();
        const byte cmd = (0xDA);
        var buffer = new byte[6];
        buffer[0] = (byte)(Instance.BmsCfgs[2].IsEnable ? 1 : 0);
        buffer[1] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) >> 8) & 0xFF);
        buffer[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue)) & 0xFF);
        buffer[3] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) >> 8) & 0xFF);
        buffer[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue)) & 0xFF);
        // By operator precedence this truncates first, then divides as integers, then masks, so
        // (int)1050 / 100 = 10. For non-negative input this matches the double division used by
        // 0xD8.
        buffer[5] = (byte)((int)double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100 & 0xFF);
        
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = (byte)cmd;
        
        return result;
    }
    /// <summary>
    /// Read Discharge Over Current1 Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xdb)
    /// </summary>
    public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xDB);
        // Sends 0xDB with an empty payload.
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Battery High Temperature Parameters (命令字:0xdc)
    /// </summary>
    public override SendPack SetBatteryHighTemperatureParameters(Model.BMS Instance)
    {
        // 0xDC sends 13 bytes: one enable flag from FormCfg2[0], then three 16-bit temperatures
        // from FormCfg2[0] followed by three from FormCfg2[2]. There is no delay byte, and the
        // enable state of FormCfg2[2] is not sent.
        var result = new SendPack();
        const byte cmd = (0xDC);
        var buffer = new byte[13];
        buffer[0] = (byte)(Instance.FormCfg2[0].IsEnable ? 1 : 0);
        // Temperatures are offset by 273 and scaled by 10 before truncation. So "45" becomes 3180
        // = 0x0C6C and "-20" becomes 2530 = 0x09E2. The offset keeps ordinary sub-zero entries
        // positive; only inputs below -273 give a negative int, whose masked bytes then wrap.
        buffer[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].WarnningValue) + 273) * 10)) & 0xFF);
        buffer[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectValue) + 273) * 10)) & 0xFF);
        buffer[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue) + 273) * 10)) & 0xFF);
        // The second half of the payload switches to FormCfg2[2]. The order of the FormCfg2
        // entries therefore decides which pair of threshold sets shares this command.
        buffer[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10) >> 8) & 0xFF);
        buffer[8] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].WarnningValue) + 273) * 10)) & 0xFF);
        buffer[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10) >> 8) & 0xFF);
        buffer[10] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectValue) + 273) * 10)) & 0xFF);
        buffer[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
        buffer[12] = (byte)(((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue) + 273) * 10)) & 0xFF);
       
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = cmd;
        result.PACKCOMMAND = buffer;
        
        return result;
    }
    
    /// <summary>
    /// Read Battery High Temperature Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xdd)
    /// </summary>
    public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xDD);
        // Sends 0xDD with an empty payload.
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Battery Low Temperature Parameters (命令字:0xde)
    /// </summary>
    public override SendPack SetBatteryLowTemperatureParameters(Model.BMS Instance)
    {
        // 0xDE mirrors 0xDC, with the enable flag and first three values from FormCfg2[1].
        var result = new SendPack();
        const byte cmd = (0xDE);
        var buffer = new byte[13];
        buffer[0] = (byte)(Instance.FormCfg2[1].IsEnable ? 1 : 0);
        buffer[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].WarnningValue) + 273) * 10)) & 0xFF);
        buffer[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectValue) + 273) * 10)) & 0xFF);
        buffer[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue) + 273) * 10)) & 0xFF);
        // From byte 7 on, the values come from FormCfg2[3], using the same +273 × 10 encoding.
        buffer[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10) >> 8) & 0xFF);
        buffer[8] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].WarnningValue) + 273) * 10)) & 0xFF);
        buffer[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10) >> 8) & 0xFF);
        buffer[10] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectValue) + 273) * 10)) & 0xFF);
        buffer[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
        buffer[12] = (byte)(((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue) + 273) * 10)) & 0xFF);
       
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = cmd;
        result.PACKCOMMAND = buffer;
        
        return result;
    }


    /// <summary>
    /// Read Battery Low Temperature Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xdf)
    /// </summary>
    public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xDF);
        // Sends 0xDF with an empty payload.
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set MOSFET High Temperature Parameters (命令字:0xe0)
    /// </summary>
    public override SendPack SetMOSFETHighTemperatureParameters(Model.BMS Instance)
    {
        // 0xE0 carries one set only: an enable flag plus three 16-bit temperatures from
        // FormCfg2[4], 7 bytes in all, using the same +273 × 10 encoding.
        var result = new SendPack();
        const byte cmd = (0xE0);
        var buffer = new byte[7];
        buffer[0] = (byte)(Instance.FormCfg2[4].IsEnable ? 1 : 0);
        buffer[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].WarnningValue) + 273) * 10)) & 0xFF);
        buffer[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectValue) + 273) * 10)) & 0xFF);
        buffer[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue) + 273) * 10)) & 0xFF);
       
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = cmd;
        
        return result;
    }


    /// <summary>
    /// Read MOSFET High Temperature Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xe1)
    /// </summary>
    public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xE1);
        // Sends 0xE1 with an empty payload.
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Discharge Over Current2 Parameters (命令字:0xe2)
    /// </summary>
    public override SendPack SetDisChargeOverCurrent2Parameters(Model.BMS Instance)
    {
        // 0xE2 has no enable flag. Configs[3] of BmsCfgs[2] goes out as a 16-bit integer and
        // Configs[4] as one byte in units of 25, so "200" sends 8.
        var result = new SendPack();
        const byte cmd = (0xE2);
        var buffer = new byte[3];
        buffer[0] = (byte)(((int)double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue) >> 8) & 0xFF);
        buffer[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) & 0xFF);
        // The division by 25 is done on the double before truncation, so "210" also sends 8.
        // Values of 6400 or more give 256 or above and wrap past the byte mask.
        buffer[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue)/25) & 0xFF);
        
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = (byte)cmd;
        
        return result;
    }


    /// <summary>
    /// Read Discharge Over Current2 Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xe3)
    /// </summary>
    public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xE3);
        // Sends 0xE3 with an empty payload.
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Short Circuit Delay Time Parameters (命令字:0xe4)
    /// </summary>
    public override SendPack SetShortCircuitDelayParameters(Model.BMS Instance)
    {
        var result = new SendPack();
        const byte cmd = (0xE4);
        // The 0xE4 payload is a single byte: Configs[5] of BmsCfgs[2] divided by 25, so "300"
        // encodes as 12.
        var buffer = new byte[]
        {
            (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue)/25) & 0xFF),
        };
        
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = (byte)cmd;
        
        return result;
    }


    /// <summary>
    /// Read Short Circuit Delay Time Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xe5)
    /// </summary>
    public override SendPack ReadShortCircuitDelayParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xE5);
        // Sends 0xE5 with an empty payload.
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Ambient Temperature Parameters (命令字:0xe6)
    /// </summary>
    public override SendPack SetAmbientTemperatureParameters(Model.BMS Instance)
    {
        // 0xE6 packs 13 bytes like 0xDC, but the enable flag and first three values come from
        // FormCfg2[6].
        var result = new SendPack();
        const byte cmd = (0xE6);
        var buffer = new byte[13];
        buffer[0] = (byte)(Instance.FormCfg2[6].IsEnable ? 1 : 0);
        buffer[1] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10) >> 8) & 0xFF);
        buffer[2] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].WarnningValue) + 273) * 10)) & 0xFF);
        buffer[3] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10) >> 8) & 0xFF);
        buffer[4] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectValue) + 273) * 10)) & 0xFF);
        buffer[5] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
        buffer[6] = (byte)(((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue) + 273) * 10)) & 0xFF);
        // Bytes 7–12 come from FormCfg2[5]; that entry's own enable flag is not part of the frame.
        buffer[7] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10) >> 8) & 0xFF);
        buffer[8] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].WarnningValue) + 273) * 10)) & 0xFF);
        buffer[9] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10) >> 8) & 0xFF);
        buffer[10] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectValue) + 273) * 10)) & 0xFF);
        buffer[11] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10) >> 8) & 0xFF);
        buffer[12] = (byte)(((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue) + 273) * 10)) & 0xFF);
       
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = cmd;
        
        return result;
    }
    /// <summary>
    /// Read Ambient Temperature Parameters (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xe7)
    /// </summary>
    public override SendPack ReadAmbientTemperatureParameters(byte adr)
    {
        var result = new SendPack();
        const byte cmd = (0xE7);
        // 0xE7 is the last read code in the pattern where each Set code plus one gives its Read
        // code.
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Set Inverter Protocol  (Modbus, Canbus, Mode) (命令字:0xEC)
    /// </summary>
    public override SendPack SetInverterProtocal(Model.BMS Instance)
    {
        var result = new SendPack();
        const byte cmd = (0xEC);
        // The 0xEC payload is three bytes: CAN protocol code, RS485 protocol code and mode.
        var buffer = new byte[3];
        // Only mode 1 looks up the selected CAN and RS485 entries in CANProtocolCodes and
        // RS485ProtocolCodes and sends their Code bytes with the mode. Any other mode value is
        // replaced by the fixed pattern 0xFF, 0xFF, 0x00, so a mode of 2 is sent as 0.
        if (Instance.ProtocolSetting.Mode == 1) {
            buffer [0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
            buffer[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
            buffer[2] = (byte)Instance.ProtocolSetting.Mode;
        }
        else {
            buffer[0] = (byte)0xFF;
            buffer[1] = (byte)0xFF;
            buffer[2] = (byte)0x00;;
        }
        var commandBytes = GenCommand(buffer, Instance.Adr, cmd);
        
        result.command = commandBytes;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Read Inverter Protocol (DATA FIELD 主机发送帧数据域长度为 0. 命令字:0xEB)
    /// </summary>
    public override SendPack ReadInverterProtocal(byte adr)
    {
        var result = new SendPack();
        // The read code 0xEB is one below the set code 0xEC, which breaks the +1 pattern used for
        // 0xD0–0xE7. The two constants cannot be derived from each other.
        const byte cmd = (0xEB);
        var sendProtocol = GenCommand([], (byte)adr, cmd);
        result.command = sendProtocol;
        result.cmd = (byte)cmd;
        return result;
    }


    /// <summary>
    /// Builds a fresh collection of four setting packs on each call: charge current, battery
    /// parameters, discharge current, then balancing and sleep. The charge and discharge Set
    /// methods read BmsCfgs[0] and BmsCfgs[2] by position. When BmsCfgs follows this list,
    /// inserting or moving a pack or config changes which value gets encoded.
    /// </summary>
    public override
        System.Collections.ObjectModel.ObservableCollection<BMSSettingPack>
        GenSettingPack()
    {
        var result =
            new System.Collections.ObjectModel.ObservableCollection<BMSSettingPack>();

        var pack1 =
            new BMSSettingPack();

        // Titles and labels come from ResourceManager keys, so the text follows the loaded
        // resources. The encoders depend only on each config's position in Configs.
        pack1.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
        pack1.IsEnable = true;
        
        // In pack 1, warning (Configs[0]) and protect (Configs[1]) become the two 16-bit fields of
        // 0xD8, and the delay (Configs[2]) becomes its hundreds byte. The fourth entry is not read
        // by any method in this file.
        pack1.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"),
                0, 1, 300, true));

        pack1.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"),
                0, 1, 300, true));

        pack1.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"),
                0, 500, 10000, true));

        pack1.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnningRec"),
                0, 1, 300, true));

        result.Add(pack1);

        var pack2 =
            new BMSSettingPack();

        pack2.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
        pack2.IsEnable = true;
        // CanSetEnable is false for this pack and for pack4. None of the encoders in this file
        // read pack2 or pack4.
        pack2.CanSetEnable = false;

        pack2.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"),
                0, 20, 65));
        pack2.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0,
                500, 5000, true));

        pack2.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"),
                0,
                0, 100, true));

        result.Add(pack2);

        var pack3 =
            new BMSSettingPack();

        pack3.Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
        pack3.IsEnable = true;


        // Pack 3's order maps onto three commands: Configs[0]–[2] feed 0xDA, Configs[3]–[4] feed
        // 0xE2, and Configs[5] feeds 0xE4. Configs[6] is not read here.
        pack3.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"),
                0, 1, 300, true));

        pack3.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"),
                0, 1, 300, true));

        pack3.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"),
                0, 500, 10000, true));

        pack3.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"),
                0, 5, 500, true));

        pack3.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"),
                0, 100, 2000, true));

        pack3.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"),
                0,
                100, 500, true));

        pack3.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnningRec"),
                0,
                1, 300, true));

        result.Add(pack3);

        var pack4 =
            new BMSSettingPack();

        pack4.Title =
            Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
        pack4.IsEnable = true;
        pack4.CanSetEnable = false;

        // Unlike the other entries, the two voltage settings in this pack pass fractional numbers
        // and omit the trailing true argument.
        pack4.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey(
                    "ParaConfig_BalancedStartUpVoltage"), 0, 3.300, 4.500));

        pack4.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey(
                    "ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));

        pack4.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0,
                2.000, 4.000));

        pack4.Configs
            .Add(new Model.Monitoring.BMSConfig(
                Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0,
                1, 120, true));

        result.Add(pack4);


        return result;
    }

    /// <summary>
    /// Builds four form entries in the order the Set methods index FormCfg1: [0] for 0xD0, [1] for
    /// 0xD2, [2] for 0xD4 and [3] for 0xD6. This holds when FormCfg1 is populated from this list.
    /// </summary>
    public override
        System.Collections.ObjectModel.ObservableCollection<BMSFormConfig1>
        GenFormSetting1()
    {
        var results =
            new System.Collections.ObjectModel.ObservableCollection<BMSFormConfig1>();


        // Single-cell bounds of 2.5–4.5 encode to 2500–4500 after the ×1000 scaling, well inside
        // 16 bits. The delay bounds of 1000–5000 encode to bytes 10–50.
        results.Add(new BMSFormConfig1
        {
            Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge"),
            MinWarnning = 2.5,
            MaxWarnning = 4.5,
            MinProtect = 2.5,
            MaxProtect = 4.5,

            MinProtectRecovery =
                2.5,
            MaxProtectRecovery = 4.5,
            MinProtectDelay = 1000,
            MaxProtectDelay = 5000,
        });

        // CheckMethod is set only on the two discharge entries. With 2.000–3.500 bounds, the
        // encoded fields span 2000–3500.
        results.Add(new BMSFormConfig1
        {
            Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge"),
            MinWarnning = 2.000,
            MaxWarnning = 3.500,
            MinProtect = 2.000,
            MaxProtect = 3.500,
            CheckMethod = true,

            MinProtectRecovery = 2.000,
            MaxProtectRecovery = 3.500,
            MinProtectDelay = 1000,
            MaxProtectDelay = 5000,
        });

        // The total entries use bounds of 20–65 and 15–50, so after ×1000 scaling the largest
        // field is 65000, just under the 65535 limit. Raising MaxWarnning, MaxProtect or
        // MaxProtectRecovery above 65.535 would let an accepted value wrap when encoded.
        results.Add(new BMSFormConfig1
        {
            Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge"),
            MinWarnning = 20,
            MaxWarnning = 65,
            MinProtect = 20,
            MaxProtect = 65,

            MinProtectRecovery =
                20,
            MaxProtectRecovery = 65,
            MinProtectDelay = 1000,
            MaxProtectDelay = 5000,
        });

        // This entry feeds 0xD6, whose frame is built the same way as 0xD4 from FormCfg1[3].
        results.Add(new BMSFormConfig1
        {
            Title = Model.ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge"),
            MinWarnning = 15,
            MaxWarnning = 50,
            MinProtect = 15,
            MaxProtect = 50,
            CheckMethod = true,

            MinProtectRecovery = 15,
            MaxProtectRecovery = 50,
            MinProtectDelay = 1000,
            MaxProtectDelay = 5000,
        });


        return results;
    }
    
    
    
}
