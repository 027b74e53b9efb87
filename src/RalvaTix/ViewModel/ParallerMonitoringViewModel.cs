/*
 * Backs a monitoring screen that lists per-pack battery records from a shared BMS object in a
 * DataGrid and exports them to an Excel workbook. Other code triggers it through the messenger:
 * the "GenColumn" message rebuilds the grid's columns to fit the selected pack, and "ScrollLast"
 * scrolls to the newest record. The export reads both the grid's column headers and the record
 * collection, so its output depends on the columns the last "GenColumn" message built. Clearing
 * and exporting are exposed as commands for the view.
 */
using GalaSoft.MvvmLight;
using System;
using System.Linq;
using System.Windows.Controls;
using RalvaTix.Model;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using System.Data;
using DataTable = System.Data.DataTable;
using Aspose.Cells;
using Panuon.UI.Silver.Core;
using Microsoft.Win32;
using Panuon.UI.Silver;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Data;

namespace RalvaTix.ViewModel
{
    /// <summary>
    /// View model for the parallel monitoring view; it keeps a direct reference to the view's
    /// DataGrid and edits its columns in code instead of through bindings.
    /// </summary>
    public class ParallerMonitoringViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared BMS state that supplies both the record collection (SinglePackDatas) and the
        /// selected pack's layout used to size the dynamic columns.
        /// </summary>
        BMS bmsInstance;
        public BMS BMSInstance
        {
            get => bmsInstance;
            set
            {
                bmsInstance = value;
               this.RaisePropertyChanged(nameof(BMSInstance));
            }
        }
        /// <summary>
        /// Grid passed in by the view; column generation, scrolling and export all read or change
        /// it directly.
        /// </summary>
        DataGrid dataGrid;
        /// <summary>
        /// Starts collapsed and is switched to Visible the first time columns are generated.
        /// </summary>
        Visibility pallerShow = Visibility.Collapsed;
        /// <summary>
        /// Both messenger handlers take an object payload and ignore it, so any sender can trigger
        /// them with null.
        /// </summary>
        public ParallerMonitoringViewModel(DataGrid _grid, BMS bms)
        {
            BMSInstance = bms;
            dataGrid = _grid;
            // Messages are matched by token, so only senders using exactly "GenColumn" or
            // "ScrollLast" reach these handlers.
            Messenger.Default.Register<Object>(this, "GenColumn", DynamincGenColumn);
            Messenger.Default.Register<Object>(this, "ScrollLast", Scroll2Last);
            ClearRecordCommand = new RelayCommand(ClearRecord);
            Export2ExcelCommand = new RelayCommand(Export2Excel);

        }
        private void Scroll2Last(object obj)
        {
            // Last() needs at least one record in SinglePackDatas; on an empty collection it
            // throws InvalidOperationException.
            dataGrid.ScrollIntoView(BMSInstance.SinglePackDatas.Last());
        }

        /// <summary>
        /// 将DataGrid数据转换成一个Datatable
        /// </summary>
        /// <param name="dg"></param>
        /// <returns></returns>
        public DataTable DataGridToTable(DataGrid dg,System.Collections.ObjectModel.ObservableCollection<SinglePackData> packs)
        {
            // Headers are taken from the grid's current columns, but values are written by
            // position starting with DataTime, so each value sits one column to the left of its
            // header. For example, grid column 0 ("No") is over DataTime and column 1 is over
            // PackNo. Export2Excel corrects this by skipping the first header. Because there is no
            // Index value, the last table column stays empty. If a record has more voltages or
            // temperatures than there are columns, the write goes past the end and throws.
            DataTable dt = new();
            int temp = 0;
            for (int i = 0; i < dg.Columns.Count; ++i)
            {
                dt.Columns.Add(dg.Columns[i].Header.ToString());
            }
            for (int i = 0; i < packs.Count; ++i)
            {
                DataRow dr = dt.NewRow();
                // Each row restarts at column 0, so the fixed fields always take positions 0 to
                // 11.
                temp = 0;//先把tmp清零
                dr[temp++] = packs[i].DataTime;
                dr[temp++] = packs[i].PackNo;
                dr[temp++] = packs[i].Current;
                dr[temp++] = packs[i].TotalVoltage;
                dr[temp++] = packs[i].RemainingCapacity;
                dr[temp++] = packs[i].FullCapacity;
                dr[temp++] = packs[i].SOC;
                dr[temp++] = packs[i].SingleMaxVoltage;
                dr[temp++] = packs[i].SingleMinVoltage;
                dr[temp++] = packs[i].WarnningMsg;
                dr[temp++] = packs[i].ProtectMsg;
                dr[temp++] = packs[i].ErrMsg;

                // Cell voltages follow the 12 fixed fields in collection order, then the
                // temperatures, which is the same order DynamincGenColumn uses to add columns.
                foreach(var item in packs[i].SingleBMSVoltages)
                    dr[temp++] = item;

                foreach(var item in packs[i].Temperatures)
                    dr[temp++] = item;
                dt.Rows.Add(dr);
            }
            return dt;
        }
        /// <summary>
        /// 导出
        /// </summary>
        private void Export2Excel()
        {
            // An empty record list shows an error notice and returns before the file dialog opens.
            SaveFileDialog dialog = new();
            if(BMSInstance.SinglePackDatas.Count()==0)
            { 
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice7"), ResourceManager.Current.GetStringResourceByKey("ParallerMonitoring"),3,MessageBoxIcon.Error);
                return;
            }

            dialog.Title = ResourceManager.Current.GetStringResourceByKey("ExportPath");
            dialog.OverwritePrompt = true;
            dialog.AddExtension = true;
            dialog.DefaultExt = "xlsx";
            dialog.Filter = "Excel File|*.xlsx";
            // The suggested file name is the current local time down to the second, with
            // underscores as separators, so repeated exports get different default names.
            dialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".xlsx";

            // ShowDialog returns a nullable bool, and only an explicit true (the user confirmed a
            // path) leads to a file being written.
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    var path = dialog.FileName;
                    // Only the first worksheet of the new workbook is filled in; it has row 0 for
                    // headers and one row per record below it.
                    Workbook book = new();//create a excel
                    Cells cells = book.Worksheets[0].Cells;
                    var dt = DataGridToTable(dataGrid, BMSInstance.SinglePackDatas); ;
                    int columnCount = dt.Columns.Count;
                    int rowCount = dt.Rows.Count;

                    // Starting at header 1 and writing it into cell column i - 1 puts each header
                    // over its matching value, because DataGridToTable's values are shifted one to
                    // the left. The "No" header is dropped.
                    for (int i = 1; i < columnCount; i++)
                    {
                        cells[0, i - 1].PutValue(dt.Columns[i].ColumnName);
                    }
                    for (int i = 0; i < rowCount; i++)
                    {
                        for (int j = 0; j < columnCount; j++)
                        {
                            // Every value, numbers included, is written as its ToString() text, so
                            // the sheet holds text cells. The empty last table column becomes an
                            // empty string.
                            cells[1 + i, j].PutValue(dt.Rows[i][j].ToString());
                        }
                    }

                    // Any exception from building the table or saving (a locked file, or a record
                    // wider than the columns) goes to the catch block, and the error notice is
                    // shown in place of the success notice.
                    book.Save(path);
                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice5"),ResourceManager.Current.GetStringResourceByKey("ParallerMonitoring"), 3, MessageBoxIcon.Success);//导出完成提示
                }
                catch (Exception e)
                {
                    // The exception is caught and not shown to the user; only a generic failure
                    // notice appears.
                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice6"), ResourceManager.Current.GetStringResourceByKey("ParallerMonitoring"),3,MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Bound by the view to show the grid area; only DynamincGenColumn sets it.
        /// </summary>
        public Visibility PallerShow
        {
            get => pallerShow;
            set
            {
                pallerShow = value;
                this.RaisePropertyChanged(nameof(PallerShow));
            }
        }
        /// <summary>
        /// 清空记录
        /// </summary>
        public void ClearRecord()
        {
            // Clearing happens only when the user answers Yes in the modal warning box owned by
            // the main window; Cancel or closing the box leaves the records as they are.
            if(MessageBoxX.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice4"), ResourceManager.Current.GetStringResourceByKey("Warning"), Application.Current.MainWindow,MessageBoxButton.YesNo,configurations:new MessageBoxXConfigurations() {
                MessageBoxIcon = MessageBoxIcon.Warning,
                ButtonBrush= Extension.ToBrush( Extension.ToColor("#F1C825")),
                YesButton= ResourceManager.Current.GetStringResourceByKey("Yes"),
                NoButton = ResourceManager.Current.GetStringResourceByKey("Cancel")
            })==MessageBoxResult.Yes)
            {
                // The collection is cleared on the UI thread. Off the UI thread this is queued, so
                // the success notice below can appear before the clear has run.
                DispatcherHelper.CheckBeginInvokeOnUI(() => { BMSInstance.SinglePackDatas.Clear(); });
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice3"), ResourceManager.Current.GetStringResourceByKey("ParallerMonitoring"),3,MessageBoxIcon.Success);//清空提示
            }
        }
        /// <summary>
        /// Both commands are created once in the constructor and can always execute.
        /// </summary>
        public RelayCommand ClearRecordCommand { get; }
        public RelayCommand Export2ExcelCommand { get; }
        /// <summary>
        /// 动态产生列对象
        /// </summary>
        public void DynamincGenColumn(Object a)
        {
            // Set on the calling thread before the column rebuild is posted to the UI thread.
            PallerShow = Visibility.Visible;
            // The whole rebuild runs on the UI thread because it changes the DataGrid's Columns
            // collection.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Columns are cleared first so that repeated "GenColumn" messages replace the
                // columns instead of adding to them. Header order here sets the export order.
                dataGrid.Columns.Clear();
                // Cast from the application resources; the cast throws if the key is missing or
                // not a Style, and it yields null if the resource is absent.
                Style TextStyle = ( Style)Application.Current.Resources["TextStyle"];
                DataGridTextColumn column0 = new();
                column0.ElementStyle = TextStyle;
                // The "No" column binds to Index, which has no matching value in DataGridToTable,
                // and this is why the export skips the first header.
                column0.Binding = new Binding("Index");
                column0.Header = ResourceManager.Current.GetStringResourceByKey("No");
                column0.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column0);

                DataGridTextColumn column1 = new();
                column1.ElementStyle = TextStyle;
                column1.Binding = new Binding("DataTime");
                column1.Header = ResourceManager.Current.GetStringResourceByKey("DateTime");
                column1.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column1);

                DataGridTextColumn column2 = new();
                column2.Binding = new Binding("PackNo");
                column2.ElementStyle = TextStyle;
                column2.Header = ResourceManager.Current.GetStringResourceByKey("Address");
                column2.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column2);


                DataGridTextColumn column3 = new();
                column3.Binding = new Binding("Current");
                column3.ElementStyle = TextStyle;
                column3.Header = ResourceManager.Current.GetStringResourceByKey("Current");
                column3.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column3);

                DataGridTextColumn column4 = new ();
                column4.Binding = new Binding("TotalVoltage");
                // StringFormat formats only the grid display with three decimals; the export uses
                // the raw value's ToString().
                column4.Binding.StringFormat = "F3";
                column4.ElementStyle = TextStyle;
                column4.Header = ResourceManager.Current.GetStringResourceByKey("TotalVoltage");
                column4.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column4);

                DataGridTextColumn column5 = new();
                column5.Binding = new Binding("RemainingCapacity");
                column5.ElementStyle = TextStyle;
                column5.Header = ResourceManager.Current.GetStringResourceByKey("RemainingCapacity");
                column5.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column5);

                DataGridTextColumn column6 = new();
                column6.Binding = new Binding("FullCapacity");
                column6.ElementStyle = TextStyle;
                column6.Header = ResourceManager.Current.GetStringResourceByKey("FullCapacity");
                column6.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column6);


                DataGridTextColumn column7 = new();
                column7.Binding = new Binding("SOC");
                column7.ElementStyle = TextStyle;
                column7.Header = "SOC(%)";
                column7.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column7);

                DataGridTextColumn column8 = new();
                column8.Binding = new Binding("SingleMaxVoltage");
                column8.ElementStyle = TextStyle;
                column8.Header = ResourceManager.Current.GetStringResourceByKey("SingleMaxVoltage");
                column8.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column8);

                DataGridTextColumn column9 = new();
                column9.Binding = new Binding("SingleMinVoltage");
                column9.ElementStyle = TextStyle;
                column9.Header = ResourceManager.Current.GetStringResourceByKey("SingleMinVoltage");
                column9.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(column9);

                DataGridTextColumn column10 = new();
                column10.Binding = new Binding("WarnningMsg");
                column10.ElementStyle = TextStyle;
                column10.Header = ResourceManager.Current.GetStringResourceByKey("WarnningMsg");
                // The three message columns have a fixed width of 170 so long text does not widen
                // them; all other columns size automatically.
                column10.Width = 170;
                dataGrid.Columns.Add(column10);

                DataGridTextColumn column11 = new();
                column11.Binding = new Binding("ProtectMsg");
                column11.ElementStyle = TextStyle;
                column11.Header = ResourceManager.Current.GetStringResourceByKey("ProtectMsg");
                column11.Width = 170;
                dataGrid.Columns.Add(column11);

                DataGridTextColumn column12 = new();
                column12.Binding = new Binding("ErrMsg");
                column12.ElementStyle = TextStyle;
                column12.Header = ResourceManager.Current.GetStringResourceByKey("ErrMsg");
                column12.Width = 170;
                dataGrid.Columns.Add(column12);

                // SelectPack is treated as 1-based, so SelectPack 1 reads MonitoringData[0] and a
                // value of 0 goes out of range. The number of voltage columns comes from the
                // selected pack's battery count, while the rows come from SinglePackDatas.
                for (int i = 0; i < BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].SingleBatteries.Count(); i++)
                {
                    DataGridTextColumn SingleVColumn = new();
                    // The indexer path binds column i to SingleBMSVoltages[i] of each row, and the
                    // header numbers it from 1 (i = 0 becomes "…1(mV)").
                    SingleVColumn.Binding = new Binding("SingleBMSVoltages[" + i.ToString() + "]");
                    SingleVColumn.ElementStyle = TextStyle;
                    SingleVColumn.Header = ResourceManager.Current.GetStringResourceByKey("Voltage") + (i + 1).ToString() + "(mV)" ;
                    SingleVColumn.Width = DataGridLength.Auto;
                    dataGrid.Columns.Add(SingleVColumn);
                }
                // The last two temperature entries get named headers, and all entries before them
                // are numbered sensors. With 6 entries, for example, i = 0 to 3 become sensors 1
                // to 4, i = 4 is the MOS column and i = 5 is the environment column.
                for (int i = 0; i < BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count(); i++)
                {
                    if (i < BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count() - 2)
                    {
                        DataGridTextColumn temperatureColumn = new ();
                        temperatureColumn.Binding = new Binding("Temperatures[" + i.ToString() + "]");
                        temperatureColumn.Binding.StringFormat = "F1";
                        temperatureColumn.ElementStyle = TextStyle;
                        temperatureColumn.Header = ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (i + 1).ToString() + "(℃)";
                        temperatureColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(temperatureColumn);
                    }
                    else if (i == BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count() - 2)
                    {
                        // Second-to-last temperature entry, shown with the MOS header and no
                        // sensor number.
                        DataGridTextColumn temperatureColumn = new ();
                        temperatureColumn.ElementStyle = TextStyle;
                        temperatureColumn.Binding = new Binding("Temperatures[" + i.ToString() + "]");
                        temperatureColumn.Binding.StringFormat = "F1";
                        temperatureColumn.Header = ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")  +"(℃)";
                        temperatureColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(temperatureColumn);

                    }
                    else if (i == BMSInstance.MonitoringData[BMSInstance.SelectPack - 1].Temperatures.Count() - 1)
                    {
                        // Last temperature entry, shown with the environment header. With fewer
                        // than two entries, only this branch or the MOS branch is reached for the
                        // entries that exist.
                        DataGridTextColumn temperatureColumn = new ();
                        temperatureColumn.Binding = new Binding("Temperatures[" + i.ToString() + "]");
                        temperatureColumn.Binding.StringFormat = "F1";
                        temperatureColumn.ElementStyle = TextStyle;
                        temperatureColumn.Header= ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader")+"(℃)";
                        temperatureColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(temperatureColumn);
                    }
                }
            });
        }
    }
}
