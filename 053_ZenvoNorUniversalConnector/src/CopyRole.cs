/*
 * Copies a role that is not a system role, together with its privileges, under a new unique name.
 * InvokeImpl runs under a lock on the UniversalConnectorServer type: it reads the role, rejects a
 * missing role or a system role, applies the requested culture to it, builds a name not used by
 * any existing role, and creates the copy with the same privilege list. The event is logged after
 * the lock is released.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// コピーを行うOperationContractです。
    /// </summary>
    internal class CopyRole : OperationContract<object> {
        const string roleIdKey = "roleId";
        protected override UserAccountType Authority {
            get { return UserAccountType.PowerUser; }
        }
        protected sealed override bool UseEvent { get { return true; } }
        protected override bool CheckRolePermission { get { return true; } }
        protected override List<Guid> TargetResourceIdList { get { return new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID }; } }
        /// <summary>
        /// Default culture, replaced by the constructor argument and passed to GetRoleCultureInfo.
        /// </summary>
        private string culture = "ja";
        public CopyRole(Guid roleId, string culture) {
            ParameterList[roleIdKey] = roleId;
            this.culture = culture;
        }
        protected override object InvokeImpl() {
            var roleId = (Guid)ParameterList[roleIdKey];
            string roleName = string.Empty;
            // CreateRole locks the same type object, so within this process a copy and a role
            // creation cannot interleave their name check and create.
            lock (typeof(UniversalConnectorServer)) {
                using (Transaction session = Cmdb.Default.GetTransaction()) {
                    Dao.Role roleDao = session.GetDao<Dao.Role>();
                    Dao.Privilege privilegeDao = session.GetDao<Dao.Privilege>();
                    Role targetRole = roleDao.Read(roleId);
                    if (targetRole == null) {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, roleIdKey));
                    }
                    if (RoleUtility.IsSystemRole(targetRole.RoleType)) {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotUsed));
                    }
                    // Runs on the target role with the requested culture before its Name is used
                    // to build the new name.
                    RoleUtility.GetRoleCultureInfo(new List<Role>() { targetRole }, culture);
                    // The privilege list is read before the Role object is renamed and created as
                    // the copy.
                    var targetPrivilege = new List<Privilege>(privilegeDao.Enumerate(targetRole));
                    var allRoleName = new List<string>();
                    foreach (var r in roleDao.Enumerate()) {
                        allRoleName.Add(r.Name);
                    }
                    // The target's own name is added if the enumeration did not return it, so the
                    // new name cannot equal it.
                    if (!allRoleName.Contains(targetRole.Name)) {
                        allRoleName.Add(targetRole.Name);
                    }
                    // MakeUniqueName builds a name outside allRoleName, and
                    // TryCutOverStringFromName fits it to the role name length limit; failure
                    // aborts with no change.
                    if (!ZenvoNor.Utility.TryCutOverStringFromName(ZenvoNor.Utility.MakeUniqueName(targetRole.Name, allRoleName), allRoleName, Utility.GetMaxLength(Utility.StringCheckType.RoleName), out roleName)) {
                        throw new ArgumentException(Resource.ExceptionMessageCannotCopyWithName);
                    }
                    // The Role object read from the DAO is renamed, given a new identifier value
                    // and stored as a new role.
                    targetRole.Name = roleName;
                    targetRole.Identifier = new Guid();
                    roleDao.Create(targetRole);
                    privilegeDao.Connect(targetRole, targetPrivilege);
                    session.Commit();
                }
            }
            // roleName is the name of the copy, not of the source role.
            InformationLog(EventHistoryLevel.Normal, string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.CreateRoleInfo,
                EventData.EventHistory != null ? EventData.EventHistory.TargetInformation : "", roleName));
            return null;
        }
    }
}
