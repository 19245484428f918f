/*
 * Removes privilege-to-role link rows for an element through the relation table adapter supplied
 * by the session.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using PrivilegeRelationTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.PrivilegeRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// PrivilegeRelationに対する読み書きのメソッドを公開するクラス。
	/// </summary>
	public class PrivilegeRelation : Relation<ZenvoNor.Model.PrivilegeRelation>
	{
		internal PrivilegeRelation( Transaction session )
			: base( session )
		{
			TableAdapter = session.GetAdapter<PrivilegeRelationTableAdapters.TBL_PrivilegeRelationTableAdapter>();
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
			// One id is matched against both the privilege id and the role id columns, so the same
			// call clears links whether elementId names a privilege or a role.
			ModifyModel(delegate
			{
				((PrivilegeRelationTableAdapters.TBL_PrivilegeRelationTableAdapter)TableAdapter).DeleteByPrivilegeId( elementId );
				((PrivilegeRelationTableAdapters.TBL_PrivilegeRelationTableAdapter)TableAdapter).DeleteByRoleId( elementId );
			});
		}
	}
}
