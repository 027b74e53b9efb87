/*
 * Implements one RS-232 battery-management protocol: it builds request frames, reassembles
 * ASCII-hex reply frames from the serial port, and turns status bytes into localized text. Most
 * request builders take a ControlCode byte, pack numeric values big-endian, and pass payload,
 * address and code to GenCommand, returning a SendPack that the caller later writes with
 * SendMessage. SendMessage empties the shared _surplusByte buffer before writing, and
 * DataReceive_Method appends each incoming chunk to it until a complete, checked frame is present.
 * It then decodes the info field and broadcasts a RecivePack through the MvvmLight messenger under
 * the "RegisterCMD" token. Several builders also overwrite the shared PACKCOMMAND field, which
 * keeps the last value written until another builder replaces it.
 */
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text;

namespace RalvaTix.Protocals
{
    /// <summary> 
    /// 数据协议232-v11FFFF版
    /// ~21 52 00 46 46 30 30 30 44 35 34 32 30 30 30 30 30 30 30 30 30 45 39 39 32 30 30 33 41 32 32 30 30 30 30 34 36 41 7C 31 32 35 30 30 7C 36 38 48 7C FC 17 71 17 71 17 71 1B 58 0F 6E 0B B8 0F 6E 0C E4 0F 3C 0F 3C 0D AC 0B 80 0C 1C 0C 1C 0E 10 0D AC 0F FA 0F FA 10 68 0F 6E 0E F8 0E 10 0C 80 0F 3C 0D 48 0E 86 0F 6E 0E 10 0E 10 0F 3C 0E F8 0E F8 FF FF FF FF FF FF 00 00 00 00 FF FF 00 01 FF FF FF FF FF FF C7 11 71 01 71 01 88 01 04 95 33 06 05 53 C8 10 00 00 00 00 00 00 00 00 00 00 01 28 00 00 00 00 00 00 00 15 70
    /// </summary> 
    public partial class HS_PC_232_BP_YY_V11FFFF : RS232Protocal
    {
        #region 变量


        /// <summary>
        /// ~21 52 00 46 46 30 30 30 44 35 34 32 30 30
        /// 30 30 30 30 30 30 30 30 45 39 39 32 30 30 33 41 32   
        /// 32 30 30 30 30 34 36 41 
        /// 7C 31 32 35 30 30 7C 36 38 48                                                                  
        /// FC 17 71 17 71 17 71 1B 58 0F 6E 0B B8 0F 6E 0C E4 0F 3C 0F 3C 0D AC 0B 80 0C 1C 0C 1C 0E 10 0D AC 0F FA 0F FA 10 68 0F 6E 0E F8 0E 10 0C 80 0F 3C 0D 48 0E 86   
        /// 0F 6E 0E 10 0E 10 0F 3C 0E F8 0E F8 FF FF
        /// FF FF FF FF 00 00 00 00 FF FF 00 01 FF FF FF FF FF FF 
        /// C7 11 71 01 71 01 88                                                                             
        /// 01 04 95 33 
        /// 06 05 53 C8 10 
        /// 00 00 00 00 00 00 00 00 00 00 01 28 
        /// 00 00 00 00 00 00 00 00 15 70 
        /// </summary>
        private bool isFF = false;
        /// <summary>
        /// Battery model handed to the constructor and kept for the life of this protocol object.
        /// </summary>
        private BMS BMSInstance;
        /// <summary>
        /// Receive accumulator. Each DataReceived chunk is appended to it, and SendMessage replaces
        /// it with an empty array before every write, so a reply is assembled from the bytes that
        /// arrive after the request went out.
        /// </summary>
        public byte[] _surplusByte = new byte[1024];
        List<RecivePack> recivePacks = new List<RecivePack>();
        private int pack = 0;

        #region  状态常量
        //命令常量
        private byte PACKCOMMAND = 0x01;//单pack
        #endregion

        #endregion

        #region 实例化对象

        /// <summary>
        /// 构造函数
        /// </summary>
        public HS_PC_232_BP_YY_V11FFFF(BMS bms)
        {
            // The three identifiers below are fixed values set once per instance here.
            BMSInstance = bms;
            ProtocolSerial = 5;
            ProtocolVersion = 17;
            CustomSerial = 65535;
        }

        #endregion

        #region 状态解析
        /// <summary>
        /// 获取保护
        /// </summary>
        /// <param name="status1"></param>
        /// <param name="status2"></param>
        /// <param name="status3">/</param> 
        /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Builds a comma-separated list of localized protection names, testing status1 bits
            // from 0x80 down to 0x01 and then status2 bits 0x40 to 0x01, so names always appear in
            // that fixed order.
            string str = "";
            if ((status1 & 0x80) == 0x80)
                str += $"{ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage")},";
            if ((status1 & 0x40) == 0x40)
            {
                // Bit 0x40 is shared. When status3 is present with bit 0x10 set, it reads as a
                // reversed charger; otherwise, including a null status3, it reads as short-circuit
                // protection. For a null status3 the lifted & yields null, so the null check alone
                // decides that case.
                if (status3 != null && (status3 & 0x10) == 0x10)
                    str += $"{ResourceManager.Current.GetStringResourceByKey("ChargerInversed")},";
                else
                    str += $"{ResourceManager.Current.GetStringResourceByKey("SCP")},";
            }
            if ((status1 & 0x20) == 0x20)
                str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOCP")},";
            if ((status1 & 0x10) == 0x10)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOCP")},";
            if ((status1 & 0x08) == 0x08)
                str += $"{ResourceManager.Current.GetStringResourceByKey("PackUVP")},";
            if ((status1 & 0x04) == 0x04)
                str += $"{ResourceManager.Current.GetStringResourceByKey("PackOVP")},";
            if ((status1 & 0x02) == 0x02)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CellUVP")},";
            if ((status1 & 0x01) == 0x01)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CellOVP")},";
            // status2 bit 0x80 is not tested, so it adds no text.
            if ((status2 & 0x40) == 0x40)
                str += $"{ResourceManager.Current.GetStringResourceByKey("ENVUTP")},";
            if ((status2 & 0x20) == 0x20)
                str += $"{ResourceManager.Current.GetStringResourceByKey("ENVOTP")},";
            if ((status2 & 0x10) == 0x10)
                str += $"{ResourceManager.Current.GetStringResourceByKey("MOSOTP")},";
            if ((status2 & 0x08) == 0x08)
                str += $"{ResourceManager.Current.GetStringResourceByKey("DSGUTP")},";
            if ((status2 & 0x04) == 0x04)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CHGUTP")},";
            if ((status2 & 0x02) == 0x02)
                str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOTP")},";
            if ((status2 & 0x01) == 0x01)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOTP")},";
            // Each name is appended with a trailing comma. Collapsing ",," removes the doubled
            // separator left when a resource lookup yields empty text, and TrimEnd strips the
            // final comma. Example: status1 = 0x21 and status2 = 0 give the DSGOCP text, then a
            // comma, then the CellOVP text.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }
            // With no bit set, or only names that came out empty, the result falls back to the
            // localized "None" text.
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /// <summary>
        /// 获取故障 
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            // Same bit-to-text scheme for a single fault byte, tested from 0x80 downward.
            string str = "";
            if ((status5 & 0x80) == 0x80)
                str += $"{ResourceManager.Current.GetStringResourceByKey("HeaterFault")},";
            if ((status5 & 0x40) == 0x40)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CCBFault")},";
            if ((status5 & 0x20) == 0x20)
                str += $"{ResourceManager.Current.GetStringResourceByKey("SamplingFault")},";
            if ((status5 & 0x10) == 0x10)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CellFault")},";

            // Bit 0x08 has no entry, so a status5 of 0x08 alone yields the "None" text.
            if ((status5 & 0x04) == 0x04)
                str += $"{ResourceManager.Current.GetStringResourceByKey("NTCFault")},";
            if ((status5 & 0x02) == 0x02)
                str += $"{ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")},";
            if ((status5 & 0x01) == 0x01)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")},";
            // Same separator cleanup and "None" fallback as GetProtectStr.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        /// <summary>
        /// 获取报警
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param> 
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Alarm text from two bytes: status8 bits 0x20 to 0x01 (0x80 and 0x40 are not tested),
            // then all eight status9 bits. Example: status8 = 0x04 and status9 = 0x80 give the
            // PackOV text followed by the SOCLOW text.
            string str = "";
            if ((status8 & 0x20) == 0x20)
                str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOC")},";
            if ((status8 & 0x10) == 0x10)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOC")},";
            if ((status8 & 0x08) == 0x08)
                str += $"{ResourceManager.Current.GetStringResourceByKey("PackUV")},";
            if ((status8 & 0x04) == 0x04)
                str += $"{ResourceManager.Current.GetStringResourceByKey("PackOV")},";
            if ((status8 & 0x02) == 0x02)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CellUV")},";
            if ((status8 & 0x01) == 0x01)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CellOV")},";

            if ((status9 & 0x80) == 0x80)
                str += $"{ResourceManager.Current.GetStringResourceByKey("SOCLOW")},";
            if ((status9 & 0x40) == 0x40)
                str += $"{ResourceManager.Current.GetStringResourceByKey("MOSOT")},";
            if ((status9 & 0x20) == 0x20)
                str += $"{ResourceManager.Current.GetStringResourceByKey("ENVUT")},";
            if ((status9 & 0x10) == 0x10)
                str += $"{ResourceManager.Current.GetStringResourceByKey("ENVOT")},";
            if ((status9 & 0x08) == 0x08)
                str += $"{ResourceManager.Current.GetStringResourceByKey("DSGUT")},";
            if ((status9 & 0x04) == 0x04)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CHGUT")},";
            if ((status9 & 0x02) == 0x02)
                str += $"{ResourceManager.Current.GetStringResourceByKey("DSGOT")},";
            if ((status9 & 0x01) == 0x01)
                str += $"{ResourceManager.Current.GetStringResourceByKey("CHGOT")},";
            // Same separator cleanup and "None" fallback as the other two status decoders.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",");
                str = str.TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = ResourceManager.Current.GetStringResourceByKey("None");
            }
            return str;
        }
        #endregion

        #region 公共方法


        /// <summary>
        /// 获取模拟量数据
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetPACKAnalog(byte adr, byte command = 0x01)
        {
            // Writes the chosen sub-command into the shared PACKCOMMAND field and sends it as the
            // single payload byte; the default 0x01 equals the field's initial value. The request
            // is flagged as polling, and the payload byte is also copied into the SendPack's own
            // PACKCOMMAND array.
            SendPack instruction = new SendPack();
            PACKCOMMAND = command;
            byte cmd = (byte)ControlCode.api_BMS_PerformPACKAnalog;
            byte[] bCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            instruction.IsPolling = true;
            instruction.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return instruction;
        }
        /// <summary>
        /// 获取报警数据
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetPACKAlarms(byte adr, byte command = 0x01)
        {
            // Same shape as GetPACKAnalog but with the alarm control code. The class-level
            // PACKCOMMAND keeps this sub-command until another builder overwrites it.
            SendPack instruction = new SendPack();
            PACKCOMMAND = command;
            byte cmd = (byte)ControlCode.api_BMS_GetPackAlarms;
            byte[] bCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            instruction.PACKCOMMAND = new byte[] { PACKCOMMAND };
            instruction.IsPolling = true;
            return instruction;
        }
        /// <summary>
        /// 读取pack数量
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetPACKNum(byte adr)
        {
            // GenCommand receives a zero-length payload here, not null. IsPolling and the
            // SendPack's PACKCOMMAND are left at whatever SendPack defaults to.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_ReadPackNum;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 系统控制指令
        /// </summary>
        /// <param name="category">控制命令类型</param>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack ControlCommand(ControlCategory category, byte adr)
        {
            // The category enum value is cast to a byte and sent as the one payload byte. It is
            // also stored in the shared field and on the SendPack.
            SendPack instruction = new SendPack();
            PACKCOMMAND = (byte)category;
            byte cmd = (byte)ControlCode.api_BMS_Control;
            byte[] bCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            instruction.PACKCOMMAND = new byte[] { PACKCOMMAND };
            return instruction;
        }
        /// <summary>
        /// 充电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl">充电MOSFET控制 true开通</param>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack ChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            // The payload is inverted relative to the flag: MOSCtrl true sends 0, and false sends
            // 1. Only the class field receives the byte; the SendPack's PACKCOMMAND is not set.
            SendPack instruction = new SendPack();
            PACKCOMMAND = (byte)(MOSCtrl == false ? 1 : 0);
            byte cmd = (byte)ControlCode.api_BMS_ChargingMOSFEControl;
            byte[] bCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 放电MOSFET控制
        /// </summary>
        /// <param name="MOSCtrl">放电MOSFET控制 true 开通</param>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack DisChargingMOSFETControl(bool MOSCtrl, byte adr)
        {
            // Same inverted 0/1 encoding as ChargingMOSFETControl, under the discharge control
            // code. Choosing the code before writing the field makes no difference to the frame.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_DisCharingMOSFEControl;
            PACKCOMMAND = (byte)(MOSCtrl == false ? 1 : 0);
            byte[] bCommand = GenCommand(new byte[] { PACKCOMMAND }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 进入休眠
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            // Payload-free command, so the frame carries only address and code.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_Sleep;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 查看单次休眠参数
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack ReadSingleHibernateParameter(byte adr)
        {
            // Payload-free read; the hibernate values come back in the reply that
            // DataReceive_Method broadcasts.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_ReadSingleHibernateParameter;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        /// <summary>
        /// 读取历史记录
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            // The record number goes out as two big-endian bytes. Example: No = 300 (0x012C) gives
            // 0x01, 0x2C. Only the low 16 bits of No survive the byte casts, so 65536 would be
            // sent as 0x00, 0x00.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_ReadHistoryRecord;
            byte[] d = new byte[2];
            d[0] = (byte)(No >> 8);
            d[1] = (byte)(No);
            byte[] bCommand = GenCommand(d, adr, cmd); ;
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 电池包状态参数恢复出厂设置
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack ResetDefault(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_ResetDefault;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        #region 配置操作
        /// <summary>
        /// 设置单次休眠参数
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetSingleHibernateParameter(BMS Instance)
        {
            // Reads items 2 and 3 of configuration group 3 as text. Item 2 is parsed as a double,
            // multiplied by 1000 and truncated to int; for example "3.6" becomes 3600 = 0x0E10,
            // sent as 0x0E, 0x10. Item 3 is sent as a whole number, also as two big-endian bytes.
            // Double.Parse uses the current culture and throws on unparsable text, and nothing
            // here catches that.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetSingleHibernateParameter;
            byte[] sendData = new byte[4];
            sendData[0] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000) >> 8);
            sendData[1] = (byte)(int)(Double.Parse(Instance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            sendData[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue) >> 8);
            sendData[3] = (byte)(int)(Double.Parse(Instance.BmsCfgs[3].Configs[3].NewValue));
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        /// <summary>
        /// 基准参考电压校准
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack CalibrationReferenceVoltage(BMS Instance)
        {
            // SetValue of group 0, item 0 is truncated to int and split into a high byte and then
            // a low byte. For example, 3300 = 0x0CE4 gives 0x0C, 0xE4.
            SendPack instruction = new SendPack();
            byte[] sendData = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[0].SetValue >> 8), (byte)(int)(Instance.SystemCfgs[0].Configs[0].SetValue) };
            byte cmd = (byte)ControlCode.api_BMS_ReferenceVoltageCalibration;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 总电压采集通道校准
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack CalibrationTotalVoltage(BMS Instance)
        {
            // Same two-byte encoding as the reference calibration, taken from item 1 of group 0.
            SendPack instruction = new SendPack();
            byte[] sendData = new byte[2] { (byte)((int)Instance.SystemCfgs[0].Configs[1].SetValue >> 8), (byte)(int)(Instance.SystemCfgs[0].Configs[1].SetValue) };
            byte cmd = (byte)ControlCode.api_BMS_TotalVoltageCalibration;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 充电电流校准
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack CalibrationChargingCurrent(BMS Instance)
        {
            // The cast binds before the division, and the division before the shift, so the value
            // is truncated, divided by 10, then split. Example: 5000 becomes 500 = 0x01F4, sent as
            // 0x01, 0xF4. Integer division drops the last digit, so 5009 also sends 500.
            SendPack instruction = new SendPack();
            byte[] sendData = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[0].SetValue / 10) };
            byte cmd = (byte)ControlCode.api_BMS_ChargingCurrentCalibration;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 电流零点校准
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack CurrentZeroCalibration(BMS Instance)
        {
            // Same divide-by-10 encoding as CalibrationChargingCurrent, using item 1 of group 1.
            SendPack instruction = new SendPack();
            byte[] sendData = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[1].SetValue / 10) };
            byte cmd = (byte)ControlCode.api_BMS_CurrentZeroCalibration;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 放电电流校准
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack CalibrationDisChargingCurrent(BMS Instance)
        {
            // Divide-by-10 encoding again, using item 2 of group 1.
            SendPack instruction = new SendPack();
            byte[] sendData = new byte[2] { (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10 >> 8), (byte)((int)Instance.SystemCfgs[1].Configs[2].SetValue / 10) };
            byte cmd = (byte)ControlCode.api_BMS_CalibrationCalibrationDisChargingCurrent;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 设置电池串数
        /// </summary>
        /// <param name="Instance">对象实例</param>    
        /// <returns></returns>
        public override SendPack SetNumberOfBattery(BMS Instance)
        {
            // A single byte: the string count is truncated to int, and only its low 8 bits go out.
            // For example, 16 becomes 0x10.
            SendPack instruction = new SendPack();
            byte[] sendData = new byte[1] { (byte)(int)(Instance.SystemCfgs[2].Configs[0].SetValue) };
            byte cmd = (byte)ControlCode.api_BMS_SetStringNumber;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 限流参数设置
        /// </summary>
        /// <param name="Instance">对象实例</param>    
        /// <returns></returns>
        public override SendPack SetCurrentLimitParameters(BMS Instance)
        {
            // Two big-endian bytes from group 3, item 0. The command byte is the literal 0xEE
            // rather than a ControlCode member, so it does not follow changes to that enum.
            SendPack instruction = new SendPack();
            byte[] sendData = new byte[2] { (byte)((int)(Instance.SystemCfgs[3].Configs[0].SetValue) >> 8), (byte)(int)(Instance.SystemCfgs[3].Configs[0].SetValue) };
            byte cmd = 0xEE;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        /// <summary>
        /// 设置容量释放百分比
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetCapacityReleasePercentage(BMS Instance)
        {
            SendPack instruction = new SendPack();
            // One byte from group 4; for example, a percentage of 80 goes out as 0x50.
            byte[] sendData = new byte[1] { (byte)(int)(Instance.SystemCfgs[4].Configs[0].SetValue) };
            byte cmd = (byte)ControlCode.api_BMS_CapacityReleasePercentage;
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 设置PACK容量信息指令
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetPACKCapacityInfo(BMS Instance)
        {
            // Three capacities from group 5, each divided by 10 and sent as a big-endian pair,
            // giving six bytes in item order 0, 1, 2. Example: 10000 becomes 1000 = 0x03E8, sent
            // as 0x03, 0xE8.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetPackCapacityInfo;
            byte[] sendData = new byte[6] {
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[0].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[1].SetValue/10),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10 >> 8),
                (byte)((int)Instance.SystemCfgs[5].Configs[2].SetValue/10),
            };
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 获取pack容量信息
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetPACKCapacityInfo(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_GetPackCapacityInfo;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 设置充电次数
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetNumberOfCharges(BMS Instance)
        {
            // Charge count from group 6 as two big-endian bytes; for example, 128 gives 0x00,
            // 0x80.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetChargTimes;
            byte[] sendData = new byte[2] { (byte)((int)(Instance.SystemCfgs[6].Configs[0].SetValue) >> 8), (byte)(int)(Instance.SystemCfgs[6].Configs[0].SetValue) };
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 读取限流参数
        /// </summary>
        /// <param name="adr">设备地址</param>    
        /// <returns></returns>
        public override SendPack ReadCurrentLimitParameters(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_ReadCurrentLimitparameters;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        /// <summary>
        /// 设置全参数及电池告警
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetFullParametersAndBatteryAlarm(BMS Instance)
        {
            // Five payload bytes from configuration group 1. Item 0 is scaled by 1000 into two
            // bytes, item 1 is a whole number in two bytes, and item 2 is a single byte. Unlike
            // the other setters, the whole payload is also stored in the SendPack's PACKCOMMAND.
            // Parse failures throw to the caller.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetFullParametersAndBatteryAlarm;
            byte[] d = new byte[5];
            d[0] = (byte)((int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000) >> 8);
            d[1] = (byte)(int)(Double.Parse(Instance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            d[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue) >> 8);
            d[3] = (byte)(int)Double.Parse(Instance.BmsCfgs[1].Configs[1].NewValue);
            d[4] = (byte)(int)Double.Parse(Instance.BmsCfgs[1].Configs[2].NewValue);
            byte[] bCommand = GenCommand(d, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            instruction.PACKCOMMAND = d;
            return instruction;
        }
        /// <summary>
        /// 读取全参数及电池告警
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack ReadFullParametersAndBatteryAlarm(byte adr)
        {
            // Flagged as polling, like the analog, alarm, version and product-information reads.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_ReadFullParametersAndBatteryAlarm;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            instruction.IsPolling = true;
            return instruction;
        }
        /// <summary>
        /// 获取BMS日期及时间
        /// </summary>
        /// <param name="adr">设备地址</param>
        public override SendPack GetBMSDateTime(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_GetBMSDateTime;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        /// <summary>
        ///  设置BMS日期及时间(写入实时时间)
        /// </summary>
        /// <param name="adr">设备地址</param>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            // Six bytes, one per field: the year as an offset from 2000, then month, day, hour,
            // minute and second. These are plain binary values, not BCD, so 59 minutes is sent as
            // 0x3B.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetBMSDateTime;
            byte[] sendData = new byte[6];
            sendData[0] = (byte)(dateTime.Year - 2000);
            sendData[1] = (byte)(dateTime.Month); sendData[2] = (byte)(dateTime.Day);
            sendData[3] = (byte)(dateTime.Hour); sendData[4] = (byte)(dateTime.Minute); sendData[5] = (byte)(dateTime.Second);
            byte[] bCommand = GenCommand(sendData, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }


        /// <summary>
        /// 清除历史记录
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack ClearHistoryRecord(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_ClearHistoryRecord;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        /// <summary>
        /// 设置均衡参数
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetEqualizationParameters(BMS Instance)
        {
            // Uses items 0 and 1 of configuration group 3; items 2 and 3 of the same group are the
            // ones SetSingleHibernateParameter sends. Item 0 is scaled by 1000 and item 1 is sent
            // as a whole number, each as two big-endian bytes.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetEqualizationParameters;
            byte[] sendData = new byte[4];
            sendData[0] = (byte)((int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000) >> 8);
            sendData[1] = (byte)(int)(Double.Parse(Instance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            sendData[2] = (byte)((int)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue) >> 8);
            sendData[3] = (byte)(int)Double.Parse(Instance.BmsCfgs[3].Configs[1].NewValue);
            byte[] bCommand = GenCommand(sendData, Instance.Adr, cmd); ;
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 获取均衡参数
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetEqualizationParameters(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_GetEqualizationParameters;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd); ;
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }

        /// <summary>
        /// 获取系统软件版本信息
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetSoftwareVersionInformation(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_GetSoftwareVersionInformation;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            instruction.IsPolling = true;
            return instruction;
        }
        /// <summary>
        /// 获取系统产品信息
        /// </summary>
        /// <param name="adr">设备地址</param>
        /// <returns></returns>
        public override SendPack GetProductInformation(byte adr)
        {
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_GetBMSProductInformation;
            byte[] bCommand = GenCommand(new byte[] { }, adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            instruction.IsPolling = true;
            return instruction;
        }

        /// <summary>
        /// 设置系统产品信息
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS Instance)
        {
            // The barcode text from group 7, item 0 is ASCII-encoded into a fixed 20-byte field:
            // shorter text is padded with zero bytes, and longer text is cut at 20. Characters
            // outside ASCII become '?', and a null string makes GetBytes throw.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetBMSProductInformation;
            //产品条码
            string result = Instance.SystemCfgs[7].Configs[0].SetStrValue;
            byte[] info = new byte[20];
            byte[] sourceInfo = Encoding.ASCII.GetBytes(result);
            Array.Copy(sourceInfo, 0, info, 0, Math.Min(sourceInfo.Length, info.Length));
            byte[] bCommand = GenCommand(info, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        /// <summary>
        /// 设置 pack产品信息 
        /// </summary>
        /// <param name="Instance">对象实例</param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            // Same 20-byte padded ASCII field, taken from item 1 of group 7 and sent under the
            // PACK product-information code.
            SendPack instruction = new SendPack();
            byte cmd = (byte)ControlCode.api_BMS_SetPACKProductInformation;
            //产品条码
            string result = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            byte[] info = new byte[20];
            byte[] sourceInfo = Encoding.ASCII.GetBytes(result);
            Array.Copy(sourceInfo, 0, info, 0, Math.Min(sourceInfo.Length, info.Length));
            byte[] bCommand = GenCommand(info, Instance.Adr, cmd);
            instruction.command = bCommand;
            instruction.cmd = cmd;
            return instruction;
        }
        #endregion

        #region 串口操作
        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="serialPort"> 串口名称</param>
        /// <param name="baudRate"> 波特率</param>
        /// <returns></returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 when the port opened and -2 when any step threw; the initial -1 is
            // replaced on both paths.
            int returnData = -1;
            try
            {
                // The requested name and baud rate are recorded in the base properties even if
                // opening later fails.
                this.SerialPort = serialPort;
                this.BaudRate = baudRate;

                // A port that already exists is reused, with the new port name applied to it.
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);//串口名称设置
                }
                else if (!_SerialPort.IsOpen)
                {
                    _SerialPort.PortName = SerialPort;
                }
                // Framing is fixed at 8 data bits, no parity and one stop bit; only the baud rate
                // is configurable.
                _SerialPort.BaudRate = this.BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The handler is removed before it is added, so it runs once per event even when
                // Connect is called again on the same port.
                _SerialPort.DataReceived -= DataReceive_Method;
                _SerialPort.DataReceived += DataReceive_Method;
                // Opening a port that is already open throws InvalidOperationException, which is
                // caught and reported as -2. IsConnect is set only after Open returns.
                _SerialPort.Open();
                IsConnect = true;
                returnData = 0;
            }
            catch (Exception)
            {
                returnData = -2;
            }
            return returnData;
        }
        /// <summary>
        /// Runs on each DataReceived event. A reply frame starts with 0x7E, followed by hex
        /// characters with a four-character length field at offsets 9–12, and ends with five
        /// trailing characters, the last being 0x0D. Until a frame passes every check, the handler
        /// returns early, and the bytes stay in _surplusByte for the next event to complete.
        /// </summary>
        private void DataReceive_Method(object sender, SerialDataReceivedEventArgs e)
        {
            // Any exception, such as a length field that is not valid hex, is swallowed. The
            // accumulator keeps its bytes, so the next event retries from them.
            try
            {
                // Read asks for at most 1024 bytes, so only the start of this array is ever
                // filled. Anything beyond that count waits for the next event.
                byte[] readBuffer = new byte[4098];//保证接收到数据的完整性                
                var rLen = _SerialPort.Read(readBuffer, 0, 1024);
                if (rLen < 1)
                    return;
                byte[] ReadyBuffer = new byte[rLen];
                Array.Copy(readBuffer, 0, ReadyBuffer, 0, rLen);
                //合并缓冲区数据
                var tempByte = new byte[_surplusByte.Length];
                // Grows the accumulator to its old length plus the new chunk and appends the chunk
                // after the existing bytes. For example, 30 buffered bytes plus 20 new ones give
                // 50.
                Array.Copy(_surplusByte, 0, tempByte, 0, _surplusByte.Length);
                _surplusByte = new byte[ReadyBuffer.Length + _surplusByte.Length]; ;//重定义surPlusByte长度   
                Array.Copy(tempByte, 0, _surplusByte, 0, tempByte.Length);
                Array.Copy(ReadyBuffer, 0, _surplusByte, tempByte.Length, ReadyBuffer.Length);
                //若小于18个字节则过滤掉
                if (_surplusByte.Length < 18)
                {
                    // Fewer than 18 bytes cannot hold the 13-character header and 5-character
                    // tail, and the length field at offsets 9–12 may not be readable yet.
                    return;
                }
                // The four ASCII hex characters form one 16-bit field. Its low 12 bits are the
                // info length in characters, and its top nibble is a check over the three length
                // nibbles.
                ushort lenCkSum = ushort.Parse(Encoding.ASCII.GetString(_surplusByte, 9, 4), NumberStyles.HexNumber);
                byte SUM = (byte)(lenCkSum >> 12);
                // The check nibble is the two's complement, modulo 16, of the sum of the length
                // nibbles. Example: length 0x012 gives 1+2+0 = 3; 0xFF ^ 3 = 0xFC; +1 = 0xFD; &
                // 0xF = 0xD, so the field reads "D012". Addition binds tighter than &, so the mask
                // applies after the +1.
                byte lenCkc = (byte)((0xFF ^ (((lenCkSum & 0xF) + ((lenCkSum & 0xF0) >> 4) + ((lenCkSum & 0xF00) >> 8)) % 0x10)) + 0x01 & 0xF);
                //校验长度 字节
                if (SUM != lenCkc)
                {
                    return;//长度和效验和不对---过滤本次返回值---继续获取
                }
                // Expected frame size is the info characters plus the 18 fixed characters; for
                // example, 0x012 gives 36 bytes. Fewer buffered bytes means the reply is still
                // arriving.
                int Lenth = (lenCkSum & 0xFFF) + 18;
                if (_surplusByte.Length < Lenth)
                {
                    return;//未完全接收
                }
                // The first buffered byte must be 0x7E, and the last buffered byte must be 0x0D.
                if (_surplusByte[0] != 0x7E || _surplusByte[_surplusByte.Length - 1] != 0x0D)
                {
                    return;
                }
                // ChkResponseData decides whether the frame is accepted. A false result leaves the
                // accumulator unchanged.
                if (!ChkResponseData(_surplusByte))
                {
                    return;
                }
                //获取上发命令
                var cmd = new byte[_surplusByte.Length];
                // Decoding works on copies of the accumulated bytes. The accumulator itself is not
                // cleared here and keeps its contents until the next SendMessage.
                Array.Copy(_surplusByte, 0, cmd, 0, _surplusByte.Length);
                var recivePack = new RecivePack((byte)0x00, new byte[1]);
                #region 处理收到指令
                var temp = new byte[cmd.Length];
                cmd.CopyTo(temp, 0);
                // The 0x7E check above guarantees temp[0] is nonzero, so every frame that reaches
                // this point is decoded.
                if (temp.Length != 0 && temp[0] != 0x00)
                {
                    // RTN comes from characters 3–4 and CID2 from characters 7–8, each as two hex
                    // digits. They are stored in adr and num as they stand.
                    byte RTN = byte.Parse(Encoding.ASCII.GetString(temp, 3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte CID2 = byte.Parse(Encoding.ASCII.GetString(temp, 7, 2), System.Globalization.NumberStyles.HexNumber);
                    // leninfo re-reads the same four characters as lenCkSum. So len holds the full
                    // field including the check nibble, while InfoLen holds only the 12-bit
                    // character count; for example, "D012" gives 0xD012 and 18.
                    ushort leninfo = ushort.Parse(Encoding.ASCII.GetString(temp, 9, 4), System.Globalization.NumberStyles.HexNumber);
                    int len = lenCkSum & 0xfff;
                    recivePack.adr = RTN;
                    recivePack.num = CID2;
                    recivePack.len = leninfo;
                    recivePack.InfoLen = len;
                    byte[] bytes = new byte[1024];
                    // The info field is everything between the 13-character header and the
                    // 5-character tail. Each pair of hex characters becomes one byte, so 18
                    // characters give 9 bytes, and an odd count drops the last character.
                    var hex = Encoding.ASCII.GetString(temp, 13, temp.Length - 18);
                    bytes = new byte[hex.Length / 2];
                    for (int k = 0; k < hex.Length / 2; k++)
                    {
                        try
                        {
                            // A pair that is not valid hex leaves that byte as 0, and decoding
                            // continues with the next pair.
                            bytes[k] = byte.Parse(hex.Substring(2 * k, 2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch { }
                    }
                    recivePack.Bytes = bytes;

                }
                #endregion
                #region 发送消息 
                // InfoLen was set from a 12-bit mask, so it is never negative here. The pack goes
                // through MvvmLight's default messenger to recipients registered for RecivePack
                // with the "RegisterCMD" token.
                if (recivePack.InfoLen >= 0)
                    Messenger.Default.Send(recivePack, "RegisterCMD");
                #endregion
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        public override int DisConnect()
        {
            // Returns 0 when the port was closed or was not open, and -2 if Close threw. IsConnect
            // is cleared only when an open port was actually closed.
            int returnData = -1;
            try
            {
                if (_SerialPort != null)
                    if (_SerialPort.IsOpen == true)
                    {
                        _SerialPort.Close();
                        IsConnect = false;
                    }
                returnData = 0;
            }
            catch (Exception)
            {
                returnData = -2;
            }
            // The port reference is dropped on every path, including after a failed Close, so the
            // next Connect creates a new SerialPort.
            _SerialPort = null;
            return returnData;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="message">报文</param>
        /// <returns></returns>
        public override int SendMessage(byte[] message)
        {
            // Returns 0 after a write, -1 when no port is open, and -2 when Write or anything
            // before it throws.
            int returnData = -1;

            try
            {
                // Clearing the accumulator before writing discards any leftover or partial frame,
                // so the reply to this message is assembled from scratch. The clearing happens
                // even when the port is closed and nothing is written.
                _surplusByte = new byte[0];
                if (_SerialPort != null && _SerialPort.IsOpen == true)
                {
                    _SerialPort.Write(message, 0, message.Length);
                    returnData = 0;
                }
                else
                {
                    returnData = -1;
                }

            }
            catch (Exception)
            {
                returnData = -2;
            }
            return returnData;

        }
        #endregion

        #endregion

    }


}
