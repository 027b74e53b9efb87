/*
 * Code-behind for this user control; construction only loads the XAML layout, with no logic here.
 */
using System.Windows.Controls;

namespace RalvaTix.View.Monitoring
{
    /// <summary>
    /// WarnningMsgUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class WarnningMsgUserControl : UserControl
    {
        public WarnningMsgUserControl()
        {
            InitializeComponent();
        }
    }
}
