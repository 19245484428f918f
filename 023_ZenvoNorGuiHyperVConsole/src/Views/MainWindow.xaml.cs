using System;
using System.Windows;
using ZenvoNor.Gui.HyperVConsole.Helper;
using ZenvoNor.Gui.HyperVConsole.Models;
using ZenvoNor.Gui.Logger;
using ZenvoNor.Gui.MsTscAxControl;

namespace ZenvoNor.Gui.HyperVConsole.Views
{
    /// <summary>
    /// 仮想マシンのコンソール画面。RDP コントロールで Hyper-V サーバの仮想マシンに接続する。
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(MainWindow));

        private RdpClient6 rdp;

        public HyperVConsoleArguments Arguments { get; set; }
        public ProductInfo ProductInfo { get; set; }

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = ProductInfo.CreateTitle(Arguments.MachineName);

            rdp = RdpClient6.CreateRdpClient();
            host.Child = rdp;
            rdp.SetEndPoint(Arguments);
            rdp.SetConfig(Arguments);
            rdp.Rdp.OnDisconnected += Rdp_OnDisconnected;
            rdp.Rdp.OnFatalError += Rdp_OnFatalError;
            rdp.Rdp.OnLogonError += Rdp_OnLogonError;

            logger.Info("Connect to {0}", Arguments.DisplayAddress);
            rdp.Rdp.Connect();
        }

        private void Rdp_OnDisconnected(object sender, IMsTscAxEvents_OnDisconnectedEvent e)
        {
            ShowError(new RdpErrorCodeAnalyzer(Arguments, (RdpDisconnectReason)e.discReason));
            Close();
        }

        private void Rdp_OnFatalError(object sender, IMsTscAxEvents_OnFatalErrorEvent e)
        {
            ShowError(new RdpErrorCodeAnalyzer(Arguments, (RdpFatalError)e.errorCode));
            Close();
        }

        private void Rdp_OnLogonError(object sender, IMsTscAxEvents_OnLogonErrorEvent e)
        {
            var analyzer = new RdpErrorCodeAnalyzer(Arguments, (RdpLogonError)e.lError);
            ShowError(analyzer);
            if (analyzer.CriticalError)
                Close();
        }

        private void ShowError(RdpErrorCodeAnalyzer analyzer)
        {
            analyzer.Analyze();
            if (analyzer.NoError)
                return;
            logger.Error(analyzer.Message);
            MessageBox.Show(this, analyzer.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (rdp != null)
            {
                rdp.Rdp.Disconnect();
                rdp.Dispose();
            }
        }
    }
}
