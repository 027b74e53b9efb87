/*
 * Backs a screen that lists the SQLite tables holding recorded data, exports one of them to an
 * Excel workbook, and drops one table or the whole database. Loaded and DeleteSelected rebuild
 * BMSInstance.DataTables from sqlite_master and turn each table name into a creation time.
 * SelectedIndex picks the entry that the export and the single delete act on. The TaskManager is
 * shared with the recording side: its CreatedTable flag is cleared when the database file is
 * deleted, or when the dropped table is "data" plus its tableName. Each command reports its
 * outcome through a localized Notice, and both delete commands first ask for a Yes/No
 * confirmation.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Panuon.UI.Silver;
using RalvaTix.Common;
using GalaSoft.MvvmLight;
using System.Windows;
using RalvaTix.Model;
using System.Globalization;
using Microsoft.Win32;
using Aspose.Cells;

namespace RalvaTix.ViewModel
{
    public class ExportRecordsViewModel : ViewModelBase
    {
        #region 变量定义
        /// <summary>
        /// Holds the DataTables collection that the commands read from and rebuild; the view binds
        /// to it through BMSInstance.
        /// </summary>
        private BMS bmsInstance;
        private int selectedIndex;
        /// <summary>
        /// Shared with the caller, which passes it to the constructor; only CreatedTable and
        /// tableName are touched here.
        /// </summary>
        public TaskManager taskManager;
        #endregion

        #region 命令定义
        /// <summary>
        /// Loaded
        /// </summary>
        public RelayCommand LoadedCommand { get; }

        public BMS BMSInstance
        {
            get => bmsInstance;
            set
            {
                bmsInstance = value;
                // Raises change notification so a binding sees a replaced instance, not just
                // changes inside its collection.
                RaisePropertyChanged(nameof(BMSInstance));
            }
        }
        /// <summary>
        /// 导出Excel
        /// </summary>
        public RelayCommand Export2ExcelCommand { get; }

        /// <summary>
        /// 删除
        /// </summary>
        public RelayCommand DeleteSelectedCommand { get; }
        /// <summary>
        /// 全部删除
        /// </summary>
        public RelayCommand DeleteAllCommand { get; }

        #endregion

        public ExportRecordsViewModel(BMS bms, TaskManager taskManager)
        {
            BMSInstance = bms;
            LoadedCommand = new RelayCommand(Loaded);
            Export2ExcelCommand = new RelayCommand(Export2Excel);
            DeleteSelectedCommand = new RelayCommand(DeleteSelected);
            DeleteAllCommand = new RelayCommand(DeleteAll);
            this.taskManager = taskManager;
        }

        #region 命令函数

        /// <summary>
        /// 全部删除
        /// </summary>
        private void DeleteAll()
        {
            // An empty list means there is nothing to delete, so the user is warned and no dialog
            // is shown.
            if (BMSInstance.DataTables.Count <= 0)
            {
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice7"), ResourceManager.Current.GetStringResourceByKey("ExportRecord"), 3, MessageBoxIcon.Warning);
                return;
            }
            if (MessageBoxX.Show(ResourceManager.Current.GetStringResourceByKey("ExportRecordNotice3"),
                ResourceManager.Current.GetStringResourceByKey("Warning"),
                Application.Current.MainWindow,
                MessageBoxButton.YesNo,
                new Panuon.UI.Silver.Core.MessageBoxXConfigurations
                {
                    MessageBoxIcon = Panuon.UI.Silver.MessageBoxIcon.Error,
                    ButtonBrush = Extension.ToColor("#F1C825").ToBrush(),
                    YesButton = ResourceManager.Current.GetStringResourceByKey("Yes"),
                    NoButton = ResourceManager.Current.GetStringResourceByKey("Cancel"),
                }) == MessageBoxResult.Yes)
            {
                // Cleared before the file goes away, because the table the flag refers to lives in
                // that file.
                taskManager.CreatedTable = false;
                SQLiteHelper.DeleteDatabase(@"BMS.db");
                // The list is emptied directly rather than reloaded, since deleting the file
                // leaves no tables to list.
                BMSInstance.DataTables.Clear();
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("ExportRecordNotice4"), ResourceManager.Current.GetStringResourceByKey("ExportRecord"), 3, MessageBoxIcon.Success);
            }


        }
        /// <summary>
        /// 删除所选记录
        /// </summary>
        private void DeleteSelected()
        {
            // A negative index is treated as no selection. Only the lower bound is checked here.
            if (BMSInstance.DataTables.Count <= 0 || SelectedIndex < 0)
            {
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice7"), ResourceManager.Current.GetStringResourceByKey("ExportRecord"), 3, MessageBoxIcon.Warning);
                return;
            }
            if (MessageBoxX.Show(ResourceManager.Current.GetStringResourceByKey("ExportRecordNotice1"),
                ResourceManager.Current.GetStringResourceByKey("Warning"),
                Application.Current.MainWindow,
                MessageBoxButton.YesNo,
                new Panuon.UI.Silver.Core.MessageBoxXConfigurations
                {
                    MessageBoxIcon = Panuon.UI.Silver.MessageBoxIcon.Error,
                    ButtonBrush = Extension.ToColor("#F1C825").ToBrush(),
                    YesButton = ResourceManager.Current.GetStringResourceByKey("Yes"),
                    NoButton = ResourceManager.Current.GetStringResourceByKey("Cancel"),
                }) == MessageBoxResult.Yes)
            {

                // Table names carry a "data" prefix, so the task's bare tableName gets the prefix
                // before the compare. Dropping the table the task marked as created resets its
                // flag.
                if ("data" + taskManager.tableName == BMSInstance.DataTables[SelectedIndex].Title)
                {
                    taskManager.CreatedTable = false;
                }
                // The title is double-quoted as an SQL identifier, and any embedded double quote
                // is doubled so it stays part of the name. The title is read here, before the
                // Clear below empties the list that SelectedIndex points into.
                SQLiteHelper.ExecuteNonQuery(@"Drop Table """ + BMSInstance.DataTables[SelectedIndex].Title.Replace("\"", "\"\"") + @"""");
                BMSInstance.DataTables.Clear();
                // Reloads the list the same way Loaded does, so the dropped table disappears and
                // the remaining ones get fresh entries.
                foreach (var item in SQLiteHelper.ExecuteQuery(@"SELECT name _id FROM sqlite_master WHERE type ='table'").AsEnumerable().Select(d => d.Field<string>("_id")).ToList())
                {
                    var tb = new RalvaTix.Model.DataTable();
                    tb.Title = item;
                    string time = string.Empty;
                    // A name with "data" anywhere in it loses its first four characters. For
                    // "data" followed by 14 digits, only the digits remain.
                    if (item.Contains("data"))
                    {
                        time = item.Remove(0, 4);
                    }
                    else
                    {
                        time = item;
                    }
                    // ParseExact throws FormatException when the rest is not exactly 14 digits
                    // matching the pattern. Such a table stops the reload partway through.
                    DateTime dateTime = DateTime.ParseExact(time, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
                    tb.CreateTime = dateTime.ToString();
                    BMSInstance.DataTables.Add(tb);
                }
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("ExportRecordNotice2"), ResourceManager.Current.GetStringResourceByKey("ExportRecord"), 3, MessageBoxIcon.Success);

            }
        }
        /// <summary>
        /// 导出Excel
        /// </summary>
        private void Export2Excel()
        {
            // The same guard as DeleteSelected: there must be at least one table and a
            // non-negative selection.
            if (BMSInstance.DataTables.Count <= 0 || SelectedIndex < 0)
            {
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice7"), ResourceManager.Current.GetStringResourceByKey("ExportRecord"), 3, MessageBoxIcon.Warning);
                return;
            }
            string tableName = BMSInstance.DataTables[SelectedIndex].Title;
            // The whole table is read before the dialog opens, using the same identifier quoting
            // as the drop. This call sits outside the try block below.
            var recordDataTable = SQLiteHelper.ExecuteQuery(@"SELECT * FROM """ + tableName.Replace("\"", "\"\"") + @"""");
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = ResourceManager.Current.GetStringResourceByKey("ExportPath");
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = "xlsx";
            saveFileDialog.Filter = "Excel File|*.xlsx";
            // The default file name is the table title, so a name like "data" plus 14 digits
            // becomes that text with ".xlsx".
            saveFileDialog.FileName = tableName + ".xlsx";
            var showDialogResult = saveFileDialog.ShowDialog();
            if (showDialogResult == true)
            {
                // Any exception while building or saving the workbook shows a warning instead of
                // the success notice. Cancelling the dialog skips everything silently.
                try
                {
                    string savePath = saveFileDialog.FileName;
                    Workbook workbook = new Workbook();
                    // A new Workbook starts with one worksheet, and all output goes to its Cells.
                    Aspose.Cells.Cells cells = workbook.Worksheets[0].Cells;
                    int columns = recordDataTable.Columns.Count;// 获取 DataTable 列的数量
                    int rows = recordDataTable.Rows.Count;//获取 DataTable 行的数量

                    //从工作表的第一列开始为每一列输出标题
                    for (int i = 0; i < columns; i++)
                    {
                        // The prefix test runs before the switch and uses Contains. A column such
                        // as "bms_3" becomes the localized voltage label followed by "3", and
                        // "Tem_" columns get the temperature label the same way.
                        if (recordDataTable.Columns[i].ColumnName.Contains("bms_"))
                        {
                            cells[0, i].PutValue(recordDataTable.Columns[i].ColumnName.Replace("bms_", ResourceManager.Current.GetStringResourceByKey("Voltage")));
                        }
                        else if (recordDataTable.Columns[i].ColumnName.Contains("Tem_"))
                        {
                            cells[0, i].PutValue(recordDataTable.Columns[i].ColumnName.Replace("Tem_", ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")));
                        }
                        else
                        {
                            // Fixed column names map to localized headers; "soc" keeps a literal
                            // header.
                            switch (recordDataTable.Columns[i].ColumnName)
                            {
                                case "date_time":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("DateTime"));
                                    break;
                                case "current":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("Current"));
                                    break;
                                case "total_voltage":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("TotalVoltage"));
                                    break;
                                case "soc":
                                    cells[0, i].PutValue("SOC");
                                    break;
                                case "pack_No":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("Address"));
                                    break;
                                case "full_capacity":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("FullCapacity"));
                                    break;
                                case "remaining_capacity":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("RemainingCapacity"));
                                    break;
                                case "warning_msg":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("WarnningMsg"));
                                    break;
                                case "protect_msg":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("ProtectMsg"));
                                    break;
                                case "err_msg":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("ErrMsg"));
                                    break;
                                case "max_single":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("SingleMaxVoltage"));
                                    break;
                                case "min_single":
                                    cells[0, i].PutValue(ResourceManager.Current.GetStringResourceByKey("SingleMinVoltage"));
                                    break;

                                // Any other column name still gets a header cell, so headers and
                                // data stay aligned by column index.
                                default:
                                    cells[0, i].PutValue("Unknow");
                                    break;
                            }
                        }
                    }

                    //输出每行的数据到工作表的每一行中
                    for (int i = 0; i <= rows - 1; i++)
                    {
                        for (int j = 0; j <= columns - 1; j++)
                        {
                            // Each value is written as its ToString text, so numbers and times go
                            // into the sheet as strings. A DBNull value becomes an empty string.
                            cells[1 + i, j].PutValue(recordDataTable.Rows[i][j].ToString());
                        }
                    }
                    // The file goes to the path the user confirmed. The dialog has already asked
                    // about overwriting an existing file.
                    workbook.Save(savePath);
                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice5"), ResourceManager.Current.GetStringResourceByKey("ExportRecord"), 3, MessageBoxIcon.Success);
                }
                catch (Exception)
                {
                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice6"), ResourceManager.Current.GetStringResourceByKey("ExportRecord"), 3, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// The selected row in the table list; the export and single delete index DataTables with
        /// it.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                selectedIndex = value;
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }
        /// <summary>
        /// Rebuilds the list from every table in the database. It is wired to LoadedCommand, so the
        /// list is refreshed each time that command runs.
        /// </summary>
        public void Loaded()
        {
            BMSInstance.DataTables.Clear();
            // The table name is aliased to _id, and Field<string> reads it back under that alias.
            foreach (var item in SQLiteHelper.ExecuteQuery(@"SELECT name _id FROM sqlite_master WHERE type ='table'").AsEnumerable().Select(d => d.Field<string>("_id")).ToList())
            {
                var tb = new RalvaTix.Model.DataTable();
                tb.Title = item;
                string time = string.Empty;
                // The same prefix stripping as in DeleteSelected. A name without "data" must
                // itself be a 14-digit timestamp.
                if (item.Contains("data"))
                {
                    time = item.Remove(0, 4);
                }
                else
                {
                    time = item;
                }
                DateTime dateTime = DateTime.ParseExact(time, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
                // The time is formatted with the current culture's default date and time pattern,
                // not the stored pattern.
                tb.CreateTime = dateTime.ToString();
                BMSInstance.DataTables.Add(tb);
            }
        }

        #endregion
    }
}
