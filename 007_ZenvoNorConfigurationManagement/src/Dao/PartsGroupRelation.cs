/*
 * Wraps the TBL_PartsGroupRelation adapter for rows that link a parts-group identifier to a target
 * identifier. Deletes go through ModifyModel and queries through EnumerateModel.
 */
using System;
using System.Collections.Generic;
using SM = ZenvoNor.Model;
namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// Data Access Object for TBL_PartsGroupRelation table.
	/// </summary>
	public class PartsGroupRelation : Relation<ZenvoNor.Model.PartsGroupRelation>
	{
		/// <summary>
		/// Takes the typed adapter from the session; each method below casts TableAdapter back to
		/// this type.
		/// </summary>
		internal PartsGroupRelation(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters.TBL_PartsGroupRelationTableAdapter>();
		}

		/// <summary>
		/// Delete related relation.
		/// </summary>
		/// <param name="elementId">Element identifier</param>
		public void DeleteRelated(Guid elementId)
		{
			// Deletes rows that hold the identifier in the parts-group column and then rows that
			// hold it in the target column, so after PartsGroup.Delete no link remains on either
			// side.
			this.ModifyModel(() =>
			{
				((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters.TBL_PartsGroupRelationTableAdapter)(this.TableAdapter)).DeleteByPartsGroupId(elementId);
				((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters.TBL_PartsGroupRelationTableAdapter)(this.TableAdapter)).DeleteByTargetId(elementId);
			});
		}

		/// <summary>
		/// Delete by reverse order.
		/// </summary>
		public void DeleteWithReverse(ZenvoNor.Model.PartsGroupRelation model)
		{
			// Hands the whole relation model to the adapter's DeleteWithReverse;
			// PartsGroup.Disconnect(PartsGroup, list) calls this.
			this.ModifyModel(() =>
			{
				((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters.TBL_PartsGroupRelationTableAdapter)(this.TableAdapter)).DeleteWithReverse(model);
			});
		}

		/// <summary>
		/// PartsGroupIdで関連付けられた、
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroupRelation> EnumerateByPartsGroupId(Guid partsGroupId)
		{
			// Unlike EnumerateByTargetId, no null check runs here before the query.
			return this.EnumerateModel<ZenvoNor.Model.PartsGroupRelation>(() =>
			{
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters.TBL_PartsGroupRelationTableAdapter)(this.TableAdapter)).EnumerateByPartsGroupId(partsGroupId));
			});
		}

		/// <summary>
		/// TargetIdで関連付けられた、
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroupRelation> EnumerateByTargetId(Guid targetId)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroupRelation>(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), targetId, "targetId");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupRelationTableAdapters.TBL_PartsGroupRelationTableAdapter)(this.TableAdapter)).EnumerateByTargetId(targetId));
			});
		}
	}
}
