using System;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のセット情報を更新するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class UpdateDependencySetting : OperationContract<Object>
    {
        /// <summary>
        /// The whole setting object is stored and passed on unchanged to DependencyUtility.
        /// </summary>
        private const string KEY_DEPENDENCYSETTING = "dependencySetting";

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
        /// Initializes a new instance of the UpdateDependencySetting class.
        /// </summary>
        ///
        /// <param name="dependencySetting">
        /// the dependencySetting.
        /// </param>
        ///
        public UpdateDependencySetting(DependencySetting dependencySetting)
        {
            ParameterList[KEY_DEPENDENCYSETTING] = dependencySetting;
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
            // The update is serialized with the other dependency writes through a lock on the
            // UniversalConnectorServer type.
            lock (typeof(UniversalConnectorServer))
            {
                DependencyUtility.UpdateDependencySetting((DependencySetting)ParameterList[KEY_DEPENDENCYSETTING]);
            }

            // The event is logged only when the update completes without throwing.
            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithoutTarget(EventData.EventHistory, Resource.TargetDependencySetting, Resource.ActionUpdate));

            return null;
        }
    }
}
