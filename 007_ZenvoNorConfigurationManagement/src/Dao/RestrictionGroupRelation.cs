/*
 * Data-access object for rows that link restriction groups to their targets. It uses the relation
 * table adapter held by the shared Transaction session, and RestrictionGroup.Delete relies on its
 * cleanup method.
 */
using System;

using ZenvoNor.ConfigurationManagement.Adapter.RestrictionGroupRelationTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class RestrictionGroupRelation : Relation<Model.RestrictionGroupRelation>
	{
		internal RestrictionGroupRelation (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_RestrictionGroupRelationTableAdapter>();
		}

		public void DeleteRelated (Guid elementId)
		{
			// Deletes rows whose restriction group id equals the identifier, then rows whose
			// target id equals it. This covers the identifier whether it names a group or a
			// target.
			ModifyModel(delegate() {
				((TBL_RestrictionGroupRelationTableAdapter)TableAdapter).DeleteByRestrictionGroupId(elementId);
				((TBL_RestrictionGroupRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
			});
		}
	}
}
