/*
 * Turns switch toggles from the monitoring view into control frames for the connected BMS. Each
 * handler gets a bool through the MvvmLight Messenger under a string token and returns at once if
 * BMSInstance.IsConnect is false. Otherwise it resolves the CommunicationLink keyed by
 * configManager.SelectedProtocalName and, on a background task, stops polling, builds a SendPack
 * from a ControlCategory and the BMS address, enqueues it on the TaskManager and resumes polling.
 * Charge and discharge MOSFET toggles on a CAN link skip the queue and call the link directly.
 * ForcedDormancy sends a hibernate frame and then closes the serial connection instead of resuming
 * polling.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Panuon.UI.Silver;
using RalvaTix.Abstract;
using RalvaTix.Interface;
using RalvaTix.Model;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;


namespace RalvaTix.ViewModel.Monitoring
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class SwitchControlViewModel : ViewModelBase
    {
        private ConfigManager configmanager;

        /// <summary>
        /// Handlers read SelectedProtocalName from this object each time they run, so a protocol
        /// change applies to the next toggle without re-registering anything.
        /// </summary>
        public ConfigManager configManager
        {
            get { return configmanager; }
            set
            {
                configmanager = value;
                RaisePropertyChanged("configManager");
            }
        }
        private TaskManager taskManager;
        /// <summary>
        /// Shared BMS model: handlers check IsConnect before doing anything and read Adr as the
        /// target address of each frame.
        /// </summary>
        private BMS bmsInstance;

        /// <summary>
        /// BMS实例对象
        /// </summary>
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
        /// Built without a canExecute delegate, so the command is always enabled; the connection
        /// check happens inside ForcedDormancy.
        /// </summary>
        public RelayCommand ForcedDormancyCommand { get; }

        /// <summary>
        /// Initializes a new instance of the SwitchControlViewModel class.
        /// </summary>
        public SwitchControlViewModel(ConfigManager config, BMS bms, TaskManager task)
        {
            BMSInstance = bms;
            configManager = config;
            taskManager = task;

            // Each token routes one switch to one handler with a bool payload; senders must use
            // these exact strings, and this instance is the recipient.
            Messenger.Default.Register<bool>(this, "SetChargeMOSState", ChargeSwitch);
            Messenger.Default.Register<bool>(this, "SetDisChargeMOSState", DisChargeSwitch);
            Messenger.Default.Register<bool>(this, "SetLEDAlarmEnable", LEDAlarmSwitch);
            Messenger.Default.Register<bool>(this, "SetBeepAlarmEnable", BeepAlarmSwitch);
            Messenger.Default.Register<bool>(this, "SetLimitEnable", LimitSwitch);
            Messenger.Default.Register<bool>(this, "SetSystemLockEnable", SystemLockSwitch);
            Messenger.Default.Register<bool>(this, "SetFireExEnable", FireExSwitch);
            Messenger.Default.Register<bool>(this, "SetVolDiffCHGEnable", VolDiffCHGSwitch);
            Messenger.Default.Register<bool>(this, "SetCommCHGEnable", CommCHGSwitch);
            Messenger.Default.Register<bool>(this, "SetHeaterEnable", HeaterSwitch);
            Messenger.Default.Register<bool>(this, "SetCommLock", CommLockSwitch);
            Messenger.Default.Register<bool>(this, "SetSoldershts1Enable", Soldershts1Switch);
            Messenger.Default.Register<bool>(this, "SetSoldershts2Enable", Soldershts2Switch);
            ForcedDormancyCommand = new RelayCommand(ForcedDormancy);
        }

        private void Soldershts2Switch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            // The send runs on a thread-pool task so the messenger caller is not held up; the Task
            // is only kept in a local, and nothing waits on it or reads its result.
            Task task = Task.Factory.StartNew(() =>
            {
                // Every toggle handler uses the same order: stop polling, enqueue the frame,
                // continue polling. The true flag passed here is the same value used throughout,
                // unlike the false in ForcedDormancy.
                taskManager.StopPolling(true);
                // The link is looked up inside the task, so it reflects whichever protocol is
                // selected when the task runs. obj chooses the ControlCategory: true gives
                // 开启SOLDERSHTS2加热 and false gives 关闭SOLDERSHTS2加热.
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.开启SOLDERSHTS2加热 : ControlCategory.关闭SOLDERSHTS2加热, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });

        }

        private void Soldershts1Switch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.开启SOLDERSHTS1加热 : ControlCategory.关闭SOLDERSHTS1加热, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void CommLockSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.CommLock_Enable : ControlCategory.CommLock_Disable, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void HeaterSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            // Resolved before any task starts, because the link type decides whether anything is
            // sent at all.
            CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
            // Only a CAN link gets the 开启预热/关闭预热 command; for any other link type the toggle does
            // nothing, and polling is not touched.
            if (communicationLink.LinkType == CommunicationLinkType.CAN)
            {
                Task task = Task.Factory.StartNew(() =>
                {
                    taskManager.StopPolling(true);
                    SendPack sendPack = communicationLink.ControlCommand(obj ? ControlCategory.开启预热 : ControlCategory.关闭预热, BMSInstance.Adr);
                    taskManager.Transfer_Enqueue(sendPack);
                    taskManager.ContinuePolling(true);
                });
            }
        }

        private void CommCHGSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.开启预热 : ControlCategory.关闭预热, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void VolDiffCHGSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj?ControlCategory.开启压差均衡:ControlCategory.关闭压差均衡, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void FireExSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                // Here the false value maps to 复位气溶胶 rather than to a matching disable category.
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.开启气溶胶灭火 : ControlCategory.复位气溶胶, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void SystemLockSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.SystemLockEable : ControlCategory.SystemLockDisable, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void LimitSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.开启限功率 : ControlCategory.关闭限功率, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void ForcedDormancy()
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                // Polling is stopped with false and never resumed here, because the serial
                // connection is closed a moment later.
                taskManager.StopPolling(false);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).Hibernate(BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                // Waits one second after enqueuing the hibernate frame before CloseHandler is
                // called.
                Thread.Sleep(1000);
                // The serial view model is taken straight from SimpleIoc, and its CloseHandler
                // runs on this background task.
                SimpleIoc.Default.GetInstance<SerialConnectViewModel>().CloseHandler();
            });

            // Runs on the calling thread as soon as the task starts, so the notice appears without
            // waiting for the hibernate send or the close. The text is the MO_CloseSerial string
            // followed by the Successful string, both fetched through ResourceManager.
            Notice.Show(ResourceManager.Current.GetStringResourceByKey("MO_CloseSerial") + " " + ResourceManager.Current.GetStringResourceByKey("Successful"), ResourceManager.Current.GetStringResourceByKey("MO_CloseSerial"), 3, Panuon.UI.Silver.MessageBoxIcon.Success);
        }

        private void BeepAlarmSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.开启蜂鸣告警 : ControlCategory.关闭蜂鸣告警, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        private void LEDAlarmSwitch(bool obj)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName).ControlCommand(obj ? ControlCategory.开启灯光告警 : ControlCategory.关闭灯光告警, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        /// <summary>
        /// Public as well as messenger-registered, so code holding this view model can call it
        /// directly with the wanted state.
        /// </summary>
        public void ChargeSwitch(bool val)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
            // On a CAN link the link's CAN method is called synchronously on this thread and the
            // handler returns, with no SendPack, no polling pause and no task. Every other link
            // type builds a SendPack for the TaskManager queue.
            if (communicationLink.LinkType == CommunicationLinkType.CAN)
            {
                communicationLink.CANChargingMOSFETControl(val, BMSInstance.Adr);
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = communicationLink.ChargingMOSFETControl(val, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }

        public void DisChargeSwitch(bool val)
        {
            if (!BMSInstance.IsConnect)
            {
                return;
            }
            CommunicationLink communicationLink = ServiceLocator.Current.GetInstance<CommunicationLink>(configManager.SelectedProtocalName);
            // Uses the same CAN/non-CAN split as ChargeSwitch: the CAN path calls the link
            // directly, and the other path queues a SendPack between a polling stop and resume.
            if (communicationLink.LinkType == CommunicationLinkType.CAN)
            {
                communicationLink.CANDisChargingMOSFETControl(val, BMSInstance.Adr);
                return;
            }
            Task task = Task.Factory.StartNew(() =>
            {
                taskManager.StopPolling(true);
                SendPack sendPack = communicationLink.DisChargingMOSFETControl(val, BMSInstance.Adr);
                taskManager.Transfer_Enqueue(sendPack);
                taskManager.ContinuePolling(true);
            });
        }
    }
}
