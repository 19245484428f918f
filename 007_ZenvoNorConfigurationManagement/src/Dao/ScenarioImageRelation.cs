/*
 * Deletes scenario-image relation rows through a typed table adapter resolved from the
 * transaction; other relation behaviour is inherited from the Relation base.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class ScenarioImageRelation : Relation<ZenvoNor.Model.ScenarioImageRelation>
    {
        internal ScenarioImageRelation(ZenvoNor.ConfigurationManagement.Transaction session) : 
			base(session)
		{
			TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.ScenarioImageRelationTableAdapters.TBL_ScenarioImageRelationTableAdapter>();
		}

        public void DeleteRelated(Guid elementId)
        {
			// One id is applied to both the scenario-image column and the machine column, so rows
			// referencing it either way are deleted. Both deletes run inside a single
			// ModifyCommand.
			ModifyModel(new ModifyCommand(() =>
			{
                ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioImageRelationTableAdapters.TBL_ScenarioImageRelationTableAdapter)TableAdapter).DeleteByScenarioImageId(elementId);
                ((ZenvoNor.ConfigurationManagement.Adapter.ScenarioImageRelationTableAdapters.TBL_ScenarioImageRelationTableAdapter)TableAdapter).DeleteByMachineId(elementId);
            }));
        }
    }
}
