/*
 * Loads localized texts from the first sheet of an .xls workbook in the application's
 * Config\Language folder into shared static lists, one for control captions and one for message
 * texts, then applies them to Windows Forms controls. LoadLanguagePack must run first, because
 * every lookup reads the lists it fills and they start empty. LanguageShowToUi walks a form's
 * control tree and labels each control either by the numeric id in its Tag, through
 * GetLanguageText, or by its name. GetLanguageText and GetLanguageEntityById resolve ids against
 * the message list only, while GetLanguageTextByCtrlName searches the control list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ZenriRen;

namespace TelreZo {
    /// <summary>
    /// 语言包管理类
    /// </summary>
    public static class LanguagePack {
        #region 变量

        /// <summary>
        /// Selects which header column LoadLanguagePack reads texts from, and is copied onto every
        /// loaded entry.
        /// </summary>
        public static string LanguageName = "";

        /// <summary>
        /// 消息语言类
        /// </summary>
        public static List<TextLanguageEntity> MessageLanguagePack = new List<TextLanguageEntity>();

        /// <summary>
        /// 控件语言类
        /// </summary>
        public static List<TextLanguageEntity> ControlLanguagePack = new List<TextLanguageEntity>();

        /// <summary>
        /// Filled from header cells at column index 4 onward, so the four fixed columns (id, type,
        /// control name, description) never appear here.
        /// </summary>
        public static List<string> LanguageNameList = new List<string>();

        /// <summary>
        /// 语言包文件路径
        /// </summary>
        private static readonly string LanguageFilePath =
            AppDomain.CurrentDomain.BaseDirectory + "Config\\Language\\Language.xls";


        #endregion

        #region 公共方法

        /// <summary>
        /// 系统默认语言
        /// </summary>
        public static string SystemLanguage {
            get {
                // Native name of the parent of the current UI culture; for example, en-US has
                // parent en, whose native name is "English".
                return Thread.CurrentThread.CurrentUICulture.Parent.NativeName;
            }
        }

        #endregion

        #region 加载语言包

        /// <summary>
        /// 加载语言包
        /// </summary>
        public static void LoadLanguagePack(string languageName) {
            // The lists are cleared so that loading another language replaces the entries instead
            // of appending to them.
            LanguageName = languageName;
            ControlLanguagePack.Clear();
            MessageLanguagePack.Clear();
            LanguageNameList.Clear();
            var fileHelper = new FileStream(LanguageFilePath, FileMode.Open, FileAccess.Read);
            var hssfworkbook = new HSSFWorkbook(fileHelper);
            ISheet sheet = hssfworkbook.GetSheetAt(0);
            // LastRowNum is the zero-based index of the last row, so the data loop below uses <=
            // to include it.
            int rowCount = sheet.LastRowNum;
            // Stays -1 when no header cell equals LanguageName.
            int columnIndex = -1;
            IRow rowLanguageName = sheet.GetRow(0);
            // LastCellNum is one past the last cell index, so the loop uses <.
            int colCount = rowLanguageName.LastCellNum;
            for (int i = 0; i < colCount; i++) {
                ICell cell = rowLanguageName.GetCell(i);
                if (cell == null) {
                    continue;
                }
                string cellValue = cell.ToString();
                if (string.IsNullOrEmpty(cellValue)) continue;
                // If the same name appears in several header columns, the last one wins, because
                // later matches overwrite columnIndex.
                if (cellValue == LanguageName) {
                    columnIndex = i;
                }

                if (i > 3) {
                    LanguageNameList.Add(cellValue);
                }
            }

            for (int rowIndex = 1; rowIndex <= rowCount; rowIndex++) {
                IRow row = sheet.GetRow(rowIndex);
                double id;
                // Skips missing rows and rows whose first cell doesn't parse as a number, such as
                // blank or heading rows.
                if (row == null || !double.TryParse(row.GetCell(0) + "", out id))
                    continue;
                // Appending "" turns a null cell into "", and any text starting with "--" is
                // stored as empty, so "--" marks a cell with no value.
                var temp = new TextLanguageEntity {
                    LanguageName = LanguageName,
                    Id = double.Parse(row.GetCell(0).NumericCellValue + ""),
                    TextType = row.GetCell(1).StringCellValue ?? "",
                    ControlName = (row.GetCell(2) + "").StartsWith("--") ? "" : row.GetCell(2) + "",
                    Description = (row.GetCell(3) + "").StartsWith("--") ? "" : row.GetCell(3) + "",
                    Text = (row.GetCell(columnIndex) + "").StartsWith("--") ? "" : row.GetCell(columnIndex) + ""
                };
                // The type is matched case-insensitively by substring, so a type containing both
                // keywords lands in both lists and one containing neither is dropped.
                if (temp.TextType.ToLower().Contains("controltext")) {
                    ControlLanguagePack.Add(temp);
                }

                if (temp.TextType.ToLower().Contains("messagetext")) {
                    MessageLanguagePack.Add(temp);
                }
            }
            fileHelper.Dispose();
        }

        #endregion

        #region 语言包显示到UI

        /// <summary>
        /// 语言包显示到UI
        /// </summary>
        /// <param name="atForm">当前窗体名称</param>
        /// <param name="pageControls">当前容器控件下的控件名称</param>
        /// <param name="firstTime">是否为首次显示，首次显示设置当前窗体标题</param>
        public static void LanguageShowToUi(System.Windows.Forms.Form atForm,
            System.Windows.Forms.Control.ControlCollection pageControls,
            bool firstTime = true) {
            // Only the top-level call sets the form's own caption; recursive calls pass false.
            if (firstTime) {
                TextLanguageEntity frmTxt = ControlLanguagePack.Find(l => l.ControlName == atForm.Name);
                if (frmTxt != null) {
                    UiMethod.SetControlText(atForm, frmTxt.Text);
                    if (frmTxt.Id > 0) {
                        UiMethod.SetControlTag(atForm, frmTxt.Id + "");
                    }
                }
            }

            foreach (Control control in pageControls) {
                // Skipping here also skips the recursion below, so children of a NumericUpDown are
                // never translated.
                if (control is NumericUpDown) {
                    continue;
                }

                double id;
                // A Tag that is null or not numeric leaves id at 0, which sends the control to the
                // name-based branch unless it is a grid or list view.
                double.TryParse(control.Tag + "", out id);
                // Grids always take the id route, because their column headers are translated one
                // column at a time inside GetLanguageText.
                if (id > 0 || control is DataGridView || control is BMS_CANBUS.ListViewNf) {
                    GetLanguageText(id, "", control);
                } else {
                    // Entry names may be qualified with the form name; for example,
                    // "FrmMain.btnOk" on form FrmMain matches a control named btnOk.
                    TextLanguageEntity txt = ControlLanguagePack.Find(l => l.ControlName.Replace(atForm.Name+".", "") == control.Name);
                    if (txt != null) {
                        UiMethod.SetControlText(control, txt.Text);
                        // Storing the id in Tag makes later passes use the id route for this
                        // control.
                        if (txt.Id > 0) {
                            UiMethod.SetControlTag(control, txt.Id + "");
                        }
                    }
                }

                if (control.HasChildren) {
                    LanguageShowToUi(atForm, control.Controls, false);
                }
                // Pumps pending window messages after each control so the UI keeps repainting
                // during a long walk.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        #endregion

        #region 获取语言包文字

        /// <summary>
        /// Has the same signature as GetLanguageText so the call can be marshalled through
        /// Control.Invoke.
        /// </summary>
        private delegate string GetLanguageTextCallBack(double id, string chineseDescription = null, Control ctrl = null);

        /// <summary>
        /// 获取语言包文字
        /// </summary>
        /// <param name="id">语言包Id</param>
        /// <param name="chineseDescription">中文描述</param>
        /// <param name="ctrl">标签名称</param>
        public static string GetLanguageText(double id, string chineseDescription = null, Control ctrl = null) {
            // When called from a non-UI thread, re-runs this method on the control's thread and
            // returns that result.
            if (ctrl != null && ctrl.InvokeRequired) {
                var d = new GetLanguageTextCallBack(GetLanguageText);
                return (string) ctrl.Invoke(d, id, chineseDescription, ctrl);
            }

            // For grids the id argument is ignored: each column with a positive numeric Tag gets
            // its header from that id, and the method returns "".
            if (ctrl is DataGridView) {
                DataGridView gv = ctrl as DataGridView;
                int colCount = gv.ColumnCount;
                for (int i = 0; i < colCount; i++) {
                    double colId;
                    double.TryParse(gv.Columns[i].Tag + "", out colId);
                    if (colId <= 0) {
                        continue;
                    }

                    TextLanguageEntity colLanguage = GetLanguageEntityById(colId);
                    if (colLanguage == null) {
                        continue;
                    }

                    string colText = gv.Columns[i].HeaderText ?? "";
                    gv.Columns[i].HeaderText = colLanguage.Text;
                    // Digits are carried over from the old header; for example, old "Cell 12"
                    // gives match "12", LastIndexOf returns 5, and new text "Voltage" becomes
                    // "Voltage12".
                    if (ctrl.Name == "gridvwStorageInfo") {
                        var regex = new System.Text.RegularExpressions.Regex("\\d+",
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        string pNum = regex.Match(colText).ToString();
                        if (!string.IsNullOrEmpty(pNum)) {
                            string num = colText.Substring(colText.LastIndexOf(pNum));
                            gv.Columns[i].HeaderText += num;
                        }
                    }

                    // The Tag becomes the numeric Id rather than the string it was parsed from.
                    gv.Columns[i].Tag = colLanguage.Id;
                }
                return "";
            }

            TextLanguageEntity languageEntity = GetLanguageEntityById(id);
            if (languageEntity != null) {
                if (ctrl == null) {
                    return languageEntity.Text;
                }

                ctrl.Tag = languageEntity.Id;
                ctrl.Text = languageEntity.Text;

                return languageEntity.Text;
            }

            if (ctrl == null) {
                return "";
            }

            // An id with no entry blanks the control and clears its Tag.
            ctrl.Tag = null;
            ctrl.Text = "";
            return "";
        }

        #endregion

        #region 根据语言包Id获取对象

        /// <summary>
        /// 根据语言包Id获取对象
        /// </summary>
        /// <param name="id">语言包标签ID</param>
        /// <param name="chineseDescription">给语言包赋默认值</param>
        /// <returns></returns>
        public static TextLanguageEntity GetLanguageEntityById(double id, string chineseDescription = null) {
            // Returns the first message entry whose Id is exactly equal, or null if there is none.
            TextLanguageEntity lEntity = MessageLanguagePack.Find(t => t.Id == id);

            return lEntity;
        }

        /// <summary>
        /// 根据控件名称获取语言包文字
        /// </summary>
        /// <param name="ctrlName">控件名称</param>
        /// <param name="chineseDescription">给语言包赋默认值</param>
        /// <param name="ctrl">需要设置文字的控件</param>
        /// <returns></returns>
        public static string GetLanguageTextByCtrlName(string ctrlName, string chineseDescription = null,
            Control ctrl = null) {
            // Searches only the control list, by exact name, and returns "" when nothing matches.
            TextLanguageEntity lEntity = ControlLanguagePack.Find(t => t.ControlName == ctrlName);

            if (lEntity != null) {
                if (ctrl != null) UiMethod.SetControlText(ctrl, lEntity.Text);
                return lEntity.Text;
            }
            return "";
        }

        #endregion
    }
}
