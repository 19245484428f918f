using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// リソースプール情報を取得する処理を定義します。
	/// </summary>
	/// <remarks>
	/// このクラスでは、次のような処理を行います。<br />
	/// - リソースプールコンパウンドの取得①<br />
	/// - リソースプールサマリ情報の取得①<br />
	/// - リソースプールコンパウンド情報の返却
	/// - グループへの割当てリソース情報の取得②<br />
	/// - グループ情報の返却<br />
	/// またはリソースプールコンパウンドの取得②<br />
	/// - リソースプールサマリ情報の取得②<br />
	/// - リソースプールコンパウンド情報の返却
	/// - グループへの割当てリソース情報の取得③
	/// - グループ情報の返却
	/// </remarks>
	/// <seealso cref="ZenvoNor.UniversalConnector.OperationContract" />
	internal class GetResourcePool : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		/// <summary>
		/// id のキー名。
		/// </summary>
		private const string idParamKey = "id";

		/// <summary>
		/// <see cref="ZenvoNor.UniversalConnector.GetResourcePool"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="groupId">取得するリソースプールまたはグループの ID</param>
		public GetResourcePool( Guid groupId )
		{
			this.ParameterList[idParamKey] = groupId;
		}

		/// <summary>
		/// ユーザアカウントの権限種別を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				return UserAccountType.Operators;
			}
		}

		/// <summary>
		/// 処理の実行と、その実行結果を返します。
		/// </summary>
		/// <returns>処理結果。</returns>
		protected override Dictionary<ResourcePoolCompound, ServerGroup> InvokeImpl()
		{
			// The same ID is tried first as a server group and then as a resource pool compound,
			// so one parameter serves both kinds of caller.
			var groupId = ( Guid ) this.ParameterList[idParamKey];

			using ( var session = Cmdb.Default.GetTransaction() )
			{
				var group = this.GetVMServerGroup( session, groupId );

				// A null group means the ID is not a group, so it is read as a pool ID; an
				// existing group that is not a VM execute group has already thrown.
				return group is null ?
						  this.GetResourcePoolInfo( session, groupId ) :
						  this.GetResourcePoolInfo( session, group );
			}
		}

		/// <summary>
		/// 指定したリソースプールで使用できるリソース情報を取得し、返します。
		/// </summary>
		/// <param name="session">Cmdb トランザクション。</param>
		/// <param name="id">ID。</param>
		/// <returns>リソースプール情報。</returns>
		private Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolInfo( Transaction session, Guid id )
		{
			var dao = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();

			var result = dao.Read( id );
			// An unknown pool ID throws rather than returning an empty dictionary, unlike the
			// group path.
			if ( result is null )
			{
				throw new ArgumentException( 
						  string.Format( Culture,
										 Resource.ArgumentExceptionMessageSpecifyNotFound,
										 "ResourcePool" ) );
			}

			ResourcePoolUtility.RetrieveResourcePoolSummary( session, result );

			var info = new Dictionary<ResourcePoolCompound, ServerGroup>();
			info[result] = ResourcePoolUtility.GetAssignedGroup( session, result );

			return info;
		}

		/// <summary>
		/// 指定した仮想マシングループのリソース情報を取得し、返します。
		/// </summary>
		/// <param name="session">Cmdb トランザクション。</param>
		/// <param name="vmsGroup">仮想マシングループ。</param>
		/// <returns>リソースプール情報。</returns>
		private Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolInfo( Transaction session, ServerGroup vmsGroup )
		{
			var dao = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();

			var result = dao.GetResourceCapacity( vmsGroup );
			var info = new Dictionary<ResourcePoolCompound, ServerGroup>();
			// A group with no capacity compound yields an empty dictionary rather than an
			// exception.
			if ( result is null )
			{
				return info;
			}

			// The group path fills in the root summary, while the pool-ID path uses the plain
			// summary.
			ResourcePoolUtility.RetrieveRootResourcePoolSummary( session, result );

			info[result] = ResourcePoolUtility.GetAssignedGroup( session, result );

			return info;
		}

		/// <summary>
		/// リソースプール情報を取得できるサーバグループを返します。
		/// </summary>
		/// <param name="session">Cmdb トランザクション。</param>
		/// <param name="id">ID。</param>
		/// <returns>グループ情報。</returns>
		private ServerGroup GetVMServerGroup( Transaction session, Guid id )
		{
			var dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

			// Returns null only when no group has this ID; a group of the wrong type or without VM
			// models throws instead.
			var result = dao.Read( id );
			if ( result is null )
			{
				return null;
			}

			// this version's group that runs machines: a general group
			if ( ServerGroupType.General != result.Type )
			{
				throw new ArgumentException(
						  string.Format( Culture,
										 Resource.ArgumentExceptionMessageNotExecuteGroup ) );
			}

			// The group must directly contain at least one VM server model, otherwise it is rejected
			// with the same message as a non-execute group.
			if ( !this.ExistsVMServerModel( dao.Enumerate( result ) ) )
			{
				throw new ArgumentException(
						  string.Format( Culture,
										 Resource.ArgumentExceptionMessageNotExecuteGroup ) );
			}

			return result;
		}

		/// <summary>
		/// サーバモデルの一覧のなかに、仮想マシンのモデルが含まれているか否かを示します。
		/// </summary>
		/// <param name="models">サーバモデルの一覧。</param>
		/// <returns>
		/// 仮想マシンのサーバモデルをが含まれている場合は <c>true</c> を、
		/// それ以外の場合は <c>false</c> を返します。
		/// </returns>
		private bool ExistsVMServerModel( IEnumerable<ServerGroup> models )
		{
			// Stops at the first match; an empty sequence gives false.
			foreach ( var model in models )
			{
				if ( ServerGroupType.VMServer == model.Type )
				{
					return true;
				}
			}

			return false;
		}
	}
}
