/*
 * Builds the main window, gives the two record grids to their view models, and passes password
 * edits and window closing on to the view models.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using RalvaTix.Model;
using RalvaTix.ViewModel;
using System;
using System.Windows;

namespace RalvaTix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // This must run before the named views and grids below are used, because it creates
            // them.
            InitializeComponent();
            // The two record views build their columns in their view models, which take the grid.
            BMS bms = ServiceLocator.Current.GetInstance<BMS>();
            ParallerMonitoringView.DataContext = new ParallerMonitoringViewModel(ParallerMonitoringGrid, bms);
            SaveRecordsView.DataContext = new SaveRecordsViewModel(SaveRecordsGrid, bms, ServiceLocator.Current.GetInstance<TaskManager>(), ServiceLocator.Current.GetInstance<ConfigManager>());
            Closed += MainWindow_Closed;
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // WPF cannot bind PasswordBox.Password, so each change is sent under the "PwdChange"
            // token instead.
            Messenger.Default.Send<string>(PasswordBox.Password, "PwdChange");
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            ((MainViewModel)DataContext).Closed.Execute(null);
        }
    }
}
