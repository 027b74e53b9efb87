/*
 * Holds the communication settings and the current BMS instance for data binding. When
 * constructed, it loads the settings from Configs\SystemConfig.json under the base directory and
 * falls back to defaults if the read fails. The constructor also picks the logo image and
 * subscribes to "SaveConfig" messenger messages, each of which queues an asynchronous JSON write
 * of SysConfig. UpdateSettingParameters resolves the CommunicationLink registered under
 * SelectedProtocalName and rebuilds the BMS setting collections from it. It relies on the
 * constructor having already set SysConfig and BMSInstance.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using log4net;
using log4net.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalvaTix.Abstract;
using RalvaTix.Common;
using RalvaTix.Common.Enums;
using RalvaTix.Model.Setting;
using RalvaTix.View;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;
using Thread = System.Threading.Thread;


namespace RalvaTix.Model
{
    public class ConfigManager : ViewModelBase
    {
        /// <summary>
        /// Backing field for SysConfig; it stays null until the constructor assigns either the
        /// loaded configuration or a default one.
        /// </summary>
        private CommunicationConfig _sysConfig;

        private BMS bmsInstance;

        /// <summary>
        /// Setting this always raises a change notification, even for the same instance, and does
        /// not save anything; only Save or a "SaveConfig" message writes it out.
        /// </summary>
        public CommunicationConfig SysConfig
        {
            get => _sysConfig;
            set
            {
                _sysConfig = value;
                RaisePropertyChanged("SysConfig");
            }
        }

        /// <summary>
        /// Key used to resolve the CommunicationLink from the service locator in
        /// UpdateSettingParameters; changing it does not rebuild the settings on its own.
        /// </summary>
        public string SelectedProtocalName
        {
            get => selectedProtocalName;
            set
            {
                selectedProtocalName = value;
                RaisePropertyChanged("SelectedProtocalName");
            }
        }

        /// <summary>
        /// 根据默认协议重置电池设置参数集合
        /// </summary>
        public void UpdateSettingParameters()
        {
            // Resolves the link by name, and its LinkType picks the branch. For each handled type,
            // a negative SysConfig.Protocal replaces the four BMSInstance collections with new
            // empty ones. Otherwise the link initializes its monitoring data first and then
            // regenerates the four collections from it.
            var CommunicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(SelectedProtocalName);
            switch (CommunicationLink.LinkType)
            {
                case CommunicationLinkType.RS232:
                    if (SysConfig.Protocal < 0)
                    {
                        BMSInstance.BmsCfgs = new ObservableCollection<BMSSettingPack>();
                        BMSInstance.SystemCfgs = new ObservableCollection<SystemSettingPack>();
                        BMSInstance.FormCfg1 = new ObservableCollection<BMSFormConfig1>();
                        BMSInstance.FormCfg2 = new ObservableCollection<BMSFormConfig2>();
                        return;
                    }
                    else
                    {
                        var instance = ServiceLocator.Current.GetInstance<CommunicationLink>(SelectedProtocalName);
                        instance.InitMonitoringData();
                        BMSInstance.BmsCfgs = instance.GenSettingPack();
                        BMSInstance.SystemCfgs = instance.GenSystemSettingPack();
                        BMSInstance.FormCfg1 = instance.GenFormSetting1();
                        BMSInstance.FormCfg2 = instance.GenFormSetting2();
                        return;
                    }
                case CommunicationLinkType.RS485:
                    if (SysConfig.Protocal < 0)
                    {
                        BMSInstance.BmsCfgs = new ObservableCollection<BMSSettingPack>();
                        BMSInstance.SystemCfgs = new ObservableCollection<SystemSettingPack>();
                        BMSInstance.FormCfg1 = new ObservableCollection<BMSFormConfig1>();
                        BMSInstance.FormCfg2 = new ObservableCollection<BMSFormConfig2>();
                        return;
                    }
                    else
                    {
                        var instance = ServiceLocator.Current.GetInstance<CommunicationLink>(SelectedProtocalName);
                        instance.InitMonitoringData();
                        BMSInstance.BmsCfgs = instance.GenSettingPack();
                        BMSInstance.SystemCfgs = instance.GenSystemSettingPack();
                        BMSInstance.FormCfg1 = instance.GenFormSetting1();
                        BMSInstance.FormCfg2 = instance.GenFormSetting2();
                        return;
                    }
                // For CAN, a non-negative Protocal only initializes monitoring data and leaves the
                // four existing collections on BMSInstance as they were.
                case CommunicationLinkType.CAN:
                    if (SysConfig.Protocal < 0)
                    {
                        BMSInstance.BmsCfgs = new ObservableCollection<BMSSettingPack>();
                        BMSInstance.SystemCfgs = new ObservableCollection<SystemSettingPack>();
                        BMSInstance.FormCfg1 = new ObservableCollection<BMSFormConfig1>();
                        BMSInstance.FormCfg2 = new ObservableCollection<BMSFormConfig2>();
                        return;
                    }
                    else
                    {
                        var instance = ServiceLocator.Current.GetInstance<CommunicationLink>(SelectedProtocalName);
                        instance.InitMonitoringData();
                        return;
                    }
                case CommunicationLinkType.Modbus:
                    if (SysConfig.Protocal < 0)
                    {
                        BMSInstance.BmsCfgs = new ObservableCollection<BMSSettingPack>();
                        BMSInstance.SystemCfgs = new ObservableCollection<SystemSettingPack>();
                        BMSInstance.FormCfg1 = new ObservableCollection<BMSFormConfig1>();
                        BMSInstance.FormCfg2 = new ObservableCollection<BMSFormConfig2>();
                        return;
                    }
                    else
                    {
                        var instance = ServiceLocator.Current.GetInstance<CommunicationLink>(SelectedProtocalName);
                        instance.InitMonitoringData();
                        BMSInstance.BmsCfgs = instance.GenSettingPack();
                        BMSInstance.SystemCfgs = instance.GenSystemSettingPack();
                        BMSInstance.FormCfg1 = instance.GenFormSetting1();
                        BMSInstance.FormCfg2 = instance.GenFormSetting2();
                        return;
                    }
                // Link types not listed above change nothing.
                default:
                    return;
            }
        }

        /// <summary>
        /// 当前BMS基本信息实例
        /// </summary>
        public BMS BMSInstance
        {
            get => bmsInstance;
            set
            {
                bmsInstance = value;
                RaisePropertyChanged("BMSInstance");
            }
        }

        /// <summary>
        /// Relative paths are resolved against the process's current directory, not the application
        /// base directory.
        /// </summary>
        public bool CheckFileExists(string filePath)
        {
            return File.Exists(filePath);
        }


        /// <summary>
        /// Absolute path built from the application base directory, so reading and writing the file
        /// do not depend on the current directory.
        /// </summary>
        private string sysConfigJsonPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs\\SystemConfig.json");

        /// <summary>
        /// Default key for resolving the communication link until SelectedProtocalName is set.
        /// </summary>
        private string selectedProtocalName = "HS_PACE_232_BP_V22";

        /// <summary>
        /// Shared by every background save so that concurrent Save calls write the JSON file one at
        /// a time.
        /// </summary>
        private object saveLock = new object();

        public ConfigManager(BMS bms)
        {
            BMSInstance = bms;
            // The existence check is relative to the current directory. When it passes, the image
            // is taken from logo.png under the base directory; otherwise the packaged
            // /View/LOGO.png is used.
            var Path = "./logo.png";
            if (CheckFileExists(Path))
            {
                BMSInstance.ImageSource = AppDomain.CurrentDomain.BaseDirectory + "/logo.png";
            }
            else
            {
                BMSInstance.ImageSource = "/View/LOGO.png";
            }



            // ReadJsonFile reports success with 0. Any other result replaces SysConfig with a new
            // default CommunicationConfig and logs the failure, without writing the file.
            if (JsonHelper.ReadJsonFile<CommunicationConfig>(sysConfigJsonPath, out CommunicationConfig tmpSysCfg) == 0)
                SysConfig = tmpSysCfg;
            else
            {
                SysConfig = new CommunicationConfig();

                LogHelper.WriteLog("所有配置文件读取失败，SystemConfig重新生成配置");
            }

            // Any string sent with the "SaveConfig" token triggers Save with its default argument;
            // the message text itself is ignored.
            Messenger.Default.Register<string>(this, "SaveConfig", SaveMethod);
        }


        private void SaveMethod(string obj)
        {
            Save();
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="saveBackup">是否保存备用配置</param>
        public void Save(bool saveBackup = false)
        {
            // Returns at once, and the write runs on a thread-pool task. The task reads SysConfig
            // when it runs, so a change made after the call but before the task starts is what
            // gets saved.
            Task.Factory.StartNew(new Action(() =>
            {
                // 加锁排队执行
                lock (saveLock)
                {
                    // SystemConfig.json
                    JsonHelper.ToJsonFile(SysConfig, sysConfigJsonPath);
                }

                return;
            }));
        }

    }
}
