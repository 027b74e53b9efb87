/*
 * Drives a battery management system over Modbus RTU on a serial port, moving values between its
 * holding registers and the shared BMS model. Connect opens the port and builds the Modbus master
 * that every register read and write here uses, so it must succeed before any polling, parameter,
 * clock, history or product-text call; DisConnect releases both. ModbusPolling decodes the live
 * block at register 0 and the product strings at register 150, turns status bits into text, and
 * rebuilds bound lists on the UI thread. SetParamSetting and GetParamSetting exchange one
 * 53-register block at 60, and they index the setting lists that the Gen methods build by
 * position.
 */
using Modbus.Device;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace RalvaTix.Protocals.ModbusProtocal
{
    /// <summary>
    /// Extends the abstract Modbus protocol class. The serial port object, IsConnect, SerialPort
    /// and BaudRate are declared outside this class and only set here. One instance holds one BMS
    /// model, passed in at construction, and writes every decoded value into it.
    /// </summary>
    public class ObveNex_Modbus_V1 : Abstract._ModbusProtocal
    {
        /// <summary>
        /// BMS实例
        /// </summary>
        private BMS BMSInstance = null;

        /// <summary>
        /// modbus主站设备
        /// </summary>
        private ModbusSerialMaster master;


        /// <summary>
        /// Stores the given BMS model for all later decoding and writing, and sets the three
        /// protocol identifier properties to fixed values. The constructor does no I/O, so the port
        /// is not touched until Connect.
        /// </summary>
        public ObveNex_Modbus_V1(BMS bms)
        {
            BMSInstance = bms;
            ProtocolSerial = 2;
            ProtocolVersion = 16;
            CustomSerial = 0;
        }

        /// <summary>
        /// 初始化监控数据。禁用或启用属性
        /// </summary>
        public override void InitMonitoringData()
        {
            // Sets only the visibility and enable flags that the UI reads for this protocol. Live
            // fields such as current, total voltage, SOC, SOH, cycles and capacities are switched
            // on, while independent, parallel and system-total fields are switched off. Because no
            // values are written, the call works before or after Connect; ModbusPolling fills the
            // values later.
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

            //左侧菜单栏
            BMSInstance.SwitchPage = true;
            BMSInstance.ShowExportPage = false;//Export页面
            BMSInstance.ShowHistoryPage = true;//历史记录
            BMSInstance.ShowTimeSetting = true;//时间设置
            BMSInstance.ShowParallerPage = false;//并联信息
            BMSInstance.ShowParaSettingPage = true;//参数设置
            BMSInstance.ShowSysSettingPage = true;//系统设置
            BMSInstance.ShowInternalVersion = false;//内部版本

            //Pack状态
            BMSInstance.PackStates.ShowACin = false;

            //协议设置
            BMSInstance.ShowProtocolSetting = false;

            //参数设置界面
            BMSInstance.PackStates.ShowChargeMOSState = true;//充电MOS
            // Among the pack states switched on in this group are the six that ModbusPolling
            // decodes from the high byte of register 11: high charge and discharge current, charge
            // and discharge MOS, current limit and heater.
            BMSInstance.PackStates.ShowSoldershts = false;//电流保险状态
            BMSInstance.PackStates.ShowDisChargeMOSState = true;//放电MOS
            BMSInstance.PackStates.ShowfullyCharge = false;//满充状态
            BMSInstance.PackStates.Showheater = true;//加热状态
            BMSInstance.PackStates.ShowLimit = true;//限流状态
            BMSInstance.PackStates.ShowStaticBalance = false;//静态平衡
            BMSInstance.PackStates.ShownomalChargeCurrent = true;//充电大电流
            BMSInstance.PackStates.ShownomalDisChargeCurrent = true;//放电大电流
            BMSInstance.PackStates.ShowCommLock = false;//锁定状态
            BMSInstance.PackStates.ShowCommCHG = false;//强制充电
            BMSInstance.PackStates.ShowVolDiffCHG = false;//压差充电
            BMSInstance.PackStates.ShowFireEx = false;//灭火状态
            BMSInstance.PackStates.ShowheaterSwitch = false;//加热输出
            BMSInstance.PackStates.ShowLEDAlarmSwitch = true;//LED报警
            BMSInstance.PackStates.ShowBeepAlarmSwitch = true;//蜂鸣器报警
            BMSInstance.PackStates.ShowLimitSwitch = true;//限流
            BMSInstance.PackStates.ShowForcedSleep = true;//强制休眠

            BMSInstance.ShowSignalTest = false;//信号检测页面
            BMSInstance.ShowAlarmRec = false;//报警记录

            //协议设置
            BMSInstance.ProtocolSetting.Mode = -1;

        }
        #region other methods

        /// <summary>
        /// ObveNex_Modbus 产品信息
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public override SendPack SetBMSProductInformation(BMS bms)
        {
            // Writes the BMS product string straight to the device through the Modbus master
            // instead of building a send pack, and returns null on every path. The text is taken
            // from the first item of the first system setting pack.
            string setStr = bms.SystemCfgs[0].Configs[0].SetStrValue;
            // Text longer than 20 characters does not fit the ten 16-bit registers reserved for
            // it, so the method returns before anything is written.
            if (setStr.Length > 20)
            {
                return null; ;
            }
            else if (setStr.Length < 20)
            {
                setStr.PadRight(20, ' ');
            }
            // The buffer starts zero-filled, so text shorter than 20 bytes goes out with NUL bytes
            // in the unused tail; GetProdcutMsg strips those NULs when the string is read back.
            byte[] buffer = new byte[20];
            // Encoding.ASCII turns each character outside the 7-bit range into '?', so the byte
            // count equals the character count. The 20-character check above therefore also bounds
            // the Array.Copy below.
            byte[] vs = Encoding.ASCII.GetBytes(setStr);
            Array.Copy(vs, 0, buffer, 0, vs.Length);
            ushort[] ret = new ushort[10];
            for (int i = 0; i < ret.Length; i++)
            {
                // Packs two text bytes per register with the earlier byte in the high half. On a
                // little-endian host BitConverter reads the array's first element as the low byte,
                // and the array lists buffer[2i+1] first. For example, the text "AB" gives bytes
                // 0x41 and 0x42 and the register value 0x4142; UshortToByte restores the same
                // order on read.
                ret[i] = BitConverter.ToUInt16(new byte[] { buffer[2 * i + 1], buffer[2 * i] }, 0);
            }
            // Ten registers starting at 160 hold the BMS string. ModbusPolling reads them back as
            // bytes 20 to 39 of its 30-register read from address 150.
            master.WriteMultipleRegisters(bms.Adr, 160, ret);
            return null;
        }

        /// <summary>
        /// ObveNex_Modbus 组包产品信息
        /// </summary>
        /// <param name="bms"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS bms)
        {
            // Same procedure as SetBMSProductInformation, but the text comes from the second item
            // of the first system setting pack. It lands in registers 170 to 179, which
            // ModbusPolling reads back as bytes 40 to 59 of its product block.
            string setStr = bms.SystemCfgs[0].Configs[1].SetStrValue;
            if (setStr.Length > 20)
            {
                return null; ;
            }
            else if (setStr.Length < 20)
            {
                setStr.PadRight(20, ' ');
            }
            byte[] buffer = new byte[20];
            byte[] vs = Encoding.ASCII.GetBytes(setStr);
            Array.Copy(vs, 0, buffer, 0, vs.Length);
            ushort[] ret = new ushort[10];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = BitConverter.ToUInt16(new byte[] { buffer[2 * i + 1], buffer[2 * i] }, 0);
            }
            master.WriteMultipleRegisters(bms.Adr, 170, ret);
            return null;
        }

        /// <summary>
        /// 设置参数设置
        /// </summary>
        public override void SetParamSetting()
        {
            // Builds the full 53-register parameter block and writes it in one Modbus call, so
            // every field must parse. double.Parse uses the current culture and throws on empty or
            // malformed text. Nothing here catches the exception, and because the write comes
            // last, a parse failure leaves the device unchanged.
            ushort[] buffer = new ushort[53];
            // Cell and pack voltage thresholds are sent in thousandths, so a warning value of
            // "3.65" becomes 3650. Register order does not follow FormCfg1 order: registers 0 to 3
            // take entry 2, 4 to 7 take entry 0, 8 to 11 take entry 3, and 12 to 15 take entry 1.
            // GetParamSetting mirrors this mapping.
            buffer[0] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].WarnningValue) * 1000);
            buffer[1] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].ProtectValue) * 1000);
            buffer[2] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].ProtectionRecoveryValue) * 1000);
            // Delays are sent in hundreds of the setting's own unit, and the cast truncates toward
            // zero. "2000" becomes 20, and "2050" also becomes 20, which reads back as 2000.
            buffer[3] = (ushort)(double.Parse(BMSInstance.FormCfg1[2].ProtectionDelayValue) / 100);

            buffer[4] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].WarnningValue) * 1000);
            buffer[5] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].ProtectValue) * 1000);
            buffer[6] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].ProtectionRecoveryValue) * 1000);
            buffer[7] = (ushort)(double.Parse(BMSInstance.FormCfg1[0].ProtectionDelayValue) / 100);

            buffer[8] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].WarnningValue) * 1000);
            buffer[9] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].ProtectValue) * 1000);
            buffer[10] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].ProtectionRecoveryValue) * 1000);
            buffer[11] = (ushort)(double.Parse(BMSInstance.FormCfg1[3].ProtectionDelayValue) / 100);

            buffer[12] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].WarnningValue) * 1000);
            buffer[13] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].ProtectValue) * 1000);
            buffer[14] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].ProtectionRecoveryValue) * 1000);
            buffer[15] = (ushort)(double.Parse(BMSInstance.FormCfg1[1].ProtectionDelayValue) / 100);

            // BmsCfgs entry 0 fills registers 16 to 18, with its third item divided by 100. In
            // GenSettingPack the third item of that pack ranges from 500 to 10000, so the register
            // holds 5 to 100.
            buffer[16] = (ushort)double.Parse(BMSInstance.BmsCfgs[0].Configs[0].NewValue);
            buffer[17] = (ushort)double.Parse(BMSInstance.BmsCfgs[0].Configs[1].NewValue);
            buffer[18] = (ushort)(double.Parse(BMSInstance.BmsCfgs[0].Configs[2].NewValue) / 100);

            // BmsCfgs entry 2 is the only pack indexed up to Configs[5], which matches the
            // six-item discharge pack in GenSettingPack. Its first five items go to registers 19
            // to 23. The third is divided by 100 and the fifth by 25, so a fifth item of 300
            // becomes 12 and reads back as 300.
            buffer[19] = (ushort)double.Parse(BMSInstance.BmsCfgs[2].Configs[0].NewValue);
            buffer[20] = (ushort)double.Parse(BMSInstance.BmsCfgs[2].Configs[1].NewValue);
            buffer[21] = (ushort)(double.Parse(BMSInstance.BmsCfgs[2].Configs[2].NewValue) / 100);
            buffer[22] = (ushort)double.Parse(BMSInstance.BmsCfgs[2].Configs[3].NewValue);
            buffer[23] = (ushort)(double.Parse(BMSInstance.BmsCfgs[2].Configs[4].NewValue) / 25);

            // Temperatures are sent in tenths of a degree, so "45.5" becomes 455. Entries 0, 2, 4
            // and 5 are cast straight to ushort; in GenFormSetting2 those positions hold the four
            // high-temperature rows, whose minimums are 20 or 30.
            buffer[24] = (ushort)(double.Parse(BMSInstance.FormCfg2[0].WarnningValue) * 10);
            buffer[25] = (ushort)(double.Parse(BMSInstance.FormCfg2[0].ProtectValue) * 10);
            buffer[26] = (ushort)(double.Parse(BMSInstance.FormCfg2[0].ProtectionRecoveryValue) * 10);

            buffer[27] = (ushort)(double.Parse(BMSInstance.FormCfg2[2].WarnningValue) * 10);
            buffer[28] = (ushort)(double.Parse(BMSInstance.FormCfg2[2].ProtectValue) * 10);
            buffer[29] = (ushort)(double.Parse(BMSInstance.FormCfg2[2].ProtectionRecoveryValue) * 10);

            // Entries 1, 3 and 6 go through short first so that negative values keep their
            // two's-complement bit pattern. For example, "-10" gives -100 as a short and 65436 as
            // the register value, and the cast back to short in GetParamSetting restores -100.
            // These positions hold the low-temperature rows, which allow values down to -35 in
            // GenFormSetting2.
            buffer[30] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[1].WarnningValue) * 10);
            buffer[31] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[1].ProtectValue) * 10);
            buffer[32] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[1].ProtectionRecoveryValue) * 10);

            buffer[33] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[3].WarnningValue) * 10);
            buffer[34] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[3].ProtectValue) * 10);
            buffer[35] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[3].ProtectionRecoveryValue) * 10);

            buffer[36] = (ushort)(double.Parse(BMSInstance.FormCfg2[4].WarnningValue) * 10);
            buffer[37] = (ushort)(double.Parse(BMSInstance.FormCfg2[4].ProtectValue) * 10);
            buffer[38] = (ushort)(double.Parse(BMSInstance.FormCfg2[4].ProtectionRecoveryValue) * 10);

            buffer[39] = (ushort)(double.Parse(BMSInstance.FormCfg2[5].WarnningValue) * 10);
            buffer[40] = (ushort)(double.Parse(BMSInstance.FormCfg2[5].ProtectValue) * 10);
            buffer[41] = (ushort)(double.Parse(BMSInstance.FormCfg2[5].ProtectionRecoveryValue) * 10);

            buffer[42] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[6].WarnningValue) * 10);
            buffer[43] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[6].ProtectValue) * 10);
            buffer[44] = (ushort)(short)(double.Parse(BMSInstance.FormCfg2[6].ProtectionRecoveryValue) * 10);

            // BmsCfgs entry 3 sends items 0 and 2 as voltages in thousandths (registers 45 and 49)
            // and items 1 and 3 unscaled (registers 46 and 50). With the GenSettingPack ranges of
            // 3.3 to 4.5 and 2 to 4, the scaled registers hold 3300 to 4500 and 2000 to 4000.
            buffer[45] = (ushort)(double.Parse(BMSInstance.BmsCfgs[3].Configs[0].NewValue) * 1000);
            buffer[46] = (ushort)double.Parse(BMSInstance.BmsCfgs[3].Configs[1].NewValue);

            // BmsCfgs entry 1 is split across registers 47, 48 and 52, and only the first item is
            // scaled by 1000. With that item's range of 20 to 65 in GenSettingPack, the register
            // holds up to 65000, which still fits in 16 bits.
            buffer[47] = (ushort)(double.Parse(BMSInstance.BmsCfgs[1].Configs[0].NewValue) * 1000);
            buffer[48] = (ushort)double.Parse(BMSInstance.BmsCfgs[1].Configs[1].NewValue);

            buffer[49] = (ushort)(double.Parse(BMSInstance.BmsCfgs[3].Configs[2].NewValue) * 1000);
            buffer[50] = (ushort)double.Parse(BMSInstance.BmsCfgs[3].Configs[3].NewValue);

            // Register 51 holds the sixth discharge-pack item in steps of 25, and register 52
            // holds the third battery-parameter item unscaled. Both sit after the temperature and
            // voltage blocks rather than next to the rest of their packs.
            buffer[51] = (ushort)(double.Parse(BMSInstance.BmsCfgs[2].Configs[5].NewValue) / 25);
            buffer[52] = (ushort)double.Parse(BMSInstance.BmsCfgs[1].Configs[2].NewValue);

            // All 53 values go to holding registers 60 to 112 in one write-multiple request.
            // GetParamSetting reads the same range back.
            master.WriteMultipleRegisters(BMSInstance.Adr, 60, buffer);
        }

        /// <summary>
        /// 获取参数设置
        /// </summary>
        public override void GetParamSetting()
        {
            try
            {
                // Reads the 53 registers from address 60 that SetParamSetting writes and undoes
                // each scaling. The whole body sits in a try with an empty catch. If a timeout, a
                // missing master or a short reply stops it partway, fields already set stay
                // updated and the remaining fields keep their old values.
                ushort[] buffer = master.ReadHoldingRegisters(BMSInstance.Adr, 60, 53);

                // Thousandths are divided back by 1000 as a double before formatting, so 3650
                // becomes "3.65". ToString follows the current culture, the same culture that
                // double.Parse uses in SetParamSetting.
                BMSInstance.FormCfg1[0].SetWarnningValue(((double)buffer[4] / 1000).ToString());
                BMSInstance.FormCfg1[0].SetProtectValue(((double)buffer[5] / 1000).ToString());
                BMSInstance.FormCfg1[0].SetProtectionRecoveryValue(((double)buffer[6] / 1000).ToString());
                // Delays come back by multiplying the register value by 100 in integer arithmetic,
                // so 20 gives "2000".
                BMSInstance.FormCfg1[0].SetProtectionDelayValue((buffer[7] * 100).ToString());

                BMSInstance.FormCfg1[1].SetWarnningValue(((double)buffer[12] / 1000).ToString());
                BMSInstance.FormCfg1[1].SetProtectValue(((double)buffer[13] / 1000).ToString());
                BMSInstance.FormCfg1[1].SetProtectionRecoveryValue(((double)buffer[14] / 1000).ToString());
                BMSInstance.FormCfg1[1].SetProtectionDelayValue((buffer[15] * 100).ToString());

                BMSInstance.FormCfg1[2].SetWarnningValue(((double)buffer[0] / 1000).ToString());
                BMSInstance.FormCfg1[2].SetProtectValue(((double)buffer[1] / 1000).ToString());
                BMSInstance.FormCfg1[2].SetProtectionRecoveryValue(((double)buffer[2] / 1000).ToString());
                BMSInstance.FormCfg1[2].SetProtectionDelayValue((buffer[3] * 100).ToString());

                BMSInstance.FormCfg1[3].SetWarnningValue(((double)buffer[8] / 1000).ToString());
                BMSInstance.FormCfg1[3].SetProtectValue(((double)buffer[9] / 1000).ToString());
                BMSInstance.FormCfg1[3].SetProtectionRecoveryValue(((double)buffer[10] / 1000).ToString());
                BMSInstance.FormCfg1[3].SetProtectionDelayValue((buffer[11] * 100).ToString());

                // BmsCfgs values are passed as numbers rather than strings. Item 2 of packs 0 and
                // 2 is multiplied by 100, and items 4 and 5 of pack 2 are multiplied by 25,
                // reversing the divisions in SetParamSetting.
                BMSInstance.BmsCfgs[0].Configs[0].SetValue(buffer[16]);
                BMSInstance.BmsCfgs[0].Configs[1].SetValue(buffer[17]);
                BMSInstance.BmsCfgs[0].Configs[2].SetValue(buffer[18] * 100);

                BMSInstance.BmsCfgs[2].Configs[0].SetValue(buffer[19]);
                BMSInstance.BmsCfgs[2].Configs[1].SetValue(buffer[20]);
                BMSInstance.BmsCfgs[2].Configs[2].SetValue(buffer[21] * 100);
                BMSInstance.BmsCfgs[2].Configs[3].SetValue(buffer[22]);
                BMSInstance.BmsCfgs[2].Configs[4].SetValue(buffer[23] * 25);
                // Register 51 is read into item 5 of pack 2 together with the other discharge
                // items, although in the register map it sits after the temperature block.
                BMSInstance.BmsCfgs[2].Configs[5].SetValue(buffer[51] * 25);

                // Every temperature register is read as a short before scaling by 0.1, so 65436
                // becomes -100 and then about -10. Positive tenths up to 32767 come back
                // unchanged, which covers the high-temperature rows that the write path casts
                // straight to ushort.
                BMSInstance.FormCfg2[0].SetWarnningValue((((short)buffer[24]) * 0.1).ToString());
                BMSInstance.FormCfg2[0].SetProtectValue((((short)buffer[25]) * 0.1).ToString());
                BMSInstance.FormCfg2[0].SetProtectionRecoveryValue((((short)buffer[26]) * 0.1).ToString());

                BMSInstance.FormCfg2[2].SetWarnningValue((((short)buffer[27]) * 0.1).ToString());
                BMSInstance.FormCfg2[2].SetProtectValue((((short)buffer[28]) * 0.1).ToString());
                BMSInstance.FormCfg2[2].SetProtectionRecoveryValue((((short)buffer[29]) * 0.1).ToString());

                // Voltages from registers 45, 49 and 47 are divided by 1000.0 so the result keeps
                // its fraction, and 3300 becomes 3.3. The neighbouring registers 46, 50 and 48
                // pass through unscaled.
                BMSInstance.BmsCfgs[3].Configs[0].SetValue(buffer[45] / 1000.0);
                BMSInstance.BmsCfgs[3].Configs[1].SetValue(buffer[46]);
                BMSInstance.BmsCfgs[3].Configs[2].SetValue(buffer[49] / 1000.0);
                BMSInstance.BmsCfgs[3].Configs[3].SetValue(buffer[50]);

                BMSInstance.FormCfg2[1].SetWarnningValue((((short)buffer[30]) * 0.1).ToString());
                BMSInstance.FormCfg2[1].SetProtectValue((((short)buffer[31]) * 0.1).ToString());
                BMSInstance.FormCfg2[1].SetProtectionRecoveryValue((((short)buffer[32]) * 0.1).ToString());

                BMSInstance.FormCfg2[3].SetWarnningValue((((short)buffer[33]) * 0.1).ToString());
                BMSInstance.FormCfg2[3].SetProtectValue((((short)buffer[34]) * 0.1).ToString());
                BMSInstance.FormCfg2[3].SetProtectionRecoveryValue((((short)buffer[35]) * 0.1).ToString());

                BMSInstance.BmsCfgs[1].Configs[0].SetValue(buffer[47] / 1000.0);
                BMSInstance.BmsCfgs[1].Configs[1].SetValue(buffer[48]);
                BMSInstance.BmsCfgs[1].Configs[2].SetValue(buffer[52]);

                BMSInstance.FormCfg2[4].SetWarnningValue((((short)buffer[36]) * 0.1).ToString());
                BMSInstance.FormCfg2[4].SetProtectValue((((short)buffer[37]) * 0.1).ToString());
                BMSInstance.FormCfg2[4].SetProtectionRecoveryValue((((short)buffer[38]) * 0.1).ToString());

                BMSInstance.FormCfg2[6].SetWarnningValue((((short)buffer[42]) * 0.1).ToString());
                BMSInstance.FormCfg2[6].SetProtectValue((((short)buffer[43]) * 0.1).ToString());
                BMSInstance.FormCfg2[6].SetProtectionRecoveryValue((((short)buffer[44]) * 0.1).ToString());

                BMSInstance.FormCfg2[5].SetWarnningValue((((short)buffer[39]) * 0.1).ToString());
                BMSInstance.FormCfg2[5].SetProtectValue((((short)buffer[40]) * 0.1).ToString());
                BMSInstance.FormCfg2[5].SetProtectionRecoveryValue((((short)buffer[41]) * 0.1).ToString());
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// ushort[]转byte[]
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] UshortToByte(ushort[] data)
        {
            // Splits each register into two bytes with the high byte first, giving an array twice
            // as long. On a little-endian host GetBytes returns the low byte at index 0, so index
            // 1 is written first, and 0x4142 becomes 0x41 then 0x42. This reverses the packing
            // done by the product-information setters. An empty input gives an empty result.
            byte[] ret = new byte[data.Length * 2];
            for (int i = 0; i < data.Length; i++)
            {
                ret[i * 2] = BitConverter.GetBytes(data[i])[1];
                ret[i * 2 + 1] = BitConverter.GetBytes(data[i])[0];
            }
            return ret;
        }
        /// <summary>
        /// 获取产品信息
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public string[] GetProdcutMsg(byte[] buffer)
        {
            // Expects at least 60 bytes, such as the 30-register read in ModbusPolling, and cuts
            // them into three fixed 20-byte ASCII fields: software version, BMS information and
            // pack information. A shorter array makes GetString throw.
            string[] str = new string[3];
            string soft = System.Text.Encoding.ASCII.GetString(buffer, 0, 20);
            string bms = System.Text.Encoding.ASCII.GetString(buffer, 20, 20);
            string pack = System.Text.Encoding.ASCII.GetString(buffer, 40, 20);
            // Removes NUL padding and every space, including spaces inside the text, so "AB C"
            // comes back as "ABC". A field that holds only padding gives an empty string.
            str[0] = soft.Replace("\0", "").Replace(" ", "");
            str[1] = bms.Replace("\0", "").Replace(" ", "");
            str[2] = pack.Replace("\0", "").Replace(" ", "");
            return str;
        }

        /// <summary>
        /// modbus轮询
        /// </summary>
        /// <returns></returns>
        public override int ModbusPolling()
        {
            ushort[] buffer;
            // Returns -1 when polling is paused and -2 when an exception is caught. The value 0 is
            // assigned only inside the UI block further down.
            int iret = -1;
            try
            {
                // TaskManager is fetched from the IoC container on every poll. PollingControl is
                // checked before each of the two reads, and when it is false the method returns -1
                // without touching the port.
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                if (!taskManager.PollingControl)
                {
                    return -1;
                }
                // Reads 37 registers from address 0. Live values are in 0 to 7, status words in 9
                // to 11, cell voltages in 15 to 30, and temperatures in 31 to 36. Registers 6, 8
                // and 12 to 14 are read but not used here.
                buffer = master.ReadHoldingRegisters(BMSInstance.Adr, 0x00, 37);
                // Clears the communication failure count and marks a frame received (the watchdog
                // then reports RUNNING) once a read succeeds.
                taskManager.communication = 0;
                taskManager.CommIndex = true;
                // Live values go to the MonitoringData slot at SelectPack - 1, so SelectPack is
                // 1-based, and a value of 0 or beyond the list throws and ends the poll with -2.
                // Current and total voltage are hundredths, so 1234 becomes 12.34. The current
                // register is taken as unsigned, so the value stored here is never negative.
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectCurrent = ((double)buffer[0] / 100);
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].AllVoltage = ((double)buffer[1] / 100);
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOC = buffer[2];
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SelectSOH = buffer[3];
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].RemainingCapacity = buffer[4];
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].FullCapacity = buffer[5];
                // Cycles come from register 7. Registers 2 to 5 are copied unscaled into SOC, SOH,
                // remaining capacity and full capacity.
                BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Cycles = buffer[7];

                // On a little-endian host GetBytes puts the low byte of register 9 at index 0. The
                // low byte therefore becomes GetAlarmStr's first argument and the high byte its
                // second.
                byte[] extand9 = BitConverter.GetBytes(buffer[9]);
                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = GetAlarmStr(extand9[0], extand9[1]);
                byte[] extand11 = BitConverter.GetBytes(buffer[11]);
                byte[] extand10 = BitConverter.GetBytes(buffer[10]);
                // Bit 0x40 of register 11's low byte chooses the wording for protection bit 0x40.
                // When the bit is set, isShort is 0, which GetProtectStr reports as a short
                // circuit; when it is clear, isShort is 1, reported as reverse connection. The
                // same low byte also goes to GetFaultStr, where 0x40 is a separate fault entry.
                byte isShort = (byte)((extand11[0] & 0x40) == 0x40 ? 0 : 1);
                // The low byte of register 10 is the first protection byte, holding the voltage
                // and current bits. Its high byte is the second protection byte, holding the
                // temperature bits.
                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = GetProtectStr(extand10[0], extand10[1], isShort);
                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = GetFaultStr(extand11[0]);

                // The Current* properties are copied from the per-pack arrays just filled, so they
                // show the pack that was selected during this poll.
                BMSInstance.CurrentMalfunctionState = BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1];
                BMSInstance.CurrentProtectionState = BMSInstance.ProtectionState[BMSInstance.SelectPack - 1];
                BMSInstance.CurrentWarnningState = BMSInstance.WarnningState[BMSInstance.SelectPack - 1];

                // The high byte of register 11 carries the pack state bits: 0x01 and 0x02 are high
                // charge and discharge current, 0x04 and 0x08 the charge and discharge MOS, 0x10
                // the current limit, and 0x80 the heater. Bits 0x20 and 0x40 are not decoded.
                BMSInstance.PackStates.NomalChargeCurrent = (extand11[1] & 0x01) == 0x01;
                BMSInstance.PackStates.NomalDisChargeCurrent = (extand11[1] & 0x02) == 0x02;
                BMSInstance.PackStates.UpdateChargeMOSState((extand11[1] & 0x04) == 0x04);
                BMSInstance.PackStates.UpdateDisChargeMOSState((extand11[1] & 0x08) == 0x08);
                BMSInstance.PackStates.Limit = (extand11[1] & 0x10) == 0x10;
                BMSInstance.PackStates.Heater = (extand11[1] & 0x80) == 0x80;

                // CheckBeginInvokeOnUI runs the block at once when already on the UI thread and
                // otherwise queues it there, because collections bound to WPF views must change on
                // their owning thread. The closure captures buffer, which is a new array on each
                // poll, so a later poll does not alter the data this block reads.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Both lists are cleared and refilled on every poll, so they reflect only the
                    // latest read.
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Clear();
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Clear();
                    var single = new System.Collections.Generic.List<int>();
                    for (int i = 0; i < 16; i++)
                    {
                        // Cells whose register reads 0xFFFF are skipped, and each added cell keeps
                        // its 1-based position. If register 17 is 0xFFFF, cells 1, 2, 4 and onward
                        // are added and cell 3 is absent.
                        if (buffer[15 + i] != 0xffff)
                        {
                            BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Add(new SingleBatteryVoltage(i + 1, buffer[15 + i]));
                            single.Add(buffer[15 + i]);
                        }
                    }
                    // DefaultIfEmpty makes Max and Min return 0 instead of throwing when every
                    // cell reads 0xFFFF, and the difference is then 0. With cells at 3300, 3310
                    // and 3295, the maximum is 3310, the minimum 3295, and the difference 15.
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage = single.DefaultIfEmpty().Max();
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage = single.DefaultIfEmpty().Min();
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].VoltageDifference = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MaxSingleBatteryVoltage - BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].MinSingleBatteryVoltage;
                    for (int i = 0; i < 4; i++)
                    {
                        // The four cell temperatures in registers 31 to 34, then MOS in 35 and
                        // ambient in 36, are signed tenths. A raw value of 65436 reads as -100 and
                        // gives about -10 degrees.
                        BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo("温度" + (i + 1).ToString(), ((short)buffer[31 + i] * 0.1)));
                    }
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo("MOS温度", ((short)buffer[35] * 0.1)));
                    BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Add(new TemperatureInfo("环境温度", ((short)buffer[36] * 0.1)));
                    iret = 0;
                });
                // A 150 ms pause separates the live read from the product-information read.
                // PollingControl is checked again afterwards, so a pause requested during the
                // first read takes effect before the second read.
                Thread.Sleep(150);
                if (!taskManager.PollingControl)
                {
                    return -1;
                }
                // Thirty registers from address 150 hold three 20-byte strings. The software
                // version is in 150 to 159, followed by the BMS and pack strings that the two
                // product-information setters write at 160 and 170.
                ushort[] info = master.ReadHoldingRegisters(BMSInstance.Adr, 150, 30);
                byte[] vers = UshortToByte(info);
                string[] str = GetProdcutMsg(vers);
                BMSInstance.SoftWareVersion = str[0] != "" ? str[0] : "";
                BMSInstance.BMSInfo = str[1] != "" ? str[1] : "";
                BMSInstance.PACKInfo = str[2] != "" ? str[2] : "";
                // CurrentMonitoringData is assigned only after both reads succeed. A failure in
                // the product read leaves this property at its earlier value, even though the slot
                // itself was already updated.
                BMSInstance.CurrentMonitoringData = BMSInstance.MonitoringData[BMSInstance.SelectPack - 1];
            }
            catch (Exception ex)
            {
                // Any exception ends the poll with -2, including a Modbus timeout after the 3000
                // ms port limit. Values decoded before the failure stay in the model.
                iret = -2;
            }
            return iret;
        }



        /// <summary>
        /// 连接设备
        /// </summary>
        /// <param name="serialPort"></param>
        /// <param name="baudRate"></param>
        /// <returns>连接状态</returns>
        public override int Connect(string serialPort, int baudRate)
        {
            // Returns 0 once the port is open and the RTU master exists. Returns -2 when any step
            // throws, for example when the port name is unknown or already in use.
            int ret = -1;
            try
            {
                SerialPort = serialPort;
                BaudRate = baudRate;
                // The SerialPort object is reused if one exists and takes the current port name.
                // DisConnect sets it to null, so the next Connect builds a new one for the named
                // port.
                if (_SerialPort == null)
                {
                    _SerialPort = new System.IO.Ports.SerialPort(SerialPort);
                }
                _SerialPort.PortName = SerialPort;
                // Line settings are fixed at 8 data bits, no parity and one stop bit. Only the
                // port name and the baud rate come from the caller.
                _SerialPort.BaudRate = BaudRate;
                _SerialPort.Parity = Parity.None;
                _SerialPort.StopBits = StopBits.One;
                _SerialPort.DataBits = 8;
                // The 3000 ms read and write timeouts limit how long one Modbus request can block
                // before it throws. ModbusPolling turns that exception into -2, and
                // GetParamSetting swallows it.
                _SerialPort.ReadTimeout = 3000;
                _SerialPort.WriteTimeout = 3000;
                // IsConnect is set only after Open succeeds. If Open throws, IsConnect keeps its
                // earlier value and master is not replaced.
                _SerialPort.Open();
                IsConnect = true;
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                // CreateRtu wraps the opened port in an RTU master. Every register access in this
                // class goes through this field, so calling any of them before Connect has ever
                // succeeded throws a NullReferenceException.
                master = ModbusSerialMaster.CreateRtu(_SerialPort);
                ret = 0;
            }
            catch (Exception ex)
            {
                ret = -2;
            }
            return ret;
        }

        /// <summary>
        /// 获取保护状态
        /// </summary>
        /// <param name="status1">字段3</param>
        /// <param name="status2">字段2</param>
        /// <param name="status3">短路信息字段4的bit6</param>
        /// <returns>保护状态</returns>
        public string GetProtectStr(byte status1, byte status2, byte? status3)
        {
            // Builds a comma-separated list from two protection bytes, testing the first byte from
            // the high bit down and the second from 0x40 down. For example, status1 0x21 and
            // status2 0x04 give "放电过流,单体过压,充电低温". Bit 0x80 of status2 is not tested. The 0x80
            // entry of status1 comes from the resource manager, while the other entries are fixed
            // Chinese text.
            string str = "";
            if ((status1 & 0x80) == 0x80)
            {
                str += ResourceManager.Current.GetStringResourceByKey("ChargerHighVoltage") + ",";
            }
            if ((status1 & 0x40) == 0x40)
            {
                // status3 is nullable, and only an exact 1 selects reverse connection. Both 0 and
                // null give short circuit.
                if (status3 == 1)
                {
                    str += "反接,";
                }
                else
                {
                    str += "短路 ,";
                }
            }
            if ((status1 & 0x20) == 0x20)
            {
                str += "放电过流,";
            }
            if ((status1 & 0x10) == 0x10)
            {
                str += "充电过流,";
            }
            if ((status1 & 0x08) == 0x08)
            {
                str += "总体过放,";
            }
            if ((status1 & 0x04) == 0x04)
            {
                str += "总体过压,";
            }
            if ((status1 & 0x02) == 0x02)
            {
                str += "单体过放,";
            }
            if ((status1 & 0x01) == 0x01)
            {
                str += "单体过压,";
            }

            if ((status2 & 0x40) == 0x40)
            {
                str += "环境低温,";
            }
            if ((status2 & 0x20) == 0x20)
            {
                str += "环境高温,";
            }
            if ((status2 & 0x10) == 0x10)
            {
                str += "MOS高温,";
            }
            if ((status2 & 0x08) == 0x08)
            {
                str += "放电低温,";
            }
            if ((status2 & 0x04) == 0x04)
            {
                str += "充电低温,";
            }
            if ((status2 & 0x02) == 0x02)
            {
                str += "放电高温,";
            }
            if ((status2 & 0x01) == 0x01)
            {
                str += "充电高温,";
            }

            // Collapses doubled commas and trims trailing commas, so the result does not end with
            // a comma. The check skips Replace and TrimEnd on an empty string.
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            // When no bit is set, the result is "无" rather than an empty string, so callers always
            // receive display text.
            if (str == string.Empty)
            {
                str = "无";
            }
            return str;
        }
        /// <summary>
        /// 获取故障状态
        /// </summary>
        /// <param name="status5">最高BIT的状态值</param>
        /// <returns>故障状态</returns>
        public string GetFaultStr(byte status5)
        {
            // Decodes one fault byte in the same way as GetProtectStr, testing from the high bit
            // down. Bit 0x08 is not tested. For example, 0x03 gives "放电MOS故障,充电MOS故障".
            string str = "";
            if ((status5 & 0x80) == 0x80)
            {
                str += "加热膜故障,";
            }
            if ((status5 & 0x40) == 0x40)
            {
                str += "限流故障,";
            }
            if ((status5 & 0x20) == 0x20)
            {
                str += "采样故障,";
            }
            if ((status5 & 0x10) == 0x10)
            {
                str += "电芯故障,";
            }
            if ((status5 & 0x04) == 0x04)
            {
                str += "NTC故障 ,";
            }
            if ((status5 & 0x02) == 0x02)
            {
                str += "放电MOS故障,";
            }
            if ((status5 & 0x01) == 0x01)
            {
                str += "充电MOS故障,";
            }
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }

            if (str == string.Empty)
            {
                str = "无";
            }
            return str;
        }
        /// <summary>
        /// 获取报警状态
        /// </summary>
        /// <param name="status8">最高BIT角标为8的状态数组</param>
        /// <param name="status9">最低BIT的状态值</param>
        /// <returns>报警状态</returns>
        public string GetAlarmStr(byte status8, byte status9)
        {
            // Decodes two alarm bytes. Bits 0x01 to 0x20 of status8 give voltage and current
            // alarms, and all eight bits of status9 give charge-level and temperature alarms. Bits
            // 0x40 and 0x80 of status8 are not tested. Entries appear from the high bit down,
            // status8 before status9, and "无" is returned when none is set.
            string str = "";

            if ((status8 & 0x20) == 0x20)
            {
                str += "放电过流 ,";
            }
            if ((status8 & 0x10) == 0x10)
            {
                str += "充电过流 ,";
            }
            if ((status8 & 0x08) == 0x08)
            {
                str += "总压低压 ,";
            }
            if ((status8 & 0x04) == 0x04)
            {
                str += "总压过压 ,";
            }
            if ((status8 & 0x02) == 0x02)
            {
                str += "单体低压 ,";
            }
            if ((status8 & 0x01) == 0x01)
            {
                str += "单体过压 ,";
            }

            if ((status9 & 0x80) == 0x80)
            {
                str += "电量低 ,";
            }
            if ((status9 & 0x40) == 0x40)
            {
                str += "MOS高温 ,";
            }
            if ((status9 & 0x20) == 0x20)
            {
                str += "环境低温 ,";
            }
            if ((status9 & 0x10) == 0x10)
            {
                str += "环境高温 ,";
            }
            if ((status9 & 0x08) == 0x08)
            {
                str += "放电低温,";
            }
            if ((status9 & 0x04) == 0x04)
            {
                str += "充电低温 ,";
            }
            if ((status9 & 0x02) == 0x02)
            {
                str += "放电高温 ,";
            }
            if ((status9 & 0x01) == 0x01)
            {
                str += "充电高温 ,";
            }

            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace(",,", ",").TrimEnd(',');
            }
            if (str == string.Empty)
            {
                str = "无";
            }
            return str;
        }

        /// <summary>
        /// 断开设备通讯连接
        /// </summary>
        /// <returns>断开状态</returns>
        public override int DisConnect()
        {
            // Returns 0 when the port was open and closed without error, and also when there was
            // nothing to close. Returns -2 if Close or Dispose throws.
            int ret = -1;
            try
            {
                if (_SerialPort != null && _SerialPort.IsOpen)
                {
                    _SerialPort.Close();
                    // The master is disposed only inside this branch, so a port that is not open
                    // leaves the master untouched.
                    master.Dispose();
                    IsConnect = false;
                }
                ret = 0;
            }
            catch (Exception ex)
            {
                ret = -2;
            }
            // Runs on every path, including after Close or Dispose throws.
            _SerialPort = null;
            return ret;
        }

        /// <summary>
        /// 生成设置页面中第一个BMS设置页面 20200727
        /// </summary>
        /// <returns></returns>
        public override System.Collections.ObjectModel.ObservableCollection<Model.Setting.BMSSettingPack> GenSettingPack()
        {
            // Builds four parameter packs in a fixed order: charge current, battery parameters,
            // discharge current, and balance/sleep voltage. SetParamSetting and GetParamSetting
            // address BmsCfgs by position, up to item 5 of pack 2 and item 3 of pack 3, which
            // matches the six and four items added here. If BmsCfgs is built from this list,
            // reordering items here shifts those register mappings.
            ObservableCollection<BMSSettingPack> Pack = new ObservableCollection<BMSSettingPack>();
            //充电过流设置项
            BMSSettingPack ChargeCurrent_Pack = new BMSSettingPack();
            ChargeCurrent_Pack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            ChargeCurrent_Pack.IsEnable = true;
            // Each BMSConfig receives a resource-key label, a 0, a minimum, a maximum and, for
            // most items, true. The three charge-current items allow 1 to 300, 1 to 300, and 500
            // to 10000.
            ChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            ChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            ChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            Pack.Add(ChargeCurrent_Pack);

            //电芯参数设置项
            BMSSettingPack BatteryParameter_Pack = new BMSSettingPack();
            BatteryParameter_Pack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            BatteryParameter_Pack.IsEnable = true;
            BatteryParameter_Pack.CanSetEnable = false;
            // The cut-off voltage item omits the trailing flag argument, as do the two voltage
            // items in the balance pack. Its range of 20 to 65 is the value that SetParamSetting
            // scales by 1000 into register 47.
            BatteryParameter_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            BatteryParameter_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            BatteryParameter_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            Pack.Add(BatteryParameter_Pack);

            //放电过流设置
            BMSSettingPack DisChargeCurrent_Pack = new BMSSettingPack();
            DisChargeCurrent_Pack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            DisChargeCurrent_Pack.IsEnable = true;
            // The discharge pack holds six items, the most of any pack here. SetParamSetting sends
            // the two delays (500 to 10000 and 100 to 2000) and the last item (100 to 500) in
            // steps of 100, 25 and 25.
            DisChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            DisChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            DisChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            DisChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            DisChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            DisChargeCurrent_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            Pack.Add(DisChargeCurrent_Pack);

            //平衡/休眠电压设置
            BMSSettingPack BalancedSleep_Pack = new BMSSettingPack();
            BalancedSleep_Pack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            BalancedSleep_Pack.IsEnable = true;
            BalancedSleep_Pack.CanSetEnable = false;
            // Balance start voltage (3.3 to 4.5) and sleep voltage (2 to 4) are the values that
            // SetParamSetting sends in thousandths to registers 45 and 49.
            BalancedSleep_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            BalancedSleep_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            BalancedSleep_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            BalancedSleep_Pack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            Pack.Add(BalancedSleep_Pack);

            return Pack;
        }

        /// <summary>
        /// 20200727生成表格类设置第一部分
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<Model.Setting.BMSFormConfig1> GenFormSetting1()
        {
            // Returns four voltage rows in this order: single overcharge, single over-discharge,
            // total overcharge, total over-discharge. Each row uses the same range for warning,
            // protection and recovery. Each row's delay range of 1000 to 5000 is sent by
            // SetParamSetting as 10 to 50.
            ObservableCollection<BMSFormConfig1> Pack = new ObservableCollection<BMSFormConfig1>();

            //单体过充
            BMSFormConfig1 SingleOverChargeConfigPack = new BMSFormConfig1();
            SingleOverChargeConfigPack.Title = "单体过充";
            SingleOverChargeConfigPack.MinWarnning = 2.5;
            SingleOverChargeConfigPack.MaxWarnning = 4.5;
            SingleOverChargeConfigPack.MinProtect = 2.5;
            SingleOverChargeConfigPack.MaxProtect = 4.5;
            SingleOverChargeConfigPack.MinProtectRecovery = 2.5;
            SingleOverChargeConfigPack.MaxProtectRecovery = 4.5;
            SingleOverChargeConfigPack.MinProtectDelay = 1000;
            SingleOverChargeConfigPack.MaxProtectDelay = 5000;
            Pack.Add(SingleOverChargeConfigPack);

            //单体过放
            BMSFormConfig1 SingleOverDisChargeConfigPack = new BMSFormConfig1();
            SingleOverDisChargeConfigPack.Title = "单体过放";
            SingleOverDisChargeConfigPack.MinWarnning = 2;
            SingleOverDisChargeConfigPack.MaxWarnning = 3.5;
            SingleOverDisChargeConfigPack.MinProtect = 2;
            SingleOverDisChargeConfigPack.MaxProtect = 3.5;
            SingleOverDisChargeConfigPack.MinProtectRecovery = 2;
            SingleOverDisChargeConfigPack.MaxProtectRecovery = 3.5;
            SingleOverDisChargeConfigPack.MinProtectDelay = 1000;
            SingleOverDisChargeConfigPack.MaxProtectDelay = 5000;
            Pack.Add(SingleOverDisChargeConfigPack);

            //总体过充
            BMSFormConfig1 TotalOverChargeConfigPack = new BMSFormConfig1();
            TotalOverChargeConfigPack.Title = "总体过充";
            TotalOverChargeConfigPack.MinWarnning = 20;
            TotalOverChargeConfigPack.MaxWarnning = 65;
            TotalOverChargeConfigPack.MinProtect = 20;
            TotalOverChargeConfigPack.MaxProtect = 65;
            TotalOverChargeConfigPack.MinProtectRecovery = 20;
            TotalOverChargeConfigPack.MaxProtectRecovery = 65;
            TotalOverChargeConfigPack.MinProtectDelay = 1000;
            TotalOverChargeConfigPack.MaxProtectDelay = 5000;
            Pack.Add(TotalOverChargeConfigPack);

            //总体过放
            BMSFormConfig1 TotalOverDisChargeConfigPack = new BMSFormConfig1();
            TotalOverDisChargeConfigPack.Title = "总体过放";
            TotalOverDisChargeConfigPack.MinWarnning = 15;
            TotalOverDisChargeConfigPack.MaxWarnning = 50;
            TotalOverDisChargeConfigPack.MinProtect = 15;
            TotalOverDisChargeConfigPack.MaxProtect = 50;
            TotalOverDisChargeConfigPack.MinProtectRecovery = 15;
            TotalOverDisChargeConfigPack.MaxProtectRecovery = 50;
            TotalOverDisChargeConfigPack.MinProtectDelay = 1000;
            TotalOverDisChargeConfigPack.MaxProtectDelay = 5000;
            Pack.Add(TotalOverDisChargeConfigPack);
            return Pack;
        }
        /// <summary>
        /// 20200727生成表格类设置第二部分
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<BMSFormConfig2> GenFormSetting2()
        {
            // Returns seven temperature rows: charge high, charge low, discharge high, discharge
            // low, MOS high, ambient high, ambient low. The low rows at positions 1, 3 and 6 span
            // -35 to 30, and SetParamSetting passes exactly those rows through short. The high
            // rows span 20 to 100, or 30 to 120 for MOS.
            ObservableCollection<BMSFormConfig2> Pack = new ObservableCollection<BMSFormConfig2>();

            //充电高温设置项
            BMSFormConfig2 ChargeHighTemp_Pack = new BMSFormConfig2();
            ChargeHighTemp_Pack.Title = "充电高温";
            ChargeHighTemp_Pack.MinWarnning = 20;
            ChargeHighTemp_Pack.MaxWarnning = 100;
            ChargeHighTemp_Pack.MinProtect = 20;
            ChargeHighTemp_Pack.MaxProtect = 100;
            ChargeHighTemp_Pack.MinProtectRecovery = 20;
            ChargeHighTemp_Pack.MaxProtectRecovery = 100;
            Pack.Add(ChargeHighTemp_Pack);

            //充电温度低设置项
            BMSFormConfig2 ChargeLowTemp_Pack = new BMSFormConfig2();
            ChargeLowTemp_Pack.Title = "充电低温";
            ChargeLowTemp_Pack.MinWarnning = -35;
            ChargeLowTemp_Pack.MaxWarnning = 30;
            ChargeLowTemp_Pack.MinProtect = -35;
            ChargeLowTemp_Pack.MaxProtect = 30;
            ChargeLowTemp_Pack.MinProtectRecovery = -35;
            ChargeLowTemp_Pack.MaxProtectRecovery = 30;
            Pack.Add(ChargeLowTemp_Pack);

            //放电高温设置项
            BMSFormConfig2 DisChargeHighTemp_Pack = new BMSFormConfig2();
            DisChargeHighTemp_Pack.Title = "放电高温";
            DisChargeHighTemp_Pack.MinWarnning = 20;
            DisChargeHighTemp_Pack.MaxWarnning = 100;
            DisChargeHighTemp_Pack.MinProtect = 20;
            DisChargeHighTemp_Pack.MaxProtect = 100;
            DisChargeHighTemp_Pack.MinProtectRecovery = 20;
            DisChargeHighTemp_Pack.MaxProtectRecovery = 100;
            Pack.Add(DisChargeHighTemp_Pack);

            //放电温度低设置项
            BMSFormConfig2 DisChargeLowTemp_Pack = new BMSFormConfig2();
            DisChargeLowTemp_Pack.Title = "放电低温";
            DisChargeLowTemp_Pack.MinWarnning = -35;
            DisChargeLowTemp_Pack.MaxWarnning = 30;
            DisChargeLowTemp_Pack.MinProtect = -35;
            DisChargeLowTemp_Pack.MaxProtect = 30;
            DisChargeLowTemp_Pack.MinProtectRecovery = -35;
            DisChargeLowTemp_Pack.MaxProtectRecovery = 30;
            Pack.Add(DisChargeLowTemp_Pack);

            //MOS高温设置项
            BMSFormConfig2 MOSHighTemp_Pack = new BMSFormConfig2();
            MOSHighTemp_Pack.Title = "MOS高温";
            MOSHighTemp_Pack.MinWarnning = 30;
            MOSHighTemp_Pack.MaxWarnning = 120;
            MOSHighTemp_Pack.MinProtect = 30;
            MOSHighTemp_Pack.MaxProtect = 120;
            MOSHighTemp_Pack.MinProtectRecovery = 30;
            MOSHighTemp_Pack.MaxProtectRecovery = 120;
            Pack.Add(MOSHighTemp_Pack);

            //环境高温设置项
            BMSFormConfig2 ENVHighTemp_Pack = new BMSFormConfig2();
            ENVHighTemp_Pack.Title = "环境高温";
            ENVHighTemp_Pack.MinWarnning = 20;
            ENVHighTemp_Pack.MaxWarnning = 100;
            ENVHighTemp_Pack.MinProtect = 20;
            ENVHighTemp_Pack.MaxProtect = 100;
            ENVHighTemp_Pack.MinProtectRecovery = 20;
            ENVHighTemp_Pack.MaxProtectRecovery = 100;
            Pack.Add(ENVHighTemp_Pack);

            //环境温度低设置项
            BMSFormConfig2 ENVLowTemp_Pack = new BMSFormConfig2();
            ENVLowTemp_Pack.Title = "环境低温";
            ENVLowTemp_Pack.MinWarnning = -35;
            ENVLowTemp_Pack.MaxWarnning = 30;
            ENVLowTemp_Pack.MinProtect = -35;
            ENVLowTemp_Pack.MaxProtect = 30;
            ENVLowTemp_Pack.MinProtectRecovery = -35;
            ENVLowTemp_Pack.MaxProtectRecovery = 30;
            Pack.Add(ENVLowTemp_Pack);
            return Pack;
        }

        /// <summary>
        /// 生成表格类系统设置20200727 
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<Model.Setting.SystemSettingPack> GenSystemSettingPack()
        {
            // Builds the system setting packs in this order: voltage calibration, current
            // calibration, battery count, start-up current and limit, intermittent charge,
            // capacity, cycle count, and product information. The command handlers below index
            // SystemCfgs at positions 1, 3 and 6, which match the current, start-up and cycle
            // packs in this order.
            ObservableCollection<SystemSettingPack> SysPack = new ObservableCollection<SystemSettingPack>();
            SystemSettingPack VoltagePack = new SystemSettingPack(BMSInstance);
            //电压相关的
            VoltagePack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Voltage");
            SystemConfig BaseVoltageData = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BaseVoltage"), 0, BMSInstance);
            BaseVoltageData.IsTextBox = true;
            BaseVoltageData.CanCalibration = true;
            // Every command handler below follows the same pattern. It fetches the BMS,
            // ConfigManager and TaskManager from the IoC container, resolves the CommunicationLink
            // registered under the selected protocol name, and acts only while the BMS reports a
            // connection. Because the link is looked up by name when the command runs, the call
            // can go to a protocol implementation other than this instance.
            BaseVoltageData.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    // The work runs on a thread-pool task, so serial I/O does not block the UI
                    // thread. Each command's link call and enqueue are placed between StopPolling
                    // and ContinuePolling.
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.CalibrationReferenceVoltage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            VoltagePack.Configs.Add(BaseVoltageData);
            SystemConfig TotalVoltageData = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_TotalVoltage"), 0, BMSInstance);
            TotalVoltageData.IsTextBox = true;
            TotalVoltageData.CanCalibration = true;
            TotalVoltageData.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var chk = link.CalibrationTotalVoltage(bms);
                        taskManager.Transfer_Enqueue(chk);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            VoltagePack.Configs.Add(TotalVoltageData);
            SysPack.Add(VoltagePack);

            SystemSettingPack CurrentSettingPack = new SystemSettingPack(BMSInstance);
            CurrentSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Current");
            SystemConfig ChargeCurrentCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ChargeCurrent"), 0, BMSInstance);

            ChargeCurrentCfg.CanCalibration = true;
            ChargeCurrentCfg.SetItemSource(15000, 15000, 30000);
            ChargeCurrentCfg.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ChargeCurrentCfg.CanReset = true;
            ChargeCurrentCfg.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Before the same calibration call as the Calibration command, Reset
                        // writes 0 into the item at pack 1, position 0. That is the position this
                        // charge-current item takes in the list built here.
                        bms.SystemCfgs[1].Configs[0].SetValue = 0;
                        var pack = link.CalibrationChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            CurrentSettingPack.Configs.Add(ChargeCurrentCfg);
            SystemConfig ZeroCurrentCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_ZeroCurrent"), 0, BMSInstance);
            ZeroCurrentCfg.IsTextBox = true;
            ZeroCurrentCfg.CanCalibration = true;
            ZeroCurrentCfg.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var chk = link.CurrentZeroCalibration(bms);
                        taskManager.Transfer_Enqueue(chk);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            CurrentSettingPack.Configs.Add(ZeroCurrentCfg);
            SystemConfig DisChargeCurrentCfg = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DisChargeCurrent"), 0, BMSInstance);
            DisChargeCurrentCfg.CanCalibration = true;
            DisChargeCurrentCfg.SetItemSource(15000, 15000, 30000);
            DisChargeCurrentCfg.Calibration = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            DisChargeCurrentCfg.CanReset = true;
            DisChargeCurrentCfg.Reset = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        // Same reset for discharge current, at item 2 of the current pack.
                        // DisChargeCurrentCfg takes that position after the charge-current and
                        // zero-current items.
                        bms.SystemCfgs[1].Configs[2].SetValue = 0;
                        var pack = link.CalibrationDisChargingCurrent(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            CurrentSettingPack.Configs.Add(DisChargeCurrentCfg);
            SysPack.Add(CurrentSettingPack);



            //设置电池系数-写命令
            SystemSettingPack BMS_NUM_Setting = new SystemSettingPack(BMSInstance);
            BMS_NUM_Setting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_NUM_Setting");
            SystemConfig Battery_NUM_Setting = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_Battery_NUM_Setting"), 0, BMSInstance);
            Battery_NUM_Setting.IsTextBox = true;
            Battery_NUM_Setting.CanWrite = true;
            Battery_NUM_Setting.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetNumberOfBattery(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            BMS_NUM_Setting.Configs.Add(Battery_NUM_Setting);
            SysPack.Add(BMS_NUM_Setting);

            //起充浓度设置
            SystemSettingPack StartUpCurrentSetting = new SystemSettingPack(BMSInstance);
            StartUpCurrentSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrentSetting");
            SystemConfig StartUpCurrent = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_StartUpCurrent"), 0, BMSInstance);
            StartUpCurrent.SetItemSource(1, 1, 230);
            StartUpCurrent.CanWrite = true;
            StartUpCurrent.IsTextBox = true;
            StartUpCurrent.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetCurrentLimitParameters(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            StartUpCurrent.CanRead = true;
            StartUpCurrent.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.ReadCurrentLimitParameters(bms.Adr);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            StartUpCurrentSetting.Configs.Add(StartUpCurrent);
            SystemConfig LimitGear = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_LimitGear"), 0, BMSInstance);
            LimitGear.SetItemSource(5, 1, 100);
            LimitGear.IsCheckBox = true;
            LimitGear.CanWrite = true;
            LimitGear.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        uint ctl;
                        // The checkbox value at pack 3, item 1 (the LimitGear item) chooses the
                        // control. Checked sends OpenCurLimit, unchecked sends H_Close, and both
                        // go to the BMS's own address.
                        if (bms.SystemCfgs[3].Configs[1].BValue == true)
                        {
                            ctl = (uint)ControlCategory.OpenCurLimit;
                        }
                        else
                        {
                            ctl = (uint)ControlCategory.H_Close;
                        }
                        var ret = link.ControlCommand((ControlCategory)ctl, bms.Adr);
                        taskManager.Transfer_Enqueue(ret);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            StartUpCurrentSetting.Configs.Add(LimitGear);
            SysPack.Add(StartUpCurrentSetting);


            //间充设置
            SystemSettingPack IntermitentChargeSetting = new SystemSettingPack(BMSInstance);
            IntermitentChargeSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeSetting");
            SystemConfig IntermitentChargeLimit = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_IntermitentChargeLimit"), 0, BMSInstance);
            IntermitentChargeLimit.SetItemSource(75, 1, 96);
            IntermitentChargeLimit.CanWrite = true;
            IntermitentChargeLimit.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetCapacityReleasePercentage(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            IntermitentChargeSetting.Configs.Add(IntermitentChargeLimit);
            SysPack.Add(IntermitentChargeSetting);

            //电量相关
            SystemSettingPack Electricity = new SystemSettingPack(BMSInstance);
            Electricity.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Electricity");
            SystemConfig RemainingCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_RemainingCapacity"), 0, BMSInstance);
            RemainingCapacity.IsTextBox = true;
            Electricity.Configs.Add(RemainingCapacity);
            SystemConfig FullyCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_FullyCapacity"), 0, BMSInstance);
            FullyCapacity.IsTextBox = true;
            Electricity.Configs.Add(FullyCapacity);
            SystemConfig DesignCapacity = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_DesignCapacity"), 0, BMSInstance);
            DesignCapacity.IsTextBox = true;
            Electricity.Configs.Add(DesignCapacity);
            // Reading and writing for the capacity pack work at the pack level rather than per
            // item, so one Read and one Write command cover all three capacity fields.
            Electricity.HasRead = true;
            Electricity.HasWrite = true;
            Electricity.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.SetPACKCapacityInfo(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                });
            Electricity.Read = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                    ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.GetPACKCapacityInfo(bms.Adr);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                });
            SysPack.Add(Electricity);

            //循环次数
            SystemSettingPack CircleNumSetting = new SystemSettingPack(BMSInstance);
            CircleNumSetting.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_Circle");
            SystemConfig CircleTimes = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_CircleTimes"), 0, BMSInstance);
            CircleTimes.SetItemSource(0, 1, 65535);
            CircleTimes.IsTextBox = true;
            CircleTimes.CanWrite = true;
            CircleTimes.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                // The cycle count is sent only when the entered value is between 0 and 65534. Any
                // other value, including 65535, makes the command do nothing, without a message
                // and before the connection check.
                if (bms.SystemCfgs[6].Configs[0].SetValue < 65535 && bms.SystemCfgs[6].Configs[0].SetValue >= 0)
                {
                    ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                    TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                    Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                    if (bms.IsConnect)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            var pack = link.SetNumberOfCharges(bms);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                    }
                }
            });
            CircleNumSetting.Configs.Add(CircleTimes);
            SysPack.Add(CircleNumSetting);

            //产品信息
            SystemSettingPack ProductInfo = new SystemSettingPack(BMSInstance);
            ProductInfo.Title = ResourceManager.Current.GetStringResourceByKey("SysConfig_ProductInfo");
            SystemConfig BMSInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_BMS_ProductInfo"), 0, BMSInstance);
            BMSInfo.IsText = true;
            BMSInfo.IsTextBox = true;
            BMSInfo.CanWrite = true;
            BMSInfo.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetBMSProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ProductInfo.Configs.Add(BMSInfo);
            SystemConfig PackInfo = new SystemConfig(ResourceManager.Current.GetStringResourceByKey("SysConfig_PACE_ProductInfo"), 0, BMSInstance);
            PackInfo.IsText = true;
            PackInfo.IsTextBox = true;
            PackInfo.CanWrite = true;
            PackInfo.CanWrite = true;
            PackInfo.Write = new GalaSoft.MvvmLight.Command.RelayCommand(() =>
            {
                BMS bms = (BMS)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(BMS));
                ConfigManager config = (ConfigManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(ConfigManager));
                TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
                Abstract.CommunicationLink link = CommonServiceLocator.ServiceLocator.Current.GetInstance<Abstract.CommunicationLink>(config.SelectedProtocalName);

                if (bms.IsConnect)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        var pack = link.SetPACKProductInformation(bms);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                    });
                }
            });
            ProductInfo.Configs.Add(PackInfo);
            SysPack.Add(ProductInfo);

            return SysPack;
        }

        /// <summary>
        /// 读取BMS日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack GetBMSDateTime(byte adr)
        {
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));

            SendPack pack = new SendPack();
            // Reads the device clock from registers 56 to 58, the same registers that
            // SetBMSDateTime writes. The method fills BMSInstance.BMSTime and returns an empty
            // SendPack, and read errors propagate to the caller.
            ushort[] buffer = master.ReadHoldingRegisters(adr, 56, 3);
            Thread.Sleep(100);
            string time = string.Empty;
            // Each register packs two fields with the high byte first: register 56 holds year
            // offset and month, 57 day and hour, 58 minute and second. On a little-endian host
            // GetBytes index 1 is the high byte, so a register 57 value of 0x110D gives day 17 and
            // hour 13.
            byte[] extend0 = BitConverter.GetBytes(buffer[0]);
            byte[] extend1 = BitConverter.GetBytes(buffer[1]);
            byte[] extend2 = BitConverter.GetBytes(buffer[2]);
            // The year byte is an offset from 2000. No zero padding is applied, so month 5 and
            // minute 7 appear as "5" and "7".
            time += (extend0[1] + 2000).ToString();
            time += "-";
            time += extend0[0].ToString();
            time += "-";
            time += extend1[1].ToString();
            time += " ";
            time += extend1[0].ToString();
            time += ":";
            time += extend2[1].ToString();
            time += ":";
            time += extend2[0].ToString();

            BMSInstance.BMSTime = time;
            return pack;
        }

        /// <summary>
        /// 休眠控制命令
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack Hibernate(byte adr)
        {
            SendPack pack = new SendPack();
            // BitConverter turns the two-byte array into one register value, and on a
            // little-endian host the first array element becomes the low byte. That value is
            // written alone to register 59, and the returned SendPack is empty.
            ushort sd = BitConverter.ToUInt16(new byte[] { 0x55, 0x00 }, 0);
            master.WriteMultipleRegisters(adr, 59, new ushort[] { sd });
            return pack;
        }

        /// <summary>
        /// 读指定索引的历史记录
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="No"></param>
        /// <returns></returns>
        public override SendPack ReadHistoryRecord(byte adr, int No)
        {
            SinglePackData changeItem;
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            SendPack packs = new SendPack();

            // Reads one history record in three Modbus steps: write the record number to register
            // 200, read it back, then read 33 registers from 201. If the read-back does not match,
            // IsReadBoardRecords is cleared and nothing is added.
            master.WriteMultipleRegisters(adr, 200, new ushort[] { (ushort)No });
            Thread.Sleep(100);
            // A mismatch after the 100 ms pause takes the else branch below, which happens when
            // register 200 holds a number other than No.
            var check = master.ReadHoldingRegisters(adr, 200, 1);
            if (check != null && check[0] == No)
            {
                Thread.Sleep(100);
                var rets = master.ReadHoldingRegisters(adr, 201, 33);
                if (rets != null)
                {
                    changeItem = new SinglePackData();
                    string time = string.Empty;
                    // The record time uses the reverse byte order from GetBytes compared with
                    // GetBMSDateTime. Here index 0, the low byte on a little-endian host, is read
                    // first, so the low byte of rets[0] is the year offset and the high byte is
                    // the month.
                    byte[] extend0 = BitConverter.GetBytes(rets[0]);
                    byte[] extend1 = BitConverter.GetBytes(rets[1]);
                    byte[] extend2 = BitConverter.GetBytes(rets[2]);
                    time += (extend0[0] + 2000).ToString();
                    time += "-";
                    time += extend0[1].ToString();
                    time += "-";
                    time += extend1[0].ToString();
                    time += " ";
                    time += extend1[1].ToString();
                    time += ":";
                    time += extend2[0].ToString();
                    time += ":";
                    time += extend2[1].ToString();

                    changeItem.DataTime = time;
                    // Index numbers records from 1, based on the current count of BoardData, so
                    // the first record gets 1.
                    changeItem.Index = BMSInstance.BoardData.Count() + 1;
                    // Current is signed hundredths, so rets[3] of 0xFF9C reads as -100 and gives
                    // -1.0. Total voltage is unsigned hundredths. Capacities are tenths, so
                    // rets[5] of 505 gives 50.5.
                    changeItem.Current = ((short)rets[3]) / 100.0;
                    changeItem.TotalVoltage = rets[4] / 100.0;
                    changeItem.RemainingCapacity = rets[5] / 10.0;
                    changeItem.FullCapacity = rets[6] / 10.0;
                    changeItem.SingleBMSVoltages.Clear();
                    changeItem.Temperatures.Clear();
                    // The sixteen cell voltages in rets[7] to rets[22] are stored raw, without the
                    // 0xFFFF filter used in polling. The six signed tenth-degree temperatures
                    // follow from rets[23] to rets[28], and rets[29] is not used.
                    for (int i = 0; i <= 15; i++)
                    {
                        changeItem.SingleBMSVoltages.Add(rets[7 + i]);
                    }
                    for (int i = 0; i <= 5; i++)
                    {
                        changeItem.Temperatures.Add(((short)rets[23 + i]) * 0.1);
                    }
                    #region 更新报警保护信息
                    string WarnningStr = string.Empty;
                    string ProtectStr = string.Empty;
                    string ErrStr = string.Empty;

                    // Convert.ToString in base 2 drops leading zeros, so PadLeft restores 16
                    // digits. The array is then ordered from the most significant bit, so index 0
                    // is bit 15 and index 15 is bit 0. For example, 0x8001 sets indexes 0 and 15,
                    // which adds CellOV and SOCLOW.
                    string extend30 = Convert.ToString(rets[30], 2).PadLeft(16, '0');
                    byte[] extend30_0 = new byte[16];
                    for (int i = 0; i < 16; i++)
                    {
                        extend30_0[i] = Convert.ToByte(extend30.Substring(i, 1));
                    }
                    // In the warning word, indexes 6 and 7 (bits 9 and 8) are not tested.
                    if (extend30_0[00] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("CellOV")) + ",";/*单体过压报警*/
                    if (extend30_0[01] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("CellUV")) + ",";/*单体低压报警*/
                    if (extend30_0[02] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("PackOV")) + ",";/*PACK过压报警*/
                    if (extend30_0[03] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("PackUV")) + ",";/*PACK低压报警*/
                    if (extend30_0[04] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGOC")) + ",";/*充电过流报警*/
                    if (extend30_0[05] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("DSGOC")) + ",";/*放电过流报警*/
                    
                    if (extend30_0[08] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGOT")) + ",";/*充电高温报警*/
                    if (extend30_0[09] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("DSGOT")) + ",";/*放电高温报警*/
                    if (extend30_0[10] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGUT")) + ",";/*充电低温报警*/
                    if (extend30_0[11] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("DSGUT")) + ",";/*放电低温报警*/
                    if (extend30_0[12] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("ENVOT")) + ",";/*环境高温报警*/
                    if (extend30_0[13] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("ENVUT")) + ",";/*环境低温报警*/
                    if (extend30_0[14] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("MOSOT")) + ",";/*MOS高温报警*/
                    if (extend30_0[15] == 0x01) WarnningStr += ((string)ResourceManager.Current.GetStringResourceByKey("SOCLOW")) + ",";/*SOC低报警*/

                    string extend31 = Convert.ToString(rets[31], 2).PadLeft(16, '0');
                    byte[] extend31_0 = new byte[16];
                    for (int i = 0; i < 16; i++)
                    {
                        extend31_0[i] = Convert.ToByte(extend31.Substring(i, 1));
                    }
                    // In the protection word, indexes 6 and 15 (bits 9 and 0) are not tested.
                    // Index 7 adds a charge overvoltage entry that has no counterpart in the
                    // warning word.
                    if (extend31_0[00] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("CellOVP")) + ",";/*单体过压保护*/
                    if (extend31_0[01] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("CellUVP")) + ",";/*单体低压保护*/
                    if (extend31_0[02] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("PackOVP")) + ",";/*PACK过压保护*/
                    if (extend31_0[03] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("PackUVP")) + ",";/*PACK低压保护*/
                    if (extend31_0[04] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGOCP")) + ",";/*充电过流保护*/
                    if (extend31_0[05] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("DSGOCP")) + ",";/*放电过流保护*/
                    if (extend31_0[07] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGOVP")) + ",";/*充电过压保护*/
                    if (extend31_0[08] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGOTP")) + ",";/*充电高温保护*/
                    if (extend31_0[09] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("DSGOTP")) + ",";/*放电高温保护*/
                    if (extend31_0[10] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGUTP")) + ",";/*充电低温保护*/
                    if (extend31_0[11] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("DSGUTP")) + ",";/*放电低温保护*/
                    if (extend31_0[12] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("ENVOTP")) + ",";/*环境高温保护*/
                    if (extend31_0[13] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("ENVUTP")) + ",";/*环境低温保护*/
                    if (extend31_0[14] == 0x01) ProtectStr += ((string)ResourceManager.Current.GetStringResourceByKey("MOSOTP")) + ",";/*MOS高温保护*/

                    string extend32 = Convert.ToString(rets[32], 2).PadLeft(16, '0');
                    byte[] extend32_0 = new byte[16];
                    for (int i = 0; i < 16; i++)
                    {
                        extend32_0[i] = Convert.ToByte(extend32.Substring(i, 1));
                    }
                    // Only indexes 0, 1, 2 and 4 of the fault word are tested, which are bits 15,
                    // 14, 13 and 11.
                    if (extend32_0[00] == 0x01) ErrStr += ((string)ResourceManager.Current.GetStringResourceByKey("CHGMOSFault")) + ",";/*充电MOS故障*/
                    if (extend32_0[01] == 0x01) ErrStr += ((string)ResourceManager.Current.GetStringResourceByKey("DSGMOSFault")) + ",";/*放电MOS故障*/
                    if (extend32_0[02] == 0x01) ErrStr += ((string)ResourceManager.Current.GetStringResourceByKey("NTCFault")) + ",";/*NTC故障*/
                    if (extend32_0[04] == 0x01) ErrStr += ((string)ResourceManager.Current.GetStringResourceByKey("CellFault")) + ",";/*电芯故障*/

                    // Each empty list is replaced by the localized "None" text, so the record
                    // always carries display text for all three fields.
                    if (WarnningStr == string.Empty) WarnningStr = (string)ResourceManager.Current.GetStringResourceByKey("None");
                    if (ProtectStr == string.Empty) ProtectStr = (string)ResourceManager.Current.GetStringResourceByKey("None");
                    if (ErrStr == string.Empty) ErrStr = (string)ResourceManager.Current.GetStringResourceByKey("None");

                    changeItem.WarnningMsg = WarnningStr;
                    changeItem.ProtectMsg = ProtectStr;
                    changeItem.ErrMsg = ErrStr;
                    #endregion
                    // While isGenedSaveRecordsCloumn is false, each record sends the
                    // GenBoardColumn message with its cell and temperature counts, which are 16
                    // and 6 here. This method does not set the flag itself.
                    if (BMSInstance.isGenedSaveRecordsCloumn == false)
                    {
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new DynamicBMSTEM(changeItem.SingleBMSVoltages.Count(), changeItem.Temperatures.Count()), "GenBoardColumn");
                    }

                    // The record is added on the UI thread because BoardData is a bound
                    // collection. ScrollLast1 is sent right after the add, inside the same UI
                    // block.
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        BMSInstance.BoardData.Add(changeItem);
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new object(), "ScrollLast1");
                    });
                }
            }
            else
            {
                // The returned SendPack is empty either way, so clearing IsReadBoardRecords is the
                // only sign of a mismatched read-back.
                BMSInstance.IsReadBoardRecords = false;
            }

            return packs;
        }

        /// <summary>
        /// 设置电池日期时间
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public override SendPack SetBMSDateTime(byte adr, DateTime dateTime)
        {
            TaskManager taskManager = (TaskManager)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance(typeof(TaskManager));
            SendPack pack = new SendPack();
            byte[] by = new byte[6];
            by[0] = (byte)(dateTime.Year - 2000);
            by[1] = (byte)dateTime.Month;
            ushort sd;
            // Packs two fields into one register with the first field in the high byte. For the
            // day and hour pair below, day 17 and hour 13 give 17 << 8 | 13 = 4365 (0x110D), which
            // GetBMSDateTime splits back. The year offset must fit in a byte, so only years 2000
            // to 2255 survive the cast.
            sd = (ushort)(by[0] << 8 | by[1]);
            by[2] = (byte)dateTime.Day;
            by[3] = (byte)dateTime.Hour;
            ushort sd1;
            sd1 = (ushort)(by[2] << 8 | by[3]);
            by[4] = (byte)dateTime.Minute;
            by[5] = (byte)dateTime.Second;
            ushort sd2;
            sd2 = (ushort)(by[4] << 8 | by[5]);

            // All three registers go out in one write to address 56, followed by a 100 ms pause
            // before the empty SendPack is returned.
            master.WriteMultipleRegisters(adr, 56, new ushort[] { sd, sd1, sd2 });
            Thread.Sleep(100);
            return pack;
        }

        #endregion other methods

        /// <summary>
        /// Returns null without any Modbus traffic. The software version reaches the model through
        /// ModbusPolling's read of registers 150 to 159 instead.
        /// </summary>
        public override SendPack GetPaceSoftwareVersionInformation(byte adr)
        {
            return null;
        }
    }
}
