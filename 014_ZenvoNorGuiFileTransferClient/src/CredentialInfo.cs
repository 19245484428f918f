/*
 * Holds an account string and a SecureString password, and works out the domain and user name from
 * the account each time they are read.
 */
using System;
using System.Security;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class CredentialInfo : ICredentialInfo
    {
        public NotifyProperty<string> AccountProperty { get; private set; }
        internal SecureString PasswordProperty { get; set; }

        /// <summary>
        /// Each getter splits the current account value again, so an edit to AccountProperty shows
        /// up on the next read.
        /// </summary>
        public string DomainName { get { string domain, name; SplitAccount(AccountProperty.Value, out domain, out name); return domain; } }
        public string AccountName { get { string domain, name; SplitAccount(AccountProperty.Value, out domain, out name); return name; } }

        public SecureString Password { get { return PasswordProperty; } }

		public CredentialInfo()
		{
			NotifyProperty.SetNewInstance(this);
		}

		/// <summary>
		/// Handles the name@domain and domain\name forms, and checks for '@' first. For A@B the
		/// name is A and the domain is B, and B\A gives the same result. A blank account gives null
		/// for both. An account with no separator gives a null domain and uses the whole string as
		/// the name.
		/// </summary>
		private void SplitAccount(string account, out string domain, out string name)
		{
			if( string.IsNullOrWhiteSpace( account ) ) {
                domain = null; name = null;
				return ;
			}

			if( account.Contains( "@" ) ) {
				string[] split_accounts = account.Split( new char[]{'@'} );
				domain = split_accounts[ 1 ];
				name   = split_accounts[ 0 ];
			}
			else if( account.Contains( "\\" ) ) {
				string[] split_accounts = account.Split( new char[]{'\\'} );
				domain = split_accounts[ 0 ];
				name   = split_accounts[ 1 ];
			}
			else {
				domain = null; name = account;
			}
		}
    }
}
