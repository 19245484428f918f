/*
 * Data-access object for restriction groups. It works with two DAOs taken from the same
 * Transaction session: PlacementRestriction for the group's restrictions and
 * RestrictionGroupRelation for its links to server definitions. Deleting a group clears both kinds
 * of dependent rows before the group row itself. Lookups by server group, server definition or
 * group type go straight to the table adapter. Connect and Disconnect turn a list of server
 * definitions into one relation row per entry.
 */
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.RestrictionGroupTableAdapters;
using ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class RestrictionGroup : Element<Model.RestrictionGroup>
	{
		internal RestrictionGroup (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_RestrictionGroupTableAdapter>();
			ExtendedParameterFlag = true;
		}

		/// <summary>
		/// Deletion happens in three steps: first the group's placement restrictions, then every
		/// relation row in which the group's identifier appears, and finally the group row through
		/// the base Delete.
		/// </summary>
		public override void Delete (Model.RestrictionGroup rg) 
		{
			Utility.ThrowNullException(Utility.GetMethodName(), rg, "RestrictionGroup");
			ModifyModel(delegate() {
				PlacementRestriction dao = Session.GetDao<PlacementRestriction>();
				dao.Delete(rg);
				RestrictionGroupRelation relationDao = Session.GetDao<RestrictionGroupRelation>();
				relationDao.DeleteRelated(rg.Identifier);
			});

			// Runs after the dependent rows are gone, so that no restriction or relation row is
			// left pointing at a missing group.
			base.Delete(rg);
		}

		public IEnumerable<Model.RestrictionGroup> Enumerate (ZenvoNor.Model.ServerGroup sg)
		{
			return EnumerateModel<Model.RestrictionGroup>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), sg, "ServerGroup");
				return ((TBL_RestrictionGroupTableAdapter)TableAdapter).Enumerate(sg);
			});
		}

		/// <summary>
		/// Unlike the other two overloads, this one performs no null check before calling the
		/// adapter.
		/// </summary>
		public IEnumerable<Model.RestrictionGroup> Enumerate(RestrictionGroupType type)
		{
			return EnumerateModel<Model.RestrictionGroup>(delegate() {
				return ((TBL_RestrictionGroupTableAdapter)TableAdapter).Enumerate(type);
			});
		}

		public IEnumerable<Model.RestrictionGroup> Enumerate (ZenvoNor.Model.ServerDefinition sdef)
		{
			return EnumerateModel<Model.RestrictionGroup>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), sdef, "ServerDefinition");
				return ((TBL_RestrictionGroupTableAdapter)TableAdapter).Enumerate(sdef);
			});
		}

		/// <summary>
		/// For each server definition, a relation is built from the group identifier and the
		/// definition identifier and then created. An empty list creates nothing. A null model or a
		/// null list throws before any row is written.
		/// </summary>
		public void Connect (Model.RestrictionGroup model, IEnumerable<ZenvoNor.Model.ServerDefinition> list)
		{
			ModifyModel(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
				RestrictionGroupRelation dao = Session.GetDao<RestrictionGroupRelation>();
				foreach (ZenvoNor.Model.ServerDefinition serverDefinition in list) {
					Model.RestrictionGroupRelation relation = new Model.RestrictionGroupRelation(model.Identifier, serverDefinition.Identifier);
					dao.Create(relation);
				}
			});
		}

		/// <summary>
		/// Builds the same identifier pairs that Connect builds, so a relation is removed only when
		/// its group and definition identifiers match the ones that were created.
		/// </summary>
		public void Disconnect (Model.RestrictionGroup model, IEnumerable<ZenvoNor.Model.ServerDefinition> list)
		{
			ModifyModel(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
				RestrictionGroupRelation dao = Session.GetDao<RestrictionGroupRelation>();
				foreach (ZenvoNor.Model.ServerDefinition serverDefinition in list) {
					Model.RestrictionGroupRelation relation = new Model.RestrictionGroupRelation(model.Identifier, serverDefinition.Identifier);
					dao.Delete(relation);
				}
			});
		}
	}
}
