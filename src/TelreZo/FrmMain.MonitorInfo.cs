/*
 * Refreshes the main window's monitor area from the cached data of one battery pack, identified by
 * pack number. ShowMonitorInfoToUi reads the pack's PackInfo from the shared UiPacksInfoDic under
 * a lock. It then writes header fields, cell voltages, temperatures, current, voltage and capacity
 * through UiMethod helpers. When the cell or temperature count changes, it first rebuilds the
 * temperature grid in tableLayoutPanel2. It then colours the cells, temperatures, current and
 * voltage by alarm level, and sets the status lights, MOS and alarm buttons, balance lights and
 * Ptype radio buttons from status bit fields. Any exception is logged and ends that refresh.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using ZenriRen;

using static ZenriRen.EnumObj;
using static TelreZo.Potocols;

namespace TelreZo
{
    /// <summary>
    ///     主窗口类
    /// </summary>
    public partial class FrmMain : Form
    {
        /// <summary>
        ///     显示监视域的信息
        /// </summary>
        private void ShowMonitorInfoToUi(byte packNo)
        {
            try
            {
                // Nothing is drawn while the link is in the fdsgyjh state and no user is logged
                // in, or when the requested pack has no cached entry.
                if (CommStatus == ZenriRen.EnumObj.Communication.fdsgyjh && !User1Login) return;
                if (!UiPacksInfoDic.ContainsKey(packNo)) return;
                var model = new PackInfo();
                var maxCellNum = 0;
                var maxTempNum = 0;
                // The lock guards the shared dictionary while the pack's model is fetched and
                // packs 1 to 16 are scanned. The scan finds the largest cell and temperature
                // counts over all packs, and those maxima decide below whether the temperature
                // grid must be rebuilt.
                lock (UiPacksInfoDic)
                {
                    model = UiPacksInfoDic[packNo];
                    for (var i = 1; i <= 16; i++)
                    {
                        if (UiPacksInfoDic.ContainsKey(i))
                        {
                            if (UiPacksInfoDic[i].AnalogPackNinfo.CellCount > maxCellNum)
                                maxCellNum = UiPacksInfoDic[i].AnalogPackNinfo.CellCount;
                            if (UiPacksInfoDic[i].AnalogPackNinfo.TempCount > maxTempNum)
                                maxTempNum = UiPacksInfoDic[i].AnalogPackNinfo.TempCount;
                        }
                    }
                }

                // This check comes after the lock on purpose, so a non-Normal link ends the
                // refresh without touching any control.
                if (CommStatus != Communication.Normal)
                {
                    return;
                }
                // The counter stops at 200 so it cannot overflow. Because the test below needs a
                // value above 1, automatic time writing is first tried on the second refresh.
                if (UiRefreshNum < 200)
                {
                    UiRefreshNum++;
                }
                //地址
                UiMethod.SetControlText(txtAdr, _addr + "");

                //从机数量
                UiMethod.SetControlText(txt_PackCount, _packCount + "");
                // 解析从机条码是否需要重新计算显示长度
                if (packShowLen != _packSnLength)
                {
                    packShowLen = _packSnLength;
                    UiMethod.SetControlText(lblPkLength, "(" + _packSnLength.ToString() + ")");
                    UiMethod.SetComboBoxItem(cmbxPksn, _packSnLength + "");
                }


                //电池包版本
                if (!string.IsNullOrEmpty(Bms_SoftVer))
                {
                    UiMethod.SetControlText(lblVersion, Bms_SoftVer);
                }
                // The version text turns black when IsNewSoft is set and blue otherwise, even when
                // no version string has been received.
                UiMethod.SetControlForeColor(lblVersion, IsNewSoft ? Color.Black : Color.Blue);

                //小码  主机编码
                UiMethod.SetControlText(Label4, Bms_SmallSn);
                //小板编码
                UiMethod.SetControlText(lblBarcode, model.Barcode);
                //大板编码
                UiMethod.SetControlText(lblButtomSn, model.PackSn);

                //包温滤镜
                UiMethod.SetControlVisible(tableLayoutPanel24, _hasMosTemp);
                UiMethod.SetControlVisible(tableLayoutPanel26, _hasMosTemp);

                //自动广播PC时间到BMS
                if (IsAutoWriteBmsTime && UiRefreshNum > 1 && _bmsWriteTimeNum < 3)
                {
                    AutoWriteBmsTime();
                }

                //模拟量数据
                if (string.IsNullOrEmpty(model.AnalogPackNinfo.RtnMsg))
                {
                    #region //模拟量数据

                    // The layout is rebuilt when the cached counts differ from the maxima over all
                    // packs, but the cell count stored is the current pack's own count.
                    if (_analogCellCount != maxCellNum || _analogTempCount != maxTempNum)
                    {
                        _analogCellCount = model.AnalogPackNinfo.CellCount;
                        // The real-data grid is cleared and recreated before any new temperature
                        // controls are added.
                        GridViewClear(gridvwRealData);
                        CreateRealTable(false);
                        var parentNum = -1;
                        //默认每行6个单体 温度对应行
                        var per = 35;
                        // The temperature controls are rebuilt only when this pack's temperature
                        // count has changed. A change in cell count alone leaves them as they are.
                        if (_analogTempCount != model.AnalogPackNinfo.TempCount)
                        {
                            _analogTempCount = model.AnalogPackNinfo.TempCount;
                            // Two sensors share one row, so the row count is half the count,
                            // rounded up using integer division. For example, 5 sensors give 2 + 1
                            // = 3 rows, and 0 sensors are forced to 1 row.
                            float row = _analogTempCount / 2 + _analogTempCount % 2;
                            if (row == 0) row = 1;
                            //温度太多顶了天日了.还超过一页VISO就乱了
                            if (row <= 5)
                            {
                                //保持表格不越界
                                per = 171 / (int)row + (171f % row > 0 ? 1 : 0);
                            }
                            // Each row's share as a percentage, for example 100 / 3 = 33.33 for 3
                            // rows.
                            var rowper = 1f / row * 100f;
                            tableLayoutPanelSetting(per, row);
                            for (var i = 1; i <= model.AnalogPackNinfo.TempCount; i++)
                            {
                                var lblTem = new Label();
                                var txtTem = new TextBox();

                                // With MOS and ambient sensors present, the second-to-last reading
                                // gets the temp_MOS name and the last one gets temp_Env. The
                                // update and alarm loops find these controls by exactly these
                                // names.
                                if (_hasMosTemp && i == _analogTempCount - 1)
                                {
                                    lblTem.Name = "lblTempMos";
                                    //语言适应
                                    LanguagePack.GetLanguageTextByCtrlName("FrmMain.lblTempMos", "", lblTem);
                                    txtTem.Name = "temp_MOS";
                                }
                                else if (_hasMosTemp && i == _analogTempCount)
                                {
                                    lblTem.Name = "lblTempEnv";
                                    LanguagePack.GetLanguageTextByCtrlName("FrmMain.lblTempEnv", "", lblTem);
                                    txtTem.Name = "temp_Env";
                                }
                                else
                                {
                                    // Other sensors are named by their 1-based index, such as
                                    // temp_TextBox3, and their label text is looked up by the
                                    // matching lblTemp name.
                                    lblTem.Name = "lblTemp" + i;
                                    LanguagePack.GetLanguageTextByCtrlName("FrmMain." + lblTem.Name, "", lblTem);
                                    txtTem.Name = "temp_TextBox" + i;
                                }
                                lblTem.Margin = new Padding(0); //边距
                                lblTem.Anchor = AnchorStyles.Right;
                                lblTem.AutoSize = true;
                                txtTem.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
                                txtTem.Margin = new Padding(0, 3, 0, 3); //TextBox四周的白边
                                txtTem.ReadOnly = true;
                                txtTem.Size = new Size(77, 23);
                                txtTem.TextAlign = HorizontalAlignment.Left;
                                txtTem.BorderStyle = BorderStyle.FixedSingle;

                                // The degree label is created hidden, but it still takes a cell in
                                // the grid so that each sensor fills three columns.
                                var lblDegreeTem = new Label
                                {
                                    Anchor = AnchorStyles.Left,
                                    AutoSize = true,
                                    Margin = new Padding(0, 0, 3, 0), /*边距*/
                                    Size = new Size(21, 14),
                                    Text = "℃",
                                    Visible = false
                                };

                                int columnNum;
                                // Odd sensors go in columns 1 to 3 and even sensors in columns 5
                                // to 7, so each pair shares one row.
                                if (i % 2 == 0)
                                {
                                    //逢单排第2列
                                    columnNum = 5;
                                }
                                else
                                {
                                    //逢单排第1列并增加一整行
                                    columnNum = 1;
                                    // parentNum starts at -1, so the first odd sensor lands on row
                                    // 0 without adding a row. Each later odd sensor adds a row, so
                                    // 5 sensors fill rows 0, 1 and 2.
                                    parentNum++;
                                    if (parentNum > 0)
                                        tableLayoutPanelHeigthAdd(per, rowper); //增加一整行
                                }
                                //在指定的列，指定的行上插入一个控件
                                TableLayoutPanelAddChild(tableLayoutPanel2, lblTem, columnNum++, parentNum);
                                TableLayoutPanelAddChild(tableLayoutPanel2, txtTem, columnNum++, parentNum);
                                TableLayoutPanelAddChild(tableLayoutPanel2, lblDegreeTem, columnNum, parentNum);
                            }
                        }
                    }
                    #region 单体数据
                    // All 24 cell boxes are visited. Cells up to CellCount show their voltage from
                    // VoltDic, which is keyed from 1; the rest show "--"; and a box that is not
                    // found is skipped.
                    for (var j = 1; j <= 24; j++)
                    {
                        var a = tableLayoutPanel3.Controls.Find("cell_TextBox" + j, false);

                        if (a.Length != 0)
                        {
                            if (j <= model.AnalogPackNinfo.CellCount)
                            {
                                UiMethod.SetControlText(a[0], model.AnalogPackNinfo.VoltDic[j] + "");
                            }
                            else
                            {
                                UiMethod.SetControlText(a[0], "--");
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    //单体最大值
                    UiMethod.SetControlText(textBox14,
                        model.MaxAnalogVolt == null ? "" : model.MaxAnalogVolt.Value.Value + "");
                    UiMethod.SetControlText(lblMaxVolCellNo,
                        model.MaxAnalogVolt == null ? "" : model.MaxAnalogVolt.Value.Key + "");
                    //单体最小值
                    UiMethod.SetControlText(textBox23,
                        model.MinAnalogVolt == null ? "" : model.MinAnalogVolt.Value.Value + "");
                    UiMethod.SetControlText(lblMinVolCellNo,
                        model.MinAnalogVolt == null ? "" : model.MinAnalogVolt.Value.Key + "");
                    // The difference is max minus min. With only a max it shows the max, with only
                    // a min it shows the min negated, and with neither it is blank.
                    if (model.MaxAnalogVolt != null && model.MinAnalogVolt != null)
                    {
                        var voltDiff = model.MaxAnalogVolt.Value.Value - model.MinAnalogVolt.Value.Value;
                        UiMethod.SetControlText(txtVoltDiff, voltDiff + "");
                    }
                    else if (model.MaxAnalogVolt != null)
                    {
                        var voltDiff = model.MaxAnalogVolt.Value.Value;
                        UiMethod.SetControlText(txtVoltDiff, voltDiff + "");
                    }
                    else if (model.MinAnalogVolt != null)
                    {
                        var voltDiff = -1 * model.MinAnalogVolt.Value.Value;
                        UiMethod.SetControlText(txtVoltDiff, voltDiff + "");
                    }
                    else
                    {
                        UiMethod.SetControlText(txtVoltDiff, "");
                    }
                    #endregion

                    #region 温度数据
                    for (var i = 1; i <= model.AnalogPackNinfo.TempCount; i++)
                    {
                        // The raw reading is shifted by 2730 and scaled by 0.1 to one decimal
                        // place. For example, a raw 2980 gives (2980 − 2730) × 0.1 = "25.0", and a
                        // raw 2600 gives "-13.0". A key missing from TempDic throws, and the catch
                        // at the end then skips every later update.
                        var tem = ((model.AnalogPackNinfo.TempDic[i] - 2730) * 0.1).ToString("f1");

                        // The same last-two naming rule as in the layout code picks the target
                        // box. A box that does not exist, for example after a failed rebuild, is
                        // skipped.
                        if (i == model.AnalogPackNinfo.TempCount - 1 && _hasMosTemp)
                        {
                            var arr = tableLayoutPanel2.Controls.Find("temp_MOS", false);
                            if (arr.Length != 0)
                            {
                                UiMethod.SetControlText(arr[0], tem);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if (i == model.AnalogPackNinfo.TempCount && _hasMosTemp)
                        {
                            var arr = tableLayoutPanel2.Controls.Find("temp_Env", false);
                            if (arr.Length != 0)
                            {
                                UiMethod.SetControlText(arr[0], tem);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            var arr = tableLayoutPanel2.Controls.Find("temp_TextBox" + i, false);
                            if (arr.Length != 0)
                            {
                                UiMethod.SetControlText(arr[0], tem);
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    // Boxes above the current reading count, up to index 20, are blanked so that
                    // readings left from a pack with more sensors do not stay on screen.
                    if (model.AnalogPackNinfo.TempDic.Count < 20)
                    {
                        for (var i = model.AnalogPackNinfo.TempDic.Count + 1; i <= 20; i++)
                        {
                            var arr = tableLayoutPanel2.Controls.Find("temp_TextBox" + i, false);
                            if (arr.Length != 0)
                            {
                                UiMethod.SetControlText(arr[0], "");
                            }
                        }
                        // With fewer than two readings there is no MOS and ambient pair, so those
                        // two boxes are blanked as well.
                        if (model.AnalogPackNinfo.TempDic.Count < 2)
                        {
                            var arr = tableLayoutPanel2.Controls.Find("temp_MOS", false);
                            if (arr.Length != 0)
                            {
                                UiMethod.SetControlText(arr[0], "");
                            }
                            var arr1 = tableLayoutPanel2.Controls.Find("temp_Env", false);
                            if (arr1.Length != 0)
                            {
                                UiMethod.SetControlText(arr1[0], "");
                            } 
                        }
                    }

                    #endregion

                    #region 其它数据

                    // Raw current is scaled by 0.01 to two decimals. For example, −1234 gives
                    // "-12.34".
                    UiMethod.SetControlText(txtCurrent,
                        model.AnalogPackNinfo.ElectricCurrent != null
                            ? (model.AnalogPackNinfo.ElectricCurrent.Value * 0.01).ToString("f2")
                            : "");
                    // Positive current lights the charge label and negative current lights the
                    // discharge label. A null current makes all three comparisons false, so both
                    // labels keep their previous colours.
                    if (model.AnalogPackNinfo.ElectricCurrent > 0)
                    {
                        //充电
                        SetLabelColor(lblChar, Color.Blue);
                        SetLabelColor(lblDisChar, Color.Gray);
                    }
                    else if (model.AnalogPackNinfo.ElectricCurrent == 0)
                    {
                        //停止
                        SetLabelColor(lblChar, Color.Gray);
                        SetLabelColor(lblDisChar, Color.Gray);
                    }
                    else if (model.AnalogPackNinfo.ElectricCurrent < 0)
                    {
                        //放电
                        SetLabelColor(lblChar, Color.Gray);
                        SetLabelColor(lblDisChar, Color.Blue);
                    }

                    // Raw total voltage is scaled by 0.001 to three decimals. For example, 52345
                    // gives "52.345".
                    UiMethod.SetControlText(txtVolt,
                        model.AnalogPackNinfo.TotalVolt != null
                            ? (model.AnalogPackNinfo.TotalVolt.Value * 0.001).ToString("f3")
                            : "");
                    UiMethod.SetControlText(txtRemain, model.AnalogPackNinfo.RemainingCapacity + "");
                    UiMethod.SetControlText(txtFull, model.AnalogPackNinfo.FullyCapacity + "");
                    UiMethod.SetControlText(txtCycle, model.AnalogPackNinfo.Cycle + "");
                    UiMethod.SetControlText(txtSoc, model.AnalogPackNinfo.Soc + "");
                    UiMethod.SetControlText(txtSoh, model.AnalogPackNinfo.Soh + "");

                    // 新协议需要显示
                    var showProNew = (Bms_protocolCode == P_SQ_1_02 || Bms_protocolCode == P_SQ_2_0 || Bms_protocolCode == P_SQ_1_04 || Bms_protocolCode == P_SQ_1_05 || Bms_protocolCode == P_SQ_1_07);
                    UiMethod.SetControlVisible(label10, showProNew);
                    UiMethod.SetControlVisible(textBox4, showProNew);
                    UiMethod.SetControlText(textBox4, model.AnalogPackNinfo.Vbat_volt.ToString("f2"));

                    UiMethod.SetControlVisible(label11, showProNew);
                    UiMethod.SetControlVisible(textBox5, showProNew);
                    // 仅v1.05及v1.07
                    bool proNewer105 = (Bms_protocolCode == P_SQ_1_05 || Bms_protocolCode == P_SQ_1_07);
                    UiMethod.SetControlVisible(groupBox5, proNewer105);
                   
                    // 仅v1.07
                    bool proNewer107 = (Bms_protocolCode == P_SQ_1_07);
                    UiMethod.SetControlVisible(label18, proNewer107);
                    UiMethod.SetControlVisible(txtDOD1, proNewer107);
                    UiMethod.SetControlVisible(label19, proNewer107);
                    UiMethod.SetControlVisible(txtDOD2, proNewer107);
                    UiMethod.SetControlVisible(label20, proNewer107);
                    UiMethod.SetControlVisible(txtDOD3, proNewer107);
                    UiMethod.SetControlVisible(btnDODget, proNewer107);
                    UiMethod.SetControlVisible(btnDODset, proNewer107);

                    UiMethod.SetControlText(textBox5, model.AnalogPackNinfo.SecondaryCurr.ToString("f1"));
                    #endregion

                    #endregion
                }
                else
                {
                    // On a failed analog read, the error message replaces the progress-bar text
                    // and all analog fields keep their last values.
                    UiMethod.SetControlText(prBar, model.AnalogPackNinfo.RtnMsg);
                }

                //告警数据
                if (!string.IsNullOrEmpty(model.AlarmPackNinfo.RtnMsg)) return;

                #region //告警数据

                var val = model.AlarmPackNinfo.VoltAlarmDic;
                // Alarm levels map to colours: 0 is white, 1 is yellow and 2 is orange-red. Any
                // other level leaves the box's colour unchanged. This search is recursive over the
                // whole form, not only tableLayoutPanel3.
                for (var i = 1; i <= val.Count; i++)
                {
                    switch (val[i])
                    {
                        case 0:
                            {
                                var arr = Controls.Find("cell_TextBox" + i, true);
                                if (arr.Length != 0)
                                {
                                    UiMethod.SetControlBackColor(arr[0], Color.White);
                                }
                                break;
                            }
                        case 1:
                            {
                                var arr = Controls.Find("cell_TextBox" + i, true);
                                if (arr.Length != 0)
                                {
                                    UiMethod.SetControlBackColor(arr[0], Color.Yellow);
                                }
                                break;
                            }
                        case 2:
                            {
                                var arr = Controls.Find("cell_TextBox" + i, true);
                                if (arr.Length != 0)
                                {
                                    UiMethod.SetControlBackColor(arr[0], Color.OrangeRed);
                                }
                                break;
                            }
                    }
                }
                //清空单体报警
                for (var i = model.AlarmPackNinfo.CellCount + 1; i <= 16; i++)
                {
                    var controlName = "cell_TextBox" + i;
                    var arr = tableLayoutPanel3.Controls.Find(controlName, false);
                    if (arr.Length != 0)
                    {
                        UiMethod.SetControlBackColor(arr[0], Color.White);
                    }
                }

                #region 温度告警数据
                // The first eight temperature boxes are reset to white before the alarm levels are
                // applied, so cleared alarms do not stay coloured.
                for (var i = 0; i < 8; i++)
                {
                    var arr = Controls.Find("temp_TextBox" + (i + 1), true);
                    if (arr.Length != 0)
                    {
                        UiMethod.SetControlBackColor(arr[0], Color.White);
                    }
                }
                for (var i = 1; i <= model.AlarmPackNinfo.TempAlarmDic.Count; i++)
                {
                    var controlName = "temp_TextBox" + i;
                    // The MOS and ambient mapping uses the alarm dictionary's count, not the
                    // analog count, to pick the last two sensors.
                    if (_hasMosTemp)
                    {
                        if (i == model.AlarmPackNinfo.TempAlarmDic.Count - 1)
                        {
                            controlName = "temp_MOS";
                        }
                        else if (i == model.AlarmPackNinfo.TempAlarmDic.Count)
                        {
                            controlName = "temp_Env";
                        }
                    }

                    var arr = tableLayoutPanel2.Controls.Find(controlName, true);
                    if (arr.Length != 0)
                    {
                        // The cast assumes every match is a TextBox, which holds for the boxes
                        // created by the layout code above.
                        var txt = (TextBox)arr[0];
                        switch (model.AlarmPackNinfo.TempAlarmDic[i])
                        {
                            case 0:
                                {
                                    UiMethod.SetControlBackColor(txt, Color.White);
                                    break;
                                }
                            case 1:
                                {
                                    UiMethod.SetControlBackColor(txt, Color.Yellow);
                                    break;
                                }
                            case 2:
                                {
                                    UiMethod.SetControlBackColor(txt, Color.OrangeRed);
                                    break;
                                }
                        }
                    }
                }
                #endregion
                //给电流附背景色
                if (model.AlarmPackNinfo.CharCurrState == 2 || model.AlarmPackNinfo.DischarCurrState == 2)
                {
                    UiMethod.SetControlBackColor(txtCurrent, Color.OrangeRed);
                }
                else
                {
                    UiMethod.SetControlBackColor(txtCurrent, Color.White);
                }
                // Total-voltage alarm levels use the same 0/1/2 to white/yellow/orange-red
                // mapping, and other values leave the colour unchanged.
                switch (model.AlarmPackNinfo.TotalVoltState)
                {
                    case 0:
                        {
                            UiMethod.SetControlBackColor(txtVolt, Color.White);
                            break;
                        }
                    case 1:
                        {
                            UiMethod.SetControlBackColor(txtVolt, Color.Yellow);
                            break;
                        }
                    case 2:
                        {
                            UiMethod.SetControlBackColor(txtVolt, Color.OrangeRed);
                            break;
                        }
                }

                //告警状态
                var no = LanguagePack.GetLanguageText(74, "无");
                //先判断错误状态
                if (model.LanguageName != LanguagePack.LanguageName)
                {
                    //语言不匹配
                    UiMethod.SetControlText(txtWarnig, "");
                    UiMethod.SetControlText(txtProtected, "");
                    UiMethod.SetControlText(txtFault, "");
                }
                else
                {
                    //警告
                    var warnig = string.IsNullOrEmpty(model.AlarmPackNinfo.AlarmState) ? no : model.AlarmPackNinfo.AlarmState;
                    UiMethod.SetControlText(txtWarnig, warnig);
                    //保护
                    var protectStr = "";
                    if (!string.IsNullOrEmpty(model.AlarmPackNinfo.ProtectStr))
                    {
                        // The localized "fully" marker is removed, first together with a preceding
                        // comma and then on its own. For example, "X,fully" becomes "X", and a
                        // lone "fully" becomes empty and then shows the "none" text.
                        protectStr = model.AlarmPackNinfo.ProtectStr.Replace("," + LanguagePack.GetLanguageText(173.1, "fully"), "");
                        protectStr = protectStr.Replace(LanguagePack.GetLanguageText(173.1, "fully"), "");
                    }
                    protectStr = string.IsNullOrEmpty(protectStr) ? no : protectStr;
                    UiMethod.SetControlText(txtProtected, protectStr);
                    //故障
                    var fault = string.IsNullOrEmpty(model.AlarmPackNinfo.FaultStr) ? no : model.AlarmPackNinfo.FaultStr;
                    UiMethod.SetControlText(txtFault, fault);
                }
                //各种灯标志
                SetLabelColor(lblFully, (model.AlarmPackNinfo.Status2 & 0x80) == 0x80 ? Color.Blue : Color.Gray);
                SetLabelColor(lblHeater, (model.AlarmPackNinfo.Status3 & 0x80) == 0x80 ? Color.Blue : Color.Gray);
                SetLabelColor(lblAcin, (model.AlarmPackNinfo.Status3 & 0x20) == 0x20 ? Color.Blue : Color.Gray);
                //----------------------------每一个灯附父容器背景色和文字值-------------------------
                //放电MOS
                if ((model.AlarmPackNinfo.Status3 & 0x04) == 0x04)
                {
                    SetLabelColor(lblDisCharMos, Color.Blue);
                    LanguagePack.GetLanguageText(119d, "关闭", btnDisCharMos);
                    UiMethod.SetControlBackColor(btnDisCharMos, Color.Green);
                }
                else
                {
                    SetLabelColor(lblDisCharMos, Color.Gray);
                    LanguagePack.GetLanguageText(120d, "打开", btnDisCharMos);
                    UiMethod.SetControlBackColor(btnDisCharMos, Color.OrangeRed);
                }
                //充电MOS
                if ((model.AlarmPackNinfo.Status3 & 0x02) == 0x02)
                {
                    SetLabelColor(lblCharMos, Color.Blue);
                    LanguagePack.GetLanguageText(119d, "关闭", btnCharMos);
                    UiMethod.SetControlBackColor(btnCharMos, Color.Green);
                }
                else
                {
                    SetLabelColor(lblCharMos, Color.Gray);
                    LanguagePack.GetLanguageText(120d, "打开", btnCharMos);
                    UiMethod.SetControlBackColor(btnCharMos, Color.OrangeRed);
                }
                //限流
                SetLabelColor(lblLimit, (model.AlarmPackNinfo.Status3 & 0x01) == 0x01 ? Color.Blue : Color.Gray);
                //灯光报警
                if ((model.AlarmPackNinfo.Status4 & 0x20) == 0x20)
                {
                    LanguagePack.GetLanguageText(120d, "打开", btnLightAlarm);
                    UiMethod.SetControlBackColor(btnLightAlarm, Color.OrangeRed);
                }
                else
                {
                    LanguagePack.GetLanguageText(119d, "关闭", btnLightAlarm);
                    UiMethod.SetControlBackColor(btnLightAlarm, Color.Green);
                }
                //限流
                if ((model.AlarmPackNinfo.Status4 & 0x10) == 0x10)
                {
                    LanguagePack.GetLanguageText(120d, "打开", btnLimit);
                    UiMethod.SetControlBackColor(btnLimit, Color.OrangeRed);
                }
                else
                {
                    LanguagePack.GetLanguageText(119d, "关闭", btnLimit);
                    UiMethod.SetControlBackColor(btnLimit, Color.Green);
                }
                //音频报警
                if ((model.AlarmPackNinfo.Status4 & 0x01) == 0x01)
                {
                    LanguagePack.GetLanguageText(119d, "关闭", btnAudioAlarm);
                    UiMethod.SetControlBackColor(btnAudioAlarm, Color.Green);
                }
                else
                {
                    LanguagePack.GetLanguageText(120d, "打开", btnAudioAlarm);
                    UiMethod.SetControlBackColor(btnAudioAlarm, Color.OrangeRed);
                }

                // Three status bytes each cover eight cells, low bit first. Bit n of the k-th byte
                // maps to balance light 8k + n + 1, so bit 0x04 of Status7_balance2 drives
                // lblBalance11.
                UiMethod.SetLabelOnOff(lblBalance8, (model.AlarmPackNinfo.Status6_balance1 & 0x80) == 0x80);
                UiMethod.SetLabelOnOff(lblBalance7, (model.AlarmPackNinfo.Status6_balance1 & 0x40) == 0x40);
                UiMethod.SetLabelOnOff(lblBalance6, (model.AlarmPackNinfo.Status6_balance1 & 0x20) == 0x20);
                UiMethod.SetLabelOnOff(lblBalance5, (model.AlarmPackNinfo.Status6_balance1 & 0x10) == 0x10);
                UiMethod.SetLabelOnOff(lblBalance4, (model.AlarmPackNinfo.Status6_balance1 & 0x08) == 0x08);
                UiMethod.SetLabelOnOff(lblBalance3, (model.AlarmPackNinfo.Status6_balance1 & 0x04) == 0x04);
                UiMethod.SetLabelOnOff(lblBalance2, (model.AlarmPackNinfo.Status6_balance1 & 0x02) == 0x02);
                UiMethod.SetLabelOnOff(lblBalance1, (model.AlarmPackNinfo.Status6_balance1 & 0x01) == 0x01);

                UiMethod.SetLabelOnOff(lblBalance16, (model.AlarmPackNinfo.Status7_balance2 & 0x80) == 0x80);
                UiMethod.SetLabelOnOff(lblBalance15, (model.AlarmPackNinfo.Status7_balance2 & 0x40) == 0x40);
                UiMethod.SetLabelOnOff(lblBalance14, (model.AlarmPackNinfo.Status7_balance2 & 0x20) == 0x20);
                UiMethod.SetLabelOnOff(lblBalance13, (model.AlarmPackNinfo.Status7_balance2 & 0x10) == 0x10);
                UiMethod.SetLabelOnOff(lblBalance12, (model.AlarmPackNinfo.Status7_balance2 & 0x08) == 0x08);
                UiMethod.SetLabelOnOff(lblBalance11, (model.AlarmPackNinfo.Status7_balance2 & 0x04) == 0x04);
                UiMethod.SetLabelOnOff(lblBalance10, (model.AlarmPackNinfo.Status7_balance2 & 0x02) == 0x02);
                UiMethod.SetLabelOnOff(lblBalance9, (model.AlarmPackNinfo.Status7_balance2 & 0x01) == 0x01);

                UiMethod.SetLabelOnOff(lblBalance24, (model.AlarmPackNinfo.Balance3 & 0x80) == 0x80);
                UiMethod.SetLabelOnOff(lblBalance23, (model.AlarmPackNinfo.Balance3 & 0x40) == 0x40);
                UiMethod.SetLabelOnOff(lblBalance22, (model.AlarmPackNinfo.Balance3 & 0x20) == 0x20);
                UiMethod.SetLabelOnOff(lblBalance21, (model.AlarmPackNinfo.Balance3 & 0x10) == 0x10);
                UiMethod.SetLabelOnOff(lblBalance20, (model.AlarmPackNinfo.Balance3 & 0x08) == 0x08);
                UiMethod.SetLabelOnOff(lblBalance19, (model.AlarmPackNinfo.Balance3 & 0x04) == 0x04);
                UiMethod.SetLabelOnOff(lblBalance18, (model.AlarmPackNinfo.Balance3 & 0x02) == 0x02);
                UiMethod.SetLabelOnOff(lblBalance17, (model.AlarmPackNinfo.Balance3 & 0x01) == 0x01);

                // Ptype values 0 to 4 check the matching radio button. Any other value leaves the
                // current selection unchanged.
                switch (model.AlarmPackNinfo.Ptype)
                {
                    case 0:
                        {
                            UiMethod.SetRadioChecked(rdo0, true);
                            break;
                        }
                    case 1:
                        {
                            UiMethod.SetRadioChecked(rdo1, true);
                            break;
                        }
                    case 2:
                        {
                            UiMethod.SetRadioChecked(rdo2, true);
                            break;
                        }
                    case 3:
                        {
                            UiMethod.SetRadioChecked(rdo3, true);
                            break;
                        }
                    case 4:
                        {
                            UiMethod.SetRadioChecked(rdo4, true);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the updates after the failing step are skipped
                // until the next refresh.
                _log.WriteErrorLog(ex.Message, ex);
            }
        }
    }
}
