using System;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のセット情報を登録するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class CreateDependencySetting : OperationContract<Object>
    {
        /// <summary>
        /// This is the ParameterList key under which the constructor stores the setting.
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
        /// Initializes a new instance of the CreateDependencySetting class.
        /// </summary>
        ///
        /// <param name="dependencySetting">
        /// the dependencySetting.
        /// </param>
        ///
        public CreateDependencySetting(DependencySetting dependencySetting)
        {
            // The setting is passed through unchecked. Any validation is left to
            // DependencyUtility.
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
            // All dependency writes take a lock on the UniversalConnectorServer type. This
            // serializes create, update and delete within this process.
            lock (typeof(UniversalConnectorServer))
            {
                DependencyUtility.CreateDependencySetting((DependencySetting)ParameterList[KEY_DEPENDENCYSETTING]);
            }

            // The event entry is written only after the create returns without an exception.
            this.InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithoutTarget(EventData.EventHistory, Resource.TargetDependencySetting, Resource.ActionCreate));

            return null;
        }
    }
}
