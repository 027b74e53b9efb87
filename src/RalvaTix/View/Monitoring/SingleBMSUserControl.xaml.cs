/*
 * Code-behind for this monitoring user control; its constructor only loads the XAML-defined
 * layout, and it holds no logic.
 */
using RalvaTix.Model;
using System.Windows.Controls;

namespace RalvaTix.View.Monitoring
{
    /// <summary>
    /// SingleBMSUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SingleBMSUserControl : UserControl
    {
        public SingleBMSUserControl()
        {
            InitializeComponent();
        }
    }
}
