/*
 * Initializes MvvmLight's DispatcherHelper in the static constructor, before any App instance
 * exists.
 */
using GalaSoft.MvvmLight.Threading;
using System.Windows;

namespace RalvaTix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        static App()
        {
            DispatcherHelper.Initialize();
        }
    }
}
