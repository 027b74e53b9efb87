/*
 * Code-behind whose constructor only loads the XAML layout of this control; it holds no state or
 * logic.
 */
using RalvaTix.Model;
using System.Windows.Controls;

namespace RalvaTix.View.Monitoring
{
    /// <summary>
    /// TempInfoUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TempInfoUserControl : UserControl
    {
        public TempInfoUserControl()
        {
            InitializeComponent();
        }
    }
}
