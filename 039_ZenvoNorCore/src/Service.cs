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
            // RequestAdditionalTime takes milliseconds, so SCMTimeout counts seconds; 30 gives
            // 30000 ms.
            RequestAdditionalTime(this.componentManager.SCMTimeout * 1000);
            this.componentManager.Start();
        }

        protected override void OnStop()
        {
            RequestAdditionalTime(this.componentManager.SCMTimeout * 1000);
            if (this.componentManager != null)
            {
                this.componentManager.Dispose();
            }
        }

        /// <summary>
        /// Called on system shutdown instead of OnStop, so the manager is disposed here too.
        /// </summary>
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
                // Set in finally so a second Dispose call skips releasing components even if the
                // first threw.
                disposed = true;
            }
        }

        private void InitializeComponent()
        {
            this.AutoLog = false;
            this.ServiceName = "PVMService";
        }
    }
}
