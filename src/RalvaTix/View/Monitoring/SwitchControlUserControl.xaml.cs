/*
 * Code-behind whose constructor only loads this control's XAML layout; the class holds no logic
 * and sets no data context.
 */
using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Common;
using RalvaTix.ViewModel.Monitoring;
using System.Windows.Controls;

namespace RalvaTix.View.Monitoring
{
    /// <summary>
    /// SwitchControlUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchControlUserControl : UserControl
    {
        public SwitchControlUserControl()
        {
            InitializeComponent();
        }
    }
}
