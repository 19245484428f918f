/*
 * Copies a server group by handing the identifier to CopyGroupWithName with a null second argument
 * and returning the Guid its Invoke yields. This class itself only declares the authority, the
 * role-permission check and the target resource for that check.
 */
using Model = ZenvoNor.Model;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// サーバグループのコピー
    /// </summary>
    internal class CopyGroup : OperationContract<Guid> {
        private const string serverGroupIdKey = "serverGroupIdKey";

        protected override UserAccountType Authority { get { return UserAccountType.SystemOperator; } }

        protected override bool CheckRolePermission { get { return true; } }

        /// <summary>
        /// The permission check targets exactly the one group passed to the constructor, read back
        /// from ParameterList.
        /// </summary>
        protected override List<Guid> TargetResourceIdList { get { return new List<Guid>() { (Guid)ParameterList[serverGroupIdKey] }; } }

        protected override ElementType TargetResourceType { get { return ElementType.ServerGroup; } }

        /// <summary>
        /// サーバーグループをコピー
        /// </summary>
        /// <param name="serverGroupId">コピーする仮想グループの識別子</param>
        public CopyGroup(Guid serverGroupId) {
            ParameterList[serverGroupIdKey] = serverGroupId;
        }

        protected override Guid InvokeImpl() {
            CopyGroupWithName action = new CopyGroupWithName((Guid)ParameterList[serverGroupIdKey], null);
            return action.Invoke();
        }
    }
}
