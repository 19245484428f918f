/*
 * Builds a user's privilege set from the Privilege DAO, which it takes from the session given at
 * construction. GetUserPrivileges runs two queries for the same account, one for System roles and
 * one for Resource roles, and stores each result in a new list on the model. Any SqlException is
 * rethrown as DataAccessException.
 */
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// ユーザ権限情報クラス。
	/// </summary>
	[HasAdapter( false )]
	public class UserPrivileges
	{
		#region フィールド

		/// <summary>
		/// データベースセッション。
		/// </summary>
		private Transaction dbSession;

		#endregion

		#region プロパティ

		/// <summary>
		/// データベースセッションを取得および設定します。
		/// </summary>
		private Transaction Session
		{
			get { return dbSession; }
			set { dbSession = value; }
		}

		#endregion

		/// <summary>
		/// ユーザ権限情報のインスタンスを生成します。
		/// </summary>
		/// <param name="session">データベースセッション。</param>
		internal UserPrivileges( Transaction session )
		{
			this.Session = session;
		}

		/// <summary>
		/// 指定したユーザのユーザ権限情報を取得します。
		/// </summary>
		/// <param name="userAccount">アカウント情報。</param>
		/// <returns>ユーザ権限情報。</returns>
		public Model.UserPrivileges GetUserPrivileges( Model.UserAccount userAccount )
		{
			try
			{
				Model.UserPrivileges privileges = new Model.UserPrivileges();

				Privilege adapter = this.Session.GetDao<Privilege>();
                // The List constructor enumerates each result here, inside the try, so a
                // SqlException raised while the rows are read is caught below.
                privileges.System = new List<Model.Privilege>(adapter.EnumerateByUser(userAccount, RoleType.System));
                privileges.Resource = new List<Model.Privilege>(adapter.EnumerateByUser(userAccount, RoleType.Resource));

				return privileges;
			}
			catch( System.Data.SqlClient.SqlException ex )
			{
				throw new DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
			}
		}
	}
}
