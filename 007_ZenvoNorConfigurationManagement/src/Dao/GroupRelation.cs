/*
 * Deletes group relation rows through the session's group relation table adapter, either every row
 * touching one element or one exact row.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.GroupRelationTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// グループリレーションDBアクセスクラス
	/// </summary>
	public class GroupRelation : Relation<ZenvoNor.Model.GroupRelation>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
		internal GroupRelation(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_GroupRelationTableAdapter>();
		}

		/// <summary>
		/// 指定したエレメントIDに関連したリレーションを削除する
		/// </summary>
		/// <param name="elementId">エレメントID</param>
		public void DeleteRelated(Guid elementId)
		{
			// Rows where the element is the group and rows where it is the target are both
			// removed, so one call works for either side.
			this.ModifyModel(delegate
			{
				((TBL_GroupRelationTableAdapter)this.TableAdapter).DeleteByGroupId(elementId);
				((TBL_GroupRelationTableAdapter)this.TableAdapter).DeleteByTargetId(elementId);
			}); 
		}

		/// <summary>
		/// グループリレーションを削除する
		/// </summary>
		/// <param name="groupId">グループID</param>
		/// <param name="targetId">ターゲットID</param>
		/// <param name="nicNumber">識別子</param>
		public void Delete(Guid groupId, Guid targetId, int nicNumber)
		{
			// Only the row matching groupId, targetId and nicNumber together is removed; other
			// NICs of the same target stay linked.
			this.ModifyModel(delegate
			{
				((TBL_GroupRelationTableAdapter)this.TableAdapter).DeleteByBothIdAndNicNumber(groupId, targetId, nicNumber);
			}); 
		}
	}
}
