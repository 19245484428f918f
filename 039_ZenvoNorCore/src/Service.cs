/*
 * Runs as a Windows service that hands its work to the ComponentManager singleton. OnStart fetches
 * the instance, asks the control manager for more time and then starts it. OnStop and OnShutdown
 * dispose it. Dispose frees the designer components once, guarded by a flag.
 */
namespace ZenvoNor.Core
{
    public class Service : System.ServiceProcess.ServiceBase
    {
        private ComponentManager componentManager;

        private System.ComponentModel.IContainer components;

        private bool disposed;

        public Service()
        {
            this.InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            this.componentManager = ComponentManager.Instance;
            // SCMTimeout is multiplied by 1000 because the request takes milliseconds, so a value
            // of 30 asks for 30000 ms; the request comes before Start so a slow startup is not cut
            // off.
            RequestTime(this.componentManager.SCMTimeout * 1000);
            this.componentManager.Start();
        }

        protected override void OnStop()
        {
            RequestTime(this.componentManager.SCMTimeout * 1000);
            if (this.componentManager != null)
            {
                this.componentManager.Dispose();
            }
        }

        protected override void OnShutdown()
        {
            if (this.componentManager != null)
            {
                this.componentManager.Dispose();
            }

            base.OnShutdown();
        }

        protected override void Dispose(bool disposing)
        {
            // The finally block runs base disposal and sets the flag even if disposing the
            // components throws; the flag keeps them from being released a second time.
            try
            {
                if (!this.disposed)
                {
                    if (disposing && (this.components != null))
                    {
                        this.components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
                disposed = true;
            }
        }

        /// <summary>
        /// Asks the service control manager for more time. Mono's mono-service has none and throws
        /// NotImplementedException there, so the request is skipped.
        /// </summary>
        private void RequestTime(int milliseconds)
        {
            try
            {
                RequestAdditionalTime(milliseconds);
            }
            catch (System.NotImplementedException)
            {
            }
        }

        /// <summary>
        /// With AutoLog off, the base class writes no start or stop entries to the event log; the
        /// service runs under the name PVMService.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoLog = false;
            this.ServiceName = "PVMService";
        }
    }
}
