/*
 * Returns one scenario image record by ID. The constructor stores the Guid in ParameterList under
 * scenarioImageId, and InvokeImpl reads it back and loads the record through the ScenarioImage DAO
 * inside a transaction.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using System;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// バックアップ イメージの情報を返す処理の根本をなすクラス
    /// </summary>
    internal class QueryScenarioImage : OperationContract<ScenarioImage>
    {
        /// <summary>
        /// ユーザーの権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Restricted; } }

        /// <summary>
        /// バックアップ イメージ情報を取得する項目名
        /// </summary>
        private const string scenarioImageIdParamKey = "scenarioImageId";

        /// <summary>
        /// バックアップ イメージの情報を返す
        /// </summary>
        /// <param name="scenarioImageId">バックアップ イメージID</param>
        public QueryScenarioImage(Guid scenarioImageId)
        {
            ParameterList[scenarioImageIdParamKey] = scenarioImageId;
        }

        /// <summary>
        /// 操作の根本
        /// </summary>
        /// <returns>処理結果</returns>
        protected override ScenarioImage InvokeImpl()
        {
            ScenarioImage image = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                Guid scenarioImageId = (Guid)ParameterList[scenarioImageIdParamKey];
                var scenarioImageDao = transaction.GetDao<ConfigurationManagement.Dao.ScenarioImage>();
                // Whatever Read returns, including null for an unknown ID, is returned unchanged.
                // No existence check or commit is made.
                image = scenarioImageDao.Read(scenarioImageId);
            }

            return image;
        }
    }
}
