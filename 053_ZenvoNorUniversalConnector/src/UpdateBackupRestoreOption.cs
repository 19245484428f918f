/*
 * Sets the backup/restore option for one software on one target at one scenario point. InvokeImpl
 * reads the matching BackupRestoreOptionDetail or creates it. Depending on the software's scenario
 * type flags, it stores the option text as a snapshot description or resolves it to a backup image
 * ID. It then updates and commits in one transaction and finally logs an update event with the
 * software name.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// バックアップ復元オプション情報更新を処理する根本をなすクラス
    /// </summary>
    internal class UpdateBackupRestoreOption : OperationContract<object>
    {
        /// <summary>
        /// ユーザーの権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>
        /// バックアップ復元オプション情報を取得する項目名
        /// </summary>
        private const string KEY_TARGETID = "targetId";

        /// <summary>
        /// バックアップ復元オプション情報を取得する項目名
        /// </summary>
        private const string KEY_SOFTWAREID = "softwareId";

        /// <summary>
        /// バックアップ復元オプションで設定する情報
        /// </summary>
        private const string KEY_BACKUPRESTOREOPT = "backupRestoreOption";

        /// <summary>
        /// シナリオポイントタイプ
        /// </summary>
        private ScenarioPoint scenarioPointSetting;

        /// <summary>
        /// バックアップ復元オプション情報を更新する
        /// </summary>
        /// <param name="targetId">対象ID</param>
        /// <param name="softwareId">ソフトウェアID</param>
        /// <param name="scenarioPoint">シナリオポイントタイプ</param>
        /// <param name="backupRestoreOption">バックアップ復元オプションで設定する情報</param>
        public UpdateBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint, string backupRestoreOption)
        {
            // 引数を格納
            ParameterList[KEY_TARGETID] = targetId;
            ParameterList[KEY_SOFTWAREID] = softwareId;
            ParameterList[KEY_BACKUPRESTOREOPT] = backupRestoreOption;
            // The scenario point is kept in a field rather than in ParameterList. It is the third
            // key of the lookup in InvokeImpl.
            scenarioPointSetting = scenarioPoint;
        }

        /// <summary>
        /// Returns null on every path. Failures inside the transaction are logged and rethrown.
        /// </summary>
        protected override object InvokeImpl()
        {
            Guid target = (Guid)ParameterList[KEY_TARGETID];
            Guid software = (Guid)ParameterList[KEY_SOFTWAREID];
            string backupRestoreOption = (string)ParameterList[KEY_BACKUPRESTOREOPT];

            Model.Scenario scenario = null;
            BackupRestoreOptionDetail backupRestoreOptionDetail = null;

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    var scenarioDao = transaction.GetDao<Dao.Scenario>();
                    var managerDao = transaction.GetDao<Dao.Manager>();
                    var backupRestoreOptionDetailDao = transaction.GetDao<Dao.BackupRestoreOptionDetail>();

                    // 更新する BackupRestoreOptionDetail情報を取得します。
                    // BackupRestoreOptionDetail情報がない場合は、登録し取得する。
                    backupRestoreOptionDetail = backupRestoreOptionDetailDao.Read(target, software, scenarioPointSetting);
                    // When no detail exists for this target, software and point, one is created
                    // with an empty image ID and an empty description, so the later Update works
                    // on a record created in this same transaction.
                    if (backupRestoreOptionDetail == null)
                    {
                        backupRestoreOptionDetail = new BackupRestoreOptionDetail();
                        backupRestoreOptionDetail.TargetId = target;
                        backupRestoreOptionDetail.SoftWareId = software;
                        backupRestoreOptionDetail.ScenarioPoint = scenarioPointSetting;
                        backupRestoreOptionDetail.BackupImageId = System.Guid.Empty;
                        backupRestoreOptionDetail.BackupDescription = "";
                        backupRestoreOptionDetailDao.Create(backupRestoreOptionDetail);
                    }

                    scenario = scenarioDao.Read(software);

                    // Snapshot is tested first, so a type that carries both flags takes the
                    // snapshot branch. In that branch the option text is stored unchanged as the
                    // description.
                    if ((scenario.Type & ScenarioType.Snapshot) == ScenarioType.Snapshot)
                    {
                        backupRestoreOptionDetail.BackupDescription = backupRestoreOption;
                    } 
                    else if ((scenario.Type & ScenarioType.Image) == ScenarioType.Image)
                    {
                        // 空白での更新の場合、バックアップイメージIDを空白とする。
                        // 空白以外での更新の場合、バックアップイメージIDはモデルから取得します。
                        if (String.IsNullOrEmpty(backupRestoreOption))
                        {
                            backupRestoreOptionDetail.BackupImageId = Guid.Empty;
                        }
                        else
                        {
                            // Image names are compared case-sensitively and the first match wins.
                            // If none matches, BackupImageId keeps its earlier value, which is
                            // Guid.Empty for a newly created record.
                            var scenarioImageList = BackupImageUtility.GetBackupImagesBySoftwareId(software);
                            foreach (var x in scenarioImageList)
                            {
                                if (x.Name.Equals(backupRestoreOption))
                                {
                                    backupRestoreOptionDetail.BackupImageId = x.Identifier;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // スナップショットでもイメージでもない場合
                        return null;
                    }

                    // Reached only for snapshot or image types. For any other type the method has
                    // already returned null, without Update, Commit or an event log entry.
                    backupRestoreOptionDetailDao.Update(backupRestoreOptionDetail);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // 更新の際に例外が発生した場合、ログを記録し抜ける
                    Logger.DebugLogging(DLevel.ERROR, string.Format("Exceltion({0}) occurred.", ex.Message));
                    // Any failure, including a missing software that makes scenario null, is
                    // logged and passed on to the caller.
                    throw;
                }
            }

            // The event is written after the transaction is disposed, and only for a scenario with
            // a non-empty name.
            if (scenario != null && (!String.IsNullOrEmpty(scenario.Name)))
            {
                InformationLog(EventHistoryLevel.None, ActionLog.GetMessageWithTarget(EventData.EventHistory
                                                                                     , Resource.TargetSoftwareTab
                                                                                     , scenario.Name
                                                                                     , Resource.ActionUpdate
                                                                                     )
                              );
            }
            return null;
        }
    }
}
