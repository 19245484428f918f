/*
 * Saves changes to an existing scenario image. The constructor stores the given ScenarioImage in
 * ParameterList. InvokeImpl updates the record through the DAO and commits, then records an update
 * event under the image's name.
 */
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// バックアップ イメージを更新する処理を行う根本をなすクラス
    /// </summary>
    internal class UpdateBackupImage : OperationContract<object>
    {
        /// <summary>
        /// ユーザーの権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Restricted; } }

        /// <summary>
        /// 格納するキーの名称
        /// </summary>
        private const string scenarioImageParamKey = "scenarioImage";

        /// <summary>
        /// バックアップ イメージの情報を取得する
        /// </summary>
        /// <param name="scenarioImage">バックアップ イメージ情報</param>
        public UpdateBackupImage(ScenarioImage scenarioImage)
        {
            ParameterList[scenarioImageParamKey] = scenarioImage;
        }

        /// <summary> 
        /// <para>バックアップ イメージを更新する。</para>
        /// </summary>
        /// <returns>ありません。</returns>
        protected override object InvokeImpl()
        {
            ScenarioImage scenarioImage = (ScenarioImage)ParameterList[scenarioImageParamKey];

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var scanarioImageDao = transaction.GetDao<Dao.ScenarioImage>();
                // The caller's object is written as given, with no existence or null check here.
                // The event log entry is written only after the commit succeeds.
                scanarioImageDao.Update(scenarioImage);
                transaction.Commit();
            }

            InformationLog(EventHistoryLevel.None, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetSoftware, scenarioImage.Name, Resource.ActionUpdate));

            return null;
        }
    }
}
