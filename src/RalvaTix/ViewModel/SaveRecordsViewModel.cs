/*
 * Drives the battery history-record page. It streams stored records from the BMS into
 * BMSInstance.BoardData and lets the user pause, resume, stop or clear that stream. It also reads
 * or sets the BMS clock and exports the shown records to an .xlsx file. The grid's columns are
 * built in code because the number of cell-voltage and temperature columns comes from a
 * DynamicBMSTEM sent with the "GenBoardColumn" token; those counts are kept so that a later
 * "UptBoardColumn" message can rebuild the same layout. Device commands run on background tasks
 * that stop the TaskManager's polling, enqueue one frame built by the CommunicationLink registered
 * under configManager.SelectedProtocalName, and resume polling, while the read loop and the pause
 * toggle share the BMS flags IsReadBoardRecords and IsPauseReadRecords.
 */
using Aspose.Cells;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using Panuon.UI.Silver;
using Panuon.UI.Silver.Core;
using RalvaTix.Abstract;
using RalvaTix.Model;
using System;
using System.Collections.ObjectModel;
using System.Data;
using DataTable = System.Data.DataTable;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace RalvaTix.ViewModel
{
    /// <summary>
    /// View model for the history-record page; it keeps no records of its own, since every record
    /// it shows, scrolls to or exports lives in BMSInstance.BoardData.
    /// </summary>
    public class SaveRecordsViewModel:ViewModelBase
    {
        /// <summary>
        /// Backing field for BMSInstance; assigning through the property raises the change
        /// notification, assigning here does not.
        /// </summary>
        private BMS bmsInstance;
        /// <summary>
        /// Every frame from this page goes through its Transfer_Enqueue, and each command brackets
        /// that call with its StopPolling and ContinuePolling.
        /// </summary>
        private TaskManager taskManager;
        /// <summary>
        /// Read on every command for SelectedProtocalName, the key used to resolve the
        /// CommunicationLink, so a protocol change takes effect on the next command.
        /// </summary>
        private ConfigManager configManager;
        /// <summary>
        /// Grid whose columns the two column builders replace, whose headers DataGridToTable reads
        /// on export, and which Scroll2Last scrolls to the newest record.
        /// </summary>
        public DataGrid dataGrid;

        public BMS BMSInstance
        {
            get { return bmsInstance; }
            set 
            { 
                bmsInstance = value;
                RaisePropertyChanged("BMSInstance");
            }
        }

        /// <summary>
        /// 读取历史记录命令
        /// </summary>
        public RelayCommand ReadRecordsCommand { get; }
        /// <summary>
        /// 清除历史记录命令
        /// </summary>
        public RelayCommand ClearRecordsCommand { get; }
        /// <summary>
        /// 导出历史记录命令
        /// </summary>
        public RelayCommand ExportRecordsCommand { get; }
        /// <summary>
        /// 暂停/继续获取命令
        /// </summary>
        public RelayCommand PauseOrContinueCommand { get; }
        /// <summary>
        /// 读取BMS时间命令
        /// </summary>
        public RelayCommand ReadBMSTimeCommand { get; }
        /// <summary>
        /// 写入系统时间命令
        /// </summary>
        public RelayCommand WriteSystemTimeCommand { get; }
        
        /// <summary>
        /// Voltage and temperature counts from the last "GenBoardColumn" message; starting at (0,
        /// 0) makes DynamincUptColumn return without doing anything until such a message has been
        /// handled.
        /// </summary>
        private DynamicBMSTEM dynamicBMSTEM = new DynamicBMSTEM(0, 0);


        /// <summary>
        /// Wires each command to its private handler and subscribes to three Messenger tokens; a
        /// handler receives a message only when it is sent with the same token and payload type,
        /// for example a DynamicBMSTEM sent with "GenBoardColumn".
        /// </summary>
        public SaveRecordsViewModel(DataGrid _grid,BMS bms, TaskManager taskManager,ConfigManager configManager)
        {
            
            this.dataGrid = _grid;
            this.BMSInstance = bms;

            this.ReadRecordsCommand = new RelayCommand(ReadRecords);
            this.ClearRecordsCommand = new RelayCommand(ClearRecords);
            this.ExportRecordsCommand = new RelayCommand(ExportRecords);
            this.PauseOrContinueCommand = new RelayCommand(PauseOrContinue);
            this.ReadBMSTimeCommand = new RelayCommand(ReadBMSTime);
            this.WriteSystemTimeCommand = new RelayCommand(WriteSystemTime);

            this.taskManager = taskManager;
            this.configManager = configManager;

            // Carries new voltage and temperature counts and triggers a full column build.
            Messenger.Default.Register<DynamicBMSTEM>(this, "GenBoardColumn", DynamincGenColumn);
            // The payload is ignored; the rebuild uses the counts already stored in dynamicBMSTEM.
            Messenger.Default.Register<object>(this, "UptBoardColumn", DynamincUptColumn);
            // The payload is ignored; it only scrolls the grid to the newest record.
            Messenger.Default.Register<object>(this, "ScrollLast1", Scroll2Last);

        }

        //无数据时更新历史表头可能导致卡死
        public void DynamincUptColumn(object a)
        {
            // When either count is zero the method returns before the rebuild and also leaves
            // isGenedSaveRecordsCloumn unchanged.
            if (dynamicBMSTEM.BMSNUM == 0 || dynamicBMSTEM.TEMNUM == 0)
            {
                return;
            }

            // The rebuild runs on the UI thread: CheckBeginInvokeOnUI runs it at once when already
            // there and otherwise queues it, so code after this call can run before the columns
            // exist.
            DispatcherHelper.CheckBeginInvokeOnUI(new Action(()=> 
            {
                // Old columns are removed first so that a rebuild replaces the layout instead of
                // appending a second set.
                dataGrid.Columns.Clear();
                
                DataGridTextColumn textColumn5 = new DataGridTextColumn();

                #region 列
                // Every column shares the application resource "TextStyle" as its element style.
                System.Windows.Style s = (System.Windows.Style)App.Current.Resources["TextStyle"];
                //序号
                DataGridTextColumn textColumn1 = new DataGridTextColumn();
                textColumn1.ElementStyle = s;
                // The fourteen fixed columns come first in this order: Index, DataTime, PackNo,
                // Current, TotalVoltage, RemainingCapacity, FullCapacity, SOC, SingleMaxVoltage,
                // SingleMinVoltage, SingleVoltageDiff, WarnningMsg, ProtectMsg, ErrMsg.
                // DataGridToTable fills its rows in the same order but without Index.
                textColumn1.Binding = new Binding("Index");
                textColumn1.Header = ResourceManager.Current.GetStringResourceByKey("No");
                textColumn1.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn1);
                //日期+时间
                textColumn5.ElementStyle = s;
                textColumn5.Binding = new Binding("DataTime");
                textColumn5.Header = ResourceManager.Current.GetStringResourceByKey("DateTime");
                textColumn5.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn5);
                //地址
                DataGridTextColumn textColumn3 = new DataGridTextColumn();
                textColumn3.ElementStyle = s;
                textColumn3.Binding = new Binding("PackNo");
                textColumn3.Header = ResourceManager.Current.GetStringResourceByKey("Address");
                textColumn3.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn3);
                //电流
                DataGridTextColumn textColumn4 = new DataGridTextColumn();
                textColumn4.ElementStyle = s;
                textColumn4.Binding = new Binding("Current");
                textColumn4.Header = ResourceManager.Current.GetStringResourceByKey("Current");
                textColumn4.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn4);
                //总电压
                DataGridTextColumn textColumn2 = new DataGridTextColumn();
                textColumn2.ElementStyle = s;
                textColumn2.Binding = new Binding("TotalVoltage");
                // F3 shows three decimals, so a total voltage of 52.1 appears as 52.100.
                textColumn2.Binding.StringFormat = "F3";
                textColumn2.Header = ResourceManager.Current.GetStringResourceByKey("TotalVoltage");
                textColumn2.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn2);
                //剩余容量
                DataGridTextColumn textColumn6 = new DataGridTextColumn();
                textColumn6.Binding = new Binding("RemainingCapacity");
                textColumn6.ElementStyle = s;
                textColumn6.Header = ResourceManager.Current.GetStringResourceByKey("RemainingCapacity");
                textColumn6.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn6);
                //满充容量
                DataGridTextColumn textColumn7 = new DataGridTextColumn();
                textColumn7.Binding = new Binding("FullCapacity");
                textColumn7.ElementStyle = s;
                textColumn7.Header = ResourceManager.Current.GetStringResourceByKey("FullCapacity");
                textColumn7.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn7);

                //SOC
                DataGridTextColumn textColumn8 = new DataGridTextColumn();
                textColumn8.Binding = new Binding("SOC");
                textColumn8.ElementStyle = s;
                // The SOC header is a fixed string, not looked up through ResourceManager like the
                // other headers.
                textColumn8.Header = "SOC(%)";
                textColumn8.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn8);

                //最大单体电压
                DataGridTextColumn textColumn9 = new DataGridTextColumn();
                textColumn9.Binding = new Binding("SingleMaxVoltage");
                textColumn9.ElementStyle = s;
                textColumn9.Header = ResourceManager.Current.GetStringResourceByKey("SingleMaxVoltage");
                textColumn9.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn9);

                //最小单体电压
                DataGridTextColumn textColumn10 = new DataGridTextColumn();
                textColumn10.Binding = new Binding("SingleMinVoltage");
                textColumn10.ElementStyle = s;
                textColumn10.Header = ResourceManager.Current.GetStringResourceByKey("SingleMinVoltage");
                textColumn10.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn10);

                //电压差
                DataGridTextColumn textColumn11 = new DataGridTextColumn();
                textColumn11.Binding = new Binding("SingleVoltageDiff");
                textColumn11.ElementStyle = s;
                textColumn11.Header = ResourceManager.Current.GetStringResourceByKey("VoltageDifference");
                textColumn11.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn11);

                //预警信息
                DataGridTextColumn textColumn12 = new DataGridTextColumn();
                textColumn12.Binding = new Binding("WarnningMsg");
                textColumn12.ElementStyle = s;
                textColumn12.Header = ResourceManager.Current.GetStringResourceByKey("WarnningMsg");
                // The three message columns get a fixed width of 170 instead of Auto.
                textColumn12.Width = 170;
                dataGrid.Columns.Add(textColumn12);

                //保护信息
                DataGridTextColumn textColumn13 = new DataGridTextColumn();
                textColumn13.Binding = new Binding("ProtectMsg");
                textColumn13.ElementStyle = s;
                textColumn13.Header = ResourceManager.Current.GetStringResourceByKey("ProtectMsg");
                textColumn13.Width = 170;
                dataGrid.Columns.Add(textColumn13);

                //故障信息
                DataGridTextColumn textColumn14 = new DataGridTextColumn();
                textColumn14.Binding = new Binding("ErrMsg");
                textColumn14.ElementStyle = s;
                textColumn14.Header = ResourceManager.Current.GetStringResourceByKey("ErrMsg");
                textColumn14.Width = 170;
                dataGrid.Columns.Add(textColumn14);

                //BMS电压测点
                for (int i = 0; i < dynamicBMSTEM.BMSNUM; i++)
                {
                    // One column per cell voltage, bound by position into SingleBMSVoltages;
                    // headers count from 1, so BMSNUM = 3 gives columns numbered 1 to 3, followed
                    // by (mV) and bound to indexes 0 to 2.
                    DataGridTextColumn BMSColumn = new DataGridTextColumn();
                    BMSColumn.Binding = new Binding("SingleBMSVoltages[" + i.ToString() + "]");
                    BMSColumn.ElementStyle = s;
                    BMSColumn.Header = ResourceManager.Current.GetStringResourceByKey("Voltage") + (i + 1).ToString() + "(mV)";
                    BMSColumn.Width = DataGridLength.Auto;
                    dataGrid.Columns.Add(BMSColumn);
                }
                //温度
                for (int ii = 0; ii < dynamicBMSTEM.TEMNUM; ii++)
                {
                    // The last two temperature slots get the MOS and ENV headers and the others
                    // are numbered. With TEMNUM = 6, indexes 0 to 3 get numbered headers 1 to 4,
                    // index 4 gets MOS and index 5 gets ENV. With TEMNUM = 2 only MOS and ENV
                    // appear, and with TEMNUM = 1 only ENV.
                    if (ii < dynamicBMSTEM.TEMNUM - 2)
                    {
                        DataGridTextColumn textColumn = new DataGridTextColumn();
                        textColumn.Binding = new Binding("Temperatures[" + ii.ToString() + "]");
                        textColumn.ElementStyle = s;
                        textColumn.Binding.StringFormat = "F1";
                        textColumn.Header = ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (ii + 1).ToString() + "(℃)";
                        textColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(textColumn);
                    }
                    else if (ii == dynamicBMSTEM.TEMNUM - 2)
                    {
                        DataGridTextColumn textColumn = new DataGridTextColumn();
                        textColumn.Binding = new Binding("Temperatures[" + ii.ToString() + "]");
                        textColumn.ElementStyle = s;
                        textColumn.Binding.StringFormat = "F1";
                        textColumn.Header = ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader")+"(℃)";
                        textColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(textColumn);
                    }
                    else if (ii == dynamicBMSTEM.TEMNUM - 1)
                    {
                        DataGridTextColumn textColumn = new DataGridTextColumn();
                        textColumn.Binding = new Binding("Temperatures[" + ii.ToString() + "]");
                        textColumn.ElementStyle = s;
                        textColumn.Binding.StringFormat = "F1";
                        textColumn.Header = ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader") + "(℃)";
                        textColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(textColumn);
                    }
                }
                #endregion
            }));
            // The flag is set once the rebuild has been handed to the dispatcher, not when the
            // columns are in place.
            BMSInstance.isGenedSaveRecordsCloumn = true;
        }

        /// <summary>
        /// Stores the counts from the message and builds the same layout as DynamincUptColumn;
        /// there is no zero check here, so counts of zero give only the fourteen fixed columns.
        /// </summary>
        public void DynamincGenColumn(DynamicBMSTEM a)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(new Action(()=> 
            {
                dataGrid.Columns.Clear();
                // The counts are stored inside the UI action, so an "UptBoardColumn" message
                // handled before this action runs still uses the previous counts.
                dynamicBMSTEM = a;
                #region 列
                System.Windows.Style s = (System.Windows.Style)App.Current.Resources["TextStyle"];
                //序号
                DataGridTextColumn textColumn1 = new DataGridTextColumn();
                textColumn1.ElementStyle = s;
                textColumn1.Binding = new Binding("Index");
                textColumn1.Header = ResourceManager.Current.GetStringResourceByKey("No");
                textColumn1.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn1);
                //日期+时间
                DataGridTextColumn textColumn2 = new DataGridTextColumn();
                textColumn2.ElementStyle = s;
                textColumn2.Binding = new Binding("DataTime");
                textColumn2.Header = ResourceManager.Current.GetStringResourceByKey("DateTime");
                textColumn2.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn2);
                //地址
                DataGridTextColumn textColumn3 = new DataGridTextColumn();
                textColumn3.ElementStyle = s;
                textColumn3.Binding = new Binding("PackNo");
                textColumn3.Header = ResourceManager.Current.GetStringResourceByKey("Address");
                textColumn3.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn3);
                //电流
                DataGridTextColumn textColumn4 = new DataGridTextColumn();
                textColumn4.ElementStyle = s;
                textColumn4.Binding = new Binding("Current");
                textColumn4.Header = ResourceManager.Current.GetStringResourceByKey("Current");
                textColumn4.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn4);
                //总电压
                DataGridTextColumn textColumn5 = new DataGridTextColumn();
                textColumn5.ElementStyle = s;
                textColumn5.Binding = new Binding("TotalVoltage");
                textColumn5.Binding.StringFormat = "F3";
                textColumn5.Header = ResourceManager.Current.GetStringResourceByKey("TotalVoltage");
                textColumn5.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn5);
                //剩余容量
                DataGridTextColumn textColumn6 = new DataGridTextColumn();
                textColumn6.Binding = new Binding("RemainingCapacity");
                textColumn6.ElementStyle = s;
                textColumn6.Header = ResourceManager.Current.GetStringResourceByKey("RemainingCapacity");
                textColumn6.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn6);
                //满充容量
                DataGridTextColumn textColumn7 = new DataGridTextColumn();
                textColumn7.Binding = new Binding("FullCapacity");
                textColumn7.ElementStyle = s;
                textColumn7.Header = ResourceManager.Current.GetStringResourceByKey("FullCapacity");
                textColumn7.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn7);

                //SOC
                DataGridTextColumn textColumn8 = new DataGridTextColumn();
                textColumn8.Binding = new Binding("SOC");
                textColumn8.ElementStyle = s;
                textColumn8.Header = "SOC(%)";
                textColumn8.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn8);

                //最大单体电压
                DataGridTextColumn textColumn9 = new DataGridTextColumn();
                textColumn9.Binding = new Binding("SingleMaxVoltage");
                textColumn9.ElementStyle = s;
                textColumn9.Header = ResourceManager.Current.GetStringResourceByKey("SingleMaxVoltage");
                textColumn9.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn9);

                //最小单体电压
                DataGridTextColumn textColumn10 = new DataGridTextColumn();
                textColumn10.Binding = new Binding("SingleMinVoltage");
                textColumn10.ElementStyle = s;
                textColumn10.Header = ResourceManager.Current.GetStringResourceByKey("SingleMinVoltage");
                textColumn10.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn10);

                //电压差
                DataGridTextColumn textColumn11 = new DataGridTextColumn();
                textColumn11.Binding = new Binding("SingleVoltageDiff");
                textColumn11.ElementStyle = s;
                textColumn11.Header = ResourceManager.Current.GetStringResourceByKey("VoltageDifference");
                textColumn11.Width = DataGridLength.Auto;
                dataGrid.Columns.Add(textColumn11);

                //预警信息
                DataGridTextColumn textColumn12 = new DataGridTextColumn();
                textColumn12.Binding = new Binding("WarnningMsg");
                textColumn12.ElementStyle = s;
                textColumn12.Header = ResourceManager.Current.GetStringResourceByKey("WarnningMsg");
                textColumn12.Width = 170;
                dataGrid.Columns.Add(textColumn12);

                //保护信息
                DataGridTextColumn textColumn13 = new DataGridTextColumn();
                textColumn13.Binding = new Binding("ProtectMsg");
                textColumn13.ElementStyle = s;
                textColumn13.Header = ResourceManager.Current.GetStringResourceByKey("ProtectMsg");
                textColumn13.Width = 170;
                dataGrid.Columns.Add(textColumn13);

                //故障信息
                DataGridTextColumn textColumn14 = new DataGridTextColumn();
                textColumn14.Binding = new Binding("ErrMsg");
                textColumn14.ElementStyle = s;
                textColumn14.Header = ResourceManager.Current.GetStringResourceByKey("ErrMsg");
                textColumn14.Width = 170;
                dataGrid.Columns.Add(textColumn14);

                //BMS电压测点
                for (int i = 0; i < a.BMSNUM; i++)
                {
                    // Bindings use the same index scheme as in DynamincUptColumn; DataGridToTable
                    // later writes each pack's voltages into these positions in order.
                    DataGridTextColumn BMSColumn = new DataGridTextColumn();
                    BMSColumn.Binding = new Binding("SingleBMSVoltages[" + i.ToString() + "]");
                    BMSColumn.ElementStyle = s;
                    BMSColumn.Header = ResourceManager.Current.GetStringResourceByKey("Voltage") + (i + 1).ToString() + "(mV)";
                    BMSColumn.Width = DataGridLength.Auto;
                    dataGrid.Columns.Add(BMSColumn);
                }
                //温度
                for (int ii = 0; ii < a.TEMNUM; ii++)
                {
                    // The same split as in DynamincUptColumn: the numbered slots come first, then
                    // the MOS slot and the ENV slot.
                    if (ii < a.TEMNUM - 2)
                    {
                        DataGridTextColumn textColumn = new DataGridTextColumn();
                        textColumn.Binding = new Binding("Temperatures[" + ii.ToString() + "]");
                        textColumn.ElementStyle = s;
                        textColumn.Binding.StringFormat = "F1";
                        textColumn.Header = ResourceManager.Current.GetStringResourceByKey("TemperatureHeader") + (ii + 1).ToString() + "(℃)";
                        textColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(textColumn);
                    }
                    else if (ii == a.TEMNUM - 2)
                    {
                        DataGridTextColumn textColumn = new DataGridTextColumn();
                        textColumn.Binding = new Binding("Temperatures[" + ii.ToString() + "]");
                        textColumn.ElementStyle = s;
                        textColumn.Binding.StringFormat = "F1";
                        textColumn.Header = ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader") + "(℃)";
                        textColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(textColumn);
                    }
                    else if (ii == a.TEMNUM - 1)
                    {
                        DataGridTextColumn textColumn = new DataGridTextColumn();
                        textColumn.Binding = new Binding("Temperatures[" + ii.ToString() + "]");
                        textColumn.ElementStyle = s;
                        textColumn.Binding.StringFormat = "F1";
                        textColumn.Header = ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader") + "(℃)";
                        textColumn.Width = DataGridLength.Auto;
                        dataGrid.Columns.Add(textColumn);
                    }
                }
                #endregion
            }));
            BMSInstance.isGenedSaveRecordsCloumn = true;
        }
        //写入系统时间
        private void WriteSystemTime()
        {
            // While not connected the command does nothing and shows no notice.
            if (BMSInstance.IsConnect)
            {
                // The task stops polling, builds and enqueues one frame, then resumes polling, in
                // that order.
                Task.Factory.StartNew(()=> 
                {
                    taskManager.StopPolling(true);
                    // The frame carries the PC clock at this moment, addressed to BMSInstance.Adr
                    // and built by the link registered under the selected protocol name.
                    var pack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).SetBMSDateTime(BMSInstance.Adr, DateTime.Now);
                    taskManager.Transfer_Enqueue(pack);
                    taskManager.ContinuePolling(true);
                    // BMSTime is filled from the PC clock again, a moment after the frame was
                    // built, not from a reply from the device.
                    BMSInstance.BMSTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                });
                // The success notice appears as soon as the task is started, not after the frame
                // has been queued.
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice8"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Success);
            }
        }

        //读取BMS时间
        private void ReadBMSTime()
        {
            // Only sends the request while connected; this method does not touch BMSTime.
            if(BMSInstance.IsConnect)
            {
                Task.Factory.StartNew(()=> 
                {
                    // Same stop, enqueue and resume sequence as WriteSystemTime, with a read-time
                    // frame instead.
                    taskManager.StopPolling(true);
                    var pack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetBMSDateTime(BMSInstance.Adr);
                    taskManager.Transfer_Enqueue(pack);
                    taskManager.ContinuePolling(true);
                });
                // Shown right after the task starts, before any reply could arrive.
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice9"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Success);
            }
        }

        //暂停/继续获取
        private void PauseOrContinue()
        {
            // Pausing is refused with a warning for Modbus links; ClearRecords uses the same check
            // and the same notice.
            if (ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).LinkType != CommunicationLinkType.Modbus)
            {
                // The ReadRecords loop sends requests only while IsPauseReadRecords is true, so
                // true means records are flowing. Here the flag is cleared, which stops new
                // requests while the loop keeps idling, and normal polling resumes through
                // ContinuePolling(false).
                if (BMSInstance.IsPauseReadRecords)
                {
                    Task.Factory.StartNew(() =>
                    {
                        BMSInstance.IsPauseReadRecords = false;
                        taskManager.ContinuePolling(false);
    
                    });
                }
                else
                { 
                    // The reverse case: the flag is set and polling stopped, so the loop sends the
                    // next record request, with the next index, on its next pass within 250 ms.
                    Task.Factory.StartNew(()=> 
                    {
                        BMSInstance.IsPauseReadRecords = true;
                        taskManager.StopPolling(false);
    
                    });
                }
            }
            else
            {
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice1"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Warning);
            }

        }

        #region 导出
        /// <summary>
        /// Builds a table with one column per grid header and one row per pack. Each row is filled
        /// from DataTime onward, skipping Index, so table column j holds the value whose header
        /// sits at column j+1, and the last column stays empty. With 2 voltages and 3 temperatures
        /// the table has 19 columns and each row fills columns 0 to 17.
        /// </summary>
        public DataTable DataGridToTable(DataGrid dg, ObservableCollection<SinglePackData> packs)
        {
            DataTable dtTabel = new DataTable();
            int iCol = 0;  
            //表头
            for (int j = 0; j < dg.Columns.Count; j++)
            {
                // DataTable column names must be unique, so two headers with the same text make
                // Add throw; ExportRecords catches that exception.
                dtTabel.Columns.Add(dg.Columns[j].Header.ToString());
            }
            //数值
            for (int i = 0; i < packs.Count; i++)
            {
                DataRow row1 = dtTabel.NewRow();
                // Resets the position for each pack so every row starts at table column 0.
                iCol = 0;
                //日期时间
                row1[iCol++] = packs[i].DataTime;
                //地址
                row1[iCol++] = packs[i].PackNo;
                //电流
                row1[iCol++] = packs[i].Current;
                //总电压
                row1[iCol++] = packs[i].TotalVoltage; 
                //剩余容量
                row1[iCol++] = packs[i].RemainingCapacity;
                //满充容量
                row1[iCol++] = packs[i].FullCapacity;
                //SOC
                row1[iCol++] = packs[i].SOC;
                //最大单体电压
                row1[iCol++] = packs[i].SingleMaxVoltage;
                //最小单体电压
                row1[iCol++] = packs[i].SingleMinVoltage;
                //压差
                row1[iCol++] = packs[i].SingleVoltageDiff;
                //预警
                row1[iCol++] = packs[i].WarnningMsg;
                //保护
                row1[iCol++] = packs[i].ProtectMsg;
                //故障
                row1[iCol++] = packs[i].ErrMsg;
                //电压
                foreach (var item in packs[i].SingleBMSVoltages)
                {
                    // Each pack's voltages and temperatures must fit into the columns left after
                    // the thirteen fixed values, or the indexer throws; fewer values leave the
                    // remaining cells empty.
                    row1[iCol++] = item;
                }
                //温度
                foreach (var item in packs[i].Temperatures)
                {
                    row1[iCol++] = item;
                }
                dtTabel.Rows.Add(row1);
            }
            // Values are stored as objects; ExportRecords turns each one into text.
            return dtTabel;
        }

        /// <summary>
        /// Exports BoardData using the current grid's headers, so the export shows the layout the
        /// grid has at that moment.
        /// </summary>
        private void ExportRecords()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            // With no records, a warning is shown and the method returns before any dialog opens.
            if (BMSInstance.BoardData.Count() == 0)
            {
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice7"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Warning);
                return;
            }
            saveFileDialog.Title = ResourceManager.Current.GetStringResourceByKey("ExportPath");
            // OverwritePrompt makes the dialog ask before an existing file is replaced.
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = "xlsx";
            saveFileDialog.Filter = "Excel File|*.xlsx";
            // The suggested name is the current time in yyyy_MM_dd_HH_mm_ss form plus .xlsx.
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".xlsx";
            // ShowDialog returns true only when a file is confirmed; cancelling writes nothing and
            // shows no notice.
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    string filepath = saveFileDialog.FileName;
                    // A new Aspose workbook already contains one worksheet, and all output goes
                    // into that first sheet.
                    Workbook wbs = new Workbook();
                    Aspose.Cells.Cells cells = wbs.Worksheets[0].Cells;
                    //用来写进去数据
                    DataTable dtable = DataGridToTable(this.dataGrid, BMSInstance.BoardData);

                    //第一行是表头                
                    int ColumnsCount = dtable.Columns.Count; //获取要导出的DataTable的列数量
                    int RowsCount = dtable.Rows.Count;       //获取要导出的DataTable的行数量

                    //给表赋值，第一行是表头
                    for (int j = 1; j < ColumnsCount; j++)
                    {
                        // Header j goes into sheet column j-1, dropping the name in table column 0
                        // so that each header sits above the value the table stored one column to
                        // its left. The DateTime header in table column 1 lands in sheet column 0,
                        // above the DataTime values from table column 0.
                        cells[0, j - 1].PutValue(dtable.Columns[j].ColumnName);
                    }
                    for (int i = 0; i < RowsCount; i++)  //给表中每行每列赋值
                    {
                        for (int j = 0; j < ColumnsCount; j++)
                        {
                            // Data starts at sheet row 1, under the headers. Every value is
                            // written as its ToString() text, so numbers are stored as text and
                            // the empty last column writes empty strings.
                            cells[1 + i, j].PutValue(dtable.Rows[i][j].ToString()); //给第i+1行第j列赋值
                        }
                    }


                    // The file is written only here, so a failure earlier leaves no file on disk.
                    wbs.Save(filepath);
                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice5"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Success);
                }
                catch (Exception)
                {
                    // Any exception while building the table, filling cells or saving ends in this
                    // single warning.
                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice6"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Warning);
                }

            }
        }

        #endregion

        //清除历史记录
        private void ClearRecords()
        {
            // Clearing is allowed only on non-Modbus links; when not connected, nothing happens
            // and no notice appears.
            if (ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).LinkType != CommunicationLinkType.Modbus)
            {
                if (BMSInstance.IsConnect)
                {
                    // The clear frame is sent only if Yes is chosen in the confirmation box, which
                    // is owned by the main window; choosing Cancel or closing the box does
                    // nothing.
                    if (MessageBoxX.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice4"),
                        ResourceManager.Current.GetStringResourceByKey("Warning"),
                        App.Current.MainWindow,
                        MessageBoxButton.YesNo,
                        configurations: new MessageBoxXConfigurations
                        {
                            MessageBoxIcon = MessageBoxIcon.Error,
                            ButtonBrush = ("#F1C825").ToColor().ToBrush(),
                            YesButton = ResourceManager.Current.GetStringResourceByKey("Yes"),
                            NoButton = ResourceManager.Current.GetStringResourceByKey("Cancel")
                        })==MessageBoxResult.Yes)
                    {
                        // Uses the same stop, enqueue and resume sequence as the time commands,
                        // with a clear-history frame for BMSInstance.Adr.
                        Task.Factory.StartNew(()=> 
                        {
                            taskManager.StopPolling(true);
                            var pack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ClearHistoryRecord(BMSInstance.Adr);
                            taskManager.Transfer_Enqueue(pack);
                            taskManager.ContinuePolling(true);
                        });
                        
                        // Reported as done once the task starts, before the frame is queued.
                        Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice3"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Success);
                    }
                }
            }
            else
            {
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice1"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Warning);
            }

        }


        /// <summary>
        /// Next record index to request; each ReadRecords call resets it to 0, and the read loop
        /// advances it after every request it sends.
        /// </summary>
        int index = 0;
        private void Scroll2Last(object obj)
        {
            // Needs at least one record, because Last() throws on an empty sequence.
            dataGrid.ScrollIntoView(BMSInstance.BoardData.Last());
        }
        //读取历史数据
        private void ReadRecords()
        {
            // The reset happens in both branches, so the next read always starts again at index 0.
            index = 0;
            // Toggles the read: with no read running it starts one, otherwise it stops the running
            // read.
            if (!BMSInstance.IsReadBoardRecords)
            {
                if(BMSInstance.IsConnect)
                {
                    // Old records are cleared before the new ones arrive, so a later export holds
                    // only this read.
                    BMSInstance.BoardData.Clear();
                    Notice.Show(ResourceManager.Current.GetStringResourceByKey("SaveRecordNotice2"), ResourceManager.Current.GetStringResourceByKey("SaveRecord"), 3D, MessageBoxIcon.Success);

                    Task.Factory.StartNew(new Action(() =>
                    {
                        // Set false here so it stays false until a column builder sets it again.
                        BMSInstance.isGenedSaveRecordsCloumn = false;
                        // Normal polling stays stopped for the whole read; the stop branch below
                        // resumes it.
                        taskManager.StopPolling(false);
                        BMSInstance.IsReadBoardRecords = true;
                        // Starting with IsPauseReadRecords true makes the loop send requests at
                        // once; PauseOrContinue flips this flag.
                        BMSInstance.IsPauseReadRecords = true;

                        // Runs until IsReadBoardRecords becomes false, with no other end
                        // condition. Each pass sleeps 250 ms, so at most four requests per second
                        // go out, for indexes 0, 1, 2 and so on.
                        while (BMSInstance.IsReadBoardRecords)
                        {
                            if (BMSInstance.IsPauseReadRecords)
                            {
                                // Builds the request for the current index, addressed to
                                // BMSInstance.Adr and built by the selected protocol's link.
                                var pack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ReadHistoryRecord(BMSInstance.Adr, index);
                                taskManager.Transfer_Enqueue(pack);
                                index++;
                            }
                            // The sleep also runs while paused, so the loop checks its flags about
                            // every 250 ms.
                            System.Threading.Thread.Sleep(250);
                        }
                    }));
                }
            }
            else
            {
                // Stopping resumes polling, then clears both flags; the loop sees
                // IsReadBoardRecords false on its next check, within about 250 ms.
                Task.Factory.StartNew(()=> 
                {
                    taskManager.ContinuePolling(false);
                    BMSInstance.IsReadBoardRecords = false;
                    BMSInstance.IsPauseReadRecords = false;

                });
            }
        }




    }
}
