/*
 * Models the credentials used to reach monitored machines. Each ConnectionSetting carries one
 * account for Windows-type targets and one for Linux-type targets. Each account holds plain and
 * byte-array forms of the user name and password, plus protocol, authentication type and key file.
 * RmConnectionSettingUtil resolves the setting for a tree node by climbing through parents until a
 * node with its own rule is found, then picks the account that matches an OS type.
 * RmAccountSettingUtil compares, describes and copies accounts field by field, and
 * ConnectionSetting's Set and Clone build on its copy routine.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
	[Serializable]
	public class AccountSetting
	{
		public string UserName;
		public string Password;
		public Byte[] CryptUserName;
		public Byte[] CryptPassword;
		public AccessProtocol Protocol;
		public AuthenticationType AuthType;
		public string IdentityFile;

		/// <summary>
		/// Defaults are empty credentials, SSH2 and password authentication. The Crypt arrays are
		/// left unset here; ConnectionSetting's constructor or SetAccountSetting fills them.
		/// </summary>
		public AccountSetting()
		{
			this.UserName = "";
			this.Password = "";
			this.Protocol = AccessProtocol.SSH2;
			this.AuthType = AuthenticationType.Password; 
			this.IdentityFile = "";
		}
		public AccountSetting Copy()
		{
			AccountSetting copy = new AccountSetting();
			copy.UserName = this.UserName;
			copy.Password = this.Password;
			copy.Protocol = this.Protocol;
			copy.AuthType = this.AuthType;
			copy.IdentityFile = this.IdentityFile;
			return copy;
		}

		/// <summary>
		/// Any value other than SSH1 maps to the SSH2 string. This is the same fallback
		/// GetAccessProtocol uses for any string other than the SSH1 one.
		/// </summary>
		public static string GetAccessProtocolStr(AccessProtocol protocol)
		{
			switch (protocol)
			{
			case AccessProtocol.SSH1:
				return RmSvif.ProtocolSSH1;
			case AccessProtocol.SSH2:
				return RmSvif.ProtocolSSH2;
			default:
				return RmSvif.ProtocolSSH2;
			}
		}

		public static AccessProtocol GetAccessProtocol(string protocol)
		{
			if (RmSvif.ProtocolSSH1 == protocol)
			{
				return AccessProtocol.SSH1;
			}
			return AccessProtocol.SSH2;
		}
		public static string GetAuthenticationTypeStr(AuthenticationType authtype)
		{
			switch (authtype)
			{
				case AuthenticationType.PublicKey:
					return RmSvif.AuthPublicKey;
				case AuthenticationType.Password:
					return RmSvif.AuthPassword;
				default:
					return RmSvif.AuthPassword;
			}
		}
		/// <summary>
		/// Same pattern as the protocol pair: only an exact, case-sensitive match on the public-key
		/// string selects PublicKey, and every other string falls back to Password.
		/// </summary>
		public static AuthenticationType GetAuthenticationType(string authtype)
		{
			if (RmSvif.AuthPublicKey == authtype)
			{
				return AuthenticationType.PublicKey;
			}
			return AuthenticationType.Password;
		}
	}

	[Serializable]
	public class ConnectionSetting : ICloneable
	{
		/// <summary>
		/// Both accounts are exposed through read-only properties, and Set changes these same
		/// objects in place rather than replacing them.
		/// </summary>
		private AccountSetting _windowsAccount;
		public AccountSetting WindowsAccount { get { return this._windowsAccount; }}
		private AccountSetting _linuxAccount;
		public AccountSetting LinuxAccount { get { return this._linuxAccount; }}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Value equality: two settings are equal when both account pairs match under
		/// EqualsAccountSetting. The crypt byte arrays take no part in the comparison.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj != null && obj is ConnectionSetting)
			{
				ConnectionSetting o = (ConnectionSetting)obj ;
				return RmAccountSettingUtil.EqualsAccountSetting(this._linuxAccount, o._linuxAccount) &&
					RmAccountSettingUtil.EqualsAccountSetting(this._windowsAccount, o._windowsAccount) ;
			}
			return false ;
		}

		/// <summary>
		/// Both accounts start with empty strings. Their byte-array forms are produced by
		/// EncodeCryptoString from those same empty values, so plain and encoded forms agree from
		/// the start.
		/// </summary>
		public ConnectionSetting()
		{
			this._windowsAccount = new AccountSetting();
			this._windowsAccount.CryptUserName = Cryptography.EncodeCryptoString(this._windowsAccount.UserName);
			this._windowsAccount.CryptPassword = Cryptography.EncodeCryptoString(this._windowsAccount.Password);
			this._linuxAccount = new AccountSetting();
			this._linuxAccount.CryptUserName = Cryptography.EncodeCryptoString(this._linuxAccount.UserName);
			this._linuxAccount.CryptPassword = Cryptography.EncodeCryptoString(this._linuxAccount.Password);
		}

		/// <summary>
		/// Copies into the existing account objects, so anyone holding a reference from
		/// WindowsAccount or LinuxAccount sees the new values. A null argument leaves this instance
		/// unchanged.
		/// </summary>
		public void Set(ConnectionSetting setting)
		{
			if (setting == null)
			{
				return ;
			}
			RmAccountSettingUtil.SetAccountSetting(setting.WindowsAccount, this._windowsAccount) ;
			RmAccountSettingUtil.SetAccountSetting(setting.LinuxAccount, this._linuxAccount) ;
		}

		#region ICloneable メンバ

		/// <summary>
		/// A fresh setting receives this one's values through Set, which clones the byte arrays.
		/// The clone therefore shares no account objects or arrays with the original.
		/// </summary>
		public object Clone()
		{
			ConnectionSetting result = new ConnectionSetting();
			result.Set(this) ;
			return result ;
		}

		#endregion
	}

	public class RmConnectionSettingUtil
	{
		/// <summary>
		/// Walks up the tree. A server or group node whose rule has the UseCustomizeSetting or
		/// UsePVMSetting flag supplies its own ConnectionSettingInformation; otherwise its parent
		/// is asked, which can end at RootNode. For example, a server with neither flag under a
		/// group with UseCustomizeSetting gets the group's setting. A null node, an unknown node
		/// type, or a null setting at the resolved level yields a new default setting.
		/// </summary>
		public static ConnectionSetting GetConnectionSetting(Node node)
		{
			if (node == null)
			{
				return new ConnectionSetting();
			}

			ConnectionSetting setting = null ;
			if (node is ServerNode)
			{
				ServerNode sNode = (ServerNode)node;
				// Each flag is tested by masking, so a rule that combines other flags with either
				// of these two still counts.
				if ((sNode.GetConnectionRule & AcquireConnectionSettingRule.UseCustomizeSetting) == AcquireConnectionSettingRule.UseCustomizeSetting ||
					(sNode.GetConnectionRule & AcquireConnectionSettingRule.UsePVMSetting) == AcquireConnectionSettingRule.UsePVMSetting)
				{
					setting = sNode.ConnectionSettingInformation ;
				}
				else
				{
					setting = GetConnectionSetting(sNode.Parent);
				}
			}
			else if (node is ServerGroupNode)
			{
				ServerGroupNode sgNode = (ServerGroupNode)node;
				if ( (sgNode.GetConnectionRule & AcquireConnectionSettingRule.UseCustomizeSetting) == AcquireConnectionSettingRule.UseCustomizeSetting ||
					(sgNode.GetConnectionRule & AcquireConnectionSettingRule.UsePVMSetting) == AcquireConnectionSettingRule.UsePVMSetting)
				{
					setting = sgNode.ConnectionSettingInformation ;
				}
				else
				{
					setting = GetConnectionSetting(sgNode.Parent);
				}
			}
			else if (node is RootNode)
			{
				setting = ((RootNode)node).ConnectionSettingInformation ;
			}

			if (setting != null)
			{
				return setting;
			}

			return new ConnectionSetting();
		}

		/// <summary>
		/// Windows and HyperV use the Windows account; Linux, ESX and Xen use the Linux account;
		/// Other gets a fresh default account. An OS type outside these cases returns null, while a
		/// null setting returns a new default account.
		/// </summary>
		public static AccountSetting GetAccount(ConnectionSetting setting, OSType ostype)
		{
			if (setting == null)
			{
				return new AccountSetting();
			}

			AccountSetting accountSetting = null ;
			switch (ostype)
			{
			case OSType.Windows:
			case OSType.HyperV:
				accountSetting = setting.WindowsAccount ;
				break;
			case OSType.Linux:
			case OSType.ESX:
			case OSType.Xen:
				accountSetting = setting.LinuxAccount ;
				break;
			case OSType.Other:
				accountSetting = new AccountSetting() ;
				break;
			}
			return accountSetting ;
		}
	}

	public class RmAccountSettingUtil
	{
		/// <summary>
		/// Builds a log message naming the fields that differ. For example, accountTypeName "Linux"
		/// with only Password differing gives "Linux Account's Password is changed". A null on
		/// either side gives "Linux Account is Removed or Added", and the same reference on both
		/// sides gives "Linux Account is not changed."
		/// </summary>
		public static string GetAccountChangedMsg(AccountSetting a, AccountSetting b, string accountTypeName)
		{
			string result = accountTypeName ;
			AccountSetting a1 = a;
			AccountSetting b1 = b;
			if (a1 == null || b1 == null)
			{
				result += " Account is Removed or Added";
			}
			else
			{
				if (a1 == b1)
				{
					result += " Account is not changed." ;
					return result ;
				}

				result += " Account's ";
				if (!string.Equals(a1.UserName, b1.UserName))
				{
					result += "UserName " ;
				}
				if (!string.Equals(a1.Password, b1.Password))
				{
					result += "Password " ;
				}
				if (a1.Protocol != b1.Protocol)
				{
					result += "Protocol " ;
				}
				if (!string.Equals(a1.IdentityFile, b1.IdentityFile))
				{
					result += "IdentityFile " ;
				}
				result += "is changed" ;
			}
			return result ;
		}

		/// <summary>
		/// A null on either side, including both, gives false. Otherwise, the same reference, or a
		/// match on name, password, protocol, auth type and identity file, gives true. The static
		/// string.Equals compares ordinally and case-sensitively.
		/// </summary>
		public static bool EqualsAccountSetting(AccountSetting accountA, AccountSetting accountB)
		{
			if (accountA != null && accountB != null)
			{
				if (accountA == accountB)
				{
					return true ;
				}
				return string.Equals(accountA.UserName, accountB.UserName) &&
					string.Equals(accountA.Password, accountB.Password) &&
					accountA.Protocol == accountB.Protocol &&
					accountA.AuthType == accountB.AuthType &&
					string.Equals(accountA.IdentityFile, accountB.IdentityFile) ;
			}
			return false ;
		}

		/// <summary>
		/// Overwrites destAccount in place. A null source resets it to the defaults a new
		/// ConnectionSetting gets and re-encodes the empty strings. Byte arrays are cloned, so
		/// source and destination never share a buffer.
		/// </summary>
		public static void SetAccountSetting(AccountSetting sourceAccount, AccountSetting destAccount)
		{
			if (destAccount == null)
			{
				return ;
			}
			if (sourceAccount != null)
			{
				destAccount.UserName = sourceAccount.UserName ;
				destAccount.CryptUserName = CloneByteArray(sourceAccount.CryptUserName) ;
				destAccount.Password = sourceAccount.Password ;
				destAccount.CryptPassword = CloneByteArray(sourceAccount.CryptPassword) ;
				destAccount.Protocol = sourceAccount.Protocol;
				destAccount.AuthType = sourceAccount.AuthType;
				destAccount.IdentityFile = sourceAccount.IdentityFile;
			}
			else
			{
				destAccount.UserName = "";
				destAccount.Password = "" ;
				destAccount.Protocol = AccessProtocol.SSH2;
				destAccount.AuthType = AuthenticationType.Password;
				destAccount.IdentityFile = "";
				destAccount.CryptUserName = Cryptography.EncodeCryptoString(destAccount.UserName);
				destAccount.CryptPassword = Cryptography.EncodeCryptoString(destAccount.Password);
			}
		}

		/// <summary>
		/// Null stays null; otherwise the result is a new array of the same length with the
		/// contents copied.
		/// </summary>
		private static byte[] CloneByteArray(byte[] src)
		{
			if (src == null)
			{
				return null;
			}
			else
			{
				byte[] target = new byte[src.Length];
				Array.Copy(src, target, src.Length);
				return target;
			}
		}
	}
}
