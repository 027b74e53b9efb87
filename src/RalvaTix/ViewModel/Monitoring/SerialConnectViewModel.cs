using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;

namespace RalvaTix.ViewModel.Monitoring
{
    /// <summary>
    /// The connection panel: serial port and baud rate (or CAN channel and CAN baud-rate index),
    /// connect and close, the pack buttons and the pack polling switch. Connecting opens the
    /// selected protocol's link and starts the TaskManager's send, receive, polling and watchdog
    /// tasks; closing stops them and closes the link.
    /// </summary>
    public class SerialConnectViewModel : ViewModelBase
    {
        private readonly BMS bmsInstance;
        private readonly ConfigManager configManager;
        private readonly TaskManager taskManager;

        public SerialConnectViewModel(BMS bms, ConfigManager config, TaskManager task)
        {
            bmsInstance = bms;
            configManager = config;
            taskManager = task;
            SerialPortNames = new List<string>(SerialPort.GetPortNames());
            ConnectCommand = new RelayCommand(ConnectHandler);
            CloseCommand = new RelayCommand(CloseHandler);
            // The port list is read again whenever the port drop-down gains focus.
            Messenger.Default.Register<object>(this, "UpdateSerialPortNames", o => SerialPortNames = new List<string>(SerialPort.GetPortNames()));
            // BMS.InitPACKS hands on the pack labels the pack buttons show.
            Messenger.Default.Register<ObservableCollection<string>>(this, "InitPACKBtn", packs => Packs = packs);
        }

        private List<string> serialPortNames = new List<string>();
        public List<string> SerialPortNames
        {
            get => serialPortNames;
            set { serialPortNames = value; RaisePropertyChanged(nameof(SerialPortNames)); }
        }

        private int selectSerialPort;
        public int SelectSerialPort
        {
            get => selectSerialPort;
            set { selectSerialPort = value; RaisePropertyChanged(nameof(SelectSerialPort)); }
        }

        /// <summary>
        /// Serial links' baud rate; the link bases start at 9600.
        /// </summary>
        public List<int> BaudRates { get; } = new List<int> { 9600, 19200, 38400, 57600, 115200 };

        private int baudRate = 9600;
        public int BaudRate
        {
            get => baudRate;
            set { baudRate = value; RaisePropertyChanged(nameof(BaudRate)); }
        }

        public List<string> CANNames { get; } = new List<string> { "CAN1", "CAN2" };

        /// <summary>
        /// CAN bus rates in the order of ECAN.GetInitConfig's baud-rate index.
        /// </summary>
        public List<string> CANBaudRates { get; } = new List<string> { "20Kbps", "50Kbps", "100Kbps", "125Kbps", "200Kbps", "250Kbps", "400Kbps", "500Kbps", "666Kbps", "800Kbps", "1000Kbps" };

        private int selectCANBaudRate = 5;
        public int SelectCANBaudRate
        {
            get => selectCANBaudRate;
            set { selectCANBaudRate = value; RaisePropertyChanged(nameof(SelectCANBaudRate)); }
        }

        private ObservableCollection<string> packs = new ObservableCollection<string>();
        public ObservableCollection<string> Packs
        {
            get => packs;
            set { packs = value; RaisePropertyChanged(nameof(Packs)); }
        }

        /// <summary>
        /// Zero-based index of the selected pack button; BMS.SelectPack is one-based.
        /// </summary>
        private int selectPack;
        public int SelectPack
        {
            get => selectPack;
            set
            {
                selectPack = value;
                if (value >= 0)
                    bmsInstance.SelectPack = (byte)(value + 1);
                RaisePropertyChanged(nameof(SelectPack));
            }
        }

        /// <summary>
        /// Board address as text; it becomes BMS.Adr, the address every command is sent to.
        /// </summary>
        private string selectAdr = "1";
        public string SelectAdr
        {
            get => selectAdr;
            set
            {
                selectAdr = value;
                if (byte.TryParse(value, out byte adr))
                    bmsInstance.Adr = adr;
                RaisePropertyChanged(nameof(SelectAdr));
            }
        }

        /// <summary>
        /// Cycling through the packs (TaskManager's "PollingCtrl"); parameter reads wait while it runs.
        /// </summary>
        public bool IsPolling
        {
            get => bmsInstance.IsPolling;
            set
            {
                bmsInstance.IsPolling = value;
                Messenger.Default.Send(value, "PollingCtrl");
                RaisePropertyChanged(nameof(IsPolling));
            }
        }

        public RelayCommand ConnectCommand { get; }
        public RelayCommand CloseCommand { get; }

        private void ConnectHandler()
        {
            if (bmsInstance.IsConnect)
                return;
            CommunicationLink link = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
            int result;
            if (link.LinkType == CommunicationLinkType.CAN)
            {
                result = link.Connect(CANNames.IndexOf(configManager.SysConfig.CANName), SelectCANBaudRate);
            }
            else
            {
                if (SelectSerialPort < 0 || SelectSerialPort >= SerialPortNames.Count)
                    result = -1;
                else
                {
                    configManager.SysConfig.SerialName = SerialPortNames[SelectSerialPort];
                    result = link.Connect(configManager.SysConfig.SerialName, BaudRate);
                }
            }
            if (result != 0)
            {
                Notice.Show(ResourceManager.Current.GetStringResourceByKey("MO_OpenSerial") + " " + ResourceManager.Current.GetStringResourceByKey("Fault"), ResourceManager.Current.GetStringResourceByKey("MO_OpenSerial"), 3, MessageBoxIcon.Warning);
                return;
            }
            configManager.Save(false);
            bmsInstance.IsConnect = true;
            taskManager.StartSendTask();
            taskManager.StartAnalyseData();
            switch (link.LinkType)
            {
                case CommunicationLinkType.CAN:
                    taskManager.StartCANPolling();
                    break;
                case CommunicationLinkType.Modbus:
                    taskManager.ModbusStartPolling();
                    break;
                default:
                    taskManager.StartPolling();
                    break;
            }
            taskManager.StartCheckCommunicationStatu();
            Notice.Show(ResourceManager.Current.GetStringResourceByKey("MO_OpenSerial") + " " + ResourceManager.Current.GetStringResourceByKey("Successful"), ResourceManager.Current.GetStringResourceByKey("MO_OpenSerial"), 3, MessageBoxIcon.Success);
        }

        /// <summary>
        /// Stops pack polling and the TaskManager's loops, then closes the link.
        /// </summary>
        public void CloseHandler()
        {
            if (!bmsInstance.IsConnect)
                return;
            if (IsPolling)
                IsPolling = false;
            taskManager.PollingControl = false;
            taskManager.IsRun = false;
            taskManager.InitTask();
            ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).DisConnect();
            bmsInstance.IsConnect = false;
        }
    }
}
