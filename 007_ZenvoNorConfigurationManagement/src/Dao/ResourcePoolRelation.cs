/*
 * Data-access object for rows that link resource pool groups and resources, built on the Relation
 * base. It takes its table adapter from the Transaction session it is created with, and it adds
 * one cleanup operation on top of the inherited relation handling.
 */
using System;

using ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolRelationTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class ResourcePoolRelation : Relation<Model.ResourcePoolRelation>
	{
		internal ResourcePoolRelation (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_ResourcePoolRelationTableAdapter>();
		}

		public void DeleteRelated (Guid elementId)
		{
			// Runs two deletes in turn. The first removes rows whose group id matches the
			// identifier and the second removes rows whose resource id matches. One call therefore
			// clears the element's links from both sides.
			ModifyModel(delegate() {
				((TBL_ResourcePoolRelationTableAdapter)TableAdapter).DeleteByGroupId(elementId);
				((TBL_ResourcePoolRelationTableAdapter)TableAdapter).DeleteByResourceId(elementId);
			});
		}
	}
}
