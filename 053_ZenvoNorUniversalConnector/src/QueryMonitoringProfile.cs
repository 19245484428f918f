/*
 * Reads one monitoring profile by ID for callers with Monitor authority and marks whether the
 * profile's tenant still exists. The ID is kept both in ParameterList and in a field, and
 * InvokeImpl reads the field. Returns null when no profile has that ID.
 */
using System;
using System.ServiceModel;
using ModelDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// システム監視プロファイル取得処理
    /// </summary>
    class QueryMonitoringProfile : OperationContract<MonitoringProfile>
    {
        /// <summary> プロファイルID </summary>
        const string profileIdKey = "profileIdKey";

        /// <summary>
        /// 操作権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Monitor; }
        }

        /// <summary> プロファイルID </summary>
        private Guid targetProfileId = Guid.Empty;

        /// <summary>
        /// コンストラクタ
        /// CallTcpServerを利用する場合に定義する
        /// </summary>
        /// <param name="targetProfileId">取得するプロファイルID</param>
        public QueryMonitoringProfile(Guid targetProfileId)
            : base()
        {
            // The chained assignment stores the same ID in the field and under profileIdKey in one
            // statement.
            ParameterList[profileIdKey] = this.targetProfileId = targetProfileId;
        }

        /// <summary>
        /// 実際の処理
        /// </summary>
        /// <returns>システム監視のプロファイル</returns>
        protected override MonitoringProfile InvokeImpl()
        {
            MonitoringProfile returnValue = new MonitoringProfile();
            bool isDeletedGroup = false;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // 監視プロファイル情報を取得する
                var monitoringProfileDao = session.GetDao<ModelDao.MonitoringProfile>();
                // A null result is returned directly, and leaving the using block disposes the
                // transaction.
                returnValue = monitoringProfileDao.Read(targetProfileId);

                // 存在しない場合はnullを返す
                if(returnValue == null)
                {
                    return returnValue;
                }

                // Tenantがnullでなければかつプロファイル情報のTenantが取得結果で取得できなかった場合、isDeletedGroup をtrueにする
                if (string.IsNullOrEmpty(returnValue.TenantId) == false 
                    && ProfileUtility.GetTenant(session, returnValue.TenantId) == null)
                {
                    // Only a profile with a non-empty TenantId whose tenant lookup returns null is
                    // flagged. A profile without a tenant always gets false.
                    isDeletedGroup = true;
                }

                // isDeletedGroupをExtendedParametersに登録する
                returnValue.ExtendedParameters["isDeletedGroup"] = isDeletedGroup.ToString().ToLower();
            }
            // The flag is stored in ExtendedParameters under isDeletedGroup as the lower-case text
            // "true" or "false".
            return returnValue;
        }
    }
}
