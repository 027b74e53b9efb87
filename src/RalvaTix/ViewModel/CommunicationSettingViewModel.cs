/*
 * Backs the settings page by exposing link type, protocol, language and theme as bindable indices.
 * Their setters write the shared ConfigManager, save it and push display changes into the shared
 * BMS model. The constructor replays saved configuration in a fixed order: link first, so
 * SelectedProtocalName names a protocol of the right link type, then the protocol index, then the
 * language. UpdateProtocalName reads a protocol index against the enum of whatever link the
 * current protocol name resolves to, so paths that change link type set that name first. Language
 * changes swap the resource dictionary and rebuild localized lists and headers held by BMS.
 */
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Model;
using RalvaTix.Model.Monitoring;
using RalvaTix.Protocals;
using RalvaTix.ViewModel.Monitoring;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Assets;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using RalvaTix.View.Monitoring;
using GalaSoft.MvvmLight.Messaging;

namespace RalvaTix.ViewModel
{
    public class CommunicationSettingViewModel : ViewModelBase
    {
        #region Init

        /// <summary>
        /// Protocol descriptions for the current link type; SwitchCommunicationLink replaces the
        /// whole collection, and the setter notifies so bindings pick up the new instance.
        /// </summary>
        private ObservableCollection<string> protocalTypes = new ObservableCollection<string>();

        public ObservableCollection<string> ProtocalTypes
        {
            get { return protocalTypes; }
            set
            {
                protocalTypes = value;
                RaisePropertyChanged(nameof(ProtocalTypes));
            }
        }

        /// <summary>
        /// Display names in the same order as links, so one language index selects both: 0 is
        /// Chinese and 1 is English.
        /// </summary>
        private ObservableCollection<string> languageTypes = new ObservableCollection<string>() { "中文", "English" };

        /// <summary>
        /// Resource dictionary per language; SelectLanguage and InitLanguageUI2Config index this
        /// list directly, so only 0 and 1 are usable and a larger index throws.
        /// </summary>
        private ObservableCollection<LanguageLink> links = new ObservableCollection<LanguageLink>()
        {
            new LanguageLink("中文",new System.Uri("Assets/Language/LanguageResource.ZH_CN.xaml", System.UriKind.Relative)),
            new LanguageLink("English",new System.Uri("Assets/Language/LanguageResource.EN_US.xaml", System.UriKind.Relative)),
        };

        public ObservableCollection<string> LanguageTypes
        {
            get { return languageTypes; }
            set
            {
                languageTypes = value;
                RaisePropertyChanged(nameof(LanguageTypes));
            }
        }

        private int selectProtocal;

        public int SelectProtocal
        {
            get
            {
                return selectProtocal;
            }
            set
            {
                selectProtocal = value;
                RaisePropertyChanged(nameof(SelectProtocal));
                // A negative index such as -1, which a WPF selector reports when nothing is
                // chosen, is stored and notified but leaves configuration and protocol untouched.
                if (value >= 0)
                {
                    // The protocol index is saved, then UpdateProtocalName maps it to a name within
                    // the current link's enum, so UpdateSettingParameters builds the new protocol's tables.
                    ConfigManager.SysConfig.Protocal = value;
                    ConfigManager.Save(false);
                    UpdateProtocalName(value);
                    ConfigManager.UpdateSettingParameters();
                    BMSInstance.InitPACKS(BMSInstance.PACKNum);
                    Panuon.UI.Silver.Notice.Show(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("SwitchProtocalSuccessful"), RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("SoftwareSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Success);
                }
            }
        }
        private int selectLanguage;
        public int SelectLanguage
        {
            get
            {
                return selectLanguage;
            }
            set
            {
                selectLanguage = value;
                RaisePropertyChanged(nameof(SelectLanguage));
                if (value >= 0)
                {
                    ConfigManager.SysConfig.Language = value;
                    // Set before any string lookup below, so those lookups read from the newly
                    // selected language dictionary.
                    ResourceManager.Current.LanguageSource = links[selectLanguage].Link;
                    string resourceString = ResourceManager.Current.GetStringResourceByKey("MO_TemperatureTitle");
                    //监控界面属性通知

                    BMSInstance.IsConnect = BMSInstance.IsConnect;
                    // Like the IsConnect line, these self-assignments change no value; they pass
                    // each flag back through its setter, which has an effect only if that setter
                    // notifies without comparing old and new values.
                    BMSInstance.IsRun = BMSInstance.IsRun;
                    BMSInstance.IsReadBoardRecords = BMSInstance.IsReadBoardRecords;
                    BMSInstance.IsPauseReadRecords = BMSInstance.IsPauseReadRecords;
                    // The object payload is empty; only the "UptBoardColumn" token identifies the
                    // message to its registered recipients.
                    Messenger.Default.Send<object>(new object(), "UptBoardColumn");
                    taskManager.IsRun = taskManager.IsRun;
                    // SelectPack is used as a 1-based number, so pack 1 writes element 0. Only the
                    // selected pack's three states are reset to the localized "None"; other packs
                    // keep their current text.
                    BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("None");
                    BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("None");
                    BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("None");
                    BMSInstance.CurrentRole = BMSInstance.CurrentRole;
                    //ReadStatu
                    BMSInstance.ReadStatu = string.Empty;
                    //Mode
                    BMSInstance.Mode = value == 0 ? new List<string>() { "自动", "手动" } : new List<string>() { "Auto", "Manual" };

                    //解决电池组页面数据更新之后切换语言报错的问题
                    BMSInstance.CurrentMonitoringData.Temperatures = new ObservableCollection<TemperatureInfo>()
                    {
                        new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"1",0),
                        new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"2",0),
                        new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"3",0),
                        new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"4",0),
                        new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),0),
                        new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),0)
                    };

                    // Persists the Language index written to SysConfig above, after all localized
                    // state has been rebuilt.
                    ConfigManager.Save(false);
                    ConfigManager.UpdateSettingParameters();
                    Panuon.UI.Silver.Notice.Show(RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("SwitchLanguageSuccessful"), RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("SystemSetting"), 3, Panuon.UI.Silver.MessageBoxIcon.Success);
                }
            }
        }
        /// <summary>
        /// Backing field for IsCAN; InitLinkUI2Config writes it during construction without raising
        /// notification.
        /// </summary>
        private bool isCAN;
        /// <summary>
        /// Not restored from configuration; it starts at 0 and changes only through the SelectLink
        /// setter.
        /// </summary>
        private int selectLink = 0;
        private int selectTheme = 0;

        public ConfigManager ConfigManager
        {
            get { return configManager; }
            set
            {
                configManager = value;
                RaisePropertyChanged(nameof(ConfigManager));
            }
        }



        private ConfigManager configManager;

        private BMS bmsInstance;

        public BMS BMSInstance
        {
            get { return bmsInstance; }
            set
            {
                bmsInstance = value;
                RaisePropertyChanged(nameof(BMSInstance));
            }
        }

        private SerialConnectViewModel serialConnectViewModel;
        /// <summary>
        /// Shared with the task runner; both language methods reassign its IsRun to itself, so it
        /// has to be set before InitLanguageUI2Config runs or that call throws on null.
        /// </summary>
        public TaskManager taskManager = null;

        public SerialConnectViewModel SerialConnectViewModelIns
        {
            get { return serialConnectViewModel; }
            set
            {
                serialConnectViewModel = value;
                RaisePropertyChanged(nameof(SerialConnectViewModelIns));
            }
        }

        /// <summary>
        /// Order matters: taskManager, BMSInstance and ConfigManager are assigned first because the
        /// Init calls dereference all three. InitLinkUI2Config then sets the protocol name for the
        /// saved link type, so InitProtocalUI2Config resolves the saved index inside that link's
        /// enum. Language is applied before the temperature headers are built, so they use the
        /// saved language's strings.
        /// </summary>
        public CommunicationSettingViewModel(BMS bms, ConfigManager configManager, TaskManager task)
        {
            taskManager = task;

            BMSInstance = bms;
            ConfigManager = configManager;
            // Taken from the SimpleIoc container, which by default hands out one shared instance.
            SerialConnectViewModelIns = SimpleIoc.Default.GetInstance<SerialConnectViewModel>();
            // The saved port is restored only if it still appears in the current port list;
            // otherwise the serial selection is left as it was.
            if (SerialConnectViewModelIns.SerialPortNames.Contains(ConfigManager.SysConfig.SerialName))
            {
                SerialConnectViewModelIns.SelectSerialPort = SerialConnectViewModelIns.SerialPortNames.IndexOf(ConfigManager.SysConfig.SerialName);
            }
            // Goes through the SelectTheme setter, so construction also applies the header brush
            // and saves the configuration.
            SelectTheme = (int)ConfigManager.SysConfig.Theme;
            InitLinkUI2Config(configManager.SysConfig.IsCAN);
            InitProtocalUI2Config(configManager.SysConfig.Protocal);
            InitLanguageUI2Config(ConfigManager.SysConfig.Language);
            ConfigManager.UpdateSettingParameters();
            BMSInstance.CurrentMonitoringData.Temperatures = new ObservableCollection<TemperatureInfo>()
            {
                new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"1",0),
                new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"2",0),
                new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"3",0),
                new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("TemperatureHeader")+"4",0),
                new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("MOSTemperatureHeader"),0),
                new TemperatureInfo(ResourceManager.Current.GetStringResourceByKey("ENVTemperatureHeader"),0)
            };
        }
        #endregion

        #region 初始化按配置项

        /// <summary>
        /// Startup-only link setup that makes the same name, address and Is232Link choices as the
        /// IsCAN setter. It writes the field without notification and neither resets the protocol
        /// index nor saves. For false the name becomes HS_PACE_232_BP_V16 with address 1; for true,
        /// PACE_CAN_TY with address 0.
        /// </summary>
        public void InitLinkUI2Config(bool value)
        {

            if (!value)
            {
                configManager.SelectedProtocalName = "HS_PACE_232_BP_V16";
                BMSInstance.Adr = 1;
                BMSInstance.Is232Link = true;
            }
            else
            {
                configManager.SelectedProtocalName = "PACE_CAN_TY";
                BMSInstance.Adr = 0;
                BMSInstance.Is232Link = false;
            }
            isCAN = value;
            BMSInstance.IsCAN = value;
        }
        #endregion

        #region 通讯方式切换

        public bool IsCAN
        {
            get
            {
                return isCAN;
            }

            set
            {
                // Raises the busy flag for about one second on a separate task that is not
                // awaited, so its timing is independent of the switch below.
                Task.Factory.StartNew(() =>
                {
                    BMSInstance.ShowExecuting = true;
                    System.Threading.Thread.Sleep(1000);
                    BMSInstance.ShowExecuting = false;
                });
                isCAN = value;
                BMSInstance.IsCAN = value;
                if (!value)
                {
                    configManager.SelectedProtocalName = "HS_PACE_232_BP_V16";
                    BMSInstance.Adr = 1;
                    BMSInstance.Is232Link = true;
                }
                else
                {
                    configManager.SelectedProtocalName = "PACE_CAN_TY";
                    BMSInstance.Adr = 0;
                    BMSInstance.Is232Link = false;
                }
                // Switching link resets the stored protocol index to 0, since the previous index
                // was read against the other link's enum.
                ConfigManager.SysConfig.IsCAN = value;
                ConfigManager.SysConfig.Protocal = 0;
                ConfigManager.Save(false);
                // Runs with the link's default name, before UpdateProtocalName(0) replaces it with
                // the member valued 0 in the new link's enum.
                ConfigManager.UpdateSettingParameters();
                UpdateProtocalName(0);
                // Notified last, once configuration and protocol name have both been updated.
                RaisePropertyChanged(nameof(IsCAN));
            }
        }


        #region 读取配置项参数

        /// <summary>
        /// Startup counterpart of the SelectLanguage setter. It writes the field directly, so it
        /// skips the save, the success notice and the Mode and ReadStatu updates; the constructor
        /// rebuilds the temperature headers itself.
        /// </summary>
        public void InitLanguageUI2Config(int value)
        {
            selectLanguage = value;
            RaisePropertyChanged(nameof(SelectLanguage));
            if (value >= 0)
            {
                ConfigManager.SysConfig.Language = value;
                ResourceManager.Current.LanguageSource = links[selectLanguage].Link;

                string resourceString = ResourceManager.Current.GetStringResourceByKey("MO_TemperatureTitle");
                //监控界面属性通知
                BMSInstance.IsConnect = BMSInstance.IsConnect;
                taskManager.IsRun = taskManager.IsRun;
                BMSInstance.MalfunctionState[BMSInstance.SelectPack - 1] = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("None");
                BMSInstance.ProtectionState[BMSInstance.SelectPack - 1] = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("None");
                BMSInstance.WarnningState[BMSInstance.SelectPack - 1] = RalvaTix.Model.ResourceManager.Current.GetStringResourceByKey("None");
            }
        }
        /// <summary>
        /// Stores the saved index without going through SelectProtocal, so startup neither saves,
        /// rebuilds packs nor shows a notice; the name mapping still runs through
        /// UpdateProtocalName.
        /// </summary>
        public void InitProtocalUI2Config(int value)
        {
            selectProtocal = value;
            RaisePropertyChanged(nameof(selectProtocal));
            UpdateProtocalName(value);
        }
        #endregion

        /// <summary>
        /// Value 1 marks a 232 link with address "1"; any other value gives address "0". The same
        /// integer is cast to CommunicationLinkType for SwitchCommunicationLink, which refills
        /// ProtocalTypes and moves the protocol name to that link. The link itself is not stored in
        /// SysConfig here.
        /// </summary>
        public int SelectLink
        {
            get
            {
                return selectLink;
            }
            set
            {
                if (value == 1)
                {
                    SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectAdr = "1";
                    BMSInstance.Is232Link = true;

                }
                else
                {
                    SimpleIoc.Default.GetInstance<SerialConnectViewModel>().SelectAdr = "0";
                    BMSInstance.Is232Link = false;
                }

                selectLink = value;
                RaisePropertyChanged(nameof(SelectLink));
                SwitchCommunicationLink((CommunicationLinkType)value);
                // Going through the SelectProtocal property saves index 0, maps it within the new
                // link's enum and shows the success notice; nothing is selected when the list is
                // empty.
                if (ProtocalTypes.Count > 0)
                {
                    SelectProtocal = 0;
                }
            }
        }
        /// <summary>
        /// Applies the header brush for the two known themes; any other value leaves TopBackGround
        /// unchanged but is still cast and saved as the theme.
        /// </summary>
        public int SelectTheme
        {
            get
            {
                return selectTheme;
            }
            set
            {
                selectTheme = value;
                switch ((ThemeEnum)value)
                {
                    case ThemeEnum.Normal:
                        BMSInstance.TopBackGround = new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#0076f6"));
                        break;
                    case ThemeEnum.SyleRo:
                        BMSInstance.TopBackGround = new SolidColorBrush(
                        Colors.Green);
                        break;
                    default:
                        break;
                }
                ConfigManager.SysConfig.Theme = (ThemeEnum)value;
                ConfigManager.Save(false);
                RaisePropertyChanged(nameof(SelectTheme));
            }
        }

        /// <summary>
        /// 刷新通讯协议
        /// </summary>
        /// <param name="value"></param>
        public void UpdateProtocalName(int value)
        {
            // The link type comes from the CommunicationLink registered under the current protocol
            // name. That name therefore has to belong to the intended link before this call, and
            // the index is read within that link's enum.
            CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
            switch (communicationLink.LinkType)
            {
                case CommunicationLinkType.RS232:
                    // The index is bounded by the member count but looked up with Enum.GetName by
                    // numeric value, so it maps to the member whose underlying value equals it;
                    // out-of-range values change nothing. Example: with an RS232 link and value 0,
                    // the name becomes the _232ProtocalTypeEnum member valued 0, and
                    // CurrentProtocol becomes its description.
                    if (System.Enum.GetValues(typeof(_232ProtocalTypeEnum)).Length > value && value >= 0)
                    {
                        // Later calls resolve this newly written name, so the chosen member's
                        // registered link type governs them.
                        configManager.SelectedProtocalName = System.Enum.GetName(typeof(_232ProtocalTypeEnum), value);
                        BMSInstance.CurrentProtocol = EnumHelper.GetEnumDescription((_232ProtocalTypeEnum)value);
                    }
                    break;
                case CommunicationLinkType.RS485:
                    if (System.Enum.GetValues(typeof(_485ProtocalTypeEnum)).Length > value && value >= 0)
                    {
                        configManager.SelectedProtocalName = System.Enum.GetName(typeof(_485ProtocalTypeEnum), value);
                        BMSInstance.CurrentProtocol = EnumHelper.GetEnumDescription((_485ProtocalTypeEnum)value);
                    }
                    break;
                case CommunicationLinkType.CAN:
                    if (System.Enum.GetValues(typeof(CANProtocalTypeEnum)).Length > value && value >= 0)
                    {
                        configManager.SelectedProtocalName = System.Enum.GetName(typeof(CANProtocalTypeEnum), value);
                        BMSInstance.CurrentProtocol = EnumHelper.GetEnumDescription((CANProtocalTypeEnum)value);
                    }
                    break;
                case CommunicationLinkType.Modbus:
                    if (System.Enum.GetValues(typeof(ModbusProtocalTypeEnum)).Length > value && value >= 0)
                    {
                        configManager.SelectedProtocalName = System.Enum.GetName(typeof(ModbusProtocalTypeEnum), value);
                        BMSInstance.CurrentProtocol = EnumHelper.GetEnumDescription((ModbusProtocalTypeEnum)value);
                    }
                    break;
                // Link types without a case leave both the protocol name and CurrentProtocol
                // unchanged.
                default:
                    break;
            }
        }

        #region 协议类型

        /// <summary>
        /// Builds a fresh list on every read, in Enum.GetValues order, which sorts by underlying
        /// value. Position i lines up with protocol index i when members are numbered from zero.
        /// </summary>
        public ObservableCollection<string> _232Types
        {
            get
            {
                ObservableCollection<string> collection = new ObservableCollection<string>();
                foreach (_232ProtocalTypeEnum item in System.Enum.GetValues(typeof(_232ProtocalTypeEnum)))
                {
                    string description = EnumDictionary.GetEnumDescription(item);
                    collection.Add(description);
                }
                return collection;
            }
        }

        public ObservableCollection<string> _485Types
        {
            get
            {
                ObservableCollection<string> collection = new ObservableCollection<string>();
                foreach (_485ProtocalTypeEnum item in System.Enum.GetValues(typeof(_485ProtocalTypeEnum)))
                {
                    string description = EnumDictionary.GetEnumDescription(item);
                    collection.Add(description);
                }
                return collection;
            }
        }

        public ObservableCollection<string> _CANTypes
        {
            get
            {
                ObservableCollection<string> collection = new ObservableCollection<string>();
                foreach (CANProtocalTypeEnum item in System.Enum.GetValues(typeof(CANProtocalTypeEnum)))
                {
                    string description = EnumDictionary.GetEnumDescription(item);
                    collection.Add(description);
                }
                return collection;
            }
        }

        public ObservableCollection<string> _ModbusTypes
        {
            get
            {
                ObservableCollection<string> collection = new ObservableCollection<string>();
                foreach (ModbusProtocalTypeEnum item in System.Enum.GetValues(typeof(ModbusProtocalTypeEnum)))
                {
                    string description = EnumDictionary.GetEnumDescription(item);
                    collection.Add(description);
                }
                return collection;
            }
        }
        #endregion
        #region 切换通讯方式
        /// <summary>
        /// The protocol list follows the link type, and the protocol name moves to the link's first
        /// protocol, so UpdateProtocalName maps indices within the new link's enum. Link types
        /// without a case keep the previous list.
        /// </summary>
        private void SwitchCommunicationLink(CommunicationLinkType obj)
        {
            switch (obj)
            {
                case CommunicationLinkType.RS232:
                    ProtocalTypes = _232Types;
                    // Enum.GetName with 0 gives the member valued 0, or null if the enum has none,
                    // so the next lookup resolves that link's first protocol.
                    configManager.SelectedProtocalName = System.Enum.GetName(typeof(_232ProtocalTypeEnum), 0);
                    break;
                case CommunicationLinkType.RS485:
                    ProtocalTypes = _485Types;
                    configManager.SelectedProtocalName = System.Enum.GetName(typeof(_485ProtocalTypeEnum), 0);
                    break;
                case CommunicationLinkType.CAN:
                    ProtocalTypes = _CANTypes;
                    configManager.SelectedProtocalName = System.Enum.GetName(typeof(CANProtocalTypeEnum), 0);
                    break;
                case CommunicationLinkType.Modbus:
                    ProtocalTypes = _ModbusTypes;
                    configManager.SelectedProtocalName = System.Enum.GetName(typeof(ModbusProtocalTypeEnum), 0);
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion
    }
}
