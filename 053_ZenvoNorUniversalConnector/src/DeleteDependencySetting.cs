using System;
using System.Collections.Generic;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のセット情報を削除するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class DeleteDependencySetting : OperationContract<Object>
    {
        /// <summary>
        /// This key holds an enumeration of setting ids. It is copied into a list only when the
        /// delete runs.
        /// </summary>
        private const string KEY_DEPENDENCYSETTING = "dependencySettingIds";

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
        /// Initializes a new instance of the DeleteDependencySetting class.
        /// </summary>
        ///
        /// <param name="dependencySettingIds">
        /// the dependencySettingIds.
        /// </param>
        ///
        public DeleteDependencySetting(IEnumerable<Guid> dependencySettingIds)
        {
            ParameterList[KEY_DEPENDENCYSETTING] = dependencySettingIds;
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
                // The enumeration is materialized here, inside the lock. A lazy sequence is
                // therefore evaluated at delete time, not at construction.
                DependencyUtility.DeleteDependencySetting(new List<Guid>((IEnumerable<Guid>)ParameterList[KEY_DEPENDENCYSETTING]).ToArray());
            }

            // One event entry covers the whole batch, with no per-id detail.
            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithoutTarget(EventData.EventHistory, Resource.TargetDependencySetting, Resource.ActionDelete));

            return null;
        }
    }
}
