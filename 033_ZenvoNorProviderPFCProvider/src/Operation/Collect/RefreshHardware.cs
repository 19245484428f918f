using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider.Operation.Collect
{
    /// <summary>
    /// Class to refresh collect the hardware such as a host, spine and leaf all of PF designation (before renamed PFC as the same period of SPPFC develeopment).
    /// </summary>
    public class RefreshHardware : PFCOperationBase, IRefreshHardware
    {
        #region Public Property

        /// <summary>
        /// Target device for refresh.
        /// </summary>
        public ModelBase HardwareDevice { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of RefreshHardware class.
        /// </summary>
        /// <param name="device">Target device for refresh.</param>
        public RefreshHardware(ModelBase device)
            : base(null, false, string.Empty)
        {
            // The constructor only stores the device, and the operation itself does nothing with
            // it.
            HardwareDevice = device;
        }

        #endregion

        #region override BaseClass Methods

        /// <summary>
        /// Validate the parameter of the refresh hardware operation.
        /// </summary>
        protected override void ValidateParameter()
        {
            // no validation
        }

        /// <summary>
        /// no operation.
        /// </summary>
        protected override void Worker()
        {
            // no operation
        }
        
        /// <summary>
        /// no operation.
        /// </summary>
        protected override void MainOperation()
        {
            // no operation
        }
        
        #endregion
    }
}
