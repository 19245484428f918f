/*
 * Returns one dependency setting by identifier. InvokeImpl reads it through the DependencySetting
 * DAO inside a transaction. After the transaction is disposed, a null result becomes an
 * ExecuteException naming the dependency setting target, so callers get either a setting or an
 * exception, never null.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Globalization;
using DependencySettingDao = ZenvoNor.ConfigurationManagement.Dao.DependencySetting;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のセット情報を取得するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class GetDependencySetting : OperationContract<DependencySetting>
    {
        /// <summary>
        /// Key under which the constructor boxes the Guid; InvokeImpl unboxes it with a Guid cast.
        /// </summary>
        private const string KEY_DEPENDENCYSETTING = "dependencySettingId";

        ///
        /// <summary>
        /// The authority.
        /// </summary>
        ///
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }

        /// <summary>
        /// Initializes a new instance of the GetDependencySetting class.
        /// </summary>
        ///
        /// <param name="dependencySettingId">
        /// Identifier for the dependency setting.
        /// </param>
        ///
        public GetDependencySetting(Guid dependencySettingId)
        {
            ParameterList[KEY_DEPENDENCYSETTING] = dependencySettingId;
        }

        /// <summary>
        /// The invoke impl.
        /// </summary>
        ///
        /// <returns>
        /// A DependencySetting.
        /// </returns>
        ///
        protected override DependencySetting InvokeImpl()
        {
            DependencySetting dependencySetting;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao<DependencySettingDao>();
                dependencySetting = dao.Read((Guid)ParameterList[KEY_DEPENDENCYSETTING]);
            }

            // The null check sits outside the using block, so the transaction is already disposed
            // when the exception is thrown.
            if (dependencySetting == null)
            {
                throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, Resource.TargetDependencySetting));
            }

            return dependencySetting;
        }
    }
}
