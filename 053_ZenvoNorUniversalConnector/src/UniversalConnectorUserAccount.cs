/*
 * Keeps a process-wide map from a session string to that session's user account and its role
 * table, which is keyed by string and then by Guid. SetUserAccountInfo adds or replaces an entry,
 * GetUserAccountInfo looks one up, and DisposeUserAccountInfo removes one. The dictionary is
 * created on the first Set, and each method locks on it while using it.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ログインユーザ情報クラス
	/// </summary>
	internal static class UniversalConnectorUserAccount
	{
		internal struct UserAccountInfo
		{
			public UserAccount userAccount;

			public Dictionary<String, Dictionary<Guid, UserAccountType>> roles;
		}

		/// <summary>
		/// Null until the first SetUserAccountInfo call; a Get before then fails its lock inside
		/// the try and returns an empty result.
		/// </summary>
		internal static Dictionary<string, UserAccountInfo> userAccountInfoList;

		/// <summary>
		/// セッションと対応するユーザアカウント情報と実行可能リソースのリストを設定しする
		/// </summary>
		/// <param name="session">セッション</param>
		/// <param name="userAccount">ユーザアカウント</param>
		/// <param name="role">実行可能リソース</param>
		internal static void SetUserAccountInfo(String session, UserAccount userAccount, Dictionary<String, Dictionary<Guid, UserAccountType>> role)
		{
			// An empty session also throws ArgumentNullException; a null role table is accepted
			// and stored as it is.
			if (String.IsNullOrEmpty(session))
			{
				throw new ArgumentNullException("session");
			}

			if (userAccount == null)
			{
				throw new ArgumentNullException("userAccount");
			}
			UserAccountInfo userAccountInfo;

			userAccountInfo.userAccount = userAccount;
			userAccountInfo.roles = role;

			if (userAccountInfoList == null)
			{
				userAccountInfoList = new Dictionary<string, UserAccountInfo>();
			}

			lock (userAccountInfoList)
			{
				// An entry already stored for the session is logged at error level and replaced,
				// so the latest registration wins.
				if (userAccountInfoList != null && userAccountInfoList.ContainsKey(session))
				{
                    Logger.DebugLogging(DLevel.ERROR, "same userAccountInfoList key");
					userAccountInfoList.Remove(session);
				}
				userAccountInfoList.Add(session, userAccountInfo);
			}

			return;
		}

		/// <summary>
		/// セッションと対応するユーザアカウント情報と実行可能リソースのリストを破棄する
		/// </summary>
		/// <param name="session">セッション</param>
		internal static void DisposeUserAccountInfo(String session)
		{
			if (String.IsNullOrEmpty(session))
			{
				Logger.DebugLogging(DLevel.TRACE, "session is Null or Empty");
				return;
			}
			// Null, empty or unknown sessions are ignored; Remove on an absent key returns false
			// without throwing.
			if (userAccountInfoList == null)
			{
				Logger.DebugLogging(DLevel.TRACE, "userAccountInfoList is Null");
				return;
			}
            lock (userAccountInfoList)
            {
                Logger.DebugLogging(DLevel.TRACE, "userAccountInfoList.Remove");
                userAccountInfoList.Remove(session);
            }
		}

		/// <summary>
		/// セッションと対応するユーザアカウント情報と実行可能リソースのリストを返す
		/// </summary>
		/// <param name="session">セッション</param>
		/// <returns></returns>
		internal static UserAccountInfo GetUserAccountInfo(String session)
		{
			UserAccountInfo userAccountInfo = new UserAccountInfo();
			userAccountInfo.userAccount = null;
			if (String.IsNullOrEmpty(session))
			{
				return userAccountInfo;
			}

			try
			{
				lock (userAccountInfoList)
				{
					// An unknown session throws KeyNotFoundException, which is caught below, so
					// callers get a value whose userAccount is null and must check for it.
					userAccountInfo = userAccountInfoList[session];
				}
			}
			catch (Exception)
			{
				return userAccountInfo;
			}

			return userAccountInfo;
		}
	}
}
