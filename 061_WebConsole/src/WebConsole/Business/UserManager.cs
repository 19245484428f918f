/*
 * UserManager passes user account, user group, role, role setting, privilege, log-on and password
 * requests from the web console to the WcfClient member, one service call per method, and returns
 * the results mostly as the service gave them. All the methods share that one client object, and
 * LogOff ends by closing it, or aborting it when closing fails. A few methods reshape the result
 * on this side: EnumerateGroupByRoleInfoId turns a ServerGroupCollection into an array, and
 * EnumerateTopCategoryTreeNodeItem filters the top tree nodes down to categories.
 * CurrentUserAccessObject makes no service call at all.
 */
using WebConsole.Web.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.DataAccess;
using ZenvoNor;
using Role = ZenvoNor.Model.Role;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace WebConsole.Business
{
  /// <summary>
  /// 権限情報のマネージャーです。
  /// </summary>
  public class UserManager : AbstractManager, IUserManager
  {
    /// <summary>
    /// アクセスオブジェクトを取得する処理
    /// </summary>
    public IList CurrentUserAccessObject {
      // Each read builds a new ArrayList and fills nothing into it, so every caller gets its own
      // empty list, and anything a caller adds is gone on the next read.
      get {
        IList list = new ArrayList();
        return list;
      }
    }

    #region IUserManager メンバ

    /// <summary>
    /// ユーザーアカウント設定を作成します。
    /// </summary>
    /// <param name="userAccount">ユーザーアカウント</param>
    /// <param name="GroupIdentifierInfo">対象グループ識別情報のリスト</param>
    /// <param name="roleIdentifierInfo">ロール識別情報</param>
    public void CreateUserAccountSetting(UserAccount userAccount, Guid[] GroupIdentifierInfo, Guid[] roleIdentifierInfo)
    {
      // Every method in this class follows one pattern: forward the call to the service and wrap
      // only a FaultException in TALTANORException. Other exceptions, including null dereferences on
      // this side, reach the caller unwrapped.
      try {
        // The two Guid arrays are forwarded as given, groups first and roles second; nothing here
        // checks for null, empty or duplicate IDs, so how those cases are treated is decided by
        // the service.
        WcfClient.CreateUserAccountSetting(userAccount, GroupIdentifierInfo, roleIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }
    
    /// <summary>
    /// ユーザーアカウント情報を更新します。
    /// </summary>
    /// <param name="userAccount">ユーザーアカウント情報</param>
    /// <param name="updatePassword">パスワード更新するか否か</param>
    public void UpdateUserAccount(UserAccount userAccount, bool updatePassword)
    {
      try {
        // The service method takes three arguments, but this method always passes null in the
        // middle position; only the account object and the password flag come from the caller.
        WcfClient.UpdateUserAccount(userAccount, null, updatePassword);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーアカウントの状態を更新します。
    /// </summary>
    /// <param name="userIdentifierInfo">ユーザーIDリスト</param>
    public void UpdateUserAccountStatus(Guid[] userIdentifierInfo)
    {
      try {
        // Only the account IDs are sent, with no target status value, so the resulting status of
        // each account is decided entirely by the service.
        WcfClient.UpdateUserAccountStatus(userIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーアカウント情報を削除します。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウント識別情報</param>
    public void DeleteUserAccount(Guid userAccountIdentifier)
    {
      try {
        // The Guid is not checked here, so Guid.Empty or an ID that no longer exists goes to the
        // service unchanged.
        WcfClient.DeleteUserAccount(userAccountIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールとユーザーアカウントの関連を削除します。
    /// </summary>
    /// <param name="roleIdentifier">ロールID</param>
    /// <param name="userIdentifierInfo">ユーザーアカウント識別情報のリスト</param>
    public void ReleaseRoleFromUserAccounts(Guid roleIdentifier, Guid[] userIdentifierInfo)
    {
      try {
        // This removes one role from many accounts in a single call; AddRoleToUserAccounts further
        // down does the reverse with the same argument shape.
        WcfClient.ReleaseRoleFromUserAccounts(roleIdentifier, userIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーアカウントを取得します。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウント識別情報</param>
    /// <returns>ユーザーアカウント情報</returns>
    public UserAccount QueryUserAccount(Guid userAccountIdentifier)
    {
      // The null start value is replaced whenever the call returns normally, and the catch always
      // throws, so the value returned below is exactly what the service sent back, including null.
      UserAccount userAccount = null;
      try {
        userAccount = WcfClient.QueryUserAccount(userAccountIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return userAccount;
    }

    /// <summary>
    /// ユーザアカウント情報を取得する
    /// </summary>
    /// <param name="userName">ユーザ名</param>
    /// <returns>ユーザアカウント情報</returns>
    public UserAccount QueryUserAccountByName(string userName)
    {
      try {
        // The name is forwarded without trimming or case changes, so any matching rule for names
        // is the service's.
        return WcfClient.QueryUserAccountByName(userName);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーアカウントを列挙する。
    /// </summary>
    /// <returns>ユーザーアカウントリスト</returns>
    public UserAccountCollection EnumerateUserAccount()
    {
      // The empty collection made here is overwritten as soon as the call returns, so if the
      // service returns null the caller gets null, not an empty collection; callers must check for
      // both.
      UserAccountCollection userAccounts = new UserAccountCollection();
      try {
        userAccounts = WcfClient.EnumerateUserAccount();
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return userAccounts;
    }

    /// <summary>
    /// ロールＩＤを持つユーザーアカウントを列挙する。
    /// </summary>
    /// <param name="roleIdentifier">ロールID</param>
    /// <returns>ユーザーアカウントリスト</returns>
    public UserAccountCollection EnumerateUserAccountByRoleId(Guid roleIdentifier)
    {
      // Same as EnumerateUserAccount: the preset empty collection is replaced by the service
      // result, so a null from the service reaches the caller as null.
      UserAccountCollection userAccounts = new UserAccountCollection();
      try {
        userAccounts = WcfClient.EnumerateUserAccountByRoleId(roleIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return userAccounts;
    }

    /// <summary>
    /// ユーザーグループを列挙する
    /// </summary>
    /// <returns>ユーザーグループ情報の配列</returns>
    public UserGroup[] EnumerateUserGroup()
    {
      try {
        // The array from the service is returned directly, without a copy or a null-to-empty
        // conversion.
        return WcfClient.EnumerateUserGroup();
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーグループを削除する。
    /// </summary>
    /// <param name="userGroupIdentifierList">ユーザーグループ識別情報のリスト</param>
    public void DeleteUserGroup(Guid[] userGroupIdentifierList)
    {
      try {
        // Several groups are deleted in one service call, so a fault for any of them raises a
        // single TALTANORException for the whole request.
        WcfClient.DeleteUserGroup(userGroupIdentifierList);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーグループを作成する。
    /// </summary>
    /// <param name="userGroup">ユーザーグループ情報</param>
    /// <param name="userIdentifierInfo">ユーザーアカウント識別情報のリスト</param>
    /// <param name="roleIdentifierInfo">ロール識別情報 </param>
    public void CreateUserGroup(UserGroup userGroup, Guid[] userIdentifierInfo, Guid[] roleIdentifierInfo)
    {
      try {
        // The group, its member accounts and its roles are sent in one call, so a single fault
        // covers the whole creation.
        WcfClient.CreateUserGroup(userGroup, userIdentifierInfo, roleIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }
    /// <summary>
    /// ユーザーグループを取得する。
    /// </summary>
    /// <param name="userGroupIdentifier">ユーザーグループ識別情報</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ユーザーグループ情報</returns>
    public UserGroup QueryUserGroup(Guid userGroupIdentifier, string culture)
    {
      try {
        // The culture string is forwarded unchanged; no default is applied here when it is null or
        // empty.
        return WcfClient.QueryUserGroup(userGroupIdentifier, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーグループを更新する
    /// </summary>
    /// <param name="userGroup">ユーザーグループ情報</param>
    /// <param name="userIdentifierInfo">ユーザーアカウント識別情報のリスト</param>
    /// <param name="roleIdentifierInfo">ロール識別情報</param>
    public void UpdateUserGroup(UserGroup userGroup, Guid[] userIdentifierInfo, Guid[] roleIdentifierInfo)
    {
      try {
        // Same argument order as CreateUserGroup: group object, then account IDs, then role IDs.
        WcfClient.UpdateUserGroup(userGroup, userIdentifierInfo, roleIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーグループを列挙する
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザアカウント識別情報</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ユーザーグループ情報の配列</returns>
    public UserGroup[] EnumerateUserGroupByUserAccountId(Guid userAccountIdentifier, string culture)
    {
      try {
        // The account ID and culture are forwarded as given, and the resulting array is returned
        // without a null check.
        return WcfClient.EnumerateUserGroupByUserAccountId(userAccountIdentifier, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }
    /// <summary>
    /// ロールＩＤからユーザーグループを列挙する。
    /// </summary>
    /// <param name="roleIdentifier">ロール識別情報</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ユーザーグループ情報の配列</returns>
    public UserGroup[] EnumerateUserGroupByRoleId(Guid roleIdentifier, string culture)
    {
      try {
        // Same shape as the account-based lookup above, keyed by one role ID instead.
        return WcfClient.EnumerateUserGroupByRoleId(roleIdentifier, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーアカウントに新規追加可能なユーザーグループを列挙する。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウント識別情報</param>
    /// <returns>ユーザーグループ情報の配列</returns>
    public UserGroup[] EnumerateAvailableUserGroupByUserAccountId(Guid userAccountIdentifier)
    {
      try {
        // Unlike EnumerateUserGroupByUserAccountId, this lookup takes no culture argument.
        return WcfClient.EnumerateAvailableUserGroupByUserAccountId(userAccountIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// LDAP情報を取得する
    /// </summary>
    /// <param name="userName">ユーザ名</param>
    /// <param name="password">パスワード</param>
    /// <returns>LDAP情報</returns>
    public string ReflectLDAPUserInformation(string userName, string password)
    {
      try {
        // The user name and password are forwarded exactly as given, and the string the service
        // returns is handed back without parsing.
        return WcfClient.ReflectLDAPUserInformation(userName, password);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールＩＤから自分に新規追加可能なユーザーグループを列挙する。
    /// </summary>
    /// <param name="roleIdentifier">ロールID</param>
    /// <returns>ユーザーグループリスト</returns>
    public UserGroup[] EnumerateAvailableUserGroupByRoleId(Guid roleIdentifier)
    {
      try {
        // The role ID is passed on alone; what counts as an available group for the role is
        // decided by the service.
        return WcfClient.EnumerateAvailableUserGroupByRoleId(roleIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールＩＤから自分に新規追加可能なユーザーアカウントを列挙する。
    /// </summary>
    /// <param name="roleIdentifier">ロールID</param>
    /// <returns>ユーザーアカウントリスト</returns>
    public UserAccountCollection EnumerateAvailableUserAccountByRoleId(Guid roleIdentifier)
    {
      try {
        // The account counterpart of the group lookup above; the collection type is the one the
        // service returns, passed through.
        return WcfClient.EnumerateAvailableUserAccountByRoleId(roleIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }



    /// <summary>
    /// ユーザーグループにユーザーを追加する。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウント識別情報</param>
    /// <param name="userIdentifierInfo">ユーザーグループ識別情報のリスト</param>
    public void AddUserAccountToUserGroups(Guid userAccountIdentifier, Guid[] userIdentifierInfo)
    {
      try {
        // One account is added to every group in the array in a single call; an empty array still
        // makes the call.
        WcfClient.AddUserAccountToUserGroups(userAccountIdentifier, userIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    ///  ユーザグループにロールを追加する
    /// </summary>
    /// <param name="roleIdentifier">ロールID</param>
    /// <param name="userGroupIdentifierInfo">ユーザーグループ識別情報のリスト</param>
    public void AddRoleToUserGroups(Guid roleIdentifier, Guid[] userGroupIdentifierInfo)
    {
      try {
        // One role is attached to many groups in one request; ReleaseRoleFromUserGroups below
        // undoes this with the same argument shape.
        WcfClient.AddRoleToUserGroups(roleIdentifier, userGroupIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    ///  ユーザーアカウントにロールを設定する。
    /// </summary>
    /// <param name="roleIdentifier">ロールID</param>
    /// <param name="userIdentifierInfo">ユーザーアカウント識別情報のリスト</param>
    public void AddRoleToUserAccounts(Guid roleIdentifier, Guid[] userIdentifierInfo)
    {
      try {
        // One role is attached to many accounts; this pairs with ReleaseRoleFromUserAccounts near
        // the top of the class.
        WcfClient.AddRoleToUserAccounts(roleIdentifier, userIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーグループとユーザーアカウントの関連を削除します。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウント識別情報</param>
    /// <param name="groupIdentifierInfo">ユーザーグループ識別情報のリスト</param>
    public void ReleaseUserAccountFromUserGroups(Guid userAccountIdentifier, Guid[] groupIdentifierInfo)
    {
      try {
        // The reverse of AddUserAccountToUserGroups: one account, many group IDs, one call.
        WcfClient.ReleaseUserAccountFromUserGroups(userAccountIdentifier, groupIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーグループとロールの関連を削除します。
    /// </summary>
    /// <param name="roleIdentifier">ロールID</param>
    /// <param name="groupIdentifierInfo">ユーザーグループ識別情報のリスト</param>
    public void ReleaseRoleFromUserGroups(Guid roleIdentifier, Guid[] groupIdentifierInfo)
    {
      try {
        // The reverse of AddRoleToUserGroups, with the same role-then-groups argument order.
        WcfClient.ReleaseRoleFromUserGroups(roleIdentifier, groupIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }
    
    /// <summary>
    /// ロール情報を取得します。
    /// </summary>
    /// <param name="roleIdentifier">ロール識別情報</param>
    /// <returns>ロール情報</returns>
    public RoleInfo QueryRoleInfo(Guid roleIdentifier)
    {
      // As in QueryUserAccount, the catch always throws, so null is returned only when the service
      // itself returns null.
      RoleInfo roleInfo = null;
      try {
        roleInfo = WcfClient.QueryRoleInfo(roleIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleInfo;
    }

    /// <summary>
    /// 全Roleの権限一覧を取得する。
    /// </summary>
    /// <param name="culture">カルチャー情報 </param>
    /// <returns>Role情報リスト</returns>
    public Role[] EnumerateInitRole(string culture)
    {
      try {
        // The culture string is forwarded unchanged and the role array is returned as the service
        // built it.
        return WcfClient.EnumerateInitRole(culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールの情報を列挙する
    /// </summary>
    /// <returns>ロール情報の配列</returns>
    public RoleInfo[] EnumerateRoleInfo()
    {
      try {
        // No filter or culture is passed; the array is returned directly.
        return WcfClient.EnumerateRoleInfo();
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーアカウントに設定されているロール情報を取得する。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウント識別情報</param>
    /// <returns>ロール情報リスト</returns>
    public RoleInfo[] EnumerateRoleInfoByUserAccountId(Guid userAccountIdentifier)
    {
      // The null start only matters if the call throws, and then the catch throws too, so the
      // returned value is always the service's own result.
      RoleInfo[] roleInfo = null; 
      try {
        roleInfo = WcfClient.EnumerateRoleInfoByUserAccountId(userAccountIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleInfo;
    }

    /// <summary>
    /// ユーザーアカウントに未設定のロール情報を取得する。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウント識別情報</param>
    /// <returns>ロール情報のリスト</returns>
    public RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(Guid userAccountIdentifier)
    {
      // Same pattern as EnumerateRoleInfoByUserAccountId, going to the service call for roles not
      // yet set.
      RoleInfo[] roleInfo = null;
      try {
        roleInfo = WcfClient.EnumerateUnusedRoleInfoByUserAccountId(userAccountIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleInfo;
    }

    /// <summary>
    /// グループに対して設定されているロール情報を取得する。
    /// </summary>
    /// <param name="groupIdentifier">グループ識別情報</param>
    /// <returns>ロール情報リスト</returns>
    public RoleInfo[] EnumerateRoleInfoByGroupId(Guid groupIdentifier)
    {
      try {
        // The group-keyed counterpart of EnumerateRoleInfoByUserAccountId, returned without a null
        // check.
        return WcfClient.EnumerateRoleInfoByGroupId(groupIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// グループに対して未設定のロール情報を取得する。
    /// </summary>
    /// <param name="groupIdentifier">グループ識別情報</param>
    /// <returns>ロール情報リスト</returns>
    public RoleInfo[] EnumerateUnusedRoleInfoByGroupId(Guid groupIdentifier)
    {
      try {
        // The group-keyed counterpart of EnumerateUnusedRoleInfoByUserAccountId.
        return WcfClient.EnumerateUnusedRoleInfoByGroupId(groupIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールに対して登録されているグループを列挙する。
    /// </summary>
    /// <param name="roleInfoIdentifier">ロールID</param>
    /// <returns>サーバーグループ情報の配列</returns>
    public ServerGroup[] EnumerateGroupByRoleInfoId(Guid roleInfoIdentifier)
    {
      // returnGroup stays null unless the service returns a collection, so the caller can get
      // null, an empty array or a filled array.
      ServerGroup[] returnGroup = null;
      try {
        ServerGroupCollection resultGroup = null;
        // The service returns a ServerGroupCollection, not an array, which is why this method
        // converts it below instead of returning it directly.
        resultGroup = WcfClient.EnumerateGroupByRoleInfoId(roleInfoIdentifier);
        // Without this check a null result would throw on ToArray outside the fault handling; with
        // it, null from the service becomes a null return.
        if (resultGroup != null) {
          // ToArray copies the items in order into a new array: a collection of three groups gives
          // a three-element array, and an empty collection gives an empty array, not null.
          returnGroup = resultGroup.ToArray();
        }
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return returnGroup;
    }

    /// <summary>
    /// ロール情報に設定されている設定情報を取得する。
    /// </summary>
    /// <param name="roleInfoIdentifier">ロール識別情報</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ロール情報に設定されているロール設定情報リスト</returns>
    public RoleSetting[] EnumerateRoleSettingByRoleId(Guid roleInfoIdentifier, string culture)
    {
      // The service result is returned unchanged, null included, because the catch never falls
      // through.
      RoleSetting[] roleSettings = null;
      try {
        roleSettings = WcfClient.EnumerateRoleSettingByRoleId(roleInfoIdentifier, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleSettings;
    }

    /// <summary>
    /// ロールに新規追加可能なロール設定情報を取得する。
    /// </summary>
    /// <param name="roleInfoIdentifier">ロール識別情報</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ロール設定情報リスト</returns>
    public RoleSetting[] EnumerateAvailableRoleSettingByRoleId(Guid roleInfoIdentifier, string culture)
    {
      // Same pattern as EnumerateRoleSettingByRoleId, going to the service call for settings not
      // yet on the role.
      RoleSetting[] roleSettings = null;
      try {
        roleSettings = WcfClient.EnumerateAvailableRoleSettingByRoleId(roleInfoIdentifier, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleSettings;
    }

    /// <summary>
    /// ロール情報を種別から列挙する。
    /// </summary>
    /// <param name="type">ロール種別</param>
    /// <param name="culture">カルチャー情報 </param>
    /// <returns>ロール情報リスト</returns>
    public Role[] EnumerateRoleByType(RoleType type, string culture)
    {
      // The RoleType value and the culture are forwarded unchanged; no type is filtered on this
      // side.
      Role[] roles = null;
      try {
        roles = WcfClient.EnumerateRoleByType(type, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roles;
    }

    /// <summary>
    /// ロールの新規作成（コピー）を行う。 
    /// </summary>
    /// <param name="roleId">ロールID</param>
    /// <param name="culture">カルチャー情報</param>
    public void CopyRole(Guid roleId, string culture)
    {
      try {
        // Only the source role ID and culture are sent; the new role's data comes from the
        // service.
        WcfClient.CopyRole(roleId, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールを作成する。
    /// </summary>
    /// <param name="roleInfo">ロール情報</param>
    public void CreateRoleInfo(RoleInfo roleInfo)
    {
      try {
        // The whole RoleInfo object is sent as given; no field is checked or filled in here.
        WcfClient.CreateRoleInfo(roleInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールを更新する。
    /// </summary>
    /// <param name="roleInfo">ロール情報</param>
    public void UpdateRoleInfo(RoleInfo roleInfo)
    {
      try {
        // The update counterpart of CreateRoleInfo, with the same single-object argument.
        WcfClient.UpdateRoleInfo(roleInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロール設定を更新する。
    /// </summary>
    /// <param name="role">ロール</param>
    /// <param name="privilegeList">権限一覧</param>
    /// <param name="groupRoleSettings">ユーザグループロール設定リスト </param>
    /// <param name="userRoleSettings">ユーザロール設定リスト  </param>
    public void UpdateRoleSetting(Role role, List<Privilege> privilegeList, RoleSetting[] groupRoleSettings, RoleSetting[] userRoleSettings)
    {
      try {
        // The list is converted to an array for the service call. A null privilegeList throws
        // here, before any call is made, and that exception is not wrapped in TALTANORException.
        WcfClient.UpdateRoleSetting(role, privilegeList.ToArray(), groupRoleSettings, userRoleSettings);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールを削除する。
    /// </summary>
    /// <param name="roleInfoIdentifierList">ロールIDリスト</param>
    public void DeleteRoleInfo(Guid[] roleInfoIdentifierList)
    {
      try {
        // This calls DeleteRoleInfo on the service, which is a separate service method from the
        // DeleteRole called by DeleteRole further down.
        WcfClient.DeleteRoleInfo(roleInfoIdentifierList);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーアカウントにロールを設定する。
    /// </summary>
    /// <param name="userAccountIdentifier">ユーザーアカウントID</param>
    /// <param name="roleInfoIdentifier">ロールIDリスト</param>
    public void SetRoleInfoToUser(Guid userAccountIdentifier, Guid[] roleInfoIdentifier)
    {
      try {
        // Sends one account and a list of role IDs; the method name says set, but whether existing
        // roles are replaced is decided by the service.
        WcfClient.SetRoleInfoToUser(userAccountIdentifier, roleInfoIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーグループにロールを設定する。
    /// </summary>
    /// <param name="groupIdentifier">グループID</param>
    /// <param name="roleInfoIdentifier">ロールIDリスト</param>
    public void SetRoleInfoToGroup(Guid groupIdentifier, Guid[] roleInfoIdentifier)
    {
      try {
        // The group counterpart of SetRoleInfoToUser, with the same argument shape.
        WcfClient.SetRoleInfoToGroup(groupIdentifier, roleInfoIdentifier);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// 最上位のカテゴリ一覧を取得する。
    /// </summary>
    /// <returns>最上位のカテゴリリスト</returns>
    public TreeNodeItem[] EnumerateTopCategoryTreeNodeItem()
    {
      // Only the service call sits inside the try; the filtering below runs outside it, so an
      // exception raised while filtering is not wrapped in TALTANORException.
      TreeNodeItem[] allNodeItem = null;
      List<TreeNodeItem> topLevelNode = new List<TreeNodeItem>();
      try {
        // The view type is fixed to ViewType.GroupView, so this method never looks at the top
        // nodes of any other view.
        allNodeItem = WcfClient.EnumerateTreeNodeItemTop(ViewType.GroupView);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      // A null service result skips the loop, so the method returns an empty array here, unlike
      // most methods in this class, which pass null on.
      if (allNodeItem != null) {
        foreach (TreeNodeItem nodeItem in allNodeItem) {
          // Only nodes whose GroupType equals ServerGroupType.Category are kept: five top nodes of
          // which two are categories give a two-element array in the original order.
          if (ServerGroupType.Category.Equals(nodeItem.GroupType)) {
            topLevelNode.Add(nodeItem);
          }
        }
      }
      return topLevelNode.ToArray();
    }

    /// <summary>
    /// 全権限一覧を初期情報で取得する。 
    /// </summary>
    /// <param name="type">ロール種別</param>
    /// <param name="culture">カルチャー情報 </param>
    /// <returns>Privilegeリストと設定値</returns>
    public Dictionary<Privilege, bool> EnumerateInitPrivilege(RoleType type, string culture)
    {
      // The dictionary maps each privilege to its flag exactly as the service returns it; no
      // default entries are added here.
      Dictionary<Privilege, bool> privileges = null;
      try {
        privileges = WcfClient.EnumerateInitPrivilege(type, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return privileges;
    }

    /// <summary>
    /// ロールIDから対象Roleの権限一覧を取得する。
    /// </summary>
    /// <param name="roleId">ロールID</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>Privilegeリストと設定値</returns>
    public Dictionary<Privilege, bool> EnumeratePrivilege(Guid roleId, string culture)
    {
      // Same as EnumerateInitPrivilege but keyed by an existing role ID instead of a role type.
      Dictionary<Privilege, bool> privileges = null;
      try {
        privileges = WcfClient.EnumeratePrivilege(roleId, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return privileges;
    }

    /// <summary>
    /// ユーザからリソース毎の権限を取得する。
    /// </summary>
    /// <param name="userId">ユーザID</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>権限リスト</returns>
    public Dictionary<string, Dictionary<Privilege, bool>> EnumerateUserPrivilege(Guid userId, string culture)
    {
      // The outer dictionary is keyed by a string per resource and each value is a
      // privilege-to-flag map; both levels are returned as the service built them.
      Dictionary<string, Dictionary<Privilege, bool>> eachRescourcePrivilege = null;
      try {
        eachRescourcePrivilege = WcfClient.EnumerateUserPrivilege(userId, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return eachRescourcePrivilege;
    }

    /// <summary>
    /// リソースにロールを設定する詳細情報を取得する。
    /// </summary>
    /// <param name="resourceId">リソースID</param>
    /// <param name="resourceType">リソースの種別</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ロール設定情報リスト</returns>
    public RoleSetting[] EnumerateRoleSettingByResourceId(Guid resourceId, ElementType resourceType, string culture)
    {
      // The resource ID, the ElementType and the culture are forwarded unchanged, and the result
      // is returned without a null check.
      RoleSetting[] roleSettings = null;
      try {
        roleSettings = WcfClient.EnumerateRoleSettingByResourceId(resourceId, resourceType, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleSettings;
    }

    /// <summary>
    /// リソースにロールを設定する。
    /// </summary>
    /// <param name="relation">リレーション設定情報</param>
    public void AddRoleToResource(RoleRelation relation)
    {
      try {
        // This single-relation call goes to a different service method from AddRolesToResource
        // below.
        WcfClient.AddRoleToResource(relation);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// リソースにロールを設定する。
    /// </summary>
    /// <param name="relation">リレーション設定情報</param>
    /// <param name="roleIds">ロールIDリスト</param>
    public void AddRolesToResource(RoleRelation relation, Guid[] roleIds)
    {
      try {
        // This multi-role form sends the relation once with an array of role IDs, so all roles go
        // in one request.
        WcfClient.AddRolesToResource(relation, roleIds);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロールを列挙する。
    /// </summary>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ロール情報配列</returns>
    public Role[] EnumerateRole(string culture)
    {
      // The catch always throws, so the method returns only the service's result.
      Role[] roles = null;
      try{
        roles = WcfClient.EnumerateRole(culture);
      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roles;
    }

    /// <summary>
    /// ロールを取得する。
    /// </summary>
    /// <param name="roleId">ロール情報ID</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ロール</returns>
    public Role QueryRole(Guid roleId, string culture)
    {
      // A null role from the service is passed on as null, not turned into an exception.
      Role role = null;
      try {
        role = WcfClient.QueryRole(roleId, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return role;
    }

    /// <summary>
    /// ユーザーアカウントに設定されているロールを取得する。
    /// </summary>
    /// <param name="userId">ユーザーID</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ロール情報配列 </returns>
    public Role[] EnumerateRoleByUserId(Guid userId, string culture)
    {
      // The role array from the service is returned as is.
      Role[] roles = null;
      try{
        roles = WcfClient.EnumerateRoleByUserId(userId, culture);

      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roles;
    }

    /// <summary>
    /// ロール設定を作成する
    /// </summary>
    /// <param name="role">ロール情報</param>
    /// <param name="privilegeList">権限一覧</param>
    /// <param name="groupIdentifierInfo">グループ識別情報LIST</param> 
    /// <param name="userIdentifierInfo">ユーザー情報リスト</param>
    public void CreateRoleSetting(Role role, Privilege[] privilegeList, Guid[] groupIdentifierInfo, Guid[] userIdentifierInfo)
    {
      try {
        // Unlike UpdateRoleSetting, this takes the privileges as an array, so it is forwarded
        // without a ToArray conversion.
        WcfClient.CreateRoleSetting(role, privilegeList, groupIdentifierInfo, userIdentifierInfo);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }
 
    /// <summary>
    /// ユーザーアカウント設定を更新します。
    /// </summary>
    /// <param name="userAccount">ユーザアカウント</param>
    /// <param name="updatePassword">パスワード更新するか否か</param>
    /// <param name="groupIds">グループＩＤ配列</param>
    /// <param name="roleSettings">ロール設定</param>
    public void UpdateUserAccountSetting(UserAccount userAccount, bool updatePassword, Guid[] groupIds, RoleSetting[] roleSettings)
    {
      try {
        // All four values go in one call, so the account, password choice, groups and role
        // settings succeed or fault together.
        WcfClient.UpdateUserAccountSetting(userAccount, updatePassword, groupIds, roleSettings);
      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ロール情報を削除します。
    /// </summary>
    /// <param name="roleIdList">ロールIDリスト</param>
    public void DeleteRole(Guid[] roleIdList)
    {
      try {
        // This goes to the service's DeleteRole, a separate method from the DeleteRoleInfo used by
        // DeleteRoleInfo above.
        WcfClient.DeleteRole(roleIdList);
      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// リソースとロールとの関連を削除します。
    /// </summary>
    /// <param name="relationList">リレーションリスト</param>
    public void ReleaseRoleFromResource(RoleRelation[] relationList)
    {
      try {
        // Several relations are released in one request, so a fault for any of them surfaces as
        // one exception.
        WcfClient.ReleaseRoleFromResource(relationList);
      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }
    
    /// <summary>
    /// ユーザーアカウントに設定されているロール設定情報を取得する
    /// </summary>
    /// <param name="userId">ユーザーアカウント識別情報</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>Roleのリストと各課への関連</returns>
    public RoleSetting[] EnumerateRoleSettingByUserId(Guid userId, string culture)
    {
      RoleSetting[] roleSettings = null;
      try {
        // The user-keyed counterpart of EnumerateRoleSettingByRoleId, with the same null
        // pass-through.
        roleSettings = WcfClient.EnumerateRoleSettingByUserId(userId, culture);
      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleSettings;
    }

    /// <summary>
    /// リソースとロールの関連を変更する。
    /// </summary>
    /// <param name="relation">リレーション設定情報</param>
    /// <param name="roleId">ロールID</param>
    public void ChangeRoleToResource(RoleRelation relation, Guid roleId)
    {
      try {
        // The single-role form of ChangeRolesToResource, going to its own service method.
        WcfClient.ChangeRoleToResource(relation, roleId);
      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// リソースとロールの関連を変更する。
    /// </summary>
    /// <param name="relation">リレーション設定情報</param>
    /// <param name="roleIds">ロールID</param>
    public void ChangeRolesToResource(RoleRelation relation, Guid[] roleIds)
    {
      try {
        // The multi-role form; the relation is sent once together with the whole ID array.
        WcfClient.ChangeRolesToResource(relation, roleIds);
      }
      catch (System.ServiceModel.FaultException fe){
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// GroupsViewとConfigurationViewのアクセス権限を取得
    /// </summary>
    /// <returns>アクセスできるビュー</returns>
    public ZenvoNor.DataAccess.ViewType[] GetViewAccessAuthority()
    {
      ZenvoNor.DataAccess.ViewType[] views = null;

      try {
        // No user or view is passed, so which caller the views are checked for is decided on the
        // service side of WcfClient.
        views = WcfClient.GetViewAccessAuthority();
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }

      // The array is returned as received; null from the service reaches the caller unchanged.
      return views;
    }

    /// <summary>
    /// ユーザーに新規追加できるロール情報を取得する。
    /// </summary>
    /// <param name="userId">The user ID.</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>設定セット</returns>
    public RoleSetting[] EnumerateAvailableRoleSettingByUserId(Guid userId, string culture)
    {
      try {
        // The user ID and culture are forwarded as given and the settings array comes back
        // unchanged.
        return WcfClient.EnumerateAvailableRoleSettingByUserId(userId, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーに新規追加可能なロール情報を取得する。
    /// </summary>
    /// <param name="userAccountId">ユーザアカウントID</param>
    /// <param name="culture">カルチャー </param>
    /// <returns>ロールのリスト</returns>
    public RoleSetting[] EnumerateAvailableRole(Guid userAccountId, string culture)
    {
       try {
         // This goes to EnumerateAvailableRole on the service, a separate call from
         // EnumerateAvailableRoleSettingByUserId above, and returns RoleSetting items, not Role
         // items.
         return WcfClient.EnumerateAvailableRole(userAccountId, culture);
       }
       catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// 新規ユーザーグループ情報を取得する。
    /// </summary>
    /// <param name="roleId">ロールID</param>
    /// <param name="culture">カルチャー</param>
    /// <returns>ユーザーグループ情報配列</returns>
    public UserGroup[] EnumerateAvailableUserGroup(Guid roleId, string culture)
    {
      try {
        // Keyed by role ID plus culture, unlike EnumerateAvailableUserGroupByRoleId, which takes
        // no culture.
        return WcfClient.EnumerateAvailableUserGroup(roleId, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// 新規ユーザー情報を取得する。
    /// </summary>
    /// <param name="roleId">ロールID</param>
    /// <param name="culture">カルチャー情報</param>
    /// <returns>ユーザー情報リスト</returns>
    public RoleSetting[] EnumerateAvailableUser(Guid roleId, string culture)
    {
      try {
        // This returns RoleSetting items rather than account objects, exactly as the service
        // supplies them.
        return WcfClient.EnumerateAvailableUser(roleId, culture);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーとロケーションの間に設定されてるロールを取得する
    /// </summary>
    /// <param name="userId">ユーザー識別情報</param>
    /// <param name="locationId">ロケーション識別情報</param>
    /// <returns>ロール設定情報</returns>
    public RoleSetting GetRoleSetting(Guid userId, Guid locationId)
    {
      // If the service finds no setting and returns null, this method returns null.
      RoleSetting roleSetting = null;
      try {
        roleSetting = WcfClient.GetRoleSetting(userId, locationId);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return roleSetting;
    }

    /// <summary>
    /// 画面遷移のパーミッションチェック
    /// </summary>
    /// <param name="machineId">マシン識別情報</param>
    /// <returns>true:権限あり false:権限無し</returns>
    public bool CheckScreenAuthority(Guid machineId)
    {
      try {
        // A service fault is rethrown as TALTANORException and never turned into false, so callers
        // must handle the exception separately from a plain refusal.
        return WcfClient.CheckScreenAuthority(machineId);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ユーザーのパスワードを変更する。
    /// </summary>
    /// <param name="userName">ユーザー名</param>
    /// <param name="oldPass">変更前のパスワード</param>
    /// <param name="newPass">変更後のパスワード</param>
    public void ChangeUserPassword(string userName, string oldPass, string newPass)
    {
      try {
        // The old and new passwords are forwarded unchanged; any checking of the old password or
        // rules on the new one is up to the service.
        WcfClient.ChangeUserPassword(userName, oldPass, newPass);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
    }

    /// <summary>
    /// ログインする。
    /// </summary>
    /// <param name="userName">ユーザー名</param>
    /// <param name="password">パスワード</param>
    /// <param name="clientInformation">クライアント情報</param>
    /// <returns>ユーザーアカウント種別</returns>
    public UserAccountType LogOn(string userName, string password, string clientInformation)
    {
      // Unknown is only a start value: the catch always throws, so Unknown is returned only when
      // the service itself returns it.
      UserAccountType uat = UserAccountType.Unknown;
      try {
        uat = WcfClient.LogOn(userName, password, clientInformation);
      }
      catch (System.ServiceModel.FaultException fe) {
        throw new WebConsole.Web.Util.TALTANORException(fe);
      }
      return uat;
    }

    /// <summary>
    /// ログオフ
    /// </summary>
    public void LogOff()
    {
      // The outer try lets the finally block release the client whether LogOff succeeds, faults or
      // throws some other exception; that exception still reaches the caller afterwards.
      try {
        try {
          WcfClient.LogOff();
        }
        catch (System.ServiceModel.FaultException fe) {
          throw new WebConsole.Web.Util.TALTANORException(fe);
        }
      }
      finally {
        // Close is tried first; any exception from it is dropped and Abort is called instead, so a
        // failed close never replaces the result of LogOff.
        try {
          WcfClient.Close();
        } catch(Exception) {
           // If Abort also throws, that exception leaves the finally block and, by C# rules,
           // replaces any exception already on its way out of the LogOff call.
           WcfClient.Abort();
        }
      }
    }

    #endregion
  }
}
