using System.Net;

namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// Pair of an IP address and its netmask.
    /// </summary>
    public class IPandNetmask
    {
        #region Public Property

        /// <summary>
        /// The IP address.
        /// </summary>
        public IPAddress IpAddress { get; set; }

        /// <summary>
        /// The netmask.
        /// </summary>
        public IPAddress Netmask { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of IPandNetmask class.
        /// </summary>
        public IPandNetmask()
        {
            // Both addresses stay null until the caller sets them.
            IpAddress = null;
            Netmask = null;
        }

        #endregion
    }
}
