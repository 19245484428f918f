/*
 * Declares a single read-only CIM class name that implementing types expose.
 */
namespace ZenvoNor.Provider.Smis {
    using System.Security.Cryptography.X509Certificates;
    using System.Net.Security;
    using System.Web.Services.Protocols;
    using ZenvoNor;
    using ZenvoNor.Provider;
    using ZenvoNor.Provider.Storage;
   


    #region ICIMObject
    /// <summary>
    /// ICIMObject interface.
    /// </summary>
    public interface ICIMObject
    {
        /// <summary>
        /// Implementers return their CIM class name.
        /// </summary>
        string CIM_CLASS_NAME { get; }
    }
    #endregion
}
