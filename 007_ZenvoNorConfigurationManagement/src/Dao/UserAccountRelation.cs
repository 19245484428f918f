/*
 * Handles the link rows between user accounts and user groups in the user account relation table,
 * with create and delete coming from the base Relation class. DeleteRelated clears every link that
 * touches one identifier: it deletes by user group id and then by target id inside a single
 * ModifyModel call.
 */
using System;
using ZenvoNor.ConfigurationManagement.Adapter.UserAccountRelationTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ユーザアカウント情報に対するアクセスを担います。
	/// </summary>
	/// <remarks>
	/// TBL_UserAccountRelation から情報を取得列挙削除を行います。
	/// <para>UserAccount(ユーザ、ユーザグループ)同士のリレーション(紐付)情報への操作を行います</para>
	/// <para>取得するPKは、ユーザ と ユーザグループ のリレーションです。</para>
	/// </remarks>
	public class UserAccountRelation : Relation<Model.UserAccountRelation>
	{
		internal UserAccountRelation( Transaction session )
			: base( session )
		{
			this.TableAdapter = session.GetAdapter<TBL_UserAccountRelationTableAdapter>();
		}

		/// <summary>
		/// 指定した Id に紐付く情報を削除。
		/// </summary>
		/// <param name="elementId">ビルディングブロック識別子。</param>
		public void DeleteRelated( Guid elementId )
		{
			ModifyModel( delegate()
			{
				( ( TBL_UserAccountRelationTableAdapter )TableAdapter ).DeleteByUserGroupId( elementId );
				( ( TBL_UserAccountRelationTableAdapter )TableAdapter ).DeleteByTargetId( elementId );
			} );
		}
	}
}
