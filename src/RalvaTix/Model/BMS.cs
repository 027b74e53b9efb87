/*
 * Holds the monitoring, pack, protocol and UI state for a connected battery management unit as one
 * observable object that views bind to, and defines a project-wide PACKData alias. Every setter
 * assigns its field and then raises PropertyChanged with the property name, with no equality
 * check, so bindings refresh even when the same value is written again. A few setters reach
 * outside the class: SelectPack recolours entries in Btn_Brushs, IsFFCommand changes the
 * TaskManager interval resolved from SimpleIoc, and IsRun increments CommLogHelper.ErrorNum.
 * InitPACKS rebuilds the pack list on the UI thread, then announces it through the MvvmLight
 * Messenger under the "InitPACKBtn" token.
 */
global using PACKData = RalvaTix.Interface.PACKData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Media;
using RalvaTix.Common;
using RalvaTix.Interface;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RalvaTix.Model.DMParameter;
using RalvaTix.Model.Monitoring;
using RalvaTix.Model.Setting;
using RalvaTix.ViewModel.Monitoring;
using RalvaTix.Abstract;
namespace RalvaTix.Model
{
    /// <summary>
    /// Derives from MvvmLight ObservableObject, which provides the RaisePropertyChanged calls used
    /// by every property below.
    /// </summary>
    public class BMS : ObservableObject
    {
        private bool isPolling;

        public bool IsPolling
        {
            get => isPolling; set
            {
                isPolling = value;
                RaisePropertyChanged("IsPolling");
                
            }
        }

        /// <summary>
        /// Replacing the whole collection raises a Protocols change so bindings move to the new
        /// instance; adding or removing links inside the existing instance is reported by
        /// ObservableCollection's own CollectionChanged events instead.
        /// </summary>
        private ObservableCollection<CommunicationLink> protocols = new ObservableCollection<CommunicationLink>();

        public ObservableCollection<CommunicationLink> Protocols
        {
            get => protocols;
            set
            {
                protocols = value;
                RaisePropertyChanged("Protocols");
            }
        }
        
        private bool shaking;

        public bool Shaking
        {
            get => shaking;

            set
            {
                shaking = value;
                RaisePropertyChanged("Shaking");
            }
        }

        
        private bool showHide;

        public bool ShowHide
        {
            get => showHide; set
            {
                showHide = value;
                RaisePropertyChanged("ShowHide");
            }
        }

        /// <summary>
        /// ConvertFromString returns object, so the result is cast to Color before the brush is
        /// built; the brush is created once, when the BMS instance is constructed.
        /// </summary>
        private SolidColorBrush topBackGround = new SolidColorBrush((Color)(System.Windows.Media.ColorConverter.ConvertFromString("#0076f6")));

        public SolidColorBrush TopBackGround
        {
            get
            {
                return topBackGround;
            }
            set
            {
                topBackGround = value;
                RaisePropertyChanged("TopBackGround");
            }
        }

        /// <summary>
        /// Holds the pack button labels as the strings "1" to "n", filled by InitPACKS; index i of
        /// this list corresponds to index i of Btn_Brushs.
        /// </summary>
        private ObservableCollection<string> pACKS=new ObservableCollection<string>();

        public ObservableCollection<string> PACKS
        {
            get => pACKS; set
            {
                pACKS = value; RaisePropertyChanged("PACKS");
            }
        }
        private string imageSource = "/View/LOGO.png";

        public string ImageSource
        {
            get => imageSource; set
            {
                imageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }
        /// <summary>
        /// Rebuilds the pack labels for num packs on the UI thread, because PACKS and Btn_Brushs
        /// are ObservableCollections bound to views. CheckBeginInvokeOnUI runs the lambda at once
        /// when called on the UI thread and queues it otherwise, so the caller may return before
        /// the lists are filled.
        /// </summary>
        public void InitPACKS(byte num)
        {
            if (num < 0)
            {
                num = 16;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.PACKS.Clear();
                    for (int i = 0; i < num; i++)
                    {
                        this.PACKS.Add((i + 1).ToString());
                        Btn_Brushs.Add(new SolidColorBrush((Color)(System.Windows.Media.ColorConverter.ConvertFromString("#BBDEFB"))));
                    }
                    // Sends the same PACKS instance, not a copy, so recipients registered for the
                    // "InitPACKBtn" token see any later changes to it; recipients registered
                    // without that token receive nothing.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ObservableCollection<string>>(this.PACKS, "InitPACKBtn");
                    // Sets SelectPack on the SerialConnectViewModel resolved from SimpleIoc, not
                    // the SelectPack property of this class, so no Btn_Brushs recolouring happens
                    // here.
                    SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectPack = 0;
                });

            }
            else
            {

                // Example with num = 3: PACKS is cleared and becomes "1", "2", "3", three light
                // brushes are appended to Btn_Brushs, the list is broadcast, IsInitPacks becomes
                // true and the view model's SelectPack is reset to 0.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.PACKS.Clear();
                    for (int i = 0; i < num; i++)
                    {
                        this.PACKS.Add((i + 1).ToString());
                        Btn_Brushs.Add(new SolidColorBrush((Color)(System.Windows.Media.ColorConverter.ConvertFromString("#BBDEFB"))));
                    }
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ObservableCollection<string>>(this.PACKS, "InitPACKBtn");
                    // IsInitPacks is set only after the broadcast, inside the queued lambda, so
                    // code reading it right after InitPACKS returns may still see the old value.
                    IsInitPacks = true;
                    SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectPack = 0;
                });
            }

        }

        private string currentProtocol = string.Empty;

        public string CurrentProtocol
        {
            get => currentProtocol; set
            {
                currentProtocol = value;
                RaisePropertyChanged("CurrentProtocol");
            }
        }

        private bool showInternalVersion = false;

        public bool ShowInternalVersion
        {
            get => showInternalVersion; set
            {
                showInternalVersion = value;
                RaisePropertyChanged("ShowInternalVersion");
            }
        }
        /// <summary>
        /// Raw integer start address; no range check is applied when it is set.
        /// </summary>
        private int startAdr = 0;

        public int StartAdr
        {
            get => startAdr; set
            {
                startAdr = value;

                RaisePropertyChanged("StartAdr");
            }
        }
        /// <summary>
        /// Pack count stored as a byte, so it can hold 0 to 255.
        /// </summary>
        private byte packNum = 0;

        public byte PACKNum
        {
            get => packNum; set
            {
                packNum = value;
                RaisePropertyChanged("PACKNum");

            }
        }
        /// <summary>
        /// One brush per pack button, kept parallel to PACKS; SelectPack indexes into it as pack
        /// number minus one.
        /// </summary>
        private ObservableCollection<SolidColorBrush> btn_brushs = new ObservableCollection<SolidColorBrush>();
        public ObservableCollection<SolidColorBrush> Btn_Brushs
        {
            get => btn_brushs;

            set
            {
                btn_brushs = value;
                RaisePropertyChanged("Btn_Brushs");
            }
        }

        private bool isInitPacks = false;

        public bool IsInitPacks
        {
            get => isInitPacks; set
            {
                isInitPacks = value;
                RaisePropertyChanged("IsInitPacks");

            }
        }

        private bool isConnect = false;

        public bool IsConnect
        {
            get => isConnect; set
            {
                isConnect = value;
                RaisePropertyChanged("IsConnect");

            }
        }

        /// <summary>
        /// Pack numbers here are 1-based; the default 1 maps to Btn_Brushs index 0.
        /// </summary>
        private byte selectPack = 1;

        public byte SelectPack
        {
            get => selectPack;
            set
            {
                // Recolouring happens only when brushes exist and neither the old nor the new
                // value is 255; in every case the new value is stored. Example: moving from 1 to 3
                // resets Btn_Brushs[0] to the normal brush and gives Btn_Brushs[2] the selected
                // brush.
                if (Btn_Brushs.Count > 0 && selectPack != 255 && value != 255)
                {
                    // Elements are replaced rather than their colour edited, so the
                    // ObservableCollection indexer raises a Replace notification that bound
                    // buttons pick up.
                    Btn_Brushs[selectPack - 1] = new SolidColorBrush((Color)(System.Windows.Media.ColorConverter.ConvertFromString("#BBDEFB")));
                    Btn_Brushs[value - 1] = new SolidColorBrush((Color)(System.Windows.Media.ColorConverter.ConvertFromString("#2196F3")));
                }
                selectPack = value;
                RaisePropertyChanged("SelectPack");
            }
        }
            private bool isFFCommand = false;

        public bool IsFFCommand
        {
            get => isFFCommand; set
            {
                isFFCommand = value;
                // Writing true sets the TaskManager interval to 3 and clears IsInitPacks, which
                // stays false until the non-negative branch of InitPACKS sets it again; writing
                // false only sets the interval back to 1. TaskManager must already be registered
                // in SimpleIoc.
                if (value)
                {
                    SimpleIoc.Default.GetInstance<TaskManager>().interval = 3;
                    IsInitPacks = false;
                }
                else
                {
                    SimpleIoc.Default.GetInstance<TaskManager>().interval = 1;

                }
                RaisePropertyChanged("IsFFCommand");

            }
        }
        /// <summary>
        /// Defaults to 1; stored as a byte with no range check.
        /// </summary>
        private byte adr = 1;

        public byte Adr
        {
            get => adr; set
            {
                adr = value;
                RaisePropertyChanged("Adr");

            }
        }
        private byte currentAdr;

        public byte CurrentAdr
        {
            get => currentAdr; set
            {
                currentAdr = value;
                RaisePropertyChanged("CurrentAdr");

            }
        }
        private bool isCAN = false;

        public bool IsCAN
        {
            get { return isCAN; }
            set
            {
                isCAN = value;
                RaisePropertyChanged("IsCAN");
            }
        }
        private bool is232Link;

        public bool Is232Link
        {
            get => is232Link; set
            {
                is232Link = value;
                RaisePropertyChanged("Is232Link");
            }
        }

        /// <summary>
        /// Uses the PACKData alias declared at the top of this file, so the enum comes from
        /// RalvaTix.Interface.
        /// </summary>
        private PACKData.AlarmEnum vAlarm;

        public PACKData.AlarmEnum VAlarm
        {
            get => vAlarm; set
            {
                vAlarm = value;
                RaisePropertyChanged("VAlarm");
            }
        }

        private DMParameters dmParameter = new DMParameters();

        public DMParameters DMParameter
        {
            get => dmParameter;
            set
            {
                dmParameter = value;
                RaisePropertyChanged("DMParameter");
            }
        }
        /// <summary>
        /// Creates 64 empty slots; each element stays null until assigned, and writing a single
        /// element raises no change notification, because only replacing the whole array goes
        /// through this setter.
        /// </summary>
        private BMSMonitoringData[] monitoringData = new BMSMonitoringData[64];

        public BMSMonitoringData[] MonitoringData
        {
            get => monitoringData;
            set
            {
                monitoringData = value;
                RaisePropertyChanged("MonitoringData");
            }
        }

        /// <summary>
        /// Starts with a new instance so bindings to its members have an object before any data
        /// arrives; replacing it raises CurrentMonitoringData, while changes inside the object
        /// depend on that type's own notifications.
        /// </summary>
        private BMSMonitoringData currentMonitoringData = new BMSMonitoringData();

        public BMSMonitoringData CurrentMonitoringData
        {
            get
            {
                return currentMonitoringData;
            }

            set
            {
                currentMonitoringData = value;
                RaisePropertyChanged("CurrentMonitoringData");
            }
        }


        private PACKStates packStates = new PACKStates();

        public PACKStates PackStates
        {
            get => packStates;
            set
            {
                packStates = value;
                RaisePropertyChanged("PackStates");
            }
        }
        
        

        

        /// <summary>
        /// This group of _Enable flags all default to false and are independent: setting one does
        /// not change any other and only raises its own name.
        /// </summary>
        private bool select_SOC_Enable = false;

        public bool SelectSOC_Enable
        {
            get => select_SOC_Enable; set
            {
                select_SOC_Enable = value;
                RaisePropertyChanged("SelectSOC_Enable");
            }
        }
        
        private bool all_Voltage_Enable = false;

        public bool AllVoltage_Enable
        {
            get => all_Voltage_Enable; set
            {
                all_Voltage_Enable = value;
                RaisePropertyChanged("AllVoltage_Enable");
            }
        }
        
        private bool select_Current_Enable = false;

        public bool SelectCurrent_Enable
        {
            get => select_Current_Enable; set
            {
                select_Current_Enable = value;
                RaisePropertyChanged("SelectCurrent_Enable");

            }
        }
        
        private bool select_SOH_Enable = false;

        public bool SelectSOH_Enable
        {
            get => select_SOH_Enable; set
            {
                select_SOH_Enable = value;
                RaisePropertyChanged("SelectSOH_Enable");

            }
        }
        private bool fullCapacity_Enable = false;

        public bool FullCapacity_Enable
        {
            get => fullCapacity_Enable; set
            {
                fullCapacity_Enable = value;
                RaisePropertyChanged("FullCapacity_Enable");

            }
        }
        private bool remainingCapacity_Enable = false;

        public bool RemainingCapacity_Enable
        {
            get => remainingCapacity_Enable; set
            {
                remainingCapacity_Enable = value;
                RaisePropertyChanged("RemainingCapacity_Enable");
            }
        }
        private bool totalDischargeCapacity_Enable = false;

        public bool TotalDischargeCapacity_Enable
        {
            get => totalDischargeCapacity_Enable; set
            {
                totalDischargeCapacity_Enable = value;
                RaisePropertyChanged("TotalDischargeCapacity_Enable");
            }
        }
        /// <summary>
        /// Independent flag defaulting to false, with no side effects beyond its own notification.
        /// </summary>
        private bool isTN = false;

        public bool IsTN
        {
            get => isTN; set
            {
                isTN = value;
                RaisePropertyChanged("IsTN");
            }
        }
        private bool loadCurrent_Enable = false;

        public bool LoadCurrent_Enable
        {
            get => loadCurrent_Enable; set
            {
                loadCurrent_Enable = value;
                RaisePropertyChanged("LoadCurrent_Enable");
            }
        }

        private bool cycles_Enable = false;

        public bool Cycles_Enable
        {
            get => cycles_Enable; set
            {
                cycles_Enable = value;
                RaisePropertyChanged("Cycles_Enable");
            }
        }

        private bool independentVoltage_Enable = false;

        public bool IndependentVoltage_Enable
        {
            get => independentVoltage_Enable; set
            {
                independentVoltage_Enable = value;
                RaisePropertyChanged("IndependentVoltage_Enable");
            }
        }

        private bool independentCurrent_Enable = false;

        public bool IndependentCurrent_Enable
        {
            get => independentCurrent_Enable; set
            {
                independentCurrent_Enable = value;
                RaisePropertyChanged("IndependentCurrent_Enable");
            }
        }

        private bool allFullCapacity_Enable = false;

        public bool AllFullCapacity_Enable
        {
            get => allFullCapacity_Enable; set
            {
                allFullCapacity_Enable = value;
                RaisePropertyChanged("AllFullCapacity_Enable");
            }
        }

        private bool allRemainCapacity_Enable = false;

        public bool AllRemainCapacity_Enable
        {
            get => allRemainCapacity_Enable; set
            {
                allRemainCapacity_Enable = value;
                RaisePropertyChanged("AllRemainCapacity_Enable");
            }
        }

        private bool totalKWH_Enable = false;

        public bool TotalKWH_Enable
        {
            get => totalKWH_Enable; set
            {
                totalKWH_Enable = value;
                RaisePropertyChanged("TotalKWH_Enable");
            }
        }

        private bool totalAH_Enable = false;

        public bool TotalAH_Enable
        {
            get => totalAH_Enable; set
            {
                totalAH_Enable = value;
                RaisePropertyChanged("TotalAH_Enable");
            }
        }
        private bool systemLock_Enable = false;

        public bool SystemLock_Enable
        {
            get => systemLock_Enable; set
            {
                systemLock_Enable = value;
                RaisePropertyChanged("SystemLock_Enable");
            }
        }
        /// <summary>
        /// Page visibility flags: SwitchPage and the export, parallel, history, system setting,
        /// parameter setting and time setting flags default to true, while ShowProtocolSetting and
        /// ShowAlarmRec default to false.
        /// </summary>
        private bool switchPage = true;
        public bool SwitchPage { get => switchPage; set { switchPage = value; RaisePropertyChanged("SwitchPage"); } }
        private bool showExportPage = true;
        public bool ShowExportPage { get => showExportPage; set { showExportPage = value; RaisePropertyChanged("ShowExportPage"); } }
        

        private bool showParallerPage = true;

        public bool ShowParallerPage
        {
            get => showParallerPage; set
            {
                showParallerPage = value;
                RaisePropertyChanged("ShowParallerPage");


            }
        }

        private bool showHistoryPage = true;
        public bool ShowHistoryPage { get => showHistoryPage; set { showHistoryPage = value; RaisePropertyChanged("ShowHistoryPage"); } }

        private bool showSysSettingPage = true;
        public bool ShowSysSettingPage { get => showSysSettingPage; set { showSysSettingPage = value; RaisePropertyChanged("ShowSysSettingPage"); } }

        private bool showParaSettingPage = true;

        public bool ShowParaSettingPage
        {
            get => showParaSettingPage; set
            {
                showParaSettingPage = value;
                RaisePropertyChanged("ShowParaSettingPage");
            }
        }

        private bool showTimeSetting = true;

        public bool ShowTimeSetting
        {
            get => showTimeSetting; set
            {
                showTimeSetting = value;
                RaisePropertyChanged("ShowTimeSetting");
            }
        }
        /// <summary>
        /// Defaults to false, unlike most of the page flags above.
        /// </summary>
        private bool showProtocolSetting = false;

        public bool ShowProtocolSetting
        {
            get => showProtocolSetting; set
            {
                showProtocolSetting = value;
                RaisePropertyChanged("ShowProtocolSetting");
            }
        }

        /// <summary>
        /// Defaults to false, unlike most of the page flags above.
        /// </summary>
        private bool showAlarmRec = false;

        public bool ShowAlarmRec
        {
            get => showAlarmRec; set
            {
                showAlarmRec = value;
                RaisePropertyChanged("ShowAlarmRec");
            }
        }

        private RunStatusEnum isRun;

        public RunStatusEnum IsRun
        {
            get => isRun; set
            {
                isRun = value;
                // The error counter grows on every assignment of Fail, including repeated
                // assignments while the value is already Fail, because the old value is not
                // compared.
                if (value == RunStatusEnum.Fail)
                {
                    CommLogHelper.ErrorNum++;
                }
                RaisePropertyChanged("IsRun");
            }
        }

        private RoleEnum currentRole;

        public RoleEnum CurrentRole
        {
            get => currentRole; set
            {
                currentRole = value;
                RaisePropertyChanged("CurrentRole");
            }
        }

        private string password = string.Empty;

        public string Password
        {
            get => password; set
            {
                password = value; RaisePropertyChanged("Password");
            }
        }
        
        /// <summary>
        /// 64 slots that stay null until filled; changing an element raises nothing, so views
        /// refresh only when the whole array is replaced.
        /// </summary>
        private string[] malfunctionState = new string[64];

        public string[] MalfunctionState
        {
            get => malfunctionState;
            set
            {
                malfunctionState = value;
                RaisePropertyChanged("MalfunctionState");
            }
        }

        /// <summary>
        /// Read from ResourceManager.Current once, when BMS is constructed, so the text stays in
        /// the language active at that time until the property is set again.
        /// </summary>
        private string currentMalfunctionState = ResourceManager.Current.GetStringResourceByKey("None");

        public string CurrentMalfunctionState
        {
            get => currentMalfunctionState;
            set
            {
                currentMalfunctionState = value;
                RaisePropertyChanged("CurrentMalfunctionState");
            }
        }
        
        /// <summary>
        /// Same layout as MalfunctionState: 64 slots, null until set, with notification only when
        /// the whole array is replaced.
        /// </summary>
        private string[] protectionState = new string[64];

        public string[] ProtectionState
        {
            get => protectionState;
            set
            {
                protectionState = value;
                RaisePropertyChanged("ProtectionState");
            }
        }


        /// <summary>
        /// Initial text resolved once at construction, like CurrentMalfunctionState.
        /// </summary>
        private string currentProtectionState = ResourceManager.Current.GetStringResourceByKey("None");

        public string CurrentProtectionState
        {
            get => currentProtectionState;
            set
            {
                currentProtectionState = value;
                RaisePropertyChanged("CurrentProtectionState");
            }
        }
        

        /// <summary>
        /// 64 slots, null until set; element writes do not notify.
        /// </summary>
        private string[] warnningState = new string[64];

        public string[] WarnningState
        {
            get => warnningState;
            set
            {
                warnningState = value;
                RaisePropertyChanged("WarnningState");
            }
        }

        /// <summary>
        /// Initial text resolved once at construction, like CurrentMalfunctionState.
        /// </summary>
        private string currentWarnningState = ResourceManager.Current.GetStringResourceByKey("None");

        public string CurrentWarnningState
        {
            get => currentWarnningState;
            set
            {
                currentWarnningState = value;
                RaisePropertyChanged("CurrentWarnningState");
            }
        }
        
        private ObservableCollection<BMSFormConfig1> formCfg1 = new ObservableCollection<BMSFormConfig1>();

        public ObservableCollection<BMSFormConfig1> FormCfg1
        {
            get => formCfg1;
            set
            {
                formCfg1 = value;
                RaisePropertyChanged("FormCfg1");
            }
        }
        private ObservableCollection<BMSFormConfig2> formCfg2 = new ObservableCollection<BMSFormConfig2>();

        public ObservableCollection<BMSFormConfig2> FormCfg2
        {
            get => formCfg2;
            set
            {
                formCfg2 = value;
                RaisePropertyChanged("FormCfg2");
            }
        }
        /// <summary>
        /// Replacing the collection raises BmsCfgs; items added to the existing collection are
        /// reported through its CollectionChanged event.
        /// </summary>
        private ObservableCollection<BMSSettingPack> bmsCfgs = new ObservableCollection<BMSSettingPack>();

        public ObservableCollection<BMSSettingPack> BmsCfgs
        {
            get => bmsCfgs;
            set
            {
                bmsCfgs = value;
                RaisePropertyChanged("BmsCfgs");
                
            }
        }
        private ObservableCollection<SystemSettingPack> systemCfgs = new ObservableCollection<SystemSettingPack>();

        public ObservableCollection<SystemSettingPack> SystemCfgs
        {
            get => systemCfgs;
            set
            {
                systemCfgs = value;
                RaisePropertyChanged("SystemCfgs");

            }
        }
        /// <summary>
        /// Version and MCU info strings start empty and are shown as given, without parsing.
        /// </summary>
        private string softwareVersion = string.Empty;

        public string SoftWareVersion
        {
            get => softwareVersion; set
            {
                softwareVersion = value;
                RaisePropertyChanged("SoftWareVersion");
            }
        }

        private string pacesoftwareVersion = string.Empty;

        public string PACESoftWareVersion
        {
            get => pacesoftwareVersion; set
            {
                pacesoftwareVersion = value;
                RaisePropertyChanged("PACESoftWareVersion");
            }
        }
        private string hardwareVersion = string.Empty;

        public string HardwareVersion
        {
            get => hardwareVersion; set
            {
                hardwareVersion = value;
                RaisePropertyChanged("HardwareVersion");

            }
        }
        private string mcuFreqClockType = string.Empty;

        public string MCUFreqClockType
        {
            get => mcuFreqClockType; set
            {
                mcuFreqClockType = value;
                RaisePropertyChanged("MCUFreqClockType");
            }
        }
        private string abnormalStatusOfMCU = string.Empty;

        public string AbnormalStatusOfMCU
        {
            get => abnormalStatusOfMCU; set
            {
                abnormalStatusOfMCU = value;
                RaisePropertyChanged("AbnormalStatusOfMCU");
            }
        }
        private string internalMCUOperatingTime = string.Empty;

        public string InternalMCUOperatingTime
        {
            get => internalMCUOperatingTime; set
            {
                internalMCUOperatingTime = value;
                RaisePropertyChanged("InternalMCUOperatingTime");
            }
        }
        private string bmsInfo = string.Empty;

        public string BMSInfo
        {
            get => bmsInfo; set
            {
                bmsInfo = value;
                RaisePropertyChanged("BMSInfo");
            }
        }
        private string packInfo = string.Empty;

        public string PACKInfo
        {
            get => packInfo; set
            {
                packInfo = value;
                RaisePropertyChanged("PACKInfo");
            }
        }
        /// <summary>
        /// SinglePackDatas and BoardData use the same item type but are separate collections;
        /// filling one does not affect the other.
        /// </summary>
        private ObservableCollection<SinglePackData> singlePackDatas = new ObservableCollection<SinglePackData>();

        public ObservableCollection<SinglePackData> SinglePackDatas
        {
            get => singlePackDatas; set
            {
                singlePackDatas = value;
                RaisePropertyChanged("SinglePackDatas");
            }
        }

        private ObservableCollection<SinglePackData> boardData = new ObservableCollection<SinglePackData>();

        public ObservableCollection<SinglePackData> BoardData
        {
            get => boardData; set
            {
                boardData = value;
                RaisePropertyChanged("BoardData");
            }
        }
        private bool parallerMonitoringEnable = false;

        public bool ParallerMonitoringEnable
        {
            get => parallerMonitoringEnable; set
            {
                parallerMonitoringEnable = value;
                RaisePropertyChanged("ParallerMonitoringEnable");
            }
        }

        private bool write2DBEnable = false;

        public bool Write2DBEnable
        {
            get => write2DBEnable; set
            {
                write2DBEnable = value;
                RaisePropertyChanged("Write2DBEnable");
            }
        }
        /// <summary>
        /// Plain public field, not a property, so changes raise no PropertyChanged and bindings to
        /// it do not update.
        /// </summary>
        public bool isGenedSaveRecordsCloumn = false;


        private string bmsTime = "yyyy-MM-dd HH:mm:ss";

        public string BMSTime
        {
            get => bmsTime; set
            {
                bmsTime = value;
                RaisePropertyChanged("BMSTime");
            }
        }
        

        private bool isReadBoardRecords = false;

        public bool IsReadBoardRecords
        {
            get => isReadBoardRecords; set
            {
                isReadBoardRecords = value;
                RaisePropertyChanged("IsReadBoardRecords");
            }
        }

        private bool isPauseReadRecords = false;

        public bool IsPauseReadRecords
        {
            get => isPauseReadRecords; set
            {
                isPauseReadRecords = value;
                RaisePropertyChanged("IsPauseReadRecords");
            }
        }
        /// <summary>
        /// Replacing the collection raises DataTables; tables added to the existing collection are
        /// reported through its CollectionChanged event.
        /// </summary>
        private ObservableCollection<DataTable> dataTables = new ObservableCollection<DataTable>();

        public ObservableCollection<DataTable> DataTables
        {
            get => dataTables; set
            {
                dataTables = value;
                RaisePropertyChanged("DataTables");
            }
        }

        private string readStatu = "";

        public string ReadStatu
        {
            get => readStatu; set
            {
                readStatu = value;
                RaisePropertyChanged("ReadStatu");
            }
        }

        /// <summary>
        /// Starts with a new instance, so readers never see null unless null is assigned.
        /// </summary>
        private InverterProtocolSetting protocolSetting = new InverterProtocolSetting();

        public InverterProtocolSetting ProtocolSetting
        {
            get => protocolSetting; set
            {
                protocolSetting = value;
                RaisePropertyChanged("ProtocolSetting");
            }
        }

        /// <summary>
        /// Fixed list of 15 CAN protocol names built at construction; the setter can swap in a
        /// different list.
        /// </summary>
        private ObservableCollection<string> canProtocols = new ObservableCollection<string>()
        {
            "PACE_CAN",
            "PYLON_CAN",
            "GROWATT_CAN",
            "VICTRON_CAN",
            "SE_CAN",
            "LUXPOWERTEK_CAN",
            "SRD_CAN",
            "SMA_CAN",
            "GOODWE_CAN",
            "STUDER_CAN",
            "SHOUHANG_CAN",
            "PV_CAN",
            "JINLANG_CAN",
            "SOFAR_CAN",
            "SENERGYINV_CAN"
        };

        public ObservableCollection<string> CanProtocols
        {
            get => canProtocols;
            set
            {
                canProtocols = value;
                RaisePropertyChanged("CanProtocols");
            }
        }
        /// <summary>
        /// Fixed list of 10 RS485 protocol names, replaceable through RS485Protocols.
        /// </summary>
        private ObservableCollection<string> _485Protocols = new ObservableCollection<string>()
        {
            "PACE_MODBUS_485",
            "PYLON_485",
            "GROWATT_485",
            "VOLTRON_485",
            "SE_485",
            "PHOCOS_485",
            "LUXPOWER_485",
            "SOLAR_485",
            "LITHIUM_485",
            "EP_485"
        };

        public ObservableCollection<string> RS485Protocols
        {
            get => _485Protocols;
            set
            {
                _485Protocols = value;
                RaisePropertyChanged("RS485Protocols");
            }
        }
        /// <summary>
        /// Two mode labels, automatic and manual; as a List rather than an ObservableCollection,
        /// adding items raises nothing, and only replacing the list notifies.
        /// </summary>
        private List<string> mode = new List<string>()
        {
            "自动",
            "手动"
        };

        public List<string> Mode
        {
            get => mode;
            set
            {
                mode = value;
                RaisePropertyChanged("Mode");
            }
        }
        /// <summary>
        /// Counts and lists for CAN and RS485 protocol items; each number and its list are set
        /// separately, and neither setter keeps them in step.
        /// </summary>
        private byte _CANProtocolNumber=0;
        public byte CANProtocolNumber { get => _CANProtocolNumber; set { _CANProtocolNumber = value; RaisePropertyChanged("CANProtocolNumber"); } }
        private ObservableCollection<ProtocolItem> _CANProtocolList = new ObservableCollection<ProtocolItem>();

        public ObservableCollection<ProtocolItem> CANProtocolList
        {
            get { return _CANProtocolList; }
            set { _CANProtocolList = value; RaisePropertyChanged("CANProtocolList"); }
        }
        private byte _RS485ProtocolNumber=0;
        public byte RS485ProtocolNumber { get => _RS485ProtocolNumber; set { _RS485ProtocolNumber = value; RaisePropertyChanged("RS485ProtocolNumber"); } }
        private ObservableCollection<ProtocolItem> _RS485ProtocolList = new ObservableCollection<ProtocolItem>();

        public ObservableCollection<ProtocolItem> RS485ProtocolList 
        {
            get { return _RS485ProtocolList; }
            set { _RS485ProtocolList = value; RaisePropertyChanged("RS485ProtocolList"); }
        }

        /// <summary>
        /// Result display flags, all default false; each setter changes only its own flag, so
        /// showing one does not clear the others.
        /// </summary>
        private bool showExecuting = false;
        public bool ShowExecuting { get => showExecuting; set { showExecuting = value; RaisePropertyChanged("ShowExecuting"); } }
        private bool showSignalTest = false;
        public bool ShowSignalTest { get => showSignalTest; set { showSignalTest = value; RaisePropertyChanged("ShowSignalTest"); } }
        private bool showErr = false;
        public bool ShowErr { get => showErr; set { showErr = value; RaisePropertyChanged("ShowErr"); } }
        private bool showSuccess = false;
        public bool ShowSuccess { get => showSuccess; set { showSuccess = value; RaisePropertyChanged("ShowSuccess"); } }
        private bool showUnSup = false;
        public bool ShowUnSup { get => showUnSup; set { showUnSup = value; RaisePropertyChanged("ShowUnSup"); } }
    }

    

}
