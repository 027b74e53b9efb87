using System.Windows;

namespace RalvaTix.View.Tools.LS_Upgrade
{
    /// <summary>
    /// The LS upgrade window MainViewModel opens. Nothing in the program gives it content, so it
    /// is a plain window.
    /// </summary>
    public partial class LSUpgrdeMainWindow : Window
    {
        public LSUpgrdeMainWindow()
        {
            InitializeComponent();
        }
    }
}
