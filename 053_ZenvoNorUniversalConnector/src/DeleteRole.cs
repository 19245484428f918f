/*
 * Deletes a list of roles in one transaction and refuses the whole batch if any of them is still
 * related to an account. InvokeImpl first scans every role relation, then for each id reads the
 * role, checks the caller and the system-role rule, unlinks its privileges and deletes it. It
 * finally calls RoleUtility.ConfirmUserAccount and commits. The deleted role names are collected
 * along the way and joined into one log entry after the lock is released.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    ///　权限信息设定删除操作类
    /// </summary>
    internal class DeleteRole : OperationContract<Object>
    {
        #region Private member    #region Private member
        private const string RoleIdListKey = "roleIdList"; //约束roleIdList对象在ParameterList中对应的key
        #endregion

        /// <summary>
        /// 获取操作的操作权限
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Administrators;
            }
        }

        #region Override property #region Override property
        /// <summary>
        /// 获取是否生成事件的属性
        /// </summary>
        protected sealed override bool UseEvent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 获取是否检查权限许可的属性
        /// </summary>
        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 获取操作关联的资源ID
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID };
            }
        }
        #endregion

        #region Constructor #region Constructor
        /// <summary>
        /// 删除操作权限信息方法
        /// </summary>
        /// <param name="roleIdList">Role模型ID集合</param>
        public DeleteRole(List<Guid> roleIdList)
        {
            // Stored under RoleIdListKey and cast back to List<Guid> in InvokeImpl.
            this.ParameterList[RoleIdListKey] = roleIdList;
        }
        #endregion

        #region Override methods #region Override methods
        /// <summary>
        /// 操作具体实现
        /// </summary>
        /// <returns>无用。为null</returns>
        protected override Object InvokeImpl()
        {
            List<Guid> roleIdList = (List<Guid>)this.ParameterList[RoleIdListKey];
            List<string> roleNameList = new List<string>();

            lock (typeof(UniversalConnectorServer))
            {
                using (var session = Cmdb.Default.GetTransaction())
                {
                    var roleDao = session.GetDao<Dao.Role>();
                    var privilegeDao = session.GetDao<Dao.Privilege>();
                    var relationDao = session.GetDao<Dao.RoleRelation>();
                    var userDao = session.GetDao<Dao.UserAccount>();

                    // check can delete relationship between role and user
                    foreach (RoleRelation relation in relationDao.Enumerate())
                    {
                        // Any relation that points at a role in the list aborts the batch before
                        // anything is deleted, and the message names the related account and role,
                        // with empty strings for records that cannot be read. E.g. when deleting
                        // roles A and B where only B is assigned, neither is deleted.
                        if (roleIdList.Contains(relation.RoleId))
                        {
                            UserAccount userAccount = userDao.Read(relation.UserAccountId);
                            Role several = roleDao.Read(relation.RoleId);
                            RoleUtility.GetRoleCultureInfo(new List<Role>() { several },System.Globalization.CultureInfo.CurrentCulture.Name);
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                Resource.ExecuteExceptionCannotDeleteRole, 
                                userAccount != null ? userAccount.Name : "", 
                                several != null ? several.Name : ""));
                        }
                    }

                    foreach (Guid identifier in roleIdList)
                    {
                        Role roleModel = roleDao.Read(identifier);
                        // An id with no stored role throws an ArgumentException naming roleId;
                        // roles handled earlier in the loop have been deleted in the transaction
                        // but are not committed.
                        if (roleModel == null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "roleId"));
                        }

                        // 检查用户权限
                        UserAccount currentUser = UserManagement.GetLogOnUser();
                        // Non-administrators may delete Operation roles but not roles that carry
                        // the View flag.
                        if (currentUser.Authority != UserAccountType.Administrators
                            && (roleModel.RoleType & RoleType.View) == RoleType.View)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionDoOnlyAdministrator));
                        }

                        // Role types that RoleUtility.IsSystemRole reports as system roles are
                        // never deleted here.
                        if (RoleUtility.IsSystemRole(roleModel.RoleType))
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotDelete, roleModel.Name));
                        }

                        roleNameList.Add(roleModel.Name);
                        // Privilege links are removed first and the role itself afterwards, both
                        // inside the same transaction.
                        privilegeDao.Disconnect(roleModel, privilegeDao.Enumerate(roleModel));

                        roleDao.Delete(roleModel);
                    }

                    RoleUtility.ConfirmUserAccount(session);
                    session.Commit();
                }
            }

            // Names are joined with commas in the order the ids were given, e.g.
            // "Auditors,Operators".
            this.InformationLog(EventHistoryLevel.Normal,
                    string.Format(CultureInfo.CurrentCulture, Resource.DeleteRoleInfo,
                    this.EventData.EventHistory != null ? this.EventData.EventHistory.TargetInformation : "",
                    string.Join(",", roleNameList.ToArray())));

            return null;
        }
        #endregion
    }
}
