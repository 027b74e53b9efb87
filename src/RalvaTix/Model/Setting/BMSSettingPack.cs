/*
 * Groups a titled list of BMSConfig settings with an enable flag, a flag for whether that enable
 * may be changed, and a BMSConfigStatus. Every setter stores its value and raises PropertyChanged.
 * None of them touches another property, so CanSetEnable does not block assignments to IsEnable;
 * it only has an effect where something reads it. Configs starts as an empty collection.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Model.Monitoring;
using System.Collections.ObjectModel;

namespace RalvaTix.Model.Setting
{
    public class BMSSettingPack : ObservableObject
    {
        private string title = string.Empty;
        private ObservableCollection<BMSConfig> configs = new ObservableCollection<BMSConfig>();
        private bool isEnable;
        private bool canSetEnable = true;
        private BMSConfigStatus configStatus;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public ObservableCollection<BMSConfig> Configs
        {
            get { return configs; }
            // Replacing the collection is announced to bindings, but code holding the previous
            // list keeps the old instance.
            set
            {
                configs = value;
                RaisePropertyChanged("Configs");
            }
        }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }
        /// <summary>
        /// 是否允许选中
        /// </summary>
        public bool CanSetEnable
        {
            get { return canSetEnable; }
            set
            {
                canSetEnable = value;
                RaisePropertyChanged("CanSetEnable");
            }
        }

        public BMSConfigStatus ConfigStatus
        {
            get
            {
                return configStatus;
            }

            set
            {
                configStatus = value;
                RaisePropertyChanged("ConfigStatus");
            }
        }

        public BMSSettingPack()
        {
        }
    }
}
