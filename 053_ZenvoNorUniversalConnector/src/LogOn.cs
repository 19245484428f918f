/*
 * Authenticates a user name and password and returns the account with merged authority. InvokeImpl
 * parses the client IP from the JSON client information, opens an event history and calls
 * VerifyUserAccount. That method checks reserved names, finds the matching web account in the CMDB
 * and hands it to CertifyUser, which does a local password check, a cached LDAP check or a live
 * LDAP bind. Failed checks feed TryLockOut, which counts bad attempts and may disable the account.
 * On success SetLoginDate records the login; on failure the error is logged and rethrown. The LDAP
 * settings are static and shared by all instances.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.ServiceModel;
using System.Text;
using System.DirectoryServices;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Drawing.Imaging;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ログオンAPI
	/// </summary>
	internal class LogOn : AnonymousOperation<UserAccount>
	{
		#region constants and fields

		/// <summary>
		/// ToUserAccountType parses these values from the AccountAuthentication string in the LDAP
		/// settings; each value's bits include those of the one before it (1, 3, 7).
		/// </summary>
		internal enum DPMAccountType
		{
			/// <summary>
			/// 参照権限
			/// </summary>
			Readonly = 0x01,

			/// <summary>
			/// 参照操作権限
			/// </summary>
			Power = 0x03,

			/// <summary>
			/// 設計構築権限
			/// </summary>
			Administrator = 0x07
		}

		/// <summary>
		/// Registry key holding the settings file directory and the certification cache lifetime in
		/// hours; each value is read with the default given at its call site.
		/// </summary>
		private const string REGKEY_LDAP_ROOT = @"SOFTWARE\CALTETIX\PVM\base\LDAP";
		private const string REGKEY_CONFIG_FILEPATH = "ConfigFilePath";
		private const string REGKEY_CACHE_EXPIRATION = "CacheExpiration";
		private const string LdapConfigFileName = "LdapConfig.xml";
		private const int DefaultCacheExpiration = 24;

		/// <summary>
		/// Name of the general parameter giving the failed-attempt limit. TryLockOut does no
		/// counting when it is missing or not an integer, and only counts when it is 0.
		/// </summary>
		private const string MaxLoginAttemptsKey = "MaxLoginAttempts";

		/// <summary>
		/// Shared by every LogOn instance. The static constructor fills it, ReadLdapConfig reloads
		/// it, and a failed reload leaves its previous value.
		/// </summary>
		private static LdapConfig m_LdapConfig;

		/// <summary>
		/// パスワードロック対象とならないエラーコード
		/// -2147016646 アカウントが無効になっています。
		/// </summary>
		List<int> ExemptLockOutErrorCodeList = new List<int>() { -2147016646 };
		#endregion

		#region Properties

		/// <summary>
		/// LDAP認証設定
		/// </summary>
		private static LdapConfig LdapConfig
		{
			get
			{
				// A null config triggers one more read on access, so callers can still get null
				// when the file cannot be read.
				if (m_LdapConfig == null) { ReadLdapConfig(); }
				return m_LdapConfig;
			}
		}

		/// <summary>
		/// キャッシュ有効期限[h]
		/// </summary>
		private int CacheExpiration
		{
			get
			{
				// Read from the registry on every access, so a changed value applies to the next
				// login.
				return ZenvoNor.Utility.GetIntegerRegistryValue(REGKEY_LDAP_ROOT, REGKEY_CACHE_EXPIRATION, DefaultCacheExpiration);
			}
		}

		/// <summary>
		/// ログインIPアドレス
		/// </summary>
		private IPAddress LoginIPAddress { get; set;}

		#endregion

		#region constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="userName">ユーザ名</param>
		/// <param name="password">パスワード</param>
		/// <param name="clientInformation">クライアント情報</param>
		public LogOn(string userName, string password, string clientInformation)
		{
			// Kept in fields because CertifyLocalUser, TryConnectLdap and EntryCertifiedUser read
			// this.password rather than a parameter.
			this.userName = userName;
			this.password = password;
			this.clientInformation = clientInformation;
		}

		/// <summary>
		/// 静的コンストラクタ
		/// </summary>
		static LogOn()
		{
			// .NET実行開始時に1回だけ読み込む
			ReadLdapConfig();
		}
		#endregion

		#region Ldap-Auth

		/// <summary>
		/// LADP認証設定を読み込む
		/// </summary>
		private static void ReadLdapConfig()
		{
			try
			{
				// The directory comes from the registry value, defaulting to the configuration
				// directory, and the file name is fixed. Any exception is only logged.
				string CONF_DIR = ZenvoNor.Utility.GetStringRegistryValue(
					REGKEY_LDAP_ROOT, REGKEY_CONFIG_FILEPATH, ZenvoNor.Utility.GetConfDirectoryPath()
				);
				string CONF_FILE = Path.Combine(CONF_DIR, LdapConfigFileName);
				m_LdapConfig = LdapConfig.ReadXml(CONF_DIR, CONF_FILE);
			}
			catch (Exception ex)
			{
				Logger.DebugLogging(DLevel.WARNING, ex.Message);
			}
		}
		#endregion

		#region Utility

		private UniversalConnectorEvent eventData;

		private string userName = String.Empty;
		private string password = string.Empty;
		private string clientInformation =string.Empty;

		/// <summary>
		/// パラメータのバリデート
		/// </summary>
		override protected void ValidateParameter()
		{
			// A null or empty user name or password is rejected with the same generic
			// account-not-found message as a wrong password.
			if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
			{
				throw new ArgumentException(
					string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageAccountNotFound, "UserName or Password error")
				);
			}
		}

		/// <summary>
		/// ログオン処理(非同期)
		/// </summary>
		/// <returns>ユーザアカウント情報</returns>
		override protected UserAccount InvokeImpl()
		{
			// Parsed before verification because VerifyUserAccount copies LoginIPAddress into the
			// account it finds; a null result just leaves the IP unset.
			LoginIPAddress = GetClientIPAddress(clientInformation);
			// 該当ユーザによるLogOn時の操作ログを生成
			eventData = new UniversalConnectorEvent();
			eventData.SetEventInfo();

			// ログに記録するユーザ名はクライアントから渡された情報を用いる
			// prsデフォルトユーザは、ログオンユーザ名が記録できないため、prsデフォルトユーザ以外はユーザ名をクライアントから渡された情報を用いる。
			if (userName == "SystemCenterSuperUser_PrivateInternalProduct")
			{
				eventData.CreateEventHistory("System", "LogOn", LoginIPAddress);
			}
			else
			{
				eventData.CreateEventHistory(userName, "LogOn", LoginIPAddress);
			}

			//ユーザーアカウント情報を取得
			UserAccount logonUser = null;
			string message;
			try
			{
				try
				{
					// Every failure, including a null result, is logged as a failed login with the
					// user name and exception message and then rethrown unchanged. The finally
					// block ends the event either way, so the success log below is written with
					// the ID of an already ended event.
					logonUser = VerifyUserAccount(userName, password, clientInformation);
					if (logonUser == null)
					{
						throw new ArgumentException(
							string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageAccountNotFound, "UserName or Password error")
						);
					}
				}
				catch (Exception ex)
				{
					message = string.Format(CultureInfo.InvariantCulture, Resource.FailedToLogin, userName, ex.Message);
					Logger.DebugLogging(DLevel.ERROR, message);
					ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.ERROR_USER, message);
					throw;
				}
			}
			finally
			{
				eventData.EndEvent();
			}
			Logger.DebugLogging(DLevel.DEBUG, "userName          : " + logonUser.Name);
			Logger.DebugLogging(DLevel.DEBUG, "clientInformation : " + clientInformation);
			//ログインIPアドレス生成
			logonUser.LoginIPAddress = LoginIPAddress;

            String ActivityId = UserManagement.CurrentSessionId;
            int thread = Thread.CurrentThread.ManagedThreadId;
            if (Logging)
            {
                string log = "Thread Id [ " + thread + " ]";
                if (!string.IsNullOrEmpty(ActivityId))
                {
                    log += " : SessionId = " + ActivityId;
                }
                Logger.DebugLogging(DLevel.DEBUG, log);
            }

			// After logging, SetLoginDate stores the UTC login time and resets the failed-attempt
			// count. The account is then returned with its authority merged again, which also
			// covers the in-memory accounts built in VerifyUserAccount.
			ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.USER, string.Format(CultureInfo.CurrentCulture, Resource.LogOn, logonUser.Name));

			//PVM2.1R4対応 ログオン時間を記録する
			SetLoginDate(logonUser);

			//認証されたユーザーアカウントを返却
			return RoleUtility.MergeUserAuthority(logonUser);
		}

		/// <summary>
		/// クライアントIP(ログインIP)アドレスの取得
		/// </summary>
		/// <param name="clientInformation">クライアント情報</param>
		/// <returns>クライアントIP(ログインIP)アドレス</returns>
		private IPAddress GetClientIPAddress(string clientInformation)
		{
			// Client information is JSON for ClientInformation. Any deserialisation or
			// address-parse error makes the method return null rather than fail the login.
			if (string.IsNullOrEmpty(clientInformation))
			{
				return null;
			}
			try
			{
				var js = new DataContractJsonSerializer(typeof(ClientInformation));
				// The string is turned into UTF-16 bytes (Encoding.Unicode) so the serializer can
				// read it from a stream.
				Byte[] info = System.Text.Encoding.Unicode.GetBytes(clientInformation);
				MemoryStream mstream = new MemoryStream(info);
				var ci = (ClientInformation)js.ReadObject(mstream);
				Logger.DebugLogging(DLevel.DEBUG, String.Format("ClientIPAddress = [{0}]", ci.ClientIPAddress==null?"null":ci.ClientIPAddress.ToString()));

				IPAddress ipAddress = null;
				if(!string.IsNullOrEmpty(ci.ClientIPAddress))
				{
					ipAddress = IPAddress.Parse(ci.ClientIPAddress);
				}

				//ClientIPAddressが取得できなかった場合は、対象アドレスを返す
				if(ipAddress == null)
				{
					return ipAddress;
				}
				//LoopBackアドレスでない場合は、対象アドレスを返す
				if(!IPAddress.IsLoopback(ipAddress))
				{
					return ipAddress;
				}

				//LoopbackアドレスだったとしてもローカルのIPアドレスを取得してそれを返す
				//取得できない場合は、取得したLoopbackアドレスを返却する
				var localAdd = GetLocalIPAddress();
				if(localAdd != null)
				{
					return localAdd;
				}
				return ipAddress;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// ローカルIPアドレスを取得
		/// </summary>
		/// <returns></returns>
		private IPAddress GetLocalIPAddress()
		{
			// Returns the first IPv4 address DNS lists for this host, otherwise the last IPv6
			// address seen, otherwise null. DNS errors propagate to GetClientIPAddress, which
			// turns them into null.
			IPAddress result = null;
			String machineName = Dns.GetHostName();
			IPAddress[] ipAddressList = Dns.GetHostAddresses(machineName);

			foreach (IPAddress ipA in ipAddressList)
			{
				if (ipA.AddressFamily == AddressFamily.InterNetwork)
				{
					return ipA;
				}
				else if (ipA.AddressFamily == AddressFamily.InterNetworkV6)
				{
					result = ipA;
				}
			}
			return result;
		}

		private void SetLoginDate(UserAccount logonUser)
		{
			// Accounts with no stored identity are skipped, such as the fallback administrator,
			// which is built with Guid.Empty.
			if (logonUser == null || logonUser.Identifier == Guid.Empty)
			{
				return;
			}

			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				Dao.UserAccount userAccountDao = tran.GetDao<Dao.UserAccount>();
				// A fresh copy is read so that only LoginDate, InvalidLoginAttempts and
				// LoginIPAddress change. Resetting the attempts to 0 means failures before a
				// successful login never carry over toward lockout.
				UserAccount user = userAccountDao.Read(logonUser.Identifier);
				if (user == null)
				{
					return;
				}

				user.LoginDate = DateTime.UtcNow;
				user.InvalidLoginAttempts = 0;
				user.LoginIPAddress = logonUser.LoginIPAddress;

				userAccountDao.Update(user);
				tran.Commit();
				// The stored time is copied back so the returned account shows the same LoginDate.
				logonUser.LoginDate = user.LoginDate;
			}
		}

		/// <summary>
		/// アカウントを認証する
		/// </summary>
		/// <param name="userName">認証対象のユーザ名</param>
		/// <param name="password">認証対象のパスワード</param>
		/// <param name="clientInformation">使用しない</param>
		/// <returns>認証したユーザアカウント</returns>
		public UserAccount VerifyUserAccount(string userName, string password, string clientInformation) {
			UserAccount targetUser = null;
			// The reserved system user name is accepted only with its own client token, and
			// ac_user (in any letter case) only with its own token. Both checks run before any
			// database access.
			if (userName == "SystemCenterSuperUser_PrivateInternalProduct" && clientInformation != "SystemCenterUserAccessCertification")
			{
				throw new ArgumentException(
					string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageAccountNotFound, "UserName or Password error")
				);
			}
			if (userName.ToUpper() == "ac_user".ToUpper() && clientInformation != "ACUserAccessCertification")
			{
				throw new ArgumentException(
					string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageAccountNotFound, "UserName or Password error")
				);
			}
			// The reserved system user gets an in-memory Administrators account named "System",
			// with no password check and no database lookup.
			if (userName == "SystemCenterSuperUser_PrivateInternalProduct" && clientInformation == "SystemCenterUserAccessCertification")
			{
				targetUser = new UserAccount();
				userName = targetUser.Name = "System";
				targetUser.Description = "SystemCenterSuperUser_PrivateInternalProduct";
				targetUser.Authority = UserAccountType.Administrators;
				Logger.DebugLogging(DLevel.DEBUG, "userName          : " + userName);
				return targetUser;
			}

			//DBに設定されているアカウントで認証を行い、
			int validAdminUserCount = 0;
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				// 1.Daoクラスのインスタンス化
				Dao.UserAccount userAccountDao = tran.GetDao<Dao.UserAccount>();
				
				//2.アカウントの存在チェック
				targetUser = null;
				// Every web account is merged and then compared by exact, case-sensitive name.
				// There is no break, so if two accounts share a name the last one enumerated wins.
				foreach (UserAccount user in userAccountDao.Enumerate(UserType.Web))
				{
				//3.有効化チェック
					UserAccount mergedUser = RoleUtility.MergeUserAuthority(user);
				//4.アカウントの存在チェック
					if (mergedUser.Name != userName)
					{
						continue;
					}
					targetUser = mergedUser;
					targetUser.LoginIPAddress = LoginIPAddress;
				}
				// Read in the same transaction; a positive count rules out the built-in fallback
				// account below.
				validAdminUserCount = userAccountDao.GetValidAdminUserCount();
			}

			//LDAP認証
			UserAccount certifiedUser = CertifyUser(targetUser);
			// CertifyUser returns null only when no account matched, because its other paths
			// return the user or throw. Reaching the count check therefore means the name matched
			// no web account.
			if (certifiedUser != null)
			{
				if (targetUser.Name == "ac_user")
				{
					clientInformation = "";
				}
				return certifiedUser;
			}

			if (validAdminUserCount > 0)
			{
				// 管理者アカウントが存在する場合は認証失敗と判断する
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAccountNotFound, "UserName or Password error")
				);
			}

			//隠し管理者アカウント
			//以下の場合認証失敗としてArgumentExceptionをスローする。
			//①[管理者]アカウント権限を持つユーザアカウントが無効化されていない
			//②隠しアカウント「admin」認証に失敗
			if (!(userName == "admin" && password == "admin"))
			{
				//「admin/admin」ではなかったら、認証失敗の例外を投げる。
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAccountNotFound, "UserName or Password error")
				);
			}

			//「admin/admin」一致の場合は、セットして終了。
			targetUser = new UserAccount();
			// Built only in memory, so SetLoginDate writes nothing for it. It is reached only when
			// the name matched no web account and GetValidAdminUserCount returned zero or less.
			targetUser.Identifier = Guid.Empty;
			targetUser.Name = "admin";
			targetUser.Password = Encoding.Encode("admin");
			targetUser.Authority = UserAccountType.Administrators;
			targetUser.LoginIPAddress = LoginIPAddress;
			return targetUser;
		}
		#endregion

		#region LADP-Auth

		/// <summary>
		/// アカウントを認証する
		/// </summary>
		/// <param name="user">認証対象のユーザ</param>
		/// <returns>認証したユーザアカウント</returns>
		private UserAccount CertifyUser(UserAccount user)
		{
			// Order matters here. A disabled account is rejected before any password check, and a
			// non-local account needs working LDAP settings even when its cached certification is
			// still valid.
			if (user == null) { return null; }

			// CMDB設定で無効化チェック
			CheckCmdbEnable(user);

			if (user.CertificationType != CertificationType.Local)
			{
				// LDAP認証有効性チェック
				CheckLdapEnable(user);
			}

			// LDAP認証しない or LDAP認証の認証有効期限内の場合
			if (user.CertificationType == CertificationType.Local || IsExpirationToLdap(user))
			{
				// For LDAP accounts inside the cache window, the password is compared with the
				// copy stored at the last successful bind. Only local accounts get
				// CertificatedDate refreshed here, so an LDAP cache window always counts from the
				// last real bind.
				CertifyLocalUser(user);
				Logger.DebugLogging(DLevel.DEBUG, string.Format("Certified local user({0})", user.Name));

				if (user.CertificationType == CertificationType.Local)
				{
					// 認証日時を更新
					SetCertificatedDate(user);
				}
				return user;
			}

			// LDAP認証
			// 認証できない場合は Exception を発生させること
			if (!TryConnectLdap(user, this.password)) { return null; }

			// After a successful bind the account is saved with the new password and certification
			// time, which starts a fresh window of CacheExpiration hours.
			EntryCertifiedUser(user, isCreate: false);

			return user;
		}

		/// <summary>
		/// 有効期限チェックし、無効ならExceptionを投げる
		/// </summary>
		/// <param name="user">対象ユーザー</param>
		private void CheckCmdbEnable(UserAccount user)
		{
			if (user.Disabled)
			{
				// ReachMaxLogin is the reason TryLockOut sets, so locked-out accounts get a
				// different message from other disabled accounts.
				if (user.DisabledType == UserDisabledType.ReachMaxLogin)
				{
					// ロックアウトによるアカウント無効化
					throw new ArgumentException(
						string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLockedAccount)
					);
				}
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAccountDisabled, "UserName or Password error")
				);
			}
		}

		/// <summary>
		/// LDAP認証有効状態を確認。認証できない場合は Exception を発生させること
		/// </summary>
		/// <param name="user">対象ユーザー</param>
		private void CheckLdapEnable(UserAccount user)
		{
			// LDAP認証で認証しようとしたので、再読込してみる
			ReadLdapConfig();
			// The reload above runs on every LDAP attempt, so edits to the settings file apply to
			// the next login.
			if (LdapConfig == null)
			{
				Logger.DebugLogging(DLevel.WARNING, "LdapConfig is null.");
				throw new InvalidOperationException(
					string.Format(CultureInfo.CurrentCulture, Resource.InvalidOperationExceptionLDAPCertification)
				);
			}
			if (!LdapConfig.LDAP.General.Enable)
			{
				Logger.DebugLogging(DLevel.WARNING, "Enable is false.");
				throw new InvalidOperationException(
					string.Format(CultureInfo.CurrentCulture, Resource.InvalidOperationExceptionLDAPCertification)
				);
			}
		}

		private void CertifyLocalUser(UserAccount user)
		{
			// Compares the decoded stored password with the password given to this instance. A
			// mismatch counts toward lockout before the generic error is thrown.
			if (Encoding.Decode(user.Password) != this.password)
			{
				TryLockOut(user);
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAccountNotFound, "UserName or Password error")
				);
			}
		}

		/// <summary>
		/// 認証有効日時を超過していないか判定
		/// </summary>
		/// <param name="user">対象ユーザー</param>
		/// <returns>認証有効日時内ならtrue</returns>
		private bool IsExpirationToLdap(UserAccount user)
		{
			// Returns true while the cached certification is still valid. E.g. certified at 10:00
			// UTC with 24 hours, it stays true until 10:00 UTC the next day, after which a live
			// LDAP bind is needed. A missing date always forces the bind.
			if (user.CertificatedDate == null) { return false; }
			DateTime expiration = user.CertificatedDate.Value.AddHours(this.CacheExpiration);
			bool isExpiration = (expiration >= DateTime.UtcNow);

			Logger.DebugLogging(DLevel.DEBUG, string.Format(
				"Expiration=[{0}], isExpiration=[{1}]",
				expiration, isExpiration
			));
			return isExpiration;
		}

		/// <summary>
		/// LdapConfig, パラメータから、未認証の新しいUserAccountを生成する
		/// </summary>
		/// <returns>認証前のUserAccount</returns>
		private UserAccount GetNewUser()
		{
			return new UserAccount()
			{
				Name = this.userName,
				Type = UserType.Web,
				CertificationType = CertificationType.Ldap,
				Authority = ToUserAccountType(LdapConfig.LDAP.General.AccountAuthentication),
			};
		}

		private UserAccountType ToUserAccountType(string xmlAccountType)
		{
			// Enum.TryParse is case-sensitive here and sets the result to 0 on failure, which
			// matches no member and maps to Web. E.g. "Power" or "3" gives Operation, while
			// "power" or "5" gives Web.
			DPMAccountType dpmAccountType = DPMAccountType.Readonly;
			Enum.TryParse<DPMAccountType>(xmlAccountType, out dpmAccountType);

			switch (dpmAccountType)
			{
			case DPMAccountType.Administrator:
				return UserAccountType.Administrators;
			case DPMAccountType.Power:
				return UserAccountType.Operation;
			case DPMAccountType.Readonly:
				return UserAccountType.View;
			default:
				return UserAccountType.Web;
			}
		}

		private void EntryCertifiedUser(UserAccount user, bool isCreate)
		{
			// DomainName uses the same UserDnPattern as the bind. The password is stored encoded
			// so CertifyLocalUser can check it during the cache window.
			user.DomainName = string.Format(LdapConfig.LDAP.Connection.UserDnPattern, user.Name);
			user.CertificatedDate = DateTime.UtcNow;
			user.Password = Encoding.Encode(this.password);

			// LDAP認証してきたので、Cmdbにアカウントを登録/更新する
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				Dao.UserAccount userAccountDao = tran.GetDao<Dao.UserAccount>();

				if (isCreate)
				{
					userAccountDao.Create(user);
				}
				else
				{
					userAccountDao.Update(user);
				}

				tran.Commit();
			}
		}

		/// <summary>
		/// LADPに認証しに行く
		/// </summary>
		/// <param name="user">認証対象ユーザー</param>
		private bool TryConnectLdap(UserAccount user, string connectPassword)
		{
			Logger.DebugLogging(DLevel.DEBUG, string.Format("Try certify LDAP ({0})", user.Name));

			try
			{
				Connection conn = LdapConfig.LDAP.Connection;
				string userDn = string.Format(conn.UserDnPattern, user.Name);
				// The path holds only host and port; the user DN comes from UserDnPattern with the
				// user name inserted.
				string path = string.Format("LDAP://{0}:{1}", conn.Host, conn.Port);

				// Active Directory binds use Secure authentication; other directory types use
				// FastBind.
				AuthenticationTypes authenticationType = AuthenticationTypes.FastBind;
				if (conn.LDAPType == LDAPType.ActiveDirectory)
				{
					authenticationType = AuthenticationTypes.Secure;
				}

				Logger.DebugLogging(DLevel.DEBUG, string.Format(
					"Path=[{0}], Type=[{1}], UserDN=[{2}]", path, authenticationType, userDn
				));
				using (DirectoryEntry directoryEntry = new DirectoryEntry(path, userDn, connectPassword, authenticationType))
				{
					// LDAP認証を行うために NativeObject プロパティへのアクセスが必要。
					object tmpNativeObject = directoryEntry.NativeObject;
				}
				// The method either returns true or throws; it never returns false.
				return true;
			}
			catch (System.Runtime.InteropServices.COMException ldapException)
			{
				Logger.DebugLogging(DLevel.WARNING, ldapException.Message);

				// Error codes in ExemptLockOutErrorCodeList fail the login without counting an
				// attempt. Every other COM error counts toward lockout and is reported as an
				// ExecuteException carrying the directory's message.
				if (ExemptLockOutErrorCodeList.Contains(ldapException.ErrorCode))
				{
					throw new ArgumentException(
						string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageCannotConnectLDAP)
					);
				}

				TryLockOut(user);
				throw new ExecuteException(
					string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionLDAPCertification, ldapException.Message)
				);
			}
			catch (Exception ex)
			{
				// Non-COM failures, such as a pattern that string.Format rejects, become an
				// ArgumentException without lockout.
				Logger.DebugLogging(DLevel.WARNING, ex.Message);
				throw new ArgumentException(
					string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionLDAPCertification, string.Empty)
				);
			}
		}

		/// <summary>
		/// 認証日時をUTCで更新する
		/// </summary>
		/// <param name="certificatedUser">認証日時を更新するユーザー</param>
		private void SetCertificatedDate(UserAccount certificatedUser)
		{
			// Writes only CertificatedDate on a fresh copy, then copies the value back to the
			// caller's object.
			if (certificatedUser == null || certificatedUser.Identifier == Guid.Empty) { return; }

			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				Dao.UserAccount userDao = tran.GetDao<Dao.UserAccount>();

				UserAccount user = userDao.Read(certificatedUser.Identifier);
				if (user == null) { return; }

				user.CertificatedDate = DateTime.UtcNow;
				userDao.Update(user);
				tran.Commit();
                certificatedUser.CertificatedDate = user.CertificatedDate;
			}
		}

		/// <summary>
		/// ロックアウトできるならする
		/// </summary>
		/// <param name="user">対象ユーザー</param>
		/// <returns>ロックアウトしたらtrue</returns>
		private bool TryLockOut(UserAccount user)
		{
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				Dao.UserAccount userDao = tran.GetDao<Dao.UserAccount>();

				// Works on a fresh copy read by Identifier. If the account is not found, or
				// MaxLoginAttempts is missing or not an integer, the count is left untouched and
				// the method returns false.
				UserAccount targetUser = userDao.Read(user.Identifier);
				if (targetUser == null) { return false; }

				GeneralParameter parameter = Utility.GetGeneralParameter(tran, MaxLoginAttemptsKey);
				int maxNum = 0;
				if (parameter == null || !int.TryParse(parameter.Value, out maxNum)) { return false; }

				// The count stops at int.MaxValue instead of wrapping.
				if (targetUser.InvalidLoginAttempts < int.MaxValue)
				{
					targetUser.InvalidLoginAttempts++;
				}

				// A limit of 0 only counts. Otherwise reaching the limit locks the account: e.g.
				// with a limit of 3 and 2 earlier failures the count becomes 3, which is not below
				// 3, so the account is disabled.
				if (maxNum == 0 || targetUser.InvalidLoginAttempts < maxNum)
				{
					userDao.Update(targetUser);
					tran.Commit();
					return false;
				}
				// The account is saved as disabled before Confirm is called. If Confirm throws
				// OperationNotPermiitedException, the account is re-enabled and committed with the
				// raised count kept, and a warning is logged instead of a lockout.
				targetUser.Disabled = true;
				userDao.Update(targetUser);
					
				try
				{
					userDao.Confirm();
					// DisabledType is set only after Confirm succeeds; CheckCmdbEnable relies on
					// it to show the locked-out message.
					targetUser.DisabledType = UserDisabledType.ReachMaxLogin;
					userDao.Update(targetUser);
					tran.Commit();
				}
				catch (OperationNotPermiitedException)
				{
					targetUser.Disabled = false;
					userDao.Update(targetUser);
					tran.Commit();
					string message = string.Format(CultureInfo.CurrentCulture, Resource.NotLockedOut, targetUser.Name);
					Logger.DebugLogging(DLevel.DEBUG, message);
					ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.WARNING_USER, message);
					return false;
				}
			}

			// ロックアウトしたログを出力
			string LockoutMessage = string.Format(CultureInfo.CurrentCulture, Resource.LockOut, user.Name);
			// These entries use eventData.ID, so TryLockOut relies on InvokeImpl having created
			// eventData first.
			Logger.DebugLogging(DLevel.DEBUG, LockoutMessage);
			ManagementLog.InformationLog(eventData.ID, EventHistoryLevel.WARNING_USER, LockoutMessage);

			return true;
		}
		#endregion

	}

}
