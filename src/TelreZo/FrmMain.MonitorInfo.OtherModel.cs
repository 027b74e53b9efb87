/*
 * Refreshes the main form's monitoring view for one battery pack from the shared UiPacksInfoDic
 * cache. Under a lock, ShowMonitorInfoToUi takes that pack's PackInfo and scans packs 1 to 16 for
 * the largest analog cell and temperature counts, then works outside the lock. It fills header
 * fields, then the analog block (cell voltages, temperatures, current, voltage and capacities),
 * then the alarm block (alarm colours, status texts, switch buttons and balance flags). When the
 * counts change it rebuilds the temperature labels and text boxes in tableLayoutPanel2, and later
 * lookups find those boxes by the names given there. Any exception is logged and ends the refresh,
 * so the form can be left partly updated.
 */
using System;
using System.Drawing;
using System.IO.Compression;
using System.IO.Ports;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using ZenriRen;
using RalvaTix.Main;
using RalvaTix.Protocol;
using RalvaTix.Protocol.TalraTor;
using RalvaTix.Protocol.SerDev;
using RalvaTix.Tools;
using RalvaTix.UserToolBar.BalanceControl;
using RalvaTix.UserToolBar.BatchCapture;
using RalvaTix.UserToolBar.Cycle;

namespace telreZo
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// 写入实时数据到界面
        /// </summary>
        /// <param name="packNo"></param>
        private void ShowMonitorInfoToUi(byte packNo)
        {
            // The method runs only for a pack already in UiPacksInfoDic whose CommStatus is
            // Normal. Analog and alarm data are handled separately, each skipped when its RtnMsg
            // is non-empty.
            try
            {
                // The refresh is skipped only when MonitorCommStatus equals
                // EnumObj.Communication.fdsgyjh and User1Login is false.
                if (this.MonitorCommStatus != EnumObj.Communication.fdsgyjh || this.User1Login)//非负责公演机或User1
                {
                    if (!UiPacksInfoDic.ContainsKey(packNo)) return;

                    PackInfo mi = new PackInfo();
                    int analogCellCount = 0;
                    int analogTempCount = 0;
                    // Only the lookup and the scan of packs 1 to 16 run under the lock; everything
                    // after it reads mi without holding the lock.
                    lock (UiPacksInfoDic)
                    {
                        mi = UiPacksInfoDic[packNo];
                        for (int i = 1; i <= 16; i++)
                        {
                            if (UiPacksInfoDic.ContainsKey(i))
                            {
                                if (UiPacksInfoDic[i].AnalogPackNinfo.CellCount > analogCellCount)
                                { analogCellCount = UiPacksInfoDic[i].AnalogPackNinfo.CellCount; }
                                if (UiPacksInfoDic[i].AnalogPackNinfo.TempCount > analogTempCount)
                                { analogTempCount = UiPacksInfoDic[i].AnalogPackNinfo.TempCount; }
                            }
                        }
                    }

                    // The check comes after the lock, so a pack that is present but not
                    // communicating leaves every control as it was.
                    if (mi.CommStatus != EnumObj.Communication.Normal) return;

                    if (UiRefreshNum < 200) { UiRefreshNum++; }
                    //版本号和条码 等信息，更新块 
                    this.UiMethod.SetControlText(this.txtAdr, "" + _addr);
                    this.UiMethod.SetControlText(this.txt_PackCount, "" + _packCount);
                    // packShowLen caches the last length shown, so the label and combo box are
                    // only rewritten when _packSnLength changes.
                    if (packShowLen != _packSnLength)
                    {
                        packShowLen = _packSnLength;
                        UiMethod.SetControlText(lblPkLength, "(" + _packSnLength + ")");
                        UiMethod.SetComboBoxItem(cmbxPksn, _packSnLength + "");
                    }
                    this.UiMethod.SetControlText(this.lblVersion, mi.Version);
                    // The version is shown in black when IsNewSoft is set and in blue otherwise.
                    this.UiMethod.SetControlForeColor(this.lblVersion, IsNewSoft ? System.Drawing.Color.Black : System.Drawing.Color.Blue);
                    this.UiMethod.SetControlText(this.lblBarcode, mi.Barcode);
                    this.UiMethod.SetControlText(this.lblButtomSn, mi.PackSn);
                    this.UiMethod.SetControlVisible(tableLayoutPanel24, this._hasMosTemp);
                    this.UiMethod.SetControlVisible(tableLayoutPanel26, this._hasMosTemp);
                    // Because UiRefreshNum must already be above 1, no automatic time write is
                    // attempted on the first refresh, and none once _bmsWriteTimeNum reaches 3.
                    if (IsAutoWriteBmsTime && UiRefreshNum > 1 && _bmsWriteTimeNum < 3)//UiRefreshNum
                    {
                        AutoWriteBmsTime();
                    }
                    // A non-empty analog RtnMsg is shown in prBar in place of all analog values;
                    // the alarm block below still runs.
                    if (!string.IsNullOrEmpty(mi.AnalogPackNinfo.RtnMsg))
                    {
                        UiMethod.SetControlText(prBar,mi.AnalogPackNinfo.RtnMsg);
                    }
                    else
                    {
                        #region 实时数据块界面处理
                        int add = -1;
                        int tempHeigth=35;
                        // A change in either maximum rebuilds the cell grid. The temperature
                        // controls are only recreated when this pack's TempCount differs from the
                        // cached _analogTempCount.
                        if (this._analogCellCount != analogCellCount || this._analogTempCount != analogTempCount)
                        {
                            this._analogCellCount = mi.AnalogPackNinfo.CellCount;
                            GridViewClear(gridvwRealData);
                            this.CreateRealTable(false);

                            if (this._analogTempCount != mi.AnalogPackNinfo.TempCount)
                            {
                                this._analogTempCount = mi.AnalogPackNinfo.TempCount;

                                #region 后期注释
                                // This is the row count for two sensors per row, rounded up by
                                // integer division before it is stored as a float. For example, 7
                                // sensors give 7/2 + 7%2 = 3 + 1 = 4 rows. Zero sensors is forced
                                // to 1 row so the divisions below never divide by zero.
                                float analogTempRowHeigth = this._analogTempCount / 2 + this._analogTempCount % 2;
                                if (analogTempRowHeigth == 0) analogTempRowHeigth = 1;
                                if (analogTempRowHeigth <= 5)
                                {
                                    // The 171 units of height are shared between the rows, rounded
                                    // up. With 4 rows, 171/4 = 42 and 171 % 4 = 3 > 0, so
                                    // tempHeigth = 43. With more than 5 rows the default of 35
                                    // stays.
                                    tempHeigth = (int)171 / (int)analogTempRowHeigth + (171 % analogTempRowHeigth > 0 ? 1 : 0);
                                }
                                // heightAdd is each row's share as a percentage; 4 rows give
                                // 1/4*100 = 25. It is passed to tableLayoutPanelHeigthAdd for each
                                // row added after the first.
                                float heightAdd = 1 / analogTempRowHeigth * 100;
                                this.tableLayoutPanelSetting(tempHeigth, analogTempRowHeigth);
                                #endregion

                                #region 温度数据动态加载
                                for (int i = 1; i <= mi.AnalogPackNinfo.TempCount; i++)
                                {
                                    Label lblT = new Label();
                                    TextBox txtT = new TextBox();
                                    // When _hasMosTemp is set, the last two sensors become the MOS
                                    // and Env boxes. The other sensors keep the numbered names
                                    // temp_TextBox1, temp_TextBox2 and so on.
                                    if (_hasMosTemp && i == this._analogTempCount - 1)
                                    {
                                        lblT.Name = "lblTempMos";
                                        LanguagePack.GetLanguageTextByCtrlName("FrmMain.lblTempMos", "", lblT);
                                        txtT.Name = "temp_MOS";
                                    }
                                    else if (_hasMosTemp && i == this._analogTempCount)
                                    {
                                        lblT.Name = "lblTempEnv";
                                        LanguagePack.GetLanguageTextByCtrlName("FrmMain.lblTempEnv", "", lblT);
                                        txtT.Name = "temp_Env";
                                    }
                                    else
                                    {
                                        lblT.Name = "lblTemp" + i;
                                        LanguagePack.GetLanguageTextByCtrlName("FrmMain." + lblT.Name, "", lblT);
                                        txtT.Name = "temp_TextBox" + i;
                                    }
                                    lblT.Margin = new Padding(0);
                                    lblT.Anchor = AnchorStyles.Right;
                                    lblT.AutoSize = true;

                                    txtT.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
                                    txtT.Margin = new Padding(0, 3, 0, 3);
                                    txtT.ReadOnly = true;
                                    txtT.Size = new Size(77, 23);
                                    txtT.TextAlign = HorizontalAlignment.Center;

                                    Label lblC = new Label()
                                    {
                                        Anchor = AnchorStyles.Left,
                                        AutoSize = true,
                                        Margin = new Padding(0, 0, 3, 0),
                                        Size = new Size(21, 14),
                                        Text = "℃"
                                    };

                                    // Odd sensors fill columns 1 to 3 and even sensors fill
                                    // columns 5 to 7. Each odd sensor starts a new row: add goes
                                    // from -1 to 0 for sensor 1, so sensors 1 and 2 share row 0
                                    // and sensors 3 and 4 share row 1.
                                    int r = 5;
                                    if (i % 2 == 0)
                                    {
                                        r = 5;
                                    }
                                    else
                                    {
                                        r = 1;
                                        add++;
                                        if (add > 0)
                                        {
                                            this.tableLayoutPanelHeigthAdd(tempHeigth, heightAdd);
                                        }
                                    }

                                    // r++ moves one column right after each control, so the label,
                                    // value box and unit label sit side by side in the same row.
                                    TableLayoutPanelAddChild(this.tableLayoutPanel2, lblT, r++, add);
                                    TableLayoutPanelAddChild(this.tableLayoutPanel2, txtT, r++, add);
                                    TableLayoutPanelAddChild(this.tableLayoutPanel2, lblC, r, add);
                                } 
                                #endregion
                            }
                        }

                        #region 单体电压
                        // 单体电压
                        for (int i = 1; i <= mi.AnalogPackNinfo.VoltDic.Count; i++)
                        {
                            // The search is not recursive and looks only at tableLayoutPanel3's
                            // direct children. VoltDic is read by keys 1 to Count, so a missing
                            // key throws and the exception is caught at the end of the method.
                            Control[] cs = this.tableLayoutPanel3.Controls.Find("cell_TextBox" + i, false);
                            if (cs.Length > 0)
                                this.UiMethod.SetControlText(cs[0], mi.AnalogPackNinfo.VoltDic[i] + "");
                        }
                        //为空的单位数
                        if (mi.AnalogPackNinfo.VoltDic.Count < 16)
                        {
                            // Boxes above this pack's cell count, up to 16, are blanked so values
                            // from a pack with more cells do not remain.
                            for (int i = mi.AnalogPackNinfo.VoltDic.Count + 1; i <= 16; i++)
                            {
                                Control[] cs = this.tableLayoutPanel3.Controls.Find("cell_TextBox" + i, false);
                                if (cs.Length > 0)
                                    this.UiMethod.SetControlText(cs[0], "");
                            }

                        }
                        #endregion

                        //单体最大最小电压数
                        this.UiMethod.SetControlText(this.textBox14, mi.MaxAnalogVolt == null ? "" : mi.MaxAnalogVolt.Value.Value + "");
                        this.UiMethod.SetControlText(this.lblMaxVolCellNo, mi.MaxAnalogVolt == null ? "" : mi.MaxAnalogVolt.Value.Key + "");
                        this.UiMethod.SetControlText(this.textBox23, mi.MinAnalogVolt == null ? "" : mi.MinAnalogVolt.Value.Value + "");
                        this.UiMethod.SetControlText(this.lblMinVolCellNo, mi.MinAnalogVolt == null ? "" : mi.MinAnalogVolt.Value.Key + "");

                        // The difference is max minus min, for example 3350 − 3300 = 50. With only
                        // a maximum it shows the maximum, and with only a minimum it shows its
                        // negative.
                        if (mi.MaxAnalogVolt != null && mi.MinAnalogVolt != null)
                        {
                            var vd = mi.MaxAnalogVolt.Value.Value - mi.MinAnalogVolt.Value.Value;
                            this.UiMethod.SetControlText(this.txtVoltDiff, vd + "");
                        }
                        else if (mi.MaxAnalogVolt != null)
                        {
                            var vd = mi.MaxAnalogVolt.Value.Value;
                            this.UiMethod.SetControlText(this.txtVoltDiff, vd + "");
                        }
                        else if (mi.MinAnalogVolt != null)
                        {
                            var vd = 0 - (mi.MinAnalogVolt.Value.Value);
                            this.UiMethod.SetControlText(this.txtVoltDiff, vd + "");
                        }
                        else
                        {
                            this.UiMethod.SetControlText(this.txtVoltDiff, "");
                        }

                        #region 温度
                        //温度值
                        for (int i = 1; i <= mi.AnalogPackNinfo.TempCount; i++)
                        {
                            // A raw reading is shifted by 2730 and scaled by 0.1, then formatted
                            // with one decimal using the US format. For example, a raw 2980 gives
                            // (2980 − 2730) × 0.1 = 25.0. TempDic must hold keys 1 to TempCount.
                            string val = ((mi.AnalogPackNinfo.TempDic[i] - 2730) * 0.1).ToString("f1", UiMethod.FormatAsUS);
                            if (i == mi.AnalogPackNinfo.TempCount - 1 && _hasMosTemp)
                            {
                                Control[] cs = this.tableLayoutPanel2.Controls.Find("temp_MOS", false);
                                if (cs.Length > 0)
                                    UiMethod.SetControlText(cs[0], val);
                            }
                            else if (i == mi.AnalogPackNinfo.TempCount && _hasMosTemp)
                            {
                                Control[] cs = this.tableLayoutPanel2.Controls.Find("temp_Env", false);
                                if (cs.Length > 0)
                                    UiMethod.SetControlText(cs[0], val);
                            }
                            else
                            {
                                Control[] cs = this.tableLayoutPanel2.Controls.Find("temp_TextBox" + i, false);
                                if (cs.Length > 0)
                                    UiMethod.SetControlText(cs[0], val);
                            }
                        }
                        //为空的单位数
                        if (mi.AnalogPackNinfo.TempDic.Count < 20)
                        {
                            // Numbered boxes above the dictionary's count, up to 20, are blanked.
                            // The MOS and Env boxes are only blanked when the pack reports fewer
                            // than two temperatures.
                            for (int i = mi.AnalogPackNinfo.TempDic.Count + 1; i <= 20; i++)
                            {
                                Control[] cs = this.tableLayoutPanel2.Controls.Find("temp_TextBox" + i, false);
                                if (cs.Length > 0)
                                    UiMethod.SetControlText(cs[0], "");
                            }
                            if (mi.AnalogPackNinfo.TempDic.Count < 2)
                            {
                                Control[] cs = this.tableLayoutPanel2.Controls.Find("temp_MOS", false);
                                if (cs.Length > 0)
                                    UiMethod.SetControlText(cs[0], "");

                                Control[] cs2 = this.tableLayoutPanel2.Controls.Find("temp_Env", false);
                                if (cs2.Length > 0)
                                    UiMethod.SetControlText(cs2[0], "");
                            }
                        }
                        #endregion
                        //总电压电流
                        this.UiMethod.SetControlText(txtCurrent, mi.AnalogPackNinfo.ElectricCurrent == null ? "" : (mi.AnalogPackNinfo.ElectricCurrent.Value * 0.01).ToString("f2", UiMethod.FormatAsUS));
                        // A positive current highlights lblChar and a negative one highlights
                        // lblDisChar. A null current fails all three lifted comparisons, so both
                        // labels keep their colours.
                        if (mi.AnalogPackNinfo.ElectricCurrent > 0)
                        {
                            SetLabelColor(lblChar, System.Drawing.SystemColors.Highlight);
                            SetLabelColor(lblDisChar, Color.Gray);
                        }
                        else if (mi.AnalogPackNinfo.ElectricCurrent == 0)
                        {
                            SetLabelColor(lblChar, Color.Gray);
                            SetLabelColor(lblDisChar, Color.Gray);
                        }
                        else if (mi.AnalogPackNinfo.ElectricCurrent < 0)
                        {
                            SetLabelColor(lblChar, Color.Gray);
                            SetLabelColor(lblDisChar, System.Drawing.SystemColors.Highlight);
                        }
                        // Total voltage is scaled by 0.001 with three decimals, so a raw 52000
                        // shows as 52.000.
                        this.UiMethod.SetControlText(txtVolt, mi.AnalogPackNinfo.TotalVolt == null ? "" : ((mi.AnalogPackNinfo.TotalVolt.Value) * 0.001).ToString("f3", this.UiMethod.FormatAsUS));
                        //剩余容量
                        this.UiMethod.SetControlText(txtRemain, mi.AnalogPackNinfo.RemainingCapacity + "");
                        //总容量
                        this.UiMethod.SetControlText(txtFull, mi.AnalogPackNinfo.FullyCapacity + "");
                        //循环次数
                        this.UiMethod.SetControlText(txtCycle, mi.AnalogPackNinfo.Cycle + "");
                        //SOC
                        this.UiMethod.SetControlText(txtSoc, mi.AnalogPackNinfo.Soc + "");
                        //SOH
                        this.UiMethod.SetControlText(txtSoh, mi.AnalogPackNinfo.Soh + "");

                        #endregion
                    }

                    #region 告警保护控制块界面处理
                    //**告警保护控制块**////////////////////////
                    //单体电压告警
                    if (string.IsNullOrEmpty(mi.AlarmPackNinfo.RtnMsg))
                    {
                        // Each cell's state sets its box colour: 0 gives white, 1 yellow and 2
                        // OrangeRed. The value 0xf0, or any other value, leaves the colour
                        // unchanged. Unlike the value loop, this search covers the whole form
                        // recursively.
                        for (int i = 1; i <= mi.AlarmPackNinfo.VoltAlarmDic.Count; i++)
                        {
                            switch (mi.AlarmPackNinfo.VoltAlarmDic[i])
                            {
                                case 0://正常
                                    Control[] cs = this.Controls.Find("cell_TextBox" + i, true);
                                    if (cs.Length > 0)
                                        UiMethod.SetControlBackColor(cs[0], Color.White);
                                    break;
                                case 1://警告
                                    Control[] cs2 = this.Controls.Find("cell_TextBox" + i, true);
                                    if (cs2.Length > 0)
                                        UiMethod.SetControlBackColor(cs2[0], Color.Yellow);
                                    break;
                                case 2://保护
                                    Control[] cs3 = this.Controls.Find("cell_TextBox" + i, true);
                                    if (cs3.Length > 0)
                                        UiMethod.SetControlBackColor(cs3[0], Color.OrangeRed);
                                    break;
                                case 0xf0://禁用
                                    break;
                            }
                        }
                        //单体数不足的，置白
                        int CellCount = mi.AlarmPackNinfo.CellCount;
                        // Cells above the alarm data's CellCount, up to 16, are reset to white so
                        // colours left by a pack with more cells do not remain.
                        for (int i = CellCount + 1; i <= 16; i++)
                        {
                            string txtName = "cell_TextBox" + i;
                            Control[] cs = this.tableLayoutPanel3.Controls.Find(txtName, false);
                            if (cs.Length > 0)
                                UiMethod.SetControlBackColor(cs[0], Color.White);
                        }

                        //温度告警
                        for (int i = 0; i < 8; i++)
                        {
                            Control[] cs = this.Controls.Find("temp_TextBox" + (i + 1), true);
                            if (cs.Length > 0)
                                UiMethod.SetControlBackColor(cs[0], Color.White);
                        }
                        for (int i = 1; i <= mi.AlarmPackNinfo.TempAlarmDic.Count; i++)
                        {
                            string txtName = "temp_TextBox" + i;
                            // Here the MOS and Env mapping is based on TempAlarmDic.Count, not on
                            // TempCount as in the value loop, so the two counts need to agree for
                            // the colours to land on the right boxes.
                            if (_hasMosTemp)
                            {
                                if (i == mi.AlarmPackNinfo.TempAlarmDic.Count - 1)
                                {
                                    txtName = "temp_MOS";
                                }
                                else if (i == mi.AlarmPackNinfo.TempAlarmDic.Count)
                                {
                                    txtName = "temp_Env";
                                }
                            }
                            Control[] cs = this.tableLayoutPanel2.Controls.Find(txtName, true);
                            if (cs.Length > 0)
                            {
                                // The cast assumes the control found is a TextBox; any other
                                // control with that name would throw and end the refresh through
                                // the catch.
                                TextBox txt = (TextBox)cs[0];
                                switch (mi.AlarmPackNinfo.TempAlarmDic[i])
                                {
                                    case 0://正常
                                        UiMethod.SetControlBackColor(txt, Color.White);
                                        break;
                                    case 1://警告
                                        UiMethod.SetControlBackColor(txt, Color.Yellow);
                                        break;
                                    case 2://保护
                                        UiMethod.SetControlBackColor(txt, Color.OrangeRed);
                                        break;
                                    case 0xf0://禁用
                                        break;
                                }
                            }
                        }
                        // Only state 2 on either the charge or discharge current turns the current
                        // box OrangeRed; every other combination sets it to white.
                        if (mi.AlarmPackNinfo.CharCurrState == 2 || mi.AlarmPackNinfo.DischarCurrState == 2)//总电流告警
                        { UiMethod.SetControlBackColor(txtCurrent, Color.OrangeRed); }
                        else
                        {
                            UiMethod.SetControlBackColor(txtCurrent, Color.White);
                        }
                        // Total voltage states 0, 1 and 2 map to the same colours as the cells;
                        // any other value leaves the colour unchanged.
                        switch (mi.AlarmPackNinfo.TotalVoltState)
                        {
                            case 0://正常
                                UiMethod.SetControlBackColor(txtVolt, Color.White);
                                break;
                            case 1://警告
                                UiMethod.SetControlBackColor(txtVolt, Color.Yellow);
                                break;
                            case 2://保护
                                UiMethod.SetControlBackColor(txtVolt, Color.OrangeRed);
                                break;
                        }
                        //告警和保护
                        string wu = LanguagePack.GetLanguageText(74, "无"); ;
                        // If mi was filled under a different language than the current one, the
                        // three boxes are cleared instead of showing its strings.
                        if (mi.LanguageName != LanguagePack.LanguageName)//语言发生变更
                        {
                            this.UiMethod.SetControlText(this.txtWarnig, "");
                            this.UiMethod.SetControlText(this.txtProtected, "");
                            this.UiMethod.SetControlText(this.txtFault, "");
                        }
                        else
                        {
                            string alarmStr = string.IsNullOrEmpty(mi.AlarmPackNinfo.AlarmState) ? wu : mi.AlarmPackNinfo.AlarmState;
                            this.UiMethod.SetControlText(this.txtWarnig, alarmStr);
                            string protectedStr = "";
                            if (!string.IsNullOrEmpty(mi.AlarmPackNinfo.ProtectStr))
                            {
                                // The comma form is removed first so no stray comma is left, then
                                // any remaining bare occurrence is removed. For example, "A,fully"
                                // becomes "A", and "fully" alone becomes empty and then shows wu.
                                protectedStr = mi.AlarmPackNinfo.ProtectStr.Replace("," + LanguagePack.GetLanguageText(173.1, "fully"), "");//置满 “,置满” ,故障字符串中有 “置满” 会去除
                                protectedStr = protectedStr.Replace(LanguagePack.GetLanguageText(173.1, "fully"), "");
                            }
                            protectedStr = string.IsNullOrEmpty(protectedStr) ? wu : protectedStr;
                            this.UiMethod.SetControlText(this.txtProtected, protectedStr);
                            string faultStr = string.IsNullOrEmpty(mi.AlarmPackNinfo.FaultStr) ? wu : mi.AlarmPackNinfo.FaultStr;
                            this.UiMethod.SetControlText(this.txtFault, faultStr);
                        }
                        //充电器接入,加热
                        SetLabelColor(lblFully, (mi.AlarmPackNinfo.Status2 & 0x80) == 0x80 ? System.Drawing.SystemColors.Highlight : System.Drawing.SystemColors.ControlDarkDark);
                        SetLabelColor(lblHeater, (mi.AlarmPackNinfo.Status3 & 0x80) == 0x80 ? System.Drawing.SystemColors.Highlight : System.Drawing.SystemColors.ControlDarkDark);
                        SetLabelColor(lblAcin, (mi.AlarmPackNinfo.Status3 & 0x20) == 0x20 ? System.Drawing.SystemColors.Highlight : System.Drawing.SystemColors.ControlDarkDark);

                        //放电mos开关
                        if ((mi.AlarmPackNinfo.Status3 & 0x04) == 0x04)
                        {
                            SetLabelColor(lblDisCharMos, System.Drawing.SystemColors.Highlight);
                            LanguagePack.GetLanguageText(119, "关闭", this.btnDisCharMos);
                            this.UiMethod.SetControlBackColor(this.btnDisCharMos, Color.Green);
                        }
                        else  //关
                        {
                            SetLabelColor(lblDisCharMos, Color.Gray);
                            LanguagePack.GetLanguageText(120, "打开", this.btnDisCharMos);
                            this.UiMethod.SetControlBackColor(this.btnDisCharMos, Color.OrangeRed);
                        }
                        //充电mos开关
                        if ((mi.AlarmPackNinfo.Status3 & 0x02) == 0x02)
                        {
                            SetLabelColor(lblCharMos, System.Drawing.SystemColors.Highlight);
                            LanguagePack.GetLanguageText(119, "关闭", this.btnCharMos);
                            this.UiMethod.SetControlBackColor(btnCharMos, Color.Green);
                        }
                        else
                        {
                            SetLabelColor(lblCharMos, Color.Gray);
                            LanguagePack.GetLanguageText(120, "打开", this.btnCharMos);
                            this.UiMethod.SetControlBackColor(this.btnCharMos, Color.OrangeRed);
                        }
                        //Limite 标志位
                        SetLabelColor(lblLimit, (mi.AlarmPackNinfo.Status3 & 0x01) == 0x01 ? System.Drawing.SystemColors.Highlight : Color.Gray);

                        //指示灯
                        if ((mi.AlarmPackNinfo.Status4 & 0x20) == 0x20)
                        {
                            LanguagePack.GetLanguageText(120, "打开", this.btnLightAlarm);
                            this.UiMethod.SetControlBackColor(this.btnLightAlarm, Color.OrangeRed);
                        }//关
                        else
                        {
                            LanguagePack.GetLanguageText(119, "关闭", this.btnLightAlarm);
                            this.UiMethod.SetControlBackColor(this.btnLightAlarm, Color.Green);
                        }
                        //限流状态
                        if ((mi.AlarmPackNinfo.Status4 & 0x10) == 0x10)
                        {
                            LanguagePack.GetLanguageText(120, "打开", this.btnLimit);
                            this.UiMethod.SetControlBackColor(this.btnLimit, Color.OrangeRed);
                        }//关
                        else
                        {
                            LanguagePack.GetLanguageText(119, "关闭", this.btnLimit);
                            this.UiMethod.SetControlBackColor(this.btnLimit, Color.Green);
                        }

                        //声光报警
                        if ((mi.AlarmPackNinfo.Status4 & 0x01) == 0x01)
                        {
                            LanguagePack.GetLanguageText(119, "关闭", this.btnAudioAlarm);
                            this.UiMethod.SetControlBackColor(this.btnAudioAlarm, Color.Green);
                        }
                        else //打开
                        {
                            LanguagePack.GetLanguageText(120, "打开", this.btnAudioAlarm);
                            this.UiMethod.SetControlBackColor(this.btnAudioAlarm, Color.OrangeRed);
                        }
                        //均衡开启标志
                        UiMethod.SetLabelOnOff(lblBalance8, (mi.AlarmPackNinfo.Status6 & 0x80) == 0x80);
                        UiMethod.SetLabelOnOff(lblBalance7, (mi.AlarmPackNinfo.Status6 & 0x40) == 0x40);
                        UiMethod.SetLabelOnOff(lblBalance6, (mi.AlarmPackNinfo.Status6 & 0x20) == 0x20);
                        UiMethod.SetLabelOnOff(lblBalance5, (mi.AlarmPackNinfo.Status6 & 0x10) == 0x10);
                        UiMethod.SetLabelOnOff(lblBalance4, (mi.AlarmPackNinfo.Status6 & 0x08) == 0x08);
                        UiMethod.SetLabelOnOff(lblBalance3, (mi.AlarmPackNinfo.Status6 & 0x04) == 0x04);
                        UiMethod.SetLabelOnOff(lblBalance2, (mi.AlarmPackNinfo.Status6 & 0x02) == 0x02);
                        UiMethod.SetLabelOnOff(lblBalance1, (mi.AlarmPackNinfo.Status6 & 0x01) == 0x01);

                        UiMethod.SetLabelOnOff(lblBalance16, (mi.AlarmPackNinfo.Status7 & 0x80) == 0x80);
                        UiMethod.SetLabelOnOff(lblBalance15, (mi.AlarmPackNinfo.Status7 & 0x40) == 0x40);
                        UiMethod.SetLabelOnOff(lblBalance14, (mi.AlarmPackNinfo.Status7 & 0x20) == 0x20);
                        UiMethod.SetLabelOnOff(lblBalance13, (mi.AlarmPackNinfo.Status7 & 0x10) == 0x10);
                        UiMethod.SetLabelOnOff(lblBalance12, (mi.AlarmPackNinfo.Status7 & 0x08) == 0x08);
                        UiMethod.SetLabelOnOff(lblBalance11, (mi.AlarmPackNinfo.Status7 & 0x04) == 0x04);
                        UiMethod.SetLabelOnOff(lblBalance10, (mi.AlarmPackNinfo.Status7 & 0x02) == 0x02);
                        UiMethod.SetLabelOnOff(lblBalance9, (mi.AlarmPackNinfo.Status7 & 0x01) == 0x01);

                        //协议类型
                        InverterProtocol ip = InverterProtocolList.FindLast(p => p.Value == mi.AlarmPackNinfo.Ptype);
                        this.UiMethod.SetControlText(this.txtInverterProtocol, ip == null ? "" : ip.Name);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Only the message and the exception are logged. Controls already written keep
                // their new values, and the rest keep their old ones until the next refresh.
                this._log.WriteErrorLog(ex.Message, ex);
            }
        }
    }
}
