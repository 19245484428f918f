/*
 * Reads and writes privileges and their links to roles inside a shared Transaction session. Every
 * query or change goes through the session's privilege table adapter, wrapped in the base class's
 * ModifyModel or EnumerateModel. Links are PrivilegeRelation rows made of a privilege id and a
 * role id, handled through the PrivilegeRelation DAO taken from the same session.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using PrivilegeTableAdapters = ZenvoNor.ConfigurationManagement.Adapter.PrivilegeTableAdapters;


namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// Privilegeに対する読み書きのメソッドを公開するクラス。
	/// </summary>
	public class Privilege : Element<Model.Privilege>
	{
		internal Privilege( Transaction session )
			: base( session )
		{
			// Later methods cast TableAdapter back to TBL_PrivilegeTableAdapter, so it must stay
			// this adapter type.
			TableAdapter = session.GetAdapter<PrivilegeTableAdapters.TBL_PrivilegeTableAdapter>();
		}

		/// <summary>
		/// 指定されたPrivilegeを削除します。
        /// </summary>
        /// <remarks>
		/// 削除しようとしたオブジェクトが存在しない場合、
		/// もしくは、外部キー制約違反で削除できない場合には、System.ApplicationExceptionが発生します。
        /// </remarks>
		/// <param name="model">削除対象の条件を設定したModel.Privilegeオブジェクト</param>
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public override void Delete(Model.Privilege model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			// Links are removed first and the privilege row only afterwards by base.Delete; the
			// remarks say a delete fails when a foreign key constraint blocks it.
			ModifyModel(delegate
			{
				PrivilegeRelation relationDao = Session.GetDao<PrivilegeRelation>();
				// DeleteRelated matches this id against both the privilege column and the role
				// column of the link table.
				relationDao.DeleteRelated( model.Identifier );
			});

			base.Delete(model);
		}


		/// <summary>
		/// 指定された条件に一致する全ての関連するPrivilegeを列挙します。
		/// </summary>
		/// <param name="model">検索条件が設定されているModel.Privilegeオブジェクト</param>
		/// <returns>検索結果を格納したModel.PrivilegeオブジェクトのIEnumerable</returns>
		/// <exception cref="System.ArgumentException" />
		/// <exception cref="ZenvoNor.Exception.DefaultException" />
		public IEnumerable< ZenvoNor.Model.Privilege > Enumerate( ZenvoNor.Model.Role model )
		{
			return EnumerateModel( delegate
			{
				// The null check sits inside the delegate, so the exception is raised while
				// EnumerateModel runs the delegate, not before EnumerateModel is called.
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ( ( PrivilegeTableAdapters.TBL_PrivilegeTableAdapter )TableAdapter ).EnumerateByRoleId( model.Identifier );
			} );
		}


		/// <summary>
		/// 指定のRoleに対して指定のPrivilege群を関連づけます。
		/// </summary>
		/// <param name="model">Model.Roleクラスのインスタンス</param>
		/// <param name="list">複数のModel.Privilegeを格納したIEnumerableインスタンス</param>
		public void Connect( ZenvoNor.Model.Role model, IEnumerable<ZenvoNor.Model.Privilege> list )
		{
			ModifyModel(delegate
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );

				PrivilegeRelation relationDao = Session.GetDao<PrivilegeRelation>();
				Model.PrivilegeRelation relation;
				foreach( Model.Privilege privilege in list )
				{
					// Each link is stored as the pair privilege id then role id; an empty list
					// creates no rows.
					relation = new Model.PrivilegeRelation( privilege.Identifier, model.Identifier );
					relationDao.Create( relation );
				}
			});
		}

		/// <summary>
		/// 関連付けを解除したいRoleとPrivilegeを指定してください。
		/// </summary>
		/// <param name="model">Model.Roleクラスのインスタンス</param>
		/// <param name="list">複数のModel.Privilegeを格納したIEnumerableインスタンス</param>
		public void Disconnect( ZenvoNor.Model.Role model, IEnumerable<ZenvoNor.Model.Privilege> list )
		{
			ModifyModel(delegate
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );

				PrivilegeRelation relationDao = Session.GetDao<PrivilegeRelation>();
				Model.PrivilegeRelation relation;
				foreach( Model.Privilege privilege in list )
				{
					// A link is matched by the same privilege and role pair that Connect stored,
					// so only links named in list are removed and the role's other links remain.
					relation = new Model.PrivilegeRelation( privilege.Identifier, model.Identifier );
					relationDao.Delete( relation );
				}
			});
		}

		/// <summary>
		/// 指定したユーザーがもつPrivilege全てのリストを返します。
		/// </summary>
		internal IEnumerable<ZenvoNor.Model.Privilege> EnumerateByUser(ZenvoNor.Model.UserAccount user, RoleType roleType)
		{
			return EnumerateModel(delegate
			{
				Utility.ThrowNullException(Utility.GetMethodName(), user, "UserAccount");

				// The user's id and roleType go to the adapter query unchanged; a null user is
				// rejected inside the delegate, as in Enumerate.
				return ((PrivilegeTableAdapters.TBL_PrivilegeTableAdapter)TableAdapter).EnumerateByUser(user.Identifier, roleType);
			});
		}

	}
}
