/*
 * Stores communication and display settings (link type, theme, protocol, language, port names and
 * several switches) as bindable properties. Most setters raise PropertyChanged only when the value
 * actually changes, and Logo, PWD, Log, IsTestMode and IsNoShake also broadcast an empty string
 * under the "SaveConfig" Messenger token.
 */
using RalvaTix.Common;

using GalaSoft.MvvmLight;

namespace RalvaTix.Model
{
    public class CommunicationConfig : ViewModelBase
    {
        /// <summary>
        /// Unlike most of the settings below, IsCAN and Theme notify on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        private bool _isCAN = false;
        /// <summary>
        /// 是否为CAN通讯
        /// </summary>
        public bool IsCAN { get => _isCAN; set { _isCAN = value; RaisePropertyChanged("IsCAN"); } }

        private ThemeEnum _theme = ThemeEnum.SyleRo;

        /// <summary>
        /// 界面主题
        /// </summary>
        public ThemeEnum Theme { get => _theme; set { _theme = value; RaisePropertyChanged("Theme"); } }

        private int _protocal;

        /// <summary>
        /// The equality guard stops repeated assignments of the same value from raising
        /// notifications.
        /// </summary>
        public int Protocal { get => _protocal;
            set
            {
                if (value != _protocal)
                {
                    _protocal = value;
                    RaisePropertyChanged("Protocal");
                }
            }
        }
        private int _language;

        public int Language { get => _language; set { if (value != _language) { _language = value; RaisePropertyChanged("Language"); } } }

        private string _serialName = "COM1";

        public string SerialName { get => _serialName; set { if (value != _serialName) { _serialName = value; RaisePropertyChanged("SerialName"); } } }

        private string _canName = "CAN1";

        public string CANName { get => _canName; set { if (value != _canName) { _canName = value; RaisePropertyChanged("CANName"); } } }

        private bool _logo = true;

        /// <summary>
        /// On a real change, the message goes out after PropertyChanged, so "SaveConfig" recipients
        /// see the new value already stored.
        /// </summary>
        public bool Logo { get => _logo; set { if (value != _logo) { _logo = value; RaisePropertyChanged("Logo"); GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("","SaveConfig"); } } }

        private string pwd = "234567";

        /// <summary>
        /// Follows the same change-then-broadcast pattern as Logo; assigning the current value
        /// sends nothing.
        /// </summary>
        public string PWD { get => pwd; set { if (value != pwd) { pwd = value; RaisePropertyChanged("PWD"); GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "SaveConfig"); } } }

        private bool _log = false;
        /// <summary>
        /// 日志开启关闭
        /// </summary>
        public bool Log { get => _log;set { if (value != _log) { _log = value; RaisePropertyChanged("Log"); GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "SaveConfig"); } } }
        private bool _isTestMode = false;
        /// <summary>
        /// 测试模式
        /// </summary>
        public bool IsTestMode { get => _isTestMode; set { if (value != _isTestMode) { _isTestMode = value; RaisePropertyChanged("IsTestMode"); GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "SaveConfig"); } } }

        private bool _isNoShake = true;

        public bool IsNoShake { get => _isNoShake; set { if (value != _isNoShake) { _isNoShake = value; RaisePropertyChanged("IsNoShake"); GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", "SaveConfig"); } } }
    }
}
