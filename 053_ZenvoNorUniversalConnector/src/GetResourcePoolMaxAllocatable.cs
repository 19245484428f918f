/*
 * Builds a view of one sub resource pool compound whose pool list is replaced by its parent's
 * pools, each marked with how much of it the sub pool could still take. It reads the compound and
 * its parent in one CMDB transaction, asks ResourcePoolUtility for the sub pool's maximum capacity
 * against the parent, and returns the compound paired with its assigned group.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// リソースプールの確保可能量を取得する処理を定義します。
	/// </summary>
	/// <seealso cref="ZenvoNor.UniversalConnector.OperationContract" />
	internal class GetResourcePoolMaxAllocatable : OperationContract<Dictionary<ResourcePoolCompound, ServerGroup>>
	{
		/// <summary>
		/// リソースプールコンパウンドIDのキー名。
		/// </summary>
		private const string rpcIdKey = "ResourcePoolCompundId";

		/// <summary>
		/// Copy of the constructor argument; InvokeImpl reads this field, not the ParameterList
		/// entry.
		/// </summary>
		private Guid rpcId;

		/// <summary>
		/// <see cref="ZenvoNor.UniversalConnector.GetResourcePoolMaxAllocatable"/> オブジェクトを初期化します。
		/// </summary>
		/// <param name="rpcId">リソースプールコンパウンドID</param>
		public GetResourcePoolMaxAllocatable( Guid rpcId )
		{
			this.ParameterList[rpcIdKey] = rpcId;
			this.rpcId = rpcId;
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
		protected override Dictionary<ResourcePoolCompound , ServerGroup> InvokeImpl()
		{
			using ( var session = Cmdb.Default.GetTransaction() )
			{
				var rpcDao = session.GetDao<ConfigurationManagement.Dao.ResourcePoolCompound>();
				var serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

				var rpc = rpcDao.Read( this.rpcId );
				if ( rpc is null )
				{
					throw new ArgumentException( 
							  string.Format( Culture,
											 Resource.ArgumentExceptionMessageSpecifyNotFound,
											 "ResourcePool" ) );
				}

				// A compound without a parent is rejected, because the capacity below is measured
				// against the parent's pools.
				var parentRpc = rpcDao.GetParent( rpc );
				if ( parentRpc is null )
				{
					throw new ArgumentException( 
							  string.Format( Culture,
											 Resource.ArgumentExceptionMessageSpecifyNotFound,
											 "ParentResourcePool" ) );
				}

				var subResourceSet = ResourcePoolUtility.GetSubResourcePoolMaxCapacity( session, rpc, parentRpc );

				var pools = new List<Model.ResourcePool>();
				// The parent's pool objects themselves get MaxConsumableResource set and then
				// become the sub compound's pools, so the returned compound lists the parent's
				// resource types.
				foreach ( var pool in parentRpc.ResourcePools )
				{
					pool.MaxConsumableResource = subResourceSet.GetResource( pool );
					pools.Add( pool );
				}
				rpc.ResourcePools = pools.ToArray();

				var source = ResourcePoolUtility.GetAssignedGroup( session, rpc );
				var result = new Dictionary<ResourcePoolCompound, ServerGroup>{ { rpc, source } };

				return result;
			}
		}
	}
}
