/*
 * Registers a service profile for a server definition that already exists. InvokeImpl checks,
 * inside one transaction, that the profile's ParentId names a stored server definition and throws
 * ArgumentException if it does not. It then locks that parent ID, creates the profile through the
 * service profile DAO and commits. The reservation is released in a finally block whether or not
 * the create succeeds. No event or log entry is written for this operation.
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
    /// サービスプロファイルの登録時の処理を行う操作契約クラスです。
    /// </summary>
    internal class CreateServiceProfile : OperationContract<object>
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
        /// サービスプロファイルの登録時の処理を行う操作契約クラスです。
        /// </summary>
        /// <param name="model">サービスプロファイル</param>
        public CreateServiceProfile(ServiceProfile model)
        {
            // InvokeImpl casts this entry back to ServiceProfile under the same key.
            this.ParameterList[serviceProfileParamKey] = model;
        }
        #endregion

        #region "method"

        /// <summary>
        /// サービスプロファイルを登録する。
        /// </summary>
        /// <returns>登録結果</returns>
        protected override object InvokeImpl()
        {
            ServiceProfile serviceProfile = (ServiceProfile)this.ParameterList[serviceProfileParamKey];

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // サーバ定義情報を取得
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                // The existence check runs before any lock is taken, so a missing parent fails
                // without a reservation to release.
                if (serverDefinitionDao.Read(serviceProfile.ParentId) == null)
                {
                    throw new ArgumentException(
                        String.Format(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound)));
                }

                // The reservation is taken on the parent server definition's ID, the same key
                // DeleteServiceProfile and UpdateServiceProfile lock, rather than on the profile
                // itself.
                Reservation[] reservations = LockResource(serviceProfile.ParentId);
                try
                {
                    ConfigurationManagement.Dao.ServiceProfile serviceProfileDao = transaction.GetDao<ConfigurationManagement.Dao.ServiceProfile>();
                    serviceProfileDao.Create(serviceProfile);

                    // Commit sits inside the try, so an exception from Create skips it while the
                    // finally block still unlocks.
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
