/*
 * Builds one RoleSetting for each role in the CMDB, paired with the account given by ID. The
 * account and all roles are read in one transaction. RoleUtility.ConstructRoleSetting then
 * combines each role with that account and the culture after the transaction is disposed.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    class EnumerateAvailableRole : OperationContract<IEnumerable<RoleSetting>>
    {
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.UnitAdministrator;
            }
        }

        Guid userAccountId;

        string culture;

        public EnumerateAvailableRole(Guid userAccountId, string culture)
        {
            this.userAccountId = userAccountId;
            this.culture = culture;
        }

        protected override IEnumerable<RoleSetting> InvokeImpl()
        {
            UserAccount logOnUser = null;
            List<ZenvoNor.Model.Role> allRoles = null;
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                // Despite the variable name, this is the account for the constructor's
                // userAccountId, not necessarily the logged-on user.
                logOnUser = RoleUtility.GetUserAccount(transaction, userAccountId);

                var roleDao = transaction.GetDao<Dao.Role>();
                allRoles = new System.Collections.Generic.List<ZenvoNor.Model.Role>(roleDao.Enumerate());
            }

            List<RoleSetting> roleSetting = new List<RoleSetting>();
            // One setting is produced per enumerated role, so an empty role table yields an empty
            // result.
            foreach (ZenvoNor.Model.Role role in allRoles)
            {
                roleSetting.Add(RoleUtility.ConstructRoleSetting(role, logOnUser, culture));
            }

            return roleSetting;
        }
    }
}
