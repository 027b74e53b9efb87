/*
 * Builds outgoing serial frames for a battery management unit. Each Set method packs values from
 * the BMS model's configuration collections into a fixed-length byte payload. Each Read method
 * sends an empty payload instead. Both kinds hand the payload, the unit address and a one-byte
 * function code to GenCommand for framing. Multi-byte numbers go out big-endian, high byte first,
 * after scaling: voltages are multiplied by 1000, temperatures become (°C + 273) × 10, delays are
 * divided by 100 or 25, and currents are sent unscaled. The Set methods read BmsCfgs and FormCfg1
 * by fixed position, and GenSettingPack and GenFormSetting1 add their entries in an order that
 * matches those positions, so the two sides must change together.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using Panuon.UI.Silver;

namespace RalvaTix.Protocals
{
    public partial class HS_PACE_232_RENNOLIA_V1 : RS232Protocal
    {
        #region 生产模式 功能代码 C4

        /// <summary>
        /// 组建发送 BAMS产品名称设置 命令 20个数 ASKII
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetPACKProductInformation(BMS Instance)
        {
            // Takes the product name from SystemCfgs[7].Configs[1] and always sends exactly 20
            // bytes. A name longer than 20 bytes is cut at 20. A shorter name is zero-padded,
            // because new byte[20] starts zeroed; for example "ABC" fills bytes 0–2 and leaves
            // bytes 3–19 as 0x00. Encoding.ASCII replaces characters outside 7-bit ASCII with '?',
            // and a null name makes GetBytes throw before any frame is built.
            SendPack sendPack = new SendPack();
            byte cmd = 0xC4;
            // 读取界面内容
            var strName = Instance.SystemCfgs[7].Configs[1].SetStrValue;
            // 构建APP1A数据
            byte[] app1A = new byte[20];

            // 转换为 ASCII 字节数组
            byte[] asciiBytes = Encoding.ASCII.GetBytes(strName);

            // 复制 ASCII 字节数组到 app1A 中
            Array.Copy(asciiBytes, 0, app1A, 0, Math.Min(asciiBytes.Length, app1A.Length));
            // 构建 APP 数据
            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            // Every method here fills both fields the same way: the framed bytes go in command,
            // and the raw function code travels beside them so the pack's purpose can be
            // identified without parsing the frame.
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;

        }
        #endregion

        #region 保护参数 功能代码 D0 - E7
        #region 单体过压保护 功能代码 D0 
        /// <summary>
        /// 单体过压保护 保护参数 功能代码 D0 下发设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverChargeParameters(BMS Instance)
        {

            // The D0 payload has 8 bytes. Byte 0 is the enable flag (1 or 0). Bytes 1–2 hold the
            // warning value, 3–4 the protect value and 5–6 the recovery value, each in volts ×
            // 1000, split high byte first. Byte 7 holds the delay divided by 100.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD0;
            // 读取界面内容
            // APP1A (HS6) 单体过压保护 
            byte[] app1A = new byte[8];
            app1A[0] = (byte)(Instance.FormCfg1[0].IsEnable?1:0);
            // Worked example: warning "3.5" gives 3.5 × 1000 = 3500 = 0x0DAC, so byte 1 is 0x0D
            // (value >> 8, with the byte cast keeping the low 8 bits) and byte 2 is 0xAC. The int
            // cast truncates toward zero rather than rounding. double.Parse follows the current
            // culture's decimal separator and throws FormatException on non-numeric text.
            app1A[1] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000 )>> 8);
            app1A[2] = (byte)((int)(double.Parse(Instance.FormCfg1[0].WarnningValue) * 1000 ));
            app1A[3] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000  )>> 8);
            app1A[4] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectValue) * 1000  ));
            app1A[5] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000  )>> 8);
            app1A[6] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionRecoveryValue) * 1000  ));
            // Delay example: "2000" gives 2000 / 100 = 20 = 0x14. The 1000–5000 range set in
            // GenFormSetting1 maps to 10–50, which fits one byte. A quotient above 255 would wrap,
            // because the byte cast keeps only the low 8 bits.
            app1A[7] = (byte)((int)(double.Parse(Instance.FormCfg1[0].ProtectionDelayValue)/100));

            // GenCommand frames the payload with the unit address taken from Instance.Adr and with
            // function code D0.
            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 读取 单体过压保护
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadSingleOverChargeParameters(byte adr)
        {
            // A read request carries a zero-length payload, so the frame holds only the address
            // and code D1, one above the matching Set code D0.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD1;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion
        #region 单体过放保护 功能代码 D2
        /// <summary>
        /// 单体过放保护 保护参数 功能代码 D2 设置
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetSingleOverDisChargeParameters(BMS Instance)
        {
            // Uses the same 8-byte layout and scaling as D0, but reads FormCfg1[1], the second
            // entry GenFormSetting1 adds. Example: protect "2.5" gives 2500 = 0x09C4, so bytes 3–4
            // are 0x09 and 0xC4.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD2;
            // 读取界面内容
            byte[] app1A = new byte[8];
            // APP1A 单体过放保护 HS6
            app1A[0] = (byte)(Instance.FormCfg1[1].IsEnable?1:0);
            app1A[1] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000  )>> 8);
            app1A[2] = (byte)((int)(double.Parse(Instance.FormCfg1[1].WarnningValue) * 1000  ));
            app1A[3] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000  )>> 8);
            app1A[4] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectValue) * 1000  ));
            app1A[5] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000   )>> 8);
            app1A[6] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionRecoveryValue) * 1000  ));
            // The delay is divided by 100 and truncated, so "1550" becomes 15 and the 50 ms
            // remainder is lost.
            app1A[7] = (byte)((int)(double.Parse(Instance.FormCfg1[1].ProtectionDelayValue) /100));
            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 单体过放保护
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadSingleOverDisChargeParameters(byte adr)
        {
            // Empty-payload read with code D3, one above the over-discharge Set code D2.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD3;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion

        #region 总体过压保护 功能代码 D4 
        /// <summary>
        /// 总体过压保护 保护参数 功能代码 D4
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverChargeParameters(BMS Instance)
        {
            // Uses the same layout as D0, reading FormCfg1[2]. The values here are pack totals,
            // not cell voltages, so the ×1000 result is much larger. The GenFormSetting1 maximum
            // of 65 gives 65000 = 0xFDE8, just under the 16-bit limit of 65535. Any input of
            // 65.536 or more yields a value whose bits above bit 15 are dropped by the byte casts.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD4;
            // 读取界面内容
            byte[] app1A = new byte[8];
            // APP1A 总体过压保护 HS6
            app1A[0] = (byte)(Instance.FormCfg1[2].IsEnable?1:0);
            app1A[1] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000  )>> 8);
            app1A[2] = (byte)((int)(double.Parse(Instance.FormCfg1[2].WarnningValue) * 1000  ));
            app1A[3] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000   )>> 8);
            app1A[4] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectValue) * 1000   ));
            app1A[5] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000   )>> 8);
            app1A[6] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionRecoveryValue) * 1000  ));
            app1A[7] = (byte)((int)(double.Parse(Instance.FormCfg1[2].ProtectionDelayValue)/100));

            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 总体过压保护
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverChargeParameters(byte adr)
        {
            // Empty-payload read with code D5.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD5;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion
        #region 总体过放保护 功能代码 D6
        /// <summary>
        /// 总体过放 保护参数 功能代码 D6
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetTotalOverDisChargeParameters(BMS Instance)
        {
            // Uses the same layout as D0, reading FormCfg1[3]. Example: warning "15" gives 15000 =
            // 0x3A98, sent as 0x3A then 0x98.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD6;
            // 读取界面内容
            byte[] app1A = new byte[8];
            // APP1A 总体过放保护 HS6
            app1A[0] = (byte)(Instance.FormCfg1[3].IsEnable?1:0);
            app1A[1] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000  )>> 8);
            app1A[2] = (byte)((int)(double.Parse(Instance.FormCfg1[3].WarnningValue) * 1000  ));
            app1A[3] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000   )>> 8);
            app1A[4] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectValue) * 1000   ));
            app1A[5] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000  )>> 8);
            app1A[6] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionRecoveryValue) * 1000   ));
            // A delay below 100 divides to 0, so it is sent as zero.
            app1A[7] = (byte)((int)(double.Parse(Instance.FormCfg1[3].ProtectionDelayValue)/100));
            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 总体过放保护
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadTotalOverDisChargeParameters(byte adr)
        {
            // Empty-payload read with code D7.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD7;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion

        #region 充电过流保护 功能代码 D8
        /// <summary>
        /// 充电过流 保护参数 功能代码 D8
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetChargeOverCurrentParameters(BMS Instance)
        {

            // The D8 payload has 6 bytes, taken from BmsCfgs[0], the first pack GenSettingPack
            // adds. Byte 0 is the enable flag, bytes 1–2 the warning current, bytes 3–4 the
            // protect current, and byte 5 the delay divided by 100.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD8;
            // 读取界面内容
            byte[] app1A = new byte[6];
            // APP1A 充电过流保护 HS6
            app1A[0] = (byte)(Instance.BmsCfgs[0].IsEnable?1:0);
            // Currents are not scaled. "150" gives 150 = 0x0096, sent as 0x00 and 0x96. The int
            // cast drops any fraction, so "150.7" is also sent as 150.
            app1A[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) ) >> 8);
            app1A[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[0].NewValue) ));
            app1A[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) )>> 8);
            app1A[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[1].NewValue) ));
            // The delay range 500–10000 given in GenSettingPack divides to 5–100, which stays
            // within one byte.
            app1A[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[0].Configs[2].NewValue) / 100));

            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 充电过流保护
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadChargeOverCurrentParameters(byte adr)
        {
            // Empty-payload read with code D9.
            SendPack sendPack = new SendPack();
            byte cmd = 0xD9;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion

        #region 放电过流保护(一级) 功能代码 DA

        /// <summary>
        /// 放电过流(一级) 保护参数 功能代码 DA 下发过流(一级)使能参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent1Parameters(BMS Instance)
        {
            // DA reads only Configs[0]–[2] of BmsCfgs[2] and uses the same 6-byte layout as D8.
            // Configs[3]–[5] of the same pack are sent separately by E2 and E4.
            SendPack sendPack = new SendPack();
            byte cmd = 0xDA;
            // 读取界面内容
            byte[] app1A = new byte[6];
            // APP1A 放电过流保护(一级) HS6
            app1A[0] = (byte)(Instance.BmsCfgs[2].IsEnable?1:0);
            app1A[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) ) >> 8);
            app1A[2] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[0].NewValue) ));
            app1A[3] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) )>> 8);
            app1A[4] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[1].NewValue) ));
            // Example: delay "1000" gives 10.
            app1A[5] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[2].NewValue) / 100));


            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 读取 放电过流保护(一级)
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent1Parameters(byte adr)
        {
            // Empty-payload read with code DB.
            SendPack sendPack = new SendPack();
            byte cmd = 0xDB;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion

        #region 电池高温保护 功能代码 DC DD
        /// <summary>
        /// 组建发送 设置 电池高温保护 功能代码 DC 13个字节
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryHighTemperatureParameters(BMS Instance)
        {
            // The DC payload has 13 bytes and no delay byte. Byte 0 is the enable flag of
            // FormCfg2[0]. Bytes 1–6 hold the warning, protect and recovery values of FormCfg2[0],
            // and bytes 7–12 hold the same three values of FormCfg2[2]. The enable flag of
            // FormCfg2[2] is not sent.
            SendPack sendPack = new SendPack();
            byte cmd = 0xDC;
            // 读取界面内容
            byte[] app1A = new byte[13];
            // APP1A 电池高温保护 HS6
            app1A[0] = (byte)(Instance.FormCfg2[0].IsEnable?1:0);
            // Temperatures are encoded as (°C + 273) × 10. Example: "55" gives 328 × 10 = 3280 =
            // 0x0CD0, sent as 0x0C and 0xD0. The +273 offset keeps sub-zero inputs positive, so
            // -20 becomes 2530.
            app1A[1] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue)+273) * 10  )>> 8);
            app1A[2] = (byte)((int)((double.Parse(Instance.FormCfg2[0].WarnningValue)+273) * 10  ));
            app1A[3] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue)+273) * 10  )>> 8);
            app1A[4] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectValue)+273) * 10  ));
            app1A[5] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue)+273) * 10  )>> 8);
            app1A[6] = (byte)((int)((double.Parse(Instance.FormCfg2[0].ProtectionRecoveryValue)+273) * 10  ));
            // The second group of three 16-bit values starts here and comes from FormCfg2[2],
            // using the same encoding.
            app1A[7] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue)+273) * 10  )>> 8);
            app1A[8] = (byte)((int)((double.Parse(Instance.FormCfg2[2].WarnningValue)+273) * 10  ));
            app1A[9] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue)+273) * 10  )>> 8);
            app1A[10] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectValue)+273) * 10  ));
            app1A[11] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue)+273) * 10  )>> 8);
            app1A[12] = (byte)((int)((double.Parse(Instance.FormCfg2[2].ProtectionRecoveryValue)+273) * 10   ));


            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 电池高温保护
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadBatteryHighTemperatureParameters(byte adr)
        {
            // Empty-payload read with code DD.
            SendPack sendPack = new SendPack();
            byte cmd = 0xDD;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion
        #region 电池低温保护 功能代码 DE DF
        /// <summary>
        /// 电池低温保护 保护参数 功能代码 DE 
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetBatteryLowTemperatureParameters(BMS Instance)
        {
            // Uses the same 13-byte layout as DC, but reads FormCfg2[1] for the enable flag and
            // bytes 1–6, and FormCfg2[3] for bytes 7–12. Example: warning "-10" gives 263 × 10 =
            // 2630 = 0x0A46.
            SendPack sendPack = new SendPack();
            byte cmd = 0xDE;
            // 读取界面内容
            byte[] app1A = new byte[13];
            // APP1A 电池低温保护 HS6
            app1A[0] = (byte)(Instance.FormCfg2[1].IsEnable?1:0);
            app1A[1] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue)+273) * 10  )>> 8);
            app1A[2] = (byte)((int)((double.Parse(Instance.FormCfg2[1].WarnningValue)+273) * 10  ));
            app1A[3] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue)+273) * 10   )>> 8);
            app1A[4] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectValue)+273) * 10  ));
            app1A[5] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue)+273) * 10   )>> 8);
            app1A[6] = (byte)((int)((double.Parse(Instance.FormCfg2[1].ProtectionRecoveryValue)+273) * 10  ));
            // Only the three values of FormCfg2[3] are sent; its enable flag is not.
            app1A[7] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue)+273) * 10  )>> 8);
            app1A[8] = (byte)((int)((double.Parse(Instance.FormCfg2[3].WarnningValue)+273) * 10  ));
            app1A[9] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue)+273) * 10  )>> 8);
            app1A[10] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectValue)+273) * 10  ));
            app1A[11] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue)+273) * 10   )>> 8);
            app1A[12] = (byte)((int)((double.Parse(Instance.FormCfg2[3].ProtectionRecoveryValue)+273) * 10   ));


            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 读取 电池低温保护
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadBatteryLowTemperatureParameters(byte adr)
        {
            // Empty-payload read with code DF.
            SendPack sendPack = new SendPack();
            byte cmd = 0xDF;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion
        #region MOSFET温度保护 功能代码 E0
        /// <summary>
        /// 组建发送 设置 MOSFET温度保护 功能代码 E0
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetMOSFETHighTemperatureParameters(BMS Instance)
        {
            // The E0 payload has 7 bytes, all from FormCfg2[4]: the enable flag followed by three
            // temperatures in the (°C + 273) × 10 encoding, with no second group and no delay.
            SendPack sendPack = new SendPack();
            byte cmd = 0xE0;
            // 读取界面内容
            byte[] app1A = new byte[7];
            // APP1A MOSFET温度保护 HS6
            app1A[0] = (byte)(Instance.FormCfg2[4].IsEnable?1:0);
            app1A[1] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue)+273) * 10  )>> 8);
            app1A[2] = (byte)((int)((double.Parse(Instance.FormCfg2[4].WarnningValue)+273) * 10  ));
            app1A[3] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue)+273) * 10   )>> 8);
            app1A[4] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectValue)+273) * 10  ));
            app1A[5] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue)+273) * 10   )>> 8);
            app1A[6] = (byte)((int)((double.Parse(Instance.FormCfg2[4].ProtectionRecoveryValue)+273) * 10  ));

            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 MOSFET温度保护
        /// </summary>
        /// <param name="adr"></param>
        /// <returns></returns>
        public override SendPack ReadMOSFETHighTemperatureParameters(byte adr)
        {
            // Empty-payload read with code E1.
            SendPack sendPack = new SendPack();
            byte cmd = 0xE1;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion

        #region 放电过流保护(二级) 功能代码 E2

        /// <summary>
        /// 组建发送 设置 放电过流保护(二级) 功能代码 E2 下发过流(二级)过流判断间隔(3字节) 注:过流(二级)过流判断间隔设置值放在过流(一级)保护参数
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetDisChargeOverCurrent2Parameters(BMS Instance)
        {
            // The E2 payload has 3 bytes and no enable flag. Bytes 0–1 hold the second-level
            // protect current from BmsCfgs[2].Configs[3], unscaled. Byte 2 holds that level's
            // delay, Configs[4], divided by 25.
            SendPack sendPack = new SendPack();
            byte cmd = 0xE2;
            // 读取界面内容
            byte[] app1A = new byte[3];
            app1A[0] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)) >> 8);
            app1A[1] = (byte)((int)(double.Parse(Instance.BmsCfgs[2].Configs[3].NewValue)));
            // Example: "500" gives 500 / 25 = 20. The quotient is truncated, so "510" (20.4) also
            // sends 20. GenSettingPack's range of 100–2000 maps to 4–80.
            app1A[2] = (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[4].NewValue) / 25);


            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 放电过流保护(二级)
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadDisChargeOverCurrent2Parameters(byte adr)
        {
            // Empty-payload read with code E3.
            SendPack sendPack = new SendPack();
            byte cmd = 0xE3;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion

        #region 短路保护延时 功能代码 E4
        /// <summary>
        /// 组建发送 设置 短路保护延时 功能代码 E4
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetShortCircuitDelayParameters(BMS Instance)
        {
            SendPack sendPack = new SendPack();
            byte cmd = 0xE4;
            // 读取界面内容
            byte[] app1A = new byte[1] { (byte)(int)(double.Parse(Instance.BmsCfgs[2].Configs[5].NewValue) / 25) };
            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        /// <summary>
        /// 读取 短路保护延时
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadShortCircuitDelayParameters(byte adr)
        {
            // Empty-payload read with code E5.
            SendPack sendPack = new SendPack();
            byte cmd = 0xE5;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion
        #region 环境温度报警 功能代码 E6 
        /// <summary>
        /// 组建发送 设置 环境温度报警 功能代码 E6 13个字节
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetAmbientTemperatureParameters(BMS Instance)
        {
            // Uses the same 13-byte layout as DC. Here FormCfg2[6] supplies the enable flag and
            // bytes 1–6, and FormCfg2[5] fills bytes 7–12. In this method the higher index goes
            // first, unlike DC and DE.
            SendPack sendPack = new SendPack();
            byte cmd = 0xE6;
            // 读取界面内容
            byte[] app1A = new byte[13];
            // APP1A 环境高温保护 HS6
            app1A[0] = (byte)(Instance.FormCfg2[6].IsEnable?1:0);
            app1A[1] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue)+273) * 10  )>> 8);
            app1A[2] = (byte)((int)((double.Parse(Instance.FormCfg2[6].WarnningValue)+273) * 10  ));
            app1A[3] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue)+273) * 10   )>> 8);
            app1A[4] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectValue)+273) * 10  ));
            app1A[5] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue)+273) * 10   )>> 8);
            app1A[6] = (byte)((int)((double.Parse(Instance.FormCfg2[6].ProtectionRecoveryValue)+273) * 10  ));
            app1A[7] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue)+273) * 10  )>> 8);
            app1A[8] = (byte)((int)((double.Parse(Instance.FormCfg2[5].WarnningValue)+273) * 10  ));
            app1A[9] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue)+273) * 10   )>> 8);
            app1A[10] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectValue)+273) * 10  ));
            app1A[11] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue)+273) * 10   )>> 8);
            app1A[12] = (byte)((int)((double.Parse(Instance.FormCfg2[5].ProtectionRecoveryValue)+273) * 10   ));


            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);

            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }

        /// <summary>
        /// 读取 环境温度报警
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadAmbientTemperatureParameters(byte adr)
        {
            // Empty-payload read with code E7.
            SendPack sendPack = new SendPack();
            byte cmd = 0xE7;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }
        #endregion
        #endregion 保护参数 功能代码 D0 - E7

        #region 协议选择 功能代码 EB EC

        /// <summary>
        /// 组建发送 协议选择
        /// </summary>
        /// <param name="Instance"></param>
        /// <returns></returns>
        public override SendPack SetInverterProtocal(BMS Instance)
        {
            // The EC payload has 3 bytes: the CAN protocol code, the RS485 protocol code and the
            // mode byte.
            SendPack sendPack = new SendPack();
            byte cmd = 0xEC;
            byte[] app1A = new byte[3];
            // Only Mode 1 sends looked-up codes. Any other Mode value sends the fixed triple 0xFF,
            // 0xFF, 0.
            if (Instance.ProtocolSetting.Mode == 1)
            {
                // Each code comes from the CANProtocolCodes and RS485ProtocolCodes entries
                // selected by the setting's CanProtocol and RS485Protocol values. Byte 2 then
                // carries the mode, which is 1 in this branch.
                app1A[0] = CANProtocolCodes[Instance.ProtocolSetting.CanProtocol].Code;
                app1A[1] = RS485ProtocolCodes[Instance.ProtocolSetting.RS485Protocol].Code;
                app1A[2] = (byte)Instance.ProtocolSetting.Mode;

            }
            else
            {
                app1A[0] = 0xFF;
                app1A[1] = 0xFF;
                app1A[2] = 0;
            }
            byte[] cmdGroup = GenCommand(app1A, Instance.Adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;

        }

        /// <summary>
        /// 读取 协议选择
        /// </summary>
        /// <returns></returns>
        public override SendPack ReadInverterProtocal(byte adr)
        {
            // Reading protocol selection uses EB, one below the Set code EC. This reverses the
            // Set-then-Set-plus-one pairing used by every protection parameter above.
            SendPack sendPack = new SendPack();
            byte cmd = 0xEB;
            byte[] values = new byte[0];
            byte[] cmdGroup = GenCommand(values, adr, cmd);
            sendPack.command = cmdGroup;
            sendPack.cmd = cmd;
            return sendPack;
        }


        #endregion
        #region 配置
        /// <summary>
        /// 生成Page2通用协议下的页面配置
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSSettingPack> GenSettingPack()
        {
            // Builds four setting packs in a fixed order. D8 reads the pack at index 0, while DA,
            // E2 and E4 read the pack at index 2. Inserting or reordering packs or their configs
            // shifts what those methods send.
            ObservableCollection<BMSSettingPack> ret = new ObservableCollection<BMSSettingPack>();
            // The same variable is reassigned to a fresh BMSSettingPack before each later section,
            // so every Add stores a separate object.
            BMSSettingPack bMSSettingPack = new BMSSettingPack();
            #region 1 充电电流
            bMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrent");
            bMSSettingPack.IsEnable = true;
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentWarnning"), 0, 1, 300, true));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtect"), 0, 1, 300, true));
            // A delay range of 500–10000 divides by 100 in D8 to 5–100.
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ChargeCurrentProtectDelay"), 0, 500, 10000, true));
            ret.Add(bMSSettingPack);
            #endregion
            #region 2.系统配置
            // This pack and the fourth are built with CanSetEnable false. No Set method in this
            // file reads BmsCfgs[1] or BmsCfgs[3].
            bMSSettingPack = new BMSSettingPack();
            bMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BatteryParameter");
            bMSSettingPack.IsEnable = true;
            bMSSettingPack.CanSetEnable = false;
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Voltage"), 0, 20, 65));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_Cut_Off_Current"), 0, 500, 5000, true));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_LowWarnning"), 0, 0, 100, true));
            ret.Add(bMSSettingPack);
            #endregion
            #region 3. 放电电流 
            // The config order in this pack is significant. Index 0 is the warning, 1 is protect
            // level one and 2 is its delay, all used by DA. Index 3 is protect level two and 4 is
            // its delay, used by E2. Index 5 is the short-circuit delay, used by E4.
            bMSSettingPack = new BMSSettingPack();
            bMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrent");
            bMSSettingPack.IsEnable = true;
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentWarnning"), 0, 1, 300, true));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect1"), 0, 1, 300, true));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay1"), 0, 500, 10000, true));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtect2"), 0, 5, 300, true));
            // These bounds of 100–2000 divide by 25 in E2 to 4–80.
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_DisChargeCurrentProtectDelay2"), 0, 100, 2000, true));
            // These bounds of 100–500 divide by 25 in E4 to 4–20.
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_ShortCircleProtectDelay"), 0, 100, 500, true));
            ret.Add(bMSSettingPack);
            #endregion
            #region 4. 均衡休眠电压
            bMSSettingPack = new BMSSettingPack();
            bMSSettingPack.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedSleepVoltageSetting");
            bMSSettingPack.IsEnable = true;
            bMSSettingPack.CanSetEnable = false;

            // The trailing true argument is omitted here and on the cut-off voltage and sleep
            // voltage entries, but given on every other config in these packs.
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltage"), 0, 3.3, 4.5));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_BalancedStartUpVoltageDiff"), 0, 20, 500, true));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepVoltage"), 0, 2, 4));
            bMSSettingPack.Configs.Add(new BMSConfig(ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleSleepDelay"), 0, 1, 120, true));
            ret.Add(bMSSettingPack);

            #endregion
            return ret;
        }

        /// <summary>
        /// 生成FormSetting下的配置
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<BMSFormConfig1> GenFormSetting1()
        {
            // Builds four entries whose positions 0–3 are the FormCfg1 indices read by D0, D2, D4
            // and D6 respectively.
            ObservableCollection<BMSFormConfig1> ret = new ObservableCollection<BMSFormConfig1>();
            BMSFormConfig1 formConfig = new BMSFormConfig1();
            #region 电池参数 电池参数>电压保护保护 
            formConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverCharge");
            // The cell-voltage bounds of 2.5–4.5 become 2500–4500 after the ×1000 scaling, which
            // is well inside 16 bits.
            formConfig.MinWarnning = 2.5;
            formConfig.MaxWarnning = 4.5;
            formConfig.MinProtect = 2.5;
            formConfig.MaxProtect = 4.5;
            formConfig.MinProtectRecovery = 2.5;
            formConfig.MaxProtectRecovery = 4.5;
            // Delay bounds of 1000–5000 divide by 100 to 10–50 in the Set methods.
            formConfig.MinProtectDelay = 1000;
            formConfig.MaxProtectDelay = 5000;
            ret.Add(formConfig);
            formConfig = new BMSFormConfig1();
            formConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_SingleOverDisCharge");
            formConfig.MinWarnning = 2;
            formConfig.MaxWarnning = 3.5;
            formConfig.MinProtect = 2;
            formConfig.MaxProtect = 3.5;
            // CheckMethod is set to true only on this entry and on the total over-discharge entry,
            // the two discharge-side voltage limits.
            formConfig.CheckMethod = true;
            formConfig.MinProtectRecovery = 2;
            formConfig.MaxProtectRecovery = 3.5;
            formConfig.MinProtectDelay = 1000;
            formConfig.MaxProtectDelay = 5000;
            ret.Add(formConfig);
            formConfig = new BMSFormConfig1();
            formConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverCharge");
            // The pack-voltage bounds of 20–65 scale to 20000–65000, which keeps the top value
            // under 65535.
            formConfig.MinWarnning = 20;
            formConfig.MaxWarnning = 65;
            formConfig.MinProtect = 20;
            formConfig.MaxProtect = 65;
            formConfig.MinProtectRecovery = 20;
            formConfig.MaxProtectRecovery = 65;
            formConfig.MinProtectDelay = 1000;
            formConfig.MaxProtectDelay = 5000;
            ret.Add(formConfig);
            formConfig = new BMSFormConfig1();
            formConfig.Title = ResourceManager.Current.GetStringResourceByKey("ParaConfig_TotalOverDisCharge");
            formConfig.MinWarnning = 15;
            formConfig.MaxWarnning = 50;
            formConfig.MinProtect = 15;
            formConfig.CheckMethod = true;
            formConfig.MaxProtect = 50;
            formConfig.MinProtectRecovery = 15;
            formConfig.MaxProtectRecovery = 50;
            formConfig.MinProtectDelay = 1000;
            formConfig.MaxProtectDelay = 5000;
            ret.Add(formConfig);
            #endregion


            // The collection is returned with its entries in insertion order, which is the order
            // the FormCfg1 indices assume.
            return ret;
        }
        #endregion



    }
}
