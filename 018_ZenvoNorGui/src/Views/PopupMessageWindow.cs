using System.Windows;
using System.Windows.Controls;

namespace ZenvoNor.Gui.Views
{
    /// <summary>
    /// 全画面表示中に画面上部に出す通知 (全画面の解除方法など)。枠のない小さなウィンドウにメッセージだけを表示する。
    /// </summary>
    public class PopupMessageWindow : Window
    {
        public PopupMessageWindow(string message)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            Topmost = true;
            Content = new TextBlock { Text = message, Margin = new Thickness(12) };
        }
    }
}
