/*
 * Code-behind for a serial-connection panel: one click handler shows a success notice, and
 * focusing a combo box broadcasts a request through the MvvmLight messenger.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace RalvaTix.View.Monitoring
{
    /// <summary>
    /// SerialConnectUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SerialConnectUserControl : UserControl
    {
        public SerialConnectUserControl()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Panuon.UI.Silver.Notice.Show("打开串口成功", "打开串口", 3, Panuon.UI.Silver.MessageBoxIcon.Success);
        }

        private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Sends a null payload under this token, so any recipient registered for it runs on
            // every focus.
            Messenger.Default.Send<object>(null, "UpdateSerialPortNames");
        }
    }
}
