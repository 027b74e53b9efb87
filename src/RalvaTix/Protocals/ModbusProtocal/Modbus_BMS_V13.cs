using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Modbus.Device;
using RalvaTix.Abstract;
using RalvaTix.Common.Enums;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using CommonServiceLocator;


namespace RalvaTix.Protocals.ModbusProtocal
{
    /// <summary>
    /// Modbus RTU protocol for this BMS. Register map used here: 0–36 live data, 59 hibernate,
    /// 60–112 protection parameters, 150–179 three 20-character ASCII text fields.
    /// </summary>
    public  class Modbus_BMS_V13 : _ModbusProtocal
    {

        private Model.BMS BMSInstance;
        ModbusSerialMaster master;
        /// <summary>
        /// Fixes the protocol identity: serial 1, version 19, custom serial 0.
        /// </summary>
        public Modbus_BMS_V13(Model.BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 1;
            ProtocolVersion = 19;
            CustomSerial = 0;
        }
        /// <summary>
        /// Turns the UI features for this protocol on or off. Pages and flags left false have no
        /// data source in this register map.
        /// </summary>
        public override void InitMonitoringData()
        {
            BMSInstance.Is232Link = false;
            BMSInstance.IsTN = false;
            BMSInstance.LoadCurrent_Enable = false;
            BMSInstance.AllVoltage_Enable = true;

            BMSInstance.SelectCurrent_Enable = true;
            BMSInstance.SelectSOH_Enable = true;
            BMSInstance.SelectSOC_Enable = true;
            BMSInstance.Cycles_Enable = true;
            BMSInstance.RemainingCapacity_Enable = true;
            BMSInstance.FullCapacity_Enable = true;

            BMSInstance.IndependentVoltage_Enable = false;
            BMSInstance.IndependentCurrent_Enable = false;
            BMSInstance.AllRemainCapacity_Enable = false;
            BMSInstance.AllFullCapacity_Enable = false;
            BMSInstance.SystemLock_Enable = false;
            BMSInstance.TotalKWH_Enable = false;
            BMSInstance.TotalAH_Enable = false;

            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = false;
            BMSInstance.ShowHistoryPage = false;
            BMSInstance.ShowTimeSetting = false;
            BMSInstance.ShowParallerPage = false;
            BMSInstance.ShowParaSettingPage = true;
            BMSInstance.ShowSysSettingPage = true;
            BMSInstance.ShowInternalVersion = false;
            //PackState Start------------------
            BMSInstance.PackStates.ShowACin = false;
            BMSInstance.ShowProtocolSetting = false;
            BMSInstance.PackStates.ShowChargeMOSState = true;
            BMSInstance.PackStates.ShowSoldershts = false;
            BMSInstance.PackStates.ShowDisChargeMOSState = true;
            BMSInstance.PackStates.ShowfullyCharge = false;
            BMSInstance.PackStates.Showheater = true;
            BMSInstance.PackStates.ShowLimit = true;
            BMSInstance.PackStates.ShowStaticBalance = false;
            BMSInstance.PackStates.ShownomalChargeCurrent = true;
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;
            BMSInstance.PackStates.ShowCommLock = false;
            BMSInstance.PackStates.ShowCommCHG = false;
            BMSInstance.PackStates.ShowVolDiffCHG = false;
            //PackState End------------------
            BMSInstance.PackStates.ShowFireEx = false;
            BMSInstance.PackStates.ShowheaterSwitch = false;
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;
            BMSInstance.PackStates.ShowLimitSwitch = true;
            BMSInstance.PackStates.ShowForcedSleep = true;

            BMSInstance.ShowSignalTest = false;
            BMSInstance.ShowAlarmRec = false;
            // A mode of -1 leaves protocol setting unselected.
            BMSInstance.ProtocolSetting.Mode = -1;
        }

        public override SendPack SetBMSProductInformation(Model.BMS bms)
        {
            string setStrValue = bms.SystemCfgs[0].Configs[0].SetStrValue;
            // A string longer than 20 characters is rejected and nothing is written. Ten registers
            // hold exactly 20 bytes.
            if (setStrValue.Length > 20)
            {
                return null;
            }
            if (setStrValue.Length < 20)
            {
                setStrValue.PadRight(20, ' ');
            }
            // Bytes past the end of the text stay zero, so short strings are NUL-padded in the
            // device.
            byte[] bufferv = new byte[20];
            // Characters outside ASCII are encoded as '?' by Encoding.ASCII, one byte each, so the
            // length check above also bounds the byte count.
            byte[] sendBuffer = Encoding.ASCII.GetBytes(setStrValue); //将字符串转换为ASCII码字节
            Array.Copy(sendBuffer, 0, bufferv, 0, sendBuffer.Length);
            ushort[] ss = new ushort[10];
            for (int i = 0; i < ss.Length; i++)
            {
                // The bytes are swapped so the first character lands in the high byte, as Modbus
                // registers are big-endian. For example, "AB" becomes 0x4142.
                ss[i] = BitConverter.ToUInt16(new byte[] { bufferv[2 * i + 1], bufferv[2 * i] }, 0);
            }
            // Writes 10 registers, 160–169, the BMS info slot that polling reads back.
            master.WriteMultipleRegisters(bms.Adr, 160, ss);
            return null;
        }

        public override SendPack SetPACKProductInformation(Model.BMS bms)
        {
            string setStrValue = bms.SystemCfgs[0].Configs[1].SetStrValue;
            if (setStrValue.Length > 20)
            {
                return null;
            }
            if (setStrValue.Length < 20)
            {
                setStrValue.PadRight(20, ' ');
            }
            byte[] bufferv = new byte[20];
            byte[] sendBuffer = Encoding.ASCII.GetBytes(setStrValue); //将字符串转换为ASCII码字节
            Array.Copy(sendBuffer, 0, bufferv, 0, sendBuffer.Length);
            ushort[] ss = new ushort[10];
            for (int i = 0; i < ss.Length; i++)
            {
                // The first character goes in the high byte of each register. For example, "AB"
                // becomes register value 0x4142.
                ss[i] = BitConverter.ToUInt16(new byte[] { bufferv[2 * i + 1], bufferv[2 * i] }, 0);
            }
            // Writes 10 registers, 170–179, the PACK info slot that polling reads back.
            master.WriteMultipleRegisters(bms.Adr, 170, ss);
            return null;
        }
        /// <summary>
        /// 参数设置
        /// </summary>
        public override void SetParamSetting()
        {
            // Registers 60–112, 53 in all. The slot order is fixed by the device, and
            // GetParamSetting reads back the same slots.
            ushort[] ss = new ushort[53];
            // Voltages are sent in mV. For example, 3.65 becomes 3650. The cast truncates toward
            // zero.
            ss[0] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].WarnningValue) * 1000);//单体过充警告单位０．00１V
            ss[1] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].ProtectValue) * 1000);//单体过充保护单位０．00１V
            ss[2] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].ProtectionRecoveryValue) * 1000);//单体过充保护恢复单位０．00１V
            // Delays are sent in units of 100 ms with truncation. For example, 1250 ms becomes 12,
            // which reads back as 1200.
            ss[3] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].ProtectionDelayValue) / 100);//单体过充保护延时单位100ms

            ss[4] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].WarnningValue) * 1000);//单体过放警告单位０．00１V
            ss[5] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].ProtectValue) * 1000);//单体过放保护单位０．00１V
            ss[6] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].ProtectionRecoveryValue) * 1000);//单体过放保护恢复单位０．００１V
            ss[7] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].ProtectionDelayValue) / 100);//单体过放保护延时单位100ms

            ss[8] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].WarnningValue) * 1000);//总体过充警告
            ss[9] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].ProtectValue) * 1000);//总体过充保护
            ss[10] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].ProtectionRecoveryValue) * 1000);//总体过充保护恢复
            ss[11] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].ProtectionDelayValue) / 100);//总体过充保护延时单位100ms

            ss[12] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].WarnningValue) * 1000);//总体过放警告
            ss[13] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].ProtectValue) * 1000);//总体过放保护
            ss[14] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].ProtectionRecoveryValue) * 1000);// 总体过放保护恢复
            ss[15] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].ProtectionDelayValue) / 100);// 总体过放保护延时单位100ms

            // Currents are whole amps; any fraction is dropped by the cast.
            ss[16] = (ushort)double.Parse(BMSInstance.BmsCfgs[0].Configs[0].NewValue);//充电额定电流单位为1A
            ss[17] = (ushort)double.Parse(BMSInstance.BmsCfgs[0].Configs[1].NewValue);//充电过流告警单位为１A
            ss[18] = (ushort)(double.Parse(BMSInstance.BmsCfgs[0].Configs[2].NewValue) / 100);//充电过流保护延时单位100ms

            ss[19] = (ushort)double.Parse(BMSInstance.BmsCfgs[2].Configs[0].NewValue);//放电额定电流单位为1A
            ss[20] = (ushort)double.Parse(BMSInstance.BmsCfgs[2].Configs[1].NewValue);//一级放电过流保护告警单位为１A
            ss[21] = (ushort)(double.Parse(BMSInstance.BmsCfgs[2].Configs[2].NewValue) / 100);//一级放电过流保护延时单位为100ms
            ss[22] = (ushort)(double.Parse(BMSInstance.BmsCfgs[2].Configs[3].NewValue));//二级放电过流保护告警单位为１A
            // The level-2 delay is in units of 25 ms. For example, 300 ms becomes 12.
            ss[23] = (ushort)(double.Parse(BMSInstance.BmsCfgs[2].Configs[4].NewValue) / 25);//二级放电过流保护延时单位为25ms

            // Temperatures are sent in tenths of a degree. For example, 45.5 becomes 455.
            ss[24] = (ushort)(double.Parse(BMSInstance.FormCfg2[0].WarnningValue) * 10);//充电高温告警
            ss[25] = (ushort)(double.Parse(BMSInstance.FormCfg2[0].ProtectValue) * 10);//充电高温保护
            ss[26] = (ushort)(double.Parse(BMSInstance.FormCfg2[0].ProtectionRecoveryValue) * 10);//充电高温恢复

            ss[27] = (ushort)(double.Parse(BMSInstance.FormCfg2[2].WarnningValue) * 10);
            ss[28] = (ushort)(double.Parse(BMSInstance.FormCfg2[2].ProtectValue) * 10);
            ss[29] = (ushort)(double.Parse(BMSInstance.FormCfg2[2].ProtectionRecoveryValue) * 10);

            ss[30] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[1].WarnningValue) * 10);//放电高温告警
            ss[31] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[1].ProtectValue) * 10);//放电高温保护
            ss[32] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[1].ProtectionRecoveryValue) * 10);//放电高温恢复

            ss[33] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[3].WarnningValue) * 10);
            ss[34] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[3].ProtectValue) * 10);
            ss[35] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[3].ProtectionRecoveryValue) * 10);

            ss[36] = (ushort)(double.Parse(BMSInstance.FormCfg2[4].WarnningValue) * 10);//MOS高温告警
            ss[37] = (ushort)(double.Parse(BMSInstance.FormCfg2[4].ProtectValue) * 10);//MOS高温保护
            ss[38] = (ushort)(double.Parse(BMSInstance.FormCfg2[4].ProtectionRecoveryValue) * 10);//MOS高温恢复

            ss[39] = (ushort)(double.Parse(BMSInstance.FormCfg2[5].WarnningValue) * 10);
            ss[40] = (ushort)(double.Parse(BMSInstance.FormCfg2[5].ProtectValue) * 10);
            ss[41] = (ushort)(double.Parse(BMSInstance.FormCfg2[5].ProtectionRecoveryValue) * 10);

            ss[42] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[6].WarnningValue) * 10);//环境高温告警
            ss[43] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[6].ProtectValue) * 10);//环境高温保护
            ss[44] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[6].ProtectionRecoveryValue) * 10);//环境高温恢复

            ss[45] = (ushort)(double.Parse(BMSInstance.BmsCfgs[3].Configs[0].NewValue) * 1000);//平衡启动电压
            ss[46] = (ushort)double.Parse(BMSInstance.BmsCfgs[3].Configs[1].NewValue);//平衡启动压差
            ss[47] = (ushort)(double.Parse(BMSInstance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            ss[48] = (ushort)double.Parse(BMSInstance.BmsCfgs[1].Configs[1].NewValue);

            ss[49] = (ushort)(double.Parse(BMSInstance.BmsCfgs[3].Configs[2].NewValue) * 1000);//单体休眠电压
            ss[50] = (ushort)double.Parse(BMSInstance.BmsCfgs[3].Configs[3].NewValue);//单体休眠延时

            // The short-circuit delay is in units of 25 ms, the same as the level-2 delay.
            ss[51] = (ushort)(double.Parse(BMSInstance.BmsCfgs[2].Configs[5].NewValue) / 25);//短路保护延时单位为25ms
            ss[52] = (ushort)double.Parse(BMSInstance.BmsCfgs[1].Configs[2].NewValue);
            // A single write sends all 53 registers, so every field must parse even if only one
            // was changed.
            master.WriteMultipleRegisters(BMSInstance.Adr, 60, ss);
        }


        public override void GetParamSetting()
        {
            // An exception part-way through leaves the fields set before it updated and the rest
            // unchanged, with no error reported.
            try
            {
                // Reads the same 53 registers that SetParamSetting writes, and applies the inverse
                // scaling of each slot.
                ushort[] regs = master.ReadHoldingRegisters(BMSInstance.Adr, 60, 53);
                BMSInstance.FormCfg1[0].SetWarnningValue((regs[4] / 1000.0).ToString());
                BMSInstance.FormCfg1[0].SetProtectValue((regs[5] / 1000.0).ToString());
                BMSInstance.FormCfg1[0].SetProtectionRecoveryValue((regs[6] / 1000.0).ToString());
                // Delay register times 100 gives ms. For example, 12 becomes 1200.
                BMSInstance.FormCfg1[0].SetProtectionDelayValue((regs[7] * 100).ToString());

                BMSInstance.FormCfg1[1].SetWarnningValue((regs[12] / 1000.0).ToString());
                BMSInstance.FormCfg1[1].SetProtectValue((regs[13] / 1000.0).ToString());
                BMSInstance.FormCfg1[1].SetProtectionRecoveryValue((regs[14] / 1000.0).ToString());
                BMSInstance.FormCfg1[1].SetProtectionDelayValue((regs[15] * 100).ToString());

                BMSInstance.FormCfg1[2].SetWarnningValue((regs[0] / 1000.0).ToString());
                BMSInstance.FormCfg1[2].SetProtectValue((regs[1] / 1000.0).ToString());
                BMSInstance.FormCfg1[2].SetProtectionRecoveryValue((regs[2] / 1000.0).ToString());
                BMSInstance.FormCfg1[2].SetProtectionDelayValue((regs[3] * 100).ToString());

                BMSInstance.FormCfg1[3].SetWarnningValue((regs[8] / 1000.0).ToString());
                BMSInstance.FormCfg1[3].SetProtectValue((regs[9] / 1000.0).ToString());
                BMSInstance.FormCfg1[3].SetProtectionRecoveryValue((regs[10] / 1000.0).ToString());
                BMSInstance.FormCfg1[3].SetProtectionDelayValue((regs[11] * 100).ToString());

                BMSInstance.BmsCfgs[0].Configs[0].SetValue(regs[16]);
                BMSInstance.BmsCfgs[0].Configs[1].SetValue(regs[17]);
                BMSInstance.BmsCfgs[0].Configs[2].SetValue(regs[18] * 100);

                BMSInstance.BmsCfgs[2].Configs[0].SetValue(regs[19]);
                BMSInstance.BmsCfgs[2].Configs[1].SetValue(regs[20]);
                BMSInstance.BmsCfgs[2].Configs[2].SetValue(regs[21] * 100);
                BMSInstance.BmsCfgs[2].Configs[3].SetValue(regs[22]);
                // Both 25 ms-unit registers are multiplied back by 25.
                BMSInstance.BmsCfgs[2].Configs[4].SetValue(regs[23] * 25);
                BMSInstance.BmsCfgs[2].Configs[5].SetValue(regs[51] * 25);

                // Casting to Int16 before scaling keeps sub-zero thresholds negative. For example,
                // 0xFF9C becomes -10.0.
                BMSInstance.FormCfg2[0].SetWarnningValue(((Int16)regs[24] * 0.1).ToString());
                BMSInstance.FormCfg2[0].SetProtectValue(((Int16)regs[25] * 0.1).ToString());
                BMSInstance.FormCfg2[0].SetProtectionRecoveryValue(((Int16)regs[26] * 0.1).ToString());

                BMSInstance.FormCfg2[2].SetWarnningValue(((Int16)regs[27] * 0.1).ToString());
                BMSInstance.FormCfg2[2].SetProtectValue(((Int16)regs[28] * 0.1).ToString());
                BMSInstance.FormCfg2[2].SetProtectionRecoveryValue(((Int16)regs[29] * 0.1).ToString());

                BMSInstance.BmsCfgs[3].Configs[0].SetValue(regs[45] / 1000.0);
                BMSInstance.BmsCfgs[3].Configs[1].SetValue(regs[46]);
                BMSInstance.BmsCfgs[3].Configs[2].SetValue(regs[49] / 1000.0);
                BMSInstance.BmsCfgs[3].Configs[3].SetValue(regs[50]);

                BMSInstance.FormCfg2[1].SetWarnningValue(((Int16)regs[30] * 0.1).ToString());
                BMSInstance.FormCfg2[1].SetProtectValue(((Int16)regs[31] * 0.1).ToString());
                BMSInstance.FormCfg2[1].SetProtectionRecoveryValue(((Int16)regs[32] * 0.1).ToString());

                BMSInstance.FormCfg2[3].SetWarnningValue(((Int16)regs[33] * 0.1).ToString());
                BMSInstance.FormCfg2[3].SetProtectValue(((Int16)regs[34] * 0.1).ToString());
                BMSInstance.FormCfg2[3].SetProtectionRecoveryValue(((Int16)regs[35] * 0.1).ToString());


                BMSInstance.BmsCfgs[1].Configs[0].SetValue(regs[47] / 1000.0);
                BMSInstance.BmsCfgs[1].Configs[1].SetValue(regs[48]);
                BMSInstance.BmsCfgs[1].Configs[2].SetValue(regs[52]);

                BMSInstance.FormCfg2[4].SetWarnningValue(((Int16)regs[36] * 0.1).ToString());
                BMSInstance.FormCfg2[4].SetProtectValue(((Int16)regs[37] * 0.1).ToString());
                BMSInstance.FormCfg2[4].SetProtectionRecoveryValue(((Int16)regs[38] * 0.1).ToString());

                BMSInstance.FormCfg2[6].SetWarnningValue(((Int16)regs[42] * 0.1).ToString());
                BMSInstance.FormCfg2[6].SetProtectValue(((Int16)regs[43] * 0.1).ToString());
                BMSInstance.FormCfg2[6].SetProtectionRecoveryValue(((Int16)regs[44] * 0.1).ToString());

                BMSInstance.FormCfg2[5].SetWarnningValue(((Int16)regs[39] * 0.1).ToString());
                BMSInstance.FormCfg2[5].SetProtectValue(((Int16)regs[40] * 0.1).ToString());
                BMSInstance.FormCfg2[5].SetProtectionRecoveryValue(((Int16)regs[41] * 0.1).ToString());
            }
            catch(Exception)
            {

            }
        }

        #region 自定义函数

        /// <summary>
        /// Splits each register into bytes, high byte first, which restores wire order.
        /// BitConverter is little-endian on x86, so index 1 is the high byte. For example, 0x4142
        /// becomes 0x41, 0x42.
        /// </summary>
        public static Byte[] UshortToByte(ushort[] data)
        {
            byte[] builder = new byte[data.Length * 2];
            for (int i = 0; i < data.Length; i++)
            {
                builder[i * 2] = BitConverter.GetBytes(data[i])[1];
                builder[i * 2 + 1] = BitConverter.GetBytes(data[i])[0];
            }
            return builder;
        }
        public string[] GetProdcutMsg(byte[] buffer)
        {
            string[] recongizeSoftwareInfomation = new string[3];
            // The buffer must hold at least 60 bytes; the three fields are fixed 20-byte slots at
            // offsets 0, 20 and 40.
            string s_SoftWareInfo = System.Text.Encoding.ASCII.GetString(buffer, 0, 20);//获取字符串
            string s_BMSInfo = System.Text.Encoding.ASCII.GetString(buffer, 20, 20);//获取字符串
            string s_PackInfo = System.Text.Encoding.ASCII.GetString(buffer, 40, 20);//获取字符串
            // Removes NUL padding and every space, including spaces inside the text, so names with
            // spaces show joined.
            recongizeSoftwareInfomation[0] = s_SoftWareInfo.Replace("\0", "").Replace(" ", "");
            recongizeSoftwareInfomation[1] = s_BMSInfo.Replace("\0", "").Replace(" ", "");
            recongizeSoftwareInfomation[2] = s_PackInfo.Replace("\0", "").Replace(" ", "");
            return recongizeSoftwareInfomation;
        }
        #endregion

        public override int ModbusPolling()
        {
            int iret = -1;
            ushort[] buffer;
            try
            {
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (!manager.PollingControl)
                    return -1;
                // 0x25 is 37 registers (0–36): cells at 15–30, four temperatures at 31–34, MOS at
                // 35, ambient at 36.
                buffer = master.ReadHoldingRegisters(BMSInstance.Adr, 0, 0x25);

                // Resets the communication counter and marks a frame received (the watchdog then
                // reports RUNNING) only after a successful read; a timeout throws before this line.
                manager.communication = 0;
                manager.CommIndex = true;
                // Current and voltage are hundredths, read as unsigned. For example, 1234 becomes
                // 12.34.
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = buffer[0] / 100.0;
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = buffer[1] / 100.0;
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = buffer[2] / 1.0;
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = buffer[3] / 1.0;
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = buffer[4];
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = buffer[5];
                // Register 6 is skipped, and register 8 is not used by this protocol.
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = buffer[7];
                // BitConverter.GetBytes is little-endian, so alarm[0] is the low byte and alarm[1]
                // the high byte of register 9.
                byte[] alarm = BitConverter.GetBytes(buffer[9]);
                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(alarm[0], alarm[1]);

                byte[] state3 = BitConverter.GetBytes(buffer[11]);
                byte[] state2 = BitConverter.GetBytes(buffer[10]);
                // Bit 0x40 of the fault low byte picks the text for protection bit 0x40. Set gives
                // 0, which shows the short-circuit text; clear gives 1, which shows the
                // reverse-connection text.
                byte isHandForcedCharge = (byte)((state3[0] & 0x40) == 0x40 ? 0 : 1);
                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] =
                    GetProtectStr(state2[0], state2[1], isHandForcedCharge);
                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(state3[0]);
                // The high byte of register 11 carries state flags: 0x01/0x02 normal
                // charge/discharge current, 0x04/0x08 MOS states, 0x10 limit, 0x80 heater.
                BMSInstance.PackStates.NomalChargeCurrent = (state3[1] & 0x01) == 0x01;
                BMSInstance.PackStates.NomalDisChargeCurrent = (state3[1] & 0x02) == 0x02;
                BMSInstance.PackStates.UpdateChargeMOSState((state3[1] & 0x04) == 0x04);
                BMSInstance.PackStates.UpdateDisChargeMOSState((state3[1] & 0x08) == 0x08);
                BMSInstance.PackStates.Limit = (state3[1] & 0x10) == 0x10;
                BMSInstance.PackStates.Heater = (state3[1] & 0x80) == 0x80;
                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];
                // The lambda captures the variable buffer, not its contents, so it reads whatever
                // buffer holds when the UI thread runs it.
                DispatcherHelper.CheckBeginInvokeOnUI(
                  () =>
                  {
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                      List<int> singleVoltages = new List<int>();
                      for (int cellNumber = 0; cellNumber < 16; cellNumber++)
                      {
                          // 65535 marks an unfitted cell and is skipped. Present cells keep their
                          // position number, so gaps do not renumber the cells.
                          if (buffer[15 + cellNumber] != 65535)
                          {
                              BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new Model.Monitoring.SingleBatteryVoltage(cellNumber + 1, buffer[15 + cellNumber]));
                              singleVoltages.Add(buffer[15 + cellNumber]);
                          }
                      }
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = singleVoltages.DefaultIfEmpty().Max();
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = singleVoltages.DefaultIfEmpty().Min();
                      // The voltage difference uses raw register units, with no scaling applied.
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage -
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                      for (int temperature = 0; temperature < 4; temperature++)
                      {
                          // Temperatures are signed tenths of a degree. For example, 0xFFF6
                          // becomes -10, which shows as -1.0.
                          BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo("温度" + (temperature + 1).ToString(), (Int16)buffer[31 + temperature] * 0.1));

                      }
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo("MOS温度", (Int16)buffer[35] * 0.1));
                      BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new Model.Monitoring.TemperatureInfo("环境温度", (Int16)buffer[36] * 0.1));
                      iret = 0;
                  }
                  );
                // A 150 ms gap separates the two requests. PollingControl is checked again so a
                // stop request made between reads is honoured before the second read.
                Thread.Sleep(150);
                if (!manager.PollingControl)
                    return -1;
                // 0x1E is 30 registers (150–179), or 60 bytes: software info at 150–159, BMS info
                // at 160–169, PACK info at 170–179. These match the write addresses 160 and 170
                // and the 0/20/40 byte offsets in GetProdcutMsg.
                ushort[] infoRegs = master.ReadHoldingRegisters(BMSInstance.Adr, 150, 0x1E);
                byte[] dataByte = UshortToByte(infoRegs);
                string[] recongizeSoftwareInfomation = GetProdcutMsg(dataByte);
                BMSInstance.SoftWareVersion = recongizeSoftwareInfomation[0] != "" ? recongizeSoftwareInfomation[0] : "";
                BMSInstance.BMSInfo = recongizeSoftwareInfomation[1] != "" ? recongizeSoftwareInfomation[1] : "";
                BMSInstance.PACKInfo = recongizeSoftwareInfomation[2] != "" ? recongizeSoftwareInfomation[2] : "";
                // Skipped if either read throws, leaving the previous data shown.
                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
            }
            catch (Exception)
            {
                // Any failure, from a timeout to a bad frame, returns -2; -1 means polling was
                // paused.
                iret = -2;
            }
            return iret;
        }

        public override int Connect(string serialPort, int baudRate)
        {
            int res = -1;
            try
            {
                // An existing port object is reused and takes the current port name. DisConnect
                // nulls the port, so the next Connect creates a new one.
                SerialPort = serialPort;
                BaudRate = baudRate;
                if (_SerialPort == null)
                {
                    _SerialPort = new SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                // The line is 8 data bits, no parity, one stop bit, with 3 s read and write
                // timeouts.
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;//校验位
                _SerialPort.StopBits = StopBits.One;//停止位
                _SerialPort.DataBits = 8;//数据位
                _SerialPort.ReadTimeout = 3000;//设置超时读取时间
                _SerialPort.WriteTimeout = 3000;//设置超时写入时间
                _SerialPort.Open();
                IsConnect = true;
                Model.BMS _bms = SimpleIoc.Default.GetInstance<Model.BMS>();
                // The RTU master is bound to the opened port; every read and write in this class
                // goes through it.
                this.master = ModbusSerialMaster.CreateRtu(_SerialPort);
                res = 0;
            }
            catch (Exception)
            {

                // Failure returns -2, while success returns 0.
                res = -2;
            }
            return res;
        }
        
       /// <summary>
       /// 保护指示
       /// </summary>
       /// <param name="status1"></param>
       /// <param name="status2"></param>
       /// <param name="status3"></param>
       /// <returns></returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            string protectDescribe = "";
            if ((status1 & 0x80) == 0x80) protectDescribe += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            if ((status1 & 0x40) == 0x40) protectDescribe += (status3 == null ? "短路 ," : (status3 == 1 ? "反接," : "短路 ,"));
            if ((status1 & 0x20) == 0x20) protectDescribe += "放电过流,";
            if ((status1 & 0x10) == 0x10) protectDescribe += "充电过流,";
            if ((status1 & 0x08) == 0x08) protectDescribe += "总体过放,";
            if ((status1 & 0x04) == 0x04) protectDescribe += "总体过压,";
            if ((status1 & 0x02) == 0x02) protectDescribe += "单体过放,";
            if ((status1 & 0x01) == 0x01) protectDescribe += "单体过压,";

            if ((status2 & 0x40) == 0x40) protectDescribe += "环境低温,";
            if ((status2 & 0x20) == 0x20) protectDescribe += "环境高温,";
            if ((status2 & 0x10) == 0x10) protectDescribe += "MOS高温,";
            if ((status2 & 0x08) == 0x08) protectDescribe += "放电低温,";
            if ((status2 & 0x04) == 0x04) protectDescribe += "充电低温,";
            if ((status2 & 0x02) == 0x02) protectDescribe += "放电高温,";
            if ((status2 & 0x01) == 0x01) protectDescribe += "充电高温,";

            // Replacing ",," and trimming trailing commas leaves a comma-separated list. An empty
            // result is shown as "无".
            if (!string.IsNullOrEmpty(protectDescribe)) protectDescribe = protectDescribe.Replace(",,", ",").TrimEnd(',');
            if (protectDescribe == string.Empty) protectDescribe = "无";
            return protectDescribe;
        }

        /// <summary>
        /// 故障状态-status5
        /// 1）充电MOS故障
        /// 2）放电MOS故障
        /// 3）热敏故障
        /// 4）电芯故障
        /// 5）采样故障
        /// 6）限流故障
        /// 7）加热膜故障
        /// </summary>
        /// <param name="status5"></param>
        /// <returns></returns>
        public string GetFaultStr(byte status5)
        {
            string protectDescribe = "";
            if ((status5 & 0x80) == 0x80) protectDescribe += "加热膜故障,";
            if ((status5 & 0x40) == 0x40) protectDescribe += "限流故障,";
            if ((status5 & 0x20) == 0x20) protectDescribe += "采样故障,";
            if ((status5 & 0x10) == 0x10) protectDescribe += "电芯故障,";
            if ((status5 & 0x04) == 0x04) protectDescribe += "NTC故障 ,";
            if ((status5 & 0x02) == 0x02) protectDescribe += "放电MOS故障,";
            if ((status5 & 0x01) == 0x01) protectDescribe += "充电MOS故障,";
            if (!string.IsNullOrEmpty(protectDescribe)) protectDescribe = protectDescribe.Replace(",,", ",").TrimEnd(',');
            if (protectDescribe == string.Empty) protectDescribe = "无";
            return protectDescribe;

        }
        /// <summary>
        /// 获取报警
        /// </summary>
        /// <param name="status8"></param>
        /// <param name="status9"></param>
        /// <returns></returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            string alarmStr = "";
            if ((status8 & 0x20) == 0x20) alarmStr += "放电过流 ,";
            if ((status8 & 0x10) == 0x10) alarmStr += "充电过流 ,";
            if ((status8 & 0x08) == 0x08) alarmStr += "总压低压 ,";
            if ((status8 & 0x04) == 0x04) alarmStr += "总压过压 ,";
            if ((status8 & 0x02) == 0x02) alarmStr += "单体低压 ,";
            if ((status8 & 0x01) == 0x01) alarmStr += "单体过压 ,";

            if ((status9 & 0x80) == 0x80) alarmStr += "电量低 ,";
            if ((status9 & 0x40) == 0x40) alarmStr += "MOS高温 ,";
            if ((status9 & 0x20) == 0x20) alarmStr += "环境低温 ,";
            if ((status9 & 0x10) == 0x10) alarmStr += "环境高温 ,";
            if ((status9 & 0x08) == 0x08) alarmStr += "放电低温,";
            if ((status9 & 0x04) == 0x04) alarmStr += "充电低温 ,";
            if ((status9 & 0x02) == 0x02) alarmStr += "放电高温 ,";
            if ((status9 & 0x01) == 0x01) alarmStr += "充电高温 ,";
            if (!string.IsNullOrEmpty(alarmStr)) alarmStr = alarmStr.Replace(",,", ",").TrimEnd(',');
            if (alarmStr == string.Empty) alarmStr = "无";
            return alarmStr;
        }

        public override int DisConnect()
        {
            int res = -1;
            try
            {
                if (_SerialPort != null)
                {
                    if (_SerialPort.IsOpen)
                    {
                        // The master is disposed only while the port is open.
                        _SerialPort.Close();
                        master.Dispose();
                        IsConnect = false;
                    }
                }
                res = 0;
            }
            catch (Exception)
            {

                res = -2;
            }
            // The port is always dropped, even after an error, so the next Connect builds a fresh
            // port.
            _SerialPort = null;
            return res;
        }

        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // The list order is positional. SetParamSetting and GetParamSetting address
            // BmsCfgs[0]–[3] by index, so reordering changes which registers each entry maps to.
            ObservableCollection<BMSSettingPack> bmsCfgs = new ObservableCollection<BMSSettingPack>();

            BMSSettingPack _cfg_ChargeCurrent = new BMSSettingPack();
            _cfg_ChargeCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            _cfg_ChargeCurrent.IsEnable = true;
            _cfg_ChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            _cfg_ChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // The delay ranges are in ms and are later divided by 100 or 25 for the device.
            _cfg_ChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            bmsCfgs.Add(_cfg_ChargeCurrent);

            BMSSettingPack _cfg_BatteryParameter = new BMSSettingPack();
            _cfg_BatteryParameter.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            _cfg_BatteryParameter.IsEnable = true;
            _cfg_BatteryParameter.CanSetEnable = false;
            _cfg_BatteryParameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            _cfg_BatteryParameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            _cfg_BatteryParameter.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            bmsCfgs.Add(_cfg_BatteryParameter);

            BMSSettingPack _cfg_DisChargeCurrent = new BMSSettingPack();
            _cfg_DisChargeCurrent.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            _cfg_DisChargeCurrent.IsEnable = true;
            _cfg_DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            _cfg_DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            _cfg_DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            _cfg_DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            _cfg_DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            _cfg_DisChargeCurrent.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            bmsCfgs.Add(_cfg_DisChargeCurrent);

            BMSSettingPack _cfg_Balance_Sleep = new BMSSettingPack();
            _cfg_Balance_Sleep.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            _cfg_Balance_Sleep.IsEnable = true;
            _cfg_Balance_Sleep.CanSetEnable = false;
            _cfg_Balance_Sleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            _cfg_Balance_Sleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            _cfg_Balance_Sleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            _cfg_Balance_Sleep.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            bmsCfgs.Add(_cfg_Balance_Sleep);
            return bmsCfgs;
        }

        /// <summary>
        /// Entries are addressed by index in SetParamSetting and GetParamSetting; the order of
        /// insertion defines that mapping.
        /// </summary>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            ObservableCollection<BMSFormConfig1> bmsCfgs = new ObservableCollection<BMSFormConfig1>();
            //0
            Model.Setting.BMSFormConfig1 _singleOverCharge = new Model.Setting.BMSFormConfig1();
            _singleOverCharge.Title = "单体过充";
            _singleOverCharge.MinWarnning = 2.5;
            _singleOverCharge.MaxWarnning = 4.5;
            _singleOverCharge.MinProtect = 2.5;
            _singleOverCharge.MaxProtect = 4.5;
            _singleOverCharge.MinProtectRecovery = 2.5;
            _singleOverCharge.MaxProtectRecovery = 4.5;
            _singleOverCharge.MinProtectDelay = 1000;
            _singleOverCharge.MaxProtectDelay = 5000;
            bmsCfgs.Add(_singleOverCharge);
            //1
            Model.Setting.BMSFormConfig1 _singleOverDisCharge = new Model.Setting.BMSFormConfig1();
            _singleOverDisCharge.Title = "单体过放";
            _singleOverDisCharge.MinWarnning = 2.0;
            _singleOverDisCharge.MaxWarnning = 3.5;
            _singleOverDisCharge.MinProtect = 2.0;
            _singleOverDisCharge.MaxProtect = 3.5;
            _singleOverDisCharge.MinProtectRecovery = 2.0;
            _singleOverDisCharge.MaxProtectRecovery = 3.5;
            _singleOverDisCharge.MinProtectDelay = 1000;
            _singleOverDisCharge.MaxProtectDelay = 5000;
            bmsCfgs.Add(_singleOverDisCharge);
            //2
            Model.Setting.BMSFormConfig1 _totalOverCharge = new Model.Setting.BMSFormConfig1();
            _totalOverCharge.Title = "总体过充";
            _totalOverCharge.MinWarnning = 20;
            _totalOverCharge.MaxWarnning = 65;
            _totalOverCharge.MinProtect = 20;
            _totalOverCharge.MaxProtect = 65;
            _totalOverCharge.MinProtectRecovery = 20;
            _totalOverCharge.MaxProtectRecovery = 65;
            _totalOverCharge.MinProtectDelay = 1000;
            _totalOverCharge.MaxProtectDelay = 5000;
            bmsCfgs.Add(_totalOverCharge);
            //3
            Model.Setting.BMSFormConfig1 _totalOverDisCharge = new Model.Setting.BMSFormConfig1();
            _totalOverDisCharge.Title = "总体过放";
            _totalOverDisCharge.MinWarnning = 15;
            _totalOverDisCharge.MaxWarnning = 50;
            _totalOverDisCharge.MinProtect = 15;
            _totalOverDisCharge.MaxProtect = 50;
            _totalOverDisCharge.MinProtectRecovery = 15;
            _totalOverDisCharge.MaxProtectRecovery = 50;
            _totalOverDisCharge.MinProtectDelay = 1000;
            _totalOverDisCharge.MaxProtectDelay = 5000;
            bmsCfgs.Add(_totalOverDisCharge);

            return bmsCfgs;
        }

        /// <summary>
        /// Seven entries are addressed by index 0–6 in the parameter read and write. Low limits go
        /// to -35, so sign handling in the temperature registers matters.
        /// </summary>
        public override ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            ObservableCollection<BMSFormConfig2> bmsFormCfgs = new ObservableCollection<BMSFormConfig2>();

            Model.Setting.BMSFormConfig2 _tempChargeHigh = new Model.Setting.BMSFormConfig2();
            _tempChargeHigh.Title = "充电高温";
            _tempChargeHigh.MinWarnning = 20;
            _tempChargeHigh.MaxWarnning = 100;
            _tempChargeHigh.MinProtect = 20;
            _tempChargeHigh.MaxProtect = 100;
            _tempChargeHigh.MinProtectRecovery = 20;
            _tempChargeHigh.MaxProtectRecovery = 100;
            bmsFormCfgs.Add(_tempChargeHigh);

            Model.Setting.BMSFormConfig2 _tempChargeLow = new Model.Setting.BMSFormConfig2();
            _tempChargeLow.Title = "充电低温";
            _tempChargeLow.MinWarnning = -35;
            _tempChargeLow.MaxWarnning = 30;
            _tempChargeLow.MinProtect = -35;
            _tempChargeLow.MaxProtect = 30;
            _tempChargeLow.MinProtectRecovery = -35;
            _tempChargeLow.MaxProtectRecovery = 30;
            bmsFormCfgs.Add(_tempChargeLow);

            Model.Setting.BMSFormConfig2 _tempDisChargeHigh = new Model.Setting.BMSFormConfig2();
            _tempDisChargeHigh.Title = "放电高温";
            _tempDisChargeHigh.MinWarnning = 20;
            _tempDisChargeHigh.MaxWarnning = 100;
            _tempDisChargeHigh.MinProtect = 20;
            _tempDisChargeHigh.MaxProtect = 100;
            _tempDisChargeHigh.MinProtectRecovery = 20;
            _tempDisChargeHigh.MaxProtectRecovery = 100;
            bmsFormCfgs.Add(_tempDisChargeHigh);

            Model.Setting.BMSFormConfig2 _tempDisChargeLow = new Model.Setting.BMSFormConfig2();
            _tempDisChargeLow.Title = "放电低温";
            _tempDisChargeLow.MinWarnning = -35;
            _tempDisChargeLow.MaxWarnning = 30;
            _tempDisChargeLow.MinProtect = -35;
            _tempDisChargeLow.MaxProtect = 30;
            _tempDisChargeLow.MinProtectRecovery = -35;
            _tempDisChargeLow.MaxProtectRecovery = 30;
            bmsFormCfgs.Add(_tempDisChargeLow);

            Model.Setting.BMSFormConfig2 _tempMOSHigh = new Model.Setting.BMSFormConfig2();
            _tempMOSHigh.Title = "MOS高温";
            _tempMOSHigh.MinWarnning = 30;
            _tempMOSHigh.MaxWarnning = 120;
            _tempMOSHigh.MinProtect = 30;
            _tempMOSHigh.MaxProtect = 120;
            _tempMOSHigh.MinProtectRecovery = 30;
            _tempMOSHigh.MaxProtectRecovery = 120;
            bmsFormCfgs.Add(_tempMOSHigh);

            Model.Setting.BMSFormConfig2 _tempEnvHigh = new Model.Setting.BMSFormConfig2();
            _tempEnvHigh.Title = "环境高温";
            _tempEnvHigh.MinWarnning = 20;
            _tempEnvHigh.MaxWarnning = 100;
            _tempEnvHigh.MinProtect = 20;
            _tempEnvHigh.MaxProtect = 100;
            _tempEnvHigh.MinProtectRecovery = 20;
            _tempEnvHigh.MaxProtectRecovery = 100;
            bmsFormCfgs.Add(_tempEnvHigh);

            Model.Setting.BMSFormConfig2 _tempEnvLow = new Model.Setting.BMSFormConfig2();
            _tempEnvLow.Title = "环境低温";
            _tempEnvLow.MinWarnning = -35;
            _tempEnvLow.MaxWarnning = 30;
            _tempEnvLow.MinProtect = -35;
            _tempEnvLow.MaxProtect = 30;
            _tempEnvLow.MinProtectRecovery = -35;
            _tempEnvLow.MaxProtectRecovery = 30;
            bmsFormCfgs.Add(_tempEnvLow);

            return bmsFormCfgs;
        }

        /// <summary>
        /// SystemCfgs is addressed by index elsewhere, for example [1] current, [3] start-up
        /// current and [6] cycle count, so pack order must stay fixed.
        /// </summary>
        public override ObservableCollection<SystemSettingPack> GenSystemSettingPack()
        {
            ObservableCollection<SystemSettingPack> _sysCfgs = new ObservableCollection<SystemSettingPack>();
            //0
            SystemSettingPack _cfg_Voltage = new SystemSettingPack(BMSInstance);
            _cfg_Voltage.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            _cfg_Voltage.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        // Polling is paused around each command so the queued request does not
                        // interleave with poll traffic on the shared port. Running on a task keeps
                        // the UI free.
                        manager.StopPolling(true);
                        SendPack chk = link.CalibrationReferenceVoltage(bms);
                        manager.Transfer_Enqueue(chk);
                        manager.ContinuePolling(true);
                    });
            }) });
            _cfg_Voltage.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack chk = link.CalibrationTotalVoltage(bms);
                        manager.Transfer_Enqueue(chk);
                        manager.ContinuePolling(true);
                    });
            }) });
            _sysCfgs.Add(_cfg_Voltage);
            //1
            SystemSettingPack _cfg_Current = new SystemSettingPack(BMSInstance);
            _cfg_Current.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig _cfg_ChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);
            _cfg_ChargeCurrent.CanCalibration = true;
            _cfg_ChargeCurrent.SetItemSource(15000, 15000, 30000);
            _cfg_ChargeCurrent.Calibration = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack chk = link.CalibrationChargingCurrent(bms);
                        manager.Transfer_Enqueue(chk);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_ChargeCurrent.CanReset = true;
            _cfg_ChargeCurrent.Reset = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        // Reset sends the charge calibration with a set value of 0.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        SendPack chk = link.CalibrationChargingCurrent(bms);
                        manager.Transfer_Enqueue(chk);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_Current.Configs.Add(_cfg_ChargeCurrent);

            _cfg_Current.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance) { IsTextBox = true, CanCalibration = true, Calibration = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack chk = link.CurrentZeroCalibration(bms);
                        manager.Transfer_Enqueue(chk);
                        manager.ContinuePolling(true);
                    });
            }) });

            SystemConfig _cfg_DisChargeCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            _cfg_DisChargeCurrent.CanCalibration = true;
            _cfg_DisChargeCurrent.SetItemSource(15000, 15000, 30000);
            _cfg_DisChargeCurrent.Calibration = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack chk = link.CalibrationDisChargingCurrent(bms);
                        manager.Transfer_Enqueue(chk);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_DisChargeCurrent.CanReset = true;
            _cfg_DisChargeCurrent.Reset = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        // Reset sends the discharge calibration with a set value of 0.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        SendPack chk = link.CalibrationDisChargingCurrent(bms);
                        manager.Transfer_Enqueue(chk);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_Current.Configs.Add(_cfg_DisChargeCurrent);
            _sysCfgs.Add(_cfg_Current);

            //2
            SystemSettingPack _cfg_CellNum = new SystemSettingPack(BMSInstance);
            _cfg_CellNum.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            _cfg_CellNum.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance) { IsTextBox = true, CanWrite = true, Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.SetNumberOfBattery(bms);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            }) });
            _sysCfgs.Add(_cfg_CellNum);

            //3
            SystemSettingPack _cfg_StartUpCurrent = new SystemSettingPack(BMSInstance);
            _cfg_StartUpCurrent.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig _cfg_StartUpCurrentConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            _cfg_StartUpCurrentConfig.SetItemSource(1, 1, 230);
            _cfg_StartUpCurrentConfig.CanWrite = true;
            _cfg_StartUpCurrentConfig.IsTextBox = true;
            _cfg_StartUpCurrentConfig.Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.SetCurrentLimitParameters(bms);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_StartUpCurrentConfig.CanRead = true;
            _cfg_StartUpCurrentConfig.Read = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.ReadCurrentLimitParameters(bms.Adr);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_StartUpCurrent.Configs.Add(_cfg_StartUpCurrentConfig);
            SystemConfig _cfg_CurrentLimitIndex = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            _cfg_CurrentLimitIndex.SetItemSource(5, 1, 100);
            _cfg_CurrentLimitIndex.IsCheckBox = true;
            _cfg_CurrentLimitIndex.CanWrite = true;
            _cfg_CurrentLimitIndex.Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                       var msg = link.ControlCommand(bms.SystemCfgs[3].Configs[1].BValue ? ControlCategory.OpenCurLimit : ControlCategory.H_Close, bms.Adr);
                       manager.Transfer_Enqueue(msg);
                       manager.ContinuePolling(true);
                    });
            });
            _cfg_StartUpCurrent.Configs.Add(_cfg_CurrentLimitIndex);
            _sysCfgs.Add(_cfg_StartUpCurrent);

            //4 间歇充电设置
            SystemSettingPack _cfg_IntermitenCharge = new SystemSettingPack(BMSInstance);
            _cfg_IntermitenCharge.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig _cfg_CapicityPercentageLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            _cfg_CapicityPercentageLimit.SetItemSource(75, 1, 96);
            _cfg_CapicityPercentageLimit.CanWrite = true;
            _cfg_CapicityPercentageLimit.Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.SetCapacityReleasePercentage(bms);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_IntermitenCharge.Configs.Add(_cfg_CapicityPercentageLimit);
            _sysCfgs.Add(_cfg_IntermitenCharge);

            //5
            SystemSettingPack _cfg_Capicity = new SystemSettingPack(BMSInstance);
            _cfg_Capicity.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            _cfg_Capicity.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance) { IsTextBox = true });
            _cfg_Capicity.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance) { IsTextBox = true });
            _cfg_Capicity.Configs.Add(new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance) { IsTextBox = true });
            _cfg_Capicity.HasRead = true;
            _cfg_Capicity.HasWrite = true;
            _cfg_Capicity.Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.SetPACKCapacityInfo(bms);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            });

            _cfg_Capicity.Read = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.GetPACKCapacityInfo(bms.Adr);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            });
            _sysCfgs.Add(_cfg_Capicity);

            //6
            SystemSettingPack _cfg_CircleTimes = new SystemSettingPack(BMSInstance);
            _cfg_CircleTimes.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig _cfgs_CircleTimesConfig = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            _cfgs_CircleTimesConfig.SetItemSource(0, 1, 65535);
            _cfgs_CircleTimesConfig.IsTextBox = true;
            _cfgs_CircleTimesConfig.CanWrite = true;
            _cfgs_CircleTimesConfig.Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                // Only 0 to 65534 is sent. Values outside that range are silently dropped with no
                // request.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                    if (bms.IsConnect)
                        Task.Factory.StartNew(() =>
                        {
                            manager.StopPolling(true);
                            SendPack msg = link.SetNumberOfCharges(bms);
                            manager.Transfer_Enqueue(msg);
                            manager.ContinuePolling(true);
                        });
                }
            });
            _cfg_CircleTimes.Configs.Add(_cfgs_CircleTimesConfig);
            _sysCfgs.Add(_cfg_CircleTimes);

            //7
            SystemSettingPack _cfg_ProdcutInfo = new SystemSettingPack(BMSInstance);
            _cfg_ProdcutInfo.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig _cfg_ProdcutInfo_BMS = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            _cfg_ProdcutInfo_BMS.IsText = true;
            _cfg_ProdcutInfo_BMS.IsTextBox = true;
            _cfg_ProdcutInfo_BMS.CanWrite = true;
            _cfg_ProdcutInfo_BMS.Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.SetBMSProductInformation(bms);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_ProdcutInfo.Configs.Add(_cfg_ProdcutInfo_BMS);
            SystemConfig _cfg_ProdcutInfo_PACKI = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            _cfg_ProdcutInfo_PACKI.IsText = true;
            _cfg_ProdcutInfo_PACKI.IsTextBox = true;
            _cfg_ProdcutInfo_PACKI.CanWrite = true;
            _cfg_ProdcutInfo_PACKI.CanWrite = true;
            _cfg_ProdcutInfo_PACKI.Write = new RelayCommand(() =>
            {
                RalvaTix.Model.BMS bms = (Model.BMS)SimpleIoc.Default.GetInstance(typeof(Model.BMS));
                ConfigManager config = (ConfigManager)SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager manager = (TaskManager)SimpleIoc.Default.GetInstance(typeof(TaskManager));
                CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(config.SelectedProtocalName);
                if (bms.IsConnect)
                    Task.Factory.StartNew(() =>
                    {
                        manager.StopPolling(true);
                        SendPack msg = link.SetPACKProductInformation(bms);
                        manager.Transfer_Enqueue(msg);
                        manager.ContinuePolling(true);
                    });
            });
            _cfg_ProdcutInfo.Configs.Add(_cfg_ProdcutInfo_PACKI);
            _sysCfgs.Add(_cfg_ProdcutInfo);

            return _sysCfgs;
        }

        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            // BitConverter on little-endian builds 0x0055 from these bytes. That value is written
            // to the single register 59.
            ushort hand = BitConverter.ToUInt16(new byte[] { 0x55, 0x00 }, 0);
            master.WriteMultipleRegisters(adr, 59, new ushort[]{ hand});
            return pack;
        }

        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
