/*
 * Removes resource consumption link rows for an element through the relation table adapter
 * supplied by the session.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ResourceConsumptionRelationTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.ResourceConsumptionRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ResourceConsumptionRelationに対する読み書きのメソッドを公開するクラス。
	/// </summary>
	public class ResourceConsumptionRelation : Relation<ZenvoNor.Model.ResourceConsumptionRelation>
	{
		internal ResourceConsumptionRelation( Transaction session )
			: base( session )
		{
			// DeleteRelated relies on TableAdapter being this adapter type.
			TableAdapter = session.GetAdapter<ResourceConsumptionRelationTableAdapters.TBL_ResourceConsumptionRelationTableAdapter>();
		}

		/// <summary>
		/// 指定した要素に関連する全ての関連を削除します。
		/// </summary>
		/// <remarks>
		/// 物理的な削除を行います。
		/// 指定した要素に関連している関連を削除し、関連する要素は削除しません。
		/// </remarks>
		/// <param name="elementId">削除対象</param>
		public void DeleteRelated(Guid elementId)
		{
			// elementId is matched both as the resource pool and as the target, so one call clears
			// the links on either side; the elements themselves are not deleted.
			ModifyModel(delegate
			{
				((ResourceConsumptionRelationTableAdapters.TBL_ResourceConsumptionRelationTableAdapter)TableAdapter).DeleteByResourcePoolId( elementId );
				((ResourceConsumptionRelationTableAdapters.TBL_ResourceConsumptionRelationTableAdapter)TableAdapter).DeleteByTargetId( elementId );
			});
		}
	}
}
