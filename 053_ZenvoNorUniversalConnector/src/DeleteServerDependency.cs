using System;
using System.Collections.Generic;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のサーバ情報を削除するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class DeleteServerDependency : OperationContract<Object>
    {
        private const string KEY_SERVERDEPENDENCY = "serverDependencyIds";

        /// <summary>
        /// This is a snapshot of the ids taken at construction. The delete uses this copy, not the
        /// enumerable held in ParameterList.
        /// </summary>
        private List<Guid> serverDependencyIds;

        /// <summary>
        /// 操作の権限属性の取得
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        /// <summary>
        /// アクションの権限チェックフラグの取得
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// A privilege keyword.
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get
            {
                return "dependencyoperation";
            }
        }

        ///
        /// <summary>
        /// The use event.
        /// </summary>
        ///
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Initializes a new instance of the DeleteServerDependency class.
        /// </summary>
        ///
        /// <param name="serverDependencyIds">
        /// the serverDependencyIds.
        /// </param>
        ///
        public DeleteServerDependency(IEnumerable<Guid> serverDependencyIds)
        {
            ParameterList[KEY_SERVERDEPENDENCY] = serverDependencyIds;
            // The enumeration is consumed here. A null argument throws in the constructor, before
            // the role check runs.
            this.serverDependencyIds = new List<Guid>(serverDependencyIds);
        }

        /// <summary>
        /// The invoke impl.
        /// </summary>
        ///
        /// <returns>
        /// A System.Object.
        /// </returns>
        ///
        protected override object InvokeImpl()
        {
            lock (typeof(UniversalConnectorServer))
            {
                // The deletion runs under the same type lock as the other dependency writes.
                DependencyUtility.DeleteServerDependency(this.serverDependencyIds.ToArray());
            }

            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithoutTarget(EventData.EventHistory, Resource.TargetDependency, Resource.ActionDelete));

            return null;
        }
    }
}
