/*
 * Removes software-to-target relations. The constructor stores the requested ScenarioRelation list
 * both in ParameterList and in a field, and ValidateParameter rejects any entry with an empty
 * ScenarioId or TargetId. InvokeImpl works under a lock and inside one transaction. It checks that
 * each requested scenario exists, matches each request to a stored relation, and refuses to go on
 * if any targeted machine is running. It then deletes the matched relations and commits. Last, it
 * writes one event log entry naming the released software.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ソフトウェアのリリースを処理する根幹をなすクラス
    /// </summary>
    internal class ReleaseSoftware : OperationContract<object>
    {
        /// <summary>
        /// ユーザーの権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Operators; } }

        /// <summary>
        /// イベントを使用するかどうか
        /// </summary>
        protected sealed override bool UseEvent { get { return true; } }

        /// <summary>
        /// リレーション情報を取得する項目名
        /// </summary>
        private const string relationListKey = "softwareInformation";

        /// <summary>
        /// ソフトウェアのリリースを処理するのに必要な情報
        /// </summary>
        private List<ScenarioRelation> relationList = new List<ScenarioRelation>();

        /// <summary>
        /// 引数の値でのソフトウェアのリリースを行う
        /// </summary>
        /// <param name="relationList">処理するのに必要な情報</param>
        public ReleaseSoftware(List<ScenarioRelation> relationList)
        {
            // The field and the ParameterList entry both refer to the same list object the caller
            // passed in.
            ParameterList[relationListKey] = this.relationList = relationList;
        }

        /// <summary>
        /// 引数の値に空白とヌルのチェック
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            foreach (ScenarioRelation relation in relationList)
            {
                // Each entry is checked on its own, so one bad entry fails the whole request
                // before any database access.
                if (relation.ScenarioId == Guid.Empty || relation.TargetId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, relationListKey));
                }
            }
        }

        /// <summary>
        /// <para>ソフトウェアを解放する。</para>
        /// </summary>
        /// <returns>ありません。</returns>
        protected override object InvokeImpl()
        {
            var operationLogName = String.Empty;
            var targets = new List<string>();

            // Locking on the UniversalConnectorServer type object serializes this block with any
            // other code that locks the same object.
            lock (typeof(UniversalConnectorServer))
            {
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var scenarioDao = transaction.GetDao<Dao.Scenario>();
                    var scenarioRelationDao = transaction.GetDao<Dao.ScenarioRelation>();
                    var machineDao = transaction.GetDao<Dao.Machine>();

                    // リレーションを取得する。
                    var relationCollection = new List<ScenarioRelation>(scenarioRelationDao.Enumerate());
                    var targetRelationList = new List<ScenarioRelation>();

                    // 取得で使用するテーブル
                    var targetMachineIdList = new List<Guid>();

                    // 必要なリレーションのみに絞る
                    foreach (ScenarioRelation target in relationList)
                    {
                        // A requested scenario that no longer exists aborts the whole release with
                        // an argument error, even if earlier entries matched. Nothing has been
                        // deleted at this point.
                        if (scenarioDao.Read(target.ScenarioId) == null)
                        {
                            throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSoftwareNotFound));
                        }

                        // A stored relation matches only when the scenario, target and
                        // ScenarioPoint all agree, and only the first match is used. Requests with
                        // no matching stored relation are skipped without an error.
                        var foundRelation = relationCollection.Find((ScenarioRelation relation) =>
                            {
                                return (relation.ScenarioId == target.ScenarioId)
                                    && (relation.TargetId == target.TargetId)
                                    && (relation.ScenarioPoint == target.ScenarioPoint);
                            });

                        if (foundRelation != null && foundRelation.ScenarioId != System.Guid.Empty)
                        {
                            targetMachineIdList.Add(target.TargetId);
                            targetRelationList.Add(foundRelation);

                            var scenario = scenarioDao.Read(target.ScenarioId);

                            if (scenario != null)
                            {
                                // operationLogName ends as the type label when all matched
                                // scenarios share one type string. Once a second, different type
                                // string appears, it becomes Resource.TargetSoftware; for example,
                                // two scenarios whose type strings differ give TargetSoftware.
                                // targets keeps each scenario name only once.
                                if (String.IsNullOrEmpty(operationLogName))
                                {
                                    operationLogName = ActionLog.GetScenarioTypeString(scenario.Type);
                                }
                                else
                                {
                                    if (operationLogName != ActionLog.GetScenarioTypeString(scenario.Type))
                                    {
                                        operationLogName = Resource.TargetSoftware;
                                    }
                                }

                                if (targets.Contains(scenario.Name) == false)
                                {
                                    targets.Add(scenario.Name);
                                }
                            }
                        }
                    }

                    // リレーションがなかったら終わり。
                    if (targetRelationList.Count == 0)
                    {
                        // With no match there are no deletions, no commit and no event log.
                        return null;
                    }

                    // 稼動中のマシンがないか確かめる。
                    IEnumerable<Machine> myTargetMachineList = machineDao.Enumerate(targetMachineIdList);
                    // An Alive machine blocks the release unless its MaintenanceOwner includes
                    // HardwareMonitoring. This check runs before any Delete, so a refusal leaves
                    // every relation in place.
                    foreach (var machine in myTargetMachineList)
                    {
                        if (machine.RunningStatus == RunningStatus.Alive &&  (machine.MaintenanceOwner & MaintenanceOwner.HardwareMonitoring) != MaintenanceOwner.HardwareMonitoring)
                        {
                            throw new ExecuteException(Resource.ExecuteExceptionRunning);
                        }
                    }

                    // リレーションを削除。
                    foreach (var targetRelation in targetRelationList)
                    {
                        scenarioRelationDao.Delete(targetRelation);
                    }

                    // The deletes take effect only with this commit, which is made while the lock
                    // is still held.
                    transaction.Commit();
                }
            }

            // Logging happens after the lock is released, using the label and names gathered in
            // the loop, and is skipped when the label is empty.
            if (!string.IsNullOrEmpty(operationLogName))
            {
                InformationLog(EventHistoryLevel.None, ActionLog.GetMessageWithTarget(EventData.EventHistory
                                                                                     , operationLogName
                                                                                     , ActionLog.GetTargets(targets)
                                                                                     , Resource.ActionRelease
                                                                                     )
                              );
            }
            return null;
        }
    }
}
