using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VCNSProvider.Operation.Collect
{
    /// <summary>
    /// Implements RefreshHardware operation
    /// </summary>
    public class RefreshHardware : VCNSOperationBase, IRefreshHardware
    {
        /// <summary>
        /// Hardware device that will be refreshed.
        /// </summary>
        private ModelBase device;

        /// <summary>
        /// Creates a new instance of the RefreshHardware class that takes the parameter.
        /// </summary>
        /// <param name="hardware">The hardware device which is operation subject.</param>
        public RefreshHardware(ModelBase hardware) : base(null, false, Resources.OperationRefreshAll, false)
        {
            // The device is stored only to be returned by HardwareDevice; this operation does no
            // work of its own.
            device = hardware;
        }

        /// <summary>
        /// The operation tracing start.
        /// </summary>
        protected override void LoggingStart() { }
        /// <summary>
        /// The operation tracing end.
        /// </summary>
        protected override void LoggingEnd() { }

        /// <summary>
        /// Validates the operation parameters.
        /// </summary>
        protected override void ValidateParameter() { }

        /// <summary>
        /// The main operation of RefreshHardware
        /// </summary>
        protected override void MainOperation() {
        }

        /// <summary>
        /// Gets a ModelBase instance related to the physical device (register target or update target).
        /// </summary>
        public ModelBase HardwareDevice
        {
            // Returns the object given to the constructor, which may be null.
            get { return this.device; }
        }
    }
}
