/*
 * Saves the software command option settings of one target resource for a single scenario and
 * scenario point. The constructor stores the target id and the detail object in ParameterList.
 * InvokeImpl takes the scenario id and point from the first software entry, builds
 * DeployImageRelation records for the entries whose command option is enabled, and passes
 * everything to UpdateCommandOptionSetting. That method stores the "reflect result" flag on the
 * ScenarioRelation and relates the deploy image relations within one transaction, then commits.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DeployImageRelationDao = ZenvoNor.ConfigurationManagement.Dao.DeployImageRelation;
using ScenarioRelationDao = ZenvoNor.ConfigurationManagement.Dao.ScenarioRelation;

namespace ZenvoNor.UniversalConnector
{
    class UpdateCommandOptions : OperationContract<Object>
    {
        /// <summary>
        /// ParameterList keys shared by the constructor, TargetResourceIdList and InvokeImpl.
        /// </summary>
        private const string KEY_TARGET = "targetId";
        private const string KEY_DETAIL = "softwareCommandOptionDetail";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override string PrivilegeKeyword
        {
            get { return "setsoftwareall"; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            // Reads the id the constructor stored, so it yields a value only after construction.
            get { return new List<Guid>() { (Guid) ParameterList[KEY_TARGET] }; }
        }

        public UpdateCommandOptions(Guid targetId, SoftwareCommandOptionDetail softwareCommandOptionDetail)
        {
            ParameterList[KEY_TARGET] = targetId;
            ParameterList[KEY_DETAIL] = softwareCommandOptionDetail;
        }

        protected override object InvokeImpl()
        {
            Guid targetId = (Guid)ParameterList[KEY_TARGET];
            SoftwareCommandOptionDetail softwareCommandOptionDetail = (SoftwareCommandOptionDetail)ParameterList[KEY_DETAIL];

            // シナリオとシナリオポイントが両方とも同じ、必ず設定されていることが保証されている
            Guid scenarioId = softwareCommandOptionDetail.SoftwareImageDetailList[0].ScenarioId;
            ScenarioPoint scenarioPoint = softwareCommandOptionDetail.SoftwareImageDetailList[0].ScenarioPoint;

            // チェックOn状態のソフトウェアリストを取得
            List<SoftwareImageDetail> enabledSoftwareImageDetailList = GetEnabledCommandOption(softwareCommandOptionDetail);

            // Stays null when no entry is enabled, and the null list is still passed on to Relate.
            List<DeployImageRelation> deployImageRelationList = null;
            if (enabledSoftwareImageDetailList.Count != 0)
            {
                //デプロイイメージリレーションに登録する値のリストを取得
                deployImageRelationList = GetDeployImageRelationList(enabledSoftwareImageDetailList, targetId, scenarioPoint);
            }

            // Runs even when nothing is enabled, so the reflect-result flag is still saved.
            UpdateCommandOptionSetting(targetId, softwareCommandOptionDetail, scenarioId, scenarioPoint, deployImageRelationList);

            return null;
        }

        /// <summary>
        /// チェックOn状態のソフトウェアリストを取得
        /// </summary>
        /// <param name="softwareCommandOptionDetail"></param>
        /// <returns></returns>
        private List<SoftwareImageDetail> GetEnabledCommandOption(SoftwareCommandOptionDetail softwareCommandOptionDetail)
        {
            // A null SoftwareImageDetailList is treated as empty, so the result is an empty list
            // rather than an exception.
            return new List<SoftwareImageDetail>(softwareCommandOptionDetail.SoftwareImageDetailList ?? new SoftwareImageDetail[0]).FindAll(
                delegate(SoftwareImageDetail softwareImageDetail)
                {
                    return softwareImageDetail.EnabledCommandOption;
                });
        }

        /// <summary>
        /// デプロイイメージリレーションに登録する値のリストを取得
        /// </summary>
        /// <param name="softwareImageDetailList"></param>
        /// <param name="targetId"></param>
        /// <param name="scenarioPoint"></param>
        /// <returns></returns>
        private List<DeployImageRelation> GetDeployImageRelationList(List<SoftwareImageDetail> softwareImageDetailList, Guid targetId, ScenarioPoint scenarioPoint)
        {
            List<DeployImageRelation> deployImageRelationList = new List<DeployImageRelation>();
            foreach (SoftwareImageDetail softwareImageDetail in softwareImageDetailList)
            {
                // Each relation takes the image identifier and command option from the entry, and
                // the target and scenario point shared by all entries.
                DeployImageRelation deployImageRelation = new DeployImageRelation(softwareImageDetail.Identifier,
                                                                                  targetId,
                                                                                  scenarioPoint,
                                                                                  1,
                                                                                  softwareImageDetail.CommandOption);
                deployImageRelationList.Add(deployImageRelation);
            }
            return deployImageRelationList;
        }

        /// <summary>
        /// コマンドオプション設定を更新する
        /// </summary>
        /// <param name="targetId">対象リソースのID</param>
        /// <param name="softwareCommandOptionDetail">ソフトウェアコマンドオプション設定内容</param>
        private void UpdateCommandOptionSetting(Guid targetId, SoftwareCommandOptionDetail softwareCommandOptionDetail,
            Guid scenarioId, ScenarioPoint scenarioPoint, List<DeployImageRelation> deployImageRelationList)
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The scenario relation is updated before Relate, so a missing relation throws
                // before the deploy image relations are written and Commit is never reached.
                UpdateIsReflectResult(session, softwareCommandOptionDetail, targetId, scenarioId, scenarioPoint);

                DeployImageRelationDao dao = session.GetDao<DeployImageRelationDao>();
                // デプロイイメージリレーションに値を登録する
                dao.Relate(targetId, scenarioPoint, scenarioId, deployImageRelationList);

                session.Commit();
            }
        }

        /// <summary>
        /// シナリオ制御情報の「実行結果を採用する」のチェック状態を保持する項目（ExclusiveKey）を更新する。
        /// </summary>
        /// <param name="session"></param>
        /// <param name="softwareCommandOptionDetail"></param>
        /// <param name="targetId"></param>
        /// <param name="scenarioId"></param>
        /// <param name="scenarioPoint"></param>
        private void UpdateIsReflectResult(Transaction session, SoftwareCommandOptionDetail softwareCommandOptionDetail,
            Guid targetId, Guid scenarioId, ScenarioPoint scenarioPoint)
        {
            ScenarioRelationDao scenarioRelationDao = session.GetDao<ScenarioRelationDao>();
            
            ScenarioRelation scenarioRelation = scenarioRelationDao.Read(scenarioId, targetId, scenarioPoint);
            if (scenarioRelation == null)
            {
                throw new ArgumentException(ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageSoftwareNotFound);
            }

            // The boolean is stored as its string form, "True" or "False".
            scenarioRelation.ExclusiveKey = softwareCommandOptionDetail.IsReflectResult.ToString();

            scenarioRelationDao.Update(scenarioRelation);
        }
    }
}
