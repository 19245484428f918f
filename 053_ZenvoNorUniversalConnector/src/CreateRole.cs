/*
 * Registers a new role and links it to a privilege list. ValidateParameter requires the role to
 * carry the INTERNAL or EXTERNAL flag and stores it in the role field, which InvokeImpl then uses.
 * Under a lock on the UniversalConnectorServer type, InvokeImpl allows internal roles only for a
 * PowerUser, checks the name is unique, drops privileges whose keyword begins with all, and for
 * internal roles requires at least one of six view privileges to remain. The role and its
 * privileges are then created and committed, and the event is logged after the lock is released.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
 
namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ロール登録を行うOperationContractです。
    /// </summary>
    internal class CreateRole : OperationContract<object>
    {
        const string RoleKey = "role";
        const string PrivilegeListKey = "privilegeList";

        protected override UserAccountType Authority { get { return UserAccountType.PowerUser; } }
        protected override bool CheckRolePermission { get { return true; } }
        protected override List<Guid> TargetResourceIdList { get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; } }

        protected sealed override bool UseEvent { get { return true; } }

        /// <summary>
        /// InvokeImpl reads the role from this field, so it depends on ValidateParameter having
        /// stored the parameter here; otherwise it holds this empty Role.
        /// </summary>
        private Role role = new Role();

        /// <summary>
        /// 参照権限、ロール、権限一覧を渡し、ロールを登録します。
        /// </summary>
        /// <params name="role">ロール</params>
        /// <params name="privilegeList">権限一覧</params>
        public CreateRole(Role role, List<Privilege> privilegeList)
        {
            ParameterList[RoleKey] = role;
            ParameterList[PrivilegeListKey] = privilegeList;
        }
        /// <summary>
        /// パラメータを検証する。
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            role = (Role)ParameterList[RoleKey];
            // Example: a RoleType with neither flag fails; INTERNAL alone, EXTERNAL alone or both
            // pass.
            if (((role.RoleType & RoleType.INTERNAL) != RoleType.INTERNAL)
                && ((role.RoleType & RoleType.EXTERNAL) != RoleType.EXTERNAL))
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "RoleType"));
            }
        }

    /// <summary>
    /// 検証済みのパラメータを用いて処理を行います。
    /// </summary>
    /// <returns></returns>
    protected override object InvokeImpl()
        {
            var privilegeList = (List<Privilege>)ParameterList[PrivilegeListKey];

            //将来コンソールやクラウドからのアクセスを想定しsingleton性をDB側で保証するが、
            //利便性向上のためプロバイダからのアクセスについては一意性を強化する
            //ビューのロール追加時に、ビューで見れるロールと見れないようにするビューの権限がないといけない仕様になっているため
            //であるため追加でビュー権限を要求できないと登録を拒否する
            lock(typeof(UniversalConnectorServer))
            {
                // Holding the lock across the name check and the create keeps two requests through
                // this process from registering the same name.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.Role roleDao = session.GetDao<Dao.Role>();
                    Dao.Privilege privilegeDao = session.GetDao<Dao.Privilege>();

                    //登録者確認
                    UserAccount userAccount = UserManagement.GetLogOnUser();
                    //内部ロールは管理者ユーザのみ
                    if (userAccount.Authority != UserAccountType.PowerUser
                        && (role.RoleType & RoleType.INTERNAL) == RoleType.INTERNAL)
                    {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ExecuteExceptionDoOnlyAdministrator));
                    }

                    // Runs before any write, so a duplicate name leaves the store unchanged.
                    RoleUtility.CheckUniqueRoleName(roleDao, role);
                    //サーバの権限フィルターで変更された権限ビット配列を上書きすることを防止する
                    List<Privilege> targetPrivilegeList = new List<Privilege>();

                    // Keywords starting with all, in any letter case, are dropped; example:
                    // AllResource and MonitorView leave only MonitorView.
                    for (int i = 0; i < privilegeList.Count; i++)
                    {
                        if (!privilegeList[i].Keyword.ToLower().StartsWith("all"))
                        {
                            targetPrivilegeList.Add(privilegeList[i]);
                        }
                    }
                    // The view check runs on the filtered list, so a dropped all keyword never
                    // satisfies it.
                    if((role.RoleType & RoleType.INTERNAL) == RoleType.INTERNAL)
                    {
                        var isChg = false;
                        foreach (var target in targetPrivilegeList)
                        {
                            if (target.Keyword.ToLower() == "enumerateavailablegroupnode"
                                || target.Keyword.ToLower() == "enumerategrouptreenode"
                                || target.Keyword.ToLower() == "enumeratemachinetreenode"
                                || target.Keyword.ToLower() == "enumeratevirtualresourcetreenode"
                                || target.Keyword.ToLower() == "monitorview"
                                || target.Keyword.ToLower() == "managementview")
                            {
                                isChg = true;
                                break;
                            }
                        }
                        // An internal role with none of the six view keywords is refused before
                        // anything is created.
                        if (!isChg)
                        {
                            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotExistViewPrivilege));
                        }
                    }

                    //cmdbに登録
                    roleDao.Create(role);
                    // The role and its filtered privileges are written in the same transaction and
                    // committed together.
                    privilegeDao.Connect(role, targetPrivilegeList);
                    session.Commit();
                }
            }
            // Logged only after Commit succeeded, using the name of the created role.
            InformationLog(EventHistoryLevel.Normal, string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.CreateRoleInfo,
                    EventData.EventHistory != null ? EventData.EventHistory.TargetInformation : "", role.Name));
                return null;
        }
    }
}
