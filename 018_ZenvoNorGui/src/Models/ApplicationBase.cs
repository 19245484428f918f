using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using ZenvoNor.Gui.Helper;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.Models
{
    /// <summary>
    /// Application of a console tool: on startup a console's OnAppStartupImpl creates its main
    /// window (CreateMainWindow) and reads its arguments (Initialize); an ApplicationExit or a bad
    /// argument ends the application with its exit status and message.
    /// </summary>
    public abstract class ApplicationBase : Application
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(ApplicationBase));

        private Mutex instanceLock;

        public ConsoleArguments Arguments { get; protected set; }

        public ProductInfo ProductInfo { get; protected set; }

        protected ApplicationBase()
        {
            ProductInfo = new ProductInfo();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
        }

        /// <summary>Runs work on a thread-pool thread, logging what it throws.</summary>
        public static void QueueUserWorkItem(WaitCallback callback)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    logger.Exception(ex, "Unhandled exception in a worker.");
                }
            });
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                OnAppStartupImpl();
            }
            catch (ApplicationExit ex)
            {
                Shutdown(ex.ExitStatus, ex.Message);
            }
            catch (ConsoleArgumentException ex)
            {
                logger.Exception(ex, "Invalid arguments.");
                Shutdown(ExitStatus.Fail_InvalidArgument, ex.Message);
            }
            catch (Exception ex)
            {
                logger.Exception(ex, "Failed to start.");
                Shutdown(ExitStatus.Fail_UnhandledDuringStartup, Gui.Properties.Resources.Msg_Error_UnhandledException);
            }
        }

        protected abstract void OnAppStartupImpl();

        protected T CreateMainWindow<T>() where T : Window, new()
        {
            var window = new T();
            MainWindow = window;
            window.Closing += OnMainWindowClosing;
            window.Closed += OnMainWindowClosed;
            return window;
        }

        /// <summary>Reads and checks the arguments, then takes the one-instance lock of the console.</summary>
        protected void Initialize<T>() where T : ConsoleArguments, new()
        {
            var arguments = new T();
            arguments.Validate();
            Arguments = arguments;
            InitializeLock(GetType().Namespace);
        }

        /// <summary>
        /// One console per target machine: a second start for the same machine ends with
        /// Msg_Error_MultipleInstance.
        /// </summary>
        protected virtual void InitializeLock(string ns)
        {
            bool createdNew;
            instanceLock = new Mutex(true, string.Format("{0}.{1}", ns, Arguments.MachineId), out createdNew);
            if (!createdNew)
            {
                throw new ApplicationExit(ExitStatus.Fail_FailStart, Gui.Properties.Resources.Msg_Error_MultipleInstance);
            }
        }

        protected virtual void OnMainWindowClosing(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnMainWindowClosed(object sender, EventArgs e)
        {
            if (instanceLock != null)
            {
                instanceLock.ReleaseMutex();
                instanceLock = null;
            }
        }

        /// <summary>Shows the message of a failed exit, then ends with the status as exit code.</summary>
        public virtual void Shutdown(ExitStatus exitStatus, string message)
        {
            logger.Info("Shutdown: {0} {1}", exitStatus, message);
            if (!exitStatus.IsSucceeded() && !string.IsNullOrEmpty(message))
            {
                ErrorBox.Show(message);
            }
            Shutdown((int)exitStatus);
        }
    }
}
