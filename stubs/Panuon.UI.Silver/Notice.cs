// Stand-in for Panuon.UI.Silver's Notice (the library is not served): a small window in the
// lower right corner of the screen that shows a message and closes itself after the given seconds.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Panuon.UI.Silver
{
    public enum MessageBoxIcon
    {
        None,
        Success,
        Warning,
        Error,
    }

    public static class Notice
    {
        public static void Show(string message, string caption, double durationSeconds, MessageBoxIcon icon)
        {
            var app = Application.Current;
            if (app == null)
                return;
            app.Dispatcher.BeginInvoke(new Action(() =>
            {
                var window = new Window
                {
                    Title = caption,
                    Width = 300,
                    SizeToContent = SizeToContent.Height,
                    WindowStyle = WindowStyle.ToolWindow,
                    ShowInTaskbar = false,
                    Topmost = true,
                    WindowStartupLocation = WindowStartupLocation.Manual,
                    Content = new TextBlock
                    {
                        Text = message,
                        Margin = new Thickness(10),
                        TextWrapping = TextWrapping.Wrap,
                        Foreground = MessageBoxX.IconBrush(icon),
                    },
                };
                window.Loaded += (s, e) =>
                {
                    window.Left = SystemParameters.WorkArea.Right - window.ActualWidth - 10;
                    window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight - 10;
                };
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(durationSeconds) };
                timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
                window.Show();
                timer.Start();
            }));
        }
    }
}
