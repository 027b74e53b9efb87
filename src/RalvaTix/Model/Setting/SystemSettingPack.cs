/*
 * Groups a titled list of SystemConfig rows with the BMS passed to the constructor, read and write
 * commands, and flags HasRead, HasWrite and IsHide. Each setter stores its value and raises
 * PropertyChanged. The constructor only sets BmsInstance: Configs starts empty, and the BMS is not
 * handed to the rows here, since each SystemConfig takes its own through its constructor. Both
 * commands are null until assigned, and the flags do not enable, disable or run them.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RalvaTix.Model.Monitoring;
using System.Collections.ObjectModel;

namespace RalvaTix.Model.Setting
{
    /// <summary>
    /// 系统设置打包类
    /// </summary>
    public class SystemSettingPack : ObservableObject
    {
        private string title = string.Empty;
        private ObservableCollection<SystemConfig> configs = new ObservableCollection<SystemConfig>();
        private bool hasRead;
        private bool isHide;
        /// <summary>
        /// Stays null until a caller assigns a command, so a view bound to it has nothing to run.
        /// </summary>
        private RelayCommand read;
        private RelayCommand write;
        private bool hasWrite;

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
        /// <summary>
        /// 设置项
        /// </summary>
        public ObservableCollection<SystemConfig> Configs
        {
            get { return configs; }
            set
            {
                configs = value;
                RaisePropertyChanged("Configs");
            }
        }

        public bool HasRead
        {
            get
            {
                return hasRead;
            }

            set
            {
                hasRead = value;
                RaisePropertyChanged("HasRead");
            }
        }

        public bool IsHide
        {
            get
            {
                return isHide;
            }

            set
            {
                isHide = value;
                RaisePropertyChanged("IsHide");
            }
        }

        public RelayCommand Read
        {
            get
            {
                return read;
            }

            set
            {
                read = value;
                RaisePropertyChanged("Read");
            }
        }

        public RelayCommand Write
        {
            get
            {
                return write;
            }

            set
            {
                write = value;
                RaisePropertyChanged("Write");
            }
        }

        public bool HasWrite
        {
            get
            {
                return hasWrite;
            }

            set
            {
                hasWrite = value;
                RaisePropertyChanged("HasWrite");
            }
        }

        /// <summary>
        /// Declared after the property that wraps it; C# field order has no effect on when the
        /// constructor can use it.
        /// </summary>
        private BMS bmsInstance;
        public SystemSettingPack(BMS bms)
        {
            // Goes through the property, so PropertyChanged is raised during construction, before
            // any handler can be attached.
            BmsInstance = bms;
        }
    }
}
