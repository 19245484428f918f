/*
 * Hosts the state machine: the window serves as both argument container and state manager, and
 * UpdateNext builds the next state through StateBuilder with itself in both roles. The new state
 * becomes CurrentState and the DataContext, so the bound UI switches with it, and the transition
 * is logged. UpdateRemoteHostInfo refreshes the remote host info from the working directory's full
 * path.
 */
using System.Windows;
using System.Windows.Controls;
using ZenvoNor.Gui;
using ZenvoNor.Gui.Models;
using ZenvoNor.Gui.ConsoleBase.Tools;
using ZenvoNor.Gui.Logger;
using ZenvoNor.FileTransfer;

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IArgumentContainer, IStateManager
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(MainWindow));

        public IArguments Arguments { get; internal set; }
        public IState CurrentState { get; private set; }
        public ProductInfo ProductInfo { get; set; }
        public IRemoteHostInfo RemoteHostInfo { get; set; }
        public ITimeInfo TimeInfo { get; set; }

        public MainWindow()
        {
            //Initialize Window
            InitializeComponent();
        }

        private void OnInformationButtonClicked(object sender, RoutedEventArgs e)
        {
            logger.Info("Information clicked");
            ProductInfo.ShowAboutDialog(this, null);
        }

        public void UpdateRemoteHostInfo()
        {
            // Returns with no change until a working directory is set, or when RemoteHostInfo is
            // not the concrete RemoteHostInfo type.
            if (Arguments.WorkingDirecotry == null)
            {
                return;
            }

            var info = this.RemoteHostInfo as RemoteHostInfo;
            if (info == null)
            {
                return;
            }

            info.Update(Arguments.WorkingDirecotry.FullPath);
        }

        public void UpdateNext<T>()
        where T : IState, new()
        {
            var prev = this.CurrentState;
            var builder = new StateBuilder(this, this);
            var next = builder.Create<T>();

            this.CurrentState = next;
            this.DataContext = next;

            // On the first transition prev is null, so the log shows an empty name before the
            // arrow.
            logger.Info("{0} --> {1}", prev != null ? prev.GetType().Name : string.Empty, next.GetType().Name);
        }
    }
}
