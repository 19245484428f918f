/*
 * Maintains scenario relation rows through a typed table adapter, wrapping adapter calls in the
 * ModifyCommand and ReadCommand wrappers of the Relation base. Deleting a single relation first
 * removes dependent records through other DAOs of the same session: the matching deploy file
 * permission and the deploy image relations. Only then is the relation row itself deleted through
 * the base class.
 */
using ZenvoNor.Model;
using System;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class ScenarioRelation : Relation<ZenvoNor.Model.ScenarioRelation>
    {
        internal ScenarioRelation(ZenvoNor.ConfigurationManagement.Transaction session) :
            base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters.TBL_ScenarioRelationTableAdapter>();
        }

        public override void Update(ZenvoNor.Model.ScenarioRelation relation)
        {
            ModifyModel(new ModifyCommand(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), relation, "relation");

                ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters.TBL_ScenarioRelationTableAdapter)TableAdapter)
                            .Update(relation);
            }));
        }

        /// <summary>
        /// Looks up one relation by scenario, target and scenario point; unlike Update, no argument
        /// check is made here.
        /// </summary>
        public ZenvoNor.Model.ScenarioRelation Read(System.Guid scenarioId, Guid targetId, ScenarioPoint scenarioPoint)
        {
            return ReadModel(new ReadCommand<ZenvoNor.Model.ScenarioRelation>(() =>
            {
                return ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters.TBL_ScenarioRelationTableAdapter)TableAdapter)
                            .Read(scenarioId, targetId, scenarioPoint);
            })
            );
        }

        /// <summary>
        /// The enum arguments are passed as their int values. Rows are matched by target, scenario
        /// point and relation type, with no scenario filter.
        /// </summary>
        public void Delete(Guid targetId, ScenarioPoint scenarioPoint, ScenarioRelationType type)
        {
            ModifyModel(new ModifyCommand(() =>
            {
                ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters.TBL_ScenarioRelationTableAdapter)TableAdapter)
                        .DeleteRelatedByTargetId(targetId, (int)scenarioPoint, (int)type);
            }));
        }

        /// <summary>
        /// Deletes rows where the id is the scenario id, then rows where it is the target id,
        /// within one ModifyCommand.
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            ModifyModel(new ModifyCommand(() =>
            {
                ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters.TBL_ScenarioRelationTableAdapter)TableAdapter).DeleteByScenarioId(elementId);
                ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioRelationTableAdapters.TBL_ScenarioRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            }));
        }

        public override void Delete(ZenvoNor.Model.ScenarioRelation model)
        {
            ModifyModel(new ModifyCommand(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "relationModel");

                // The file permission is keyed by target, scenario point and scenario, and it is
                // deleted only if one is found.
                var deployFilePermissionDao = this.Session.GetDao<DeployFilePermission>();

                var filePermission = deployFilePermissionDao.Read(
                    model.TargetId,
                    model.ScenarioPoint,
                    model.ScenarioId);

                if (filePermission != null)
                {
                    deployFilePermissionDao.Delete(filePermission);
                }

                var scenarioDao = this.Session.GetDao<Scenario>();

                var scenario = scenarioDao.Read(model.ScenarioId);

                // Deploy image relations are enumerated against the scenario model, so they are
                // cleaned up only when the scenario can still be read.
                if (scenario != null)
                {
                    var deployImageRelationDao = this.Session.GetDao<DeployImageRelation>();

                    foreach (var deployImageRelation in deployImageRelationDao.Enumerate(model.TargetId, model.ScenarioPoint, scenario))
                    {
                        deployImageRelationDao.Delete(deployImageRelation);
                    }
                }

            }));

            // The relation row is deleted after its dependent records, in a separate call outside
            // the ModifyCommand above.
            base.Delete(model);
        }
    }
}
