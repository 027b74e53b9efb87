/*
 * Decodes a device's reply to a manually issued command and shows the result in the main form.
 * Each reply frame arrives as ASCII hex text. The two characters at offset 7 hold a result code,
 * and the payload starts at offset 13 and stops five characters before the end. AnalysisManual
 * branches on the command byte to repaint buttons, fill parameter boxes, record serial numbers or
 * advance the shared _paramsFinishedCount progress counter, and it builds a status text along the
 * way. If a manual request is still marked Reqesting when the switch ends, that text and the
 * outcome are stored in _serialPortFrmInfo under CommonMethod.RecStatusLock.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using LorroRix;
using ZenriRen;
using static ZenriRen.EnumObj;
using static TelreZo.Potocols;
using Point = System.Drawing.Point;

namespace TelreZo
{
    public partial class FrmMain : Form
    {

        #region 分析手动操作返回数据
        /// <summary>
        /// Handles one reply frame. Several inputs throw: a frame shorter than 18 characters, a
        /// non-hex character pair, or a payload shorter than a case reads. Each of these lands in
        /// the catch at the bottom, which only logs. The message and request status are then left
        /// as they were.
        /// </summary>
        private void AnalysisManual(Entity entity)
        {
            try
            {
                byte rtnResult = 0xff;
                // The result code is the pair of hex characters at offsets 7 and 8. For example
                // "00" gives 0, which every case below treats as success. Any other value is
                // normally turned into a text by GetMsgByRtn. A non-hex pair throws here, before
                // any case runs.
                rtnResult = byte.Parse(Encoding.ASCII.GetString(entity.Data, 7, 2), System.Globalization.NumberStyles.HexNumber);
                string msg = "";
                // The payload is everything from offset 13 except the last five characters. A
                // 30-character frame therefore yields 12 characters, which is 6 bytes. A frame
                // shorter than 18 characters gives a negative count and throws.
                string dataContent = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                // Each pair of hex characters becomes one byte, so "1F" becomes 31. An odd
                // trailing character is dropped by the integer division. Several cases read
                // retBytes directly, while many later cases decode the same range again into their
                // own dataBytes.
                byte[] retBytes = new byte[dataContent.Length / 2];
                for (int i = 0; i < dataContent.Length / 2; i++)
                {
                    retBytes[i] = byte.Parse(dataContent.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                }
                // The command byte picks the handler. A command with no case leaves msg empty, and
                // the final block still records that empty text, with a status taken from
                // rtnResult.
                switch (entity.Cmd)
                {
                    #region 单块操作
                    #region 报警设置
                    #region 蜂鸣器报警
                    // The first payload byte says which switch was acted on. It is parsed again
                    // from offsets 13–14 for each comparison and equals retBytes[0]. The alarm and
                    // limit buttons are repainted only while HasMonitorStart is false, but the
                    // success text is set either way.
                    case 0x99:
                        if (rtnResult == 0)
                        {
                            // Sub-code 0x0C marks the audio-alarm button with text 120 (default
                            // "打开") and paints it red. The lookup is handed the button and its
                            // return value is ignored, so here its effect is on the button.
                            if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x0C)
                            {
                                if (!HasMonitorStart)
                                {
                                    LanguagePack.GetLanguageText(120, "打开", btnAudioAlarm);
                                    UiMethod.SetControlBackColor(btnAudioAlarm, Color.Red);
                                }
                                // Text 59 without a default is the common success message for this
                                // command.
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x0D)
                            {
                                if (!HasMonitorStart)
                                {
                                    // Sub-code 0x0D is the counterpart of 0x0C: text 119 (default
                                    // "关闭") on a green button.
                                    LanguagePack.GetLanguageText(119, "关闭", btnAudioAlarm);
                                    UiMethod.SetControlBackColor(btnAudioAlarm, Color.Green);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x06)
                            {
                                if (!HasMonitorStart)
                                {
                                    // Sub-codes 0x06 and 0x07 drive the light-alarm button the
                                    // same way: green with text 119 for 0x06, red with text 120
                                    // for 0x07.
                                    LanguagePack.GetLanguageText(119, "关闭", btnLightAlarm);
                                    UiMethod.SetControlBackColor(btnLightAlarm, Color.Green);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x07)
                            {
                                // Unlike its siblings, the 0x07 branch repaints the button whether
                                // or not HasMonitorStart is set.
                                LanguagePack.GetLanguageText(120, "打开", btnLightAlarm);
                                UiMethod.SetControlBackColor(btnLightAlarm, Color.Red);
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x08)
                            {
                                // Sub-codes 0x08 and 0x09 touch no control. They only pick text
                                // 178, each with its own default string.
                                msg = LanguagePack.GetLanguageText(178, "充电限流设置成功", null);
                            }
                            else if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x09)
                            {
                                msg = LanguagePack.GetLanguageText(178, "设置成功", null);
                            }
                            else if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x0A)
                            {
                                if (!HasMonitorStart)
                                {
                                    // Sub-codes 0x0A and 0x0B do the same for btnLimit: 0x0A gives
                                    // green with text 119, and 0x0B gives red with text 120.
                                    LanguagePack.GetLanguageText(119, "关闭", btnLimit);
                                    UiMethod.SetControlBackColor(btnLimit, Color.Green);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else if (byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber) == 0x0B)
                            {
                                if (!HasMonitorStart)
                                {
                                    LanguagePack.GetLanguageText(120, "打开", btnLimit);
                                    UiMethod.SetControlBackColor(btnLimit, Color.Red);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else
                            {
                                // Any other first byte still counts as success and yields text 59.
                                msg = LanguagePack.GetLanguageText(59, "操作成功", null);
                            }
                        }
                        else
                        {
                            // A non-zero result code skips all button updates and only produces
                            // the failure text.
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 充电MOS
                    case 0x9A:
                        if (rtnResult == 0)
                        {
                            // Only bit 0x02 of the first payload byte is tested. For example, 0x03
                            // has it set and shows text 119 in green, while 0x01 clears it and
                            // shows text 120 in red. The other bits have no effect.
                            byte mosStatus = byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber);
                            if ((mosStatus & 0x02) == 0x02)
                            {
                                if (!HasMonitorStart)
                                {
                                    LanguagePack.GetLanguageText(119, "关闭", btnCharMos);
                                    UiMethod.SetControlBackColor(btnCharMos, Color.Green);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else
                            {
                                if (!HasMonitorStart)
                                {
                                    LanguagePack.GetLanguageText(120, "打开", btnCharMos);
                                    UiMethod.SetControlBackColor(btnCharMos, Color.Red);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 放电MOS
                    case 0x9B:
                        if (rtnResult == 0)
                        {
                            byte mosStatus = byte.Parse(Encoding.ASCII.GetString(entity.Data, 13, 2), System.Globalization.NumberStyles.HexNumber);
                            // This works like 0x9A but tests bit 0x04 and drives btnDisCharMos.
                            // For example, 0x06 has the bit set and 0x02 does not.
                            if ((mosStatus & 0x04) == 0x04)
                            {
                                if (!HasMonitorStart)
                                {
                                    LanguagePack.GetLanguageText(119, "关闭", btnDisCharMos);
                                    UiMethod.SetControlBackColor(btnDisCharMos, Color.Green);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                            else
                            {
                                if (!HasMonitorStart)
                                {
                                    LanguagePack.GetLanguageText(120, "打开", btnDisCharMos);
                                    UiMethod.SetControlBackColor(btnDisCharMos, Color.Red);
                                }
                                msg = LanguagePack.GetLanguageText(59, null, null);
                            }
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 强制关机
                    case 0x9C:
                        if (rtnResult == 0)
                        {
                            // While monitoring runs, OpenOrClosePort(false, true) is queued on a
                            // thread-pool thread. This handler therefore does not wait for the
                            // port to close and goes on to set the message.
                            if (HasMonitorStart)
                            {
                                //点监控过来的关机，需要马上关闭监控
                                ThreadPool.QueueUserWorkItem((e) =>
                                {
                                    OpenOrClosePort(false, true);
                                });
                            }
                            // Thread.Sleep(1) gives up the rest of the current time slice before
                            // the message is built. It runs whether or not monitoring was on.
                            Thread.Sleep(1);
                            msg = LanguagePack.GetLanguageText(59, null, null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 强制返回厂内模式
                    // The commands from here to 0xA7 only turn the result code into a text. The
                    // text id and default differ per command, but no control or counter is
                    // changed.
                    case 0xA5:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 写SN
                    // Writing the serial number here only reports the outcome. Serial records are
                    // stored only in the 0xC3 and 0xC4 cases further down.
                    case 0xEE:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #region 电压基准校准
                    // Voltage reference calibration reports text 41 on success, the same id used
                    // by the other calibration commands.
                    case 0xA9:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(41, "电压基准校准成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 温度校准
                    case 0xAD:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(41, "校准成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 预放电时间测试
                    // This operation reports text 59 on success and changes nothing else.
                    case 0xA4:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "操作成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 绝缘校准
                    case 0xAC:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(41, "校准成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 电流校准
                    // Current calibration reports text 59 rather than the text 41 used by the
                    // other calibrations.
                    case 0xAA:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "操作成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 自动校准
                    case 0xAB:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(41, "校准成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region MOS功率校准
                    case 0xA7:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "操作成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 校准时间
                    case 0xB1:
                        if (rtnResult == 0)
                        {
                            // Six payload bytes give, in order, the year as an offset from 2000,
                            // then month, day, hour, minute and second. Each field after the year
                            // is padded to two digits, so a value of 7 shows as "07". A payload of
                            // fewer than six bytes throws here.
                            string localTime = (retBytes[0] + 2000).ToString() + "-" + retBytes[1].ToString().PadLeft(2, '0') + "-" + retBytes[2].ToString().PadLeft(2, '0') + " " + retBytes[3].ToString().PadLeft(2, '0') + ":" + retBytes[4].ToString().PadLeft(2, '0') + ":" + retBytes[5].ToString().PadLeft(2, '0');
                            UiMethod.SetControlText(label182, localTime);
                            // Text 541 is given an empty default, unlike the read cases further
                            // down that pass "读取成功".
                            msg = LanguagePack.GetLanguageText(541, "", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    case 0xB2:
                        if (rtnResult == 0)
                        {
                            // On success the label shows _serialPortFrmInfo.CmdTime, the time held
                            // with the request, rather than anything read from the reply.
                            UiMethod.SetControlText(label182, _serialPortFrmInfo.CmdTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        }
                        // The text is chosen separately from the label update, so a failed set
                        // leaves label182 unchanged and shows the GetMsgByRtn text.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 恢复出厂设置
                    // Restoring defaults only reports the outcome with text 178.
                    case 0xB4:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #endregion
                    #endregion

                    #region 参数下传
                    #region 下传基本参数
                    case 0xAE:
                        if (rtnResult == 0)
                        {
                            // Each successful parameter step adds one to _paramsFinishedCount and
                            // shows it against _paramsTotalCount. For example, the fourth success
                            // out of twelve shows text 584 followed by "4/12". The counter is
                            // never reset in this method, and a failed step leaves it unchanged.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #region 下传SOC参数
                    case 0xA8:
                        if (rtnResult == 0)
                        {
                            // SOC parameters follow the same progress pattern as 0xAE.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传通讯参数
                    case 0xBD:
                        // Communication parameters do not count toward the progress figure. They
                        // report text 178 instead.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 上传SN参数
                    case 0xC3:
                        // The text is chosen first, and the serial record below is written only on
                        // success.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "操作成功", null) : GetMsgByRtn(rtnResult);

                        #region 保存打标记录
                        if (rtnResult == 0)
                        {
                            // With IsAutoClearInput on, the barcode box is emptied after a
                            // successful write.
                            if (IsAutoClearInput)
                            {
                                //清空条码
                                UiMethod.SetControlText(txtBarcode, "");
                            }
                            // The serial is taken from _serialPortFrmInfo.Msg, which still holds
                            // the value set before this reply was handled. The final block of this
                            // method overwrites Msg with the status text, so this read must stay
                            // before it. An empty value records nothing.
                            string sn = _serialPortFrmInfo.Msg;
                            if (!string.IsNullOrEmpty(sn))
                            {
                                // A new AllaZo is created for each record and given the serial,
                                // the current text of lblVersion and SN_Type.BMS.
                                AllaZo allaZo = new AllaZo();
                                string version = UiMethod.GetControlText(lblVersion);
                                allaZo.AddSn(sn, version, SN_Type.BMS);
                            }
                        }
                        #endregion

                        break;
                    #endregion
                    #region 上传PSSN参数
                    case 0xF0:
                        // 0xF0 only reports the outcome and records nothing.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "操作成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    case 0xC4:
                        // Pack serials mirror 0xC3, using txtPksn and SN_Type.PACK. The only
                        // difference is that the message is set after the record instead of before
                        // it.
                        if (rtnResult == 0)
                        {
                            if (IsAutoClearInput)
                            {
                                //清空条码
                                UiMethod.SetControlText(txtPksn, "");
                            }
                            string sn = _serialPortFrmInfo.Msg;
                            if (!string.IsNullOrEmpty(sn))
                            {
                                AllaZo allaZo = new AllaZo();
                                string version = UiMethod.GetControlText(lblVersion);
                                allaZo.AddSn(sn, version, SN_Type.PACK);
                            }
                        }

                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "操作成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 基表编号BMS
                    case 0xB3:
                        // Success uses text 553, which no other case here uses.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(553, null, null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 告警设置
                    #region 过压告警
                    case 0xB7:
                        // The alarm setting is write-only and reports text 178.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 均衡配置
                    case 0xB8:
                        if (rtnResult == 0)
                        {
                            // The payload is decoded again into dataBytes, but no control is
                            // filled from it. On success only text 541 is shown.
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }

                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 自加热
                    case 0xB9:
                        // Self-heating reports a write outcome with text 178.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    case 0xBA:
                        // This case behaves like 0xB8: it decodes the payload without showing it
                        // and reports text 541 on success.
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }

                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    case 0xBB:
                        // 0xBB reports a write outcome with text 178.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #region 温度调整
                    case 0xBC:
                        if (rtnResult == 0)
                        {
                            // The decoded bytes are not shown on success either, and only text 541
                            // is set.
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }

                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                            // On failure this case also writes text 566 to lblVoltCell8, in
                            // addition to the failure message.
                            LanguagePack.GetLanguageText(566, "", lblVoltCell8);
                        }
                        break;
                    #endregion
                    #endregion
                    #region 循环次数阈值
                    case 0x89:
                        if (rtnResult == 0)
                        {
                            // The first payload byte goes into textBox9 as a decimal number. Any
                            // extra bytes are ignored, and an empty payload throws.
                            byte value = retBytes[0];
                            UiMethod.SetControlText(textBox9, value.ToString() ?? "");
                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region DOD记录阈值
                    case 0x8B:
                        if (rtnResult == 0)
                        {
                            // The payload holds two big-endian 16-bit values and then one byte.
                            // For example, 01 F4 00 64 05 shows 500 in txtDOD1, 100 in txtDOD2 and
                            // 5 in txtDOD3.
                            int value = (retBytes[0] << 8) + retBytes[1];
                            UiMethod.SetControlText(txtDOD1, value.ToString() ?? "");
                            int value1 = (retBytes[2] << 8) + retBytes[3];
                            UiMethod.SetControlText(txtDOD2, value1.ToString() ?? "");
                            byte value2 = retBytes[4];
                            UiMethod.SetControlText(txtDOD3, value2.ToString() ?? "");
                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 防盗参数设置
                    case 0xF6:
                        // The first byte of Cmd_Info picks how the payload is read. If Cmd_Info is
                        // empty, even a successful reply goes to GetMsgByRtn. A first byte other
                        // than 0x02 or 0x03 updates no control but still reports text 541.
                        if (rtnResult == 0 && entity.Cmd_Info.Length > 0)
                        {
                            if (entity.Cmd_Info[0] == 0x02)
                            {
                                byte sn = retBytes[0];
                                byte onoff = retBytes[1];
                                // Bit 0x01 of the second payload byte picks text 651.17 or 651.18
                                // for textBox7. Bit 0x02 picks 651.21 or 651.19 for textBox6. For
                                // example, 0x03 gives 651.17 and 651.21, and 0x00 gives 651.18 and
                                // 651.19.
                                bool onoffbit = (onoff & 0x01) == 0x01;
                                UiMethod.SetControlText(textBox7, LanguagePack.GetLanguageText(onoffbit ? 651.17 : 651.18, "已打开/已关闭", textBox7));
                                bool onoffbit1 = (onoff & 0x02) == 0x02;
                                UiMethod.SetControlText(textBox6, LanguagePack.GetLanguageText(onoffbit1 ? 651.21 : 651.19, "触发防盗/正常", textBox6));
                            }
                            else if (entity.Cmd_Info[0] == 0x03)
                            {
                                // The second payload byte maps to a combo index in reverse order:
                                // 0x00 selects index 2, 0x01 selects index 1, and any other value
                                // selects index 0.
                                byte sn = retBytes[1];
                                if (sn == 0x00)
                                {
                                    UiMethod.SetComboxSelected(comboBox2, 2);
                                }
                                else if (sn == 0x01)
                                {
                                    UiMethod.SetComboxSelected(comboBox2, 1);
                                }
                                else
                                {
                                    UiMethod.SetComboxSelected(comboBox2, 0);
                                }
                            }

                            // Both sub-commands share this success text, which is set after the
                            // controls are updated.
                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #endregion
                    #endregion
                    #region 手动下传基础参数
                    case 0xFF:
                        // Manually sent base parameters report text 59 and do not count toward the
                        // progress figure.
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(59, "操作成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 循环次数阈值
                    case 0xB5:
                        if (rtnResult == 0)
                        {
                            // This step follows the same progress pattern as 0xAE.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传硬件过流限制参数
                    case 0xD0:
                        if (rtnResult == 0)
                        {
                            // The hardware overcurrent limit step only advances the progress
                            // counter. No value is read back here.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传软件充电过流保护参数
                    case 0xD1:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            // After decoding, the layout is one flag byte, three big-endian 16-bit
                            // values and one final byte, eight bytes in all. A non-zero flag ticks
                            // checkBox1. A shorter payload throws on the first missing byte.
                            int index = 0;
                            bool valid = dataBytes[index++] != 0;
                            UiMethod.SetCheckBoxChecked(checkBox1, valid);
                            // The two index++ reads in one expression run left to right, so the
                            // high byte is read first. Each 16-bit value is divided by 1000 and
                            // shown with two decimals, so 0x1388 (5000) becomes "5.00".
                            UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_1, (value1 / (double)1000).ToString("f2"));
                            UInt16 value2 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_2, (value2 / (double)1000).ToString("f2"));
                            UInt16 value3 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_3, (value3 / (double)1000).ToString("f2"));
                            byte value4 = dataBytes[index++];
                            // The last byte is multiplied by 100, so 5 becomes "500".
                            SetParamComboBox(parameterText_4, ((value4) * 100).ToString());

                            _paramsFinishedCount += 1;
                            // Steps that read values back use text 586 before the progress count,
                            // while the write-only steps use 584.
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传软件充电过流告警参数
                    case 0xD2:
                        if (rtnResult == 0)
                        {
                            // The charge overcurrent alarm step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传软件放电过流保护参数
                    case 0xD3:
                        if (rtnResult == 0)
                        {
                            // This uses the same layout and scaling as 0xD1, written to checkBox3
                            // and parameterText_9 through parameterText_12.
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            bool valid = dataBytes[index++] != 0;
                            UiMethod.SetCheckBoxChecked(checkBox3, valid);
                            UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_9, (value1 / (double)1000).ToString("f2"));
                            UInt16 value2 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_10, (value2 / (double)1000).ToString("f2"));
                            UInt16 value3 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_11, (value3 / (double)1000).ToString("f2"));
                            byte value4 = dataBytes[index++];
                            SetParamComboBox(parameterText_12, ((value4) * 100).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传软件放电过流告警参数
                    case 0xD4:
                        if (rtnResult == 0)
                        {
                            // The discharge overcurrent alarm step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传软件短路保护参数
                    case 0xD5:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            bool valid = dataBytes[index++] != 0;
                            UiMethod.SetCheckBoxChecked(checkBox2, valid);
                            int dataType = 0;
                            // Each of the three values is four bytes wide for P_SQ_2_0 and two
                            // bytes wide otherwise. The payload is therefore 1 + 3×4 + 1 = 14
                            // bytes or 1 + 3×2 + 1 = 8 bytes.
                            switch (Bms_protocolCode)
                            {
                                case P_SQ_2_0:
                                    dataType = 4;
                                    break;
                                default:
                                    dataType = 2;
                                    break;
                            }
                            UInt32 value1 = 0;
                            UInt32 value2 = 0;
                            UInt32 value3 = 0;
                            // Each loop shifts in one byte, big-endian. In the four-byte case, 00
                            // 01 86 A0 builds up to 100000, which is shown as "100.00". A UInt32
                            // holds all four bytes without overflow.
                            for (int i = 0; i < dataType; i++)
                            {
                                value1 = (value1 << 8) + dataBytes[index++];
                            }
                            for (int i = 0; i < dataType; i++)
                            {
                                value2 = (value2 << 8) + dataBytes[index++];
                            }
                            for (int i = 0; i < dataType; i++)
                            {
                                value3 = (value3 << 8) + dataBytes[index++];
                            }
                            SetParamComboBox(parameterText_5, (value1 / (double)1000).ToString("f2"));
                            SetParamComboBox(parameterText_6, (value2 / (double)1000).ToString("f2"));
                            SetParamComboBox(parameterText_7, (value3 / (double)1000).ToString("f2"));
                            // The last byte is scaled by 100, as in 0xD1.
                            byte value4 = dataBytes[index++];
                            SetParamComboBox(parameterText_8, ((value4) * 100).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传软件短路保护告警参数
                    case 0xD6:
                        if (rtnResult == 0)
                        {
                            // The short-circuit alarm step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传保护参数
                    case 0xD7:
                        if (rtnResult == 0)
                        {
                            // This repeats the 0xD5 decoding, with a protocol-dependent width,
                            // into checkBox4 and parameterText_13 through parameterText_16.
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            bool valid = dataBytes[index++] != 0;
                            UiMethod.SetCheckBoxChecked(checkBox4, valid);
                            int dataType = 0;
                            switch (Bms_protocolCode)
                            {
                                case P_SQ_2_0:
                                    dataType = 4;
                                    break;
                                default:
                                    dataType = 2;
                                    break;
                            }
                            UInt32 value1 = 0;
                            UInt32 value2 = 0;
                            UInt32 value3 = 0;
                            for (int i = 0; i < dataType; i++)
                            {
                                value1 = (value1 << 8) + dataBytes[index++];
                            }
                            for (int i = 0; i < dataType; i++)
                            {
                                value2 = (value2 << 8) + dataBytes[index++];
                            }
                            for (int i = 0; i < dataType; i++)
                            {
                                value3 = (value3 << 8) + dataBytes[index++];
                            }
                            SetParamComboBox(parameterText_13, (value1 / (double)1000).ToString("f2"));
                            SetParamComboBox(parameterText_14, (value2 / (double)1000).ToString("f2"));
                            SetParamComboBox(parameterText_15, (value3 / (double)1000).ToString("f2"));
                            byte value4 = dataBytes[index++];
                            SetParamComboBox(parameterText_16, ((value4) * 100).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传动态均衡电压阈值参数
                    case 0xD9:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            // The layout is one flag byte, two 16-bit values and one byte, seven
                            // bytes in all. The flag sets checkBox8.
                            bool valid = dataBytes[index++] != 0;
                            UiMethod.SetCheckBoxChecked(checkBox8, valid);
                            // These two values are shown unscaled, so 0x0FA0 appears as "4000".
                            string value1 = ((UInt16)((dataBytes[index++] << 8) + dataBytes[index++])).ToString();
                            SetParamComboBox(parameterText_17, value1);
                            string value2 = ((UInt16)((dataBytes[index++] << 8) + dataBytes[index++])).ToString();
                            SetParamComboBox(parameterText_18, value2);
                            byte value3 = dataBytes[index++];
                            // Only the final byte is scaled, by 100 as in the other protection
                            // cases.
                            SetParamComboBox(parameterText_19, ((value3) * 100).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传动态均衡电流阈值参数
                    case 0xD8:
                        if (rtnResult == 0)
                        {
                            // The dynamic balancing current step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传充电限电流参数
                    case 0xDB:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            bool valid = dataBytes[index++] != 0;
                            UiMethod.SetCheckBoxChecked(checkBox7, valid);
                            // These values are cast to Int16, so a set top bit wraps to a negative
                            // number, and only the magnitude is shown: FF 38 is -200 and shows
                            // "200". Math.Abs throws on 80 00 (Int16.MinValue), which ends in the
                            // catch below.
                            Int16 value1 = (Int16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_20, Math.Abs(value1).ToString());
                            Int16 value2 = (Int16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_21, Math.Abs(value2).ToString());
                            byte value3 = dataBytes[index++];
                            // The trailing byte is multiplied by 100, as in 0xD1.
                            SetParamComboBox(parameterText_22, ((value3) * 100).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传压降参数
                    case 0xDA:
                        if (rtnResult == 0)
                        {
                            // The voltage drop step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    case 0xDC:
                        if (rtnResult == 0)
                        {
                            // 0xDC follows the same progress pattern.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #region 下传初始电量
                    case 0xDE:
                        if (rtnResult == 0)
                        {
                            // The initial charge step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    case 0xE0:
                        // Result 0x04 counts as success here. rtnResult is then set to 0 so the
                        // final block records Success.
                        if (rtnResult == 0 || rtnResult == 0x04)
                        {
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                            rtnResult = 0;
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #region 下传环境参数
                    case 0xE1:
                        // Only result 0 decodes the payload. Result 0x04 skips the step, and every
                        // other code reports failure.
                        switch (rtnResult)
                        {
                            case 0:
                                {
                                    string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                                    byte[] dataBytes = new byte[dataTemp.Length / 2];
                                    for (int i = 0; i < dataTemp.Length / 2; i++)
                                    {
                                        dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                                    }
                                    int index = 0;
                                    bool valid = dataBytes[index++] != 0;
                                    UiMethod.SetCheckBoxChecked(checkBox9, valid);
                                    UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    // Each value is divided by 10 using integer division, then 273
                                    // is subtracted. For example, 2981 gives 298 - 273 = 25, and
                                    // any value below 2730 gives a negative result.
                                    SetParamComboBox(parameterText_44, (value1 / 10 - 273).ToString());
                                    UInt16 value2 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_45, (value2 / 10 - 273).ToString());
                                    UInt16 value3 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_46, (value3 / 10 - 273).ToString());

                                    // The payload here is seven bytes: a flag for checkBox9 and
                                    // three 16-bit values.
                                    _paramsFinishedCount += 1;
                                    msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                                }
                                break;
                            case 0x04:
                                _paramsFinishedCount += 1;
                                // 0x04 counts the step as done with text 587.1 and resets
                                // rtnResult, so the final block records Success rather than
                                // Failed.
                                msg = LanguagePack.GetLanguageText(587.1, "MOS及环境参数 该组数据不存在，跳过", null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                                rtnResult = 0;
                                break;
                            default:
                                msg = GetMsgByRtn(rtnResult);
                                break;
                        }
                        break;
                    #endregion
                    #region 下传MOS高温参数
                    case 0xE2:
                        if (rtnResult == 0)
                        {
                            // The MOS high-temperature step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传MOS高温保护参数
                    case 0xE3:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            // This layout has no flag byte. It is a signed 16-bit value shown as
                            // its magnitude, then one byte.
                            Int16 value1 = (Int16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_23, Math.Abs(value1).ToString());
                            byte value3 = dataBytes[index++];
                            // The byte is multiplied by 25, so 4 becomes "100".
                            SetParamComboBox(parameterText_24, ((value3) * 25).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传MOS高温解除参数
                    case 0xE4:
                        if (rtnResult == 0)
                        {
                            // The MOS high-temperature release step only advances the counter.
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传MOS低温参数
                    case 0xE5:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            // The payload is a single byte multiplied by 25, so 8 shows "200".
                            byte value1 = dataBytes[index++];
                            SetParamComboBox(parameterText_25, ((value1) * 25).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传MOS低温告警参数
                    case 0xE6:
                        // Result 0x04 advances the count like success, but rtnResult keeps its
                        // value here. The final block therefore records Failed for it, whereas
                        // 0xE0 records Success.
                        if (rtnResult == 0 || rtnResult == 0x04)
                        {
                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(584, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传开锁/解锁
                    case 0xE8:
                        // ReqestStatus is set to Success before the result code is checked. The
                        // final block's Reqesting test then fails, so Msg is not written for this
                        // command, and the outcome goes to a message box instead.
                        _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                        if (rtnResult == 0)
                        {
                            // The dialog form is kept in frmDialog; text 59 means success and text
                            // 202 means failure.
                            frmDialog = UiMethod.MessageBox(this, LanguagePack.GetLanguageText(59, "操作成功", null));
                            // Activate brings the main form back to the foreground after the
                            // dialog is raised.
                            Activate();
                        }
                        else
                        {
                            frmDialog = UiMethod.MessageBox(this, LanguagePack.GetLanguageText(202, "操作失败", null));
                            Activate();
                        }
                        break;
                    #endregion
                    #region 下传扩展参数一
                    case 0xE7:
                        switch (rtnResult)
                        {
                            case 0:
                                {
                                    string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                                    byte[] dataBytes = new byte[dataTemp.Length / 2];
                                    for (int i = 0; i < dataTemp.Length / 2; i++)
                                    {
                                        dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                                    }
                                    // This is like 0xE1 but with six temperatures, each converted
                                    // as value/10 - 273, into parameterText_47 through
                                    // parameterText_52. The payload is 13 bytes: a flag for
                                    // checkBox10 and six 16-bit values.
                                    int index = 0;
                                    bool valid = dataBytes[index++] != 0;
                                    UiMethod.SetCheckBoxChecked(checkBox10, valid);
                                    UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_47, (value1 / 10 - 273).ToString());
                                    UInt16 value2 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_48, (value2 / 10 - 273).ToString());
                                    UInt16 value3 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_49, (value3 / 10 - 273).ToString());
                                    UInt16 value4 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_50, (value4 / 10 - 273).ToString());
                                    UInt16 value5 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_51, (value5 / 10 - 273).ToString());
                                    UInt16 value6 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                                    SetParamComboBox(parameterText_52, (value6 / 10 - 273).ToString());

                                    _paramsFinishedCount += 1;
                                    msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                                }
                                break;
                            case 0x04:
                                // The step counts as done and, as for 0xE1, is forced to success so
                                // the read carries on; the one-second sleep keeps the skip message
                                // on screen before the next step. This blocks the handling thread
                                // for that time.
                                _paramsFinishedCount += 1;
                                msg = LanguagePack.GetLanguageText(587.3, "环境温度参数 该组数据不存在，跳过", null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                                rtnResult = 0;
                                Thread.Sleep(1000);
                                break;
                            default:
                                msg = GetMsgByRtn(rtnResult);
                                // Other failures also call WaitingShow with ImgType.Ok and text
                                // 587.2, in addition to setting the failure message.
                                WaitingShow(ImgType.Ok, LanguagePack.GetLanguageText(587.2, null, null));
                                break;
                        }
                        break;
                    #endregion
                    #region 下传低功耗模式
                    case 0xE9:
                        // As in 0xE8, marking the request Success here keeps the final block from
                        // writing Msg, so the result is shown only in the dialog.
                        _serialPortFrmInfo.ReqestStatus = RequestResult.Success;
                        try
                        {
                            // The result code is parsed again from offsets 7–8 and matches
                            // rtnResult. A value of 0 shows text 586, and anything else shows text
                            // 187. Any exception from this line is swallowed by the empty catch
                            // and not logged.
                            frmDialog = UiMethod.MessageBox(this, byte.Parse(Encoding.ASCII.GetString(entity.Data, 7, 2), System.Globalization.NumberStyles.HexNumber) == 0 ? LanguagePack.GetLanguageText(586, null, null) : LanguagePack.GetLanguageText(187, null, null));
                            Activate();
                        }
                        catch { }
                        finally
                        { }
                        break;
                    #endregion
                    #region 下传硬件告警过流限制参数
                    case 0xB6:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            // The payload holds two 16-bit values. The first is divided by 1000
                            // and shown with two decimals, so 0x07D0 becomes "2.00". The second is
                            // shown raw.
                            UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_26, (value1 / (double)1000).ToString("f2"));
                            string value2 = ((UInt16)((dataBytes[index++] << 8) + dataBytes[index++])).ToString();
                            SetParamComboBox(parameterText_27, value2);

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传硬件过流限制参数
                    case 0xA0:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            // This is the same layout as 0xB6, written to parameterText_28 and
                            // parameterText_29.
                            UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_28, (value1 / (double)1000).ToString("f2"));
                            string value2 = ((UInt16)((dataBytes[index++] << 8) + dataBytes[index++])).ToString();
                            SetParamComboBox(parameterText_29, value2);

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传硬件充电过流保护
                    case 0xAF:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            //计算数据内容长度
                            int dataType = 0;
                            // The first value is four bytes wide for P_SQ_2_0 and two bytes wide
                            // otherwise. A 16-bit value shown unscaled follows it.
                            switch (Bms_protocolCode)
                            {
                                case P_SQ_2_0:
                                    dataType = 4;
                                    break;
                                default:
                                    dataType = 2;
                                    break;
                            }
                            UInt32 value1 = 0;
                            for (int i = 0; i < dataType; i++)
                            {
                                value1 = (value1 << 8) + dataBytes[index++];
                            }
                            // Only this first value is scaled, by 1000 with two decimals.
                            SetParamComboBox(parameterText_30, (value1 / (double)1000).ToString("f2"));
                            string value2 = ((UInt16)((dataBytes[index++] << 8) + dataBytes[index++])).ToString();
                            SetParamComboBox(parameterText_31, value2);
                            // The trailing byte is optional and is shown in parameterText_53 only
                            // when the payload has it. With two-byte width, a four-byte payload
                            // leaves that box untouched, while a five-byte payload fills it.
                            if (index < dataBytes.Length)
                            {
                                byte value3 = dataBytes[index++];
                                SetParamComboBox(parameterText_53, value3.ToString());
                            }

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传充放电过流延时参数
                    case 0xDD:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            bool valid = dataBytes[index++] != 0;
                            // A flag for checkBox5 is followed by six 16-bit values, each
                            // converted as value/10 - 273 in the same way as 0xE1.
                            UiMethod.SetCheckBoxChecked(checkBox5, valid);
                            UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_32, (value1 / 10 - 273).ToString());
                            UInt16 value2 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_33, (value2 / 10 - 273).ToString());
                            UInt16 value3 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_34, (value3 / 10 - 273).ToString());
                            UInt16 value4 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_35, (value4 / 10 - 273).ToString());
                            UInt16 value5 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_36, (value5 / 10 - 273).ToString());
                            UInt16 value6 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_37, (value6 / 10 - 273).ToString());


                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 下传SOP参数
                    case 0xDF:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;
                            bool valid = dataBytes[index++] != 0;
                            // This is the same decoding as 0xDD, writing to checkBox6 and
                            // parameterText_38 through parameterText_43.
                            UiMethod.SetCheckBoxChecked(checkBox6, valid);
                            UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_38, (value1 / 10 - 273).ToString());
                            UInt16 value2 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_39, (value2 / 10 - 273).ToString());
                            UInt16 value3 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_40, (value3 / 10 - 273).ToString());
                            UInt16 value4 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_41, (value4 / 10 - 273).ToString());
                            UInt16 value5 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_42, (value5 / 10 - 273).ToString());
                            UInt16 value6 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            SetParamComboBox(parameterText_43, (value6 / 10 - 273).ToString());

                            _paramsFinishedCount += 1;
                            msg = LanguagePack.GetLanguageText(586, null, null) + _paramsFinishedCount.ToString() + "/" + _paramsTotalCount.ToString();
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion

                    #endregion
                    #region 上传BMS软件版本号
                    case 0xA6:
                        // tmpBuff is declared directly in this switch section, so its scope is the
                        // whole switch block. The 0xED case assigns and reuses it without
                        // declaring it again, so moving this declaration into a nested block would
                        // stop 0xED from compiling.
                        byte[] tmpBuff = null;
                        // Unlike the other cases, this one reads from the Ascii2Hex result for the
                        // whole frame, at indices 7 through 12, rather than from the payload at
                        // offset 13.
                        tmpBuff = Ascii2Hex(entity.Data);
                        if (rtnResult == 0)
                        {
                            // Three big-endian 16-bit values are each multiplied by 10 before
                            // display. In tmpBuff[7] << 8 | tmpBuff[8], the shift binds tighter
                            // than the OR, so bytes 0x01 and 0x02 give 258, which is shown as
                            // "2580".
                            int year = tmpBuff[7] << 8 | tmpBuff[8];
                            UiMethod.SetControlText(textBox71, (year * 10).ToString());
                            int month = tmpBuff[9] << 8 | tmpBuff[10];
                            UiMethod.SetControlText(textBox70, (month * 10).ToString());
                            int day = tmpBuff[11] << 8 | tmpBuff[12];
                            UiMethod.SetControlText(textBox8, (day * 10).ToString());

                            msg = LanguagePack.GetLanguageText(586, "读取参数完成。", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion

                    #region ip地址
                    case 0xF1:
                        if (rtnResult == 0)
                        {
                            string dataTemp = Encoding.ASCII.GetString(entity.Data, 13, entity.Data.Length - 18);
                            byte[] dataBytes = new byte[dataTemp.Length / 2];
                            for (int i = 0; i < dataTemp.Length / 2; i++)
                            {
                                dataBytes[i] = byte.Parse(dataTemp.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
                            }
                            int index = 0;

                            // The first four payload bytes fill the four address boxes, each as a
                            // decimal number.
                            UiMethod.SetControlText(txtip1, "" + dataBytes[index++]);
                            UiMethod.SetControlText(txtip2, "" + dataBytes[index++]);
                            UiMethod.SetControlText(txtip3, "" + dataBytes[index++]);
                            UiMethod.SetControlText(txtip4, "" + dataBytes[index++]);
                            // The port is a big-endian 16-bit value that follows them, so 1F 90
                            // shows 8080.
                            UInt16 value1 = (UInt16)((dataBytes[index++] << 8) + dataBytes[index++]);
                            UiMethod.SetControlText(txtPort, "" + value1);
                            msg = LanguagePack.GetLanguageText(586, "读取参数完成。", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 前级启动电流
                    case 0xED:
                        tmpBuff = null;
                        tmpBuff = Ascii2Hex(entity.Data);
                        if (rtnResult == 0)
                        {
                            // Indices 7 and 8 of the Ascii2Hex result form one big-endian value
                            // for cmbxStartCurrent, shown unscaled.
                            int value1 = tmpBuff[7] << 8 | tmpBuff[8];
                            SetParamComboBox(cmbxStartCurrent, "" + value1);
                            msg = LanguagePack.GetLanguageText(586, "读取参数完成。", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion
                    #region 储能参数
                    // These four commands only report a write outcome with text 178.
                    case 0x8A:
                    case 0x8C:
                    case 0xF2:
                    case 0xF4:
                        msg = rtnResult == 0 ? LanguagePack.GetLanguageText(178, "设置成功", null) : GetMsgByRtn(rtnResult);
                        break;
                    #endregion
                    #region 修正容量
                    case 0xF3:
                        if (rtnResult == 0)
                        {
                            // A big-endian 16-bit value is divided by 10000 as a double. For
                            // example, 0x2710 (10000) shows "1", and 0x1388 (5000) shows "0.5".
                            int value1 = (retBytes[0] << 8) + retBytes[1];
                            UiMethod.SetControlText(textBox2, (value1 / 10000d).ToString() ?? "");
                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
                    #endregion

                    #region 理论容量
                    case 0xF5:
                        if (rtnResult == 0)
                        {
                            // This is the same scaling as 0xF3, written to textBox3.
                            int value1 = (retBytes[0] << 8) + retBytes[1];
                            UiMethod.SetControlText(textBox3, (value1 / 10000d).ToString() ?? "");
                            msg = LanguagePack.GetLanguageText(541, "读取成功", null);
                        }
                        else
                        {
                            msg = GetMsgByRtn(rtnResult);
                        }
                        break;
					#endregion
					#endregion
				}
                // Only a manual request whose status is still Reqesting takes the result. In every
                // other case, including 0xE8 and 0xE9, which already set Success, Msg and the
                // status are left alone.
                if (_serialPortFrmInfo.OperationType == OperationType.Manual && _serialPortFrmInfo.ReqestStatus == RequestResult.Reqesting)
                {
                    // Msg and ReqestStatus are written together under CommonMethod.RecStatusLock,
                    // so code that reads them under the same lock sees a matching pair.
                    lock (CommonMethod.RecStatusLock)
                    {
                        _serialPortFrmInfo.Msg = msg;
                        // rtnResult may have been reset to 0 by the 0x04 branches of 0xE0, 0xE1 or
                        // 0xE7. Any other non-zero code maps to Failed, and msg then already holds
                        // the GetMsgByRtn text.
                        _serialPortFrmInfo.ReqestStatus = (rtnResult == 0 ? RequestResult.Success : RequestResult.Failed);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message and the exception itself are logged. No status text
                // is set and the request status stays as it was, so a waiting manual request
                // remains Reqesting.
                _log.WriteErrorLog(ex.Message, ex);
            }
        }
        #endregion
    }
}
