using System.Security;

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents credential information interface.
    /// </summary>
    public interface ICredentialInfo
    {
        #region Properties
        /// <summary>
        /// Gets the name of the domain.
        /// </summary>
        /// <value>The name of the domain.</value>
        string DomainName { get; }
        /// <summary>
        /// Gets the name of the account.
        /// </summary>
        /// <value>The name of the account.</value>
        string AccountName { get; }
        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>The password.</value>
        SecureString Password { get; }

        #endregion
    }
}
