using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using Adapter = ZenvoNor.ConfigurationManagement.Adapter;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Relation DAO of the scenario images deployed to a target.
    /// </summary>
    public class DeployImageRelation : Relation<global::ZenvoNor.Model.DeployImageRelation>
    {
        internal DeployImageRelation(Transaction session)
            : base(session)
        {
            TableAdapter = session
                .GetAdapter<Adapter.DeployImageRelationTableAdapters.TBL_DeployImageRelationTableAdapter>();
        }

        /// <summary>
        /// Deletes every relation in which the element is the image or the target.
        /// </summary>
        public void DeleteRelated(Guid elementId)
        {
            ModifyModel(() =>
            {
                ((Adapter.DeployImageRelationTableAdapters.TBL_DeployImageRelationTableAdapter)TableAdapter).DeleteByScenarioImageId(elementId);
                ((Adapter.DeployImageRelationTableAdapters.TBL_DeployImageRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
            });
        }

        /// <summary>
        /// The images of the scenario deployed to the target at the scenario point.
        /// </summary>
        public IEnumerable<global::ZenvoNor.Model.DeployImageRelation> Enumerate(Guid targetId, ScenarioPoint scenarioPoint, global::ZenvoNor.Model.Scenario scenario)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), scenario, "scenario");
                return ((Adapter.DeployImageRelationTableAdapters.TBL_DeployImageRelationTableAdapter)TableAdapter).Enumerate(targetId, scenarioPoint, scenario);
            });
        }

        /// <summary>
        /// Replaces the images of the scenario deployed to the target at the scenario point with the given
        /// relations (053's command option settings register them so).
        /// </summary>
        public void Relate(Guid targetId, ScenarioPoint scenarioPoint, Guid scenarioId, IEnumerable<global::ZenvoNor.Model.DeployImageRelation> relations)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), relations, "relations");
            global::ZenvoNor.Model.Scenario scenario = Session.GetDao<Scenario>().Read(scenarioId);
            Utility.ThrowNullException(Utility.GetMethodName(), scenario, "scenario");
            foreach (global::ZenvoNor.Model.DeployImageRelation old in new List<global::ZenvoNor.Model.DeployImageRelation>(Enumerate(targetId, scenarioPoint, scenario)))
            {
                Delete(old);
            }
            foreach (global::ZenvoNor.Model.DeployImageRelation relation in relations)
            {
                Create(relation);
            }
        }
    }
}
