/*
 * Removes resource assignment link rows for an element through the relation table adapter supplied
 * by the session.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using ResourceAssignmentRelationTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.ResourceAssignmentRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ResourceAssignmentRelationに対する読み書きのメソッドを公開するクラス。
	/// </summary>
	public class ResourceAssignmentRelation : Relation<ZenvoNor.Model.ResourceAssignmentRelation>
	{
		internal ResourceAssignmentRelation( Transaction session )
			: base( session )
		{
			// DeleteRelated casts TableAdapter back to this adapter type.
			TableAdapter = session.GetAdapter<ResourceAssignmentRelationTableAdapters.TBL_ResourceAssignmentRelationTableAdapter>();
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
			// elementId is matched as the owner and then as the target, so every assignment link
			// in which the element takes either side is removed while the linked elements
			// themselves stay.
			ModifyModel(delegate
			{
				((ResourceAssignmentRelationTableAdapters.TBL_ResourceAssignmentRelationTableAdapter)TableAdapter).DeleteByOwnerId( elementId );
				((ResourceAssignmentRelationTableAdapters.TBL_ResourceAssignmentRelationTableAdapter)TableAdapter).DeleteByTargetId( elementId );
			});
		}
	}
}
