namespace ZenvoNor.Gui.FileTransferClient {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;

    public class App : ZenvoNor.Gui.Models.ApplicationBase {
        private static readonly ZenvoNor.Gui.Logger.ILogger logger = ZenvoNor.Gui.Logger.LogManager.Default.GetLogger(typeof(App));

        private bool _contentLoaded;

        internal new FileTransferClientArguments StartupArguments {
            get { return this.Arguments as FileTransferClientArguments; }
        }

        protected sealed override void OnAppStartupImpl() {
            var window = this.CreateMainWindow<MainWindow>();

            this.Initialize<FileTransferClientArguments>();

            logger.Info("Show Main window");

            window.Arguments = this.StartupArguments;
            window.ProductInfo = this.ProductInfo;
            window.RemoteHostInfo = new RemoteHostInfo();
            window.TimeInfo = new TimeInfo();

            window.UpdateNext<Connect>();

            window.Show();
        }

        protected override void InitializeLock(string ns) {
        }

        bool callShutdown = false;

        protected override void OnMainWindowClosing(object sender, CancelEventArgs e) {
            if (!this.callShutdown) {
                var result = System.Windows.MessageBox.Show(Gui.FileTransferClient.Properties.Resources.Confirm_Close, Gui.FileTransferClient.Properties.Resources.Text_Close, MessageBoxButton.OKCancel);
                if (result != MessageBoxResult.OK) {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnMainWindowClosing(sender, e);
        }

        protected override void OnMainWindowClosed(object sender, EventArgs e) {
            if (this.StartupArguments != null && this.StartupArguments.Session != null) {
                if (this.StartupArguments.Session.ApiService != null && this.StartupArguments.Session.Callback != null) {
                    var id = this.StartupArguments.Id;
                    var session = this.StartupArguments.Session;
                    var service = this.StartupArguments.Session.ApiService;

                    try {
                        if (service.CancelRequest()) {
                            logger.Info("Cancel.");
                            session.Callback.WaitForCanceled(30);
                            session.ApiService.Completed();
                        } 

                        session.ApiService.Disconnect();
                        session.Close();
                    } catch { }
                }
            }
            base.OnMainWindowClosed(sender, e);
        }

        public override void Shutdown(Models.ExitStatus exitStatus, string message) {
            this.callShutdown = true;
            base.Shutdown(exitStatus, message);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/FileTransferClient;component/app.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main() {
            var app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
