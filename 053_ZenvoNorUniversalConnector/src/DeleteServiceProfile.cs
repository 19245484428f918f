/*
 * Deletes a service profile belonging to an existing server definition. InvokeImpl checks, inside
 * one transaction, that the profile's ParentId names a stored server definition and throws
 * ArgumentException if it does not. It then locks that parent ID, deletes the profile through the
 * service profile DAO and commits. The reservation is released in a finally block even when the
 * delete throws. No event or log entry is written.
 */
namespace ZenvoNor.UniversalConnector
{
    #region "using"

    using System;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    #endregion

    /// <summary>
    /// サービスプロファイルの削除時の処理を行う操作契約クラスです。
    /// </summary>
    internal class DeleteServiceProfile : OperationContract<object>
    {
        #region "Property"
        /// <summary>
        /// 操作権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        #endregion

        #region "Field"

        /// <summary>
        /// パラメタの識別キーのサービスプロファイル
        /// </summary>
        private const string serviceProfileParamKey = "serviceProfile";

        #endregion

        #region "Constructor"
        /// <summary>
        /// サービスプロファイルの削除時の処理を行う操作契約クラスです。
        /// </summary>
        /// <param name="model">サービスプロファイル</param>
        public DeleteServiceProfile(ServiceProfile model)
        {
            this.ParameterList[serviceProfileParamKey] = model;
        }
        #endregion

        #region "method"

        /// <summary>
        /// サービスプロファイルを削除する。
        /// </summary>
        /// <returns>削除結果</returns>
        protected override object InvokeImpl()
        {
            ServiceProfile serviceProfile = (ServiceProfile)this.ParameterList[serviceProfileParamKey];

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // サーバ定義情報を取得
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                // The parent must exist even for a delete, and this check runs before the lock is
                // taken, so a missing parent fails with nothing to release.
                if (serverDefinitionDao.Read(serviceProfile.ParentId) == null)
                {
                    throw new ArgumentException(
                        String.Format(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound)));
                }

                // Locking the parent server definition's ID uses the same key as
                // CreateServiceProfile and UpdateServiceProfile.
                Reservation[] reservations = LockResource(serviceProfile.ParentId);
                try
                {
                    ConfigurationManagement.Dao.ServiceProfile serviceProfileDao = transaction.GetDao<ConfigurationManagement.Dao.ServiceProfile>();
                    serviceProfileDao.Delete(serviceProfile);

                    // Commit is inside the try, so a failing Delete skips it while the finally
                    // block still releases the lock.
                    transaction.Commit();
                }
                finally
                {
                    this.UnlockResource(reservations);
                }
            }

            return null;
        }
        #endregion
    }
}
