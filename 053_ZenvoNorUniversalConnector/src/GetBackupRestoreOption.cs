/*
 * Fetches the restore option of one software for one target at the scenario point given to the
 * constructor, and attaches the list of backup images for that software. The target and software
 * ids go through ParameterList, while the point is kept in a field. A single transaction covers
 * the read.
 */
using System;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>指定されたターゲット・ソフトウェアの復元オプション指定を取得する</summary>
    class GetBackupRestoreOption : OperationContract<BackupRestoreOptionDetail>
    {
        private const string KEY_TARGETID = "targetId";
        private const string KEY_SOFTWAREID = "softwareId";
        private ScenarioPoint scenarioPointSetting;

        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }

        public GetBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint)
        {
            ParameterList[KEY_TARGETID] = targetId;
            ParameterList[KEY_SOFTWAREID] = softwareId;
            scenarioPointSetting = scenarioPoint;
        }

        protected override BackupRestoreOptionDetail InvokeImpl()
        {
            Guid targetId = (Guid)ParameterList[KEY_TARGETID];
            Guid softwareId = (Guid)ParameterList[KEY_SOFTWAREID];

            BackupRestoreOptionDetail additionalProperty = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var deplyDao = transaction.GetDao<Dao.BackupRestoreOptionDetail>();

                //復元オプション情報を取得
                additionalProperty = deplyDao.Read(targetId, softwareId, scenarioPointSetting);
                // With no stored option, a default is built in memory with an empty description,
                // an empty backup image id and the requested software id; it is not saved.
                if (additionalProperty == null)
                {
                    additionalProperty = new BackupRestoreOptionDetail();
                    additionalProperty.BackupDescription = String.Empty;
                    additionalProperty.BackupImageId = Guid.Empty;
                    additionalProperty.SoftWareId = softwareId;
                }

                //バックアップ、復元イメージのリストを取得
                additionalProperty.backupImage = BackupImageUtility.GetBackupImagesBySoftwareId(softwareId);
            }
            // The returned option carries the backup image list, looked up by software id alone,
            // whether it was stored or built as a default.
            return additionalProperty;
        }
    }
}
