/*
 * Shows console log text in a window that can copy all of it to the clipboard or close. Once
 * loaded, the window limits its own height.
 */
using ZenvoNor.Gui.Helper;
using ZenvoNor.Gui.Logger;
using System.Windows;

namespace ZenvoNor.Gui.SOLConsole.View
{
    /// <summary>
    /// LogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class LogWindow : Window
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(MainWindow));

        private string ConsoleLog { get; set; }

        public LogWindow(string consoleLog)
        {
            this.InitializeComponent();

            ConsoleLog = consoleLog;
            LogTextBox.Text = consoleLog;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // ウインドウが大きくなりすぎている場合、スクロールが出るように、ウインドウのサイズを調整
            SizeToContent = SizeToContent.Manual;
            // With SizeToContent now Manual, the Height set below is kept. For example, in a work
            // area 1040 pixels high, a window at least 520 high is cut to 520.
            var current = WpfScreen.FromWindow(this);
            var workArea = current.WorkingArea;

            if (ActualHeight >= workArea.Height / 2)
            {
                Height = workArea.Height / 2;
            }
        }

        private void CopyAll_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the string given to the constructor; a clipboard failure is logged and
                // not thrown.
                Clipboard.SetText(ConsoleLog);
            }
            catch (System.Exception ex)
            {
                logger.Exception(ex, "cannot set text data to the clipboard.");
            }
        }

        private void Close_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
