using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Model;
using RalvaTix.Service;
using RalvaTix.ViewModel.Monitoring;

namespace RalvaTix.ViewModel
{
    /// <summary>
    /// App.xaml holds one instance as the resource "Locator"; it registers the model, the view
    /// models and the protocol links, and the views bind to its properties.
    /// </summary>
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            ProtocalServiceFactory.Register();
            SimpleIoc.Default.Register<BMS>();
            SimpleIoc.Default.Register<ConfigManager>();
            SimpleIoc.Default.Register<TaskManager>();
            SimpleIoc.Default.Register<SerialConnectViewModel>();
            // MainViewModel fills BMS.MonitoringData, which the settings view model's restore of
            // the saved link, protocol and language uses; the last two register their messages
            // in their constructors. All are created now, in this order.
            SimpleIoc.Default.Register<MainViewModel>(true);
            SimpleIoc.Default.Register<CommunicationSettingViewModel>(true);
            SimpleIoc.Default.Register<ExportRecordsViewModel>(true);
            SimpleIoc.Default.Register<SwitchControlViewModel>(true);
        }

        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        public SerialConnectViewModel SerialConnect => ServiceLocator.Current.GetInstance<SerialConnectViewModel>();

        public CommunicationSettingViewModel CommunicationSetting => ServiceLocator.Current.GetInstance<CommunicationSettingViewModel>();

        public ExportRecordsViewModel ExportRecords => ServiceLocator.Current.GetInstance<ExportRecordsViewModel>();

        public SwitchControlViewModel SwitchControl => ServiceLocator.Current.GetInstance<SwitchControlViewModel>();

        public static void Cleanup()
        {
            SimpleIoc.Default.Reset();
        }
    }
}
