/*
 * Deletes the firewall setting relation rows of one element through the session's relation table
 * adapter, adding to the base Relation behaviour.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.FirewallSettingRelationTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ファイアウォール設定リレーションDBアクセスクラス
	/// </summary>
	public class FirewallSettingRelation : Relation<ZenvoNor.Model.FirewallSettingRelation>
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="session">assignはAssign.cs</param>
		internal FirewallSettingRelation(Transaction session)
			: base(session)
		{
			this.TableAdapter = session.GetAdapter<TBL_FirewallSettingRelationTableAdapter>();
		}

		/// <summary>
		/// 指定したエレメントIDに関連したリレーションを削除する
		/// </summary>
		/// <param name="elementId">エレメントID</param>
		public void DeleteRelated(Guid elementId)
		{
			// Two deletes run: one for rows whose setting id matches and one for rows whose target
			// id matches, so the same call works for a setting id or a profile id.
			this.ModifyModel(delegate
			{
				((TBL_FirewallSettingRelationTableAdapter)this.TableAdapter).DeleteByFirewallSettingId(elementId);
				((TBL_FirewallSettingRelationTableAdapter)this.TableAdapter).DeleteByTargetId(elementId);
			});
		}
	}
}
