/*
 * Manages API user accounts, meaning any account whose extended parameters hold both an access key
 * id and a secret access key. CreateApiKey's ParseParams first stores the user name and an
 * optional description. Invoke then requires an existing administrator that is not an API user,
 * builds an account with a random password and a fresh key pair, and creates it under the first
 * role that carries the Administrator flag. Every random string comes from one shared
 * RijndaelManaged instance whose key is regenerated on each call.
 */
namespace ZenvoNor.Tools.Control {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Security.Cryptography;
	using ZenvoNor.Model;

	abstract class ApiKeyCommandBase : CommandBase {
		protected const string AccessKeyId = "AccessKeyId";
		protected const string SecretAccessKey = "SecretAccessKey";

		/// <summary>
		/// Used here only as a source of random bytes: GenerateKey replaces Key on every call, so
		/// consecutive strings differ.
		/// </summary>
		RijndaelManaged aes = new RijndaelManaged();

		/// <summary>
		/// The name match ignores case, and accounts that are not API users are skipped even when
		/// their name matches. Finding no match throws instead of returning null.
		/// </summary>
		protected UserAccount GetApiUserAccount(string userName) {
			foreach (UserAccount account in this.EnumerateUserAccount()) {
				if (this.IsApiUser(account) &&
					account.Name.Equals(userName, StringComparison.OrdinalIgnoreCase)) {
					return account;
				}
			}
			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "UserName", userName));
		}

		/// <summary>
		/// Queries the proxy afresh on every call, so each helper that enumerates makes its own
		/// round trip.
		/// </summary>
		protected List<UserAccount> EnumerateUserAccount() {
			return Context.Instance.Proxy.EnumerateUserAccount().ToList();
		}

		protected bool IsApiUser(UserAccount user) {
			return user.ExtendedParameters != null &&
				user.ExtendedParameters.ContainsKey(AccessKeyId) &&
				user.ExtendedParameters.ContainsKey(SecretAccessKey);
		}

		/// <summary>
		/// True only when at least one administrator account lacks the key pair, which Invoke
		/// requires before it will create an API administrator.
		/// </summary>
		protected bool HasNormalAdminAccount() {
			foreach (UserAccount user in this.EnumerateUserAccount()) {
				if (!this.IsApiUser(user) && user.Authority == ZenvoNor.UserAccountType.Administrators) {
					return true;
				}
			}
			return false;
		}

		protected Role GetAdministratorRole() {
			foreach (Role role in Context.Instance.Proxy.EnumerateInitRole("en")) {
				// Uses a bitwise test, so a role that combines Administrator with other flags also
				// matches. The first such role in enumeration order wins.
				if ((role.RoleType & ZenvoNor.RoleType.Administrator) == ZenvoNor.RoleType.Administrator) {
					return role;
				}
			}
			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Role", "Administrator"));
		}

		protected Dictionary<string, string> GenerateApiKey() {
			return this.UpdateApiKey(null);
		}

		/// <summary>
		/// A passed dictionary is changed in place and returned, and any existing key pair in it is
		/// overwritten. A null argument yields a new dictionary. Only the secret goes through
		/// Encrypt; the id is stored exactly as generated.
		/// </summary>
		protected Dictionary<string, string> UpdateApiKey(Dictionary<string, string> currentExtendedParameters) {
			if (currentExtendedParameters == null) {
				currentExtendedParameters = new Dictionary<string, string>();
			}
			currentExtendedParameters[AccessKeyId] = this.GenerateRandomString();
			currentExtendedParameters[SecretAccessKey] = this.Encrypt(this.GenerateRandomString());
			return currentExtendedParameters;
		}

		/// <summary>
		/// RijndaelManaged defaults to a 256-bit key, so each result is 32 random bytes encoded as
		/// a 44-character Base64 string.
		/// </summary>
		protected string GenerateRandomString() {
			aes.GenerateKey();
			return System.Convert.ToBase64String(aes.Key);
		}

		protected string Encrypt(string text) {
			return Encoding.Encode(text);
		}

		protected string Decrypt(string text) {
			return Encoding.Decode(text);
		}
	}

	[CommandConstants(MinParamNumber = 1, Options = new string[] { "-description" })]
	[CommandAttribute("create apikey", Alias = "apikey create")]
	[CommandAttribute("apikey create", Help = "COMMANDCreateApiKey", Description = "TargetCreateApiKey")]
	class CreateApiKey : ApiKeyCommandBase {
		protected string userName;
		protected string description;

		protected override bool ParseParams(string[] args) {
			// User names longer than 32 characters are rejected before any other check.
			if (this.CommandParams[0].Length > 32) {
				this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "UserName", this.CommandParams[0]);
				return false;
			}
			this.userName = this.CommandParams[0];

			if (this.OptionParamTable.ContainsKey("-description")) {
				// The option must carry exactly one value; none or several is reported as a format
				// error.
				if (this.OptionParamTable["-description"].Length != 1) {
					this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-description");
					return false;
				}
				if (this.OptionParamTable["-description"][0].Length > 128) {
					this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-description", this.OptionParamTable["-description"][0]);
					return false;
				}
				this.description = this.OptionParamTable["-description"][0];
			}
			return true;
		}

		protected override string Invoke() {
			Logger.StartMessage();

			if (!this.HasNormalAdminAccount()) {
				throw new Exception(Resource.CreateAdministratorAccountFirst);
			}

			UserAccount account = this.CreateUserAccountModel();
			Role role = this.GetAdministratorRole();
			Context.Instance.Proxy.CreateUserAccount(account, role.Identifier);

			Logger.CompleteMessage();
			return null;
		}

		protected UserAccount CreateUserAccountModel() {
			UserAccount account = new UserAccount();
			account.Name = this.userName;
			// A missing description is stored as an empty string, not null.
			if (this.description != null) {
				account.Description = this.description;
			} else {
				account.Description = string.Empty;
			}
			// The password is a random 44-character string that Invoke neither prints nor returns.
			account.Password = this.GenerateRandomString();
			account.ExtendedParameters.SetItems(this.GenerateApiKey());

			return account;
		}
	}
}
