/*
 * Reads and changes user and user group accounts through the user account table adapter, and keeps
 * their link rows in step. Group membership is written through the UserAccountRelation DAO and
 * role assignment through the RoleRelation DAO, both taken from the same session. Most calls run
 * inside the base class's ModifyModel, EnumerateModel or ReadModel wrappers, while the admin count
 * and group count methods catch SqlException themselves and rethrow it as DataAccessException.
 * Delete removes an account's role and membership links before the account row itself.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.UserAccountTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// アカウント情報テーブルに対するアクセスを担います。
	/// </summary>
	/// <remarks>
	/// TBL_UserAccount から情報を取得列挙します。
	/// <para>ユーザ と ユーザグループ 双方のみ対象にして取得列挙することが出来ます。</para>
	/// <para>取得するPKは IDIDM_USERACCOUNT_ID です</para>
	/// <para>
	/// ビルディングブロック共通のデータを列挙するには DaoBase
	/// 各メソッドを使用してください。
	/// </para>
	/// </remarks>
	public class UserAccount : Element<Model.UserAccount>
	{
		internal UserAccount( Transaction session )
			: base( session )
		{
			this.TableAdapter = session.GetAdapter<TBL_UserAccountTableAdapter>();

			this.ExtendedParameterFlag = true;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		/// <param name="model">情報。</param>
		/// <param name="updatePassword">true: パスワードを更新 false: 更新しない。</param>
		public void Update( Model.UserAccount model, bool updatePassword )
		{
			UpdateAcceptPassword( model, updatePassword );
		}

		/// <summary>
		/// 削除処理
		/// </summary>
		/// <param name="model">UserAccount情報。</param>
		public override void Delete( Model.UserAccount model )
		{
			// The null check runs before the delegate because model is also used by base.Delete
			// after the delegate has finished.
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			// The group check comes first, so a group that still has members is refused before any
			// link row is removed; HasUser is not called for a plain user.
			ModifyModel( delegate()
			{
				//ユーザグループの場合で、ユーザグループに属するユーザが存在する場合エラー
				if( model.Type == UserType.Group && HasUser( model ) )
				{
					throw new OperationNotPermiitedException( Utility.GetMethodName(), Resource.IDM_USER_EXIST );
				}

				//ここから下は関連情報を削除
				RoleRelation adapterRole = Session.GetDao<RoleRelation>();
				// Role links keyed by this account's identifier are removed before the account row
				// is deleted.
				adapterRole.DeleteRelated( model.Identifier );

				UserAccountRelation adapterU = Session.GetDao<UserAccountRelation>();
				// DeleteRelated deletes rows where the identifier is on the group side and rows
				// where it is on the member side, so a user's memberships and a group's own links
				// both go.
				adapterU.DeleteRelated( model.Identifier );
			} );

			// Runs only after the delegate has removed the link rows.
			base.Delete( model );
		}

		/// <summary>
		/// グループに所属しているユーザ、ユーザグループの情報を列挙します。
		/// </summary>
		/// <param name="tenant">取得対象のテナント。</param>
		/// <returns>ユーザ、ユーザグループの情報をリストで返します。</returns>
		public IEnumerable<Model.UserAccount> EnumerateInTenant( Model.ServerGroup tenant )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), tenant, "tenant" );
				// Filters by the tenant's TenantId, whereas the internal overload below passes the
				// group's Identifier instead.
				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).EnumerateInTenant( tenant.TenantId );
			} );
		}

		internal IEnumerable<Model.UserAccount> Enumerate( Model.ServerGroup model )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).Enumerate( model.Identifier );
			} );
		}

		/// <summary>
		/// ユーザアカウント名、ユーザ種別により情報取得。<br/>
		/// </summary>
		/// <param name="name">アカウント名</param>
		/// <param name="type">認証方式</param>
		/// <returns>Userアカウント情報。見つからない場合は null。</returns>
		public Model.UserAccount Read( string name, CertificationType type )
		{
			return ReadModel( delegate()
			{
				// Same name lookup as the overload below, but keyed by authentication type instead
				// of user type.
				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).Read( name, type );
			} );
		}

		/// <summary>
		/// ユーザアカウント名、ユーザ種別により情報取得。<br/>
		/// </summary>
		/// <param name="name">アカウント名</param>
		/// <param name="type">ユーザのタイプ</param>
		/// <returns>UserAccount情報。見つからない場合は null。</returns>
		public Model.UserAccount Read( string name, UserType type )
		{
			return ReadModel( delegate()
			{
				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).Read( name, type );
			} );
		}

		/// <summary>
		/// UserAccount の enabled のみ更新を行います。
		/// 主に ユーザグループ関連の Enable を更新するために 使用。
		/// </summary>
		/// <param name="userList">更新するユーザ情報のリスト。</param>
		[Obsolete( "TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください" )]
		public void UpdateEnabled( IEnumerable<Model.UserAccount> userList )
		{
			Utility.ThrowNullException( Utility.GetMethodName(), userList, "userList" );

			// Each account is written with its own adapter call that passes its Disabled value; an
			// empty list writes nothing.
			foreach( Model.UserAccount FOR in userList )
			{
				( ( TBL_UserAccountTableAdapter )this.TableAdapter ).UpdateEnabled( FOR.Identifier, FOR.Disabled );
			}
		}

		/// <summary>
		/// ユーザグループへユーザを追加する関連情報の作成を行います。
		/// </summary>
		/// <param name="model">ユーザグループ情報。</param>
		/// <param name="list">関連させるユーザ情報のリスト。</param>
		public void ConnectToUserGroup( Model.UserAccount model, IEnumerable<Model.UserAccount> list )
		{
			ModifyModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );

				UserAccountRelation adapter = Session.GetDao<UserAccountRelation>();
				foreach( Model.UserAccount FOR in list )
				{
					// A relation takes the group first and the member second; here model is the
					// group, so adding users A and B to group G creates (G, A) and (G, B).
					Model.UserAccountRelation modelUA = new Model.UserAccountRelation( model.Identifier, FOR.Identifier );
					adapter.Create( modelUA );
				}
			} );
		}

		/// <summary>
		/// ユーザのユーザグループ登録を行う関連情報の作成を行います。
		/// </summary>
		/// <param name="model">関連づけを行うユーザ情報。</param>
		/// <param name="list">関連させるユーザグループ情報。</param>
		public void ConnectToUser( Model.UserAccount model, IEnumerable<Model.UserAccount> list )
		{
			ModifyModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );

				UserAccountRelation adapter = Session.GetDao<UserAccountRelation>();
				foreach( Model.UserAccount FOR in list )
				{
					// The same group-then-member order with the roles reversed: model is the user,
					// so joining user U to groups G1 and G2 creates (G1, U) and (G2, U).
					Model.UserAccountRelation modelUA = new Model.UserAccountRelation( FOR.Identifier, model.Identifier );
					adapter.Create( modelUA );
				}
			} );
		}

		/// <summary>
		/// ユーザグループからユーザを削除する関連情報の削除を行います。
		/// </summary>
		/// <param name="model">ユーザグループ情報。</param>
		/// <param name="list">関連情報を削除するユーザ情報のリスト。</param>
		public void DisconnectToUserGroup( Model.UserAccount model, IEnumerable<Model.UserAccount> list )
		{
			ModifyModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );

				UserAccountRelation adapter = Session.GetDao<UserAccountRelation>();
				foreach( Model.UserAccount FOR in list )
				{
					// Deletes the same group-then-member pair that ConnectToUserGroup creates.
					Model.UserAccountRelation modelUA = new Model.UserAccountRelation( model.Identifier, FOR.Identifier );
					adapter.Delete( modelUA );
				}
			} );
		}

		/// <summary>
		/// ユーザからユーザグループの登録を削除する関連情報の削除を行います。
		/// </summary>
		/// <param name="model">関連情報を削除するユーザ情報。</param>
		/// <param name="list">関連情報を削除するユーザグループ情報。</param>
		public void DisconnectToUser( Model.UserAccount model, IEnumerable<Model.UserAccount> list )
		{
			ModifyModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
				Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );

				UserAccountRelation adapter = Session.GetDao<UserAccountRelation>();
				foreach( Model.UserAccount FOR in list )
				{
					// Deletes the same group-then-member pair that ConnectToUser creates.
					Model.UserAccountRelation modelUA = new Model.UserAccountRelation( FOR.Identifier, model.Identifier );
					adapter.Delete( modelUA );
				}
			} );
		}

		/// <summary>
		/// UserAccount 情報を結果として返します。
		/// </summary>
		/// <param name="type">アカウントの種別。</param>
		/// <returns>アカウントのリスト。</returns>
		public IEnumerable<Model.UserAccount> Enumerate( UserType type )
		{
			return EnumerateModel( delegate()
			{
				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).Enumerate( type );
			} );
		}

		/// <summary>
		/// UserAccount 情報を結果として返します。
		/// </summary>
		/// <param name="certificationType">認証方式。</param>
		/// <returns>アカウントのリスト。</returns>
		public IEnumerable<Model.UserAccount> Enumerate( CertificationType certificationType )
		{
			return EnumerateModel( delegate()
			{
				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).Enumerate( certificationType );
			} );
		}

		/// <summary>
		/// UserAccount 情報を 指定したユーザ情報に紐づくユーザグループの情報を取得します。
		/// </summary>
		/// <param name="model">ユーザ情報。</param>
		/// <returns>ユーザグループ情報</returns>
		public IEnumerable<Model.UserAccount> EnumerateUserGroup( Model.UserAccount model )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).EnumerateUserGroup( model.Identifier );
			} );
		}

		/// <summary>
		/// UserAccount 情報を 指定したユーザグループ情報に紐づくユーザの情報を取得します
		/// </summary>
		/// <param name="model">ユーザグループ情報</param>
		/// <returns>ユーザ情報</returns>
		public IEnumerable<Model.UserAccount> EnumerateUser( Model.UserAccount model )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).EnumerateUser( model.Identifier );
			} );
		}

		/// <summary>
		/// UserAccount 情報を 指定したロールにひもづく UserAccount を取得し返します。
		/// </summary>
		/// <param name="model">ロール情報</param>
		/// <param name="type">ユーザの種別</param>
		/// <returns>UserAccount リスト</returns>
		public IEnumerable<Model.UserAccount> Enumerate( Model.Role model, UserType type )
		{
			return EnumerateModel( delegate()
			{
				Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

				return ( ( TBL_UserAccountTableAdapter )TableAdapter ).Enumerate( model.Identifier, type );
			} );
		}

		/// <summary>
		/// UserAccountとUserAccountRoleのリレーション
		/// </summary>
		/// <param name="model">設定対象となるUserAccount</param>
		/// <param name="list">関連させるロールリストの設定</param>
		public void Relate( Model.UserAccount model, IEnumerable<Model.Role> list )
		{
			ModifyModel( delegate()
			{
				// Existing role links are cleared before new ones are written, so the list
				// replaces the account's roles rather than adding to them.
				RoleRelation userAccountRoleaAdapter = Session.GetDao<RoleRelation>();

				//指定したユーザアカウントに設定されたリレーションを削除
				userAccountRoleaAdapter.DeleteRelated( model.Identifier );

				// A null list leaves the account with no role links, because the delete above has
				// already run.
				if( list == null )
				{
					return;
				}

				foreach( Model.Role FOR in list )
				{
					// Each new link takes the role first and the account second.
					Model.RoleRelation rModel = new Model.RoleRelation( FOR.Identifier, model.Identifier );
					userAccountRoleaAdapter.Create( rModel );
				}
			} );
		}

		/// <summary>
		/// 指定したグループにユーザが紐づいているかどうかを確認する
		/// </summary>
		/// <param name="model">ユーザグループ模型。</param>
		/// <returns>true：ユーザが紐づいている、false：ユーザが紐づいていない。</returns>
		private bool HasUser( Model.UserAccount model )
		{
			Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

			// The whole member list is read only to test whether it is empty.
			List<Model.UserAccount> list = new List<Model.UserAccount>( this.EnumerateUser( model ) );
			if( list.Count > 0 )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 操作許可の有効管理ユーザが1以上存在することを確認する
		/// </summary>
		public void Confirm()
		{
			try
			{
				// Throws when the adapter's count of valid admin accounts is zero.
				if( GetValidAdminUserCount() == 0 )
				{
					throw new OperationNotPermiitedException( Utility.GetMethodName(), Resource.IDM_VALID_ADMIN_ACCOUNT );
				}
			}
			catch( System.Data.SqlClient.SqlException ex )
			{
				throw new DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
			}
		}

		/// <summary>
		/// 操作許可の有効管理ユーザ数を取得する
		/// </summary>
		/// <returns>有効管理ユーザ数</returns>
		public int GetValidAdminUserCount()
		{
			try
			{
				return ( ( TBL_UserAccountTableAdapter )this.TableAdapter ).GetValidAdminUserCount();
			}
			catch( System.Data.SqlClient.SqlException ex )
			{
				throw new DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
			}
		}

		/// <summary>
		/// ユーザIDと、ユーザグループ名でユーザグループ件数を取得する
		/// </summary>
		/// <param name="model">ユーザアカウント</param>
		/// <param name="groupname">ユーザグループ名</param>
		/// <returns>取得した件数</returns>
		public int GetGroupNumByUserAndGroupName( Model.UserAccount model, String groupname )
		{
			try
			{
				// model must not be null, because its Identifier is passed to the query together
				// with the group name.
				return ( ( TBL_UserAccountTableAdapter )this.TableAdapter ).GetGroupNumByUserIdAndGroupName( model.Identifier, groupname );
			}
			catch( System.Data.SqlClient.SqlException ex )
			{
				throw new DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
			}
		}
	}
}
