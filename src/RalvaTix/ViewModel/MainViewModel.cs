/*
 * A WPF main-window view model built on MVVM Light. It holds the page-selection flags, the shared
 * BMS device model, the configuration manager and the task manager, and exposes commands for
 * device parameters, inverter protocols, reset, clear, XML import/export and passwords. Most
 * device commands start a background task. That task pauses the task manager's polling, builds a
 * SendPack through the CommunicationLink registered under the selected protocol name, enqueues it,
 * waits fixed delays for replies, then resumes polling. Messenger registrations for the
 * "CheckLink" and "PwdChange" tokens let other views push link-enable changes and typed passwords
 * into this model.
 */
using Aspose.Cells;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Interface;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using RalvaTix.View;
using RalvaTix.View.Tools.LS_Upgrade;
using RalvaTix.ViewModel.Monitoring;
using Panuon.UI.Silver;
using Panuon.UI.Silver.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace RalvaTix.ViewModel
{
    /// <summary>
    /// Receives the shared BMS, ConfigManager and TaskManager through its constructor and keeps
    /// them for its lifetime. Other view models see the same data through the BMS instance, so the
    /// lists and configuration collections changed here are the ones they display.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Config
        /// <summary>
        /// Backing fields for the navigation selection flags. Each setter raises change
        /// notification under the property's name. Only the export-records and
        /// communication-setting setters do extra work, and only when set to true.
        /// </summary>
        private bool isParallerMonitorSelected;
        private bool isExportRecordsSelected;
        private bool isSaveRecordsSelected;
        private bool isParameterSettingSelected;
        private bool isSystemSettingSelected;
        private bool isCommunicationSettingSelected;
        private bool isHardwareTestSelected;
        private bool isAppletsSelected;
        /// <summary>
        /// Shared device model. Background tasks read its address (Adr) and status flags, and
        /// replies processed elsewhere fill its protocol lists, which ReadProtocolMethod then
        /// reads.
        /// </summary>
        private BMS bmsInstance;
        /// <summary>
        /// Backing field for the configManager property. ClearParameter uses this field directly,
        /// while the other methods go through the property.
        /// </summary>
        private ConfigManager configmanager;
        /// <summary>
        /// Owns polling and the transfer queue. Every background device operation here calls
        /// StopPolling before enqueueing packets and ContinuePolling afterwards, so a new path must
        /// keep that pairing or polling stays stopped.
        /// </summary>
        private TaskManager taskManager;

        /// <summary>
        /// Runs when the window closes. Environment.Exit(0) ends the process right after locator
        /// cleanup, so any background device task still sleeping or sending is cut off.
        /// </summary>
        private void ClosedHandler()
        {
            ViewModelLocator.Cleanup();
            Environment.Exit(0);
        }

        /// <summary>
        /// The backing field is declared further down with an initial value of true, so the
        /// real-time monitor page is selected when the model is created.
        /// </summary>
        public bool IsRealMonitorSelected
        {
            get { return isRealMonitorSelected; }
            set
            {
                isRealMonitorSelected = value;
                RaisePropertyChanged("IsRealMonitorSelected");
            }
        }

        public bool IsParallerMonitorSelected
        {
            get
            {
                return isParallerMonitorSelected;
            }
            set
            {
                isParallerMonitorSelected = value;
                RaisePropertyChanged("IsParallerMonitorSelected");
            }
        }

        public bool IsExportRecordsSelected
        {
            get
            {
                return isExportRecordsSelected;
            }
            set
            {
                isExportRecordsSelected = value;
                // Only selecting the page (true) makes ExportRecordsViewModel reload through
                // Loaded(), so its list is refreshed on each visit. Deselecting does nothing
                // beyond the notification.
                if (value)
                {
                    ExportRecordsViewModel vm = SimpleIoc.Default.GetInstance<ExportRecordsViewModel>();
                    vm.Loaded();
                }
                RaisePropertyChanged("IsExportRecordsSelected");
            }
        }

        public bool IsSaveRecordsSelected
        {
            get
            {
                return isSaveRecordsSelected;
            }
            set
            {
                isSaveRecordsSelected = value;
                RaisePropertyChanged("IsSaveRecordsSelected");
            }
        }

        public bool IsParameterSettingSelected
        {
            get
            {
                return isParameterSettingSelected;
            }
            set
            {
                isParameterSettingSelected = value;
                RaisePropertyChanged("IsParameterSettingSelected");
            }
        }

        public bool IsSystemSettingSelected
        {
            get
            {
                return isSystemSettingSelected;
            }
            set
            {
                isSystemSettingSelected = value;
                RaisePropertyChanged("IsSystemSettingSelected");
            }
        }

        public bool IsCommunicationSettingSelected
        {
            get
            {
                return isCommunicationSettingSelected;
            }
            set
            {
                isCommunicationSettingSelected = value;
                // Each time the communication page is selected, the serial port list is rebuilt
                // from a fresh SerialPort.GetPortNames() snapshot, so ports attached since the
                // last visit appear.
                if (value)
                {
                    SerialConnectViewModel vm = SimpleIoc.Default.GetInstance<SerialConnectViewModel>();
                    vm.SerialPortNames = new List<string>(SerialPort.GetPortNames());
                }
                RaisePropertyChanged("IsCommunicationSettingSelected");
            }
        }

        public bool IsHardwareTestSelected
        {
            get
            {
                return isHardwareTestSelected;
            }
            set
            {
                isHardwareTestSelected = value;
                RaisePropertyChanged("IsHardwareTestSelected");
            }
        }

        public bool IsAppletsSelected
        {
            get
            {
                return isAppletsSelected;
            }
            set
            {
                isAppletsSelected = value;
                RaisePropertyChanged("IsAppletsSelected");
            }
        }

        /// <summary>
        /// Replacing the instance raises notification, but the constructor's monitoring-slot setup
        /// and the Messenger handlers run against whatever instance is current when they run.
        /// </summary>
        public BMS BmsInstance
        {
            get
            {
                return bmsInstance;
            }
            set
            {
                bmsInstance = value;
                RaisePropertyChanged("BmsInstance");
            }
        }
        /// <summary>
        /// These commands are assigned once in the constructor. ReadProtocol and WriteProtocol keep
        /// names without the Command suffix and are bound under those names.
        /// </summary>
        public RelayCommand ReadMCUInfoCommand { get; set; }
        public RelayCommand ReadParameterCommand { get; set; }
        public RelayCommand WriteParameterCommand { get; set; }
        public RelayCommand ResetParameterCommand { get; set; }
        
        public RelayCommand ClearParameterCommand { get; set; }
        public RelayCommand WriteProtocol { get; set; }
        public RelayCommand ReadProtocol { get; set; }
        public RelayCommand ExportParameterCommand { get; set; }
        public RelayCommand IncludeParameterCommand { get; set; }
        public RelayCommand<string> Switch { get; set; }

        /// <summary>
        /// The public property's name differs from the field only by case, and the notification
        /// uses the lowercase name "configManager", which bindings must match.
        /// </summary>
        public ConfigManager configManager
        {
            get
            {
                return configmanager;
            }
            set
            {
                configmanager = value;
                RaisePropertyChanged("configManager");
            }
        }
        /// <summary>
        /// Get-only and assigned in the constructor; it is bound to the window's close event and
        /// runs ClosedHandler.
        /// </summary>
        public RelayCommand Closed { get; }
        private bool isRealMonitorSelected = true;

        /// <summary>
        /// Stays white until PasswordChange sees a matching password, which turns it green; a later
        /// mismatch sets it back to white.
        /// </summary>
        private Brush passwordBackground = new SolidColorBrush(Colors.White);
        private String newPassword = String.Empty;

        /// <summary>
        /// BmsInstance is assigned first because the loop at the end writes into its
        /// MonitoringData. The commands are created before configManager and taskManager are set,
        /// which only works because none of them run until the user invokes them.
        /// </summary>
        public MainViewModel(BMS bms, ConfigManager configManager, TaskManager task)
        {
            //Set DataModels to ViewModel
            this.BmsInstance = bms;
            //Instance Commands
            this.ReadMCUInfoCommand = new RelayCommand(ReadMCUInfo);
            this.ReadParameterCommand = new RelayCommand(ReadParameter);
            this.WriteParameterCommand = new RelayCommand(WriteParameter);
            this.ResetParameterCommand = new RelayCommand(ResetParameter);
            this.ClearParameterCommand = new RelayCommand(ClearParameter);
            this.ExportParameterCommand = new RelayCommand(ExportParameter);
            this.IncludeParameterCommand = new RelayCommand(IncludeParameter);
            this.Open105Upgrade = new RelayCommand(Open105UpgradeCommand);
            this.OpenLSUpgrade = new RelayCommand(OpenLSUpgradeCommand);
            this.OpenRalriVia = new RelayCommand(OpenRalriViaCommand);
            this.ReadProtocol = new RelayCommand(ReadProtocolMethod);
            this.WriteProtocol = new RelayCommand(WriteProtocolMethod);
            this.SetPWDCommand = new RelayCommand(SetPWD);
            this.Closed = new RelayCommand(ClosedHandler);
            // The "CheckLink" token limits this handler to CheckLinkPack messages sent with that
            // exact token.
            Messenger.Default.Register<CheckLinkPack>(this, "CheckLink", SetCheckLink);
            this.configManager = configManager;
            this.taskManager = task;
            Messenger.Default.Register<String>(this, "PwdChange", this.PasswordChange);
            // Fills slots 0 through 63 of MonitoringData with fresh BMSMonitoringData objects, so
            // MonitoringData must already hold at least 64 elements.
            for (int i = 0; i < 64; i++)
            {
                this.BmsInstance.MonitoringData[i] = new BMSMonitoringData();
            }

        }

        /// <summary>
        /// The executable path is built from the application base directory. Every exception is
        /// swallowed, so a missing file or a failed launch does nothing visible.
        /// </summary>
        private void OpenRalriViaCommand()
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\SoftWare\\RalvaTix-FD-V1.0.0\\RalriVia.exe");
            }
            catch { }
        }

        /// <summary>
        /// Uses the same pattern as OpenRalriViaCommand: a fixed relative path under SoftWare, with
        /// launch failures silently ignored.
        /// </summary>
        private void Open105UpgradeCommand()
        {
            try
            {
                Process.Start(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\SoftWare\\BMS Upgrade V1.0.5\\BMS Upgrade V1.0.5.exe");
            }
            catch { }
        }

        /// <summary>
        /// ShowDialog blocks the calling UI flow until the upgrade window closes. Errors while
        /// constructing or showing it are swallowed.
        /// </summary>
        private void OpenLSUpgradeCommand()
        {
            try
            {
                LSUpgrdeMainWindow mw = new LSUpgrdeMainWindow();
                mw.ShowDialog();
            }catch { }
        }

        public RelayCommand OpenRalriVia {  get; set; }
        public RelayCommand Open105Upgrade { get; set; }
        public RelayCommand OpenLSUpgrade { get; set; }
        /// <summary>
        /// Runs only when IsRun is RUNNING and IsPolling is false; otherwise a warning notice
        /// explains which condition failed. The MCU query runs on a background task between
        /// StopPolling and ContinuePolling.
        /// </summary>
        private void ReadMCUInfo()
        {
            if (BmsInstance.IsRun == RunStatusEnum.RUNNING)
            {
                if (!BmsInstance.IsPolling)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        try
                        {
                            // The CommunicationLink is resolved by the key
                            // configManager.SelectedProtocalName. Any exception from the lookup or
                            // from GetMCUInfo lands in the catch below.
                            CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).GetMCUInfo(BmsInstance.Adr);
                        }
                        catch (Exception)
                        {
                            // On failure, ShowUnSup is raised for about two seconds, and
                            // taskManager.communication is set to 0 both before and after that
                            // wait. The task then continues to the common delay and resumes
                            // polling.
                            BmsInstance.ShowUnSup = true;
                            taskManager.communication = 0;
                            Thread.Sleep(2000);
                            taskManager.communication = 0;
                            BmsInstance.ShowUnSup = false;
                        }
                        // Waits one second for the reply, whether the call succeeded or failed,
                        // before polling resumes.
                        Thread.Sleep(1000);
                        taskManager.ContinuePolling(true);
                    });
                }
                else
                {
                    // Reached when IsPolling is true. The notice reuses the ReadParameter caption
                    // even though this is the MCU-info command.
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ReadParameterWithPolling"), ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Warning); ;
                }
            }
            else
            {
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("CheckCommunicationStatu"), ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Warning); ;
            }
        }

        /// <summary>
        /// Accepts only 6 to 15 ASCII letters or digits. For example, "abc123" passes, while
        /// "abc12" (five characters) and "abc_123" (underscore) fail. A match stores
        /// StrEncrypt.Encrypt(NewPassword) in SysConfig.PWD and saves the configuration with
        /// Save(false).
        /// </summary>
        private void SetPWD()
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(NewPassword, @"^[a-zA-Z0-9]{6,15}$"))
            {
                configManager.SysConfig.PWD = StrEncrypt.Encrypt(NewPassword);
                configManager.Save(false);
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("SetPwdSuccesss"), ResourceManager.Current.GetStringResourceByKey("SetPwd"), 3, MessageBoxIcon.Success); ;
            }else
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("SetPwdFail"), ResourceManager.Current.GetStringResourceByKey("SetPwd"), 3, MessageBoxIcon.Warning); ;
        }
        public Brush PasswordBackground
        {
            get { return passwordBackground; }
            set
            {
                passwordBackground = value;
                RaisePropertyChanged("PasswordBackground");
            }
        }
        /// <summary>
        /// Handles each "PwdChange" message. The typed text is run through the same
        /// StrEncrypt.Encrypt used by SetPWD and compared with the stored value. A match grants
        /// RoleEnum.Operator and shows a notice; anything else, including a later non-matching
        /// message, drops the role back to RoleEnum.User.
        /// </summary>
        private void PasswordChange(String o)
        {
            if (StrEncrypt.Encrypt(o) == configManager.SysConfig.PWD)
            {
                PasswordBackground = new SolidColorBrush(Colors.Green);
                BmsInstance.CurrentRole = RoleEnum.Operator;
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("SwitchPermissionSuccessful"), ResourceManager.Current.GetStringResourceByKey("PwdForm"), 3, MessageBoxIcon.Success);
            }
            else
            {
                PasswordBackground = new SolidColorBrush(Colors.White);
                BmsInstance.CurrentRole = RoleEnum.User;
            }
        }

        /// <summary>
        /// A negative Link index is ignored. Otherwise the FormCfg2 row at that index gets
        /// UpdateEnable(link.Check).
        /// </summary>
        public void SetCheckLink(CheckLinkPack link)
        {
            if (link.Link >= 0)
            {
                this.BmsInstance.FormCfg2[link.Link].UpdateEnable(link.Check);
            }
        }
        public RelayCommand SetPWDCommand { get; }
        public String NewPassword
        {
            get { return newPassword; }
            set
            {
                newPassword = value;
                RaisePropertyChanged("NewPassword");
            }
        }

        /// <summary>
        /// Gated only on IsConnect, and does nothing at all when not connected. Both CanProtocol
        /// and RS485Protocol must be non-negative, or a fault notice is shown instead.
        /// </summary>
        private void WriteProtocolMethod()
        {
            if (BmsInstance.IsConnect)
            {
                if (BmsInstance.ProtocolSetting.CanProtocol >= 0 && BmsInstance.ProtocolSetting.RS485Protocol >= 0)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        SendPack pack;
                        // Builds the packet from the whole BMS instance. The success notice below
                        // follows enqueueing and resuming polling; nothing here waits for or
                        // checks a device reply.
                        pack = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).SetInverterProtocal(BmsInstance);
                        taskManager.Transfer_Enqueue(pack);
                        taskManager.ContinuePolling(true);
                        // The notice is posted to the UI thread because this code runs on a
                        // background task.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("WriteParameterSuccessful"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Success); ;
                        });

                    });
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("WriteParameterFault"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning); ;
                }
            }
        }
        /// <summary>
        /// Reads the device's protocol catalogue in four stages on one background task: the
        /// protocol serials, the RS485 names in batches of ten, the CAN names in batches of ten,
        /// then the currently selected inverter protocol. Each sent request is followed by a fixed
        /// 600 ms wait so the reply can fill the BMS lists before the next step reads them.
        /// </summary>
        private void ReadProtocolMethod()
        {
            if (BmsInstance.IsConnect)
            {
                Task.Factory.StartNew(() =>
                {
                    taskManager.StopPolling(true);
                    CommunicationLink _CommunicationLink = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
                    SendPack pack;
                    pack = _CommunicationLink.GetProtocolSerials(BmsInstance.Adr);
                    // A pack whose cmd is 0 is never enqueued. In that case the old lists are
                    // kept, and the UI rebuild at the end is skipped too.
                    if (pack.cmd != 0)
                    {
                        BmsInstance.CANProtocolList.Clear();
                        BmsInstance.RS485ProtocolList.Clear();
                        taskManager.Transfer_Enqueue(pack);
                        Thread.Sleep(600);
                    }
                    // The count is taken after the 600 ms wait, so it reflects only replies that
                    // arrived in time. If the serials were requested but no reply came, the lists
                    // were just cleared and the count is 0.
                    int count = BmsInstance.RS485ProtocolList.Count;
                    // Batch split for names. For 23 entries, times=2 and left=3, giving requests
                    // for (start 0, 10), (10, 10) and (20, 3). For 7 entries, times=0, so only (0,
                    // 7) is sent.
                    int rs485_times = count / 10;
                    int rs485_left = count % 10;
                    // With fewer than ten entries, one request covers them all. For a count of 0,
                    // a request for (0, 0) is still built and sent if its cmd is nonzero.
                    if (rs485_times == 0)
                    {
                        SendPack pack_rs485;
                        pack_rs485 = _CommunicationLink.GetProtocolNames((LanguageTypeEnum)configManager.SysConfig.Language,
                            ProtocolTypeEnum._485, BmsInstance.Adr, 0, rs485_left);
                        if (pack_rs485.cmd != 0)
                        {
                            taskManager.Transfer_Enqueue(pack_rs485);
                            Thread.Sleep(600);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < rs485_times; i++)
                        {
                            SendPack pack_rs485;
                            pack_rs485 = _CommunicationLink.GetProtocolNames((LanguageTypeEnum)configManager.SysConfig.Language,
                                ProtocolTypeEnum._485, BmsInstance.Adr, i * 10, 10);
                            if (pack_rs485.cmd != 0)
                            {
                                taskManager.Transfer_Enqueue(pack_rs485);
                                Thread.Sleep(600);
                            }
                        }
                        // The remainder request is always sent after the full batches. For exactly
                        // 20 entries it asks for (20, 0).
                        SendPack pack_rs485_last;
                        pack_rs485_last = _CommunicationLink.GetProtocolNames((LanguageTypeEnum)configManager.SysConfig.Language,
                            ProtocolTypeEnum._485, BmsInstance.Adr, rs485_times * 10, rs485_left);
                        if (pack_rs485_last.cmd != 0)
                        {
                            taskManager.Transfer_Enqueue(pack_rs485_last);
                            Thread.Sleep(600);
                        }
                    }
                    // Same batching as RS485, applied to the CAN list. For example, 12 entries
                    // give (0, 10) and then (10, 2).
                    int count2 = BmsInstance.CANProtocolList.Count;
                    int can_times = count2 / 10;
                    int can_left = count2 % 10;
                    if (can_times == 0)
                    {
                        SendPack pack_can;
                        pack_can = _CommunicationLink.GetProtocolNames((LanguageTypeEnum)configManager.SysConfig.Language,
                            ProtocolTypeEnum.CAN, BmsInstance.Adr, 0, can_left);
                        if (pack_can.cmd != 0)
                        {
                            taskManager.Transfer_Enqueue(pack_can);
                            Thread.Sleep(600);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < can_times; i++)
                        {
                            SendPack pack_can;
                            pack_can = _CommunicationLink.GetProtocolNames((LanguageTypeEnum)configManager.SysConfig.Language,
                                ProtocolTypeEnum.CAN, BmsInstance.Adr, i * 10, 10);
                            if (pack_can.cmd != 0)
                            {
                                taskManager.Transfer_Enqueue(pack_can);
                                Thread.Sleep(600);
                            }
                        }
                        SendPack pack_can_last;
                        pack_can_last = _CommunicationLink.GetProtocolNames((LanguageTypeEnum)configManager.SysConfig.Language,
                            ProtocolTypeEnum.CAN, BmsInstance.Adr, can_times * 10, can_left);
                        if (pack_can_last.cmd != 0)
                        {
                            taskManager.Transfer_Enqueue(pack_can_last);
                            Thread.Sleep(600);
                        }
                    }

                    // The display collections are rebuilt only when the serials request was
                    // actually sent. The rebuild runs on the UI thread and skips items whose
                    // ProtocolName is null or empty.
                    if (pack.cmd != 0)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            BmsInstance.RS485Protocols.Clear();
                            foreach (ProtocolItem item in BmsInstance.RS485ProtocolList)
                            {
                                if (item.ProtocolName != null && item.ProtocolName != String.Empty)
                                {
                                    BmsInstance.RS485Protocols.Add(item.ProtocolName);
                                }
                            }
                            BmsInstance.CanProtocols.Clear();
                            foreach (ProtocolItem item in BmsInstance.CANProtocolList)
                            {
                                if (item.ProtocolName != null && item.ProtocolName != String.Empty)
                                {
                                    BmsInstance.CanProtocols.Add(item.ProtocolName);
                                }
                            }
                        });
                    }
                    // Requests the currently selected inverter protocol. Unlike the earlier steps,
                    // this one has no wait before the success notice and the resumption of
                    // polling.
                    SendPack pack2;
                    pack2 = _CommunicationLink.ReadInverterProtocal(BmsInstance.Adr);
                    taskManager.Transfer_Enqueue(pack2);
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ReadParameterSuccessful"), ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Success); ;
                    });

                    taskManager.ContinuePolling(true);
                });

            }

        }
        /// <summary>
        /// Unlike the read/write commands, this one checks neither IsRun nor IsPolling; it only
        /// needs the user to confirm with Yes.
        /// </summary>
        private void ResetParameter()
        {
            if (Panuon.UI.Silver.MessageBoxX.Show(ResourceManager.Current.GetStringResourceByKey("ConfirmReset"),
                ResourceManager.Current.GetStringResourceByKey("Warning"), Application.Current.MainWindow, System.Windows.MessageBoxButton.YesNo, new MessageBoxXConfigurations
                {
                    MessageBoxIcon = MessageBoxIcon.Error,
                    ButtonBrush = "#F1C825".ToColor().ToBrush(),
                    YesButton = ResourceManager.Current.GetStringResourceByKey("Yes"),
                    NoButton = ResourceManager.Current.GetStringResourceByKey("Cancel"),
                }) == MessageBoxResult.Yes)
            {
                Task.Factory.StartNew(() =>
                {
                    // After the reset packet, the task waits 4 s, sets taskManager.communication
                    // to 0, waits another 4 s, re-reads the parameters and resumes polling with
                    // false. The whole sequence takes about eight seconds.
                    taskManager.StopPolling(true);
                    SendPack pack;
                    pack = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ResetDefault(BmsInstance.Adr);
                    taskManager.Transfer_Enqueue(pack);
                    Thread.Sleep(4000);
                    taskManager.communication = 0;
                    Thread.Sleep(4000);
                    taskManager.ReadParameter();
                    taskManager.ContinuePolling(false);
                });
                // Shown on the UI thread right after the background task is started, so it appears
                // before the reset and re-read have finished.
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ResetParameterSuccessful"), ResourceManager.Current.GetStringResourceByKey("ResetParameter"), 3, MessageBoxIcon.Success); ;
            }
        }
        /// <summary>
        /// After confirmation, only configmanager.UpdateSettingParameters() is called. This method
        /// itself builds and enqueues no device packet.
        /// </summary>
        private void ClearParameter()
        {
            if (Panuon.UI.Silver.MessageBoxX.Show(ResourceManager.Current.GetStringResourceByKey("ConfirmClear"),
                ResourceManager.Current.GetStringResourceByKey("Warning"), Application.Current.MainWindow, System.Windows.MessageBoxButton.YesNo, new MessageBoxXConfigurations
                {
                    MessageBoxIcon = MessageBoxIcon.Error,
                    ButtonBrush = "#F1C825".ToColor().ToBrush(),
                    YesButton = ResourceManager.Current.GetStringResourceByKey("Yes"),
                    NoButton = ResourceManager.Current.GetStringResourceByKey("Cancel"),
                }) == MessageBoxResult.Yes)
            {
                configmanager.UpdateSettingParameters();
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ClearParameterSuccessful"), ResourceManager.Current.GetStringResourceByKey("ClearParameter"), 3, MessageBoxIcon.Success); ;
            }
        }
        /// <summary>
        /// Same guards as ReadMCUInfo: IsRun must be RUNNING and IsPolling false. The actual read
        /// is delegated to taskManager.ReadParameter, followed by a one-second pause before polling
        /// resumes with false.
        /// </summary>
        private void ReadParameter()
        {
            if (BmsInstance.IsRun == RunStatusEnum.RUNNING)
            {
                if (!BmsInstance.IsPolling)
                {
                    Task.Factory.StartNew(() =>
                    {
                        taskManager.StopPolling(true);
                        taskManager.ReadParameter();
                        Thread.Sleep(1000);
                        taskManager.ContinuePolling(false);
                    });
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ReadParameterWithPolling"), ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Warning); ;
                }
            }
            else
            {
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("CheckCommunicationStatu"), ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Warning); ;
            }
        }
        /// <summary>
        /// Writes FormCfg1, FormCfg2 and BmsCfgs into one ExportConfigFile as XML. The default file
        /// name is today's date in yyyy-MM-dd form. The dialog asks before overwriting, and
        /// StreamWriter then replaces the file's contents.
        /// </summary>
        private void ExportParameter()
        {
            Microsoft.Win32.SaveFileDialog sf = new Microsoft.Win32.SaveFileDialog();
            sf.Title = ResourceManager.Current.GetStringResourceByKey("ExportPara");
            sf.OverwritePrompt = true;
            sf.AddExtension = true;
            sf.DefaultExt = "xml";
            sf.Filter = "XML File|*.xml";
            sf.FileName = DateTime.Now.ToString("yyyy-MM-dd") + ".xml";
            if (sf.ShowDialog() == true)
            {
                try
                {
                    string filepath = sf.FileName;
                    ExportConfigFile temp = new ExportConfigFile();
                    temp.FormCfg1 = BmsInstance.FormCfg1;
                    temp.FormCfg2 = BmsInstance.FormCfg2;
                    temp.BmsCfgs = BmsInstance.BmsCfgs;
                    XmlSerializer xmlSer = new XmlSerializer(typeof(ExportConfigFile));
                    using (StreamWriter sw = new StreamWriter(filepath))
                    {
                        xmlSer.Serialize(sw, temp);
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ExportPara") + ResourceManager.Current.GetStringResourceByKey("Successful"), ResourceManager.Current.GetStringResourceByKey("ExportPara"), 3, MessageBoxIcon.Success); ;
                    }
                }
                catch (Exception)
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ExportPara") + ResourceManager.Current.GetStringResourceByKey("Fault"), ResourceManager.Current.GetStringResourceByKey("ExportPara"), 3, MessageBoxIcon.Warning); ;
                }
            }
        }

        /// <summary>
        /// The reverse of ExportParameter: the three collections read from the XML replace the BMS
        /// references outright, and are not merged into the existing rows. DTD processing is
        /// prohibited on the reader. A malformed file raises an exception that is caught and shown
        /// as a fault notice.
        /// </summary>
        public void IncludeParameter()
        {
            Microsoft.Win32.OpenFileDialog sf = new Microsoft.Win32.OpenFileDialog();
            sf.Title = ResourceManager.Current.GetStringResourceByKey("IncludePara");
            sf.AddExtension = true;
            sf.DefaultExt = "xml";
            sf.Filter = "XML File|*.xml";
            sf.FileName = DateTime.Now.ToString("yyyy-MM-dd") + ".xml";
            ExportConfigFile temp = new ExportConfigFile();
            if (sf.ShowDialog() == true)
            {
                try
                {
                    string filepath = sf.FileName;
                    // If the chosen path does not exist, the fault notice is shown and the current
                    // configuration stays untouched.
                    if (File.Exists(filepath))
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(ExportConfigFile));
                        using (FileStream fs = new FileStream(filepath, FileMode.Open))
                        using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                        {
                            temp = (ExportConfigFile)xmlSer.Deserialize(reader);
                            BmsInstance.FormCfg1 = temp.FormCfg1;
                            BmsInstance.FormCfg2 = temp.FormCfg2;
                            BmsInstance.BmsCfgs = temp.BmsCfgs;

                            Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("IncludePara") + ResourceManager.Current.GetStringResourceByKey("Successful"), ResourceManager.Current.GetStringResourceByKey("IncludePara"), 3, MessageBoxIcon.Success); ;
                        }
                    }
                    else
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("IncludePara") + ResourceManager.Current.GetStringResourceByKey("Fault"), ResourceManager.Current.GetStringResourceByKey("IncludePara"), 3, MessageBoxIcon.Warning); ;
                    }
                }
                catch (Exception)
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("IncludePara") + ResourceManager.Current.GetStringResourceByKey("Fault"), ResourceManager.Current.GetStringResourceByKey("IncludePara"), 3, MessageBoxIcon.Warning); ;
                }
            }
        }
        /// <summary>
        /// Same guards as ReadParameter, plus CheckParameter, which must pass before anything is
        /// sent. The actual write is delegated to taskManager.WriteParameter on a background task.
        /// </summary>
        private void WriteParameter()
        {
            if (BmsInstance.IsRun == RunStatusEnum.RUNNING)
            {
                if (!BmsInstance.IsPolling)
                {
                    // CheckParameter runs on the calling UI thread. A non-numeric value makes
                    // Double.Parse throw here, before any background task starts.
                    if (CheckParameter())
                    {
                        Task.Factory.StartNew(() =>
                        {
                            taskManager.StopPolling(true);
                            taskManager.WriteParameter();
                            Thread.Sleep(1000);
                            taskManager.ContinuePolling(false);
                        });
                    }
                    else
                    {
                        Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("WriteParameterError1"), ResourceManager.Current.GetStringResourceByKey("WriteParameter"), 3, MessageBoxIcon.Warning); ;
                    }
                }
                else
                {
                    Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("ReadParameterWithPolling"), ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Warning); ;
                }
            }
            else
            {
                Panuon.UI.Silver.Notice.Show(ResourceManager.Current.GetStringResourceByKey("CheckCommunicationStatu"), ResourceManager.Current.GetStringResourceByKey("ReadParameter"), 3, MessageBoxIcon.Warning); ;
            }
        }
        /// <summary>
        /// Checks every FormCfg1 row, then every FormCfg2 row. A row with CheckMethod false needs
        /// ProtectValue greater than ProtectionRecoveryValue; a row with CheckMethod true needs it
        /// smaller. For example, "3.65" over "3.40" passes when CheckMethod is false. Equal values
        /// fail in both modes, and the first failing row returns false at once.
        /// </summary>
        public bool CheckParameter()
        {
            bool Res = false;
            foreach (BMSFormConfig1 item in this.BmsInstance.FormCfg1)
            {
                if (item.CheckMethod == false)
                {
                    if (Double.Parse(item.ProtectValue) > Double.Parse(item.ProtectionRecoveryValue))
                    {
                        Res = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (Double.Parse(item.ProtectValue) < Double.Parse(item.ProtectionRecoveryValue))
                    {
                        Res = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            foreach (BMSFormConfig2 item in this.BmsInstance.FormCfg2)
            {
                if (item.CheckMethod == false)
                {
                    if (Double.Parse(item.ProtectValue) > Double.Parse(item.ProtectionRecoveryValue))
                    {
                        Res = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (Double.Parse(item.ProtectValue) < Double.Parse(item.ProtectionRecoveryValue))
                    {
                        Res = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Res becomes true only after at least one row passes, so two empty collections yield
            // false and block writing.
            return Res;
        }
        #endregion
    }
}
