/*
 * Updates a service profile whose parent server definition exists and records the change in the
 * event history. InvokeImpl reads the parent inside a transaction and throws ArgumentException
 * when it is missing. It then locks the parent ID, updates through the service profile DAO and
 * commits, releasing the lock in a finally block. After the transaction the parent's HostName
 * names the target in the log entry.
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
    /// サービスプロファイルの更新時の処理を行う操作契約クラスです。
    /// </summary>
    internal class UpdateServiceProfile : OperationContract<object>
    {
        #region "Property"
        /// <summary>
        /// 操作権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>
        /// イベントの作成を行うか
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region "Field"

        /// <summary>
        /// パラメタの識別キーのサービスプロファイル
        /// </summary>
        private const string serviceProfileParamKey = "serviceProfile";

        #endregion

        #region "Constructor"
        /// <summary>
        /// サービスプロファイルの更新時の処理を行う操作契約クラスです。
        /// </summary>
        /// <param name="model">サービスプロファイル</param>
        public UpdateServiceProfile(ServiceProfile model)
        {
            this.ParameterList[serviceProfileParamKey] = model;
        }
        #endregion

        #region "method"

        /// <summary>
        /// サービスプロファイルを更新する。
        /// </summary>
        /// <returns>更新結果</returns>
        protected override object InvokeImpl()
        {
            ServiceProfile serviceProfile = (ServiceProfile)this.ParameterList[serviceProfileParamKey];

            // This is declared outside the using block so the log after the transaction can read
            // HostName from it.
            ServerDefinition serverDefinition;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // サーバ定義情報を取得
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                serverDefinition = serverDefinitionDao.Read(serviceProfile.ParentId);
                // A missing parent fails here, before any lock is taken and before the log entry.
                if (serverDefinition == null)
                {
                    throw new ArgumentException(
                        String.Format(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound)));
                }

                // The lock uses the same parent-ID key as the create and delete operations on
                // service profiles.
                Reservation[] reservations = LockResource(serviceProfile.ParentId);
                try
                {
                    ConfigurationManagement.Dao.ServiceProfile serviceProfileDao = transaction.GetDao<ConfigurationManagement.Dao.ServiceProfile>();
                    serviceProfileDao.Update(serviceProfile);

                    // Commit is inside the try, so a failing Update skips it while the finally
                    // block still unlocks.
                    transaction.Commit();
                }
                finally
                {
                    this.UnlockResource(reservations);
                }
            }
            // The log is reached only when the update committed without throwing, and it is
            // written after the reservation has been released.
            this.InformationLog(EventHistoryLevel.StandardOutput, ActionLog.GetMessageWithTarget(EventData.EventHistory,
                Resource.TargetServiceProfile,
                serverDefinition.HostName,
                Resource.ActionUpdate));

            return null;
        }
        #endregion
    }
}
